/*
 * Reads pending purchase rows from a local OLE DB database and pushes them into the cloud ERP
 * through K3CloudApiClient, reporting progress and errors in controls on mainForm. RunSync drives
 * the run on the UI thread: a row-limit check, a check that the source query returns every
 * expected column, optional existence checks in the ERP, and then a loop that calls SaveBill once
 * per pending document. SaveBill reads all rows of one document and calls QuerySupplier and
 * QueryMaterial, which leave their results in the shared instance fields that SaveBill copies into
 * the JSON request. It then saves, submits and audits the document. The ERP methods open a new
 * client and log in on every call, and each database stage opens its own connection from
 * SessionState.ServerVersion.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using App.Records;
using App.IntSettings;
using ApiModel;
using K3Cloud.Integration;
using Resources;

namespace CloudSync
{
	
	/// <summary>
	/// Pushes pending local purchase documents into the cloud ERP. The supplier, material and
	/// base-unit fields are scratch state: SaveBill fills the supplier from the first source row
	/// and the material and base unit from each row, so one instance must never run two
	/// SaveBill calls at once.
	/// </summary>
	internal sealed class CloudSyncWorker
	{
		/// <summary>
		/// Filled by QuerySupplier together with FSupplierID, and reset to an empty string before
		/// every lookup.
		/// </summary>
		private string FSupplierNo;
		/// <summary>
		/// Written into the document head by SaveBill; 0 means the login failed or the supplier
		/// lookup did not return exactly one row.
		/// </summary>
		private Int64 FSupplierID;
		/// <summary>
		/// FMATERIALID and FBASEUNITID are filled as a pair from one result row by QueryMaterial
		/// and read by SaveBill for the entry being built at that moment.
		/// </summary>
		private Int64 FMATERIALID;
		private Int64 FBASEUNITID;

		/// <summary>
		/// Must be assigned before RunSync. RunSync and SaveBill write straight into its controls
		/// (Lb, Txterr, txtlog, MainTabControl, ProgressIndicator, StatusLabel).
		/// </summary>
		public K3Cloud数据接口.MainForm mainForm;

        #region CloudSyncWorker

		#region RunSync

		/// <summary>
		/// A failure in the limit check, the column check or the existence checks returns before
		/// SaveBill is ever called. In the push loop a failed document is only logged and the loop
		/// goes on to the next one. Application.DoEvents and the Refresh calls keep the form
		/// painting while the work runs synchronously.
		/// </summary>
		public void RunSync()
		{
			// Refuses to run when SessionState.RowCount is above 10 unless entry 86 of
			// SessionState.ValidFlags is set. For example, RowCount 11 with that flag false shows
			// the warning and returns before any UI change or database access.
			if (SessionState.RowCount > 10 && !SessionState.ValidFlags[86])
			{
				MessageBox.Show(StringDecoder.Decode(-853083340 ^ -853083340), StringDecoder.Decode(-958320926 ^ -958320954), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			// Start time for the elapsed figures written to StatusLabel during and after the push
			// loop.
			DateTime startTime = DateTime.Now;
			double elapsedSeconds;
			bool allOk;
			string sql;
			OleDbCommand cmd;
			OleDbDataReader reader;
			DataTable table;

			// Lb is shown now so its status text is visible while the column check runs.
			mainForm.Lb.Visible = true;
			mainForm.Lb.Text = StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548838569);
			// Both text boxes are cleared so each run starts with fresh log and error text; header
			// lines are then appended to each.
			mainForm.Txterr.Text = "";
			mainForm.txtlog.Text = "";
			mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(539804118 ^ 539540974);
			mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(-1549443950 ^ -1549443894);
			// Repaints are forced now because the synchronous database work below would otherwise
			// hold them back.
			mainForm.Txterr.Refresh();
			mainForm.txtlog.Text = mainForm.txtlog.Text + StringDecoder.Decode(unchecked(-(247494372)) ^ -247728860);
			mainForm.txtlog.Text = mainForm.txtlog.Text + StringDecoder.Decode(425400566 ^ 425400494);
			mainForm.txtlog.Refresh();
			// allOk collects the result of the column check only; it is set to true again before
			// the existence checks.
			allOk = true;
			mainForm.Lb.Refresh();
			mainForm.Refresh();

			using (OleDbConnection conn = new OleDbConnection(SessionState.ServerVersion))
			{
				conn.Open();
				sql = StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487480114);
				sql = sql + StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643456143) + SessionState.ClientVersion + StringDecoder.Decode(-1833269755 ^ -1833269101);
				cmd = new OleDbCommand(sql, conn);
				// A CommandTimeout of 0 lets this query run without a time limit.
				cmd.CommandTimeout = 0;
				reader = cmd.ExecuteReader();
				table = new DataTable();
				// The table is loaded only to read the column names of the result; its rows are
				// not used.
				table.Load(reader);

				// Column names the source query must return. Entry i pairs with entry i of
				// missingColumnMessages, so both arrays must keep the same length and order.
				string[] requiredColumns = new string[]
				{
					StringDecoder.Decode(-12474357 ^ -12466517),
					StringDecoder.Decode(-1461891257 ^ -1461885361),
					StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638965117),
					StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845296372),
					StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138770634),
					StringDecoder.Decode(-516919413 ^ -516804667),
					StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591761467),
					StringDecoder.Decode(~-1508531829 ^ 1508384282),
					StringDecoder.Decode(-1529850518 >> 1 ^ -764930077),
					StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264223181),
					StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626386689),
					StringDecoder.Decode(-9192908 >> 6 ^ -169456),
					StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883829017),
					StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474754593),
					StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -953077119),
					StringDecoder.Decode(-976626665 ^ -976511843),
					StringDecoder.Decode(-1076029917 ^ -1075882319),
					StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218883284),
					StringDecoder.Decode(1164646136 << 4 ^ 1454451390),
					StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591893807),
					StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632258437),
					StringDecoder.Decode(990159936 >> 6 ^ 15489023),
					StringDecoder.Decode(951930285 ^ 951934701)
				};
				// StringDecoder ids of the message shown for each missing column, in the same
				// order as requiredColumns.
				int[] missingColumnMessages = new int[]
				{
					420268606 << 5 ^ 563685510,
					-1770644296 ^ -1770638036,
					1824279551 ^ 1824314727,
					-891464673 ^ -891738029,
					~-2086189176 ^ 2086454285,
					-1537909915 ^ -979340434 ^ 1643205795,
					271989741 << 2 ^ 1088197484,
					-74199989 ^ -73944765,
					-553220053 ^ -553208507,
					unchecked(-(-1232592190)) ^ 1232587066,
					unchecked(1642778868 - -1699258887) ^ -952932649,
					1277692173 << 3 ^ 1631645036,
					1261092703 ^ -1175760163 ^ -222168782,
					1241922757 ^ 1241917853,
					1822474088 ^ 219201099 ^ 1639218199,
					420268606 << 5 ^ 563952292,
					-1076029917 ^ -1076270161,
					446273902 ^ 446555350,
					1340944928 ^ 1340961918,
					-983556502 ^ -1990073587 ^ 1275182061,
					unchecked(780298172 - -225344164) ^ 1005887364,
					unchecked(922480922 - -296287536) ^ 1218750788,
					1314915865 ^ 1314919321
				};
				// foundColumns[i] becomes true once requiredColumns[i] appears among the result's
				// columns.
				bool[] foundColumns = new bool[requiredColumns.Length];

				for (int loopI = 0; loopI < table.Columns.Count; loopI++)
				{
					// Array.IndexOf uses ordinary string equality, so a name must match exactly,
					// including case. Result columns that are not in the list are ignored.
					int index = Array.IndexOf(requiredColumns, table.Columns[loopI].ColumnName);
					if (index >= 0)
					{
						foundColumns[index] = true;
					}
				}
				// Every missing column appends its own message, so all gaps are reported in one
				// run instead of only the first.
				for (int loopI = 0; loopI < foundColumns.Length; loopI++)
				{
					if (!foundColumns[loopI])
					{
						mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(missingColumnMessages[loopI]);
						allOk = false;
					}
				}
				// Only the column names were needed, so the table and reader are released before
				// the connection closes.
				table.Dispose();
				reader.Close();
			}

			// The run stops here before any ERP call is made, because the save step would fail on
			// a missing column. Index 2 of MainTabControl is the tab that shows the error text.
			if (!allOk)
			{
				Microsoft.VisualBasic.Interaction.MsgBox(StringDecoder.Decode(-908130927 ^ -908129637), Microsoft.VisualBasic.MsgBoxStyle.OkOnly, StringDecoder.Decode(564799343 ^ 564799307));
				mainForm.Lb.Text = "";
				mainForm.Lb.Refresh();
				mainForm.MainTabControl.SelectedIndex = 2;
				mainForm.Refresh();
				return;
			}

			// From here on, allOk records whether any existence check failed.
			allOk = true;
			// The ERP existence checks run only when SessionState.IsApproved is true; otherwise
			// the run goes straight to the push loop.
			if (SessionState.IsApproved)
			{
				using (OleDbConnection conn = new OleDbConnection(SessionState.ServerVersion))
				{
					conn.Open();
					// Three similar passes follow. Each runs a query and calls
					// ErpGateway.TryLoadBill2 for every row with two of its columns. A false
					// result appends one of the row's values to Txterr and marks the run failed,
					// but the pass keeps going so every unmatched row is listed.
					sql = StringDecoder.Decode(-516919413 ^ -516896069);
					sql = sql + StringDecoder.Decode(~-2086189176 ^ 2086188843) + SessionState.ClientVersion + StringDecoder.Decode(1264330365 ^ 1264364895);
					cmd = new OleDbCommand(sql, conn);
					reader = cmd.ExecuteReader();
					mainForm.Lb.Text = StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735786168);
					mainForm.Lb.Refresh();
					while (reader.Read())
					{
						Application.DoEvents();
						bool found = ErpGateway.TryLoadBill2(StringDecoder.Decode(378943817 ^ 378936251), Convert.ToString(reader[StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232552800)]), Convert.ToString(reader[StringDecoder.Decode(-140707255 ^ -140747087)]), IntSettings2.TimeoutSeconds);
						if (!found)
						{
							mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(-570659787 ^ -570662443) + Convert.ToString(reader[StringDecoder.Decode(unchecked(-(-788213537)) ^ 788246911)]) + StringDecoder.Decode(-1014904730 ^ -1014933596);
							mainForm.Txterr.Refresh();
							// This first pass switches to tab 2 on every failure; the later passes
							// only scroll Txterr, and tab 2 is selected once after all passes.
							mainForm.MainTabControl.SelectedIndex = 2;
							mainForm.Txterr.Focus();
							// Moving the caret to the end and scrolling keeps the newest message
							// in view.
							mainForm.Txterr.Select(mainForm.Txterr.TextLength, 0);
							mainForm.Txterr.ScrollToCaret();
							allOk = false;
							Application.DoEvents();
						}
					}
					reader.Close();

					sql = StringDecoder.Decode(-599119846 ^ -148132951 ^ 727786917);
					sql = sql + StringDecoder.Decode(-12474357 ^ -12474537) + SessionState.ClientVersion + StringDecoder.Decode(1241922757 ^ 1241925823);
					// The command object is reused with new text. The previous reader was closed
					// first because a new reader cannot be opened on this command while the old
					// one is still open.
					cmd.CommandText = sql;
					reader = cmd.ExecuteReader();
					mainForm.Lb.Text = StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922517476);
					mainForm.Lb.Refresh();
					while (reader.Read())
					{
						Application.DoEvents();
						bool found = ErpGateway.TryLoadBill2(StringDecoder.Decode(-12474357 ^ -12468693), Convert.ToString(reader[StringDecoder.Decode(378943817 ^ 378933313)]), Convert.ToString(reader[StringDecoder.Decode(-1944616155 ^ -1944639523)]), IntSettings2.PollIntervalMs);
						if (!found)
						{
							mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(~-1186437358 ^ 1186436365) + Convert.ToString(reader[StringDecoder.Decode(1740485071 ^ 1740478663)]) + StringDecoder.Decode(unchecked(-(-222785620)) ^ 222758114);
							mainForm.Txterr.Refresh();
							mainForm.Txterr.Focus();
							mainForm.Txterr.Select(mainForm.Txterr.TextLength, 0);
							mainForm.Txterr.ScrollToCaret();
							allOk = false;
							Application.DoEvents();
						}
					}
					reader.Close();

					sql = StringDecoder.Decode(446273902 ^ 446556028);
					sql = sql + StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218765078) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218482202);
					cmd.CommandText = sql;
					reader = cmd.ExecuteReader();
					mainForm.Lb.Text = StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035090194);
					mainForm.Lb.Refresh();
					while (reader.Read())
					{
						Application.DoEvents();
						bool found = ErpGateway.TryLoadBill2(StringDecoder.Decode(-1401177042 ^ -1401181682), Convert.ToString(reader[StringDecoder.Decode(-1967494588 ^ -1967642086)]), Convert.ToString(reader[StringDecoder.Decode(-122797193 ^ -122755185)]), IntSettings2.PollIntervalMs);
						if (!found)
						{
							mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005645696) + Convert.ToString(reader[StringDecoder.Decode(565976776 ^ 566124182)]) + StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275169233);
							mainForm.Txterr.Refresh();
							mainForm.Txterr.Focus();
							mainForm.Txterr.Select(mainForm.Txterr.TextLength, 0);
							mainForm.Txterr.ScrollToCaret();
							allOk = false;
							Application.DoEvents();
						}
					}
					reader.Close();

					// Unlike the three passes above, every row this query returns counts as a
					// failure. It is reported with two of its columns and sets allOk to false,
					// with no ERP call.
					sql = StringDecoder.Decode(300211582 >> 5 ^ 9132159);
					sql = sql + StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735749190) + SessionState.ClientVersion + StringDecoder.Decode(-1804364295 ^ -1804080215);
					sql += StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623570968);
					sql += StringDecoder.Decode(378943817 ^ 378684993);
					cmd.CommandText = sql;
					reader = cmd.ExecuteReader();
					mainForm.Lb.Text = StringDecoder.Decode(271989741 << 2 ^ 1088196744);
					mainForm.Lb.Refresh();
					while (reader.Read())
					{
						mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(1295153676 ^ 1295385940) + Convert.ToString(reader[StringDecoder.Decode(-853083340 ^ -853109356)]) + StringDecoder.Decode(-958320926 ^ -958049914) + Convert.ToString(reader[StringDecoder.Decode(-1025690180 ^ -1025542858)]) + StringDecoder.Decode(245029868 ^ 245277854);
						mainForm.Txterr.Refresh();
						mainForm.Txterr.Focus();
						mainForm.Txterr.Select(mainForm.Txterr.TextLength, 0);
						mainForm.Txterr.ScrollToCaret();
						allOk = false;
						Application.DoEvents();
					}
					reader.Close();

					// If any of the four passes flagged a row, the run stops here before the push
					// loop, leaving the errors on tab 2.
					if (!allOk)
					{
						mainForm.Lb.Text = "";
						mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(300211582 >> 5 ^ 9382203);
						mainForm.Txterr.Refresh();
						mainForm.Txterr.Focus();
						mainForm.Txterr.Select(mainForm.Txterr.TextLength, 0);
						mainForm.Txterr.ScrollToCaret();
						Microsoft.VisualBasic.Interaction.MsgBox(StringDecoder.Decode(-1482642865 ^ -1482644047), Microsoft.VisualBasic.MsgBoxStyle.OkOnly, StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718682830));
						mainForm.MainTabControl.SelectedIndex = 2;
						return;
					}
					cmd.Dispose();
				}
			}

			// Tab 1 is the same tab SaveBill selects after a logged success.
			mainForm.TxtAbort.Text = StringDecoder.Decode(-958320926 ^ -958308474);
			mainForm.MainTabControl.SelectedIndex = 1;
			using (OleDbConnection conn = new OleDbConnection(SessionState.ServerVersion))
			{
				conn.Open();
				// The query for pending documents runs twice: once loaded fully to count rows for
				// the progress bar, and once read row by row.
				sql = StringDecoder.Decode(~-1186437358 ^ 1186195313) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149428553);
				sql += StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487754432);
				sql += StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591917761);
				cmd = new OleDbCommand(sql, conn);
				reader = cmd.ExecuteReader();
				table = new DataTable();
				table.Load(reader);
				// intCount sizes the progress bar. For example, 25 pending documents give Maximum
				// 25, and the loop sets Value from 1 up to 25.
				int intCount = table.Rows.Count;
				table.Dispose();
				// A second execution is needed because DataTable.Load has already read through the
				// first reader.
				reader = cmd.ExecuteReader();
				// With zero rows the progress bar stays hidden and the loop does nothing, but the
				// elapsed-time status lines are still written.
				if (intCount > 0)
				{
					mainForm.ProgressIndicator.Maximum = intCount;
					mainForm.ProgressIndicator.Visible = true;
					mainForm.Lb.Visible = true;
				}
				SessionState.IsDirty = false;
				// Counting from 1 makes the last document set Value equal to Maximum.
				int intCurrentRow = 1;
				while (reader.Read())
				{
					// Lb shows the current position and the total, for example 3 and 25, between
					// fixed text pieces.
					mainForm.Lb.Text = StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643456951) + Convert.ToString(intCurrentRow) + StringDecoder.Decode(-549623992 << 4 ^ -204078748) + Convert.ToString(intCount) + StringDecoder.Decode(1508635977 ^ 1508606143);
					mainForm.Lb.Refresh();
					mainForm.ProgressIndicator.Value = intCurrentRow;
					mainForm.ProgressIndicator.Refresh();
					// Two columns of the row are passed as code and bill number, and SaveBill
					// gathers every local row that matches both. A false return is logged with a
					// third column, and the loop moves on to the next document.
					if (!SaveBill(Convert.ToString(reader[StringDecoder.Decode(-549623992 << 4 ^ -204025736)]), Convert.ToString(reader[StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668919522)])))
					{
						Application.DoEvents();
						mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(1269474787 ^ 1269475331) + Convert.ToString(reader[StringDecoder.Decode(unchecked(-(-788213537)) ^ 788218241)]) + StringDecoder.Decode(1560397665 ^ 1560627055);
						mainForm.Txterr.Refresh();
						mainForm.Txterr.Focus();
						mainForm.Txterr.Select(mainForm.Txterr.TextLength, 0);
						mainForm.Txterr.ScrollToCaret();
					}
					// DateDiff counts whole units between startTime and now, and the figure is
					// divided by 60 before formatting. For example, 150 becomes 2.5 before Format
					// applies its pattern.
					elapsedSeconds = Microsoft.VisualBasic.DateAndTime.DateDiff(StringDecoder.Decode(-758617702 ^ -758618200), startTime, DateTime.Now, Microsoft.VisualBasic.FirstDayOfWeek.Sunday, Microsoft.VisualBasic.FirstWeekOfYear.Jan1);
					mainForm.StatusLabel.Text = StringDecoder.Decode(1314915865 ^ 1314916385) + Microsoft.VisualBasic.Strings.Format(elapsedSeconds / 60d, StringDecoder.Decode(-9192908 >> 6 ^ -147286)) + StringDecoder.Decode(1740485071 ^ 1740488597);
					mainForm.Refresh();
					intCurrentRow++;
				}
				// Elapsed figure after the last document, written before the progress bar is
				// hidden.
				elapsedSeconds = Microsoft.VisualBasic.DateAndTime.DateDiff(StringDecoder.Decode(1314915865 ^ 1314916395), startTime, DateTime.Now, Microsoft.VisualBasic.FirstDayOfWeek.Sunday, Microsoft.VisualBasic.FirstWeekOfYear.Jan1);
				mainForm.StatusLabel.Text = StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007008010) + Microsoft.VisualBasic.Strings.Format(elapsedSeconds / 60d, StringDecoder.Decode(751647727 ^ 751646125)) + StringDecoder.Decode(245029868 ^ 245028278);
				mainForm.ProgressIndicator.Visible = false;
				mainForm.Lb.Text = StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487494522);
				reader.Close();
			}
			// Computed once more after the connection is closed; this is the status text the user
			// sees at the end.
			elapsedSeconds = Microsoft.VisualBasic.DateAndTime.DateDiff(StringDecoder.Decode(1314915865 ^ 1314916395), startTime, DateTime.Now, Microsoft.VisualBasic.FirstDayOfWeek.Sunday, Microsoft.VisualBasic.FirstWeekOfYear.Jan1);
			mainForm.StatusLabel.Text = StringDecoder.Decode(-1529850518 >> 1 ^ -764926835) + Microsoft.VisualBasic.Strings.Format(elapsedSeconds / 60d, StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632107373)) + StringDecoder.Decode(~-836359424 ^ 836360869);
			mainForm.Lb.Refresh();
		}

		#endregion

		#region QuerySupplier

		
		/// <summary>
		/// Logs in with the SessionState credentials, then runs ExecuteBillQuery filtered by the
		/// supplier number and orgId. The first two columns of a single matching row go into
		/// FSupplierID and FSupplierNo. Zero or several matches leave 0 and an empty string, and
		/// SaveBill puts that 0 into the document head as it is.
		/// </summary>
		private void QuerySupplier(string supplierNumber, Int16 orgId)
		{
           
            // This logs in again on every call. If the login result is not 1, the fields stay
            // reset to 0 and an empty string.
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);

            //登陆自建账套
            string Loginresult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);

            // The login reply is JSON, and one of its properties is read as an int. A reply that
            // is not valid JSON makes JObject.Parse throw here, before the fields below are reset.
            int iLoginResult = JObject.Parse(Loginresult)[StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136618249)].Value<int>();
            FSupplierID = 0;
            FSupplierNo = "";
            if (iLoginResult == 1)
            {
                string strFormId = StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100606123);
                string strFieldKeys = StringDecoder.Decode(1822474088 ^ 219201099 ^ 1639220181);
                // The supplier number goes through EscapeQuotes, so a single quote inside it is
                // doubled instead of ending the quoted value; orgId is appended as a plain number.
                string fFilterString = StringDecoder.Decode(-15295715 ^ -15537745) + EscapeQuotes(supplierNumber) + StringDecoder.Decode(990159936 >> 6 ^ 15241601) + orgId;
                string fSelectString = "";

                // Request body for ExecuteBillQuery: form id, field keys, filter, an empty select
                // string and three numeric options, all 0.
                JObject obj = new JObject()
                        {
                            {StringDecoder.Decode(-1578886959 ^ -1578867051), strFormId },
                            {StringDecoder.Decode(~1518635174 ^ -1518663411), strFieldKeys },
                            {StringDecoder.Decode(unchecked(-(643147530)) ^ -643160420), fFilterString },
                            {StringDecoder.Decode(-936252426 ^ -936274576), fSelectString },
                            {StringDecoder.Decode(463176879 ^ 463206927), 0 },
                            {StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005624538), 0 },
                            {StringDecoder.Decode(-1014904730 ^ -1014909272), 0 }
                        };
                // Serialized without indentation into the single string that ExecuteBillQuery
                // takes.
                string fPrama = obj.ToString(Formatting.None);

                List<List<object>> result = client.ExecuteBillQuery(fPrama);
                int intCount = result.Count;
                // Exactly one row is required. For example, two suppliers sharing the number in
                // that org return 2 rows, and the ID stays 0 instead of either one being picked.
                if (intCount == 1)
                {
                    List<object> row = result[0];
                    // row[0] and row[1] follow the order of the keys listed in strFieldKeys.
                    FSupplierID = Convert.ToInt64(row[0]);
                    FSupplierNo = Convert.ToString(row[1]);
                }
                else
                {
                    FSupplierID = 0;
                    FSupplierNo = ""; 
                }
            }

		}
		
		#endregion

		#region QueryMaterial

		
		/// <summary>
		/// Uses the same login and query steps as QuerySupplier, but for a material. The single
		/// matching row's first two columns fill FMATERIALID and FBASEUNITID. Both are reset to 0
		/// before the query, so a failed login or any result other than one row leaves 0 in both,
		/// and SaveBill writes those zeros into the entry. SaveBill passes an Int16 org value,
		/// which widens to Int64 here.
		/// </summary>
		private void QueryMaterial(string materialNumber, Int64 orgId)
		{
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);

            //登陆自建账套
            string Loginresult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);

            int iLoginResult = JObject.Parse(Loginresult)[StringDecoder.Decode(1889502137 ^ 1889501615)].Value<int>();
            FMATERIALID = 0;
            FBASEUNITID = 0;
            if (iLoginResult == 1)
            {
                string strFormId = StringDecoder.Decode(-1401177042 ^ -1401276962);
                string strFieldKeys = StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222240240);
                // The material number is quote-escaped the same way as the supplier number.
                string fFilterString = StringDecoder.Decode(unchecked(-(-788213537)) ^ 788222707) + EscapeQuotes(materialNumber) + StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952992451) + orgId;
                string fSelectString = "";

                JObject obj = new JObject()
                        {
                            {StringDecoder.Decode(-12474357 ^ -12462513), strFormId },
                            {StringDecoder.Decode(-1804364295 ^ -1804342355), strFieldKeys },
                            {StringDecoder.Decode(586015962 ^ 585996976), fFilterString },
                            {StringDecoder.Decode(2141654226 << 4 ^ -93277274), fSelectString },
                            {StringDecoder.Decode(1411227564 ^ 1411244300), 0 },
                            {StringDecoder.Decode(-891464673 ^ -891475291), 0 },
                            {StringDecoder.Decode(-516919413 ^ -516943547), 0 }
                        };
                string fPrama = obj.ToString(Formatting.None);

                List<List<object>> result = client.ExecuteBillQuery(fPrama);
                int intCount = result.Count;
                // Any count other than one, including zero, leaves both IDs at 0.
                if (intCount == 1)
                {
                    List<object> row = result[0];
                    FMATERIALID = Convert.ToInt64(row[0]);
                    FBASEUNITID = Convert.ToInt64(row[1]);
                }
                else
                {
                    FMATERIALID = 0;
                    FBASEUNITID = 0;
                }
            }
		}
		
		#endregion

		#region SaveBill

		
		/// <summary>
		/// Builds one ERP document from every local row that has this code and bill number, then
		/// saves, submits and audits it. It returns true only when the save, the submit and the
		/// audit succeed. A rejected submit or audit is reported like a rejected save.
		/// </summary>
		private bool SaveBill(string code, string billNo)
		{
			TextBox txtlog = mainForm.txtlog;
			// Each document gets a timestamped line in txtlog before any database or ERP work, so
			// a line exists even when the save later fails.
			txtlog.Text = txtlog.Text + Convert.ToString(DateTime.Now) + StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259703750) + billNo + StringDecoder.Decode(~1518635174 ^ -1518635689);

            using (OleDbConnection conn = new OleDbConnection(SessionState.ServerVersion))
            {
                conn.Open();

                // Selects every local row for this code and bill number; both values are
                // quote-escaped before they go into the SQL text.
                string strsql = StringDecoder.Decode(~-836359424 ^ 836357433);
                strsql = strsql + StringDecoder.Decode(-976626665 ^ -976632375) + SessionState.ClientVersion + StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144078149);
                strsql = strsql + StringDecoder.Decode(~-2086189176 ^ 2086458281) + EscapeQuotes(code) + StringDecoder.Decode(-1066751833 ^ -1066737921) + EscapeQuotes(billNo) + StringDecoder.Decode(1612404971 ^ 1612425741);
                strsql += StringDecoder.Decode(-1401177042 ^ -1400909780);

                OleDbCommand cmd = new OleDbCommand(strsql, conn);
                // This reader stays open while the ERP calls below run and is released when the
                // connection is disposed at the end of the using block.
                OleDbDataReader dr = cmd.ExecuteReader();

                K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);

                //登陆自建账套
                string Loginresult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);

                int iLoginResult = JObject.Parse(Loginresult)[StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144080547)].Value<int>();
                // A failed login returns false before any entry is built, and RunSync then logs
                // the document as failed.
                if (iLoginResult != 1)
                {
                    return false;
                }

                string strFormId = StringDecoder.Decode(1651179206 ^ 1651213520);

                // Save options: NeedUpDateFields stays empty, NeedReturnFields asks for one field
                // in the reply, and the string flags are fixed values.
                JArray NeedUpDateFields = new JArray();
                JArray NeedReturnFields = new JArray();
                JObject field = new JObject { { StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262130208), StringDecoder.Decode(245029868 ^ 245017950) } };
                NeedReturnFields.Add(field);
                string IsDeleteEntry = StringDecoder.Decode(-936252426 ^ -936253036);
                string SubSystemId = "";
                string IsVerifyBaseDataField = StringDecoder.Decode(1787225619 ^ 1787225213);
                string IsEntryBatchFill = StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120606589);
                string ValidateFlag = StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144080599);
                string NumberSearch = StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626390927);
                string IsAutoAdjustField = StringDecoder.Decode(unchecked(-(-222785620)) ^ 222786102);
                string InterationFlags = "";
                string IgnoreInterationFlag = "";

                // Outer request object. The document is added under its own key only after all
                // rows have been read.
                JObject ig = new JObject()
                {
                    { StringDecoder.Decode(1269474787 ^ 1269475231), NeedUpDateFields },
                    { StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623807580), NeedReturnFields },
                    { StringDecoder.Decode(unchecked(-(247494372)) ^ -247493672), IsDeleteEntry },
                    { StringDecoder.Decode(-9192908 >> 6 ^ -144374), SubSystemId },
                    { StringDecoder.Decode(539804118 ^ 539804458), IsVerifyBaseDataField },
                    { StringDecoder.Decode(586015962 ^ 586016752), IsEntryBatchFill },
                    { StringDecoder.Decode(1050486580 ^ 1050485882), ValidateFlag },
                    { StringDecoder.Decode(unchecked(-(-551428635)) ^ 551428465), NumberSearch },
                    { StringDecoder.Decode(-553220053 ^ -553219155), IsAutoAdjustField },
                    { StringDecoder.Decode(1557292096 ^ 1557293036), InterationFlags },
                    { StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33194385), IgnoreInterationFlag }
                };

                // The head starts with the local billNo under one key; the supplier ID and the
                // entry array are added later.
                JObject head = new JObject() { { StringDecoder.Decode(-15295715 ^ -15274959), billNo } };
                JArray Entity = new JArray();

                Int16 intRow = 0;
                // With no matching rows, the entry array stays empty and the head has no supplier
                // ID, but the save request is still sent.
                while (dr.Read())
                {
                    intRow++;
                    JObject POOrderEntry = new JObject();
                    // The supplier is looked up only from the first row. The material is looked
                    // up again for every row, so each entry gets its own FMATERIALID and FBASEUNITID.
                    if (intRow == 1)
                    {
                        // Convert.ToInt16 throws if the org value is a database null, is not
                        // numeric, or does not fit in 16 bits.
                        QuerySupplier(Convert.ToString(dr[StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1669045762)]), Convert.ToInt16(dr[StringDecoder.Decode(-27575765 + -8800791 ^ -36261798)]));
                        head.Add(StringDecoder.Decode(-891464673 ^ -891461877), FSupplierID);
                    }
                    // QueryMaterial overwrites FMATERIALID and FBASEUNITID. They are copied into
                    // this entry further down, before the next row's lookup overwrites them again.
                    QueryMaterial(Convert.ToString(dr[StringDecoder.Decode(539804118 ^ 539918742)]), Convert.ToInt16(dr[StringDecoder.Decode(-1549443950 ^ -1549329188)]));

                    string value = Convert.ToString(dr[StringDecoder.Decode(463176879 ^ 463062257)]);
                    // Reference fields are nested objects that hold one key and a code value;
                    // plain numbers and strings are added to the entry directly.
                    JObject Materialid = new JObject() { { StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638925615), value } };
                    POOrderEntry.Add(StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136388391), Materialid);
                    POOrderEntry.Add(StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232297322), StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845407152));
                    POOrderEntry.Add(StringDecoder.Decode(-74199989 ^ -73970649), StringDecoder.Decode(425400566 ^ 425395400));
                    JObject Unitid = new JObject() { { StringDecoder.Decode(-891464673 ^ -891465709), Convert.ToString(dr[StringDecoder.Decode(-516919413 ^ -516886059)]) } };
                    POOrderEntry.Add(StringDecoder.Decode(unchecked(-(-551428635)) ^ 551177767), Unitid);
                    JObject codeField = new JObject() { { StringDecoder.Decode(~-2086189176 ^ 2086190203), code } };
                    POOrderEntry.Add(StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626095467), codeField);
                    value = Convert.ToString(dr[StringDecoder.Decode(1508635977 ^ 1508624415)]);
                    JObject FBaseUnitId = new JObject() { { StringDecoder.Decode(-459297281 ^ -459298317), value } };
                    POOrderEntry.Add(StringDecoder.Decode(~-836359424 ^ 836349431), FBaseUnitId);

                    ErpGateway.TryLoadBill2(StringDecoder.Decode(-74199989 ^ -74196373), Convert.ToString(dr[StringDecoder.Decode(446273902 ^ 446421296)]), code, IntSettings2.PollIntervalMs);

                    // The region and endpoint values come from StringSettings, so every entry of
                    // every document gets the same two values.
                    JObject regionField = new JObject() { { StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136618771), StringSettings.RegionCode } };
                    POOrderEntry.Add(StringDecoder.Decode(565976776 ^ 565747286), regionField);
                    JObject endpointField = new JObject() { { StringDecoder.Decode(unchecked(-(718374578)) ^ -718373566), StringSettings.EndpointUrl } };
                    POOrderEntry.Add(StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136388525), endpointField);

                    double Quantity = Convert.ToDouble(dr[StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005756942)]);
                    double Amount = Convert.ToDouble(dr[StringDecoder.Decode(1557292096 ^ 1557144634)]);
                    POOrderEntry.Add(StringDecoder.Decode(-15295715 ^ -15590445), Quantity);
                    POOrderEntry.Add(StringDecoder.Decode(-1578886959 ^ -1579116495), Quantity);
                    POOrderEntry.Add(StringDecoder.Decode(-15295715 ^ -15334671), Quantity);
                    POOrderEntry.Add(StringDecoder.Decode(unchecked(-(-788213537)) ^ 788508631), Amount);
                    POOrderEntry.Add(StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36671228), Amount);
                    POOrderEntry.Add(StringDecoder.Decode(1050486580 ^ 1050256920), Amount);

                    JObject codeField2 = new JObject() { { StringDecoder.Decode(1411227564 ^ 1411226528), code } };
                    POOrderEntry.Add(StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548543957), codeField2);
                    value = Convert.ToString(dr[StringDecoder.Decode(-982309192 ^ -982423926)]);
                    JObject TaxRateId = new JObject() { { StringDecoder.Decode(-1549443950 ^ -1549444962), value } };
                    POOrderEntry.Add(StringDecoder.Decode(-976626665 ^ -976396959), TaxRateId);

                    // Integer columns are converted to Int64 and text columns to string.
                    // Convert.ToString turns a database null into an empty string, while
                    // Convert.ToInt64 throws on one.
                    POOrderEntry.Add(StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 631881383), Convert.ToInt64(dr[StringDecoder.Decode(425400566 ^ 425396754)]));
                    POOrderEntry.Add(StringDecoder.Decode(1740485071 ^ 1740189807), Convert.ToInt64(dr[StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632106435)]));
                    POOrderEntry.Add(StringDecoder.Decode(-1461891257 ^ -1461889809), Convert.ToInt64(dr[StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535209034)]));
                    POOrderEntry.Add(StringDecoder.Decode(-908130927 ^ -908360659), Convert.ToInt64(dr[StringDecoder.Decode(-74199989 ^ -74347303)]));
                    POOrderEntry.Add(StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952634591), Convert.ToInt64(dr[StringDecoder.Decode(1241922757 ^ 1241807963)]));
                    POOrderEntry.Add(StringDecoder.Decode(-1014904730 ^ -1014922542), Convert.ToString(dr[StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100540291)]));
                    POOrderEntry.Add(StringDecoder.Decode(-1482642865 ^ -1482413151), Convert.ToString(dr[StringDecoder.Decode(unchecked(-(224897777)) ^ -224915387)]));
                    POOrderEntry.Add(StringDecoder.Decode(-9192908 >> 6 ^ -439070), Convert.ToString(dr[StringDecoder.Decode(-976626665 ^ -976511811)]));
                    POOrderEntry.Add(StringDecoder.Decode(-1967494588 ^ -1967200150), Convert.ToString(dr[StringDecoder.Decode(~-1508531829 ^ 1508514586)]));
                    POOrderEntry.Add(StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548544195), Convert.ToString(dr[StringDecoder.Decode(936446317 << 2 ^ -549034508)]));
                    POOrderEntry.Add(StringDecoder.Decode(-853083340 ^ -853378710), Convert.ToInt16(dr[StringDecoder.Decode(1269474787 ^ 1269360045)]));
                    // The IDs that QueryMaterial found for this row; 0 when it did not find
                    // exactly one material.
                    POOrderEntry.Add(StringDecoder.Decode(-1223389719 ^ -1223684205), FBASEUNITID);
                    POOrderEntry.Add(StringDecoder.Decode(-217439239 ^ -217144979), FMATERIALID);
                    POOrderEntry.Add(StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511538824), StringDecoder.Decode(-845747266 ^ -845703584));
                    POOrderEntry.Add(StringDecoder.Decode(-1076029917 ^ -1076259685), Convert.ToString(dr[StringDecoder.Decode(-122797193 ^ -122793875)]));
                    POOrderEntry.Add(StringDecoder.Decode(~-1186437358 ^ 1186142783), Convert.ToString(dr[StringDecoder.Decode(-1529850518 >> 1 ^ -764921459)]));
                    // One entry per source row, in reader order.
                    Entity.Add(POOrderEntry);
                }
                // The entries and the head are attached only now, after the reader has been read
                // to the end.
                head.Add(StringDecoder.Decode(-9192908 >> 6 ^ -439286), Entity);
                ig.Add(StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120607415), head);

                string fPrama = ig.ToString(Formatting.None);
                // One fixed substring is replaced by another in the serialized text. The
                // replacement works on the raw JSON, so it also applies inside values.
                fPrama = fPrama.Replace(StringDecoder.Decode(~-836359424 ^ 836348405), StringDecoder.Decode(-1014904730 ^ -1014909610));

                // Save returns JSON, and the success flag is read three levels deep in the reply.
                string result = client.Save(strFormId, fPrama);
                JObject resultJson = JObject.Parse(result);
                bool isSuccess = resultJson[StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952929003)][StringDecoder.Decode(-1529850518 >> 1 ^ -764924597)][StringDecoder.Decode(-12474357 ^ -12476395)].Value<bool>();
                if (isSuccess)
                {
                    // On success, the reply gives a numeric id and the first saved entity's
                    // number. BillNo is read from the reply, not taken from the local billNo, and
                    // is what Submit and Audit receive.
                    int intsid = resultJson[StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626389507)][StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275199293)].Value<int>();
                    JArray entities = JArray.Parse(resultJson[StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511308738)][StringDecoder.Decode(1513663460 ^ 1513665624)].ToString());
                    string BillNo = entities[0][StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138891174)].ToString();

                    // Audit is sent only after an accepted submit. A rejected submit or audit takes the
                    // failure path below with its own reply.
                    resultJson = JObject.Parse(client.Submit(strFormId, StringDecoder.Decode(-9192908 >> 6 ^ -145748) + BillNo + StringDecoder.Decode(-553220053 ^ -553221975)));
                    // Submit and Audit each get a JSON text built by placing BillNo between two
                    // fixed pieces.
                    if (resultJson[StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952929003)][StringDecoder.Decode(-1529850518 >> 1 ^ -764924597)][StringDecoder.Decode(-12474357 ^ -12476395)].Value<bool>())
                    {
                        resultJson = JObject.Parse(client.Audit(strFormId, StringDecoder.Decode(1879443545 ^ 1879441437) + BillNo + StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883826457)));
                    }
                    // resultJson now holds the audit reply, or the submit reply if the submit was
                    // rejected, so this single check covers both steps.
                    if (resultJson[StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952929003)][StringDecoder.Decode(-1529850518 >> 1 ^ -764924597)][StringDecoder.Decode(-12474357 ^ -12476395)].Value<bool>())
                    {
                        // The success line records the returned id and the ERP number next to the
                        // timestamped line written at the start.
                        txtlog.Text = txtlog.Text + StringDecoder.Decode(unchecked(-(643147530)) ^ -643148824) + intsid + StringDecoder.Decode(-1578886959 ^ -1578888223) + BillNo + StringDecoder.Decode(-1482642865 ^ -1482643391);

                        // When SessionState.IsPosted is true, txtlog is scrolled to its end and
                        // tab 1 is shown after each success.
                        if (SessionState.IsPosted)
                        {
                            txtlog.Focus();
                            txtlog.Select(txtlog.TextLength, 0);
                            txtlog.ScrollToCaret();
                            mainForm.MainTabControl.SelectedIndex = 1;
                        }
                        return true;
                    }
                }

                // The errors are read from the last reply parsed, whether save, submit or audit,
                // and only the first error's message is shown. For example, a save rejected with
                // three errors adds one line to Txterr.
                JArray errors = JArray.Parse(resultJson[StringDecoder.Decode(-891464673 ^ -891464719)][StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718682392)][StringDecoder.Decode(-9192908 >> 6 ^ -146196)].ToString());
                string Permitscooperate = errors[0][StringDecoder.Decode(1612404971 ^ 1612403455)].ToString();
                mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(586015962 ^ 586007562) + Permitscooperate + StringDecoder.Decode(-1384095688 ^ -1384095178);
                mainForm.Txterr.Focus();
                mainForm.Txterr.Select(mainForm.Txterr.TextLength, 0);
                mainForm.Txterr.ScrollToCaret();
                mainForm.MainTabControl.SelectedIndex = 2;

                return false;
            }
		}
		
		#endregion

		/// <summary>
		/// Doubles each single quote and turns null into an empty string; for example ab'c becomes
		/// ab''c. SaveBill, QuerySupplier and QueryMaterial use it for the code, bill, supplier and
		/// material numbers they place inside quoted text.
		/// </summary>
		private static string EscapeQuotes(string value)
		{
			return value == null ? "" : value.Replace("'", "''");
		}

		#endregion

	}
}
