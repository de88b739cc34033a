/*
 * The desktop's window jobs, driven through the forms as a user does: the main window starts, lists
 * a person in the group's colour and, for the scanned person, plays the group's warning and opens
 * the door, a person is edited, saved, printed to preview and deleted, a group is added, edited and
 * deleted, persons are imported from and exported to .xlsx, and a picture is taken from the camera
 * view.
 */
using System.Net;
using System.Net.Sockets;
using OfficeOpenXml;
using SmartDoor;
using SmartDoor.SQL;
using SmartDoor.UC;

/// <summary>
/// Every test drives real forms on Ui's single STA thread, against the shared test database.
/// </summary>
public class FormJobsTests
{
    public FormJobsTests() => Ui.Db();

    /// <summary>Shows the form modally on the WinForms thread and runs the steps once it is on screen.</summary>
    static void Show<T>(Func<T> create, Action<T> steps, Action<T> show = null) where T : Form => Ui.Run(() =>
    {
        // The form is disposed once the dialog returns, whatever the steps did.
        using (T form = create())
        {
            // Steps run in Shown, after the controls are created and shown. The finally closes a
            // form the steps left open, so the dialog returns and the WinForms thread is freed
            // even when an assertion throws.
            form.Shown += (s, e) => { try { steps(form); } finally { if (form.Visible) form.Close(); } };
            // The show argument lets a caller open the form through its own ShowDialog overload
            // instead of the plain one.
            if (show != null) show(form); else form.ShowDialog();
        }
    });

