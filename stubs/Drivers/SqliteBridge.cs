// Shared by the stand-ins for OleDb (OleDb.cs), SqlClient (SqlClient.cs) and ADO (ADODB.cs): no Jet engine, Excel driver or SQL Server
// is here, so every statement goes to SQLite (Mono.Data.Sqlite). This file says where a connection string points and holds the few
// rules that turn the code's plain SQL into SQLite's; whatever they leave untranslated fails with SQLite's error.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;
using NPOI.SS.UserModel;

namespace SqliteBridge
{
    public static class Bridge
    {
        /// <summary>
        /// Jet (Provider=Microsoft.Jet.OLEDB...; Data Source=x.mdb): that file as a SQLite database; with Extended Properties 'Excel ...':
        /// the workbook read into memory, one table "&lt;sheet&gt;$" per sheet (first row = column names), read-only.
        /// SQL Server (SqlClient, or Provider=SQLOLEDB): the SQLite file &lt;catalog&gt;.db in $K3_SQLSERVER_DIR (default: the working
        /// directory); no catalog named: master.db. Anything else fails as the driver would.
        /// </summary>
        public static SqliteConnection Open(string connectionString, bool sqlClient)
        {
            var keys = new DbConnectionStringBuilder { ConnectionString = connectionString };
            string provider = Key(keys, "Provider");
            if (sqlClient && provider != "")
                throw new ArgumentException("Keyword not supported: 'provider'.");
            if (sqlClient || provider.StartsWith("SQLOLEDB", StringComparison.OrdinalIgnoreCase))
            {
                string catalog = Key(keys, "Initial Catalog") + Key(keys, "Database");
                if (catalog == "") catalog = "master";
                string file = CatalogFile(catalog);
                return File.Exists(file) ? Connect(file) : throw new InvalidOperationException("Cannot open database \"" + catalog + "\" requested by the login. The login failed.");
            }
            if (provider == "")
                throw new ArgumentException("An OLE DB Provider was not specified in the ConnectionString.  An example would be, 'Provider=SQLOLEDB;'.");
            if (!provider.StartsWith("Microsoft.Jet.OLEDB", StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException("The '" + provider + "' provider is not registered on the local machine.");
            string path = Key(keys, "Data Source").Replace('\\', '/');
            if (!File.Exists(path))
                throw new InvalidOperationException("Could not find file '" + path + "'.");
            return Key(keys, "Extended Properties").IndexOf("Excel", StringComparison.OrdinalIgnoreCase) < 0 ? Connect(path) : Workbook(path);
        }

        private static string CatalogFile(string catalog)
        {
            return Path.Combine(Environment.GetEnvironmentVariable("K3_SQLSERVER_DIR") ?? "", catalog + ".db");
        }

        // A quoted text, or SQL Server's [server.]catalog.dbo. before a table name (group 1: the catalog).
        private const string QuotedOrCatalog = @"'(?:[^']|'')*'|(?:(?:\[[^\]]*\]|\w+)\.)?(\[[^\]]*\]|\w+)\.\[?dbo\]?\.";

        /// <summary>Attaches the file of each catalog that the SQL names as catalog.dbo.table (see CatalogFile), under the catalog's name.</summary>
        public static void Attach(SqliteConnection db, string sql)
        {
            foreach (Match name in Regex.Matches(sql, QuotedOrCatalog, RegexOptions.IgnoreCase))
            {
                if (!name.Groups[1].Success) continue;
                string catalog = name.Groups[1].Value.Trim('[', ']'), file = CatalogFile(catalog);
                using (var attached = new SqliteCommand("SELECT count(*) FROM pragma_database_list WHERE name = @name COLLATE NOCASE", db))
                {
                    attached.Parameters.AddWithValue("@name", catalog);
                    if (Convert.ToInt32(attached.ExecuteScalar()) > 0) continue;
                }
                if (!File.Exists(file))
                    throw new InvalidOperationException("Database '" + catalog + "' does not exist. Make sure that the name is entered correctly.");
                using (var attach = new SqliteCommand("ATTACH DATABASE @file AS \"" + catalog.Replace("\"", "\"\"") + "\"", db))
                {
                    attach.Parameters.AddWithValue("@file", file);
                    attach.ExecuteNonQuery();
                }
            }
        }

        private static string Key(DbConnectionStringBuilder keys, string key)
        {
            return keys.TryGetValue(key, out object value) ? Convert.ToString(value) : "";
        }

        private static SqliteConnection Connect(string file)
        {
            var connection = new SqliteConnection("Data Source=" + file);
            connection.Open();
            return connection;
        }

        private static SqliteConnection Workbook(string path)
        {
            IWorkbook book;
            using (var stream = File.OpenRead(path))
                book = WorkbookFactory.Create(stream);
            SqliteConnection db = Connect(":memory:");
            for (int s = 0; s < book.NumberOfSheets; s++)
            {
                ISheet sheet = book.GetSheetAt(s);
                IRow head = sheet.GetRow(sheet.FirstRowNum);
                int columns = Math.Max(1, (int)(head?.LastCellNum ?? 0));
                var names = new List<string>();
                for (int c = 0; c < columns; c++)
                    names.Add("\"" + (Value(head?.GetCell(c)) is string name && name != "" ? name : "F" + (c + 1)).Replace("\"", "\"\"") + "\"");
                string table = "\"" + sheet.SheetName.Replace("\"", "\"\"") + "$\"";
                Execute(db, "CREATE TABLE " + table + " (" + string.Join(", ", names) + ")");
                using (var insert = new SqliteCommand("INSERT INTO " + table + " VALUES (" + string.Join(", ", names.ConvertAll(n => "?")) + ")", db))
                    for (int r = sheet.FirstRowNum + 1; r <= sheet.LastRowNum; r++)
                    {
                        insert.Parameters.Clear();
                        for (int c = 0; c < columns; c++)
                            insert.Parameters.AddWithValue(null, Value(sheet.GetRow(r)?.GetCell(c)));
                        insert.ExecuteNonQuery();
                    }
            }
            Execute(db, "PRAGMA query_only = 1");
            return db;
        }

        private static object Value(ICell cell)
        {
            switch (cell == null ? CellType.Blank : cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType)
            {
                case CellType.Numeric: return DateUtil.IsCellDateFormatted(cell) ? (object)cell.DateCellValue : cell.NumericCellValue;
                case CellType.String: return cell.StringCellValue;
                case CellType.Boolean: return cell.BooleanCellValue;
                default: return DBNull.Value;
            }
        }

        private static void Execute(SqliteConnection db, string sql)
        {
            using (var command = new SqliteCommand(sql, db))
                command.ExecuteNonQuery();
        }

        /// <summary>TABLE_NAME rows (with TABLE_CATALOG, TABLE_SCHEMA, TABLE_TYPE) as OLE DB's Tables schema gives them; restriction 3 is the type.</summary>
        public static DataTable Tables(SqliteConnection db, object[] restrictions)
        {
            var tables = new DataTable("Tables");
            using (var adapter = new SqliteDataAdapter("SELECT NULL AS TABLE_CATALOG, NULL AS TABLE_SCHEMA, name AS TABLE_NAME, upper(type) AS TABLE_TYPE FROM sqlite_master"
                + " WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite%' AND ifnull(@type, upper(type)) = upper(type) ORDER BY name", db))
            {
                adapter.SelectCommand.Parameters.AddWithValue("@type", restrictions != null && restrictions.Length > 3 ? restrictions[3] : null);
                adapter.Fill(tables);
            }
            return tables;
        }

        /// <summary>
        /// The code's plain SQL in SQLite's words, one rule each: TOP n → LIMIT n; isnull(a, b) → ifnull(a, b); isnull(a) → (a IS NULL);
        /// convert(varchar|nvarchar(n), x, 120|111) → the first n characters of x as yyyy-mm-dd hh:mi:ss | yyyy/mm/dd; (NoLock) and
        /// with(nolock) dropped; len( → length(; + beside a quoted text → ||; [server.]catalog.dbo.table → "catalog".table (see Attach);
        /// a quoted date in the current culture's short-date form → 'yyyy-MM-dd'.
        /// </summary>
        public static string Translate(string sql)
        {
            sql = Regex.Replace(sql, QuotedOrCatalog, m => m.Groups[1].Success ? "\"" + m.Groups[1].Value.Trim('[', ']').Replace("\"", "\"\"") + "\"."
                : DateTime.TryParseExact(m.Value.Trim('\''), CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime date)
                ? date.ToString("\\'yyyy-MM-dd\\'", CultureInfo.InvariantCulture) : m.Value, RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"(\bwith\s*)?\(\s*nolock\s*\)", "", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\blen\s*\(", "length(", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"'(?:[^']|'')*'(\s*\+)?|\+(?=\s*')", m => m.Value[0] != '\'' ? "||" : m.Groups[1].Success ? m.Value.TrimEnd('+') + "||" : m.Value);
            sql = Function(sql, "isnull", a => a.Length == 2 ? "ifnull(" + a[0] + "," + a[1] + ")" : a.Length == 1 ? "(" + a[0] + " IS NULL)" : null);
            sql = Function(sql, "convert", a =>
            {
                Match type = Regex.Match(a[0], @"^\s*n?varchar\s*(\(\s*(\d+)\s*\))?\s*$", RegexOptions.IgnoreCase);
                string style = a.Length == 3 ? a[2].Trim() : "";
                string format = style == "120" ? "%Y-%m-%d %H:%M:%S" : style == "111" ? "%Y/%m/%d" : null;
                return type.Success && format != null ? "substr(strftime('" + format + "'," + a[1] + "),1," + (type.Groups[2].Success ? type.Groups[2].Value : "30") + ")" : null;
            });
            for (Match top; (top = Regex.Match(sql, @"\b(select(\s+distinct)?)\s+top\s*\(?\s*(\d+)\s*\)?\s", RegexOptions.IgnoreCase)).Success;)
            {
                int start = top.Index + top.Length, end = Close(sql, start, null);
                while (end > start && (char.IsWhiteSpace(sql[end - 1]) || sql[end - 1] == ';')) end--;
                sql = sql.Substring(0, top.Index) + top.Groups[1].Value + " " + sql.Substring(start, end - start) + " LIMIT " + top.Groups[3].Value + sql.Substring(end);
            }
            return sql;
        }

        // Rewrites each call name(...) whose rewrite gives non-null, innermost last-first so nested calls come out right.
        private static string Function(string sql, string name, Func<string[], string> rewrite)
        {
            MatchCollection calls = Regex.Matches(sql, @"\b" + name + @"\s*\(", RegexOptions.IgnoreCase);
            for (int k = calls.Count - 1; k >= 0; k--)
            {
                int open = calls[k].Index + calls[k].Length;
                var commas = new List<int>();
                int close = Close(sql, open, commas);
                if (close == sql.Length) continue;
                var args = new List<string>();
                commas.Add(close);
                for (int i = 0, from = open; i < commas.Count; from = commas[i++] + 1)
                    args.Add(sql.Substring(from, commas[i] - from));
                string call = rewrite(args.ToArray());
                if (call != null) sql = sql.Substring(0, calls[k].Index) + call + sql.Substring(close + 1);
            }
            return sql;
        }

        // Index of the ')' that closes the group the text at i is in (or the end of the text), stepping over quoted text; top-level commas go to commas.
        private static int Close(string sql, int i, List<int> commas)
        {
            for (int depth = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'') i = sql.IndexOf('\'', i + 1) < 0 ? sql.Length - 1 : sql.IndexOf('\'', i + 1);
                else if (c == '(') depth++;
                else if (c == ')' && depth-- == 0) return i;
                else if (c == ',' && depth == 0) commas?.Add(i);
            }
            return sql.Length;
        }
    }

