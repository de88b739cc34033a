/*
 * Draws a rounded, gradient-filled clickable control whose fill follows the pointer. The mouse
 * overrides set the shared state field and invalidate, and OnPaint reads that state to pick the
 * inactive, active or averaged pressed gradient, or a fixed grey one when disabled. Each paint
 * rebuilds the rounded outline from the current size and radius, then adds an optional outline, an
 * optional icon at the left and centred text in the remaining width. Most appearance setters call
 * Invalidate so a change shows at once, and PerformClick lets a form raise Click through
 * IButtonControl.
 */
using System.ComponentModel;

namespace RalbeLix {

    [System.ComponentModel.Description("Text")]
    public class DefaultButton : System.Windows.Forms.Control, IButtonControl {
        private int radius;
        private bool transparency;
        /// <summary>
        /// Current pointer phase, written only by the mouse overrides and read by OnPaint to choose
        /// the fill; it starts as Leave.
        /// </summary>
        private MouseState state;
        /// <summary>
        /// Outline used for the fill; OnPaint rebuilds it every time so it matches the current
        /// Width, Height and radius.
        /// </summary>
        private RoundedRectangleF roundedRect;
        /// <summary>
        /// Gradient ends, top to bottom: inactive1 and inactive2 when the pointer is away, active1
        /// and active2 when it is over the control; the pressed fill averages the two pairs channel
        /// by channel.
        /// </summary>
        private Color inactive1;
        private Color inactive2;
        private Color active1;
        private Color active2;
        private Color strokeColor;
        /// <summary>
        /// Outline pen width in pixels; 0 or less skips the outline.
        /// </summary>
        private int stroke;
        public int Stroke {
            get { return stroke; }
            set {
                stroke = value;
                Invalidate();
            }
        }
        public Color StrokeColor {
            get { return strokeColor; }
            set {
                strokeColor = value;
                Invalidate();
            }
        }
        /// <summary>
        /// A width or height above 0 overrides the icon size OnPaint would derive from the
        /// control's height and width.
        /// </summary>
        private Size m_imageSize = new Size(22, 22);

        public Image Icon { get; set; }
        public Size ImageSize {
            get { return m_imageSize; }
            set { m_imageSize = value; Invalidate(); }
        }

        /// <summary>
        /// Each coordinate is used only when above 0; otherwise OnPaint picks a default, so an
        /// exact 0 offset cannot be requested.
        /// </summary>
        private Point m_imageLocation = new Point();

        public Point ImageLocation {
            get { return m_imageLocation; }
            set { m_imageLocation = value; Invalidate(); }
        }

        public DefaultButton() {
            Width = 110;
            Height = 30;
            stroke = 0;
            strokeColor = Color.Gray;
            inactive1 = Color.DeepSkyBlue;
            inactive2 = Color.DodgerBlue;
            active1 = Color.DodgerBlue;
            active2 = Color.DeepSkyBlue;
            radius = 6;
            roundedRect = new RoundedRectangleF(Width, Height, radius);
            // UserPaint with double buffering lets OnPaint draw everything without flicker,
            // ResizeRedraw repaints the whole surface on resize, and SupportsTransparentBackColor
            // must be set before BackColor can be Transparent below.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint, true);
            BackColor = Color.Transparent;
            ForeColor = Color.White;
            Font = new Font("Segoe UI", 11F, FontStyle.Bold);
            state = MouseState.Leave;
            transparency = false;
        }

