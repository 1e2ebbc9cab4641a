/*
 * Copies bills from an OLE DB database into K3Cloud through its Web API, reporting progress and
 * errors in the Owner form's controls. Synchronize first checks that a source query returns all
 * required columns. When SessionState.IsApproved is set, it then runs six row-by-row lookup passes
 * and stops if any row fails. After that it reads the bill list and calls SyncBill once per bill.
 * SyncBill reads that bill's detail lines and builds one JSON save request, then calls Save,
 * Submit and Audit in turn. Per line, LoadItem and LoadRates fill the instance fields and
 * SessionState rates that SyncBill reads right after each call.
 */
namespace BillSync2;

using System;
using System.Collections.Generic;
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
using Resources;

internal sealed class BillSynchronizer
{
	/// <summary>
	/// Every status label, text box, progress bar and tab switch goes through this form. It must be
	/// set before Synchronize runs.
	/// </summary>
	public MainForm Owner;

	/// <summary>
	/// This field and the other cached values below are written only by LoadItem. A reply with
	/// exactly one row fills all eleven from row columns 0 to 10. Any other row count resets them
	/// to 0 or "". A failed login leaves all of them unchanged.
	/// </summary>
	private string keeperCode;

	private string itemCode;

	private string lotNumber;

	private string ownerCode;

	private long stockId;

	private long stockLocationId;

	private long keeperId;

	private long itemId;

	private long unitId;

	private long baseUnitId;

	private long auxPropertyId;

