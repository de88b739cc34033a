/*
 * Starts the web program: reads config.ini into the settings below, opens the desktop's database
 * file, hands the views their handlers over it and runs WebHost until Ctrl+C or SIGTERM asks it
 * to stop.
 */
using System.Runtime.InteropServices;
using SmartDoor.SQL;
using WelsaTro;

namespace SmartDoorWeb;

public static class Program
{
    public static int port = 8080;
    public static string databasePath = "SmartDoor.db";

    public static async Task Main()
    {
        TGMTini.GetInstance().LoadConfig(Path.Combine(AppContext.BaseDirectory, "config.ini"), "SmartDoorWeb");
        Configure(databasePath);
        var stop = new TaskCompletionSource();
        Action<PosixSignalContext> asked = context => { context.Cancel = true; stop.TrySetResult(); };
        using var interrupt = PosixSignalRegistration.Create(PosixSignal.SIGINT, asked);
        using var terminate = PosixSignalRegistration.Create(PosixSignal.SIGTERM, asked);
        await WebHost.GetInstance().StartAsync(port);
        Console.WriteLine($"SmartDoorWeb on http://localhost:{port}/");
        await stop.Task;
        await WebHost.GetInstance().StopAsync();
    }

    public static void Configure(string database)
    {
        TGMTsqlite.DatabasePath = database;
        api.views.User.Configure((email, password) =>
        {
            SmartDoor.SQL.User? user = UserMgr.GetUser(email);
            if (user == null || user.Password != password) return null;
            return new lib.Auth.LoginSession(user.id, user.Email, user.Level, user.FullName, "");
        });
        api.views.Person.Configure(api.PersonData.Load, SmartDoor.States.All);
        api.views.Person.ConfigureCrud(api.PersonData.Add, api.PersonData.Update, api.PersonData.Delete);
    }
}
