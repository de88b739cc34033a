// Runs the web program in-process on a database made here, and drives it over HTTP as a browser would.
using System.Data.SQLite;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using SmartDoorWeb;
using Xunit;

/// <summary>
/// Shared xUnit fixture that builds a fresh SQLite database, points the program at it and starts
/// the web host once on a fixed port. Every test in WebJobsTests reuses this one server and its
/// data, so rows one test adds stay visible to the others.
/// </summary>
public sealed class WebFixture : IAsyncLifetime
{
    /// <summary>
    /// Fixed port, so the tests cannot start if another process already listens on it.
    /// </summary>
    public const int Port = 18093;
    public readonly string Url = $"http://localhost:{Port}";

    public async Task InitializeAsync()
    {
        // A new GUID in the file name gives each run its own empty database under the temp folder.
        string db = Path.Combine(Path.GetTempPath(), $"smartdoorweb-{Guid.NewGuid():N}.db");
        using (var connection = new SQLiteConnection("Data Source=" + db))
        {
            connection.Open();
            // The schema path is relative to the test output directory. The appended statements
            // add Person columns, with no note column, which the failing add test depends on. They
            // also seed one group and two users whose password matches the one SignedIn posts.
            string sql = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "../../../../../001_SmartDoor/schema.sql"))
                + "ALTER TABLE Person ADD COLUMN CCCD TEXT; ALTER TABLE Person ADD COLUMN fullName TEXT; ALTER TABLE Person ADD COLUMN fullName_ascii TEXT;"
                + "ALTER TABLE Person ADD COLUMN phone TEXT; ALTER TABLE Person ADD COLUMN CMND TEXT; ALTER TABLE Person ADD COLUMN state TEXT; ALTER TABLE Person ADD COLUMN birthday DATETIME;"
                + "ALTER TABLE Person ADD COLUMN personGroup_id INTEGER; ALTER TABLE Person ADD COLUMN personGroup TEXT;"
                + "INSERT INTO PersonGroup(name) VALUES('Khách');"
                + "INSERT INTO User(email, fullName, timeUpdate, password, level) VALUES('root@door', 'Root', '2026-01-01 00:00:00', 'secret', 'Root'), ('mod@door', 'Mod', '2026-01-01 00:00:00', 'secret', 'Mod');";
            // The schema and the seed statements are joined into one command text and run in a
            // single call.
            using var command = new SQLiteCommand(sql, connection);
            command.ExecuteNonQuery();
        }
        // Configure runs before StartAsync so that the host serves this database and not another
        // one.
        SmartDoorWeb.Program.Configure(db);
        await WebHost.GetInstance().StartAsync(Port);
    }

    public Task DisposeAsync() => WebHost.GetInstance().StopAsync();

    public HttpClient Client()
    {
        // Redirects are not followed, so a test can assert the 302 itself. Each client gets its
        // own cookie container, so the root, mod and visitor sessions never share a sign-in.
        var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(Url) };
        client.DefaultRequestHeaders.Add("X-Requested-With", "XMLHttpRequest");
        return client;
    }

    /// <summary>
    /// Signs in with form-encoded credentials and fails at once if that step is refused. A later
    /// failure therefore points at the feature under test rather than at the sign-in.
    /// </summary>
    public async Task<HttpClient> SignedIn(string email)
    {
        var client = Client();
        var response = await client.PostAsync("/api/login/", new FormUrlEncodedContent(new Dictionary<string, string> { ["username"] = email, ["password"] = "secret" }));
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        return client;
    }
}

public class WebJobsTests : IClassFixture<WebFixture>
{
    private readonly WebFixture _web;
    public WebJobsTests(WebFixture web) { _web = web; }

    private static async Task<JsonElement> Json(HttpResponseMessage response) => JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;

    [Fact]
    public async Task SignIn_WrongPasswordRefused_VerifyThenSignOut()
    {
        var client = _web.Client();
        // This test posts JSON, while SignedIn posts a form, so both body encodings of the login
        // endpoint are exercised.
        var wrong = await client.PostAsJsonAsync("/api/login/", new { username = "root@door", password = "nope" });
        Assert.Equal(HttpStatusCode.Unauthorized, wrong.StatusCode);

        var login = await client.PostAsJsonAsync("/api/login/", new { username = "root@door", password = "secret" });
        Assert.Equal("Root", (await Json(login)).GetProperty("data").GetProperty("level").GetString());
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/api/verify_token/")).StatusCode);

        // The same client is reused, so verify_token is checked with the cookie that logout should
        // have invalidated.
        await client.PostAsync("/api/logout/", null);
        Assert.Equal(HttpStatusCode.Unauthorized, (await client.GetAsync("/api/verify_token/")).StatusCode);
    }

