/*
 * Reads and soft-deletes rows of the Appear table through the shared TGMTsqlite instance, and
 * turns each result row into an Appear object. Queries are built as SQL text. String inputs pass
 * through EscapeSql, and dates are written as "yyyy-MM-dd HH:mm:ss" text. GetAppears builds its
 * WHERE clause one filter at a time, and ExportExcel uses it as the row source for an Excel report
 * under the BaoCao folder. Lookups return null, an empty list or zero when the data set is null or
 * holds no rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace SmartDoor.SQL
{
    /// <summary>
    /// The public members are static query helpers that go straight to the database on each call
    /// and keep no cached rows.
    /// </summary>
    class AppearMgr
    {
        static AppearMgr m_instance;
        private int m_AppearIdx;

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal. For example,
        /// O'Hara becomes O''Hara. A null value stays null, and String.Format and string
        /// concatenation then insert empty text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value?.Replace("'", "''");
        }

        // update time Appear
        private void UpdateAppear(string AppearID)
        {
            // The timestamp is the local time, written in the same text format that the date
            // filters in GetAppears compare against. An AppearID that matches nothing updates no
            // rows.
            String query = String.Format("UPDATE Appear set timeUpdate='{0}' where AppearID='{1}'", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), EscapeSql(AppearID));
            WelsaTro.TGMTsqlite.GetInstance().ExecuteNonQuery(query);
        }
        private void GetLastTimeAppear(string AppearID)
        {
            String query = String.Format("select timeUpdate from Appear where AppearID='{0}'", EscapeSql(AppearID));
            DataSet ds = WelsaTro.TGMTsqlite.GetInstance().LoadData(query);

            if (ds == null) return;
            int count = ds.Tables[0].Rows.Count;
            if (count == 0)
            {
                return;
            }
        }
        /// <summary>
        /// Reads the AppearID column of the User row whose email is 'admin'. It returns 0 when
        /// there is no data set or no such row. An empty or non-numeric value makes int.Parse
        /// throw.
        /// </summary>
        public int GetAppearIdx()
        {
            String query = String.Format("select AppearID from User where email='admin'");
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
        /// This overload takes an int and writes that number into the admin User row. The string
        /// overload instead stamps timeUpdate on an Appear row.
        /// </summary>
        private void UpdateAppear(int AppearID)
        {
            String query = String.Format("UPDATE User set AppearID='{0}' where email='admin'", AppearID);
            WelsaTro.TGMTsqlite.GetInstance().ExecuteNonQuery(query);
        }

        /// <summary>
        /// Returns only the first matching row, or null when the query yields nothing. Rows marked
        /// isDeleted are still found here.
        /// </summary>
        public static Appear GetAppear(string appearID)
        {
            String query = String.Format("select * from Appear where AppearID='{0}'", EscapeSql(appearID));
            DataSet ds = WelsaTro.TGMTsqlite.GetInstance().LoadData(query);

            if (ds == null) return null;
            DataTable tb = ds.Tables[0];
            int count = tb.Rows.Count;
            if (count == 0)
            {
                return null;
            }
            DataRow row = tb.Rows[0];
            return new Appear(row);
        }
        /// <summary>
        /// Sorts descending on timeCheckin and keeps one row, so it returns the newest row for that
        /// CCCD. No isDeleted filter is applied here.
        /// </summary>
        public static Appear GetLastAppear(string cccd)
        {
            String query = String.Format("select * from Appear where CCCD='" + EscapeSql(cccd) + "' ORDER BY timeCheckin DESC LIMIT 1");
            DataSet ds = WelsaTro.TGMTsqlite.GetInstance().LoadData(query);

            if (ds == null) return null;
            DataTable tb = ds.Tables[0];
            int count = tb.Rows.Count;
            if (count == 0)
            {
                return null;
            }
            DataRow row = tb.Rows[0];
            return new Appear(row);
        }
        /// <summary>
        /// Starts from non-deleted rows and appends one AND clause per active filter. A
        /// DateTime.MinValue bound, an empty group list, States.All and an empty search each leave
        /// their filter out.
        /// </summary>
        public static List<Appear> GetAppears(List<int> groupIDs, DateTime fromDate, DateTime toDate, string state, string search)
        {
            List<Appear> list = new List<Appear>();
            String query = String.Format("select * from Appear where isDeleted='0'");
            if (fromDate != DateTime.MinValue)
            {
                // Widens the lower bound to midnight of its day. For example, 14:30 on some day
                // becomes 00:00:00 of that same day, so the whole first day is included.
                fromDate = new DateTime(fromDate.Year, fromDate.Month, fromDate.Day, 0, 0, 0);
                query += String.Format(" and timeCheckin>='{0}'", fromDate.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            if (toDate != DateTime.MinValue)
            {
                // Widens the upper bound to 23:59:59 of its day, so the whole last day is
                // included.
                toDate = new DateTime(toDate.Year, toDate.Month, toDate.Day, 23, 59, 59);
                query += String.Format(" and timeCheckin <='{0}'", toDate.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            // The group IDs are joined into one parenthesised OR group. For [-1, 3] the clause is
            // " and ((personGroup_id is null or personGroup_id='-1') or personGroup_id='3')", and
            // for [5] it is " and (personGroup_id='5')".
            for (int i = 0; i < groupIDs.Count; i++)
            {
                int groupID = groupIDs[i];
                if (i == 0)
                {
                    // A -1 in the first position also matches rows with a null group. A -1 in a
                    // later position matches only the literal '-1'.
                    if (groupID == -1)
                    {
                        query += " and ((personGroup_id is null or personGroup_id='-1')";
                    }
                    else
                    {
                        query += " and (personGroup_id='" + groupID.ToString() + "'";
                    }
                }
                else
                {
                    query += " or personGroup_id='" + groupID.ToString() + "'";
                }

                // The closing parenthesis is added after the last ID, so the opening parenthesis
                // from the first ID is always balanced when the list is not empty.
                if (i == groupIDs.Count - 1)
                {
                    query += ")";
                }
            }
            if (state != States.All) query += " and state='" + EscapeSql(state) + "'";
            // Matches the text as a substring of CCCD, receiptID or fullName. It also matches
            // fullName_ascii against the text returned by TGMTutil.RemoveVNaccent.
            if (search != "") query += " and (CCCD like '%" + EscapeSql(search) + "%' or receiptID like '%" + EscapeSql(search) + "%' or fullName_ascii like '%" + EscapeSql(WelsaTro.TGMTutil.RemoveVNaccent(search)) + "%' or fullName like '%" + EscapeSql(search) + "%')";

            DataSet ds = WelsaTro.TGMTsqlite.GetInstance().LoadData(query);

            if (ds == null) return list;
            DataTable tb = ds.Tables[0];
            int count = tb.Rows.Count;
            if (count == 0)
            {
                return list;
            }
            // Rows come back in whatever order the database returns them, because the query has no
            // ORDER BY.
            foreach (DataRow row in tb.Rows)
            {
                Appear d = new Appear(row);
                list.Add(d);
            }
            return list;
        }
        /// <summary>
        /// Counts every row in Appear, including rows marked isDeleted.
        /// </summary>
        public static int CountTotalAppear()
        {
            String query = String.Format("SELECT COUNT(*) AS row_count FROM Appear;");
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
        /// The _filePath argument is replaced by a name built from the dates. A single day gives
        /// BaoCao\bao_cao_ngay_&lt;from&gt;.xlsx, and a range appends "__&lt;to&gt;" before
        /// ".xlsx". Any existing file with that name is deleted first, and the method returns false
        /// if the delete throws.
        /// </summary>
        private bool ExportExcel(List<int> groupIDs, DateTime fromDate, DateTime toDate, string search, string sort, string _filePath)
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
            // The header goes into row 1 of sheet 0, so data rows start at row 2.
            excel.AddRow(0, 1, header);

            // Uses all states and no search text, so only the dates and groups limit the rows.
            List<Appear> appears = GetAppears(groupIDs, fromDate, toDate, States.All, "");
            // When there are no rows, the user sees an error box and the method returns false. An
            // older report with the same name has already been deleted by this point.
            if (appears == null || appears.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("Không có dữ liệu", "Xuất báo cáo thất bại", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // "asc" writes rows in query order. Any other value writes them reversed. Both
            // branches start at row 2.
            if (sort == Sorts.asc)
            {
                for (int i = 0; i < appears.Count; i++)
                {
                    Appear appear = appears[i];
                    excel.AddRow(0, i + 2, appear.ToArray());
                }
            }
            else
            {
                int row = 2;
                for (int i = appears.Count - 1; i >= 0; i--)
                {
                    Appear appear = appears[i];

                    excel.AddRow(0, row, appear.ToArray());
                    row += 1;
                }
            }

            // fit size
            for (int i = 1; i <= header.Length; i++)
            {
                excel.SetAutoFitContent(0, i);
                excel.SetStyle(0, 1, i, System.Drawing.Color.White, System.Drawing.Color.Black, true);
            }
            // The table covers rows 1 to Count+1 and all 23 columns. For 10 records that is rows 1
            // to 11.
            excel.DrawTable(0, 1, 1, appears.Count + 1, header.Length);

            // A save that throws returns false instead of passing the exception to the caller.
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
        /// Marks every Appear row with this CCCD as deleted without removing it. GetAppears then
        /// skips those rows through its isDeleted='0' filter. The result is whatever
        /// ExecuteNonQuery reports.
        /// </summary>
        public static int DeleteAppears(string CCCD)
        {
            String query = String.Format("UPDATE Appear set isDeleted='1' where CCCD='{0}'", SqlText.Escape(CCCD));

            return WelsaTro.TGMTsqlite.GetInstance().ExecuteNonQuery(query);
        }
    }
}
