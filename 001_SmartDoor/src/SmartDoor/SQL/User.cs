/*
 * Holds one row of the User table and writes it back. DisplayName sets grid column captions, and
 * Browsable(false) hides the time, password, level, OTP, status and deletion fields from
 * data-bound views. The DataRow constructor fills the object from a query result, and Insert and
 * Update build SQL with quote-doubled text values.
 */
using System;
using System.ComponentModel;
using System.Data;
using WelsaTro;

namespace SmartDoor.SQL
{
    public class User
    {
        [DisplayName("ID")]
        public string id { get; set; }

        [DisplayName("Email")]
        public string Email { get; set; }

        [DisplayName("Họ tên")]
        public string FullName { get; set; }
        [DisplayName("Số điện thoại")]
        public string Phone { get; set; }


        [Browsable(false)]
        [DisplayName("Ngày tạo")]
        public DateTime TimeCreate { get; set; }

        [Browsable(false)]
        [DisplayName("Ngày sửa")]
        public DateTime TimeUpdate { get; set; }

        [Browsable(false)]
        public string Password { get; set; }


        [Browsable(false)]
        public string Level { get; set; }

        [Browsable(false)]
        public string OTP { get; set; }
        [Browsable(false)]
        public DateTime OTPValidTo { get; set; }
        [Browsable(false)]
        public string Status { get; set; }
        [Browsable(false)]
        public bool IsDeleted { get; set; }


        /// <summary>
        /// A new user starts with TimeCreate set to now and not deleted. TimeUpdate stays
        /// DateTime.MinValue until set, and Insert writes whatever it holds.
        /// </summary>
        public User()
        {
            TimeCreate = DateTime.Now;
           
            IsDeleted = false;
        }
        /// <summary>
        /// Reads only id, email, fullName, phone, timeUpdate, password, level and status, so
        /// TimeCreate, OTP, OTPValidTo and IsDeleted keep their defaults. DateTime.Parse throws if
        /// timeUpdate is not a parseable date.
        /// </summary>
        public User(DataRow row)
        {
            id = row["id"].ToString();
            Email = row["email"].ToString();
            FullName = row["fullName"].ToString();
            Phone = row["phone"].ToString();
            TimeUpdate = DateTime.Parse(row["timeUpdate"].ToString());
            Password = row["password"].ToString();
                Level = row["level"].ToString();
            Status = row["status"].ToString();


        }
        /// <summary>
        /// Leaves id for the database to assign and returns true only when exactly one row was
        /// inserted.
        /// </summary>
        public bool Insert()
        {

            string sql = $"INSERT INTO User(email, fullName, phone, timeCreate, timeUpdate, password, level, status) VALUES('{SqlText.Escape(Email)}','{SqlText.Escape(FullName)}','{SqlText.Escape(Phone)}','{TimeCreate.ToString("yyyy-MM-dd HH:mm:ss")}','{TimeUpdate.ToString("yyyy-MM-dd HH:mm:ss")}','{SqlText.Escape(Password)}','{SqlText.Escape(Level)}','{SqlText.Escape(Status)}')";
            int ret = TGMTsqlite.GetInstance().ExecuteNonQuery(sql);

            return ret == 1;
        }
        /// <summary>
        /// Stamps TimeUpdate with now, then rewrites every stored column except timeCreate on the
        /// row with this id. The affected-row count is ignored.
        /// </summary>
        public void Update()
        {
            TimeUpdate = DateTime.Now;
            string sql = $"UPDATE User set email='" + SqlText.Escape(Email) + "', fullName='" + SqlText.Escape(FullName) + "', phone='" + SqlText.Escape(Phone)
                        + "', timeUpdate='" + TimeUpdate.ToString("yyyy-MM-dd HH:mm:ss") + "', password='" + SqlText.Escape(Password) + "', level='" + SqlText.Escape(Level)
                        + "', status='" + SqlText.Escape(Status) + "' where id='" + SqlText.Escape(id) + "'";


            TGMTsqlite.GetInstance().ExecuteNonQuery(sql);

        }
    }
}
