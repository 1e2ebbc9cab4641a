/*
 * Copies bill records from an OLE DB source into a K3Cloud system through K3CloudApiClient.
 * RunSync first checks that the source result set has 20 expected column names. If
 * SessionState.IsApproved is set, it runs three pre-load passes through ErpGateway.TryLoadBill2.
 * It then calls SyncBill once per bill row. SyncBill reads the bill's detail rows, builds one JSON
 * document, and calls Save; when Save reports success it calls Submit and Audit. QueryBaseData
 * resolves single lookups into the static StringSettings fields, which SyncBill reads straight
 * after each call. All progress and errors go to controls on MainWindow, which must be assigned
 * before RunSync is called.
 */
using System;

using System.Collections.Generic;

using System.Data;

using System.Data.OleDb;

using System.Windows.Forms;

using Kingdee.BOS.WebApi.Client;

using Microsoft.VisualBasic;

using Microsoft.VisualBasic.ApplicationServices;

using Newtonsoft.Json;

using Newtonsoft.Json.Linq;

using K3Cloud数据接口;

using App.Records;

using App.IntSettings;

using K3Cloud.Integration;

using Resources;

using ApiModel;

namespace DataSyncTool
{
    /// <summary>
    /// Holds no connection or client between calls: each method opens its own OleDbConnection, and
    /// every SyncBill or QueryBaseData call creates and logs in a fresh K3CloudApiClient.
    /// </summary>
    internal class BillSyncer
    {
		/// <summary>
		/// Returns true only when the login succeeds and the query matches exactly one row. That
		/// row's values are copied into StringSettings. On any false result StringSettings keeps
		/// whatever an earlier call left there, so callers must check the return value before
		/// reading EndpointUrl.
		/// </summary>
		private static bool QueryBaseData(string formId, string number)
		{
			// A new client is created and logged in on every call, so each lookup made by SyncBill
			// costs a separate login round trip.
			K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
			string text = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			// The login response is parsed as JSON and one integer field is read from it. Only the
			// value 1 counts as a successful login; any other value returns false without running
			// the query.
			int num = JObject.Parse(text)[StringDecoder.urBtFrITOD(-140405765 - 410958854 ^ -551365149)].Value<int>();
			bool result;
			if (num == 1)
			{
				// Single quotes in the number are doubled so it stays inside one quoted literal:
				// A'1 becomes A''1. A null number is sent as an empty string. formId is inserted
				// as given.
				string statement = StringDecoder.urBtFrITOD(420268606 << 5 ^ 563676234) + formId + StringDecoder.urBtFrITOD(-459297281 ^ -459280805) + (number ?? string.Empty).Replace("'", "''") + StringDecoder.urBtFrITOD(~-1186437358 ^ 1186454653);
				List<List<object>> list = k3CloudApiClient.ExecuteBillQuery(statement);
				int count = list.Count;
				// Zero rows and two or more rows are both treated as no match, so an ambiguous
				// number never picks an arbitrary row.
				if (count == 1)
				{
					List<object> list2 = list[0];
					// Columns 3, 2 and 4 of the single row go to EndpointUrl, ProfileName and
					// RegionCode. The query must therefore return at least five columns, or the
					// indexing throws.
					StringSettings.EndpointUrl = Convert.ToString(list2[3]);
					StringSettings.ProfileName = Convert.ToString(list2[2]);
					StringSettings.RegionCode = Convert.ToString(list2[4]);
					result = true;
				}
				else
				{
					result = false;
				}
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Runs in three phases on the UI thread: a column check, an optional pre-load, then one
		/// SyncBill call per bill row. Each phase opens and disposes its own connection. A failure
		/// in the first or second phase shows a message box, selects the tab at index 2 and stops
		/// before any bill is saved.
		/// </summary>
		public void RunSync()
		{
			DateTime dateTime = default(DateTime);
			// Only slots 0 to 19 are ever set, one per required column. Slots 20 to 34 stay false
			// but match no case in the reporting switch, so they produce no message.
			bool[] array = new bool[35];
			// With more than 10 rows and flag 50 cleared, only a warning box appears and nothing
			// else runs. Because && short-circuits, ValidFlags is indexed only when RowCount
			// exceeds 10, and then it needs at least 51 entries.
			if ((SessionState.RowCount > 10) && (SessionState.ValidFlags[50] == false))
			{
				MessageBox.Show(StringDecoder.urBtFrITOD(425400566 ^ 425400566), StringDecoder.urBtFrITOD(1314915865 ^ 1314915901), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else
			{
				// The status label and both text boxes are reset and repainted before any database
				// work. The rest of the method blocks the UI thread, so without these Refresh
				// calls the old text would stay on screen.
				dateTime = DateTime.Now;
				MainWindow.Lb.Visible = true;
				MainWindow.Lb.Text = StringDecoder.urBtFrITOD(1321775076 ^ 1321775048);
				MainWindow.Txterr.Text = StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718698468);
				MainWindow.Txterr.Text += StringDecoder.urBtFrITOD(unchecked(-(643147530)) ^ -643147602);
				MainWindow.Txterr.Refresh();
				MainWindow.txtlog.Text = StringDecoder.urBtFrITOD(-549623992 << 4 ^ -204066422);
				MainWindow.txtlog.Text += StringDecoder.urBtFrITOD(1164412270 ^ 1164412214);
				MainWindow.txtlog.Refresh();
				bool flag = true;
				MainWindow.Lb.Refresh();
				MainWindow.Refresh();
				// First phase: reads the bill result set once, only to inspect its column names.
				OleDbConnection oleDbConnection = new OleDbConnection(SessionState.ServerVersion);
				try
				{
					oleDbConnection.Open();
					string cmdtext = StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623804560);
					// SessionState.ClientVersion is inserted verbatim between two fixed pieces of
					// command text.
					cmdtext = cmdtext + StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643456143) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(1604961519 ^ 1604962937);
					OleDbCommand oleDbCommand = new OleDbCommand(cmdtext, oleDbConnection);
					OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
					DataTable dataTable = new DataTable();
					dataTable.Load(oleDbDataReader);
					// Overwritten in the third phase. After a full run, RecordCount holds the
					// number of rows that phase processes.
					RecordCount = dataTable.Rows.Count;
					int num = 0;
					while (num <= dataTable.Columns.Count - 1)
					{
						string columnName = dataTable.Columns[num].ColumnName;
						if (columnName != null)
						{
							// The name table is static, so it is built on first use and then
							// shared by every instance for the rest of the process. It maps 20
							// column names to flag slots 0 to 19.
							if (requiredColumns == null)
							{
								Dictionary<string, int> dictionary = new Dictionary<string, int>(20);
								dictionary.Add(StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149416381), 0);
								dictionary.Add(StringDecoder.urBtFrITOD(-1375058067 ^ -1375075765), 1);
								dictionary.Add(StringDecoder.urBtFrITOD(378943817 ^ 378940025), 2);
								dictionary.Add(StringDecoder.urBtFrITOD(672908641 ^ 672890963), 3);
								dictionary.Add(StringDecoder.urBtFrITOD(1557292096 ^ 1557296976), 4);
								dictionary.Add(StringDecoder.urBtFrITOD(672908641 ^ 672890975), 5);
								dictionary.Add(StringDecoder.urBtFrITOD(1651179206 ^ 1651161996), 6);
								dictionary.Add(StringDecoder.urBtFrITOD(1604961519 ^ 1604944313), 7);
								dictionary.Add(StringDecoder.urBtFrITOD(-1025690180 ^ -1025675042), 8);
								dictionary.Add(StringDecoder.urBtFrITOD(unchecked(-(-1035356050)) ^ 1035338492), 9);
								dictionary.Add(StringDecoder.urBtFrITOD(425400566 ^ 425396754), 10);
								dictionary.Add(StringDecoder.urBtFrITOD(1604961519 ^ 1604965891), 11);
								dictionary.Add(StringDecoder.urBtFrITOD(539804118 ^ 539788460), 12);
								dictionary.Add(StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275181293), 13);
								dictionary.Add(StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264243901), 14);
								dictionary.Add(StringDecoder.urBtFrITOD(1824279551 ^ 1824263769), 15);
								dictionary.Add(StringDecoder.urBtFrITOD(-936252426 ^ -936268220), 16);
								dictionary.Add(StringDecoder.urBtFrITOD(unchecked(-(224897777)) ^ -224901577), 17);
								dictionary.Add(StringDecoder.urBtFrITOD(~971459849 ^ -971442360), 18);
								dictionary.Add(StringDecoder.urBtFrITOD(-1482642865 ^ -1482625149), 19);
								requiredColumns = dictionary;
							}
							int value;
							// The lookup uses the default string comparer, so names must match
							// exactly, including case. Columns not in the table are ignored, so
							// extra columns in the source do no harm.
							if (requiredColumns.TryGetValue(columnName, out value))
							{
								// Every case just sets the flag slot equal to the mapped value, so
								// column names mapped to 7 set array[7].
								switch (value)
								{
								case 0:
									array[0] = true;
									break;
								case 1:
									array[1] = true;
									break;
								case 2:
									array[2] = true;
									break;
								case 3:
									array[3] = true;
									break;
								case 4:
									array[4] = true;
									break;
								case 5:
									array[5] = true;
									break;
								case 6:
									array[6] = true;
									break;
								case 7:
									array[7] = true;
									break;
								case 8:
									array[8] = true;
									break;
								case 9:
									array[9] = true;
									break;
								case 10:
									array[10] = true;
									break;
								case 11:
									array[11] = true;
									break;
								case 12:
									array[12] = true;
									break;
								case 13:
									array[13] = true;
									break;
								case 14:
									array[14] = true;
									break;
								case 15:
									array[15] = true;
									break;
								case 16:
									array[16] = true;
									break;
								case 17:
									array[17] = true;
									break;
								case 18:
									array[18] = true;
									break;
								case 19:
									array[19] = true;
									break;
								}
							}
						}
						num++;
					}
					int num2 = 0;
					// Scans every slot rather than stopping at the first gap. Each missing column
					// appends its own message to Txterr, so one run reports all missing names
					// together.
					while (num2 <= array.Length - 1)
					{
						if (array[num2] == false)
						{
							switch (num2)
							{
							case 0:
								MainWindow.Txterr.Text += StringDecoder.urBtFrITOD(-1066751833 ^ -1066734211);
								flag = false;
								break;
							case 1:
								MainWindow.Txterr.Text += StringDecoder.urBtFrITOD(1411227564 ^ 1411242410);
								flag = false;
								break;
							case 2:
								MainWindow.Txterr.Text += StringDecoder.urBtFrITOD(~-2086189176 ^ 2086186311);
								flag = false;
								break;
							case 3:
								MainWindow.Txterr.Text += StringDecoder.urBtFrITOD(-1461891257 ^ -1461909131);
								flag = false;
								break;
							case 4:
								MainWindow.Txterr.Text += StringDecoder.urBtFrITOD(1340944928 ^ 1340942074);
								flag = false;
								break;
							case 5:
								MainWindow.Txterr.Text += StringDecoder.urBtFrITOD(1508635977 ^ 1508619031);
								flag = false;
								break;
							case 6:
								MainWindow.Txterr.Text += StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298951338);
								flag = false;
								break;
							case 7:
								MainWindow.Txterr.Text += StringDecoder.urBtFrITOD(~1518635174 ^ -1518652945);
								flag = false;
								break;
							case 8:
								MainWindow.Txterr.Text += StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65429170);
								flag = false;
								break;
							case 9:
								MainWindow.Txterr.Text += StringDecoder.urBtFrITOD(936446317 << 2 ^ -549166406);
								flag = false;
								break;
							case 10:
								MainWindow.Txterr.Text += StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005647460);
								flag = false;
								break;
							case 11:
								MainWindow.Txterr.Text += StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100552337);
								flag = false;
								break;
							case 12:
								MainWindow.Txterr.Text += StringDecoder.urBtFrITOD(unchecked(-(718374578)) ^ -718389644);
								flag = false;
								break;
							case 13:
								MainWindow.Txterr.Text += StringDecoder.urBtFrITOD(1508635977 ^ 1508618787);
								flag = false;
								break;
							case 14:
								MainWindow.Txterr.Text += StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551445903);
								flag = false;
								break;
							case 15:
								MainWindow.Txterr.Text += StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275181729);
								flag = false;
								break;
							case 16:
								MainWindow.Txterr.Text += StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136602861);
								flag = false;
								break;
							case 17:
								MainWindow.Txterr.Text += StringDecoder.urBtFrITOD(1557292096 ^ 1557295384);
								flag = false;
								break;
							case 18:
								MainWindow.Txterr.Text += StringDecoder.urBtFrITOD(1269474787 ^ 1269493245);
								flag = false;
								break;
							case 19:
								MainWindow.Txterr.Text += StringDecoder.urBtFrITOD(-976626665 ^ -976645029);
								flag = false;
								break;
							}
						}
						num2++;
					}
					// These run only when the block completes. On an exception, only the finally
					// below cleans up, by disposing the connection.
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
				// One or more required columns are missing. The user sees a message box and the
				// tab at index 2, and the method ends without syncing anything.
				if (flag == false)
				{
					string message = StringDecoder.urBtFrITOD(-35452886 - -1769654514 ^ 1734204950);
					unchecked
					{
						MessageBox.Show(message, StringDecoder.urBtFrITOD(-381761763 - -242876505 ^ -138885294));
					}
					MainWindow.MainTabControl.SelectedIndex = 2;
					MainWindow.Lb.Text = "";
					MainWindow.Lb.Refresh();
					MainWindow.Refresh();
				}
				else
				{
					// Reused here to collect pre-load failures; it is already true at this point,
					// because only the true case reaches this branch.
					flag = true;
					// Second phase, optional: three queries whose rows are each passed to
					// ErpGateway.TryLoadBill2. A failing row is reported and the loop moves on, so
					// every failure in a pass gets listed before the check at the end.
					if (SessionState.IsApproved)
					{
						oleDbConnection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
						try
						{
							oleDbConnection.Open();
							string cmdtext = StringDecoder.urBtFrITOD(1269474787 ^ 1269493145) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-1076029917 ^ -1076034611);
							cmdtext += StringDecoder.urBtFrITOD(unchecked(-(718374578)) ^ -718392952);
							OleDbCommand oleDbCommand = new OleDbCommand(cmdtext, oleDbConnection);
							OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
							while (oleDbDataReader.Read())
							{
								// Lets queued window messages, including user input, be handled
								// between rows, so the window keeps painting during long passes.
								System.Windows.Forms.Application.DoEvents();
								// First pass: a fixed form argument, two values from the current
								// row, and IntSettings2.PollIntervalMs as the last argument.
								bool flag2 = ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454471584), Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(-1066751833 ^ -1066734139)]), Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(-1482642865 ^ -1482625155)]), IntSettings2.PollIntervalMs);
								if (flag2 == false)
								{
									TextBox txterr = MainWindow.Txterr;
									txterr.Text = txterr.Text + StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551432187) + Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(760075001 >> 2 ^ 190001628)]) + StringDecoder.urBtFrITOD(-1461891257 ^ -1461909589);
									MainWindow.Txterr.Refresh();
									MainWindow.Txterr.Focus();
									// Putting the caret at the end of the text and scrolling to it
									// keeps the newest error line in view.
									MainWindow.Txterr.Select(MainWindow.Txterr.TextLength, 0);
									MainWindow.Txterr.ScrollToCaret();
									flag = false;
									System.Windows.Forms.Application.DoEvents();
								}
							}
							// The reader must be closed before the same command runs again with
							// new CommandText on the same connection.
							oleDbDataReader.Close();
							cmdtext = StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136599103) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-1549443950 ^ -1549448836);
							cmdtext += StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275180055);
							oleDbCommand.CommandText = cmdtext;
							oleDbDataReader = oleDbCommand.ExecuteReader();
							while (oleDbDataReader.Read())
							{
								System.Windows.Forms.Application.DoEvents();
								bool flag3 = ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(672908641 ^ 672912193), Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(~-1307809919 ^ 1307827460)]), Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(-1223389719 ^ -1223374629)]), IntSettings2.PollIntervalMs);
								if (flag3 == false)
								{
									TextBox txterr2 = MainWindow.Txterr;
									txterr2.Text = txterr2.Text + StringDecoder.urBtFrITOD(-570659787 ^ -570662443) + Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(1560397665 ^ 1560379931)]) + StringDecoder.urBtFrITOD(unchecked(-(643147530)) ^ -643165844);
									MainWindow.Txterr.Refresh();
									MainWindow.Txterr.Focus();
									MainWindow.Txterr.Select(MainWindow.Txterr.TextLength, 0);
									MainWindow.Txterr.ScrollToCaret();
									flag = false;
									System.Windows.Forms.Application.DoEvents();
								}
							}
							oleDbDataReader.Close();
							cmdtext = StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298971962);
							cmdtext = cmdtext + StringDecoder.urBtFrITOD(~1518635174 ^ -1518635003) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-1644715538 ^ -1644710238);
							oleDbCommand.CommandText = Convert.ToString(cmdtext);
							oleDbDataReader = oleDbCommand.ExecuteReader();
							MainWindow.Lb.Text = StringDecoder.urBtFrITOD(760075001 >> 2 ^ 190014408);
							MainWindow.Lb.Refresh();
							while (oleDbDataReader.Read())
							{
								System.Windows.Forms.Application.DoEvents();
								// Third pass: unlike the first two, it passes
								// SessionState.CompanyName and the constant 1 instead of a second
								// column and the poll interval.
								bool flag4 = ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(565976776 ^ 565971278), Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(1879443545 ^ 1879448393)]), SessionState.CompanyName, 1);
								if (flag4 == false)
								{
									TextBox txterr3 = MainWindow.Txterr;
									txterr3.Text = txterr3.Text + Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087962276)]) + StringDecoder.urBtFrITOD(-1833269755 ^ -1833266785);
									MainWindow.Txterr.Refresh();
									MainWindow.Txterr.Focus();
									MainWindow.Txterr.Select(MainWindow.Txterr.TextLength, 0);
									MainWindow.Txterr.ScrollToCaret();
									flag = false;
									System.Windows.Forms.Application.DoEvents();
								}
							}
							oleDbDataReader.Close();
							// If any of the three passes had a failing row, the method returns
							// here. The finally still disposes the connection, and the main sync
							// phase never starts.
							if (flag == false)
							{
								MessageBox.Show(StringDecoder.urBtFrITOD(-1770644296 ^ -1770650428), StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695261412));
								MainWindow.MainTabControl.SelectedIndex = 2;
								MainWindow.Lb.Text = "";
								MainWindow.Lb.Refresh();
								MainWindow.Refresh();
								return;
							}
						}
						finally
						{
							if (oleDbConnection != null)
							{
								((IDisposable)oleDbConnection).Dispose();
							}
						}
					}
					// Third phase, reached when IsApproved is false or when every pre-load row
					// succeeded.
					oleDbConnection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
					try
					{
						oleDbConnection.Open();
						string cmdtext = StringDecoder.urBtFrITOD(-936252426 ^ -936271324) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-122797193 ^ -122792295);
						OleDbCommand oleDbCommand = new OleDbCommand(cmdtext, oleDbConnection);
						OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
						DataTable dataTable = new DataTable();
						// The rows are loaded once only to count them, then the same command runs
						// again to stream them. The progress total matches only if the data does
						// not change between the two executions.
						dataTable.Load(oleDbDataReader);
						RecordCount = dataTable.Rows.Count;
						dataTable.Dispose();
						oleDbDataReader = oleDbCommand.ExecuteReader();
						// With zero rows the progress bar stays hidden and the read loop below
						// never runs.
						if (RecordCount > 0)
						{
							MainWindow.ProgressIndicator.Maximum = RecordCount;
							MainWindow.ProgressIndicator.Visible = true;
							MainWindow.Lb.Visible = true;
						}
						SessionState.IsDirty = false;
						// Counter starting at 1 for the status label: for row 3 of 12, the label
						// is built from the five pieces prefix, "3", separator, "12" and suffix.
						int num3 = 1;
						while (oleDbDataReader.Read())
						{
							TextBox lb = MainWindow.Lb;
							string[] array2 = new string[5];
							array2[0] = StringDecoder.urBtFrITOD(-1014904730 ^ -1014904358);
							array2[1] = Convert.ToString(num3);
							array2[2] = StringDecoder.urBtFrITOD(unchecked(-(-788213537)) ^ 788215325);
							array2[3] = Convert.ToString(RecordCount);
							array2[4] = StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631605030);
							lb.Text = string.Concat(array2);
							MainWindow.Lb.Refresh();
							MainWindow.ProgressIndicator.Value = num3;
							MainWindow.ProgressIndicator.Refresh();
							// Pumps pending window messages, just as Application.DoEvents does
							// above, so the label and progress bar repaint between bills.
							new WindowsFormsApplicationBase().DoEvents();
							// A failed bill is reported with a value from its row and the tab at
							// index 2 is selected. A successful bill selects the tab at index 1.
							// Either way the loop continues with the next bill.
							if (SyncBill(Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511307080)])) == false)
							{
								TextBox txterr4 = MainWindow.Txterr;
								txterr4.Text = txterr4.Text + StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298969536) + Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(1889502137 ^ 1889508061)]) + StringDecoder.urBtFrITOD(672908641 ^ 672894793);
								MainWindow.Txterr.Refresh();
								MainWindow.MainTabControl.SelectedIndex = 2;
								MainWindow.Txterr.Focus();
								MainWindow.Txterr.Select(MainWindow.Txterr.TextLength, 0);
								MainWindow.Txterr.ScrollToCaret();
							}
							else
							{
								MainWindow.MainTabControl.SelectedIndex = 1;
							}
							MainWindow.Refresh();
							// Checked arithmetic, so the counter throws OverflowException instead
							// of wrapping past int.MaxValue rows.
							checked
							{
								num3++;
							}
						}
						MainWindow.ProgressIndicator.Visible = false;
						MainWindow.Lb.Text = StringDecoder.urBtFrITOD(unchecked(-(-1922514242)) ^ 1922507998);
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
		/// Sends one bill by its number. It logs a start line, reads the bill's detail rows and
		/// logs in. It then builds a header object from the first row plus one entry per row, saves
		/// it, and on success submits and audits the saved record. It returns false on a failed
		/// login, a failed lookup or a rejected Save. Exceptions from JSON parsing or value
		/// conversion are not caught here, so they propagate out through RunSync.
		/// </summary>
		private bool SyncBill(string billNo)
		{
			TextBox txtlog = MainWindow.txtlog;
			txtlog.Text = txtlog.Text + Convert.ToString(DateTime.Now) + StringDecoder.urBtFrITOD(-982309192 ^ -982302968) + billNo + StringDecoder.urBtFrITOD(1513663460 ^ 1513662954);
			OleDbConnection oleDbConnection = new OleDbConnection(SessionState.ServerVersion);
			bool result;
			try
			{
				oleDbConnection.Open();
				string cmdtext = StringDecoder.urBtFrITOD(-1401177042 ^ -1401182744);
				cmdtext = cmdtext + StringDecoder.urBtFrITOD(~1518635174 ^ -1518637433) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631605144);
				// Single quotes in the bill number are doubled, as in QueryBaseData; a null bill
				// number becomes an empty string.
				cmdtext = cmdtext + StringDecoder.urBtFrITOD(1269474787 ^ 1269493677) + (billNo ?? string.Empty).Replace("'", "''") + StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -162660);
				OleDbCommand oleDbCommand = new OleDbCommand(cmdtext, oleDbConnection);
				OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
				K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
				string text = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
				// Only a login response value of 1 lets the bill be built; any other value returns
				// false without writing to Txterr.
				int num = JObject.Parse(text)[StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623807722)].Value<int>();
				int num2 = num;
				if (num2 == 1)
				{
					string fid = StringDecoder.urBtFrITOD(-549623992 << 4 ^ -204062982);
					// The top-level object starts with an empty array, a one-element array and
					// nine string values, two of them empty. The header object is added last,
					// after all rows are read.
					JArray jArray = new JArray();
					JArray jArray2 = new JArray();
					JObject jObject = new JObject();
					jObject.Add(StringDecoder.urBtFrITOD(564799343 ^ 564798783), StringDecoder.urBtFrITOD(1879443545 ^ 1879445821));
					jArray2.Add(jObject);
					string value = StringDecoder.urBtFrITOD(-908130927 ^ -908130317);
					string value2 = "";
					string value3 = StringDecoder.urBtFrITOD(-1944616155 ^ -1944616629);
					string value4 = StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895272636);
					string value5 = StringDecoder.urBtFrITOD(-516919413 ^ -516919831);
					string value6 = StringDecoder.urBtFrITOD(-1076029917 ^ -1076030399);
					string value7 = StringDecoder.urBtFrITOD(-1804364295 ^ -1804363877);
					string value8 = "";
					string value11 = "";
					JObject jObject2 = new JObject();
					jObject2.Add(StringDecoder.urBtFrITOD(1560397665 ^ 1560397085), jArray);
					jObject2.Add(StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264227209), jArray2);
					jObject2.Add(StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19549024), value);
					jObject2.Add(StringDecoder.urBtFrITOD(149741408 ^ 149740930), value2);
					jObject2.Add(StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144080457), value3);
					jObject2.Add(StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007010844), value4);
					jObject2.Add(StringDecoder.urBtFrITOD(308656770 ^ 308656588), value5);
					jObject2.Add(StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764925473), value6);
					jObject2.Add(StringDecoder.urBtFrITOD(-936252426 ^ -936253328), value7);
					jObject2.Add(StringDecoder.urBtFrITOD(~-1186437358 ^ 1186437953), value8);
					jObject2.Add(StringDecoder.urBtFrITOD(-845747266 ^ -845748112), value11);
					JObject jObject3 = new JObject();
					int num3 = 0;
					// The value 0 is copied into the JSON when added, so assigning num3 again for
					// the first row does not change this entry.
					jObject3.Add(StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883826967), num3);
					JObject jObject4 = new JObject();
					string value9 = SessionState.CompanyName;
					jObject4.Add(StringDecoder.urBtFrITOD(-936252426 ^ -936251398), value9);
					// The same jObject4, holding SessionState.CompanyName, is added under two
					// different header keys here and below.
					jObject3.Add(StringDecoder.urBtFrITOD(564799343 ^ 564798321), jObject4);
					// Only when SessionState.Priority is 0 does the header get an extra field
					// carrying the bill number; otherwise that key is absent.
					if (SessionState.Priority == 0)
					{
						value9 = billNo;
						jObject3.Add(StringDecoder.urBtFrITOD(-15295715 ^ -15294703), value9);
					}
					jObject3.Add(StringDecoder.urBtFrITOD(1557292096 ^ 1557291130), jObject4);
					JObject jObject5 = new JObject();
					value9 = StringDecoder.urBtFrITOD(-1770644296 ^ -1770649904);
					jObject5.Add(StringDecoder.urBtFrITOD(-140707255 ^ -140706235), value9);
					jObject3.Add(StringDecoder.urBtFrITOD(-1482642865 ^ -1482641201), jObject5);
					jObject3.Add(StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551434381), StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19684482));
					jObject3.Add(StringDecoder.urBtFrITOD(-1644715538 ^ -1644709028), StringDecoder.urBtFrITOD(-1066751833 ^ -1066749341));
					jObject3.Add(StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15468637), 100.0);
					JArray jArray3 = new JArray();
					short num4 = 0;
					while (oleDbDataReader.Read())
					{
						// Counts detail rows from 1. The count becomes each entry's sequence
						// value, and the value 1 also triggers the one-time filling of the header.
						num4++;
						JObject jObject6 = new JObject();
						if (num4 == 1)
						{
							JObject jObject7 = new JObject();
							// The integer comes from ErpGateway.QueryFirstInt for a first-row
							// value. The same object built from it is added under three header
							// keys.
							num3 = ErpGateway.QueryFirstInt(Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(672908641 ^ 672913009)]));
							jObject7.Add(StringDecoder.urBtFrITOD(-908130927 ^ -908124299), num3);
							jObject3.Add(StringDecoder.urBtFrITOD(1456900792 ^ 1456902222), jObject7);
							jObject3.Add(StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735752204), jObject7);
							jObject3.Add(StringDecoder.urBtFrITOD(-1384095688 ^ -1384088814), jObject7);
							JObject jObject8 = new JObject();
							value9 = Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -140224)]);
							jObject8.Add(StringDecoder.urBtFrITOD(1295153676 ^ 1295154688), value9);
							jObject3.Add(StringDecoder.urBtFrITOD(1889502137 ^ 1889508077), jObject8);
							JObject jObject9 = new JObject();
							value9 = Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36391562)]);
							jObject9.Add(StringDecoder.urBtFrITOD(1557292096 ^ 1557291084), value9);
							jObject3.Add(StringDecoder.urBtFrITOD(-936252426 ^ -936251216), jObject9);
							// A lookup without exactly one match stops this bill before it is
							// sent, so EndpointUrl is read only after a successful lookup.
							bool flag = QueryBaseData(StringDecoder.urBtFrITOD(1557292096 ^ 1557295712), Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(-908130927 ^ -908115725)]));
							if (!flag)
							{
								return false;
							}
							// A later lookup for a detail line overwrites
							// StringSettings.EndpointUrl, but the header has already taken its own
							// copy of the string.
							value9 = StringSettings.EndpointUrl;
							JObject jObject10 = new JObject();
							jObject10.Add(StringDecoder.urBtFrITOD(unchecked(-(-1035356050)) ^ 1035355038), value9);
							jObject3.Add(StringDecoder.urBtFrITOD(-1076029917 ^ -1076032189), jObject10);
							jObject3.Add(StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087960262), false);
							// Header fields exist only if at least one row was read. With zero
							// rows the JSON carries just the fixed header fields and an empty
							// entries array.
							jObject3.Add(StringDecoder.urBtFrITOD(425400566 ^ 425395066), Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36379868)]));
						}
						jObject6.Add(StringDecoder.urBtFrITOD(245029868 ^ 245022788), num4);
						value9 = Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(-12474357 ^ -12456591)]);
						JObject jObject11 = new JObject();
						jObject11.Add(StringDecoder.urBtFrITOD(-1014904730 ^ -1014903702), value9);
						jObject6.Add(StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222169532), jObject11);
						jObject6.Add(StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668924844), StringDecoder.urBtFrITOD(-1025690180 ^ -1025694518));
						// Each line's lookup goes through the same shared StringSettings, so a
						// lookup without a unique match stops this bill before it is sent.
						bool flag2 = QueryBaseData(StringDecoder.urBtFrITOD(308656770 ^ 308653218), Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9397137)]));
						if (!flag2)
						{
							return false;
						}
						value9 = StringSettings.EndpointUrl;
						JObject jObject12 = new JObject();
						jObject12.Add(StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36375528), value9);
						jObject6.Add(StringDecoder.urBtFrITOD(unchecked(-(1535323844)) ^ -1535324876), jObject12);
						jObject6.Add(StringDecoder.urBtFrITOD(~(-2086189176 ^ 2086184019)), StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883831357));
						jObject6.Add(StringDecoder.urBtFrITOD(437428798 ^ 437436026), Convert.ToDouble(oleDbDataReader[StringDecoder.urBtFrITOD(-12474357 ^ -12469521)]));
						jObject6.Add(StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9386679), Convert.ToDouble(oleDbDataReader[StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487485362)]));
						jObject6.Add(StringDecoder.urBtFrITOD(1889502137 ^ 1889509313), Convert.ToDouble(oleDbDataReader[StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895268394)]));
						jObject6.Add(StringDecoder.urBtFrITOD(-1804364295 ^ -1804367507), Convert.ToDouble(oleDbDataReader[StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15466899)]));
						JObject jObject13 = new JObject();
						value9 = Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(1612404971 ^ 1612401615)]);
						jObject13.Add(StringDecoder.urBtFrITOD(378943817 ^ 378944837), value9);
						jObject6.Add(StringDecoder.urBtFrITOD(-1076029917 ^ -1076032793), jObject13);
						// Convert.ToString turns a DBNull column into an empty string, so these
						// text fields never throw on nulls.
						jObject6.Add(StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -142800), Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(unchecked(922480922 - -296287536) ^ 1218772304)]));
						jObject6.Add(StringDecoder.urBtFrITOD(-122797193 ^ -122790011), Convert.ToString(oleDbDataReader[StringDecoder.urBtFrITOD(~971459849 ^ -971464242)]));
						jObject6.Add(StringDecoder.urBtFrITOD(751647727 ^ 751642351), StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952933491));
						jObject6.Add(StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591023684), false);
						jObject6.Add(StringDecoder.urBtFrITOD(-459297281 ^ -459296577), false);
						jObject6.Add(StringDecoder.urBtFrITOD(-15295715 ^ -15301051), false);
						jObject6.Add(StringDecoder.urBtFrITOD(~-2086189176 ^ 2086184193), false);
						jObject6.Add(StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298973614), false);
						jObject6.Add(StringDecoder.urBtFrITOD(unchecked(-(224897777)) ^ -224900951), false);
						jObject6.Add(StringDecoder.urBtFrITOD(-936252426 ^ -936249778), false);
						jObject6.Add(StringDecoder.urBtFrITOD(unchecked(-(1591876197)) ^ -1591871403), false);
						jObject6.Add(StringDecoder.urBtFrITOD(446273902 ^ 446268544), StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136621673));
						// The date is today's date as a short date string in the current culture's
						// format; the extra ToString returns the same string.
						jObject6.Add(StringDecoder.urBtFrITOD(1456900792 ^ 1456903346), DateAndTime.Now.ToShortDateString().ToString());
						jObject6.Add(StringDecoder.urBtFrITOD(1513663460 ^ 1513665962), StringDecoder.urBtFrITOD(unchecked(-(-222785620)) ^ 222785084));
						jObject6.Add(StringDecoder.urBtFrITOD(446273902 ^ 446269436), StringDecoder.urBtFrITOD(-853083340 ^ -853087678));
						jObject6.Add(StringDecoder.urBtFrITOD(1612404971 ^ 1612400193), true);
						jObject6.Add(StringDecoder.urBtFrITOD(1889502137 ^ 1889508733), StringDecoder.urBtFrITOD(-1578886959 ^ -1578890841));
						jObject6.Add(StringDecoder.urBtFrITOD(1050486580 ^ 1050491374), false);
						jObject6.Add(StringDecoder.urBtFrITOD(-1076029917 ^ -1076033313), 10);
						jObject6.Add(StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275191913), StringDecoder.urBtFrITOD(1889502137 ^ 1889508499));
						jObject6.Add(StringDecoder.urBtFrITOD(751647727 ^ 751641771), true);
						jArray3.Add(jObject6);
					}
					// The entries array goes into the header, and the header into the top-level
					// object, only after every row is read.
					jObject3.Add(StringDecoder.urBtFrITOD(~-1307809919 ^ 1307805476), jArray3);
					jObject2.Add(StringDecoder.urBtFrITOD(-553220053 ^ -553218173), jObject3);
					value9 = jObject2.ToString(Formatting.None);
					// Compact serialization with one fixed substring then replaced throughout the
					// text. The replacement applies wherever that substring occurs, including
					// inside values.
					value9 = value9.Replace(StringDecoder.urBtFrITOD(unchecked(-(1535323844)) ^ -1535324600), StringDecoder.urBtFrITOD(425400566 ^ 425396076));
					string data = k3CloudApiClient.Save(fid, value9);
					JObject jObject14 = JObject.Parse(data);
					// The success flag sits three levels deep in the Save response. If any level
					// is missing, indexing the null token throws NullReferenceException.
					bool condition = jObject14[StringDecoder.urBtFrITOD(-845747266 ^ -845747120)][StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591025306)][StringDecoder.urBtFrITOD(-810081490 ^ -810079440)].Value<bool>();
					if (condition)
					{
						// On success, an integer and the first element's field are taken from the
						// response. An empty array here would throw ArgumentOutOfRangeException.
						int num5 = jObject14[StringDecoder.urBtFrITOD(-936252426 ^ -936252392)][StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551365201)].Value<int>();
						JArray jArray4 = JArray.Parse(jObject14[StringDecoder.urBtFrITOD(-758617702 ^ -758616460)][StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845404538)].ToString());
						string str = jArray4[0][StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668930126)].ToString();
						// Submit and then Audit are sent with that value wrapped in fixed text.
						// Their responses are kept in data2 and data3 but never examined, so the
						// result depends only on the Save response.
						string data2 = k3CloudApiClient.Submit(fid, StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264228717) + str + StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643454601));
						string data3 = k3CloudApiClient.Audit(fid, StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845408898) + str + StringDecoder.urBtFrITOD(149741408 ^ 149733564));
						TextBox txtlog2 = MainWindow.txtlog;
						object obj = txtlog2.Text;
						// The log line is built from the old log text, a prefix, the integer, a
						// separator, the value and a suffix.
						object[] array = new object[6];
						array[0] = obj;
						array[1] = StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511311666);
						array[2] = num5;
						array[3] = StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454466224);
						array[4] = str;
						array[5] = StringDecoder.urBtFrITOD(1164412270 ^ 1164412768);
						txtlog2.Text = string.Concat(array);
						// With SessionState.IsPosted set, the log scrolls to its end and the tab
						// at index 1 is selected; otherwise the view is left as it is.
						if (SessionState.IsPosted)
						{
							MainWindow.txtlog.Focus();
							MainWindow.txtlog.Select(MainWindow.txtlog.TextLength, 0);
							MainWindow.txtlog.ScrollToCaret();
							MainWindow.MainTabControl.SelectedIndex = 1;
						}
						result = true;
					}
					else
					{
						// On rejection, only the first error element's field is appended to
						// Txterr; further errors in the response are not shown.
						JArray jArray5 = JArray.Parse(jObject14[StringDecoder.urBtFrITOD(-1944616155 ^ -1944615733)][StringDecoder.urBtFrITOD(564799343 ^ 564797585)][StringDecoder.urBtFrITOD(378943817 ^ 378942285)].ToString());
						string value10 = jArray5[0][StringDecoder.urBtFrITOD(1879443545 ^ 1879441997)].ToString();
						MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247486004) + value10 + StringDecoder.urBtFrITOD(-1482642865 ^ -1482643391);
						MainWindow.MainTabControl.SelectedIndex = 2;
						result = false;
					}
				}
				else
				{
					// A failed login returns false with no message from here; RunSync then appends
					// its own failure line for the bill.
					result = false;
				}
			}
			finally
			{
				// Also runs after the early returns inside the try, so the connection is disposed
				// on every exit path.
				if (oleDbConnection != null)
				{
					((IDisposable)oleDbConnection).Dispose();
				}
			}
			return result;
		}

		/// <summary>
		/// Static and lazily filled by RunSync, so all instances share one table once it exists.
		/// </summary>
		private static Dictionary<string, int> requiredColumns;

		/// <summary>
		/// Written twice by RunSync: first with the row count of the column check, then with the
		/// count for the main phase.
		/// </summary>
		public int RecordCount;

		/// <summary>
		/// RunSync and SyncBill use this without null checks, so it must be assigned before either
		/// method runs.
		/// </summary>
		public K3Cloud数据接口.MainForm MainWindow;
	}
}
