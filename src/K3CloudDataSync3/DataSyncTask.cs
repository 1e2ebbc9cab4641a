/*
 * Validates a staging table reached through OleDb and pushes its rows into the ERP through
 * K3CloudApiClient, reporting progress, logs and errors on the owning MainForm. RunSync checks the
 * trial user limit, reads one row to confirm the expected column names, optionally checks each
 * distinct material, unit, department and organization code through ErpGateway, then reads every
 * row and calls SubmitBill once per row. SubmitBill saves, submits and audits a
 * PLN_APPREQBILLPROPOSE bill, then calls AuditReceiptBills and CreateInStock for related forms.
 * SessionState supplies the shared settings: ServerVersion is the OleDb connection string,
 * ClientVersion the table name, and the remaining fields drive the Web API login.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using ApiModel;
using App.IntSettings;
using App.Records;
using K3Cloud.Integration;
using Kingdee.BOS.WebApi.Client;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StringDecoder = Resources.StringDecoder;

namespace K3CloudDataSync3
{
	internal sealed class DataSyncTask
	{
		/// <summary>
		/// Receives all status text, errors and log output; it must be assigned before RunSync is
		/// called, because every phase writes to its controls.
		/// </summary>
		public K3Cloud数据接口.MainForm ownerForm;

		/// <summary>
		/// Runs on the calling thread; Refresh calls and Application.DoEvents keep the form
		/// repainting during long loops. It stops after the trial check, after a failed column
		/// check, or after failed reference checks; otherwise it processes every row even when some
		/// SubmitBill calls fail. Exceptions from OleDb, the Web API or JSON parsing are not caught
		/// here, so they propagate to the caller once the open connection is disposed.
		/// </summary>
		public void RunSync()
		{
			// num2 holds the row count that sets the progress bar maximum; num3 holds elapsed
			// seconds for the status bar.
			int num2 = 0;
			double num3 = 0.0;
			DateTime time = default(DateTime);
			bool flag;
			// One slot per expected column name. Only indices 0 to 15 are ever set by the column
			// switch below, and the report switch has no cases for 16 to 25, so those slots never
			// change flag.
			bool[] fieldFound = new bool[26];

			// 试用许可的用户数限制
			if (SessionState.RowCount > 10 && !SessionState.ValidFlags[82])
			{
				// With RowCount 11 and ValidFlags[82] false, the message is shown and nothing else
				// runs; a count of exactly 10 passes.
				MessageBox.Show("试用的许可用户不能超过10个," + Environment.NewLine + "你需要修改Config.ini文件", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			// 记录执行时间
			time = DateTime.Now;

			// 清空错误与日志输出框，刷新界面
			ownerForm.Lb.Visible = true;
			ownerForm.Lb.Text = "正在验证connet1数据...";

			// Both boxes are cleared so output from an earlier run does not mix with this one.
			ownerForm.Txterr.Text = "";
			ownerForm.txtlog.Text = "";
			TextBox Txterr = ownerForm.Txterr;
			Txterr.Refresh();
			TextBox txtlog = ownerForm.txtlog;
			txtlog.Refresh();
			flag = true;

			ownerForm.Lb.Refresh();
			ownerForm.Refresh();
			// Each phase opens its own connection from this string and disposes it in a finally
			// block.
			OleDbConnection OleDbConnection2 = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
			string cmdText;
			OleDbCommand OleDbCommand1;
			OleDbDataReader OleDbDataReader1;
			DataTable dataTable;
			int rowIndex;
			int num4;

			try
			{
				OleDbConnection2.Open();
				string str = "SELECT top 1 * FROM ";
				// Only the column names of the result matter, so an empty table still passes this
				// check as long as it has the expected columns.
				cmdText = str + " " + SessionState.ClientVersion + " ";
				OleDbCommand1 = new OleDbCommand(Convert.ToString(cmdText), OleDbConnection2);
				// 增加超时设置
				OleDbCommand1.CommandTimeout = 0;
				// Because CommandTimeout is 0, this read waits with no time limit.
				OleDbDataReader1 = OleDbCommand1.ExecuteReader();

				dataTable = new DataTable();
				dataTable.Load(OleDbDataReader1);

				num4 = 0;

				// 遍历数据表的全部列名
				while (num4 <= dataTable.Columns.Count - 1)
				{
					// 读取每个字段名
					string columnName = dataTable.Columns[num4].ColumnName;

					// Matching is exact and case-sensitive; columns not listed here are ignored,
					// so extra columns such as the prefixed ones SubmitBill copies do not fail the
					// check.
					switch (columnName)
					{
						case "FDATASOURCE":
							fieldFound[0] = true;
							break;

						case "FCOMPANY":
							fieldFound[1] = true;
							break;

						case "FDATE":
							fieldFound[2] = true;
							break;

						case "FENTRYID":
							fieldFound[3] = true;
							break;

						case "FDETAILID":
							fieldFound[4] = true;
							break;

						case "FSEQ":
							fieldFound[5] = true;
							break;

						case "FDEPT":
							fieldFound[6] = true;
							break;

						case "FPROCESS":
							fieldFound[7] = true;
							break;

						case "FDOCSTATUS":
							fieldFound[8] = true;
							break;

						case "FFORBIDSTATUS":
							fieldFound[9] = true;
							break;

						case "FMATERIAL":
							fieldFound[10] = true;
							break;

						case "FUNIT":
							fieldFound[11] = true;
							break;

						case "FAUXQTY":
							fieldFound[12] = true;
							break;

						case "FAUXQTYMUST":
							fieldFound[13] = true;
							break;

						case "FDESCRIPTION":
							fieldFound[14] = true;
							break;
						case "FID":
							fieldFound[15] = true;
							break;
					}

					// checked makes an overflow throw instead of wrapping, though the count is
					// bounded by the column count.
					num4 = checked(num4 + 1);
				}
				num4 = 0;

				// 如果没有识别出所有字段，提示警报并结束验证
				while (num4 <= fieldFound.Length - 1)
				{
					// Every missing column appends its label to the error box and clears flag, so
					// all missing names are listed in one pass rather than stopping at the first.
					if (fieldFound[num4] == false)
					{
						switch (num4)
						{
							case 0:
								TextBox Txterr1 = ownerForm.Txterr;
								Txterr1.Text = Txterr1.Text + "试单来源:FDATASOURCE" + Environment.NewLine;
								flag = false;
								break;

							case 1:
								TextBox Txterr2 = ownerForm.Txterr;
								Txterr2.Text = Txterr2.Text + "组织编码:FCOMPANY" + Environment.NewLine;
								flag = false;
								break;

							case 2:
								TextBox Txterr3 = ownerForm.Txterr;
								Txterr3.Text = Txterr3.Text + "日期:FDATE" + Environment.NewLine;
								flag = false;
								break;

							case 3:
								TextBox Txterr4 = ownerForm.Txterr;
								Txterr4.Text = Txterr4.Text + "单据号:FENTRYID" + Environment.NewLine;
								flag = false;
								break;

							case 4:
								TextBox Txterr5 = ownerForm.Txterr;
								Txterr5.Text = Txterr5.Text + "内部交易号:FDETAILID" + Environment.NewLine;
								flag = false;
								break;

							case 5:
								TextBox Txterr6 = ownerForm.Txterr;
								Txterr6.Text = Txterr6.Text + "会计子项编号:FSEQ" + Environment.NewLine;
								flag = false;
								break;

							case 6:
								TextBox Txterr7 = ownerForm.Txterr;
								Txterr7.Text = Txterr7.Text + "部门代码:FDEPT" + Environment.NewLine;
								flag = false;
								break;

							case 7:
								TextBox Txterr8 = ownerForm.Txterr;
								Txterr8.Text = Txterr8.Text + "工序编码:FPROCESS" + Environment.NewLine;
								flag = false;
								break;

							case 8:
								TextBox Txterr9 = ownerForm.Txterr;
								Txterr9.Text = Txterr9.Text + "单据状态:FDOCSTATUS" + Environment.NewLine;
								flag = false;
								break;

							case 9:
								TextBox Txterr10 = ownerForm.Txterr;
								Txterr10.Text = Txterr10.Text + "作废状态:FFORBIDSTATUS" + Environment.NewLine;
								flag = false;
								break;

							case 10:
								TextBox Txterr11 = ownerForm.Txterr;
								Txterr11.Text = Txterr11.Text + "物料代码:FMATERIAL" + Environment.NewLine;
								flag = false;
								break;

							case 11:
								TextBox Txterr12 = ownerForm.Txterr;
								Txterr12.Text = Txterr12.Text + "单位编码:FUNIT" + Environment.NewLine;
								flag = false;
								break;

							case 12:
								TextBox Txterr13 = ownerForm.Txterr;
								Txterr13.Text = Txterr13.Text + "采购数量:FAUXQTY" + Environment.NewLine;
								flag = false;
								break;

							case 13:
								TextBox Txterr14 = ownerForm.Txterr;
								Txterr14.Text = Txterr14.Text + "需求数量:FAUXQTYMUST" + Environment.NewLine;
								flag = false;
								break;

							case 14:
								TextBox Txterr15 = ownerForm.Txterr;
								Txterr15.Text = Txterr15.Text + "摘要:FDESCRIPTION" + Environment.NewLine;
								flag = false;
								break;

							case 15:
								TextBox Txterr16 = ownerForm.Txterr;
								Txterr16.Text = Txterr16.Text + "主键:FID" + Environment.NewLine;
								flag = false;
								break;
						}
					}
					num4 = checked(num4 + 1);
				}
				// The reader is closed here, and the connection is disposed in the finally block
				// even if the query throws.
				dataTable.Dispose();
				OleDbDataReader1.Close();
			}
			finally
			{
				if (OleDbConnection2 != null)
				{
					((IDisposable)OleDbConnection2).Dispose();
				}
			}
			// Missing columns end the run here: a message is shown, the label is cleared, and
			// MainTabControl switches to index 2, the same tab every other error path selects.
			if (flag == false)
			{
				Interaction.MsgBox("有系统无法识别的字段名称,请联系金蝶技术人员修改程序.", MsgBoxStyle.OkOnly, "提示");
				ownerForm.Lb.Text = "";
				TextBox lb2 = ownerForm.Lb;
				lb2.Refresh();
				ownerForm.MainTabControl.SelectedIndex = 2;
				Form form = ownerForm;
				form.Refresh();
			}
			else
			{
				// flag is reused to collect the result of the reference checks below.
				flag = true;

				// Reference checks run only when SessionState.IsApproved is true; otherwise rows
				// go straight to generation.
				if (SessionState.IsApproved)
				{
					// A new connection is needed because the one from the column check was
					// disposed.
					OleDbConnection2 = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));

					try
					{
						OleDbConnection2.Open();
						string text = "SELECT distinct FMATERIAL FROM ";
						cmdText = text + " " + SessionState.ClientVersion + " ";
						OleDbCommand OleDbcmd1 = new OleDbCommand(Convert.ToString(cmdText), OleDbConnection2);
						OleDbDataReader OleDbDR1 = OleDbcmd1.ExecuteReader();
						ownerForm.Lb.Text = "正在验证物料，请稍候...";
						TextBox lb3 = ownerForm.Lb;
						lb3.Refresh();
						while (OleDbDR1.Read())
						{
							Application.DoEvents();
							// TryLoadBill2 receives FNumber and the material code in both value
							// positions. The last argument differs per check: MaxRetryCount here,
							// 1 for units and PollIntervalMs for organizations.
							if (!ErpGateway.TryLoadBill2("FNumber", Convert.ToString(OleDbDR1["FMATERIAL"]), Convert.ToString(OleDbDR1["FMATERIAL"]), IntSettings2.MaxRetryCount))
							{
								TextBox TextBox2 = ownerForm.Txterr;
								TextBox2.Text = TextBox2.Text + "金蝶系统无法找到物料:" + Convert.ToString(OleDbDR1["FMATERIAL"]) + Environment.NewLine;
								TextBox2.Refresh();
								// Txterr is the local captured before the checks began and refers
								// to the same control as ownerForm.Txterr.
								Txterr.Focus();
								Txterr.Select(Txterr.TextLength, 0);
								Txterr.ScrollToCaret();
								flag = false;
							}
						}
						OleDbDR1.Close();
						// The same command object is reused with new text once the previous reader
						// is closed, because an open reader would block another ExecuteReader on
						// this connection.
						cmdText = "SELECT distinct FUNIT FROM " + " " + SessionState.ClientVersion + " ";
						OleDbcmd1.CommandText = Convert.ToString(cmdText);
						OleDbDR1 = OleDbcmd1.ExecuteReader();
						ownerForm.Lb.Text = "正在验证单位，请稍候...";
						ownerForm.Lb.Refresh();
						while (OleDbDR1.Read())
						{
							Application.DoEvents();
							if (!ErpGateway.TryLoadBill2("FNumber", Convert.ToString(OleDbDR1["FUNIT"]), Convert.ToString(OleDbDR1["FUNIT"]), 1))
							{
								TextBox Txterr17 = ownerForm.Txterr;
								// Unit failures append only the unit code, without a label.
								Txterr17.Text = Txterr17.Text + Convert.ToString(OleDbDR1["FUNIT"]) + Environment.NewLine;
								ownerForm.Txterr.Refresh();
								ownerForm.Txterr.Focus();
								ownerForm.Txterr.Select(ownerForm.Txterr.TextLength, 0);
								ownerForm.Txterr.ScrollToCaret();
								flag = false;
							}
						}
						OleDbDR1.Close();
						string cmdText2 = "SELECT distinct FENTRYID, FDEPT FROM " + " " + SessionState.ClientVersion + " ";
						OleDbcmd1.CommandText = Convert.ToString(cmdText2);
						OleDbDR1 = OleDbcmd1.ExecuteReader();
						ownerForm.Lb.Text = "正在验证部门，请稍候...";
						ownerForm.Lb.Refresh();
						while (OleDbDR1.Read())
						{
							Application.DoEvents();
							// Each distinct FENTRYID and FDEPT pair is looked up; only an empty
							// string result counts as not found.
							string foundValue = ErpGateway.QueryFirstValue(Convert.ToString(OleDbDR1["FENTRYID"]), "FNumber", Convert.ToString(OleDbDR1["FDEPT"]));
							if (foundValue == "")
							{
								TextBox Txterr18 = ownerForm.Txterr;
								Txterr18.Text = Txterr18.Text + "在金蝶组织档案中找不到:" + Convert.ToString(OleDbDR1["FDEPT"]) + Environment.NewLine;
								ownerForm.Txterr.Refresh();
								ownerForm.Txterr.Focus();
								ownerForm.Txterr.Select(ownerForm.Txterr.TextLength, 0);
								ownerForm.Txterr.ScrollToCaret();
								flag = false;
							}
						}
						OleDbDR1.Close();
						string cmdText3 = "SELECT distinct FDETAILID, FCOMPANY FROM " + " " + SessionState.ClientVersion + " ";
						OleDbcmd1.CommandText = Convert.ToString(cmdText3);
						OleDbDR1 = OleDbcmd1.ExecuteReader();
						ownerForm.Lb.Text = "正在验证组织，请稍候...";
						ownerForm.Lb.Refresh();
						while (OleDbDR1.Read())
						{
							Application.DoEvents();
							// Organizations are checked per distinct FDETAILID and FCOMPANY pair,
							// with the company code as the value being looked up.
							if (!ErpGateway.TryLoadBill2("FNumber", Convert.ToString(OleDbDR1["FDETAILID"]), Convert.ToString(OleDbDR1["FCOMPANY"]), IntSettings2.PollIntervalMs))
							{
								TextBox Txterr19 = ownerForm.Txterr;
								Txterr19.Text = Txterr19.Text + "在金蝶组织档案中找不到:" + Convert.ToString(OleDbDR1["FCOMPANY"]) + Environment.NewLine;
								ownerForm.Txterr.Refresh();
								ownerForm.Txterr.Focus();
								ownerForm.Txterr.Select(ownerForm.Txterr.TextLength, 0);
								ownerForm.Txterr.ScrollToCaret();
								flag = false;
							}
						}
						OleDbDR1.Close();
						// All four checks run to completion before this test, so the error box
						// lists every failing code at once; then RunSync returns before any data
						// is generated.
						if (flag == false)
						{
							ownerForm.Lb.Text = "";
							Txterr.Text = Txterr.Text + Environment.NewLine;
							ownerForm.Txterr.Refresh();
							ownerForm.Txterr.Focus();
							ownerForm.Txterr.Select(ownerForm.Txterr.TextLength, 0);
							ownerForm.Txterr.ScrollToCaret();
							Interaction.MsgBox("在数据表中发现错误,请修正后重试", MsgBoxStyle.OkOnly, "提示");
							ownerForm.MainTabControl.SelectedIndex = 2;
							return;
						}
						OleDbcmd1.Dispose();
					}
					finally
					{
						if (OleDbConnection2 != null)
						{
							((IDisposable)OleDbConnection2).Dispose();
						}
					}
				}
				TextBox txtAbort2 = ownerForm.TxtAbort;
				// TxtAbort is overwritten here; SubmitBill later appends the billNumber of each
				// failed save to it.
				txtAbort2.Text = "正在生成数据...";
				OleDbConnection2 = new OleDbConnection(SessionState.ServerVersion);

				try
				{
					OleDbConnection2.Open();
					// Rows are ordered by FCOMPANY, FENTRYID and FSEQ. The browse clause and the
					// two StringDecoder fragments complete the statement.
					cmdText = "select * from " + SessionState.ClientVersion + " order by FCOMPANY,FENTRYID,FSEQ ";
					cmdText += " for browse ";
					cmdText += StringDecoder.urBtFrITOD(1241922757 ^ 1241926079);
					cmdText += StringDecoder.urBtFrITOD(1506986634 ^ 1507218068);
					OleDbCommand1 = new OleDbCommand(cmdText, OleDbConnection2);
					// The query runs twice: first into a DataTable only to count rows for the
					// progress bar, then again for the reader that drives the loop.
					OleDbDataReader1 = OleDbCommand1.ExecuteReader();
					dataTable = new DataTable();
					dataTable.Load(OleDbDataReader1);
					num2 = dataTable.Rows.Count;
					dataTable.Dispose();
					OleDbDataReader1 = OleDbCommand1.ExecuteReader();

					// The progress bar is only configured when rows exist. rowIndex starts at 1,
					// so with 5 rows the values 1 to 5 fit a maximum of 5.
					if (num2 > 0)
					{
						ownerForm.ProgressIndicator.Maximum = num2;
						ownerForm.ProgressIndicator.Visible = true;
						ownerForm.Lb.Visible = true;
					}
					SessionState.IsDirty = false;

					rowIndex = 1;
					while (OleDbDataReader1.Read())
					{
						TextBox Lb = ownerForm.Lb;
						Lb.Text = "正在处理第 " + Convert.ToString(rowIndex) + " 行,共有 " + Convert.ToString(num2) + " 行...";
						ownerForm.Lb.Refresh();
						ownerForm.ProgressIndicator.Value = (int)rowIndex;
						ownerForm.ProgressIndicator.Refresh();
						// Each row calls SubmitBill with its FCOMPANY, FMATERIAL, FDEPT, FPROCESS
						// and FDATE values, received there as companyCode, requireQty, billNumber,
						// processCode and solutionKey. A false result only logs a message and
						// moves to the next row.
						if (!SubmitBill(Convert.ToString(OleDbDataReader1["FCOMPANY"]), Convert.ToString(OleDbDataReader1["FMATERIAL"]), Convert.ToString(OleDbDataReader1["FDEPT"]), Convert.ToString(OleDbDataReader1["FPROCESS"]), Convert.ToString(OleDbDataReader1["FDATE"])))
						{
							Application.DoEvents();
							TextBox Txterr20 = ownerForm.Txterr;
							// The row is identified by its FID value in the message.
							Txterr20.Text = Txterr20.Text + "在第 " + Convert.ToString(OleDbDataReader1["FID"]) + " 行数据可能存在重复记录,请点击日志查看...";
							ownerForm.Txterr.Refresh();
							ownerForm.Txterr.Focus();
							ownerForm.Txterr.Select(ownerForm.Txterr.TextLength, 0);
							ownerForm.Txterr.ScrollToCaret();
							ownerForm.MainTabControl.SelectedIndex = 2;
						}
						// DateDiff gives whole seconds, which are shown in minutes with one
						// decimal; for example, 150 seconds displays as 2.5. The value is
						// refreshed after every row.
						num3 = Microsoft.VisualBasic.DateAndTime.DateDiff(DateInterval.Second, time, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
						ownerForm.StatusLabel.Text = "耗时:" + Strings.Format((object)(num3 / 60.0), "0.0") + "分钟";
						ownerForm.Refresh();
						rowIndex++;
					}
					// The final timing is written inside the try block, and written again after
					// the connection is disposed with a closing prefix.
					num3 = Microsoft.VisualBasic.DateAndTime.DateDiff(DateInterval.Second, time, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
					ownerForm.StatusLabel.Text = "耗时:" + Strings.Format((object)(num3 / 60.0), "0.0") + "分钟";
					ownerForm.ProgressIndicator.Visible = false;
					ownerForm.Lb.Text = "生成数据完毕!";
					OleDbDataReader1.Close();
				}
				finally
				{
					if (OleDbConnection2 != null)
					{
						((IDisposable)OleDbConnection2).Dispose();
					}
				}
				num3 = Microsoft.VisualBasic.DateAndTime.DateDiff(DateInterval.Second, time, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
				ownerForm.StatusLabel.Text = "程序运行结束 , 耗时:" + Strings.Format((object)(num3 / 60.0), "0.0") + "分钟";
				TextBox lb4 = ownerForm.Lb;
				lb4.Refresh();
			}
		}

		/// <summary>
		/// Builds one save request for PLN_APPREQBILLPROPOSE from the staging rows matching the
		/// given company, department and process, then saves, submits and audits it and runs the
		/// follow-up calls. Returns true only when save, submit and audit all report IsSuccess. It
		/// returns false after a failed save, a failed submit or audit, or a login result other
		/// than 1.
		/// </summary>
		private bool SubmitBill(string companyCode, string requireQty, string billNumber, string processCode, string solutionKey)
		{
			TextBox txtlog = ownerForm.txtlog;
			// The log entry is keyed by billNumber, which RunSync fills from the row's FDEPT.
			txtlog.Text = txtlog.Text + Convert.ToString(DateAndTime.Now) + " 正在处理:" + billNumber + Environment.NewLine;
			OleDbConnection OleDbConnection2 = new OleDbConnection(SessionState.ServerVersion);

			try
			{
				OleDbConnection2.Open();
				string str = "select * from ";
				string cmdText = str + StringDecoder.urBtFrITOD(425400566 ^ 425394472) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-976626665 ^ -976632345);
				// EscapeSqlValue doubles single quotes so each value stays inside its literal; for
				// example, A'B is sent as A''B.
				cmdText = cmdText + " where FCOMPANY='" + EscapeSqlValue(companyCode) + "' and FDEPT='" + EscapeSqlValue(billNumber) + StringDecoder.urBtFrITOD(-976626665 ^ -976644509);
				cmdText = cmdText + "' and FPROCESS='" + EscapeSqlValue(processCode) + "' ";
				cmdText += StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15492325);
				OleDbCommand cmd = new OleDbCommand(cmdText, OleDbConnection2);
				OleDbDataReader dr = cmd.ExecuteReader();
				// Each call creates a new client and logs in again; AuditReceiptBills and
				// CreateInStock do the same.
				K3CloudApiClient K3CloudApiClient_client = new K3CloudApiClient(SessionState.ServerAddress);
				string text = ((ApiClient)K3CloudApiClient_client).ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
				// A LoginResultType of 1 is the only value treated as success; any other value
				// returns false without saving or writing an error.
				int num = Extensions.Value<int>((IEnumerable<JToken>)JObject.Parse(text)["LoginResultType"]);

				if (num == 1)
				{
					string strFormId = "PLN_APPREQBILLPROPOSE";
					JArray NeedReturnFields = new JArray();
					JArray fieldKeys = new JArray();
					// fieldKeys holds a single object whose Key is FDetailEntity.
					JObject JObject1 = new JObject();
					JObject1.Add("Key", "FDetailEntity");
					fieldKeys.Add(JObject1);
					string option1 = StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262130194);
					string option2 = "";
					string option3 = StringDecoder.urBtFrITOD(1456900792 ^ 1456900310);
					string option4 = StringDecoder.urBtFrITOD(-247494372 ^ -247493762);
					string option5 = StringDecoder.urBtFrITOD(~-2086189176 ^ 2086189589);
					string option6 = StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298968642);
					string option7 = StringDecoder.urBtFrITOD(-1076029917 ^ -1076030399);
					string option8 = "";
					string option9 = "";
					// saveData is the request envelope: the option values and the two arrays go
					// under StringDecoder keys, and Model is added last once all entries are
					// built.
					JObject saveData = new JObject();
					saveData.Add(StringDecoder.urBtFrITOD(760075001 >> 2 ^ 190019266), NeedReturnFields);
					saveData.Add(StringDecoder.urBtFrITOD(1411227564 ^ 1411226892), fieldKeys);
					saveData.Add(StringDecoder.urBtFrITOD(-1804364295 ^ -1804363971), option1);
					saveData.Add(StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33194173), option2);
					saveData.Add(StringDecoder.urBtFrITOD(751647727 ^ 751646995), option3);
					saveData.Add(StringDecoder.urBtFrITOD(1883824131 ^ 1883824937), option4);
					saveData.Add(StringDecoder.urBtFrITOD(-1375058067 ^ -1375058909), option5);
					saveData.Add(StringDecoder.urBtFrITOD(-1136617759 ^ -1136618101), option6);
					saveData.Add(StringDecoder.urBtFrITOD(-1482642865 ^ -1482642999), option7);
					saveData.Add(StringDecoder.urBtFrITOD(-976626665 ^ -976625733), option8);
					saveData.Add(StringDecoder.urBtFrITOD(437428798 ^ 437428720), option9);
					JObject model = new JObject();
					// FDataSource is always sent as 0.
					int dataSource = 0;
					model.Add("FDataSource", dataSource);
					// FTotalNumber is included only when SessionState.Priority is 0.
					if (SessionState.Priority == 0)
					{
						model.Add("FTotalNumber", billNumber);
					}
					// This value becomes FRequireQty and is also passed to CreateInStock as rb_no.
					string requireQtyValue = requireQty;
					model.Add("FRequireQty", requireQtyValue);
					// reqOrg is reused as the organization reference on the model and under
					// several entry keys.
					JObject reqOrg = new JObject();
					string freqquirePurOrg = companyCode;
					reqOrg.Add("FNumber", freqquirePurOrg);
					model.Add("FReqOrgId", reqOrg);
					JArray entries = new JArray();
					// sunx counts rows read so that header fields are added only while handling
					// the first row.
					short sunx = 0;

					// If no rows match, the loop never runs: the header fields are never added and
					// FPlanEntity is sent as an empty array.
					while (dr.Read())
					{
						sunx++;
						JObject entry = new JObject();
						if (sunx == 1)
						{
							JObject solutionType = new JObject();
							string FDataSourceValue = Convert.ToString(dr["FDATASOURCE"]);
							solutionType.Add("FNumber", FDataSourceValue);
							// The solution type comes from the first row's FDATASOURCE.
							model.Add("FSolutionType", solutionType);
							JObject solutionRule = new JObject();
							// The material solution id is looked up from solutionKey and stored in
							// solutionRule.
							int materialsolutionid = ErpGateway.QueryFirstInt(solutionKey);
							solutionRule.Add("FMaterialSolutionId", materialsolutionid);
							model.Add("FSolutionRuleParam", solutionRule);
							// The same solutionRule object is added under a second key, and
							// another field is added to it afterwards.
							model.Add(StringDecoder.urBtFrITOD(1787225619 ^ 1787231461), solutionRule);
							solutionRule.Add(StringDecoder.urBtFrITOD(425400566 ^ 425689180), materialsolutionid);
							model.Add(StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734191212), StringDecoder.urBtFrITOD(1506986634 ^ 1506989472));
							model.Add(StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9158185), StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -144250));
							model.Add(StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845405514), Convert.ToString(dr["FDATE"]));
							// Columns whose first two characters match the StringDecoder prefix
							// are copied as strings, and columns starting with d# become FNumber
							// reference objects. In both cases the key is the column name without
							// its first two characters; for example, d#FStockId becomes FStockId.
							// A column name shorter than two characters makes Substring throw, and
							// a stripped name that matches a key already on the model makes
							// JObject.Add throw.
							for (int num2 = 0; num2 < dr.FieldCount; num2++)
							{
								text = dr.GetName(num2);
								if (text.Substring(0, 2) == StringDecoder.urBtFrITOD(~-1508531829 ^ 1508517422))
								{
									model.Add(text.Substring(2, text.Length - 2), Convert.ToString(dr[text]));
								}
								if (text.Substring(0, 2) == "d#")
								{
									JObject refObject = new JObject();
									string refKey = "FNumber";
									string refValue = Convert.ToString(dr[text]);
									refObject[refKey] = refValue;
									model.Add(text.Substring(2, text.Length - 2), refObject);
								}
							}
						}
						// Every entry is sent with FEntryId "0".
						entry.Add("FEntryId", "0");
						// The row's FDETAILID becomes the FOutPlanMode reference.
						text = Convert.ToString(dr["FDETAILID"]);
						JObject planMode = new JObject();
						planMode.Add("FNumber", text);
						entry.Add("FOutPlanMode", planMode);
						ErpGateway.TryLoadBill2("FNumber", Convert.ToString(dr["FDETAILID"]), companyCode, IntSettings2.PollIntervalMs);
						// The StringSettings values ModuleName and EndpointUrl are wrapped as
						// FNumber reference objects.
						text = StringSettings.ModuleName;
						JObject moduleRef = new JObject();
						moduleRef.Add("FNumber", text);
						entry.Add(StringDecoder.urBtFrITOD(-1644715538 ^ -1644701314), moduleRef);
						text = StringSettings.EndpointUrl;
						JObject endpointRef = new JObject();
						endpointRef.Add("FNumber", text);
						entry.Add(StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259679032), endpointRef);
						double demandQt = Convert.ToDouble(dr["FAUXQTYMUST"]);
						double goodsQty = Convert.ToDouble(dr["FAUXQTY"]);
						// demandQt and goodsQty are each written under several StringDecoder keys
						// in the entries below.
						entry.Add(StringDecoder.urBtFrITOD(-810081490 ^ -810067060), demandQt);
						entry.Add(StringDecoder.urBtFrITOD(1164412270 ^ 1164348890), goodsQty);
						entry.Add(StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264516479), demandQt);
						entry.Add(StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005877944), StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623812490));
						entry.Add(StringDecoder.urBtFrITOD(-1025690180 ^ -1025943088), Convert.ToString(dr["FDOCSTATUS"]));
						entry.Add(StringDecoder.urBtFrITOD(~-1307809919 ^ 1308095730), Convert.ToString(dr["FFORBIDSTATUS"]));
						text = Convert.ToString(dr[StringDecoder.urBtFrITOD(222785620 ^ 222782178)]);
						JObject unitRef = new JObject();
						unitRef.Add("FNumber", text);
						entry.Add(StringDecoder.urBtFrITOD(760075001 >> 2 ^ 190257266), unitRef);
						entry.Add(StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718983684), reqOrg);
						JObject processRef = new JObject();
						text = Convert.ToString(dr["FPROCESS"]);
						processRef.Add("FNumber", text);
						entry.Add(StringDecoder.urBtFrITOD(420268606 << 5 ^ 563677990), processRef);
						entry.Add(StringDecoder.urBtFrITOD(-224897777 ^ -224642871), demandQt);
						entry.Add(StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845154080), demandQt);
						entry.Add(StringDecoder.urBtFrITOD(760075001 >> 2 ^ 190257642), goodsQty);
						entry.Add(StringDecoder.urBtFrITOD(1508635977 ^ 1508874455), goodsQty);
						entry.Add(StringDecoder.urBtFrITOD(-122797193 ^ -123020681), reqOrg);
						entry.Add(StringDecoder.urBtFrITOD(~-1186437358 ^ 1186198983), StringDecoder.urBtFrITOD(1787225619 ^ 1787230521));
						entry.Add(StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626104465), reqOrg);
						entry.Add(StringDecoder.urBtFrITOD(-1578886959 ^ -1579125719), goodsQty);
						entry.Add(StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695164930), reqOrg);
						entry.Add(StringDecoder.urBtFrITOD(-1014904730 ^ -1014651382), goodsQty);
						entry.Add(StringDecoder.urBtFrITOD(1321775076 ^ 1322041770), demandQt);
						entry.Add(StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -221936842), StringDecoder.urBtFrITOD(-976626665 ^ -976630431));
						// The constants 100 and 1 go under StringDecoder keys on every entry.
						entry.Add(StringDecoder.urBtFrITOD(672908641 ^ 673164135), 100);
						entry.Add(StringDecoder.urBtFrITOD(-958320926 ^ -958054146), StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100551627));
						entry.Add(StringDecoder.urBtFrITOD(539804118 ^ 539536760), reqOrg);
						entry.Add(StringDecoder.urBtFrITOD(-1375058067 ^ -1375052231), 1);
						entry.Add(StringDecoder.urBtFrITOD(1050486580 ^ 1050478888), moduleRef);
						entry.Add(StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551110365), StringDecoder.urBtFrITOD(-247494372 ^ -247493774));
						// freqquirePurOrg is reused here as the column name. reqOrg already holds
						// the company code, so reassigning the variable does not change reqOrg.
						// The same prefix and duplicate-key rules as the header loop apply to each
						// entry.
						for (int num2 = 0; num2 < dr.FieldCount; num2++)
						{
							freqquirePurOrg = dr.GetName(num2);
							if (freqquirePurOrg.Substring(0, 2) == StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24622930))
							{
								entry.Add(freqquirePurOrg.Substring(2, freqquirePurOrg.Length - 2), Convert.ToString(dr[freqquirePurOrg]));
							}
							if (freqquirePurOrg.Substring(0, 2) == "d#")
							{
								JObject refObject = new JObject();
								string refKey = "FNumber";
								string refValue = Convert.ToString(dr[freqquirePurOrg]);
								refObject[refKey] = refValue;
								entry.Add(freqquirePurOrg.Substring(2, freqquirePurOrg.Length - 2), refObject);
							}
						}

						entries.Add(entry);
					}

					model.Add("FPlanEntity", entries);
					saveData.Add("Model", model);
					string Model = saveData.ToString(Formatting.None);
					// The request is serialized compactly, and any literal "FOutPlanMode":0 in the
					// JSON is rewritten to an empty string before sending.
					Model = Model.Replace("\"FOutPlanMode\":0", "\"FOutPlanMode\":\"\"");
					string Save = K3CloudApiClient_client.Save(strFormId, Model);
					JObject JObject21 = JObject.Parse(Save);
					bool RB_ISSUCCESS = Extensions.Value<bool>((IEnumerable<JToken>)JObject21["Result"]["ResponseStatus"]["IsSuccess"]);

					if (RB_ISSUCCESS)
					{
						// The internal Id feeds CreateInStock, and the Number of the first
						// NeedReturnData element identifies the bill for Submit and Audit. An
						// empty NeedReturnData array makes the index throw.
						int cmdint = Extensions.Value<int>((IEnumerable<JToken>)JObject21["Result"]["Id"]);
						JArray RB_BILLNO = JArray.Parse(JObject21["Result"]["NeedReturnData"].ToString());
						string billNo = RB_BILLNO[0]["Number"].ToString();
						// Submit and Audit are both sent before either result is checked, so the
						// audit is attempted even when the submit failed.
						string submitResult = K3CloudApiClient_client.Submit(strFormId, "{\"Numbers\": [\"" + billNo + "\"]}");
						Save = K3CloudApiClient_client.Audit(strFormId, "{\"Numbers\": [\"" + billNo + "\"]}");
						if (!Extensions.Value<bool>((IEnumerable<JToken>)JObject.Parse(submitResult)["Result"]["ResponseStatus"]["IsSuccess"]) || !Extensions.Value<bool>((IEnumerable<JToken>)JObject.Parse(Save)["Result"]["ResponseStatus"]["IsSuccess"]))
						{
							ownerForm.Txterr.Text = ownerForm.Txterr.Text + "提交错误:" + billNo + Environment.NewLine;
							return false;
						}
						// The follow-up steps run in this order: receipt bills, BaseCloseReqOrder,
						// the in-stock save, then an audit of PLN_APPREQBILLPROPOSE by billNumber.
						// None of their results change the return value.
						AuditReceiptBills(billNo);
						Save = K3CloudApiClient_client.ExcuteOperation(strFormId, "BaseCloseReqOrder", "{\"Numbers\": [\"" + billNo + "\"]}");
						CreateInStock(cmdint, requireQtyValue);
						K3CloudApiClient_client.Audit("PLN_APPREQBILLPROPOSE", "{\"Numbers\": [\"" + billNumber + "\"]}");
						TextBox txtlog2 = ownerForm.txtlog;
						txtlog2.Text = txtlog2.Text + "提交成功  id:" + Convert.ToString(cmdint) + "  编号:" + billNo + Environment.NewLine;

						// When SessionState.IsPosted is true, the log is scrolled to its end and
						// MainTabControl switches to index 1.
						if (SessionState.IsPosted)
						{
							ownerForm.txtlog.Focus();
							ownerForm.txtlog.Select(ownerForm.txtlog.TextLength, 0);
							ownerForm.txtlog.ScrollToCaret();
							ownerForm.MainTabControl.SelectedIndex = 1;
						}
						return true;
					}
					// On a failed save, billNumber is recorded in TxtAbort and the first
					// VerificationTip message goes to the error box. An empty tip array makes the
					// index throw.
					TextBox txtAbort2 = ownerForm.TxtAbort;
					txtAbort2.Text = txtAbort2.Text + billNumber + Environment.NewLine;
					JArray errors = JArray.Parse(JObject21["Result"]["ResponseStatus"]["VerificationTip"].ToString());
					string message = errors[0]["Message"].ToString();
					ownerForm.Txterr.Text = ownerForm.Txterr.Text + "提交错误:" + message + Environment.NewLine;
					ownerForm.Txterr.Focus();
					ownerForm.Txterr.Select(ownerForm.Txterr.TextLength, 0);
					ownerForm.Txterr.ScrollToCaret();
					ownerForm.MainTabControl.SelectedIndex = 2;
					return false;
				}
				return false;
			}
			finally
			{
				if (OleDbConnection2 != null)
				{
					((IDisposable)OleDbConnection2).Dispose();
				}
			}
		}

		/// <summary>
		/// Logs in on its own, queries CB_RECEIPTMATERIALBILL for the FID of every bill whose
		/// FBOMNO equals audit_num, then submits and audits each one by Id. Always returns true,
		/// including when the login fails or no rows match; the submit and audit responses are not
		/// inspected.
		/// </summary>
		private static bool AuditReceiptBills(string audit_num)
		{
			K3CloudApiClient K3CloudApiClient_client = new K3CloudApiClient(SessionState.ServerAddress);
			string text = ((ApiClient)K3CloudApiClient_client).ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			int num = Extensions.Value<int>((IEnumerable<JToken>)JObject.Parse(text)["LoginResultType"]);

			if (num == 1)
			{
				string FormId = "CB_RECEIPTMATERIALBILL";
				string FieldKeys = "FID";
				// audit_num is quote-escaped because it is placed inside a quoted filter literal.
				string FilterString = "FBOMNO = '" + EscapeSqlValue(audit_num) + "'";
				string Order = "";
				int TopRowCount = 0;
				int StartRow = 0;
				int Limit = 0;

				JObject JObject1 = new JObject();
				JObject1.Add("FormId", FormId);
				JObject1.Add("FieldKeys", FieldKeys);
				JObject1.Add("FilterString", FilterString);
				JObject1.Add("OrderString", Order);
				JObject1.Add("TopRowCount", TopRowCount);
				JObject1.Add("StartRow", StartRow);
				JObject1.Add("Limit", Limit);
				string Datas = JObject1.ToString(Formatting.None);
				List<List<object>> exeBillQueryData = K3CloudApiClient_client.ExecuteBillQuery(Datas);

				for (int i = 0; i < exeBillQueryData.Count; i++)
				{
					List<object> list = exeBillQueryData[i];
					// The cast requires the first value to arrive as a string; any other type
					// throws InvalidCastException.
					string Save = K3CloudApiClient_client.Submit("CB_RECEIPTMATERIALBILL", "{\"Ids\": \"" + (string)list[0] + "\"}");
					string Audit = K3CloudApiClient_client.Audit("CB_RECEIPTMATERIALBILL", "{\"Ids\": \"" + (string)list[0] + "\"}");
				}
			}
			return true;
		}

		/// <summary>
		/// Logs in, queries STK_InStock with a filter that ends in rb_id, and saves one STK_InStock
		/// request. That request's model carries rb_id, plus one entry per returned row holding the
		/// row's first value as a long and rb_no. Nothing is returned, and a failed login or save
		/// is not reported.
		/// </summary>
		private static void CreateInStock(int rb_id, string rb_no)
		{
			K3CloudApiClient K3CloudApiClient_client = new K3CloudApiClient(SessionState.ServerAddress);
			string text = ((ApiClient)K3CloudApiClient_client).ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			int num = Extensions.Value<int>((IEnumerable<JToken>)JObject.Parse(text)["LoginResultType"]);

			if (num == 1)
			{
				string InStoreFormId = "STK_InStock";
				JArray NeedReturnFields = new JArray();
				JArray fieldKeys = new JArray();
				string option1 = StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144080603);
				string option2 = "";
				string option3 = StringDecoder.urBtFrITOD(760075001 >> 2 ^ 190019280);
				string option4 = StringDecoder.urBtFrITOD(-936252426 ^ -936253032);
				string option5 = StringDecoder.urBtFrITOD(672908641 ^ 672909059);
				string option6 = StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19681174);
				string option7 = StringDecoder.urBtFrITOD(1557292096 ^ 1557292578);
				string option8 = "";
				string option9 = "";
				JObject saveData = new JObject();
				saveData.Add(StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259705866), NeedReturnFields);
				saveData.Add(StringDecoder.urBtFrITOD(1321775076 ^ 1321774404), fieldKeys);
				saveData.Add(StringDecoder.urBtFrITOD(1035356050 ^ 1035355478), option1);
				saveData.Add(StringDecoder.urBtFrITOD(-549623992 << 4 ^ -204048798), option2);
				saveData.Add(StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454468476), option3);
				saveData.Add(StringDecoder.urBtFrITOD(-1375058067 ^ -1375058873), option4);
				saveData.Add(StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262130494), option5);
				saveData.Add(StringDecoder.urBtFrITOD(1889502137 ^ 1889501395), option6);
				saveData.Add(StringDecoder.urBtFrITOD(1314915865 ^ 1314915743), option7);
				saveData.Add(StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952929961), option8);
				saveData.Add(StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19680826), option9);
				JObject model = new JObject();
				model.Add(StringDecoder.urBtFrITOD(149741408 ^ 149738612), rb_id);
				JArray entries = new JArray();
				string FieldKeys = StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100280433);
				// rb_id is an int, so appending it to the filter cannot introduce quotes.
				string FilterString = StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 728101193) + rb_id;
				string Order = "";
				int TopRowCount = 0;
				int StartRow = 0;
				int Limit = 0;
				JObject JObject2 = new JObject();
				JObject2.Add("FormId", InStoreFormId);
				JObject2.Add("FieldKeys", FieldKeys);
				JObject2.Add("FilterString", FilterString);
				JObject2.Add("OrderString", Order);
				JObject2.Add("TopRowCount", TopRowCount);
				JObject2.Add("StartRow", StartRow);
				JObject2.Add("Limit", Limit);
				string Data = JObject2.ToString(Formatting.None);
				List<List<object>> exeBillQueryData = K3CloudApiClient_client.ExecuteBillQuery(Data);

				// When the query returns no rows, the save is still sent with an empty entry
				// array.
				for (int i = 0; i < exeBillQueryData.Count; i++)
				{
					List<object> list = exeBillQueryData[i];
					JObject entry = new JObject();
					entry.Add(StringDecoder.urBtFrITOD(1050486580 ^ 1050235964), Convert.ToInt64(list[0]));
					entry.Add(StringDecoder.urBtFrITOD(1560397665 ^ 1560654973), rb_no);
					entries.Add(entry);
				}
				model.Add(StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65406730), entries);
				saveData.Add("Model", model);
				string reqBillJson = saveData.ToString(Formatting.None);
				string Save = K3CloudApiClient_client.Save(InStoreFormId, reqBillJson);
			}
		}

		/// <summary>
		/// Doubles each single quote so the value fits inside a quoted SQL literal; for example,
		/// a'b becomes a''b. A null input returns null, which string concatenation treats as empty.
		/// </summary>
		private static string EscapeSqlValue(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}
	}
}
