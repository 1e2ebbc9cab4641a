/*
 * Checks an OleDb staging table for required columns and, when SessionState.IsApproved is set, for
 * row-level field rules, then turns its rows into bills and posts them through K3CloudApiClient.
 * RunSync drives the whole pass on the UI thread. A one-row read collects the column names. A
 * series of grouped and length-filtered queries then feed values to ErpGateway checks. A final
 * read ordered by FDATE calls SaveBill once per distinct bill key, and SaveBill re-reads that
 * key's rows on its own connection, builds one JSON save model with an entry per row, then submits
 * and audits the saved bill. Both methods write progress and errors into ParentForm controls and
 * share the connection string and table name held in SessionState.
 */
using App.IntSettings;
using App.Records;
using K3Cloud.Integration;
using K3Cloud数据接口;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

namespace DataSync2
{
	/// <summary>
	/// Holds no connection or client between calls. Each query opens its own OleDbConnection from
	/// SessionState.ServerVersion and disposes it in a finally block, so a thrown exception still
	/// releases it.
	/// </summary>
	internal sealed class BillSyncJob
	{
		/// <summary>
		/// Holds the row count of the last staging read. The column check sets it to the size of a
		/// TOP 1 read, so 0 or 1. The import read then sets it to the full table size, which
		/// becomes the progress bar maximum and the denominator in the label text.
		/// </summary>
		public int RowCount;

		/// <summary>
		/// Every status label, log box, error box, tab switch and progress bar update goes through
		/// this form. RunSync and SaveBill dereference it without a null check, so it must be
		/// assigned before RunSync is called.
		/// </summary>
		public MainForm ParentForm;

