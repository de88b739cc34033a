/*
 * Holds one Entry row in memory. It is built from a DataRow, written back by Save and soft-deleted
 * by Delete. Save uses a parameterised INSERT when id is -1 and an UPDATE by id otherwise, both on
 * the shared TGMTsqlite connection. ToArray flattens the entry into the 23 report cells that the
 * export methods write. It fills some cells from the Person record found by CCCD or CMND.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace SmartDoor.SQL
{
    public class EntryRow
    {
        public object[] Values;
        public string ImagePath;
    }
    /// <summary>
    /// Each field mirrors one column of the Entry table, and the DataRow constructor reads them by
    /// those column names.
    /// </summary>
    class Entry
    {
        /// <summary>
        /// -1 means the entry has not been stored yet, which makes Save insert instead of update.
        /// </summary>
        public int id;
        public string CCCD;
        public string CMND;
        public string cardType;
        public string fullName;
        public string fullName_ascii;
        public DateTime birthday;
        public string gender;
        public string address;
        public DateTime issueDate;
        public int count;
        public string state;
        public string phone;
        public string personGroup;
        /// <summary>
        /// -1 means no group. When this is -1, Save blanks personGroup so no stale group name is
        /// stored.
        /// </summary>
        public int personGroup_id;
        public DateTime timeCheckin;
        public DateTime timeCheckout;

        public string imageWebcam;
        public string imageFront;
        public string imageBack;
        public int percent;
        public string plate;
        public string note;


        /// <summary>
        /// Starts as an unsaved entry with no group, so the first Save inserts it.
        /// </summary>
        public Entry()
        {
            id = -1;
            personGroup_id = -1;
        }
        /// <summary>
        /// The numeric and date columns must hold values, because Convert.ToInt32 and
        /// Convert.ToDateTime throw on DBNull. Text columns read DBNull as empty text through
        /// ToString.
        /// </summary>
        public Entry(DataRow row)
        {
            id = Convert.ToInt32(row["id"]);
            CCCD = row["CCCD"].ToString();
            CMND = row["CMND"].ToString();
            cardType = row["cardType"].ToString();
            fullName = row["fullName"].ToString();
            fullName_ascii = row["fullName_ascii"].ToString();
            birthday = Convert.ToDateTime(row["birthday"]);
            gender = row["gender"].ToString();
            address = row["address"].ToString();
            issueDate = Convert.ToDateTime(row["issueDate"]);
            count = Convert.ToInt32(row["count"]);
            state = row["state"].ToString();
            phone = row["phone"].ToString();
            personGroup = row["personGroup"].ToString();
            personGroup_id = Convert.ToInt32(row["personGroup_id"]);
            timeCheckin = Convert.ToDateTime(row["timeCheckin"]);
            timeCheckout = Convert.ToDateTime(row["timeCheckout"]);
            imageFront = row["imageFront"].ToString();
            imageBack = row["imageBack"].ToString();
            imageWebcam = row["imageWebcam"].ToString();
            percent = Convert.ToInt32(row["percent"]);
            note = row["note"].ToString();
        }
        public void Save()
        {
            // Either card number is enough. When both are empty text, the user sees a warning and
            // nothing is written.
            if (CCCD == "" && CMND == "")
            {
                MessageBox.Show("Thiếu mã số CCCD hoặc CMND (Entry)", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (personGroup_id == -1) personGroup = "";
            System.Data.SQLite.SQLiteCommand sqCommand;
            // The choice between insert and update depends only on id.
            if (id == -1)
            {
                sqCommand = new System.Data.SQLite.SQLiteCommand($@"
                INSERT INTO Entry(
                    CCCD, CMND, cardType, fullName, fullName_ascii, birthday, gender, address,
                    issueDate, count, state, phone, personGroup_id, personGroup, timeCheckin,
                    timeCheckout, imageWebcam, imageFront, imageBack, percent, note
                )
                VALUES(
                    @CCCD, @CMND, @cardType, @fullName, @fullName_ascii, @birthday, @gender,
                    @address, @issueDate, @count, @state, @phone, @personGroup_id, @personGroup,
                    @timeCheckin, @timeCheckout, @imageWebcam, @imageFront, @imageBack, @percent,
                    @note
                )", WelsaTro.TGMTsqlite.GetInstance().GetConnection());
            }
            else
            {
                // The UPDATE targets the row by @id, so id must still hold the stored row's key.
                sqCommand = new System.Data.SQLite.SQLiteCommand(
               "UPDATE Entry SET\r\n" +
                "                        CCCD=@CCCD,\r\n" +
                "                        CMND=@CMND,\r\n" +
                "                        cardType=@cardType,\r\n" +
                "                        fullName=@fullName,\r\n" +
                "                        fullName_ascii=@fullName_ascii,\r\n" +
                "                        birthday=@birthday,\r\n" +
                "                        gender=@gender,\r\n" +
                "                        address=@address,\r\n" +
                "                        issueDate=@issueDate,\r\n" +
                "                        count=@count,\r\n" +
                "                        state=@state,\r\n" +
                "                        phone=@phone,\r\n" +
                "                        personGroup_id=@personGroup_id,\r\n" +
                "                        personGroup=@personGroup,\r\n" +
                "                        timeCheckin=@timeCheckin,\r\n" +
                "                        timeCheckout=@timeCheckout,\r\n" +
                "                        imageWebcam=@imageWebcam,\r\n" +
                "                        imageFront=@imageFront,\r\n" +
                "                        imageBack=@imageBack,\r\n" +
                "                        percent=@percent,\r\n" +
                "                        note=@note\r\n" +
                "                    WHERE id=@id"
                , WelsaTro.TGMTsqlite.GetInstance().GetConnection());
            }

            // Parameters bind to the placeholders by name, so their order here does not need to
            // match the column order in either statement.
            sqCommand.Parameters.AddWithValue("@id", id);
            sqCommand.Parameters.AddWithValue("@CCCD", CCCD);
            sqCommand.Parameters.AddWithValue("@CMND", CMND);
            sqCommand.Parameters.AddWithValue("@cardType", cardType);
            sqCommand.Parameters.AddWithValue("@fullName", fullName);
            sqCommand.Parameters.AddWithValue("@fullName_ascii", fullName_ascii);
            sqCommand.Parameters.AddWithValue("@birthday", birthday);
            sqCommand.Parameters.AddWithValue("@gender", gender);
            sqCommand.Parameters.AddWithValue("@address", address);
            sqCommand.Parameters.AddWithValue("@issueDate", issueDate);
            sqCommand.Parameters.AddWithValue("@count", count);
            sqCommand.Parameters.AddWithValue("@state", state);
            sqCommand.Parameters.AddWithValue("@phone", phone);
            sqCommand.Parameters.AddWithValue("@personGroup_id", personGroup_id);
            sqCommand.Parameters.AddWithValue("@personGroup", personGroup);
            sqCommand.Parameters.AddWithValue("@timeCheckin", timeCheckin);
            sqCommand.Parameters.AddWithValue("@timeCheckout", timeCheckout);
            sqCommand.Parameters.AddWithValue("@imageWebcam", imageWebcam);
            sqCommand.Parameters.AddWithValue("@imageFront", imageFront);
            sqCommand.Parameters.AddWithValue("@imageBack", imageBack);
            sqCommand.Parameters.AddWithValue("@percent", percent);
            sqCommand.Parameters.AddWithValue("@note", note);
            // No exception is caught here, so database errors reach the caller.
            using (sqCommand) sqCommand.ExecuteNonQuery();
            // A new entry takes the id its row got, so a later Save updates that row.
            if (id == -1) id = (int)WelsaTro.TGMTsqlite.GetInstance().GetConnection().LastInsertRowId;

        }
        /// <summary>
        /// Marks this entry's row as deleted instead of removing it, so GetEntries no longer
        /// returns it.
        /// </summary>
        public int Delete()
        {
            String query = String.Format("UPDATE Entry set isDeleted='1' where id='{0}'", id);
            return WelsaTro.TGMTsqlite.GetInstance().ExecuteNonQuery(query);

        }
        /// <summary>
        /// Produces 23 cells in the same order as the export header. Dates equal to
        /// DateTime.MinValue become empty text.
        /// </summary>
        public string[] ToArray()
        {
            // Looks up the Person once per call, so an export of N entries makes N lookups. When
            // no person is found, the person-based cells are null.
            Person person = PersonMgr.FindPerson(CCCD, CMND);

            List<string> lst = new List<string>
            {
                id.ToString(),
                CCCD,
                CMND,
                fullName,
                birthday == DateTime.MinValue? "" : birthday.ToString(Dates.yyyyMMdd),
                gender,
                address,
                issueDate == DateTime.MinValue? "" : issueDate.ToString(Dates.yyyyMMdd),
                person?.nation,
                person?.nationality,
                person?.religion,
                person?.character,
                person?.expiredDate==DateTime.MinValue? "":person?.expiredDate.ToString(Dates.yyyyMMdd),
                person?.hometown,
                person?.fatherName,
                person?.motherName,
                person?.partner,
                count.ToString(),
                state,
                personGroup,
                phone,
                timeCheckin == DateTime.MinValue? "" : timeCheckin.ToString(Dates.ddMMyyyyHHmm),
                note
            };


            return lst.ToArray();

        }
    }
}
