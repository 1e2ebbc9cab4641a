/*
 * Imports rows from an OLE DB data source as bills on a remote server, driven from MainForm's
 * controls. RunImport first checks that the source has the fourteen expected columns. It can then
 * run four reference checks through CheckReferences, and after that it reads the driving query row
 * by row, calling ImportBill with each row's two key values. ImportBill gathers the matching
 * source rows into one JSON request, logs in, and saves, submits and audits the bill through the
 * Web API client. SessionState supplies the connection string, data source name, credentials and
 * company id, and HostForm's text boxes and tabs receive the status, log, errors and aborted bill
 * numbers.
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
using K3Cloud数据接口;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json.Linq;
using Resources;

namespace DataImport5
{
	/// <summary>
	/// Holds no state beyond RowCount and HostForm. Each stage rereads the source through a fresh
	/// OleDbConnection opened from SessionState.ConnectionString, and every UI update goes straight
	/// to HostForm's controls on the calling thread.
	/// </summary>
	internal class ImportProcessor
	{
		/// <summary>
		/// Backing field for RequiredColumns. It is static, so all instances share it, and it stays
		/// null until the property is first read.
		/// </summary>
		private static Dictionary<string, int> requiredColumns;

		/// <summary>
		/// Number of rows last loaded from the source. RunImport sets it from the column check
		/// query and again from the driving query, and the second value becomes the progress bar
		/// maximum.
		/// </summary>
		public int RowCount;

		/// <summary>
		/// Form whose controls receive status, log, error and abort text. RunImport and its helpers
		/// use it without a null check, so it must be assigned before RunImport is called.
		/// </summary>
		public MainForm HostForm;

		/// <summary>
		/// Maps each expected source column name to a slot from 0 to 13. RunImport marks a slot
		/// when it finds that column, and the same slot picks the text in missingMessages, so both
		/// lists must keep the same order.
		/// </summary>
		private static Dictionary<string, int> RequiredColumns
		{
			get
			{
				if (requiredColumns == null)
				{
					// Capacity 14 matches the entries added below. Dictionary.Add throws
					// ArgumentException on a repeated key, so every decoded name must differ.
					// Lookups use the default ordinal comparer, so a source column whose name
					// differs only in letter case counts as missing.
					Dictionary<string, int> map = new Dictionary<string, int>(14);
					map.Add(StringDecoder.Decode(1314915865 ^ 1314919601), 0);
					map.Add(StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275195345), 1);
					map.Add(StringDecoder.Decode(1314915865 ^ 1314919645), 2);
					map.Add(StringDecoder.Decode(-936252426 ^ -936249054), 3);
					map.Add(StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623811608), 4);
					map.Add(StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035359614), 5);
					map.Add(StringDecoder.Decode(1889502137 ^ 1889505613), 6);
					map.Add(StringDecoder.Decode(760075001 >> 2 ^ 190015420), 7);
					map.Add(StringDecoder.Decode(-1770644296 ^ -1770647640), 8);
					map.Add(StringDecoder.Decode(-958320926 ^ -958317064), 9);
					map.Add(StringDecoder.Decode(1604961519 ^ 1604966347), 10);
					map.Add(StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36379868), 11);
					map.Add(StringDecoder.Decode(-1944616155 ^ -1944612835), 12);
					map.Add(StringDecoder.Decode(-1967494588 ^ -1967490812), 13);
					// The map is assigned only after all entries are added, so a partly built map
					// is never cached.
					requiredColumns = map;
				}
				return requiredColumns;
			}
		}

		public void RunImport()
		{
			// The run stops before touching the form or the source when SessionState counts more
			// than ten failures and flag 50 of ActivatedLetters is not set. Only a warning box is
			// shown.
			if (SessionState.FailureCount > 10 && !SessionState.ActivatedLetters[50])
			{
				MessageBox.Show(StringDecoder.Decode(760075001 >> 2 ^ 190018750), StringDecoder.Decode(1787225619 ^ 1787225655), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			// Resets the status label, the error box and the log box and repaints them at once.
			// The import runs on the UI thread, so otherwise nothing would show until it ends.
			HostForm.Lb.Visible = true;
			HostForm.Lb.Text = StringDecoder.Decode(-1644715538 ^ -1644715582);
			HostForm.Txterr.Text = StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668926682);
			HostForm.Txterr.Text = string.Concat(HostForm.Txterr.Text, StringDecoder.Decode(-1644715538 ^ -1644715594));
			HostForm.Txterr.Refresh();
			HostForm.txtlog.Text = StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262126312);
			HostForm.txtlog.Text = string.Concat(HostForm.txtlog.Text, StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591876157));
			HostForm.txtlog.Refresh();
			// Cleared when any expected column is missing; it decides whether the run goes on.
			bool allValid = true;
			HostForm.Lb.Refresh();
			HostForm.Refresh();

			// First pass: loads the whole result into a DataTable only to read its column names
			// and row count.
			using (OleDbConnection connection = new OleDbConnection(SessionState.ConnectionString))
			{
				connection.Open();
				string sql = StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591027468);
				sql = string.Concat(sql, StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551364239), SessionState.DataSourceName, StringDecoder.Decode(-(1487481694) ^ -1487480268));
				OleDbCommand command = new OleDbCommand(sql, connection);
				OleDbDataReader reader = command.ExecuteReader();
				DataTable table = new DataTable();
				table.Load(reader);
				RowCount = table.Rows.Count;

				// A slot is set when a source column name is found in RequiredColumns; names not
				// in the map are ignored. For example, if the column mapped to 5 is absent,
				// columnFound[5] stays false and missingMessages[5] is appended below.
				bool[] columnFound = new bool[14];
				for (int i = 0; i < table.Columns.Count; i++)
				{
					int position;
					if (RequiredColumns.TryGetValue(table.Columns[i].ColumnName, out position))
					{
						columnFound[position] = true;
					}
				}

				string[] missingMessages = new string[]
				{
					StringDecoder.Decode(1050486580 ^ 1050489980),
					StringDecoder.Decode(-1223389719 ^ -1223385441),
					StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474754749),
					StringDecoder.Decode(378943817 ^ 378940061),
					StringDecoder.Decode(308656770 ^ 308653702),
					StringDecoder.Decode(-1804364295 ^ -1804369451),
					StringDecoder.Decode(2141654226 << 4 ^ -93267596),
					StringDecoder.Decode(1557292096 ^ 1557295298),
					StringDecoder.Decode(unchecked(-(643147530)) ^ -643150778),
					StringDecoder.Decode(751647727 ^ 751644469),
					StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638929447),
					StringDecoder.Decode(564799343 ^ 564802143),
					StringDecoder.Decode(-553220053 ^ -553214605),
					StringDecoder.Decode(-1576200930 >> 6 ^ -24632876)
				};
				// Appends one message for each missing column rather than stopping at the first,
				// so the user sees every gap in one run.
				for (int i = 0; i < missingMessages.Length; i++)
				{
					if (!columnFound[i])
					{
						HostForm.Txterr.Text += missingMessages[i];
						allValid = false;
					}
				}

				table.Dispose();
				reader.Close();
			}

			// Shows a message box, switches to tab 2 where the error box lives, clears the status
			// label and ends the run without opening another connection.
			if (!allValid)
			{
				MessageBox.Show(StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668927820), StringDecoder.Decode(1411227564 ^ 1411227528));
				HostForm.MainTabControl.SelectedIndex = 2;
				HostForm.Lb.Text = "";
				HostForm.Lb.Refresh();
				HostForm.Refresh();
				return;
			}

			// Optional second pass. allValid is reset, and all four checks run even if an earlier
			// one fails, so every missing reference is listed together. One command object is
			// reused by swapping CommandText. CheckReferences closes its reader before returning,
			// which lets the next ExecuteReader run on the same connection, because ADO.NET allows
			// one open reader per connection.
			if (SessionState.SecondPassEnabled)
			{
				allValid = true;
				using (OleDbConnection connection = new OleDbConnection(Convert.ToString(SessionState.ConnectionString)))
				{
					connection.Open();

					string sql = string.Concat(StringDecoder.Decode(unchecked(-(718374578)) ^ -718377754), SessionState.DataSourceName, StringDecoder.Decode(-1076029917 ^ -1076034611));
					sql += StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895270184);
					OleDbCommand command = new OleDbCommand(sql, connection);
					// First check: each row's value is looked up through TryLoadBill2, with
					// IntSettings2.PollIntervalMs as the lookup mode. Each miss adds one line to
					// the error box.
					if (!CheckReferences(command,
						StringDecoder.Decode(-(-788213537) ^ 788216065),
						StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149428835),
						IntSettings2.PollIntervalMs,
						StringDecoder.Decode(-599119846 ^ -148132951 ^ 727813715),
						StringDecoder.Decode(-982309192 ^ -982305668),
						StringDecoder.Decode(unchecked(-(-222785620)) ^ 222783086)))
					{
						allValid = false;
					}

					sql = string.Concat(StringDecoder.Decode(565976776 ^ 565971130), SessionState.DataSourceName, StringDecoder.Decode(-976626665 ^ -976631303));
					sql += StringDecoder.Decode(-1549443950 ^ -1549448662);
					command.CommandText = sql;
					// Second check: the same pattern with its own query, form id and columns, also
					// using PollIntervalMs.
					if (!CheckReferences(command,
						StringDecoder.Decode(1321775076 ^ 1321777604),
						StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591020468),
						IntSettings2.PollIntervalMs,
						StringDecoder.Decode(-9192908 >> 6 ^ -146680),
						StringDecoder.Decode(-982309192 ^ -982305684),
						StringDecoder.Decode(-976626665 ^ -976631051)))
					{
						allValid = false;
					}

					sql = StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035358344);
					sql = string.Concat(sql, StringDecoder.Decode(539804118 ^ 539807370), SessionState.DataSourceName, StringDecoder.Decode(629784192 >> 5 ^ 19684024));
					command.CommandText = Convert.ToString(sql);
					// The status label is updated before the third and fourth checks so the user
					// sees which stage is running.
					HostForm.Lb.Text = StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718686624);
					HostForm.Lb.Refresh();
					// Third check passes a fixed lookup mode of 1 and an empty prefix, so each of
					// its error lines begins directly with the report column value.
					if (!CheckReferences(command,
						StringDecoder.Decode(271989741 << 2 ^ 1087961138),
						StringDecoder.Decode(-122797193 ^ -122793881),
						1,
						"",
						StringDecoder.Decode(1277692173 << 3 ^ 1631607672),
						StringDecoder.Decode(1241922757 ^ 1241918303)))
					{
						allValid = false;
					}

					sql = StringDecoder.Decode(-758617702 ^ -758612394);
					sql = string.Concat(sql, StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638927999), SessionState.DataSourceName, StringDecoder.Decode(-1461891257 ^ -1461888837));
					command.CommandText = Convert.ToString(sql);
					HostForm.Lb.Text = StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138879138);
					HostForm.Lb.Refresh();
					// Fourth check uses IntSettings2.AltLookupMode instead of PollIntervalMs.
					if (!CheckReferences(command,
						StringDecoder.Decode(~1518635174 ^ -1518637215),
						StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845407714),
						IntSettings2.AltLookupMode,
						StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952926437),
						StringDecoder.Decode(1264330365 ^ 1264334169),
						StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100549361)))
					{
						allValid = false;
					}

					// Same handling as a failed column check: message box, tab 2, cleared status
					// label, and no import.
					if (!allValid)
					{
						MessageBox.Show(StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845404858), StringDecoder.Decode(2131130859 << 2 ^ -65411192));
						HostForm.MainTabControl.SelectedIndex = 2;
						HostForm.Lb.Text = "";
						HostForm.Lb.Refresh();
						HostForm.Refresh();
						return;
					}
				}
			}

			// Main pass: clears the abort list and shows tab 1 before any bill is sent.
			HostForm.TxtAbort.Text = StringDecoder.Decode(-140707255 ^ -140713243);
			HostForm.MainTabControl.SelectedIndex = 1;
			using (OleDbConnection connection = new OleDbConnection(Convert.ToString(SessionState.ConnectionString)))
			{
				connection.Open();
				// Runs the driving query once into a DataTable only to count its rows. It then
				// runs the query again at the reader below to walk the rows one at a time.
				string sql = string.Concat(StringDecoder.Decode(-1076029917 ^ -1076031773), SessionState.DataSourceName, StringDecoder.Decode(-1461891257 ^ -1461888343));
				OleDbCommand command = new OleDbCommand(sql, connection);
				OleDbDataReader reader = command.ExecuteReader();
				DataTable table = new DataTable();
				table.Load(reader);
				RowCount = table.Rows.Count;
				table.Dispose();
				reader = command.ExecuteReader();
				// With zero rows the progress bar stays hidden and the loop does not run; only the
				// final status text is written.
				if (RowCount > 0)
				{
					HostForm.ProgressIndicator.Maximum = RowCount;
					HostForm.ProgressIndicator.Visible = true;
					HostForm.Lb.Visible = true;
				}
				SessionState.IsBusy = false;
				// Counts from 1 to match ProgressIndicator, whose Maximum is RowCount. With 3 rows
				// the status shows 1, 2 and 3 of 3, and Value goes 1, 2, 3.
				int index = 1;
				while (reader.Read())
				{
					TextBox status = HostForm.Lb;
					status.Text = string.Concat(
						StringDecoder.Decode(1651179206 ^ 1651179386),
						Convert.ToString(index),
						StringDecoder.Decode(~-1186437358 ^ 1186431441),
						Convert.ToString(RowCount),
						StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149431785));
					HostForm.Lb.Refresh();
					HostForm.ProgressIndicator.Value = index;
					HostForm.ProgressIndicator.Refresh();
					// Lets the form repaint and process pending messages between bills, since the
					// whole import runs inside this one call.
					Application.DoEvents();
					// Each driving row supplies the two values that ImportBill filters on;
					// ImportBill then reads every matching source row itself. A false result adds
					// a line built from a third column, shows tab 2 and scrolls the error box to
					// its end. The loop then goes on with the next row.
					if (!ImportBill(Convert.ToString(reader[StringDecoder.Decode(-74199989 ^ -74197729)]), Convert.ToString(reader[StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845405090)])))
					{
						HostForm.Txterr.Text = string.Concat(HostForm.Txterr.Text, StringDecoder.Decode(1456900792 ^ 1456899928), Convert.ToString(reader[StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222169882)]), StringDecoder.Decode(1513663460 ^ 1513665170));
						HostForm.Txterr.Refresh();
						HostForm.MainTabControl.SelectedIndex = 2;
						HostForm.Txterr.Focus();
						HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
						HostForm.Txterr.ScrollToCaret();
					}
					else
					{
						// Brings tab 1 back after a successful bill, in case an earlier failure
						// had switched to tab 2.
						HostForm.MainTabControl.SelectedIndex = 1;
					}
					HostForm.Refresh();
					index++;
				}
				// Hides the progress bar, writes the final status text and closes the reader. The
				// using block closes the connection.
				HostForm.ProgressIndicator.Visible = false;
				HostForm.Lb.Text = StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120600707);
				reader.Close();
			}
		}

		/// <summary>
		/// Runs command and checks each returned row's numberColumn value with
		/// ErpGateway.TryLoadBill2, passing formId, the company from SessionState and lookupMode.
		/// Every miss appends messagePrefix, the row's reportColumn value and messageSuffix to the
		/// error box. It returns true only when every row is found, so a query with no rows returns
		/// true.
		/// </summary>
		private bool CheckReferences(OleDbCommand command, string formId, string numberColumn, int lookupMode, string messagePrefix, string reportColumn, string messageSuffix)
		{
			bool allFound = true;
			OleDbDataReader reader = command.ExecuteReader();
			while (reader.Read())
			{
				// Keeps the form responsive while one server lookup runs for each row.
				Application.DoEvents();
				bool exists = ErpGateway.TryLoadBill2(formId, Convert.ToString(reader[numberColumn]), SessionState.CompanyId, lookupMode);
				if (!exists)
				{
					TextBox errors = HostForm.Txterr;
					// Text is appended, not replaced, so messages from earlier checks in the same
					// run stay visible. Focus and the caret move to the end so the newest line
					// scrolls into view.
					errors.Text = string.Concat(errors.Text, messagePrefix, Convert.ToString(reader[reportColumn]), messageSuffix);
					errors.Refresh();
					errors.Focus();
					errors.Select(errors.TextLength, 0);
					errors.ScrollToCaret();
					allFound = false;
					Application.DoEvents();
				}
			}
			// Closed here so the caller can run its next query on the same connection.
			reader.Close();
			return allFound;
		}

		/// <summary>
		/// Doubles each single quote so the value can sit inside a quoted SQL text literal; for
		/// example a'b becomes a''b. A null input returns null, which string.Concat then treats as
		/// empty text.
		/// </summary>
		private static string EscapeSql(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Builds one bill from all source rows matching the category and number, then saves,
		/// submits and approves it. It returns true only when the save, submit and approval succeed.
		/// </summary>
		private bool ImportBill(string category, string billNumber)
		{
			TextBox log = HostForm.txtlog;
			// Stamps the log with the current time and the bill number before any other work, so a
			// bill that fails later still appears in the log.
			log.Text = string.Concat(log.Text, Convert.ToString(DateTime.Now), StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007012482), billNumber, StringDecoder.Decode(-908130927 ^ -908130401));

			using (OleDbConnection connection = new OleDbConnection(SessionState.ConnectionString))
			{
				connection.Open();
				// Builds the row query from StringDecoder.Decode text, the data source name and
				// the two filter values. Both filter values pass through EscapeSql first.
				string sql = StringDecoder.Decode(308656770 ^ 308650820);
				sql = sql + StringDecoder.Decode(629784192 >> 5 ^ 19682346) + SessionState.DataSourceName + StringDecoder.Decode(1295153676 ^ 1295148028);
				sql = string.Concat(
					sql,
					StringDecoder.Decode(unchecked(-(-222785620)) ^ 222783906),
					EscapeSql(category),
					StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100548775),
					EscapeSql(billNumber),
					StringDecoder.Decode(672908641 ^ 672915289));
				OleDbCommand command = new OleDbCommand(sql, connection);
				OleDbDataReader reader = command.ExecuteReader();

				// A new client is created and logs in for every bill, using the server URL,
				// account, user, password and language from SessionState.
				K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerUrl);
				string loginResult = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
				int loginState = JObject.Parse(loginResult)[StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136618249)].Value<int>();
				// Any login state other than 1 returns false at once, before anything is built or
				// written to the abort list. The caller then adds its own error line.
				if (loginState != 1)
				{
					return false;
				}

				// The same form id is used below for Save, Submit and Audit.
				string formId = StringDecoder.Decode(425400566 ^ 425394848);
				JArray returnFields = new JArray();
				JObject returnField = new JObject();
				returnField.Add(StringDecoder.Decode(1241922757 ^ 1241923221), StringDecoder.Decode(1508635977 ^ 1508633645));
				returnFields.Add(returnField);

				// Top level of the save request. The bill itself is attached under one more key
				// only after every source row has been read.
				JObject request = new JObject();
				request.Add(StringDecoder.Decode(-1223389719 ^ -1223389291), new JArray());
				request.Add(StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551365291), returnFields);
				request.Add(StringDecoder.Decode(-1384095688 ^ -1384094980), StringDecoder.Decode(-12474357 ^ -12473751));
				request.Add(StringDecoder.Decode(760075001 >> 2 ^ 190019164), "");
				request.Add(StringDecoder.Decode(-958320926 ^ -958321634), StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33194033));
				request.Add(StringDecoder.Decode(-1549443950 ^ -1549443144), StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623807646));
				request.Add(StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136618065), StringDecoder.Decode(1897733698 << 4 ^ 298968642));
				request.Add(StringDecoder.Decode(~-1186437358 ^ 1186438023), StringDecoder.Decode(1879443545 ^ 1879444027));
				request.Add(StringDecoder.Decode(-982309192 ^ -982309570), StringDecoder.Decode(-1967494588 ^ -1967495130));
				request.Add(StringDecoder.Decode(-976626665 ^ -976625733), "");
				request.Add(StringDecoder.Decode(-553220053 ^ -553219099), "");

				JObject model = new JObject();
				model.Add(StringDecoder.Decode(149741408 ^ 149738612), 0);
				// The same organization object is added under two model keys. Json.NET copies a
				// token that already has a parent when it is added again, so the two keys hold
				// separate values with the same company id.
				JObject organization = new JObject();
				organization.Add(StringDecoder.Decode(1164646136 << 4 ^ 1454467980), SessionState.CompanyId);
				model.Add(StringDecoder.Decode(1513663460 ^ 1513664506), organization);
				// The bill number is sent only when SessionState.ReviewMode is 0; in any other
				// mode the key is left out.
				if (SessionState.ReviewMode == 0)
				{
					model.Add(StringDecoder.Decode(-516919413 ^ -516920441), billNumber);
				}
				model.Add(StringDecoder.Decode(1787225619 ^ 1787224617), organization);
				JObject billType = new JObject();
				billType.Add(StringDecoder.Decode(936446317 << 2 ^ -549183048), StringDecoder.Decode(-758617702 ^ -758615054));
				model.Add(StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259704054), billType);
				model.Add(StringDecoder.Decode(unchecked(-(-222785620)) ^ 222784194), StringDecoder.Decode(-1529850518 >> 1 ^ -764920893));
				model.Add(StringDecoder.Decode(1897733698 << 4 ^ 298974866), StringDecoder.Decode(-1025690180 ^ -1025691784));
				model.Add(StringDecoder.Decode(-1944616155 ^ -1944610327), 100d);

				JArray entries = new JArray();
				// Incremented before use, so the first row gets line number 1. It is a short, so
				// under the default unchecked arithmetic it wraps to a negative number after
				// 32,767 rows.
				short lineNumber = 0;
				while (reader.Read())
				{
					lineNumber++;
					JObject entry = new JObject();
					// Header fields are read from the first matching row only; later rows add
					// entry lines and nothing else. With no matching rows the model has no header
					// fields and no entries, yet the save is still sent.
					if (lineNumber == 1)
					{
						JObject staff = new JObject();
						// Looks up one integer from the text in this column, then adds the same
						// staff object under three model keys.
						int staffId = ErpGateway.QueryFirstInt(Convert.ToString(reader[StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623812076)]));
						staff.Add(StringDecoder.Decode(1508635977 ^ 1508634541), staffId);
						model.Add(StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149430865), staff);
						model.Add(StringDecoder.Decode(-936252426 ^ -936251164), staff);
						model.Add(StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218770272), staff);

						JObject firstReference = new JObject();
						firstReference.Add(StringDecoder.Decode(-74199989 ^ -74201017), Convert.ToString(reader[StringDecoder.Decode(unchecked(-(224897777)) ^ -224901209)]));
						model.Add(StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591870257), firstReference);

						JObject secondReference = new JObject();
						secondReference.Add(StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218767430), Convert.ToString(reader[StringDecoder.Decode(-9192908 >> 6 ^ -140244)]));
						model.Add(StringDecoder.Decode(463176879 ^ 463183849), secondReference);

						// TryLoadBill2's return value is not checked here. The object added next
						// is filled from StringSettings.EndpointUrl as read after that call. The
						// call uses the same source column and PollIntervalMs as the first
						// reference check in RunImport.
						ErpGateway.TryLoadBill2(StringDecoder.Decode(1277692173 << 3 ^ 1631608392), Convert.ToString(reader[StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149428835)]), SessionState.CompanyId, IntSettings2.PollIntervalMs);
						JObject loadedReference = new JObject();
						loadedReference.Add(StringDecoder.Decode(271989741 << 2 ^ 1087957944), StringSettings.EndpointUrl);
						model.Add(StringDecoder.Decode(760075001 >> 2 ^ 190017502), loadedReference);
						model.Add(StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120600173), false);
						model.Add(StringDecoder.Decode(2131130859 << 2 ^ -65405920), Convert.ToString(reader[StringDecoder.Decode(~-2086189176 ^ 2086185799)]));
					}

					// Each entry takes its line number and material from the current row, plus a
					// set of fixed values.
					entry.Add(StringDecoder.Decode(1314915865 ^ 1314921905), lineNumber);
					JObject material = new JObject();
					material.Add(StringDecoder.Decode(1314915865 ^ 1314914837), Convert.ToString(reader[StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922510742)]));
					entry.Add(StringDecoder.Decode(378943817 ^ 378937999), material);
					entry.Add(StringDecoder.Decode(1612404971 ^ 1612399361), StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222167820));

					// Same pattern as in the header: a TryLoadBill2 call, then the unit object is
					// filled from StringSettings.EndpointUrl.
					ErpGateway.TryLoadBill2(StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922509666), Convert.ToString(reader[StringDecoder.Decode(-553220053 ^ -553215233)]), SessionState.CompanyId, IntSettings2.PollIntervalMs);
					JObject unit = new JObject();
					unit.Add(StringDecoder.Decode(-1025690180 ^ -1025691216), StringSettings.EndpointUrl);
					entry.Add(StringDecoder.Decode(1560397665 ^ 1560402793), unit);
					entry.Add(StringDecoder.Decode(378943817 ^ 378938733), StringDecoder.Decode(-1833269755 ^ -1833264581));
					entry.Add(StringDecoder.Decode(463176879 ^ 463182059), Convert.ToDouble(reader[StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845407266)]));
					entry.Add(StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548831449), Convert.ToDouble(reader[StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895268402)]));
					entry.Add(StringDecoder.Decode(1513663460 ^ 1513666460), Convert.ToDouble(reader[StringDecoder.Decode(629784192 >> 5 ^ 19685120)]));
					entry.Add(StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632103867), Convert.ToDouble(reader[StringDecoder.Decode(1264330365 ^ 1264334207)]));

					// Each entry carries its own company id object.
					JObject entryOrganization = new JObject();
					entryOrganization.Add(StringDecoder.Decode(751647727 ^ 751648739), SessionState.CompanyId);
					entry.Add(StringDecoder.Decode(1164646136 << 4 ^ 1454469932), entryOrganization);

					JObject stock = new JObject();
					stock.Add(StringDecoder.Decode(1314915865 ^ 1314914837), Convert.ToString(reader[StringDecoder.Decode(-845747266 ^ -845743974)]));
					entry.Add(StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718687790), stock);

					// Convert.ToString returns empty text for a DBNull cell, so empty text columns
					// are sent as empty values rather than failing.
					entry.Add(StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262127784), Convert.ToString(reader[StringDecoder.Decode(271989741 << 2 ^ 1087962286)]));
					entry.Add(StringDecoder.Decode(1824279551 ^ 1824282381), Convert.ToString(reader[StringDecoder.Decode(565976776 ^ 565972464)]));
					// The remaining keys take fixed values that do not depend on the row.
					entry.Add(StringDecoder.Decode(1277692173 << 3 ^ 1631606120), StringDecoder.Decode(unchecked(-(-222785620)) ^ 222781730));
					entry.Add(StringDecoder.Decode(~-1508531829 ^ 1508524880), false);
					entry.Add(StringDecoder.Decode(-1375058067 ^ -1375053267), false);
					entry.Add(StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551368019), false);
					entry.Add(StringDecoder.Decode(245029868 ^ 245024410), false);
					entry.Add(StringDecoder.Decode(-845747266 ^ -845744592), false);
					entry.Add(StringDecoder.Decode(-140707255 ^ -140711953), false);
					entry.Add(StringDecoder.Decode(-140707255 ^ -140711951), false);
					entry.Add(StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895272208), false);
					entry.Add(StringDecoder.Decode(-853083340 ^ -853088550), StringDecoder.Decode(300211582 >> 5 ^ 9385885));
					entry.Add(StringDecoder.Decode(2131130859 << 2 ^ -65406554), StringDecoder.Decode(539804118 ^ 539811826));
					entry.Add(StringDecoder.Decode(1050486580 ^ 1050491258), StringDecoder.Decode(1508635977 ^ 1508633377));
					entry.Add(StringDecoder.Decode(420268606 << 5 ^ 563698002), StringDecoder.Decode(1513663460 ^ 1513667218));
					entry.Add(StringDecoder.Decode(-570659787 ^ -570658145), true);
					entry.Add(StringDecoder.Decode(1506986634 ^ 1506989134), StringDecoder.Decode(565976776 ^ 565972926));
					entry.Add(StringDecoder.Decode(~1518635174 ^ -1518638717), false);
					entry.Add(StringDecoder.Decode(-516919413 ^ -516918921), 10);
					entry.Add(StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007011904), StringDecoder.Decode(1164646136 << 4 ^ 1454469290));
					entry.Add(StringDecoder.Decode(-1833269755 ^ -1833264831), true);
					entries.Add(entry);
				}
				// Entries and model are attached only after the reader is drained, so the request
				// holds every matching row.
				model.Add(StringDecoder.Decode(308656770 ^ 308651480), entries);
				request.Add(StringDecoder.Decode(-1461891257 ^ -1461892881), model);

				// Serialized without indentation. The single Replace below runs over the whole
				// text, so it changes every occurrence, in keys and values alike.
				string json = request.ToString(Newtonsoft.Json.Formatting.None);
				json = json.Replace(StringDecoder.Decode(-1025690180 ^ -1025692984), StringDecoder.Decode(-459297281 ^ -459296155));
				string saveResult = client.Save(formId, json);
				JObject response = JObject.Parse(saveResult);
				// Success is read from the same nested path for the save, submit and audit
				// replies.
				bool succeeded = response[StringDecoder.Decode(990159936 >> 6 ^ 15471999)][StringDecoder.Decode(-(1487481694) ^ -1487482020)][StringDecoder.Decode(~-1307809919 ^ 1307807840)].Value<bool>();
				if (succeeded)
				{
					// billId is only written to the log. The number from the first result item is
					// what Submit and Audit receive.
					int billId = response[StringDecoder.Decode(-936252426 ^ -936252392)][StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734202182)].Value<int>();
					JArray results = JArray.Parse(response[StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626389507)][StringDecoder.Decode(-908130927 ^ -908125651)].ToString());
					// Submit and Audit both use the number from the first save result, and they
					// run in that order: a bill is submitted before it is approved. Audit is sent
					// only after an accepted submit; a rejected submit or audit takes the failure
					// path below with its own reply.
					string number = results[0][StringDecoder.Decode(~1518635174 ^ -1518636203)].ToString();
					response = JObject.Parse(client.Submit(formId, StringDecoder.Decode(565976776 ^ 565974668) + number + StringDecoder.Decode(-891464673 ^ -891462499)));
					if (response[StringDecoder.Decode(990159936 >> 6 ^ 15471999)][StringDecoder.Decode(-(1487481694) ^ -1487482020)][StringDecoder.Decode(~-1307809919 ^ 1307807840)].Value<bool>())
					{
						response = JObject.Parse(client.Audit(formId, StringDecoder.Decode(760075001 >> 2 ^ 190020858) + number + StringDecoder.Decode(1277692173 << 3 ^ 1631606708)));
					}
					// response now holds the audit reply, or the submit reply when submit was
					// rejected, so this one test covers both steps.
					if (response[StringDecoder.Decode(990159936 >> 6 ^ 15471999)][StringDecoder.Decode(-(1487481694) ^ -1487482020)][StringDecoder.Decode(~-1307809919 ^ 1307807840)].Value<bool>())
					{
						TextBox resultLog = HostForm.txtlog;
						resultLog.Text = string.Concat(resultLog.Text, StringDecoder.Decode(-12474357 ^ -12475627), billId, StringDecoder.Decode(-845747266 ^ -845750130), number, StringDecoder.Decode(1612404971 ^ 1612405477));
						// When ExportEnabled is set, the log box scrolls to its end and tab 1 is
						// shown after each saved bill.
						if (SessionState.ExportEnabled)
						{
							HostForm.txtlog.Focus();
							HostForm.txtlog.Select(HostForm.txtlog.TextLength, 0);
							HostForm.txtlog.ScrollToCaret();
							HostForm.MainTabControl.SelectedIndex = 1;
						}
						return true;
					}
				}

				// On a failed save, submit or audit the bill number is added to the abort list, and
				// only the first error message from the response is shown.
				TextBox aborted = HostForm.TxtAbort;
				// Reached after a failed save, or when the save succeeded but submit or audit did
				// not. The abort list gets the bill number followed by a separator.
				aborted.Text = aborted.Text + billNumber + StringDecoder.Decode(-1014904730 ^ -1014904216);
				// The error list is read from whichever reply is in response. A rejected save
				// reports the save reply, and a rejected submit or audit reports that step's
				// reply.
				JArray errors = JArray.Parse(response[StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100556115)][StringDecoder.Decode(951930285 ^ 951929427)][StringDecoder.Decode(1897733698 << 4 ^ 298970660)].ToString());
				string message = errors[0][StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922512726)].ToString();
				// The message is appended to the error box and tab 2 is shown. RunImport then adds
				// its own line for the same driving row.
				HostForm.Txterr.Text = HostForm.Txterr.Text + StringDecoder.Decode(-1482642865 ^ -1482650977) + message + StringDecoder.Decode(1612404971 ^ 1612405477);
				HostForm.MainTabControl.SelectedIndex = 2;
				return false;
			}
		}
	}
}
