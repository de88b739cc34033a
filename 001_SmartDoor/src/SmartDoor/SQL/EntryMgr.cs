/*
 * Gives the same kind of query helpers as AppearMgr for the Entry table, plus a lazily created
 * single instance. Building that instance runs GetEntryIdx, which reads the admin User row's
 * EntryID into m_EntryIdx, so the first GetInstance call queries the database. GetEntries filters
 * by date and search text only, without the group and state filters that AppearMgr has. It is the
 * row source for ExportExcel, which writes the Entry rows into the same 23-column report layout.
 * Lookups return null, an empty list or zero when the data set is null or empty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace SmartDoor.SQL
{
    internal class EntryMgr
    {
        static EntryMgr m_instance;
        private int m_EntryIdx;
        /// <summary>
        /// Creates the instance on the first call and returns that same object on every later call.
        /// </summary>
        public static EntryMgr GetInstance()
        {

            if (m_instance == null)
            {
                m_instance = new EntryMgr();


            }
            return m_instance;
        }

        /// <summary>
        /// The constructor is private, so GetInstance is the only way to build an instance. It
        /// loads the stored index once, and later changes in the database are not re-read.
        /// </summary>
        private EntryMgr()
        {
            m_EntryIdx = GetEntryIdx();
        }

        /// <summary>
        /// Doubles single quotes so the value fits inside a quoted SQL literal. A null value stays
        /// null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value?.Replace("'", "''");
        }

        // update time Entry
        private void UpdateEntry(string EntryID)
        {
            // Stamps timeUpdate with the local time now, in the text format the date filters
            // compare against.
            String query = String.Format("UPDATE Entry set timeUpdate='{0}' where EntryID='{1}'", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), EscapeSql(EntryID));
            WelsaTro.TGMTsqlite.GetInstance().ExecuteNonQuery(query);
        }
        private void GetLastTimeEntry(string EntryID)
        {
            String query = String.Format("select timeUpdate from Entry where EntryID='{0}'", EscapeSql(EntryID));
            DataSet ds = WelsaTro.TGMTsqlite.GetInstance().LoadData(query);

            if (ds == null) return;
            int count = ds.Tables[0].Rows.Count;
            if (count == 0)
            {
                return;
            }
        }
        /// <summary>
        /// Reads the EntryID column of the admin User row. It returns 0 when there is no data set
        /// or no row. An empty or non-numeric value makes int.Parse throw.
        /// </summary>
        public int GetEntryIdx()
        {
            String query = String.Format("select EntryID from User where email='admin'");
            DataSet ds = WelsaTro.TGMTsqlite.GetInstance().LoadData(query);

            if (ds == null) return 0;
            DataTable tb = ds.Tables[0];
            int count = tb.Rows.Count;
            if (count == 0)
            {
                return 0;
            }

            return int.Parse(tb.Rows[0][0].ToString());
        }
        /// <summary>
        /// Writes the given number into the EntryID column of the admin User row.
        /// </summary>
        private void UpdateEntry(int EntryID)
        {
            String query = String.Format("UPDATE User set EntryID='{0}' where email='admin'", EntryID);
            WelsaTro.TGMTsqlite.GetInstance().ExecuteNonQuery(query);
        }

        /// <summary>
        /// The appearID argument is matched against the EntryID column. The method returns the
        /// first row found, or null.
        /// </summary>
        public static Entry GetEntry(string appearID)
        {
            String query = String.Format("select * from Entry where EntryID='{0}'", EscapeSql(appearID));
            DataSet ds = WelsaTro.TGMTsqlite.GetInstance().LoadData(query);

            if (ds == null) return null;
            DataTable tb = ds.Tables[0];
            int count = tb.Rows.Count;
            if (count == 0)
            {
                return null;
            }
            DataRow row = tb.Rows[0];
            return new Entry(row);
        }
        /// <summary>
        /// The date bounds are widened to whole days, and DateTime.MinValue skips a bound. A
        /// non-empty search matches CCCD, receiptID and fullName as substrings, and matches
        /// fullName_ascii against the RemoveVNaccent form of the text.
        /// </summary>
        public static List<Entry> GetEntries(DateTime fromDate, DateTime toDate, string search)
        {
            List<Entry> list = new List<Entry>();
            String query = String.Format("select * from Entry where isDeleted='0'");
            if (fromDate != DateTime.MinValue)
            {
                // The lower bound becomes 00:00:00 of its day.
                fromDate = new DateTime(fromDate.Year, fromDate.Month, fromDate.Day, 0, 0, 0);
                query += String.Format(" and timeCheckin>='{0}'", fromDate.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            if (toDate != DateTime.MinValue)
            {
                // The upper bound becomes 23:59:59 of its day.
                toDate = new DateTime(toDate.Year, toDate.Month, toDate.Day, 23, 59, 59);
                query += String.Format(" and timeCheckin <='{0}'", toDate.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            if (search != "") query += " and (CCCD like '%" + EscapeSql(search) + "%' or receiptID like '%" + EscapeSql(search) + "%' or fullName_ascii like '%" + EscapeSql(WelsaTro.TGMTutil.RemoveVNaccent(search)) + "%' or fullName like '%" + EscapeSql(search) + "%')";

            DataSet ds = WelsaTro.TGMTsqlite.GetInstance().LoadData(query);

            if (ds == null) return list;
            DataTable tb = ds.Tables[0];
            int count = tb.Rows.Count;
            if (count == 0)
            {
                return list;
            }
            // The list keeps the database's row order, because the query has no ORDER BY.
            foreach (DataRow row in tb.Rows)
            {
                Entry d = new Entry(row);
                list.Add(d);
            }
            return list;
        }
        /// <summary>
        /// Counts every Entry row, including rows marked isDeleted.
        /// </summary>
        public static int CountTotalEntry()
        {
            String query = String.Format("SELECT COUNT(*) AS row_count FROM Entry;");
            DataSet ds = WelsaTro.TGMTsqlite.GetInstance().LoadData(query);

            if (ds == null) return 0;
            DataTable tb = ds.Tables[0];
            int count = tb.Rows.Count;
            if (count == 0)
            {
                return 0;
            }


            return int.Parse(tb.Rows[0][0].ToString());
        }
        /// <summary>
        /// The path is rebuilt from the dates in the same way as in AppearMgr, and any existing
        /// file is deleted first. A delete that throws returns false.
        /// </summary>
        public bool ExportExcel(List<int> groupIDs, DateTime fromDate, DateTime toDate, string search, string sort, string _filePath)
        {
            if (!System.IO.Directory.Exists("BaoCao"))
            {
                System.IO.Directory.CreateDirectory("BaoCao");
            }
            _filePath = "BaoCao\\bao_cao_ngay_" + fromDate.ToString(Dates.yyyyMMdd);
            if (fromDate.Date != toDate.Date) _filePath += "__" + toDate.ToString(Dates.yyyyMMdd);
            _filePath += ".xlsx";
            if (System.IO.File.Exists(_filePath))
            {
                try
                {

                    System.IO.File.Delete(_filePath);
                }
                catch
                {
                    return false;
                }
            }
            // open  file
            WelsaTro.TGMTexcel excel = new WelsaTro.TGMTexcel(_filePath);
            excel.AddSheet("Danh sach");

            // row header        
            string[] header = new string[] { "STT", "CCCD", "CMND", "Họ tên", "Ngày sinh", "Giới tính", "Địa chỉ", "Ngày cấp", "Dân tộc", "Quốc tịch", "Tôn giáo", "Đặc điểm nhận dạng", "Ngày hết hạn", "Quê quán", "Họ tên cha", "Họ tên mẹ", "Vợ/chồng", "Số lần", "Trạng thái", "Phân nhóm", "Điện thoại", "Giờ lưu", "Ghi chú" };
            excel.AddRow(0, 1, header);

            // Takes all non-deleted entries in the date range, with no text filter.
            List<Entry> entries = GetEntries(fromDate, toDate, "");
            // An empty result shows an error box and returns false without saving a file.
            if (entries == null || entries.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("Không có dữ liệu", "Xuất báo cáo thất bại", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // "asc" keeps query order. Any other value writes rows from last to first, still
            // starting at sheet row 2.
            if (sort == Sorts.asc)
            {
                for (int i = 0; i < entries.Count; i++)
                {
                    Entry entry = entries[i];
                    excel.AddRow(0, i + 2, entry.ToArray());
                }
            }
            else
            {
                int row = 2;
                for (int i = entries.Count - 1; i >= 0; i--)
                {
                    Entry entry = entries[i];

                    excel.AddRow(0, row, entry.ToArray());
                    row += 1;
                }
            }

            // fit size
            for (int i = 1; i <= header.Length; i++)
            {
                excel.SetAutoFitContent(0, i);
                excel.SetStyle(0, 1, i, System.Drawing.Color.White, System.Drawing.Color.Black, true);
            }
            // The drawn table runs from header row 1 down to row Count+1, across all 23 header
            // columns.
            excel.DrawTable(0, 1, 1, entries.Count + 1, header.Length);

            // A failing save returns false instead of throwing.
            try
            {
                excel.Save();


                return true;
            }
            catch (Exception ex)
            {
                return false;
            }

        }
        /// <summary>
        /// Marks every Entry row with this CCCD as deleted and leaves the row in the table.
        /// </summary>
        public static int DeleteEntrys(string CCCD)
        {
            String query = String.Format("UPDATE Entry set isDeleted='1' where CCCD='{0}'", SqlText.Escape(CCCD));

            return WelsaTro.TGMTsqlite.GetInstance().ExecuteNonQuery(query);
        }
    }
}
