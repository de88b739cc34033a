/*
 * Shared helpers for the person screens and for startup. They cover age text, the per-person image
 * folder name, filling the print form with labels and images from that folder, rendering a panel
 * at print resolution, hex colour strings, adding missing database columns, and creating the dated
 * image folder for today.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WelsaTro;

namespace SmartDoor
{
    public class Util
    {
        /// <summary>
        /// Returns whole years plus the days since the last birthday. If the birthday is five days
        /// away this year, years drops by one and days counts from last year's birthday, which is
        /// about 360. Times of day take part in the comparison, and days are truncated.
        /// </summary>
        public static string CalcAge(DateTime birthDay)
        {
            DateTime today = DateTime.Now;

            var years = today.Year - birthDay.Year;

            if (birthDay > today.AddYears(-years))
            {
                years--;
            }

            DateTime lastBirth = birthDay.AddYears(years);

            var days = (today - lastBirth).Days;

            return $"{years} năm {days} ngày";
        }

        /// <summary>
        /// Folder name is CCCD, an underscore, then the name after accent removal and
        /// special-character removal, with spaces dropped. It must match the folder the images were
        /// saved into, because FillPrintForm builds its paths with it.
        /// </summary>
        public static string ConvertDirName(string CCCD, string fullName)
        {
            fullName = TGMTutil.RemoveVNaccent(fullName);
            fullName = TGMTutil.RemoveSpecialCharacter(fullName);
            fullName = fullName.Replace(" ", "");
            return CCCD + "_" + fullName;
        }

        /// <summary>
        /// Only expiredDate blanks an unset value; birthday and issueDate are always formatted,
        /// even when they are DateTime.MinValue. The caller owns the returned form and the bitmaps
        /// placed in it.
        /// </summary>
        public static FormPrint FillPrintForm(SQL.Person person)
        {
            // Width is fixed at 200 and height is unbounded, so MeasureText returns the height the
            // wrapped address needs, and the label is resized to it.
            Size size = new Size(200, int.MaxValue);

            FormPrint form_print = new FormPrint();
            form_print.lbl_fullName.Text = person.fullName;
            form_print.lbl_CCCD.Text = person.CCCD;
            form_print.lbl_CMND.Text = person.CMND;
            form_print.lbl_birthday.Text = person.birthday.ToString(Dates.ddMMyyyy);
            form_print.lbl_gender.Text = person.gender;
            form_print.lbl_address.Text = person.address;
            form_print.lbl_address.AutoSize = false;
            var textSize = TextRenderer.MeasureText(form_print.lbl_address.Text, form_print.lbl_address.Font, size, TextFormatFlags.WordBreak);
            form_print.lbl_address.Size = textSize;
            form_print.lbl_address.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            form_print.lbl_issueDate.Text = person.issueDate.ToString(Dates.ddMMyyyy);
            form_print.lbl_nation.Text = person.nation;
            form_print.lbl_nationality.Text = person.nationality;
            form_print.lbl_religion.Text = person.religion;
            form_print.lbl_expiredDate.Text = person.expiredDate != DateTime.MinValue ? person.expiredDate.ToString(Dates.ddMMyyyy) : "";
            form_print.lbl_hometown.Text = person.hometown;
            form_print.lbl_hometown.AutoSize = false;
            form_print.lbl_hometown.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            form_print.lbl_character.Text = person.character;
            form_print.lbl_character.AutoSize = false;
            form_print.lbl_character.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            form_print.lbl_fatherName.Text = person.fatherName;
            form_print.lbl_motherName.Text = person.motherName;
            form_print.lbl_partner.Text = person.partner;
            form_print.lbl_phone.Text = person.phone;

            // All image paths point into saveDir plus the ConvertDirName folder. The avatar is
            // loaded without an existence check, while the other three images are loaded only when
            // their file exists.
            var pathRelative = Program.saveDir + ConvertDirName(person.CCCD, person.fullName) + @"\" + "avatar.jpg";  // đường dẫn file ảnh

            form_print.pic_image.Image = TGMTimage.LoadBitmapWithoutLock(pathRelative); // hiển thị ảnh

            string signPath = Program.saveDir + ConvertDirName(person.CCCD, person.fullName) + @"\" + $"{person.CCCD}_signature.png";
            if (File.Exists(signPath))
            {
                // A bitmap is kept only when it is non-null and has a positive size; otherwise the
                // picture box is left unchanged.
                Bitmap bmp = TGMTimage.LoadBitmapWithoutLock(signPath);
                // Kiểm tra ảnh hợp lệ trước khi gán vào PictureBox
                if (bmp != null && bmp.Width > 0 && bmp.Height > 0)
                {
                    form_print.pic_signature.Image = bmp;
                }
            }

            string pathRelativeFront = Program.saveDir + ConvertDirName(person.CCCD, person.fullName) + @"\" + $"{person.CCCD}_front.jpg";
            if (File.Exists(pathRelativeFront))
            {
                Bitmap bmp = TGMTimage.LoadBitmapWithoutLock(pathRelativeFront);
                // Kiểm tra ảnh hợp lệ trước khi gán vào PictureBox
                if (bmp != null && bmp.Width > 0 && bmp.Height > 0)
                {
                    form_print.pic_front.Image = bmp;
                }
            }

            string pathRelativeBack = Program.saveDir + ConvertDirName(person.CCCD, person.fullName) + @"\" + $"{person.CCCD}_back.jpg";
            if (File.Exists(pathRelativeBack))
            {
                Bitmap bmp = TGMTimage.LoadBitmapWithoutLock(pathRelativeBack);
                // Kiểm tra ảnh hợp lệ trước khi gán vào PictureBox
                if (bmp != null && bmp.Width > 0 && bmp.Height > 0)
                {
                    form_print.pic_back.Image = bmp;
                }
            }
            return form_print;
        }

        /// <summary>
        /// Draws the panel at screen size, then scales it by dpi/96. At 300 dpi a 400x300 panel
        /// scales by 3.125 to 1250x937, because the cast truncates 937.5. The result is resampled
        /// and gains no detail. The intermediate bitmap is disposed, and the caller owns the
        /// returned one.
        /// </summary>
        public static Bitmap GetHighResPanelBitmap(Panel panel, float dpi = 300f)
        {
            // Tính tỉ lệ dựa vào DPI mong muốn so với 96
            float scale = dpi / 96f;

            // Tạo bitmap gốc từ panel
            using (Bitmap originalBmp = new Bitmap(panel.Width, panel.Height))
            {
                panel.DrawToBitmap(originalBmp, new Rectangle(0, 0, panel.Width, panel.Height));
                // Mono's DrawToBitmap leaves out the child controls, so each visible one is drawn
                // again at its place, the bottom of the z-order first.
                using (Graphics g = Graphics.FromImage(originalBmp))
                    foreach (Control child in panel.Controls.Cast<Control>().Reverse().Where(c => c.Visible && c.Width > 0 && c.Height > 0))
                        using (Bitmap part = new Bitmap(child.Width, child.Height))
                        {
                            child.DrawToBitmap(part, new Rectangle(0, 0, child.Width, child.Height));
                            g.DrawImage(part, child.Location);
                        }

                // Tính kích thước mới
                int newWidth = (int)(panel.Width * scale);
                int newHeight = (int)(panel.Height * scale);

                // Tạo bitmap thu phóng cao hơn
                Bitmap highResBmp = new Bitmap(newWidth, newHeight);
                // Tagging the bitmap with the target DPI keeps its printed physical size equal to
                // the panel's on-screen size.
                highResBmp.SetResolution(dpi, dpi);

                using (Graphics g = Graphics.FromImage(highResBmp))
                {
                    // Fills with white first, so transparent areas of the panel print as white.
                    g.Clear(Color.White);
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.DrawImage(originalBmp, 0, 0, newWidth, newHeight);
                }

                return highResBmp;
            }
        }

        /// <summary>
        /// Alpha is dropped; R=255, G=128, B=0 gives "#FF8000".
        /// </summary>
        public static string ColorToHex(Color color)
        {
            return $"#{color.R:X2}{color.G:X2}{color.B:X2}";
        }

        /// <summary>
        /// Each table is brought up to date on its own; this only adds columns and never removes or
        /// retypes them.
        /// </summary>
        public static void MigrateDatabase()
        {
            EnsureTableFields("Person");
            EnsureTableFields("Appear");
            EnsureTableFields("PersonGroup");
        }

        /// <summary>
        /// Only the three known table names have an expected column list; any other name returns
        /// without touching the database.
        /// </summary>
        public static void EnsureTableFields(string table)
        {
            // Bảng hiện tại
            Dictionary<string, string> expectedColumns = null;

            if (table == "Person")
            {
                expectedColumns = SQL.Person.GetExpectedColumns();
            }
            else if (table == "Appear")
            {
                expectedColumns = SQL.Appear.GetExpectedColumns();
            }
            else if (table == "PersonGroup")
            {
                expectedColumns = SQL.PersonGroup.GetExpectedColumns();
            }

            if (expectedColumns == null)
            {
                return;
            }

            // ======= 1. Lấy danh sách column hiện tại trong DB =======
            DataSet dsCurrent = TGMTsqlite.GetInstance().LoadData($"PRAGMA table_info({table});");

            if (dsCurrent == null || dsCurrent.Tables.Count == 0 || dsCurrent.Tables[0] == null)
            {
                return;
            }

            // Compared case-insensitively, so a field differing only in case from an existing
            // column is not added again.
            HashSet<string> existingCols = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (DataRow row in dsCurrent.Tables[0].Rows)
            {
                string name = TGMTsqlite.ReadString(row, "name");
                if (name != "")
                {
                    existingCols.Add(name);
                }
            }

            // ======= 2. So sánh và thêm cột thiếu =======
            foreach (var kv in expectedColumns)
            {
                string colName = kv.Key;        // tên field trong table
                string colType = kv.Value;      // KIỂU SQLITE 
                if (!existingCols.Contains(colName))
                {
                    // Table and column names are spliced into the SQL text; they come from the
                    // fixed list above and from field names.
                    string sql = $"ALTER TABLE {table} ADD COLUMN {colName} {colType}";
                    TGMTsqlite.GetInstance().ExecuteNonQuery(sql);
                }
            }
        }

        /// <summary>
        /// Creates saveDir\year\MM\dd under the working directory, with month and day zero-padded.
        /// Directory.CreateDirectory leaves existing folders unchanged.
        /// </summary>
        public static void CreateTodayDir()
        {
            DateTime today = DateTime.Now;
            Directory.CreateDirectory(Program.saveDir);
            Directory.CreateDirectory(Program.saveDir + today.Year.ToString());
            Directory.CreateDirectory(Program.saveDir + today.Year.ToString() + @"\" + today.ToString("MM"));
            Directory.CreateDirectory(Program.saveDir + today.Year.ToString() + @"\" + today.ToString("MM") + @"\" + today.ToString("dd"));
        }
    }
}
