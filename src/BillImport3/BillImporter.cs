/*
 * Reads rows from an OLE DB source and turns each into a JSON document that is sent to a K3Cloud
 * server through K3CloudApiClient's Save, Submit and Audit calls, reporting progress and errors on
 * ParentForm's controls. RunImport first checks the columns of one query, then runs seven check
 * passes when SessionState.IsApproved is set, and finally runs a main query and calls ImportBill
 * once per row. ImportBill runs a detail query filtered by that row's values, takes header fields
 * from the first detail row and builds one entry per detail row. LoadCustomerCard and D_投诉调查编码_附件
 * run server queries whose results land in SessionState (StartTicks, EndTicks, DiscountRate) and
 * in the detailText and detailId fields. ImportBill reads that state right after calling them for
 * the same row, so each call must come before the reads that use it.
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
using StringDecoder = Resources.StringDecoder;

namespace BillImport3
{
    /// <summary>
    /// Holds no state across runs beyond the form reference and the two detail fields, so one
    /// instance can run RunImport repeatedly; every SQL text, JSON key and message it uses comes
    /// from StringDecoder.urBtFrITOD with an integer key.
    /// </summary>
    internal sealed class BillImporter
    {
        /// <summary>
        /// Must be set before RunImport or ImportBill is called; every progress, log and error
        /// update dereferences it, so a null value ends the run with NullReferenceException at the
        /// first control access.
        /// </summary>
        public MainForm ParentForm;
        /// <summary>
        /// Written only by LoadCustomerCard (the third column of a single-row result, or ""
        /// otherwise) and read by ImportBill right after that call when SessionState.StartTicks is
        /// non-zero.
        /// </summary>
        private string detailText;
        /// <summary>
        /// Paired with detailText: the fourth column of a single-row LoadCustomerCard result, or 0
        /// when the query returns zero rows or more than one.
        /// </summary>
        private long detailId;

        /// <summary>
        /// Runs the whole import in three stages, each on its own OleDbConnection that a finally
        /// block disposes: a column check that stops on any missing column, optional check passes
        /// that stop on any failed row, and the main loop that imports row by row. flag9 carries
        /// the pass or fail result of each stage.
        /// </summary>
        public void RunImport()
        {
            // num4 ends up as the row count of the main query, num3 as an elapsed time from
            // DateDiff, and time1 as the start time used for every status update.
            int num4 = 0;
            double num3 = 0.0;
            DateTime time1 = default(DateTime);
            // One slot per expected column position (0 to 27); slots 13, 21, 22 and 27 are never
            // set and are also skipped when reporting, so only 24 slots matter.
            bool[] flagArray1 = new bool[28];
            // Refuses to start, with an exclamation box, when SessionState.RowCount is above 10
            // and the seventh entry of SessionState.ValidFlags is false; for example RowCount 11
            // with that flag false returns here before the form is touched.
            if (SessionState.RowCount > 10 && !SessionState.ValidFlags[6])
            {
                MessageBox.Show(StringDecoder.urBtFrITOD(-553220053 ^ -553220053), StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36376528), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // Taken before any work so the elapsed time shown later covers the column check and
            // the check passes as well as the main loop.
            time1 = DateTime.Now;
            this.ParentForm.Lb.Visible = true;
            this.ParentForm.Lb.Text = StringDecoder.urBtFrITOD(-570659787 ^ -570659815);
            // Both text boxes are cleared and then seeded with two fixed lines each, so text from
            // an earlier run never mixes with this one.
            this.ParentForm.Txterr.Text = "";
            this.ParentForm.txtlog.Text = "";
            this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(-936252426 ^ -936020604);
            this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(-936252426 ^ -936252498);
            this.ParentForm.Txterr.Refresh();
            this.ParentForm.txtlog.Text = this.ParentForm.txtlog.Text + StringDecoder.urBtFrITOD(539804118 ^ 539516836);
            this.ParentForm.txtlog.Text = this.ParentForm.txtlog.Text + StringDecoder.urBtFrITOD(-1076029917 ^ -1076029829);
            this.ParentForm.txtlog.Refresh();
            // Starts as true and is set to false by any missing column; it is reset to true before
            // the check passes.
            bool flag9 = true;
            this.ParentForm.Lb.Refresh();
            this.ParentForm.Refresh();

            string text22;
            OleDbCommand command1;
            OleDbDataReader reader1;
            DataTable table1;
            // Convert.ToString is applied to SessionState.ServerVersion because the value is used
            // as the connection string here and in every other stage.
            OleDbConnection connection2 = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
            try
            {
                connection2.Open();
                // The query text is built from three pieces with SessionState.ClientVersion
                // inserted between them; no escaping is applied to that value.
                text22 = StringDecoder.urBtFrITOD(-74199989 ^ -74202585);
                text22 = text22 + StringDecoder.urBtFrITOD(unchecked(-(-1035356050)) ^ 1035356438) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-845747266 ^ -845748952);
                command1 = new OleDbCommand(Convert.ToString(text22), connection2);
                // An OleDb CommandTimeout of 0 means the command waits without limit instead of
                // failing after the default interval.
                command1.CommandTimeout = 0;
                reader1 = command1.ExecuteReader();
                table1 = new DataTable();
                // Only table1.Columns is inspected below; the loaded rows are never read, so the
                // query serves to expose its column names.
                table1.Load(reader1);

                // Maps a dictionary index to a slot in flagArray1; index 13 maps to slot 14 and
                // index 20 maps to slot 23, which is how slots 13, 21 and 22 stay unused.
                int[] flagIndex = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 14, 15, 16, 17, 18, 19, 20, 23, 24, 25, 26 };
                for (int num44 = 0; num44 <= table1.Columns.Count - 1; num44++)
                {
                    string columnName = table1.Columns[num44].ColumnName;
                    if (columnName == null)
                    {
                        continue;
                    }
                    // The map is built once, the first time any column is examined while
                    // ColumnMap.cm is null, and reused by later columns and later runs.
                    if (ColumnMap.cm == null)
                    {
                        int[] keyCodes = new int[]
                        {
                            425400566 ^ 425424494,
                            990159936 >> 6 ^ 15498289,
                            1164412270 ^ 1164431044,
                            2141654226 << 4 ^ -93319300,
                            unchecked(-(224897777)) ^ -224887801,
                            -549623992 << 4 ^ -204072390,
                            1261092703 ^ -1175760163 ^ -222215496,
                            -58953222 ^ 1222188845 ^ -1264205429,
                            936446317 << 2 ^ -549185310,
                            1437600474 ^ -1894121271 ^ -626367243,
                            1513663460 ^ 1513669914,
                            -74199989 ^ -74210565,
                            1508635977 ^ 1508629517,
                            1604961519 ^ 1604954681,
                            -1066751833 ^ -1066746977,
                            unchecked(-2094072618 - 505633302) ^ 1695271986,
                            -845747266 ^ -845757746,
                            420268606 << 5 ^ 563690936,
                            -758617702 ^ -758639842,
                            -1967494588 ^ -1967471242,
                            -122797193 ^ -122755023,
                            -908130927 ^ -908105085,
                            1557292096 ^ 1557309154,
                            -1833269755 ^ -1833300147
                        };
                        // Each decoded key text maps to its position 0 to 23; Dictionary.Add
                        // throws ArgumentException if two keys decode to the same text.
                        Dictionary<string, int> dictionary1 = new Dictionary<string, int>(24);
                        for (int i = 0; i < keyCodes.Length; i++)
                        {
                            dictionary1.Add(StringDecoder.urBtFrITOD(keyCodes[i]), i);
                        }
                        ColumnMap.cm = dictionary1;
                    }
                    int num42;
                    // A column absent from the map is ignored; a mapped column sets its slot, so a
                    // column whose map index is 13 sets flagArray1[14]. The range check keeps
                    // flagIndex from being indexed out of bounds if ColumnMap.cm holds other
                    // values.
                    if (ColumnMap.cm.TryGetValue(columnName, out num42) && num42 >= 0 && num42 < flagIndex.Length)
                    {
                        flagArray1[flagIndex[num42]] = true;
                    }
                }

                // Every slot still false produces one message line; slots 13, 21, 22 and 27 reach
                // the default branch and add nothing, so with all columns present the error box
                // only holds its two seed lines.
                for (int num10 = 0; num10 <= flagArray1.Length - 1; num10++)
                {
                    if (flagArray1[num10])
                    {
                        continue;
                    }
                    int messageKey;
                    // Each case selects the decoding key of the message for one slot; the message
                    // text itself is appended after the switch.
                    switch (num10)
                    {
                        case 0: messageKey = -1967494588 ^ -1967520422; break;
                        case 1: messageKey = 1897733698 << 4 ^ 298945382; break;
                        case 2: messageKey = 751647727 ^ 751661101; break;
                        case 3: messageKey = -908130927 ^ -908081341; break;
                        case 4: messageKey = -2018711621 ^ -145001115 ^ 1895283530; break;
                        case 5: messageKey = unchecked(47627905 + -1307333367) ^ -1259731894; break;
                        case 6: messageKey = unchecked(-(1487481694)) ^ -1487510454; break;
                        case 7: messageKey = -976626665 ^ -976654979; break;
                        case 8: messageKey = unchecked(-1386725872 + -1758807913) ^ 1149422537; break;
                        case 9: messageKey = -1066751833 ^ -1066739669; break;
                        case 10: messageKey = -958320926 ^ -958308858; break;
                        case 11: messageKey = -1967494588 ^ -1967520302; break;
                        case 12: messageKey = -1458983880 ^ -1983958851 ^ 548845301; break;
                        case 14: messageKey = unchecked(2006814897 - -619221261) ^ -1668918910; break;
                        case 15: messageKey = -12474357 ^ -12468909; break;
                        case 16: messageKey = -9192908 >> 6 ^ -147888; break;
                        case 17: messageKey = unchecked(51857068 - 526615493) ^ -474748901; break;
                        case 18: messageKey = 1411227564 ^ 1411244086; break;
                        case 19: messageKey = -1770644296 ^ -1770626178; break;
                        case 20: messageKey = -217439239 ^ -217410759; break;
                        case 23: messageKey = 539804118 ^ 539781770; break;
                        case 24: messageKey = unchecked(-27575765 + -8800791) ^ -36404948; break;
                        case 25: messageKey = unchecked(922480922 - -296287536) ^ 1218719122; break;
                        case 26: messageKey = 378943817 ^ 378975067; break;
                        default: continue;
                    }
                    this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(messageKey);
                    // One missing column is enough to stop the import after all missing columns
                    // have been listed.
                    flag9 = false;
                }
                // Reached only when no exception was thrown; on an exception the finally block
                // still disposes the connection but the reader and table are left to it.
                table1.Dispose();
                reader1.Close();
            }
            finally
            {
                if (connection2 != null)
                {
                    connection2.Dispose();
                }
            }

            // A failed column check shows a box, clears Lb and returns before the check passes or
            // the main import can run.
            if (!flag9)
            {
                Interaction.MsgBox(StringDecoder.urBtFrITOD(unchecked(-(1591876197)) ^ -1591874927), MsgBoxStyle.OkOnly, StringDecoder.urBtFrITOD(-1014904730 ^ -1014904766));
                this.ParentForm.Lb.Text = "";
                this.ParentForm.Lb.Refresh();
                this.ParentForm.Refresh();
                return;
            }

            // Reset so the check passes below report only their own failures.
            flag9 = true;
            // The seven check passes run only when this flag is set; otherwise the main import
            // starts right after the column check.
            if (SessionState.IsApproved)
            {
                connection2 = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
                try
                {
                    connection2.Open();

                    // Each pass builds a query from three decoded pieces around
                    // SessionState.ClientVersion, reads every row and records a failure per row
                    // instead of stopping at the first.
                    text22 = StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551303743);
                    text22 = text22 + StringDecoder.urBtFrITOD(-74199989 ^ -74202345) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(unchecked(-(-1922514242)) ^ 1922545248);
                    command1 = new OleDbCommand(Convert.ToString(text22), connection2);
                    reader1 = command1.ExecuteReader();
                    this.ParentForm.Lb.Text = StringDecoder.urBtFrITOD(-976626665 ^ -976659377);
                    this.ParentForm.Lb.Refresh();
                    // Application.DoEvents inside each loop keeps the form painting and responding
                    // while a long result set is walked row by row.
                    while (reader1.Read())
                    {
                        Application.DoEvents();
                        // The failure branch runs when ErpGateway.TryLoadBill2 returns false for
                        // the two column values of this row; the fourth argument differs by pass:
                        // IntSettings2.MaxRetryCount here, 1 in the next two passes, then
                        // IntSettings2.aurp2kQuyg and IntSettings2.PollIntervalMs.
                        if (!ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(1164412270 ^ 1164429582), Convert.ToString(reader1[StringDecoder.urBtFrITOD(-15295715 ^ -15281993)]), Convert.ToString(reader1[StringDecoder.urBtFrITOD(-553220053 ^ -553245843)]), IntSettings2.MaxRetryCount))
                        {
                            // The first two passes call AppendError with false, so their failures
                            // do not switch the tab; the later passes pass true.
                            this.AppendError(StringDecoder.urBtFrITOD(~-1307809919 ^ 1307809182) + Convert.ToString(reader1[StringDecoder.urBtFrITOD(-891464673 ^ -891478091)]) + StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138918116), false);
                            flag9 = false;
                            Application.DoEvents();
                        }
                    }
                    // The reader must be closed before command1 runs its next text, because the
                    // connection cannot serve a new command while a reader is open on it.
                    reader1.Close();

                    text22 = StringDecoder.urBtFrITOD(-217439239 ^ -217370217);
                    text22 = text22 + StringDecoder.urBtFrITOD(1050486580 ^ 1050486888) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(unchecked(-(643147530)) ^ -643130360);
                    // The same command object is reused with new text for each remaining pass;
                    // only its CommandText changes.
                    command1.CommandText = Convert.ToString(text22);
                    reader1 = command1.ExecuteReader();
                    this.ParentForm.Lb.Text = StringDecoder.urBtFrITOD(-15295715 ^ -15311311);
                    this.ParentForm.Lb.Refresh();
                    while (reader1.Read())
                    {
                        Application.DoEvents();
                        if (!ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(1164412270 ^ 1164391988), Convert.ToString(reader1[StringDecoder.urBtFrITOD(936446317 << 2 ^ -549132312)]), Convert.ToString(reader1[StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626351787)]), 1))
                        {
                            this.AppendError(StringDecoder.urBtFrITOD(-982309192 ^ -982308008) + Convert.ToString(reader1[StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626341809)]) + StringDecoder.urBtFrITOD(463176879 ^ 463159791), false);
                            flag9 = false;
                            Application.DoEvents();
                        }
                    }
                    reader1.Close();

                    text22 = StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883786221);
                    text22 = text22 + StringDecoder.urBtFrITOD(425400566 ^ 425400234) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(1651179206 ^ 1651144164);
                    command1.CommandText = Convert.ToString(text22);
                    reader1 = command1.ExecuteReader();
                    this.ParentForm.Lb.Text = StringDecoder.urBtFrITOD(unchecked(-(-1035356050)) ^ 1035358436);
                    this.ParentForm.Lb.Refresh();
                    while (reader1.Read())
                    {
                        Application.DoEvents();
                        if (!ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551370637), Convert.ToString(reader1[StringDecoder.urBtFrITOD(unchecked(-(224897777)) ^ -224904207)]), Convert.ToString(reader1[StringDecoder.urBtFrITOD(unchecked(-(1591876197)) ^ -1591914787)]), 1))
                        {
                            this.AppendError(Convert.ToString(reader1[StringDecoder.urBtFrITOD(-549623992 << 4 ^ -204072322)]) + StringDecoder.urBtFrITOD(751647727 ^ 751651095), true);
                            flag9 = false;
                            Application.DoEvents();
                        }
                    }
                    reader1.Close();

                    text22 = StringDecoder.urBtFrITOD(-122797193 ^ -122753199);
                    text22 = text22 + StringDecoder.urBtFrITOD(-1770644296 ^ -1770646556) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-12474357 ^ -12461207);
                    command1.CommandText = Convert.ToString(text22);
                    reader1 = command1.ExecuteReader();
                    this.ParentForm.Lb.Text = StringDecoder.urBtFrITOD(-1549443950 ^ -1549455592);
                    this.ParentForm.Lb.Refresh();
                    while (reader1.Read())
                    {
                        Application.DoEvents();
                        // This pass uses ErpGateway.QueryFirstValue instead of TryLoadBill2 and
                        // treats an empty result as a failure; a result of null would not equal ""
                        // and would pass.
                        string text1 = ErpGateway.QueryFirstValue(Convert.ToString(reader1[StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259731654)]), StringDecoder.urBtFrITOD(unchecked(-(1535323844)) ^ -1535335776), Convert.ToString(reader1[StringDecoder.urBtFrITOD(~971459849 ^ -971499088)]));
                        if (text1 == "")
                        {
                            this.AppendError(StringDecoder.urBtFrITOD(672908641 ^ 672909441) + Convert.ToString(reader1[StringDecoder.urBtFrITOD(425400566 ^ 425424454)]) + StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626361931), true);
                            flag9 = false;
                            Application.DoEvents();
                        }
                    }
                    reader1.Close();

                    text22 = StringDecoder.urBtFrITOD(unchecked(-(718374578)) ^ -718351284);
                    text22 = text22 + StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36372664) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(~-1307809919 ^ 1307831404);
                    command1.CommandText = Convert.ToString(text22);
                    reader1 = command1.ExecuteReader();
                    this.ParentForm.Lb.Text = StringDecoder.urBtFrITOD(-982309192 ^ -982303088);
                    this.ParentForm.Lb.Refresh();
                    while (reader1.Read())
                    {
                        Application.DoEvents();
                        if (!ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007012618), Convert.ToString(reader1[StringDecoder.urBtFrITOD(-217439239 ^ -217440593)]), Convert.ToString(reader1[StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -170578)]), IntSettings2.aurp2kQuyg))
                        {
                            this.AppendError(StringDecoder.urBtFrITOD(-1401177042 ^ -1401179698) + Convert.ToString(reader1[StringDecoder.urBtFrITOD(936446317 << 2 ^ -549185310)]) + StringDecoder.urBtFrITOD(-845747266 ^ -845745166), true);
                            flag9 = false;
                            Application.DoEvents();
                        }
                    }
                    reader1.Close();

                    text22 = StringDecoder.urBtFrITOD(951930285 ^ 951967889);
                    text22 = text22 + StringDecoder.urBtFrITOD(unchecked(-(1591876197)) ^ -1591874873) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-982309192 ^ -982297918);
                    command1.CommandText = Convert.ToString(text22);
                    reader1 = command1.ExecuteReader();
                    this.ParentForm.Lb.Text = StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623835738);
                    this.ParentForm.Lb.Refresh();
                    while (reader1.Read())
                    {
                        Application.DoEvents();
                        if (!ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(unchecked(-(-1035356050)) ^ 1035358642), Convert.ToString(reader1[StringDecoder.urBtFrITOD(-1967494588 ^ -1967504564)]), Convert.ToString(reader1[StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33171737)]), IntSettings2.PollIntervalMs))
                        {
                            this.AppendError(StringDecoder.urBtFrITOD(unchecked(-(643147530)) ^ -643148522) + Convert.ToString(reader1[StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24634020)]) + StringDecoder.urBtFrITOD(-570659787 ^ -570681213), true);
                            flag9 = false;
                            Application.DoEvents();
                        }
                    }
                    reader1.Close();

                    text22 = StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136392083);
                    text22 = text22 + StringDecoder.urBtFrITOD(564799343 ^ 564799539) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222204558);
                    command1.CommandText = Convert.ToString(text22);
                    reader1 = command1.ExecuteReader();
                    this.ParentForm.Lb.Text = StringDecoder.urBtFrITOD(1787225619 ^ 1787193099);
                    this.ParentForm.Lb.Refresh();
                    while (reader1.Read())
                    {
                        // LoadCustomerCard writes SessionState.StartTicks for this row; a value of
                        // 0 afterwards counts as failure. When its login check fails it leaves
                        // StartTicks as an earlier call set it, so the check below then sees that
                        // earlier value.
                        this.LoadCustomerCard(reader1[StringDecoder.urBtFrITOD(unchecked(-(-1232592190)) ^ 1232578374)].ToString(), Convert.ToInt64(reader1[StringDecoder.urBtFrITOD(751647727 ^ 751649131)]));
                        if (SessionState.StartTicks == 0L)
                        {
                            this.AppendError(StringDecoder.urBtFrITOD(-570659787 ^ -570681779) + Convert.ToString(reader1[StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136595815)]) + StringDecoder.urBtFrITOD(1560397665 ^ 1560364617) + Convert.ToString(reader1[StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474761117)]) + StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259672900), true);
                            Application.DoEvents();
                            flag9 = false;
                        }
                    }
                    reader1.Close();

                    // Any failure in the seven passes ends the run here: the error tab is selected
                    // and the main import never starts; the finally block still disposes the
                    // connection.
                    if (!flag9)
                    {
                        this.ParentForm.Lb.Text = "";
                        this.AppendError(StringDecoder.urBtFrITOD(unchecked(-(-1232592190)) ^ 1232589550), false);
                        Interaction.MsgBox(StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9382165), MsgBoxStyle.OkOnly, StringDecoder.urBtFrITOD(unchecked(-(643147530)) ^ -643147566));
                        this.ParentForm.MainTabControl.SelectedIndex = 2;
                        return;
                    }
                    command1.Dispose();
                }
                finally
                {
                    if (connection2 != null)
                    {
                        connection2.Dispose();
                    }
                }
            }

            // The main stage opens its own connection, so it does not depend on the check passes
            // having run.
            connection2 = new OleDbConnection(SessionState.ServerVersion);
            try
            {
                connection2.Open();
                // The main query is built from four decoded pieces with SessionState.ClientVersion
                // after the first.
                text22 = StringDecoder.urBtFrITOD(1889502137 ^ 1889213811) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-1066751833 ^ -1066746551);
                text22 = text22 + StringDecoder.urBtFrITOD(unchecked(-(1591876197)) ^ -1591897911);
                text22 = text22 + StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007038028);
                text22 = text22 + StringDecoder.urBtFrITOD(1604961519 ^ 1604938041);
                command1 = new OleDbCommand(text22, connection2);
                reader1 = command1.ExecuteReader();
                table1 = new DataTable();
                table1.Load(reader1);
                // The rows are loaded into a DataTable only to count them, because the data reader
                // is forward-only and cannot report its length in advance.
                num4 = table1.Rows.Count;
                table1.Dispose();
                // The same command is run a second time to get a fresh reader for the import loop,
                // since the first one was read to its end by DataTable.Load.
                reader1 = command1.ExecuteReader();
                // With zero rows the progress indicator is left as it was and the loop below does
                // nothing; for 20 rows Maximum becomes 20 and Value climbs from 1 to 20.
                if (num4 > 0)
                {
                    this.ParentForm.ProgressIndicator.Maximum = num4;
                    this.ParentForm.ProgressIndicator.Visible = true;
                    this.ParentForm.Lb.Visible = true;
                }
                // Cleared before the first row so that any code reading SessionState.IsDirty
                // during the loop sees false.
                SessionState.IsDirty = false;
                int num45 = 1;
                while (reader1.Read())
                {
                    // Shows the current row and the total, for example row 3 of 20, between three
                    // decoded text pieces.
                    this.ParentForm.Lb.Text = StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144080137) + Convert.ToString(num45) + StringDecoder.urBtFrITOD(unchecked(-(-1232592190)) ^ 1232578778) + Convert.ToString(num4) + StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952957171);
                    this.ParentForm.Lb.Refresh();
                    this.ParentForm.ProgressIndicator.Value = num45;
                    this.ParentForm.ProgressIndicator.Refresh();
                    bool imported;
                    // Any exception from ImportBill, such as a conversion error, a JSON shape the
                    // parser does not expect or a failed HTTP call, is turned into false so that
                    // one bad row does not stop the rest.
                    try
                    {
                        imported = this.ImportBill(Convert.ToString(reader1[StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548812739)]), Convert.ToString(reader1[StringDecoder.urBtFrITOD(437428798 ^ 437439654)]), Convert.ToString(reader1[StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735724986)]), Convert.ToString(reader1[StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19662430)]), Convert.ToString(reader1[StringDecoder.urBtFrITOD(-1578886959 ^ -1578863057)]));
                    }
                    catch (Exception)
                    {
                        imported = false;
                    }
                    if (!imported)
                    {
                        Application.DoEvents();
                        this.AppendError(StringDecoder.urBtFrITOD(-549623992 << 4 ^ -204048032) + Convert.ToString(reader1[StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895300222)]) + StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19749232), true);
                    }
                    // The elapsed value comes from DateDiff between time1 and now using a decoded
                    // interval name, and is divided by 60.0 before it is formatted with a decoded
                    // pattern.
                    num3 = DateAndTime.DateDiff(StringDecoder.urBtFrITOD(-15295715 ^ -15297233), time1, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                    this.ParentForm.StatusLabel.Text = StringDecoder.urBtFrITOD(-516919413 ^ -516922957) + Strings.Format(num3 / 60.0, StringDecoder.urBtFrITOD(2141654226 << 4 ^ -93273246)) + StringDecoder.urBtFrITOD(-845747266 ^ -845748764);
                    this.ParentForm.Refresh();
                    num45++;
                }
                // Computed once more after the loop so the final status reflects the last row,
                // then the progress indicator is hidden.
                num3 = DateAndTime.DateDiff(StringDecoder.urBtFrITOD(1740485071 ^ 1740488701), time1, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                this.ParentForm.StatusLabel.Text = StringDecoder.urBtFrITOD(1513663460 ^ 1513661916) + Strings.Format(num3 / 60.0, StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136617309)) + StringDecoder.urBtFrITOD(751647727 ^ 751646133);
                this.ParentForm.ProgressIndicator.Visible = false;
                this.ParentForm.Lb.Text = StringDecoder.urBtFrITOD(-12474357 ^ -12460497);
                reader1.Close();
            }
            finally
            {
                if (connection2 != null)
                {
                    connection2.Dispose();
                }
            }
            // Runs after the connection is disposed, so the status includes the time spent closing
            // it; an exception escaping the try skips this update.
            num3 = DateAndTime.DateDiff(StringDecoder.urBtFrITOD(-1223389719 ^ -1223392293), time1, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
            this.ParentForm.StatusLabel.Text = StringDecoder.urBtFrITOD(-12474357 ^ -12474829) + Strings.Format(num3 / 60.0, StringDecoder.urBtFrITOD(1560397665 ^ 1560398115)) + StringDecoder.urBtFrITOD(-1014904730 ^ -1014905284);
            this.ParentForm.Lb.Refresh();
        }

        /// <summary>
        /// Appends text as is, with no line break added, so callers put any separator in the text
        /// itself. With showErrorTab true the tab at index 2 is selected; in every case the caret
        /// moves to the end so the newest text is scrolled into view.
        /// </summary>
        private void AppendError(string text, bool showErrorTab)
        {
            this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + text;
            this.ParentForm.Txterr.Refresh();
            if (showErrorTab)
            {
                this.ParentForm.MainTabControl.SelectedIndex = 2;
            }
            this.ParentForm.Txterr.Focus();
            // Selecting a zero-length range at TextLength puts the caret after the last character,
            // which ScrollToCaret then brings into view.
            this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
            this.ParentForm.Txterr.ScrollToCaret();
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example
        /// a'b becomes a''b. Null is returned as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Builds one bill from the detail rows that match num, bzl and tssj, saves it, then
        /// submits and audits it. Returns true only when the save, submit and audit report success.
        /// </summary>
        private bool ImportBill(string num, string xm, string bzl, string tssj, string hm)
        {
            // The log line records the time and bzl before any database or server work, so a row
            // that fails later still leaves a log entry.
            this.ParentForm.txtlog.Text = this.ParentForm.txtlog.Text + Convert.ToString(DateTime.Now) + StringDecoder.urBtFrITOD(425400566 ^ 425394502) + bzl + StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19549098);
            OleDbConnection connection2 = new OleDbConnection(SessionState.ServerVersion);
            try
            {
                connection2.Open();
                string text1 = StringDecoder.urBtFrITOD(1314915865 ^ 1314922463);
                // The detail query is built from decoded pieces with SessionState.ClientVersion,
                // then filtered by num, bzl and tssj, each passed through EscapeSql.
                text1 = text1 + StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548832603) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626387997);
                text1 = text1 + StringDecoder.urBtFrITOD(446273902 ^ 446498376) + EscapeSql(num) + StringDecoder.urBtFrITOD(463176879 ^ 463205111) + EscapeSql(bzl) + StringDecoder.urBtFrITOD(-570659787 ^ -570631337) + EscapeSql(tssj) + StringDecoder.urBtFrITOD(-891464673 ^ -891478421);
                OleDbCommand command1 = new OleDbCommand(text1, connection2);
                OleDbDataReader reader1 = command1.ExecuteReader();
                // A new client and a login check are made for each imported row; when the login
                // result field is not 1 the method returns false and the finally block disposes
                // the connection.
                K3CloudApiClient client1 = new K3CloudApiClient(SessionState.ServerAddress);
                string text2 = client1.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
                if (JObject.Parse(text2)[StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275199345)].Value<int>() != 1)
                {
                    return false;
                }

                // Used as the first argument of Save, Submit and Audit, so all three calls go to
                // the same target.
                string text4 = StringDecoder.urBtFrITOD(1513663460 ^ 1513733932);
                // array1 stays empty and is added under obj5 as is; array2 holds a single fixed
                // object.
                JArray array1 = new JArray();
                JArray array2 = new JArray();
                JObject obj4 = new JObject();
                obj4.Add(StringDecoder.urBtFrITOD(unchecked(-(-222785620)) ^ 222786052), StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548858423));
                array2.Add(obj4);

                JObject obj5 = new JObject();
                // obj5 is the outer request object; model is attached to it under a decoded key
                // only after all detail rows have been read.
                obj5.Add(StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262130188), array1);
                obj5.Add(StringDecoder.urBtFrITOD(-845747266 ^ -845747938), array2);
                obj5.Add(StringDecoder.urBtFrITOD(-1066751833 ^ -1066751389), StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734202238));
                obj5.Add(StringDecoder.urBtFrITOD(1411227564 ^ 1411226958), "");
                obj5.Add(StringDecoder.urBtFrITOD(-140707255 ^ -140707659), StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007011168));
                obj5.Add(StringDecoder.urBtFrITOD(unchecked(-(1591876197)) ^ -1591875919), StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087958486));
                obj5.Add(StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33194257), StringDecoder.urBtFrITOD(unchecked(-(-788213537)) ^ 788213059));
                obj5.Add(StringDecoder.urBtFrITOD(-1401177042 ^ -1401176252), StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15470835));
                obj5.Add(StringDecoder.urBtFrITOD(1879443545 ^ 1879444447), StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952930151));
                obj5.Add(StringDecoder.urBtFrITOD(-1833269755 ^ -1833269847), StringDecoder.urBtFrITOD(unchecked(-(-1232592190)) ^ 1232579578));
                obj5.Add(StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264227047), StringDecoder.urBtFrITOD(-459297281 ^ -459296867));

                // The first property of model is set to 0, and bzl is added only when
                // SessionState.Priority is 0.
                JObject model = new JObject();
                model.Add(StringDecoder.urBtFrITOD(1314915865 ^ 1314917645), 0);
                if (SessionState.Priority == 0)
                {
                    model.Add(StringDecoder.urBtFrITOD(unchecked(-(-788213537)) ^ 788224013), bzl);
                }
                model.Add(StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734190594), xm);
                model.Add(StringDecoder.urBtFrITOD(-1375058067 ^ -1374989385), StringDecoder.urBtFrITOD(-1401177042 ^ -1401188212));
                model.Add(StringDecoder.urBtFrITOD(-936252426 ^ -936313062), StringDecoder.urBtFrITOD(1508635977 ^ 1508638631));
                model.Add(StringDecoder.urBtFrITOD(1164412270 ^ 1164399000), StringDecoder.urBtFrITOD(1560397665 ^ 1560399247));
                // obj6 wraps num and is added under several keys; Newtonsoft copies a token that
                // already has a parent, so each placement holds its own copy.
                JObject obj6 = new JObject();
                obj6.Add(StringDecoder.urBtFrITOD(-1967494588 ^ -1967493560), num);
                model.Add(StringDecoder.urBtFrITOD(-853083340 ^ -853111336), obj6);
                model.Add(StringDecoder.urBtFrITOD(586015962 ^ 585953316), StringDecoder.urBtFrITOD(1321775076 ^ 1321774474));
                model.Add(StringDecoder.urBtFrITOD(unchecked(-(-222785620)) ^ 222822174), obj6);
                model.Add(StringDecoder.urBtFrITOD(1612404971 ^ 1612437479), obj6);
                // obj7 wraps tssj and is placed under four keys in the same way as obj6.
                JObject obj7 = new JObject();
                obj7.Add(StringDecoder.urBtFrITOD(-1076029917 ^ -1076030929), tssj);
                model.Add(StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9319421), obj7);
                model.Add(StringDecoder.urBtFrITOD(~-836359424 ^ 836313057), StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275145851));
                model.Add(StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15533985), obj7);
                model.Add(StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120541855), obj7);
                model.Add(StringDecoder.urBtFrITOD(1164412270 ^ 1164349476), obj7);

                // header is filled only from the first detail row; with no detail rows model gets
                // no header and an empty entries array, and the request is still sent to Save.
                JObject header = new JObject();
                JArray entries = new JArray();
                int rowNumber = 0;
                while (reader1.Read())
                {
                    rowNumber++;
                    JObject entry = new JObject();
                    // Header fields come from the first detail row only; later rows add entries
                    // but never change the header.
                    if (rowNumber == 1)
                    {
                        JObject obj8 = new JObject();
                        obj8.Add(StringDecoder.urBtFrITOD(-1076029917 ^ -1076030929), Convert.ToString(reader1[StringDecoder.urBtFrITOD(unchecked(-(643147530)) ^ -643155996)]));
                        model.Add(StringDecoder.urBtFrITOD(-936252426 ^ -936272822), obj8);

                        JObject obj9 = new JObject();
                        // The second argument of QueryFirstValue is the num passed to this method,
                        // not a value read from the detail row.
                        obj9.Add(StringDecoder.urBtFrITOD(~971459849 ^ -971458822), ErpGateway.QueryFirstValue(Convert.ToString(reader1[StringDecoder.urBtFrITOD(565976776 ^ 565997688)]), StringDecoder.urBtFrITOD(1506986634 ^ 1506982166), num));
                        model.Add(StringDecoder.urBtFrITOD(-1804364295 ^ -1804344803), obj9);

                        JObject obj10 = new JObject();
                        // hm, which comes from the main row rather than the detail row, is looked
                        // up through ErpGateway.QueryFirstInt and the result is placed under two
                        // keys.
                        obj10.Add(StringDecoder.urBtFrITOD(-1770644296 ^ -1770650020), ErpGateway.QueryFirstInt(hm));
                        model.Add(StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631605406), obj10);
                        model.Add(StringDecoder.urBtFrITOD(1456900792 ^ 1456902570), obj10);
                        model.Add(StringDecoder.urBtFrITOD(-74199989 ^ -74204375), StringDecoder.urBtFrITOD(-15295715 ^ -15301577));
                        model.Add(StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764912333), obj6);

                        JObject obj11 = new JObject();
                        obj11.Add(StringDecoder.urBtFrITOD(-1025690180 ^ -1025691216), Convert.ToString(reader1[StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36425144)]));
                        header.Add(StringDecoder.urBtFrITOD(-936252426 ^ -936304354), obj6);
                        header.Add(StringDecoder.urBtFrITOD(-1833269755 ^ -1833299937), obj11);
                        header.Add(StringDecoder.urBtFrITOD(-15295715 ^ -15331849), true);
                        header.Add(StringDecoder.urBtFrITOD(unchecked(922480922 - -296287536) ^ 1218837444), StringDecoder.urBtFrITOD(~1518635174 ^ -1518639569));

                        JObject obj12 = new JObject();
                        obj12.Add(StringDecoder.urBtFrITOD(1314915865 ^ 1314914837), ErpGateway.FindBillNumber(num));
                        header.Add(StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 727795993), obj12);

                        JObject obj13 = new JObject();
                        obj13.Add(StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 727780671), StringDecoder.urBtFrITOD(unchecked(-(-788213537)) ^ 788242831));
                        header.Add(StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298937004), obj13);

                        JObject obj14 = new JObject();
                        obj14.Add(StringDecoder.urBtFrITOD(~-2086189176 ^ 2086190203), Convert.ToString(reader1[StringDecoder.urBtFrITOD(-958320926 ^ -958272448)]));
                        header.Add(StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 727796085), obj14);

                        double num9 = Convert.ToDouble(reader1[StringDecoder.urBtFrITOD(-1644715538 ^ -1644753188)]);
                        header.Add(StringDecoder.urBtFrITOD(1879443545 ^ 1879475871), num9);
                        header.Add(StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138915716), true);
                        model.Add(StringDecoder.urBtFrITOD(1560397665 ^ 1560335057), header);

                        // Columns whose names start with one of two decoded two-character prefixes
                        // are copied onto model under the rest of the name, either as a plain
                        // string or wrapped in an object. Every column name must be at least two
                        // characters long, or Substring throws, and a stripped name that matches
                        // an existing model key makes JObject.Add throw.
                        for (int num23 = 0; num23 < reader1.FieldCount; num23++)
                        {
                            string text13 = reader1.GetName(num23);
                            if (text13.Substring(0, 2) == StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -149838))
                            {
                                model.Add(text13.Substring(2, text13.Length - 2), Convert.ToString(reader1[text13]));
                            }
                            if (text13.Substring(0, 2) == StringDecoder.urBtFrITOD(-758617702 ^ -758640136))
                            {
                                JObject obj15 = new JObject();
                                obj15[StringDecoder.urBtFrITOD(-936252426 ^ -936251398)] = Convert.ToString(reader1[text13]);
                                model.Add(text13.Substring(2, text13.Length - 2), obj15);
                            }
                        }
                    }

                    // Everything from here to the Add into entries runs for every detail row,
                    // including the first.
                    entry.Add(StringDecoder.urBtFrITOD(unchecked(-666112423 - -1298223318) ^ 632142299), StringDecoder.urBtFrITOD(1824279551 ^ 1824293059));
                    JObject obj16 = new JObject();
                    obj16.Add(StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33195603), Convert.ToString(reader1[StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9375715)]));
                    entry.Add(StringDecoder.urBtFrITOD(unchecked(-(224897777)) ^ -224907911), obj16);
                    // The result of TryLoadBill2 is not checked here, so a false result does not
                    // stop the entry from being built.
                    ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(-845747266 ^ -845742690), Convert.ToString(reader1[StringDecoder.urBtFrITOD(unchecked(-(-1922514242)) ^ 1922503754)]), num, IntSettings2.PollIntervalMs);

                    // obj17 holds StringSettings.ChannelName and is placed under four keys of each
                    // entry.
                    JObject obj17 = new JObject();
                    obj17.Add(StringDecoder.urBtFrITOD(-1833269755 ^ -1833270775), StringSettings.ChannelName);
                    entry.Add(StringDecoder.urBtFrITOD(1513663460 ^ 1513673588), obj17);
                    entry.Add(StringDecoder.urBtFrITOD(-982309192 ^ -982270348), obj17);

                    JObject obj18 = new JObject();
                    obj18.Add(StringDecoder.urBtFrITOD(245029868 ^ 245030880), StringSettings.EndpointUrl);
                    entry.Add(StringDecoder.urBtFrITOD(1314915865 ^ 1314963291), obj18);

                    // num24 is written to five entry properties and num25 is kept for three more
                    // properties and for the nested array built when StartTicks is non-zero.
                    double num24 = Convert.ToDouble(reader1[StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262155978)]);
                    double num25 = Convert.ToDouble(reader1[StringDecoder.urBtFrITOD(-1076029917 ^ -1075994773)]);
                    entry.Add(StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695221090), num24);
                    entry.Add(StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262109604), num24);
                    entry.Add(StringDecoder.urBtFrITOD(-1461891257 ^ -1461954177), num24);
                    entry.Add(StringDecoder.urBtFrITOD(1508635977 ^ 1508581563), num24);
                    entry.Add(StringDecoder.urBtFrITOD(565976776 ^ 566036624), num24);
                    entry.Add(StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474802309), obj17);

                    JObject obj19 = new JObject();
                    obj19.Add(StringDecoder.urBtFrITOD(~-1186437358 ^ 1186438369), Convert.ToString(reader1[StringDecoder.urBtFrITOD(1560397665 ^ 1560410679)]));
                    entry.Add(StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764914755), obj19);

                    JObject obj20 = new JObject();
                    JObject obj21 = new JObject();
                    obj21.Add(StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33195603), Convert.ToString(reader1[StringDecoder.urBtFrITOD(-958320926 ^ -958316540)]));
                    obj20.Add(StringDecoder.urBtFrITOD(-15295715 ^ -15277567), obj21);
                    entry.Add(StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24621794), obj20);

                    JObject obj22 = new JObject();
                    obj22.Add(StringDecoder.urBtFrITOD(unchecked(-(1591876197)) ^ -1591877225), StringDecoder.urBtFrITOD(446273902 ^ 446277200));
                    entry.Add(StringDecoder.urBtFrITOD(1321775076 ^ 1321755492), obj22);

                    entry.Add(StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883785169), Convert.ToString(reader1[StringDecoder.urBtFrITOD(1050486580 ^ 1050489868)]));
                    // Divides one column by one plus another column over 100; for example 113 with
                    // 13 gives 113 / 1.13 = 100. A second column of -100 makes the divisor 0,
                    // which for double gives infinity instead of an exception.
                    double num26 = Convert.ToDouble(reader1[StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262106954)]) / (1.0 + Convert.ToDouble(reader1[StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19686576)]) / 100.0);
                    entry.Add(StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007037344), num26);

                    // Convert.ToString returns an empty string for DBNull, so a null column counts
                    // as empty and skips both optional properties.
                    string text20 = Convert.ToString(reader1[StringDecoder.urBtFrITOD(1787225619 ^ 1787201761)]);
                    if (text20 != "")
                    {
                        entry.Add(StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087936358), text20);
                        entry.Add(StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100541011), Convert.ToString(reader1[StringDecoder.urBtFrITOD(unchecked(-(-788213537)) ^ 788203089)]));
                    }
                    // Same empty test for a second optional column, which is wrapped in an object
                    // when present.
                    text20 = Convert.ToString(reader1[StringDecoder.urBtFrITOD(-459297281 ^ -459291863)]);
                    if (text20 != "")
                    {
                        JObject obj23 = new JObject();
                        obj23.Add(StringDecoder.urBtFrITOD(-122797193 ^ -122796165), text20);
                        entry.Add(StringDecoder.urBtFrITOD(378943817 ^ 378945581), obj23);
                    }
                    entry.Add(StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19693744), false);
                    // num27 is simply num25 under another name and goes into three properties.
                    double num27 = num25;
                    entry.Add(StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695200442), num27);
                    entry.Add(StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551498883), obj17);
                    entry.Add(StringDecoder.urBtFrITOD(1508635977 ^ 1508566013), num27);
                    entry.Add(StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36313586), num27);
                    entry.Add(StringDecoder.urBtFrITOD(1740485071 ^ 1740416813), false);
                    entry.Add(StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264213385), StringDecoder.urBtFrITOD(~-1508531829 ^ 1508524382));
                    entry.Add(StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551413107), obj6);
                    entry.Add(StringDecoder.urBtFrITOD(-758617702 ^ -758319402), obj6);
                    double num28 = Convert.ToDouble(reader1[StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144124815)]);
                    entry.Add(StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136632881), num28);
                    // Convert.ToInt16 throws OverflowException for values outside -32768 to 32767,
                    // which makes the whole row fail through the catch in RunImport.
                    short num29 = Convert.ToInt16(reader1[StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136607323)]);
                    entry.Add(StringDecoder.urBtFrITOD(463176879 ^ 463161845), num29);

                    // Refreshes SessionState.StartTicks, SessionState.EndTicks, detailText and
                    // detailId for this detail row before they are read just below.
                    this.LoadCustomerCard(reader1[StringDecoder.urBtFrITOD(420268606 << 5 ^ 563690936)].ToString(), Convert.ToInt64(reader1[StringDecoder.urBtFrITOD(unchecked(-(718374578)) ^ -718404662)]));
                    // The extra fields and the nested array are added only when LoadCustomerCard
                    // left a non-zero StartTicks.
                    if (SessionState.StartTicks != 0L)
                    {
                        entry.Add(StringDecoder.urBtFrITOD(1340944928 ^ 1340990580), this.detailText);
                        entry.Add(StringDecoder.urBtFrITOD(unchecked(-(1535323844)) ^ -1535375532), this.detailId);
                        entry.Add(StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136557663), StringDecoder.urBtFrITOD(unchecked(-666112423 - -1298223318) ^ 632040227));
                        entry.Add(StringDecoder.urBtFrITOD(-516919413 ^ -516851477), reader1[StringDecoder.urBtFrITOD(unchecked(-(-222785620)) ^ 222759468)].ToString());
                        entry.Add(StringDecoder.urBtFrITOD(-1644715538 ^ -1644775786), Convert.ToInt32(reader1[StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33224923)]));
                        JArray array3 = new JArray();
                        JObject obj24 = new JObject();
                        // Must run before the next line, because it sets SessionState.DiscountRate
                        // from StartTicks and EndTicks, and that value is written into the entry
                        // right after.
                        this.D_投诉调查编码_附件(SessionState.StartTicks, SessionState.EndTicks);
                        entry.Add(StringDecoder.urBtFrITOD(378943817 ^ 378709543), (double)SessionState.DiscountRate);
                        obj24.Add(StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19749502), StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262194488));
                        obj24.Add(StringDecoder.urBtFrITOD(-1833269755 ^ -1833201165), StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474817643));
                        obj24.Add(StringDecoder.urBtFrITOD(1264330365 ^ 1264401993), SessionState.StartTicks);
                        obj24.Add(StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474817909), SessionState.EndTicks);
                        obj24.Add(StringDecoder.urBtFrITOD(-1967494588 ^ -1967426856), (double)SessionState.TaxRate);
                        obj24.Add(StringDecoder.urBtFrITOD(1269474787 ^ 1269546241), num25);
                        array3.Add(obj24);
                        entry.Add(StringDecoder.urBtFrITOD(unchecked(-(-788213537)) ^ 788149763), array3);
                    }

                    // Applies the same prefix copy as the header loop but with two other decoded
                    // prefixes, writing onto the entry instead of model; the same two-character
                    // minimum and duplicate-key rules hold.
                    for (int num23 = 0; num23 < reader1.FieldCount; num23++)
                    {
                        string text22 = reader1.GetName(num23);
                        if (text22.Substring(0, 2) == StringDecoder.urBtFrITOD(-15295715 ^ -15276057))
                        {
                            entry.Add(text22.Substring(2, text22.Length - 2), Convert.ToString(reader1[text22]));
                        }
                        if (text22.Substring(0, 2) == StringDecoder.urBtFrITOD(unchecked(-(224897777)) ^ -224909299))
                        {
                            JObject obj25 = new JObject();
                            obj25[StringDecoder.urBtFrITOD(unchecked(-(1591876197)) ^ -1591877225)] = Convert.ToString(reader1[text22]);
                            entry.Add(text22.Substring(2, text22.Length - 2), obj25);
                        }
                    }
                    entries.Add(entry);
                }
                // entries is attached only after the reader is exhausted, so model carries every
                // detail row in query order.
                model.Add(StringDecoder.urBtFrITOD(-140707255 ^ -140647507), entries);
                obj5.Add(StringDecoder.urBtFrITOD(463176879 ^ 463176455), model);

                // The request is serialized on one line and one decoded substring is replaced with
                // another throughout the text before it is sent.
                text2 = obj5.ToString(Formatting.None);
                text2 = text2.Replace(StringDecoder.urBtFrITOD(-758617702 ^ -758639472), StringDecoder.urBtFrITOD(-908130927 ^ -908101471));
                string text25 = client1.Save(text4, text2);
                JObject obj16Result = JObject.Parse(text25);
                // The success flag is read from three nested decoded keys; a missing key raises
                // NullReferenceException, which RunImport reports as a failed row.
                bool flag2 = obj16Result[StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275198089)][StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100556099)][StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007008560)].Value<bool>();
                if (flag2)
                {
                    // num8 and text27 come from the save response; array4[0] throws when the
                    // returned array is empty.
                    int num8 = obj16Result[StringDecoder.urBtFrITOD(-758617702 ^ -758616460)][StringDecoder.urBtFrITOD(~-1186437358 ^ 1186437815)].Value<int>();
                    JArray array4 = JArray.Parse(obj16Result[StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65413054)][StringDecoder.urBtFrITOD(-1025690180 ^ -1025693184)].ToString());
                    // text27 is placed between two decoded pieces to form the data argument of
                    // both Submit and Audit, so Audit only runs after Submit reported success.
                    string text27 = array4[0][StringDecoder.urBtFrITOD(308656770 ^ 308661678)].ToString();
                    // A bill whose submit or audit is refused returns false.
                    JObject submitResult = JObject.Parse(client1.Submit(text4, StringDecoder.urBtFrITOD(-1804364295 ^ -1804362307) + text27 + StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100553279)));
                    if (!submitResult[StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275198089)][StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100556099)][StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007008560)].Value<bool>())
                    {
                        return false;
                    }
                    JObject auditResult = JObject.Parse(client1.Audit(text4, StringDecoder.urBtFrITOD(1506986634 ^ 1506984654) + text27 + StringDecoder.urBtFrITOD(-1014904730 ^ -1014906500)));
                    if (!auditResult[StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275198089)][StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100556099)][StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007008560)].Value<bool>())
                    {
                        return false;
                    }
                    // The log line joins num8 and text27 with decoded text; the log tab at index 1
                    // is brought forward only when SessionState.IsPosted is set.
                    this.ParentForm.txtlog.Text = this.ParentForm.txtlog.Text + StringDecoder.urBtFrITOD(~-2086189176 ^ 2086187881) + num8 + StringDecoder.urBtFrITOD(936446317 << 2 ^ -549179772) + text27 + StringDecoder.urBtFrITOD(unchecked(-(643147530)) ^ -643147016);
                    if (SessionState.IsPosted)
                    {
                        this.ParentForm.txtlog.Focus();
                        this.ParentForm.txtlog.Select(this.ParentForm.txtlog.TextLength, 0);
                        this.ParentForm.txtlog.ScrollToCaret();
                        this.ParentForm.MainTabControl.SelectedIndex = 1;
                    }
                    return true;
                }

                // On a failed save the first element of a nested error array supplies the message
                // shown in the error box; an empty array throws and is reported by RunImport
                // instead.
                JArray array5 = JArray.Parse(obj16Result[StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264228039)][StringDecoder.urBtFrITOD(unchecked(-(1535323844)) ^ -1535322430)][StringDecoder.urBtFrITOD(-553220053 ^ -553221585)].ToString());
                string text6 = array5[0][StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -146180)].ToString();
                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551420619) + text6 + StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 727810493);
                this.ParentForm.Txterr.Focus();
                this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
                this.ParentForm.Txterr.ScrollToCaret();
                this.ParentForm.MainTabControl.SelectedIndex = 2;
                // Unlike AppendError, this path writes the error box directly and always selects
                // the tab at index 2.
                return false;
            }
            finally
            {
                // Runs on every exit, including the early return after a failed login and any
                // exception, so the connection opened for the detail query is always released.
                if (connection2 != null)
                {
                    connection2.Dispose();
                }
            }
        }

        /// <summary>
        /// Sets SessionState.DiscountRate from a server query filtered by the two numbers passed
        /// in: the first column of the result when exactly one row comes back, 0 for zero or
        /// several rows. When the login check fails DiscountRate is left unchanged.
        /// </summary>
        private void D_投诉调查编码_附件(long v_FID, long v_FNumber)
        {
            K3CloudApiClient client1 = new K3CloudApiClient(SessionState.ServerAddress);
            string text1 = client1.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            if (JObject.Parse(text1)[StringDecoder.urBtFrITOD(-1804364295 ^ -1804363793)].Value<int>() == 1)
            {
                string text2 = StringDecoder.urBtFrITOD(586015962 ^ 585978582);
                string text3 = StringDecoder.urBtFrITOD(unchecked(-(-222785620)) ^ 222556114);
                // Both numbers are long values joined into the filter text, so no quoting or
                // escaping is needed for them.
                string text4 = StringDecoder.urBtFrITOD(unchecked(-(224897777)) ^ -224868109) + v_FID + StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15520733) + v_FNumber;

                JObject obj1 = new JObject();
                obj1.Add(StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005624356), text2);
                obj1.Add(StringDecoder.urBtFrITOD(425400566 ^ 425420450), text3);
                obj1.Add(StringDecoder.urBtFrITOD(1889502137 ^ 1889533395), text4);
                obj1.Add(StringDecoder.urBtFrITOD(149741408 ^ 149725670), "");
                obj1.Add(StringDecoder.urBtFrITOD(-1014904730 ^ -1014909242), 0);
                obj1.Add(StringDecoder.urBtFrITOD(-1401177042 ^ -1401175404), 0);
                obj1.Add(StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734193106), 0);
                string text5 = obj1.ToString(Formatting.None);

                List<List<object>> list1 = client1.ExecuteBillQuery(text5);
                if (list1.Count == 1)
                {
                    List<object> list2 = list1[0];
                    SessionState.DiscountRate = Convert.ToDouble(list2[0]);
                }
                else
                {
                    SessionState.DiscountRate = 0.0;
                }
            }
        }

        /// <summary>
        /// Looks up one record on the server by s_BOS对象 and i_客户ID and stores four of its columns:
        /// the first two in SessionState.StartTicks and SessionState.EndTicks, the last two in
        /// detailText and detailId. Zero rows or more than one row reset all four to 0 or "". A
        /// failed login check leaves all four as they were.
        /// </summary>
        private void LoadCustomerCard(string s_BOS对象, long i_客户ID)
        {
            K3CloudApiClient client1 = new K3CloudApiClient(SessionState.ServerAddress);
            string text3 = client1.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            if (JObject.Parse(text3)[StringDecoder.urBtFrITOD(149741408 ^ 149740918)].Value<int>() == 1)
            {
                string text4 = StringDecoder.urBtFrITOD(586015962 ^ 585953494);
                string text5 = StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138813988);
                // The text argument goes through EscapeSql because it sits inside a quoted literal
                // of the filter; the long ID is appended directly.
                string text6 = StringDecoder.urBtFrITOD(-549623992 << 4 ^ -204076718) + EscapeSql(s_BOS对象) + StringDecoder.urBtFrITOD(-1482642865 ^ -1482575533) + i_客户ID;
                JObject obj1 = new JObject();
                obj1.Add(StringDecoder.urBtFrITOD(-758617702 ^ -758638626), text4);
                obj1.Add(StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136596811), text5);
                obj1.Add(StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551443569), text6);
                obj1.Add(StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005624550), "");
                obj1.Add(StringDecoder.urBtFrITOD(-217439239 ^ -217424551), 0);
                obj1.Add(StringDecoder.urBtFrITOD(539804118 ^ 539803500), 0);
                obj1.Add(StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 727842173), 0);
                string text7 = obj1.ToString(Formatting.None);
                List<List<object>> list1 = client1.ExecuteBillQuery(text7);
                // Requiring exactly one row means an ambiguous match is treated the same as no
                // match, leaving StartTicks 0, which RunImport's last check pass reports as a
                // failure.
                if (list1.Count == 1)
                {
                    List<object> list2 = list1[0];
                    SessionState.StartTicks = Convert.ToInt64(list2[0]);
                    SessionState.EndTicks = Convert.ToInt64(list2[1]);
                    this.detailText = Convert.ToString(list2[2]);
                    this.detailId = Convert.ToInt64(list2[3]);
                }
                else
                {
                    SessionState.StartTicks = 0L;
                    SessionState.EndTicks = 0L;
                    this.detailText = "";
                    this.detailId = 0L;
                }
            }
        }
    }
}
