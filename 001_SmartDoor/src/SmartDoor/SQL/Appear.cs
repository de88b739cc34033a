/*
 * One row of the Appear table: a person seen at the door. ToArray gives the 23 report cells of
 * AppearMgr's export, filling the card details from the Person found by CCCD or CMND.
 */
using System.Data;
using WelsaTro;

namespace SmartDoor.SQL
{
    /// <summary>
    /// Holds one Appear row in public fields. The constructor reads each column through the
    /// TGMTsqlite helpers, which return defaults for missing or unreadable values, and the cells
    /// for the export are then formatted from these fields. GetExpectedColumns derives the table's
    /// column types from the same public fields, so a field added here also appears in that map.
    /// </summary>
    class Appear
    {
        public int AppearID;
        public string CCCD;
        public string CMND;
        public string receiptID;
        public string fullName;
        public string fullName_ascii;
        public string state;
        public string personGroup;
        public int personGroup_id;
        public DateTime timeCheckin;
        public DateTime timeUpdate;
        public string imageWebcam;
        public string note;
        public int isDeleted;

        public Appear(DataRow row)
        {
            // -1 when the column is missing or not a number; personGroup_id reads the same way,
            // and isDeleted defaults to 0.
            AppearID = TGMTsqlite.ReadInt(row, "AppearID", -1);
            CCCD = TGMTsqlite.ReadString(row, "CCCD");
            CMND = TGMTsqlite.ReadString(row, "CMND");
            receiptID = TGMTsqlite.ReadString(row, "receiptID");
            fullName = TGMTsqlite.ReadString(row, "fullName");
            fullName_ascii = TGMTsqlite.ReadString(row, "fullName_ascii");
            state = TGMTsqlite.ReadString(row, "state");
            personGroup = TGMTsqlite.ReadString(row, "personGroup");
            personGroup_id = TGMTsqlite.ReadInt(row, "personGroup_id", -1);
            // DateTime.MinValue when missing or unparseable, which ToArray writes as an empty
            // cell.
            timeCheckin = TGMTsqlite.ReadDateTime(row, "timeCheckin");
            timeUpdate = TGMTsqlite.ReadDateTime(row, "timeUpdate");
            imageWebcam = TGMTsqlite.ReadString(row, "imageWebcam");
            note = TGMTsqlite.ReadString(row, "note");
            isDeleted = TGMTsqlite.ReadInt(row, "isDeleted", 0);
        }

        public string[] ToArray()
        {
            // One lookup for each row exported.
            Person person = PersonMgr.FindPerson(CCCD, CMND);
            // Without a matching person, the person cells are null and the person's date cells are
            // empty strings, while the Appear fields are still filled.
            return new string[]
            {
                AppearID.ToString(), CCCD, CMND, fullName,
                person == null || person.birthday == DateTime.MinValue ? "" : person.birthday.ToString(Dates.yyyyMMdd),
                person?.gender, person?.address,
                person == null || person.issueDate == DateTime.MinValue ? "" : person.issueDate.ToString(Dates.yyyyMMdd),
                person?.nation, person?.nationality, person?.religion, person?.character,
                person == null || person.expiredDate == DateTime.MinValue ? "" : person.expiredDate.ToString(Dates.yyyyMMdd),
                person?.hometown, person?.fatherName, person?.motherName, person?.partner,
                person?.count.ToString(), state, personGroup, person?.phone,
                timeCheckin == DateTime.MinValue ? "" : timeCheckin.ToString(Dates.ddMMyyyyHHmm),
                note
            };
        }

        /// <summary>
        /// Maps each public instance field except AppearID to its SQL type: timeCheckin and
        /// timeUpdate give DATETIME, AppearID is skipped, personGroup_id and isDeleted give
        /// INTEGER, and the strings give TEXT, 13 entries in all.
        /// </summary>
        public static Dictionary<string, string> GetExpectedColumns()
        {
            Dictionary<string, string> map = new Dictionary<string, string>();
            foreach (var field in typeof(Appear).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
            {
                if (field.Name == nameof(AppearID)) continue;
                map[field.Name] = TGMTsqlite.GetSqlType(field.FieldType, field.Name);
            }
            return map;
        }
    }
}
