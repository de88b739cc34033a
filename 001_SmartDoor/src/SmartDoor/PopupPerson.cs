/*
 * Shows one person's identity card data and portrait in a modal popup, lets staff change phone,
 * note and group, and offers print and delete. The caller passes the person to ShowDialog(Person),
 * which loads the group list into the combo box, fills the fields from the person and then blocks
 * until the form closes. Save writes the edited fields back onto the same Person object and calls
 * its Save, while delete calls its Delete after a Yes confirmation. Printing renders a separate
 * print form off screen, captures its panel as a bitmap and draws that bitmap scaled onto one A4
 * page.
 */
using SmartDoor.SQL;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using RalbeLix;
using WelsaTro;

namespace SmartDoor
{
    public class PopupPerson : BaseForm
    {
        /// <summary>
        /// Kept index-for-index parallel with cb_group.Items: entry 0 is the placeholder group with
        /// id -1, and each loaded group is appended to both at once, so a combo index can look up
        /// its group here directly.
        /// </summary>
        private List<PersonGroup> m_personGroups = new List<PersonGroup>();
        private Person m_person;
        /// <summary>
        /// One document is reused for every print click, which is why the page handler is attached
        /// and detached around each use.
        /// </summary>
        private System.Drawing.Printing.PrintDocument printDocument = new System.Drawing.Printing.PrintDocument();
        /// <summary>
        /// Written by btn_print_Click before the preview opens and read by PrintDocument_PrintPage
        /// while the page is rendered.
        /// </summary>
        private Bitmap panelBitmap;

        private IContainer components;
        private Label label3;
        private DangerButton btn_delete;
        private DefaultButton btn_save;
        private PictureBox pic_avatar;
        private RoundedTextBox txt_note;
        private Label label9;
        private ComboBox cb_group;
        private RoundedTextBox txt_phone;
        private Label label8;
        private Label label7;
        private RadioButton rd_female;
        private RadioButton rd_male;
        private RoundedTextBox txt_cccd;
        private Label label25;
        private RoundedTextBox txt_ExpiredDate;
        private Label label11;
        private RoundedTextBox txt_IssueDate;
        private Label label19;
        private Label label21;
        private RoundedTextBox txt_DateOfBirth;
        private Label label22;
        private RoundedTextBox txt_name;
        private Label label23;
        private RoundedTextBox txt_cmnd;
        private Label label24;
        private DefaultButton btn_print;

        public PopupPerson()
        {
            InitializeComponent();
        }

        private void PopupPerson_Load(object sender, EventArgs e)
        {

        }

        private void PopupPerson_Shown(object sender, EventArgs e)
        {

        }

        private void PopupPerson_FormClosed(object sender, FormClosedEventArgs e)
        {

        }

        /// <summary>
        /// Groups must be loaded before FillForm, because FillForm sets the combo box's selected
        /// index and that index must already exist.
        /// </summary>
        internal void ShowDialog(Person person)
        {
            m_person = person;
            LoadPersonGroup();
            FillForm();
            ShowDialog();
        }

        private void btn_print_Click(object sender, EventArgs e)
        {
            FormPrint formPrint = Util.FillPrintForm(m_person);
            formPrint.StartPosition = FormStartPosition.Manual;
            // Placing the form far off screen lets it be shown, laid out and painted without
            // appearing to the user. Refresh and DoEvents let pending paint work finish before its
            // panel is captured.
            formPrint.Location = new System.Drawing.Point(-2000, -2000);
            formPrint.Show(); formPrint.Refresh(); Application.DoEvents();

            panelBitmap?.Dispose();
            panelBitmap = Util.GetHighResPanelBitmap(formPrint.panel1, 300);
            formPrint.Close();

            // Paper size and margins are in hundredths of an inch, so 827 x 1169 is 8.27 x 11.69
            // inches (A4) and each margin is 0.4 inch, leaving a 747 x 1089 drawing area.
            printDocument.DefaultPageSettings.PaperSize = new System.Drawing.Printing.PaperSize("A4", 827, 1169);
            printDocument.DefaultPageSettings.Landscape = false;
            printDocument.DefaultPageSettings.Margins = new System.Drawing.Printing.Margins(40, 40, 40, 40);
            // The handler is removed again after the dialogs close, so repeated clicks do not
            // attach it more than once.
            printDocument.PrintPage += PrintDocument_PrintPage;

            using (PrintPreviewDialog previewDialog = new PrintPreviewDialog { Document = printDocument })
            if (previewDialog.ShowDialog() == DialogResult.OK)
            {
                using (PrintDialog printDialog = new PrintDialog { Document = printDocument })
                if (printDialog.ShowDialog() == DialogResult.OK)
                {
                    printDocument.Print();
                }
            }

            printDocument.PrintPage -= PrintDocument_PrintPage;
        }

