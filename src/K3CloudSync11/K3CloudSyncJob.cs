/*
 * Imports rows from an OLE DB source into an ERP system through its Web API, and reports progress
 * and errors in the controls of the owning main form. Execute first checks that a source query
 * returns all 21 required column names. When SessionState.IsApproved is set, it then runs six
 * look-up queries and checks each of their rows against the ERP through ErpGateway. It stops with
 * a message if either stage finds a problem, and only then streams the import rows, handing each
 * one to SaveBill. SaveBill gathers the matching detail rows into one JSON document, saves it,
 * then submits and audits the result. SessionState supplies the connection string, the
 * ClientVersion value spliced into every query, the server and login values, and the flags that
 * switch stages on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using ApiModel;
using App.IntSettings;
using App.Records;
using K3Cloud.Integration;
using Kingdee.BOS.WebApi.Client;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StringDecoder = Resources.StringDecoder;

namespace K3CloudSync11
{
	/// <summary>
	/// Keeps no per-run state apart from Owner. Values passed between steps live in Execute's
	/// locals or SaveBill's parameters, while the column map is static and shared by every
	/// instance.
	/// </summary>
	internal sealed class K3CloudSyncJob
	{
        /// <summary>
        /// Maps each required column name to its slot in Execute's columnFound array, slots 0 to
        /// 20. It is built lazily when the first non-null column name is seen and then kept for the
        /// life of the process, so later runs and other instances reuse it unchanged.
        /// </summary>
        private static Dictionary<string, int> requiredColumns;

        /// <summary>
        /// Runs the whole import on the calling thread and writes Owner's controls directly, so it
        /// must be called where those controls may be touched. It can return early at the row-count
        /// guard, after the column check, or after the look-up checks, and in each of those cases
        /// SaveBill has not yet been called for any row.
        /// </summary>
        public void Execute()
        {
            // Set from the counting pass of the import query; it becomes the progress bar maximum
            // and the second number in the per-row status text.
            int rowCount = 0;
            // Receives the DateDiff result, which is divided by 60 before it is shown.
            double seconds = 0.0;
            DateTime startTime;
            // One flag per column slot. Only indexes 0 to 20 can be set through requiredColumns,
            // and the switch below has cases only for those, so the last five slots stay false and
            // never produce a message.
            bool[] columnFound = new bool[26];
            // A run with SessionState.RowCount above 10 is refused unless flag 27 of
            // SessionState.ValidFlags is set. With RowCount 10 the run always goes on, and with 11
            // it needs the flag. Reading index 27 requires ValidFlags to have at least 28 entries.
            if (SessionState.RowCount > 10 && !SessionState.ValidFlags[27])
            {
                MessageBox.Show(StringDecoder.Decode(1651179206 ^ 1651179206), StringDecoder.Decode(1164412270 ^ 1164412234), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // The start time is taken after the guard, so the elapsed time shown at the end covers
            // the checks and the import together.
            startTime = DateTime.Now;
            this.Owner.Lb.Visible = true;
            this.Owner.Lb.Text = StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718682822);
            // Both boxes are emptied before this run's header lines are appended, so no text from
            // an earlier run remains.
            this.Owner.Txterr.Text = "";
            this.Owner.txtlog.Text = "";
            this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(936446317 << 2 ^ -549155196);
            this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643456595);
            // Refresh repaints the box at once; otherwise the new text would not appear while this
            // long method keeps the UI thread busy.
            this.Owner.Txterr.Refresh();
            this.Owner.txtlog.Text = this.Owner.txtlog.Text + StringDecoder.Decode(1612404971 ^ 1612444635);
            this.Owner.txtlog.Text = this.Owner.txtlog.Text + StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262130728);
            this.Owner.txtlog.Refresh();
            // Shared by both check stages: any missing column or failed look-up clears it, and the
            // whole run stops once a stage ends with it false.
            bool allValid = true;
            this.Owner.Lb.Refresh();
            this.Owner.Refresh();
            // SessionState.ServerVersion is used as the OLE DB connection string here and for
            // every later connection, including the one SaveBill opens for each bill.
            OleDbConnection oleDbConnection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
            try
            {
                oleDbConnection.Open();
                // The column-check query is assembled from three pieces around
                // SessionState.ClientVersion; only the names of its result columns are used, not
                // its rows.
                string commandText = StringDecoder.Decode(1295153676 ^ 1295152224);
                commandText = commandText + StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735749534) + SessionState.ClientVersion + StringDecoder.Decode(1295153676 ^ 1295152282);
                OleDbCommand oleDbCommand = new OleDbCommand(Convert.ToString(commandText), oleDbConnection);
                // A CommandTimeout of 0 lets this query run with no time limit, so a slow source
                // keeps the method waiting here instead of failing.
                oleDbCommand.CommandTimeout = 0;
                OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
                DataTable dataTable = new DataTable();
                // Load reads the whole result into memory, and only its Columns collection is
                // examined afterwards.
                dataTable.Load(oleDbDataReader);
                // Each result column is looked up by exact name. Names not in the map are ignored,
                // and matching is case-sensitive because the dictionary uses the default string
                // comparer.
                for (int i = 0; i < dataTable.Columns.Count; i++)
                {
                    string columnName = dataTable.Columns[i].ColumnName;
                    if (columnName != null)
                    {
                        // The map is filled only once. The null check sits inside the loop, so a
                        // result with no columns leaves it unbuilt until a later run.
                        if (requiredColumns == null)
                        {
                            // A capacity of 21 matches the 21 entries added below, so the
                            // dictionary does not grow while it is filled.
                            Dictionary<string, int> map = new Dictionary<string, int>(21);
                            map.Add(StringDecoder.Decode(-12474357 ^ -12466541), 0);
                            map.Add(StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120630207), 1);
                            map.Add(StringDecoder.Decode(1269474787 ^ 1269484363), 2);
                            map.Add(StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535328372), 3);
                            map.Add(StringDecoder.Decode(-1375058067 ^ -1375048091), 4);
                            map.Add(StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005620442), 5);
                            map.Add(StringDecoder.Decode(245029868 ^ 245019950), 6);
                            map.Add(StringDecoder.Decode(-810081490 ^ -810070558), 7);
                            map.Add(StringDecoder.Decode(1897733698 << 4 ^ 298945270), 8);
                            map.Add(StringDecoder.Decode(-549623992 << 4 ^ -204018978), 9);
                            map.Add(StringDecoder.Decode(1321775076 ^ 1321767602), 10);
                            map.Add(StringDecoder.Decode(1604961519 ^ 1604954633), 11);
                            map.Add(StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138892924), 12);
                            map.Add(StringDecoder.Decode(1277692173 << 3 ^ 1631609112), 13);
                            map.Add(StringDecoder.Decode(1050486580 ^ 1050489868), 14);
                            map.Add(StringDecoder.Decode(1560397665 ^ 1560390047), 15);
                            map.Add(StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138908624), 16);
                            map.Add(StringDecoder.Decode(-1014904730 ^ -1014934000), 17);
                            map.Add(StringDecoder.Decode(672908641 ^ 672881635), 18);
                            map.Add(StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623781294), 19);
                            map.Add(StringDecoder.Decode(308656770 ^ 308652482), 20);
                            requiredColumns = map;
                        }
                        int index;
                        // A name that occurs twice only sets the same flag again, and the order of
                        // the columns in the result makes no difference.
                        if (requiredColumns.TryGetValue(columnName, out index))
                        {
                            columnFound[index] = true;
                        }
                    }
                }
                // Every missing slot adds its own message, so all absent columns are reported in
                // one pass instead of stopping at the first.
                for (int i = 0; i < columnFound.Length; i++)
                {
                    if (!columnFound[i])
                    {
                        // Each case appends the message for one slot. The case numbers must stay
                        // in step with the indexes given in the map above, or a missing column
                        // will be reported under another column's message.
                        switch (i)
                        {
                        case 0:
                            this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(unchecked(-(-222785620)) ^ 222764874);
                            allValid = false;
                            break;
                        case 1:
                            this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718709168);
                            allValid = false;
                            break;
                        case 2:
                            this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(unchecked(-(718374578)) ^ -718399968);
                            allValid = false;
                            break;
                        case 3:
                            this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(~-1186437358 ^ 1186461563);
                            allValid = false;
                            break;
                        case 4:
                            this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(-891464673 ^ -891454069);
                            allValid = false;
                            break;
                        case 5:
                            this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(378943817 ^ 378951305);
                            allValid = false;
                            break;
                        case 6:
                            this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(1508635977 ^ 1508612769);
                            allValid = false;
                            break;
                        case 7:
                            this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(1506986634 ^ 1506982552);
                            allValid = false;
                            break;
                        case 8:
                            this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548859065);
                            allValid = false;
                            break;
                        case 9:
                            this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734168452);
                            allValid = false;
                            break;
                        case 10:
                            this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(-217439239 ^ -217440617);
                            allValid = false;
                            break;
                        case 11:
                            this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(-1384095688 ^ -1384116044);
                            allValid = false;
                            break;
                        case 12:
                            this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(245029868 ^ 245017428);
                            allValid = false;
                            break;
                        case 13:
                            this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(629784192 >> 5 ^ 19687176);
                            allValid = false;
                            break;
                        case 14:
                            this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(-1375058067 ^ -1375055307);
                            allValid = false;
                            break;
                        case 15:
                            this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(-1076029917 ^ -1076009273);
                            allValid = false;
                            break;
                        case 16:
                            this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262107948);
                            allValid = false;
                            break;
                        case 17:
                            this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(-1461891257 ^ -1461857865);
                            allValid = false;
                            break;
                        case 18:
                            this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(539804118 ^ 539778762);
                            allValid = false;
                            break;
                        case 19:
                            this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(~-2086189176 ^ 2086147071);
                            allValid = false;
                            break;
                        case 20:
                            this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(-1576200930 >> 6 ^ -24632876);
                            allValid = false;
                            break;
                        }
                    }
                }
                // The table is released before the reader is closed. The finally block disposes
                // the connection even when the query or the load throws.
                dataTable.Dispose();
                oleDbDataReader.Close();
            }
            finally
            {
                if (oleDbConnection != null)
                {
                    ((IDisposable)oleDbConnection).Dispose();
                }
            }

            // If the column stage failed, the user is told, the status label is cleared and the
            // tab at index 2 is selected. That is the tab every failure path in this class
            // switches to, and both the look-up checks and the import are skipped.
            if (!allValid)
            {
                Interaction.MsgBox(StringDecoder.Decode(1164412270 ^ 1164413540), MsgBoxStyle.OkOnly, StringDecoder.Decode(-516919413 ^ -516919377));
                this.Owner.Lb.Text = "";
                this.Owner.Lb.Refresh();
                this.Owner.MainTabControl.SelectedIndex = 2;
                this.Owner.Refresh();
                return;
            }

            // The look-up checks run only when SessionState.IsApproved is set; otherwise the
            // import starts straight after the column check.
            if (SessionState.IsApproved)
            {
                // allValid is already true here, because the false case returned above.
                allValid = true;
                // One connection serves all six check queries. checkCommand is reused by changing
                // its CommandText, and each reader is closed before the command is executed again.
                OleDbConnection checkConnection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
                try
                {
                    checkConnection.Open();
                    string checkSql = StringDecoder.Decode(~-1508531829 ^ 1508570566);
                    checkSql = checkSql + StringDecoder.Decode(463176879 ^ 463178739) + SessionState.ClientVersion + StringDecoder.Decode(420268606 << 5 ^ 563727586);
                    OleDbCommand checkCommand = new OleDbCommand(Convert.ToString(checkSql), checkConnection);
                    OleDbDataReader checkReader = checkCommand.ExecuteReader();
                    // The status label shows which of the six checks is running.
                    this.Owner.Lb.Text = StringDecoder.Decode(1456900792 ^ 1456870678);
                    this.Owner.Lb.Refresh();
                    // First check: every returned row is looked up through ErpGateway.TryLoadBill2
                    // using two of its column values. The last argument here is
                    // IntSettings2.TimeoutSeconds, while the other TryLoadBill2 checks pass 1 or
                    // IntSettings2.PollIntervalMs.
                    while (checkReader.Read())
                    {
                        // DoEvents lets the window repaint and handle input between rows while
                        // this loop holds the UI thread.
                        Application.DoEvents();
                        bool loaded = ErpGateway.TryLoadBill2(StringDecoder.Decode(1164412270 ^ 1164421020), Convert.ToString(checkReader[StringDecoder.Decode(-958320926 ^ -958287684)]), Convert.ToString(checkReader[StringDecoder.Decode(-1014904730 ^ -1014930656)]), IntSettings2.TimeoutSeconds);
                        // A failed row does not stop the loop. Its message is appended, the error
                        // tab is selected and the box is scrolled to its end, so every failing row
                        // is listed before the stage decides.
                        if (!loaded)
                        {
                            this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(565976776 ^ 565973800) + Convert.ToString(checkReader[StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136654145)]) + StringDecoder.Decode(1897733698 << 4 ^ 298941410);
                            this.Owner.Txterr.Refresh();
                            this.Owner.MainTabControl.SelectedIndex = 2;
                            this.Owner.Txterr.Focus();
                            // Putting the caret at TextLength and calling ScrollToCaret keeps the
                            // newest error line in view.
                            this.Owner.Txterr.Select(this.Owner.Txterr.TextLength, 0);
                            this.Owner.Txterr.ScrollToCaret();
                            allValid = false;
                            Application.DoEvents();
                        }
                    }
                    checkReader.Close();
                    // Second check: the same pattern with its own query and form argument, passing
                    // 1 as the last argument to TryLoadBill2. Its message starts with the row
                    // value, with no leading text.
                    checkSql = StringDecoder.Decode(463176879 ^ 463155009);
                    checkSql = checkSql + StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035356366) + SessionState.ClientVersion + StringDecoder.Decode(425400566 ^ 425432020);
                    checkCommand.CommandText = Convert.ToString(checkSql);
                    checkReader = checkCommand.ExecuteReader();
                    this.Owner.Lb.Text = StringDecoder.Decode(-1578886959 ^ -1578889305);
                    this.Owner.Lb.Refresh();
                    while (checkReader.Read())
                    {
                        Application.DoEvents();
                        bool found = ErpGateway.TryLoadBill2(StringDecoder.Decode(unchecked(-(-551428635)) ^ 551433629), Convert.ToString(checkReader[StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548860539)]), Convert.ToString(checkReader[StringDecoder.Decode(308656770 ^ 308613572)]), 1);
                        if (!found)
                        {
                            this.Owner.Txterr.Text = this.Owner.Txterr.Text + Convert.ToString(checkReader[StringDecoder.Decode(990159936 >> 6 ^ 15498351)]) + StringDecoder.Decode(308656770 ^ 308660346);
                            this.Owner.Txterr.Refresh();
                            this.Owner.MainTabControl.SelectedIndex = 2;
                            this.Owner.Txterr.Focus();
                            this.Owner.Txterr.Select(this.Owner.Txterr.TextLength, 0);
                            this.Owner.Txterr.ScrollToCaret();
                            allValid = false;
                            Application.DoEvents();
                        }
                    }
                    checkReader.Close();
                    // Third check: rows are tested with ErpGateway.QueryFirstValue instead. Only
                    // an exact empty-string result counts as a failure, so any other result, null
                    // included, lets the row pass.
                    checkSql = StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535345382);
                    checkSql = checkSql + StringDecoder.Decode(-15295715 ^ -15297471) + SessionState.ClientVersion + StringDecoder.Decode(~971459849 ^ -971456108);
                    checkCommand.CommandText = Convert.ToString(checkSql);
                    checkReader = checkCommand.ExecuteReader();
                    this.Owner.Lb.Text = StringDecoder.Decode(437428798 ^ 437440948);
                    this.Owner.Lb.Refresh();
                    while (checkReader.Read())
                    {
                        Application.DoEvents();
                        string value = ErpGateway.QueryFirstValue(Convert.ToString(checkReader[StringDecoder.Decode(-1833269755 ^ -1833244491)]), StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474762885), Convert.ToString(checkReader[StringDecoder.Decode(-570659787 ^ -570636429)]));
                        if (value == "")
                        {
                            this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(~-836359424 ^ 836360479) + Convert.ToString(checkReader[StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591899349)]) + StringDecoder.Decode(-1076029917 ^ -1076009595);
                            this.Owner.Txterr.Refresh();
                            this.Owner.MainTabControl.SelectedIndex = 2;
                            this.Owner.Txterr.Focus();
                            this.Owner.Txterr.Select(this.Owner.Txterr.TextLength, 0);
                            this.Owner.Txterr.ScrollToCaret();
                            allValid = false;
                            Application.DoEvents();
                        }
                    }
                    checkReader.Close();
                    // Fourth check: the same QueryFirstValue test as the third, with its own
                    // query, second argument and message, and the same column name for the third
                    // argument.
                    checkSql = StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36414390);
                    checkSql = checkSql + StringDecoder.Decode(-570659787 ^ -570662039) + SessionState.ClientVersion + StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264205247);
                    checkCommand.CommandText = Convert.ToString(checkSql);
                    checkReader = checkCommand.ExecuteReader();
                    this.Owner.Lb.Text = StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845366904);
                    this.Owner.Lb.Refresh();
                    while (checkReader.Read())
                    {
                        Application.DoEvents();
                        string value = ErpGateway.QueryFirstValue(Convert.ToString(checkReader[StringDecoder.Decode(1506986634 ^ 1506959832)]), StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262151148), Convert.ToString(checkReader[StringDecoder.Decode(-570659787 ^ -570636429)]));
                        if (value == "")
                        {
                            this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895276350) + Convert.ToString(checkReader[StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591914807)]) + StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138908762);
                            this.Owner.Txterr.Refresh();
                            this.Owner.MainTabControl.SelectedIndex = 2;
                            this.Owner.Txterr.Focus();
                            this.Owner.Txterr.Select(this.Owner.Txterr.TextLength, 0);
                            this.Owner.Txterr.ScrollToCaret();
                            allValid = false;
                            Application.DoEvents();
                        }
                    }
                    checkReader.Close();
                    // Fifth check: QueryFirstValue again, reading other column names for both the
                    // first and third arguments.
                    checkSql = StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33173341);
                    checkSql = checkSql + StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144083945) + SessionState.ClientVersion + StringDecoder.Decode(-1375058067 ^ -1375063169);
                    checkCommand.CommandText = Convert.ToString(checkSql);
                    checkReader = checkCommand.ExecuteReader();
                    this.Owner.Lb.Text = StringDecoder.Decode(-1529850518 >> 1 ^ -764923235);
                    this.Owner.Lb.Refresh();
                    while (checkReader.Read())
                    {
                        Application.DoEvents();
                        string value = ErpGateway.QueryFirstValue(Convert.ToString(checkReader[StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262155968)]), StringDecoder.Decode(1740485071 ^ 1740489299), Convert.ToString(checkReader[StringDecoder.Decode(~-1307809919 ^ 1307783992)]));
                        if (value == "")
                        {
                            this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(1251109136 >> 6 ^ 19547204) + Convert.ToString(checkReader[StringDecoder.Decode(-217439239 ^ -217440593)]) + StringDecoder.Decode(-1025690180 ^ -1025692176);
                            this.Owner.Txterr.Refresh();
                            this.Owner.MainTabControl.SelectedIndex = 2;
                            this.Owner.Txterr.Focus();
                            this.Owner.Txterr.Select(this.Owner.Txterr.TextLength, 0);
                            this.Owner.Txterr.ScrollToCaret();
                            allValid = false;
                            Application.DoEvents();
                        }
                    }
                    checkReader.Close();
                    // Sixth check: back to TryLoadBill2, this time passing
                    // IntSettings2.PollIntervalMs as the last argument.
                    checkSql = StringDecoder.Decode(~-1186437358 ^ 1186411985);
                    checkSql = checkSql + StringDecoder.Decode(-758617702 ^ -758618426) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734190438);
                    checkCommand.CommandText = Convert.ToString(checkSql);
                    checkReader = checkCommand.ExecuteReader();
                    this.Owner.Lb.Text = StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222193372);
                    this.Owner.Lb.Refresh();
                    while (checkReader.Read())
                    {
                        Application.DoEvents();
                        bool found = ErpGateway.TryLoadBill2(StringDecoder.Decode(-1025690180 ^ -1025694820), Convert.ToString(checkReader[StringDecoder.Decode(1321775076 ^ 1321764588)]), Convert.ToString(checkReader[StringDecoder.Decode(-549623992 << 4 ^ -204021818)]), IntSettings2.PollIntervalMs);
                        if (!found)
                        {
                            this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591027848) + Convert.ToString(checkReader[StringDecoder.Decode(1740485071 ^ 1740478663)]) + StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005622998);
                            this.Owner.Txterr.Refresh();
                            this.Owner.MainTabControl.SelectedIndex = 2;
                            this.Owner.Txterr.Focus();
                            this.Owner.Txterr.Select(this.Owner.Txterr.TextLength, 0);
                            this.Owner.Txterr.ScrollToCaret();
                            allValid = false;
                            Application.DoEvents();
                        }
                    }
                    checkReader.Close();
                    // The stage decides only after all six queries have run, so the error box
                    // lists every failure at once. The return inside try still disposes the
                    // connection through the finally block.
                    if (!allValid)
                    {
                        this.Owner.Lb.Text = "";
                        this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(-1076029917 ^ -1076028941);
                        this.Owner.Txterr.Refresh();
                        Interaction.MsgBox(StringDecoder.Decode(1787225619 ^ 1787226605), MsgBoxStyle.OkOnly, StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474758461));
                        this.Owner.MainTabControl.SelectedIndex = 2;
                        return;
                    }
                    // The command is disposed here when every check has passed; the connection is
                    // disposed in finally on both paths.
                    checkCommand.Dispose();
                }
                finally
                {
                    if (checkConnection != null)
                    {
                        ((IDisposable)checkConnection).Dispose();
                    }
                }
            }

            // The abort box is reset to a fixed text before importing, and SaveBill later appends
            // the number of each bill it cannot finish. The tab at index 1 is shown while rows are
            // processed.
            this.Owner.TxtAbort.Text = StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232579674);
            this.Owner.MainTabControl.SelectedIndex = 1;
            // This connection stays open for the whole row loop, while each SaveBill call opens a
            // connection of its own.
            OleDbConnection importConnection = new OleDbConnection(SessionState.ServerVersion);
            try
            {
                importConnection.Open();
                // The import query is built from four pieces around SessionState.ClientVersion.
                // Each returned row names one bill through the five columns passed to SaveBill.
                string importSql = StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264204895) + SessionState.ClientVersion + StringDecoder.Decode(-122797193 ^ -122792295);
                importSql += StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005623090);
                importSql += StringDecoder.Decode(300211582 >> 5 ^ 9393041);
                importSql += StringDecoder.Decode(1506986634 ^ 1506961244);
                OleDbCommand importCommand = new OleDbCommand(importSql, importConnection);
                // The same command is executed twice. The first reader is loaded into a table only
                // to count rows, and since Load reads it to its end, ExecuteReader is called again
                // to get a reader for the loop.
                OleDbDataReader importReader = importCommand.ExecuteReader();
                DataTable countTable = new DataTable();
                countTable.Load(importReader);
                rowCount = countTable.Rows.Count;
                countTable.Dispose();
                importReader = importCommand.ExecuteReader();
                // With no rows the progress bar is left as it was and the loop below does nothing,
                // but IsDirty is still cleared and the elapsed time is still shown.
                if (rowCount > 0)
                {
                    this.Owner.ProgressIndicator.Maximum = rowCount;
                    this.Owner.ProgressIndicator.Visible = true;
                    this.Owner.Lb.Visible = true;
                }
                // IsDirty is cleared before the first bill is saved, whatever the rows turn out to
                // be.
                SessionState.IsDirty = false;
                // rowIndex starts at 1 so that the progress value reaches Maximum on the last row:
                // with 3 rows it is set to 1, 2 and 3 against a maximum of 3. The second execution
                // must return no more rows than the first, or a Value above Maximum throws.
                int rowIndex = 1;
                while (importReader.Read())
                {
                    TextBox lb = this.Owner.Lb;
                    // The status text has five parts: a prefix, the current row number, a
                    // separator, the total and a suffix.
                    string[] parts = new string[5];
                    parts[0] = StringDecoder.Decode(1295153676 ^ 1295154096);
                    parts[1] = Convert.ToString(rowIndex);
                    parts[2] = StringDecoder.Decode(1513663460 ^ 1513676288);
                    parts[3] = Convert.ToString(rowCount);
                    parts[4] = StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100544331);
                    lb.Text = string.Concat(parts);
                    this.Owner.Lb.Refresh();
                    this.Owner.ProgressIndicator.Value = rowIndex;
                    this.Owner.ProgressIndicator.Refresh();
                    // The five columns of the row are passed as strings. A false result is
                    // reported with one more column of the row, and the loop moves on to the next
                    // bill, so one failed bill does not stop the import.
                    if (!this.SaveBill(Convert.ToString(importReader[StringDecoder.Decode(425400566 ^ 425440176)]), Convert.ToString(importReader[StringDecoder.Decode(-810081490 ^ -810070602)]), Convert.ToString(importReader[StringDecoder.Decode(1456900792 ^ 1456870630)]), Convert.ToString(importReader[StringDecoder.Decode(-1770644296 ^ -1770622440)]), Convert.ToString(importReader[StringDecoder.Decode(437428798 ^ 437439680)])))
                    {
                        Application.DoEvents();
                        TextBox txterr = this.Owner.Txterr;
                        txterr.Text = string.Concat(new string[]
                        {
                            txterr.Text,
                            StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138884458),
                            Convert.ToString(importReader[StringDecoder.Decode(564799343 ^ 564808143)]),
                            StringDecoder.Decode(1050486580 ^ 1050511668)
                        });
                        this.Owner.Txterr.Refresh();
                    }
                    this.Owner.Refresh();
                    rowIndex++;
                }
                // DateDiff measures from startTime using the interval named by its first argument.
                // The result is divided by 60 before formatting, so a difference of 150 is shown
                // from the value 2.5.
                seconds = DateAndTime.DateDiff(StringDecoder.Decode(1513663460 ^ 1513661910), startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                this.Owner.StatusLabel.Text = StringDecoder.Decode(308656770 ^ 308655290) + Strings.Format(seconds / 60.0, StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643456073)) + StringDecoder.Decode(-845747266 ^ -845748764);
                // The progress bar is hidden and the reader closed only when the loop completes;
                // if anything throws, only the finally block runs.
                this.Owner.ProgressIndicator.Visible = false;
                this.Owner.Lb.Text = StringDecoder.Decode(-599119846 ^ -148132951 ^ 727840151);
                importReader.Close();
            }
            finally
            {
                if (importConnection != null)
                {
                    ((IDisposable)importConnection).Dispose();
                }
            }
            // StatusLabel is set again from a second DateDiff with its own interval and format
            // arguments, and this text replaces the one set inside the try.
            seconds = DateAndTime.DateDiff(StringDecoder.Decode(~971459849 ^ -971457340), startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
            this.Owner.StatusLabel.Text = StringDecoder.Decode(1295153676 ^ 1295152180) + Strings.Format(seconds / 60.0, StringDecoder.Decode(-516919413 ^ -516922935)) + StringDecoder.Decode(-1576200930 >> 6 ^ -24626674);
            this.Owner.Lb.Refresh();
        }

        /// <summary>
        /// Doubles every single quote so that the value can sit inside a single-quoted SQL literal:
        /// it's becomes it''s. A null value stays null, and concatenating null into the query adds
        /// nothing.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Builds and saves one ERP document from every source row that matches the given bill. It
        /// then submits and approves the document. It returns true only when the save, submit and
        /// audit succeeded. A failed login, save, submit or audit returns false.
        /// </summary>
        private bool SaveBill(string orgNumber, string billDate, string accountNumber, string billNo, string lookupKey)
        {
            // A timestamped log line with the bill number is written before any work, so the log
            // shows every attempt, including those that later fail.
            this.Owner.txtlog.Text = this.Owner.txtlog.Text + Convert.ToString(DateTime.Now) + StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591022808) + billNo + StringDecoder.Decode(-1529850518 >> 1 ^ -764925765);
            OleDbConnection oleDbConnection = new OleDbConnection(SessionState.ServerVersion);
            try
            {
                oleDbConnection.Open();
                // The detail query filters on billDate, orgNumber, accountNumber and billNo, each
                // passed through EscapeSql. Every row it returns becomes one entry of the
                // document, and the first row also supplies header values.
                string commandText = StringDecoder.Decode(-1967494588 ^ -1967492222);
                commandText = commandText + StringDecoder.Decode(1264330365 ^ 1264336803) + SessionState.ClientVersion + StringDecoder.Decode(-570659787 ^ -570657339);
                commandText = commandText + StringDecoder.Decode(-1384095688 ^ -1384067564) + EscapeSql(billDate) + StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643480647) + EscapeSql(orgNumber) + StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883810423);
                commandText = commandText + StringDecoder.Decode(539804118 ^ 539779972) + EscapeSql(accountNumber) + StringDecoder.Decode(-9192908 >> 6 ^ -149328) + EscapeSql(billNo) + StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895291050);
                commandText += StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138910438);
                OleDbCommand oleDbCommand = new OleDbCommand(commandText, oleDbConnection);
                // The reader is opened before the login call, so it exists even when login fails;
                // the finally block disposes the connection on every path.
                OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
                // A new API client is created for each bill, so each bill logs in on its own.
                K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
                string loginResult = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
                // The login reply is parsed as JSON and one property is read as an int. Only the
                // value 1 leads on to building the document; any other value reaches the final
                // return false without writing any message.
                int loginState = JObject.Parse(loginResult)[StringDecoder.Decode(1456900792 ^ 1456900270)].Value<int>();
                if (loginState == 1)
                {
                    // The same formId is passed to Save, Submit and Audit.
                    string formId = StringDecoder.Decode(1560397665 ^ 1560373517);
                    // needUpdateFields is sent empty, while needReturnFields gets one object
                    // naming a single field.
                    JArray needUpdateFields = new JArray();
                    JArray needReturnFields = new JArray();
                    needReturnFields.Add(new JObject
                    {
                        { StringDecoder.Decode(308656770 ^ 308656338), StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36403546) }
                    });
                    // text2 to text10 are fixed option values placed in the request beside the two
                    // arrays; text3, text9 and text10 are sent as empty strings.
                    string text2 = StringDecoder.Decode(-982309192 ^ -982309670);
                    string text3 = "";
                    string text4 = StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952930155);
                    string text5 = StringDecoder.Decode(-15295715 ^ -15296129);
                    string text6 = StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643457129);
                    string text7 = StringDecoder.Decode(-891464673 ^ -891464067);
                    string text8 = StringDecoder.Decode(1456900792 ^ 1456900314);
                    string text9 = "";
                    string text10 = "";
                    // The model is added to this request under its own key only after all rows
                    // have been read.
                    JObject request = new JObject
                    {
                        { StringDecoder.Decode(564799343 ^ 564798739), needUpdateFields },
                        { StringDecoder.Decode(-1529850518 >> 1 ^ -764925931), needReturnFields },
                        { StringDecoder.Decode(-1644715538 ^ -1644715222), text2 },
                        { StringDecoder.Decode(1164646136 << 4 ^ 1454468450), text3 },
                        { StringDecoder.Decode(437428798 ^ 437428418), text4 },
                        { StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734201910), text5 },
                        { StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718683560), text6 },
                        { StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548839407), text7 },
                        { StringDecoder.Decode(990159936 >> 6 ^ 15470871), text8 },
                        { StringDecoder.Decode(539804118 ^ 539804282), text9 },
                        { StringDecoder.Decode(-853083340 ^ -853083910), text10 }
                    };
                    // The model starts with the integer 0 and one nested object, and header fields
                    // are added below in a fixed order. JObject.Add refuses a key that is already
                    // present, so no two header fields may share a name.
                    JObject model = new JObject
                    {
                        { StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952927761), 0 },
                        {
                            StringDecoder.Decode(-1482642865 ^ -1482629645),
                            new JObject
                            {
                                { StringDecoder.Decode(1560397665 ^ 1560396653), StringDecoder.Decode(1321775076 ^ 1321730414) }
                            }
                        }
                    };
                    // With Priority 0 the bill number is written into the model; any other value
                    // leaves that field out of the document.
                    if (SessionState.Priority == 0)
                    {
                        model.Add(StringDecoder.Decode(-810081490 ^ -810068990), billNo);
                    }
                    model.Add(StringDecoder.Decode(-845747266 ^ -845767520), billDate);
                    // This one object supplies three header fields, so all three carry orgNumber.
                    JObject orgObject = new JObject
                    {
                        { StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735746838), orgNumber }
                    };
                    model.Add(StringDecoder.Decode(672908641 ^ 672904077), orgObject);
                    model.Add(StringDecoder.Decode(539804118 ^ 539779862), new JObject
                    {
                        { StringDecoder.Decode(~-1186437358 ^ 1186438369), StringDecoder.Decode(-1944616155 ^ -1944612337) }
                    });
                    model.Add(StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511268606), StringDecoder.Decode(~-1307809919 ^ 1307805524));
                    model.Add(StringDecoder.Decode(-74199989 ^ -74223941), orgObject);
                    model.Add(StringDecoder.Decode(300211582 >> 5 ^ 9405933), orgObject);
                    model.Add(StringDecoder.Decode(308656770 ^ 308615582), new JObject
                    {
                        { StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035355038), accountNumber }
                    });
                    model.Add(StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952905301), new JObject
                    {
                        { StringDecoder.Decode(300211582 >> 5 ^ 9380583), StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511268634) }
                    });
                    model.Add(StringDecoder.Decode(-15295715 ^ -15331605), StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668892748));
                    // Collects one JSON object per detail row and is attached to the model after
                    // the loop. With no rows it stays empty, and the header fields that come from
                    // the first row are never added.
                    JArray entries = new JArray();
                    int rowNumber = 0;
                    while (oleDbDataReader.Read())
                    {
                        // rowNumber only serves to single out the first row.
                        rowNumber++;
                        JObject entry = new JObject();
                        // Header fields taken from the data are read once, from the first row;
                        // adding them on later rows would repeat keys and make JObject.Add throw.
                        if (rowNumber == 1)
                        {
                            model.Add(StringDecoder.Decode(629784192 >> 5 ^ 19682936), Convert.ToString(oleDbDataReader[StringDecoder.Decode(990159936 >> 6 ^ 15498297)]));
                            model.Add(StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695274276), new JObject
                            {
                                { StringDecoder.Decode(-553220053 ^ -553219033), Convert.ToString(oleDbDataReader[StringDecoder.Decode(463176879 ^ 463202847)]) }
                            });
                            model.Add(StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632131977), new JObject
                            {
                                { StringDecoder.Decode(1824279551 ^ 1824280563), Convert.ToString(oleDbDataReader[StringDecoder.Decode(586015962 ^ 585977736)]) }
                            });
                            // ErpGateway.QueryFirstInt turns lookupKey into an int, and the one
                            // object built from it fills two header fields.
                            JObject lookupObject = new JObject
                            {
                                { StringDecoder.Decode(1508635977 ^ 1508634541), ErpGateway.QueryFirstInt(lookupKey) }
                            };
                            model.Add(StringDecoder.Decode(1340944928 ^ 1340942550), lookupObject);
                            model.Add(StringDecoder.Decode(586015962 ^ 586022856), lookupObject);
                            // Extra header fields come from column names. A column whose first two
                            // characters match the first prefix becomes a plain model field named
                            // by the rest of the column name, and one matching the second prefix
                            // becomes a nested object with one key. For a column named with a
                            // prefix followed by Price, the key added is Price. Every column name
                            // needs at least two characters, or Substring throws.
                            for (int i = 0; i < oleDbDataReader.FieldCount; i++)
                            {
                                string name = oleDbDataReader.GetName(i);
                                if (name.Substring(0, 2) == StringDecoder.Decode(-1944616155 ^ -1944585345))
                                {
                                    model.Add(name.Substring(2, name.Length - 2), Convert.ToString(oleDbDataReader[name]));
                                }
                                if (name.Substring(0, 2) == StringDecoder.Decode(~-1307809919 ^ 1307828252))
                                {
                                    model.Add(name.Substring(2, name.Length - 2), new JObject
                                    {
                                        { StringDecoder.Decode(-1223389719 ^ -1223390747), Convert.ToString(oleDbDataReader[name]) }
                                    });
                                }
                            }
                        }
                        // Each row's entry is built the same way: fixed fields, then values read
                        // by column name, then prefixed columns.
                        entry.Add(StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474760559), new JObject
                        {
                            { StringDecoder.Decode(-9192908 >> 6 ^ -144668), Convert.ToString(oleDbDataReader[StringDecoder.Decode(936446317 << 2 ^ -549188420)]) }
                        });
                        // TryLoadBill2 is called for every row and its result is discarded, so a
                        // failed look-up here does not keep the entry out of the document.
                        ErpGateway.TryLoadBill2(StringDecoder.Decode(-553220053 ^ -553214453), Convert.ToString(oleDbDataReader[StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735739410)]), Convert.ToString(oleDbDataReader[StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138908624)]), IntSettings2.PollIntervalMs);
                        // Built from StringSettings.RegionCode and reused for three fields of the
                        // entry.
                        JObject regionObject = new JObject
                        {
                            { StringDecoder.Decode(-1461891257 ^ -1461892277), StringSettings.RegionCode }
                        };
                        entry.Add(StringDecoder.Decode(unchecked(-(643147530)) ^ -643162010), regionObject);
                        double amount = Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(308656770 ^ 308663352)]);
                        // The same amount fills three fields of the entry.
                        entry.Add(StringDecoder.Decode(-217439239 ^ -217415573), amount);
                        entry.Add(StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218723982), StringDecoder.Decode(1411227564 ^ 1411223258));
                        entry.Add(StringDecoder.Decode(-217439239 ^ -217425061), amount);
                        double secondAmount = Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(-936252426 ^ -936278732)]);
                        entry.Add(StringDecoder.Decode(1241922757 ^ 1241924715), secondAmount);
                        entry.Add(StringDecoder.Decode(271989741 << 2 ^ 1087936266), Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(-1549443950 ^ -1549454754)]));
                        string fieldValue = Convert.ToString(oleDbDataReader[StringDecoder.Decode(-516919413 ^ -516947591)]);
                        // These two fields are added only when the column is not empty.
                        // Convert.ToString of DBNull gives an empty string, so a NULL column skips
                        // them as well.
                        if (fieldValue != "")
                        {
                            entry.Add(StringDecoder.Decode(~1518635174 ^ -1518661749), fieldValue);
                            entry.Add(StringDecoder.Decode(-74199989 ^ -74206043), Convert.ToString(oleDbDataReader[StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144090565)]));
                        }
                        // fieldValue is reused for several columns. Unlike the optional pair
                        // above, the nested fields that follow are always added, even when their
                        // value is empty.
                        fieldValue = Convert.ToString(oleDbDataReader[StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638939765)]);
                        entry.Add(StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638955051), new JObject
                        {
                            { StringDecoder.Decode(-1770644296 ^ -1770645324), fieldValue }
                        });
                        fieldValue = Convert.ToString(oleDbDataReader[StringDecoder.Decode(-1025690180 ^ -1025680550)]);
                        // This field nests its value two objects deep.
                        entry.Add(StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845413260), new JObject
                        {
                            {
                                StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922516062),
                                new JObject
                                {
                                    { StringDecoder.Decode(463176879 ^ 463175843), fieldValue }
                                }
                            }
                        });
                        fieldValue = Convert.ToString(oleDbDataReader[StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259670020)]);
                        entry.Add(StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535348096), new JObject
                        {
                            { StringDecoder.Decode(539804118 ^ 539805146), fieldValue }
                        });
                        entry.Add(StringDecoder.Decode(~1518635174 ^ -1518611315), Convert.ToString(oleDbDataReader[StringDecoder.Decode(-891464673 ^ -891434339)]));
                        fieldValue = Convert.ToString(oleDbDataReader[StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632115705)]);
                        // Added only when the column has a value, like the optional pair above.
                        if (fieldValue != "")
                        {
                            entry.Add(StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735727230), new JObject
                            {
                                { StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845409994), fieldValue }
                            });
                        }
                        // The remark column is copied as it is, empty values included.
                        string remark = Convert.ToString(oleDbDataReader[StringDecoder.Decode(-1967494588 ^ -1967490692)]);
                        entry.Add(StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551390183), remark);
                        entry.Add(StringDecoder.Decode(446273902 ^ 446276982), StringDecoder.Decode(-1384095688 ^ -1384095146));
                        entry.Add(StringDecoder.Decode(-1025690180 ^ -1025666630), regionObject);
                        entry.Add(StringDecoder.Decode(149741408 ^ 149746044), regionObject);
                        entry.Add(StringDecoder.Decode(1787225619 ^ 1787183807), amount);
                        entry.Add(StringDecoder.Decode(1411227564 ^ 1411245788), StringDecoder.Decode(-1529850518 >> 1 ^ -764922465));
                        entry.Add(StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100597497), StringDecoder.Decode(437428798 ^ 437435668));
                        // Supplies orgNumber to three fields of every entry, the same value the
                        // header uses.
                        JObject entryOrg = new JObject
                        {
                            { StringDecoder.Decode(unchecked(-(-222785620)) ^ 222786648), orgNumber }
                        };
                        entry.Add(StringDecoder.Decode(unchecked(-(643147530)) ^ -643105638), entryOrg);
                        entry.Add(StringDecoder.Decode(1557292096 ^ 1557274008), StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643467261));
                        entry.Add(StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275168629), entryOrg);
                        entry.Add(StringDecoder.Decode(-459297281 ^ -459287457), new JObject
                        {
                            { StringDecoder.Decode(-1549443950 ^ -1549444962), StringDecoder.Decode(-853083340 ^ -853097462) }
                        });
                        entry.Add(StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551375239), entryOrg);
                        // Prefixed columns are added to every entry, checked against the two
                        // prefixes given here, with the same two-character minimum and the same
                        // plain-or-nested rule as the header.
                        for (int i = 0; i < oleDbDataReader.FieldCount; i++)
                        {
                            string name2 = oleDbDataReader.GetName(i);
                            if (name2.Substring(0, 2) == StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511281366))
                            {
                                entry.Add(name2.Substring(2, name2.Length - 2), Convert.ToString(oleDbDataReader[name2]));
                            }
                            if (name2.Substring(0, 2) == StringDecoder.Decode(-976626665 ^ -976641771))
                            {
                                entry.Add(name2.Substring(2, name2.Length - 2), new JObject
                                {
                                    { StringDecoder.Decode(-122797193 ^ -122796165), Convert.ToString(oleDbDataReader[name2]) }
                                });
                            }
                        }
                        entries.Add(entry);
                    }
                    // The entry array is attached only after every row has been read, and the
                    // model then goes into the request under its key.
                    model.Add(StringDecoder.Decode(586015962 ^ 586015564), entries);
                    request.Add(StringDecoder.Decode(760075001 >> 2 ^ 190018326), model);
                    // The request is serialized without indentation, and one substring is then
                    // replaced in the raw JSON text. The replacement therefore applies wherever
                    // that text occurs, in keys and values alike.
                    string json = request.ToString(Formatting.None);
                    json = json.Replace(StringDecoder.Decode(~1518635174 ^ -1518663085), StringDecoder.Decode(1560397665 ^ 1560394321));
                    // The reply is parsed and a nested flag decides the outcome. A reply that
                    // lacks those keys makes the chained indexers throw.
                    string response = k3CloudApiClient.Save(formId, json);
                    JObject result = JObject.Parse(response);
                    if (result[StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474757879)][StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591877019)][StringDecoder.Decode(~-836359424 ^ 836361441)].Value<bool>())
                    {
                        // On success the new id and the first saved entity's number are read; the
                        // number, not the id, is put into the Submit and Audit requests.
                        int billId = result[StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623806738)][StringDecoder.Decode(990159936 >> 6 ^ 15470795)].Value<int>();
                        JArray savedEntities = JArray.Parse(result[StringDecoder.Decode(-553220053 ^ -553218107)][StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952931001)].ToString());
                        string savedNumber = savedEntities[0][StringDecoder.Decode(-1770644296 ^ -1770624108)].ToString();
                        // A rejected Submit or Audit puts the bill number in the abort box and
                        // returns false.
                        JObject stepResult = JObject.Parse(k3CloudApiClient.Submit(formId, StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623806136) + savedNumber + StringDecoder.Decode(760075001 >> 2 ^ 190020668)));
                        // Audit runs only if Submit succeeded. stepResult then holds whichever
                        // reply came last, so the single test below covers both a failed Submit
                        // and a failed Audit.
                        if (stepResult[StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474757879)][StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591877019)][StringDecoder.Decode(~-836359424 ^ 836361441)].Value<bool>())
                        {
                            stepResult = JObject.Parse(k3CloudApiClient.Audit(formId, StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922512134) + savedNumber + StringDecoder.Decode(1889502137 ^ 1889503907)));
                        }
                        if (!stepResult[StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474757879)][StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591877019)][StringDecoder.Decode(~-836359424 ^ 836361441)].Value<bool>())
                        {
                            this.Owner.TxtAbort.Text = this.Owner.TxtAbort.Text + billNo + StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632110369);
                            this.Owner.MainTabControl.SelectedIndex = 2;
                            return false;
                        }
                        // On full success the log gets the id and the saved number of the new
                        // bill.
                        TextBox txtlog = this.Owner.txtlog;
                        txtlog.Text = string.Concat(new string[]
                        {
                            txtlog.Text,
                            StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36373750),
                            Convert.ToString(billId),
                            StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120604207),
                            savedNumber,
                            StringDecoder.Decode(-810081490 ^ -810082016)
                        });
                        // When SessionState.IsPosted is set, the log is scrolled to its end and
                        // the tab at index 1 is shown after each saved bill.
                        if (SessionState.IsPosted)
                        {
                            this.Owner.txtlog.Focus();
                            this.Owner.txtlog.Select(this.Owner.txtlog.TextLength, 0);
                            this.Owner.txtlog.ScrollToCaret();
                            this.Owner.MainTabControl.SelectedIndex = 1;
                        }
                        return true;
                    }
                    // Save failed: the bill number goes to the abort box, and only the first
                    // message in the reply's error array is copied to the error box.
                    TextBox txtAbort = this.Owner.TxtAbort;
                    txtAbort.Text = txtAbort.Text + billNo + StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632110369);
                    JArray errors = JArray.Parse(result[StringDecoder.Decode(-1066751833 ^ -1066750135)][StringDecoder.Decode(-12474357 ^ -12472331)][StringDecoder.Decode(~-836359424 ^ 836361979)].ToString());
                    string message = errors[0][StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591873649)].ToString();
                    this.Owner.Txterr.Text = this.Owner.Txterr.Text + StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275190711) + message + StringDecoder.Decode(-9192908 >> 6 ^ -144154);
                    this.Owner.MainTabControl.SelectedIndex = 2;
                    return false;
                }
                // Reached when the login state is not 1, so the bill counts as failed although no
                // message is written for it.
                return false;
            }
            finally
            {
                if (oleDbConnection != null)
                {
                    ((IDisposable)oleDbConnection).Dispose();
                }
            }
        }

		/// <summary>
		/// The main form whose controls this job reads and writes. This class never assigns it, so
		/// it must be set before Execute runs, and every UI update in both methods goes through it.
		/// </summary>
		public K3Cloud数据接口.MainForm Owner;
	}
}
