/*
 * Adds report and sync handlers to the main form. The two export handlers log in to the K3Cloud
 * Web API with the connection settings held in SessionState. They then query CN_RWLBSQ bills
 * filtered by company name and the two date pickers, copy each returned row into resultGrid, label
 * and format the header row, and export the grid to Excel. Both send the shared sFields list,
 * whose order fixes which list index lands in which grid column. The two task handlers first show
 * the FrmOpenA dialog and, if SessionState then holds a client version and no cancel flag, run a
 * sync object on the UI thread under a wait cursor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FlexCell;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Kingdee.BOS.WebApi.Client;
using App.Records;
using ErpSync4;
using BillSync6;

namespace K3Cloud数据接口
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Reads request bills of form CN_RWLBSQ for the configured company between the two picked
		/// dates, fills resultGrid and exports it to Excel.
		/// </summary>
		/// <summary>
		/// The CN_RWLBSQ fields that both reports ask for, in the order of grid columns 1 to 23.
		/// </summary>
		private const string sFields = "FID,FDATE,FBillNo,FDocumentStatus,F_ELNENEX_Subject,F_ELNENEX_Post,F_ELNENEX_BudgetAmount,F_ELNENEX_AvailableBudget,F_ELNENEX_Qty,F_ELNENEX_Applicant,F_ELNENEX_SubmitDate,F_ELNENEX_Activator,F_ELNENEX_ActivationCode,F_ELNENEX_ValidityType,F_ELNENEX_ExpiryDate,F_ELNENEX_AppliedLimit,F_ELNENEX_FinanceLimit,F_ELNENEX_UsedLimit,F_ELNENEX_IsSupplement,F_ELNENEX_Dept,F_ELNENEX_MonthlyCap,F_ELNENEX_MonthlyUsed,F_ELNENEX_ExecStatus";

		/// <summary>
		/// Login, query, grid fill and export are all plain synchronous calls on the UI thread, so
		/// the form is blocked until the export dialog finishes. If the login result type is
		/// anything other than 1, the method returns without a message and the grid is left as it
		/// was.
		/// </summary>
		private void ExportBillsByDate(System.Object e, System.EventArgs o)
		{
			K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);

			// ValidateLogin returns a JSON string and only its LoginResultType field is read
			// below; the int cast throws if that field is missing or not numeric.
			String loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			//登录结果
			JObject jsonResult = JObject.Parse(loginResult);//解析json字符串
			int isSuccess = (int)jsonResult["LoginResultType"];//登录结果
			if (isSuccess == 1)
			{
				// Single quotes in the company name are doubled so the name stays one string
				// literal inside the filter, e.g. A'B becomes A''B, and a null name becomes an
				// empty literal. The filter ends with the head date field so the between clause
				// can be appended to it.
				string filterString = "表体.F_ELNENEX_Text = '" + (SessionState.CompanyName ?? "").Replace("'", "''") + "' and 表头.FDATE ";
				string fOrderBy = "FID";//排序

				// The time of day is dropped from both pickers, and the text follows the current
				// culture's short date pattern, so the same dates can produce different strings
				// under different regional settings.
				string fBeginDate = " between '" + StartDatePicker.Value.Date.ToShortDateString() + "'";
				//开始日期
				string fEndDate = " and '" + EndDatePicker.Value.Date.ToShortDateString() + "'";
				//结束日期
				string fFormId = "CN_RWLBSQ";
				// All three paging values are sent as 0.
				int fTopRowCount = 0;//头行数
				int fStartRow = 0;  //起始行
				int fLimit = 0; // 每页行数
				JObject para = new JObject();
				para.Add("FormId", fFormId);
				para.Add("FieldKeys", sFields);
				para.Add("FilterString", filterString + fBeginDate + fEndDate);
				para.Add("OrderString", fOrderBy);
				para.Add("TopRowCount", fTopRowCount);
				para.Add("StartRow", fStartRow);
				para.Add("Limit", fLimit);
				// Serialized without indentation; this one JSON string is the whole query
				// argument.
				string paraStr = para.ToString(Newtonsoft.Json.Formatting.None);
				List<List<object>> jarray = client.ExecuteBillQuery(paraStr);//得到返回的List集合
				// Row 0 holds headers and rows 1 to Count hold bills, so 5 returned bills give 6
				// rows and an empty result leaves only the header row. Column 0 carries the row
				// numbers turned on by DisplayRowNumber, leaving columns 1 to 23 for the 23 fields
				// of sFields.
				resultGrid.Rows = jarray.Count + 1;
				resultGrid.Cols = 24;

				//将List集合对象转换为表格对象；
				if (jarray.Count > 0)
				{
					// List index k goes to grid column k + 1, following the order of sFields.
					for (int i = 0; i < jarray.Count; i++)
					{
						List<object> listline = jarray[i];
						resultGrid.Cell(i + 1, 1).Text = Convert.ToString(listline[0]);
						// Convert.ToDateTime turns a null value into DateTime.MinValue, while a
						// value it cannot convert throws.
						resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(listline[1]).ToShortDateString();
						// A direct string cast lets null through but throws InvalidCastException
						// when the field arrives as any non-string type; columns 3 to 5, 10 and 14
						// to 16 depend on this.
						resultGrid.Cell(i + 1, 3).Text = (string)listline[2];
						resultGrid.Cell(i + 1, 4).Text = (string)listline[3];
						resultGrid.Cell(i + 1, 5).Text = (string)listline[4];
						resultGrid.Cell(i + 1, 6).Text = Convert.ToString(listline[5]);
						resultGrid.Cell(i + 1, 7).Text = Convert.ToString(listline[6]);
						resultGrid.Cell(i + 1, 8).Text = Convert.ToString(listline[7]);
						resultGrid.Cell(i + 1, 9).Text = Convert.ToString(listline[8]);
						resultGrid.Cell(i + 1, 10).Text = (string)listline[9];
						resultGrid.Cell(i + 1, 11).Text = Convert.ToString(listline[10]);
						resultGrid.Cell(i + 1, 12).Text = Convert.ToString(listline[11]);
						// The activation code column is always written blank, and index 12 of the
						// row is never read.
						resultGrid.Cell(i + 1, 13).Text = "";
						resultGrid.Cell(i + 1, 14).Text = (string)listline[13];
						resultGrid.Cell(i + 1, 15).Text = (string)listline[14];
						resultGrid.Cell(i + 1, 16).Text = (string)listline[15];
						resultGrid.Cell(i + 1, 17).Text = Convert.ToString(listline[16]);
						resultGrid.Cell(i + 1, 18).Text = Convert.ToString(listline[17]);
						resultGrid.Cell(i + 1, 19).Text = Convert.ToString(listline[18]);
						resultGrid.Cell(i + 1, 20).Text = Convert.ToString(listline[19]);
						resultGrid.Cell(i + 1, 21).Text = Convert.ToString(listline[20]);
						resultGrid.Cell(i + 1, 22).Text = Convert.ToString(listline[21]);
						resultGrid.Cell(i + 1, 23).Text = Convert.ToString(listline[22]);
					}
				}

				// Headers are written after the data; the Rows and Cols resizing above must come
				// first so that row 0 and all 24 columns exist.
				resultGrid.Cell(0, 1).Text = "ID";
				resultGrid.Cell(0, 2).Text = "单据日期";
				resultGrid.Cell(0, 3).Text = "编码";
				resultGrid.Cell(0, 4).Text = "状态";
				resultGrid.Cell(0, 5).Text = "主题";
				resultGrid.Cell(0, 6).Text = "申请人岗位";
				resultGrid.Cell(0, 7).Text = "预算金额";
				// Numeric mask with 6 decimals and right alignment; the same pattern appears below
				// with 2 decimals for quantity and 0 decimals for the supplement flag and
				// execution status.
				Column amountColumn = resultGrid.Column(7);
				amountColumn.Mask = MaskEnum.Numeric;
				amountColumn.DecimalLength = 6;
				amountColumn.Alignment = AlignmentEnum.RightBottom;
				resultGrid.Cell(0, 8).Text = "可用预算额度";
				Column availableColumn = resultGrid.Column(8);
				availableColumn.Mask = MaskEnum.Numeric;
				availableColumn.DecimalLength = 6;
				availableColumn.Alignment = AlignmentEnum.RightBottom;
				resultGrid.Cell(0, 9).Text = "申请数量";
				Column quantityColumn = resultGrid.Column(9);
				quantityColumn.Mask = MaskEnum.Numeric;
				quantityColumn.DecimalLength = 2;
				quantityColumn.Alignment = AlignmentEnum.RightBottom;
				resultGrid.Cell(0, 10).Text = "申请人";
				resultGrid.Cell(0, 11).Text = "提交日期";
				resultGrid.Cell(0, 12).Text = "激活器";
				resultGrid.Cell(0, 13).Text = "激活码";
				resultGrid.Cell(0, 14).Text = "有效期类型";
				resultGrid.Cell(0, 15).Text = "有效期截止日";
				resultGrid.Cell(0, 16).Text = "申请额度";
				resultGrid.Cell(0, 17).Text = "可申请理财金额";
				resultGrid.Cell(0, 18).Text = "额度已使用";
				resultGrid.Cell(0, 19).Text = "是否补录";
				Column supplementColumn = resultGrid.Column(19);
				supplementColumn.Mask = MaskEnum.Numeric;
				supplementColumn.DecimalLength = 0;
				supplementColumn.Alignment = AlignmentEnum.RightBottom;
				resultGrid.Cell(0, 20).Text = "所属部门";
				resultGrid.Cell(0, 21).Text = "月人均合并名单上限";
				Column monthlyLimitColumn = resultGrid.Column(21);
				monthlyLimitColumn.Mask = MaskEnum.Numeric;
				monthlyLimitColumn.DecimalLength = 6;
				monthlyLimitColumn.Alignment = AlignmentEnum.RightBottom;
				resultGrid.Cell(0, 22).Text = "额度已使用";
				resultGrid.Cell(0, 23).Text = "执行状态";
				Column statusColumn = resultGrid.Column(23);
				statusColumn.Mask = MaskEnum.Numeric;
				statusColumn.DecimalLength = 0;
				statusColumn.Alignment = AlignmentEnum.RightBottom;
				// Row numbers appear in column 0 of the exported sheet as well.
				resultGrid.DisplayRowNumber = true;
				// The success message appears only when ExportToExcel returns true; a false result
				// shows nothing.
				if (resultGrid.ExportToExcel("", true, false))
				{
					MessageBox.Show("下载成功", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}
		/// <summary>
		/// Clears the sort column, then shows FrmOpenA modally; ShowDialog blocks until that dialog
		/// closes, after which the dialog is hidden and this form repainted before the long run
		/// starts.
		/// </summary>
		private void RunExportTask(System.Object e, System.EventArgs o)
		{
			SessionState.SortColumn = "";
			FrmOpenA.Default.ShowDialog();
			FrmOpenA.Default.Visible = false;
			this.Refresh();
			// SessionState is read after the dialog returns: the run happens only with a non-empty
			// client version and the cancel flag false, otherwise the method ends silently.
			if (!string.IsNullOrEmpty(SessionState.ClientVersion) && !SessionState.IsCancelled)
			{
				this.Cursor = Cursors.WaitCursor;
				// BillSyncWorker gets this form as Host before RunSync runs synchronously, so the
				// cursor goes back to default only once RunSync returns.
				var worker = new BillSyncWorker();
				worker.Host = this;
				worker.RunSync();
				this.Cursor = Cursors.Default;
			}
		}
		/// <summary>
		/// Same login, query and grid fill as ExportBillsByDate, so a change to any shared step
		/// must be made in both. This report titles column 22 已报销金额 instead of 额度已使用 and leaves
		/// column 21 without a numeric mask.
		/// </summary>
		private void ExportBillsByDateChecked(System.Object e, System.EventArgs o)
		{
			K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
			String loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			//登录结果
			JObject jsonResult = JObject.Parse(loginResult);  //解析json字符串
			int isSuccess = (int)jsonResult["LoginResultType"];   //登录结果
			if (isSuccess == 1)
			{
				// Same quoting as the other report: doubled single quotes, and a null company
				// becomes an empty literal.
				string filterString = "表体.F_ELNENEX_Text = '" + (SessionState.CompanyName ?? "").Replace("'", "''") + "' and 表头.FDATE ";
				string fOrderBy = "FID";//排序

				string fBeginDate = " between '" + StartDatePicker.Value.Date.ToShortDateString() + "'";
				//开始日期
				string fEndDate = " and '" + EndDatePicker.Value.Date.ToShortDateString() + "'";  //结束日期
				string fFormId = "CN_RWLBSQ";
				int fTopRowCount = 0;//头行数
				int fStartRow = 0;   //起始行
				int fLimit = 0;  // 每页行数
				JObject para = new JObject();
				para.Add("FormId", fFormId);
				para.Add("FieldKeys", sFields);
				para.Add("FilterString", filterString + fBeginDate + fEndDate);
				para.Add("OrderString", fOrderBy);
				para.Add("TopRowCount", fTopRowCount);
				para.Add("StartRow", fStartRow);
				para.Add("Limit", fLimit);
				string paraStr = para.ToString(Newtonsoft.Json.Formatting.None);
				// An empty list still yields a header-only grid that is exported.
				List<List<object>> jarray = client.ExecuteBillQuery(paraStr);//得到返回的List集合
				resultGrid.Rows = jarray.Count + 1;
				resultGrid.Cols = 24;

				//将List集合对象转换为表格对象；
				if (jarray.Count > 0)
				{
					for (int i = 0; i < jarray.Count; i++)
					{
						List<object> listline = jarray[i];
						resultGrid.Cell(i + 1, 1).Text = Convert.ToString(listline[0]);
						resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(listline[1]).ToShortDateString();
						resultGrid.Cell(i + 1, 3).Text = (string)listline[2];
						resultGrid.Cell(i + 1, 4).Text = (string)listline[3];
						resultGrid.Cell(i + 1, 5).Text = (string)listline[4];
						resultGrid.Cell(i + 1, 6).Text = Convert.ToString(listline[5]);
						resultGrid.Cell(i + 1, 7).Text = Convert.ToString(listline[6]);
						resultGrid.Cell(i + 1, 8).Text = Convert.ToString(listline[7]);
						resultGrid.Cell(i + 1, 9).Text = Convert.ToString(listline[8]);
						resultGrid.Cell(i + 1, 10).Text = (string)listline[9];
						// Convert.ToString turns a null value into an empty string rather than
						// throwing.
						resultGrid.Cell(i + 1, 11).Text = Convert.ToString(listline[10]);
						resultGrid.Cell(i + 1, 12).Text = Convert.ToString(listline[11]);
						resultGrid.Cell(i + 1, 13).Text = "";
						resultGrid.Cell(i + 1, 14).Text = (string)listline[13];
						resultGrid.Cell(i + 1, 15).Text = (string)listline[14];
						resultGrid.Cell(i + 1, 16).Text = (string)listline[15];
						resultGrid.Cell(i + 1, 17).Text = Convert.ToString(listline[16]);
						resultGrid.Cell(i + 1, 18).Text = Convert.ToString(listline[17]);
						resultGrid.Cell(i + 1, 19).Text = Convert.ToString(listline[18]);
						resultGrid.Cell(i + 1, 20).Text = Convert.ToString(listline[19]);
						resultGrid.Cell(i + 1, 21).Text = Convert.ToString(listline[20]);
						resultGrid.Cell(i + 1, 22).Text = Convert.ToString(listline[21]);
						resultGrid.Cell(i + 1, 23).Text = Convert.ToString(listline[22]);
					}
				}
				resultGrid.Cell(0, 1).Text = "ID";
				resultGrid.Cell(0, 2).Text = "单据日期";
				resultGrid.Cell(0, 3).Text = "编码";
				resultGrid.Cell(0, 4).Text = "状态";
				resultGrid.Cell(0, 5).Text = "主题";
				resultGrid.Cell(0, 6).Text = "申请人岗位";
				resultGrid.Cell(0, 7).Text = "预算金额";
				Column amountColumn = resultGrid.Column(7);
				amountColumn.Mask = MaskEnum.Numeric;
				amountColumn.DecimalLength = 6;
				amountColumn.Alignment = AlignmentEnum.RightBottom;
				resultGrid.Cell(0, 8).Text = "可用预算额度";
				Column availableColumn = resultGrid.Column(8);
				availableColumn.Mask = MaskEnum.Numeric;
				availableColumn.DecimalLength = 6;
				availableColumn.Alignment = AlignmentEnum.RightBottom;
				resultGrid.Cell(0, 9).Text = "申请数量";
				Column quantityColumn = resultGrid.Column(9);
				quantityColumn.Mask = MaskEnum.Numeric;
				quantityColumn.DecimalLength = 2;
				quantityColumn.Alignment = AlignmentEnum.RightBottom;
				resultGrid.Cell(0, 10).Text = "申请人";
				resultGrid.Cell(0, 11).Text = "提交日期";
				resultGrid.Cell(0, 12).Text = "激活器";
				resultGrid.Cell(0, 13).Text = "激活码";
				resultGrid.Cell(0, 14).Text = "有效期类型";
				resultGrid.Cell(0, 15).Text = "有效期截止日";
				resultGrid.Cell(0, 16).Text = "申请额度";
				resultGrid.Cell(0, 17).Text = "可申请理财金额";
				resultGrid.Cell(0, 18).Text = "额度已使用";
				resultGrid.Cell(0, 19).Text = "是否补录";
				Column supplementColumn = resultGrid.Column(19);
				supplementColumn.Mask = MaskEnum.Numeric;
				supplementColumn.DecimalLength = 0;
				supplementColumn.Alignment = AlignmentEnum.RightBottom;
				resultGrid.Cell(0, 20).Text = "所属部门";
				resultGrid.Cell(0, 21).Text = "月人均合并名单上限";
				// This header is where the two reports differ in wording.
				resultGrid.Cell(0, 22).Text = "已报销金额";
				resultGrid.Cell(0, 23).Text = "执行状态";
				Column statusColumn = resultGrid.Column(23);
				statusColumn.Mask = MaskEnum.Numeric;
				statusColumn.DecimalLength = 0;
				statusColumn.Alignment = AlignmentEnum.RightBottom;
				resultGrid.DisplayRowNumber = true;
				if (resultGrid.ExportToExcel("", true, false))
				{
					MessageBox.Show("下载成功", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}

		/// <summary>
		/// Same dialog check as RunExportTask, but the form is handed to K3SyncService through its
		/// Window property instead of a Host.
		/// </summary>
		private void RunLoadTask(System.Object e, System.EventArgs o)
		{
			SessionState.SortColumn = "";
			FrmOpenA.Default.ShowDialog();
			FrmOpenA.Default.Visible = false;
			this.Refresh();
			// Both conditions must hold after the dialog closes, otherwise nothing runs and no
			// message appears.
			if (!string.IsNullOrEmpty(SessionState.ClientVersion) && !SessionState.IsCancelled)
			{
				this.Cursor = Cursors.WaitCursor;
				var syncService = new K3SyncService();
				syncService.Window = this;
				// Runs on the UI thread; the default cursor is restored only after RunSync
				// returns.
				syncService.RunSync();
				this.Cursor = Cursors.Default;
			}
		}
	}
}
