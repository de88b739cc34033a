/*
 * The desktop's data jobs over a real SQLite file: persons, groups, entries, appearances, the purge
 * of failed persons, users and the column migration.
 */
using SmartDoor;
using SmartDoor.SQL;
using WelsaTro;

/// <summary>
/// Each test works on the one SQLite file that Ui builds from schema.sql. Rows stay between tests,
/// so each test uses its own CCCD values and reads counts against a "before" value.
/// </summary>
public class DataJobsTests
{
    /// <summary>
    /// Calling the empty Ui.Db makes Ui's static constructor run first, so the database path is set
    /// and the schema exists before any manager touches it.
    /// </summary>
    public DataJobsTests() => Ui.Db();

    /// <summary>
    /// Builds an unsaved person with an empty CMND, an ASCII name made by RemoveVNaccent and group
    /// id -1. The listing checks below find persons by that -1 value.
    /// </summary>
    static Person NewPerson(string cccd, string name) =>
        new Person { CCCD = cccd, CMND = "", fullName = name, fullName_ascii = TGMTutil.RemoveVNaccent(name), personGroup_id = -1 };

    [Fact]
    public void PersonIsSavedListedFoundAndDeleted()
    {
        NewPerson("079001", "Nguyễn Văn An").Save();
        Person found = PersonMgr.GetPerson("079001");
        Assert.Equal("Nguyễn Văn An", found.fullName);
        // With both dates at DateTime.MinValue and an empty group list, the listing is not
        // narrowed by date or group. The unaccented text "Nguyen Van" still finds the accented
        // name.
        Assert.Contains(PersonMgr.LoadPersons(DateTime.MinValue, DateTime.MinValue, new List<int>(), States.All, "Nguyen Van"), p => p.CCCD == "079001");
        // Using today as both bounds finds a person saved just now, so a one-day range covers the
        // whole day. The list { -1 } picks persons with group id -1.
        Assert.Contains(PersonMgr.LoadPersons(DateTime.Today, DateTime.Today, new List<int> { -1 }, States.All, ""), p => p.CCCD == "079001");

        // An edited ID number is saved on the person's own row.
        found.phone = "0909";
        // Changing CCCD and saving again must rewrite the same row, not insert a second one. That
        // is why the old number no longer resolves afterwards.
        found.CCCD = "079011";
        found.Save();
        Assert.Equal("0909", PersonMgr.FindPersonByCCCD("079011").phone);
        Assert.Null(PersonMgr.GetPerson("079001"));

        // A person read from a JSON document is stored, and listed without an unaccented name.
        var imported = new Person(Newtonsoft.Json.Linq.JObject.Parse("{\"cmnd\": \"079003\", \"fullName\": \"Đinh Hòa\"}"));
        imported.Save();
        Assert.Equal("Đinh Hòa", PersonMgr.GetPerson("079003").fullName);
        Assert.Null(imported.ToArray(1)[3]);

        // Delete returns the number of rows removed, which is exactly one here.
        Assert.Equal(1, found.Delete());
        Assert.Null(PersonMgr.GetPerson("079011"));
        Assert.DoesNotContain(PersonMgr.LoadPersons(DateTime.MinValue, DateTime.MinValue, new List<int>(), States.All, "079001"), p => true);
    }

    [Fact]
    public void GroupIsSavedCountedAndDeleted()
    {
        var group = new PersonGroup { name = "Kho", enableRelay2 = true, relay2Duration = 1500 };
        group.Save();
        // Save fills id from the database, so a positive id shows that the insert took place.
        Assert.True(group.id > 0);
        PersonGroup read = PersonGroupMgr.GetPersonGroup(group.id);
        Assert.Equal("Kho", read.name);
        var row = PersonGroupMgr.LoadPersonGroup().Rows.Cast<System.Data.DataRow>().Single(r => r["id"].ToString() == group.id.ToString());
        // The relay flag and duration are read back through the DataRow constructor over
        // LoadPersonGroup's table, not only through GetPersonGroup.
        Assert.Equal((true, 1500), (new PersonGroup(row).enableRelay2, new PersonGroup(row).relay2Duration));

        var member = NewPerson("079002", "Trần Bình");
        member.personGroup_id = group.id;
        // Both the group id and the group name are set on the person. The count and the group
        // filter below select by id.
        member.personGroup = group.name;
        member.Save();
        Assert.Equal(1, PersonGroupMgr.CountTotalPersonOfGroup(group.id));
        Assert.Contains(PersonMgr.LoadPersons(DateTime.MinValue, DateTime.MinValue, new List<int> { group.id }, States.All, ""), p => p.CCCD == "079002");

        // After the delete, the group is gone by id and by name alike.
        read.Delete();
        Assert.Null(PersonGroupMgr.GetPersonGroup(group.id));
        Assert.Null(PersonGroupMgr.FindPersonGroup("Kho"));
    }

