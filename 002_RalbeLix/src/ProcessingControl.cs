/*
 * A busy indicator: NCircle dots of the given Radius on a ring, one drawn in IndexColor and the
 * others in Others. A timer moves the coloured dot every Interval milliseconds while the control
 * is enabled and visible.
 */
using System;

namespace RalbeLix {
    public class ProcessingControl : Control {
        /// <summary>
        /// Runs on the UI thread. It is enabled only while the control is both Enabled and Visible
        /// (see UpdateTimer), and it is disposed with the control.
        /// </summary>
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Position of the highlighted dot, from 0 to NCircle-1. Each tick advances it modulo
        /// NCircle, so with 8 dots it runs 0 to 7 and then returns to 0.
        /// </summary>
        private int index;

        public Color IndexColor { get; set; } = Color.DeepSkyBlue;
        public Color Others { get; set; } = Color.LightGray;
        public int NCircle { get; set; } = 8;
        public int Radius { get; set; } = 4;
        public int Interval {
            get { return timer.Interval; }
            // Values below 1 become 1, because Timer.Interval rejects zero or negative values.
            set { timer.Interval = Math.Max(1, value); }
        }

        public ProcessingControl() {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            DoubleBuffered = true;
            timer.Interval = 50;
            // Math.Max(1, NCircle) keeps the modulo from dividing by zero when NCircle is 0.
            // Invalidate schedules the repaint that shows the moved dot.
            timer.Tick += (s, e) => { index = (index + 1) % Math.Max(1, NCircle); Invalidate(); };
        }

        protected override void OnEnabledChanged(EventArgs e) { base.OnEnabledChanged(e); UpdateTimer(); }
        protected override void OnVisibleChanged(EventArgs e) { base.OnVisibleChanged(e); UpdateTimer(); }
        private void UpdateTimer() { timer.Enabled = Enabled && Visible; }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            // Radius of the ring that the dot centres sit on, chosen so each dot stays inside the
            // smaller side. A 40x30 control with Radius 4 gives 30/2 - 4 - 1 = 10.
            float ring = Math.Min(Width, Height) / 2f - Radius - 1;
            for (int i = 0; i < NCircle; i++) {
                double angle = 2 * Math.PI * i / NCircle;
                float x = Width / 2f + ring * (float)Math.Cos(angle), y = Height / 2f + ring * (float)Math.Sin(angle);
                // A disabled control draws every dot in Others, so the highlighted dot appears
                // only while the control is enabled.
                using (var brush = new SolidBrush(i == index && Enabled ? IndexColor : Others))
                    e.Graphics.FillEllipse(brush, x - Radius, y - Radius, 2 * Radius, 2 * Radius);
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing) timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
