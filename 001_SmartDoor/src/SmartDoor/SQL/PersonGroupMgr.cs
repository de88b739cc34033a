/*
 * Reads live person groups from the local SQLite database through the shared TGMTsqlite instance,
 * and every query here keeps only rows with isDeleted='0'. The full group list comes back as a raw
 * DataTable. Lookups by id or by name map the first matching row to a PersonGroup, or return null
 * when no data set or no row comes back. The count query reports how many live persons belong to a
 * group, falling back to 0.
 */
using System.Data;
using System.Linq;

namespace SmartDoor.SQL
{
    class PersonGroupMgr
    {
        public static DataTable LoadPersonGroup()
        {
            string sql = string.Format($"select * from PersonGroup where isDeleted='0'");
            DataSet ds = WelsaTro.TGMTsqlite.GetInstance().LoadData(sql);
            if (ds is null) return null;
            return ds.Tables[0];

        }
        /// <summary>
        /// The int id goes into the query unescaped. id and name are read from the first row, and
        /// int.Parse throws if the id column does not hold an integer.
        /// </summary>
        public static PersonGroup GetPersonGroup(int personGroupId)
        {
            string sql = string.Format($"select * from PersonGroup where isDeleted='0' and id='" + personGroupId.ToString() + "'");
            DataSet ds = WelsaTro.TGMTsqlite.GetInstance().LoadData(sql);
            if (ds is null) return null;

            DataTable dt = ds.Tables[0];
            if (dt.Rows.Count == 0) return null;

            DataRow row = dt.Rows[0];
            return new PersonGroup
            {
                id = int.Parse(row["id"].ToString()),
                name = row["name"].ToString()
            };
        }
        /// <summary>
        /// Matches the name exactly after escaping its quotes. If several live groups share a name,
        /// only the first returned row is used.
        /// </summary>
        public static PersonGroup FindPersonGroup(string personGroup)
        {
            string sql = $"select * from PersonGroup where isDeleted='0' and name='" + SqlText.Escape(personGroup) + "'";
            DataSet ds = WelsaTro.TGMTsqlite.GetInstance().LoadData(sql);
            if (ds is null) return null;

            DataTable dt = ds.Tables[0];
            if (dt.Rows.Count == 0) return null;

            DataRow row = dt.Rows[0];
            return new PersonGroup
            {
                id = int.Parse(row["id"].ToString()),
                name = row["name"].ToString()
            };
        }
        /// <summary>
        /// Returns 0 when no data set or row comes back. Otherwise it parses the single COUNT(*)
        /// cell, which counts only Person rows not marked deleted.
        /// </summary>
        public static int CountTotalPersonOfGroup(int personGroupID)
        {
            string sql = string.Format($"SELECT COUNT(*) AS row_count FROM Person where isDeleted='0' and personGroup_id={personGroupID};");
            DataSet ds = WelsaTro.TGMTsqlite.GetInstance().LoadData(sql);
            if (ds is null) return 0;

            DataTable dt = ds.Tables[0];
            if (dt.Rows.Count == 0) return 0;
            return int.Parse(dt.Rows[0][0].ToString());
        }
    }
}
