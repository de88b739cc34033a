/*
 * Fills a panel's background with a two-colour linear gradient in OnPaintBackground and then draws
 * an inset border over it in OnPaint. The properties are plain auto-properties, so a change shows
 * only at the next repaint. Resizing invalidates the whole panel so the gradient stretches across
 * the new size.
 */
using System.Drawing.Drawing2D;

namespace RalbeLix {
    public class GradientPanel : System.Windows.Forms.Panel {
        public Color Color1 { get; set; } = Color.FromArgb(244, 244, 244);
        public Color Color2 { get; set; } = Color.FromArgb(222, 222, 222);
        public LinearGradientMode GradientDirection { get; set; } = LinearGradientMode.Vertical;
        public Color BorderColor { get; set; } = Color.DarkGray;
        public int BorderThickness { get; set; } = 1;

        public GradientPanel() {
            DoubleBuffered = true;
        }

        protected override void OnPaintBackground(PaintEventArgs e) {
            Rectangle rect = ClientRectangle;
            using (LinearGradientBrush brush = new LinearGradientBrush(rect, Color1, Color2, GradientDirection)) {
                e.Graphics.FillRectangle(brush, rect);
            }
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            if (BorderThickness > 0) {
                using (Pen pen = new Pen(BorderColor, BorderThickness)) {
                    pen.Alignment = PenAlignment.Inset;
                    var rect = ClientRectangle;
                    // Shrinking by one keeps DrawRectangle's right and bottom edges inside the
                    // client area.
                    rect.Width -= 1;
                    rect.Height -= 1;
                    e.Graphics.DrawRectangle(pen, rect);
                }
            }
        }

        protected override void OnResize(EventArgs eventargs) {
            base.OnResize(eventargs);
            this.Invalidate();
        }
    }
}
