/*
 * Doubles single quotes so text fits a quoted SQL literal; null is returned unchanged.
 */
namespace SmartDoor.SQL
{
    static class SqlText
    {
        public static string Escape(string value)
        {
            if (value == null) return value;
            return value.Replace("'", "''");
        }
    }
}
