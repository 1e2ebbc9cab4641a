/*
 * Copies bill lines from a local OLE DB database into the ERP through K3CloudApiClient, and
 * updates the host form's labels, text boxes, tabs and progress bar as it goes. RunSync first
 * checks that a local query returns the expected columns. When SessionState.IsApproved is set, it
 * then checks that referenced records and source lines exist in the ERP. Finally it reads the list
 * of documents and calls SaveBill once per row. SaveBill reads that document's lines, builds one
 * JSON save request and saves, submits and audits it. The source lookups and rate loaders leave
 * their results in instance fields or SessionState, and the caller reads those values right after
 * the call.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Kingdee.BOS.WebApi.Client;
using System.Data;
using System.Data.OleDb;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.VisualBasic;
using App.Records;
using ApiModel;
using K3Cloud.Integration;
using App.IntSettings;
using Resources;

namespace BillSync6
{
	/// <summary>
	/// Keeps no state between runs except the lookup results below, which each Lookup method
	/// overwrites and its caller reads right after the call returns.
	/// </summary>
	internal sealed class BillSyncWorker
	{
		/// <summary>
		/// Maps each expected column name to a slot index. It is static, so it is built on first
		/// use and then shared by every instance for the life of the process.
		/// </summary>
		private static Dictionary<string, int> columnLookup;

		/// <summary>
		/// Set by both lookups: from result column 8 in LookupFirstSource and from column 2 in
		/// LookupSecondSource. It keeps its old value when the login type is not 1.
		/// </summary>
		private string sourceRefText;

		/// <summary>
		/// Set from result column 1 by LookupFirstSource and from column 6 by LookupSecondSource.
		/// Both branches in SaveBill write it into the entry.
		/// </summary>
		private string sourceBillNo;

		/// <summary>
		/// Holds the bill number passed to LookupSecondSource, set whether or not a matching row
		/// was found.
		/// </summary>
		private string secondSourceBillNo;

		/// <summary>
		/// The number sent as the line's source reference. It comes from column 7 of the first
		/// lookup or column 8 of the second.
		/// </summary>
		private string sourceNumber;

		/// <summary>
		/// Set from column 4 by the first lookup and from column 3 by the second.
		/// </summary>
		private long sourceRefId1;

		/// <summary>
		/// Set from column 5 by the first lookup and from column 4 by the second.
		/// </summary>
		private long sourceRefId2;

		/// <summary>
		/// Set from column 6 by the first lookup and from column 5 by the second.
		/// </summary>
		private long sourceRefId3;

		/// <summary>
		/// A non-zero value means LookupFirstSource found exactly one row. Zero means it found no
		/// match or several matches. Callers test only this field to decide whether to use the
		/// rest.
		/// </summary>
		private long firstSourceId;

		/// <summary>
		/// Set from column 2 by the first lookup and from column 7 by the second.
		/// LoadFirstSourceRates also uses it as its second id.
		/// </summary>
		private long sourceEntryId;

		/// <summary>
		/// Written only by LookupFirstSource, from column 3. LookupSecondSource leaves it
		/// unchanged.
		/// </summary>
		private long sourceLinkId;

		/// <summary>
		/// A non-zero value means LookupSecondSource found exactly one row. It is the test SaveBill
		/// and RunSync use for the second kind of source.
		/// </summary>
		private long secondSourceId;

		/// <summary>
		/// Set from column 1 by the second lookup. It is passed to LoadSecondSourceRates and
		/// written into the link object.
		/// </summary>
		private long secondSourceEntryId;

		/// <summary>
		/// Copies the entryId argument of LookupSecondSource, even when no row matched.
		/// </summary>
		private long secondSourceLineId;

		/// <summary>
		/// The form whose controls this class reads and writes. It must be set before RunSync or
		/// SaveBill run, because both use it without a null check.
		/// </summary>
		public K3Cloud数据接口.MainForm Host;

		/// <summary>
		/// Runs in three phases, and each phase can stop the run early. First a column check of the
		/// local query, then optional ERP existence checks, then the main loop that calls SaveBill
		/// per document row. Each phase opens its own connection from SessionState.ServerVersion
		/// and disposes it in a finally block, including on an early return.
		/// </summary>
		public void RunSync()
		{
			int recordCount = 0;

			double elapsedSeconds = 0d;

			DateTime startTime = default(DateTime);

			bool isValid;

			// Holds one flag per expected column slot. Only slots 0 to 10 and 12 to 22 are ever
			// set or reported.
			bool[] columnFound = new bool[26];

			// Stops before touching the form or the database when more than 10 rows are counted
			// and flag 25 is off. For example, RowCount 11 with the flag false shows the warning
			// and returns, while RowCount 10 goes on.
			if (SessionState.RowCount > 10 && !SessionState.ValidFlags[25])
			{
				MessageBox.Show(StringDecoder.urBtFrITOD(1164412270 ^ 1164412270), StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591024964), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

				return;
			}

			startTime = DateTime.Now;

			// Clears both text boxes so that this run's messages do not mix with those of an
			// earlier run.
			Host.Lb.Visible = true;
			Host.Lb.Text = StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15471293);
			Host.Txterr.Text = "";

			Host.txtlog.Text = "";

			Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(-1944616155 ^ -1944848219);
			Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(-810081490 ^ -810081418);

			// Refresh forces a repaint now, because the UI thread is busy until this method
			// returns.
			Host.Txterr.Refresh();

			Host.txtlog.Text = Host.txtlog.Text + StringDecoder.urBtFrITOD(~1518635174 ^ -1518400295);
			Host.txtlog.Text = Host.txtlog.Text + StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883824219);

			Host.txtlog.Refresh();

			// Starts true and is cleared by any missing column. It is reused later for the ERP
			// checks.
			isValid = true;

			Host.Lb.Refresh();

			Host.Refresh();

			OleDbConnection connection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));

			string sql;

			OleDbCommand command;

			OleDbDataReader reader;

			DataTable table;

			bool found;

			string value;

			try
			{
				connection.Open();

				// The query is assembled from decoded fragments with SessionState.ClientVersion
				// spliced in the middle. It is run here only to read the result's column names.
				sql = StringDecoder.urBtFrITOD(1456900792 ^ 1456899284);
				sql = sql + StringDecoder.urBtFrITOD(-1375058067 ^ -1375057431) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-459297281 ^ -459299991);

				command = new OleDbCommand(Convert.ToString(sql), connection);

				// A CommandTimeout of 0 lets the OLE DB command wait without a time limit.
				command.CommandTimeout = 0;

				reader = command.ExecuteReader();

				table = new DataTable();

				// Loading into a DataTable makes the column schema available through
				// table.Columns, even when the query returns no rows.
				table.Load(reader);

				for (int i = 0; i <= table.Columns.Count - 1; i++)
				{
					string columnName = table.Columns[i].ColumnName;

					if (columnName != null)
					{
						// Builds the name-to-slot map only once. Later runs reuse the same 22
						// entries.
						if (columnLookup == null)
						{
							Dictionary<string, int> dictionary = new Dictionary<string, int>(22);

							dictionary.Add(StringDecoder.urBtFrITOD(936446317 << 2 ^ -549172436), 0);
							dictionary.Add(StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136592831), 1);
							dictionary.Add(StringDecoder.urBtFrITOD(unchecked(-(718374578)) ^ -718399514), 2);
							dictionary.Add(StringDecoder.urBtFrITOD(1411227564 ^ 1411248412), 3);
							dictionary.Add(StringDecoder.urBtFrITOD(951930285 ^ 951936165), 4);
							dictionary.Add(StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895300196), 5);
							dictionary.Add(StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222198976), 6);
							dictionary.Add(StringDecoder.urBtFrITOD(-908130927 ^ -908104867), 7);
							dictionary.Add(StringDecoder.urBtFrITOD(-891464673 ^ -891471159), 8);
							dictionary.Add(StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264193399), 9);
							dictionary.Add(StringDecoder.urBtFrITOD(1321775076 ^ 1321767602), 10);
							dictionary.Add(StringDecoder.urBtFrITOD(446273902 ^ 446298012), 11);
							dictionary.Add(StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883818355), 12);
							dictionary.Add(StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007014922), 13);
							dictionary.Add(StringDecoder.urBtFrITOD(-891464673 ^ -891471135), 14);
							dictionary.Add(StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551468145), 15);
							dictionary.Add(StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005623320), 16);
							dictionary.Add(StringDecoder.urBtFrITOD(1050486580 ^ 1050500528), 17);
							dictionary.Add(StringDecoder.urBtFrITOD(-1461891257 ^ -1461903275), 18);
							dictionary.Add(StringDecoder.urBtFrITOD(564799343 ^ 564833831), 19);
							dictionary.Add(StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668916232), 20);
							dictionary.Add(StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845407622), 21);
							columnLookup = dictionary;
						}

						int index;

						// Column names not in the map are ignored, so extra columns in the query
						// do no harm.
						if (columnLookup.TryGetValue(columnName, out index))
						{
							// Lookup indexes 0 to 10 set the flag slot with the same number.
							// Indexes 11 to 21 set slots 12 to 22, one higher. For example, the
							// entry mapped to 11 marks slot 12.
							switch (index)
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
				}

				// Reports every expected column that was not found, not just the first one. A
				// missing slot appends its own decoded message and clears isValid. Slots without a
				// case, such as 11 or 23, never affect the result.
				for (int i = 0; i <= columnFound.Length - 1; i++)
				{
					if (!columnFound[i])
					{
						switch (i)
						{
							case 0:
								Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(308656770 ^ 308663708);
								isValid = false;
								break;
							case 1:
								Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(-1461891257 ^ -1461903359);
								isValid = false;
								break;
							case 2:
								Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(~-1186437358 ^ 1186461571);
								isValid = false;
								break;
							case 3:
								Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247470454);
								isValid = false;
								break;
							case 4:
								Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(unchecked(-(1535323844)) ^ -1535313752);
								isValid = false;
								break;
							case 5:
								Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(-891464673 ^ -891470881);
								isValid = false;
								break;
							case 6:
								Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262156184);
								isValid = false;
								break;
							case 7:
								Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(564799343 ^ 564811645);
								isValid = false;
								break;
							case 8:
								Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(1508635977 ^ 1508607349);
								isValid = false;
								break;
							case 9:
								Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264193457);
								isValid = false;
								break;
							case 10:
								Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 727826141);
								isValid = false;
								break;
							case 12:
								Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(420268606 << 5 ^ 563689336);
								isValid = false;
								break;
							case 13:
								Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33204387);
								isValid = false;
								break;
							case 14:
								Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623811492);
								isValid = false;
								break;
							case 15:
								Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247465480);
								isValid = false;
								break;
							case 16:
								Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(1321775076 ^ 1321742624);
								isValid = false;
								break;
							case 17:
								Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(unchecked(-(-1035356050)) ^ 1035352072);
								isValid = false;
								break;
							case 18:
								Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(-74199989 ^ -74206323);
								isValid = false;
								break;
							case 19:
								Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735725090);
								isValid = false;
								break;
							case 20:
								Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631634042);
								isValid = false;
								break;
							case 21:
								Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(~1518635174 ^ -1518663625);
								isValid = false;
								break;
							case 22:
								Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(-845747266 ^ -845742530);
								isValid = false;
								break;
						}
					}
				}

				// Releases the table and reader before the finally block disposes the connection.
				table.Dispose();

				reader.Close();
			}
			finally
			{
				if (connection != null)
				{
					((IDisposable)connection).Dispose();
				}
			}

			// A missing column ends the run after a message box. The method clears the label and
			// selects tab 2, the tab it selects elsewhere when it reports errors.
			if (!isValid)
			{
				Interaction.MsgBox(StringDecoder.urBtFrITOD(1314915865 ^ 1314916627), MsgBoxStyle.OkOnly, StringDecoder.urBtFrITOD(378943817 ^ 378943853));

				Host.Lb.Text = "";
				Host.Lb.Refresh();

				Host.MainTabControl.SelectedIndex = 2;

				Host.Refresh();

				return;
			}

			// Resets the flag, so only the ERP checks below decide whether this second gate fails.
			isValid = true;

			// The ERP existence checks run only when SessionState.IsApproved is true. Otherwise
			// the method goes straight to saving.
			if (SessionState.IsApproved)
			{
				connection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));

				try
				{
					connection.Open();

					sql = StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138913788);
					sql = sql + StringDecoder.urBtFrITOD(1889502137 ^ 1889504485) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120636989);

					command = new OleDbCommand(Convert.ToString(sql), connection);

					// The first of six check queries on the same connection. Each reader is closed
					// before the next command text is set, because the command cannot open a new
					// reader while one is open.
					reader = command.ExecuteReader();

					Host.Lb.Text = StringDecoder.urBtFrITOD(unchecked(-(-222785620)) ^ 222818298);
					Host.Lb.Refresh();

					while (reader.Read())
					{
						// DoEvents keeps the form responsive between ERP round trips.
						Application.DoEvents();

						// Asks the ERP whether a record exists, using a decoded form key and two
						// columns of the row. The last argument comes from
						// IntSettings2.TimeoutSeconds.
						found = ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(-1833269755 ^ -1833261833), Convert.ToString(reader[StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631639094)]), Convert.ToString(reader[StringDecoder.urBtFrITOD(-217439239 ^ -217399917)]), IntSettings2.TimeoutSeconds);

						// A miss is logged and the loop goes on, so one pass lists every missing
						// record, not just the first.
						if (!found)
						{
							Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(~1518635174 ^ -1518634311) + Convert.ToString(reader[StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548799195)]) + StringDecoder.urBtFrITOD(-1401177042 ^ -1401216020);

							Host.Txterr.Refresh();

							Host.MainTabControl.SelectedIndex = 2;

							Host.Txterr.Focus();
							Host.Txterr.Select(Host.Txterr.TextLength, 0);
							Host.Txterr.ScrollToCaret();

							isValid = false;

							Application.DoEvents();
						}
					}

					reader.Close();

					sql = StringDecoder.urBtFrITOD(672908641 ^ 672881303);
					sql = sql + StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718684598) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(1604961519 ^ 1604931533);

					command.CommandText = Convert.ToString(sql);

					reader = command.ExecuteReader();

					Host.Lb.Text = StringDecoder.urBtFrITOD(-1482642865 ^ -1482638023);
					Host.Lb.Refresh();

					while (reader.Read())
					{
						Application.DoEvents();

						// This second check passes the literal 1 as its last argument where the
						// other checks pass IntSettings2 values.
						found = ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(308656770 ^ 308653316), Convert.ToString(reader[StringDecoder.urBtFrITOD(-1223389719 ^ -1223367913)]), Convert.ToString(reader[StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548799215)]), 1);

						if (!found)
						{
							Host.Txterr.Text = Host.Txterr.Text + Convert.ToString(reader[StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623828994)]) + StringDecoder.urBtFrITOD(-1549443950 ^ -1549455766);

							Host.Txterr.Refresh();

							Host.Txterr.Focus();
							Host.Txterr.Select(Host.Txterr.TextLength, 0);
							Host.Txterr.ScrollToCaret();

							isValid = false;

							Application.DoEvents();
						}
					}

					reader.Close();

					sql = StringDecoder.urBtFrITOD(unchecked(-666112423 - -1298223318) ^ 632135425);
					sql = sql + StringDecoder.urBtFrITOD(629256133 + -1749863140 ^ -1120605251) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(780298172 - -225344164 ^ 1005621506);

					command.CommandText = Convert.ToString(sql);

					reader = command.ExecuteReader();

					Host.Lb.Text = StringDecoder.urBtFrITOD(-1549443950 ^ -1549455592);

					Host.Lb.Refresh();

					while (reader.Read())
					{
						Application.DoEvents();

						// This check uses QueryFirstValue instead of TryLoadBill2. An empty string
						// back counts as not found.
						value = ErpGateway.QueryFirstValue(Convert.ToString(reader[StringDecoder.urBtFrITOD(564799343 ^ 564808159)]), StringDecoder.urBtFrITOD(1269474787 ^ 1269487231), Convert.ToString(reader[StringDecoder.urBtFrITOD(1506986634 ^ 1506956512)]));

						if (value == "")
						{
							Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(1241922757 ^ 1241919781) + Convert.ToString(reader[StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718708826)]) + StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138890032);

							Host.Txterr.Refresh();

							Host.Txterr.Focus();
							Host.Txterr.Select(Host.Txterr.TextLength, 0);
							Host.Txterr.ScrollToCaret();

							isValid = false;

							Application.DoEvents();
						}
					}

					reader.Close();

					sql = StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259681152);

					sql = sql + StringDecoder.urBtFrITOD(-1833269755 ^ -1833268903) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-1967494588 ^ -1967514026);

					command.CommandText = Convert.ToString(sql);

					reader = command.ExecuteReader();

					Host.Lb.Text = StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19550604);

					Host.Lb.Refresh();

					while (reader.Read())
					{
						Application.DoEvents();

						// The fourth check passes IntSettings2.aurp2kQuyg as its last argument.
						found = ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(1651179206 ^ 1651173118), Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33210121)]), Convert.ToString(reader[StringDecoder.urBtFrITOD(-810081490 ^ -810042044)]), IntSettings2.aurp2kQuyg);

						if (!found)
						{
							Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(-217439239 ^ -217436647) + Convert.ToString(reader[StringDecoder.urBtFrITOD(~-1186437358 ^ 1186440635)]) + StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33200659);

							Host.Txterr.Refresh();

							Host.Txterr.Focus();
							Host.Txterr.Select(Host.Txterr.TextLength, 0);
							Host.Txterr.ScrollToCaret();

							isValid = false;

							Application.DoEvents();
						}
					}

					reader.Close();

					sql = StringDecoder.urBtFrITOD(672908641 ^ 672883749);
					sql = sql + StringDecoder.urBtFrITOD(463176879 ^ 463178739) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626360727);

					command.CommandText = Convert.ToString(sql);

					reader = command.ExecuteReader();

					Host.Lb.Text = StringDecoder.urBtFrITOD(1740485071 ^ 1740490089);

					Host.Lb.Refresh();

					while (reader.Read())
					{
						Application.DoEvents();

						// The fifth check passes IntSettings2.PollIntervalMs as its last argument,
						// the same value SaveBill uses for its per-line call.
						found = ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(1513663460 ^ 1513668036), Convert.ToString(reader[StringDecoder.urBtFrITOD(936446317 << 2 ^ -549188420)]), Convert.ToString(reader[StringDecoder.urBtFrITOD(-1076029917 ^ -1076000695)]), IntSettings2.PollIntervalMs);

						if (!found)
						{
							Host.Txterr.Text = unchecked(Host.Txterr.Text + StringDecoder.urBtFrITOD(-(-222785620) ^ 222789044) + Convert.ToString(reader[StringDecoder.urBtFrITOD(-1386725872 + -1758807913 ^ 1149427631)]) + StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19675458));

							Host.Txterr.Refresh();

							Host.Txterr.Focus();
							Host.Txterr.Select(Host.Txterr.TextLength, 0);
							Host.Txterr.ScrollToCaret();

							isValid = false;

							Application.DoEvents();
						}
					}

					reader.Close();

					sql = StringDecoder.urBtFrITOD(-908130927 ^ -908166059);
					sql = sql + StringDecoder.urBtFrITOD(1506986634 ^ 1506985430) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-1833269755 ^ -1833302283);

					command.CommandText = Convert.ToString(sql);

					reader = command.ExecuteReader();

					Host.Lb.Text = StringDecoder.urBtFrITOD(420268606 << 5 ^ 563726040);

					Host.Lb.Refresh();

					while (reader.Read())
					{
						// A type column chooses which source lookup to run. Rows that match
						// neither decoded value are not checked at all.
						if (reader[StringDecoder.urBtFrITOD(unchecked(-(1591876197)) ^ -1591894051)].ToString() == StringDecoder.urBtFrITOD(-1833269755 ^ -1833173997))
						{
							// Fills the first-kind source fields on this instance. SaveBill later
							// runs the same lookup again for each line, so values set here are
							// overwritten.
							this.LookupFirstSource(reader[StringDecoder.urBtFrITOD(-1401177042 ^ -1401174442)].ToString(), Convert.ToInt64(reader[StringDecoder.urBtFrITOD(1295153676 ^ 1295122568)]), reader[StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 727820987)].ToString());

							// Zero means the ERP returned no single matching source line. The
							// message is built from three columns of the row.
							if (this.firstSourceId == 0L)
							{
								string[] parts = new string[8];
								parts[0] = Host.Txterr.Text;
								parts[1] = StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36402606);
								parts[2] = Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120624985)]);
								parts[3] = StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33290355);
								parts[4] = Convert.ToString(reader[StringDecoder.urBtFrITOD(760075001 >> 2 ^ 189992646)]);
								parts[5] = StringDecoder.urBtFrITOD(1508635977 ^ 1508544371);
								parts[6] = Convert.ToString(reader[StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19674992)]);
								parts[7] = StringDecoder.urBtFrITOD(-12474357 ^ -12506819);
								Host.Txterr.Text = string.Concat(parts);

								Host.Txterr.Refresh();
								Host.MainTabControl.SelectedIndex = 2;

								Host.Txterr.Focus();
								Host.Txterr.Select(Host.Txterr.TextLength, 0);
								Host.Txterr.ScrollToCaret();

								isValid = false;

								Application.DoEvents();
							}
						}
						else if (reader[StringDecoder.urBtFrITOD(-1833269755 ^ -1833239485)].ToString() == StringDecoder.urBtFrITOD(-1014904730 ^ -1015003022))
						{
							// Runs the second-kind lookup with the same three columns as the first
							// branch, but with different decoded column names.
							this.LookupSecondSource(reader[StringDecoder.urBtFrITOD(1824279551 ^ 1824272775)].ToString(), Convert.ToInt64(reader[StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474761117)]), reader[StringDecoder.urBtFrITOD(564799343 ^ 564792935)].ToString());

							if (this.secondSourceId == 0L)
							{
								string[] parts = new string[8];
								parts[0] = Host.Txterr.Text;
								parts[1] = StringDecoder.urBtFrITOD(-1076029917 ^ -1076007835);
								parts[2] = Convert.ToString(reader[StringDecoder.urBtFrITOD(420268606 << 5 ^ 563690886)]);
								parts[3] = StringDecoder.urBtFrITOD(1456900792 ^ 1456926912);
								parts[4] = Convert.ToString(reader[StringDecoder.urBtFrITOD(1508635977 ^ 1508609841)]);
								parts[5] = StringDecoder.urBtFrITOD(unchecked(-(-788213537)) ^ 788246025);
								parts[6] = Convert.ToString(reader[StringDecoder.urBtFrITOD(-1375058067 ^ -1375060503)]);
								parts[7] = StringDecoder.urBtFrITOD(437428798 ^ 437396232);
								Host.Txterr.Text = string.Concat(parts);

								Host.Txterr.Refresh();
								Host.MainTabControl.SelectedIndex = 2;

								Host.Txterr.Focus();
								Host.Txterr.Select(Host.Txterr.TextLength, 0);
								Host.Txterr.ScrollToCaret();

								isValid = false;

								Application.DoEvents();
							}
						}
					}

					reader.Close();

					// Any failed check stops the run here. The return is inside the try block, so
					// the finally block still disposes the connection.
					if (!isValid)
					{
						Host.Lb.Text = "";

						Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100554093);

						Host.Txterr.Refresh();

						Host.Txterr.Focus();
						Host.Txterr.Select(Host.Txterr.TextLength, 0);
						Host.Txterr.ScrollToCaret();

						Interaction.MsgBox(StringDecoder.urBtFrITOD(2141654226 << 4 ^ -93273378), MsgBoxStyle.OkOnly, StringDecoder.urBtFrITOD(2141654226 << 4 ^ -93270780));

						Host.MainTabControl.SelectedIndex = 2;

						return;
					}

					command.Dispose();
				}
				finally
				{
					if (connection != null)
					{
						((IDisposable)connection).Dispose();
					}
				}
			}

			// Resets the abort text before saving starts. SaveBill appends a bill number to it for
			// each rejected save.
			Host.TxtAbort.Text = StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454448356);

			Host.MainTabControl.SelectedIndex = 1;

			connection = new OleDbConnection(SessionState.ServerVersion);

			try
			{
				connection.Open();

				// The document list query is built from four more decoded fragments around
				// SessionState.ClientVersion.
				sql = StringDecoder.urBtFrITOD(1508635977 ^ 1508544291) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(1269474787 ^ 1269477389);
				sql += StringDecoder.urBtFrITOD(936446317 << 2 ^ -549170970);
				sql += StringDecoder.urBtFrITOD(~971459849 ^ -971454580);
				sql += StringDecoder.urBtFrITOD(-1025690180 ^ -1025665950);

				command = new OleDbCommand(sql, connection);

				reader = command.ExecuteReader();

				table = new DataTable();

				// The first execution is used only to count rows for the progress bar. The command
				// is executed again right after to read the rows one by one.
				table.Load(reader);

				recordCount = table.Rows.Count;

				table.Dispose();

				reader = command.ExecuteReader();

				// The progress bar and label are shown only when there is at least one row. With
				// zero rows the loop below does not run.
				if (recordCount > 0)
				{
					Host.ProgressIndicator.Maximum = recordCount;

					Host.ProgressIndicator.Visible = true;

					Host.Lb.Visible = true;
				}

				// IsDirty is cleared before any save, so a later check of it sees only changes
				// made after this point.
				SessionState.IsDirty = false;

				// The progress value (1-based) must stay within ProgressIndicator.Maximum.
				int rowNumber = 1;

				while (reader.Read())
				{
					Application.DoEvents();

					// Shows the position as rowNumber of recordCount between decoded texts. For
					// example, the third of 40 rows shows 3 and 40.
					Host.Lb.Text = string.Concat(StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511309200), Convert.ToString(rowNumber), StringDecoder.urBtFrITOD(1295153676 ^ 1295126504), Convert.ToString(recordCount), StringDecoder.urBtFrITOD(unchecked(-(-1232592190)) ^ 1232578760));
					Host.Lb.Refresh();

					Host.ProgressIndicator.Value = rowNumber;
					Host.ProgressIndicator.Refresh();

					// Passes four columns of the document row. SaveBill reads that document's
					// lines itself. A false result adds one error line and the loop moves on to
					// the next document.
					if (!this.SaveBill(Convert.ToString(reader[StringDecoder.urBtFrITOD(1513663460 ^ 1513633166)]), Convert.ToString(reader[StringDecoder.urBtFrITOD(1456900792 ^ 1456923680)]), Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883803299)]), Convert.ToString(reader[StringDecoder.urBtFrITOD(1787225619 ^ 1787201773)])))
					{
						Application.DoEvents();

						Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264229577) + Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695272032)]) + StringDecoder.urBtFrITOD(-982309192 ^ -982033110);

						Host.Txterr.Refresh();

						Host.Txterr.Focus();
						Host.Txterr.Select(Host.Txterr.TextLength, 0);
						Host.Txterr.ScrollToCaret();
					}

					// DateDiff gets a decoded interval code, and the result is divided by 60.0
					// before formatting. For example, a difference of 150 shows as 2.5 under the
					// decoded format pattern.
					elapsedSeconds = DateAndTime.DateDiff(StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474755883), startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);

					Host.StatusLabel.Text = StringDecoder.urBtFrITOD(-758617702 ^ -758618206) + Strings.Format(elapsedSeconds / 60.0, StringDecoder.urBtFrITOD(-140707255 ^ -140708853)) + StringDecoder.urBtFrITOD(unchecked(-(643147530)) ^ -643148116);

					Host.Refresh();

					rowNumber++;
				}

				// Writes the final elapsed figure after the loop, then hides the progress bar.
				elapsedSeconds = DateAndTime.DateDiff(StringDecoder.urBtFrITOD(1604961519 ^ 1604963037), startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);

				Host.StatusLabel.Text = StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259706958) + Strings.Format(elapsedSeconds / 60.0, StringDecoder.urBtFrITOD(1264330365 ^ 1264330815)) + StringDecoder.urBtFrITOD(951930285 ^ 951927799);

				Host.ProgressIndicator.Visible = false;

				Host.Lb.Text = StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24624528);

				reader.Close();
			}
			finally
			{
				if (connection != null)
				{
					((IDisposable)connection).Dispose();
				}
			}

			// Updates the status once more after the connection has been disposed, so the shown
			// time includes cleanup.
			elapsedSeconds = DateAndTime.DateDiff(StringDecoder.urBtFrITOD(-1076029917 ^ -1076029423), startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);

			Host.StatusLabel.Text = StringDecoder.urBtFrITOD(539804118 ^ 539807726) + Strings.Format(elapsedSeconds / 60.0, StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275196197)) + StringDecoder.urBtFrITOD(~-1186437358 ^ 1186436791);

			Host.Lb.Refresh();
		}

		/// <summary>
		/// Doubles each single quote so that the value can sit inside a quoted SQL or filter
		/// literal. For example, a'b becomes a''b. A null input returns null.
		/// </summary>
		private static string EscapeQuotes(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Builds one ERP document from all local lines that share keyNumber and billNo, then
		/// saves, submits and audits it. Returns true only when all three succeed. It returns false
		/// when one of them is rejected or the ERP login is not type 1.
		/// </summary>
		private bool SaveBill(string keyNumber, string docType, string billNo, string orgText)
		{
			// Keeps a local reference to the log box. Every log line this method writes goes
			// through it.
			TextBox log = Host.txtlog;

			log.Text = string.Concat(new string[]
			{
				log.Text,
				Convert.ToString(DateTime.Now),
				StringDecoder.urBtFrITOD(~1518635174 ^ -1518637335),
				billNo,
				StringDecoder.urBtFrITOD(~-836359424 ^ 836359921)
			});

			OleDbConnection connection = new OleDbConnection(SessionState.ServerVersion);

			try
			{
				connection.Open();

				string sql = StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275192481);

				// The line query is filtered on keyNumber and billNo, both escaped. All lines of
				// one document come back from this single reader.
				sql = sql + StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144078187) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-553220053 ^ -553217573);

				sql = string.Concat(new string[]
				{
					sql,
					StringDecoder.urBtFrITOD(-1066751833 ^ -1066675645),
					EscapeQuotes(keyNumber),
					StringDecoder.urBtFrITOD(-140707255 ^ -140735471),
					EscapeQuotes(billNo),
					StringDecoder.urBtFrITOD(1264330365 ^ 1264348169)
				});

				sql += StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551389799);

				OleDbCommand command = new OleDbCommand(sql, connection);

				// The reader is opened before the ERP login, so a login of another type leaves the
				// method holding an open reader. The finally block disposes only the connection.
				OleDbDataReader reader = command.ExecuteReader();

				// Each call builds a new client and logs in again. No session is shared with
				// RunSync or the lookup helpers.
				K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);

				string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);

				// Reads an integer type field from the login JSON. A response without that field
				// makes the indexer return null, and Value<int> then throws.
				int loginType = JObject.Parse(loginResult)[StringDecoder.urBtFrITOD(unchecked(-(-1035356050)) ^ 1035355524)].Value<int>();

				if (loginType == 1)
				{
					// One decoded form id is used for Save, Submit and Audit alike, so all three
					// act on the same form.
					string formId = StringDecoder.urBtFrITOD(-12474357 ^ -12529087);

					JArray needUpdateFields = new JArray();

					JArray needReturnFields = new JArray();

					JObject returnField = new JObject();

					returnField.Add(StringDecoder.urBtFrITOD(1879443545 ^ 1879443977), StringDecoder.urBtFrITOD(unchecked(-666112423 - -1298223318) ^ 632113565));
					needReturnFields.Add(returnField);

					// saveOption1 and saveOption6 come from the same decoded expression and so
					// hold equal text. saveOption2 is always empty.
					string saveOption1 = StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626390927);

					string saveOption2 = "";

					string saveOption3 = StringDecoder.urBtFrITOD(~-1307809919 ^ 1307810320);

					string saveOption4 = StringDecoder.urBtFrITOD(~-1186437358 ^ 1186437775);

					string saveOption5 = StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551428217);

					string saveOption6 = StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626390927);

					string saveOption7 = StringDecoder.urBtFrITOD(-976626665 ^ -976626059);

					string saveOption8 = StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19675952);

					string saveOption9 = StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454468578);

					// The save request is built as a top-level parameter object, and the model is
					// attached under a decoded key only after all lines are read.
					JObject saveParameters = new JObject();

					saveParameters.Add(StringDecoder.urBtFrITOD(-122797193 ^ -122797813), needUpdateFields);
					saveParameters.Add(StringDecoder.urBtFrITOD(-908130927 ^ -908130511), needReturnFields);
					saveParameters.Add(StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19681072), saveOption1);
					saveParameters.Add(StringDecoder.urBtFrITOD(-553220053 ^ -553219383), saveOption2);
					saveParameters.Add(StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718683158), saveOption3);
					saveParameters.Add(StringDecoder.urBtFrITOD(936446317 << 2 ^ -549181794), saveOption4);
					saveParameters.Add(StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144080891), saveOption5);
					saveParameters.Add(StringDecoder.urBtFrITOD(-570659787 ^ -570658977), saveOption6);
					saveParameters.Add(StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952929923), saveOption7);
					saveParameters.Add(StringDecoder.urBtFrITOD(-1223389719 ^ -1223389627), saveOption8);
					saveParameters.Add(StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845411592), saveOption9);

					JObject model = new JObject();

					// A decoded key is set to 0 on the header.
					model.Add(StringDecoder.urBtFrITOD(-853083340 ^ -853086176), 0);

					// The bill number goes into the header only when SessionState.Priority is 0.
					// Any other value leaves that key out.
					if (SessionState.Priority == 0)
					{
						model.Add(StringDecoder.urBtFrITOD(1612404971 ^ 1612394439), billNo);
					}

					model.Add(StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623835618), docType);

					JObject numberRef = new JObject();

					numberRef.Add(StringDecoder.urBtFrITOD(586015962 ^ 586014934), keyNumber);
					// The same reference object holding keyNumber is written under two header
					// keys.
					model.Add(StringDecoder.urBtFrITOD(672908641 ^ 672904077), numberRef);

					model.Add(StringDecoder.urBtFrITOD(-758617702 ^ -758592868), numberRef);

					model.Add(StringDecoder.urBtFrITOD(951930285 ^ 951858831), StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9380997));

					model.Add(StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -162904), StringDecoder.urBtFrITOD(1411227564 ^ 1411227074));

					model.Add(StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222259518), StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -144250));

					JArray entries = new JArray();

					short rowIndex = 0;

					// rowIndex counts the lines. The header fields below come from the first line
					// only, and every line, including the first, becomes one entry.
					while (reader.Read())
					{
						rowIndex++;

						JObject entry = new JObject();

						// Header data is taken once, from the first line. Differing header values
						// on later lines are ignored.
						if (rowIndex == 1)
						{
							JObject headRef1 = new JObject();

							string headValue = Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33221965)]);

							headRef1.Add(StringDecoder.urBtFrITOD(unchecked(922480922 - -296287536) ^ 1218767430), headValue);
							model.Add(StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668850982), headRef1);

							model.Add(StringDecoder.urBtFrITOD(~1518635174 ^ -1518637867), Convert.ToString(reader[StringDecoder.urBtFrITOD(-570659787 ^ -570686819)]));

							JObject headRef2 = new JObject();
							headValue = Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36397404)]);

							headRef2.Add(StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087957944), headValue);
							model.Add(StringDecoder.urBtFrITOD(1604961519 ^ 1604894613), headRef2);

							JObject orgRef = new JObject();

							// Resolves orgText to an integer through QueryFirstInt. The resulting
							// reference is stored under two header keys.
							int orgId = ErpGateway.QueryFirstInt(orgText);

							orgRef.Add(StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005648004), orgId);

							model.Add(StringDecoder.urBtFrITOD(-1644715538 ^ -1644709096), orgRef);

							model.Add(StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718689788), orgRef);

							// Copies extra header fields by column-name prefix. A column name with
							// one decoded prefix goes in as a plain string, and one with another
							// prefix goes in as a reference object. The first two characters are
							// dropped from the key, so a two-letter prefix plus Memo becomes the
							// key Memo.
							for (int i = 0; i < reader.FieldCount; i++)
							{
								string fieldName = reader.GetName(i);

								// Every column name must have at least two characters, because
								// Substring(0, 2) throws on shorter names. A stripped name equal
								// to an existing header key makes JObject.Add throw.
								if (fieldName.Substring(0, 2) == StringDecoder.urBtFrITOD(-958320926 ^ -958310728))
								{
									model.Add(fieldName.Substring(2, fieldName.Length - 2), Convert.ToString(reader[fieldName]));
								}

								if (fieldName.Substring(0, 2) == StringDecoder.urBtFrITOD(1340944928 ^ 1340951106))
								{
									JObject refValue = new JObject();

									string refKey = StringDecoder.urBtFrITOD(-1549443950 ^ -1549444962);

									string refText = Convert.ToString(reader[fieldName]);

									refValue[refKey] = refText;

									model.Add(fieldName.Substring(2, fieldName.Length - 2), refValue);
								}
							}
						}

						// Each entry starts with a decoded key set to 0.
						entry.Add(StringDecoder.urBtFrITOD(-459297281 ^ -459299027), 0);

						string text = Convert.ToString(reader[StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275188335)]);

						JObject materialRef = new JObject();

						materialRef.Add(StringDecoder.urBtFrITOD(-1461891257 ^ -1461892277), text);
						entry.Add(StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120625513), materialRef);

						// Calls TryLoadBill2 with a line column and keyNumber, using
						// IntSettings2.PollIntervalMs.
						ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(~-1307809919 ^ 1307807326), Convert.ToString(reader[StringDecoder.urBtFrITOD(1508635977 ^ 1508629569)]), keyNumber, IntSettings2.PollIntervalMs);

						// The region reference comes from StringSettings, not from the line, so
						// every entry gets the same value under two keys.
						text = StringSettings.RegionCode;

						JObject regionRef = new JObject();

						regionRef.Add(StringDecoder.urBtFrITOD(586015962 ^ 586014934), text);
						entry.Add(StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548856853), regionRef);

						entry.Add(StringDecoder.urBtFrITOD(-936252426 ^ -936292368), regionRef);

						text = StringSettings.EndpointUrl;

						JObject endpointRef = new JObject();

						endpointRef.Add(StringDecoder.urBtFrITOD(-1578886959 ^ -1578885923), text);

						entry.Add(StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120613635), endpointRef);

						double quantity = Convert.ToDouble(reader[StringDecoder.urBtFrITOD(-1578886959 ^ -1578862997)]);
						double price = Convert.ToDouble(reader[StringDecoder.urBtFrITOD(-1384095688 ^ -1384060560)]);

						// Quantity and price are each written under two keys with the same value.
						entry.Add(StringDecoder.urBtFrITOD(446273902 ^ 446292428), quantity);

						entry.Add(StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100569363), quantity);

						entry.Add(StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144114621), price);

						entry.Add(StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 728102921), price);

						entry.Add(StringDecoder.urBtFrITOD(-74199989 ^ -74227057), StringDecoder.urBtFrITOD(1651179206 ^ 1651175344));

						text = Convert.ToString(reader[StringDecoder.urBtFrITOD(~-1307809919 ^ 1307813160)]);

						JObject unitRef = new JObject();

						unitRef.Add(StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631603812), text);
						entry.Add(StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764914755), unitRef);

						text = Convert.ToString(reader[StringDecoder.urBtFrITOD(1557292096 ^ 1557269158)]);

						JObject outerRef = new JObject();

						JObject innerRef = new JObject();

						innerRef.Add(StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087957944), text);

						outerRef.Add(StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136594947), innerRef);

						entry.Add(StringDecoder.urBtFrITOD(1314915865 ^ 1314946899), outerRef);

						JObject stockRef = new JObject();

						stockRef.Add(StringDecoder.urBtFrITOD(1411227564 ^ 1411226528), Convert.ToString(reader[StringDecoder.urBtFrITOD(1411227564 ^ 1411187186)]));

						entry.Add(StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247517526), stockRef);

						JObject fixedRef = new JObject();

						text = StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511298322);

						fixedRef.Add(StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149432491), text);
						entry.Add(StringDecoder.urBtFrITOD(1050486580 ^ 1050500756), fixedRef);

						double amount = Convert.ToDouble(reader[StringDecoder.urBtFrITOD(~-1186437358 ^ 1186461231)]);

						entry.Add(StringDecoder.urBtFrITOD(-12474357 ^ -12463963), amount);

						entry.Add(StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591014874), Convert.ToDouble(reader[StringDecoder.urBtFrITOD(unchecked(-666112423 - -1298223318) ^ 632115683)]));

						// Convert.ToString turns a database null into an empty string, so this
						// optional pair is added only when the column holds text.
						text = Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(-(1535323844)) ^ -1535328306)]);

						if (text != "")
						{
							entry.Add(StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551443145), text);

							entry.Add(StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19674394), Convert.ToString(reader[StringDecoder.urBtFrITOD(-976626665 ^ -976620185)]));
						}

						text = Convert.ToString(reader[StringDecoder.urBtFrITOD(-1401177042 ^ -1401171208)]);

						// The lot reference is added only when its column is non-empty. Otherwise
						// the entry has no such key.
						if (text != "")
						{
							JObject lotRef = new JObject();

							lotRef.Add(StringDecoder.urBtFrITOD(-1578886959 ^ -1578885923), text);
							entry.Add(StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591014404), lotRef);
						}

						string note = Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695265272)]);

						entry.Add(StringDecoder.urBtFrITOD(-810081490 ^ -810057534), note);

						entry.Add(StringDecoder.urBtFrITOD(-1025690180 ^ -1025701468), StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264227143));

						JObject ownerRef = new JObject();

						// keyNumber also fills a reference object that is stored under three entry
						// keys.
						text = keyNumber;

						entry.Add(StringDecoder.urBtFrITOD(unchecked(-(-222785620)) ^ 222759204), StringDecoder.urBtFrITOD(1787225619 ^ 1787230521));

						entry.Add(StringDecoder.urBtFrITOD(951930285 ^ 951970281), StringDecoder.urBtFrITOD(1889502137 ^ 1889508499));

						ownerRef.Add(StringDecoder.urBtFrITOD(unchecked(-(224897777)) ^ -224898813), text);
						entry.Add(StringDecoder.urBtFrITOD(1506986634 ^ 1506963174), ownerRef);

						entry.Add(StringDecoder.urBtFrITOD(-1384095688 ^ -1384113740), ownerRef);

						entry.Add(StringDecoder.urBtFrITOD(-891464673 ^ -891474489), StringDecoder.urBtFrITOD(-1375058067 ^ -1375060325));

						entry.Add(StringDecoder.urBtFrITOD(-936252426 ^ -936275484), ownerRef);

						// Links the line to a source document of the first kind when the type
						// column matches. LookupFirstSource must run right before the fields below
						// are read, because it is what fills them.
						if (reader[StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275168545)].ToString() == StringDecoder.urBtFrITOD(-958320926 ^ -958376716))
						{
							this.LookupFirstSource(reader[StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247467164)].ToString(), Convert.ToInt64(reader[StringDecoder.urBtFrITOD(565976776 ^ 565994572)]), reader[StringDecoder.urBtFrITOD(1050486580 ^ 1050480188)].ToString());

							// Zero means no single match was found. In that case the entry goes
							// out with no source fields and no link.
							if (this.firstSourceId != 0L)
							{
								text = this.sourceNumber;

								JObject sourceRef = new JObject();

								sourceRef.Add(StringDecoder.urBtFrITOD(1411227564 ^ 1411226528), text);
								entry.Add(StringDecoder.urBtFrITOD(1824279551 ^ 1824339947), sourceRef);

								entry.Add(StringDecoder.urBtFrITOD(1269474787 ^ 1269509371), StringDecoder.urBtFrITOD(-1804364295 ^ -1804406801));

								// sourceBillNo and sourceEntryId are each written under two
								// different keys in this branch.
								entry.Add(StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735728042), this.sourceBillNo);

								entry.Add(StringDecoder.urBtFrITOD(1822474088 ^ 219201099 ^ 1639021985), this.firstSourceId);

								entry.Add(StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487427580), this.sourceEntryId);

								entry.Add(StringDecoder.urBtFrITOD(-758617702 ^ -758573738), this.sourceLinkId);

								entry.Add(StringDecoder.urBtFrITOD(-891464673 ^ -891541267), this.sourceRefId1);

								entry.Add(StringDecoder.urBtFrITOD(-1967494588 ^ -1967450300), this.sourceRefText);

								entry.Add(StringDecoder.urBtFrITOD(-140707255 ^ -140671137), this.sourceRefId2);

								entry.Add(StringDecoder.urBtFrITOD(539804118 ^ 539868408), this.sourceRefId3);

								entry.Add(StringDecoder.urBtFrITOD(1822474088 ^ 219201099 ^ 1639021675), this.sourceBillNo);

								entry.Add(StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19608768), this.sourceEntryId);

								JArray links = new JArray();

								JObject link = new JObject();

								// This passes the first-kind ids (firstSourceId,
								// sourceEntryId) set by the lookup above for this line.
								LoadFirstSourceRates(this.firstSourceId, this.sourceEntryId);

								// Reads the rates that LoadFirstSourceRates just set in
								// SessionState. When its login type is not 1, the rates from an
								// earlier line are still there and are used.
								entry.Add(StringDecoder.urBtFrITOD(~-1508531829 ^ 1508582390), SessionState.DiscountRate);

								entry.Add(StringDecoder.urBtFrITOD(586015962 ^ 585931086), SessionState.DiscountRate);

								entry.Add(StringDecoder.urBtFrITOD(-549623992 << 4 ^ -204025812), SessionState.TaxRate);

								// The link object combines four decoded constant pairs with the
								// source ids, the tax rate and this line's price.
								link.Add(StringDecoder.urBtFrITOD(271989741 << 2 ^ 1088000518), StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247532350));

								link.Add(StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138823332), StringDecoder.urBtFrITOD(unchecked(-(-1922514242)) ^ 1922450204));

								link.Add(StringDecoder.urBtFrITOD(378943817 ^ 378946433), StringDecoder.urBtFrITOD(-758617702 ^ -758573058));

								link.Add(StringDecoder.urBtFrITOD(unchecked(-(-1922514242)) ^ 1922516604), StringDecoder.urBtFrITOD(unchecked(-(-788213537)) ^ 788156849));

								link.Add(StringDecoder.urBtFrITOD(1560397665 ^ 1560394951), this.firstSourceId);

								link.Add(StringDecoder.urBtFrITOD(672908641 ^ 672906933), this.sourceEntryId);

								link.Add(StringDecoder.urBtFrITOD(-1967494588 ^ -1967450896), SessionState.TaxRate);

								link.Add(StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -953021421), price);

								links.Add(link);

								entry.Add(StringDecoder.urBtFrITOD(~1518635174 ^ -1518662859), links);
							}
						}
						else if (reader[StringDecoder.urBtFrITOD(-12474357 ^ -12463539)].ToString() == StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264259389))
						{
							this.LookupSecondSource(reader[StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454446072)].ToString(), Convert.ToInt64(reader[StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100540473)]), reader[StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734211604)].ToString());

							// Zero skips all source fields for this line, just as in the first
							// branch.
							if (this.secondSourceId != 0L)
							{
								text = this.sourceNumber;

								JObject sourceRef = new JObject();

								sourceRef.Add(StringDecoder.urBtFrITOD(~-1307809919 ^ 1307810930), text);
								entry.Add(StringDecoder.urBtFrITOD(-1644715538 ^ -1644765702), sourceRef);

								entry.Add(StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -243728), StringDecoder.urBtFrITOD(1787225619 ^ 1787258375));

								entry.Add(StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623834188), this.secondSourceBillNo);

								entry.Add(StringDecoder.urBtFrITOD(-15295715 ^ -15210593), this.secondSourceId);

								entry.Add(StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275101633), this.secondSourceEntryId);

								entry.Add(StringDecoder.urBtFrITOD(unchecked(-(-1922514242)) ^ 1922449806), this.secondSourceLineId);

								entry.Add(StringDecoder.urBtFrITOD(-122797193 ^ -122732667), this.sourceRefId1);

								entry.Add(StringDecoder.urBtFrITOD(-758617702 ^ -758573926), this.sourceRefText);

								entry.Add(StringDecoder.urBtFrITOD(-516919413 ^ -516877667), this.sourceRefId2);

								entry.Add(StringDecoder.urBtFrITOD(751647727 ^ 751584961), this.sourceRefId3);

								entry.Add(StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474824785), this.sourceBillNo);

								entry.Add(StringDecoder.urBtFrITOD(1822474088 ^ 219201099 ^ 1639021639), this.sourceEntryId);

								JArray links = new JArray();

								JObject link = new JObject();

								// Passes the second-kind ids. The discount and tax rates read next
								// come from SessionState as this call leaves them.
								LoadSecondSourceRates(this.secondSourceId, this.secondSourceEntryId);

								entry.Add(StringDecoder.urBtFrITOD(-1401177042 ^ -1401241172), SessionState.DiscountRate);

								entry.Add(StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883872663), SessionState.DiscountRate);

								entry.Add(StringDecoder.urBtFrITOD(unchecked(922480922 - -296287536) ^ 1218726630), SessionState.TaxRate);

								link.Add(StringDecoder.urBtFrITOD(1340944928 ^ 1340886930), StringDecoder.urBtFrITOD(1513663460 ^ 1513739834));

								link.Add(StringDecoder.urBtFrITOD(-12474357 ^ -12528095), StringDecoder.urBtFrITOD(-936252426 ^ -936013778));

								link.Add(StringDecoder.urBtFrITOD(1604961519 ^ 1604959783), StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65168270));

								link.Add(StringDecoder.urBtFrITOD(-1549443950 ^ -1549457492), StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487755086));

								link.Add(StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298950534), this.secondSourceId);

								link.Add(StringDecoder.urBtFrITOD(-1076029917 ^ -1076007433), this.secondSourceEntryId);

								link.Add(StringDecoder.urBtFrITOD(245029868 ^ 245081432), SessionState.TaxRate);

								link.Add(StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33291447), price);

								links.Add(link);

								entry.Add(StringDecoder.urBtFrITOD(-140707255 ^ -140736987), links);
							}
						}

						// Copies extra line fields by prefix, in the same way as the header loop
						// but with other decoded prefixes. The same two-character and
						// duplicate-key limits apply.
						for (int i = 0; i < reader.FieldCount; i++)
						{
							string fieldName = reader.GetName(i);

							if (fieldName.Substring(0, 2) == StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845411900))
							{
								entry.Add(fieldName.Substring(2, fieldName.Length - 2), Convert.ToString(reader[fieldName]));
							}

							if (fieldName.Substring(0, 2) == StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149406117))
							{
								JObject refValue = new JObject();

								string refKey = StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262129788);

								string refText = Convert.ToString(reader[fieldName]);

								refValue[refKey] = refText;

								entry.Add(fieldName.Substring(2, fieldName.Length - 2), refValue);
							}
						}

						entries.Add(entry);
					}

					// All entries are attached once the reader is exhausted. A document with no
					// lines gets an empty array and no header fields from the lines.
					model.Add(StringDecoder.urBtFrITOD(-891464673 ^ -891464823), entries);

					saveParameters.Add(StringDecoder.urBtFrITOD(-549623992 << 4 ^ -204049624), model);

					// Serializes without indentation, then replaces every occurrence of one
					// decoded text with another across the whole payload, including values.
					string json = saveParameters.ToString(Formatting.None);

					json = json.Replace(StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952954895), StringDecoder.urBtFrITOD(-1461891257 ^ -1461898633));

					string saveResult = client.Save(formId, json);

					JObject result = JObject.Parse(saveResult);

					// Reads a success flag three levels deep in the response. A response that
					// lacks that path throws rather than returning false.
					bool isSuccess = result[StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883826157)][StringDecoder.urBtFrITOD(-1644715538 ^ -1644714480)][StringDecoder.urBtFrITOD(~-1307809919 ^ 1307807840)].Value<bool>();

					if (isSuccess)
					{
						int billId = result[StringDecoder.urBtFrITOD(unchecked(-(-1232592190)) ^ 1232591568)][StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454468570)].Value<int>();

						// Only the first returned number is used, and it identifies the saved
						// document in the Submit and Audit calls.
						JArray numbers = JArray.Parse(result[StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623806738)][StringDecoder.urBtFrITOD(437428798 ^ 437435778)].ToString());

						string number = numbers[0][StringDecoder.urBtFrITOD(1889502137 ^ 1889531029)].ToString();

						// Submit runs before Audit. If either of them fails, the method returns
						// false.
						JObject submitResult = JObject.Parse(client.Submit(formId, StringDecoder.urBtFrITOD(-1644715538 ^ -1644713558) + number + StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247496290)));
						// A false return here comes after the save has already succeeded, so the
						// document exists in the ERP but has not been submitted.
						if (!submitResult[StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883826157)][StringDecoder.urBtFrITOD(-1644715538 ^ -1644714480)][StringDecoder.urBtFrITOD(~-1307809919 ^ 1307807840)].Value<bool>())
						{
							return false;
						}

						JObject auditResult = JObject.Parse(client.Audit(formId, StringDecoder.urBtFrITOD(420268606 << 5 ^ 563695492) + number + StringDecoder.urBtFrITOD(-1482642865 ^ -1482639981)));
						// Audit is reached only after a successful submit. A failure here leaves
						// the document submitted but not audited.
						if (!auditResult[StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883826157)][StringDecoder.urBtFrITOD(-1644715538 ^ -1644714480)][StringDecoder.urBtFrITOD(~-1307809919 ^ 1307807840)].Value<bool>())
						{
							return false;
						}

						// Logs the returned id and number. This is the only path that returns
						// true.
						log.Text = string.Concat(new object[]
						{
							log.Text,
							StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65409870),
							billId,
							StringDecoder.urBtFrITOD(1513663460 ^ 1513660628),
							number,
							StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264227111)
						});

						// When SessionState.IsPosted is set, scrolls the log to its end and
						// switches to tab 1.
						if (SessionState.IsPosted)
						{
							Host.txtlog.Focus();
							Host.txtlog.Select(Host.txtlog.TextLength, 0);
							Host.txtlog.ScrollToCaret();

							Host.MainTabControl.SelectedIndex = 1;
						}

						return true;
					}

					// On a rejected save, appends the bill number to the abort list. Only the
					// first error message in the response is shown.
					Host.TxtAbort.Text = Host.TxtAbort.Text + billNo + StringDecoder.urBtFrITOD(-1076029917 ^ -1076030419);

					JArray errors = JArray.Parse(result[StringDecoder.urBtFrITOD(1740485071 ^ 1740486177)][StringDecoder.urBtFrITOD(unchecked(-(-1035356050)) ^ 1035354220)][StringDecoder.urBtFrITOD(-15295715 ^ -15298279)].ToString());

					string message = errors[0][StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19547056)].ToString();

					Host.Txterr.Text = Host.Txterr.Text + StringDecoder.urBtFrITOD(unchecked(-(224897777)) ^ -224889377) + message + StringDecoder.urBtFrITOD(1295153676 ^ 1295153154);

					Host.Txterr.Focus();
					Host.Txterr.Select(Host.Txterr.TextLength, 0);
					Host.Txterr.ScrollToCaret();

					Host.MainTabControl.SelectedIndex = 2;

					return false;
				}

				// Reached when the login type is not 1. It returns false without writing any
				// message.
				return false;
			}
			finally
			{
				if (connection != null)
				{
					((IDisposable)connection).Dispose();
				}
			}
		}

		/// <summary>
		/// Loads discount and tax rates for one source line into SessionState.DiscountRate and
		/// TaxRate. The callers read them right after the call. When the login type is not 1, both
		/// keep their earlier values.
		/// </summary>
		private void LoadFirstSourceRates(long firstId, long secondId)
		{
			K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);

			string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);

			int loginType = JObject.Parse(loginResult)[StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454468502)].Value<int>();

			if (loginType == 1)
			{
				string fieldKeys = StringDecoder.urBtFrITOD(~971459849 ^ -971388704);

				string formId = StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511216466);

				// The filter is built from the two ids between decoded fragments. Because the ids
				// are numbers, no escaping is needed.
				string filter = string.Concat(new object[]
				{
					StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718720790),
					firstId,
					StringDecoder.urBtFrITOD(-1578886959 ^ -1578825365),
					secondId
				});

				// An empty order string together with zero for top row count, start row and limit
				// is passed as is with the query.
				string orderString = "";

				int topRowCount = 0;

				int startRow = 0;

				int limit = 0;

				JObject query = new JObject();

				query.Add(StringDecoder.urBtFrITOD(586015962 ^ 585996958), fieldKeys);

				query.Add(StringDecoder.urBtFrITOD(1879443545 ^ 1879471629), formId);

				query.Add(StringDecoder.urBtFrITOD(437428798 ^ 437443668), filter);

				query.Add(StringDecoder.urBtFrITOD(-516919413 ^ -516943603), orderString);

				query.Add(StringDecoder.urBtFrITOD(586015962 ^ 585996922), topRowCount);

				query.Add(StringDecoder.urBtFrITOD(1340944928 ^ 1340951706), startRow);

				query.Add(StringDecoder.urBtFrITOD(-549623992 << 4 ^ -204076466), limit);

				string queryJson = query.ToString(Formatting.None);

				List<List<object>> rows = client.ExecuteBillQuery(queryJson);

				int count = rows.Count;

				// The rates are taken only when exactly one row comes back. Zero rows or two rows
				// both set both rates to 0.0.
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
		}

		/// <summary>
		/// Same as LoadFirstSourceRates but against a decoded form and field list of the second
		/// kind. It also writes the same two SessionState values.
		/// </summary>
		private void LoadSecondSourceRates(long firstId, long secondId)
		{
			K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);

			string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);

			int loginType = JObject.Parse(loginResult)[StringDecoder.urBtFrITOD(-1967494588 ^ -1967495086)].Value<int>();

			if (loginType == 1)
			{
				string fieldKeys = StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643423775);

				string formId = StringDecoder.urBtFrITOD(~-1508531829 ^ 1508630084);

				string filter = string.Concat(new object[]
				{
					StringDecoder.urBtFrITOD(-1549443950 ^ -1549418130),
					firstId,
					StringDecoder.urBtFrITOD(-1014904730 ^ -1014965796),
					secondId
				});

				string orderString = "";

				int topRowCount = 0;

				int startRow = 0;

				int limit = 0;

				JObject query = new JObject();

				query.Add(StringDecoder.urBtFrITOD(-1461891257 ^ -1461899005), fieldKeys);

				query.Add(StringDecoder.urBtFrITOD(-1375058067 ^ -1375061703), formId);

				query.Add(StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259727392), filter);

				query.Add(StringDecoder.urBtFrITOD(-908130927 ^ -908100841), orderString);

				query.Add(StringDecoder.urBtFrITOD(unchecked(-(718374578)) ^ -718403602), topRowCount);

				query.Add(StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100541447), startRow);

				query.Add(StringDecoder.urBtFrITOD(-1461891257 ^ -1461898871), limit);

				string queryJson = query.ToString(Formatting.None);

				List<List<object>> rows = client.ExecuteBillQuery(queryJson);

				int count = rows.Count;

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
		}

		/// <summary>
		/// Looks up one source line by bill number, entry id and item number, and stores the result
		/// in the first-kind instance fields. It sets firstSourceId to zero when the lookup does
		/// not yield exactly one row. When the login type is not 1, all fields keep their earlier
		/// values.
		/// </summary>
		private void LookupFirstSource(string billNo, long entryId, string itemNumber)
		{
			K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);

			string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);

			int loginType = JObject.Parse(loginResult)[StringDecoder.urBtFrITOD(-810081490 ^ -810081992)].Value<int>();

			if (loginType == 1)
			{
				string fieldKeys = StringDecoder.urBtFrITOD(-845747266 ^ -845704792);

				string formId = StringDecoder.urBtFrITOD(1612404971 ^ 1612372029);

				// billNo and itemNumber pass through EscapeQuotes because they sit inside quoted
				// filter literals. entryId is inserted as a number.
				string filter = string.Concat(new object[]
				{
					StringDecoder.urBtFrITOD(unchecked(-(-222785620)) ^ 222753248),
					EscapeQuotes(billNo),
					StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631701410),
					entryId,
					StringDecoder.urBtFrITOD(-140707255 ^ -140674113),
					EscapeQuotes(itemNumber),
					StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734134718)
				});

				string orderString = "";

				int topRowCount = 0;

				int startRow = 0;

				int limit = 0;

				JObject query = new JObject();

				query.Add(StringDecoder.urBtFrITOD(565976776 ^ 565993612), fieldKeys);

				query.Add(StringDecoder.urBtFrITOD(564799343 ^ 564812091), formId);

				query.Add(StringDecoder.urBtFrITOD(-217439239 ^ -217424493), filter);

				query.Add(StringDecoder.urBtFrITOD(unchecked(-(-1232592190)) ^ 1232577464), orderString);

				query.Add(StringDecoder.urBtFrITOD(1340944928 ^ 1340951680), topRowCount);

				query.Add(StringDecoder.urBtFrITOD(-1578886959 ^ -1578867093), startRow);

				query.Add(StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735729112), limit);

				string queryJson = query.ToString(Formatting.None);

				List<List<object>> rows = client.ExecuteBillQuery(queryJson);

				int count = rows.Count;

				// Result columns 0 to 8 map in order to firstSourceId, sourceBillNo,
				// sourceEntryId, sourceLinkId, sourceRefId1 to 3, sourceNumber and sourceRefText.
				// The field list must keep that order.
				if (count == 1)
				{
					List<object> row = rows[0];
					this.firstSourceId = Convert.ToInt64(row[0]);
					this.sourceBillNo = Convert.ToString(row[1]);
					this.sourceEntryId = Convert.ToInt64(row[2]);
					this.sourceLinkId = Convert.ToInt64(row[3]);
					this.sourceRefId1 = Convert.ToInt64(row[4]);
					this.sourceRefId2 = Convert.ToInt64(row[5]);
					this.sourceRefId3 = Convert.ToInt64(row[6]);
					this.sourceNumber = Convert.ToString(row[7]);
					this.sourceRefText = Convert.ToString(row[8]);
				}
				else
				{
					this.firstSourceId = 0L;
					this.sourceBillNo = "";
					this.sourceEntryId = 0L;
					this.sourceLinkId = 0L;
					this.sourceRefId1 = 0L;
					this.sourceRefId2 = 0L;
					this.sourceRefId3 = 0L;
					this.sourceNumber = "";
					this.sourceRefText = "";
				}
			}
		}

		/// <summary>
		/// Looks up a source line of the second kind and fills the second-kind fields. It also
		/// overwrites the shared fields that LookupFirstSource uses, except sourceLinkId. When the
		/// login type is not 1, nothing changes.
		/// </summary>
		private void LookupSecondSource(string billNo, long entryId, string itemNumber)
		{
			K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);

			string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);

			int loginType = JObject.Parse(loginResult)[StringDecoder.urBtFrITOD(~-2086189176 ^ 2086189665)].Value<int>();

			if (loginType == 1)
			{
				string fieldKeys = StringDecoder.urBtFrITOD(unchecked(-666112423 - -1298223318) ^ 632078139);

				string formId = StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136585511);

				// Builds the filter the same way as LookupFirstSource, with the text arguments
				// escaped and entryId inserted as a number.
				string filter = string.Concat(new object[]
				{
					StringDecoder.urBtFrITOD(1879443545 ^ 1879542643),
					EscapeQuotes(billNo),
					StringDecoder.urBtFrITOD(539804118 ^ 539803596),
					entryId,
					StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591087878),
					EscapeQuotes(itemNumber),
					StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19748694)
				});

				string orderString = "";

				int topRowCount = 0;

				int startRow = 0;

				int limit = 0;

				JObject query = new JObject();

				query.Add(StringDecoder.urBtFrITOD(unchecked(-(1535323844)) ^ -1535332488), fieldKeys);

				query.Add(StringDecoder.urBtFrITOD(-1482642865 ^ -1482632165), formId);

				query.Add(StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695276202), filter);

				query.Add(StringDecoder.urBtFrITOD(~-1508531829 ^ 1508516082), orderString);

				query.Add(StringDecoder.urBtFrITOD(-1461891257 ^ -1461898777), topRowCount);

				query.Add(StringDecoder.urBtFrITOD(-891464673 ^ -891475291), startRow);

				query.Add(StringDecoder.urBtFrITOD(unchecked(-(718374578)) ^ -718403712), limit);

				string queryJson = query.ToString(Formatting.None);

				List<List<object>> rows = client.ExecuteBillQuery(queryJson);

				int count = rows.Count;

				// Result columns map as follows: 0 to secondSourceId, 1 to secondSourceEntryId, 2
				// to sourceRefText, 3 to 5 to sourceRefId1 to 3, 6 to sourceBillNo, 7 to
				// sourceEntryId and 8 to sourceNumber. The line id and bill number come from the
				// arguments, not from the row.
				if (count == 1)
				{
					List<object> row = rows[0];
					this.secondSourceId = Convert.ToInt64(row[0]);
					this.secondSourceEntryId = Convert.ToInt64(row[1]);
					this.secondSourceLineId = entryId;
					this.secondSourceBillNo = billNo;
					this.sourceRefText = Convert.ToString(row[2]);
					this.sourceRefId1 = Convert.ToInt64(row[3]);
					this.sourceRefId2 = Convert.ToInt64(row[4]);
					this.sourceRefId3 = Convert.ToInt64(row[5]);
					this.sourceBillNo = Convert.ToString(row[6]);
					this.sourceEntryId = Convert.ToInt64(row[7]);
					this.sourceNumber = Convert.ToString(row[8]);
				}
				else
				{
					this.secondSourceId = 0L;
					this.secondSourceEntryId = 0L;
					this.secondSourceLineId = entryId;
					this.secondSourceBillNo = billNo;
					this.sourceRefText = "";
					this.sourceRefId1 = 0L;
					this.sourceRefId2 = 0L;
					this.sourceRefId3 = 0L;
					this.sourceBillNo = "";
					this.sourceEntryId = 0L;
					this.sourceNumber = "";
				}
			}
		}
	}
}
