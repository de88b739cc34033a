/*
 * Turns any sequence into one JSON page. The page size and page number come from posted form
 * fields, falling back to the query string, and are clamped to usable values before the items are
 * sliced. The result is a fixed envelope with page counts and navigation flags.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Http;

namespace SmartDoorWeb.lib;

public static class Pagination
{
    /// <summary>
    /// IncludeFields lets public fields of T serialize; a null naming policy keeps names such as
    /// num_pages exactly as written.
    /// </summary>
    private static readonly JsonSerializerOptions _jsonOptions = new JsonSerializerOptions
    {
        IncludeFields = true,
        PropertyNamingPolicy = null
    };

    public static async Task<IResult> Paging<T>(HttpContext request, IEnumerable<T> objects)
    {
        // The body is read only for form content types; other requests use the query string alone.
        IFormCollection? form = request.Request.HasFormContentType
            ? await request.Request.ReadFormAsync()
            : null;

        int contentPerPage = 50;
        int pageNum = 1;

        // Missing, non-numeric, zero or negative sizes keep 50, and anything above 500 is capped
        // at 500.
        if (int.TryParse(GetValue("contentPerPage"), out int parsedPerPage) && parsedPerPage > 0)
        {
            contentPerPage = Math.Min(parsedPerPage, 500);
        }

        if (int.TryParse(GetValue("pageNum"), out int parsedPageNum) && parsedPageNum > 0)
        {
            pageNum = parsedPageNum;
        }

        // Materialising once avoids enumerating the source twice for Count and Skip.
        IReadOnlyList<T> items = objects as IReadOnlyList<T> ?? objects.ToList();
        int total = items.Count;
        int totalPage = (int)Math.Ceiling(total / (double)contentPerPage);
        // long keeps the product from overflowing int; page 3 at 50 per page starts at 100.
        long startIndex = (long)(pageNum - 1) * contentPerPage;
        // A page past the end falls back to page 1: with 120 items, 50 per page and page 4, the
        // start would be 150, so page 1 is returned.
        if (startIndex >= total)
        {
            startIndex = 0;
            pageNum = 1;
        }

        // An empty list reports currentPage 0 and num_pages 0, so both navigation flags are false.
        if (total == 0)
        {
            pageNum = 0;
        }

        bool hasNext = pageNum < totalPage;
        bool hasPrevious = pageNum > 1;
        List<T> content = items.Skip((int)startIndex).Take(contentPerPage).ToList();

        var payload = new
        {
            num_pages = totalPage,
            currentPage = pageNum,
            totalObject = total,
            has_next = hasNext,
            has_previous = hasPrevious,
            objects = content
        };
        return Results.Json(payload, _jsonOptions);

        // A key absent from both sources gives an empty string, which fails TryParse and keeps the
        // default.
        string GetValue(string key)
        {
            if (form != null && form.TryGetValue(key, out var posted))
            {
                return posted.ToString();
            }

            return request.Request.Query[key].ToString();
        }
    }
}
