/*
 * The main window: opens and migrates the database, lists and searches persons, opens the person,
 * group (new or picked from the list) and import popups, exports persons and today's entries,
 * shows the camera view and scans its frames for QR codes; a code that names a person is recorded
 * as an entry, plays the group's warning sound and opens the relays of that person's group; a
 * group with showColor lists its persons in its colour.
 */
using EthernetRelay;
using SmartDoor.Hardware;
using SmartDoor.SQL;
using SmartDoor.UC;
using System.Data;

namespace SmartDoor
{
    /// <summary>
    /// Builds every control in code, and on Load prepares the database and the optional relay board
    /// before it fills the group list and the grid. m_persons keeps the persons in the order the
    /// grid shows them, so ColorRows, EditSelected and the export all use a grid row index or the
    /// current search straight from that list. Each popup that can change data is followed by a
    /// reload of the lists. A 500 ms timer drives ScanFrame, which keeps m_lastCode from tick to
    /// tick so that a code held in front of the camera opens the door once. GetInstance hands out
    /// the single window.
    /// </summary>
    public class FormMain : Form
    {
        private static FormMain m_instance;
        private readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, SelectionMode = DataGridViewSelectionMode.FullRowSelect, AllowUserToAddRows = false };
        private readonly TextBox txt_search = new TextBox { Width = 200 };
        private readonly ComboBox cb_group = new ComboBox { Width = 160, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly Label lbl_status = new Label { AutoSize = true };
        private readonly CameraView cameraView = new CameraView { Dock = DockStyle.Right, Width = 400 };
        private readonly System.Windows.Forms.Timer timerScan = new System.Windows.Forms.Timer { Interval = 500 };
        /// <summary>
        /// Row i of the grid is m_persons[i], because the grid's data source is a projection of
        /// this list in the same order.
        /// </summary>
        private List<Person> m_persons = new List<Person>();
        /// <summary>The code that last opened the door; it opens again only after leaving the camera's view.</summary>
        private string m_lastCode;

        /// <summary>
        /// Created on the first call; the constructor is private, so every caller gets this same
        /// window.
        /// </summary>
        public static FormMain GetInstance() => m_instance ?? (m_instance = new FormMain());

        private FormMain()
        {
            Text = "SmartDoor";
            ClientSize = new Size(1100, 600);
            var bar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 36 };
            bar.Controls.Add(txt_search);
            AddButton(bar, "Tìm", (s, e) => LoadPersons());
            AddButton(bar, "Sửa", (s, e) => EditSelected());
            bar.Controls.Add(cb_group);
            AddButton(bar, "Nhóm", (s, e) => EditGroup());
            // Groups and persons are both reloaded after the import popup closes, whatever the
            // popup did.
            AddButton(bar, "Nhập Excel", (s, e) => { using (var p = new PopupImportPerson()) p.ShowDialog(this); LoadGroups(); LoadPersons(); });
            AddButton(bar, "Xuất Excel", (s, e) => ExportPersons());
            // Exports today's entries with empty filters; the status text changes only when the
            // export returns true.
            AddButton(bar, "Báo cáo", (s, e) => { if (EntryMgr.GetInstance().ExportExcel(new List<int>(), DateTime.Today, DateTime.Today, "", Sorts.asc, "")) lbl_status.Text = "BaoCao"; });
            AddButton(bar, "Camera", (s, e) => StartCamera());
            bar.Controls.Add(lbl_status);
            // Docking is laid out from the last added control back, so the bar takes the top, the
            // camera view takes the right of what is left, and the grid fills the rest. With
            // another order the Fill grid would lie under the others.
            Controls.Add(grid);
            Controls.Add(cameraView);
            Controls.Add(bar);
            grid.CellDoubleClick += (s, e) => EditSelected();
            // DataBindingComplete follows each DataSource assignment, so the colours are applied
            // again after every LoadPersons.
            grid.DataBindingComplete += (s, e) => ColorRows();
            timerScan.Tick += (s, e) => ScanFrame();
            Load += (s, e) => Start();
        }

        private static void AddButton(Control bar, string text, EventHandler click)
        {
            var b = new Button { Text = text, AutoSize = true };
            b.Click += click;
            bar.Controls.Add(b);
        }

