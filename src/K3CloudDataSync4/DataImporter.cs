/*
 * Reads order rows from a source table over OleDb and turns each group of them into a SAL_OUTSTOCK
 * document that is saved, submitted and audited through K3CloudApiClient, writing progress and
 * errors to the controls of mainForm. RunImport first checks that the expected column names exist.
 * When SessionState.IsApproved is set, it then looks up the distinct organization, customer,
 * payment, product, warehouse and material values, and it stops before saving if any check fails.
 * Next it groups rows by customer code and order type and calls SaveOrder once per group.
 * LoadMaterial and LoadProduct query BD_MATERIAL and leave their results in SessionState fields
 * and trackingCode, which the caller must read right after each call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using App.Records;
using App.IntSettings;
using K3Cloud.Integration;

namespace K3CloudDataSync4
{
    /// <summary>
    /// Holds state that is shared between RunImport, SaveOrder and the two lookup methods. MainForm
    /// creates one instance per click of its convert button and calls RunImport once on it.
    /// </summary>
    internal sealed class DataImporter
    {
        /// <summary>
        /// LoadProduct sets this from the third value of its result row, and LoadMaterial clears it
        /// after a successful login. SaveOrder writes it into each material entry as
        /// F_SXWG_INNERTRACKING, so it holds whatever the most recent lookup left.
        /// </summary>
        private string trackingCode;
        /// <summary>
        /// SaveOrder resets this to zero at its start and then adds the 数量 value of every row it
        /// reads, so it ends as the total quantity of the current group.
        /// </summary>
        private double totalQuantity;
        /// <summary>
        /// This is reset together with totalQuantity. Each material row then overwrites it with
        /// SessionState.FreightCharge as LoadMaterial left it, so it holds the value from the last
        /// material row rather than a sum.
        /// </summary>
        private double materialQuantity;
        /// <summary>
        /// This must be assigned before RunImport runs, because every label, log line, error line
        /// and tab switch goes through these controls. A null value throws as soon as the import
        /// starts touching the form.
        /// </summary>
        public K3Cloud数据接口.MainForm mainForm;

        /// <summary>
        /// Runs on the UI thread, so Refresh and Application.DoEvents calls keep the form painted
        /// during long loops. There are three phases in order: the column-name check, the optional
        /// master-data lookups, and the save loop. A failure in either of the first two phases ends
        /// the method before any document is saved.
        /// </summary>
        public void RunImport()
        {
            // num2 becomes the number of customer and order-type groups and sets the progress bar
            // maximum; num3 holds the elapsed seconds shown at the end.
            int num2 = 0;
            double num3 = 0;
            // This is reassigned when the run actually starts, so the elapsed time shown at the
            // end covers only the import.
            DateTime now = DateTime.Now;
            bool flag;
            // There is one slot per expected column. The column scan can set only slots 0 to 19,
            // and the report loop has messages only for those indices, so slots 20 to 25 stay
            // false without any effect.
            bool[] flagArray = new bool[26];
            // When RowCount is above 10 and ValidFlags[64] is false, the method only shows the
            // message limiting the run to the first 10 orders. For example, RowCount 11 with the
            // flag false stops here, while RowCount 10 continues.
            if ((SessionState.RowCount > 10) && (!SessionState.ValidFlags[64]))
            {
                MessageBox.Show("演示版只允许转换前10张订单！", "转换提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                now = DateTime.Now;
                // Both text boxes are cleared so that messages from an earlier run do not mix with
                // this one. Each Refresh forces a repaint, because the UI thread stays busy until
                // the method ends.
                mainForm.Lb.Visible = true;
                mainForm.Txterr.Text = "";
                mainForm.txtlog.Text = "";
                mainForm.Lb.Text = "正在检查报错条件,请稍后...";
                mainForm.Txterr.Text = mainForm.Txterr.Text + "转换过程中的报错信息如下：";
                mainForm.Txterr.Text = mainForm.Txterr.Text + "正在检查报错条件..." + "\r\n";
                mainForm.Txterr.Refresh();
                mainForm.txtlog.Text = mainForm.txtlog.Text + "转换事件开始..." + "\r\n";
                mainForm.txtlog.Text = mainForm.txtlog.Text + "文件已经连接成功！" + "\r\n";
                mainForm.txtlog.Refresh();
                flag = true;
                mainForm.Lb.Refresh();
                mainForm.Refresh();
                // SessionState.ServerVersion serves as the OleDb connection string and
                // SessionState.ClientVersion as the source table name; both are concatenated
                // straight into every query in this class.
                using (OleDbConnection connection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion)))
                {
                    string str;
                    OleDbCommand command;
                    OleDbDataReader reader;
                    connection.Open();
                    // Only the column names of this result are used, so the rows are loaded into a
                    // DataTable just to read its schema. The ORDER BY also requires a 执行 column,
                    // otherwise ExecuteReader throws before any check runs.
                    str = "select * from " + SessionState.ClientVersion + " order by 执行";
                    str += " ";
                    command = new OleDbCommand(Convert.ToString(str), connection);
                    reader = command.ExecuteReader();
                    DataTable dt = new DataTable();
                    dt.Load(reader);
                    // The C# string switch is ordinal and case-sensitive, so a column must match
                    // exactly. For example, "app类型" or "客户 " with a trailing space leaves its slot
                    // false.
                    for (int i = 0; i <= dt.Columns.Count - 1; i++)
                    {
                        string columnName = dt.Columns[i].ColumnName;
                        switch (columnName)
                        {
                            case "客户":
                                flagArray[0] = true;
                                break;
                            case "组织":
                                flagArray[1] = true;
                                break;
                            case "业务类型":
                                flagArray[2] = true;
                                break;
                            case "单据类型":
                                flagArray[3] = true;
                                break;
                            case "商品":
                                flagArray[4] = true;
                                break;
                            case "仓库":
                                flagArray[5] = true;
                                break;
                            case "物料":
                                flagArray[6] = true;
                                break;
                            case "产品属性":
                                flagArray[7] = true;
                                break;
                            case "产品线":
                                flagArray[8] = true;
                                break;
                            case "日期":
                                flagArray[9] = true;
                                break;
                            case "时间":
                                flagArray[10] = true;
                                break;
                            case "订单状态":
                                flagArray[11] = true;
                                break;
                            case "订单日期":
                                flagArray[12] = true;
                                break;
                            case "出库库存状态":
                                flagArray[13] = true;
                                break;
                            case "订货会业务流程":
                                flagArray[14] = true;
                                break;
                            case "业务类型BM":
                                flagArray[15] = true;
                                break;
                            case "订单类型":
                                flagArray[16] = true;
                                break;
                            case "单据类型1":
                                flagArray[17] = true;
                                break;
                            case "APP类型":
                                flagArray[18] = true;
                                break;
                            case "收款方式":
                                flagArray[19] = true;
                                break;
                        }
                    }
                    // Slot 3 (单据类型) is forced true after the scan, so a missing 单据类型 column is
                    // never reported and never blocks the run.
                    flagArray[3] = true;
                    // Each missing column adds its own line to Txterr and clears flag, so the user
                    // sees every missing name in one pass instead of only the first one.
                    for (int j = 0; j <= (flagArray.Length - 1); j++)
                    {
                        if (!flagArray[j])
                        {
                            switch (j)
                            {
                                case 0:
                                    mainForm.Txterr.Text = mainForm.Txterr.Text + "客户的名称有误，请核实后，再开始转换..." + "\r\n";
                                    flag = false;
                                    break;
                                case 1:
                                    mainForm.Txterr.Text = mainForm.Txterr.Text + "组织的名称有误，请核实后，再开始转换..." + "\r\n";
                                    flag = false;
                                    break;
                                case 2:
                                    mainForm.Txterr.Text = mainForm.Txterr.Text + "业务类型的名称有误，请核实后，再开始转换..." + "\r\n";
                                    flag = false;
                                    break;
                                case 3:
                                    mainForm.Txterr.Text = mainForm.Txterr.Text + "单据类型的名称有误，请核实后，再开始转换..." + "\r\n";
                                    flag = false;
                                    break;
                                case 4:
                                    mainForm.Txterr.Text = mainForm.Txterr.Text + "商品的名称有误，请核实后，再开始转换..." + "\r\n";
                                    flag = false;
                                    break;
                                case 5:
                                    mainForm.Txterr.Text = mainForm.Txterr.Text + "仓库的名称有误，请核实后，再开始转换..." + "\r\n";
                                    flag = false;
                                    break;
                                case 6:
                                    mainForm.Txterr.Text = mainForm.Txterr.Text + "物料的名称有误，请核实后，再开始转换..." + "\r\n";
                                    flag = false;
                                    break;
                                case 7:
                                    mainForm.Txterr.Text = mainForm.Txterr.Text + "产品属性的名称有误，请核实后，再开始转换..." + "\r\n";
                                    flag = false;
                                    break;
                                case 8:
                                    mainForm.Txterr.Text = mainForm.Txterr.Text + "产品线的名称有误，请核实后，再开始转换..." + "\r\n";
                                    flag = false;
                                    break;
                                case 9:
                                    mainForm.Txterr.Text = mainForm.Txterr.Text + "日期的名称有误，请核实后，再开始转换..." + "\r\n";
                                    flag = false;
                                    break;
                                case 10:
                                    mainForm.Txterr.Text = mainForm.Txterr.Text + "时间的名称有误，请核实后，再开始转换..." + "\r\n";
                                    flag = false;
                                    break;
                                case 11:
                                    mainForm.Txterr.Text = mainForm.Txterr.Text + "订单状态的名称有误，请核实后，再开始转换..." + "\r\n";
                                    flag = false;
                                    break;
                                case 12:
                                    mainForm.Txterr.Text = mainForm.Txterr.Text + "订单日期的名称有误，请核实后，再开始转换..." + "\r\n";
                                    flag = false;
                                    break;
                                case 13:
                                    mainForm.Txterr.Text = mainForm.Txterr.Text + "出库库存状态的名称有误，请核实后，再开始转换..." + "\r\n";
                                    flag = false;
                                    break;
                                case 14:
                                    mainForm.Txterr.Text = mainForm.Txterr.Text + "订货会业务流程的名称有误，请核实后，再开始转换..." + "\r\n";
                                    flag = false;
                                    break;
                                case 15:
                                    mainForm.Txterr.Text = mainForm.Txterr.Text + "业务类型BM的名称有误，请核实后，再开始转换..." + "\r\n";
                                    flag = false;
                                    break;
                                case 16:
                                    mainForm.Txterr.Text = mainForm.Txterr.Text + "订单类型的名称有误，请核实后，再开始转换..." + "\r\n";
                                    flag = false;
                                    break;
                                case 17:
                                    mainForm.Txterr.Text = mainForm.Txterr.Text + "单据类型1的名称有误，请核实后，再开始转换..." + "\r\n";
                                    flag = false;
                                    break;
                                case 18:
                                    mainForm.Txterr.Text = mainForm.Txterr.Text + "APP类型的名称有误，请核实后，再开始转换..." + "\r\n";
                                    flag = false;
                                    break;
                                case 19:
                                    mainForm.Txterr.Text = mainForm.Txterr.Text + "收款方式的名称有误，请核实后，再开始转换..." + "\r\n";
                                    flag = false;
                                    break;
                            }
                        }
                    }
                    dt.Dispose();
                    reader.Close();
                }
                // On a failed column check the method shows a box, clears the status label and
                // ends; the save phase is never reached.
                if (!flag)
                {
                    MessageBox.Show("解决上述报错信息后，请再开始转换！", "转换提示", MessageBoxButtons.OK);
                    mainForm.Lb.Text = "";
                    mainForm.Lb.Refresh();
                    mainForm.Refresh();
                }
                else
                {
                    flag = true;
                    // Clears the list that SaveOrder appends failed order types to, then shows tab
                    // 1, where the log is written.
                    mainForm.TxtAbort.Text = "";
                    mainForm.MainTabControl.SelectedIndex = 1;
                    // The master-data checks below run only when IsApproved is set; otherwise
                    // control goes straight to the save loop with no lookups.
                    if (SessionState.IsApproved)
                    {
                        using (OleDbConnection connection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion)))
                        {
                            string str;
                            OleDbCommand command;
                            OleDbDataReader reader;
                            connection.Open();
                            // The SQL passes on only the organization names that are absent from
                            // T_ORG_ORGANIZATIONS_L, and ErpGateway.TryLoadBill2 gets a second
                            // chance at each one. On a false result the value is recorded, tab 2
                            // is shown and flag is cleared. The loop keeps going so that every
                            // missing name is listed.
                            str = "select distinct 组织 From " + SessionState.ClientVersion + " where 组织 not in (Select FNAME From T_ORG_ORGANIZATIONS_L)";
                            str += " ";
                            command = new OleDbCommand(Convert.ToString(str), connection);
                            reader = command.ExecuteReader();
                            mainForm.Lb.Text = "正在检查报错条件，请稍后...";
                            mainForm.Lb.Refresh();
                            while (reader.Read())
                            {
                                Application.DoEvents();
                                // The fourth argument differs between checks:
                                // IntSettings2.BatchSize here, IntSettings2.TimeoutSeconds for
                                // 业务组织, and the literal 1 for the later checks.
                                if (!ErpGateway.TryLoadBill2("组织", Convert.ToString(reader["组织"]), Convert.ToString(reader["组织"]), IntSettings2.BatchSize))
                                {
                                    TextBox txterr = mainForm.Txterr;
                                    txterr.Text = txterr.Text + "系统里面没有如下对应的组织：" + Convert.ToString(reader["组织"]) + "," + "请核实后，进行转换..." + "\r\n";
                                    mainForm.Txterr.Refresh();
                                    mainForm.MainTabControl.SelectedIndex = 2;
                                    mainForm.Txterr.Focus();
                                    // Moving the caret to the end and scrolling keeps the newest
                                    // error line visible as more are appended.
                                    mainForm.Txterr.Select(mainForm.Txterr.TextLength, 0);
                                    mainForm.Txterr.ScrollToCaret();
                                    flag = false;
                                }
                            }
                            // Each reader is closed before the same command runs with new text,
                            // because an open OleDbDataReader ties up its connection and a second
                            // ExecuteReader would throw.
                            reader.Close();
                            // This selects the same names as the previous query under the alias
                            // 业务组织, so each unmatched organization is checked a second time with a
                            // different first argument and a different message.
                            str = "select distinct 组织 as 业务组织 From " + SessionState.ClientVersion + " where 组织 not in (Select FNAME From T_ORG_ORGANIZATIONS_L)";
                            str += " ";
                            command.CommandText = Convert.ToString(str);
                            reader = command.ExecuteReader();
                            mainForm.Lb.Text = "正在检查报错条件，请稍后...";
                            mainForm.Lb.Refresh();
                            while (reader.Read())
                            {
                                Application.DoEvents();
                                if (!ErpGateway.TryLoadBill2("业务组织", Convert.ToString(reader["业务组织"]), Convert.ToString(reader["业务组织"]), IntSettings2.TimeoutSeconds))
                                {
                                    TextBox txterr = mainForm.Txterr;
                                    txterr.Text = txterr.Text + "系统里面没有如下对应的业务组织：" + Convert.ToString(reader["业务组织"]) + "," + "请核实后，进行转换..." + "\r\n";
                                    mainForm.Txterr.Refresh();
                                    mainForm.MainTabControl.SelectedIndex = 2;
                                    mainForm.Txterr.Focus();
                                    mainForm.Txterr.Select(mainForm.Txterr.TextLength, 0);
                                    mainForm.Txterr.ScrollToCaret();
                                    flag = false;
                                }
                            }
                            reader.Close();
                            // Customers go through ErpGateway.QueryFirstValue instead of
                            // TryLoadBill2, and only an empty-string result counts as a missing
                            // customer.
                            str = "select distinct 客户 as 微信 From " + SessionState.ClientVersion + " where 客户  not in (Select FNAME From T_BD_CUSTOMER_L)";
                            str += " ";
                            command.CommandText = Convert.ToString(str);
                            reader = command.ExecuteReader();
                            mainForm.Lb.Text = "正在检查报错条件，请稍后..."; mainForm.Lb.Refresh();
                            while (reader.Read())
                            {
                                Application.DoEvents();
                                string st_checkkhno = ErpGateway.QueryFirstValue(Convert.ToString(reader["微信"]), " where", Convert.ToString(reader["微信"]));
                                if (st_checkkhno == "")
                                {
                                    TextBox txterr = mainForm.Txterr;
                                    txterr.Text = txterr.Text + "系统里面没有如下对应的客户：" + Convert.ToString(reader["微信"]) + "," + "请核实后，进行转换..." + "\r\n";
                                    mainForm.Txterr.Refresh();
                                    mainForm.MainTabControl.SelectedIndex = 2;
                                    mainForm.Txterr.Focus();
                                    mainForm.Txterr.Select(mainForm.Txterr.TextLength, 0);
                                    mainForm.Txterr.ScrollToCaret();
                                    flag = false;
                                }
                            }
                            reader.Close();
                            // Payment methods are checked against T_SETT_PAYMENTTYPE_L in the same
                            // pattern, with 1 as the last argument.
                            str = "select distinct 收款方式 From " + SessionState.ClientVersion + " where 收款方式 not in (Select FNAME From T_SETT_PAYMENTTYPE_L)";
                            str += " ";
                            command.CommandText = Convert.ToString(str);
                            reader = command.ExecuteReader();
                            mainForm.Lb.Text = "正在检查报错条件，请稍后..."; mainForm.Lb.Refresh();
                            while (reader.Read())
                            {
                                Application.DoEvents();
                                if (!ErpGateway.TryLoadBill2("收款方式", Convert.ToString(reader["收款方式"]), Convert.ToString(reader["收款方式"]), 1))
                                {
                                    TextBox txterr = mainForm.Txterr;
                                    txterr.Text = txterr.Text + "系统里面没有如下对应的收款方式：" + Convert.ToString(reader["收款方式"]) + "," + "请核实后，进行转换..." + "\r\n";
                                    mainForm.Txterr.Refresh();
                                    mainForm.MainTabControl.SelectedIndex = 2;
                                    mainForm.Txterr.Focus();
                                    mainForm.Txterr.Select(mainForm.Txterr.TextLength, 0);
                                    mainForm.Txterr.ScrollToCaret();
                                    flag = false;
                                }
                            }
                            reader.Close();
                            // Product names are filtered against T_BD_MATERIAL_L under the alias
                            // 商品名称, which is also the first argument passed to TryLoadBill2.
                            str = "select distinct 商品 as 商品名称 From " + SessionState.ClientVersion + " where 商品 not in (Select FNAME From T_BD_MATERIAL_L)";
                            str += " ";
                            command.CommandText = Convert.ToString(str);
                            reader = command.ExecuteReader();
                            mainForm.Lb.Text = "正在检查报错条件，请稍后...";
                            mainForm.Lb.Refresh();
                            while (reader.Read())
                            {
                                Application.DoEvents();
                                if (!ErpGateway.TryLoadBill2("商品名称", Convert.ToString(reader["商品名称"]), Convert.ToString(reader["商品名称"]), 1))
                                {
                                    TextBox txterr = mainForm.Txterr;
                                    txterr.Text = txterr.Text + "系统里面没有如下对应的商品：" + Convert.ToString(reader["商品名称"]) + "," + "请核实后，进行转换..." + "\r\n";
                                    mainForm.Txterr.Refresh();
                                    mainForm.MainTabControl.SelectedIndex = 2;
                                    mainForm.Txterr.Focus();
                                    mainForm.Txterr.Select(mainForm.Txterr.TextLength, 0);
                                    mainForm.Txterr.ScrollToCaret();
                                    flag = false;
                                }
                            }
                            reader.Close();
                            // Warehouses are filtered against T_BD_STOCK_L before each remaining
                            // name goes to TryLoadBill2.
                            str = "select distinct 仓库 From " + SessionState.ClientVersion + " where 仓库 not in (Select FNAME From T_BD_STOCK_L)";
                            str += " ";
                            command.CommandText = Convert.ToString(str);
                            reader = command.ExecuteReader();
                            mainForm.Lb.Text = "正在检查报错条件，请稍后...";
                            mainForm.Lb.Refresh();
                            while (reader.Read())
                            {
                                Application.DoEvents();
                                if (!ErpGateway.TryLoadBill2("仓库", Convert.ToString(reader["仓库"]), Convert.ToString(reader["仓库"]), 1))
                                {
                                    TextBox txterr = mainForm.Txterr;
                                    txterr.Text = txterr.Text + "系统里面没有如下对应的仓库：" + Convert.ToString(reader["仓库"]) + "," + "请核实后，进行转换..." + "\r\n";
                                    mainForm.Txterr.Refresh();
                                    mainForm.MainTabControl.SelectedIndex = 2;
                                    mainForm.Txterr.Focus();
                                    mainForm.Txterr.Select(mainForm.Txterr.TextLength, 0);
                                    mainForm.Txterr.ScrollToCaret();
                                    flag = false;
                                }
                            }
                            reader.Close();
                            str = "select distinct 商品 From " + SessionState.ClientVersion + " where 商品 not in (Select FNAME From T_BD_STOCK_L)";
                            str += " ";
                            command.CommandText = Convert.ToString(str);
                            reader = command.ExecuteReader();
                            mainForm.Lb.Text = "正在检查报错条件，请稍后...";
                            mainForm.Lb.Refresh();
                            while (reader.Read())
                            {
                                Application.DoEvents();
                                if (!ErpGateway.TryLoadBill2("商品", Convert.ToString(reader["商品"]), Convert.ToString(reader["商品"]), 1))
                                {
                                    TextBox txterr = mainForm.Txterr;
                                    txterr.Text = txterr.Text + "系统里面没有如下对应的业务组织：" + Convert.ToString(reader["商品"]) + "," + "请核实后，进行转换..." + "\r\n";
                                    mainForm.Txterr.Refresh();
                                    mainForm.MainTabControl.SelectedIndex = 2;
                                    mainForm.Txterr.Focus();
                                    mainForm.Txterr.Select(mainForm.Txterr.TextLength, 0);
                                    mainForm.Txterr.ScrollToCaret();
                                    flag = false;
                                }
                            }
                            reader.Close();
                            // Materials are filtered against T_BD_MATERIAL_L. The failure line
                            // here has no label text before the value.
                            str = "select distinct 物料 From " + SessionState.ClientVersion + " where 物料 not in (Select FNAME From T_BD_MATERIAL_L)";
                            str += " ";
                            command.CommandText = Convert.ToString(str);
                            reader = command.ExecuteReader();
                            mainForm.Lb.Text = "正在检查报错条件，请稍后...";
                            mainForm.Lb.Refresh();
                            while (reader.Read())
                            {
                                Application.DoEvents();
                                if (!ErpGateway.TryLoadBill2("物料", Convert.ToString(reader["物料"]), Convert.ToString(reader["物料"]), 1))
                                {
                                    TextBox txterr = mainForm.Txterr;
                                    txterr.Text = txterr.Text + Convert.ToString(reader["物料"]) + "," + "请核实后，进行转换..." + "\r\n";
                                    mainForm.Txterr.Refresh();
                                    mainForm.MainTabControl.SelectedIndex = 2;
                                    mainForm.Txterr.Focus();
                                    mainForm.Txterr.Select(mainForm.Txterr.TextLength, 0);
                                    mainForm.Txterr.ScrollToCaret();
                                    flag = false;
                                }
                            }
                            reader.Close();
                            // Each distinct combination of status, number and id is looked up by
                            // id through the Web API. Rows whose 商品状态 is neither 物料 nor 商品 match
                            // no case and are skipped.
                            str = "select distinct 商品状态,物料号,物料id,商品,商品id From " + SessionState.ClientVersion;
                            str += " ";
                            command.CommandText = Convert.ToString(str);
                            reader = command.ExecuteReader();
                            mainForm.Lb.Text = "正在检查报错条件，请稍后...";
                            mainForm.Lb.Refresh();
                            while (reader.Read())
                            {
                                switch (Convert.ToString(reader["商品状态"]))
                                {
                                    case "物料":
                                        // LoadMaterial reports back only through
                                        // SessionState.StartTicks, and zero is read as "no single
                                        // match". If its login fails, StartTicks keeps the
                                        // previous lookup's value. A DBNull or non-numeric 物料id
                                        // makes Convert.ToInt64 throw.
                                        this.LoadMaterial(reader["物料号"].ToString(), Convert.ToInt64(reader["物料id"]));
                                        if (SessionState.StartTicks == 0L)
                                        {
                                            TextBox txterr = mainForm.Txterr;
                                            txterr.Text = string.Concat(new string[] { mainForm.Txterr.Text, "系统里面没有如下对应的物料：", Convert.ToString(reader["物料号"]), "，物料ID：", Convert.ToString(reader["物料id"]), "，请核实后，进行转换..." + "\r\n" });
                                            mainForm.Txterr.Refresh();
                                            mainForm.MainTabControl.SelectedIndex = 2;
                                            mainForm.Txterr.Focus();
                                            mainForm.Txterr.Select(mainForm.Txterr.TextLength, 0);
                                            mainForm.Txterr.ScrollToCaret();
                                            flag = false;
                                            Application.DoEvents();
                                        }
                                        break;
                                    case "商品":
                                        // This works the same way through LoadProduct, keyed by 商品
                                        // and 商品id, and a zero StartTicks again marks the product
                                        // as missing.
                                        this.LoadProduct(reader["商品"].ToString(), Convert.ToInt64(reader["商品id"]));
                                        if (SessionState.StartTicks == 0L)
                                        {
                                            TextBox txterr = mainForm.Txterr;
                                            txterr.Text = string.Concat(new string[] { mainForm.Txterr.Text, "系统里面没有如下对应的商品：", Convert.ToString(reader["商品"]), "，商品ID：", Convert.ToString(reader["商品id"]), "，请核实后，进行转换..." + "\r\n" });
                                            mainForm.Txterr.Refresh();
                                            mainForm.MainTabControl.SelectedIndex = 2;
                                            mainForm.Txterr.Focus();
                                            mainForm.Txterr.Select(mainForm.Txterr.TextLength, 0);
                                            mainForm.Txterr.ScrollToCaret();
                                            flag = false;
                                            Application.DoEvents();
                                        }
                                        break;
                                }
                            }
                            mainForm.Refresh();
                            // Any failed lookup ends the method here, before any document is
                            // saved; the using block still closes the connection.
                            if (!flag)
                            {
                                mainForm.Lb.Text = "";
                                mainForm.Txterr.Text = mainForm.Txterr.Text + "解决上述报错信息后，请再开始转换！" + "\r\n";
                                mainForm.Txterr.Refresh();
                                MessageBox.Show("解决上述报错信息后，请再开始转换！", "转换提示");
                                mainForm.MainTabControl.SelectedIndex = 2;
                                return;
                            }
                            command.Dispose();
                        }
                    }
                    // The save phase runs whether or not the lookup phase ran, on a new
                    // connection.
                    using (OleDbConnection connection = new OleDbConnection(SessionState.ServerVersion))
                    {
                        connection.Open();
                        // Each result row is one distinct pair of customer code and order type,
                        // and it becomes one document. Rows are left out when their 订单 value
                        // already appears as FMAXAMTOREMIND in T_PRD_FEEDREPORT joined to
                        // t_prd_feedreportentry.
                        string str = "select distinct 微信客户编码, 订单类型 From " + SessionState.ClientVersion + " where 订单 not in ";
                        str += "(select FMAXAMTOREMIND From T_PRD_FEEDREPORT a";
                        str += " inner join t_prd_feedreportentry b on a.fid = b.fid";
                        str += ") ";
                        OleDbCommand command = new OleDbCommand(str, connection);
                        OleDbDataReader reader = command.ExecuteReader();
                        DataTable dt = new DataTable();
                        dt.Load(reader);
                        // The groups are counted by loading them into a DataTable, which consumes
                        // the first reader, and the query is then executed again so the loop can
                        // stream it.
                        num2 = dt.Rows.Count;
                        dt.Dispose();
                        reader = command.ExecuteReader();
                        // With zero groups the progress bar stays hidden and the loop body never
                        // runs, so only the elapsed time is shown.
                        if (num2 > 0)
                        {
                            mainForm.ProgressIndicator.Maximum = num2;
                            mainForm.ProgressIndicator.Visible = true;
                            mainForm.Lb.Visible = true;
                        }
                        SessionState.IsDirty = false;
                        // The counter starts at 1, so the label reads, for example,
                        // "正在转换第3/10行数据。" on the third group, and the progress value equals
                        // Maximum on the last group.
                        for (long i = 1L; reader.Read(); i++)
                        {
                            TextBox textBox4 = mainForm.Lb;
                            textBox4.Text = "正在转换第" + Convert.ToString(i) + "/" + Convert.ToString(num2) + "行数据。";
                            mainForm.Lb.Refresh();
                            mainForm.ProgressIndicator.Value = (int)i;
                            mainForm.ProgressIndicator.Refresh();
                            // A failed group lists its order type and shows the error tab, but the
                            // loop continues, so one bad group does not stop the rest.
                            if (!this.SaveOrder(Convert.ToString(reader["微信客户编码"]), Convert.ToString(reader["订单类型"])))
                            {
                                Application.DoEvents();
                                TextBox textBox3 = mainForm.Txterr;
                                textBox3.Text = textBox3.Text + "类型为 " + Convert.ToString(reader["订单类型"]) + " 的订单异常！" + "\r\n";
                                mainForm.Txterr.Refresh();
                                mainForm.Txterr.Focus();
                                mainForm.Txterr.Select(mainForm.Txterr.TextLength, 0);
                                mainForm.Txterr.ScrollToCaret();
                                mainForm.MainTabControl.SelectedIndex = 2;
                            }
                            else
                            {
                                mainForm.MainTabControl.SelectedIndex = 1;
                            }
                            mainForm.Refresh();
                        }
                        // Whole seconds since the start are divided by 60 and formatted with no
                        // decimals. For example, 200 s gives 3.33, which is shown as "3".
                        num3 = DateAndTime.DateDiff(DateInterval.Second, now, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                        mainForm.StatusLabel.Text = "转换用时：" + Strings.Format(num3 / 60.0, "0") + " 分钟";
                        mainForm.ProgressIndicator.Visible = false;
                        mainForm.Lb.Text = "";
                        reader.Close();
                    }
                    mainForm.Lb.Refresh();
                }
            }
        }

        /// <summary>
        /// Builds, saves, submits and audits one SAL_OUTSTOCK document from all source rows that
        /// match the customer code and order type. It returns true only when the save, submit and
        /// audit succeed. A failed login, save, submit or audit returns false.
        /// </summary>
        private bool SaveOrder(string customerCode, string orderType)
        {
            // Adds a timestamped line with the order type to the log before any work is done.
            mainForm.txtlog.Text = mainForm.txtlog.Text + Convert.ToString(DateTime.Now) + " 收货订单 " + orderType + "...\r\n";
            string str = "";
            string str2 = "";
            string str3 = "";
            // Both quantity fields are per-group, so they are reset before the group's rows are
            // read.
            this.totalQuantity = 0.0;
            this.materialQuantity = 0.0;
            using (OleDbConnection connection = new OleDbConnection(SessionState.ServerVersion))
            {
                connection.Open();
                // OleDb binds the ? markers by position, so the parameters must be added as
                // customer code then order type; the names given to AddWithValue play no part.
                // Both parameters stay on dbCommand and are reused by the second query.
                string sqlText = "select * From " + SessionState.ClientVersion + " where 微信客户编码=? and 订单类型=?";
                sqlText += " ";
                OleDbCommand dbCommand = new OleDbCommand(sqlText, connection);
                dbCommand.Parameters.AddWithValue("@customerCode", customerCode);
                dbCommand.Parameters.AddWithValue("@orderType", orderType);
                OleDbDataReader myReader = dbCommand.ExecuteReader();
                // A new client logs in for every group. A missing LoginResultType converts to 0,
                // and any value other than 1 makes the method return false with nothing logged.
                K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
                string str4 = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
                int num = Convert.ToInt32(JObject.Parse(str4)["LoginResultType"]);
                if (num == 1)
                {
                    // Request envelope: fixed values plus an empty FSaleOrgId array and a one-item
                    // FReceiveId array; the document itself is added later under Model.
                    string formId = "SAL_OUTSTOCK";
                    JArray array = new JArray();
                    JArray array2 = new JArray();
                    JObject obj3 = new JObject();
                    obj3.Add("FNumber", "2.03");
                    array2.Add(obj3);
                    string str6 = "OutLine";
                    string stockId = "";
                    string transDirect = "01";
                    string customerId = "01";
                    string receiveAddress = "楼顶";
                    string deliveryNoticePagesId = "";
                    string deliveryMode = "0";
                    string carrierId = "";
                    string remarkText = "";
                    JObject obj4 = new JObject();
                    obj4.Add("FSaleOrgId", array);
                    obj4.Add("FReceiveId", array2);
                    obj4.Add("FDate", str6);
                    obj4.Add("FStockId", stockId);
                    obj4.Add("FTransDirect", transDirect);
                    obj4.Add("FCustomerID", customerId);
                    obj4.Add("FReceiveAddress", receiveAddress);
                    obj4.Add("FDeliveryNoticePagesId", deliveryNoticePagesId);
                    obj4.Add("FDeliveryMode", deliveryMode);
                    obj4.Add("FCarrierID", carrierId);
                    obj4.Add("FNote", remarkText);
                    // obj5 becomes the Model. Header fields are added directly, and the two entry
                    // arrays are attached only after both source queries finish.
                    JObject obj5 = new JObject();
                    int num2 = 0;
                    obj5.Add("FIsWxOrder", num2);
                    // FOrderNO carries the order type only when SessionState.Priority is 0;
                    // otherwise it is left out.
                    if (SessionState.Priority == 0)
                    {
                        obj5.Add("FOrderNO", orderType);
                    }
                    JObject obj6 = new JObject();
                    string str8 = customerCode;
                    obj6.Add("FNumber", str8);
                    // The same {"FNumber": customerCode} object serves as the value of three
                    // reference fields.
                    obj5.Add("FCustomerIdBM", obj6);
                    obj5.Add("FStoreSideID", obj6);
                    obj5.Add("FCarryCustomerID", obj6);
                    obj5.Add("Fsaleuser", "10000001");
                    obj5.Add("FConfirmType", "");
                    obj5.Add("FAttachment", "");
                    obj5.Add("FChannelCustomerCodeBM", "");
                    obj5.Add("F_SXWG_BILLTYPEDISTRUBUTION", "");
                    obj5.Add("F_SXWG_BILLTYPEPRIZE", "");
                    obj5.Add("FOrderChannelForDisplay", "");
                    JArray array4 = new JArray();
                    JArray array5 = new JArray();
                    short num3 = 0;
                    // Header fields are taken from the first row only, because JObject.Add throws
                    // on a key that already exists. Every row, including the first, then
                    // contributes one FDeliveryEntry item.
                    while (myReader.Read())
                    {
                        num3 = (short)(num3 + 1);
                        JObject obj7 = new JObject();
                        if (num3 == 1)
                        {
                            string str9 = Convert.ToString(myReader["微信客户编码"]);
                            obj5.Add("FCustomerID", str9);
                            obj5.Add("FCustomerIDName", "");
                            JObject obj8 = new JObject();
                            str8 = Convert.ToString(myReader["结算客户"]);
                            obj8.Add("FNumber", str8);
                            obj5.Add("FSettleID", obj8);
                            obj5.Add("FSOCustomerIDF", "");
                            obj5.Add("FChargeId", obj8);
                            JObject obj9 = new JObject();
                            // ErpGateway.QueryFirstInt resolves the 门店 value to a number, which is
                            // used as FNumber under two outlet keys.
                            int outletId = ErpGateway.QueryFirstInt(Convert.ToString(myReader["门店"]));
                            obj9.Add("FNumber", outletId);
                            obj5.Add("F_SXWG_SALEOUTLET", obj9);
                            obj5.Add("F_SXWG_SALEOUTLET1", obj9);
                            JObject objSaleOrg = new JObject();
                            str8 = Convert.ToString(myReader["销售组织"]);
                            objSaleOrg.Add("FNumber", str8);
                            obj5.Add("F_SXWG_RECSALEORGID", objSaleOrg);
                            str8 = Convert.ToString(myReader["收银员"]);
                            JObject objCasher = new JObject();
                            objCasher.Add("FNumber", str8);
                            obj5.Add("FCasherID", objCasher);
                            obj5.Add("FCarryCustomerIDBM", objCasher);
                            str8 = Convert.ToString(myReader["附件类型"]);
                            JObject objAttachmentType = new JObject();
                            objAttachmentType.Add("FNumber", str8);
                            obj5.Add("FCCBMAttachmentType", objAttachmentType);
                            // The bill type FNumber comes from ErpGateway.QueryFirstValue, given
                            // this row's 订单类型 and the group's customer code.
                            str8 = ErpGateway.QueryFirstValue(Convert.ToString(myReader["订单类型"]), "where", customerCode);
                            JObject obj10 = new JObject();
                            obj10.Add("FNumber", str8);
                            obj5.Add("FBillTypeID", obj10);
                            str8 = ErpGateway.FindBillNumber(customerCode);
                            JObject obj11 = new JObject();
                            obj11.Add("FNumber", str8);
                            obj5.Add("F_SXWG_CUSTOMERNUMBER", obj11);
                            JObject obj12 = new JObject();
                            obj12.Add("FNumber", "刷卡(PAX机)");
                            obj5.Add("FSettleTypeID", obj12);
                            double num4 = Convert.ToDouble(myReader["合计金额"]);
                            obj5.Add("F_SXWG_DOUBLE", num4);
                            obj5.Add("F_SXWG_TOTALPRICE", num4);
                            // A column named 表头X becomes header field X as a string, and 表体X
                            // becomes header field X wrapped as {"FNumber": value}. For example,
                            // 表体FSalesManId with "001" gives "FSalesManId": {"FNumber": "001"}.
                            // Every column name needs at least two characters for Substring, and a
                            // key that already exists on obj5 would throw.
                            for (int i = 0; i < myReader.FieldCount; i++)
                            {
                                string name = myReader.GetName(i);
                                if (name.Substring(0, 2) == "表头")
                                {
                                    obj5.Add(name.Substring(2, name.Length - 2), Convert.ToString(myReader[name]));
                                }
                                if (name.Substring(0, 2) == "表体")
                                {
                                    JObject obj13 = new JObject();
                                    string str13 = "FNumber";
                                    string str11 = Convert.ToString(myReader[name]);
                                    obj13[str13] = str11;
                                    obj5.Add(name.Substring(2, name.Length - 2), obj13);
                                }
                            }
                        }
                        // str is overwritten on each row, so after the loop it holds the 订单 of the
                        // last row.
                        str = Convert.ToString(myReader["订单"]);
                        this.totalQuantity += Convert.ToDouble(myReader["数量"]);
                        // Only rows with 商品状态 物料 get fields. Any other row adds an empty object to
                        // FDeliveryEntry.
                        string objectValue = Convert.ToString(myReader["商品状态"]);
                        if (objectValue == "物料")
                        {
                            // This call must come before the reads below, since F_QTY,
                            // FBaseUnitQty and the lot fields come from the SessionState values it
                            // has just written.
                            this.LoadMaterial(myReader["物料号"].ToString(), Convert.ToInt64(myReader["物料id"]));
                            this.materialQuantity = SessionState.FreightCharge;
                            obj7.Add("FMaterialID", "");
                            obj7.Add("FMATERIALList", myReader["物料号"].ToString());
                            obj7.Add("FERPCLSID", Convert.ToDouble(myReader["商品出库方式"]));
                            obj7.Add("FUnitID", Convert.ToDouble(myReader["单位"]));
                            obj7.Add("F_QTY", SessionState.FreightCharge);
                            obj7.Add("FBaseUnitQty", SessionState.FreightCharge);
                            str8 = Convert.ToString(myReader["仓库"]);
                            JObject obj14 = new JObject();
                            obj14.Add("FNumber", str8);
                            obj7.Add("FStockID", obj14);
                            obj7.Add("F_SXWG_INNERTRACKING", this.trackingCode);
                            // The line amount is quantity times average price; for example, 3 ×
                            // 12.5 gives 37.5.
                            obj7.Add("FIDAMOUNT", Convert.ToDouble(myReader["数量"]) * Convert.ToDouble(myReader["平均价"]));
                            JArray array6 = new JArray();
                            JObject obj15 = new JObject();
                            // One lot sub-entry per material row, with the same quantity from
                            // SessionState.FreightCharge in FSQty, and the source 数量 as the
                            // planned quantity.
                            obj15.Add("FLOT", "SYSTEM");
                            obj15.Add("FLotOwner", "ZZCD");
                            obj15.Add("FLotMasterId", SessionState.StartTicks);
                            obj15.Add("FLOT_TEXT", SessionState.EndTicks);
                            obj15.Add("FSQty", SessionState.FreightCharge);
                            obj15.Add("FPlanSelPlanQty", Convert.ToDouble(myReader["数量"]));
                            array6.Add(obj15);
                            obj7.Add("FLotoutsubentity", array6);
                        }
                        array5.Add(obj7);
                    }
                    myReader.Close();
                    // This second pass over the same group builds the F_ora_Location entries: one
                    // per distinct combination of the selected columns, with FENTRYID and the two
                    // FPT reference fields wrapped as FNumber objects.
                    sqlText = "select distinct \r\n                    a.SXWG_type as FENTRYID, \r\n                    '' as FPTOID,\r\n                    '' as FPTRULEID,\r\n                    '' as FPTFlowNo,\r\n                    '' as FPTDETAILID,\r\n                    FPTCustomerID,\r\n                    FPTplanname,\r\n                    FPTproductID,\r\n                    FPTbackgoodsmode,\r\n                    a.FPTgain&0 as FPTgain,\r\n                    a.FPTgain as FPTamount,\r\n                    数量";
                    sqlText = sqlText + " From " + SessionState.ClientVersion + " a where 微信客户编码=? and 订单类型=?";
                    // Only the text changes, so the two parameters already bound keep this query
                    // on the same customer code and order type.
                    dbCommand.CommandText = sqlText;
                    myReader = dbCommand.ExecuteReader();
                    while (myReader.Read())
                    {
                        JObject obj18 = new JObject();
                        string str14 = Convert.ToString(myReader["FENTRYID"]);
                        JObject obj19 = new JObject();
                        obj19.Add("FNumber", str14);
                        obj18.Add("FENTRYID", obj19);
                        str2 = Convert.ToString(myReader["FPTCustomerID"]);
                        str3 = Convert.ToString(myReader["FPTplanname"]);
                        JObject obj20 = new JObject();
                        obj20.Add("FNumber", str2);
                        obj18.Add("FPTCustomerID", obj20);
                        JObject obj21 = new JObject();
                        obj21.Add("FNumber", str3);
                        obj18.Add("FPTplanname", obj21);
                        obj18.Add("FPTgain", Convert.ToDouble(myReader["FPTgain"]));
                        obj18.Add("FPTamount", Convert.ToDouble(myReader["FPTamount"]));
                        obj18.Add("FPTqty", Convert.ToDouble(myReader["数量"]));
                        array4.Add(obj18);
                    }
                    myReader.Close();
                    obj5.Add("F_ora_Location", array4);
                    obj5.Add("FDeliveryEntry", array5);
                    obj4.Add("Model", obj5);
                    // The request is serialized without indentation, and each single quote is
                    // prefixed with a backslash before the string goes to Save.
                    string str18 = obj4.ToString(Formatting.None, new JsonConverter[0]);
                    str18 = str18.Replace("'", @"\'");
                    // Save returns a JSON string; success is read from
                    // Result.ResponseStatus.IsSuccess.
                    string str19 = client.Save(formId, str18);
                    JObject obj27 = JObject.Parse(str19);
                    if (Convert.ToBoolean(obj27["Result"]["ResponseStatus"]["IsSuccess"]))
                    {
                        // Only the first saved entity is used for submit and audit. A rejected
                        // submit or audit lists the order type on the abort tab and returns false.
                        int num6 = Convert.ToInt32(obj27["Result"]["Id"]);
                        JArray array8 = JArray.Parse(obj27["Result"]["SuccessEntitys"].ToString());
                        // str4 is reused to hold the saved bill number, which is sent as the one
                        // item of a Numbers array, for example {"Numbers":["A1"]}.
                        str4 = array8[0]["Number"].ToString();
                        JObject obj28 = JObject.Parse(client.Submit(formId, "{\"Numbers\":[\"" + str4 + "\"]}"));
                        if (Convert.ToBoolean(obj28["Result"]["ResponseStatus"]["IsSuccess"]))
                        {
                            // Audit runs only after a successful submit. obj28 is replaced, so the
                            // next check reads the audit result, or the submit result when the
                            // submit failed.
                            obj28 = JObject.Parse(client.Audit(formId, "{\"Numbers\":[\"" + str4 + "\"]}"));
                        }
                        if (!Convert.ToBoolean(obj28["Result"]["ResponseStatus"]["IsSuccess"]))
                        {
                            mainForm.TxtAbort.Text = mainForm.TxtAbort.Text + orderType + "\r\n";
                            mainForm.MainTabControl.SelectedIndex = 2;
                            return false;
                        }
                        // Appends the internal Id and bill number of the audited document to the
                        // log.
                        TextBox textBox = mainForm.txtlog;
                        object text = textBox.Text;
                        object[] objArray = new object[] { text, "转换事件内部ID ", num6, " 订单编号 ", str4, "\r\n" };
                        textBox.Text = string.Concat(objArray);
                        // Scrolling to the newest log line and showing the log tab happen only
                        // when SessionState.IsPosted is set.
                        if (SessionState.IsPosted)
                        {
                            mainForm.txtlog.Focus();
                            mainForm.txtlog.Select(mainForm.txtlog.TextLength, 0);
                            mainForm.txtlog.ScrollToCaret();
                            mainForm.MainTabControl.SelectedIndex = 1;
                        }
                        return true;
                    }
                    // On a failed save the order type goes to the abort list, and only the first
                    // entry of Errors is shown in the error box, prefixed with 单号.
                    TextBox textBox2 = mainForm.TxtAbort;
                    textBox2.Text = textBox2.Text + orderType + "\r\n";
                    JArray array9 = JArray.Parse(obj27["Result"]["ResponseStatus"]["Errors"].ToString());
                    string str21 = array9[0]["Message"].ToString();
                    mainForm.Txterr.Text = mainForm.Txterr.Text + "单号 " + str21 + "\r\n";
                    mainForm.MainTabControl.SelectedIndex = 2;
                    mainForm.Txterr.Focus();
                    mainForm.Txterr.Select(mainForm.Txterr.TextLength, 0);
                    mainForm.Txterr.ScrollToCaret();
                    return false;
                }
                // This is the failed-login path; the reader and connection close when the using
                // block ends.
                return false;
            }
        }

        /// <summary>
        /// Looks up one BD_MATERIAL row by material id and use organization. Exactly one match
        /// stores its first three values in SessionState.StartTicks, EndTicks and FreightCharge;
        /// any other row count stores zeros. A failed login changes nothing, not even trackingCode.
        /// </summary>
        private void LoadMaterial(string materialId, long orgId)
        {
            string str = "";
            string str2 = "";
            string str3 = "";
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            string str4 = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int num = Convert.ToInt32(JObject.Parse(str4)["LoginResultType"]);
            if (num == 1)
            {
                str = "BD_MATERIAL";
                str2 = "CreateOrgId,Number,BaseUnitId,BaseUnitId.Name";
                // trackingCode is cleared only after a successful login, so material entries
                // always carry an empty tracking code unless the login failed.
                this.trackingCode = "";
                // The values are concatenated as they are; for example, id "1001" and org 100 give
                // "FMaterialId=1001 and UseOrgId=100".
                str3 = string.Concat(new object[] { "FMaterialId=", materialId, " and UseOrgId=", orgId });
                JObject obj3 = new JObject();
                obj3.Add("FormId", str);
                obj3.Add("FieldKeys", str2);
                obj3.Add("FilterString", str3);
                obj3.Add("OrderString", "");
                // TopRowCount, StartRow and Limit are all sent as 0.
                obj3.Add("TopRowCount", 0);
                obj3.Add("StartRow", 0);
                obj3.Add("Limit", 0);
                string content = obj3.ToString(Formatting.None, new JsonConverter[0]);
                // ExecuteBillQuery returns one list per row, and each list holds the values in
                // FieldKeys order, which the assignments below rely on.
                List<List<object>> list = client.ExecuteBillQuery(content);
                int count = list.Count;
                // Zero rows and several rows are both treated as not found, and they reset the
                // outputs to zero, which the callers read as a missing material.
                if (count == 1)
                {
                    List<object> list2 = list[0];
                    SessionState.StartTicks = Convert.ToInt64(list2[0]);
                    SessionState.EndTicks = Convert.ToInt64(list2[1]);
                    SessionState.FreightCharge = Convert.ToDouble(list2[2]);
                }
                else
                {
                    SessionState.StartTicks = 0L;
                    SessionState.EndTicks = 0L;
                    SessionState.FreightCharge = 0.0;
                }
            }
        }

        /// <summary>
        /// Works like LoadMaterial, but asks for eight fields and stores the first five. Positions
        /// 0 and 1 go to StartTicks and EndTicks, 2 to trackingCode, 3 to FreightCharge and 4 to
        /// DiscountRate.
        /// </summary>
        private void LoadProduct(string productId, long orgId)
        {
            string str = "";
            string str2 = "";
            string str3 = "";
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            string str4 = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int num = Convert.ToInt32(JObject.Parse(str4)["LoginResultType"]);
            if (num == 1)
            {
                str = "BD_MATERIAL";
                // The order of these keys fixes the positions read below, so adding or reordering
                // a key shifts every value after it.
                str2 = "Id,Number,CrazyAssTax,GoodsItemNumId,GoodsItemNumId.BaseUnitId,GoodsItemNumId.BaseUnitId.Number,GoodsItemNumId.BaseUnitId.Name,F_SXWG_Base.F_SXWG_BarggTh";
                str3 = string.Concat(new object[] { "FMaterialId=", productId, " and UseOrgId=", orgId });
                JObject obj3 = new JObject();
                obj3.Add("FormId", str);
                obj3.Add("FieldKeys", str2);
                obj3.Add("FilterString", str3);
                obj3.Add("OrderString", "");
                obj3.Add("TopRowCount", 0);
                obj3.Add("StartRow", 0);
                obj3.Add("Limit", 0);
                string content = obj3.ToString(Formatting.None, new JsonConverter[0]);
                List<List<object>> list = client.ExecuteBillQuery(content);
                int count = list.Count;
                // Any count other than one, including duplicates, clears all five outputs, so a
                // zero StartTicks signals a missing product to RunImport.
                if (count == 1)
                {
                    List<object> list2 = list[0];
                    SessionState.StartTicks = Convert.ToInt64(list2[0]);
                    SessionState.EndTicks = Convert.ToInt64(list2[1]);
                    this.trackingCode = Convert.ToString(list2[2]);
                    SessionState.FreightCharge = Convert.ToDouble(list2[3]);
                    SessionState.DiscountRate = Convert.ToDouble(list2[4]);
                }
                else
                {
                    SessionState.StartTicks = 0L;
                    SessionState.EndTicks = 0L;
                    this.trackingCode = "";
                    SessionState.FreightCharge = 0.0;
                    SessionState.DiscountRate = 0.0;
                }
            }
        }
    }
}
