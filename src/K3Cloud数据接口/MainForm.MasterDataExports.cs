/*
 * Handlers on the main form that read master data from a K3Cloud server and export it through
 * resultGrid, plus four handlers that start import or sync workers. Each export handler builds a
 * new API client from SessionState and logs in. Only when LoginResultType is 1 does it build a
 * bill query JSON, run it, fill resultGrid with a header row and one row per record, and call
 * ExportToExcel. The four workflow handlers share one sequence: clear SessionState.SortColumn,
 * show FrmOpenA modally, then start a worker with this form as owner when SessionState allows it.
 * No handler keeps state of its own between calls; they share only resultGrid and SessionState.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Newtonsoft.Json.Linq;
using App.Records;
using App.IntSettings;

namespace K3Cloud数据接口
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Exports materials (BD_MATERIAL) with eleven fields, and each field's grid column is its
        /// index in FieldKeys plus one. If login returns any LoginResultType other than 1, the
        /// method returns with no message and leaves the grid untouched.
        /// </summary>
        private void ExportBillReport(object sender, System.EventArgs e)
        {
            // A new client and a new login are made on every click, so no session carries over
            // from an earlier export.
            Kingdee.BOS.WebApi.Client.K3CloudApiClient client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(SessionState.ServerAddress);
            var loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int loginType = Newtonsoft.Json.Linq.JObject.Parse(loginResult)["LoginResultType"].Value<int>();
            if (loginType == 1)
            {
                string FormId = "BD_MATERIAL";
                string FieldKeys = "FMATERIALID,FNumber,FCreateDate,FCreatorId,FCreatorId.FUserID,FName,FMaterialGroup.FNumber,FMaterialGroup.FName,FMaterialGroup.FID,FMaterialGroup.FStandard,FMaterialGroup.FUnit";
                string FilterString = "";
                // Unless PollIntervalMs equals 1, only materials whose FCreateDate is later than
                // SessionState.CompanyName are queried. Single quotes in that value are doubled so
                // it stays inside the quoted literal; for example O'Neil becomes O''Neil. When
                // PollIntervalMs is 1, an empty filter is sent.
                if (IntSettings2.PollIntervalMs != 1)
                {
                    // FilterString is empty before this clause, so the clause starts with no
                    // connective.
                    FilterString = FilterString + "FCreateDate>'" + SessionState.CompanyName.Replace("'", "''") + "'";
                }

                string OrderString = "";
                // TopRowCount, StartRow and Limit are all sent as zero, with an empty OrderString,
                // so the query sets no ordering of its own.
                int TopRowCount = 0;
                int StartRow = 0;
                int Limit = 0;
                Newtonsoft.Json.Linq.JObject BillQueryObject = new Newtonsoft.Json.Linq.JObject();
                BillQueryObject.Add("FormId", FormId);
                BillQueryObject.Add("FieldKeys", FieldKeys);
                BillQueryObject.Add("FilterString", FilterString);
                BillQueryObject.Add("OrderString", OrderString);
                BillQueryObject.Add("TopRowCount", TopRowCount);
                BillQueryObject.Add("StartRow", StartRow);
                BillQueryObject.Add("Limit", Limit);
                // Serialized without indentation. The indexing below relies on each inner list
                // returned by ExecuteBillQuery holding its values in FieldKeys order.
                string jsonContent = BillQueryObject.ToString(Newtonsoft.Json.Formatting.None);
                List<List<object>> data = client.ExecuteBillQuery(jsonContent);
                // Adds one extra row for the headers at row 0, so 5 records give Rows = 6 with
                // data in rows 1 to 5. Cols is 12 because columns 1 to 11 hold the eleven fields.
                // An empty result leaves only the header row, and that is still exported.
                resultGrid.Rows = data.Count + 1;
                resultGrid.Cols = 12;
                for (int i = 0; i <= data.Count - 1; i++)
                {
                    List<object> rowValue = data[i];
                    resultGrid.Cell(i + 1, 1).Text = Conversions.ToString(rowValue[0]);
                    resultGrid.Cell(i + 1, 2).Text = Conversions.ToString(rowValue[1]);
                    resultGrid.Cell(i + 1, 3).Text = Conversions.ToString(rowValue[2]);
                    resultGrid.Cell(i + 1, 4).Text = Conversions.ToString(rowValue[3]);
                    resultGrid.Cell(i + 1, 5).Text = Conversions.ToString(rowValue[4]);
                    resultGrid.Cell(i + 1, 6).Text = Convert.ToString(rowValue[5]);
                    resultGrid.Cell(i + 1, 7).Text = Convert.ToString(rowValue[6]);
                    resultGrid.Cell(i + 1, 8).Text = Convert.ToString(rowValue[7]);
                    resultGrid.Cell(i + 1, 9).Text = Convert.ToString(rowValue[8]);
                    resultGrid.Cell(i + 1, 10).Text = Convert.ToString(rowValue[9]);
                    resultGrid.Cell(i + 1, 11).Text = Convert.ToString(rowValue[10]);
                }

                // Row 0 is never written by the loop, so setting headers after the data is safe.
                // The labels follow FieldKeys order: ID, code, create date, creator, creator user
                // ID, name, group code, group name, group ID, then specification and unit.
                resultGrid.Cell(0, 1).Text = "物料ID";
                resultGrid.Cell(0, 2).Text = "物料编码";
                resultGrid.Cell(0, 3).Text = "创建日期";
                resultGrid.Cell(0, 4).Text = "创建人";
                resultGrid.Cell(0, 5).Text = "创建人内码";
                resultGrid.Cell(0, 6).Text = "物料名称";
                resultGrid.Cell(0, 7).Text = "物料分组编码";
                resultGrid.Cell(0, 8).Text = "物料分组名称";
                resultGrid.Cell(0, 9).Text = "物料分组ID";
                resultGrid.Cell(0, 10).Text = "规格型号";
                resultGrid.Cell(0, 11).Text = "单位";
                resultGrid.DisplayRowNumber = true;
                // Only a true result shows the success box; a false result is not reported at all.
                var rst = resultGrid.ExportToExcel("", true, false);
                if (rst)
                {
                    MessageBox.Show("导出成功", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        /// <summary>
        /// Exports material groups (BD_MATERIALGROUP) with the same login, query and export steps
        /// as ExportBillReport.
        /// </summary>
        private void ExportBillSummary(object sender, System.EventArgs e)
        {
            Kingdee.BOS.WebApi.Client.K3CloudApiClient client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(SessionState.ServerAddress);
            var loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int loginType = Newtonsoft.Json.Linq.JObject.Parse(loginResult)["LoginResultType"].Value<int>();
            if (loginType == 1)
            {
                // 单据查询
                string FormId = "BD_MATERIALGROUP";
                // Four fields are requested, but only FLongNumber and FName are written to the
                // grid. Cols is 3, and column 0 holds the row number.
                string FieldKeys = "FParentID,FName,FMGroupID,FLongNumber";
                string FilterString = "";
                // Here TimeoutSeconds is the switch, and the filter compares FModifyDate rather
                // than FCreateDate. It still compares against SessionState.CompanyName with quotes
                // doubled.
                if (App.IntSettings.IntSettings2.TimeoutSeconds != 1)
                {
                    FilterString = FilterString + "FModifyDate>'" + SessionState.CompanyName.Replace("'", "''") + "'";
                }

                string OrderString = "";
                int TopRowCount = 0;
                int StartRow = 0;
                int Limit = 0;
                Newtonsoft.Json.Linq.JObject BillQueryObject = new Newtonsoft.Json.Linq.JObject();
                BillQueryObject.Add("FormId", FormId);
                BillQueryObject.Add("FieldKeys", FieldKeys);
                BillQueryObject.Add("FilterString", FilterString);
                BillQueryObject.Add("OrderString", OrderString);
                BillQueryObject.Add("TopRowCount", TopRowCount);
                BillQueryObject.Add("StartRow", StartRow);
                BillQueryObject.Add("Limit", Limit);
                string jsonContent = BillQueryObject.ToString(Newtonsoft.Json.Formatting.None);
                List<List<object>> data = client.ExecuteBillQuery(jsonContent);
                resultGrid.Rows = data.Count + 1;
                resultGrid.Cols = 3;
                for (int i = 0; i <= data.Count - 1; i++)
                {
                    List<object> rowValue = data[i];
                    // Index 3 is FLongNumber and index 1 is FName, so the grid shows the long
                    // number first and then the name. FParentID and FMGroupID, at indexes 0 and 2,
                    // are fetched but not shown.
                    resultGrid.Cell(i + 1, 1).Text = Conversions.ToString(rowValue[3]);
                    resultGrid.Cell(i + 1, 2).Text = Conversions.ToString(rowValue[1]);
                }

                resultGrid.Cell(0, 1).Text = "编码";
                resultGrid.Cell(0, 2).Text = "类别名称";
                resultGrid.DisplayRowNumber = true;
                var rst = resultGrid.ExportToExcel("", true, false);
                if (rst)
                {
                    MessageBox.Show("导出成功", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        /// <summary>
        /// Shows work centres. FNumber and FName are requested, so every row has two values.
        /// </summary>
        private void ExportBillDetail(object sender, System.EventArgs e)
        {
            Kingdee.BOS.WebApi.Client.K3CloudApiClient client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(SessionState.ServerAddress);
            var loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int loginType = Newtonsoft.Json.Linq.JObject.Parse(loginResult)["LoginResultType"].Value<int>();
            if (loginType == 1)
            {
                // 单据查询
                string FormId = "ENG_WORKCENTER";
                string FieldKeys = "FNumber,FName";
                string FilterString = "";
                // PageSize is the switch here; when it is 1, no modification-date filter is sent.
                if (IntSettings2.PageSize != 1)
                {
                    FilterString = FilterString + "FModifyDate>'" + SessionState.CompanyName.Replace("'", "''") + "'";
                }

                string OrderString = "";
                int TopRowCount = 0;
                int StartRow = 0;
                int Limit = 0;
                Newtonsoft.Json.Linq.JObject BillQueryObject = new Newtonsoft.Json.Linq.JObject();
                BillQueryObject.Add("FormId", FormId);
                BillQueryObject.Add("FieldKeys", FieldKeys);
                BillQueryObject.Add("FilterString", FilterString);
                BillQueryObject.Add("OrderString", OrderString);
                BillQueryObject.Add("TopRowCount", TopRowCount);
                BillQueryObject.Add("StartRow", StartRow);
                BillQueryObject.Add("Limit", Limit);
                string jsonContent = BillQueryObject.ToString(Newtonsoft.Json.Formatting.None);
                List<List<object>> data = client.ExecuteBillQuery(jsonContent);
                resultGrid.Rows = data.Count + 1;
                resultGrid.Cols = 3;
                for (int i = 0; i <= data.Count - 1; i++)
                {
                    List<object> rowValue = data[i];
                    // rowValue has two elements because FieldKeys lists two fields.
                    resultGrid.Cell(i + 1, 1).Text = Conversions.ToString(rowValue[0]);
                    resultGrid.Cell(i + 1, 2).Text = Conversions.ToString(rowValue[1]);
                }

                // The headers read code and then name, matching FNumber at index 0 and FName at
                // index 1.
                resultGrid.Cell(0, 1).Text = "编码";
                resultGrid.Cell(0, 2).Text = "名称";
                resultGrid.DisplayRowNumber = true;
                var rst = resultGrid.ExportToExcel("", true, false);
                if (rst)
                {
                    MessageBox.Show("导出成功", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        /// <summary>
        /// Exports customers (SAL_Customer). FieldKeys lists FName before FNumber, so, unlike the
        /// work-centre export, column 1 holds the name and column 2 the code, which matches the
        /// headers below.
        /// </summary>
        private void ExportBillTotals(object sender, System.EventArgs e)
        {
            Kingdee.BOS.WebApi.Client.K3CloudApiClient client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(SessionState.ServerAddress);
            var loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int loginType = Newtonsoft.Json.Linq.JObject.Parse(loginResult)["LoginResultType"].Value<int>();
            if (loginType == 1)
            {
                // 单据查询
                string FormId = "SAL_Customer";
                string FieldKeys = "FName,FNumber";
                string FilterString = "";
                // CustomerSyncMode is the switch; when it is 1, customers are queried with no
                // FModifyDate filter.
                if (IntSettings2.CustomerSyncMode != 1)
                {
                    FilterString = FilterString + "FModifyDate>'" + SessionState.CompanyName.Replace("'", "''") + "'";
                }

                string OrderString = "";
                int TopRowCount = 0;
                int StartRow = 0;
                int Limit = 0;
                Newtonsoft.Json.Linq.JObject BillQueryObject = new Newtonsoft.Json.Linq.JObject();
                BillQueryObject.Add("FormId", FormId);
                BillQueryObject.Add("FieldKeys", FieldKeys);
                BillQueryObject.Add("FilterString", FilterString);
                BillQueryObject.Add("OrderString", OrderString);
                BillQueryObject.Add("TopRowCount", TopRowCount);
                BillQueryObject.Add("StartRow", StartRow);
                BillQueryObject.Add("Limit", Limit);
                string jsonContent = BillQueryObject.ToString(Newtonsoft.Json.Formatting.None);
                List<List<object>> data = client.ExecuteBillQuery(jsonContent);
                resultGrid.Rows = data.Count + 1;
                resultGrid.Cols = 3;
                for (int i = 0; i <= data.Count - 1; i++)
                {
                    List<object> rowValue = data[i];
                    resultGrid.Cell(i + 1, 1).Text = Conversions.ToString(rowValue[0]);
                    resultGrid.Cell(i + 1, 2).Text = Conversions.ToString(rowValue[1]);
                }

                resultGrid.Cell(0, 1).Text = "名称";
                resultGrid.Cell(0, 2).Text = "编码";
                resultGrid.DisplayRowNumber = true;
                var rst = resultGrid.ExportToExcel("", true, false);
                if (rst)
                {
                    MessageBox.Show("导出成功", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        /// <summary>
        /// Shows FrmOpenA, then runs K3CloudImport.ImportWorker.RunImport with this form as
        /// OwnerForm. The three handlers below repeat these steps, each with a different worker
        /// class.
        /// </summary>
        private void RunImportWorkflow(object sender, System.EventArgs e)
        {
            // SortColumn is cleared before the dialog opens, so a value left by an earlier run
            // does not reach this dialog or worker.
            SessionState.SortColumn = "";
            // ShowDialog blocks until FrmOpenA closes. The default instance is then hidden and the
            // main form repainted before the worker call, which may take a long time.
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            Refresh();
            // The worker runs only when, after the dialog, SessionState.ClientVersion is non-empty
            // and IsCanceled is false. The & operator evaluates both operands, which gives the
            // same result as && here.
            if (!string.IsNullOrEmpty(SessionState.ClientVersion) & SessionState.IsCanceled == false)
            {
                // The cursor goes back to Default only after RunImport returns.
                Cursor = Cursors.WaitCursor;
                var sData = new K3CloudImport.ImportWorker();
                sData.OwnerForm = this;
                sData.RunImport();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Same sequence as RunImportWorkflow, but runs SalesOrderSync.K3OrderSyncer.RunSync with
        /// this form as HostForm.
        /// </summary>
        private void RunExportWorkflow(object sender, System.EventArgs e)
        {
            SessionState.SortColumn = "";
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            Refresh();
            if (!string.IsNullOrEmpty(SessionState.ClientVersion) & SessionState.IsCanceled == false)
            {
                Cursor = Cursors.WaitCursor;
                var sData = new SalesOrderSync.K3OrderSyncer();
                sData.HostForm = this;
                sData.RunSync();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Same sequence as RunImportWorkflow, but runs K3CloudSync8.K3CloudImporter.RunImport with
        /// this form as OwnerForm.
        /// </summary>
        private void RunSyncWorkflow(object sender, System.EventArgs e)
        {
            SessionState.SortColumn = "";
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            Refresh();
            if (!string.IsNullOrEmpty(SessionState.ClientVersion) & SessionState.IsCanceled == false)
            {
                Cursor = Cursors.WaitCursor;
                var sData = new K3CloudSync8.K3CloudImporter();
                sData.OwnerForm = this;
                sData.RunImport();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Same sequence as RunImportWorkflow, but runs ErpSync.ErpDataImporter.SyncOrders. Here
        /// the owner is set through the lowercase hostForm member.
        /// </summary>
        private void RunReportWorkflow(object sender, System.EventArgs e)
        {
            SessionState.SortColumn = "";
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            Refresh();
            if (!string.IsNullOrEmpty(SessionState.ClientVersion) & SessionState.IsCanceled == false)
            {
                Cursor = Cursors.WaitCursor;
                var sData = new ErpSync.ErpDataImporter();
                sData.hostForm = this;
                sData.SyncOrders();
                Cursor = Cursors.Default;
            }
        }
    }
}
