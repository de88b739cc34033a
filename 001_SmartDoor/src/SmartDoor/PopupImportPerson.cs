/*
 * Imports people from the first worksheet of a chosen Excel file. The click handler checks the
 * file and opens the sheet on the UI thread, then passes it to a BackgroundWorker. Its DoWork
 * walks the rows, upserts each person and their group, and posts progress text back with
 * BeginInvoke. It leaves a (new, updated) count tuple as its result, even after a failed row, and
 * RunWorkerCompleted reads that tuple on the UI thread to show the summary.
 */
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using RalbeLix;
using WelsaTro;
using SmartDoor.SQL;


namespace SmartDoor
{
    public partial class PopupImportPerson : BaseForm
    {
        string m_inputDir;
        private List<string> m_filePaths;
        bool m_isRunning;
        object m_lock = new object();
        private Person m_person;
        private Bitmap m_bmp;
        List<SQL.PersonGroup> m_personGroups = new List<SQL.PersonGroup>();
        public PopupImportPerson()
        {
            InitializeComponent();
        }

        private void PopupImportPerson_Load(object sender, EventArgs e)
        {
        }

        private void btn_import_Click(object sender, EventArgs e)
        {
            //1. get filepath
            if (!System.IO.File.Exists(txt_filePath.Text))
            {
                MessageBox.Show("File không tồn tại, vui lòng chọn lại file excel", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            var worksheet = TGMTexcel.GetWorksheet(txt_filePath.Text, 0);
            if (worksheet == null)
            {
                MessageBox.Show("Không thể đọc file excel", "Lỗi", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            int maxRowToRead = -1;
            // The sheet goes to the worker as a tuple; DoWork unpacks it with an as-cast and
            // returns without work if the type does not match.
            backgroundWorker1.RunWorkerAsync(new Tuple<ExcelWorksheet, int>(worksheet, maxRowToRead));
            circle1.Visible = true;

            return;
        }
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            var args = e.Argument as Tuple<ExcelWorksheet, int>;
            if (args == null) return;
            var worksheet = args.Item1;
            var maxRowToRead = args.Item2;
            //1. check
            if (worksheet == null)
                return;

            int countNew = 0;
            int countUpdate = 0;
            // Column letters are fixed, so the sheet layout must match: ID number in D, name in E,
            // gender in G, birthday in H, group in Y and so on.
            int colSTT = TGMTexcel.Col("B");
            int colMaNV = TGMTexcel.Col("C");
            int colCCCD = TGMTexcel.Col("D");
            int colName = TGMTexcel.Col("E");
            int colNgaySinh = TGMTexcel.Col("H");
            int colGioiTinh = TGMTexcel.Col("G");
            int colSDT = TGMTexcel.Col("I");
            int colQuocTich = TGMTexcel.Col("J");
            int colDiaChiThuongTru = TGMTexcel.Col("K");
            int colVoChong = TGMTexcel.Col("R");
            int colNoiCapCCCD = TGMTexcel.Col("T");
            int colNgayCapCCCD = TGMTexcel.Col("S");
            int colNgayTao = TGMTexcel.Col("V");
            int colPersonGroup = TGMTexcel.Col("Y");

            int iRow = 0;
            try
            {
                // Rows 1 and 2 are skipped as headers, and the loop runs to the last used row.
                // iRow is declared outside the try so the error message can report the failing
                // row.
                for (int i = 3; i <= worksheet.Dimension.End.Row; i++)
                {
                    iRow = i;
                    // Text gives each cell's displayed string, so dates are parsed from how the
                    // sheet formats them, not from the stored value.
                    var ms_stt = worksheet.Cells[i, colSTT].Text;
                    var ms_maNV = worksheet.Cells[i, colMaNV].Text;
                    var ms_CCCD = worksheet.Cells[i, colCCCD].Text;
                    var ms_name = worksheet.Cells[i, colName].Text;
                    var ms_ngaysinh = worksheet.Cells[i, colNgaySinh].Text;
                    var ms_gioitinh = worksheet.Cells[i, colGioiTinh].Text;
                    var ms_sodienthoai = worksheet.Cells[i, colSDT].Text;
                    var ms_quoctich = worksheet.Cells[i, colQuocTich].Text;
                    var ms_diachithuongtru = worksheet.Cells[i, colDiaChiThuongTru].Text;
                    var ms_hovotenchong = worksheet.Cells[i, colVoChong].Text;
                    var ms_noicapcccd = worksheet.Cells[i, colNoiCapCCCD].Text;
                    var ms_ngaycapcccd = worksheet.Cells[i, colNgayCapCCCD].Text;
                    var ms_ngaytao = worksheet.Cells[i, colNgayTao].Text;
                    var ms_personGroup = worksheet.Cells[i, colPersonGroup].Text;

                    var insertNew = false;
                    if (ms_CCCD == "")
                    {
                        // The for variable i is shared by every iteration, so the row is copied
                        // first; otherwise the queued label update could show a later row number.
                        int skippedRow = i;
                        this.BeginInvoke((System.Windows.Forms.MethodInvoker)(() =>
                        {
                            lbl_message.Text = $"Bỏ qua dòng {skippedRow} do thiếu số CMND/CCCD...";
                        }));
                        continue;
                    }
                    //2. create
                    var person = SQL.PersonMgr.GetPerson(ms_CCCD);
                    if (person == null)
                    {
                        person = new Person();
                        insertNew = true;
                        DateTime dt;
                        person.CCCD = ms_CCCD;
                        person.fullName = ms_name;
                        person.fullName_ascii = TGMTutil.RemoveVNaccent(ms_name).ToUpper();
                        person.gender = ms_gioitinh;

                        // A birthday in any other format leaves the field unset instead of failing
                        // the row.
                        if (DateTime.TryParseExact(ms_ngaysinh, Dates.ddMMyyyy, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                        {
                            person.birthday = dt;
                        }
                        
                    }
                    person.phone = ms_sodienthoai;
                    person.nation = ms_quoctich;
                    person.address = ms_diachithuongtru;
                    person.partner = ms_hovotenchong;
                    // An empty issue date, or one in another format, leaves the stored value alone.
                    if (ms_ngaycapcccd != "")
                    {
                        if (DateTime.TryParseExact(ms_ngaycapcccd, Dates.ddMMyyyy, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out DateTime issueDate))
                            person.issueDate = issueDate;
                    }
                    person.issuePlace = ms_noicapcccd;
                    // Creation time is filled only while it is still DateTime.MinValue, so a
                    // record that already has one keeps it on re-import.
                    if (person.timeCreate == DateTime.MinValue && ms_ngaytao != "")
                    {
                        DateTime.TryParseExact(ms_ngaytao, Dates.ddMMyyyy, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out DateTime timeCreate);
                        person.timeCreate = timeCreate;
                    }
                    // Groups are matched by name. A missing group is saved before its id is read,
                    // so that id can be copied onto the person.
                    if (ms_personGroup != "")
                    {
                        person.personGroup=ms_personGroup;
                        var personGroup = SQL.PersonGroupMgr.FindPersonGroup(ms_personGroup);
                        if (personGroup != null)
                        {
                            person.personGroup_id = personGroup.id;
                        }
                        else
                        {
                            personGroup = new SQL.PersonGroup();
                            personGroup.name = ms_personGroup;
                            personGroup.Save();
                            person.personGroup_id = personGroup.id;
                        }
                        
                    }
                    person.Save();
                    if (insertNew) countNew++;
                    else countUpdate++;
                    // The lambda reads both counters when it runs on the UI thread, so the label
                    // may already include rows saved after this one.
                    this.BeginInvoke((System.Windows.Forms.MethodInvoker)(() =>
                    {
                        lbl_message.Text = $"Đã import: {(countNew + countUpdate).ToString()} nhân viên";
                    }));
                }
                e.Result = new Tuple<int, int>(countNew, countUpdate);
            }
            catch (Exception ex)
            {
                // Rows saved before the failing one stay saved, and the loop stops here. The
                // partial counts are still returned so the summary reports them.
                MessageBox.Show($"Lỗi import nhân viên tại dòng {iRow}: {ex.Message}", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Result = new Tuple<int, int>(countNew, countUpdate);
            }
            
        }


        /// <summary>
        /// Runs on the UI thread after DoWork ends, and the window closes once the summary box is
        /// dismissed.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            circle1.Visible = false;
            var counts = (Tuple<int, int>)e.Result;
            var countNew = counts.Item1;
            var countUpdate = counts.Item2;
            if(countNew == 0 && countUpdate == 0)
            {
                MessageBox.Show($"Không import được nhân viên nào", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else MessageBox.Show($"Đã import thành công {countNew} nhân viên mới và cập nhật {countUpdate} nhân viên", "Thành công", MessageBoxButtons.OK, MessageBoxIcon.Information);

            this.Close();
        }
    }
}
