/*
 * Registers the HTML page routes, sharing one template engine and one Auth. Four fixed routes are
 * handled separately. The index and register routes show their form to visitors without a valid
 * session and redirect signed-in users to /dashboard/. A 404 page and a redirect page are also
 * fixed. Every other page goes through the local helper MapPage, which maps a GET to
 * Auth.CheckToken with a role list and a fullscreen flag. Such a page renders for the listed roles
 * and falls back to login.html for everyone else.
 */
using SmartDoorWeb.lib;
using SmartDoorWeb.lib.Django;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.FileProviders;

namespace SmartDoorWeb.web;

public static class Urls
{
    public static void Register(WebApplication app, IFileProvider templates)
    {
        var engine = new TemplateEngine(templates);
        // "1.0.0" reaches every template as the version value.
        var auth = new Auth(engine, "1.0.0");

        // Entries are compared exactly with the session's role claim. The "all" entry in allAllow
        // is a wildcard in CheckToken and admits anonymous visitors too. fourAllow and fiveAllow
        // differ only in their last role, Supporter versus Partner.
        string[] oneAllow = ["Root"];
        string[] twoAllow = ["Root", "Admin"];
        string[] threeAllow = ["Root", "Admin", "Subscriber", "Mod"];
        string[] fourAllow = ["Root", "Admin", "Subscriber", "Mod", "Supporter"];
        string[] fiveAllow = ["Root", "Admin", "Subscriber", "Mod", "Partner"];
        string[] allAllow = ["all"];



        (app.MapGet(
               "/",
               (HttpContext request) =>
               {
                   // True only when the cookie carries user id, email and role claims.
                   if (!Auth.IsValidToken(request))
                   {
                       return auth.Render(request, "login.html");
                   }

                   return Results.Redirect("/dashboard/");
               })).
            WithName("index");

        (app.MapGet(
               "/register/",
               (HttpContext request) =>
               {
                   if (!Auth.IsValidToken(request))
                   {
                       return auth.Render(request, "register.html");
                   }

                   return Results.Redirect("/dashboard/");
               })).
            WithName("register");

        (app.MapGet(
               "/404/",
               (HttpContext request) =>
               {
                   // Renders with an empty context and sets status 404 even though the route
                   // matched. It skips Auth, so no version, request data or cache header is added.
                   return Results.Content(engine.Render(
                                              "404.html",
                                              new Dictionary<string, object>()),
                                          "text/html; charset=utf-8",
                                          null,
                                          StatusCodes.Status404NotFound);
               })).
            WithName("notfound");

        (app.MapGet(
               "/redirect/",
               (HttpContext request) =>
               {
                   // Uses Render rather than CheckToken, so any visitor reaches this page.
                   return auth.Render(request, "redirect.html");
               })).
            WithName("Redirect");

        // Each call adds one GET endpoint; its handler captures that call's template, roles and
        // fullscreen flag.
        void MapPage(string url,
                string template,
                string[] permissions,
                string? name = null,
                bool fullscreen = false)
        {
            var route = app.MapGet(
                url,
                (HttpContext request) =>
                {
                    // Passing fullscreen in args keeps it through CreateContext's TryAdd;
                    // CheckToken forces it to true when access is refused.
                    Dictionary<string, object> context = new()
                                                         {
                                                             ["fullscreen"] = fullscreen
                                                         };
                    return auth.CheckToken(request, template, permissions, context);
                });

            // Pages called without a name, such as /activity/, get no endpoint name and cannot be
            // looked up by name.
            if (!string.IsNullOrEmpty(name))
            {
                route.WithName(name);
            }
        }

        // A visitor without one of the four roles gets login.html from CheckToken; a visitor with
        // one of them sees dashboard.html.
        MapPage("/login/", "dashboard.html", fourAllow, "login");
        // With allAllow this page renders for anyone; the session fields are filled only when
        // someone is signed in.
        MapPage("/changepassword/", "changepassword.html", allAllow, "changepassword_manage");
        MapPage("/activity/", "activity.html", twoAllow);
        MapPage("/appear/", "appear.html", threeAllow, "appear");
        MapPage("/attendance/", "attendance.html", fourAllow, fullscreen: true);
        MapPage("/detect/", "detect.html", fourAllow, fullscreen: true);
        MapPage("/dashboard/", "dashboard.html", threeAllow, "dashboard");
        MapPage("/notification/", "notification.html", fiveAllow, "notification");
        MapPage("/profile/", "profile.html", threeAllow, "profile");
        MapPage("/user/", "user.html", twoAllow, "create_user");
        MapPage("/person/", "person.html", fourAllow, "person");
        MapPage("/persongroup/", "persongroup.html", fourAllow, "persongroup");
        MapPage("/shift/", "shift.html", twoAllow, "shift");
        MapPage("/cameras/", "camera.html", twoAllow);
        // oneAllow limits camera config, database, config and log to Root.
        MapPage("/camera/config/", "camera_config.html", oneAllow);
        MapPage("/database/", "database.html", oneAllow);
        MapPage("/config/", "config.html", oneAllow, "config");
        MapPage("/option/", "option.html", twoAllow);
        MapPage("/log/", "log.html", oneAllow);
        MapPage("/systeminfo/", "systeminfo.html", twoAllow, "systeminfo");

    }
}
