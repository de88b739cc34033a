/*
 * Handles staff sign-in, sign-out and session checks. Login reads credentials from a form or a
 * JSON body, validates them, passes them to the handler stored by Configure and, when that returns
 * a session, signs it in through Auth and returns the user's profile. VerifyToken returns the same
 * profile for the current session, and Configure must run before Login can succeed.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using static SmartDoorWeb.lib.Auth;

namespace SmartDoorWeb.api.views;

public static class User
{
    /// <summary>
    /// Bound from JSON; Username takes precedence over Email when both are present.
    /// </summary>
    private sealed class LoginRequest
    {
        public string? Username { get; set; }
        public string? Email { get; set; }
        public string? Password { get; set; }
    }

    private static Func<string, string, LoginSession?>? _loginHandler;

    public static void Configure(Func<string, string, LoginSession?> loginHandler)
    {
        _loginHandler = loginHandler;
    }

    public static async Task<IResult> Login(HttpContext request)
    {
        // Set first, so that every Login response, including errors, is marked not to be cached.
        request.Response.Headers["Cache-Control"] = "no-store";
        if (_loginHandler is null)
        {
            return Error("Login handler chưa được khởi tạo", 503);
        }

        string username, password;
        try
        {
            if (request.Request.HasFormContentType)
            {
                var form = await request.Request.ReadFormAsync();
                username = form["username"].ToString();
                // In a form, "email" is used only when "username" is missing or empty.
                if (string.IsNullOrEmpty(username))
                {
                    username = form["email"].ToString();
                }
                password = form["password"].ToString();
            }
            else if (request.Request.HasJsonContentType())
            {
                var payload = await request.Request.ReadFromJsonAsync<LoginRequest>();
                // Here the fallback to Email happens only when Username is null, so an empty
                // Username string is not replaced.
                username = payload?.Username ?? payload?.Email ?? "";
                password = payload?.Password ?? "";
            }
            else
            {
                return Error("Content-Type không hợp lệ", 415);
            }
        }
        catch (JsonException)
        {
            return Error("Dữ liệu không hợp lệ", 400);
        }
        catch (InvalidDataException)
        {
            return Error("Dữ liệu không hợp lệ", 400);
        }

        // Only the username is trimmed; the password is passed on exactly as sent.
        username = username.Trim();
        if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
        {
            return Error("Vui lòng nhập tài khoản và mật khẩu", 400);
        }
        // Overlong input is rejected before the login handler is ever called.
        if (username.Length > 256 || password.Length > 1024)
        {
            return Error("Dữ liệu không hợp lệ", 400);
        }

        LoginSession? session = _loginHandler(username, password);
        if (session is null)
        {
            return Error("Sai tài khoản hoặc mật khẩu", 401);
        }
        await SignInAsync(request, session, false);
        return Results.Json(new
        {
            success = true,
            message = "Đăng nhập thành công",
            data = new
            {
                id = session.UserId,
                email = session.Email,
                fullName = session.FullName,
                level = session.Level,
                owner = session.Owner
            }
        });
    }

    /// <summary>
    /// Needs no session; it signs out whatever is present and always reports success.
    /// </summary>
    public static async Task<IResult> Logout(HttpContext request)
    {
        await SignOutAsync(request);
        return Results.Json(new { success = true, message = "Đăng xuất thành công" });
    }

    /// <summary>
    /// Reads the current session only and returns 401 without one.
    /// </summary>
    public static IResult VerifyToken(HttpContext request)
    {
        LoginSession? session = GetLoginSession(request);
        if (session is null)
        {
            return Error("Chưa đăng nhập", 401);
        }
        return Results.Json(new
        {
            success = true,
            data = new
            {
                id = session.UserId,
                email = session.Email,
                fullName = session.FullName,
                level = session.Level,
                owner = session.Owner
            }
        });
    }

    private static IResult Error(string message, int statusCode = StatusCodes.Status400BadRequest)
        => Results.Json(new { success = false, message }, statusCode: statusCode);
}
