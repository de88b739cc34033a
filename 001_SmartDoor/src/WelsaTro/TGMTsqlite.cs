/*
 * The program's SQLite database: one shared instance over the file DatabasePath, with helpers that
 * read typed values from a DataRow and map a .NET field type to an SQL column type.
 */
using System.Data;
using System.Data.SQLite;

namespace WelsaTro
{
    public class TGMTsqlite
    {
        public static string DatabasePath = "SmartDoor.db";
        private static TGMTsqlite m_instance;
        private readonly SQLiteConnection m_connection;

        private TGMTsqlite(string path)
        {
            m_connection = new SQLiteConnection("Data Source=" + path);
            m_connection.Open();
        }

        public static TGMTsqlite GetInstance()
        {
            if (m_instance == null) m_instance = new TGMTsqlite(DatabasePath);
            return m_instance;
        }

        public SQLiteConnection GetConnection() => m_connection;

        /// <summary>Null when the query fails.</summary>
        public DataSet LoadData(string sql)
        {
            try
            {
                using (var adapter = new SQLiteDataAdapter(sql, m_connection))
                {
                    DataSet ds = new DataSet();
                    adapter.Fill(ds);
                    return ds;
                }
            }
            catch (SQLiteException ex)
            {
                Console.Error.WriteLine(ex.Message);
                return null;
            }
        }

        /// <summary>The number of rows changed, or -1 when the statement fails.</summary>
        public int ExecuteNonQuery(string sql)
        {
            try
            {
                using (var cmd = new SQLiteCommand(sql, m_connection)) return cmd.ExecuteNonQuery();
            }
            catch (SQLiteException ex)
            {
                Console.Error.WriteLine(ex.Message);
                return -1;
            }
        }

        public static string ReadString(DataRow row, string column) =>
            row.Table.Columns.Contains(column) && row[column] != DBNull.Value ? row[column].ToString() : "";

        public static int ReadInt(DataRow row, string column, int defaultValue = 0) =>
            int.TryParse(ReadString(row, column), out int value) ? value : defaultValue;

        /// <summary>DateTime.MinValue when the column is missing, empty or not a date.</summary>
        public static DateTime ReadDateTime(DataRow row, string column)
        {
            if (row.Table.Columns.Contains(column) && row[column] is DateTime d) return d;
            return DateTime.TryParse(ReadString(row, column), out DateTime value) ? value : DateTime.MinValue;
        }

        public static string GetSqlType(Type type, string name)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(int) || type == typeof(long) || type == typeof(bool) || type.IsEnum) return "INTEGER";
            if (type == typeof(float) || type == typeof(double) || type == typeof(decimal)) return "REAL";
            if (type == typeof(DateTime)) return "DATETIME";
            return "TEXT";
        }
    }
}
