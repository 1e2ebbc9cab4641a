/*
 * Reads bill rows from a local database over OLE DB and posts them to a remote ERP service through
 * K3CloudApiClient, reporting progress on the owning form. RunSync runs on the UI thread in a
 * fixed order: a row-count gate, a column check, optional lookup phases when
 * SessionState.IsApproved is set, then one SaveBill call per bill row. A failed check or lookup
 * clears one success flag and stops the run before saving, while failed saves are only reported.
 * SaveBill builds a JSON save request from one bill's rows, then submits and audits the record.
 * The two TryLoad methods copy a remote query's first row into SessionState.
 */
using Kingdee.BOS.WebApi.Client;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using K3Cloud数据接口;
using ApiModel;
using App.IntSettings;
using App.Records;
using K3Cloud.Integration;
using Resources;

namespace K3CloudSync5 {
    /// <summary>
    /// Holds no state of its own beyond OwnerForm. Connection strings, login values and lookup
    /// results all pass through SessionState and the settings classes, so separate instances share
    /// everything except the form they write to.
    /// </summary>
    internal sealed class K3CloudBillSync2 {
        /// <summary>
        /// Every UI update in RunSync and SaveBill goes to this form. It must be assigned before
        /// RunSync gets past its row-count gate, because the first statements after the gate
        /// dereference it. TryLoadBillHeader and TryLoadMaterialEntry do not touch it.
        /// </summary>
        public MainForm OwnerForm;

