/*
 * Draws a rounded, bordered numeric field with a read-only TextBox in the middle and minus and
 * plus buttons on its left and right edges. The buttons change Value by Step. The Value setter
 * clamps to MinValue..MaxValue, rounds to as many decimals as Step has, writes the formatted
 * number into the TextBox, raises ValueChanged on a real change and disables whichever button has
 * reached its limit. UpdateLayout places the three children and clips the buttons to rounded
 * regions; it runs on creation, layout, resize and every paint. When disabled, the TextBox is
 * hidden and OnPaint draws its text itself on a grey fill.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace RalbeLix
{
	/// <summary>
	/// Designers wire ValueChanged when the control is double-clicked.
	/// </summary>
	[DefaultEvent("ValueChanged")]
	public class NumericUpDown : Control
	{
		/// <summary>
		/// Outline path, rebuilt on each paint from the current size and radius.
		/// </summary>
		private GraphicsPath _shape;

		private GraphicsPath _innerRect;

		/// <summary>
		/// Corner radius in pixels, used by the outline and, clamped to half the button height, by
		/// the button regions.
		/// </summary>
		private int _radius = 4;

		public TextBox box = new TextBox();

		private Color m_borderColor = Color.FromArgb(92, 133, 200);

		/// <summary>
		/// Fill colour for the enabled state; BackColor itself always stays transparent.
		/// </summary>
		private Color backgroundColor;

		private readonly DefaultButton _btnPlus = new DefaultButton();

		private readonly DefaultButton _btnMinus = new DefaultButton();

		private Pen _pen;
		/// <summary>
		/// Requested button width; UpdateLayout and ButtonWidth both keep it at least 18.
		/// </summary>
		private int _buttonWidth = 34;

		/// <summary>
		/// Holds the clamped, rounded value; it starts at 0 without passing through the setter, so
		/// the box stays empty until Value is first assigned.
		/// </summary>
		private double _value;

		private double _step = 1;

		[Category("Action")]
		public event EventHandler OnButtonClick;

		[DefaultValue(10d)]
		public double MaxValue { get; set; } = 10;

		public NumericUpDown()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			_pen = new Pen(m_borderColor);
			// The control itself is skipped by Tab, and so are both buttons.
			base.TabStop = false;
			box.Parent = this;
			Controls.Add(box);

			_btnMinus.Parent = this;
			_btnMinus.Text = "−";
			_btnMinus.TabStop = false;
			_btnMinus.Stroke = 0;
			_btnMinus.Radius = 0;
			_btnMinus.Font = new Font("Segoe UI", 18f, FontStyle.Bold);
			_btnMinus.Click += ButtonMinus_Click;
			Controls.Add(_btnMinus);

			_btnPlus.Parent = this;
			_btnPlus.Text = "+";
			_btnPlus.TabStop = false;
			_btnPlus.Stroke = 0;
			_btnPlus.Radius = 0;
			_btnPlus.Font = new Font("Segoe UI", 18f, FontStyle.Bold);
			_btnPlus.Click += ButtonPlus_Click;
			Controls.Add(_btnPlus);
			// Keeps the buttons above the TextBox in z-order; this is repeated after creation and
			// after every layout.
			EnsureChildControlOrder();

			// Font is set before the box copies it below, so the box also starts at 11 pt.
			Font = new Font("Segoe UI", 11);
			BackColor = Color.Transparent;
			ForeColor = SystemColors.WindowText;
			Padding = new Padding(5);
			Text = null;
			Size = new Size(135, 30);
            DoubleBuffered = true;
			// box setup
			backgroundColor = Color.White;
			box.BackColor = backgroundColor;
			box.BorderStyle = BorderStyle.None;
			box.TextAlign = HorizontalAlignment.Right;
			box.Font = Font;
			box.ForeColor = ForeColor;
			box.AutoSize = false;
			box.KeyPress += Box_KeyPress;
			// Read-only plus the swallowed KeyPress mean the value changes only through the
			// buttons or the Value property.
			box.ReadOnly = true;

			box.ForeColor = SystemColors.WindowText;
			box.BackColor = backgroundColor;
			box.AutoSize = false;
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			UpdateLayout();
			EnsureChildControlOrder();
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			UpdateLayout();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			UpdateLayout();
			Invalidate();
		}

		private void EnsureChildControlOrder()
		{
			box.SendToBack();
			_btnMinus.BringToFront();
			_btnPlus.BringToFront();
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			// Hiding the box when disabled lets OnPaint draw the text itself in ForeColor on the
			// Gainsboro fill.
			box.Visible = base.Enabled;
			Invalidate();
		}

		private void box_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			box.SelectAll();
		}

		private void box_TextChanged(object sender, EventArgs e)
		{
			if (Text!=box.Text)
			{
				Text = box.Text;
			}
			Invalidate();
		}

		private void ButtonMinus_Click(object sender, EventArgs e)
		{
			// Goes through the Value setter, so the result is clamped and rounded and may raise
			// ValueChanged.
			Value -= Step;
		}

		private void ButtonPlus_Click(object sender, EventArgs e)
		{
			Value += Step;
		}

		public void SelectAll()
		{
			box.SelectAll();
		}

		private void box_KeyUp(object sender, KeyEventArgs e)
		{
			base.OnKeyUp(e);
		}

		private void box_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Control && (e.KeyCode == Keys.C || e.KeyCode == Keys.A))
			{
				return;
			}

			e.SuppressKeyPress = true; // Prevent source textbox key down/key up events from firing
			e.Handled = true; // Prevent textbox's key press event from firing
			// No Base.On* are being called!
		}

		private void Box_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Drops every typed character so the box cannot be edited.
			e.Handled = true;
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

		public event EventHandler ValueChanged;

		protected virtual void OnValueChanged(EventArgs e)
		{
			this.ValueChanged?.Invoke(this, e);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				_pen.Dispose();
				_shape?.Dispose();
				_innerRect?.Dispose();
				_btnMinus.Font.Dispose();
				_btnPlus.Font.Dispose();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			// The outline spans the full size, while the fill path is inset by half a pixel so it
			// sits inside the pen stroke.
			_shape?.Dispose();
			_innerRect?.Dispose();
			_shape = new RoundedRectangleF(Width, Height, _radius, 0f, 0f).Path;
			_innerRect = new RoundedRectangleF(Width - 0.5f, Height - 0.5f, _radius, 0.5f, 0.5f).Path;
			// Layout is redone here as well, so a changed Radius reaches the button regions on the
			// next paint.
			UpdateLayout();
			e.Graphics.DrawPath(_pen, _shape);
			if (Enabled)
			{
				using (SolidBrush brush = new SolidBrush(backgroundColor))
				{
					e.Graphics.FillPath(brush, _innerRect);
				}
				// A TextBox does not take a transparent BackColor, so the box then keeps its colour.
				if (backgroundColor != Color.Transparent)
				{
					box.BackColor = backgroundColor;
				}
			}
			else
			{
				using (SolidBrush brush = new SolidBrush(Color.Gainsboro))
				{
					e.Graphics.FillPath(brush, _innerRect);
				}
				box.BackColor = Color.Gainsboro;
				
				TextFormatFlags flags = default(TextFormatFlags);
				if (box.TextAlign == HorizontalAlignment.Right)
				{
					flags |= TextFormatFlags.Right;
				}
				else if (box.TextAlign == HorizontalAlignment.Center)
				{
					flags |= TextFormatFlags.HorizontalCenter;
				}
				flags |= TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine;

				// Copies the box's bounds shifted one pixel left, so the drawn text lines up with
				// where the hidden box would show it.
				Rectangle rect = new Rectangle(box.Location.X - 1, box.Location.Y, box.Width, box.Height);

				TextRenderer.DrawText(e.Graphics, box.Text, box.Font, rect, ForeColor, flags);
			}
			Transparenter.MakeTransparent(this, e.Graphics);
			base.OnPaint(e);
		}
		private void UpdateLayout()
		{
			// With Height 30 and Padding 5 on each side, innerH is 20.
			int innerH = Math.Max(0, Height - base.Padding.Top - base.Padding.Bottom);

			// At 135×30 with width 34, minus gets (-1,-1,34,31) and ends at x 33, while plus
			// starts at 101 and ends at 135. The Math.Max keeps plus from overlapping minus when
			// the control is narrower than two buttons.
			int buttonH = Math.Max(0, Height + 1);
			int buttonW = Math.Max(18, _buttonWidth);

			int leftX = -1;
			int rightX = Math.Max(leftX + buttonW, Width - buttonW);

			_btnMinus.Bounds = new Rectangle(leftX, -1, buttonW, buttonH);
			_btnPlus.Bounds = new Rectangle(rightX, -1, buttonW, buttonH);
			_btnMinus.Visible = true;
			_btnPlus.Visible = true;
			ApplyButtonRegions();

			// Continuing the example, textLeft = 33 + 5 = 38 and rightLimit = 101 - 5 = 96, so the
			// box is 58 wide; it shrinks to 0 rather than going negative.
			int textLeft = _btnMinus.Right + base.Padding.Left;  
			if (box.Multiline)
			{
				box.Location = new Point(textLeft, base.Padding.Top);
				box.Height = innerH;
			}
			else
			{
				// A single-line box is capped at its preferred height and centred vertically in
				// the padded area.
				box.Height = Math.Min(box.PreferredHeight, innerH);
				int textTop = base.Padding.Top + Math.Max(0, (innerH - box.Height) / 2);
				box.Location = new Point(textLeft, textTop);
			}
			int rightLimit = _btnPlus.Left - base.Padding.Right;            
			box.Width = Math.Max(0, rightLimit - textLeft);

			EnsureChildControlOrder();
		}

		/// <summary>
		/// Builds a button outline with square left corners and rounded right corners; for a 34×31
		/// rect and radius 4, the top-right arc sits in the 8×8 square at (26,0).
		/// </summary>
		private static GraphicsPath CreateRightRoundedPath(Rectangle rect, int radius)
		{
			GraphicsPath path = new GraphicsPath();
			if (radius <= 0)
			{
				path.AddRectangle(rect); // no rounding = square right side
				return path;
			}

			int d = radius * 2; // diameter

			path.StartFigure();

			// Top edge (stop before the right-top corner arc)
			path.AddLine(rect.Left, rect.Top, rect.Right - radius, rect.Top);

			// Top-right corner: from 270° spanning 90° --> ends at 0° (right)
			path.AddArc(rect.Right - d, rect.Top, d, d, 270f, 90f);

			// Right edge
			path.AddLine(rect.Right, rect.Top + radius, rect.Right, rect.Bottom - radius);

			// Bottom-right corner: from 0° spanning 90° --> ends at 90° (bottom)
			path.AddArc(rect.Right - d, rect.Bottom - d, d, d, 0f, 90f);

			// Bottom edge (stop before the bottom-left corner arc)
			path.AddLine(rect.Right - radius, rect.Bottom, rect.Left, rect.Bottom);

			// Left edge (square)
			path.AddLine(rect.Left, rect.Bottom, rect.Left, rect.Top);

			path.CloseFigure();
			return path;
		}

		public Color BackgroundColor
		{
			set
			{
				backgroundColor = value;
				// A TextBox does not take a transparent BackColor, so in that case the box keeps
				// its previous colour.
				if (backgroundColor != Color.Transparent)
				{
					box.BackColor = backgroundColor;
				}
				Invalidate();
			}
			get
			{
				return backgroundColor;
			}
		}
		public override Color BackColor {
			set
			{
				// Any assigned colour is ignored: the control stays transparent, and
				// BackgroundColor sets the fill.
				base.BackColor = Color.Transparent;
			}
			get
			{
				return base.BackColor;
			}
		}

		public int Radius
		{
			get
			{
				return _radius;
			}
			set
			{
				_radius = value;
				Invalidate();
			}
		}

		[Category("Appearance")]
		[DefaultValue(typeof(Color), "92, 133, 200")]
		public Color BorderColor
		{
			get
			{
				return m_borderColor;
			}
			set
			{
				m_borderColor = value;
				_pen.Color = m_borderColor;
				Invalidate();
			}
		}

		public HorizontalAlignment TextAlign
		{
			get
			{
				return box.TextAlign;
			}
			set
			{
				box.TextAlign = value;
				Invalidate();
			}
		}

		[Category("Layout")]
		[DefaultValue(34)]
		public int ButtonWidth
		{
			get => _buttonWidth;
			set
			{
				// Uses the same floor of 18 as UpdateLayout; PerformLayout triggers OnLayout,
				// which repositions the children.
				_buttonWidth = Math.Max(18, value);
				PerformLayout();
				Invalidate();
			}
		}

		public double Value
		{
			get
			{
				return _value;
			}
			set
			{
				// With a range of 0..10 and Step 0.5, setting 3.26 stays in range, rounds to one
				// decimal as 3.3 and shows "3.3"; setting 12 clamps to 10 and disables plus.
				double clamped = value;
				if (clamped < MinValue)
				{
					clamped = MinValue;
				}
				else if (clamped > MaxValue)
				{
					clamped = MaxValue;
				}
				clamped = Math.Round(clamped, GetStepDecimalPlaces(), MidpointRounding.AwayFromZero);
				// The comparison happens after rounding, so a value that rounds to the current one
				// rewrites the text but raises no event.
				bool changed = _value != clamped;
				_value = clamped;
				box.Text = _value.ToString("F" + GetStepDecimalPlaces());
				if (changed)
				{
					OnValueChanged(EventArgs.Empty);
				}
				// Disables whichever button has reached its limit; each re-enables once the value
				// moves back inside.
				_btnPlus.Enabled = _value < MaxValue;
				_btnMinus.Enabled = _value > MinValue;
				Invalidate();
			}
		}

		[DefaultValue(0d)]
		public double MinValue { get; set; } = 0;

		

		[DefaultValue(1d)]
		public double Step
		{
			get
			{
				return _step;
			}
			set
			{
				// Zero or negative steps are rejected. The current value is not re-rounded here;
				// the new precision applies on the next Value assignment.
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("value", "Step must be greater than 0.");
				}
				_step = value;
			}
		}

		/// <summary>
		/// Counts the digits after the decimal point in the invariant-culture text of Step: 0.25
		/// gives "0.25", so 2, and 1 gives "1", so 0.
		/// </summary>
		private int GetStepDecimalPlaces()
		{
			string s = _step.ToString(System.Globalization.CultureInfo.InvariantCulture);
			int dotIndex = s.IndexOf('.');
			if (dotIndex >= 0)
			{
				return s.Length - dotIndex - 1;
			}
			return 0;
		}

		/// <summary>
		/// Hidden from the designer and property grid; the displayed number lives in the box
		/// instead.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		private void ApplyButtonRegions()
		{
			// Keeps the radius between 1 and half the button height, so 31-pixel buttons get at
			// most 15.
			int radius = Math.Max(1, Math.Min(_radius, _btnPlus.Height / 2));

            using (GraphicsPath leftPath = CreateLeftRoundedPath(new Rectangle(0, 0, _btnMinus.Width, _btnMinus.Height), radius))
			{
				// The old region is disposed only after the new one is assigned, so the button
				// always has a region.
				var oldRegion = _btnMinus.Region;
				_btnMinus.Region = new Region(leftPath);
				oldRegion?.Dispose();
			}

            using (GraphicsPath rightPath = CreateRightRoundedPath(new Rectangle(0, 0, _btnPlus.Width, _btnPlus.Height), radius))
			{
                var oldRegion = _btnPlus.Region;
				_btnPlus.Region = new Region(rightPath);
                oldRegion?.Dispose();
            }
		}
		/// <summary>
		/// Mirrors CreateRightRoundedPath with rounded left corners and a square right side.
		/// </summary>
		private static GraphicsPath CreateLeftRoundedPath(Rectangle rect, int radius)
		{
			GraphicsPath path = new GraphicsPath();
			if (radius <= 0)
			{
				path.AddRectangle(rect);
				return path;
			}

			int d = radius * 2;

			path.StartFigure();

			// Top edge
			path.AddLine(rect.Left + radius, rect.Top, rect.Right, rect.Top);

			// Right edge 
			path.AddLine(rect.Right, rect.Top, rect.Right, rect.Bottom);

			// Bottom edge
			path.AddLine(rect.Right, rect.Bottom, rect.Left + radius, rect.Bottom);

			// Rounded bottom-left corner: start @ 90° and span +90°
			path.AddArc(rect.Left, rect.Bottom - d, d, d, 90f, 90f);

			// Left edge (straight)
			path.AddLine(rect.Left, rect.Bottom - radius, rect.Left, rect.Top + radius);

			// Rounded top-left corner: start @ 180° and span +90°
			path.AddArc(rect.Left, rect.Top, d, d, 180f, 90f);

			path.CloseFigure();
			return path;
		}
	}
}
