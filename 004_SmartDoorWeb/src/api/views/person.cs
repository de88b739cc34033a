/*
 * Provides the person endpoints: a filtered, paged listing and add, update and delete actions,
 * with the actual data work done by handlers that Configure and ConfigureCrud store in static
 * fields shared by every request. Both GetList and Mutate first require a session whose level is
 * exactly "Root". GetList reads filters from the form or the query string, validates dates and
 * group ids, calls the query handler, optionally reverses the result and hands it to Paging.
 * Mutate also checks request headers, reads form or JSON input into a case-insensitive dictionary,
 * parses it into a PersonInput and routes it to the matching handler. Until the handlers are
 * configured, requests get 503.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using static SmartDoorWeb.lib.Auth;
using static SmartDoorWeb.lib.Pagination;

namespace SmartDoorWeb.api.views;

public static class Person
{
    /// <summary>
    /// Every field is nullable so that a key missing from the request stays null, while a date sent
    /// as an empty string becomes DateTime.MinValue; handlers can tell "not sent" apart from
    /// "cleared".
    /// </summary>
    public sealed class PersonInput
    {
        public string? CCCD { get; init; }
        public string? CMND { get; init; }
        public string? cardType { get; init; }
        public string? fullName { get; init; }
        public DateTime? birthday { get; init; }
        public string? gender { get; init; }
        public string? address { get; init; }
        public DateTime? issueDate { get; init; }
        public string? issuePlace { get; init; }
        public DateTime? expiredDate { get; init; }
        public string? phone { get; init; }
        public int? personGroup_id { get; init; }
        public string? nation { get; init; }
        public string? nationality { get; init; }
        public string? religion { get; init; }
        public string? hometown { get; init; }
        public string? fatherName { get; init; }
        public string? motherName { get; init; }
        public string? partner { get; init; }
        public string? note { get; init; }
    }

    /// <summary>
    /// ErrorStatus is used as the HTTP status only when Success is false; Id is echoed to the
    /// client either way.
    /// </summary>
    public sealed record MutationResult(bool Success, string Message, int Id = 0, int ErrorStatus = 400);

    /// <summary>
    /// Called by GetList with fromDate, toDate, the distinct group ids, state and search text, in
    /// that order; a date of DateTime.MinValue means that bound was not given.
    /// </summary>
    private static Func<DateTime, DateTime, List<int>, string, string, IEnumerable<object>>? _queryHandler;
    /// <summary>
    /// Substituted for the state filter whenever the request sends no state.
    /// </summary>
    private static string _allState = "";
    private static Func<PersonInput, MutationResult>? _addHandler;
    private static Func<int, PersonInput, MutationResult>? _updateHandler;
    private static Func<int, MutationResult>? _deleteHandler;

    /// <summary>
    /// Any handler may be left null, and the matching action then answers 503 instead of failing.
    /// </summary>
    public static void ConfigureCrud(Func<PersonInput, MutationResult>? addHandler, Func<int, PersonInput, MutationResult>? updateHandler, Func<int, MutationResult>? deleteHandler)
    {
        _addHandler = addHandler;
        _updateHandler = updateHandler;
        _deleteHandler = deleteHandler;
    }

    public static void Configure(
        Func<DateTime, DateTime, List<int>, string, string, IEnumerable<object>> queryHandler,
        string allState)
    {
        _queryHandler = queryHandler;
        _allState = allState;
    }
    public static async Task<IResult> GetList(HttpContext request)
    {
        LoginSession? session = GetLoginSession(request);
        if (session is null)
        {
            return Results.Unauthorized();
        }
        if (session.Level != "Root")
        {
            return Results.StatusCode(403);
        }
        if (_queryHandler is null)
        {
            return Results.StatusCode(503);
        }

        var query = request.Request.Query;
        // The form is read only for form content types, and GetValue prefers a form value over a
        // query value with the same key.
        var form = request.Request.HasFormContentType
            ? await request.Request.ReadFormAsync()
            : null;

        string GetValue(string key)
        {
            if (form is not null && form.TryGetValue(key, out var value))
            {
                return value.ToString();
            }
            return query[key].ToString();
        }

        // "search_string" wins, and "search" is read only when the first is missing or blank after
        // trimming.
        string searchString = GetValue("search_string").Trim();
        if (string.IsNullOrEmpty(searchString))
        {
            searchString = GetValue("search").Trim();
        }
        string state = GetValue("state");
        if (string.IsNullOrEmpty(state))
        {
            state = _allState;
        }
        DateTime fromDate = DateTime.MinValue;
        DateTime toDate = DateTime.MinValue;
        string fromDateText = GetValue("fromDate");
        string toDateText = GetValue("toDate");
        // A blank date passes as DateTime.MinValue, but any other text must match one of TryDate's
        // two formats or the whole request is rejected; toDate is not parsed if fromDate already
        // failed.
        if (!TryDate(fromDateText, out fromDate) || !TryDate(toDateText, out toDate))
        {
            return Results.BadRequest(new { success = false, message = "Ngày không hợp lệ" });
        }

        var groupIDs = new List<int>();
        // Group ids are looked up under three key names in turn, and the first non-empty one is
        // used.
        string groupValues = GetValue("groupIDs");
        if (string.IsNullOrEmpty(groupValues))
        {
            groupValues = GetValue("groupIDs[]");
        }
        if (string.IsNullOrEmpty(groupValues))
        {
            groupValues = GetValue("group_pk");
        }
        // For "3, 5,,3" the empty entry is dropped, the spaces are trimmed and the duplicate 3 is
        // skipped, which gives [3, 5]; a single non-integer entry rejects the request.
        foreach (string raw in groupValues.Split(',', StringSplitOptions.RemoveEmptyEntries))
        {
            if (!int.TryParse(raw.Trim(), out int id))
            {
                return Results.BadRequest(new { success = false, message = "Nhóm không hợp lệ" });
            }
            if (!groupIDs.Contains(id))
            {
                groupIDs.Add(id);
            }
        }

        var data = _queryHandler(fromDate, toDate, groupIDs, state, searchString);
        string order = GetValue("order_by");
        // Only the exact value "desc" reverses; anything else keeps the order the handler
        // returned.
        if (order == "desc")
        {
            data = data.Reverse();
        }
        return await Paging(request, data);
    }

    public static Task<IResult> Add(HttpContext request)
        => Mutate(request, "add");

    public static Task<IResult> Update(HttpContext request)
        => Mutate(request, "update");

    public static Task<IResult> Delete(HttpContext request)
        => Mutate(request, "delete");

    /// <summary>
    /// Validation runs in a fixed order: session, then headers, then body and id, then field
    /// checks. A body is read only after the caller is known to be Root.
    /// </summary>
    private static async Task<IResult> Mutate(HttpContext request, string action)
    {
        LoginSession? session = GetLoginSession(request);
        if (session is null)
        {
            return MutationError("Chưa đăng nhập", 401);
        }
        if (session.Level != "Root")
        {
            return MutationError("Không có quyền thực hiện", 403);
        }

        // The header must be exactly "XMLHttpRequest". An Origin header is compared
        // case-insensitively with this request's scheme and host, and a missing Origin is let
        // through.
        var requestedWith = request.Request.Headers["X-Requested-With"];
        if (requestedWith.ToString() != "XMLHttpRequest")
        {
            return MutationError("Invalid request", 403);
        }
        var origin = request.Request.Headers["Origin"].ToString();
        string expectedOrigin = $"{request.Request.Scheme}://{request.Request.Host}";
        if (!string.IsNullOrEmpty(origin) && !string.Equals(origin, expectedOrigin, StringComparison.OrdinalIgnoreCase))
        {
            return MutationError("Invalid origin", 403);
        }

        int id = 0;
        PersonInput? input = null;
        try
        {
            var data = await ReadInput(request);
            if (action != "add")
            {
                // Update and delete need a positive integer id, so a JSON number such as 1.5
                // arrives as the text "1.5" and fails here.
                if (!data.TryGetValue("id", out var idText) || !int.TryParse(idText, out id) || id <= 0)
                {
                    return MutationError("ID không hợp lệ", 400);
                }
            }
            if (action != "delete")
            {
                input = ParsePersonInput(data);
                // Because Text trims values, a fullName of spaces becomes empty. Add rejects it
                // whether it is missing or blank, while update accepts a missing fullName but
                // rejects a blank one.
                if (action == "add" && string.IsNullOrWhiteSpace(input.fullName))
                {
                    return MutationError("Chưa nhập họ tên", 400);
                }
                if (input.fullName != null && string.IsNullOrWhiteSpace(input.fullName))
                {
                    return MutationError("Họ tên không hợp lệ", 400);
                }
            }
        }
        catch (FormatException ex)
        {
            return MutationError(ex.Message, 400);
        }
        catch (JsonException)
        {
            return MutationError("JSON không hợp lệ", 400);
        }
        catch (InvalidDataException)
        {
            return MutationError("Dữ liệu không hợp lệ", 400);
        }

        // A null result means the handler for this action was never configured.
        MutationResult? result = action switch
        {
            "add" => _addHandler?.Invoke(input!),
            "update" => _updateHandler?.Invoke(id, input!),
            "delete" => _deleteHandler?.Invoke(id),
            _ => null
        };
        if (result is null)
        {
            return MutationError("API chưa được cấu hình", 503);
        }
        return Results.Json(new { success = result.Success, message = result.Message, id = result.Id }, statusCode: result.Success ? StatusCodes.Status200OK : result.ErrorStatus);
    }

    private static IResult MutationError(string message, int statusCode = 400)
        => Results.Json(new { success = false, message }, statusCode: statusCode);

    private static async Task<Dictionary<string, string>> ReadInput(HttpContext request)
    {
        // Keys are matched case-insensitively, so "fullname" and "fullName" fill the same entry,
        // and for duplicate JSON properties the last one wins.
        var data = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        if (request.Request.HasFormContentType)
        {
            var form = await request.Request.ReadFormAsync();
            // Any uploaded file rejects the whole form. A key sent more than once is joined into
            // one comma-separated string by StringValues.ToString.
            if (form.Files.Count > 0)
            {
                throw new FormatException("Chưa hỗ trợ upload ảnh");
            }
            foreach (var item in form)
            {
                data[item.Key] = item.Value.ToString();
            }
            return data;
        }
        if (!request.Request.HasJsonContentType())
        {
            throw new FormatException("Content-Type không được hỗ trợ");
        }
        // The body must be a JSON object. Strings are kept, numbers keep their raw text, null
        // becomes an empty string, and booleans, arrays or nested objects throw FormatException.
        using var json = await JsonDocument.ParseAsync(request.Request.Body, cancellationToken: request.RequestAborted);
        if (json.RootElement.ValueKind != JsonValueKind.Object)
        {
            throw new FormatException("JSON không hợp lệ");
        }
        foreach (var item in json.RootElement.EnumerateObject())
        {
            data[item.Name] = item.Value.ValueKind switch
            {
                JsonValueKind.String => item.Value.GetString() ?? "",
                JsonValueKind.Number => item.Value.GetRawText(),
                JsonValueKind.Null => "",
                _ => throw new FormatException(item.Name + " không hợp lệ")
            };
        }
        return data;
    }

    private static PersonInput ParsePersonInput(Dictionary<string, string> data)
    {
        // Returns null only when the key is absent; values that are present are trimmed.
        string? Text(string key)
            => data.TryGetValue(key, out string? value) ? value?.Trim() : null;
        DateTime? Date(string key)
        {
            string? value = Text(key);
            if (value is null) return null;
            // An empty value maps to DateTime.MinValue rather than null, marking the date as sent
            // but empty.
            if (string.IsNullOrEmpty(value)) return DateTime.MinValue;
            // Accepts only year-month-day with dashes or day/month/year with slashes, using the
            // invariant culture.
            if (!DateTime.TryParseExact(value, ["yyyy-MM-dd", "dd/MM/yyyy"], CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
            {
                throw new FormatException(key + " không hợp lệ");
            }
            return date;
        }
        int? Number(string key)
        {
            string? value = Text(key);
            if (value is null) return null;
            if (!int.TryParse(value, out int number))
            {
                throw new FormatException(key + " không hợp lệ");
            }
            return number;
        }
        return new PersonInput
        {
            CCCD = Text("CCCD"),
            CMND = Text("CMND"),
            cardType = Text("cardType"),
            fullName = Text("fullName"),
            birthday = Date("birthday"),
            gender = Text("gender"),
            address = Text("address"),
            issueDate = Date("issueDate"),
            issuePlace = Text("issuePlace"),
            expiredDate = Date("expiredDate"),
            phone = Text("phone"),
            personGroup_id = Number("personGroup_id"),
            nation = Text("nation"),
            nationality = Text("nationality"),
            religion = Text("religion"),
            hometown = Text("hometown"),
            fatherName = Text("fatherName"),
            motherName = Text("motherName"),
            partner = Text("partner"),
            note = Text("note")
        };
    }

    /// <summary>
    /// Blank input counts as success and leaves DateTime.MinValue, which GetList treats as an open
    /// bound.
    /// </summary>
    private static bool TryDate(string value, out DateTime date)
    {
        date = DateTime.MinValue;
        if (string.IsNullOrWhiteSpace(value))
        {
            return true;
        }
        return DateTime.TryParseExact(
            value,
            ["yyyy-MM-dd", "dd/MM/yyyy"],
            CultureInfo.InvariantCulture,
            DateTimeStyles.None,
            out date);
    }
}