        private void btn_save_Click(object sender, EventArgs e)
        {
            m_person.phone = txt_phone.Text;
            // Index 0 is the placeholder whose id is -1, so choosing it or having nothing selected
            // stores no group and an empty group name.
            m_person.personGroup_id = -1;
            if (cb_group.SelectedIndex > -1)
                m_person.personGroup_id = m_personGroups[cb_group.SelectedIndex].id;

            m_person.personGroup = (m_person.personGroup_id == -1)
                ? ""
                : cb_group.SelectedItem.ToString();

            m_person.note = txt_note.Text;
            m_person.Save();

            Close();
        }


        private void btn_delete_Click(object sender, EventArgs e)
        {
            // Delete runs only when the user answers Yes; any other answer leaves the person
            // untouched and the popup open.
            if (MessageBox.Show($"Xóa nhân viên sẽ xóa luôn lịch sử của nguòi này. Bạn có chắc chắn muốn xóa" +
                $" {m_person.fullName} ({m_person.CCCD}) không?", "Xác nhận", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                m_person.Delete();
                Close();
            }
        }

        private void LoadPersonGroup()
        {
            cb_group.Items.Clear();
            m_personGroups.Clear();
            // The placeholder is added first even when the query returns null, so the combo box
            // always has at least this one item.
            m_personGroups.Add(new PersonGroup(-1, "Chọn phân nhóm", false));
            cb_group.Items.Add("Chọn phân nhóm");

            DataTable dt = PersonGroupMgr.LoadPersonGroup();
            if (dt == null)
                return;
            foreach (DataRow row in dt.Rows)
            {
                // int.Parse throws if the id column is not an integer. Warning is true only when
                // the column is non-null and equals 1.
                var group = new PersonGroup
                {
                    id = int.Parse(row["id"].ToString()),
                    name = row["name"].ToString(),
                    warning = (row["warning"] != DBNull.Value && Convert.ToInt32(row["warning"]) == 1)
                };
                m_personGroups.Add(group);
                cb_group.Items.Add(group.name);
            }
        }

        private void FillForm()
        {
            // ================================
            // Ảnh Avatar
            // ================================
            string dirName = Util.ConvertDirName(m_person.CCCD, m_person.fullName);
            string avatarPath = Program.saveDir + dirName + "\\avatar.jpg";
            // A missing file, a null bitmap or a zero-sized image leaves the picture box without
            // an image.
            if (File.Exists(avatarPath))
            {
                Bitmap avatar = TGMTimage.LoadBitmapWithoutLock(avatarPath);
                if (avatar != null && avatar.Width != 0 && avatar.Height != 0)
                {
                    pic_avatar.Image = avatar;
                }
            }

            // ================================
            // Thông tin cơ bản
            // ================================
            txt_cccd.Text = m_person.CCCD;
            txt_cmnd.Text = m_person.CMND;
            txt_name.Text = m_person.fullName;
            // Dates are shown day first; 5 March 1990 becomes 05/03/1990.
            txt_DateOfBirth.Text = m_person.birthday.ToString(Dates.ddMMyyyy);

            rd_male.Checked = (m_person.gender == "Nam");
            rd_female.Checked = (m_person.gender == "Nữ");

            txt_ExpiredDate.Text = m_person.expiredDate.ToString(Dates.ddMMyyyy);
            txt_IssueDate.Text = m_person.issueDate.ToString(Dates.ddMMyyyy);

            // ================================
            // Điện thoại / Ghi chú / Phân nhóm
            // ================================
            txt_phone.Text = m_person.phone;
            txt_note.Text = m_person.note;

            // Selects the combo item of the stored group id; -1 picks the placeholder, and an id
            // not listed clears the selection.
            cb_group.SelectedIndex = m_personGroups.FindIndex(g => g.id == m_person.personGroup_id);
        }



        private void PrintDocument_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            e.Graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

            // The smaller of the two ratios is used so the whole bitmap fits inside the margins.
            // For a 2480 x 3508 bitmap in a 747 x 1089 area, ratioX is about 0.301 and ratioY
            // about 0.310, so the bitmap is drawn at about 747 x 1057, at x = 40 and y = 40.
            Rectangle pageBounds = e.MarginBounds;
            float ratioX = (float)pageBounds.Width / panelBitmap.Width;
            float ratioY = (float)pageBounds.Height / panelBitmap.Height;
            float ratio = Math.Min(ratioX, ratioY);
            float drawWidth = panelBitmap.Width * ratio;
            float drawHeight = panelBitmap.Height * ratio;
            float posX = pageBounds.Left + (pageBounds.Width - drawWidth) / 2;
            float posY = pageBounds.Top;
            e.Graphics.DrawImage(panelBitmap, posX, posY, drawWidth, drawHeight);

        }