    /// <summary>The connection of the stand-ins: holds the SQLite connection that Open makes from the connection string.</summary>
    public class BridgeConnection : IDisposable
    {
        private readonly bool sqlClient;
        internal SqliteConnection Db;

        protected BridgeConnection(string connectionString, bool sqlClient)
        {
            ConnectionString = connectionString;
            this.sqlClient = sqlClient;
        }

        public string ConnectionString { get; set; }

        public void Open()
        {
            Db = Bridge.Open(ConnectionString, sqlClient);
        }

        public void Close()
        {
            Db?.Dispose();
            Db = null;
        }

        public void Dispose()
        {
            Close();
        }
    }

    /// <summary>The command of the stand-ins: translates its text and runs it on its connection's SQLite connection.</summary>
    public class BridgeCommand : IDisposable
    {
        private readonly SqliteCommand command = new SqliteCommand();

        protected BridgeCommand(string commandText, BridgeConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public string CommandText { get; set; }
        public int CommandTimeout { get; set; }
        public BridgeConnection Connection { get; set; }
        public SqliteParameterCollection Parameters => command.Parameters;

        /// <summary>OleDb binds its parameters by position (each "?" in turn), whatever their names.</summary>
        protected virtual bool Positional => false;

        protected SqliteDataReader Run()
        {
            Prepare();
            return command.ExecuteReader();
        }

        public int ExecuteNonQuery()
        {
            Prepare();
            return command.ExecuteNonQuery();
        }

        private void Prepare()
        {
            if (Connection?.Db == null)
                throw new InvalidOperationException("ExecuteReader requires an open and available Connection. The connection's current state is closed.");
            command.Connection = Connection.Db;
            Bridge.Attach(Connection.Db, CommandText);
            command.CommandText = Bridge.Translate(CommandText);
            if (Positional)
                foreach (SqliteParameter parameter in command.Parameters)
                    parameter.ParameterName = null;
        }

        public void Dispose()
        {
            command.Dispose();
        }
    }

