/*
 * Holds one person group and its alert settings: a warning flag, a colour, a sound path, and four
 * relays that each have an on flag and a duration. The DataRow constructor uses false, empty text
 * or 0 when a settings column is null. Save inserts with parameters and then reads
 * last_insert_rowid back into id, so a later Save on the same object updates the row instead.
 * Delete soft-deletes the row. GetExpectedColumns uses reflection over the public fields to build
 * a map from column name to SQL type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace SmartDoor.SQL
{
    /// <summary>
    /// id, pk, name and warning are properties, while the alert and relay settings are public
    /// fields. Data binding sees only the properties, and GetExpectedColumns sees only the fields.
    /// </summary>
    public class PersonGroup
    {
        /// <summary>
        /// -1 marks a group that is not stored yet, which makes Save insert it.
        /// </summary>
        public int id { get; set; }
        public string pk { get; set; }
        /// <summary>
        /// The DisplayName attributes supply captions to components that read them, such as bound
        /// grid columns.
        /// </summary>
        [System.ComponentModel.DisplayName("Tên nhóm")]
        public string name { get; set; }
        [System.ComponentModel.DisplayName("Cảnh báo")]
        public bool warning { get; set; }
        public bool showColor;
        public string color;
        public string soundPath;
        public bool enableRelay1, enableRelay2, enableRelay3, enableRelay4;
        public int relay1Duration, relay2Duration, relay3Duration, relay4Duration;

        public PersonGroup()
        {
            id = -1;
        }
        public PersonGroup(int _id, string _name, bool _warning)
        {
            id = _id;
            name = _name;
            warning = _warning;

        }
        /// <summary>
        /// The id is read as text and then converted, so a null id becomes empty text and makes
        /// Convert.ToInt32 throw. Flags are true only when the stored value is exactly 1, so 2
        /// reads as false. pk is not filled here.
        /// </summary>
        public PersonGroup(DataRow row)
        {
            id = Convert.ToInt32(row["id"].ToString());
            name = row["name"].ToString();
            warning = (row["warning"] != DBNull.Value && Convert.ToInt32(row["warning"]) == 1);
            showColor = (row["showColor"] != DBNull.Value && Convert.ToInt32(row["showColor"]) == 1);
            color = row["color"] != DBNull.Value ? row["color"].ToString() : "";
            soundPath = row["soundPath"] != DBNull.Value ? row["soundPath"].ToString() : "";
            enableRelay1 = row["enableRelay1"] != DBNull.Value && Convert.ToInt32(row["enableRelay1"]) == 1;
            relay1Duration = row["relay1Duration"] != DBNull.Value ? Convert.ToInt32(row["relay1Duration"]) : 0;
            enableRelay2 = row["enableRelay2"] != DBNull.Value && Convert.ToInt32(row["enableRelay2"]) == 1;
            relay2Duration = row["relay2Duration"] != DBNull.Value ? Convert.ToInt32(row["relay2Duration"]) : 0;
            enableRelay3 = row["enableRelay3"] != DBNull.Value && Convert.ToInt32(row["enableRelay3"]) == 1;
            relay3Duration = row["relay3Duration"] != DBNull.Value ? Convert.ToInt32(row["relay3Duration"]) : 0;
            enableRelay4 = row["enableRelay4"] != DBNull.Value && Convert.ToInt32(row["enableRelay4"]) == 1;
            relay4Duration = row["relay4Duration"] != DBNull.Value ? Convert.ToInt32(row["relay4Duration"]) : 0;
        }
        /// <summary>
        /// Returns the row count from ExecuteNonQuery. For a new group it also sets id to the new
        /// key.
        /// </summary>
        public int Save()
        {
            int rt = 0;
            if (id == -1)// new row
            {
                using (var sqCommand = new System.Data.SQLite.SQLiteCommand(
                    $"INSERT INTO PersonGroup(name, warning, showColor, color, soundPath, " +
                    $"enableRelay1, relay1Duration, enableRelay2, relay2Duration, " +
                    $"enableRelay3, relay3Duration, enableRelay4, relay4Duration) " +
                    $"VALUES(@name, @warning, @showColor, @color, @soundPath, " +
                    $"@enableRelay1, @relay1Duration, @enableRelay2, @relay2Duration, " +
                    $"@enableRelay3, @relay3Duration, @enableRelay4, @relay4Duration)"
                    , WelsaTro.TGMTsqlite.GetInstance().GetConnection()))
                {
                    sqCommand.Parameters.AddWithValue("@name", name);
                    // Booleans are stored as 1 or 0, which matches the ==1 checks in the DataRow
                    // constructor.
                    sqCommand.Parameters.AddWithValue("@warning", warning ? 1 : 0);
                    sqCommand.Parameters.AddWithValue("@showColor", showColor ? 1 : 0);
                    sqCommand.Parameters.AddWithValue("@color", color);
                    sqCommand.Parameters.AddWithValue("@soundPath", soundPath);
                    sqCommand.Parameters.AddWithValue("@enableRelay1", enableRelay1 ? 1 : 0);
                    sqCommand.Parameters.AddWithValue("@relay1Duration", relay1Duration);
                    sqCommand.Parameters.AddWithValue("@enableRelay2", enableRelay2 ? 1 : 0);
                    sqCommand.Parameters.AddWithValue("@relay2Duration", relay2Duration);
                    sqCommand.Parameters.AddWithValue("@enableRelay3", enableRelay3 ? 1 : 0);
                    sqCommand.Parameters.AddWithValue("@relay3Duration", relay3Duration);
                    sqCommand.Parameters.AddWithValue("@enableRelay4", enableRelay4 ? 1 : 0);
                    sqCommand.Parameters.AddWithValue("@relay4Duration", relay4Duration);
                    rt = sqCommand.ExecuteNonQuery();                 // Thực thi câu lệnh
                    // Reusing the same command keeps the query on the same connection. SQLite
                    // tracks last_insert_rowid per connection, so the value belongs to the INSERT
                    // just run.
                    sqCommand.CommandText = "SELECT last_insert_rowid();"; // Lấy ID của bản ghi vừa insert
                    sqCommand.Parameters.Clear();
                    // SQLite hands back the row ID as a boxed long. It has to be unboxed to long
                    // before narrowing to int, and the default unchecked cast keeps only the low
                    // 32 bits of an ID above int.MaxValue.
                    id = (int)(long)sqCommand.ExecuteScalar();                
                }
            }
            else
            {

                using (var sqCommand = new System.Data.SQLite.SQLiteCommand(
                    $"UPDATE PersonGroup SET name=@name, warning=@warning " +
                    $", showColor=@showColor , color=@color , soundPath=@soundPath " +
                    $", enableRelay1=@enableRelay1 , relay1Duration=@relay1Duration " +
                    $", enableRelay2=@enableRelay2 , relay2Duration=@relay2Duration " +
                    $", enableRelay3=@enableRelay3 , relay3Duration=@relay3Duration " +
                    $", enableRelay4=@enableRelay4 , relay4Duration=@relay4Duration " +
                    $"WHERE id=@id"
                    , WelsaTro.TGMTsqlite.GetInstance().GetConnection()))
                {
                    sqCommand.Parameters.AddWithValue("@name", name);
                    sqCommand.Parameters.AddWithValue("@warning", warning ? 1 : 0);
                    sqCommand.Parameters.AddWithValue("@showColor", showColor ? 1 : 0);
                    sqCommand.Parameters.AddWithValue("@color", color);
                    sqCommand.Parameters.AddWithValue("@soundPath", soundPath);
                    sqCommand.Parameters.AddWithValue("@enableRelay1", enableRelay1 ? 1 : 0);
                    sqCommand.Parameters.AddWithValue("@relay1Duration", relay1Duration);
                    sqCommand.Parameters.AddWithValue("@enableRelay2", enableRelay2 ? 1 : 0);
                    sqCommand.Parameters.AddWithValue("@relay2Duration", relay2Duration);
                    sqCommand.Parameters.AddWithValue("@enableRelay3", enableRelay3 ? 1 : 0);
                    sqCommand.Parameters.AddWithValue("@relay3Duration", relay3Duration);
                    sqCommand.Parameters.AddWithValue("@enableRelay4", enableRelay4 ? 1 : 0);
                    sqCommand.Parameters.AddWithValue("@relay4Duration", relay4Duration);
                    // @id is bound last, and that is fine because parameters are matched by name,
                    // not by position.
                    sqCommand.Parameters.AddWithValue("@id", id);
                    rt = sqCommand.ExecuteNonQuery();                 // Thực thi câu lệnh
                }
            }

            return rt;
        }
        /// <summary>
        /// Marks the group as deleted instead of removing it. An unsaved group with id -1 matches
        /// no row.
        /// </summary>
        public void Delete()
        {
            String query = String.Format("UPDATE PersonGroup set isDeleted='1' where id='{0}'", id);
            WelsaTro.TGMTsqlite.GetInstance().ExecuteNonQuery(query);

        }
        /// <summary>
        /// Returns nine cells: the id, the name and seven nulls.
        /// </summary>
        public string[] ToArray()
        {

            return new string[] {
                id.ToString(),
                name,
                null,
                null,
                null,
                null,
                null,
                null,
                null
            };
        }
        /// <summary>
        /// Maps each public instance field name to the SQL type that TGMTsqlite.GetSqlType picks
        /// for its .NET type and name. With the fields declared here, that gives eleven entries:
        /// showColor, color, soundPath and the four relay flags and four durations.
        /// </summary>
        public static Dictionary<string, string> GetExpectedColumns()
        {
            Dictionary<string, string> columns = new Dictionary<string, string>();

            // Sử dụng Reflection để lấy các trường public của lớp PersonGroup
            var fields = typeof(PersonGroup).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            foreach (var field in fields)
            {
                if (field.Name == nameof(id)) continue;
                // Gọi hàm GetSqlType để ánh xạ kiểu dữ liệu
                string sqlType = WelsaTro.TGMTsqlite.GetSqlType(field.FieldType, field.Name);
                // The indexer overwrites any earlier entry under the same key, so a repeated name
                // can never throw.
                columns[field.Name] = sqlType;
            }
            return columns;
        }
    }
}