    [Fact]
    public void EntryIsRecordedListedCountedAndDeleted()
    {
        // Entry counts are compared with this value because earlier tests leave entries in the
        // shared database.
        int before = EntryMgr.CountTotalEntry();
        // Saved again after an edit, the new entry updates its own row.
        var recorded = new Entry { CCCD = "0123", CMND = "", fullName = "Lê Cường", fullName_ascii = "Le Cuong", timeCheckin = DateTime.Now };
        recorded.Save();
        recorded.note = "ra muộn";
        recorded.Save();
        // Two saves of one entry raise the count by one, so the second save updated the row
        // instead of adding one.
        Assert.Equal(before + 1, EntryMgr.CountTotalEntry());
        // "Cuong" matches the ASCII name, and today's range finds the entry stamped DateTime.Now.
        Entry entry = Assert.Single(EntryMgr.GetEntries(DateTime.Today, DateTime.Today, "Cuong"));
        Assert.Equal(("0123", "ra muộn"), (entry.CCCD, entry.note));

        // DeleteEntrys removes the entries by CCCD and reports how many it removed, here one.
        Assert.Equal(1, EntryMgr.DeleteEntrys("0123"));
        Assert.Empty(EntryMgr.GetEntries(DateTime.MinValue, DateTime.MinValue, "Cuong"));
        Assert.Equal(before + 1, EntryMgr.CountTotalEntry());
    }