	/// <summary>
	/// Runs the whole sync on the calling thread. It checks the source columns, runs the optional
	/// lookup passes, then syncs each bill. Application.DoEvents and the Refresh calls keep the
	/// form repainting during long loops. No phase catches exceptions, so a database or API error
	/// leaves the method once the current connection has been disposed by its finally block.
	/// </summary>
	public void Synchronize()
	{
		double elapsed = 0.0;
		DateTime startTime = default(DateTime);
		bool allValid;
		// The 26 slots are filled by column-map index: indices 0–8 use the same slot and indices
		// 9–20 use slots 10–21. Slot 9 and slots 22–25 are never set, and the report loop has no
		// message for them.
		bool[] columnFound = new bool[26];
		int rowCount = 0;
		// Guard that runs before any UI or database work. For example, RowCount 11 with flag 28
		// false shows a warning and returns. RowCount 10 always continues.
		if (SessionState.RowCount > 10 && !SessionState.ValidFlags[28])
		{
			MessageBox.Show(StringDecoder.Decode(565976776 ^ 565976776), StringDecoder.Decode(586015962 ^ 586015998), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			return;
		}
		// Taken before the column check, so every elapsed-time figure shown later covers all
		// phases, not only the bill loop.
		startTime = DateTime.Now;
		Owner.Lb.Visible = true;
		Owner.Lb.Text = StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035356094);
		Owner.Txterr.Text = "";
		Owner.txtlog.Text = "";
		// The error and log boxes are cleared just above and then get their heading lines. Refresh
		// repaints them at once because the rest of the work blocks the UI thread.
		Owner.Txterr.Text += StringDecoder.Decode(1321775076 ^ 1322006234);
		Owner.Txterr.Text = Owner.Txterr.Text + StringDecoder.Decode(1269474787 ^ 1269474747);
		Owner.Txterr.Refresh();
		Owner.txtlog.Text += StringDecoder.Decode(1264330365 ^ 1264107331);
		Owner.txtlog.Text = Owner.txtlog.Text + StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551364691);
		Owner.txtlog.Refresh();
		allValid = true;
		Owner.Lb.Refresh();
		Owner.Refresh();
		// This connection serves only the column check. The using-style finally disposes it even
		// when the query throws.
		OleDbConnection connection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
		try
		{
			connection.Open();
			// The query text is built from fixed fragments with SessionState.ClientVersion
			// inserted in the middle. Only the column names of its result are used below.
			string sql = StringDecoder.Decode(1740485071 ^ 1740488611);
			sql += StringDecoder.Decode(-1401177042 ^ -1401179478);
			sql += SessionState.ClientVersion;
			sql += StringDecoder.Decode(672908641 ^ 672910327);
			OleDbCommand command = new OleDbCommand(Convert.ToString(sql), connection);
			// A CommandTimeout of 0 makes the command wait without limit, so a slow source query
			// does not abort the check.
			command.CommandTimeout = 0;
			OleDbDataReader reader = command.ExecuteReader();
			DataTable table = new DataTable();
			table.Load(reader);
			for (int i = 0; i <= table.Columns.Count - 1; i++)
			{
				string columnName = table.Columns[i].ColumnName;
				if (columnName != null)
				{
					// The name-to-index map is built once and kept in the static
					// ColumnMap.ColumnIndex2, so later runs reuse it. Dictionary.Add throws if two
					// entries decode to the same name.
					if (ColumnMap.ColumnIndex2 == null)
					{
						Dictionary<string, int> dictionary = new Dictionary<string, int>(21);
						dictionary.Add(StringDecoder.Decode(-12474357 ^ -12466541), 0);
						dictionary.Add(StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535328356), 1);
						dictionary.Add(StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487488502), 2);
						dictionary.Add(StringDecoder.Decode(-1529850518 >> 1 ^ -764918779), 3);
						dictionary.Add(StringDecoder.Decode(-1944616155 ^ -1944606163), 4);
						dictionary.Add(StringDecoder.Decode(1612404971 ^ 1612396113), 5);
						dictionary.Add(StringDecoder.Decode(300211582 >> 5 ^ 9390121), 6);
						dictionary.Add(StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262155964), 7);
						dictionary.Add(StringDecoder.Decode(unchecked(-(224897777)) ^ -224904231), 8);
						dictionary.Add(StringDecoder.Decode(2131130859 << 2 ^ -65414406), 9);
						dictionary.Add(StringDecoder.Decode(565976776 ^ 565990754), 10);
						dictionary.Add(StringDecoder.Decode(1506986634 ^ 1506976888), 11);
						dictionary.Add(StringDecoder.Decode(-1644715538 ^ -1644722018), 12);
						dictionary.Add(StringDecoder.Decode(1456900792 ^ 1456904576), 13);
						dictionary.Add(StringDecoder.Decode(463176879 ^ 463202897), 14);
						dictionary.Add(StringDecoder.Decode(-1223389719 ^ -1223421053), 15);
						dictionary.Add(StringDecoder.Decode(1822474088 ^ 219201099 ^ 1639065225), 16);
						dictionary.Add(StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138747700), 17);
						dictionary.Add(StringDecoder.Decode(1897733698 << 4 ^ 298945330), 18);
						dictionary.Add(StringDecoder.Decode(-908130927 ^ -908096295), 19);
						dictionary.Add(StringDecoder.Decode(-758617702 ^ -758613286), 20);
						ColumnMap.ColumnIndex2 = dictionary;
					}
					int columnIndex;
					// The default string comparer is case-sensitive, so a column must match a key
					// exactly. Columns that are not in the map are ignored.
					if (ColumnMap.ColumnIndex2.TryGetValue(columnName, out columnIndex))
					{
						switch (columnIndex)
						{
						case 0:
							columnFound[0] = true;
							break;
						case 1:
							columnFound[1] = true;
							break;
						case 2:
							columnFound[2] = true;
							break;
						case 3:
							columnFound[3] = true;
							break;
						case 4:
							columnFound[4] = true;
							break;
						case 5:
							columnFound[5] = true;
							break;
						case 6:
							columnFound[6] = true;
							break;
						case 7:
							columnFound[7] = true;
							break;
						case 8:
							columnFound[8] = true;
							break;
						case 9:
							columnFound[10] = true;
							break;
						case 10:
							columnFound[11] = true;
							break;
						case 11:
							columnFound[12] = true;
							break;
						case 12:
							columnFound[13] = true;
							break;
						case 13:
							columnFound[14] = true;
							break;
						case 14:
							columnFound[15] = true;
							break;
						case 15:
							columnFound[16] = true;
							break;
						case 16:
							columnFound[17] = true;
							break;
						case 17:
							columnFound[18] = true;
							break;
						case 18:
							columnFound[19] = true;
							break;
						case 19:
							columnFound[20] = true;
							break;
						case 20:
							columnFound[21] = true;
							break;
						}
					}
				}
			}
			// Each missing slot adds its own message, so one run lists every absent column rather
			// than stopping at the first.
			for (int i = 0; i <= columnFound.Length - 1; i++)
			{
				if (!columnFound[i])
				{
					switch (i)
					{
					case 0:
						Owner.Txterr.Text = Owner.Txterr.Text + StringDecoder.Decode(-958320926 ^ -958316036);
						allValid = false;
						break;
					case 1:
						Owner.Txterr.Text = Owner.Txterr.Text + StringDecoder.Decode(-1804364295 ^ -1804338497);
						allValid = false;
						break;
					case 2:
						Owner.Txterr.Text = Owner.Txterr.Text + StringDecoder.Decode(539804118 ^ 539799224);
						allValid = false;
						break;
					case 3:
						Owner.Txterr.Text = Owner.Txterr.Text + StringDecoder.Decode(~-1307809919 ^ 1307834344);
						allValid = false;
						break;
					case 4:
						Owner.Txterr.Text = Owner.Txterr.Text + StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138875166);
						allValid = false;
						break;
					case 5:
						Owner.Txterr.Text = Owner.Txterr.Text + StringDecoder.Decode(1295153676 ^ 1295128012);
						allValid = false;
						break;
					case 6:
						Owner.Txterr.Text = Owner.Txterr.Text + StringDecoder.Decode(~-1307809919 ^ 1307834262);
						allValid = false;
						break;
					case 7:
						Owner.Txterr.Text = Owner.Txterr.Text + StringDecoder.Decode(1506986634 ^ 1506982552);
						allValid = false;
						break;
					case 8:
						Owner.Txterr.Text = Owner.Txterr.Text + StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264247061);
						allValid = false;
						break;
					case 10:
						Owner.Txterr.Text = Owner.Txterr.Text + StringDecoder.Decode(1411227564 ^ 1411228354);
						allValid = false;
						break;
					case 11:
						Owner.Txterr.Text = Owner.Txterr.Text + StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734187742);
						allValid = false;
						break;
					case 12:
						Owner.Txterr.Text = Owner.Txterr.Text + StringDecoder.Decode(1612404971 ^ 1612392531);
						allValid = false;
						break;
					case 13:
						Owner.Txterr.Text = Owner.Txterr.Text + StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36381976);
						allValid = false;
						break;
					case 14:
						Owner.Txterr.Text = Owner.Txterr.Text + StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120603719);
						allValid = false;
						break;
					case 15:
						Owner.Txterr.Text = Owner.Txterr.Text + StringDecoder.Decode(1340944928 ^ 1340949188);
						allValid = false;
						break;
					case 16:
						Owner.Txterr.Text = Owner.Txterr.Text + StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275159459);
						allValid = false;
						break;
					case 17:
						Owner.Txterr.Text = Owner.Txterr.Text + StringDecoder.Decode(-853083340 ^ -853374852);
						allValid = false;
						break;
					case 18:
						Owner.Txterr.Text = Owner.Txterr.Text + StringDecoder.Decode(-1066751833 ^ -1066476577);
						allValid = false;
						break;
					case 19:
						Owner.Txterr.Text = Owner.Txterr.Text + StringDecoder.Decode(1164412270 ^ 1164440662);
						allValid = false;
						break;
					case 20:
						Owner.Txterr.Text = Owner.Txterr.Text + StringDecoder.Decode(565976776 ^ 566007002);
						allValid = false;
						break;
					case 21:
						Owner.Txterr.Text = Owner.Txterr.Text + StringDecoder.Decode(1787225619 ^ 1787229075);
						allValid = false;
						break;
					}
				}
			}
			table.Dispose();
			reader.Close();
		}
		finally
		{
			((IDisposable)connection)?.Dispose();
		}
		// Any missing column stops the run here, before any lookup or API call. The message box
		// shows, then the view switches to tab 2, the tab every later error report also selects.
		if (!allValid)
		{
			Interaction.MsgBox(StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36372706), MsgBoxStyle.OkOnly, StringDecoder.Decode(1340944928 ^ 1340944900));
			Owner.Lb.Text = "";
			Owner.Lb.Refresh();
			Owner.MainTabControl.SelectedIndex = 2;
			Owner.Refresh();
			return;
		}
		// Reset so the lookup passes below start from a clean result, independent of the column
		// check.
		allValid = true;
		// When IsApproved is false, all six lookup passes are skipped and the run goes straight to
		// the bill loop.
		if (SessionState.IsApproved)
		{
			// One connection and one command serve all six passes. Before each new pass, the
			// previous reader is closed and the command text is replaced, so only one reader is
			// open at a time.
			OleDbConnection checkConnection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
			try
			{
				checkConnection.Open();
				string sql = StringDecoder.Decode(-845747266 ^ -846040338);
				sql = sql + StringDecoder.Decode(300211582 >> 5 ^ 9382327) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952895015);
				OleDbCommand command = new OleDbCommand(Convert.ToString(sql), checkConnection);
				OleDbDataReader reader = command.ExecuteReader();
				Owner.Lb.Text = StringDecoder.Decode(-15295715 ^ -15328443);
				Owner.Lb.Refresh();
				// Pass one calls TryLoadBill2 for each row, with IntSettings2.MaxRetryCount as the
				// last argument. A false result appends a line naming a column value, scrolls the
				// error box to its end and clears allValid. The loop keeps going, so every failing
				// row is listed.
				while (reader.Read())
				{
					Application.DoEvents();
					bool loaded = ErpGateway.TryLoadBill2(StringDecoder.Decode(446273902 ^ 446289166), Convert.ToString(reader[StringDecoder.Decode(-549623992 << 4 ^ -204062934)]), Convert.ToString(reader[StringDecoder.Decode(1889502137 ^ 1889476051)]), IntSettings2.MaxRetryCount);
					if (!loaded)
					{
						TextBox errorBox = Owner.Txterr;
						errorBox.Text = errorBox.Text + StringDecoder.Decode(1604961519 ^ 1604962575) + Convert.ToString(reader[StringDecoder.Decode(-1401177042 ^ -1401161852)]) + StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718715524);
						Owner.Txterr.Refresh();
						Owner.Txterr.Focus();
						Owner.Txterr.Select(Owner.Txterr.TextLength, 0);
						Owner.Txterr.ScrollToCaret();
						allValid = false;
						Application.DoEvents();
					}
				}
				reader.Close();
				sql = StringDecoder.Decode(-845747266 ^ -845777848);
				sql = sql + StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007007854) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695230434);
				command.CommandText = Convert.ToString(sql);
				reader = command.ExecuteReader();
				Owner.Lb.Text = StringDecoder.Decode(unchecked(-(247494372)) ^ -247488918);
				Owner.Lb.Refresh();
				// Pass two is built the same way, but its last argument to TryLoadBill2 is the
				// literal 1.
				while (reader.Read())
				{
					Application.DoEvents();
					bool loaded = ErpGateway.TryLoadBill2(StringDecoder.Decode(-1223389719 ^ -1223386513), Convert.ToString(reader[StringDecoder.Decode(-1967494588 ^ -1967520582)]), Convert.ToString(reader[StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33168437)]), 1);
					if (!loaded)
					{
						TextBox errorBox = Owner.Txterr;
						errorBox.Text = errorBox.Text + Convert.ToString(reader[StringDecoder.Decode(-122797193 ^ -122802807)]) + StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718711826);
						Owner.Txterr.Refresh();
						Owner.Txterr.Focus();
						Owner.Txterr.Select(Owner.Txterr.TextLength, 0);
						Owner.Txterr.ScrollToCaret();
						allValid = false;
						Application.DoEvents();
					}
				}
				reader.Close();
				sql = StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626349507);
				sql = sql + StringDecoder.Decode(1251109136 >> 6 ^ 19547896) + SessionState.ClientVersion + StringDecoder.Decode(308656770 ^ 308660704);
				command.CommandText = Convert.ToString(sql);
				reader = command.ExecuteReader();
				Owner.Lb.Text = StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638953641);
				Owner.Lb.Refresh();
				// Pass three uses QueryFirstValue instead. An empty string result counts as a
				// failed row.
				while (reader.Read())
				{
					Application.DoEvents();
					string value = ErpGateway.QueryFirstValue(Convert.ToString(reader[StringDecoder.Decode(-(-222785620) ^ 222764772)]), StringDecoder.Decode(~-2086189176 ^ 2086194155), Convert.ToString(reader[StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2006979420)]));
					if (value == "")
					{
						TextBox errorBox = Owner.Txterr;
						errorBox.Text = errorBox.Text + StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138884458) + Convert.ToString(reader[StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144108037)]) + StringDecoder.Decode(-(-222785620) ^ 222757874);
						Owner.Txterr.Refresh();
						Owner.Txterr.Focus();
						Owner.Txterr.Select(Owner.Txterr.TextLength, 0);
						Owner.Txterr.ScrollToCaret();
						allValid = false;
						Application.DoEvents();
					}
				}
				reader.Close();
				sql = StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548814223);
				sql = sql + StringDecoder.Decode(308656770 ^ 308655582) + SessionState.ClientVersion + StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275169141);
				command.CommandText = Convert.ToString(sql);
				reader = command.ExecuteReader();
				Owner.Lb.Text = StringDecoder.Decode(-1944616155 ^ -1944610035);
				Owner.Lb.Refresh();
				// Pass four passes IntSettings2.LookupMode as the last TryLoadBill2 argument.
				while (reader.Read())
				{
					Application.DoEvents();
					bool loaded = ErpGateway.TryLoadBill2(StringDecoder.Decode(-1804364295 ^ -1804366399), Convert.ToString(reader[StringDecoder.Decode(-1384095688 ^ -1384096402)]), Convert.ToString(reader[StringDecoder.Decode(-1804364295 ^ -1804399725)]), IntSettings2.LookupMode);
					if (!loaded)
					{
						TextBox errorBox = Owner.Txterr;
						errorBox.Text = errorBox.Text + StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895276350) + Convert.ToString(reader[StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952938579)]) + StringDecoder.Decode(1411227564 ^ 1411221472);
						Owner.Txterr.Refresh();
						Owner.Txterr.Focus();
						Owner.Txterr.Select(Owner.Txterr.TextLength, 0);
						Owner.Txterr.ScrollToCaret();
						allValid = false;
						Application.DoEvents();
					}
				}
				reader.Close();
				sql = StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120647771);
				sql = sql + StringDecoder.Decode(565976776 ^ 565973396) + SessionState.ClientVersion + StringDecoder.Decode(1651179206 ^ 1651149500);
				command.CommandText = Convert.ToString(sql);
				reader = command.ExecuteReader();
				Owner.Lb.Text = StringDecoder.Decode(245029868 ^ 245018442);
				Owner.Lb.Refresh();
				// Pass five passes IntSettings2.PollIntervalMs as the last TryLoadBill2 argument.
				while (reader.Read())
				{
					Application.DoEvents();
					bool loaded = ErpGateway.TryLoadBill2(StringDecoder.Decode(-(-1035356050) ^ 1035358642), Convert.ToString(reader[StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626384101)]), Convert.ToString(reader[StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632136005)]), IntSettings2.PollIntervalMs);
					if (!loaded)
					{
						TextBox errorBox = Owner.Txterr;
						errorBox.Text = errorBox.Text + StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922511010) + Convert.ToString(reader[StringDecoder.Decode(1164646136 << 4 ^ 1454458504)]) + StringDecoder.Decode(1897733698 << 4 ^ 298946710);
						Owner.Txterr.Refresh();
						Owner.Txterr.Focus();
						Owner.Txterr.Select(Owner.Txterr.TextLength, 0);
						Owner.Txterr.ScrollToCaret();
						allValid = false;
						Application.DoEvents();
					}
				}
				reader.Close();
				sql = StringDecoder.Decode(463176879 ^ 463468295);
				sql = sql + StringDecoder.Decode(-15295715 ^ -15297471) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259464580);
				command.CommandText = Convert.ToString(sql);
				reader = command.ExecuteReader();
				Owner.Lb.Text = StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005609848);
				Owner.Lb.Refresh();
				// Pass six calls LoadItem for each row and treats itemId 0 as a failed row. itemId
				// is 0 when the lookup did not return exactly one row. If the login inside
				// LoadItem fails, itemId keeps the previous row's value, so that row is judged by
				// the earlier result.
				while (reader.Read())
				{
					LoadItem(reader[StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591754191)].ToString(), Convert.ToInt64(reader[StringDecoder.Decode(~-2086189176 ^ 2086313933)]), Convert.ToString(reader[StringDecoder.Decode(990159936 >> 6 ^ 15481753)]));
					if (itemId == 0L)
					{
						TextBox errorBox = Owner.Txterr;
						string[] parts = new string[6]
						{
							Owner.Txterr.Text,
							StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149292813),
							Convert.ToString(reader[StringDecoder.Decode(~971459849 ^ -971336356)]),
							StringDecoder.Decode(-1644715538 ^ -1644964404),
							Convert.ToString(reader[StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -953068223)]),
							StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264193567)
						};
						errorBox.Text = string.Concat(parts);
						Owner.Txterr.Refresh();
						Owner.MainTabControl.SelectedIndex = 2;
						Owner.Txterr.Focus();
						Owner.Txterr.Select(Owner.Txterr.TextLength, 0);
						Owner.Txterr.ScrollToCaret();
						Application.DoEvents();
						allValid = false;
					}
				}
				reader.Close();
				// Any failure in the six passes ends the run here, with a summary line and a
				// message box. No bill is sent to the API in that case.
				if (!allValid)
				{
					Owner.Lb.Text = "";
					Owner.Txterr.Text = Owner.Txterr.Text + StringDecoder.Decode(1411227564 ^ 1411223676);
					Owner.Txterr.Refresh();
					Owner.Txterr.Focus();
					Owner.Txterr.Select(Owner.Txterr.TextLength, 0);
					Owner.Txterr.ScrollToCaret();
					Interaction.MsgBox(StringDecoder.Decode(unchecked(-(247494372)) ^ -247494942), MsgBoxStyle.OkOnly, StringDecoder.Decode(-12474357 ^ -12474321));
					Owner.MainTabControl.SelectedIndex = 2;
					return;
				}
				command.Dispose();
			}
			finally
			{
				((IDisposable)checkConnection)?.Dispose();
			}
		}
		// TxtAbort is reset before the bill loop, and SyncBill appends the number of each rejected
		// bill to it.
		Owner.TxtAbort.Text = StringDecoder.Decode(unchecked(-(643147530)) ^ -643159662);
		OleDbConnection billConnection = new OleDbConnection(SessionState.ServerVersion);
		try
		{
			billConnection.Open();
			// The bill-list query inserts SessionState.ClientVersion between fixed fragments, then
			// appends three more fixed clauses.
			string sql = StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264453793) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149428553);
			sql += StringDecoder.Decode(-1401177042 ^ -1401173636);
			sql += StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259725072);
			sql += StringDecoder.Decode(1340944928 ^ 1340969982);
			OleDbCommand command = new OleDbCommand(sql, billConnection);
			// The query runs twice. The first run is loaded into a DataTable only to count rows
			// for the progress bar's Maximum. The second run is read row by row to drive the sync.
			OleDbDataReader reader = command.ExecuteReader();
			DataTable table = new DataTable();
			table.Load(reader);
			rowCount = table.Rows.Count;
			table.Dispose();
			reader = command.ExecuteReader();
			// With zero rows, the progress bar is neither sized nor shown, and the loop below does
			// not run.
			if (rowCount > 0)
			{
				Owner.ProgressIndicator.Maximum = rowCount;
				Owner.ProgressIndicator.Visible = true;
				Owner.Lb.Visible = true;
			}
			SessionState.IsDirty = false;
			// The row counter is 1-based. ProgressIndicator.Value goes from 1 up to rowCount,
			// which matches the Maximum set above.
			int row = 1;
			while (reader.Read())
			{
				Owner.Lb.Text = StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632110739) + Convert.ToString(row) + StringDecoder.Decode(425400566 ^ 425422098) + Convert.ToString(rowCount) + StringDecoder.Decode(unchecked(-(224897777)) ^ -224911111);
				Owner.Lb.Refresh();
				Owner.ProgressIndicator.Value = row;
				Owner.ProgressIndicator.Refresh();
				// SyncBill takes five column values in the order organisation, type, bill number,
				// partner, date. A false result only appends an error line, and the loop moves on,
				// so one failed bill does not stop the rest.
				if (!SyncBill(Convert.ToString(reader[StringDecoder.Decode(-853083340 ^ -853121698)]), Convert.ToString(reader[StringDecoder.Decode(1506986634 ^ 1506976786)]), Convert.ToString(reader[StringDecoder.Decode(1897733698 << 4 ^ 298945152)]), Convert.ToString(reader[StringDecoder.Decode(-122797193 ^ -122802807)]), Convert.ToString(reader[StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695279466)])))
				{
					Application.DoEvents();
					Owner.Txterr.Text = Owner.Txterr.Text + StringDecoder.Decode(~-1186437358 ^ 1186436365) + Convert.ToString(reader[StringDecoder.Decode(-1967494588 ^ -1967520540)]) + StringDecoder.Decode(437428798 ^ 437664730);
					Owner.Txterr.Refresh();
					Owner.Txterr.Focus();
					Owner.Txterr.Select(Owner.Txterr.TextLength, 0);
					Owner.Txterr.ScrollToCaret();
				}
				// The elapsed value is divided by 60 for display. For example, an elapsed value of
				// 150 is shown as 2.5, formatted with the decoded format string.
				elapsed = DateAndTime.DateDiff(StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33197165), startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
				Owner.StatusLabel.Text = StringDecoder.Decode(-1944616155 ^ -1944613603) + Strings.Format(elapsed / 60.0, StringDecoder.Decode(1251109136 >> 6 ^ 19548134)) + StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718684340);
				Owner.Refresh();
				row++;
			}
			// After the loop, the final figure is recomputed so the label reflects the end of the
			// last bill, not the start of it.
			elapsed = DateAndTime.DateDiff(StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487480176), startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
			Owner.StatusLabel.Text = StringDecoder.Decode(-(-1035356050) ^ 1035356586) + Strings.Format(elapsed / 60.0, StringDecoder.Decode(-599119846 ^ -148132951 ^ 727813617)) + StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120605509);
			Owner.ProgressIndicator.Visible = false;
			Owner.Lb.Text = StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232579354);
			reader.Close();
		}
		finally
		{
			((IDisposable)billConnection)?.Dispose();
		}
		// Computed once more after the connection is disposed, so the status label also gets a
		// final time on this path.
		elapsed = DateAndTime.DateDiff(StringDecoder.Decode(-1529850518 >> 1 ^ -764926841), startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
		Owner.StatusLabel.Text = StringDecoder.Decode(1824279551 ^ 1824277959) + Strings.Format(elapsed / 60.0, StringDecoder.Decode(-549623992 << 4 ^ -204047678)) + StringDecoder.Decode(1241922757 ^ 1241920159);
		Owner.Lb.Refresh();
	}

	/// <summary>
	/// Sends one bill to the API and returns true only when save, submit and audit all succeed. It
	/// returns false when login fails, with no message beyond the start log line. It also returns
	/// false when any API stage fails, after writing the first server error to the error box.
	/// </summary>
	private bool SyncBill(string orgNumber, string typeNumber, string billNumber, string partnerNumber, string dateText)
	{
		TextBox logBox = Owner.txtlog;
		// The log line with the timestamp and bill number is written before any database or API
		// work, so even a failed bill leaves a trace.
		logBox.Text = logBox.Text + Convert.ToString(DateTime.Now) + StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259703750) + billNumber + StringDecoder.Decode(-891464673 ^ -891464175);
		OleDbConnection connection = new OleDbConnection(SessionState.ServerVersion);
		try
		{
			connection.Open();
			string sql = StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259703732);
			sql = sql + StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005648830) + SessionState.ClientVersion + StringDecoder.Decode(1456900792 ^ 1456902984);
			// typeNumber, orgNumber, billNumber and dateText are inserted into the SQL text
			// exactly as given, each wrapped in fixed fragments. The result holds one row per
			// detail line of the bill.
			sql = sql + StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735772976) + typeNumber + StringDecoder.Decode(1557292096 ^ 1557593676) + orgNumber + StringDecoder.Decode(1295153676 ^ 1295125588) + billNumber + StringDecoder.Decode(936446317 << 2 ^ -549163072);
			sql = sql + StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259408616) + dateText + StringDecoder.Decode(1269474787 ^ 1269493655);
			sql += StringDecoder.Decode(1506986634 ^ 1506983166);
			OleDbCommand command = new OleDbCommand(sql, connection);
			// The reader is opened before the login, so a failed login returns with the reader
			// unread; the finally block then disposes the connection.
			OleDbDataReader reader = command.ExecuteReader();
			// A new client is created and logged in for each bill. LoadItem and LoadRates each
			// create and log in their own client too, so every detail line adds two more logins.
			K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
			string loginResult = ((ApiClient)client).ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			// The login reply is parsed as JSON, and only a result code of 1 lets the request be
			// built.
			int loginCode = Extensions.Value<int>(JObject.Parse(loginResult)[StringDecoder.Decode(-1223389719 ^ -1223389185)]);
			if (loginCode == 1)
			{
				string formId = StringDecoder.Decode(~-2086189176 ^ 2086313321);
				// entries stays empty and is sent as-is. fieldList holds a single object with one
				// fixed key/value pair.
				JArray entries = new JArray();
				JArray fieldList = new JArray();
				JObject fieldItem = new JObject();
				fieldItem.Add(StringDecoder.Decode(unchecked(-(643147530)) ^ -643147098), (JToken)StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922518000));
				fieldList.Add(fieldItem);
				string option1 = StringDecoder.Decode(2141654226 << 4 ^ -93270206);
				// option2 is sent as an empty string. The other options carry fixed decoded
				// values.
				string option2 = "";
				string option3 = StringDecoder.Decode(~1518635174 ^ -1518635721);
				string option4 = StringDecoder.Decode(-570659787 ^ -570659241);
				string option5 = StringDecoder.Decode(565976776 ^ 565976234);
				string option6 = StringDecoder.Decode(564799343 ^ 564798733);
				string option7 = StringDecoder.Decode(-1833269755 ^ -1833270169);
				string option8 = StringDecoder.Decode(-1549443950 ^ -1549456810);
				string option9 = StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718683276);
				JObject request = new JObject();
				request.Add(StringDecoder.Decode(-758617702 ^ -758617114), entries);
				request.Add(StringDecoder.Decode(420268606 << 5 ^ 563692896), fieldList);
				request.Add(StringDecoder.Decode(1314915865 ^ 1314915549), (JToken)option1);
				request.Add(StringDecoder.Decode(unchecked(-(-551428635)) ^ 551428345), (JToken)option2);
				request.Add(StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136618467), (JToken)option3);
				request.Add(StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120606261), (JToken)option4);
				request.Add(StringDecoder.Decode(unchecked(-(643147530)) ^ -643146824), (JToken)option5);
				request.Add(StringDecoder.Decode(1411227564 ^ 1411226822), (JToken)option6);
				request.Add(StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548839171), (JToken)option7);
				request.Add(StringDecoder.Decode(1164412270 ^ 1164412610), (JToken)option8);
				request.Add(StringDecoder.Decode(1879443545 ^ 1879444375), (JToken)option9);
				JObject model = new JObject();
				int billId = 0;
				// An id of 0 is sent in the model, so the server gets no existing bill id.
				model.Add(StringDecoder.Decode(751647727 ^ 751644923), (JToken)billId);
				// The bill number goes into the model only when Priority is 0. Any other Priority
				// value leaves the number out of the request.
				if (SessionState.Priority == 0)
				{
					model.Add(StringDecoder.Decode(1340944928 ^ 1340949772), (JToken)billNumber);
				}
				string billType = typeNumber;
				model.Add(StringDecoder.Decode(1612404971 ^ 1612394485), (JToken)billType);
				JObject orgRef = new JObject();
				string text = orgNumber;
				orgRef.Add(StringDecoder.Decode(-1401177042 ^ -1401178078), (JToken)text);
				// The same orgRef object is added under two keys here, and to every entry later.
				// Json.NET stores a copy whenever a token that already has a parent is added, so
				// each place holds its own copy.
				model.Add(StringDecoder.Decode(-1770644296 ^ -1770624428), orgRef);
				model.Add(StringDecoder.Decode(-1549443950 ^ -1549512366), orgRef);
				JObject dateRef = new JObject();
				dateRef.Add(StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36375528), (JToken)dateText);
				model.Add(StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144099411), dateRef);
				model.Add(StringDecoder.Decode(1508635977 ^ 1508544107), (JToken)StringDecoder.Decode(-74199989 ^ -74199515));
				model.Add(StringDecoder.Decode(-516919413 ^ -516939061), (JToken)StringDecoder.Decode(-516919413 ^ -516919835));
				model.Add(StringDecoder.Decode(672908641 ^ 672841249), (JToken)StringDecoder.Decode(1264330365 ^ 1264329759));
				JArray entryRows = new JArray();
				// Counts detail rows as they are read. Only the first row fills the header fields,
				// because those values are the same for the whole bill.
				short rowNumber = 0;
				while (reader.Read())
				{
					rowNumber++;
					JObject entry = new JObject();
					if (rowNumber == 1)
					{
						JObject headRef1 = new JObject();
						text = Convert.ToString(reader[StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883803409)]);
						headRef1.Add(StringDecoder.Decode(-1066751833 ^ -1066750805), (JToken)text);
						model.Add(StringDecoder.Decode(425400566 ^ 425422666), headRef1);
						model.Add(StringDecoder.Decode(-976626665 ^ -976631909), (JToken)Convert.ToString(reader[StringDecoder.Decode(-1529850518 >> 1 ^ -764918755)]));
						JObject headRef2 = new JObject();
						text = Convert.ToString(reader[StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695272048)]);
						headRef2.Add(StringDecoder.Decode(446273902 ^ 446274840), (JToken)text);
						model.Add(StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262150036), headRef2);
						JObject partnerRef = new JObject();
						// The partner's integer id comes from QueryFirstInt and is written under
						// two keys through one shared reference object.
						int partnerId = ErpGateway.QueryFirstInt(partnerNumber);
						partnerRef.Add(StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511307464), (JToken)partnerId);
						model.Add(StringDecoder.Decode(-1804364295 ^ -1804366065), partnerRef);
						model.Add(StringDecoder.Decode(-758617702 ^ -758615416), partnerRef);
						// Dynamic header columns: a column whose first two characters match one
						// prefix is copied as a plain string; one matching the other prefix is
						// wrapped in a one-key object. In both cases the key is the name without
						// those two characters. Every column name must be at least two characters
						// long, or Substring throws. A stripped name that matches a key already in
						// the model makes JObject.Add throw.
						for (int i = 0; i < reader.FieldCount; i++)
						{
							string name = reader.GetName(i);
							if (name.Substring(0, 2) == StringDecoder.Decode(-516919413 ^ -516941871))
							{
								model.Add(name.Substring(2, name.Length - 2), (JToken)Convert.ToString(reader[name]));
							}
							if (name.Substring(0, 2) == StringDecoder.Decode(unchecked(-(-222785620)) ^ 222758966))
							{
								JObject reference = new JObject();
								string key = StringDecoder.Decode(672908641 ^ 672907629);
								string value = Convert.ToString(reader[name]);
								reference[key] = value;
								model.Add(name.Substring(2, name.Length - 2), reference);
							}
						}
					}
					// Each detail entry gets id 0.
					entry.Add(StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591873719), (JToken)0);
					text = Convert.ToString(reader[StringDecoder.Decode(420268606 << 5 ^ 563703496)]);
					JObject materialRef = new JObject();
					materialRef.Add(StringDecoder.Decode(-9192908 >> 6 ^ -144668), (JToken)text);
					entry.Add(StringDecoder.Decode(-599119846 ^ -148132951 ^ 727841733), materialRef);
					// The result of this TryLoadBill2 call is not checked, so a failed lookup here
					// does not stop the entry from being built.
					ErpGateway.TryLoadBill2(StringDecoder.Decode(-12474357 ^ -12468693), Convert.ToString(reader[StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149427631)]), orgNumber, IntSettings2.PollIntervalMs);
					// The same region reference from StringSettings.RegionCode is written under
					// two entry keys.
					text = StringSettings.RegionCode;
					JObject regionRef = new JObject();
					regionRef.Add(StringDecoder.Decode(-810081490 ^ -810080478), (JToken)text);
					entry.Add(StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895295566), regionRef);
					entry.Add(StringDecoder.Decode(1264330365 ^ 1264353915), regionRef);
					text = StringSettings.EndpointUrl;
					JObject endpointRef = new JObject();
					endpointRef.Add(StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262129788), (JToken)text);
					entry.Add(StringDecoder.Decode(2131130859 << 2 ^ -65418832), endpointRef);
					// Quantity and price are each written under two keys. The price is also used
					// again in the rate row below.
					double quantity = Convert.ToDouble(reader[StringDecoder.Decode(-853083340 ^ -853109362)]);
					double price = Convert.ToDouble(reader[StringDecoder.Decode(951930285 ^ 951960805)]);
					entry.Add(StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218727406), (JToken)quantity);
					entry.Add(StringDecoder.Decode(-459297281 ^ -459339299), (JToken)quantity);
					entry.Add(StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638966703), (JToken)price);
					entry.Add(StringDecoder.Decode(-1967494588 ^ -1967251628), (JToken)price);
					text = Convert.ToString(reader[StringDecoder.Decode(~-1508531829 ^ 1508533026)]);
					JObject stockRef = new JObject();
					stockRef.Add(StringDecoder.Decode(-1804364295 ^ -1804365323), (JToken)text);
					entry.Add(StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232577590), stockRef);
					JObject statusRef = new JObject();
					text = StringDecoder.Decode(936446317 << 2 ^ -549184886);
					statusRef.Add(StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487482706), (JToken)text);
					entry.Add(StringDecoder.Decode(1506986634 ^ 1506980650), statusRef);
					double amount = Convert.ToDouble(reader[StringDecoder.Decode(~-1508531829 ^ 1508520118)]);
					entry.Add(StringDecoder.Decode(-1076029917 ^ -1076007283), (JToken)amount);
					entry.Add(StringDecoder.Decode(1456900792 ^ 1456927238), (JToken)Convert.ToDouble(reader[StringDecoder.Decode(-1804364295 ^ -1804338379)]));
					text = Convert.ToString(reader[StringDecoder.Decode(437428798 ^ 437439692)]);
					// Convert.ToString turns a database null into "", so a null or empty value in
					// this column omits both optional keys.
					if (text != "")
					{
						entry.Add(StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136595405), (JToken)text);
						entry.Add(StringDecoder.Decode(-1833269755 ^ -1833238805), (JToken)Convert.ToString(reader[StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36382364)]));
					}
					text = Convert.ToString(reader[StringDecoder.Decode(-758617702 ^ -758642868)]);
					// The lot reference is added only when its column is non-empty, so null lots
					// are left out of the entry.
					if (text != "")
					{
						JObject lotRef = new JObject();
						lotRef.Add(StringDecoder.Decode(990159936 >> 6 ^ 15472285), (JToken)text);
						entry.Add(StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845413282), lotRef);
					}
					string note = Convert.ToString(reader[StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222167366)]);
					entry.Add(StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275158155), (JToken)note);
					entry.Add(StringDecoder.Decode(-1770644296 ^ -1770643296), (JToken)StringDecoder.Decode(-12474357 ^ -12473755));
					JObject entryOrgRef = new JObject();
					text = orgNumber;
					entry.Add(StringDecoder.Decode(-1833269755 ^ -1833238667), (JToken)StringDecoder.Decode(1050486580 ^ 1050490910));
					entry.Add(StringDecoder.Decode(245029868 ^ 245006248), (JToken)StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718688708));
					entryOrgRef.Add(StringDecoder.Decode(~-2086189176 ^ 2086190203), (JToken)text);
					entry.Add(StringDecoder.Decode(-1076029917 ^ -1075989937), entryOrgRef);
					entry.Add(StringDecoder.Decode(1557292096 ^ 1557274060), entryOrgRef);
					entry.Add(StringDecoder.Decode(~-836359424 ^ 836349223), (JToken)StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638955221));
					entry.Add(StringDecoder.Decode(308656770 ^ 308658320), entryOrgRef);
					// LoadItem must run before the reads below, because they use the fields it has
					// just set. When the lookup does not return exactly one row, those fields are
					// 0 or "". When its login fails, they keep the previous line's values.
					LoadItem(reader[StringDecoder.Decode(-12474357 ^ -12349535)].ToString(), Convert.ToInt64(reader[StringDecoder.Decode(-1482642865 ^ -1482519051)]), Convert.ToString(reader[StringDecoder.Decode(-1066751833 ^ -1066761809)]));
					text = ownerCode;
					JObject ownerRef = new JObject();
					ownerRef.Add(StringDecoder.Decode(-1223389719 ^ -1223390747), (JToken)text);
					entry.Add(StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551310367), ownerRef);
					entry.Add(StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632075831), (JToken)StringDecoder.Decode(564799343 ^ 564683893));
					entry.Add(StringDecoder.Decode(1314915865 ^ 1314946217), (JToken)itemCode);
					entry.Add(StringDecoder.Decode(~-2086189176 ^ 2086220089), (JToken)baseUnitId);
					entry.Add(StringDecoder.Decode(-1529850518 >> 1 ^ -764828799), (JToken)itemId);
					entry.Add(StringDecoder.Decode(1740485071 ^ 1740472259), (JToken)unitId);
					entry.Add(StringDecoder.Decode(-1482642865 ^ -1482565881), (JToken)itemCode);
					entry.Add(StringDecoder.Decode(unchecked(-(643147530)) ^ -643095150), (JToken)unitId);
					entry.Add(StringDecoder.Decode(-853083340 ^ -853384936), (JToken)stockId);
					entry.Add(StringDecoder.Decode(564799343 ^ 565099821), (JToken)stockLocationId);
					entry.Add(StringDecoder.Decode(-982309192 ^ -982008614), (JToken)keeperCode);
					entry.Add(StringDecoder.Decode(-1833269755 ^ -1833034619), (JToken)keeperId);
					entry.Add(StringDecoder.Decode(539804118 ^ 539515764), (JToken)lotNumber);
					entry.Add(StringDecoder.Decode(629784192 >> 5 ^ 19453750), (JToken)auxPropertyId);
					entry.Add(StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487778398), orgRef);
					// The boolean returned by TryLoadBill is ignored.
					ErpGateway.TryLoadBill(StringDecoder.Decode(565976776 ^ 565990056), Convert.ToString(reader[StringDecoder.Decode(-1223389719 ^ -1223375293)]), Convert.ToString(reader[StringDecoder.Decode(1604961519 ^ 1604934277)]), IntSettings2.MaxRetryCount);
					JObject exportRef = new JObject();
					exportRef.Add(StringDecoder.Decode(-140707255 ^ -140740483), (JToken)SessionState.ExportPath);
					entry.Add(StringDecoder.Decode(-599119846 ^ -148132951 ^ 728045935), exportRef);
					JArray rateRows = new JArray();
					JObject rateRow = new JObject();
					// LoadRates sets SessionState.TaxRate and DiscountRate for this item and unit
					// just before they are read. Both are 0 when the query does not return exactly
					// one row.
					LoadRates(itemId, unitId);
					entry.Add(StringDecoder.Decode(-1375058067 ^ -1375018047), (JToken)SessionState.TaxRate);
					entry.Add(StringDecoder.Decode(-908130927 ^ -908089853), (JToken)SessionState.DiscountRate);
					// DiscountRate is written under two entry keys, next to the tax rate.
					entry.Add(StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005690868), (JToken)SessionState.DiscountRate);
					// The single rate row repeats itemId, unitId, the tax rate and the line price
					// for this entry.
					rateRow.Add(StringDecoder.Decode(1456900792 ^ 1456926832), (JToken)StringDecoder.Decode(420268606 << 5 ^ 563993912));
					rateRow.Add(StringDecoder.Decode(-1066751833 ^ -1066740839), (JToken)StringDecoder.Decode(unchecked(-(224897777)) ^ -224604649));
					rateRow.Add(StringDecoder.Decode(unchecked(-(224897777)) ^ -224907607), (JToken)itemId);
					rateRow.Add(StringDecoder.Decode(~-1186437358 ^ 1186456377), (JToken)unitId);
					rateRow.Add(StringDecoder.Decode(1277692173 << 3 ^ 1631862190), (JToken)SessionState.TaxRate);
					rateRow.Add(StringDecoder.Decode(271989741 << 2 ^ 1088199090), (JToken)price);
					rateRows.Add(rateRow);
					entry.Add(StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275166987), rateRows);
					// This loop applies the same two-prefix copy as the header loop, this time
					// into the entry. A stripped name that collides with a key already in the
					// entry makes Add throw.
					for (int i = 0; i < reader.FieldCount; i++)
					{
						string name = reader.GetName(i);
						if (name.Substring(0, 2) == StringDecoder.Decode(1897733698 << 4 ^ 298948826))
						{
							entry.Add(name.Substring(2, name.Length - 2), (JToken)Convert.ToString(reader[name]));
						}
						if (name.Substring(0, 2) == StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36401898))
						{
							JObject reference = new JObject();
							string key = StringDecoder.Decode(300211582 >> 5 ^ 9380583);
							string value = Convert.ToString(reader[name]);
							reference[key] = value;
							entry.Add(name.Substring(2, name.Length - 2), reference);
						}
					}
					entryRows.Add(entry);
				}
				// With zero detail rows, entryRows is empty, and the header fields that come from
				// the first row are never added.
				model.Add(StringDecoder.Decode(1612404971 ^ 1612406653), entryRows);
				request.Add(StringDecoder.Decode(-459297281 ^ -459298217), model);
				// The request is serialized in compact form. Replace then swaps every occurrence
				// of one decoded string for another across the whole JSON text, including inside
				// values.
				string json = request.ToString(Formatting.None);
				json = json.Replace(StringDecoder.Decode(-982309192 ^ -982295630), StringDecoder.Decode(-1578886959 ^ -1578867231));
				string saveResult = client.Save(formId, json);
				JObject result = JObject.Parse(saveResult);
				// The save succeeded only when the flag at this three-level path in the reply is
				// true. A false flag leaves result holding the save reply for the failure path.
				bool success = Extensions.Value<bool>(result[StringDecoder.Decode(1269474787 ^ 1269473805)][StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259705228)][StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149435577)]);
				if (success)
				{
					// The saved id and number are read from the first entity in the save reply, so
					// the reply must list at least one entity.
					int savedId = Extensions.Value<int>(result[StringDecoder.Decode(-845747266 ^ -845747120)][StringDecoder.Decode(unchecked(-(-551428635)) ^ 551428161)]);
					result = JObject.Parse(saveResult);
					JArray savedEntities = JArray.Parse(result[StringDecoder.Decode(1411227564 ^ 1411225666)][StringDecoder.Decode(2131130859 << 2 ^ -65406960)].ToString());
					string savedNumber = savedEntities[0][StringDecoder.Decode(672908641 ^ 672903757)].ToString();
					// Audit is sent only after an accepted submit. A rejected submit or audit takes the
					// failure path below with its own reply.
					result = JObject.Parse(client.Submit(formId, StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149435619) + savedNumber + StringDecoder.Decode(-908130927 ^ -908129005)));
					if (Extensions.Value<bool>(result[StringDecoder.Decode(1269474787 ^ 1269473805)][StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259705228)][StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149435577)]))
					{
						result = JObject.Parse(client.Audit(formId, StringDecoder.Decode(1277692173 << 3 ^ 1631600684) + savedNumber + StringDecoder.Decode(1314915865 ^ 1314920901)));
					}
					// If submit failed, result still holds the submit reply and this check fails.
					// Otherwise it checks the audit reply. For example, submit true and audit true
					// logs success; submit false skips audit and goes to the failure path.
					if (Extensions.Value<bool>(result[StringDecoder.Decode(1269474787 ^ 1269473805)][StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259705228)][StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149435577)]))
					{
						TextBox successLog = Owner.txtlog;
						successLog.Text = successLog.Text + StringDecoder.Decode(245029868 ^ 245027058) + savedId + StringDecoder.Decode(unchecked(-(247494372)) ^ -247496148) + savedNumber + StringDecoder.Decode(-1576200930 >> 6 ^ -24627622);
						// When IsPosted is set, focus moves to the end of the log and the view
						// switches to tab 1, so each success is shown as it happens.
						if (SessionState.IsPosted)
						{
							Owner.txtlog.Focus();
							Owner.txtlog.Select(Owner.txtlog.TextLength, 0);
							Owner.txtlog.ScrollToCaret();
							Owner.MainTabControl.SelectedIndex = 1;
						}
						return true;
					}
				}
				// This failure path reads whichever reply result holds last: save, submit or
				// audit. It appends the bill number to TxtAbort and the first server error message
				// to the error box. The reply must contain at least one error entry.
				TextBox abortBox = Owner.TxtAbort;
				abortBox.Text = abortBox.Text + billNumber + StringDecoder.Decode(-1549443950 ^ -1549443428);
				JArray errors = JArray.Parse(result[StringDecoder.Decode(-1576200930 >> 6 ^ -24628294)][StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638926045)][StringDecoder.Decode(-459297281 ^ -459298821)].ToString());
				string message = errors[0][StringDecoder.Decode(-908130927 ^ -908128379)].ToString();
				Owner.Txterr.Text = Owner.Txterr.Text + StringDecoder.Decode(586015962 ^ 585727974) + message + StringDecoder.Decode(-217439239 ^ -217439753);
				Owner.Txterr.Focus();
				Owner.Txterr.Select(Owner.Txterr.TextLength, 0);
				Owner.Txterr.ScrollToCaret();
				Owner.MainTabControl.SelectedIndex = 2;
				return false;
			}
			// Reached only when login fails. It returns false without writing any error message.
			return false;
		}
		finally
		{
			((IDisposable)connection)?.Dispose();
		}
	}

	/// <summary>
	/// Looks up the discount and tax rates for one item and unit. The results go into
	/// SessionState.DiscountRate (reply column 0) and TaxRate (reply column 1). A reply with any
	/// row count other than one sets both to 0. A failed login returns early and leaves both rates
	/// at their previous values.
	/// </summary>
	private void LoadRates(long itemId, long unitId)
	{
		K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
		string loginResult = ((ApiClient)client).ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
		int loginCode = Extensions.Value<int>(JObject.Parse(loginResult)[StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845411536)]);
		if (loginCode != 1)
		{
			return;
		}
		string formId = StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535208922);
		string fieldKeys = StringDecoder.Decode(-516919413 ^ -516623143);
		// itemId and unitId are inserted into the filter text as decimal numbers, joined by a
		// fixed fragment.
		string filter = StringDecoder.Decode(-1967494588 ^ -1967458376) + itemId + StringDecoder.Decode(1251109136 >> 6 ^ 19617822) + unitId;
		string orderString = "";
		// The order string, top row count, start row and limit are sent as empty or 0.
		int topRowCount = 0;
		int startRow = 0;
		int limit = 0;
		JObject query = new JObject();
		query.Add(StringDecoder.Decode(1314915865 ^ 1314945117), (JToken)formId);
		query.Add(StringDecoder.Decode(-1644715538 ^ -1644699718), (JToken)fieldKeys);
		query.Add(StringDecoder.Decode(760075001 >> 2 ^ 189991636), (JToken)filter);
		query.Add(StringDecoder.Decode(1456900792 ^ 1456927806), (JToken)orderString);
		query.Add(StringDecoder.Decode(425400566 ^ 425420374), (JToken)topRowCount);
		query.Add(StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035352360), (JToken)startRow);
		query.Add(StringDecoder.Decode(-1482642865 ^ -1482632063), (JToken)limit);
		string queryJson = query.ToString(Formatting.None);
		List<List<object>> rows = client.ExecuteBillQuery(queryJson);
		int count = rows.Count;
		// Only a single-row reply is used. For example, two matching rows reset both rates to 0.
		if (count == 1)
		{
			List<object> row = rows[0];
			SessionState.DiscountRate = Convert.ToDouble(row[0]);
			SessionState.TaxRate = Convert.ToDouble(row[1]);
		}
		else
		{
			SessionState.DiscountRate = 0.0;
			SessionState.TaxRate = 0.0;
		}
	}

	/// <summary>
	/// Looks up item, unit, stock, lot and owner data for one item number, organisation id and unit
	/// number, and stores it in the instance fields. A failed login returns early and leaves every
	/// field unchanged from the previous call. Callers check itemId, or read the fields directly,
	/// right after calling.
	/// </summary>
	private void LoadItem(string itemNumber, long orgId, string unitNumber)
	{
		K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
		string loginResult = ((ApiClient)client).ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
		int loginCode = Extensions.Value<int>(JObject.Parse(loginResult)[StringDecoder.Decode(-1576200930 >> 6 ^ -24627646)]);
		if (loginCode != 1)
		{
			return;
		}
		string formId = StringDecoder.Decode(-1025690180 ^ -1025542490);
		string fieldKeys = StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275422391);
		// itemNumber and unitNumber are inserted into the filter text as given, and orgId as a
		// decimal number, each between fixed fragments.
		string filter = StringDecoder.Decode(-1549443950 ^ -1549680234) + itemNumber + StringDecoder.Decode(-12474357 ^ -12572223) + orgId + StringDecoder.Decode(1612404971 ^ 1612372253) + unitNumber + StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895291050);
		string orderString = "";
		int topRowCount = 0;
		int startRow = 0;
		int limit = 0;
		JObject query = new JObject();
		query.Add(StringDecoder.Decode(unchecked(-(224897777)) ^ -224908469), (JToken)formId);
		query.Add(StringDecoder.Decode(-845747266 ^ -845769238), (JToken)fieldKeys);
		query.Add(StringDecoder.Decode(-217439239 ^ -217424493), (JToken)filter);
		query.Add(StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535332422), (JToken)orderString);
		query.Add(StringDecoder.Decode(~-1186437358 ^ 1186457165), (JToken)topRowCount);
		query.Add(StringDecoder.Decode(-1549443950 ^ -1549458904), (JToken)startRow);
		query.Add(StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487492500), (JToken)limit);
		string queryJson = query.ToString(Formatting.None);
		List<List<object>> rows = client.ExecuteBillQuery(queryJson);
		int count = rows.Count;
		// Only a single-row reply fills the fields. Zero rows or several matching rows reset all
		// eleven fields, which makes itemId 0, the failure signal used in Synchronize.
		if (count == 1)
		{
			// The column order is fixed: 0 item id, 1 item code, 2 unit id, 3 base unit id, 4
			// stock id, 5 stock location id, 6 lot, 7 auxiliary property id, 8 owner code, 9
			// keeper code, 10 keeper id. Convert.ToInt64 throws if a numeric column holds text
			// that is not a number.
			List<object> row = rows[0];
			itemId = Convert.ToInt64(row[0]);
			itemCode = Convert.ToString(row[1]);
			unitId = Convert.ToInt64(row[2]);
			baseUnitId = Convert.ToInt64(row[3]);
			stockId = Convert.ToInt64(row[4]);
			stockLocationId = Convert.ToInt64(row[5]);
			lotNumber = Convert.ToString(row[6]);
			auxPropertyId = Convert.ToInt64(row[7]);
			ownerCode = Convert.ToString(row[8]);
			keeperCode = Convert.ToString(row[9]);
			keeperId = Convert.ToInt64(row[10]);
		}
		else
		{
			itemId = 0L;
			itemCode = "";
			unitId = 0L;
			baseUnitId = 0L;
			stockId = 0L;
			stockLocationId = 0L;
			ownerCode = "";
			keeperId = 0L;
			keeperCode = "";
			lotNumber = "";
			auxPropertyId = 0L;
		}
	}
}
