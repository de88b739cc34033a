/*
 * The printable card of a person: Util.FillPrintForm fills its labels and pictures, and the print
 * preview draws panel1.
 */
namespace SmartDoor
{
    /// <summary>
    /// Lays out a white 800 by 1100 panel that fills the client area, with the four pictures at
    /// fixed places on the right and along the bottom and a two-column caption and value list down
    /// the left. The labels and pictures are public so that a caller can set their text and images
    /// once the form is built. The constructor stacks the rows one under another with AddRow, which
    /// uses m_nextRow as its running vertical position.
    /// </summary>
    public class FormPrint : Form
    {
        public Panel panel1 = new Panel { BackColor = Color.White, Size = new Size(800, 1100) };
        public PictureBox pic_image = new PictureBox { Location = new Point(560, 20), Size = new Size(200, 260), SizeMode = PictureBoxSizeMode.Zoom };
        public PictureBox pic_signature = new PictureBox { Location = new Point(560, 300), Size = new Size(200, 80), SizeMode = PictureBoxSizeMode.Zoom };
        public PictureBox pic_front = new PictureBox { Location = new Point(20, 700), Size = new Size(370, 240), SizeMode = PictureBoxSizeMode.Zoom };
        public PictureBox pic_back = new PictureBox { Location = new Point(410, 700), Size = new Size(370, 240), SizeMode = PictureBoxSizeMode.Zoom };
        public Label lbl_fullName = new Label { AutoSize = true };
        public Label lbl_CCCD = new Label { AutoSize = true };
        public Label lbl_CMND = new Label { AutoSize = true };
        public Label lbl_birthday = new Label { AutoSize = true };
        public Label lbl_gender = new Label { AutoSize = true };
        public Label lbl_address = new Label { AutoSize = true };
        public Label lbl_issueDate = new Label { AutoSize = true };
        public Label lbl_nation = new Label { AutoSize = true };
        public Label lbl_nationality = new Label { AutoSize = true };
        public Label lbl_religion = new Label { AutoSize = true };
        public Label lbl_expiredDate = new Label { AutoSize = true };
        public Label lbl_hometown = new Label { AutoSize = true };
        public Label lbl_character = new Label { AutoSize = true };
        public Label lbl_fatherName = new Label { AutoSize = true };
        public Label lbl_motherName = new Label { AutoSize = true };
        public Label lbl_partner = new Label { AutoSize = true };
        public Label lbl_phone = new Label { AutoSize = true };
        /// <summary>
        /// The y position of the next row: it starts at 20 and grows by 36 with each AddRow, so the
        /// 17 rows lie at 20 to 596, above the pictures at 700.
        /// </summary>
        private int m_nextRow = 20;

        public FormPrint()
        {
            // The client area is the panel's size, so the whole card is shown without scrolling.
            ClientSize = panel1.Size;
            Controls.Add(panel1);
            panel1.Controls.AddRange(new Control[] { pic_image, pic_signature, pic_front, pic_back });
            AddRow("fullName", lbl_fullName);
            AddRow("CCCD", lbl_CCCD);
            AddRow("CMND", lbl_CMND);
            AddRow("birthday", lbl_birthday);
            AddRow("gender", lbl_gender);
            AddRow("address", lbl_address);
            AddRow("issueDate", lbl_issueDate);
            AddRow("nation", lbl_nation);
            AddRow("nationality", lbl_nationality);
            AddRow("religion", lbl_religion);
            AddRow("expiredDate", lbl_expiredDate);
            AddRow("hometown", lbl_hometown);
            AddRow("character", lbl_character);
            AddRow("fatherName", lbl_fatherName);
            AddRow("motherName", lbl_motherName);
            AddRow("partner", lbl_partner);
            AddRow("phone", lbl_phone);
        }

        private void AddRow(string caption, Label value)
        {
            // Captions go at x = 20 and values at x = 160 on the same line.
            panel1.Controls.Add(new Label { Text = caption, Location = new Point(20, m_nextRow), AutoSize = true });
            value.Location = new Point(160, m_nextRow);
            // A height of 0 leaves the height open, so long values wrap at 380 px and the value
            // column ends at 540, left of the pictures at 560.
            value.MaximumSize = new Size(380, 0);
            panel1.Controls.Add(value);
            m_nextRow += 36;
        }
    }
}
