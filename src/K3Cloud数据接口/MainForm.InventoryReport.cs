/*
 * Runs two menu actions for the main form, both of which read and write the shared SessionState.
 * ExportInventoryToExcel checks the saved login with the K3Cloud Web API, runs one inventory bill
 * query over the chosen date range, copies each result row into resultGrid by position, adds
 * headers and numeric formats, and then exports the grid to Excel. OpenAccountAndLoad shows the
 * account dialog and, if SessionState afterwards has a data source and no cancel flag, hands this
 * form to a DataImporter.
 */
namespace K3Cloud数据接口;

using System.Windows.Forms;
using FlexCell;
using System.Collections.Generic;
using System;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json.Linq;
using App.Records;
using K3CloudDataImport;

public partial class MainForm : Form
{
    /// <summary>
    /// Logs in again on every call. It only queries, fills the grid and exports when the login
    /// result type is 1; any other value returns without changing the grid or showing a message.
    /// </summary>
    private void ExportInventoryToExcel(object e, EventArgs o)
    {
        var client = new K3CloudApiClient(SessionState.ServerUrl);
        var loginResult = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
        // The indexer throws if the reply has no LoginResultType, and Value<int> throws if that
        // value is not numeric.
        JObject obj = JObject.Parse(loginResult);
        var loginResultType = obj["LoginResultType"].Value<int>();
        if (loginResultType == 1)
        {
            string json;
            var FormId = "STK_Inventory"; //单据类型KEY
            var FieldKeys = "";
            // This trailing comma is what joins this key to the list appended below, so the two
            // appends together form one comma-separated FieldKeys string.
            FieldKeys = FieldKeys + "FMATERIALID.FNumber,";
            var FilterString = "";
            // Single quotes are doubled so the company id stays inside its quoted literal; for
            // example, A'B becomes A''B. A null id becomes an empty string.
            var companyId = (SessionState.CompanyId ?? "").Replace("'", "''");
            // Both date bounds are inclusive and use only the date part. ToShortDateString formats
            // them in the current culture, so the server must accept that format.
            FilterString = "FMATERIALID.FNumber!='0102550' and FMATERIALID.FNumber!='0102549' and FStockOrgId.FNumber='" + companyId + "' and FDate>='" + StartDatePicker.Value.Date.ToShortDateString() + "' and FDate<='" + EndDatePicker.Value.Date.ToShortDateString() + "'";//条件
            FieldKeys = FieldKeys + "FStockOrgId.FNumber,FMaterialId.FNumber,FMaterialId.FName,FMaterialId.FSpecification,FMaterialId.FWidth,FUnitID.FNumber,SUM(FBaseQty),FStockId.FNumber,FStockId.FName,FLot.FNumber,FProduceDate,FExpiryDate,FAuxProId.FF100007,FCreateDate";
            var OrderString = "";//排序
            // TopRowCount, StartRow and Limit are all sent as 0, with no paging done here, so
            // whatever the single call returns is all that gets shown.
            int TopRowCount = 0;
            var StartRow = 0;
            var Limit = 0;
            JObject para = new JObject();
            para.Add("FormId", FormId);
            para.Add("FieldKeys", FieldKeys);
            para.Add("FilterString", FilterString);
            para.Add("OrderString", OrderString);
            para.Add("TopRowCount", TopRowCount);
            para.Add("StartRow", StartRow);
            para.Add("Limit", Limit);
            json = para.ToString(Newtonsoft.Json.Formatting.None);
            var response = client.ExecuteBillQuery(json);
            // Row 0 is kept for headers. For example, 3 result rows give 4 grid rows, with data in
            // rows 1 to 3; an empty result leaves only the header row.
            resultGrid.Rows = response.Count + 1;
            resultGrid.Cols = 28;
            // The grid is filled whenever at least one row comes back.
            if (response.Count > 0)
            {
                for (var i = 0; i < response.Count; i++)
                {
                    // Each result row is a positional list; indexes from 15 up are read only when
                    // the row holds them; direct string casts throw if a value is not a string.
                    List<object> pal = response[i];
                    resultGrid.Cell(i + 1, 1).Text = (string)pal[0];
                    // Convert.ToString turns numbers or other non-string values into text and
                    // turns null into an empty string, whereas the (string) casts fail on
                    // non-string values.
                    resultGrid.Cell(i + 1, 2).Text = Convert.ToString(pal[1]);
                    resultGrid.Cell(i + 1, 3).Text = (string)pal[2];
                    resultGrid.Cell(i + 1, 4).Text = (string)pal[3];
                    resultGrid.Cell(i + 1, 5).Text = (string)pal[4];
                    resultGrid.Cell(i + 1, 6).Text = Convert.ToString(pal[5]);
                    resultGrid.Cell(i + 1, 7).Text = (string)pal[6];
                    resultGrid.Cell(i + 1, 8).Text = (string)pal[7];
                    resultGrid.Cell(i + 1, 9).Text = (string)pal[8];
                    // A null element here throws NullReferenceException when ToString is called.
                    resultGrid.Cell(i + 1, 10).Text = pal[9].ToString();
                    resultGrid.Cell(i + 1, 11).Text = pal[10].ToString();
                    resultGrid.Cell(i + 1, 12).Text = pal[11].ToString();
                    resultGrid.Cell(i + 1, 13).Text = pal[12].ToString();
                    resultGrid.Cell(i + 1, 14).Text = (string)pal[13];
                    // The Count > 26 test makes sure pal[26] exists before indexes 15 to 26 are
                    // read. Source indexes 14 and 21 are never copied, so grid columns 15 and 22
                    // stay empty.
                    if (pal.Count > 26)
                    {
                        resultGrid.Cell(i + 1, 16).Text = (string)pal[15];
                        resultGrid.Cell(i + 1, 17).Text = (string)pal[16];
                        resultGrid.Cell(i + 1, 18).Text = (string)pal[17];
                        resultGrid.Cell(i + 1, 19).Text = (string)pal[18];
                        resultGrid.Cell(i + 1, 20).Text = (string)pal[19];
                        resultGrid.Cell(i + 1, 21).Text = (string)pal[20];
                        resultGrid.Cell(i + 1, 23).Text = (string)pal[22];
                        resultGrid.Cell(i + 1, 24).Text = (string)pal[23];
                        resultGrid.Cell(i + 1, 25).Text = Convert.ToString(pal[24]);
                        resultGrid.Cell(i + 1, 26).Text = (string)pal[25];
                        resultGrid.Cell(i + 1, 27).Text = Convert.ToString(pal[26]);
                    }
                }
            }
            // Headers go into row 0 after the data loop, so they are written whether or not any
            // rows came back.
            resultGrid.Cell(0, 1).Text = "物料编码";
            resultGrid.Cell(0, 2).Text = "日期";
            resultGrid.Cell(0, 3).Text = "物料名称";
            resultGrid.Cell(0, 4).Text = "规格型号";
            resultGrid.Cell(0, 5).Text = "物料长度";
            resultGrid.Cell(0, 6).Text = "物料高度";
            // Mask, DecimalLength and Alignment are set on the column object, not on single cells.
            // They are applied after the data has already been placed.
            resultGrid.Column(6).Mask = MaskEnum.enmNumber;
            resultGrid.Column(6).DecimalLength = 6;
            resultGrid.Column(6).Alignment = AlignmentEnum.RightIn;
            resultGrid.Cell(0, 7).Text = "基本单位";
            resultGrid.Cell(0, 8).Text = "仓库编码";
            resultGrid.Cell(0, 9).Text = "仓库名称";
            resultGrid.Cell(0, 10).Text = "批号";
            resultGrid.Column(10).Mask = MaskEnum.enmNumber;
            resultGrid.Column(10).DecimalLength = 2;
            resultGrid.Column(10).Alignment = AlignmentEnum.RightIn;
            resultGrid.Cell(0, 11).Text = "生产日期";
            resultGrid.Column(11).Mask = MaskEnum.enmNumber;
            resultGrid.Column(11).DecimalLength = 0;
            resultGrid.Column(11).Alignment = AlignmentEnum.RightIn;
            resultGrid.Cell(0, 12).Text = "有效期至";
            resultGrid.Column(12).Mask = MaskEnum.enmNumber;
            resultGrid.Column(12).DecimalLength = 6;
            resultGrid.Column(12).Alignment = AlignmentEnum.RightIn;
            resultGrid.Cell(0, 13).Text = "G22";
            resultGrid.Column(13).Mask = MaskEnum.enmNumber;
            resultGrid.Column(13).DecimalLength = 2;
            resultGrid.Column(13).Alignment = AlignmentEnum.RightIn;
            resultGrid.Cell(0, 14).Text = "结存数量";
            resultGrid.Cell(0, 15).Text = "日期";
            resultGrid.Cell(0, 16).Text = "物料名称";
            resultGrid.Cell(0, 17).Text = "规格型号";
            resultGrid.Cell(0, 18).Text = "物料长度";
            resultGrid.Cell(0, 19).Text = "物料高度";
            resultGrid.Cell(0, 20).Text = "基本单位";
            resultGrid.Cell(0, 21).Text = "仓库编码";
            resultGrid.Cell(0, 22).Text = "仓库名称";
            resultGrid.Column(22).Mask = MaskEnum.enmNumber;
            resultGrid.Column(22).DecimalLength = 0;
            resultGrid.Column(22).Alignment = AlignmentEnum.RightIn;
            resultGrid.Cell(0, 23).Text = "批号";
            resultGrid.Cell(0, 24).Text = "生产日期";
            resultGrid.Cell(0, 25).Text = "有效期至";
            resultGrid.Cell(0, 26).Text = "G22";
            resultGrid.Column(25).Mask = MaskEnum.enmNumber;
            resultGrid.Column(25).DecimalLength = 4;
            resultGrid.Column(25).Alignment = AlignmentEnum.RightIn;
            resultGrid.Cell(0, 27).Text = "录入日期";
            resultGrid.Column(27).Mask = MaskEnum.enmNumber;
            resultGrid.Column(27).DecimalLength = 0;
            resultGrid.Column(27).Alignment = AlignmentEnum.RightIn;
            resultGrid.DisplayRowNumber = true;
            // Passes an empty path to ExportToExcel. The success message appears only when the
            // call returns true; a false result ends the method silently.
            if (resultGrid.ExportToExcel("", true, false))
            {
                MessageBox.Show("导出成功.", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
    }
    /// <summary>
    /// Clears the pending file path and shows the account dialog modally. It then runs an import on
    /// this form only if SessionState names a data source and the login was not cancelled.
    /// </summary>
    private void OpenAccountAndLoad(object e, EventArgs o)
    {
        SessionState.PendingFilePath = "";
        FrmOpenA.Default.ShowDialog();
        // FrmOpenA.Default is a shared instance, so it is hidden after the modal call returns
        // rather than disposed.
        FrmOpenA.Default.Visible = false;
        // Repaints the main form before the import starts, so the area the dialog covered is
        // redrawn.
        this.Refresh();
        // Both values are read after the dialog closes, so whatever the dialog leaves in
        // SessionState decides whether the import runs.
        if (!string.IsNullOrEmpty(SessionState.DataSourceName) && !SessionState.LoginCancelled)
        {
            this.Cursor = Cursors.WaitCursor;
            // The importer gets this form through its Form property before RunImport is called,
            // and runs on the UI thread under the wait cursor.
            new DataImporter()
            {
                Form = this
            }.RunImport();
            // This resets the cursor only when RunImport returns normally.
            this.Cursor = Cursors.Default;
        }
    }
}
