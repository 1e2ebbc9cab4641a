/*
 * Checks a local OLE DB source and pushes its payment rows to the cloud ERP through the WebApi
 * client, reporting progress and errors on the owning form. RunSync works in phases: it confirms
 * the source result has the expected columns, optionally checks referenced records through
 * ErpGateway.TryLoadBill2, then counts the pending rows and calls SaveBill for each one. SaveBill
 * reads the detail rows for one key and builds a JSON Model from them, then saves, submits and
 * audits the bill. On the first detail row it calls LoadBillType and LoadOrganization, which leave
 * their results in instance fields that the payload then reads. ParentForm must be set before
 * RunSync, because every phase writes to its controls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using App.IntSettings;
using App.Records;
using ApiModel;
using K3Cloud.Integration;
using Kingdee.BOS.WebApi.Client;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace K3CloudSync3
{
	internal sealed class BillSyncWorker
	{
		/// <summary>
		/// Set by LoadBillType from the second column of a single matching row, and reset to empty
		/// when the query does not return exactly one row.
		/// </summary>
		private string billTypeName;

		/// <summary>
		/// Bill type id from the last LoadBillType call. SaveBill writes it into the model header
		/// right after that call; it is 0 when the query did not match exactly one row.
		/// </summary>
		private long billTypeId;

		/// <summary>
		/// Written by LoadOrganization and copied into every entry as FExtField6. It keeps its
		/// earlier value if that call's login fails.
		/// </summary>
		private long orgId;

		/// <summary>
		/// Second column of the single LoadOrganization match, or 0 when that column or the match
		/// is absent. Every entry carries it as FExtField5.
		/// </summary>
		private long orgRelatedId;

		public K3Cloud数据接口.MainForm ParentForm;

		public void RunSync()
		{
			// rowTotal comes from the first result of the save-phase query and sizes the progress
			// bar.
			int rowTotal = 0;
			double elapsedSeconds = 0.0;
			DateTime startTime = default(DateTime);
			bool isValid;
			// Slots 1 to 21 record which expected columns were seen. Slot 0 and slots 22 to 25 are
			// never set, and the later switch has no case for them, so they produce no message.
			bool[] columnFound = new bool[26];
			// This guard returns before the form is reset or any connection opens, so the previous
			// run's text stays visible.
			if (SessionState.RowCount > 10 && !SessionState.ValidFlags[84])
			{
				MessageBox.Show("理道", "息信", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			// Captured before validation, so the elapsed times shown later include the check
			// phases as well as the saves.
			startTime = DateTime.Now;
			ParentForm.Lb.Visible = true;
			ParentForm.Lb.Text = "视ę";
			// Both boxes are cleared and then given header text. Refresh repaints them at once,
			// because the UI thread stays busy until RunSync returns.
			ParentForm.Txterr.Text = "";
			ParentForm.txtlog.Text = "";
			ParentForm.Txterr.Text = ParentForm.Txterr.Text + "错误";
			ParentForm.Txterr.Text = ParentForm.Txterr.Text + "信息";
			ParentForm.Txterr.Refresh();
			ParentForm.txtlog.Text = ParentForm.txtlog.Text + "信息";
			ParentForm.txtlog.Text = ParentForm.txtlog.Text + "日志";
			ParentForm.txtlog.Refresh();
			isValid = true;
			ParentForm.Lb.Refresh();
			ParentForm.Refresh();
			// Connection string comes from SessionState.ServerVersion. Each phase opens its own
			// connection inside try/finally, so it is disposed even if a query throws.
			OleDbConnection connection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
			try
			{
				connection.Open();
				// The query text is concatenated with SessionState.ClientVersion. Only the column
				// names of its result are used; its rows are ignored.
				string sql = "数据库表名";
				sql = sql + "设置" + SessionState.ClientVersion + "修改主从";
				OleDbCommand command = new OleDbCommand(Convert.ToString(sql), connection);
				// Zero makes the command wait without a time limit.
				command.CommandTimeout = 0;
				OleDbDataReader reader = command.ExecuteReader();
				DataTable dataTable = new DataTable();
				dataTable.Load(reader);
				// Maps each known column name to its fixed slot. Unknown names are skipped, and a
				// repeated name just sets the same slot again.
				for (int columnIndex = 0; columnIndex <= dataTable.Columns.Count - 1; columnIndex++)
				{
					string columnName = dataTable.Columns[columnIndex].ColumnName;
					switch (columnName)
					{
					case "单据名称(F7)":
						columnFound[1] = true;
						break;
					case "标题":
						columnFound[2] = true;
						break;
					case "费用结算类型(F7)":
						columnFound[3] = true;
						break;
					case "备注":
						columnFound[4] = true;
						break;
					case "提供方类型(F7)":
						columnFound[5] = true;
						break;
					case "提供方(F7)":
						columnFound[6] = true;
						break;
					case "账户类型(F7)":
						columnFound[7] = true;
						break;
					case "资金账户(F7)":
						columnFound[8] = true;
						break;
					case "支付方式(F7)":
						columnFound[9] = true;
						break;
					case "支付明细ID":
						columnFound[10] = true;
						break;
					case "本位币(F7)":
						columnFound[11] = true;
						break;
					case "支付原币":
						columnFound[12] = true;
						break;
					case "汇率":
						columnFound[13] = true;
						break;
					case "支付本位币":
						columnFound[14] = true;
						break;
					case "支付备注":
						columnFound[15] = true;
						break;
					case "支付行关联单据ID":
						columnFound[16] = true;
						break;
					case "支付单据行关联单据行ID":
						columnFound[17] = true;
						break;
					case "支付行单据行关联类型":
						columnFound[18] = true;
						break;
					case "付款类型(F7)":
						columnFound[19] = true;
						break;
					case "是否内部ＰＯＳ机收款":
						columnFound[20] = true;
						break;
					case "是否支付手续费":
						columnFound[21] = true;
						break;
					}
				}
				// Every unset slot between 1 and 21 appends its own message and clears isValid.
				// The loop does not stop at the first gap, so all missing columns are reported in
				// one run.
				for (int flagIndex = 0; flagIndex <= columnFound.Length - 1; flagIndex++)
				{
					if (!columnFound[flagIndex])
					{
						switch (flagIndex)
						{
						case 1:
							ParentForm.Txterr.Text = ParentForm.Txterr.Text + "标题未找到";
							isValid = false;
							break;
						case 2:
							ParentForm.Txterr.Text = ParentForm.Txterr.Text + "费用结算类型(F7)未找到";
							isValid = false;
							break;
						case 3:
							ParentForm.Txterr.Text = ParentForm.Txterr.Text + "信息";
							isValid = false;
							break;
						case 4:
							ParentForm.Txterr.Text = ParentForm.Txterr.Text + "提供方类型(F7)未找到";
							isValid = false;
							break;
						case 5:
							ParentForm.Txterr.Text = ParentForm.Txterr.Text + "提供方(F7)未找到";
							isValid = false;
							break;
						case 6:
							ParentForm.Txterr.Text = ParentForm.Txterr.Text + "信息";
							isValid = false;
							break;
						case 7:
							ParentForm.Txterr.Text = ParentForm.Txterr.Text + "提供方类型(F7)未找到";
							isValid = false;
							break;
						case 8:
							ParentForm.Txterr.Text = ParentForm.Txterr.Text + "科目(F7)未找到";
							isValid = false;
							break;
						case 9:
							ParentForm.Txterr.Text = ParentForm.Txterr.Text + "交易票据号未找到";
							isValid = false;
							break;
						case 10:
							ParentForm.Txterr.Text = ParentForm.Txterr.Text + "科目(F7)未找到";
							isValid = false;
							break;
						case 11:
							ParentForm.Txterr.Text = ParentForm.Txterr.Text + "提供方类型(F7)未找到";
							isValid = false;
							break;
						case 12:
							ParentForm.Txterr.Text = ParentForm.Txterr.Text + "所属商家(F7)未找到";
							isValid = false;
							break;
						case 13:
							ParentForm.Txterr.Text = ParentForm.Txterr.Text + "核算组织(F7)未找到";
							isValid = false;
							break;
						case 14:
							ParentForm.Txterr.Text = ParentForm.Txterr.Text + "信息";
							isValid = false;
							break;
						case 15:
							ParentForm.Txterr.Text = ParentForm.Txterr.Text + "表头交易对象未找到";
							isValid = false;
							break;
						case 16:
							ParentForm.Txterr.Text = ParentForm.Txterr.Text + "交易对象ID未找到";
							isValid = false;
							break;
						case 17:
							ParentForm.Txterr.Text = ParentForm.Txterr.Text + "交易对象ID未找到";
							isValid = false;
							break;
						case 18:
							ParentForm.Txterr.Text = ParentForm.Txterr.Text + "交易对象类型未找到";
							isValid = false;
							break;
						case 19:
							ParentForm.Txterr.Text = ParentForm.Txterr.Text + "关联单据行ID";
							isValid = false;
							break;
						case 20:
							ParentForm.Txterr.Text = ParentForm.Txterr.Text + "交易编码未找到";
							isValid = false;
							break;
						case 21:
							ParentForm.Txterr.Text = ParentForm.Txterr.Text + "付款类型(F7)未找到";
							isValid = false;
							break;
						}
					}
				}
				dataTable.Dispose();
				reader.Close();
			}
			finally
			{
				connection?.Dispose();
			}
			// A missing column ends the run here, before the reference checks or any save.
			if (!isValid)
			{
				Interaction.MsgBox("日志", MsgBoxStyle.OkOnly, "单据");
				ParentForm.Lb.Text = "";
				ParentForm.Lb.Refresh();
				ParentForm.Refresh();
				return;
			}
			isValid = true;
			// The reference checks run only when SessionState.IsApproved is set; otherwise control
			// goes straight to the save phase.
			if (SessionState.IsApproved)
			{
				OleDbConnection checkConnection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
				try
				{
					checkConnection.Open();
					string sql = "SELECT CL1 FROM ";
					sql = sql + "" + SessionState.ClientVersion + "的值为空,则错误日志更新提供方类型(F7);";
					OleDbCommand command = new OleDbCommand(Convert.ToString(sql), checkConnection);
					OleDbDataReader reader = command.ExecuteReader();
					ParentForm.Lb.Text = "科目(F7)在TXT中位置：";
					ParentForm.Lb.Refresh();
					// Each row is checked with TryLoadBill2, and a false result appends an error
					// and switches to tab 2. The caret moves to the end so the newest error is
					// visible. Every row is checked, and DoEvents keeps the window responsive
					// between lookups.
					while (reader.Read())
					{
						Application.DoEvents();
						bool found = ErpGateway.TryLoadBill2("显示科目(F7)未找到", Convert.ToString(reader["转移方式"]), Convert.ToString(reader["费用结算类型(F7)"]), IntSettings2.MaxRetryCount);
						if (!found)
						{
							TextBox errorBox = ParentForm.Txterr;
							errorBox.Text = errorBox.Text + "科目(F7)建议内容：" + Convert.ToString(reader["支付明细ID"]) + "未找到";
							ParentForm.Txterr.Refresh();
							ParentForm.MainTabControl.SelectedIndex = 2;
							ParentForm.Txterr.Focus();
							ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
							ParentForm.Txterr.ScrollToCaret();
							isValid = false;
							Application.DoEvents();
						}
					}
					// The reader must be closed before ExecuteReader is called again on the same
					// connection, which stays busy while a reader is open. The command object is
					// then reused by changing CommandText.
					reader.Close();
					sql = "SELECT CL1 FROM ";
					sql = sql + "" + SessionState.ClientVersion + "的值为空,则错误日志更新提供方(F7);";
					command.CommandText = Convert.ToString(sql);
					reader = command.ExecuteReader();
					ParentForm.Lb.Text = "核算组织(F7)在TXT中位置：";
					ParentForm.Lb.Refresh();
					while (reader.Read())
					{
						Application.DoEvents();
						bool found = ErpGateway.TryLoadBill2("交易单位编码未找到", Convert.ToString(reader["提供方编码"]), Convert.ToString(reader["提供方类型(F7)"]), IntSettings2.PollIntervalMs);
						if (!found)
						{
							TextBox errorBox = ParentForm.Txterr;
							errorBox.Text = errorBox.Text + "核算组织(F7)建议编码：" + Convert.ToString(reader["标题"]) + "未找到";
							ParentForm.Txterr.Refresh();
							ParentForm.MainTabControl.SelectedIndex = 2;
							ParentForm.Txterr.Focus();
							ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
							ParentForm.Txterr.ScrollToCaret();
							isValid = false;
							Application.DoEvents();
						}
					}
					reader.Close();
					sql = "";
					sql = sql + "" + SessionState.ClientVersion + "";
					command.CommandText = Convert.ToString(sql);
					reader = command.ExecuteReader();
					ParentForm.Lb.Text = "";
					ParentForm.Lb.Refresh();
					while (reader.Read())
					{
						Application.DoEvents();
						bool found = ErpGateway.TryLoadBill2("", Convert.ToString(reader[""]), Convert.ToString(reader[""]), IntSettings2.PollIntervalMs);
						if (!found)
						{
							TextBox errorBox = ParentForm.Txterr;
							errorBox.Text = errorBox.Text + "" + Convert.ToString(reader[""]) + "";
							ParentForm.Txterr.Refresh();
							ParentForm.MainTabControl.SelectedIndex = 2;
							ParentForm.Txterr.Focus();
							ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
							ParentForm.Txterr.ScrollToCaret();
							isValid = false;
							Application.DoEvents();
						}
					}
					reader.Close();
					// Only after all three passes have run does any failure stop the run. Saving
					// is skipped, and the user is sent to the error tab.
					if (!isValid)
					{
						ParentForm.Lb.Text = "";
						ParentForm.Txterr.Text = ParentForm.Txterr.Text + "日志";
						ParentForm.Txterr.Refresh();
						ParentForm.Txterr.Focus();
						ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
						ParentForm.Txterr.ScrollToCaret();
						Interaction.MsgBox("建议处理后，重新校验处理！", MsgBoxStyle.OkOnly, "内容");
						ParentForm.MainTabControl.SelectedIndex = 2;
						return;
					}
					command.Dispose();
				}
				finally
				{
					checkConnection?.Dispose();
				}
			}
			// Header for the abort box; SaveBill appends the detail id of each bill that fails to
			// save, submit or audit.
			ParentForm.TxtAbort.Text = "以下为创建保存失败FID：";
			OleDbConnection saveConnection = new OleDbConnection(SessionState.ServerVersion);
			try
			{
				saveConnection.Open();
				// Two statements are concatenated into one command. Load consumes its first
				// result, and cell [0][0] becomes rowTotal; Rows[0] assumes that result has at
				// least one row.
				string sql = "SELECT Count(*)as rec";
				sql = sql + SessionState.ClientVersion + "设置支付明细ID = 1 ";
				sql += "SELECT CLA,CL5,F";
				sql += "设置支付明细ID = 1 ";
				OleDbCommand command = new OleDbCommand(sql, saveConnection);
				OleDbDataReader reader = command.ExecuteReader();
				DataTable dataTable = new DataTable();
				dataTable.Load(reader);
				rowTotal = Convert.ToInt32(dataTable.Rows[0][0]);
				dataTable.Dispose();
				// The same command runs again to get a fresh reader for the row loop, because Load
				// has already consumed the first one.
				reader = command.ExecuteReader();
				// With a total of zero the progress bar stays hidden and is not resized.
				if (rowTotal > 0)
				{
					ParentForm.ProgressIndicator.Maximum = rowTotal;
					ParentForm.ProgressIndicator.Visible = true;
					ParentForm.Lb.Visible = true;
				}
				SessionState.IsDirty = false;
				// Counting starts at 1 so the label and bar show the row in progress. For example,
				// the third row shows 3 against a maximum of rowTotal.
				int rowIndex = 1;
				while (reader.Read())
				{
					ParentForm.Lb.Text = "视ę" + Convert.ToString(rowIndex) + "加载数量" + Convert.ToString(rowTotal) + "取消 有添加及校验";
					ParentForm.Lb.Refresh();
					ParentForm.ProgressIndicator.Value = rowIndex;
					ParentForm.ProgressIndicator.Refresh();
					// A false return only adds a line to the error box; the loop goes on with the
					// next row. Bills already saved are not rolled back.
					if (!SaveBill(Convert.ToString(reader["标题"]), Convert.ToString(reader["支付明细ID"])))
					{
						Application.DoEvents();
						TextBox errorBox = ParentForm.Txterr;
						errorBox.Text = errorBox.Text + "科目(F7)" + Convert.ToString(reader["单据名称(F7)"]) + "建议输入：";
						ParentForm.Txterr.Refresh();
						ParentForm.Txterr.Focus();
						ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
						ParentForm.Txterr.ScrollToCaret();
					}
					// The elapsed value is divided by 60 and shown with two decimals. A value of
					// 150 shows as 2.50.
					elapsedSeconds = (double)DateAndTime.DateDiff("秒", startTime, DateTime.Now);
					ParentForm.StatusLabel.Text = "耗时：" + Strings.Format(elapsedSeconds / 60.0, "0.00") + "分";
					ParentForm.Refresh();
					rowIndex++;
				}
				elapsedSeconds = (double)DateAndTime.DateDiff("秒", startTime, DateTime.Now);
				ParentForm.StatusLabel.Text = "耗时：" + Strings.Format(elapsedSeconds / 60.0, "0.00") + "分";
				ParentForm.ProgressIndicator.Visible = false;
				ParentForm.Lb.Text = "科目(F7)在TXT中位置：";
				reader.Close();
			}
			finally
			{
				saveConnection?.Dispose();
			}
			// Final status, written after the save connection has been released.
			elapsedSeconds = (double)DateAndTime.DateDiff("秒", startTime, DateTime.Now);
			ParentForm.StatusLabel.Text = "建议处理后，重新校验处理！" + Strings.Format(elapsedSeconds / 60.0, "接口处理") + "分";
			ParentForm.Lb.Refresh();
		}

		/// <summary>
		/// Returns true only when the save, submit and audit calls all report IsSuccess. A failed
		/// login, save, submit or audit returns false, and only the login failure leaves no message
		/// on the form.
		/// </summary>
		private bool SaveBill(string billKey, string detailId)
		{
			TextBox logBox = ParentForm.txtlog;
			logBox.Text = logBox.Text + Convert.ToString(DateTime.Now) + "支付明细ID重复或为空" + detailId + "填写重新校验！";
			OleDbConnection connection = new OleDbConnection(SessionState.ServerVersion);
			try
			{
				connection.Open();
				string sql = "SELECT CLA,F";
				sql = sql + "" + SessionState.ClientVersion + "";
				// The filter values come from billKey and detailId, so the reader holds the detail
				// rows for this one bill.
				sql = sql + "设置CL5 = '" + billKey + "设为1" + detailId + "ump + '";
				sql += "CLF = 1');";
				OleDbCommand command = new OleDbCommand(sql, connection);
				OleDbDataReader reader = command.ExecuteReader();
				// Each call logs in again with the session's database, template, language and port
				// settings.
				K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
				string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
				// A LoginResultType of 1 is treated as a successful login; any other value falls
				// through to return false at the end.
				if (JObject.Parse(loginResult)["LoginResultType"].Value<int>() == 1)
				{
					// The same formId is used for Save, Submit and Audit.
					string formId = "ump";
					JArray updateFields = new JArray();
					JArray processFields = new JArray();
					JObject processItem = new JObject
					{
						{
							"ProcessInstIDKey",
							""
						}
					};
					processFields.Add(processItem);
					string nativeResolver = "ump";
					string billKeyValue = "";
					string filterString = "备注";
					string keyValue = "";
					string operation = "";
					string relationFields = "";
					string option1 = "";
					string option2 = "";
					string option3 = "";
					// Top-level save options. Model is attached only after all detail rows have
					// been read.
					JObject saveData = new JObject
					{
						{
							"IsAutoAdjustField",
							updateFields
						},
						{
							"IsAutoSubmitAndAudit",
							processFields
						},
						{
							"NativeResolver",
							nativeResolver
						},
						{
							"BillKey",
							billKeyValue
						},
						{
							"FilterString",
							filterString
						},
						{
							"Key",
							keyValue
						},
						{
							"Operation",
							operation
						},
						{
							"RelationFields",
							relationFields
						},
						{
							"SaveOption1",
							option1
						},
						{
							"SaveOption2",
							option2
						},
						{
							"SaveOption3",
							option3
						}
					};
					JObject model = new JObject();
					JArray entries = new JArray();
					// Counts the detail rows so that header fields and lookups happen once, on the
					// first row.
					short rowNumber = 0;
					while (reader.Read())
					{
						rowNumber++;
						JObject entry = new JObject();
						// LoadBillType must run before billTypeId is added, and LoadOrganization
						// before the entry lines copy orgId and orgRelatedId. If the reader is
						// empty, the model holds only an empty FDetailpay array and the save is
						// still attempted.
						if (rowNumber == 1)
						{
							LoadBillType(Convert.ToString(reader["主表"]), Convert.ToInt16(reader["子表"]));
							model.Add("FPAYBILLTYPEID", billTypeId);
							model.Add("FSUBHEAD_FLEXF7", Convert.ToString(reader["自由表"]));
							model.Add("FSUBHEAD_FALLOCTME", Convert.ToInt16(reader["驱动明细"]));
							LoadOrganization(Convert.ToString(reader["提供方类型(F7)"]), Convert.ToInt16(reader["往来币别"]));
						}
						string fieldValue = Convert.ToString(reader["资金流向"]);
						JObject flowDirection = new JObject
						{
							{
								"Id",
								fieldValue
							}
						};
						entry.Add("FlowDirection", flowDirection);
						entry.Add("FExchangeRate", "1");
						entry.Add("FExtField1", "");
						// Holds billKey as FNumber and is attached to the entry twice, here and as
						// FExtField4.
						JObject billNumber = new JObject();
						fieldValue = billKey;
						billNumber.Add("FNumber", fieldValue);
						entry.Add("FDetailPayMargin", billNumber);
						JObject accountNumber = new JObject();
						fieldValue = Convert.ToString(reader["会计科目(F7)"]);
						accountNumber.Add("FNumber", fieldValue);
						entry.Add("FExtField2", accountNumber);
						// This call's result is not used when building the entry.
						ErpGateway.TryLoadBill2("", Convert.ToString(reader["提供方类型(F7)"]), billKey, IntSettings2.PollIntervalMs);
						// Region and package numbers come from StringSettings, so they are the
						// same in every entry.
						fieldValue = StringSettings.RegionCode;
						JObject regionNumber = new JObject
						{
							{
								"FNumber",
								fieldValue
							}
						};
						entry.Add("科目(F7)", regionNumber);
						fieldValue = StringSettings.EndpointUrl;
						JObject packageNumber = new JObject
						{
							{
								"FNumber",
								fieldValue
							}
						};
						entry.Add("FPackageMethodFId", packageNumber);
						double payAmount = Convert.ToDouble(reader["支付金额"]);
						double localPayAmount = Convert.ToDouble(reader["支付金额_LC"]);
						entry.Add("FPayAmount", payAmount);
						entry.Add("FPayAmountExludeDisCount", payAmount);
						entry.Add("FAppPayAmount", payAmount);
						entry.Add("FLocalCurrPayAmount", localPayAmount);
						entry.Add("FLocalCurrPayAmountExDis", localPayAmount);
						entry.Add("FLocalAppCurPayamount", localPayAmount);
						entry.Add("FPayAmountForExchange", localPayAmount);
						// Convert.ToInt64 rounds to the nearest integer and sends halves to the
						// even neighbour, so 12.5 becomes 12 and 13.5 becomes 14.
						entry.Add("FPayAmountForRateDate", Convert.ToInt64(reader["支付金额_HJ"]));
						entry.Add("FAdvanceConfirmAmount", Convert.ToInt64(reader["支付本位币HJ"]));
						entry.Add("FPayBillEntryId", Convert.ToInt64(reader["支付行关联单据ID"]));
						entry.Add("FRelatedBillEntryId", Convert.ToInt64(reader["支付单据行关联单据行ID"]));
						entry.Add("FRelatedRowType", Convert.ToInt64(reader["支付行单据行关联类型"]));
						entry.Add("FRelatedBillEntryIdSplit", Convert.ToString(reader["支付单据ID"]));
						entry.Add("FRelatedRowTypeSplit", Convert.ToString(reader["支付行类型"]));
						entry.Add("FPayBillNoSplit", Convert.ToString(reader["付款单据编号"]));
						entry.Add("FCashBillNoSplit", Convert.ToString(reader["资金单据编号"]));
						entry.Add("FPayBillNoParent", "付款单据编号LastSplit");
						JObject extraNumber = new JObject();
						fieldValue = "";
						extraNumber.Add("FNumber", fieldValue);
						entry.Add("FExtField3", extraNumber);
						entry.Add("FExtField4", billNumber);
						entry.Add("FRelatedBillNIDSplit", Convert.ToString(reader["源单编号"]));
						entry.Add("FRelatedRowIDSplit", Convert.ToInt16(reader["Remark"]));
						entry.Add("FExtField5", orgRelatedId);
						entry.Add("FExtField6", orgId);
						entries.Add(entry);
					}
					model.Add("FDetailpay", entries);
					saveData.Add("Model", model);
					// The payload is serialized without indentation. Replace then changes every
					// occurrence of that text anywhere in the JSON, values included.
					string payload = saveData.ToString(Formatting.None);
					payload = payload.Replace("标题", "ump");
					string saveResult = client.Save(formId, payload);
					JObject saveResponse = JObject.Parse(saveResult);
					bool isSuccess = saveResponse["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>();
					if (isSuccess)
					{
						// The bill Id is only logged. The Number of the first SuccessEntitys item
						// identifies the bill for Submit and Audit.
						int billId = saveResponse["Result"]["Id"].Value<int>();
						JArray successEntities = JArray.Parse(saveResponse["Result"]["SuccessEntitys"].ToString());
						string number = successEntities[0]["Number"].ToString();
						// Submit takes a JSON array holding the single bill number.
						JObject stepResponse = JObject.Parse(client.Submit(formId, "[\"" + number + "\"]"));
						if (stepResponse["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>())
						{
							// Audit runs only after a successful submit. stepResponse then holds
							// the result of whichever call ran last, so the check below catches a
							// failure from either one.
							stepResponse = JObject.Parse(client.Audit(formId, "ump" + number + "\"]"));
						}
						if (!stepResponse["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>())
						{
							ParentForm.TxtAbort.Text = ParentForm.TxtAbort.Text + detailId + "";
							ParentForm.MainTabControl.SelectedIndex = 2;
							return false;
						}
						TextBox resultLogBox = ParentForm.txtlog;
						resultLogBox.Text = resultLogBox.Text + "" + Convert.ToString(billId) + "：" + number + "保存完成！";
						// When SessionState.IsPosted is set, the log tab is shown and scrolled to
						// the newest line after each saved bill.
						if (SessionState.IsPosted)
						{
							ParentForm.txtlog.Focus();
							ParentForm.txtlog.Select(ParentForm.txtlog.TextLength, 0);
							ParentForm.txtlog.ScrollToCaret();
							ParentForm.MainTabControl.SelectedIndex = 1;
						}
						return true;
					}
					// Save failure: the detail id goes to the abort box, and the first error
					// message goes to the error box.
					TextBox abortBox = ParentForm.TxtAbort;
					abortBox.Text = abortBox.Text + detailId + "";
					JArray errors = JArray.Parse(saveResponse["Result"]["ResponseStatus"]["Errors"].ToString());
					string message = errors[0]["Message"].ToString();
					ParentForm.Txterr.Text = ParentForm.Txterr.Text + "失败原因：" + message + "！";
					ParentForm.Txterr.Focus();
					ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
					ParentForm.Txterr.ScrollToCaret();
					ParentForm.MainTabControl.SelectedIndex = 2;
					return false;
				}
				// Reached only when login fails, with no message on the form. The finally block
				// still disposes the connection.
				return false;
			}
			finally
			{
				connection?.Dispose();
			}
		}

		/// <summary>
		/// Queries SOURCE_SYSTEM_BILLTYPE by attribute and detail id and stores the result in
		/// billTypeId and billTypeName. A single match sets both fields; zero or several matches
		/// reset them to 0 and empty. A failed login leaves both fields as an earlier call set
		/// them.
		/// </summary>
		private void LoadBillType(string attribute, short detailId)
		{
			K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
			string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			int resultType = JObject.Parse(loginResult)["LoginResultType"].Value<int>();
			if (resultType == 1)
			{
				string formId = "SOURCE_SYSTEM_BILLTYPE";
				string fieldKeys = "FID";
				// The attribute is placed inside quotes and detailId is appended as a number, e.g.
				// attribute A and id 3 give F_TBR_ATTRIBUTE='A' AND FDETAILID=3.
				string filter = "F_TBR_ATTRIBUTE='" + attribute + "' AND FDETAILID=" + detailId;
				string orderString = "";
				int topRowCount = 0;
				int startRow = 0;
				int limit = 0;
				JObject query = new JObject
				{
					{
						"FormId",
						formId
					},
					{
						"FieldKeys",
						fieldKeys
					},
					{
						"FilterString",
						filter
					},
					{
						"OrderString",
						orderString
					},
					{
						"TopRowCount",
						topRowCount
					},
					{
						"StartRow",
						startRow
					},
					{
						"Limit",
						limit
					}
				};
				string queryJson = query.ToString(Formatting.None);
				List<List<object>> rows = client.ExecuteBillQuery(queryJson);
				int count = rows.Count;
				// Only an exact single match is accepted. Two matching rows reset the bill type to
				// 0 rather than picking one.
				if (count == 1)
				{
					List<object> row = rows[0];
					billTypeId = Convert.ToInt64(row[0]);
					// A second column is read only if the row has one; otherwise the name is
					// empty.
					billTypeName = row.Count > 1 ? Convert.ToString(row[1]) : "";
				}
				else
				{
					billTypeId = 0L;
					billTypeName = "";
				}
			}
		}

		/// <summary>
		/// Looks up an HBD_BD_MKTORG record by number and parent id and stores the result in orgId
		/// and orgRelatedId. It follows the same pattern as LoadBillType: it logs in, runs one
		/// query, accepts only a single matching row, and leaves both fields unchanged when the
		/// login fails.
		/// </summary>
		private void LoadOrganization(string number, long parentId)
		{
			K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
			string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			int resultType = JObject.Parse(loginResult)["LoginResultType"].Value<int>();
			if (resultType == 1)
			{
				string formId = "HBD_BD_MKTORG";
				string fieldKeys = "FMKTORGIDS";
				// The number is quoted and parentId appended as a number, e.g. number X and id 7
				// give FNUMBER='X' AND FMPOID=7.
				string filter = "FNUMBER='" + number + "' AND FMPOID=" + parentId;
				string orderString = "";
				int topRowCount = 0;
				int startRow = 0;
				int limit = 0;
				JObject query = new JObject
				{
					{
						"FormId",
						formId
					},
					{
						"FieldKeys",
						fieldKeys
					},
					{
						"FilterString",
						filter
					},
					{
						"OrderString",
						orderString
					},
					{
						"TopRowCount",
						topRowCount
					},
					{
						"StartRow",
						startRow
					},
					{
						"Limit",
						limit
					}
				};
				string queryJson = query.ToString(Formatting.None);
				List<List<object>> rows = client.ExecuteBillQuery(queryJson);
				int count = rows.Count;
				// Zero or several matches set both ids to 0, and SaveBill then writes 0 into
				// FExtField5 and FExtField6 of every entry.
				if (count == 1)
				{
					List<object> row = rows[0];
					orgId = Convert.ToInt64(row[0]);
					orgRelatedId = row.Count > 1 ? Convert.ToInt64(row[1]) : 0L;
				}
				else
				{
					orgId = 0L;
					orgRelatedId = 0L;
				}
			}
		}
	}
}
