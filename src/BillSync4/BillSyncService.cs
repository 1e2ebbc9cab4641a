/*
 * Checks local import settings, optionally checks for duplicate or missing base data, then uploads
 * source rows as bills through K3CloudApiClient, with progress and errors shown in the parent
 * form's controls. RunImport is the entry point. It first confirms that the settings query returns
 * a column for each expected import switch. Next it runs optional ERP checks, and then reads a
 * list of tables and calls UploadTable once per listed row. UploadTable turns all rows for one
 * table into one JSON bill, then saves, submits and audits it. LoadMaterial, LoadBom,
 * LoadMaterialRatios and LoadBomRatios each log in and run one bill query, leaving their results
 * in instance fields or SessionState for the caller to read right after the call.
 */
using System;
using System.Windows.Forms;
using Kingdee.BOS.WebApi.Client;
using System.Collections.Generic;
using System.Data.OleDb;
using Newtonsoft.Json;
using System.Data;
using Newtonsoft.Json.Linq;
using Microsoft.VisualBasic;
using ApiModel;
using App.IntSettings;
using App.Records;
using K3Cloud.Integration;
using Resources;
namespace BillSync4
{
    /// <summary>
    /// Not reentrant: lookup results are passed through instance fields, not return values, so each
    /// LoadMaterial or LoadBom call must be followed directly by the reads that use its results,
    /// before any other lookup runs.
    /// </summary>
    internal sealed class BillSyncService
    {
        /// <summary>
        /// Both LoadMaterial and LoadBom write materialName, specification, unitNumber, unitId,
        /// workShopId, processId and materialType, so these hold whichever lookup ran last. A
        /// lookup whose login does not return 1 leaves every field untouched.
        /// </summary>
        private string materialName;
        private string specification;
        private string materialNumber;
        private string unitNumber;
        private long unitId;
        private long workShopId;
        private long processId;
        /// <summary>
        /// Written only by LoadMaterial. It is 0 when the query did not return exactly one row, and
        /// callers test that 0 to decide that no material was found.
        /// </summary>
        private long materialId;
        private long materialType;
        /// <summary>
        /// Written only by LoadMaterial; LoadBom never resets it, so after a BOM lookup it still
        /// holds the last material value.
        /// </summary>
        private long recheckFlag;
        /// <summary>
        /// Written only by LoadBom. A value of 0 means the BOM query did not return exactly one
        /// row. bomEntryId comes from the same query row.
        /// </summary>
        private long bomId;
        private long bomEntryId;
        /// <summary>
        /// Set by LoadBom from its sourceKey argument in both the found and not-found branches,
        /// never from the query result.
        /// </summary>
        private long sourceId;
        /// <summary>
        /// Must be assigned before RunImport runs, because RunImport uses the form's controls right
        /// after the version check, and UploadTable writes to its log boxes.
        /// </summary>
        public K3Cloud数据接口.MainForm ParentForm;
        /// <summary>
        /// Runs the whole import on the calling thread, in stages that can each stop the run:
        /// version check, switch-column check, optional duplicate checks, then the upload loop.
        /// Application.DoEvents inside the loops keeps the form painting and also lets other UI
        /// events run during the import.
        /// </summary>
        public void RunImport()
        {
            // Row count from the first run of the table-list query; it sets the progress bar
            // maximum and the "of N" part of the status label.
            int totalRows = 0;
            double elapsed = 0;
            DateTime startTime = default(DateTime);
            bool ok = false;
            // One flag per expected switch column. The switch sets indexes 0–10 and 12–24; index
            // 11 and index 25 are never set and have no message case, so they never clear ok.
            bool[] enabled = new bool[26];

            //检查当前账套的版本
            if (SessionState.RowCount > 10)
            {
                // Applies only when SessionState.RowCount is above 10; ValidFlags needs at least
                // 24 entries for this index. The warning and return happen before any control is
                // touched or the timer starts.
                if (SessionState.ValidFlags[23] == false)
                {
                    MessageBox.Show("备料清单制造商文本型自定义属性只能大于等于5.0.0版本的账套上传，当前账套版本小于5.0.0，无法执行!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }

            // All elapsed-time figures shown in StatusLabel are measured from this moment, so the
            // duplicate checks count toward the reported time.
            startTime = DateTime.Now;
            //进度
            this.ParentForm.Lb.Visible = true;
            // Clearing both boxes means messages from an earlier run do not mix with this run's
            // output, which later code only appends to.
            this.ParentForm.Lb.Text = "检查基础资料";
            this.ParentForm.Txterr.Text = "";
            this.ParentForm.txtlog.Text = "";

            // Appending a line break first, then the text, is the pattern used for every message
            // in this method. Refresh repaints at once, since the UI thread stays busy until the
            // import ends.
            this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "\r\n";
            this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "检查基础资料信息";
            this.ParentForm.Txterr.Refresh();

            this.ParentForm.txtlog.Text = this.ParentForm.txtlog.Text + "\r\n";
            this.ParentForm.txtlog.Text = this.ParentForm.txtlog.Text + "检查基础资料接口:(已检查)";
            this.ParentForm.txtlog.Refresh();

            // ok starts true and the switch-column check below can only clear it; any single
            // missing switch blocks the upload.
            ok = true;
            this.ParentForm.Lb.Refresh();
            this.ParentForm.Refresh();

            //检查关闭的接口表
            OleDbConnection conn = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
            // The finally block disposes the connection even when the query or table load throws,
            // though the exception still ends RunImport.
            try
            {
                conn.Open();
                // The query text is built from decoded fragments around
                // SessionState.ClientVersion, which is placed into the SQL as is.
                string sql = StringDecoder.Decode(-553220053 ^ -553220537);
                sql = sql + StringDecoder.Decode(-553220053 ^ -553220433) + SessionState.ClientVersion + StringDecoder.Decode(1251109136 >> 6 ^ 19547954);
                OleDbCommand cmd = new OleDbCommand(Convert.ToString(sql), conn);
                // A CommandTimeout of 0 lets this settings query run without a time limit.
                cmd.CommandTimeout = 0;
                OleDbDataReader reader = cmd.ExecuteReader();
                DataTable table = new DataTable();
                // Only the column names of the loaded result are used; its rows are never read. A
                // switch counts as enabled when the query returns a column with that exact name.
                table.Load(reader);
                // Column names that match no case are ignored, and a repeated name simply sets the
                // same flag again.
                for (int index = 0; index <= table.Columns.Count - 1; index++)
                {
                    //检查当前设置检查的表，给值为true
                    switch (table.Columns[index].ColumnName)
                    {
                        case "存货":
                            enabled[0] = true;
                            break;
                        case "物料属性":
                            enabled[1] = true;
                            break;
                        case "单位":
                            enabled[2] = true;
                            break;
                        case "用户定义客户":
                            enabled[3] = true;
                            break;
                        case "用户定义供应商":
                            enabled[4] = true;
                            break;
                        case "客户":
                            enabled[5] = true;
                            break;
                        case "供应商":
                            enabled[6] = true;
                            break;
                        case "物料":
                            enabled[7] = true;
                            break;
                        case "生成码规则":
                            enabled[8] = true;
                            break;
                        case "用户定义客户分类":
                            enabled[9] = true;
                            break;
                        case "用户定义供应商分类":
                            enabled[10] = true;
                            break;
                        case "物料分类":
                            enabled[12] = true;
                            break;
                        case "批号编码规则":
                            enabled[13] = true;
                            break;
                        case "批次主档_基础资料":
                            enabled[14] = true;
                            break;
                        case "成本中心":
                            enabled[15] = true;
                            break;
                        case "部门":
                            enabled[16] = true;
                            break;
                        case "供应商收票地址":
                            enabled[17] = true;
                            break;
                        case "盘点人员":
                            enabled[18] = true;
                            break;
                        case "生产车间":
                            enabled[19] = true;
                            break;
                        case "BOM版本":
                            enabled[20] = true;
                            break;
                        case "组织内基础资料":
                            enabled[21] = true;
                            break;
                        case "辅助属性-报废成品信息":
                            enabled[22] = true;
                            break;
                        case "BOM":
                            enabled[23] = true;
                            break;
                        case "研发项目":
                            enabled[24] = true;
                            break;
                    }
                }
                // The second pass reports every missing switch before stopping, instead of
                // stopping at the first. Example: if only the columns 存货 and 单位 come back, flags 0
                // and 2 are true and every other index with a case adds a message and clears ok.
                for (int index = 0; index <= enabled.Length - 1; index++)
                {
                    if (enabled[index] == false)
                    {
                        switch (index)
                        {
                            case 0:
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "\r\n";
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "当前系统设置没有打开存货基础资料导入，请确认!";
                                ok = false;
                                break;
                            case 1:
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "\r\n";
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "当前系统设置没有打开物料属性基础资料导入，请确认!";
                                ok = false;
                                break;
                            case 2:
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "\r\n";
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "当前系统设置没有打开单位基础资料导入，请确认!";
                                ok = false;
                                break;
                            case 3:
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "\r\n";
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "当前系统设置没有打开用户定义客户基础资料导入，请确认!";
                                ok = false;
                                break;
                            case 4:
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "\r\n";
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "当前系统设置没有打开用户定义供应商基础资料导入，请确认!";
                                ok = false;
                                break;
                            case 5:
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "\r\n";
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "当前系统设置没有打开客户基础资料导入，请确认!";
                                ok = false;
                                break;
                            case 6:
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "\r\n";
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "当前系统设置没有打开供应商基础资料导入，请确认!";
                                ok = false;
                                break;
                            case 7:
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "\r\n";
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "当前系统设置没有打开物料基础资料导入，请确认!";
                                ok = false;
                                break;
                            case 8:
                                // Unlike the other cases, this one appends a single decoded string
                                // and has no separate line-break append.
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.Decode(-1025690180 ^ -1025686144);
                                ok = false;
                                break;
                            case 9:
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "\r\n";
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "当前系统设置没有打开生成码规则基础资料，请确认!";
                                ok = false;
                                break;
                            case 10:
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "\r\n";
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "当前系统设置没有打开用户定义客户分类基础资料导入，请确认!";
                                ok = false;
                                break;
                            case 12:
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "\r\n";
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "当前系统设置没有打开物料分类基础资料导入，请确认!";
                                ok = false;
                                break;
                            case 13:
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "\r\n";
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "当前系统设置没有打开批号编码规则基础资料导入，请确认!";
                                ok = false;
                                break;
                            case 14:
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "\r\n";
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "当前系统设置没有打开批次主档基础资料导入，请确认!";
                                ok = false;
                                break;
                            case 15:
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "\r\n";
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "当前系统设置没有打开成本中心基础资料导入，请确认!";
                                ok = false;
                                break;
                            case 16:
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "\r\n";
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "当前系统设置没有打开部门基础资料导入，请确认!";
                                ok = false;
                                break;
                            case 17:
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "\r\n";
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "当前系统设置没有打开供应商收票地址基础资料导入，请确认!";
                                ok = false;
                                break;
                            case 18:
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "\r\n";
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "当前系统设置没有打开盘点人员基础资料导入，请确认!";
                                ok = false;
                                break;
                            case 19:
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "\r\n";
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "当前系统设置没有打开生产车间基础资料导入，请确认!";
                                ok = false;
                                break;
                            case 20:
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "\r\n";
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "当前系统设置没有打开BOM版本基础资料导入，请确认!";
                                ok = false;
                                break;
                            case 21:
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "\r\n";
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "当前系统设置没有打开组织内基础资料导入，请确认!";
                                ok = false;
                                break;
                            case 22:
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "\r\n";
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "当前系统设置没有打开辅助属性-报废成品信息导入，请确认!";
                                ok = false;
                                break;
                            case 23:
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "\r\n";
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "当前系统设置没有打开BOM基础资料导入，请确认!";
                                ok = false;
                                break;
                            case 24:
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "\r\n";
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "当前系统设置没有打开研发项目基础资料导入，请确认!";
                                ok = false;
                                break;
                        }
                    }
                }
                // Reached only when nothing above threw; on an exception, only the connection is
                // disposed, by the finally block.
                table.Dispose();
                reader.Close();
            }
            finally
            {
                if (conn != null)
                    ((IDisposable)conn).Dispose();
            }
            // A missing switch stops the run before any ERP call. Tab index 2 is the tab that each
            // error path in this class selects when it writes to Txterr.
            if (ok == false)
            {
                Interaction.MsgBox("请重新设置上传表的开关打开:(接口的选择项).", MsgBoxStyle.OkOnly, "提示");
                this.ParentForm.Lb.Text = "";
                this.ParentForm.Lb.Refresh();
                this.ParentForm.MainTabControl.SelectedIndex = 2;
                this.ParentForm.Refresh();
                return;
            }
            // ok is reset here so the duplicate checks start from a clean state; they too only
            // ever clear it.
            ok = true;
            //是否检查重复的基础资料
            if (SessionState.IsApproved == true)
            {
                // The variable is reused for a new connection because the first one was disposed
                // in the finally block above.
                conn = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
                try
                {
                    conn.Open();
                    // This is the first of five similar ERP checks: a local query lists rows, and
                    // each row's two column values are passed to ErpGateway.TryLoadBill2. A false
                    // result appends an error and clears ok, but the loop goes on so every failing
                    // row is reported.
                    string sql = StringDecoder.Decode(-570659787 ^ -570625209);
                    sql = sql + StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668927774) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474789435);
                    OleDbCommand cmd = new OleDbCommand(Convert.ToString(sql), conn);
                    OleDbDataReader reader = cmd.ExecuteReader();
                    ParentForm.Lb.Text = StringDecoder.Decode(1232592190 ^ 1232552592);
                    ParentForm.Lb.Refresh();
                    while (reader.Read())
                    {
                        // DoEvents on each row keeps the form responsive during long checks, and
                        // lets queued input run between rows.
                        Application.DoEvents();
                        // Here the fourth argument is IntSettings2.TimeoutSeconds; each of the
                        // other checks passes a different value.
                        bool found = ErpGateway.TryLoadBill2(StringDecoder.Decode(1922514242 ^ 1922506672), Convert.ToString(reader[StringDecoder.Decode(-224897777 ^ -224867503)]), Convert.ToString(reader[StringDecoder.Decode(564799343 ^ 564836613)]), IntSettings2.TimeoutSeconds);
                        if (found == false)
                        {
                            // After each error the view switches to the error tab and moves the
                            // caret to the end of Txterr, so the newest message is visible.
                            ParentForm.Txterr.Text += StringDecoder.Decode(629784192 >> 5 ^ 19677204) + Convert.ToString(reader[StringDecoder.Decode(-224897777 ^ -224867503)]) + StringDecoder.Decode(-1967494588 ^ -1967458938);
                            ParentForm.Txterr.Refresh();
                            ParentForm.MainTabControl.SelectedIndex = 2;
                            ParentForm.Txterr.Focus();
                            ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                            ParentForm.Txterr.ScrollToCaret();
                            ok = false;
                            Application.DoEvents();
                        }
                    }
                    reader.Close();

                    // The same command object is reused by changing CommandText. The previous
                    // reader is closed first, because the command and its connection are still in
                    // use.
                    sql = StringDecoder.Decode(1411227564 ^ 1411186778);
                    sql = sql + StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551364439) + SessionState.ClientVersion + StringDecoder.Decode(1824279551 ^ 1824309469);
                    cmd.CommandText = Convert.ToString(sql);
                    reader = cmd.ExecuteReader();
                    ParentForm.Lb.Text = StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735751280);
                    ParentForm.Lb.Refresh();
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        // This check passes the constant 1 as the fourth argument and, on failure,
                        // does not switch to the error tab as the first check does.
                        bool found = ErpGateway.TryLoadBill2(StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623810938), Convert.ToString(reader[StringDecoder.Decode(-1025690180 ^ -1025680574)]), Convert.ToString(reader[StringDecoder.Decode(-1578886959 ^ -1578858821)]), 1);
                        if (found == false)
                        {
                            ParentForm.Txterr.Text += Convert.ToString(reader[StringDecoder.Decode(-1833269755 ^ -1833244421)]) + StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218747570);
                            ParentForm.Txterr.Refresh();
                            ParentForm.Txterr.Focus();
                            ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                            ParentForm.Txterr.ScrollToCaret();
                            ok = false;
                            Application.DoEvents();
                        }
                    }
                    reader.Close();