        /// <summary>
        /// Disposes the designer component container only when disposing is true, then lets the
        /// base form release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, sets their positions and styles, and wires the print, save and
        /// delete buttons and the form's Load, Shown and FormClosed events to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PopupPerson));
            this.btn_print = new DefaultButton();
            this.label3 = new Label();
            this.btn_delete = new DangerButton();
            this.btn_save = new DefaultButton();
            this.pic_avatar = new PictureBox();
            this.txt_note = new RoundedTextBox();
            this.label9 = new Label();
            this.cb_group = new ComboBox();
            this.txt_phone = new RoundedTextBox();
            this.label8 = new Label();
            this.label7 = new Label();
            this.rd_female = new RadioButton();
            this.rd_male = new RadioButton();
            this.txt_cccd = new RoundedTextBox();
            this.label25 = new Label();
            this.txt_ExpiredDate = new RoundedTextBox();
            this.label11 = new Label();
            this.txt_IssueDate = new RoundedTextBox();
            this.label19 = new Label();
            this.label21 = new Label();
            this.txt_DateOfBirth = new RoundedTextBox();
            this.label22 = new Label();
            this.txt_name = new RoundedTextBox();
            this.label23 = new Label();
            this.txt_cmnd = new RoundedTextBox();
            this.label24 = new Label();
            ((ISupportInitialize)(this.pic_avatar)).BeginInit();
            this.SuspendLayout();
            // 
            // btn_print
            // 
            this.btn_print.Active1 = Color.DodgerBlue;
            this.btn_print.Active2 = Color.DeepSkyBlue;
            this.btn_print.BackColor = Color.Transparent;
            this.btn_print.BackgroundImageLayout = ImageLayout.Center;
            this.btn_print.DialogResult = DialogResult.OK;
            this.btn_print.Font = new Font("Segoe UI", 12F, FontStyle.Bold);
            this.btn_print.ForeColor = Color.White;
            this.btn_print.Icon = SmartDoor.Properties.Resources.printer32x32;
            this.btn_print.ImageLocation = new Point(0, 0);
            this.btn_print.ImageSize = new Size(24, 24);
            this.btn_print.Inactive1 = Color.DeepSkyBlue;
            this.btn_print.Inactive2 = Color.DodgerBlue;
            this.btn_print.Location = new Point(81, 424);
            this.btn_print.Margin = new Padding(4, 3, 4, 3);
            this.btn_print.Name = "btn_print";
            this.btn_print.Radius = 6;
            this.btn_print.Size = new Size(120, 40);
            this.btn_print.Stroke = 0;
            this.btn_print.StrokeColor = Color.Gray;
            this.btn_print.TabIndex = 278;
            this.btn_print.Text = "In phiếu";
            this.btn_print.Transparency = false;
            this.btn_print.Click += new EventHandler(this.btn_print_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new Font("Segoe UI", 11F, FontStyle.Italic);
            this.label3.ForeColor = Color.FromArgb(21, 66, 139);
            this.label3.Location = new Point(41, 229);
            this.label3.Name = "label3";
            this.label3.Size = new Size(105, 20);
            this.label3.TabIndex = 268;
            this.label3.Text = "Ảnh chân dung";
            // 
            // btn_delete
            // 
            this.btn_delete.Active1 = Color.FromArgb(255, 128, 128);
            this.btn_delete.Active2 = Color.FromArgb(192, 0, 0);
            this.btn_delete.BackColor = Color.Transparent;
            this.btn_delete.DialogResult = DialogResult.OK;
            this.btn_delete.Font = new Font("Segoe UI", 12F, FontStyle.Bold);
            this.btn_delete.ForeColor = Color.White;
            this.btn_delete.Icon = null;
            this.btn_delete.ImageLocation = new Point(0, 0);
            this.btn_delete.ImageSize = new Size(0, 0);
            this.btn_delete.Inactive1 = Color.FromArgb(255, 192, 192);
            this.btn_delete.Inactive2 = Color.Red;
            this.btn_delete.Location = new Point(342, 424);
            this.btn_delete.Name = "btn_delete";
            this.btn_delete.Radius = 6;
            this.btn_delete.Size = new Size(120, 40);
            this.btn_delete.Stroke = 0;
            this.btn_delete.StrokeColor = Color.Gray;
            this.btn_delete.TabIndex = 264;
            this.btn_delete.Text = "Xóa";
            this.btn_delete.Transparency = false;
            this.btn_delete.Click += new EventHandler(this.btn_delete_Click);
            // 
            // btn_save
            // 
            this.btn_save.Active1 = Color.DodgerBlue;
            this.btn_save.Active2 = Color.DeepSkyBlue;
            this.btn_save.BackColor = Color.Transparent;
            this.btn_save.DialogResult = DialogResult.OK;
            this.btn_save.Font = new Font("Segoe UI", 12F, FontStyle.Bold);
            this.btn_save.ForeColor = Color.White;
            this.btn_save.Icon = SmartDoor.Properties.Resources.save_32;
            this.btn_save.ImageLocation = new Point(0, 0);
            this.btn_save.ImageSize = new Size(24, 24);
            this.btn_save.Inactive1 = Color.DeepSkyBlue;
            this.btn_save.Inactive2 = Color.DodgerBlue;
            this.btn_save.Location = new Point(213, 424);
            this.btn_save.Name = "btn_save";
            this.btn_save.Radius = 6;
            this.btn_save.Size = new Size(120, 40);
            this.btn_save.Stroke = 0;
            this.btn_save.StrokeColor = Color.Gray;
            this.btn_save.TabIndex = 263;
            this.btn_save.Text = "Save";
            this.btn_save.Transparency = false;
            this.btn_save.Click += new EventHandler(this.btn_save_Click);
            // 
            // pic_avatar
            // 
            this.pic_avatar.Location = new Point(20, 26);
            this.pic_avatar.Margin = new Padding(4, 3, 4, 3);
            this.pic_avatar.Name = "pic_avatar";
            this.pic_avatar.Size = new Size(150, 200);
            this.pic_avatar.SizeMode = PictureBoxSizeMode.Zoom;
            this.pic_avatar.TabIndex = 262;
            this.pic_avatar.TabStop = false;
            // 
            // txt_note
            // 
            this.txt_note.BackColor = Color.Transparent;
            this.txt_note.BackgroundColor = Color.White;
            this.txt_note.BorderColor = Color.FromArgb(92, 133, 200);
            this.txt_note.Button.Active1 = Color.DodgerBlue;
            this.txt_note.Button.Active2 = Color.DeepSkyBlue;
            this.txt_note.Button.DialogResult = DialogResult.OK;
            this.txt_note.Button.Icon = null;
            this.txt_note.Button.ImageLocation = new Point(0, 0);
            this.txt_note.Button.ImageSize = new Size(22, 22);
            this.txt_note.Button.Inactive1 = Color.DeepSkyBlue;
            this.txt_note.Button.Inactive2 = Color.DodgerBlue;
            this.txt_note.Button.Location = new Point(0, 0);
            this.txt_note.Button.Name = "";
            this.txt_note.Button.Radius = 0;
            this.txt_note.Button.Stroke = 0;
            this.txt_note.Button.StrokeColor = Color.Gray;
            this.txt_note.Button.TabIndex = 1;
            this.txt_note.Button.Transparency = false;
            this.txt_note.Button.Visible = false;
            this.txt_note.Font = new Font("Segoe UI", 11F);
            this.txt_note.ForeColor = SystemColors.WindowText;
            this.txt_note.Location = new Point(16, 345);
            this.txt_note.Multiline = true;
            this.txt_note.Name = "txt_note";
            this.txt_note.NumberOnly = false;
            this.txt_note.Padding = new Padding(5);
            this.txt_note.Radius = 4;
            this.txt_note.Size = new Size(497, 65);
            this.txt_note.TabIndex = 260;
            this.txt_note.TabStop = false;
            this.txt_note.TextAlign = HorizontalAlignment.Left;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
            this.label9.ForeColor = Color.FromArgb(21, 66, 139);
            this.label9.Location = new Point(16, 322);
            this.label9.Name = "label9";
            this.label9.Size = new Size(62, 20);
            this.label9.TabIndex = 261;
            this.label9.Text = "Ghi chú";
            // 
            // cb_group
            // 
            this.cb_group.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cb_group.Font = new Font("Segoe UI", 11F);
            this.cb_group.FormattingEnabled = true;
            this.cb_group.Location = new Point(263, 300);
            this.cb_group.Name = "cb_group";
            this.cb_group.Size = new Size(250, 28);
            this.cb_group.TabIndex = 259;
            // 
            // txt_phone
            // 
            this.txt_phone.BackColor = Color.Transparent;
            this.txt_phone.BackgroundColor = Color.White;
            this.txt_phone.BorderColor = Color.FromArgb(92, 133, 200);
            this.txt_phone.Button.Active1 = Color.DodgerBlue;
            this.txt_phone.Button.Active2 = Color.DeepSkyBlue;
            this.txt_phone.Button.DialogResult = DialogResult.OK;
            this.txt_phone.Button.Icon = null;
            this.txt_phone.Button.ImageLocation = new Point(0, 0);
            this.txt_phone.Button.ImageSize = new Size(22, 22);
            this.txt_phone.Button.Inactive1 = Color.DeepSkyBlue;
            this.txt_phone.Button.Inactive2 = Color.DodgerBlue;
            this.txt_phone.Button.Location = new Point(0, 0);
            this.txt_phone.Button.Name = "";
            this.txt_phone.Button.Radius = 0;
            this.txt_phone.Button.Stroke = 0;
            this.txt_phone.Button.StrokeColor = Color.Gray;
            this.txt_phone.Button.TabIndex = 1;
            this.txt_phone.Button.Transparency = false;
            this.txt_phone.Button.Visible = false;
            this.txt_phone.Font = new Font("Segoe UI", 11F);
            this.txt_phone.ForeColor = SystemColors.WindowText;
            this.txt_phone.Location = new Point(263, 261);
            this.txt_phone.Multiline = false;
            this.txt_phone.Name = "txt_phone";
            this.txt_phone.NumberOnly = false;
            this.txt_phone.Padding = new Padding(5);
            this.txt_phone.Radius = 4;
            this.txt_phone.Size = new Size(250, 30);
            this.txt_phone.TabIndex = 258;
            this.txt_phone.TabStop = false;
            this.txt_phone.TextAlign = HorizontalAlignment.Left;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
            this.label8.ForeColor = Color.FromArgb(21, 66, 139);
            this.label8.Location = new Point(162, 269);
            this.label8.Name = "label8";
            this.label8.Size = new Size(81, 20);
            this.label8.TabIndex = 257;
            this.label8.Text = "Điện thoại";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
            this.label7.ForeColor = Color.FromArgb(21, 66, 139);
            this.label7.Location = new Point(162, 304);
            this.label7.Name = "label7";
            this.label7.Size = new Size(89, 20);
            this.label7.TabIndex = 256;
            this.label7.Text = "Phân nhóm";
            // 
            // rd_female
            // 
            this.rd_female.AutoSize = true;
            this.rd_female.Font = new Font("Segoe UI", 11F);
            this.rd_female.ForeColor = Color.FromArgb(21, 66, 139);
            this.rd_female.Location = new Point(327, 122);
            this.rd_female.Name = "rd_female";
            this.rd_female.Size = new Size(47, 24);
            this.rd_female.TabIndex = 227;
            this.rd_female.Text = "Nữ";
            this.rd_female.UseVisualStyleBackColor = true;
            // 
            // rd_male
            // 
            this.rd_male.AutoSize = true;
            this.rd_male.Font = new Font("Segoe UI", 11F);
            this.rd_male.ForeColor = Color.FromArgb(21, 66, 139);
            this.rd_male.Location = new Point(265, 122);
            this.rd_male.Name = "rd_male";
            this.rd_male.Size = new Size(59, 24);
            this.rd_male.TabIndex = 226;
            this.rd_male.Text = "Nam";
            this.rd_male.UseVisualStyleBackColor = true;
            // 
            // txt_cccd
            // 
            this.txt_cccd.BackColor = Color.Transparent;
            this.txt_cccd.BackgroundColor = Color.White;
            this.txt_cccd.BorderColor = Color.FromArgb(92, 133, 200);
            this.txt_cccd.Button.Active1 = Color.DodgerBlue;
            this.txt_cccd.Button.Active2 = Color.DeepSkyBlue;
            this.txt_cccd.Button.DialogResult = DialogResult.OK;
            this.txt_cccd.Button.Icon = null;
            this.txt_cccd.Button.ImageLocation = new Point(0, 0);
            this.txt_cccd.Button.ImageSize = new Size(22, 22);
            this.txt_cccd.Button.Inactive1 = Color.DeepSkyBlue;
            this.txt_cccd.Button.Inactive2 = Color.DodgerBlue;
            this.txt_cccd.Button.Location = new Point(0, 0);
            this.txt_cccd.Button.Name = "";
            this.txt_cccd.Button.Radius = 0;
            this.txt_cccd.Button.Stroke = 0;
            this.txt_cccd.Button.StrokeColor = Color.Gray;
            this.txt_cccd.Button.TabIndex = 1;
            this.txt_cccd.Button.Transparency = false;
            this.txt_cccd.Button.Visible = false;
            this.txt_cccd.Font = new Font("Segoe UI", 11F);
            this.txt_cccd.ForeColor = SystemColors.WindowText;
            this.txt_cccd.Location = new Point(263, 15);
            this.txt_cccd.Multiline = false;
            this.txt_cccd.Name = "txt_cccd";
            this.txt_cccd.NumberOnly = false;
            this.txt_cccd.Padding = new Padding(5);
            this.txt_cccd.Radius = 4;
            this.txt_cccd.Size = new Size(250, 30);
            this.txt_cccd.TabIndex = 222;
            this.txt_cccd.TabStop = false;
            this.txt_cccd.TextAlign = HorizontalAlignment.Left;
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Font = new Font("Segoe UI", 11F);
            this.label25.ForeColor = Color.FromArgb(21, 66, 139);
            this.label25.Location = new Point(186, 20);
            this.label25.Name = "label25";
            this.label25.Size = new Size(47, 20);
            this.label25.TabIndex = 254;
            this.label25.Text = "CCCD";
            // 
            // txt_ExpiredDate
            // 
            this.txt_ExpiredDate.BackColor = Color.Transparent;
            this.txt_ExpiredDate.BackgroundColor = Color.White;
            this.txt_ExpiredDate.BorderColor = Color.FromArgb(92, 133, 200);
            this.txt_ExpiredDate.Button.Active1 = Color.DodgerBlue;
            this.txt_ExpiredDate.Button.Active2 = Color.DeepSkyBlue;
            this.txt_ExpiredDate.Button.DialogResult = DialogResult.OK;
            this.txt_ExpiredDate.Button.Icon = null;
            this.txt_ExpiredDate.Button.ImageLocation = new Point(0, 0);
            this.txt_ExpiredDate.Button.ImageSize = new Size(22, 22);
            this.txt_ExpiredDate.Button.Inactive1 = Color.DeepSkyBlue;
            this.txt_ExpiredDate.Button.Inactive2 = Color.DodgerBlue;
            this.txt_ExpiredDate.Button.Location = new Point(0, 0);
            this.txt_ExpiredDate.Button.Name = "";
            this.txt_ExpiredDate.Button.Radius = 0;
            this.txt_ExpiredDate.Button.Stroke = 0;
            this.txt_ExpiredDate.Button.StrokeColor = Color.Gray;
            this.txt_ExpiredDate.Button.TabIndex = 1;
            this.txt_ExpiredDate.Button.Transparency = false;
            this.txt_ExpiredDate.Button.Visible = false;
            this.txt_ExpiredDate.Font = new Font("Segoe UI", 11F);
            this.txt_ExpiredDate.ForeColor = SystemColors.WindowText;
            this.txt_ExpiredDate.Location = new Point(263, 225);
            this.txt_ExpiredDate.Multiline = false;
            this.txt_ExpiredDate.Name = "txt_ExpiredDate";
            this.txt_ExpiredDate.NumberOnly = false;
            this.txt_ExpiredDate.Padding = new Padding(5);
            this.txt_ExpiredDate.Radius = 4;
            this.txt_ExpiredDate.Size = new Size(250, 30);
            this.txt_ExpiredDate.TabIndex = 234;
            this.txt_ExpiredDate.TabStop = false;
            this.txt_ExpiredDate.TextAlign = HorizontalAlignment.Left;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Font = new Font("Segoe UI", 11F);
            this.label11.ForeColor = Color.FromArgb(21, 66, 139);
            this.label11.Location = new Point(186, 235);
            this.label11.Name = "label11";
            this.label11.Size = new Size(61, 20);
            this.label11.TabIndex = 248;
            this.label11.Text = "Hết hạn";
            // 
            // txt_IssueDate
            // 
            this.txt_IssueDate.BackColor = Color.Transparent;
            this.txt_IssueDate.BackgroundColor = Color.White;
            this.txt_IssueDate.BorderColor = Color.FromArgb(92, 133, 200);
            this.txt_IssueDate.Button.Active1 = Color.DodgerBlue;
            this.txt_IssueDate.Button.Active2 = Color.DeepSkyBlue;
            this.txt_IssueDate.Button.DialogResult = DialogResult.OK;
            this.txt_IssueDate.Button.Icon = null;
            this.txt_IssueDate.Button.ImageLocation = new Point(0, 0);
            this.txt_IssueDate.Button.ImageSize = new Size(22, 22);
            this.txt_IssueDate.Button.Inactive1 = Color.DeepSkyBlue;
            this.txt_IssueDate.Button.Inactive2 = Color.DodgerBlue;
            this.txt_IssueDate.Button.Location = new Point(0, 0);
            this.txt_IssueDate.Button.Name = "";
            this.txt_IssueDate.Button.Radius = 0;
            this.txt_IssueDate.Button.Stroke = 0;
            this.txt_IssueDate.Button.StrokeColor = Color.Gray;
            this.txt_IssueDate.Button.TabIndex = 1;
            this.txt_IssueDate.Button.Transparency = false;
            this.txt_IssueDate.Button.Visible = false;
            this.txt_IssueDate.Font = new Font("Segoe UI", 11F);
            this.txt_IssueDate.ForeColor = SystemColors.WindowText;
            this.txt_IssueDate.Location = new Point(263, 189);
            this.txt_IssueDate.Multiline = false;
            this.txt_IssueDate.Name = "txt_IssueDate";
            this.txt_IssueDate.NumberOnly = false;
            this.txt_IssueDate.Padding = new Padding(5);
            this.txt_IssueDate.Radius = 4;
            this.txt_IssueDate.Size = new Size(250, 30);
            this.txt_IssueDate.TabIndex = 229;
            this.txt_IssueDate.TabStop = false;
            this.txt_IssueDate.TextAlign = HorizontalAlignment.Left;
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Font = new Font("Segoe UI", 11F);
            this.label19.ForeColor = Color.FromArgb(21, 66, 139);
            this.label19.Location = new Point(185, 197);
            this.label19.Name = "label19";
            this.label19.Size = new Size(72, 20);
            this.label19.TabIndex = 244;
            this.label19.Text = "Ngày cấp";
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Font = new Font("Segoe UI", 11F);
            this.label21.ForeColor = Color.FromArgb(21, 66, 139);
            this.label21.Location = new Point(184, 125);
            this.label21.Name = "label21";
            this.label21.Size = new Size(65, 20);
            this.label21.TabIndex = 242;
            this.label21.Text = "Giới tính";
            // 
            // txt_DateOfBirth
            // 
            this.txt_DateOfBirth.BackColor = Color.Transparent;
            this.txt_DateOfBirth.BackgroundColor = Color.White;
            this.txt_DateOfBirth.BorderColor = Color.FromArgb(92, 133, 200);
            this.txt_DateOfBirth.Button.Active1 = Color.DodgerBlue;
            this.txt_DateOfBirth.Button.Active2 = Color.DeepSkyBlue;
            this.txt_DateOfBirth.Button.DialogResult = DialogResult.OK;
            this.txt_DateOfBirth.Button.Icon = null;
            this.txt_DateOfBirth.Button.ImageLocation = new Point(0, 0);
            this.txt_DateOfBirth.Button.ImageSize = new Size(22, 22);
            this.txt_DateOfBirth.Button.Inactive1 = Color.DeepSkyBlue;
            this.txt_DateOfBirth.Button.Inactive2 = Color.DodgerBlue;
            this.txt_DateOfBirth.Button.Location = new Point(0, 0);
            this.txt_DateOfBirth.Button.Name = "";
            this.txt_DateOfBirth.Button.Radius = 0;
            this.txt_DateOfBirth.Button.Stroke = 0;
            this.txt_DateOfBirth.Button.StrokeColor = Color.Gray;
            this.txt_DateOfBirth.Button.TabIndex = 1;
            this.txt_DateOfBirth.Button.Transparency = false;
            this.txt_DateOfBirth.Button.Visible = false;
            this.txt_DateOfBirth.Font = new Font("Segoe UI", 11F);
            this.txt_DateOfBirth.ForeColor = SystemColors.WindowText;
            this.txt_DateOfBirth.Location = new Point(263, 153);
            this.txt_DateOfBirth.Multiline = false;
            this.txt_DateOfBirth.Name = "txt_DateOfBirth";
            this.txt_DateOfBirth.NumberOnly = false;
            this.txt_DateOfBirth.Padding = new Padding(5);
            this.txt_DateOfBirth.Radius = 4;
            this.txt_DateOfBirth.Size = new Size(250, 30);
            this.txt_DateOfBirth.TabIndex = 225;
            this.txt_DateOfBirth.TabStop = false;
            this.txt_DateOfBirth.TextAlign = HorizontalAlignment.Left;
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Font = new Font("Segoe UI", 11F);
            this.label22.ForeColor = Color.FromArgb(21, 66, 139);
            this.label22.Location = new Point(184, 159);
            this.label22.Name = "label22";
            this.label22.Size = new Size(74, 20);
            this.label22.TabIndex = 241;
            this.label22.Text = "Ngày sinh";
            // 
            // txt_name
            // 
            this.txt_name.BackColor = Color.Transparent;
            this.txt_name.BackgroundColor = Color.White;
            this.txt_name.BorderColor = Color.FromArgb(92, 133, 200);
            this.txt_name.Button.Active1 = Color.DodgerBlue;
            this.txt_name.Button.Active2 = Color.DeepSkyBlue;
            this.txt_name.Button.DialogResult = DialogResult.OK;
            this.txt_name.Button.Icon = null;
            this.txt_name.Button.ImageLocation = new Point(0, 0);
            this.txt_name.Button.ImageSize = new Size(22, 22);
            this.txt_name.Button.Inactive1 = Color.DeepSkyBlue;
            this.txt_name.Button.Inactive2 = Color.DodgerBlue;
            this.txt_name.Button.Location = new Point(0, 0);
            this.txt_name.Button.Name = "";
            this.txt_name.Button.Radius = 0;
            this.txt_name.Button.Stroke = 0;
            this.txt_name.Button.StrokeColor = Color.Gray;
            this.txt_name.Button.TabIndex = 1;
            this.txt_name.Button.Transparency = false;
            this.txt_name.Button.Visible = false;
            this.txt_name.Font = new Font("Segoe UI", 11F);
            this.txt_name.ForeColor = SystemColors.WindowText;
            this.txt_name.Location = new Point(263, 86);
            this.txt_name.Multiline = false;
            this.txt_name.Name = "txt_name";
            this.txt_name.NumberOnly = false;
            this.txt_name.Padding = new Padding(5);
            this.txt_name.Radius = 4;
            this.txt_name.Size = new Size(250, 30);
            this.txt_name.TabIndex = 224;
            this.txt_name.TabStop = false;
            this.txt_name.TextAlign = HorizontalAlignment.Left;
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Font = new Font("Segoe UI", 11F);
            this.label23.ForeColor = Color.FromArgb(21, 66, 139);
            this.label23.Location = new Point(185, 93);
            this.label23.Name = "label23";
            this.label23.Size = new Size(54, 20);
            this.label23.TabIndex = 240;
            this.label23.Text = "Họ tên";
            // 
            // txt_cmnd
            // 
            this.txt_cmnd.BackColor = Color.Transparent;
            this.txt_cmnd.BackgroundColor = Color.White;
            this.txt_cmnd.BorderColor = Color.FromArgb(92, 133, 200);
            this.txt_cmnd.Button.Active1 = Color.DodgerBlue;
            this.txt_cmnd.Button.Active2 = Color.DeepSkyBlue;
            this.txt_cmnd.Button.DialogResult = DialogResult.OK;
            this.txt_cmnd.Button.Icon = null;
            this.txt_cmnd.Button.ImageLocation = new Point(0, 0);
            this.txt_cmnd.Button.ImageSize = new Size(22, 22);
            this.txt_cmnd.Button.Inactive1 = Color.DeepSkyBlue;
            this.txt_cmnd.Button.Inactive2 = Color.DodgerBlue;
            this.txt_cmnd.Button.Location = new Point(0, 0);
            this.txt_cmnd.Button.Name = "";
            this.txt_cmnd.Button.Radius = 0;
            this.txt_cmnd.Button.Stroke = 0;
            this.txt_cmnd.Button.StrokeColor = Color.Gray;
            this.txt_cmnd.Button.TabIndex = 1;
            this.txt_cmnd.Button.Transparency = false;
            this.txt_cmnd.Button.Visible = false;
            this.txt_cmnd.Font = new Font("Segoe UI", 11F);
            this.txt_cmnd.ForeColor = SystemColors.WindowText;
            this.txt_cmnd.Location = new Point(263, 50);
            this.txt_cmnd.Multiline = false;
            this.txt_cmnd.Name = "txt_cmnd";
            this.txt_cmnd.NumberOnly = false;
            this.txt_cmnd.Padding = new Padding(5);
            this.txt_cmnd.Radius = 4;
            this.txt_cmnd.Size = new Size(250, 30);
            this.txt_cmnd.TabIndex = 223;
            this.txt_cmnd.TabStop = false;
            this.txt_cmnd.TextAlign = HorizontalAlignment.Left;
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Font = new Font("Segoe UI", 11F);
            this.label24.ForeColor = Color.FromArgb(21, 66, 139);
            this.label24.Location = new Point(185, 57);
            this.label24.Name = "label24";
            this.label24.Size = new Size(53, 20);
            this.label24.TabIndex = 239;
            this.label24.Text = "CMND";
            // 
            // PopupPerson
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(232, 240, 250);
            this.ClientSize = new Size(556, 496);
            this.Controls.Add(this.btn_print);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btn_delete);
            this.Controls.Add(this.label24);
            this.Controls.Add(this.btn_save);
            this.Controls.Add(this.txt_cmnd);
            this.Controls.Add(this.pic_avatar);
            this.Controls.Add(this.label23);
            this.Controls.Add(this.txt_note);
            this.Controls.Add(this.txt_name);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label22);
            this.Controls.Add(this.cb_group);
            this.Controls.Add(this.txt_DateOfBirth);
            this.Controls.Add(this.txt_phone);
            this.Controls.Add(this.label21);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label19);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.txt_IssueDate);
            this.Controls.Add(this.rd_female);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.rd_male);
            this.Controls.Add(this.txt_ExpiredDate);
            this.Controls.Add(this.txt_cccd);
            this.Controls.Add(this.label25);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new Padding(4, 3, 4, 3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PopupPerson";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "Cập nhật thông tin";
            this.FormClosed += new FormClosedEventHandler(this.PopupPerson_FormClosed);
            this.Load += new EventHandler(this.PopupPerson_Load);
            this.Shown += new EventHandler(this.PopupPerson_Shown);
            ((ISupportInitialize)(this.pic_avatar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
