/*
 * Reads table rows through OLE DB and imports each table into the ERP through the K3Cloud Web API,
 * writing progress and errors to the owning form. RunImport first checks that a settings query
 * exposes twenty required columns. When SessionState.IsApproved is set, it then runs a series of
 * pre-check queries and looks up every returned row through ErpGateway or the Load* helpers,
 * aborting if any lookup fails. Finally it lists the tables to import and calls ImportTable once
 * per table, which builds one save request from that table's rows, saves it, then submits and
 * audits the saved bill. The Load* methods log in, run a bill query and leave their results in
 * App.Records.SessionState and in this object's fields, so a lookup has to come before any code
 * that reads those values.
 */
namespace K3DataImport
{
	/// <summary>
	/// All work runs on the caller's thread and writes straight to OwnerForm's controls, so
	/// RunImport must be called from the thread that owns that form.
	/// </summary>
	internal sealed class DataImporter
	{
		/// <summary>
		/// Must be assigned before RunImport. RunImport and ImportTable write their status, log and
		/// error text into its controls; the Load* lookups do not touch it.
		/// </summary>
		public K3Cloud数据接口.MainForm OwnerForm;

		/// <summary>
		/// Filled by LoadMaterialInfo from position 2 of the matched row, and reset to an empty
		/// string when that lookup does not find exactly one row.
		/// </summary>
		private string materialName;
		/// <summary>
		/// Set by LoadMaterialInfo and LoadCustomerInfo. ImportTable clears it to an empty string
		/// before putting it into a detail entry.
		/// </summary>
		private string lookupText;
		/// <summary>
		/// Filled by LoadMaterialInfo from positions 3 and 4 of the matched row, and reset to 0
		/// when that lookup does not find exactly one row.
		/// </summary>
		private long unitId;
		private long baseUnitId;
		/// <summary>
		/// Running sums over the repeat-entry rows of the current table. ImportTable resets them at
		/// the start of each table and again before the repeat-entry query.
		/// </summary>
		private double taxAmountTotal = 0d;
		private double priceTotal = 0d;
		/// <summary>
		/// Per-detail price, copied from SessionState.FreightCharge after each product or material
		/// lookup in ImportTable.
		/// </summary>
		private double currentPrice = 0d;

