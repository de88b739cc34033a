/*
 * Wraps a standard Windows Forms TextBox inside a custom-painted control that draws a rounded
 * border and fill around it. The inner box does the editing. Its Text is mirrored to the outer
 * control's Text in both directions, and its key events are re-raised as the outer control's own
 * key events. Layout is recomputed on creation and on every layout pass. It centres the box
 * vertically between the paddings and, while ShowButton is on, places a lazily created side button
 * at the right edge with its right corners clipped round. Paint rebuilds the outline paths only
 * after a size or radius change, and while disabled the control hides the box and draws the text
 * or hint itself.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RalbeLix
{
    /// <summary>
    /// Makes TextChanged the event the designer wires up when the control is double-clicked.
    /// </summary>
    [System.ComponentModel.DefaultEvent("TextChanged")]
    public class RoundedTextBox : Control
    {
        /// <summary>
        /// Outer outline, stroked with the border pen. Rebuilt from Width, Height and _radius
        /// whenever _pathsDirty is set.
        /// </summary>
        private GraphicsPath _shape;
        /// <summary>
        /// Half-pixel-inset path filled with the background or disabled brush on top of the stroked
        /// outline.
        /// </summary>
        private GraphicsPath _innerRect;

        private bool _numberOnly;

        private int _radius = 4;
        private Pen _pen;

        /// <summary>
        /// Set by size and radius changes so OnPaint rebuilds both paths once, instead of
        /// allocating them on every paint.
        /// </summary>
        private bool _pathsDirty = true;
        private Color backgroundColor = Color.White;
        private Color m_borderColor = Color.FromArgb(92, 133, 200);

        /// <summary>
        /// The real editing control; every text, font, colour and alignment value of this control
        /// is forwarded to it.
        /// </summary>
        public System.Windows.Forms.TextBox box = new System.Windows.Forms.TextBox();

        private readonly SolidBrush _backBrush = new SolidBrush(Color.White);
        private readonly SolidBrush _disabledBrush = new SolidBrush(Color.Gainsboro);
        private string _hint = string.Empty;
        private DefaultButton _button;
        private int _buttonWidth = 34;
        private bool _showButton;
        /// <summary>
        /// Size and radius last used to build the button's Region. ApplyButtonRegion skips
        /// rebuilding while both match.
        /// </summary>
        private Size _lastButtonSize = Size.Empty;
        private int _lastButtonRadius = -1;

        private const int EM_SETCUEBANNER = 0x1501;

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);

        [System.ComponentModel.Category("Action")]
        public event EventHandler OnButtonClick;

        public RoundedTextBox()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);

            _pen = new Pen(m_borderColor);

            // The outer control is kept out of the tab order so keyboard focus lands on the inner
            // box.
            TabStop = false;
            box.Parent = this;
            Controls.Add(box);

            Font = new Font("Segoe UI", 11);
            BackColor = Color.Transparent;
            ForeColor = SystemColors.WindowText;
            Padding = new Padding(5);
            // Goes through OnTextChanged, which copies the outer Text into the box (a null Text
            // becomes "").
            Text = null;
            Size = new Size(135, 30);
            DoubleBuffered = true;

            box.BackColor = backgroundColor;
            box.BorderStyle = BorderStyle.None;
            box.TextAlign = HorizontalAlignment.Left;
            box.Font = Font;
            box.ForeColor = ForeColor;
            box.AutoSize = false;
            box.KeyDown += box_KeyDown;
            box.KeyUp += box_KeyUp;
            box.KeyPress += Box_KeyPress;
            box.TextChanged += box_TextChanged;
            box.MouseDoubleClick += box_MouseDoubleClick;
            box.HandleCreated += box_HandleCreated;
        }

        /// <summary>
        /// Creates the side button on first use and returns the same instance afterwards. It starts
        /// hidden unless ShowButton is already on, so reading the Button property alone never shows
        /// it.
        /// </summary>
        private DefaultButton EnsureButton()
        {
            if (_button != null)
            {
                return _button;
            }

            _button = new DefaultButton
            {
                Text = string.Empty,
                TabStop = false,
                Stroke = 0,
                Radius = 0,
                Visible = _showButton
            };
            _button.Click += Button_Click;
            Controls.Add(_button);
            EnsureChildControlOrder();
            return _button;
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            UpdateLayout();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            UpdateLayout();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Only marks the outline paths stale; ResizeRedraw triggers the repaint that rebuilds
            // them.
            _pathsDirty = true;
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Keeps the button above the text box in z-order, so the button stays on top if the two
        /// ever overlap.
        /// </summary>
        private void EnsureChildControlOrder()
        {
            box.SendToBack();
            _button?.BringToFront();
        }

        /// <summary>
        /// A cue banner belongs to the native edit window, so it is sent again whenever the box's
        /// handle is created. This also covers a Hint set before any handle existed.
        /// </summary>
        private void box_HandleCreated(object sender, EventArgs e)
        {
            UpdateCueBanner();
        }

        private void UpdateCueBanner()
        {
            if (!box.IsHandleCreated)
            {
                return;
            }

            // Win32 EM_SETCUEBANNER with wParam 1 keeps the hint visible even while the box has
            // focus. Mono's user32 has no SendMessage, so there the box shows no hint.
            try { SendMessage(box.Handle, EM_SETCUEBANNER, new IntPtr(1), _hint ?? string.Empty); }
            catch (EntryPointNotFoundException) { }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // The box is hidden while disabled, because OnPaint then draws its text directly onto
            // the grey fill.
            box.Visible = Enabled;
            // Restores the stored background on re-enable, including any BackgroundColor change
            // made while disabled; a transparent one, which the box cannot take, is skipped.
            if (!Enabled || backgroundColor != Color.Transparent)
                box.BackColor = Enabled ? backgroundColor : Color.Gainsboro;
            Invalidate();
        }

        private void box_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                return;
            }

            // A left double-click selects the whole text instead of the single word the TextBox
            // would select.
            box.SelectAll();
        }

        private void box_TextChanged(object sender, EventArgs e)
        {
            // This guard and the one in OnTextChanged end the round trip. A change here sets the
            // outer Text, OnTextChanged then finds the box already equal, and no further set
            // happens.
            if (Text != box.Text)
            {
                Text = box.Text;
            }

            Invalidate();
        }

        private void Button_Click(object sender, EventArgs e)
        {
            OnButtonClick?.Invoke(this, e);
        }

        public void SelectAll()
        {
            box.SelectAll();
        }

        private void box_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Raises this control's KeyUp event so subscribers see keys typed into the inner box.
            base.OnKeyUp(e);
        }

        private void box_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == System.Windows.Forms.Keys.A)
            {
                // Ctrl+A selects all, using the outer Text length, which box_TextChanged keeps
                // equal to the box's text.
                box.SelectionStart = 0;
                box.SelectionLength = Text.Length;
            }

            base.OnKeyDown(e);
        }

        private void Box_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (_numberOnly)
            {
                // Control characters such as Backspace always pass. Digits, '.' and '-' pass, and
                // every other typed character is dropped.
                if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '.' && e.KeyChar != '-')
                {
                    e.Handled = true;
                }

                // A second '.' is rejected. For example, with "3.1" in the box, typing '.' is
                // blocked, while "31" would accept it.
                if (e.KeyChar == '.' && (sender as System.Windows.Forms.TextBox).Text.IndexOf('.') > -1)
                {
                    e.Handled = true;
                }
            }

            // Re-raises the press as this control's KeyPress with the same args, so subscribers
            // also see the Handled value set above.
            base.OnKeyPress(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            if (box.Text != Text)
            {
                box.Text = Text ?? "";
            }

            Invalidate();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            box.Font = Font;
            Invalidate();
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            box.ForeColor = ForeColor;
            Invalidate();
        }

        // ======== Geometry (only when needed) ========

        private void RebuildPaths()
        {
            _shape?.Dispose();
            _innerRect?.Dispose();

            _shape = new RoundedRectangleF(Width, Height, _radius, 0f, 0f).Path;
            _innerRect = new RoundedRectangleF(Width - 0.5f, Height - 0.5f, _radius, 0.5f, 0.5f).Path;

            _pathsDirty = false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Paths are null before the first paint, hence the second check.
            if (_pathsDirty || _shape == null) RebuildPaths();

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // The border is stroked first, and the inset fill drawn afterwards covers the inner
            // part of that stroke.
            e.Graphics.DrawPath(_pen, _shape);

            if (Enabled)
            {
                e.Graphics.FillPath(_backBrush, _innerRect);
            }
            else
            {
                e.Graphics.FillPath(_disabledBrush, _innerRect);

                // Builds TextRenderer flags that copy the hidden box's alignment and line mode, so
                // the painted text sits where the box would show it.
                TextFormatFlags flags = 0;
                if (box.TextAlign == HorizontalAlignment.Right)
                {
                    flags |= TextFormatFlags.Right;
                }
                else if (box.TextAlign == HorizontalAlignment.Center)
                {
                    flags |= TextFormatFlags.HorizontalCenter;
                }

                if (box.Multiline)
                {
                    flags |= TextFormatFlags.WordBreak;
                }
                else
                {
                    flags |= TextFormatFlags.VerticalCenter;
                    flags |= TextFormatFlags.SingleLine;
                }

                // Text is painted in the hidden box's bounds, shifted one pixel left.
                var rect = new Rectangle(box.Location.X - 1, box.Location.Y, box.Width, box.Height);
                var showHint = string.IsNullOrEmpty(box.Text);
                // With no text, the hint is drawn in GrayText; otherwise the box's text is drawn
                // in ForeColor. An empty result draws nothing.
                var display = showHint ? (_hint ?? string.Empty) : box.Text;
                var color = showHint ? SystemColors.GrayText : ForeColor;

                if (!string.IsNullOrEmpty(display))
                {
                    TextRenderer.DrawText(e.Graphics, display, box.Font, rect, color, flags);
                }
            }

            Transparenter.MakeTransparent(this, e.Graphics);
            base.OnPaint(e);
        }

        private void UpdateLayout()
        {
            // Worked numbers at the default 135x30 size, Padding 5, radius 4: leftX = 5 + 2 = 7
            // and verticalMaxHeight = 30 - 10 = 20. The Max(1, …) keeps the height positive when
            // the control is shorter than its padding.
            int leftX = Padding.Left + (_radius / 2);
            int verticalMaxHeight = Math.Max(1, Height - Padding.Top - Padding.Bottom);

            if (_showButton)
            {
                var button = EnsureButton();
                int buttonHeight = Math.Max(1, Height);
                // Defaults give width Max(18, 34) = 34 and left Max(8, 135 - 34 - 1) = 100, so the
                // bounds are (100, 0, 34, 30). The left clamp keeps the button right of the text
                // start on very narrow controls.
                int desiredButtonWidth = Math.Max(18, _buttonWidth);
                int buttonLeft = Math.Max(leftX + 1, Width - desiredButtonWidth - 1);

                var buttonBounds = new Rectangle(buttonLeft, 0, desiredButtonWidth, buttonHeight);
                // Bounds and Visible are assigned only on change, since each assignment can start
                // another layout pass that calls back here.
                if (button.Bounds != buttonBounds)
                {
                    button.Bounds = buttonBounds;
                }

                if (!button.Visible)
                {
                    button.Visible = true;
                }

                ApplyButtonRegion();
            }
            else if (_button != null && _button.Visible)
            {
                _button.Visible = false;
            }

            Point textLocation;

            if (box.Multiline)
            {
                // A multiline box fills the whole padded height starting at the top padding.
                textLocation = new Point(leftX, Padding.Top);
                if (box.Height != verticalMaxHeight)
                {
                    box.Height = verticalMaxHeight;
                }
            }
            else
            {
                // A single-line box uses its preferred height, capped at the padded height, and is
                // centred in the leftover space. For example, a preferred height of 26 caps to 20,
                // giving top = 5 + 0 = 5.
                int preferredHeight = Math.Min(box.PreferredHeight, verticalMaxHeight);
                if (box.Height != preferredHeight)
                {
                    box.Height = preferredHeight;
                }

                int top = Padding.Top + Math.Max(0, (verticalMaxHeight - preferredHeight) / 2);
                textLocation = new Point(leftX, top);
            }

            if (box.Location != textLocation)
            {
                box.Location = textLocation;
            }

            // The text width ends one right-padding before the button, or else before the padding
            // plus half the radius. At the defaults that is 95 - 7 = 88 with the button and 128 -
            // 7 = 121 without. It never goes below 0.
            int rightLimit = _showButton && _button != null
                ? _button.Left - Padding.Right
                : Width - Padding.Right - (_radius / 2);

            int textWidth = Math.Max(0, rightLimit - leftX);
            if (box.Width != textWidth)
            {
                box.Width = textWidth;
            }

            EnsureChildControlOrder();
        }

        private void ApplyButtonRegion()
        {
            // The corner radius is capped at half the button height and floored at 1. For a
            // 30-pixel-tall button with radius 4, it is Min(4, 15) = 4.
            int radius = Math.Max(1, Math.Min(_radius, _button.Height / 2));
            if (_lastButtonSize == _button.Size && _lastButtonRadius == radius)
            {
                return;
            }

            _lastButtonSize = _button.Size;
            _lastButtonRadius = radius;
            using var path = CreateRightRoundedPath(new Rectangle(0, 0, _button.Width, _button.Height), radius);
            // The old Region is disposed only after the new one is assigned, so the button is
            // never left holding a disposed region.
            var previous = _button.Region;
            _button.Region = new Region(path);
            previous?.Dispose();
        }

        /// <summary>
        /// Builds a rectangle whose two right corners are rounded and whose left corners stay
        /// square. The button's right edge follows the control's rounded border, while its left
        /// edge meets the text area with a straight line.
        /// </summary>
        private static GraphicsPath CreateRightRoundedPath(Rectangle rect, int radius)
        {
            var path = new GraphicsPath();

            if (radius <= 0)
            {
                path.AddRectangle(rect);
                return path;
            }

            int diameter = radius * 2;
            path.StartFigure();

            path.AddLine(rect.Left, rect.Top, rect.Right - radius, rect.Top);
            // The arc from 270° sweeping 90° traces the top-right corner; the later arc from 0°
            // traces the bottom-right corner.
            path.AddArc(rect.Right - diameter, rect.Top, diameter, diameter, 270f, 90f);

            path.AddLine(rect.Right, rect.Top + radius, rect.Right, rect.Bottom - radius);
            path.AddArc(rect.Right - diameter, rect.Bottom - diameter, diameter, diameter, 0f, 90f);

            path.AddLine(rect.Right - radius, rect.Bottom, rect.Left, rect.Bottom);
            path.AddLine(rect.Left, rect.Bottom, rect.Left, rect.Top);

            path.CloseFigure();
            return path;
        }

        // ======== Properties ========

        public Color BackgroundColor
        {
            get { return backgroundColor; }
            set
            {
                // Stores the fill colour for the painted body, which is separate from BackColor.
                // The box itself cannot take a transparent back colour, so it is only updated for
                // opaque values and only while enabled.
                if (backgroundColor == value) return;
                backgroundColor = value;
                _backBrush.Color = value;
                if (value != Color.Transparent)
                {
                    if (Enabled) box.BackColor = value;
                }

                Invalidate();
            }
        }

        public override Color BackColor
        {
            get { return base.BackColor; }
            // Every assignment is replaced with Transparent, so the rounded corners show whatever
            // lies behind the control.
            set { base.BackColor = Color.Transparent; }
        }

        public int Radius
        {
            get { return _radius; }
            set
            {
                if (_radius == value) return;
                _radius = value;
                _pathsDirty = true;
                // Resetting the cached radius forces ApplyButtonRegion to rebuild the button's
                // clipped shape on the next layout.
                _lastButtonRadius = -1;
                // Layout depends on the radius through leftX and the right-side text limit.
                PerformLayout();        // recompute inner bounds
                Invalidate();
            }
        }

        public Color BorderColor
        {
            get { return m_borderColor; }
            set
            {
                if (m_borderColor == value) return;
                m_borderColor = value;
                _pen.Color = value;
                Invalidate();
            }
        }

        public bool Multiline
        {
            get { return box.Multiline; }
            set
            {
                box.Multiline = value;
                PerformLayout();
                Invalidate();
                UpdateCueBanner();
            }
        }

        public bool NumberOnly
        {
            get { return _numberOnly; }
            set { _numberOnly = value; }
        }

        public HorizontalAlignment TextAlign
        {
            get { return box.TextAlign; }
            set
            {
                if (box.TextAlign == value) return;
                box.TextAlign = value;
                Invalidate();
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.DefaultValue("")]
        public string Hint
        {
            get { return _hint; }
            set
            {
                // Null is stored as an empty string, so the cue banner and painted hint never see
                // null.
                _hint = value ?? string.Empty;
                UpdateCueBanner();
                Invalidate();
            }
        }

        [System.ComponentModel.Category("Layout")]
        [System.ComponentModel.DefaultValue(34)]
        public int ButtonWidth
        {
            get { return _buttonWidth; }
            set
            {
                // Widths below 18 are raised to 18, matching the clamp UpdateLayout applies.
                _buttonWidth = Math.Max(18, value);
                PerformLayout();
                Invalidate();
            }
        }

        [System.ComponentModel.Category("Layout")]
        [System.ComponentModel.DefaultValue(false)]
        public bool ShowButton
        {
            get { return _showButton; }
            set
            {
                if (_showButton == value)
                {
                    return;
                }

                _showButton = value;
                if (_showButton)
                {
                    // Showing creates the button if needed, while hiding never creates one.
                    EnsureButton().Visible = true;
                }
                else if (_button != null)
                {
                    _button.Visible = false;
                }

                PerformLayout();
                _button?.Invalidate();
                Invalidate();
            }
        }

        /// <summary>
        /// Content serialization lets the designer save the button's own property values.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public DefaultButton Button
        {
            get { return EnsureButton(); }
        }

        /// <summary>
        /// Disposes the GDI+ paths, pen and brushes owned by this control, along with the side
        /// button.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _shape?.Dispose();
                _innerRect?.Dispose();
                _pen?.Dispose();
                _backBrush?.Dispose();
                _disabledBrush?.Dispose();
                _button?.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
