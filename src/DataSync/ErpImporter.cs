/*
 * Copies bill lines from a local OLE DB source into the ERP server through K3CloudApiClient, and
 * reports progress and errors in the caller's form. ImportBills runs in three stages: it checks
 * that a local query returns every expected template column; when SessionState.IsApproved is set,
 * it checks that the rows of several local queries resolve on the server; then it reads one row
 * per bill and passes each to UploadBill. UploadBill gathers the matching lines into one JSON
 * request, then saves, submits and audits it. For each line it first sets entryMode, then calls
 * LoadSourceEntry and, by mode, LoadRateInfo or LoadRateAndFreight. Those calls write into
 * SessionState and into the sourceFormId and sourceEntryId fields, which the line-building code
 * reads right after each call. Each method here that creates a K3CloudApiClient validates a login
 * on that new client before it queries or saves.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.ApplicationServices;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json.Linq;
using App.Records;
using App.IntSettings;
using ApiModel;
using K3Cloud.Integration;
using StringDecoder = Resources.StringDecoder;

namespace DataSync
{
	/// <summary>
	/// Holds per-run state in instance fields, plus a static column map shared by every instance.
	/// The MainForm field must be assigned before ImportBills is called, because every stage writes
	/// to its controls.
	/// </summary>
	internal sealed class ErpImporter
	{
		/// <summary>
		/// Target of all UI output: Lb carries status text, txtlog the progress log, Txterr the
		/// errors, and TxtAbort the numbers of bills that failed. Tab index 1 of MainTabControl
		/// shows progress and index 2 shows errors.
		/// </summary>
		public K3Cloud数据接口.MainForm MainForm;
		/// <summary>
		/// Written by LoadSourceEntry for the current line and read straight after by UploadBill
		/// when it adds link data to the entry. It is reset to "" when the source lookup does not
		/// return exactly one row.
		/// </summary>
		private string sourceFormId;
		/// <summary>
		/// Paired with sourceFormId. It is set from the fourth column of the source lookup row, or
		/// to 0 when the lookup does not return exactly one row.
		/// </summary>
		private long sourceEntryId;
		/// <summary>
		/// Holds 1, 0 or -1 for the line being built. UploadBill sets it before calling
		/// LoadSourceEntry, which uses it to choose which form and filter to query, so the
		/// assignment must stay ahead of that call.
		/// </summary>
		private long entryMode;
		/// <summary>
		/// Maps each expected column name to a template index from 0 to 23. It is static, so it is
		/// built once, on the first column seen, and then reused by later runs and instances.
		/// </summary>
		private static Dictionary<string, int> templateColumns;

		/// <summary>
		/// Runs a whole import. Any missing template column stops the run before anything is sent.
		/// When SessionState.IsApproved is set, any failed lookup check also stops it. Once
		/// uploading starts, a bill that fails is logged and the loop moves on to the next bill.
		/// </summary>
		public void ImportBills()
		{
			int rowIndex = 0;
			int rowTotal = 0;
			double elapsedSeconds = 0.0;
			DateTime startTime = default(DateTime);
			bool isValid;
			// Holds twenty-six slots. The template mapping sets slots 0 to 18 and 20 to 24, and
			// the check loop reports on those same indices, so slots 19 and 25 never produce a
			// message.
			bool[] columnFound = new bool[26];
			// More than 10 pending rows need flag 61 in SessionState.ValidFlags. Without it, the
			// run stops with a warning box before any UI is cleared or any connection is opened.
			if (SessionState.RowCount > 10 && !SessionState.ValidFlags[61])
			{
				MessageBox.Show(StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511308844), StringDecoder.Decode(2141654226 << 4 ^ -93270780), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			// This start time is compared with the time at the end of the run to fill the elapsed
			// figure in the status label.
			startTime = DateTime.Now;
			MainForm.Lb.Visible = true;
			MainForm.txtlog.Text = "";
			MainForm.Txterr.Text = "";
			MainForm.Lb.Text = StringDecoder.Decode(1241922757 ^ 1241922793);
			MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(1822474088 ^ 219201099 ^ 1639018051);
			MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(1269474787 ^ 1269474747);
			MainForm.Txterr.Refresh();
			MainForm.txtlog.Text = MainForm.txtlog.Text + StringDecoder.Decode(-1384095688 ^ -1384050856);
			MainForm.txtlog.Text = MainForm.txtlog.Text + StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474758465);
			MainForm.txtlog.Refresh();
			isValid = true;
			MainForm.Lb.Refresh();
			MainForm.Refresh();
			// The local OLE DB connection string is read from SessionState.ServerVersion. The same
			// source is used for all three connections opened by this method and the one in
			// UploadBill.
			OleDbConnection oleDbConnection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
			try
			{
				oleDbConnection.Open();
				string sql = StringDecoder.Decode(~1518635174 ^ -1518634699);
				// SessionState.ClientVersion is placed into the query text between two fixed
				// fragments. The same pattern builds every local query in this method.
				sql = sql + StringDecoder.Decode(1604961519 ^ 1604962923) + SessionState.ClientVersion + StringDecoder.Decode(~1518635174 ^ -1518634545);
				OleDbCommand command = new OleDbCommand(Convert.ToString(sql), oleDbConnection);
				OleDbDataReader reader = command.ExecuteReader();
				DataTable table = new DataTable();
				// The table is loaded only to read its column schema. The rowTotal taken here is
				// replaced later by the count of the upload query.
				table.Load(reader);
				rowTotal = table.Rows.Count;
				for (int i = 0; i <= table.Columns.Count - 1; i++)
				{
					string columnName = table.Columns[i].ColumnName;
					if (columnName != null)
					{
						// The map is filled with 24 entries, which matches the capacity given to
						// the constructor.
						if (templateColumns == null)
						{
							Dictionary<string, int> columns = new Dictionary<string, int>(24);
							columns.Add(StringDecoder.Decode(420268606 << 5 ^ 563685720), 0);
							columns.Add(StringDecoder.Decode(378943817 ^ 378951657), 1);
							columns.Add(StringDecoder.Decode(-15295715 ^ -15297089), 2);
							columns.Add(StringDecoder.Decode(951930285 ^ 951947249), 3);
							columns.Add(StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222215504), 4);
							columns.Add(StringDecoder.Decode(425400566 ^ 425424478), 5);
							columns.Add(StringDecoder.Decode(-1025690180 ^ -1025696588), 6);
							columns.Add(StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591882529), 7);
							columns.Add(StringDecoder.Decode(-1529850518 >> 1 ^ -764918769), 8);
							columns.Add(StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895251428), 9);
							columns.Add(StringDecoder.Decode(-1025690180 ^ -1025664288), 10);
							columns.Add(StringDecoder.Decode(-549623992 << 4 ^ -204072362), 11);
							columns.Add(StringDecoder.Decode(-1066751833 ^ -1066746977), 12);
							columns.Add(StringDecoder.Decode(~-1186437358 ^ 1186461203), 13);
							columns.Add(StringDecoder.Decode(unchecked(-(-551428635)) ^ 551505263), 14);
							columns.Add(StringDecoder.Decode(1506986634 ^ 1507038186), 15);
							columns.Add(StringDecoder.Decode(1822474088 ^ 219201099 ^ 1639018147), 16);
							columns.Add(StringDecoder.Decode(564799343 ^ 564813079), 17);
							columns.Add(StringDecoder.Decode(-1529850518 >> 1 ^ -764915663), 18);
							columns.Add(StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144160225), 19);
							columns.Add(StringDecoder.Decode(1314915865 ^ 1314941195), 20);
							columns.Add(StringDecoder.Decode(-1025690180 ^ -1025747290), 21);
							columns.Add(StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735780434), 22);
							columns.Add(StringDecoder.Decode(1824279551 ^ 1824282815), 23);
							templateColumns = columns;
						}
						int value;
						// Columns with no entry in the template are ignored. A name that matches
						// marks the slot for its template index.
						if (templateColumns.TryGetValue(columnName, out value))
						{
							// Template indexes 0 to 18 set the slot of the same number. Indexes 19
							// to 23 set slots 20 to 24, one higher. For example, template index 21
							// sets columnFound[22], and the check below reports on that slot as
							// case 22.
							switch (value)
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
								columnFound[9] = true;
								break;
							case 10:
								columnFound[10] = true;
								break;
							case 11:
								columnFound[11] = true;
								break;
							case 12:
								columnFound[12] = true;
								break;
							case 13:
								columnFound[13] = true;
								break;
							case 14:
								columnFound[14] = true;
								break;
							case 15:
								columnFound[15] = true;
								break;
							case 16:
								columnFound[16] = true;
								break;
							case 17:
								columnFound[17] = true;
								break;
							case 18:
								columnFound[18] = true;
								break;
							case 19:
								columnFound[20] = true;
								break;
							case 20:
								columnFound[21] = true;
								break;
							case 21:
								columnFound[22] = true;
								break;
							case 22:
								columnFound[23] = true;
								break;
							case 23:
								columnFound[24] = true;
								break;
							}
						}
					}
				}
				// Each slot still false appends its own message to Txterr and clears isValid. The
				// loop does not stop, so every missing column is listed in one pass.
				for (int i = 0; i <= columnFound.Length - 1; i++)
				{
					if (!columnFound[i])
					{
						switch (i)
						{
						case 0:
							MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232581152);
							isValid = false;
							break;
						case 1:
							MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(629784192 >> 5 ^ 19669682);
							isValid = false;
							break;
						case 2:
							MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(-1223389719 ^ -1223392417);
							isValid = false;
							break;
						case 3:
							MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(1241922757 ^ 1241972247);
							isValid = false;
							break;
						case 4:
							MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(-516919413 ^ -516890805);
							isValid = false;
							break;
						case 5:
							MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(1897733698 << 4 ^ 298945358);
							isValid = false;
							break;
						case 6:
							MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(-516919413 ^ -516930017);
							isValid = false;
							break;
						case 7:
							MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100561101);
							isValid = false;
							break;
						case 8:
							MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643464651);
							isValid = false;
							break;
						case 9:
							MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551393507);
							isValid = false;
							break;
						case 10:
							MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(1612404971 ^ 1612441985);
							isValid = false;
							break;
						case 11:
							MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(-1482642865 ^ -1482630541);
							isValid = false;
							break;
						case 12:
							MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(~-1186437358 ^ 1186434485);
							isValid = false;
							break;
						case 13:
							MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(-122797193 ^ -122801261);
							isValid = false;
							break;
						case 14:
							MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735659158);
							isValid = false;
							break;
						case 15:
							MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(~-836359424 ^ 836275473);
							isValid = false;
							break;
						case 16:
							MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(1513663460 ^ 1513735260);
							isValid = false;
							break;
						case 17:
							MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(629784192 >> 5 ^ 19673710);
							isValid = false;
							break;
						case 18:
							MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(-891464673 ^ -891474983);
							isValid = false;
							break;
						case 20:
							MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(1560397665 ^ 1560321699);
							isValid = false;
							break;
						case 21:
							MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638952987);
							isValid = false;
							break;
						case 22:
							MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(~-1186437358 ^ 1186397071);
							isValid = false;
							break;
						case 23:
							MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(1340944928 ^ 1340979250);
							isValid = false;
							break;
						case 24:
							MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(1277692173 << 3 ^ 1631608296);
							isValid = false;
							break;
						}
					}
				}
				// Disposing and closing here happen only on the normal path. The finally block
				// disposes the connection either way.
				table.Dispose();
				reader.Close();
			}
			finally
			{
				if (oleDbConnection != null)
				{
					((IDisposable)oleDbConnection).Dispose();
				}
			}
			// When any column is missing, the user gets a message box, the status label is cleared
			// and the error tab is shown. No lookup or upload is attempted.
			if (!isValid)
			{
				Interaction.MsgBox((object)StringDecoder.Decode(-1944616155 ^ -1944613841), MsgBoxStyle.OkOnly, (object)StringDecoder.Decode(1604961519 ^ 1604961483));
				MainForm.Lb.Text = "";
				MainForm.Lb.Refresh();
				MainForm.MainTabControl.SelectedIndex = 2;
				MainForm.Refresh();
				return;
			}
			isValid = true;
			MainForm.TxtAbort.Text = StringDecoder.Decode(751647727 ^ 751651467);
			// Switches to the progress tab before the lookup checks and the uploads begin.
			MainForm.MainTabControl.SelectedIndex = 1;
			// The six lookup checks run only when SessionState.IsApproved is set. Otherwise the
			// run goes straight to uploading.
			if (SessionState.IsApproved)
			{
				OleDbConnection oleDbConnection2 = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
				try
				{
					oleDbConnection2.Open();
					// First of six lookup checks. Each one runs its own query over the same open
					// connection and tests every returned row against the server. A failure is
					// logged but does not stop the check, so all unresolved values are shown
					// together.
					string sql = StringDecoder.Decode(-958320926 ^ -958381818);
					sql = sql + StringDecoder.Decode(-853083340 ^ -853085080) + SessionState.ClientVersion + StringDecoder.Decode(-15295715 ^ -15297427);
					OleDbCommand command = new OleDbCommand(Convert.ToString(sql), oleDbConnection2);
					OleDbDataReader reader = command.ExecuteReader();
					MainForm.Lb.Text = StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952958803);
					MainForm.Lb.Refresh();
					bool found;
					while (reader.Read())
					{
						// Processes pending window messages between rows, so the form repaints and
						// stays responsive during long checks.
						Application.DoEvents();
						// The first argument is a fixed key for this check and the next two are
						// column values from the row. The last argument comes from
						// IntSettings2.BatchSize, while the next two checks pass 1.
						found = ErpGateway.TryLoadBill2(StringDecoder.Decode(1269474787 ^ 1269475957), Convert.ToString(reader[StringDecoder.Decode(463176879 ^ 463178253)]), Convert.ToString(reader[StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735659162)]), IntSettings2.BatchSize);
						if (!found)
						{
							TextBox txterr = MainForm.Txterr;
							txterr.Text = txterr.Text + StringDecoder.Decode(1314915865 ^ 1314917369) + Convert.ToString(reader[StringDecoder.Decode(672908641 ^ 672910275)]) + StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100542683);
							MainForm.Txterr.Refresh();
							MainForm.MainTabControl.SelectedIndex = 2;
							MainForm.Txterr.Focus();
							// Places the caret at the end of the error text and scrolls to it, so
							// the newest message is in view.
							MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
							MainForm.Txterr.ScrollToCaret();
							isValid = false;
						}
					}
					// The reader is closed before CommandText is reused. An OLE DB connection
					// cannot run a new command while a reader on it is still open.
					reader.Close();
					sql = StringDecoder.Decode(unchecked(-(-222785620)) ^ 222691400);
					sql = sql + StringDecoder.Decode(-12474357 ^ -12474537) + SessionState.ClientVersion + StringDecoder.Decode(760075001 >> 2 ^ 190033984);
					command.CommandText = Convert.ToString(sql);
					reader = command.ExecuteReader();
					MainForm.Lb.Text = StringDecoder.Decode(990159936 >> 6 ^ 15521725);
					MainForm.Lb.Refresh();
					while (reader.Read())
					{
						Application.DoEvents();
						found = ErpGateway.TryLoadBill2(StringDecoder.Decode(-1066751833 ^ -1066787843), Convert.ToString(reader[StringDecoder.Decode(760075001 >> 2 ^ 190035682)]), Convert.ToString(reader[StringDecoder.Decode(-1549443950 ^ -1549520110)]), 1);
						if (!found)
						{
							TextBox txterr = MainForm.Txterr;
							txterr.Text = txterr.Text + StringDecoder.Decode(-891464673 ^ -891463169) + Convert.ToString(reader[StringDecoder.Decode(629784192 >> 5 ^ 19697576)]) + StringDecoder.Decode(-936252426 ^ -936300874);
							MainForm.Txterr.Refresh();
							MainForm.MainTabControl.SelectedIndex = 2;
							MainForm.Txterr.Focus();
							MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
							MainForm.Txterr.ScrollToCaret();
							isValid = false;
						}
					}
					reader.Close();
					sql = StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551311443);
					sql = sql + StringDecoder.Decode(-958320926 ^ -958324290) + SessionState.ClientVersion + StringDecoder.Decode(-853083340 ^ -853112326);
					command.CommandText = Convert.ToString(sql);
					reader = command.ExecuteReader();
					MainForm.Lb.Text = StringDecoder.Decode(565976776 ^ 565971390);
					MainForm.Lb.Refresh();
					while (reader.Read())
					{
						Application.DoEvents();
						found = ErpGateway.TryLoadBill2(StringDecoder.Decode(-1482642865 ^ -1482637879), Convert.ToString(reader[StringDecoder.Decode(-1549443950 ^ -1549454740)]), Convert.ToString(reader[StringDecoder.Decode(-217439239 ^ -217363335)]), 1);
						if (!found)
						{
							TextBox txterr = MainForm.Txterr;
							// This check's message starts directly with the row value, with no
							// leading fragment as the other checks have.
							txterr.Text = txterr.Text + Convert.ToString(reader[StringDecoder.Decode(1251109136 >> 6 ^ 19539802)]) + StringDecoder.Decode(1295153676 ^ 1295124724);
							MainForm.Txterr.Refresh();
							MainForm.MainTabControl.SelectedIndex = 2;
							MainForm.Txterr.Focus();
							MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
							MainForm.Txterr.ScrollToCaret();
							isValid = false;
						}
					}
					reader.Close();
					sql = StringDecoder.Decode(1314915865 ^ 1315010185);
					sql = sql + StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591027260) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734123990);
					command.CommandText = Convert.ToString(sql);
					reader = command.ExecuteReader();
					MainForm.Lb.Text = StringDecoder.Decode(629784192 >> 5 ^ 19676202);
					MainForm.Lb.Refresh();
					while (reader.Read())
					{
						Application.DoEvents();
						found = ErpGateway.TryLoadBill2(StringDecoder.Decode(-74199989 ^ -74233981), Convert.ToString(reader[StringDecoder.Decode(-217439239 ^ -217363315)]), Convert.ToString(reader[StringDecoder.Decode(1824279551 ^ 1824334975)]), IntSettings2.TimeoutSeconds);
						if (!found)
						{
							TextBox txterr = MainForm.Txterr;
							txterr.Text = txterr.Text + StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668928418) + Convert.ToString(reader[StringDecoder.Decode(1508635977 ^ 1508547133)]) + StringDecoder.Decode(-908130927 ^ -908167831);
							MainForm.Txterr.Refresh();
							MainForm.MainTabControl.SelectedIndex = 2;
							MainForm.Txterr.Focus();
							MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
							MainForm.Txterr.ScrollToCaret();
							isValid = false;
						}
					}
					reader.Close();
					sql = StringDecoder.Decode(-1770644296 ^ -1770558060);
					sql = sql + StringDecoder.Decode(-1549443950 ^ -1549446194) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695208356);
					command.CommandText = Convert.ToString(sql);
					reader = command.ExecuteReader();
					MainForm.Lb.Text = StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487428306);
					MainForm.Lb.Refresh();
					while (reader.Read())
					{
						Application.DoEvents();
						// This check uses QueryFirstValue instead of TryLoadBill2. An empty string
						// returned counts as not found.
						string lookup = ErpGateway.QueryFirstValue(Convert.ToString(reader[StringDecoder.Decode(-140707255 ^ -140664023)]), StringDecoder.Decode(-891464673 ^ -891542143), Convert.ToString(reader[StringDecoder.Decode(-122797193 ^ -122737417)]));
						if (lookup == "")
						{
							TextBox txterr = MainForm.Txterr;
							txterr.Text = txterr.Text + StringDecoder.Decode(1740485071 ^ 1740487727) + Convert.ToString(reader[StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511225164)]) + StringDecoder.Decode(437428798 ^ 437506966);
							MainForm.Txterr.Refresh();
							MainForm.MainTabControl.SelectedIndex = 2;
							MainForm.Txterr.Focus();
							MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
							MainForm.Txterr.ScrollToCaret();
							isValid = false;
						}
					}
					reader.Close();
					MainForm.Refresh();
					sql = StringDecoder.Decode(-1644715538 ^ -1644769228);
					sql = sql + StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643456343) + SessionState.ClientVersion + StringDecoder.Decode(-1401177042 ^ -1401173932);
					command.CommandText = Convert.ToString(sql);
					reader = command.ExecuteReader();
					MainForm.Lb.Text = StringDecoder.Decode(1889502137 ^ 1889531679);
					MainForm.Lb.Refresh();
					while (reader.Read())
					{
						Application.DoEvents();
						found = ErpGateway.TryLoadBill2(StringDecoder.Decode(-758617702 ^ -758612038), Convert.ToString(reader[StringDecoder.Decode(-1576200930 >> 6 ^ -24634020)]), Convert.ToString(reader[StringDecoder.Decode(1340944928 ^ 1340890528)]), IntSettings2.PollIntervalMs);
						if (!found)
						{
							TextBox txterr = MainForm.Txterr;
							txterr.Text = txterr.Text + StringDecoder.Decode(-1025690180 ^ -1025689508) + Convert.ToString(reader[StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734211604)]) + StringDecoder.Decode(-1401177042 ^ -1401173864);
							MainForm.Txterr.Refresh();
							MainForm.MainTabControl.SelectedIndex = 2;
							MainForm.Txterr.Focus();
							MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
							MainForm.Txterr.ScrollToCaret();
							isValid = false;
						}
					}
					reader.Close();
					// After all six checks, any failure shows a message box, switches to the error
					// tab and ends the run before any bill is uploaded.
					if (!isValid)
					{
						MainForm.Lb.Text = "";
						MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(-553220053 ^ -553220101);
						MainForm.Txterr.Refresh();
						MessageBox.Show(StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120605409), StringDecoder.Decode(unchecked(-(224897777)) ^ -224897749));
						MainForm.MainTabControl.SelectedIndex = 2;
						return;
					}
					command.Dispose();
				}
				finally
				{
					if (oleDbConnection2 != null)
					{
						((IDisposable)oleDbConnection2).Dispose();
					}
				}
			}
			OleDbConnection oleDbConnection3 = new OleDbConnection(SessionState.ServerVersion);
			try
			{
				oleDbConnection3.Open();
				// The upload query is built from five fragments around ClientVersion. It returns
				// one row per bill, with the five values that UploadBill needs.
				string sql = StringDecoder.Decode(-1384095688 ^ -1384050132) + SessionState.ClientVersion + StringDecoder.Decode(-958320926 ^ -958317812);
				sql += StringDecoder.Decode(-976626665 ^ -976639675);
				sql += StringDecoder.Decode(-976626665 ^ -976639635);
				sql += StringDecoder.Decode(1456900792 ^ 1456994506);
				OleDbCommand command = new OleDbCommand(sql, oleDbConnection3);
				OleDbDataReader reader = command.ExecuteReader();
				DataTable table = new DataTable();
				// Load reads the first result to the end, only to count its rows. The command is
				// then run a second time to get a fresh reader for the loop below.
				table.Load(reader);
				rowTotal = table.Rows.Count;
				table.Dispose();
				reader = command.ExecuteReader();
				// The progress bar is shown only when there are rows. Its Maximum equals the
				// number of rows.
				if (rowTotal > 0)
				{
					MainForm.ProgressIndicator.Maximum = rowTotal;
					MainForm.ProgressIndicator.Visible = true;
					MainForm.Lb.Visible = true;
				}
				while (reader.Read())
				{
					Application.DoEvents();
					TextBox lb = MainForm.Lb;
					// Shows the 1-based row position and the total. On the third of 40 rows the
					// numbers shown are 3 and 40.
					lb.Text = StringDecoder.Decode(245029868 ^ 245029456) + Convert.ToString(rowIndex + 1) + StringDecoder.Decode(1164646136 << 4 ^ 1454447204) + Convert.ToString(rowTotal) + StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035350628);
					MainForm.Lb.Refresh();
					// The value is set before rowIndex is increased. With 5 rows it goes from 0 to
					// 4, within a Maximum of 5.
					MainForm.ProgressIndicator.Value = rowIndex;
					MainForm.ProgressIndicator.Refresh();
					new WindowsFormsApplicationBase().DoEvents();
					// The five values are passed in this order: group key, owner code, bill
					// number, org code and lookup code. A false result adds a line to Txterr, but
					// the loop keeps going with the next bill.
					if (!UploadBill(Convert.ToString(reader[StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100611389)]), Convert.ToString(reader[StringDecoder.Decode(672908641 ^ 672902137)]), Convert.ToString(reader[StringDecoder.Decode(308656770 ^ 308663330)]), Convert.ToString(reader[StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007008148)]), Convert.ToString(reader[StringDecoder.Decode(unchecked(-(224897777)) ^ -224904207)])))
					{
						TextBox txterr = MainForm.Txterr;
						txterr.Text = txterr.Text + StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735748858) + Convert.ToString(reader[StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33221887)]) + StringDecoder.Decode(1787225619 ^ 1787270287);
						MainForm.Txterr.Refresh();
						MainForm.Txterr.Focus();
						MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
						MainForm.Txterr.ScrollToCaret();
						MainForm.MainTabControl.SelectedIndex = 2;
					}
					MainForm.Refresh();
					rowIndex++;
				}
				// The progress bar is hidden on the normal path only. If an exception escapes the
				// loop, it stays visible.
				MainForm.ProgressIndicator.Visible = false;
				reader.Close();
			}
			finally
			{
				if (oleDbConnection3 != null)
				{
					((IDisposable)oleDbConnection3).Dispose();
				}
			}
			// DateDiff counts whole intervals of the unit named by its first argument, between
			// startTime and now.
			elapsedSeconds = DateAndTime.DateDiff(StringDecoder.Decode(1411227564 ^ 1411223966), startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
			// The elapsed value is divided by 60.0 and formatted with a fixed pattern before it is
			// placed between two fixed fragments in the status label.
			MainForm.StatusLabel.Text = StringDecoder.Decode(751647727 ^ 751646167) + Strings.Format(elapsedSeconds / 60.0, StringDecoder.Decode(1604961519 ^ 1604962989)) + StringDecoder.Decode(~-1508531829 ^ 1508528174);
			MainForm.Lb.Text = StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623772634);
			MainForm.Lb.Refresh();
		}

		/// <summary>
		/// Builds one bill from every local line that shares the group key, bill number and org
		/// code. It then saves, submits and audits the bill. Returns true only when the save,
		/// the submit and the audit report success.
		/// </summary>
		private bool UploadBill(string groupKey, string ownerCode, string billNo, string orgCode, string lookupCode)
		{
			// Adds a timestamped line with the bill number to the log before any work, so an
			// upload that fails still leaves a trace.
			TextBox log = MainForm.txtlog;
			string logText = log.Text;
			log.Text = logText + Convert.ToString(DateTime.Now) + StringDecoder.Decode(-1944616155 ^ -1944610155) + billNo + StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643457029);
			// Running totals over every line of the bill. They are written into the summary block
			// after the loop.
			double totalAmount = 0.0;
			double totalQty = 0.0;
			OleDbConnection oleDbConnection = new OleDbConnection(SessionState.ServerVersion);
			try
			{
				oleDbConnection.Open();
				// The three key values go through EscapeSql, which doubles each single quote so a
				// value such as O'Neil reaches the query as O''Neil. ClientVersion is inserted
				// unescaped.
				string sql = StringDecoder.Decode(1295153676 ^ 1295185716) + SessionState.ClientVersion + StringDecoder.Decode(1164646136 << 4 ^ 1454382406) + EscapeSql(groupKey) + StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535334556) + EscapeSql(billNo) + StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718639104) + EscapeSql(orgCode) + StringDecoder.Decode(-217439239 ^ -217365047);
				OleDbCommand command = new OleDbCommand(sql, oleDbConnection);
				OleDbDataReader reader = command.ExecuteReader();
				// A new client is created and logged in for each bill. LoadRateInfo,
				// LoadRateAndFreight and LoadSourceEntry each log in again on their own clients.
				K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
				string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
				// Only a login state of 1 lets the bill be built and sent. Any other value makes
				// the method return false at the end without writing an error.
				int loginState = JObject.Parse(loginResult)[StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735746320)].Value<int>();
				if (loginState == 1)
				{
					// The same form id is used for Save, Submit and Audit on this bill.
					string formId = StringDecoder.Decode(1787225619 ^ 1787270393);
					JArray updateFields = new JArray();
					JArray returnFields = new JArray();
					JObject returnField = new JObject();
					returnField.Add(StringDecoder.Decode(-12474357 ^ -12473765), StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735727020));
					returnFields.Add(returnField);
					// Fixed request options. Option2, option8 and option9 are sent as empty
					// strings.
					string option1 = StringDecoder.Decode(1557292096 ^ 1557292578);
					string option2 = "";
					string option3 = StringDecoder.Decode(245029868 ^ 245029250);
					string option4 = StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007011156);
					string option5 = StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474759035);
					string option6 = StringDecoder.Decode(1456900792 ^ 1456900314);
					string option7 = StringDecoder.Decode(1824279551 ^ 1824278941);
					string option8 = "";
					string option9 = "";
					JObject request = new JObject();
					request.Add(StringDecoder.Decode(1824279551 ^ 1824278915), updateFields);
					request.Add(StringDecoder.Decode(~1518635174 ^ -1518635527), returnFields);
					request.Add(StringDecoder.Decode(564799343 ^ 564798891), option1);
					request.Add(StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33194173), option2);
					request.Add(StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259705994), option3);
					request.Add(StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138886052), option4);
					request.Add(StringDecoder.Decode(245029868 ^ 245029026), option5);
					request.Add(StringDecoder.Decode(1506986634 ^ 1506986464), option6);
					request.Add(StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626390635), option7);
					request.Add(StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551365543), option8);
					request.Add(StringDecoder.Decode(1651179206 ^ 1651178760), option9);
					JObject model = new JObject();
					// The header's id field is sent as 0.
					int billId = 0;
					model.Add(StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735748110), billId);
					// The bill number is sent in the model only when SessionState.Priority is 0.
					// Otherwise the field is left out of the model.
					if (SessionState.Priority == 0)
					{
						model.Add(StringDecoder.Decode(~-836359424 ^ 836346835), billNo);
					}
					// The owner code is written under two header keys.
					model.Add(StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551378709), ownerCode);
					model.Add(StringDecoder.Decode(308656770 ^ 308600012), ownerCode);
					// One reference object holding the group key is added under three header keys,
					// and again under a key in each entry at the entries step.
					JObject groupRef = new JObject();
					string fieldValue = groupKey;
					groupRef.Add(StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33195603), fieldValue);
					model.Add(StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33174971), groupRef);
					model.Add(StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895232696), groupRef);
					model.Add(StringDecoder.Decode(1264330365 ^ 1264402433), groupRef);
					// One reference object holding the org code is added under two keys here, and
					// under two more when the first line is read.
					JObject orgRef = new JObject();
					fieldValue = orgCode;
					orgRef.Add(StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264227621), fieldValue);
					model.Add(StringDecoder.Decode(-1944616155 ^ -1944653779), orgRef);
					model.Add(StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922453088), orgRef);
					model.Add(StringDecoder.Decode(565976776 ^ 566065252), StringDecoder.Decode(-1482642865 ^ -1482643411));
					JArray entries = new JArray();
					long rowNumber = 0L;
					// Each local line becomes one entry. The query has no row limit here, so a
					// bill with no lines produces an empty entries array with zero totals.
					while (reader.Read())
					{
						rowNumber++;
						// Each line's product is rounded to two decimals before it is added.
						// Math.Round rounds halves to even by default, so 5 × 0.125 = 0.625 adds
						// 0.62, while 3 × 0.125 = 0.375 adds 0.38.
						totalAmount += Math.Round(Convert.ToDouble(reader[StringDecoder.Decode(-122797193 ^ -122754005)]) * Convert.ToDouble(reader[StringDecoder.Decode(1506986634 ^ 1506960824)]), 2);
						totalQty += Convert.ToDouble(reader[StringDecoder.Decode(-1549443950 ^ -1549405234)]);
						JObject entry = new JObject();
						// Header fields are taken from the first line only. Later lines add only
						// their entry and their share of the totals.
						if (rowNumber == 1L)
						{
							JObject headerRef1 = new JObject();
							fieldValue = Convert.ToString(reader[StringDecoder.Decode(990159936 >> 6 ^ 15498627)]);
							headerRef1.Add(StringDecoder.Decode(-570659787 ^ -570660807), fieldValue);
							model.Add(StringDecoder.Decode(unchecked(-(-788213537)) ^ 788224157), headerRef1);
							fieldValue = Convert.ToString(reader[StringDecoder.Decode(-15295715 ^ -15207319)]);
							JObject headerRef2 = new JObject();
							headerRef2.Add(StringDecoder.Decode(149741408 ^ 149740396), fieldValue);
							model.Add(StringDecoder.Decode(751647727 ^ 751585493), headerRef2);
							// Looks up one header value on the server, using a column of the first
							// line and the group key. The result is stored as-is, even when it is
							// empty.
							fieldValue = ErpGateway.QueryFirstValue(Convert.ToString(reader[StringDecoder.Decode(1822474088 ^ 219201099 ^ 1639012419)]), StringDecoder.Decode(unchecked(-(247494372)) ^ -247531390), groupKey);
							JObject headerRef3 = new JObject();
							headerRef3.Add(StringDecoder.Decode(1651179206 ^ 1651178186), fieldValue);
							model.Add(StringDecoder.Decode(-1461891257 ^ -1461961709), headerRef3);
							JObject idRef = new JObject();
							// The id returned for lookupCode is wrapped once and added under two
							// header keys.
							int lookupId = ErpGateway.QueryFirstInt(lookupCode);
							idRef.Add(StringDecoder.Decode(1456900792 ^ 1456902236), lookupId);
							model.Add(StringDecoder.Decode(-122797193 ^ -122791551), idRef);
							model.Add(StringDecoder.Decode(672908641 ^ 672915059), idRef);
							model.Add(StringDecoder.Decode(1879443545 ^ 1879528925), orgRef);
							model.Add(StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511243194), orgRef);
							fieldValue = Convert.ToString(reader[StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895300214)]);
							model.Add(StringDecoder.Decode(-982309192 ^ -982362670), fieldValue);
							model.Add(StringDecoder.Decode(-553220053 ^ -553128237), Convert.ToString(reader[StringDecoder.Decode(-1025690180 ^ -1025747290)]));
							fieldValue = Convert.ToString(reader[StringDecoder.Decode(-1944616155 ^ -1944659343)]);
							JObject headerRef4 = new JObject();
							headerRef4.Add(StringDecoder.Decode(-1576200930 >> 6 ^ -24629160), fieldValue);
							model.Add(StringDecoder.Decode(1897733698 << 4 ^ 298877616), headerRef4);
							fieldValue = Convert.ToString(reader[StringDecoder.Decode(-982309192 ^ -982260508)]);
							JObject headerRef5 = new JObject();
							headerRef5.Add(StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883825167), fieldValue);
							model.Add(StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718641652), headerRef5);
							model.Add(StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591967057), headerRef5);
							JObject financeInfo = new JObject();
							// The finance block holds a bill number found by group key, a fixed
							// reference and the first line's rate column.
							fieldValue = ErpGateway.FindBillNumber(groupKey);
							JObject financeRef1 = new JObject();
							financeRef1.Add(StringDecoder.Decode(-976626665 ^ -976627685), fieldValue);
							financeInfo.Add(StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668900552), financeRef1);
							JObject financeRef2 = new JObject();
							financeRef2.Add(StringDecoder.Decode(-1384095688 ^ -1384059212), StringDecoder.Decode(245029868 ^ 244995394));
							financeInfo.Add(StringDecoder.Decode(~-836359424 ^ 836328051), financeRef2);
							double rate = Convert.ToDouble(reader[StringDecoder.Decode(308656770 ^ 308614576)]);
							financeInfo.Add(StringDecoder.Decode(~-1307809919 ^ 1307776696), rate);
							model.Add(StringDecoder.Decode(1456900792 ^ 1456991732), financeInfo);
							// Copies extra header fields from columns whose names start with
							// either of two two-character prefixes. Every column name must be at
							// least two characters long, because Substring(0, 2) throws otherwise.
							for (int i = 0; i < reader.FieldCount; i++)
							{
								string name = reader.GetName(i);
								if (name.Substring(0, 2) == StringDecoder.Decode(-122797193 ^ -122799315))
								{
									// The prefix is removed, so a column named with the first
									// prefix followed by Memo adds a header key Memo holding the
									// value as text. JObject.Add throws when a key already exists,
									// so the stripped name must not match a key already in the
									// model.
									model.Add(name.Substring(2, name.Length - 2), Convert.ToString(reader[name]));
								}
								if (name.Substring(0, 2) == StringDecoder.Decode(1241922757 ^ 1241924775))
								{
									// Columns with the second prefix become a small object that
									// holds the value under one fixed key, instead of a plain
									// string.
									JObject extraRef = new JObject();
									string extraKey = StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638925615);
									string extraValue = Convert.ToString(reader[name]);
									extraRef[extraKey] = extraValue;
									model.Add(name.Substring(2, name.Length - 2), extraRef);
								}
							}
						}
						fieldValue = Convert.ToString(reader[StringDecoder.Decode(437428798 ^ 437422902)]);
						JObject materialRef = new JObject();
						materialRef.Add(StringDecoder.Decode(-140707255 ^ -140706235), fieldValue);
						entry.Add(StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149406929), materialRef);
						// This call's result is ignored. The line is added whether or not the
						// lookup succeeds.
						ErpGateway.TryLoadBill2(StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895269630), Convert.ToString(reader[StringDecoder.Decode(1411227564 ^ 1411233444)]), Convert.ToString(reader[StringDecoder.Decode(1822474088 ^ 219201099 ^ 1639018147)]), IntSettings2.PollIntervalMs);
						// Three entry references come from StringSettings rather than from the
						// row, so every line of every bill gets the same values.
						fieldValue = StringSettings.ProfileName;
						JObject profileRef = new JObject();
						profileRef.Add(StringDecoder.Decode(~1518635174 ^ -1518636203), fieldValue);
						entry.Add(StringDecoder.Decode(~-1508531829 ^ 1508584950), profileRef);
						double quantity = Convert.ToDouble(reader[StringDecoder.Decode(1251109136 >> 6 ^ 19539742)]);
						double price = Convert.ToDouble(reader[StringDecoder.Decode(~1518635174 ^ -1518600687)]);
						// The quantity is written under two entry keys. It is also used to compute
						// the value in a link row at the freight step.
						entry.Add(StringDecoder.Decode(-549623992 << 4 ^ -204018584), quantity);
						entry.Add(StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535270238), quantity);
						fieldValue = StringSettings.EndpointUrl;
						JObject endpointRef = new JObject();
						endpointRef.Add(StringDecoder.Decode(1340944928 ^ 1340945964), fieldValue);
						entry.Add(StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591077592), endpointRef);
						fieldValue = StringSettings.RegionCode;
						JObject regionRef = new JObject();
						regionRef.Add(StringDecoder.Decode(1456900792 ^ 1456901812), fieldValue);
						entry.Add(StringDecoder.Decode(-122797193 ^ -122736455), regionRef);
						double amount1 = Convert.ToDouble(reader[StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952902211)]);
						entry.Add(StringDecoder.Decode(-936252426 ^ -936275112), amount1);
						double amount2 = Convert.ToDouble(reader[StringDecoder.Decode(437428798 ^ 437390596)]);
						entry.Add(StringDecoder.Decode(unchecked(-(718374578)) ^ -718359456), amount2);
						// A boolean flag on the entry is set to true exactly when the second
						// amount column is 0.0, and to false otherwise.
						if (amount2 == 0.0)
						{
							entry.Add(StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718639110), true);
						}
						else
						{
							entry.Add(StringDecoder.Decode(-217439239 ^ -217350891), false);
						}
						// Convert.ToInt16 throws when the column holds a value outside the range
						// −32768 to 32767.
						short flagValue = Convert.ToInt16(reader[StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638934631)]);
						entry.Add(StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264213107), flagValue);
						entry.Add(StringDecoder.Decode(~-1508531829 ^ 1508587996), Convert.ToDouble(reader[StringDecoder.Decode(-599119846 ^ -148132951 ^ 727747103)]));
						// Each of these three pairs is multiplied and rounded to two decimals, in
						// the same way as the running total above.
						entry.Add(StringDecoder.Decode(~971459849 ^ -971385544), Math.Round(Convert.ToDouble(reader[StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511245696)]) * Convert.ToDouble(reader[StringDecoder.Decode(~-1186437358 ^ 1186412511)]), 2));
						entry.Add(StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511218626), Convert.ToDouble(reader[StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144124893)]));
						entry.Add(StringDecoder.Decode(-891464673 ^ -891536369), Math.Round(Convert.ToDouble(reader[StringDecoder.Decode(1340944928 ^ 1340972360)]) * Convert.ToDouble(reader[StringDecoder.Decode(-15295715 ^ -15322065)]), 2));
						entry.Add(StringDecoder.Decode(~-1307809919 ^ 1307766866), Convert.ToDouble(reader[StringDecoder.Decode(-570659787 ^ -570637463)]));
						entry.Add(StringDecoder.Decode(unchecked(-(718374578)) ^ -718335744), Math.Round(Convert.ToDouble(reader[StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33172739)]) * Convert.ToDouble(reader[StringDecoder.Decode(1456900792 ^ 1456874890)]), 2));
						fieldValue = Convert.ToString(reader[StringDecoder.Decode(437428798 ^ 437439720)]);
						// Convert.ToString turns a DBNull column into an empty string, so a null
						// in this column leaves the optional reference out of the entry.
						if (fieldValue != "")
						{
							JObject optionalRef = new JObject();
							optionalRef.Add(StringDecoder.Decode(425400566 ^ 425401594), fieldValue);
							entry.Add(StringDecoder.Decode(-459297281 ^ -459287397), optionalRef);
						}
						entry.Add(StringDecoder.Decode(-1014904730 ^ -1014907254), groupRef);
						string note = Convert.ToString(reader[StringDecoder.Decode(1879443545 ^ 1879448417)]);
						entry.Add(StringDecoder.Decode(149741408 ^ 149796618), note);
						double entryValue = Convert.ToDouble(reader[StringDecoder.Decode(1897733698 << 4 ^ 298945178)]);
						double entryPrice = price;
						entry.Add(StringDecoder.Decode(-1384095688 ^ -1384076394), entryValue);
						entry.Add(StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632051537), entryPrice);
						entry.Add(StringDecoder.Decode(-15295715 ^ -15207551), entryPrice);
						entry.Add(StringDecoder.Decode(245029868 ^ 245082112), entryPrice);
						entry.Add(StringDecoder.Decode(1822474088 ^ 219201099 ^ 1639016857), entryPrice);
						// The line's mode comes from its price: below zero gives 1, zero or above
						// gives 0. A price of -5 gives mode 1 and a price of 0 gives mode 0.
						if (entryPrice < 0.0)
						{
							entryMode = 1L;
						}
						else
						{
							entryMode = 0L;
						}
						// When this column equals a fixed value, the mode becomes -1 whatever the
						// price is.
						if (Convert.ToString(reader[StringDecoder.Decode(1604961519 ^ 1604888565)]) == StringDecoder.Decode(-1549443950 ^ -1549438486))
						{
							entryMode = -1L;
						}
						// Must run after entryMode is set, because LoadSourceEntry chooses its
						// query by mode. On one matching row it sets SessionState.StartTicks and
						// EndTicks and the two source fields that are read below.
						LoadSourceEntry(reader[StringDecoder.Decode(-1076029917 ^ -1076007845)].ToString(), Convert.ToInt64(reader[StringDecoder.Decode(-1066751833 ^ -1066741213)]));
						// Link data is added only when StartTicks is non-zero. A source lookup
						// that returns no row or several rows resets it to 0. A failed login
						// leaves it as the previous line left it.
						if (SessionState.StartTicks != 0L)
						{
							// Mode 1: the entry gets the source form, a fixed type value, a row
							// column and the source entry id, then one link row.
							if (entryMode == 1L)
							{
								entry.Add(StringDecoder.Decode(936446317 << 2 ^ -549106324), sourceFormId);
								entry.Add(StringDecoder.Decode(1651179206 ^ 1651131510), StringDecoder.Decode(1277692173 << 3 ^ 1631665262));
								entry.Add(StringDecoder.Decode(1321775076 ^ 1321846544), Convert.ToString(reader[StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264249681)]));
								entry.Add(StringDecoder.Decode(1787225619 ^ 1787268865), sourceEntryId);
								JArray links = new JArray();
								JObject link = new JObject();
								// Refreshes SessionState.TaxRate and DiscountRate for this line's
								// range before TaxRate is read into the link below.
								LoadRateInfo(SessionState.StartTicks, SessionState.EndTicks);
								link.Add(StringDecoder.Decode(1251109136 >> 6 ^ 19603604), StringDecoder.Decode(1411227564 ^ 1411181444));
								link.Add(StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149476661), StringDecoder.Decode(1164412270 ^ 1164374322));
								link.Add(StringDecoder.Decode(-1401177042 ^ -1401236012), SessionState.StartTicks);
								link.Add(StringDecoder.Decode(1164412270 ^ 1164373850), SessionState.EndTicks);
								link.Add(StringDecoder.Decode(-982309192 ^ -982364962), (double)SessionState.TaxRate);
								link.Add(StringDecoder.Decode(1824279551 ^ 1824334159), price);
								links.Add(link);
								entry.Add(StringDecoder.Decode(-9192908 >> 6 ^ -220132), links);
							}
							else if (entryMode == 0L)
							{
								entry.Add(StringDecoder.Decode(1241922757 ^ 1241994269), sourceFormId);
								entry.Add(StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36418908), StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668842352));
								entry.Add(StringDecoder.Decode(-1025690180 ^ -1025745592), Convert.ToString(reader[StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264249681)]));
								entry.Add(StringDecoder.Decode(-1549443950 ^ -1549519488), sourceEntryId);
								JArray links = new JArray();
								JObject link = new JObject();
								// Also refreshes SessionState.FreightCharge, which this link
								// writes next to the tax rate.
								LoadRateAndFreight(SessionState.StartTicks, SessionState.EndTicks);
								link.Add(StringDecoder.Decode(1314915865 ^ 1315008297), StringDecoder.Decode(2141654226 << 4 ^ -93210196));
								link.Add(StringDecoder.Decode(245029868 ^ 245084798), StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548923471));
								link.Add(StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535264570), SessionState.StartTicks);
								link.Add(StringDecoder.Decode(463176879 ^ 463138459), SessionState.EndTicks);
								link.Add(StringDecoder.Decode(1164412270 ^ 1164373768), (double)SessionState.TaxRate);
								link.Add(StringDecoder.Decode(~971459849 ^ -971384762), price);
								link.Add(StringDecoder.Decode(-1482642865 ^ -1482563917), (double)SessionState.FreightCharge);
								// The value is the row's column times the line quantity. A column
								// value of 2.5 with a quantity of 4 gives 10.0.
								link.Add(StringDecoder.Decode(271989741 << 2 ^ 1088002814), Convert.ToDouble(reader[StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262106954)]) * quantity);
								links.Add(link);
								entry.Add(StringDecoder.Decode(1612404971 ^ 1612329503), links);
							}
							else if (entryMode == -1L)
							{
								entry.Add(StringDecoder.Decode(-1804364295 ^ -1804403073), 2);
								// Values above zero take the first set. Zero and negative values
								// take the second.
								if (Convert.ToDouble(reader[StringDecoder.Decode(751647727 ^ 751654229)]) > 0.0)
								{
									entry.Add(StringDecoder.Decode(1824279551 ^ 1824333903), StringDecoder.Decode(-936252426 ^ -936337820));
									fieldValue = StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007103648);
									JObject typeRef = new JObject();
									typeRef.Add(StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33195603), fieldValue);
									entry.Add(StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487429296), typeRef);
									entry.Add(StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734175660), StringDecoder.Decode(1241922757 ^ 1241992751));
								}
								else
								{
									entry.Add(StringDecoder.Decode(-1644715538 ^ -1644770722), StringDecoder.Decode(1456900792 ^ 1456996030));
									fieldValue = StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149468807);
									JObject typeRef = new JObject();
									typeRef.Add(StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548837513), fieldValue);
									entry.Add(StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668852660), typeRef);
									entry.Add(StringDecoder.Decode(1411227564 ^ 1411196188), StringDecoder.Decode(1787225619 ^ 1787270393));
								}
								entry.Add(StringDecoder.Decode(-908130927 ^ -908169911), sourceFormId);
								entry.Add(StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275106707), Convert.ToString(reader[StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632112471)]));
								entry.Add(StringDecoder.Decode(-1549443950 ^ -1549519488), sourceEntryId);
								JArray links = new JArray();
								JObject link = new JObject();
								link.Add(StringDecoder.Decode(-1944616155 ^ -1944655339), StringDecoder.Decode(-1384095688 ^ -1384049060));
								link.Add(StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007098532), StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922452430));
								link.Add(StringDecoder.Decode(1295153676 ^ 1295193078), SessionState.StartTicks);
								link.Add(StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100610185), SessionState.EndTicks);
								links.Add(link);
								entry.Add(StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718644254), links);
							}
						}
						entries.Add(entry);
					}
					// A single summary row with the owner code, a fixed 100, and the quantity and
					// amount totals, each written under two keys.
					JArray summaries = new JArray();
					JObject summary = new JObject();
					summary.Add(StringDecoder.Decode(629784192 >> 5 ^ 19735038), ownerCode);
					summary.Add(StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668854368), 100);
					summary.Add(StringDecoder.Decode(629784192 >> 5 ^ 19734982), totalQty);
					summary.Add(StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551306331), totalAmount);
					summary.Add(StringDecoder.Decode(unchecked(-(224897777)) ^ -224839321), totalAmount);
					summary.Add(StringDecoder.Decode(-1578886959 ^ -1578798011), totalQty);
					summaries.Add(summary);
					request.Add(StringDecoder.Decode(936446317 << 2 ^ -549107342), summaries);
					// The entries are added to the model after the loop, so the model carries
					// every line.
					model.Add(StringDecoder.Decode(951930285 ^ 951853389), entries);
					request.Add(StringDecoder.Decode(~-836359424 ^ 836358999), model);
					// The request is serialized without indentation, and one fixed substring is
					// replaced throughout the whole JSON text before it is sent.
					string json = request.ToString(Newtonsoft.Json.Formatting.None);
					json = json.Replace(StringDecoder.Decode(unchecked(-(643147530)) ^ -643160580), StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883807027));
					string saveResult = client.Save(formId, json);
					JObject response = JObject.Parse(saveResult);
					// The save, and then Submit and Audit, must each report this nested success
					// flag, or the bill is reported as failed.
					if (response[StringDecoder.Decode(-74199989 ^ -74200155)][StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007010000)][StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632108849)].Value<bool>())
					{
						// On success, the new id and the number of the first saved entity are
						// read. Submit and Audit identify the bill by that number.
						int savedId = response[StringDecoder.Decode(-1384095688 ^ -1384093738)][StringDecoder.Decode(-1076029917 ^ -1076030343)].Value<int>();
						JArray savedEntities = JArray.Parse(response[StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007010016)][StringDecoder.Decode(-9192908 >> 6 ^ -143020)].ToString());
						string savedNumber = savedEntities[0][StringDecoder.Decode(586015962 ^ 585995254)].ToString();
						// The || stops at the first failure, so Audit runs only when Submit
						// reports success. Either failure adds the bill number to TxtAbort and
						// returns false, with the saved bill still on the server.
						if (!IsResultSuccess(client.Submit(formId, StringDecoder.Decode(-1025690180 ^ -1025688072) + savedNumber + StringDecoder.Decode(990159936 >> 6 ^ 15473171))) || !IsResultSuccess(client.Audit(formId, StringDecoder.Decode(-217439239 ^ -217437251) + savedNumber + StringDecoder.Decode(~-2086189176 ^ 2086187373))))
						{
							TextBox failedAbort = MainForm.TxtAbort;
							failedAbort.Text = failedAbort.Text + billNo + StringDecoder.Decode(1787225619 ^ 1787225117);
							MainForm.MainTabControl.SelectedIndex = 2;
							return false;
						}
						TextBox txtlog = MainForm.txtlog;
						txtlog.Text = txtlog.Text + StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259708268) + Convert.ToString(savedId) + StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275197015) + savedNumber + StringDecoder.Decode(unchecked(-(-788213537)) ^ 788213039);
						// When SessionState.IsPosted is set, the log scrolls to its end and the
						// progress tab is shown.
						if (SessionState.IsPosted)
						{
							MainForm.txtlog.Focus();
							MainForm.txtlog.Select(MainForm.txtlog.TextLength, 0);
							MainForm.txtlog.ScrollToCaret();
							MainForm.MainTabControl.SelectedIndex = 1;
						}
						return true;
					}
					// The save failed: the bill number goes to TxtAbort, and the message of the
					// first error in the response goes to Txterr.
					TextBox txtAbort = MainForm.TxtAbort;
					txtAbort.Text = txtAbort.Text + billNo + StringDecoder.Decode(1787225619 ^ 1787225117);
					JArray errors = JArray.Parse(response[StringDecoder.Decode(936446317 << 2 ^ -549182886)][StringDecoder.Decode(271989741 << 2 ^ 1087957066)][StringDecoder.Decode(-553220053 ^ -553221585)].ToString());
					string errorMessage = errors[0][StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551363103)].ToString();
					MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(-1025690180 ^ -1025698452) + errorMessage + StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035355548);
					MainForm.MainTabControl.SelectedIndex = 2;
					return false;
				}
				// Reached only when the login state is not 1. No message is written for this case.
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

		/// <summary>
		/// Looks up two rate values on the server for the id range from startId to endId, and
		/// stores them in SessionState. Exactly one row sets DiscountRate and TaxRate; no row or
		/// several rows set both to 0.0. A failed login leaves both as they were.
		/// </summary>
		private void LoadRateInfo(long startId, long endId)
		{
			K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
			string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			int loginState = JObject.Parse(loginResult)[StringDecoder.Decode(unchecked(-(718374578)) ^ -718374056)].Value<int>();
			if (loginState == 1)
			{
				string queryFormId = StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626295275);
				string fieldKeys = StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -953023421);
				// Both ids are added to the filter as plain numbers. Neither is escaped, because
				// both are of type long.
				string filter = StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638964447) + startId + StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623877958) + endId;
				string orderBy = "";
				JObject query = new JObject();
				query.Add(StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638956903), queryFormId);
				query.Add(StringDecoder.Decode(unchecked(-(-788213537)) ^ 788222325), fieldKeys);
				query.Add(StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136596853), filter);
				query.Add(StringDecoder.Decode(unchecked(-(-788213537)) ^ 788222375), orderBy);
				// The three numeric query options are all sent as 0.
				query.Add(StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551376555), 0);
				query.Add(StringDecoder.Decode(-599119846 ^ -148132951 ^ 727842057), 0);
				query.Add(StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218744452), 0);
				string queryJson = query.ToString(Newtonsoft.Json.Formatting.None);
				// Each inner list is one result row, with values in the order of fieldKeys. The
				// first value is read as the discount rate and the second as the tax rate.
				List<List<object>> rows = client.ExecuteBillQuery(queryJson);
				int count = rows.Count;
				if (count == 1)
				{
					List<object> row = rows[0];
					SessionState.DiscountRate = Convert.ToDouble(row[0]);
					// The rate keeps its fractional part, so 12.5 stays 12.5.
					SessionState.TaxRate = Convert.ToDouble(row[1]);
				}
				else
				{
					SessionState.DiscountRate = 0.0;
					SessionState.TaxRate = 0.0;
				}
			}
		}

		/// <summary>
		/// Works like LoadRateInfo but queries a different form, and also reads a third value into
		/// SessionState.FreightCharge. All three values reset to 0.0 when the result does not have
		/// exactly one row.
		/// </summary>
		private void LoadRateAndFreight(long startId, long endId)
		{
			K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
			string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			int loginState = JObject.Parse(loginResult)[StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548839059)].Value<int>();
			if (loginState == 1)
			{
				string queryFormId = StringDecoder.Decode(unchecked(-(-788213537)) ^ 788165135);
				string fieldKeys = StringDecoder.Decode(-1384095688 ^ -1384048896);
				string filter = StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487517346) + startId + StringDecoder.Decode(271989741 << 2 ^ 1088028174) + endId;
				string orderBy = "";
				JObject query = new JObject();
				query.Add(StringDecoder.Decode(-1025690180 ^ -1025684488), queryFormId);
				query.Add(StringDecoder.Decode(~-2086189176 ^ 2086192675), fieldKeys);
				query.Add(StringDecoder.Decode(-516919413 ^ -516943391), filter);
				query.Add(StringDecoder.Decode(-74199989 ^ -74206515), orderBy);
				query.Add(StringDecoder.Decode(1295153676 ^ 1295123628), 0);
				query.Add(StringDecoder.Decode(-140707255 ^ -140737293), 0);
				query.Add(StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626363171), 0);
				string queryJson = query.ToString(Newtonsoft.Json.Formatting.None);
				List<List<object>> rows = client.ExecuteBillQuery(queryJson);
				int count = rows.Count;
				if (count == 1)
				{
					List<object> row = rows[0];
					SessionState.DiscountRate = Convert.ToDouble(row[0]);
					SessionState.TaxRate = Convert.ToDouble(row[1]);
					// FreightCharge also keeps its fractional part.
					SessionState.FreightCharge = Convert.ToDouble(row[2]);
				}
				else
				{
					SessionState.DiscountRate = 0.0;
					SessionState.TaxRate = 0.0;
					SessionState.FreightCharge = 0.0;
				}
			}
		}

		/// <summary>
		/// Finds the source record of one line. The form, fields and filter it queries depend on
		/// entryMode. One matching row sets SessionState.StartTicks and EndTicks and the
		/// sourceFormId and sourceEntryId fields; no row or several rows reset all four.
		/// </summary>
		private void LoadSourceEntry(string sourceKey, long sourceId)
		{
			// These stay empty only when entryMode holds a value other than 1, 0 or -1. UploadBill
			// sets just those three values before calling this method.
			string queryFormId = "";
			string fieldKeys = "";
			string filter = "";
			K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
			string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			int loginState = JObject.Parse(loginResult)[StringDecoder.Decode(990159936 >> 6 ^ 15470727)].Value<int>();
			if (loginState == 1)
			{
				if (entryMode == 1L)
				{
					queryFormId = StringDecoder.Decode(-1014904730 ^ -1014973344);
					fieldKeys = StringDecoder.Decode(425400566 ^ 425357084);
					// The string key is escaped, and the numeric id is added to the filter as it
					// is. Each mode builds its filter in the same shape.
					filter = StringDecoder.Decode(1889502137 ^ 1889533547) + EscapeSql(sourceKey) + StringDecoder.Decode(-1025690180 ^ -1025684570) + sourceId;
				}
				else if (entryMode == 0L)
				{
					queryFormId = StringDecoder.Decode(1508635977 ^ 1508550759);
					fieldKeys = StringDecoder.Decode(760075001 >> 2 ^ 189926654);
					filter = StringDecoder.Decode(-958320926 ^ -958311632) + EscapeSql(sourceKey) + StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883807257) + sourceId;
				}
				else if (entryMode == -1L)
				{
					queryFormId = StringDecoder.Decode(-1014904730 ^ -1014973812);
					fieldKeys = StringDecoder.Decode(-845747266 ^ -845704412);
					filter = StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259727272) + EscapeSql(sourceKey) + StringDecoder.Decode(1508635977 ^ 1508587357) + sourceId;
				}
				string orderBy = "";
				JObject query = new JObject();
				query.Add(StringDecoder.Decode(~-836359424 ^ 836348603), queryFormId);
				query.Add(StringDecoder.Decode(1269474787 ^ 1269488567), fieldKeys);
				query.Add(StringDecoder.Decode(-1549443950 ^ -1549458696), filter);
				query.Add(StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548856323), orderBy);
				query.Add(StringDecoder.Decode(unchecked(-(643147530)) ^ -643160490), 0);
				query.Add(StringDecoder.Decode(unchecked(-(-222785620)) ^ 222760686), 0);
				query.Add(StringDecoder.Decode(1321775076 ^ 1321783594), 0);
				string queryJson = query.ToString(Newtonsoft.Json.Formatting.None);
				List<List<object>> rows = client.ExecuteBillQuery(queryJson);
				int count = rows.Count;
				// The first two columns hold the range that is later passed to LoadRateInfo or
				// LoadRateAndFreight. The last two columns identify the source entry.
				if (count == 1)
				{
					List<object> row = rows[0];
					SessionState.StartTicks = Convert.ToInt64(row[0]);
					SessionState.EndTicks = Convert.ToInt64(row[1]);
					sourceFormId = Convert.ToString(row[2]);
					sourceEntryId = Convert.ToInt64(row[3]);
				}
				else
				{
					// The reset to 0 makes UploadBill leave out all link data for this line,
					// because it adds links only when StartTicks is non-zero.
					SessionState.StartTicks = 0L;
					SessionState.EndTicks = 0L;
					sourceFormId = "";
					sourceEntryId = 0L;
				}
			}
		}

		/// <summary>
		/// Returns null for null. Otherwise each single quote becomes two, so it's becomes it''s.
		/// </summary>
		private static string EscapeSql(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Reads the nested success flag of a Submit or Audit response, in the same way as the save's.
		/// </summary>
		private static bool IsResultSuccess(string result)
		{
			// Follows the same three nested keys as the save check in UploadBill and returns the
			// boolean found there.
			JObject response = JObject.Parse(result);
			return response[StringDecoder.Decode(-74199989 ^ -74200155)][StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007010000)][StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632108849)].Value<bool>();
		}
	}
}