    [Fact]
    public void MainWindowStartsAndOpensTheDoorForAScannedPerson()
    {
        // A player on PATH that notes the file it is given stands for the machine's sound player.
        string bin = Path.Combine(Path.GetTempPath(), "smartdoor-player-" + Guid.NewGuid().ToString("N")), sound = Path.Combine(bin, "warning.wav");
        Directory.CreateDirectory(bin);
        File.WriteAllText(sound, "");
        File.WriteAllText(Path.Combine(bin, "paplay"), "#!/bin/sh\necho \"$1\" > \"" + bin + "/played\"\n");
        System.Diagnostics.Process.Start("chmod", "+x " + bin + "/paplay").WaitForExit();
        // Putting the folder first on PATH makes this paplay the one found.
        Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));
        // Relay 3, the warning sound and the colour #00FF00 are checked below, as the relay bytes,
        // the played file and the row colour.
        var group = new PersonGroup { name = "Cổng chính", enableRelay3 = true, relay3Duration = 1, warning = true, soundPath = sound, showColor = true, color = "#00FF00" };
        group.Save();
        new Person { CCCD = "079555", CMND = "", fullName = "Võ Em", fullName_ascii = "Vo Em", personGroup_id = group.id, personGroup = group.name }.Save();
        // Port 0 lets the system choose a free port. The program is pointed at this listener as
        // its relay board.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Program.enableEthernetBoard = true;
        Program.ethernetBoardAddress = "127.0.0.1";
        Program.ethernetBoardPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        // The camera source is a PNG holding the QR code of 079555, so a scan reads that person's
        // CCCD.
        Program.cameras = new List<string> { HardwareTests.QrImage("079555") };
        var bytes = new List<byte>();
        // The accept is started before the main window opens, so the connection FormMain makes is
        // caught.
        var peer = listener.AcceptTcpClientAsync();
        Ui.Run(() =>
        {
            FormMain main = FormMain.GetInstance();
            main.Show();
            // The person's grid row takes the group's colour as its background.
            DataGridViewRow row = Ui.Field<DataGridView>(main, "grid").Rows.Cast<DataGridViewRow>().Single(r => r.Cells["CCCD"].Value?.ToString() == "079555");
            Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), row.DefaultCellStyle.BackColor.ToArgb());
            // Waits up to 10 s for the program to connect to the listener after the window is
            // shown.
            Assert.True(peer.Wait(10000));
            NetworkStream stream = peer.Result.GetStream();
            main.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().Single(b => b.Text == "Camera").PerformClick();
            // Pump keeps window messages running while it reads, and stops at 9 bytes or after 15
            // s.
            Ui.Pump(() => { while (stream.DataAvailable) bytes.Add((byte)stream.ReadByte()); return bytes.Count >= 9; }, 15000);
            main.Hide();
        });
        // The board singleton and the Program flags are reset, so later tests start disconnected.
        EthernetRelay.EthernetBoard.GetInstance().Stop();
        Program.enableEthernetBoard = false;
        listener.Stop();
        // The nine bytes are the three that BoardConnectsAndOpensThenClosesARelay sees on connect,
        // followed by six for relay 3 in the same pattern as its relay 2 bytes.
        Assert.Equal(new byte[] { 0x00, 0x09, 0xFF, 0x00, 0xF3, 0xFF, 0x00, 0x03, 0xFF }, bytes.Take(9).ToArray());
        // The scan also records exactly one entry today for the person.
        Assert.Equal("Võ Em", Assert.Single(EntryMgr.GetEntries(DateTime.Today, DateTime.Today, "079555")).fullName);
        // The player runs apart from the test, so the played file is awaited for up to 5 s.
        Assert.True(SpinWait.SpinUntil(() => File.Exists(Path.Combine(bin, "played")), 5000));
        Assert.Equal(sound, File.ReadAllText(Path.Combine(bin, "played")).Trim());
    }

    [Fact]
    public void PersonIsEditedSavedPrintedAndDeleted()
    {
        var group = new PersonGroup { name = "Văn phòng" };
        group.Save();
        new Person { CCCD = "079777", CMND = "", fullName = "Đỗ Giang", fullName_ascii = "Do Giang", personGroup_id = -1 }.Save();
        // PopupPerson is opened through its ShowDialog(Person), as FormMain does.
        void Open(Action<PopupPerson> steps) => Show(() => new PopupPerson(), steps, p => p.ShowDialog(PersonMgr.GetPerson("079777")));
        // Choosing "Văn phòng" in cb_group sets both the group id and the group name on save, as
        // the tuple below checks.
        Open(f => { Ui.Field<Control>(f, "txt_phone").Text = "0911"; Ui.Field<Control>(f, "txt_note").Text = "ca đêm"; var c = Ui.Field<ComboBox>(f, "cb_group"); c.SelectedIndex = c.Items.IndexOf("Văn phòng"); Ui.Click(f, "btn_save"); });
        Person saved = PersonMgr.GetPerson("079777");
        Assert.Equal(("0911", "ca đêm", group.id, "Văn phòng"), (saved.phone, saved.note, saved.personGroup_id, saved.personGroup));

        List<string> seen = null;
        Bitmap card = null;
        // Answer is armed before the click, so the print preview is cancelled when it opens.
        // panelBitmap is read afterwards for the pixel check.
        Open(f => { Assert.Equal("Văn phòng", Ui.Field<ComboBox>(f, "cb_group").SelectedItem); seen = Ui.Answer(DialogResult.Cancel); Ui.Click(f, "btn_print"); card = Ui.Field<Bitmap>(f, "panelBitmap"); });
        Assert.Contains(seen, s => s.StartsWith("PrintPreviewDialog"));
        // The printed card holds the person's text, not a blank page.
        Assert.Contains(Enumerable.Range(0, card.Width / 4).SelectMany(x => Enumerable.Range(0, card.Height / 4).Select(y => card.GetPixel(x * 4, y * 4))), c => c.GetBrightness() < 0.5);

        // Answering No to the delete prompt keeps the person, and the Yes below removes it.
        Open(f => { Ui.Answer(DialogResult.No); Ui.Click(f, "btn_delete"); });
        Assert.NotNull(PersonMgr.GetPerson("079777"));
        Open(f => { Ui.Answer(DialogResult.Yes); Ui.Click(f, "btn_delete"); });
        Assert.Null(PersonMgr.GetPerson("079777"));
    }

    [Fact]
    public void GroupIsAddedEditedAndDeleted()
    {
        List<string> seen = null;
        // Saving an empty new group shows a message box, and the form stays open.
        Show(() => new PopupPersonGroup(null), f => { seen = Ui.Answer(DialogResult.OK); Ui.Click(f, "btn_save"); Assert.True(f.Visible); });
        Assert.Contains(seen, s => s.StartsWith("MessageBoxForm"));

        Show(() => new PopupPersonGroup(null), f =>
        {
            Ui.Field<Control>(f, "txt_name").Text = "Bảo vệ";
            Ui.Field<CheckBox>(f, "chk_enableRelay1").Checked = true;
            Ui.Field<Control>(f, "txt_relay1Duration").Text = "2000";
            Ui.Click(f, "btn_save");
        });
        PersonGroup added = PersonGroupMgr.FindPersonGroup("Bảo vệ");
        var row = PersonGroupMgr.LoadPersonGroup().Rows.Cast<System.Data.DataRow>().Single(r => r["id"].ToString() == added.id.ToString());
        // The relay 1 flag and the 2000 duration entered in the controls are read back from the
        // stored row.
        Assert.Equal((true, 2000), (new PersonGroup(row).enableRelay1, new PersonGroup(row).relay1Duration));

        Show(() => new PopupPersonGroup(new PersonGroup(row)), f => { Ui.Field<Control>(f, "txt_name").Text = "Bảo vệ ca 2"; Ui.Click(f, "btn_save"); });
        Assert.Equal("Bảo vệ ca 2", PersonGroupMgr.GetPersonGroup(added.id).name);

        new Person { CCCD = "079888", CMND = "", fullName = "Hà", fullName_ascii = "Ha", personGroup_id = added.id, personGroup = "Bảo vệ ca 2" }.Save();
        // While a person still belongs to the group, delete is confirmed with Yes, a second
        // message is answered with OK, and the group stays.
        Show(() => new PopupPersonGroup(PersonGroupMgr.GetPersonGroup(added.id)), f => { Ui.Answer(DialogResult.Yes, DialogResult.OK); Ui.Click(f, "btn_delete"); });
        Assert.NotNull(PersonGroupMgr.GetPersonGroup(added.id));
        PersonMgr.GetPerson("079888").Delete();
        // Once the member is deleted, the same delete removes the group.
        Show(() => new PopupPersonGroup(PersonGroupMgr.GetPersonGroup(added.id)), f => { Ui.Answer(DialogResult.Yes); Ui.Click(f, "btn_delete"); });
        Assert.Null(PersonGroupMgr.GetPersonGroup(added.id));
    }

    [Fact]
    public void PersonsAreImportedFromAndExportedToExcel()
    {
        // QrImage's fresh temp folder holds the import and export files.
        string dir = Path.GetDirectoryName(HardwareTests.QrImage("x"));
        string input = Path.Combine(dir, "import.xlsx");
        new Person { CCCD = "079902", CMND = "", fullName = "Tô Minh", fullName_ascii = "To Minh", personGroup_id = -1, issueDate = new DateTime(2020, 2, 1) }.Save();
        using (var package = new ExcelPackage(new FileInfo(input)))
        {
            ExcelWorksheet sheet = package.Workbook.Worksheets.Add("Sheet1");
            sheet.Cells["D3"].Value = "079901"; sheet.Cells["E3"].Value = "Lý Khoa"; sheet.Cells["H3"].Value = "05/03/1990"; sheet.Cells["I3"].Value = "0933"; sheet.Cells["Y3"].Value = "Kỹ thuật";
            sheet.Cells["E4"].Value = "No card";
            // A person already stored, whose issue date the sheet shows in another format.
            sheet.Cells["D5"].Value = "079902"; sheet.Cells["S5"].Value = "2020-02-01";
            package.Save();
        }
        Show(() => new PopupImportPerson(), f =>
        {
            Ui.Field<Control>(f, "txt_filePath").Text = input;
            Ui.Answer(DialogResult.OK);
            Ui.Click(f, "btn_import");
            Ui.Pump(() => !f.Visible, 15000);
        });
        Person imported = PersonMgr.GetPerson("079901");
        // The ASCII name is stored upper-case, and "05/03/1990" is read day first, giving 5 March
        // 1990.
        Assert.Equal(("Lý Khoa", "LY KHOA", new DateTime(1990, 3, 5), "0933"), (imported.fullName, imported.fullName_ascii, imported.birthday, imported.phone));
        // The group named in column Y exists after the import, and the person points to it.
        Assert.Equal(imported.personGroup_id, PersonGroupMgr.FindPersonGroup("Kỹ thuật").id);
        // The stored issue date of 079902 is still 1 February 2020 after an import whose row 5
        // gives that date as "2020-02-01" in S5.
        Assert.Equal(new DateTime(2020, 2, 1), PersonMgr.GetPerson("079902").issueDate);

        string output = Path.Combine(dir, "export.xlsx");
        Assert.True(PersonMgr.ExportExcel(PersonMgr.LoadPersons(DateTime.MinValue, DateTime.MinValue, new List<int>(), States.All, "079901"), output, "asc"));
        using (var package = new ExcelPackage(new FileInfo(output)))
        {
            ExcelWorksheet sheet = package.Workbook.Worksheets[1];
            // The export puts the CCCD in column 2 and the name in column 3 of the first data row.
            Assert.Equal(("079901", "Lý Khoa"), (sheet.Cells[2, 2].Text, sheet.Cells[2, 3].Text));
        }
    }

    [Fact]
    public void PictureIsTakenFromTheCameraView()
    {
        Program.cameras = new List<string> { HardwareTests.QrImage("picture") };
        string inputDir = Path.Combine(Application.StartupPath, "input");
        // Files may be left from earlier runs, so only the growth by one is checked.
        int before = Directory.Exists(inputDir) ? Directory.GetFiles(inputDir).Length : 0;
        Show(() => new Form { ClientSize = new Size(400, 300) }, f =>
        {
            var view = new CameraView { Dock = DockStyle.Fill };
            f.Controls.Add(view);
            view.Start(0);
            Ui.Click(view, "btn_takePicture");
            view.Stop();
        });
        Assert.Equal(before + 1, Directory.GetFiles(inputDir).Length);
    }
}
