/*
 * Reads bill rows from an OLE DB source and saves them one bill at a time to an ERP through
 * K3CloudApiClient, writing progress, a log and errors to the controls of OwnerForm. RunImport
 * drives the whole run. It first checks that the source query has every required column. When
 * SessionState.IsApproved is set, it then checks each referenced record against the ERP, and only
 * then loops over the bill list calling SaveBill for each bill. SaveBill reads the bill's lines,
 * builds one JSON save request and, on success, submits and audits the saved bill. LoadSourceInfo
 * and LoadPriceRates leave their results in instance fields and in SessionState, so each must run
 * right before its results are read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using App.IntSettings;
using App.Records;
using ApiModel;
using K3Cloud.Integration;
using K3Cloud数据接口;
using Kingdee.BOS.WebApi.Client;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StringDecoder = Resources.StringDecoder;

namespace DataImport11
{
	/// <summary>
	/// RunImport is the only public entry point; every other method is a helper called from it or
	/// from SaveBill, and all work runs on the calling thread.
	/// </summary>
	internal sealed class BillImporter
	{
		/// <summary>
		/// Must be assigned before RunImport is called; every method except EscapeSql,
		/// LoadPriceRates and LoadSourceInfo reads or writes its controls, so a null value fails at
		/// the first control access.
		/// </summary>
		public MainForm OwnerForm;

		/// <summary>
		/// Bill number of the source line found by the latest LoadSourceInfo call, or an empty
		/// string when that call did not get exactly one row; every lookup overwrites all six
		/// source fields.
		/// </summary>
		private string sourceBillNo;

		/// <summary>
		/// Column 2 of the LoadSourceInfo result; zero is the not-found marker that both RunImport
		/// and SaveBill test.
		/// </summary>
		private long sourceBillId;

		/// <summary>
		/// Column 4 of the lookup row; SaveBill writes it under two different entry keys.
		/// </summary>
		private long sourceRowId;

		/// <summary>
		/// Column 5 of the lookup row.
		/// </summary>
		private long sourceSeq;

		/// <summary>
		/// Column 0 of the lookup row; SaveBill passes it to LoadPriceRates and into the link
		/// object.
		/// </summary>
		private long sourceHeadId;

		/// <summary>
		/// Column 1 of the lookup row, used together with sourceHeadId in LoadPriceRates and the
		/// link object.
		/// </summary>
		private long sourceEntryId;

		/// <summary>
		/// Runs four phases in fixed order, returning early after either of the first two if they
		/// find a problem: a column check of the source query, optional reference checks against
		/// the ERP, the per-bill save loop, and a final elapsed-time update. Each phase opens its
		/// own OleDbConnection and disposes it in a finally block, so an early return or an
		/// exception still closes it.
		/// </summary>
		public void RunImport()
		{
			// Set from a first pass over the bill list and used to size the progress bar; it stays
			// 0 when the list is empty.
			int rowTotal = 0;
			double elapsed = 0.0;
			DateTime startTime = default(DateTime);
			// Refuses to start when more than ten rows are pending and flag 4 of
			// SessionState.ValidFlags is false; with 10 rows or fewer the flag is not checked at
			// all, while 11 rows without the flag stop here.
			if (SessionState.RowCount > 10 && !SessionState.ValidFlags[4])
			{
				MessageBox.Show(StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623808252), StringDecoder.urBtFrITOD(1411227564 ^ 1411227528), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			// The start time is taken after the guard, so the reported elapsed time covers only
			// the import itself.
			startTime = DateTime.Now;
			OwnerForm.Lb.Visible = true;
			OwnerForm.Lb.Text = StringDecoder.urBtFrITOD(425400566 ^ 425400538);
			// Both text boxes are cleared at the start of each run, so the error and log text
			// shown afterwards belong to this run only.
			OwnerForm.Txterr.Text = "";
			OwnerForm.txtlog.Text = "";
			OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005885504);
			OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + StringDecoder.urBtFrITOD(~-2086189176 ^ 2086189103);
			// Refresh repaints at once because the work below runs on the UI thread, and the
			// window would not otherwise redraw until RunImport returns.
			OwnerForm.Txterr.Refresh();
			OwnerForm.txtlog.Text = OwnerForm.txtlog.Text + StringDecoder.urBtFrITOD(-891464673 ^ -891736513);
			OwnerForm.txtlog.Text = OwnerForm.txtlog.Text + StringDecoder.urBtFrITOD(unchecked(-666112423 - -1298223318) ^ 632110967);
			OwnerForm.txtlog.Refresh();
			// Collects the result of a whole phase: each check sets it false but keeps going, so
			// every problem in the phase is listed before the import stops.
			bool valid = true;
			OwnerForm.Lb.Refresh();
			OwnerForm.Refresh();
			string sql;
			OleDbCommand command;
			OleDbDataReader reader;
			DataTable table;
			// SessionState.ServerVersion serves as the OLE DB connection string, and
			// SessionState.ClientVersion is spliced into the text of each query below.
			OleDbConnection connection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
			try
			{
				connection.Open();
				sql = StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149434059);
				sql = sql + StringDecoder.urBtFrITOD(-1375058067 ^ -1375057431) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259707108);
				command = new OleDbCommand(Convert.ToString(sql), connection);
				// A CommandTimeout of 0 lets this query run with no time limit.
				command.CommandTimeout = 0;
				reader = command.ExecuteReader();
				table = new DataTable();
				// The DataTable is loaded only to read the result's column names; its rows are not
				// used.
				table.Load(reader);
				// requiredColumns and missingMessages are parallel arrays of 22 entries each: the
				// message at index i is reported when the column at index i is absent from the
				// result.
				string[] requiredColumns = new string[]
				{
					StringDecoder.urBtFrITOD(245029868 ^ 245020020),
					StringDecoder.urBtFrITOD(-976626665 ^ -976637257),
					StringDecoder.urBtFrITOD(~1518635174 ^ -1518659087),
					StringDecoder.urBtFrITOD(unchecked(-(718374578)) ^ -718399490),
					StringDecoder.urBtFrITOD(586015962 ^ 586010066),
					StringDecoder.urBtFrITOD(425400566 ^ 425424460),
					StringDecoder.urBtFrITOD(672908641 ^ 672902051),
					StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298945260),
					StringDecoder.urBtFrITOD(-1066751833 ^ -1066744207),
					StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895238784),
					StringDecoder.urBtFrITOD(425400566 ^ 425403808),
					StringDecoder.urBtFrITOD(-549623992 << 4 ^ -204072346),
					StringDecoder.urBtFrITOD(1513663460 ^ 1513669910),
					StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15481825),
					StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952933949),
					StringDecoder.urBtFrITOD(1264330365 ^ 1264339075),
					StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548812925),
					StringDecoder.urBtFrITOD(-1644715538 ^ -1644700778),
					StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487491546),
					StringDecoder.urBtFrITOD(1050486580 ^ 1050495014),
					StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623773620),
					StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883829059)
				};
				// found[i] becomes true once a result column equals requiredColumns[i];
				// Array.IndexOf compares names with ordinal, case-sensitive equality, so a column
				// that differs only in case counts as missing.
				bool[] found = new bool[requiredColumns.Length];
				for (int columnIndex = 0; columnIndex <= table.Columns.Count - 1; columnIndex++)
				{
					string columnName = table.Columns[columnIndex].ColumnName;
					if (columnName == null)
					{
						continue;
					}
					// Result columns not in the list are ignored; if two result columns share a
					// name, the second just sets the same flag again.
					int requiredIndex = Array.IndexOf(requiredColumns, columnName);
					if (requiredIndex >= 0)
					{
						found[requiredIndex] = true;
					}
				}
				string[] missingMessages = new string[]
				{
					StringDecoder.urBtFrITOD(1824279551 ^ 1824269537),
					StringDecoder.urBtFrITOD(-891464673 ^ -891471015),
					StringDecoder.urBtFrITOD(-1014904730 ^ -1014913272),
					StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65435590),
					StringDecoder.urBtFrITOD(1508635977 ^ 1508629725),
					StringDecoder.urBtFrITOD(564799343 ^ 564807855),
					StringDecoder.urBtFrITOD(-140707255 ^ -140733023),
					StringDecoder.urBtFrITOD(-1014904730 ^ -1014908812),
					StringDecoder.urBtFrITOD(-1644715538 ^ -1644703278),
					StringDecoder.urBtFrITOD(-12474357 ^ -12503405),
					StringDecoder.urBtFrITOD(672908641 ^ 672921615),
					StringDecoder.urBtFrITOD(-853083340 ^ -853111880),
					StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275170271),
					StringDecoder.urBtFrITOD(446273902 ^ 446280594),
					StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138882514),
					StringDecoder.urBtFrITOD(751647727 ^ 751651595),
					StringDecoder.urBtFrITOD(-15295715 ^ -15319527),
					StringDecoder.urBtFrITOD(-1644715538 ^ -1644700044),
					StringDecoder.urBtFrITOD(-74199989 ^ -74206323),
					StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262151496),
					StringDecoder.urBtFrITOD(~-836359424 ^ 836329197),
					StringDecoder.urBtFrITOD(1560397665 ^ 1560400609)
				};
				// Example: if only columns 3 and 17 are absent, messages 3 and 17 are appended to
				// Txterr in that order and valid becomes false.
				for (int requiredIndex = 0; requiredIndex <= found.Length - 1; requiredIndex++)
				{
					if (!found[requiredIndex])
					{
						OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + missingMessages[requiredIndex];
						valid = false;
					}
				}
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
			// A failed column check stops the run before any ERP call and switches MainTabControl
			// to index 2, where the missing-column messages are shown.
			if (!valid)
			{
				Interaction.MsgBox(StringDecoder.urBtFrITOD(1241922757 ^ 1241920463), MsgBoxStyle.OkOnly, StringDecoder.urBtFrITOD(565976776 ^ 565976812));
				OwnerForm.Lb.Text = "";
				OwnerForm.Lb.Refresh();
				OwnerForm.MainTabControl.SelectedIndex = 2;
				OwnerForm.Refresh();
				return;
			}
			// Reset for the reference checks; when SessionState.IsApproved is false this whole
			// block is skipped and the import goes straight to saving.
			valid = true;
			if (SessionState.IsApproved)
			{
				// A new connection is opened because the one from the column check was disposed in
				// its finally block.
				connection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
				try
				{
					connection.Open();
					bool loaded;
					sql = StringDecoder.urBtFrITOD(1264330365 ^ 1264354125);
					sql = sql + StringDecoder.urBtFrITOD(-553220053 ^ -553220233) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15505843);
					command = new OleDbCommand(Convert.ToString(sql), connection);
					// Each of the six checks that follow runs a query, reads every row and asks
					// the ERP whether the referenced record exists. A miss appends a line to
					// Txterr naming the row and clears valid, but does not stop the loop.
					reader = command.ExecuteReader();
					// OwnerForm.Lb gets new text before each check so the user can see which check
					// is running.
					OwnerForm.Lb.Text = StringDecoder.urBtFrITOD(-908130927 ^ -908092865);
					OwnerForm.Lb.Refresh();
					while (reader.Read())
					{
						// DoEvents lets the form handle input and painting between ERP round
						// trips, which may add up over long result sets.
						Application.DoEvents();
						// The first argument names the ERP form to search and the next two come
						// from the current row; the last argument differs between the checks and
						// is passed through unchanged.
						loaded = ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(-1944616155 ^ -1944608297), Convert.ToString(reader[StringDecoder.urBtFrITOD(951930285 ^ 951964659)]), Convert.ToString(reader[StringDecoder.urBtFrITOD(-1549443950 ^ -1549404054)]), IntSettings2.TimeoutSeconds);
						if (!loaded)
						{
							AppendError(StringDecoder.urBtFrITOD(-1461891257 ^ -1461894489) + Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(-666112423 - -1298223318) ^ 632136049)]) + StringDecoder.urBtFrITOD(-976626665 ^ -976665643));
							valid = false;
						}
					}
					reader.Close();
					sql = StringDecoder.urBtFrITOD(245029868 ^ 245005952);
					sql = sql + StringDecoder.urBtFrITOD(1651179206 ^ 1651175834) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-1014904730 ^ -1014938812);
					// The same command and open connection are reused for each query, and only
					// CommandText changes; the previous reader is always closed first so the
					// connection can run the next command.
					command.CommandText = Convert.ToString(sql);
					reader = command.ExecuteReader();
					OwnerForm.Lb.Text = StringDecoder.urBtFrITOD(-1025690180 ^ -1025695030);
					OwnerForm.Lb.Refresh();
					while (reader.Read())
					{
						Application.DoEvents();
						// This check passes the fixed value 1 as the last argument instead of a
						// setting.
						loaded = ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(-853083340 ^ -853087054), Convert.ToString(reader[StringDecoder.urBtFrITOD(936446317 << 2 ^ -549172406)]), Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591067040)]), 1);
						if (!loaded)
						{
							AppendError(Convert.ToString(reader[StringDecoder.urBtFrITOD(446273902 ^ 446298000)]) + StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247464988));
							valid = false;
						}
					}
					reader.Close();
					sql = StringDecoder.urBtFrITOD(308656770 ^ 308616998);
					sql = sql + StringDecoder.urBtFrITOD(-908130927 ^ -908129587) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-553220053 ^ -553190583);
					command.CommandText = Convert.ToString(sql);
					reader = command.ExecuteReader();
					OwnerForm.Lb.Text = StringDecoder.urBtFrITOD(539804118 ^ 539800156);
					OwnerForm.Lb.Refresh();
					while (reader.Read())
					{
						Application.DoEvents();
						// This check works differently: QueryFirstValue returns a value, and an
						// empty string is taken to mean that no matching record exists.
						string matchedValue = ErpGateway.QueryFirstValue(Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735724970)]), StringDecoder.urBtFrITOD(-1549443950 ^ -1549455602), Convert.ToString(reader[StringDecoder.urBtFrITOD(539804118 ^ 539780398)]));
						if (matchedValue == "")
						{
							AppendError(StringDecoder.urBtFrITOD(-1076029917 ^ -1076028477) + Convert.ToString(reader[StringDecoder.urBtFrITOD(-908130927 ^ -908104927)]) + StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718712144));
							valid = false;
						}
					}
					reader.Close();
					sql = StringDecoder.urBtFrITOD(-12474357 ^ -12513833);
					sql = sql + StringDecoder.urBtFrITOD(-2039083828 + 1938528375 ^ -100554209) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-(1487481694) ^ -1487494992);
					command.CommandText = Convert.ToString(sql);
					reader = command.ExecuteReader();
					OwnerForm.Lb.Text = StringDecoder.urBtFrITOD(1513663460 ^ 1513665484);
					OwnerForm.Lb.Refresh();
					while (reader.Read())
					{
						Application.DoEvents();
						// Same pattern as the first check, with IntSettings2.aurp2kQuyg as the
						// last argument.
						loaded = ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(~-1508531829 ^ 1508525644), Convert.ToString(reader[StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454461654)]), Convert.ToString(reader[StringDecoder.urBtFrITOD(446273902 ^ 446250390)]), IntSettings2.aurp2kQuyg);
						if (!loaded)
						{
							AppendError(StringDecoder.urBtFrITOD(~-1307809919 ^ 1307809182) + Convert.ToString(reader[StringDecoder.urBtFrITOD(2141654226 << 4 ^ -93261706)]) + StringDecoder.urBtFrITOD(1506986634 ^ 1506988742));
							valid = false;
						}
					}
					reader.Close();
					sql = StringDecoder.urBtFrITOD(-1375058067 ^ -1375018629);
					sql = sql + StringDecoder.urBtFrITOD(unchecked(-(-1232592190)) ^ 1232589410) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-1384095688 ^ -1384115134);
					command.CommandText = Convert.ToString(sql);
					reader = command.ExecuteReader();
					OwnerForm.Lb.Text = StringDecoder.urBtFrITOD(-1076029917 ^ -1076010363);
					OwnerForm.Lb.Refresh();
					while (reader.Read())
					{
						Application.DoEvents();
						// Same pattern again, with IntSettings2.PollIntervalMs as the last
						// argument; SaveBill uses the same value for its per-line check.
						loaded = ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(-1401177042 ^ -1401181682), Convert.ToString(reader[StringDecoder.urBtFrITOD(-27575765 + -8800791 ^ -36382436)]), Convert.ToString(reader[StringDecoder.urBtFrITOD(-(247494372) ^ -247517724)]), IntSettings2.PollIntervalMs);
						if (!loaded)
						{
							AppendError(StringDecoder.urBtFrITOD(-1967494588 ^ -1967495260) + Convert.ToString(reader[StringDecoder.urBtFrITOD(-(643147530) ^ -643141122)]) + StringDecoder.urBtFrITOD(-(-222785620) ^ 222758114));
							valid = false;
						}
					}
					reader.Close();
					sql = StringDecoder.urBtFrITOD(~-1508531829 ^ 1508779078);
					sql = sql + StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138885078) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(564799343 ^ 564832159);
					command.CommandText = Convert.ToString(sql);
					reader = command.ExecuteReader();
					OwnerForm.Lb.Text = StringDecoder.urBtFrITOD(-549623992 << 4 ^ -204016232);
					OwnerForm.Lb.Refresh();
					while (reader.Read())
					{
						// The last check resolves each row's source line through LoadSourceInfo;
						// sourceBillId being 0 afterwards means the lookup did not return exactly
						// one row.
						LoadSourceInfo(reader[StringDecoder.urBtFrITOD(-982309192 ^ -982257984)].ToString(), Convert.ToInt64(reader[StringDecoder.urBtFrITOD(-1375058067 ^ -1375039495)]));
						if (sourceBillId == 0L)
						{
							// Unlike the other checks, this one writes Txterr directly, brings the
							// error tab forward and calls DoEvents only when a row fails.
							TextBox errors = OwnerForm.Txterr;
							string[] parts = new string[6];
							parts[0] = OwnerForm.Txterr.Text;
							parts[1] = StringDecoder.urBtFrITOD(-1644715538 ^ -1644700778);
							parts[2] = Convert.ToString(reader[StringDecoder.urBtFrITOD(-936252426 ^ -936303730)]);
							parts[3] = StringDecoder.urBtFrITOD(-15295715 ^ -15328715);
							parts[4] = Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(-(1591876197)) ^ -1591923441)]);
							parts[5] = StringDecoder.urBtFrITOD(378943817 ^ 378976383);
							errors.Text = string.Concat(parts);
							OwnerForm.Txterr.Refresh();
							OwnerForm.MainTabControl.SelectedIndex = 2;
							OwnerForm.Txterr.Focus();
							OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
							OwnerForm.Txterr.ScrollToCaret();
							valid = false;
							Application.DoEvents();
						}
					}
					reader.Close();
					// After all six checks have run, any failure ends the import here; the return
					// inside try still disposes the connection through finally.
					if (!valid)
					{
						OwnerForm.Lb.Text = "";
						AppendError(StringDecoder.urBtFrITOD(437428798 ^ 437431790));
						Interaction.MsgBox(StringDecoder.urBtFrITOD(-12474357 ^ -12474379), MsgBoxStyle.OkOnly, StringDecoder.urBtFrITOD(-74199989 ^ -74199953));
						OwnerForm.MainTabControl.SelectedIndex = 2;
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
			// TxtAbort is reset to a fixed text; SaveBill appends the number of every bill the ERP
			// rejects.
			OwnerForm.TxtAbort.Text = StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551441279);
			OwnerForm.MainTabControl.SelectedIndex = 1;
			connection = new OleDbConnection(SessionState.ServerVersion);
			try
			{
				connection.Open();
				// The bill-list query is assembled from four pieces with
				// SessionState.ClientVersion spliced into the first.
				sql = StringDecoder.urBtFrITOD(-845747266 ^ -845787666) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(1612404971 ^ 1612401925);
				sql += StringDecoder.urBtFrITOD(951930285 ^ 951924991);
				sql += StringDecoder.urBtFrITOD(565976776 ^ 565996466);
				sql += StringDecoder.urBtFrITOD(unchecked(-666112423 - -1298223318) ^ 632134027);
				command = new OleDbCommand(sql, connection);
				// The query is executed twice: this first pass only counts rows for the progress
				// bar, and the second execution below is the one actually read.
				reader = command.ExecuteReader();
				table = new DataTable();
				table.Load(reader);
				rowTotal = table.Rows.Count;
				table.Dispose();
				reader = command.ExecuteReader();
				if (rowTotal > 0)
				{
					// Maximum is set only when rows exist. Value then runs from 1 up to rowTotal,
					// so the second execution must not return more rows than the first, or setting
					// Value would exceed Maximum and throw.
					OwnerForm.ProgressIndicator.Maximum = rowTotal;
					OwnerForm.ProgressIndicator.Visible = true;
					OwnerForm.Lb.Visible = true;
				}
				// Cleared before any bill is saved, whether or not any save later succeeds.
				SessionState.IsDirty = false;
				// One-based, so the first bill shows as 1 of rowTotal.
				int rowNumber = 1;
				while (reader.Read())
				{
					TextBox progressText = OwnerForm.Lb;
					string[] progressParts = new string[5];
					progressParts[0] = StringDecoder.urBtFrITOD(-570659787 ^ -570659447);
					progressParts[1] = Convert.ToString(rowNumber);
					progressParts[2] = StringDecoder.urBtFrITOD(-122797193 ^ -122800493);
					progressParts[3] = Convert.ToString(rowTotal);
					progressParts[4] = StringDecoder.urBtFrITOD(-1833269755 ^ -1833241613);
					progressText.Text = string.Concat(progressParts);
					OwnerForm.Lb.Refresh();
					OwnerForm.ProgressIndicator.Value = rowNumber;
					OwnerForm.ProgressIndicator.Refresh();
					// SaveBill gets four values from the current row; a false result adds a Txterr
					// line naming the bill, but the loop carries on with the next bill.
					if (!SaveBill(Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(-(-1035356050)) ^ 1035395946)]), Convert.ToString(reader[StringDecoder.urBtFrITOD(1557292096 ^ 1557269208)]), Convert.ToString(reader[StringDecoder.urBtFrITOD(463176879 ^ 463202831)]), Convert.ToString(reader[StringDecoder.urBtFrITOD(1314915865 ^ 1314941159)])))
					{
						Application.DoEvents();
						AppendError(StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548835685) + Convert.ToString(reader[StringDecoder.urBtFrITOD(-1401177042 ^ -1401171314)]) + StringDecoder.urBtFrITOD(-982309192 ^ -982286218));
					}
					// The DateDiff result is divided by 60 and formatted, and the status label is
					// updated after every bill.
					elapsed = DateAndTime.DateDiff(StringDecoder.urBtFrITOD(-1375058067 ^ -1375057569), startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
					OwnerForm.StatusLabel.Text = StringDecoder.urBtFrITOD(672908641 ^ 672910169) + Strings.Format(elapsed / 60.0, StringDecoder.urBtFrITOD(-140405765 - 410958854 ^ -551364169)) + StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668927516);
					OwnerForm.Refresh();
					rowNumber++;
				}
				// Written again after the loop, so the label shows a time even when the bill list
				// was empty and the loop never ran.
				elapsed = DateAndTime.DateDiff(StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952927031), startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
				OwnerForm.StatusLabel.Text = StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007008010) + Strings.Format(elapsed / 60.0, StringDecoder.urBtFrITOD(-1066751833 ^ -1066752283)) + StringDecoder.urBtFrITOD(-122797193 ^ -122794707);
				OwnerForm.ProgressIndicator.Visible = false;
				OwnerForm.Lb.Text = StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883805223);
				reader.Close();
			}
			finally
			{
				if (connection != null)
				{
					((IDisposable)connection).Dispose();
				}
			}
			// A last status update made after the connection is disposed.
			elapsed = DateAndTime.DateDiff(StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24626586), startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
			OwnerForm.StatusLabel.Text = StringDecoder.urBtFrITOD(564799343 ^ 564799831) + Strings.Format(elapsed / 60.0, StringDecoder.urBtFrITOD(-1967494588 ^ -1967496186)) + StringDecoder.urBtFrITOD(1604961519 ^ 1604962997);
			OwnerForm.Lb.Refresh();
		}

		/// <summary>
		/// Adds no separator of its own, so each message must carry any line break itself. The
		/// caret is moved to the end and scrolled into view so the newest error stays visible.
		/// </summary>
		private void AppendError(string message)
		{
			TextBox errors = OwnerForm.Txterr;
			errors.Text = errors.Text + message;
			errors.Refresh();
			errors.Focus();
			errors.Select(errors.TextLength, 0);
			errors.ScrollToCaret();
		}

		/// <summary>
		/// Doubles every single quote so the value can sit inside a single-quoted SQL literal; for
		/// example a'b becomes a''b. Null is returned as null, which string concatenation then
		/// treats as empty.
		/// </summary>
		private static string EscapeSql(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Saves one bill. It reads the bill's lines from the source by organization and bill
		/// number, logs in to the ERP, and builds one save request whose header comes from fixed
		/// values, the arguments and the first line, and whose entries come from every line. It
		/// returns true only when the save reports success; a failed login returns false with no
		/// message of its own.
		/// </summary>
		private bool SaveBill(string organization, string headerValue, string billNumber, string lookupKey)
		{
			TextBox log = OwnerForm.txtlog;
			// A timestamp and the bill number are logged before any work, so the log shows which
			// bill was in progress if a later step throws.
			log.Text = string.Concat(log.Text, Convert.ToString(DateTime.Now), StringDecoder.urBtFrITOD(586015962 ^ 586022250), billNumber, StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247493870));
			// The using block disposes this connection on every return path, including the false
			// return after a failed login.
			using (OleDbConnection connection = new OleDbConnection(SessionState.ServerVersion))
			{
				connection.Open();
				string sql = StringDecoder.urBtFrITOD(-1401177042 ^ -1401182744);
				sql = sql + StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643459029) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623810316);
				// Both values go through EscapeSql because they are placed inside quoted literals
				// in the query text.
				sql = string.Concat(sql, StringDecoder.urBtFrITOD(1787225619 ^ 1787256999), EscapeSql(organization), StringDecoder.urBtFrITOD(-122797193 ^ -122800849), EscapeSql(billNumber), StringDecoder.urBtFrITOD(unchecked(-(1535323844)) ^ -1535337656));
				sql += StringDecoder.urBtFrITOD(378943817 ^ 378949437);
				OleDbCommand command = new OleDbCommand(sql, connection);
				// The reader stays open during the whole request build below, while ERP calls are
				// made for each line.
				OleDbDataReader reader = command.ExecuteReader();
				// A new client and login are made for every bill, and LoadSourceInfo and
				// LoadPriceRates do the same for every lookup.
				K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
				string loginResult = ((ApiClient)client).ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
				// The login reply is parsed as JSON, and only a result type of 1 counts as a
				// successful login.
				int resultType = JObject.Parse(loginResult)[StringDecoder.urBtFrITOD(1879443545 ^ 1879444047)].Value<int>();
				if (resultType == 1)
				{
					string formId = StringDecoder.urBtFrITOD(unchecked(-(-222785620)) ^ 222650322);
					// updateFields stays empty and returnFields holds one object; together with
					// the nine option values they form the request around the model.
					JArray updateFields = new JArray();
					JArray returnFields = new JArray();
					JObject returnField = new JObject();
					returnField.Add(StringDecoder.urBtFrITOD(564799343 ^ 564798783), new JValue(StringDecoder.urBtFrITOD(-976626665 ^ -976639323)));
					returnFields.Add(returnField);
					string saveOption1 = StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668930596);
					string saveOption2 = "";
					string saveOption3 = StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19681178);
					string saveOption4 = StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623807634);
					string saveOption5 = StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883824737);
					string saveOption6 = StringDecoder.urBtFrITOD(-1066751833 ^ -1066751291);
					string saveOption7 = StringDecoder.urBtFrITOD(-140707255 ^ -140707797);
					string saveOption8 = StringDecoder.urBtFrITOD(586015962 ^ 585994782);
					string saveOption9 = StringDecoder.urBtFrITOD(1889502137 ^ 1889501659);
					JObject request = new JObject();
					request.Add(StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734202208), updateFields);
					request.Add(StringDecoder.urBtFrITOD(1264330365 ^ 1264329949), returnFields);
					request.Add(StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764925839), new JValue(saveOption1));
					request.Add(StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487481280), new JValue(saveOption2));
					request.Add(StringDecoder.urBtFrITOD(1604961519 ^ 1604961811), new JValue(saveOption3));
					request.Add(StringDecoder.urBtFrITOD(-1644715538 ^ -1644715324), new JValue(saveOption4));
					request.Add(StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33194257), new JValue(saveOption5));
					request.Add(StringDecoder.urBtFrITOD(-217439239 ^ -217440109), new JValue(saveOption6));
					request.Add(StringDecoder.urBtFrITOD(751647727 ^ 751646825), new JValue(saveOption7));
					request.Add(StringDecoder.urBtFrITOD(1879443545 ^ 1879444469), new JValue(saveOption8));
					request.Add(StringDecoder.urBtFrITOD(unchecked(-(-222785620)) ^ 222786458), new JValue(saveOption9));
					JObject model = new JObject();
					// The model id is fixed at 0 for every bill.
					int billId = 0;
					model.Add(StringDecoder.urBtFrITOD(-12474357 ^ -12475617), new JValue(billId));
					// The bill number is sent only when SessionState.Priority is 0; otherwise the
					// model carries no number, and on success the number is read back from the
					// save reply.
					if (SessionState.Priority == 0)
					{
						model.Add(StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005622604), new JValue(billNumber));
					}
					string headerText = headerValue;
					model.Add(StringDecoder.urBtFrITOD(420268606 << 5 ^ 563687646), new JValue(headerText));
					// orgRef is added under several keys here and in each entry; Json.NET copies a
					// token that already has a parent when it is added again, so each key ends up
					// with its own copy.
					JObject orgRef = new JObject();
					string value = organization;
					orgRef.Add(StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -144668), new JValue(value));
					model.Add(StringDecoder.urBtFrITOD(564799343 ^ 564810115), orgRef);
					model.Add(StringDecoder.urBtFrITOD(1314915865 ^ 1314956575), orgRef);
					JObject typeRef = new JObject();
					typeRef.Add(StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695262412), new JValue(StringDecoder.urBtFrITOD(unchecked(-(-222785620)) ^ 222781822)));
					model.Add(StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695219712), typeRef);
					model.Add(StringDecoder.urBtFrITOD(149741408 ^ 149716402), new JValue(StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487484024)));
					model.Add(StringDecoder.urBtFrITOD(1321775076 ^ 1321733396), orgRef);
					JArray entries = new JArray();
					// Counts the lines read; header fields that depend on source data are filled
					// from the first line only.
					short rowIndex = 0;
					string fieldName;
					int fieldIndex;
					// If the line query returns no rows, the first-line header fields are never
					// added and the request is sent with an empty entries array.
					while (reader.Read())
					{
						rowIndex++;
						JObject entry = new JObject();
						if (rowIndex == 1)
						{
							JObject customerRef = new JObject();
							value = Convert.ToString(reader[StringDecoder.urBtFrITOD(936446317 << 2 ^ -549172570)]);
							customerRef.Add(StringDecoder.urBtFrITOD(1822474088 ^ 219201099 ^ 1638925615), new JValue(value));
							model.Add(StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15559157), customerRef);
							model.Add(StringDecoder.urBtFrITOD(~-1186437358 ^ 1186431841), new JValue(Convert.ToString(reader[StringDecoder.urBtFrITOD(-810081490 ^ -810070650)])));
							JObject currencyRef = new JObject();
							value = Convert.ToString(reader[StringDecoder.urBtFrITOD(1604961519 ^ 1604954719)]);
							currencyRef.Add(StringDecoder.urBtFrITOD(-1025690180 ^ -1025691216), new JValue(value));
							model.Add(StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631600524), currencyRef);
							JObject lookupRef = new JObject();
							// QueryFirstInt turns lookupKey into an id, and the same reference
							// object is placed under two model keys.
							int lookupId = ErpGateway.QueryFirstInt(lookupKey);
							lookupRef.Add(StringDecoder.urBtFrITOD(565976776 ^ 565969964), new JValue(lookupId));
							model.Add(StringDecoder.urBtFrITOD(~-836359424 ^ 836357641), lookupRef);
							model.Add(StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19550902), lookupRef);
							// A column whose first two characters match one prefix is copied into
							// the model as a plain string under the rest of its name. A second
							// prefix makes a nested object with one key instead. Example: a column
							// made of the prefix plus Name becomes model key Name. JObject.Add
							// throws if that key is already in the model.
							for (fieldIndex = 0; fieldIndex < reader.FieldCount; fieldIndex++)
							{
								fieldName = reader.GetName(fieldIndex);
								if (fieldName.Substring(0, 2) == StringDecoder.urBtFrITOD(unchecked(-(224897777)) ^ -224907947))
								{
									model.Add(fieldName.Substring(2, fieldName.Length - 2), new JValue(Convert.ToString(reader[fieldName])));
								}
								if (fieldName.Substring(0, 2) == StringDecoder.urBtFrITOD(1050486580 ^ 1050500950))
								{
									JObject numberRef = new JObject();
									string numberKey = StringDecoder.urBtFrITOD(1411227564 ^ 1411226528);
									string numberValue = Convert.ToString(reader[fieldName]);
									numberRef[numberKey] = new JValue(numberValue);
									model.Add(fieldName.Substring(2, fieldName.Length - 2), numberRef);
								}
							}
						}
						// From here on, every line becomes one entry, the first line included.
						entry.Add(StringDecoder.urBtFrITOD(951930285 ^ 951896897), new JValue(StringDecoder.urBtFrITOD(1604961519 ^ 1604961921)));
						value = Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33205079)]);
						JObject materialRef = new JObject();
						materialRef.Add(StringDecoder.urBtFrITOD(-1375058067 ^ -1375059103), new JValue(value));
						entry.Add(StringDecoder.urBtFrITOD(-12474357 ^ -12464003), materialRef);
						entry.Add(StringDecoder.urBtFrITOD(-845747266 ^ -845714264), new JValue(StringDecoder.urBtFrITOD(1340944928 ^ 1340941142)));
						bool materialFound = ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(1340944928 ^ 1340941312), Convert.ToString(reader[StringDecoder.urBtFrITOD(-15295715 ^ -15289835)]), organization, IntSettings2.PollIntervalMs);
						// Region and endpoint values come from StringSettings rather than the row,
						// so every entry gets the same two references.
						value = StringSettings.RegionCode;
						JObject regionRef = new JObject();
						regionRef.Add(StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138886278), new JValue(value));
						entry.Add(StringDecoder.urBtFrITOD(539804118 ^ 539801926), regionRef);
						entry.Add(StringDecoder.urBtFrITOD(-1833269755 ^ -1833295357), regionRef);
						value = StringSettings.EndpointUrl;
						JObject endpointRef = new JObject();
						endpointRef.Add(StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845409994), new JValue(value));
						entry.Add(StringDecoder.urBtFrITOD(1321775076 ^ 1321735846), endpointRef);
						double firstAmount = Convert.ToDouble(reader[StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474764195)]);
						double secondAmount = Convert.ToDouble(reader[StringDecoder.urBtFrITOD(1264330365 ^ 1264365365)]);
						entry.Add(StringDecoder.urBtFrITOD(420268606 << 5 ^ 563732578), new JValue(firstAmount));
						double thirdAmount = Convert.ToDouble(reader[StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718708780)]);
						entry.Add(StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100540947), new JValue(thirdAmount));
						entry.Add(StringDecoder.urBtFrITOD(-845747266 ^ -845769984), new JValue(Convert.ToDouble(reader[StringDecoder.urBtFrITOD(-891464673 ^ -891471149)])));
						// Convert.ToString maps DBNull to an empty string, so a null column and an
						// empty one both skip the two optional fields.
						value = Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(-(-1232592190)) ^ 1232581580)]);
						if (value != "")
						{
							entry.Add(StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551443145), new JValue(value));
							entry.Add(StringDecoder.urBtFrITOD(936446317 << 2 ^ -549167782), new JValue(Convert.ToString(reader[StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65417508)])));
						}
						value = Convert.ToString(reader[StringDecoder.urBtFrITOD(751647727 ^ 751634105)]);
						JObject unitRef = new JObject();
						unitRef.Add(StringDecoder.urBtFrITOD(1456900792 ^ 1456901812), new JValue(value));
						entry.Add(StringDecoder.urBtFrITOD(-12474357 ^ -12463869), unitRef);
						value = Convert.ToString(reader[StringDecoder.urBtFrITOD(-553220053 ^ -553195827)]);
						JObject nestedRef = new JObject();
						JObject nestedNumber = new JObject();
						nestedNumber.Add(StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136618771), new JValue(value));
						nestedRef.Add(StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138887574), nestedNumber);
						entry.Add(StringDecoder.urBtFrITOD(-140707255 ^ -140737789), nestedRef);
						value = Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591019442)]);
						// The optional reference is added only when its column is not empty, like
						// the pair above.
						if (value != "")
						{
							JObject optionalRef = new JObject();
							optionalRef.Add(StringDecoder.urBtFrITOD(1411227564 ^ 1411226528), new JValue(value));
							entry.Add(StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264248909), optionalRef);
						}
						value = Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591056186)]);
						JObject warehouseRef = new JObject();
						warehouseRef.Add(StringDecoder.urBtFrITOD(-758617702 ^ -758616682), new JValue(value));
						entry.Add(StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551454125), warehouseRef);
						string entryText = Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(-(718374578)) ^ -718378378)]);
						entry.Add(StringDecoder.urBtFrITOD(1164412270 ^ 1164387004), new JValue(entryText));
						entry.Add(StringDecoder.urBtFrITOD(1321775076 ^ 1321767932), new JValue(StringDecoder.urBtFrITOD(936446317 << 2 ^ -549181478)));
						entry.Add(StringDecoder.urBtFrITOD(1164412270 ^ 1164442654), new JValue(StringDecoder.urBtFrITOD(-810081490 ^ -810075132)));
						JObject entryOrgRef = new JObject();
						value = organization;
						entryOrgRef.Add(StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33195603), new JValue(value));
						entry.Add(StringDecoder.urBtFrITOD(-1549443950 ^ -1549458146), entryOrgRef);
						entry.Add(StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222213534), new JValue(firstAmount));
						entry.Add(StringDecoder.urBtFrITOD(-1549443950 ^ -1549403284), new JValue(secondAmount));
						JObject fixedRef = new JObject();
						value = StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19690186);
						fixedRef.Add(StringDecoder.urBtFrITOD(2141654226 << 4 ^ -93271764), new JValue(value));
						entry.Add(StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631597000), fixedRef);
						entry.Add(StringDecoder.urBtFrITOD(308656770 ^ 308659034), new JValue(StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551443437)));
						entry.Add(StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -150278), orgRef);
						entry.Add(StringDecoder.urBtFrITOD(308656770 ^ 308616452), new JValue(StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19684482)));
						// The lookup must run before the block below, because that block reads the
						// fields it sets; a line with no single match gets no link fields at all.
						LoadSourceInfo(reader[StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36402580)].ToString(), Convert.ToInt64(reader[StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275168739)]));
						if (sourceBillId != 0L)
						{
							entry.Add(StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138850788), new JValue(sourceBillId));
							entry.Add(StringDecoder.urBtFrITOD(-1482642865 ^ -1482611913), new JValue(sourceBillNo));
							entry.Add(StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952960139), new JValue(sourceRowId));
							entry.Add(StringDecoder.urBtFrITOD(-845747266 ^ -845716968), new JValue(sourceSeq));
							entry.Add(StringDecoder.urBtFrITOD(-1804364295 ^ -1804460999), new JValue(sourceRowId));
							entry.Add(StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623839204), new JValue(StringDecoder.urBtFrITOD(-1025690180 ^ -1025566398)));
							entry.Add(StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734105128), new JValue(sourceHeadId));
							entry.Add(StringDecoder.urBtFrITOD(-1944616155 ^ -1944677307), new JValue(reader[StringDecoder.urBtFrITOD(751647727 ^ 751649175)].ToString()));
							entry.Add(StringDecoder.urBtFrITOD(unchecked(-666112423 - -1298223318) ^ 632156451), new JValue(sourceEntryId));
							entry.Add(StringDecoder.urBtFrITOD(-1014904730 ^ -1015004888), new JValue(Convert.ToInt32(reader[StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149406243)])));
							// Each linked entry carries one link object built from the source head
							// and entry ids, the tax rate and secondAmount.
							JArray links = new JArray();
							JObject link = new JObject();
							// Must run before DiscountRate and TaxRate are read from SessionState,
							// since it stores them there; if its login fails, they keep the values
							// from the previous call.
							LoadPriceRates(sourceHeadId, sourceEntryId);
							entry.Add(StringDecoder.urBtFrITOD(-908130927 ^ -908092291), new JValue(SessionState.DiscountRate));
							entry.Add(StringDecoder.urBtFrITOD(1612404971 ^ 1612432107), new JValue(SessionState.TaxRate));
							link.Add(StringDecoder.urBtFrITOD(unchecked(-(224897777)) ^ -224907321), new JValue(StringDecoder.urBtFrITOD(-908130927 ^ -908361921)));
							link.Add(StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631597398), new JValue(StringDecoder.urBtFrITOD(unchecked(-(718374578)) ^ -718666864)));
							link.Add(StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511283082), new JValue(sourceHeadId));
							link.Add(StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144103265), new JValue(sourceEntryId));
							link.Add(StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952960611), new JValue(SessionState.TaxRate));
							link.Add(StringDecoder.urBtFrITOD(-1644715538 ^ -1644811706), new JValue(secondAmount));
							links.Add(link);
							entry.Add(StringDecoder.urBtFrITOD(~-1508531829 ^ 1508516376), links);
						}
						// A second pair of prefixes does for each entry what the first pair did
						// for the model, again keyed by the column name without its first two
						// characters.
						for (fieldIndex = 0; fieldIndex < reader.FieldCount; fieldIndex++)
						{
							fieldName = reader.GetName(fieldIndex);
							if (fieldName.Substring(0, 2) == StringDecoder.urBtFrITOD(1456900792 ^ 1456928322))
							{
								entry.Add(fieldName.Substring(2, fieldName.Length - 2), new JValue(Convert.ToString(reader[fieldName])));
							}
							if (fieldName.Substring(0, 2) == StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136595997))
							{
								JObject numberRef = new JObject();
								string numberKey = StringDecoder.urBtFrITOD(1557292096 ^ 1557291084);
								string numberValue = Convert.ToString(reader[fieldName]);
								numberRef[numberKey] = new JValue(numberValue);
								entry.Add(fieldName.Substring(2, fieldName.Length - 2), numberRef);
							}
						}
						entries.Add(entry);
					}
					model.Add(StringDecoder.urBtFrITOD(1612404971 ^ 1612406653), entries);
					request.Add(StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895273846), model);
					// The request is serialized without indentation and one fixed substring is
					// then replaced, so the replacement acts on the compact text that is sent.
					string json = request.ToString(Formatting.None);
					json = json.Replace(StringDecoder.urBtFrITOD(1612404971 ^ 1612391905), StringDecoder.urBtFrITOD(1321775076 ^ 1321784020));
					string saveResult = client.Save(formId, json);
					JObject response = JObject.Parse(saveResult);
					// Success is read from a flag three levels deep in the reply; if any of those
					// levels is missing, the indexing throws instead of giving false.
					bool success = response[StringDecoder.urBtFrITOD(~-836359424 ^ 836358929)][StringDecoder.urBtFrITOD(1604961519 ^ 1604961041)][StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883826205)].Value<bool>();
					if (success)
					{
						// On success the new id and the number in the first result are read; that
						// number is wrapped in JSON for the submit and audit calls, made in that
						// order.
						int savedId = response[StringDecoder.urBtFrITOD(-12474357 ^ -12472347)][StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247493818)].Value<int>();
						JArray results = JArray.Parse(response[StringDecoder.urBtFrITOD(463176879 ^ 463176513)][StringDecoder.urBtFrITOD(1506986634 ^ 1506989366)].ToString());
						string savedNumber = results[0][StringDecoder.urBtFrITOD(unchecked(-(-1922514242)) ^ 1922517614)].ToString();
						string submitResult = client.Submit(formId, StringDecoder.urBtFrITOD(unchecked(922480922 - -296287536) ^ 1218766350) + savedNumber + StringDecoder.urBtFrITOD(-810081490 ^ -810079316));
						string auditResult = client.Audit(formId, StringDecoder.urBtFrITOD(-1482642865 ^ -1482644981) + savedNumber + StringDecoder.urBtFrITOD(1513663460 ^ 1513665592));
						TextBox savedLog = OwnerForm.txtlog;
						savedLog.Text = string.Concat(new object[]
						{
							savedLog.Text,
							StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643455253),
							savedId,
							StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149435287),
							savedNumber,
							StringDecoder.urBtFrITOD(-74199989 ^ -74199483)
						});
						// With SessionState.IsPosted set, the log is scrolled to its end and tab
						// index 1 is shown after each saved bill.
						if (SessionState.IsPosted)
						{
							OwnerForm.txtlog.Focus();
							OwnerForm.txtlog.Select(OwnerForm.txtlog.TextLength, 0);
							OwnerForm.txtlog.ScrollToCaret();
							OwnerForm.MainTabControl.SelectedIndex = 1;
						}
						return true;
					}
					// A rejected bill is listed in TxtAbort, and only the first entry of the
					// reply's error array is copied to Txterr.
					TextBox abortList = OwnerForm.TxtAbort;
					abortList.Text = abortList.Text + billNumber + StringDecoder.urBtFrITOD(1824279551 ^ 1824279025);
					JArray errors = JArray.Parse(response[StringDecoder.urBtFrITOD(672908641 ^ 672907919)][StringDecoder.urBtFrITOD(1612404971 ^ 1612406549)][StringDecoder.urBtFrITOD(-1066751833 ^ -1066753373)].ToString());
					string errorMessage = errors[0][StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149435059)].ToString();
					OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + StringDecoder.urBtFrITOD(-1944616155 ^ -1944607755) + errorMessage + StringDecoder.urBtFrITOD(-908130927 ^ -908130401);
					OwnerForm.Txterr.Focus();
					OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
					OwnerForm.Txterr.ScrollToCaret();
					OwnerForm.MainTabControl.SelectedIndex = 2;
					return false;
				}
				// Reached only when login fails; nothing is written to Txterr here, so the
				// caller's message is the only trace.
				return false;
			}
		}

		/// <summary>
		/// Queries the ERP for the row identified by headId and entryId and stores its first two
		/// values in SessionState.DiscountRate and SessionState.TaxRate. Exactly one result row
		/// sets them, and zero or several rows set both to 0.0. If the login check fails, neither
		/// is touched.
		/// </summary>
		private void LoadPriceRates(long headId, long entryId)
		{
			K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
			string loginResult = ((ApiClient)client).ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			if (JObject.Parse(loginResult)[StringDecoder.urBtFrITOD(-1549443950 ^ -1549443452)].Value<int>() == 1)
			{
				string formId = StringDecoder.urBtFrITOD(-1025690180 ^ -1025721268);
				string fieldKeys = StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895033720);
				// The filter text is built by appending the two ids; as longs they need no
				// quoting.
				string filter = StringDecoder.urBtFrITOD(-891464673 ^ -891434525) + headId + StringDecoder.urBtFrITOD(-1066751833 ^ -1066682265) + entryId;
				string orderString = "";
				int topRowCount = 0;
				int startRow = 0;
				int limit = 0;
				// The query object always has the same seven keys; topRowCount, startRow and limit
				// are 0 and no ordering is given.
				JObject query = new JObject();
				query.Add(StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952955713), new JValue(formId));
				query.Add(StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551376479), new JValue(fieldKeys));
				query.Add(StringDecoder.urBtFrITOD(~-836359424 ^ 836348565), new JValue(filter));
				query.Add(StringDecoder.urBtFrITOD(1050486580 ^ 1050499506), new JValue(orderString));
				query.Add(StringDecoder.urBtFrITOD(-958320926 ^ -958312382), new JValue(topRowCount));
				query.Add(StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952955839), new JValue(startRow));
				query.Add(StringDecoder.urBtFrITOD(-459297281 ^ -459287759), new JValue(limit));
				string queryJson = query.ToString(Formatting.None);
				List<List<object>> rows = client.ExecuteBillQuery(queryJson);
				if (rows.Count == 1)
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
		/// Looks up one source line by key and line number and stores six of its values in the
		/// source fields, which RunImport and SaveBill read right after the call. If the login
		/// check fails, the fields keep the values of the previous lookup.
		/// </summary>
		private void LoadSourceInfo(string sourceKey, long sourceLine)
		{
			K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
			string loginResult = ((ApiClient)client).ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			if (JObject.Parse(loginResult)[StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24627646)].Value<int>() == 1)
			{
				string formId = StringDecoder.urBtFrITOD(-1223389719 ^ -1223253737);
				string fieldKeys = StringDecoder.urBtFrITOD(1557292096 ^ 1557536582);
				// sourceKey is escaped because it goes inside quotes in the filter, while
				// sourceLine is a number appended as it is.
				string filter = StringDecoder.urBtFrITOD(-15295715 ^ -15263865) + EscapeSql(sourceKey) + StringDecoder.urBtFrITOD(unchecked(-(-222785620)) ^ 222760526) + sourceLine;
				string orderString = "";
				int topRowCount = 0;
				int startRow = 0;
				int limit = 0;
				JObject query = new JObject();
				query.Add(StringDecoder.urBtFrITOD(1411227564 ^ 1411244520), new JValue(formId));
				query.Add(StringDecoder.urBtFrITOD(-853083340 ^ -853113504), new JValue(fieldKeys));
				query.Add(StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626363271), new JValue(filter));
				query.Add(StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626363243), new JValue(orderString));
				query.Add(StringDecoder.urBtFrITOD(1456900792 ^ 1456927768), new JValue(topRowCount));
				query.Add(StringDecoder.urBtFrITOD(-1549443950 ^ -1549458904), new JValue(startRow));
				query.Add(StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005624494), new JValue(limit));
				string queryJson = query.ToString(Formatting.None);
				List<List<object>> rows = client.ExecuteBillQuery(queryJson);
				// Exactly one matching row fills the six fields from columns 0 to 5; no rows or
				// several rows reset them, and sourceBillId being 0 is what callers test.
				if (rows.Count == 1)
				{
					List<object> row = rows[0];
					sourceHeadId = Convert.ToInt64(row[0]);
					sourceEntryId = Convert.ToInt64(row[1]);
					sourceBillId = Convert.ToInt64(row[2]);
					sourceBillNo = Convert.ToString(row[3]);
					sourceRowId = Convert.ToInt64(row[4]);
					sourceSeq = Convert.ToInt64(row[5]);
				}
				else
				{
					sourceHeadId = 0L;
					sourceEntryId = 0L;
					sourceBillId = 0L;
					sourceBillNo = "";
					sourceRowId = 0L;
					sourceSeq = 0L;
				}
			}
		}

		/// <summary>
		/// Each new instance first calls StringDecoder.llntZANuqQ.
		/// </summary>
		public BillImporter()
		{
			StringDecoder.llntZANuqQ();
		}

		/// <summary>
		/// Runs StringDecoder.mqRtgDiLZX once, before the type is first used.
		/// </summary>
		static BillImporter()
		{
			StringDecoder.mqRtgDiLZX();
		}
	}
}
