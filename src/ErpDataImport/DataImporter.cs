/*
 * Imports purchase orders from an OLE DB table into K3Cloud through its Web API, driven from a
 * WinForms form. RunImport first reads the whole table named by SessionState.ClientVersion to
 * check that the columns 单据类型 and 单据编号 exist. It then reopens the connection and groups the rows
 * by 单据类型, taking one 单据编号 and 表名 per group. For each group it calls ErpGateway.TryLoadBill2 and,
 * when that returns false, SaveAndAudit, which logs in, saves, submits and audits one order.
 * Progress, logs and elapsed time are written to MainForm's controls as it goes, so MainForm must
 * be set before RunImport is called.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using App.IntSettings;
using App.Records;
using K3Cloud.Integration;
using Kingdee.BOS.WebApi.Client;
using Microsoft.VisualBasic;
using Newtonsoft.Json.Linq;
namespace ErpDataImport
{
	internal sealed class DataImporter
	{
		/// <summary>
		/// Holds the row count of the latest query: first the full table, then the number of 单据类型
		/// groups, which becomes the progress bar maximum and the denominator in the status text.
		/// </summary>
		public int RowCount;

		/// <summary>
		/// Must be assigned before RunImport, since every status, log and progress update goes
		/// through it; a null value makes RunImport throw at its first form access.
		/// </summary>
		public K3Cloud数据接口.MainForm MainForm;

		public void RunImport()
		{
			DateTime startTime = default(DateTime);
			double elapsedSeconds = 0.0;
			bool isValid;
			// Only slots 0 and 1 are ever set or checked below; they flag the 单据类型 and 单据编号
			// columns.
			bool[] requiredColumns = new bool[25];
			startTime = DateTime.Now;
			MainForm.Lb.Visible = true;
			MainForm.Lb.Text = "数据读取中,请耐心等待!";
			MainForm.Txterr.Text = "";
			MainForm.Txterr.Text += "单据类型:";
			MainForm.Txterr.Refresh();
			MainForm.txtlog.Text = "";
			MainForm.txtlog.Text = MainForm.txtlog.Text + "序时簿数据字段多于或少于低值易耗【高级工具】中可调用字段清单。";
			MainForm.txtlog.Refresh();
			MainForm.Lb.Refresh();
			MainForm.Refresh();
			isValid = true;
			// SessionState.ServerVersion serves as the connection string, and
			// SessionState.ClientVersion as the source table name, in both passes.
			OleDbConnection oleDbConnection = new OleDbConnection(SessionState.ServerVersion);
			OleDbCommand oleDbCommand;
			OleDbDataReader oleDbDataReader;
			DataTable dataTable;
			// There is no catch, so a failed open or query propagates out of RunImport once
			// finally has disposed the connection.
			try
			{
				oleDbConnection.Open();
				SessionState.BuildNumber = "select ";
				SessionState.BuildNumber = SessionState.BuildNumber + "* from " + SessionState.ClientVersion + " ";
				oleDbCommand = new OleDbCommand(SessionState.BuildNumber, oleDbConnection);
				oleDbDataReader = oleDbCommand.ExecuteReader();
				dataTable = new DataTable();
				dataTable.Load((IDataReader)oleDbDataReader);
				RowCount = dataTable.Rows.Count;
				// Column names must match exactly; a missing one leaves its slot false, appends
				// its name to Txterr below and stops the import.
				for (int i = 0; i <= dataTable.Columns.Count - 1; i++)
				{
					string columnName = dataTable.Columns[i].ColumnName;
					if (columnName == "单据类型")
					{
						requiredColumns[0] = true;
					}
					else if (columnName == "单据编号")
					{
						requiredColumns[1] = true;
					}
				}
				for (int i = 0; i <= requiredColumns.Length - 1; i++)
				{
					if (!requiredColumns[i])
					{
						switch (i)
						{
						case 0:
							MainForm.Txterr.Text += "单据类型,";
							isValid = false;
							break;
						case 1:
							MainForm.Txterr.Text += "单据编号字段,";
							isValid = false;
							break;
						}
					}
				}
				dataTable.Dispose();
				oleDbDataReader.Close();
			}
			finally
			{
				if (oleDbConnection != null)
				{
					((IDisposable)oleDbConnection).Dispose();
				}
			}
			if (isValid)
			{
				oleDbConnection = new OleDbConnection(SessionState.ServerVersion);
				try
				{
					oleDbConnection.Open();
					// Yields one row per 单据类型, with min() picking a single 单据编号 and 表名 from each
					// group; for example, three rows of type A numbered 002, 001 and 003 give one
					// row, A with 001.
					string queryText = "select 单据类型, min(单据编号) as 单据编号, min(表名) as 表名 from " + SessionState.ClientVersion + " ";
					queryText += "group by 单据类型";
					queryText += " order by 单据类型";
					oleDbCommand = new OleDbCommand(queryText, oleDbConnection);
					oleDbDataReader = oleDbCommand.ExecuteReader();
					dataTable = new DataTable();
					dataTable.Load((IDataReader)oleDbDataReader);
					// The query runs once into a DataTable only to count the groups, then runs
					// again on the same command for the reader the loop consumes, so the total is
					// known before the first row is handled.
					RowCount = dataTable.Rows.Count;
					dataTable.Dispose();
					oleDbDataReader = oleDbCommand.ExecuteReader();
					if (RowCount > 0)
					{
						// The progress maximum is set only when there is at least one group; with
						// zero groups the loop body never runs.
						MainForm.ProgressIndicator.Maximum = RowCount;
						MainForm.ProgressIndicator.Visible = true;
						MainForm.Lb.Visible = true;
					}
					SessionState.IsDirty = false;
					int current = 1;
					while (oleDbDataReader.Read())
					{
						// Lets the form repaint and handle input between groups, since the whole
						// loop runs on the UI thread.
						Application.DoEvents();
						TextBox lb = MainForm.Lb;
						string[] parts = new string[5];
						parts[0] = "正在解析单据类型,共解析";
						parts[1] = Convert.ToString(current);
						parts[2] = "/";
						parts[3] = Convert.ToString(RowCount);
						parts[4] = "个类型";
						lb.Text = string.Concat(parts);
						MainForm.Lb.Refresh();
						MainForm.ProgressIndicator.Value = current;
						MainForm.ProgressIndicator.Refresh();
						MainForm.txtlog.Text = MainForm.txtlog.Text + Convert.ToString(DateTime.Now) + "\r\n" + Convert.ToString(oleDbDataReader["单据类型"]) + "==>正在处理" + Convert.ToString(oleDbDataReader["单据编号"]) + "=====";
						MainForm.Txterr.Refresh();
						// SaveAndAudit runs only when TryLoadBill2 returns false; a true result
						// logs the group as an error and skips it.
						bool loaded = ErpGateway.TryLoadBill2("表名错误", Convert.ToString(oleDbDataReader["表名"]), SessionState.FilterExpression, IntSettings2.PageSize);
						if (!loaded)
						{
							// The bill date sent is today's short date string, not a value from
							// the source row.
							string result = SaveAndAudit(Convert.ToString(oleDbDataReader["单据编号"]), DateTime.Now.ToShortDateString());
							// SaveAndAudit returns "" for a failed login, save, submit or audit, and a
							// non-empty string only when all of them succeeded.
							if (result == "")
							{
								TextBox txterr = MainForm.Txterr;
								txterr.Text = txterr.Text + "\r\n" + Convert.ToString(oleDbDataReader["单据编号"]) + "数据导入失败\r\n";
								MainForm.Txterr.Focus();
								MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
								MainForm.Txterr.ScrollToCaret();
								// Failures switch to tab 2, where Txterr is scrolled to its end;
								// successes switch to tab 1.
								MainForm.MainTabControl.SelectedIndex = 2;
							}
							else
							{
								TextBox txtlog = MainForm.txtlog;
								txtlog.Text = txtlog.Text + "\r\n导入【" + Convert.ToString(oleDbDataReader["单据类型"]) + "】" + Convert.ToString(oleDbDataReader["单据编号"]) + "成功！";
								MainForm.txtlog.Focus();
								MainForm.txtlog.Select(MainForm.txtlog.TextLength, 0);
								MainForm.txtlog.ScrollToCaret();
								MainForm.MainTabControl.SelectedIndex = 1;
							}
						}
						else
						{
							TextBox txtlog = MainForm.txtlog;
							txtlog.Text = txtlog.Text + "错。导入【" + Convert.ToString(oleDbDataReader["单据类型"]) + "】" + Convert.ToString(oleDbDataReader["单据编号"]) + "出错，编码跳过";
							MainForm.Txterr.Refresh();
						}
						// Whole seconds since startTime are divided by 60 for display, so 150
						// seconds shows as 2.5.
						elapsedSeconds = DateAndTime.DateDiff(DateInterval.Second, startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
						MainForm.StatusLabel.Text = "花费时间(分钟):" + Strings.Format(elapsedSeconds / 60.0, "###.##") + "个";
						MainForm.Refresh();
						current++;
					}
					MainForm.ProgressIndicator.Visible = false;
					elapsedSeconds = DateAndTime.DateDiff(DateInterval.Second, startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
					MainForm.StatusLabel.Text = "花费时间(分钟):" + Strings.Format(elapsedSeconds / 60.0, "###.##") + "个";
					MainForm.Lb.Text = "导入结束";
					oleDbDataReader.Close();
				}
				finally
				{
					if (oleDbConnection != null)
					{
						((IDisposable)oleDbConnection).Dispose();
					}
				}
			}
			else
			{
				// Reached when either required column is missing, in which case nothing is
				// imported.
				MessageBox.Show("因不能满足高低值导入接口规则，程序将终止！", "异常");
				MainForm.MainTabControl.SelectedIndex = 2;
				MainForm.Lb.Text = "";
				MainForm.Lb.Refresh();
				MainForm.Refresh();
			}
		}

		/// <summary>
		/// Logs in to the K3Cloud server, saves one PUR_PurchaseOrder with the given number and
		/// date, then submits and audits it by number. A response that isn't JSON or lacks the
		/// expected paths throws, and the exception reaches RunImport's caller.
		/// </summary>
		public static string SaveAndAudit(string billNo, string billDate)
		{
			K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
			string loginResult = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			// A LoginResultType other than 1 ends the call with "" before anything is saved.
			if (JObject.Parse(loginResult)["LoginResultType"].Value<int>() == 1)
			{
				string formId = "PUR_PurchaseOrder";
				JArray needUpdateFields = new JArray();
				JArray needReturnFields = new JArray();
				string deleteEntry = "";
				string subSystemId = "";
				string verifyBaseData = "";
				string entryBatchFill = "";
				string validateFlag = "管理员_F0A9F93A";
				string numberSearch = "测试账套";
				string interationFlags = "测试物料";
				string autoSubmitAndAudit = "";
				string autoAdjustField = "";
				JObject request = new JObject();
				request.Add("NeedUpDateFields", needUpdateFields);
				request.Add("NeedReturnFields", needReturnFields);
				request.Add("IsDeleteEntry", deleteEntry);
				request.Add("SubSystemId", subSystemId);
				request.Add("IsVerifyBaseDataField", verifyBaseData);
				request.Add("IsEntryBatchFill", entryBatchFill);
				request.Add("ValidateFlag", validateFlag);
				request.Add("NumberSearch", numberSearch);
				request.Add("InterationFlags", interationFlags);
				request.Add("IsAutoSubmitAndAudit", autoSubmitAndAudit);
				request.Add("IsAutoAdjustField", autoAdjustField);
				JObject model = new JObject();
				model.Add("FID", 0);
				model.Add("FDate", billDate);
				model.Add("FBillNo", billNo);
				JObject organization = new JObject();
				// The same organization object, carrying SessionState.CompanyName as FNumber,
				// fills both the purchase org and purchaser group fields.
				organization.Add("FNumber", SessionState.CompanyName);
				model.Add("FPurchaseOrgId", organization);
				model.Add("FPurchaserGroupId", organization);
				string today = DateTime.Now.ToShortDateString();
				model.Add("FAccessoryCur", today);
				request.Add("Model", model);
				// The request is serialized without indentation and posted to Save under the form
				// id set above.
				string requestJson = request.ToString(Newtonsoft.Json.Formatting.None);
				string saveResult = k3CloudApiClient.Save(formId, requestJson);
				JObject response = JObject.Parse(saveResult);
				bool isSuccess = response["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>();
				// billNo is returned only when Save, Submit and Audit all succeed; a rejected
				// Submit or Audit returns "".
				if (isSuccess)
				{
					int id = response["Result"]["Id"].Value<int>();
					// Submit and Audit identify the order by billNo in the Numbers array, with
					// CreateOrgId and Ids left empty.
					string submitResult = k3CloudApiClient.Submit("PUR_PurchaseOrder", "{\"CreateOrgId\":\"\",\"Numbers\":[\"" + billNo + "\"],\"Ids\":\"\"}");
					if (!JObject.Parse(submitResult)["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>())
					{
						return "";
					}
					string auditResult = k3CloudApiClient.Audit("PUR_PurchaseOrder", "{\"CreateOrgId\":\"\",\"Numbers\":[\"" + billNo + "\"],\"Ids\":\"\"}");
					if (!JObject.Parse(auditResult)["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>())
					{
						return "";
					}
					return billNo;
				}
				JArray errors = JArray.Parse(response["Result"]["ResponseStatus"]["Errors"].ToString());
				string message = errors[0]["Message"].ToString();
				return "";
			}
			return "";
		}
	}
}
