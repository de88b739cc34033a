/*
 * Shows a rounded drop-down selection box. A child Label displays the text, and both the label and
 * a PictureBox button open a ContextMenuStrip that lists Items as checkable entries. Checking or
 * unchecking an entry calls Select or Deselect, which keep _selectedItems and _selectedIndices
 * side by side and raise SelectedIndexChanged. In single-select mode, one entry stays checked, the
 * menu closes after a pick and the label shows that item. In multi-select mode, the menu stays
 * open between clicks. OnPaint copies overlapped siblings behind the control through
 * Transparenter, then lays out the label and button and draws the border and fill.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace RalbeLix.Controls
{
    [DefaultEvent("SelectedIndexChanged")]
    public class SelectBox : Control
    {
        #region ---Variables---
        GraphicsPath shape;
        GraphicsPath innerRect;
        int radius = 4;
        /// <summary>
        /// The label shows Text; OnTextChanged, OnFontChanged and OnForeColorChanged keep it in
        /// sync.
        /// </summary>
        public Label label = new Label();
        private PictureBox btn = new PictureBox();
        private Color m_borderColor = Color.FromArgb(92, 133, 200);
        private Color m_borderColorDefault = Color.FromArgb(92, 133, 200);
        private ContextMenuStrip _menu;
        private Color _backgroundColor = Color.FromArgb(225, 225, 225);
        /// <summary>
        /// Selection matches entries by string value, so equal strings in Items share one selected
        /// state, and Items.IndexOf gives the first one's index.
        /// </summary>
        public List<String> Items = new List<String>();
        /// <summary>
        /// Kept parallel to _selectedIndices; Select and Deselect update both lists.
        /// </summary>
        private List<String> _selectedItems = new List<string>();
        private List<int> _selectedIndices = new List<int>();
        public bool MultiSelect { get; set; } = true;
        #endregion
        #region ---Events---
        public event EventHandler SelectedIndexChanged;

        public SelectBox()
        {
            // Needed so the control can hold Color.Transparent, which the BackColor override
            // always assigns.
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            label.Parent = this;
            Controls.Add(label);
            label.BorderStyle = BorderStyle.None;
            label.Font = Font;
            label.Text = "";
            // The BackColor override discards this grey and stores Transparent, so the visible
            // fill comes from BackgroundColor instead.
            BackColor = Color.FromArgb(225, 225, 225);
            ForeColor = SystemColors.WindowText;
            label.BackColor = BackColor;
            Padding = new Padding(5);
            this.Text = null;
            Font = new Font("Segoe UI", 11);
            Size = new Size(135, 30);

            this.DoubleBuffered = true;

            btn.SizeMode = PictureBoxSizeMode.StretchImage;
            btn.Location = new Point(this.ClientSize.Width - btn.Width - this.Padding.Right, -1);
            btn.Cursor = Cursors.Default;
            btn.Click += Btn_Click;
            label.Click += (s, e) => OpenMenu(s, e);
            // The button image comes from the embedded dropdown_32 resource.
            btn.Image = RalbeLix.Properties.Resources.dropdown_32;
            Controls.Add(btn);

            //_menu
            _menu = new ContextMenuStrip();
            _menu.Font = Font;
            _menu.Closing += _menu_Closing;
        }

        /// <summary>
        /// In multi-select mode, clicking an item would normally close the menu; cancelling that
        /// lets several items be toggled in one opening.
        /// </summary>
        private void _menu_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            if (MultiSelect && e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
                e.Cancel = true;
        }

        private void Btn_Click(object sender, EventArgs e)
        {
            OpenMenu(sender, e);
        }

        /// <summary>
        /// The label, not the base control, displays the text, so every Text change is copied into
        /// it.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            this.label.Text = Text;
            Refresh();
            base.OnTextChanged(e);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            this.label.Font = this.Font;
            Invalidate();
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            this.label.ForeColor = this.ForeColor;
            Invalidate();
        }

        /// <summary>
        /// Runs on every paint: it makes the background transparent, rebuilds both paths, lays out
        /// the children and then draws the border and fill.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Transparenter.MakeTransparent(this, e.Graphics);

            // The outer path is used for the border and the inner path, offset by half a pixel,
            // for the fill.
            shape?.Dispose();
            innerRect?.Dispose();
            shape = new RoundedRectangleF(Width, Height, radius).Path;
            innerRect = new RoundedRectangleF(Width - 0.5f, Height - 0.5f, radius, 0.5f, 0.5f).Path;

            // When the label is taller than the box, the control grows to label height plus 4, and
            // the resize causes another repaint.
            if (label.Height >= Height - 4)
                Height = label.Height + 4;

            label.Location = new Point(radius, Height / 2 - label.Font.Height / 2);
            // The label width is computed before the button is resized, so it uses the button size
            // from the previous layout.
            label.Width = Width - (int)(radius * 1.5) - btn.Width - Padding.Right;

            // With Height 30 and Padding 5, the button is a 20x20 square placed 5 pixels from the
            // top and right edges.
            btn.Size = new Size(Height - Padding.Top - Padding.Bottom, Height - Padding.Top - Padding.Bottom);
            btn.Location = new Point(this.ClientSize.Width - btn.Width - this.Padding.Right, Padding.Top);

            e.Graphics.SmoothingMode = SmoothingMode.HighQuality; //smooth border
            using (Pen borderPen = new Pen(m_borderColor))
            {
                e.Graphics.DrawPath(borderPen, shape);

                // A disabled box is filled light grey instead of BackgroundColor.
                if (Enabled)
                {
                    using (SolidBrush br = new SolidBrush(BackgroundColor))
                    {
                        e.Graphics.FillPath(br, innerRect);
                    }
                }
                else
                {
                    using (SolidBrush br = new SolidBrush(Color.LightGray))
                    {
                        e.Graphics.FillPath(br, innerRect);
                    }
                }
            }

            base.OnPaint(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
        }

        /// <summary>
        /// Rebuilds the menu so its checks match the current selection, then shows it just below
        /// the control.
        /// </summary>
        private void OpenMenu(object o, EventArgs e)
        {
            BuildMenu();
            _menu.Width = Size.Width;
            _menu.Height = 100;
            _menu.Show(this, new Point(0, Height));
        }
        #endregion
        /// <summary>
        /// In single-select mode, Text shows the selected item or is empty; in multi-select mode
        /// Text is left unchanged.
        /// </summary>
        private void UpdateDisplayedText()
        {
            if (!MultiSelect)
            {
                this.Text = _selectedItems.Count > 0 ? _selectedItems[0] : string.Empty;
                return;
            }
        }

        /// <summary>
        /// A string that is already selected is ignored. A string not in Items is still added, with
        /// index -1.
        /// </summary>
        private void Select(string text)
        {
            if (_selectedItems.Contains(text)) 
                return;

            // Single-select replaces any earlier pick instead of adding to it.
            if (!MultiSelect)
            {
                _selectedItems.Clear();
                _selectedIndices.Clear();
            }
            _selectedItems.Add(text);
            _selectedIndices.Add(Items.IndexOf(text));

            UpdateDisplayedText();
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Copies every entry of Items, including repeated strings, and indexes 0 to Count-1; it
        /// raises no SelectedIndexChanged.
        /// </summary>
        public void SelectAll()
        {
            _selectedItems = Items.ToList();
            _selectedIndices.Clear();
            _selectedIndices.AddRange(Enumerable.Range(0, _selectedItems.Count));
            UpdateDisplayedText();
        }

        /// <summary>
        /// Removes the first occurrence of the string and of its index.
        /// </summary>
        private void Deselect(string text)
        {
            _selectedItems.Remove(text);
            _selectedIndices.Remove(Items.IndexOf(text));
            UpdateDisplayedText();
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }
        public Color BackgroundColor
        {
            get { return _backgroundColor; }
            set { _backgroundColor = value; Invalidate(); }
        }
        /// <summary>
        /// The setter discards the value and stores Transparent, so Transparenter always treats
        /// this control as see-through.
        /// </summary>
        public override Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = Color.Transparent; }
        }

        public Color BorderColor
        {
            get { return m_borderColor; }
            set
            {
                m_borderColor = value;
                Invalidate();
            }
        }

        public List<int> SelectedIndices
        {
            get { return _selectedIndices; }
            // The given list itself is stored, and _selectedItems is rebuilt from it. Indices
            // outside Items are kept in the list but add no item, and no SelectedIndexChanged is
            // raised.
            set
            {
                _selectedIndices = value ?? new List<int>();
                _selectedItems.Clear();

                for (int i = 0; i < _selectedIndices.Count; i++)
                {
                    int idx = _selectedIndices[i];
                    if (idx >= 0 && idx < Items.Count)
                    {
                        string item = Items[idx];
                        if (!_selectedItems.Contains(item))
                            _selectedItems.Add(item);
                    }
                }

                UpdateDisplayedText();
            }
        }

        public List<string> GetSelected()
        {
            return new List<string>(_selectedItems);
        }

        /// <summary>
        /// Creates one CheckOnClick menu entry per item, pre-checked from _selectedItems; each
        /// entry's CheckedChanged handler drives Select and Deselect.
        /// </summary>
        private void BuildMenu()
        {
            _menu.Items.Clear();
            foreach (string item in Items)
            {
                ToolStripMenuItem dropItem = new ToolStripMenuItem(item);
                dropItem.Width = this.Width;
                dropItem.Checked = _selectedItems.Contains(item);
                dropItem.CheckOnClick = true;
                // The handler captures this iteration's dropItem and item, so each entry acts on
                // its own string.
                dropItem.CheckedChanged += (s, e) =>
                {
                    if (dropItem.Checked)
                    {
                        // In single-select mode, other checked entries are unchecked first, and
                        // each of them runs Deselect and raises the event before Select runs for
                        // the new pick.
                        if (!MultiSelect)
                        {
                            foreach (ToolStripMenuItem other in _menu.Items.OfType<ToolStripMenuItem>())
                            {
                                if (other != dropItem && other.Checked)
                                    other.Checked = false;
                            }
                        }

                        Select(item);

                        // Close is called directly because the Closing handler only cancels
                        // item-click closes in multi-select mode.
                        if (!MultiSelect)
                            _menu.Close();
                    }
                    else if (!MultiSelect && !_menu.Items.OfType<ToolStripMenuItem>().Any(other => other.Checked))
                    {
                        // Clicking the checked entry in single-select mode keeps it checked.
                        dropItem.Checked = true;
                    }
                    else
                    {
                        Deselect(item);
                    }
                };

                _menu.Items.Add(dropItem);
            }
        }
    }
}
