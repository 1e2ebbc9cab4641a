/*
 * Moves bills from an OLE DB source into an ERP through K3CloudApiClient, and reports progress,
 * log lines and errors in text boxes on MainForm. RunSync first checks that a source query returns
 * the expected columns. When SessionState.IsApproved is set, it then runs a series of per-row
 * lookups that must all pass. It then reads the bill list and hands each row to SyncBill, which
 * reads the matching source lines, builds one JSON save request and, after a successful save,
 * calls Submit and then Audit. BillExists, LoadRates and LoadDiscountRate run single-row ERP
 * queries and leave their results in SessionState fields, which SyncBill reads right after calling
 * them, so each of them must run before the fields it fills are used.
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
namespace ErpSync2
{
	/// <summary>
	/// Keeps no state of its own except the MainForm reference; data that passes between calls
	/// lives in SessionState, ColumnMap.Lookup and the settings classes.
	/// </summary>
	internal sealed class SyncRunner
	{
		/// <summary>
		/// Must be set before RunSync or SyncBill runs. Every status, log, error and tab change
		/// goes through it, and SyncBill appends to the same boxes that RunSync clears at the
		/// start.
		/// </summary>
		public K3Cloud数据接口.MainForm MainForm;

		/// <summary>
		/// Runs the whole transfer on the calling thread and uses Application.DoEvents so the form
		/// can repaint between rows. The phases run in a fixed order: column check, optional
		/// pre-checks, then the transfer loop. A failure in either of the first two ends the call
		/// before any bill is sent, and the outcome is shown only through MainForm.
		/// </summary>
		public void RunSync()
		{
			// Set from the first run of the bill query and used as both the progress maximum and
			// the divisor text in the progress message; it stays 0 when that query returns no
			// rows.
			int totalRows = 0;
			// Receives the DateAndTime.DateDiff result between startTime and now. The unit comes
			// from the interval string passed to DateDiff, and the value is divided by 60 before
			// display.
			double elapsedSeconds = 0;
			DateTime startTime = default(DateTime);
			bool allValid;
			// Indexed by the values stored in ColumnMap.Lookup, which run from 0 to 30; a slot
			// turns true when the source query returns a column whose name maps to it. Slots 31 to
			// 34 are never set and have no case in the reporting switch, so they never affect
			// allValid.
			bool[] foundColumns = new bool[35];
			// Entry gate: when SessionState.RowCount is above 10, the run goes ahead only if
			// ValidFlags[1] is true. For example, RowCount 11 with the flag false shows the
			// warning and does nothing else, while RowCount 10 proceeds whatever the flag holds.
			if (SessionState.RowCount > 10 && !SessionState.ValidFlags[1])
			{
				MessageBox.Show(Resources.StringDecoder.Decode(922480922 - -296287536 ^ 1218768458), Resources.StringDecoder.Decode(-(718374578) ^ -718374550), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else
			{
				// Taken before any work, so the elapsed figure shown at the end covers the column
				// check, the pre-checks and the transfer loop.
				startTime = DateTime.Now;
				MainForm.Lb.Visible = true;
				MainForm.Lb.Text = Resources.StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511308800);
				// Both boxes are emptied so that messages from an earlier run do not mix with this
				// one; every later message is appended to what is already there.
				MainForm.Txterr.Text = "";
				MainForm.txtlog.Text = "";
				MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(-982309192 ^ -982348828);
				MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511308916);
				// Refresh repaints the box at once. The work that follows runs on the UI thread,
				// so without it the new text would not show until much later.
				MainForm.Txterr.Refresh();
				MainForm.txtlog.Text = MainForm.txtlog.Text + Resources.StringDecoder.Decode(1321775076 ^ 1321796280);
				MainForm.txtlog.Text = MainForm.txtlog.Text + Resources.StringDecoder.Decode(149741408 ^ 149741368);
				MainForm.txtlog.Refresh();
				// Starts true and is only ever cleared in the checks, so after them it is still
				// true only when no check reported a problem.
				allValid = true;
				MainForm.Lb.Refresh();
				MainForm.Refresh();
				// The connection string comes from SessionState.ServerVersion; every connection
				// this class opens uses that same value.
				OleDbConnection oleDbConnection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
				string text;
				OleDbCommand oleDbCommand;
				OleDbDataReader oleDbDataReader;
				DataTable dataTable;
				int rowNumber;
				int index;
				bool headerOk;
				bool lineOk;
				string lookupValue;
				try
				{
					oleDbConnection.Open();
					text = Resources.StringDecoder.Decode(751647727 ^ 751646083);
					// The query text is fixed text with SessionState.ClientVersion inserted in the
					// middle, so which rows and columns come back depends on that setting.
					text = text + Resources.StringDecoder.Decode(-459297281 ^ -459299973) + SessionState.ClientVersion + Resources.StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718684288);
					oleDbCommand = new OleDbCommand(Convert.ToString(text), oleDbConnection);
					// A CommandTimeout of 0 makes the command wait with no time limit.
					oleDbCommand.CommandTimeout = 0;
					oleDbDataReader = oleDbCommand.ExecuteReader();
					dataTable = new DataTable();
					// The table is filled only to read its column names; the row values play no
					// part in this check.
					dataTable.Load(oleDbDataReader);
					rowNumber = 0;
					// Looks up each returned column by name. A name that is not a key of the map
					// is ignored and does not count as an error.
					for (index = 0; index <= dataTable.Columns.Count - 1; index++)
					{
						string columnName = dataTable.Columns[index].ColumnName;
						if (columnName != null)
						{
							// The name-to-slot map is built once, while the first column of the
							// first run is handled, and is kept in ColumnMap.Lookup for later
							// runs. Dictionary.Add throws on a repeated key, so the 31 names added
							// here must all differ.
							if (ColumnMap.Lookup == null)
							{
								Dictionary<string, int> dictionary = new Dictionary<string, int>(31);
								dictionary.Add(Resources.StringDecoder.Decode(-74199989 ^ -74210605), 0);
								dictionary.Add(Resources.StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262155984), 1);
								dictionary.Add(Resources.StringDecoder.Decode(-1944616155 ^ -1944598385), 2);
								dictionary.Add(Resources.StringDecoder.Decode(-1578886959 ^ -1578837363), 3);
								dictionary.Add(Resources.StringDecoder.Decode(1513663460 ^ 1513652972), 4);
								dictionary.Add(Resources.StringDecoder.Decode(-599119846 ^ -148132951 ^ 727837961), 5);
								dictionary.Add(Resources.StringDecoder.Decode(1277692173 << 3 ^ 1631643474), 6);
								dictionary.Add(Resources.StringDecoder.Decode(-122797193 ^ -122754005), 7);
								dictionary.Add(Resources.StringDecoder.Decode(-1576200930 >> 6 ^ -24639230), 8);
								dictionary.Add(Resources.StringDecoder.Decode(-936252426 ^ -936278768), 9);
								dictionary.Add(Resources.StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551372533), 10);
								dictionary.Add(Resources.StringDecoder.Decode(-982309192 ^ -982300664), 11);
								dictionary.Add(Resources.StringDecoder.Decode(437428798 ^ 437422970), 12);
								dictionary.Add(Resources.StringDecoder.Decode(-1014904730 ^ -1014929650), 13);
								dictionary.Add(Resources.StringDecoder.Decode(446273902 ^ 446298040), 14);
								dictionary.Add(Resources.StringDecoder.Decode(-810081490 ^ -810078186), 15);
								dictionary.Add(Resources.StringDecoder.Decode(1314915865 ^ 1314941163), 16);
								dictionary.Add(Resources.StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005636368), 17);
								dictionary.Add(Resources.StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952956797), 18);
								dictionary.Add(Resources.StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551375503), 19);
								dictionary.Add(Resources.StringDecoder.Decode(1314915865 ^ 1314957611), 20);
								dictionary.Add(Resources.StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883775625), 21);
								dictionary.Add(Resources.StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623780308), 22);
								dictionary.Add(Resources.StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136552895), 23);
								dictionary.Add(Resources.StringDecoder.Decode(2131130859 << 2 ^ -65451856), 24);
								dictionary.Add(Resources.StringDecoder.Decode(463176879 ^ 463203261), 25);
								dictionary.Add(Resources.StringDecoder.Decode(-1804364295 ^ -1804380325), 26);
								dictionary.Add(Resources.StringDecoder.Decode(1560397665 ^ 1560366633), 27);
								dictionary.Add(Resources.StringDecoder.Decode(-74199989 ^ -74248475), 28);
								dictionary.Add(Resources.StringDecoder.Decode(-1384095688 ^ -1384113538), 29);
								dictionary.Add(Resources.StringDecoder.Decode(-1529850518 >> 1 ^ -764921355), 30);
								ColumnMap.Lookup = dictionary;
							}
							int value;
							// TryGetValue uses the dictionary's default comparer, so a column name
							// must match a key exactly, including letter case.
							if (ColumnMap.Lookup.TryGetValue(columnName, out value))
							{
								// Each case sets the slot whose index equals the mapped value, so
								// a value v from 0 to 30 ends with foundColumns[v] true. A
								// repeated column name just sets the same slot again.
								switch (value)
								{
								case 0:
									foundColumns[0] = true;
									break;
								case 1:
									foundColumns[1] = true;
									break;
								case 2:
									foundColumns[2] = true;
									break;
								case 3:
									foundColumns[3] = true;
									break;
								case 4:
									foundColumns[4] = true;
									break;
								case 5:
									foundColumns[5] = true;
									break;
								case 6:
									foundColumns[6] = true;
									break;
								case 7:
									foundColumns[7] = true;
									break;
								case 8:
									foundColumns[8] = true;
									break;
								case 9:
									foundColumns[9] = true;
									break;
								case 10:
									foundColumns[10] = true;
									break;
								case 11:
									foundColumns[11] = true;
									break;
								case 12:
									foundColumns[12] = true;
									break;
								case 13:
									foundColumns[13] = true;
									break;
								case 14:
									foundColumns[14] = true;
									break;
								case 15:
									foundColumns[15] = true;
									break;
								case 16:
									foundColumns[16] = true;
									break;
								case 17:
									foundColumns[17] = true;
									break;
								case 18:
									foundColumns[18] = true;
									break;
								case 19:
									foundColumns[19] = true;
									break;
								case 20:
									foundColumns[20] = true;
									break;
								case 21:
									foundColumns[21] = true;
									break;
								case 22:
									foundColumns[22] = true;
									break;
								case 23:
									foundColumns[23] = true;
									break;
								case 24:
									foundColumns[24] = true;
									break;
								case 25:
									foundColumns[25] = true;
									break;
								case 26:
									foundColumns[26] = true;
									break;
								case 27:
									foundColumns[27] = true;
									break;
								case 28:
									foundColumns[28] = true;
									break;
								case 29:
									foundColumns[29] = true;
									break;
								case 30:
									foundColumns[30] = true;
									break;
								}
							}
						}
					}
					// Second pass over all 35 slots: for a slot still false, the matching case
					// appends its message to Txterr and clears allValid. The pass goes on after
					// the first gap, so the messages for all absent columns appear together.
					index = 0;
					while (index <= foundColumns.Length - 1)
					{
						if (!foundColumns[index])
						{
							switch (index)
							{
							case 0:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(-1549443950 ^ -1549454452);
								allValid = false;
								break;
							case 1:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845416832);
								allValid = false;
								break;
							case 2:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632124653);
								allValid = false;
								break;
							case 3:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(1314915865 ^ 1314964683);
								allValid = false;
								break;
							case 4:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(149741408 ^ 149747444);
								allValid = false;
								break;
							case 5:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(1513663460 ^ 1513669668);
								allValid = false;
								break;
							case 6:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(1513663460 ^ 1513626380);
								allValid = false;
								break;
							case 7:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(-1770644296 ^ -1770607150);
								allValid = false;
								break;
							case 8:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(-217439239 ^ -217440617);
								allValid = false;
								break;
							case 9:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(751647727 ^ 751651683);
								allValid = false;
								break;
							case 10:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(-1770644296 ^ -1770623908);
								allValid = false;
								break;
							case 11:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952951443);
								allValid = false;
								break;
							case 12:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551355003);
								allValid = false;
								break;
							case 14:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(1879443545 ^ 1879472229);
								allValid = false;
								break;
							case 15:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(-982309192 ^ -982305824);
								allValid = false;
								break;
							case 16:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(-1076029917 ^ -1076009317);
								allValid = false;
								break;
							case 17:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(1264330365 ^ 1264323713);
								allValid = false;
								break;
							case 18:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136596613);
								allValid = false;
								break;
							case 19:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(1456900792 ^ 1456928126);
								allValid = false;
								break;
							case 20:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144116853);
								allValid = false;
								break;
							case 21:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(~-1508531829 ^ 1508548084);
								allValid = false;
								break;
							case 22:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(~971459849 ^ -971505056);
								allValid = false;
								break;
							case 23:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668865174);
								allValid = false;
								break;
							case 24:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(1269474787 ^ 1269437833);
								allValid = false;
								break;
							case 25:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(unchecked(-(247494372)) ^ -247465948);
								allValid = false;
								break;
							case 26:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591925181);
								allValid = false;
								break;
							case 27:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(-1804364295 ^ -1804394517);
								allValid = false;
								break;
							case 28:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(-1770644296 ^ -1770596164);
								allValid = false;
								break;
							case 29:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136596593);
								allValid = false;
								break;
							case 30:
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(unchecked(-(224897777)) ^ -224903025);
								allValid = false;
								break;
							}
						}
						index++;
					}
					// The table and reader are released here; the finally block disposes the
					// connection even when the query or the scan throws.
					dataTable.Dispose();
					oleDbDataReader.Close();
				}
				finally
				{
					// Disposing the connection also closes it, whether the try block finished
					// normally or threw.
					if (oleDbConnection != null)
					{
						((IDisposable)oleDbConnection).Dispose();
					}
				}
				// Any absent column stops the run before the pre-checks and before any save: a
				// message box appears, and the tab at index 2 is selected so the list of problems
				// is visible.
				if (!allValid)
				{
					Interaction.MsgBox(Resources.StringDecoder.Decode(-908130927 ^ -908129637), MsgBoxStyle.OkOnly, Resources.StringDecoder.Decode(990159936 >> 6 ^ 15471285));
					MainForm.Lb.Text = "";
					MainForm.Lb.Refresh();
					MainForm.MainTabControl.SelectedIndex = 2;
					MainForm.Refresh();
				}
				else
				{
					allValid = true;
					// The pre-check phase runs only when SessionState.IsApproved is true;
					// otherwise the run goes straight to the transfer loop with allValid still
					// true.
					if (SessionState.IsApproved)
					{
						// A new connection is needed because the one used for the column check has
						// already been disposed.
						oleDbConnection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
						try
						{
							oleDbConnection.Open();
							text = Resources.StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952995333);
							text = text + Resources.StringDecoder.Decode(unchecked(-(-788213537)) ^ 788209789) + SessionState.ClientVersion + Resources.StringDecoder.Decode(-217439239 ^ -217405221);
							oleDbCommand = new OleDbCommand(Convert.ToString(text), oleDbConnection);
							// The same command object is reused for each later check by changing
							// CommandText. Each reader is closed before the next ExecuteReader,
							// because the connection can have only one open reader at a time.
							oleDbDataReader = oleDbCommand.ExecuteReader();
							MainForm.Lb.Text = Resources.StringDecoder.Decode(-549623992 << 4 ^ -204016424);
							MainForm.Lb.Refresh();
							// Every row is checked even after a failure. A failed row appends a
							// message, shows the error tab and clears allValid, and the loop goes
							// on to the next row.
							while (oleDbDataReader.Read())
							{
								// DoEvents lets the form repaint and handle input between rows;
								// without it the window would not respond until the loop ends.
								Application.DoEvents();
								// Each row passes two of its own columns to
								// ErpGateway.TryLoadBill2, along with fixed text and
								// IntSettings2.MaxRetryCount; a false result marks the row as
								// failed.
								headerOk = ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(~-1186437358 ^ 1186452621), Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(2141654226 << 4 ^ -93288822)]), Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(565976776 ^ 566041704)]), IntSettings2.MaxRetryCount);
								if (!headerOk)
								{
									MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643455979) + Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-570659787 ^ -570677345)]) + Resources.StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120639861);
									MainForm.Txterr.Refresh();
									MainForm.MainTabControl.SelectedIndex = 2;
									MainForm.Txterr.Focus();
									// Moving the caret to the end and scrolling to it keeps the
									// newest message in view as more text is appended.
									MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
									MainForm.Txterr.ScrollToCaret();
									allValid = false;
									Application.DoEvents();
								}
							}
							oleDbDataReader.Close();
							// The next check follows the same pattern. Only the query text, the
							// first TryLoadBill2 argument and the last integer argument, here 1,
							// change.
							text = Resources.StringDecoder.Decode(-459297281 ^ -459362619);
							text = text + Resources.StringDecoder.Decode(-(224897777) ^ -224896429) + SessionState.ClientVersion + Resources.StringDecoder.Decode(-(-1883824131) ^ 1883776253);
							oleDbCommand.CommandText = Convert.ToString(text);
							oleDbDataReader = oleDbCommand.ExecuteReader();
							MainForm.Lb.Text = Resources.StringDecoder.Decode(unchecked(-(-222785620)) ^ 222803320);
							MainForm.Lb.Refresh();
							while (oleDbDataReader.Read())
							{
								Application.DoEvents();
								headerOk = ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218731280), Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(1411227564 ^ 1411210736)]), Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(1889502137 ^ 1889435929)]), 1);
								if (!headerOk)
								{
									MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(-549623992 << 4 ^ -204048032) + Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(unchecked(-(-551428635)) ^ 551477319)]) + Resources.StringDecoder.Decode(-1375058067 ^ -1375043027);
									MainForm.Txterr.Refresh();
									MainForm.MainTabControl.SelectedIndex = 2;
									MainForm.Txterr.Focus();
									MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
									MainForm.Txterr.ScrollToCaret();
									allValid = false;
									Application.DoEvents();
								}
							}
							oleDbDataReader.Close();
							// Another TryLoadBill2 check with its own query and arguments; its
							// failures clear the same allValid flag as the checks before it.
							text = Resources.StringDecoder.Decode(-1529850518 >> 1 ^ -764858845);
							text = text + Resources.StringDecoder.Decode(-1375058067 ^ -1375057871) + SessionState.ClientVersion + Resources.StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591059014);
							oleDbCommand.CommandText = Convert.ToString(text);
							oleDbDataReader = oleDbCommand.ExecuteReader();
							MainForm.Lb.Text = Resources.StringDecoder.Decode(2141654226 << 4 ^ -93267370);
							MainForm.Lb.Refresh();
							while (oleDbDataReader.Read())
							{
								Application.DoEvents();
								lineOk = ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(463176879 ^ 463180585), Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136592865)]), Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(1269474787 ^ 1269540675)]), 1);
								if (!lineOk)
								{
									MainForm.Txterr.Text = MainForm.Txterr.Text + Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-678514653 - -1189823497 ^ 511285970)]) + Resources.StringDecoder.Decode(-2039083828 + 1938528375 ^ -100542533);
									MainForm.Txterr.Refresh();
									MainForm.MainTabControl.SelectedIndex = 2;
									MainForm.Txterr.Focus();
									MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
									MainForm.Txterr.ScrollToCaret();
									allValid = false;
									Application.DoEvents();
								}
							}
							oleDbDataReader.Close();
							text = Resources.StringDecoder.Decode(2141654226 << 4 ^ -93218460);
							text = text + Resources.StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36372664) + SessionState.ClientVersion + Resources.StringDecoder.Decode(1506986634 ^ 1506938732);
							oleDbCommand.CommandText = Convert.ToString(text);
							oleDbDataReader = oleDbCommand.ExecuteReader();
							MainForm.Lb.Text = Resources.StringDecoder.Decode(-1529850518 >> 1 ^ -764838197);
							MainForm.Lb.Refresh();
							while (oleDbDataReader.Read())
							{
								Application.DoEvents();
								// This check and the next one pass IntSettings2.TimeoutSeconds as
								// the last argument.
								lineOk = ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(-(1136617759) ^ -1136648919), Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(1340944928 ^ 1340993706)]), Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-27575765 + -8800791 ^ -36310348)]), IntSettings2.TimeoutSeconds);
								if (!lineOk)
								{
									MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(1251109136 >> 6 ^ 19547204) + Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-1576200930 >> 6 ^ -24578338)]) + Resources.StringDecoder.Decode(-599119846 ^ -148132951 ^ 727795111);
									MainForm.Txterr.Refresh();
									MainForm.MainTabControl.SelectedIndex = 2;
									MainForm.Txterr.Focus();
									MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
									MainForm.Txterr.ScrollToCaret();
									allValid = false;
									Application.DoEvents();
								}
							}
							oleDbDataReader.Close();
							text = Resources.StringDecoder.Decode(-1461891257 ^ -1461957751);
							text = text + Resources.StringDecoder.Decode(1508635977 ^ 1508637205) + SessionState.ClientVersion + Resources.StringDecoder.Decode(672908641 ^ 672887095);
							oleDbCommand.CommandText = Convert.ToString(text);
							oleDbDataReader = oleDbCommand.ExecuteReader();
							MainForm.Lb.Text = Resources.StringDecoder.Decode(271989741 << 2 ^ 1087938154);
							MainForm.Lb.Refresh();
							while (oleDbDataReader.Read())
							{
								Application.DoEvents();
								lineOk = ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474789585), Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-1529850518 >> 1 ^ -764901975)]), Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264292745)]), IntSettings2.TimeoutSeconds);
								if (!lineOk)
								{
									MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626391053) + Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695223260)]) + Resources.StringDecoder.Decode(550157192 - 516962601 ^ 33175259);
									MainForm.Txterr.Refresh();
									MainForm.MainTabControl.SelectedIndex = 2;
									MainForm.Txterr.Focus();
									MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
									MainForm.Txterr.ScrollToCaret();
									allValid = false;
									Application.DoEvents();
								}
							}
							oleDbDataReader.Close();
							// The next two checks call ErpGateway.QueryFirstValue instead. Two
							// reader columns and fixed middle text form the lookup, and a row
							// fails when the returned text is empty.
							text = Resources.StringDecoder.Decode(1612404971 ^ 1612319865);
							text = text + Resources.StringDecoder.Decode(1897733698 << 4 ^ 298969980) + SessionState.ClientVersion + Resources.StringDecoder.Decode(2141654226 << 4 ^ -93274558);
							oleDbCommand.CommandText = Convert.ToString(text);
							oleDbDataReader = oleDbCommand.ExecuteReader();
							MainForm.Lb.Text = Resources.StringDecoder.Decode(-74199989 ^ -74203199);
							MainForm.Lb.Refresh();
							while (oleDbDataReader.Read())
							{
								Application.DoEvents();
								lookupValue = ErpGateway.QueryFirstValue(Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(1321775076 ^ 1321779540)]), Resources.StringDecoder.Decode(~-1508531829 ^ 1508519400), Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(1560397665 ^ 1560331713)]));
								if (lookupValue == "")
								{
									MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(-1644715538 ^ -1644712946) + Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262155968)]) + Resources.StringDecoder.Decode(-516919413 ^ -516940755);
									MainForm.Txterr.Refresh();
									MainForm.MainTabControl.SelectedIndex = 2;
									MainForm.Txterr.Focus();
									MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
									MainForm.Txterr.ScrollToCaret();
									allValid = false;
									Application.DoEvents();
								}
							}
							oleDbDataReader.Close();
							text = Resources.StringDecoder.Decode(-140707255 ^ -140640447);
							text = text + Resources.StringDecoder.Decode(-516919413 ^ -516923177) + SessionState.ClientVersion + Resources.StringDecoder.Decode(1164412270 ^ 1164390814);
							oleDbCommand.CommandText = Convert.ToString(text);
							oleDbDataReader = oleDbCommand.ExecuteReader();
							// Second QueryFirstValue check under the same empty-string rule. On
							// failure it appends a message and scrolls, but leaves the selected
							// tab as it is.
							MainForm.Lb.Text = Resources.StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548809117);
							MainForm.Lb.Refresh();
							while (oleDbDataReader.Read())
							{
								Application.DoEvents();
								lookupValue = ErpGateway.QueryFirstValue(Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-459297281 ^ -459341097)]), Resources.StringDecoder.Decode(-549623992 << 4 ^ -204029526), Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474824633)]));
								if (lookupValue == "")
								{
									MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895276350) + Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(760075001 >> 2 ^ 190045078)]) + Resources.StringDecoder.Decode(unchecked(-(-222785620)) ^ 222807392);
									MainForm.Txterr.Refresh();
									MainForm.Txterr.Focus();
									MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
									MainForm.Txterr.ScrollToCaret();
									allValid = false;
									Application.DoEvents();
								}
							}
							oleDbDataReader.Close();
							text = Resources.StringDecoder.Decode(751647727 ^ 751595301);
							text = text + Resources.StringDecoder.Decode(-12474357 ^ -12474537) + SessionState.ClientVersion + Resources.StringDecoder.Decode(420268606 << 5 ^ 563688402);
							oleDbCommand.CommandText = Convert.ToString(text);
							oleDbDataReader = oleDbCommand.ExecuteReader();
							MainForm.Lb.Text = Resources.StringDecoder.Decode(unchecked(-(247494372)) ^ -247492300);
							MainForm.Lb.Refresh();
							while (oleDbDataReader.Read())
							{
								Application.DoEvents();
								// This check passes IntSettings2.CheckLevel as the last argument.
								lineOk = ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952931645), Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-549623992 << 4 ^ -204060202)]), Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623873116)]), IntSettings2.CheckLevel);
								if (!lineOk)
								{
									MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(-1529850518 >> 1 ^ -764926123) + Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(1889502137 ^ 1889517295)]) + Resources.StringDecoder.Decode(-976626665 ^ -976632741);
									MainForm.Txterr.Refresh();
									MainForm.MainTabControl.SelectedIndex = 2;
									MainForm.Txterr.Focus();
									MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
									MainForm.Txterr.ScrollToCaret();
									allValid = false;
									Application.DoEvents();
								}
							}
							oleDbDataReader.Close();
							text = Resources.StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623872956);
							text = text + Resources.StringDecoder.Decode(586015962 ^ 586017670) + SessionState.ClientVersion + Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643469937);
							oleDbCommand.CommandText = Convert.ToString(text);
							oleDbDataReader = oleDbCommand.ExecuteReader();
							MainForm.Lb.Text = Resources.StringDecoder.Decode(1889502137 ^ 1889531679);
							MainForm.Lb.Refresh();
							while (oleDbDataReader.Read())
							{
								Application.DoEvents();
								// This check passes IntSettings2.PollIntervalMs, the same value
								// SyncBill later passes to TryLoadBill2 for every source line.
								lineOk = ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(-1401177042 ^ -1401181682), Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(1321775076 ^ 1321764588)]), Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-553220053 ^ -553153909)]), IntSettings2.PollIntervalMs);
								if (!lineOk)
								{
									MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(760075001 >> 2 ^ 190019934) + Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(300211582 >> 5 ^ 9375715)]) + Resources.StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895294568);
									MainForm.Txterr.Refresh();
									MainForm.MainTabControl.SelectedIndex = 2;
									MainForm.Txterr.Focus();
									MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
									MainForm.Txterr.ScrollToCaret();
									allValid = false;
									Application.DoEvents();
								}
							}
							oleDbDataReader.Close();
							text = Resources.StringDecoder.Decode(1264330365 ^ 1264358365);
							text = text + Resources.StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511310704) + SessionState.ClientVersion + Resources.StringDecoder.Decode(463176879 ^ 463144031);
							oleDbCommand.CommandText = Convert.ToString(text);
							oleDbDataReader = oleDbCommand.ExecuteReader();
							MainForm.Lb.Text = Resources.StringDecoder.Decode(~-836359424 ^ 836326887);
							MainForm.Lb.Refresh();
							// A type column splits the rows: one value sends the row to
							// ErpGateway.TryLoadInventory, another sends it to BillExists, and
							// rows with any other value are not checked.
							while (oleDbDataReader.Read())
							{
								if (oleDbDataReader[Resources.StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895295128)].ToString() == Resources.StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218730054))
								{
									// The inventory check takes a text code, a numeric id read
									// with Convert.ToInt64 and a second text code. Convert.ToInt64
									// throws when the id column holds text that is not a number.
									lineOk = ErpGateway.TryLoadInventory(oleDbDataReader[Resources.StringDecoder.Decode(-958320926 ^ -958311270)].ToString(), Convert.ToInt64(oleDbDataReader[Resources.StringDecoder.Decode(425400566 ^ 425419378)]), oleDbDataReader[Resources.StringDecoder.Decode(-140707255 ^ -140717247)].ToString());
									if (!lineOk)
									{
										// The message joins fixed text with two column values, so
										// the user can tell which row failed.
										MainForm.Txterr.Text = string.Concat(new string[6]
										{
											MainForm.Txterr.Text,
											Resources.StringDecoder.Decode(378943817 ^ 378946353),
											Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-810081490 ^ -810067626)]),
											Resources.StringDecoder.Decode(1241922757 ^ 1241955821),
											Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(420268606 << 5 ^ 563690820)]),
											Resources.StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136650281)
										});
										MainForm.Txterr.Refresh();
										MainForm.MainTabControl.SelectedIndex = 2;
										MainForm.Txterr.Focus();
										MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
										MainForm.Txterr.ScrollToCaret();
										allValid = false;
										Application.DoEvents();
									}
								}
								else if (oleDbDataReader[Resources.StringDecoder.Decode(-(-788213537) ^ 788223335)].ToString() == Resources.StringDecoder.Decode(47627905 + -1307333367 ^ -1259691484))
								{
									// For each row it handles, BillExists also rewrites
									// StartTicks, EndTicks, ContactPhone and ElapsedTicks in
									// SessionState. Here only its true or false result is used.
									lineOk = BillExists(oleDbDataReader[Resources.StringDecoder.Decode(unchecked(-(643147530)) ^ -643161458)].ToString(), Convert.ToInt64(oleDbDataReader[Resources.StringDecoder.Decode(308656770 ^ 308658182)]), oleDbDataReader[Resources.StringDecoder.Decode(-570659787 ^ -570669763)].ToString());
									if (!lineOk)
									{
										MainForm.Txterr.Text = string.Concat(new string[6]
										{
											MainForm.Txterr.Text,
											Resources.StringDecoder.Decode(300211582 >> 5 ^ 9395347),
											Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(~1518635174 ^ -1518662367)]),
											Resources.StringDecoder.Decode(-217439239 ^ -217406767),
											Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-599119846 ^ -148132951 ^ 727841079)]),
											Resources.StringDecoder.Decode(1164412270 ^ 1164379224)
										});
										MainForm.Txterr.Refresh();
										MainForm.Txterr.Focus();
										MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
										MainForm.Txterr.ScrollToCaret();
										allValid = false;
										Application.DoEvents();
									}
								}
							}
							oleDbDataReader.Close();
							// If any check failed, RunSync ends with a message box and no bill
							// saved. Returning from inside the try still runs the finally block,
							// so the connection is disposed.
							if (!allValid)
							{
								MainForm.Lb.Text = "";
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(425400566 ^ 425400102);
								MainForm.Txterr.Refresh();
								Interaction.MsgBox(Resources.StringDecoder.Decode(unchecked(-(643147530)) ^ -643148024), MsgBoxStyle.OkOnly, Resources.StringDecoder.Decode(2131130859 << 2 ^ -65411192));
								MainForm.MainTabControl.SelectedIndex = 2;
								return;
							}
							// Reached only when every pre-check passed.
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
					// Empties the abort box, to which SyncBill appends the key of each bill it
					// cannot finish, and switches to the tab at index 1 for the transfer.
					MainForm.TxtAbort.Text = Resources.StringDecoder.Decode(-810081490 ^ -810069430);
					MainForm.MainTabControl.SelectedIndex = 1;
					oleDbConnection = new OleDbConnection(SessionState.ServerVersion);
					try
					{
						oleDbConnection.Open();
						// The bill list query is built from fixed pieces, with
						// SessionState.ClientVersion as the only part that varies.
						text = Resources.StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591955297) + SessionState.ClientVersion + Resources.StringDecoder.Decode(437428798 ^ 437434320);
						text = text + Resources.StringDecoder.Decode(1269474787 ^ 1269485745);
						text = text + Resources.StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144101839);
						text = text + Resources.StringDecoder.Decode(-958320926 ^ -958388174);
						oleDbCommand = new OleDbCommand(text, oleDbConnection);
						// The query runs twice: the first result is loaded into a DataTable only
						// to count its rows, and the second is read row by row below.
						oleDbDataReader = oleDbCommand.ExecuteReader();
						dataTable = new DataTable();
						dataTable.Load(oleDbDataReader);
						totalRows = dataTable.Rows.Count;
						dataTable.Dispose();
						// ProgressIndicator.Value is set to the current row number, and a
						// ProgressBar throws when Value goes above Maximum, so both runs must
						// return the same number of rows.
						oleDbDataReader = oleDbCommand.ExecuteReader();
						// With zero rows the progress bar stays hidden and its Maximum is left as
						// it was; the loop then makes no passes.
						if (totalRows > 0)
						{
							MainForm.ProgressIndicator.Maximum = totalRows;
							MainForm.ProgressIndicator.Visible = true;
							MainForm.Lb.Visible = true;
						}
						// Cleared before the transfer loop; nothing else in this method sets it.
						SessionState.IsDirty = false;
						// Counting starts at 1, so the progress text and value show the row being
						// handled; for example, the third of twenty rows shows 3 and 20.
						rowNumber = 1;
						while (oleDbDataReader.Read())
						{
							TextBox lb = MainForm.Lb;
							lb.Text = string.Concat(new string[5]
							{
								Resources.StringDecoder.Decode(-599119846 ^ -148132951 ^ 727810575),
								Convert.ToString(rowNumber),
								Resources.StringDecoder.Decode(990159936 >> 6 ^ 15492981),
								Convert.ToString(totalRows),
								Resources.StringDecoder.Decode(539804118 ^ 539800608)
							});
							MainForm.Lb.Refresh();
							MainForm.ProgressIndicator.Value = rowNumber;
							MainForm.ProgressIndicator.Refresh();
							// Five columns of the bill row become SyncBill's header code, bill
							// number, bill key, partner code and lookup key, in that order. A
							// false result appends a message naming the row, and the loop moves
							// on, so one failed bill does not stop the run.
							if (!SyncBill(Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-459297281 ^ -459362465)]), Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262156008)]), Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643464363)]), Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(~-1508531829 ^ 1508513246)]), Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264254935)])))
							{
								Application.DoEvents();
								MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(-845747266 ^ -845748642) + Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-381761763 - -242876505 ^ -138892842)]) + Resources.StringDecoder.Decode(-2039083828 + 1938528375 ^ -100570103);
								MainForm.Txterr.Refresh();
							}
							MainForm.Refresh();
							rowNumber++;
						}
						// The DateDiff result is divided by 60 before formatting; a result of 150,
						// for example, becomes 2.5.
						elapsedSeconds = DateAndTime.DateDiff(Resources.StringDecoder.Decode(586015962 ^ 586017512), startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
						MainForm.StatusLabel.Text = Resources.StringDecoder.Decode(2131130859 << 2 ^ -65410668) + Strings.Format(elapsedSeconds / 60.0, Resources.StringDecoder.Decode(-845747266 ^ -845748740)) + Resources.StringDecoder.Decode(1604961519 ^ 1604962997);
						MainForm.ProgressIndicator.Visible = false;
						MainForm.Lb.Text = Resources.StringDecoder.Decode(300211582 >> 5 ^ 9392335);
						oleDbDataReader.Close();
					}
					finally
					{
						if (oleDbConnection != null)
						{
							((IDisposable)oleDbConnection).Dispose();
						}
					}
					// Computed again after the connection is disposed, so the final status
					// includes the cleanup and replaces the text set inside the try block. If the
					// loop throws, this line is not reached, because the exception leaves the
					// method once the finally block has run.
					elapsedSeconds = DateAndTime.DateDiff(Resources.StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895275756), startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
					MainForm.StatusLabel.Text = Resources.StringDecoder.Decode(245029868 ^ 245028308) + Strings.Format(elapsedSeconds / 60.0, Resources.StringDecoder.Decode(1604961519 ^ 1604962989)) + Resources.StringDecoder.Decode(-758617702 ^ -758618176);
					MainForm.Lb.Refresh();
				}
			}
		}

		/// <summary>
		/// Doubles every single quote so a value can sit inside a quoted SQL or filter literal; for
		/// example, AB'C becomes AB''C. A null input returns null, which string.Concat treats as an
		/// empty string.
		/// </summary>
		private static string EscapeSql(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Builds one document from the source lines that match the given header, bill number, bill
		/// key and partner. It saves the document through the ERP API and, if the save succeeds,
		/// submits and approves it. Returns true only when the save, submit and approve responses
		/// report success. A failed login returns false without writing anything to the error box.
		/// </summary>
		private bool SyncBill(string headerCode, string billNo, string billKey, string partnerCode, string lookupKey)
		{
			// The time and bill key are logged before any query, so the log shows which bill was
			// being handled even if the call later throws.
			TextBox txtlog = MainForm.txtlog;
			txtlog.Text = txtlog.Text + Convert.ToString(DateTime.Now) + Resources.StringDecoder.Decode(1340944928 ^ 1340943248) + billKey + Resources.StringDecoder.Decode(~971459849 ^ -971460360);
			OleDbConnection oleDbConnection = new OleDbConnection(SessionState.ServerVersion);
			try
			{
				oleDbConnection.Open();
				// The line query starts with fixed text and SessionState.ClientVersion; four
				// filter values are then added.
				string text = Resources.StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883830725);
				text = text + Resources.StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138879320) + SessionState.ClientVersion + Resources.StringDecoder.Decode(1787225619 ^ 1787232227);
				// The parts alternate fixed text with escaped values for the bill number, header
				// code, bill key and partner code. EscapeSql keeps a quote inside any of them from
				// ending its literal.
				string[] parts = new string[10];
				parts[0] = text;
				parts[1] = Resources.StringDecoder.Decode(-982309192 ^ -982354982);
				parts[2] = EscapeSql(billNo);
				parts[3] = Resources.StringDecoder.Decode(1822474088 ^ 219201099 ^ 1639011495);
				parts[4] = EscapeSql(headerCode);
				parts[5] = Resources.StringDecoder.Decode(-553220053 ^ -553189773);
				parts[6] = EscapeSql(billKey);
				parts[7] = Resources.StringDecoder.Decode(-1576200930 >> 6 ^ -24607946);
				parts[8] = EscapeSql(partnerCode);
				parts[9] = Resources.StringDecoder.Decode(-853083340 ^ -853102272);
				text = string.Concat(parts);
				text += Resources.StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136639303);
				OleDbCommand oleDbCommand = new OleDbCommand(text, oleDbConnection);
				// The reader stays open while the ERP login and the request header are prepared;
				// its rows are read in the loop below.
				OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
				// A new client and login are made for every bill. BillExists, LoadRates and
				// LoadDiscountRate each log in again on their own clients.
				K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
				string loginResult = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
				// The login response is parsed as JSON and one field is read as an int. Only 1
				// lets the bill be built; any other value makes SyncBill return false without
				// reading the lines.
				int resultType = Extensions.Value<int>(JObject.Parse(loginResult)[Resources.StringDecoder.Decode(1560397665 ^ 1560397175)]);
				if (resultType == 1)
				{
					// The same form id is used for the save, submit and audit calls of this bill.
					string formId = Resources.StringDecoder.Decode(1897733698 << 4 ^ 298905644);
					JArray emptyArray = new JArray();
					JArray itemArray = new JArray();
					JObject itemObject = new JObject();
					itemObject.Add(Resources.StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548839125), Resources.StringDecoder.Decode(-1529850518 >> 1 ^ -764912633));
					itemArray.Add(itemObject);
					// Save options with fixed values. The empty ones are still added to the
					// request as empty strings rather than left out.
					string saveOption1 = Resources.StringDecoder.Decode(420268606 << 5 ^ 563692962);
					string saveOption2 = "";
					string saveOption3 = Resources.StringDecoder.Decode(-1578886959 ^ -1578886465);
					string saveOption4 = Resources.StringDecoder.Decode(990159936 >> 6 ^ 15470835);
					string saveOption5 = Resources.StringDecoder.Decode(539804118 ^ 539804596);
					string saveOption6 = Resources.StringDecoder.Decode(unchecked(-(718374578)) ^ -718374100);
					string saveOption7 = Resources.StringDecoder.Decode(-1576200930 >> 6 ^ -24627658);
					string saveOption8 = "";
					string saveOption9 = "";
					JObject request = new JObject();
					request.Add(Resources.StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100554945), emptyArray);
					request.Add(Resources.StringDecoder.Decode(672908641 ^ 672909249), itemArray);
					request.Add(Resources.StringDecoder.Decode(~-1186437358 ^ 1186437673), saveOption1);
					request.Add(Resources.StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591024518), saveOption2);
					request.Add(Resources.StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734202336), saveOption3);
					request.Add(Resources.StringDecoder.Decode(~-836359424 ^ 836360149), saveOption4);
					request.Add(Resources.StringDecoder.Decode(564799343 ^ 564798497), saveOption5);
					request.Add(Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643457377), saveOption6);
					request.Add(Resources.StringDecoder.Decode(1251109136 >> 6 ^ 19548706), saveOption7);
					request.Add(Resources.StringDecoder.Decode(1604961519 ^ 1604962115), saveOption8);
					request.Add(Resources.StringDecoder.Decode(1557292096 ^ 1557292942), saveOption9);
					JObject model = new JObject();
					int zeroValue = 0;
					// The model starts with an integer 0 under a fixed key.
					model.Add(Resources.StringDecoder.Decode(unchecked(-(247494372)) ^ -247496184), zeroValue);
					// The bill key goes into the model only when SessionState.Priority is 0; with
					// any other value it is left out.
					if (SessionState.Priority == 0)
					{
						model.Add(Resources.StringDecoder.Decode(760075001 >> 2 ^ 189989778), billKey);
					}
					string billNoValue = billNo;
					model.Add(Resources.StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138891160), billNoValue);
					JObject headerObject = new JObject();
					string value = headerCode;
					headerObject.Add(Resources.StringDecoder.Decode(1506986634 ^ 1506987654), value);
					model.Add(Resources.StringDecoder.Decode(-140707255 ^ -140741307), headerObject);
					JObject detailObject = new JObject();
					JArray entries = new JArray();
					// Counts the source lines read. Header fields come only from the first line,
					// while every line, the first included, adds one entry.
					short rowCount = 0;
					while (oleDbDataReader.Read())
					{
						rowCount++;
						JObject entry = new JObject();
						// Header block, run once on the first line. When the query returns no
						// lines, the model gets neither these fields nor any entry, and the save
						// is still sent.
						if (rowCount == 1)
						{
							JObject ref1 = new JObject();
							// Each reference field is wrapped in its own small object that holds
							// one fixed key and the column text.
							value = Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(1897733698 << 4 ^ 298903168)]);
							ref1.Add(Resources.StringDecoder.Decode(564799343 ^ 564798307), value);
							model.Add(Resources.StringDecoder.Decode(-549623992 << 4 ^ -204078484), ref1);
							JObject ref2 = new JObject();
							value = Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-1967494588 ^ -1967429404)]);
							ref2.Add(Resources.StringDecoder.Decode(-758617702 ^ -758616682), value);
							model.Add(Resources.StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668844422), ref2);
							JObject ref3 = new JObject();
							// headerObject, already in the model, is added again under a second
							// key; ref2 is likewise used under several keys in the model and in
							// detailObject.
							model.Add(Resources.StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005595526), headerObject);
							model.Add(Resources.StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218746664), Resources.StringDecoder.Decode(1050486580 ^ 1050490910));
							model.Add(Resources.StringDecoder.Decode(1506986634 ^ 1506983180), ref2);
							value = Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(672908641 ^ 672901747)]);
							ref3.Add(Resources.StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845409994), value);
							model.Add(Resources.StringDecoder.Decode(~-836359424 ^ 836346691), ref3);
							model.Add(Resources.StringDecoder.Decode(-1014904730 ^ -1014955144), Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(~-2086189176 ^ 2086173401)]));
							JObject ref4 = new JObject();
							value = Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(1264330365 ^ 1264379127)]);
							ref4.Add(Resources.StringDecoder.Decode(-1529850518 >> 1 ^ -764924231), value);
							model.Add(Resources.StringDecoder.Decode(586015962 ^ 585937208), ref4);
							JObject ref5 = new JObject();
							value = Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(2141654226 << 4 ^ -93281392)]);
							ref5.Add(Resources.StringDecoder.Decode(1740485071 ^ 1740486083), value);
							model.Add(Resources.StringDecoder.Decode(245029868 ^ 245017608), ref5);
							JObject ref6 = new JObject();
							value = Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(1824279551 ^ 1824318691)]);
							ref6.Add(Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643457543), value);
							model.Add(Resources.StringDecoder.Decode(-853083340 ^ -853017488), ref6);
							JObject ref7 = new JObject();
							value = Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487504502)]);
							ref7.Add(Resources.StringDecoder.Decode(420268606 << 5 ^ 563692492), value);
							model.Add(Resources.StringDecoder.Decode(1787225619 ^ 1787178053), ref7);
							JObject countObject = new JObject();
							// ErpGateway.QueryFirstInt turns the lookup key passed in by RunSync
							// into an integer, and the object holding it goes under two model
							// keys.
							int countValue = ErpGateway.QueryFirstInt(lookupKey);
							countObject.Add(Resources.StringDecoder.Decode(446273902 ^ 446268298), countValue);
							model.Add(Resources.StringDecoder.Decode(-549623992 << 4 ^ -204050826), countObject);
							model.Add(Resources.StringDecoder.Decode(-549623992 << 4 ^ -204050542), countObject);
							JObject partnerObject = new JObject();
							value = partnerCode;
							partnerObject.Add(Resources.StringDecoder.Decode(-1375058067 ^ -1375059103), value);
							// The partner code passed in by the caller, not a column value, fills
							// this object, which also goes under two model keys.
							model.Add(Resources.StringDecoder.Decode(1604961519 ^ 1604945929), partnerObject);
							model.Add(Resources.StringDecoder.Decode(751647727 ^ 751694237), partnerObject);
							model.Add(Resources.StringDecoder.Decode(unchecked(-(224897777)) ^ -224853775), Resources.StringDecoder.Decode(1456900792 ^ 1456898134));
							value = Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149383931)]);
							JObject ref8 = new JObject();
							ref8.Add(Resources.StringDecoder.Decode(-15295715 ^ -15294703), value);
							detailObject.Add(Resources.StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264212929), ref2);
							detailObject.Add(Resources.StringDecoder.Decode(-976626665 ^ -976696977), ref2);
							detailObject.Add(Resources.StringDecoder.Decode(672908641 ^ 672879483), ref8);
							detailObject.Add(Resources.StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952900591), true);
							detailObject.Add(Resources.StringDecoder.Decode(-12474357 ^ -12492157), Resources.StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695265718));
							// ErpGateway.FindBillNumber is called with the header code, and its
							// result goes into the detail block.
							value = ErpGateway.FindBillNumber(headerCode);
							JObject billNumberObject = new JObject();
							billNumberObject.Add(Resources.StringDecoder.Decode(437428798 ^ 437429810), value);
							detailObject.Add(Resources.StringDecoder.Decode(~-2086189176 ^ 2086171357), billNumberObject);
							JObject fixedObject = new JObject();
							fixedObject.Add(Resources.StringDecoder.Decode(-1076029917 ^ -1075996497), Resources.StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623771730));
							detailObject.Add(Resources.StringDecoder.Decode(-570659787 ^ -570629447), fixedObject);
							value = Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(378943817 ^ 378993643)]);
							JObject ref9 = new JObject();
							ref9.Add(Resources.StringDecoder.Decode(-570659787 ^ -570660807), value);
							detailObject.Add(Resources.StringDecoder.Decode(1508635977 ^ 1508589455), ref9);
							double amount = Convert.ToDouble(oleDbDataReader[Resources.StringDecoder.Decode(-891464673 ^ -891421907)]);
							detailObject.Add(Resources.StringDecoder.Decode(unchecked(-(-222785620)) ^ 222822034), amount);
							bool flagTrue = true;
							detailObject.Add(Resources.StringDecoder.Decode(-122797193 ^ -122760067), flagTrue);
							model.Add(Resources.StringDecoder.Decode(-122797193 ^ -122779533), detailObject);
							// Extra header fields come from the column names themselves. A column
							// whose first two characters match the first prefix is added as a
							// plain string under the rest of its name; one that matches the second
							// prefix is wrapped in an object under a fixed key. Every column name
							// must be at least two characters long for Substring(0, 2).
							for (int fieldIndex = 0; fieldIndex < oleDbDataReader.FieldCount; fieldIndex++)
							{
								string columnName = oleDbDataReader.GetName(fieldIndex);
								if (columnName.Substring(0, 2) == Resources.StringDecoder.Decode(-1014904730 ^ -1014910916))
								{
									// JObject.Add throws when the key already exists, so a
									// shortened name must not repeat a key added above. A
									// seven-character column name gives a key made of its last
									// five characters.
									model.Add(columnName.Substring(2, columnName.Length - 2), Convert.ToString(oleDbDataReader[columnName]));
								}
								if (columnName.Substring(0, 2) == Resources.StringDecoder.Decode(1164646136 << 4 ^ 1454446562))
								{
									JObject nestedObject = new JObject();
									string nestedKey = Resources.StringDecoder.Decode(1251109136 >> 6 ^ 19549608);
									string nestedValue = Convert.ToString(oleDbDataReader[columnName]);
									nestedObject[nestedKey] = nestedValue;
									model.Add(columnName.Substring(2, columnName.Length - 2), nestedObject);
								}
							}
						}
						// From here on, every line, including the first, builds one entry.
						string entryOption = Resources.StringDecoder.Decode(~-2086189176 ^ 2086171467);
						entry.Add(Resources.StringDecoder.Decode(~-1307809919 ^ 1307778698), entryOption);
						value = Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-758617702 ^ -758628206)]);
						JObject entryRef1 = new JObject();
						entryRef1.Add(Resources.StringDecoder.Decode(-140707255 ^ -140706235), value);
						entry.Add(Resources.StringDecoder.Decode(1164646136 << 4 ^ 1454446582), entryRef1);
						value = Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(1897733698 << 4 ^ 298945234)]);
						// Both fields are added only when the column text is not empty; an empty
						// value leaves both keys out of the entry.
						if (value != "")
						{
							entry.Add(Resources.StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845412884), value);
							entry.Add(Resources.StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100541011), Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(1411227564 ^ 1411233500)]));
						}
						string entryText = Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895268838)]);
						entry.Add(Resources.StringDecoder.Decode(-853083340 ^ -853123866), entryText);
						// Called once for every line, with the same IntSettings2.PollIntervalMs
						// value as the matching pre-check in RunSync.
						ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(1879443545 ^ 1879449209), Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632100391)]), Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(990159936 >> 6 ^ 15536177)]), IntSettings2.PollIntervalMs);
						// The region, endpoint and channel values come from StringSettings and are
						// the same for every entry; the region object goes under two keys.
						value = StringSettings.RegionCode;
						JObject regionObject = new JObject();
						regionObject.Add(Resources.StringDecoder.Decode(565976776 ^ 565975748), value);
						entry.Add(Resources.StringDecoder.Decode(unchecked(-(224897777)) ^ -224907873), regionObject);
						entry.Add(Resources.StringDecoder.Decode(1897733698 << 4 ^ 298941676), regionObject);
						value = StringSettings.EndpointUrl;
						JObject endpointObject = new JObject();
						endpointObject.Add(Resources.StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623807216), value);
						entry.Add(Resources.StringDecoder.Decode(-459297281 ^ -459336515), endpointObject);
						// Quantity and price are read as doubles, and the same price value is
						// written under four keys.
						double quantity = Convert.ToDouble(oleDbDataReader[Resources.StringDecoder.Decode(-1804364295 ^ -1804338365)]);
						double price = Convert.ToDouble(oleDbDataReader[Resources.StringDecoder.Decode(1277692173 << 3 ^ 1631633696)]);
						entry.Add(Resources.StringDecoder.Decode(425400566 ^ 425443156), quantity);
						entry.Add(Resources.StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511245464), price);
						entry.Add(Resources.StringDecoder.Decode(2141654226 << 4 ^ -93301282), price);
						entry.Add(Resources.StringDecoder.Decode(378943817 ^ 378992063), price);
						entry.Add(Resources.StringDecoder.Decode(936446317 << 2 ^ -549132124), price);
						// The net value divides one column by one plus a rate column taken as a
						// percentage: 113 with a rate of 13 gives 113 / 1.13 = 100. The result
						// goes under two keys.
						double netPrice = Convert.ToDouble(oleDbDataReader[Resources.StringDecoder.Decode(1264330365 ^ 1264355655)]) / (1.0 + Convert.ToDouble(oleDbDataReader[Resources.StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548844993)]) / 100.0);
						entry.Add(Resources.StringDecoder.Decode(1506986634 ^ 1506980388), netPrice);
						entry.Add(Resources.StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883879073), netPrice);
						// The optional object is added only when its column text is not empty.
						value = Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548860499)]);
						if (value != "")
						{
							JObject optionalObject = new JObject();
							optionalObject.Add(Resources.StringDecoder.Decode(245029868 ^ 245030880), value);
							entry.Add(Resources.StringDecoder.Decode(-1549443950 ^ -1549457930), optionalObject);
						}
						value = Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(1411227564 ^ 1411228410)]);
						JObject entryRef2 = new JObject();
						entryRef2.Add(Resources.StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222172786), value);
						entry.Add(Resources.StringDecoder.Decode(1264330365 ^ 1264344949), entryRef2);
						string entryOption2 = Resources.StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591870799);
						entry.Add(Resources.StringDecoder.Decode(245029868 ^ 244979532), entryOption2);
						entry.Add(Resources.StringDecoder.Decode(-1461891257 ^ -1461877765), false);
						value = StringSettings.ChannelName;
						JObject channelObject = new JObject();
						channelObject.Add(Resources.StringDecoder.Decode(-1076029917 ^ -1076030929), value);
						entry.Add(Resources.StringDecoder.Decode(1513663460 ^ 1513749798), channelObject);
						entry.Add(Resources.StringDecoder.Decode(1251109136 >> 6 ^ 19619654), false);
						// A discount of exactly 0.0 adds a true flag and any other value adds
						// false, under the key that each branch names.
						double discount = Convert.ToDouble(oleDbDataReader[Resources.StringDecoder.Decode(1508635977 ^ 1508596339)]);
						entry.Add(Resources.StringDecoder.Decode(1314915865 ^ 1314966327), discount);
						if (discount == 0.0)
						{
							entry.Add(Resources.StringDecoder.Decode(-1482642865 ^ -1482660085), true);
						}
						else
						{
							entry.Add(Resources.StringDecoder.Decode(-553220053 ^ -553237137), false);
						}
						// Convert.ToInt16 limits this column to the range -32768 to 32767 and
						// rounds a fractional value to a whole number.
						short taxPercent = Convert.ToInt16(oleDbDataReader[Resources.StringDecoder.Decode(-1461891257 ^ -1461885437)]);
						entry.Add(Resources.StringDecoder.Decode(-74199989 ^ -74252015), taxPercent);
						JObject entryRef3 = new JObject();
						value = Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-1833269755 ^ -1833204571)]);
						entryRef3.Add(Resources.StringDecoder.Decode(1508635977 ^ 1508634949), value);
						entry.Add(Resources.StringDecoder.Decode(245029868 ^ 244979348), entryRef3);
						// Weight uses the same rule as the net value with a whole-number rate: 226
						// with a rate of 13 gives 200. Tolerance multiplies that result by another
						// column, so a factor of 3 makes it 600. Both are kept in SessionState,
						// and only Weight goes into the entry.
						SessionState.Weight = Convert.ToDouble(oleDbDataReader[Resources.StringDecoder.Decode(-570659787 ^ -570637553)]) / (1.0 + Convert.ToInt16(oleDbDataReader[Resources.StringDecoder.Decode(unchecked(-(643147530)) ^ -643141198)]) / 100.0);
						SessionState.Tolerance = SessionState.Weight * Convert.ToDouble(oleDbDataReader[Resources.StringDecoder.Decode(-516919413 ^ -516947663)]);
						entry.Add(Resources.StringDecoder.Decode(245029868 ^ 244979296), SessionState.Weight);
						entry.Add(Resources.StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632156811), Convert.ToDouble(oleDbDataReader[Resources.StringDecoder.Decode(-516919413 ^ -516898601)]));
						entry.Add(Resources.StringDecoder.Decode(1241922757 ^ 1241951107), Convert.ToDouble(oleDbDataReader[Resources.StringDecoder.Decode(1889502137 ^ 1889479909)]));
						entry.Add(Resources.StringDecoder.Decode(-599119846 ^ -148132951 ^ 727747199), Convert.ToDouble(oleDbDataReader[Resources.StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511269744)]));
						entry.Add(Resources.StringDecoder.Decode(1824279551 ^ 1824342515), Convert.ToDouble(oleDbDataReader[Resources.StringDecoder.Decode(1787225619 ^ 1787185487)]));
						// The fixed field is added only when the column text equals the given
						// value.
						if (Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632159617)]) == Resources.StringDecoder.Decode(2141654226 << 4 ^ -93315524))
						{
							entry.Add(Resources.StringDecoder.Decode(-12474357 ^ -12517567), Resources.StringDecoder.Decode(1560397665 ^ 1560317953));
						}
						// Lines of one type call TryLoadInventory and lines of another call
						// BillExists. The link fields below are added only when
						// SessionState.StartTicks is non-zero after that call, and lines of any
						// other type get none.
						if (oleDbDataReader[Resources.StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735727968)].ToString() == Resources.StringDecoder.Decode(-(1136617759) ^ -1136647955))
						{
							ErpGateway.TryLoadInventory(oleDbDataReader[Resources.StringDecoder.Decode(1557292096 ^ 1557274168)].ToString(), Convert.ToInt64(oleDbDataReader[Resources.StringDecoder.Decode(-1384095688 ^ -1384113476)]), oleDbDataReader[Resources.StringDecoder.Decode(1314915865 ^ 1314926353)].ToString());
							// In this branch, StartTicks and EndTicks are whatever SessionState
							// holds after TryLoadInventory; they are passed on to LoadRates.
							if (SessionState.StartTicks != 0L)
							{
								entry.Add(Resources.StringDecoder.Decode(-553220053 ^ -553192773), Resources.StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149386923));
								entry.Add(Resources.StringDecoder.Decode(2141654226 << 4 ^ -93276272), oleDbDataReader[Resources.StringDecoder.Decode(-853083340 ^ -853114548)].ToString());
								entry.Add(Resources.StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36348550), SessionState.StartTicks);
								entry.Add(Resources.StringDecoder.Decode(539804118 ^ 539760574), SessionState.EndTicks);
								JArray linkArray = new JArray();
								JObject linkObject = new JObject();
								// LoadRates fills DiscountRate and TaxRate, so both are read only
								// after this call. They become 0 when the ERP query does not
								// return exactly one row, and stay unchanged when its login fails.
								LoadRates(SessionState.StartTicks, SessionState.EndTicks);
								entry.Add(Resources.StringDecoder.Decode(-810081490 ^ -810042686), SessionState.DiscountRate);
								linkObject.Add(Resources.StringDecoder.Decode(1879443545 ^ 1879549407), Resources.StringDecoder.Decode(1277692173 << 3 ^ 1631708630));
								linkObject.Add(Resources.StringDecoder.Decode(unchecked(-(224897777)) ^ -224790285), Resources.StringDecoder.Decode(-1025690180 ^ -1025729664));
								linkObject.Add(Resources.StringDecoder.Decode(-1529850518 >> 1 ^ -764836653), SessionState.StartTicks);
								linkObject.Add(Resources.StringDecoder.Decode(~-1186437358 ^ 1186346573), SessionState.EndTicks);
								linkObject.Add(Resources.StringDecoder.Decode(-459297281 ^ -459406547), SessionState.DiscountRate);
								linkObject.Add(Resources.StringDecoder.Decode(-908130927 ^ -908154179), Convert.ToDouble(oleDbDataReader[Resources.StringDecoder.Decode(-758617702 ^ -758642912)]));
								linkObject.Add(Resources.StringDecoder.Decode(1879443545 ^ 1879549913), SessionState.TaxRate);
								linkObject.Add(Resources.StringDecoder.Decode(~1518635174 ^ -1518675823), Convert.ToDouble(oleDbDataReader[Resources.StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232557174)]));
								// The link array holds a single object built from the current
								// session values and two column values.
								linkArray.Add(linkObject);
								entry.Add(Resources.StringDecoder.Decode(unchecked(-(247494372)) ^ -247580394), linkArray);
							}
						}
						else if (oleDbDataReader[Resources.StringDecoder.Decode(-1223389719 ^ -1223362641)].ToString() == Resources.StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474805431))
						{
							// BillExists fills StartTicks, EndTicks, ContactPhone and ElapsedTicks
							// when exactly one ERP row matches and resets them otherwise, so the
							// test below skips the link block for a line with no single match. A
							// failed login leaves the values from earlier calls in place.
							BillExists(oleDbDataReader[Resources.StringDecoder.Decode(-(-1035356050) ^ 1035353578)].ToString(), Convert.ToInt64(oleDbDataReader[Resources.StringDecoder.Decode(922480922 - -296287536 ^ 1218745550)]), oleDbDataReader[Resources.StringDecoder.Decode(1314915865 ^ 1314926353)].ToString());
							if (SessionState.StartTicks != 0L)
							{
								entry.Add(Resources.StringDecoder.Decode(1612404971 ^ 1612391035), Resources.StringDecoder.Decode(539804118 ^ 539756664));
								entry.Add(Resources.StringDecoder.Decode(1508635977 ^ 1508610041), oleDbDataReader[Resources.StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535333564)].ToString());
								entry.Add(Resources.StringDecoder.Decode(1557292096 ^ 1557383470), SessionState.ContactPhone);
								entry.Add(Resources.StringDecoder.Decode(1879443545 ^ 1879498289), SessionState.ElapsedTicks);
								JArray linkArray = new JArray();
								JObject linkObject = new JObject();
								// LoadDiscountRate sets only DiscountRate, so the TaxRate written
								// below is the value left by the latest LoadRates call, or
								// whatever SessionState held before.
								LoadDiscountRate(SessionState.StartTicks, SessionState.EndTicks);
								entry.Add(Resources.StringDecoder.Decode(1321775076 ^ 1321743880), SessionState.DiscountRate);
								linkObject.Add(Resources.StringDecoder.Decode(936446317 << 2 ^ -549091278), Resources.StringDecoder.Decode(-1076029917 ^ -1076058607));
								linkObject.Add(Resources.StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626284561), Resources.StringDecoder.Decode(-122797193 ^ -122686693));
								linkObject.Add(Resources.StringDecoder.Decode(~-1508531829 ^ 1508634642), SessionState.StartTicks);
								linkObject.Add(Resources.StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591981253), SessionState.EndTicks);
								linkObject.Add(Resources.StringDecoder.Decode(-516919413 ^ -516832935), SessionState.DiscountRate);
								linkObject.Add(Resources.StringDecoder.Decode(936446317 << 2 ^ -549090664), Convert.ToDouble(oleDbDataReader[Resources.StringDecoder.Decode(751647727 ^ 751654229)]));
								linkObject.Add(Resources.StringDecoder.Decode(271989741 << 2 ^ 1087979572), SessionState.TaxRate);
								linkObject.Add(Resources.StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149458799), Convert.ToDouble(oleDbDataReader[Resources.StringDecoder.Decode(-1482642865 ^ -1482636043)]));
								linkArray.Add(linkObject);
								entry.Add(Resources.StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735708948), linkArray);
							}
						}
						// The same prefix rule as in the header block, applied to every line:
						// matched columns become extra entry keys, and a key that repeats one
						// already in the entry makes JObject.Add throw.
						for (int fieldIndex = 0; fieldIndex < oleDbDataReader.FieldCount; fieldIndex++)
						{
							string columnName = oleDbDataReader.GetName(fieldIndex);
							if (columnName.Substring(0, 2) == Resources.StringDecoder.Decode(1824279551 ^ 1824274181))
							{
								entry.Add(columnName.Substring(2, columnName.Length - 2), Convert.ToString(oleDbDataReader[columnName]));
							}
							if (columnName.Substring(0, 2) == Resources.StringDecoder.Decode(565976776 ^ 565994442))
							{
								JObject nestedObject = new JObject();
								string nestedKey = Resources.StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638925615);
								string nestedValue = Convert.ToString(oleDbDataReader[columnName]);
								nestedObject[nestedKey] = nestedValue;
								entry.Add(columnName.Substring(2, columnName.Length - 2), nestedObject);
							}
						}
						entries.Add(entry);
					}
					// The entry array and then the model are attached last, so every header and
					// line field is in place before the request is serialized.
					model.Add(Resources.StringDecoder.Decode(271989741 << 2 ^ 1087987490), entries);
					request.Add(Resources.StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591877069), model);
					// Formatting.None produces compact JSON without indentation.
					string json = request.ToString(Formatting.None);
					// A plain text replacement over the whole serialized request, so it also
					// changes any match inside field values.
					json = json.Replace(Resources.StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264249891), Resources.StringDecoder.Decode(1513663460 ^ 1513674452));
					string saveResult = k3CloudApiClient.Save(formId, json);
					JObject response = JObject.Parse(saveResult);
					// Success is read as a bool three levels down in the save response; only true
					// leads on to submit and audit.
					if (Extensions.Value<bool>(response[Resources.StringDecoder.Decode(-140707255 ^ -140706393)][Resources.StringDecoder.Decode(1295153676 ^ 1295154674)][Resources.StringDecoder.Decode(1560397665 ^ 1560399743)]))
					{
						// The new bill's id and number come from the same response. The number is
						// taken from the first element of the success array, so that array must
						// have at least one element.
						int billId = Extensions.Value<int>(response[Resources.StringDecoder.Decode(~-1508531829 ^ 1508530586)][Resources.StringDecoder.Decode(1340944928 ^ 1340944506)]);
						JArray successArray = JArray.Parse(response[Resources.StringDecoder.Decode(446273902 ^ 446275200)][Resources.StringDecoder.Decode(-9192908 >> 6 ^ -143020)].ToString());
						string billNumber = successArray[0][Resources.StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535334896)].ToString();
						// Submit must come before Audit. A rejected submit or audit puts the bill key
						// in the abort box and returns false, as a failed save does.
						if (!Extensions.Value<bool>(JObject.Parse(k3CloudApiClient.Submit(formId, Resources.StringDecoder.Decode(1340944928 ^ 1340947044) + billNumber + Resources.StringDecoder.Decode(1241922757 ^ 1241920583)))[Resources.StringDecoder.Decode(-140707255 ^ -140706393)][Resources.StringDecoder.Decode(1295153676 ^ 1295154674)][Resources.StringDecoder.Decode(1560397665 ^ 1560399743)])
							|| !Extensions.Value<bool>(JObject.Parse(k3CloudApiClient.Audit(formId, Resources.StringDecoder.Decode(751647727 ^ 751645611) + billNumber + Resources.StringDecoder.Decode(308656770 ^ 308651358)))[Resources.StringDecoder.Decode(-140707255 ^ -140706393)][Resources.StringDecoder.Decode(1295153676 ^ 1295154674)][Resources.StringDecoder.Decode(1560397665 ^ 1560399743)]))
						{
							MainForm.TxtAbort.Text = MainForm.TxtAbort.Text + billKey + Resources.StringDecoder.Decode(-936252426 ^ -936252936);
							MainForm.MainTabControl.SelectedIndex = 2;
							return false;
						}
						TextBox txtlog2 = MainForm.txtlog;
						// The log records the id and number that the save returned.
						txtlog2.Text = string.Concat(new object[6]
						{
							txtlog2.Text,
							Resources.StringDecoder.Decode(1557292096 ^ 1557294942),
							billId,
							Resources.StringDecoder.Decode(-1644715538 ^ -1644713250),
							billNumber,
							Resources.StringDecoder.Decode(463176879 ^ 463177377)
						});
						// When SessionState.IsPosted is set, the log is scrolled to its end and
						// the tab at index 1 is shown after each finished bill.
						if (SessionState.IsPosted)
						{
							MainForm.txtlog.Focus();
							MainForm.txtlog.Select(MainForm.txtlog.TextLength, 0);
							MainForm.txtlog.ScrollToCaret();
							MainForm.MainTabControl.SelectedIndex = 1;
						}
						return true;
					}
					// Save failure: the bill key goes to the abort box, and the first error
					// message in the response is appended to Txterr. The errors array must hold at
					// least one element.
					TextBox txtAbort = MainForm.TxtAbort;
					txtAbort.Text = txtAbort.Text + billKey + Resources.StringDecoder.Decode(-936252426 ^ -936252936);
					JArray errorArray = JArray.Parse(response[Resources.StringDecoder.Decode(-1529850518 >> 1 ^ -764924581)][Resources.StringDecoder.Decode(~1518635174 ^ -1518636889)][Resources.StringDecoder.Decode(-1804364295 ^ -1804361731)].ToString());
					string message = errorArray[0][Resources.StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007009062)].ToString();
					MainForm.Txterr.Text = MainForm.Txterr.Text + Resources.StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734209996) + message + Resources.StringDecoder.Decode(437428798 ^ 437428272);
					MainForm.MainTabControl.SelectedIndex = 2;
					return false;
				}
				return false;
			}
			finally
			{
				// The connection is disposed on every exit, including the early returns after a
				// failed save, submit or audit.
				if (oleDbConnection != null)
				{
					((IDisposable)oleDbConnection).Dispose();
				}
			}
		}

		/// <summary>
		/// Looks up one ERP row by bill number, line id and item code and stores four of its values
		/// in SessionState. Returns true only when the query returns exactly one row; zero or
		/// several rows reset the four fields to 0 or empty and return false. A failed login
		/// returns false and leaves the fields untouched, so callers then see the values from an
		/// earlier call.
		/// </summary>
		public static bool BillExists(string billNo, long lineId, string itemCode)
		{
			K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
			string loginResult = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			int resultType = Extensions.Value<int>(JObject.Parse(loginResult)[Resources.StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007011112)]);
			if (resultType == 1)
			{
				string formId = Resources.StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551412133);
				string fieldKeys = Resources.StringDecoder.Decode(1560397665 ^ 1560311765);
				// The filter alternates fixed text with values: the two strings pass through
				// EscapeSql, and lineId is a long, so it is written as digits and cannot contain a
				// quote.
				string filter = string.Concat(new object[7]
				{
					Resources.StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149406069),
					EscapeSql(billNo),
					Resources.StringDecoder.Decode(564799343 ^ 564893257),
					lineId,
					Resources.StringDecoder.Decode(936446317 << 2 ^ -549109802),
					EscapeSql(itemCode),
					Resources.StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883896481)
				});
				// The query is sent with an empty order string and zero for the top, start and
				// limit values.
				string orderString = "";
				int topRows = 0;
				int startRow = 0;
				int limit = 0;
				JObject query = new JObject();
				query.Add(Resources.StringDecoder.Decode(378943817 ^ 378947341), formId);
				query.Add(Resources.StringDecoder.Decode(1557292096 ^ 1557273108), fieldKeys);
				query.Add(Resources.StringDecoder.Decode(-1223389719 ^ -1223363709), filter);
				query.Add(Resources.StringDecoder.Decode(~-2086189176 ^ 2086192881), orderString);
				query.Add(Resources.StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845412454), topRows);
				query.Add(Resources.StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035352360), startRow);
				query.Add(Resources.StringDecoder.Decode(1164646136 << 4 ^ 1454444878), limit);
				string json = query.ToString(Formatting.None);
				// Each row's values are read by position, in the order of the field keys
				// requested.
				List<List<object>> rows = k3CloudApiClient.ExecuteBillQuery(json);
				int count = rows.Count;
				if (count == 1)
				{
					List<object> row = rows[0];
					// Positions 0 to 3 must be present and convertible: three are read with
					// Convert.ToInt64 and one with Convert.ToString.
					SessionState.StartTicks = Convert.ToInt64(row[0]);
					SessionState.EndTicks = Convert.ToInt64(row[1]);
					SessionState.ContactPhone = Convert.ToString(row[2]);
					SessionState.ElapsedTicks = Convert.ToInt64(row[3]);
					return true;
				}
				SessionState.StartTicks = 0L;
				SessionState.EndTicks = 0L;
				SessionState.ContactPhone = "";
				SessionState.ElapsedTicks = 0L;
				return false;
			}
			return false;
		}

		/// <summary>
		/// Queries one ERP row by the two ids and keeps two of its values as DiscountRate and
		/// TaxRate. Exactly one row sets them from positions 0 and 1, any other count sets both to
		/// 0.0, and a failed login returns with both unchanged.
		/// </summary>
		private void LoadRates(long headId, long entryId)
		{
			K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
			string loginResult = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			int resultType = Extensions.Value<int>(JObject.Parse(loginResult)[Resources.StringDecoder.Decode(unchecked(-(247494372)) ^ -247493878)]);
			if (resultType == 1)
			{
				string formId = Resources.StringDecoder.Decode(unchecked(-(224897777)) ^ -224861437);
				string fieldKeys = Resources.StringDecoder.Decode(-122797193 ^ -122686933);
				// The ids are longs joined into the filter as digits, so they are not escaped.
				string filter = string.Concat(new object[4]
				{
					Resources.StringDecoder.Decode(1506986634 ^ 1506957174),
					headId,
					Resources.StringDecoder.Decode(1889502137 ^ 1889485557),
					entryId
				});
				string orderString = "";
				int topRows = 0;
				int startRow = 0;
				int limit = 0;
				JObject query = new JObject();
				query.Add(Resources.StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735728990), formId);
				query.Add(Resources.StringDecoder.Decode(300211582 >> 5 ^ 9394367), fieldKeys);
				query.Add(Resources.StringDecoder.Decode(565976776 ^ 565993634), filter);
				query.Add(Resources.StringDecoder.Decode(unchecked(-(247494372)) ^ -247466086), orderString);
				query.Add(Resources.StringDecoder.Decode(-74199989 ^ -74206485), topRows);
				query.Add(Resources.StringDecoder.Decode(539804118 ^ 539803500), startRow);
				query.Add(Resources.StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535332366), limit);
				string json = query.ToString(Formatting.None);
				List<List<object>> rows = k3CloudApiClient.ExecuteBillQuery(json);
				int count = rows.Count;
				// Only a single matching row counts; with two or more rows the rates are reset
				// rather than taken from the first row.
				if (count == 1)
				{
					List<object> row = rows[0];
					SessionState.DiscountRate = Convert.ToDouble(row[0]);
					SessionState.TaxRate = Convert.ToDouble(row[1]);
					return;
				}
				SessionState.DiscountRate = 0.0;
				SessionState.TaxRate = 0.0;
			}
		}

		/// <summary>
		/// Same lookup pattern as LoadRates, on its own form and fields, but only DiscountRate is
		/// set: from position 0 when exactly one row comes back, 0.0 otherwise, and unchanged after
		/// a failed login. TaxRate is never touched here.
		/// </summary>
		private void LoadDiscountRate(long headId, long entryId)
		{
			K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
			string loginResult = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			int resultType = Extensions.Value<int>(JObject.Parse(loginResult)[Resources.StringDecoder.Decode(~-1186437358 ^ 1186437883)]);
			if (resultType == 1)
			{
				string formId = Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643504037);
				string fieldKeys = Resources.StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895179110);
				// Both ids are numeric and joined as digits between the fixed filter pieces.
				string filter = string.Concat(new object[4]
				{
					Resources.StringDecoder.Decode(1513663460 ^ 1513633304),
					headId,
					Resources.StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735708900),
					entryId
				});
				string orderString = "";
				int topRows = 0;
				int startRow = 0;
				int limit = 0;
				JObject query = new JObject();
				query.Add(Resources.StringDecoder.Decode(-1375058067 ^ -1375061719), formId);
				query.Add(Resources.StringDecoder.Decode(1050486580 ^ 1050499424), fieldKeys);
				query.Add(Resources.StringDecoder.Decode(271989741 << 2 ^ 1087934942), filter);
				query.Add(Resources.StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623833210), orderString);
				query.Add(Resources.StringDecoder.Decode(245029868 ^ 245015884), topRows);
				query.Add(Resources.StringDecoder.Decode(629784192 >> 5 ^ 19673934), startRow);
				query.Add(Resources.StringDecoder.Decode(unchecked(-(718374578)) ^ -718403712), limit);
				string json = query.ToString(Formatting.None);
				List<List<object>> rows = k3CloudApiClient.ExecuteBillQuery(json);
				int count = rows.Count;
				if (count == 1)
				{
					List<object> row = rows[0];
					SessionState.DiscountRate = Convert.ToDouble(row[0]);
					return;
				}
				SessionState.DiscountRate = 0.0;
			}
		}
	}
}
