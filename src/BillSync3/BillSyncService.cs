/*
 * Pushes rows from a local OleDb staging table into the ERP as PRD_PickMtrl documents. RunBillSync
 * first checks that the staging rows expose the expected column names. When
 * SessionState.IsApproved is set, it then looks up codes through ErpGateway in numbered check
 * groups and stops if any lookup fails. Next it walks the rows still to be processed, removes
 * repeated FBaseUnitID, Fdetailid and FMATERIALID keys, and hands each key once to SaveBill, which
 * builds, saves, submits and audits one document. For every entry row SaveBill calls
 * LoadSourceBill and then LoadLinkedQuantity, which return their results through SessionState and
 * three private fields, so that order must be kept.
 */
using App.IntSettings;
using App.Records;
using K3Cloud.Integration;
using Kingdee.BOS.WebApi.Client;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.ApplicationServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

namespace BillSync3
{
	/// <summary>
	/// Apart from OwnerForm, the only instance state is the three source-bill fields, which
	/// LoadSourceBill overwrites for each entry row. OwnerForm must be assigned before RunBillSync
	/// is called, because every stage writes its status and errors to that form's controls.
	/// </summary>
	internal sealed class BillSyncService
	{
		/// <summary>
		/// Form whose Lb, txtlog, Txterr, MainTabControl, ProgressIndicator and StatusLabel
		/// controls receive all output. Tab index 2 is selected whenever an error is shown, and
		/// index 1 after a successful save.
		/// </summary>
		public K3Cloud数据接口.MainForm OwnerForm;

		/// <summary>
		/// Fourth column of the last single-row result in LoadSourceBill, or empty when that query
		/// did not return exactly one row. SaveBill copies it into the entry's source or MO bill
		/// number field.
		/// </summary>
		private string sourceBillNo;

		/// <summary>
		/// Sixth column of that same LoadSourceBill result, or 0 when the query did not return
		/// exactly one row.
		/// </summary>
		private long sourceEntryId;

		/// <summary>
		/// Fifth column of that same LoadSourceBill result, or 0 when the query did not return
		/// exactly one row.
		/// </summary>
		private long sourceBillId;

