/*
 * Registers the JSON API routes of the views that exist: sign-in, sign-out and session check, and
 * the person list with add, update and delete.
 */
using Microsoft.AspNetCore.Builder;
using SmartDoorWeb.api.views;

namespace SmartDoorWeb.api;

public static class Urls
{
    public static void Register(WebApplication app)
    {
        app.MapPost("/api/login/", User.Login);
        app.MapPost("/api/logout/", User.Logout);
        app.MapMethods("/api/verify_token/", ["GET", "POST"], User.VerifyToken);
        app.MapMethods("/api/person/", ["GET", "POST"], Person.GetList);
        app.MapPost("/api/person/add/", Person.Add);
        app.MapPost("/api/person/update/", Person.Update);
        app.MapPost("/api/person/delete/", Person.Delete);
    }
}
