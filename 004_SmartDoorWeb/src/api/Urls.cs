/*
 * Registers the JSON API routes of the views that exist: sign-in, sign-out and session check, and
 * the person list with add, update and delete. The handlers are cast to Func so that their IResult is
 * written; as a plain method group a Task<IResult> handler would bind as a RequestDelegate.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using SmartDoorWeb.api.views;

namespace SmartDoorWeb.api;

public static class Urls
{
    public static void Register(WebApplication app)
    {
        app.MapPost("/api/login/", (Func<HttpContext, Task<IResult>>)User.Login);
        app.MapPost("/api/logout/", (Func<HttpContext, Task<IResult>>)User.Logout);
        app.MapMethods("/api/verify_token/", ["GET", "POST"], User.VerifyToken);
        app.MapMethods("/api/person/", ["GET", "POST"], (Func<HttpContext, Task<IResult>>)Person.GetList);
        app.MapPost("/api/person/add/", (Func<HttpContext, Task<IResult>>)Person.Add);
        app.MapPost("/api/person/update/", (Func<HttpContext, Task<IResult>>)Person.Update);
        app.MapPost("/api/person/delete/", (Func<HttpContext, Task<IResult>>)Person.Delete);
    }
}
