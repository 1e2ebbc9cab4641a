/*
 * Imports inventory bills from an Excel sheet into the ERP through its web API. ImportRecords
 * reads the sheet over OLE DB, checks the header row for the required columns and, when
 * SessionState.IsApproved is set, checks each bill type through ErpGateway. It then groups the
 * rows and calls SaveBill once per group. SaveBill builds one STK_InStock JSON model from the
 * group's unimported rows, then saves, submits and audits it through K3CloudApiClient. For 采购入库
 * rows, SaveBill first calls LoadMaterialInfo, which leaves its lookup results in this class's
 * fields and in SessionState for SaveBill to read right after.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using Kingdee.BOS.WebApi.Client;
using Microsoft.VisualBasic;
using Newtonsoft.Json.Linq;
using K3Cloud数据接口;
using App.Records;
using App.IntSettings;
using K3Cloud.Integration;

namespace BillImport2
{
    /// <summary>
    /// Holds one import run. Its progress, log and error text goes into controls on ParentForm, and
    /// the last material lookup is kept in the fields below.
    /// </summary>
    sealed class BillImporter
    {

        /// <summary>
        /// Must be set before ImportRecords runs. Every status, log and error message is written
        /// through it, and the first such access would throw if it were null.
        /// </summary>
        public MainForm ParentForm;
        /// <summary>
        /// Written only by LoadMaterialInfo and read by the 采购入库 branch of SaveBill. If
        /// LoadMaterialInfo's login fails, these fields keep the values from the previous lookup.
        /// </summary>
        private string lookupName;
        private string lookupSpec;
        /// <summary>
        /// Set to 0 by LoadMaterialInfo when the material query doesn't return exactly one row.
        /// </summary>
        private Int64 lookupProjectId;
        private Int64 lookupUnitId;

        /// <summary>
        /// Runs the whole import in three stages: a header check, an optional bill-type check, then
        /// one SaveBill call per group of rows. Each stage returns early if it found errors, so
        /// nothing is sent to the ERP until the earlier stages have passed. All work runs on the UI
        /// thread, which is why the explicit Refresh and DoEvents calls appear throughout.
        /// </summary>
        public void ImportRecords()
        {
            int nums = 0;
            double secs;
            DateTime dTemp;
            bool dloads;
            // One flag per expected header, 26 entries in all. Only indices 0 to 20 are ever set
            // or checked by a case, so indices 21 to 25 stay false without adding an error.
            bool[] ba1 = { false, false, false, false, false, false, false, false,
                false, false, false, false, false,false,false,false,false,false,
                false,false,false ,false,false,false,false,false };
            // Sessions with more than 10 rows may import only when ValidFlags[65] is set. At 10
            // rows or fewer this check is skipped.
            if (SessionState.RowCount > 10)
            {
                if (!SessionState.ValidFlags[65])
                {
                    MessageBox.Show("根据相关规定，本工具为限制功能，普通用户无权使用此功能。自定义语句方能使用。"
                        , "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
            }
            // The start time, used at the end to report the elapsed minutes.
            dTemp = DateTime.Now;
            ParentForm.Lb.Visible = true;
            // Both text boxes are cleared so that this run's messages are not mixed with an
            // earlier run's.
            ParentForm.Txterr.Text = "";
            ParentForm.txtlog.Text = "";
            ParentForm.Lb.Text = "正在检测Excel中是否存在报错信息，请稍后...";
            ParentForm.Txterr.Text = ParentForm.Txterr.Text + "正在检测Excel中是否存在报错信息，请稍后..." 
                + Environment.NewLine;
            ParentForm.Txterr.Text = ParentForm.Txterr.Text + "---------------------------" 
                + Environment.NewLine;
            // The text is repainted right away because the UI thread stays busy until the method
            // ends.
            ParentForm.Txterr.Refresh();
            ParentForm.txtlog.Text = ParentForm.txtlog.Text + "正在检测Excel是否之前已经导入成功过，请稍后部"
                + Environment.NewLine;
            ParentForm.txtlog.Text = ParentForm.txtlog.Text + "----------------------" 
                + Environment.NewLine;
            ParentForm.txtlog.Refresh();
            // Starts true. Any missing column, or any row whose bill type doesn't match, sets it
            // to false.
            dloads = true;
            ParentForm.Lb.Refresh();
            ParentForm.Refresh();
            // SessionState.ServerVersion is used as the OLE DB connection string, and
            // ClientVersion names the sheet. The "[Name$]" form is how the Excel OLE DB provider
            // addresses a worksheet.
            using (OleDbConnection columnConnection =
                new OleDbConnection(Convert.ToString(SessionState.ServerVersion)))
            {
                columnConnection.Open();
                // Only the column schema is needed here, so a single row is enough.
                string columnQuery = "select top 1 * from  [" + SessionState.ClientVersion + "$]";
                using (OleDbCommand columnCommand = new OleDbCommand(Convert.ToString(columnQuery), columnConnection))
                using (OleDbDataReader columnReader = columnCommand.ExecuteReader())
                {
                    DataTable dt = new DataTable();
                    Int16 iCnt;
                    iCnt = 0;
                    // Loading into a DataTable gives the sheet's header names as dt.Columns.
                    dt.Load(columnReader);
                    iCnt = 0;
                    for (int i = 0; i <= (dt.Columns.Count - 1); i++)
                    {
                        string columnName = dt.Columns[i].ColumnName;
                        // The string switch compares exactly, so each header must match character
                        // for character. For example, "直接调拨单  复核" has two spaces, and a header
                        // with one space would be reported as missing.
                        switch (columnName)
                        {
                            case "序号":
                                ba1[0] = true;
                                break;
                            case "赠品Y或N":
                                ba1[1] = true;
                                break;
                            case "物料编码":
                                ba1[2] = true;
                                break;
                            case "物料名称":
                                ba1[3] = true;
                                break;
                            case "名称":
                                ba1[4] = true;
                                break;
                            case "助记码":
                                ba1[5] = true;
                                break;
                            case "物料来源":
                                ba1[6] = true;
                                break;
                            case "ERP物料属性":
                                ba1[7] = true;
                                break;
                            case "物料属性":
                                ba1[8] = true;
                                break;
                            case "生产日期":
                                ba1[9] = true;
                                break;
                            case "物料整单类型":
                                ba1[10] = true;
                                break;
                            case "业务类型":
                                ba1[11] = true;
                                break;
                            case "上级编码":
                                ba1[12] = true;
                                break;
                            case "计量单位":
                                ba1[13] = true;
                                break;
                            case "计价单位":
                                ba1[14] = true;
                                break;
                            case "直接调拨单  复核":
                                ba1[15] = true;
                                break;
                            case "仓库":
                                ba1[16] = true;
                                break;
                            case "账本":
                                ba1[17] = true;
                                break;
                            case "账簿":
                                ba1[18] = true;
                                break;
                            case "账套编码":
                                ba1[19] = true;
                                break;
                            case "供应商（Y或N）":
                                ba1[20] = true;
                                break;
                        }
                    }
                    // Index 3 is set true whatever the sheet holds, so a missing 物料名称 column never
                    // produces an error.
                    ba1[3] = true;
                    // Every flag is checked, so all missing columns are listed in one pass rather
                    // than stopping at the first one.
                    for (int i = 0; i <= (ba1.Length - 1); i++)
                    {
                        if (!ba1[i])
                        {
                            switch (i)
                            {
                                case 0:
                                    ParentForm.Txterr.Text = ParentForm.Txterr.Text + 
                                    "【错误报错信息 0】：Excel中缺少“序号”列，请修改-" + Environment.NewLine;
                                    dloads = false;
                                    break;
                                case 1:
                                    ParentForm.Txterr.Text = ParentForm.Txterr.Text + 
                                    "【错误报错信息 1】：Excel中缺少“赠品Y或N”列，请修改-" + Environment.NewLine;
                                    dloads = false;
                                    break;
                                case 2:
                                    ParentForm.Txterr.Text = ParentForm.Txterr.Text + 
                                    "【错误报错信息 2】：Excel中缺少“物料编码”列，请修改-" + Environment.NewLine;
                                    dloads = false;
                                    break;
                                case 3:
                                    ParentForm.Txterr.Text = ParentForm.Txterr.Text + "【错误报错信息 3】：Excel中缺少“物料名称”列，请修改-"
                                        + Environment.NewLine;
                                    dloads = false;
                                    break;
                                case 4:
                                    ParentForm.Txterr.Text = ParentForm.Txterr.Text + "【错误报错信息 3】：Excel中缺少“名称”列，请修改-"
                                        + Environment.NewLine;
                                    dloads = false;
                                    break;
                                case 5:
                                    ParentForm.Txterr.Text = ParentForm.Txterr.Text + "【错误报错信息 4】：Excel中缺少“助记码”列，请修改-"
                                        + Environment.NewLine;
                                    dloads = false;
                                    break;
                                case 6:
                                    ParentForm.Txterr.Text = ParentForm.Txterr.Text + "【错误报错信息 5】：Excel中缺少“物料来源”列，请修改-"
                                        + Environment.NewLine;
                                    dloads = false;
                                    break;
                                case 7:
                                    ParentForm.Txterr.Text = ParentForm.Txterr.Text +
                                    "【错误报错信息 6】：Excel中缺少“ERP物料属性”列，请修改-" + Environment.NewLine;
                                    dloads = false;
                                    break;
                                case 8:
                                    ParentForm.Txterr.Text = ParentForm.Txterr.Text +
                                    "【错误报错信息 7】：Excel中缺少“物料属性”列，请修改-" + Environment.NewLine;
                                    dloads = false;
                                    break;
                                case 9:
                                    ParentForm.Txterr.Text = ParentForm.Txterr.Text +
                                    "【错误报错信息 8】：Excel中缺少“生产日期”列，请修改-" + Environment.NewLine;
                                    dloads = false;
                                    break;
                                case 10:
                                    ParentForm.Txterr.Text = ParentForm.Txterr.Text + 
                                    "【错误报错信息 9】：Excel中缺少“物料整单类型”列，请修改-" + Environment.NewLine;
                                    dloads = false;
                                    break;
                                case 11:
                                    ParentForm.Txterr.Text = ParentForm.Txterr.Text + 
                                    "【错误报错信息 10】：Excel中缺少“业务类型”列，请修改-" + Environment.NewLine;
                                    dloads = false;
                                    break;
                                case 12:
                                    ParentForm.Txterr.Text = ParentForm.Txterr.Text + 
                                    "【错误报错信息 11】：Excel中缺少“上级编码”列，请修改-" + Environment.NewLine;
                                    dloads = false;
                                    break;
                                case 13:
                                    ParentForm.Txterr.Text = ParentForm.Txterr.Text +
                                    "【错误报错信息 12】：Excel中缺少“计量单位”列，请修改-" + Environment.NewLine;
                                    dloads = false;
                                    break;
                                case 14:
                                    ParentForm.Txterr.Text = ParentForm.Txterr.Text +
                                    "【错误报错信息 13】：Excel中缺少“计价单位”列，请修改-" + Environment.NewLine;
                                    dloads = false;
                                    break;
                                case 15:
                                    ParentForm.Txterr.Text = ParentForm.Txterr.Text + 
                                    "【错误报错信息 14】：Excel中缺少“直接调拨单  复核”列，请修改-" + Environment.NewLine;
                                    dloads = false;
                                    break;
                                case 16:
                                    ParentForm.Txterr.Text = ParentForm.Txterr.Text + 
                                    "【错误报错信息 15】：Excel中缺少“仓库”列，请修改-" + Environment.NewLine;
                                    dloads = false;
                                    break;
                                case 17:
                                    ParentForm.Txterr.Text = ParentForm.Txterr.Text + 
                                    "【错误报错信息 16】：Excel中缺少“账本”列，请修改-" + Environment.NewLine;
                                    dloads = false;
                                    break;
                                case 18:
                                    ParentForm.Txterr.Text = ParentForm.Txterr.Text + 
                                    "【错误报错信息 17】：Excel中缺少“账簿”列，请修改-" + Environment.NewLine;
                                    dloads = false;
                                    break;
                                case 19:
                                    ParentForm.Txterr.Text = ParentForm.Txterr.Text + 
                                    "【错误报错信息 18】：Excel中缺少“账套编码”列，请修改-" + Environment.NewLine;
                                    dloads = false;
                                    break;
                                case 20:
                                    ParentForm.Txterr.Text = ParentForm.Txterr.Text + 
                                    "【错误报错信息 19】：Excel中缺少“供应商（Y或N）”列，请修改-" + Environment.NewLine;
                                    dloads = false;
                                    break;
                            }
                        }
                    }
                    // The DataTable held only the schema and is no longer needed once the flags
                    // are set.
                    dt.Dispose();
                    columnReader.Close();
                }
            }
            // With any missing column the run stops here, before any ERP call or query on the data
            // rows.
            if (!dloads)   //检查报错
            {
                MessageBox.Show("存在报错信息", "温馨提示");
                ParentForm.Lb.Text = "";
                ParentForm.Lb.Refresh();
                ParentForm.Refresh();
                return;
            }
            else
            {
                dloads = true;
                // When IsApproved is false, the bill-type check is skipped and the import starts
                // right away.
                if (SessionState.IsApproved)
                {
                    using (OleDbConnection checkConnection = new OleDbConnection(
                        Convert.ToString(SessionState.ServerVersion)))
                    {
                        checkConnection.Open();
                        // The WHERE clause excludes the six accepted bill types, so a returned row
                        // has some other 单据类型 value. Rows where 单据类型 is empty don't match "<>", so
                        // they are not returned. "top 1" limits each pass to at most one row.
                        string checkQuery = "select top 1 * from [" + SessionState.ClientVersion + "$] where  ";
                        checkQuery += " ([单据类型]<>'其他入库') ";
                        checkQuery += " and ([单据类型]<>'采购入库') ";
                        checkQuery += " and ([单据类型]<>'其他出库') ";
                        checkQuery += " and ([单据类型]<>'直接调拨单') ";
                        checkQuery += " and ([单据类型]<>'销售出库')";
                        checkQuery += " and ([单据类型]<>'预留 销售出库')";
                        ParentForm.Lb.Text = "正在检测是否输入正确的单据类型，请稍后";
                        ParentForm.Lb.Refresh();
                        using (OleDbCommand checkCommand = new OleDbCommand(Convert.ToString(checkQuery), checkConnection))
                        {
                            // The reader is closed before each new ExecuteReader on this command.
                            // A command can't run again while its reader is still open.
                            OleDbDataReader checkReader = checkCommand.ExecuteReader();
                            while (checkReader.Read())
                            {
                                // Keeps the window responsive while each ErpGateway call is
                                // pending.
                                Application.DoEvents();
                                // Only the returned bool is used. The first argument is the
                                // literal for this pass, followed by the row's 单据类型 and 源单单号 and a
                                // fourth value that differs from pass to pass.
                                bool matched = ErpGateway.TryLoadBill2(
                                    "其他入库",
                                    Convert.ToString(checkReader["单据类型"]), Convert.ToString(checkReader["源单单号"]),
                                    IntSettings2.MaxRetryCount
                                    );
                                if (!matched)
                                {
                                    // Each error line is a quoted pair, the row's 序号 and then the
                                    // message. For example, 序号 7 gives
                                    // "7","单据类型为“其他入库”的行内容和EXCEL中其他类型的内容不匹配".
                                    ParentForm.Txterr.Text = ParentForm.Txterr.Text + 
                                        "\"" + Convert.ToString(checkReader["序号"]) +
                                         "\",\"单据类型为“其他入库”的行内容" + "和EXCEL中其他类型的内容不匹配\"" + Environment.NewLine;
                                    ParentForm.Txterr.Refresh();
                                    // Index 2 of MainTabControl is the tab that holds Txterr.
                                    // Switching to it and scrolling to the end shows the newest
                                    // error.
                                    ParentForm.MainTabControl.SelectedIndex = 2;
                                    ParentForm.Txterr.Focus();
                                    ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                                    ParentForm.Txterr.ScrollToCaret();
                                    dloads = false;
                                }
                            }
                            checkReader.Close();
                            // This query excludes the same six types as the first one, only in a
                            // different order, so it selects the same row.
                            checkQuery = "select top 1 * from [" + SessionState.ClientVersion + "$] where ";
                            checkQuery += " ([单据类型]<>'采购入库') ";
                            checkQuery += " and ([单据类型]<>'其他入库') ";
                            checkQuery += " and ([单据类型]<>'其他出库') ";
                            checkQuery += " and ([单据类型]<>'直接调拨单') ";
                            checkQuery += " and ([单据类型]<>'销售出库')";
                            checkQuery += " and ([单据类型]<>'预留 销售出库')";
                            checkCommand.CommandText = checkQuery;
                            // The same command and connection are reused, with only CommandText
                            // changed.
                            checkReader = checkCommand.ExecuteReader();
                            ParentForm.Lb.Text = "正在检测是否输入正确的单据类型，请稍后";
                            ParentForm.Lb.Refresh();
                            while (checkReader.Read())
                            {
                                Application.DoEvents();
                                bool matched = ErpGateway.TryLoadBill2(
                                    "采购入库",
                                    Convert.ToString(checkReader["单据类型"]), Convert.ToString(checkReader["源单单号"]),
                                    IntSettings2.TimeoutSeconds
                                    );
                                if (!matched)
                                {
                                    ParentForm.Txterr.Text = ParentForm.Txterr.Text + 
                                        "\"" + Convert.ToString(checkReader["序号"]) + "\"," +
                                        "\"" + "单据类型为“采购入库”的行内容" + "和EXCEL中其他类型的内容不匹配" + "\"" + Environment.NewLine;
                                    ParentForm.Txterr.Refresh();
                                    ParentForm.MainTabControl.SelectedIndex = 2;
                                    ParentForm.Txterr.Focus();
                                    ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                                    ParentForm.Txterr.ScrollToCaret();
                                    dloads = false;
                                }
                            }
                            checkReader.Close();
                            checkQuery = "select top 1 * from [" + SessionState.ClientVersion + "$] where ";
                            checkQuery += " ([单据类型]<>'其他出库') ";
                            checkQuery += " and ([单据类型]<>'其他入库') ";
                            checkQuery += " and ([单据类型]<>'直接调拨单') ";
                            checkQuery += " and ([单据类型]<>'采购入库') ";
                            checkQuery += " and ([单据类型]<>'销售出库')";
                            checkQuery += " and ([单据类型]<>'预留 销售出库')";
                            checkCommand.CommandText = checkQuery;
                            checkReader = checkCommand.ExecuteReader();
                            ParentForm.Lb.Text = "正在检测是否输入正确的单据类型，请稍后";
                            ParentForm.Lb.Refresh();
                            while (checkReader.Read())
                            {
                                Application.DoEvents();
                                // This pass and the three after it pass the literal 1 as the
                                // fourth argument.
                                bool matched = ErpGateway.TryLoadBill2(
                                    "其他出库",
                                    Convert.ToString(checkReader["单据类型"]), Convert.ToString(checkReader["源单单号"]),
                                    1
                                    );
                                if (!matched)
                                {
                                    ParentForm.Txterr.Text = ParentForm.Txterr.Text + "\"" + 
                                        Convert.ToString(checkReader["序号"]) + "\"," +
                                        "\"单据类型为“其他出库”的行内容" + "和EXCEL中其他类型的内容不匹配\"" + Environment.NewLine;
                                    ParentForm.Txterr.Refresh();
                                    ParentForm.MainTabControl.SelectedIndex = 2;
                                    ParentForm.Txterr.Focus();
                                    ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                                    ParentForm.Txterr.ScrollToCaret();
                                    dloads = false;
                                }
                            }
                            checkReader.Close();
                            checkQuery = "select top 1 * from [" + SessionState.ClientVersion + "$] where ";
                            checkQuery += " ([单据类型]<>'直接调拨单') ";
                            checkQuery += " and ([单据类型]<>'其他入库') ";
                            checkQuery += " and ([单据类型]<>'其他出库') ";
                            checkQuery += " and ([单据类型]<>'采购入库') ";
                            checkQuery += " and ([单据类型]<>'销售出库')";
                            checkQuery += " and ([单据类型]<>'预留 销售出库')";
                            checkCommand.CommandText = checkQuery;
                            checkReader = checkCommand.ExecuteReader();
                            ParentForm.Lb.Text = "正在检测是否输入正确的单据类型，请稍后";
                            ParentForm.Lb.Refresh();
                            while (checkReader.Read())
                            {
                                Application.DoEvents();
                                bool matched = ErpGateway.TryLoadBill2(
                                    "直接调拨单",
                                    Convert.ToString(checkReader["单据类型"]), Convert.ToString(checkReader["源单单号"]),
                                    1
                                    );
                                if (!matched)
                                {
                                    ParentForm.Txterr.Text = ParentForm.Txterr.Text + 
                                        "\"" + Convert.ToString(checkReader["序号"]) + "\"," +
                                        "\"单据类型为“直接调拨单”的行内容" + "和EXCEL中其他类型的内容不匹配\"" + Environment.NewLine;
                                    ParentForm.Txterr.Refresh();
                                    ParentForm.MainTabControl.SelectedIndex = 2;
                                    ParentForm.Txterr.Focus();
                                    ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                                    ParentForm.Txterr.ScrollToCaret();
                                    dloads = false;
                                }
                            }
                            checkReader.Close();
                            checkQuery = "select top 1 * from [" + SessionState.ClientVersion + "$] where ";
                            checkQuery += " ([单据类型]<>'采购入库') ";
                            checkQuery += " and ([单据类型]<>'其他入库') ";
                            checkQuery += " and ([单据类型]<>'其他出库') ";
                            checkQuery += " and ([单据类型]<>'直接调拨单') ";
                            checkQuery += " and ([单据类型]<>'销售出库')";
                            checkQuery += " and ([单据类型]<>'预留 销售出库')";
                            checkCommand.CommandText = checkQuery;
                            checkReader = checkCommand.ExecuteReader();
                            ParentForm.Lb.Text = "正在检测是否输入正确的单据类型，请稍后";
                            ParentForm.Lb.Refresh();
                            while (checkReader.Read())
                            {
                                Application.DoEvents();
                                bool matched = ErpGateway.TryLoadBill2(
                                     "销售出库",
                                     Convert.ToString(checkReader["单据类型"]), Convert.ToString(checkReader["源单单号"]),
                                     1
                                     );
                                if (!matched)
                                {
                                    ParentForm.Txterr.Text = ParentForm.Txterr.Text + 
                                        "\"" + Convert.ToString(checkReader["序号"]) + "\"," +
                                        "\"单据类型为“销售出库”的行内容" + "和EXCEL中其他类型的内容不匹配\"" + Environment.NewLine;
                                    ParentForm.Txterr.Refresh();
                                    ParentForm.MainTabControl.SelectedIndex = 2;
                                    ParentForm.Txterr.Focus();
                                    ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                                    ParentForm.Txterr.ScrollToCaret();
                                    dloads = false;
                                }
                            }
                            checkReader.Close();
                            checkQuery = "select top 1 * from [" + SessionState.ClientVersion + "$] where ";
                            checkQuery += " ([单据类型]<>'采购入库') ";
                            checkQuery += " and ([单据类型]<>'其他入库') ";
                            checkQuery += " and ([单据类型]<>'其他出库') ";
                            checkQuery += " and ([单据类型]<>'直接调拨单') ";
                            checkQuery += " and ([单据类型]<>'销售出库')";
                            checkQuery += " and ([单据类型]<>'预留 销售出库')";
                            checkCommand.CommandText = checkQuery;
                            checkReader = checkCommand.ExecuteReader();
                            ParentForm.Lb.Text = "正在检测是否输入正确的单据类型，请稍后";
                            ParentForm.Lb.Refresh();
                            while (checkReader.Read())
                            {
                                Application.DoEvents();
                                bool matched = ErpGateway.TryLoadBill2(
                                     "预留 销售出库",
                                     Convert.ToString(checkReader["单据类型"]), Convert.ToString(checkReader["源单单号"]),
                                     1
                                     );
                                if (!matched)
                                {
                                    // Unlike the other passes, this one doesn't wrap the 序号 in
                                    // quotes, so the line starts with the bare value.
                                    ParentForm.Txterr.Text = ParentForm.Txterr.Text + 
                                        Convert.ToString(checkReader["序号"]) + "," +
                                        "\"单据类型为“预留 销售出库”的行内容" + "和EXCEL中其他类型的内容不匹配\"" + Environment.NewLine;
                                    ParentForm.Txterr.Refresh();
                                    ParentForm.MainTabControl.SelectedIndex = 2;
                                    ParentForm.Txterr.Focus();
                                    ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                                    ParentForm.Txterr.ScrollToCaret();
                                    dloads = false;
                                }
                            }
                            checkReader.Close();
                            ParentForm.Refresh();
                            // The check comes after all six passes, so every mismatch found is
                            // listed before the run stops.
                            if (!dloads)
                            {
                                ParentForm.Lb.Text = "";
                                ParentForm.Txterr.Text = ParentForm.Txterr.Text + "---------------------------" +
                                    Environment.NewLine;
                                ParentForm.Txterr.Refresh();
                                MessageBox.Show("存在报错信息，请查看确认", "温馨提示");
                                ParentForm.MainTabControl.SelectedIndex = 2;
                                return;
                            }
                            // 开始执行导入操作
                            checkCommand.Dispose();
                        }
                    }
                }
                // SaveBill appends the bill type of each failed save to this text.
                ParentForm.TxtAbort.Text = "以下为导入失败的情况：" + Environment.NewLine;
                // Index 1 is the tab that SaveBill also selects when it scrolls txtlog, so the
                // import log is shown while the bills are saved.
                ParentForm.MainTabControl.SelectedIndex = 1;
                // This connection opens only after the header check passed and, when IsApproved is
                // set, the bill-type check passed too.
                using (OleDbConnection importConnection =
                    new OleDbConnection(SessionState.ServerVersion))
                {
                    importConnection.Open();
                    // Every combination of 序号, 单号, 单据类型, 物料编码 and 赠品Y或N that occurs on at
                    // least one row is picked up and passed to SaveBill.
                    string groupQuery = "select 序号,单号,单据类型,物料编码,赠品Y或N from [" + 
                        SessionState.ClientVersion;
                    groupQuery += "$] ";
                    groupQuery += " group by 序号,单号,单据类型,物料编码,赠品Y或N";
                    groupQuery += " having count(*)>=1  ";
                    using (OleDbCommand importCommand = new OleDbCommand(groupQuery, importConnection))
                    {
                        // The groups are first loaded into a DataTable only to count them, so that
                        // the progress bar's Maximum is known. The query is then run a second time
                        // to walk the groups one by one.
                        OleDbDataReader importReader = importCommand.ExecuteReader();
                        DataTable dt = new DataTable();
                        dt.Load(importReader);
                        nums = dt.Rows.Count;
                        dt.Dispose();
                        importReader = importCommand.ExecuteReader();
                        // With no groups the progress bar stays hidden, and the loop below doesn't
                        // run.
                        if (nums > 0)
                        {
                            ParentForm.ProgressIndicator.Maximum = nums;
                            ParentForm.ProgressIndicator.Visible = true;
                            ParentForm.Lb.Visible = true;
                        }
                        SessionState.IsDirty = false;
                        // The counter starts at 1, so the progress value runs from 1 to nums and
                        // never goes past the Maximum set above.
                        int i = 1;
                        while (importReader.Read())
                        {
                            ParentForm.Lb.Text = "正在检测第" + Convert.ToString(i) + " /" + Convert.ToString(nums) + "行...";
                            ParentForm.Lb.Refresh();
                            ParentForm.ProgressIndicator.Value = i;
                            ParentForm.ProgressIndicator.Refresh();
                            // The arguments go in SaveBill's order, 序号, 单号, 单据类型, 赠品Y或N, 物料编码,
                            // which is not the order of the SELECT. Any exception from SaveBill is
                            // not caught here, so it ends the whole run.
                            if (!SaveBill(Convert.ToString(importReader["序号"]),
                                Convert.ToString(importReader["单号"]),
                                Convert.ToString(importReader["单据类型"]),
                                Convert.ToString(importReader["赠品Y或N"]),
                                Convert.ToString(importReader["物料编码"])
                                )
                                )
                            {
                                Application.DoEvents();
                                // A group that returns false only adds its 序号 to Txterr, for
                                // example "序号为-7-". The loop then goes on to the next group.
                                ParentForm.Txterr.Text = ParentForm.Txterr.Text + "序号为-" + 
                                    Convert.ToString(importReader["序号"]) + "-" + Environment.NewLine;
                                ParentForm.Txterr.Refresh();
                            }
                            ParentForm.Refresh();
                            i++;
                        }
                        // DateDiff counts whole seconds and the label shows minutes to one decimal
                        // place. For example, 150 seconds becomes 150 / 60 = 2.5 and is shown as
                        // "2.5".
                        secs = DateAndTime.DateDiff(DateInterval.Second, dTemp, DateTime.Now);
                        ParentForm.StatusLabel.Text = "导入界面耗时：" + 
                            Strings.Format(secs / 60.0, "0.0") + "分钟";
                        ParentForm.ProgressIndicator.Visible = false;
                        ParentForm.Lb.Text = "";
                        importReader.Close();
                    }
                }
                ParentForm.Lb.Refresh();
            }
        }

        /// <summary>
        /// Builds one STK_InStock bill from the sheet rows matching the group key, then saves,
        /// submits and audits it. It returns true only when all three succeed. It returns false if
        /// the login fails or the save, submit or audit is rejected.
        /// </summary>
        private bool SaveBill(string serialNo, string billNo, string billType, string giftFlag, string materialCode)
        {
            // Holds the 计量单位 of the current detail row, so the same value can be reused for
            // FPriceUnitID.
            string unitNumber = "";
            // Each call adds a time stamp and its bill type to txtlog before any query runs.
            ParentForm.txtlog.Text = ParentForm.txtlog.Text + Convert.ToString(DateTime.Now) +
                Environment.NewLine + "正在导入：" + billType + Environment.NewLine;
            using (OleDbConnection connection = new OleDbConnection(SessionState.ServerVersion))
            {
                connection.Open();
                string query = "Select * ";
                query = query + "from [" + SessionState.ClientVersion + "$] where";
                // OLE DB matches "?" parameters by position, not by name. The five AddWithValue
                // calls must stay in the same order as 单号, 序号, 单据类型, 赠品Y或N and 物料编码 here.
                query = query + " 单号=? and 序号=? and 单据类型=? and 赠品Y或N=? and 物料编码=?";
                // Rows whose 导入状态 cell holds any value are skipped. If every row in the group has
                // one, the reader is empty and the bill is sent with empty entry arrays.
                query = query + " and isnull(导入状态)";
                OleDbCommand command = new OleDbCommand(query, connection);
                command.Parameters.AddWithValue("?", Convert.ToString(billNo));
                command.Parameters.AddWithValue("?", Convert.ToString(serialNo));
                command.Parameters.AddWithValue("?", Convert.ToString(billType));
                command.Parameters.AddWithValue("?", Convert.ToString(giftFlag));
                command.Parameters.AddWithValue("?", Convert.ToString(materialCode));
                OleDbDataReader reader = command.ExecuteReader();
                // A new client is created and logged in for every group. A failed login leaves
                // this method through the final return false, without adding any message.
                K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
                string loginResult = client.ValidateLogin(SessionState.DatabaseAlias,
                    SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
                // Only LoginResultType 1 continues. Any other value goes straight to the return
                // false at the end.
                int loginResultType = JObject.Parse(loginResult)["LoginResultType"].Value<int>();
                if (loginResultType == 1)
                {
                    string formId = "STK_InStock";
                    JArray needUpdateFields = new JArray();
                    JArray needReturnFields = new JArray();
                    JObject returnField = new JObject();
                    returnField.Add("FieldName", "FBillNo");
                    needReturnFields.Add(returnField);
                    // These flags are sent as the JSON strings "true" and "false", not as JSON
                    // booleans.
                    string isDeleteEntry = "true";
                    string subSystemId = "";
                    string isVerifyBaseDataField = "false";
                    string isEntryBatchFill = "true";
                    string validateFlag = "true";
                    string numberSearch = "true";
                    string isAutoAdjustField = "true";
                    string interationFlags = "";
                    string ignoreInterationFlag = "";
                    JObject payload = new JObject();
                    payload.Add("NeedUpDateFields", needUpdateFields);
                    payload.Add("NeedReturnFields", needReturnFields);
                    payload.Add("IsDeleteEntry", isDeleteEntry);
                    payload.Add("SubSystemId", subSystemId);
                    payload.Add("IsVerifyBaseDataField", isVerifyBaseDataField);
                    payload.Add("IsEntryBatchFill", isEntryBatchFill);
                    payload.Add("ValidateFlag", validateFlag);
                    payload.Add("NumberSearch", numberSearch);
                    payload.Add("IsAutoAdjustField", isAutoAdjustField);
                    payload.Add("InterationFlags", interationFlags);
                    payload.Add("IgnoreInterationFlag", ignoreInterationFlag);

                    JObject model = new JObject();
                    // FID is always sent as 0.
                    int billId = 0;
                    model.Add("FID", billId);
                    // FBusinessType is set to the sheet's 单据类型 only when SessionState.Priority is
                    // 0. With any other value the field is left out.
                    if (SessionState.Priority == 0)
                    {
                        model.Add("FBusinessType", billType);
                    }
                    string billNumber = billNo;
                    model.Add("FBillNo", billNumber);
                    model.Add("FOwnerTypeIdHead", "BD_OwnerOrg");
                    JObject stockOrg = new JObject();
                    // The 赠品Y或N value goes in as the FNumber of FStockOrgId, and the same object
                    // is also used for FOwnerIdHead.
                    string fieldValue = giftFlag;
                    stockOrg.Add("FNumber", fieldValue);
                    model.Add("FStockOrgId", stockOrg);
                    model.Add("FOwnerTypeId", "BD_OwnerOrg");
                    model.Add("FOwnerIdHead", stockOrg);
                    model.Add("FIsConsign", "false");
                    JObject billTypeObj = new JObject();
                    // The 序号 value becomes the FNumber used for FBillTypeID, FSaleOrgId and
                    // FBillType.
                    fieldValue = serialNo;
                    billTypeObj.Add("FNumber", fieldValue);
                    model.Add("FBillTypeID", billTypeObj);
                    model.Add("FSaleOrgId", billTypeObj);
                    JObject FBillHeadPriority0 = new JObject();
                    // The integer that ErpGateway returns for the material code fills both
                    // FBillHeadPriority0 and FStockStatusId.
                    int iHP = ErpGateway.QueryFirstInt(materialCode);
                    FBillHeadPriority0.Add("FNumber", iHP);
                    model.Add("FBillHeadPriority0", FBillHeadPriority0);
                    model.Add("FStockStatusId", FBillHeadPriority0);
                    model.Add("FBizType", "NORMAL");
                    model.Add("FStockDirect", "GENERAL");
                    model.Add("FKeeperTypeIdHead", "BD_KeeperOrg");
                    model.Add("FBillType", billTypeObj);
                    model.Add("FCheckBoxField", "true");
                    model.Add("FIsReturn", "false");
                    model.Add("FIsSelStk", "false");
                    JArray details = new JArray();
                    JArray entries = new JArray();
                    // rowIndex is an Int16 that is only used to spot the first row. It wraps to a
                    // negative number after 32767 rows.
                    Int16 rowIndex = 0;
                    double totalQty = 0;
                    while (reader.Read())
                    {
                        rowIndex++;
                        JObject entry = new JObject();
                        // Header fields are added from the first row only. JObject.Add throws when
                        // a property name already exists, so adding them again on later rows would
                        // fail.
                        if (rowIndex == 1)
                        {
                            JObject Fheader = new JObject();
                            fieldValue = Convert.ToString(reader["上级编码"]);
                            Fheader.Add("FNumber", fieldValue);    //单据编号
                            model.Add("FBillHead", Fheader);

                            fieldValue = Convert.ToString(reader["源单位"]);
                            JObject srcUnit = new JObject();
                            srcUnit.Add("FNumber", fieldValue);    //源单位
                            model.Add("FSrcBizUnitId", srcUnit);
                            model.Add("FSupplierId", srcUnit);

                            fieldValue = ErpGateway.FindBillNumber(serialNo);
                            JObject Ftqtype = new JObject();
                            Ftqtype.Add("FNumber", fieldValue);
                            model.Add("FMaterialId0", Ftqtype);
                            model.Add("FMFGBillType", Ftqtype);

                            JObject FStockStatusId = new JObject();
                            FStockStatusId.Add("FNumber", "ok");
                            model.Add("FSrcStockStatusID", FStockStatusId);
                            model.Add("FQualifyStatusId", FStockStatusId);

                            double qty = Convert.ToDouble(reader["经验收实收数量"]);
                            model.Add("FSrcBizQty", qty);
                            model.Add("FActualQty", qty);

                            fieldValue = Convert.ToString(reader["仓库"]);
                            JObject FStockId = new JObject();
                            FStockId.Add("FNumber", fieldValue);    //仓库
                            model.Add("FStockId", FStockId);

                            fieldValue = Convert.ToString(reader["客户"]);
                            JObject FCustomerId = new JObject();
                            FCustomerId.Add("FNumber", fieldValue);
                            model.Add("FCustomerId", FCustomerId);
                            model.Add("FRemark", Convert.ToString(reader["源单单号"]));

                            // Columns named with a 字符 or 日期 prefix pass straight into the model
                            // under the rest of the name. For example, "字符F_ABC" adds "F_ABC" as a
                            // string, and "日期F_DT" adds "F_DT" as {"FString": value}. A column
                            // name shorter than two characters makes Substring throw, and so does
                            // a stripped name that duplicates a key already in the model.
                            for (int ij = 0; ij < reader.FieldCount; ij++)
                            {
                                string fieldName = reader.GetName(ij);
                                if (fieldName.Substring(0, 2) == "字符")
                                {
                                    model.Add(fieldName.Substring(2, fieldName.Length - 2),
                                        Convert.ToString(reader[fieldName]));
                                }
                                if (fieldName.Substring(0, 2) == "日期")
                                {
                                    JObject dateObj = new JObject();
                                    string dateKey = "FString";
                                    string dateValue = Convert.ToString(reader[fieldName]);
                                    dateObj[dateKey] = dateValue;
                                    model.Add(fieldName.Substring(2, fieldName.Length - 2), dateObj);
                                }
                            }
                        }
                        // Only 采购入库 rows fill their entry. 其他入库 rows and rows of any other type
                        // still add an empty object to FEntity below.
                        if (Convert.ToString(reader["单据类型"]) == "其他入库")
                        {
                        }
                        else if (Convert.ToString(reader["单据类型"]) == "采购入库")
                        {
                            // This call must come before the reads below, because it sets the
                            // lookup fields and the SessionState values they use. A non-numeric
                            // 物料编码 makes Convert.ToInt64 throw.
                            LoadMaterialInfo(reader["发票号"].ToString(), 
                                Convert.ToInt64(reader["物料编码"]));
                            // StartTicks and EndTicks hold the first two values of the BD_MATERIAL
                            // row that LoadMaterialInfo found, or 0 when it didn't find exactly
                            // one row.
                            entry.Add("FMaterialId", SessionState.StartTicks);
                            entry.Add("FMasterId", SessionState.EndTicks);
                            entry.Add("FDocumentStatus", "C");
                            entry.Add("FSeq", Convert.ToInt64(reader["序号"]));
                            entry.Add("Fpono", reader["源单单号"].ToString());
                            entry.Add("F_PAEZ_BaseProperty5", Convert.ToDouble(reader["库存单位导入含税单价"]));
                            entry.Add("F_PAEZ_BaseProperty0", Convert.ToDouble(reader["库存单位导入含税单价"]));
                            entry.Add("F_PAEZ_Base", Convert.ToDouble(reader["库存单位导入含税单价"]));
                            entry.Add("F_PAEZ_BaseProperty4", Convert.ToDouble(reader["库存单位导入含税单价"]));
                            entry.Add("FTaxPrice1", Convert.ToDouble(reader["库存单位导入含税单价"]));
                            fieldValue = Convert.ToString(reader["供应商"]);
                            JObject supplier = new JObject();
                            supplier.Add("FNumber", fieldValue);
                            entry.Add("FSupplierId", supplier);    //供应商
                            entry.Add("F_PAEZ_Assistant1", lookupName);
                            entry.Add("F_PAEZ_Assistant2", lookupUnitId);
                            entry.Add("F_PAEZ_Project", lookupProjectId);    //项目编码
                            entry.Add("F_PAEZ_AssistantProperti", lookupSpec);
                            // FCostAdjustOption always holds exactly one object, built from the
                            // same lookup values and unit price as the entry.
                            JArray costOptions = new JArray();
                            JObject costOption = new JObject();
                            costOption.Add("FApportionType", "1");
                            costOption.Add("FVolumeGetMode", "0");
                            costOption.Add("FMaterialId", SessionState.StartTicks);
                            costOption.Add("FMasterId", SessionState.EndTicks);
                            costOption.Add("FAllAmountExceptLossRate", SessionState.FreightCharge);
                            costOption.Add("FPrice", Convert.ToDouble(reader["库存单位导入含税单价"]));
                            costOptions.Add(costOption);
                            entry.Add("FCostAdjustOption", costOptions);
                        }
                        entries.Add(entry);
                    }
                    // The reader is closed before the command runs again, because a command can't
                    // execute while its reader is still open.
                    reader.Close();
                    // The second query uses the same filter as the first, so the detail lines
                    // cover only this group's unimported rows.
                    query = "Select * ";
                    query = query + "from [" + SessionState.ClientVersion + "$] where";
                    query = query + " 单号=? and 序号=? and 单据类型=? and 赠品Y或N=? and 物料编码=?";
                    query += " and isnull(导入状态)";
                    command.CommandText = query;
                    // The parameters are cleared and added again in the order of the new WHERE
                    // clause, 单号, 序号, 单据类型, 赠品Y或N then 物料编码.
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("?", Convert.ToString(billNo));
                    command.Parameters.AddWithValue("?", Convert.ToString(serialNo));
                    command.Parameters.AddWithValue("?", Convert.ToString(billType));
                    command.Parameters.AddWithValue("?", Convert.ToString(giftFlag));
                    command.Parameters.AddWithValue("?", Convert.ToString(materialCode));
                    // Each row read here becomes one FInStockEntry line. The earlier loop turned
                    // the same rows into the FEntity items.
                    reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        JObject detail = new JObject();
                        fieldValue = Convert.ToString(reader["物料编码"]);
                        JObject material = new JObject();
                        material.Add("FNumber", fieldValue);    //物料编码
                        detail.Add("FMaterialId", material);
                        unitNumber = Convert.ToString(reader["计量单位"]);
                        JObject Funit = new JObject();
                        Funit.Add("FNumber", unitNumber); //单位
                        detail.Add("FUnitID", Funit);
                        fieldValue = Convert.ToString(reader["仓库"]);
                        JObject stock = new JObject();
                        stock.Add("FNumber", fieldValue);    //仓库
                        detail.Add("FStockId", stock);
                        detail.Add("FPrice", Convert.ToDouble(reader["基本单位含税单价"]));
                        // FAmount uses 基本单位含税单价, while FAllAmount, F_InStockAmount and
                        // F_PAEZ_Base1 use 库存单位导入含税单价. Each is rounded to two places. For example,
                        // a price of 1.333 times a quantity of 3 is 3.999, which is sent as 4.00.
                        detail.Add("FAmount", Math.Round(Convert.ToDouble(reader["基本单位含税单价"]) *
                            Convert.ToDouble(reader["经验收实收数量"]), 2));
                        detail.Add("FSrcBillNo", billNumber);
                        detail.Add("FKeeperTypeId", "BD_KeeperOrg");
                        detail.Add("FProduceDate", Convert.ToString(reader["生产日期"]));
                        detail.Add("FTaxPrice", Convert.ToDouble(reader["库存单位导入含税单价"]));
                        detail.Add("FAllAmount", Math.Round(Convert.ToDouble(reader["库存单位导入含税单价"]) *
                            Convert.ToDouble(reader["经验收实收数量"]), 2));
                        detail.Add("F_InStockPrice", Convert.ToDouble(reader["库存单位导入含税单价"]));
                        detail.Add("F_InStockAmount", Math.Round(Convert.ToDouble(reader["库存单位导入含税单价"]) *
                            Convert.ToDouble(reader["经验收实收数量"]), 2));
                        detail.Add("F_PAEZ_BaseProperty4", Convert.ToDouble(reader["库存单位导入含税单价"]));
                        detail.Add("F_PAEZ_Base1", Math.Round(Convert.ToDouble(reader["库存单位导入含税单价"]) *
                            Convert.ToDouble(reader["经验收实收数量"]), 2));
                        // The price unit is always the same 计量单位 that was set as FUnitID for this
                        // row.
                        fieldValue = unitNumber;
                        JObject priceUnit = new JObject();
                        priceUnit.Add("FNumber", fieldValue);
                        detail.Add("FPriceUnitID", priceUnit);
                        details.Add(detail);
                    }
                    // FInStockEntry gets the detail lines from the second loop, and FEntity gets
                    // the entries from the first.
                    model.Add("FInStockEntry", details);
                    model.Add("FEntity", entries);
                    payload.Add("Model", model);
                    string strPara = payload.ToString(Newtonsoft.Json.Formatting.None);
                    // The C# literal "\\r\\n" is the escape JSON writes for a CR LF inside a
                    // string, so cell text loses those line breaks. A lone \n is left as it is.
                    strPara = strPara.Replace("\\r\\n", "");
                    string strResult = client.Save(formId, strPara);
                    JObject jsonResult = JObject.Parse(strResult);
                    // Success is read from Result.ResponseStatus.IsSuccess. If that path is
                    // missing from the reply, the code throws rather than returning false.
                    bool isSuccess = (jsonResult["Result"]["ResponseStatus"]["IsSuccess"]).Value<bool>();
                    if (isSuccess)
                    {
                        int savedId = (jsonResult["Result"]["Id"]).Value<int>();
                        // The first NumberSearch element's FAssociateBillNo is the number used for
                        // submit and audit. An empty array makes Number[0] throw.
                        JArray Number = JArray.Parse(jsonResult["Result"]["NumberSearch"].ToString());
                        string savedBillNo = Number[0]["FAssociateBillNo"].ToString();
                        // A bill that saves but fails to submit or audit returns false.
                        JObject submitResult = JObject.Parse(client.Submit(formId, "{\"CreateOrgId\":0,\"Numbers\":[\"" + 
                            savedBillNo + "\"],\"Ids\":\"\"}"));
                        if (!(submitResult["Result"]["ResponseStatus"]["IsSuccess"]).Value<bool>())
                        {
                            return false;
                        }
                        JObject auditResult = JObject.Parse(client.Audit(formId, "{\"CreateOrgId\":0,\"Numbers\":[\"" + 
                            savedBillNo + "\"],\"Ids\":\"\"}"));
                        if (!(auditResult["Result"]["ResponseStatus"]["IsSuccess"]).Value<bool>())
                        {
                            return false;
                        }
                        // Only a bill that was saved, submitted and audited is logged, with both
                        // its returned Id and its number.
                        ParentForm.txtlog.Text = ParentForm.txtlog.Text + 
                            "入库单号为：" + savedId + "  ；单据编号为：" + savedBillNo + Environment.NewLine;
                        // When IsPosted is set, txtlog scrolls to its last line and its tab is
                        // brought to the front.
                        if (SessionState.IsPosted)
                        {
                            ParentForm.txtlog.Focus();
                            ParentForm.txtlog.Select(ParentForm.txtlog.TextLength, 0);
                            ParentForm.txtlog.ScrollToCaret();
                            ParentForm.MainTabControl.SelectedIndex = 1;
                        }
                        return true;
                    }
                    // Only the first error in ResponseStatus.Errors is shown. The message is
                    // appended to Txterr without a line break, so errors from several groups run
                    // together on one line.
                    ParentForm.TxtAbort.Text = ParentForm.TxtAbort.Text + billType + "行    -";
                    JArray objAry = JArray.Parse(jsonResult["Result"]["ResponseStatus"]["Errors"].ToString());
                    string errorMessage = objAry[0]["Message"].ToString();
                    ParentForm.Txterr.Text = ParentForm.Txterr.Text + "" + errorMessage + "   ";
                    ParentForm.MainTabControl.SelectedIndex = 2;
                    return false;
                }
                // Reached only when the login failed.
                return false;
            }
        }

        /// <summary>
        /// Looks up one material in BD_MATERIAL and leaves the result in SessionState.StartTicks,
        /// EndTicks and FreightCharge and in the four lookup fields. Exactly one matching row fills
        /// them from that row's values by position. Zero or several rows reset them all to 0 or "".
        /// A failed login changes none of them.
        /// </summary>
        private void LoadMaterialInfo(string number, Int64 materialId)    // 获取物料在K3中的代码
        {
            string formId = "";
            string fieldKeys = "";
            string filter = "";
            // The method logs in with its own client, separate from the one in SaveBill.
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int loginResultType = JObject.Parse(loginResult)["LoginResultType"].Value<int>();
            if (loginResultType == 1)
            {
                formId = "BD_MATERIAL";// 物料
                fieldKeys = "FMATERIALID,FNUMBER";
                // Single quotes in the number are doubled before the number is put in the filter.
                // For example, number A'B with materialId 1001 gives "FNumber = 'A''B' and
                // FMASTERID=1001".
                filter = "FNumber = '" + Convert.ToString(number).Replace("'", "''") + "' and FMASTERID=" + Convert.ToString(materialId);
                string OrderString = "";
                // TopRowCount, startRow and Limit are all sent as 0.
                int TopRowCount = 0;
                int StartRow = 0;
                int Limit = 0;
                JObject para = new JObject();
                para.Add("FormId", formId);
                para.Add("FieldKeys", fieldKeys);
                para.Add("FilterString", filter);
                para.Add("OrderString", OrderString);
                para.Add("TopRowCount", TopRowCount);
                para.Add("startRow", StartRow);
                para.Add("Limit", Limit);
                string strpara = para.ToString(Newtonsoft.Json.Formatting.None);
                // Each inner list is one returned row, and its values are read below by position.
                List<List<Object>> result = client.ExecuteBillQuery(strpara);
                int nums = result.Count;
                // Only a single match counts. Two or more rows are treated the same as no match.
                if (nums == 1)
                {
                    List<object> data = result[0];
                    // data[0] and data[1] are the values SaveBill writes as FMaterialId and
                    // FMasterId, and data[6] becomes FAllAmountExceptLossRate.
                    SessionState.StartTicks = Convert.ToInt64(data[0]);
                    SessionState.EndTicks = Convert.ToInt64(data[1]);
                    lookupName = Convert.ToString(data[2]);
                    lookupProjectId = Convert.ToInt64(data[3]);
                    lookupUnitId = Convert.ToInt64(data[4]);
                    lookupSpec = Convert.ToString(data[5]);
                    SessionState.FreightCharge = Convert.ToDouble(data[6]);
                }
                else
                {
                    SessionState.StartTicks = 0;
                    SessionState.EndTicks = 0;
                    lookupName = "";
                    lookupProjectId = 0;
                    lookupUnitId = 0;
                    lookupSpec = "";
                    SessionState.FreightCharge = 0;
                }
            }
        }
    }
}