		/// <summary>
		/// Runs the whole sync on the UI thread in three stages: a column-name check, the optional
		/// lookup checks, then one SaveBill call per distinct row key. A failed stage stops the run
		/// before the next stage starts, so no document is saved while a check reports an error.
		/// Application.DoEvents is pumped inside the loops so the form keeps repainting during long
		/// ERP calls.
		/// </summary>
		public void RunBillSync()
		{
			// Count of saving-stage rows read so far, skipped duplicates included; it feeds both
			// the status text and the progress bar value.
			int num = 0;
			// Elapsed seconds for the run; it is filled only after the saving stage completes.
			double num5= 0;
			// Row count of the latest counted query. The column check sets it first, then the
			// saving stage overwrites it with the number of rows to process.
			int num3= 0;
			// One flag per expected column, set when that column name is found; indices 0 to 19
			// match the names tested below.
			bool[] array = new bool[30];
			// The run is refused when more than ten rows are reported and slot 63 of
			// SessionState.ValidFlags is false. With ten rows or fewer this test never blocks.
			if (SessionState.RowCount > 10 && !SessionState.ValidFlags[63])
			{
				System.Windows.Forms.MessageBox.Show("请检查电子表源文件中B5、B6、B7是否填写一致（不得为空）", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else
			{
				// Start time for the elapsed-time display at the end of the run.
				System.DateTime startTime = System.DateTime.Now;
				this.OwnerForm.Lb.Visible = true;
				this.OwnerForm.txtlog.Text = "";
				this.OwnerForm.Txterr.Text = "";
				this.OwnerForm.Lb.Text = "数据表格式检测中，请等待...";
				this.OwnerForm.Txterr.Text += "【自动检测】";
				this.OwnerForm.Txterr.Text += "\r\n";
				// Refresh repaints now, because the database work that follows blocks the UI
				// thread before the message loop runs again.
				this.OwnerForm.Txterr.Refresh();
				this.OwnerForm.txtlog.Text += "【自动检测】";
				this.OwnerForm.txtlog.Text += "\r\n";
				this.OwnerForm.txtlog.Refresh();
				// Stays true only while every check passes. Each failing column or lookup clears
				// it, but the remaining checks keep running, so all errors are listed together.
				bool flag = true;
				this.OwnerForm.Lb.Refresh();
				this.OwnerForm.Refresh();
				// SessionState.ServerVersion serves as the OleDb connection string for every query
				// in this class.
				System.Data.OleDb.OleDbConnection oleDbConnection = new System.Data.OleDb.OleDbConnection(System.Convert.ToString(SessionState.ServerVersion));
				try
				{
					oleDbConnection.Open();
					// Only the schema of this result matters here: the column names of the
					// check-position 1 rows are compared with the expected list. DataTable.Load
					// still builds the columns when no row matches.
					string text = "select *  from 自动生面底工厂表体 where 检查位置=1 and 工厂ID=?";
					System.Data.OleDb.OleDbCommand oleDbCommand = new System.Data.OleDb.OleDbCommand(System.Convert.ToString(text), oleDbConnection);
					// OleDb binds parameters by position, so this name is only a label. Each ?
					// takes the parameters in the order they were added.
					oleDbCommand.Parameters.AddWithValue("@factoryId", SessionState.ClientVersion);
					System.Data.OleDb.OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
					System.Data.DataTable dataTable = new System.Data.DataTable();
					dataTable.Load(oleDbDataReader);
					num3 = dataTable.Rows.Count;
					// Each known column name sets its slot. Unknown columns are ignored, and a
					// repeated name just sets the same slot again.
					for (int i = 0; i <= dataTable.Columns.Count - 1; i++)
					{
						string columnName;
						if ((columnName = dataTable.Columns[i].ColumnName) != null)
						{
							if (columnName == "BillNO")
							{
								array[0] = true;
							}
							else if (columnName == "FBillTypeID")
							{
								array[1] = true;
							}
							else if (columnName == "F_BRILAREX_Operator")
							{
								array[2] = true;
							}
							else if (columnName == "FDate")
							{
								array[3] = true;
							}
							else if (columnName == "FStockId")
							{
								array[4] = true;
							}
							else if (columnName == "FStockDirect")
							{
								array[5] = true;
							}
							else if (columnName == "F_BRILAREX_WLH")
							{
								array[6] = true;
							}
							else if (columnName == "FItemNo")
							{
								array[7] = true;
							}
							else if (columnName == "FMATERIALID")
							{
								array[8] = true;
							}
							else if (columnName == "FRealQty")
							{
								array[9] = true;
							}
							else if (columnName == "FBillNo")
							{
								array[10] = true;
							}
							else if (columnName == "FDestOrgId")
							{
								array[11] = true;
							}
							else if (columnName == "F_BRILAREX_KuWei")
							{
								array[12] = true;
							}
							else if (columnName == "FInStockDate")
							{
								array[13] = true;
							}
							else if (columnName == "FRemark")
							{
								array[14] = true;
							}
							else if (columnName == "FInStockDate1")
							{
								array[15] = true;
							}
							else if (columnName == "FInStockDate2")
							{
								array[16] = true;
							}
							else if (columnName == "FInStockDatePos")
							{
								array[17] = true;
							}
							else if (columnName == "FBaseUnitID")
							{
								array[18] = true;
							}
							else if (columnName == "FStockLocId")
							{
								array[19] = true;
							}
						}
					}
					// Every slot still false appends its own message to Txterr and fails the
					// check; nothing stops the loop early.
					for (int j = 0; j <= array.Length - 1; j++)
					{
						if (!array[j])
						{

							switch (j)
							{
								case 0:
									this.OwnerForm.Txterr.Text += "第" + (j + 1) + "列 BillNO 列名不存在";
									flag = false;
									break;
								case 1:
									this.OwnerForm.Txterr.Text += "第" + (j + 1) + "列 FBillTypeID 列名不存在";
									flag = false;
									break;
								case 2:
									this.OwnerForm.Txterr.Text += "第" + (j + 1) + "列 F_BRILAREX_Operator 列名不存在";
									flag = false;
									break;
								case 3:
									this.OwnerForm.Txterr.Text += "第" + (j + 1) + "列 FDate 列名不存在";
									flag = false;
									break;
								case 4:
									this.OwnerForm.Txterr.Text += "第" + (j + 1) + "列 FStockId 列名不存在";
									flag = false;
									break;
								case 5:
									this.OwnerForm.Txterr.Text += "第" + (j + 1) + "列 FStockDirect 列名不存在";
									flag = false;
									break;
								case 6:
									this.OwnerForm.Txterr.Text += "第" + (j + 1) + "列 F_BRILAREX_WLH 列名不存在";
									flag = false;
									break;
								case 7:
									this.OwnerForm.Txterr.Text += "第" + (j + 1) + "列 FItemNo 列名不存在";
									flag = false;
									break;
								case 8:
									this.OwnerForm.Txterr.Text += "第" + (j + 1) + "列 FMATERIALID 列名不存在";
									flag = false;
									break;
								case 9:
									this.OwnerForm.Txterr.Text += "第" + (j + 1) + "列 FRealQty 列名不存在";
									flag = false;
									break;
								case 10:
									this.OwnerForm.Txterr.Text += "第" + (j + 1) + "列 FCENTERID 列名不存在";
									flag = false;
									break;
								case 11:
									this.OwnerForm.Txterr.Text += "第" + (j + 1) + "列 FJYLX 列名不存在";
									flag = false;
									break;
								case 12:
									this.OwnerForm.Txterr.Text += "第" + (j + 1) + "列 FOPERATORID 列名不存在";
									flag = false;
									break;
								case 13:
									this.OwnerForm.Txterr.Text += "第" + (j + 1) + "列 FYewuYUANQM 列名不存在";
									flag = false;
									break;
								case 14:
									this.OwnerForm.Txterr.Text += "第" + (j + 1) + "列 FDATE 列名不存在";
									flag = false;
									break;
								case 15:
									this.OwnerForm.Txterr.Text += "第" + (j + 1) + "列 FSPGROUPID 列名不存在";
									flag = false;
									break;
								case 16:
									this.OwnerForm.Txterr.Text += "第" + (j + 1) + "列 FEntryID 列名不存在";
									flag = false;
									break;
								case 17:
									this.OwnerForm.Txterr.Text += "第" + (j + 1) + "列 FSrcEntryID 列名不存在";
									flag = false;
									break;
								case 18:
									this.OwnerForm.Txterr.Text += "第" + (j + 1) + "列 FBASEUNITID 列名不存在";
									flag = false;
									break;
								case 19:
									this.OwnerForm.Txterr.Text += "第" + (j + 1) + "列 FLocationID 列名不存在";
									flag = false;
									break;
							}
						}
					}
					dataTable.Dispose();
					oleDbDataReader.Close();
				}
				finally
				{
					// The connection is disposed even when a query throws. The exception then
					// leaves RunBillSync, because there is no catch.
					if (oleDbConnection != null)
					{
						((IDisposable)oleDbConnection).Dispose();
					}
				}
				// A failed column check shows a message box, clears the status line and opens the
				// error tab; the lookup checks and saving never run.
				if (flag == false)
				{
					Interaction.MsgBox("表头的字段不正确，或是列的前后顺序不正确，请联系系统管理员，端口R-A7", MsgBoxStyle.OkOnly, "M04");
					this.OwnerForm.Lb.Text = "";
					this.OwnerForm.Lb.Refresh();
					this.OwnerForm.MainTabControl.SelectedIndex = 2;
					this.OwnerForm.Refresh();
				}
				else
				{
					// Resets the flag for the lookup checks that follow.
					flag = true;
					// The lookup checks run only when SessionState.IsApproved is set; otherwise
					// the run goes straight to the saving stage.
					if (SessionState.IsApproved)
					{
						oleDbConnection = new System.Data.OleDb.OleDbConnection(System.Convert.ToString(SessionState.ServerVersion));
						try
						{
							oleDbConnection.Open();
							// Each check position selects its own group of staging rows. The
							// command is reused by changing only CommandText, so the factory
							// parameter added once stays bound for every later check query.
							string text = "select * from 自动生面底工厂表体 where 检查位置=2 and 工厂ID=?";
							System.Data.OleDb.OleDbCommand oleDbCommand = new System.Data.OleDb.OleDbCommand(System.Convert.ToString(text), oleDbConnection);
							oleDbCommand.Parameters.AddWithValue("@factoryId", SessionState.ClientVersion);
							System.Data.OleDb.OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
							this.OwnerForm.Lb.Text = "检查出库仓是否存在，请等待...";
							this.OwnerForm.Lb.Refresh();

							bool bol;
							while (oleDbDataReader.Read())
							{
								// DoEvents lets the form repaint and accept input between lookups.
								System.Windows.Forms.Application.DoEvents();
								// A false result from ErpGateway.TryLoadBill2 marks the code as
								// missing. The row is reported, the error box scrolls to the end,
								// and the loop moves on to the next row.
								bol = ErpGateway.TryLoadBill2("BD_OwnerOrg", System.Convert.ToString(oleDbDataReader["FMATERIALID"]), System.Convert.ToString(oleDbDataReader["FBaseUnitID"]), IntSettings2.BatchSize);
								if (!bol)
								{
									this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "配比" + System.Convert.ToString(oleDbDataReader["FMATERIALID"]) + "不存在";
									this.OwnerForm.Txterr.Refresh();
									this.OwnerForm.MainTabControl.SelectedIndex = 2;
									this.OwnerForm.Txterr.Focus();
									this.OwnerForm.Txterr.Select(this.OwnerForm.Txterr.TextLength, 0);
									this.OwnerForm.Txterr.ScrollToCaret();
									flag = false;
								}
							}
							// The open reader is closed before the same command runs again with
							// the next check position.
							oleDbDataReader.Close();
							text = "select * from 自动生面底工厂表体 where 检查位置=3 and 工厂ID=?";
							oleDbCommand.CommandText = System.Convert.ToString(text);
							oleDbDataReader = oleDbCommand.ExecuteReader();
							this.OwnerForm.Lb.Text = "检查车类型是否存在，请等待...";
							this.OwnerForm.Lb.Refresh();
							while (oleDbDataReader.Read())
							{
								System.Windows.Forms.Application.DoEvents();
								// Position 3 looks up the FDate column under BD_MATERIAL with 1 as
								// the last argument. Positions 2 and 5 to 6 pass IntSettings2
								// values there instead.
								bol = ErpGateway.TryLoadBill2("BD_MATERIAL", System.Convert.ToString(oleDbDataReader["FDate"]), System.Convert.ToString(oleDbDataReader["FBaseUnitID"]), 1);
								if (!bol)
								{
									this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "车类型" + System.Convert.ToString(oleDbDataReader["FDate"]) + "不存在";
									this.OwnerForm.Txterr.Refresh();
									this.OwnerForm.MainTabControl.SelectedIndex = 2;
									this.OwnerForm.Txterr.Focus();
									this.OwnerForm.Txterr.Select(this.OwnerForm.Txterr.TextLength, 0);
									this.OwnerForm.Txterr.ScrollToCaret();
									flag = false;
								}
							}
							oleDbDataReader.Close();
							text = "select * from 自动生面底工厂表体 where 检查位置=4 and 工厂ID=?";
							oleDbCommand.CommandText = System.Convert.ToString(text);
							oleDbDataReader = oleDbCommand.ExecuteReader();
							this.OwnerForm.Lb.Text = "检查手册号是否存在，请等待...";
							this.OwnerForm.Lb.Refresh();
							while (oleDbDataReader.Read())
							{
								System.Windows.Forms.Application.DoEvents();
								// Position 4 reports failures by the F_BRILAREX_Operator value,
								// with each error on its own line.
								bol = ErpGateway.TryLoadBill2("BD_UNIT", System.Convert.ToString(oleDbDataReader["F_BRILAREX_Operator"]), System.Convert.ToString(oleDbDataReader["FBaseUnitID"]), 1);
								if (!bol)
								{
									this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + System.Convert.ToString(oleDbDataReader["F_BRILAREX_Operator"]) + "行--物流号不存在\r\n";
									this.OwnerForm.Txterr.Refresh();
									this.OwnerForm.MainTabControl.SelectedIndex = 2;
									this.OwnerForm.Txterr.Focus();
									this.OwnerForm.Txterr.Select(this.OwnerForm.Txterr.TextLength, 0);
									this.OwnerForm.Txterr.ScrollToCaret();
									flag = false;
								}
							}
							oleDbDataReader.Close();
							text = "select * from 自动生面底工厂表体 where 检查位置=5 and 工厂ID=?";
							oleDbCommand.CommandText = System.Convert.ToString(text);
							oleDbDataReader = oleDbCommand.ExecuteReader();
							this.OwnerForm.Lb.Text = "检查之前的订单是否存在，请等待...";
							this.OwnerForm.Lb.Refresh();
							while (oleDbDataReader.Read())
							{
								System.Windows.Forms.Application.DoEvents();
								// Position 5 looks up F_BRILAREX_WLH, but the error text reads the
								// FOrgId column, so rows at this position must contain that
								// column.
								bol = ErpGateway.TryLoadBill2("BD_STOCK", System.Convert.ToString(oleDbDataReader["F_BRILAREX_WLH"]), System.Convert.ToString(oleDbDataReader["FBaseUnitID"]), IntSettings2.TimeoutSeconds);
								if (!bol)
								{
									this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "当前已入库尺码在" + System.Convert.ToString(oleDbDataReader["FOrgId"]) + "订单不存在";
									this.OwnerForm.Txterr.Refresh();
									this.OwnerForm.MainTabControl.SelectedIndex = 2;
									this.OwnerForm.Txterr.Focus();
									this.OwnerForm.Txterr.Select(this.OwnerForm.Txterr.TextLength, 0);
									this.OwnerForm.Txterr.ScrollToCaret();
									flag = false;
								}
							}
							oleDbDataReader.Close();
							text = "select * from 自动生面底工厂表体 where 检查位置=6 and 工厂ID=?";
							oleDbCommand.CommandText = System.Convert.ToString(text);
							oleDbDataReader = oleDbCommand.ExecuteReader();
							this.OwnerForm.Lb.Text = "检查未入库尺码是否存在对应的产品，请等待...";
							this.OwnerForm.Lb.Refresh();
							while (oleDbDataReader.Read())
							{
								System.Windows.Forms.Application.DoEvents();
								// Position 6 pairs FInStockDate1 with the ProCode column instead
								// of FBaseUnitID.
								bol = ErpGateway.TryLoadBill2("BD_STOCK", System.Convert.ToString(oleDbDataReader["FInStockDate1"]), System.Convert.ToString(oleDbDataReader["ProCode"]), IntSettings2.TimeoutSeconds);
								if (!bol)
								{
									this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "物料编码" + System.Convert.ToString(oleDbDataReader["FInStockDate1"]) + "不存在\r\n";
									this.OwnerForm.Txterr.Refresh();
									this.OwnerForm.MainTabControl.SelectedIndex = 2;
									this.OwnerForm.Txterr.Focus();
									this.OwnerForm.Txterr.Select(this.OwnerForm.Txterr.TextLength, 0);
									this.OwnerForm.Txterr.ScrollToCaret();
									flag = false;
								}
							}
							oleDbDataReader.Close();
							text = "select * from 自动生面底工厂表体 where 检查位置=7 and 工厂ID=?";
							oleDbCommand.CommandText = System.Convert.ToString(text);
							oleDbDataReader = oleDbCommand.ExecuteReader();
							this.OwnerForm.Lb.Text = "检查单位是否存在，请等待...";
							this.OwnerForm.Lb.Refresh();
							while (oleDbDataReader.Read())
							{
								System.Windows.Forms.Application.DoEvents();
								// Position 7 uses ErpGateway.QueryFirstValue instead; an empty
								// string in return counts as not found.
								string bol2 = ErpGateway.QueryFirstValue(System.Convert.ToString(oleDbDataReader["FItemNo"]), "FMasterId", System.Convert.ToString(oleDbDataReader["FDcStockLocId1"]));
								if (bol2 == "")
								{
									this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "单位编码" + System.Convert.ToString(oleDbDataReader["FItemNo"]) + "不存在\r\n";
									this.OwnerForm.Txterr.Refresh();
									this.OwnerForm.MainTabControl.SelectedIndex = 2;
									this.OwnerForm.Txterr.Focus();
									this.OwnerForm.Txterr.Select(this.OwnerForm.Txterr.TextLength, 0);
									this.OwnerForm.Txterr.ScrollToCaret();
									flag = false;
								}
							}
							oleDbDataReader.Close();
							this.OwnerForm.Refresh();
							text = "select * from 自动生面底工厂表体 where 检查位置=8 and 工厂ID=?";
							oleDbCommand.CommandText = System.Convert.ToString(text);
							oleDbDataReader = oleDbCommand.ExecuteReader();
							this.OwnerForm.Lb.Text = "检查操作员是否合法，请等待...";
							this.OwnerForm.Lb.Refresh();
							while (oleDbDataReader.Read())
							{
								System.Windows.Forms.Application.DoEvents();
								// Position 8 reads FMaterialNo and FUnitNo, which the column check
								// at position 1 never verifies.
								bol = ErpGateway.TryLoadBill2("BD_Empinfo", System.Convert.ToString(oleDbDataReader["FMaterialNo"]), System.Convert.ToString(oleDbDataReader["FUnitNo"]), 1);
								if (!bol)
								{
									this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "操作员代码" + System.Convert.ToString(oleDbDataReader["FMaterialNo"]) + ":必须有<生面操作岗>，但操作员未加入<生面操作岗>\r\n";
									this.OwnerForm.Txterr.Refresh();
									this.OwnerForm.MainTabControl.SelectedIndex = 2;
									this.OwnerForm.Txterr.Focus();
									this.OwnerForm.Txterr.Select(this.OwnerForm.Txterr.TextLength, 0);
									this.OwnerForm.Txterr.ScrollToCaret();
									flag = false;
								}
							}
							oleDbDataReader.Close();
							text = "select * from 自动生面底工厂表体 where 检查位置=9 and 工厂ID=?";
							oleDbCommand.CommandText = System.Convert.ToString(text);
							oleDbDataReader = oleDbCommand.ExecuteReader();
							this.OwnerForm.Lb.Text = "检查批号及订单相关数据是否合法，请等待...";
							this.OwnerForm.Lb.Refresh();
							while (oleDbDataReader.Read())
							{
								System.Windows.Forms.Application.DoEvents();
								bol = ErpGateway.TryLoadBill2("BD_BatchMainFile", System.Convert.ToString(oleDbDataReader["FBillNo"]), System.Convert.ToString(oleDbDataReader["FBaseUnitID"]), 1);
								if (!bol)
								{
									this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "批号" + System.Convert.ToString(oleDbDataReader["FBillNo"]) + "所在的行批号日期范围和订单完成的行业务验货日期不符\r\n";
									this.OwnerForm.Txterr.Refresh();
									this.OwnerForm.MainTabControl.SelectedIndex = 2;
									this.OwnerForm.Txterr.Focus();
									this.OwnerForm.Txterr.Select(this.OwnerForm.Txterr.TextLength, 0);
									this.OwnerForm.Txterr.ScrollToCaret();
									flag = false;
								}
							}
							oleDbDataReader.Close();
							text = "select * from 自动生面底工厂表体 where 检查位置=10 and 工厂ID=?";
							oleDbCommand.CommandText = System.Convert.ToString(text);
							oleDbDataReader = oleDbCommand.ExecuteReader();
							this.OwnerForm.Lb.Text = "检查订单相关源是否正常";
							this.OwnerForm.Lb.Refresh();
							while (oleDbDataReader.Read())
							{
								System.Windows.Forms.Application.DoEvents();
								bol = ErpGateway.TryLoadBill2("BD_StockPlace", System.Convert.ToString(oleDbDataReader["FInStockDate"]), System.Convert.ToString(oleDbDataReader["FBaseUnitID"]), 1);
								if (!bol)
								{
									this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "订单" + System.Convert.ToString(oleDbDataReader["FInStockDate"]) + "相关源不正常\r\n";
									this.OwnerForm.Txterr.Refresh();
									this.OwnerForm.MainTabControl.SelectedIndex = 2;
									this.OwnerForm.Txterr.Focus();
									this.OwnerForm.Txterr.Select(this.OwnerForm.Txterr.TextLength, 0);
									this.OwnerForm.Txterr.ScrollToCaret();
									flag = false;
								}
							}
							oleDbDataReader.Close();
							// After all nine lookup groups, any failure ends the run here with a
							// summary box. The finally block still disposes the connection, and no
							// row is saved.
							if (!flag)
							{
								this.OwnerForm.Lb.Text = "";
								this.OwnerForm.Txterr.Text += "已完成面DDL23";
								this.OwnerForm.Txterr.Refresh();
								System.Windows.Forms.MessageBox.Show("检查完成，存在不符合情况，请阅读错误信息", "异常消息4");
								this.OwnerForm.MainTabControl.SelectedIndex = 2;
								return;
							}
							oleDbCommand.Dispose();
						}
						finally
						{
							if (oleDbConnection != null)
							{
								((System.IDisposable)oleDbConnection).Dispose();
							}
						}
					}
					// Saving stage: a new connection reads this factory's rows whose 效验 value is
					// null or 0, limited to FStockDirect 'GENERAL' or FDestOrgId 100124.
					oleDbConnection = new System.Data.OleDb.OleDbConnection(SessionState.ServerVersion);
					try
					{
						oleDbConnection.Open();
						string text = "";
						text = text + "select * from 自动生面底工厂表体  where isnull(效验,0)=0  and 工厂ID=?";
						text += " and (FStockDirect = 'GENERAL' or FDestOrgId = 100124)";
						System.Data.OleDb.OleDbCommand oleDbCommand = new System.Data.OleDb.OleDbCommand(System.Convert.ToString(text), oleDbConnection);
						oleDbCommand.Parameters.AddWithValue("@factoryId", SessionState.ClientVersion);
						// This first pass only counts rows for the progress bar maximum. The
						// command is executed again below to iterate the rows.
						System.Data.OleDb.OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
						System.Data.DataTable dataTable = new System.Data.DataTable();
						dataTable.Load(oleDbDataReader);
						num3 = dataTable.Rows.Count;
						dataTable.Dispose();
						oleDbDataReader = oleDbCommand.ExecuteReader();
						// Keys already passed to SaveBill. The set exists only for this call, so
						// each run starts empty.
						HashSet<string> doneKeys = new HashSet<string>();
						// With no rows, the progress bar stays hidden and the loop does nothing,
						// but the elapsed time is still shown.
						if (num3 > 0)
						{
							this.OwnerForm.ProgressIndicator.Maximum = num3;
							this.OwnerForm.ProgressIndicator.Visible = true;
							this.OwnerForm.Lb.Visible = true;
						}
						while (oleDbDataReader.Read())
						{
							System.Windows.Forms.Application.DoEvents();
							TextBox statusBox = this.OwnerForm.Lb;
							statusBox.Text = string.Concat(new string[]
							{
								"正在处理第",
								System.Convert.ToString(num + 1),
								"   共",
								System.Convert.ToString(num3),
								"  行"
							});
							this.OwnerForm.Lb.Refresh();
							// The bar shows the rows finished before this one, so the first row
							// displays as 0 out of num3.
							this.OwnerForm.ProgressIndicator.Value = num;
							this.OwnerForm.ProgressIndicator.Refresh();
							new WindowsFormsApplicationBase().DoEvents();
							// Each source row calls SaveBill. SaveBill then reloads every row
							// sharing the same FBaseUnitID, Fdetailid and FMATERIALID into one
							// document. Rows repeating that key in this run are skipped.
							string rowKey = System.Convert.ToString(oleDbDataReader["FBaseUnitID"]) + "|" + System.Convert.ToString(oleDbDataReader["Fdetailid"]) + "|" + System.Convert.ToString(oleDbDataReader["FMATERIALID"]);
							// HashSet.Add returns false for a key already seen. The row still
							// counts toward num, so the progress total matches num3. For the rows
							// A|1|M, B|2|M, A|1|M, only the first two call SaveBill, and num ends
							// at 3.
							if (!doneKeys.Add(rowKey))
							{
								num++;
								continue;
							}
							// The arguments are FBaseUnitID, BillNO, Fdetailid, FMATERIALID and
							// F_BRILAREX_Operator, in that order. Inside SaveBill, BillNO becomes
							// the document date and FMATERIALID the owner number.
							if (!this.SaveBill(System.Convert.ToString(oleDbDataReader["FBaseUnitID"]), System.Convert.ToString(oleDbDataReader["BillNO"]), System.Convert.ToString(oleDbDataReader["Fdetailid"]), System.Convert.ToString(oleDbDataReader["FMATERIALID"]), System.Convert.ToString(oleDbDataReader["F_BRILAREX_Operator"])))
							{
								// A failed group is reported by its Fdetailid, and the loop
								// continues with the next row. SaveBill may already have written
								// the ERP error text for the same group.
								this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "单据-" + System.Convert.ToString(oleDbDataReader["Fdetailid"]) + "\r\n";
								this.OwnerForm.Txterr.Refresh();
								this.OwnerForm.Txterr.Focus();
								this.OwnerForm.Txterr.Select(this.OwnerForm.Txterr.TextLength, 0);
								this.OwnerForm.Txterr.ScrollToCaret();
								this.OwnerForm.MainTabControl.SelectedIndex = 2;
							}
							else
							{
								// A successful save switches to the log tab.
								this.OwnerForm.MainTabControl.SelectedIndex = 1;
							}
							this.OwnerForm.Refresh();
							num++;
						}
						this.OwnerForm.ProgressIndicator.Visible = false;
						oleDbDataReader.Close();
					}
					finally
					{
						if (oleDbConnection != null)
						{
							((System.IDisposable)oleDbConnection).Dispose();
						}
					}
					// DateDiff with "s" returns whole seconds, and the label shows minutes: 150
					// seconds displays as 2.5000.
					num5 = Microsoft.VisualBasic.DateAndTime.DateDiff("s", startTime, System.DateTime.Now, Microsoft.VisualBasic.FirstDayOfWeek.Sunday, Microsoft.VisualBasic.FirstWeekOfYear.Jan1);
					this.OwnerForm.StatusLabel.Text = "共计用时:" + Microsoft.VisualBasic.Strings.Format(num5 / 60.0, "##,##0.0000") + "分钟";
					this.OwnerForm.Lb.Text = "";
					this.OwnerForm.Lb.Refresh();
				}
			}
		}
		/// <summary>
		/// Builds one ERP document from all staging rows matching the key, then saves, submits and
		/// audits it. Returns true only when Save, Submit and Audit report success. Returns false on
		/// an error of one of them or a failed login.
		/// </summary>
		private bool SaveBill(string orgNumber, string billNo, string detailId, string materialNumber, string operatorCode)
		{
			// The current time and the detail id are appended to the log before any work, with no
			// line break; the success message later finishes the line.
			var Goods = this.OwnerForm.txtlog;
			string logText = Goods.Text;
			string[] array = new string[5];
			array[0] = logText;
			array[1] = Convert.ToString(System.DateTime.Now);
			array[2] = "第";
			array[3] = detailId;
			array[4] = "条";
			Goods.Text = string.Concat(array);
			System.Data.OleDb.OleDbConnection oleDbConnection = new System.Data.OleDb.OleDbConnection(SessionState.ServerVersion);
			try
			{
				oleDbConnection.Open();
				// Reloads every staging row of the group without the caller's 效验 and
				// stock-direction filters, so all rows sharing the key become entries of one
				// document.
				string text = "select * from 自动生面底工厂表体  where 工厂ID=? and FBaseUnitID=? and Fdetailid=? and FMATERIALID=?";
				System.Data.OleDb.OleDbCommand oleDbCommand = new System.Data.OleDb.OleDbCommand(text, oleDbConnection);
				// Added in the order of the four ? marks. Changing this order would bind the
				// values to the wrong columns.
				oleDbCommand.Parameters.AddWithValue("@factoryId", SessionState.ClientVersion);
				oleDbCommand.Parameters.AddWithValue("@orgNumber", orgNumber);
				oleDbCommand.Parameters.AddWithValue("@detailId", detailId);
				oleDbCommand.Parameters.AddWithValue("@materialNumber", materialNumber);
				System.Data.OleDb.OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
				// Each call logs in again through the ERP web API client, using the connection
				// details held in SessionState.
				var kingdee = new K3CloudApiClient(SessionState.ServerAddress);
				string userId = kingdee.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
				// Only LoginResultType 1 lets the document be built; any other value falls through
				// to return false without saving anything.
				int code = Extensions.Value<int>(JObject.Parse(userId)["LoginResultType"]);

				////登陆
				#region 登陆
				if (code == 1)
				{
					// Form id used for Save, Submit and Audit alike.
					string op = "PRD_PickMtrl";
					
					var values = new JArray();
					var NCGoodIDs_list = new JArray();
					
					// Asking the server to return FBillNo provides the number that Submit and
					// Audit need after Save.
					NCGoodIDs_list.Add("FBillNo");
					var Need_delete_object = "";
					string newback = "";
					string ViGoodV = "";
					string FNote = "";
					string PlanViG = "";
					string numberSearch = "";
					string NCBillView = "";
					string CreateTime = "";
					string ignoreFlag = "";

					// The save options go out with an empty update-field list and empty strings;
					// only NeedReturnFields carries content.
					JObject valueObj = new JObject();
					valueObj.Add("NeedUpDateFields", values);
					valueObj.Add("NeedReturnFields", NCGoodIDs_list);
					valueObj.Add("IsDeleteEntry", Need_delete_object);
					valueObj.Add("SubSystemId", newback);
					valueObj.Add("IsVerifyBaseDataField", ViGoodV);
					valueObj.Add("IsEntryBatchFill", FNote);
					valueObj.Add("ValidateFlag", PlanViG);
					valueObj.Add("NumberSearch", numberSearch);
					valueObj.Add("IsAutoAdjustField", NCBillView);
					valueObj.Add("InterationFlags", CreateTime);
					valueObj.Add("IgnoreInterationFlag", ignoreFlag);

					JObject model = new JObject();
					int fid = 0;
					// FID is fixed at 0 for every call.
					model.Add("FID", fid);
					// FBillNo is set from detailId only when SessionState.Priority is 0; otherwise
					// the field is left out of the model.
					if (SessionState.Priority == 0)
					{
						model.Add("FBillNo", detailId);
					}
					// The BillNO value passed in as billNo serves as the document date, and later
					// as each entry's produce date and entry date.
					string dateText = billNo;
					model.Add("FDate", dateText);
					JObject orgObject = new JObject();
					string numberText = orgNumber;
					orgObject.Add("FNumber", numberText);
					// One organisation object built from orgNumber fills the stock, production,
					// settlement and payment organisation fields.
					model.Add("FStockOrgId", orgObject);
					model.Add("FPrdOrgId", orgObject);
					model.Add("FSettleOrgId", orgObject);
					model.Add("FPayOrgId", orgObject);
					model.Add("FOwnerTypeIdHead", "BD_OwnerOrg");
					JObject ownerHeadObject = new JObject();
					numberText = materialNumber;
					ownerHeadObject.Add("FNUMBER", numberText);
					// Both owner fields take materialNumber, which the caller passes from the
					// FMATERIALID column.
					model.Add("FOwnerIdHead", ownerHeadObject);
					model.Add("FOwnerTypeId0", "BD_OwnerOrg");
					JObject ownerObject = new JObject();
					numberText = materialNumber;
					ownerObject.Add("FNumber", numberText);
					model.Add("FOwnerId0", ownerObject);
					model.Add("FBizType", "NORMAL");

					JArray entries = new JArray();
					// Counts the rows read, so the header fields that need row data are filled
					// from the first row only.
					short rowIndex = 0;
					while (oleDbDataReader.Read())
					{
						rowIndex++;
						JObject entry = new JObject();
						// With no rows the loop never runs. The model then lacks the bill type,
						// workshop and other first-row fields, and FEntity is an empty array.
						if (rowIndex == 1)
						{
							JObject billTypeObject = new JObject();
							numberText = Convert.ToString(oleDbDataReader["FBillType"]);
							billTypeObject.Add("FNumber", numberText);
							model.Add("FBillType", billTypeObject);
							numberText = Convert.ToString(oleDbDataReader["F_BRILAREX_WLH"]);
							JObject workShopObject = new JObject();
							workShopObject.Add("FNumber", numberText);
							model.Add("FWorkShopId", workShopObject);
							// The product item number comes from ErpGateway.QueryFirstValue, given
							// the FItemNo value, the key FMaterialId and orgNumber.
							numberText = ErpGateway.QueryFirstValue(Convert.ToString(oleDbDataReader["FItemNo"]), "FMaterialId", orgNumber);
							JObject itemObject = new JObject();
							itemObject.Add("FNumber", numberText);
							model.Add("FPrdItemId", itemObject);
							JObject userObject = new JObject();
							// The operator code resolves to an integer through
							// ErpGateway.QueryFirstInt, and that one object fills both the picker
							// and the creator.
							int userIdValue = ErpGateway.QueryFirstInt(operatorCode);
							userObject.Add("FUserID", userIdValue);
							model.Add("FPickerId", userObject);
							model.Add("FCreatorId", userObject);
							numberText = Convert.ToString(oleDbDataReader["FDate"]);
							JObject stockerObject = new JObject();
							stockerObject.Add("FNumber", numberText);
							model.Add("FStockerId", stockerObject);
							model.Add("FStockerGroupId", stockerObject);
							numberText = ErpGateway.FindBillNumber(orgNumber);
							JObject deptObject = new JObject();
							deptObject.Add("FNumber", numberText);
							model.Add("FPrdDeptId", deptObject);
							JObject currencyObject = new JObject();
							// The currency code is fixed here rather than read from the row.
							currencyObject.Add("FCode", "PRE001");
							model.Add("FCurrId", currencyObject);
							double rate = Convert.ToDouble(oleDbDataReader["FExchangeRate"]);
							model.Add("FExchangeRate", rate);
							// Extra header fields come from prefixed columns. H_FNote holding x
							// becomes FNote: "x", and B_FSupplierId holding 01 becomes
							// FSupplierId: {FNumber: "01"}. Every column name must be at least two
							// characters long for Substring(0, 2), and a stripped name already
							// present in the model makes JObject.Add throw.
							for (int k = 0; k < oleDbDataReader.FieldCount; k++)
							{
								string fieldName = oleDbDataReader.GetName(k);
								if (fieldName.Substring(0, 2) == "H_")
								{
									model.Add(fieldName.Substring(2, fieldName.Length - 2), Convert.ToString(oleDbDataReader[fieldName]));
								}
								if (fieldName.Substring(0, 2) == "B_")
								{
									JObject baseObject = new JObject();
									string numberKey = "FNumber";
									string numberValue = Convert.ToString(oleDbDataReader[fieldName]);
									baseObject[numberKey] = numberValue;
									model.Add(fieldName.Substring(2, fieldName.Length - 2), baseObject);
								}
							}
						}
						// Every row, the first one included, becomes one entry. The unit number is
						// read from the FBillNo column, and the actual quantity from
						// FInStockDate2.
						JObject materialObject = new JObject();
						materialObject.Add("FNumber", Convert.ToString(oleDbDataReader["FMaterialNo"]));
						entry.Add("FMaterialId", materialObject);
						JObject unitObject = new JObject();
						unitObject.Add("FNumber", Convert.ToString(oleDbDataReader["FBillNo"]));
						entry.Add("FUnitID", unitObject);
						JObject stockObject = new JObject();
						stockObject.Add("FNumber", Convert.ToString(oleDbDataReader["FInStockDate"]));
						entry.Add("FStockId", stockObject);
						JObject locationObject = new JObject();
						locationObject.Add("FNumber", Convert.ToString(oleDbDataReader["FInStockDate1"]));
						entry.Add("FStockLocId", locationObject);
						string remark = Convert.ToString(oleDbDataReader["FRemark"]);
						entry.Add("FEntrtyMemo", remark);
						entry.Add("FLot", Convert.ToString(oleDbDataReader["FLotNo"]));
						entry.Add("FKeeperId", Convert.ToString(oleDbDataReader["F_BRILAREX_KuWei"]));
						entry.Add("FProduceDate", billNo);
						entry.Add("FEntryDate", billNo);
						entry.Add("FActualQty", Convert.ToDouble(oleDbDataReader["FInStockDate2"]));
						// FJYLX selects the link type. PRD_PPBOM rows use the PRD_PPBOM lookup and
						// FEntity_Link fields; all other values use PRD_MO and FEntity_MoLink.
						if (Convert.ToString(oleDbDataReader["FJYLX"]) == "PRD_PPBOM")
						{
							// LoadSourceBill must run first: it sets SessionState.StartTicks and
							// EndTicks, which LoadLinkedQuantity uses in its filter, and the
							// private source fields read below. LoadLinkedQuantity then sets
							// SessionState.DiscountRate. If either lookup fails to log in, these
							// values keep whatever the previous row left.
							this.LoadSourceBill(oleDbDataReader["F_BRILAREX_KuWei"].ToString(), Convert.ToInt64(oleDbDataReader["FInStockDatePos"]), "PRD_PPBOM");
							this.LoadLinkedQuantity(SessionState.StartTicks, SessionState.EndTicks, "PRD_PPBOM");
							entry.Add("FAppQty", SessionState.DiscountRate);
							entry.Add("FPPBomEntryId", SessionState.EndTicks);
							entry.Add("FMoBillNo", this.sourceBillNo);
							entry.Add("FMoId", this.sourceBillId);
							entry.Add("FMoEntryId", this.sourceEntryId);
							// The old quantity is the value found by LoadLinkedQuantity, or 0 when
							// it did not find exactly one row. The new quantity is this row's
							// FInStockDate2.
							JArray links = new JArray();
							JObject link = new JObject();
							link.Add("FEntity_Link_FRuleId", "PRD_PPBOM2PICKMTRL");
							link.Add("FEntity_Link_FSTableName", "T_PRD_PPBOMENTRY");
							link.Add("FEntity_Link_FSBillId", SessionState.StartTicks);
							link.Add("FEntity_Link_FSId", SessionState.EndTicks);
							link.Add("FEntity_Link_FBaseActualQtyOld", SessionState.DiscountRate);
							link.Add("FEntity_Link_FBaseActualQty", Convert.ToDouble(oleDbDataReader["FInStockDate2"]));
							links.Add(link);
							entry.Add("FEntity_Link", links);
						}
						else
						{
							// Same sequence for every other FJYLX value, using PRD_MO as the query
							// kind and the MO link field names.
							this.LoadSourceBill(oleDbDataReader["F_BRILAREX_KuWei"].ToString(), Convert.ToInt64(oleDbDataReader["FInStockDatePos"]), "PRD_MO");
							this.LoadLinkedQuantity(SessionState.StartTicks, SessionState.EndTicks, "PRD_MO");
							entry.Add("FMustQty", SessionState.DiscountRate);
							entry.Add("FSrcEntryId", SessionState.EndTicks);
							entry.Add("FSrcBillNo", this.sourceBillNo);
							entry.Add("FSrcInterId", this.sourceBillId);
							entry.Add("FSrcEntrySeq", this.sourceEntryId);
							JArray links = new JArray();
							JObject link = new JObject();
							link.Add("FEntity_Link_FRuleId", "PRD_MO2PICKMTRL");
							link.Add("FEntity_Link_FSTableName", "T_PRD_MOENTRY");
							link.Add("FEntity_Link_FSBillId", SessionState.StartTicks);
							link.Add("FEntity_Link_FSId", SessionState.EndTicks);
							link.Add("FEntity_Link_FBaseQtyOld", SessionState.DiscountRate);
							link.Add("FEntity_Link_FBaseQty", Convert.ToDouble(oleDbDataReader["FInStockDate2"]));
							links.Add(link);
							entry.Add("FEntity_MoLink", links);
						}
						entries.Add(entry);
					}
					model.Add("FEntity", entries);
					valueObj.Add("Model", model);
					// After serialising, the quoted text "null" is turned into a JSON null, so
					// "FLot":"null" is sent as "FLot":null.
					string msg_new = valueObj.ToString(Formatting.None, null);
					msg_new = msg_new.Replace("\"null\"", "null");
					string saveResult = kingdee.Save(op, msg_new);
					JObject jsonStringtoMap = JObject.Parse(saveResult);
					// Only ResponseStatus.IsSuccess picks the branch. A response missing the
					// Result or ResponseStatus node makes the chained indexers throw.
					bool isSucc = Extensions.Value<bool>(jsonStringtoMap["Result"]["ResponseStatus"]["IsSuccess"]);
					if (isSucc)
					{
						// Id is the new document's internal id and appears only in the log. The
						// FBillNo from NeedReturnData is what Submit and Audit are keyed by.
						int num2 = Extensions.Value<int>(jsonStringtoMap["Result"]["Id"]);
						JArray NCGoodIDs = JArray.Parse(jsonStringtoMap["Result"]["NeedReturnData"].ToString());
						string num3 = NCGoodIDs[0]["FBillNo"].ToString();
						// If Submit or Audit fails, the method returns false.
						JObject submitResult = JObject.Parse(kingdee.Submit(op, "[{\"Number\":\"" + num3 + "\"}]"));
						// Both calls send a one-item array such as [{"Number":"X01"}]. Audit runs
						// only after a successful Submit, and a failure at either step returns
						// false without writing to Txterr.
						if (!Extensions.Value<bool>(submitResult["Result"]["ResponseStatus"]["IsSuccess"]))
						{
							return false;
						}
						JObject auditResult = JObject.Parse(kingdee.Audit(op, "[{\"Number\":\"" + num3 + "\"}]"));
						if (!Extensions.Value<bool>(auditResult["Result"]["ResponseStatus"]["IsSuccess"]))
						{
							return false;
						}
						TextBox logBox = this.OwnerForm.txtlog;
						object text2 = logBox.Text;
						object[] array3 = new object[6];
						array3[0] = text2;
						array3[1] = "第";
						array3[2] = num2;
						array3[3] = "条生面底明细 数字签名";
						array3[4] = num3;
						array3[5] = "\r\n";
						logBox.Text = string.Concat(array3);
						// With SessionState.IsPosted set, the log box scrolls to its end and its
						// tab is selected.
						if (SessionState.IsPosted)
						{
							this.OwnerForm.txtlog.Focus();
							this.OwnerForm.txtlog.Select(this.OwnerForm.txtlog.TextLength, 0);
							this.OwnerForm.txtlog.ScrollToCaret();
							this.OwnerForm.MainTabControl.SelectedIndex = 1;
						}
						return true;
					}
					// On a failed save, only the first error message is shown.
					JArray NCGoodIDs2 = JArray.Parse(jsonStringtoMap["Result"]["ResponseStatus"]["Errors"].ToString());
					string num4 = NCGoodIDs2[0]["Message"].ToString();
					this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "生面底明细异常：" + num4 + "\r\n";
					this.OwnerForm.MainTabControl.SelectedIndex = 2;
					return false;
				}
				#endregion
				// Reached when the login result is not 1.
				return false;
			}
			finally
			{
				// The connection is disposed on every return path and when an exception is thrown.
				if (oleDbConnection != null)
				{
					((System.IDisposable)oleDbConnection).Dispose();
				}
			}
		}
		/// <summary>
		/// Queries the ERP for one linked quantity and stores it in SessionState.DiscountRate.
		/// Exactly one result row gives its first column, any other count gives 0, and a failed
		/// login leaves the previous value untouched. Both ids are written into the filter as plain
		/// numbers; SaveBill passes SessionState.StartTicks and EndTicks.
		/// </summary>
		private void LoadLinkedQuantity(long MouldEquipId, long GoldAppId, string queryKind)
		{
			string formId = "";
			string fieldKeys = "";
			string filter = "";
			var kingdee = new K3CloudApiClient(SessionState.ServerAddress);
			string userId = kingdee.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			int code = Extensions.Value<int>(JObject.Parse(userId)["LoginResultType"]);
			if (code == 1)
			{
				// PRD_PPBOM queries T_PLN_USAGEENTRY; every other kind queries PRD_MO.
				if (queryKind == "PRD_PPBOM")
				{
					formId = "T_PLN_USAGEENTRY";
					fieldKeys = "FUSAGEENTRY_FSRCDETAILID";
					// With 1001 and 2002, this filter reads FIndent = 1001 and
					// FUSAGEENTRY_FSrcType = 2002.
					filter = "FIndent = " + MouldEquipId + " and FUSAGEENTRY_FSrcType = " + GoldAppId;
				}
				else
				{
					formId = "PRD_MO";
					fieldKeys = "FOptQty";
					filter = "FIndent = " + MouldEquipId + " and FOptOrgId = " + GoldAppId;
				}
				string op = "";
				int startIndex = 0;
				int num2 = 0;
				int num3 = 0;
				var message_object = new JObject();
				message_object.Add("FormId", formId);
				message_object.Add("FieldKeys", fieldKeys);
				message_object.Add("FilterString", filter);
				message_object.Add("OrderString", op);
				// TopRowCount, StartRow and Limit are all sent as 0, and OrderString is empty.
				message_object.Add("TopRowCount", startIndex);
				message_object.Add("StartRow", num2);
				message_object.Add("Limit", num3);
				string text2 = message_object.ToString(Formatting.None, null);
				var list = kingdee.ExecuteBillQuery(text2);
				int count = list.Count;
				// Two or more matches are treated the same as none: DiscountRate becomes 0.
				if (count == 1)
				{
					var list2 = list[0];
					SessionState.DiscountRate = System.Convert.ToDouble(list2[0]);
				}
				else
				{
					SessionState.DiscountRate = 0.0;
				}
			}
		}
		/// <summary>
		/// Looks up one source row by MMaterialNote and a numeric value. Its six returned columns
		/// are spread, in FieldKeys order, over SessionState.StartTicks, EndTicks and ContactPhone
		/// and the three private source fields. Any result count other than one zeroes them all; a
		/// failed login leaves them unchanged.
		/// </summary>
		private void LoadSourceBill(string MMaterialNote, long MouldEquipId, string queryKind)
		{
			string formId = "";
			string fieldKeys = "";
			string filter = "";
			var kingdee = new K3CloudApiClient(SessionState.ServerAddress);
			string userId = kingdee.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			int code = Extensions.Value<int>(JObject.Parse(userId)["LoginResultType"]);
			if (code == 1)
			{
				// Single quotes are doubled for the quoted filter literal, so A'01 becomes A''01;
				// a null note becomes an empty string.
				string billNoText = (MMaterialNote ?? "").Replace("'", "''");
				if (queryKind == "PRD_PPBOM")
				{
					formId = "PRD_PPBOM";
					fieldKeys = "FID, FMOID, FMOBillNO, FBillNo, FMOEntryID, FMaterialID";
					// With A'01 and 5, the filter reads FBILLNO = 'A''01' and FMATERIALID = 5.
					filter = "FBILLNO = '" + billNoText + "' and FMATERIALID = " + MouldEquipId;
				}
				else
				{
					formId = "PRD_MO";
					fieldKeys = "FID, FSRCBILLID, FSRCBILLNO, FBILLNO, FSRCBILLENTRYID, FMaterialId";
					// The PRD_MO branch compares the same number against FQTY instead.
					filter = "FBILLNO = '" + billNoText + "' and FQTY = " + MouldEquipId;
				}
				string op = "";
				int startIndex = 0;
				int num2 = 0;
				int num3 = 0;
				var message_object = new JObject();
				message_object.Add("FormId", formId);
				message_object.Add("FieldKeys", fieldKeys);
				message_object.Add("FilterString", filter);
				message_object.Add("OrderString", op);
				message_object.Add("TopRowCount", startIndex);
				message_object.Add("StartRow", num2);
				message_object.Add("Limit", num3);
				string text2 = message_object.ToString(Formatting.None, null);
				var list = kingdee.ExecuteBillQuery(text2);
				int count = list.Count;
				if (count == 1)
				{
					var list2 = list[0];
					// Columns are taken by position, so reordering fieldKeys changes which value
					// lands in each target. Convert.ToInt64 needs the first, second, fifth and
					// sixth columns to be numeric.
					SessionState.StartTicks = System.Convert.ToInt64(list2[0]);
					SessionState.EndTicks = System.Convert.ToInt64(list2[1]);
					SessionState.ContactPhone = System.Convert.ToString(list2[2]);
					this.sourceBillNo = System.Convert.ToString(list2[3]);
					this.sourceBillId = System.Convert.ToInt64(list2[4]);
					this.sourceEntryId = System.Convert.ToInt64(list2[5]);
				}
				else
				{
					// Resetting every target keeps values from an earlier row out of this entry
					// when there is no single match.
					SessionState.StartTicks = 0L;
					SessionState.EndTicks = 0L;
					SessionState.ContactPhone = "";
					this.sourceBillNo = "";
					this.sourceBillId = 0L;
					this.sourceEntryId = 0L;
				}
			}
		}
	}
}
