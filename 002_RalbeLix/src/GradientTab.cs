/*
 * Provides an owner-drawn tab strip and a panel with a multi-stop gradient background. The tab
 * control paints each fixed-size tab in OnDrawItem, using a white-to-blue gradient for the
 * selected tab, a yellow one for the tab under the pointer and grey otherwise. The mouse handlers
 * keep _hoverIndex in step and invalidate only when it changes. Tab icons come first from the
 * Icons list by position, then from the page's ImageList key or index, and any change to Icons
 * repaints. The panel builds a ColorBlend from parallel colour and position arrays.
 */
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace RalbeLix {
    public class GradientTab : TabControl {
        /// <summary>
        /// A width or height above 0 replaces the icon size OnDrawItem derives, though the result
        /// is still clamped to the tab.
        /// </summary>
        private Size m_imageSize;

        /// <summary>
        /// Entries match tabs by position; Content serialization makes the designer save the list's
        /// items, since the property has no setter.
        /// </summary>
        [Category("Appearance")]
        [Description("Add icons here. Index 0 goes to Tab 1, Index 1 goes to Tab 2, etc.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BindingList<TabImage> Icons {
            get { return _icons; }
        }

        [Category("Appearance")]
        public Size ImageSize {
            get { return m_imageSize; }
            set { m_imageSize = value; Invalidate(); }
        }

        private Point m_imageLocation = new Point();
        [Category("Appearance")]
        public Point ImageLocation {
            get { return m_imageLocation; }
            set { m_imageLocation = value; Invalidate(); }
        }

        /// <summary>
        /// Index of the tab under the pointer, or -1 for none.
        /// </summary>
        private int _hoverIndex = -1;

        private BindingList<TabImage> _icons = new BindingList<TabImage>();

        public GradientTab() {
            // OwnerDrawFixed sends all tab painting through OnDrawItem, and Fixed sizing gives
            // every tab the ItemSize regardless of its text or icon.
            DrawMode = TabDrawMode.OwnerDrawFixed;
            SizeMode = TabSizeMode.Fixed;
            ItemSize = new Size(60, 30);
            Alignment = TabAlignment.Top;
            this.Font = new Font("Segoe UI", 11F);

            // hear changes in the icons list
            _icons.ListChanged += Icons_ListChanged;
        }

        private void Icons_ListChanged(object sender, ListChangedEventArgs e) {
            Invalidate();
        }

        public TabPage GetSelectedPage() {
            return this.SelectedTab;
        }



        /// <summary>
        /// Lookup order: a non-null Icons entry with an Icon wins, then the page's ImageKey if
        /// ImageList contains it, then an in-range ImageIndex; a bad index or no ImageList gives
        /// null.
        /// </summary>
        private Image GetTabImage(int tabIndex) {
            // read from our icons collection
            if (_icons != null && tabIndex >= 0 && tabIndex < _icons.Count) {
                var img = _icons[tabIndex] != null ? _icons[tabIndex].Icon : null;
                if (img != null)
                    return img;
            }

            // fallback: try TabPage.ImageIndex / ImageKey with ImageList
            if (tabIndex < 0 || tabIndex >= TabPages.Count || ImageList == null)
                return null;

            var page = TabPages[tabIndex];
            if (!string.IsNullOrEmpty(page.ImageKey) && ImageList.Images.ContainsKey(page.ImageKey))
                return ImageList.Images[page.ImageKey];

            if (page.ImageIndex >= 0 && page.ImageIndex < ImageList.Images.Count)
                return ImageList.Images[page.ImageIndex];

            return null;
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);

            // Stops at the first tab containing the pointer; repainting only on a changed index
            // keeps movement inside one tab from redrawing.
            for (int i = 0; i < TabCount; i++) {
                if (GetTabRect(i).Contains(e.Location)) {
                    if (_hoverIndex != i) {
                        _hoverIndex = i;
                        Invalidate(); // repaint on hover change
                    }
                    return;
                }
            }

            // The pointer is over no tab, so any hover is cleared.
            if (_hoverIndex != -1) {
                _hoverIndex = -1;
                Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e) {
            base.OnMouseLeave(e);
            _hoverIndex = -1;
            Invalidate();
        }

        protected override void OnDrawItem(System.Windows.Forms.DrawItemEventArgs e) {
            if (e.Index < 0 || e.Index >= TabPages.Count)
                return;

            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            e.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
            e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

            var g = e.Graphics;

            Rectangle tabRect = GetTabRect(e.Index);
            // The fill extends one pixel past the tab rectangle on every side; the last tab gives
            // back one pixel of width and height.
            Rectangle rect = new Rectangle(tabRect.X - 1, tabRect.Y - 1, tabRect.Width + 2, tabRect.Height + 2);
            if (e.Index == TabCount - 1) {
                rect.Width -= 1;
                rect.Height -= 1;
            }
            bool isSelected = SelectedIndex == e.Index;
            bool isHovered = _hoverIndex == e.Index;

            Color gradientStart, gradientEnd;

            if (isSelected) {
                gradientStart = Color.FromArgb(255, 255, 255);
                gradientEnd = Color.FromArgb(190, 211, 242);
            } else if (isHovered) {
                gradientStart = Color.FromArgb(255, 245, 177);
                gradientEnd = Color.FromArgb(234, 224, 155);
            } else {
                gradientStart = Color.FromArgb(240, 240, 240);
                gradientEnd = Color.FromArgb(210, 210, 210);
            }

            using (LinearGradientBrush brush = new LinearGradientBrush(rect, gradientStart, gradientEnd, LinearGradientMode.Vertical)) {
                g.FillRectangle(brush, rect);
            }

            if (isSelected) {
                using (Pen pen = new Pen(Color.DodgerBlue, 2)) {
                    // A two-pixel accent along the top edge marks the selected tab.
                    g.DrawLine(pen, rect.Left, rect.Top + 1, rect.Right, rect.Top + 1);
                }
            }

            // --- icon drawing ---
            Rectangle textRect = tabRect;
            Image tabImage = GetTabImage(e.Index);
            if (tabImage != null) {
                // For a 60×30 tab with no overrides: min(30 - 8, 60 / 3) = 20, so a 20×20 icon is
                // placed 8 pixels in and (30 - 20) / 2 = 5 down, and the text shifts 28 pixels,
                // keeping 32 of its width.
                int imageOffset = 8;
                // Calculate icon size based on tab height and width (smaller if needed)
                int iconWidth = Math.Min(tabRect.Height - imageOffset, tabRect.Width / 3);
                int iconHeight = iconWidth;
                if (m_imageSize.Width > 0) {
                    iconWidth = m_imageSize.Width;
                }
                if (m_imageSize.Height > 0) {
                    iconHeight = m_imageSize.Height;
                }
                // Clamps the icon to the tab less the offset and to at least 1 pixel, so DrawImage
                // never gets a zero or negative size.
                iconWidth = Math.Max(1, Math.Min(iconWidth, tabRect.Width - imageOffset));
                iconHeight = Math.Max(1, Math.Min(iconHeight, tabRect.Height - imageOffset));
                // Draw icon centered vertically, left aligned
                int iconX = m_imageLocation.X > 0 ? tabRect.X + m_imageLocation.X : tabRect.X + imageOffset;
                int iconY = m_imageLocation.Y > 0 ? tabRect.Y + m_imageLocation.Y : tabRect.Y + (tabRect.Height - iconHeight) / 2;
                g.DrawImage(tabImage, new Rectangle(iconX, iconY, iconWidth, iconHeight));
                // Shift text to the right
                int shift = iconWidth + imageOffset;
                // The shift includes the gap after the icon, and the width floors at 0 when the
                // icon fills the tab.
                textRect.X += shift;
                textRect.Width = Math.Max(0, textRect.Width - shift);
            }

            // --- text drawing ---
            using (var textFormat = new StringFormat {
                LineAlignment = StringAlignment.Center,
                Alignment = StringAlignment.Center
            })
            using (Brush textBrush = new SolidBrush(Color.Black)) {
                // Tab text is always black and is centred in the area to the right of any icon.
                e.Graphics.DrawString(this.TabPages[e.Index].Text, this.Font, textBrush, textRect, textFormat);
            }
        }
    }

    /// <summary>
    /// GradientColors are placed at GradientPositions; the arrays must be the same length, with
    /// positions starting at 0.0 and ending at 1.0, or assigning InterpolationColors throws.
    /// </summary>
    public class MultiGradientPanel : System.Windows.Forms.Panel {
        //custom properties

        public Color[] GradientColors { get; set; } = {
                Color.MediumPurple,
                Color.DeepSkyBlue,
                Color.LimeGreen
        };
        public float[] GradientPositions { get; set; } = { 0.0f, 0.5f, 1.0f };
        /// <summary>
        /// Defaults to Horizontal, the enum's zero value.
        /// </summary>
        public LinearGradientMode GradientDirection { get; set; }
        public Color BorderColor { get; set; } = Color.DarkGray;
        public int BorderThickness { get; set; } = 1;

        public MultiGradientPanel() {
            DoubleBuffered = true;
        }

        protected override void OnPaintBackground(PaintEventArgs e) {
            Rectangle rect = ClientRectangle;
            // The two end colours given here have no effect, because InterpolationColors replaces
            // them.
            using (LinearGradientBrush brush = new LinearGradientBrush(rect, Color.Black, Color.Black, GradientDirection)) {
                ColorBlend blend = new ColorBlend {
                    Colors = GradientColors,
                    Positions = GradientPositions
                };
                brush.InterpolationColors = blend;
                e.Graphics.FillRectangle(brush, rect);
            }
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            // Anti-aliasing applies to the border drawn below.
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            if (BorderThickness > 0) {
                using (Pen pen = new Pen(BorderColor, BorderThickness)) {
                    pen.Alignment = PenAlignment.Inset;
                    var rect = ClientRectangle;
                    // As in GradientPanel, this keeps the right and bottom border edges inside the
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
