/*
 * Checks the rows staged in the OLE DB table named JSON for the current key
 * (SessionState.ClientVersion) and turns them into saved, submitted and audited documents in the
 * ERP through K3CloudApiClient. RunDataSync runs in phases: a column-presence check, optional
 * master-data lookups when SessionState.IsApproved is true, a source-document lookup, and then an
 * import that groups rows and calls SaveBill once per group. The lookup helpers pass results to
 * each other through static SessionState fields rather than return values. StrtoINT_entry and
 * StrtoSTR_entry write StartTicks and EndTicks, and SaveBill then passes them to one of the three
 * rate queries, which write DiscountRate and TaxRate for SaveBill to read straight after. Because
 * of this, the order of calls inside SaveBill matters. All progress and error text goes to
 * HostForm controls on the calling thread, with Refresh and DoEvents calls keeping the window
 * painted during remote calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using K3Cloud数据接口;
using Microsoft.VisualBasic;
using App.Records;
using App.IntSettings;
using ApiModel;
using K3Cloud.Integration;

//接收销售订单
//按 表名 key 生成对应的JSON数据。


namespace DataLoading
{
    /// <summary>
    /// Holds no state of its own apart from HostForm; every lookup result shared between its
    /// methods lives in SessionState.
    /// </summary>
    internal sealed class SyncWorker
    {
        /// <summary>
        /// Must be assigned before RunDataSync or SaveBill runs, because both write to its labels,
        /// text boxes, progress bar and tab control without a null check.
        /// </summary>
        public K3Cloud数据接口.MainForm HostForm;//定义窗体类 在主程序声明


        /// <summary>
        /// Runs each phase in order and stops at the first phase that reports a problem, so the
        /// import loop is reached only when the column check, the optional master-data checks and
        /// the source-document check all left bCheckOk true. Failures leave their messages in
        /// Txterr and switch the form to the tab at index 2.
        /// </summary>
        public void RunDataSync()//解析JSON 写入金蝶ERP
        {
            // Counts the groups handed to SaveBill so far; it drives both the progress bar value
            // and the "n/total" label text.
            int iGrnNum = 0;
            int iCnt = 0;
            // Whole seconds between T1 and now as returned by DateDiff; shown to the user divided
            // by 60, in minutes.
            double timeUsed = 0;
            DateTime T1 = default(DateTime);
            bool bCheckOk;
            // One flag per column index 0 to 29. Only the names listed in the switch below set a
            // flag, and only the indices with a case in the second switch can fail the check, so
            // indices 5 and 26 to 29 stay false without producing a message.
            bool[] bVals = new bool[29 + 1];

            T1 = DateTime.Now;

            // Gate checked before any database access: when RowCount exceeds 10 and ValidFlags[71]
            // is false, the run ends with a warning and touches nothing else.
            if (SessionState.RowCount > 10 && SessionState.ValidFlags[71] == false)
            {
                MessageBox.Show("连接次数已到系统上限。请关闭，重试!", "上限！", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Status is written both to Txterr and txtlog, and each control is refreshed at once
            // because the work below blocks the UI thread.
            HostForm.Lb.Visible = true;
            HostForm.Lb.Text = "正在检查XML数据.......";
            HostForm.Txterr.Text = HostForm.Txterr.Text + "开始检查XML数据. 请等待....";
            HostForm.Txterr.Text = HostForm.Txterr.Text + Environment.NewLine;
            HostForm.Txterr.Refresh();
            HostForm.txtlog.Text = HostForm.txtlog.Text + "开始检查XML数据. 请等待....";
            HostForm.txtlog.Text = HostForm.txtlog.Text + Environment.NewLine;
            HostForm.txtlog.Refresh();
            bCheckOk = true;
            HostForm.Lb.Refresh();
            HostForm.Refresh();

            // The connection string is taken from SessionState.ServerVersion; each phase opens its
            // own connection inside a using block, so it is closed even when a lookup throws.
            using (OleDbConnection cNW = new OleDbConnection(
                                                Convert.ToString(SessionState.ServerVersion)))
            {

                cNW.Open();

                // OLE DB binds "?" markers by position, so the "@Key" name given below is only a
                // label; the single value fills the single marker.
                string sql = "SELECT * FROM JSON WHERE Key = ? ";

                OleDbCommand cmd = new OleDbCommand(Convert.ToString(sql), cNW);
                // Every query in this class filters on this key, so only rows staged under the
                // current SessionState.ClientVersion are checked or imported.
                cmd.Parameters.AddWithValue("@Key", Convert.ToString(SessionState.ClientVersion));
                OleDbDataReader dr = cmd.ExecuteReader();
                DataTable stu = new DataTable();

                // Load reads the whole result; this phase uses only the column schema, and the row
                // count stored in iCnt is replaced later by the group count.
                stu.Load(dr);
                iCnt = stu.Rows.Count;

                // Matching is an exact, case-sensitive string comparison, so a column named "x3"
                // leaves bVals[3] false and is reported as missing.
                for (int i = 0; i <= stu.Columns.Count - 1; i++)
                {
                    switch (stu.Columns[i].ColumnName)
                    {
                        case "X0":
                            bVals[0] = true;
                            break;
                        case "X1":
                            bVals[1] = true;
                            break;
                        case "X2":
                            bVals[2] = true;
                            break;
                        case "X3":
                            bVals[3] = true;
                            break;
                        case "X4":
                            bVals[4] = true;
                            break;
                        case "X6":
                            bVals[6] = true;
                            break;
                        case "X7":
                            bVals[7] = true;
                            break;
                        case "X8":
                            bVals[8] = true;
                            break;
                        case "X9":
                            bVals[9] = true;
                            break;
                        case "X10":
                            bVals[10] = true;
                            break;
                        case "X11":
                            bVals[11] = true;
                            break;
                        case "X12":
                            bVals[12] = true;
                            break;
                        case "X13":
                            bVals[13] = true;
                            break;
                        case "X14":
                            bVals[14] = true;
                            break;
                        case "X15":
                            bVals[15] = true;
                            break;
                        case "X16":
                            bVals[16] = true;
                            break;
                        case "X17":
                            bVals[17] = true;
                            break;
                        case "X18":
                            bVals[18] = true;
                            break;
                        case "X19":
                            bVals[19] = true;
                            break;
                        case "X20":
                            bVals[20] = true;
                            break;
                        case "X21":
                            bVals[21] = true;
                            break;
                        case "X22":
                            bVals[22] = true;
                            break;
                        case "X23":
                            bVals[23] = true;
                            break;
                        case "X24":
                            bVals[24] = true;
                            break;
                        case "X25":
                            bVals[25] = true;
                            break;
                        default:
                            break;
                    }
                }

                // The reader was already consumed by Load; closing it and disposing the command
                // frees them before the flags are checked.
                dr.Close();
                cmd.Dispose();


                // Walks every flag instead of stopping at the first gap, so one run lists every
                // missing column; for example, a table without X3 and X10 produces two lines and
                // bCheckOk ends false.
                for (int i = 0; i <= bVals.Length - 1; i++)
                {
                    if (bVals[i] == false)
                    {
                        switch (i)
                        {
                            case 0:
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "Key缺少Key字段" + Environment.NewLine;
                                bCheckOk = false;
                                break;
                            case 1:
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "Key缺少OrgNum字段" + Environment.NewLine;
                                bCheckOk = false;
                                break;
                            case 2:
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "缺少FBillNo字段" + Environment.NewLine;
                                bCheckOk = false;
                                break;
                            case 3:
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "缺少FDocumentStatus字段" + Environment.NewLine;
                                bCheckOk = false;
                                break;
                            case 4:
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "缺少FDate字段" + Environment.NewLine;
                                bCheckOk = false;
                                break;
                            case 6:
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "缺少FText1字段" + Environment.NewLine;
                                bCheckOk = false;
                                break;
                            case 7:
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "缺少FText2字段" + Environment.NewLine;
                                bCheckOk = false;
                                break;
                            case 8:
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "缺少FSaleOrgId字段" + Environment.NewLine;
                                bCheckOk = false;
                                break;
                            case 9:
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "缺少FCreateOrgId字段" + Environment.NewLine;
                                bCheckOk = false;
                                break;
                            case 10:
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "缺少FCustId字段" + Environment.NewLine;
                                bCheckOk = false;
                                break;
                            case 11:
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "缺少FSETTLEORGID字段" + Environment.NewLine;
                                bCheckOk = false;
                                break;
                            case 12:
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "缺少FRECEIVEORGID字段" + Environment.NewLine;
                                bCheckOk = false;
                                break;
                            case 13:
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "缺少FLocalCurrid字段" + Environment.NewLine;
                                bCheckOk = false;
                                break;
                            case 14:
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "缺少FCurrid字段" + Environment.NewLine;
                                bCheckOk = false;
                                break;
                            case 15:
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "缺少FTraderType字段" + Environment.NewLine;
                                bCheckOk = false;
                                break;
                            case 16:
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "缺少FMaterialIdSeq字段" + Environment.NewLine;
                                bCheckOk = false;
                                break;
                            case 17:
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "缺少FMaterialId字段" + Environment.NewLine;
                                bCheckOk = false;
                                break;
                            case 18:
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "缺少FNumberSeq字段" + Environment.NewLine;
                                bCheckOk = false;
                                break;
                            case 19:
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "缺少FStockId字段" + Environment.NewLine;
                                bCheckOk = false;
                                break;
                            case 20:
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "缺少FStockOrgId字段" + Environment.NewLine;
                                bCheckOk = false;
                                break;
                            case 21:
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "缺少FUnitId字段" + Environment.NewLine;
                                bCheckOk = false;
                                break;
                            case 22:
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "缺少FTaxPrice字段" + Environment.NewLine;
                                bCheckOk = false;
                                break;
                            case 23:
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "缺少FEntryText2字段" + Environment.NewLine;
                                bCheckOk = false;
                                break;
                            case 24:
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "缺少FDeliveryDate字段" + Environment.NewLine;
                                bCheckOk = false;
                                break;
                            case 25:
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "缺少FAmount字段" + Environment.NewLine;
                                bCheckOk = false;
                                break;
                            default:
                                break;
                        }
                    }
                }
                stu.Dispose();
                dr.Close();
            }


            // A failed structure check ends the run here, before any ERP login, and clears the
            // status label.
            if (bCheckOk == false)
            {
                Interaction.MsgBox("表结构有缺失字段，请检查! " + Environment.NewLine + "字段名区分（大小写），不能有空行。请。", Constants.vbOKOnly, "表结构校验错误" + Environment.NewLine + Environment.NewLine + "接口将终止！");
                HostForm.Lb.Text = "";
                HostForm.Lb.Refresh();
                // Shows the tab at index 2, where Txterr collects the missing-column lines written
                // above.
                HostForm.MainTabControl.SelectedIndex = 2;
                HostForm.Refresh();
                return;
            }
            else
            {
                // Reset here so the phases below can accumulate failures of their own; none of
                // them stops at its first bad row.
                bCheckOk = true;

                // The master-data lookups run only when IsApproved is true. Each lookup re-runs
                // the same query and walks every row again, so one row can add a message in
                // several lookups.
                if (SessionState.IsApproved == true)
                {
                    using (OleDbConnection cNW = new OleDbConnection(
                                                    Convert.ToString(SessionState.ServerVersion)))
                    {
                        cNW.Open();

                        string sql = "SELECT * FROM JSON WHERE Key = ? ";

                        OleDbCommand cmd = new OleDbCommand(Convert.ToString(sql), cNW);
                        cmd.Parameters.AddWithValue("@Key", Convert.ToString(SessionState.ClientVersion));

                        //检查无效的物料
                        OleDbDataReader dr = cmd.ExecuteReader();

                        HostForm.Lb.Text = "正在检查数据.物料";
                        HostForm.Lb.Refresh();

                        while (dr.Read())
                        {
                            // Lets the form repaint and handle input between remote lookups, which
                            // otherwise block the UI thread for the whole loop.
                            System.Windows.Forms.Application.DoEvents();

                            // Material code comes from X17 and organisation from X9. The fourth
                            // argument differs from lookup to lookup (MaxRetryCount here, 1,
                            // TimeoutSeconds or PollIntervalMs below) and is passed through as
                            // given.
                            if (ErpGateway.TryLoadBill2(
                                    "BD_MATERIAL",
                                    Convert.ToString(dr["X17"]),
                                    Convert.ToString(dr["X9"]),
                                    IntSettings2.MaxRetryCount) == false)
                            {
                                // Each failure appends one line, selects the error tab and moves
                                // the caret to the end of Txterr so the newest message scrolls
                                // into view.
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "不存在的物料代码" + Convert.ToString(dr["X17"]) + " !" + Environment.NewLine;
                                HostForm.Txterr.Refresh();
                                HostForm.MainTabControl.SelectedIndex = 2;
                                HostForm.Txterr.Focus();
                                HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                HostForm.Txterr.ScrollToCaret();
                                bCheckOk = false;
                                System.Windows.Forms.Application.DoEvents();
                            };
                        }
                        dr.Close();

                        //检查无效的客户
                        cmd.CommandText = Convert.ToString(sql);
                        // Re-executing the same command restarts the read at the first row for the
                        // next kind of lookup.
                        dr = cmd.ExecuteReader();

                        HostForm.Lb.Text = "正在检查数据.客户";
                        HostForm.Lb.Refresh();

                        while (dr.Read())
                        {
                            System.Windows.Forms.Application.DoEvents();

                            // Customer lookup: the code comes from X10, with X9 as the
                            // organisation argument, as in the material lookup.
                            if (ErpGateway.TryLoadBill2(
                                    "BD_CUSTOMER",
                                    Convert.ToString(dr["X10"]),
                                    Convert.ToString(dr["X9"]),
                                    1) == false)
                            {
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "不存在的客户代码" + Convert.ToString(dr["X10"]) + " !" + Environment.NewLine;
                                HostForm.Txterr.Refresh();
                                HostForm.MainTabControl.SelectedIndex = 2;
                                HostForm.Txterr.Focus();
                                HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                HostForm.Txterr.ScrollToCaret();
                                bCheckOk = false;
                                System.Windows.Forms.Application.DoEvents();
                            };

                        }
                        dr.Close();

                        //检查无效的销售组织
                        cmd.CommandText = Convert.ToString(sql);
                        dr = cmd.ExecuteReader();

                        HostForm.Lb.Text = "正在检查数据.销售组织";
                        HostForm.Lb.Refresh();

                        while (dr.Read())
                        {
                            System.Windows.Forms.Application.DoEvents();

                            // Sales-organisation lookup on ORG_Organizations using the code in X8.
                            if (ErpGateway.TryLoadBill2(
                                    "ORG_Organizations",
                                    Convert.ToString(dr["X8"]),
                                    Convert.ToString(dr["X9"]),
                                    1) == false)
                            {
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "不存在的销售组织代码" + Convert.ToString(dr["X8"]) + " !" + Environment.NewLine;
                                HostForm.Txterr.Refresh();
                                HostForm.MainTabControl.SelectedIndex = 2;
                                HostForm.Txterr.Focus();
                                HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                HostForm.Txterr.ScrollToCaret();
                                bCheckOk = false;
                                System.Windows.Forms.Application.DoEvents();
                            };

                        }
                        dr.Close();

                        //检查无效的创建组织
                        cmd.CommandText = Convert.ToString(sql);
                        dr = cmd.ExecuteReader();

                        HostForm.Lb.Text = "正在检查数据.创建组织";
                        HostForm.Lb.Refresh();

                        while (dr.Read())
                        {
                            System.Windows.Forms.Application.DoEvents();

                            // Creating-organisation lookup: X9 is passed as both the code and the
                            // organisation argument.
                            if (ErpGateway.TryLoadBill2(
                                    "ORG_Organizations",
                                    Convert.ToString(dr["X9"]),
                                    Convert.ToString(dr["X9"]),
                                    1) == false)
                            {
                                // This message puts the code before the text, unlike the other
                                // lookups, which put it after.
                                HostForm.Txterr.Text = HostForm.Txterr.Text + Convert.ToString(dr["X9"]) + " 不存在的创建组织代码 !" + Environment.NewLine;
                                HostForm.Txterr.Refresh();
                                HostForm.MainTabControl.SelectedIndex = 2;
                                HostForm.Txterr.Focus();
                                HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                HostForm.Txterr.ScrollToCaret();
                                bCheckOk = false;
                                System.Windows.Forms.Application.DoEvents();
                            };

                        }
                        dr.Close();

                        //检查无效的结算组织
                        cmd.CommandText = Convert.ToString(sql);
                        dr = cmd.ExecuteReader();

                        HostForm.Lb.Text = "正在检查数据.结算组织";
                        HostForm.Lb.Refresh();

                        while (dr.Read())
                        {
                            System.Windows.Forms.Application.DoEvents();

                            // Settlement-organisation lookup: code from X11, with X8 rather than
                            // X9 as the organisation argument.
                            if (ErpGateway.TryLoadBill2(
                                    "ORG_Organizations",
                                    Convert.ToString(dr["X11"]),
                                    Convert.ToString(dr["X8"]),
                                    IntSettings2.TimeoutSeconds) == false)
                            {
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "不存在的结算组织代码" + Convert.ToString(dr["X11"]) + " !" + Environment.NewLine;
                                HostForm.Txterr.Refresh();
                                HostForm.MainTabControl.SelectedIndex = 2;
                                HostForm.Txterr.Focus();
                                HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                HostForm.Txterr.ScrollToCaret();
                                bCheckOk = false;
                                System.Windows.Forms.Application.DoEvents();
                            };

                        }
                        dr.Close();

                        //检查无效的收货组织
                        cmd.CommandText = Convert.ToString(sql);
                        dr = cmd.ExecuteReader();

                        HostForm.Lb.Text = "正在检查数据.收货组织";
                        HostForm.Lb.Refresh();

                        while (dr.Read())
                        {
                            System.Windows.Forms.Application.DoEvents();

                            // Receiving-organisation lookup uses QueryFirstValue with arguments in
                            // the order code, form id, organisation. An empty-string result counts
                            // as "not found".
                            if (ErpGateway.QueryFirstValue(
                                    Convert.ToString(dr["X12"]),
                                    "ORG_Organizations",
                                    Convert.ToString(dr["X8"])) == "")
                            {
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "不存在的收货组织代码" + Convert.ToString(dr["X12"]) + " !" + Environment.NewLine;
                                HostForm.Txterr.Refresh();
                                HostForm.MainTabControl.SelectedIndex = 2;
                                HostForm.Txterr.Focus();
                                HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                HostForm.Txterr.ScrollToCaret();
                                bCheckOk = false;
                                System.Windows.Forms.Application.DoEvents();
                            };

                        }
                        dr.Close();
                        // Repaints the whole form once the organisation lookups are done, before
                        // the stock lookup starts.
                        HostForm.Refresh();

                        //检查无效的仓库
                        cmd.CommandText = Convert.ToString(sql);
                        dr = cmd.ExecuteReader();

                        HostForm.Lb.Text = "正在检查数据.仓库";
                        HostForm.Lb.Refresh();

                        while (dr.Read())
                        {
                            System.Windows.Forms.Application.DoEvents();

                            // Stock lookup: code from X19, organisation from X9.
                            if (ErpGateway.TryLoadBill2(
                                    "BD_STOCK",
                                    Convert.ToString(dr["X19"]),
                                    Convert.ToString(dr["X9"]),
                                    IntSettings2.PollIntervalMs) == false)
                            {
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "不存在的仓库代码" + Convert.ToString(dr["X19"]) + " !" + Environment.NewLine;
                                HostForm.Txterr.Refresh();
                                HostForm.MainTabControl.SelectedIndex = 2;
                                HostForm.Txterr.Focus();
                                HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                HostForm.Txterr.ScrollToCaret();
                                bCheckOk = false;
                                System.Windows.Forms.Application.DoEvents();
                            };

                        }
                        dr.Close();
                        cmd.Dispose();
                    }
                }

                //检查源单
                using (OleDbConnection cNW = new OleDbConnection(
                                                Convert.ToString(SessionState.ServerVersion)))
                {
                    // Runs whether or not IsApproved is set, so every import checks its source
                    // documents.
                    cNW.Open();

                    string sql = "SELECT * FROM JSON WHERE Key = ? ";

                    OleDbCommand cmd = new OleDbCommand(Convert.ToString(sql), cNW);
                    cmd.Parameters.AddWithValue("@Key", Convert.ToString(SessionState.ClientVersion));
                    OleDbDataReader dr = cmd.ExecuteReader();

                    HostForm.Lb.Text = "正在检查数据.源单";
                    HostForm.Lb.Refresh();

                    // X0 selects the lookup used for each row: "INT" and "STR" call the local
                    // helpers, and "DEC" calls TryLoadQuantities. The comparison is exact.
                    while (dr.Read())
                    {
                        bool bFound;

                        if (dr["X0"].ToString() == "INT")
                        {
                            // Besides the true/false result, the helper writes
                            // SessionState.StartTicks and EndTicks; here only the result is used,
                            // and SaveBill repeats the lookup for each row later.
                            bFound = StrtoINT_entry(dr["X1"].ToString(), Convert.ToInt64(dr["X18"]), dr["X17"].ToString());
                        }
                        else if (dr["X0"].ToString() == "STR")
                        {
                            bFound = StrtoSTR_entry(dr["X1"].ToString(), Convert.ToInt64(dr["X18"]), dr["X17"].ToString());
                        }
                        else if (dr["X0"].ToString() == "DEC")
                        {
                            bFound = ErpGateway.TryLoadQuantities(dr["X1"].ToString(), Convert.ToInt64(dr["X18"]), dr["X17"].ToString());
                        }
                        else
                        {
                            // A row whose X0 is none of the three tags is skipped and cannot fail
                            // this check.
                            continue;
                        }

                        if (bFound == false)
                        {
                            // The message names the order number in X2 and the material in X17, so
                            // the user can find the row.
                            HostForm.Txterr.Text = HostForm.Txterr.Text + "不存在的源单,单号" + Convert.ToString(dr["X2"]) + " 物料" + Convert.ToString(dr["X17"]) + " !" + Environment.NewLine;
                            HostForm.Txterr.Refresh();
                            HostForm.MainTabControl.SelectedIndex = 2;
                            HostForm.Txterr.Focus();
                            HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                            HostForm.Txterr.ScrollToCaret();
                            bCheckOk = false;
                            System.Windows.Forms.Application.DoEvents();
                        }
                    }
                    dr.Close();
                    cmd.Dispose();
                }
            }

            // Combines the results of the master-data and source-document phases; any single bad
            // row ends the run before any ERP document is created.
            if (bCheckOk == false)
            {
                HostForm.Lb.Text = "";
                HostForm.Txterr.Text = HostForm.Txterr.Text + "接口终止.";
                HostForm.Txterr.Refresh();
                Interaction.MsgBox("检查数据有错误，请查阅日志！" + Environment.NewLine + Environment.NewLine + "接口将终止！", Constants.vbOKOnly, "检查数据");
                HostForm.MainTabControl.SelectedIndex = 2;
                return;
            }

            //执行导入

            HostForm.TxtAbort.Text = "接口终止:" + Environment.NewLine;
            // Switches to the tab at index 1 for the import, where txtlog shows each saved
            // document.
            HostForm.MainTabControl.SelectedIndex = 1;

            using (OleDbConnection cNW = new OleDbConnection(SessionState.ServerVersion))
            {
                cNW.Open();

                // GROUP BY yields one row per distinct combination of X8, X9, X2, X3 and X5, and
                // each such row becomes one ERP document. For example, five staged rows where
                // three share all five values give three groups and three SaveBill calls.
                string sql = "SELECT JSON.X8, JSON.X9, JSON.X2, JSON.X3, JSON.X5 FROM JSON WHERE JSON.Key=? ";
                sql += "GROUP BY JSON.X8, JSON.X9, JSON.X2, JSON.X3, JSON.X5 ";
                sql += "ORDER BY JSON.X2 ";
                OleDbCommand cdd = new OleDbCommand(sql, cNW);
                cdd.Parameters.AddWithValue("@Key", Convert.ToString(SessionState.ClientVersion));
                OleDbDataReader drr = cdd.ExecuteReader();
                DataTable stu = new DataTable();
                // Loading the grouped result only counts the groups for the progress bar; the
                // table is thrown away right after.
                stu.Load(drr);
                iCnt = stu.Rows.Count;
                stu.Dispose();

                // Executed a second time because Load consumed the first reader; this reader is
                // the one that drives the import loop.
                drr = cdd.ExecuteReader();

                // With zero groups the progress bar keeps its old maximum and stays hidden, and
                // the loop below does not run.
                if (iCnt > 0)
                {
                    HostForm.ProgressIndicator.Maximum = iCnt;
                    HostForm.ProgressIndicator.Visible = true;
                    HostForm.Lb.Visible = true;
                }


                while (drr.Read())
                {
                    // The label is 1-based while the bar value is 0-based: with 4 groups, the
                    // first pass shows "1/4" with the bar at 0.
                    HostForm.Lb.Text = "数据实时迁移中" + (iGrnNum + 1) + "/" + iCnt + ".........";
                    HostForm.Lb.Refresh();
                    HostForm.ProgressIndicator.Value = iGrnNum;
                    HostForm.ProgressIndicator.Refresh();

                    // Arguments are passed by position: X8 becomes f_OrgNum, X9 fBillNo, X2 fDate,
                    // X3 fType and X5 fSupplier. SaveBill filters and logs using these same
                    // positions.
                    if (SaveBill(
                            Convert.ToString(drr["X8"]),
                            Convert.ToString(drr["X9"]),
                            Convert.ToString(drr["X2"]),
                            Convert.ToString(drr["X3"]),
                            Convert.ToString(drr["X5"])
                        ) == false)
                    {

                        // Pumps pending window messages through the VB application base before the
                        // failure is written.
                        new Microsoft.VisualBasic.ApplicationServices.WindowsFormsApplicationBase().DoEvents();

                        // A failed group is only logged, and the loop moves on to the next group,
                        // so one run can import some orders and fail others.
                        HostForm.Txterr.Text = HostForm.Txterr.Text + "订单号" + Convert.ToString(drr["X2"]) + "导入失败;发生错误" + Environment.NewLine;
                        HostForm.Txterr.Refresh();
                        HostForm.Txterr.Focus();
                        HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                        HostForm.Txterr.ScrollToCaret();
                    }

                    // Recomputed after every group so the status bar shows elapsed time as the
                    // import runs: 90 seconds is shown as "1.50" minutes.
                    timeUsed = DateAndTime.DateDiff("S", T1, DateTime.Now);
                    HostForm.StatusLabel.Text = "耗时：" + Strings.Format((timeUsed / 60), "0.00") + "分钟";
                    HostForm.Refresh();

                    iGrnNum = iGrnNum + 1;
                }

                // The bar is hidden only after the loop finishes, so it stays visible through
                // every SaveBill call.
                HostForm.ProgressIndicator.Visible = false;
                drr.Close();
            }

            // Final elapsed time measured from T1, so it includes the checking phases as well as
            // the import.
            timeUsed = DateAndTime.DateDiff("S", T1, DateTime.Now);
            HostForm.StatusLabel.Text = "共耗时" + Strings.Format((timeUsed / 60), "0.00") + "分钟";
            HostForm.Lb.Text = "操作完成!";
            HostForm.Lb.Refresh();
            HostForm.MainTabControl.SelectedIndex = 1;
        }


        /// <summary>
        /// Builds one ERP document from every staged row of a group, saves it, then submits and
        /// audits it. Returns false on login failure or a failed save, submit or audit, and true only
        /// when all three succeeded.
        /// </summary>
        private bool SaveBill(string f_OrgNum, string fBillNo, string fDate, string fType, string fSupplier)
        {
            // Opens a log line with the current time and fDate; only the success path below ends
            // it with the document number and a line break.
            HostForm.txtlog.Text = HostForm.txtlog.Text + Convert.ToString(DateTime.Now) + "    " + fDate + "    ";

            using (OleDbConnection cNW = new OleDbConnection(SessionState.ServerVersion))
            {

                cNW.Open();

                string sql = "SELECT * ";
                // Four positional markers are bound in order: Key, then f_OrgNum against X8, fDate
                // against X2 and fType against X3. X9 and X5 are not filtered, so every staged row
                // matching the other three values is included.
                sql += "FROM JSON WHERE JSON.Key=? AND JSON.X8=? AND JSON.X2=? AND JSON.X3=? ";

                OleDbCommand cmd = new OleDbCommand(sql, cNW);
                cmd.Parameters.AddWithValue("@Key", Convert.ToString(SessionState.ClientVersion));
                cmd.Parameters.AddWithValue("@OrgNum", Convert.ToString(f_OrgNum));
                cmd.Parameters.AddWithValue("@BillNo", Convert.ToString(fDate));
                cmd.Parameters.AddWithValue("@Type", Convert.ToString(fType));
                // The reader is opened before the login; if the login fails, the method returns
                // and the using block closes the connection along with the reader.
                OleDbDataReader dr = cmd.ExecuteReader();

                // A new client and login for each document. A LoginResultType of 1 is the only
                // value treated as success; any other value returns false without writing a
                // message.
                K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
                string sLoginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
                int iLoginOk = Convert.ToInt32(JObject.Parse(sLoginResult)["LoginResultType"]);
                if (iLoginOk == 1)
                {
                    // Every group is saved to the same form, SAL_OUTSTOCK, and the same FormId is
                    // used later for Submit and Audit.
                    string FormId = "SAL_OUTSTOCK";
                    JArray NeedUpDateFields = new JArray();
                    JArray NeedReturnFields = new JArray();

                    // Asks the save call to return one table entry, T_BD_FLEX, in its reply.
                    JObject a1 = new JObject();
                    a1.Add("TableName", "T_BD_FLEX");

                    NeedReturnFields.Add(a1);

                    // These options are sent as the strings "true" and "false", not as JSON
                    // booleans.
                    string IsDeleteEntry = "true";
                    string SubSystemId = "";
                    string IsVerifyBaseDataField = "false";
                    string IsEntryBatchFill = "true";
                    string ValidateFlag = "true";
                    string NumberSearch = "true";
                    string IsAutoAdjustField = "false";
                    string InterationFlags = "";
                    string IgnoreInterationFlag = "";

                    JObject Model = new JObject();

                    Model.Add("NeedUpDateFields", NeedUpDateFields);
                    Model.Add("NeedReturnFields", NeedReturnFields);
                    Model.Add("IsDeleteEntry", IsDeleteEntry);
                    Model.Add("SubSystemId", SubSystemId);
                    Model.Add("IsVerifyBaseDataField", IsVerifyBaseDataField);
                    Model.Add("IsEntryBatchFill", IsEntryBatchFill);
                    Model.Add("ValidateFlag", ValidateFlag);
                    Model.Add("NumberSearch", NumberSearch);
                    Model.Add("IsAutoAdjustField", IsAutoAdjustField);
                    Model.Add("InterationFlags", InterationFlags);
                    Model.Add("IgnoreInterationFlag", IgnoreInterationFlag);

                    // Model1 is the document header. FID 0 makes Save create a new document, and
                    // the entries collected below are attached under FEntity.
                    JObject Model1 = new JObject();
                    int T = 0;
                    Model1.Add("FID", T);
                    // FExchangeRateType is sent only when SessionState.Priority is 0; for any
                    // other value the key is left out.
                    if (SessionState.Priority == 0)
                    {
                        Model1.Add("FExchangeRateType", fDate);
                    }
                    string myString2 = fBillNo;

                    Model1.Add("FText1", myString2);
                    JObject FTRANSACTIONTYPE = new JObject();
                    string myString3 = fType;

                    FTRANSACTIONTYPE.Add("FNumber", myString3);
                    // FDate is sent as an {FNumber: fType} object built from fType. The same
                    // object is also used for FReceiveId, FSettleId and FChargeId further down.
                    Model1.Add("FDate", FTRANSACTIONTYPE);
                    JObject FCUSTOMER = new JObject();
                    string myString4 = f_OrgNum;

                    FCUSTOMER.Add("FNumber", myString4);
                    // FCUSTOMER carries f_OrgNum (the X8 group value) and is reused as the header
                    // settle org in SubHeadEntity and as FSupplyOrgId in the STR branch.
                    Model1.Add("FCreateOrgId", FCUSTOMER);

                    JArray SubHeadEntity1 = new JArray();
                    int i1 = 0;

                    // Each staged row becomes one entry. Header fields are filled from the first
                    // row only, so the header columns of later rows are ignored.
                    while (dr.Read())
                    {
                        i1 = i1 + 1;

                        JObject FInStockEntry = new JObject();

                        // With zero matching rows this block never runs, so the header has no
                        // customer, currency or SubHeadEntity and FEntity is an empty array.
                        if (i1 == 1)
                        {
                            JObject FNO = new JObject();
                            String sNo_001 = Convert.ToString(dr["X10"]);

                            FNO.Add("FNumber", sNo_001);
                            Model1.Add("FCustId", FNO);

                            Model1.Add("FRemarks", Convert.ToString(dr["X3"]));

                            JObject F23 = new JObject();
                            string F2 = Convert.ToString(dr["X11"]);

                            F23.Add("FNumber", F2);
                            Model1.Add("FSETTLEORGID", F23);

                            JObject F25 = new JObject();
                            // The supplier value X5 is resolved to an integer through
                            // QueryFirstInt, and that number fills both FSaleOrgId and
                            // FRECEIVEORGID.
                            int iSupplierId = ErpGateway.QueryFirstInt(fSupplier);

                            F25.Add("FNumber", iSupplierId);
                            Model1.Add("FSaleOrgId", F25);
                            Model1.Add("FRECEIVEORGID", F25);

                            string F3 = Convert.ToString(dr["X12"]);
                            JObject F24 = new JObject();

                            F24.Add("FNumber", F3);
                            Model1.Add("FSaleDeptId", F24);
                            Model1.Add("FReceiveId", FTRANSACTIONTYPE);
                            Model1.Add("FSettleId", FTRANSACTIONTYPE);
                            Model1.Add("FChargeId", FTRANSACTIONTYPE);
                            Model1.Add("FIsInit", false);
                            Model1.Add("FBusinessType", "NORMAL");
                            Model1.Add("FOwnerTypeIdHead", "BD_OwnerOrg");

                            JObject SubHeadEntity = new JObject();

                            string F4 = Convert.ToString(dr["X14"]);
                            JObject FSettleCurr = new JObject();
                            FSettleCurr.Add("FNumber", F4);
                            SubHeadEntity.Add("FSettleCurrID", FSettleCurr);

                            string F5 = Convert.ToString(dr["X13"]);
                            JObject FLocalCurr = new JObject();
                            FLocalCurr.Add("FNumber", F5);
                            SubHeadEntity.Add("FLocalCurrID", FLocalCurr);

                            JObject FExchangeType = new JObject();
                            FExchangeType.Add("FNumber", "HLTX01_SYS");
                            SubHeadEntity.Add("FExchangeTypeID", FExchangeType);

                            // FBillAllAmount takes X26 from the first row only; it is not a sum
                            // over the entries.
                            double dAllAmount = Convert.ToDouble(dr["X26"]);
                            SubHeadEntity.Add("FBillAllAmount", dAllAmount);
                            SubHeadEntity.Add("FPriceTimePoint", "1");
                            SubHeadEntity.Add("FSettleOrgID", FCUSTOMER);
                            SubHeadEntity.Add("FIsIncludedTax", true);
                            SubHeadEntity.Add("FIsPriceExcludeTax", true);
                            SubHeadEntity.Add("FExchangeRate", 1d);
                            SubHeadEntity.Add("FOverOrgTransDirect", false);
                            Model1.Add("SubHeadEntity", SubHeadEntity);

                            // Copies extra columns into the header by name prefix: "H_" columns
                            // become plain string fields and "_H" columns become {FNumber: value}
                            // objects, both with the prefix removed. For example, "H_FNote" = "x"
                            // adds "FNote":"x". Every column name needs at least two characters
                            // for Substring, and a stripped name that matches a key already added
                            // makes JObject.Add throw.
                            for (int i = 0; i < dr.FieldCount; i++)
                            {
                                string cName = dr.GetName(i);
                                if (cName.Substring(0, 2) == "H_")
                                {
                                    Model1.Add(cName.Substring(2, cName.Length - 2), Convert.ToString(dr[cName]));
                                }
                                if (cName.Substring(0, 2) == "_H")
                                {
                                    JObject jsObj = new JObject();
                                    string Key = "FNumber";
                                    string Vals = Convert.ToString(dr[cName]);
                                    jsObj[Key] = Vals;
                                    Model1.Add(cName.Substring(2, cName.Length - 2), jsObj);
                                }
                            }
                        }

                        // From here on the fields are built for every row, including the first.
                        string sMaterial = Convert.ToString(dr["X17"]);
                        JObject FMaterial = new JObject();
                        FMaterial.Add("FNumber", sMaterial);
                        FInStockEntry.Add("FMaterialId", FMaterial);

                        // The result of this call is discarded; entry building carries on whether
                        // or not the material is found.
                        ErpGateway.TryLoadBill2("BD_MATERIAL", Convert.ToString(dr["X17"]), Convert.ToString(dr["X9"]), IntSettings2.PollIntervalMs);

                        JObject FUnit = new JObject();
                        // Both the unit and the pricing unit come from StringSettings.ChannelName,
                        // and the base unit from StringSettings.SchemaName, so these do not vary
                        // per row.
                        FUnit.Add("FNumber", StringSettings.ChannelName);
                        FInStockEntry.Add("FUnitID", FUnit);

                        JObject FBaseUnit = new JObject();
                        FBaseUnit.Add("FNumber", StringSettings.SchemaName);
                        FInStockEntry.Add("FBaseUnitID", FBaseUnit);

                        // X24 is used as the entry quantity and X25 as the base quantity; X25 is
                        // also sent as FAmount below.
                        double components1_Fnum = Convert.ToDouble(dr["X24"]);
                        double nf_can1 = Convert.ToDouble(dr["X25"]);

                        FInStockEntry.Add("FRealQty", components1_Fnum);
                        FInStockEntry.Add("FBaseUnitQty", nf_can1);
                        FInStockEntry.Add("FPrice", Convert.ToDouble(dr["X26"]));
                        // X27 is sent both as FTaxRate here and as the multiplier of FTaxAmount
                        // below.
                        FInStockEntry.Add("FTaxRate", Convert.ToDouble(dr["X27"]));

                        JObject FPriceUnit = new JObject();
                        FPriceUnit.Add("FNumber", StringSettings.ChannelName);
                        FInStockEntry.Add("FPriceUnitId", FPriceUnit);

                        JObject FStock = new JObject();
                        FStock.Add("FNumber", Convert.ToString(dr["X19"]));
                        FInStockEntry.Add("FStockID", FStock);

                        JObject FStockOrg = new JObject();
                        FStockOrg.Add("FNumber", Convert.ToString(dr["X20"]));
                        FInStockEntry.Add("FStockOrgId", FStockOrg);

                        JObject FOwner = new JObject();
                        FOwner.Add("FNumber", Convert.ToString(dr["X12"]));
                        FInStockEntry.Add("FOwnerID", FOwner);

                        JObject FKeeper = new JObject();
                        FKeeper.Add("FNumber", Convert.ToString(dr["X8"]));
                        FInStockEntry.Add("FKeeperID", FKeeper);
                        FInStockEntry.Add("FSettleOrgIds", FKeeper);

                        // The stock status number is read from StringSettings.EndpointUrl and is
                        // reused in the delivery plan entry.
                        JObject FStockStatus = new JObject();
                        FStockStatus.Add("FNumber", StringSettings.EndpointUrl);
                        FInStockEntry.Add("FStockStatusID", FStockStatus);

                        FInStockEntry.Add("FSALUNITQTY", components1_Fnum);
                        FInStockEntry.Add("FSALBASEQTY", nf_can1);
                        FInStockEntry.Add("FEntrynote", Convert.ToString(dr["X23"]));

                        // Convert.ToInt16 throws for a sequence value outside the short range,
                        // which aborts the whole SaveBill call.
                        short iSeq = Convert.ToInt16(dr["X16"]);
                        FInStockEntry.Add("FSeq", iSeq);
                        FInStockEntry.Add("FIsFree", false);
                        FInStockEntry.Add("FIsConsumeSum", false);
                        FInStockEntry.Add("FIsOverLegalOrg", false);

                        JObject FSalUnit = new JObject();
                        FSalUnit.Add("FNumber", Convert.ToString(dr["X21"]));
                        FInStockEntry.Add("FSalUnitID", FSalUnit);

                        double dTaxPrice = Convert.ToDouble(dr["X22"]);
                        FInStockEntry.Add("FTaxPrice", dTaxPrice);
                        double dAmount = Convert.ToDouble(dr["X25"]);
                        FInStockEntry.Add("FAmount", dAmount);
                        FInStockEntry.Add("FDiscountRate", Convert.ToDouble(dr["X28"]));
                        // Rounded to 2 decimals from quantity times tax price: X24 = 3 and X22 =
                        // 2.5 give 7.5.
                        FInStockEntry.Add("FAllAmount", Math.Round(Convert.ToDouble(dr["X24"]) * Convert.ToDouble(dr["X22"]), 2));
                        FInStockEntry.Add("FPriceBaseQty", Convert.ToDouble(dr["X24"]));
                        // Quantity times X27, rounded to 2 decimals: X24 = 10 and X27 = 0.13 give
                        // 1.3.
                        FInStockEntry.Add("FTaxAmount", Math.Round(Convert.ToDouble(dr["X24"]) * Convert.ToDouble(dr["X27"]), 2));
                        FInStockEntry.Add("FStockQty", Convert.ToDouble(dr["X24"]));
                        // Quantity times X26, rounded to 2 decimals, so FAmount_LC is built from
                        // the same X26 price as FPrice.
                        FInStockEntry.Add("FAmount_LC", Math.Round(Convert.ToDouble(dr["X24"]) * Convert.ToDouble(dr["X26"]), 2));

                        string sDeliveryDate = Convert.ToString(dr["X4"]);
                        FInStockEntry.Add("FDeliveryDate", sDeliveryDate);

                        // Each entry gets exactly one delivery plan line, repeating the entry
                        // quantities and using fBillNo as both the note and the plan bill number.
                        JArray FOrderEntryPlan = new JArray();
                        JObject FPlanJson = new JObject();
                        FPlanJson.Add("FPlanNote", myString2);
                        FPlanJson.Add("FPlanQty", components1_Fnum);
                        FPlanJson.Add("FPlanBaseQty", nf_can1);
                        FPlanJson.Add("FPlanBillNo", myString2);
                        FPlanJson.Add("FPlanUnitID", FUnit);
                        FPlanJson.Add("FPlanStockStatus", FStockStatus);
                        FOrderEntryPlan.Add(FPlanJson);
                        FInStockEntry.Add("FOrderEntryPlan", FOrderEntryPlan);

                        // The helper is called again for each row to refresh StartTicks and
                        // EndTicks for this row; its return value is not read. The link block is
                        // added only when StartTicks is non-zero, which after StrtoINT_entry means
                        // exactly one match was found.
                        if (Convert.ToString(dr["X0"]) == "INT")
                        {
                            bool BF0005_laj = StrtoINT_entry(
                                dr["X1"].ToString(), 
                                Convert.ToInt64(dr["X18"]), 
                                dr["X17"].ToString());

                            if (SessionState.StartTicks != 0)
                            {
                                FInStockEntry.Add("FBilltype", "XSDD01_SYS");
                                FInStockEntry.Add("FSupplyOrgId", dr["X8"].ToString());
                                FInStockEntry.Add("F_PAEZ_MFTR", SessionState.EndTicks);

                                JArray FInStockEntry_F10356 = new JArray();
                                JObject FLinkJson = new JObject();
                                // Must run before the values below are added: it writes
                                // DiscountRate and TaxRate, which are read right away as the "Old"
                                // quantities.
                                SaleOrderRatesByPlan(SessionState.StartTicks, SessionState.EndTicks);

                                FLinkJson.Add("FRuleId", "SaleOrder-OutStock");
                                FLinkJson.Add("FSTableName", "T_SAL_ORDERENTRY");
                                FLinkJson.Add("FSBillId", SessionState.StartTicks);
                                FLinkJson.Add("FSId", SessionState.EndTicks);
                                FLinkJson.Add("FBaseUnitQtyOld", SessionState.DiscountRate);
                                FLinkJson.Add("FBaseUnitQty", Convert.ToDouble(dr["X24"]));
                                FLinkJson.Add("FSALBASEQTYOld", SessionState.TaxRate);
                                FLinkJson.Add("FSALBASEQTY", Convert.ToDouble(dr["X25"]));
                                FInStockEntry_F10356.Add(FLinkJson);

                                FInStockEntry.Add("FInStockEntry_F10356", FInStockEntry_F10356);
                            }

                        }
                        else if (Convert.ToString(dr["X0"]) == "STR")
                        {
                            // Refreshes StartTicks and EndTicks in the same way as the INT branch;
                            // the return value is not used.
                            bool BF0005_laj = StrtoSTR_entry(dr["X1"].ToString(),
                                                        Convert.ToInt64(dr["X18"]),
                                                        dr["X17"].ToString());

                            if (SessionState.StartTicks != 0)
                            {
                                FInStockEntry.Add("FSupplyOrgId", FCUSTOMER);
                                FInStockEntry.Add("FBilltype", "XSDD01_SYS");
                                FInStockEntry.Add("FSupplierMaterialId", dr["X17"].ToString());
                                FInStockEntry.Add("_MFMaterial", SessionState.EndTicks);

                                JArray FPlanEntity_F100350 = new JArray();
                                JObject FPlanEntityJsonS1_F100350 = new JObject();
                                // Sets DiscountRate and TaxRate to the same single column that
                                // PlanDtlFromEntry reads, just before they are copied into the
                                // link object below.
                                PlanDtlFromEntry(SessionState.StartTicks, SessionState.EndTicks);

                                FPlanEntityJsonS1_F100350.Add("FRuleId", "SaleOrder-OutStock");
                                FPlanEntityJsonS1_F100350.Add("FSTableName", "T_SAL_ORDERENTRY");
                                FPlanEntityJsonS1_F100350.Add("FLnkTrackerId", "0");
                                FPlanEntityJsonS1_F100350.Add("FLnkSState", "0");
                                FPlanEntityJsonS1_F100350.Add("FSBillId", SessionState.StartTicks);
                                FPlanEntityJsonS1_F100350.Add("FSId", SessionState.EndTicks);
                                FPlanEntityJsonS1_F100350.Add("FBaseUnitQtyOld", SessionState.DiscountRate);
                                FPlanEntityJsonS1_F100350.Add("FBaseUnitQty", components1_Fnum);
                                FPlanEntityJsonS1_F100350.Add("FSALBASEQTYOld", SessionState.TaxRate);
                                FPlanEntityJsonS1_F100350.Add("FSALBASEQTY", nf_can1);
                                FPlanEntity_F100350.Add(FPlanEntityJsonS1_F100350);

                                FInStockEntry.Add("FPlanEntity_F100350", FPlanEntity_F100350);

                            }

                        }
                        else if (Convert.ToString(dr["X0"]) == "DEC")
                        {
                            // For DEC rows, StartTicks is checked after TryLoadQuantities, so the
                            // link depends on what that call leaves in SessionState.
                            bool FIsUpdate = ErpGateway.TryLoadQuantities(dr["X1"].ToString(), Convert.ToInt64(dr["X18"]), dr["X17"].ToString());
                            if (SessionState.StartTicks != 0)
                            {
                                FInStockEntry.Add("FBilltype", "GXDJ05_SYS");
                                FInStockEntry.Add("FPlanEquipment", dr["X17"].ToString());
                                FInStockEntry.Add("FInStockEntry_F10356_e", SessionState.EndTicks);

                                JArray FPlanEntity = new JArray();
                                JObject FPlanEntityJson = new JObject();
                                // Fills DiscountRate and TaxRate from the sales-order entry query
                                // before they are written as the "Old" quantities below.
                                SaleOrderRatesByEntry(SessionState.StartTicks, SessionState.EndTicks);

                                FPlanEntityJson.Add("FRuleId", "SaleOrder-OutStock");
                                FPlanEntityJson.Add("FSTableName", "T_SAL_ORDERENTRY");
                                FPlanEntityJson.Add("FLnkTrackerId", "0");
                                FPlanEntityJson.Add("FLnkSState", "0");
                                FPlanEntityJson.Add("FSBillId", SessionState.StartTicks);
                                FPlanEntityJson.Add("FSId", SessionState.EndTicks);
                                FPlanEntityJson.Add("FBaseUnitQtyOld", SessionState.DiscountRate);
                                FPlanEntityJson.Add("FBaseUnitQty", components1_Fnum);
                                FPlanEntityJson.Add("FSALBASEQTYOld", SessionState.TaxRate);
                                FPlanEntityJson.Add("FSALBASEQTY", nf_can1);
                                FPlanEntity.Add(FPlanEntityJson);

                                FInStockEntry.Add("FPlanEntity_F100350", FPlanEntity);
                            }

                        }

                        // Copies extra columns into each entry by prefix: "F_" columns become
                        // plain strings and "_F" columns become {FNumber: value} objects. The same
                        // two-character and duplicate-key rules apply as for the header.
                        for (int i = 0; i < dr.FieldCount; i++)
                        {
                            string cName = dr.GetName(i);
                            if (cName.Substring(0, 2) == "F_")
                            {
                                FInStockEntry.Add(cName.Substring(2, cName.Length - 2), Convert.ToString(dr[cName]));
                            }
                            if (cName.Substring(0, 2) == "_F")
                            {
                                JObject jsObj = new JObject();
                                string Key = "FNumber";
                                string Vals = Convert.ToString(dr[cName]);
                                jsObj[Key] = Vals;
                                FInStockEntry.Add(cName.Substring(2, cName.Length - 2), jsObj);
                            }
                        }

                        // The entry is added only after every field is set; a throw while building
                        // any row ends SaveBill before anything is saved.
                        SubHeadEntity1.Add(FInStockEntry);
                    }

                    // All entries are attached at once, after the reader is exhausted.
                    Model1.Add("FEntity", SubHeadEntity1);
                    Model.Add("Model", Model1);

                    // Serialized without indentation; the Replace also removes any CRLF pairs
                    // inside field values before the string is sent.
                    string sParaStr = ((JToken)Model).ToString(Formatting.None);
                    sParaStr = sParaStr.Replace("\r\n", "");
                    
                    string sSaveResult = client.Save(FormId, sParaStr);

                    JObject a = JObject.Parse(sSaveResult);
                    // Success is read from Result.ResponseStatus.IsSuccess; a reply without that
                    // path makes the indexers fail instead of returning false.
                    bool isok = Convert.ToBoolean(a["Result"]["ResponseStatus"]["IsSuccess"]);
                    if (isok == true)
                    {
                        int receiptid = Convert.ToInt32(a["Result"]["Id"]);
                        // The returned Result array must have at least one element, because its
                        // first FNumber becomes the document number used for Submit and Audit.
                        JArray b = JArray.Parse(((JToken)a["Result"]["Result"]).ToString());

                        string zNo;
                        zNo = b[0]["FNumber"].ToString();


                        // Submit must come before Audit, because the ERP audits only submitted
                        // documents. Audit is sent only after an accepted submit; a rejected submit
                        // or audit takes the failure path below with its own reply.
                        a = JObject.Parse(client.Submit(FormId, "[\"" + zNo + "\"]"));
                        // Both calls take the number as a one-element JSON array such as ["N1"].
                        if (Convert.ToBoolean(a["Result"]["ResponseStatus"]["IsSuccess"]) == true)
                        {
                            a = JObject.Parse(client.Audit(FormId, "[\"" + zNo + "\"]"));
                        }
                        if (Convert.ToBoolean(a["Result"]["ResponseStatus"]["IsSuccess"]) == true)
                        {
                            HostForm.txtlog.Text = HostForm.txtlog.Text + "保存成功，Index=" + receiptid + " 编号= " + zNo + Environment.NewLine;

                            // When IsPosted is true, txtlog scrolls to its newest line and its tab
                            // is shown after each successful save.
                            if (SessionState.IsPosted == true)
                            {
                                HostForm.txtlog.Focus();
                                HostForm.txtlog.Select(HostForm.txtlog.TextLength, 0);
                                HostForm.txtlog.ScrollToCaret();
                                HostForm.MainTabControl.SelectedIndex = 1;
                            }

                            return true;
                        }

                    }

                    // On failure, a holds whichever reply failed (save, submit or audit), and
                    // fDate is appended to TxtAbort as the failed order.
                    HostForm.TxtAbort.Text = HostForm.TxtAbort.Text + fDate + Environment.NewLine;
                    // Only the FieldName of the first error is shown; an empty Errors array makes
                    // c[0] throw instead of reporting.
                    JArray c = JArray.Parse(((JToken)a["Result"]["ResponseStatus"]["Errors"]).ToString());
                    string ch = c[0]["FieldName"].ToString();

                    HostForm.Txterr.Text = HostForm.Txterr.Text + "保存失败，发生错误.错误字段：" + ch + Environment.NewLine;
                    HostForm.MainTabControl.SelectedIndex = 2;

                    return false;


                }
                else
                {

                    // A failed login returns false without logging, and RunDataSync then writes
                    // its generic "import failed" line for the order.
                    return false;

                }
            }
        }

        /// <summary>
        /// Looks up one BD_OPERATION record by number, sequence and material, limited to records
        /// with FForbidStatus 'A'. On exactly one match it stores the record's two returned values
        /// in SessionState.StartTicks and EndTicks and returns true. With zero or several matches
        /// it sets both to 0 and returns false. On a failed login it returns false and leaves both
        /// values unchanged.
        /// </summary>
        private static bool StrtoINT_entry(string sFMfNo, long iF_SubMfId, string sFNumber)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            string sLoginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int iLoginOk = Convert.ToInt32(JObject.Parse(sLoginResult)["LoginResultType"]);
            if (iLoginOk == 1)
            {
                string FormId = "BD_OPERATION";
                string FString = "FName,F_BZD_ZZP";

                // Single quotes inside the string values are doubled and null becomes empty; the
                // sequence is a long and is inserted unquoted. For "A'1", 2 and "M01" this gives
                // FNumber='A''1' And FSeq=2 And F_BZD_ZZP='M01' And FForbidStatus = 'A'.
                string FNumberSearch = "FNumber='" + (sFMfNo ?? "").Replace("'", "''") + "' And FSeq=" + iF_SubMfId + " And F_BZD_ZZP='" + (sFNumber ?? "").Replace("'", "''") + "' And FForbidStatus = 'A'";

                JObject jsonQuery = new JObject();
                jsonQuery.Add("FormId", FormId);
                jsonQuery.Add("FieldKeys", FString);
                jsonQuery.Add("FilterString", FNumberSearch);
                jsonQuery.Add("OrderString", "");
                // Zero values for TopRowCount, StartRow and Limit are sent as given, and the code
                // reads only the first returned row.
                jsonQuery.Add("TopRowCount", 0);
                jsonQuery.Add("StartRow", 0);
                jsonQuery.Add("Limit", 0);
                string sQuery = ((JToken)jsonQuery).ToString(Formatting.None);

                List<List<object>> dataList = client.ExecuteBillQuery(sQuery);
                int iCount = dataList.Count;

                // Requires exactly one match; more than one is handled like none and clears the
                // shared values.
                if (iCount == 1)
                {
                    List<object> BrandList = dataList[0];
                    // Both columns must convert to long; the requested FName and F_BZD_ZZP values
                    // are stored as StartTicks and EndTicks.
                    SessionState.StartTicks = Convert.ToInt64(BrandList[0]);
                    SessionState.EndTicks = Convert.ToInt64(BrandList[1]);
                    return true;
                }
                else
                {
                    SessionState.StartTicks = 0;
                    SessionState.EndTicks = 0;
                    return false;
                }
            }
            else
            {
                return false;
            }


        }

        /// <summary>
        /// Builds the same BD_OPERATION query as StrtoINT_entry and has the same effect on
        /// SessionState.StartTicks and EndTicks, so the INT and STR tags reach the same result.
        /// </summary>
        private static bool StrtoSTR_entry(string sFMfNo, long iF_SubMfId, string sFNumber)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            string sLoginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int iLoginOk = Convert.ToInt32(JObject.Parse(sLoginResult)["LoginResultType"]);
            if (iLoginOk == 1)
            {
                string FormId = "BD_OPERATION";
                string FString = "FName,F_BZD_ZZP";

                string FNumberSearch = "FNumber='" + (sFMfNo ?? "").Replace("'", "''") + "' And FSeq=" + iF_SubMfId + " And F_BZD_ZZP='" + (sFNumber ?? "").Replace("'", "''") + "' And FForbidStatus = 'A'";

                JObject jsonQuery = new JObject();
                jsonQuery.Add("FormId", FormId);
                jsonQuery.Add("FieldKeys", FString);
                jsonQuery.Add("FilterString", FNumberSearch);
                jsonQuery.Add("OrderString", "");
                jsonQuery.Add("TopRowCount", 0);
                jsonQuery.Add("StartRow", 0);
                jsonQuery.Add("Limit", 0);
                string sQuery = ((JToken)jsonQuery).ToString(Formatting.None);

                List<List<object>> dataList = client.ExecuteBillQuery(sQuery);
                int iCount = dataList.Count;
                if (iCount == 1)
                {
                    List<object> BrandList = dataList[0];
                    SessionState.StartTicks = Convert.ToInt64(BrandList[0]);
                    SessionState.EndTicks = Convert.ToInt64(BrandList[1]);
                    return true;
                }
                else
                {
                    SessionState.StartTicks = 0;
                    SessionState.EndTicks = 0;
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Queries GXRWGL02_SYS for one field, filtered by the two ids passed in (StartTicks and
        /// EndTicks from SaveBill). On exactly one match, both DiscountRate and TaxRate are set
        /// from that same first column; otherwise both are set to 0. A failed login leaves them as
        /// they were.
        /// </summary>
        private void PlanDtlFromEntry(long iF_SubMfId, long iF_SubMfId0)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            string sLoginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int iLoginOk = Convert.ToInt32(JObject.Parse(sLoginResult)["LoginResultType"]);
            if (iLoginOk == 1)
            {
                string FormId = "GXRWGL02_SYS";

                string FString = "FEntity_F100350_e";
                // Both ids are longs, so the filter is built by plain concatenation without
                // quoting: 5 and 9 give "FEntity_F100350_e=5 And FID=9".
                string FNumberSearch = "FEntity_F100350_e=" + iF_SubMfId + " And FID=" + iF_SubMfId0;

                JObject jsonQuery = new JObject();
                jsonQuery.Add("FormId", FormId);
                jsonQuery.Add("FieldKeys", FString);
                jsonQuery.Add("FilterString", FNumberSearch);
                jsonQuery.Add("OrderString", "");
                jsonQuery.Add("TopRowCount", 0);
                jsonQuery.Add("StartRow", 0);
                jsonQuery.Add("Limit", 0);
                string sQuery = ((JToken)jsonQuery).ToString(Formatting.None);

                List<List<object>> dataList = client.ExecuteBillQuery(sQuery);
                int iCount = dataList.Count;

                if (iCount == 1)
                {
                    List<object> BrandList = dataList[0];
                    // Only column 0 is requested, so TaxRate receives the same value as
                    // DiscountRate.
                    SessionState.DiscountRate = Convert.ToDouble(BrandList[0]);
                    SessionState.TaxRate = Convert.ToDouble(BrandList[0]);
                }
                else
                {
                    SessionState.DiscountRate = 0;
                    SessionState.TaxRate = 0;
                }
            }

        }

        /// <summary>
        /// Reads FCompanyQty and FCustExch from SAL_SaleOrder for the entry id and document id
        /// passed in. On exactly one match it stores them in DiscountRate and TaxRate, SaveBill's
        /// "Old" quantities for the DEC link; with zero or several matches both are set to 0.
        /// </summary>
        private void SaleOrderRatesByEntry(long iF_SubMfId, long iF_SubMfId0)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            string sLoginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int iLoginOk = Convert.ToInt32(JObject.Parse(sLoginResult)["LoginResultType"]);
            if (iLoginOk == 1)
            {
                string FormId = "SAL_SaleOrder";

                string FString = "FCompanyQty,FCustExch";
                // The first id filters on the sales-order entry id and the second on the document
                // FID.
                string FNumberSearch = "FSALEORDERENTRY_FENTRYID=" + iF_SubMfId + " And FID=" + iF_SubMfId0;

                JObject jsonQuery = new JObject();
                jsonQuery.Add("FormId", FormId);
                jsonQuery.Add("FieldKeys", FString);
                jsonQuery.Add("FilterString", FNumberSearch);
                jsonQuery.Add("OrderString", "");
                jsonQuery.Add("TopRowCount", 0);
                jsonQuery.Add("StartRow", 0);
                jsonQuery.Add("Limit", 0);
                string sQuery = ((JToken)jsonQuery).ToString(Formatting.None);

                List<List<object>> dataList = client.ExecuteBillQuery(sQuery);
                int iCount = dataList.Count;

                if (iCount == 1)
                {
                    List<object> BrandList = dataList[0];
                    // The column order follows FString: column 0 is FCompanyQty and column 1 is
                    // FCustExch.
                    SessionState.DiscountRate = Convert.ToDouble(BrandList[0]);
                    SessionState.TaxRate = Convert.ToDouble(BrandList[1]);
                }
                else
                {
                    SessionState.DiscountRate = 0;
                    SessionState.TaxRate = 0;
                }

            }

        }

        /// <summary>
        /// Same query and result handling as SaleOrderRatesByEntry, except that the first id is
        /// matched against FFX100300_e; SaveBill calls it for the INT link.
        /// </summary>
        private void SaleOrderRatesByPlan(long iF_SubMfId, long iF_SubMfId0)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            string sLoginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int iLoginOk = Convert.ToInt32(JObject.Parse(sLoginResult)["LoginResultType"]);
            if (iLoginOk == 1)
            {
                string FormId = "SAL_SaleOrder";

                string FString = "FCompanyQty,FCustExch";
                string FNumberSearch = "FFX100300_e=" + iF_SubMfId + " And FID=" + iF_SubMfId0;

                JObject jsonQuery = new JObject();
                jsonQuery.Add("FormId", FormId);
                jsonQuery.Add("FieldKeys", FString);
                jsonQuery.Add("FilterString", FNumberSearch);
                jsonQuery.Add("OrderString", "");
                jsonQuery.Add("TopRowCount", 0);
                jsonQuery.Add("StartRow", 0);
                jsonQuery.Add("Limit", 0);
                string sQuery = ((JToken)jsonQuery).ToString(Formatting.None);

                List<List<object>> dataList = client.ExecuteBillQuery(sQuery);
                int iCount = dataList.Count;

                // Exactly one matching row sets both rates; zero or several rows reset both to 0,
                // and a failed login leaves them unchanged.
                if (iCount == 1)
                {
                    List<object> BrandList = dataList[0];
                    SessionState.DiscountRate = Convert.ToDouble(BrandList[0]);
                    SessionState.TaxRate = Convert.ToDouble(BrandList[1]);
                }
                else
                {
                    SessionState.DiscountRate = 0;
                    SessionState.TaxRate = 0;
                }

            }

        }

    }

}
