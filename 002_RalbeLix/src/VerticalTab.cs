/*
 * Draws a left-aligned tab strip itself. The constructor switches the TabControl to owner drawing
 * with fixed-size tabs, and OnDrawItem then paints each tab with a vertical gradient, an optional
 * icon and its caption. The gradient depends on whether the tab is selected, hovered or neither,
 * and selected wins over hovered. OnMouseMove and OnMouseLeave track hover in _hoverIndex and
 * repaint only the tabs whose state changed. Icons come first from the Icons list by tab position,
 * and otherwise from ImageList through each page's ImageKey or ImageIndex.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design.Behavior;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.Drawing.Drawing2D;

namespace RalbeLix
{
    public class VerticalTab : TabControl
    {
        public VerticalTab()
        {

            // OwnerDrawFixed is what makes the control raise OnDrawItem for its tabs, so the
            // custom drawing below depends on it.
            this.DrawMode = TabDrawMode.OwnerDrawFixed;
            // Fixed size mode makes ItemSize apply to every tab regardless of caption length.
            this.SizeMode = TabSizeMode.Fixed;

            // With left alignment, ItemSize's Width sets each tab's height and its Height sets the
            // tab's width, so tabs are 220 pixels wide and 42 tall.
            this.ItemSize = new Size(42, 220);

            this.Alignment = TabAlignment.Left;

            this.Font = new System.Drawing.Font("Segoe UI", 11);

            // Painting into an off-screen buffer cuts flicker when hover changes repaint tabs in
            // quick succession.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.DoubleBuffered = true;

            this.UpdateStyles();

            // Adding, removing or replacing an icon entry repaints the strip, including edits made
            // in the designer.
            _icons.ListChanged += Icons_ListChanged;
        }

        /// <summary>
        /// -1 means no tab is under the mouse; any other value is a tab index that OnDrawItem
        /// compares against.
        /// </summary>
        private int _hoverIndex = -1;
        /// <summary>
        /// A width or height of zero or less means that dimension is derived from the tab rectangle
        /// in OnDrawItem.
        /// </summary>
        private Size m_imageSize;
        /// <summary>
        /// Offset from the tab's top-left corner; a coordinate of zero or less falls back to the
        /// default placement, so an offset of exactly 0 cannot be chosen.
        /// </summary>
        private Point m_imageLocation;
        private BindingList<TabImage> _icons = new BindingList<TabImage>();

        [Category("Appearance")]
        [Description("Add icons here. Index 0 goes to Tab 1, Index 1 goes to Tab 2, etc.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BindingList<TabImage> Icons => _icons;

        [Category("Appearance")]
        public Size ImageSize
        {
            get { return m_imageSize; }
            set
            {
                m_imageSize = value;
                Invalidate();
            }
        }
        [Category("Appearance")]
        public Point ImageLocation
        {
            get { return m_imageLocation; }
            set
            {
                m_imageLocation = value;
                Invalidate();
            }
        }
        private void Icons_ListChanged(object sender, ListChangedEventArgs e)
        {
            Invalidate();
        }


        public TabPage GetSelectedPage()
        {
            return SelectedTab;
        }

        /// <summary>
        /// Precedence is a non-null Icons entry at the same index, then the page's ImageKey, then
        /// its ImageIndex; null means the tab draws text only.
        /// </summary>
        Image GetTabImage(int tabIndex)
        {
            if (_icons != null && tabIndex >= 0 && tabIndex < _icons.Count)
            {
                var icon = _icons[tabIndex]?.Icon;
                if (icon != null)
                    return icon;
            }

            // The ImageList fallback needs a valid page index and an ImageList, whereas Icons
            // entries work without one.
            if (tabIndex < 0 || tabIndex >= TabPages.Count || ImageList == null)
                return null;

            TabPage page = TabPages[tabIndex];

            // ImageKey is tried before ImageIndex, so a page with both set shows the keyed image.
            if (!string.IsNullOrEmpty(page.ImageKey) && ImageList.Images.ContainsKey(page.ImageKey))
                return ImageList.Images[page.ImageKey];

            if (page.ImageIndex >= 0 && page.ImageIndex < ImageList.Images.Count)
                return ImageList.Images[page.ImageIndex];

            return null;
        }

        /// <summary>
        /// Stores the new hover index and invalidates only the old and new tab rectangles rather
        /// than the whole control.
        /// </summary>
        private void SetHoverIndex(int newHoverIndex)
        {
            // Moving the mouse within the same tab changes nothing, so no repaint is queued.
            if (_hoverIndex == newHoverIndex)
                return;

            int oldHoverIndex = _hoverIndex;
            _hoverIndex = newHoverIndex;

            // The stored index is range-checked because tabs may have been removed since it was
            // recorded.
            if (oldHoverIndex >= 0 && oldHoverIndex < TabCount)
                Invalidate(GetTabRect(oldHoverIndex));

            if (_hoverIndex >= 0 && _hoverIndex < TabCount)
                Invalidate(GetTabRect(_hoverIndex));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            int newHoverIndex = -1;
            // The first tab whose rectangle contains the pointer wins; if none does, the index
            // stays -1 and the hover is cleared.
            for (int i = 0; i < TabCount; i++)
            {
                if (GetTabRect(i).Contains(e.Location))
                {
                    newHoverIndex = i;
                    break;
                }
            }

            SetHoverIndex(newHoverIndex);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            SetHoverIndex(-1);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Guards against draw requests for indices with no page.
            if (e.Index < 0 || e.Index >= TabPages.Count)
                return;

            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            e.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
            e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

            Graphics g = e.Graphics;
            Rectangle tabRect = GetTabRect(e.Index);
            // Growing the fill by one pixel on every side paints over the edge left by the default
            // tab rendering.
            Rectangle fillRect = new Rectangle(tabRect.X - 1, tabRect.Y - 1, tabRect.Width + 2, tabRect.Height + 2);

            // The last tab's fill is one pixel narrower and shorter than the others.
            if (e.Index == TabCount - 1)
            {
                fillRect.Width -= 1;
                fillRect.Height -= 1;
            }

            bool selected = (SelectedIndex == e.Index);
            bool hovered = (_hoverIndex == e.Index);

            Color firstColor;
            Color secondColor;

            // Selection is checked first, so a selected tab under the mouse keeps the selected
            // gradient.
            if (selected)
            {
                firstColor = Color.White;
                secondColor = Color.FromArgb(190, 211, 242);
            }
            else if (hovered)
            {
                firstColor = Color.FromArgb(255, 245, 177);
                secondColor = Color.FromArgb(234, 224, 155);
            }
            else
            {
                firstColor = Color.FromArgb(240, 240, 240);
                secondColor = Color.FromArgb(210, 210, 210);
            }

            using (LinearGradientBrush br = new LinearGradientBrush(fillRect, firstColor, secondColor, LinearGradientMode.Vertical))
            {
                g.FillRectangle(br, fillRect);
            }

            if (selected)
            {
                using (Pen p = new Pen(Color.DodgerBlue, 2))
                {
                    // A 2-pixel blue line one pixel below the top marks the selected tab.
                    g.DrawLine(p, fillRect.Left, fillRect.Top + 1, fillRect.Right, fillRect.Top + 1);
                }
            }

            Rectangle textRect = tabRect;
            Image tabImage = GetTabImage(e.Index);

            if (tabImage != null)
            {
                int pad = 8;
                // Default square icon: with a 220-wide, 42-tall tab, min(42 - 8, 220 / 3) gives 34
                // pixels; iconY is then tabRect.Y + (42 - 34) / 2, which is 4 pixels down.
                int iconWidth = Math.Min(tabRect.Height - pad, tabRect.Width / 3);
                int iconHeight = iconWidth;

                if (m_imageSize.Width > 0)
                    iconWidth = m_imageSize.Width;

                if (m_imageSize.Height > 0)
                    iconHeight = m_imageSize.Height;

                // Keep icon inside the tab.
                iconWidth = Math.Max(1, Math.Min(iconWidth, tabRect.Width - pad));
                iconHeight = Math.Max(1, Math.Min(iconHeight, tabRect.Height - pad));

                // Without a custom offset, the icon sits pad pixels from the left and is centred
                // vertically.
                int iconX = m_imageLocation.X > 0 ? tabRect.X + m_imageLocation.X : tabRect.X + pad;
                int iconY = m_imageLocation.Y > 0 ? tabRect.Y + m_imageLocation.Y : tabRect.Y + ((tabRect.Height - iconHeight) / 2);

                g.DrawImage(tabImage, new Rectangle(iconX, iconY, iconWidth, iconHeight));

                // The text starts after the icon plus padding on both sides; in the example above,
                // it starts 34 + 16 = 50 pixels to the right, and its width never goes below zero.
                int textShift = iconWidth + (pad * 2);
                textRect.X += textShift;
                textRect.Width = Math.Max(0, textRect.Width - textShift);
            }

            StringFormat sf = new StringFormat
            {
                LineAlignment = StringAlignment.Center,
                Alignment = StringAlignment.Near
            };

            // The using blocks dispose the StringFormat and brush after each tab is drawn.
            using (sf)
            {
                using (Brush brush = new SolidBrush(Color.Black))
                {
                    e.Graphics.DrawString(TabPages[e.Index].Text, this.Font, brush, textRect, sf);
                }
            }
        }
    }
}
