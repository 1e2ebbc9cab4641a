/*
 * Checks an import source through OleDb and then posts each bill to a Kingdee K3Cloud server
 * through its Web API client, reporting progress and errors on a host form. RunImport is the only
 * public entry point. It first checks that every required column is present. When
 * SessionState.IsApproved is set, it then runs several lookup passes through ErpGateway and
 * LoadSourceEntry, and only then calls ImportBill once per source row. ImportBill and
 * LoadSourceEntry each log in with their own K3CloudApiClient. LoadSourceEntry passes its result
 * to ImportBill through SessionState, so it must run just before the fields it sets are read.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using App.Records;
using App.IntSettings;
using K3Cloud.Integration;

namespace ImportTool
{
    /// <summary>
    /// Holds no state except the HostForm reference, so one instance can run RunImport again once a
    /// run has returned; each run clears the log boxes at its start.
    /// </summary>
    internal sealed class BillImporter
    {
        /// <summary>
        /// Must be assigned before RunImport is called, because every label, text box, progress bar
        /// and tab change is made through this form; a null value fails at the first UI write after
        /// the row gate.
        /// </summary>
        public K3Cloud数据接口.MainForm HostForm;

        /// <summary>
        /// Runs in three stages that share checksPassed: column check, optional lookup passes, then
        /// the import loop. A failure in either of the first two stages stops before any bill is
        /// saved. Everything runs on the calling thread, so the form repaints only through the
        /// explicit Refresh and Application.DoEvents calls.
        /// </summary>
        public void RunImport()
        {
            // Filled twice, once by the counting query in the lookup passes and again by the
            // counting query of the import stage; each time it sets the progress bar Maximum
            // before the matching read loop starts.
            int rowCount = 0;
            // Filled from DateAndTime.DateDiff near the end of the import and then divided by 60.0
            // for display; it stays 0 on every path that returns early.
            double elapsedSeconds = 0;
            // Left at its default until after the row gate, so the time measured starts only once
            // a run has been accepted.
            DateTime startTime = default(DateTime);
            // Shared by all check stages: the column check and every lookup pass set it to false
            // on a problem but keep going, so a single run reports all problems at once.
            bool checksPassed;
            // One slot per entry of the required-column map, indexed by the number stored with
            // each column name; a slot turns true when a column with that name comes back from the
            // schema query.
            bool[] columnFound = new bool[26];
            // Refuses the run when SessionState.RowCount is above 10 and slot 40 of
            // SessionState.ValidFlags is false; with RowCount 10 or less the flag is not looked
            // at.
            if (SessionState.RowCount > 10 && !SessionState.ValidFlags[40])
            {
                // Shows a warning with decoded text and title, then leaves before any box is
                // cleared or any connection is opened.
                MessageBox.Show(
                    Resources.StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623808252),
                    Resources.StringDecoder.Decode(-12474357 ^ -12474321),
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // Taken after the gate so the elapsed time shown at the end covers checks and import
            // but not a refused start.
            startTime = DateTime.Now;
            // The label stays visible for the whole run and shows which stage is currently
            // working.
            HostForm.Lb.Visible = true;
            HostForm.Lb.Text = Resources.StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487481714);
            // Both boxes are emptied before new headers are appended, so text from an earlier run
            // does not mix with this one.
            HostForm.Txterr.Text = "";
            HostForm.txtlog.Text = "";
            // The error box is built by appending, so these header lines come first and every
            // later error message lands below them.
            HostForm.Txterr.Text = HostForm.Txterr.Text +
                                   Resources.StringDecoder.Decode(629784192 >> 5 ^ 19673768);
            HostForm.Txterr.Text = HostForm.Txterr.Text +
                                   Resources.StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922514202);
            // Forces a repaint now, because the database work that follows blocks the UI thread
            // and the form would otherwise show stale text.
            HostForm.Txterr.Refresh();
            HostForm.txtlog.Text = HostForm.txtlog.Text +
                                   Resources.StringDecoder.Decode(-1529850518 >> 1 ^ -764914199);
            HostForm.txtlog.Text = HostForm.txtlog.Text +
                                   Resources.StringDecoder.Decode(-1576200930 >> 6 ^ -24628212);
            HostForm.txtlog.Refresh();
            // Starts true; only the missing-column loop below can turn it false during this stage.
            checksPassed = true;
            HostForm.Lb.Refresh();
            HostForm.Refresh();
            // The connection string is SessionState.ServerVersion converted to text; this
            // connection is used only for the column check and is disposed at the end of the
            // block.
            using (OleDbConnection connection =
                   new OleDbConnection(Convert.ToString(SessionState.ServerVersion)))
            {
                connection.Open();
                // The query text is put together from decoded pieces with
                // SessionState.ClientVersion spliced in between them as plain text.
                string sql = Resources.StringDecoder.Decode(~1518635174 ^ -1518634699);
                sql = sql + Resources.StringDecoder.Decode(-1482642865 ^ -1482644277) +
                      SessionState.ClientVersion +
                      Resources.StringDecoder.Decode(149741408 ^ 149737974);
                OleDbCommand command = new OleDbCommand(Convert.ToString(sql), connection);
                // A timeout of 0 lets this query wait without limit; the later commands in this
                // method do not set it and use the provider default.
                command.CommandTimeout = 0;
                OleDbDataReader reader = command.ExecuteReader();
                DataTable table = new DataTable();
                // Only the column collection of this table is examined, so the rows it loads do
                // not matter for the check.
                table.Load(reader);
                // Walks every column returned by the schema query and marks the matching slot of
                // columnFound.
                for (int i = 0; i <= table.Columns.Count - 1; i++)
                {
                    string columnName = table.Columns[i].ColumnName;
                    if (columnName != null)
                    {
                        // The map is built lazily the first time a column name is tested and kept
                        // in ColumnMap.RequiredColumns, so later runs reuse it without rebuilding.
                        if (ColumnMap.RequiredColumns == null)
                        {
                            // The capacity of 24 matches the 24 Add calls below; Dictionary.Add
                            // throws an ArgumentException if two decoded names came out equal.
                            var map = new Dictionary<string, int>(24);
                            map.Add(Resources.StringDecoder.Decode(
                                unchecked(2006814897 - -619221261) ^ -1668919514), 0);
                            map.Add(Resources.StringDecoder.Decode(1411227564 ^ 1411248396), 1);
                            map.Add(Resources.StringDecoder.Decode(463176879 ^ 463202823), 2);
                            map.Add(Resources.StringDecoder.Decode(539804118 ^ 539799398), 3);
                            map.Add(Resources.StringDecoder.Decode(-982309192 ^ -982315088), 4);
                            map.Add(Resources.StringDecoder.Decode(1264330365 ^ 1264339143), 5);
                            map.Add(Resources.StringDecoder.Decode(1651179206 ^ 1651150852), 6);
                            map.Add(Resources.StringDecoder.Decode(-810081490 ^ -810070558), 7);
                            map.Add(Resources.StringDecoder.Decode(1508635977 ^ 1508613023), 8);
                            map.Add(Resources.StringDecoder.Decode(
                                unchecked(-(1591876197)) ^ -1591899323), 9);
                            map.Add(Resources.StringDecoder.Decode(245029868 ^ 245032634), 10);
                            map.Add(Resources.StringDecoder.Decode(
                                unchecked(629256133 + -1749863140) ^ -1120630265), 11);
                            map.Add(Resources.StringDecoder.Decode(378943817 ^ 378951611), 12);
                            map.Add(Resources.StringDecoder.Decode(
                                unchecked(-877505358 - 1572050924) ^ 1845401014), 13);
                            map.Add(Resources.StringDecoder.Decode(1557292096 ^ 1557297016), 14);
                            map.Add(Resources.StringDecoder.Decode(1456900792 ^ 1456923718), 15);
                            map.Add(Resources.StringDecoder.Decode(1340944928 ^ 1340955942), 16);
                            map.Add(Resources.StringDecoder.Decode(-758617702 ^ -758635984), 17);
                            map.Add(Resources.StringDecoder.Decode(
                                unchecked(-877505358 - 1572050924) ^ 1845416916), 18);
                            map.Add(Resources.StringDecoder.Decode(
                                -1410744610 ^ -735728021 ^ 2144103155), 19);
                            map.Add(Resources.StringDecoder.Decode(308656770 ^ 308658426), 20);
                            map.Add(Resources.StringDecoder.Decode(1889502137 ^ 1889532221), 21);
                            map.Add(Resources.StringDecoder.Decode(-958320926 ^ -958310664), 22);
                            map.Add(Resources.StringDecoder.Decode(1241922757 ^ 1241919365), 23);
                            // Published only after all 24 entries are added, so a partial map is
                            // never stored.
                            ColumnMap.RequiredColumns = map;
                        }

                        int columnIndex;
                        // The lookup uses the default string comparer, so it is exact and
                        // case-sensitive; a column whose name is not in the map is ignored without
                        // any message.
                        if (ColumnMap.RequiredColumns.TryGetValue(columnName, out columnIndex))
                        {
                            // Each case sets the slot whose index equals the mapped number, so a
                            // found column always marks exactly its own slot.
                            switch (columnIndex)
                            {
                                case 0:
                                    columnFound[0] = true;
                                    break;
                                case 1:
                                    columnFound[1] = true;
                                    break;
                                case 2:
                                    columnFound[2] = true;
                                    break;
                                case 3:
                                    columnFound[3] = true;
                                    break;
                                case 4:
                                    columnFound[4] = true;
                                    break;
                                case 5:
                                    columnFound[5] = true;
                                    break;
                                case 6:
                                    columnFound[6] = true;
                                    break;
                                case 7:
                                    columnFound[7] = true;
                                    break;
                                case 8:
                                    columnFound[8] = true;
                                    break;
                                case 9:
                                    columnFound[9] = true;
                                    break;
                                case 10:
                                    columnFound[10] = true;
                                    break;
                                case 11:
                                    columnFound[11] = true;
                                    break;
                                case 12:
                                    columnFound[12] = true;
                                    break;
                                case 13:
                                    columnFound[13] = true;
                                    break;
                                case 14:
                                    columnFound[14] = true;
                                    break;
                                case 15:
                                    columnFound[15] = true;
                                    break;
                                case 16:
                                    columnFound[16] = true;
                                    break;
                                case 17:
                                    columnFound[17] = true;
                                    break;
                                case 18:
                                    columnFound[18] = true;
                                    break;
                                case 19:
                                    columnFound[19] = true;
                                    break;
                                case 20:
                                    columnFound[20] = true;
                                    break;
                                case 21:
                                    columnFound[21] = true;
                                    break;
                                case 22:
                                    columnFound[22] = true;
                                    break;
                                case 23:
                                    columnFound[23] = true;
                                    break;
                            }
                        }
                    }
                }

                // Second pass over columnFound: every slot still false adds one message, so all
                // missing columns are listed instead of only the first one.
                for (int i = 0; i <= columnFound.Length - 1; i++)
                {
                    if (!columnFound[i])
                    {
                        // Messages are appended in slot order; for example, if slots 3 and 7 are
                        // missing, the message for 3 comes before the one for 7 and checksPassed
                        // ends false.
                        switch (i)
                        {
                            case 0:
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Resources.StringDecoder.Decode(1277692173 << 3 ^ 1631594358);
                                checksPassed = false;
                                break;
                            case 1:
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Resources.StringDecoder.Decode(1560397665 ^ 1560389671);
                                checksPassed = false;
                                break;
                            case 2:
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Resources.StringDecoder.Decode(
                                                           unchecked(-1386725872 + -1758807913) ^ 1149409737);
                                checksPassed = false;
                                break;
                            case 3:
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Resources.StringDecoder.Decode(378943817 ^ 378951391);
                                checksPassed = false;
                                break;
                            case 4:
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Resources.StringDecoder.Decode(1879443545 ^ 1879450061);
                                checksPassed = false;
                                break;
                            case 5:
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Resources.StringDecoder.Decode(~971459849 ^ -971449034);
                                checksPassed = false;
                                break;
                            case 6:
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Resources.StringDecoder.Decode(
                                                           unchecked(-(1487481694)) ^ -1487488182);
                                checksPassed = false;
                                break;
                            case 7:
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Resources.StringDecoder.Decode(
                                                           unchecked(-140405765 - 410958854) ^ -551376921);
                                checksPassed = false;
                                break;
                            case 8:
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Resources.StringDecoder.Decode(-1770644296 ^ -1770623868);
                                checksPassed = false;
                                break;
                            case 9:
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Resources.StringDecoder.Decode(
                                                           unchecked(-(-551428635)) ^ 551441023);
                                checksPassed = false;
                                break;
                            case 10:
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Resources.StringDecoder.Decode(1411227564 ^ 1411228354);
                                checksPassed = false;
                                break;
                            case 11:
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Resources.StringDecoder.Decode(1321775076 ^ 1321787240);
                                checksPassed = false;
                                break;
                            case 12:
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Resources.StringDecoder.Decode(
                                                           unchecked(922480922 - -296287536) ^ 1218748146);
                                checksPassed = false;
                                break;
                            case 13:
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Resources.StringDecoder.Decode(1557292096 ^ 1557286588);
                                checksPassed = false;
                                break;
                            case 14:
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Resources.StringDecoder.Decode(
                                                           unchecked(-(1591876197)) ^ -1591873341);
                                checksPassed = false;
                                break;
                            case 15:
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Resources.StringDecoder.Decode(1604961519 ^ 1604957195);
                                checksPassed = false;
                                break;
                            case 16:
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Resources.StringDecoder.Decode(
                                                           1437600474 ^ -1894121271 ^ -626361569);
                                checksPassed = false;
                                break;
                            case 17:
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Resources.StringDecoder.Decode(1340944928 ^ 1340963298);
                                checksPassed = false;
                                break;
                            case 18:
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Resources.StringDecoder.Decode(629784192 >> 5 ^ 19676364);
                                checksPassed = false;
                                break;
                            case 19:
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Resources.StringDecoder.Decode(1651179206 ^ 1651147176);
                                checksPassed = false;
                                break;
                            case 20:
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Resources.StringDecoder.Decode(
                                                           1437600474 ^ -1894121271 ^ -626362999);
                                checksPassed = false;
                                break;
                            case 21:
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Resources.StringDecoder.Decode(-1770644296 ^ -1770626178);
                                checksPassed = false;
                                break;
                            case 22:
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Resources.StringDecoder.Decode(
                                                           unchecked(399096865 + -990121865) ^ -591015062);
                                checksPassed = false;
                                break;
                            case 23:
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Resources.StringDecoder.Decode(-976626665 ^ -976631401);
                                checksPassed = false;
                                break;
                        }
                    }
                }

                // The table and reader are released before the using block disposes the
                // connection.
                table.Dispose();
                reader.Close();
            }

            // A missing column blocks both the lookup passes and the import; the user gets a
            // message box and the error tab.
            if (!checksPassed)
            {
                Interaction.MsgBox(
                    Resources.StringDecoder.Decode(539804118 ^ 539807452),
                    MsgBoxStyle.OkOnly,
                    Resources.StringDecoder.Decode(1314915865 ^ 1314915901));
                // Clears the stage text so the label does not suggest that work is still running.
                HostForm.Lb.Text = "";
                HostForm.Lb.Refresh();
                // The tab at index 2 is selected whenever errors are written to Txterr in this
                // class, so the user lands on the messages.
                HostForm.MainTabControl.SelectedIndex = 2;
                HostForm.Refresh();
            }
            else
            {
                // When IsApproved is false, all lookup passes are skipped and the run goes
                // straight to the import stage.
                if (SessionState.IsApproved)
                {
                    checksPassed = true;
                    // A second connection used for every lookup pass; the passes run one after
                    // another on it, reusing the same command object.
                    using (OleDbConnection connection =
                           new OleDbConnection(Convert.ToString(SessionState.ServerVersion)))
                    {
                        connection.Open();
                        // First lookup pass: each row of this query is checked with
                        // ErpGateway.TryLoadBill2.
                        string sql = Resources.StringDecoder.Decode(271989741 << 2 ^ 1087938248);
                        sql = sql + Resources.StringDecoder.Decode(-976626665 ^ -976628917) +
                              SessionState.ClientVersion +
                              Resources.StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120627371);
                        OleDbCommand command = new OleDbCommand(Convert.ToString(sql), connection);
                        // No CommandTimeout is set here, so this command uses the provider
                        // default, unlike the schema query.
                        OleDbDataReader reader = command.ExecuteReader();
                        // The label names the pass that is running before its loop starts.
                        HostForm.Lb.Text = Resources.StringDecoder.Decode(1321775076 ^ 1321786938);
                        HostForm.Lb.Refresh();
                        // Reads rows one at a time; each miss is reported and the loop carries on,
                        // so every bad row in the pass is listed.
                        while (reader.Read())
                        {
                            // Lets the form process pending messages between rows so the window
                            // keeps repainting during long passes.
                            Application.DoEvents();
                            // Passes a decoded first argument, two column values of the current
                            // row and IntSettings2.TimeoutSeconds; a false result counts as a
                            // miss.
                            bool found = ErpGateway.TryLoadBill2(
                                Resources.StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222179472),
                                Convert.ToString(reader[Resources.StringDecoder.Decode(1879443545 ^ 1879467655)]),
                                Convert.ToString(reader[Resources.StringDecoder.Decode(
                                    unchecked(-(-222785620)) ^ 222764882)]),
                                IntSettings2.TimeoutSeconds);
                            if (!found)
                            {
                                // The message wraps a column value of the row in decoded text so
                                // the user can tell which row failed.
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Resources.StringDecoder.Decode(1897733698 << 4 ^ 298969536) +
                                                       Convert.ToString(reader[Resources.StringDecoder.Decode(
                                                           unchecked(-(643147530)) ^ -643156440)]) +
                                                       Resources.StringDecoder.Decode(
                                                           -2018711621 ^ -145001115 ^ 1895293744);
                                // Repaints the error box at once instead of waiting for the loop
                                // to finish.
                                HostForm.Txterr.Refresh();
                                HostForm.MainTabControl.SelectedIndex = 2;
                                HostForm.Txterr.Focus();
                                // Moving the caret to the end and scrolling to it keeps the newest
                                // message in view.
                                HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                HostForm.Txterr.ScrollToCaret();
                                // Marks the run as failed but does not stop the loop; the decision
                                // is made once after the last pass.
                                checksPassed = false;
                                Application.DoEvents();
                            }
                        }

                        // The reader is closed before the command runs again, so only one reader
                        // is open on the connection at a time.
                        reader.Close();
                        sql = Resources.StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33161793);
                        sql = unchecked(sql + Resources.StringDecoder.Decode(51857068 - 526615493 ^ -474755653) +
                                        SessionState.ClientVersion +
                                        Resources.StringDecoder.Decode(-27575765 + -8800791 ^ -36389844));
                        // The same command object is reused with new text for each pass.
                        command.CommandText = sql;
                        reader = command.ExecuteReader();
                        HostForm.Lb.Text = Resources.StringDecoder.Decode(unchecked(-(224897777)) ^ -224864937);
                        HostForm.Lb.Refresh();
                        while (reader.Read())
                        {
                            Application.DoEvents();
                            // Second pass: same pattern as the first, with IntSettings2.BatchSize
                            // as the last argument.
                            bool found = ErpGateway.TryLoadBill2(
                                Resources.StringDecoder.Decode(unchecked(-(-551428635)) ^ 551448187),
                                Convert.ToString(reader[Resources.StringDecoder.Decode(~-1186437358 ^ 1186452295)]),
                                Convert.ToString(reader[Resources.StringDecoder.Decode(-1944616155 ^ -1944589277)]),
                                IntSettings2.BatchSize);
                            if (!found)
                            {
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Resources.StringDecoder.Decode(1277692173 << 3 ^ 1631602056) +
                                                       Convert.ToString(reader[Resources.StringDecoder.Decode(
                                                           751647727 ^ 751661125)]) +
                                                       Resources.StringDecoder.Decode(1513663460 ^ 1513630606);
                                HostForm.Txterr.Refresh();
                                HostForm.MainTabControl.SelectedIndex = 2;
                                HostForm.Txterr.Focus();
                                HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                HostForm.Txterr.ScrollToCaret();
                                checksPassed = false;
                                Application.DoEvents();
                            }
                        }

                        // Closing here frees the connection for the next pass.
                        reader.Close();
                        sql = Resources.StringDecoder.Decode(-1967494588 ^ -1967515438);
                        sql = string.Concat(sql,
                            Resources.StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100554209),
                            SessionState.ClientVersion,
                            Resources.StringDecoder.Decode(-140707255 ^ -140736377));
                        command.CommandText = Convert.ToString(sql);
                        reader = command.ExecuteReader();
                        HostForm.Lb.Text = Resources.StringDecoder.Decode(1269474787 ^ 1269478037);
                        HostForm.Lb.Refresh();
                        while (reader.Read())
                        {
                            Application.DoEvents();
                            // Third pass: the last argument is the literal 1 instead of a setting.
                            bool found = ErpGateway.TryLoadBill2(
                                Resources.StringDecoder.Decode(unchecked(-(718374578)) ^ -718377272),
                                Convert.ToString(reader[Resources.StringDecoder.Decode(308656770 ^ 308663420)]),
                                Convert.ToString(reader[Resources.StringDecoder.Decode(308656770 ^ 308663684)]),
                                1);
                            if (!found)
                            {
                                // Here the message starts with the column value itself and has
                                // only a trailing decoded part.
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Convert.ToString(reader[Resources.StringDecoder.Decode(
                                                           1506986634 ^ 1506976884)]) +
                                                       Resources.StringDecoder.Decode(1264330365 ^ 1264342149);
                                HostForm.Txterr.Refresh();
                                HostForm.MainTabControl.SelectedIndex = 2;
                                HostForm.Txterr.Focus();
                                HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                HostForm.Txterr.ScrollToCaret();
                                checksPassed = false;
                                Application.DoEvents();
                            }
                        }

                        reader.Close();
                        sql = Resources.StringDecoder.Decode(-1549443950 ^ -1549455432);
                        sql = string.Concat(sql,
                            Resources.StringDecoder.Decode(-1549443950 ^ -1549446194),
                            SessionState.ClientVersion,
                            Resources.StringDecoder.Decode(425400566 ^ 425421716));
                        command.CommandText = Convert.ToString(sql);
                        reader = command.ExecuteReader();
                        HostForm.Lb.Text = Resources.StringDecoder.Decode(149741408 ^ 149728490);
                        HostForm.Lb.Refresh();
                        while (reader.Read())
                        {
                            Application.DoEvents();
                            // Fourth pass uses ErpGateway.QueryFirstValue, which returns text;
                            // only an empty string is treated as a miss.
                            string value = ErpGateway.QueryFirstValue(
                                Convert.ToString(reader[Resources.StringDecoder.Decode(420268606 << 5 ^ 563685744)]),
                                Resources.StringDecoder.Decode(-958320926 ^ -958308994),
                                Convert.ToString(reader[Resources.StringDecoder.Decode(-810081490 ^ -810071000)]));
                            if (value == "")
                            {
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Resources.StringDecoder.Decode(951930285 ^ 951926861) +
                                                       Convert.ToString(reader[Resources.StringDecoder.Decode(
                                                           -549623992 << 4 ^ -204072400)]) +
                                                       Resources.StringDecoder.Decode(437428798 ^ 437440920);
                                HostForm.Txterr.Refresh();
                                HostForm.MainTabControl.SelectedIndex = 2;
                                HostForm.Txterr.Focus();
                                HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                HostForm.Txterr.ScrollToCaret();
                                checksPassed = false;
                                Application.DoEvents();
                            }
                        }

                        reader.Close();
                        sql = Resources.StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668918682);
                        sql = string.Concat(sql,
                            Resources.StringDecoder.Decode(1612404971 ^ 1612404663),
                            SessionState.ClientVersion,
                            Resources.StringDecoder.Decode(-891464673 ^ -891478003));
                        command.CommandText = Convert.ToString(sql);
                        reader = command.ExecuteReader();
                        HostForm.Lb.Text = Resources.StringDecoder.Decode(-122797193 ^ -122791073);
                        HostForm.Lb.Refresh();
                        while (reader.Read())
                        {
                            Application.DoEvents();
                            // Fifth pass: TryLoadBill2 again, with IntSettings2.LookupMode as the
                            // last argument.
                            bool found = ErpGateway.TryLoadBill2(
                                Resources.StringDecoder.Decode(1612404971 ^ 1612398803),
                                Convert.ToString(reader[Resources.StringDecoder.Decode(1295153676 ^ 1295140698)]),
                                Convert.ToString(reader[Resources.StringDecoder.Decode(1508635977 ^ 1508612687)]),
                                IntSettings2.LookupMode);
                            if (!found)
                            {
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Resources.StringDecoder.Decode(-1967494588 ^ -1967495260) +
                                                       Convert.ToString(reader[Resources.StringDecoder.Decode(
                                                           -810081490 ^ -810082696)]) +
                                                       Resources.StringDecoder.Decode(-15295715 ^ -15301807);
                                HostForm.Txterr.Refresh();
                                HostForm.MainTabControl.SelectedIndex = 2;
                                HostForm.Txterr.Focus();
                                HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                HostForm.Txterr.ScrollToCaret();
                                checksPassed = false;
                                Application.DoEvents();
                            }
                        }

                        reader.Close();
                        // Sixth pass: the query runs twice, once to count rows for the progress
                        // bar and once to read them.
                        sql = Resources.StringDecoder.Decode(-122797193 ^ -122764309);
                        sql = string.Concat(sql,
                            Resources.StringDecoder.Decode(-1967494588 ^ -1967495912),
                            SessionState.ClientVersion,
                            Resources.StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623775244));
                        command.CommandText = Convert.ToString(sql);
                        reader = command.ExecuteReader();
                        DataTable table = new DataTable();
                        // Loading the whole result into a table is only used to get the row count;
                        // the table is thrown away right after.
                        table.Load(reader);
                        rowCount = table.Rows.Count;
                        table.Dispose();
                        // A fresh reader is opened because the first one has been consumed by the
                        // load.
                        reader = command.ExecuteReader();
                        // The bar is only configured when there are rows; with no rows the loop
                        // below does not run and the bar keeps its earlier state.
                        if (rowCount > 0)
                        {
                            HostForm.ProgressIndicator.Maximum = rowCount;
                            HostForm.ProgressIndicator.Visible = true;
                            HostForm.Lb.Visible = true;
                        }

                        int progress = 0;
                        HostForm.Lb.Text = Resources.StringDecoder.Decode(~-1508531829 ^ 1508564844);
                        HostForm.Lb.Refresh();
                        while (reader.Read())
                        {
                            // Progress counts every row read, including ones skipped below; with 5
                            // rows read the bar reaches 5 however many are checked.
                            progress++;
                            HostForm.ProgressIndicator.Value = progress;
                            HostForm.ProgressIndicator.Refresh();
                            string status = reader[Resources.StringDecoder.Decode(-459297281 ^ -459286599)]
                                .ToString();
                            // Only rows whose status column equals the decoded value are checked;
                            // any other status skips to the next row.
                            if (status != Resources.StringDecoder.Decode(-570659787 ^ -570681753))
                            {
                                continue;
                            }

                            // LoadSourceEntry also stores the found values in SessionState as a
                            // side effect; here only its true or false result is used. The middle
                            // argument goes through Convert.ToInt64, which throws on a database
                            // null.
                            bool found = LoadSourceEntry(
                                reader[Resources.StringDecoder.Decode(-553220053 ^ -553192877)].ToString(),
                                Convert.ToInt64(reader[Resources.StringDecoder.Decode(-122797193 ^ -122799629)]),
                                reader[Resources.StringDecoder.Decode(1897733698 << 4 ^ 298962216)].ToString());
                            if (!found)
                            {
                                // The message contains two column values of the row, each wrapped
                                // in decoded text.
                                HostForm.Txterr.Text = string.Concat(
                                    HostForm.Txterr.Text,
                                    Resources.StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487491366),
                                    Convert.ToString(reader[Resources.StringDecoder.Decode(
                                        760075001 >> 2 ^ 189992646)]),
                                    Resources.StringDecoder.Decode(2131130859 << 2 ^ -65444220),
                                    Convert.ToString(reader[Resources.StringDecoder.Decode(
                                        unchecked(-(-1922514242)) ^ 1922516934)]),
                                    Resources.StringDecoder.Decode(
                                        unchecked(-678514653 - -1189823497) ^ 511276314));
                                HostForm.Txterr.Refresh();
                                HostForm.MainTabControl.SelectedIndex = 2;
                                HostForm.Txterr.Focus();
                                HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                HostForm.Txterr.ScrollToCaret();
                                checksPassed = false;
                                Application.DoEvents();
                            }
                        }

                        reader.Close();
                        // Seventh and last pass, with IntSettings2.PollIntervalMs as the last
                        // argument.
                        sql = Resources.StringDecoder.Decode(~-2086189176 ^ 2086194231);
                        sql = string.Concat(sql,
                            Resources.StringDecoder.Decode(unchecked(-(718374578)) ^ -718375406),
                            SessionState.ClientVersion,
                            Resources.StringDecoder.Decode(760075001 >> 2 ^ 189989060));
                        command.CommandText = Convert.ToString(sql);
                        reader = command.ExecuteReader();
                        HostForm.Lb.Text = Resources.StringDecoder.Decode(-140707255 ^ -140734737);
                        HostForm.Lb.Refresh();
                        while (reader.Read())
                        {
                            Application.DoEvents();
                            bool found = ErpGateway.TryLoadBill2(
                                Resources.StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548833957),
                                Convert.ToString(reader[Resources.StringDecoder.Decode(
                                    -599119846 ^ -148132951 ^ 727820987)]),
                                Convert.ToString(reader[Resources.StringDecoder.Decode(1241922757 ^ 1241928643)]),
                                IntSettings2.PollIntervalMs);
                            if (!found)
                            {
                                HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                       Resources.StringDecoder.Decode(-1967494588 ^ -1967495260) +
                                                       Convert.ToString(reader[Resources.StringDecoder.Decode(
                                                           unchecked(-(643147530)) ^ -643141122)]) +
                                                       Resources.StringDecoder.Decode(1508635977 ^ 1508606463);
                                HostForm.Txterr.Refresh();
                                HostForm.MainTabControl.SelectedIndex = 2;
                                HostForm.Txterr.Focus();
                                HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                HostForm.Txterr.ScrollToCaret();
                                checksPassed = false;
                                Application.DoEvents();
                            }
                        }

                        // After the last pass the single checksPassed flag decides whether the
                        // import may start.
                        reader.Close();
                        // Any miss in any pass ends the run here with a message box, so no bill is
                        // saved when a lookup failed.
                        if (!checksPassed)
                        {
                            HostForm.Lb.Text = "";
                            HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                   Resources.StringDecoder.Decode(-1375058067 ^ -1375057731);
                            HostForm.Txterr.Refresh();
                            Interaction.MsgBox(
                                Resources.StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695264062),
                                MsgBoxStyle.OkOnly,
                                Resources.StringDecoder.Decode(271989741 << 2 ^ 1087958928));
                            HostForm.MainTabControl.SelectedIndex = 2;
                            // Returning here skips the import stage and the elapsed-time update,
                            // so StatusLabel keeps its earlier text.
                            return;
                        }

                        // Reached only when all passes succeeded.
                        command.Dispose();
                    }
                }

                // The abort box is overwritten, not appended, so it lists only the bills refused
                // during this run.
                HostForm.TxtAbort.Text = Resources.StringDecoder.Decode(1513663460 ^ 1513675392);
                // The tab at index 1 is shown during import; ImportBill appends its progress to
                // txtlog.
                HostForm.MainTabControl.SelectedIndex = 1;
                // A third connection for the import list; it stays open while ImportBill opens its
                // own connection for each bill.
                using (OleDbConnection connection = new OleDbConnection(SessionState.ServerVersion))
                {
                    connection.Open();
                    // The list query is put together from decoded pieces with ClientVersion after
                    // the first one.
                    string sql = Resources.StringDecoder.Decode(~-2086189176 ^ 2086156575) +
                                 SessionState.ClientVersion +
                                 Resources.StringDecoder.Decode(-936252426 ^ -936247784) +
                                 Resources.StringDecoder.Decode(unchecked(-(-222785620)) ^ 222758150) +
                                 Resources.StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591897887) +
                                 Resources.StringDecoder.Decode(564799343 ^ 564831929);
                    OleDbCommand command = new OleDbCommand(sql, connection);
                    OleDbDataReader reader = command.ExecuteReader();
                    DataTable table = new DataTable();
                    table.Load(reader);
                    // Same count-then-reread pattern as the sixth pass, so the bar Maximum is
                    // known before the first row.
                    rowCount = table.Rows.Count;
                    table.Dispose();
                    reader = command.ExecuteReader();
                    if (rowCount > 0)
                    {
                        HostForm.ProgressIndicator.Maximum = rowCount;
                        HostForm.ProgressIndicator.Visible = true;
                        HostForm.Lb.Visible = true;
                    }

                    // Reset before the loop starts; no code in this method sets it again.
                    SessionState.IsDirty = false;
                    // The row index counts 1, 2, … up to the row being processed. It is also
                    // written to ProgressIndicator.Value, which must not exceed the Maximum set
                    // from the first run.
                    int rowIndex = 1;
                    while (reader.Read())
                    {
                        // Shows position and total, for example the third of 12 rows gives 3 and
                        // 12 between the decoded pieces.
                        HostForm.Lb.Text = string.Concat(
                            Resources.StringDecoder.Decode(-853083340 ^ -853083512), rowIndex,
                            Resources.StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144101713), rowCount,
                            Resources.StringDecoder.Decode(565976776 ^ 565996350));
                        HostForm.Lb.Refresh();
                        // rowIndex starts at 1 and grows by one per row, so it equals the number
                        // of rows started so far.
                        HostForm.ProgressIndicator.Value = rowIndex;
                        HostForm.ProgressIndicator.Refresh();
                        // The six column values go, in order, to headNumber, dateText, billNo,
                        // partyNumber, lookupKey and unitNumber; swapping two reads would put data
                        // in the wrong place in the saved bill.
                        if (!ImportBill(
                                Convert.ToString(reader[Resources.StringDecoder.Decode(
                                    -1458983880 ^ -1983958851 ^ 548860803)]),
                                Convert.ToString(reader[Resources.StringDecoder.Decode(951930285 ^ 951919413)]),
                                Convert.ToString(reader[Resources.StringDecoder.Decode(-74199989 ^ -74210581)]),
                                Convert.ToString(reader[Resources.StringDecoder.Decode(951930285 ^ 951919475)]),
                                Convert.ToString(reader[Resources.StringDecoder.Decode(-1482642865 ^ -1482636111)]),
                                Convert.ToString(reader[Resources.StringDecoder.Decode(
                                    unchecked(-678514653 - -1189823497) ^ 511295366)])))
                        {
                            // A refused bill is reported here and the loop moves on to the next
                            // row, so one failure does not stop the import.
                            Application.DoEvents();
                            HostForm.Txterr.Text = HostForm.Txterr.Text +
                                                   Resources.StringDecoder.Decode(~-836359424 ^ 836360479) +
                                                   Convert.ToString(reader[Resources.StringDecoder.Decode(
                                                       -1804364295 ^ -1804338343)]) +
                                                   Resources.StringDecoder.Decode(
                                                       unchecked(-(-1232592190)) ^ 1232559922);
                            HostForm.Txterr.Refresh();
                        }

                        // Repaints the whole form once per row so the label and bar follow the
                        // loop.
                        HostForm.Refresh();
                        rowIndex = rowIndex + 1;
                    }

                    // Counts whole units, of the kind named by the decoded first argument, between
                    // startTime and now; the Sunday and Jan1 arguments only matter for week-based
                    // units.
                    elapsedSeconds = DateAndTime.DateDiff(
                        Resources.StringDecoder.Decode(-1384095688 ^ -1384092150), startTime,
                        DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                    // Shows the count divided by 60.0 in a decoded number format; for example a
                    // count of 150 is shown as the value 2.5 before formatting.
                    HostForm.StatusLabel.Text = string.Concat(
                        Resources.StringDecoder.Decode(-1967494588 ^ -1967496068),
                        Strings.Format(elapsedSeconds / 60.0,
                            Resources.StringDecoder.Decode(1897733698 << 4 ^ 298969698)),
                        Resources.StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632107381));
                    // The bar is hidden once all rows are done.
                    HostForm.ProgressIndicator.Visible = false;
                    HostForm.Lb.Text = Resources.StringDecoder.Decode(271989741 << 2 ^ 1087936912);
                    reader.Close();
                }

                // Measured again after the connection is disposed, so it includes the time spent
                // closing.
                elapsedSeconds = DateAndTime.DateDiff(
                    Resources.StringDecoder.Decode(1241922757 ^ 1241920247), startTime,
                    DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                // Overwrites the status text set inside the block, so this second calculation is
                // the one left on screen.
                HostForm.StatusLabel.Text = string.Concat(
                    Resources.StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36372948),
                    Strings.Format(elapsedSeconds / 60.0,
                        Resources.StringDecoder.Decode(-549623992 << 4 ^ -204047678)),
                    Resources.StringDecoder.Decode(-1549443950 ^ -1549446456));
                HostForm.Lb.Refresh();
            }
        }

        /// <summary>
        /// Builds one bill from the lines of headNumber and billNo, saves it through the Web API,
        /// then submits and audits it. Returns true only when save, submit and audit all succeed.
        /// On a refused save it writes the server's first error message and returns false. It also
        /// returns false, without any message, when the login check does not give 1, and RunImport
        /// then adds its own message.
        /// </summary>
        private bool ImportBill(string headNumber, string dateText, string billNo, string partyNumber,
            string lookupKey, string unitNumber)
        {
            TextBox logBox = HostForm.txtlog;
            // Each attempt first logs the current time and the bill number, so the log shows
            // attempts even for bills that later fail.
            logBox.Text = logBox.Text + Convert.ToString(DateTime.Now) +
                          Resources.StringDecoder.Decode(-1482642865 ^ -1482640385) + billNo +
                          Resources.StringDecoder.Decode(425400566 ^ 425401080);
            // This connection stays open through the whole ERP exchange, because the line reader
            // is read while the request is being built.
            using (OleDbConnection connection = new OleDbConnection(SessionState.ServerVersion))
            {
                connection.Open();
                // The line query filters on headNumber and billNo, both passed through
                // EscapeSqlValue; ClientVersion is spliced in as is.
                string sql = Resources.StringDecoder.Decode(564799343 ^ 564805289);
                sql = sql + Resources.StringDecoder.Decode(245029868 ^ 245023282) +
                      SessionState.ClientVersion +
                      Resources.StringDecoder.Decode(149741408 ^ 149735056);
                sql = sql + Resources.StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33223787) +
                      EscapeSqlValue(headNumber) +
                      Resources.StringDecoder.Decode(unchecked(-(247494372)) ^ -247464124) +
                      EscapeSqlValue(billNo) +
                      Resources.StringDecoder.Decode(425400566 ^ 425415298);
                sql = sql + Resources.StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632113499);
                OleDbCommand command = new OleDbCommand(sql, connection);
                // The reader is opened before the login; it is read only if the login succeeds and
                // is released with the connection otherwise.
                OleDbDataReader reader = command.ExecuteReader();
                // A new client is made for each bill, so each bill logs in on its own.
                Kingdee.BOS.WebApi.Client.K3CloudApiClient client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(
                    SessionState.ServerAddress);
                // Logs in with the alias, template, language and port held in SessionState.
                string loginResult = client.ValidateLogin(
                    SessionState.DatabaseAlias,
                    SessionState.TemplateName,
                    SessionState.LanguageCode,
                    SessionState.DefaultPort);
                // Reads an integer from the login reply under a decoded key; only the value 1 lets
                // the bill be built and saved.
                int loginType = JObject.Parse(loginResult)[
                    Resources.StringDecoder.Decode(1560397665 ^ 1560397175)].Value<int>();
                if (loginType == 1)
                {
                    // The same form id is used for Save, Submit and Audit, so all three calls act
                    // on the same kind of document.
                    string formId = Resources.StringDecoder.Decode(271989741 << 2 ^ 1087935974);
                    // Sent as an empty array.
                    JArray updateFields = new JArray();
                    // The return-fields array holds a single object with one decoded key and
                    // value.
                    JArray returnFields = new JArray();
                    JObject returnField = new JObject();
                    returnField.Add(Resources.StringDecoder.Decode(-553220053 ^ -553219461),
                        Resources.StringDecoder.Decode(1508635977 ^ 1508606971));
                    returnFields.Add(returnField);
                    // Option values are decoded strings, except option2, which is sent as an empty
                    // string.
                    string option1 = Resources.StringDecoder.Decode(1604961519 ^ 1604961933);
                    string option2 = "";
                    string option3 = Resources.StringDecoder.Decode(-570659787 ^ -570659237);
                    string option4 = Resources.StringDecoder.Decode(1787225619 ^ 1787225201);
                    string option5 = Resources.StringDecoder.Decode(-1384095688 ^ -1384095142);
                    string option6 = Resources.StringDecoder.Decode(-810081490 ^ -810081972);
                    string option7 = Resources.StringDecoder.Decode(446273902 ^ 446274316);
                    string option8 = Resources.StringDecoder.Decode(~971459849 ^ -971455438);
                    string option9 = Resources.StringDecoder.Decode(
                        unchecked(47627905 + -1307333367) ^ -1259705880);
                    // The request holds the options first; the model is added last, after all its
                    // lines are built.
                    JObject request = new JObject();
                    request.Add(Resources.StringDecoder.Decode(-1025690180 ^ -1025689664), updateFields);
                    request.Add(Resources.StringDecoder.Decode(586015962 ^ 586016378), returnFields);
                    request.Add(Resources.StringDecoder.Decode(2141654226 << 4 ^ -93270044), option1);
                    request.Add(Resources.StringDecoder.Decode(2131130859 << 2 ^ -65411762), option2);
                    request.Add(Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643457271), option3);
                    request.Add(Resources.StringDecoder.Decode(1050486580 ^ 1050485790), option4);
                    request.Add(Resources.StringDecoder.Decode(1824279551 ^ 1824278705), option5);
                    request.Add(Resources.StringDecoder.Decode(
                        unchecked(780298172 - -225344164) ^ 1005641994), option6);
                    request.Add(Resources.StringDecoder.Decode(~-1307809919 ^ 1307810808), option7);
                    request.Add(Resources.StringDecoder.Decode(
                        unchecked(1877634282 - -681587196) ^ -1735746230), option8);
                    request.Add(Resources.StringDecoder.Decode(1269474787 ^ 1269474861), option9);
                    JObject model = new JObject();
                    // The model id is sent as 0.
                    int newId = 0;
                    model.Add(Resources.StringDecoder.Decode(-459297281 ^ -459299093), newId);
                    // The bill number is put into the model only when SessionState.Priority is 0;
                    // with any other value it is left out.
                    if (SessionState.Priority == 0)
                    {
                        model.Add(Resources.StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591897417), billNo);
                    }

                    // The same numberRef object is added to the model twice and to every line;
                    // Json.NET copies a token that already has a parent, so each later use holds
                    // its own copy.
                    JObject numberRef = new JObject();
                    string text = headNumber;
                    numberRef.Add(Resources.StringDecoder.Decode(990159936 >> 6 ^ 15472285), text);
                    model.Add(Resources.StringDecoder.Decode(unchecked(-(224897777)) ^ -224910365), numberRef);
                    // dateValue is written to three model fields: once here and twice more on the
                    // first line.
                    string dateValue = dateText;
                    model.Add(Resources.StringDecoder.Decode(-1014904730 ^ -1014907016), dateValue);
                    JObject unitRef = new JObject();
                    unitRef.Add(Resources.StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33195603),
                        unitNumber);
                    model.Add(Resources.StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695228148),
                        unitRef);
                    JObject partyRef = new JObject();
                    partyRef.Add(Resources.StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922513230),
                        partyNumber);
                    model.Add(Resources.StringDecoder.Decode(-1025690180 ^ -1025686804), partyRef);
                    model.Add(Resources.StringDecoder.Decode(-1578886959 ^ -1578864717),
                        Resources.StringDecoder.Decode(-1529850518 >> 1 ^ -764922465));
                    model.Add(Resources.StringDecoder.Decode(1612404971 ^ 1612394349), numberRef);
                    // A fixed reference whose key and value are both decoded strings.
                    JObject fixedRef = new JObject();
                    fixedRef.Add(Resources.StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149432491),
                        Resources.StringDecoder.Decode(-976626665 ^ -976630467));
                    model.Add(Resources.StringDecoder.Decode(760075001 >> 2 ^ 189989660), fixedRef);
                    // Collects one object per line row; if the query returns no rows the array
                    // stays empty and the bill is still sent.
                    JArray entries = new JArray();
                    // Only used to tell the first row from the others; a short holds up to 32767
                    // rows before overflowing.
                    short lineNo = 0;
                    while (reader.Read())
                    {
                        lineNo = (short)(lineNo + 1);
                        JObject entry = new JObject();
                        // Head fields that come from the lines are taken from the first row only;
                        // later rows add only their line entries.
                        if (lineNo == 1)
                        {
                            JObject headRefA = new JObject();
                            text = Convert.ToString(reader[Resources.StringDecoder.Decode(-845747266 ^ -845773652)]);
                            headRefA.Add(Resources.StringDecoder.Decode(-122797193 ^ -122796165), text);
                            model.Add(Resources.StringDecoder.Decode(-459297281 ^ -459285949), headRefA);
                            model.Add(Resources.StringDecoder.Decode(~-2086189176 ^ 2086195105),
                                Convert.ToString(reader[Resources.StringDecoder.Decode(1456900792 ^ 1456923664)]));
                            JObject headRefB = new JObject();
                            text = Convert.ToString(reader[Resources.StringDecoder.Decode(-1578886959 ^ -1578863007)]);
                            headRefB.Add(Resources.StringDecoder.Decode(-1967494588 ^ -1967493560), text);
                            model.Add(Resources.StringDecoder.Decode(-74199989 ^ -74204241), headRefB);
                            model.Add(Resources.StringDecoder.Decode(-1482642865 ^ -1482629711),
                                Convert.ToString(reader[Resources.StringDecoder.Decode(
                                    unchecked(-(-1035356050)) ^ 1035353992)]));
                            JObject idRef = new JObject();
                            // The id from ErpGateway.QueryFirstInt is wrapped once and the same
                            // wrapper is placed in two model fields.
                            int idValue = ErpGateway.QueryFirstInt(lookupKey);
                            idRef.Add(Resources.StringDecoder.Decode(300211582 >> 5 ^ 9387023), idValue);
                            model.Add(Resources.StringDecoder.Decode(
                                unchecked(-1386725872 + -1758807913) ^ 1149431221), idRef);
                            model.Add(Resources.StringDecoder.Decode(245029868 ^ 245015498), dateValue);
                            model.Add(Resources.StringDecoder.Decode(~1518635174 ^ -1518637649), idRef);
                            model.Add(Resources.StringDecoder.Decode(-74199989 ^ -74206197), dateValue);
                            // Copies extra columns into the model by name prefix, so new head
                            // fields can be added by adding columns to the line query.
                            for (int fieldIndex = 0; fieldIndex < reader.FieldCount; fieldIndex++)
                            {
                                string fieldName = reader.GetName(fieldIndex);
                                // Substring(0, 2) throws for a column name shorter than two
                                // characters, so every column of the line query needs at least
                                // two.
                                if (fieldName.Substring(0, 2) == Resources.StringDecoder.Decode(
                                        unchecked(399096865 + -990121865) ^ -591014718))
                                {
                                    // The first prefix adds the value as plain text under the name
                                    // with its first two characters removed; JObject.Add throws if
                                    // that name is already in the model.
                                    model.Add(fieldName.Substring(2, fieldName.Length - 2),
                                        Convert.ToString(reader[fieldName]));
                                }

                                if (fieldName.Substring(0, 2) == Resources.StringDecoder.Decode(
                                        -1770644296 ^ -1770625830))
                                {
                                    // The second prefix wraps the value in an object with one
                                    // decoded key, under the same shortened name.
                                    JObject fieldRef = new JObject();
                                    string refKey = Resources.StringDecoder.Decode(
                                        unchecked(780298172 - -225344164) ^ 1005643372);
                                    string refValue = Convert.ToString(reader[fieldName]);
                                    fieldRef[refKey] = refValue;
                                    model.Add(fieldName.Substring(2, fieldName.Length - 2), fieldRef);
                                }
                            }
                        }

                        // Convert.ToInt16 throws for a value outside the short range or for a
                        // database null.
                        entry.Add(Resources.StringDecoder.Decode(990159936 >> 6 ^ 15493883),
                            Convert.ToInt16(reader[Resources.StringDecoder.Decode(1164412270 ^ 1164416558)]));
                        text = Convert.ToString(reader[Resources.StringDecoder.Decode(-1025690180 ^ -1025696588)]);
                        JObject itemRef = new JObject();
                        itemRef.Add(Resources.StringDecoder.Decode(unchecked(-(-551428635)) ^ 551429655), text);
                        entry.Add(Resources.StringDecoder.Decode(1321775076 ^ 1321785234), itemRef);
                        // Called once per line with a column value of that line and headNumber,
                        // using IntSettings2.PollIntervalMs as the last argument.
                        ErpGateway.TryLoadBill2(
                            Resources.StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36379084),
                            Convert.ToString(reader[Resources.StringDecoder.Decode(-1967494588 ^ -1967504564)]),
                            headNumber,
                            IntSettings2.PollIntervalMs);
                        // The region value comes from ApiModel.StringSettings, so every line of
                        // every bill carries the same one.
                        text = ApiModel.StringSettings.RegionCode;
                        JObject regionRef = new JObject();
                        regionRef.Add(Resources.StringDecoder.Decode(586015962 ^ 586014934), text);
                        entry.Add(Resources.StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487492046), regionRef);
                        JObject fixedEntryRef = new JObject();
                        text = Resources.StringDecoder.Decode(~971459849 ^ -971469368);
                        fixedEntryRef.Add(Resources.StringDecoder.Decode(-553220053 ^ -553219033), text);
                        entry.Add(Resources.StringDecoder.Decode(-15295715 ^ -15277379), fixedEntryRef);
                        // Kept in a variable because it is also written into the link object
                        // further down.
                        double entryValue1 = Convert.ToDouble(
                            reader[Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643464369)]);
                        entry.Add(Resources.StringDecoder.Decode(1824279551 ^ 1824273245), entryValue1);
                        double entryValue2 = Convert.ToDouble(
                            reader[Resources.StringDecoder.Decode(-1944616155 ^ -1944588825)]);
                        entry.Add(Resources.StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33225457),
                            entryValue2);
                        entry.Add(Resources.StringDecoder.Decode(990159936 >> 6 ^ 15493679),
                            Convert.ToDouble(reader[Resources.StringDecoder.Decode(-553220053 ^ -553195801)]));
                        // Convert.ToString turns a database null into an empty string, so a null
                        // column leaves out both optional fields below.
                        text = Convert.ToString(reader[Resources.StringDecoder.Decode(300211582 >> 5 ^ 9390105)]);
                        if (text != "")
                        {
                            entry.Add(Resources.StringDecoder.Decode(unchecked(-(643147530)) ^ -643162076), text);
                            entry.Add(Resources.StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035353980),
                                Convert.ToString(reader[Resources.StringDecoder.Decode(951930285 ^ 951936221)]));
                        }

                        text = Convert.ToString(reader[Resources.StringDecoder.Decode(
                            unchecked(47627905 + -1307333367) ^ -1259710756)]);
                        JObject unitEntryRef = new JObject();
                        unitEntryRef.Add(Resources.StringDecoder.Decode(-9192908 >> 6 ^ -144668), text);
                        entry.Add(Resources.StringDecoder.Decode(-9192908 >> 6 ^ -149536), unitEntryRef);
                        text = Convert.ToString(reader[Resources.StringDecoder.Decode(
                            unchecked(-2094072618 - 505633302) ^ 1695271974)]);
                        // This value is nested two levels deep: an inner object with one key
                        // inside an outer object.
                        JObject outerRef = new JObject();
                        JObject innerRef = new JObject();
                        innerRef.Add(Resources.StringDecoder.Decode(245029868 ^ 245030880), text);
                        outerRef.Add(Resources.StringDecoder.Decode(990159936 >> 6 ^ 15494029), innerRef);
                        entry.Add(Resources.StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668917004),
                            outerRef);
                        // Another optional reference, added only when the column text is not
                        // empty.
                        text = Convert.ToString(reader[Resources.StringDecoder.Decode(~-1307809919 ^ 1307834024)]);
                        if (text != "")
                        {
                            JObject optionalRef = new JObject();
                            optionalRef.Add(Resources.StringDecoder.Decode(
                                unchecked(922480922 - -296287536) ^ 1218767430), text);
                            entry.Add(Resources.StringDecoder.Decode(425400566 ^ 425419154), optionalRef);
                        }

                        // A constant decoded field added to every line.
                        entry.Add(Resources.StringDecoder.Decode(425400566 ^ 425419142),
                            Resources.StringDecoder.Decode(245029868 ^ 245023942));
                        JObject headEntryRef = new JObject();
                        text = headNumber;
                        headEntryRef.Add(Resources.StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232591154), text);
                        entry.Add(Resources.StringDecoder.Decode(-1529850518 >> 1 ^ -764914887), headEntryRef);
                        // Copied as plain text, so a null column becomes an empty string.
                        string note = Convert.ToString(reader[Resources.StringDecoder.Decode(
                            unchecked(1642778868 - -1699258887) ^ -952933949)]);
                        entry.Add(Resources.StringDecoder.Decode(-1375058067 ^ -1375060307), note);
                        entry.Add(Resources.StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264249073),
                            Resources.StringDecoder.Decode(539804118 ^ 539801632));
                        entry.Add(Resources.StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632112445),
                            numberRef);
                        // Only lines whose status equals the decoded value get the link data
                        // below.
                        string linkStatus = reader[Resources.StringDecoder.Decode(1889502137 ^ 1889532415)]
                            .ToString();
                        if (linkStatus == Resources.StringDecoder.Decode(-845747266 ^ -845770260))
                        {
                            // Loads the source values into SessionState. When the source entry is
                            // not found it sets StartTicks to 0, which makes the check below skip
                            // the link. When the login fails it leaves the fields as an earlier
                            // call set them.
                            LoadSourceEntry(
                                reader[Resources.StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222193670)]
                                    .ToString(),
                                Convert.ToInt64(reader[Resources.StringDecoder.Decode(425400566 ^ 425419378)]),
                                reader[Resources.StringDecoder.Decode(271989741 << 2 ^ 1087948476)].ToString());
                            // Uses StartTicks as the marker that source data was found for this
                            // line.
                            if (SessionState.StartTicks != 0L)
                            {
                                entry.Add(Resources.StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626358179),
                                    Resources.StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136595789));
                                entry.Add(Resources.StringDecoder.Decode(
                                        unchecked(-666112423 - -1298223318) ^ 632143169),
                                    reader[Resources.StringDecoder.Decode(-(-1883824131) ^ 1883806331)].ToString());
                                // Each linked line carries exactly one link object built from the
                                // SessionState values and entryValue1.
                                JArray links = new JArray();
                                JObject link = new JObject();
                                link.Add(Resources.StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136595927),
                                    Resources.StringDecoder.Decode(425400566 ^ 425419266));
                                link.Add(Resources.StringDecoder.Decode(-122797193 ^ -122800055),
                                    Resources.StringDecoder.Decode(300211582 >> 5 ^ 9395609));
                                link.Add(Resources.StringDecoder.Decode(1557292096 ^ 1557274598),
                                    SessionState.StartTicks);
                                link.Add(Resources.StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33225099),
                                    SessionState.EndTicks);
                                link.Add(Resources.StringDecoder.Decode(~971459849 ^ -971454196),
                                    SessionState.TaxRate);
                                link.Add(Resources.StringDecoder.Decode(
                                        unchecked(47627905 + -1307333367) ^ -1259726916),
                                    entryValue1);
                                links.Add(link);
                                entry.Add(Resources.StringDecoder.Decode(
                                    unchecked(-140405765 - 410958854) ^ -551375975), links);
                            }
                        }

                        // The line is added only after all its optional parts are set.
                        entries.Add(entry);
                    }

                    // Lines are attached after the loop, so the model holds every line before the
                    // request is serialized.
                    model.Add(Resources.StringDecoder.Decode(951930285 ^ 951929403), entries);
                    request.Add(Resources.StringDecoder.Decode(-12474357 ^ -12472413), model);
                    // Serialized without indentation as a single JSON string.
                    string json = request.ToString(Formatting.None);
                    // The replacement runs on the whole text, so it also changes matching text
                    // inside values read from the database, not only inside keys.
                    json = json.Replace(
                        Resources.StringDecoder.Decode(-553220053 ^ -553192159),
                        Resources.StringDecoder.Decode(~971459849 ^ -971452474));
                    // The save reply is parsed below; an invalid JSON reply makes JObject.Parse
                    // throw.
                    string saveResult = client.Save(formId, json);
                    JObject result = JObject.Parse(saveResult);
                    // Reads a bool three levels deep; a reply that lacks any level of this path
                    // throws instead of counting as a failure.
                    bool isSuccess =
                        result[Resources.StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100556115)][
                            Resources.StringDecoder.Decode(-1375058067 ^ -1375059821)][
                            Resources.StringDecoder.Decode(1897733698 << 4 ^ 298970174)].Value<bool>();
                    if (isSuccess)
                    {
                        // The saved id is only used in the log line below.
                        int savedId =
                            result[Resources.StringDecoder.Decode(-(247494372) ^ -247492878)][
                                    Resources.StringDecoder.Decode(-(643147530) ^ -643147092)]
                                .Value<int>();
                        // The nested token is turned into text and parsed again into an array; an
                        // empty array makes the index on the next line throw.
                        JArray savedEntities = JArray.Parse(
                            result[Resources.StringDecoder.Decode(-1014904730 ^ -1014902904)][
                                    Resources.StringDecoder.Decode(751647727 ^ 751641683)]
                                .ToString());
                        // Only the first saved entity is used, and its number is what Submit and
                        // Audit receive.
                        string savedNumber =
                            savedEntities[0][Resources.StringDecoder.Decode(-1967494588 ^ -1967514264)]
                                .ToString();
                        // The replies from Submit and Audit are checked like the save reply. A
                        // refused step returns false, and audit is not sent after a refused submit.
                        string submitResult = client.Submit(
                            formId,
                            Resources.StringDecoder.Decode(1164646136 << 4 ^ 1454467012) + savedNumber +
                            Resources.StringDecoder.Decode(463176879 ^ 463178797));
                        if (!ReplySucceeded(submitResult))
                        {
                            return false;
                        }

                        // The number is wrapped in decoded text the same way as for Submit.
                        string auditResult = client.Audit(
                            formId,
                            Resources.StringDecoder.Decode(~-836359424 ^ 836361403) + savedNumber +
                            Resources.StringDecoder.Decode(unchecked(-(-222785620)) ^ 222785416));
                        if (!ReplySucceeded(auditResult))
                        {
                            return false;
                        }
                        // Logs the saved id and number between decoded pieces after a successful
                        // audit.
                        TextBox resultLog = HostForm.txtlog;
                        object previousText = resultLog.Text;
                        resultLog.Text = string.Concat(previousText,
                            Resources.StringDecoder.Decode(-140707255 ^ -140709545),
                            savedId, Resources.StringDecoder.Decode(149741408 ^ 149738576),
                            savedNumber, Resources.StringDecoder.Decode(1295153676 ^ 1295153154));
                        // When IsPosted is set the log is scrolled to its end and its tab is shown
                        // after each saved bill.
                        if (SessionState.IsPosted)
                        {
                            HostForm.txtlog.Focus();
                            HostForm.txtlog.Select(HostForm.txtlog.TextLength, 0);
                            HostForm.txtlog.ScrollToCaret();
                            HostForm.MainTabControl.SelectedIndex = 1;
                        }

                        // Reached only after save, submit and audit all report success.
                        return true;
                    }

                    // The bill number is appended to the abort box, so it ends up listing every
                    // bill whose save was refused.
                    TextBox abortBox = HostForm.TxtAbort;
                    abortBox.Text = abortBox.Text + billNo + Resources.StringDecoder.Decode(-1223389719 ^ -1223389209);
                    // Errors are read from a path in the same reply; a reply without that path
                    // throws.
                    JArray errors = JArray.Parse(
                        result[Resources.StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222172564)][
                                Resources.StringDecoder.Decode(unchecked(-(-551428635)) ^ 551429605)][
                                Resources.StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275197283)]
                            .ToString());
                    // Only the first error is shown, even if the reply lists several.
                    string message =
                        errors[0][Resources.StringDecoder.Decode(300211582 >> 5 ^ 9383167)]
                            .ToString();
                    HostForm.Txterr.Text = HostForm.Txterr.Text +
                                           Resources.StringDecoder.Decode(-758617702 ^ -758625974) + message +
                                           Resources.StringDecoder.Decode(-553220053 ^ -553219547);
                    HostForm.Txterr.Focus();
                    HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                    HostForm.Txterr.ScrollToCaret();
                    HostForm.MainTabControl.SelectedIndex = 2;
                    return false;
                }

                // Reached when the login check returns anything but 1; nothing is written to the
                // form here.
                return false;
            }
        }

        /// <summary>
        /// Looks up one source entry by number and entry id through a bill query. If a row is
        /// found, the first four cells of the first row are stored in SessionState for ImportBill
        /// to read, and it returns true. If no row is found those fields are reset to zero and it
        /// returns false. On a failed login it returns false and leaves the fields unchanged.
        /// </summary>
        private bool LoadSourceEntry(string number, long entryId, string extra)
        {
            // Set only inside the login branch; on a failed login they stay empty and are not
            // used.
            string queryForm = "";
            string queryFields = "";
            string filter = "";
            // A separate client and login for each call, so each lookup costs a full login round
            // trip.
            Kingdee.BOS.WebApi.Client.K3CloudApiClient client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(
                SessionState.ServerAddress);
            string loginResult = client.ValidateLogin(SessionState.DatabaseAlias,
                SessionState.TemplateName,
                SessionState.LanguageCode,
                SessionState.DefaultPort);
            // The same login check as in ImportBill: only the value 1 continues.
            int loginType = JObject.Parse(loginResult)[
                Resources.StringDecoder.Decode(1787225619 ^ 1787225093)].Value<int>();
            if (loginType == 1)
            {
                queryForm = Resources.StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36402618);
                queryFields = Resources.StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734193088);
                // The filter text joins the escaped number and the entry id as plain text, for
                // example an entryId of 42 is added as the characters 42.
                filter = Resources.StringDecoder.Decode(~1518635174 ^ -1518663029) + EscapeSqlValue(number) +
                         Resources.StringDecoder.Decode(-958320926 ^ -958312200) + entryId;
                // Sort order is sent empty, and the three count fields are sent as 0.
                string order = "";
                int topCount = 0;
                int startRow = 0;
                int limit = 0;
                JObject query = new JObject();
                query.Add(Resources.StringDecoder.Decode(1879443545 ^ 1879471645), queryForm);
                query.Add(Resources.StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895296138), queryFields);
                query.Add(Resources.StringDecoder.Decode(1321775076 ^ 1321783694), filter);
                query.Add(Resources.StringDecoder.Decode(-1578886959 ^ -1578867113), order);
                query.Add(Resources.StringDecoder.Decode(271989741 << 2 ^ 1087934740), topCount);
                query.Add(Resources.StringDecoder.Decode(1251109136 >> 6 ^ 19543838), startRow);
                query.Add(Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643468485), limit);
                string queryJson = query.ToString(Formatting.None);
                // The reply is a list of rows, each a list of cell values.
                List<List<object>> rows = client.ExecuteBillQuery(queryJson);
                int count = rows.Count;
                // Only the first row is used when the query returns several.
                if (count >= 1)
                {
                    List<object> row = rows[0];
                    // The first four cells must be present and convertible; a shorter row or a
                    // value that does not convert throws.
                    SessionState.StartTicks = Convert.ToInt64(row[0]);
                    SessionState.EndTicks = Convert.ToInt64(row[1]);
                    SessionState.TaxRate = Convert.ToDouble(row[2]);
                    SessionState.DiscountRate = Convert.ToDouble(row[3]);
                    return true;
                }

                // Zeroing StartTicks is what makes ImportBill leave out the link for a line whose
                // source was not found.
                SessionState.StartTicks = 0L;
                SessionState.EndTicks = 0L;
                SessionState.TaxRate = 0;
                SessionState.DiscountRate = 0;
                return false;
            }

            // A failed login returns here without changing SessionState, so values from an earlier
            // call stay in place.
            return false;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, for example
        /// a'b becomes a''b; a null input gives null, which adds nothing when concatenated.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Reads the success flag from an ERP reply, using the same path as the save reply.
        /// </summary>
        private static bool ReplySucceeded(string reply)
        {
            // JObject.Parse throws on text that is not a JSON object, and a reply missing any
            // level of the path throws instead of returning false.
            JObject parsed = JObject.Parse(reply);
            return parsed[Resources.StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100556115)][
                    Resources.StringDecoder.Decode(-1375058067 ^ -1375059821)][
                    Resources.StringDecoder.Decode(1897733698 << 4 ^ 298970174)].Value<bool>();
        }
    }
}
