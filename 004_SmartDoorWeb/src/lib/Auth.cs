/*
 * Ties cookie sign-in to page rendering. SignInAsync stores a LoginSession as claims, and
 * GetLoginSession reads them back, returning null when key claims are missing. CheckToken and
 * Render both build the template context through CreateContext, mark the response not cacheable
 * and render through TemplateEngine. CheckToken also decides access by comparing the session role
 * with the page's role list.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using SmartDoorWeb.lib.Django;

namespace SmartDoorWeb.lib;

public sealed class Auth
{
    private readonly TemplateEngine _engine;
    private readonly string _version;

    public Auth(TemplateEngine engine, string version)
    {
        _engine = engine;
        _version = version;
    }

    /// <summary>
    /// With roles Root and Admin, a session of level Admin gets the page with authorized true.
    /// Level Mod gets login.html, fullscreen, with authorized false.
    /// </summary>
    public IResult CheckToken(
        HttpContext request,
        string redirectPage,
        string[] permissions,
        Dictionary<string, object>? args = null)
    {
        Dictionary<string, object> context
            = CreateContext(request, args);
        LoginSession? session = GetLoginSession(request);
        // "all" admits anyone, including visitors with no session. Otherwise the role must equal
        // an entry exactly, with case counting.
        bool canAccess = permissions.Contains("all")
            || (session != null && permissions.Contains(session.Level));

        // Session fields are filled even when access is refused, so the login page can show who is
        // signed in.
        if (session != null)
        {
            context["email"] = session.Email;
            context["level"] = session.Level;
            context["fullName"] = session.FullName;
            context["owner"] = session.Owner;
        }

        // The page depends on the cookie, so browsers and shared caches are told not to store it.
        request.Response.Headers.CacheControl = "private, no-store";
        if (canAccess)
        {
            context["authorized"] = true;
            return _engine.RenderPage(redirectPage, context);
        }

        context["authorized"] = false;
        context["fullscreen"] = true;
        return _engine.RenderPage("login.html", context);
    }

    public static LoginSession? GetLoginSession(HttpContext request)
    {
        var user = request.User;
        if (user.Identity?.IsAuthenticated != true)
        {
            return null;
        }

        // Missing claims become empty strings rather than null.
        string userId = user.FindFirstValue(ClaimTypes.NameIdentifier) ?? "";
        string email = user.FindFirstValue(ClaimTypes.Email) ?? "";
        string level = user.FindFirstValue(ClaimTypes.Role) ?? "";
        string fullName = user.FindFirstValue(ClaimTypes.Name) ?? "";
        string owner = user.FindFirstValue("owner") ?? "";

        // Id, email and role are required; full name and owner may be empty. A cookie without a
        // role claim yields null and counts as signed out.
        if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(email) || string.IsNullOrEmpty(level))
        {
            return null;
        }

        return new LoginSession(userId, email, level, fullName, owner);
    }

    public static bool IsValidToken(HttpContext request)
    {
        return GetLoginSession(request) != null;
    }

    public IResult Render(
        HttpContext request,
        string template,
        Dictionary<string, object>? args = null)
    {
        Dictionary<string, object> context = CreateContext(request, args);
        request.Response.Headers.CacheControl = "private, no-store";
        return _engine.RenderPage(template, context);
    }

    private Dictionary<string, object> CreateContext(HttpContext request, Dictionary<string, object>? args)
    {
        // args is copied, so the caller's dictionary is never changed.
        Dictionary<string, object> context
            = args == null ? [] : new Dictionary<string, object>(args);

        // Direct assignments override any caller value, while TryAdd keeps one; so a caller can
        // set fullscreen or message but never version or authorized.
        context["debug"] = false;
        context["version"] = _version;
        context["authorized"] = false;
        context.TryAdd("fullscreen", false);
        context.TryAdd("email", "");
        context.TryAdd("level", "");
        context.TryAdd("fullName", "");
        context.TryAdd("owner", "");
        context.TryAdd("numModAccountAdded", 0);
        context.TryAdd("owners", "[]");
        context.TryAdd("personGroups", "[]");
        context.TryAdd("message", "");
        context.TryAdd("THRESHOLD", 80);
        // Mirrors Django's request.META layout so templates can read request.META.HTTP_HOST and
        // similar keys.
        context["request"] = new Dictionary<string, object>
        {
            ["META"] = new Dictionary<string, object>
            {
                ["HTTP_HOST"] = request.Request.Host.Value!,
                ["SERVER_NAME"] = request.Request.Host.Host,
                ["SERVER_PORT"] = request.Request.Host.Port ?? (request.Request.IsHttps ? 443 : 80),
                ["REQUEST_METHOD"] = request.Request.Method,
                ["PATH_INFO"] = request.Request.Path.Value ?? ""
            },
            ["scheme"] = request.Request.Scheme,
            ["path"] = request.Request.Path.Value ?? "",
            ["method"] = request.Request.Method
        };
        return context;
    }

    public static async Task SignInAsync(HttpContext request, LoginSession session, bool rememberMe = false)
    {
        // These five claims are exactly what GetLoginSession reads back, so the two lists must
        // change together.
        var claims = new[]
        {
            new Claim(ClaimTypes.NameIdentifier, session.UserId),
            new Claim(ClaimTypes.Email, session.Email),
            new Claim(ClaimTypes.Role, session.Level),
            new Claim(ClaimTypes.Name, session.FullName),
            new Claim("owner", session.Owner)
        };

        var principal = new ClaimsPrincipal(new ClaimsIdentity(claims, "Cookies"));
        // A non-persistent cookie ends with the browser session; a persistent one lasts the
        // configured expiry.
        await request.SignInAsync("Cookies", principal, new AuthenticationProperties
        {
            IsPersistent = rememberMe
        });
    }

    public static async Task SignOutAsync(HttpContext request)
    {
        await request.SignOutAsync("Cookies");
    }

    /// <summary>
    /// Level holds the role name matched against the page role lists.
    /// </summary>
    public sealed record LoginSession(string UserId, string Email, string Level, string FullName, string Owner);
}
