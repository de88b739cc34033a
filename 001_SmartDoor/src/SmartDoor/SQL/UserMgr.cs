/*
 * Reads User rows through the shared TGMTsqlite instance and maps each one to a User. Returns an
 * empty list, or null for a single lookup, when nothing comes back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using WelsaTro;

namespace SmartDoor.SQL
{
    class UserMgr
    {

        /// <summary>
        /// Removes every space from the text; a null argument throws.
        /// </summary>
        public static string FormatUser(string user)
        {
            user = user.Replace(" ", "");
            return user;
        }
        /// <summary>
        /// Leaves out rows flagged IsDeleted, and when search is not empty it also filters on the
        /// Username and FullName columns.
        /// </summary>
        public static List<User> LoadUserList(string search = "")
        {
            List<User> users = new List<User>();
            string sql = string.Format($"select * from User where IsDeleted=0");
            if (search != "")
            {
                string search_safe = SqlText.Escape(search);
                sql += $" AND (Username LIKE '%{search_safe}%' OR FullName LIKE '%{search_safe}%')";
            }
            DataSet ds = WelsaTro.TGMTsqlite.GetInstance().LoadData(sql);
            if (ds is null) return users;

            DataTable dt = ds.Tables[0];
            if (dt.Rows.Count == 0) return users;
            foreach (DataRow row in dt.Rows)
            {
                User user = new User(row);
                
                users.Add(user);
            }




            return users;
        }


        /// <summary>
        /// Looks the user up by email and returns the first live match, or null.
        /// </summary>
        public static User GetUser(string username)
        {
            string sql = $"select * from User where email='" + SqlText.Escape(username) + "' AND IsDeleted='0'";
            DataSet ds = WelsaTro.TGMTsqlite.GetInstance().LoadData(sql);
            if (ds is null) return null;

            DataTable dt = ds.Tables[0];
            if (dt.Rows.Count == 0) return null;

            return new User(dt.Rows[0]);
        }

    }
}
