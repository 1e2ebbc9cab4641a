/*
 * Checks a staging database and then sends its bills to a remote bill service through
 * K3CloudApiClient, reporting progress and errors on the owning form. ImportData reads the column
 * layout of a staging query and stops if a required column is missing. When
 * SessionState.IsApproved is set, it then runs a series of per-row lookup checks through
 * ErpGateway and the Load helpers, and any failure ends the run before a single save. Next it
 * reads one row per bill and calls SaveBill, which logs in, builds a JSON payload from that bill's
 * line rows, and saves, submits and audits it. LoadSourceBill, LoadSourceOrder, LoadTaxRate and
 * LoadDiscountRate hand their results over only through static SessionState fields, so each must
 * run right before the code that reads those fields.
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
using K3Cloud数据接口;
using Kingdee.BOS.WebApi.Client;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Resources;

namespace K3CloudDataImport3
{
    /// <summary>
    /// Apart from OwnerForm, the importer keeps no per-run state of its own. Connection strings,
    /// credentials, lookup results and options all live in static SessionState, StringSettings and
    /// IntSettings2 members, so any two importers in the process read and overwrite the same
    /// values.
    /// </summary>
    internal sealed class DataImporter
    {
        /// <summary>
        /// This static map is built lazily on the first ImportData call and then kept for the life
        /// of the process. It maps each expected staging column name to its slot in columnFound.
        /// The slots run 0 to 28 and each is used once. Lookups use the default string comparer, so
        /// a staging column only counts when its name matches in exact case.
        /// </summary>
        private static Dictionary<string, int> requiredColumns;

        /// <summary>
        /// OwnerForm must be assigned before ImportData runs, because every status label, log box,
        /// error box, tab switch and progress update goes through it, and a null form throws at the
        /// first UI write. Txterr gathers errors, txtlog gathers the save log, and TxtAbort gathers
        /// the numbers of bills that did not complete. Tab index 2 is brought forward whenever an
        /// error is recorded.
        /// </summary>
        public MainForm OwnerForm;

        /// <summary>
        /// The import runs in three phases on the UI thread: a column check on the staging query,
        /// an optional row-level check when SessionState.IsApproved is set, and then the save loop.
        /// Any failure in the first two phases ends the call before a bill is saved. A failure in
        /// the save loop is reported for that bill only, and the loop carries on. The Refresh and
        /// Application.DoEvents calls keep the form repainting while these long loops block the
        /// thread.
        /// </summary>
        public void ImportData()
        {
            // This count is reused by the check phase and again by the save phase. Each time it
            // holds the row count from a counting pass and becomes the progress bar maximum.
            var rowCount = 0;
            var elapsedSeconds = 0.0;
            var startTime = DateTime.Now;
            // There is one flag per possible column slot. The thirty entries cover slots 0 to 28
            // from requiredColumns plus slot 29, which no name maps to.
            var columnFound = new bool[30];
            // This gate runs before anything else. When SessionState.RowCount is above 10 and flag
            // 22 of SessionState.ValidFlags is cleared, only a warning box appears and nothing is
            // reset, queried or saved. Example: RowCount 11 with flag 22 false shows the warning;
            // RowCount 10, or 11 with the flag set, continues.
            if (SessionState.RowCount > 10 && !SessionState.ValidFlags[22])
            {
                MessageBox.Show(StringDecoder.Decode(-(-1922514242) ^ 1922514242), StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695261412), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                // The clock restarts here so that the minutes shown at the end cover only this
                // import.
                startTime = DateTime.Now;
                // The label is made visible and both text boxes are emptied, so that the text
                // appended by later checks describes only this run. Every later message is
                // appended to what is already there rather than replacing it.
                this.OwnerForm.Lb.Visible = true;
                this.OwnerForm.Txterr.Text = "";
                this.OwnerForm.txtlog.Text = "";
                this.OwnerForm.Lb.Text = StringDecoder.Decode(308656770 ^ 308656814);
                this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264462261);
                this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535323804);
                // Refresh forces an immediate repaint. Without it, the heading lines would not
                // show until the blocking work below gave the message loop a turn.
                this.OwnerForm.Txterr.Refresh();
                this.OwnerForm.txtlog.Text = this.OwnerForm.txtlog.Text + StringDecoder.Decode(1050486580 ^ 1050255272);
                this.OwnerForm.txtlog.Text = this.OwnerForm.txtlog.Text + StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149433599);
                this.OwnerForm.txtlog.Refresh();
                // allValid starts true and is cleared by a missing column. The row checks later
                // clear it as well. It decides whether each phase may hand over to the next.
                var allValid = true;
                this.OwnerForm.Lb.Refresh();
                this.OwnerForm.Refresh();
                // The connection string is read from SessionState.ServerVersion as stored. The
                // using block closes the connection even if a query throws.
                using (var connection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion)))
                {
                    connection.Open();
                    // The staging query text is joined from fixed fragments with
                    // SessionState.ClientVersion spliced in the middle, so that value selects
                    // which staging data is read. Only the column names of the result are used
                    // below. Its rows are loaded into the table but never examined.
                    var cmdText = StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718684294);
                    cmdText = cmdText + StringDecoder.Decode(unchecked(-(-788213537)) ^ 788210085) + SessionState.ClientVersion + StringDecoder.Decode(760075001 >> 2 ^ 190020136);
                    var command = new OleDbCommand(Convert.ToString(cmdText), connection);
                    var reader = command.ExecuteReader();
                    var dataTable = new DataTable();
                    dataTable.Load(reader);
                    // The map is built only when it is still null, so later imports in the same
                    // process go straight to the check. Dictionary.Add throws on a repeated key,
                    // so all 29 names must be distinct.
                    if (requiredColumns == null)
                    {
                        // The order of the Add calls does not matter (slots 4 and 3 are added out
                        // of sequence). Only the slot number each name maps to matters, because
                        // the report loop below works by slot.
                        var columns = new Dictionary<string, int>(29);
                        columns.Add(StringDecoder.Decode(-853083340 ^ -853109332), 0);
                        columns.Add(StringDecoder.Decode(-982309192 ^ -982300648), 1);
                        columns.Add(StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487480320), 2);
                        columns.Add(StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623814644), 4);
                        columns.Add(StringDecoder.Decode(~-836359424 ^ 836310691), 3);
                        columns.Add(StringDecoder.Decode(-15295715 ^ -15272537), 5);
                        columns.Add(StringDecoder.Decode(-549623992 << 4 ^ -204022854), 6);
                        columns.Add(StringDecoder.Decode(unchecked(-(-788213537)) ^ 788234365), 7);
                        columns.Add(StringDecoder.Decode(1164646136 << 4 ^ 1454461654), 8);
                        columns.Add(StringDecoder.Decode(-908130927 ^ -908104841), 9);
                        columns.Add(StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548860539), 10);
                        columns.Add(StringDecoder.Decode(unchecked(-(-222785620)) ^ 222764772), 11);
                        columns.Add(StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845400962), 12);
                        columns.Add(StringDecoder.Decode(672908641 ^ 672902089), 13);
                        columns.Add(StringDecoder.Decode(1295153676 ^ 1295127770), 14);
                        columns.Add(StringDecoder.Decode(1241922757 ^ 1241919485), 15);
                        columns.Add(StringDecoder.Decode(-936252426 ^ -936278780), 16);
                        columns.Add(StringDecoder.Decode(149741408 ^ 149747216), 17);
                        columns.Add(StringDecoder.Decode(1321775076 ^ 1321784732), 18);
                        columns.Add(StringDecoder.Decode(-217439239 ^ -217425539), 19);
                        columns.Add(StringDecoder.Decode(unchecked(-(-222785620)) ^ 222814054), 20);
                        columns.Add(StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922458750), 21);
                        columns.Add(StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264306249), 22);
                        columns.Add(StringDecoder.Decode(308656770 ^ 308601802), 23);
                        columns.Add(StringDecoder.Decode(unchecked(-(-551428635)) ^ 551439625), 24);
                        columns.Add(StringDecoder.Decode(-1025690180 ^ -1025741592), 25);
                        columns.Add(StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36246706), 26);
                        columns.Add(StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232557174), 27);
                        columns.Add(StringDecoder.Decode(-891464673 ^ -891467937), 28);
                        requiredColumns = columns;
                    }
                    // This loop marks the slot of each result column whose name is in the map.
                    // Columns the map does not know are skipped, so extra columns in the staging
                    // query never cause an error. Example: a result with columns A, B and C, where
                    // only B maps to slot 7, sets columnFound[7] and nothing else.
                    for (var index = 0; index <= dataTable.Columns.Count - 1; index++)
                    {
                        var columnName = dataTable.Columns[index].ColumnName;
                        int flagIndex;
                        if (columnName != null && requiredColumns.TryGetValue(columnName, out flagIndex))
                        {
                            columnFound[flagIndex] = true;
                        }
                    }
                    // Slot 3 is forced to count as present, so a missing column for slot 3 never
                    // blocks the import.
                    columnFound[3] = true;
                    // Every missing slot is reported instead of stopping at the first, so the user
                    // sees all absent columns at once. Slots 21, 22 and 29 have no case below, so
                    // their absence neither adds a message nor clears allValid.
                    for (var index = 0; index <= columnFound.Length - 1; index++)
                    {
                        if (!columnFound[index])
                        {
                            switch (index)
                            {
                                // Each case appends that slot's own message to Txterr and marks
                                // the check as failed. Only the text differs from case to case.
                                case 0:
                                {
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262156142);
                                    allValid = false;
                                    break;
                                }
                                case 1:
                                {
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591899427);
                                    allValid = false;
                                    break;
                                }
                                case 2:
                                {
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735749552);
                                    allValid = false;
                                    break;
                                }
                                case 3:
                                {
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262113954);
                                    allValid = false;
                                    break;
                                }
                                case 4:
                                {
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(1557292096 ^ 1557286356);
                                    allValid = false;
                                    break;
                                }
                                case 5:
                                {
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(-1549443950 ^ -1549454510);
                                    allValid = false;
                                    break;
                                }
                                case 6:
                                {
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(-1576200930 >> 6 ^ -24607556);
                                    allValid = false;
                                    break;
                                }
                                case 7:
                                {
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(2131130859 << 2 ^ -65448250);
                                    allValid = false;
                                    break;
                                }
                                case 8:
                                {
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(-1549443950 ^ -1549442564);
                                    allValid = false;
                                    break;
                                }
                                case 9:
                                {
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845414986);
                                    allValid = false;
                                    break;
                                }
                                case 10:
                                {
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(unchecked(-(643147530)) ^ -643160046);
                                    allValid = false;
                                    break;
                                }
                                case 11:
                                {
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005620726);
                                    allValid = false;
                                    break;
                                }
                                case 12:
                                {
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(1824279551 ^ 1824285071);
                                    allValid = false;
                                    break;
                                }
                                case 13:
                                {
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(437428798 ^ 437439824);
                                    allValid = false;
                                    break;
                                }
                                case 14:
                                {
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(-853083340 ^ -853112056);
                                    allValid = false;
                                    break;
                                }
                                case 15:
                                {
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(~-1307809919 ^ 1307807014);
                                    allValid = false;
                                    break;
                                }
                                case 16:
                                {
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(-908130927 ^ -908102359);
                                    allValid = false;
                                    break;
                                }
                                case 17:
                                {
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(-982309192 ^ -982315964);
                                    allValid = false;
                                    break;
                                }
                                case 18:
                                {
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(1251109136 >> 6 ^ 19543614);
                                    allValid = false;
                                    break;
                                }
                                case 19:
                                {
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(1295153676 ^ 1295123914);
                                    allValid = false;
                                    break;
                                }
                                case 20:
                                {
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(1740485071 ^ 1740439823);
                                    allValid = false;
                                    break;
                                }
                                case 23:
                                {
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591952371);
                                    allValid = false;
                                    break;
                                }
                                case 24:
                                {
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(1251109136 >> 6 ^ 19544220);
                                    allValid = false;
                                    break;
                                }
                                case 25:
                                {
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591952295);
                                    allValid = false;
                                    break;
                                }
                                case 26:
                                {
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(271989741 << 2 ^ 1088182042);
                                    allValid = false;
                                    break;
                                }
                                case 27:
                                {
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(1411227564 ^ 1411192254);
                                    allValid = false;
                                    break;
                                }
                                case 28:
                                {
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(-1461891257 ^ -1461888313);
                                    allValid = false;
                                    break;
                                }
                            }
                        }
                    }
                    // The table was needed only for its column names, so it is released before the
                    // verdict is acted on. The connection itself closes when the using block ends.
                    dataTable.Dispose();
                    reader.Close();
                }
                // On the failure path of the column check, one message box appears, the status
                // label is cleared, and the method ends without opening another connection.
                if (!allValid)
                {
                    MessageBox.Show(StringDecoder.Decode(-936252426 ^ -936254212), StringDecoder.Decode(-936252426 ^ -936252462));
                    this.OwnerForm.Lb.Text = "";
                    this.OwnerForm.Lb.Refresh();
                    this.OwnerForm.Refresh();
                }
                else
                {
                    allValid = true;
                    // The row-level checks run only when SessionState.IsApproved is true.
                    // Otherwise control goes straight to the save phase, and the column check is
                    // the only gate.
                    if (SessionState.IsApproved)
                    {
                        // One connection and one command serve the six lookup queries and the
                        // final typed-row query in turn. Each query swaps CommandText only after
                        // the previous reader has been closed, so no more than one reader is open
                        // on this connection at a time.
                        using (var checkConnection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion)))
                        {
                            checkConnection.Open();
                            // Each check query has the same shape as the staging query: fixed
                            // text, then SessionState.ClientVersion, then fixed text.
                            var cmdText3 = StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591071616);
                            cmdText3 = cmdText3 + StringDecoder.Decode(~-836359424 ^ 836361123) + SessionState.ClientVersion + StringDecoder.Decode(463176879 ^ 463134433);
                            var checkCommand = new OleDbCommand(Convert.ToString(cmdText3), checkConnection);
                            var checkReader = checkCommand.ExecuteReader();
                            // The status label names the check in progress before its rows are
                            // read, so a slow check is visible on screen.
                            this.OwnerForm.Lb.Text = StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548859603);
                            this.OwnerForm.Lb.Refresh();
                            // Each row of this check goes to ErpGateway.TryLoadBill2 with a fixed
                            // first argument, two of the row's columns and IntSettings2.BatchSize.
                            // A false result records the row and clears allValid but does not stop
                            // the loop, so every failing row ends up listed. Application.DoEvents
                            // lets the form handle paint and input messages between rows.
                            while (checkReader.Read())
                            {
                                Application.DoEvents();
                                if (!ErpGateway.TryLoadBill2(StringDecoder.Decode(-1223389719 ^ -1223392641), Convert.ToString(checkReader[StringDecoder.Decode(-1014904730 ^ -1014905148)]), Convert.ToString(checkReader[StringDecoder.Decode(-1549443950 ^ -1549531686)]), IntSettings2.BatchSize))
                                {
                                    var errorBox = this.OwnerForm.Txterr;
                                    errorBox.Text = errorBox.Text + StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695264544) + Convert.ToString(checkReader[StringDecoder.Decode(-976626665 ^ -976629067)]) + StringDecoder.Decode(446273902 ^ 446294792);
                                    this.OwnerForm.Txterr.Refresh();
                                    // Switching to tab 2 and moving the caret to the end of Txterr
                                    // keeps the newest error in view. The same block repeats after
                                    // each failing check below.
                                    this.OwnerForm.MainTabControl.SelectedIndex = 2;
                                    this.OwnerForm.Txterr.Focus();
                                    this.OwnerForm.Txterr.Select(this.OwnerForm.Txterr.TextLength, 0);
                                    this.OwnerForm.Txterr.ScrollToCaret();
                                    allValid = false;
                                }
                            }
                            checkReader.Close();
                            // The second check follows the same pattern with its own query. It
                            // passes a constant 1 as the last TryLoadBill2 argument instead of a
                            // setting.
                            var cmdText4 = StringDecoder.Decode(751647727 ^ 751591833);
                            cmdText4 = cmdText4 + StringDecoder.Decode(-553220053 ^ -553220233) + SessionState.ClientVersion + StringDecoder.Decode(1164412270 ^ 1164394896);
                            checkCommand.CommandText = Convert.ToString(cmdText4);
                            checkReader = checkCommand.ExecuteReader();
                            this.OwnerForm.Lb.Text = StringDecoder.Decode(unchecked(-(224897777)) ^ -224882653);
                            this.OwnerForm.Lb.Refresh();
                            while (checkReader.Read())
                            {
                                Application.DoEvents();
                                if (!ErpGateway.TryLoadBill2(StringDecoder.Decode(446273902 ^ 446245428), Convert.ToString(checkReader[StringDecoder.Decode(425400566 ^ 425450154)]), Convert.ToString(checkReader[StringDecoder.Decode(-936252426 ^ -936332610)]), 1))
                                {
                                    var errorBox = this.OwnerForm.Txterr;
                                    errorBox.Text = errorBox.Text + StringDecoder.Decode(-599119846 ^ -148132951 ^ 727813715) + Convert.ToString(checkReader[StringDecoder.Decode(-758617702 ^ -758600762)]) + StringDecoder.Decode(unchecked(-(718374578)) ^ -718357490);
                                    this.OwnerForm.Txterr.Refresh();
                                    this.OwnerForm.MainTabControl.SelectedIndex = 2;
                                    this.OwnerForm.Txterr.Focus();
                                    this.OwnerForm.Txterr.Select(this.OwnerForm.Txterr.TextLength, 0);
                                    this.OwnerForm.Txterr.ScrollToCaret();
                                    allValid = false;
                                }
                            }
                            checkReader.Close();
                            // The third check follows the same pattern, with
                            // IntSettings2.PollIntervalMs as the last TryLoadBill2 argument.
                            var cmdText5 = StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144160263);
                            cmdText5 = cmdText5 + StringDecoder.Decode(~971459849 ^ -971457110) + SessionState.ClientVersion + StringDecoder.Decode(586015962 ^ 585994400);
                            checkCommand.CommandText = Convert.ToString(cmdText5);
                            checkReader = checkCommand.ExecuteReader();
                            this.OwnerForm.Lb.Text = StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005622982);
                            this.OwnerForm.Lb.Refresh();
                            while (checkReader.Read())
                            {
                                Application.DoEvents();
                                if (!unchecked(ErpGateway.TryLoadBill2(StringDecoder.Decode(1651179206 ^ 1651173606), Convert.ToString(checkReader[StringDecoder.Decode(1877634282 - -681587196 ^ -1735739410)]), Convert.ToString(checkReader[StringDecoder.Decode(780298172 - -225344164 ^ 1005697832)]), IntSettings2.PollIntervalMs)))
                                {
                                    var errorBox = this.OwnerForm.Txterr;
                                    errorBox.Text = errorBox.Text + StringDecoder.Decode(-599119846 ^ -148132951 ^ 727813715) + Convert.ToString(checkReader[StringDecoder.Decode(-553220053 ^ -553213661)]) + StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474761647);
                                    this.OwnerForm.Txterr.Refresh();
                                    this.OwnerForm.MainTabControl.SelectedIndex = 2;
                                    this.OwnerForm.Txterr.Focus();
                                    this.OwnerForm.Txterr.Select(this.OwnerForm.Txterr.TextLength, 0);
                                    this.OwnerForm.Txterr.ScrollToCaret();
                                    allValid = false;
                                }
                            }
                            checkReader.Close();
                            // The fourth check passes a constant 1 again. Its error line starts
                            // directly with the row's column value, without the leading text the
                            // other checks add.
                            var cmdText6 = StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591071628);
                            cmdText6 = cmdText6 + StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638927999) + SessionState.ClientVersion + StringDecoder.Decode(-1223389719 ^ -1223424309);
                            checkCommand.CommandText = Convert.ToString(cmdText6);
                            checkReader = checkCommand.ExecuteReader();
                            this.OwnerForm.Lb.Text = StringDecoder.Decode(936446317 << 2 ^ -549178686);
                            this.OwnerForm.Lb.Refresh();
                            while (checkReader.Read())
                            {
                                Application.DoEvents();
                                if (!ErpGateway.TryLoadBill2(StringDecoder.Decode(~-836359424 ^ 836354937), Convert.ToString(checkReader[StringDecoder.Decode(-1401177042 ^ -1401171248)]), Convert.ToString(checkReader[StringDecoder.Decode(990159936 >> 6 ^ 15551449)]), 1))
                                {
                                    var errorBox = this.OwnerForm.Txterr;
                                    errorBox.Text = errorBox.Text + Convert.ToString(checkReader[StringDecoder.Decode(-1014904730 ^ -1014913384)]) + StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264247761);
                                    this.OwnerForm.Txterr.Refresh();
                                    this.OwnerForm.MainTabControl.SelectedIndex = 2;
                                    this.OwnerForm.Txterr.Focus();
                                    this.OwnerForm.Txterr.Select(this.OwnerForm.Txterr.TextLength, 0);
                                    this.OwnerForm.Txterr.ScrollToCaret();
                                    allValid = false;
                                }
                            }
                            checkReader.Close();
                            // The fifth check uses ErpGateway.QueryFirstValue instead of
                            // TryLoadBill2, passing two columns around a fixed middle argument. An
                            // empty string result counts as "not found" and fails the row; any
                            // non-empty value passes.
                            var cmdText7 = StringDecoder.Decode(1050486580 ^ 1050442976);
                            cmdText7 = unchecked(cmdText7 + StringDecoder.Decode(-(643147530) ^ -643147862) + SessionState.ClientVersion + StringDecoder.Decode(-877505358 - 1572050924 ^ 1845415844));
                            checkCommand.CommandText = Convert.ToString(cmdText7);
                            checkReader = checkCommand.ExecuteReader();
                            this.OwnerForm.Lb.Text = StringDecoder.Decode(1897733698 << 4 ^ 298948522);
                            this.OwnerForm.Lb.Refresh();
                            while (checkReader.Read())
                            {
                                Application.DoEvents();
                                var foundValue = unchecked(ErpGateway.QueryFirstValue(Convert.ToString(checkReader[StringDecoder.Decode(271989741 << 2 ^ 1087930628)]), StringDecoder.Decode(399096865 + -990121865 ^ -591012092), Convert.ToString(checkReader[StringDecoder.Decode(-877505358 - 1572050924 ^ 1845486990)])));
                                if (foundValue == "")
                                {
                                    var errorBox = this.OwnerForm.Txterr;
                                    errorBox.Text = errorBox.Text + StringDecoder.Decode(271989741 << 2 ^ 1087955540) + Convert.ToString(checkReader[StringDecoder.Decode(~-1307809919 ^ 1307834062)]) + StringDecoder.Decode(1050486580 ^ 1050498194);
                                    this.OwnerForm.Txterr.Refresh();
                                    this.OwnerForm.MainTabControl.SelectedIndex = 2;
                                    this.OwnerForm.Txterr.Focus();
                                    this.OwnerForm.Txterr.Select(this.OwnerForm.Txterr.TextLength, 0);
                                    this.OwnerForm.Txterr.ScrollToCaret();
                                    allValid = false;
                                }
                            }
                            checkReader.Close();
                            // The sixth check is TryLoadBill2 again, with IntSettings2.FilterMode
                            // as the last argument.
                            var cmdText8 = StringDecoder.Decode(245029868 ^ 245073888);
                            cmdText8 = cmdText8 + StringDecoder.Decode(1264330365 ^ 1264331041) + SessionState.ClientVersion + StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264248123);
                            checkCommand.CommandText = Convert.ToString(cmdText8);
                            checkReader = checkCommand.ExecuteReader();
                            this.OwnerForm.Lb.Text = StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007012634);
                            this.OwnerForm.Lb.Refresh();
                            while (checkReader.Read())
                            {
                                Application.DoEvents();
                                if (!ErpGateway.TryLoadBill2(StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734199588), Convert.ToString(checkReader[StringDecoder.Decode(-1944616155 ^ -1944600973)]), Convert.ToString(checkReader[StringDecoder.Decode(760075001 >> 2 ^ 189935094)]), IntSettings2.FilterMode))
                                {
                                    var errorBox = this.OwnerForm.Txterr;
                                    errorBox.Text = errorBox.Text + StringDecoder.Decode(-1223389719 ^ -1223393271) + Convert.ToString(checkReader[StringDecoder.Decode(1269474787 ^ 1269471413)]) + StringDecoder.Decode(1269474787 ^ 1269480879);
                                    this.OwnerForm.Txterr.Refresh();
                                    this.OwnerForm.MainTabControl.SelectedIndex = 2;
                                    this.OwnerForm.Txterr.Focus();
                                    this.OwnerForm.Txterr.Select(this.OwnerForm.Txterr.TextLength, 0);
                                    this.OwnerForm.Txterr.ScrollToCaret();
                                    allValid = false;
                                }
                            }
                            checkReader.Close();
                            // This last check query runs twice. The first run only counts rows
                            // into a throwaway DataTable to size the progress bar, and the second
                            // run streams them. Example: 40 rows set Maximum to 40, and the loop
                            // below moves Value from 1 to 40. DataTable.Load reads the first
                            // reader to its end, which is why the command is executed a second
                            // time.
                            var cmdText9 = StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232539260);
                            cmdText9 = cmdText9 + StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120605251) + SessionState.ClientVersion + StringDecoder.Decode(-140707255 ^ -140739911);
                            checkCommand.CommandText = Convert.ToString(cmdText9);
                            checkReader = checkCommand.ExecuteReader();
                            var countTable = new DataTable();
                            countTable.Load(checkReader);
                            rowCount = countTable.Rows.Count;
                            countTable.Dispose();
                            checkReader = checkCommand.ExecuteReader();
                            // With zero rows the bar is left as it was and the loop below does not
                            // run, so this check cannot fail.
                            if (rowCount > 0)
                            {
                                this.OwnerForm.ProgressIndicator.Maximum = rowCount;
                                this.OwnerForm.ProgressIndicator.Visible = true;
                                this.OwnerForm.Lb.Visible = true;
                            }
                            var checkedRows = 0;
                            this.OwnerForm.Lb.Text = StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535356892);
                            this.OwnerForm.Lb.Refresh();
                            while (checkReader.Read())
                            {
                                // checkedRows is 1 on the first row, so Value stays within 1 to
                                // Maximum only while the second run returns no more rows than were
                                // counted. ProgressBar.Value throws ArgumentOutOfRangeException
                                // above Maximum.
                                checkedRows++;
                                this.OwnerForm.ProgressIndicator.Value = checkedRows;
                                this.OwnerForm.ProgressIndicator.Refresh();
                                // The row's source type picks one of three lookups. A value that
                                // matches none of them passes without any check.
                                var sourceType = checkReader[StringDecoder.Decode(-1576200930 >> 6 ^ -24621550)].ToString();
                                if (sourceType == StringDecoder.Decode(1164646136 << 4 ^ 1454504718))
                                {
                                    // For the first source type, ErpGateway.TryLoadQuantities
                                    // receives a text column, an Int64 column and another text
                                    // column, and a false result fails the row. Convert.ToInt64
                                    // throws if the middle column holds DBNull or text that is not
                                    // a whole number, and that exception ends the whole import.
                                    if (!ErpGateway.TryLoadQuantities(checkReader[StringDecoder.Decode(~-2086189176 ^ 2086191631)].ToString(), Convert.ToInt64(checkReader[StringDecoder.Decode(1164646136 << 4 ^ 1454445828)]), checkReader[StringDecoder.Decode(1787225619 ^ 1787219739)].ToString()))
                                    {
                                        var errorBox = this.OwnerForm.Txterr;
                                        var values = new string[6];
                                        values[0] = this.OwnerForm.Txterr.Text;
                                        values[1] = StringDecoder.Decode(-553220053 ^ -553231431);
                                        values[2] = Convert.ToString(checkReader[StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695275192)]);
                                        values[3] = StringDecoder.Decode(586015962 ^ 585971578);
                                        values[4] = Convert.ToString(checkReader[StringDecoder.Decode(~1518635174 ^ -1518662179)]);
                                        values[5] = StringDecoder.Decode(1604961519 ^ 1604928985);
                                        errorBox.Text = string.Concat(values);
                                        this.OwnerForm.Txterr.Refresh();
                                        this.OwnerForm.MainTabControl.SelectedIndex = 2;
                                        this.OwnerForm.Txterr.Focus();
                                        this.OwnerForm.Txterr.Select(this.OwnerForm.Txterr.TextLength, 0);
                                        this.OwnerForm.Txterr.ScrollToCaret();
                                        allValid = false;
                                        Application.DoEvents();
                                    }
                                }
                                else if (sourceType == StringDecoder.Decode(unchecked(-(224897777)) ^ -224845667))
                                {
                                    // For the second source type, LoadSourceOrder reports through
                                    // SessionState rather than a return value. It sets StartTicks
                                    // to 0 when its query finds no row or several rows, and that
                                    // counts as a failure here. If its login check fails it
                                    // changes nothing, so StartTicks keeps whatever the previous
                                    // row left.
                                    this.LoadSourceOrder(checkReader[StringDecoder.Decode(990159936 >> 6 ^ 15493353)].ToString(), Convert.ToInt64(checkReader[StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264249773)]), checkReader[StringDecoder.Decode(-140707255 ^ -140717247)].ToString());
                                    if (SessionState.StartTicks == 0L)
                                    {
                                        var errorBox = this.OwnerForm.Txterr;
                                        var values2 = new string[6];
                                        values2[0] = this.OwnerForm.Txterr.Text;
                                        values2[1] = StringDecoder.Decode(1314915865 ^ 1314968971);
                                        values2[2] = Convert.ToString(checkReader[StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005623320)]);
                                        values2[3] = StringDecoder.Decode(-936252426 ^ -936298410);
                                        values2[4] = Convert.ToString(checkReader[StringDecoder.Decode(-1644715538 ^ -1644700822)]);
                                        values2[5] = StringDecoder.Decode(-976626665 ^ -976659167);
                                        errorBox.Text = string.Concat(values2);
                                        this.OwnerForm.Txterr.Refresh();
                                        this.OwnerForm.MainTabControl.SelectedIndex = 2;
                                        this.OwnerForm.Txterr.Focus();
                                        this.OwnerForm.Txterr.Select(this.OwnerForm.Txterr.TextLength, 0);
                                        this.OwnerForm.Txterr.ScrollToCaret();
                                        allValid = false;
                                        Application.DoEvents();
                                    }
                                }
                                else if (sourceType == StringDecoder.Decode(-1549443950 ^ -1549481580))
                                {
                                    // The third source type is handled the same way as the second,
                                    // through LoadSourceBill and its SessionState.StartTicks
                                    // result.
                                    this.LoadSourceBill(checkReader[StringDecoder.Decode(1897733698 << 4 ^ 298950232)].ToString(), Convert.ToInt64(checkReader[StringDecoder.Decode(1508635977 ^ 1508609997)]), checkReader[StringDecoder.Decode(-1529850518 >> 1 ^ -764935235)].ToString());
                                    if (SessionState.StartTicks == 0L)
                                    {
                                        var errorBox = this.OwnerForm.Txterr;
                                        var values3 = new string[6];
                                        values3[0] = this.OwnerForm.Txterr.Text;
                                        values3[1] = StringDecoder.Decode(1411227564 ^ 1411206206);
                                        values3[2] = Convert.ToString(checkReader[StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264249681)]);
                                        values3[3] = StringDecoder.Decode(~-836359424 ^ 836306783);
                                        values3[4] = Convert.ToString(checkReader[StringDecoder.Decode(-553220053 ^ -553192785)]);
                                        values3[5] = StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149400977);
                                        errorBox.Text = string.Concat(values3);
                                        this.OwnerForm.Txterr.Refresh();
                                        this.OwnerForm.MainTabControl.SelectedIndex = 2;
                                        this.OwnerForm.Txterr.Focus();
                                        this.OwnerForm.Txterr.Select(this.OwnerForm.Txterr.TextLength, 0);
                                        this.OwnerForm.Txterr.ScrollToCaret();
                                        allValid = false;
                                        Application.DoEvents();
                                    }
                                }
                            }
                            checkReader.Close();
                            this.OwnerForm.Refresh();
                            // A failed row check ends the import here, once every row has been
                            // checked. The return leaves from inside the using block, which still
                            // closes the connection; checkCommand.Dispose below runs only on the
                            // passing path.
                            if (!allValid)
                            {
                                this.OwnerForm.Lb.Text = "";
                                this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551364571);
                                this.OwnerForm.Txterr.Refresh();
                                MessageBox.Show(StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952926971), StringDecoder.Decode(1604961519 ^ 1604961483));
                                this.OwnerForm.MainTabControl.SelectedIndex = 2;
                                return;
                            }
                            checkCommand.Dispose();
                        }
                    }
                    // TxtAbort is reset to a fixed text before saving begins. SaveBill appends the
                    // numbers of bills that do not complete.
                    this.OwnerForm.TxtAbort.Text = StringDecoder.Decode(-958320926 ^ -958308474);
                    // Tab 1 is brought forward so the save log is visible while bills are
                    // processed.
                    this.OwnerForm.MainTabControl.SelectedIndex = 1;
                    using (var importConnection = new OleDbConnection(SessionState.ServerVersion))
                    {
                        importConnection.Open();
                        // The bill list query is built from fixed fragments around
                        // SessionState.ClientVersion. Each of its rows produces one SaveBill call.
                        var cmdText10 = StringDecoder.Decode(1740485071 ^ 1740179733) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218771876);
                        cmdText10 = cmdText10 + StringDecoder.Decode(1321775076 ^ 1321786038) + StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511279446) + StringDecoder.Decode(1241922757 ^ 1241997413);
                        var importCommand = new OleDbCommand(cmdText10, importConnection);
                        var importReader = importCommand.ExecuteReader();
                        var importTable = new DataTable();
                        importTable.Load(importReader);
                        // This uses the same count-then-rerun pattern as the last check: the first
                        // execution sizes the progress bar and the second feeds the loop.
                        rowCount = importTable.Rows.Count;
                        importTable.Dispose();
                        importReader = importCommand.ExecuteReader();
                        if (rowCount > 0)
                        {
                            this.OwnerForm.ProgressIndicator.Maximum = rowCount;
                            this.OwnerForm.ProgressIndicator.Visible = true;
                            this.OwnerForm.Lb.Visible = true;
                        }
                        // The flag is cleared once, before the first save, not per bill.
                        SessionState.IsDirty = false;
                        // progress is the 1-based number of the row being saved. It drives both
                        // the label and the bar, and it reaches rowCount on the last row when both
                        // executions return the same rows.
                        var progress = 1L;
                        while (importReader.Read())
                        {
                            var lb = this.OwnerForm.Lb;
                            var progressParts = new string[5];
                            // The label is five parts joined together: prefix, current row,
                            // separator, total and suffix. Example: the third row of 12 gives
                            // prefix + "3" + separator + "12" + suffix.
                            progressParts[0] = StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259705802);
                            progressParts[1] = Convert.ToString(progress);
                            progressParts[2] = StringDecoder.Decode(-1384095688 ^ -1384114724);
                            progressParts[3] = Convert.ToString(rowCount);
                            progressParts[4] = StringDecoder.Decode(-810081490 ^ -810068264);
                            lb.Text = string.Concat(progressParts);
                            this.OwnerForm.Lb.Refresh();
                            this.OwnerForm.ProgressIndicator.Value = (int) progress;
                            this.OwnerForm.ProgressIndicator.Refresh();
                            // Five columns of the bill row go to SaveBill in parameter order:
                            // organisation number, date, bill number, customer number and lookup
                            // name. A false result adds one line to Txterr and the loop moves to
                            // the next bill, so one failing bill never stops the others.
                            if (!this.SaveBill(Convert.ToString(importReader[StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262210872)]), Convert.ToString(importReader[StringDecoder.Decode(-9192908 >> 6 ^ -155536)]), Convert.ToString(importReader[StringDecoder.Decode(-891464673 ^ -891471169)]), Convert.ToString(importReader[StringDecoder.Decode(751647727 ^ 751646029)]), Convert.ToString(importReader[StringDecoder.Decode(1740485071 ^ 1740496689)])))
                            {
                                Application.DoEvents();
                                var errorBox = this.OwnerForm.Txterr;
                                errorBox.Text = errorBox.Text + StringDecoder.Decode(1897733698 << 4 ^ 298969536) + Convert.ToString(importReader[StringDecoder.Decode(-1644715538 ^ -1644703922)]) + StringDecoder.Decode(437428798 ^ 437656328);
                                this.OwnerForm.Txterr.Refresh();
                            }

                            this.OwnerForm.Refresh();
                            progress += 1L;
                        }

                        // DateDiff counts whole units of the given interval between the start time
                        // and now, and returns a long that is stored here as a double. The value
                        // is divided by 60 before it is formatted into the status bar text.
                        elapsedSeconds = DateAndTime.DateDiff(StringDecoder.Decode(2131130859 << 2 ^ -65410658), startTime, DateTime.Now);
                        this.OwnerForm.StatusLabel.Text = StringDecoder.Decode(~-836359424 ^ 836360903) + Strings.Format(elapsedSeconds / 60.0, StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511310446)) + StringDecoder.Decode(~-1186437358 ^ 1186436791);
                        this.OwnerForm.ProgressIndicator.Visible = false;
                        // The final status text replaces the progress label once every bill has
                        // been tried, whether or not some failed.
                        this.OwnerForm.Lb.Text = StringDecoder.Decode(-74199989 ^ -74204561);
                        importReader.Close();
                    }

                    this.OwnerForm.Lb.Refresh();
                }
            }
        }

        /// <summary>
        /// SaveBill saves one bill and returns true only when save, submit and audit all succeed.
        /// It reads that bill's line rows from the staging database, builds the header from the
        /// first row and one entry per row, and copies prefix-named columns generically. A failed
        /// login returns false with no message. A failed save writes the server's first error to
        /// Txterr and the bill number to TxtAbort.
        /// </summary>
        private bool SaveBill(string orgNumber,
                              string billDate,
                              string billNo,
                              string customerNumber,
                              string lookupName)
        {
            // Each call first appends a timestamped line with the bill number to the save log.
            // This happens before anything can fail, so the log always shows which bill was being
            // attempted.
            var logBox = this.OwnerForm.txtlog;
            var text = logBox.Text;
            var logParts = new string[5];
            logParts[0] = text;
            logParts[1] = Convert.ToString(DateTime.Now);
            logParts[2] = StringDecoder.Decode(751647727 ^ 751641183);
            logParts[3] = billNo;
            logParts[4] = StringDecoder.Decode(~971459849 ^ -971460360);
            logBox.Text = string.Concat(logParts);
            using (var connection = new OleDbConnection(SessionState.ServerVersion))
            {
                connection.Open();
                // The line query joins fixed text, SessionState.ClientVersion, and then the four
                // bill values spliced between fixed fragments. The values must already be in
                // whatever format the query text expects. In the ten-part join, the date fills
                // part 2, the organisation part 4, the bill number part 6 and the customer part 8.
                var cmdText = StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511307242);
                cmdText = cmdText + StringDecoder.Decode(149741408 ^ 149735102) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007012546);
                var sql = cmdText;
                var sqlParts = new string[10];
                sqlParts[0] = sql;
                sqlParts[1] = StringDecoder.Decode(1456900792 ^ 1456873614);
                sqlParts[2] = billDate;
                sqlParts[3] = StringDecoder.Decode(1264330365 ^ 1264095389);
                sqlParts[4] = orgNumber;
                sqlParts[5] = StringDecoder.Decode(-549623992 << 4 ^ -204078376);
                sqlParts[6] = billNo;
                sqlParts[7] = StringDecoder.Decode(565976776 ^ 566051806);
                sqlParts[8] = customerNumber;
                sqlParts[9] = StringDecoder.Decode(1251109136 >> 6 ^ 19530704);
                sql = string.Concat(sqlParts);
                sql += StringDecoder.Decode(-1804364295 ^ -1804385887);
                var command = new OleDbCommand(sql, connection);
                // The reader stays open while the payload is built from it row by row below. On
                // the login-failure path it is never read.
                var reader = command.ExecuteReader();
                // A new client logs in for every bill. A login state other than 1 skips all
                // building, and the method returns false at the end.
                var client = new K3CloudApiClient(SessionState.ServerAddress);
                var loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
                var loginState = JObject.Parse(loginResult).Value<int>(StringDecoder.Decode(1321775076 ^ 1321774578));
                if (loginState == 1)
                {
                    // The same formId is used for Save, Submit and Audit.
                    var formId = StringDecoder.Decode(1508635977 ^ 1508540751);
                    // These are the option properties of the save request: an empty update-field
                    // list, one return field and fixed flag values. The two empty strings are sent
                    // as they are.
                    var needUpdateFields = new JArray();
                    var needReturnFields = new JArray();
                    var returnField = new JObject();
                    returnField.Add(StringDecoder.Decode(~971459849 ^ -971460442), StringDecoder.Decode(1508635977 ^ 1508606971));
                    needReturnFields.Add(returnField);
                    var isDeleteEntry = StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487481152);
                    var subSystemId = "";
                    var isVerifyBaseDataField = StringDecoder.Decode(~-1186437358 ^ 1186437763);
                    var isEntryBatchFill = StringDecoder.Decode(-1576200930 >> 6 ^ -24627658);
                    var validateFlag = StringDecoder.Decode(-217439239 ^ -217439845);
                    var numberSearch = StringDecoder.Decode(-908130927 ^ -908130317);
                    var isAutoSubmit = StringDecoder.Decode(1295153676 ^ 1295153262);
                    var interationFlags = "";
                    var ignoreInterationFlag = "";
                    var saveData = new JObject();
                    saveData.Add(StringDecoder.Decode(1314915865 ^ 1314915429), needUpdateFields);
                    saveData.Add(StringDecoder.Decode(-459297281 ^ -459296929), needReturnFields);
                    saveData.Add(StringDecoder.Decode(-908130927 ^ -908130475), isDeleteEntry);
                    saveData.Add(StringDecoder.Decode(1506986634 ^ 1506986088), subSystemId);
                    saveData.Add(StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222171266), isVerifyBaseDataField);
                    saveData.Add(StringDecoder.Decode(-982309192 ^ -982309486), isEntryBatchFill);
                    saveData.Add(StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695261070), validateFlag);
                    saveData.Add(StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144080863), numberSearch);
                    saveData.Add(StringDecoder.Decode(1879443545 ^ 1879444447), isAutoSubmit);
                    saveData.Add(StringDecoder.Decode(1164412270 ^ 1164412610), interationFlags);
                    saveData.Add(StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883825101), ignoreInterationFlag);
                    var model = new JObject();
                    // Id 0 is sent on every call, so each bill reaches the server without an
                    // existing record id.
                    var billId = 0;
                    model.Add(StringDecoder.Decode(-1770644296 ^ -1770645588), billId);
                    // The bill number goes into the payload only when SessionState.Priority is 0.
                    // Any other value leaves the key out.
                    if (SessionState.Priority == 0)
                    {
                        model.Add(StringDecoder.Decode(-853083340 ^ -853111784), billNo);
                    }

                    var date = billDate;
                    model.Add(StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232579104), date);
                    // orgRef and customerRef are each added under several header keys. orgRef also
                    // goes into the finance block and into every entry. Each of those places
                    // therefore carries the same organisation or customer number.
                    var orgRef = new JObject();
                    var value = orgNumber;
                    orgRef.Add(StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005643372), value);
                    model.Add(StringDecoder.Decode(1513663460 ^ 1513748150), orgRef);
                    var customerRef = new JObject();
                    value = customerNumber;
                    customerRef.Add(StringDecoder.Decode(-12474357 ^ -12473337), value);
                    model.Add(StringDecoder.Decode(-9192908 >> 6 ^ -238680), customerRef);
                    var fixedRef = new JObject();
                    fixedRef.Add(StringDecoder.Decode(565976776 ^ 565975748), StringDecoder.Decode(~-1186437358 ^ 1186144691));
                    model.Add(StringDecoder.Decode(-1375058067 ^ -1375022647), fixedRef);
                    var idRef = new JObject();
                    // lookupName is resolved to an integer once per bill, and that one reference
                    // object is then placed under two header keys.
                    var lookupId = ErpGateway.QueryFirstInt(lookupName);
                    idRef.Add(StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626388745), lookupId);
                    model.Add(StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895270440), idRef);
                    model.Add(StringDecoder.Decode(-1223389719 ^ -1223387397), idRef);
                    model.Add(StringDecoder.Decode(-459297281 ^ -459285741), orgRef);
                    model.Add(StringDecoder.Decode(-74199989 ^ -73960131), customerRef);
                    model.Add(StringDecoder.Decode(~-1508531829 ^ 1508829154), customerRef);
                    model.Add(StringDecoder.Decode(672908641 ^ 673152213), customerRef);
                    model.Add(StringDecoder.Decode(1787225619 ^ 1787203953), StringDecoder.Decode(378943817 ^ 378938979));
                    model.Add(StringDecoder.Decode(1251109136 >> 6 ^ 19563740), orgRef);
                    model.Add(StringDecoder.Decode(1269474787 ^ 1269561421), false);
                    var financeInfo = new JObject();
                    var entries = new JArray();
                    var rowIndex = 0;
                    // Each staging row becomes one entry. Only the first row also fills the header
                    // and finance fields, so header values on later rows are ignored. With no rows
                    // at all, those header additions and the finance block are never added, and
                    // the entries array is sent empty.
                    while (reader.Read())
                    {
                        rowIndex++;
                        var entry = new JObject();
                        if (rowIndex == 1)
                        {
                            var firstHeadRef = new JObject();
                            value = Convert.ToString(reader[StringDecoder.Decode(-958320926 ^ -958316048)]);
                            firstHeadRef.Add(StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144081081), value);
                            model.Add(StringDecoder.Decode(1879443545 ^ 1879474149), firstHeadRef);
                            var secondHeadRef = new JObject();
                            value = Convert.ToString(reader[StringDecoder.Decode(-1529850518 >> 1 ^ -764918779)]);
                            secondHeadRef.Add(StringDecoder.Decode(1164646136 << 4 ^ 1454467980), value);
                            model.Add(StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632113355), secondHeadRef);
                            value = Convert.ToString(reader[StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138934998)]);
                            var currencyRef = new JObject();
                            currencyRef.Add(StringDecoder.Decode(-908130927 ^ -908131939), value);
                            financeInfo.Add(StringDecoder.Decode(463176879 ^ 463147701), currencyRef);
                            financeInfo.Add(StringDecoder.Decode(1824279551 ^ 1824293143), orgRef);
                            financeInfo.Add(StringDecoder.Decode(-1576200930 >> 6 ^ -24599874), true);
                            // ErpGateway.FindBillNumber is looked up from the organisation number,
                            // and the result goes into the finance block as a number reference.
                            value = ErpGateway.FindBillNumber(orgNumber);
                            var billNumberRef = new JObject();
                            billNumberRef.Add(StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668930126), value);
                            financeInfo.Add(StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591922895), billNumberRef);
                            value = Convert.ToString(reader[StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734117448)]);
                            var thirdHeadRef = new JObject();
                            thirdHeadRef.Add(StringDecoder.Decode(308656770 ^ 308657806), value);
                            financeInfo.Add(StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1733912784), thirdHeadRef);
                            var fixedHeadRef = new JObject();
                            fixedHeadRef.Add(StringDecoder.Decode(1604961519 ^ 1604930147),
                                             StringDecoder.Decode(1251109136 >> 6 ^ 19580682));
                            financeInfo.Add(StringDecoder.Decode(-1066751833 ^ -1066785237), fixedHeadRef);
                            var headAmount = Convert.ToDouble(reader[StringDecoder.Decode(1879443545 ^ 1879484267)]);
                            financeInfo.Add(StringDecoder.Decode(unchecked(-(247494372)) ^ -247527462), headAmount);
                            var headFlag = true;
                            financeInfo.Add(StringDecoder.Decode(-1223389719 ^ -1223419165), headFlag);
                            model.Add(StringDecoder.Decode(-217439239 ^ -217445139), financeInfo);
                            // This is a generic pass-through for header fields. A column whose
                            // first two characters equal one fixed prefix is copied as a plain
                            // string under the rest of its name. A column matching the other
                            // prefix is wrapped in an object under a fixed key. Example: a
                            // seven-character matching name becomes a five-character key. Names
                            // shorter than two characters make Substring throw, and a key already
                            // present on the model makes JObject.Add throw.
                            for (var i = 0; i < reader.FieldCount; i++)
                            {
                                var fieldName = reader.GetName(i);
                                if (fieldName.Substring(0, 2) == StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100541159))
                                {
                                    model.Add(fieldName.Substring(2, fieldName.Length - 2), Convert.ToString(reader[fieldName]));
                                }

                                if (fieldName.Substring(0, 2) == StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735727484))
                                {
                                    var fieldRef = new JObject();
                                    var fieldKey = StringDecoder.Decode(1651179206 ^ 1651178186);
                                    var fieldValue = Convert.ToString(reader[fieldName]);
                                    fieldRef[fieldKey] = fieldValue;
                                    model.Add(fieldName.Substring(2, fieldName.Length - 2), fieldRef);
                                }
                            }
                        }

                        // Each entry starts with a fixed row type and a material reference taken
                        // from the row's column.
                        var rowType = StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734154784);
                        entry.Add(StringDecoder.Decode(-516919413 ^ -516888193), rowType);
                        value = Convert.ToString(reader[StringDecoder.Decode(-12474357 ^ -12484349)]);
                        var materialRef = new JObject();
                        materialRef.Add(StringDecoder.Decode(~-1186437358 ^ 1186438369), value);
                        entry.Add(StringDecoder.Decode(1651179206 ^ 1651148464), materialRef);
                        ErpGateway.TryLoadBill2(StringDecoder.Decode(-1804364295 ^ -1804368935), Convert.ToString(reader[StringDecoder.Decode(-570659787 ^ -570669763)]), Convert.ToString(reader[StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623892404)]), IntSettings2.PollIntervalMs);
                        // The region and endpoint references come from StringSettings, so every
                        // entry of every bill carries the same two values.
                        value = StringSettings.RegionCode;
                        var regionRef = new JObject();
                        regionRef.Add(StringDecoder.Decode(-122797193 ^ -122796165), value);
                        entry.Add(StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511282364), regionRef);
                        value = StringSettings.EndpointUrl;
                        var endpointRef = new JObject();
                        endpointRef.Add(StringDecoder.Decode(1787225619 ^ 1787224607), value);
                        entry.Add(StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718639242), endpointRef);
                        var quantity = Convert.ToDouble(reader[StringDecoder.Decode(~-2086189176 ^ 2086196941)]);
                        var baseQuantity = Convert.ToDouble(reader[StringDecoder.Decode(1164412270 ^ 1164381222)]);
                        entry.Add(StringDecoder.Decode(-1576200930 >> 6 ^ -24603658), quantity);
                        // The first price column is divided by one plus the rate column over 100.
                        // Example: a price of 113 with a rate of 13 gives 113 / 1.13 = 100.
                        // Because these are doubles, a rate of -100 gives infinity or NaN instead
                        // of throwing.
                        var priceExcludingTax = Convert.ToDouble(reader[StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626350807)]) / (1.0 + Convert.ToDouble(reader[StringDecoder.Decode(1604961519 ^ 1604971947)]) / 100.0);
                        entry.Add(StringDecoder.Decode(1269474787 ^ 1269488973), priceExcludingTax);
                        var price = Convert.ToDouble(reader[StringDecoder.Decode(-758617702 ^ -758593888)]);
                        entry.Add(StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695248366), price);
                        // The boolean added here is true only when the second price column is
                        // exactly 0.0. Any non-zero price, however small, sends false.
                        if (price == 0.0)
                        {
                            entry.Add(StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007094238), true);
                        }
                        else
                        {
                            entry.Add(StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591952521), false);
                        }

                        // Convert.ToInt16 throws OverflowException for a sequence value outside
                        // -32768 to 32767.
                        var rowSeq = Convert.ToInt16(reader[StringDecoder.Decode(629784192 >> 5 ^ 19686576)]);
                        entry.Add(StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138933716), rowSeq);
                        var unitRef = new JObject();
                        unitRef.Add(StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100556465), Convert.ToString(reader[StringDecoder.Decode(446273902 ^ 446399028)]));
                        entry.Add(StringDecoder.Decode(-140707255 ^ -140749683), unitRef);
                        var rowFlagText = StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623808982);
                        entry.Add(StringDecoder.Decode(-570659787 ^ -570646379), rowFlagText);
                        entry.Add(StringDecoder.Decode(-1549443950 ^ -1549430294), orgRef);
                        value = Convert.ToString(reader[StringDecoder.Decode(unchecked(-(247494372)) ^ -247483318)]);
                        var stockRef = new JObject();
                        stockRef.Add(StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511307808), value);
                        entry.Add(StringDecoder.Decode(1513663460 ^ 1513673452), stockRef);
                        value = StringDecoder.Decode(-459297281 ^ -459304255);
                        var fixedRowRef = new JObject();
                        fixedRowRef.Add(StringDecoder.Decode(-1804364295 ^ -1804365323), value);
                        entry.Add(StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623788668), fixedRowRef);
                        // The lot reference is added only for a non-empty value. Convert.ToString
                        // turns DBNull into "", so an empty or null column leaves the key out.
                        value = Convert.ToString(reader[StringDecoder.Decode(unchecked(-(643147530)) ^ -643156448)]);
                        if (!(value == ""))
                        {
                            var lotRef = new JObject();
                            lotRef.Add(StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668930126), value);
                            entry.Add(StringDecoder.Decode(1321775076 ^ 1321784960), lotRef);
                        }

                        // This pair of keys is added only when the first column is non-empty. The
                        // second column is then copied as it is, even if it is empty.
                        value = Convert.ToString(reader[StringDecoder.Decode(1295153676 ^ 1295127806)]);
                        if (!(value == ""))
                        {
                            entry.Add(StringDecoder.Decode(1164646136 << 4 ^ 1454446418), value);
                            entry.Add(StringDecoder.Decode(-1578886959 ^ -1578868673), Convert.ToString(reader[StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632100447)]));
                        }

                        // Every entry repeats the header date.
                        entry.Add(StringDecoder.Decode(586015962 ^ 585952744), date);
                        var rowNote = Convert.ToString(reader[StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144076685)]);
                        entry.Add(StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149391221), rowNote);
                        value = StringSettings.ProfileName;
                        var profileRef = new JObject();
                        profileRef.Add(StringDecoder.Decode(2141654226 << 4 ^ -93271764), value);
                        entry.Add(StringDecoder.Decode(-1375058067 ^ -1375019029), profileRef);
                        // Both quantity keys below take baseQuantity, not quantity. quantity is
                        // sent only under its own key above.
                        var rowAmount = Convert.ToDouble(reader[StringDecoder.Decode(1897733698 << 4 ^ 298945178)]);
                        var stockQuantity = baseQuantity;
                        var priceQuantity = baseQuantity;
                        entry.Add(StringDecoder.Decode(2141654226 << 4 ^ -93219874), rowAmount);
                        entry.Add(StringDecoder.Decode(1411227564 ^ 1411170484), stockQuantity);
                        entry.Add(StringDecoder.Decode(1824279551 ^ 1824349573), priceQuantity);
                        var rowFlag1 = false;
                        entry.Add(StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895222674), rowFlag1);
                        var rowValue = Convert.ToDouble(reader[StringDecoder.Decode(-459297281 ^ -459291835)]);
                        entry.Add(StringDecoder.Decode(-570659787 ^ -570608805), rowValue);
                        var rowFlag2 = false;
                        entry.Add(StringDecoder.Decode(308656770 ^ 308347760), rowFlag2);
                        var rowFlag3 = false;
                        entry.Add(StringDecoder.Decode(1612404971 ^ 1612318567), rowFlag3);
                        // The link block mirrors the approval phase. The source type decides which
                        // lookup fills SessionState, and link data is added only when StartTicks
                        // is non-zero after that lookup. A source type that matches none of the
                        // three values adds no link data.
                        var sourceType = reader[StringDecoder.Decode(463176879 ^ 463208169)].ToString();
                        if (sourceType == StringDecoder.Decode(-982309192 ^ -982273482))
                        {
                            // Here the bool result of TryLoadQuantities is not tested. Only
                            // SessionState.StartTicks decides whether link data follows.
                            ErpGateway.TryLoadQuantities(reader[StringDecoder.Decode(-1076029917 ^ -1076007845)].ToString(), Convert.ToInt64(reader[StringDecoder.Decode(1612404971 ^ 1612391023)]), reader[StringDecoder.Decode(1879443545 ^ 1879449937)].ToString());
                            if (SessionState.StartTicks != 0L)
                            {
                                entry.Add(StringDecoder.Decode(1050486580 ^ 1050500516), StringDecoder.Decode(-1833269755 ^ -1833299317));
                                entry.Add(StringDecoder.Decode(149741408 ^ 149726672), reader[StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626364309)].ToString());
                                entry.Add(StringDecoder.Decode(-(1591876197) ^ -1591903039), reader[StringDecoder.Decode(-(-1232592190) ^ 1232578374)].ToString());
                                entry.Add(StringDecoder.Decode(-459297281 ^ -459328367), SessionState.EndTicks);
                                var linkRows = new JArray();
                                var linkRow = new JObject();
                                // LoadDiscountRate must run before SessionState.DiscountRate is
                                // read on the next line. It overwrites the rate, or sets 0.0 when
                                // its query returns anything other than one row.
                                this.LoadDiscountRate(SessionState.StartTicks, SessionState.EndTicks);
                                entry.Add(StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632137411), SessionState.DiscountRate);
                                linkRow.Add(StringDecoder.Decode(1164646136 << 4 ^ 1454445896), StringDecoder.Decode(-908130927 ^ -908345469));
                                linkRow.Add(StringDecoder.Decode(-1482642865 ^ -1482632847), StringDecoder.Decode(2141654226 << 4 ^ -93300766));
                                linkRow.Add(StringDecoder.Decode(-570659787 ^ -570681453), SessionState.StartTicks);
                                linkRow.Add(StringDecoder.Decode(-1529850518 >> 1 ^ -764915359), SessionState.EndTicks);
                                linkRow.Add(StringDecoder.Decode(-1223389719 ^ -1223363053), SessionState.DiscountRate);
                                linkRow.Add(StringDecoder.Decode(-217439239 ^ -217423921), baseQuantity);
                                linkRows.Add(linkRow);
                                entry.Add(StringDecoder.Decode(-140707255 ^ -140736987), linkRows);
                            }
                        }
                        else if (sourceType == StringDecoder.Decode(1277692173 << 3 ^ 1631665658))
                        {
                            // LoadSourceOrder refreshes StartTicks, EndTicks, ContactPhone and
                            // ElapsedTicks for this row. LoadTaxRate then turns the first two into
                            // SessionState.TaxRate for the link row.
                            this.LoadSourceOrder(reader[StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551375475)].ToString(), Convert.ToInt64(reader[StringDecoder.Decode(1164646136 << 4 ^ 1454445828)]), reader[StringDecoder.Decode(672908641 ^ 672918633)].ToString());
                            if (SessionState.StartTicks != 0L)
                            {
                                entry.Add(StringDecoder.Decode(1557292096 ^ 1557274320), StringDecoder.Decode(-74199989 ^ -74270247));
                                entry.Add(StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136595887), reader[StringDecoder.Decode(-9192908 >> 6 ^ -150384)].ToString());
                                entry.Add(StringDecoder.Decode(-74199989 ^ -74230511), SessionState.ContactPhone);
                                entry.Add(StringDecoder.Decode(586015962 ^ 585989556), SessionState.ElapsedTicks);
                                var linkRows = new JArray();
                                var linkRow = new JObject();
                                // The tax rate lookup has to come before the link row is filled,
                                // because that row reads SessionState.TaxRate.
                                this.LoadTaxRate(SessionState.StartTicks, SessionState.EndTicks);
                                linkRow.Add(StringDecoder.Decode(-570659787 ^ -570681603),
                                            StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36681134));
                                linkRow.Add(StringDecoder.Decode(1321775076 ^ 1321784538),
                                            StringDecoder.Decode(1787225619 ^ 1787261117));
                                linkRow.Add(StringDecoder.Decode(-516919413 ^ -516942803),
                                            SessionState.StartTicks);
                                linkRow.Add(StringDecoder.Decode(-1967494588 ^ -1967517296),
                                            SessionState.EndTicks);
                                linkRow.Add(StringDecoder.Decode(1164412270 ^ 1164443284),
                                            SessionState.TaxRate);
                                linkRow.Add(StringDecoder.Decode(-976626665 ^ -976642015), baseQuantity);
                                linkRows.Add(linkRow);
                                entry.Add(StringDecoder.Decode(unchecked(629256133 + -1749863140)
                                                                ^ -1120626547),     linkRows);
                            }
                        }
                        else if (sourceType == StringDecoder.Decode(586015962 ^ 585920988))
                        {
                            // This branch works like the order branch but goes through
                            // LoadSourceBill and LoadDiscountRate, and the rate goes only into the
                            // link row, not onto the entry.
                            this.LoadSourceBill(reader[StringDecoder.Decode(1889502137 ^ 1889532353)].ToString(),
                                                Convert.ToInt64(reader[StringDecoder.Decode(300211582 >> 5 ^ 9395311)]),
                                                reader[StringDecoder.Decode(1164412270 ^ 1164422246)].ToString());
                            if (SessionState.StartTicks != 0L)
                            {
                                entry.Add(StringDecoder.Decode(-549623992 << 4 ^ -204075504), StringDecoder.Decode(~-1307809919 ^ 1307708792));
                                entry.Add(StringDecoder.Decode(unchecked(-(224897777)) ^ -224907329), reader[StringDecoder.Decode(-1743631504 + -263379106 ^ -2007037770)].ToString());
                                entry.Add(StringDecoder.Decode(672908641 ^ 672881723), SessionState.ContactPhone);
                                entry.Add(StringDecoder.Decode(149741408 ^ 149702158), SessionState.ElapsedTicks);
                                var linkRows = new JArray();
                                var linkRow = new JObject();
                                this.LoadDiscountRate(SessionState.StartTicks, SessionState.EndTicks);
                                linkRow.Add(StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138887746), StringDecoder.Decode(672908641 ^ 673152793));
                                linkRow.Add(StringDecoder.Decode(~-2086189176 ^ 2086191945), StringDecoder.Decode(~-1307809919 ^ 1308041926));
                                linkRow.Add(StringDecoder.Decode(1456900792 ^ 1456927006), SessionState.StartTicks);
                                linkRow.Add(StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638955767), SessionState.EndTicks);
                                linkRow.Add(StringDecoder.Decode(-810081490 ^ -810067756), SessionState.DiscountRate);
                                linkRow.Add(StringDecoder.Decode(672908641 ^ 672905559), baseQuantity);
                                linkRows.Add(linkRow);
                                entry.Add(StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36402056), linkRows);
                            }
                        }

                        // The same prefix pass-through as the header is applied to every row's own
                        // entry. The same rule holds: names shorter than two characters throw, and
                        // so does a key that already exists on the entry.
                        var fieldIndex = 0;
                        while (fieldIndex < reader.FieldCount)
                        {
                            var entryFieldName = reader.GetName(fieldIndex);
                            if (entryFieldName.Substring(0, 2) == StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218745008))
                            {
                                entry.Add(entryFieldName.Substring(2, entryFieldName.Length - 2), Convert.ToString(reader[entryFieldName]));
                            }

                            if (entryFieldName.Substring(0, 2) == StringDecoder.Decode(425400566 ^ 425420276))
                            {
                                var entryFieldRef = new JObject();
                                var entryFieldKey = StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718681830);
                                var entryFieldValue = Convert.ToString(reader[entryFieldName]);
                                entryFieldRef[entryFieldKey] = entryFieldValue;
                                entry.Add(entryFieldName.Substring(2, entryFieldName.Length - 2), entryFieldRef);
                            }

                            fieldIndex++;
                        }

                        entries.Add(entry);
                    }

                    model.Add(StringDecoder.Decode(936446317 << 2 ^ -549182942), entries);
                    saveData.Add(StringDecoder.Decode(437428798 ^ 437429654), model);
                    // The JSON is serialised compactly, and then one fixed substring is replaced
                    // throughout the text before sending. The replacement therefore also changes
                    // any field value that contains that substring.
                    var saveJson = saveData.ToString(Formatting.None);
                    saveJson = saveJson.Replace(StringDecoder.Decode(951930285 ^ 951922855),
                                                StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222195534));
                    // The save response is read along a nested path. A missing node raises
                    // NullReferenceException instead of producing a false result.
                    var saveResponse = client.Save(formId, saveJson);
                    var saveResult = JObject.Parse(saveResponse);
                    var isSuccess = saveResult[StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638926029)][StringDecoder.Decode(539804118 ^ 539805224)].Value<bool>(StringDecoder.Decode(~-1508531829 ^ 1508529770));
                    bool result;
                    if (isSuccess)
                    {
                        // On success, the record id and the number of the first success entity are
                        // kept. An empty entity array makes the index throw.
                        var savedId = saveResult[StringDecoder.Decode(-1833269755 ^ -1833270805)].Value<int>(StringDecoder.Decode(1560397665 ^ 1560397115));
                        var successEntities = JArray.Parse(saveResult[StringDecoder.Decode(-853083340 ^ -853082918)][StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626387537)].ToString());
                        var savedNumber = successEntities[0][StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120627763)]
                                          .ToString();
                        // A rejected submit or audit puts the bill number in the abort box and
                        // returns false, as a failed save does.
                        var submitResult = JObject.Parse(client.Submit(formId,
                                      StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718684846) +
                                      savedNumber +
                                      StringDecoder.Decode(-15295715 ^ -15297633)));
                        var isDone = submitResult[StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638926029)][StringDecoder.Decode(539804118 ^ 539805224)].Value<bool>(StringDecoder.Decode(~-1508531829 ^ 1508529770));
                        if (isDone)
                        {
                            // Audit runs only after a successful submit, and from then on isDone
                            // holds the audit verdict.
                            var auditResult = JObject.Parse(client.Audit(formId,
                                         StringDecoder.Decode(1513663460 ^ 1513661344) + savedNumber +
                                         StringDecoder.Decode(-1944616155 ^ -1944609543)));
                            isDone = auditResult[StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638926029)][StringDecoder.Decode(539804118 ^ 539805224)].Value<bool>(StringDecoder.Decode(~-1508531829 ^ 1508529770));
                        }
                        if (!isDone)
                        {
                            var abortBox = this.OwnerForm.TxtAbort;
                            abortBox.Text = abortBox.Text + billNo +
                                            StringDecoder.Decode(245029868 ^ 245029346);
                            this.OwnerForm.MainTabControl.SelectedIndex = 2;
                            return false;
                        }
                        // The success log line joins the id and the bill number that the server
                        // returned.
                        var resultLogBox = this.OwnerForm.txtlog;
                        object[] logItems =
                        {
                            resultLogBox.Text,
                            StringDecoder.Decode(564799343 ^ 564800625),
                            savedId,
                            StringDecoder.Decode(-1944616155 ^ -1944614891),
                            savedNumber,
                            StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36376038)
                        };
                        resultLogBox.Text = string.Concat(logItems);
                        // When SessionState.IsPosted is set, the log scrolls to its end and tab 1
                        // is shown. Otherwise the log still grows but the view does not move.
                        if (SessionState.IsPosted)
                        {
                            this.OwnerForm.txtlog.Focus();
                            this.OwnerForm.txtlog.Select(this.OwnerForm.txtlog.TextLength, 0);
                            this.OwnerForm.txtlog.ScrollToCaret();
                            this.OwnerForm.MainTabControl.SelectedIndex = 1;
                        }

                        result = true;
                    }
                    else
                    {
                        // On a failed save, the bill number goes to TxtAbort and the first error
                        // message from the response goes to Txterr. Only errors[0] is shown even
                        // when several errors come back, and an empty error array throws.
                        var txtAbort = this.OwnerForm.TxtAbort;
                        txtAbort.Text = txtAbort.Text + billNo +
                                        StringDecoder.Decode(245029868 ^ 245029346);
                        var errors =
                            JArray.Parse(saveResult[StringDecoder.Decode(1050486580 ^ 1050484954)][StringDecoder.Decode(446273902 ^ 446275216)][StringDecoder.Decode(-1576200930 >> 6 ^ -24625584)]
                                         .ToString());
                        var errorMessage =
                            errors[0][StringDecoder.Decode(-1461891257 ^ -1461893805)].ToString();
                        this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text +
                                                     StringDecoder.Decode(-983556502 ^ -1990073587 ^
                                                                          1275190711) + errorMessage +
                                                     StringDecoder.Decode(-982309192 ^ -982309706);
                        this.OwnerForm.MainTabControl.SelectedIndex = 2;
                        result = false;
                    }

                    return result;
                }

                // This point is reached only when the login state is not 1. Nothing is written to
                // the error box.
                return false;
            }
        }

        /// <summary>
        /// LoadSourceBill looks up one source record by number, id and code, and leaves four values
        /// in SessionState for the caller. Exactly one matching row sets StartTicks, EndTicks,
        /// ContactPhone and ElapsedTicks from columns 0 to 3, so the field list must keep that
        /// order. Zero or several rows reset all four to 0 or an empty string. When login fails,
        /// nothing changes and the previous call's values remain.
        /// </summary>
        private void LoadSourceBill(string sourceNumber, long sourceId, string sourceCode)
        {
            // Each call creates a fresh client and a fresh login. ImportData calls this once per
            // matching checked row and SaveBill once per matching line, so each call costs its own
            // login round trip.
            var client = new K3CloudApiClient(SessionState.ServerAddress);
            var loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            var loginState = JObject.Parse(loginResult).Value<int>(StringDecoder.Decode(425400566 ^ 425401056));
            if (loginState == 1)
            {
                var formId = StringDecoder.Decode(1513663460 ^ 1513701090);
                var fieldKeys = StringDecoder.Decode(~-2086189176 ^ 2086404765);
                // The filter text splices the three arguments between fixed fragments. sourceId is
                // written with a plain long-to-string conversion.
                var filter = StringDecoder.Decode(-1014904730 ^ -1014909516) + sourceNumber + StringDecoder.Decode(-553220053 ^ -553191887) + sourceId + StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623791694) + sourceCode + StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735732078);
                // The query object holds the form id, the field list, the filter, an empty string
                // and three zero numbers, serialised compactly for ExecuteBillQuery.
                var query = new JObject();
                query.Add(StringDecoder.Decode(245029868 ^ 245015976), formId);
                query.Add(StringDecoder.Decode(~-1508531829 ^ 1508515872), fieldKeys);
                query.Add(StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005624330), filter);
                query.Add(StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548856323), "");
                query.Add(StringDecoder.Decode(-1384095688 ^ -1384112488), 0);
                query.Add(StringDecoder.Decode(-1401177042 ^ -1401175404), 0);
                query.Add(StringDecoder.Decode(-1025690180 ^ -1025684622), 0);
                var queryJson = query.ToString(Formatting.None);
                var rows = client.ExecuteBillQuery(queryJson);
                // Example: one returned row holding 5, 9, a phone text and 12 sets StartTicks to
                // 5, EndTicks to 9, ContactPhone to that text and ElapsedTicks to 12.
                // Convert.ToInt64 throws if a numeric column comes back as text that is not a
                // number.
                if (rows.Count == 1)
                {
                    var row = rows[0];
                    SessionState.StartTicks = Convert.ToInt64(row[0]);
                    SessionState.EndTicks = Convert.ToInt64(row[1]);
                    SessionState.ContactPhone = Convert.ToString(row[2]);
                    SessionState.ElapsedTicks = Convert.ToInt64(row[3]);
                }
                else
                {
                    SessionState.StartTicks = 0L;
                    SessionState.EndTicks = 0L;
                    SessionState.ContactPhone = "";
                    SessionState.ElapsedTicks = 0L;
                }
            }
        }

        /// <summary>
        /// LoadSourceOrder does the same lookup as LoadSourceBill against its own form, field list
        /// and filter. It writes the same four SessionState fields under the same one-row rule, so
        /// either method can feed the link blocks that read them.
        /// </summary>
        private void LoadSourceOrder(string sourceNumber, long sourceId, string sourceCode)
        {
            var client = new K3CloudApiClient(SessionState.ServerAddress);
            var loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            var loginState = JObject.Parse(loginResult).Value<int>(StringDecoder.Decode(-958320926 ^ -958321420));
            if (loginState == 1)
            {
                var formId = StringDecoder.Decode(-1967494588 ^ -1967448106);
                var fieldKeys = StringDecoder.Decode(1889502137 ^ 1889467385);
                var filter = StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100542319) + sourceNumber + StringDecoder.Decode(271989741 << 2 ^ 1087934894) + sourceId + StringDecoder.Decode(-1529850518 >> 1 ^ -764876281) + sourceCode + StringDecoder.Decode(-1461891257 ^ -1461910221);
                var query = new JObject();
                query.Add(StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100541689), formId);
                query.Add(StringDecoder.Decode(1560397665 ^ 1560394037), fieldKeys);
                query.Add(StringDecoder.Decode(1560397665 ^ 1560393995), filter);
                query.Add(StringDecoder.Decode(300211582 >> 5 ^ 9394285), "");
                query.Add(StringDecoder.Decode(1321775076 ^ 1321783620), 0);
                query.Add(StringDecoder.Decode(1456900792 ^ 1456927746), 0);
                query.Add(StringDecoder.Decode(-1482642865 ^ -1482632063), 0);
                var queryJson = query.ToString(Formatting.None);
                var rows = client.ExecuteBillQuery(queryJson);
                // Only exactly one row counts as found. Zero rows or several rows both reset the
                // fields, so StartTicks of 0 signals "not found" to both callers.
                if (rows.Count == 1)
                {
                    var row = rows[0];
                    SessionState.StartTicks = Convert.ToInt64(row[0]);
                    SessionState.EndTicks = Convert.ToInt64(row[1]);
                    SessionState.ContactPhone = Convert.ToString(row[2]);
                    SessionState.ElapsedTicks = Convert.ToInt64(row[3]);
                }
                else
                {
                    SessionState.StartTicks = 0L;
                    SessionState.EndTicks = 0L;
                    SessionState.ContactPhone = "";
                    SessionState.ElapsedTicks = 0L;
                }
            }
        }

        /// <summary>
        /// LoadTaxRate looks up one rate for a head id and entry id pair and stores it in
        /// SessionState.TaxRate. The two ids are joined into the filter with a fixed fragment
        /// between them and nothing after the entry id. A failed login leaves the previous rate in
        /// place.
        /// </summary>
        private void LoadTaxRate(long headId, long entryId)
        {
            var client = new K3CloudApiClient(SessionState.ServerAddress);
            var loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            var loginState = JObject.Parse(loginResult).Value<int>(StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218767964));
            if (loginState == 1)
            {
                var formId = StringDecoder.Decode(1251109136 >> 6 ^ 19610678);
                var fieldKeys = StringDecoder.Decode(1513663460 ^ 1513885862);
                var filter = StringDecoder.Decode(1264330365 ^ 1264368513) + headId + StringDecoder.Decode(751647727 ^ 751577685) + entryId;
                var query = new JObject();
                query.Add(StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005624356), formId);
                query.Add(StringDecoder.Decode(672908641 ^ 672906037), fieldKeys);
                query.Add(StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551376481), filter);
                query.Add(StringDecoder.Decode(1508635977 ^ 1508608975), "");
                query.Add(StringDecoder.Decode(unchecked(-(-222785620)) ^ 222760692), 0);
                query.Add(StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218744560), 0);
                query.Add(StringDecoder.Decode(1411227564 ^ 1411244386), 0);
                var queryJson = query.ToString(Formatting.None);
                var rows = client.ExecuteBillQuery(queryJson);
                // Example: a single row whose first value is 13 stores 13.0. With zero rows or two
                // rows the rate becomes 0.0, which looks the same as a real zero rate.
                if (rows.Count == 1)
                {
                    var row = rows[0];
                    SessionState.TaxRate = Convert.ToDouble(row[0]);
                }
                else
                {
                    SessionState.TaxRate = 0.0;
                }
            }
        }

        /// <summary>
        /// LoadDiscountRate uses the same lookup pattern as LoadTaxRate, but with its own form,
        /// fields and filter fragments, and its result lands in SessionState.DiscountRate. It must
        /// run before anything reads that field, because a failed login leaves the previous row's
        /// rate in place.
        /// </summary>
        private void LoadDiscountRate(long headId, long entryId)
        {
            var client = new K3CloudApiClient(SessionState.ServerAddress);
            var loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            var loginState = JObject.Parse(loginResult).Value<int>(StringDecoder.Decode(unchecked(-(224897777)) ^ -224897255));
            if (loginState == 1)
            {
                var formId = StringDecoder.Decode(-810081490 ^ -810043488);
                var fieldKeys = StringDecoder.Decode(1513663460 ^ 1513885812);
                var filter = StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895239458) + headId + StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695235272) + entryId;
                var query = new JObject();
                query.Add(StringDecoder.Decode(unchecked(-(-551428635)) ^ 551443551), formId);
                query.Add(StringDecoder.Decode(-516919413 ^ -516943393), fieldKeys);
                query.Add(StringDecoder.Decode(990159936 >> 6 ^ 15494395), filter);
                query.Add(StringDecoder.Decode(1295153676 ^ 1295123594), "");
                query.Add(StringDecoder.Decode(1277692173 << 3 ^ 1631598280), 0);
                query.Add(StringDecoder.Decode(1557292096 ^ 1557273338), 0);
                query.Add(StringDecoder.Decode(672908641 ^ 672906159), 0);
                var queryJson = query.ToString(Formatting.None);
                var rows = client.ExecuteBillQuery(queryJson);
                // Only one returned row sets the rate from column 0. Any other count stores 0.0,
                // so no discount and "not found" look the same to the entries that read it.
                if (rows.Count == 1)
                {
                    var row = rows[0];
                    SessionState.DiscountRate = Convert.ToDouble(row[0]);
                }
                else
                {
                    SessionState.DiscountRate = 0.0;
                }
            }
        }
    }
}
