/*
 * Checks staged bill data in a local OLE DB source and then posts each bill to the ERP web API,
 * reporting progress and errors on the owning form. RunBillImport works in three stages. First it
 * checks that the staged header result carries the expected columns. Then, when
 * SessionState.IsApproved is set, it runs a series of lookup checks, and any failure stops the
 * run. Finally it calls SaveBill once per header row. SaveBill reads that bill's rows, builds one
 * save request and chains save, submit and audit, calling LoadTaxRate per row when
 * SessionState.StartTicks is non-zero.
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
using ApiModel;
using App.IntSettings;
using App.Records;
using K3Cloud.Integration;
using Resources;

using K3Cloud数据接口;

namespace BillImport
{
	/// <summary>
	/// Holds no state of its own apart from the MainForm reference. Connection strings, query
	/// fragments and login details are all read from SessionState on every call.
	/// </summary>
	internal sealed class BillImporter
	{
		/// <summary>
		/// Must be assigned before RunBillImport is called, because every step writes to this
		/// form's label, text boxes, progress bar and tab control.
		/// </summary>
		public MainForm MainForm;

		/// <summary>
		/// Runs the whole import on the UI thread and returns early at the first stage that fails.
		/// The form stays responsive only through the Application.DoEvents and Refresh calls placed
		/// inside the loops.
		/// </summary>
		public void RunBillImport()
		{
			// Elapsed time for the status bar, filled only after the final save loop completes.
			double metricDimension = 0.0;
			// Start time of the run. It is reassigned below, after the guard, so the time spent in
			// the guard's message box is not counted.
			DateTime datxxx2 = new DateTime();
			
			// 进度条计数
			long jindu = 0;

			// Guard on the session state: when more than ten rows are recorded and flag 88 is not
			// set, the run is refused before any UI is cleared.
			if (SessionState.RowCount > 10 && !SessionState.ValidFlags[88])
			{
				MessageBox.Show("自建云服务连接异常，初期验证未通过，请检查自定义【API调用接口】【云服务器名称】是否正确！", "提示（蓝桥工作室出品）", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			datxxx2 = DateTime.Now;

			// The error box and log box are cleared here, so each run shows only its own messages.
			MainForm.Lb.Visible = true;
			MainForm.Txterr.Text = "";
			MainForm.txtlog.Text = "";
			MainForm.Lb.Text = "单据非重复性验证中，请稍后...";
			MainForm.Txterr.Text = MainForm.Txterr.Text + " 单据非重复性验证中，请稍后" + "\r\n";
			MainForm.Txterr.Refresh();
			MainForm.txtlog.Text = MainForm.txtlog.Text + "  单据非重复性验证中，请稍后" + "\r\n";
			MainForm.txtlog.Refresh();
			// Overall pass flag. Any failed check clears it, and each stage tests it after the
			// stage's loop so that all problems are listed before the stop.
			bool flag = true;
			MainForm.Lb.Refresh();
			MainForm.Refresh();

			// 字段必填性检查
			OleDbConnection oleDbConnection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
			try
			{
				oleDbConnection.Open();
				// Query text is assembled from three pieces around SessionState.ClientVersion.
				// Only the column names of its result are used below, not its rows.
				string cmdTextExec = StringDecoder.Decode(-1401177042 ^ -1401179582);
				cmdTextExec = cmdTextExec + StringDecoder.Decode(-1482642865 ^ -1482644277) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36372862);
				OleDbCommand oleDbCommand = new OleDbCommand(Convert.ToString(cmdTextExec), oleDbConnection);
				OleDbDataReader dataReader = oleDbCommand.ExecuteReader();
				DataTable dataTable = new DataTable();
				short num = 0;
				// Loading into a DataTable exposes the result's schema through Columns, even when
				// no rows come back.
				dataTable.Load(dataReader);
				num = 0;

				// One slot per expected column. Slots are set only by the switch below, and slots
				// 22 and 28 to 35 have no case there, so they stay false but raise no message.
				bool[] fieldZero = new bool[36];

				int i = 0;

				// Matching is exact and case-sensitive. A column whose name is not listed is
				// ignored without any message.
				for (; num <= dataTable.Columns.Count - 1; num++)
				{
					string columnName = dataTable.Columns[num].ColumnName;
					switch (columnName)
					{
						case "QHAuditDate":
							fieldZero[0] = true;
							break;
						case "QHAuditor":
							fieldZero[1] = true;
							break;
						case "QHBillHead":
							fieldZero[2] = true;
							break;
						case "QHBillNo":
							fieldZero[3] = true;
							break;
						case "QHDate":
							fieldZero[4] = true;
							break;
						case "QHDocumentStatus":
							fieldZero[5] = true;
							break;
						case "QHPolicyCode":
							fieldZero[6] = true;
							break;
						case "QHQueryCondition":
							fieldZero[7] = true;
							break;
						case "QHSaler1Id":
							fieldZero[8] = true;
							break;
						case "QHSaler2Id":
							fieldZero[9] = true;
							break;
						case "QHSaler3Id":
							fieldZero[10] = true;
							break;
						case "QHSaleStyleId":
							fieldZero[11] = true;
							break;
						case "QHServicePack":
							fieldZero[12] = true;
							break;
						case "QHSubSystemId":
							fieldZero[13] = true;
							break;
						case "QHTId":
							fieldZero[14] = true;
							break;
						case "QHWeChatSendData":
							fieldZero[15] = true;
							break;
						case "QHWeChatTopColor":
							fieldZero[16] = true;
							break;
						case "QHWeChatUrl":
							fieldZero[17] = true;
							break;
						case "QHXXXXXQT":
							fieldZero[18] = true;
							break;
						case "QHZYFPId":
							fieldZero[19] = true;
							break;
						case "ExtendField1":
							fieldZero[20] = true;
							break;
						case "ExtendField2":
							fieldZero[21] = true;
							break;
						case "ExtendField5":
							fieldZero[23] = true;
							break;
						case "ExtendField6":
							fieldZero[24] = true;
							break;
						case "ExtendField7":
							fieldZero[25] = true;
							break;
						case "ExtendField8":
							fieldZero[26] = true;
							break;
						case "MultilineF0B":
							fieldZero[27] = true;
							break;
					}
				}

				// Slot 3 is forced true after the scan, so the bill-number message in case 3 below
				// cannot appear even when that column is missing.
				fieldZero[3] = true;
				i = 0;

				// 遍历数组找出必填字段
				do
				{
					// A false slot means that column was not found. The message for it is appended
					// to the error box, and the run stops after the whole array has been checked.
					if (!fieldZero[i])
					{
						// Indexes with no case here (22 and 28 to 35) fall through without a
						// message, yet they still do not clear flag.
						switch (i)
						{
							case 0:
								MainForm.Txterr.Text = MainForm.Txterr.Text + "\r\n" + "单据【审核日期】不属于必填字段，请作检查。";
								flag = false;
								break;
							case 1:
								MainForm.Txterr.Text = MainForm.Txterr.Text + "\r\n" + "单据【审核人】不属于必填字段，请作检查。";
								flag = false;
								break;
							case 2:
								MainForm.Txterr.Text = MainForm.Txterr.Text + "\r\n" + "单据【单据头】不属于必填字段，请作检查。";
								flag = false;
								break;
							case 3:
								MainForm.Txterr.Text = MainForm.Txterr.Text + "\r\n" + "单据【单据编号】不属于必填字段，请作检查。";
								flag = false;
								break;
							case 4:
								MainForm.Txterr.Text = MainForm.Txterr.Text + "\r\n" + "单据【日期】不属于必填字段，请作检查。";
								flag = false;
								break;
							case 5:
								MainForm.Txterr.Text = MainForm.Txterr.Text + "\r\n" + "单据【单据状态】不属于必填字段，请作检查。";
								flag = false;
								break;
							case 6:
								MainForm.Txterr.Text = MainForm.Txterr.Text + "\r\n" + "单据【政策编码】不属于必填字段，请作检查。";
								flag = false;
								break;
							case 7:
								MainForm.Txterr.Text = MainForm.Txterr.Text + "\r\n" + "单据【查询条件】不属于必填字段，请作检查。";
								flag = false;
								break;
							case 8:
								MainForm.Txterr.Text = MainForm.Txterr.Text + "\r\n" + "单据【业务员】不属于必填字段，请作检查。";
								flag = false;
								break;
							case 9:
								MainForm.Txterr.Text = MainForm.Txterr.Text + "\r\n" + "单据【业务员_明细】不属于必填字段，请作检查。";
								flag = false;
								break;
							case 10:
								MainForm.Txterr.Text = MainForm.Txterr.Text + "\r\n" + "单据【业务员_明细2】不属于必填字段，请作检查。";
								flag = false;
								break;
							case 11:
								MainForm.Txterr.Text = MainForm.Txterr.Text + "\r\n" + "单据【销售方式】不属于必填字段，请作检查。";
								flag = false;
								break;
							case 12:
								MainForm.Txterr.Text = MainForm.Txterr.Text + "\r\n" + "单据【会员服务包】不属于必填字段，请作检查。";
								flag = false;
								break;
							case 13:
								MainForm.Txterr.Text = MainForm.Txterr.Text + "\r\n" + "单据【学院大类】不属于必填字段，请作检查。";
								flag = false;
								break;
							case 14:
								MainForm.Txterr.Text = MainForm.Txterr.Text + "\r\n" + "单据【部门】不属于必填字段，请作检查。";
								flag = false;
								break;
							case 15:
								MainForm.Txterr.Text = MainForm.Txterr.Text + "\r\n" + "单据【微信触发参数】不属于必填字段，请作检查。";
								flag = false;
								break;
							case 16:
								MainForm.Txterr.Text = MainForm.Txterr.Text + "\r\n" + "单据【色彩_微信】不属于必填字段，请作检查。";
								flag = false;
								break;
							case 17:
								MainForm.Txterr.Text = MainForm.Txterr.Text + "\r\n" + "单据【网址在微信中应用】不属于必填字段，请作检查。";
								flag = false;
								break;
							case 18:
								MainForm.Txterr.Text = MainForm.Txterr.Text + "\r\n" + "单据【业绩分配】不属于必填字段，请作检查。";
								flag = false;
								break;
							case 19:
								MainForm.Txterr.Text = MainForm.Txterr.Text + "\r\n" + "单据【直营分配】不属于必填字段，请作检查。";
								flag = false;
								break;
							case 20:
								MainForm.Txterr.Text = MainForm.Txterr.Text + "\r\n" + "单据【会员省市区】不属于必填字段，请作检查。";
								flag = false;
								break;
							case 21:
								MainForm.Txterr.Text = MainForm.Txterr.Text + "\r\n" + "单据【负责人地址】不属于必填字段，请作检查。";
								flag = false;
								break;
							case 23:
								MainForm.Txterr.Text = MainForm.Txterr.Text + "\r\n" + "单据【会员收货地址】不属于必填字段，请作检查。";
								flag = false;
								break;
							case 24:
								MainForm.Txterr.Text = MainForm.Txterr.Text + "\r\n" + "单据【会员身份证地址】不属于必填字段，请作检查。";
								flag = false;
								break;
							case 25:
								MainForm.Txterr.Text = MainForm.Txterr.Text + "\r\n" + "单据【工作单位地址】不属于必填字段，请作检查。";
								flag = false;
								break;
							case 26:
								MainForm.Txterr.Text = MainForm.Txterr.Text + "\r\n" + "单据【发票地址】不属于必填字段，请作检查。";
								flag = false;
								break;
							case 27:
								MainForm.Txterr.Text = MainForm.Txterr.Text + "\r\n" + "单据【表MultilineF0F没有相应的字段】不属于必填字段，请作检查。";
								flag = false;
								break;
						}
					}
					i++;
				} while (i <= fieldZero.Length - 1);

				// 释放内存
				dataTable.Dispose();
				// The reader is closed here. The finally below only disposes the connection.
				dataReader.Close();
			}
			finally
			{
				// Disposing the connection also releases it when Open or the query throws. The
				// exception still propagates out of RunBillImport.
				if (oleDbConnection != null)
				{
					((IDisposable)oleDbConnection).Dispose();
				}
			}
			// The field check failed. The user is told, the error tab (index 2) is shown, and
			// nothing is imported.
			if (!flag)
			{
				MainForm.Lb.Text = "";
				MessageBox.Show("表头及表体更新值字段必填项不符合企业蓝图要求，请联系蓝桥工作室或程序内置Q群（100000000）\r\n\r\n注释1 : 判断依据是：变更字段计数器，将计数器对应24项字段，为空说明：变更字段/或业务类型错误，然后将变更对象明细表Id标记清"
					+ "\r\n\r\n注释2: 变更记录的明细表Id，如果找不到对应的单据类型，则不标记清除",
				"提示（蓝桥工作室出品）");
				MainForm.Lb.Text = "";
				MainForm.Lb.Refresh();
				MainForm.MainTabControl.SelectedIndex = 2;
				MainForm.Refresh();
				return;
			}
			// Reset, so that the lookup stage below starts from a clean pass state.
			flag = true;
			// The lookup checks run only when IsApproved is set. Otherwise control goes straight
			// to the save stage.
			if (SessionState.IsApproved)
			{
				oleDbConnection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
				try
				{
					oleDbConnection.Open();
					// Each check below follows the same pattern: a query built around
					// SessionState.ClientVersion, then one ErpGateway call per row. A false result
					// reports the row and clears flag, but the loop carries on.
					string cmdTextExec = StringDecoder.Decode(~-2086189176 ^ 2086221501);
					cmdTextExec = cmdTextExec + StringDecoder.Decode(539804118 ^ 539807370) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845487240);
					OleDbCommand oleDbCommand = new OleDbCommand(Convert.ToString(cmdTextExec), oleDbConnection);
					OleDbDataReader dataReader = oleDbCommand.ExecuteReader();
					DataTable dataTable = new DataTable();
					dataTable.Load(dataReader);
					// The row count is taken only to size the progress bar. The same command is
					// then executed a second time for the actual pass, so the query runs twice.
					int count = dataTable.Rows.Count;
					dataTable.Dispose();
					// A fresh reader from the second execution. The earlier reader was consumed by
					// DataTable.Load.
					dataReader = oleDbCommand.ExecuteReader();
					if (count > 0)
					{
						// Maximum is set only when rows exist. With zero rows the bar stays hidden
						// and the loop body never runs.
						MainForm.ProgressIndicator.Maximum = count;
						MainForm.ProgressIndicator.Visible = true;
						MainForm.Lb.Visible = true;
					}
					// Progress counter restarted for this check. It is raised before Value is set,
					// so the first row shows 1 and the last row shows count.
					jindu = 0;
					MainForm.Lb.Text = StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632114553);
					MainForm.Lb.Refresh();
					while (dataReader.Read())
					{
						jindu += 1L;
						MainForm.ProgressIndicator.Value = (int)jindu;
						MainForm.ProgressIndicator.Refresh();
						// Lets the label and bar repaint and keeps the window responsive while
						// each remote lookup blocks.
						Application.DoEvents();
						// The fourth argument differs between checks: here IntSettings2.BatchSize,
						// and later 1, PollIntervalMs, TimeoutSeconds and RetryCount.
						if (!ErpGateway.TryLoadBill2(StringDecoder.Decode(-122797193 ^ -122794783), Convert.ToString(dataReader[StringDecoder.Decode(300211582 >> 5 ^ 9381961)]), Convert.ToString(dataReader[StringDecoder.Decode(1787225619 ^ 1787259009)]), IntSettings2.BatchSize))
						{
							// ShowImportError also switches to the error tab and scrolls to the
							// end, so each failing row is visible as soon as it is found.
							ShowImportError(StringDecoder.Decode(149741408 ^ 149738112) + Convert.ToString(dataReader[StringDecoder.Decode(-891464673 ^ -891462979)]) + StringDecoder.Decode(1557292096 ^ 1557272102));
							flag = false;
						}
					}
					dataReader.Close();
					MainForm.ProgressIndicator.Visible = false;

					// This check reuses the same command object with new CommandText. It has no
					// counting pass and no progress bar, only the label text.
					cmdTextExec = StringDecoder.Decode(-599119846 ^ -148132951 ^ 727714995);
					cmdTextExec = cmdTextExec + StringDecoder.Decode(-1223389719 ^ -1223392587) + SessionState.ClientVersion + StringDecoder.Decode(1740485071 ^ 1740469553);
					oleDbCommand.CommandText = Convert.ToString(cmdTextExec);
					dataReader = oleDbCommand.ExecuteReader();
					MainForm.Lb.Text = StringDecoder.Decode(1513663460 ^ 1513647816);
					MainForm.Lb.Refresh();
					while (dataReader.Read())
					{
						Application.DoEvents();
						// The same lookup call with a fixed final argument of 1, in place of a
						// setting.
						if (!ErpGateway.TryLoadBill2(StringDecoder.Decode(-516919413 ^ -516891439), Convert.ToString(dataReader[StringDecoder.Decode(-853083340 ^ -853132952)]), Convert.ToString(dataReader[StringDecoder.Decode(unchecked(-(-788213537)) ^ 788177331)]), 1))
						{
							ShowImportError(StringDecoder.Decode(-1644715538 ^ -1644712946) + Convert.ToString(dataReader[StringDecoder.Decode(unchecked(-(-222785620)) ^ 222802440)]) + StringDecoder.Decode(1411227564 ^ 1411209964));
							flag = false;
						}
					}
					dataReader.Close();

					// A counted check again: count first, then execute a second time for the pass,
					// as in the first check.
					cmdTextExec = StringDecoder.Decode(990159936 >> 6 ^ 15572397);
					cmdTextExec = cmdTextExec + StringDecoder.Decode(-1967494588 ^ -1967495912) + SessionState.ClientVersion + StringDecoder.Decode(760075001 >> 2 ^ 189989060);
					oleDbCommand.CommandText = Convert.ToString(cmdTextExec);
					dataReader = oleDbCommand.ExecuteReader();
					dataTable = new DataTable();
					dataTable.Load(dataReader);
					count = dataTable.Rows.Count;
					dataTable.Dispose();
					dataReader = oleDbCommand.ExecuteReader();
					if (count > 0)
					{
						MainForm.ProgressIndicator.Maximum = count;
						MainForm.ProgressIndicator.Visible = true;
						MainForm.Lb.Visible = true;
					}
					jindu = 0;
					MainForm.Lb.Text = StringDecoder.Decode(-553220053 ^ -553190259);
					MainForm.Lb.Refresh();
					while (dataReader.Read())
					{
						Application.DoEvents();
						jindu += 1L;
						MainForm.ProgressIndicator.Value = (int)jindu;
						MainForm.ProgressIndicator.Refresh();
						// In this pass Application.DoEvents runs before the counter is raised,
						// unlike the first counted pass. The visible result is the same.
						if (!ErpGateway.TryLoadBill2(StringDecoder.Decode(~971459849 ^ -971463466), Convert.ToString(dataReader[StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474747921)]), Convert.ToString(dataReader[StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218797784)]), IntSettings2.PollIntervalMs))
						{
							ShowImportError(StringDecoder.Decode(300211582 >> 5 ^ 9382667) + Convert.ToString(dataReader[StringDecoder.Decode(-845747266 ^ -845757770)]) + StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138890304));
							flag = false;
						}
					}
					dataReader.Close();
					MainForm.ProgressIndicator.Visible = false;

					cmdTextExec = StringDecoder.Decode(1164412270 ^ 1164315160);
					cmdTextExec = cmdTextExec + StringDecoder.Decode(unchecked(-(-222785620)) ^ 222789384) + SessionState.ClientVersion + StringDecoder.Decode(-1833269755 ^ -1833300697);
					oleDbCommand.CommandText = Convert.ToString(cmdTextExec);
					dataReader = oleDbCommand.ExecuteReader();
					MainForm.Lb.Text = StringDecoder.Decode(1604961519 ^ 1604965273);
					MainForm.Lb.Refresh();
					while (dataReader.Read())
					{
						Application.DoEvents();
						// The failure text here starts with a column value, with no leading fixed
						// text as in the other checks.
						if (!ErpGateway.TryLoadBill2(StringDecoder.Decode(-9192908 >> 6 ^ -140946), Convert.ToString(dataReader[StringDecoder.Decode(629784192 >> 5 ^ 19669770)]), Convert.ToString(dataReader[StringDecoder.Decode(446273902 ^ 446175228)]), 1))
						{
							ShowImportError(Convert.ToString(dataReader[StringDecoder.Decode(unchecked(-(-222785620)) ^ 222764714)]) + StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591896221));
							flag = false;
						}
					}
					dataReader.Close();

					cmdTextExec = StringDecoder.Decode(-1770644296 ^ -1770548458);
					cmdTextExec = cmdTextExec + StringDecoder.Decode(-570659787 ^ -570662039) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005697342);
					oleDbCommand.CommandText = Convert.ToString(cmdTextExec);
					dataReader = oleDbCommand.ExecuteReader();
					MainForm.Lb.Text = StringDecoder.Decode(420268606 << 5 ^ 563616844);
					MainForm.Lb.Refresh();
					while (dataReader.Read())
					{
						Application.DoEvents();
						// Passes IntSettings2.TimeoutSeconds as the final argument.
						if (!ErpGateway.TryLoadBill2(StringDecoder.Decode(751647727 ^ 751677479), Convert.ToString(dataReader[StringDecoder.Decode(1557292096 ^ 1557347708)]), Convert.ToString(dataReader[StringDecoder.Decode(1456900792 ^ 1456931882)]), IntSettings2.TimeoutSeconds))
						{
							ShowImportError(StringDecoder.Decode(-1223389719 ^ -1223393271) + Convert.ToString(dataReader[StringDecoder.Decode(-936252426 ^ -936332598)]) + StringDecoder.Decode(-1967494588 ^ -1967443484));
							flag = false;
						}
					}
					dataReader.Close();

					// This check does not use TryLoadBill2. It asks QueryFirstValue for a value,
					// and an empty string counts as "not found".
					cmdTextExec = StringDecoder.Decode(-1944616155 ^ -1944711987);
					cmdTextExec = cmdTextExec + StringDecoder.Decode(-1014904730 ^ -1014905030) + SessionState.ClientVersion + StringDecoder.Decode(-1482642865 ^ -1482630867);
					oleDbCommand.CommandText = Convert.ToString(cmdTextExec);
					dataReader = oleDbCommand.ExecuteReader();
					MainForm.Lb.Text = StringDecoder.Decode(751647727 ^ 751650917);
					MainForm.Lb.Refresh();
					while (dataReader.Read())
					{
						Application.DoEvents();
						string text2 = ErpGateway.QueryFirstValue(Convert.ToString(dataReader[StringDecoder.Decode(1264330365 ^ 1264339149)]), StringDecoder.Decode(~-1508531829 ^ 1508519400), Convert.ToString(dataReader[StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895177292)]));
						// Only an exact empty string fails. Whatever QueryFirstValue returns in
						// other cases is accepted.
						if (text2 == "")
						{
							ShowImportError(StringDecoder.Decode(~-2086189176 ^ 2086188439) + Convert.ToString(dataReader[StringDecoder.Decode(unchecked(-(224897777)) ^ -224904257)]) + StringDecoder.Decode(-1770644296 ^ -1770623202));
							flag = false;
						}
					}
					dataReader.Close();

					// Another uncounted TryLoadBill2 check, this one passing
					// IntSettings2.RetryCount.
					cmdTextExec = StringDecoder.Decode(unchecked(-(-788213537)) ^ 788184833);
					cmdTextExec = cmdTextExec + StringDecoder.Decode(-570659787 ^ -570662039) + SessionState.ClientVersion + StringDecoder.Decode(446273902 ^ 446295420);
					oleDbCommand.CommandText = Convert.ToString(cmdTextExec);
					dataReader = oleDbCommand.ExecuteReader();
					MainForm.Lb.Text = StringDecoder.Decode(1241922757 ^ 1241916653);
					MainForm.Lb.Refresh();
					while (dataReader.Read())
					{
						Application.DoEvents();
						if (!ErpGateway.TryLoadBill2(StringDecoder.Decode(1560397665 ^ 1560403801), Convert.ToString(dataReader[StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218761500)]), Convert.ToString(dataReader[StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883860625)]), IntSettings2.RetryCount))
						{
							ShowImportError(StringDecoder.Decode(unchecked(-(-222785620)) ^ 222789044) + Convert.ToString(dataReader[StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548839891)]) + StringDecoder.Decode(-459297281 ^ -459295309));
							flag = false;
						}
					}
					dataReader.Close();
					MainForm.Refresh();

					// Last check, counted. Each row passes a string, an Int64 converted from a
					// column, and another string to ErpGateway.TryLoadQuantities.
					cmdTextExec = StringDecoder.Decode(1612404971 ^ 1612368049);
					cmdTextExec = cmdTextExec + StringDecoder.Decode(1604961519 ^ 1604963251) + SessionState.ClientVersion + StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626343357);
					oleDbCommand.CommandText = Convert.ToString(cmdTextExec);
					dataReader = oleDbCommand.ExecuteReader();
					dataTable = new DataTable();
					dataTable.Load(dataReader);
					count = dataTable.Rows.Count;
					dataTable.Dispose();
					dataReader = oleDbCommand.ExecuteReader();
					if (count > 0)
					{
						MainForm.ProgressIndicator.Maximum = count;
						MainForm.ProgressIndicator.Visible = true;
						MainForm.Lb.Visible = true;
					}
					jindu = 0;
					MainForm.Lb.Text = StringDecoder.Decode(1560397665 ^ 1560364665);
					MainForm.Lb.Refresh();
					while (dataReader.Read())
					{
						jindu += 1L;
						MainForm.ProgressIndicator.Value = (int)jindu;
						MainForm.ProgressIndicator.Refresh();
						// Convert.ToInt64 throws on a value it cannot convert, which ends the
						// whole run through the finally block.
						if (!ErpGateway.TryLoadQuantities(dataReader[StringDecoder.Decode(1513663460 ^ 1513646486)].ToString(), Convert.ToInt64(dataReader[StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474808167)]), dataReader[StringDecoder.Decode(300211582 >> 5 ^ 9375715)].ToString()))
						{
							// The message joins two column values of the failing row between three
							// fixed pieces.
							ShowImportError(StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511206540)
								+ Convert.ToString(dataReader[StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149383893)])
								+ StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136589233)
								+ Convert.ToString(dataReader[StringDecoder.Decode(300211582 >> 5 ^ 9430165)])
								+ StringDecoder.Decode(1164646136 << 4 ^ 1454501558));
							flag = false;
						}
					}
					dataReader.Close();
					MainForm.ProgressIndicator.Visible = false;
					// Any failed lookup in this stage stops the run here, after every check has
					// listed its failures.
					if (!flag)
					{
						MainForm.Lb.Text = "";
						MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591027384);
						MainForm.Txterr.Refresh();
						// The command is disposed only on the success path. The connection is
						// disposed by the finally in both cases.
						MessageBox.Show(StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474755815), StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120607035));
						MainForm.MainTabControl.SelectedIndex = 2;
						return;
					}
					oleDbCommand.Dispose();
				}
				finally
				{
					if (oleDbConnection != null)
					{
						((IDisposable)oleDbConnection).Dispose();
					}
				}
			}

			// Save stage. It runs whether or not the lookup stage was executed.
			oleDbConnection = new OleDbConnection(SessionState.ServerVersion);
			try
			{
				oleDbConnection.Open();
				// This query lists one row per bill. The five columns read below are passed to
				// SaveBill.
				string cmdTextExec = StringDecoder.Decode(271989741 << 2 ^ 1087995658) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535327022);
				cmdTextExec += StringDecoder.Decode(unchecked(-(718374578)) ^ -718402532);
				cmdTextExec += StringDecoder.Decode(2131130859 << 2 ^ -65432874);
				cmdTextExec += StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845439962);
				OleDbCommand oleDbCommand = new OleDbCommand(cmdTextExec, oleDbConnection);
				OleDbDataReader dataReader = oleDbCommand.ExecuteReader();
				DataTable dataTable = new DataTable();
				dataTable.Load(dataReader);
				int count = dataTable.Rows.Count;
				dataTable.Dispose();
				// Count-then-requery again, so that the label can show "current/total".
				dataReader = oleDbCommand.ExecuteReader();
				if (count > 0)
				{
					MainForm.ProgressIndicator.Maximum = count;
					MainForm.ProgressIndicator.Visible = true;
					MainForm.Lb.Visible = true;
				}
				// Cleared before any bill is saved. It is not read in this class.
				SessionState.IsDirty = false;
				// Starts at 1 because the label and progress value are set before the increment at
				// the end of the loop body. For example, with 3 bills the label shows 1/3, 2/3 and
				// 3/3.
				jindu = 1;
				while (dataReader.Read())
				{
					// Uses the count from the first execution as the total.
					MainForm.Lb.Text = "项目政策对数匹配性验证中，请稍后..." + Convert.ToString(jindu) + "/" + Convert.ToString(count) + "...";
					MainForm.Lb.Refresh();
					MainForm.ProgressIndicator.Value = (int)jindu;
					MainForm.ProgressIndicator.Refresh();
					// Each SaveBill opens its own OLE DB connection and API session while this
					// reader stays open on the outer connection.
					if (!SaveBill(Convert.ToString(dataReader[StringDecoder.Decode(1897733698 << 4 ^ 298871474)]), Convert.ToString(dataReader[StringDecoder.Decode(1651179206 ^ 1651150942)]), Convert.ToString(dataReader[StringDecoder.Decode(1740485071 ^ 1740496751)]), Convert.ToString(dataReader[StringDecoder.Decode(~-2086189176 ^ 2086188757)]), Convert.ToString(dataReader[StringDecoder.Decode(unchecked(-(643147530)) ^ -643156472)])))
					{
						Application.DoEvents();
						// SaveBill may already have appended the API error text. This line adds
						// the bill identifier from the outer row on a new line.
						MainForm.Txterr.Text = MainForm.Txterr.Text + "\r\n" + Convert.ToString(dataReader[StringDecoder.Decode(-1967494588 ^ -1967520540)]) + "，该单据不符合企业蓝图要求，请作检查。";
						MainForm.Txterr.Refresh();
					}
					MainForm.Refresh();
					jindu += 1L;
				}
				// The interval argument to DateDiff is a decoded string.
				metricDimension = DateAndTime.DateDiff(StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551364153), datxxx2, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
				// The DateDiff result is divided by 60 and formatted with two decimals. For
				// example, 150 becomes "2.50".
				MainForm.StatusLabel.Text = "用时：" + Strings.Format(metricDimension / 60.0, "##0.00") + "分钟";
				MainForm.ProgressIndicator.Visible = false;
				MainForm.Lb.Text = "";
				dataReader.Close();
			}
			finally
			{
				if (oleDbConnection != null)
				{
					((IDisposable)oleDbConnection).Dispose();
				}
			}
			MainForm.Lb.Refresh();
		}

		/// <summary>
		/// Appends text with no separator, so callers supply any line breaks. It then brings the
		/// error tab forward with the caret at the end, so the newest message is on screen.
		/// </summary>
		private void ShowImportError(string text)
		{
			MainForm.Txterr.Text = MainForm.Txterr.Text + text;
			MainForm.Txterr.Refresh();
			MainForm.MainTabControl.SelectedIndex = 2;
			MainForm.Txterr.Focus();
			// A zero-length selection at TextLength puts the caret after the last character, and
			// ScrollToCaret then scrolls that into view.
			MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
			MainForm.Txterr.ScrollToCaret();
			// Processes pending messages so the tab switch and scroll paint before the caller's
			// loop continues.
			Application.DoEvents();
		}

		/// <summary>
		/// Doubles each single quote so that a value can sit inside a quoted SQL literal. For
		/// example, O'Neil becomes O''Neil. Null is returned as null, and Replace is never called
		/// on it.
		/// </summary>
		private static string EscapeSql(string value)
		{
			// The null check comes first because calling Replace on null would throw.
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Builds one ERP save request from all staged rows of a single bill, then saves, submits
		/// and audits it. Returns true only when the save, submit and audit report success. A failed
		/// login returns false with nothing written to the error box.
		/// </summary>
		private bool SaveBill(string orgNumber, string billDate, string billNo, string partnerNumber, string lookupKey)
		{
			// The log line records the time and bill number before any database or API work, so it
			// appears even when the save later fails.
			TextBox logBox = MainForm.txtlog;
			logBox.Text = logBox.Text + Convert.ToString(DateTime.Now) + StringDecoder.Decode(378943817 ^ 378937593) + billNo + StringDecoder.Decode(437428798 ^ 437428272);
			OleDbConnection connection = new OleDbConnection(SessionState.ServerVersion);
			try
			{
				connection.Open();
				// The detail query filters on date, organisation, bill number and partner. All
				// four values pass through EscapeSql before being joined into the text.
				string sql = StringDecoder.Decode(-1066751833 ^ -1066749599);
				sql = sql + StringDecoder.Decode(751647727 ^ 751641137) + SessionState.ClientVersion + StringDecoder.Decode(1264330365 ^ 1264336781);
				sql = sql
					+ StringDecoder.Decode(unchecked(-(643147530)) ^ -643117696) + EscapeSql(billDate)
					+ StringDecoder.Decode(1879443545 ^ 1879546167) + EscapeSql(orgNumber)
					+ StringDecoder.Decode(-12474357 ^ -12460461) + EscapeSql(billNo)
					+ StringDecoder.Decode(unchecked(-(643147530)) ^ -643103264) + EscapeSql(partnerNumber)
					+ StringDecoder.Decode(-1529850518 >> 1 ^ -764911423);
				sql += StringDecoder.Decode(425400566 ^ 425430340);
				OleDbCommand command = new OleDbCommand(sql, connection);
				OleDbDataReader reader = command.ExecuteReader();
				// A new client and login for every bill, so login state is never carried over
				// between bills.
				K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
				string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
				// The login reply is parsed as JSON, and one field is read as an int. Only the
				// value 1 lets the save continue.
				int loginType = JObject.Parse(loginResult)[StringDecoder.Decode(unchecked(-(-551428635)) ^ 551428109)].Value<int>();
				// Returning here leaves the detail reader unread. The finally block still disposes
				// the connection.
				if (loginType != 1)
				{
					return false;
				}

				// Form id shared by the Save, Submit and Audit calls below.
				string formId = StringDecoder.Decode(300211582 >> 5 ^ 9417287);
				// Left empty here and added to the request as is.
				JArray updateFields = new JArray();
				JArray returnFields = new JArray();
				JObject returnField = new JObject();
				returnField.Add(StringDecoder.Decode(-217439239 ^ -217439831), StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487494640));
				returnFields.Add(returnField);

				// Top-level request options. The built model is attached last, under its own key.
				JObject saveRequest = new JObject();
				saveRequest.Add(StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883824767), updateFields);
				saveRequest.Add(StringDecoder.Decode(unchecked(-(718374578)) ^ -718373906), returnFields);
				saveRequest.Add(StringDecoder.Decode(936446317 << 2 ^ -549181584), StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591875591));
				saveRequest.Add(StringDecoder.Decode(463176879 ^ 463177293), "");
				saveRequest.Add(StringDecoder.Decode(-1833269755 ^ -1833270023), StringDecoder.Decode(-1375058067 ^ -1375058685));
				saveRequest.Add(StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952929839), StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007011156));
				saveRequest.Add(StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33194257), StringDecoder.Decode(-908130927 ^ -908130317));
				saveRequest.Add(StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275198989), StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623807646));
				saveRequest.Add(StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511309738), StringDecoder.Decode(unchecked(-(247494372)) ^ -247493762));
				saveRequest.Add(StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136618163), "");
				saveRequest.Add(StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035355228), "");

				JObject model = new JObject();
				model.Add(StringDecoder.Decode(1879443545 ^ 1879442253), 0);
				// The bill number is sent only when SessionState.Priority is 0. With any other
				// value the number is left out of the model.
				if (SessionState.Priority == 0)
				{
					model.Add(StringDecoder.Decode(unchecked(-(224897777)) ^ -224910813), billNo);
				}
				model.Add(StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136598529), billDate);
				// One organisation object, with the number as its only property, is placed under
				// two model keys and later under the finance object and each entry.
				JObject orgObject = new JObject();
				orgObject.Add(StringDecoder.Decode(1508635977 ^ 1508634949), orgNumber);
				model.Add(StringDecoder.Decode(-1375058067 ^ -1375004097), orgObject);
				model.Add(StringDecoder.Decode(2141654226 << 4 ^ -93234002), orgObject);
				JObject partnerObject = new JObject();
				partnerObject.Add(StringDecoder.Decode(-1578886959 ^ -1578885923), partnerNumber);
				model.Add(StringDecoder.Decode(-1833269755 ^ -1833182353), partnerObject);
				JObject typeObject = new JObject();
				// The type id comes from ErpGateway.QueryFirstInt using the fifth column of the
				// outer row.
				typeObject.Add(StringDecoder.Decode(1889502137 ^ 1889507677), ErpGateway.QueryFirstInt(lookupKey));
				model.Add(StringDecoder.Decode(951930285 ^ 951932763), typeObject);
				model.Add(StringDecoder.Decode(420268606 << 5 ^ 563698898), typeObject);
				model.Add(StringDecoder.Decode(-1944616155 ^ -1944658271), partnerObject);
				model.Add(StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735670916), partnerObject);
				model.Add(StringDecoder.Decode(-853083340 ^ -853111722), StringDecoder.Decode(1411227564 ^ 1411219590));

				// Filled only from the first detail row and attached to the model inside that
				// branch.
				JObject financeObject = new JObject();
				JArray entries = new JArray();
				short rowIndex = 0;
				// Each detail row becomes one entry. Header-level values are taken only from the
				// first row, on the assumption that they are the same on every row of the bill.
				while (reader.Read())
				{
					rowIndex++;
					JObject entry = new JObject();
					// rowIndex is a short counter, so only the value 1 selects this branch.
					if (rowIndex == 1)
					{
						JObject headObject1 = new JObject();
						headObject1.Add(StringDecoder.Decode(-516919413 ^ -516920441), Convert.ToString(reader[StringDecoder.Decode(1560397665 ^ 1560389747)]));
						model.Add(StringDecoder.Decode(990159936 >> 6 ^ 15492397), headObject1);
						JObject headObject2 = new JObject();
						headObject2.Add(StringDecoder.Decode(300211582 >> 5 ^ 9380583), Convert.ToString(reader[StringDecoder.Decode(-1644715538 ^ -1644758830)]));
						model.Add(StringDecoder.Decode(1604961519 ^ 1604884787), headObject2);
						JObject headObject3 = new JObject();
						headObject3.Add(StringDecoder.Decode(760075001 >> 2 ^ 190017714), ErpGateway.QueryFirstValue(Convert.ToString(reader[StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36397404)]), StringDecoder.Decode(-1066751833 ^ -1066738885), orgNumber));
						model.Add(StringDecoder.Decode(1612404971 ^ 1612394255), headObject3);
						JObject financeItem1 = new JObject();
						financeItem1.Add(StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138886278), Convert.ToString(reader[StringDecoder.Decode(-1461891257 ^ -1461875429)]));
						financeObject.Add(StringDecoder.Decode(-982309192 ^ -982273886), financeItem1);
						financeObject.Add(StringDecoder.Decode(~1518635174 ^ -1518617167), orgObject);
						financeObject.Add(StringDecoder.Decode(~-836359424 ^ 836321813), true);
						JObject financeItem2 = new JObject();
						financeItem2.Add(StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222172786), ErpGateway.FindBillNumber(orgNumber));
						financeObject.Add(StringDecoder.Decode(-1482642865 ^ -1482661659), financeItem2);
						JObject financeItem3 = new JObject();
						financeItem3.Add(StringDecoder.Decode(586015962 ^ 586014934), Convert.ToString(reader[StringDecoder.Decode(378943817 ^ 379019293)]));
						financeObject.Add(StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222252106), financeItem3);
						model.Add(StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149462281), Convert.ToString(reader[StringDecoder.Decode(-1529850518 >> 1 ^ -764918755)]));
						JObject financeItem4 = new JObject();
						financeItem4.Add(StringDecoder.Decode(1277692173 << 3 ^ 1631635172), StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734172594));
						financeObject.Add(StringDecoder.Decode(unchecked(-(-551428635)) ^ 551464087), financeItem4);
						financeObject.Add(StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734172634), Convert.ToDouble(reader[StringDecoder.Decode(1557292096 ^ 1557318514)]));
						financeObject.Add(StringDecoder.Decode(1164412270 ^ 1164382820), true);
						model.Add(StringDecoder.Decode(1340944928 ^ 1340939572), financeObject);
						// Columns whose names carry one of two prefixes are copied into the model
						// with the prefix removed. One prefix copies a plain string, the other
						// wraps the value in a single-key object. Every column name must have at
						// least two characters, because Substring(0, 2) throws otherwise.
						for (int column = 0; column < reader.FieldCount; column++)
						{
							string fieldName = reader.GetName(column);
							// A column matching a prefix but named the same as a key added above
							// would make JObject.Add throw for a duplicate property.
							if (fieldName.Substring(0, 2) == StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623834790))
							{
								model.Add(fieldName.Substring(2, fieldName.Length - 2), Convert.ToString(reader[fieldName]));
							}
							if (fieldName.Substring(0, 2) == StringDecoder.Decode(1824279551 ^ 1824273309))
							{
								JObject numberObject = new JObject();
								numberObject[StringDecoder.Decode(unchecked(-(-222785620)) ^ 222786648)] = Convert.ToString(reader[fieldName]);
								model.Add(fieldName.Substring(2, fieldName.Length - 2), numberObject);
							}
						}
					}

					// Per-entry fields start here, for every row including the first.
					entry.Add(StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232559050), StringDecoder.Decode(1557292096 ^ 1557311356));
					JObject materialObject = new JObject();
					materialObject.Add(StringDecoder.Decode(1513663460 ^ 1513664488), Convert.ToString(reader[StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626384101)]));
					entry.Add(StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845413040), materialObject);
					// The lookup result is ignored here. It is called for its effect and does not
					// decide whether this entry is built.
					ErpGateway.TryLoadBill2(StringDecoder.Decode(1604961519 ^ 1604965071), Convert.ToString(reader[StringDecoder.Decode(463176879 ^ 463187367)]), Convert.ToString(reader[StringDecoder.Decode(unchecked(-(-788213537)) ^ 788177331)]), IntSettings2.PollIntervalMs);
					JObject profileObject = new JObject();
					profileObject.Add(StringDecoder.Decode(-9192908 >> 6 ^ -144668), StringSettings.ProfileName);
					entry.Add(StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718713466), profileObject);
					entry.Add(StringDecoder.Decode(-1833269755 ^ -1833301651), profileObject);
					JObject endpointObject = new JObject();
					endpointObject.Add(StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632109859), StringSettings.EndpointUrl);
					entry.Add(StringDecoder.Decode(1050486580 ^ 1050442068), endpointObject);
					double quantity = Convert.ToDouble(reader[StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511285910)]);
					double price = Convert.ToDouble(reader[StringDecoder.Decode(951930285 ^ 951960805)]);
					entry.Add(StringDecoder.Decode(-1375058067 ^ -1375021203), quantity);
					entry.Add(StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218737844), price);
					// The gross value is divided by one plus the rate percentage. For example, 113
					// with a rate of 13 gives 113 / 1.13 = 100.
					double netPrice = Convert.ToDouble(reader[StringDecoder.Decode(unchecked(-(-551428635)) ^ 551456033)]) / (1d + Convert.ToDouble(reader[StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264236653)]) / 100d);
					entry.Add(StringDecoder.Decode(539804118 ^ 539801976), netPrice);
					entry.Add(StringDecoder.Decode(149741408 ^ 149688910), Convert.ToDouble(reader[StringDecoder.Decode(463176879 ^ 463154069)]));
					entry.Add(StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149478987), false);
					entry.Add(StringDecoder.Decode(1824279551 ^ 1824294751), StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487484024));
					entry.Add(StringDecoder.Decode(~971459849 ^ -971473010), orgObject);
					string fieldValue = Convert.ToString(reader[StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735725008)]);
					// The lot object is added only for a non-empty value. A missing value simply
					// leaves the key out of the entry.
					if (fieldValue != "")
					{
						JObject lotObject = new JObject();
						lotObject.Add(StringDecoder.Decode(~-2086189176 ^ 2086190203), fieldValue);
						entry.Add(StringDecoder.Decode(-9192908 >> 6 ^ -149620), lotObject);
					}
					// The two keys are added together, and only when the first column is
					// non-empty.
					fieldValue = Convert.ToString(reader[StringDecoder.Decode(-570659787 ^ -570686777)]);
					if (fieldValue != "")
					{
						entry.Add(StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218746008), fieldValue);
						entry.Add(StringDecoder.Decode(1897733698 << 4 ^ 298949838), Convert.ToString(reader[StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474748009)]));
					}
					// Convert.ToInt16 throws for values outside -32768 to 32767.
					short rowType = Convert.ToInt16(reader[StringDecoder.Decode(-1644715538 ^ -1644722006)]);
					entry.Add(StringDecoder.Decode(149741408 ^ 149688890), rowType);
					JObject stockObject = new JObject();
					stockObject.Add(StringDecoder.Decode(1506986634 ^ 1506987654), Convert.ToString(reader[StringDecoder.Decode(-12474357 ^ -12479139)]));
					entry.Add(StringDecoder.Decode(-976626665 ^ -976640737), stockObject);
					JObject statusObject = new JObject();
					statusObject.Add(StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668930126), StringDecoder.Decode(-1014904730 ^ -1014892712));
					entry.Add(StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735765402), statusObject);
					entry.Add(StringDecoder.Decode(unchecked(-(643147530)) ^ -643117300), Convert.ToString(reader[StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548835261)]));
					entry.Add(StringDecoder.Decode(~-1186437358 ^ 1186383839), false);
					entry.Add(StringDecoder.Decode(-1401177042 ^ -1401190750), false);
					// The result is ignored, as with TryLoadBill2 above.
					ErpGateway.TryLoadQuantities(reader[StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218718776)].ToString(), Convert.ToInt64(reader[StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735762792)]), reader[StringDecoder.Decode(1557292096 ^ 1557286216)].ToString());
					// Link fields are added only when StartTicks is non-zero. Otherwise the entry
					// carries no link rows.
					if (SessionState.StartTicks != 0L)
					{
						entry.Add(StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005679582), StringDecoder.Decode(-1944616155 ^ -1944643669));
						entry.Add(StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623834188), reader[StringDecoder.Decode(1277692173 << 3 ^ 1631619610)].ToString());
						entry.Add(StringDecoder.Decode(149741408 ^ 149702202), reader[StringDecoder.Decode(-1461891257 ^ -1461875403)].ToString());
						entry.Add(StringDecoder.Decode(1251109136 >> 6 ^ 19650678), reader[StringDecoder.Decode(unchecked(-(-551428635)) ^ 551477349)].ToString());
						entry.Add(StringDecoder.Decode(1513663460 ^ 1513632394), SessionState.EndTicks);
						JArray linkRows = new JArray();
						JObject link = new JObject();
						// Must run before the link is filled, because it sets
						// SessionState.TaxRate, which is read a few lines down. It logs in again
						// for each row that reaches here.
						LoadTaxRate(SessionState.StartTicks, SessionState.EndTicks);
						link.Add(StringDecoder.Decode(446273902 ^ 446292902), StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218805666));
						link.Add(StringDecoder.Decode(-12474357 ^ -12463307), StringDecoder.Decode(-549623992 << 4 ^ -204018110));
						link.Add(StringDecoder.Decode(unchecked(-(-222785620)) ^ 222759922), SessionState.StartTicks);
						link.Add(StringDecoder.Decode(1241922757 ^ 1241925393), SessionState.EndTicks);
						// When LoadTaxRate's login fails, TaxRate keeps its value from the
						// previous call.
						link.Add(StringDecoder.Decode(1277692173 << 3 ^ 1631597458), (double)SessionState.TaxRate);
						link.Add(StringDecoder.Decode(1050486580 ^ 1050499842), price);
						linkRows.Add(link);
						entry.Add(StringDecoder.Decode(629784192 >> 5 ^ 19673496), linkRows);
					}
					// Same prefix copy as for the header, applied to the entry. The same rule
					// holds: names need at least two characters, and a name clashing with an
					// existing key throws.
					for (int column = 0; column < reader.FieldCount; column++)
					{
						string fieldName = reader.GetName(column);
						if (fieldName.Substring(0, 2) == StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100542023))
						{
							entry.Add(fieldName.Substring(2, fieldName.Length - 2), Convert.ToString(reader[fieldName]));
						}
						if (fieldName.Substring(0, 2) == StringDecoder.Decode(271989741 << 2 ^ 1087935158))
						{
							JObject numberObject = new JObject();
							numberObject[StringDecoder.Decode(-12474357 ^ -12473337)] = Convert.ToString(reader[fieldName]);
							entry.Add(fieldName.Substring(2, fieldName.Length - 2), numberObject);
						}
					}
					entries.Add(entry);
				}
				// Entries are attached only after every row has been read. A bill with no detail
				// rows is sent with an empty array.
				model.Add(StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007009960), entries);
				saveRequest.Add(StringDecoder.Decode(539804118 ^ 539805310), model);

				// Serialised without indentation, because the next line does a plain text
				// replacement on the JSON string.
				string json = saveRequest.ToString(Formatting.None);
				// The replacement works on the raw text, so it also affects any matching text
				// inside values.
				json = json.Replace(StringDecoder.Decode(271989741 << 2 ^ 1087935166), StringDecoder.Decode(565976776 ^ 565994488));
				string saveResult = client.Save(formId, json);
				JObject result = JObject.Parse(saveResult);
				// The success flag is read from a nested path. If any level is missing, the
				// indexer returns null and the chained access throws.
				bool isSuccess = result[StringDecoder.Decode(149741408 ^ 149739662)][StringDecoder.Decode(1612404971 ^ 1612406549)][StringDecoder.Decode(539804118 ^ 539806152)].Value<bool>();
				if (isSuccess)
				{
					// The new bill id is written to the log. The number from the first success
					// entity is used for the submit and audit calls.
					int billId = result[StringDecoder.Decode(1164646136 << 4 ^ 1454467182)][StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718683316)].Value<int>();
					JArray successEntities = JArray.Parse(result[StringDecoder.Decode(1879443545 ^ 1879445431)][StringDecoder.Decode(unchecked(-(247494372)) ^ -247490912)].ToString());
					// Only the first success entity is used, since this request holds a single
					// bill.
					string number = successEntities[0][StringDecoder.Decode(539804118 ^ 539801338)].ToString();
					// Audit is sent only after an accepted submit. A rejected submit or audit takes the
					// failure path below with its own reply.
					result = JObject.Parse(client.Submit(formId, StringDecoder.Decode(951930285 ^ 951928297) + number + StringDecoder.Decode(425400566 ^ 425398388)));
					// Audit is sent only after an accepted submit.
					if (result[StringDecoder.Decode(149741408 ^ 149739662)][StringDecoder.Decode(1612404971 ^ 1612406549)][StringDecoder.Decode(539804118 ^ 539806152)].Value<bool>())
					{
						result = JObject.Parse(client.Audit(formId, StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275196707) + number + StringDecoder.Decode(1050486580 ^ 1050491112)));
					}
					// Reads whichever reply came last: the audit reply when submit succeeded, or
					// the submit reply when it did not.
					if (result[StringDecoder.Decode(149741408 ^ 149739662)][StringDecoder.Decode(1612404971 ^ 1612406549)][StringDecoder.Decode(539804118 ^ 539806152)].Value<bool>())
					{
						MainForm.txtlog.Text = MainForm.txtlog.Text + StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487478852) + billId + StringDecoder.Decode(1321775076 ^ 1321772244) + number + StringDecoder.Decode(-936252426 ^ -936252936);
						// The log tab is brought forward only when IsPosted is set. Otherwise the
						// user stays on the current tab.
						if (SessionState.IsPosted)
						{
							MainForm.txtlog.Focus();
							MainForm.txtlog.Select(MainForm.txtlog.TextLength, 0);
							MainForm.txtlog.ScrollToCaret();
							MainForm.MainTabControl.SelectedIndex = 1;
						}
						return true;
					}
				}
				// Reached when the save, submit or audit reply reports failure. Only the message
				// of the first error in the list is shown.
				JArray errors = JArray.Parse(result[StringDecoder.Decode(-15295715 ^ -15295245)][StringDecoder.Decode(-1529850518 >> 1 ^ -764924597)][StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218765902)].ToString());
				string message = errors[0][StringDecoder.Decode(unchecked(-(718374578)) ^ -718376102)].ToString();
				MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(unchecked(-(643147530)) ^ -643139546) + message + StringDecoder.Decode(990159936 >> 6 ^ 15470751);
				MainForm.MainTabControl.SelectedIndex = 2;
				return false;
			}
			finally
			{
				// Closes the detail query's connection whether the method returns or throws. The
				// API client has no cleanup here.
				if (connection != null)
				{
					((IDisposable)connection).Dispose();
				}
			}
		}

		/// <summary>
		/// Sets SessionState.TaxRate from a bill query over the range from startTicks to endTicks.
		/// It does not return the rate, so callers read SessionState afterwards.
		/// </summary>
		private void LoadTaxRate(long startTicks, long endTicks)
		{
			K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
			string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			// Has its own login, separate from SaveBill's. If the result is not 1, the method
			// returns without changing TaxRate.
			int loginType = JObject.Parse(loginResult)[StringDecoder.Decode(-599119846 ^ -148132951 ^ 727810469)].Value<int>();
			if (loginType == 1)
			{
				JObject query = new JObject();
				query.Add(StringDecoder.Decode(1612404971 ^ 1612392111), StringDecoder.Decode(1411227564 ^ 1411189538));
				query.Add(StringDecoder.Decode(1506986634 ^ 1506981086), StringDecoder.Decode(1879443545 ^ 1879546437));
				// The filter text places both tick values, converted to strings, between fixed
				// pieces.
				query.Add(StringDecoder.Decode(-9192908 >> 6 ^ -151422), StringDecoder.Decode(1651179206 ^ 1651139386) + startTicks + StringDecoder.Decode(1295153676 ^ 1295180804) + endTicks);
				query.Add(StringDecoder.Decode(1411227564 ^ 1411244330), "");
				// Three numeric query options are sent as 0.
				query.Add(StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222194910), 0);
				query.Add(StringDecoder.Decode(378943817 ^ 378947571), 0);
				query.Add(StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718712872), 0);
				// Each inner list is one result row. Only the first column of the first row is
				// read.
				List<List<object>> rows = client.ExecuteBillQuery(query.ToString(Formatting.None));
				// Exactly one row is required. For zero rows or for two or more, the rate becomes
				// 0 instead of picking one.
				if (rows.Count == 1)
				{
					SessionState.TaxRate = Convert.ToDouble(rows[0][0]);
				}
				else
				{
					// A rate of 0 means any later link row is sent with a zero rate.
					SessionState.TaxRate = 0d;
				}
			}
		}
	}
}