        protected override void OnPaint(PaintEventArgs e) {
            // Runs only when Transparency is true and before any other drawing, so the fill is
            // painted on top of whatever it draws.
            if (transparency) {
                Transparenter.MakeTransparent(this, e.Graphics);
            }
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            // Rebuilt here rather than in the setters, so Radius and size changes need no separate
            // update.
            roundedRect = new RoundedRectangleF(Width, Height, radius);
            e.Graphics.FillRectangle(Brushes.Transparent, ClientRectangle);
            // Pressed colours are channel averages: with the defaults, DodgerBlue (30,144,255) and
            // DeepSkyBlue (0,191,255) give (15,167,255) for both ends, so the pressed fill is
            // flat; FromArgb(r,g,b) yields an opaque colour.
            int rn = (active1.R + inactive1.R) / 2;
            int gn = (active1.G + inactive1.G) / 2;
            int bn = (active1.B + inactive1.B) / 2;
            int rx = (active2.R + inactive2.R) / 2;
            int gx = (active2.G + inactive2.G) / 2;
            int bx = (active2.B + inactive2.B) / 2;
            Rectangle gRectangle = new Rectangle(0, 0, Width, Height);
            if (Enabled) {
                if (state == MouseState.Leave) {
                    // Angle 90 runs the gradient from the first colour at the top to the second at
                    // the bottom.
                    using (System.Drawing.Drawing2D.LinearGradientBrush gBrush = new System.Drawing.Drawing2D.LinearGradientBrush(gRectangle, inactive1, inactive2, 90)) {
                        e.Graphics.FillPath(gBrush, roundedRect.Path);
                    }
                }
                else if (state == MouseState.Enter) {
                    using (System.Drawing.Drawing2D.LinearGradientBrush gBrush = new System.Drawing.Drawing2D.LinearGradientBrush(gRectangle, active1, active2, 90)) {
                        e.Graphics.FillPath(gBrush, roundedRect.Path);
                    }
                }
                else if (state == MouseState.Down) {
                    using (System.Drawing.Drawing2D.LinearGradientBrush gBrush = new System.Drawing.Drawing2D.LinearGradientBrush(gRectangle, Color.FromArgb(rn, gn, bn), Color.FromArgb(rx, gx, bx), 90)) {
                        e.Graphics.FillPath(gBrush, roundedRect.Path);
                    }
                }
                if (stroke > 0) {
                    // Integer division: radius 6 gives 6 / 4 = 1, so the outline is built 1 pixel
                    // smaller in each dimension, while the pen width comes from Stroke.
                    float strokeThickness = radius / 4;
                    using (var gPen = new Pen(strokeColor, Stroke)) {
                        var p = new RoundedRectangleF(Width - strokeThickness, Height - strokeThickness, radius, strokeThickness, strokeThickness);
                        // The outline path is created for this paint only and is disposed right
                        // after drawing.
                        using (p.Path) {
                            e.Graphics.DrawPath(gPen, p.Path);
                        }
                    }
                }
            }
            else {
                // The disabled look ignores the colour properties and Stroke, filling and
                // outlining with a fixed light grey gradient.
                Color gInactiveA = Color.FromArgb(190, 190, 190);
                Color gInactiveB = Color.FromArgb(210, 210, 210);
                using (System.Drawing.Drawing2D.LinearGradientBrush gBrush = new System.Drawing.Drawing2D.LinearGradientBrush(gRectangle, gInactiveA, gInactiveB, 90)) {
                    e.Graphics.FillPath(gBrush, roundedRect.Path);
                    using (Pen gPen = new Pen(gBrush)) e.Graphics.DrawPath(gPen, roundedRect.Path);
                }
            }

            var rect = ClientRectangle;
            // Default trace: Height 30 and ImageSize 22×22 give imageOffset 4; the derived size
            // min(30 - 8, 110 / 3) = 22 is then replaced by ImageSize, the icon lands at (4, 4),
            // and the text area starts 22 pixels in with width 88.
            if (Icon != null) {
                int imageOffset = (Height - ImageSize.Height) / 2;
                int iconWidth = Math.Min(Height - imageOffset * 2, Width / 3);
                int iconHeight = Math.Min(Height - imageOffset * 2, Width / 3);
                if (m_imageSize.Width > 0) {
                    iconWidth = m_imageSize.Width;
                }
                if (m_imageSize.Height > 0) {
                    iconHeight = m_imageSize.Height;
                }
                int iconX = m_imageLocation.X > 0 ? m_imageLocation.X : imageOffset;
                int iconY = m_imageLocation.Y > 0 ? m_imageLocation.Y : (Height - iconHeight) / 2;
                e.Graphics.DrawImage(Icon, new Rectangle(iconX, iconY, iconWidth, iconHeight));
                // Only the icon width is removed from the text area, and the text is then centred
                // in what remains.
                rect.X += iconWidth;
                rect.Width -= iconWidth;
            }
            // Text is drawn in ForeColor whether or not the control is enabled.
            using (var textFormat = new StringFormat {
                LineAlignment = StringAlignment.Center,
                Alignment = StringAlignment.Center
            })
            using (Brush foreBrush = new SolidBrush(ForeColor)) {
                e.Graphics.DrawString(Text, Font, foreBrush, rect, textFormat);
            }
            
            base.OnPaint(e);
        }