		/// <summary>
		/// Returns early at three points: the row-count guard, missing settings columns, and any
		/// failed pre-check. A failure inside the table loop does not stop the tables after it.
		/// </summary>
		public void RunImport()
		{
			// Row count of the table-list query. It becomes the progress bar maximum and the
			// denominator in the "processing (n/total)" label.
			int tableCount = 0;
			double elapsedSeconds = 0d;

			System.DateTime startTime = default(System.DateTime);
			bool allOk;
			// One flag per required settings column. Only slots 0 to 19 are ever set. Slots 20 to
			// 29 stay false but have no case in the reporting switch, so they add no message and
			// do not clear allOk.
			bool[] foundColumns = new bool[30];

			// The run is refused when RowCount is above 10 and flag 64 is false. For example, 11
			// rows with the flag unset shows a warning and returns; 10 rows goes on.
			if (App.Records.SessionState.RowCount > 10 && !App.Records.SessionState.ValidFlags[64])
			{
				System.Windows.Forms.MessageBox.Show(Resources.StringDecoder.Decode(1604961519 ^ 1604961519), Resources.StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952929569), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				return;
			}
			// Start time for the elapsed minutes shown at the end. It is taken after the guard, so
			// a refused run records nothing.
			startTime = System.DateTime.Now;
			OwnerForm.Lb.Visible = true;
			// Clears the error and log boxes from any previous run before writing the start
			// markers.
			OwnerForm.Txterr.Text = "";
			OwnerForm.txtlog.Text = "";
			OwnerForm.Lb.Text = "系统正在初始化";
			OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + "初始化";
			OwnerForm.Txterr.Text += "开始\r\n";
			// Each Refresh forces a repaint now, because the work below runs on the UI thread and
			// only yields at the DoEvents calls.
			OwnerForm.Txterr.Refresh();
			OwnerForm.txtlog.Text += "开始执行...\r\n";
			OwnerForm.txtlog.Text += "\r\n";
			OwnerForm.txtlog.Refresh();
			allOk = true;
			OwnerForm.Lb.Refresh();
			OwnerForm.Refresh();
			// The connection string comes from SessionState.ServerVersion. Each phase opens its
			// own connection, and that phase's finally block disposes it.
			System.Data.OleDb.OleDbConnection connection = new System.Data.OleDb.OleDbConnection(System.Convert.ToString(App.Records.SessionState.ServerVersion));
			string sql;
			System.Data.OleDb.OleDbCommand command;
			System.Data.OleDb.OleDbDataReader reader;
			bool loaded;
			string lookupValue;
			try
			{
				connection.Open();
				// The query text is built from fixed pieces around SessionState.ClientVersion,
				// whose value is placed directly into the SQL.
				sql = Resources.StringDecoder.Decode(378943817 ^ 378943269);
				sql = sql + Resources.StringDecoder.Decode(-140707255 ^ -140708659) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.Decode(-853083340 ^ -853084766);
				command = new System.Data.OleDb.OleDbCommand(System.Convert.ToString(sql), connection);
				reader = command.ExecuteReader();
				// Only the schema of this result matters. The loop below inspects column names and
				// ignores the data rows, so an empty result still passes if the columns exist.
				System.Data.DataTable table = new System.Data.DataTable();
				table.Load(reader);
				// Compares each column name with twenty fixed names. A match sets that name's
				// slot; unmatched names are ignored, and a repeated name just sets the same slot
				// again.
				for (int i = 0; i <= table.Columns.Count - 1; i++)
				{
					string columnName = table.Columns[i].ColumnName;
					if (columnName == Resources.StringDecoder.Decode(unchecked(-(-551428635)) ^ 551439491)) foundColumns[0] = true;
					else if (columnName == Resources.StringDecoder.Decode(-9192908 >> 6 ^ -155576)) foundColumns[1] = true;
					else if (columnName == Resources.StringDecoder.Decode(1604961519 ^ 1604962893)) foundColumns[2] = true;
					else if (columnName == Resources.StringDecoder.Decode(-853083340 ^ -853132952)) foundColumns[3] = true;
					else if (columnName == Resources.StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262106946)) foundColumns[4] = true;
					else if (columnName == Resources.StringDecoder.Decode(1787225619 ^ 1787201723)) foundColumns[5] = true;
					else if (columnName == Resources.StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718643614)) foundColumns[6] = true;
					else if (columnName == Resources.StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626306189)) foundColumns[7] = true;
					else if (columnName == Resources.StringDecoder.Decode(539804118 ^ 539844526)) foundColumns[8] = true;
					else if (columnName == Resources.StringDecoder.Decode(-982309192 ^ -982449016)) foundColumns[9] = true;
					else if (columnName == Resources.StringDecoder.Decode(990159936 >> 6 ^ 15567873)) foundColumns[10] = true;
					else if (columnName == Resources.StringDecoder.Decode(565976776 ^ 566040420)) foundColumns[11] = true;
					else if (columnName == Resources.StringDecoder.Decode(1164646136 << 4 ^ 1454472376)) foundColumns[12] = true;
					else if (columnName == Resources.StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551372533)) foundColumns[13] = true;
					else if (columnName == Resources.StringDecoder.Decode(-549623992 << 4 ^ -204129836)) foundColumns[14] = true;
					else if (columnName == Resources.StringDecoder.Decode(-1944616155 ^ -1944589257)) foundColumns[15] = true;
					else if (columnName == Resources.StringDecoder.Decode(1241922757 ^ 1241925251)) foundColumns[16] = true;
					else if (columnName == Resources.StringDecoder.Decode(586015962 ^ 585997986)) foundColumns[17] = true;
					else if (columnName == Resources.StringDecoder.Decode(1277692173 << 3 ^ 1631597292)) foundColumns[18] = true;
					else if (columnName == Resources.StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551369547)) foundColumns[19] = true;
				}
				// Slot 3 is forced to true after the scan, so a missing header-row column never
				// produces its message and never blocks the import.
				foundColumns[3] = true;
				// Every missing slot appends its own message and clears allOk, so all missing
				// columns are reported together instead of stopping at the first one.
				for (int i = 0; i <= foundColumns.Length - 1; i++)
				{
					if (!foundColumns[i])
					{
						switch (i)
						{
							case 0:
								// Each message says the step settings table structure lacks the
								// named column and asks for that table's structure to be checked.
								// No line breaks are added, so several messages run together on
								// one line.
								OwnerForm.Txterr.Text += "步骤设置表结构中无(No)，需要检查该表的结构";
								allOk = false;
								break;
							case 1:
								OwnerForm.Txterr.Text += "步骤设置表结构中无(开始行)，需要检查该表的结构";
								allOk = false;
								break;
							case 2:
								OwnerForm.Txterr.Text += "步骤设置表结构中无(结束行)，需要检查该表的结构";
								allOk = false;
								break;
							case 3:
								OwnerForm.Txterr.Text += "步骤设置表结构中无(列头行)，需要检查该表的结构";
								allOk = false;
								break;
							case 4:
								OwnerForm.Txterr.Text += "步骤设置表结构中无(供应商)，需要检查该表的结构";
								allOk = false;
								break;
							case 5:
								OwnerForm.Txterr.Text += "步骤设置表结构中无(供应商代码)，需要检查该表的结构";
								allOk = false;
								break;
							case 6:
								OwnerForm.Txterr.Text += "步骤设置表结构中无(出错提示)，需要检查该表的结构";
								allOk = false;
								break;
							case 7:
								OwnerForm.Txterr.Text += "步骤设置表结构中无(客户)，需要检查该表的结构";
								allOk = false;
								break;
							case 8:
								OwnerForm.Txterr.Text += "步骤设置表结构中无(客户代码)，需要检查该表的结构";
								allOk = false;
								break;
							case 9:
								OwnerForm.Txterr.Text += "步骤设置表结构中无(采购组织代码)，需要检查该表的结构";
								allOk = false;
								break;
							case 10:
								OwnerForm.Txterr.Text += "步骤设置表结构中无(采购员代码)，需要检查该表的结构";
								allOk = false;
								break;
							case 11:
								OwnerForm.Txterr.Text += "步骤设置表结构中无(财务组织代码)，需要检查该表的结构";
								allOk = false;
								break;
							case 12:
								OwnerForm.Txterr.Text += "步骤设置表结构中无(币别代码)，需要检查该表的结构";
								allOk = false;
								break;
							case 13:
								OwnerForm.Txterr.Text += "步骤设置表结构中无(物料代码)，需要检查该表的结构";
								allOk = false;
								break;
							case 14:
								OwnerForm.Txterr.Text += "步骤设置表结构中无(客户)，需要检查该表的结构";
								allOk = false;
								break;
							case 15:
								OwnerForm.Txterr.Text += "步骤设置表结构中无(预算组织方案代码)，需要检查该表的结构";
								allOk = false;
								break;
							case 16:
								OwnerForm.Txterr.Text += "步骤设置表结构中无(执行期间代码)，需要检查该表的结构";
								allOk = false;
								break;
							case 17:
								OwnerForm.Txterr.Text += "步骤设置表结构中无(费用项目代码)，需要检查该表的结构";
								allOk = false;
								break;
							case 18:
								OwnerForm.Txterr.Text += "步骤设置表结构中无(科目代码)，需要检查该表的结构";
								allOk = false;
								break;
							case 19:
								OwnerForm.Txterr.Text += "步骤设置表结构中无(保存数据库表)，需要检查该表的结构";
								allOk = false;
								break;
						}
					}
				}

				// These calls run only on the normal path. If an exception is thrown, the finally
				// block still disposes the connection.
				table.Dispose();
				reader.Close();
			}
			finally
			{
				if (connection != null) ((System.IDisposable)connection).Dispose();
			}
			// Any missing column stops the run here with a blocking message box saying that import
			// cannot continue while columns of the step settings table are missing. The status
			// label is cleared.
			if (!allOk)
			{
				System.Windows.Forms.MessageBox.Show("步骤设置表结构中所列横向字段，如果缺少，不能继续！", "出错信息");
				OwnerForm.Lb.Text = "";
				OwnerForm.Lb.Refresh();
				OwnerForm.Refresh();
				return;
			}
			// allOk is reused as the failure flag for the pre-check phase.
			allOk = true;
			// TxtAbort is reset to a fixed text. ImportTable later appends the name of each table
			// whose save, submit or audit fails.
			OwnerForm.TxtAbort.Text = Resources.StringDecoder.Decode(1513663460 ^ 1513675392);
			OwnerForm.MainTabControl.SelectedIndex = 1;


			// The pre-check phase runs only when IsApproved is set. Otherwise control goes
			// straight to the table loop.
			if (App.Records.SessionState.IsApproved)
			{
				// A new connection is needed because the earlier one was disposed in its finally
				// block.
				connection = new System.Data.OleDb.OleDbConnection(System.Convert.ToString(App.Records.SessionState.ServerVersion));
				try
				{
					connection.Open();
					sql = Resources.StringDecoder.Decode(1411227564 ^ 1410945628);
					sql = sql + Resources.StringDecoder.Decode(1787225619 ^ 1787226447) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007095168);
					command = new System.Data.OleDb.OleDbCommand(System.Convert.ToString(sql), connection);
					reader = command.ExecuteReader();
					OwnerForm.Lb.Text = "(1.3)预查-添加物料中";
					OwnerForm.Lb.Refresh();
					// First pass: each returned row calls TryLoadBill2 with a fixed form text, two
					// of the row's column values and BatchSize. A false result logs the row's code
					// and clears allOk, but the loop carries on, so every failing row is listed.
					while (reader.Read())
					{
						// DoEvents lets the form repaint and handle input between rows. It also
						// means other UI events can run in the middle of the import.
						System.Windows.Forms.Application.DoEvents();
						loaded = K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695264086), System.Convert.ToString(reader[Resources.StringDecoder.Decode(2141654226 << 4 ^ -93273214)]), System.Convert.ToString(reader[Resources.StringDecoder.Decode(~-2086189176 ^ 2086401315)]), App.IntSettings.IntSettings2.BatchSize);
						if (!loaded)
						{
							OwnerForm.Txterr.Text += "取物料表聚合ID出错 代码：" + System.Convert.ToString(reader[Resources.StringDecoder.Decode(-(1136617759) ^ -1136617405)]) + Resources.StringDecoder.Decode(-(-551428635) ^ 551440509);
							OwnerForm.Txterr.Refresh();
							// Switches to the error tab, moves the caret to the end of the error
							// text and scrolls there so the newest message is visible. The same
							// sequence follows every failure below.
							OwnerForm.MainTabControl.SelectedIndex = 2;
							OwnerForm.Txterr.Focus();
							OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
							OwnerForm.Txterr.ScrollToCaret();
							allOk = false;
						}
					}
					// The reader is closed before the same command gets new text and runs again on
					// the same connection.
					reader.Close();
					sql = Resources.StringDecoder.Decode(-1375058067 ^ -1374779061);
					sql = sql + Resources.StringDecoder.Decode(1508635977 ^ 1508637205) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.Decode(-982309192 ^ -982362510);
					command.CommandText = System.Convert.ToString(sql);
					reader = command.ExecuteReader();
					OwnerForm.Lb.Text = "(1.4)预查-添加客户中";
					OwnerForm.Lb.Refresh();
					// Second pass mirrors the first for customer rows, but passes TimeoutSeconds
					// as the last argument instead of BatchSize.
					while (reader.Read())
					{
						System.Windows.Forms.Application.DoEvents();
						loaded = K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(1269474787 ^ 1269466897), System.Convert.ToString(reader[Resources.StringDecoder.Decode(-1076029917 ^ -1076070057)]), System.Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695084436)]), App.IntSettings.IntSettings2.TimeoutSeconds);
						if (!loaded)
						{
							OwnerForm.Txterr.Text += "取客户表聚合ID出错 代码：" + System.Convert.ToString(reader[Resources.StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626301593)]) + Resources.StringDecoder.Decode(936446317 << 2 ^ -549104308);
							OwnerForm.Txterr.Refresh();
							OwnerForm.MainTabControl.SelectedIndex = 2;
							OwnerForm.Txterr.Focus();
							OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
							OwnerForm.Txterr.ScrollToCaret();
							allOk = false;
						}
					}
					reader.Close();
					sql = Resources.StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005857794);
					sql = sql + Resources.StringDecoder.Decode(-1223389719 ^ -1223392587) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264312397);
					command.CommandText = System.Convert.ToString(sql);
					reader = command.ExecuteReader();
					OwnerForm.Lb.Text = Resources.StringDecoder.Decode(unchecked(-(-222785620)) ^ 222691800);
					OwnerForm.Lb.Refresh();
					// Third pass uses QueryFirstValue instead of TryLoadBill2. An empty-string
					// result counts as not found.
					while (reader.Read())
					{
						System.Windows.Forms.Application.DoEvents();
						lookupValue = K3Cloud.Integration.ErpGateway.QueryFirstValue(System.Convert.ToString(reader[Resources.StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718640010)]), Resources.StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149470521), System.Convert.ToString(reader[Resources.StringDecoder.Decode(-810081490 ^ -810258822)]));
						if (lookupValue == "")
						{
							OwnerForm.Txterr.Text += Resources.StringDecoder.Decode(-1375058067 ^ -1375057267) + System.Convert.ToString(reader[Resources.StringDecoder.Decode(1164646136 << 4 ^ 1454388960)]) + Resources.StringDecoder.Decode(1560397665 ^ 1560327881);
							OwnerForm.Txterr.Refresh();
							OwnerForm.MainTabControl.SelectedIndex = 2;
							OwnerForm.Txterr.Focus();
							OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
							OwnerForm.Txterr.ScrollToCaret();
							allOk = false;
						}
					}
					reader.Close();
					sql = Resources.StringDecoder.Decode(-1770644296 ^ -1770872830);
					sql = sql + Resources.StringDecoder.Decode(1269474787 ^ 1269476031) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.Decode(~971459849 ^ -971435278);
					command.CommandText = System.Convert.ToString(sql);
					reader = command.ExecuteReader();
					OwnerForm.Lb.Text = Resources.StringDecoder.Decode(unchecked(-(718374578)) ^ -718284420);
					OwnerForm.Lb.Refresh();
					// Fourth to seventh passes call TryLoadBill2 with a last argument of 1, each
					// with its own form text, query and columns.
					while (reader.Read())
					{
						System.Windows.Forms.Application.DoEvents();
						loaded = K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(1251109136 >> 6 ^ 19655138), System.Convert.ToString(reader[Resources.StringDecoder.Decode(2141654226 << 4 ^ -93236392)]), System.Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(-(-788213537)) ^ 788030069)]), 1);
						if (!loaded)
						{
							OwnerForm.Txterr.Text += Resources.StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668928418) + System.Convert.ToString(reader[Resources.StringDecoder.Decode(-(1487481694) ^ -1487451430)]) + Resources.StringDecoder.Decode(~-2086189176 ^ 2086213651);
							OwnerForm.Txterr.Refresh();
							OwnerForm.MainTabControl.SelectedIndex = 2;
							OwnerForm.Txterr.Focus();
							OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
							OwnerForm.Txterr.ScrollToCaret();
							allOk = false;
						}
					}
					reader.Close();
					sql = Resources.StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487791560);
					sql = sql + Resources.StringDecoder.Decode(-1576200930 >> 6 ^ -24626424) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.Decode(1508635977 ^ 1508848603);
					command.CommandText = System.Convert.ToString(sql);
					reader = command.ExecuteReader();
					OwnerForm.Lb.Text = Resources.StringDecoder.Decode(1897733698 << 4 ^ 299180768);
					OwnerForm.Lb.Refresh();
					while (reader.Read())
					{
						System.Windows.Forms.Application.DoEvents();
						loaded = K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(-1461891257 ^ -1461916079), System.Convert.ToString(reader[Resources.StringDecoder.Decode(-553220053 ^ -553342437)]), System.Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(-(643147530)) ^ -643230302)]), 1);
						if (!loaded)
						{
							OwnerForm.Txterr.Text += Resources.StringDecoder.Decode(990159936 >> 6 ^ 15474545) + System.Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535184116)]) + Resources.StringDecoder.Decode(-810081490 ^ -810293766);
							OwnerForm.Txterr.Refresh();
							OwnerForm.MainTabControl.SelectedIndex = 2;
							OwnerForm.Txterr.Focus();
							OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
							OwnerForm.Txterr.ScrollToCaret();
							allOk = false;
						}
					}
					reader.Close();
					sql = Resources.StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735515180);
					sql = sql + Resources.StringDecoder.Decode(~-1307809919 ^ 1307809570) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.Decode(751647727 ^ 751606341);
					command.CommandText = System.Convert.ToString(sql);
					reader = command.ExecuteReader();
					OwnerForm.Lb.Text = Resources.StringDecoder.Decode(1560397665 ^ 1560307385);
					OwnerForm.Lb.Refresh();
					while (reader.Read())
					{
						System.Windows.Forms.Application.DoEvents();
						loaded = K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895183154), System.Convert.ToString(reader[Resources.StringDecoder.Decode(-1461891257 ^ -1461923369)]), System.Convert.ToString(reader[Resources.StringDecoder.Decode(-140707255 ^ -140527843)]), 1);
						if (!loaded)
						{
							OwnerForm.Txterr.Text += Resources.StringDecoder.Decode(-516919413 ^ -516922773) + System.Convert.ToString(reader[Resources.StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275094007)]) + Resources.StringDecoder.Decode(463176879 ^ 463087273);
							OwnerForm.Txterr.Refresh();
							OwnerForm.MainTabControl.SelectedIndex = 2;
							OwnerForm.Txterr.Focus();
							OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
							OwnerForm.Txterr.ScrollToCaret();
							allOk = false;
						}
					}
					reader.Close();
					sql = Resources.StringDecoder.Decode(629784192 >> 5 ^ 19460250);
					sql = sql + Resources.StringDecoder.Decode(-958320926 ^ -958324290) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.Decode(1879443545 ^ 1879493799);
					command.CommandText = System.Convert.ToString(sql);
					reader = command.ExecuteReader();
					OwnerForm.Lb.Text = Resources.StringDecoder.Decode(308656770 ^ 308641710);
					OwnerForm.Lb.Refresh();
					while (reader.Read())
					{
						System.Windows.Forms.Application.DoEvents();
						loaded = K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(936446317 << 2 ^ -549153042), System.Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735762758)]), System.Convert.ToString(reader[Resources.StringDecoder.Decode(1822474088 ^ 219201099 ^ 1639140471)]), 1);
						if (!loaded)
						{
							OwnerForm.Txterr.Text += Resources.StringDecoder.Decode(-1223389719 ^ -1223393271) + System.Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(-(224897777)) ^ -224880813)]) + Resources.StringDecoder.Decode(-1076029917 ^ -1075981469);
							OwnerForm.Txterr.Refresh();
							OwnerForm.MainTabControl.SelectedIndex = 2;
							OwnerForm.Txterr.Focus();
							OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
							OwnerForm.Txterr.ScrollToCaret();
							allOk = false;
						}
					}
					reader.Close();
					sql = Resources.StringDecoder.Decode(1506986634 ^ 1507227424);
					sql = sql + Resources.StringDecoder.Decode(425400566 ^ 425400234) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.Decode(1277692173 << 3 ^ 1631634250);
					command.CommandText = System.Convert.ToString(sql);
					reader = command.ExecuteReader();
					OwnerForm.Lb.Text = Resources.StringDecoder.Decode(437428798 ^ 437433672);
					OwnerForm.Lb.Refresh();
					while (reader.Read())
					{
						System.Windows.Forms.Application.DoEvents();
						loaded = K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(-9192908 >> 6 ^ -140946), System.Convert.ToString(reader[Resources.StringDecoder.Decode(564799343 ^ 564808081)]), System.Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007220326)]), 1);
						if (!loaded)
						{
							// Unlike the other passes, this message has no leading text: it is
							// only the row's column value followed by a suffix.
							OwnerForm.Txterr.Text += System.Convert.ToString(reader[Resources.StringDecoder.Decode(-982309192 ^ -982300602)]) + Resources.StringDecoder.Decode(1321775076 ^ 1321786652);
							OwnerForm.Txterr.Refresh();
							OwnerForm.MainTabControl.SelectedIndex = 2;
							OwnerForm.Txterr.Focus();
							OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
							OwnerForm.Txterr.ScrollToCaret();
							allOk = false;
						}
					}
					reader.Close();
					sql = Resources.StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275409329);
					sql = sql + Resources.StringDecoder.Decode(-1804364295 ^ -1804363099) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.Decode(1879443545 ^ 1879476393);
					command.CommandText = System.Convert.ToString(sql);
					reader = command.ExecuteReader();
					OwnerForm.Lb.Text = Resources.StringDecoder.Decode(-845747266 ^ -845780314);
					OwnerForm.Lb.Refresh();
					// Final pass: a type column chooses LoadMaterialInfo or LoadCustomerInfo for
					// each row. Rows of any other type are skipped without a message.
					while (reader.Read())
					{
						string recordType = System.Convert.ToString(reader[Resources.StringDecoder.Decode(-976626665 ^ -976640431)]);
						if (recordType == Resources.StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632049093))
						{
							LoadMaterialInfo(reader[Resources.StringDecoder.Decode(~-1186437358 ^ 1186456213)].ToString(), System.Convert.ToInt64(reader[Resources.StringDecoder.Decode(-976626665 ^ -976640365)]));
							// StartTicks is the not-found signal, because the Load* helpers set it
							// to 0 when their query returns anything other than exactly one row.
							// If their login check fails they change nothing, so the value left by
							// the previous row is tested.
							if (App.Records.SessionState.StartTicks == 0L)
							{
								OwnerForm.Txterr.Text += Resources.StringDecoder.Decode(-891464673 ^ -891474329) + System.Convert.ToString(reader[Resources.StringDecoder.Decode(1164412270 ^ 1164443414)]) + Resources.StringDecoder.Decode(1506986634 ^ 1506954146) + System.Convert.ToString(reader[Resources.StringDecoder.Decode(1889502137 ^ 1889532221)]) + Resources.StringDecoder.Decode(271989741 << 2 ^ 1087925890);
								OwnerForm.Txterr.Refresh();
								OwnerForm.MainTabControl.SelectedIndex = 2;
								OwnerForm.Txterr.Focus();
								OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
								OwnerForm.Txterr.ScrollToCaret();
								allOk = false;
								System.Windows.Forms.Application.DoEvents();
							}
						}
						else if (recordType == Resources.StringDecoder.Decode(2141654226 << 4 ^ -93300306))
						{
							LoadCustomerInfo(reader[Resources.StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548857597)].ToString(), System.Convert.ToInt64(reader[Resources.StringDecoder.Decode(1604961519 ^ 1604959851)]));
							if (App.Records.SessionState.StartTicks == 0L)
							{
								OwnerForm.Txterr.Text += Resources.StringDecoder.Decode(1651179206 ^ 1651147966) + System.Convert.ToString(reader[Resources.StringDecoder.Decode(-936252426 ^ -936275570)]) + Resources.StringDecoder.Decode(-853083340 ^ -853116388) + System.Convert.ToString(reader[Resources.StringDecoder.Decode(-982309192 ^ -982295492)]) + Resources.StringDecoder.Decode(1557292096 ^ 1557325174);
								OwnerForm.Txterr.Refresh();
								OwnerForm.MainTabControl.SelectedIndex = 2;
								OwnerForm.Txterr.Focus();
								OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
								OwnerForm.Txterr.ScrollToCaret();
								allOk = false;
								System.Windows.Forms.Application.DoEvents();
							}
						}
					}
					OwnerForm.Refresh();
					// Runs only after every pass has finished, so the error box already lists all
					// failures. Any failure then aborts the whole import with a message box and
					// the error tab.
					if (!allOk)
					{
						OwnerForm.Lb.Text = "";
						OwnerForm.Txterr.Text += Resources.StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120605391);
						OwnerForm.Txterr.Refresh();
						System.Windows.Forms.MessageBox.Show(Resources.StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218765236), Resources.StringDecoder.Decode(-1644715538 ^ -1644715574));
						OwnerForm.MainTabControl.SelectedIndex = 2;
						return;
					}
					command.Dispose();
				}
				finally
				{
					if (connection != null) ((System.IDisposable)connection).Dispose();
				}
			}

			// Main phase: ClientVersion is placed into the table-list query, and further fixed
			// clauses are appended to it.
			connection = new System.Data.OleDb.OleDbConnection(App.Records.SessionState.ServerVersion);
			try
			{
				connection.Open();
				sql = Resources.StringDecoder.Decode(-853083340 ^ -853396460) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.Decode(308656770 ^ 308653932);
				sql += Resources.StringDecoder.Decode(-74199989 ^ -74204903);
				sql += Resources.StringDecoder.Decode(-9192908 >> 6 ^ -148590);
				sql += Resources.StringDecoder.Decode(unchecked(-(-551428635)) ^ 551197785);
				command = new System.Data.OleDb.OleDbCommand(sql, connection);
				reader = command.ExecuteReader();
				// The first execution is loaded into a DataTable only to count its rows. That
				// reader is used up, so the command runs a second time to get the reader the loop
				// walks.
				System.Data.DataTable table = new System.Data.DataTable();
				table.Load(reader);
				tableCount = table.Rows.Count;
				table.Dispose();
				reader = command.ExecuteReader();
				// With zero rows, the progress bar keeps its previous maximum and visibility, and
				// the loop below does nothing.
				if (tableCount > 0)
				{
					OwnerForm.ProgressIndicator.Maximum = tableCount;
					OwnerForm.ProgressIndicator.Visible = true;
					OwnerForm.Lb.Visible = true;
				}

				// Cleared before any table is processed.
				App.Records.SessionState.IsDirty = false;

				// step starts at 1, so the label reads "(1/N)" for the first table. For example,
				// with 5 tables the bar moves 1 to 5 against a maximum of 5.
				int step = 1;
				while (reader.Read())
				{
					OwnerForm.Lb.Text = "正在处理(" + System.Convert.ToString(step) + "/" + System.Convert.ToString(tableCount) + ")；";
					OwnerForm.Lb.Refresh();
					OwnerForm.ProgressIndicator.Value = step;
					OwnerForm.ProgressIndicator.Refresh();
					// Each row gives ImportTable a save-table value and a table name. A failure
					// logs the table name and shows the error tab; a success shows the log tab.
					// The loop continues with the next table either way.
					if (!ImportTable(System.Convert.ToString(reader[Resources.StringDecoder.Decode(-1804364295 ^ -1804543827)]), System.Convert.ToString(reader[Resources.StringDecoder.Decode(-15295715 ^ -15272515)])))
					{
						System.Windows.Forms.Application.DoEvents();
						OwnerForm.Txterr.Text += Resources.StringDecoder.Decode(1340944928 ^ 1340948416) + System.Convert.ToString(reader[Resources.StringDecoder.Decode(1456900792 ^ 1456923672)]) + Resources.StringDecoder.Decode(1560397665 ^ 1560610825);
						OwnerForm.Txterr.Refresh();
						OwnerForm.Txterr.Focus();
						OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
						OwnerForm.Txterr.ScrollToCaret();
						OwnerForm.MainTabControl.SelectedIndex = 2;
					}
					else
					{
						OwnerForm.MainTabControl.SelectedIndex = 1;
					}
					OwnerForm.Refresh();
					step++;
				}
				// Elapsed whole seconds since startTime, shown in minutes. For example, 150
				// seconds gives 2.5, formatted with at most two decimals.
				elapsedSeconds = Microsoft.VisualBasic.DateAndTime.DateDiff(Microsoft.VisualBasic.DateInterval.Second, startTime, System.DateTime.Now);
				OwnerForm.StatusLabel.Text = "花费时间：" + Microsoft.VisualBasic.Strings.Format(elapsedSeconds / 60d, "#########.##") + "分钟";
				OwnerForm.ProgressIndicator.Visible = false;
				OwnerForm.Lb.Text = "结束";
				reader.Close();
			}
			finally
			{
				if (connection != null) ((System.IDisposable)connection).Dispose();
			}
			OwnerForm.Lb.Refresh();
		}

		/// <summary>
		/// Imports one table as one ERP bill and returns true only when save, submit and audit all
		/// succeed. It reads detail rows for saveTable and tableName, takes the header from the
		/// first row and builds one detail entry per row. It then reads a second result for repeat
		/// entries and sends the request. Failures append tableName to TxtAbort and a reason to
		/// Txterr, except a failed login, which returns false silently.
		/// </summary>
		private bool ImportTable(string saveTable, string tableName)
		{
			OwnerForm.txtlog.Text += System.Convert.ToString(System.DateTime.Now) + Resources.StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623810380) + tableName + Resources.StringDecoder.Decode(-553220053 ^ -553219547);
			string materialType = "";
			string cancelFlag = "";
			string executeFlag = "";
			string deliveryDate = "";
			// Reset here because these values live in fields and would otherwise carry over from
			// the previous table.
			currentPrice = 0;
			taxAmountTotal = 0;
			priceTotal = 0;
			System.Data.OleDb.OleDbConnection connection = new System.Data.OleDb.OleDbConnection(App.Records.SessionState.ServerVersion);
			try
			{
				connection.Open();
				string sql = Resources.StringDecoder.Decode(unchecked(-(643147530)) ^ -643153616);
				sql = sql + Resources.StringDecoder.Decode(-(-788213537) ^ 788215551) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735751914);
				// saveTable and tableName are placed directly into the SQL text between fixed
				// pieces.
				sql = sql + Resources.StringDecoder.Decode(1321775076 ^ 1322020178) + saveTable + Resources.StringDecoder.Decode(unchecked(-(247494372)) ^ -247464124) + tableName + Resources.StringDecoder.Decode(~971459849 ^ -971442046);
				sql += Resources.StringDecoder.Decode(~-2086189176 ^ 2086194691);
				System.Data.OleDb.OleDbCommand command = new System.Data.OleDb.OleDbCommand(sql, connection);
				System.Data.OleDb.OleDbDataReader reader = command.ExecuteReader();
				// A new client and login are made for every table. A LoginResultType of 1 is the
				// only value that lets the import continue.
				Kingdee.BOS.WebApi.Client.K3CloudApiClient client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(App.Records.SessionState.ServerAddress);
				string loginResult = client.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);
				int loginType = Newtonsoft.Json.Linq.Extensions.Value<int>(Newtonsoft.Json.Linq.JObject.Parse(loginResult)["LoginResultType"]);
				if (loginType == 1)
				{
					string formId = Resources.StringDecoder.Decode(2141654226 << 4 ^ -93091918);
					Newtonsoft.Json.Linq.JArray resultArray = new Newtonsoft.Json.Linq.JArray();
					Newtonsoft.Json.Linq.JArray entityArray = new Newtonsoft.Json.Linq.JArray();
					Newtonsoft.Json.Linq.JObject repeatOption = new Newtonsoft.Json.Linq.JObject();
					// entityArray holds a single option object with one fixed key and value.
					repeatOption.Add(Resources.StringDecoder.Decode(1340944928 ^ 1340944496), Resources.StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36403546));
					entityArray.Add(repeatOption);
					string autoAdjust = Resources.StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218767912);
					string interationFlags = "";
					string ignoreFlag = Resources.StringDecoder.Decode(245029868 ^ 245029250);
					string controlPrecision = Resources.StringDecoder.Decode(-459297281 ^ -459296867);
					string validateFlag = Resources.StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005641730);
					string numberSearch = Resources.StringDecoder.Decode(-122797193 ^ -122797803);
					string verifyBaseData = Resources.StringDecoder.Decode(-549623992 << 4 ^ -204048670);
					string entryBatchFill = "";
					string validateRepeat = "";
					Newtonsoft.Json.Linq.JObject request = new Newtonsoft.Json.Linq.JObject();
					// Top-level request options. Several are fixed strings, and the empty ones are
					// sent as empty strings rather than left out.
					request.Add(Resources.StringDecoder.Decode(1456900792 ^ 1456900292), resultArray);
					request.Add(Resources.StringDecoder.Decode(unchecked(-(643147530)) ^ -643147178), entityArray);
					request.Add(Resources.StringDecoder.Decode(-1014904730 ^ -1014904158), autoAdjust);
					request.Add(Resources.StringDecoder.Decode(~-2086189176 ^ 2086189717), interationFlags);
					request.Add(Resources.StringDecoder.Decode(-15295715 ^ -15296031), ignoreFlag);
					request.Add(Resources.StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883824937), controlPrecision);
					request.Add(Resources.StringDecoder.Decode(2131130859 << 2 ^ -65411870), validateFlag);
					request.Add(Resources.StringDecoder.Decode(271989741 << 2 ^ 1087958238), numberSearch);
					request.Add(Resources.StringDecoder.Decode(unchecked(-(224897777)) ^ -224897399), verifyBaseData);
					request.Add(Resources.StringDecoder.Decode(2141654226 << 4 ^ -93270388), entryBatchFill);
					request.Add(Resources.StringDecoder.Decode(unchecked(-(643147530)) ^ -643146952), validateRepeat);
					//以下是表头
					Newtonsoft.Json.Linq.JObject model = new Newtonsoft.Json.Linq.JObject();
					int autoSubmit = 0;
					// The header is filled in stages: fixed fields here, fields from the first
					// detail row inside the loop, and both entry arrays after the second query.
					model.Add(Resources.StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149435315), autoSubmit);
					// tableName goes into the header only when Priority is 0.
					if (App.Records.SessionState.Priority == 0)
					{
						model.Add(Resources.StringDecoder.Decode(-9192908 >> 6 ^ -149052), tableName);
					}
					Newtonsoft.Json.Linq.JObject formNumber = new Newtonsoft.Json.Linq.JObject();
					string value = saveTable;
					// The same reference object, with Number set to saveTable, is added under
					// three header keys.
					formNumber.Add("Number", value);
					model.Add(Resources.StringDecoder.Decode(-1967494588 ^ -1967453150), formNumber);
					model.Add(Resources.StringDecoder.Decode(-891464673 ^ -891427845), formNumber);
					model.Add(Resources.StringDecoder.Decode(2131130859 << 2 ^ -65486226), formNumber);
					model.Add(Resources.StringDecoder.Decode(1050486580 ^ 1050444850), Resources.StringDecoder.Decode(-1576200930 >> 6 ^ -24537220));
					model.Add(Resources.StringDecoder.Decode(990159936 >> 6 ^ 15560741), Resources.StringDecoder.Decode(~-1307809919 ^ 1307805960));
					model.Add(Resources.StringDecoder.Decode(-976626665 ^ -976700741), Resources.StringDecoder.Decode(-908130927 ^ -908130305));
					model.Add(Resources.StringDecoder.Decode(-1770644296 ^ -1770537066), Resources.StringDecoder.Decode(-1223389719 ^ -1223391481));
					model.Add(Resources.StringDecoder.Decode(unchecked(-(643147530)) ^ -642871102), Resources.StringDecoder.Decode(-1804364295 ^ -1804363881));
					model.Add(Resources.StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007051852), Resources.StringDecoder.Decode(-140707255 ^ -140707801));
					model.Add(Resources.StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626284101), Resources.StringDecoder.Decode(629784192 >> 5 ^ 19681178));
					//以下是明细
					Newtonsoft.Json.Linq.JArray repeatEntries = new Newtonsoft.Json.Linq.JArray();
					Newtonsoft.Json.Linq.JArray detailEntries = new Newtonsoft.Json.Linq.JArray();
					// rowNumber only matters for the test against 1 that picks the first row as
					// the source of header fields.
					short rowNumber = 0;
					while (reader.Read())
					{
						rowNumber++;//明细行数
						Newtonsoft.Json.Linq.JObject detail = new Newtonsoft.Json.Linq.JObject();
						// Header fields come only from the first row. Later rows' values for these
						// columns are ignored.
						if (rowNumber == 1)
						{
							string materialCode = System.Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591899389)]);
							model.Add(Resources.StringDecoder.Decode(1824279551 ^ 1824275681), materialCode);
							model.Add(Resources.StringDecoder.Decode(-976626665 ^ -976640975), materialCode);
							model.Add(Resources.StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259615976), Resources.StringDecoder.Decode(425400566 ^ 425400160));
							model.Add(Resources.StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551324377), Resources.StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632107193));
							Newtonsoft.Json.Linq.JObject supplier = new Newtonsoft.Json.Linq.JObject();
							value = System.Convert.ToString(reader[Resources.StringDecoder.Decode(1340944928 ^ 1340947586)]);
							supplier.Add("Number", value);
							model.Add(Resources.StringDecoder.Decode(463176879 ^ 463087129), supplier);
							model.Add(Resources.StringDecoder.Decode(~-2086189176 ^ 2086214279), supplier);
							Newtonsoft.Json.Linq.JObject taxRate = new Newtonsoft.Json.Linq.JObject();
							// The tax-rate reference carries an integer id from QueryFirstInt
							// rather than a Number.
							int taxRateId = K3Cloud.Integration.ErpGateway.QueryFirstInt(System.Convert.ToString(reader[Resources.StringDecoder.Decode(~-2086189176 ^ 2086196873)]));
							taxRate.Add(Resources.StringDecoder.Decode(1164646136 << 4 ^ 1454470500), taxRateId);
							model.Add(Resources.StringDecoder.Decode(1321775076 ^ 1321776402), taxRate);
							model.Add(Resources.StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551367449), taxRate);
							Newtonsoft.Json.Linq.JObject debtor = new Newtonsoft.Json.Linq.JObject();
							value = System.Convert.ToString(reader[Resources.StringDecoder.Decode(751647727 ^ 751654141)]);
							debtor.Add("Number", value);
							model.Add(Resources.StringDecoder.Decode(-1804364295 ^ -1804344763), debtor);
							value = System.Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259689514)]);
							Newtonsoft.Json.Linq.JObject stock = new Newtonsoft.Json.Linq.JObject();
							stock.Add("Number", value);
							model.Add(Resources.StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149473213), stock);
							model.Add(Resources.StringDecoder.Decode(564799343 ^ 564871259), stock);
							value = System.Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100611529)]);
							Newtonsoft.Json.Linq.JObject grade = new Newtonsoft.Json.Linq.JObject();
							grade.Add("Number", value);
							model.Add(Resources.StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264312851), grade);
							// This reference number comes from QueryFirstValue, called with the
							// row value, a fixed text and saveTable.
							value = K3Cloud.Integration.ErpGateway.QueryFirstValue(System.Convert.ToString(reader[Resources.StringDecoder.Decode(-845747266 ^ -845696290)]), Resources.StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035417100), saveTable);
							Newtonsoft.Json.Linq.JObject legal = new Newtonsoft.Json.Linq.JObject();
							legal.Add("Number", value);
							model.Add(Resources.StringDecoder.Decode(-1482642865 ^ -1482416797), legal);
							// FindBillNumber(saveTable) supplies the Number for two header keys.
							value = K3Cloud.Integration.ErpGateway.FindBillNumber(saveTable);
							Newtonsoft.Json.Linq.JObject destination = new Newtonsoft.Json.Linq.JObject();
							destination.Add("Number", value);
							model.Add(Resources.StringDecoder.Decode(-853083340 ^ -853059382), destination);
							model.Add(Resources.StringDecoder.Decode(-459297281 ^ -459599077), destination);
							Newtonsoft.Json.Linq.JObject unit = new Newtonsoft.Json.Linq.JObject();
							unit.Add(Resources.StringDecoder.Decode(1269474787 ^ 1269701349), Resources.StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845375592));
							model.Add(Resources.StringDecoder.Decode(~-836359424 ^ 836594681), unit);
							double quantity = System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591915863)]);
							model.Add(Resources.StringDecoder.Decode(unchecked(-(247494372)) ^ -247527462), quantity);
							model.Add(Resources.StringDecoder.Decode(unchecked(-(-551428635)) ^ 551519807), quantity);
							model.Add(Resources.StringDecoder.Decode(-1025690180 ^ -1025902036), System.Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100545557)]));
							// Adds dynamic header fields. A column whose name starts with one
							// two-character prefix adds its string value under the name without
							// the prefix; the other prefix adds an object with a Number. Every
							// column name needs at least two characters for Substring(0, 2), and a
							// stripped name that already exists in the header makes JObject.Add
							// throw.
							for (int i = 0; i < reader.FieldCount; i++)
							{
								string fieldName = reader.GetName(i);
								if (fieldName.Substring(0, 2) == Resources.StringDecoder.Decode(149741408 ^ 149727034))
								{
									model.Add(fieldName.Substring(2, fieldName.Length - 2), System.Convert.ToString(reader[fieldName]));
								}
								if (fieldName.Substring(0, 2) == Resources.StringDecoder.Decode(-1461891257 ^ -1461897435))
								{
									Newtonsoft.Json.Linq.JObject reference = new Newtonsoft.Json.Linq.JObject();
									string referenceKey = "Number";
									string referenceValue = System.Convert.ToString(reader[fieldName]);
									reference[referenceKey] = referenceValue;
									model.Add(fieldName.Substring(2, fieldName.Length - 2), reference);
								}
							}
						}
						// Read on every row, so the repeat entries built later use the delivery
						// date of the last detail row.
						deliveryDate = System.Convert.ToString(reader[Resources.StringDecoder.Decode(1889502137 ^ 1889529121)]);
						materialType = System.Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(-(643147530)) ^ -643161424)]);
						// The type column selects one of two detail layouts. A row that matches
						// neither still adds an empty detail object.
						if (materialType == Resources.StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259660960))
						{
							// LoadProductQuote must run first, because the detail reads the
							// StartTicks, EndTicks and FreightCharge it leaves in SessionState.
							LoadProductQuote(reader[Resources.StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144103117)].ToString(), System.Convert.ToInt64(reader[Resources.StringDecoder.Decode(1277692173 << 3 ^ 1631597292)]));
							currentPrice = App.Records.SessionState.FreightCharge;
							detail.Add(Resources.StringDecoder.Decode(271989741 << 2 ^ 1087919364), Resources.StringDecoder.Decode(1557292096 ^ 1557337770));
							detail.Add(Resources.StringDecoder.Decode(-516919413 ^ -516893375), App.Records.SessionState.StartTicks);
							detail.Add(Resources.StringDecoder.Decode(1456900792 ^ 1456877658), App.Records.SessionState.EndTicks);
							detail.Add(Resources.StringDecoder.Decode(1164646136 << 4 ^ 1454495096), System.Convert.ToInt64(reader[Resources.StringDecoder.Decode(-1644715538 ^ -1644700822)]));
							detail.Add(Resources.StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120583539), reader[Resources.StringDecoder.Decode(1321775076 ^ 1321784732)].ToString());
							detail.Add(Resources.StringDecoder.Decode(245029868 ^ 245071622), currentPrice);
							// lookupText is cleared just before use, so this detail key carries an
							// empty string whatever a lookup stored.
							lookupText = "";
							detail.Add(Resources.StringDecoder.Decode(-1401177042 ^ -1401284164), lookupText);
							detail.Add(Resources.StringDecoder.Decode(586015962 ^ 585718618), System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(-1578886959 ^ -1578823299)]));
							// Product of two row values with no rounding. For example, 2 and 3.5
							// give 7.
							detail.Add(Resources.StringDecoder.Decode(446273902 ^ 446506552), System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(2141654226 << 4 ^ -93207412)]) * System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(446273902 ^ 446248540)]));

							value = System.Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474808133)]);
							Newtonsoft.Json.Linq.JObject unitNumber = new Newtonsoft.Json.Linq.JObject();
							unitNumber.Add("Number", value);
							detail.Add(Resources.StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626080335), System.Convert.ToString(reader[Resources.StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264222737)]));
							// Each detail carries a sub-entry array with exactly one object, built
							// from fixed texts, the looked-up SessionState values and one row
							// column.
							Newtonsoft.Json.Linq.JArray subEntries = new Newtonsoft.Json.Linq.JArray();
							Newtonsoft.Json.Linq.JObject subEntry = new Newtonsoft.Json.Linq.JObject();
							subEntry.Add(Resources.StringDecoder.Decode(1740485071 ^ 1740209781), Resources.StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623526146));
							subEntry.Add(Resources.StringDecoder.Decode(760075001 >> 2 ^ 190293144), Resources.StringDecoder.Decode(1824279551 ^ 1824031327));
							subEntry.Add(Resources.StringDecoder.Decode(1506986634 ^ 1507203812), App.Records.SessionState.StartTicks);
							subEntry.Add(Resources.StringDecoder.Decode(-1804364295 ^ -1804122803), App.Records.SessionState.EndTicks);
							subEntry.Add(Resources.StringDecoder.Decode(-12474357 ^ -12224263), (double)App.Records.SessionState.FreightCharge);
							subEntry.Add(Resources.StringDecoder.Decode(1251109136 >> 6 ^ 19831024), System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(-1529850518 >> 1 ^ -764861671)]));
							subEntries.Add(subEntry);
							detail.Add(Resources.StringDecoder.Decode(951930285 ^ 951682733), subEntries);
						}
						if (materialType == Resources.StringDecoder.Decode(-1482642865 ^ -1482508995))
						{
							// Same layout as the product branch, but the values come from
							// LoadMaterialInfo, so they must be read right after that call.
							LoadMaterialInfo(reader[Resources.StringDecoder.Decode(1269474787 ^ 1269489563)].ToString(), System.Convert.ToInt64(reader[Resources.StringDecoder.Decode(-982309192 ^ -982295492)]));
							detail.Add(Resources.StringDecoder.Decode(1269474787 ^ 1269440339), Resources.StringDecoder.Decode(1269474787 ^ 1269349009));
							currentPrice = App.Records.SessionState.FreightCharge;
							detail.Add(Resources.StringDecoder.Decode(-1076029917 ^ -1075991319), App.Records.SessionState.StartTicks);
							detail.Add(Resources.StringDecoder.Decode(539804118 ^ 539786036), App.Records.SessionState.EndTicks);
							detail.Add(Resources.StringDecoder.Decode(1295153676 ^ 1295171828), System.Convert.ToInt64(reader[Resources.StringDecoder.Decode(-1967494588 ^ -1967517504)]));
							detail.Add(Resources.StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33236531), reader[Resources.StringDecoder.Decode(-122797193 ^ -122799857)].ToString());
							detail.Add(Resources.StringDecoder.Decode(-12474357 ^ -12579615), currentPrice);
							lookupText = "";
							detail.Add(Resources.StringDecoder.Decode(-1375058067 ^ -1374952705), lookupText);
							detail.Add(Resources.StringDecoder.Decode(425400566 ^ 425699190), System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(539804118 ^ 539871354)]));
							detail.Add(Resources.StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136383561), System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(425400566 ^ 425333082)]) * System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(539804118 ^ 539782884)]));

							value = System.Convert.ToString(reader[Resources.StringDecoder.Decode(1277692173 << 3 ^ 1631619636)]);
							Newtonsoft.Json.Linq.JObject unitNumber = new Newtonsoft.Json.Linq.JObject();
							unitNumber.Add("Number", value);
							detail.Add(Resources.StringDecoder.Decode(-1401177042 ^ -1400933492), System.Convert.ToString(reader[Resources.StringDecoder.Decode(-908130927 ^ -908126551)]));
							Newtonsoft.Json.Linq.JArray subEntries = new Newtonsoft.Json.Linq.JArray();
							Newtonsoft.Json.Linq.JObject subEntry = new Newtonsoft.Json.Linq.JObject();
							subEntry.Add(Resources.StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718995796), Resources.StringDecoder.Decode(586015962 ^ 585708906));
							subEntry.Add(Resources.StringDecoder.Decode(-516919413 ^ -516636755), Resources.StringDecoder.Decode(1557292096 ^ 1557575070));
							subEntry.Add(Resources.StringDecoder.Decode(-599119846 ^ -148132951 ^ 728060893), App.Records.SessionState.StartTicks);
							subEntry.Add(Resources.StringDecoder.Decode(-1384095688 ^ -1383812980), App.Records.SessionState.EndTicks);
							subEntry.Add(Resources.StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845128244), (double)App.Records.SessionState.FreightCharge);
							subEntry.Add(Resources.StringDecoder.Decode(-1482642865 ^ -1482392805), System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(1612404971 ^ 1612337479)]));
							subEntries.Add(subEntry);
							detail.Add(Resources.StringDecoder.Decode(-15295715 ^ -15577059), subEntries);
						}
						// Added once per row, whatever its type.
						detailEntries.Add(detail);
					}
					reader.Close();
					// Totals restart at zero for the repeat-entry query.
					taxAmountTotal = 0;
					priceTotal = 0;
					sql = Resources.StringDecoder.Decode(-459297281 ^ -459571213);
					sql = sql + Resources.StringDecoder.Decode(1164646136 << 4 ^ 1454470750) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668925362);
					// Second query over the same saveTable and tableName. Its rows become repeat
					// entries rather than details.
					sql = sql + Resources.StringDecoder.Decode(1269474787 ^ 1269720917) + saveTable + Resources.StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100543717) + tableName + Resources.StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035341286);
					sql += Resources.StringDecoder.Decode(672908641 ^ 673126173);
					command.CommandText = sql;
					reader = command.ExecuteReader();
					// Each row gives one repeat entry, with references built from its own columns
					// plus the constants 1 and 0.
					while (reader.Read())
					{
						//明细重复的行
						Newtonsoft.Json.Linq.JObject entry = new Newtonsoft.Json.Linq.JObject();
						value = System.Convert.ToString(reader[Resources.StringDecoder.Decode(1251109136 >> 6 ^ 19650356)]);
						Newtonsoft.Json.Linq.JObject organization = new Newtonsoft.Json.Linq.JObject();
						organization.Add("Number", value);
						entry.Add(Resources.StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668839176), organization);
						cancelFlag = System.Convert.ToString(reader[Resources.StringDecoder.Decode(463176879 ^ 463054495)]);
						executeFlag = System.Convert.ToString(reader[Resources.StringDecoder.Decode(-1576200930 >> 6 ^ -24532436)]);
						Newtonsoft.Json.Linq.JObject cancelReference = new Newtonsoft.Json.Linq.JObject();
						cancelReference.Add("Number", cancelFlag);
						entry.Add(Resources.StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222280532), cancelReference);
						Newtonsoft.Json.Linq.JObject executeReference = new Newtonsoft.Json.Linq.JObject();
						executeReference.Add("Number", executeFlag);
						entry.Add(Resources.StringDecoder.Decode(1889502137 ^ 1889413801), executeReference);
						entry.Add(Resources.StringDecoder.Decode(-1461891257 ^ -1461917959), 1);
						entry.Add(Resources.StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695510648), 0);
						entry.Add(Resources.StringDecoder.Decode(922480922 - -296287536 ^ 1218791312), Resources.StringDecoder.Decode(-(643147530) ^ -643149288));
						entry.Add(Resources.StringDecoder.Decode(245029868 ^ 245068356), deliveryDate);
						entry.Add(Resources.StringDecoder.Decode(-1549443950 ^ -1549689272), System.Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(-(224897777)) ^ -224901577)]));
						entry.Add(Resources.StringDecoder.Decode(unchecked(-(247494372)) ^ -247768112), System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(446273902 ^ 446206146)]));
						// Amounts are products of two columns rounded to two decimals. For
						// example, 3 × 1.111 = 3.333 becomes 3.33.
						entry.Add(Resources.StringDecoder.Decode(2141654226 << 4 ^ -93057492), System.Math.Round(System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222239698)]) * System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(1050486580 ^ 1050511366)]), 2));
						entry.Add(Resources.StringDecoder.Decode(~-1186437358 ^ 1186155039), System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(-845747266 ^ -845684206)]));
						entry.Add(Resources.StringDecoder.Decode(-122797193 ^ -123043621), System.Math.Round(System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(245029868 ^ 245092928)]) * System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259682632)]), 2));
						entry.Add(Resources.StringDecoder.Decode(unchecked(-(247494372)) ^ -247772618), System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(463176879 ^ 463113475)]));
						entry.Add(Resources.StringDecoder.Decode(446273902 ^ 446519860), System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(629784192 >> 5 ^ 19743832)]));
						// priceTotal sums one column and taxAmountTotal sums the rounded products
						// over all repeat rows. Both fields hold the table's totals once this loop
						// ends.
						priceTotal = priceTotal + System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218832358)]);
						taxAmountTotal = taxAmountTotal + System.Math.Round(System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(-958320926 ^ -958388402)]) * System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(2131130859 << 2 ^ -65451874)]), 2);
						repeatEntries.Add(entry);
					}
					reader.Close();
					// Both entry arrays go into the header only after all rows are read. The
					// header is then placed in the request under its own key.
					model.Add(Resources.StringDecoder.Decode(425400566 ^ 425712440), repeatEntries);
					model.Add(Resources.StringDecoder.Decode(-1578886959 ^ -1579103283), detailEntries);
					request.Add(Resources.StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144081693), model);
					// Serialized as compact JSON. A plain text replacement then swaps one fixed
					// substring for another across the whole text, including any matching text
					// inside values.
					string json = request.ToString(Newtonsoft.Json.Formatting.None, null);
					json = json.Replace(Resources.StringDecoder.Decode(-140707255 ^ -140736701), Resources.StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626362589));
					// Chain: Save, then Submit and Audit by the saved bill's number. Each step
					// runs only if the previous one reported IsSuccess.
					string saveResult = client.Save(formId, json);
					Newtonsoft.Json.Linq.JObject result = Newtonsoft.Json.Linq.JObject.Parse(saveResult);
					bool success = Newtonsoft.Json.Linq.Extensions.Value<bool>(result["Result"]["ResponseStatus"]["IsSuccess"]);
					if (success)
					{
						// The id and the number of the first returned entity identify the saved
						// bill in the log and error text.
						int id = Newtonsoft.Json.Linq.Extensions.Value<int>(result["Result"][Resources.StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895272580)]);
						Newtonsoft.Json.Linq.JArray entities = Newtonsoft.Json.Linq.JArray.Parse(result["Result"][Resources.StringDecoder.Decode(-15295715 ^ -15301471)].ToString());
						string number = entities[0][Resources.StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100543889)].ToString();
						// The number is wrapped in fixed text to form the Submit argument. Audit
						// below uses the same pattern.
						string submitResult = client.Submit(formId, Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643454543) + number + Resources.StringDecoder.Decode(951930285 ^ 951928111));
						bool processed = Newtonsoft.Json.Linq.Extensions.Value<bool>(Newtonsoft.Json.Linq.JObject.Parse(submitResult)["Result"]["ResponseStatus"]["IsSuccess"]);
						if (processed)
						{
							string auditResult = client.Audit(formId, Resources.StringDecoder.Decode(1456900792 ^ 1456898812) + number + Resources.StringDecoder.Decode(unchecked(-(247494372)) ^ -247496698));
							processed = Newtonsoft.Json.Linq.Extensions.Value<bool>(Newtonsoft.Json.Linq.JObject.Parse(auditResult)["Result"]["ResponseStatus"]["IsSuccess"]);
						}
						// processed is false when either Submit or Audit failed. The bill stays
						// saved, and the table name is listed in TxtAbort.
						if (!processed)
						{
							OwnerForm.TxtAbort.Text += tableName + "\r\n";
							OwnerForm.Txterr.Text += "提交或审核失败 [内码]：" + id + " [单号]：" + number + "\r\n";
							return false;
						}
						OwnerForm.txtlog.Text += "成功 [内码]：" + id + " [单号]：" + number + "\r\n";
						// When IsPosted is set, the log box is scrolled to its end and the log tab
						// is shown.
						if (App.Records.SessionState.IsPosted)
						{
							OwnerForm.txtlog.Focus();
							OwnerForm.txtlog.Select(OwnerForm.txtlog.TextLength, 0);
							OwnerForm.txtlog.ScrollToCaret();
							OwnerForm.MainTabControl.SelectedIndex = 1;
						}
						return true;
					}
					else
					{
						OwnerForm.TxtAbort.Text += tableName + "\r\n";
						// Only the first error's message is shown. An empty error list would make
						// errors[0] throw.
						Newtonsoft.Json.Linq.JArray errors = Newtonsoft.Json.Linq.JArray.Parse(result["Result"]["ResponseStatus"][Resources.StringDecoder.Decode(-678514653 - -1189823497 ^ 511311400)].ToString());
						string message = errors[0][Resources.StringDecoder.Decode(-936252426 ^ -936255006)].ToString();
						OwnerForm.Txterr.Text += Resources.StringDecoder.Decode(586015962 ^ 586007562) + message + Resources.StringDecoder.Decode(-1770644296 ^ -1770643786);
						return false;
					}
				}
				else
				{
					// A failed login returns false without writing any message, so RunImport's
					// error line is the only trace.
					return false;
				}
			}
			finally
			{
				if (connection != null) ((System.IDisposable)connection).Dispose();
			}
		}

		/// <summary>
		/// Looks up one material by number and tableId with a bill query. It stores eight values in
		/// SessionState (StartTicks, EndTicks, FreightCharge, DiscountRate) and in materialName,
		/// unitId, baseUnitId and lookupText. Exactly one matching row fills them; zero or several
		/// rows reset all eight to empty or zero, which callers detect as StartTicks equal to 0. A
		/// failed login leaves every value as it was.
		/// </summary>
		private void LoadMaterialInfo(string materialNumber, long tableId)
		{
			string formId = "";
			string fieldKeys = "";
			string filter = "";
			Kingdee.BOS.WebApi.Client.K3CloudApiClient client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(App.Records.SessionState.ServerAddress);
			string loginResult = client.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);
			int loginType = Newtonsoft.Json.Linq.Extensions.Value<int>(Newtonsoft.Json.Linq.JObject.Parse(loginResult)["LoginResultType"]);
			if (loginType == 1)
			{
				formId = Resources.StringDecoder.Decode(-1223389719 ^ -1223257445);
				fieldKeys = Resources.StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551156557);
				// The filter joins fixed text, materialNumber and tableId. materialNumber is
				// inserted exactly as given.
				filter = Resources.StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623833902) + materialNumber + Resources.StringDecoder.Decode(-516919413 ^ -516637763) + System.Convert.ToString(tableId);
				string orderBy = "";
				int topRowCount, startRow, limit;
				// All three paging values are sent as zero.
				topRowCount = 0;
				startRow = 0;
				limit = 0;
				Newtonsoft.Json.Linq.JObject query = new Newtonsoft.Json.Linq.JObject();
				query.Add("FormId", formId);
				query.Add("FieldKeys", fieldKeys);
				query.Add("FilterString", filter);
				query.Add("OrderString", orderBy);
				query.Add("TopRowCount", topRowCount);
				query.Add("StartRow", startRow);
				query.Add("Limit", limit);
				string queryJson = query.ToString(Newtonsoft.Json.Formatting.None, null);
				// Each inner list is one row, with its values in FieldKeys order. The index reads
				// below depend on that order.
				System.Collections.Generic.List<System.Collections.Generic.List<object>> rows = client.ExecuteBillQuery(queryJson);
				int rowCount = rows.Count;
				if (rowCount == 1)
				{
					System.Collections.Generic.List<object> row = rows[0];
					// Positions 0 to 7 map onto the shared fields in turn. A non-numeric value at
					// a numeric position makes the Convert call throw.
					App.Records.SessionState.StartTicks = System.Convert.ToInt64(row[0]);
					App.Records.SessionState.EndTicks = System.Convert.ToInt64(row[1]);
					materialName = System.Convert.ToString(row[2]);
					unitId = System.Convert.ToInt64(row[3]);
					baseUnitId = System.Convert.ToInt64(row[4]);
					lookupText = System.Convert.ToString(row[5]);
					App.Records.SessionState.FreightCharge = System.Convert.ToDouble(row[6]);
					App.Records.SessionState.DiscountRate = System.Convert.ToDouble(row[7]);
				}
				else
				{
					App.Records.SessionState.StartTicks = 0;
					App.Records.SessionState.EndTicks = 0;
					materialName = "";
					unitId = 0;
					baseUnitId = 0;
					lookupText = "";
					App.Records.SessionState.FreightCharge = 0;
					App.Records.SessionState.DiscountRate = 0;
				}
			}
		}

		/// <summary>
		/// Same query pattern as LoadMaterialInfo with its own form, fields and filter, but it sets
		/// only StartTicks, EndTicks and FreightCharge. DiscountRate and the instance fields keep
		/// whatever an earlier lookup left.
		/// </summary>
		private void LoadProductQuote(string materialNumber, long tableId)
		{
			string formId = "";
			string fieldKeys = "";
			string filter = "";
			Kingdee.BOS.WebApi.Client.K3CloudApiClient client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(App.Records.SessionState.ServerAddress);
			string loginResult = client.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);
			int loginType = Newtonsoft.Json.Linq.Extensions.Value<int>(Newtonsoft.Json.Linq.JObject.Parse(loginResult)["LoginResultType"]);
			if (loginType == 1)
			{
				formId = Resources.StringDecoder.Decode(-908130927 ^ -908167301);
				fieldKeys = Resources.StringDecoder.Decode(2141654226 << 4 ^ -93060704);
				filter = Resources.StringDecoder.Decode(271989741 << 2 ^ 1087935078) + materialNumber + Resources.StringDecoder.Decode(1557292096 ^ 1557383528) + System.Convert.ToString(tableId);
				string orderBy = "";
				int topRowCount, startRow, limit;
				topRowCount = 0;
				startRow = 0;
				limit = 0;

				Newtonsoft.Json.Linq.JObject query = new Newtonsoft.Json.Linq.JObject();
				query.Add("FormId", formId);
				query.Add("FieldKeys", fieldKeys);
				query.Add("FilterString", filter);
				query.Add("OrderString", orderBy);
				query.Add("TopRowCount", topRowCount);
				query.Add("StartRow", startRow);
				query.Add("Limit", limit);
				string queryJson = query.ToString(Newtonsoft.Json.Formatting.None, null);
				System.Collections.Generic.List<System.Collections.Generic.List<object>> rows = client.ExecuteBillQuery(queryJson);
				int rowCount = rows.Count;
				if (rowCount == 1)
				{
					System.Collections.Generic.List<object> row = rows[0];
					// Row positions 0 to 2, in FieldKeys order.
					App.Records.SessionState.StartTicks = System.Convert.ToInt64(row[0]);
					App.Records.SessionState.EndTicks = System.Convert.ToInt64(row[1]);
					App.Records.SessionState.FreightCharge = System.Convert.ToDouble(row[2]);
				}
				else
				{
					App.Records.SessionState.StartTicks = 0;
					App.Records.SessionState.EndTicks = 0;
					App.Records.SessionState.FreightCharge = 0;
				}
			}
		}

		/// <summary>
		/// Customer counterpart of LoadMaterialInfo: it handles five values, with lookupText in
		/// place of the material fields. Exactly one row fills them; otherwise all five reset to
		/// empty or zero, and a failed login changes nothing.
		/// </summary>
		private void LoadCustomerInfo(string customerNumber, long tableId)
		{
			string formId = "";
			string fieldKeys = "";
			string filter = "";
			Kingdee.BOS.WebApi.Client.K3CloudApiClient client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(App.Records.SessionState.ServerAddress);
			string loginResult = client.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);
			int loginType = Newtonsoft.Json.Linq.Extensions.Value<int>(Newtonsoft.Json.Linq.JObject.Parse(loginResult)["LoginResultType"]);
			if (loginType == 1)
			{
				formId = Resources.StringDecoder.Decode(~-2086189176 ^ 2086153465);
				fieldKeys = Resources.StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007253468);
				filter = Resources.StringDecoder.Decode(-891464673 ^ -891475507) + customerNumber + Resources.StringDecoder.Decode(2131130859 << 2 ^ -65197558) + System.Convert.ToString(tableId);
				string orderBy = "";
				int topRowCount, startRow, limit;
				topRowCount = 0;
				startRow = 0;
				limit = 0;
				Newtonsoft.Json.Linq.JObject query = new Newtonsoft.Json.Linq.JObject();
				query.Add("FormId", formId);
				query.Add("FieldKeys", fieldKeys);
				query.Add("FilterString", filter);
				query.Add("OrderString", orderBy);
				query.Add("TopRowCount", topRowCount);
				query.Add("StartRow", startRow);
				query.Add("Limit", limit);
				string queryJson = query.ToString(Newtonsoft.Json.Formatting.None, null);
				System.Collections.Generic.List<System.Collections.Generic.List<object>> rows = client.ExecuteBillQuery(queryJson);
				int rowCount = rows.Count;
				if (rowCount == 1)
				{
					System.Collections.Generic.List<object> row = rows[0];
					// Row positions 0 to 4, in FieldKeys order. Position 2 goes to lookupText, and
					// the rest go to SessionState.
					App.Records.SessionState.StartTicks = System.Convert.ToInt64(row[0]);
					App.Records.SessionState.EndTicks = System.Convert.ToInt64(row[1]);
					lookupText = System.Convert.ToString(row[2]);
					App.Records.SessionState.FreightCharge = System.Convert.ToDouble(row[3]);
					App.Records.SessionState.DiscountRate = System.Convert.ToDouble(row[4]);
				}
				else
				{
					App.Records.SessionState.StartTicks = 0;
					App.Records.SessionState.EndTicks = 0;
					lookupText = "";
					App.Records.SessionState.FreightCharge = 0;
					App.Records.SessionState.DiscountRate = 0;
				}
			}
		}
	}
}
