/*
 * Validates a staging table reached over OLE DB and posts its rows to the ERP as bills through
 * K3CloudApiClient, reporting progress and errors on MainForm. RunImport first confirms that the
 * table has the expected columns. When SessionState.IsApproved is set, it then checks codes
 * through ErpGateway, and it stops if either phase fails. Next it walks a second query and calls
 * PostBill once per returned row. PostBill reads one bill's lines, builds the save request and
 * then saves, submits and audits it. LoadLinkInfo and LoadRates hand their results back through
 * private fields and SessionState instead of return values, so each must run before PostBill reads
 * what it stores.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using App.Records;
using App.IntSettings;
using ApiModel;
using K3Cloud.Integration;
using Resources;

namespace ErpDataSync
{
	/// <summary>
	/// One instance drives one import run against the MainForm it is given; MainForm must be
	/// assigned before RunImport is called, since every step writes to its controls.
	/// </summary>
	sealed class BillSyncJob
	{
		/// <summary>
		/// These fields carry the linked source data for the line PostBill is building;
		/// LoadLinkInfo overwrites them and PostBill reads them right after, so each line sees the
		/// values from the most recent LoadLinkInfo call that got past its login.
		/// </summary>
		private string orderBillNo;
		private string linkBillNo;
		private string linkFormId;
		/// <summary>
		/// PostBill treats a nonzero orderId as the sign that a linked source line was found;
		/// LoadLinkInfo sets it to 0 when its query does not return exactly one row.
		/// </summary>
		private long orderId;
		private long orderEntryId;
		private long orderSeq;
		private long linkBillId;
		private long linkEntryId;
		private long linkSeq;
		//窗体1的句柄
		public K3Cloud数据接口.MainForm MainForm;

        //产生单据数据
        public void RunImport()
        {
            //当前行序
            int j = 0;
            //总计行数
            int n = 0;
            //花费时间
            double minutes = 0;
            DateTime StartTime;

            //检查账套连接参数
            if ((SessionState.RowCount) > 10 && SessionState.ValidFlags[24] == false)
            {
                // Reached when SessionState.RowCount exceeds 10 and ValidFlags[24] is false; for
                // example RowCount 11 with the flag unset ends the run here before any database
                // access, while RowCount 10 always passes this check.
                System.Windows.Forms.MessageBox.Show("ERP助手专业版不支持账套备份数据投放！","",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
                return;
            }
            // Start time for the elapsed figure written to StatusLabel after each posted row and
            // again at the end.
            StartTime = DateTime.Now;
            MainForm.Lb.Visible = true;
            MainForm.Lb.Text = "正在核对连接参数...";
            //计数器清零
            MainForm.Txterr.Text = "";
            // Both boxes are emptied so each run's text starts fresh: Txterr collects errors and
            // txtlog the per-bill posting log.
            MainForm.txtlog.Text = "";
            //插入日志内容
            MainForm.Txterr.Text = MainForm.Txterr.Text + "正在对连接参数进行诊断," + Environment.NewLine;
            MainForm.Txterr.Text = MainForm.Txterr.Text + "请稍候...";
            // Refresh repaints a control at once; the work below runs synchronously on the form's
            // thread, so without it the text would not appear until later.
            MainForm.Txterr.Refresh();
            MainForm.txtlog.Text = MainForm.txtlog.Text + Environment.NewLine;
            MainForm.txtlog.Text = MainForm.txtlog.Text + "";
            MainForm.txtlog.Refresh();
            // CheckPara starts true and is only ever set to false within a phase, so one missing
            // column or one failed code is enough to stop the run once that phase finishes.
            bool CheckPara = true;
            //标志变量
            MainForm.Lb.Refresh();
            MainForm.Refresh();
            //SQL查询
            string strSQL;
            OleDbCommand cmD;
            //定义数据集
            OleDbDataReader rsD;
            //对数据表的字段进行核对是否存在
            DataTable DT;
            // One flag per expected column, indexed by the case numbers in the switch below; only
            // indexes that have a case in the reporting switch can fail the check, so an index
            // without a case, such as 11, is passed over even though it stays false.
            bool[] fieldFound = new bool[29];
            //数据库连接对象
            using (OleDbConnection cnD = new OleDbConnection(System.Convert.ToString(SessionState.ServerVersion)))
            {
                //打开数据集
                cnD.Open();
                // The condition 1<>1 matches no row, so the reader returns only the table's schema
                // and DT.Columns lists the column names without loading data;
                // SessionState.ServerVersion serves as the OLE DB connection string and
                // SessionState.ClientVersion as the table name throughout this class.
                strSQL = "select * from " + SessionState.ClientVersion + " where 1<>1 ";
                // The timeout set next is 0, which lets the schema query wait without a limit.
                cmD = new OleDbCommand(Convert.ToString(strSQL), cnD);
                //命令对象
                cmD.CommandTimeout = 0;
                rsD = cmD.ExecuteReader();
                DT = new DataTable();
                DT.Load(rsD);
                // Column names are matched exactly as written, so a name with other spacing or
                // characters does not set its flag; names not listed in the switch are ignored.
                for (int irow = 0; irow <= DT.Columns.Count - 1; irow++)
                {
                    string colName = DT.Columns[irow].ColumnName;
                    switch (colName)
                    {
                        case "供应商账套ID":
                            {
                                fieldFound[0] = true;
                                break;
                            }
                        case "供应商账套":
                            {
                                fieldFound[1] = true;
                                break;
                            }
                        case "数据中心账套ID":
                            {
                                fieldFound[2] = true;
                                break;
                            }
                        case "数据中心账套":
                            {
                                fieldFound[3] = true;
                                break;
                            }
                        case "数据中心账套URL":
                            {
                                fieldFound[4] = true;
                                break;
                            }
                        case "核算组织ID":
                            {
                                fieldFound[5] = true;
                                break;
                            }
                        case "核算组织":
                            {
                                fieldFound[6] = true;
                                break;
                            }
                        case "账户名称":
                            {
                                fieldFound[7] = true;
                                break;
                            }
                        case "验证签名":
                            {
                                fieldFound[8] = true;
                                break;
                            }
                        case "单据ID":
                            {
                                fieldFound[9] = true;
                                break;
                            }
                        case "单据编码":
                            {
                                fieldFound[10] = true;
                                break;
                            }
                        case "单据组织ID":
                            {
                                fieldFound[12] = true;
                                break;
                            }
                        case "单据组织":
                            {
                                fieldFound[13] = true;
                                break;
                            }
                        case "单据操作员":
                            {
                                fieldFound[14] = true;
                                break;
                            }
                        case "单据创建时间":
                            {
                                fieldFound[15] = true;
                                break;
                            }
                        case "商品ID":
                            {
                                fieldFound[16] = true;
                                break;
                            }
                        case "订单ID":
                            {
                                fieldFound[17] = true;
                                break;
                            }
                        case "工单ID":
                            {
                                fieldFound[18] = true;
                                break;
                            }
                        case "客户订单ID":
                            {
                                fieldFound[19] = true;
                                break;
                            }
                        case "客户订单我方编码":
                            {
                                fieldFound[20] = true;
                                break;
                            }
                        case "客户订单客方编码":
                            {
                                fieldFound[21] = true;
                                break;
                            }
                    }
                }
                // Every index is checked, not just up to the first gap, so Txterr ends up with the
                // full list of missing columns in one pass.
                for (int irow = 0; irow <= fieldFound.Length - 1; irow++)
                {
                    if (!fieldFound[irow])
                    {
                        switch (irow)
                        {
                            case 0:
                                {
                                    MainForm.Txterr.Text = MainForm.Txterr.Text + "缺少字段【供应商账套ID】 ！" + Environment.NewLine;
                                    CheckPara = false;
                                    break;
                                }
                            case 1:
                                {
                                    MainForm.Txterr.Text = MainForm.Txterr.Text + "缺少字段【供应商账套】！" + Environment.NewLine;
                                    CheckPara = false;
                                    break;
                                }
                            case 2:
                                {
                                    MainForm.Txterr.Text = MainForm.Txterr.Text + "缺少字段【数据中心账套 ID】" + Environment.NewLine;
                                    CheckPara = false;
                                    break;
                                }
                            case 3:
                                {
                                    MainForm.Txterr.Text = MainForm.Txterr.Text + "缺少字段【数据中心账套】" + Environment.NewLine;
                                    CheckPara = false;
                                    break;
                                }
                            case 4:
                                {
                                    MainForm.Txterr.Text = MainForm.Txterr.Text + "缺少字段【数据中心账套URL】" + Environment.NewLine;
                                    CheckPara = false;
                                    break;
                                }
                            case 5:
                                {
                                    MainForm.Txterr.Text = MainForm.Txterr.Text + "缺少字段【核算组织ID】" + Environment.NewLine;
                                    CheckPara = false;
                                    break;
                                }
                            case 6:
                                {
                                    MainForm.Txterr.Text = MainForm.Txterr.Text + "缺少字段【核算组织】" + Environment.NewLine;
                                    CheckPara = false;
                                    break;
                                }
                            case 7:
                                {
                                    MainForm.Txterr.Text = MainForm.Txterr.Text + "缺少字段【账户名称】" + Environment.NewLine;
                                    CheckPara = false;
                                    break;
                                }
                            case 8:
                                {
                                    MainForm.Txterr.Text = MainForm.Txterr.Text + "缺少字段【验证签名】" + Environment.NewLine;
                                    CheckPara = false;
                                    break;
                                }
                            case 9:
                                {
                                    MainForm.Txterr.Text = MainForm.Txterr.Text + "缺少字段【单据ID】" + Environment.NewLine;
                                    CheckPara = false;
                                    break;
                                }
                            case 10:
                                {
                                    MainForm.Txterr.Text = MainForm.Txterr.Text + "缺少字段【单据编码】" + Environment.NewLine;
                                    CheckPara = false;
                                    break;
                                }
                            case 12:
                                {
                                    MainForm.Txterr.Text = MainForm.Txterr.Text + "缺少字段【单据组织ID】" + Environment.NewLine;
                                    CheckPara = false;
                                    break;
                                }
                            case 13:
                                {
                                    MainForm.Txterr.Text = MainForm.Txterr.Text + "缺少字段【单据组织】" + Environment.NewLine;
                                    CheckPara = false;
                                    break;
                                }
                            case 14:
                                {
                                    MainForm.Txterr.Text = MainForm.Txterr.Text + "缺少字段【单据操作员】" + Environment.NewLine;
                                    CheckPara = false;
                                    break;
                                }
                            case 15:
                                {
                                    MainForm.Txterr.Text = MainForm.Txterr.Text + "缺少字段【单据时间】" + Environment.NewLine;
                                    CheckPara = false;
                                    break;
                                }
                            case 16:
                                {
                                    MainForm.Txterr.Text = MainForm.Txterr.Text + "缺少字段【商品ID】" + Environment.NewLine;
                                    CheckPara = false;
                                    break;
                                }
                            case 17:
                                {
                                    MainForm.Txterr.Text = MainForm.Txterr.Text + "缺少字段【订单ID】" + Environment.NewLine;
                                    CheckPara = false;
                                    break;
                                }
                            case 18:
                                {
                                    MainForm.Txterr.Text = MainForm.Txterr.Text + "缺少字段【工单ID】" + Environment.NewLine;
                                    CheckPara = false;
                                    break;
                                }
                            case 19:
                                {
                                    MainForm.Txterr.Text = MainForm.Txterr.Text + "缺少字段【客户订单ID】" + Environment.NewLine;
                                    CheckPara = false;
                                    break;
                                }
                            case 20:
                                {
                                    MainForm.Txterr.Text = MainForm.Txterr.Text + "缺少字段【客户订单我方编码】" + Environment.NewLine;
                                    CheckPara = false;
                                    break;
                                }
                            case 21:
                                {
                                    MainForm.Txterr.Text = MainForm.Txterr.Text + "缺少字段【客户订单客方编码】" + Environment.NewLine;
                                    CheckPara = false;
                                    break;
                                }
                        }
                    }
                }
                // The DataTable and the reader are released before the using block closes the
                // connection.
                DT.Dispose();
                rsD.Close();
            }

            // Missing columns end the run here: the label is cleared and tab index 2 is shown so
            // the list in Txterr is visible, and neither the code checks nor posting take place.
            if (CheckPara == false)
            {
                Interaction.MsgBox("投放账套标题表数据中存在缺少的字段！", MsgBoxStyle.OkOnly, StringDecoder.urBtFrITOD(~-1307809919 ^ 1307809882));
                MainForm.Lb.Text = "";
                MainForm.Lb.Refresh();
                MainForm.MainTabControl.SelectedIndex = 2;
                MainForm.Refresh();
            }
            else
            {
                CheckPara = true;
                //继续执行
                if (SessionState.IsApproved)
                {
                    // Code checks run only when SessionState.IsApproved is true; otherwise the run
                    // goes straight to posting. One connection and, after the first query, one
                    // command serve all six lookups, with CommandText replaced and the previous
                    // reader closed before each new ExecuteReader.
                    using (OleDbConnection cnD = new OleDbConnection(Convert.ToString(SessionState.ServerVersion)))
                    {
                        bool codeFound;
                        //数据库连接对象
                        cnD.Open();
                        //校验订单数据库中是否存在
                        strSQL = "select * from " + SessionState.ClientVersion + " where 单据编码=";
                        // Selects rows whose 单据编码 is null or a single space; each row's value,
                        // read through Convert.ToString so a null column arrives as an empty
                        // string, goes to ErpGateway.TryLoadBill2 with that row's 验证签名 and
                        // IntSettings2.TimeoutSeconds as the last argument.
                        strSQL = strSQL + "null or 单据编码=' '  ";
                        cmD = new OleDbCommand(Convert.ToString(strSQL), cnD);
                        rsD = cmD.ExecuteReader();
                        MainForm.Lb.Text = "正在执行编码核对...";
                        MainForm.Lb.Refresh();
                        // A failing row appends one line to Txterr and sets CheckPara to false,
                        // but the loop keeps going, so every failing code of this query is listed
                        // before the run stops.
                        while (rsD.Read())
                        {
                            //刷新窗体
                            Application.DoEvents();
                            //校验编码是否存在
                            codeFound = ErpGateway.TryLoadBill2("单据编码", Convert.ToString(rsD["单据编码"]), Convert.ToString(rsD["验证签名"]), IntSettings2.TimeoutSeconds);
                            if (codeFound == false)
                            {
                                MainForm.Txterr.Text = MainForm.Txterr.Text + "单据编号 " + Convert.ToString(rsD["单据编码"]) + " 编码核对失败：不存在编码对应的名称！" + Environment.NewLine;
                                MainForm.Txterr.Refresh();
                                MainForm.MainTabControl.SelectedIndex = 2;
                                //选中编码输入框
                                MainForm.Txterr.Focus();
                                //移动焦点到编码框的最后位置
                                MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
                                //滚动到当前行
                                MainForm.Txterr.ScrollToCaret();
                                CheckPara = false;
                                // DoEvents after each failure lets the appended message paint
                                // before the next lookup blocks the form again.
                                Application.DoEvents();
                            }
                        }
                        // The reader has to be closed before the same command is executed again
                        // for the next check.
                        rsD.Close();

                        //校验订单数据库中是否存在
                        strSQL = "select * from " + SessionState.ClientVersion + " where 源单编码=";
                        // Same read, look up and report steps for 源单编码, but TryLoadBill2 still
                        // receives "单据编码" as its first argument and the literal 1 as its last; the
                        // failure line here puts no label before the code and does not switch
                        // tabs.
                        strSQL = strSQL + "null or 源单编码=' '  ";
                        cmD.CommandText = Convert.ToString(strSQL);
                        rsD = cmD.ExecuteReader();
                        MainForm.Lb.Text = "正在执行编码核对...";
                        MainForm.Lb.Refresh();
                        while (rsD.Read())
                        {
                            //刷新窗体
                            Application.DoEvents();
                            //校验编码是否存在
                            codeFound = ErpGateway.TryLoadBill2("单据编码", Convert.ToString(rsD["源单编码"]), Convert.ToString(rsD["验证签名"]), 1);
                            if (codeFound == false)
                            {
                                MainForm.Txterr.Text = MainForm.Txterr.Text + Convert.ToString(rsD["源单编码"]) + " 编码核对失败：不存在编码对应的名称！" + Environment.NewLine;
                                MainForm.Txterr.Refresh();
                                MainForm.Txterr.Focus();
                                //移动焦点到编码框的最后位置
                                MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
                                MainForm.Txterr.ScrollToCaret();
                                CheckPara = false;
                                Application.DoEvents();
                            }
                        }
                        rsD.Close();

                        //校验订单数据库中是否存在
                        strSQL = "select * from " + SessionState.ClientVersion + " where 商品编码=";
                        // For 商品编码 the lookup is ErpGateway.QueryFirstValue instead, and only an
                        // empty result string counts as a missing code; any non-empty result
                        // counts as found.
                        strSQL = strSQL + "null or 商品编码=' '  ";
                        cmD.CommandText = Convert.ToString(strSQL);
                        rsD = cmD.ExecuteReader();
                        MainForm.Lb.Text = "正在执行编码核对...";
                        MainForm.Lb.Refresh();
                        while (rsD.Read())
                        {
                            //刷新窗体
                            Application.DoEvents();
                            //校验编码是否存在
                            string matchedName = ErpGateway.QueryFirstValue(Convert.ToString(rsD["商品编码"]), StringDecoder.urBtFrITOD(-12474357 ^ -12461161), Convert.ToString(rsD["验证签名"]));
                            if (matchedName == "")
                            {
                                MainForm.Txterr.Text = MainForm.Txterr.Text + "商品编码 " + Convert.ToString(rsD["商品编码"]) + " 编码核对失败：不存在编码对应的名称！" + Environment.NewLine;
                                MainForm.Txterr.Refresh();
                                //选中编码输入框
                                MainForm.Txterr.Focus();
                                //移动焦点到编码框的最后位置
                                MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
                                //滚动到当前行
                                MainForm.Txterr.ScrollToCaret();
                                CheckPara = false;
                                Application.DoEvents();
                            }
                        }
                        rsD.Close();

                        //校验客户编码是否存在
                        strSQL = "select * from " + SessionState.ClientVersion + " where 客户编码=";
                        // 客户编码 check with IntSettings2.aurp2kQuyg as the last argument to
                        // TryLoadBill2.
                        strSQL = strSQL + "null or 客户编码=' '  ";
                        cmD.CommandText = Convert.ToString(strSQL);
                        rsD = cmD.ExecuteReader();
                        MainForm.Lb.Text = "正在执行编码核对...";
                        MainForm.Lb.Refresh();
                        while (rsD.Read())
                        {
                            //刷新窗体
                            Application.DoEvents();
                            //校验编码是否存在
                            codeFound = ErpGateway.TryLoadBill2("客户编码", Convert.ToString(rsD["客户编码"]), Convert.ToString(rsD["验证签名"]), IntSettings2.aurp2kQuyg);
                            if (codeFound == false)
                            {
                                MainForm.Txterr.Text = MainForm.Txterr.Text + "客户编码 " + Convert.ToString(rsD["客户编码"]) + " 编码核对失败：不存在编码对应的名称！" + Environment.NewLine;
                                MainForm.Txterr.Refresh();
                                //选中编码输入框
                                MainForm.Txterr.Focus();
                                //移动焦点到编码框的最后位置
                                MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
                                //滚动到当前行
                                MainForm.Txterr.ScrollToCaret();
                                CheckPara = false;
                                Application.DoEvents();
                            }
                        }
                        rsD.Close();

                        //校验编码是否存在
                        strSQL = StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695220612);
                        // The fifth check takes its SQL, column names, label and message text from
                        // StringDecoder.urBtFrITOD calls but follows the same read, look up and
                        // report steps as the others, with IntSettings2.PollIntervalMs as the last
                        // argument.
                        strSQL = strSQL + StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895275906) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-12474357 ^ -12460943);
                        cmD.CommandText = Convert.ToString(strSQL);
                        rsD = cmD.ExecuteReader();
                        MainForm.Lb.Text = StringDecoder.urBtFrITOD(-1401177042 ^ -1401173880);
                        MainForm.Lb.Refresh();
                        while (rsD.Read())
                        {
                            //刷新窗体
                            Application.DoEvents();
                            codeFound = ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275194183), Convert.ToString(rsD[StringDecoder.urBtFrITOD(1241922757 ^ 1241912781)]), Convert.ToString(rsD[StringDecoder.urBtFrITOD(unchecked(-(-1232592190)) ^ 1232552788)]), IntSettings2.PollIntervalMs);
                            if (codeFound == false)
                            {
                                MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.urBtFrITOD(-(1535323844) ^ -1535320868) + Convert.ToString(rsD[StringDecoder.urBtFrITOD(-1743631504 + -263379106 ^ -2007016506)]) + StringDecoder.urBtFrITOD(1321775076 ^ 1321786194);
                                MainForm.Txterr.Refresh();
                                MainForm.MainTabControl.SelectedIndex = 2;
                                //选中编码输入框
                                MainForm.Txterr.Focus();
                                //移动焦点到编码框的最后位置
                                MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
                                //滚动到当前行
                                MainForm.Txterr.ScrollToCaret();
                                CheckPara = false;
                                Application.DoEvents();
                            }
                        }
                        rsD.Close();

                        //校验供应商编码是否存在

                        strSQL = "select * from " + SessionState.ClientVersion + " where 供应商编码=";
                        // 供应商编码 check; its failure line also carries a second column of the same
                        // row between the code and the fixed text.
                        strSQL = strSQL + "null or 供应商编码=' '  ";
                        cmD.CommandText = Convert.ToString(strSQL);
                        rsD = cmD.ExecuteReader();
                        MainForm.Lb.Text = "正在执行编码核对...";
                        MainForm.Lb.Refresh();
                        while (rsD.Read())
                        {
                            //刷新窗体
                            Application.DoEvents();
                            //校验编码是否存在
                            codeFound = ErpGateway.TryLoadBill2("供应商编码", Convert.ToString(rsD["供应商编码"]), Convert.ToString(rsD["验证签名"]), IntSettings2.aurp2kQuyg);
                            //收集错误信息
                            if (codeFound == false)
                            {
                                MainForm.Txterr.Text = MainForm.Txterr.Text + "供应商编码 " + Convert.ToString(rsD["供应商编码"]) + StringDecoder.urBtFrITOD(~-1508531829 ^ 1508780630) + Convert.ToString(rsD[StringDecoder.urBtFrITOD(446273902 ^ 446414548)]) + " 编码核对失败：不存在编码对应的名称！" + Environment.NewLine;
                                MainForm.Txterr.Refresh();
                                MainForm.MainTabControl.SelectedIndex = 2;
                                //选中编码输入框
                                MainForm.Txterr.Focus();
                                //移动焦点到编码框的最后位置
                                MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
                                //滚动到当前行
                                MainForm.Txterr.ScrollToCaret();
                                CheckPara = false;
                                Application.DoEvents();
                            }
                        }
                        rsD.Close();
                        // Evaluated only after all six checks have run, so the user sees every
                        // failing code at once; the return sits inside the using block, so the
                        // connection is still disposed.
                        if (CheckPara == false)
                        {
                            MainForm.Lb.Text = "";
                            MainForm.Txterr.Text = MainForm.Txterr.Text + $"以上编码未在系统中登记，请根据编码进行校对登记然后再执行投料！{Environment.NewLine}";
                            MainForm.Txterr.Refresh();
                            MainForm.Txterr.Focus();
                            //移动焦点到编码框的最后位置
                            MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
                            //滚动到当前行
                            MainForm.Txterr.ScrollToCaret();
                            Interaction.MsgBox("投放数据中存在没有的编码，不能继续执行！", MsgBoxStyle.OkOnly, StringDecoder.urBtFrITOD(-459297281 ^ -459297317));
                            MainForm.MainTabControl.SelectedIndex = 2;
                            return;
                        }
                        // Reached only when every lookup passed.
                        cmD.Dispose();
                    }
                }
                // Posting phase. TxtAbort gets a header line here and later the number of each
                // bill that fails after or during saving; tab index 1 is shown while rows are
                // posted.
                MainForm.TxtAbort.Text = "============= 数据投放日志 =================" + Environment.NewLine;
                MainForm.MainTabControl.SelectedIndex = 1;
                using (OleDbConnection cnD = new OleDbConnection(SessionState.ServerVersion))
                {
                    //数据库连接对象
                    cnD.Open();
                    // The posting query is assembled from several StringDecoder.urBtFrITOD pieces
                    // around the table name; each row it returns yields one PostBill call.
                    strSQL = StringDecoder.urBtFrITOD(936446317 << 2 ^ -549432960) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-1967494588 ^ -1967489110);
                    strSQL += StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623836078);
                    strSQL += StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1884066953);
                    strSQL += StringDecoder.urBtFrITOD(1822474088 ^ 219201099 ^ 1639216543);
                    cmD = new OleDbCommand(strSQL, cnD);
                    rsD = cmD.ExecuteReader();
                    //数据集
                    DT = new DataTable();
                    // The first execution is loaded into a DataTable only to count its rows for
                    // the progress bar, because a data reader is forward-only and cannot report a
                    // count before it is read.
                    DT.Load(rsD);
                    n = DT.Rows.Count;
                    DT.Dispose();
                    // The command runs a second time to get a fresh reader for the loop; the count
                    // from the first pass is used only for display.
                    rsD = cmD.ExecuteReader();
                    // With zero rows the progress bar is neither sized nor shown, and the loop
                    // below has nothing to read.
                    if (n > 0)
                    {
                        MainForm.ProgressIndicator.Maximum = n;
                        MainForm.ProgressIndicator.Visible = true;
                        MainForm.Lb.Visible = true;
                    }
                    // SessionState.IsDirty is cleared before the first bill is posted.
                    SessionState.IsDirty = false;
                    // j is 1-based so it can go straight into the label and
                    // ProgressIndicator.Value: with n = 3 the label reads 第1行/总共3行, then 第2行 and
                    // 第3行, and Value goes 1, 2, 3.
                    j = 1;
                    while (rsD.Read())
                    {

                        MainForm.Lb.Text = "正在执行，第" + Convert.ToString(j) + "行/总共" + Convert.ToString(n) + "行...";
                        MainForm.Lb.Refresh();
                        MainForm.ProgressIndicator.Value = (int)j;
                        // Next, PostBill gets four column values from the current row; a false
                        // result adds a line naming that row to Txterr, and the loop still moves
                        // on, so one failing bill does not stop the rest.
                        MainForm.ProgressIndicator.Refresh();
                        //检查单号是否存在
                        if (PostBill(Convert.ToString(rsD[StringDecoder.urBtFrITOD(-140707255 ^ -140745693)]), Convert.ToString(rsD[StringDecoder.urBtFrITOD(399096865 + -990121865 ^ -591019520)]), Convert.ToString(rsD[StringDecoder.urBtFrITOD(550157192 - 516962601 ^ 33221887)]), Convert.ToString(rsD[StringDecoder.urBtFrITOD(399096865 + -990121865 ^ -591019418)])) == false)
                        {
                            //窗体进行刷新
                            Application.DoEvents();
                            //插入日志信息
                            MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.urBtFrITOD(~1518635174 ^ -1518634311) + Convert.ToString(rsD[StringDecoder.urBtFrITOD(780298172 - -225344164 ^ 1005620416)]) + StringDecoder.urBtFrITOD(-(247494372) ^ -247726604);
                            // Moving the caret to the end and scrolling to it keeps the newest
                            // failure line in view.
                            MainForm.Txterr.Refresh();
                            //选中编码输入框
                            MainForm.Txterr.Focus();
                            //移动焦点到编码框的最后位置
                            MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
                            //滚动到当前行
                            MainForm.Txterr.ScrollToCaret();
                        }
                        // DateDiff with DateInterval.Minute counts whole minute boundaries since
                        // StartTime; it is recomputed after every row so StatusLabel stays current
                        // during a long run.
                        minutes = DateAndTime.DateDiff(DateInterval.Minute, StartTime, DateTime.Now);
                        MainForm.StatusLabel.Text = "花费:" + Strings.Format((minutes / 60d), "0.00") + "分钟";
                        MainForm.Refresh();
                        j++;
                    }
                    // After the loop the progress bar is hidden and the label shows the completion
                    // text.
                    minutes = DateAndTime.DateDiff(DateInterval.Minute, StartTime, DateTime.Now);
                    MainForm.StatusLabel.Text = "花费:" + Strings.Format((minutes / 60d), "0.00") + "分钟";
                    //隐藏进度条
                    MainForm.ProgressIndicator.Visible = false;
                    //提示最终完成状态
                    MainForm.Lb.Text = "数据投放完成！";

                    // This reader stays open across all PostBill calls; each PostBill opens its
                    // own connection for its line query, so the two do not share a connection.
                    rsD.Close();
                }
                // Final elapsed figure, written after the posting connection has closed.
                minutes = DateAndTime.DateDiff(DateInterval.Minute, StartTime, DateTime.Now);
                MainForm.StatusLabel.Text = "花费:" + Strings.Format((minutes / 60d), "0.00") + "分钟";
                MainForm.Lb.Refresh();
            }
        }
        /// <summary>
        /// Posts one bill. It reads the bill's lines, logs in, builds the save request and then
        /// saves, submits and audits the bill. It returns true only when all three calls report
        /// success. It returns false when login fails (nothing is written to the form), when saving
        /// fails (the first error message goes to Txterr) or when submit or audit fails (billNo
        /// goes to TxtAbort). lookupKey is resolved once per bill through ErpGateway.QueryFirstInt
        /// for a header object.
        /// </summary>
        private bool PostBill(string orgNumber, string billType, string billNo, string lookupKey)
        {
            //数据投放产生单据
            MainForm.txtlog.Text = MainForm.txtlog.Text + System.Convert.ToString(DateTime.Now) + StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138879290) + billNo + StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19549098);
            //投放过程
            using (OleDbConnection cnD = new OleDbConnection(SessionState.ServerVersion))
            {
                // The line query below filters on billType, orgNumber and billNo, which are placed
                // into the SQL text as given.
                cnD.Open();
                string strSQL;
                strSQL = StringDecoder.urBtFrITOD(760075001 >> 2 ^ 190016888);
                strSQL = strSQL + StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298974718) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474752233);
                strSQL = strSQL + StringDecoder.urBtFrITOD(-15295715 ^ -15217025) + billType + StringDecoder.urBtFrITOD(1508635977 ^ 1508595581) + orgNumber + StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005622328) + billNo + StringDecoder.urBtFrITOD(unchecked(-(-1035356050)) ^ 1035341286);
                strSQL += StringDecoder.urBtFrITOD(-936252426 ^ -936293990);
                OleDbCommand cmD = new OleDbCommand(strSQL, cnD);
                OleDbDataReader rsD;
                rsD = cmD.ExecuteReader();

                //书写单据数据，初始化当前组织和调用API的客户端
                K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
                //调用登陆验证的接口
                string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
                // A new client and login are made for every bill. LoginResultType 1 is the only
                // value treated as success; any other value skips the whole build and returns
                // false at the end.
                dynamic loginResultObj = JObject.Parse(loginResult);
                int successLogin = (int)loginResultObj.LoginResultType;
                //判断登陆是否成功
                if (successLogin == 1)
                {
                    // formId is the same value passed to Save, Submit and Audit below, so all
                    // three address the same form.
                    string formId = StringDecoder.urBtFrITOD(1164412270 ^ 1164313978);
                    // needUpdateFields stays empty; needReturnFields holds a single object with
                    // one key.
                    JArray needUpdateFields = new JArray();
                    JArray needReturnFields = new JArray();
                    JObject returnField = new JObject();
                    returnField.Add(StringDecoder.urBtFrITOD(1740485071 ^ 1740485535), StringDecoder.urBtFrITOD(1506986634 ^ 1506982968));
                    needReturnFields.Add(returnField);
                    string isDeleteEntry = StringDecoder.urBtFrITOD(-1578886959 ^ -1578886477);
                    string subSystemId = "";
                    string isVerifyBaseDataField = StringDecoder.urBtFrITOD(-1375058067 ^ -1375058685);
                    string isEntryBatchFill = StringDecoder.urBtFrITOD(-553220053 ^ -553219511);
                    string validateFlag = StringDecoder.urBtFrITOD(~-1186437358 ^ 1186437775);
                    string numberSearch = StringDecoder.urBtFrITOD(-1375058067 ^ -1375058673);
                    string isAutoAdjustField = StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65411634);
                    string interationFlags = StringDecoder.urBtFrITOD(446273902 ^ 446295978);
                    string ignoreInterationFlag = StringDecoder.urBtFrITOD(1513663460 ^ 1513662854);
                    // saveData is the outer request: the option strings above go in now, and the
                    // bill model is added last, once every line has been read.
                    JObject saveData = new JObject();
                    saveData.Add(StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264227157), needUpdateFields);
                    saveData.Add(StringDecoder.urBtFrITOD(unchecked(-(224897777)) ^ -224897105), needReturnFields);
                    saveData.Add(StringDecoder.urBtFrITOD(1787225619 ^ 1787225303), isDeleteEntry);
                    saveData.Add(StringDecoder.urBtFrITOD(1508635977 ^ 1508636587), subSystemId);
                    saveData.Add(StringDecoder.urBtFrITOD(586015962 ^ 586016294), isVerifyBaseDataField);
                    saveData.Add(StringDecoder.urBtFrITOD(~-836359424 ^ 836360149), isEntryBatchFill);
                    saveData.Add(StringDecoder.urBtFrITOD(1612404971 ^ 1612405669), validateFlag);
                    saveData.Add(StringDecoder.urBtFrITOD(1411227564 ^ 1411226822), numberSearch);
                    saveData.Add(StringDecoder.urBtFrITOD(-1384095688 ^ -1384094786), isAutoAdjustField);
                    saveData.Add(StringDecoder.urBtFrITOD(1241922757 ^ 1241923433), interationFlags);
                    saveData.Add(StringDecoder.urBtFrITOD(1295153676 ^ 1295153602), ignoreInterationFlag);
                    JObject model = new JObject();
                    // newBillId is always 0 here.
                    int newBillId = 0;
                    model.Add(StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100553129), newBillId);
                    // The staging bill number is sent only when SessionState.Priority is 0; for
                    // any other value that key is left out of the model.
                    if (SessionState.Priority == 0)
                    {
                        model.Add(StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631600452), billNo);
                    }
                    model.Add(StringDecoder.urBtFrITOD(1560397665 ^ 1560391807), billType);
                    // orgObj is added under two keys; JObject.Add copies a token that already has
                    // a parent, so both keys carry the same orgNumber.
                    JObject orgObj = new JObject();
                    orgObj.Add(StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120608019), orgNumber);
                    model.Add(StringDecoder.urBtFrITOD(-516919413 ^ -516941465), orgObj);
                    model.Add(StringDecoder.urBtFrITOD(1889502137 ^ 1889476799), orgObj);
                    model.Add(StringDecoder.urBtFrITOD(936446317 << 2 ^ -549101930), StringDecoder.urBtFrITOD(-1461891257 ^ -1461891799));
                    model.Add(StringDecoder.urBtFrITOD(-1644715538 ^ -1644696402), StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149433033));
                    model.Add(StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222259518), StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764925733));
                    JArray entries = new JArray();
                    short rowIndex = 0;
                    while (rsD.Read())
                    {
                        rowIndex++;
                        JObject entry = new JObject();
                        // Header fields are filled from the first line only; later lines of the
                        // same bill add entries but no header values.
                        if (rowIndex == 1)
                        {
                            JObject headObj1 = new JObject();
                            headObj1.Add(StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631603812), Convert.ToString(rsD[StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551372569)]));
                            model.Add(StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548923361), headObj1);
                            model.Add(StringDecoder.urBtFrITOD(-1770644296 ^ -1770649804), Convert.ToString(rsD[StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551439539)]));
                            JObject headObj2 = new JObject();
                            headObj2.Add(StringDecoder.urBtFrITOD(~-1186437358 ^ 1186438299), Convert.ToString(rsD[StringDecoder.urBtFrITOD(-553220053 ^ -553195877)]));
                            model.Add(StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005622660), headObj2);
                            JObject headObj3 = new JObject();
                            // lookupKey becomes a number once per bill, and headObj3 holding it is
                            // added under two header keys.
                            int lookupId = ErpGateway.QueryFirstInt(lookupKey);
                            headObj3.Add(StringDecoder.urBtFrITOD(1269474787 ^ 1269481223), lookupId);
                            model.Add(StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298974934), headObj3);
                            model.Add(StringDecoder.urBtFrITOD(1513663460 ^ 1513664758), headObj3);
                            // Columns whose name starts with one two-character prefix are copied
                            // to the header as plain strings, and those with a second prefix as
                            // objects with a single key. The prefix is cut off, so a column named
                            // with the prefix plus Abc lands as key Abc. Each column name needs at
                            // least two characters, or Substring(0, 2) throws. A key already
                            // present in model makes JObject.Add throw.
                            for (int col = 0; col < rsD.FieldCount; col++)
                            {
                                string colName = rsD.GetName(col);
                                if (colName.Substring(0, 2) == StringDecoder.urBtFrITOD(-1944616155 ^ -1944585345))
                                {
                                    model.Add(colName.Substring(2, colName.Length - 2), Convert.ToString(rsD[colName]));
                                }
                                if (colName.Substring(0, 2) == StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9395849))
                                {
                                    JObject numberObj = new JObject();
                                    numberObj[StringDecoder.urBtFrITOD(-982309192 ^ -982310220)] = Convert.ToString(rsD[colName]);
                                    model.Add(colName.Substring(2, colName.Length - 2), numberObj);
                                }
                            }
                        }
                        // Every line of the bill becomes one entry, each sent with id 0.
                        entry.Add(StringDecoder.urBtFrITOD(420268606 << 5 ^ 563694866), 0);
                        JObject materialObj = new JObject();
                        materialObj.Add(StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007009598), Convert.ToString(rsD[StringDecoder.urBtFrITOD(446273902 ^ 446279782)]));
                        entry.Add(StringDecoder.urBtFrITOD(-570659787 ^ -570682301), materialObj);
                        ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(~971459849 ^ -971463466), Convert.ToString(rsD[StringDecoder.urBtFrITOD(~-836359424 ^ 836369911)]), orgNumber, IntSettings2.PollIntervalMs);
                        JObject unitObj = new JObject();
                        // unitObj is filled from StringSettings.RegionCode rather than from the
                        // row, so every entry gets the same value; the instance is added again
                        // under a second key further down.
                        unitObj.Add(StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275197803), StringSettings.RegionCode);
                        entry.Add(StringDecoder.urBtFrITOD(-1967494588 ^ -1967516972), unitObj);
                        // endpointObj likewise takes StringSettings.EndpointUrl for every entry.
                        JObject endpointObj = new JObject();
                        endpointObj.Add(StringDecoder.urBtFrITOD(unchecked(-(1591876197)) ^ -1591877225), StringSettings.EndpointUrl);
                        entry.Add(StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120641629), endpointObj);
                        double quantity = Convert.ToDouble(rsD[StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845416572)]);
                        entry.Add(StringDecoder.urBtFrITOD(308656770 ^ 308615462), quantity);
                        JObject stockObj = new JObject();
                        stockObj.Add(StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136618771), Convert.ToString(rsD[StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895280520)]));
                        entry.Add(StringDecoder.urBtFrITOD(-1967494588 ^ -1967516852), stockObj);
                        JObject locationObj = new JObject();
                        JObject locationValue = new JObject();
                        locationValue.Add(StringDecoder.urBtFrITOD(-1644715538 ^ -1644714526), Convert.ToString(rsD[StringDecoder.urBtFrITOD(~971459849 ^ -971449328)]));
                        locationObj.Add(StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474760197), locationValue);
                        entry.Add(StringDecoder.urBtFrITOD(~-2086189176 ^ 2086191421), locationObj);
                        JObject lotObj = new JObject();
                        lotObj.Add(StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895274194), Convert.ToString(rsD[StringDecoder.urBtFrITOD(1822474088 ^ 219201099 ^ 1638965117)]));
                        entry.Add(StringDecoder.urBtFrITOD(672908641 ^ 672841385), lotObj);
                        JObject ownerTypeObj = new JObject();
                        ownerTypeObj.Add(StringDecoder.urBtFrITOD(unchecked(-(1591876197)) ^ -1591877225), StringDecoder.urBtFrITOD(1560397665 ^ 1560410207));
                        entry.Add(StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36402764), ownerTypeObj);
                        // Price and the next numeric column follow the same rule: a null value
                        // throws instead of sending 0.
                        double price = Convert.ToDouble(rsD[StringDecoder.urBtFrITOD(149741408 ^ 149729698)]);
                        entry.Add(StringDecoder.urBtFrITOD(1264330365 ^ 1264344787), price);
                        entry.Add(StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764915189), Convert.ToDouble(rsD[StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259731642)]));
                        // The two optional text fields are added only when this column is
                        // non-empty; Convert.ToString turns a null column into an empty string, so
                        // null also leaves them out.
                        string optionalText = Convert.ToString(rsD[StringDecoder.urBtFrITOD(-122797193 ^ -122802811)]);
                        if (optionalText != "")
                        {
                            entry.Add(StringDecoder.urBtFrITOD(~971459849 ^ -971453916), optionalText);
                            entry.Add(StringDecoder.urBtFrITOD(1604961519 ^ 1604959233), Convert.ToString(rsD[StringDecoder.urBtFrITOD(751647727 ^ 751637151)]));
                        }
                        // The optional number object is added only when its column is non-empty.
                        string optionalNumber = Convert.ToString(rsD[StringDecoder.urBtFrITOD(1411227564 ^ 1411248506)]);
                        if (optionalNumber != "")
                        {
                            JObject optionalObj = new JObject();
                            optionalObj.Add(StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24629160), optionalNumber);
                            entry.Add(StringDecoder.urBtFrITOD(-1076029917 ^ -1076007097), optionalObj);
                        }
                        // The note is always added, even when empty.
                        string note = Convert.ToString(rsD[StringDecoder.urBtFrITOD(-758617702 ^ -758613342)]);
                        entry.Add(StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764901031), note);
                        entry.Add(StringDecoder.urBtFrITOD(~971459849 ^ -971469074), StringDecoder.urBtFrITOD(-1461891257 ^ -1461891799));
                        entry.Add(StringDecoder.urBtFrITOD(1050486580 ^ 1050510130), unitObj);
                        entry.Add(StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734178110), quantity);
                        // orgRef, holding orgNumber, is added under three keys of the entry.
                        JObject orgRef = new JObject();
                        entry.Add(StringDecoder.urBtFrITOD(437428798 ^ 437443406), StringDecoder.urBtFrITOD(951930285 ^ 951931527));
                        entry.Add(StringDecoder.urBtFrITOD(1411227564 ^ 1411202024), StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454469290));
                        orgRef.Add(StringDecoder.urBtFrITOD(-516919413 ^ -516920441), orgNumber);
                        entry.Add(StringDecoder.urBtFrITOD(1889502137 ^ 1889478613), orgRef);
                        entry.Add(StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454492428), Convert.ToDouble(rsD[StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36406948)]));
                        entry.Add(StringDecoder.urBtFrITOD(1557292096 ^ 1557533008), Convert.ToDouble(rsD[StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149403119)]));
                        entry.Add(StringDecoder.urBtFrITOD(-1401177042 ^ -1401174622), orgRef);
                        entry.Add(StringDecoder.urBtFrITOD(-1804364295 ^ -1804342239), StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487491756));
                        entry.Add(StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735727884), orgRef);
                        // LoadLinkInfo must run before orderId is tested, because it stores this
                        // line's linked source data in the private fields; if its login fails,
                        // those fields keep the values from the previous line.
                        LoadLinkInfo(rsD[StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264105091)].ToString(), Convert.ToString(rsD[StringDecoder.urBtFrITOD(unchecked(-(718374578)) ^ -718385082)]));
                        // A nonzero orderId adds the link fields and a one-element link array to
                        // the entry; with orderId 0 the entry is sent without any of them.
                        if (orderId != 0)
                        {
                            JObject linkFormObj = new JObject();
                            linkFormObj.Add(StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19679736), linkFormId);
                            entry.Add(StringDecoder.urBtFrITOD(1508635977 ^ 1508542813), linkFormObj);
                            entry.Add(StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631699312), StringDecoder.urBtFrITOD(1612404971 ^ 1612325629));
                            entry.Add(StringDecoder.urBtFrITOD(446273902 ^ 446292958), linkBillNo);
                            entry.Add(StringDecoder.urBtFrITOD(378943817 ^ 379012555), linkBillId);
                            entry.Add(StringDecoder.urBtFrITOD(-1025690180 ^ -1025750758), linkEntryId);
                            entry.Add(StringDecoder.urBtFrITOD(1269474787 ^ 1269553455), linkSeq);
                            entry.Add(StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33486693), linkEntryId);
                            entry.Add(StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735663084), orderId);
                            entry.Add(StringDecoder.urBtFrITOD(1164412270 ^ 1164376174), orderBillNo);
                            entry.Add(StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734126602), orderEntryId);
                            entry.Add(StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222261076), orderSeq);
                            entry.Add(StringDecoder.urBtFrITOD(-570659787 ^ -570943123), linkBillNo);
                            JArray linkEntries = new JArray();
                            JObject linkEntry = new JObject();
                            // LoadRates writes SessionState.TaxRate and DiscountRate for the
                            // linked source line, so it has to run before those values are read
                            // into the entry and the link object.
                            LoadRates(linkBillId, linkEntryId);
                            entry.Add(StringDecoder.urBtFrITOD(425400566 ^ 425442394), SessionState.TaxRate);
                            entry.Add(StringDecoder.urBtFrITOD(308656770 ^ 308615440), SessionState.DiscountRate);
                            entry.Add(StringDecoder.urBtFrITOD(unchecked(-(1591876197)) ^ -1592160017), SessionState.DiscountRate);
                            linkEntry.Add(StringDecoder.urBtFrITOD(1889502137 ^ 1889532273), StringDecoder.urBtFrITOD(1321775076 ^ 1322048116));
                            linkEntry.Add(StringDecoder.urBtFrITOD(-549623992 << 4 ^ -204075074), StringDecoder.urBtFrITOD(565976776 ^ 566059096));
                            linkEntry.Add(StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487491324), linkBillId);
                            linkEntry.Add(StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149406579), linkEntryId);
                            linkEntry.Add(StringDecoder.urBtFrITOD(1822474088 ^ 219201099 ^ 1639216357), SessionState.TaxRate);
                            // Besides the ids and tax rate, the link object carries one numeric
                            // column from the current line.
                            linkEntry.Add(StringDecoder.urBtFrITOD(1822474088 ^ 219201099 ^ 1639216933), Convert.ToDouble(rsD[StringDecoder.urBtFrITOD(-459297281 ^ -459332425)]));
                            linkEntries.Add(linkEntry);
                            entry.Add(StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087935448), linkEntries);
                        }
                        // Same prefix rule as the header, applied to every line, so each entry
                        // gets its own prefixed columns; the same two-character and duplicate-key
                        // limits apply.
                        for (int col = 0; col < rsD.FieldCount; col++)
                        {
                            string colName = rsD.GetName(col);
                            if (colName.Substring(0, 2) == StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551376113))
                            {
                                entry.Add(colName.Substring(2, colName.Length - 2), Convert.ToString(rsD[colName]));
                            }
                            if (colName.Substring(0, 2) == StringDecoder.urBtFrITOD(unchecked(-(1535323844)) ^ -1535333314))
                            {
                                JObject numberObj = new JObject();
                                numberObj[StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19679736)] = Convert.ToString(rsD[colName]);
                                entry.Add(colName.Substring(2, colName.Length - 2), numberObj);
                            }
                        }
                        entries.Add(entry);
                    }
                    // When the line query returns nothing, the model is still saved, with an empty
                    // entry array and without the first-line header fields.
                    model.Add(StringDecoder.urBtFrITOD(-1014904730 ^ -1014902800), entries);
                    saveData.Add(StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548838189), model);
                    // The request is serialized without indentation, then one fixed text
                    // replacement runs over the whole string before it is sent.
                    string saveJson = saveData.ToString(Newtonsoft.Json.Formatting.None);
                    saveJson = saveJson.Replace(StringDecoder.urBtFrITOD(-1944616155 ^ -1944584657), StringDecoder.urBtFrITOD(1264330365 ^ 1264343885));
                    //保存单据
                    string saveResult = client.Save(formId, saveJson);
                    // The save response is parsed and its success flag is read from a three-level
                    // path; the submit and audit responses are checked through the same path.
                    JObject saveResultObj = JObject.Parse(saveResult);
                    bool isSuccess = saveResultObj[StringDecoder.urBtFrITOD(-976626665 ^ -976626695)][StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24628310)][StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298970174)].Value<bool>();
                    if (isSuccess)
                    {
                        // On success the new bill's id and number come from the response, and the
                        // number taken from the first success entity addresses the submit and
                        // audit calls.
                        int savedId = saveResultObj[StringDecoder.urBtFrITOD(-1014904730 ^ -1014902904)][StringDecoder.urBtFrITOD(-976626665 ^ -976626099)].Value<int>();
                        JArray successEntities = JArray.Parse(saveResultObj[StringDecoder.urBtFrITOD(-1223389719 ^ -1223390713)][StringDecoder.urBtFrITOD(951930285 ^ 951931409)].ToString());
                        string savedNumber = successEntities[0][StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298947340)].ToString();
                        //提交并审核单据
                        //提交或审核失败时按投放失败处理
                        if (!JObject.Parse(client.Submit(formId, StringDecoder.urBtFrITOD(2141654226 << 4 ^ -93272732) + savedNumber + StringDecoder.urBtFrITOD(1164412270 ^ 1164414444)))[StringDecoder.urBtFrITOD(-976626665 ^ -976626695)][StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24628310)][StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298970174)].Value<bool>()
                            || !JObject.Parse(client.Audit(formId, StringDecoder.urBtFrITOD(-1944616155 ^ -1944614047) + savedNumber + StringDecoder.urBtFrITOD(unchecked(922480922 - -296287536) ^ 1218769302)))[StringDecoder.urBtFrITOD(-976626665 ^ -976626695)][StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24628310)][StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298970174)].Value<bool>())
                        {
                            // Submit runs first and Audit only if Submit succeeded, since || stops
                            // at the first true operand of its negated checks. Either failure adds
                            // billNo to TxtAbort, shows tab 2 and returns false, and no call here
                            // removes the saved bill.
                            MainForm.TxtAbort.Text = MainForm.TxtAbort.Text + billNo + StringDecoder.urBtFrITOD(245029868 ^ 245029346);
                            MainForm.MainTabControl.SelectedIndex = 2;
                            return false;
                        }
                        // The success line in txtlog records the saved id and number.
                        MainForm.txtlog.Text = MainForm.txtlog.Text + StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136615937) + savedId + StringDecoder.urBtFrITOD(1264330365 ^ 1264332109) + savedNumber + StringDecoder.urBtFrITOD(-976626665 ^ -976626151);
                        // When SessionState.IsPosted is true, the log is scrolled to its end and
                        // tab 1 is shown after each successful bill.
                        if (SessionState.IsPosted)
                        {
                            MainForm.txtlog.Focus();
                            MainForm.txtlog.Select(MainForm.txtlog.TextLength, 0);
                            MainForm.txtlog.ScrollToCaret();
                            MainForm.MainTabControl.SelectedIndex = 1;
                        }
                        return true;
                    }
                    // Save failure: billNo goes to TxtAbort and only the first message of the
                    // response's error array is written to Txterr before tab 2 is shown.
                    MainForm.TxtAbort.Text = MainForm.TxtAbort.Text + billNo + StringDecoder.urBtFrITOD(245029868 ^ 245029346);
                    JArray errors = JArray.Parse(saveResultObj[StringDecoder.urBtFrITOD(-(-1883824131) ^ 1883826157)][StringDecoder.urBtFrITOD(629256133 + -1749863140 ^ -1120607457)][StringDecoder.urBtFrITOD(~-1186437358 ^ 1186435817)].ToString());
                    string errorMessage = errors[0][StringDecoder.urBtFrITOD(-1223389719 ^ -1223391235)].ToString();
                    MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735737802) + errorMessage + StringDecoder.urBtFrITOD(308656770 ^ 308656268);
                    MainForm.Txterr.Focus();
                    MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
                    MainForm.Txterr.ScrollToCaret();
                    MainForm.MainTabControl.SelectedIndex = 2;
                    return false;
                }
                // Reached when login failed; nothing is written to the form on this path.
                return false;
            }
        }
        /// <summary>
        /// Looks up two numbers for one source line, identified by billId and entryId, and stores
        /// them in SessionState for PostBill: result column 0 goes to DiscountRate and column 1 to
        /// TaxRate. Exactly one result row is required; none or several reset both to 0. A failed
        /// login touches neither, so the previous values remain.
        /// </summary>
        private void LoadRates(long billId, long entryId)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            //调用登陆验证的接口
            string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            dynamic loginResultObj = JObject.Parse(loginResult);
            int successLogin = (int)loginResultObj.LoginResultType;
            //判断登陆是否成功
            if (successLogin == 1)
            {
                //构建请求数组
                string formId = StringDecoder.urBtFrITOD(1740485071 ^ 1740426201);
                string fieldKeys = StringDecoder.urBtFrITOD(463176879 ^ 463467247);
                // Both ids are long values written into the filter text as decimal digits between
                // fixed fragments.
                string filterString = StringDecoder.urBtFrITOD(420268606 << 5 ^ 563731004) + billId + StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511239574) + entryId;
                string orderString = "";
                // orderString is empty and topRowCount, startRow and limit are all 0 in both
                // queries this class sends.
                int topRowCount = 0;
                int startRow = 0;
                int limit = 0;
                var queryParam = new JObject();
                queryParam.Add(StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120626011), formId);
                queryParam.Add(StringDecoder.urBtFrITOD(1879443545 ^ 1879471629), fieldKeys);
                queryParam.Add(StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734193014), filterString);
                queryParam.Add(StringDecoder.urBtFrITOD(~-1508531829 ^ 1508516082), orderString);
                queryParam.Add(StringDecoder.urBtFrITOD(unchecked(-(718374578)) ^ -718403602), topRowCount);
                queryParam.Add(StringDecoder.urBtFrITOD(-217439239 ^ -217424573), startRow);
                queryParam.Add(StringDecoder.urBtFrITOD(936446317 << 2 ^ -549168262), limit);
                string theCondition = queryParam.ToString(Newtonsoft.Json.Formatting.None);
                //查询满足条件的单据
                var QueryResult = client.ExecuteBillQuery(theCondition);
                // QueryResult holds one list per returned row, with values in the order of
                // fieldKeys.
                int ResultCount = QueryResult.Count;
                if (ResultCount == 1)
                {
                    List<object> Result = QueryResult[0];
                    SessionState.DiscountRate = System.Convert.ToDouble(Result[0]);
                    SessionState.TaxRate = System.Convert.ToDouble(Result[1]);
                }
                else
                {
                    SessionState.TaxRate = 0;
                    SessionState.DiscountRate = 0;
                }
            }
        }
        /// <summary>
        /// Looks up the source data for one staging line by billNo and entryKey and stores nine
        /// values in the private fields: ids and sequence numbers as long, numbers and form id as
        /// strings. Exactly one result row fills them from columns 0 to 8. Any other count resets
        /// them to 0 or empty, which PostBill reads as no link through orderId == 0. A failed login
        /// changes nothing.
        /// </summary>
        private void LoadLinkInfo(string billNo, string entryKey)
        {
            //查询源单信息，然后把基本数据传递给参数保存起来

            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            //调用登陆验证的接口
            string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            dynamic loginResultObj = JObject.Parse(loginResult);
            int successLogin = (int)loginResultObj.LoginResultType;
            //判断登陆是否成功
            if (successLogin == 1)
            {
                //构建请求数组
                string formId = StringDecoder.urBtFrITOD(1295153676 ^ 1295187994);
                string fieldKeys = StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1669179524);
                // billNo and entryKey are placed into the filter text between fixed fragments.
                string filterString = StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -241828) + billNo + StringDecoder.urBtFrITOD(~1518635174 ^ -1518403387) + entryKey + StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005713602);
                string orderString = "";
                int topRowCount = 0;
                int startRow = 0;
                int limit = 0;
                var queryParam = new JObject();
                queryParam.Add(StringDecoder.urBtFrITOD(1269474787 ^ 1269488551), formId);
                queryParam.Add(StringDecoder.urBtFrITOD(unchecked(-(-222785620)) ^ 222760448), fieldKeys);
                queryParam.Add(StringDecoder.urBtFrITOD(unchecked(-(-788213537)) ^ 788222283), filterString);
                queryParam.Add(StringDecoder.urBtFrITOD(-553220053 ^ -553191763), orderString);
                queryParam.Add(StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19543812), topRowCount);
                queryParam.Add(StringDecoder.urBtFrITOD(936446317 << 2 ^ -549168370), startRow);
                queryParam.Add(StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259727548), limit);
                string theCondition = queryParam.ToString(Newtonsoft.Json.Formatting.None);
                //查询满足条件的单据
                var QueryResult = client.ExecuteBillQuery(theCondition);
                int ResultCount = QueryResult.Count;
                // Only a single match is used, because more than one row would leave it unclear
                // which source line to link.
                if (ResultCount == 1)
                {
                    List<object> Result = QueryResult[0];
                    linkBillId = System.Convert.ToInt64(Result[0]);
                    linkBillNo = System.Convert.ToString(Result[1]);
                    linkEntryId = System.Convert.ToInt64(Result[2]);
                    linkSeq = System.Convert.ToInt64(Result[3]);
                    orderId = System.Convert.ToInt64(Result[4]);
                    orderEntryId = System.Convert.ToInt64(Result[5]);
                    orderSeq = System.Convert.ToInt64(Result[6]);
                    linkFormId = System.Convert.ToString(Result[7]);
                    orderBillNo = System.Convert.ToString(Result[8]);
                }
                else
                {
                    // Zero or several matches clear every field, so nothing from an earlier line
                    // leaks into this one.
                    linkBillId = 0;
                    linkBillNo = "";
                    linkEntryId = 0;
                    linkSeq = 0;
                    orderId = 0;
                    orderEntryId = 0;
                    orderSeq = 0;
                    linkFormId = "";
                    orderBillNo = "";
                }
            }
        }
	}
}
