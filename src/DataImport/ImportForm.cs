/*
 * Imports rows from an OLE DB table into the ERP as bills of form BD_ReceiveBill, using the
 * K3Cloud Web API client. RunImport runs three phases, each on a fresh connection built from
 * SessionState.ServerVersion against the table named by SessionState.ClientVersion: a schema check
 * for eighteen named columns, a per-row lookup check through ErpGateway when
 * SessionState.IsApproved is set, and the import loop. Each row the loop reads is passed to
 * ImportBill, which gathers every matching row into one JSON bill, then saves, submits and audits
 * it. Progress and errors go to HostForm's label, log box and error box. A failure in either check
 * phase returns before any bill is sent.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using ApiModel;
using App.IntSettings;
using App.Records;
using K3Cloud.Integration;
using K3Cloud数据接口;
using Kingdee.BOS.WebApi.Client;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DataImport;

/// <summary>
/// Keeps no state besides HostForm, so HostForm must be assigned before RunImport runs, because
/// nearly every step writes to its controls.
/// </summary>
internal sealed class ImportForm
{
	/// <summary>
	/// Supplies the label Lb, the boxes txtlog and Txterr, MainTabControl, ProgressIndicator and
	/// StatusLabel. It is used without a null check.
	/// </summary>
	public MainForm HostForm;

	/// <summary>
	/// Runs three phases in order: the column check, the optional ErpGateway check, then the
	/// import. A failed check phase returns early. In the import phase a failed bill is logged and
	/// the loop moves to the next row.
	/// </summary>
	public void RunImport()
	{
		int num2 = 0;
		double num3 = 0.0;
		DateTime dateTime = default(DateTime);
		bool flag;
		// Holds one slot per checked column, set when the schema query returns a column with that
		// exact name. Only indices 0 to 17 are matched or reported, so slots 18 to 25 stay false
		// and nothing reads them.
		bool[] array = new bool[26];
		// Returns before doing anything when SessionState.RowCount is above 10 and ValidFlags[8]
		// is false. At exactly 10 rows the import goes on.
		if (SessionState.RowCount > 10 && !SessionState.ValidFlags[8])
		{
			MessageBox.Show("此为试用版本，已经超期，请购买正式版！谢谢支持！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			return;
		}
		// Start time for the elapsed minutes written to StatusLabel after the import loop and
		// again at the end.
		dateTime = DateTime.Now;
		HostForm.Lb.Visible = true;
		HostForm.Lb.Text = "检测表结构是否符合要求.....";
		HostForm.Txterr.Text = "";
		HostForm.txtlog.Text = "";
		TextBox txterr = HostForm.Txterr;
		// Each status line is stamped with the current time and written to both Txterr and txtlog,
		// so the two boxes start from the same first line.
		txterr.Text = txterr.Text + DateTime.Now.ToString() + ":" + HostForm.Lb.Text;
		TextBox txterr2 = HostForm.Txterr;
		txterr2.Text += "\r\n";
		HostForm.Txterr.Refresh();
		TextBox txtlog = HostForm.txtlog;
		txtlog.Text = txtlog.Text + DateTime.Now.ToString() + ":" + HostForm.Lb.Text;
		TextBox txtlog2 = HostForm.txtlog;
		txtlog2.Text += "\r\n";
		HostForm.txtlog.Refresh();
		flag = true;
		HostForm.Lb.Refresh();
		HostForm.Refresh();
		// The connection string comes from SessionState.ServerVersion and the table name from
		// SessionState.ClientVersion. The table name is joined into the SQL text directly, not
		// passed as a parameter.
		OleDbConnection oleDbConnection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
		string text;
		OleDbCommand oleDbCommand;
		OleDbDataReader oleDbDataReader;
		DataTable dataTable;
		try
		{
			oleDbConnection.Open();
			text = "";
			// The condition 1=0 matches no rows, so the reader returns only the table's column
			// layout. That is all the check below needs.
			text = text + "select * from " + SessionState.ClientVersion + " where 1=0";
			oleDbCommand = new OleDbCommand(text, oleDbConnection);
			// A CommandTimeout of 0 lets the schema query run without a time limit.
			oleDbCommand.CommandTimeout = 0;
			oleDbDataReader = oleDbCommand.ExecuteReader();
			dataTable = new DataTable();
			dataTable.Load(oleDbDataReader);
			int num5;
			// Compares each column name with exact string cases. A name that differs by a space or
			// a character leaves its slot false.
			for (num5 = 0; num5 <= dataTable.Columns.Count - 1; num5++)
			{
				switch (dataTable.Columns[num5].ColumnName)
				{
				case "BX调入人员付款日期":
					array[0] = true;
					break;
				case "BX调入分录付款日期":
					array[1] = true;
					break;
				case "BX转出人员付款日期":
					array[2] = true;
					break;
				case "BX转出分录付款日期":
					array[3] = true;
					break;
				case "BX预提日期":
					array[4] = true;
					break;
				case "BX调入人员报销抬头":
					array[5] = true;
					break;
				case "BX调入分录报销抬头":
					array[6] = true;
					break;
				case "BX转出分录报销抬头":
					array[7] = true;
					break;
				case "BX转出人员报销抬头":
					array[8] = true;
					break;
				case "BX预提报销抬头":
					array[9] = true;
					break;
				case "BX调入报销业务单号":
					array[10] = true;
					break;
				case "BX扣除业务单号":
					array[11] = true;
					break;
				case "BX转出分录业务类型":
					array[12] = true;
					break;
				case "BX预提业务类型":
					array[13] = true;
					break;
				case "BX调入分录业务类型":
					array[14] = true;
					break;
				case "BX转出分录业务单号":
					array[15] = true;
					break;
				case "BX预提业务单号":
					array[16] = true;
					break;
				case "BX转出人员业务类型":
					array[17] = true;
					break;
				}
			}
			// Walks every slot. For each of slots 0 to 17 that is still false, it appends one
			// message naming the missing column and clears flag, so all missing columns are listed
			// together, not only the first.
			for (num5 = 0; num5 <= array.Length - 1; num5++)
			{
				if (array[num5])
				{
					continue;
				}
				switch (num5)
				{
				case 0:
				{
					TextBox txterr3 = HostForm.Txterr;
					txterr3.Text = txterr3.Text + "\r\n" + "报销表格式不正确,没有[BX调入人员付款日期]列，依要求创建在表末尾，\r\n";
					flag = false;
					break;
				}
				case 1:
				{
					TextBox txterr4 = HostForm.Txterr;
					txterr4.Text = txterr4.Text + "\r\n" + "报销表格式不正确,没有[BX调入分录付款日期]列，依要求创建在表末尾，\r\n";
					flag = false;
					break;
				}
				case 2:
				{
					TextBox txterr5 = HostForm.Txterr;
					txterr5.Text = txterr5.Text + "\r\n" + "报销表格式不正确,没有[BX转出人员付款日期]列，依要求创建在表末尾，\r\n";
					flag = false;
					break;
				}
				case 3:
				{
					TextBox txterr6 = HostForm.Txterr;
					txterr6.Text = txterr6.Text + "\r\n" + "报销表格式不正确,没有[BX转出分录付款日期]列，依要求创建在表末尾，\r\n";
					flag = false;
					break;
				}
				case 4:
				{
					TextBox txterr7 = HostForm.Txterr;
					txterr7.Text = txterr7.Text + "\r\n" + "报销表格式不正确,没有[BX预提日期]列，依要求创建在表末尾，\r\n";
					flag = false;
					break;
				}
				case 5:
				{
					TextBox txterr8 = HostForm.Txterr;
					txterr8.Text = txterr8.Text + "\r\n" + "报销表格式不正确,没有[BX调入人员报销抬头]列，依要求创建在表末尾，\r\n";
					flag = false;
					break;
				}
				case 6:
				{
					TextBox txterr9 = HostForm.Txterr;
					txterr9.Text = txterr9.Text + "\r\n" + "报销表格式不正确,没有[BX调入分录报销抬头]列，依要求创建在表末尾，\r\n";
					flag = false;
					break;
				}
				case 7:
				{
					TextBox txterr10 = HostForm.Txterr;
					txterr10.Text = txterr10.Text + "\r\n" + "报销表格式不正确,没有[BX转出分录报销抬头]列，依要求创建在表末尾，\r\n";
					flag = false;
					break;
				}
				case 8:
				{
					TextBox txterr11 = HostForm.Txterr;
					txterr11.Text = txterr11.Text + "\r\n" + "报销表格式不正确,没有[BX转出人员报销抬头]列，依要求创建在表末尾，\r\n";
					flag = false;
					break;
				}
				case 9:
				{
					TextBox txterr12 = HostForm.Txterr;
					txterr12.Text = txterr12.Text + "\r\n" + "报销表格式不正确,没有[BX预提报销抬头]列，依要求创建在表末尾，\r\n";
					flag = false;
					break;
				}
				case 10:
				{
					TextBox txterr13 = HostForm.Txterr;
					txterr13.Text = txterr13.Text + "\r\n" + "报销表格式不正确,没有[BX调入报销业务单号]列，依要求创建在表末尾，\r\n";
					flag = false;
					break;
				}
				case 11:
				{
					TextBox txterr14 = HostForm.Txterr;
					txterr14.Text = txterr14.Text + "\r\n" + "报销表格式不正确,没有[BX扣除业务单号]列，依要求创建在表末尾，\r\n";
					flag = false;
					break;
				}
				case 12:
				{
					TextBox txterr15 = HostForm.Txterr;
					txterr15.Text = txterr15.Text + "\r\n" + "报销表格式不正确,没有[BX转出分录业务类型]列，依要求创建在表末尾，\r\n";
					flag = false;
					break;
				}
				case 13:
				{
					TextBox txterr17 = HostForm.Txterr;
					txterr17.Text = txterr17.Text + "\r\n" + "报销表格式不正确,没有[BX预提业务类型]列，依要求创建在表末尾，\r\n";
					flag = false;
					break;
				}
				case 14:
				{
					TextBox txterr18 = HostForm.Txterr;
					txterr18.Text = txterr18.Text + "\r\n" + "报销表格式不正确,没有[BX调入分录业务类型]列，依要求创建在表末尾，\r\n";
					flag = false;
					break;
				}
				case 15:
				{
					TextBox txterr19 = HostForm.Txterr;
					txterr19.Text = txterr19.Text + "\r\n" + "报销表格式不正确,没有[BX转出分录业务单号]列，依要求创建在表末尾，\r\n";
					flag = false;
					break;
				}
				case 16:
				{
					TextBox txterr20 = HostForm.Txterr;
					txterr20.Text = txterr20.Text + "\r\n" + "报销表格式不正确,没有[BX预提业务单号]列，依要求创建在表末尾，\r\n";
					flag = false;
					break;
				}
				case 17:
				{
					TextBox txterr16 = HostForm.Txterr;
					txterr16.Text = txterr16.Text + "\r\n" + "报销表格式不正确,没有[BX转出人员业务类型]列，依要求创建在表末尾，\r\n";
					flag = false;
					break;
				}
				}
			}
			// The table and reader are released inside the try. The connection itself is disposed
			// in finally, even if Open or the query throws.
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
		// Any missing column ends the run here, with a message box and the error tab selected. No
		// rows are read or sent.
		if (!flag)
		{
			Interaction.MsgBox("存在EXCEL文件格式问题，请阅读错误提示内容，\r\n修正后，重新导出EXCEL文件，\r\n再运行本程序", MsgBoxStyle.OkOnly, "错误提示内容");
			HostForm.Lb.Text = "";
			HostForm.Lb.Refresh();
			HostForm.MainTabControl.SelectedIndex = 2;
			HostForm.Refresh();
			return;
		}
		// The lookup check runs only when SessionState.IsApproved is true. Otherwise control goes
		// straight to the import phase.
		if (SessionState.IsApproved)
		{
			flag = true;
			oleDbConnection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
			try
			{
				oleDbConnection.Open();
				text = "";
				// Selects rows whose BX调入业务单号 is null or an empty string. Both cases have to be
				// tested, because either can appear in the table.
				text = text + "select * from " + SessionState.ClientVersion + " where (BX调入业务单号 is null or BX调入业务单号='')";
				oleDbCommand = new OleDbCommand(text, oleDbConnection);
				oleDbDataReader = oleDbCommand.ExecuteReader();
				HostForm.Lb.Text = "请修正红色提示的以下调入记录对应的的会计凭证号";
				HostForm.Lb.Refresh();
				while (oleDbDataReader.Read())
				{
					// Application.DoEvents handles pending window messages between lookups, so the
					// form keeps repainting during a long check.
					Application.DoEvents();
					// Checks each row through ErpGateway.TryLoadBill2 with form id GL_VOUCHER, the
					// row's BX预提报销抬头 and BX预提业务单号, and IntSettings2.TimeoutSeconds. A false result
					// marks the row as failing.
					if (!ErpGateway.TryLoadBill2("GL_VOUCHER", Convert.ToString(oleDbDataReader["BX预提报销抬头"]), Convert.ToString(oleDbDataReader["BX预提业务单号"]), IntSettings2.TimeoutSeconds))
					{
						TextBox txterr21 = HostForm.Txterr;
						// The error text identifies the row by its BX预提报销抬头 value, placed after 第.
						txterr21.Text = txterr21.Text + "第" + Convert.ToString(oleDbDataReader["BX预提报销抬头"]) + "条数据不符合要求并修改表格,原因:";
						HostForm.Txterr.Refresh();
						HostForm.MainTabControl.SelectedIndex = 2;
						HostForm.Txterr.Focus();
						HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
						HostForm.Txterr.ScrollToCaret();
						// Clearing flag does not leave the loop, so every failing row in this
						// query is reported before the phase ends.
						flag = false;
						Application.DoEvents();
					}
				}
				// The reader is closed before CommandText changes, because the same command and
				// connection run the next query.
				oleDbDataReader.Close();
				text = "";
				text = text + "select * from " + SessionState.ClientVersion + " where (BX调入业务单号 is null or BX调入业务单号='')";
				oleDbCommand.CommandText = text;
				oleDbDataReader = oleDbCommand.ExecuteReader();
				HostForm.Lb.Text = "请修正红色提示的以下扣款记录对应的的会计凭证号";
				HostForm.Lb.Refresh();
				while (oleDbDataReader.Read())
				{
					Application.DoEvents();
					// This pass uses the same row filter as the first one, but checks form
					// AP_PAYBILL with BX转出分录业务单号 and a literal 1 as the last argument.
					if (!ErpGateway.TryLoadBill2("AP_PAYBILL", Convert.ToString(oleDbDataReader["BX转出分录业务单号"]), Convert.ToString(oleDbDataReader["BX预提业务单号"]), 1))
					{
						TextBox txterr22 = HostForm.Txterr;
						txterr22.Text = txterr22.Text + Convert.ToString(oleDbDataReader["BX转出分录业务单号"]) + "条数据不符合要求并修改表格,原因:";
						HostForm.Txterr.Refresh();
						HostForm.MainTabControl.SelectedIndex = 2;
						HostForm.Txterr.Focus();
						HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
						HostForm.Txterr.ScrollToCaret();
						flag = false;
						Application.DoEvents();
					}
				}
				oleDbDataReader.Close();
				text = "";
				text = text + "select * from " + SessionState.ClientVersion + " where (BX扣除业务单号 is null or BX扣除业务单号='')";
				oleDbCommand.CommandText = text;
				oleDbDataReader = oleDbCommand.ExecuteReader();
				HostForm.Lb.Text = "请修正红色提示的以下扣除记录对应的的会计凭证号";
				HostForm.Lb.Refresh();
				while (oleDbDataReader.Read())
				{
					Application.DoEvents();
					string text27 = ErpGateway.QueryFirstValue(Convert.ToString(oleDbDataReader["BX转出分录付款日期"]), "#", Convert.ToString(oleDbDataReader["BX预提业务单号"]));
					// For this pass the check is ErpGateway.QueryFirstValue. An empty string
					// result counts as a failure for the row.
					if (text27 == "")
					{
						TextBox txterr28 = HostForm.Txterr;
						txterr28.Text = txterr28.Text + "第" + Convert.ToString(oleDbDataReader["BX转出分录付款日期"]) + "条数据不符合要求并修改表格,原因:";
						HostForm.Txterr.Refresh();
						HostForm.MainTabControl.SelectedIndex = 2;
						HostForm.Txterr.Focus();
						HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
						HostForm.Txterr.ScrollToCaret();
						flag = false;
						Application.DoEvents();
					}
				}
				oleDbDataReader.Close();
				text = "";
				text = text + "select * from " + SessionState.ClientVersion + " where (BX预提业务单号 is null or BX预提业务单号='')";
				oleDbCommand.CommandText = text;
				oleDbDataReader = oleDbCommand.ExecuteReader();
				HostForm.Lb.Text = "请修正红色提示的以下扣款记录对应的的会计凭证号";
				HostForm.Lb.Refresh();
				while (oleDbDataReader.Read())
				{
					Application.DoEvents();
					// Rows with an empty BX预提业务单号 are checked as BD_Empinfo with BX调入报销业务单号,
					// passing IntSettings2.CheckMode as the last argument.
					if (!ErpGateway.TryLoadBill2("BD_Empinfo", Convert.ToString(oleDbDataReader["BX调入报销业务单号"]), Convert.ToString(oleDbDataReader["BX预提业务单号"]), IntSettings2.CheckMode))
					{
						TextBox txterr23 = HostForm.Txterr;
						txterr23.Text = txterr23.Text + "第" + Convert.ToString(oleDbDataReader["BX调入报销业务单号"]) + "条数据不符合要求并修改表格,原因:";
						HostForm.Txterr.Refresh();
						HostForm.MainTabControl.SelectedIndex = 2;
						HostForm.Txterr.Focus();
						HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
						HostForm.Txterr.ScrollToCaret();
						flag = false;
						Application.DoEvents();
					}
				}
				oleDbDataReader.Close();
				text = "";
				text = text + "select * from " + SessionState.ClientVersion + " where (BX转出业务单号 is null or BX转出业务单号='')";
				oleDbCommand.CommandText = text;
				oleDbDataReader = oleDbCommand.ExecuteReader();
				HostForm.Lb.Text = "请修正红色提示的以下转出记录对应的的会计凭证号";
				HostForm.Lb.Refresh();
				while (oleDbDataReader.Read())
				{
					Application.DoEvents();
					// Rows with an empty BX转出业务单号 are checked against form XfGV7td1CL using BX预提日期
					// and IntSettings2.PollIntervalMs.
					if (!ErpGateway.TryLoadBill2("XfGV7td1CL", Convert.ToString(oleDbDataReader["BX预提日期"]), Convert.ToString(oleDbDataReader["BX预提业务单号"]), IntSettings2.PollIntervalMs))
					{
						TextBox txterr24 = HostForm.Txterr;
						txterr24.Text = txterr24.Text + "第" + Convert.ToString(oleDbDataReader["BX预提日期"]) + "条数据不符合要求并修改表格,原因:";
						HostForm.Txterr.Refresh();
						HostForm.MainTabControl.SelectedIndex = 2;
						HostForm.Txterr.Focus();
						HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
						HostForm.Txterr.ScrollToCaret();
						flag = false;
						Application.DoEvents();
					}
				}
				oleDbDataReader.Close();
				// Decides only after all five passes, so the error box lists every failing row
				// from every pass before the run stops.
				if (!flag)
				{
					HostForm.Lb.Text = "";
					TextBox txterr25 = HostForm.Txterr;
					txterr25.Text = txterr25.Text + DateTime.Now.ToString() + ":" + "程序已经宕机";
					HostForm.Txterr.Refresh();
					Interaction.MsgBox("存在EXCEL文件内容问题，请阅读错误提示内容，\r\n修正后，重新导出EXCEL文件，\r\n再运行本程序", MsgBoxStyle.OkOnly, "会计凭证号约束检测");
					HostForm.MainTabControl.SelectedIndex = 2;
					// This return leaves inside the try, so the finally block still disposes the
					// connection.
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
		// The import phase opens its own connection, because the earlier ones were disposed in
		// their finally blocks.
		oleDbConnection = new OleDbConnection(SessionState.ServerVersion);
		try
		{
			oleDbConnection.Open();
			// Selects rows whose 调入记录表头是否已导 is null or empty and whose 调入业务单号 is present and not
			// empty.
			text = "select * from " + SessionState.ClientVersion + " where ";
			text += "(调入记录表头是否已导 is null or 调入记录表头是否已导='')";
			text += " and ";
			text += "(调入业务单号 is not null and 调入业务单号<>'')";
			oleDbCommand = new OleDbCommand(text, oleDbConnection);
			oleDbDataReader = oleDbCommand.ExecuteReader();
			DataTable dataTable2 = new DataTable();
			// The first execution is loaded into a DataTable only to count rows. The query is then
			// run again at the next ExecuteReader to walk the rows one at a time.
			dataTable2.Load(oleDbDataReader);
			// The query returns one row per pending bill, so num2, and with it the progress
			// maximum, come from the number of bills.
			num2 = dataTable2.Rows.Count;
			dataTable2.Dispose();
			oleDbDataReader = oleDbCommand.ExecuteReader();
			// With zero rows the progress bar is left as it was and the loop below does not run,
			// but StatusLabel still gets the elapsed time.
			if (num2 > 0)
			{
				HostForm.ProgressIndicator.Maximum = num2;
				HostForm.ProgressIndicator.Visible = true;
				HostForm.Lb.Visible = true;
			}
			// SessionState.IsDirty is reset before any bill is sent.
			SessionState.IsDirty = false;
			int num6 = 1;
			while (oleDbDataReader.Read())
			{
				TextBox lb = HostForm.Lb;
				lb.Text = "开始导入数据，共有" + Convert.ToString(num6) + "/" + Convert.ToString(num2) + "(待导共有/总共的),单据";
				HostForm.Lb.Refresh();
				// num6 runs from 1 to num2, so the bar's Value stays within the Maximum set above
				// when both reads return the same rows.
				HostForm.ProgressIndicator.Value = num6;
				HostForm.ProgressIndicator.Refresh();
				// Passes BX预提业务单号 as billId, BX调入人员付款日期 as billNo, BX调入分录付款日期 as billDate, and
				// BX转出分录业务单号 as voucherNo. These are column values, so a null cell is passed as an
				// empty string.
				if (!ImportBill(Convert.ToString(oleDbDataReader["BX预提业务单号"]), Convert.ToString(oleDbDataReader["BX调入人员付款日期"]), Convert.ToString(oleDbDataReader["BX调入分录付款日期"]), Convert.ToString(oleDbDataReader["BX转出分录业务单号"])))
				{
					Application.DoEvents();
					TextBox txterr26 = HostForm.Txterr;
					// A failed bill adds one line naming its BX调入分录付款日期 value, and the loop goes
					// on to the next row.
					txterr26.Text = txterr26.Text + "\r\n单据导入失败,会计凭证,抬头" + Convert.ToString(oleDbDataReader["BX调入分录付款日期"]) + "\r\n";
					HostForm.Txterr.Refresh();
				}
				HostForm.Refresh();
				num6++;
			}
			// Whole seconds since the start are divided by 60 and formatted with ###.00. For
			// example, 150 s gives 2.50, and 30 s gives .50 because # prints no leading zero.
			num3 = DateAndTime.DateDiff(DateInterval.Second, dateTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
			HostForm.StatusLabel.Text = "共用时" + Strings.Format(num3 / 60.0, "###.00") + "分钟(min)";
			HostForm.ProgressIndicator.Visible = false;
			HostForm.Lb.Text = "";
			oleDbDataReader.Close();
		}
		finally
		{
			if (oleDbConnection != null)
			{
				((IDisposable)oleDbConnection).Dispose();
			}
		}
		// Recomputed after the connection is disposed, overwriting the label set inside the try.
		// The same line also runs when the import phase reads no rows.
		num3 = DateAndTime.DateDiff(DateInterval.Second, dateTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
		HostForm.StatusLabel.Text = "共用时" + Strings.Format(num3 / 60.0, "###.00") + "分钟(min)";
		HostForm.Lb.Refresh();
	}

	/// <summary>
	/// This builds one receivable bill from all rows matching billNo, billId and billDate, then
	/// saves, submits and audits it. It returns true only when Save, Submit and Audit report success.
	/// </summary>
	private bool ImportBill(string billId, string billNo, string billDate, string voucherNo)
	{
		// Logs the call's time and billDate before any query, so a row that fails still leaves a
		// trace in txtlog.
		TextBox txtlog = HostForm.txtlog;
		txtlog.Text = txtlog.Text + DateTime.Now.ToString() + " " + billDate + "\r\n";
		OleDbConnection oleDbConnection = new OleDbConnection(SessionState.ServerVersion);
		try
		{
			oleDbConnection.Open();
			string text = "";
			// Rows with a null 内码 are matched on 调入业务单号, 会计凭证号 and 付款日期. They are sorted by
			// BX调入人员报销抬头, and the first row in that order fills the header.
			text = text + "select * from " + SessionState.ClientVersion + " where 内码 is null and ";
			text = text + "调入业务单号=?" + " and 会计凭证号=?" + " and 付款日期=?";
			text += " order by BX调入人员报销抬头";
			OleDbCommand oleDbCommand = new OleDbCommand(text, oleDbConnection);
			// OLE DB binds ? markers by position, so billNo, billId and billDate must be added in
			// the same order as the three markers.
			oleDbCommand.Parameters.AddWithValue("?", billNo);
			oleDbCommand.Parameters.AddWithValue("?", billId);
			oleDbCommand.Parameters.AddWithValue("?", billDate);
			OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
			// Logs in with SessionState.DatabaseAlias, TemplateName, LanguageCode and DefaultPort.
			// Only LoginResultType 1 goes on. Any other value returns false without writing to
			// Txterr.
			K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
			string text2 = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			int num = JObject.Parse(text2)["LoginResultType"].Value<int>();
			if (num == 1)
			{
				// jObject2 is the top-level request. It holds fixed values and an empty FParaEntry
				// array, and the bill itself is attached under Model once every row has been read.
				string formId = "BD_ReceiveBill";
				JArray jArray = new JArray();
				JArray jArray2 = new JArray();
				JObject jObject = new JObject();
				jObject.Add("BizType", "YWLX03_SYS");
				jArray2.Add(jObject);
				string text3 = "1";
				string text4 = "";
				string text5 = "BX9999";
				string text6 = "1";
				string text7 = "1";
				string text8 = "1";
				string text9 = "1";
				string settleOrgNumber = "";
				string operationTypeNo = "";
				JObject jObject2 = new JObject();
				jObject2.Add("FParaEntry", jArray);
				jObject2.Add("FBusiType", jArray2);
				jObject2.Add("FBizType", text3);
				jObject2.Add("FBusTypeID", text4);
				jObject2.Add("FBillNo", text5);
				jObject2.Add("FVoucherGroupNo", text6);
				jObject2.Add("FReceiverOrgNo", text7);
				jObject2.Add("FPayerOrgNo", text8);
				jObject2.Add("FCURRENCYID", text9);
				jObject2.Add("FSettleOrgNumber", settleOrgNumber);
				jObject2.Add("FOperationTypeNo", operationTypeNo);
				JObject jObject3 = new JObject();
				int num2 = 0;
				jObject3.Add("PageId", num2);
				JObject jObject4 = new JObject();
				string text10 = "NONE";
				jObject4.Add("Id", text10);
				jObject3.Add("RefDocumentNo", jObject4);
				// PrepareReceiveDate is added only when SessionState.Priority is 0.
				if (SessionState.Priority == 0)
				{
					jObject3.Add("PrepareReceiveDate", billDate);
				}
				string text11 = billNo;
				jObject3.Add("BillNo", text11);
				JObject jObject5 = new JObject();
				// jObject5, holding Id set to billId, is reused as ReceiveDeptId, CreateOrgId,
				// CurrencyId and EntryCreateOrgId, so all four carry the same Id.
				text10 = billId;
				jObject5.Add("Id", text10);
				jObject3.Add("ReceiveDeptId", jObject5);
				jObject3.Add("Status", "Z");
				jObject3.Add("CreateOrgId", jObject5);
				JObject jObject6 = new JObject();
				jObject6.Add("Id", "btnew_add_group_coper_up_up_up_up");
				jObject3.Add("BusinessType", jObject6);
				jObject3.Add("KDCANCLOSE", "N");
				jObject3.Add("CurrencyId", jObject5);
				JObject jObject7 = new JObject();
				jObject7.Add("Id", "DEFAULT_GROUP");
				jObject3.Add("AccountSetType", jObject7);
				JArray jArray3 = new JArray();
				short num5 = 0;
				// Each matched row becomes one entry in jArray3. If no row matches, the bill is
				// still saved, with an empty entry list and no BillTypeID.
				while (oleDbDataReader.Read())
				{
					num5++;
					JObject jObject22 = new JObject();
					// Header fields come only from the first row. The counter is a short, so it
					// holds up to 32767 rows.
					if (num5 == 1)
					{
						jObject3.Add("BillTypeID", Convert.ToString(oleDbDataReader["BX转出人员付款日期"]));
						JObject jObject9 = new JObject();
						text10 = ErpGateway.QueryFirstValue(Convert.ToString(oleDbDataReader["BX转出分录付款日期"]), "#", billId);
						jObject9.Add("Id", text10);
						jObject3.Add("FMU9xCs8uW_Link", jObject9);
						JObject jObject12 = new JObject();
						// The same FSEQ object from ErpGateway.QueryFirstInt(voucherNo) is used
						// for both FEntryId and FSourceEntryId.
						int num6 = ErpGateway.QueryFirstInt(voucherNo);
						jObject12.Add("FSEQ", num6);
						jObject3.Add("FEntryId", jObject12);
						jObject3.Add("FSourceEntryId", jObject12);
						// Copies each column whose name starts with BX as a string, and each one
						// starting with 基F as an object with Id set to the cell value. The
						// two-character prefix is removed from the key, so BX预提日期 becomes 预提日期.
						// Every column name needs at least two characters for Substring. A
						// stripped name must not repeat a key already on the object, since
						// JObject.Add does not allow duplicate names.
						for (int i = 0; i < oleDbDataReader.FieldCount; i++)
						{
							string name3 = oleDbDataReader.GetName(i);
							if (name3.Substring(0, 2) == "BX")
							{
								jObject3.Add(name3.Substring(2, name3.Length - 2), Convert.ToString(oleDbDataReader[name3]));
							}
							if (name3.Substring(0, 2) == "基F")
							{
								JObject jObject23 = new JObject();
								string propertyName = "Id";
								string value = Convert.ToString(oleDbDataReader[name3]);
								jObject23[propertyName] = value;
								jObject3.Add(name3.Substring(2, name3.Length - 2), jObject23);
							}
						}
					}
					// Entry fields are set one by one from named columns. A text cell that is null
					// is read as an empty string.
					text10 = Convert.ToString(oleDbDataReader["BX预提日期"]);
					JObject jObject27 = new JObject();
					jObject27.Add("Id", text10);
					jObject22.Add("FReserve", jObject27);
					jObject22.Add("FrowTimeStamp", "AAAAAABExkM=");
					// The result of this ErpGateway.TryLoadBill2 call is not used. The entry is
					// built the same way whatever it returns.
					ErpGateway.TryLoadBill2("XfGV7td1CL", Convert.ToString(oleDbDataReader["OS人员CB费用项目"]), Convert.ToString(oleDbDataReader["BX预提业务单号"]), IntSettings2.PollIntervalMs);
					text10 = StringSettings.RegionCode;
					JObject jObject28 = new JObject();
					jObject28.Add("Id", text10);
					jObject22.Add("ExpenseItemID", jObject28);
					double num7 = Convert.ToDouble(oleDbDataReader["BX调入人员报销抬头"]);
					jObject22.Add("SettleAmt", num7);
					double num8 = Convert.ToDouble(oleDbDataReader["BX调入分录报销抬头"]);
					jObject22.Add("ReceiveAmt", num8);
					jObject22.Add("SettleTaxAmount", Convert.ToDouble(oleDbDataReader["BX转出分录报销抬头"]));
					text10 = Convert.ToString(oleDbDataReader["BX转出分录业务类型"]);
					// SettleOrgId and CostSettleAmount are sent only when BX转出分录业务类型 is not empty.
					if (text10 != "")
					{
						jObject22.Add("SettleOrgId", text10);
						jObject22.Add("CostSettleAmount", Convert.ToString(oleDbDataReader["BX预提业务类型"]));
					}
					text10 = Convert.ToString(oleDbDataReader["BX调入报销业务单号"]);
					JObject jObject30 = new JObject();
					jObject30.Add("Id", text10);
					jObject22.Add("ExpRank", jObject30);
					text10 = Convert.ToString(oleDbDataReader["BX扣除业务单号"]);
					JObject jObject31 = new JObject();
					JObject jObject35 = new JObject();
					jObject35.Add("Id", text10);
					jObject31.Add("Value", jObject35);
					jObject22.Add("Note", jObject31);
					text10 = Convert.ToString(oleDbDataReader["BX转出人员报销抬头"]);
					// BdgCtrlLevel is left out of the entry when BX转出人员报销抬头 is empty.
					if (text10 != "")
					{
						JObject jObject32 = new JObject();
						jObject32.Add("Id", text10);
						jObject22.Add("BdgCtrlLevel", jObject32);
					}
					text10 = Convert.ToString(oleDbDataReader["BX预提报销抬头"]);
					JObject jObject33 = new JObject();
					jObject33.Add("Id", text10);
					jObject22.Add("BudgetPeriod", jObject33);
					string text12 = Convert.ToString(oleDbDataReader["BX调入分录业务类型"]);
					jObject22.Add("PayDate", text12);
					jObject22.Add("OrgNumber", "BX9999");
					jObject22.Add("RowStatus", "N");
					JObject jObject36 = new JObject();
					text10 = billId;
					jObject36.Add("Id", text10);
					jObject22.Add("DeptId", jObject36);
					jObject22.Add("BudgetItemId", jObject28);
					jObject22.Add("BudgetAmount", num7);
					jObject22.Add("CostItemId", jObject28);
					jObject22.Add("RemainAmount", num7);
					JObject jObject37 = new JObject();
					text10 = "PRE001";
					jObject37.Add("Id", text10);
					jObject22.Add("SettleCurrId", jObject37);
					jObject22.Add("EntryType", "A");
					jObject22.Add("EntryCreateOrgId", jObject5);
					// Each entry also gets the same prefix copy as the header. The rules on name
					// length and duplicate keys apply here too.
					for (int j = 0; j < oleDbDataReader.FieldCount; j++)
					{
						string name4 = oleDbDataReader.GetName(j);
						if (name4.Substring(0, 2) == "BX")
						{
							jObject22.Add(name4.Substring(2, name4.Length - 2), Convert.ToString(oleDbDataReader[name4]));
						}
						if (name4.Substring(0, 2) == "基F")
						{
							JObject jObject24 = new JObject();
							string propertyName2 = "Id";
							string value2 = Convert.ToString(oleDbDataReader[name4]);
							jObject24[propertyName2] = value2;
							jObject22.Add(name4.Substring(2, name4.Length - 2), jObject24);
						}
					}
					jArray3.Add(jObject22);
				}
				// The entries are attached only after the loop. The model is then put under
				// jObject2, so it is serialized just once.
				jObject3.Add("AP_FIN_PaymentRequestLine", jArray3);
				jObject2.Add("Model", jObject3);
				string JsonStr = jObject2.ToString(Formatting.None);
				// This is a plain text replacement on the serialized JSON. Every string value that
				// is exactly "0", including its quotes, becomes a bare number 0 before the text is sent.
				JsonStr = JsonStr.Replace("\"0\"", "0");
				string text23 = k3CloudApiClient.Save(formId, JsonStr);
				JObject jObject34 = JObject.Parse(text23);
				// A successful Save response gives the new bill's Id and, in NeedReturnData[0],
				// its Number. Both are written to the log on success.
				if (jObject34["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>())
				{
					int num9 = jObject34["Result"]["Id"].Value<int>();
					JArray jArray4 = JArray.Parse(jObject34["Result"]["NeedReturnData"].ToString());
					string text24 = jArray4[0]["Number"].ToString();
					// Submit and Audit are passed the saved bill's Id. Audit is sent only after an
					// accepted submit; a rejected submit or audit takes the failure path below.
					jObject34 = JObject.Parse(k3CloudApiClient.Submit(formId, "[{\"Id\":" + num9 + "}]"));
					if (jObject34["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>())
					{
						jObject34 = JObject.Parse(k3CloudApiClient.Audit(formId, "[{\"Id\":" + num9 + "}]"));
					}
					// This tests the last response received: Audit's after an accepted submit,
					// otherwise Submit's. Success here means all three calls were accepted.
					if (jObject34["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>())
					{
						TextBox txtlog9 = HostForm.txtlog;
						object text25 = txtlog9.Text;
						object[] array = new object[6]
						{
							text25,
							" valuesID=",
							num9,
							", NumberStr=",
							text24,
							"!"
						};
						txtlog9.Text = string.Concat(array);
						// When SessionState.IsPosted is true, the log scrolls to its end and tab 1
						// is shown.
						if (SessionState.IsPosted)
						{
							HostForm.txtlog.Focus();
							HostForm.txtlog.Select(HostForm.txtlog.TextLength, 0);
							HostForm.txtlog.ScrollToCaret();
							HostForm.MainTabControl.SelectedIndex = 1;
						}
						return true;
					}
				}
				// Reports the first error message from whichever response failed last, whether
				// Save, Submit or Audit, and selects tab 2.
				JArray jArray5 = JArray.Parse(jObject34["Result"]["ResponseStatus"]["Errors"].ToString());
				string text26 = jArray5[0]["Message"].ToString();
				HostForm.Txterr.Text = HostForm.Txterr.Text + "\r\npost,导入失败,原因：" + text26 + "\r\n";
				HostForm.MainTabControl.SelectedIndex = 2;
				return false;
			}
			// Reached when login fails. The error box gets no message, and only the caller's
			// generic failure line is written.
			return false;
		}
		finally
		{
			if (oleDbConnection != null)
			{
				((IDisposable)oleDbConnection).Dispose();
			}
		}
	}
}
