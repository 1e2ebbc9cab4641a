/*
 * Checks that the interface configuration table for the current factory code exposes every
 * expected column, then pushes pending warehouse data into the ERP through K3CloudApiClient.
 * RunSync first runs optional preprocessing passes over staging and history tables, calling
 * ErpGateway for each row. It then streams pending goods-receipt rows and calls SaveBill for each
 * one; SaveBill builds an STK_InStock save payload, then saves, submits and audits it.
 * QueryBillInfo, QueryBillDetail and LoadRates write their query results into shared SessionState
 * fields, and SaveBill reads those fields right after calling them, so each call must come before
 * the read. All progress and errors go to ParentForm's controls, so ParentForm must be set before
 * RunSync runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Kingdee.BOS.WebApi.Client;
using App.Records;
using App.IntSettings;
using ApiModel;
using K3Cloud.Integration;

namespace K3CloudSync2
{

    /// <summary>
    /// Keeps no data of its own apart from ParentForm. Connection strings, login parameters, the
    /// factory code and the values passed between methods are all read from and written to
    /// SessionState. Every method also writes to the form's text boxes, so the class has to run on
    /// the form's UI thread.
    /// </summary>
    internal sealed class SyncWorker
    {

        /// <summary>
        /// Runs a whole sync on the UI thread in three stages: column validation, optional
        /// preprocessing, and saving goods-receipt rows to the ERP. It returns nothing. Outcomes
        /// appear only as message boxes, the Txterr and txtlog text boxes, the progress bar and the
        /// selected tab. Application.DoEvents and Refresh calls keep the form repainting while the
        /// loops run.
        /// </summary>
        public void RunSync()
        {
            // num2 holds the row count that sets each progress bar maximum, and num7 holds the
            // elapsed seconds shown at the end. They start at default values because the compiler
            // requires definite assignment before use.
            int num2 = default(int);
            double num7 = default(double);
            DateTime now = default(DateTime);
            bool flag;
            bool flag2;
            // Holds one flag per configuration slot, and a flag becomes true when the matching
            // column name is found. There are 35 slots, but only slots 0 to 30 are written by the
            // mapping below. Slots that no column sets and that have no case in the check loop
            // stay false and produce no message.
            bool[] array = new bool[35];
            // Limits the trial: with more than 10 rows and ValidFlags[21] false, the method shows
            // a warning and returns before any UI reset or database access. For example, RowCount
            // 11 with the flag off stops here, while RowCount 10 continues.
            if (SessionState.RowCount > 10 && !SessionState.ValidFlags[21])
            {
                MessageBox.Show("试用版限制只能转换10条数据", "系统信息", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // The start time is taken here so that the duration shown after the last bill covers
            // validation, preprocessing and saving.
            now = DateTime.Now;
            // Clears both logs and writes the validation headers. Each Refresh forces a repaint
            // right away because the UI thread stays busy until the method returns.
            ParentForm.Lb.Visible = true;
            ParentForm.Txterr.Text = "";
            ParentForm.txtlog.Text = "";
            ParentForm.Lb.Text = "开始合法性校验..";
            ParentForm.Txterr.Text += "检查服务器地址和账套参数是否合法" + Environment.NewLine;
            ParentForm.Txterr.Text += "-----------------------------------------------------------------------" + Environment.NewLine;
            ParentForm.Txterr.Refresh();
            ParentForm.txtlog.Text += "检查服务器地址和账套参数是否合法" + Environment.NewLine;
            ParentForm.txtlog.Text += "--------------" + Environment.NewLine;
            ParentForm.txtlog.Refresh();
            // flag is the overall success marker. It starts true here and any missing
            // configuration column clears it.
            flag = true;
            ParentForm.Lb.Refresh();
            ParentForm.Refresh();
            // The connection string is whatever SessionState.ServerVersion holds. The using block
            // disposes the connection even if a query throws.
            using (OleDbConnection connection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion)))
            {
                connection.Open();
                // OleDb binds "?" placeholders by position and ignores parameter names, so the
                // name "@facCode" has no effect. The single added value is the factory code from
                // SessionState.ClientVersion.
                string Expression = "select * from MS_GXSJK.[dbo].[vip_LogIntface_config] where facCode=?";
                OleDbCommand oleDbCommand = new OleDbCommand(Convert.ToString(Expression), connection);
                oleDbCommand.Parameters.AddWithValue("@facCode", Convert.ToString(SessionState.ClientVersion));
                OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
                DataTable dataTable = new DataTable();
                // Only the column schema of this result is inspected, never the row values. The
                // check therefore gives the same outcome whether or not a row matches the factory
                // code.
                dataTable.Load(oleDbDataReader);
                // num9 is the last column index, and the loop condition uses "<=", so every column
                // from 0 to Count - 1 is visited.
                int num9 = dataTable.Columns.Count - 1;
                int index = 0;
                while (index <= num9)
                {
                    string columnName = dataTable.Columns[index].ColumnName;
                    if (columnName != null)
                    {
                        // The name-to-case map is rebuilt for each column and is case-sensitive
                        // (default string comparer). A column named "lin_k3_server" therefore
                        // matches nothing and leaves its slot false.
                        Dictionary<string, int> dictionary = new Dictionary<string, int>(29);
                        dictionary.Add("LIN_WMS_SERVER", 0);
                        dictionary.Add("LIN_FACCODE", 1);
                        dictionary.Add("LIN_PICSERVER", 2);
                        dictionary.Add("LIN_PICSERVER_PASSWORD", 3);
                        dictionary.Add("LIN_PICSERVER_USER", 4);
                        dictionary.Add("LIN_KANGS_PROCEDURE", 5);
                        dictionary.Add("LIN_DB_IP", 6);
                        dictionary.Add("LIN_DB_PASSWORD", 7);
                        dictionary.Add("LIN_DB_USER", 8);
                        dictionary.Add("LIN_DB_TBNAME", 9);
                        dictionary.Add("LIN_ENABLED", 10);
                        dictionary.Add("LIN_ISHYSTM", 11);
                        dictionary.Add("LIN_HYSTM_SERVER", 12);
                        dictionary.Add("LIN_HYSTM_PASSWORD", 13);
                        dictionary.Add("LIN_HYSTM_USER", 14);
                        dictionary.Add("LIN_HYSTM_TBNAME", 15);
                        dictionary.Add("LIN_KANGS_SZORDER", 16);
                        dictionary.Add("LIN_HYSTM_SZORDER", 17);
                        dictionary.Add("LIN_K3_SERVER", 18);
                        dictionary.Add("LIN_K3_ACCOUNTID", 19);
                        dictionary.Add("LIN_K3_TOKEN", 20);
                        dictionary.Add("LIN_K3_USER", 21);
                        dictionary.Add("LIN_K3_PWD", 22);
                        dictionary.Add("LIN_K3_DEP", 23);
                        dictionary.Add("LIN_K3_PROCEDURE", 24);
                        dictionary.Add("LIN_K3_SZORDER", 25);
                        dictionary.Add("LIN_DATETIME", 26);
                        dictionary.Add("LIN_ACKDATETIME", 27);
                        dictionary.Add("LIN_RESERVED", 28);
                        int value;
                        // Column names not in the map are ignored, so extra columns in the table
                        // never cause a failure.
                        if (dictionary.TryGetValue(columnName, out value))
                        {
                            // Translates the map's case number into an array slot. The numbers are
                            // not always equal: case 3 sets slot 4, case 4 sets slot 3, and from
                            // case 22 on the slot is shifted (22→23, 23→24, 24→25, 25→27, 26→28,
                            // 27→29, 28→30). The check loop below is keyed by slot, so any change
                            // here must be mirrored there. For example, LIN_K3_PWD (case 22) sets
                            // slot 23, which is reported under case 23.
                            switch (value)
                            {
                                case 0:
                                    array[0] = true;
                                    break;
                                case 1:
                                    array[1] = true;
                                    break;
                                case 2:
                                    array[2] = true;
                                    break;
                                case 3:
                                    array[4] = true;
                                    break;
                                case 4:
                                    array[3] = true;
                                    break;
                                case 5:
                                    array[5] = true;
                                    break;
                                case 6:
                                    array[6] = true;
                                    break;
                                case 7:
                                    array[7] = true;
                                    break;
                                case 8:
                                    array[8] = true;
                                    break;
                                case 9:
                                    array[9] = true;
                                    break;
                                case 10:
                                    array[10] = true;
                                    break;
                                case 11:
                                    array[11] = true;
                                    break;
                                case 12:
                                    array[12] = true;
                                    break;
                                case 13:
                                    array[13] = true;
                                    break;
                                case 14:
                                    array[14] = true;
                                    break;
                                case 15:
                                    array[15] = true;
                                    break;
                                case 16:
                                    array[16] = true;
                                    break;
                                case 17:
                                    array[17] = true;
                                    break;
                                case 18:
                                    array[18] = true;
                                    break;
                                case 19:
                                    array[19] = true;
                                    break;
                                case 20:
                                    array[20] = true;
                                    break;
                                case 21:
                                    array[21] = true;
                                    break;
                                case 22:
                                    array[23] = true;
                                    break;
                                case 23:
                                    array[24] = true;
                                    break;
                                case 24:
                                    array[25] = true;
                                    break;
                                case 25:
                                    array[27] = true;
                                    break;
                                case 26:
                                    array[28] = true;
                                    break;
                                case 27:
                                    array[29] = true;
                                    break;
                                case 28:
                                    array[30] = true;
                                    break;
                            }
                        }
                    }
                    index++;
                }

                // Slot 3 is forced true after the scan, so the check loop never reports it,
                // whatever columns were read.
                array[3] = true;

                #region 检查配置
                // Walks every slot. Each false slot that has a case appends one message and clears
                // flag, so the user sees every missing column in one run instead of only the
                // first. False slots with no case (22, 26 and 31 to 34) are skipped silently.
                for (int i = 0; i <= array.Length - 1; i++)
                {
                    if (!array[i])
                    {
                        switch (i)
                        {
                            case 0:
                                ParentForm.Txterr.Text += "配置表中需要启用如下字段名[LIN_WMS_SERVER]" + Environment.NewLine;
                                flag = false;
                                break;
                            case 1:
                                ParentForm.Txterr.Text += "配置表中需要启用如下字段名[LIN_FACCODE]" + Environment.NewLine;
                                flag = false;
                                break;
                            case 2:
                                ParentForm.Txterr.Text += "配置表中需要启用如下字段名[LIN_PICSERVER]" + Environment.NewLine;
                                flag = false;
                                break;
                            case 3:
                                ParentForm.Txterr.Text += "配置表中需要启用如下字段名[LIN_PICSERVER_PASSWORD]" + Environment.NewLine;
                                flag = false;
                                break;
                            case 4:
                                ParentForm.Txterr.Text += "配置表中需要启用如下字段名[LIN_PICSERVER_USER]" + Environment.NewLine;
                                flag = false;
                                break;
                            case 5:
                                ParentForm.Txterr.Text += "配置表中需要启用如下字段名[LIN_KANGS_PROCEDURE]" + Environment.NewLine;
                                flag = false;
                                break;
                            case 6:
                                ParentForm.Txterr.Text += "配置表中需要启用如下字段名[LIN_DB_IP]" + Environment.NewLine;
                                flag = false;
                                break;
                            case 7:
                                ParentForm.Txterr.Text += "配置表中需要启用如下字段名[LIN_DB_PASSWORD]" + Environment.NewLine;
                                flag = false;
                                break;
                            case 8:
                                ParentForm.Txterr.Text += "配置表中需要启用如下字段名[LIN_DB_USER]" + Environment.NewLine;
                                flag = false;
                                break;
                            case 9:
                                ParentForm.Txterr.Text += "配置表中需要启用如下字段名[LIN_DB_TBNAME]" + Environment.NewLine;
                                flag = false;
                                break;
                            case 10:
                                ParentForm.Txterr.Text += "配置表中需要启用如下字段名[LIN_ENABLED]" + Environment.NewLine;
                                flag = false;
                                break;
                            case 11:
                                ParentForm.Txterr.Text += "配置表中需要启用如下字段名[LIN_ISHYSTM]" + Environment.NewLine;
                                flag = false;
                                break;
                            case 12:
                                ParentForm.Txterr.Text += "配置表中需要启用如下字段名[LIN_HYSTM_SERVER]" + Environment.NewLine;
                                flag = false;
                                break;
                            case 13:
                                ParentForm.Txterr.Text += "配置表中需要启用如下字段名[LIN_HYSTM_PASSWORD]" + Environment.NewLine;
                                flag = false;
                                break;
                            case 14:
                                ParentForm.Txterr.Text += "配置表中需要启用如下字段名[LIN_HYSTM_USER]" + Environment.NewLine;
                                flag = false;
                                break;
                            case 15:
                                ParentForm.Txterr.Text += "配置表中需要启用如下字段名[LIN_HYSTM_TBNAME]" + Environment.NewLine;
                                flag = false;
                                break;
                            case 16:
                                ParentForm.Txterr.Text += "配置表中需要启用如下字段名[LIN_KANGS_SZORDER]" + Environment.NewLine;
                                flag = false;
                                break;
                            case 17:
                                ParentForm.Txterr.Text += "配置表中需要启用如下字段名[LIN_HYSTM_SZORDER]" + Environment.NewLine;
                                flag = false;
                                break;
                            case 18:
                                ParentForm.Txterr.Text += "配置表中需要启用如下字段名[LIN_K3_SERVER]" + Environment.NewLine;
                                flag = false;
                                break;
                            case 19:
                                ParentForm.Txterr.Text += "配置表中需要启用如下字段名[LIN_K3_ACCOUNTID]" + Environment.NewLine;
                                flag = false;
                                break;
                            case 20:
                                ParentForm.Txterr.Text += "配置表中需要启用如下字段名[LIN_K3_TOKEN]" + Environment.NewLine;
                                flag = false;
                                break;
                            case 21:
                                ParentForm.Txterr.Text += "配置表中需要启用如下字段名[LIN_K3_USER]" + Environment.NewLine;
                                flag = false;
                                break;
                            case 23:
                                ParentForm.Txterr.Text += "配置表中需要启用如下字段名[LIN_K3_PWD]" + Environment.NewLine;
                                flag = false;
                                break;
                            case 24:
                                ParentForm.Txterr.Text += "配置表中需要启用如下字段名[LIN_K3_DEP]" + Environment.NewLine;
                                flag = false;
                                break;
                            case 25:
                                ParentForm.Txterr.Text += "配置表中需要启用如下字段名[LIN_K3_PROCEDURE]" + Environment.NewLine;
                                flag = false;
                                break;
                            case 27:
                                ParentForm.Txterr.Text += "配置表中需要启用如下字段名[LIN_K3_SZORDER]" + Environment.NewLine;
                                flag = false;
                                break;
                            case 28:
                                ParentForm.Txterr.Text += "配置表中需要启用如下字段名[LIN_K查询配置表DATETIME]" + Environment.NewLine;
                                flag = false;
                                break;
                            case 29:
                                ParentForm.Txterr.Text += "配置表中需要启用如下字段名[LIN_WMS_SERVER]" + Environment.NewLine;
                                flag = false;
                                break;
                            case 30:
                                ParentForm.Txterr.Text += "配置表中需要启用如下字段名[LIN_FACCODE]" + Environment.NewLine;
                                flag = false;
                                break;
                        }
                    }
                }
                #endregion

                // The table and reader are released before the connection closes at the end of the
                // using block.
                dataTable.Dispose();
                oleDbDataReader.Close();
            }
            // If validation failed, the method shows a prompt to correct the base parameters,
            // switches to tab index 2 and ends without touching any data.
            if (!flag)
            {
                ParentForm.Lb.Text = "";
                MessageBox.Show("系统提示：请修改正确的基础参数再试", "异常:");
                ParentForm.Lb.Text = "";
                ParentForm.Lb.Refresh();
                ParentForm.MainTabControl.SelectedIndex = 2;
                ParentForm.Refresh();
            }
            else
            {
                // flag is reused from here on to record whether any preprocessing row failed.
                flag = true;
                ParentForm.TxtAbort.Text = "从数据源MS_GXSJK服务器的t_EEB_SOInfo_temp里获取数据...";
                ParentForm.MainTabControl.SelectedIndex = 1;

                #region 1.单据预处理
                // Preprocessing runs only when SessionState.IsApproved is set. Otherwise control
                // goes straight to the WebApi stage.
                if (SessionState.IsApproved)
                {
                    using (OleDbConnection connection2 = new OleDbConnection(Convert.ToString(SessionState.ServerVersion)))
                    {
                        connection2.Open();
                        // Selects pending sales rows (Treat '0' or '1') for this factory code in
                        // Ext_5. The command runs twice: DataTable.Load counts the rows and closes
                        // the first reader, and the second execution streams the same query. This
                        // way the progress bar maximum is known before the loop starts.
                        string Expression2 = "Select * from MS_GXSJK.dbo.t_EEB_SOInfo_temp where (Treat='0' or Treat='1')   and Ext_5=?";
                        OleDbCommand oleDbCommand2 = new OleDbCommand(Convert.ToString(Expression2), connection2);
                        oleDbCommand2.Parameters.AddWithValue("@facCode", Convert.ToString(SessionState.ClientVersion));
                        OleDbDataReader oleDbDataReader2 = oleDbCommand2.ExecuteReader();
                        DataTable dataTable2 = new DataTable();
                        dataTable2.Load(oleDbDataReader2);
                        num2 = dataTable2.Rows.Count;
                        dataTable2.Dispose();
                        oleDbDataReader2 = oleDbCommand2.ExecuteReader();
                        // The progress bar and label are shown only when rows exist. With zero
                        // rows the loop below does not run.
                        if (num2 > 0)
                        {
                            ParentForm.ProgressIndicator.Maximum = num2;
                            ParentForm.ProgressIndicator.Visible = true;
                            ParentForm.Lb.Visible = true;
                        }
                        long num10 = 0;
                        ParentForm.Lb.Text = "正在转换数据...";
                        ParentForm.Lb.Refresh();
                        // Each row goes to ErpGateway.TryLoadBill2 with "GetSaleOut", the psVcPno
                        // and datetime columns, and IntSettings2.BatchSize. A false result logs
                        // the number and marks the run as failed, but the loop keeps going, so one
                        // bad row does not stop the rest.
                        while (oleDbDataReader2.Read())
                        {
                            num10++;
                            ParentForm.ProgressIndicator.Value = (int)num10;
                            ParentForm.ProgressIndicator.Refresh();
                            Application.DoEvents();
                            flag2 = ErpGateway.TryLoadBill2("GetSaleOut", Convert.ToString(oleDbDataReader2["psVcPno"]), Convert.ToString(oleDbDataReader2["datetime"]), IntSettings2.BatchSize);
                            if (!flag2)
                            {
                                // After the failing number is appended, the caret is placed at the
                                // end of Txterr and scrolled into view so the newest line is
                                // visible on tab index 2.
                                TextBox txterr = ParentForm.Txterr;
                                txterr.Text = txterr.Text + "[WMS采集中]:" + Convert.ToString(oleDbDataReader2["psvcPno"]) + Environment.NewLine;
                                ParentForm.Txterr.Refresh();
                                ParentForm.MainTabControl.SelectedIndex = 2;
                                ParentForm.Txterr.Focus();
                                ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                                ParentForm.Txterr.ScrollToCaret();
                                flag = false;
                                Application.DoEvents();
                            }
                        }
                        // The reader must be closed before the shared command runs again on this
                        // connection.
                        oleDbDataReader2.Close();
                        ParentForm.ProgressIndicator.Visible = false;
                        // The command is reused with new text. Its Parameters collection still
                        // holds the one facCode value, and every later query in this block has
                        // exactly one "?" bound to it. A query that adds a second placeholder
                        // would need another parameter added in the same position.
                        Expression2 = "Select * from MS_GXSJK.dbo.t_EEB_SOInfo_Hist";
                        Expression2 = Expression2 + " where Ext_5=?";
                        oleDbCommand2.CommandText = Convert.ToString(Expression2);
                        oleDbDataReader2 = oleDbCommand2.ExecuteReader();
                        ParentForm.Lb.Text = "正在转换数据...";
                        ParentForm.Lb.Refresh();
                        while (oleDbDataReader2.Read())
                        {
                            Application.DoEvents();
                            // The sales history pass passes the literal 1 as the last argument
                            // instead of a setting, and it shows no progress bar.
                            flag2 = ErpGateway.TryLoadBill2("GetSaleOut", Convert.ToString(oleDbDataReader2["psVcPno"]), Convert.ToString(oleDbDataReader2["datetime"]), 1);
                            if (!flag2)
                            {
                                TextBox txterr3 = ParentForm.Txterr;
                                txterr3.Text = txterr3.Text + "[历史WMS采集中]:" + Convert.ToString(oleDbDataReader2["psvcPno"]) + Environment.NewLine;
                                ParentForm.Txterr.Refresh();
                                ParentForm.MainTabControl.SelectedIndex = 2;
                                ParentForm.Txterr.Focus();
                                ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                                ParentForm.Txterr.ScrollToCaret();
                                flag = false;
                                Application.DoEvents();
                            }
                        }
                        oleDbDataReader2.Close();
                        // The EEB_SOInfo_temp pass filters on Ext_7 instead of Ext_5, counts and
                        // then streams the rows like the first pass, and passes
                        // IntSettings2.PollIntervalMs as the last argument.
                        Expression2 = "Select * from MS_GXSJK.dbo.EEB_SOInfo_temp";
                        Expression2 = Expression2 + " where Ext_7=?";
                        oleDbCommand2.CommandText = Convert.ToString(Expression2);
                        oleDbDataReader2 = oleDbCommand2.ExecuteReader();
                        dataTable2 = new DataTable();
                        dataTable2.Load(oleDbDataReader2);
                        num2 = dataTable2.Rows.Count;
                        dataTable2.Dispose();
                        oleDbDataReader2 = oleDbCommand2.ExecuteReader();
                        if (num2 > 0)
                        {
                            ParentForm.ProgressIndicator.Maximum = num2;
                            ParentForm.ProgressIndicator.Visible = true;
                            ParentForm.Lb.Visible = true;
                        }
                        num10 = 0;
                        ParentForm.Lb.Text = "正在转换数据...";
                        ParentForm.Lb.Refresh();
                        while (oleDbDataReader2.Read())
                        {
                            Application.DoEvents();
                            num10++;
                            ParentForm.ProgressIndicator.Value = (int)num10;
                            ParentForm.ProgressIndicator.Refresh();
                            flag2 = ErpGateway.TryLoadBill2("GetSaleOut", Convert.ToString(oleDbDataReader2["psVcPno"]), Convert.ToString(oleDbDataReader2["datetime"]), IntSettings2.PollIntervalMs);
                            if (!flag2)
                            {
                                TextBox txterr5 = ParentForm.Txterr;
                                txterr5.Text = txterr5.Text + "[MS_GXSJK.dbo.EEB_SOInfo -- T-SQL④计算处理失败]Ext_公司码:" + Convert.ToString(oleDbDataReader2["psVcPno"]) + Environment.NewLine;
                                ParentForm.Txterr.Refresh();
                                ParentForm.MainTabControl.SelectedIndex = 2;
                                ParentForm.Txterr.Focus();
                                ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                                ParentForm.Txterr.ScrollToCaret();
                                flag = false;
                                Application.DoEvents();
                            }
                        }
                        oleDbDataReader2.Close();
                        ParentForm.ProgressIndicator.Visible = false;
                        // A failing row in this history pass logs only the bare psVcPno, with no
                        // bracketed prefix.
                        Expression2 = "Select * from MS_GXSJK.dbo.EEB_SOInfo_Hist";
                        Expression2 = Expression2 + " where Ext_7=?";
                        oleDbCommand2.CommandText = Convert.ToString(Expression2);
                        oleDbDataReader2 = oleDbCommand2.ExecuteReader();
                        ParentForm.Lb.Text = "正在转换数据...";
                        ParentForm.Lb.Refresh();
                        while (oleDbDataReader2.Read())
                        {
                            Application.DoEvents();
                            flag2 = ErpGateway.TryLoadBill2("GetSaleOut", Convert.ToString(oleDbDataReader2["psVcPno"]), Convert.ToString(oleDbDataReader2["datetime"]), 1);
                            if (!flag2)
                            {
                                TextBox txterr7 = ParentForm.Txterr;
                                txterr7.Text = txterr7.Text + Convert.ToString(oleDbDataReader2["psVcPno"]) + Environment.NewLine;
                                ParentForm.Txterr.Refresh();
                                ParentForm.MainTabControl.SelectedIndex = 2;
                                ParentForm.Txterr.Focus();
                                ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                                ParentForm.Txterr.ScrollToCaret();
                                flag = false;
                                Application.DoEvents();
                            }
                        }
                        oleDbDataReader2.Close();

                        // Goods-receipt staging rows are sent with "GetStockIn", using billNo and
                        // billType plus IntSettings2.TimeoutSeconds. This pass has no count and no
                        // progress bar.
                        Expression2 = "Select * from MS_GXSJK.dbo.t_EEB_GRInfo_Temp where (Treat='0' or Treat='1')";
                        Expression2 = Expression2 + " and Ext_5=?";
                        oleDbCommand2.CommandText = Convert.ToString(Expression2);
                        oleDbDataReader2 = oleDbCommand2.ExecuteReader();
                        ParentForm.Lb.Text = "数据转换中";
                        ParentForm.Lb.Refresh();
                        while (oleDbDataReader2.Read())
                        {
                            Application.DoEvents();
                            flag2 = ErpGateway.TryLoadBill2("GetStockIn", Convert.ToString(oleDbDataReader2["billNo"]), Convert.ToString(oleDbDataReader2["billType"]), IntSettings2.TimeoutSeconds);
                            if (!flag2)
                            {
                                TextBox txterr9 = ParentForm.Txterr;
                                txterr9.Text = txterr9.Text + "[WMS采集中]:" + Convert.ToString(oleDbDataReader2["billNo"]) + Environment.NewLine;
                                ParentForm.Txterr.Refresh();
                                ParentForm.MainTabControl.SelectedIndex = 2;
                                ParentForm.Txterr.Focus();
                                ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                                ParentForm.Txterr.ScrollToCaret();
                                flag = false;
                                Application.DoEvents();
                            }
                        }
                        oleDbDataReader2.Close();
                        // The goods-receipt history pass uses ErpGateway.QueryFirstValue, with the
                        // bill number first and the operation name second. An empty string result
                        // counts as a failure for that row.
                        Expression2 = "Select * from MS_GXSJK.dbo.t_EEB_GRInfo_Hist";
                        Expression2 = Expression2 + " where Ext_5=?";
                        oleDbCommand2.CommandText = Convert.ToString(Expression2);
                        oleDbDataReader2 = oleDbCommand2.ExecuteReader();
                        ParentForm.Lb.Text = "数据转换中...";
                        ParentForm.Lb.Refresh();
                        while (oleDbDataReader2.Read())
                        {
                            Application.DoEvents();
                            string billNumber = ErpGateway.QueryFirstValue(Convert.ToString(oleDbDataReader2["billNo"]), "GetStockIn", Convert.ToString(oleDbDataReader2["billType"]));
                            if (billNumber == "")
                            {
                                TextBox txterr11 = ParentForm.Txterr;
                                txterr11.Text = txterr11.Text + "[WMS采集历史]:" + Convert.ToString(oleDbDataReader2["billNo"]) + Environment.NewLine;
                                ParentForm.Txterr.Refresh();
                                ParentForm.MainTabControl.SelectedIndex = 2;
                                ParentForm.Txterr.Focus();
                                ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                                ParentForm.Txterr.ScrollToCaret();
                                flag = false;
                                Application.DoEvents();
                            }
                        }
                        oleDbDataReader2.Close();

                        // Only rows with revce_iswms = 0 go through "GetTH" here. Rows with
                        // revce_iswms = 1 and a positive revce_qty are the ones the WebApi stage
                        // later sends through SaveBill.
                        Expression2 = "Select * from MS_GXSJK.dbo.EEB_GRInfo_temp where (Treat='0' or Treat='1') and revce_iswms = 0";
                        Expression2 = Expression2 + " and Ext_7=?";
                        oleDbCommand2.CommandText = Convert.ToString(Expression2);
                        oleDbDataReader2 = oleDbCommand2.ExecuteReader();
                        ParentForm.Lb.Text = "采购退料单";
                        ParentForm.Lb.Refresh();
                        while (oleDbDataReader2.Read())
                        {
                            Application.DoEvents();
                            flag2 = ErpGateway.TryLoadBill2("GetTH", Convert.ToString(oleDbDataReader2["billNo"]), Convert.ToString(oleDbDataReader2["billType"]), IntSettings2.RetryCount);
                            if (!flag2)
                            {
                                TextBox txterr13 = ParentForm.Txterr;
                                txterr13.Text = txterr13.Text + "[WMS采集中]:" + Convert.ToString(oleDbDataReader2["billNo"]) + Environment.NewLine;
                                ParentForm.Txterr.Refresh();
                                ParentForm.MainTabControl.SelectedIndex = 2;
                                ParentForm.Txterr.Focus();
                                ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                                ParentForm.Txterr.ScrollToCaret();
                                flag = false;
                                Application.DoEvents();
                            }
                        }
                        oleDbDataReader2.Close();
                        ParentForm.Refresh();

                        // Stock bill rows are counted and then streamed like the sales passes.
                        // Each row is dispatched on its billtype column.
                        Expression2 = "Select * from MS_GXSJK.dbo.t_EEB_IcstockbillInfo_temp where (Treat='0' or Treat='1')";
                        Expression2 = Expression2 + " and Ext_7=?";
                        oleDbCommand2.CommandText = Convert.ToString(Expression2);
                        oleDbDataReader2 = oleDbCommand2.ExecuteReader();
                        dataTable2 = new DataTable();
                        dataTable2.Load(oleDbDataReader2);
                        num2 = dataTable2.Rows.Count;
                        dataTable2.Dispose();
                        oleDbDataReader2 = oleDbCommand2.ExecuteReader();
                        if (num2 > 0)
                        {
                            ParentForm.ProgressIndicator.Maximum = num2;
                            ParentForm.ProgressIndicator.Visible = true;
                            ParentForm.Lb.Visible = true;
                        }
                        num10 = 0;
                        ParentForm.Lb.Text = "移库单";
                        ParentForm.Lb.Refresh();
                        while (oleDbDataReader2.Read())
                        {
                            num10++;
                            ParentForm.ProgressIndicator.Value = (int)num10;
                            ParentForm.ProgressIndicator.Refresh();
                            string billType = oleDbDataReader2["billtype"].ToString();
                            // TypeQuantity goes to ErpGateway.TryLoadQuantities, TypeInfo to
                            // QueryBillInfo and TypeDetail to QueryBillDetail. Any other type hits
                            // continue, which skips the failure check after the progress bar has
                            // already advanced. The last two also overwrite the shared
                            // SessionState lookup fields. A DBNull id makes Convert.ToInt64 throw
                            // InvalidCastException, which ends the run.
                            switch (billType)
                            {
                                case "TypeQuantity":
                                    flag2 = ErpGateway.TryLoadQuantities(oleDbDataReader2["billno"].ToString(), Convert.ToInt64(oleDbDataReader2["id"]), oleDbDataReader2["entryId"].ToString());
                                    break;
                                case "TypeInfo":
                                    flag2 = QueryBillInfo(oleDbDataReader2["billno"].ToString(), Convert.ToInt64(oleDbDataReader2["id"]), oleDbDataReader2["entryId"].ToString());
                                    break;
                                case "TypeDetail":
                                    flag2 = QueryBillDetail(oleDbDataReader2["billno"].ToString(), Convert.ToInt64(oleDbDataReader2["id"]), oleDbDataReader2["entryId"].ToString());
                                    break;
                                default:
                                    continue;
                            }
                            if (!flag2)
                            {
                                TextBox txterr17 = ParentForm.Txterr;
                                txterr17.Text = txterr17.Text + "[WMS采集中]:" + Convert.ToString(oleDbDataReader2["billno"]) + Convert.ToString(oleDbDataReader2["billType"]) + Environment.NewLine;
                                ParentForm.Txterr.Refresh();
                                ParentForm.MainTabControl.SelectedIndex = 2;
                                ParentForm.Txterr.Focus();
                                ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                                ParentForm.Txterr.ScrollToCaret();
                                flag = false;
                                Application.DoEvents();
                            }
                        }
                        oleDbDataReader2.Close();
                        ParentForm.ProgressIndicator.Visible = false;
                        // If any preprocessing row failed, the method writes the
                        // stock-transfer-complete line, shows the completion box, switches to tab
                        // index 2 and returns. In that case no inbound bill is saved in this run.
                        if (!flag)
                        {
                            ParentForm.Lb.Text = "";
                            ParentForm.Txterr.Text += "7.移库单转换完成-------------------------------------" + Environment.NewLine;
                            ParentForm.Txterr.Refresh();
                            MessageBox.Show("恭喜,所有单据转换完成..", "提醒..");
                            ParentForm.MainTabControl.SelectedIndex = 2;
                            return;
                        }
                        oleDbCommand2.Dispose();
                    }
                }
                #endregion

                #region 2.开始调用K3 WebApi传递数据
                // Reached when IsApproved is false or when every preprocessing row succeeded.
                ParentForm.TxtAbort.Text = "开始调用WebApi存储过程传递数据(~ ̄▽ ̄)~ ...";
                ParentForm.MainTabControl.SelectedIndex = 1;
                using (OleDbConnection connection7 = new OleDbConnection(SessionState.ServerVersion))
                {
                    connection7.Open();
                    // t4 holds the pending goods-receipt rows that are flagged revce_iswms = 1
                    // with a positive revce_qty for this factory code. The two left joins keep t4
                    // rows with no category or supplier-map match. uflag adds both joined values
                    // after isnull, so a row with no match in either table gets 0.
                    string cmdText = "select t4.*, ";
                    cmdText += "( isnull(t2.uflag,0) + isnull(t1.addmaterial,0) ) as uflag , ";
                    cmdText += "dbo.m2tgstand2K3MSCode(t2.BxMarkCode, t4.materialBm) as TgMaterialCode, ";
                    cmdText += "dbo.m2bgstand2K3MSCode(dbo.ufnMaterialIsSizeTg(t4.org_number, t4.materialBm), 2) as BgMaterialCode ";
                    cmdText += "from ";
                    cmdText += "( ";
                    cmdText += "	select * from MS_GXSJK.dbo.t_EEB_GRInfo_Temp";
                    cmdText += "	where (Treat = '0' or Treat = '1') and revce_iswms = 1 and revce_qty > 0";
                    cmdText += "	and Ext_7 = ?";
                    cmdText += ") as t4 ";
                    cmdText += "left join MS_GXSJK.dbo.tb_DPCategory t2 on(t2.cateBm = t4.materialBm and t2.org_number = t4.org_number) ";
                    cmdText += "LEFT JOIN(select materialbm, org_number, addmaterial from MS_GXSJK.dbo.tb_Supplier_material_map AS t3) as t1 on t1.org_number = t4.org_number and t1.materialbm = t4.materialBm and t1.addmaterial = t4.materialBm";
                    cmdText += " ORDER BY pih,orderEntry asc";//升序，防止修改单价导致的差异
                    OleDbCommand selectCommand = new OleDbCommand(cmdText, connection7);
                    selectCommand.Parameters.AddWithValue("@facCode", Convert.ToString(SessionState.ClientVersion));
                    // As in preprocessing, the query runs once to fill a DataTable for the row
                    // count and again to stream the rows. DataTable.Load closes the first reader,
                    // which allows the second execution.
                    OleDbDataReader reader = selectCommand.ExecuteReader();
                    DataTable tempDt = new DataTable();
                    tempDt.Load(reader);
                    num2 = tempDt.Rows.Count;
                    tempDt.Dispose();
                    reader = selectCommand.ExecuteReader();
                    if (num2 > 0)
                    {
                        ParentForm.ProgressIndicator.Maximum = num2;
                        ParentForm.ProgressIndicator.Visible = true;
                        ParentForm.Lb.Visible = true;
                    }
                    // IsDirty is reset before the save loop begins.
                    SessionState.IsDirty = false;
                    // progress starts at 1 and increases after each row, so the label reads "1/3",
                    // "2/3", "3/3" for three rows and the last bar value equals the maximum.
                    long progress = 1;
                    while (reader.Read())
                    {
                        TextBox lb = ParentForm.Lb;
                        lb.Text = "正在处理第" + Convert.ToString(progress) + "/" + Convert.ToString(num2) + "行";
                        ParentForm.Lb.Refresh();
                        ParentForm.ProgressIndicator.Value = (int)progress;
                        ParentForm.ProgressIndicator.Refresh();
                        // The five key columns are passed to SaveBill, which reselects every
                        // staging row with the same key and sends them as one bill. A false result
                        // appends this row's billNo; SaveBill writes the ERP error text itself.
                        if (!SaveBill(Convert.ToString(reader["orderEntry"]), Convert.ToString(reader["materialBm"]), Convert.ToString(reader["orgNumber"]), Convert.ToString(reader["pih"]), Convert.ToString(reader["billType"])))
                        {
                            Application.DoEvents();
                            TextBox txterr19 = ParentForm.Txterr;
                            txterr19.Text = txterr19.Text + "采购入库处理单据号：" + Convert.ToString(reader["billNo"]) + Environment.NewLine;
                            ParentForm.Txterr.Refresh();
                        }
                        ParentForm.Refresh();
                        progress++;
                    }

                    #region 显示转换总用时
                    // DateDiff returns whole seconds, and the label shows minutes to two decimals.
                    // For example, 150 seconds gives 150 / 60 = 2.50.
                    num7 = DateAndTime.DateDiff(DateInterval.Second, now, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                    ParentForm.StatusLabel.Text = "用时 " + Strings.Format(num7 / 60.0, "#,0.00") + " 分钟";
                    ParentForm.ProgressIndicator.Visible = false;
                    ParentForm.Lb.Text = "";
                    #endregion
                    reader.Close();
                }
                #endregion
                ParentForm.Lb.Refresh();
            }
        }

        /// <summary>
        /// Builds one STK_InStock bill from every staging row matching the five key values, then
        /// saves, submits and audits it through K3CloudApiClient. It returns true only when the
        /// save response reports success. It returns false after a failed save, which it logs, and
        /// also returns false when login fails, without logging anything beyond the start line.
        /// </summary>
        private bool SaveBill(string orderEntry, string materialBm, string orgNumber, string pih, string inType)
        {
            TextBox obj = ParentForm.txtlog;
            obj.Text = obj.Text + Convert.ToString(DateTime.Now) + "> 开始创建采购入库单order_entry [" + orgNumber + "]\r\n";
            using (OleDbConnection connection = new OleDbConnection(SessionState.ServerVersion))
            {
                connection.Open();
                string cmdText = "Select * from MS_GXSJK.dbo.t_EEB_GRInfo_Temp";
                cmdText = cmdText + " where Ext_7=?";
                // The five "?" placeholders are bound by position, in this order: factory code
                // (Ext_7), materialBm, orderEntry, orgNumber, pih. The AddWithValue calls below
                // must stay in the same order.
                cmdText = cmdText + " and materialBm=? and orderEntry=? and orgNumber=? and pih=?";
                cmdText += " ORDER BY pih,orderEntry asc";
                OleDbCommand cmd = new OleDbCommand(cmdText, connection);
                cmd.Parameters.AddWithValue("@facCode", Convert.ToString(SessionState.ClientVersion));
                cmd.Parameters.AddWithValue("@materialBm", Convert.ToString(materialBm));
                cmd.Parameters.AddWithValue("@orderEntry", Convert.ToString(orderEntry));
                cmd.Parameters.AddWithValue("@orgNumber", Convert.ToString(orgNumber));
                cmd.Parameters.AddWithValue("@pih", Convert.ToString(pih));
                OleDbDataReader reader = cmd.ExecuteReader();

                // Every call creates a new client and logs in again. Only LoginResultType 1 leads
                // to building the bill.
                K3CloudApiClient _client = new K3CloudApiClient(SessionState.ServerAddress);
                string result = _client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
                JObject jsonRet = JObject.Parse(result);
                if (jsonRet["LoginResultType"].Value<int>() == 1)
                {
                    string FormId = "STK_InStock";
                    // Update fields are left empty, and FBillNo is requested back in the response.
                    // The save options below are added as JSON strings such as "true", not as JSON
                    // booleans.
                    JArray NeedUpDateFields = new JArray();
                    JArray NeedReturnFields = new JArray();
                    JObject returnField = new JObject();
                    returnField.Add("FieldName", "FBillNo");
                    NeedReturnFields.Add(returnField);

                    JObject JOjtype = new JObject();
                    JOjtype.Add("NeedUpDateFields", NeedUpDateFields);
                    JOjtype.Add("NeedReturnFields", NeedReturnFields);
                    JOjtype.Add("IsDeleteEntry", "true");
                    JOjtype.Add("SubSystemId", "");
                    JOjtype.Add("IsVerifyBaseDataField", "false");
                    JOjtype.Add("IsEntryBatchFill", "true");
                    JOjtype.Add("ValidateFlag", "true");
                    JOjtype.Add("NumberSearch", "true");
                    JOjtype.Add("IsAutoSubmitAndAudit", "true");
                    JOjtype.Add("InterationFlags", "");
                    JOjtype.Add("IgnoreInterationFlag", "");

                    // JOparameters is the bill model. appsqlFlag is added only when
                    // SessionState.Priority is 0.
                    JObject JOparameters = new JObject();
                    JOparameters.Add("appsql", 0);
                    if (SessionState.Priority == 0)
                    {
                        JOparameters.Add("appsqlFlag", orgNumber);
                    }
                    string FRelatedParty = materialBm;
                    JOparameters.Add("FRelatedParty", FRelatedParty);

                    // The same FSrcRelaInfo object is added under several keys. Json.NET copies a
                    // token that already has a parent when it is added again, so each key ends up
                    // with its own copy carrying the orderEntry value.
                    JObject FSrcRelaInfo = new JObject();
                    FSrcRelaInfo.Add("FDetailID", orderEntry);
                    JOparameters.Add("FSrcVAY", FSrcRelaInfo);
                    JOparameters.Add("FSrcRelaInfo", FSrcRelaInfo);

                    JObject JODATE = new JObject();
                    JODATE.Add("FDetailID", pih);
                    JOparameters.Add("FDate", JODATE);

                    JObject JOPD = new JObject();
                    // FFlag comes from ErpGateway.QueryFirstInt applied to the bill type passed in
                    // as inType.
                    JOPD.Add("FFlag", ErpGateway.QueryFirstInt(inType));
                    JOparameters.Add("FPD", JOPD);
                    JOparameters.Add("HeadField1", JOPD);
                    JOparameters.Add("FDestRelaInfo", FSrcRelaInfo);
                    JOparameters.Add("HeadField2", JODATE);
                    JOparameters.Add("HeadField3", JODATE);
                    JOparameters.Add("HeadField4", "HeadValue1");
                    JOparameters.Add("HeadField5", false);

                    // subEntity is filled only from the first row, while JAprocedure gets one
                    // entry object for every row read. If no row matches, the header fields and
                    // subEntity are never added, and an empty procedure array is still saved.
                    JObject subEntity = new JObject();
                    JArray JAprocedure = new JArray();
                    short rowIndex = 0;
                    while (reader.Read())
                    {
                        rowIndex++;
                        JObject jprocedure = new JObject();
                        // Header and sub-entity values come from the first row only. Later rows
                        // add only their entry.
                        if (rowIndex == 1)
                        {
                            JObject head1 = new JObject();
                            head1.Add("FDetailID", Convert.ToString(reader["HeadColumn1"]));
                            JOparameters.Add("HeadField6", head1);

                            JObject head2 = new JObject();
                            head2.Add("FDetailID", Convert.ToString(reader["HeadColumn2"]));
                            JOparameters.Add("HeadField7", head2);
                            JOparameters.Add("HeadField8", head2);

                            JObject head3 = new JObject();
                            head3.Add("FDetailID", Convert.ToString(reader["HeadColumn3"]));
                            JOparameters.Add("HeadField9", head3);

                            JObject head4 = new JObject();
                            head4.Add("FDetailID", Convert.ToString(reader["HeadColumn4"]));
                            JOparameters.Add("HeadField10", head4);

                            JObject sub1 = new JObject();
                            sub1.Add("FDetailID", Convert.ToString(reader["HeadColumn5"]));
                            subEntity.Add("SubField1", sub1);
                            subEntity.Add("SubField2", FSrcRelaInfo);
                            subEntity.Add("SubField3", true);

                            JObject sub2 = new JObject();
                            sub2.Add("FDetailID", ErpGateway.FindBillNumber(orderEntry));
                            subEntity.Add("SubField4", sub2);

                            JObject sub3 = new JObject();
                            sub3.Add("FDetailID", Convert.ToString(reader["HeadColumn6"]));
                            subEntity.Add("SubField5", sub3);

                            JObject sub4 = new JObject();
                            sub4.Add("FDetailID", "SubValue1");
                            subEntity.Add("SubField6", sub4);

                            double exchangeRate = Convert.ToDouble(reader["HeadColumn7"]);
                            subEntity.Add("SubField7", exchangeRate);
                            subEntity.Add("SubField8", true);
                            JOparameters.Add("HeadField11", subEntity);

                            // Adds columns whose names start with a prefix. For "P1" it adds a
                            // plain string under the rest of the name; for "P2" it adds an
                            // FDetailID reference. For example, column "P1FNote" with value "abc"
                            // becomes "FNote":"abc", and "P2FStockId" with value "S01" becomes
                            // "FStockId":{"FDetailID":"S01"}. A column name shorter than two
                            // characters makes Substring throw, and a remaining name that matches
                            // an existing key makes JObject.Add throw.
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                string fieldName = reader.GetName(i);
                                if (fieldName.Substring(0, 2) == "P1")
                                {
                                    JOparameters.Add(fieldName.Substring(2, fieldName.Length - 2), Convert.ToString(reader[fieldName]));
                                }
                                if (fieldName.Substring(0, 2) == "P2")
                                {
                                    JObject reference = new JObject();
                                    reference["FDetailID"] = Convert.ToString(reader[fieldName]);
                                    JOparameters.Add(fieldName.Substring(2, fieldName.Length - 2), reference);
                                }
                            }
                        }

                        // Builds one bill entry from the current row, using fixed values,
                        // StringSettings references and reader columns.
                        jprocedure.Add("EntryField1", "EntryValue1");
                        JObject material = new JObject();
                        material.Add("FDetailID", Convert.ToString(reader["EntryColumn1"]));
                        jprocedure.Add("EntryField2", material);
                        // The result of this TryLoadBill2 call is not used; the entry is built the
                        // same way whatever it returns.
                        ErpGateway.TryLoadBill2("EntryValue2", Convert.ToString(reader["EntryColumn2"]), Convert.ToString(reader["EntryColumn3"]), IntSettings2.PollIntervalMs);

                        JObject region = new JObject();
                        region.Add("FDetailID", StringSettings.RegionCode);
                        jprocedure.Add("EntryField3", region);
                        jprocedure.Add("EntryField4", region);

                        JObject endpoint = new JObject();
                        endpoint.Add("FDetailID", StringSettings.EndpointUrl);
                        jprocedure.Add("EntryField5", endpoint);

                        double qty = Convert.ToDouble(reader["EntryColumn4"]);
                        double price = Convert.ToDouble(reader["EntryColumn5"]);
                        jprocedure.Add("EntryField6", qty);
                        // The tax-exclusive price divides EntryColumn6 by one plus the
                        // EntryColumn7 percentage. For example, 113 with 13 gives 113 / 1.13 =
                        // 100. A rate of 0 leaves the price unchanged.
                        double netPrice = Convert.ToDouble(reader["EntryColumn6"]) / (1d + Convert.ToDouble(reader["EntryColumn7"]) / 100d);
                        jprocedure.Add("EntryField7", netPrice);
                        double amount = Convert.ToDouble(reader["EntryColumn8"]);
                        jprocedure.Add("EntryField8", amount);
                        // Each entry gets exactly one of the two flags, depending on whether the
                        // EntryColumn8 amount is exactly zero.
                        if (amount == 0d)
                        {
                            jprocedure.Add("EntryField9", true);
                        }
                        else
                        {
                            jprocedure.Add("EntryField10", false);
                        }
                        jprocedure.Add("EntryField11", "EntryValue3");
                        jprocedure.Add("EntryField12", FSrcRelaInfo);

                        // Convert.ToString turns DBNull into an empty string, so a null
                        // EntryColumn9 leaves EntryField13 out instead of sending an empty
                        // reference.
                        string text = Convert.ToString(reader["EntryColumn9"]);
                        if (text != "")
                        {
                            JObject stock = new JObject();
                            stock.Add("FDetailID", text);
                            jprocedure.Add("EntryField13", stock);
                        }
                        // EntryField14 and EntryField15 are added together, and only when
                        // EntryColumn10 is not empty.
                        text = Convert.ToString(reader["EntryColumn10"]);
                        if (text != "")
                        {
                            jprocedure.Add("EntryField14", text);
                            jprocedure.Add("EntryField15", Convert.ToString(reader["EntryColumn11"]));
                        }
                        // Convert.ToInt16 throws on DBNull and on values outside -32768 to 32767.
                        short status = Convert.ToInt16(reader["EntryColumn12"]);
                        jprocedure.Add("EntryField16", status);

                        JObject unit = new JObject();
                        unit.Add("FDetailID", Convert.ToString(reader["EntryColumn13"]));
                        jprocedure.Add("EntryField17", unit);

                        JObject fixedReference = new JObject();
                        fixedReference.Add("FDetailID", "EntryValue4");
                        jprocedure.Add("EntryField18", fixedReference);

                        string note = Convert.ToString(reader["EntryColumn14"]);
                        jprocedure.Add("EntryField19", note);

                        JObject profile = new JObject();
                        profile.Add("FDetailID", StringSettings.ProfileName);
                        jprocedure.Add("EntryField20", profile);

                        double baseQty = Convert.ToDouble(reader["EntryColumn15"]);
                        jprocedure.Add("EntryField21", baseQty);
                        jprocedure.Add("EntryField22", price);
                        jprocedure.Add("EntryField23", price);
                        jprocedure.Add("EntryField24", false);
                        jprocedure.Add("EntryField25", false);
                        double extraQty = Convert.ToDouble(reader["EntryColumn16"]);
                        jprocedure.Add("EntryField26", extraQty);
                        jprocedure.Add("EntryField27", false);
                        jprocedure.Add("EntryField28", false);

                        // Each link type first runs a lookup and then adds link fields only if
                        // SessionState.StartTicks is nonzero at that point. QueryBillInfo and
                        // QueryBillDetail set it to 0 when their query finds no row. A link type
                        // that matches no case adds no link fields.
                        string linkType = reader["EntryColumn17"].ToString();
                        switch (linkType)
                        {
                            case "LinkType1":
                                ErpGateway.TryLoadQuantities(reader["EntryColumn18"].ToString(), Convert.ToInt64(reader["EntryColumn19"]), reader["EntryColumn20"].ToString());
                                if (SessionState.StartTicks != 0L)
                                {
                                    jprocedure.Add("EntryField29", "LinkValue1");
                                    jprocedure.Add("EntryField30", "LinkValue2");
                                    jprocedure.Add("EntryField31", reader["EntryColumn21"].ToString());
                                    jprocedure.Add("EntryField32", reader["EntryColumn22"].ToString());
                                    jprocedure.Add("EntryField33", SessionState.EndTicks);
                                    JArray links = new JArray();
                                    JObject link = new JObject();
                                    // LoadRates overwrites DiscountRate and TaxRate just before
                                    // they are written. Type-one entries therefore use freshly
                                    // queried rates, while the other two types use the rates
                                    // stored by QueryBillInfo or QueryBillDetail.
                                    LoadRates(SessionState.StartTicks, SessionState.EndTicks);
                                    jprocedure.Add("EntryField34", (double)SessionState.DiscountRate);
                                    jprocedure.Add("EntryField35", (double)SessionState.TaxRate);
                                    link.Add("LinkField1", "LinkValue3");
                                    link.Add("LinkField2", "LinkValue4");
                                    link.Add("LinkField3", SessionState.StartTicks);
                                    link.Add("LinkField4", SessionState.EndTicks);
                                    link.Add("LinkField5", (double)SessionState.TaxRate);
                                    link.Add("LinkField6", price);
                                    links.Add(link);
                                    jprocedure.Add("EntryField36", links);
                                }
                                break;
                            case "LinkType2":
                                // The boolean result is not used. Only the SessionState values it
                                // leaves behind affect the entry.
                                QueryBillInfo(reader["EntryColumn18"].ToString(), Convert.ToInt64(reader["EntryColumn19"]), reader["EntryColumn20"].ToString());
                                if (SessionState.StartTicks != 0L)
                                {
                                    jprocedure.Add("EntryField29", "LinkValue5");
                                    jprocedure.Add("EntryField30", "LinkValue6");
                                    jprocedure.Add("EntryField31", reader["EntryColumn21"].ToString());
                                    jprocedure.Add("EntryField32", SessionState.ContactPhone);
                                    jprocedure.Add("EntryField33", SessionState.ElapsedTicks);
                                    JArray links = new JArray();
                                    JObject link = new JObject();
                                    jprocedure.Add("EntryField34", (double)SessionState.DiscountRate);
                                    jprocedure.Add("EntryField35", (double)SessionState.TaxRate);
                                    link.Add("LinkField1", "LinkValue7");
                                    link.Add("LinkField2", "LinkValue8");
                                    link.Add("LinkField3", SessionState.StartTicks);
                                    link.Add("LinkField4", SessionState.EndTicks);
                                    link.Add("LinkField5", (double)SessionState.TaxRate);
                                    link.Add("LinkField6", price);
                                    links.Add(link);
                                    jprocedure.Add("EntryField36", links);
                                }
                                break;
                            case "LinkType3":
                                QueryBillDetail(reader["EntryColumn18"].ToString(), Convert.ToInt64(reader["EntryColumn19"]), reader["EntryColumn20"].ToString());
                                if (SessionState.StartTicks != 0L)
                                {
                                    jprocedure.Add("EntryField29", "LinkValue9");
                                    jprocedure.Add("EntryField30", "LinkValue10");
                                    jprocedure.Add("EntryField31", reader["EntryColumn21"].ToString());
                                    jprocedure.Add("EntryField32", SessionState.ContactPhone);
                                    jprocedure.Add("EntryField33", SessionState.ElapsedTicks);
                                    JArray links = new JArray();
                                    JObject link = new JObject();
                                    jprocedure.Add("EntryField34", (double)SessionState.DiscountRate);
                                    jprocedure.Add("EntryField35", (double)SessionState.TaxRate);
                                    link.Add("LinkField1", "LinkValue11");
                                    link.Add("LinkField2", "LinkValue12");
                                    link.Add("LinkField3", SessionState.StartTicks);
                                    link.Add("LinkField4", SessionState.EndTicks);
                                    link.Add("LinkField5", (double)SessionState.TaxRate);
                                    link.Add("LinkField6", price);
                                    links.Add(link);
                                    jprocedure.Add("EntryField36", links);
                                }
                                break;
                        }

                        // Same prefix rule as the header loop, but applied to every row: "P3"
                        // columns become plain string entry fields and "P4" columns become
                        // FDetailID references.
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            string fieldName = reader.GetName(i);
                            if (fieldName.Substring(0, 2) == "P3")
                            {
                                jprocedure.Add(fieldName.Substring(2, fieldName.Length - 2), Convert.ToString(reader[fieldName]));
                            }
                            if (fieldName.Substring(0, 2) == "P4")
                            {
                                JObject reference = new JObject();
                                reference["FDetailID"] = Convert.ToString(reader[fieldName]);
                                jprocedure.Add(fieldName.Substring(2, fieldName.Length - 2), reference);
                            }
                        }
                        JAprocedure.Add(jprocedure);
                    }
                    // The entry array and the model are attached only after the loop, so every
                    // row's entry is already collected when the payload is serialized.
                    JOparameters.Add("procedure", JAprocedure);
                    JOjtype.Add("Parameters", JOparameters);

                    // The payload is serialized without indentation. Every backslash followed by
                    // "o" in the text is then reduced to a plain "o".
                    string sendStr = JOjtype.ToString(Formatting.None, null);
                    sendStr = sendStr.Replace("\\o", "o");
                    string result2 = _client.Save(FormId, sendStr);
                    JObject jsonResp = JObject.Parse(result2);
                    // Success is read from Result.ResponseStatus.IsSuccess. A response missing any
                    // of these nodes throws a NullReferenceException instead of returning false.
                    if (jsonResp["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>())
                    {
                        // The new bill's Id and the first number in NumberArray are read from the
                        // response. That number is sent as {"Ids":"<number>"} to Submit and then
                        // to Audit.
                        int Id = jsonResp["Result"]["Id"].Value<int>();
                        JArray FNumberTbId = JArray.Parse(jsonResp["Result"]["NumberArray"].ToString());
                        string Ids = FNumberTbId[0]["Number"].ToString();

                        //提交
                        string sResults = _client.Submit(FormId, "{\"Ids\":\"" + Ids + "\"}");
                        //调用审核
                        sResults = _client.Audit(FormId, "{\"Ids\":\"" + Ids + "\"}");

                        // The Submit and Audit responses are not inspected, so the success line is
                        // logged and true is returned once the save succeeds.
                        TextBox txtlog = ParentForm.txtlog;
                        txtlog.Text = txtlog.Text + "--> 处理Ok,Id=" + Id + ",Number=" + Ids + "\r\n";
                        // When SessionState.IsPosted is set, the log is scrolled to its end and
                        // tab index 1 is selected so the result is shown.
                        if (SessionState.IsPosted)
                        {
                            ParentForm.txtlog.Focus();
                            ParentForm.txtlog.Select(ParentForm.txtlog.TextLength, 0);
                            ParentForm.txtlog.ScrollToCaret();
                            ParentForm.MainTabControl.SelectedIndex = 1;
                        }
                        return true;
                    }
                    // On failure, orgNumber goes to TxtAbort and only the first error message goes
                    // to Txterr. An empty Errors array makes the index throw.
                    TextBox txtAbort = ParentForm.TxtAbort;
                    txtAbort.Text = txtAbort.Text + orgNumber + "\r\n";
                    JArray Fwuliao = JArray.Parse(jsonResp["Result"]["ResponseStatus"]["Errors"].ToString());
                    string message = Fwuliao[0]["Message"].ToString();
                    ParentForm.Txterr.Text = ParentForm.Txterr.Text + "------对应物料编码物料名称,或Max账号中2K3物料Max编码！\r\n------" + message + "\r\n";
                    ParentForm.MainTabControl.SelectedIndex = 2;
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Logs in, then queries STK_InStock for FID using a filter built from billNo and id1. For
        /// example, "A1" and 5 give "BillNoFilterA1IdFilter5". With at least one row, the first six
        /// values of the first row go into SessionState and the method returns true. With no rows,
        /// all six fields are reset and it returns false. A failed login returns false and leaves
        /// the fields as they were.
        /// </summary>
        public bool QueryBillInfo(string billNo, long id1, string entryId)
        {
            string formId = "";
            string fieldKeys = "";
            string filter = "";
            K3CloudApiClient _client = new K3CloudApiClient(SessionState.ServerAddress);
            string result = _client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int num2 = JObject.Parse(result)["LoginResultType"].Value<int>();
            if (num2 == 1)
            {
                formId = "STK_InStock";
                fieldKeys = "FID";
                filter = "BillNoFilter" + billNo + "IdFilter" + id1;
                JObject query = new JObject();
                query.Add("QueryKey1", formId);
                query.Add("QueryKey2", fieldKeys);
                query.Add("QueryKey3", filter);
                query.Add("QueryKey4", "");
                query.Add("QueryKey5", 0);
                query.Add("QueryKey6", 0);
                query.Add("QueryKey7", 0);
                // Each inner list is one result row. The reads below expect at least six values in
                // the first row.
                List<List<object>> values = _client.ExecuteBillQuery(query.ToString(Formatting.None, null));
                if (values.Count >= 1)
                {
                    List<object> row1 = values[0];
                    // The column order is fixed: start ticks, end ticks, contact phone, elapsed
                    // ticks, tax rate, discount rate. SaveBill's link blocks read these fields
                    // right after this call returns.
                    SessionState.StartTicks = Convert.ToInt64(row1[0]);
                    SessionState.EndTicks = Convert.ToInt64(row1[1]);
                    SessionState.ContactPhone = Convert.ToString(row1[2]);
                    SessionState.ElapsedTicks = Convert.ToInt64(row1[3]);
                    SessionState.TaxRate = Convert.ToDouble(row1[4]);
                    SessionState.DiscountRate = Convert.ToDouble(row1[5]);
                    return true;
                }
                else
                {
                    // The zeroed StartTicks is what makes SaveBill skip the link fields for an
                    // entry whose lookup found nothing.
                    SessionState.StartTicks = 0L;
                    SessionState.EndTicks = 0L;
                    SessionState.ContactPhone = "";
                    SessionState.ElapsedTicks = 0L;
                    SessionState.TaxRate = 0d;
                    SessionState.DiscountRate = 0d;
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Works like QueryBillInfo but queries RTM_Material with an entry-level filter. For
        /// example, "A1", 5 and "7" give "BillNoFilterA1IdFilter5EntryIdFilter7FilterEnd". Only the
        /// first row is used when several come back, and it fills the same six SessionState fields.
        /// </summary>
        public bool QueryBillDetail(string billNo, long id, string entryId)
        {
            string formId = "";
            string fieldKeys = "";
            string filter = "";
            K3CloudApiClient _client = new K3CloudApiClient(SessionState.ServerAddress);
            string result = _client.ValidateLogin(SessionState.DatabaseAlias,
                                                 SessionState.TemplateName,
                                                 SessionState.LanguageCode,
                                                 SessionState.DefaultPort);
            int num2 = JObject.Parse(result)["LoginResultType"].Value<int>();
            if (num2 == 1)
            {
                formId = "RTM_Material";
                fieldKeys = "FID";
                filter = "BillNoFilter" + billNo + "IdFilter" + id + "EntryIdFilter" + entryId + "FilterEnd";
                JObject query = new JObject();
                query.Add("QueryKey1", formId);
                query.Add("QueryKey2", fieldKeys);
                query.Add("QueryKey3", filter);
                query.Add("QueryKey4", "");
                query.Add("QueryKey5", 0);
                query.Add("QueryKey6", 0);
                query.Add("QueryKey7", 0);
                List<List<object>> values = _client.ExecuteBillQuery(query.ToString(Formatting.None, null));
                if (values.Count >= 1)
                {
                    List<object> row1 = values[0];
                    SessionState.StartTicks = Convert.ToInt64(row1[0]);
                    SessionState.EndTicks = Convert.ToInt64(row1[1]);
                    SessionState.ContactPhone = Convert.ToString(row1[2]);
                    SessionState.ElapsedTicks = Convert.ToInt64(row1[3]);
                    SessionState.TaxRate = Convert.ToDouble(row1[4]);
                    SessionState.DiscountRate = Convert.ToDouble(row1[5]);
                    return true;
                }
                else
                {
                    SessionState.StartTicks = 0L;
                    SessionState.EndTicks = 0L;
                    SessionState.ContactPhone = "";
                    SessionState.ElapsedTicks = 0L;
                    SessionState.TaxRate = 0d;
                    SessionState.DiscountRate = 0d;
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Logs in and queries RTM_Material for the head and entry ids passed in, which SaveBill
        /// takes from StartTicks and EndTicks. Only a result of exactly one row sets the rates.
        /// Zero rows or more than one row reset both rates to 0, and a failed login leaves them
        /// unchanged.
        /// </summary>
        private void LoadRates(long headId, long entryId)
        {
            K3CloudApiClient _client = new K3CloudApiClient(SessionState.ServerAddress);
            string result = _client.ValidateLogin(SessionState.DatabaseAlias,
                                                 SessionState.TemplateName,
                                                 SessionState.LanguageCode,
                                                 SessionState.DefaultPort);
            int num2 = JObject.Parse(result)["LoginResultType"].Value<int>();
            if (num2 == 1)
            {
                string formId = "RTM_Material";
                string text6 = "FStatus,FExchangeRate,FCloseStatus,FExecuteStatus,FSupplyOrgId,FStockOrgId,FPriceControlType,FType,FIsPrice,FMaterialName,FMaterialId,FUnitID,FBaseUnitId,FCor";
                // For example, headId 10 and entryId 20 give the filter
                // "HeadIdFilter10EntryIdFilter20".
                string filter = "HeadIdFilter" + headId + "EntryIdFilter" + entryId;
                JObject query = new JObject();
                query.Add("QueryKey1", formId);
                query.Add("QueryKey2", text6);
                query.Add("QueryKey3", filter);
                query.Add("QueryKey4", "");
                query.Add("QueryKey5", 0);
                query.Add("QueryKey6", 0);
                query.Add("QueryKey7", 0);
                List<List<object>> values = _client.ExecuteBillQuery(query.ToString(Formatting.None, null));
                int num = values.Count;
                if (num == 1)
                {
                    List<object> row1 = values[0];
                    // The first value of the row goes to DiscountRate and the second to TaxRate,
                    // in that order.
                    SessionState.DiscountRate = Convert.ToDouble(row1[0]);
                    SessionState.TaxRate = Convert.ToDouble(row1[1]);
                }
                else
                {
                    SessionState.DiscountRate = 0d;
                    SessionState.TaxRate = 0d;
                }
            }
        }

        /// <summary>
        /// Must be assigned before RunSync or SaveBill runs, because every progress, log and tab
        /// update goes through this form.
        /// </summary>
        public K3Cloud数据接口.MainForm ParentForm;
    }
}