		/// <summary>
		/// Runs three stages in order, and each stage runs only if the one before it passed. The
		/// first checks that the staging table has the required columns. The second, only when
		/// SessionState.IsApproved is true, checks values row by row. The third reads every row and
		/// hands each new bill key to SaveBill. A failing stage lists all its problems in Txterr,
		/// shows a message box and returns without importing anything.
		/// </summary>
		public void RunSync()
		{
			// Becomes false as soon as any check fails. Every check keeps running after a failure,
			// so Txterr ends up listing every problem found rather than only the first.
			bool flag = true;
			// One presence flag per required column, indexed in the same order as both switches
			// below. A slot stays false unless the column loop finds a column with that exact
			// name.
			bool[] array = new bool[40];
			// The import is refused before any UI or database work when SessionState.RowCount is
			// above 10 and SessionState.ValidFlags[60] is false. For example, a RowCount of 11
			// with flag 60 unset shows the exclamation box and returns. A RowCount of 10 goes on
			// regardless of the flag.
			if (SessionState.RowCount > 10 && !SessionState.ValidFlags[60])
			{
				MessageBox.Show("目前总共支持10种数据模型的数据导入" + Environment.NewLine + "单据转换,反写及关联更新" + Environment.NewLine + "单据变更及删除", "更新提醒", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else
			{
				// Resets the status label, the error box and the log box before checking starts.
				// The explicit Refresh calls repaint the controls at once, because the method runs
				// on the UI thread and the form would not repaint on its own until the method
				// returns.
				this.ParentForm.Lb.Visible = true;
				this.ParentForm.Lb.Text = "字段检查..........";
				this.ParentForm.Txterr.Text = "下列表格与字段读取失败" + Environment.NewLine;
				this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + " " + Environment.NewLine;
				this.ParentForm.Txterr.Refresh();
				this.ParentForm.txtlog.Text = "数据及表格字段检查" + Environment.NewLine;
				this.ParentForm.txtlog.Text = this.ParentForm.txtlog.Text + "---------" + Environment.NewLine;
				this.ParentForm.txtlog.Refresh();
				flag = true;
				this.ParentForm.Lb.Refresh();
				this.ParentForm.Refresh();
				// The connection string comes from SessionState.ServerVersion and the table name
				// from SessionState.ClientVersion. The same pair is used by every query in this
				// file.
				OleDbConnection oleDbConnection = new OleDbConnection(SessionState.ServerVersion);
				OleDbCommand oleDbCommand;
				OleDbDataReader oleDbDataReader;
				DataTable dataTable;
				string text;
				try
				{
					oleDbConnection.Open();
					// TOP 1 returns at most one row, so DataTable.Load picks up the table's column
					// schema without reading the whole table. The query text is also stored in
					// SessionState.BuildNumber, which other code can read after this call.
					SessionState.BuildNumber = "SELECT TOP 1 * FROM [" + SessionState.ClientVersion + "]";
					oleDbCommand = new OleDbCommand(SessionState.BuildNumber, oleDbConnection);
					oleDbDataReader = oleDbCommand.ExecuteReader();
					dataTable = new DataTable();
					dataTable.Load(oleDbDataReader);
					this.RowCount = dataTable.Rows.Count;
					int num = 0;
					// Marks a presence slot for each column name that matches a case exactly. C#
					// string switches compare ordinally and are case-sensitive, so a column named
					// "fbillno" leaves array[1] false and is reported as missing. Column names
					// with no case here are ignored.
					while (num <= dataTable.Columns.Count - 1)
					{
						string columnName = dataTable.Columns[num].ColumnName;
						switch (columnName)
						{
							case "ID":
								array[0] = true;
								break;
							case "FBILLNO":
								array[1] = true;
								break;
							case "FPAYORGID_NUMBER":
								array[2] = true;
								break;
							case "FDATE":
								array[3] = true;
								break;
							case "FNOTE":
								array[4] = true;
								break;
							case "FCURRENCYID_NUMBER":
								array[5] = true;
								break;
							case "FPRICETIMEPOINT":
								array[6] = true;
								break;
							case "FPURCHASEORGID_NUMBER":
								array[7] = true;
								break;
							case "FRECEIVEORGNAME":
								array[8] = true;
								break;
							case "FSUPPLIERID_NUMBER":
								array[9] = true;
								break;
							case "FPAYORGID_NAME":
								array[10] = true;
								break;
							case "FPURCHASEDEPTID_NUMBER":
								array[11] = true;
								break;
							case "FSUPPLIERID_NAME":
								array[12] = true;
								break;
							case "FEXCHANGETYPE":
								array[13] = true;
								break;
							case "FRECEIVEORGNUMBER":
								array[14] = true;
								break;
							case "FPURCHASEORGID_NAME":
								array[15] = true;
								break;
							case "FASSTPURCHASERID_NUMBER":
								array[16] = true;
								break;
							case "FMATERIALID_NUMBER":
								array[17] = true;
								break;
							case "FEXCHANGERATE":
								array[18] = true;
								break;
							case "FUNITID_NUMBER":
								array[19] = true;
								break;
							case "FWTUNITID_NUMBER":
								array[20] = true;
								break;
							case "FCONTRACTNO":
								array[21] = true;
								break;
							case "FDELIVERYDATE":
								array[22] = true;
								break;
							case "FTAXPRICE":
								array[23] = true;
								break;
							case "FTAXRATE":
								array[24] = true;
								break;
							case "FTAXAMOUNT":
								array[25] = true;
								break;
							case "FPRICEUNIT":
								array[26] = true;
								break;
							case "FBILLTYPEID_NUMBER":
								array[27] = true;
								break;
							case "FAUXUNITID_NUMBER":
								array[28] = true;
								break;
							case "FCHECKFOREVALUATE":
								array[29] = true;
								break;
							case "FIMPORTLICENSENO":
								array[30] = true;
								break;
							case "FTERRATE":
								array[31] = true;
								break;
							case "FTBBODYID_NUMBER":
								array[32] = true;
								break;
							case "FPURCHASEDEPTID_NAME":
								array[33] = true;
								break;
							case "FASSTPURCHASERID_NAME":
								array[34] = true;
								break;
							case "FUNITID_DENOMINATOR":
								array[35] = true;
								break;
							case "FUNITID_NUMERATOR":
								array[36] = true;
								break;
							case "FQTY":
								array[37] = true;
								break;
						}
						num++;
					}
					num = 0;
					// Walks every slot and adds one missing-field line to Txterr for each column
					// name not found. For example, a table lacking only FQTY leaves array[37]
					// false, which produces one line for FQTY and sets flag to false.
					while (num <= array.Length - 1)
					{
						if (!array[num])
						{
							int num2 = num;
							switch (num2)
							{
								case 0:
									this.ParentForm.Txterr.Text += "缺少字段[ID]" + Environment.NewLine;
									flag = false;
									break;
								case 1:
									this.ParentForm.Txterr.Text += "缺少字段[FBILLNO]" + Environment.NewLine;
									flag = false;
									break;
								case 2:
									this.ParentForm.Txterr.Text += "缺少字段[FPAYORGID_NUMBER]" + Environment.NewLine;
									flag = false;
									break;
								case 3:
									this.ParentForm.Txterr.Text += "缺少字段[FDATE]" + Environment.NewLine;
									flag = false;
									break;
								case 4:
									this.ParentForm.Txterr.Text += "缺少字段[FNOTE]" + Environment.NewLine;
									flag = false;
									break;
								case 5:
									this.ParentForm.Txterr.Text += "缺少字段[FCURRENCYID_NUMBER]" + Environment.NewLine;
									flag = false;
									break;
								case 6:
									this.ParentForm.Txterr.Text += "缺少字段[FPRICETIMEPOINT]" + Environment.NewLine;
									flag = false;
									break;
								case 7:
									this.ParentForm.Txterr.Text += "缺少字段[FPURCHASEORGID_NUMBER]" + Environment.NewLine;
									flag = false;
									break;
								case 8:
									this.ParentForm.Txterr.Text += "缺少字段[FRECEIVEORGNAME]" + Environment.NewLine;
									flag = false;
									break;
								case 9:
									this.ParentForm.Txterr.Text += "缺少字段[FSUPPLIERID_NUMBER]" + Environment.NewLine;
									flag = false;
									break;
								case 10:
									this.ParentForm.Txterr.Text += "缺少字段[FPAYORGID_NAME]" + Environment.NewLine;
									flag = false;
									break;
								case 11:
									this.ParentForm.Txterr.Text += "缺少字段[FPURCHASEDEPTID_NUMBER]" + Environment.NewLine;
									flag = false;
									break;
								case 12:
									this.ParentForm.Txterr.Text += "缺少字段[FSUPPLIERID_NAME]" + Environment.NewLine;
									flag = false;
									break;
								case 13:
									this.ParentForm.Txterr.Text += "缺少字段[FEXCHANGETYPE]" + Environment.NewLine;
									flag = false;
									break;
								case 14:
									this.ParentForm.Txterr.Text += "缺少字段[FRECEIVEORGNUMBER]" + Environment.NewLine;
									flag = false;
									break;
								case 15:
									this.ParentForm.Txterr.Text += "缺少字段[FPURCHASEORGID_NAME]" + Environment.NewLine;
									flag = false;
									break;
								case 16:
									this.ParentForm.Txterr.Text += "缺少字段[FASSTPURCHASERID_NUMBER]" + Environment.NewLine;
									flag = false;
									break;
								case 17:
									this.ParentForm.Txterr.Text += "缺少字段[FMATERIALID_NUMBER]" + Environment.NewLine;
									flag = false;
									break;
								case 18:
									this.ParentForm.Txterr.Text += "缺少字段[FEXCHANGERATE]" + Environment.NewLine;
									flag = false;
									break;
								case 19:
									this.ParentForm.Txterr.Text += "缺少字段[FUNITID_NUMBER]" + Environment.NewLine;
									flag = false;
									break;
								case 20:
									this.ParentForm.Txterr.Text += "缺少字段[FWTUNITID_NUMBER]" + Environment.NewLine;
									flag = false;
									break;
								case 21:
									this.ParentForm.Txterr.Text += "缺少字段[FCONTRACTNO]" + Environment.NewLine;
									flag = false;
									break;
								case 22:
									this.ParentForm.Txterr.Text += "缺少字段[FDELIVERYDATE]" + Environment.NewLine;
									flag = false;
									break;
								case 23:
									this.ParentForm.Txterr.Text += "缺少字段[FTAXPRICE]" + Environment.NewLine;
									flag = false;
									break;
								case 24:
									this.ParentForm.Txterr.Text += "缺少字段[FTAXRATE]" + Environment.NewLine;
									flag = false;
									break;
								case 25:
									this.ParentForm.Txterr.Text += "缺少字段[FTAXAMOUNT]" + Environment.NewLine;
									flag = false;
									break;
								case 26:
									this.ParentForm.Txterr.Text += "缺少字段[FPRICEUNIT]" + Environment.NewLine;
									flag = false;
									break;
								case 27:
									this.ParentForm.Txterr.Text += "缺少字段[FBILLTYPEID_NUMBER]" + Environment.NewLine;
									flag = false;
									break;
								case 28:
									this.ParentForm.Txterr.Text += "缺少字段[FAUXUNITID_NUMBER]" + Environment.NewLine;
									flag = false;
									break;
								case 29:
									this.ParentForm.Txterr.Text += "缺少字段[FCHECKFOREVALUATE]" + Environment.NewLine;
									flag = false;
									break;
								case 30:
									this.ParentForm.Txterr.Text += "缺少字段[FIMPORTLICENSENO]" + Environment.NewLine;
									flag = false;
									break;
								case 31:
									this.ParentForm.Txterr.Text += "缺少字段[FTERRATE]" + Environment.NewLine;
									flag = false;
									break;
								case 32:
									this.ParentForm.Txterr.Text += "缺少字段[FTBBODYID_NUMBER]" + Environment.NewLine;
									flag = false;
									break;
								case 33:
									this.ParentForm.Txterr.Text += "缺少字段[FPURCHASEDEPTID_NAME]" + Environment.NewLine;
									flag = false;
									break;
								case 34:
									this.ParentForm.Txterr.Text += "缺少字段[FASSTPURCHASERID_NAME]" + Environment.NewLine;
									flag = false;
									break;
								case 35:
									this.ParentForm.Txterr.Text += "缺少字段[FUNITID_DENOMINATOR]" + Environment.NewLine;
									flag = false;
									break;
								case 36:
									this.ParentForm.Txterr.Text += "缺少字段[FUNITID_NUMERATOR]" + Environment.NewLine;
									flag = false;
									break;
								case 37:
									this.ParentForm.Txterr.Text += "缺少字段[FQTY]" + Environment.NewLine;
									flag = false;
									break;
							}
						}
						num++;
					}
					// Columns used later, such as FID, FENTRYSEQ, FBILLTYPE, FBILLTYPEDETAIL and
					// the optional detail columns read by SaveBill, are not part of this check.
					// The table must still contain them, because a data reader's string indexer
					// throws IndexOutOfRangeException for a column name it does not have.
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
				// A failed column check stops here with the error tab (index 2) selected, so no
				// data check or import runs against a table whose shape is wrong.
				if (!flag)
				{
					MessageBox.Show("表格与字段检查发现错误", "表格错误提醒");
					this.ParentForm.MainTabControl.SelectedIndex = 2;
					this.ParentForm.Lb.Text = "";
					this.ParentForm.Lb.Refresh();
					this.ParentForm.Refresh();
				}
				else
				{
					flag = true;
					// The data checks run only when this is true. When it is false, the code goes
					// straight to the import read after setting the "check OK" text.
					if (SessionState.IsApproved)
					{
						OleDbConnection oleDbConnection2 = new OleDbConnection(SessionState.ServerVersion);
						try
						{
							oleDbConnection2.Open();
							// Groups the staging rows by FBILLNO and selects those bill numbers
							// that the HAVING clause flags by comparing the group's row count with
							// [FENTRYSEQ]. A selected bill number is reported only when
							// ErpGateway.ValidateAndLoadView returns false for it.
							object obj = "SELECT [FBILLNO] FROM [" + SessionState.ClientVersion;
							text = string.Concat(new string[]
							{
								Convert.ToString(obj),
								"] GROUP BY FBILLNO HAVING (((Count([FBILLNO]))<>[FENTRYSEQ]))",
								Environment.NewLine,
								"ORDER BY [FBILLNO];"
							});
							oleDbCommand = new OleDbCommand(text, oleDbConnection2);
							oleDbDataReader = oleDbCommand.ExecuteReader();
							while (oleDbDataReader.Read())
							{
								// Lets the form process pending paint and input messages between
								// rows. A long check therefore keeps the window responsive, even
								// though all the work stays on the UI thread.
								Application.DoEvents();
								bool flag2 = ErpGateway.ValidateAndLoadView(Convert.ToString(oleDbDataReader["FBILLNO"]));
								if (!flag2)
								{
									// This is the reporting pattern used by every check below. It
									// appends one line to Txterr, repaints it, switches to the
									// error tab, puts the caret at the end of the text and scrolls
									// there, so the newest problem is always visible.
									TextBox textBox = this.ParentForm.Txterr;
									textBox.Text = string.Concat(new string[]
									{
										textBox.Text,
										"[FBILLNO]:",
										Convert.ToString(oleDbDataReader["FBILLNO"]),
										"[FENTRYSEQ]是否填写一致" + Environment.NewLine
									});
									this.ParentForm.Txterr.Refresh();
									this.ParentForm.MainTabControl.SelectedIndex = 2;
									this.ParentForm.Txterr.Focus();
									this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
									this.ParentForm.Txterr.ScrollToCaret();
									flag = false;
								}
							}
							// Each check reuses oleDbCommand with new CommandText. The previous
							// reader is closed first because an OleDbConnection serving an open
							// data reader cannot run another command until that reader is closed.
							oleDbDataReader.Close();
							// This is the same grouping test as the FBILLNO check, but keyed by
							// FID. A selected FID is reported only when
							// ErpGateway.CheckViewWithAlert returns false for it.
							text = string.Concat(new string[]
							{
								"SELECT FID FROM [",
								SessionState.ClientVersion,
								"]GROUP BY FID HAVING (((Count([FID]))<>[FENTRYSEQ]))",
								Environment.NewLine,
								"ORDER BY [FID];"
							});
							oleDbCommand.CommandText = text;
							oleDbDataReader = oleDbCommand.ExecuteReader();
							while (oleDbDataReader.Read())
							{
								Application.DoEvents();
								bool flag3 = ErpGateway.CheckViewWithAlert(Convert.ToString(oleDbDataReader["FID"]));
								if (!flag3)
								{
									TextBox textBox2 = this.ParentForm.Txterr;
									textBox2.Text = string.Concat(new string[]
									{
										textBox2.Text,
										"[FID]:",
										Convert.ToString(oleDbDataReader["FID"]),
										"[FENTRYSEQ]是否填写一致" + Environment.NewLine
									});
									this.ParentForm.Txterr.Refresh();
									this.ParentForm.MainTabControl.SelectedIndex = 2;
									this.ParentForm.Txterr.Focus();
									this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
									this.ParentForm.Txterr.ScrollToCaret();
									flag = false;
								}
							}
							oleDbDataReader.Close();
							// Selects rows whose FBILLNO length falls outside 1 to 7. For example,
							// a bill number "ABCDEFGH" has length 8 and is selected, while
							// "ABC1234" is not. Each selected row is reported only if
							// ErpGateway.HasMatchingRecord then returns false.
							text = string.Concat(new string[]
							{
								"SELECT [FBILLNO] FROM [",
								SessionState.ClientVersion,
								"] WHERE (((Len([FBILLNO]))>7 Or (Len([FBILLNO]))<1))",
								Environment.NewLine,
								"ORDER BY [FBILLNO];"
							});
							oleDbCommand.CommandText = text;
							oleDbDataReader = oleDbCommand.ExecuteReader();
							while (oleDbDataReader.Read())
							{
								Application.DoEvents();
								// FBILLNO is passed both as the value being checked and as the
								// bill number that identifies the row. The last argument is a
								// value read from IntSettings2, and each check below passes its
								// own IntSettings2 member.
								bool flag4 = ErpGateway.HasMatchingRecord("FBILLNO", Convert.ToString(oleDbDataReader["FBILLNO"]), Convert.ToString(oleDbDataReader["FBILLNO"]), IntSettings2.CacheSize);
								if (!flag4)
								{
									TextBox textBox3 = this.ParentForm.Txterr;
									textBox3.Text = string.Concat(new string[]
									{
										textBox3.Text,
										"[FBILLNO]:",
										Convert.ToString(oleDbDataReader["FBILLNO"]),
										"字节不符合要求" + Environment.NewLine
									});
									this.ParentForm.Txterr.Refresh();
									this.ParentForm.MainTabControl.SelectedIndex = 2;
									this.ParentForm.Txterr.Focus();
									this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
									this.ParentForm.Txterr.ScrollToCaret();
									flag = false;
								}
							}
							oleDbDataReader.Close();
							// Each length check from here on selects FBILLNO together with the
							// checked column, so HasMatchingRecord receives both the column value
							// and the bill it came from. FPAYORGID_NUMBER, FSUPPLIERID_NUMBER,
							// FPURCHASEDEPTID_NUMBER and FPRICETIMEPOINT each allow lengths from 1
							// to 29.
							text = string.Concat(new string[]
							{
								"SELECT [FBILLNO], [FPAYORGID_NUMBER] FROM [",
								SessionState.ClientVersion,
								"] WHERE (((Len([FPAYORGID_NUMBER]))>29 Or (Len([FPAYORGID_NUMBER]))<1))",
								Environment.NewLine,
								"ORDER BY [FBILLNO];"
							});
							oleDbCommand.CommandText = text;
							oleDbDataReader = oleDbCommand.ExecuteReader();
							while (oleDbDataReader.Read())
							{
								Application.DoEvents();
								bool flag5 = ErpGateway.HasMatchingRecord("FPAYORGID_NUMBER", Convert.ToString(oleDbDataReader["FPAYORGID_NUMBER"]), Convert.ToString(oleDbDataReader["FBILLNO"]), IntSettings2.MaxRetryCount);
								if (!flag5)
								{
									TextBox textBox4 = this.ParentForm.Txterr;
									textBox4.Text = string.Concat(new string[]
									{
										textBox4.Text,
										"[FPAYORGID_NUMBER]:",
										Convert.ToString(oleDbDataReader["FPAYORGID_NUMBER"]),
										"字节不符合要求" + Environment.NewLine
									});
									this.ParentForm.Txterr.Refresh();
									this.ParentForm.MainTabControl.SelectedIndex = 2;
									this.ParentForm.Txterr.Focus();
									this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
									this.ParentForm.Txterr.ScrollToCaret();
									flag = false;
								}
							}
							oleDbDataReader.Close();
							text = string.Concat(new string[]
							{
								"SELECT [FBILLNO], [FSUPPLIERID_NUMBER] FROM [",
								SessionState.ClientVersion,
								"] WHERE (((Len([FSUPPLIERID_NUMBER]))>29 Or (Len([FSUPPLIERID_NUMBER]))<1))",
								Environment.NewLine,
								"ORDER BY [FBILLNO];"
							});
							oleDbCommand.CommandText = text;
							oleDbDataReader = oleDbCommand.ExecuteReader();
							while (oleDbDataReader.Read())
							{
								Application.DoEvents();
								bool flag5 = ErpGateway.HasMatchingRecord("FSUPPLIERID_NUMBER", Convert.ToString(oleDbDataReader["FSUPPLIERID_NUMBER"]), Convert.ToString(oleDbDataReader["FBILLNO"]), IntSettings2.TimeoutSeconds);
								if (!flag5)
								{
									TextBox textBox5 = this.ParentForm.Txterr;
									textBox5.Text = string.Concat(new string[]
									{
										textBox5.Text,
										"[FSUPPLIERID_NUMBER]:",
										Convert.ToString(oleDbDataReader["FSUPPLIERID_NUMBER"]),
										"字节不符合要求" + Environment.NewLine
									});
									this.ParentForm.Txterr.Refresh();
									this.ParentForm.MainTabControl.SelectedIndex = 2;
									this.ParentForm.Txterr.Focus();
									this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
									this.ParentForm.Txterr.ScrollToCaret();
									flag = false;
								}
							}
							oleDbDataReader.Close();
							text = string.Concat(new string[]
							{
								"SELECT [FBILLNO], [FPURCHASEDEPTID_NUMBER] FROM [",
								SessionState.ClientVersion,
								"] WHERE (((Len([FPURCHASEDEPTID_NUMBER]))>29 Or (Len([FPURCHASEDEPTID_NUMBER]))<1))",
								Environment.NewLine,
								"ORDER BY [FBILLNO];"
							});
							oleDbCommand.CommandText = text;
							oleDbDataReader = oleDbCommand.ExecuteReader();
							// The status label is switched to the data-checking text here, partway
							// through the checks. The checks that ran before this point show the
							// earlier field-check text.
							this.ParentForm.Lb.Text = "正在检查数据..........";
							this.ParentForm.Lb.Refresh();
							while (oleDbDataReader.Read())
							{
								Application.DoEvents();
								bool flag5 = ErpGateway.HasMatchingRecord("FPURCHASEDEPTID_NUMBER", Convert.ToString(oleDbDataReader["FPURCHASEDEPTID_NUMBER"]), Convert.ToString(oleDbDataReader["FBILLNO"]), IntSettings2.BatchSize);
								if (!flag5)
								{
									TextBox textBox8 = this.ParentForm.Txterr;
									textBox8.Text = string.Concat(new string[]
									{
										textBox8.Text,
										"[FPURCHASEDEPTID_NUMBER]:",
										Convert.ToString(oleDbDataReader["FPURCHASEDEPTID_NUMBER"]),
										"字节不符合要求" + Environment.NewLine
									});
									this.ParentForm.Txterr.Refresh();
									this.ParentForm.MainTabControl.SelectedIndex = 2;
									this.ParentForm.Txterr.Focus();
									this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
									this.ParentForm.Txterr.ScrollToCaret();
									flag = false;
								}
							}
							oleDbDataReader.Close();
							text = string.Concat(new string[]
							{
								"SELECT [FBILLNO], [FPRICETIMEPOINT] FROM [",
								SessionState.ClientVersion,
								"] WHERE (((Len([FPRICETIMEPOINT]))>29 Or (Len([FPRICETIMEPOINT]))<1))",
								Environment.NewLine,
								"ORDER BY [FBILLNO];"
							});
							oleDbCommand.CommandText = text;
							oleDbDataReader = oleDbCommand.ExecuteReader();
							while (oleDbDataReader.Read())
							{
								Application.DoEvents();
								bool flag5 = ErpGateway.HasMatchingRecord("FPRICETIMEPOINT", Convert.ToString(oleDbDataReader["FPRICETIMEPOINT"]), Convert.ToString(oleDbDataReader["FBILLNO"]), IntSettings2.FieldLengthLimit);
								if (!flag5)
								{
									TextBox textBox9 = this.ParentForm.Txterr;
									textBox9.Text = string.Concat(new string[]
									{
										textBox9.Text,
										"[FPRICETIMEPOINT]:",
										Convert.ToString(oleDbDataReader["FPRICETIMEPOINT"]),
										"字节不符合要求" + Environment.NewLine
									});
									this.ParentForm.Txterr.Refresh();
									this.ParentForm.MainTabControl.SelectedIndex = 2;
									this.ParentForm.Txterr.Focus();
									this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
									this.ParentForm.Txterr.ScrollToCaret();
									flag = false;
								}
							}
							oleDbDataReader.Close();
							// This second FSUPPLIERID_NUMBER query uses an upper bound of 250. A
							// value of length 40 is selected by the earlier bound of 29 but not by
							// this one. A value of length 300 is selected by both and can
							// therefore be reported twice.
							text = string.Concat(new string[]
							{
								"SELECT [FBILLNO], [FSUPPLIERID_NUMBER] FROM [",
								SessionState.ClientVersion,
								"] WHERE (((Len([FSUPPLIERID_NUMBER]))>250 Or (Len([FSUPPLIERID_NUMBER]))<1))",
								Environment.NewLine,
								"ORDER BY [FBILLNO];"
							});
							oleDbCommand.CommandText = text;
							oleDbDataReader = oleDbCommand.ExecuteReader();
							while (oleDbDataReader.Read())
							{
								Application.DoEvents();
								bool flag5 = ErpGateway.HasMatchingRecord("FSUPPLIERID_NUMBER", Convert.ToString(oleDbDataReader["FSUPPLIERID_NUMBER"]), Convert.ToString(oleDbDataReader["FBILLNO"]), IntSettings2.PollIntervalMs);
								if (!flag5)
								{
									TextBox textBox10 = this.ParentForm.Txterr;
									textBox10.Text = string.Concat(new string[]
									{
										textBox10.Text,
										"[FSUPPLIERID_NUMBER]:",
										Convert.ToString(oleDbDataReader["FSUPPLIERID_NUMBER"]),
										"字节不符合要求" + Environment.NewLine
									});
									this.ParentForm.Txterr.Refresh();
									this.ParentForm.MainTabControl.SelectedIndex = 2;
									this.ParentForm.Txterr.Focus();
									this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
									this.ParentForm.Txterr.ScrollToCaret();
									flag = false;
								}
							}
							oleDbDataReader.Close();
							// FEXCHANGETYPE allows 1 to 1000 characters, FPAYORGID_NAME 1 to 120,
							// FSUPPLIERID_NAME 1 to 510, FCURRENCYID_NUMBER 1 to 10,
							// FBILLTYPEID_NUMBER 1 to 250 and FQTY 1 to 23. In every case, a
							// longer value or one of length zero selects the row.
							text = string.Concat(new string[]
							{
								"SELECT [FBILLNO], [FEXCHANGETYPE] FROM [",
								SessionState.ClientVersion,
								"] WHERE (((Len([FEXCHANGETYPE]))>1000 Or (Len([FEXCHANGETYPE]))<1))",
								Environment.NewLine,
								"ORDER BY [FBILLNO];"
							});
							oleDbCommand.CommandText = text;
							oleDbDataReader = oleDbCommand.ExecuteReader();
							while (oleDbDataReader.Read())
							{
								Application.DoEvents();
								bool flag5 = ErpGateway.HasMatchingRecord("FEXCHANGETYPE", Convert.ToString(oleDbDataReader["FEXCHANGETYPE"]), Convert.ToString(oleDbDataReader["FBILLNO"]), IntSettings2.FieldLengthLimit);
								if (!flag5)
								{
									TextBox textBox11 = this.ParentForm.Txterr;
									textBox11.Text = string.Concat(new string[]
									{
										textBox11.Text,
										"[FEXCHANGETYPE]:",
										Convert.ToString(oleDbDataReader["FEXCHANGETYPE"]),
										"字节不符合要求" + Environment.NewLine
									});
									this.ParentForm.Txterr.Refresh();
									this.ParentForm.MainTabControl.SelectedIndex = 2;
									this.ParentForm.Txterr.Focus();
									this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
									this.ParentForm.Txterr.ScrollToCaret();
									flag = false;
								}
							}
							oleDbDataReader.Close();
							text = string.Concat(new string[]
							{
								"SELECT [FBILLNO], [FPAYORGID_NAME] FROM [",
								SessionState.ClientVersion,
								"] WHERE (((Len([FPAYORGID_NAME]))>120 Or (Len([FPAYORGID_NAME]))<1))",
								Environment.NewLine,
								"ORDER BY [FBILLNO];"
							});
							oleDbCommand.CommandText = text;
							oleDbDataReader = oleDbCommand.ExecuteReader();
							while (oleDbDataReader.Read())
							{
								Application.DoEvents();
								bool flag5 = ErpGateway.HasMatchingRecord("FPAYORGID_NAME", Convert.ToString(oleDbDataReader["FPAYORGID_NAME"]), Convert.ToString(oleDbDataReader["FBILLNO"]), IntSettings2.FieldLengthLimit);
								if (!flag5)
								{
									TextBox textBox12 = this.ParentForm.Txterr;
									textBox12.Text = string.Concat(new string[]
									{
										textBox12.Text,
										"[FPAYORGID_NAME]:",
										Convert.ToString(oleDbDataReader["FPAYORGID_NAME"]),
										"字节不符合要求" + Environment.NewLine
									});
									this.ParentForm.Txterr.Refresh();
									this.ParentForm.MainTabControl.SelectedIndex = 2;
									this.ParentForm.Txterr.Focus();
									this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
									this.ParentForm.Txterr.ScrollToCaret();
									flag = false;
								}
							}
							oleDbDataReader.Close();
							text = string.Concat(new string[]
							{
								"SELECT [FBILLNO], [FSUPPLIERID_NAME] FROM [",
								SessionState.ClientVersion,
								"] WHERE (((Len([FSUPPLIERID_NAME]))>510 Or (Len([FSUPPLIERID_NAME]))<1))",
								Environment.NewLine,
								"ORDER BY [FBILLNO];"
							});
							oleDbCommand.CommandText = text;
							oleDbDataReader = oleDbCommand.ExecuteReader();
							while (oleDbDataReader.Read())
							{
								Application.DoEvents();
								bool flag5 = ErpGateway.HasMatchingRecord("FSUPPLIERID_NAME", Convert.ToString(oleDbDataReader["FSUPPLIERID_NAME"]), Convert.ToString(oleDbDataReader["FBILLNO"]), IntSettings2.FieldLengthLimit);
								if (!flag5)
								{
									TextBox textBox13 = this.ParentForm.Txterr;
									textBox13.Text = string.Concat(new string[]
									{
										textBox13.Text,
										"[FSUPPLIERID_NAME]:",
										Convert.ToString(oleDbDataReader["FSUPPLIERID_NAME"]),
										"字节不符合要求" + Environment.NewLine
									});
									this.ParentForm.Txterr.Refresh();
									this.ParentForm.MainTabControl.SelectedIndex = 2;
									this.ParentForm.Txterr.Focus();
									this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
									this.ParentForm.Txterr.ScrollToCaret();
									flag = false;
								}
							}
							oleDbDataReader.Close();
							text = string.Concat(new string[]
							{
								"SELECT [FBILLNO], [FCURRENCYID_NUMBER] FROM [",
								SessionState.ClientVersion,
								"] WHERE (((Len([FCURRENCYID_NUMBER]))>10 Or (Len([FCURRENCYID_NUMBER]))<1))",
								Environment.NewLine,
								"ORDER BY [FBILLNO];"
							});
							oleDbCommand.CommandText = text;
							oleDbDataReader = oleDbCommand.ExecuteReader();
							while (oleDbDataReader.Read())
							{
								Application.DoEvents();
								bool flag5 = ErpGateway.HasMatchingRecord("FCURRENCYID_NUMBER", Convert.ToString(oleDbDataReader["FCURRENCYID_NUMBER"]), Convert.ToString(oleDbDataReader["FBILLNO"]), IntSettings2.FieldLengthLimit);
								if (!flag5)
								{
									TextBox textBox14 = this.ParentForm.Txterr;
									textBox14.Text = string.Concat(new string[]
									{
										textBox14.Text,
										"[FCURRENCYID_NUMBER]:",
										Convert.ToString(oleDbDataReader["FCURRENCYID_NUMBER"]),
										"字节不符合要求" + Environment.NewLine
									});
									this.ParentForm.Txterr.Refresh();
									this.ParentForm.MainTabControl.SelectedIndex = 2;
									this.ParentForm.Txterr.Focus();
									this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
									this.ParentForm.Txterr.ScrollToCaret();
									flag = false;
								}
							}
							oleDbDataReader.Close();
							text = string.Concat(new string[]
							{
								"SELECT [FBILLNO], [FBILLTYPEID_NUMBER] FROM [",
								SessionState.ClientVersion,
								"] WHERE (((Len([FBILLTYPEID_NUMBER]))>250 Or (Len([FBILLTYPEID_NUMBER]))<1))",
								Environment.NewLine,
								"ORDER BY [FBILLNO];"
							});
							oleDbCommand.CommandText = text;
							oleDbDataReader = oleDbCommand.ExecuteReader();
							while (oleDbDataReader.Read())
							{
								Application.DoEvents();
								bool flag5 = ErpGateway.HasMatchingRecord("FBILLTYPEID_NUMBER", Convert.ToString(oleDbDataReader["FBILLTYPEID_NUMBER"]), Convert.ToString(oleDbDataReader["FBILLNO"]), IntSettings2.RetryDelayMs);
								if (!flag5)
								{
									TextBox textBox15 = this.ParentForm.Txterr;
									textBox15.Text = string.Concat(new string[]
									{
										textBox15.Text,
										"[FBILLTYPEID_NUMBER]:",
										Convert.ToString(oleDbDataReader["FBILLTYPEID_NUMBER"]),
										"字节不符合要求" + Environment.NewLine
									});
									this.ParentForm.Txterr.Refresh();
									this.ParentForm.MainTabControl.SelectedIndex = 2;
									this.ParentForm.Txterr.Focus();
									this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
									this.ParentForm.Txterr.ScrollToCaret();
									flag = false;
								}
							}
							oleDbDataReader.Close();
							text = string.Concat(new string[]
							{
								"SELECT [FBILLNO], [FQTY] FROM [",
								SessionState.ClientVersion,
								"] WHERE (((Len([FQTY]))>23 Or (Len([FQTY]))<1))",
								Environment.NewLine,
								"ORDER BY [FBILLNO];"
							});
							oleDbCommand.CommandText = text;
							oleDbDataReader = oleDbCommand.ExecuteReader();
							while (oleDbDataReader.Read())
							{
								Application.DoEvents();
								bool flag5 = ErpGateway.HasMatchingRecord("FQTY", Convert.ToString(oleDbDataReader["FQTY"]), Convert.ToString(oleDbDataReader["FBILLNO"]), IntSettings2.NumericLengthLimit);
								if (!flag5)
								{
									TextBox textBox16 = this.ParentForm.Txterr;
									textBox16.Text = string.Concat(new string[]
									{
										textBox16.Text,
										"[FQTY]:",
										Convert.ToString(oleDbDataReader["FQTY"]),
										"字节不符合要求" + Environment.NewLine
									});
									this.ParentForm.Txterr.Refresh();
									this.ParentForm.MainTabControl.SelectedIndex = 2;
									this.ParentForm.Txterr.Focus();
									this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
									this.ParentForm.Txterr.ScrollToCaret();
									flag = false;
								}
							}
							oleDbDataReader.Close();
							// This query has no WHERE clause, so every staging row is checked. A
							// bill with three rows whose FEXCHANGETYPE gets 0 from
							// ErpGateway.QueryFirstInt therefore adds three lines to Txterr.
							text = string.Concat(new string[]
							{
								"SELECT [FBILLNO], [FEXCHANGETYPE] FROM [",
								SessionState.ClientVersion,
								"]",
								Environment.NewLine,
								"ORDER BY [FBILLNO];"
							});
							oleDbCommand.CommandText = text;
							oleDbDataReader = oleDbCommand.ExecuteReader();
							while (oleDbDataReader.Read())
							{
								Application.DoEvents();
								int num4 = ErpGateway.QueryFirstInt(Convert.ToString(oleDbDataReader["FEXCHANGETYPE"]));
								if (num4 == 0)
								{
									TextBox textBox17 = this.ParentForm.Txterr;
									textBox17.Text = string.Concat(new string[]
									{
										textBox17.Text,
										"[FEXCHANGETYPE]:",
										Convert.ToString(oleDbDataReader["FEXCHANGETYPE"]),
										"不存在" + Environment.NewLine
									});
									this.ParentForm.Txterr.Refresh();
									this.ParentForm.MainTabControl.SelectedIndex = 2;
									this.ParentForm.Txterr.Focus();
									this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
									this.ParentForm.Txterr.ScrollToCaret();
									flag = false;
								}
							}
							oleDbDataReader.Close();
							oleDbConnection2.Close();
						}
						finally
						{
							if (oleDbConnection2 != null)
							{
								((IDisposable)oleDbConnection2).Dispose();
							}
						}
						// Any data-check failure ends the run here, after the connection has been
						// disposed, and nothing is imported.
						if (!flag)
						{
							MessageBox.Show("数据检查发现错误", "数据错误提醒");
							this.ParentForm.MainTabControl.SelectedIndex = 2;
							this.ParentForm.Lb.Text = "";
							this.ParentForm.Lb.Refresh();
							this.ParentForm.Refresh();
							return;
						}
					}
					// This replaces the whole TxtAbort text. It is also set when IsApproved is
					// false and no data check ran, and SaveBill failures later append to this same
					// box.
					this.ParentForm.TxtAbort.Text = "数据检查OK";
					// The oleDbConnection variable is reassigned here. The first connection was
					// already disposed by the earlier finally block, and this new one is disposed
					// by the finally block below.
					oleDbConnection = new OleDbConnection(SessionState.ServerVersion);
					try
					{
						oleDbConnection.Open();
						// Ordering by FDATE means bills are posted in date order. A bill key is
						// handed to SaveBill when its first row appears in this order.
						text = "SELECT * FROM [" + SessionState.ClientVersion + "]";
						text += " ORDER BY FDATE";
						oleDbCommand = new OleDbCommand(text, oleDbConnection);
						oleDbDataReader = oleDbCommand.ExecuteReader();
						dataTable = new DataTable();
						// The table is read twice. The first pass is loaded into a DataTable only
						// to count rows for the progress bar. ExecuteReader then runs the same
						// query again to stream the rows one at a time.
						dataTable.Load(oleDbDataReader);
						this.RowCount = dataTable.Rows.Count;
						dataTable.Dispose();
						oleDbDataReader = oleDbCommand.ExecuteReader();
						// When the table is empty, the progress bar stays hidden and the loop
						// below does not run, so no SaveBill call is made.
						if (this.RowCount > 0)
						{
							this.ParentForm.ProgressIndicator.Maximum = this.RowCount;
							this.ParentForm.ProgressIndicator.Visible = true;
							this.ParentForm.Lb.Visible = true;
						}
						// The shared dirty flag is cleared before posting starts, whatever any
						// SaveBill call returns afterwards.
						SessionState.IsDirty = false;
						// This is a 1-based row counter. It ends equal to RowCount after the last
						// row, which matches the progress bar maximum set above.
						int num3 = 1;
						// SaveBill is called once per distinct set of bill keys, and each call
						// carries every line that shares those keys. The value SaveBill returns is
						// ignored, so a failed save does not stop the loop.
						HashSet<string> postedBills = new HashSet<string>();
						while (oleDbDataReader.Read())
						{
							// Progress is counted in staging rows, not in bills. A bill with five
							// rows advances the bar five steps, but only its first row triggers a
							// save.
							this.ParentForm.Lb.Text = "正在转换数据" + Convert.ToString(num3) + "/" + Convert.ToString(this.RowCount) + " ...";
							this.ParentForm.Lb.Refresh();
							this.ParentForm.ProgressIndicator.Value = num3;
							this.ParentForm.ProgressIndicator.Refresh();
							Application.DoEvents();
							// Joins the four columns that SaveBill filters on. For example, type
							// "T1", org "100", an empty FDATE and FID 5 give "T1|100||5".
							// Convert.ToString turns DBNull into an empty string, so empty cells
							// still produce a key. Rows that differ only in other columns share a
							// key and are sent together.
							string billKey = Convert.ToString(oleDbDataReader["FBILLTYPEID_NUMBER"]) + "|" + Convert.ToString(oleDbDataReader["FRECEIVEORGNUMBER"]) + "|" + Convert.ToString(oleDbDataReader["FDATE"]) + "|" + Convert.ToString(oleDbDataReader["FID"]);
							// HashSet.Add returns false for a key it already holds, so rows after
							// the first for the same bill only advance the progress bar.
							if (postedBills.Add(billKey))
							{
								// Only the first row of a key supplies FBILLTYPE, FBILLTYPEDETAIL,
								// ID and FRECEIVEORGNAME. SaveBill re-reads every row for the key
								// itself. Convert.ToInt16 and Convert.ToInt32 throw
								// InvalidCastException on DBNull, so an empty cell in those
								// columns ends the loop with an exception, and the finally block
								// still disposes the connection.
								this.SaveBill(Convert.ToString(oleDbDataReader["FBILLTYPEID_NUMBER"]), Convert.ToInt16(oleDbDataReader["FBILLTYPE"]), Convert.ToInt16(oleDbDataReader["FBILLTYPEDETAIL"]), Convert.ToString(oleDbDataReader["FDATE"]), Convert.ToString(oleDbDataReader["FRECEIVEORGNUMBER"]), Convert.ToInt32(oleDbDataReader["ID"]), Convert.ToInt32(oleDbDataReader["FID"]), Convert.ToString(oleDbDataReader["FRECEIVEORGNAME"]));
							}
							this.ParentForm.Refresh();
							num3++;
						}
						// These lines run only when the read loop finishes without an exception.
						// The progress bar is hidden and the label shows the completion text even
						// if some SaveBill calls returned false.
						this.ParentForm.ProgressIndicator.Visible = false;
						this.ParentForm.Lb.Text = "数据转换完成";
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
			}
		}

		/// <summary>
		/// A staging cell as a number; an empty cell (DBNull) counts as 0, as Convert.ToDouble counts
		/// null.
		/// </summary>
		private static double CellToDouble(object value)
		{
			return value is DBNull ? 0.0 : Convert.ToDouble(value);
		}

		/// <summary>
		/// Sends one save request for the bill identified by type, receiving org, date and id, then
		/// submits and audits it if the save succeeds. Returns true only when the save, submit and
		/// audit succeed. It returns false when the login fails or any of them is rejected.
		/// </summary>
		private bool SaveBill(string billTypeNumber, short billType, short billTypeDetail, string billDate, string orgNumber, int id, int fid, string orgName)
		{
			// Starts a log line with the time, bill type, type detail and ID. On success the same
			// line is finished with the bill's details and a newline.
			this.ParentForm.txtlog.Text = this.ParentForm.txtlog.Text + Convert.ToString(DateTime.Now) + " ID:" + Convert.ToString(billType) + " FBILLTYPEDETAIL:" + Convert.ToString(billTypeDetail) + " FINTERID:" + Convert.ToString(id) + " FTRANTYPE:";
			// Each bill opens its own connection rather than sharing the one RunSync is reading
			// from, because that connection is busy serving RunSync's open reader.
			OleDbConnection oleDbConnection = new OleDbConnection(SessionState.ServerVersion);
			bool result;
			try
			{
				oleDbConnection.Open();
				string text = "SELECT * FROM [" + SessionState.ClientVersion + "]";
				// OleDb binds parameters by position, not by name, so the four AddWithValue calls
				// must stay in the same order as the "?" marks. The fourth marker is compared
				// against FID and is bound to the fid argument.
				text = text + " WHERE FBILLTYPEID_NUMBER=?" + " AND FRECEIVEORGNUMBER=?" + " AND FDATE=?" + " AND FID=?";
				OleDbCommand oleDbCommand = new OleDbCommand(text, oleDbConnection);
				// A null key value is replaced with an empty string, so each of the four
				// positional parameters always has a value bound to it.
				oleDbCommand.Parameters.AddWithValue("@FBILLTYPEID_NUMBER", billTypeNumber ?? "");
				oleDbCommand.Parameters.AddWithValue("@FRECEIVEORGNUMBER", orgNumber ?? "");
				oleDbCommand.Parameters.AddWithValue("@FDATE", billDate ?? "");
				oleDbCommand.Parameters.AddWithValue("@FID", fid);
				// This reader is opened before the login attempt but is read only in the
				// successful-login branch. A failed login leaves it unread, and it is released
				// when the connection is disposed.
				OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
				// A new API client is created and logged in for every bill. A run that posts 50
				// bills therefore performs 50 logins.
				K3CloudApiClient cloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
				string loginResult = cloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
				// The login reply must be JSON with a LoginResultType field. JObject.Parse throws
				// on any other text, and that exception leaves this method through the finally
				// block.
				int loginResultType = JObject.Parse(loginResult)["LoginResultType"].Value<int>();
				// 1 is the only login result accepted here. Any other value writes an error line
				// and returns false.
				if (loginResultType == 1)
				{
					// All save, submit and audit calls in this method use this one form id.
					string formid = "PUR_RequisitionBill";
					// jarray stays empty and becomes NeedUpDateFields. The array list becomes
					// NeedReturnFields and holds a single FIsEntrySelect flag.
					JArray jarray = new JArray();
					JArray array = new JArray();
					JObject jobject = new JObject();
					jobject.Add("FIsEntrySelect", "true");
					array.Add(jobject);
					string value = "false";
					string value2 = "";
					string value3 = "true";
					string value4 = "true";
					string value5 = "true";
					string value6 = "true";
					string value7 = "true";
					string value8 = "";
					string value9 = "";
					// This is the outer request object for the save call. The option flags go in
					// now as strings, and the "Model" property holding the bill is added after
					// every entry has been built.
					JObject jobject8 = new JObject();
					jobject8.Add("NeedUpDateFields", jarray);
					jobject8.Add("NeedReturnFields", array);
					jobject8.Add("IsDeleteEntry", value);
					jobject8.Add("SubSystemId", value2);
					jobject8.Add("IsVerifyBaseDataField", value3);
					jobject8.Add("IsEntryBatchFill", value4);
					jobject8.Add("ValidateFlag", value5);
					jobject8.Add("NumberSearch", value6);
					jobject8.Add("IsAutoAdjustField", value7);
					jobject8.Add("InterationFlags", value8);
					jobject8.Add("IgnoreInterationFlag", value9);
					// This is the bill header. Its FID is always sent as 0, and the staging fid is
					// sent separately as FSOURCEFID.
					JObject jobject2 = new JObject();
					int num = 0;
					jobject2.Add("FID", num);
					JObject jobject10 = new JObject();
					string value10 = billTypeNumber;
					jobject10.Add("FNumber", value10);
					jobject2.Add("FBILLTYPEID", jobject10);
					string value11 = billDate;
					string value12 = billDate;
					jobject2.Add("FDATE", value11);
					jobject2.Add("FDELIVERYDATE", value12);
					JObject jobject11 = new JObject();
					value10 = orgNumber;
					jobject11.Add("FNumber", value10);
					jobject2.Add("FPAYORGID", jobject11);
					int value13 = id;
					int value14 = fid;
					bool flag2 = false;
					// Convert.ToDateTime parses billDate with the current culture. A value it
					// cannot parse throws FormatException here, before any entry is built, and the
					// connection is still disposed by the finally block.
					int year = Convert.ToDateTime(billDate).Year;
					string value15 = "接口导入";
					// The staging ID is written to both FISINIT and FSOURCEID, and the staging fid
					// to FSOURCEFID. FMRPCLOSE is sent as false, and FNOTE is a fixed text rather
					// than the row's FNOTE.
					jobject2.Add("FISINIT", value13);
					jobject2.Add("FSOURCEFID", value14);
					jobject2.Add("FMRPCLOSE", flag2);
					jobject2.Add("FYEAR", year);
					jobject2.Add("FNOTE", value15);
					jobject2.Add("FSOURCEID", id);
					JObject jobject12 = new JObject();
					// The currency number is a fixed constant. The staging FCURRENCYID_NUMBER
					// column is only length-checked in RunSync and is not sent.
					value10 = "PRE001";
					jobject12.Add("FNumber", value10);
					jobject2.Add("FCURRENCYID", jobject12);
					int month = Convert.ToDateTime(billDate).Month;
					bool flag3 = false;
					jobject2.Add("FMONTH", month);
					JObject jobject13 = new JObject();
					// The receiving org is sent by id, not by number. ErpGateway.QueryFirstInt
					// looks the id up from the FRECEIVEORGNAME value that RunSync took from the
					// bill's first row.
					int orgId = ErpGateway.QueryFirstInt(orgName);
					jobject13.Add("FORGID", orgId);
					jobject2.Add("FRECEIVEORGID", jobject13);
					jobject2.Add("FCHECKFOREVALUATE", flag3);
					JArray jarray4 = new JArray();
					// Each staging row that matches the four keys becomes one entry in
					// FentityDetail. When the query matches no rows, the save is still sent with
					// an empty entry list.
					while (oleDbDataReader.Read())
					{
						JObject jobject3 = new JObject();
						// Apostrophes are removed from the bill number, so "A'B" is sent as "AB".
						// The serialized JSON is stripped of apostrophes again before sending.
						string value16 = Convert.ToString(oleDbDataReader["FBILLNO"]).Replace("'", "");
						jobject3.Add("FBILLNO", value16);
						JObject jobject4 = new JObject();
						// The FMATERIALID number is taken from the FMATERIALID_NUMBER column.
						value10 = Convert.ToString(oleDbDataReader["FMATERIALID_NUMBER"]);
						jobject4.Add("FNumber", value10);
						jobject3.Add("FMATERIALID", jobject4);
						// The FMaterialStable object is added only when at least one of these 21
						// columns is non-empty after Convert.ToString, which turns DBNull into an
						// empty string. A row whose 21 columns are all empty gets no
						// FMaterialStable property at all.
						if (Convert.ToString(oleDbDataReader["FLOT"]) != "" || Convert.ToString(oleDbDataReader["MTONO"]) != "" || Convert.ToString(oleDbDataReader["FSALEORDERNO"]) != "" || Convert.ToString(oleDbDataReader["FAPPROVENO"]) != "" || Convert.ToString(oleDbDataReader["FPROJECTNO"]) != "" || Convert.ToString(oleDbDataReader["FCHECKSTATUS"]) != "" || Convert.ToString(oleDbDataReader["FSUPPLIERLOTNO"]) != "" || Convert.ToString(oleDbDataReader["FNOTE"]) != "" || Convert.ToString(oleDbDataReader["FMEMO"]) != "" || Convert.ToString(oleDbDataReader["FCONTRACTNO"]) != "" || Convert.ToString(oleDbDataReader["FCUSTOMID"]) != "" || Convert.ToString(oleDbDataReader["FCANNO"]) != "" || Convert.ToString(oleDbDataReader["FVALIDDATE"]) != "" || Convert.ToString(oleDbDataReader["FDATE2"]) != "" || Convert.ToString(oleDbDataReader["FBATCHINDEX"]) != "" || Convert.ToString(oleDbDataReader["FCARRIERID"]) != "" || Convert.ToString(oleDbDataReader["FCONTAINERID"]) != "" || Convert.ToString(oleDbDataReader["FINVENTORYBASEUNITID"]) != "" || Convert.ToString(oleDbDataReader["FINVENTORYQTY"]) != "" || Convert.ToString(oleDbDataReader["FPRODUCTIONDATE"]) != "" || Convert.ToString(oleDbDataReader["FEXPIRYDATE"]) != "")
						{
							JObject jobject5 = new JObject();
							// Every property added below wraps its value in an object of the form
							// {"FNumber": value}. That includes the first one, which is itself
							// named FNumber, so a lot value "L1" is sent as
							// "FNumber":{"FNumber":"L1"}.
							if (Convert.ToString(oleDbDataReader["FLOT"]) != "")
							{
								value10 = Convert.ToString(oleDbDataReader["FLOT"]);
								jobject5.Add("FNumber", new JObject
								{
									{
										"FNumber",
										value10
									}
								});
							}
							if (Convert.ToString(oleDbDataReader["FSALEORDERNO"]) != "")
							{
								value10 = Convert.ToString(oleDbDataReader["FSALEORDERNO"]);
								jobject5.Add("FDetailField1", new JObject
								{
									{
										"FNumber",
										value10
									}
								});
							}
							if (Convert.ToString(oleDbDataReader["FCUSTOMID"]) != "")
							{
								value10 = Convert.ToString(oleDbDataReader["FCUSTOMID"]);
								jobject5.Add("FCustId", new JObject
								{
									{
										"FNumber",
										value10
									}
								});
							}
							if (Convert.ToString(oleDbDataReader["MTONO"]) != "")
							{
								value10 = Convert.ToString(oleDbDataReader["MTONO"]);
								jobject5.Add("FMtoNo", new JObject
								{
									{
										"FNumber",
										value10
									}
								});
							}
							if (Convert.ToString(oleDbDataReader["FCANNO"]) != "")
							{
								value10 = Convert.ToString(oleDbDataReader["FCANNO"]);
								jobject5.Add("FCanNo", new JObject
								{
									{
										"FNumber",
										value10
									}
								});
							}
							if (Convert.ToString(oleDbDataReader["FAPPROVENO"]) != "")
							{
								value10 = Convert.ToString(oleDbDataReader["FAPPROVENO"]);
								jobject5.Add("FApproveNo", new JObject
								{
									{
										"FNumber",
										value10
									}
								});
							}
							if (Convert.ToString(oleDbDataReader["FPROJECTNO"]) != "")
							{
								value10 = Convert.ToString(oleDbDataReader["FPROJECTNO"]);
								jobject5.Add("FProjectNo", new JObject
								{
									{
										"FNumber",
										value10
									}
								});
							}
							if (Convert.ToString(oleDbDataReader["FCHECKSTATUS"]) != "")
							{
								value10 = Convert.ToString(oleDbDataReader["FCHECKSTATUS"]);
								jobject5.Add("F_CHECKSTATUS", new JObject
								{
									{
										"FNumber",
										value10
									}
								});
							}
							if (Convert.ToString(oleDbDataReader["FSUPPLIERLOTNO"]) != "")
							{
								value10 = Convert.ToString(oleDbDataReader["FSUPPLIERLOTNO"]);
								jobject5.Add("FSupplierLotNo", new JObject
								{
									{
										"FNumber",
										value10
									}
								});
							}
							if (Convert.ToString(oleDbDataReader["FNOTE"]) != "")
							{
								value10 = Convert.ToString(oleDbDataReader["FNOTE"]);
								jobject5.Add("FDetailNote", new JObject
								{
									{
										"FNumber",
										value10
									}
								});
							}
							if (Convert.ToString(oleDbDataReader["FMEMO"]) != "")
							{
								value10 = Convert.ToString(oleDbDataReader["FMEMO"]);
								jobject5.Add("FDEMO", new JObject
								{
									{
										"FNumber",
										value10
									}
								});
							}
							if (Convert.ToString(oleDbDataReader["FVALIDDATE"]) != "")
							{
								value10 = Convert.ToString(oleDbDataReader["FVALIDDATE"]);
								jobject5.Add("FValiDate", new JObject
								{
									{
										"FNumber",
										value10
									}
								});
							}
							if (Convert.ToString(oleDbDataReader["FDATE2"]) != "")
							{
								value10 = Convert.ToString(oleDbDataReader["FDATE2"]);
								jobject5.Add("F_Date2", new JObject
								{
									{
										"FNumber",
										value10
									}
								});
							}
							if (Convert.ToString(oleDbDataReader["FBATCHINDEX"]) != "")
							{
								value10 = Convert.ToString(oleDbDataReader["FBATCHINDEX"]);
								jobject5.Add("F_BatchIndex", new JObject
								{
									{
										"FNumber",
										value10
									}
								});
							}
							if (Convert.ToString(oleDbDataReader["FCARRIERID"]) != "")
							{
								value10 = Convert.ToString(oleDbDataReader["FCARRIERID"]);
								jobject5.Add("F_CarrierId", new JObject
								{
									{
										"FNumber",
										value10
									}
								});
							}
							if (Convert.ToString(oleDbDataReader["FCONTAINERID"]) != "")
							{
								value10 = Convert.ToString(oleDbDataReader["FCONTAINERID"]);
								jobject5.Add("F_ContainerId", new JObject
								{
									{
										"FNumber",
										value10
									}
								});
							}
							if (Convert.ToString(oleDbDataReader["FINVENTORYBASEUNITID"]) != "")
							{
								value10 = Convert.ToString(oleDbDataReader["FINVENTORYBASEUNITID"]);
								jobject5.Add("F_InventoryUnitId", new JObject
								{
									{
										"FNumber",
										value10
									}
								});
							}
							if (Convert.ToString(oleDbDataReader["FINVENTORYQTY"]) != "")
							{
								value10 = Convert.ToString(oleDbDataReader["FINVENTORYQTY"]);
								jobject5.Add("F_InventoryQuantity", new JObject
								{
									{
										"FNumber",
										value10
									}
								});
							}
							if (Convert.ToString(oleDbDataReader["FPRODUCTIONDATE"]) != "")
							{
								value10 = Convert.ToString(oleDbDataReader["FPRODUCTIONDATE"]);
								jobject5.Add("F_ProductDate", new JObject
								{
									{
										"FNumber",
										value10
									}
								});
							}
							if (Convert.ToString(oleDbDataReader["FEXPIRYDATE"]) != "")
							{
								value10 = Convert.ToString(oleDbDataReader["FEXPIRYDATE"]);
								jobject5.Add("F_Validdate", new JObject
								{
									{
										"FNumber",
										value10
									}
								});
							}
							// FPROJECTNO and FNOTE are each written a second time under a
							// different property name, FProjectNo2 and FNote. JObject.Add throws
							// on a duplicate property name, so these names must stay different
							// from FProjectNo and FDetailNote.
							if (Convert.ToString(oleDbDataReader["FPROJECTNO"]) != "")
							{
								value10 = Convert.ToString(oleDbDataReader["FPROJECTNO"]);
								jobject5.Add("FProjectNo2", new JObject
								{
									{
										"FNumber",
										value10
									}
								});
							}
							if (Convert.ToString(oleDbDataReader["FNOTE"]) != "")
							{
								value10 = Convert.ToString(oleDbDataReader["FNOTE"]);
								jobject5.Add("FNote", new JObject
								{
									{
										"FNumber",
										value10
									}
								});
							}
							if (Convert.ToString(oleDbDataReader["FCONTRACTNO"]) != "")
							{
								value10 = Convert.ToString(oleDbDataReader["FCONTRACTNO"]);
								jobject5.Add("FContractNo", new JObject
								{
									{
										"FNumber",
										value10
									}
								});
							}
							// The detail object is attached only inside the guarded block, so its
							// presence depends on the combined check above and not on any single
							// column.
							jobject3.Add("FMaterialStable", jobject5);
						}
						// The FWWTUNITIDBILLNO unit is taken from the FWTUNITID_NUMBER column. The
						// stock is always the fixed number set next, whatever the row holds.
						JObject jobject9 = new JObject();
						value10 = Convert.ToString(oleDbDataReader["FWTUNITID_NUMBER"]);
						jobject9.Add("FNumber", value10);
						jobject3.Add("FWWTUNITIDBILLNO", jobject9);
						JObject jobject6 = new JObject();
						value10 = "CK001";
						jobject6.Add("FNumber", value10);
						jobject3.Add("FSTOCKID", jobject6);
						// An empty FQTY cell counts as 0 through CellToDouble, so FZBQTY is always
						// present as a number.
						double num3 = CellToDouble(oleDbDataReader["FQTY"]);
						jobject3.Add("FZBQTY", num3);
						// FQTY picks which weight field is sent. For example, FQTY 5 sends
						// FWEIGHT, while FQTY 0 or empty sends FGrossWeight instead.
						// FAUXQTYCONVERTNUM is sent in both cases.
						if (CellToDouble(oleDbDataReader["FQTY"]) != 0.0)
						{
							// The unit, auxiliary quantity and unit price are added only when
							// FQTYSTOCK is non-zero. The unit number comes from the FQTYBILLNO
							// column. For example, FQTY 5 with FQTYSTOCK 0 sends FZBQTY,
							// FAUXQTYCONVERTNUM and FWEIGHT but no FUnitID.
							if (CellToDouble(oleDbDataReader["FQTYSTOCK"]) != 0.0)
							{
								JObject jobject7 = new JObject();
								string value38 = Convert.ToString(oleDbDataReader["FQTYBILLNO"]);
								jobject7.Add("FNumber", value38);
								jobject3.Add("FUnitID", jobject7);
								double num6 = CellToDouble(oleDbDataReader["FAUXQTY"]);
								jobject3.Add("FAUXQTY", num6);
								double num7 = CellToDouble(oleDbDataReader["FAUXPRICEPERUNIT"]);
								jobject3.Add("FAUXPRICEPERUNIT", num7);
							}
							double num8 = CellToDouble(oleDbDataReader["FAUXQTYCONVERTNUM"]);
							jobject3.Add("FAUXQTYCONVERTNUM", num8);
							double num5 = CellToDouble(oleDbDataReader["FWEIGHT"]);
							jobject3.Add("FWEIGHT", num5);
						}
						else
						{
							if (CellToDouble(oleDbDataReader["FQTYSTOCK"]) != 0.0)
							{
								JObject jobject7 = new JObject();
								string value48 = Convert.ToString(oleDbDataReader["FQTYBILLNO"]);
								jobject7.Add("FNumber", value48);
								jobject3.Add("FUnitID", jobject7);
								double num6 = CellToDouble(oleDbDataReader["FAUXQTY"]);
								jobject3.Add("FAUXQTY", num6);
								double num7 = CellToDouble(oleDbDataReader["FAUXPRICEPERUNIT"]);
								jobject3.Add("FAUXPRICEPERUNIT", num7);
							}
							double num9 = CellToDouble(oleDbDataReader["FAUXQTYCONVERTNUM"]);
							jobject3.Add("FAUXQTYCONVERTNUM", num9);
							double num10 = CellToDouble(oleDbDataReader["FGrossWeight"]);
							jobject3.Add("FGrossWeight", num10);
						}
						jarray4.Add(jobject3);
					}
					// The entries are attached only after every matching row has been read, so the
					// model holds all lines of the bill when the single save call is made.
					jobject2.Add("FentityDetail", jarray4);
					jobject8.Add("Model", jobject2);
					// The model is serialized without indentation, and every apostrophe in the
					// whole JSON text is then removed. That affects every text value, including
					// the detail fields and notes.
					string data = jobject8.ToString(Formatting.None, new JsonConverter[0]);
					data = data.Replace("'", "");
					// A single save call carries the whole bill. Its reply is parsed, and the path
					// taken depends on Result.ResponseStatus.IsSuccess.
					string json = cloudApiClient.Save(formid, data);
					JObject jobject14 = JObject.Parse(json);
					bool flag4 = jobject14["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>();
					if (flag4)
					{
						// Result.Number is read as an int, and Result.Id is re-parsed as an array
						// whose first element supplies the Id. Both values are written only to the
						// success log line.
						int value52 = jobject14["Result"]["Number"].Value<int>();
						JArray jarray2 = JArray.Parse(jobject14["Result"]["Id"].ToString());
						string value53 = jarray2[0]["Id"].ToString();
						// The bill number assigned by the save reply, not the staging FBILLNO, is
						// what the submit and audit calls below send.
						string value54 = jobject14["Result"]["FBillNo"].Value<string>();
						// Submit and Audit are called by bill number quoted as a JSON string.
						// Audit is sent only after an accepted submit; a rejected submit or audit
						// takes the failure path below with its own reply.
						jobject14 = JObject.Parse(cloudApiClient.Submit(formid, "\"" + value54 + "\""));
						if (jobject14["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>())
						{
							jobject14 = JObject.Parse(cloudApiClient.Audit(formid, "\"" + value54 + "\""));
						}
						// jobject14 now holds the reply of the last call made: the audit reply if
						// the submit was accepted, or the submit reply if it was rejected. The
						// success path needs both calls accepted.
						if (jobject14["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>())
						{
							// The success log line carries the date, org number, staging ID and
							// the Number and Id returned by the save. The log tab (index 1) is
							// then brought to the front and scrolled to the end.
							TextBox textBox = this.ParentForm.txtlog;
							textBox.Text = string.Concat(new object[]
							{
								textBox.Text,
								billDate,
								"   ",
								orgNumber,
								"   ",
								id,
								"   ",
								value52,
								"   ",
								value53,
								Environment.NewLine
							});
							this.ParentForm.MainTabControl.SelectedIndex = 1;
							this.ParentForm.txtlog.Focus();
							this.ParentForm.txtlog.Select(this.ParentForm.txtlog.TextLength, 0);
							this.ParentForm.txtlog.ScrollToCaret();
							result = true;
							return result;
						}
					}
					// This failure path is reached after a rejected save, submit or audit.
					// TxtAbort gets a short key summary, and Txterr gets the full line.
					TextBox textBox2 = this.ParentForm.TxtAbort;
					textBox2.Text = string.Concat(new object[]
					{
						textBox2.Text,
						billTypeNumber,
						"   ",
						billDate,
						"   ",
						orgNumber,
						"   ",
						id,
						" - "
					});
					// The error message is the DefaultMessage of the first entry in
					// ResponseStatus.Errors, taken from whichever reply jobject14 holds at this
					// point.
					JArray jarray3 = JArray.Parse(jobject14["Result"]["ResponseStatus"]["Errors"].ToString());
					string text2 = jarray3[0]["DefaultMessage"].ToString();
					// The error line names the bill type, date, org number and staging ID, then
					// the service message, so a failing bill can be found in the staging table by
					// its keys.
					this.ParentForm.Txterr.Text = string.Concat(new object[]
					{
						this.ParentForm.Txterr.Text,
						"编码:",
						billTypeNumber,
						"(",
						billDate,
						")(",
						orgNumber,
						")单号:",
						id,
						"错误",
						text2,
						" ." + Environment.NewLine
					});
					this.ParentForm.MainTabControl.SelectedIndex = 2;
					this.ParentForm.Txterr.Focus();
					this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
					this.ParentForm.Txterr.ScrollToCaret();
					result = false;
					return result;
				}
				// This is reached only when LoginResultType is not 1. The error line uses the
				// staging ID, and no save is attempted for this bill.
				this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + "ID:" + Convert.ToString(id) + " 登录失败" + Environment.NewLine;
				this.ParentForm.MainTabControl.SelectedIndex = 2;
				result = false;
			}
			finally
			{
				// Disposing the connection closes it and ends the reader opened on it, on every
				// path: success, failure, login failure or exception.
				if (oleDbConnection != null)
				{
					((IDisposable)oleDbConnection).Dispose();
				}
			}
			// This final return is reached only after a failed login. The success and
			// service-failure paths return earlier from inside the try block.
			return result;
		}
	}
}
