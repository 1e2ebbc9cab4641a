/*
 * Reads pending bills from an OLE DB source and posts each one to a K3Cloud web API, where it is
 * saved, submitted and audited, while showing progress and errors on the owning form. RunSync
 * drives the whole run. It first checks that the source query exposes every required column. When
 * SessionState.IsApproved is set, it then checks the reference data and source documents row by
 * row. Last, it hands each bill to SyncBill. SyncBill builds one JSON request per bill and fills
 * link fields from lookups (FetchBillKeys, FetchOrderKeys and the Load*Rates methods), which write
 * into SessionState and linkedBillNo, so each lookup must run just before the entry fields that
 * read those values. All work happens on the UI thread, and Application.DoEvents keeps the form
 * repainting between rows.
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
using Microsoft.VisualBasic.ApplicationServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Resources;

namespace K3CloudBillSync
{
    /// <summary>
    /// Runs one synchronisation pass on the UI thread. It uses SessionState for connection settings
    /// and as scratch space for values returned by the cloud lookups.
    /// </summary>
    internal sealed class BillSyncJob
    {
        /// <summary>
        /// Must be assigned before RunSync is called, because every step writes to its label, log
        /// box, error box, progress bar and tab control. After writing errors the code selects tab
        /// 2, and after successful log output it selects tab 1.
        /// </summary>
        public MainForm OwnerForm;

        /// <summary>
        /// Filled by StoreSourceKeys from the fourth column of the first returned row, or set to ""
        /// when no row is found. SyncBill reads it straight after a FetchBillKeys or FetchOrderKeys
        /// call for the same entry, so it always holds the latest lookup's result.
        /// </summary>
        private string linkedBillNo;

        #region 同步主流程
        /// <summary>
        /// Runs the whole pass in three stages: a column check, optional reference and source
        /// checks, then one SyncBill call per bill row. A failed column check, or a failed
        /// reference or source check, stops the run before anything is posted. A failed bill in the
        /// last stage does not stop the run: the error is logged and the loop moves on to the next
        /// row.
        /// </summary>
        public void RunSync()
        {
            // Counts the bill rows handled so far, whether they synced or not. It drives the
            // progress bar and the "n of total" label.
            int processed = 0;
            // Row count of the sync query. It is found by loading the query once into a DataTable
            // before the rows are streamed.
            int total = 0;
            double elapsed;
            DateTime startedAt;
            bool allOk;

            // Returns before touching the form when SessionState.RowCount is above 10 and flag 80
            // of ValidFlags is not set. For example, RowCount 11 with that flag false only shows
            // the warning box.
            if (SessionState.RowCount > 10 && !SessionState.ValidFlags[80])
            {
                MessageBox.Show(StringDecoder.Decode(0), StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474758461), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // Captured before any database work, so the elapsed figure shown at the end covers the
            // checks as well as the posting.
            startedAt = DateTime.Now;
            OwnerForm.Lb.Visible = true;
            OwnerForm.txtlog.Text = "";
            OwnerForm.Txterr.Text = "";
            OwnerForm.Lb.Text = StringDecoder.Decode(~-1508531829 ^ 1508531800);
            OwnerForm.Txterr.Text += StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883862895);
            OwnerForm.Txterr.Text += StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952929629);
            OwnerForm.Txterr.Refresh();
            OwnerForm.txtlog.Text += StringDecoder.Decode(951930285 ^ 951900865);
            OwnerForm.txtlog.Text += StringDecoder.Decode(586015962 ^ 586015874);
            OwnerForm.txtlog.Refresh();
            // Cleared by any missing column below, and reset to true before the reference checks
            // so that the two stages report separately.
            allOk = true;
            OwnerForm.Lb.Refresh();
            OwnerForm.Refresh();

            OleDbCommand command;
            OleDbDataReader reader;

            // 校验数据源的列是否齐全
            using (OleDbConnection connection = new OleDbConnection(SessionState.ServerVersion))
            {
                connection.Open();
                // Only the column set of this result is used; its rows are loaded but never read.
                // The source is named by SessionState.ClientVersion, which is spliced between the
                // fixed fragments.
                string sql = StringDecoder.Decode(-908130927 ^ -908129283)
                    + StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005645028)
                    + SessionState.ClientVersion
                    + StringDecoder.Decode(-1223389719 ^ -1223392385);
                command = new OleDbCommand(sql, connection);
                reader = command.ExecuteReader();
                DataTable table = new DataTable();
                table.Load(reader);

                // Parallel to missingColumnMessages: entry i of that array is the text written
                // when entry i here is absent. Both hold 30 items, so adding a column means adding
                // its message at the same index.
                string[] requiredColumns =
                {
                    StringDecoder.Decode(1321775076 ^ 1321779524),
                    StringDecoder.Decode(-1384095688 ^ -1384067382),
                    StringDecoder.Decode(437428798 ^ 437390528),
                    StringDecoder.Decode(-599119846 ^ -148132951 ^ 727788731),
                    StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149433861),
                    StringDecoder.Decode(271989741 << 2 ^ 1087914144),
                    StringDecoder.Decode(751647727 ^ 751654141),
                    StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487422506),
                    StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149480903),
                    StringDecoder.Decode(1321775076 ^ 1321730262),
                    StringDecoder.Decode(unchecked(-(718374578)) ^ -718378402),
                    StringDecoder.Decode(-122797193 ^ -122787201),
                    StringDecoder.Decode(1557292096 ^ 1557274118),
                    StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035353578),
                    StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007037878),
                    StringDecoder.Decode(-1944616155 ^ -1944588897),
                    StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2006983180),
                    StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275154977),
                    StringDecoder.Decode(1164412270 ^ 1164422186),
                    StringDecoder.Decode(unchecked(-(224897777)) ^ -224855487),
                    StringDecoder.Decode(1264330365 ^ 1264355617),
                    StringDecoder.Decode(-982309192 ^ -982283824),
                    StringDecoder.Decode(~971459849 ^ -971498106),
                    StringDecoder.Decode(-845747266 ^ -845790150),
                    StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668903384),
                    StringDecoder.Decode(-599119846 ^ -148132951 ^ 727780091),
                    StringDecoder.Decode(1897733698 << 4 ^ 298929028),
                    StringDecoder.Decode(unchecked(-(247494372)) ^ -247490012),
                    StringDecoder.Decode(-1014904730 ^ -1014929450),
                    StringDecoder.Decode(1164412270 ^ 1164416558)
                };
                string[] missingColumnMessages =
                {
                    StringDecoder.Decode(1787225619 ^ 1787201877),
                    StringDecoder.Decode(-1482642865 ^ -1482685041),
                    StringDecoder.Decode(629784192 >> 5 ^ 19718680),
                    StringDecoder.Decode(~-836359424 ^ 836330729),
                    StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487480300),
                    StringDecoder.Decode(1321775076 ^ 1321738150),
                    StringDecoder.Decode(-853083340 ^ -853112308),
                    StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551307143),
                    StringDecoder.Decode(1560397665 ^ 1560321679),
                    StringDecoder.Decode(539804118 ^ 539783446),
                    StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895269892),
                    StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144090401),
                    StringDecoder.Decode(-140707255 ^ -140737241),
                    StringDecoder.Decode(-1770644296 ^ -1770626270),
                    StringDecoder.Decode(-1578886959 ^ -1578866921),
                    StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222199230),
                    StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632131527),
                    StringDecoder.Decode(245029868 ^ 245000952),
                    StringDecoder.Decode(-1482642865 ^ -1482653633),
                    StringDecoder.Decode(1050486580 ^ 1050514952),
                    StringDecoder.Decode(-12474357 ^ -12510879),
                    StringDecoder.Decode(-516919413 ^ -516891107),
                    StringDecoder.Decode(420268606 << 5 ^ 563738238),
                    StringDecoder.Decode(586015962 ^ 585979176),
                    StringDecoder.Decode(1314915865 ^ 1314960445),
                    StringDecoder.Decode(-1401177042 ^ -1401211332),
                    StringDecoder.Decode(~-1307809919 ^ 1307781676),
                    StringDecoder.Decode(463176879 ^ 463180279),
                    StringDecoder.Decode(-758617702 ^ -758588444),
                    StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262126064)
                };

                // One flag per required column. Each starts false and is set only when a result
                // column with exactly that name is seen.
                bool[] present = new bool[requiredColumns.Length];
                foreach (DataColumn column in table.Columns)
                {
                    // Array.IndexOf uses the default string comparison, which is case-sensitive
                    // and ordinal, so a column that differs only in letter case counts as missing.
                    // Extra columns in the result return -1 and are ignored.
                    int index = Array.IndexOf(requiredColumns, column.ColumnName);
                    if (index >= 0)
                    {
                        present[index] = true;
                    }
                }
                // Walks every slot rather than stopping at the first gap, so the error box lists
                // every missing column in one pass.
                for (int i = 0; i < present.Length; i++)
                {
                    if (!present[i])
                    {
                        OwnerForm.Txterr.Text += missingColumnMessages[i];
                        allOk = false;
                    }
                }

                table.Dispose();
                reader.Close();
            }

            // Any missing column ends the run here. It clears the status label and switches to tab
            // 2, where the appended messages are shown.
            if (!allOk)
            {
                Interaction.MsgBox(StringDecoder.Decode(1824279551 ^ 1824277749), MsgBoxStyle.OkOnly, StringDecoder.Decode(~1518635174 ^ -1518635139));
                OwnerForm.Lb.Text = "";
                OwnerForm.Lb.Refresh();
                OwnerForm.MainTabControl.SelectedIndex = 2;
                OwnerForm.Refresh();
                return;
            }

            // From here allOk tracks only the reference and source checks, so a failure below is
            // not confused with the column check above.
            allOk = true;

            // 预先核对基础资料
            if (SessionState.IsApproved)
            {
                using (OleDbConnection connection = new OleDbConnection(SessionState.ServerVersion))
                {
                    connection.Open();
                    // One command object is reused for every check query. Each reader must
                    // therefore be closed before the next OpenCheck call runs ExecuteReader on the
                    // same command.
                    command = new OleDbCommand { Connection = connection };

                    // Each OpenCheck call builds a query from a head, an opening fragment,
                    // SessionState.ClientVersion and a closing fragment, runs it, and shows the
                    // status text for that check.
                    reader = OpenCheck(command,
                        StringDecoder.Decode(1314915865 ^ 1315017113),
                        StringDecoder.Decode(564799343 ^ 564799539),
                        StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535320500),
                        StringDecoder.Decode(951930285 ^ 951926779));
                    // Every row is checked and a failure does not break the loop, so all bad rows
                    // are reported together. DoEvents lets the form repaint during long result
                    // sets.
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        // TryLoadBill2 receives a fixed code, two column values of the row and a
                        // number taken from IntSettings2. A false result marks the row as failing
                        // this check.
                        if (!ErpGateway.TryLoadBill2(StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591875059),
                                Convert.ToString(reader[StringDecoder.Decode(760075001 >> 2 ^ 190020124)]),
                                Convert.ToString(reader[StringDecoder.Decode(-1644715538 ^ -1644753334)]),
                                IntSettings2.BatchSize))
                        {
                            // The message wraps the value of one column of the row between fixed
                            // texts. ReportCheckFailure appends it and scrolls the error box to
                            // the end.
                            ReportCheckFailure(StringDecoder.Decode(629784192 >> 5 ^ 19677204)
                                + Convert.ToString(reader[StringDecoder.Decode(-1770644296 ^ -1770647014)])
                                + StringDecoder.Decode(565976776 ^ 565996718));
                            allOk = false;
                        }
                    }
                    // Closing the reader frees the shared command for the next check query.
                    reader.Close();

                    reader = OpenCheck(command,
                        StringDecoder.Decode(-553220053 ^ -553239869),
                        StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136617027),
                        StringDecoder.Decode(-1529850518 >> 1 ^ -764896875),
                        StringDecoder.Decode(-122797193 ^ -122752963));
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        // Unlike the first check, this call passes the literal 1 as its last
                        // argument instead of a value from IntSettings2.
                        if (!ErpGateway.TryLoadBill2(StringDecoder.Decode(-958320926 ^ -958292552),
                                Convert.ToString(reader[StringDecoder.Decode(-1944616155 ^ -1944638415)]),
                                Convert.ToString(reader[StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005604292)]),
                                1))
                        {
                            ReportCheckFailure(StringDecoder.Decode(unchecked(-(247494372)) ^ -247495428)
                                + Convert.ToString(reader[StringDecoder.Decode(308656770 ^ 308614550)])
                                + StringDecoder.Decode(unchecked(-(-551428635)) ^ 551457135));
                            allOk = false;
                        }
                    }
                    reader.Close();

                    reader = OpenCheck(command,
                        StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232563866),
                        StringDecoder.Decode(1050486580 ^ 1050486888),
                        StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487509636),
                        StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845364940));
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        if (!ErpGateway.TryLoadBill2(StringDecoder.Decode(~-1508531829 ^ 1508526578),
                                Convert.ToString(reader[StringDecoder.Decode(-1529850518 >> 1 ^ -764921435)]),
                                Convert.ToString(reader[StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551389103)]),
                                1))
                        {
                            // This check's message has no leading text: it starts directly with
                            // the row's column value.
                            ReportCheckFailure(Convert.ToString(reader[StringDecoder.Decode(-1223389719 ^ -1223385351)])
                                + StringDecoder.Decode(-217439239 ^ -217435037));
                            allOk = false;
                        }
                    }
                    reader.Close();

                    reader = OpenCheck(command,
                        StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100650245),
                        StringDecoder.Decode(425400566 ^ 425400234),
                        StringDecoder.Decode(-553220053 ^ -553125663),
                        StringDecoder.Decode(1612404971 ^ 1612392757));
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        // Passes IntSettings2.TimeoutSeconds as the last argument. The sixth check
                        // passes IntSettings2.PollIntervalMs in the same position.
                        if (!ErpGateway.TryLoadBill2(StringDecoder.Decode(~-1307809919 ^ 1307775926),
                                Convert.ToString(reader[StringDecoder.Decode(-1770644296 ^ -1770556468)]),
                                Convert.ToString(reader[StringDecoder.Decode(-810081490 ^ -810054518)]),
                                IntSettings2.TimeoutSeconds))
                        {
                            ReportCheckFailure(StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643455979)
                                + Convert.ToString(reader[StringDecoder.Decode(-1529850518 >> 1 ^ -764852799)])
                                + StringDecoder.Decode(1740485071 ^ 1740423479));
                            allOk = false;
                        }
                    }
                    reader.Close();

                    reader = OpenCheck(command,
                        StringDecoder.Decode(-936252426 ^ -936346620),
                        StringDecoder.Decode(149741408 ^ 149737532),
                        StringDecoder.Decode(1340944928 ^ 1340883780),
                        StringDecoder.Decode(149741408 ^ 149794540));
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        // This check works differently from the others: QueryFirstValue returns a
                        // string, and only an empty string counts as a failure. Any non-empty
                        // value, whatever it holds, passes.
                        string found = ErpGateway.QueryFirstValue(
                            Convert.ToString(reader[StringDecoder.Decode(unchecked(-(643147530)) ^ -643104362)]),
                            StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487428292),
                            Convert.ToString(reader[StringDecoder.Decode(1513663460 ^ 1513620544)]));
                        if (found == "")
                        {
                            ReportCheckFailure(StringDecoder.Decode(1889502137 ^ 1889504857)
                                + Convert.ToString(reader[StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922458658)])
                                + StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487428342));
                            allOk = false;
                        }
                    }
                    reader.Close();
                    // Repaints the whole form so that the messages added so far stay visible while
                    // the remaining checks run.
                    OwnerForm.Refresh();

                    reader = OpenCheck(command,
                        StringDecoder.Decode(~1518635174 ^ -1518616001),
                        StringDecoder.Decode(1269474787 ^ 1269476031),
                        StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718710420),
                        StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695274598));
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        if (!ErpGateway.TryLoadBill2(StringDecoder.Decode(-516919413 ^ -516916821),
                                Convert.ToString(reader[StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626384101)]),
                                Convert.ToString(reader[StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952902305)]),
                                IntSettings2.PollIntervalMs))
                        {
                            ReportCheckFailure(StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643455979)
                                + Convert.ToString(reader[StringDecoder.Decode(-74199989 ^ -74193597)])
                                + StringDecoder.Decode(unchecked(-(-551428635)) ^ 551442093));
                            allOk = false;
                        }
                    }
                    reader.Close();

                    // 源单核对
                    reader = OpenCheck(command,
                        StringDecoder.Decode(-810081490 ^ -810051954),
                        StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591027260),
                        StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718715418),
                        StringDecoder.Decode(-140707255 ^ -140739759));
                    // Checks each row's source document according to its kind column. The first
                    // kind is checked through FetchBillKeys, the second through
                    // ErpGateway.TryLoadQuantities, and the third through FetchOrderKeys. Rows of
                    // any other kind are passed over unchecked.
                    while (reader.Read())
                    {
                        string kind = reader[StringDecoder.Decode(-1967494588 ^ -1967517694)].ToString();
                        if (kind == StringDecoder.Decode(672908641 ^ 672839563))
                        {
                            // Besides returning whether a source row exists, FetchBillKeys writes
                            // the found values into SessionState and linkedBillNo. SyncBill calls
                            // it again for each entry, so the values left here are not reused
                            // later.
                            bool ok = FetchBillKeys(
                                reader[StringDecoder.Decode(-1223389719 ^ -1223362671)].ToString(),
                                Convert.ToInt64(reader[StringDecoder.Decode(-1223389719 ^ -1223362707)]),
                                reader[StringDecoder.Decode(-1576200930 >> 6 ^ -24634020)].ToString());
                            if (!ok)
                            {
                                // The message names two column values of the row, so the failing
                                // source document can be found in the source data.
                                ReportCheckFailure(StringDecoder.Decode(1411227564 ^ 1411245524)
                                    + Convert.ToString(reader[StringDecoder.Decode(1264330365 ^ 1264344069)])
                                    + StringDecoder.Decode(-958320926 ^ -958287926)
                                    + Convert.ToString(reader[StringDecoder.Decode(~1518635174 ^ -1518662179)])
                                    + StringDecoder.Decode(-15295715 ^ -15328725));
                                allOk = false;
                                Application.DoEvents();
                            }
                        }
                        else if (kind == StringDecoder.Decode(-1025690180 ^ -1025662670))
                        {
                            bool ok = ErpGateway.TryLoadQuantities(
                                reader[StringDecoder.Decode(1506986634 ^ 1506980082)].ToString(),
                                Convert.ToInt64(reader[StringDecoder.Decode(-1770644296 ^ -1770625476)]),
                                reader[StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222182262)].ToString());
                            if (!ok)
                            {
                                ReportCheckFailure(StringDecoder.Decode(586015962 ^ 585997986)
                                    + Convert.ToString(reader[StringDecoder.Decode(-1384095688 ^ -1384113600)])
                                    + StringDecoder.Decode(-553220053 ^ -553252605)
                                    + Convert.ToString(reader[StringDecoder.Decode(-1944616155 ^ -1944585823)])
                                    + StringDecoder.Decode(300211582 >> 5 ^ 9414621));
                                allOk = false;
                                Application.DoEvents();
                            }
                        }
                        else if (kind == StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035460536))
                        {
                            bool ok = FetchOrderKeys(
                                reader[StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264249681)].ToString(),
                                Convert.ToInt64(reader[StringDecoder.Decode(1557292096 ^ 1557274308)]),
                                reader[StringDecoder.Decode(565976776 ^ 565983168)].ToString());
                            if (!ok)
                            {
                                ReportCheckFailure(StringDecoder.Decode(unchecked(-(-551428635)) ^ 551442531)
                                    + Convert.ToString(reader[StringDecoder.Decode(446273902 ^ 446292758)])
                                    + StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218735970)
                                    + Convert.ToString(reader[StringDecoder.Decode(unchecked(-(-551428635)) ^ 551442591)])
                                    + StringDecoder.Decode(1513663460 ^ 1513630418));
                                allOk = false;
                                Application.DoEvents();
                            }
                        }
                    }
                    reader.Close();

                    // Any failed reference or source check ends the run before a single bill is
                    // posted. The messages stay in the error box and tab 2 is selected.
                    if (!allOk)
                    {
                        OwnerForm.Lb.Text = "";
                        OwnerForm.Txterr.Text += StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548836181);
                        OwnerForm.Txterr.Refresh();
                        MessageBox.Show(StringDecoder.Decode(-758617702 ^ -758618524), StringDecoder.Decode(1651179206 ^ 1651179234));
                        OwnerForm.MainTabControl.SelectedIndex = 2;
                        return;
                    }
                    // Only reached when every check passed. On the early return above, disposal of
                    // the connection is left to the using block.
                    command.Dispose();
                }
            }

            // 逐张单据同步
            using (OleDbConnection connection = new OleDbConnection(SessionState.ServerVersion))
            {
                connection.Open();
                // Built from three fixed fragments with SessionState.ClientVersion spliced in.
                // Each row it returns is one bill to post, and it supplies the five values passed
                // to SyncBill.
                string sql = StringDecoder.Decode(-1076029917 ^ -1076064671) + SessionState.ClientVersion + StringDecoder.Decode(990159936 >> 6 ^ 15468415);
                sql += StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218808626);
                sql += StringDecoder.Decode(-1644715538 ^ -1644751100);
                command = new OleDbCommand(sql, connection);
                // The query runs twice: once here, fully loaded into a DataTable, only to count
                // the rows, and again below to stream them. A reader cannot report its row count
                // up front, and the progress bar needs the total first.
                reader = command.ExecuteReader();
                DataTable table = new DataTable();
                table.Load(reader);
                total = table.Rows.Count;
                table.Dispose();

                reader = command.ExecuteReader();
                // With no rows the progress bar stays hidden, the loop below does not run, and the
                // run ends with only the elapsed time shown.
                if (total > 0)
                {
                    OwnerForm.ProgressIndicator.Maximum = total;
                    OwnerForm.ProgressIndicator.Visible = true;
                    OwnerForm.Lb.Visible = true;
                }
                while (reader.Read())
                {
                    Application.DoEvents();
                    // Shows the 1-based number of the current bill. With processed at 0 and total
                    // at 5, the label reads 1 and 5 between its fixed texts.
                    OwnerForm.Lb.Text = StringDecoder.Decode(-599119846 ^ -148132951 ^ 727810575)
                        + Convert.ToString(processed + 1)
                        + StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487494842)
                        + Convert.ToString(total)
                        + StringDecoder.Decode(1651179206 ^ 1651149616);
                    OwnerForm.Lb.Refresh();
                    // Set before the bill is posted, so the bar shows completed bills. With total
                    // 3 it takes the values 0, 1 and 2 before it is hidden.
                    OwnerForm.ProgressIndicator.Value = processed;
                    OwnerForm.ProgressIndicator.Refresh();
                    new WindowsFormsApplicationBase().DoEvents();

                    // Passes five columns of the row. The date column goes through
                    // Convert.ToDateTime and ToShortDateString, so it is formatted in the current
                    // culture's short date pattern, and a DBNull date throws InvalidCastException
                    // and ends the run.
                    bool synced = SyncBill(
                        Convert.ToString(reader[StringDecoder.Decode(271989741 << 2 ^ 1087914000)]),
                        Convert.ToDateTime(reader[StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262107000)]).ToShortDateString(),
                        Convert.ToString(reader[StringDecoder.Decode(-982309192 ^ -982300648)]),
                        Convert.ToString(reader[StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845408356)]),
                        Convert.ToString(reader[StringDecoder.Decode(446273902 ^ 446270078)]));
                    // A failed bill is reported and the loop carries on. The error box is scrolled
                    // to its end so the newest message stays visible.
                    if (!synced)
                    {
                        OwnerForm.Txterr.Text += StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144083285)
                            + Convert.ToString(reader[StringDecoder.Decode(1264330365 ^ 1264339165)])
                            + StringDecoder.Decode(1321775076 ^ 1321809730);
                        OwnerForm.Txterr.Refresh();
                        OwnerForm.Txterr.Focus();
                        OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                        OwnerForm.Txterr.ScrollToCaret();
                        OwnerForm.MainTabControl.SelectedIndex = 2;
                    }
                    else
                    {
                        OwnerForm.MainTabControl.SelectedIndex = 1;
                    }
                    OwnerForm.Refresh();
                    // Incremented for failed bills too, so it counts handled rows, not successful
                    // ones.
                    processed++;
                }
                OwnerForm.ProgressIndicator.Visible = false;
                reader.Close();
            }

            // Measures from the timestamp taken at the start of the run. The interval code is
            // passed to DateDiff as given, and the difference is divided by 60 and formatted
            // before being shown in the status bar.
            elapsed = DateAndTime.DateDiff(StringDecoder.Decode(565976776 ^ 565973242), (object)startedAt, (object)DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
            OwnerForm.StatusLabel.Text = StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535320316)
                + Strings.Format(elapsed / 60d, StringDecoder.Decode(1508635977 ^ 1508637451))
                + StringDecoder.Decode(2131130859 << 2 ^ -65410570);
            OwnerForm.Lb.Text = StringDecoder.Decode(-936252426 ^ -936286512);
            OwnerForm.Lb.Refresh();
        }

        /// <summary>
        /// Sets the shared command's text to head + open + SessionState.ClientVersion + close and
        /// returns the open reader. The caller owns that reader and must close it before reusing
        /// the command. The status label changes only after the query has returned.
        /// </summary>
        private OleDbDataReader OpenCheck(OleDbCommand command, string head, string open, string close, string status)
        {
            command.CommandText = head + open + SessionState.ClientVersion + close;
            OleDbDataReader reader = command.ExecuteReader();
            OwnerForm.Lb.Text = status;
            OwnerForm.Lb.Refresh();
            return reader;
        }

        /// <summary>
        /// Appends one check failure, switches to tab 2, and moves the caret to the end of the
        /// error box so the newest message is scrolled into view. It does not change allOk; the
        /// caller does that.
        /// </summary>
        private void ReportCheckFailure(string message)
        {
            OwnerForm.Txterr.Text += message;
            OwnerForm.Txterr.Refresh();
            OwnerForm.MainTabControl.SelectedIndex = 2;
            OwnerForm.Txterr.Focus();
            OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
            OwnerForm.Txterr.ScrollToCaret();
        }
        #endregion

        #region 单张单据提交
        /// <summary>
        /// Posts one bill and returns true only when the save, submit and audit calls all succeed.
        /// The detail rows are read from the source, the first row also supplies the header fields,
        /// and every row becomes one entry. A login failure, a failed save, or a failed submit or
        /// audit returns false. On a failed save the first returned error message is appended to
        /// the error box.
        /// </summary>
        private bool SyncBill(string keyValue, string billDate, string billNo, string partnerNumber, string orgValue)
        {
            TextBox log = OwnerForm.txtlog;
            // Writes a timestamped start line for the bill to the log before any work. A failed
            // bill therefore still leaves a trace in the log.
            log.Text = log.Text + Convert.ToString(DateTime.Now) + StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638930579) + billNo + StringDecoder.Decode(2131130859 << 2 ^ -65411678);

            using (OleDbConnection connection = new OleDbConnection(SessionState.ServerVersion))
            {
                connection.Open();
                // Selects the detail rows by splicing the key, bill number, partner number and
                // formatted date into the query text. The date is the same culture-formatted short
                // date string that RunSync produced.
                string sql = StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626358485)
                    + SessionState.ClientVersion
                    + StringDecoder.Decode(-810081490 ^ -810052592)
                    + keyValue
                    + StringDecoder.Decode(-1770644296 ^ -1770624288)
                    + billNo
                    + StringDecoder.Decode(-853083340 ^ -853039582)
                    + partnerNumber
                    + StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535351232)
                    + billDate
                    + StringDecoder.Decode(-908130927 ^ -908097513);
                OleDbCommand command = new OleDbCommand(sql, connection);
                OleDbDataReader reader = command.ExecuteReader();

                // Each bill logs in again, so a login failure affects only this bill. The method
                // then returns false, and the using block closes the source connection.
                K3CloudApiClient client = Login(StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668930648));
                if (client == null)
                {
                    return false;
                }

                string formId = StringDecoder.Decode(420268606 << 5 ^ 563666922);
                // Stays empty. It is sent under its key alongside the single return-field
                // descriptor built next.
                JArray needUpdateFields = new JArray();
                JArray needReturnFields = new JArray();
                JObject returnField = new JObject();
                returnField.Add(StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144080613), StringDecoder.Decode(~-836359424 ^ 836346445));
                needReturnFields.Add(returnField);

                JObject request = new JObject();
                request.Add(StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259705866), needUpdateFields);
                request.Add(StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718683210), needReturnFields);
                request.Add(StringDecoder.Decode(420268606 << 5 ^ 563692804), StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149433029));
                request.Add(StringDecoder.Decode(2141654226 << 4 ^ -93270078), "");
                request.Add(StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623807488), StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232592720));
                request.Add(StringDecoder.Decode(-1644715538 ^ -1644715324), StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511309390));
                request.Add(StringDecoder.Decode(-1461891257 ^ -1461892087), StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883824737));
                request.Add(StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218768160), StringDecoder.Decode(2141654226 << 4 ^ -93270206));
                request.Add(StringDecoder.Decode(990159936 >> 6 ^ 15470871), StringDecoder.Decode(446273902 ^ 446274316));
                request.Add(StringDecoder.Decode(1506986634 ^ 1506986278), "");
                request.Add(StringDecoder.Decode(~1518635174 ^ -1518635881), "");

                // 单据头
                JObject model = new JObject();
                // The header's first property is set to 0, and the bill number is added only when
                // SessionState.Priority is 0. For any other Priority value the bill-number
                // property is left out of the request.
                model.Add(StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222173546), 0);
                if (SessionState.Priority == 0)
                {
                    model.Add(StringDecoder.Decode(-976626665 ^ -976639173), billNo);
                }
                // The same date string is written under two header keys.
                model.Add(StringDecoder.Decode(-1578886959 ^ -1578848487), billDate);
                model.Add(StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718713552), billDate);

                // The same reference object, holding the bill key, is added under two header
                // properties.
                JObject keyRef = new JObject();
                keyRef.Add(StringDecoder.Decode(~-836359424 ^ 836358387), keyValue);
                model.Add(StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33174971), keyRef);
                model.Add(StringDecoder.Decode(-1833269755 ^ -1833196601), keyRef);

                JObject partnerRef = new JObject();
                partnerRef.Add(StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695262412), partnerNumber);
                model.Add(StringDecoder.Decode(unchecked(-(-551428635)) ^ 551506195), partnerRef);
                model.Add(StringDecoder.Decode(629784192 >> 5 ^ 19723732), StringDecoder.Decode(-459297281 ^ -459293559));

                JArray entries = new JArray();
                // Counts detail rows so that the header-only fields are added just once, on the
                // first row. If the query returns no rows, the request is still sent with an empty
                // entry array and without those header fields.
                short rowNumber = 0;
                while (reader.Read())
                {
                    rowNumber++;
                    JObject entry = new JObject();

                    // Header values come from the first detail row only. Later rows add entry
                    // fields, not header fields.
                    if (rowNumber == 1)
                    {
                        JObject first = new JObject();
                        first.Add(StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138886278), Convert.ToString(reader[StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591899511)]));
                        model.Add(StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144102153), first);

                        JObject second = new JObject();
                        second.Add(StringDecoder.Decode(1050486580 ^ 1050485560), Convert.ToString(reader[StringDecoder.Decode(951930285 ^ 951853785)]));
                        model.Add(StringDecoder.Decode(-516919413 ^ -516819109), second);

                        // Looks up a value from one column of the row together with the bill key.
                        // Whatever QueryFirstValue returns, including an empty string, is sent as
                        // the reference.
                        string lookedUp = ErpGateway.QueryFirstValue(Convert.ToString(reader[StringDecoder.Decode(1506986634 ^ 1507038186)]), StringDecoder.Decode(1164646136 << 4 ^ 1454496426), keyValue);
                        JObject lookedUpRef = new JObject();
                        lookedUpRef.Add(StringDecoder.Decode(-140707255 ^ -140706235), lookedUp);
                        model.Add(StringDecoder.Decode(1164412270 ^ 1164375610), lookedUpRef);

                        JObject orgRef = new JObject();
                        // The organisation value from the bill row is resolved through
                        // ErpGateway.QueryFirstInt, and the result is used under two header
                        // properties.
                        orgRef.Add(StringDecoder.Decode(420268606 << 5 ^ 563698980), ErpGateway.QueryFirstInt(orgValue));
                        model.Add(StringDecoder.Decode(378943817 ^ 378938303), orgRef);
                        model.Add(StringDecoder.Decode(1050486580 ^ 1050491942), orgRef);

                        JObject third = new JObject();
                        third.Add(StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259704442), Convert.ToString(reader[StringDecoder.Decode(-217439239 ^ -217412371)]));
                        model.Add(StringDecoder.Decode(437428798 ^ 437394000), third);

                        JObject billNumberRef = new JObject();
                        // The header reference under this key is filled from
                        // ErpGateway.FindBillNumber applied to the bill key, not from a column of
                        // the row.
                        billNumberRef.Add(StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136618771), ErpGateway.FindBillNumber(keyValue));
                        model.Add(StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035403028), billNumberRef);

                        JObject fixedRef = new JObject();
                        fixedRef.Add(StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2006975422), StringDecoder.Decode(unchecked(-(718374578)) ^ -718342176));
                        model.Add(StringDecoder.Decode(629784192 >> 5 ^ 19780894), fixedRef);

                        model.Add(StringDecoder.Decode(1508635977 ^ 1508535361), Convert.ToDouble(reader[StringDecoder.Decode(-1384095688 ^ -1384067318)]));
                        model.Add(StringDecoder.Decode(unchecked(-(247494372)) ^ -247516750), Convert.ToString(reader[StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551388921)]));
                        model.Add(StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136644515), Convert.ToString(reader[StringDecoder.Decode(-549623992 << 4 ^ -204023170)]));
                        model.Add(StringDecoder.Decode(378943817 ^ 378962333), StringDecoder.Decode(-958320926 ^ -958316652));
                        model.Add(StringDecoder.Decode(-958320926 ^ -958294516), StringDecoder.Decode(~971459849 ^ -971463808));
                        model.Add(StringDecoder.Decode(-1576200930 >> 6 ^ -24605358), Convert.ToString(reader[StringDecoder.Decode(1277692173 << 3 ^ 1631643608)]));
                        // The extra header property is added only when this column's text equals
                        // one fixed value. Any other value, including "" from DBNull, leaves it
                        // out.
                        if (reader[StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36402606)].ToString() == StringDecoder.Decode(-891464673 ^ -891499467))
                        {
                            model.Add(StringDecoder.Decode(-1770644296 ^ -1770609258), StringDecoder.Decode(-1833269755 ^ -1833265293));
                        }

                        // Copies every column whose name starts with one of two prefixes into the
                        // header, on the first row only. Each row then passes different prefixes
                        // at the end of the loop to fill its own entry.
                        AddPrefixedFields(model, reader,
                            StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643466833),
                            StringDecoder.Decode(unchecked(-(643147530)) ^ -643161964),
                            StringDecoder.Decode(-1014904730 ^ -1014903702));
                    }

                    // 单据体
                    JObject material = new JObject();
                    // Each entry starts with a reference built from one column of the row. The two
                    // channel and endpoint references that follow come from StringSettings, so
                    // they are the same for every entry.
                    material.Add(StringDecoder.Decode(-1375058067 ^ -1375059103), Convert.ToString(reader[StringDecoder.Decode(-74199989 ^ -74193597)]));
                    entry.Add(StringDecoder.Decode(1824279551 ^ 1824273289), material);

                    ErpGateway.TryLoadBill2(StringDecoder.Decode(-1644715538 ^ -1644709938),
                        Convert.ToString(reader[StringDecoder.Decode(300211582 >> 5 ^ 9375715)]),
                        Convert.ToString(reader[StringDecoder.Decode(-982309192 ^ -982284004)]),
                        IntSettings2.PollIntervalMs);

                    JObject channelRef = new JObject();
                    channelRef.Add(StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632109859), StringSettings.ChannelName);
                    entry.Add(StringDecoder.Decode(936446317 << 2 ^ -549104074), channelRef);

                    JObject endpointRef = new JObject();
                    endpointRef.Add(StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33195603), StringSettings.EndpointUrl);
                    entry.Add(StringDecoder.Decode(unchecked(-(247494372)) ^ -247590854), endpointRef);

                    // Kept in a local variable because the same amount also goes into the link
                    // object built below for source-linked entries.
                    double firstAmount = Convert.ToDouble(reader[StringDecoder.Decode(936446317 << 2 ^ -549172466)]);
                    double secondAmount = Convert.ToDouble(reader[StringDecoder.Decode(-891464673 ^ -891429545)]);
                    entry.Add(StringDecoder.Decode(-1644715538 ^ -1644808020), firstAmount);
                    entry.Add(StringDecoder.Decode(-908130927 ^ -908084019), secondAmount);
                    entry.Add(StringDecoder.Decode(1787225619 ^ 1787191145), Convert.ToDouble(reader[StringDecoder.Decode(-958320926 ^ -958299740)]));
                    entry.Add(StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487508174), Convert.ToDouble(reader[StringDecoder.Decode(1314915865 ^ 1314957603)]));
                    // Convert.ToInt16 rounds a fractional value and throws OverflowException for
                    // any value outside -32768 to 32767. Such a row stops the whole run, not just
                    // this bill.
                    short shortValue = Convert.ToInt16(reader[StringDecoder.Decode(-1833269755 ^ -1833259199)]);
                    entry.Add(StringDecoder.Decode(-1549443950 ^ -1549408962), shortValue);
                    entry.Add(StringDecoder.Decode(~1518635174 ^ -1518612839), Convert.ToDouble(reader[StringDecoder.Decode(951930285 ^ 951968483)]));
                    entry.Add(StringDecoder.Decode(-549623992 << 4 ^ -204026536), Convert.ToDouble(reader[StringDecoder.Decode(-1461891257 ^ -1461854161)]));
                    entry.Add(StringDecoder.Decode(-599119846 ^ -148132951 ^ 727792049), Convert.ToDouble(reader[StringDecoder.Decode(425400566 ^ 425441194)]));
                    entry.Add(StringDecoder.Decode(1314915865 ^ 1314962489), Convert.ToDouble(reader[StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695223216)]));
                    entry.Add(StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551391799), Convert.ToDouble(reader[StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218724316)]));
                    entry.Add(StringDecoder.Decode(271989741 << 2 ^ 1087919572), Convert.ToDouble(reader[StringDecoder.Decode(1050486580 ^ 1050511536)]));
                    entry.Add(StringDecoder.Decode(990159936 >> 6 ^ 15509737), Convert.ToString(reader[StringDecoder.Decode(1456900792 ^ 1456904576)]));

                    // 关联源单
                    string sourceKind = reader[StringDecoder.Decode(~1518635174 ^ -1518662369)].ToString();
                    if (sourceKind == StringDecoder.Decode(-140707255 ^ -140670813))
                    {
                        // Refreshes SessionState and linkedBillNo for this entry. When no source
                        // row is found, StoreSourceKeys sets StartTicks to 0, which keeps the link
                        // block below from running.
                        FetchBillKeys(
                            reader[StringDecoder.Decode(1879443545 ^ 1879470625)].ToString(),
                            Convert.ToInt64(reader[StringDecoder.Decode(-1461891257 ^ -1461897789)]),
                            reader[StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222182262)].ToString());
                        if (SessionState.StartTicks != 0L)
                        {
                            entry.Add(StringDecoder.Decode(-1578886959 ^ -1578794615), linkedBillNo);
                            entry.Add(StringDecoder.Decode(586015962 ^ 585983636), StringDecoder.Decode(~-1186437358 ^ 1186392583));
                            entry.Add(StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035388412), Convert.ToString(reader[StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632112471)]));
                            entry.Add(StringDecoder.Decode(1513663460 ^ 1513623854), SessionState.StartTicks);
                            entry.Add(StringDecoder.Decode(1560397665 ^ 1560378755), SessionState.EndTicks);
                            entry.Add(StringDecoder.Decode(1557292096 ^ 1557323448), Convert.ToString(reader[StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535333448)]));
                            // The entry gets the TaxRate left by StoreSourceKeys. LoadBillRates,
                            // called next, replaces TaxRate and DiscountRate, so the link object
                            // gets the reloaded values. Swapping these two steps would change
                            // which rate each part receives.
                            entry.Add(StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735776788), SessionState.TaxRate);

                            LoadBillRates(SessionState.StartTicks, SessionState.EndTicks);
                            JObject link = new JObject();
                            link.Add(StringDecoder.Decode(1824279551 ^ 1824379529), StringDecoder.Decode(-1944616155 ^ -1944708469));
                            link.Add(StringDecoder.Decode(~-2086189176 ^ 2086216093), StringDecoder.Decode(~-836359424 ^ 836280947));
                            link.Add(StringDecoder.Decode(463176879 ^ 463085189), SessionState.StartTicks);
                            link.Add(StringDecoder.Decode(1508635977 ^ 1508536109), SessionState.EndTicks);
                            link.Add(StringDecoder.Decode(565976776 ^ 566068318), SessionState.DiscountRate);
                            link.Add(StringDecoder.Decode(-74199989 ^ -74295637), secondAmount);
                            link.Add(StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474850877), SessionState.TaxRate);
                            link.Add(StringDecoder.Decode(-758617702 ^ -758517004), Convert.ToDouble(reader[StringDecoder.Decode(425400566 ^ 425441194)]));
                            JArray links = new JArray();
                            links.Add(link);
                            entry.Add(StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511209374), links);
                        }
                    }
                    else if (sourceKind == StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695233614))
                    {
                        // TryLoadQuantities' result is not checked. Whether the link block runs
                        // depends only on the current value of SessionState.StartTicks.
                        ErpGateway.TryLoadQuantities(
                            reader[StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511282772)].ToString(),
                            Convert.ToInt64(reader[StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591894241)]),
                            reader[StringDecoder.Decode(1164412270 ^ 1164422246)].ToString());
                        if (SessionState.StartTicks != 0L)
                        {
                            entry.Add(StringDecoder.Decode(-1223389719 ^ -1223355215), reader[StringDecoder.Decode(149741408 ^ 149726488)].ToString());
                            entry.Add(StringDecoder.Decode(1508635977 ^ 1508603655), StringDecoder.Decode(-570659787 ^ -570623813));
                            entry.Add(StringDecoder.Decode(1411227564 ^ 1411194306), Convert.ToString(reader[StringDecoder.Decode(~-1508531829 ^ 1508516876)]));
                            entry.Add(StringDecoder.Decode(-1401177042 ^ -1401223452), SessionState.StartTicks);
                            entry.Add(StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33175741), SessionState.EndTicks);
                            entry.Add(StringDecoder.Decode(1164646136 << 4 ^ 1454495096), Convert.ToString(reader[StringDecoder.Decode(-982309192 ^ -982295492)]));
                            entry.Add(StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36418786), SessionState.TaxRate);

                            // For this kind, the link carries DiscountRate and FreightCharge from
                            // LoadQuantityRates, while the entry itself carries the TaxRate
                            // already in SessionState.
                            LoadQuantityRates(SessionState.StartTicks, SessionState.EndTicks);
                            JObject link = new JObject();
                            link.Add(StringDecoder.Decode(629784192 >> 5 ^ 19780738), StringDecoder.Decode(unchecked(-(643147530)) ^ -643054804));
                            link.Add(StringDecoder.Decode(308656770 ^ 308552552), StringDecoder.Decode(446273902 ^ 446235564));
                            link.Add(StringDecoder.Decode(1879443545 ^ 1879544435), SessionState.StartTicks);
                            link.Add(StringDecoder.Decode(-976626665 ^ -976730509), SessionState.EndTicks);
                            link.Add(StringDecoder.Decode(~-836359424 ^ 836259433), SessionState.DiscountRate);
                            link.Add(StringDecoder.Decode(564799343 ^ 564903311), secondAmount);
                            link.Add(StringDecoder.Decode(1897733698 << 4 ^ 298876676), SessionState.FreightCharge);
                            link.Add(StringDecoder.Decode(1269474787 ^ 1269513869), Convert.ToDouble(reader[StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120646211)]));
                            JArray links = new JArray();
                            links.Add(link);
                            entry.Add(StringDecoder.Decode(~-836359424 ^ 836259661), links);
                        }
                    }
                    else if (sourceKind == StringDecoder.Decode(1264330365 ^ 1264434775))
                    {
                        FetchOrderKeys(
                            reader[StringDecoder.Decode(1651179206 ^ 1651147966)].ToString(),
                            Convert.ToInt64(reader[StringDecoder.Decode(-1967494588 ^ -1967517504)]),
                            reader[StringDecoder.Decode(~-1307809919 ^ 1307816310)].ToString());
                        // Mirrors the first kind, but goes through FetchOrderKeys and
                        // LoadOrderRates. The link therefore carries FreightCharge where the first
                        // kind's link carries TaxRate.
                        if (SessionState.StartTicks != 0L)
                        {
                            entry.Add(StringDecoder.Decode(unchecked(-(224897777)) ^ -224801705), linkedBillNo);
                            entry.Add(StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922547468), StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007045404));
                            entry.Add(StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149400265), Convert.ToString(reader[StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275168543)]));
                            entry.Add(StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262103738), SessionState.StartTicks);
                            entry.Add(StringDecoder.Decode(1269474787 ^ 1269440257), SessionState.EndTicks);
                            entry.Add(StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264200657), Convert.ToString(reader[StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33224923)]));
                            entry.Add(StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643483905), SessionState.TaxRate);

                            LoadOrderRates(SessionState.StartTicks, SessionState.EndTicks);
                            JObject link = new JObject();
                            link.Add(StringDecoder.Decode(-758617702 ^ -758517524), StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718655212));
                            link.Add(StringDecoder.Decode(1513663460 ^ 1513697806), StringDecoder.Decode(-1014904730 ^ -1014999990));
                            link.Add(StringDecoder.Decode(1314915865 ^ 1315019827), SessionState.StartTicks);
                            link.Add(StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895172282), SessionState.EndTicks);
                            link.Add(StringDecoder.Decode(-122797193 ^ -122693151), SessionState.DiscountRate);
                            link.Add(StringDecoder.Decode(425400566 ^ 425361942), secondAmount);
                            link.Add(StringDecoder.Decode(2141654226 << 4 ^ -93235708), SessionState.FreightCharge);
                            link.Add(StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695168942), Convert.ToDouble(reader[StringDecoder.Decode(1277692173 << 3 ^ 1631643444)]));
                            JArray links = new JArray();
                            links.Add(link);
                            entry.Add(StringDecoder.Decode(1314915865 ^ 1315020203), links);
                        }
                    }

                    // Adds this row's prefixed columns to the entry. The key left after removing
                    // the prefix must not already exist in the entry, or JObject.Add throws.
                    AddPrefixedFields(entry, reader,
                        StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535332922),
                        StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232576572),
                        StringDecoder.Decode(1787225619 ^ 1787224607));
                    entries.Add(entry);
                }

                // The model is attached to the request only after all rows are read, so the
                // serialised request holds every entry.
                model.Add(StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695170194), entries);
                request.Add(StringDecoder.Decode(1164646136 << 4 ^ 1454467112), model);

                // Serialised without indentation. The Replace that follows works on the whole JSON
                // text, so it touches every match in keys and values alike.
                string json = request.ToString(Formatting.None);
                json = json.Replace(StringDecoder.Decode(-1461891257 ^ -1461898675), StringDecoder.Decode(-459297281 ^ -459288369));
                OwnerForm.txtlog.Text = OwnerForm.txtlog.Text + json + StringDecoder.Decode(1604961519 ^ 1604962017);

                // Save returns a JSON string, and the success flag is read from three nested
                // properties. If any level is missing, the access throws and the exception leaves
                // RunSync.
                JObject response = JObject.Parse(client.Save(formId, json));
                bool saved = response[StringDecoder.Decode(~-2086189176 ^ 2086191001)][StringDecoder.Decode(unchecked(-(-788213537)) ^ 788211935)][StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591027066)].Value<bool>();
                if (saved)
                {
                    // The saved id and the first saved entity's number are read from the save
                    // response. Submit and then audit are both addressed by that number, placed
                    // between fixed fragments.
                    int savedId = response[StringDecoder.Decode(1314915865 ^ 1314914807)][StringDecoder.Decode(1604961519 ^ 1604961973)].Value<int>();
                    JArray savedEntities = JArray.Parse(response[StringDecoder.Decode(-599119846 ^ -148132951 ^ 727811165)][StringDecoder.Decode(1321775076 ^ 1321775192)].ToString());
                    string savedNumber = savedEntities[0][StringDecoder.Decode(-891464673 ^ -891477197)].ToString();
                    // Submit must succeed before audit is tried. If either fails, the method
                    // returns false, and the bill stays in the state the last successful call left
                    // it in.
                    if (!ResultSucceeded(client.Submit(formId, StringDecoder.Decode(-1076029917 ^ -1076027801) + savedNumber + StringDecoder.Decode(1411227564 ^ 1411225390))))
                    {
                        return false;
                    }
                    if (!ResultSucceeded(client.Audit(formId, StringDecoder.Decode(1506986634 ^ 1506984654) + savedNumber + StringDecoder.Decode(1164646136 << 4 ^ 1454466714))))
                    {
                        return false;
                    }
                    OwnerForm.txtlog.Text = OwnerForm.txtlog.Text
                        + StringDecoder.Decode(1456900792 ^ 1456898470) + savedId
                        + StringDecoder.Decode(~1518635174 ^ -1518633879) + savedNumber
                        + StringDecoder.Decode(564799343 ^ 564798817);
                    // The id and number have already been logged. When SessionState.IsPosted is
                    // set, the log is also scrolled to its end and tab 1 is selected.
                    if (SessionState.IsPosted)
                    {
                        OwnerForm.txtlog.Focus();
                        OwnerForm.txtlog.Select(OwnerForm.txtlog.TextLength, 0);
                        OwnerForm.txtlog.ScrollToCaret();
                        OwnerForm.MainTabControl.SelectedIndex = 1;
                    }
                    return true;
                }

                // Only the first error's message is shown. The array is read from the same nested
                // status object as the success flag.
                JArray errors = JArray.Parse(response[StringDecoder.Decode(~-1307809919 ^ 1307811728)][StringDecoder.Decode(1740485071 ^ 1740486193)][StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007009078)].ToString());
                string errorMessage = errors[0][StringDecoder.Decode(245029868 ^ 245027320)].ToString();
                OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + StringDecoder.Decode(-15295715 ^ -15287347) + errorMessage + StringDecoder.Decode(-1576200930 >> 6 ^ -24627622);
                OwnerForm.MainTabControl.SelectedIndex = 2;
                return false;
            }
        }

        /// <summary>
        /// Uses the same three-level property path as the save check. It serves to judge the submit
        /// and audit responses, which share that shape.
        /// </summary>
        private static bool ResultSucceeded(string result)
        {
            JObject response = JObject.Parse(result);
            return response[StringDecoder.Decode(~-2086189176 ^ 2086191001)][StringDecoder.Decode(unchecked(-(-788213537)) ^ 788211935)][StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591027066)].Value<bool>();
        }

        /// <summary>
        /// Scans every column of the current row. A name whose first two characters equal
        /// textPrefix is added as a string; a name matching numberPrefix is added as an object
        /// holding the value under numberKey. In both cases the two-character prefix is dropped, so
        /// a column "xyPrice" with textPrefix "xy" becomes the key "Price".
        /// </summary>
        private static void AddPrefixedFields(JObject target, OleDbDataReader reader, string textPrefix, string numberPrefix, string numberKey)
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                string name = reader.GetName(i);
                // Substring(0, 2) throws ArgumentOutOfRangeException for a column name shorter
                // than two characters. Every column name of the query must therefore be at least
                // two characters long.
                if (name.Substring(0, 2) == textPrefix)
                {
                    target.Add(name.Substring(2, name.Length - 2), Convert.ToString(reader[name]));
                }
                // Checked separately rather than with else. This only matters if textPrefix and
                // numberPrefix are equal, in which case the second Add would hit a key that
                // already exists.
                if (name.Substring(0, 2) == numberPrefix)
                {
                    JObject reference = new JObject();
                    reference[numberKey] = Convert.ToString(reader[name]);
                    target.Add(name.Substring(2, name.Length - 2), reference);
                }
            }
        }
        #endregion

        #region 云端查询
        /// <summary>
        /// Makes a new client for SessionState.ServerAddress and validates the login with four
        /// SessionState values. It returns null unless the property named by resultTypeKey in the
        /// login result equals 1. Each caller passes its own key and treats null as failure.
        /// </summary>
        private static K3CloudApiClient Login(string resultTypeKey)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            string login = ((ApiClient)client).ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            if (JObject.Parse(login)[resultTypeKey].Value<int>() != 1)
            {
                return null;
            }
            return client;
        }

        /// <summary>
        /// Builds the query object from seven property names supplied by the caller, placed in this
        /// order: form id, field list, filter, an empty string, and three zeros. The keys array
        /// must therefore hold at least seven names in that order.
        /// </summary>
        private static List<List<object>> QueryBill(K3CloudApiClient client, string[] keys, string formId, string fieldKeys, string filter)
        {
            JObject query = new JObject();
            query.Add(keys[0], formId);
            query.Add(keys[1], fieldKeys);
            query.Add(keys[2], filter);
            query.Add(keys[3], "");
            query.Add(keys[4], 0);
            query.Add(keys[5], 0);
            query.Add(keys[6], 0);
            // ExecuteBillQuery returns one inner list per matching row. Callers read values by
            // position, so rows[0][0] is the first field of the first row.
            return client.ExecuteBillQuery(query.ToString(Formatting.None));
        }

        /// <summary>
        /// Looks up two values for the given head and entry ids and stores them in
        /// SessionState.DiscountRate and TaxRate. Exactly one row is required: zero rows, or two or
        /// more, set both to 0. If login fails, the method returns early and both values are left
        /// unchanged.
        /// </summary>
        private void LoadBillRates(long headId, long entryId)
        {
            K3CloudApiClient client = Login(StringDecoder.Decode(-982309192 ^ -982309714));
            if (client == null)
            {
                return;
            }
            // The two ids are spliced into the filter as numbers between fixed fragments. They are
            // the StartTicks and EndTicks values that StoreSourceKeys left.
            string filter = StringDecoder.Decode(-936252426 ^ -936282614) + headId + StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100590873) + entryId;
            string[] keys =
            {
                StringDecoder.Decode(308656770 ^ 308659398),
                StringDecoder.Decode(-553220053 ^ -553191809),
                StringDecoder.Decode(-810081490 ^ -810066620),
                StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232577464),
                StringDecoder.Decode(-140707255 ^ -140737303),
                StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845412476),
                StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735729112)
            };
            List<List<object>> rows = QueryBill(client, keys,
                StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922453416),
                StringDecoder.Decode(1604961519 ^ 1604942773),
                filter);
            // With one row, the first field becomes DiscountRate and the second TaxRate. The field
            // list passed to QueryBill must return them in that order.
            if (rows.Count == 1)
            {
                SessionState.DiscountRate = Convert.ToDouble(rows[0][0]);
                SessionState.TaxRate = Convert.ToDouble(rows[0][1]);
            }
            else
            {
                SessionState.DiscountRate = 0d;
                SessionState.TaxRate = 0d;
            }
        }

        /// <summary>
        /// Same shape as LoadBillRates, but the second field is stored in
        /// SessionState.FreightCharge instead of TaxRate. Only a result of exactly one row is
        /// accepted.
        /// </summary>
        private void LoadQuantityRates(long headId, long entryId)
        {
            K3CloudApiClient client = Login(StringDecoder.Decode(-1833269755 ^ -1833270253));
            if (client == null)
            {
                return;
            }
            string filter = StringDecoder.Decode(1651179206 ^ 1651139386) + headId + StringDecoder.Decode(245029868 ^ 244991460) + entryId;
            string[] keys =
            {
                StringDecoder.Decode(-1223389719 ^ -1223363667),
                StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36401600),
                StringDecoder.Decode(~-1508531829 ^ 1508515870),
                StringDecoder.Decode(564799343 ^ 564812265),
                StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262151888),
                StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922515960),
                StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511281890)
            };
            List<List<object>> rows = QueryBill(client, keys,
                StringDecoder.Decode(271989741 << 2 ^ 1087929146),
                StringDecoder.Decode(1456900792 ^ 1456936648),
                filter);
            if (rows.Count == 1)
            {
                SessionState.DiscountRate = Convert.ToDouble(rows[0][0]);
                SessionState.FreightCharge = Convert.ToDouble(rows[0][1]);
            }
            else
            {
                SessionState.DiscountRate = 0d;
                SessionState.FreightCharge = 0d;
            }
        }

        /// <summary>
        /// Same shape as LoadQuantityRates against a different form. It sets DiscountRate and
        /// FreightCharge from one row, or sets both to 0 otherwise.
        /// </summary>
        private void LoadOrderRates(long headId, long entryId)
        {
            K3CloudApiClient client = Login(StringDecoder.Decode(1456900792 ^ 1456900270));
            if (client == null)
            {
                return;
            }
            string filter = StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668891582) + headId + StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591903341) + entryId;
            string[] keys =
            {
                StringDecoder.Decode(1557292096 ^ 1557273092),
                StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551376479),
                StringDecoder.Decode(446273902 ^ 446293764),
                StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120626073),
                StringDecoder.Decode(~-1508531829 ^ 1508516052),
                StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120626085),
                StringDecoder.Decode(-1549443950 ^ -1549458852)
            };
            List<List<object>> rows = QueryBill(client, keys,
                StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138846372),
                StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144177273),
                filter);
            if (rows.Count == 1)
            {
                SessionState.DiscountRate = Convert.ToDouble(rows[0][0]);
                SessionState.FreightCharge = Convert.ToDouble(rows[0][1]);
            }
            else
            {
                SessionState.DiscountRate = 0d;
                SessionState.FreightCharge = 0d;
            }
        }

        /// <summary>
        /// Looks up a source document by its bill value, numeric id and number, and saves the first
        /// match through StoreSourceKeys. It returns false if login fails, in which case
        /// SessionState is left unchanged, or if no row matches.
        /// </summary>
        public bool FetchBillKeys(string sourceBill, long sourceId, string sourceNo)
        {
            K3CloudApiClient client = Login(StringDecoder.Decode(990159936 >> 6 ^ 15470727));
            if (client == null)
            {
                return false;
            }
            // All three values are spliced into the filter text between fixed fragments.
            string filter = StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632111869) + sourceBill
                + StringDecoder.Decode(unchecked(-(-788213537)) ^ 788262197) + sourceId
                + StringDecoder.Decode(-1578886959 ^ -1578837917) + sourceNo
                + StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222189578);
            string[] keys =
            {
                StringDecoder.Decode(1321775076 ^ 1321783712),
                StringDecoder.Decode(-217439239 ^ -217424467),
                StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718712964),
                StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845412416),
                StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36401484),
                StringDecoder.Decode(586015962 ^ 585996896),
                StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36401446)
            };
            List<List<object>> rows = QueryBill(client, keys,
                StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548925039),
                StringDecoder.Decode(1787225619 ^ 1787263799),
                filter);
            // Whether the lookup succeeded, and all the values it leaves behind, come from
            // StoreSourceKeys.
            return StoreSourceKeys(rows);
        }

        /// <summary>
        /// Same as FetchBillKeys against another form, with its own filter and field list. Its
        /// results land in the same SessionState fields and linkedBillNo.
        /// </summary>
        public bool FetchOrderKeys(string sourceBill, long sourceId, string sourceNo)
        {
            K3CloudApiClient client = Login(StringDecoder.Decode(~1518635174 ^ -1518635697));
            if (client == null)
            {
                return false;
            }
            string filter = StringDecoder.Decode(1513663460 ^ 1513674294) + sourceBill
                + StringDecoder.Decode(1612404971 ^ 1612367583) + sourceId
                + StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734152622) + sourceNo
                + StringDecoder.Decode(-1025690180 ^ -1025671224);
            string[] keys =
            {
                StringDecoder.Decode(1321775076 ^ 1321783712),
                StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668915222),
                StringDecoder.Decode(425400566 ^ 425420444),
                StringDecoder.Decode(~971459849 ^ -971453328),
                StringDecoder.Decode(-599119846 ^ -148132951 ^ 727842067),
                StringDecoder.Decode(unchecked(-(643147530)) ^ -643160500),
                StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218744452)
            };
            List<List<object>> rows = QueryBill(client, keys,
                StringDecoder.Decode(751647727 ^ 751608773),
                StringDecoder.Decode(1508635977 ^ 1508534499),
                filter);
            return StoreSourceKeys(rows);
        }

        /// <summary>
        /// Copies the first row's five fields, by position, into SessionState.StartTicks, EndTicks,
        /// ContactPhone, linkedBillNo and TaxRate. Rows after the first are ignored. With no rows,
        /// it sets all five to zero or "" and returns false.
        /// </summary>
        private bool StoreSourceKeys(List<List<object>> rows)
        {
            if (rows.Count >= 1)
            {
                List<object> row = rows[0];
                // The first two fields go through Convert.ToInt64, so both must be numeric.
                // SyncBill reads the first one as a flag: non-zero means link fields are written.
                SessionState.StartTicks = Convert.ToInt64(row[0]);
                SessionState.EndTicks = Convert.ToInt64(row[1]);
                SessionState.ContactPhone = Convert.ToString(row[2]);
                linkedBillNo = Convert.ToString(row[3]);
                SessionState.TaxRate = Convert.ToDouble(row[4]);
                return true;
            }

            // Zeroing StartTicks here is what makes SyncBill skip the link block for an entry
            // whose source document was not found.
            SessionState.StartTicks = 0L;
            SessionState.EndTicks = 0L;
            SessionState.ContactPhone = "";
            linkedBillNo = "";
            SessionState.TaxRate = 0d;
            return false;
        }
        #endregion
    }
}
