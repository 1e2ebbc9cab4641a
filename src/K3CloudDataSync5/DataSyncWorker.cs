/*
 * Runs a batch that reads bills from an OLE DB database and posts them to the ERP through
 * K3CloudApiClient, showing progress and errors on ParentForm's controls. RunSync first checks
 * that a source query returns every required column. When SessionState.IsApproved is set, it then
 * runs eight per-row validation passes through ErpGateway. Only if all of them pass does it call
 * SaveBill for each bill listed by a further query. SaveBill reads a bill's detail rows, builds a
 * JSON save request and chains Save, Submit and Audit. LoadBillHeader and LoadRates leave their
 * query results in shared SessionState fields, so each call must come before the code that reads
 * those fields.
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
using Resources;

namespace K3CloudDataSync5
{
    /// <summary>
    /// Keeps no state of its own beyond ParentForm; every other value it reads or writes is reached
    /// through the type names SessionState, IntSettings2 and StringSettings, so calls share those
    /// values.
    /// </summary>
    internal sealed class DataSyncWorker
    {
        /// <summary>
        /// Must be assigned before RunSync or SaveBill runs, because both read and write its
        /// labels, text boxes, tab control and progress bar at nearly every step; a null here
        /// throws on the first such access.
        /// </summary>
        public K3Cloud数据接口.MainForm ParentForm;

        /// <summary>
        /// Works in three stages that share the local flag: a column check, optional validation
        /// passes, then posting. A failure in either of the first two stages clears flag, and that
        /// stage ends by showing a message, selecting MainTabControl index 2 and returning before
        /// any bill is posted. A failure while posting does not stop the loop, so every listed bill
        /// is attempted.
        /// </summary>
        public void RunSync()
        {
            // num is reused: it first holds the row count of the last validation pass and later
            // the number of bills to post, and in both cases it sets the progress bar's Maximum.
            var num = 0;
            // value receives the DateDiff result at the end, which is divided by 60 before it is
            // formatted for StatusLabel.
            var value = 0.0;
            // dateTime is replaced with DateTime.Now before any database work, so the reported run
            // time covers the checks as well as the posting.
            var dateTime = new DateTime();
            // One slot per required column, indexed by the values in requiredColumns. Only slots 0
            // to 25 can be set, and the switch below has cases only for those, so slots 26 to 34
            // stay false without adding a message.
            var columnFound = new bool[35];
            // This guard runs before any UI change or database access. With more than 10 rows and
            // ValidFlags[41] cleared, a warning box is shown and the method returns. A RowCount of
            // exactly 10 passes; 11 stops.
            if (SessionState.RowCount > 10 && !SessionState.ValidFlags[41])
            {
                MessageBox.Show(
                    StringDecoder.urBtFrITOD(unchecked(-(224897777)) ^ -224897777),
                    StringDecoder.urBtFrITOD(-1025690180 ^ -1025690216),
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            dateTime = DateTime.Now;
            ParentForm.Lb.Visible = true;
            ParentForm.Lb.Text = StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895273202);
            var txterr = ParentForm.Txterr;
            // Text is appended rather than replaced, so output from earlier runs stays above this
            // run's header lines.
            txterr.Text += StringDecoder.urBtFrITOD(1295153676 ^ 1295182472);

            var txterr2 = ParentForm.Txterr;
            txterr2.Text += StringDecoder.urBtFrITOD(-1578886959 ^ -1578887031);
            // Each Refresh repaints at once. The method keeps the calling thread busy, so without
            // these calls nothing would redraw until it returns.
            ParentForm.Txterr.Refresh();
            var txtlog = ParentForm.txtlog;
            txtlog.Text += StringDecoder.urBtFrITOD(1264330365 ^ 1264367353);

            var txtlog2 = ParentForm.txtlog;
            txtlog2.Text += StringDecoder.urBtFrITOD(-1804364295 ^ -1804364383);
            ParentForm.txtlog.Refresh();

            // flag stays true until a check fails. Once it is false, the current stage still
            // finishes its loop so that every bad row is reported, and the test at the end of the
            // stage stops the run.
            var flag = true;
            ParentForm.Lb.Refresh();
            ParentForm.Refresh();
            // SessionState.ServerVersion is passed as the OLE DB connection string. Each stage
            // opens its own connection and disposes of it in its own finally block.
            var oleDbConnection2 = new OleDbConnection(SessionState.ServerVersion);
            try
            {
                oleDbConnection2.Open();
                // The query text is joined from StringDecoder pieces with
                // SessionState.ClientVersion inserted as it stands; only the result's column list
                // is used, never its row values.
                string text = StringDecoder.urBtFrITOD(-1076029917 ^ -1076029361);
                text += StringDecoder.urBtFrITOD(-74199989 ^ -74202417);
                text += SessionState.ClientVersion;
                text += StringDecoder.urBtFrITOD(unchecked(-(224897777)) ^ -224896103);
                var oleDbCommand = new OleDbCommand(Convert.ToString(text), oleDbConnection2);
                var oleDbDataReader = oleDbCommand.ExecuteReader();
                var dataTable = new DataTable();
                // Loading the reader into a DataTable exposes the result's Columns collection,
                // which the loop below scans.
                dataTable.Load(oleDbDataReader);
                // Maps each required column name to its slot in columnFound. Lookups use the
                // default string comparer, so a column whose name differs only in letter case is
                // not counted as present.
                var requiredColumns = new Dictionary<string, int>(26)
                {
                    { StringDecoder.urBtFrITOD(1889502137 ^ 1889529121), 0 },
                    { StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36397388), 1 },
                    { StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264254849), 2 },
                    { StringDecoder.urBtFrITOD(1506986634 ^ 1506957848), 3 },
                    { StringDecoder.urBtFrITOD(1506986634 ^ 1506957844), 4 },
                    { StringDecoder.urBtFrITOD(-1944616155 ^ -1944644721), 5 },
                    { StringDecoder.urBtFrITOD(-1770644296 ^ -1770615794), 6 },
                    { StringDecoder.urBtFrITOD(-516919413 ^ -516929917), 7 },
                    { StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626367291), 8 },
                    { StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511285910), 9 },
                    { StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454440770), 10 },
                    { StringDecoder.urBtFrITOD(unchecked(-(718374578)) ^ -718399614), 11 },
                    { StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259731592), 12 },
                    { StringDecoder.urBtFrITOD(-1770644296 ^ -1770637880), 13 },
                    { StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883829051), 14 },
                    { StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845416504), 15 },
                    { StringDecoder.urBtFrITOD(-15295715 ^ -15272531), 16 },
                    { StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136654813), 17 },
                    { StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15498627), 18 },
                    { StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298950246), 19 },
                    { StringDecoder.urBtFrITOD(unchecked(922480922 - -296287536) ^ 1218745394), 20 },
                    { StringDecoder.urBtFrITOD(1314915865 ^ 1314946205), 21 },
                    { StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100584051), 22 },
                    { StringDecoder.urBtFrITOD(951930285 ^ 951967095), 23 },
                    { StringDecoder.urBtFrITOD(1314915865 ^ 1314952959), 24 },
                    { StringDecoder.urBtFrITOD(539804118 ^ 539808406), 25 }
                };
                var num3 = 0;
                var num4 = 0;
                // Marks a slot for each result column found in requiredColumns. Other columns are
                // ignored, and a repeated name just sets the same slot again.
                while (num4 <= dataTable.Columns.Count - 1)
                {
                    var columnName = dataTable.Columns[num4].ColumnName;
                    int columnIndex;
                    // The null test comes first because TryGetValue throws on a null key.
                    if (columnName != null && requiredColumns.TryGetValue(columnName, out columnIndex))
                    {
                        columnFound[columnIndex] = true;
                    }
                    num4++;
                }

                // Every slot is checked instead of stopping at the first gap, so one run lists all
                // missing columns. Example: if only slots 3 and 7 are false, cases 3 and 7 each
                // append their own message to Txterr and flag ends false.
                while (num3 <= columnFound.Length - 1)
                {
                    if (!columnFound[num3])
                    {
                        switch (num3)
                        {
                            // Each case appends a fixed message for its slot; the case number
                            // matches the value paired with that column name in requiredColumns.
                            case 0:
                                var txterr3 = ParentForm.Txterr;
                                txterr3.Text += StringDecoder.urBtFrITOD(~-1307809919 ^ 1307834208);
                                flag = false;
                                break;
                            case 1:
                                var txterr4 = ParentForm.Txterr;
                                txterr4.Text += StringDecoder.urBtFrITOD(-1014904730 ^ -1014913248);
                                flag = false;
                                break;
                            case 2:
                                var txterr5 = ParentForm.Txterr;
                                txterr5.Text += StringDecoder.urBtFrITOD(-516919413 ^ -516947739);
                                flag = false;
                                break;
                            case 3:
                                var txterr6 = ParentForm.Txterr;
                                txterr6.Text += StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643493625);
                                flag = false;
                                break;
                            case 4:
                                var txterr7 = ParentForm.Txterr;
                                txterr7.Text += StringDecoder.urBtFrITOD(-1549443950 ^ -1549415028);
                                flag = false;
                                break;
                            case 5:
                                var txterr8 = ParentForm.Txterr;
                                txterr8.Text += StringDecoder.urBtFrITOD(-1549443950 ^ -1549414952);
                                flag = false;
                                break;
                            case 6:
                                var txterr9 = ParentForm.Txterr;
                                txterr9.Text += StringDecoder.urBtFrITOD(-1223389719 ^ -1223418721);
                                flag = false;
                                break;
                            case 7:
                                var txterr10 = ParentForm.Txterr;
                                txterr10.Text += StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718693246);
                                flag = false;
                                break;
                            case 8:
                                var txterr11 = ParentForm.Txterr;
                                txterr11.Text += StringDecoder.urBtFrITOD(-853083340 ^ -853112056);
                                flag = false;
                                break;
                            case 9:
                                var txterr12 = ParentForm.Txterr;
                                txterr12.Text += StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626367021);
                                flag = false;
                                break;
                            case 10:
                                var txterr13 = ParentForm.Txterr;
                                txterr13.Text += StringDecoder.urBtFrITOD(-718374578 ^ -718399834);
                                flag = false;
                                break;
                            case 11:
                                var txterr14 = ParentForm.Txterr;
                                txterr14.Text += StringDecoder.urBtFrITOD(51857068 - 526615493 ^ -474762507);
                                flag = false;
                                break;
                            case 12:
                                var txterr15 = ParentForm.Txterr;
                                txterr15.Text += StringDecoder.urBtFrITOD(-140707255 ^ -140735759);
                                flag = false;
                                break;
                            case 13:
                                var txterr16 = ParentForm.Txterr;
                                txterr16.Text += StringDecoder.urBtFrITOD(~-1508531829 ^ 1508537480);
                                flag = false;
                                break;
                            case 14:
                                var txterr17 = ParentForm.Txterr;
                                txterr17.Text += StringDecoder.urBtFrITOD(-217439239 ^ -217434463);
                                flag = false;
                                break;
                            case 15:
                                var txterr18 = ParentForm.Txterr;
                                txterr18.Text += StringDecoder.urBtFrITOD(1264330365 ^ 1264342681);
                                flag = false;
                                break;
                            case 16:
                                var txterr19 = ParentForm.Txterr;
                                txterr19.Text += StringDecoder.urBtFrITOD(672908641 ^ 672901879);
                                flag = false;
                                break;
                            case 17:
                                var txterr20 = ParentForm.Txterr;
                                txterr20.Text += StringDecoder.urBtFrITOD(149741408 ^ 149704386);
                                flag = false;
                                break;
                            case 18:
                                var txterr21 = ParentForm.Txterr;
                                txterr21.Text += StringDecoder.urBtFrITOD(951930285 ^ 951925909);
                                flag = false;
                                break;
                            case 19:
                                var txterr22 = ParentForm.Txterr;
                                txterr22.Text += StringDecoder.urBtFrITOD(936446317 << 2 ^ -549168422);
                                flag = false;
                                break;
                            case 20:
                                var txterr23 = ParentForm.Txterr;
                                txterr23.Text += StringDecoder.urBtFrITOD(-936252426 ^ -936274836);
                                flag = false;
                                break;
                            case 21:
                                var txterr24 = ParentForm.Txterr;
                                txterr24.Text += StringDecoder.urBtFrITOD(-718374578 ^ -718403960);
                                flag = false;
                                break;
                            case 22:
                                var txterr25 = ParentForm.Txterr;
                                txterr25.Text += StringDecoder.urBtFrITOD(unchecked(-666112423 - -1298223318) ^ 632139489);
                                flag = false;
                                break;
                            case 23:
                                var txterr26 = ParentForm.Txterr;
                                txterr26.Text += StringDecoder.urBtFrITOD(1560397665 ^ 1560368795);
                                flag = false;
                                break;
                            case 24:
                                var txterr27 = ParentForm.Txterr;
                                txterr27.Text += StringDecoder.urBtFrITOD(780298172 - -225344164 ^ 1005613126);
                                flag = false;
                                break;
                            case 25:
                                var txterr28 = ParentForm.Txterr;
                                txterr28.Text += StringDecoder.urBtFrITOD(-1384095688 ^ -1384090184);
                                flag = false;
                                break;
                        }
                    }
                    num3++;
                }

                dataTable.Dispose();
                oleDbDataReader.Close();
            }
            finally
            {
                // This runs even when the query throws, so the connection is released before the
                // exception leaves RunSync.
                oleDbConnection2?.Dispose();
            }

            // A missing column ends the run here: a message box is shown, the label is cleared and
            // tab index 2 is selected, so neither the validation passes nor posting run.
            if (!flag)
            {
                Interaction.MsgBox(StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454465162), MsgBoxStyle.OkOnly,
                    StringDecoder.urBtFrITOD(1508635977 ^ 1508636013));
                ParentForm.Lb.Text = "";
                ParentForm.Lb.Refresh();
                ParentForm.MainTabControl.SelectedIndex = 2;
                ParentForm.Refresh();
                return;
            }

            // The validation passes run only when SessionState.IsApproved is true; otherwise
            // control goes straight to posting and these checks are skipped.
            if (SessionState.IsApproved)
            {
                // flag is already true here, because a false value returned above; this restarts
                // it for the validation stage.
                flag = true;
                // oleDbConnection2 is reused for a new connection; the previous one was disposed
                // of in the first finally block.
                oleDbConnection2 = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
                try
                {
                    oleDbConnection2.Open();
                    // Eight passes follow on one command object. Each sets CommandText, opens a
                    // reader, shows a label and checks every row through ErpGateway. A failing row
                    // appends to Txterr, selects tab 2, scrolls Txterr to its end and clears flag,
                    // and the loop carries on with the next row.
                    var commandText = StringDecoder.urBtFrITOD(420268606 << 5 ^ 563729810);
                    commandText += StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005645116);
                    commandText += SessionState.ClientVersion;
                    commandText += StringDecoder.urBtFrITOD(463176879 ^ 463148583);
                    var oleDbCommand = new OleDbCommand(Convert.ToString(commandText), oleDbConnection2);
                    var oleDbDataReader = oleDbCommand.ExecuteReader();
                    // The label is set after ExecuteReader returns, so it appears only once the
                    // query has run.
                    ParentForm.Lb.Text = StringDecoder.urBtFrITOD(-853083340 ^ -853120636);
                    ParentForm.Lb.Refresh();
                    while (oleDbDataReader.Read())
                    {
                        // DoEvents lets the form handle pending messages between rows so the
                        // window keeps responding; it also lets queued user input run in the
                        // middle of this loop.
                        Application.DoEvents();
                        // TryLoadBill2 gets a fixed first argument and two column values from the
                        // current row. Its last argument is 1 in the first two passes and an
                        // IntSettings2 value in passes four to seven. A false return marks the row
                        // as failing.
                        if (!ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222168572),
                            Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(~-2086189176 ^ 2086196873)]),
                            Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(463176879 ^ 463148129)]), 1))
                        {
                            var txterr29 = ParentForm.Txterr;
                            // In the first two passes the failing row is named by one of its own
                            // column values, followed by a fixed suffix.
                            txterr29.Text += Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247470110)]);
                            txterr29.Text += StringDecoder.urBtFrITOD(-1025690180 ^ -1025685692);
                            ParentForm.Txterr.Refresh();
                            ParentForm.MainTabControl.SelectedIndex = 2;
                            ParentForm.Txterr.Focus();
                            // Select with length 0 at TextLength puts the caret at the end, and
                            // ScrollToCaret then brings the newest message into view.
                            ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                            ParentForm.Txterr.ScrollToCaret();
                            flag = false;
                            Application.DoEvents();
                        }
                    }

                    // The reader must be closed before the same command runs again, because an
                    // OleDbConnection allows only one open reader at a time.
                    oleDbDataReader.Close();
                    commandText = StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548802117);
                    commandText += StringDecoder.urBtFrITOD(1612404971 ^ 1612404663);
                    commandText += SessionState.ClientVersion;
                    commandText += StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264190369);
                    oleDbCommand.CommandText = Convert.ToString(commandText);
                    oleDbDataReader = oleDbCommand.ExecuteReader();
                    ParentForm.Lb.Text = StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19585874);
                    ParentForm.Lb.Refresh();
                    while (oleDbDataReader.Read())
                    {
                        Application.DoEvents();
                        // The second pass has the same shape as the first, with its own fixed
                        // argument and columns.
                        if (!ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(1241922757 ^ 1241918275),
                            Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764918709)]),
                            Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15499859)]), 1))
                        {
                            var txterr30 = ParentForm.Txterr;
                            txterr30.Text += Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(unchecked(-(-1922514242)) ^ 1922519996)]);
                            txterr30.Text += StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631599248);
                            ParentForm.Txterr.Refresh();
                            ParentForm.MainTabControl.SelectedIndex = 2;
                            ParentForm.Txterr.Focus();
                            ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                            ParentForm.Txterr.ScrollToCaret();
                            flag = false;
                            Application.DoEvents();
                        }
                    }

                    oleDbDataReader.Close();
                    // The third pass checks each row with ErpGateway.QueryFirstValue instead of
                    // TryLoadBill2.
                    commandText = StringDecoder.urBtFrITOD(-459297281 ^ -459325703);
                    commandText += StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087955176);
                    commandText += SessionState.ClientVersion;
                    commandText += StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952958567);
                    oleDbCommand.CommandText = Convert.ToString(commandText);
                    oleDbDataReader = oleDbCommand.ExecuteReader();
                    ParentForm.Lb.Text = StringDecoder.urBtFrITOD(-516919413 ^ -516940799);
                    ParentForm.Lb.Refresh();
                    while (oleDbDataReader.Read())
                    {
                        Application.DoEvents();
                        // Two column values and a fixed middle argument go to QueryFirstValue; its
                        // result is only tested for emptiness and is not used otherwise.
                        var text2 = ErpGateway.QueryFirstValue(
                            Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(-1223389719 ^ -1223367847)]),
                            StringDecoder.urBtFrITOD(437428798 ^ 437440930),
                            Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(-1025690180 ^ -1025661570)]));
                        // Only an empty string counts as a failure; a null result compares unequal
                        // to "" and passes.
                        if (text2 == "")
                        {
                            var txterr31 = ParentForm.Txterr;
                            txterr31.Text += StringDecoder.urBtFrITOD(1824279551 ^ 1824278047);
                            txterr31.Text += Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643464379)]);
                            txterr31.Text += StringDecoder.urBtFrITOD(-1482642865 ^ -1482630679);
                            ParentForm.Txterr.Refresh();
                            ParentForm.MainTabControl.SelectedIndex = 2;
                            ParentForm.Txterr.Focus();
                            ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                            ParentForm.Txterr.ScrollToCaret();
                            flag = false;
                            Application.DoEvents();
                        }
                    }

                    oleDbDataReader.Close();
                    commandText = StringDecoder.urBtFrITOD(1411227564 ^ 1411189906);
                    commandText += StringDecoder.urBtFrITOD(unchecked(922480922 - -296287536) ^ 1218765078);
                    commandText += SessionState.ClientVersion;
                    commandText += StringDecoder.urBtFrITOD(-908130927 ^ -908093719);
                    oleDbCommand.CommandText = Convert.ToString(commandText);
                    oleDbDataReader = oleDbCommand.ExecuteReader();
                    ParentForm.Lb.Text = StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005648456);
                    ParentForm.Lb.Refresh();
                    while (oleDbDataReader.Read())
                    {
                        Application.DoEvents();
                        // From this pass on, the last TryLoadBill2 argument is
                        // IntSettings2.aurp2kQuyg (passes four and five) or
                        // IntSettings2.PollIntervalMs (passes six and seven) instead of the
                        // literal 1.
                        if (!ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(~-1508531829 ^ 1508525644),
                            Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(463176879 ^ 463148093)]),
                            Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(-1482642865 ^ -1482671487)]),
                            IntSettings2.aurp2kQuyg))
                        {
                            var txterr32 = ParentForm.Txterr;
                            // From this pass on, the failure message starts with a fixed prefix
                            // before the row's value.
                            txterr32.Text += StringDecoder.urBtFrITOD(-1076029917 ^ -1076028477);
                            txterr32.Text += Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259668712)]);
                            txterr32.Text += StringDecoder.urBtFrITOD(~-1186437358 ^ 1186431137);
                            ParentForm.Txterr.Refresh();
                            ParentForm.MainTabControl.SelectedIndex = 2;
                            ParentForm.Txterr.Focus();
                            ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                            ParentForm.Txterr.ScrollToCaret();
                            flag = false;
                            Application.DoEvents();
                        }
                    }

                    oleDbDataReader.Close();
                    commandText = StringDecoder.urBtFrITOD(-1384095688 ^ -1384057954);
                    commandText += StringDecoder.urBtFrITOD(1604961519 ^ 1604963251);
                    commandText += SessionState.ClientVersion;
                    commandText += StringDecoder.urBtFrITOD(-1223389719 ^ -1223418359);
                    oleDbCommand.CommandText = Convert.ToString(commandText);
                    oleDbDataReader = oleDbCommand.ExecuteReader();
                    ParentForm.Lb.Text = StringDecoder.urBtFrITOD(565976776 ^ 565970656);
                    ParentForm.Lb.Refresh();
                    while (oleDbDataReader.Read())
                    {
                        Application.DoEvents();
                        // The fifth pass repeats the fourth pass's check with its own query and
                        // columns.
                        if (!ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(1264330365 ^ 1264336453),
                            Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(245029868 ^ 244994018)]),
                            Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(~-836359424 ^ 836322365)]),
                            IntSettings2.aurp2kQuyg))
                        {
                            var txterr33 = ParentForm.Txterr;
                            txterr33.Text += StringDecoder.urBtFrITOD(245029868 ^ 245028364);
                            txterr33.Text += Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(378943817 ^ 378973511)]);
                            txterr33.Text += StringDecoder.urBtFrITOD(1824279551 ^ 1824281523);
                            ParentForm.Txterr.Refresh();
                            ParentForm.MainTabControl.SelectedIndex = 2;
                            ParentForm.Txterr.Focus();
                            ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                            ParentForm.Txterr.ScrollToCaret();
                            flag = false;
                            Application.DoEvents();
                        }
                    }

                    oleDbDataReader.Close();
                    ParentForm.Refresh();
                    commandText = StringDecoder.urBtFrITOD(-553220053 ^ -553247695);
                    commandText += StringDecoder.urBtFrITOD(-1401177042 ^ -1401179278);
                    commandText += SessionState.ClientVersion;
                    commandText += StringDecoder.urBtFrITOD(-1770644296 ^ -1770624830);
                    oleDbCommand.CommandText = Convert.ToString(commandText);
                    oleDbDataReader = oleDbCommand.ExecuteReader();
                    ParentForm.Lb.Text = StringDecoder.urBtFrITOD(-74199989 ^ -74204947);
                    ParentForm.Lb.Refresh();
                    while (oleDbDataReader.Read())
                    {
                        Application.DoEvents();
                        // The sixth and seventh passes use IntSettings2.PollIntervalMs as the last
                        // TryLoadBill2 argument.
                        if (!ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(1604961519 ^ 1604965071),
                            Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(149741408 ^ 149747304)]),
                            Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(751647727 ^ 751676193)]),
                            IntSettings2.PollIntervalMs))
                        {
                            var txterr34 = ParentForm.Txterr;
                            txterr34.Text += StringDecoder.urBtFrITOD(1232592190 ^ 1232589022);
                            txterr34.Text += Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(550157192 - 516962601 ^ 33205079)]);
                            txterr34.Text += StringDecoder.urBtFrITOD(-12474357 ^ -12460867);
                            ParentForm.Txterr.Refresh();
                            ParentForm.MainTabControl.SelectedIndex = 2;
                            ParentForm.Txterr.Focus();
                            ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                            ParentForm.Txterr.ScrollToCaret();
                            flag = false;
                            Application.DoEvents();
                        }
                    }

                    oleDbDataReader.Close();
                    commandText = StringDecoder.urBtFrITOD(-853083340 ^ -853119136);
                    commandText += StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005645116);
                    commandText += SessionState.ClientVersion;
                    commandText += StringDecoder.urBtFrITOD(-15295715 ^ -15274137);
                    oleDbCommand.CommandText = Convert.ToString(commandText);
                    oleDbDataReader = oleDbCommand.ExecuteReader();
                    ParentForm.Lb.Text = StringDecoder.urBtFrITOD(-891464673 ^ -891477831);
                    ParentForm.Lb.Refresh();
                    while (oleDbDataReader.Read())
                    {
                        Application.DoEvents();
                        if (!ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631608392),
                            Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(-74199989 ^ -74193597)]),
                            Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631639722)]),
                            IntSettings2.PollIntervalMs))
                        {
                            var txterr35 = ParentForm.Txterr;
                            txterr35.Text += StringDecoder.urBtFrITOD(245029868 ^ 245028364);
                            txterr35.Text += Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(~-2086189176 ^ 2086179199)]);
                            txterr35.Text += StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262150342);
                            ParentForm.Txterr.Refresh();
                            ParentForm.MainTabControl.SelectedIndex = 2;
                            ParentForm.Txterr.Focus();
                            ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                            ParentForm.Txterr.ScrollToCaret();
                            flag = false;
                            Application.DoEvents();
                        }
                    }

                    oleDbDataReader.Close();
                    // The last validation pass handles two kinds of rows and shows progress, so it
                    // runs the same query twice: once into a DataTable only to count rows for
                    // ProgressIndicator.Maximum, then again for the row-by-row loop.
                    commandText = StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511276208);
                    commandText += StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643456343);
                    commandText += SessionState.ClientVersion;
                    commandText += StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718715418);
                    oleDbCommand.CommandText = Convert.ToString(commandText);
                    oleDbDataReader = oleDbCommand.ExecuteReader();
                    var dataTable2 = new DataTable();
                    dataTable2.Load(oleDbDataReader);
                    num = dataTable2.Rows.Count;
                    dataTable2.Dispose();
                    // The count is right only if the second run returns the same rows.
                    // ProgressIndicator.Value, set in the loop, must stay within Maximum, and a
                    // larger second result would make that assignment throw.
                    oleDbDataReader = oleDbCommand.ExecuteReader();
                    // With zero rows, Maximum and visibility are left as they were and the loop
                    // below does nothing.
                    if (num > 0)
                    {
                        ParentForm.ProgressIndicator.Maximum = num;
                        ParentForm.ProgressIndicator.Visible = true;
                        ParentForm.Lb.Visible = true;
                    }

                    var num6 = 0;
                    ParentForm.Lb.Text = StringDecoder.urBtFrITOD(-1944616155 ^ -1944649155);
                    ParentForm.Lb.Refresh();
                    while (oleDbDataReader.Read())
                    {
                        num6++;
                        // num6 counts rows from 1, so the bar reaches Maximum on the last row.
                        // Example: 40 rows give a Maximum of 40 and Values 1 through 40.
                        ParentForm.ProgressIndicator.Value = num6;
                        ParentForm.ProgressIndicator.Refresh();
                        // The row's kind column chooses which ERP lookup checks it; a row whose
                        // kind matches neither compared value passes with no check.
                        var text3 = oleDbDataReader[StringDecoder.urBtFrITOD(1232592190 ^ 1232578424)].ToString();
                        if (text3 == StringDecoder.urBtFrITOD(1889502137 ^ 1889474359))
                        {
                            // Convert.ToInt64 on the middle column throws if that column is DBNull
                            // or not numeric, and that exception leaves RunSync instead of being
                            // logged as a failing row.
                            if (!ErpGateway.TryLoadQuantities(
                                    oleDbDataReader[StringDecoder.urBtFrITOD(-1076029917 ^ -1076007845)].ToString(),
                                    Convert.ToInt64(oleDbDataReader[StringDecoder.urBtFrITOD(564799343 ^ 564813291)]),
                                    oleDbDataReader[StringDecoder.urBtFrITOD(-1066751833 ^ -1066761809)].ToString()))
                            {
                                var txterr36 = ParentForm.Txterr;
                                // The message names the row by two of its columns between fixed
                                // text pieces; Text is rebuilt by assignment, which appends just
                                // as += does.
                                txterr36.Text = ParentForm.Txterr.Text +
                                                StringDecoder.urBtFrITOD(550157192 - 516962601 ^ 33224743) +
                                                Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(-570659787 ^ -570681779)]) +
                                                StringDecoder.urBtFrITOD(-1770644296 ^ -1770611312) +
                                                Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(-758617702 ^ -758639842)]) +
                                                StringDecoder.urBtFrITOD(1456900792 ^ 1456868238);
                                ParentForm.Txterr.Refresh();
                                ParentForm.MainTabControl.SelectedIndex = 2;
                                ParentForm.Txterr.Focus();
                                ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                                ParentForm.Txterr.ScrollToCaret();
                                flag = false;
                                Application.DoEvents();
                            }
                        }
                        else if (text3 == StringDecoder.urBtFrITOD(~-1307809919 ^ 1307774162))
                        {
                            // Apart from its true or false result, LoadBillHeader also writes six
                            // SessionState fields as a side effect.
                            if (!LoadBillHeader(
                                    oleDbDataReader[StringDecoder.urBtFrITOD(-643147530 ^ -643161458)].ToString(),
                                    Convert.ToInt64(oleDbDataReader[StringDecoder.urBtFrITOD(1035356050 ^ 1035353366)]),
                                    oleDbDataReader[StringDecoder.urBtFrITOD(1889502137 ^ 1889512113)].ToString()))
                            {
                                var txterr37 = ParentForm.Txterr;
                                txterr37.Text = ParentForm.Txterr.Text +
                                                StringDecoder.urBtFrITOD(-570659787 ^ -570681779) +
                                                Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(-217439239 ^ -217425535)]) +
                                                StringDecoder.urBtFrITOD(1879443545 ^ 1879476593) +
                                                Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(1269474787 ^ 1269489511)]) +
                                                StringDecoder.urBtFrITOD(1321775076 ^ 1321742034);
                                ParentForm.Txterr.Refresh();
                                ParentForm.MainTabControl.SelectedIndex = 2;
                                ParentForm.Txterr.Focus();
                                ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                                ParentForm.Txterr.ScrollToCaret();
                                flag = false;
                                Application.DoEvents();
                            }
                        }
                    }

                    oleDbDataReader.Close();
                    // A failing row in any of the eight passes ends the run here with a message
                    // box and tab 2 selected, before any bill is posted; the finally block still
                    // disposes of the connection.
                    if (!flag)
                    {
                        ParentForm.Lb.Text = "";
                        ParentForm.Txterr.Text += StringDecoder.urBtFrITOD(-74199989 ^ -74202213);
                        ParentForm.Txterr.Refresh();
                        Interaction.MsgBox(StringDecoder.urBtFrITOD(1883824131 ^ 1883828221), MsgBoxStyle.OkOnly,
                            StringDecoder.urBtFrITOD(-2039083828 + 1938528375 ^ -100555417));
                        ParentForm.MainTabControl.SelectedIndex = 2;
                        return;
                    }

                    // Reached only when every validation row passed.
                    oleDbCommand.Dispose();
                }
                finally
                {
                    oleDbConnection2?.Dispose();
                }
            }

            // TxtAbort is replaced, not appended to, so it holds only this run's rejected bill
            // numbers, which SaveBill appends from here on. Tab 1 is selected for the posting
            // stage.
            ParentForm.TxtAbort.Text = StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144077849);
            ParentForm.MainTabControl.SelectedIndex = 1;
            oleDbConnection2 = new OleDbConnection(SessionState.ServerVersion);
            try
            {
                oleDbConnection2.Open();
                // The posting query is one StringDecoder piece, SessionState.ClientVersion, then
                // three more pieces. Each returned row describes one bill whose columns feed
                // SaveBill.
                var text4 = StringDecoder.urBtFrITOD(-553220053 ^ -553247489);
                text4 += SessionState.ClientVersion;
                text4 += StringDecoder.urBtFrITOD(1241922757 ^ 1241917739);
                text4 += StringDecoder.urBtFrITOD(539804118 ^ 539800708);
                text4 += StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 727783067);
                var oleDbCommand2 = new OleDbCommand(text4, oleDbConnection2);
                var oleDbDataReader2 = oleDbCommand2.ExecuteReader();
                var dataTable3 = new DataTable();
                dataTable3.Load(oleDbDataReader2);
                // The same count-then-rerun pattern as the last validation pass sizes the progress
                // bar, with the same need for both runs to return the same rows.
                num = dataTable3.Rows.Count;
                dataTable3.Dispose();
                oleDbDataReader2 = oleDbCommand2.ExecuteReader();
                if (num > 0)
                {
                    ParentForm.ProgressIndicator.Maximum = num;
                    ParentForm.ProgressIndicator.Visible = true;
                    ParentForm.Lb.Visible = true;
                }

                // IsDirty is cleared before posting starts; nothing later in this method sets it
                // again.
                SessionState.IsDirty = false;
                // num7 is the 1-based position of the bill being posted. Example: with 12 bills,
                // the third time through the loop puts 3 and 12 into the label and sets the bar to
                // 3.
                var num7 = 1;
                while (oleDbDataReader2.Read())
                {
                    var lb = ParentForm.Lb;
                    lb.Text = StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764925175) + Convert.ToString(num7) +
                              StringDecoder.urBtFrITOD(-1375058067 ^ -1375063415) + Convert.ToString(num) +
                              StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474761455);
                    ParentForm.Lb.Refresh();
                    ParentForm.ProgressIndicator.Value = num7;
                    ParentForm.ProgressIndicator.Refresh();
                    // Four columns of the bill row go to SaveBill in the order partnerCode,
                    // billDate, billNo, typeCode. A false result appends a line naming the bill to
                    // Txterr, and the loop moves on, so one rejected bill does not stop the batch.
                    if (!SaveBill(
                            Convert.ToString(oleDbDataReader2[StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19585382)]),
                            Convert.ToString(oleDbDataReader2[StringDecoder.urBtFrITOD(420268606 << 5 ^ 563685720)]),
                            Convert.ToString(oleDbDataReader2[StringDecoder.urBtFrITOD(564799343 ^ 564808143)]),
                            Convert.ToString(oleDbDataReader2[StringDecoder.urBtFrITOD(-1967494588 ^ -1967520582)])))
                    {
                        Application.DoEvents();
                        var txterr38 = ParentForm.Txterr;
                        txterr38.Text += StringDecoder.urBtFrITOD(1787225619 ^ 1787227123) +
                                         Convert.ToString(oleDbDataReader2[StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9390155)]) +
                                         StringDecoder.urBtFrITOD(751647727 ^ 751677117);
                        ParentForm.Txterr.Refresh();
                    }
                    // The whole form is repainted after every bill, whether or not it was saved.
                    ParentForm.Refresh();
                    num7++;
                }
                // DateAndTime.DateDiff measures from the start time taken before the column check
                // up to now, using a StringDecoder interval string and the given week settings.
                value = DateAndTime.DateDiff(
                    StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695263986), dateTime, DateTime.Now,
                    FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                // The DateDiff result is divided by 60 and formatted with a StringDecoder pattern
                // between two fixed pieces of text.
                ParentForm.StatusLabel.Text = StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668927610) +
                                              Strings.Format(value / 60.0, StringDecoder.urBtFrITOD(-643147530 ^ -643148108)) +
                                              StringDecoder.urBtFrITOD(1264330365 ^ 1264330791);
                ParentForm.ProgressIndicator.Visible = false;
                ParentForm.Lb.Text = StringDecoder.urBtFrITOD(378943817 ^ 378949485);
                oleDbDataReader2.Close();
            }
            finally
            {
                oleDbConnection2?.Dispose();
            }

            // This runs after the connection is released. The early returns above do not reach it.
            ParentForm.Lb.Refresh();
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal; example:
        /// A'B becomes A''B. A null stays null, and string concatenation then treats it as empty.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// This posts one bill. It reads the bill's detail rows, logs in, builds the save request,
        /// then submits and approves. It returns true only when Save, Submit and Audit report
        /// success. It returns false when the login check, the save, the submit or the audit fails.
        /// </summary>
        private bool SaveBill(string partnerCode, string billDate, string billNo, string typeCode)
        {
            // A time-stamped line with billNo goes to txtlog before any work, so every attempt is
            // logged even if it fails later.
            var txtlog = ParentForm.txtlog;
            txtlog.Text = txtlog.Text + Convert.ToString(DateTime.Now) +
                          StringDecoder.urBtFrITOD(~971459849 ^ -971461818) + billNo +
                          StringDecoder.urBtFrITOD(565976776 ^ 565976262);
            // Each bill gets its own connection, opened and disposed of within this call, because
            // RunSync keeps its posting reader open on its own connection meanwhile.
            var oleDbConnection = new OleDbConnection(SessionState.ServerVersion);
            try
            {
                oleDbConnection.Open();
                // The detail query filters on billDate, partnerCode and billNo, each passed
                // through EscapeSql, with SessionState.ClientVersion inserted as it stands.
                var commandText = StringDecoder.urBtFrITOD(1879443545 ^ 1879445919);
                commandText = commandText + StringDecoder.urBtFrITOD(-758617702 ^ -758615996) +
                              SessionState.ClientVersion + StringDecoder.urBtFrITOD(-1014904730 ^ -1014902378);
                commandText = commandText + StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845373360) +
                              EscapeSql(billDate) +
                              StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695233876) +
                              EscapeSql(partnerCode) + StringDecoder.urBtFrITOD(-958320926 ^ -958310214) +
                              EscapeSql(billNo) + StringDecoder.urBtFrITOD(~-1508531829 ^ 1508512768);
                commandText += StringDecoder.urBtFrITOD(-1375058067 ^ -1375022369);
                var oleDbCommand = new OleDbCommand(commandText, oleDbConnection);
                // The reader is opened before the login check and is read only inside the
                // successful-login branch.
                var oleDbDataReader = oleDbCommand.ExecuteReader();
                // A new client is created for each bill and logged in with four SessionState
                // settings. The JSON reply must hold an integer under a fixed key, and only the
                // value 1 lets the save go on.
                var k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
                var text2 = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias,
                    SessionState.TemplateName,
                    SessionState.LanguageCode,
                    SessionState.DefaultPort);
                var num2 = JObject.Parse(text2)[StringDecoder.urBtFrITOD(1340944928 ^ 1340944438)].Value<int>();
                if (num2 == 1)
                {
                    // text3 is the first argument passed to Save, Submit and Audit alike.
                    var text3 = StringDecoder.urBtFrITOD(unchecked(-(224897777)) ^ -224870207);
                    // jarray stays empty, and jarray2 gets one object with a single fixed pair.
                    // Both go into the outer request jobject2 under fixed keys, along with nine
                    // option values, three of them empty strings.
                    var jarray = new JArray();
                    var jarray2 = new JArray();
                    var jobject = new JObject
                    {
                        {
                            StringDecoder.urBtFrITOD(951930285 ^ 951930877),
                            StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952957879)
                        }
                    };
                    jarray2.Add(jobject);
                    var option1 = StringDecoder.urBtFrITOD(1411227564 ^ 1411227086);
                    var option2 = "";
                    var option3 = StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136618353);
                    var option4 = StringDecoder.urBtFrITOD(-1384095688 ^ -1384095142);
                    var option5 = StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623807646);
                    var option6 = StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643457129);
                    var option7 = StringDecoder.urBtFrITOD(1164412270 ^ 1164412684);
                    var option8 = "";
                    var option9 = "";
                    var jobject2 = new JObject
                    {
                        { StringDecoder.urBtFrITOD(-122797193 ^ -122797813), jarray },
                        { StringDecoder.urBtFrITOD(463176879 ^ 463177231), jarray2 },
                        { StringDecoder.urBtFrITOD(-1770644296 ^ -1770643844), option1 },
                        { StringDecoder.urBtFrITOD(-758617702 ^ -758617224), option2 },
                        { StringDecoder.urBtFrITOD(-845747266 ^ -845747902), option3 },
                        { StringDecoder.urBtFrITOD(1740485071 ^ 1740485349), option4 },
                        { StringDecoder.urBtFrITOD(~-1508531829 ^ 1508531514), option5 },
                        { StringDecoder.urBtFrITOD(1889502137 ^ 1889501395), option6 },
                        { StringDecoder.urBtFrITOD(-570659787 ^ -570658893), option7 },
                        { StringDecoder.urBtFrITOD(1787225619 ^ 1787225535), option8 },
                        { StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24627302), option9 }
                    };
                    // jobject3 collects the bill-level values and, at the end, the entry array; it
                    // is added to jobject2 last of all.
                    var jobject3 = new JObject();
                    // The bill id sent in the request is the literal 0.
                    var billId = 0;
                    jobject3.Add(StringDecoder.urBtFrITOD(425400566 ^ 425399266), billId);
                    // billNo is sent only when SessionState.Priority is 0; with any other value
                    // that key is left out.
                    if (SessionState.Priority == 0)
                    {
                        jobject3.Add(StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845414890), billNo);
                    }
                    jobject3.Add(StringDecoder.urBtFrITOD(936446317 << 2 ^ -549146558),
                        StringDecoder.urBtFrITOD(1321775076 ^ 1321744878));
                    var jobject4 = new JObject();
                    // The number that ErpGateway.QueryFirstInt returns for typeCode is wrapped in
                    // jobject4, which is then added under two keys.
                    var typeId = ErpGateway.QueryFirstInt(typeCode);
                    jobject4.Add(StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298974916), typeId);
                    jobject3.Add(StringDecoder.urBtFrITOD(-1549443950 ^ -1549449344), jobject4);
                    jobject3.Add(StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100548683), jobject4);
                    // jobject5 wraps partnerCode and is reused for a second header key and for a
                    // key in every entry.
                    var jobject5 = new JObject();
                    var text4 = partnerCode;
                    jobject5.Add(StringDecoder.urBtFrITOD(1269474787 ^ 1269473775), text4);
                    jobject3.Add(StringDecoder.urBtFrITOD(1321775076 ^ 1321785608), jobject5);
                    var jobject6 = new JObject();
                    jobject6.Add(StringDecoder.urBtFrITOD(unchecked(-(224897777)) ^ -224863357),
                        StringDecoder.urBtFrITOD(586015962 ^ 585984628));
                    jobject3.Add(StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548803081), jobject6);
                    // FindBillNumber(partnerCode) is called here and again for the first detail
                    // row; each result is wrapped in an object with one fixed key.
                    text4 = ErpGateway.FindBillNumber(partnerCode);
                    var jobject7 = new JObject();
                    jobject7.Add(StringDecoder.urBtFrITOD(-853083340 ^ -853082312), text4);
                    jobject3.Add(StringDecoder.urBtFrITOD(420268606 << 5 ^ 563728858), jobject7);
                    // A fixed 1.0 is sent under this key for every bill.
                    var exchangeRate = 1.0;
                    jobject3.Add(StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005612198), exchangeRate);
                    // text5 keeps billDate, which is added to the header here and to every entry
                    // below.
                    var text5 = billDate;
                    jobject3.Add(StringDecoder.urBtFrITOD(1232592190 ^ 1232579104), text5);
                    var jarray3 = new JArray();
                    var num3 = 0;
                    // Each detail row becomes one entry object. If the query returns no rows, the
                    // entry array is empty and the request is still sent.
                    while (oleDbDataReader.Read())
                    {
                        num3++;
                        var jobject9 = new JObject();
                        // Header fields taken from the detail query come from the first row only;
                        // later rows add entry data alone.
                        if (num3 == 1)
                        {
                            var jobject10 = new JObject();
                            text4 = Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(149741408 ^ 149704622)]);
                            jobject10.Add(StringDecoder.urBtFrITOD(unchecked(-(1591876197)) ^ -1591877225), text4);
                            jobject3.Add(StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149395103), jobject10);
                            // jobject5 and jobject10 are each added under more than one key.
                            // JObject.Add throws if a key already exists, so every header key must
                            // be distinct.
                            jobject3.Add(StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007038648), jobject5);
                            jobject3.Add(StringDecoder.urBtFrITOD(751647727 ^ 751676855), jobject10);
                            jobject3.Add(StringDecoder.urBtFrITOD(-1578886959 ^ -1578856789),
                                StringDecoder.urBtFrITOD(1879443545 ^ 1879447411));
                            jobject3.Add(StringDecoder.urBtFrITOD(-1804364295 ^ -1804344677),
                                StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895271924));
                            jobject3.Add(StringDecoder.urBtFrITOD(-853083340 ^ -853119600),
                                Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(564799343 ^ 564836277)]));
                            jobject3.Add(StringDecoder.urBtFrITOD(-140707255 ^ -140743551),
                                Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136654841)]));
                            jobject3.Add(StringDecoder.urBtFrITOD(-140707255 ^ -140743517), true);
                            jobject3.Add(StringDecoder.urBtFrITOD(-936252426 ^ -936280836), true);
                            var jobject11 = new JObject();
                            text4 = Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(-140707255 ^ -140733093)]);
                            jobject11.Add(StringDecoder.urBtFrITOD(437428798 ^ 437429810), text4);
                            jobject3.Add(StringDecoder.urBtFrITOD(-976626665 ^ -976639061), jobject11);
                            text4 = Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(-853083340 ^ -853109348)]);
                            jobject3.Add(StringDecoder.urBtFrITOD(-1223389719 ^ -1223361985), text4);
                            text4 = ErpGateway.FindBillNumber(partnerCode);
                            var jobject12 = new JObject();
                            jobject12.Add(StringDecoder.urBtFrITOD(-1223389719 ^ -1223390747), text4);
                            jobject3.Add(StringDecoder.urBtFrITOD(586015962 ^ 585995128), jobject12);
                            var jobject13 = new JObject();
                            jobject13.Add(StringDecoder.urBtFrITOD(420268606 << 5 ^ 563692492),
                                Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(-1967494588 ^ -1967520524)]));
                            jobject3.Add(StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005622660), jobject13);
                            // A column whose first two characters match one of two StringDecoder
                            // prefixes is copied into the header under its name minus those two
                            // characters. One prefix gives a plain string value; the other gives
                            // an object with one fixed key. Every column name needs at least two
                            // characters or Substring throws, and a stripped name equal to an
                            // existing key makes Add throw.
                            for (var i = 0; i < oleDbDataReader.FieldCount; i++)
                            {
                                var name = oleDbDataReader.GetName(i);
                                // Example: for a 7-character name with a matching prefix,
                                // Substring(2, 5) keeps its last five characters as the key.
                                if (name.Substring(0, 2) == StringDecoder.urBtFrITOD(149741408 ^ 149727034))
                                {
                                    jobject3.Add(name.Substring(2, name.Length - 2),
                                        Convert.ToString(oleDbDataReader[name]));
                                }

                                if (name.Substring(0, 2) == StringDecoder.urBtFrITOD(1340944928 ^ 1340951106))
                                {
                                    var jobject14 = new JObject();
                                    var text6 = StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136618771);
                                    var text7 = Convert.ToString(oleDbDataReader[name]);
                                    jobject14[text6] = text7;
                                    jobject3.Add(name.Substring(2, name.Length - 2), jobject14);
                                }
                            }
                        }

                        // From here on, every row, the first one included, fills its own entry
                        // object.
                        text4 = Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(1232592190 ^ 1232598070)]);
                        var jobject15 = new JObject();
                        jobject15.Add(StringDecoder.urBtFrITOD(565976776 ^ 565975748), text4);
                        jobject9.Add(StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087936450), jobject15);
                        // TryLoadBill2 is called for each row, but its result is not checked, so a
                        // false return does not stop the save.
                        ErpGateway.TryLoadBill2(
                            StringDecoder.urBtFrITOD(unchecked(-(718374578)) ^ -718377106),
                            Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(-1578886959 ^ -1578880551)]),
                            Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(1456900792 ^ 1456872058)]),
                            IntSettings2.PollIntervalMs);
                        // jobject16 wraps StringSettings.RegionCode and is added to the entry
                        // under three keys.
                        text4 = StringSettings.RegionCode;
                        var jobject16 = new JObject();
                        jobject16.Add(StringDecoder.urBtFrITOD(-217439239 ^ -217438219), text4);
                        jobject9.Add(StringDecoder.urBtFrITOD(1513663460 ^ 1513673588), jobject16);
                        // Convert.ToString turns a DBNull column into an empty string, so a NULL
                        // here leaves both keys out of the entry.
                        text4 = Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(1264330365 ^ 1264339115)]);
                        if (text4 != "")
                        {
                            var jobject17 = new JObject();
                            jobject17.Add(StringDecoder.urBtFrITOD(-1482642865 ^ -1482641853), text4);
                            jobject9.Add(StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120625275), jobject17);
                            var jobject18 = new JObject();
                            jobject18.Add(StringDecoder.urBtFrITOD(-845747266 ^ -845746254), text4);
                            jobject9.Add(StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15500707), jobject18);
                        }

                        var num4 = Convert.ToDouble(oleDbDataReader[StringDecoder.urBtFrITOD(1922514242 ^ 1922520056)]);
                        var num5 = Convert.ToDouble(oleDbDataReader[StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264254867)]);
                        jobject9.Add(StringDecoder.urBtFrITOD(-958320926 ^ -958310848), num4);
                        var num6 = Convert.ToDouble(oleDbDataReader[StringDecoder.urBtFrITOD(751647727 ^ 751654189)]);
                        jobject9.Add(StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19674458), num6);
                        var num7 = Convert.ToDouble(oleDbDataReader[StringDecoder.urBtFrITOD(-1967494588 ^ -1967520632)]);
                        jobject9.Add(StringDecoder.urBtFrITOD(1035356050 ^ 1035391188), num7);
                        text4 = Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(-891464673 ^ -891435891)]);
                        var jobject19 = new JObject();
                        jobject19.Add(StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087957944), text4);
                        jobject9.Add(StringDecoder.urBtFrITOD(-15295715 ^ -15332283), jobject19);
                        text4 = Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(~-1307809919 ^ 1307773140)]);
                        var jobject20 = new JObject();
                        jobject20.Add(StringDecoder.urBtFrITOD(~971459849 ^ -971458822), text4);
                        jobject9.Add(StringDecoder.urBtFrITOD(550157192 - 516962601 ^ 33166637), jobject20);
                        // Both keys are added only when this column is non-empty; the second takes
                        // its value from another column.
                        text4 = Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(1883824131 ^ 1883803377)]);
                        if (text4 != "")
                        {
                            jobject9.Add(StringDecoder.urBtFrITOD(-217439239 ^ -217425109), text4);
                            jobject9.Add(StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144102491),
                                Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(-976626665 ^ -976620185)]));
                        }

                        // jobject21 is one fixed object added under two entry keys.
                        text4 = StringDecoder.urBtFrITOD(420268606 << 5 ^ 563706110);
                        var jobject21 = new JObject();
                        jobject21.Add(StringDecoder.urBtFrITOD(-1384095688 ^ -1384094668), text4);
                        jobject9.Add(StringDecoder.urBtFrITOD(-1578886959 ^ -1578856609), jobject21);
                        jobject9.Add(StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548801329), jobject21);
                        jobject9.Add(StringDecoder.urBtFrITOD(1824279551 ^ 1824316451), text5);
                        var jobject22 = new JObject();
                        // jobject22 is built here but added to the entry only after several other
                        // keys.
                        text4 = Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(~-1186437358 ^ 1186400291)]);
                        jobject22.Add(StringDecoder.urBtFrITOD(1232592190 ^ 1232591154), text4);
                        var text8 = Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36379860)]);
                        jobject9.Add(StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952900351), text8);
                        jobject9.Add(StringDecoder.urBtFrITOD(~-1307809919 ^ 1307817570), jobject16);
                        jobject9.Add(StringDecoder.urBtFrITOD(-1833269755 ^ -1833303795), num4);
                        var isFree = false;
                        jobject9.Add(StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718721788), isFree);
                        jobject9.Add(StringDecoder.urBtFrITOD(149741408 ^ 149726904),
                            StringDecoder.urBtFrITOD(1264330365 ^ 1264344971));
                        jobject9.Add(StringDecoder.urBtFrITOD(1269474787 ^ 1269489649), jobject5);
                        jobject9.Add(StringDecoder.urBtFrITOD(-1375058067 ^ -1375019191),
                            StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36402718));
                        jobject9.Add(StringDecoder.urBtFrITOD(-549623992 << 4 ^ -204018488), jobject22);
                        jobject9.Add(StringDecoder.urBtFrITOD(unchecked(-(1591876197)) ^ -1591902721), jobject15);
                        text4 = StringSettings.ProfileName;
                        var jobject23 = new JObject();
                        jobject23.Add(StringDecoder.urBtFrITOD(-1549443950 ^ -1549444962), text4);
                        jobject9.Add(StringDecoder.urBtFrITOD(-140707255 ^ -140746033), jobject23);
                        jobject9.Add(StringDecoder.urBtFrITOD(1922514242 ^ 1922541020), num4);
                        jobject9.Add(StringDecoder.urBtFrITOD(-1644715538 ^ -1644742308), num4);
                        jobject9.Add(StringDecoder.urBtFrITOD(951930285 ^ 951965025), jobject16);
                        jobject9.Add(StringDecoder.urBtFrITOD(-1076029917 ^ -1075999029), num4);
                        jobject9.Add(StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695234622), num4);
                        jobject9.Add(StringDecoder.urBtFrITOD(-549623992 << 4 ^ -204018276), false);
                        jobject9.Add(StringDecoder.urBtFrITOD(-1804364295 ^ -1804357771), false);
                        // The row kind decides which extra lookup runs; a row matching neither
                        // value gets no rate fields.
                        var text9 = oleDbDataReader[StringDecoder.urBtFrITOD(446273902 ^ 446292776)].ToString();
                        if (text9 == StringDecoder.urBtFrITOD(~971459849 ^ -971495816))
                        {
                            // The result of TryLoadQuantities is ignored. The test below reads
                            // SessionState.StartTicks, which nothing in this branch of SaveBill
                            // sets, so its current value decides whether the extra fields are
                            // added.
                            ErpGateway.TryLoadQuantities(
                                oleDbDataReader[StringDecoder.urBtFrITOD(-1025690180 ^ -1025683516)].ToString(),
                                Convert.ToInt64(oleDbDataReader[StringDecoder.urBtFrITOD(-810081490 ^ -810067542)]),
                                oleDbDataReader[StringDecoder.urBtFrITOD(-1384095688 ^ -1384101584)].ToString());
                            if (SessionState.StartTicks != 0L)
                            {
                                jobject9.Add(StringDecoder.urBtFrITOD(~-1508531829 ^ 1508517092),
                                    StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149395497));
                                jobject9.Add(StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005623504),
                                    oleDbDataReader[StringDecoder.urBtFrITOD(1269474787 ^ 1269489563)].ToString());
                                var jobject24 = new JObject();
                                jobject24.Add(StringDecoder.urBtFrITOD(~971459849 ^ -971458822),
                                    StringDecoder.urBtFrITOD(751647727 ^ 751677281));
                                jobject9.Add(StringDecoder.urBtFrITOD(1651179206 ^ 1651140484), jobject24);
                                jobject9.Add(StringDecoder.urBtFrITOD(-1578886959 ^ -1578860149), SessionState.ContactPhone);
                                jobject9.Add(StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19583178), SessionState.ElapsedTicks);
                                jobject9.Add(StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222202876),
                                    StringDecoder.urBtFrITOD(551428635 ^ 551433069));
                                var jarray4 = new JArray();
                                var jobject25 = new JObject();
                                // LoadRates must run before the four rate keys are added. It
                                // overwrites SessionState.TaxRate and DiscountRate for the
                                // StartTicks and EndTicks pair, or zeroes them when its query does
                                // not return exactly one row; a failed login leaves both
                                // unchanged.
                                LoadRates(SessionState.StartTicks, SessionState.EndTicks);
                                jobject9.Add(StringDecoder.urBtFrITOD(-12474357 ^ -12504665), SessionState.TaxRate);
                                jobject9.Add(StringDecoder.urBtFrITOD(446273902 ^ 446234786), SessionState.DiscountRate);
                                jobject9.Add(StringDecoder.urBtFrITOD(-1487481694 ^ -1487516338), SessionState.DiscountRate);
                                jobject9.Add(StringDecoder.urBtFrITOD(425400566 ^ 425427702), SessionState.TaxRate);
                                jobject25.Add(StringDecoder.urBtFrITOD(unchecked(922480922 - -296287536) ^ 1218737238),
                                    StringDecoder.urBtFrITOD(-1384095688 ^ -1384056202));
                                jobject25.Add(StringDecoder.urBtFrITOD(-1461891257 ^ -1461856817),
                                    StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631638186));
                                // jobject25 holds StartTicks, EndTicks, TaxRate and this row's
                                // num5 next to two fixed pairs, and goes into a one-element array.
                                jobject25.Add(StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19715858), SessionState.StartTicks);
                                jobject25.Add(StringDecoder.urBtFrITOD(1508635977 ^ 1508601427), SessionState.EndTicks);
                                jobject25.Add(StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65438486), SessionState.TaxRate);
                                jobject25.Add(StringDecoder.urBtFrITOD(-1375058067 ^ -1375019795), num5);
                                jarray4.Add(jobject25);
                                jobject9.Add(StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764890879), jarray4);
                            }
                        }
                        else if (text9 == StringDecoder.urBtFrITOD(1508635977 ^ 1508598245))
                        {
                            // The result is ignored; what counts are the six SessionState values
                            // it writes, which are read right below.
                            LoadBillHeader(
                                oleDbDataReader[StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764915507)].ToString(),
                                Convert.ToInt64(oleDbDataReader[StringDecoder.urBtFrITOD(-459297281 ^ -459286661)]),
                                oleDbDataReader[StringDecoder.urBtFrITOD(1164412270 ^ 1164422246)].ToString());
                            // LoadBillHeader resets StartTicks to 0 when its query finds no row,
                            // so a zero here means no match was found. The extra entry fields are
                            // then left out. If its login check fails, it also resets these
                            // values, so the extra entry fields are left out as well.
                            if (SessionState.StartTicks != 0L)
                            {
                                jobject9.Add(StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007037858),
                                    StringDecoder.urBtFrITOD(-1578886959 ^ -1578857347));
                                jobject9.Add(StringDecoder.urBtFrITOD(149741408 ^ 149726672),
                                    oleDbDataReader[StringDecoder.urBtFrITOD(149741408 ^ 149726488)].ToString());
                                jobject9.Add(StringDecoder.urBtFrITOD(-1833269755 ^ -1833296429),
                                    oleDbDataReader[StringDecoder.urBtFrITOD(245029868 ^ 245014932)].ToString());
                                var jobject26 = new JObject();
                                jobject26.Add(StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952928521),
                                    StringDecoder.urBtFrITOD(-1401177042 ^ -1401214816));
                                jobject9.Add(StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734166622), jobject26);
                                jobject9.Add(StringDecoder.urBtFrITOD(-936252426 ^ -936283476), SessionState.ContactPhone);
                                jobject9.Add(StringDecoder.urBtFrITOD(-1384095688 ^ -1384056490), SessionState.ElapsedTicks);
                                jobject9.Add(StringDecoder.urBtFrITOD(1513663460 ^ 1513632354),
                                    StringDecoder.urBtFrITOD(-1401177042 ^ -1401180840));
                                var jarray5 = new JArray();
                                var jobject27 = new JObject();
                                // This branch has no LoadRates call: TaxRate and DiscountRate are
                                // the values LoadBillHeader just stored from columns 4 and 5 of
                                // its result.
                                jobject9.Add(StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2006979742), SessionState.TaxRate);
                                jobject9.Add(StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952898761), SessionState.DiscountRate);
                                jobject9.Add(StringDecoder.urBtFrITOD(1508635977 ^ 1508600997), SessionState.DiscountRate);
                                jobject9.Add(StringDecoder.urBtFrITOD(-845747266 ^ -845778498), SessionState.TaxRate);
                                jobject27.Add(StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222201954),
                                    StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591054988));
                                jobject27.Add(StringDecoder.urBtFrITOD(1508635977 ^ 1508601793),
                                    StringDecoder.urBtFrITOD(1456900792 ^ 1456871048));
                                jobject27.Add(StringDecoder.urBtFrITOD(unchecked(922480922 - -296287536) ^ 1218737324), SessionState.StartTicks);
                                jobject27.Add(StringDecoder.urBtFrITOD(308656770 ^ 308617624), SessionState.EndTicks);
                                jobject27.Add(StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551400269), SessionState.TaxRate);
                                jobject27.Add(StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259671542), num5);
                                jarray5.Add(jobject27);
                                jobject9.Add(StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262095812), jarray5);
                            }
                        }

                        // Entries get the same prefix copying as the header, matched against a
                        // different pair of StringDecoder prefixes, with the same needs on name
                        // length and distinct keys.
                        var num8 = 0;
                        while (num8 < oleDbDataReader.FieldCount)
                        {
                            var name2 = oleDbDataReader.GetName(num8);
                            if (name2.Substring(0, 2) == StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24622930))
                            {
                                jobject9.Add(name2.Substring(2, name2.Length - 2),
                                    Convert.ToString(oleDbDataReader[name2]));
                            }

                            if (name2.Substring(0, 2) == StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952954887))
                            {
                                var jobject28 = new JObject();
                                var text10 = StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -144668);
                                var text11 = Convert.ToString(oleDbDataReader[name2]);
                                jobject28[text10] = text11;
                                jobject9.Add(name2.Substring(2, name2.Length - 2), jobject28);
                            }
                            num8++;
                        }

                        // The entry is appended only after all its fields are set, so a throw in
                        // the middle of a row leaves no partial entry in the array.
                        jarray3.Add(jobject9);
                    }

                    // The entry array goes into the header last, and the header into the outer
                    // request, so the request is complete only after every detail row has been
                    // read.
                    jobject3.Add(StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144111827), jarray3);
                    jobject2.Add(StringDecoder.urBtFrITOD(1264330365 ^ 1264329173), jobject3);
                    // Formatting.None produces the compact single-line JSON that Save receives.
                    var text12 = jobject2.ToString(Formatting.None);
                    // Every occurrence of one StringDecoder string in the serialized text is
                    // swapped for another before sending. This is plain text replacement, so it
                    // also changes matching text inside values.
                    text12 = text12.Replace(
                        StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259727232),
                        StringDecoder.urBtFrITOD(-982309192 ^ -982295672));
                    // The reply from Save is parsed once and read in both the success branch and
                    // the failure branch.
                    var text13 = k3CloudApiClient.Save(text3, text12);
                    var jobject29 = JObject.Parse(text13);
                    // Success is a bool three levels deep in the reply. A missing level makes the
                    // JObject indexer return null, and the next index in the chain then throws.
                    var flag4 = jobject29[StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895273776)][
                        StringDecoder.urBtFrITOD(1604961519 ^ 1604961041)][
                        StringDecoder.urBtFrITOD(1340944928 ^ 1340947006)].Value<bool>();
                    if (flag4)
                    {
                        // i2 is an integer from the reply, written to txtlog once the whole chain
                        // succeeds.
                        var i2 = jobject29[StringDecoder.urBtFrITOD(1824279551 ^ 1824279569)][
                            StringDecoder.urBtFrITOD(-1375058067 ^ -1375058633)].Value<int>();
                        // The array is reparsed from its string form. Its first element supplies
                        // text14, which is wrapped in fixed text and passed to Submit and Audit;
                        // an empty array makes jarray7[0] throw.
                        var jarray7 = JArray.Parse(jobject29[
                            StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15471999)][
                            StringDecoder.urBtFrITOD(-217439239 ^ -217433019)].ToString());
                        var text14 = jarray7[0][StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007038494)].ToString();
                        // A rejected Submit or Audit puts the bill number in the abort box and
                        // returns false.
                        var jobject30 = JObject.Parse(k3CloudApiClient.Submit(text3,
                            StringDecoder.urBtFrITOD(1879443545 ^ 1879441437) + text14 +
                            StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9383529)));
                        // Audit runs only after Submit succeeds. jobject30 then holds the Audit
                        // reply, or still the Submit reply if Submit failed, so the single test
                        // below catches either failure.
                        if (jobject30[StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895273776)][
                                StringDecoder.urBtFrITOD(1604961519 ^ 1604961041)][
                                StringDecoder.urBtFrITOD(1340944928 ^ 1340947006)].Value<bool>())
                        {
                            jobject30 = JObject.Parse(k3CloudApiClient.Audit(text3,
                                StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591026980) + text14 +
                                StringDecoder.urBtFrITOD(-1025690180 ^ -1025688410)));
                        }

                        if (!jobject30[StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895273776)][
                                StringDecoder.urBtFrITOD(1604961519 ^ 1604961041)][
                                StringDecoder.urBtFrITOD(1340944928 ^ 1340947006)].Value<bool>())
                        {
                            var txtAbort2 = ParentForm.TxtAbort;
                            txtAbort2.Text = txtAbort2.Text + billNo + StringDecoder.urBtFrITOD(-12474357 ^ -12473851);
                            ParentForm.MainTabControl.SelectedIndex = 2;
                            return false;
                        }

                        // After a successful chain, i2 and text14 are written to txtlog between
                        // fixed text pieces.
                        var txtlog21 = ParentForm.txtlog;
                        txtlog21.Text = txtlog21.Text + StringDecoder.urBtFrITOD(-1535323844 ^ -1535321566) + i2 +
                                        StringDecoder.urBtFrITOD(463176879 ^ 463179679) + text14 +
                                        StringDecoder.urBtFrITOD(-1770644296 ^ -1770643786);
                        // With SessionState.IsPosted set, txtlog is scrolled to its end and tab 1
                        // is selected after each saved bill.
                        if (SessionState.IsPosted)
                        {
                            ParentForm.txtlog.Focus();
                            ParentForm.txtlog.Select(ParentForm.txtlog.TextLength, 0);
                            ParentForm.txtlog.ScrollToCaret();
                            ParentForm.MainTabControl.SelectedIndex = 1;
                        }

                        return true;
                    }

                    // Save was rejected: billNo is added to TxtAbort, and the text of the reply's
                    // first error element is appended to Txterr. An empty error array makes
                    // jarray8[0] throw.
                    var txtAbort = ParentForm.TxtAbort;
                    txtAbort.Text = txtAbort.Text + billNo + StringDecoder.urBtFrITOD(-12474357 ^ -12473851);
                    var jarray8 = JArray.Parse(
                        jobject29[StringDecoder.urBtFrITOD(-908130927 ^ -908131713)][
                            StringDecoder.urBtFrITOD(-1535323844 ^ -1535322430)][
                            StringDecoder.urBtFrITOD(1922514242 ^ 1922512710)].ToString());
                    var text15 = jarray8[0][StringDecoder.urBtFrITOD(1232592190 ^ 1232590634)].ToString();
                    ParentForm.Txterr.Text = ParentForm.Txterr.Text +
                                             StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262139040) +
                                             text15 + StringDecoder.urBtFrITOD(-845747266 ^ -845747792);
                    ParentForm.MainTabControl.SelectedIndex = 2;
                    return false;
                }

                // A failed login returns false with no message here; RunSync then reports the bill
                // in Txterr.
                return false;
            }
            finally
            {
                // The finally block releases the connection on every return path and on
                // exceptions.
                oleDbConnection?.Dispose();
            }
        }

        /// <summary>
        /// Logs in and runs one ExecuteBillQuery whose filter is built from billNo, entryId and
        /// itemNumber. If at least one row comes back, it stores the first row's first six columns
        /// in SessionState and returns true; any further rows are ignored. Callers read those
        /// fields right after the call, so the call must come before the reads.
        /// </summary>
        public bool LoadBillHeader(string billNo, long entryId, string itemNumber)
        {
            var value = "";
            var value2 = "";
            var text = "";
            var k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
            var text2 = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias,
                SessionState.TemplateName,
                SessionState.LanguageCode, SessionState.DefaultPort);
            // Same login test as in SaveBill, with its own StringDecoder key; only the value 1
            // counts as success.
            var num = JObject.Parse(text2)[StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15470727)].Value<int>();
            if (num == 1)
            {
                value = StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19586312);
                value2 = StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952897915);
                // The filter is plain concatenation of fixed pieces with billNo, entryId and
                // itemNumber in that order.
                text = StringDecoder.urBtFrITOD(-1770644296 ^ -1770626710) + billNo +
                       StringDecoder.urBtFrITOD(-1967494588 ^ -1967516578) + entryId +
                       StringDecoder.urBtFrITOD(-1549443950 ^ -1549418068) + itemNumber +
                       StringDecoder.urBtFrITOD(-1025690180 ^ -1025671224);
                var text3 = "";
                var num2 = 0;
                var num3 = 0;
                var num4 = 0;
                // The query object holds three strings, an empty fourth string and three zero
                // integers, each under a fixed key; it is serialized compactly and passed to
                // ExecuteBillQuery.
                var jobject =
                    new JObject
                    {
                        { StringDecoder.urBtFrITOD(1740485071 ^ 1740492683), value },
                        { StringDecoder.urBtFrITOD(1883824131 ^ 1883807319), value2 },
                        { StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259727392), text },
                        { StringDecoder.urBtFrITOD(551428635 ^ 551443613), text3 },
                        { StringDecoder.urBtFrITOD(1883824131 ^ 1883807395), num2 },
                        { StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259727568), num3 },
                        { StringDecoder.urBtFrITOD(-810081490 ^ -810066464), num4 }
                    };
                var jobject2 = jobject.ToString(Formatting.None);
                var list = k3CloudApiClient.ExecuteBillQuery(jobject2);
                var num5 = list.Count;
                if (num5 >= 1)
                {
                    // Column order is fixed: 0 StartTicks, 1 EndTicks, 2 ContactPhone, 3
                    // ElapsedTicks, 4 TaxRate, 5 DiscountRate. Example: a first row of 101, 205,
                    // x, 3, 0.13, 0.05 sets those six values in that order.
                    var list2 = list[0];
                    SessionState.StartTicks = Convert.ToInt64(list2[0]);
                    SessionState.EndTicks = Convert.ToInt64(list2[1]);
                    SessionState.ContactPhone = Convert.ToString(list2[2]);
                    SessionState.ElapsedTicks = Convert.ToInt64(list2[3]);
                    SessionState.TaxRate = Convert.ToDouble(list2[4]);
                    SessionState.DiscountRate = Convert.ToDouble(list2[5]);
                    return true;
                }

                // With no row, all six fields are cleared, so values stored for an earlier bill
                // are not reused for this one; SaveBill's StartTicks test then sees 0.
                SessionState.StartTicks = 0L;
                SessionState.EndTicks = 0L;
                SessionState.ContactPhone = "";
                SessionState.ElapsedTicks = 0L;
                SessionState.TaxRate = 0.0;
                SessionState.DiscountRate = 0.0;
                return false;
            }

            // A failed login returns false and clears the same six shared values as the no-row
            // path above.
            SessionState.StartTicks = 0L;
            SessionState.EndTicks = 0L;
            SessionState.ContactPhone = "";
            SessionState.ElapsedTicks = 0L;
            SessionState.TaxRate = 0.0;
            SessionState.DiscountRate = 0.0;
            return false;
        }

        /// <summary>
        /// Logs in and queries two rates for a headId and entryId pair, storing column 0 in
        /// DiscountRate and column 1 in TaxRate. Exactly one row is required; zero rows or several
        /// rows set both to 0.0. If the login check fails, neither field is touched and both keep
        /// their previous values.
        /// </summary>
        private void LoadRates(long headId, long entryId)
        {
            var k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
            var text = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias,
                SessionState.TemplateName,
                SessionState.LanguageCode, SessionState.DefaultPort);
            var num = JObject.Parse(text)[StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952930067)]
                .Value<int>();
            if (num == 1)
            {
                var value = StringDecoder.urBtFrITOD(-1804364295 ^ -1804402313);
                var value2 = StringDecoder.urBtFrITOD(551428635 ^ 551468899);
                // Both ids pass through Convert.ToString and sit between fixed pieces; example:
                // headId 101 and entryId 205 put 101 and 205 into the filter text.
                var filter = StringDecoder.urBtFrITOD(1241922757 ^ 1241948473) +
                             Convert.ToString(headId) +
                             StringDecoder.urBtFrITOD(245029868 ^ 244991460) +
                             Convert.ToString(entryId);
                var text2 = "";
                var num2 = 0;
                var num3 = 0;
                var num4 = 0;
                var jobject =
                    new JObject
                    {
                        { StringDecoder.urBtFrITOD(1035356050 ^ 1035352534), value },
                        { StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19674016), value2 },
                        { StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668915244), filter },
                        { StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262151926), text2 },
                        { StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548856357), num2 },
                        { StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551376561), num3 },
                        { StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275167657), num4 }
                    };
                var jobject2 = jobject.ToString(Formatting.None);
                var list = k3CloudApiClient.ExecuteBillQuery(jobject2);
                var num5 = list.Count;
                // Unlike LoadBillHeader, which accepts one or more rows, this needs exactly one,
                // and its rate columns come in the opposite order: DiscountRate first, then
                // TaxRate.
                if (num5 == 1)
                {
                    var list2 = list[0];
                    SessionState.DiscountRate = Convert.ToDouble(list2[0]);
                    SessionState.TaxRate = Convert.ToDouble(list2[1]);
                }
                else
                {
                    SessionState.DiscountRate = 0.0;
                    SessionState.TaxRate = 0.0;
                }
            }
        }
    }
}
