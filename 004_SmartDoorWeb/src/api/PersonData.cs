/*
 * The person handlers the web views are configured with, over the Person table of the desktop's
 * database. The list filters as the desktop's person list does; every value is a parameter.
 */
using System.Data;
using System.Data.SQLite;
using SmartDoorWeb.api.views;
using WelsaTro;

namespace SmartDoorWeb.api;

/// <summary>
/// Builds SQL over the shared connection from TGMTsqlite. Values go in as parameters, while the
/// column names in Add and Update come from Person.PersonInput's property names.
/// </summary>
public static class PersonData
{
    /// <summary>
    /// Dates are stored as text in this fixed-width form, so comparing the text in SQL orders them
    /// by time.
    /// </summary>
    private const string DateFormat = "yyyy-MM-dd HH:mm:ss";

    public static IEnumerable<object> Load(DateTime fromDate, DateTime toDate, List<int> groupIDs, string state, string search)
    {
        // Soft-deleted rows, those with isDeleted '1', are never listed. Each filter below appends
        // an "and" clause with its own parameter.
        var command = new SQLiteCommand("select * from Person where isDeleted='0'", TGMTsqlite.GetInstance().GetConnection());
        // DateTime.MinValue means there is no lower bound.
        if (fromDate != DateTime.MinValue)
        {
            command.CommandText += " and timeCreate>=@fromDate";
            // The lower bound is 00:00:00 on fromDate's day.
            command.Parameters.AddWithValue("@fromDate", fromDate.Date.ToString(DateFormat));
        }
        if (toDate != DateTime.MinValue)
        {
            command.CommandText += " and timeCreate<=@toDate";
            // A toDate at any hour becomes 23:59:59 on that day, so the whole day is included.
            command.Parameters.AddWithValue("@toDate", toDate.Date.AddDays(1).AddSeconds(-1).ToString(DateFormat));
        }
        if (state != SmartDoor.States.All)
        {
            command.CommandText += " and state=@state";
            command.Parameters.AddWithValue("@state", state);
        }
        // An empty search adds no filter. Otherwise it matches anywhere in CCCD, CMND or fullName,
        // and the accent-stripped text is matched against fullName_ascii.
        if (search != "")
        {
            command.CommandText += " and (CCCD like @search or CMND like @search or fullName like @search or fullName_ascii like @searchAscii)";
            command.Parameters.AddWithValue("@search", "%" + search + "%");
            command.Parameters.AddWithValue("@searchAscii", "%" + TGMTutil.RemoveVNaccent(search) + "%");
        }
        if (groupIDs.Count > 0)
        {
            var tests = groupIDs.Select((id, i) => "personGroup_id=@group" + i).ToList();
            // If the first id is -1, people with no group are included too. Ids [-1, 3] give
            // "((personGroup_id is null or personGroup_id=@group0) or personGroup_id=@group1)".
            // Only the first position is checked for -1.
            if (groupIDs[0] == -1) tests[0] = "(personGroup_id is null or personGroup_id=@group0)";
            command.CommandText += " and (" + string.Join(" or ", tests) + ")";
            for (int i = 0; i < groupIDs.Count; i++) command.Parameters.AddWithValue("@group" + i, groupIDs[i]);
        }
        var table = new DataTable();
        // The whole result is read into memory before the rows are converted.
        using (command) using (var adapter = new SQLiteDataAdapter(command)) adapter.Fill(table);
        // Each row becomes a dictionary from column name to value, with DBNull turned into null.
        return table.Rows.Cast<DataRow>().Select(row => (object)table.Columns.Cast<DataColumn>()
            .ToDictionary(c => c.ColumnName, c => row[c] == DBNull.Value ? null : row[c])).ToList();
    }

    public static Person.MutationResult Add(Person.PersonInput input)
    {
        var values = Fields(input);
        // Both time fields get the same moment.
        values["timeCreate"] = values["timeUpdate"] = DateTime.Now.ToString(DateFormat);
        // A person added without a group gets -1, because TryAdd writes only when no group was
        // sent.
        values.TryAdd("personGroup_id", -1);
        // The column list and the parameter list come from the same keys in the same order. Those
        // keys are property names plus the added fields.
        string sql = $"INSERT INTO Person({string.Join(",", values.Keys)}) VALUES({string.Join(",", values.Keys.Select(k => "@" + k))})";
        // Any count other than one inserted row is reported as a failure with status 500.
        if (Execute(sql, values) != 1) return new Person.MutationResult(false, "Không thêm được", 0, 500);
        // LastInsertRowId belongs to the connection's most recent insert, so it is read right
        // after this insert.
        int id = (int)TGMTsqlite.GetInstance().GetConnection().LastInsertRowId;
        return new Person.MutationResult(true, "Đã thêm", id);
    }

    public static Person.MutationResult Update(int id, Person.PersonInput input)
    {
        var values = Fields(input);
        values["timeUpdate"] = DateTime.Now.ToString(DateFormat);
        // Only the fields the request sent are set. A row that is missing or soft-deleted changes
        // 0 rows and yields a 404.
        string sql = $"UPDATE Person SET {string.Join(",", values.Keys.Select(k => k + "=@" + k))} WHERE id=@id AND isDeleted='0'";
        // id is added after the SET list is built, so it appears only in the WHERE clause.
        values["id"] = id;
        return Execute(sql, values) == 1
            ? new Person.MutationResult(true, "Đã cập nhật", id)
            : new Person.MutationResult(false, "Không tìm thấy", id, 404);
    }

    public static Person.MutationResult Delete(int id)
    {
        var values = new Dictionary<string, object?> { ["id"] = id };
        // The row is marked as deleted, not removed. Deleting it a second time changes no row and
        // gives a 404.
        return Execute("UPDATE Person SET isDeleted='1' WHERE id=@id AND isDeleted='0'", values) == 1
            ? new Person.MutationResult(true, "Đã xoá", id)
            : new Person.MutationResult(false, "Không tìm thấy", id, 404);
    }

    /// <summary>The fields the request sent; a date sent empty is stored as the desktop stores an unset one.</summary>
    private static Dictionary<string, object?> Fields(Person.PersonInput input)
    {
        var values = new Dictionary<string, object?>();
        foreach (var property in typeof(Person.PersonInput).GetProperties())
        {
            object? value = property.GetValue(input);
            if (value == null) continue;
            // Null properties are skipped, so an update leaves those columns unchanged. DateTime
            // values are written in DateFormat.
            values[property.Name] = value is DateTime date ? date.ToString(DateFormat) : value;
        }
        if (input.fullName != null) values["fullName_ascii"] = TGMTutil.RemoveVNaccent(input.fullName);
        if (input.personGroup_id != null)
            values["personGroup"] = PersonGroupName(input.personGroup_id.Value);
        return values;
    }

    private static string PersonGroupName(int id)
    {
        using var command = new SQLiteCommand("select name from PersonGroup where id=@id", TGMTsqlite.GetInstance().GetConnection());
        command.Parameters.AddWithValue("@id", id);
        // When no row is found, the result is an empty string.
        return command.ExecuteScalar()?.ToString() ?? "";
    }

    private static int Execute(string sql, Dictionary<string, object?> values)
    {
        using var command = new SQLiteCommand(sql, TGMTsqlite.GetInstance().GetConnection());
        foreach (var pair in values) command.Parameters.AddWithValue("@" + pair.Key, pair.Value);
        // Returns the number of rows changed, which each caller compares with 1.
        return command.ExecuteNonQuery();
    }
}