        private void Start()
        {
            // schema.sql must sit next to the executable, or ReadAllText throws. A failing
            // statement is only logged by ExecuteNonQuery, and the migration still runs after it.
            WelsaTro.TGMTsqlite.GetInstance().ExecuteNonQuery(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")));
            Util.MigrateDatabase();
            if (Program.enableDeleteFailedPerson) PersonMgr.DeleteFailedPerson();
            if (Program.enableEthernetBoard)
            {
                // The handler is attached before the connection starts, so the board's first state
                // change is seen.
                EthernetBoard.GetInstance().StateChanged += EthernetBoardMgr.OnBoardStateChanged;
                EthernetBoard.GetInstance().ConnectAsync(Program.ethernetBoardAddress, Program.ethernetBoardPort);
            }
            LoadGroups();
            LoadPersons();
        }

        /// <summary>Item 0 adds a new group; the others edit or delete the group they name.</summary>
        private void LoadGroups()
        {
            cb_group.Items.Clear();
            cb_group.Items.Add("+ Thêm nhóm");
            // A null table from LoadPersonGroup leaves only the add item in the list.
            foreach (DataRow row in PersonGroupMgr.LoadPersonGroup()?.Rows.Cast<DataRow>() ?? Enumerable.Empty<DataRow>())
                cb_group.Items.Add(new PersonGroup(row));
            cb_group.DisplayMember = "name";
            // Every reload selects the add item again, so the Nhóm button adds a group until
            // another item is picked.
            cb_group.SelectedIndex = 0;
        }

        private void EditGroup()
        {
            // Item 0 is a string, so the cast gives null when it is selected.
            using (var popup = new PopupPersonGroup(cb_group.SelectedItem as PersonGroup)) popup.ShowDialog(this);
            LoadGroups();
            LoadPersons();
        }

        private void LoadPersons()
        {
            m_persons = PersonMgr.LoadPersons(DateTime.MinValue, DateTime.MinValue, new List<int>(), States.All, txt_search.Text.Trim());
            grid.DataSource = m_persons.Select(p => new { p.id, p.CCCD, p.fullName, p.phone, p.personGroup, p.state }).ToList();
        }

        /// <summary>
        /// Searches the combo box items, so the result follows the last LoadGroups. A person whose
        /// personGroup_id matches no item, such as -1, gets null.
        /// </summary>
        private PersonGroup GroupOf(Person person) => cb_group.Items.OfType<PersonGroup>().FirstOrDefault(g => g.id == person.personGroup_id);

        /// <summary>A person whose group has showColor is listed in the group's colour.</summary>
        private void ColorRows()
        {
            // The loop stops at the shorter of the grid's rows and m_persons.
            for (int i = 0; i < grid.Rows.Count && i < m_persons.Count; i++)
            {
                PersonGroup group = GroupOf(m_persons[i]);
                if (group != null && group.showColor)
                    grid.Rows[i].DefaultCellStyle.BackColor = ColorTranslator.FromHtml(group.color);
            }
        }

        private void EditSelected()
        {
            // Nothing happens when no row is current or the row lies past the list.
            if (grid.CurrentRow == null || grid.CurrentRow.Index >= m_persons.Count) return;
            using (var popup = new PopupPerson()) popup.ShowDialog(m_persons[grid.CurrentRow.Index]);
            LoadPersons();
        }

        private void ExportPersons()
        {
            // Exports m_persons, which holds the rows of the current search and not every person.
            // The path is shown only after OK and a true result.
            using (var dialog = new SaveFileDialog { Filter = "Excel Files|*.xlsx", FileName = "persons.xlsx" })
                if (dialog.ShowDialog(this) == DialogResult.OK && PersonMgr.ExportExcel(m_persons, dialog.FileName, Sorts.asc))
                    lbl_status.Text = dialog.FileName;
        }

        private void StartCamera()
        {
            // Only the first configured camera, index 0, is started.
            if (Program.cameras == null || Program.cameras.Count == 0) { lbl_status.Text = "No camera in config.ini"; return; }
            cameraView.Start(0);
            QrScannerMgr.GetInstance().MaxReader = 1;
            timerScan.Start();
        }

        /// <summary>
        /// Scans the newest camera frame; the first code naming a person opens the door, with the
        /// group's relay times in seconds.
        /// </summary>
        private void ScanFrame()
        {
            // The frame is disposed at the end of every tick.
            using (Bitmap frame = cameraView.TakePicture())
            {
                if (frame == null) return;
                foreach (TGMT.QR qr in QrScannerMgr.GetInstance().Scan(frame) ?? new TGMT.QR[0])
                {
                    // The same code is still in view, so the door stays shut. Trace: "A" opens the
                    // door, a tick still showing "A" returns here, a tick without any known code
                    // clears m_lastCode at the end, and "A" then opens the door again.
                    if (qr.Text == m_lastCode) return;
                    Person person = PersonMgr.GetPerson(qr.Text);
                    if (person == null) continue;
                    m_lastCode = qr.Text;
                    lbl_status.Text = person.fullName;
                    // The entry copies the person's fields as they are at scan time, stamped with
                    // the current time.
                    new Entry { CCCD = person.CCCD, CMND = person.CMND, cardType = person.cardType, fullName = person.fullName, fullName_ascii = person.fullName_ascii, birthday = person.birthday, gender = person.gender, address = person.address, issueDate = person.issueDate, phone = person.phone, state = person.state, personGroup_id = person.personGroup_id, personGroup = person.personGroup, timeCheckin = DateTime.Now }.Save();
                    PersonGroup group = GroupOf(person);
                    if (group != null && group.warning) WelsaTro.TGMTsound.PlaySoundAsync(group.soundPath);
                    OpenDoor(group);
                    return;
                }
                m_lastCode = null;
            }
        }

        private static void OpenDoor(PersonGroup group)
        {
            if (group == null) return;
            // Durations are in seconds and are passed in milliseconds, so 3 becomes 3000. The
            // returned tasks are discarded, so each relay is started without waiting for the one
            // before it.
            if (group.enableRelay1) _ = EthernetBoardMgr.OpenRelayAsync(1, group.relay1Duration * 1000);
            if (group.enableRelay2) _ = EthernetBoardMgr.OpenRelayAsync(2, group.relay2Duration * 1000);
            if (group.enableRelay3) _ = EthernetBoardMgr.OpenRelayAsync(3, group.relay3Duration * 1000);
            if (group.enableRelay4) _ = EthernetBoardMgr.OpenRelayAsync(4, group.relay4Duration * 1000);
        }

        public void OnBoardStateChanged()
        {
            // BeginInvoke posts the update to the window's thread, so this handler can be called
            // from any thread.
            BeginInvoke(new Action(() => lbl_status.Text = "Board: " + EthernetBoard.GetInstance().State));
        }

        public void PrintSuccess(string path, int ms)
        {
            lbl_status.Text = "Printed " + path;
            // Math.Max keeps the interval at least 1, since a Timer rejects an interval of zero or
            // less.
            var t = new System.Windows.Forms.Timer { Interval = Math.Max(1, ms) };
            // The timer disposes itself on its first tick, so the status is cleared once.
            t.Tick += (s, e) => { lbl_status.Text = ""; t.Dispose(); };
            t.Start();
        }
    }
}