    [Fact]
    public void AppearanceIsListedCountedAndDeleted()
    {
        // No AppearMgr insert is used. The row goes in as raw SQL on the shared connection, with
        // the time written as "yyyy-MM-dd HH:mm:ss" text.
        var cmd = new System.Data.SQLite.SQLiteCommand("INSERT INTO Appear(CCCD, fullName, fullName_ascii, state, personGroup_id, timeCheckin) VALUES(@c, @n, @a, @s, -1, @t)", TGMTsqlite.GetInstance().GetConnection());
        cmd.Parameters.AddWithValue("@c", "0456");
        cmd.Parameters.AddWithValue("@n", "Phạm Dung");
        cmd.Parameters.AddWithValue("@a", "Pham Dung");
        cmd.Parameters.AddWithValue("@s", States.Vao);
        cmd.Parameters.AddWithValue("@t", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        // before is read after the command is built but before it runs, so the difference in count
        // is exactly this one row.
        int before = AppearMgr.CountTotalAppear();
        cmd.ExecuteNonQuery();
        Assert.Equal(before + 1, AppearMgr.CountTotalAppear());

        // Group -1, today's range and state Vao together narrow the list to this single row.
        // GetAppear then finds the same row by its id given as a string.
        Appear appear = Assert.Single(AppearMgr.GetAppears(new List<int> { -1 }, DateTime.Today, DateTime.Today, States.Vao, "Dung"));
        Assert.Equal(appear.CCCD, AppearMgr.GetAppear(appear.AppearID.ToString()).CCCD);
        // With no group or date filter, state Ra still leaves out the Vao row, so state filters on
        // its own.
        Assert.Empty(AppearMgr.GetAppears(new List<int>(), DateTime.MinValue, DateTime.MinValue, States.Ra, "Dung"));

        Assert.Equal(1, AppearMgr.DeleteAppears("0456"));
        Assert.Empty(AppearMgr.GetAppears(new List<int>(), DateTime.MinValue, DateTime.MinValue, States.All, "Dung"));
    }

    [Fact]
    public void FailedPersonIsPurgedOnlyAfterTheSetDays()
    {
        NewPerson("900001", "Old Fail").Save();
        NewPerson("900002", "New Fail").Save();
        NewPerson("900003", "Old Pass").Save();
        // Set writes the result and the timeUpdate value straight into the row. It moves
        // timeUpdate back by daysAgo, so the age rule can be tested without waiting.
        void Set(string cccd, string result, int daysAgo) =>
            TGMTsqlite.GetInstance().ExecuteNonQuery($"UPDATE Person SET recruitmentResult='{result}', timeUpdate='{DateTime.Now.AddDays(-daysAgo):yyyy-MM-dd HH:mm:ss}' WHERE CCCD='{cccd}'");
        Set("900001", RecruitmentResults.Fail, 40);
        Set("900002", RecruitmentResults.Resign, 5);
        Set("900003", RecruitmentResults.Pass, 40);

        // The limit is 30 days. Fail at 40 days old is past it and is removed. Resign at 5 days
        // stays. Pass at 40 days stays too. So DeleteFailedPerson reports 1.
        Program.numDayDeleteFailedPerson = 30;
        Assert.Equal(1, PersonMgr.DeleteFailedPerson());
        Assert.Null(PersonMgr.FindPersonByCCCD("900001"));
        Assert.NotNull(PersonMgr.FindPersonByCCCD("900002"));
        Assert.NotNull(PersonMgr.FindPersonByCCCD("900003"));
    }

    [Fact]
    public void UsersAreRead()
    {
        // The user row is inserted with raw SQL, so reading is tested apart from Insert.
        TGMTsqlite.GetInstance().ExecuteNonQuery("INSERT INTO User(email, Username, fullName, phone, timeUpdate, password, level, status) VALUES('guard', 'guard', 'Gate Guard', '', '2026-01-01 00:00:00', 'x', 'User', 'Active')");
        Assert.Equal("Gate Guard", UserMgr.GetUser("guard").FullName);
        // LoadUserList finds the user from "Gate", which is only part of its full name.
        Assert.Contains(UserMgr.LoadUserList("Gate"), u => u.Email == "guard");
        // An unknown email gives null, not an empty user.
        Assert.Null(UserMgr.GetUser("nobody"));

        // Text with curly braces is inserted and updated as it is.
        Assert.True(new User { Email = "night", FullName = "Night {Guard}", Phone = "", Password = "p{0}", Level = "User", Status = "Active" }.Insert());
        User night = UserMgr.GetUser("night");
        night.Password = "{1}q";
        night.Update();
        Assert.Equal(("Night {Guard}", "{1}q"), (UserMgr.GetUser("night").FullName, UserMgr.GetUser("night").Password));
    }

    [Fact]
    public void MigrationAddsAMissingColumn()
    {
        // Dropping note from Appear leaves a schema that MigrateDatabase must repair. The Person
        // check shows that a column already present is still there afterwards.
        TGMTsqlite.GetInstance().ExecuteNonQuery("ALTER TABLE Appear DROP COLUMN note");
        Util.MigrateDatabase();
        var columns = TGMTsqlite.GetInstance().LoadData("PRAGMA table_info(Appear)").Tables[0].Rows.Cast<System.Data.DataRow>().Select(r => r["name"].ToString());
        Assert.Contains("note", columns);
        Assert.Contains("phone", TGMTsqlite.GetInstance().LoadData("PRAGMA table_info(Person)").Tables[0].Rows.Cast<System.Data.DataRow>().Select(r => r["name"].ToString()));
    }

    [Fact]
    public void TodaysEntriesAreExportedToTheReport()
    {
        // The entry is stamped today at 15:08, so the report's time cell has a known value to
        // match.
        new Entry { CCCD = "079321", CMND = "", fullName = "Mai Lan", fullName_ascii = "Mai Lan", state = States.Vao, timeCheckin = DateTime.Today.AddHours(15).AddMinutes(8) }.Save();
        // The file opened below is the day's report at BaoCao/bao_cao_ngay_ followed by the date
        // as yyyy-MM-dd.
        Assert.True(EntryMgr.GetInstance().ExportExcel(new List<int>(), DateTime.Today, DateTime.Today, "", Sorts.asc, ""));
        using (var package = new OfficeOpenXml.ExcelPackage(new FileInfo(Path.Combine("BaoCao", "bao_cao_ngay_" + DateTime.Today.ToString("yyyy-MM-dd") + ".xlsx"))))
        {
            var sheet = package.Workbook.Worksheets[1];
            Assert.Equal("STT", sheet.Cells[1, 1].Text);
            // Rows run from 2 to the last used row, because row 1 holds the headers. Column 2
            // holds the CCCD, 4 the name and 22 the check-in as dd/MM/yyyy HH:mm.
            Assert.Contains(Enumerable.Range(2, sheet.Dimension.End.Row - 1), r => sheet.Cells[r, 2].Text == "079321" && sheet.Cells[r, 4].Text == "Mai Lan" && sheet.Cells[r, 22].Text == DateTime.Today.ToString("dd/MM/yyyy") + " 15:08");
        }
    }

    [Fact]
    public void SettingsAreReadButNeverTheLicence()
    {
        // Both sections set ethernetBoardPort, so the expected 6001 shows that only the SmartDoor
        // section is read.
        string ini = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ini");
        File.WriteAllText(ini, "[Other]\nethernetBoardPort=1\n[SmartDoor]\nethernetBoardPort=6001\ncameras=a.png, b\nisLicenseActivated=true\nMAX_TRIAL=100000\n");
        int port = Program.ethernetBoardPort;
        TGMTini.GetInstance().LoadConfig(ini, "SmartDoor");
        Assert.Equal(6001, Program.ethernetBoardPort);
        // The cameras value "a.png, b" is split on the comma and trimmed, giving "a.png" and "b".
        Assert.Equal(new List<string> { "a.png", "b" }, Program.cameras);
        // The file sets isLicenseActivated=true and MAX_TRIAL=100000, yet after loading the values
        // are still false and 50.
        Assert.Equal((false, 50), (Program.isLicenseActivated, Program.MAX_TRIAL));
        // Program's fields are static and are read by later tests, so the port is put back.
        Program.ethernetBoardPort = port;
    }
}
