// Stand-in for the ERP's web-API client (Kingdee.BOS.WebApi.Client), written from its callers in src/.
// The ERP server is not contacted: documents are kept in the SQLite file named by K3_ERP_STORE (default
// ./k3cloud-store.db), one table per FormId, a column per field key (nested keys as Key.SubKey), one row
// per entry line beside the header fields. Its own columns: Id, Number, FDocumentStatus, Operation, Model.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Kingdee.BOS.WebApi.Client
{
    public class ApiClient
    {
        protected readonly string ServerUrl;

        public ApiClient(string serverUrl)
        {
            ServerUrl = serverUrl;
        }

        /// <summary>LoginResultType 1 when the account and the user are given; the password is not checked.</summary>
        public string ValidateLogin(string acctId, string userName, string password, int lcid)
        {
            bool ok = !string.IsNullOrEmpty(acctId) && !string.IsNullOrEmpty(userName);
            return new JObject
            {
                { "LoginResultType", ok ? 1 : 0 },
                { "IsSuccess", ok },
                { "Message", ok ? "Logged in to account " + acctId + " as " + userName + " (stand-in of " + ServerUrl + ")" : "The account and the user name must not be empty." }
            }.ToString(Formatting.None);
        }
    }

    public class K3CloudApiClient : ApiClient
    {
        // A quoted literal (kept), a field key (quoted when it is a column) or a statement separator (refused).
        private static readonly Regex ConditionToken = new Regex(@"'(?:[^']|'')*'|[^\W\d]\w*(?:\.\w+)*|;");

        public K3CloudApiClient(string serverUrl) : base(serverUrl)
        {
        }

        public string Save(string formId, string data) { return SaveModel(formId, data, false); }
        // The group callers send the record itself, with no Model around it.
        public string GroupSave(string formId, string data) { return SaveModel(formId, data, true); }
        public string Submit(string formId, string data) { return Mark(formId, data, "FDocumentStatus", "B"); }
        public string Audit(string formId, string data) { return Mark(formId, data, "FDocumentStatus", "C"); }
        public string ExcuteOperation(string formId, string opNumber, string data) { return Mark(formId, data, "Operation", opNumber); }

        /// <summary>The stored model of the document named by Id or Number, with its Id.</summary>
        public string View(string formId, string data)
        {
            JObject args;
            try { args = Parse(data) as JObject; }
            catch (JsonException ex) { return Failed(null, "The request is not JSON: " + ex.Message); }
            var keys = new List<KeyValuePair<string, string>>();
            if (args != null) Named(args, keys);
            if (keys.Count == 0) return Failed(null, "The request names no Id or Number.");
            using (var conn = Open())
            {
                if (Columns(conn, formId).Count > 0)
                {
                    using (var cmd = new SqliteCommand("SELECT Id, Model FROM " + Quote(formId) + " WHERE " + keys[0].Key + " = @k LIMIT 1", conn))
                    {
                        cmd.Parameters.Add(new SqliteParameter("@k", keys[0].Value));
                        using (var rd = cmd.ExecuteReader())
                        {
                            if (rd.Read())
                            {
                                var model = (JObject)Parse(rd.GetString(1));
                                model["Id"] = rd.GetInt64(0);
                                return new JObject { { "Result", new JObject { { "ResponseStatus", new JObject { { "IsSuccess", true } } }, { "Result", model } } } }.ToString(Formatting.None);
                            }
                        }
                    }
                }
            }
            return Failed(null, "No " + formId + " document has " + keys[0].Key + " " + keys[0].Value + ".");
        }

        /// <summary>The stored rows matching FilterString, one list per row in FieldKeys order, values as text (callers cast them
        /// with (string) or Convert them); empty for anything else.</summary>
        public List<List<object>> ExecuteBillQuery(string data)
        {
            var rows = new List<List<object>>();
            try
            {
                var query = Parse(data) as JObject;
                if (query == null) return rows;
                string formId = (string)query["FormId"] ?? "";
                string[] keys = ((string)query["FieldKeys"] ?? "").Split(',').Select(k => k.Trim()).ToArray();
                using (var conn = Open())
                {
                    var cols = Columns(conn, formId);
                    if (keys.Any(k => !cols.Contains(k))) return rows;
                    string filter = Condition((string)query["FilterString"], cols);
                    string order = Condition((string)query["OrderString"], cols);
                    if (filter == null || order == null) return rows;
                    string sql = "SELECT " + string.Join(", ", keys.Select(Quote)) + " FROM " + Quote(formId);
                    if (filter.Trim() != "") sql += " WHERE (" + filter + ")";
                    sql += " ORDER BY " + (order.Trim() != "" ? order + ", " : "") + "rowid";
                    int top = query.Value<int?>("TopRowCount") ?? 0, start = query.Value<int?>("StartRow") ?? 0, limit = query.Value<int?>("Limit") ?? 0;
                    sql += " LIMIT " + (limit > 0 ? limit : top > 0 ? top : -1) + " OFFSET " + Math.Max(start, 0);
                    using (var cmd = new SqliteCommand(sql, conn))
                    using (var rd = cmd.ExecuteReader())
                    {
                        while (rd.Read())
                        {
                            var row = new List<object>();
                            for (int i = 0; i < rd.FieldCount; i++) row.Add(rd.IsDBNull(i) ? null : Convert.ToString(rd.GetValue(i), CultureInfo.InvariantCulture));
                            rows.Add(row);
                        }
                    }
                }
            }
            catch (Exception)
            {
                rows.Clear();
            }
            return rows;
        }

        /// <summary>The stand-in keeps no passports, so this login always fails.</summary>
        public string LoginBySimplePassport(string passport, int lcid)
        {
            return new JObject { { "LoginResultType", 0 }, { "IsSuccess", false }, { "Message", "Passport login is not available in this stand-in." } }.ToString(Formatting.None);
        }

        private string SaveModel(string formId, string data, bool flat)
        {
            JObject body;
            try { body = Parse(data) as JObject; }
            catch (JsonException ex) { return Failed("Model", "The request is not JSON: " + ex.Message); }
            var model = body == null ? null : body["Model"] as JObject ?? (flat ? body : null);
            if (model == null) return Failed("Model", "The request has no Model object.");
            var header = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            var entries = new List<JArray>();
            Flatten(model, "", header, entries);
            using (var conn = Open())
            using (var tx = conn.BeginTransaction())
            {
                Execute(conn, "CREATE TABLE IF NOT EXISTS " + Quote(formId) + " (Id INTEGER, Number TEXT, FDocumentStatus TEXT, Operation TEXT, Model TEXT)", null);
                long id;
                using (var cmd = new SqliteCommand("SELECT ifnull(max(Id), 0) + 1 FROM " + Quote(formId), conn)) id = Convert.ToInt64(cmd.ExecuteScalar());
                object given;
                string number = header.TryGetValue("FBillNo", out given) && Convert.ToString(given) != "" ? Convert.ToString(given)
                    : header.TryGetValue("FNumber", out given) && Convert.ToString(given) != "" ? Convert.ToString(given)
                    : formId + id.ToString("000000");
                header["Id"] = id;
                header["Number"] = number;
                if (!header.ContainsKey("FDocumentStatus")) header["FDocumentStatus"] = "A";
                header["Model"] = model.ToString(Formatting.None);
                var rows = new List<Dictionary<string, object>>();
                foreach (var entry in entries)
                {
                    foreach (JObject line in entry)
                    {
                        var row = new Dictionary<string, object>(header, StringComparer.OrdinalIgnoreCase);
                        Flatten(line, "", row, null);
                        rows.Add(row);
                    }
                }
                if (rows.Count == 0) rows.Add(header);
                var cols = Columns(conn, formId);
                foreach (var row in rows)
                {
                    foreach (string key in row.Keys.Where(k => !cols.Contains(k)).ToList())
                    {
                        Execute(conn, "ALTER TABLE " + Quote(formId) + " ADD COLUMN " + Quote(key), null);
                        cols.Add(key);
                    }
                    var names = row.Keys.ToList();
                    Execute(conn, "INSERT INTO " + Quote(formId) + " (" + string.Join(", ", names.Select(Quote)) + ") VALUES (" + string.Join(", ", names.Select((k, i) => "@p" + i)) + ")", names.Select(k => row[k]).ToArray());
                }
                tx.Commit();
                var returned = new JObject();
                var fields = body["NeedReturnFields"] as JArray;
                if (fields != null)
                {
                    foreach (var field in fields.OfType<JValue>())
                    {
                        string key = Convert.ToString(field.Value, CultureInfo.InvariantCulture);
                        returned[key] = new JValue(header.TryGetValue(key, out given) ? given : null);
                    }
                }
                var saved = new JArray(new JObject { { "Id", id }, { "Number", number }, { "DIndex", 0 } });
                var status = new JObject { { "IsSuccess", true }, { "Errors", new JArray() }, { "SuccessEntitys", saved } };
                // Callers read SuccessEntitys both under ResponseStatus and beside it.
                return new JObject { { "Result", new JObject { { "ResponseStatus", status }, { "Id", id }, { "Number", number }, { "SuccessEntitys", saved.DeepClone() }, { "NeedReturnData", new JArray(returned) } } } }.ToString(Formatting.None);
            }
        }

        /// <summary>Sets column to value on every document the request names by Id or Number.</summary>
        private string Mark(string formId, string data, string column, string value)
        {
            JToken args;
            try { args = Parse(data); }
            catch (JsonException ex) { return Failed(null, "The request is not JSON: " + ex.Message); }
            var keys = new List<KeyValuePair<string, string>>();
            Named(args, keys);
            if (keys.Count == 0) return Failed(null, "The request names no document.");
            var done = new JArray();
            var errors = new JArray();
            using (var conn = Open())
            {
                var cols = Columns(conn, formId);
                for (int i = 0; i < keys.Count; i++)
                {
                    object id = null, number = null;
                    if (cols.Count > 0)
                    {
                        using (var cmd = new SqliteCommand("SELECT Id, Number FROM " + Quote(formId) + " WHERE " + keys[i].Key + " = @k LIMIT 1", conn))
                        {
                            cmd.Parameters.Add(new SqliteParameter("@k", keys[i].Value));
                            using (var rd = cmd.ExecuteReader())
                            {
                                if (rd.Read()) { id = rd.GetValue(0); number = rd.GetValue(1); }
                            }
                        }
                    }
                    if (id == null)
                    {
                        errors.Add(new JObject { { "FieldName", null }, { "Message", "No " + formId + " document has " + keys[i].Key + " " + keys[i].Value + "." }, { "DIndex", i } });
                        continue;
                    }
                    Execute(conn, "UPDATE " + Quote(formId) + " SET " + Quote(column) + " = @p0 WHERE Id = @p1", new[] { value, id });
                    done.Add(new JObject { { "Id", new JValue(id) }, { "Number", new JValue(number) }, { "DIndex", i } });
                }
            }
            var status = new JObject { { "IsSuccess", errors.Count == 0 }, { "Errors", errors }, { "SuccessEntitys", done } };
            return new JObject { { "Result", new JObject { { "ResponseStatus", status } } } }.ToString(Formatting.None);
        }

        private static string Failed(string fieldName, string message)
        {
            var errors = new JArray(new JObject { { "FieldName", fieldName }, { "Message", message }, { "DIndex", 0 } });
            var status = new JObject { { "IsSuccess", false }, { "Errors", errors }, { "SuccessEntitys", new JArray() } };
            return new JObject { { "Result", new JObject { { "ResponseStatus", status } } } }.ToString(Formatting.None);
        }

        /// <summary>The documents named in any of the shapes callers send: {"Numbers":[..]}, {"Ids":"1,2"}, {"Id":..}, {"Number":..}, ["no", ..], [{"Id":..}], "no".</summary>
        private static void Named(JToken args, List<KeyValuePair<string, string>> keys)
        {
            if (args is JArray)
            {
                foreach (var item in args) Named(item is JObject ? item : new JObject { { "Number", item } }, keys);
            }
            else if (args is JObject)
            {
                foreach (var p in ((JObject)args).Properties())
                {
                    string name = p.Name.ToUpperInvariant();
                    if (name == "IDS" || name == "ID") AddNamed(keys, "Id", p.Value);
                    if (name == "NUMBERS" || name == "NUMBER") AddNamed(keys, "Number", p.Value);
                }
            }
            else if (args is JValue)
            {
                AddNamed(keys, "Number", args);
            }
        }

        private static void AddNamed(List<KeyValuePair<string, string>> keys, string key, JToken value)
        {
            if (value is JArray)
            {
                foreach (var item in value) AddNamed(keys, key, item);
                return;
            }
            var v = value as JValue;
            if (v == null || v.Value == null) return;
            string text = Convert.ToString(v.Value, CultureInfo.InvariantCulture);
            foreach (string part in key == "Id" ? text.Split(',') : new[] { text })
            {
                if (part.Trim() != "") keys.Add(new KeyValuePair<string, string>(key, part.Trim()));
            }
        }

        /// <summary>Nested objects become Key.SubKey columns; arrays of objects are entries (when collected), other arrays JSON text.</summary>
        private static void Flatten(JObject obj, string prefix, Dictionary<string, object> row, List<JArray> entries)
        {
            foreach (var p in obj.Properties())
            {
                string key = prefix + p.Name;
                if (p.Value is JObject) Flatten((JObject)p.Value, key + ".", row, entries);
                else if (entries != null && p.Value is JArray && p.Value.Any() && p.Value.All(t => t is JObject)) entries.Add((JArray)p.Value);
                else if (p.Value is JValue) row[key] = ((JValue)p.Value).Value;
                else row[key] = p.Value.ToString(Formatting.None);
            }
        }

        /// <summary>The caller's condition text with its field keys quoted as columns; null when it holds more than one statement.</summary>
        private static string Condition(string text, HashSet<string> cols)
        {
            bool statements = false;
            string mapped = ConditionToken.Replace(text ?? "", m =>
            {
                if (m.Value == ";") statements = true;
                return m.Value[0] != '\'' && cols.Contains(m.Value) ? Quote(m.Value) : m.Value;
            });
            return statements ? null : mapped;
        }

        private static JToken Parse(string text)
        {
            using (var reader = new JsonTextReader(new StringReader(text ?? "")) { DateParseHandling = DateParseHandling.None })
            {
                return JToken.ReadFrom(reader);
            }
        }

        private static SqliteConnection Open()
        {
            string path = Environment.GetEnvironmentVariable("K3_ERP_STORE");
            if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "k3cloud-store.db");
            var conn = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path }.ToString());
            conn.Open();
            return conn;
        }

        /// <summary>The table's columns (none when the form has no table).</summary>
        private static HashSet<string> Columns(SqliteConnection conn, string table)
        {
            var cols = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using (var cmd = new SqliteCommand("PRAGMA table_info(" + Quote(table ?? "") + ")", conn))
            using (var rd = cmd.ExecuteReader())
            {
                while (rd.Read()) cols.Add(rd.GetString(1));
            }
            return cols;
        }

        private static void Execute(SqliteConnection conn, string sql, object[] values)
        {
            using (var cmd = new SqliteCommand(sql, conn))
            {
                for (int i = 0; values != null && i < values.Length; i++) cmd.Parameters.Add(new SqliteParameter("@p" + i, values[i] ?? DBNull.Value));
                cmd.ExecuteNonQuery();
            }
        }

        private static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }
    }
}
