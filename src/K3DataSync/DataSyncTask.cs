/*
 * Runs an import in three phases and reports progress and problems on MainForm, which must be set
 * before RunSync is called. In the first phase, a query's result columns are matched by name
 * against a fixed list of required columns, and the run stops if any are missing. In the second
 * phase, when SessionState.IsApproved is set, five queries are run and each row is checked through
 * ErpGateway. In the third phase, each row of a final query is handed to SaveBill, which builds
 * one JSON document from that bill's rows and saves, submits and audits it through
 * K3CloudApiClient. All SQL goes through OleDb, using SessionState.ServerVersion as the connection
 * string and SessionState.ClientVersion spliced into each query text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using App.IntSettings;
using App.Records;
using ApiModel;
using K3Cloud.Integration;
using Kingdee.BOS.WebApi.Client;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace K3DataSync {
    internal sealed class DataSyncTask {
        /// <summary>
        /// Target for all UI output; it is dereferenced throughout RunSync, ShowCheckError and
        /// SaveBill with no null check.
        /// </summary>
        public K3Cloud数据接口.MainForm MainForm;

        /// <summary>
        /// Keys passed to Str to get the required column names. Position matters: entry i is paired
        /// with entry i of MissingColumnMessageKeys, and both arrays hold 18 entries.
        /// </summary>
        private static readonly int[] RequiredColumnKeys = {
            -643147530 ^ -643156370,
            -1804364295 ^ -1804338343,
            unchecked(-666112423 - -1298223318) ^ 632115591,
            ~971459849 ^ -971449274,
            unchecked(922480922 - -296287536) ^ 1218758466,
            -1136617759 ^ -1136592805,
            420268606 << 5 ^ 563685634,
            -936252426 ^ -936278726,
            -459297281 ^ -459291863,
            unchecked(2006814897 - -619221261) ^ -1668890656,
            -1770644296 ^ -1770642962,
            245029868 ^ 245019914,
            1050486580 ^ 1050495430,
            222785620 ^ 222779684,
            -908130927 ^ -908126551,
            564799343 ^ 564808081,
            2131130859 << 2 ^ -65453228,
            -908130927 ^ -908126511
        };

        /// <summary>
        /// Keys for the texts appended to Txterr when the required column at the same position is
        /// absent. For example, if column 3 is not found, the text for key 3 here is reported.
        /// </summary>
        private static readonly int[] MissingColumnMessageKeys = {
            1506986634 ^ 1506977172,
            -643147530 ^ -643156048,
            1295153676 ^ 1295127906,
            -1066751833 ^ -1066744015,
            1612404971 ^ 1612411263,
            1314915865 ^ 1314941401,
            -758617702 ^ -758643086,
            unchecked(-1386725872 + -1758807913) ^ 1149404853,
            1922514242 ^ 1922518398,
            -982309192 ^ -982271968,
            -15295715 ^ -15292813,
            1822474088 ^ 219201099 ^ 1638953391,
            245029868 ^ 245017428,
            -1804364295 ^ -1804353787,
            -1576200930 >> 6 ^ -24633076,
            463176879 ^ 463205451,
            -1458983880 ^ -1983958851 ^ 548813185,
            -983556502 ^ -1990073587 ^ 1275193575
        };

        /// <summary>
        /// Maps each required column name to its position in RequiredColumnKeys. It is static and
        /// built lazily on the first named column RunSync sees, then reused by every later run and
        /// instance. Dictionary.Add throws if two keys yield the same text, so the names must be
        /// distinct.
        /// </summary>
        private static Dictionary<string, int> requiredColumns;

        /// <summary>
        /// Every literal text in this class, including SQL fragments, column names, JSON property
        /// names and UI messages, comes from this lookup by integer key.
        /// </summary>
        private static string Str(int key) {
            return Resources.StringDecoder.urBtFrITOD(key);
        }

        /// <summary>
        /// Doubles each single quote so the value can be placed inside a quoted SQL literal. For
        /// example, O'Neil becomes O''Neil. A null input stays null, which string.Concat then
        /// treats as empty.
        /// </summary>
        private static string SqlText(string value) {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Each phase returns early on failure, and control reaches the import loop only after the
        /// column check and, when enabled, the approval checks have passed.
        /// </summary>
        public void RunSync() {
            int total = 0;
            double seconds = 0d;
            DateTime startTime;
            bool ok;
            bool[] found = new bool[RequiredColumnKeys.Length];
            // Refuses to start when SessionState reports more than 10 rows and flag 7 of
            // ValidFlags is not set. For example, RowCount 11 with the flag clear shows the
            // warning and returns before any UI reset or database work.
            if (SessionState.RowCount > 10 && !SessionState.ValidFlags[7]) {
                MessageBox.Show(Str(0), Str(unchecked(1057489755 - -204641045) ^ 1262130772), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // Start time for the elapsed figure shown in StatusLabel at the end of the run.
            startTime = DateTime.Now;
            MainForm.Lb.Visible = true;
            MainForm.Lb.Text = Str(-718374578 ^ -718374558);
            // Both text boxes are cleared and then seeded with header texts, so output from a
            // previous run is discarded.
            MainForm.Txterr.Text = "";
            MainForm.txtlog.Text = "";
            MainForm.Txterr.Text = string.Concat(MainForm.Txterr.Text, Str(-976626665 ^ -976652043));
            MainForm.Txterr.Text = string.Concat(MainForm.Txterr.Text, Str(unchecked(1057489755 - -204641045) ^ 1262130728));
            MainForm.Txterr.Refresh();
            MainForm.txtlog.Text = string.Concat(MainForm.txtlog.Text, Str(-15295715 ^ -15319041));
            MainForm.txtlog.Text = string.Concat(MainForm.txtlog.Text, Str(~-2086189176 ^ 2086189103));
            MainForm.txtlog.Refresh();
            ok = true;
            MainForm.Lb.Refresh();
            MainForm.Refresh();

            string sql;
            OleDbCommand command;
            OleDbDataReader reader;
            DataTable table;

            // Phase one: the query is used only for its column schema. Its rows are loaded into a
            // DataTable but never inspected.
            using (OleDbConnection connection = new OleDbConnection(SessionState.ServerVersion)) {
                connection.Open();
                sql = Str(-958320926 ^ -958324594);
                sql = string.Concat(sql, Str(1411227564 ^ 1411223848), SessionState.ClientVersion, Str(1822474088 ^ 219201099 ^ 1638928309));
                command = new OleDbCommand(sql, connection);
                // A CommandTimeout of zero makes OleDb wait without limit for this query.
                command.CommandTimeout = 0;
                reader = command.ExecuteReader();
                table = new DataTable();
                table.Load(reader);
                // Marks each returned column whose name is in the required set. Columns not in the
                // set are ignored, and a column that appears twice just sets the same flag again.
                for (int i = 0; i < table.Columns.Count; i++) {
                    string columnName = table.Columns[i].ColumnName;
                    if (columnName == null) {
                        continue;
                    }
                    // Building the map here, rather than before the loop, means a result with no
                    // named columns never builds it. In that case every flag stays false and every
                    // missing-column text is reported.
                    if (requiredColumns == null) {
                        Dictionary<string, int> map = new Dictionary<string, int>(RequiredColumnKeys.Length);
                        for (int k = 0; k < RequiredColumnKeys.Length; k++) {
                            map.Add(Str(RequiredColumnKeys[k]), k);
                        }
                        requiredColumns = map;
                    }
                    int index;
                    if (requiredColumns.TryGetValue(columnName, out index)) {
                        found[index] = true;
                    }
                }
                // Reports every missing column, not only the first, and keeps going so the user
                // sees the full list before the run stops.
                for (int i = 0; i < found.Length; i++) {
                    if (!found[i]) {
                        MainForm.Txterr.Text = string.Concat(MainForm.Txterr.Text, Str(MissingColumnMessageKeys[i]));
                        ok = false;
                    }
                }
                table.Dispose();
                reader.Close();
            }

            // Any missing column ends the run here with a message box. The label is cleared and
            // the window switches to tab 2, the same tab ShowCheckError selects.
            if (!ok) {
                Interaction.MsgBox(Str(-459297281 ^ -459300107), MsgBoxStyle.OkOnly, Str(~971459849 ^ -971459886));
                MainForm.Lb.Text = "";
                MainForm.Lb.Refresh();
                MainForm.MainTabControl.SelectedIndex = 2;
                MainForm.Refresh();
                return;
            }

            // Phase two, run only when IsApproved is set. Five checks run back to back on one
            // connection. Each failure sets ok to false but does not stop the checks, so all
            // failures are collected before the run is aborted at the end.
            if (SessionState.IsApproved) {
                ok = true;
                using (OleDbConnection connection = new OleDbConnection(SessionState.ServerVersion)) {
                    connection.Open();

                    // Each check query is three pieces: a fixed text, a fixed prefix, then
                    // SessionState.ClientVersion and a fixed suffix.
                    sql = Str(-1644715538 ^ -1644755746);
                    sql = string.Concat(sql, Str(437428798 ^ 437431650), SessionState.ClientVersion, Str(unchecked(1642778868 - -1699258887) ^ -952895015));
                    command = new OleDbCommand(sql, connection);
                    reader = command.ExecuteReader();
                    MainForm.Lb.Text = Str(-1482642865 ^ -1482672671);
                    MainForm.Lb.Refresh();
                    // Application.DoEvents lets the window repaint and handle input between
                    // ErpGateway calls, which run on the UI thread.
                    while (reader.Read()) {
                        Application.DoEvents();
                        // A row passes when TryLoadBill2 returns true for the two column values
                        // read from it. The fourth argument differs between the checks:
                        // TimeoutSeconds here, 1, aurp2kQuyg and PollIntervalMs in the later ones.
                        bool exists = ErpGateway.TryLoadBill2(Str(990159936 >> 6 ^ 15478883), Convert.ToString(reader[Str(~-1186437358 ^ 1186399923)]), Convert.ToString(reader[Str(-1410744610 ^ -735728021 ^ 2144121933)]), IntSettings2.TimeoutSeconds);
                        if (!exists) {
                            ok = false;
                            ShowCheckError(string.Concat(Str(unchecked(47627905 + -1307333367) ^ -1259706774), Convert.ToString(reader[Str(unchecked(1877634282 - -681587196) ^ -1735786312)]), Str(1508635977 ^ 1508600459)));
                        }
                    }
                    // The reader must be closed before the same command runs again. An OleDb
                    // connection allows only one open data reader at a time.
                    reader.Close();

                    sql = Str(-9192908 >> 6 ^ -169084);
                    sql = string.Concat(sql, Str(~971459849 ^ -971457110), SessionState.ClientVersion, Str(1340944928 ^ 1340979458));
                    // The command object is reused with new text instead of being recreated for
                    // each check.
                    command.CommandText = sql;
                    reader = command.ExecuteReader();
                    MainForm.Lb.Text = Str(420268606 << 5 ^ 563695798);
                    MainForm.Lb.Refresh();
                    while (reader.Read()) {
                        Application.DoEvents();
                        // Second check, same pattern as the first. The error line is built from
                        // one column value followed by a fixed text.
                        bool exists = ErpGateway.TryLoadBill2(Str(1651179206 ^ 1651173696), Convert.ToString(reader[Str(unchecked(1642778868 - -1699258887) ^ -952951803)]), Convert.ToString(reader[Str(463176879 ^ 463151191)]), 1);
                        if (!exists) {
                            ok = false;
                            ShowCheckError(string.Concat(Convert.ToString(reader[Str(-1223389719 ^ -1223367913)]), Str(unchecked(629256133 + -1749863140) ^ -1120627175)));
                        }
                    }
                    reader.Close();

                    // Third check. Unlike the others, it tests a returned string instead of a
                    // bool.
                    sql = Str(unchecked(399096865 + -990121865) ^ -591066820);
                    sql = string.Concat(sql, Str(1261092703 ^ -1175760163 ^ -222174498), SessionState.ClientVersion, Str(-1770644296 ^ -1770623014));
                    command.CommandText = sql;
                    reader = command.ExecuteReader();
                    MainForm.Lb.Text = Str(1506986634 ^ 1506982144);
                    MainForm.Lb.Refresh();
                    while (reader.Read()) {
                        Application.DoEvents();
                        // QueryFirstValue receives two column values and a fixed text. An
                        // empty-string result counts as not found.
                        string value = ErpGateway.QueryFirstValue(Convert.ToString(reader[Str(-599119846 ^ -148132951 ^ 727837955)]), Str(unchecked(1642778868 - -1699258887) ^ -952958617), Convert.ToString(reader[Str(-936252426 ^ -936292594)]));
                        if (value == "") {
                            ok = false;
                            ShowCheckError(string.Concat(Str(378943817 ^ 378942633), Convert.ToString(reader[Str(1269474787 ^ 1269484371)]), Str(-1549443950 ^ -1549455564)));
                        }
                    }
                    reader.Close();

                    // Fourth check, using aurp2kQuyg as the last argument to TryLoadBill2.
                    sql = Str(unchecked(550157192 - 516962601) ^ 33171331);
                    sql = string.Concat(sql, Str(unchecked(1642778868 - -1699258887) ^ -952926809), SessionState.ClientVersion, Str(-1487481694 ^ -1487494992));
                    command.CommandText = sql;
                    reader = command.ExecuteReader();
                    MainForm.Lb.Text = Str(unchecked(1642778868 - -1699258887) ^ -952931629);
                    MainForm.Lb.Refresh();
                    while (reader.Read()) {
                        Application.DoEvents();
                        bool exists = ErpGateway.TryLoadBill2(Str(1050486580 ^ 1050492684), Convert.ToString(reader[Str(unchecked(-2094072618 - 505633302) ^ 1695260566)]), Convert.ToString(reader[Str(936446317 << 2 ^ -549158580)]), IntSettings2.aurp2kQuyg);
                        if (!exists) {
                            ok = false;
                            ShowCheckError(string.Concat(Str(1824279551 ^ 1824278047), Convert.ToString(reader[Str(unchecked(629256133 + -1749863140) ^ -1120609865)]), Str(1456900792 ^ 1456902900)));
                        }
                    }
                    reader.Close();

                    // Fifth check, using PollIntervalMs as the last argument.
                    sql = Str(-1549443950 ^ -1549403516);
                    sql = string.Concat(sql, Str(463176879 ^ 463178739), SessionState.ClientVersion, Str(1604961519 ^ 1604956309));
                    command.CommandText = sql;
                    reader = command.ExecuteReader();
                    MainForm.Lb.Text = Str(-1591876197 ^ -1591897795);
                    MainForm.Lb.Refresh();
                    while (reader.Read()) {
                        Application.DoEvents();
                        bool exists = ErpGateway.TryLoadBill2(Str(-1076029917 ^ -1076035581), Convert.ToString(reader[Str(-58953222 ^ 1222188845 ^ -1264236577)]), Convert.ToString(reader[Str(1050486580 ^ 1050510284)]), IntSettings2.PollIntervalMs);
                        if (!exists) {
                            ok = false;
                            ShowCheckError(string.Concat(Str(unchecked(-678514653 - -1189823497) ^ 511310284), Convert.ToString(reader[Str(539804118 ^ 539814110)]), Str(unchecked(780298172 - -225344164) ^ 1005622998)));
                        }
                    }
                    reader.Close();

                    // After all five checks, any failure ends the run with a summary line in
                    // Txterr and a message box, and the window switches to tab 2.
                    if (!ok) {
                        MainForm.Lb.Text = "";
                        MainForm.Txterr.Text = string.Concat(MainForm.Txterr.Text, Str(unchecked(-1386725872 + -1758807913) ^ 1149434231));
                        MainForm.Txterr.Refresh();
                        Interaction.MsgBox(Str(1340944928 ^ 1340947934), MsgBoxStyle.OkOnly, Str(unchecked(-678514653 - -1189823497) ^ 511308808));
                        MainForm.MainTabControl.SelectedIndex = 2;
                        return;
                    }
                    command.Dispose();
                }
            }

            // Phase three: resets the abort list, which SaveBill appends failed bill numbers to,
            // and shows tab 1 for the import log.
            MainForm.TxtAbort.Text = Str(-1014904730 ^ -1014908670);
            MainForm.MainTabControl.SelectedIndex = 1;
            using (OleDbConnection connection = new OleDbConnection(SessionState.ServerVersion)) {
                connection.Open();
                // The import query is assembled from five fixed pieces around
                // SessionState.ClientVersion.
                sql = string.Concat(Str(~1518635174 ^ -1518612215), SessionState.ClientVersion, Str(unchecked(550157192 - 516962601) ^ 33200049));
                sql += Str(-1482642865 ^ -1482629347);
                sql += Str(unchecked(1642778868 - -1699258887) ^ -952957055);
                sql += Str(-2018711621 ^ -145001115 ^ 1895249018);
                command = new OleDbCommand(sql, connection);
                // The query is executed twice. This first execution only counts the rows so the
                // progress bar gets a maximum; the second, below, supplies the rows to import.
                reader = command.ExecuteReader();
                table = new DataTable();
                table.Load(reader);
                total = table.Rows.Count;
                table.Dispose();
                // If the data changes between the two executions, row can pass total. For example,
                // with total 3 and a fourth row returned now, the progress value would exceed its
                // maximum.
                reader = command.ExecuteReader();
                // With zero rows the progress bar keeps its previous maximum and stays hidden, and
                // the read loop below does not run.
                if (total > 0) {
                    MainForm.ProgressIndicator.Maximum = total;
                    MainForm.ProgressIndicator.Visible = true;
                    MainForm.Lb.Visible = true;
                }
                SessionState.IsDirty = false;
                // One-based counter for the label and the progress value. For example, the second
                // of five rows shows 2 and 5 and sets Value to 2.
                int row = 1;
                while (reader.Read()) {
                    MainForm.Lb.Text = string.Concat(Str(300211582 >> 5 ^ 9381719), Convert.ToString(row), Str(-1482642865 ^ -1482629205), Convert.ToString(total), Str(1651179206 ^ 1651149616));
                    MainForm.Lb.Refresh();
                    MainForm.ProgressIndicator.Value = row;
                    MainForm.ProgressIndicator.Refresh();
                    // The four column values are passed in SaveBill's parameter order:
                    // organization, reference, bill number, lookup key. A false result appends a
                    // line to Txterr naming one column of the row and moves on to the next row, so
                    // one failed bill does not stop the import.
                    if (!SaveBill(Convert.ToString(reader[Str(751647727 ^ 751673111)]), Convert.ToString(reader[Str(unchecked(922480922 - -296287536) ^ 1218740434)]), Convert.ToString(reader[Str(-570659787 ^ -570686827)]), Convert.ToString(reader[Str(751647727 ^ 751654161)]))) {
                        Application.DoEvents();
                        MainForm.Txterr.Text = string.Concat(MainForm.Txterr.Text, Str(-1375058067 ^ -1375057267), Convert.ToString(reader[Str(1822474088 ^ 219201099 ^ 1638952835)]), Str(1604961519 ^ 1604936225));
                        MainForm.Txterr.Refresh();
                    }
                    MainForm.Refresh();
                    row++;
                }
                // DateDiff returns a whole count of the named interval. It is divided by 60 before
                // formatting, so a difference of 150 is shown as 2.5 under the given format.
                seconds = DateAndTime.DateDiff(Str(-891464673 ^ -891463123), startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                MainForm.StatusLabel.Text = string.Concat(Str(unchecked(-27575765 + -8800791) ^ -36372948), Strings.Format(seconds / 60d, Str(1164412270 ^ 1164413740)), Str(-1487481694 ^ -1487480072));
                MainForm.ProgressIndicator.Visible = false;
                MainForm.Lb.Text = Str(446273902 ^ 446295882);
                reader.Close();
            }
            // Recomputed after the connection is closed, so this value overwrites the one written
            // inside the block just above.
            seconds = DateAndTime.DateDiff(Str(-1944616155 ^ -1944613609), startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
            MainForm.StatusLabel.Text = string.Concat(Str(672908641 ^ 672910169), Strings.Format(seconds / 60d, Str(539804118 ^ 539807636)), Str(672908641 ^ 672910139));
            MainForm.Lb.Refresh();
        }

        /// <summary>
        /// Appends a check failure to Txterr and brings it into view. It switches to tab 2, moves
        /// the caret to the end and scrolls there so the newest line is visible, then pumps
        /// messages so the text paints during long check loops.
        /// </summary>
        private void ShowCheckError(string text) {
            MainForm.Txterr.Text = string.Concat(MainForm.Txterr.Text, text);
            MainForm.Txterr.Refresh();
            MainForm.MainTabControl.SelectedIndex = 2;
            MainForm.Txterr.Focus();
            MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
            MainForm.Txterr.ScrollToCaret();
            Application.DoEvents();
        }

        /// <summary>
        /// Copies columns whose names start with one of two 2-character prefixes into a JSON object
        /// under the name minus the prefix. A plain match becomes a string value; an object match
        /// becomes a nested object with the value under objectKey. For example, with plainPrefix
        /// "P_", column P_Note holding x adds "Note": "x".
        /// </summary>
        private static void AddPrefixedFields(OleDbDataReader reader, JObject target, string plainPrefix, string objectPrefix, string objectKey) {
            for (int i = 0; i < reader.FieldCount; i++) {
                string name = reader.GetName(i);
                // Substring(0, 2) throws for a column name shorter than two characters. Every
                // column in the reader must therefore have at least two characters, including
                // those matching neither prefix.
                if (name.Substring(0, 2) == plainPrefix) {
                    target.Add(name.Substring(2, name.Length - 2), Convert.ToString(reader[name]));
                }
                // Both prefix tests run for every column. JObject.Add throws if the stripped name
                // already exists in target, so a stripped name may not repeat a property already
                // added.
                if (name.Substring(0, 2) == objectPrefix) {
                    JObject value = new JObject();
                    value[objectKey] = Convert.ToString(reader[name]);
                    target.Add(name.Substring(2, name.Length - 2), value);
                }
            }
        }

        /// <summary>
        /// Builds one save request from all staging rows of a single bill, saves it through the web
        /// API, then submits and audits it. Returns true only when the save, submit and audit report
        /// success.
        /// </summary>
        private bool SaveBill(string organization, string reference, string billNo, string lookupKey) {
            TextBox log = MainForm.txtlog;
            // Writes a timestamped start line for this bill to the import log before any database
            // or web call.
            log.Text = string.Concat(log.Text, Convert.ToString(DateTime.Now), Str(420268606 << 5 ^ 563699312), billNo, Str(~-1186437358 ^ 1186437859));
            using (OleDbConnection connection = new OleDbConnection(SessionState.ServerVersion)) {
                connection.Open();
                // Selects the rows of one bill, filtered by reference, organization and bill
                // number. These three values are escaped with SqlText, while lookupKey is not part
                // of this query.
                string sql = Str(-1944616155 ^ -1944610077);
                sql = sql + Str(~1518635174 ^ -1518637433) + SessionState.ClientVersion + Str(149741408 ^ 149735056);
                sql = string.Concat(sql, Str(unchecked(-678514653 - -1189823497) ^ 511267542), SqlText(reference), Str(unchecked(-666112423 - -1298223318) ^ 632133689), SqlText(organization), Str(unchecked(550157192 - 516962601) ^ 33223687), SqlText(billNo), Str(1787225619 ^ 1787210855));
                sql += Str(551428635 ^ 551452791);
                OleDbCommand command = new OleDbCommand(sql, connection);
                OleDbDataReader reader = command.ExecuteReader();

                // A new client is created and logged in for each bill. ValidateLogin's JSON reply
                // must carry the value 1 in the tested property, otherwise the bill fails with no
                // message in Txterr or the abort list.
                K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
                string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
                int loginType = JObject.Parse(loginResult)[Str(1164412270 ^ 1164412792)].Value<int>();
                if (loginType != 1) {
                    return false;
                }

                // This form id is used for the save, the submit and the audit.
                string formId = Str(463176879 ^ 463152025);
                JArray emptyList = new JArray();
                JArray fieldList = new JArray();
                JObject fieldItem = new JObject();
                fieldItem.Add(Str(-1487481694 ^ -1487481102), Str(149741408 ^ 149727698));
                fieldList.Add(fieldItem);

                // Top-level request object. It holds fixed settings, some of them empty lists or
                // empty strings, and the model is added under a fixed key at the end.
                JObject options = new JObject();
                options.Add(Str(unchecked(780298172 - -225344164) ^ 1005641756), emptyList);
                options.Add(Str(-2018711621 ^ -145001115 ^ 1895272574), fieldList);
                options.Add(Str(463176879 ^ 463177323), Str(unchecked(-140405765 - 410958854) ^ -551365225));
                options.Add(Str(~-836359424 ^ 836359709), "");
                options.Add(Str(-1549443950 ^ -1549443474), Str(751647727 ^ 751647105));
                options.Add(Str(1295153676 ^ 1295153446), Str(-1804364295 ^ -1804363877));
                options.Add(Str(-516919413 ^ -516920123), Str(unchecked(-1743631504 + -263379106) ^ -2007011156));
                options.Add(Str(-908130927 ^ -908130565), Str(1879443545 ^ 1879444027));
                options.Add(Str(-2018711621 ^ -145001115 ^ 1895272792), Str(-459297281 ^ -459296867));
                options.Add(Str(-643147530 ^ -643146918), "");
                options.Add(Str(1232592190 ^ 1232592624), "");

                // Header of the bill. Fixed values are set first; the fields that depend on data
                // are added when the first row is read.
                JObject model = new JObject();
                model.Add(Str(-845747266 ^ -845750102), 0);
                JObject billType = new JObject();
                billType.Add(Str(1879443545 ^ 1879444565), Str(-1375058067 ^ -1375018973));
                model.Add(Str(420268606 << 5 ^ 563687548), billType);
                // The bill number is put into the header only when SessionState.Priority is 0. Any
                // other value leaves it out of the request.
                if (SessionState.Priority == 0) {
                    model.Add(Str(-1944616155 ^ -1944587255), billNo);
                }
                model.Add(Str(-908130927 ^ -908103025), reference);
                // One organization object is placed under three header keys and, further down,
                // under another key in each entry.
                JObject org = new JObject();
                org.Add(Str(1883824131 ^ 1883825167), organization);
                model.Add(Str(308656770 ^ 308661358), org);
                model.Add(Str(539804118 ^ 539779792), org);
                JObject headerItem = new JObject();
                headerItem.Add(Str(unchecked(629256133 + -1749863140) ^ -1120608019), Str(unchecked(629256133 + -1749863140) ^ -1120602677));
                model.Add(Str(-122797193 ^ -122756681), headerItem);
                model.Add(Str(-1066751833 ^ -1066792331), Str(-15295715 ^ -15301577));
                model.Add(Str(-224897777 ^ -224856065), org);
                JObject headerItem2 = new JObject();
                headerItem2.Add(Str(~-1307809919 ^ 1307810930), Str(1560397665 ^ 1560371211));
                model.Add(Str(-247494372 ^ -247518644), headerItem2);

                JArray entries = new JArray();
                // Counts the rows read so the header fields are filled exactly once, from the
                // first row. With no rows, the save is still sent with an empty entry list and
                // without these header fields.
                short rowIndex = 0;
                while (reader.Read()) {
                    rowIndex++;
                    JObject entry = new JObject();
                    if (rowIndex == 1) {
                        model.Add(Str(1604961519 ^ 1604968291), Convert.ToString(reader[Str(1508635977 ^ 1508613089)]));
                        JObject partner = new JObject();
                        partner.Add(Str(-1537909915 ^ -979340434 ^ 1643457543), Convert.ToString(reader[Str(-718374578 ^ -718399490)]));
                        model.Add(Str(-1967494588 ^ -1967514208), partner);
                        JObject lookup = new JObject();
                        // The lookup value comes from ErpGateway.QueryFirstInt on lookupKey, and
                        // the same object is stored under two header keys.
                        lookup.Add(Str(unchecked(1642778868 - -1699258887) ^ -952932321), ErpGateway.QueryFirstInt(lookupKey));
                        model.Add(Str(2131130859 << 2 ^ -65405606), lookup);
                        model.Add(Str(1604961519 ^ 1604968445), lookup);
                        // Copies the first row's prefixed columns into the header. Per-row
                        // prefixed columns are copied into each entry with different prefixes,
                        // further down.
                        AddPrefixedFields(reader, model, Str(-1375058067 ^ -1375060169), Str(446273902 ^ 446292236), Str(-1223389719 ^ -1223390747));
                    }

                    // From here on, each row becomes one entry object in the entries array.
                    JObject material = new JObject();
                    material.Add(Str(-1576200930 >> 6 ^ -24629160), Convert.ToString(reader[Str(1824279551 ^ 1824285431)]));
                    entry.Add(Str(-459297281 ^ -459287159), material);
                    entry.Add(Str(unchecked(47627905 + -1307333367) ^ -1259680756), Str(1264330365 ^ 1264334603));
                    ErpGateway.TryLoadBill2(Str(-1804364295 ^ -1804368935), Convert.ToString(reader[Str(1411227564 ^ 1411233444)]), Convert.ToString(reader[Str(-1401177042 ^ -1401218858)]), IntSettings2.PollIntervalMs);
                    JObject unit = new JObject();
                    // The unit value comes from StringSettings.RegionCode, not from the row. The
                    // same unit object is put under three entry keys.
                    unit.Add(Str(-853083340 ^ -853082312), StringSettings.RegionCode);
                    entry.Add(Str(-2018711621 ^ -145001115 ^ 1895295566), unit);
                    double quantity = Convert.ToDouble(reader[Str(-982309192 ^ -982300670)]);
                    entry.Add(Str(1508635977 ^ 1508600997), quantity);
                    entry.Add(Str(564799343 ^ 564822221), quantity);
                    double price = Convert.ToDouble(reader[Str(539804118 ^ 539799316)]);
                    entry.Add(Str(-15295715 ^ -15277133), price);
                    entry.Add(Str(~1518635174 ^ -1518661657), Convert.ToDouble(reader[Str(1251109136 >> 6 ^ 19539816)]));

                    // Convert.ToString turns a database NULL into an empty string, so this pair of
                    // fields is added only when the column has a non-empty, non-null value.
                    string text = Convert.ToString(reader[Str(990159936 >> 6 ^ 15498339)]);
                    if (text != "") {
                        entry.Add(Str(1456900792 ^ 1456927338), text);
                        entry.Add(Str(unchecked(2006814897 - -619221261) ^ -1668916912), Convert.ToString(reader[Str(1314915865 ^ 1314926441)]));
                    }
                    // Each of the next columns is wrapped in its own nested object. One of them is
                    // nested two levels deep, under an outer and an inner key.
                    text = Convert.ToString(reader[Str(-1014904730 ^ -1014893264)]);
                    JObject item1 = new JObject();
                    item1.Add(Str(unchecked(-27575765 + -8800791) ^ -36375528), text);
                    entry.Add(Str(-1578886959 ^ -1578868263), item1);
                    text = Convert.ToString(reader[Str(~-836359424 ^ 836352537)]);
                    JObject outer = new JObject();
                    JObject inner = new JObject();
                    inner.Add(Str(1164412270 ^ 1164411234), text);
                    outer.Add(Str(-908130927 ^ -908100467), inner);
                    entry.Add(Str(300211582 >> 5 ^ 9396129), outer);
                    text = Convert.ToString(reader[Str(1506986634 ^ 1506976860)]);
                    // Another optional field, added only when its column is non-empty.
                    if (text != "") {
                        JObject item2 = new JObject();
                        item2.Add(Str(1922514242 ^ 1922513230), text);
                        entry.Add(Str(unchecked(1877634282 - -681587196) ^ -1735727230), item2);
                    }
                    text = Convert.ToString(reader[Str(-891464673 ^ -891434431)]);
                    JObject item3 = new JObject();
                    item3.Add(Str(936446317 << 2 ^ -549183048), text);
                    entry.Add(Str(-982309192 ^ -982286066), item3);
                    string note = Convert.ToString(reader[Str(1604961519 ^ 1604966359)]);
                    entry.Add(Str(-122797193 ^ -122755931), note);
                    entry.Add(Str(271989741 << 2 ^ 1087951788), Str(-1461891257 ^ -1461891799));
                    entry.Add(Str(1612404971 ^ 1612390811), Str(unchecked(922480922 - -296287536) ^ 1218769248));
                    JObject entryOrg = new JObject();
                    entryOrg.Add(Str(unchecked(-1743631504 + -263379106) ^ -2007009598), organization);
                    entry.Add(Str(1822474088 ^ 219201099 ^ 1638955183), entryOrg);
                    entry.Add(Str(-224897777 ^ -224857847), unit);
                    entry.Add(Str(-1537909915 ^ -979340434 ^ 1643483115), quantity);
                    entry.Add(Str(~-1307809919 ^ 1307817570), unit);
                    entry.Add(Str(-1025690180 ^ -1025666494), quantity);
                    JObject item4 = new JObject();
                    item4.Add(Str(unchecked(47627905 + -1307333367) ^ -1259704442), Str(-1967494588 ^ -1967499910));
                    entry.Add(Str(564799343 ^ 564813519), item4);
                    entry.Add(Str(1164412270 ^ 1164386158), quantity);
                    entry.Add(Str(1411227564 ^ 1411245684), Str(551428635 ^ 551443437));
                    entry.Add(Str(1604961519 ^ 1604959997), org);
                    // Copies this row's prefixed columns into its entry, using a different pair of
                    // prefixes than the header copy.
                    AddPrefixedFields(reader, entry, Str(unchecked(-27575765 + -8800791) ^ -36401938), Str(1264330365 ^ 1264343935), Str(1506986634 ^ 1506987654));
                    entries.Add(entry);
                }
                // The entry list is attached after the loop, so it holds one entry per row read.
                model.Add(Str(1264330365 ^ 1264329195), entries);
                options.Add(Str(unchecked(-2039083828 + 1938528375) ^ -100556053), model);

                // Serialized without indentation, then one fixed text is replaced by another
                // throughout the JSON string before it is sent.
                string json = options.ToString(Formatting.None);
                json = json.Replace(Str(unchecked(51857068 - 526615493) ^ -474759187), Str(1879443545 ^ 1879471465));
                string saveResult = client.Save(formId, json);
                JObject result = JObject.Parse(saveResult);
                // The save result is read from a nested boolean inside the reply. The error branch
                // below also indexes into the reply at fixed paths.
                bool success = result[Str(-976626665 ^ -976626695)][Str(unchecked(399096865 + -990121865) ^ -591025306)][Str(1557292096 ^ 1557294174)].Value<bool>();
                if (success) {
                    int id = result[Str(-1461891257 ^ -1461892951)][Str(unchecked(629256133 + -1749863140) ^ -1120606533)].Value<int>();
                    JArray numbers = JArray.Parse(result[Str(936446317 << 2 ^ -549182886)][Str(-1384095688 ^ -1384087676)].ToString());
                    // Only the first returned number is used, and submit and audit are both
                    // addressed by it. If either step fails, the bill goes to the abort list and
                    // counts as a failure.
                    string number = numbers[0][Str(1897733698 << 4 ^ 298947340)].ToString();
                    // Submit is addressed by the bill number returned from the save, wrapped in
                    // fixed JSON text.
                    JObject stepResult = JObject.Parse(client.Submit(formId, Str(1824279551 ^ 1824277435) + number + Str(1035356050 ^ 1035357968)));
                    // Audit runs only after a successful submit. The check below then reads the
                    // audit result, or the submit result if submit failed.
                    if (stepResult[Str(-976626665 ^ -976626695)][Str(unchecked(399096865 + -990121865) ^ -591025306)][Str(1557292096 ^ 1557294174)].Value<bool>()) {
                        stepResult = JObject.Parse(client.Audit(formId, Str(990159936 >> 6 ^ 15473365) + number + Str(446273902 ^ 446271604)));
                    }
                    if (!stepResult[Str(-976626665 ^ -976626695)][Str(unchecked(399096865 + -990121865) ^ -591025306)][Str(1557292096 ^ 1557294174)].Value<bool>()) {
                        MainForm.TxtAbort.Text = MainForm.TxtAbort.Text + billNo + Str(1557292096 ^ 1557292622);
                        MainForm.MainTabControl.SelectedIndex = 2;
                        return false;
                    }
                    log = MainForm.txtlog;
                    // On success, the log records the returned id and number.
                    log.Text = string.Concat(log.Text, Str(1277692173 << 3 ^ 1631601526), id, Str(-1967494588 ^ -1967496844), number, Str(-976626665 ^ -976626151));
                    // When IsPosted is set, the log is scrolled to its end and tab 1 is shown
                    // after each saved bill.
                    if (SessionState.IsPosted) {
                        MainForm.txtlog.Focus();
                        MainForm.txtlog.Select(MainForm.txtlog.TextLength, 0);
                        MainForm.txtlog.ScrollToCaret();
                        MainForm.MainTabControl.SelectedIndex = 1;
                    }
                    return true;
                }

                // Save failed: the bill number goes to the abort list, and the first error message
                // from the reply is appended to Txterr. This assumes the reply has at least one
                // error entry.
                MainForm.TxtAbort.Text = MainForm.TxtAbort.Text + billNo + Str(1557292096 ^ 1557292622);
                JArray errors = JArray.Parse(result[Str(788213537 ^ 788211919)][Str(539804118 ^ 539805224)][Str(1740485071 ^ 1740487627)].ToString());
                string message = errors[0][Str(~-836359424 ^ 836361963)].ToString();
                MainForm.Txterr.Text = MainForm.Txterr.Text + Str(-936252426 ^ -936260826) + message + Str(-976626665 ^ -976626151);
                MainForm.MainTabControl.SelectedIndex = 2;
                return false;
            }
        }
    }
}
