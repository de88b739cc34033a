/*
 * Maps a record of the Person table onto fields. A Person is filled from a database row, from a
 * JSON document in MongoDB extended form, or field by field. Save inserts it when id is -1 and
 * otherwise updates the row with the same id. Delete only flags the row. GetExpectedColumns
 * turns the public fields into the column list that Util.EnsureTableFields adds to the database.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Windows.Forms;
using WelsaTro;

namespace SmartDoor.SQL
{
    /// <summary>
    /// Pairs one row of display values with the path of that person's image.
    /// </summary>
    public class PersonRow
    {
        public object[] Values;
        public string ImagePath;
    }
    public class Person
    {
        /// <summary>
        /// -1 marks an object that has no database row yet; Save uses it to choose INSERT over
        /// UPDATE.
        /// </summary>
        public int id;
        /// <summary>
        /// Set only by the JSON constructor from _id.$oid; neither read from nor written to the
        /// database.
        /// </summary>
        public string pk;
        public string imageFrontPath; // tên file ảnh mặt trước
        public string imageBackPath; // tên file ảnh mặt sau
        public string CCCD; // Không bắt buộc nhưng có thì ghi
        public string CMND; // Không bắt buộc nhưng có thì ghi
        public string cardType; // CCCD hoặc CMND
        public string fullName; // Họ tên
        public string fullName_ascii; // Họ tên không dấu
        public DateTime birthday; // Ngày tháng năm sinh
        public string gender; // Giới tính
        public string address; // Thường trú 
        public DateTime issueDate; // Ngày tháng năm cấp
        public string issuePlace; // Cơ quan cấp
        public DateTime expiredDate; // Ngày tháng năm hết hạn
        public int count; // Số lần đã từng chấm công
        public string state; // Trạng thái nếu khác rỗng thì cấm
        public string phone; // Số điện thoại
        public DateTime timeCreate; // Thời điểm tạo
        public DateTime timeUpdate; // Thời điểm cập nhật
        public DateTime lastAppear; // Thời điểm xuất hiện gần nhất
        public string personGroup; // Nhóm người
        /// <summary>
        /// -1 means no group; Save then clears personGroup as well.
        /// </summary>
        public int personGroup_id; // Nhóm người
        // mặt sau ... 
        public string character; // Đặc điểm nhân dạng
        public string nation; // Dân tộc
        public string nationality; // Quốc gia
        public string religion; // Tôn giáo
        public string hometown; // Quê quán
        public string fatherName; // Tên bố
        public string motherName; // Tên mẹ
        public string partner; // Vợ hoặc chồng
        public string note; // Ghi chú

        public Person()
        {
            this.id = -1;
        }

        /// <summary>
        /// Reads every column by name; id and personGroup_id fall back to -1 when absent. count
        /// goes through int.Parse on its string form, so a value that is not integer text throws
        /// FormatException.
        /// </summary>
        public Person(DataRow row)
        {
            this.id = TGMTsqlite.ReadInt(row, "id", -1);
            this.CCCD = TGMTsqlite.ReadString(row, "CCCD");
            this.CMND = TGMTsqlite.ReadString(row, "CMND");
            this.fullName = TGMTsqlite.ReadString(row, "fullName");
            this.fullName_ascii = TGMTsqlite.ReadString(row, "fullName_ascii");
            this.birthday = TGMTsqlite.ReadDateTime(row, "birthday");
            this.gender = TGMTsqlite.ReadString(row, "gender");
            this.address = TGMTsqlite.ReadString(row, "address");
            this.issueDate = TGMTsqlite.ReadDateTime(row, "issueDate");
            this.issuePlace = TGMTsqlite.ReadString(row, "issuePlace");
            this.count = int.Parse(TGMTsqlite.ReadString(row, "count"));
            this.state = TGMTsqlite.ReadString(row, "state");
            this.phone = TGMTsqlite.ReadString(row, "phone");
            this.timeCreate = TGMTsqlite.ReadDateTime(row, "timeCreate");
            this.timeUpdate = TGMTsqlite.ReadDateTime(row, "timeUpdate");
            this.lastAppear = TGMTsqlite.ReadDateTime(row, "lastAppear");
            this.character = TGMTsqlite.ReadString(row, "character");
            this.expiredDate = TGMTsqlite.ReadDateTime(row, "expiredDate");
            this.nation = TGMTsqlite.ReadString(row, "nation");
            this.nationality = TGMTsqlite.ReadString(row, "nationality");
            this.religion = TGMTsqlite.ReadString(row, "religion");
            this.hometown = TGMTsqlite.ReadString(row, "hometown");
            this.fatherName = TGMTsqlite.ReadString(row, "fatherName");
            this.motherName = TGMTsqlite.ReadString(row, "motherName");
            this.partner = TGMTsqlite.ReadString(row, "partner");
            this.note = TGMTsqlite.ReadString(row, "note");
            this.imageFrontPath = TGMTsqlite.ReadString(row, "imageFrontPath");
            this.imageBackPath = TGMTsqlite.ReadString(row, "imageBackPath");
            this.personGroup_id = TGMTsqlite.ReadInt(row, "personGroup_id", -1);
            this.personGroup = TGMTsqlite.ReadString(row, "personGroup");
        }

        /// <summary>
        /// Only pk, CCCD, CMND, fullName, birthday, gender, address, issueDate and personGroup are
        /// filled; the other strings stay null and id is -1, so Save inserts it. The single cmnd
        /// value is copied into both CCCD and CMND.
        /// </summary>
        public Person(JObject obj)
        {
            this.id = -1;
            this.pk = obj?.SelectToken("_id.$oid")?.ToString() ?? "";
            this.CCCD = obj.GetValue("cmnd")?.ToString() ?? "";
            this.CMND = this.CCCD;
            this.fullName = obj.GetValue("fullName")?.ToString() ?? "";
            // When the birthday key is absent, the date stays DateTime.MinValue. When it is
            // present but has no $date, "0" is used, which gives the Unix epoch.
            if(obj.TryGetValue("birthday", out JToken st_birthday) && st_birthday != null)
            {
                this.birthday = ChangeStringToDate(obj?.SelectToken("birthday.$date")?.ToString() ?? "0");
            }
            this.gender = obj.GetValue("gender")?.ToString() ?? "";
            this.address = obj.GetValue("address")?.ToString() ?? "";
            if(obj.TryGetValue("issuedDate", out JToken st_dateIssue) && st_dateIssue != null)
            {
                this.issueDate = ChangeStringToDate(obj?.SelectToken("issuedDate.$date")?.ToString() ?? "0");
            }
            this.personGroup = obj.GetValue("groupName")?.ToString() ?? "";
        }

        /// <summary>
        /// The text is wrapped in a JToken and read as long, so it must be integer milliseconds
        /// since the Unix epoch; "86400000" gives one day after the epoch, with UTC kind.
        /// Non-numeric text throws.
        /// </summary>
        public DateTime ChangeStringToDate(string dateString)
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(((JToken)dateString).Value<long>()).UtcDateTime;
        }

        public void Save()
        {
            // At least one of the two ID numbers must be non-empty. Otherwise a warning box is
            // shown and nothing is written.
            if (this.CCCD == "" && this.CMND == "")
            {
                MessageBox.Show("Thiếu mã số CCCD hoặc CMND (Person)", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (this.personGroup_id == -1)
            {
                this.personGroup = "";
            }

            SQLiteCommand command;
            // INSERT for new objects. The UPDATE branch matches on id, so the CCCD itself can be
            // edited.
            if (id == -1)
            {
                command = new SQLiteCommand(@"
                INSERT INTO Person(
                    CCCD, CMND, fullName, fullName_ascii, birthday,
                    gender, address, issueDate, issuePlace,
                    nation, nationality, religion, character,
                    expiredDate,
                    hometown, fatherName, motherName, partner,
                    count, state, phone,
                    timeCreate, timeUpdate, lastAppear,
                    personGroup_id, personGroup, note
                )
                VALUES(
                    @CCCD, @CMND, @fullName, @fullName_ascii, @birthday,
                    @gender, @address, @issueDate, @issuePlace,
                    @nation, @nationality, @religion, @character,
                    @expiredDate,
                    @hometown, @fatherName, @motherName, @partner,
                    @count, @state, @phone,
                    @timeCreate, @timeUpdate, @lastAppear,
                    @personGroup_id, @personGroup, @note
                )", TGMTsqlite.GetInstance().GetConnection());
            }
            else
            {
                command = new SQLiteCommand(@"
                UPDATE Person SET
                    CCCD=@CCCD,
                    CMND=@CMND,
                    fullName=@fullName,
                    fullName_ascii=@fullName_ascii,
                    birthday=@birthday,
                    gender=@gender,
                    address=@address,
                    issueDate=@issueDate,
                    issuePlace=@issuePlace,
                    nation=@nation,
                    nationality=@nationality,
                    religion=@religion,
                    character=@character,
                    expiredDate=@expiredDate,
                    hometown=@hometown,
                    fatherName=@fatherName,
                    motherName=@motherName,
                    partner=@partner,
                    count=@count,
                    state=@state,
                    phone=@phone,
                    timeUpdate=@timeUpdate,
                    lastAppear=@lastAppear,
                    personGroup_id=@personGroup_id,
                    personGroup=@personGroup,
                    note=@note
                WHERE id=@id", TGMTsqlite.GetInstance().GetConnection());
            }
            command.Parameters.AddWithValue("@CCCD", this.CCCD);
            command.Parameters.AddWithValue("@CMND", this.CMND);
            command.Parameters.AddWithValue("@fullName", this.fullName);
            command.Parameters.AddWithValue("@fullName_ascii", this.fullName_ascii);
            // Dates are bound as "yyyy-MM-dd HH:mm:ss" text; an unset DateTime.MinValue is stored
            // as "0001-01-01 00:00:00".
            command.Parameters.AddWithValue("@birthday", this.birthday.ToString("yyyy-MM-dd HH:mm:ss"));
            command.Parameters.AddWithValue("@gender", this.gender);
            command.Parameters.AddWithValue("@address", this.address);
            command.Parameters.AddWithValue("@issueDate", this.issueDate.ToString("yyyy-MM-dd HH:mm:ss"));
            command.Parameters.AddWithValue("@issuePlace", this.issuePlace);
            command.Parameters.AddWithValue("@nation", this.nation);
            command.Parameters.AddWithValue("@nationality", this.nationality);
            command.Parameters.AddWithValue("@religion", this.religion);
            command.Parameters.AddWithValue("@character", this.character);
            command.Parameters.AddWithValue("@expiredDate", this.expiredDate.ToString("yyyy-MM-dd HH:mm:ss"));
            command.Parameters.AddWithValue("@hometown", this.hometown);
            command.Parameters.AddWithValue("@fatherName", this.fatherName);
            command.Parameters.AddWithValue("@motherName", this.motherName);
            command.Parameters.AddWithValue("@partner", this.partner);
            command.Parameters.AddWithValue("@count", count);
            command.Parameters.AddWithValue("@state", state);
            command.Parameters.AddWithValue("@phone", this.phone);
            // Bound only for INSERT, because the UPDATE text has no timeCreate and keeps the
            // stored creation time.
            if (id == -1)
            {
                command.Parameters.AddWithValue("@timeCreate", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            command.Parameters.AddWithValue("@timeUpdate", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            // Unlike the other dates, this one is passed as a DateTime, so its stored text form
            // comes from the SQLite provider's own DateTime conversion.
            command.Parameters.AddWithValue("@lastAppear", this.lastAppear);
            command.Parameters.AddWithValue("@personGroup_id", this.personGroup_id);
            command.Parameters.AddWithValue("@personGroup", this.personGroup);
            command.Parameters.AddWithValue("@note", this.note);
            command.Parameters.AddWithValue("@id", this.id);
            using (command) command.ExecuteNonQuery();
            if (id == -1) id = (int)TGMTsqlite.GetInstance().GetConnection().LastInsertRowId;
        }

        /// <summary>
        /// Builds one display row in this fixed order: STT, CCCD, name, upper-cased unaccented
        /// name, gender, birthday, phone, nation, address, partner, issue date, issue place,
        /// creation date, group. Empty strings become null, and DateTime.MinValue dates become "".
        /// </summary>
        public object[] ToArray(int STT)
        {
            string addressStr = "";
            // A non-empty hometown takes the address column; only when hometown is null or empty
            // does the permanent address appear.
            if (this.hometown == null || this.hometown == "")
            {
                addressStr = this.address;
            }
            else
            {
                addressStr = this.hometown;
            }
            List<object> values = new List<object>()
            {
                STT.ToString(),
                this.CCCD == "" ? null : this.CCCD,
                this.fullName == "" ? null : this.fullName,
                string.IsNullOrEmpty(this.fullName_ascii) ? null : this.fullName_ascii.ToUpper(),
                this.gender == "" ? null : this.gender,
                this.birthday == DateTime.MinValue ? "" : this.birthday.ToString(Dates.ddMMyyyy),
                this.phone == "" ? null : this.phone,
                this.nation == "" ? null : this.nation,
                addressStr == "" ? null : addressStr,
                this.partner == "" ? null : this.partner,
                this.issueDate == DateTime.MinValue ? "" : this.issueDate.ToString(Dates.ddMMyyyy),
                this.issuePlace == "" ? null : this.issuePlace,
                this.timeCreate.ToString(Dates.ddMMyyyy),
                this.personGroup == "" ? null : this.personGroup
            };
            return values.ToArray();
        }

        /// <summary>
        /// Soft delete: the row stays and gets isDeleted='1'. The result is what TGMTsqlite's
        /// ExecuteNonQuery returns.
        /// </summary>
        public int Delete()
        {
            string sql = string.Format("UPDATE Person set isDeleted='1' where id='{0}'", this.id);
            return TGMTsqlite.GetInstance().ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Uses reflection over public instance fields, so adding a public field to Person adds an
        /// expected column (pk included). Only id is skipped. Each SQL type comes from
        /// TGMTsqlite.GetSqlType.
        /// </summary>
        public static Dictionary<string, string> GetExpectedColumns()
        {
            var map = new Dictionary<string, string>();
            var type = typeof(SmartDoor.SQL.Person);

            foreach (var field in type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
            {
                if (field.Name == "id") continue; // skip PK
                map[field.Name] = TGMTsqlite.GetSqlType(field.FieldType, field.Name);
            }

            return map;
        }

    }
}
