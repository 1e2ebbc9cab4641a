/*
 * Reads bill rows from an OLE DB source and pushes each one as a JSON document through
 * K3CloudApiClient, reporting progress and errors on the owning MainForm. RunSync first checks
 * that a query's result has every required column. When SessionState.IsApproved is set, it then
 * runs several row-by-row ErpGateway checks, and any failure stops the run. Otherwise it reads the
 * bill list and calls PushBill for each row. PushBill builds, saves, submits and audits one bill,
 * then calls SubmitRelatedBills and SaveLink, each of which logs in again with the same
 * SessionState values. LoadRates fills SessionState.DiscountRate and TaxRate, which PushBill reads
 * back for rate entries.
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

namespace BillSync5
{

    /// <summary>
    /// Holds no per-run state besides ownerForm; everything else comes from SessionState or the
    /// static lookup tables below, so each call to RunSync starts from whatever SessionState
    /// currently holds.
    /// </summary>
    sealed class BillSyncService
    {
        /// <summary>
        /// Lazily built cache that maps each required column name to its position in
        /// RequiredColumnKeys; null until RequiredColumns runs the first time, then reused for the
        /// life of the process.
        /// </summary>
        private static Dictionary<string, int> requiredColumnMap;

        /// <summary>
        /// Nineteen numbers, each passed to StringDecoder.urBtFrITOD to get one required column
        /// name; the array position becomes the index used in boolLjb and MissingColumnMessages, so
        /// entries must stay in the same order as that array.
        /// </summary>
        private static readonly int[] RequiredColumnKeys =
        {
            -983556502 ^ -1990073587 ^ 1275171839,
            unchecked(550157192 - 516962601) ^ 33221887,
            -2018711621 ^ -145001115 ^ 1895300214,
            unchecked(1642778868 - -1699258887) ^ -953069621,
            unchecked(399096865 + -990121865) ^ -591034992,
            unchecked(-2039083828 + 1938528375) ^ -100545543,
            -1804364295 ^ -1804338385,
            1437600474 ^ -1894121271 ^ -626355123,
            245029868 ^ 244901590,
            -1482642865 ^ -1482516731,
            1560397665 ^ 1560400985,
            672908641 ^ 672902047,
            -(718374578) ^ -718348874,
            -122797193 ^ -122803099,
            -122797193 ^ -122799823,
            149741408 ^ 149726488,
            unchecked(1877634282 - -681587196) ^ -1735728030,
            -1014904730 ^ -1014939346,
            -1401177042 ^ -1401180306
        };

        /// <summary>
        /// Parallel to RequiredColumnKeys: entry k is the urBtFrITOD text appended to Txterr when
        /// column k is absent, so both arrays need the same length and order, currently 19 each.
        /// </summary>
        private static readonly int[] MissingColumnMessages =
        {
            2131130859 << 2 ^ -65435470,
            -1223389719 ^ -1223368017,
            -(1136617759) ^ -1136592497,
            1824279551 ^ 1824006611,
            unchecked(-666112423 - -1298223318) ^ 632100539,
            unchecked(-2094072618 - 505633302) ^ 1695272192,
            -1384095688 ^ -1384116220,
            -976626665 ^ -976665969,
            unchecked(47627905 + -1307333367) ^ -1259470372,
            unchecked(629256133 + -1749863140) ^ -1120891289,
            1437600474 ^ -1894121271 ^ -626385077,
            1879443545 ^ 1879472317,
            2141654226 << 4 ^ -93296604,
            1897733698 << 4 ^ 298947864,
            1824279551 ^ 1824273553,
            -58953222 ^ 1222188845 ^ -1264250547,
            unchecked(629256133 + -1749863140) ^ -1120625881,
            unchecked(-35452886 - -1769654514) ^ 1734171406,
            1269474787 ^ 1269477475
        };

        /// <summary>
        /// Form whose controls (Lb, Txterr, txtlog, TxtAbort, ProgressIndicator, StatusLabel,
        /// MainTabControl) receive every status line; it must be assigned before RunSync or
        /// PushBill run, since both dereference it without a null check.
        /// </summary>
        public MainForm ownerForm;

        /// <summary>
        /// Returns the name-to-index map, building it on first use so the 19 strings are produced
        /// once rather than on every column comparison.
        /// </summary>
        private static Dictionary<string, int> RequiredColumns()
        {
            if (requiredColumnMap == null)
            {
                // Capacity 19 matches the number of entries in RequiredColumnKeys, so the
                // dictionary never has to grow while it is filled.
                Dictionary<string, int> map = new Dictionary<string, int>(19);
                for (int k = 0; k < RequiredColumnKeys.Length; k++)
                {
                    // Dictionary.Add throws if two keys yield the same name, so every entry in
                    // RequiredColumnKeys must produce a distinct string; the value k ties the name
                    // back to its slot in boolLjb.
                    map.Add(StringDecoder.urBtFrITOD(RequiredColumnKeys[k]), k);
                }
                // The map is assigned only after it is fully filled, so a failed Add leaves the
                // cache null and the next call retries the whole build.
                requiredColumnMap = map;
            }
            return requiredColumnMap;
        }

        /// <summary>
        /// Runs one full pass in three stages: the column check, the optional approval checks, and
        /// the push loop. Any failure in the first two stages ends the run before anything is
        /// pushed. Exceptions are not caught here; the finally blocks only dispose the open
        /// connection before they propagate to the caller.
        /// </summary>
        public void RunSync()
        {
            // Row count of the current query, used as ProgressIndicator.Maximum; it is reused by
            // the approval quantity pass and then by the push loop.
            int MaxRow = 0;
            // Elapsed value from DateAndTime.DateDiff between TimeSpots and now, which is divided
            // by 60 before it is formatted into StatusLabel.
            double S1 = 0;
            DateTime TimeSpots; TimeSpots = default(DateTime);
            // Shared pass/fail flag: each check sets it to false on a failure but keeps looping,
            // so every failing row is listed in Txterr before the run stops.
            bool IfGoon;
            // One slot per required column, set true when the query's result contains that column;
            // only indices below MissingColumnMessages.Length (19) are ever checked, so the
            // remaining slots stay unused.
            bool[] boolLjb = new bool[26];
            // Refuses to run when SessionState.RowCount is above 10 and flag 85 of
            // SessionState.ValidFlags is false, for example RowCount 11 with the flag unset; it
            // shows a warning and returns before any UI reset or database work.
            if (SessionState.RowCount > 10 && SessionState.ValidFlags[85] == false)
            {
                MessageBox.Show(StringDecoder.urBtFrITOD(-1967494588 ^ -1967494588), StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623808216), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // Start time of the whole run; every elapsed-time update below measures from this
            // point, including the time spent in the checks.
            TimeSpots = DateTime.Now;
            // Clears both output boxes so the run's messages start from empty text, then writes
            // the opening lines.
            ownerForm.Lb.Visible = true; ownerForm.Lb.Text = StringDecoder.urBtFrITOD(-1578886959 ^ -1578886915); ownerForm.Txterr.Text = ""; ownerForm.txtlog.Text = "";
            ownerForm.Txterr.Text = ownerForm.Txterr.Text + StringDecoder.urBtFrITOD(672908641 ^ 673165181); ownerForm.Txterr.Text = ownerForm.Txterr.Text + StringDecoder.urBtFrITOD(-(247494372) ^ -247494332); ownerForm.Txterr.Refresh(); ownerForm.txtlog.Text = ownerForm.txtlog.Text + StringDecoder.urBtFrITOD(-(1535323844) ^ -1535591648); ownerForm.txtlog.Text = ownerForm.txtlog.Text + StringDecoder.urBtFrITOD(-(-1232592190) ^ 1232592230); ownerForm.txtlog.Refresh();
            IfGoon = true; ownerForm.Lb.Refresh(); ownerForm.Refresh();
            // SessionState.ServerVersion is used as the OLE DB connection string here and in every
            // other connection in this file.
            OleDbConnection TMyCon = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
            try
            {
                TMyCon.Open();
                // The column-check query text is assembled from urBtFrITOD pieces with
                // SessionState.ClientVersion spliced in between.
                string TmpSql = StringDecoder.urBtFrITOD(1314915865 ^ 1314916469);
                TmpSql = TmpSql + StringDecoder.urBtFrITOD(1879443545 ^ 1879443165) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-853083340 ^ -853084766);
                // A CommandTimeout of 0 lets this query wait without a time limit instead of
                // failing after the provider's default.
                OleDbCommand TmpCmd = new OleDbCommand(Convert.ToString(TmpSql), TMyCon); TmpCmd.CommandTimeout = 0; OleDbDataReader TmpRd; TmpRd = TmpCmd.ExecuteReader();
                // Loading the reader into a DataTable exposes the result's column names through
                // dt.Columns; only those names are used, not the rows.
                DataTable dt = new DataTable(); dt.Load(TmpRd); int j = 0;
                for (j = 0; j <= dt.Columns.Count - 1; j++)
                {
                    string tmpStr;
                    tmpStr = dt.Columns[j].ColumnName;
                    // A null column name cannot be looked up in the dictionary, so it is skipped
                    // rather than passed to TryGetValue.
                    if (tmpStr == null)
                    {
                        continue;
                    }
                    int columnIndex;
                    // Names that are not in the required list are ignored; the comparison is the
                    // dictionary's default ordinal, case-sensitive match.
                    if (RequiredColumns().TryGetValue(tmpStr, out columnIndex))
                    {
                        boolLjb[columnIndex] = true;
                    }
                }
                // Every required column that was not seen appends its own message, so three
                // missing columns yield three lines in Txterr and a single IfGoon=false.
                for (j = 0; j <= boolLjb.Length - 1; j++)
                {
                    if (boolLjb[j] == false && j < MissingColumnMessages.Length)
                    {
                        ownerForm.Txterr.Text = ownerForm.Txterr.Text + StringDecoder.urBtFrITOD(MissingColumnMessages[j]);
                        IfGoon = false;
                    }
                }
                dt.Dispose(); TmpRd.Close();
            }
            finally
            {
                // Disposing the connection closes it even when the query throws, so no connection
                // is left open before the exception propagates.
                if (TMyCon != null) ((IDisposable)TMyCon).Dispose();
            }
            if (IfGoon == false)
            {
                // Missing columns end the run here: a message box, a cleared label, and the error
                // tab (index 2) brought forward so the list of missing columns is visible.
                Interaction.MsgBox(StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100554167), MsgBoxStyle.OkOnly, StringDecoder.urBtFrITOD(-908130927 ^ -908130891));
                ownerForm.Lb.Text = ""; ownerForm.Lb.Refresh(); ownerForm.MainTabControl.SelectedIndex = 2; ownerForm.Refresh();
            }
            else
            {
                IfGoon = true;
                // The approval checks run only when SessionState.IsApproved is true; when it is
                // false the code goes straight to the push stage below.
                if (SessionState.IsApproved == true)
                {
                    // A new connection is created because the earlier one was disposed in the
                    // previous finally block.
                    TMyCon = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
                    try
                    {
                        TMyCon.Open();
                        string TMySql;
                        TMySql = StringDecoder.urBtFrITOD(-(-551428635) ^ 551454507);
                        // Each check pass uses its own urBtFrITOD query with
                        // SessionState.ClientVersion spliced in, reusing myCmd2 by swapping its
                        // CommandText after the previous reader is closed.
                        TMySql = TMySql + StringDecoder.urBtFrITOD(1295153676 ^ 1295152464) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(1340944928 ^ 1340979458);
                        OleDbCommand myCmd2 = new OleDbCommand(Convert.ToString(TMySql), TMyCon);
                        OleDbDataReader myRd2; myRd2 = myCmd2.ExecuteReader(); ownerForm.Lb.Text = StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149397257); ownerForm.Lb.Refresh();
                        // First check pass: each row's two columns are passed to
                        // ErpGateway.TryLoadBill2 along with IntSettings2.TimeoutSeconds; a false
                        // result lists the row and switches to the error tab.
                        while (myRd2.Read())
                        {
                            // DoEvents processes pending window messages, including user input,
                            // between rows so the form repaints during long checks.
                            System.Windows.Forms.Application.DoEvents();
                            bool OkGo = ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(308656770 ^ 308648048), Convert.ToString(myRd2[StringDecoder.urBtFrITOD(1411227564 ^ 1411187186)]), Convert.ToString(myRd2[StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144121933)]), IntSettings2.TimeoutSeconds);
                            if (OkGo == false)
                            {
                                ownerForm.Txterr.Text = ownerForm.Txterr.Text + StringDecoder.urBtFrITOD(-1014904730 ^ -1014905466) + Convert.ToString(myRd2[StringDecoder.urBtFrITOD(-(-551428635) ^ 551468101)]) + StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695235330);
                                // Moving the caret to the end of Txterr and scrolling keeps the
                                // newest error line in view as more lines are appended.
                                ownerForm.Txterr.Refresh(); ownerForm.MainTabControl.SelectedIndex = 2; ownerForm.Txterr.Focus(); ownerForm.Txterr.Select(ownerForm.Txterr.TextLength, 0); ownerForm.Txterr.ScrollToCaret(); IfGoon = false;
                                System.Windows.Forms.Application.DoEvents();
                            }
                        }
                        // The reader must be closed before myCmd2 runs again, because OLE DB
                        // allows only one open reader per connection.
                        myRd2.Close(); TMySql = StringDecoder.urBtFrITOD(1321775076 ^ 1321732744);
                        TMySql = TMySql + StringDecoder.urBtFrITOD(-810081490 ^ -810079118) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(1050486580 ^ 1050520598);
                        myCmd2.CommandText = Convert.ToString(TMySql);
                        myRd2 = myCmd2.ExecuteReader(); ownerForm.Lb.Text = StringDecoder.urBtFrITOD(308656770 ^ 308653556); ownerForm.Lb.Refresh();
                        while (myRd2.Read())
                        {
                            System.Windows.Forms.Application.DoEvents();
                            // Second check pass: same TryLoadBill2 call shape as the first but
                            // with the literal 1 as the last argument instead of an IntSettings2
                            // value.
                            bool OkGo = ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298972070), Convert.ToString(myRd2[StringDecoder.urBtFrITOD(-570659787 ^ -570686773)]), Convert.ToString(myRd2[StringDecoder.urBtFrITOD(-1461891257 ^ -1461851201)]), 1);
                            if (OkGo == false)
                            {
                                ownerForm.Txterr.Text = ownerForm.Txterr.Text + Convert.ToString(myRd2[StringDecoder.urBtFrITOD(1340944928 ^ 1340955870)]) + StringDecoder.urBtFrITOD(-958320926 ^ -958309350);
                                ownerForm.Txterr.Refresh(); ownerForm.Txterr.Focus(); ownerForm.Txterr.Select(ownerForm.Txterr.TextLength, 0); ownerForm.Txterr.ScrollToCaret(); IfGoon = false;
                                System.Windows.Forms.Application.DoEvents();
                            }
                        }
                        myRd2.Close(); TMySql = StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845155440);
                        TMySql = TMySql + StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591027260) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845155368);
                        myCmd2.CommandText = Convert.ToString(TMySql);
                        myRd2 = myCmd2.ExecuteReader(); ownerForm.Lb.Text = StringDecoder.urBtFrITOD(308656770 ^ 308400532); ownerForm.Lb.Refresh();
                        while (myRd2.Read())
                        {
                            System.Windows.Forms.Application.DoEvents();
                            // Third check pass uses ErpGateway.QueryFirstValue; an empty result is
                            // treated as not found and is reported for that row.
                            string FoundValue = ErpGateway.QueryFirstValue(Convert.ToString(myRd2[StringDecoder.urBtFrITOD(-1401177042 ^ -1401323234)]), StringDecoder.urBtFrITOD(672908641 ^ 673164873), Convert.ToString(myRd2[StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845368894)]));
                            if (FoundValue == "")
                            {
                                ownerForm.Txterr.Text = ownerForm.Txterr.Text + StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259706774) + Convert.ToString(myRd2[StringDecoder.urBtFrITOD(-1944616155 ^ -1944732139)]) + StringDecoder.urBtFrITOD(-891464673 ^ -891732179);
                                ownerForm.Txterr.Refresh(); ownerForm.Txterr.Focus(); ownerForm.Txterr.Select(ownerForm.Txterr.TextLength, 0); ownerForm.Txterr.ScrollToCaret(); IfGoon = false;
                                System.Windows.Forms.Application.DoEvents();
                            }
                        }
                        myRd2.Close(); TMySql = StringDecoder.urBtFrITOD(1822474088 ^ 219201099 ^ 1638967093);
                        TMySql = TMySql + StringDecoder.urBtFrITOD(1740485071 ^ 1740488339) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(437428798 ^ 437442116);
                        myCmd2.CommandText = Convert.ToString(TMySql);
                        myRd2 = myCmd2.ExecuteReader(); ownerForm.Lb.Text = StringDecoder.urBtFrITOD(1506986634 ^ 1506983468); ownerForm.Lb.Refresh();
                        while (myRd2.Read())
                        {
                            System.Windows.Forms.Application.DoEvents();
                            // Fourth check pass: TryLoadBill2 again, this time with
                            // IntSettings2.PollIntervalMs as the last argument.
                            bool OkGo = ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718686410), Convert.ToString(myRd2[StringDecoder.urBtFrITOD(1822474088 ^ 219201099 ^ 1638934571)]), Convert.ToString(myRd2[StringDecoder.urBtFrITOD(-570659787 ^ -570636083)]), IntSettings2.PollIntervalMs);
                            if (OkGo == false)
                            {
                                ownerForm.Txterr.Text = ownerForm.Txterr.Text + StringDecoder.urBtFrITOD(-(-222785620) ^ 222789044) + Convert.ToString(myRd2[StringDecoder.urBtFrITOD(-12474357 ^ -12484349)]) + StringDecoder.urBtFrITOD(446273902 ^ 446295512);
                                ownerForm.Txterr.Refresh(); ownerForm.Txterr.Focus(); ownerForm.Txterr.Select(ownerForm.Txterr.TextLength, 0); ownerForm.Txterr.ScrollToCaret(); IfGoon = false;
                                System.Windows.Forms.Application.DoEvents();
                            }
                        }
                        myRd2.Close(); TMySql = StringDecoder.urBtFrITOD(-74199989 ^ -74232617);
                        TMySql = TMySql + StringDecoder.urBtFrITOD(-1375058067 ^ -1375057871) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511276252);
                        myCmd2.CommandText = Convert.ToString(TMySql);
                        // The quantity query runs twice: DataTable.Load reads the first result to
                        // the end and closes that reader, giving MaxRow, and the second
                        // ExecuteReader supplies the rows that are actually walked.
                        myRd2 = myCmd2.ExecuteReader(); DataTable TmpDt1; TmpDt1 = new DataTable(); TmpDt1.Load(myRd2); MaxRow = TmpDt1.Rows.Count; TmpDt1.Dispose(); myRd2 = myCmd2.ExecuteReader();
                        // With zero rows the progress bar is left untouched and the loop below
                        // does no work.
                        if (MaxRow > 0)
                        {
                            ownerForm.ProgressIndicator.Maximum = MaxRow; ownerForm.ProgressIndicator.Visible = true; ownerForm.Lb.Visible = true;
                        }
                        int RowNo = 0; ownerForm.Lb.Text = StringDecoder.urBtFrITOD(425400566 ^ 425433582); ownerForm.Lb.Refresh();
                        while (myRd2.Read())
                        {
                            // RowNo advances for every row, including the ones skipped below, so
                            // the progress bar follows the reader position rather than the number
                            // of checked rows.
                            RowNo = RowNo + 1; ownerForm.ProgressIndicator.Value = RowNo; ownerForm.ProgressIndicator.Refresh(); string switchexpr = myRd2[StringDecoder.urBtFrITOD(2141654226 << 4 ^ -93276314)].ToString(); if (switchexpr == null)
                            {
                                continue;
                            }
                            // Only rows whose column text equals the urBtFrITOD constant go on to
                            // the quantity check; every other row is skipped.
                            if (switchexpr != StringDecoder.urBtFrITOD(-1833269755 ^ -1833299317))
                            {
                                continue;
                            }
                            // ErpGateway.TryLoadQuantities receives a text column, a column
                            // converted with Convert.ToInt64 (a non-numeric value throws here),
                            // and a third text column.
                            bool OkGo = ErpGateway.TryLoadQuantities(myRd2[StringDecoder.urBtFrITOD(-1967494588 ^ -1967517636)].ToString(), Convert.ToInt64(myRd2[StringDecoder.urBtFrITOD(936446317 << 2 ^ -549167312)]), myRd2[StringDecoder.urBtFrITOD(-(-1922514242) ^ 1922503754)].ToString());
                            if (OkGo == false)
                            {
                                ownerForm.Txterr.Text = ownerForm.Txterr.Text + StringDecoder.urBtFrITOD(-140707255 ^ -140738511) + Convert.ToString(myRd2[StringDecoder.urBtFrITOD(-(247494372) ^ -247467164)]) + StringDecoder.urBtFrITOD(1879443545 ^ 1879476593) + Convert.ToString(myRd2[StringDecoder.urBtFrITOD(-758617702 ^ -758639842)]) + StringDecoder.urBtFrITOD(~1518635174 ^ -1518602641);
                                ownerForm.Txterr.Refresh(); ownerForm.MainTabControl.SelectedIndex = 2; ownerForm.Txterr.Focus(); ownerForm.Txterr.Select(ownerForm.Txterr.TextLength, 0); ownerForm.Txterr.ScrollToCaret(); IfGoon = false;
                                System.Windows.Forms.Application.DoEvents();
                            }
                        }
                        myRd2.Close();
                        // If any of the check passes failed, the run stops before any bill is
                        // pushed: a closing line is appended, a message box is shown, and the
                        // error tab is selected.
                        if (IfGoon == false)
                        {
                            ownerForm.Lb.Text = "";
                            ownerForm.Txterr.Text = ownerForm.Txterr.Text + StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718684474); ownerForm.Txterr.Refresh(); ownerForm.Txterr.Focus(); ownerForm.Txterr.Select(ownerForm.Txterr.TextLength, 0); ownerForm.Txterr.ScrollToCaret();
                            Interaction.MsgBox(StringDecoder.urBtFrITOD(1241922757 ^ 1241920315), MsgBoxStyle.OkOnly, StringDecoder.urBtFrITOD(1241922757 ^ 1241922785));
                            // This return is inside the try, so the finally below still disposes
                            // TMyCon.
                            ownerForm.MainTabControl.SelectedIndex = 2; return;
                        }

                        myCmd2.Dispose();
                    }
                    finally
                    {
                        if (TMyCon != null) ((IDisposable)TMyCon).Dispose();
                    }
                }
                // Reached both after the approval checks pass and when IsApproved is false; the
                // log tab (index 1) is brought forward for the push stage.
                ownerForm.TxtAbort.Text = StringDecoder.urBtFrITOD(463176879 ^ 463205835); ownerForm.MainTabControl.SelectedIndex = 1;
                TMyCon = new OleDbConnection(SessionState.ServerVersion);
                try
                {
                    TMyCon.Open();
                    // The bill-list query is built from several urBtFrITOD pieces, with
                    // SessionState.ClientVersion placed after the first piece.
                    string TMySql = StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9129359) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(1612404971 ^ 1612401925);
                    TMySql = TMySql + StringDecoder.urBtFrITOD(564799343 ^ 564810301);
                    TMySql = TMySql + StringDecoder.urBtFrITOD(1269474787 ^ 1269485721);
                    TMySql = TMySql + StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298926724);
                    // Uses the same count-then-requery pattern as the quantity pass: the first
                    // execution only fills MaxRow for the progress bar, and the second execution
                    // feeds the loop.
                    OleDbCommand myCmd1 = new OleDbCommand(TMySql, TMyCon); OleDbDataReader myRd1 = myCmd1.ExecuteReader(); DataTable dt; dt = new DataTable(); dt.Load(myRd1); MaxRow = dt.Rows.Count; dt.Dispose(); myRd1 = myCmd1.ExecuteReader(); if (MaxRow > 0)
                    {
                        ownerForm.ProgressIndicator.Maximum = MaxRow; ownerForm.ProgressIndicator.Visible = true; ownerForm.Lb.Visible = true;
                    }
                    // SessionState.IsDirty is cleared before the push loop begins; iCou starts at
                    // 1 so the label and the progress bar show the position of the current row.
                    SessionState.IsDirty = false; int iCou = 1;
                    while (myRd1.Read())
                    {
                        ownerForm.Lb.Text = StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 727810575) + Convert.ToString(iCou) + StringDecoder.urBtFrITOD(1557292096 ^ 1557270948) + Convert.ToString(MaxRow) + StringDecoder.urBtFrITOD(-810081490 ^ -810068264); ownerForm.Lb.Refresh(); ownerForm.ProgressIndicator.Value = iCou; ownerForm.ProgressIndicator.Refresh();
                        // Four columns of the bill row become PushBill's billNo, note, sourceNo
                        // and orgNo, in that order. A false result is logged and the loop moves on
                        // to the next bill, but an exception from PushBill ends the whole loop.
                        if (PushBill(Convert.ToString(myRd1[StringDecoder.urBtFrITOD(751647727 ^ 751673111)]), Convert.ToString(myRd1[StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623829092)]), Convert.ToString(myRd1[StringDecoder.urBtFrITOD(-74199989 ^ -74210581)]), Convert.ToString(myRd1[StringDecoder.urBtFrITOD(1651179206 ^ 1651150904)])) == false)
                        {
                            System.Windows.Forms.Application.DoEvents();
                            ownerForm.Txterr.Text = ownerForm.Txterr.Text + StringDecoder.urBtFrITOD(-122797193 ^ -122794345) + Convert.ToString(myRd1[StringDecoder.urBtFrITOD(-(-1232592190) ^ 1232581534)]) + StringDecoder.urBtFrITOD(unchecked(-666112423 - -1298223318) ^ 631854231);
                            ownerForm.Txterr.Refresh(); ownerForm.Txterr.Focus(); ownerForm.Txterr.Select(ownerForm.Txterr.TextLength, 0); ownerForm.Txterr.ScrollToCaret();
                        }

                        // The elapsed time is refreshed after each bill, measured from TimeSpots
                        // so it includes the time spent in the check stages.
                        S1 = DateAndTime.DateDiff(StringDecoder.urBtFrITOD(-1482642865 ^ -1482644355), TimeSpots, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                        ownerForm.StatusLabel.Text = StringDecoder.urBtFrITOD(-1578886959 ^ -1578887447) + Strings.Format(S1 / 60, StringDecoder.urBtFrITOD(1651179206 ^ 1651175556)) + StringDecoder.urBtFrITOD(1822474088 ^ 219201099 ^ 1638928249);
                        ownerForm.Refresh();
                        iCou = iCou + 1;
                    }
                    S1 = DateAndTime.DateDiff(StringDecoder.urBtFrITOD(1321775076 ^ 1321771478), TimeSpots, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                    ownerForm.StatusLabel.Text = StringDecoder.urBtFrITOD(~-836359424 ^ 836360903) + Strings.Format(S1 / 60, StringDecoder.urBtFrITOD(-12474357 ^ -12474807)) + StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 727813609);
                    // Hides the progress bar and sets the final label text once the reader is
                    // exhausted.
                    ownerForm.ProgressIndicator.Visible = false; ownerForm.Lb.Text = StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19545984);
                    myRd1.Close();
                }
                finally
                {
                    if (TMyCon != null) ((IDisposable)TMyCon).Dispose();
                }
                // A final elapsed-time update after the connection is disposed, using the same
                // formula as inside the loop.
                S1 = DateAndTime.DateDiff(StringDecoder.urBtFrITOD(-140707255 ^ -140708741), TimeSpots, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                ownerForm.StatusLabel.Text = StringDecoder.urBtFrITOD(-(-551428635) ^ 551431203) + Strings.Format(S1 / 60, StringDecoder.urBtFrITOD(-(1591876197) ^ -1591874599)) + StringDecoder.urBtFrITOD(2141654226 << 4 ^ -93273222); ownerForm.Lb.Refresh();
            }
        }

        /// <summary>
        /// Creates one ERP document from the detail rows of one source bill and returns true only
        /// when the save, submit and audit calls all report success. Before the detail query is
        /// read, it logs in and returns false if the login fails. Later calls to
        /// SubmitRelatedBills, the two extra operations and SaveLink do not affect the return
        /// value. Errors are written to ownerForm, and exceptions propagate to the caller after the
        /// connection is disposed.
        /// </summary>
        private bool PushBill(string billNo, string note, string sourceNo, string orgNo)
        {
            // Writes the current time and sourceNo to txtlog before any work, so a bill that
            // throws later still has a trace in the log.
            TextBox tmpObject = ownerForm.txtlog; tmpObject.Text = tmpObject.Text + Convert.ToString(DateTime.Now) + StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19682372) + sourceNo + StringDecoder.urBtFrITOD(1560397665 ^ 1560397167);
            OleDbConnection TmpSqlCon = new OleDbConnection(SessionState.ServerVersion);
            try
            {
                TmpSqlCon.Open();
                string TSql; TSql = StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19550306); TSql = TSql + StringDecoder.urBtFrITOD(308656770 ^ 308650844) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(446273902 ^ 446267550);
                // The detail query is filtered by billNo and sourceNo, which are spliced into the
                // SQL text between urBtFrITOD pieces.
                TSql = TSql + StringDecoder.urBtFrITOD(565976776 ^ 565736726) + billNo + StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007038826) + sourceNo + StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -181234);
                TSql = TSql + StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -221937280);
                // The reader stays open while the login and the JSON building happen; it is read
                // in the loop below and closed when TmpSqlCon is disposed in finally.
                OleDbCommand TmpCmd = new OleDbCommand(TSql, TmpSqlCon); OleDbDataReader myRd = TmpCmd.ExecuteReader();

                K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
                // Each call logs in with a new client built from SessionState.ServerAddress and
                // the SessionState database, template, language and port values.
                string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
                // The login reply is parsed as JSON and one integer field is read; only the value
                // 1 counts as a successful login. Any other value returns false before the request
                // body is built.
                int t = JObject.Parse(loginResult)[StringDecoder.urBtFrITOD(-810081490 ^ -810081992)].Value<int>();
                if (t != 1)
                {
                    return false;
                }

                string formId = StringDecoder.urBtFrITOD(-(-1883824131) ^ 1883859443);
                // NeedUpDateFields stays empty, while NeedReturnFields carries one object with a
                // single urBtFrITOD key/value pair; both go into the save options below.
                JArray NeedUpDateFields = new JArray();
                JArray NeedReturnFields = new JArray();
                JObject ReturnField = new JObject();
                ReturnField.Add(StringDecoder.urBtFrITOD(-459297281 ^ -459296849), StringDecoder.urBtFrITOD(~1518635174 ^ -1518665237));
                NeedReturnFields.Add(ReturnField);
                string IsDeleteEntry = StringDecoder.urBtFrITOD(-1482642865 ^ -1482643411);
                string SubSystemId = "";
                string IsVerifyBaseDataField = StringDecoder.urBtFrITOD(539804118 ^ 539804600);
                string IsEntryBatchFill = StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591024390);
                string ValidateFlag = StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264227147);
                string NumberSearch = StringDecoder.urBtFrITOD(-74199989 ^ -74199511);
                string IsAutoAdjustField = StringDecoder.urBtFrITOD(245029868 ^ 245029262);
                string InterationFlags = "";
                string IgnoreInterationFlag = "";

                // ContDms is the outer save request: option keys first, and the model object Dms
                // is added under its own key only after all rows have been read.
                JObject ContDms = new JObject();
                ContDms.Add(StringDecoder.urBtFrITOD(-1482642865 ^ -1482643405), NeedUpDateFields);
                ContDms.Add(StringDecoder.urBtFrITOD(1651179206 ^ 1651178598), NeedReturnFields);
                ContDms.Add(StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262130356), IsDeleteEntry);
                ContDms.Add(StringDecoder.urBtFrITOD(-982309192 ^ -982309798), SubSystemId);
                ContDms.Add(StringDecoder.urBtFrITOD(-(-1922514242) ^ 1922514878), IsVerifyBaseDataField);
                ContDms.Add(StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19680990), IsEntryBatchFill);
                ContDms.Add(StringDecoder.urBtFrITOD(-853083340 ^ -853084038), ValidateFlag);
                ContDms.Add(StringDecoder.urBtFrITOD(-140707255 ^ -140707549), NumberSearch);
                ContDms.Add(StringDecoder.urBtFrITOD(-12474357 ^ -12473459), IsAutoAdjustField);
                ContDms.Add(StringDecoder.urBtFrITOD(1456900792 ^ 1456900372), InterationFlags);
                ContDms.Add(StringDecoder.urBtFrITOD(1557292096 ^ 1557292942), IgnoreInterationFlag);

                JObject Dms = new JObject();
                // The first model field is set to 0.
                Dms.Add(StringDecoder.urBtFrITOD(539804118 ^ 539806402), 0);
                // sourceNo is written into the model only when SessionState.Priority is 0; any
                // other priority leaves that field out.
                if (SessionState.Priority == 0) { Dms.Add(StringDecoder.urBtFrITOD(245029868 ^ 245017792), sourceNo); }
                string NoteText = note;
                Dms.Add(StringDecoder.urBtFrITOD(-516919413 ^ -516941675), NoteText);
                JObject BillNoObj = new JObject();
                string FieldValue = billNo;
                BillNoObj.Add(StringDecoder.urBtFrITOD(1340944928 ^ 1340945964), FieldValue);
                // The same BillNoObj instance is added under several keys, both in the header and
                // in each entry, so every one of those fields carries billNo.
                Dms.Add(StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24602798), BillNoObj);
                JArray Entries = new JArray();
                // RowNo is a short, so in C#'s default unchecked context row 32768 would wrap to
                // -32768 before it is written as an entry's sequence value.
                short RowNo = 0;
                while (myRd.Read())
                {
                    RowNo++;
                    JObject Entry = new JObject();
                    // Header fields come only from the first detail row; later rows add nothing to
                    // Dms apart from their own entry objects.
                    if (RowNo == 1)
                    {
                        JObject Cont = new JObject(); FieldValue = Convert.ToString(myRd[StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643464473)]); Cont.Add(StringDecoder.urBtFrITOD(-459297281 ^ -459298317), FieldValue); Dms.Add(StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19740304), Cont);
                        Dms.Add(StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631605732), Convert.ToString(myRd[StringDecoder.urBtFrITOD(1295153676 ^ 1295127716)]));
                        // ErpGateway.QueryFirstInt turns orgNo into an integer id, and that one
                        // OrgObj is written under two different header keys.
                        JObject OrgObj = new JObject(); int OrgId = ErpGateway.QueryFirstInt(orgNo); OrgObj.Add(StringDecoder.urBtFrITOD(-1804364295 ^ -1804366051), OrgId);
                        Dms.Add(StringDecoder.urBtFrITOD(-1401177042 ^ -1401182404), OrgObj);
                        Dms.Add(StringDecoder.urBtFrITOD(1264330365 ^ 1264336011), OrgObj);
                        Dms.Add(StringDecoder.urBtFrITOD(672908641 ^ 672906257), StringDecoder.urBtFrITOD(-1578886959 ^ -1578891269));
                        Dms.Add(StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259691884), StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734166294));
                        Dms.Add(StringDecoder.urBtFrITOD(-(-1035356050) ^ 1035086774), StringDecoder.urBtFrITOD(1241922757 ^ 1241918899));
                        Dms.Add(StringDecoder.urBtFrITOD(-74199989 ^ -74274249), BillNoObj);
                        int j = 0;
                        // The first row's columns are also scanned for two name prefixes, each two
                        // characters long, so extra header fields can be added by adding columns
                        // to the source query.
                        for (j = 0; j < myRd.FieldCount; j++)
                        {
                            string fName = myRd.GetName(j);
                            // A column whose first two characters match the first prefix is added
                            // as a plain string under its name with those two characters removed.
                            // JObject.Add throws if the stripped name is already a key in Dms.
                            if (fName.Substring(0, 2) == StringDecoder.urBtFrITOD(-1944616155 ^ -1944585345))
                            {
                                Dms.Add(fName.Substring(2, fName.Length - 2), Convert.ToString(myRd[fName]));
                            }

                            // A column that matches the second prefix is wrapped as an object with
                            // a single urBtFrITOD key holding the column's text, and is then added
                            // under the stripped name in the same way.
                            if (fName.Substring(0, 2) == StringDecoder.urBtFrITOD(378943817 ^ 378945835))
                            {
                                JObject NumberObj = new JObject(); string NumberKey; NumberKey = StringDecoder.urBtFrITOD(~-2086189176 ^ 2086190203); string NumberValue; NumberValue = Convert.ToString(myRd[fName]); NumberObj[NumberKey] = NumberValue; Dms.Add(fName.Substring(2, fName.Length - 2), NumberObj);
                            }
                        }
                    }

                    Entry.Add(StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695163862), StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454472950));
                    FieldValue = Convert.ToString(myRd[StringDecoder.urBtFrITOD(1164412270 ^ 1164422246)]);
                    JObject MaterialObj = new JObject(); MaterialObj.Add(StringDecoder.urBtFrITOD(-(1487481694) ^ -1487482706), FieldValue); Entry.Add(StringDecoder.urBtFrITOD(751647727 ^ 751649689), MaterialObj);
                    JObject UnitObj = new JObject(); UnitObj.Add(StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005643372), Convert.ToString(myRd[StringDecoder.urBtFrITOD(-1461891257 ^ -1461858023)])); Entry.Add(StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262418508), UnitObj);
                    // TryLoadBill2 is called once per detail row, and its result is not checked,
                    // so a false return does not stop the bill.
                    ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(-1223389719 ^ -1223386167), Convert.ToString(myRd[StringDecoder.urBtFrITOD(245029868 ^ 245035748)]), billNo, IntSettings2.PollIntervalMs);
                    // Every entry uses StringSettings.ChannelName in ChannelObj, and that object
                    // is written under two entry keys.
                    FieldValue = StringSettings.ChannelName;
                    JObject ChannelObj = new JObject(); ChannelObj.Add(StringDecoder.urBtFrITOD(-1066751833 ^ -1066750805), FieldValue); Entry.Add(StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138887194), ChannelObj);
                    double Qty = Convert.ToDouble(myRd[StringDecoder.urBtFrITOD(1651179206 ^ 1651150972)]);
                    double Price = Convert.ToDouble(myRd[StringDecoder.urBtFrITOD(308656770 ^ 308622282)]);
                    Entry.Add(StringDecoder.urBtFrITOD(-1770644296 ^ -1770626022), Qty);
                    Entry.Add(StringDecoder.urBtFrITOD(1822474088 ^ 219201099 ^ 1638992279), Price);
                    Entry.Add(StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -417090), Qty);
                    Entry.Add(StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007294302), Convert.ToString(myRd[StringDecoder.urBtFrITOD(~-836359424 ^ 836495813)]));
                    Entry.Add(StringDecoder.urBtFrITOD(1822474088 ^ 219201099 ^ 1639214511), Convert.ToString(myRd[StringDecoder.urBtFrITOD(-958320926 ^ -958196824)]));
                    Entry.Add(StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138630184), BillNoObj);
                    FieldValue = Convert.ToString(myRd[StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643461309)]);
                    JObject StockObj = new JObject(); StockObj.Add(StringDecoder.urBtFrITOD(-(247494372) ^ -247493360), FieldValue); Entry.Add(StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005883052), StockObj);
                    Entry.Add(StringDecoder.urBtFrITOD(-1578886959 ^ -1579125747), StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36375942));
                    Entry.Add(StringDecoder.urBtFrITOD(1411227564 ^ 1411127150), BillNoObj);
                    Entry.Add(StringDecoder.urBtFrITOD(unchecked(922480922 - -296287536) ^ 1218478770), Qty);
                    Entry.Add(StringDecoder.urBtFrITOD(539804118 ^ 539536576), StringDecoder.urBtFrITOD(-15295715 ^ -15299989));
                    Entry.Add(StringDecoder.urBtFrITOD(1560397665 ^ 1560652363), StringDecoder.urBtFrITOD(1822474088 ^ 219201099 ^ 1638931977));
                    Entry.Add(StringDecoder.urBtFrITOD(-217439239 ^ -217166163), Qty);
                    Entry.Add(StringDecoder.urBtFrITOD(1508635977 ^ 1508874293), BillNoObj);
                    Entry.Add(StringDecoder.urBtFrITOD(-(-1922514242) ^ 1922500474), StringDecoder.urBtFrITOD(1557292096 ^ 1557292590));
                    Entry.Add(StringDecoder.urBtFrITOD(951930285 ^ 951656499), Qty);
                    Entry.Add(StringDecoder.urBtFrITOD(-1549443950 ^ -1549438322), ChannelObj);
                    Entry.Add(StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695534854), Qty);
                    Entry.Add(StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -417010), Qty);
                    Entry.Add(StringDecoder.urBtFrITOD(-(718374578) ^ -718661816), 100);
                    Entry.Add(StringDecoder.urBtFrITOD(-1025690180 ^ -1025942624), StringDecoder.urBtFrITOD(-140707255 ^ -140711105));
                    Entry.Add(StringDecoder.urBtFrITOD(1050486580 ^ 1050233090), 100);
                    // RowNo gives each entry its 1-based position among the detail rows: 1 for the
                    // first row, 2 for the second, and so on.
                    Entry.Add(StringDecoder.urBtFrITOD(-1482642865 ^ -1482640613), RowNo);
                    Entry.Add(StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735462744), Qty);
                    Entry.Add(StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895038130), Qty);
                    Entry.Add(StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9128057), StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591020562));
                    Entry.Add(StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007294854), StringDecoder.urBtFrITOD(951930285 ^ 951934171));
                    Entry.Add(StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626105147), StringDecoder.urBtFrITOD(-(-222785620) ^ 222786106));
                    string EntryKind = myRd[StringDecoder.urBtFrITOD(-1375058067 ^ -1375060693)].ToString();
                    // Rows of the one entry kind that matches the urBtFrITOD constant get a
                    // quantity check. They also get the extra fields below, but only when
                    // SessionState.StartTicks is non-zero.
                    if (EntryKind != null && EntryKind == StringDecoder.urBtFrITOD(-549623992 << 4 ^ -204021746))
                    {
                        // The result of TryLoadQuantities is ignored here, unlike the approval
                        // quantity pass in RunSync, where a false result stops the run.
                        ErpGateway.TryLoadQuantities(myRd[StringDecoder.urBtFrITOD(~-836359424 ^ 836349575)].ToString(), Convert.ToInt64(myRd[StringDecoder.urBtFrITOD(-1384095688 ^ -1384113476)]), myRd[StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15481753)].ToString());
                        if (SessionState.StartTicks != 0L)
                        {
                            Entry.Add(StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15236215), StringDecoder.urBtFrITOD(-516919413 ^ -516915459));
                            Entry.Add(StringDecoder.urBtFrITOD(-958320926 ^ -958355462), StringDecoder.urBtFrITOD(539804118 ^ 539776344));
                            Entry.Add(StringDecoder.urBtFrITOD(539804118 ^ 539802470), myRd[StringDecoder.urBtFrITOD(-(-1035356050) ^ 1035353578)].ToString());
                            Entry.Add(StringDecoder.urBtFrITOD(539804118 ^ 539537198), myRd[StringDecoder.urBtFrITOD(-936252426 ^ -936275598)].ToString());
                            Entry.Add(StringDecoder.urBtFrITOD(-1223389719 ^ -1223411933), SessionState.StartTicks);
                            Entry.Add(StringDecoder.urBtFrITOD(245029868 ^ 245282032), SessionState.EndTicks);
                            Entry.Add(StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149671833), myRd[StringDecoder.urBtFrITOD(-1223389719 ^ -1223362671)].ToString());
                            Entry.Add(StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33484037), SessionState.StartTicks);
                            Entry.Add(StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33484073), SessionState.EndTicks);
                            Entry.Add(StringDecoder.urBtFrITOD(-1644715538 ^ -1644966286), myRd[StringDecoder.urBtFrITOD(-891464673 ^ -891474277)].ToString());
                            JArray RateEntries = new JArray();
                            JObject RateEntry = new JObject();
                            // LoadRates must run before the line below that reads
                            // SessionState.TaxRate, because it refreshes that value for the
                            // StartTicks to EndTicks range. If its login fails, the previous
                            // TaxRate stays in place.
                            LoadRates(SessionState.StartTicks, SessionState.EndTicks);
                            RateEntry.Add(StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65173400), StringDecoder.urBtFrITOD(-958320926 ^ -958054118));
                            RateEntry.Add(StringDecoder.urBtFrITOD(-1384095688 ^ -1383854044), StringDecoder.urBtFrITOD(1264330365 ^ 1264368831));
                            RateEntry.Add(StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895031430), SessionState.StartTicks);
                            RateEntry.Add(StringDecoder.urBtFrITOD(~-1186437358 ^ 1186195555), SessionState.EndTicks);
                            RateEntry.Add(StringDecoder.urBtFrITOD(-1076029917 ^ -1076271457), SessionState.TaxRate);
                            RateEntry.Add(StringDecoder.urBtFrITOD(-12474357 ^ -12199669), Price);
                            RateEntries.Add(RateEntry);
                            // The rate entry is wrapped in a one-element array.
                            Entry.Add(StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -409642), RateEntries);
                        }
                    }

                    Entries.Add(Entry);
                }
                // The entries array is attached last, so it holds every detail row. With no detail
                // rows it is an empty array, and the header fields that come from the first row
                // are absent.
                Dms.Add(StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120601157), Entries);
                ContDms.Add(StringDecoder.urBtFrITOD(245029868 ^ 245029956), Dms);
                // The body is serialized without indentation, and then one urBtFrITOD substring is
                // replaced by another in the raw JSON text before it is sent.
                string sBody = ContDms.ToString(Formatting.None);
                sBody = sBody.Replace(StringDecoder.urBtFrITOD(-(1136617759) ^ -1136595989), StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591015512));
                string SaveResult = client.Save(formId, sBody);
                JObject BillResult = JObject.Parse(SaveResult);
                // Success is read from a boolean three levels deep in the save reply; a reply that
                // lacks any of those keys throws instead of returning false.
                bool IsSuccess = BillResult[StringDecoder.urBtFrITOD(-1025690180 ^ -1025691054)][StringDecoder.urBtFrITOD(672908641 ^ 672907935)][StringDecoder.urBtFrITOD(-(-222785620) ^ 222787658)].Value<bool>();
                if (IsSuccess)
                {
                    int BillId = BillResult[StringDecoder.urBtFrITOD(~1518635174 ^ -1518636873)][StringDecoder.urBtFrITOD(1651179206 ^ 1651178652)].Value<int>();
                    // The id and the bill number are taken from the first element of the success
                    // entity list, and later steps address the new bill by that number.
                    JArray SuccessEntities = JArray.Parse(BillResult[StringDecoder.urBtFrITOD(-(-222785620) ^ 222787514)][StringDecoder.urBtFrITOD(1456900792 ^ 1456903428)].ToString());
                    string BillNumber = SuccessEntities[0][StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845414890)].ToString();
                    // Submit and Audit are both sent before either reply is checked, so the audit
                    // is attempted even when the submit failed.
                    string SubmitResult = client.Submit(formId, StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952927553) + BillNumber + StringDecoder.urBtFrITOD(-810081490 ^ -810079316));
                    string OpResult = client.Audit(formId, StringDecoder.urBtFrITOD(-1066751833 ^ -1066753821) + BillNumber + StringDecoder.urBtFrITOD(564799343 ^ 564801141));
                    if (!JObject.Parse(SubmitResult)[StringDecoder.urBtFrITOD(-1025690180 ^ -1025691054)][StringDecoder.urBtFrITOD(672908641 ^ 672907935)][StringDecoder.urBtFrITOD(-(-222785620) ^ 222787658)].Value<bool>() || !JObject.Parse(OpResult)[StringDecoder.urBtFrITOD(-1025690180 ^ -1025691054)][StringDecoder.urBtFrITOD(672908641 ^ 672907935)][StringDecoder.urBtFrITOD(-(-222785620) ^ 222787658)].Value<bool>())
                    {
                        // Returning false here leaves a bill that has already been saved;
                        // SubmitRelatedBills, the extra operations and SaveLink are skipped.
                        return false;
                    }
                    // Related bills are submitted and audited after this bill passes audit; the
                    // method's return value is not used here.
                    SubmitRelatedBills(BillNumber);
                    // Two further ExcuteOperation calls run on the new bill; OpResult is
                    // overwritten each time and is never checked.
                    OpResult = client.ExcuteOperation(formId, StringDecoder.urBtFrITOD(-1833269755 ^ -1832978585), StringDecoder.urBtFrITOD(-908130927 ^ -908128811) + BillNumber + StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454710520));
                    OpResult = client.ExcuteOperation(formId, StringDecoder.urBtFrITOD(1822474088 ^ 219201099 ^ 1639215913), StringDecoder.urBtFrITOD(-(-551428635) ^ 551430751) + BillNumber + StringDecoder.urBtFrITOD(-1770644296 ^ -1770885696));
                    // SaveLink writes the note against the internal id (BillId), not against the
                    // bill number.
                    SaveLink(BillId, NoteText);
                    TextBox logBox = ownerForm.txtlog;
                    logBox.Text = logBox.Text + StringDecoder.urBtFrITOD(672908641 ^ 672910975) + BillId + StringDecoder.urBtFrITOD(-(-1035356050) ^ 1035357346) + BillNumber + StringDecoder.urBtFrITOD(-1076029917 ^ -1076030419);
                    // When SessionState.IsPosted is set, the log is scrolled to its end and the
                    // log tab is shown after each pushed bill.
                    if (SessionState.IsPosted)
                    {
                        ownerForm.txtlog.Focus(); ownerForm.txtlog.Select(ownerForm.txtlog.TextLength, 0); ownerForm.txtlog.ScrollToCaret();
                        ownerForm.MainTabControl.SelectedIndex = 1;
                    }
                    return true;
                }

                // On a failed save, sourceNo is appended to TxtAbort, which collects the source
                // bills that were not created.
                ownerForm.TxtAbort.Text = ownerForm.TxtAbort.Text + sourceNo + StringDecoder.urBtFrITOD(-459297281 ^ -459296783);
                // Only the first error's message is shown, even when the reply lists several
                // errors.
                JArray Errors = JArray.Parse(BillResult[StringDecoder.urBtFrITOD(1269474787 ^ 1269473805)][StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19679754)][StringDecoder.urBtFrITOD(1651179206 ^ 1651176642)].ToString());
                string ErrorMessage = Errors[0][StringDecoder.urBtFrITOD(-1076029917 ^ -1076028361)].ToString();
                ownerForm.Txterr.Text = ownerForm.Txterr.Text + StringDecoder.urBtFrITOD(-1401177042 ^ -1401185026) + ErrorMessage + StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100554931);
                ownerForm.Txterr.Focus(); ownerForm.Txterr.Select(ownerForm.Txterr.TextLength, 0); ownerForm.Txterr.ScrollToCaret();
                ownerForm.MainTabControl.SelectedIndex = 2;
                return false;
            }
            finally
            {
                // The connection is disposed on every path, including the early returns after
                // login or submit failures and any exception; this also closes myRd.
                if (TmpSqlCon != null) ((IDisposable)TmpSqlCon).Dispose();
            }
        }

        /// <summary>
        /// Queries one row of rate data for the StartTicks to EndTicks range and stores its first
        /// two columns in SessionState.DiscountRate and SessionState.TaxRate. If the login fails,
        /// nothing is changed.
        /// </summary>
        private void LoadRates(long startTicks, long endTicks)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int t = JObject.Parse(loginResult)[StringDecoder.urBtFrITOD(1824279551 ^ 1824279017)].Value<int>();
            if (t == 1)
            {
                string formId = StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643494533);
                string FieldKeys = StringDecoder.urBtFrITOD(463176879 ^ 463468211);
                // The filter text puts startTicks and endTicks between urBtFrITOD pieces, written
                // as plain decimal numbers.
                string FilterString = StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764889271) + startTicks + StringDecoder.urBtFrITOD(751647727 ^ 751674855) + endTicks;
                string OrderString = "";
                // TopRowCount, StartRow and Limit are all sent as 0, along with an empty order
                // string.
                int TopRowCount = 0;
                int StartRow = 0;
                int Limit = 0;
                JObject Query = new JObject();
                Query.Add(StringDecoder.urBtFrITOD(-1076029917 ^ -1076008857), formId);
                Query.Add(StringDecoder.urBtFrITOD(-1223389719 ^ -1223363651), FieldKeys);
                Query.Add(StringDecoder.urBtFrITOD(~971459849 ^ -971453284), FilterString);
                Query.Add(StringDecoder.urBtFrITOD(-1076029917 ^ -1076008795), OrderString);
                Query.Add(StringDecoder.urBtFrITOD(~-1508531829 ^ 1508516052), TopRowCount);
                Query.Add(StringDecoder.urBtFrITOD(149741408 ^ 149725658), StartRow);
                Query.Add(StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474760151), Limit);
                string sBody = Query.ToString(Formatting.None);
                List<List<object>> Rows = client.ExecuteBillQuery(sBody);
                // Only a single matching row is accepted. Zero rows or two or more rows both reset
                // the two rates to 0, so an ambiguous range never leaves a guessed value.
                if (Rows.Count == 1)
                {
                    List<object> Row = Rows[0];
                    SessionState.DiscountRate = Convert.ToDouble(Row[0]);
                    SessionState.TaxRate = Convert.ToDouble(Row[1]);
                }
                else
                {
                    SessionState.DiscountRate = 0d;
                    SessionState.TaxRate = 0d;
                }
            }
        }

        /// <summary>
        /// Logs in, queries the rows whose filter contains billNumber, then submits and audits each
        /// one by the value of its first column. The replies are not examined, and if the login
        /// fails the method does nothing.
        /// </summary>
        private static bool SubmitRelatedBills(string billNumber)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int t = JObject.Parse(loginResult)[StringDecoder.urBtFrITOD(1269474787 ^ 1269475317)].Value<int>();
            if (t == 1)
            {
                string formId = StringDecoder.urBtFrITOD(-1578886959 ^ -1578802489);
                string FieldKeys = StringDecoder.urBtFrITOD(-1770644296 ^ -1770885608);
                // billNumber is spliced between two urBtFrITOD pieces to form the filter text.
                string FilterString = StringDecoder.urBtFrITOD(149741408 ^ 149466578) + billNumber + StringDecoder.urBtFrITOD(-891464673 ^ -891478421);
                string OrderString = "";
                int TopRowCount = 0;
                int StartRow = 0;
                int Limit = 0;
                JObject Query = new JObject();
                Query.Add(StringDecoder.urBtFrITOD(1314915865 ^ 1314945117), formId);
                Query.Add(StringDecoder.urBtFrITOD(unchecked(922480922 - -296287536) ^ 1218744350), FieldKeys);
                Query.Add(StringDecoder.urBtFrITOD(-958320926 ^ -958312312), FilterString);
                Query.Add(StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15494167), OrderString);
                Query.Add(StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511281804), TopRowCount);
                Query.Add(StringDecoder.urBtFrITOD(~971459849 ^ -971453364), StartRow);
                Query.Add(StringDecoder.urBtFrITOD(-1944616155 ^ -1944584725), Limit);
                string sBody = Query.ToString(Formatting.None);
                List<List<object>> Rows = client.ExecuteBillQuery(sBody);
                for (int i = 0; i < Rows.Count; i++)
                {
                    List<object> Row = Rows[i];
                    // Row[0] is cast directly to string, so the first query column must come back
                    // as a string or the cast throws; the submit and the audit are sent in that
                    // order for each row.
                    string SubmitResult = client.Submit(formId, StringDecoder.urBtFrITOD(~971459849 ^ -971457870) + (string)Row[0] + StringDecoder.urBtFrITOD(1604961519 ^ 1604963437));
                    string AuditResult = client.Audit(formId, StringDecoder.urBtFrITOD(-845747266 ^ -845749254) + (string)Row[0] + StringDecoder.urBtFrITOD(1879443545 ^ 1879441731));
                }
            }
            return true;
        }

        /// <summary>
        /// Saves one record keyed by billId whose entries are built from a query filtered by the
        /// same billId. Each entry carries the query's first column plus the note under two keys.
        /// The save reply is not checked, and a failed login skips the save.
        /// </summary>
        private static void SaveLink(int billId, string note)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int t = JObject.Parse(loginResult)[StringDecoder.urBtFrITOD(1787225619 ^ 1787225093)].Value<int>();
            if (t == 1)
            {
                string formId = StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764828859);
                JArray NeedUpDateFields = new JArray();
                JArray NeedReturnFields = new JArray();
                string IsDeleteEntry = StringDecoder.urBtFrITOD(463176879 ^ 463177409);
                string SubSystemId = "";
                string IsVerifyBaseDataField = StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -144250);
                string IsEntryBatchFill = StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551365221);
                string ValidateFlag = StringDecoder.urBtFrITOD(-15295715 ^ -15296129);
                string NumberSearch = StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548839143);
                string IsAutoAdjustField = StringDecoder.urBtFrITOD(586015962 ^ 586016440);
                string InterationFlags = "";
                string IgnoreInterationFlag = "";
                JObject ContDms = new JObject();
                ContDms.Add(StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668930622), NeedUpDateFields);
                ContDms.Add(StringDecoder.urBtFrITOD(-976626665 ^ -976625993), NeedReturnFields);
                ContDms.Add(StringDecoder.urBtFrITOD(586015962 ^ 586016286), IsDeleteEntry);
                ContDms.Add(StringDecoder.urBtFrITOD(-982309192 ^ -982309798), SubSystemId);
                ContDms.Add(StringDecoder.urBtFrITOD(1651179206 ^ 1651178554), IsVerifyBaseDataField);
                ContDms.Add(StringDecoder.urBtFrITOD(-1944616155 ^ -1944616945), IsEntryBatchFill);
                ContDms.Add(StringDecoder.urBtFrITOD(-(247494372) ^ -247494062), ValidateFlag);
                ContDms.Add(StringDecoder.urBtFrITOD(437428798 ^ 437428564), NumberSearch);
                ContDms.Add(StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -144018), IsAutoAdjustField);
                ContDms.Add(StringDecoder.urBtFrITOD(-(247494372) ^ -247493968), InterationFlags);
                ContDms.Add(StringDecoder.urBtFrITOD(-(1535323844) ^ -1535323406), IgnoreInterationFlag);
                JObject Dms = new JObject();
                // billId goes into the model so that the saved record refers to that id; it is
                // also used in the filter text below.
                Dms.Add(StringDecoder.urBtFrITOD(-1375058067 ^ -1375056775), billId);
                JArray Entries = new JArray();

                string FieldKeys = StringDecoder.urBtFrITOD(751647727 ^ 751388963);
                // The filter appends billId to the urBtFrITOD text as a decimal number.
                string FilterString = StringDecoder.urBtFrITOD(245029868 ^ 245278998) + billId;
                string OrderString = "";
                int TopRowCount = 0;
                int StartRow = 0;
                int Limit = 0;
                JObject Query = new JObject();
                Query.Add(StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144104177), formId);
                Query.Add(StringDecoder.urBtFrITOD(-15295715 ^ -15276727), FieldKeys);
                Query.Add(StringDecoder.urBtFrITOD(1612404971 ^ 1612392065), FilterString);
                Query.Add(StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454444806), OrderString);
                Query.Add(StringDecoder.urBtFrITOD(-1770644296 ^ -1770626536), TopRowCount);
                Query.Add(StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19543838), StartRow);
                Query.Add(StringDecoder.urBtFrITOD(-1375058067 ^ -1375061597), Limit);
                string QueryBody = Query.ToString(Formatting.None);
                // The query uses the same formId as the save below, so it reads rows from the same
                // form that is then saved.
                List<List<object>> Rows = client.ExecuteBillQuery(QueryBody);
                for (int i = 0; i < Rows.Count; i++)
                {
                    List<object> Row = Rows[i];
                    JObject Entry = new JObject();
                    // Row[0] is converted with Convert.ToInt64 and then written with note under
                    // two keys, so each existing row is written back with the same note.
                    Entry.Add(StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551115523), Convert.ToInt64(Row[0]));
                    Entry.Add(StringDecoder.urBtFrITOD(1879443545 ^ 1879210821), note);
                    Entry.Add(StringDecoder.urBtFrITOD(-936252426 ^ -936366624), note);
                    Entries.Add(Entry);
                }
                // When the query returns no rows, the entries array is empty and the save still
                // goes ahead with only billId in the model.
                Dms.Add(StringDecoder.urBtFrITOD(-936252426 ^ -936250196), Entries);
                ContDms.Add(StringDecoder.urBtFrITOD(-1482642865 ^ -1482641945), Dms);
                string sBody = ContDms.ToString(Formatting.None);
                string SaveResult = client.Save(formId, sBody);
            }
        }

        /// <summary>
        /// Each new instance calls StringDecoder.llntZANuqQ before anything else runs.
        /// </summary>
        public BillSyncService() => StringDecoder.llntZANuqQ();
        /// <summary>
        /// The static constructor runs StringDecoder.mqRtgDiLZX once, before the first use of the
        /// type, so that call comes before any static field access or instance creation.
        /// </summary>
        static BillSyncService() => StringDecoder.mqRtgDiLZX();
    }
}