    [Fact]
    public async Task Person_AddListFilterUpdateDelete()
    {
        var client = await _web.SignedIn("root@door");
        // A body with no fullName is rejected with 400 before any row is written.
        var missing = await client.PostAsJsonAsync("/api/person/add/", new { CCCD = "0" });
        Assert.Equal(HttpStatusCode.BadRequest, missing.StatusCode);

        var added = await Json(await client.PostAsJsonAsync("/api/person/add/", new { fullName = "Trần Thị Bình", CCCD = "079", personGroup_id = "1" }));
        int id = added.GetProperty("id").GetInt32();
        // A second person is added with no group. With two rows, a page size of 1 later gives
        // num_pages 2.
        await client.PostAsJsonAsync("/api/person/add/", new { fullName = "Lê Văn C", CCCD = "080" });
        // A failure inside the handler (this database has no note column) reaches the client as a
        // bare 500, without the server's stack trace.
        var failed = await client.PostAsJsonAsync("/api/person/add/", new { fullName = "Ngô D", CCCD = "081", note = "x" });
        Assert.Equal(HttpStatusCode.InternalServerError, failed.StatusCode);
        Assert.DoesNotContain("SQLite", await failed.Content.ReadAsStringAsync());

        // Accent-free search finds the accented name; the group filter and paging apply.
        var found = await Json(await client.GetAsync("/api/person/?search=tran%20thi&groupIDs=1&contentPerPage=1"));
        Assert.Equal(1, found.GetProperty("totalObject").GetInt32());
        Assert.Equal("Khách", found.GetProperty("objects")[0].GetProperty("personGroup").GetString());
        // The result of 2 also shows that the failed add with a note left no row behind.
        Assert.Equal(2, (await Json(await client.GetAsync("/api/person/?contentPerPage=1"))).GetProperty("num_pages").GetInt32());

        // Only phone and birthday are sent. The check on fullName below confirms that fields left
        // out of an update keep their values.
        var updated = await client.PostAsJsonAsync("/api/person/update/", new { id, phone = "0909", birthday = "01/02/1990" });
        Assert.Equal(HttpStatusCode.OK, updated.StatusCode);
        var row = (await Json(await client.GetAsync("/api/person/?search=079"))).GetProperty("objects")[0];
        Assert.Equal("0909", row.GetProperty("phone").GetString());
        Assert.Equal("Trần Thị Bình", row.GetProperty("fullName").GetString());

        Assert.Equal(HttpStatusCode.OK, (await client.PostAsJsonAsync("/api/person/delete/", new { id })).StatusCode);
        // Deleting the same id a second time gives 404, because the row is already gone.
        Assert.Equal(HttpStatusCode.NotFound, (await client.PostAsJsonAsync("/api/person/delete/", new { id })).StatusCode);
        Assert.Equal(0, (await Json(await client.GetAsync("/api/person/?search=079"))).GetProperty("totalObject").GetInt32());
    }

    [Fact]
    public async Task Pages_RenderForRoot_VisitorGetsLogin_MediaRootOnly()
    {
        // Every page must render for root without the login form.
        string[] pages = ["/login/", "/changepassword/", "/activity/", "/appear/", "/attendance/", "/detect/", "/dashboard/", "/notification/", "/profile/",
            "/user/", "/person/", "/persongroup/", "/shift/", "/cameras/", "/camera/config/", "/database/", "/config/", "/option/", "/log/", "/systeminfo/", "/redirect/"];
        var root = await _web.SignedIn("root@door");
        var visitor = _web.Client();
        foreach (string page in pages)
        {
            string html = await root.GetStringAsync(page);
            Assert.DoesNotContain("login-form", html);
            // The redirect and changepassword pages are skipped for the visitor, so those two are
            // not required to show the login form to anonymous users.
            if (page != "/redirect/" && page != "/changepassword/") Assert.Contains("login-form", await visitor.GetStringAsync(page));
        }
        Assert.Contains("<h1>Đăng ký", await visitor.GetStringAsync("/register/"));
        Assert.Equal(HttpStatusCode.NotFound, (await visitor.GetAsync("/404/")).StatusCode);
        // A redirect status is only visible here because the client does not follow redirects.
        Assert.Equal(HttpStatusCode.Redirect, (await root.GetAsync("/")).StatusCode);

        // Media is served from an images folder beside the test binaries, so a small file is
        // written there first.
        Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "images"));
        File.WriteAllBytes(Path.Combine(AppContext.BaseDirectory, "images", "door.png"), [0x89, 0x50, 0x4E, 0x47]);
        Assert.Equal(HttpStatusCode.OK, (await root.GetAsync("/media/door.png")).StatusCode);
        // Signed in but not Root gives 403, while not signed in at all gives 401.
        Assert.Equal(HttpStatusCode.Forbidden, (await (await _web.SignedIn("mod@door")).GetAsync("/media/door.png")).StatusCode);
        Assert.Equal(HttpStatusCode.Unauthorized, (await visitor.GetAsync("/media/door.png")).StatusCode);
    }
}