        /// <summary>
        /// Forwarding to OnClick means a double-click also reaches Click handlers.
        /// </summary>
        protected override void OnMouseDoubleClick(System.Windows.Forms.MouseEventArgs e) {
            base.OnMouseDoubleClick(e);
            base.OnClick(e);
        }

        protected override void OnClick(EventArgs e) {
            base.OnClick(e);
        }

        /// <summary>
        /// Repaints so the grey disabled look appears or disappears at once.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e) {
            Invalidate();
            base.OnEnabledChanged(e);
        }

        protected override void OnResize(EventArgs e) {
            Invalidate();
            base.OnResize(e);
        }

        /// <summary>
        /// State is set before invalidating so the next paint uses the active gradient.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e) {
            state = MouseState.Enter;
            base.OnMouseEnter(e);
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e) {
            state = MouseState.Leave;
            base.OnMouseLeave(e);
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            // Releasing capture lets MouseLeave fire if the pointer leaves while the button is
            // held, which resets state to Leave, and OnMouseUp then leaves it there.
            Capture = false;
            state = MouseState.Down;
            base.OnMouseDown(e);
            Invalidate();
        }
        protected override void OnMouseUp(MouseEventArgs e) {
            // A release over the control returns to the hover gradient; if the pointer has already
            // left, state stays Leave.
            if (state != MouseState.Leave) {
                state = MouseState.Enter;
            }
            base.OnMouseUp(e);
            Invalidate();
        }
        public int Radius {
            get { return radius; }
            set {
                radius = value;
                Invalidate();
            }
        }
        public Color Inactive1 {
            get { return inactive1; }
            set {
                inactive1 = value;
                Invalidate();
            }
        }
        public Color Inactive2 {
            get { return inactive2; }
            set {
                inactive2 = value;
                Invalidate();
            }
        }
        public Color Active1 {
            get { return active1; }
            set {
                active1 = value;
                Invalidate();
            }
        }
        public Color Active2 {
            get { return active2; }
            set {
                active2 = value;
                Invalidate();
            }
        }
        /// <summary>
        /// The setter does not invalidate, so the new value is used at the next paint.
        /// </summary>
        public bool Transparency {
            get { return transparency; }
            set {
                transparency = value;
            }
        }
        public override string Text {
            get { return base.Text; }
            set {
                base.Text = value;
                Invalidate();
            }
        }
        public override Color ForeColor {
            get { return base.ForeColor; }
            set {
                base.ForeColor = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Always reports OK and discards any assigned value.
        /// </summary>
        public DialogResult DialogResult {
            get { return DialogResult.OK; }
            set { }
        }
        public void NotifyDefault(bool value) {
        }
        /// <summary>
        /// Gives a form's AcceptButton or CancelButton key handling a way to raise Click without a
        /// mouse event, while the button is enabled and visible.
        /// </summary>
        public void PerformClick() {
            if (Enabled && Visible) OnClick(EventArgs.Empty);
        }

    }
}