    /// <summary>The data reader of the stand-ins: SQLite's reader under the driver's type name.</summary>
    public class BridgeReader : DbDataReader
    {
        private readonly DbDataReader reader;

        protected BridgeReader(DbDataReader reader)
        {
            this.reader = reader;
        }

        public override object this[int ordinal] => reader[ordinal];
        public override object this[string name] => reader[name];
        public override int Depth => reader.Depth;
        public override int FieldCount => reader.FieldCount;
        public override bool HasRows => reader.HasRows;
        public override bool IsClosed => reader.IsClosed;
        public override int RecordsAffected => reader.RecordsAffected;
        public override void Close() => reader.Close();
        public override DataTable GetSchemaTable() => reader.GetSchemaTable();
        public override bool NextResult() => reader.NextResult();
        public override bool Read() => reader.Read();
        public override bool GetBoolean(int ordinal) => reader.GetBoolean(ordinal);
        public override byte GetByte(int ordinal) => reader.GetByte(ordinal);
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        public override char GetChar(int ordinal) => reader.GetChar(ordinal);
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        public override string GetDataTypeName(int ordinal) => reader.GetDataTypeName(ordinal);
        public override DateTime GetDateTime(int ordinal) => reader.GetDateTime(ordinal);
        public override decimal GetDecimal(int ordinal) => reader.GetDecimal(ordinal);
        public override double GetDouble(int ordinal) => reader.GetDouble(ordinal);
        public override IEnumerator GetEnumerator() => reader.GetEnumerator();
        public override Type GetFieldType(int ordinal) => reader.GetFieldType(ordinal);
        public override float GetFloat(int ordinal) => reader.GetFloat(ordinal);
        public override Guid GetGuid(int ordinal) => reader.GetGuid(ordinal);
        public override short GetInt16(int ordinal) => reader.GetInt16(ordinal);
        public override int GetInt32(int ordinal) => reader.GetInt32(ordinal);
        public override long GetInt64(int ordinal) => reader.GetInt64(ordinal);
        public override string GetName(int ordinal) => reader.GetName(ordinal);
        public override int GetOrdinal(string name) => reader.GetOrdinal(name);
        public override string GetString(int ordinal) => reader.GetString(ordinal);
        public override object GetValue(int ordinal) => reader.GetValue(ordinal);
        public override int GetValues(object[] values) => reader.GetValues(values);
        public override bool IsDBNull(int ordinal) => reader.IsDBNull(ordinal);
    }
}
