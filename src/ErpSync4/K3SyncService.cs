/*
 * Pushes bills from an OLE DB data source into an ERP through K3CloudApiClient, using a WinForms
 * window for progress and errors. RunSync checks that the header query has every required column,
 * may run a chain of ERP pre-checks, then re-reads the headers and calls PushBill once per row.
 * PushBill reads that bill's detail rows and builds one JSON model, then calls Save, and after a
 * successful save calls Submit and Audit. QuerySourceEntry and QueryOrderEntry leave their results
 * in instance fields, and QueryRates or QueryOrderRates leave theirs in App.Records.SessionState.
 * Each lookup therefore has to run just before the code that reads what it wrote.
 */
using System;
using Microsoft.VisualBasic;
using System.Collections.Generic;
using System.Data.OleDb;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Windows.Forms;
using App.Records;
using Resources;
using ApiModel;
using K3Cloud.Integration;
using App.IntSettings;


namespace ErpSync4
{
	/// <summary>
	/// Hands lookup results back through instance fields rather than return values. Every source or
	/// order lookup overwrites what the one before it left, so each field is read right after the
	/// call that filled it and never kept across rows.
	/// </summary>
	sealed class K3SyncService
	{

		/// <summary>
		/// Link text shared by both lookups. QuerySourceEntry sets it from row[9] and
		/// QueryOrderEntry from row[2]. PushBill writes it into whichever link block it is
		/// building.
		/// </summary>
		private string linkText1 = null;

		/// <summary>
		/// Set from row[1] by QuerySourceEntry and from row[6] by QueryOrderEntry. The source link
		/// block writes it under two keys and the order block under one.
		/// </summary>
		private string sourceFormId = null;

		/// <summary>
		/// Comes from row[6] of the source lookup or row[8] of the order lookup. Either link block
		/// writes it under one key.
		/// </summary>
		private string linkText2 = null;

		/// <summary>
		/// Written only by QueryOrderEntry. It holds the billNo that QueryOrderEntry was given, or
		/// "" when no single entry matched.
		/// </summary>
		private string orderKey = null;

		/// <summary>
		/// Comes from row[8] of the source lookup or row[10] of the order lookup. Each link block
		/// wraps it in a one-key object as its first field.
		/// </summary>
		private string linkText3 = null;

		/// <summary>
		/// Comes from row[4] of the source lookup or row[3] of the order lookup.
		/// </summary>
		private long linkValue1 = 0L;

		/// <summary>
		/// Comes from row[5] of the source lookup or row[4] of the order lookup.
		/// </summary>
		private long linkValue2 = 0L;

		/// <summary>
		/// Comes from row[10] of the source lookup or row[5] of the order lookup.
		/// </summary>
		private long linkValue3 = 0L;

		/// <summary>
		/// Set only by QuerySourceEntry, from row[0]. A value of 0 means the last completed source
		/// lookup found no single match, and both RunSync and PushBill test for that.
		/// </summary>
		private long sourceBillId = 0L;

		/// <summary>
		/// Comes from row[2] of the source lookup or row[7] of the order lookup. The source branch
		/// of PushBill also passes it to QueryRates and writes it into the link record.
		/// </summary>
		private long sourceEntryId = 0L;

		/// <summary>
		/// Set only by QuerySourceEntry, from row[3], and written out only by the source link
		/// block.
		/// </summary>
		private long sourceSeq = 0L;

		/// <summary>
		/// Set only by QueryOrderEntry, from row[0]. A value of 0 is the not-found signal that
		/// RunSync and PushBill test.
		/// </summary>
		private long orderBillId = 0L;

		/// <summary>
		/// Comes from row[1] of the order lookup. It is passed with orderBillId to QueryOrderRates
		/// and written into the order link record.
		/// </summary>
		private long orderEntryId = 0L;

		/// <summary>
		/// Copied from the entrySeq argument of QueryOrderEntry, not from the query result.
		/// </summary>
		private long orderEntrySeq = 0L;

		/// <summary>
		/// Comes from row[7] of the source lookup or row[9] of the order lookup.
		/// </summary>
		private long linkValue4 = 0L;
		/// <summary>
		/// Must be assigned before RunSync is called. RunSync and PushBill write to its controls
		/// directly and would throw NullReferenceException on a null window.
		/// </summary>
		public K3Cloud数据接口.MainForm Window;

		/// <summary>
		/// Runs one sync in three stages: a column check, optional ERP pre-checks, then one
		/// PushBill per header row. Each stage runs only while de is still true. A failure in the
		/// first two stages stops the run with a message box. A failed bill in the third stage is
		/// reported and the loop moves on to the next header.
		/// </summary>
		public void RunSync()
		{

			// Header row count, used as the progress bar maximum and as the total shown in Lb.
			int o = 0;

			// Latest elapsed figure from DateDiff; it is always shown divided by 60.
			double secondsE = 0d;

			DateTime BF = default(DateTime);

			// Overall pass flag for the current run.
			bool de = false;

			// Holds one flag per required column. There are 26 slots, but only slots 0 to 8 and 10
			// to 22 are ever set or checked below.
			bool[] columnFound = new bool[26];

			// When SessionState.RowCount exceeds 10 and slot 30 of ValidFlags is false, the run
			// shows a warning and returns before any UI reset or database access. For example,
			// RowCount 11 with that flag false stops here, while RowCount 10 continues.
			if (App.Records.SessionState.RowCount > 10L && !App.Records.SessionState.ValidFlags[30])
			{

				MessageBox.Show(Resources.StringDecoder.urBtFrITOD(760075001 >> 2 ^ 190018750), Resources.StringDecoder.urBtFrITOD(unchecked(-(-1232592190)) ^ 1232592154), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

				return;

			}

			// Start time for every elapsed figure shown in StatusLabel during and after the push.
			BF = DateTime.Now;

			Window.Lb.Visible = true;

			Window.Lb.Text = Resources.StringDecoder.urBtFrITOD(1269474787 ^ 1269474767);

			// Both output boxes are emptied first, so each run shows only its own messages.
			Window.Txterr.Text = "";

			Window.txtlog.Text = "";

			// Fixed header lines go into Txterr and txtlog, and each box is refreshed so they
			// appear before the first query blocks the thread.
			Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.urBtFrITOD(-1025690180 ^ -1025922440);

			Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626390453);

			Window.Txterr.Refresh();

			Window.txtlog.Text = Window.txtlog.Text + Resources.StringDecoder.urBtFrITOD(-958320926 ^ -958025434);

			Window.txtlog.Text = Window.txtlog.Text + Resources.StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668931098);

			Window.txtlog.Refresh();

			// de starts true. Every failed check below clears it, and later stages run only while
			// it is still true.
			de = true;

			Window.Lb.Refresh();

			Window.Refresh();

			// The first connection runs the header query only to learn its column names. The
			// loaded rows are not read.
			using (OleDbConnection oleDbConnection = new OleDbConnection(Convert.ToString(App.Records.SessionState.ServerVersion)))
			{

				oleDbConnection.Open();

				string cmdText = Resources.StringDecoder.urBtFrITOD(-1014904730 ^ -1014905334);

				// SessionState.ClientVersion is spliced into the SQL text between two fixed
				// pieces. The same splice appears in every SQL text this class builds.
				cmdText = cmdText + Resources.StringDecoder.urBtFrITOD(1314915865 ^ 1314916509) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33197257);

				// In ADO.NET a CommandTimeout of 0 means no time limit, so a slow header query
				// cannot time out here.
				OleDbCommand oleDbCommand = new OleDbCommand(Convert.ToString(cmdText), oleDbConnection)
				{

					CommandTimeout = 0

				};

				OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();

				DataTable DT = new DataTable();

				// DataTable.Load consumes the reader so that DT.Columns carries the result schema.
				DT.Load(oleDbDataReader);

				int columnIndex = 0;

				// Checks every result column by exact name. The Dictionary uses the default
				// ordinal comparer, so a column that differs only in letter case counts as
				// missing.
				while (columnIndex <= DT.Columns.Count - 1)
				{

					string columnName = DT.Columns[columnIndex].ColumnName;

					if (columnName != null)
					{

						// ColumnMap.cn is built the first time any column is checked and is reused
						// for later columns and later runs while it stays non-null. Dictionary.Add
						// throws ArgumentException if two of the 22 names are equal.
						if (ColumnMap.cn == null)
						{

							Dictionary<string, int> dictionary = new Dictionary<string, int>(22);

							dictionary.Add(Resources.StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718708850), 0);

							dictionary.Add(Resources.StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65435380), 1);

							dictionary.Add(Resources.StringDecoder.urBtFrITOD(-1401177042 ^ -1401171322), 2);

							dictionary.Add(Resources.StringDecoder.urBtFrITOD(-1014904730 ^ -1014913322), 3);

							dictionary.Add(Resources.StringDecoder.urBtFrITOD(936446317 << 2 ^ -549188420), 4);

							dictionary.Add(Resources.StringDecoder.urBtFrITOD(149741408 ^ 149729754), 5);

							dictionary.Add(Resources.StringDecoder.urBtFrITOD(-1578886959 ^ -1578863085), 6);

							dictionary.Add(Resources.StringDecoder.urBtFrITOD(378943817 ^ 378951557), 7);

							dictionary.Add(Resources.StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548860499), 8);

							dictionary.Add(Resources.StringDecoder.urBtFrITOD(~-836359424 ^ 836364713), 9);

							dictionary.Add(Resources.StringDecoder.urBtFrITOD(565976776 ^ 565990754), 10);

							dictionary.Add(Resources.StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24618330), 11);

