/*
 * Imports data from an OLE DB source into the ERP through the K3Cloud Web API client, and reports
 * status, log and error text on the owning MainForm. RunImport works in three stages, each on its
 * own connection. First it checks that a source query exposes every column named in
 * requiredColumns. Next, when SessionState.IsApproved is set, it checks referenced records through
 * ErpGateway. Last, it calls SaveBill once for each row of an import query. SaveBill builds a JSON
 * save request from a second query's rows and chains Save, Submit and Audit; LoadRates fills
 * SessionState.DiscountRate and SessionState.TaxRate for it when SessionState.StartTicks is
 * nonzero. A failed check stops the run before the import stage, but a failed record only adds
 * error text and the loop moves on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;

using System.Windows.Forms;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Kingdee.BOS.WebApi.Client;
using App.Records;
using App.IntSettings;
using ApiModel;
using K3Cloud.Integration;

namespace K3CloudDataImport2
{

    /// <summary>
    /// Keeps no state of its own beyond OwnerForm and the shared requiredColumns map. Callers must
    /// set OwnerForm before calling RunImport, because every status, log and error update goes
    /// through that form's controls.
    /// </summary>
    internal sealed class DataImporter
    {
        /// <summary>
        /// The form whose Lb label, txtlog and Txterr text boxes, ProgressIndicator, StatusLabel
        /// and MainTabControl this class writes to. If it is null, RunImport throws at its first UI
        /// access after the opening guard.
        /// </summary>
        public K3Cloud数据接口.MainForm OwnerForm;

        /// <summary>
        /// Maps each column name the check query must expose to a slot in RunImport's columnFound
        /// array. The field is static, so the first RunImport of any instance builds it and every
        /// later run reuses it. The default Dictionary comparer is ordinal, so names match
        /// case-sensitively.
        /// </summary>
        private static Dictionary<string, int> requiredColumns;

        /// <summary>
        /// Runs the whole import. It returns early, with a message, when the guard, the column
        /// check or the reference checks fail. Each stage creates and disposes its own
        /// OleDbConnection, so no connection outlives its stage. isValid holds the outcome of the
        /// current stage and is reset to true before the reference checks begin.
        /// </summary>
        public void RunImport()
        {
            int rowCount = 0;
            double elapsed = 0;
            DateTime startTime = new DateTime();
            bool isValid;
            // Has one slot per flag index from requiredColumns; its 30 slots cover the highest
            // index used, which is 26.
            bool[] columnFound = new bool[30];
            OleDbConnection connection;
            string sql;
            OleDbCommand command;
            OleDbDataReader reader;
            DataTable table;
            int rowIndex;
            int columnIndex;
            bool found;
            string value;

            // Stops before any UI change or database work when SessionState.RowCount is above 10
            // and SessionState.ValidFlags[5] is false. For example, RowCount 11 with the flag
            // false shows the warning and returns, while RowCount 10 passes whatever the flag
            // holds. ValidFlags needs at least six elements.
            if (SessionState.RowCount > 10 && SessionState.ValidFlags[5] == false)
            {
                MessageBox.Show(Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643456523), Resources.StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511308808), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // The start time is taken only after the guard passes, so every elapsed figure shown
            // later covers the UI reset and all later stages.
            startTime = DateTime.Now;
            OwnerForm.Lb.Visible = true;
            OwnerForm.Lb.Text = Resources.StringDecoder.Decode(760075001 >> 2 ^ 190018706);
            // Both text boxes are cleared before new opening lines are appended, so each run shows
            // only its own log and errors.
            OwnerForm.Txterr.Text = "";
            OwnerForm.txtlog.Text = "";
            OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + Resources.StringDecoder.Decode(463176879 ^ 463411635);
            OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + Resources.StringDecoder.Decode(-1025690180 ^ -1025690140);
            // Explicit Refresh calls repaint the controls at once. The long work that follows gets
            // back to the message loop only through Application.DoEvents.
            OwnerForm.Txterr.Refresh();

            OwnerForm.txtlog.Text = OwnerForm.txtlog.Text + Resources.StringDecoder.Decode(990159936 >> 6 ^ 15241101);
            OwnerForm.txtlog.Text = OwnerForm.txtlog.Text + Resources.StringDecoder.Decode(1824279551 ^ 1824279463);
            OwnerForm.txtlog.Refresh();
            isValid = true;

            OwnerForm.Lb.Refresh();
            OwnerForm.Refresh();


            // SessionState.ServerVersion is used as the OLE DB connection string for every
            // connection in this class.
            connection = new OleDbConnection(System.Convert.ToString(SessionState.ServerVersion));
            try
            {
                connection.Open();

                // The column-check query is built from decoded fragments with
                // SessionState.ClientVersion spliced between them. Only the column names of its
                // result are used, never its rows.
                sql = Resources.StringDecoder.Decode(463176879 ^ 463178435);
                sql = sql + Resources.StringDecoder.Decode(1321775076 ^ 1321771360) + SessionState.ClientVersion + Resources.StringDecoder.Decode(564799343 ^ 564799993);

                command = new OleDbCommand(System.Convert.ToString(sql), connection);
                // A CommandTimeout of zero lets this query wait with no time limit.
                command.CommandTimeout = 0;
                reader = command.ExecuteReader();
                table = new DataTable();
                // Loading the reader into a DataTable makes the result's column schema available
                // through table.Columns.
                table.Load(reader);

                // Built only once. Dictionary.Add throws on a repeated key, so the 25 decoded
                // names must all differ. Flag indexes run from 0 to 20 and from 23 to 26, skipping
                // 21 and 22.
                if (requiredColumns == null)
                {
                    // The initial capacity of 25 matches the number of names added below.
                    Dictionary<string, int> columns = new Dictionary<string, int>(25);
                    columns.Add(Resources.StringDecoder.Decode(751647727 ^ 751654263), 0);
                    columns.Add(Resources.StringDecoder.Decode(1612404971 ^ 1612396107), 1);
                    columns.Add(Resources.StringDecoder.Decode(751647727 ^ 751661125), 2);
                    columns.Add(Resources.StringDecoder.Decode(1241922757 ^ 1241972377), 3);
                    columns.Add(Resources.StringDecoder.Decode(751647727 ^ 751637223), 4);
                    columns.Add(Resources.StringDecoder.Decode(1508635977 ^ 1508613107), 5);
                    columns.Add(Resources.StringDecoder.Decode(586015962 ^ 585976800), 6);
                    columns.Add(Resources.StringDecoder.Decode(1411227564 ^ 1411199216), 7);
                    columns.Add(Resources.StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120609865), 8);
                    columns.Add(Resources.StringDecoder.Decode(-1461891257 ^ -1461902943), 9);
                    columns.Add(Resources.StringDecoder.Decode(1164646136 << 4 ^ 1454440830), 10);
                    columns.Add(Resources.StringDecoder.Decode(-1576200930 >> 6 ^ -24618268), 11);
                    columns.Add(Resources.StringDecoder.Decode(446273902 ^ 446279722), 12);
                    columns.Add(Resources.StringDecoder.Decode(1897733698 << 4 ^ 298928968), 13);
                    columns.Add(Resources.StringDecoder.Decode(149741408 ^ 149729718), 14);
                    columns.Add(Resources.StringDecoder.Decode(-140707255 ^ -140711567), 15);
                    columns.Add(Resources.StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511285982), 16);
                    columns.Add(Resources.StringDecoder.Decode(-758617702 ^ -758628118), 17);
                    columns.Add(Resources.StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535372466), 18);
                    columns.Add(Resources.StringDecoder.Decode(1651179206 ^ 1651129528), 19);
                    columns.Add(Resources.StringDecoder.Decode(1340944928 ^ 1340972306), 20);
                    columns.Add(Resources.StringDecoder.Decode(-1644715538 ^ -1644731528), 23);
                    columns.Add(Resources.StringDecoder.Decode(1557292096 ^ 1557269330), 24);
                    columns.Add(Resources.StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36425034), 25);
                    columns.Add(Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643487555), 26);
                    requiredColumns = columns;
                }

                // Marks the slot of each result column that requiredColumns lists. Columns the map
                // does not list are ignored, and a column seen twice only sets its slot again.
                for (columnIndex = 0; columnIndex <= table.Columns.Count - 1; columnIndex++)
                {
                    int flagIndex;
                    if (requiredColumns.TryGetValue(table.Columns[columnIndex].ColumnName, out flagIndex))
                    {
                        columnFound[flagIndex] = true;
                    }
                }

                // Every slot still false appends its own message to Txterr, so one run reports all
                // missing columns rather than stopping at the first.
                for (columnIndex = 0; columnIndex <= columnFound.Length - 1; columnIndex++)
                {
                    if (columnFound[columnIndex])
                    {
                        continue;
                    }
                    string message = null;
                    // Only indexes that have a case produce a message. Slot 13, and the slots no
                    // name maps to (21, 22 and 27 to 29), leave message null and so never mark the
                    // check as failed.
                    switch (columnIndex)
                    {
                        case 0:
                            message = Resources.StringDecoder.Decode(-1461891257 ^ -1461903271);
                            break;
                        case 1:
                            message = Resources.StringDecoder.Decode(-1025690180 ^ -1025680646);
                            break;
                        case 2:
                            message = Resources.StringDecoder.Decode(-958320926 ^ -958307040);
                            break;
                        case 3:
                            message = Resources.StringDecoder.Decode(425400566 ^ 425450020);
                            break;
                        case 4:
                            message = Resources.StringDecoder.Decode(1506986634 ^ 1506992926);
                            break;
                        case 5:
                            message = Resources.StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883803587);
                            break;
                        case 6:
                            message = Resources.StringDecoder.Decode(-1461891257 ^ -1461846097);
                            break;
                        case 7:
                            message = Resources.StringDecoder.Decode(-1644715538 ^ -1644752764);
                            break;
                        case 8:
                            message = Resources.StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922498604);
                            break;
                        case 9:
                            message = Resources.StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264247205);
                            break;
                        case 10:
                            message = Resources.StringDecoder.Decode(-9192908 >> 6 ^ -147956);
                            break;
                        case 11:
                            message = Resources.StringDecoder.Decode(-599119846 ^ -148132951 ^ 727837733);
                            break;
                        case 12:
                            message = Resources.StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511303260);
                            break;
                        case 14:
                            message = Resources.StringDecoder.Decode(149741408 ^ 149729116);
                            break;
                        case 15:
                            message = Resources.StringDecoder.Decode(446273902 ^ 446270518);
                            break;
                        case 16:
                            message = Resources.StringDecoder.Decode(-459297281 ^ -459285177);
                            break;
                        case 17:
                            message = Resources.StringDecoder.Decode(1513663460 ^ 1513652504);
                            break;
                        case 18:
                            message = Resources.StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668881770);
                            break;
                        case 19:
                            message = Resources.StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638974071);
                            break;
                        case 20:
                            message = Resources.StringDecoder.Decode(1340944928 ^ 1340965600);
                            break;
                        case 23:
                            message = Resources.StringDecoder.Decode(-1578886959 ^ -1578837123);
                            break;
                        case 24:
                            message = Resources.StringDecoder.Decode(unchecked(-(643147530)) ^ -643159602);
                            break;
                        case 25:
                            message = Resources.StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005593016);
                            break;
                        case 26:
                            message = Resources.StringDecoder.Decode(1612404971 ^ 1612436217);
                            break;
                    }
                    if (message != null)
                    {
                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + message;
                        isValid = false;
                    }
                }

                // The table and reader are released inside the try block. The finally block then
                // disposes the connection whether the check passed or threw.
                table.Dispose();
                reader.Close();


            }
            finally
            {
                if (connection != null)
                {
                    ((IDisposable)connection).Dispose();
                }
            }


            // A failed column check ends the run here: nothing is checked or imported, the label
            // is cleared and the tab control moves to index 2.
            if (isValid == false)
            {
                Microsoft.VisualBasic.Interaction.MsgBox(Resources.StringDecoder.Decode(-1014904730 ^ -1014904980), Microsoft.VisualBasic.MsgBoxStyle.OkOnly, Resources.StringDecoder.Decode(-1770644296 ^ -1770644324));
                OwnerForm.Lb.Text = "";
                OwnerForm.Lb.Refresh();
                OwnerForm.MainTabControl.SelectedIndex = 2;
                OwnerForm.Refresh();
                return;
            }


            // Reset so the reference checks start from a passing state of their own.
            isValid = true;

            // The reference checks run only when SessionState.IsApproved is true; otherwise the
            // run goes straight to the import stage.
            if (SessionState.IsApproved == true)
            {
                connection = new OleDbConnection(System.Convert.ToString(SessionState.ServerVersion));
                try
                {
                    connection.Open();

                    sql = Resources.StringDecoder.Decode(1612404971 ^ 1612422243);
                    sql = sql + Resources.StringDecoder.Decode(936446317 << 2 ^ -549180696) + SessionState.ClientVersion + Resources.StringDecoder.Decode(1251109136 >> 6 ^ 19579526);

                    // This command object serves all seven checks. Each later check sets new
                    // CommandText only after closing the previous reader, because an open data
                    // reader keeps its connection busy.
                    command = new OleDbCommand(System.Convert.ToString(sql), connection);
                    reader = command.ExecuteReader();
                    // Each check sets its own decoded label text before its loop, so the form
                    // shows which check is running.
                    OwnerForm.Lb.Text = Resources.StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264193905);
                    OwnerForm.Lb.Refresh();

                    // Every row is checked even after a failure, so Txterr lists every unmatched
                    // row of this query before the stage decides whether to stop.
                    while (reader.Read())
                    {
                        // Application.DoEvents lets the form process pending window messages
                        // between ERP calls, which keeps it responsive during the loop.
                        Application.DoEvents();


                        // ErpGateway.TryLoadBill2 gets a decoded first argument, two values from
                        // the row and an integer. Here the integer is IntSettings2.MaxRetryCount;
                        // the next two checks pass 1, and the two after the value check pass
                        // IntSettings2.CheckMode and IntSettings2.PollIntervalMs.
                        found = ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222191134), System.Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(-(-788213537)) ^ 788227211)]), System.Convert.ToString(reader[Resources.StringDecoder.Decode(-1578886959 ^ -1578837433)]), IntSettings2.MaxRetryCount);
                        if (found == false)
                        {
                            // The failure line identifies the row by one of its column values.
                            // Convert.ToString turns DBNull into an empty string, so a null value
                            // still produces a line.
                            OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + Resources.StringDecoder.Decode(-853083340 ^ -853084460) + System.Convert.ToString(reader[Resources.StringDecoder.Decode(-217439239 ^ -217421741)]) + Resources.StringDecoder.Decode(1508635977 ^ 1508603171);
                            OwnerForm.Txterr.Refresh();
                            // Focus, an empty selection at TextLength and ScrollToCaret together
                            // put the caret at the end of Txterr, which scrolls the newest error
                            // into view.
                            OwnerForm.Txterr.Focus();
                            OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                            OwnerForm.Txterr.ScrollToCaret();

                            isValid = false;
                            Application.DoEvents();

                        }


                    }

                    // The reader is closed before the shared command runs its next query.
                    reader.Close();

                    sql = Resources.StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035371344);
                    sql = sql + Resources.StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718684598) + SessionState.ClientVersion + Resources.StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262113422);

                    command.CommandText = System.Convert.ToString(sql);

                    reader = command.ExecuteReader();
                    OwnerForm.Lb.Text = Resources.StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734153264);
                    OwnerForm.Lb.Refresh();
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        // Same pattern as the previous check, with its own query, its own decoded
                        // first argument and 1 as the last argument.
                        found = ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(425400566 ^ 425438124), System.Convert.ToString(reader[Resources.StringDecoder.Decode(1513663460 ^ 1513646520)]), System.Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487530444)]), 1);

                        if (found == false)
                        {
                            OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + Resources.StringDecoder.Decode(2131130859 << 2 ^ -65410484) + System.Convert.ToString(reader[Resources.StringDecoder.Decode(437428798 ^ 437411938)]) + Resources.StringDecoder.Decode(1164646136 << 4 ^ 1454484160);
                            OwnerForm.Txterr.Refresh();
                            OwnerForm.Txterr.Focus();
                            OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                            OwnerForm.Txterr.ScrollToCaret();

                            isValid = false;
                            Application.DoEvents();
                        }


                    }

                    reader.Close();

                    sql = Resources.StringDecoder.Decode(-1025690180 ^ -1025642296);
                    sql = sql + Resources.StringDecoder.Decode(~-1186437358 ^ 1186437041) + SessionState.ClientVersion + Resources.StringDecoder.Decode(378943817 ^ 378974827);

                    command.CommandText = System.Convert.ToString(sql);
                    reader = command.ExecuteReader();
                    OwnerForm.Lb.Text = Resources.StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035358436);
                    OwnerForm.Lb.Refresh();
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        found = ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(990159936 >> 6 ^ 15467799), System.Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511285970)]), System.Convert.ToString(reader[Resources.StringDecoder.Decode(-958320926 ^ -958272396)]), 1);

                        if (found == false)
                        {
                            // Unlike the other checks, this failure line starts with the column
                            // value itself rather than with decoded leading text.
                            OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + System.Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36397334)]) + Resources.StringDecoder.Decode(-1576200930 >> 6 ^ -24623444);
                            OwnerForm.Txterr.Refresh();
                            OwnerForm.Txterr.Focus();
                            OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                            OwnerForm.Txterr.ScrollToCaret();

                            isValid = false;
                            Application.DoEvents();
                        }


                    }

                    reader.Close();

                    sql = Resources.StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149660049);
                    sql = sql + Resources.StringDecoder.Decode(-217439239 ^ -217437019) + SessionState.ClientVersion + Resources.StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623836574);
                    command.CommandText = System.Convert.ToString(sql);

                    reader = command.ExecuteReader();
                    OwnerForm.Lb.Text = Resources.StringDecoder.Decode(760075001 >> 2 ^ 189990708);
                    OwnerForm.Lb.Refresh();
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        // This check uses ErpGateway.QueryFirstValue instead of TryLoadBill2 and
                        // treats an empty string as not found. Any non-empty result passes,
                        // whatever it contains.
                        value = ErpGateway.QueryFirstValue(System.Convert.ToString(reader[Resources.StringDecoder.Decode(308656770 ^ 308663346)]), Resources.StringDecoder.Decode(-810081490 ^ -810069838), System.Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(-(-551428635)) ^ 551477389)]));
                        if (value == "")
                        {
                            OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + Resources.StringDecoder.Decode(-15295715 ^ -15296771) + System.Convert.ToString(reader[Resources.StringDecoder.Decode(271989741 << 2 ^ 1087930628)]) + Resources.StringDecoder.Decode(~-2086189176 ^ 2086194129);
                            OwnerForm.Txterr.Refresh();
                            OwnerForm.Txterr.Focus();
                            OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                            OwnerForm.Txterr.ScrollToCaret();
                            isValid = false;
                            Application.DoEvents();
                        }


                    }
                    reader.Close();

                    sql = Resources.StringDecoder.Decode(271989741 << 2 ^ 1087908066);
                    sql = sql + Resources.StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138885078) + SessionState.ClientVersion + Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643469849);
                    command.CommandText = System.Convert.ToString(sql);
                    reader = command.ExecuteReader();
                    OwnerForm.Lb.Text = Resources.StringDecoder.Decode(586015962 ^ 586022130);
                    OwnerForm.Lb.Refresh();
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        found = ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(-1804364295 ^ -1804366399), System.Convert.ToString(reader[Resources.StringDecoder.Decode(1251109136 >> 6 ^ 19559666)]), System.Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(-(224897777)) ^ -224880743)]), IntSettings2.CheckMode);
                        if (found == false)
                        {
                            OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + Resources.StringDecoder.Decode(936446317 << 2 ^ -549181356) + System.Convert.ToString(reader[Resources.StringDecoder.Decode(1889502137 ^ 1889517295)]) + Resources.StringDecoder.Decode(-853083340 ^ -853089416);
                            OwnerForm.Txterr.Refresh();
                            OwnerForm.Txterr.Focus();
                            OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                            OwnerForm.Txterr.ScrollToCaret();
                            isValid = false;
                            Application.DoEvents();
                        }


                    }
                    reader.Close();

                    sql = Resources.StringDecoder.Decode(1456900792 ^ 1456885032);
                    sql = sql + Resources.StringDecoder.Decode(420268606 << 5 ^ 563693724) + SessionState.ClientVersion + Resources.StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511279190);
                    command.CommandText = System.Convert.ToString(sql);
                    reader = command.ExecuteReader();
                    OwnerForm.Lb.Text = Resources.StringDecoder.Decode(-1384095688 ^ -1384115042);
                    OwnerForm.Lb.Refresh();
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        found = ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(1277692173 << 3 ^ 1631608392), System.Convert.ToString(reader[Resources.StringDecoder.Decode(-1770644296 ^ -1770637904)]), System.Convert.ToString(reader[Resources.StringDecoder.Decode(-1770644296 ^ -1770594770)]), IntSettings2.PollIntervalMs);
                        if (found == false)
                        {
                            OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + Resources.StringDecoder.Decode(1251109136 >> 6 ^ 19547204) + System.Convert.ToString(reader[Resources.StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638934571)]) + Resources.StringDecoder.Decode(~-1307809919 ^ 1307831496);
                            OwnerForm.Txterr.Refresh();
                            OwnerForm.Txterr.Focus();
                            OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                            OwnerForm.Txterr.ScrollToCaret();
                            isValid = false;
                            Application.DoEvents();
                        }


                    }
                    reader.Close();

                    sql = Resources.StringDecoder.Decode(-853083340 ^ -853383590);
                    sql = sql + Resources.StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262131500) + SessionState.ClientVersion + Resources.StringDecoder.Decode(-1482642865 ^ -1482661345);

                    command.CommandText = System.Convert.ToString(sql);
                    reader = command.ExecuteReader();

                    OwnerForm.Lb.Text = Resources.StringDecoder.Decode(unchecked(-(-788213537)) ^ 788246073);
                    OwnerForm.Lb.Refresh();
                    // The last check calls ErpGateway.TryLoadInventory with a string, an Int64 and
                    // a string from the row. Convert.ToInt64 throws on DBNull or non-numeric text,
                    // and the exception leaves RunImport after the finally block disposes the
                    // connection. This loop pumps messages only after a failure.
                    while (reader.Read())
                    {
                        found = ErpGateway.TryLoadInventory(reader[Resources.StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275147551)].ToString(), Convert.ToInt64(reader[Resources.StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734154632)]), reader[Resources.StringDecoder.Decode(-1944616155 ^ -1944606163)].ToString());
                        if (found == false)
                        {
                            OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + Resources.StringDecoder.Decode(~-1508531829 ^ 1508547590) + System.Convert.ToString(reader[Resources.StringDecoder.Decode(-845747266 ^ -845798458)]) + Resources.StringDecoder.Decode(-15295715 ^ -15314001) + System.Convert.ToString(reader[Resources.StringDecoder.Decode(-1076029917 ^ -1075978569)]) + Resources.StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264193567);


                            OwnerForm.Txterr.Refresh();
                            // A failure here switches the tab control to index 2 at once, rather
                            // than only after all checks.
                            OwnerForm.MainTabControl.SelectedIndex = 2;
                            OwnerForm.Txterr.Focus();
                            OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                            OwnerForm.Txterr.ScrollToCaret();
                            isValid = false;
                            Application.DoEvents();



                        }


                    }
                    reader.Close();

                    // After all seven checks, any failure stops the run before the import stage: a
                    // closing line is appended, a message box is shown and the tab control moves
                    // to index 2. The return inside the try still runs the finally block, so the
                    // connection is disposed.
                    if (isValid == false)
                    {
                        OwnerForm.Lb.Text = "";
                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + Resources.StringDecoder.Decode(unchecked(-(-222785620)) ^ 222789508);
                        OwnerForm.Txterr.Refresh();
                        Microsoft.VisualBasic.Interaction.MsgBox(Resources.StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275196057), Microsoft.VisualBasic.MsgBoxStyle.OkOnly, Resources.StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548838561));

                        OwnerForm.MainTabControl.SelectedIndex = 2;
                        return;
                    }

                    command.Dispose();

                }
                finally
                {
                    if (connection != null)
                    {
                        ((IDisposable)connection).Dispose();
                    }
                }
            }

            // The import stage runs whenever the earlier stages pass, whether or not the reference
            // checks ran.
            connection = new OleDbConnection(SessionState.ServerVersion);
            try
            {
                connection.Open();

                // The import query adds four more decoded fragments after the spliced
                // SessionState.ClientVersion.
                sql = Resources.StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474521837) + SessionState.ClientVersion + Resources.StringDecoder.Decode(-1644715538 ^ -1644710912);
                sql += Resources.StringDecoder.Decode(-1482642865 ^ -1482629347);
                sql += Resources.StringDecoder.Decode(-122797193 ^ -122800627);
                sql += Resources.StringDecoder.Decode(149741408 ^ 149689920);
                command = new OleDbCommand(sql, connection);
                reader = command.ExecuteReader();


                // The query runs twice. The first execution is loaded into a DataTable only to
                // count rows for the progress bar; the second, a few steps below, gives the reader
                // the loop walks.
                table = new DataTable();
                table.Load(reader);
                rowCount = table.Rows.Count;
                table.Dispose();
                reader = command.ExecuteReader();



                // With zero rows the progress bar is left as it was, and the loop below normally
                // does nothing.
                if (rowCount > 0)
                {
                    OwnerForm.ProgressIndicator.Maximum = rowCount;
                    OwnerForm.ProgressIndicator.Visible = true;
                    OwnerForm.Lb.Visible = true;
                }


                // SessionState.IsDirty is cleared before the first record is saved, however many
                // of the later saves succeed.
                SessionState.IsDirty = false;


                // rowIndex starts at 1 so the label and progress value count from 1 to rowCount;
                // with 4 rows, for example, the bar takes the values 1, 2, 3 and 4 and ends at its
                // Maximum. Value stays within Maximum only while the second execution returns no
                // more rows than the first one counted.
                rowIndex = 1;

                while (reader.Read())
                {
                    // The label puts decoded text around rowIndex and rowCount, so it shows 3 and
                    // 10 while the third of ten rows is processed.
                    OwnerForm.Lb.Text = Resources.StringDecoder.Decode(-1644715538 ^ -1644715950) + System.Convert.ToString(rowIndex) + Resources.StringDecoder.Decode(~971459849 ^ -971454702) + System.Convert.ToString(rowCount) + Resources.StringDecoder.Decode(-1578886959 ^ -1578865369);
                    OwnerForm.Lb.Refresh();
                    OwnerForm.ProgressIndicator.Value = rowIndex;
                    OwnerForm.ProgressIndicator.Refresh();

                    // SaveBill receives five column values from the current row. A false result
                    // adds a failure line naming the row, but the loop continues, so one failed
                    // record does not stop the import.
                    if (SaveBill(System.Convert.ToString(reader[Resources.StringDecoder.Decode(1340944928 ^ 1340993718)]), System.Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120630151)]), System.Convert.ToString(reader[Resources.StringDecoder.Decode(-549623992 << 4 ^ -204072416)]), System.Convert.ToString(reader[Resources.StringDecoder.Decode(~-1508531829 ^ 1508513246)]), System.Convert.ToString(reader[Resources.StringDecoder.Decode(-1066751833 ^ -1066744231)])) == false)
                    {
                        Application.DoEvents();


                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + Resources.StringDecoder.Decode(-1549443950 ^ -1549446798) + System.Convert.ToString(reader[Resources.StringDecoder.Decode(1411227564 ^ 1411248396)]) + Resources.StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548820431);
                        OwnerForm.Txterr.Refresh();
                        OwnerForm.Txterr.Focus();
                        OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                        OwnerForm.Txterr.ScrollToCaret();


                    }


                    // Elapsed time is recomputed after every row with Microsoft.VisualBasic
                    // DateDiff, using a decoded interval. The status label shows that figure
                    // divided by 60, formatted with a decoded format string.
                    elapsed = Microsoft.VisualBasic.DateAndTime.DateDiff(Resources.StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735749420), startTime, DateTime.Now, Microsoft.VisualBasic.FirstDayOfWeek.Sunday, Microsoft.VisualBasic.FirstWeekOfYear.Jan1);

                    OwnerForm.StatusLabel.Text = Resources.StringDecoder.Decode(unchecked(-(-551428635)) ^ 551431203) + Microsoft.VisualBasic.Strings.Format(elapsed / 60, Resources.StringDecoder.Decode(-1223389719 ^ -1223392341)) + Resources.StringDecoder.Decode(unchecked(-(-551428635)) ^ 551431233);
                    OwnerForm.Refresh();

                    rowIndex++;
                }

                // Final figures once the loop ends; after this the progress bar is hidden and the
                // label gets its closing text.
                elapsed = Microsoft.VisualBasic.DateAndTime.DateDiff(Resources.StringDecoder.Decode(-758617702 ^ -758618200), startTime, DateTime.Now, Microsoft.VisualBasic.FirstDayOfWeek.Sunday, Microsoft.VisualBasic.FirstWeekOfYear.Jan1);

                OwnerForm.StatusLabel.Text = Resources.StringDecoder.Decode(-553220053 ^ -553220589) + Microsoft.VisualBasic.Strings.Format(elapsed / 60, Resources.StringDecoder.Decode(-553220053 ^ -553220503)) + Resources.StringDecoder.Decode(~-2086189176 ^ 2086188589);

                OwnerForm.ProgressIndicator.Visible = false;
                OwnerForm.Lb.Text = Resources.StringDecoder.Decode(1269474787 ^ 1269486535);
                reader.Close();


            }
            finally
            {
                if (connection != null)
                {
                    ((IDisposable)connection).Dispose();
                }
            }


            // The status is computed once more after the connection is disposed, so the shown time
            // also covers closing it.
            elapsed = Microsoft.VisualBasic.DateAndTime.DateDiff(Resources.StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264230171), startTime, DateTime.Now, Microsoft.VisualBasic.FirstDayOfWeek.Sunday, Microsoft.VisualBasic.FirstWeekOfYear.Jan1);

            OwnerForm.StatusLabel.Text = Resources.StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668927610) + Microsoft.VisualBasic.Strings.Format(elapsed / 60, Resources.StringDecoder.Decode(1411227564 ^ 1411224046)) + Resources.StringDecoder.Decode(586015962 ^ 586017408);


            OwnerForm.Lb.Refresh();

            return;
        }

        /// <summary>
        /// Saves one record. It queries the rows that go with the given values, logs in through
        /// K3CloudApiClient, uses the first row for top-level model fields and every row for one
        /// entry, and then calls Save, Submit and Audit in that order. It returns true only when
        /// the last reply reports success. A failed login returns false with no Txterr line, and a
        /// failed step returns false after appending the server's first error. Database, conversion
        /// and JSON exceptions propagate to RunImport.
        /// </summary>
        private bool SaveBill(string headKey, string headType, string billNo, string partnerKey, string orgKey)
        {

            TextBox log = OwnerForm.txtlog;
            // The log line is written before any work, so every attempt appears in txtlog even
            // when it fails.
            log.Text = log.Text + System.Convert.ToString(System.DateTime.Now) + Resources.StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632104607) + billNo + Resources.StringDecoder.Decode(-976626665 ^ -976626151);


            OleDbConnection connection;
            OleDbCommand command;
            OleDbDataReader reader;
            string sql;

            connection = new OleDbConnection(SessionState.ServerVersion);
            try
            {
                connection.Open();


                // The row query splices SessionState.ClientVersion, headType, headKey, billNo and
                // partnerKey into decoded SQL fragments. orgKey is not part of it; it is only
                // passed to ErpGateway.QueryFirstInt below.
                sql = Resources.StringDecoder.Decode(-1967494588 ^ -1967492222);
                sql = sql + Resources.StringDecoder.Decode(-1578886959 ^ -1578893041) + SessionState.ClientVersion + Resources.StringDecoder.Decode(629784192 >> 5 ^ 19682308);
                sql = sql + Resources.StringDecoder.Decode(629784192 >> 5 ^ 19716226) + headType + Resources.StringDecoder.Decode(446273902 ^ 446498620) + headKey + Resources.StringDecoder.Decode(1824279551 ^ 1824275879) + billNo + Resources.StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120620907);
                sql = sql + Resources.StringDecoder.Decode(751647727 ^ 751412093) + partnerKey + Resources.StringDecoder.Decode(1889502137 ^ 1889520077);

                command = new OleDbCommand(sql, connection);
                // The reader stays open through the login and the whole JSON build. It is released
                // only when the finally block disposes the connection.
                reader = command.ExecuteReader();

                // Each call to SaveBill creates a new client and logs in again. It uses
                // SessionState.ServerAddress and passes SessionState.DatabaseAlias, TemplateName,
                // LanguageCode and DefaultPort to ValidateLogin.
                K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
                string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
                // The login reply must be a JSON object with an integer under a decoded key. Only
                // the value 1 lets the save go ahead.
                int resultType = JObject.Parse(loginResult)[Resources.StringDecoder.Decode(-758617702 ^ -758617204)].Value<int>();

                if (resultType == 1)
                {
                    // formId is the form argument for client.Save. Submit and Audit below receive
                    // their own decoded form arguments.
                    string formId = Resources.StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259634810);
                    // needUpdateFields stays empty and needReturnFields holds a single object.
                    // Both go into the request along with nine more settings.
                    JArray needUpdateFields = new JArray();
                    JArray needReturnFields = new JArray();
                    JObject returnField = new JObject();
                    returnField.Add(Resources.StringDecoder.Decode(629784192 >> 5 ^ 19681188), Resources.StringDecoder.Decode(586015962 ^ 585994856));
                    needReturnFields.Add(returnField);

                    JObject saveRequest = new JObject();
                    saveRequest.Add(Resources.StringDecoder.Decode(1411227564 ^ 1411227088), needUpdateFields);
                    saveRequest.Add(Resources.StringDecoder.Decode(~1518635174 ^ -1518635527), needReturnFields);
                    saveRequest.Add(Resources.StringDecoder.Decode(245029868 ^ 245029160), Resources.StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883824737));
                    saveRequest.Add(Resources.StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264227275), "");
                    saveRequest.Add(Resources.StringDecoder.Decode(-459297281 ^ -459297021), Resources.StringDecoder.Decode(-1223389719 ^ -1223389305));
                    saveRequest.Add(Resources.StringDecoder.Decode(1050486580 ^ 1050485790), Resources.StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264227147));
                    saveRequest.Add(Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643457349), Resources.StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632110413));
                    saveRequest.Add(Resources.StringDecoder.Decode(-570659787 ^ -570658977), Resources.StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100554975));
                    saveRequest.Add(Resources.StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511309738), Resources.StringDecoder.Decode(672908641 ^ 672909059));
                    saveRequest.Add(Resources.StringDecoder.Decode(378943817 ^ 378944229), Resources.StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845414402));
                    saveRequest.Add(Resources.StringDecoder.Decode(~1518635174 ^ -1518635881), Resources.StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035355632));

                    // model first receives the integer 0, then billNo only when
                    // SessionState.Priority is 0; any other Priority leaves that property out.
                    JObject model = new JObject();
                    model.Add(Resources.StringDecoder.Decode(-217439239 ^ -217437971), 0);
                    if (SessionState.Priority == 0)
                    {
                        model.Add(Resources.StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222192978), billNo);
                    }
                    model.Add(Resources.StringDecoder.Decode(~971459849 ^ -971455000), headType);
                    // headKeyObject wraps headKey in a one-property object and is attached under
                    // several keys of model, subHead and each entry.
                    JObject headKeyObject = new JObject();
                    headKeyObject.Add(Resources.StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638925615), headKey);
                    model.Add(Resources.StringDecoder.Decode(1557292096 ^ 1557271212), headKeyObject);

                    // subHead collects fields taken from the first row and is added to model once,
                    // inside the first-row branch. entries collects one object per row and is
                    // added to model after the loop.
                    JObject subHead = new JObject();
                    JArray entries = new JArray();
                    // lineNo counts rows only so that the first row, and no other, fills the
                    // model-level fields.
                    short lineNo = 0;
                    string text;
                    int fieldIndex;
                    string fieldName;
                    JObject numberObject;

                    // With no rows the loop does nothing: model gets none of the first-row fields,
                    // entries stays empty, and the request is still sent.
                    while (reader.Read())
                    {
                        lineNo++;
                        JObject entry = new JObject();
                        if (lineNo == 1)
                        {
                            // First-row fields come from this row alone. Later rows may hold other
                            // values in those columns, but they are not read for them.
                            JObject headField = new JObject();
                            headField.Add(Resources.StringDecoder.Decode(-936252426 ^ -936251398), System.Convert.ToString(reader[Resources.StringDecoder.Decode(1824279551 ^ 1824269549)]));
                            model.Add(Resources.StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487494370), headField);

                            JObject lookupField = new JObject();
                            // ErpGateway.QueryFirstValue gets a column value, a decoded argument
                            // and headKey. Its result is stored as it is, even when empty.
                            text = ErpGateway.QueryFirstValue(System.Convert.ToString(reader[Resources.StringDecoder.Decode(-1576200930 >> 6 ^ -24618268)]), Resources.StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138890006), headKey);
                            lookupField.Add(Resources.StringDecoder.Decode(-15295715 ^ -15294703), text);
                            model.Add(Resources.StringDecoder.Decode(1164412270 ^ 1164440202), lookupField);
                            model.Add(Resources.StringDecoder.Decode(1612404971 ^ 1612419341), headKeyObject);
                            model.Add(Resources.StringDecoder.Decode(1508635977 ^ 1508604485), headKeyObject);

                            JObject orgField = new JObject();
                            // ErpGateway.QueryFirstInt turns orgKey into an integer, and the same
                            // orgField object is added under two keys.
                            orgField.Add(Resources.StringDecoder.Decode(unchecked(-(247494372)) ^ -247491592), ErpGateway.QueryFirstInt(orgKey));
                            model.Add(Resources.StringDecoder.Decode(unchecked(-(224897777)) ^ -224899079), orgField);
                            model.Add(Resources.StringDecoder.Decode(1277692173 << 3 ^ 1631605626), orgField);

                            JObject partnerField = new JObject();
                            partnerField.Add(Resources.StringDecoder.Decode(-1025690180 ^ -1025691216), partnerKey);
                            model.Add(Resources.StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591011714), partnerField);
                            model.Add(Resources.StringDecoder.Decode(-1644715538 ^ -1644729444), partnerField);
                            model.Add(Resources.StringDecoder.Decode(-1384095688 ^ -1384114342), Resources.StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035360440));
                            model.Add(Resources.StringDecoder.Decode(990159936 >> 6 ^ 15492375), headKeyObject);
                            model.Add(Resources.StringDecoder.Decode(1560397665 ^ 1560318623), Resources.StringDecoder.Decode(2131130859 << 2 ^ -65409726));
                            model.Add(Resources.StringDecoder.Decode(1612404971 ^ 1612420085), Resources.StringDecoder.Decode(unchecked(-(247494372)) ^ -247506432));

                            // Columns from the first row, fixed decoded values and
                            // ErpGateway.FindBillNumber(headKey) fill subHead.
                            text = System.Convert.ToString(reader[Resources.StringDecoder.Decode(420268606 << 5 ^ 563709340)]);
                            JObject currencyField = new JObject();
                            currencyField.Add(Resources.StringDecoder.Decode(unchecked(-(224897777)) ^ -224898813), text);
                            // headKeyObject also goes into subHead, followed by a fixed true flag.
                            subHead.Add(Resources.StringDecoder.Decode(-140707255 ^ -140758879), headKeyObject);
                            subHead.Add(Resources.StringDecoder.Decode(990159936 >> 6 ^ 15500427), currencyField);
                            subHead.Add(Resources.StringDecoder.Decode(1651179206 ^ 1651140652), true);
                            subHead.Add(Resources.StringDecoder.Decode(-976626665 ^ -976677217), Resources.StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626386075));

                            text = ErpGateway.FindBillNumber(headKey);
                            JObject billField = new JObject();
                            billField.Add(Resources.StringDecoder.Decode(308656770 ^ 308657806), text);
                            subHead.Add(Resources.StringDecoder.Decode(-599119846 ^ -148132951 ^ 727795993), billField);

                            text = System.Convert.ToString(reader[Resources.StringDecoder.Decode(-845747266 ^ -845797092)]);
                            JObject rateField = new JObject();
                            rateField.Add(Resources.StringDecoder.Decode(-1944616155 ^ -1944615127), text);
                            subHead.Add(Resources.StringDecoder.Decode(1251109136 >> 6 ^ 19563362), rateField);

                            JObject typeField = new JObject();
                            typeField.Add(Resources.StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120638355), Resources.StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144116251));
                            subHead.Add(Resources.StringDecoder.Decode(1740485071 ^ 1740455747), typeField);

                            double headRate = System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(-1482642865 ^ -1482685059)]);
                            subHead.Add(Resources.StringDecoder.Decode(-516919413 ^ -516890291), headRate);
                            subHead.Add(Resources.StringDecoder.Decode(-516919413 ^ -516884351), true);
                            model.Add(Resources.StringDecoder.Decode(-1644715538 ^ -1644729622), subHead);

                            // Columns whose first two characters equal one decoded prefix are
                            // copied to model as plain strings. Columns matching a second prefix
                            // become one-property objects. Each goes under the column name without
                            // its prefix. Every column name must be at least two characters long
                            // or Substring throws, and a stripped name must not repeat a property
                            // model already has, because JObject.Add throws on a duplicate.
                            for (fieldIndex = 0; fieldIndex < reader.FieldCount; fieldIndex++)
                            {
                                fieldName = reader.GetName(fieldIndex);
                                if (fieldName.Substring(0, 2) == Resources.StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487491848))
                                {
                                    model.Add(fieldName.Substring(2, fieldName.Length - 2), System.Convert.ToString(reader[fieldName]));
                                }
                                if (fieldName.Substring(0, 2) == Resources.StringDecoder.Decode(-1644715538 ^ -1644701300))
                                {
                                    numberObject = new JObject();
                                    numberObject[Resources.StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474757397)] = System.Convert.ToString(reader[fieldName]);
                                    model.Add(fieldName.Substring(2, fieldName.Length - 2), numberObject);
                                }
                            }
                        }

                        // Each entry starts with a fixed decoded property and then takes its
                        // fields from the current row.
                        entry.Add(Resources.StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883793143), Resources.StringDecoder.Decode(564799343 ^ 564849747));

                        text = System.Convert.ToString(reader[Resources.StringDecoder.Decode(-1578886959 ^ -1578880551)]);
                        JObject materialField = new JObject();
                        materialField.Add(Resources.StringDecoder.Decode(149741408 ^ 149740396), text);
                        entry.Add(Resources.StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144102595), materialField);

                        // When this column is empty, including DBNull (which Convert.ToString
                        // turns into an empty string), both it and its companion column are left
                        // out of the entry.
                        text = System.Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922519984)]);
                        if (text != "")
                        {
                            entry.Add(Resources.StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144102503), text);
                            entry.Add(Resources.StringDecoder.Decode(unchecked(-(643147530)) ^ -643162088), System.Convert.ToString(reader[Resources.StringDecoder.Decode(1740485071 ^ 1740478655)]));
                        }

                        text = System.Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535327740)]);
                        entry.Add(Resources.StringDecoder.Decode(420268606 << 5 ^ 563732498), text);

                        // Called for every row with a column value and headKey, in the same form
                        // as the reference checks in RunImport.
                        ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218771050), System.Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259715966)]), headKey, IntSettings2.PollIntervalMs);

                        // regionField and endpointField come from StringSettings rather than the
                        // row, so every entry of every record carries the same values. regionField
                        // is attached under two keys.
                        JObject regionField = new JObject();
                        regionField.Add(Resources.StringDecoder.Decode(unchecked(-(247494372)) ^ -247493360), StringSettings.RegionCode);
                        entry.Add(Resources.StringDecoder.Decode(unchecked(-(-788213537)) ^ 788223921), regionField);
                        entry.Add(Resources.StringDecoder.Decode(539804118 ^ 539777306), regionField);

                        JObject endpointField = new JObject();
                        endpointField.Add(Resources.StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535322832), StringSettings.EndpointUrl);
                        entry.Add(Resources.StringDecoder.Decode(unchecked(-(643147530)) ^ -643112524), endpointField);

                        double quantity = System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138892852)]);
                        double amount = System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(-853083340 ^ -853118340)]);
                        entry.Add(Resources.StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551391145), quantity);

                        // The stored price is one column divided by one plus another column over
                        // 100. For example, 113 and 13 give 113 / 1.13 = 100, and a second column
                        // of 0 leaves the price unchanged. A second column of -100 divides by
                        // zero, which for doubles gives infinity or NaN instead of throwing.
                        double netPrice = System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149393309)]) / (1d + System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(unchecked(-(-222785620)) ^ 222779664)]) / 100d);
                        entry.Add(Resources.StringDecoder.Decode(-516919413 ^ -516942043), netPrice);

                        text = System.Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952951763)]);
                        // This field is added only for a non-empty value, so DBNull leaves it out.
                        if (text != "")
                        {
                            JObject optionalField = new JObject();
                            optionalField.Add(Resources.StringDecoder.Decode(1340944928 ^ 1340945964), text);
                            entry.Add(Resources.StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668917030), optionalField);
                        }

                        text = System.Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149422577)]);
                        JObject unitField = new JObject();
                        unitField.Add(Resources.StringDecoder.Decode(1651179206 ^ 1651178186), text);
                        entry.Add(Resources.StringDecoder.Decode(-140707255 ^ -140737727), unitField);

                        // This value is nested two levels deep: auxValue sits inside auxField.
                        text = System.Convert.ToString(reader[Resources.StringDecoder.Decode(-516919413 ^ -516947603)]);
                        JObject auxField = new JObject();
                        JObject auxValue = new JObject();
                        auxValue.Add(Resources.StringDecoder.Decode(-122797193 ^ -122796165), text);
                        auxField.Add(Resources.StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623835104), auxValue);
                        entry.Add(Resources.StringDecoder.Decode(751647727 ^ 751649445), auxField);

                        // Fixed values and flags that are the same for every row.
                        JObject fixedField = new JObject();
                        fixedField.Add(Resources.StringDecoder.Decode(~-1508531829 ^ 1508530808), Resources.StringDecoder.Decode(-1375058067 ^ -1375045549));
                        entry.Add(Resources.StringDecoder.Decode(1164412270 ^ 1164397038), fixedField);
                        entry.Add(Resources.StringDecoder.Decode(-140707255 ^ -140757235), false);
                        entry.Add(Resources.StringDecoder.Decode(-9192908 >> 6 ^ -196024), Resources.StringDecoder.Decode(1251109136 >> 6 ^ 19551886));
                        entry.Add(Resources.StringDecoder.Decode(~-1307809919 ^ 1307792578), false);
                        entry.Add(Resources.StringDecoder.Decode(1264330365 ^ 1264398343), amount);

                        // channelField takes StringSettings.ChannelName, which is the same for
                        // every entry.
                        JObject channelField = new JObject();
                        channelField.Add(Resources.StringDecoder.Decode(2141654226 << 4 ^ -93271764), StringSettings.ChannelName);
                        entry.Add(Resources.StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511222510), channelField);
                        entry.Add(Resources.StringDecoder.Decode(-74199989 ^ -74261847), false);

                        double lineRate = System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(-217439239 ^ -217412413)]);
                        entry.Add(Resources.StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100571027), lineRate);
                        // Convert.ToInt16 throws OverflowException for values outside -32768 to
                        // 32767 and, like the double conversions, fails on DBNull.
                        short lineFlag = System.Convert.ToInt16(reader[Resources.StringDecoder.Decode(-1804364295 ^ -1804354371)]);
                        entry.Add(Resources.StringDecoder.Decode(1264330365 ^ 1264380711), lineFlag);
                        entry.Add(Resources.StringDecoder.Decode(936446317 << 2 ^ -549132084), headKeyObject);

                        // Called once per row with a string, an Int64 and a string from the row;
                        // Convert.ToInt64 throws on DBNull.
                        ErpGateway.TryLoadInventory(reader[Resources.StringDecoder.Decode(1824279551 ^ 1824295309)].ToString(), Convert.ToInt64(reader[Resources.StringDecoder.Decode(1050486580 ^ 1050535242)]), reader[Resources.StringDecoder.Decode(~-1186437358 ^ 1186443749)].ToString());

                        // Rate fields are added only when SessionState.StartTicks is nonzero; when
                        // it is 0 the entry carries none of them.
                        if (SessionState.StartTicks != 0L)
                        {
                            entry.Add(Resources.StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136651089), Resources.StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222209138));
                            entry.Add(Resources.StringDecoder.Decode(unchecked(-(-551428635)) ^ 551499131), reader[Resources.StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952913783)].ToString());
                            entry.Add(Resources.StringDecoder.Decode(1277692173 << 3 ^ 1631708422), reader[Resources.StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551414393)].ToString());

                            JArray rateEntries = new JArray();
                            JObject rateEntry = new JObject();
                            // LoadRates runs again for every row, with a new login and query each
                            // time. It must run before SessionState.DiscountRate and TaxRate are
                            // read below, because it is what sets them. If its login fails, both
                            // keep the values an earlier call left.
                            LoadRates(SessionState.StartTicks, SessionState.EndTicks);
                            entry.Add(Resources.StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275159691), SessionState.DiscountRate);
                            rateEntry.Add(Resources.StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695158086), Resources.StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623846210));
                            rateEntry.Add(Resources.StringDecoder.Decode(1277692173 << 3 ^ 1631708564), Resources.StringDecoder.Decode(-122797193 ^ -122749585));
                            // The rate entry holds the start and end ticks, SessionState.TaxRate
                            // and this row's amount, and is wrapped in a one-element array.
                            rateEntry.Add(Resources.StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007049048), SessionState.StartTicks);
                            rateEntry.Add(Resources.StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144189973), SessionState.EndTicks);
                            rateEntry.Add(Resources.StringDecoder.Decode(~971459849 ^ -971432586), SessionState.TaxRate);
                            rateEntry.Add(Resources.StringDecoder.Decode(-1944616155 ^ -1944703763), amount);
                            rateEntries.Add(rateEntry);
                            entry.Add(Resources.StringDecoder.Decode(-810081490 ^ -810118364), rateEntries);
                        }

                        // The same prefix rules as for model apply here, copying columns onto each
                        // entry. A stripped name must not repeat a property the entry already has.
                        for (fieldIndex = 0; fieldIndex < reader.FieldCount; fieldIndex++)
                        {
                            fieldName = reader.GetName(fieldIndex);
                            if (fieldName.Substring(0, 2) == Resources.StringDecoder.Decode(378943817 ^ 378946995))
                            {
                                entry.Add(fieldName.Substring(2, fieldName.Length - 2), System.Convert.ToString(reader[fieldName]));
                            }
                            if (fieldName.Substring(0, 2) == Resources.StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511281454))
                            {
                                numberObject = new JObject();
                                numberObject[Resources.StringDecoder.Decode(1557292096 ^ 1557291084)] = System.Convert.ToString(reader[fieldName]);
                                entry.Add(fieldName.Substring(2, fieldName.Length - 2), numberObject);
                            }
                        }
                        entries.Add(entry);
                    }
                    // entries goes onto model after all rows, and model goes onto the request
                    // last, so the request holds one entry per row.
                    model.Add(Resources.StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120578441), entries);
                    saveRequest.Add(Resources.StringDecoder.Decode(539804118 ^ 539805310), model);

                    // Serialized without indentation. One decoded substring is then replaced
                    // everywhere in the text, including inside values taken from the database.
                    string json = ((JToken)saveRequest).ToString(global::Newtonsoft.Json.Formatting.None, new JsonConverter[0]);
                    json = json.Replace(Resources.StringDecoder.Decode(-976626665 ^ -976641763), Resources.StringDecoder.Decode(~-1186437358 ^ 1186457053));
                    string saveResult = client.Save(formId, json);
                    JObject resultObject = JObject.Parse(saveResult);
                    // The reply must contain this three-level path ending in a boolean. A missing
                    // level gives null, and the next chained indexer throws.
                    bool success = resultObject[Resources.StringDecoder.Decode(463176879 ^ 463176513)][Resources.StringDecoder.Decode(-845747266 ^ -845747136)][Resources.StringDecoder.Decode(1050486580 ^ 1050488618)].Value<bool>();
                    if (success)
                    {
                        // On success, the id is an integer at a two-level path, and the number
                        // comes from the first element of an array in the reply, which must have
                        // at least one element.
                        int id = resultObject[Resources.StringDecoder.Decode(-459297281 ^ -459298287)][Resources.StringDecoder.Decode(1557292096 ^ 1557292570)].Value<int>();
                        JArray successEntities = JArray.Parse(resultObject[Resources.StringDecoder.Decode(-140707255 ^ -140706393)][Resources.StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474751653)].ToString());
                        string number = successEntities[0][Resources.StringDecoder.Decode(-853083340 ^ -853111784)].ToString();
                        // A rejected submit or audit goes on to the failure path below with its own reply.
                        resultObject = JObject.Parse(client.Submit(Resources.StringDecoder.Decode(990159936 >> 6 ^ 15533725), Resources.StringDecoder.Decode(-74199989 ^ -74202097) + number + Resources.StringDecoder.Decode(~-1508531829 ^ 1508529910)));
                        if (resultObject[Resources.StringDecoder.Decode(463176879 ^ 463176513)][Resources.StringDecoder.Decode(-845747266 ^ -845747136)][Resources.StringDecoder.Decode(1050486580 ^ 1050488618)].Value<bool>())
                        {
                            // Audit runs only when Submit succeeded, and it reuses the number
                            // returned by Save.
                            resultObject = JObject.Parse(client.Audit(Resources.StringDecoder.Decode(420268606 << 5 ^ 563631052), Resources.StringDecoder.Decode(-1644715538 ^ -1644713558) + number + Resources.StringDecoder.Decode(-1066751833 ^ -1066753603)));
                        }
                        if (resultObject[Resources.StringDecoder.Decode(463176879 ^ 463176513)][Resources.StringDecoder.Decode(-845747266 ^ -845747136)][Resources.StringDecoder.Decode(1050486580 ^ 1050488618)].Value<bool>())
                        {
                            // Success writes the id and number to txtlog. Only when
                            // SessionState.IsPosted is set does it also scroll txtlog to its end
                            // and switch the tab control to index 1.
                            TextBox successLog = OwnerForm.txtlog;
                            successLog.Text = successLog.Text + Resources.StringDecoder.Decode(-74199989 ^ -74201259) + id + Resources.StringDecoder.Decode(629784192 >> 5 ^ 19678916) + number + Resources.StringDecoder.Decode(-1375058067 ^ -1375058589);
                            if (SessionState.IsPosted)
                            {
                                OwnerForm.txtlog.Focus();
                                OwnerForm.txtlog.Select(OwnerForm.txtlog.TextLength, 0);
                                OwnerForm.txtlog.ScrollToCaret();
                                OwnerForm.MainTabControl.SelectedIndex = 1;
                            }
                            return true;
                        }
                    }

                    // The message comes from the first element of an error array in the latest
                    // reply, so that reply must hold at least one error or the indexing throws.
                    JArray errors = JArray.Parse(resultObject[Resources.StringDecoder.Decode(-976626665 ^ -976626695)][Resources.StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626389523)][Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643454991)].ToString());
                    string errorMessage = errors[0][Resources.StringDecoder.Decode(1456900792 ^ 1456898220)].ToString();
                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + Resources.StringDecoder.Decode(unchecked(-(643147530)) ^ -643139546) + errorMessage + Resources.StringDecoder.Decode(1295153676 ^ 1295153154);
                    OwnerForm.Txterr.Focus();
                    OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                    OwnerForm.Txterr.ScrollToCaret();
                    // Each failed record switches the tab control to index 2, and RunImport then
                    // appends its own failure line for the same row.
                    OwnerForm.MainTabControl.SelectedIndex = 2;
                    return false;
                }

                // Reached only when the login value is not 1. Nothing is added to Txterr here, but
                // RunImport still appends its failure line for the row.
                return false;

            }
            finally
            {
                // Runs on every return and on exceptions, so each call to SaveBill releases its
                // connection.
                if (connection != null)
                {
                    ((IDisposable)connection).Dispose();
                }
            }

        }





        /// <summary>
        /// Fetches two rates for a ticks range through a new login and one ExecuteBillQuery call,
        /// and stores them in SessionState.DiscountRate and SessionState.TaxRate for SaveBill to
        /// read. It changes nothing when the login value is not 1.
        /// </summary>
        private void LoadRates(long startTicks, long endTicks)
        {
            K3CloudApiClient client;
            client = new K3CloudApiClient(SessionState.ServerAddress);
            string loginResult;
            loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);


            int resultType;
            // JObject.Value<int> reads the login result under a decoded key; only 1 goes on to the
            // query.
            resultType = JObject.Parse(loginResult).Value<int>(Resources.StringDecoder.Decode(1295153676 ^ 1295153178));



            if (resultType == 1)
            {
                string formId = Resources.StringDecoder.Decode(-74199989 ^ -74220985);

                string fieldKeys = Resources.StringDecoder.Decode(378943817 ^ 379029525);

                string filter;
                // The filter places decoded text around startTicks and endTicks, which appear as
                // their decimal digits; values 100 and 200, for example, appear as 100 and 200.
                filter = Resources.StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259669898) + startTicks + Resources.StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718732198) + endTicks;

                // The empty ordering and the zero top count, start row and limit are sent exactly
                // as set.
                string orderBy;
                orderBy = "";


                int topRowCount;
                topRowCount = 0;

                int startRow;
                startRow = 0;

                int limit;
                limit = 0;

                JObject query;
                query = new JObject();
                query.Add(Resources.StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551376463), formId);
                query.Add(Resources.StringDecoder.Decode(~-1307809919 ^ 1307829802), fieldKeys);
                query.Add(Resources.StringDecoder.Decode(-553220053 ^ -553191871), filter);
                query.Add(Resources.StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33225945), orderBy);
                query.Add(Resources.StringDecoder.Decode(unchecked(-(-551428635)) ^ 551443643), topRowCount);
                query.Add(Resources.StringDecoder.Decode(1411227564 ^ 1411244310), startRow);
                query.Add(Resources.StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144104059), limit);
                string queryJson;
                queryJson = ((JToken)query).ToString(global::Newtonsoft.Json.Formatting.None,
new JsonConverter[0]);

                // ExecuteBillQuery returns one list of values for each matching row.
                List<List<object>> rows = client.ExecuteBillQuery(queryJson);
                int count;
                count = rows.Count;
                if (count == 1)
                {
                    List<object> row;
                    row = rows[0];

                    SessionState.DiscountRate = System.Convert.ToDouble(row[0]);
                    SessionState.TaxRate = System.Convert.ToDouble(row[1]);
                }
                else
                {
                    SessionState.DiscountRate = 0;
                    SessionState.TaxRate = 0;
                }

            }


            return;
        }


    }

}