        /// <summary>
        /// Runs one full sync pass and returns nothing; its results appear only on the form. The
        /// column check must pass before any lookup or save runs, and every lookup phase must pass
        /// before the saving loop starts. Exceptions from OLE DB, conversions or the API client are
        /// not caught here. The finally block around the current connection disposes it, and the
        /// exception then leaves the method.
        /// </summary>
        public void RunSync() {
            // Row count of the current phase's query, taken by loading the result once into a
            // DataTable. It sets the progress bar maximum and, in the saving loop, the total shown
            // on the label.
            int num2 = 0;
            // Elapsed value from DateAndTime.DateDiff, divided by 60 before it is shown in the
            // status label.
            double number = 0.0;
            DateTime beginTime = default(DateTime);
            // Overall success flag. It is set true before the column check and cleared by each
            // missing column or failed lookup. Once cleared it stays false for the rest of the
            // run, so one failure in any check or lookup phase blocks the saving loop.
            bool flag;
            // Presence slots for expected columns, indexed by the slot numbers the first switch
            // below assigns. There are 40 slots, but slots 18, 19, 22, 26, 28 and 37 to 39 are
            // never set and have no message case, so they never cause an error.
            bool[] value = new bool[40];
            // Gate: more than ten rows with flag 21 unset stops the run at a warning box, before
            // any UI reset or query. Example: RowCount 11 with ValidFlags[21] false shows the
            // message. RowCount 10 always passes, whatever the flag.
            bool flag2 = SessionState.RowCount > 10 && !SessionState.ValidFlags[21];
            if (flag2) {
                MessageBox.Show(StringDecoder.Decode(1251109136 >> 6 ^ 19548580),
                                StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623808216), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            } else {
                // Captured before the column check, so the elapsed time reported at the end covers
                // every phase and not only the saving loop.
                beginTime = DateTime.Now;
                OwnerForm.Lb.Visible = true;
                // Both text boxes are cleared so messages from an earlier run do not mix with this
                // one. All later code only appends to them.
                OwnerForm.Txterr.Text = "";
                OwnerForm.txtlog.Text = "";
                OwnerForm.Lb.Text = StringDecoder.Decode(-1014904730 ^ -1014904758);
                OwnerForm.Txterr.Text += StringDecoder.Decode(672908641 ^ 672834791);
                OwnerForm.Txterr.Text += StringDecoder.Decode(-570659787 ^ -570659731);
                // Refresh repaints at once. The method runs on the UI thread and pumps no messages
                // until its first Application.DoEvents call, so without it the new text would not
                // show yet.
                OwnerForm.Txterr.Refresh();
                OwnerForm.txtlog.Text += StringDecoder.Decode(-976626665 ^ -976700015);
                OwnerForm.txtlog.Text += StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474758465);
                OwnerForm.txtlog.Refresh();
                flag = true;
                OwnerForm.Lb.Refresh();
                OwnerForm.Refresh();
                // SessionState.ServerVersion serves as the OLE DB connection string throughout the
                // class. SessionState.ClientVersion is spliced into each query text.
                OleDbConnection oleDbConnection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
                try {
                    oleDbConnection.Open();
                    string cmdText = StringDecoder.Decode(-1025690180 ^ -1025688624);
                    // The query is built from three fixed texts around SessionState.ClientVersion.
                    // Only the shape of its result matters in this step.
                    cmdText = cmdText + StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591027684) + SessionState.ClientVersion + StringDecoder.Decode(446273902 ^ 446273528);
                    OleDbCommand oleDbCommand = new OleDbCommand(Convert.ToString(cmdText), oleDbConnection);
                    // Only the column names of this result are examined. The rows are loaded into
                    // the table but never read.
                    OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
                    DataTable dataTable = new DataTable();
                    dataTable.Load(oleDbDataReader);
                    // Index into the result's columns for the presence scan below.
                    int num4 = 0;
                    int num5;
                    // Equivalent to num4 < Columns.Count. A result with no columns runs no
                    // iterations, so every checked slot stays false and each one gets its message
                    // in the second scan.
                    while (!(num4 > dataTable.Columns.Count - 1)) {
                        string columnName = dataTable.Columns[num4].ColumnName;
                        string key = columnName;
                        if (key != null) {
                            // The name-to-position map is static and built lazily on the first
                            // column seen, so later runs reuse the same instance.
                            if (ColumnMap.Indexes == null) {
                                // Thirty-two expected column names, each mapped to a position from
                                // 0 to 31. Lookups use the default string comparer, so a name must
                                // match exactly, including case. A column whose name is not listed
                                // here is ignored.
                                ColumnMap.Indexes = new Dictionary<string, int>(32) {
                                {
                                    StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262156008),
                                    0
                                },
                                {
                                    StringDecoder.Decode(unchecked(-(718374578)) ^ -718399506),
                                    1
                                },
                                {
                                    StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222174432),
                                    2
                                },
                                {
                                    StringDecoder.Decode(760075001 >> 2 ^ 190012854),
                                    3
                                },
                                {
                                    StringDecoder.Decode(-1804364295 ^ -1804380251),
                                    4
                                },
                                {
                                    StringDecoder.Decode(-891464673 ^ -891471195),
                                    5
                                },
                                {
                                    StringDecoder.Decode(-74199989 ^ -74226831),
                                    6
                                },
                                {
                                    StringDecoder.Decode(1340944928 ^ 1340972412),
                                    7
                                },
                                {
                                    StringDecoder.Decode(unchecked(-(247494372)) ^ -247483318),
                                    8
                                },
                                {
                                    StringDecoder.Decode(-1644715538 ^ -1644703992),
                                    9
                                },
                                {
                                    StringDecoder.Decode(300211582 >> 5 ^ 9390101),
                                    10
                                },
                                {
                                    StringDecoder.Decode(-1076029917 ^ -1076004717),
                                    11
                                },
                                {
                                    StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33205019),
                                    12
                                },
                                {
                                    StringDecoder.Decode(-1076029917 ^ -1076004725),
                                    13
                                },
                                {
                                    StringDecoder.Decode(936446317 << 2 ^ -549172382),
                                    14
                                },
                                {
                                    StringDecoder.Decode(1604961519 ^ 1604966359),
                                    15
                                },
                                {
                                    StringDecoder.Decode(-891464673 ^ -891471123),
                                    16
                                },
                                {
                                    StringDecoder.Decode(-9192908 >> 6 ^ -137320),
                                    17
                                },
                                {
                                    StringDecoder.Decode(-1482642865 ^ -1482685059),
                                    18
                                },
                                {
                                    StringDecoder.Decode(378943817 ^ 379017431),
                                    19
                                },
                                {
                                    StringDecoder.Decode(-1375058067 ^ -1375003099),
                                    20
                                },
                                {
                                    StringDecoder.Decode(271989741 << 2 ^ 1087930534),
                                    21
                                },
                                {
                                    StringDecoder.Decode(1740485071 ^ 1740433563),
                                    22
                                },
                                {
                                    StringDecoder.Decode(2131130859 << 2 ^ -65442076),
                                    23
                                },
                                {
                                    StringDecoder.Decode(1508635977 ^ 1508551721),
                                    24
                                },
                                {
                                    StringDecoder.Decode(1321775076 ^ 1321778340),
                                    25
                                },
                                {
                                    StringDecoder.Decode(1612404971 ^ 1612396073),
                                    26
                                },
                                {
                                    StringDecoder.Decode(-1804364295 ^ -1804387649),
                                    27
                                },
                                {
                                    StringDecoder.Decode(1897733698 << 4 ^ 298904972),
                                    28
                                },
                                {
                                    StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952902253),
                                    29
                                },
                                {
                                    StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232581618),
                                    30
                                },
                                {
                                    StringDecoder.Decode(-553220053 ^ -553252865),
                                    31
                                }
                            };
                            }
                            int text;
                            // An unlisted column leaves every slot untouched, so extra columns in
                            // the result do no harm.
                            if (ColumnMap.Indexes.TryGetValue(key, out text)) {
                                // Translates the map position into a presence slot, and the
                                // mapping is not one-to-one by number. Positions 3 and 4 swap
                                // slots, and from position 18 on the slots skip ahead: 18 goes to
                                // 20, 20 to 23, 23 to 27 and 31 to 36. Any change here has to be
                                // matched in the message cases of the second switch.
                                switch (text) {
                                    case 0:
                                        value[0] = true;
                                        break;
                                    case 1:
                                        value[1] = true;
                                        break;
                                    case 2:
                                        value[2] = true;
                                        break;
                                    case 3:
                                        // Position 3 marks slot 4, so a missing column here
                                        // produces the case 4 message below.
                                        value[4] = true;
                                        break;
                                    case 4:
                                        // Position 4 marks slot 3. The loop forces slot 3 true
                                        // once it ends, so this column is effectively optional.
                                        value[3] = true;
                                        break;
                                    case 5:
                                        value[5] = true;
                                        break;
                                    case 6:
                                        value[6] = true;
                                        break;
                                    case 7:
                                        value[7] = true;
                                        break;
                                    case 8:
                                        value[8] = true;
                                        break;
                                    case 9:
                                        value[9] = true;
                                        break;
                                    case 10:
                                        value[10] = true;
                                        break;
                                    case 11:
                                        value[11] = true;
                                        break;
                                    case 12:
                                        value[12] = true;
                                        break;
                                    case 13:
                                        value[13] = true;
                                        break;
                                    case 14:
                                        value[14] = true;
                                        break;
                                    case 15:
                                        value[15] = true;
                                        break;
                                    case 16:
                                        value[16] = true;
                                        break;
                                    case 17:
                                        value[17] = true;
                                        break;
                                    case 18:
                                        // Slots 18 and 19 are skipped from here on, and position
                                        // 18 lands in slot 20.
                                        value[20] = true;
                                        break;
                                    case 19:
                                        value[21] = true;
                                        break;
                                    case 20:
                                        value[23] = true;
                                        break;
                                    case 21:
                                        value[24] = true;
                                        break;
                                    case 22:
                                        value[25] = true;
                                        break;
                                    case 23:
                                        value[27] = true;
                                        break;
                                    case 24:
                                        value[29] = true;
                                        break;
                                    case 25:
                                        value[30] = true;
                                        break;
                                    case 26:
                                        value[31] = true;
                                        break;
                                    case 27:
                                        value[32] = true;
                                        break;
                                    case 28:
                                        value[33] = true;
                                        break;
                                    case 29:
                                        value[34] = true;
                                        break;
                                    case 30:
                                        value[35] = true;
                                        break;
                                    case 31:
                                        value[36] = true;
                                        break;
                                }
                            }
                        }
                        num4++;
                    }
                    // Forcing slot 3 true means the case 3 message below can never be appended,
                    // and a missing column at map position 4 never clears flag.
                    value[3] = true;
                    num5 = 0;
                    // Checks every slot from 0 to 39. A false slot with a case appends its message
                    // and clears flag, and a false slot without a case passes silently. All
                    // missing columns are reported in one pass rather than stopping at the first.
                    // Example: if the column at map position 3 is absent, slot 4 stays false and
                    // case 4 appends its text.
                    while (!(num5 > value.Length - 1)) {
                        if (!value[num5]) {
                            switch (num5) {
                                case 0:
                                    // Each case appends one fixed message to Txterr, so the
                                    // messages pile up in slot order.
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + StringDecoder.Decode(1411227564 ^ 1411248306);
                                    flag = false;
                                    break;
                                case 1:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + StringDecoder.Decode(760075001 >> 2 ^ 189996024);
                                    flag = false;
                                    break;
                                case 2:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262131398);
                                    flag = false;
                                    break;
                                case 3:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + StringDecoder.Decode(1879443545 ^ 1879493259);
                                    flag = false;
                                    break;
                                case 4:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text +
                                        StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007016614);
                                    flag = false;
                                    break;
                                case 5:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text +
                                        StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718709034);
                                    flag = false;
                                    break;
                                case 6:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text +
                                        StringDecoder.Decode(990159936 >> 6 ^ 15508089);
                                    flag = false;
                                    break;
                                case 7:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text +
                                        StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232563284);
                                    flag = false;
                                    break;
                                case 8:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text +
                                        StringDecoder.Decode(-459297281 ^ -459304815);
                                    flag = false;
                                    break;
                                case 9:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + StringDecoder.Decode(-1770644296 ^ -1770623948);
                                    flag = false;
                                    break;
                                case 10:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text +
                                        StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264247245);
                                    flag = false;
                                    break;
                                case 11:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text +
                                        StringDecoder.Decode(-810081490 ^ -810070856);
                                    flag = false;
                                    break;
                                case 12:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text +
                                        StringDecoder.Decode(-140707255 ^ -140718023);
                                    flag = false;
                                    break;
                                case 13:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + StringDecoder.Decode(378943817 ^ 378951207);
                                    flag = false;
                                    break;
                                case 14:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text +
                                        StringDecoder.Decode(-1804364295 ^ -1804343867);
                                    flag = false;
                                    break;
                                case 15:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text +
                                        StringDecoder.Decode(1050486580 ^ 1050489452);
                                    flag = false;
                                    break;
                                case 16:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text +
                                        StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264247185);
                                    flag = false;
                                    break;
                                case 17:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text +
                                        StringDecoder.Decode(378943817 ^ 378934197);
                                    flag = false;
                                    break;
                                // The cases jump from 17 to 20, matching the slots the first
                                // switch can set.
                                case 20:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text +
                                        StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883787459);
                                    flag = false;
                                    break;
                                case 21:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text +
                                        StringDecoder.Decode(-1076029917 ^ -1076070519);
                                    flag = false;
                                    break;
                                case 23:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text +
                                        StringDecoder.Decode(378943817 ^ 379019487);
                                    flag = false;
                                    break;
                                case 24:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text +
                                        StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895293926);
                                    flag = false;
                                    break;
                                case 25:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text +
                                        StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632055533);
                                    flag = false;
                                    break;
                                case 27:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text +
                                        StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474789643);
                                    flag = false;
                                    break;
                                case 29:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + StringDecoder.Decode(-459297281 ^ -459344879);
                                    flag = false;
                                    break;
                                case 30:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + StringDecoder.Decode(1295153676 ^ 1295150988);
                                    flag = false;
                                    break;
                                case 31:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + StringDecoder.Decode(-122797193 ^ -122803041);
                                    flag = false;
                                    break;
                                case 32:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text +
                                        StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138906014);
                                    flag = false;
                                    break;
                                case 33:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text +
                                        StringDecoder.Decode(unchecked(-(-222785620)) ^ 222701564);
                                    flag = false;
                                    break;
                                case 34:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text +
                                        StringDecoder.Decode(271989741 << 2 ^ 1087921698);
                                    flag = false;
                                    break;
                                case 35:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text +
                                        StringDecoder.Decode(-936252426 ^ -936272924);
                                    flag = false;
                                    break;
                                case 36:
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text +
                                        StringDecoder.Decode(565976776 ^ 566053144);
                                    flag = false;
                                    break;
                            }
                        }
                        num5++;
                    }
                    // The table and reader are released before the finally block disposes the
                    // connection.
                    dataTable.Dispose();
                    oleDbDataReader.Close();
                } finally {
                    // The connection is disposed even if the query or load throws. Any exception
                    // still propagates out of RunSync.
                    if (oleDbConnection != null) {
                        oleDbConnection.Dispose();
                    }
                }
                bool flag4;
                // Any missing column ends the run here. The label is cleared, a message box is
                // shown, and the tab with index 2 is brought forward; the code selects that tab
                // whenever it writes to Txterr.
                if (!flag) {
                    OwnerForm.Lb.Text = "";
                    MessageBox.Show(StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487479896),
                                    StringDecoder.Decode(~-1307809919 ^ 1307809882));
                    OwnerForm.Lb.Text = "";
                    OwnerForm.Lb.Refresh();
                    // Shows the tab holding Txterr so the column messages are visible.
                    OwnerForm.MainTabControl.SelectedIndex = 2;
                    OwnerForm.Refresh();
                } else {
                    // flag is already true on this branch. The lookup phases start from it and
                    // only ever clear it.
                    flag = true;
                    OwnerForm.TxtAbort.Text = StringDecoder.Decode(1508635977 ^ 1508607021);
                    // Tab index 1 is the page selected for normal progress, as opposed to 2 for
                    // errors.
                    OwnerForm.MainTabControl.SelectedIndex = 1;
                    // The lookup phases run only when IsApproved is set. Otherwise control goes
                    // straight to the saving loop that starts at the TxtAbort update below.
                    if (SessionState.IsApproved) {
                        // One connection serves all lookup phases. A single command object is
                        // reused by changing CommandText between phases.
                        oleDbConnection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
                        try {
                            oleDbConnection.Open();
                            string cmdText = StringDecoder.Decode(425400566 ^ 425345774);
                            cmdText = cmdText + StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883828063) + SessionState.ClientVersion +
                                      StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895221392);
                            OleDbCommand oleDbCommand = new OleDbCommand(Convert.ToString(cmdText), oleDbConnection);
                            OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
                            // Count-then-reread: the first reader is drained into a DataTable only
                            // to count rows, then the same command runs again to stream them. The
                            // second run is expected to return no more rows than the first,
                            // because ProgressBar.Value may not exceed Maximum.
                            DataTable dataTable = new DataTable();
                            dataTable.Load(oleDbDataReader);
                            num2 = dataTable.Rows.Count;
                            dataTable.Dispose();
                            oleDbDataReader = oleDbCommand.ExecuteReader();
                            // With no rows the progress bar keeps its earlier Maximum and
                            // visibility, and the read loop below does nothing.
                            if (num2 > 0) {
                                OwnerForm.ProgressIndicator.Maximum = num2;
                                OwnerForm.ProgressIndicator.Visible = true;
                                OwnerForm.Lb.Visible = true;
                            }
                            // Counts rows read so far and drives ProgressIndicator.Value, so the
                            // bar reaches Maximum on the last row.
                            int num3 = 0;
                            OwnerForm.Lb.Text = StringDecoder.Decode(539804118 ^ 539800448);
                            OwnerForm.Lb.Refresh();
                            while (oleDbDataReader.Read()) {
                                num3++;
                                OwnerForm.ProgressIndicator.Value = num3;
                                OwnerForm.ProgressIndicator.Refresh();
                                // DoEvents lets the form repaint and handle input between rows,
                                // since the whole phase runs on the UI thread.
                                Application.DoEvents();
                                // First lookup phase: each row's two columns plus
                                // IntSettings2.BatchSize go to ErpGateway.TryLoadBill2, and only
                                // its boolean result is used here.
                                bool flag3 = ErpGateway.TryLoadBill2(StringDecoder.Decode(-12474357 ^ -12474467),
                                                                     Convert.ToString(oleDbDataReader[StringDecoder.Decode(1340944928 ^ 1340947586)]),
                                                                     Convert.ToString(oleDbDataReader[StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264306273)]),
                                                                     IntSettings2.BatchSize);
                                // A failed row adds a message naming one of its columns, shows the
                                // error tab and scrolls Txterr to the end. The loop then carries
                                // on, so every failing row in the phase is reported and flag stays
                                // false.
                                if (!flag3) {
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718683914) +
                                                             Convert.ToString(oleDbDataReader[StringDecoder.Decode(-908130927 ^ -908129485)]) + StringDecoder.Decode(990159936 >> 6 ^ 15491319);
                                    OwnerForm.Txterr.Refresh();
                                    OwnerForm.MainTabControl.SelectedIndex = 2;
                                    OwnerForm.Txterr.Focus();
                                    // Putting the caret at the end and scrolling to it keeps the
                                    // newest message in view.
                                    OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                                    OwnerForm.Txterr.ScrollToCaret();
                                    flag = false;
                                    Application.DoEvents();
                                }
                            }
                            // The reader is closed before the shared command is run again with the
                            // next phase's text.
                            oleDbDataReader.Close();
                            OwnerForm.ProgressIndicator.Visible = false;
                            // Second phase: no row count and no progress bar, and TryLoadBill2
                            // receives 1 as its last argument instead of a setting.
                            cmdText = StringDecoder.Decode(~-1186437358 ^ 1186382491);
                            cmdText = cmdText + StringDecoder.Decode(-1529850518 >> 1 ^ -764926487) + SessionState.ClientVersion + StringDecoder.Decode(-122797193 ^ -122779767);
                            oleDbCommand.CommandText = Convert.ToString(cmdText);
                            oleDbDataReader = oleDbCommand.ExecuteReader();
                            OwnerForm.Lb.Text = StringDecoder.Decode(1879443545 ^ 1879494005);
                            OwnerForm.Lb.Refresh();
                            // Same failure handling as the first phase, so every failing row is
                            // reported before the loop ends.
                            while (oleDbDataReader.Read()) {
                                Application.DoEvents();
                                bool flag3 = unchecked(ErpGateway.TryLoadBill2(StringDecoder.Decode(-140707255 ^ -140752621),
                                                                               Convert.ToString(oleDbDataReader[StringDecoder.Decode(
                                                                                   550157192 - 516962601 ^ 33177603)]),
                                                                               Convert.ToString(oleDbDataReader[StringDecoder.Decode(
                                                                                   47627905 + -1307333367 ^ -1259654462)]), 1));
                                if (!flag3) {
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + StringDecoder.Decode(1241922757 ^ 1241919781) +
                                                             Convert.ToString(oleDbDataReader[StringDecoder.Decode(420268606 << 5 ^ 563709340)]) + StringDecoder.Decode(
                                                                 unchecked(-381761763 - -242876505) ^ -138935754);
                                    OwnerForm.Txterr.Refresh();
                                    OwnerForm.MainTabControl.SelectedIndex = 2;
                                    OwnerForm.Txterr.Focus();
                                    OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                                    OwnerForm.Txterr.ScrollToCaret();
                                    flag = false;
                                    Application.DoEvents();
                                }
                            }
                            oleDbDataReader.Close();
                            // Third phase, repeating the count-then-reread pattern to size the
                            // progress bar.
                            cmdText = StringDecoder.Decode(1787225619 ^ 1787280545);
                            cmdText = cmdText + StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259707178) + SessionState.ClientVersion +
                                      StringDecoder.Decode(-1529850518 >> 1 ^ -764911921);
                            oleDbCommand.CommandText = Convert.ToString(cmdText);
                            oleDbDataReader = oleDbCommand.ExecuteReader();
                            dataTable = new DataTable();
                            dataTable.Load(oleDbDataReader);
                            num2 = dataTable.Rows.Count;
                            dataTable.Dispose();
                            oleDbDataReader = oleDbCommand.ExecuteReader();
                            if (num2 > 0) {
                                OwnerForm.ProgressIndicator.Maximum = num2;
                                OwnerForm.ProgressIndicator.Visible = true;
                                OwnerForm.Lb.Visible = true;
                            }
                            num3 = 0;
                            OwnerForm.Lb.Text = StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144101395);
                            OwnerForm.Lb.Refresh();
                            while (oleDbDataReader.Read()) {
                                Application.DoEvents();
                                num3++;
                                OwnerForm.ProgressIndicator.Value = num3;
                                OwnerForm.ProgressIndicator.Refresh();
                                // Same call shape as the first phase, but with
                                // IntSettings2.PollIntervalMs as the last argument.
                                flag4 = ErpGateway.TryLoadBill2(StringDecoder.Decode(-1375058067 ^ -1375055539), Convert.ToString(
                                             oleDbDataReader[StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643446531)]), Convert.ToString(
                                             oleDbDataReader[StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845486990)]),
                                             IntSettings2.PollIntervalMs);
                                if (!flag4) {
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + StringDecoder.Decode(1164646136 << 4 ^ 1454465632) +
                                                             Convert.ToString(oleDbDataReader[StringDecoder.Decode(-1014904730 ^ -1014898322)]) + StringDecoder.Decode(
                                                                 149741408 ^ 149728214);
                                    OwnerForm.Txterr.Refresh();
                                    OwnerForm.MainTabControl.SelectedIndex = 2;
                                    OwnerForm.Txterr.Focus();
                                    OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                                    OwnerForm.Txterr.ScrollToCaret();
                                    flag = false;
                                    Application.DoEvents();
                                }
                            }
                            oleDbDataReader.Close();
                            OwnerForm.ProgressIndicator.Visible = false;
                            // Fourth phase: again no progress bar, and a last argument of 1.
                            cmdText = StringDecoder.Decode(1889502137 ^ 1889458517);
                            cmdText = cmdText + StringDecoder.Decode(1651179206 ^ 1651175834) + SessionState.ClientVersion + StringDecoder.Decode(
                                          -1537909915 ^ -979340434 ^ 1643488041);
                            oleDbCommand.CommandText = Convert.ToString(cmdText);
                            oleDbDataReader = oleDbCommand.ExecuteReader();
                            OwnerForm.Lb.Text = StringDecoder.Decode(-1804364295 ^ -1804369265);
                            OwnerForm.Lb.Refresh();
                            while (oleDbDataReader.Read()) {
                                Application.DoEvents();
                                flag4 = ErpGateway.TryLoadBill2(StringDecoder.Decode(-1066751833 ^ -1066746079), Convert.ToString(oleDbDataReader[
                                        StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734197218)]), Convert.ToString(oleDbDataReader[StringDecoder.Decode(
                                        1241922757 ^ 1241998733)]), 1);
                                if (!flag4) {
                                    // Unlike the other phases, this message starts directly with
                                    // the column value, with no leading text.
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text +
                                                             Convert.ToString(oleDbDataReader[StringDecoder.Decode(-1576200930 >> 6 ^ -24618326)]) + StringDecoder.Decode(
                                                                 -1223389719 ^ -1223360751);
                                    OwnerForm.Txterr.Refresh();
                                    OwnerForm.MainTabControl.SelectedIndex = 2;
                                    OwnerForm.Txterr.Focus();
                                    OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                                    OwnerForm.Txterr.ScrollToCaret();
                                    flag = false;
                                    Application.DoEvents();
                                }
                            }
                            oleDbDataReader.Close();
                            // Fifth phase, passing IntSettings2.TimeoutSeconds as the last
                            // argument.
                            cmdText = StringDecoder.Decode(1050486580 ^ 1050429154);
                            cmdText = cmdText + StringDecoder.Decode(unchecked(-(-788213537)) ^ 788209789) + SessionState.ClientVersion + StringDecoder.Decode(
                                          1740485071 ^ 1740428255);
                            oleDbCommand.CommandText = Convert.ToString(cmdText);
                            oleDbDataReader = oleDbCommand.ExecuteReader();
                            OwnerForm.Lb.Text = StringDecoder.Decode(149741408 ^ 149798238);
                            OwnerForm.Lb.Refresh();
                            while (oleDbDataReader.Read()) {
                                Application.DoEvents();
                                flag4 = ErpGateway.TryLoadBill2(StringDecoder.Decode(-1076029917 ^ -1075995157), Convert.ToString(oleDbDataReader[StringDecoder.Decode(951930285 ^ 951856179)]),
                                             Convert.ToString(oleDbDataReader[StringDecoder.Decode(unchecked(-(-788213537)) ^ 788166249)]),
                                             IntSettings2.TimeoutSeconds);
                                if (!flag4) {
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + StringDecoder.Decode(1340944928 ^ 1340948416) +
                                                             Convert.ToString(oleDbDataReader[StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144170283)]) + StringDecoder.Decode(
                                                                 1560397665 ^ 1560323379);
                                    OwnerForm.Txterr.Refresh();
                                    OwnerForm.MainTabControl.SelectedIndex = 2;
                                    OwnerForm.Txterr.Focus();
                                    OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                                    OwnerForm.Txterr.ScrollToCaret();
                                    flag = false;
                                    Application.DoEvents();
                                }
                            }
                            oleDbDataReader.Close();
                            // Sixth phase checks values rather than loading bills.
                            // ErpGateway.QueryFirstValue gets two row columns with a fixed text
                            // between them.
                            cmdText = StringDecoder.Decode(unchecked(-(-551428635)) ^ 551516623);
                            cmdText = cmdText + StringDecoder.Decode(420268606 << 5 ^ 563693724) + SessionState.ClientVersion + StringDecoder.Decode(
                                          unchecked(-(1535323844)) ^ -1535335842);
                            oleDbCommand.CommandText = Convert.ToString(cmdText);
                            oleDbDataReader = oleDbCommand.ExecuteReader();
                            OwnerForm.Lb.Text = StringDecoder.Decode(1824279551 ^ 1824274549);
                            OwnerForm.Lb.Refresh();
                            while (oleDbDataReader.Read()) {
                                Application.DoEvents();
                                string text = unchecked(ErpGateway.QueryFirstValue(Convert.ToString(oleDbDataReader[
                                                                           StringDecoder.Decode(-1529850518 >> 1 ^ -764918779)]), StringDecoder.Decode(
                                                                           -1386725872 + -1758807913 ^ 1149404475), Convert.ToString(oleDbDataReader[
                                                                           StringDecoder.Decode(-(1535323844) ^ -1535276940)])));
                                // Only an exactly empty result counts as failure. Any other text
                                // passes, even whitespace.
                                if (text == "") {
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735748858) +
                                                             Convert.ToString(oleDbDataReader[StringDecoder.Decode(1506986634 ^ 1506976826)]) + StringDecoder.Decode(
                                                                 -908130927 ^ -908102089);
                                    OwnerForm.Txterr.Refresh();
                                    OwnerForm.MainTabControl.SelectedIndex = 2;
                                    OwnerForm.Txterr.Focus();
                                    OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                                    OwnerForm.Txterr.ScrollToCaret();
                                    flag = false;
                                    Application.DoEvents();
                                }
                            }
                            oleDbDataReader.Close();
                            // Seventh phase, passing IntSettings2.MaxAttempts as the last
                            // argument.
                            cmdText = StringDecoder.Decode(unchecked(-(-788213537)) ^ 788165421);
                            cmdText = cmdText + StringDecoder.Decode(565976776 ^ 565973396) + SessionState.ClientVersion + StringDecoder.Decode(
                                          1321775076 ^ 1321786358);
                            oleDbCommand.CommandText = Convert.ToString(cmdText);
                            oleDbDataReader = oleDbCommand.ExecuteReader();
                            OwnerForm.Lb.Text = StringDecoder.Decode(1251109136 >> 6 ^ 19550604);
                            OwnerForm.Lb.Refresh();
                            while (oleDbDataReader.Read()) {
                                Application.DoEvents();
                                flag4 = ErpGateway.TryLoadBill2(StringDecoder.Decode(1050486580 ^ 1050492684), Convert.ToString(oleDbDataReader[StringDecoder.Decode(
                                        unchecked(-1743631504 + -263379106) ^ -2007019624)]), Convert.ToString(oleDbDataReader[StringDecoder.Decode(
                                        1340944928 ^ 1340894056)]), IntSettings2.MaxAttempts);
                                if (!flag4) {
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + StringDecoder.Decode(1251109136 >> 6 ^ 19547204) +
                                                             Convert.ToString(oleDbDataReader[StringDecoder.Decode(1824279551 ^ 1824290473)]) + StringDecoder.Decode(
                                                                 unchecked(2006814897 - -619221261) ^ -1668924942);
                                    OwnerForm.Txterr.Refresh();
                                    OwnerForm.MainTabControl.SelectedIndex = 2;
                                    OwnerForm.Txterr.Focus();
                                    OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                                    OwnerForm.Txterr.ScrollToCaret();
                                    flag = false;
                                    Application.DoEvents();
                                }
                            }
                            oleDbDataReader.Close();
                            OwnerForm.Refresh();
                            // Final lookup phase. Each row names its own kind in one column, and
                            // that value picks which loader runs.
                            cmdText = StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591057916);
                            cmdText = cmdText + StringDecoder.Decode(-1066751833 ^ -1066752005) + SessionState.ClientVersion + StringDecoder.Decode(
                                          -891464673 ^ -891431697);
                            oleDbCommand.CommandText = Convert.ToString(cmdText);
                            oleDbDataReader = oleDbCommand.ExecuteReader();
                            dataTable = new DataTable();
                            dataTable.Load(oleDbDataReader);
                            num2 = dataTable.Rows.Count;
                            dataTable.Dispose();
                            oleDbDataReader = oleDbCommand.ExecuteReader();
                            if (num2 > 0) {
                                OwnerForm.ProgressIndicator.Maximum = num2;
                                OwnerForm.ProgressIndicator.Visible = true;
                                OwnerForm.Lb.Visible = true;
                            }
                            num3 = 0;
                            OwnerForm.Lb.Text = StringDecoder.Decode(2141654226 << 4 ^ -93303752);
                            OwnerForm.Lb.Refresh();
                            while (oleDbDataReader.Read()) {
                                num3++;
                                OwnerForm.ProgressIndicator.Value = num3;
                                OwnerForm.ProgressIndicator.Refresh();
                                // The kind column is compared with three fixed texts by string
                                // equality. A value matching none of them is skipped with no
                                // message and without clearing flag.
                                string text2 = oleDbDataReader[StringDecoder.Decode(2141654226 << 4 ^ -93276314)].ToString();
                                string a = text2;
                                if (a != null) {
                                    if (a == StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535359566)) {
                                        // Convert.ToInt64 throws on a DBNull or non-numeric
                                        // column. That ends RunSync with an exception rather than
                                        // a logged failure.
                                        flag4 = ErpGateway.TryLoadQuantities(oleDbDataReader[StringDecoder.Decode(
                                                                                 -1537909915 ^ -979340434 ^ 1643467379)].ToString(),
                                                                             Convert.ToInt64(oleDbDataReader[StringDecoder.Decode(
                                                                                 -1375058067 ^ -1375060503)]),
                                                                             oleDbDataReader[StringDecoder.Decode(
                                                                                 1241922757 ^ 1241912781)].ToString());
                                        if (!flag4) {
                                            OwnerForm.Txterr.Text = OwnerForm.Txterr.Text +
                                                                     StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643467379) +
                                                                     Convert.ToString(oleDbDataReader[StringDecoder.Decode(
                                                                         1513663460 ^ 1513673116)]) + StringDecoder.Decode(2131130859 << 2 ^ -65444220) +
                                                                     Convert.ToString(oleDbDataReader[StringDecoder.Decode(1557292096 ^ 1557274308)]) +
                                                                     StringDecoder.Decode(-853083340 ^ -853116414);
                                            OwnerForm.Txterr.Refresh();
                                            OwnerForm.MainTabControl.SelectedIndex = 2;
                                            OwnerForm.Txterr.Focus();
                                            OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                                            OwnerForm.Txterr.ScrollToCaret();
                                            flag = false;
                                            Application.DoEvents();
                                        }
                                    } else if (a == StringDecoder.Decode(-1549443950 ^ -1549416386)) {
                                        // Calls this instance's TryLoadBillHeader, which
                                        // overwrites the shared SessionState fields on every call,
                                        // so only the last such row's values remain after the
                                        // loop.
                                        flag4 = TryLoadBillHeader(oleDbDataReader[StringDecoder.Decode(565976776 ^ 565994672)].ToString(),
                                                                  Convert.ToInt64(oleDbDataReader[StringDecoder.Decode(-1770644296 ^ -1770625476)]),
                                                                  oleDbDataReader[StringDecoder.Decode(-516919413 ^ -516929917)].ToString());
                                        if (!flag4) {
                                            OwnerForm.Txterr.Text = OwnerForm.Txterr.Text +
                                                                     StringDecoder.Decode(271989741 << 2 ^ 1087935948) + Convert.ToString(oleDbDataReader[
                                                                         StringDecoder.Decode(-1375058067 ^ -1375060715)]) + StringDecoder.Decode(
                                                                         1050486580 ^ 1050519068) + Convert.ToString(oleDbDataReader[StringDecoder.Decode(
                                                                         unchecked(2006814897 - -619221261) ^ -1668916422)]) + StringDecoder.Decode(
                                                                         1612404971 ^ 1612437981);
                                            OwnerForm.Txterr.Refresh();
                                            OwnerForm.MainTabControl.SelectedIndex = 2;
                                            OwnerForm.Txterr.Focus();
                                            OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                                            OwnerForm.Txterr.ScrollToCaret();
                                            flag = false;
                                            Application.DoEvents();
                                        }
                                    } else if (a == StringDecoder.Decode(-891464673 ^ -891436591)) {
                                        // Same as the header case but with TryLoadMaterialEntry.
                                        // Both loaders write the same six SessionState fields.
                                        flag4 = TryLoadMaterialEntry(oleDbDataReader[StringDecoder.Decode(-1549443950 ^ -1549457686)].ToString(),
                                                                     Convert.ToInt64(oleDbDataReader[StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264249773)]),
                                                                     oleDbDataReader[StringDecoder.Decode(-1804364295 ^ -1804354319)].ToString());
                                        if (!flag4) {
                                            // The message carries two columns of the failing row
                                            // so the bill can be located.
                                            OwnerForm.Txterr.Text = OwnerForm.Txterr.Text +
                                                                     StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144103117) +
                                                                     Convert.ToString(oleDbDataReader[StringDecoder.Decode(463176879 ^ 463208151)]) + StringDecoder.Decode(
                                                                         unchecked(1057489755 - -204641045) ^ 1262098264) +
                                                                     Convert.ToString(oleDbDataReader[StringDecoder.Decode(unchecked(-(718374578)) ^ -718404662)]) +
                                                                     StringDecoder.Decode(564799343 ^ 564831833);
                                            OwnerForm.Txterr.Refresh();
                                            OwnerForm.MainTabControl.SelectedIndex = 2;
                                            OwnerForm.Txterr.Focus();
                                            OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                                            OwnerForm.Txterr.ScrollToCaret();
                                            flag = false;
                                            Application.DoEvents();
                                        }
                                    }
                                }
                            }
                            // The bar is hidden once all lookup phases have run, whatever their
                            // outcome.
                            oleDbDataReader.Close();
                            OwnerForm.ProgressIndicator.Visible = false;
                            // A failure in any lookup phase stops the run here, before the saving
                            // loop. The return runs inside try, so the finally block still
                            // disposes the connection. The command is disposed only on the success
                            // path below.
                            if (!flag) {
                                OwnerForm.Lb.Text = "";
                                OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007007970);
                                OwnerForm.Txterr.Refresh();
                                MessageBox.Show(StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511310802),
                                                StringDecoder.Decode(-1770644296 ^ -1770644324));
                                OwnerForm.MainTabControl.SelectedIndex = 2;
                                return;
                            }
                            oleDbCommand.Dispose();
                        } finally {
                            if (oleDbConnection != null) {
                                oleDbConnection.Dispose();
                            }
                        }
                    }
                    // The saving loop runs after a passed column check, whether or not the lookup
                    // phases ran.
                    OwnerForm.TxtAbort.Text = StringDecoder.Decode(unchecked(-(224897777)) ^ -224910229);
                    OwnerForm.MainTabControl.SelectedIndex = 1;
                    // Unlike the other connections, this one is given ServerVersion without
                    // Convert.ToString; the value is used the same way.
                    oleDbConnection = new OleDbConnection(SessionState.ServerVersion);
                    try {
                        oleDbConnection.Open();
                        // The bill list query is built from five fixed pieces around
                        // SessionState.ClientVersion.
                        string cmdText = StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695219334) + SessionState.ClientVersion + StringDecoder.Decode(
                                      -1932141800 ^ -1443146268 ^ 623811346);
                        cmdText += StringDecoder.Decode(unchecked(-(718374578)) ^ -718402532);
                        cmdText += StringDecoder.Decode(149741408 ^ 149727770);
                        cmdText += StringDecoder.Decode(1164646136 << 4 ^ 1454388000);
                        OleDbCommand oleDbCommand = new OleDbCommand(cmdText, oleDbConnection);
                        OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
                        DataTable dataTable = new DataTable();
                        dataTable.Load(oleDbDataReader);
                        // This count becomes both the progress bar maximum and the total shown in
                        // the row label.
                        num2 = dataTable.Rows.Count;
                        dataTable.Dispose();
                        oleDbDataReader = oleDbCommand.ExecuteReader();
                        if (num2 > 0) {
                            OwnerForm.ProgressIndicator.Maximum = num2;
                            OwnerForm.ProgressIndicator.Visible = true;
                            OwnerForm.Lb.Visible = true;
                        }
                        // IsDirty is cleared before the first save of the run.
                        SessionState.IsDirty = false;
                        // Starts at 1 and is incremented after each row, so the label and bar show
                        // the row being saved. Example: with num2 = 10, the third pass shows 3 and
                        // 10 in the label and sets Value to 3.
                        int num3 = 1;
                        while (oleDbDataReader.Read()) {
                            // Label text is a fixed text, the current row number, a fixed text,
                            // the total, and a fixed text.
                            OwnerForm.Lb.Text = StringDecoder.Decode(
                                                     unchecked(1642778868 - -1699258887) ^ -952929465) + Convert.ToString(num3) + StringDecoder.Decode(
                                                     unchecked(51857068 - 526615493) ^ -474761469) + Convert.ToString(num2) + StringDecoder.Decode(
                                                     -810081490 ^ -810068264);
                            OwnerForm.Lb.Refresh();
                            OwnerForm.ProgressIndicator.Value = num3;
                            OwnerForm.ProgressIndicator.Refresh();
                            // The five columns map in order to bill_no, table_name, HQ, conn and
                            // codes. SaveBill opens its own connection and API session for each
                            // row.
                            flag4 = SaveBill(Convert.ToString(oleDbDataReader[StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922458634)]), Convert.ToString(oleDbDataReader[
                                                 StringDecoder.Decode(-1804364295 ^ -1804338335)]), Convert.ToString(oleDbDataReader[StringDecoder.Decode(
                                                 -958320926 ^ -958316478)]), Convert.ToString(oleDbDataReader[StringDecoder.Decode(-1461891257 ^ -1461894683)]),
                                             Convert.ToString(oleDbDataReader[StringDecoder.Decode(-1401177042 ^ -1401171248)]));
                            // A failed save is logged but does not clear flag, switch tabs or stop
                            // the loop, so later bills are still attempted.
                            if (!flag4) {
                                Application.DoEvents();
                                OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + StringDecoder.Decode(1164646136 << 4 ^ 1454465632) + Convert.ToString(oleDbDataReader[
                                                             StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551372459)]) + StringDecoder.Decode(
                                                             1321775076 ^ 1321848162);
                                OwnerForm.Txterr.Refresh();
                            }
                            // Repaints the whole form once per row, since this loop never calls
                            // DoEvents on success.
                            OwnerForm.Refresh();
                            num3 += 1;
                        }
                        // The interval text comes from StringDecoder.Decode, and the result is
                        // divided by 60 below. Example: a DateDiff result of 150 shows as 2.5, in
                        // the format given by the second fixed text.
                        number = DateAndTime.DateDiff(
                                            StringDecoder.Decode(2141654226 << 4 ^ -93273326), beginTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                        OwnerForm.StatusLabel.Text = StringDecoder.Decode(
                                                     990159936 >> 6 ^ 15473833) + Strings.Format(number / 60.0, StringDecoder.Decode(~-2086189176 ^ 2086188597)) +
                                                 StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695263898);
                        // The bar is hidden and the label set to a final text once every bill row
                        // has been tried.
                        OwnerForm.ProgressIndicator.Visible = false;
                        OwnerForm.Lb.Text = StringDecoder.Decode(936446317 << 2 ^ -549170288);
                        oleDbDataReader.Close();
                    } finally {
                        if (oleDbConnection != null) {
                            oleDbConnection.Dispose();
                        }
                    }
                    // Repaints the label after the connection is released so its final text shows.
                    OwnerForm.Lb.Refresh();
                }
            }
        }

        /// <summary>
        /// Saves one bill through the API and returns true only when save, submit and audit all
        /// report success. Login, submit or audit failures return false with no message. A failed
        /// save returns false after writing the reply's first error message. The bill's rows are
        /// read on a connection of its own, which the finally block disposes on every exit.
        /// </summary>
        private bool SaveBill(string bill_no, string table_name, string HQ, string conn, string codes) {
            // Log entry with the current time and HQ between two fixed texts, written before any
            // work so a later failure can be matched to its bill.
            OwnerForm.txtlog.Text = OwnerForm.txtlog.Text + Convert.ToString(DateTime.Now) +
                    StringDecoder.Decode(unchecked(-(-222785620)) ^ 222783972) + HQ + StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551365125);
            OleDbConnection oleDbConnection = new OleDbConnection(SessionState.ServerVersion);
            try {
                oleDbConnection.Open();
                string cmdText = StringDecoder.Decode(-1401177042 ^ -1401182744);
                cmdText = cmdText + StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695267614) + SessionState.ClientVersion +
                          StringDecoder.Decode(446273902 ^ 446267550);
                // table_name, bill_no, HQ and conn go into the command text exactly as passed, so
                // the statement that runs depends directly on their contents.
                cmdText = cmdText + StringDecoder.Decode(1340944928 ^ 1340974934) + table_name + StringDecoder.Decode(~1518635174 ^ -1518720095) + bill_no +
                          StringDecoder.Decode(-74199989 ^ -74204653) + HQ + StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695219670) + conn +
                          StringDecoder.Decode(1164412270 ^ 1164431130);
                cmdText += StringDecoder.Decode(1264330365 ^ 1264381933);
                OleDbCommand oleDbCommand = new OleDbCommand(cmdText, oleDbConnection);
                // The reader stays open while the API login runs. Its rows are consumed by the
                // loop that builds the entry array.
                OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
                // Each call makes a new API client and login, so every bill costs one login.
                K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
                string loginResult = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
                // The login reply is parsed as JSON and one property is read as an int. Only the
                // value 1 continues; any other value falls through to return false near the end,
                // with no message.
                int text = JObject.Parse(loginResult)[StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952930067)].Value<int>();
                if (text == 1) {
                    // This form id is used for all three API calls: save, submit and audit.
                    string formId = StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138831272);
                    // jarray is sent empty, and jarray2 carries one fixed key/value object.
                    JArray jarray = new JArray();
                    JArray jarray2 = new JArray();
                    JObject jobject = new JObject();
                    jobject.Add(StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487481102), StringDecoder.Decode(-758617702 ^ -758636760));
                    jarray2.Add(jobject);
                    // Request-level options: fixed texts and empty strings added to jobject2 in
                    // order. None of them depends on the bill.
                    string value = StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218767912);
                    string value2 = "";
                    string value3 = StringDecoder.Decode(unchecked(-(718374578)) ^ -718374112);
                    string value4 = StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511309390);
                    string value5 = StringDecoder.Decode(1264330365 ^ 1264329759);
                    string value6 = StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259705880);
                    string value7 = StringDecoder.Decode(~1518635174 ^ -1518635717);
                    string value8 = "";
                    string value9 = "";
                    JObject jobject2 = new JObject();
                    jobject2.Add(StringDecoder.Decode(1513663460 ^ 1513662872), jarray);
                    jobject2.Add(StringDecoder.Decode(1269474787 ^ 1269475139), jarray2);
                    jobject2.Add(StringDecoder.Decode(1824279551 ^ 1824278843), value);
                    jobject2.Add(StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626390799), value2);
                    jobject2.Add(StringDecoder.Decode(-976626665 ^ -976625941), value3);
                    jobject2.Add(StringDecoder.Decode(~-1307809919 ^ 1307810644), value4);
                    jobject2.Add(StringDecoder.Decode(990159936 >> 6 ^ 15471071), value5);
                    jobject2.Add(StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632110149), value6);
                    jobject2.Add(StringDecoder.Decode(300211582 >> 5 ^ 9381229), value7);
                    jobject2.Add(StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218768358), value8);
                    jobject2.Add(StringDecoder.Decode(-1770644296 ^ -1770643594), value9);
                    // jobject3 is the bill model. Its header fields come from the arguments, the
                    // settings and, later, the first row.
                    JObject jobject3 = new JObject();
                    int value10 = 0;
                    jobject3.Add(StringDecoder.Decode(unchecked(-(-788213537)) ^ 788210741), value10);
                    // HQ is put into the model only when SessionState.Priority is 0.
                    if (SessionState.Priority == 0) {
                        jobject3.Add(StringDecoder.Decode(~-1307809919 ^ 1307832146), HQ);
                    }
                    string value11 = table_name;
                    jobject3.Add(StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136598529), value11);
                    JObject jobject4 = new JObject();
                    // jobject4 wraps bill_no under one key. It is attached to jobject3 under
                    // several keys and later to jobject7 and each entry, so all of them carry
                    // bill_no.
                    string value12 = bill_no;
                    jobject4.Add(StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218767430), value12);
                    jobject3.Add(StringDecoder.Decode(1822474088 ^ 219201099 ^ 1639013489), jobject4);
                    jobject3.Add(StringDecoder.Decode(unchecked(-(643147530)) ^ -643132018), jobject4);
                    JObject jobject5 = new JObject();
                    // value12 is reused as scratch for each wrapped value, and each JObject takes
                    // its current value when Add runs.
                    value12 = conn;
                    jobject5.Add(StringDecoder.Decode(-845747266 ^ -845746254), value12);
                    jobject3.Add(StringDecoder.Decode(760075001 >> 2 ^ 189934036), jobject5);
                    JObject jobject6 = new JObject();
                    // ErpGateway.QueryFirstInt turns codes into an int, which is wrapped once and
                    // attached under two keys.
                    int value13 = ErpGateway.QueryFirstInt(codes);
                    jobject6.Add(StringDecoder.Decode(-1770644296 ^ -1770650020), value13);
                    jobject3.Add(StringDecoder.Decode(unchecked(-(-788213537)) ^ 788215255), jobject6);
                    jobject3.Add(StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668924756), jobject6);
                    // jobject4 and jobject5 are attached again under further keys, so bill_no and
                    // conn appear several times in the model.
                    jobject3.Add(StringDecoder.Decode(-12474357 ^ -12460313), jobject4);
                    jobject3.Add(StringDecoder.Decode(1321775076 ^ 1321857632), jobject5);
                    jobject3.Add(StringDecoder.Decode(-1066751833 ^ -1066666691), jobject5);
                    // The fixed part of the model ends with one constant text and a false flag.
                    jobject3.Add(StringDecoder.Decode(-217439239 ^ -217426789), StringDecoder.Decode(-1482642865 ^ -1482640027));
                    jobject3.Add(StringDecoder.Decode(-1967494588 ^ -1967441942), false);
                    JObject jobject7 = new JObject();
                    JArray jarray3 = new JArray();
                    // Counts rows read. Only the first row, where the counter equals 1, supplies
                    // header fields.
                    short rowIndex = 0;
                    // Each row becomes one entry in jarray3. With no rows, the model is sent with
                    // an empty entry array and without any of the header fields the first row
                    // supplies.
                    while (oleDbDataReader.Read()) {
                        rowIndex++;
                        JObject jobject8 = new JObject();
                        // Header fields come from the first row only, so the rows of one bill are
                        // expected to share these values.
                        if (rowIndex == 1) {
                            JObject jobject9 = new JObject();
                            value12 = Convert.ToString(oleDbDataReader[StringDecoder.Decode(-936252426 ^ -936278812)]);
                            jobject9.Add(StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005643372), value12);
                            jobject3.Add(StringDecoder.Decode(-1549443950 ^ -1549456594), jobject9);
                            jobject3.Add(StringDecoder.Decode(~-836359424 ^ 836286027), StringDecoder.Decode(1251109136 >> 6 ^ 19606390));
                            value12 = Convert.ToString(oleDbDataReader[StringDecoder.Decode(-1529850518 >> 1 ^ -764851413)]);
                            JObject jobject10 = new JObject();
                            jobject10.Add(StringDecoder.Decode(-1549443950 ^ -1549444962), value12);
                            jobject3.Add(StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474833093), jobject10);
                            jobject3.Add(StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535275838), jobject10);
                            value12 = Convert.ToString(oleDbDataReader[StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262210832)]);
                            JObject jobject11 = new JObject();
                            jobject11.Add(StringDecoder.Decode(-15295715 ^ -15294613), value12);
                            jobject3.Add(StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551319059), jobject11);
                            JObject jobject12 = new JObject();
                            value12 = Convert.ToString(oleDbDataReader[StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136592815)]);
                            jobject12.Add(StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734202640), value12);
                            jobject3.Add(StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259725714), jobject12);
                            value12 = Convert.ToString(oleDbDataReader[StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005592636)]);
                            JObject jobject13 = new JObject();
                            jobject13.Add(StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138886278), value12);
                            // jobject7 gathers a nested sub-object of the header, built once and
                            // attached to the model at the end of this block.
                            jobject7.Add(StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626353143), jobject13);
                            jobject7.Add(StringDecoder.Decode(2131130859 << 2 ^ -65458876), jobject4);
                            jobject7.Add(StringDecoder.Decode(271989741 << 2 ^ 1087928670), true);
                            // ErpGateway.FindBillNumber supplies a value derived from bill_no,
                            // wrapped under a fixed key.
                            value12 = ErpGateway.FindBillNumber(bill_no);
                            JObject jobject14 = new JObject();
                            jobject14.Add(StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638925615), value12);
                            jobject7.Add(StringDecoder.Decode(672908641 ^ 672862155), jobject14);
                            value12 = Convert.ToString(oleDbDataReader[StringDecoder.Decode(1612404971 ^ 1612317119)]);
                            JObject jobject15 = new JObject();
                            jobject15.Add(StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035355038), value12);
                            jobject7.Add(StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222252106), jobject15);
                            JObject jobject16 = new JObject();
                            jobject16.Add(StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218732230), StringDecoder.Decode(1164646136 << 4 ^ 1454498094));
                            jobject7.Add(StringDecoder.Decode(unchecked(-(-551428635)) ^ 551464087), jobject16);
                            double value14 = Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(586015962 ^ 585976808)]);
                            jobject7.Add(StringDecoder.Decode(1651179206 ^ 1651142656), value14);
                            bool value15 = true;
                            jobject7.Add(StringDecoder.Decode(1314915865 ^ 1314951443), value15);
                            jobject3.Add(StringDecoder.Decode(unchecked(-(224897777)) ^ -224888293), jobject7);
                            // Copies extra header fields named by the columns themselves. Any
                            // column whose first two characters match a fixed prefix becomes a
                            // model property named by the rest of the column name.
                            int fieldIndex = 0;
                            while (fieldIndex < oleDbDataReader.FieldCount) {
                                string name = oleDbDataReader.GetName(fieldIndex);
                                // Substring(0, 2) throws for a column name shorter than two
                                // characters, so every column of this query needs at least two.
                                // Example: a six-character name with the matching prefix becomes a
                                // four-character key holding the column value as text.
                                if (name.Substring(0, 2) == StringDecoder.Decode(unchecked(-(718374578)) ^ -718405356)) {
                                    // JObject.Add throws if the stripped name equals a key already
                                    // in the model.
                                    jobject3.Add(name.Substring(2, name.Length - 2), Convert.ToString(oleDbDataReader[name]));
                                }
                                // The second prefix wraps the value in an object under one fixed
                                // key instead of adding it directly.
                                if (name.Substring(0, 2) == StringDecoder.Decode(-1804364295 ^ -1804341861)) {
                                    JObject jobject17 = new JObject();
                                    string value16 = StringDecoder.Decode(760075001 >> 2 ^ 190017714);
                                    string value17 = Convert.ToString(oleDbDataReader[name]);
                                    jobject17[value16] = value17;
                                    jobject3.Add(name.Substring(2, name.Length - 2), jobject17);
                                }
                                fieldIndex++;
                            }
                        }
                        // Per-row entry fields start here and are built for every row, including
                        // the first.
                        string value18 = StringDecoder.Decode(437428798 ^ 437414146);
                        jobject8.Add(StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149399123), value18);
                        value12 = Convert.ToString(oleDbDataReader[StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591034992)]);
                        JObject jobject18 = new JObject();
                        jobject18.Add(StringDecoder.Decode(564799343 ^ 564798307), value12);
                        jobject8.Add(StringDecoder.Decode(-958320926 ^ -958310764), jobject18);
                        value12 = StringDecoder.Decode(-1967494588 ^ -1967454042);
                        JObject jobject19 = new JObject();
                        jobject19.Add(StringDecoder.Decode(-845747266 ^ -845746254), value12);
                        jobject8.Add(StringDecoder.Decode(-15295715 ^ -15321639), jobject19);
                        // The result of this TryLoadBill2 call is not checked, so the row is added
                        // whether or not the lookup succeeds.
                        ErpGateway.TryLoadBill2(StringDecoder.Decode(565976776 ^ 565971176), Convert.ToString(oleDbDataReader[StringDecoder.Decode(~-1508531829 ^ 1508538236)]),
                                                Convert.ToString(oleDbDataReader[StringDecoder.Decode(-12474357 ^ -12521149)]), IntSettings2.PollIntervalMs);
                        // Three values from StringSettings are wrapped and attached, and
                        // RegionCode's wrapper goes under two keys.
                        value12 = StringSettings.RegionCode;
                        JObject jobject20 = new JObject();
                        jobject20.Add(StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36375528), value12);
                        jobject8.Add(StringDecoder.Decode(-122797193 ^ -122799129), jobject20);
                        jobject8.Add(StringDecoder.Decode(-549623992 << 4 ^ -204014616), jobject20);
                        value12 = StringSettings.EndpointUrl;
                        JObject jobject21 = new JObject();
                        jobject21.Add(StringDecoder.Decode(1277692173 << 3 ^ 1631603812), value12);
                        jobject8.Add(StringDecoder.Decode(672908641 ^ 672832257), jobject21);
                        value12 = StringSettings.SchemaName;
                        JObject jobject22 = new JObject();
                        jobject22.Add(StringDecoder.Decode(1164412270 ^ 1164411234), value12);
                        jobject8.Add(StringDecoder.Decode(-459297281 ^ -459332997), jobject22);
                        // value19 is attached under two keys. value20 is kept for the two
                        // properties near the end of the entry.
                        double value19 = Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(-15295715 ^ -15272537)]);
                        double value20 = Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(420268606 << 5 ^ 563728008)]);
                        jobject8.Add(StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136643773), value19);
                        jobject8.Add(StringDecoder.Decode(-570659787 ^ -570596223), value19);
                        jobject8.Add(StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922544376),
                                     Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(-570659787 ^ -570629151)]));
                        jobject8.Add(StringDecoder.Decode(1604961519 ^ 1604930319),
                                     Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638960887)]));
                        double value21 = Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(760075001 >> 2 ^ 190045176)]);
                        jobject8.Add(StringDecoder.Decode(629784192 >> 5 ^ 19674458), value21);
                        // value22 is attached under two keys and also decides the boolean added
                        // below.
                        double value22 = Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(1314915865 ^ 1314957603)]);
                        jobject8.Add(StringDecoder.Decode(629784192 >> 5 ^ 19693786), value22);
                        jobject8.Add(StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262207134), value22);
                        jobject8.Add(StringDecoder.Decode(~971459849 ^ -971496016),
                                     Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(~971459849 ^ -971392166)]));
                        jobject8.Add(StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668843852),
                                     Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511245696)]));
                        jobject8.Add(StringDecoder.Decode(2141654226 << 4 ^ -93220004),
                                     Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(1824279551 ^ 1824318615)]));
                        jobject8.Add(StringDecoder.Decode(~1518635174 ^ -1518698825),
                                     Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035397370)]));
                        jobject8.Add(StringDecoder.Decode(-1770644296 ^ -1770580300),
                                     Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149393403)]));
                        jobject8.Add(StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120538939),
                                     Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883787103)]));
                        jobject8.Add(StringDecoder.Decode(-853083340 ^ -853039712),
                                     Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275171749)]));
                        jobject8.Add(StringDecoder.Decode(751647727 ^ 751695459),
                                     Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(1277692173 << 3 ^ 1631594154)]));
                        jobject8.Add(StringDecoder.Decode(-982309192 ^ -982353910),
                                     Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(1277692173 << 3 ^ 1631594148)]));
                        jobject8.Add(StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149479019),
                                     Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734197200)]));
                        // A value22 of exactly zero adds true and any other value adds false. Each
                        // branch builds its own key text.
                        if (value22 == 0.0) {
                            jobject8.Add(StringDecoder.Decode(1897733698 << 4 ^ 298891980), true);
                        } else {
                            jobject8.Add(StringDecoder.Decode(1604961519 ^ 1604884995), false);
                        }
                        string value23 = StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262127450);
                        jobject8.Add(StringDecoder.Decode(1411227564 ^ 1411207948), value23);
                        // Each entry also carries the bill_no wrapper.
                        jobject8.Add(StringDecoder.Decode(~971459849 ^ -971473010), jobject4);
                        value12 = Convert.ToString(oleDbDataReader[StringDecoder.Decode(unchecked(-(224897777)) ^ -224904231)]);
                        // Convert.ToString turns DBNull into an empty string, so an empty or null
                        // column leaves this wrapped object out of the entry.
                        if (value12 != "") {
                            JObject jobject23 = new JObject();
                            jobject23.Add(StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36375528), value12);
                            jobject8.Add(StringDecoder.Decode(~-1508531829 ^ 1508517648), jobject23);
                        }
                        value12 = Convert.ToString(oleDbDataReader[StringDecoder.Decode(1411227564 ^ 1411248478)]);
                        // A non-empty column adds itself and a second column as a pair. An empty
                        // one leaves both out.
                        if (value12 != "") {
                            jobject8.Add(StringDecoder.Decode(-1014904730 ^ -1014910796), value12);
                            jobject8.Add(StringDecoder.Decode(1164646136 << 4 ^ 1454446446),
                                         Convert.ToString(oleDbDataReader[StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511303004)]));
                        }
                        // Convert.ToInt16 throws OverflowException for values outside -32768 to
                        // 32767.
                        short value24 = Convert.ToInt16(oleDbDataReader[StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100561913)]);
                        jobject8.Add(StringDecoder.Decode(-459297281 ^ -459317083), value24);
                        value12 = Convert.ToString(oleDbDataReader[StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952938579)]);
                        JObject jobject24 = new JObject();
                        jobject24.Add(StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734202640), value12);
                        jobject8.Add(StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259728254), jobject24);
                        value12 = StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33209697);
                        JObject jobject25 = new JObject();
                        jobject25.Add(StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623807216), value12);
                        jobject8.Add(StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895259742), jobject25);
                        string value25 = Convert.ToString(oleDbDataReader[StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643461427)]);
                        jobject8.Add(StringDecoder.Decode(1251109136 >> 6 ^ 19585480), value25);
                        value12 = StringSettings.ProfileName;
                        JObject jobject26 = new JObject();
                        jobject26.Add(StringDecoder.Decode(-1401177042 ^ -1401178078), value12);
                        jobject8.Add(StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734166938), jobject26);
                        double value26 = Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(1879443545 ^ 1879467747)]);
                        // value27 and value28 are both value20, so the two properties get the same
                        // number.
                        double value27 = value20;
                        double value28 = value20;
                        jobject8.Add(StringDecoder.Decode(-1944616155 ^ -1944658469), value26);
                        jobject8.Add(StringDecoder.Decode(-570659787 ^ -570608851), value27);
                        jobject8.Add(StringDecoder.Decode(1241922757 ^ 1241983679), value28);
                        // Four fixed false flags are added to every entry.
                        bool value29 = false;
                        jobject8.Add(StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259653960), value29);
                        bool value30 = false;
                        jobject8.Add(StringDecoder.Decode(586015962 ^ 585939862), value30);
                        double value31 = Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(990159936 >> 6 ^ 15498283)]);
                        jobject8.Add(StringDecoder.Decode(-758617702 ^ -758565132), value31);
                        bool value32 = false;
                        jobject8.Add(StringDecoder.Decode(1411227564 ^ 1411228960), value32);
                        bool value33 = false;
                        jobject8.Add(StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535275344), value33);
                        int value34 = 0;
                        // Applies the same prefix rules as the header scan to every row, adding
                        // the fields to the entry. A stripped name equal to one of the entry's
                        // fixed keys makes Add throw.
                        while (value34 < oleDbDataReader.FieldCount) {
                            string name = oleDbDataReader.GetName(value34);
                            if (name.Substring(0, 2) == StringDecoder.Decode(-570659787 ^ -570683185)) {
                                jobject8.Add(name.Substring(2, name.Length - 2), Convert.ToString(oleDbDataReader[name]));
                            }
                            if (name.Substring(0, 2) == StringDecoder.Decode(586015962 ^ 585996760)) {
                                JObject jobject27 = new JObject();
                                string value35 = StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232591154);
                                string value36 = Convert.ToString(oleDbDataReader[name]);
                                jobject27[value35] = value36;
                                jobject8.Add(name.Substring(2, name.Length - 2), jobject27);
                            }
                            value34++;
                        }
                        jarray3.Add(jobject8);
                    }
                    // The entry array and then the model are attached only after the row loop
                    // ends.
                    jobject3.Add(StringDecoder.Decode(-958320926 ^ -958322316), jarray3);
                    jobject2.Add(StringDecoder.Decode(300211582 >> 5 ^ 9380163), jobject3);
                    // The request is serialised without indentation. Then one fixed text is
                    // replaced by another throughout the JSON, including inside values.
                    string value40 = jobject2.ToString(Formatting.None, new JsonConverter[0]);
                    value40 = value40.Replace(
                                  StringDecoder.Decode(-459297281 ^ -459288331), StringDecoder.Decode(-982309192 ^ -982295672));
                    // Save sends the request. The reply is parsed and a nested boolean read
                    // through three fixed keys; if a key is missing, the indexer yields null and
                    // the next indexer throws.
                    string value41 = k3CloudApiClient.Save(formId, value40);
                    JObject jobject28 = JObject.Parse(value41);
                    bool flag8 = jobject28[StringDecoder.Decode(-1375058067 ^ -1375059837)][StringDecoder.Decode(~-1307809919 ^ 1307811712)][StringDecoder.Decode(
                                     951930285 ^ 951928243)].Value<bool>();
                    if (flag8) {
                        // On success the reply gives an int id and an array. The first element's
                        // field becomes the number used for submit and audit.
                        int value42 = jobject28[StringDecoder.Decode(-1549443950 ^ -1549444228)][StringDecoder.Decode(760075001 >> 2 ^ 190019300)]
                                        .Value<int>();
                        JArray jarray4 = JArray.Parse(jobject28[StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035354236)][StringDecoder.Decode(
                                                          -810081490 ^ -810074990)].ToString());
                        // Only the first saved entity is used, and an empty array makes the index
                        // throw.
                        string value43 = jarray4[0][StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33224051)].ToString();
                        // Submit receives the number wrapped in fixed texts. Its reply is checked
                        // by the same three-key path as the save reply.
                        string value44 = k3CloudApiClient.Submit(formId, StringDecoder.Decode(1264330365 ^ 1264332345) + value43 + StringDecoder.Decode(
                                                    unchecked(-(718374578)) ^ -718376500));
                        // A failed submit returns false with no message of its own, so the caller
                        // writes only its general failure line.
                        if (!JObject.Parse(value44)[StringDecoder.Decode(-1375058067 ^ -1375059837)][StringDecoder.Decode(~-1307809919 ^ 1307811712)][StringDecoder.Decode(
                                951930285 ^ 951928243)].Value<bool>()) {
                            return false;
                        }
                        // Audit runs only after a successful submit and is checked the same way.
                        string value45 = k3CloudApiClient.Audit(formId, StringDecoder.Decode(629784192 >> 5 ^ 19678640) + value43 + StringDecoder.Decode(
                                                   2141654226 << 4 ^ -93269252));
                        if (!JObject.Parse(value45)[StringDecoder.Decode(-1375058067 ^ -1375059837)][StringDecoder.Decode(~-1307809919 ^ 1307811712)][StringDecoder.Decode(
                                951930285 ^ 951928243)].Value<bool>()) {
                            return false;
                        }
                        // Success log line: the id and the number between fixed texts.
                        OwnerForm.txtlog.Text = OwnerForm.txtlog.Text + StringDecoder.Decode(539804118 ^ 539806408) + value42 + StringDecoder.Decode(
                                                     unchecked(-1743631504 + -263379106) ^ -2007008770) + value43 + StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33194065);
                        // When IsPosted is set, the log tab is shown and scrolled to the newest
                        // line.
                        bool value46 = SessionState.IsPosted;
                        if (value46) {
                            OwnerForm.txtlog.Focus();
                            OwnerForm.txtlog.Select(OwnerForm.txtlog.TextLength, 0);
                            OwnerForm.txtlog.ScrollToCaret();
                            OwnerForm.MainTabControl.SelectedIndex = 1;
                        }
                        return true;
                    }
                    // Save failure: HQ is noted in TxtAbort, and the first error message from the
                    // reply goes to Txterr before the error tab is shown.
                    OwnerForm.TxtAbort.Text = OwnerForm.TxtAbort.Text + HQ + StringDecoder.Decode(1164412270 ^ 1164412768);
                    // Only the first error is reported, and an empty error array makes the index
                    // throw.
                    JArray jarray5 = JArray.Parse(jobject28[StringDecoder.Decode(378943817 ^ 378945191)][StringDecoder.Decode(245029868 ^ 245029906)][
                                                      StringDecoder.Decode(~1518635174 ^ -1518633635)].ToString());
                    string value47 = jarray5[0][StringDecoder.Decode(-1770644296 ^ -1770645844)].ToString();
                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + StringDecoder.Decode(-1549443950 ^ -1549435838) + value47 + StringDecoder.Decode(
                                                 -1833269755 ^ -1833270261);
                    OwnerForm.MainTabControl.SelectedIndex = 2;
                    return false;
                }
                // Reached only when the login reply did not hold 1.
                return false;
            } finally {
                if (oleDbConnection != null) {
                    oleDbConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Runs a bill query filtered by Fnumber and Finterid and copies the first result row into
        /// six SessionState fields. It returns true when at least one row comes back. It returns
        /// false with the fields reset when none do, and false with the fields untouched when login
        /// fails.
        /// </summary>
        public bool TryLoadBillHeader(string Fnumber, long Finterid, string FSupplierNumber) {
            string text = "";
            string text2 = "";
            string text3 = "";
            K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
            // Each call makes its own client and login.
            string value = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            // Login succeeds only when this reply property equals 1.
            int num = JObject.Parse(value)[StringDecoder.Decode(~-2086189176 ^ 2086189665)].Value<int>();
            bool result;
            if (num == 1) {
                text = StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591054796);
                text2 = StringDecoder.Decode(-1066751833 ^ -1066666225);
                // Filter text with both arguments spliced in. Example: Fnumber "A1" and Finterid
                // 42 give the first fixed text, A1, the second fixed text and 42; concatenation
                // turns the long into its decimal text.
                text3 = StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883807185) + Fnumber + StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638956857) + Finterid;
                // Request data is empty, and start, limit and count are all sent as 0.
                string requestData = "";
                int start = 0;
                int limit = 0;
                int resultCount = 0;
                JObject jobject = new JObject();
                // The query object carries the form id, the field keys, the filter and the paging
                // values under fixed keys. It is then serialised compactly for ExecuteBillQuery.
                jobject.Add(StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100541689), text);
                jobject.Add(StringDecoder.Decode(1321775076 ^ 1321783728), text2);
                jobject.Add(StringDecoder.Decode(437428798 ^ 437443668), text3);
                jobject.Add(StringDecoder.Decode(-1578886959 ^ -1578867113), requestData);
                jobject.Add(StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144103957), start);
                jobject.Add(StringDecoder.Decode(300211582 >> 5 ^ 9394257), limit);
                jobject.Add(StringDecoder.Decode(1264330365 ^ 1264343219), resultCount);
                string cmdString = jobject.ToString(Formatting.None, new JsonConverter[0]);
                // The reply arrives as rows of objects, and only the first row is read.
                List<List<object>> list = k3CloudApiClient.ExecuteBillQuery(cmdString);
                int count = list.Count;
                bool flag = count >= 1;
                if (flag) {
                    List<object> list2 = list[0];
                    // Positions 0 to 5 follow the field list in text2, and a row with fewer than
                    // six values throws. Convert returns 0 or an empty string for a null value, so
                    // a null field resets its target rather than failing.
                    SessionState.StartTicks = Convert.ToInt64(list2[0]);
                    SessionState.EndTicks = Convert.ToInt64(list2[1]);
                    SessionState.ContactPhone = Convert.ToString(list2[2]);
                    SessionState.ElapsedTicks = Convert.ToInt64(list2[3]);
                    SessionState.TaxRate = Convert.ToDouble(list2[4]);
                    SessionState.DiscountRate = Convert.ToDouble(list2[5]);
                    result = true;
                } else {
                    // Clearing the fields on an empty result keeps values from an earlier call
                    // from being taken for this bill's.
                    SessionState.StartTicks = 0L;
                    SessionState.EndTicks = 0L;
                    SessionState.ContactPhone = "";
                    SessionState.ElapsedTicks = 0L;
                    SessionState.TaxRate = 0.0;
                    SessionState.DiscountRate = 0.0;
                    result = false;
                }
            } else {
                // A failed login leaves SessionState as it was.
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Same flow as TryLoadBillHeader, but with its own form id and field list and a filter
        /// that also includes FMaterialIDNumber. It writes the same six SessionState fields, so
        /// each of the two methods overwrites the other's results.
        /// </summary>
        public bool TryLoadMaterialEntry(string Fnumber, long Finterid, string FMaterialIDNumber) {
            string text = "";
            string text2 = "";
            string text3 = "";
            K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
            string value = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            // The same login check: only the value 1 continues.
            int num = JObject.Parse(value)[StringDecoder.Decode(~-1307809919 ^ 1307810408)].Value<int>();
            bool result;
            if (num == 1) {
                text = StringDecoder.Decode(-958320926 ^ -958285012);
                text2 = StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845484706);
                // Filter text: Fnumber, Finterid and FMaterialIDNumber in that order, among four
                // fixed texts.
                text3 = StringDecoder.Decode(300211582 >> 5 ^ 9395001) + Fnumber + StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232518176) + Finterid + StringDecoder.Decode(
                              -1375058067 ^ -1375001053) + FMaterialIDNumber + StringDecoder.Decode(1560397665 ^ 1560382741);
                string requestData = "";
                int start = 0;
                int limit = 0;
                int resultCount = 0;
                JObject jobject = new JObject();
                jobject.Add(StringDecoder.Decode(1889502137 ^ 1889533437), text);
                jobject.Add(StringDecoder.Decode(1241922757 ^ 1241924241), text2);
                jobject.Add(StringDecoder.Decode(425400566 ^ 425420444), text3);
                jobject.Add(StringDecoder.Decode(1295153676 ^ 1295123594), requestData);
                jobject.Add(StringDecoder.Decode(unchecked(-(643147530)) ^ -643160490), start);
                jobject.Add(StringDecoder.Decode(~1518635174 ^ -1518663197), limit);
                jobject.Add(StringDecoder.Decode(-516919413 ^ -516943547), resultCount);
                string cmdString = jobject.ToString(Formatting.None, new JsonConverter[0]);
                // Only the first returned row is used, and a row needs at least six values.
                List<List<object>> list = k3CloudApiClient.ExecuteBillQuery(cmdString);
                int count = list.Count;
                bool flag = count >= 1;
                if (flag) {
                    // The same positional copy as in TryLoadBillHeader: the field list in text2
                    // must give at least six values per row.
                    List<object> list2 = list[0];
                    SessionState.StartTicks = Convert.ToInt64(list2[0]);
                    SessionState.EndTicks = Convert.ToInt64(list2[1]);
                    SessionState.ContactPhone = Convert.ToString(list2[2]);
                    SessionState.ElapsedTicks = Convert.ToInt64(list2[3]);
                    SessionState.TaxRate = Convert.ToDouble(list2[4]);
                    SessionState.DiscountRate = Convert.ToDouble(list2[5]);
                    result = true;
                } else {
                    // No result resets all six fields, matching TryLoadBillHeader.
                    SessionState.StartTicks = 0L;
                    SessionState.EndTicks = 0L;
                    SessionState.ContactPhone = "";
                    SessionState.ElapsedTicks = 0L;
                    SessionState.TaxRate = 0.0;
                    SessionState.DiscountRate = 0.0;
                    result = false;
                }
            } else {
                // A failed login leaves SessionState unchanged.
                result = false;
            }
            return result;
        }
    }
}