							dictionary.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247488404), 12);

							dictionary.Add(Resources.StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298972952), 13);

							dictionary.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551372533), 14);

							dictionary.Add(Resources.StringDecoder.urBtFrITOD(1879443545 ^ 1879479859), 15);

							dictionary.Add(Resources.StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631597072), 16);

							dictionary.Add(Resources.StringDecoder.urBtFrITOD(-217439239 ^ -217425539), 17);

							dictionary.Add(Resources.StringDecoder.urBtFrITOD(1560397665 ^ 1560389747), 18);

							dictionary.Add(Resources.StringDecoder.urBtFrITOD(1340944928 ^ 1340980072), 19);

							dictionary.Add(Resources.StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623834298), 20);

							dictionary.Add(Resources.StringDecoder.urBtFrITOD(1050486580 ^ 1050489972), 21);

							ColumnMap.cn = dictionary;

						}

						int mappedIndex;

						// Columns that are not in the map are skipped, so extra columns in the
						// query do not affect the check.
						if (ColumnMap.cn.TryGetValue(columnName, out mappedIndex))
						{

							// Mapped indexes 0 to 8 set the slot with the same number, while 9 to
							// 21 set the slot one higher. For example, index 9 sets slot 10 and
							// index 21 sets slot 22. Slot 9 and slots 23 to 25 are never set.
							switch (mappedIndex)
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

							case 21:

								columnFound[22] = true;

								break;

							}

						}

					}

					columnIndex++;

				}

				// Reports every required column that is still missing, in slot order.
				int flagIndex = 0;

				while (flagIndex <= columnFound.Length - 1)
				{

					if (!columnFound[flagIndex])
					{

						// Cases exist only for slots 0 to 8 and 10 to 22, the slots the first pass
						// can set. The never-set slots 9 and 23 to 25 match no case, so they add
						// no message and do not clear de.
						switch (flagIndex)
						{

						case 0:

							// Each case appends its own fixed message and clears de. The loop
							// keeps going, so one run lists every missing column.
							Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33221953);

							de = false;

							break;

						case 1:

							Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735724640);

							de = false;

							break;

						case 2:

							Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.urBtFrITOD(-516919413 ^ -516947739);

							de = false;

							break;

						case 3:

							Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764918493);

							de = false;

							break;

						case 4:

							Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136607371);

							de = false;

							break;

						case 5:

							Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.urBtFrITOD(245029868 ^ 245019692);

							de = false;

							break;

						case 6:

							Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.urBtFrITOD(-1384095688 ^ -1384116272);

							de = false;

							break;

						case 7:

							Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.urBtFrITOD(565976776 ^ 565997274);

							de = false;

							break;

						case 8:

							Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9393879);

							de = false;

							break;

						case 10:

							Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.urBtFrITOD(1560397665 ^ 1560410639);

							de = false;

							break;

						case 11:

							Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.urBtFrITOD(1314915865 ^ 1314934235);

							de = false;

							break;

						case 12:

							Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33223399);

							de = false;

							break;

						case 13:

							Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487471010);

							de = false;

							break;

						case 14:

							Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.urBtFrITOD(unchecked(-(718374578)) ^ -718377962);

							de = false;

							break;

						case 15:

							Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.urBtFrITOD(-891464673 ^ -891476741);

							de = false;

							break;

						case 16:

							Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.urBtFrITOD(1889502137 ^ 1889475965);

							de = false;

							break;

						case 17:

							Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144104239);

							de = false;

							break;

						case 18:

							Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.urBtFrITOD(378943817 ^ 378947215);

							de = false;

							break;

						case 19:

							Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259726158);

							de = false;

							break;

						case 20:

							Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.urBtFrITOD(308656770 ^ 308621456);

							de = false;

							break;

						case 21:

							Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.urBtFrITOD(463176879 ^ 463207361);

							de = false;

							break;

						case 22:

							Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.urBtFrITOD(-217439239 ^ -217434503);

							de = false;

							break;

						}

					}

					flagIndex++;

				}

				// The table and reader are released before the using block closes the connection.
				DT.Dispose();

				oleDbDataReader.Close();

			}

			// Reached with de true only when the column check passed. Otherwise control drops to
			// the message box at the end of the method.
			if (de)
			{

				de = true;

				// The ERP pre-checks run only when SessionState.IsApproved is true. When it is
				// false, the run goes straight to pushing bills.
				if (App.Records.SessionState.IsApproved)
				{

					// One connection and one command serve all seven pre-check queries in turn.
					// Each pass replaces CommandText, and the previous reader is closed first
					// because an OleDb connection allows only one open data reader at a time.
					using (OleDbConnection oleDbConnection2 = new OleDbConnection(Convert.ToString(App.Records.SessionState.ServerVersion)))
					{

						oleDbConnection2.Open();

						string cmdText = Resources.StringDecoder.urBtFrITOD(446273902 ^ 446496830);

						cmdText = cmdText + Resources.StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087955176) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120636989);

						OleDbCommand oleDbCommand2 = new OleDbCommand(Convert.ToString(cmdText), oleDbConnection2);

						OleDbDataReader reader = oleDbCommand2.ExecuteReader();

						// Lb names the running pre-check, and each pass sets its own text.
						Window.Lb.Text = Resources.StringDecoder.urBtFrITOD(1612404971 ^ 1612437683);

						Window.Lb.Refresh();

						while (reader.Read())
						{

							// DoEvents at the top of each row lets the window repaint and take
							// input while the ERP is queried row by row.
							Application.DoEvents();

							// The first pass gives TryLoadBill2 a fixed form identifier, two row
							// values and IntSettings2.MaxRetryCount. A false return counts as a
							// failed check for that row.
							if (!K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222191134), Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(1612404971 ^ 1612387137)]), Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511273542)]), App.IntSettings.IntSettings2.MaxRetryCount))
							{

								// Failure handling, repeated in each pass: a message built around
								// one row value is appended, then the caret moves to the end and
								// the box scrolls so the newest line is visible, then de is
								// cleared. The pass continues, so every failing row is listed.
								TextBox errorBox = Window.Txterr;

								errorBox.Text = string.Concat(new string[]
								{

									errorBox.Text,

									Resources.StringDecoder.urBtFrITOD(1314915865 ^ 1314917369),

									Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-553220053 ^ -553204863)]),

									Resources.StringDecoder.urBtFrITOD(unchecked(922480922 - -296287536) ^ 1218735648)

								});

								Window.Txterr.Refresh();

								Window.Txterr.Focus();

								Window.Txterr.Select(Window.Txterr.TextLength, 0);

								Window.Txterr.ScrollToCaret();

								de = false;

								Application.DoEvents();

							}

						}

						// Must close before the next ExecuteReader on the same command.
						reader.Close();

						// Second query text, built with the same ClientVersion splice.
						cmdText = Resources.StringDecoder.urBtFrITOD(-1944616155 ^ -1944642349);

						cmdText = cmdText + Resources.StringDecoder.urBtFrITOD(1164412270 ^ 1164413490) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718718412);

						oleDbCommand2.CommandText = Convert.ToString(cmdText);

						reader = oleDbCommand2.ExecuteReader();

						Window.Lb.Text = Resources.StringDecoder.urBtFrITOD(~1518635174 ^ -1518641105);

						Window.Lb.Refresh();

						while (reader.Read())
						{

							Application.DoEvents();

							// The second pass uses another form identifier and a fixed last
							// argument of 1. Its error line holds only a row value and a closing
							// string.
							if (!K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.urBtFrITOD(-1482642865 ^ -1482637879), Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591019418)]), Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(951930285 ^ 951964615)]), 1))
							{

								TextBox errorBox = Window.Txterr;

								errorBox.Text = string.Concat(new string[]
								{

									errorBox.Text,

									Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591019418)]),

									Resources.StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845415486)

								});

								Window.Txterr.Refresh();

								Window.Txterr.Focus();

								Window.Txterr.Select(Window.Txterr.TextLength, 0);

								Window.Txterr.ScrollToCaret();

								de = false;

								Application.DoEvents();

							}

						}

						reader.Close();

						cmdText = Resources.StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668906608);

						cmdText = cmdText + Resources.StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136617027) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.urBtFrITOD(-459297281 ^ -459284835);

						oleDbCommand2.CommandText = Convert.ToString(cmdText);

						reader = oleDbCommand2.ExecuteReader();

						Window.Lb.Text = Resources.StringDecoder.urBtFrITOD(-1401177042 ^ -1401172060);

						Window.Lb.Refresh();

						string lookupValue;

						while (reader.Read())
						{

							Application.DoEvents();

							// The third pass calls QueryFirstValue instead of TryLoadBill2, with
							// two row values around a fixed string. An empty string result counts
							// as not found.
							lookupValue = K3Cloud.Integration.ErpGateway.QueryFirstValue(Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(~971459849 ^ -971449274)]), Resources.StringDecoder.urBtFrITOD(-122797193 ^ -122801941), Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24597954)]));

							if (lookupValue == "")
							{

								TextBox errorBox = Window.Txterr;

								errorBox.Text = string.Concat(new string[]
								{

									errorBox.Text,

									Resources.StringDecoder.urBtFrITOD(~-836359424 ^ 836360479),

									Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222198990)]),

									Resources.StringDecoder.urBtFrITOD(1295153676 ^ 1295124906)

								});

								Window.Txterr.Refresh();

								Window.Txterr.Focus();

								Window.Txterr.Select(Window.Txterr.TextLength, 0);

								Window.Txterr.ScrollToCaret();

								de = false;

								Application.DoEvents();

							}

						}

						reader.Close();

						cmdText = Resources.StringDecoder.urBtFrITOD(378943817 ^ 378968131);

						cmdText = cmdText + Resources.StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33197315) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.urBtFrITOD(539804118 ^ 539801028);

						oleDbCommand2.CommandText = Convert.ToString(cmdText);

						reader = oleDbCommand2.ExecuteReader();

						Window.Lb.Text = Resources.StringDecoder.urBtFrITOD(~-836359424 ^ 836357335);

						Window.Lb.Refresh();

						while (reader.Read())
						{

							// The fourth pass follows the TryLoadBill2 pattern with
							// IntSettings2.aurp2kQuyg as the last argument.
							Application.DoEvents();

							if (!K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.urBtFrITOD(-(1136617759) ^ -1136619815), Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-(1136617759) ^ -1136612425)]), Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-1025690180 ^ -1025659946)]), App.IntSettings.IntSettings2.aurp2kQuyg))
							{

								TextBox errorBox = Window.Txterr;

								errorBox.Text = string.Concat(new string[]
								{

									errorBox.Text,

									Resources.StringDecoder.urBtFrITOD(672908641 ^ 672909441),

									Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138872288)]),

									Resources.StringDecoder.urBtFrITOD(1050486580 ^ 1050492792)

								});

								Window.Txterr.Refresh();

								Window.Txterr.Focus();

								Window.Txterr.Select(Window.Txterr.TextLength, 0);

								Window.Txterr.ScrollToCaret();

								de = false;

								Application.DoEvents();

							}

						}

						reader.Close();

						cmdText = Resources.StringDecoder.urBtFrITOD(-1066751833 ^ -1066792477);

						cmdText = cmdText + Resources.StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15474125) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.urBtFrITOD(1340944928 ^ 1340950106);

						oleDbCommand2.CommandText = Convert.ToString(cmdText);

						reader = oleDbCommand2.ExecuteReader();

						Window.Lb.Text = Resources.StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005622982);

						Window.Lb.Refresh();

						while (reader.Read())
						{

							Application.DoEvents();

							// The fifth pass uses IntSettings2.PollIntervalMs as the last
							// argument.
							if (!K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262125136), Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(1824279551 ^ 1824285431)]), Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(1787225619 ^ 1787197561)]), App.IntSettings.IntSettings2.PollIntervalMs))
							{

								TextBox errorBox = Window.Txterr;

								errorBox.Text = string.Concat(new string[]
								{

									errorBox.Text,

									Resources.StringDecoder.urBtFrITOD(149741408 ^ 149738112),

									Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(1314915865 ^ 1314926353)]),

									Resources.StringDecoder.urBtFrITOD(1164412270 ^ 1164440024)

								});

								Window.Txterr.Refresh();

								Window.Txterr.Focus();

								Window.Txterr.Select(Window.Txterr.TextLength, 0);

								Window.Txterr.ScrollToCaret();

								de = false;

								Application.DoEvents();

							}

						}

						reader.Close();

						cmdText = Resources.StringDecoder.urBtFrITOD(-74199989 ^ -73968739);

						cmdText = cmdText + Resources.StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643456343) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.urBtFrITOD(437428798 ^ 437396174);

						oleDbCommand2.CommandText = Convert.ToString(cmdText);

						reader = oleDbCommand2.ExecuteReader();

						Window.Lb.Text = Resources.StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33162055);

						Window.Lb.Refresh();

						// The sixth pass checks linked entries. One column of each row picks
						// QuerySourceEntry or QueryOrderEntry, and rows matching neither constant
						// are skipped. Unlike the other passes, this loop has no DoEvents per row.
						while (reader.Read())
						{

							if (reader[Resources.StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626364331)].ToString() == Resources.StringDecoder.urBtFrITOD(-553220053 ^ -553333967))
							{

								// QuerySourceEntry writes its result into fields. sourceBillId
								// ends at 0 when the lookup did not return exactly one row, and
								// that is the failure test.
								this.QuerySourceEntry(reader[Resources.StringDecoder.urBtFrITOD(1264330365 ^ 1264344069)].ToString(), Convert.ToInt64(reader[Resources.StringDecoder.urBtFrITOD(-1833269755 ^ -1833239423)]), Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-1482642865 ^ -1482652857)]));

								if (this.sourceBillId == 0L)
								{

									TextBox errorBox = Window.Txterr;

									// The message joins three row values between fixed pieces.
									// Failures in this pass also switch MainTabControl to tab 2 so
									// the error box is in view.
									errorBox.Text = string.Concat(new string[]
									{

										Window.Txterr.Text,

										Resources.StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487491356),

										Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-1014904730 ^ -1014910432)]),

										Resources.StringDecoder.urBtFrITOD(420268606 << 5 ^ 563625452),

										Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967517636)]),

										Resources.StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551309873),

										Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-958320926 ^ -958311322)]),

										Resources.StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136650281)

									});

									Window.Txterr.Refresh();

									Window.MainTabControl.SelectedIndex = 2;

									Window.Txterr.Focus();

									Window.Txterr.Select(Window.Txterr.TextLength, 0);

									Window.Txterr.ScrollToCaret();

									de = false;

									Application.DoEvents();

								}

							}

							else if (reader[Resources.StringDecoder.urBtFrITOD(378943817 ^ 378946319)].ToString() == Resources.StringDecoder.urBtFrITOD(~-1508531829 ^ 1508408170))
							{

								// For order-linked rows, QueryOrderEntry sets orderBillId to 0
								// when no single matching entry exists.
								this.QueryOrderEntry(reader[Resources.StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259728398)].ToString(), Convert.ToInt64(reader[Resources.StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15493141)]), Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-1025690180 ^ -1025696588)]));

								if (this.orderBillId == 0L)
								{

									TextBox errorBox = Window.Txterr;

									errorBox.Text = string.Concat(new string[]
									{

										Window.Txterr.Text,

										Resources.StringDecoder.urBtFrITOD(-891464673 ^ -891474343),

										Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(1740485071 ^ 1740491657)]),

										Resources.StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695275192),

										Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(1164412270 ^ 1164443414)]),

										Resources.StringDecoder.urBtFrITOD(1508635977 ^ 1508602977),

										Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136595867)]),

										Resources.StringDecoder.urBtFrITOD(-1401177042 ^ -1401209576)

									});

									Window.Txterr.Refresh();

									Window.MainTabControl.SelectedIndex = 2;

									Window.Txterr.Focus();

									Window.Txterr.Select(Window.Txterr.TextLength, 0);

									Window.Txterr.ScrollToCaret();

									de = false;

									Application.DoEvents();

								}

							}

						}

						reader.Close();

						cmdText = Resources.StringDecoder.urBtFrITOD(-570659787 ^ -570897379);

						cmdText = cmdText + Resources.StringDecoder.urBtFrITOD(539804118 ^ 539807370) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149400663);

						oleDbCommand2.CommandText = Convert.ToString(cmdText);

						reader = oleDbCommand2.ExecuteReader();

						Window.Lb.Text = Resources.StringDecoder.urBtFrITOD(-1482642865 ^ -1482675369);

						Window.Lb.Refresh();

						while (reader.Read())
						{

							// The seventh pass runs QueryOrderEntry on every row without a type
							// filter, and fails rows whose orderBillId comes back 0.
							this.QueryOrderEntry(reader[Resources.StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551375475)].ToString(), Convert.ToInt64(reader[Resources.StringDecoder.urBtFrITOD(1506986634 ^ 1506979854)]), Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643446531)]));

							if (this.orderBillId == 0L)
							{

								TextBox errorBox = Window.Txterr;

								errorBox.Text = string.Concat(new string[]
								{

									Window.Txterr.Text,

									Resources.StringDecoder.urBtFrITOD(-1770644296 ^ -1770625344),

									Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(951930285 ^ 951924693)]),

									Resources.StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005609800),

									Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(1321775076 ^ 1321784672)]),

									Resources.StringDecoder.urBtFrITOD(-1944616155 ^ -1944649197)

								});

								Window.Txterr.Refresh();

								Window.MainTabControl.SelectedIndex = 2;

								Window.Txterr.Focus();

								Window.Txterr.Select(Window.Txterr.TextLength, 0);

								Window.Txterr.ScrollToCaret();

								de = false;

								Application.DoEvents();

							}

						}

						reader.Close();

						// Any failed pre-check stops the run here. A closing line goes to Txterr,
						// a message box appears and tab 2 is selected. Returning inside the using
						// block still disposes the connection, and no bill is pushed.
						if (!de)
						{

							Window.Lb.Text = "";

							Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -147144);

							Window.Txterr.Refresh();

							Window.Txterr.Focus();

							Window.Txterr.Select(Window.Txterr.TextLength, 0);

							Window.Txterr.ScrollToCaret();

							Interaction.MsgBox(Resources.StringDecoder.urBtFrITOD(1411227564 ^ 1411223634), MsgBoxStyle.OkOnly, Resources.StringDecoder.urBtFrITOD(-459297281 ^ -459297317));

							Window.MainTabControl.SelectedIndex = 2;

							return;

						}

						oleDbCommand2.Dispose();

					}

				}

				// TxtAbort is reset and tab 1 is selected before the first bill is sent, so abort
				// lines from this run start on a clean box.
				Window.TxtAbort.Text = Resources.StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33223483);

				Window.MainTabControl.SelectedIndex = 1;

				// The third connection reads the bill headers. The query text joins ClientVersion
				// with three more fixed clauses.
				using (OleDbConnection oleDbConnection3 = new OleDbConnection(App.Records.SessionState.ServerVersion))
				{

					oleDbConnection3.Open();

					string cmdText = Resources.StringDecoder.urBtFrITOD(~-2086189176 ^ 2086410253) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.urBtFrITOD(~-2086189176 ^ 2086186393);

					cmdText += Resources.StringDecoder.urBtFrITOD(-1804364295 ^ -1804345173);

					cmdText += Resources.StringDecoder.urBtFrITOD(~971459849 ^ -971454580);

					cmdText += Resources.StringDecoder.urBtFrITOD(-1076029917 ^ -1075988483);

					OleDbCommand oleDbCommand3 = new OleDbCommand(cmdText, oleDbConnection3);

					// The command runs twice. The first result is loaded only to count rows for
					// the progress bar, and the second reader drives the loop. If the second read
					// returned more rows than o, ProgressIndicator.Value would pass Maximum and
					// ProgressBar would throw ArgumentOutOfRangeException.
					OleDbDataReader oleDbDataReader2 = oleDbCommand3.ExecuteReader();

					DataTable dataTable = new DataTable();

					dataTable.Load(oleDbDataReader2);

					o = dataTable.Rows.Count;

					dataTable.Dispose();

					oleDbDataReader2 = oleDbCommand3.ExecuteReader();

					// With zero rows, the progress bar stays hidden and the loop below does not
					// run.
					if (o > 0)
					{

						Window.ProgressIndicator.Maximum = o;

						Window.ProgressIndicator.Visible = true;

						Window.Lb.Visible = true;

					}

					// IsDirty is cleared once, before any bill is pushed.
					App.Records.SessionState.IsDirty = false;

					// rowNumber is 1-based, so the label shows 1 of o on the first row and the bar
					// reaches o on the last.
					long rowNumber = 1L;

					while (oleDbDataReader2.Read())
					{

						TextBox progressBox = Window.Lb;

						// The label text joins rowNumber and o with fixed pieces. For row 3 of 12,
						// that is piece, 3, piece, 12, piece.
						progressBox.Text = string.Concat(new string[]
						{

							Resources.StringDecoder.urBtFrITOD(~-1186437358 ^ 1186437457),

							Convert.ToString(rowNumber),

							Resources.StringDecoder.urBtFrITOD(~1518635174 ^ -1518665027),

							Convert.ToString(o),

							Resources.StringDecoder.urBtFrITOD(672908641 ^ 672903319)

						});

						Window.Lb.Refresh();

						Window.ProgressIndicator.Value = (int)rowNumber;

						Window.ProgressIndicator.Refresh();

						// PushBill gets five header columns in the order of its parameters:
						// orgNumber, billDate, billNo, partnerNumber, deptNumber. A false return
						// logs one row value to Txterr, and the loop goes on to the next header.
						if (!this.PushBill(Convert.ToString(oleDbDataReader2[Resources.StringDecoder.urBtFrITOD(~1518635174 ^ -1518606029)]), Convert.ToString(oleDbDataReader2[Resources.StringDecoder.urBtFrITOD(-1833269755 ^ -1833244515)]), Convert.ToString(oleDbDataReader2[Resources.StringDecoder.urBtFrITOD(-(1535323844) ^ -1535328356)]), Convert.ToString(oleDbDataReader2[Resources.StringDecoder.urBtFrITOD(-(718374578) ^ -718399568)]), Convert.ToString(oleDbDataReader2[Resources.StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952944303)])))
						{

							Application.DoEvents();

							TextBox errorBox = Window.Txterr;

							errorBox.Text = string.Concat(new string[]
							{

								errorBox.Text,

								Resources.StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007007442),

								Convert.ToString(oleDbDataReader2[Resources.StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764918763)]),

								Resources.StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474521037)

							});

							Window.Txterr.Refresh();

							Window.Txterr.Focus();

							Window.Txterr.Select(Window.Txterr.TextLength, 0);

							Window.Txterr.ScrollToCaret();

						}

						// Elapsed time since BF comes from DateAndTime.DateDiff with a fixed
						// interval string and is shown divided by 60. An elapsed figure of 150
						// becomes 2.5 before formatting.
						secondsE = DateAndTime.DateDiff(Resources.StringDecoder.urBtFrITOD(1557292096 ^ 1557293682), BF, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);

						Window.StatusLabel.Text = string.Concat(new string[]
						{

							Resources.StringDecoder.urBtFrITOD(~-1508531829 ^ 1508528204),

							Strings.Format(secondsE / 60.0, Resources.StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138884812)),

							Resources.StringDecoder.urBtFrITOD(-810081490 ^ -810078860)

						});

						Window.Refresh();

						rowNumber += 1L;

					}

					// Final status after the loop, using the same calculation.
					secondsE = DateAndTime.DateDiff(Resources.StringDecoder.urBtFrITOD(1321775076 ^ 1321771478), BF, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);

					Window.StatusLabel.Text = Resources.StringDecoder.urBtFrITOD(-1066751833 ^ -1066752353) + Strings.Format(secondsE / 60.0, Resources.StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33197085)) + Resources.StringDecoder.urBtFrITOD(-(247494372) ^ -247494842);

					// The progress bar is hidden and Lb gets a closing text before the reader
					// closes.
					Window.ProgressIndicator.Visible = false;

					Window.Lb.Text = Resources.StringDecoder.urBtFrITOD(unchecked(922480922 - -296287536) ^ 1218746478);

					oleDbDataReader2.Close();

				}

				// Status is written once more after the connection closes.
				secondsE = DateAndTime.DateDiff(Resources.StringDecoder.urBtFrITOD(-1804364295 ^ -1804362805), BF, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);

				Window.StatusLabel.Text = string.Concat(new string[]
				{

					Resources.StringDecoder.urBtFrITOD(-12474357 ^ -12474829),

					Strings.Format(secondsE / 60.0, Resources.StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626391983)),

					Resources.StringDecoder.urBtFrITOD(1456900792 ^ 1456899298)

				});

				Window.Lb.Refresh();

				return;

			}

			// Reached only when the column check failed, so no pre-check ran and no bill was
			// pushed.
			Interaction.MsgBox(Resources.StringDecoder.urBtFrITOD(1456900792 ^ 1456899506), MsgBoxStyle.OkOnly, Resources.StringDecoder.urBtFrITOD(~971459849 ^ -971459886));

			Window.Lb.Text = "";

			Window.Lb.Refresh();

			Window.Refresh();

		}

		/// <summary>
		/// Sends one bill and returns true only when Save, Submit and Audit all report success. It
		/// returns false on a failed login, on a failed save (with the error written to Txterr and
		/// TxtAbort), or on a failed submit or audit (with nothing written here).
		/// </summary>
		private bool PushBill(string orgNumber, string billDate, string billNo, string partnerNumber, string deptNumber)
		{

			// A log line with the current time and billNo is written first, so every attempt shows
			// in txtlog even when it fails.
			Window.txtlog.Text = string.Concat(new string[]
			{

				Window.txtlog.Text,

				Convert.ToString(DateTime.Now),

				Resources.StringDecoder.urBtFrITOD(751647727 ^ 751641183),

				billNo,

				Resources.StringDecoder.urBtFrITOD(-1025690180 ^ -1025689678)

			});

			using (OleDbConnection oleDbConnection = new OleDbConnection(App.Records.SessionState.ServerVersion))
			{

				oleDbConnection.Open();

				string cmdText = Resources.StringDecoder.urBtFrITOD(-1833269755 ^ -1833263165);

				// The detail query is filtered by orgNumber, billNo and deptNumber. deptNumber is
				// inserted twice, once here and once in the next clause.
				cmdText = cmdText + Resources.StringDecoder.urBtFrITOD(1560397665 ^ 1560403647) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.urBtFrITOD(-1482642865 ^ -1482640449);

				cmdText = string.Concat(new string[]
				{

					cmdText,

					Resources.StringDecoder.urBtFrITOD(751647727 ^ 751409939),

					orgNumber,

					Resources.StringDecoder.urBtFrITOD(1787225619 ^ 1787203659),

					billNo,

					Resources.StringDecoder.urBtFrITOD(1824279551 ^ 1824324765),

					deptNumber,

					Resources.StringDecoder.urBtFrITOD(-1804364295 ^ -1804345459)

				});

				cmdText = cmdText + Resources.StringDecoder.urBtFrITOD(-1944616155 ^ -1944904777) + deptNumber + Resources.StringDecoder.urBtFrITOD(1824279551 ^ 1824260491);

				cmdText += Resources.StringDecoder.urBtFrITOD(-570659787 ^ -570680767);

				OleDbCommand oleDbCommand = new OleDbCommand(cmdText, oleDbConnection);

				// The reader is opened before the login check and stays open for the whole method.
				// It is read only inside the login-success branch.
				OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();

				// Each call creates a new client and logs in again. The lookup helpers below
				// follow the same pattern.
				K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(App.Records.SessionState.ServerAddress);

				string loge = k3CloudApiClient.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);

				// The login reply is parsed as JSON and one field is read as int. Only 1 goes on;
				// any other value falls to the final return false without a message.
				int val = JObject.Parse(loge)[Resources.StringDecoder.urBtFrITOD(1612404971 ^ 1612405501)].Value<int>();

				if (val == 1)
				{

					// formId names the form used for Save, Submit and Audit alike.
					string formId = Resources.StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883952249);

					JArray jArray = new JArray();

					JArray jArray2 = new JArray();

					// jArray stays empty, and jArray2 holds one object with a single fixed pair.
					// Both go into the outer request object together with nine fixed strings, one
					// of which (value2) is empty.
					JObject jObject = new JObject
					{

						{

							Resources.StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19681188),

							Resources.StringDecoder.urBtFrITOD(~-1307809919 ^ 1307832012)

						}

					};

					jArray2.Add(jObject);

					string value = Resources.StringDecoder.urBtFrITOD(-217439239 ^ -217439845);

					string value2 = "";

					string value3 = Resources.StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262130206);

					string value4 = Resources.StringDecoder.urBtFrITOD(751647727 ^ 751647117);

					string value5 = Resources.StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718683276);

					string value6 = Resources.StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19549126);

					string value7 = Resources.StringDecoder.urBtFrITOD(420268606 << 5 ^ 563692962);

					string value8 = Resources.StringDecoder.urBtFrITOD(-982309192 ^ -982298500);

					string value9 = Resources.StringDecoder.urBtFrITOD(unchecked(-(-222785620)) ^ 222786102);

					JObject jObject2 = new JObject
					{

						{

							Resources.StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845411514),

							jArray

						},

						{

							Resources.StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883824803),

							jArray2

						},

						{

							Resources.StringDecoder.urBtFrITOD(unchecked(-(-788213537)) ^ 788213221),

							value

						},

						{

							Resources.StringDecoder.urBtFrITOD(-936252426 ^ -936253164),

							value2

						},

						{

							Resources.StringDecoder.urBtFrITOD(760075001 >> 2 ^ 190019138),

							value3

						},

						{

							Resources.StringDecoder.urBtFrITOD(-1375058067 ^ -1375058873),

							value4

						},

						{

							Resources.StringDecoder.urBtFrITOD(unchecked(-666112423 - -1298223318) ^ 632110177),

							value5

						},

						{

							Resources.StringDecoder.urBtFrITOD(-1066751833 ^ -1066751027),

							value6

						},

						{

							Resources.StringDecoder.urBtFrITOD(unchecked(-(-1232592190)) ^ 1232592568),

							value7

						},

						{

							Resources.StringDecoder.urBtFrITOD(-1644715538 ^ -1644715454),

							value8

						},

						{

							Resources.StringDecoder.urBtFrITOD(~-836359424 ^ 836359985),

							value9

						}

					};

					// jObject3 is the bill model. Fixed and argument fields come first, then
					// header fields from the first detail row, and the entry array is added after
					// the loop.
					JObject jObject3 = new JObject();

					int value11 = 0;

					jObject3.Add(Resources.StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 727812263), value11);

					// The bill number goes into the model only when SessionState.Priority is 0.
					// Otherwise that field is left out.
					if (App.Records.SessionState.Priority == 0)
					{

						jObject3.Add(Resources.StringDecoder.urBtFrITOD(951930285 ^ 951925377), billNo);

					}

					// billDate is sent as the text read from the header query, without parsing.
					string value16 = billDate;

					jObject3.Add(Resources.StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33224001), value16);

					// value18 wraps orgNumber and is used under two header keys and again on every
					// entry. value19 does the same for deptNumber.
					JObject value18 = new JObject
					{

						{

							Resources.StringDecoder.urBtFrITOD(-1401177042 ^ -1401178078),

							orgNumber

						}

					};

					jObject3.Add(Resources.StringDecoder.urBtFrITOD(-1804364295 ^ -1804344555), value18);

					jObject3.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007073010), value18);

					JObject value19 = new JObject
					{

						{

							Resources.StringDecoder.urBtFrITOD(-1549443950 ^ -1549444962),

							deptNumber

						}

					};

					jObject3.Add(Resources.StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15250317), value19);

					// Three fixed header pairs follow the department object.
					jObject3.Add(Resources.StringDecoder.urBtFrITOD(-516919413 ^ -516877143), Resources.StringDecoder.urBtFrITOD(-12474357 ^ -12473755));

					jObject3.Add(Resources.StringDecoder.urBtFrITOD(420268606 << 5 ^ 563677824), Resources.StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136618353));

					jObject3.Add(Resources.StringDecoder.urBtFrITOD(425400566 ^ 425354166), Resources.StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734202226));

					JArray jArray3 = new JArray();

					// rowIndex counts detail rows so that header-only fields are added on the
					// first row alone. Values in those columns on later rows are ignored.
					short rowIndex = 0;

					while (oleDbDataReader.Read())
					{

						rowIndex += 1;

						JObject jObject4 = new JObject();

						// On the first row only, the header takes three values from this row. The
						// partner object comes from ErpGateway.QueryFirstInt(partnerNumber) and is
						// added under two keys.
						if (rowIndex == 1)
						{

							JObject value20 = new JObject
							{

								{

									Resources.StringDecoder.urBtFrITOD(1164412270 ^ 1164411234),

									Convert.ToString(oleDbDataReader[Resources.StringDecoder.urBtFrITOD(1164412270 ^ 1164438140)])

								}

							};

							jObject3.Add(Resources.StringDecoder.urBtFrITOD(1264330365 ^ 1264341441), value20);

							jObject3.Add(Resources.StringDecoder.urBtFrITOD(-1482642865 ^ -1482640957), Convert.ToString(oleDbDataReader[Resources.StringDecoder.urBtFrITOD(-1401177042 ^ -1401171322)]));

							JObject value21 = new JObject
							{

								{

									Resources.StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33195561),

									Convert.ToString(oleDbDataReader[Resources.StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695272048)])

								}

							};

							jObject3.Add(Resources.StringDecoder.urBtFrITOD(586015962 ^ 585995070), value21);

							JObject value22 = new JObject
							{

								{

									Resources.StringDecoder.urBtFrITOD(1787225619 ^ 1787231479),

									K3Cloud.Integration.ErpGateway.QueryFirstInt(partnerNumber)

								}

							};

							jObject3.Add(Resources.StringDecoder.urBtFrITOD(-1066751833 ^ -1066749359), value22);

							jObject3.Add(Resources.StringDecoder.urBtFrITOD(1824279551 ^ 1824280813), value22);

							// Dynamic header fields. With prefix p, a column named pNote becomes a
							// plain string field named Note. The other prefix makes a one-key
							// object instead. Every column name must be at least two characters
							// long, or Substring throws ArgumentOutOfRangeException. Stripped
							// names must not repeat a key already in jObject3, because JObject.Add
							// throws on duplicates.
							for (int i = 0; i < oleDbDataReader.FieldCount; i++)
							{

								string name = oleDbDataReader.GetName(i);

								if (name.Substring(0, 2) == Resources.StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275168061))
								{

									jObject3.Add(name.Substring(2, name.Length - 2), Convert.ToString(oleDbDataReader[name]));

								}

								if (name.Substring(0, 2) == Resources.StringDecoder.urBtFrITOD(-217439239 ^ -217424997))
								{

									JObject value24 = new JObject
									{

										{

											Resources.StringDecoder.urBtFrITOD(-1482642865 ^ -1482641853),

											Convert.ToString(oleDbDataReader[name])

										}

									};

									jObject3.Add(name.Substring(2, name.Length - 2), value24);

								}

							}

						}

						// Each entry starts with a fixed 0-valued key, followed by a one-key
						// object built from a row column.
						jObject4.Add(Resources.StringDecoder.urBtFrITOD(1050486580 ^ 1050488294), 0);

						string value26 = Convert.ToString(oleDbDataReader[Resources.StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33205079)]);

						JObject value27 = new JObject
						{

							{

								Resources.StringDecoder.urBtFrITOD(951930285 ^ 951929249),

								value26

							}

						};

						jObject4.Add(Resources.StringDecoder.urBtFrITOD(149741408 ^ 149726998), value27);

						// TryLoadBill2 is called for each row with a row value and orgNumber. Its
						// return value does not change the entry.
						K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65408628), Convert.ToString(oleDbDataReader[Resources.StringDecoder.urBtFrITOD(-74199989 ^ -74193597)]), orgNumber, App.IntSettings.IntSettings2.PollIntervalMs);

						// ApiModel.StringSettings.RegionCode and EndpointUrl each supply a one-key
						// object per entry. The RegionCode object is added under two keys.
						string value29 = ApiModel.StringSettings.RegionCode;

						JObject value30 = new JObject
						{

							{

								Resources.StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15472285),

								value29

							}

						};

						jObject4.Add(Resources.StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19674468), value30);

						jObject4.Add(Resources.StringDecoder.urBtFrITOD(-810081490 ^ -810055896), value30);

						value29 = ApiModel.StringSettings.EndpointUrl;

						JObject value31 = new JObject
						{

							{

								Resources.StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668930126),

								value29

							}

						};

						jObject4.Add(Resources.StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19686376), value31);

						double firstValue = Convert.ToDouble(oleDbDataReader[Resources.StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454440762)]);

						double secondValue = Convert.ToDouble(oleDbDataReader[Resources.StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764894211)]);

						jObject4.Add(Resources.StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120625597), firstValue);

						jObject4.Add(Resources.StringDecoder.urBtFrITOD(-1833269755 ^ -1833284181), firstValue);

						jObject4.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(718374578)) ^ -718340538), secondValue);

						jObject4.Add(Resources.StringDecoder.urBtFrITOD(-1578886959 ^ -1579130005), secondValue);

						jObject4.Add(Resources.StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952902593), Resources.StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551369085));

						// Convert.ToString turns DBNull into an empty string. That is why the
						// optional fields below test for "", which skips both null and empty
						// columns.
						string text = Convert.ToString(oleDbDataReader[Resources.StringDecoder.urBtFrITOD(unchecked(-(718374578)) ^ -718388200)]);

						JObject value32 = new JObject
						{

							{

								Resources.StringDecoder.urBtFrITOD(~1518635174 ^ -1518636203),

								text

							}

						};

						jObject4.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695275976), value32);

						JObject value33 = new JObject
						{

							{

								Resources.StringDecoder.urBtFrITOD(2141654226 << 4 ^ -93271764),

								Resources.StringDecoder.urBtFrITOD(-982309192 ^ -982312570)

							}

						};

						jObject4.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100541213), value33);

						// thirdValue and the next column are written as doubles. Like the two
						// above, they must not be null.
						double thirdValue = Convert.ToDouble(oleDbDataReader[Resources.StringDecoder.urBtFrITOD(~-1508531829 ^ 1508520118)]);

						jObject4.Add(Resources.StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259728092), thirdValue);

						jObject4.Add(Resources.StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264249239), Convert.ToDouble(oleDbDataReader[Resources.StringDecoder.urBtFrITOD(1456900792 ^ 1456923764)]));

						text = Convert.ToString(oleDbDataReader[Resources.StringDecoder.urBtFrITOD(1241922757 ^ 1241928247)]);

						// This pair of fields is added only when the column is non-empty. The
						// second field of the pair comes from another column.
						if (text != "")
						{

							jObject4.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(1535323844)) ^ -1535333906), text);

							jObject4.Add(Resources.StringDecoder.urBtFrITOD(-459297281 ^ -459287279), Convert.ToString(oleDbDataReader[Resources.StringDecoder.urBtFrITOD(1295153676 ^ 1295143804)]));

						}

						// When non-empty, this column is wrapped in a one-key object.
						text = Convert.ToString(oleDbDataReader[Resources.StringDecoder.urBtFrITOD(~1518635174 ^ -1518659185)]);

						if (text != "")
						{

							JObject value36 = new JObject
							{

								{

									Resources.StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591026028),

									text

								}

							};

							jObject4.Add(Resources.StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15494133), value36);

						}

						text = Convert.ToString(oleDbDataReader[Resources.StringDecoder.urBtFrITOD(~1518635174 ^ -1518640031)]);

						jObject4.Add(Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967470168), text);

						jObject4.Add(Resources.StringDecoder.urBtFrITOD(-1375058067 ^ -1375044747), Resources.StringDecoder.urBtFrITOD(-1804364295 ^ -1804363881));

						jObject4.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551375227), Resources.StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631606594));

						jObject4.Add(Resources.StringDecoder.urBtFrITOD(-74199989 ^ -74225649), Resources.StringDecoder.urBtFrITOD(-810081490 ^ -810075132));

						// value37 wraps orgNumber and is added under three keys. The entry also
						// reuses the header's department and organisation objects.
						JObject value37 = new JObject
						{

							{

								Resources.StringDecoder.urBtFrITOD(1340944928 ^ 1340945964),

								orgNumber

							}

						};

						jObject4.Add(Resources.StringDecoder.urBtFrITOD(-958320926 ^ -958297458), value37);

						jObject4.Add(Resources.StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24621608), value37);

						jObject4.Add(Resources.StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264249073), Resources.StringDecoder.urBtFrITOD(unchecked(-(-788213537)) ^ 788223703));

						jObject4.Add(Resources.StringDecoder.urBtFrITOD(-122797193 ^ -122799771), value37);

						jObject4.Add(Resources.StringDecoder.urBtFrITOD(-1223389719 ^ -1223378047), Resources.StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19684482));

						jObject4.Add(Resources.StringDecoder.urBtFrITOD(-140707255 ^ -140724561), value19);

						jObject4.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100592985), value18);

						// One column of the row picks either a source-entry or an order-entry
						// link. Rows matching neither constant, and rows whose lookup finds
						// nothing, are still sent, but without link fields.
						if (oleDbDataReader[Resources.StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007037816)].ToString() == Resources.StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36261106))
						{

							// QuerySourceEntry fills the fields read just below. Reading them
							// before this call would give the previous row's lookup.
							this.QuerySourceEntry(oleDbDataReader[Resources.StringDecoder.urBtFrITOD(1164412270 ^ 1164443414)].ToString(), Convert.ToInt64(oleDbDataReader[Resources.StringDecoder.urBtFrITOD(-1375058067 ^ -1375060503)]), Convert.ToString(oleDbDataReader[Resources.StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138875266)]));

							if (this.sourceBillId != 0L)
							{

								value29 = this.linkText3;

								JObject value42 = new JObject
								{

									{

										Resources.StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298967084),

										value29

									}

								};

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(-845747266 ^ -845703254), value42);

								// A fixed link-type string and the source ids follow. sourceFormId
								// and sourceEntryId each appear under two keys.
								jObject4.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551330067), Resources.StringDecoder.urBtFrITOD(-958320926 ^ -958173704));

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(1508635977 ^ 1508610041), this.sourceFormId);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298933994), this.sourceBillId);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(-1223389719 ^ -1223676715), this.sourceEntryId);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(1889502137 ^ 1889405687), this.sourceSeq);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(425400566 ^ 425354686), this.sourceFormId);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(936446317 << 2 ^ -549103408), this.sourceEntryId);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(-788213537)) ^ 788509965), this.linkValue1);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100319487), this.linkValue2);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(751647727 ^ 751411597), this.linkText1);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(1560397665 ^ 1560632801), this.linkValue3);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(1241922757 ^ 1241687655), this.linkText2);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551137993), this.linkValue4);

								JArray jArray4 = new JArray();

								JObject jObject5 = new JObject();

								// QueryRates stores two rates in SessionState, and they are read
								// straight away. DiscountRate goes under two entry keys, and
								// TaxRate under one entry key and in the link record. Both are 0
								// when the rate query does not return exactly one row.
								this.QueryRates(this.sourceBillId, this.sourceEntryId);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643402633), (double)App.Records.SessionState.DiscountRate);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(1295153676 ^ 1295388536), (double)App.Records.SessionState.DiscountRate);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474782133), (double)App.Records.SessionState.TaxRate);

								// jObject5 is the only link record. It holds four fixed pairs, the
								// source bill and entry ids, the tax rate and secondValue, and is
								// wrapped in a one-element array.
								jObject5.Add(Resources.StringDecoder.urBtFrITOD(2141654226 << 4 ^ -93239494), Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967207662));

								jObject5.Add(Resources.StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626297799), Resources.StringDecoder.urBtFrITOD(586015962 ^ 585959374));

								jObject5.Add(Resources.StringDecoder.urBtFrITOD(-1401177042 ^ -1401174298), Resources.StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1884045729));

								jObject5.Add(Resources.StringDecoder.urBtFrITOD(-1066751833 ^ -1066740839), Resources.StringDecoder.urBtFrITOD(-549623992 << 4 ^ -204279912));

								jObject5.Add(Resources.StringDecoder.urBtFrITOD(1612404971 ^ 1612391245), this.sourceBillId);

								jObject5.Add(Resources.StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144103265), this.sourceEntryId);

								jObject5.Add(Resources.StringDecoder.urBtFrITOD(586015962 ^ 585931374), (double)App.Records.SessionState.TaxRate);

								jObject5.Add(Resources.StringDecoder.urBtFrITOD(1604961519 ^ 1604893191), secondValue);

								jArray4.Add(jObject5);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(-570659787 ^ -570683303), jArray4);

							}

						}

						else if (oleDbDataReader[Resources.StringDecoder.urBtFrITOD(unchecked(-(-1232592190)) ^ 1232578424)].ToString() == Resources.StringDecoder.urBtFrITOD(-936252426 ^ -936128792))
						{

							// The order branch mirrors the source branch. It reads the order
							// fields plus the sourceFormId and sourceEntryId that QueryOrderEntry
							// also fills, and gets its rates from QueryOrderRates.
							this.QueryOrderEntry(oleDbDataReader[Resources.StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883806331)].ToString(), Convert.ToInt64(oleDbDataReader[Resources.StringDecoder.urBtFrITOD(1787225619 ^ 1787206807)]), Convert.ToString(oleDbDataReader[Resources.StringDecoder.urBtFrITOD(1340944928 ^ 1340939048)]));

							if (this.orderBillId != 0L)
							{

								value29 = this.linkText3;

								JObject value44 = new JObject
								{

									{

										Resources.StringDecoder.urBtFrITOD(1269474787 ^ 1269473775),

										value29

									}

								};

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(1513663460 ^ 1513740272), value44);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275098239), Resources.StringDecoder.urBtFrITOD(-958320926 ^ -958198788));

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(-1578886959 ^ -1578868127), this.orderKey);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275152301), this.orderBillId);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(unchecked(922480922 - -296287536) ^ 1218465654), this.orderEntryId);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(-1025690180 ^ -1025721102), this.orderEntrySeq);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15560665), this.sourceFormId);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(1164412270 ^ 1164376074), this.sourceEntryId);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(1879443545 ^ 1879216757), this.linkValue1);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(~-1186437358 ^ 1186136751), this.linkValue2);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487778112), this.linkText1);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551205019), this.linkValue3);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(1314915865 ^ 1315216571), this.linkText2);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(1314915865 ^ 1315216603), this.linkValue4);

								JArray jArray5 = new JArray();

								JObject jObject6 = new JObject();

								// Must run before the rates are read, so they belong to this order
								// entry and not to an earlier row.
								this.QueryOrderRates(this.orderBillId, this.orderEntryId);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551509913), (double)App.Records.SessionState.DiscountRate);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(1897733698 << 4 ^ 299209044), (double)App.Records.SessionState.DiscountRate);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(1824279551 ^ 1824321363), (double)App.Records.SessionState.TaxRate);

								// jObject6 is the order link record, built in the same shape as
								// the source one but with order ids.
								jObject6.Add(Resources.StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222271592), Resources.StringDecoder.urBtFrITOD(-122797193 ^ -123018719));

								jObject6.Add(Resources.StringDecoder.urBtFrITOD(564799343 ^ 564877637), Resources.StringDecoder.urBtFrITOD(1740485071 ^ 1740181505));

								jObject6.Add(Resources.StringDecoder.urBtFrITOD(-1384095688 ^ -1384113424), Resources.StringDecoder.urBtFrITOD(~971459849 ^ -971238622));

								jObject6.Add(Resources.StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120624673), Resources.StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149654865));

								jObject6.Add(Resources.StringDecoder.urBtFrITOD(2141654226 << 4 ^ -93276538), this.orderBillId);

								jObject6.Add(Resources.StringDecoder.urBtFrITOD(539804118 ^ 539802114), this.orderEntryId);

								jObject6.Add(Resources.StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9328735), (double)App.Records.SessionState.TaxRate);

								jObject6.Add(Resources.StringDecoder.urBtFrITOD(1604961519 ^ 1604893191), secondValue);

								jArray5.Add(jObject6);

								jObject4.Add(Resources.StringDecoder.urBtFrITOD(420268606 << 5 ^ 563690412), jArray5);

							}

						}

						// Entry-level prefixed columns use the same two-character test with their
						// own pair of prefix strings, and are checked on every row. The same
						// length and duplicate-key rules apply within jObject4.
						for (int i = 0; i < oleDbDataReader.FieldCount; i++)
						{

							string text2 = oleDbDataReader.GetName(i);

							if (text2.Substring(0, 2) == Resources.StringDecoder.urBtFrITOD(1411227564 ^ 1411244886))
							{

								jObject4.Add(text2.Substring(2, text2.Length - 2), Convert.ToString(oleDbDataReader[text2]));

							}

							if (text2.Substring(0, 2) == Resources.StringDecoder.urBtFrITOD(-1384095688 ^ -1384112838))
							{

								JObject value46 = new JObject
								{

									{

										Resources.StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591026028),

										Convert.ToString(oleDbDataReader[text2])

									}

								};

								jObject4.Add(text2.Substring(2, text2.Length - 2), value46);

							}

						}

						jArray3.Add(jObject4);

					}

					// The entry array is attached after the loop. With zero detail rows, the array
					// is empty and the header has none of the first-row fields.
					jObject3.Add(Resources.StringDecoder.urBtFrITOD(1264330365 ^ 1264329195), jArray3);

					jObject2.Add(Resources.StringDecoder.urBtFrITOD(760075001 >> 2 ^ 190018326), jObject3);

					// The model is serialised without indentation, then one fixed substring is
					// replaced throughout the text before Save.
					string text3 = jObject2.ToString(Formatting.None, new JsonConverter[0]);

					text3 = text3.Replace(Resources.StringDecoder.urBtFrITOD(1241922757 ^ 1241924047), Resources.StringDecoder.urBtFrITOD(1508635977 ^ 1508608121));

					// Save returns JSON, and the success flag is read through a three-level path.
					// A missing level makes the indexer yield null and the next index throw
					// NullReferenceException rather than give false.
					string s = k3CloudApiClient.Save(formId, text3);

					JObject jObject7 = JObject.Parse(s);

					bool flag = jObject7[Resources.StringDecoder.urBtFrITOD(-1384095688 ^ -1384093738)][Resources.StringDecoder.urBtFrITOD(751647727 ^ 751647761)][Resources.StringDecoder.urBtFrITOD(-1401177042 ^ -1401179088)].Value<bool>();

					if (flag)
					{

						// On success, savedId and the first element of a returned array are read.
						// That array must be non-empty, or jArray6[0] throws. text4 from that
						// element goes between two fixed strings to form the Submit and Audit
						// payloads.
						int savedId = jObject7[Resources.StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626389507)][Resources.StringDecoder.urBtFrITOD(-1375058067 ^ -1375058633)].Value<int>();

						JArray jArray6 = JArray.Parse(jObject7[Resources.StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695261998)][Resources.StringDecoder.urBtFrITOD(-1549443950 ^ -1549450450)].ToString());

						string text4 = jArray6[0][Resources.StringDecoder.urBtFrITOD(1506986634 ^ 1506983334)].ToString();

						// Submit must succeed before Audit is called. Either failure returns false
						// after Save has already reported success, and nothing goes to Txterr or
						// TxtAbort here, so RunSync's own failure line is the only trace.
						JObject submitObj = JObject.Parse(k3CloudApiClient.Submit(formId, Resources.StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511310952) + text4 + Resources.StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36374378)));

						if (!submitObj[Resources.StringDecoder.urBtFrITOD(-1384095688 ^ -1384093738)][Resources.StringDecoder.urBtFrITOD(751647727 ^ 751647761)][Resources.StringDecoder.urBtFrITOD(-1401177042 ^ -1401179088)].Value<bool>())
						{

							return false;

						}

						JObject auditObj = JObject.Parse(k3CloudApiClient.Audit(formId, Resources.StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15473365) + text4 + Resources.StringDecoder.urBtFrITOD(672908641 ^ 672914109)));

						if (!auditObj[Resources.StringDecoder.urBtFrITOD(-1384095688 ^ -1384093738)][Resources.StringDecoder.urBtFrITOD(751647727 ^ 751647761)][Resources.StringDecoder.urBtFrITOD(-1401177042 ^ -1401179088)].Value<bool>())
						{

							return false;

						}

						// The success log line shows savedId and text4.
						Window.txtlog.Text = string.Concat(new object[]
						{

							Window.txtlog.Text,

							Resources.StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718685688),

							savedId,

							Resources.StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764927611),

							text4,

							Resources.StringDecoder.urBtFrITOD(1560397665 ^ 1560397167)

						});

						// When SessionState.IsPosted is true, the log scrolls to its end and tab 1
						// is shown after each successful bill.
						if (App.Records.SessionState.IsPosted)
						{

							Window.txtlog.Focus();

							Window.txtlog.Select(Window.txtlog.TextLength, 0);

							Window.txtlog.ScrollToCaret();

							Window.MainTabControl.SelectedIndex = 1;

						}

						return true;

					}

					// On a failed save, billNo is added to TxtAbort and the first error message
					// from the reply goes to Txterr. The error array must have at least one
					// element for jArray7[0].
					TextBox abortBox = Window.TxtAbort;

					abortBox.Text = abortBox.Text + billNo + Resources.StringDecoder.urBtFrITOD(-1804364295 ^ -1804363785);

					JArray jArray7 = JArray.Parse(jObject7[Resources.StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19679770)][Resources.StringDecoder.urBtFrITOD(936446317 << 2 ^ -549182902)][Resources.StringDecoder.urBtFrITOD(308656770 ^ 308654214)].ToString());

					string text7 = jArray7[0][Resources.StringDecoder.urBtFrITOD(1241922757 ^ 1241921233)].ToString();

					Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.urBtFrITOD(-758617702 ^ -758625974) + text7 + Resources.StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623807730);

					Window.Txterr.Focus();

					Window.Txterr.Select(Window.Txterr.TextLength, 0);

					Window.Txterr.ScrollToCaret();

					Window.MainTabControl.SelectedIndex = 2;

					// Tab 2 is selected so the new error line is visible before the loop moves on.
					return false;

				}

				// Reached when the login result is not 1.
				return false;

			}

		}

		/// <summary>
		/// Fetches two rates for one source entry and stores them in SessionState.DiscountRate and
		/// SessionState.TaxRate, which PushBill reads right after the call. Exactly one result row
		/// sets row[0] and row[1]; zero or several rows set both to 0. When login does not return
		/// 1, neither rate changes, so both keep the values from the previous call.
		/// </summary>
		private void QueryRates(long billId, long entryId)
		{

			K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(App.Records.SessionState.ServerAddress);

			string loge = k3CloudApiClient.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);

			int val = JObject.Parse(loge)[Resources.StringDecoder.urBtFrITOD(-1482642865 ^ -1482643367)].Value<int>();

			if (val == 1)
			{

				// Form, keys and the filter pieces are fixed strings. Only billId and entryId vary
				// between calls.
				string formId = Resources.StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845297116);

				string keys = Resources.StringDecoder.urBtFrITOD(unchecked(-666112423 - -1298223318) ^ 631872817);

				// The filter is built by concatenation. billId 1001 and entryId 2002 give the
				// first fixed piece, then 1001, then the second piece, then 2002.
				string value = Resources.StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9419543) + billId + Resources.StringDecoder.urBtFrITOD(1314915865 ^ 1314985891) + entryId;

				string fieldKeys = "";

				int orderOffSet = 0;

				int top = 0;

				int validFlag = 0;

				// The query object carries the form, keys and filter with an empty fieldKeys and
				// zero offset, top and valid-flag values.
				JObject value2 = new JObject
				{

					{

						Resources.StringDecoder.urBtFrITOD(1050486580 ^ 1050499440),

						formId

					},

					{

						Resources.StringDecoder.urBtFrITOD(-891464673 ^ -891475381),

						keys

					},

					{

						Resources.StringDecoder.urBtFrITOD(-958320926 ^ -958312312),

						value

					},

					{

						Resources.StringDecoder.urBtFrITOD(unchecked(-(-1232592190)) ^ 1232577464),

						fieldKeys

					},

					{

						Resources.StringDecoder.urBtFrITOD(-1076029917 ^ -1076008829),

						orderOffSet

					},

					{

						Resources.StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845412476),

						top

					},

					{

						Resources.StringDecoder.urBtFrITOD(1604961519 ^ 1604958753),

						validFlag

					}

				};

				string parameters = value2.ToString(Formatting.None, new JsonConverter[0]);

				// The code treats each inner list as one result row and reads its first two values
				// as doubles.
				List<List<object>> list = k3CloudApiClient.ExecuteBillQuery(parameters);

				int count = list.Count;

				// Exactly one row is required. A filter that matches several entries is treated
				// like no match.
				if (count == 1)
				{

					List<object> row = list[0];

					App.Records.SessionState.DiscountRate = Convert.ToDouble(row[0]);

					App.Records.SessionState.TaxRate = Convert.ToDouble(row[1]);

					return;

				}

				App.Records.SessionState.DiscountRate = 0.0;

				App.Records.SessionState.TaxRate = 0.0;

			}

		}

		/// <summary>
		/// Same as QueryRates, but with an order-side form, keys and filter. PushBill calls it with
		/// the orderBillId and orderEntryId left by QueryOrderEntry.
		/// </summary>
		private void QueryOrderRates(long billId, long entryId)
		{

			K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(App.Records.SessionState.ServerAddress);

			string loge = k3CloudApiClient.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);

			int val = JObject.Parse(loge)[Resources.StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591024498)].Value<int>();

			if (val == 1)
			{

				string formId = Resources.StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643580693);

				string keys = Resources.StringDecoder.urBtFrITOD(unchecked(-(-1922514242)) ^ 1922277360);

				// The filter places billId and entryId between fixed pieces, as in QueryRates.
				string value = Resources.StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2006978766) + billId + Resources.StringDecoder.urBtFrITOD(1822474088 ^ 219201099 ^ 1638994073) + entryId;

				string fieldKeys = "";

				int orderOffSet = 0;

				int top = 0;

				int validFlag = 0;

				JObject value2 = new JObject
				{

					{

						Resources.StringDecoder.urBtFrITOD(1824279551 ^ 1824273851),

						formId

					},

					{

						Resources.StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100541673),

						keys

					},

					{

						Resources.StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734193014),

						value

					},

					{

						Resources.StringDecoder.urBtFrITOD(751647727 ^ 751650153),

						fieldKeys

					},

					{

						Resources.StringDecoder.urBtFrITOD(-1223389719 ^ -1223363767),

						orderOffSet

					},

					{

						Resources.StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144103951),

						top

					},

					{

						Resources.StringDecoder.urBtFrITOD(unchecked(-(-1232592190)) ^ 1232577520),

						validFlag

					}

				};

				string parameters = value2.ToString(Formatting.None, new JsonConverter[0]);

				List<List<object>> list = k3CloudApiClient.ExecuteBillQuery(parameters);

				int count = list.Count;

				// One row sets both rates; zero or several rows set both to 0.
				if (count == 1)
				{

					List<object> row = list[0];

					App.Records.SessionState.DiscountRate = Convert.ToDouble(row[0]);

					App.Records.SessionState.TaxRate = Convert.ToDouble(row[1]);

					return;

				}

				App.Records.SessionState.DiscountRate = 0.0;

				App.Records.SessionState.TaxRate = 0.0;

			}

		}

		/// <summary>
		/// Looks up one source entry by bill number, entry sequence and item number, and leaves the
		/// result in eleven fields. Exactly one result row fills them from row[0] to row[10]; any
		/// other count resets all eleven, so sourceBillId 0 means not found. The order fields are
		/// never written. A failed login writes nothing, so the previous lookup's values stay.
		/// </summary>
		private void QuerySourceEntry(string billNo, long entrySeq, string itemNumber)
		{

			K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(App.Records.SessionState.ServerAddress);

			string loge = k3CloudApiClient.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);

			int val = JObject.Parse(loge)[Resources.StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149433009)].Value<int>();

			if (val == 1)
			{

				string formId = Resources.StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 727957673);

				string keys = Resources.StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764638727);

				// billNo and itemNumber go into the filter as given, between four fixed strings,
				// and entrySeq goes in as its decimal digits.
				string value = Resources.StringDecoder.urBtFrITOD(1241922757 ^ 1241686465) + billNo + Resources.StringDecoder.urBtFrITOD(751647727 ^ 751614501) + entrySeq + Resources.StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626291739) + itemNumber + Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967513552);

				string fieldKeys = "";

				int orderOffSet = 0;

				int top = 0;

				int validFlag = 0;

				JObject value2 = new JObject
				{

					{

						Resources.StringDecoder.urBtFrITOD(-1025690180 ^ -1025684488),

						formId

					},

					{

						Resources.StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626363321),

						keys

					},

					{

						Resources.StringDecoder.urBtFrITOD(1889502137 ^ 1889533395),

						value

					},

					{

						Resources.StringDecoder.urBtFrITOD(-1804364295 ^ -1804342401),

						fieldKeys

					},

					{

						Resources.StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247466052),

						orderOffSet

					},

					{

						Resources.StringDecoder.urBtFrITOD(1295153676 ^ 1295123638),

						top

					},

					{

						Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967516534),

						validFlag

					}

				};

				string parameters = value2.ToString(Formatting.None, new JsonConverter[0]);

				// Result rows are read by position only, so the keys string and the indexes below
				// must change together.
				List<List<object>> list = k3CloudApiClient.ExecuteBillQuery(parameters);

				int count = list.Count;

				if (count == 1)
				{

					List<object> row = list[0];

					// row[0] to row[3] fill sourceBillId, sourceFormId, sourceEntryId and
					// sourceSeq. The remaining seven values feed the shared link fields.
					this.sourceBillId = Convert.ToInt64(row[0]);

					this.sourceFormId = Convert.ToString(row[1]);

					this.sourceEntryId = Convert.ToInt64(row[2]);

					this.sourceSeq = Convert.ToInt64(row[3]);

					this.linkValue1 = Convert.ToInt64(row[4]);

					this.linkValue2 = Convert.ToInt64(row[5]);

					this.linkText2 = Convert.ToString(row[6]);

					this.linkValue4 = Convert.ToInt64(row[7]);

					this.linkText3 = Convert.ToString(row[8]);

					this.linkText1 = Convert.ToString(row[9]);

					this.linkValue3 = Convert.ToInt64(row[10]);

					return;

				}

				// No single row was found, so every field written above is reset. Callers testing
				// sourceBillId then see 0.
				this.sourceBillId = 0L;

				this.sourceFormId = "";

				this.sourceEntryId = 0L;

				this.sourceSeq = 0L;

				this.linkValue1 = 0L;

				this.linkValue2 = 0L;

				this.linkText3 = "";

				this.linkValue3 = 0L;

				this.linkText1 = "";

				this.linkText2 = "";

				this.linkValue4 = 0L;

			}

		}

		/// <summary>
		/// Order-side counterpart of QuerySourceEntry. One result row fills orderBillId,
		/// orderEntryId and the shared link fields from row[0] to row[10], including sourceFormId
		/// and sourceEntryId. Any other count resets all thirteen fields, so orderBillId 0 means
		/// not found. sourceBillId and sourceSeq are never written, and a failed login writes
		/// nothing.
		/// </summary>
		private void QueryOrderEntry(string billNo, long entrySeq, string itemNumber)
		{

			K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(App.Records.SessionState.ServerAddress);

			string loge = k3CloudApiClient.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);

			int val = JObject.Parse(loge)[Resources.StringDecoder.urBtFrITOD(-217439239 ^ -217439761)].Value<int>();

			if (val == 1)
			{

				string formId = Resources.StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511430962);

				string keys = Resources.StringDecoder.urBtFrITOD(751647727 ^ 751411047);

				// The filter joins billNo, entrySeq and itemNumber between four fixed strings, as
				// in QuerySourceEntry.
				string value = Resources.StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548872111) + billNo + Resources.StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087934894) + entrySeq + Resources.StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895182200) + itemNumber + Resources.StringDecoder.urBtFrITOD(2141654226 << 4 ^ -93288620);

				string fieldKeys = "";

				int orderOffSet = 0;

				int top = 0;

				int validFlag = 0;

				JObject value2 = new JObject
				{

					{

						Resources.StringDecoder.urBtFrITOD(unchecked(-(718374578)) ^ -718403830),

						formId

					},

					{

						Resources.StringDecoder.urBtFrITOD(~-1508531829 ^ 1508515872),

						keys

					},

					{

						Resources.StringDecoder.urBtFrITOD(-1804364295 ^ -1804342381),

						value

					},

					{

						Resources.StringDecoder.urBtFrITOD(unchecked(-(1535323844)) ^ -1535332422),

						fieldKeys

					},

					{

						Resources.StringDecoder.urBtFrITOD(-1770644296 ^ -1770626536),

						orderOffSet

					},

					{

						Resources.StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551376561),

						top

					},

					{

						Resources.StringDecoder.urBtFrITOD(-936252426 ^ -936274632),

						validFlag

					}

				};

				string parameters = value2.ToString(Formatting.None, new JsonConverter[0]);

				List<List<object>> list = k3CloudApiClient.ExecuteBillQuery(parameters);

				int count = list.Count;

				if (count == 1)
				{

					List<object> row = list[0];

					this.orderBillId = Convert.ToInt64(row[0]);

					this.orderEntryId = Convert.ToInt64(row[1]);

					// These two are copied from the arguments, so they echo the lookup inputs and
					// not the result row.
					this.orderEntrySeq = entrySeq;

					this.orderKey = billNo;

					this.linkText1 = Convert.ToString(row[2]);

					this.linkValue1 = Convert.ToInt64(row[3]);

					this.linkValue2 = Convert.ToInt64(row[4]);

					this.linkValue3 = Convert.ToInt64(row[5]);

					this.sourceFormId = Convert.ToString(row[6]);

					this.sourceEntryId = Convert.ToInt64(row[7]);

					this.linkText2 = Convert.ToString(row[8]);

					this.linkValue4 = Convert.ToInt64(row[9]);

					this.linkText3 = Convert.ToString(row[10]);

					return;

				}

				// The reset covers every field the success branch writes, including the shared
				// sourceFormId and sourceEntryId.
				this.orderBillId = 0L;

				this.orderEntryId = 0L;

				this.orderEntrySeq = 0L;

				this.orderKey = "";

				this.linkText1 = "";

				this.linkValue1 = 0L;

				this.linkValue2 = 0L;

				this.linkValue3 = 0L;

				this.sourceFormId = "";

				this.sourceEntryId = 0L;

				this.linkText2 = "";

				this.linkValue4 = 0L;

				this.linkText3 = "";

			}

		}

	}

}