                    sql = StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005601358);
                    sql = sql + StringDecoder.Decode(1264330365 ^ 1264331041) + SessionState.ClientVersion + StringDecoder.Decode(629784192 >> 5 ^ 19676822);
                    cmd.CommandText = Convert.ToString(sql);
                    reader = cmd.ExecuteReader();
                    ParentForm.Lb.Text = StringDecoder.Decode(1508635977 ^ 1508607683);
                    ParentForm.Lb.Refresh();
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        // This check uses ErpGateway.QueryFirstValue and treats only an empty
                        // string as missing; a null result does not equal "" and is not reported.
                        string value = ErpGateway.QueryFirstValue(Convert.ToString(reader[StringDecoder.Decode(-122797193 ^ -122802745)]), StringDecoder.Decode(1264330365 ^ 1264342497), Convert.ToString(reader[StringDecoder.Decode(1787225619 ^ 1787197561)]));
                        if (value == "")
                        {
                            ParentForm.Txterr.Text += StringDecoder.Decode(1557292096 ^ 1557293472) + Convert.ToString(reader[StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695272048)]) + StringDecoder.Decode(-1482642865 ^ -1482630679);
                            ParentForm.Txterr.Refresh();
                            ParentForm.Txterr.Focus();
                            ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                            ParentForm.Txterr.ScrollToCaret();
                            ok = false;
                            Application.DoEvents();
                        }
                    }
                    reader.Close();

                    sql = StringDecoder.Decode(-1482642865 ^ -1482683579);
                    sql = sql + StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262131500) + SessionState.ClientVersion + StringDecoder.Decode(-549623992 << 4 ^ -204078958);
                    cmd.CommandText = Convert.ToString(sql);
                    reader = cmd.ExecuteReader();
                    ParentForm.Lb.Text = StringDecoder.Decode(1035356050 ^ 1035362234);
                    ParentForm.Lb.Refresh();
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        // The fourth check passes IntSettings2.RetryLimit as its last argument;
                        // otherwise it follows the same pattern as the first.
                        bool found = ErpGateway.TryLoadBill2(StringDecoder.Decode(-1576200930 >> 6 ^ -24630164), Convert.ToString(reader[StringDecoder.Decode(-553220053 ^ -553208451)]), Convert.ToString(reader[StringDecoder.Decode(1897733698 << 4 ^ 298941002)]), IntSettings2.RetryLimit);
                        if (found == false)
                        {
                            ParentForm.Txterr.Text += StringDecoder.Decode(672908641 ^ 672909441) + Convert.ToString(reader[StringDecoder.Decode(564799343 ^ 564795961)]) + StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626388385);
                            ParentForm.Txterr.Refresh();
                            ParentForm.Txterr.Focus();
                            ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                            ParentForm.Txterr.ScrollToCaret();
                            ok = false;
                            Application.DoEvents();
                        }
                    }
                    reader.Close();

                    sql = StringDecoder.Decode(760075001 >> 2 ^ 190043642);
                    sql = sql + StringDecoder.Decode(1883824131 ^ 1883828063) + SessionState.ClientVersion + StringDecoder.Decode(~-1508531829 ^ 1508518414);
                    cmd.CommandText = Convert.ToString(sql);
                    reader = cmd.ExecuteReader();
                    ParentForm.Lb.Text = StringDecoder.Decode(-976626665 ^ -976639823);
                    ParentForm.Lb.Refresh();
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        // The fifth check passes IntSettings2.PollIntervalMs; the error text is
                        // built from one column read between two decoded fragments.
                        bool found = ErpGateway.TryLoadBill2(StringDecoder.Decode(300211582 >> 5 ^ 9384139), Convert.ToString(reader[StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264236577)]), Convert.ToString(reader[StringDecoder.Decode(1883824131 ^ 1883799145)]), IntSettings2.PollIntervalMs);
                        if (found == false)
                        {
                            ParentForm.Txterr.Text += StringDecoder.Decode(-1804364295 ^ -1804363751) + Convert.ToString(reader[StringDecoder.Decode(1295153676 ^ 1295143684)]) + StringDecoder.Decode(-122797193 ^ -122800191);
                            ParentForm.Txterr.Refresh();
                            ParentForm.Txterr.Focus();
                            ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                            ParentForm.Txterr.ScrollToCaret();
                            ok = false;
                            Application.DoEvents();
                        }
                    }
                    reader.Close();

                    //检查物料是否重复
                    sql = StringDecoder.Decode(-247494372 ^ -247533352);
                    // Each row's type column picks a material lookup or a BOM lookup. A 0 id after
                    // the call means the query did not find exactly one match. Rows whose type
                    // matches neither value are skipped.
                    sql = sql + StringDecoder.Decode(446273902 ^ 446273074) + SessionState.ClientVersion + StringDecoder.Decode(-1591876197 ^ -1591909013);
                    cmd.CommandText = Convert.ToString(sql);
                    reader = cmd.ExecuteReader();
                    ParentForm.Lb.Text = StringDecoder.Decode(1164646136 << 4 ^ 1454501528);
                    ParentForm.Lb.Refresh();
                    while (reader.Read())
                    {
                        if (reader[StringDecoder.Decode(149741408 ^ 149726502)].ToString() == StringDecoder.Decode(-1576200930 >> 6 ^ -24555966))
                        {
                            LoadMaterial(reader[StringDecoder.Decode(-853083340 ^ -853114548)].ToString(), Convert.ToInt64(reader[StringDecoder.Decode(990159936 >> 6 ^ 15493141)]), reader[StringDecoder.Decode(1269474787 ^ 1269468395)].ToString());
                            // LoadMaterial leaves materialId unchanged when its login does not
                            // return 1, so this test then sees the id from the previous row or an
                            // earlier lookup.
                            if (materialId == 0)
                            {
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.Decode(1251109136 >> 6 ^ 19543010) + Convert.ToString(reader[StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138887888)]) + StringDecoder.Decode(1879443545 ^ 1879536245) + Convert.ToString(reader[StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144103117)]) + StringDecoder.Decode(-1025690180 ^ -1025749114) + Convert.ToString(reader[StringDecoder.Decode(565976776 ^ 565994572)]) + StringDecoder.Decode(1050486580 ^ 1050519042);
                                this.ParentForm.Txterr.Refresh();
                                this.ParentForm.MainTabControl.SelectedIndex = 2;
                                this.ParentForm.Txterr.Focus();
                                this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
                                this.ParentForm.Txterr.ScrollToCaret();
                                ok = false;
                                Application.DoEvents();
                            }
                        }
                        else if (reader[StringDecoder.Decode(-853083340 ^ -853114510)].ToString() == StringDecoder.Decode(1164412270 ^ 1164377892))
                        {
                            // LoadBom takes a number, a numeric key converted with Convert.ToInt64
                            // and a format string; a non-numeric key column throws here and ends
                            // RunImport.
                            LoadBom(reader[StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120624999)].ToString(), Convert.ToInt64(reader[StringDecoder.Decode(1508635977 ^ 1508609997)]), reader[StringDecoder.Decode(1164646136 << 4 ^ 1454458504)].ToString());
                            // As with materials, bomId keeps its previous value if LoadBom's login
                            // fails.
                            if (bomId == 0)
                            {
                                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718714032) + Convert.ToString(reader[StringDecoder.Decode(~-836359424 ^ 836349625)]) + StringDecoder.Decode(-1770644296 ^ -1770625344) + Convert.ToString(reader[StringDecoder.Decode(564799343 ^ 564813079)]) + StringDecoder.Decode(1560397665 ^ 1560364617) + Convert.ToString(reader[StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952956801)]) + StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474790959);
                                this.ParentForm.Txterr.Refresh();
                                this.ParentForm.MainTabControl.SelectedIndex = 2;
                                this.ParentForm.Txterr.Focus();
                                this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
                                this.ParentForm.Txterr.ScrollToCaret();
                                ok = false;
                                Application.DoEvents();
                            }
                        }
                    }
                    reader.Close();

                    // Any failure from the five checks or the lookups stops the run here, before
                    // any table is uploaded. The return still runs the finally block that disposes
                    // the connection.
                    if (ok == false)
                    {
                        //存在重复的基础资料
                        ParentForm.Lb.Text = "";
                        ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "\r\n";
                        ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "请先处理基础资料重复问题!";
                        ParentForm.Txterr.Refresh();
                        ParentForm.Txterr.Focus();
                        ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                        ParentForm.Txterr.ScrollToCaret();
                        Interaction.MsgBox("请先处理基础资料重复问题!", MsgBoxStyle.OkOnly, "提示");
                        this.ParentForm.MainTabControl.SelectedIndex = 2;
                        return;
                    }
                    cmd.Dispose();
                }
                finally
                {
                    if (conn != null)
                        ((IDisposable)conn).Dispose();
                }
            }
            // TxtAbort is reset to a decoded heading before the uploads; UploadTable appends the
            // formatCode of each failed save to it.
            this.ParentForm.TxtAbort.Text = StringDecoder.Decode(-12474357 ^ -12461713);
            // Switches to the log tab, which UploadTable fills as tables are saved.
            this.ParentForm.MainTabControl.SelectedIndex = 1;
            conn = new OleDbConnection(SessionState.ServerVersion);
            try
            {
                conn.Open();
                // Each row of this table list must provide the columns 表名, 保存接口, 砖换 and 描述, which
                // the loop passes to UploadTable.
                string sql = StringDecoder.Decode(-12474357 ^ -12529055) + SessionState.ClientVersion + StringDecoder.Decode(1164412270 ^ 1164415104);
                sql += StringDecoder.Decode(564799343 ^ 564810301);
                sql += StringDecoder.Decode(551428635 ^ 551442273);
                sql += StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005601726);
                OleDbCommand cmd = new OleDbCommand(sql, conn);
                OleDbDataReader reader = cmd.ExecuteReader();
                //统计一共多少条记录
                DataTable table = new System.Data.DataTable();
                // The query runs twice: this first run only counts rows for the progress bar, and
                // the second run below is the one the loop reads.
                table.Load(reader);
                totalRows = table.Rows.Count;
                table.Dispose();

                //重新定义OleDbDataReader 数据
                reader = cmd.ExecuteReader();
                // With zero rows the progress bar stays hidden and the loop below does not run, so
                // only the elapsed time and the closing label change.
                if (totalRows > 0)
                {
                    this.ParentForm.ProgressIndicator.Maximum = totalRows;
                    this.ParentForm.ProgressIndicator.Visible = true;
                    this.ParentForm.Lb.Visible = true;
                }
                // IsDirty is cleared before the uploads start; nothing in this class sets it
                // again.
                SessionState.IsDirty = false;
                // ProgressIndicator.Value must stay between 0 and Maximum, and it equals totalRows
                // only while the second query returns no more rows than the first.
                int row = 1;
                while (reader.Read())
                {
                    Application.DoEvents();
                    // Example: on the third of twelve listed tables the label shows 正在上传第:3
                    // 条记录：共12 条.
                    this.ParentForm.Lb.Text = "正在上传第:" + row + " 条记录：共" + totalRows + " 条";
                    this.ParentForm.Lb.Refresh();
                    this.ParentForm.ProgressIndicator.Value = row;
                    this.ParentForm.ProgressIndicator.Refresh();
                    // A failed table is reported and the loop moves on to the next one. An
                    // exception thrown inside UploadTable is not caught and ends the whole run.
                    if (UploadTable(Convert.ToString(reader["表名"]), Convert.ToString(reader["保存接口"]), Convert.ToString(reader["砖换"]), Convert.ToString(reader["描述"])) == false)
                    {
                        Application.DoEvents();
                        this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "\r\n";
                        this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "上传" + Convert.ToString(reader["描述"]) + "异常!";
                        this.ParentForm.Txterr.Refresh();
                        this.ParentForm.Txterr.Focus();
                        this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
                        this.ParentForm.Txterr.ScrollToCaret();
                    }
                    // DateDiff with "s" gives whole seconds, shown in minutes with two decimals:
                    // 150 seconds displays as 2.50.
                    elapsed = DateAndTime.DateDiff("s", startTime, DateTime.Now);
                    this.ParentForm.StatusLabel.Text = "共用时:" + Strings.Format(elapsed / 60.0, "0.00") + StringDecoder.Decode(951930285 ^ 951927799);
                    this.ParentForm.Refresh();
                    row = row + 1;
                }

                // Final figure after the loop; the progress bar is hidden and the label set to a
                // decoded closing text.
                elapsed = DateAndTime.DateDiff("s", startTime, DateTime.Now);
                this.ParentForm.StatusLabel.Text = "共用时:" + Strings.Format(elapsed / 60.0, "0.00") + StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262131242);
                this.ParentForm.ProgressIndicator.Visible = false;
                ParentForm.Lb.Text = StringDecoder.Decode(1251109136 >> 6 ^ 19545984);
                reader.Close();
            }
            finally
            {
                if (conn != null)
                    ((IDisposable)conn).Dispose();
            }
            // Reached only when the upload stage finished without throwing; it updates the time
            // once more after the connection is disposed.
            elapsed = DateAndTime.DateDiff("s", startTime, DateTime.Now);
            this.ParentForm.StatusLabel.Text = "共用时:" + Strings.Format(elapsed / 60.0, "0.00") + StringDecoder.Decode(1889502137 ^ 1889504739);
            this.ParentForm.Lb.Refresh();
        }
        /// <summary>
        /// Sends all rows of one source table as a single bill. It logs in, builds a header from
        /// the first row and one detail per row, then saves, submits and audits. Returns true only
        /// when all three calls report success. It returns false when login fails, when the save
        /// fails (with the error shown), or when submit or audit fails (with nothing shown).
        /// </summary>
        private bool UploadTable(string tableName, string saveKey, string formatCode, string description)
        {
            TextBox log = this.ParentForm.txtlog;
            // The log line for this table is written before the connection opens, so it appears
            // even if the upload then fails or throws.
            log.Text = log.Text + Convert.ToString(DateTime.Now) + StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149431575) + formatCode + StringDecoder.Decode(-1401177042 ^ -1401176544);
            OleDbConnection conn = new OleDbConnection(SessionState.ServerVersion);
            try
            {
                conn.Open();
                string sql = StringDecoder.Decode(420268606 << 5 ^ 563699206);
                sql = sql + StringDecoder.Decode(1164646136 << 4 ^ 1454470750) + SessionState.ClientVersion + StringDecoder.Decode((-27575765 + -8800791) ^ -36378140);
                // formatCode goes through EscapeQuotes, while tableName and
                // SessionState.ClientVersion are placed into the SQL unchanged.
                sql = sql + StringDecoder.Decode(1824279551 ^ 1824338203) + tableName + StringDecoder.Decode(-1535323844 ^ -1535334556) + EscapeQuotes(formatCode) + StringDecoder.Decode(-891464673 ^ -891478421);
                sql += StringDecoder.Decode(1506986634 ^ 1506961638);
                OleDbCommand cmd = new OleDbCommand(sql, conn);
                OleDbDataReader reader = cmd.ExecuteReader();
                // A new client and login are made for every table, and each lookup below logs in
                // again with its own client.
                K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
                string login = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
                // LoginResultType 1 is the only value treated as success; any other value skips
                // the whole body and reaches the final return false without reading a row.
                int loginResult = JToken.Parse(login)["LoginResultType"].Value<int>();

                if (loginResult == 1)
                {
                    // The same form id is used for the save, the submit and the audit of this
                    // bill.
                    string formId = StringDecoder.Decode(-1804364295 ^ -1804407041);
                    // The top-level payload gets a fixed set of properties here; the bill itself
                    // is added under its own key after all rows have been read.
                    JArray materials = new JArray();
                    JArray sources = new JArray();
                    JObject source = new JObject();
                    source.Add(StringDecoder.Decode((47627905 + -1307333367) ^ -1259705894), StringDecoder.Decode(1604961519 ^ 1604956765));
                    sources.Add(source);
                    string baseInfo = StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120606589);
                    string property = "";
                    string formKey = StringDecoder.Decode(-9192908 >> 6 ^ -144250);
                    string headKey = StringDecoder.Decode(1651179206 ^ 1651178660);
                    string idKey = StringDecoder.Decode(1164646136 << 4 ^ 1454468578);
                    string relationKey = StringDecoder.Decode(1787225619 ^ 1787225201);
                    string materialKey = StringDecoder.Decode(936446317 << 2 ^ -549181482);
                    string groupKey = StringDecoder.Decode(-1025690180 ^ -1025686664);
                    string extraKey = StringDecoder.Decode(1508635977 ^ 1508636459);
                    JObject payload = new JObject();
                    payload.Add(StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218767926), materials);
                    payload.Add(StringDecoder.Decode(-1223389719 ^ -1223389367), sources);
                    payload.Add(StringDecoder.Decode(-1384095688 ^ -1384094980), baseInfo);
                    payload.Add(StringDecoder.Decode(-845747266 ^ -845747876), property);
                    payload.Add(StringDecoder.Decode(-1967494588 ^ -1967494984), formKey);
                    payload.Add(StringDecoder.Decode(-9192908 >> 6 ^ -143934), headKey);
                    payload.Add(StringDecoder.Decode(-1833269755 ^ -1833269941), idKey);
                    payload.Add(StringDecoder.Decode(1651179206 ^ 1651178924), relationKey);
                    payload.Add(StringDecoder.Decode(1557292096 ^ 1557292998), materialKey);
                    payload.Add(StringDecoder.Decode(437428798 ^ 437428626), groupKey);
                    payload.Add(StringDecoder.Decode(-1529850518 >> 1 ^ -764925573), extraKey);
                    // The model holds the bill header. Its fixed properties are added before the
                    // rows are read, so a column added later under the same name throws a
                    // duplicate-property error.
                    JObject model = new JObject();
                    int verCheck = 0;
                    model.Add(StringDecoder.Decode(672908641 ^ 672910965), verCheck);
                    // formatCode goes into the header only when SessionState.Priority is 0.
                    if (SessionState.Priority == 0)
                    {
                        model.Add(StringDecoder.Decode(1264330365 ^ 1264341329), formatCode);
                    }
                    string saveValue = saveKey;
                    model.Add(StringDecoder.Decode(-718374578 ^ -718401968), saveValue);

                    // One reference object built from tableName is added to the model under two
                    // different keys.
                    JObject tableRef = new JObject();
                    string text = tableName;
                    tableRef.Add(StringDecoder.Decode(1604961519 ^ 1604960483), text);
                    model.Add(StringDecoder.Decode(463176879 ^ 463204931), tableRef);
                    model.Add(StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120647193), tableRef);
                    model.Add(StringDecoder.Decode(1879443545 ^ 1879536507), StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735746424));
                    model.Add(StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718700458), StringDecoder.Decode(-891464673 ^ -891464079));
                    model.Add(StringDecoder.Decode(446273902 ^ 446226990), StringDecoder.Decode(1295153676 ^ 1295153250));
                    JArray details = new JArray();
                    // Counts the rows read; only the row where it equals 1 fills the header, so
                    // header values come from the first row the query returns.
                    short rowIndex = 0;
                    while (reader.Read())
                    {
                        rowIndex = (short)(rowIndex + 1);
                        JObject detail = new JObject();
                        if (rowIndex == 1)
                        {
                            // The header takes several references from the first row, plus a value
                            // from ErpGateway.QueryFirstInt(description) that is added under two
                            // keys.
                            JObject billHeadRef = new JObject();
                            text = Convert.ToString(reader[StringDecoder.Decode(1508635977 ^ 1508612699)]);
                            billHeadRef.Add(StringDecoder.Decode(1035356050 ^ 1035355038), text);
                            model.Add(StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218811182), billHeadRef);
                            model.Add(StringDecoder.Decode(-982309192 ^ -982303436), Convert.ToString(reader[StringDecoder.Decode(-1804364295 ^ -1804338351)]));

                            JObject mergeRef = new JObject();
                            text = Convert.ToString(reader[StringDecoder.Decode(271989741 << 2 ^ 1087930628)]);
                            mergeRef.Add(StringDecoder.Decode(-9192908 >> 6 ^ -144668), text);
                            model.Add(StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718648724), mergeRef);

                            JObject dateRef = new JObject();
                            int firstValue = ErpGateway.QueryFirstInt(description);
                            dateRef.Add(StringDecoder.Decode(-1375058067 ^ -1375052407), firstValue);
                            model.Add(StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144078403), dateRef);
                            model.Add(StringDecoder.Decode(-1967494588 ^ -1967492778), dateRef);

                            // Columns whose first two characters match one prefix go into the
                            // header as plain strings; a second prefix makes a one-key object. In
                            // both cases the prefix is removed: a column "PPName" becomes key
                            // "Name".
                            for (int fieldIndex = 0; fieldIndex < reader.FieldCount; fieldIndex++)
                            {
                                // Substring(0, 2) requires every column name in the result to have
                                // at least two characters; a shorter name throws and ends the run.
                                string fieldName = reader.GetName(fieldIndex);
                                //表头
                                if (fieldName.Substring(0, 2) == StringDecoder.Decode(1321775076 ^ 1321785278))
                                {
                                    // JObject.Add throws when the stripped name is already in the
                                    // model, so prefixed columns must not repeat a fixed header
                                    // key or each other.
                                    model.Add(fieldName.Substring(2, fieldName.Length - 2), Convert.ToString(reader[fieldName]));
                                }
                                if (fieldName.Substring(0, 2) == StringDecoder.Decode(1035356050 ^ 1035354096))
                                {
                                    JObject numberRef = new JObject();
                                    string key = StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33195603);
                                    string value = Convert.ToString(reader[fieldName]);
                                    numberRef[key] = value;
                                    model.Add(fieldName.Substring(2, fieldName.Length - 2), numberRef);
                                }
                            }
                        }
                        // Built for every row, including the first. Its fixed first property is 0.
                        detail.Add(StringDecoder.Decode(446273902 ^ 446272444), 0);
                        text = Convert.ToString(reader[StringDecoder.Decode(-1804364295 ^ -1804354319)]);
                        JObject checkRef = new JObject();
                        checkRef.Add(StringDecoder.Decode(-1136617759 ^ -1136618771), text);
                        detail.Add(StringDecoder.Decode(-718374578 ^ -718405320), checkRef);
                        // The result of this call is not used; the detail is built the same way
                        // whether it returns true or false.
                        ErpGateway.TryLoadBill2(StringDecoder.Decode(-1076029917 ^ -1076035581), Convert.ToString(reader[StringDecoder.Decode(-1014904730 ^ -1014898322)]), tableName, IntSettings2.PollIntervalMs);
                        // Region and endpoint come from StringSettings, so every detail row
                        // carries the same two references; the region object is added under two
                        // keys.
                        text = StringSettings.RegionCode;
                        JObject regionRef = new JObject();
                        regionRef.Add(StringDecoder.Decode(-1136617759 ^ -1136618771), text);
                        detail.Add(StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149406775), regionRef);
                        detail.Add(StringDecoder.Decode(-9192908 >> 6 ^ -169234), regionRef);
                        text = StringSettings.EndpointUrl;
                        JObject endpointRef = new JObject();
                        endpointRef.Add(StringDecoder.Decode(1035356050 ^ 1035355038), text);
                        detail.Add(StringDecoder.Decode(1314915865 ^ 1314924549), endpointRef);
                        double firstQty = Convert.ToDouble(reader[StringDecoder.Decode(1277692173 << 3 ^ 1631662452)]);
                        double secondQty = Convert.ToDouble(reader[StringDecoder.Decode(1612404971 ^ 1612435875)]);
                        detail.Add(StringDecoder.Decode(-74199989 ^ -74223633), firstQty);
                        detail.Add(StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895249490), secondQty);
                        detail.Add(StringDecoder.Decode(222785620 ^ 222694336), Convert.ToDouble(reader[StringDecoder.Decode(672908641 ^ 672840777)]));

                        text = Convert.ToString(reader[StringDecoder.Decode(564799343 ^ 564795961)]);
                        JObject formatRef = new JObject();
                        formatRef.Add(StringDecoder.Decode(-1375058067 ^ -1375059103), text);
                        detail.Add(StringDecoder.Decode(-570659787 ^ -570682051), formatRef);
                        text = Convert.ToString(reader[StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -953021489)]);
                        JObject secondRef = new JObject();
                        secondRef.Add(StringDecoder.Decode(-891464673 ^ -891465709), text);
                        detail.Add(StringDecoder.Decode(1824279551 ^ 1824338005), secondRef);
                        JObject thirdRef = new JObject();
                        thirdRef.Add(StringDecoder.Decode(1232592190 ^ 1232591154), Convert.ToString(reader[StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638965117)]));
                        detail.Add(StringDecoder.Decode(-74199989 ^ -74270845), thirdRef);
                        JObject fixedRef = new JObject();
                        text = StringDecoder.Decode(1456900792 ^ 1456911750);
                        fixedRef.Add(StringDecoder.Decode(-1025690180 ^ -1025691216), text);
                        detail.Add(StringDecoder.Decode(-643147530 ^ -643161770), fixedRef);
                        double thirdQty = Convert.ToDouble(reader[StringDecoder.Decode(-1804364295 ^ -1804338373)]);
                        detail.Add(StringDecoder.Decode(-1576200930 >> 6 ^ -24621830), thirdQty);
                        detail.Add(StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895295584), Convert.ToDouble(reader[StringDecoder.Decode(420268606 << 5 ^ 563685644)]));

                        // The optional pair is added only for a non-empty value; a database null
                        // converts to "" and is skipped as well.
                        text = Convert.ToString(reader[StringDecoder.Decode(~1518635174 ^ -1518659157)]);
                        if (text != "")
                        {
                            detail.Add(StringDecoder.Decode(1295153676 ^ 1295123166), text);
                            detail.Add(StringDecoder.Decode(446273902 ^ 446292352), Convert.ToString(reader[StringDecoder.Decode(1295153676 ^ 1295143804)]));
                        }
                        // The rule reference is added only when its column is non-empty.
                        text = Convert.ToString(reader[StringDecoder.Decode(1604961519 ^ 1604954681)]);
                        if (text != "")
                        {
                            JObject ruleRef = new JObject();
                            ruleRef.Add(StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474757397), text);
                            detail.Add(StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005624068), ruleRef);
                        }
                        // The save type is copied as text from each row, not chosen by this code.
                        string saveType = Convert.ToString(reader[StringDecoder.Decode(-459297281 ^ -459292985)]);
                        detail.Add(StringDecoder.Decode(1787225619 ^ 1787272703), saveType);

                        // The reference built from tableName is added under three keys, next to
                        // two fixed decoded pairs.
                        JObject sourceTableRef = new JObject();
                        text = tableName;
                        detail.Add(StringDecoder.Decode(-247494372 ^ -247467924), StringDecoder.Decode(-1770644296 ^ -1770650734));
                        detail.Add(StringDecoder.Decode(-758617702 ^ -758592034), StringDecoder.Decode(1922514242 ^ 1922507368));
                        sourceTableRef.Add(StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149432491), text);
                        detail.Add(StringDecoder.Decode(1321775076 ^ 1321733000), sourceTableRef);
                        detail.Add(StringDecoder.Decode(~-1186437358 ^ 1186455905), sourceTableRef);
                        detail.Add(StringDecoder.Decode(1740485071 ^ 1740490775), StringDecoder.Decode(-122797193 ^ -122799487));
                        detail.Add(StringDecoder.Decode(-15295715 ^ -15277809), sourceTableRef);
                        // The type column picks the enrichment: material rows get material fields
                        // and ratios, BOM rows get BOM fields and ratios, and other rows get
                        // neither but are still uploaded.
                        if (reader[StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120624985)].ToString() == StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222259308))
                        {
                            // Uses the fields LoadMaterial just set. When no single material
                            // matches, materialId is 0 and the row is sent without the material
                            // block or the entries array.
                            LoadMaterial(reader[StringDecoder.Decode(-1967494588 ^ -1967517636)].ToString(), Convert.ToInt64(reader[StringDecoder.Decode(1824279551 ^ 1824272763)]), reader[StringDecoder.Decode(1506986634 ^ 1506993026)].ToString());
                            if (materialId != 0)
                            {
                                // unitNumber and the other fields here must be read before any
                                // further lookup overwrites them.
                                text = unitNumber;
                                JObject unitRef = new JObject();
                                unitRef.Add(StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895274194), text);
                                detail.Add(StringDecoder.Decode(-1401177042 ^ -1401241542), unitRef);
                                detail.Add(StringDecoder.Decode(1264330365 ^ 1264409159), StringDecoder.Decode(-1578886959 ^ -1578802489));
                                detail.Add(StringDecoder.Decode(-1136617759 ^ -1136530815), specification);
                                detail.Add(StringDecoder.Decode(1456900792 ^ 1456993850), materialId);
                                detail.Add(StringDecoder.Decode(425400566 ^ 425354320), materialType);
                                detail.Add(StringDecoder.Decode(300211582 >> 5 ^ 9329191), recheckFlag);
                                detail.Add(StringDecoder.Decode(-1591876197 ^ -1591961239), unitId);
                                detail.Add(StringDecoder.Decode(-553220053 ^ -553126613), materialName);
                                detail.Add(StringDecoder.Decode(1651179206 ^ 1651213264), workShopId);
                                detail.Add(StringDecoder.Decode(-1644715538 ^ -1644766016), processId);
                                detail.Add(StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005690664), specification);
                                detail.Add(StringDecoder.Decode(437428798 ^ 437509978), materialType);
                                JArray entries = new JArray();
                                JObject entry = new JObject();
                                // LoadMaterialRatios sets SessionState.DiscountRate and TaxRate,
                                // and the next lines read them right away. It is called with the
                                // materialId and materialType that LoadMaterial just set.
                                LoadMaterialRatios(materialId, materialType);
                                // DiscountRate is added under two keys and TaxRate under one, all
                                // read from SessionState right after LoadMaterialRatios.
                                detail.Add(StringDecoder.Decode(-74199989 ^ -74272311), SessionState.DiscountRate);
                                detail.Add(StringDecoder.Decode(1879443545 ^ 1879537101), SessionState.DiscountRate);
                                detail.Add(StringDecoder.Decode(-936252426 ^ -936292518), SessionState.TaxRate);
                                // Each material detail carries a one-element entries array with
                                // four fixed decoded pairs, the material ids, the tax rate and
                                // secondQty.
                                entry.Add(StringDecoder.Decode(-1066751833 ^ -1066674923), StringDecoder.Decode(1822474088 ^ 219201099 ^ 1639021821));
                                entry.Add(StringDecoder.Decode(-1591876197 ^ -1591960655), StringDecoder.Decode(378943817 ^ 379012887));
                                entry.Add(StringDecoder.Decode(-958320926 ^ -958311382), StringDecoder.Decode(271989741 << 2 ^ 1088000464));
                                entry.Add(StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626364115), StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138823194));
                                entry.Add(StringDecoder.Decode(-976626665 ^ -976640079), materialId);
                                entry.Add(StringDecoder.Decode(-140707255 ^ -140738147), materialType);
                                entry.Add(StringDecoder.Decode((-1743631504 + -263379106) ^ -2007102342), SessionState.TaxRate);
                                entry.Add(StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695210536), secondQty);
                                entries.Add(entry);
                                detail.Add(StringDecoder.Decode(1824279551 ^ 1824274323), entries);
                            }
                        }
                        else if (reader[StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952956739)].ToString() == StringDecoder.Decode((-2039083828 + 1938528375) ^ -100606199))
                        {
                            // The BOM branch reads its type, number, key and format from columns
                            // other than those the material branch reads.
                            LoadBom(reader[StringDecoder.Decode((-678514653 - -1189823497) ^ 511282772)].ToString(), Convert.ToInt64(reader[StringDecoder.Decode(1035356050 ^ 1035353366)]), reader[StringDecoder.Decode(936446317 << 2 ^ -549188420)].ToString());
                            // When bomId is 0 the row is sent without BOM fields or entries, just
                            // as for a missing material.
                            if (bomId != 0)
                            {
                                text = unitNumber;
                                JObject unitRef = new JObject();
                                unitRef.Add(StringDecoder.Decode(1164412270 ^ 1164411234), text);
                                detail.Add(StringDecoder.Decode(1508635977 ^ 1508542813), unitRef);
                                detail.Add(StringDecoder.Decode(1612404971 ^ 1612326097), StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218810880));
                                // materialNumber is the number passed to LoadBom, not a value
                                // returned by its query.
                                detail.Add(StringDecoder.Decode(-12474357 ^ -12528533), materialNumber);
                                detail.Add(StringDecoder.Decode(564799343 ^ 564878317), bomId);
                                detail.Add(StringDecoder.Decode(-643147530 ^ -643095472), bomEntryId);
                                detail.Add(StringDecoder.Decode(-140707255 ^ -140671355), sourceId);
                                detail.Add(StringDecoder.Decode(300211582 >> 5 ^ 9329177), unitId);
                                detail.Add(StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718647274), materialName);
                                detail.Add(StringDecoder.Decode(1314915865 ^ 1315011343), workShopId);
                                detail.Add(StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845477864), processId);
                                detail.Add(StringDecoder.Decode(~-1307809919 ^ 1307764022), specification);
                                detail.Add(StringDecoder.Decode(990159936 >> 6 ^ 15560693), materialType);
                                JArray entries = new JArray();
                                JObject entry = new JObject();
                                // Loads DiscountRate and TaxRate into SessionState for this bomId
                                // and bomEntryId; the next lines read them at once.
                                LoadBomRatios(bomId, bomEntryId);
                                detail.Add(StringDecoder.Decode(-1014904730 ^ -1014975004), SessionState.DiscountRate);
                                detail.Add(StringDecoder.Decode(1164412270 ^ 1164376314), SessionState.DiscountRate);
                                detail.Add(StringDecoder.Decode(1557292096 ^ 1557315820), SessionState.TaxRate);
                                // The BOM entry mirrors the material entry, with bomId and
                                // bomEntryId in place of the material ids.
                                entry.Add(StringDecoder.Decode(420268606 << 5 ^ 563624562), StringDecoder.Decode(-958320926 ^ -958377156));
                                entry.Add(StringDecoder.Decode(951930285 ^ 951858055), StringDecoder.Decode(300211582 >> 5 ^ 9329149));
                                entry.Add(StringDecoder.Decode(1411227564 ^ 1411245412), StringDecoder.Decode(936446317 << 2 ^ -549102934));
                                entry.Add(StringDecoder.Decode(-1066751833 ^ -1066740839), StringDecoder.Decode(551428635 ^ 551509323));
                                entry.Add(StringDecoder.Decode(586015962 ^ 585998204), bomId);
                                entry.Add(StringDecoder.Decode(1740485071 ^ 1740491291), bomEntryId);
                                entry.Add(StringDecoder.Decode(-936252426 ^ -936340158), SessionState.TaxRate);
                                entry.Add(StringDecoder.Decode(1879443545 ^ 1879537329), secondQty);
                                entries.Add(entry);
                                detail.Add(StringDecoder.Decode(1922514242 ^ 1922515246), entries);
                            }
                        }

                        // Runs for every row after the fixed detail fields; the same prefix rules
                        // as the header apply, with their own two prefixes, and a stripped name
                        // that repeats an existing detail key throws.
                        for (int fieldIndex = 0; fieldIndex < reader.FieldCount; fieldIndex++)
                        {
                            string fieldName = reader.GetName(fieldIndex);
                            //明细
                            if (fieldName.Substring(0, 2) == StringDecoder.Decode(271989741 << 2 ^ 1087935310))
                            {
                                detail.Add(fieldName.Substring(2, fieldName.Length - 2), Convert.ToString(reader[fieldName]));
                            }
                            if (fieldName.Substring(0, 2) == StringDecoder.Decode(-1461891257 ^ -1461898683))
                            {
                                JObject numberRef = new JObject();
                                string key = StringDecoder.Decode(-810081490 ^ -810080478);
                                string value = Convert.ToString(reader[fieldName]);
                                numberRef[key] = value;
                                detail.Add(fieldName.Substring(2, fieldName.Length - 2), numberRef);
                            }
                        }
                        details.Add(detail);
                    }
                    // Details are attached only after all rows are read. With zero rows the array
                    // is empty and the header has none of the first-row fields.
                    model.Add(StringDecoder.Decode(-1487481694 ^ -1487482060), details);
                    payload.Add(StringDecoder.Decode(539804118 ^ 539805310), model);

                    // Serialized without indentation; the Replace then swaps one decoded substring
                    // throughout the whole text, including inside values.
                    string json = payload.ToString(Formatting.None);
                    json = json.Replace(StringDecoder.Decode(463176879 ^ 463206821), StringDecoder.Decode(1651179206 ^ 1651147766));

                    string saveResult = client.Save(formId, json);
                    JObject result = JObject.Parse(saveResult);
                    // Success is read through three nested keys of the save result; the same path
                    // is checked again for submit and audit.
                    bool success = result[StringDecoder.Decode(378943817 ^ 378945191)][StringDecoder.Decode(149741408 ^ 149739678)][StringDecoder.Decode(1321775076 ^ 1321773050)].Value<bool>();

                    if (success == true)
                    {
                        // The message code and the bill number come from the first saved entity;
                        // the number is placed between decoded fragments to build the submit and
                        // audit arguments.
                        int msgCode = result[StringDecoder.Decode(-982309192 ^ -982310570)][StringDecoder.Decode(-570659787 ^ -570659217)].Value<int>();
                        JArray entities = JArray.Parse(result[StringDecoder.Decode(-891464673 ^ -891464719)][StringDecoder.Decode(-1401177042 ^ -1401183342)].ToString());
                        string number = entities[0][StringDecoder.Decode(1508635977 ^ 1508606565)].ToString();
                        // Submit must come before Audit. If either call reports failure, the
                        // table is reported as failed.
                        JObject submitResult = JObject.Parse(client.Submit(formId, StringDecoder.Decode(1651179206 ^ 1651177090) + number + StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643454601)));
                        // Submit failure returns false with no message in Txterr; the bill stays
                        // saved.
                        if (submitResult[StringDecoder.Decode(378943817 ^ 378945191)][StringDecoder.Decode(149741408 ^ 149739678)][StringDecoder.Decode(1321775076 ^ 1321773050)].Value<bool>() == false)
                        {
                            return false;
                        }
                        JObject auditResult = JObject.Parse(client.Audit(formId, StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218766350) + number + StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262127532)));
                        // Audit failure also returns false without a message, after the bill has
                        // been saved and submitted.
                        if (auditResult[StringDecoder.Decode(378943817 ^ 378945191)][StringDecoder.Decode(149741408 ^ 149739678)][StringDecoder.Decode(1321775076 ^ 1321773050)].Value<bool>() == false)
                        {
                            return false;
                        }

                        TextBox logBox = this.ParentForm.txtlog;
                        string logText = logBox.Text;
                        // The log gets the message code and bill number of each saved bill.
                        logBox.Text = logText + StringDecoder.Decode(-1644715538 ^ -1644713232) + msgCode + StringDecoder.Decode(1506986634 ^ 1506984378) + number + StringDecoder.Decode(-810081490 ^ -810082016);
                        // IsPosted controls only whether the log box scrolls to its end and its
                        // tab is shown.
                        if (SessionState.IsPosted == true)
                        {
                            this.ParentForm.txtlog.Focus();
                            this.ParentForm.txtlog.Select(this.ParentForm.txtlog.TextLength, 0);
                            this.ParentForm.txtlog.ScrollToCaret();
                            this.ParentForm.MainTabControl.SelectedIndex = 1;
                        }
                        return true;
                    }
                    else
                    {
                        //异常情况
                        TextBox abortBox = this.ParentForm.TxtAbort;
                        // On a failed save, formatCode is added to TxtAbort and the first entry of
                        // the error array is shown in Txterr.
                        abortBox.Text = abortBox.Text + formatCode + StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548839051);

                        JArray errors = JArray.Parse(result[StringDecoder.Decode(-9192908 >> 6 ^ -145146)][StringDecoder.Decode(378943817 ^ 378945207)][StringDecoder.Decode(1897733698 << 4 ^ 298970660)].ToString());
                        string errorText = errors[0][StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551363103)].ToString();

                        this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.Decode(1560397665 ^ 1560405937) + errorText + StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845411528);
                        this.ParentForm.Txterr.Focus();
                        this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
                        this.ParentForm.Txterr.ScrollToCaret();
                        this.ParentForm.MainTabControl.SelectedIndex = 2;
                        return false;
                    }
                }
                // Reached only when login did not return 1; no message is written, and RunImport
                // reports the table as failed.
                return false;
            }
            finally
            {
                // Disposing the connection in finally also covers the returns inside the try and
                // any exception thrown there.
                if (conn != null)
                    ((IDisposable)conn).Dispose();
            }
        }
        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL or filter literal:
        /// a'b becomes a''b. A null passes through as null.
        /// </summary>
        private static string EscapeQuotes(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// Runs a bill query filtered on two numbers and writes the first two columns of the one
        /// returned row to SessionState.DiscountRate and TaxRate. UploadTable passes materialId and
        /// materialType. Zero or several rows reset both rates to 0; a failed login leaves them as
        /// they were.
        /// </summary>
        private void LoadMaterialRatios(Int64 headId, Int64 entryId)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            //登录K3函数
            string login = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int loginResult = JToken.Parse(login)["LoginResultType"].Value<int>();
            if (loginResult == 1)
            {
                string formId = StringDecoder.Decode(1897733698 << 4 ^ 298884662);
                string fieldKeys = StringDecoder.Decode(1883824131 ^ 1883873149);
                // The ids are long values turned into text, so the filter needs no quoting or
                // escaping.
                string filter = StringDecoder.Decode(-1529850518 >> 1 ^ -764889271) + headId + StringDecoder.Decode(1456900792 ^ 1456970498) + entryId;
                var query = new JObject
                {
                    { "FormId", formId },
                    { "FieldKeys", fieldKeys },
                    { "FilterString", filter },
                    { "OrderString", "" },
                    { "TopRowCount", 0 },
                    { "StartRow", 0 },
                    { "Limit", 0 }
                };
                string queryJson = query.ToString(Formatting.None);
                List<List<Object>> rows = client.ExecuteBillQuery(queryJson);
                int count = rows.Count;
                // Only exactly one row counts as a match: two rows fall back to zero rates, just
                // like no rows.
                if (count == 1)
                {
                    List<Object> row = rows[0];
                    // The row must have at least two columns, in the order given in fieldKeys.
                    SessionState.DiscountRate = Convert.ToDouble(row[0]);
                    SessionState.TaxRate = Convert.ToDouble(row[1]);
                }
                else
                {
                    //使用默认值
                    SessionState.DiscountRate = 0;
                    SessionState.TaxRate = 0;
                }
            }
        }
        /// <summary>
        /// Same shape as LoadMaterialRatios but with its own form, fields and filter. UploadTable
        /// passes bomId and bomEntryId, and the rates again land in SessionState.
        /// </summary>
        private void LoadBomRatios(Int64 headId, Int64 entryId)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            //登录K3函数
            string login = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int loginResult = JToken.Parse(login)["LoginResultType"].Value<int>();
            if (loginResult == 1)
            {
                string formId = StringDecoder.Decode(-1967494588 ^ -1967396272);
                string fieldKeys = StringDecoder.Decode(1264330365 ^ 1264428621);
                string filter = StringDecoder.Decode(-553220053 ^ -553249321) + headId + StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218838512) + entryId;
                var query = new JObject
                {
                    { "FormId", formId },
                    { "FieldKeys", fieldKeys },
                    { "FilterString", filter },
                    { "OrderString", "" },
                    { "TopRowCount", 0 },
                    { "StartRow", 0 },
                    { "Limit", 0 }
                };
                string queryJson = query.ToString(Formatting.None);
                List<List<Object>> rows = client.ExecuteBillQuery(queryJson);
                // As for materials, more than one matching row falls back to zero rates.
                int count = rows.Count;
                if (count == 1)
                {
                    List<Object> row = rows[0];
                    SessionState.DiscountRate = Convert.ToDouble(row[0]);
                    SessionState.TaxRate = Convert.ToDouble(row[1]);
                }
                else
                {
                    //使用默认值
                    SessionState.DiscountRate = 0;
                    SessionState.TaxRate = 0;
                }
            }
        }
        /// <summary>
        /// Looks up one material by number, numeric key and format, and stores nine values in the
        /// instance fields. number and format are escaped before going into the filter. Exactly one
        /// row fills the fields; any other count resets all nine to 0 or "". A failed login changes
        /// nothing, and bomId and the other BOM-only fields are never touched.
        /// </summary>
        private void LoadMaterial(string number, Int64 sourceKey, string format)
        {
            //物料
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            //登录K3函数
            string login = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int loginResult = JToken.Parse(login)["LoginResultType"].Value<int>();
            if (loginResult == 1)
            {
                string formId = StringDecoder.Decode(-1644715538 ^ -1644766216);
                string fieldKeys = StringDecoder.Decode(-549623992 << 4 ^ -203951018);
                // sourceKey goes into the filter as a number, while number and format are escaped
                // text between decoded fragments.
                string filter = StringDecoder.Decode(~-1186437358 ^ 1186339161) + EscapeQuotes(number) + StringDecoder.Decode(-1804364295 ^ -1804463053) + sourceKey + StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695163190) + EscapeQuotes(format) + StringDecoder.Decode(-958320926 ^ -958385088);
                var query = new JObject
                {
                    { "FormId", formId },
                    { "FieldKeys", fieldKeys },
                    { "FilterString", filter },
                    { "OrderString", "" },
                    { "TopRowCount", 0 },
                    { "StartRow", 0 },
                    { "Limit", 0 }
                };
                string queryJson = query.ToString(Formatting.None);
                List<List<Object>> rows = client.ExecuteBillQuery(queryJson);
                int count = rows.Count;
                if (count == 1)
                {
                    List<Object> row = rows[0];
                    // The nine row positions must match the order of fieldKeys: id, specification,
                    // type, recheck flag, unit id, workshop, process, unit number, name.
                    this.materialId = Convert.ToInt64(row[0]);
                    this.specification = Convert.ToString(row[1]);
                    this.materialType = Convert.ToInt64(row[2]);
                    this.recheckFlag = Convert.ToInt64(row[3]);
                    this.unitId = Convert.ToInt64(row[4]);
                    this.workShopId = Convert.ToInt64(row[5]);
                    this.processId = Convert.ToInt64(row[6]);
                    this.unitNumber = Convert.ToString(row[7]);
                    this.materialName = Convert.ToString(row[8]);
                }
                else
                {
                    //使用默认值
                    this.materialId = 0;
                    this.specification = "";
                    this.materialType = 0;
                    this.recheckFlag = 0;
                    this.unitId = 0;
                    this.workShopId = 0;
                    this.processId = 0;
                    this.unitNumber = "";
                    this.materialName = "";
                }
            }
        }
        /// <summary>
        /// Looks up one BOM by number, numeric key and format, and stores nine query values plus
        /// the two arguments in the fields. Exactly one row fills them; any other count zeroes the
        /// query-based ones. A failed login changes nothing, and recheckFlag and materialId are
        /// never touched.
        /// </summary>
        private void LoadBom(string number, Int64 sourceKey, string format)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            //登录K3函数
            string login = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int loginResult = JToken.Parse(login)["LoginResultType"].Value<int>();
            if (loginResult == 1)
            {
                string formId = StringDecoder.Decode((399096865 + -990121865) ^ -591079726);
                string fieldKeys = StringDecoder.Decode((399096865 + -990121865) ^ -591122784);
                // Built the same way as the material filter: the key as a number, number and
                // format escaped.
                string filter = StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474857011) + EscapeQuotes(number) + StringDecoder.Decode(-9192908 >> 6 ^ -151310) + sourceKey + StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548898535) + EscapeQuotes(format) + StringDecoder.Decode(1604961519 ^ 1604902477);
                var query = new JObject
                {
                    { "FormId", formId },
                    { "FieldKeys", fieldKeys },
                    { "FilterString", filter },
                    { "OrderString", "" },
                    { "TopRowCount", 0 },
                    { "StartRow", 0 },
                    { "Limit", 0 }
                };
                string queryJson = query.ToString(Formatting.None);
                List<List<Object>> rows = client.ExecuteBillQuery(queryJson);
                int count = rows.Count;
                if (count == 1)
                {
                    List<Object> row = rows[0];
                    // Row positions must follow fieldKeys: BOM id, entry id, name, unit id,
                    // workshop, process, specification, type, unit number.
                    this.bomId = Convert.ToInt64(row[0]);
                    this.bomEntryId = Convert.ToInt64(row[1]);
                    // sourceId and materialNumber come from the arguments in both branches, so
                    // they are set even when no BOM matches.
                    this.sourceId = sourceKey;
                    this.materialNumber = number;
                    this.materialName = Convert.ToString(row[2]);
                    this.unitId = Convert.ToInt64(row[3]);
                    this.workShopId = Convert.ToInt64(row[4]);
                    this.processId = Convert.ToInt64(row[5]);
                    this.specification = Convert.ToString(row[6]);
                    this.materialType = Convert.ToInt64(row[7]);
                    this.unitNumber = Convert.ToString(row[8]);
                }
                else
                {
                    //使用默认值
                    this.bomId = 0;
                    this.bomEntryId = 0;
                    this.sourceId = sourceKey;
                    this.materialNumber = number;
                    this.materialName = "";
                    this.unitId = 0;
                    this.workShopId = 0;
                    this.processId = 0;
                    this.specification = "";
                    this.materialType = 0;
                    this.unitNumber = "";
                }
            }
        }
    }
}
