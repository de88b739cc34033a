/*
 * Lists, looks up, exports and purges Person records in the local SQLite database, building SQL by
 * string concatenation with quote-doubled text values. A lazily created single instance keeps an
 * index read from the admin user row, while the other public methods are static and call
 * TGMTsqlite directly. The exact-match lookups also fill in the group name through PersonGroupMgr.
 * The purge removes matching persons, their Appear rows and their photo folder under
 * Program.saveDir.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using WelsaTro;
using System.IO;
using System.Windows.Forms;

namespace SmartDoor.SQL
{
    class PersonMgr
    {
        /// <summary>
        /// Created on the first GetInstance call and reused afterwards; its constructor reads
        /// m_personIdx once at that point.
        /// </summary>
        static PersonMgr m_instance = null;
        private int m_personIdx;
        public static PersonMgr GetInstance()
        {
            if (m_instance == null) m_instance = new PersonMgr();
            return m_instance;
        }
        private PersonMgr()
        {
            m_personIdx = GetPersonIdx();
        }

        /// <summary>
        /// Builds one SELECT by appending a condition for each supplied criterion. A
        /// DateTime.MinValue date, the States.All state, an empty search or an empty group list
        /// adds nothing for that criterion. Returns an empty list, never null, when no data set or
        /// rows come back.
        /// </summary>
        public static List<Person> LoadPersons(DateTime fromDate, DateTime toDate, List<int> groupIDs, string state, string search)
        {
            List<Person> ps = new List<Person>();
            string sql = string.Format($"select * from Person where isDeleted='0'");

            if (fromDate != DateTime.MinValue)
            {
                // Widens the range to whole days: a fromDate at 14:30 becomes 00:00:00 and a
                // toDate at 14:30 becomes 23:59:59 of its day. Both are compared as 'yyyy-MM-dd
                // HH:mm:ss' text against timeCreate.
                fromDate = new DateTime(fromDate.Year, fromDate.Month, fromDate.Day, 0, 0, 0);
                sql += string.Format($" and timeCreate>='{fromDate.ToString("yyyy-MM-dd HH:mm:ss")}'");
            }
            if (toDate != DateTime.MinValue)
            {
                toDate = new DateTime(toDate.Year, toDate.Month, toDate.Day, 23, 59, 59);
                sql += string.Format($" and timeCreate <='{toDate.ToString("yyyy-MM-dd HH:mm:ss")}'");
            }
            if (state != States.All)
            {
                sql += " and state='" + SqlText.Escape(state) + "'";
            }
           
            if (search != "")
            {
                // The accent-stripped text is matched only against fullName_ascii, so a search
                // typed without Vietnamese accents can still find accented names. The raw text is
                // matched against CCCD, CMND and fullName.
                string search_ascii = TGMTutil.RemoveVNaccent(search);
                string search_safe = SqlText.Escape(search);
                sql += " and (CCCD like '%" + search_safe + "%' or CMND like '%" + search_safe + "%' or fullName like '%" + search_safe + "%'" + "or fullName_ascii like '%" + SqlText.Escape(search_ascii) + "%')";

            }

            // Builds one parenthesised OR group: ids [-1, 3, 5] append " and ((personGroup_id is
            // null or personGroup_id='-1') or personGroup_id='3' or personGroup_id='5')". The null
            // test is added only for a -1 in the first position, and the closing parenthesis comes
            // with the last id.
            for (int i = 0; i < groupIDs.Count; i++)
            {
                int id = groupIDs[i];
                if (i == 0)
                {
                    if (id == -1)
                    {
                        sql += " and ((personGroup_id is null or personGroup_id='-1')";
                    }
                    else
                    {
                        sql += " and (personGroup_id='" + id.ToString() + "'";
                    }
                }
                else
                {
                    sql += " or personGroup_id='" + id.ToString() + "'";
                }
                if (i == groupIDs.Count - 1)
                {
                    sql += ")";
                }
            }
            DataSet ds = WelsaTro.TGMTsqlite.GetInstance().LoadData(sql);
            if (ds is null) return ps;

            DataTable dt = ds.Tables[0];
            if (dt.Rows.Count == 0) return ps;

            // Each row becomes a Person through its DataRow constructor; group names are not
            // filled in here.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                Person p = new Person(dt.Rows[i]);
                ps.Add(p);
            }
            return ps;
        }
        /// <summary>
        /// Stamps timeUpdate with the current local time on the row with this personID.
        /// </summary>
        void UpdatePerson(string personID)
        {
            string sql = $"UPDATE Person set timeUpdate='{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}' where personID='{SqlText.Escape(personID)}'";
            TGMTsqlite.GetInstance().ExecuteNonQuery(sql);

        }
        void GetLastTimeAppear(string personID)
        {
            string sql = $"select timeUpdate from Person where personID='{SqlText.Escape(personID)}'";
            DataSet ds = WelsaTro.TGMTsqlite.GetInstance().LoadData(sql);
            if (ds is null) return ;

            if (ds.Tables[0].Rows.Count == 0) return;
            
        }
        /// <summary>
        /// Reads the personID column of the User row whose email is 'admin'. Returns 0 when no data
        /// set or no such row comes back, and int.Parse throws if the value is not an integer.
        /// </summary>
        public int GetPersonIdx()
        {
            string sql = string.Format($"select personID from User where email='admin'");

            DataSet ds = WelsaTro.TGMTsqlite.GetInstance().LoadData(sql);
            if (ds is null) return 0;

            DataTable dt = ds.Tables[0];
            if (dt.Rows.Count == 0) return 0;
            return int.Parse(dt.Rows[0][0].ToString());
        }
        /// <summary>
        /// Matches the same text exactly against either CCCD or CMND and uses the first live row.
        /// The group name is then looked up separately, and personGroup is left unchanged when the
        /// group id is -1 or the group is missing or deleted.
        /// </summary>
        public static Person GetPerson(string search)
        {
            string sql = $"select * from Person where (CCCD = '" + SqlText.Escape(search) + "'or CMND = '" + SqlText.Escape(search) + "') and isDeleted='0'";
            DataSet ds = WelsaTro.TGMTsqlite.GetInstance().LoadData(sql);
            if (ds is null) return null;

            DataTable table = ds.Tables[0];
            if (table.Rows.Count == 0) return null;
            Person p = new Person(table.Rows[0]);
            if (p.personGroup_id != -1)
            {
                PersonGroup pg = PersonGroupMgr.GetPersonGroup(p.personGroup_id);
                if (pg != null)
                {
                    p.personGroup = pg.name;
                }
            }
            return p;
        }
        /// <summary>
        /// Ids of 0 or less return null without a query. Otherwise the same group-name lookup as
        /// the string overload applies.
        /// </summary>
        public static Person GetPerson(int id )
        {
            if (id <= 0) return null;
            string sql = $"SELECT * FROM Person WHERE id={id} AND isDeleted='0'";
            DataSet ds = WelsaTro.TGMTsqlite.GetInstance().LoadData(sql);
            if (ds is null || ds.Tables.Count == 0) return null;

            DataTable table = ds.Tables[0];
            if (table.Rows.Count == 0) return null;

            Person p = new Person(table.Rows[0]);
            if (p.personGroup_id != -1)
            {
                PersonGroup pg = PersonGroupMgr.GetPersonGroup(p.personGroup_id);
                if (pg != null)
                {
                    p.personGroup = pg.name;
                }
            }
            return p;
        }

        /// <summary>
        /// Tries the CCCD text first and falls back to CMND only when that finds nothing, so a CCCD
        /// hit wins even if CMND would match someone else.
        /// </summary>
        public static Person FindPerson(string CCCD, string CMND)
        { 
            Person p = FindPersonByCCCD(CCCD);
            if(p == null)
            {
                p = FindPersonByCMND(CMND);
            }
            return p;
        }
        /// <summary>
        /// Matches the text as a substring of CCCD, phone or fullName and returns the first live
        /// row. An empty string returns null, and the group name is not filled in.
        /// </summary>
        public static Person FindPersonByCCCD(string CCCD)
        {
            if (CCCD == "") return null;
            string safe = SqlText.Escape(CCCD);
            string sql = $"select * from Person where (CCCD like '%" + safe + "%'or phone like '%" + safe + "%'or fullName like '%" + safe + "%') and isDeleted='0'";
            DataSet ds = WelsaTro.TGMTsqlite.GetInstance().LoadData(sql);
            if (ds is null) return null;

            DataTable table = ds.Tables[0];
            if (table.Rows.Count == 0) return null;
            return new Person(table.Rows[0]);
        }
        /// <summary>
        /// Same substring search as FindPersonByCCCD, with CMND taking the place of CCCD alongside
        /// phone and fullName.
        /// </summary>
        public static Person FindPersonByCMND(string CMND)
        {
            if (CMND == "") return null;
            string safe = SqlText.Escape(CMND);
            string sql = $"select * from Person where (CMND like '%" + safe + "%'or phone like '%" + safe + "%'or fullName like '%" + safe + "%') and isDeleted='0'";
            DataSet ds = WelsaTro.TGMTsqlite.GetInstance().LoadData(sql);
            if (ds is null) return null;

            DataTable table = ds.Tables[0];
            if (table.Rows.Count == 0) return null;
            return new Person(table.Rows[0]);
        }

        /// <summary>
        /// Writes the header to row 1 of sheet 0 and one person per row from row 2 on. Returns
        /// false only when Save throws; exceptions raised before saving propagate to the caller.
        /// </summary>
        public static bool ExportExcel(List<Person> persons, string filePath, string sort)
        {
            TGMTexcel excel = new TGMTexcel(filePath);
            excel.AddSheet("Danh sach");

            int colCCCD = TGMTexcel.Col("G");
            int colSdt = TGMTexcel.Col("P");
            int colFullName = TGMTexcel.Col("T");

            string[] header = new string[] {"STT", "ID OBMEMEX", "Mã ứng viên", "Số CCCD", "Họ và tên", "Họ và tên (Không dấu, in hoa)", "Giới tính", "Ngày sinh",
                        "SDT", "Dân tộc", "Địa chỉ thường trú",
                        "Xã/ Phường", "Quận/ Huyện", "Tỉnh/ Thành phố", "Xã/ Phường (mới)", "Tỉnh/ Thành phố (mới)", "Kinh nghiệm làm việc",
                        "Tình trạng hôn nhân", "Ngày Cấp CCCD", "Nơi Cấp CCCD", "Số TK Vietcombank", "Ngày nhận hồ sơ", "Số điện thoại người thân", "Số lần truy cập",
                        "Phân nhóm", "Loại lao động", "Phòng ban", "Ngày nghỉ việc", "Tình trạng tuyển dụng"};


            //header
            excel.AddRow(0, 1, header);

            // Sorts.asc keeps list order. Otherwise rows are written in reverse, but each keeps
            // its original position as its STT number: with 3 persons, row 2 holds persons[2]
            // numbered 3 and row 4 holds persons[0] numbered 1.
            if (sort == Sorts.asc)
            {

                for (int i = 0; i < persons.Count; i++)
                {

                    Person p = persons[i];

                    excel.AddRow(0, i + 2, p.ToArray(i + 1));
                }
            }
            else
            {
                int j = 2;
                for (int i = persons.Count - 1; i >= 0; i--)
                {

                    Person p = persons[i];

                    excel.AddRow(0, j, p.ToArray(i + 1));

                    j++;
                }
            }




            // Columns are 1-based up to the header length. Each one is auto-fitted, and its header
            // cell in row 1 is styled.
            for (int i = 1; i <= header.Length; i++)
            {
                excel.SetAutoFitContent(0, i);
                excel.SetStyle(0, 1, i, System.Drawing.Color.White, System.Drawing.Color.Black, true);


            }
            // Frames rows 1 through persons.Count + 1, covering the header and every data row.
            excel.DrawTable(0, 1, 1, persons.Count + 1, header.Length);
            try
            {
                excel.Save();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Purges Fail or Resign candidates once their timeUpdate, or a non-null leavingDate, is
        /// older than Program.numDayDeleteFailedPerson days. Returns the total number of Person
        /// rows removed, which can exceed the number of selected rows when several rows share a
        /// CCCD.
        /// </summary>
        public static int DeleteFailedPerson()
        {
            DateTime deleteDay = DateTime.Now;
            deleteDay = deleteDay.AddDays(0 - Program.numDayDeleteFailedPerson);
            // The cutoff is a bare date compared as text. With the setting at 30, anything stamped
            // before the day 30 days ago qualifies, while a value on the cutoff day itself sorts
            // after the bare date string and is kept.
            string dayStr = deleteDay.ToString(Dates.yyyyMMdd);
            // This query does not test isDeleted, so rows already flagged deleted are purged as
            // well.
            string sql = string.Format($"select * from Person where " +
                        $"(recruitmentResult='{RecruitmentResults.Fail}'" +
                        $" or recruitmentResult='{RecruitmentResults.Resign}')" +
                        $" and (timeUpdate < '{dayStr}' or (leavingDate is not null and leavingDate < '{dayStr}'))");

            DataSet ds = WelsaTro.TGMTsqlite.GetInstance().LoadData(sql);
            if (ds is null) return 0;

            DataTable dt = ds.Tables[0];
            if (dt.Rows.Count == 0) return 0;

            int nRowEffected = 0;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                Person p = new Person(dt.Rows[i]);
                // Deletes by CCCD rather than by row id, so every Person row with that CCCD goes,
                // followed by its Appear rows. The Appear count is not added to the result.
                sql = $"Delete from Person where (CCCD='" + SqlText.Escape(p.CCCD) + "')";
                nRowEffected += TGMTsqlite.GetInstance().ExecuteNonQuery(sql);


                sql = $"Delete from Appear where (CCCD='" + SqlText.Escape(p.CCCD) + "')";
                TGMTsqlite.GetInstance().ExecuteNonQuery(sql) ;

                // The folder name comes from Util.ConvertDirName on CCCD and full name under
                // Program.saveDir. A failed delete shows an error box and the loop moves on to the
                // next person, with its database rows already removed.
                string name = Util.ConvertDirName(p.CCCD, p.fullName);
                if (Directory.Exists(Program.saveDir + name))
                {
                    try
                    {
                        Directory.Delete(Program.saveDir + name, true);
                    }
                    catch (Exception exc)
                    {
                        MessageBox.Show(Program.saveDir + name + " gặp lỗi \n" + exc.Message, "Không xóa được folder",
                                                                                         MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

            }


            return nRowEffected;
        }
    }
}
