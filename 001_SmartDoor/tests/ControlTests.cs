/*
 * The RalbeLix controls in a form: BrowseFile hands back the chosen path, DangerButton is drawn
 * red and raises Click, ProcessingControl turns while enabled only, and the library's other controls
 * show and keep their values.
 */
using System.Drawing.Drawing2D;
using RalbeLix;

/// <summary>
/// Each test builds a form inside Ui.Run, shows it and checks the controls through their public
/// members. Draw renders a control to a bitmap so that a pixel colour can be read, and Pixels turns
/// a rendering into bytes so that frames can be compared or collected. The dialog test uses a timer
/// that fills in and confirms the file dialog from the same thread while it is open.
/// </summary>
public class ControlTests
{
    static Bitmap Draw(Control control)
    {
        // The bitmap has the control's size, and DrawToBitmap paints the control into it.
        var bmp = new Bitmap(control.Width, control.Height);
        control.DrawToBitmap(bmp, new Rectangle(Point.Empty, control.Size));
        return bmp;
    }

    static byte[] Pixels(Bitmap bmp)
    {
        // Two renderings give equal bytes only when their size and pixels match.
        using (var stream = new MemoryStream()) { bmp.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp); return stream.ToArray(); }
    }

    [Fact]
    public void BrowseFileHandsBackTheChosenPathAndKeepsItsTextOnCancel()
    {
        Ui.Run(() =>
        {
            using (var form = new Form())
            {
                var browse = new BrowseFile { Pattern = "Excel Files|*.xlsx", Width = 300 };
                form.Controls.Add(browse);
                form.Show();
                // The file is created first so the dialog is given a path that exists.
                string path = Path.Combine(Path.GetTempPath(), "chosen.xlsx");
                File.WriteAllText(path, "");
                // Types the path into the open dialog's file name box and presses its Open button.
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                // Checks every 100 ms and takes the last visible modal form as the dialog.
                timer.Tick += (s, e) =>
                {
                    Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                    if (top == null) return;
                    // Stops before it touches the dialog, so later ticks do not act again.
                    timer.Stop();
                    var all = new List<Control>();
                    // Walks down recursively, since the dialog's box and button can sit inside
                    // nested containers.
                    void Walk(Control c) { foreach (Control child in c.Controls) { all.Add(child); Walk(child); } }
                    Walk(top);
                    // The editable combo box is taken as the file name box.
                    all.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                    all.OfType<Button>().First(b => b.Text == "Open").PerformClick();
                };
                timer.Start();
                var dialog = new OpenFileDialog();
                browse.Browse(dialog);
                Assert.Equal(path, browse.Text);
                // Browse also copies Pattern into the dialog's Filter.
                Assert.Equal("Excel Files|*.xlsx", dialog.Filter);

                Ui.Answer(DialogResult.Cancel);
                browse.Browse(new OpenFileDialog());
                // After the cancel, the text still holds the earlier path.
                Assert.Equal(path, browse.Text);
            }
        });
    }

    [Fact]
    public void DangerButtonIsRedAndRaisesClick()
    {
        Ui.Run(() =>
        {
            using (var form = new Form())
            {
                // Both buttons are 35 high, so the pixel at (10, 17) lies on the middle row inside
                // each one.
                var danger = new DangerButton { Text = "Xóa", Size = new Size(110, 35) };
                var normal = new DefaultButton { Text = "Lưu", Size = new Size(110, 35), Top = 40 };
                form.Controls.AddRange(new Control[] { danger, normal });
                form.Show();
                int clicks = 0;
                danger.Click += (s, e) => clicks++;
                danger.PerformClick();
                Assert.Equal(1, clicks);
                danger.Enabled = false;
                // PerformClick on a disabled button raises no Click, so the count stays 1.
                danger.PerformClick();
                Assert.Equal(1, clicks);
                danger.Enabled = true;
                Color red = Draw(danger).GetPixel(10, 17), blue = Draw(normal).GetPixel(10, 17);
                Assert.True(red.R > 200 && red.B < 150, red.ToString());
                // The danger button is expected to be strongly red, and the default button bluer
                // than it is red.
                Assert.True(blue.B > blue.R, blue.ToString());
            }
        });
    }

    [Fact]
    public void ProcessingControlTurnsOnlyWhileEnabled()
    {
        Ui.Run(() =>
        {
            using (var form = new Form())
            {
                var busy = new ProcessingControl { Size = new Size(40, 40), Interval = 30, NCircle = 8, Radius = 4, IndexColor = Color.Blue, Others = Color.Gray };
                form.Controls.Add(busy);
                form.Show();
                var frames = new HashSet<string>();
                // Eight renderings are taken, each stored as a Base64 string so that the set keeps
                // only distinct frames; more than one distinct frame shows that the control moved.
                for (int i = 0; i < 8; i++) { Ui.Pump(() => false, 40); frames.Add(Convert.ToBase64String(Pixels(Draw(busy)))); }
                Assert.True(frames.Count > 1);

                busy.Enabled = false;
                Ui.Pump(() => false, 50);
                // Once the control is disabled, two renderings taken apart must be byte for byte
                // equal.
                byte[] stopped = Pixels(Draw(busy));
                Ui.Pump(() => false, 150);
                Assert.Equal(stopped, Pixels(Draw(busy)));
            }
        });
    }

    [Fact]
    public void LibraryControlsShowAndKeepTheirValues()
    {
        Ui.Run(() =>
        {
            using (var form = new Form { ClientSize = new Size(600, 400) })
            {
                var tabs = new GradientTab { Size = new Size(280, 150) };
                tabs.TabPages.Add("Một"); tabs.TabPages.Add("Hai");
                var vertical = new VerticalTab { Size = new Size(280, 150), Top = 160 };
                vertical.TabPages.Add("Ba");
                var number = new RalbeLix.NumericUpDown { Left = 300, Width = 120, MinValue = 0, MaxValue = 10 };
                var text = new RoundedTextBox { Left = 300, Top = 40, Width = 200 };
                var select = new RalbeLix.Controls.SelectBox { Left = 300, Top = 80, Width = 200 };
                var panel = new GradientPanel { Left = 300, Top = 120, Size = new Size(200, 100) };
                form.Controls.AddRange(new Control[] { tabs, vertical, number, text, select, panel });
                form.Show();
                Application.DoEvents();

                int changes = 0;
                number.ValueChanged += (s, e) => changes++;
                number.Value = 12;
                // 12 is above MaxValue 10, so Value is clamped to 10 and ValueChanged is raised
                // once.
                Assert.Equal((10d, 1), (number.Value, changes));
                text.Text = "Nguyễn";
                Assert.Equal("Nguyễn", text.Text);
                select.Items.AddRange(new[] { "Kho", "Văn phòng" });
                select.SelectAll();
                Assert.Equal(new[] { "Kho", "Văn phòng" }, select.GetSelected());
                // In single-select mode a second click on the checked entry keeps it selected.
                var single = new RalbeLix.Controls.SelectBox { MultiSelect = false, Items = { "Kho", "Văn phòng" } };
                form.Controls.Add(single);
                // Both rounds pick menu entry 0, so the second round clicks "Kho" again while it
                // is already checked.
                for (int i = 0; i < 2; i++) { Ui.Click(single, "label"); ((ToolStripMenuItem)Ui.Field<ContextMenuStrip>(single, "_menu").Items[0]).PerformClick(); }
                Assert.Equal(new[] { "Kho" }, single.GetSelected());
                // A transparent fill is painted, also after the text box is disabled and enabled again.
                number.BackgroundColor = text.BackgroundColor = Color.Transparent;
                text.Enabled = false;
                text.Enabled = true;
                // The path's bounds are expected to start at 10, 10 and to be one pixel narrower
                // and shorter than the 100 by 50 given.
                using (GraphicsPath path = new RoundedRectangleF(100, 50, 4, 10, 10).Path) Assert.Equal(new Rectangle(10, 10, 99, 49), Rectangle.Round(path.GetBounds()));
                // Every control on the form must draw to a bitmap, including the ones with
                // transparent fills.
                foreach (Control c in form.Controls) using (Bitmap bmp = Draw(c)) Assert.True(bmp.Width > 0);
            }
        });
    }
}
