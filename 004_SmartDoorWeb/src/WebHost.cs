/*
 * Runs the app's single web server in-process. StartAsync builds an ASP.NET Core app on all
 * interfaces at the given port and wires up several layers: embedded static files, cookie sign-in,
 * a Root-only `/media` branch that serves camera images from disk, and then the API and page
 * routes. `_app` is set only once the app has started, so `IsRunning` and repeated `StartAsync`
 * calls see only a live app. A failed start disposes the half-built app and rethrows. StopAsync
 * clears `_app` before stopping, so a second call returns at once.
 */
using System.Runtime.CompilerServices;
using SmartDoorWeb.lib;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;

namespace SmartDoorWeb;

public sealed class WebHost
{
    /// <summary>
    /// The only instance; the constructor is private, so GetInstance is the sole way to reach it.
    /// </summary>
    private static readonly WebHost _instance
        = new WebHost();

    private WebApplication? _app;

    public static WebHost GetInstance() { return _instance; }

    public bool IsRunning
    {
        get { return _app != null; }
    }

    private WebHost() { }

    public async Task StartAsync(int port = 8080)
    {
        // A second call while running returns without opening another listener.
        if (_app != null) { return; }

        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            ContentRootPath = AppContext.BaseDirectory,
            Args = []
        });

        builder.WebHost.UseUrls($"http://0.0.0.0:{port}");

        var assembly = this.GetType().Assembly;
        IFileProvider staticFiles
            = new ManifestEmbeddedFileProvider(assembly, "web/static");
        IFileProvider templates
            = new ManifestEmbeddedFileProvider(assembly, "web/templates");

        builder.Services.AddAuthentication("Cookies").AddCookie(options =>
        {
            options.Cookie.Name = "SmartDoor.Auth";
            options.Cookie.HttpOnly = true;
            options.Cookie.SameSite = SameSiteMode.Lax;
            // The Secure flag is set only when the request itself came over HTTPS.
            options.Cookie.SecurePolicy = CookieSecurePolicy.SameAsRequest;
            options.LoginPath = "/login/";
            options.AccessDeniedPath = "/login/";
            options.ExpireTimeSpan = TimeSpan.FromDays(7);
            // With sliding expiry the 7-day cookie is reissued once more than half its lifetime
            // has passed, so active users stay signed in.
            options.SlidingExpiration = true;
            // Paths under /api get a bare 401 instead of a redirect, so script callers see a
            // status code; a page such as /person/ is still sent to /login/.
            options.Events.OnRedirectToLogin = context =>
            {
                if (context.Request.Path.StartsWithSegments("/api"))
                {
                    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                }
                else
                {
                    context.Response.Redirect(context.RedirectUri);
                }
                return Task.CompletedTask;
            };
            // Same split for a signed-in user lacking the role: /api gets 403, pages are
            // redirected.
            options.Events.OnRedirectToAccessDenied = context =>
            {
                if (context.Request.Path.StartsWithSegments("/api"))
                {
                    context.Response.StatusCode = StatusCodes.Status403Forbidden;
                }
                else
                {
                    context.Response.Redirect(context.RedirectUri);
                }
                return Task.CompletedTask;
            };
        });
        builder.Services.AddAuthorization();

        WebApplication app = builder.Build();

        // Stack traces are shown only while developing; elsewhere an unhandled error is a bare 500.
        if (app.Environment.IsDevelopment())
        {
            app.UseDeveloperExceptionPage();
        }
        try
        {
            // Static files come before authentication, so /static needs no sign-in.
            app.UseStaticFiles(new StaticFileOptions
            {
                FileProvider = staticFiles,
                RequestPath = "/static"
            });

            // Authentication must run before the /media branch below, which reads context.User.
            app.UseAuthentication();
            app.UseAuthorization();

            var imageDir = Path.Combine(AppContext.BaseDirectory, "images");
            // PhysicalFileProvider needs its root to exist, so the folder is created first.
            Directory.CreateDirectory(imageDir);
            // UseWhen rejoins the main pipeline, so a /media path with no matching file falls
            // through to the later routes.
            app.UseWhen(context => context.Request.Path.StartsWithSegments("/media"), branch =>
            {
                branch.Use(async (context, next) =>
                {
                    if (context.User.Identity?.IsAuthenticated != true)
                    {
                        context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                        return;
                    }
                    if (!context.User.IsInRole("Root"))
                    {
                        context.Response.StatusCode = StatusCodes.Status403Forbidden;
                        return;
                    }
                    // no-store keeps browsers from holding on to camera images after the request.
                    context.Response.Headers["Cache-Control"] = "no-store";
                    await next();
                });
                branch.UseStaticFiles(new StaticFileOptions
                {
                    FileProvider = new PhysicalFileProvider(imageDir),
                    RequestPath = "/media"
                });
            });

            api.Urls.Register(app);
            web.Urls.Register(app, templates);

            await app.StartAsync();

            _app = app;
        }
        catch
        {
            // Disposing frees whatever the failed build or start allocated; the error is then
            // rethrown to the caller.
            await app.DisposeAsync();
            throw;
        }
    }

    public async Task StopAsync()
    {
        if (_app == null) { return; }

        var app = _app;
        // Cleared before stopping, so IsRunning turns false at once and a repeated StopAsync
        // returns immediately.
        _app = null;

        try
        {
            await app.StopAsync();
        }
        finally
        {
            // Disposal runs even when StopAsync throws.
            await app.DisposeAsync();
        }
    }

    private static string? GetSourceDirectory(
        [CallerFilePath] string? filePath = "")
    {
        return Path.GetDirectoryName(filePath);
    }
}
