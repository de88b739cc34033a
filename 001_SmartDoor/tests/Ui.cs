/*
 * Test helpers: one test database made from the program's schema.sql and migrated as FormMain
 * does at start, one thread that runs every WinForms step, and answers to the dialogs a job opens.
 */
using System.Collections.Concurrent;
using System.Reflection;
using SmartDoor;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Ui
{
    static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

    static Ui()
    {
        string dir = Path.Combine(Path.GetTempPath(), "smartdoor-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        WelsaTro.TGMTsqlite.DatabasePath = Path.Combine(dir, "SmartDoor.db");
        WelsaTro.TGMTsqlite.GetInstance().ExecuteNonQuery(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")));
        Util.MigrateDatabase();
        var thread = new Thread(() => { foreach (Action a in work.GetConsumingEnumerable()) a(); }) { IsBackground = true };
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
    }

    public static void Db() { }

    /// <summary>Runs the step on the WinForms thread and hands back its exception.</summary>
    public static void Run(Action step)
    {
        Exception error = null;
        using (var done = new ManualResetEventSlim())
        {
            work.Add(() => { try { step(); } catch (Exception ex) { error = ex; } finally { done.Set(); } });
            Assert.True(done.Wait(TimeSpan.FromSeconds(60)), "WinForms step timed out");
        }
        if (error != null) throw new Exception("WinForms step failed", error);
    }

    /// <summary>
    /// Answers each modal window that opens over the given ones (a message box or a dialog) with
    /// the next result, and records its type and text.
    /// </summary>
    public static List<string> Answer(params DialogResult[] results)
    {
        var seen = new List<string>();
        var known = new HashSet<Form>(Application.OpenForms.Cast<Form>());
        var queue = new Queue<DialogResult>(results);
        var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !known.Contains(f));
            if (top == null || queue.Count == 0) return;
            known.Add(top);
            seen.Add(top.GetType().Name + ": " + string.Join(" ", top.Controls.Cast<Control>().Select(c => c.Text)) + top.Text);
            top.DialogResult = queue.Dequeue();
            if (queue.Count == 0) timer.Stop();
        };
        timer.Start();
        return seen;
    }

    /// <summary>Runs the WinForms messages until the condition holds or the time is up.</summary>
    public static void Pump(Func<bool> until, int ms)
    {
        DateTime end = DateTime.Now.AddMilliseconds(ms);
        while (!until() && DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(10); }
    }

    public static T Field<T>(object owner, string name) =>
        (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);

    public static void Click(object owner, string button) => Field<Control>(owner, button).GetType()
        .GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Field<Control>(owner, button), new object[] { EventArgs.Empty });
}
