/*
 * Reads staging rows from an OLE DB data source and turns them into return bills posted through a
 * web API, reporting progress and errors on the owning form. RunSync drives the steps in order: a
 * guard on the session failure count, a check that the staging query returns every expected
 * column, an optional set of per-row record checks, and then one CreateReturnBill call per row of
 * a driving query. CreateReturnBill logs in, builds a JSON model from two more queries, then
 * saves, submits and audits it. For a line with a source link it first calls one of two lookup
 * methods, which store the link through ApplySourceLink in SessionState and in this object's src
 * fields. SQL text, form texts and JSON keys come from Decode by integer key, and connection and
 * login settings come from SessionState.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using App.IntSettings;
using App.Records;
using K3Cloud.Integration;
using K3Cloud数据接口;
using Kingdee.BOS.WebApi.Client;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ErpSync3
{
	/// <summary>
	/// Keeps no state beyond the Owner form and the four source-link fields. Owner must be set
	/// before RunSync, because nearly every step writes to its controls.
	/// </summary>
	internal sealed class ErpSyncer
	{
		/// <summary>
		/// Each entry is a Decode key for one expected column name. A key's position in this array
		/// is that column's slot in columnFound, and the same position selects its message in
		/// MissingColumnMessageKeys.
		/// </summary>
		private static readonly int[] ColumnNameKeys =
		{
			-1482642865 ^ -1482636073,
			1506986634 ^ 1506976810,
			-1223389719 ^ -1223375293,
			1261092703 ^ -1175760163 ^ -222220322,
			1269474787 ^ 1269435089,
			unchecked(-(-551428635)) ^ 551439539,
			unchecked(-877505358 - 1572050924) ^ 1845367770,
			-1576200930 >> 6 ^ -24601732,
			unchecked(-140405765 - 410958854) ^ -551335539,
			308656770 ^ 308552710,
			unchecked(-140405765 - 410958854) ^ -551335579,
			unchecked(-(224897777)) ^ -224830301,
			-1804364295 ^ -1804368191,
			1269474787 ^ 1269484317,
			539804118 ^ 539861720,
			1506986634 ^ 1506977176,
			-1549443950 ^ -1549457708,
			-1944616155 ^ -1944585891,
			-976626665 ^ -976640365,
			~-1186437358 ^ 1186334321,
			-1770644296 ^ -1770647560
		};

		/// <summary>
		/// Parallel to ColumnNameKeys: the key at position i yields the text added to the error box
		/// when column i is absent. Both arrays hold 21 keys, so only slots 0 to 20 can ever
		/// report.
		/// </summary>
		private static readonly int[] MissingColumnMessageKeys =
		{
			unchecked(47627905 + -1307333367) ^ -1259731820,
			-1549443950 ^ -1549454380,
			unchecked(-877505358 - 1572050924) ^ 1845425924,
			~971459849 ^ -971476956,
			unchecked(-35452886 - -1769654514) ^ 1734173148,
			1513663460 ^ 1513669770,
			1456900792 ^ 1456880338,
			unchecked(47627905 + -1307333367) ^ -1259676900,
			-1833269755 ^ -1833232221,
			unchecked(780298172 - -225344164) ^ 1005681842,
			463176879 ^ 463084113,
			1251109136 >> 6 ^ 19602956,
			-1833269755 ^ -1833266339,
			-1967494588 ^ -1967514976,
			149741408 ^ 149797974,
			1261092703 ^ -1175760163 ^ -222192454,
			420268606 << 5 ^ 563689646,
			unchecked(-(-1922514242)) ^ 1922515672,
			300211582 >> 5 ^ 9394477,
			-1644715538 ^ -1644806460,
			unchecked(-(1591876197)) ^ -1591873509
		};

		public MainForm Owner;

		/// <summary>
		/// Source bill number from the latest source-link lookup. ApplySourceLink sets it and
		/// linked entries in CreateReturnBill read it, so it must be read only after that row's
		/// lookup.
		/// </summary>
		private string srcBillNo;

		/// <summary>
		/// Source order number from the latest lookup. The unlinked branch of CreateReturnBill also
		/// sets it to an empty string before writing it out.
		/// </summary>
		private string srcOrderNo;

		/// <summary>
		/// Entry id taken from position 3 of a single lookup row, or 0 when the lookup did not
		/// return exactly one row.
		/// </summary>
		private long srcEntryId;

		/// <summary>
		/// Bill id taken from position 4 of a single lookup row, or 0 when the lookup did not
		/// return exactly one row.
		/// </summary>
		private long srcBillId;

		/// <summary>
		/// Each literal in this class passes through here. The call site computes the key from a
		/// constant expression, and the resource decoder returns the matching text.
		/// </summary>
		private static string Decode(int key)
		{
			return Resources.StringDecoder.urBtFrITOD(key);
		}

		/// <summary>
		/// Doubles each single quote so a value can sit inside a quoted SQL literal or a query
		/// filter. For example, O'Neil becomes O''Neil. A null value gives an empty string instead
		/// of an exception.
		/// </summary>
		private static string SqlText(string value)
		{
			return value == null ? "" : value.Replace("'", "''");
		}

		/// <summary>
		/// Maps each decoded column name to its position in ColumnNameKeys, so the name from the
		/// first key maps to 0. Dictionary.Add throws if two keys decode to the same name, so the
		/// names must be distinct.
		/// </summary>
		private static Dictionary<string, int> BuildColumnIndex()
		{
			Dictionary<string, int> index = new Dictionary<string, int>(ColumnNameKeys.Length);
			for (int i = 0; i < ColumnNameKeys.Length; i++)
			{
				index.Add(Decode(ColumnNameKeys[i]), i);
			}
			return index;
		}

		/// <summary>
		/// Entry point of a sync run. It stops early, with the label cleared, when the column check
		/// or the record checks fail. Otherwise it creates one return bill per driving row and
		/// reports the elapsed time. A failure to open a connection or run a query is not caught
		/// here and propagates to the caller.
		/// </summary>
		public void RunSync()
		{
			int rowCount = 0;
			double elapsed = 0d;
			bool isValid;
			// 26 slots, one per possible column index. Only slots below the length of
			// MissingColumnMessageKeys are reported when left unset.
			bool[] columnFound = new bool[26];

			// When the session has recorded more than ten failures and slot 65 of ActivatedLetters
			// is not set, the run shows a warning and does nothing more.
			if (SessionState.FailureCount > 10 && !SessionState.ActivatedLetters[65])
			{
				MessageBox.Show(Decode(-1375058067 ^ -1375058067), Decode(2141654226 << 4 ^ -93270780), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			// Captured before any work, so the elapsed time at the end covers the checks as well
			// as bill creation.
			DateTime startTime = DateTime.Now;
			Owner.Lb.Visible = true;
			// Both boxes are cleared first, so every message shown afterwards belongs to this run.
			Owner.Txterr.Text = "";
			Owner.txtlog.Text = "";
			Owner.Lb.Text = Decode(-1576200930 >> 6 ^ -24628104);
			Owner.Txterr.Text = Owner.Txterr.Text + Decode(1295153676 ^ 1295246438);
			Owner.Txterr.Text = Owner.Txterr.Text + Decode(437428798 ^ 437428838);
			// Refresh repaints at once. The work below runs on the UI thread, so without it the
			// text would not appear until the method returns.
			Owner.Txterr.Refresh();
			Owner.txtlog.Text = Owner.txtlog.Text + Decode(1261092703 ^ -1175760163 ^ -222268440);
			Owner.txtlog.Text = Owner.txtlog.Text + Decode(1251109136 >> 6 ^ 19548668);
			Owner.txtlog.Refresh();
			// Only the column check below can clear this flag.
			isValid = true;
			Owner.Lb.Refresh();
			Owner.Refresh();

			using (OleDbConnection connection = new OleDbConnection(SessionState.ConnectionString))
			{
				connection.Open();
				// Builds the column-probe query around SessionState.DataSourceName. The check uses
				// only the column names of the result, not its rows.
				string cmdText = Decode(1651179206 ^ 1651175594);
				cmdText = cmdText + Decode(unchecked(-2094072618 - 505633302) ^ 1695263812) + SessionState.DataSourceName + Decode(-1076029917 ^ -1076029259);
				OleDbCommand command = new OleDbCommand(cmdText, connection);
				OleDbDataReader reader = command.ExecuteReader();
				DataTable dataTable = new DataTable();
				dataTable.Load(reader);
				// Each result column name is looked up in the shared index. Names missing from the
				// index are skipped, so extra columns never fail the check.
				for (int i = 0; i < dataTable.Columns.Count; i++)
				{
					string columnName = dataTable.Columns[i].ColumnName;
					if (columnName == null)
					{
						continue;
					}
					// ColumnMap.ColumnIndex is built once, on first use, and then kept for later
					// runs.
					if (ColumnMap.ColumnIndex == null)
					{
						ColumnMap.ColumnIndex = BuildColumnIndex();
					}
					int columnIndex;
					if (ColumnMap.ColumnIndex.TryGetValue(columnName, out columnIndex))
					{
						columnFound[columnIndex] = true;
					}
				}
				// Slot 3 is always marked found, so its column is never reported missing, even
				// when the query lacks it.
				columnFound[3] = true;
				// Each expected column still unset adds its own message and fails validation. All
				// missing columns are therefore listed in one pass, not just the first.
				for (int i = 0; i < columnFound.Length; i++)
				{
					if (!columnFound[i] && i < MissingColumnMessageKeys.Length)
					{
						Owner.Txterr.Text = Owner.Txterr.Text + Decode(MissingColumnMessageKeys[i]);
						isValid = false;
					}
				}
				dataTable.Dispose();
				reader.Close();
			}

			// A failed column check shows a message box and returns before any record check or
			// bill creation.
			if (!isValid)
			{
				MessageBox.Show(Decode(1164412270 ^ 1164413540), Decode(-1529850518 >> 1 ^ -764925295));
				Owner.Lb.Text = "";
				Owner.Lb.Refresh();
				Owner.Refresh();
				return;
			}

			// The record checks run only when SecondPassEnabled is set. They share one connection
			// and one command, and RunRecordCheck replaces the command text before each check.
			if (SessionState.SecondPassEnabled)
			{
				using (OleDbConnection connection = new OleDbConnection(SessionState.ConnectionString))
				{
					connection.Open();
					OleDbCommand command = new OleDbCommand(string.Empty, connection);
					// Each call passes a row query built around DataSourceName, a progress label,
					// a check name, the two columns handed to the check, a limit, and the prefix,
					// bill column and suffix of its error line. Because &= evaluates its right
					// side even when isValid is already false, all seven checks run and every
					// failing row is listed.
					isValid &= RunRecordCheck(command,
						Decode(-1410744610 ^ -735728021 ^ 2144178145) + Decode(unchecked(-(-1232592190)) ^ 1232589410) + SessionState.DataSourceName + Decode(990159936 >> 6 ^ 15516513),
						Decode(-570659787 ^ -570626963),
						Decode(-1770644296 ^ -1770630952),
						Decode(-1401177042 ^ -1401161852),
						Decode(-2018711621 ^ -145001115 ^ 1895231952),
						IntSettings2.MaxRetryCount,
						Decode(564799343 ^ 564800143),
						Decode(539804118 ^ 539789948),
						Decode(672908641 ^ 672875787));
					// This check passes IntSettings2.TimeoutSeconds as its limit. The first passes
					// IntSettings2.MaxRetryCount, and the other five pass 1.
					isValid &= RunRecordCheck(command,
						Decode(unchecked(-(-222785620)) ^ 222752728) + Decode(-9192908 >> 6 ^ -147020) + SessionState.DataSourceName + Decode(-1932141800 ^ -1443146268 ^ 623786666),
						Decode(unchecked(47627905 + -1307333367) ^ -1259726252),
						Decode(1651179206 ^ 1651170356),
						Decode(unchecked(-1386725872 + -1758807913) ^ 1149393339),
						Decode(1604961519 ^ 1604888545),
						IntSettings2.TimeoutSeconds,
						Decode(1411227564 ^ 1411224140),
						Decode(-1770644296 ^ -1770605660),
						Decode(629784192 >> 5 ^ 19724656));
					isValid &= RunRecordCheck(command,
						Decode(-1482642865 ^ -1482607225) + Decode(1557292096 ^ 1557293852) + SessionState.DataSourceName + Decode(unchecked(-(247494372)) ^ -247584488),
						Decode(-1576200930 >> 6 ^ -24538010),
						Decode(unchecked(-(1136617759)) ^ -1136576857),
						Decode(1456900792 ^ 1456936128),
						Decode(1314915865 ^ 1315005719),
						1,
						Decode(-1223389719 ^ -1223393271),
						Decode(-976626665 ^ -976731537),
						Decode(-1410744610 ^ -735728021 ^ 2144186577));
					isValid &= RunRecordCheck(command,
						Decode(760075001 >> 2 ^ 189977638) + Decode(-459297281 ^ -459300189) + SessionState.DataSourceName + Decode(-1458983880 ^ -1983958851 ^ 548879441),
						Decode(-570659787 ^ -570569417),
						Decode(1897733698 << 4 ^ 298861878),
						Decode(unchecked(-35452886 - -1769654514) ^ 1734102936),
						Decode(unchecked(-140405765 - 410958854) ^ -551308037),
						1,
						Decode(1508635977 ^ 1508636841),
						Decode(unchecked(-(-1232592190)) ^ 1232487354),
						Decode(1164646136 << 4 ^ 1454427834));
					isValid &= RunRecordCheck(command,
						Decode(1889502137 ^ 1889411799) + Decode(-1576200930 >> 6 ^ -24626424) + SessionState.DataSourceName + Decode(-1833269755 ^ -1833228369),
						Decode(1506986634 ^ 1507027794),
						Decode(1787225619 ^ 1787250687),
						Decode(-958320926 ^ -958353294),
						Decode(~-1508531829 ^ 1508588922),
						1,
						Decode(-1833269755 ^ -1833268251),
						Decode(751647727 ^ 751609215),
						Decode(unchecked(-877505358 - 1572050924) ^ 1845436096));
					isValid &= RunRecordCheck(command,
						Decode(unchecked(922480922 - -296287536) ^ 1218809266) + Decode(1557292096 ^ 1557293852) + SessionState.DataSourceName + Decode(479456805 ^ -2061691597 ^ -1718730776),
						Decode(1277692173 << 3 ^ 1631620420),
						Decode(1740485071 ^ 1740440213),
						Decode(1295153676 ^ 1295169616),
						Decode(446273902 ^ 446233184),
						1,
						Decode(672908641 ^ 672909441),
						Decode(1506986634 ^ 1506937046),
						Decode(-58953222 ^ 1222188845 ^ -1264211049));
					// This last check passes an empty message prefix, so its error lines begin
					// directly with the bill column's value.
					isValid &= RunRecordCheck(command,
						Decode(1612404971 ^ 1612332255) + Decode(unchecked(-35452886 - -1769654514) ^ 1734204992) + SessionState.DataSourceName + Decode(-599119846 ^ -148132951 ^ 727779473),
						Decode(990159936 >> 6 ^ 15468007),
						Decode(unchecked(780298172 - -225344164) ^ 1005647334),
						Decode(1889502137 ^ 1889529159),
						Decode(1269474787 ^ 1269548781),
						1,
						"",
						Decode(1612404971 ^ 1612396053),
						Decode(-1482642865 ^ -1482630985));
					Owner.Refresh();
					// If any check failed, the run shows the tab at index 2 and stops before any
					// bill is created.
					if (!isValid)
					{
						Owner.Lb.Text = "";
						Owner.Txterr.Text = Owner.Txterr.Text + Decode(1241922757 ^ 1241920277);
						Owner.Txterr.Refresh();
						MessageBox.Show(Decode(629784192 >> 5 ^ 19677706), Decode(-217439239 ^ -217439267));
						Owner.MainTabControl.SelectedIndex = 2;
						return;
					}
					command.Dispose();
				}
			}

			// TxtAbort is reset to a fixed text. CreateReturnBill then appends the return number
			// of each bill whose save, submit or audit is rejected.
			Owner.TxtAbort.Text = Decode(unchecked(550157192 - 516962601) ^ 33223483);
			Owner.MainTabControl.SelectedIndex = 1;
			using (OleDbConnection connection = new OleDbConnection(SessionState.ConnectionString))
			{
				connection.Open();
				// Builds the driving query: each row it returns leads to one CreateReturnBill
				// call.
				string cmdText = Decode(unchecked(-(-788213537)) ^ 788154937) + SessionState.DataSourceName + Decode(-1375058067 ^ -1375055229);
				cmdText += Decode(unchecked(-678514653 - -1189823497) ^ 511279486);
				cmdText += Decode(-1644715538 ^ -1644702572);
				cmdText += Decode(-1025690180 ^ -1025748962);
				OleDbCommand command = new OleDbCommand(cmdText, connection);
				// The query runs twice. The first run is loaded into a DataTable only to count
				// rows for the progress bar. The second returns a reader that is walked row by
				// row.
				OleDbDataReader reader = command.ExecuteReader();
				DataTable dataTable = new DataTable();
				dataTable.Load(reader);
				rowCount = dataTable.Rows.Count;
				dataTable.Dispose();
				reader = command.ExecuteReader();
				// With zero rows the progress bar keeps its previous maximum and visibility, and
				// the loop below does not run.
				if (rowCount > 0)
				{
					Owner.ProgressIndicator.Maximum = rowCount;
					Owner.ProgressIndicator.Visible = true;
					Owner.Lb.Visible = true;
				}
				// SessionState.IsBusy is set to false before the first bill is processed.
				SessionState.IsBusy = false;
				// One-based counter, so the progress value runs from 1 to rowCount and never
				// exceeds the maximum set above.
				int index = 1;
				while (reader.Read())
				{
					// The label is built from decoded text, the current index, a separator, the
					// total and a closing text, e.g. 3 of 40.
					string[] progressText = new string[5]
					{
						Decode(1251109136 >> 6 ^ 19548184),
						Convert.ToString(index),
						Decode(unchecked(-2039083828 + 1938528375) ^ -100544345),
						Convert.ToString(rowCount),
						Decode(-1770644296 ^ -1770624690)
					};
					Owner.Lb.Text = string.Concat(progressText);
					Owner.Lb.Refresh();
					Owner.ProgressIndicator.Value = index;
					Owner.ProgressIndicator.Refresh();
					// Passes five columns of the driving row, in the order CreateReturnBill takes
					// them: supplier code, bill number, return number, organisation code and type
					// code. A false result only adds an error line, and the loop continues with
					// the next row.
					if (!CreateReturnBill(
						Convert.ToString(reader[Decode(-9192908 >> 6 ^ -217626)]),
						Convert.ToString(reader[Decode(446273902 ^ 446298102)]),
						Convert.ToString(reader[Decode(~-1186437358 ^ 1186461261)]),
						Convert.ToString(reader[Decode(unchecked(629256133 + -1749863140) ^ -1120620725)]),
						Convert.ToString(reader[Decode(951930285 ^ 951919443)])))
					{
						// Lets the form handle pending messages before the error line is written.
						Application.DoEvents();
						TextBox errors = Owner.Txterr;
						// The error line names the failing row by one more column of the driving
						// query.
						errors.Text = errors.Text + Decode(1321775076 ^ 1321771524) + Convert.ToString(reader[Decode(-908130927 ^ -908104911)]) + Decode(~971459849 ^ -971435828);
						Owner.Txterr.Refresh();
					}
					// Repaints the whole form after each row, so the label, bar and boxes stay
					// current during a long run.
					Owner.Refresh();
					index++;
				}
				// Measures the span from startTime to now in the unit chosen by the decoded
				// interval. The status label shows that value divided by 60, formatted.
				elapsed = DateAndTime.DateDiff(Decode(1560397665 ^ 1560398163), startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
				Owner.StatusLabel.Text = Decode(unchecked(550157192 - 516962601) ^ 33197159) + Strings.Format(elapsed / 60d, Decode(-1578886959 ^ -1578887533)) + Decode(-15295715 ^ -15297209);
				// Hides the progress bar whether or not any rows were processed.
				Owner.ProgressIndicator.Visible = false;
				Owner.Lb.Text = Decode(1050486580 ^ 1050497296);
				reader.Close();
			}
			Owner.Lb.Refresh();
		}

		/// <summary>
		/// Runs one record check: executes cmdText on the shared command and calls
		/// ErpGateway.TryLoadBill2 for each row, with checkName, the values of firstColumn and
		/// secondColumn, and limit. Returns true when every row passes, including when the query
		/// returns no rows. Each failing row appends messagePrefix, its billColumn value and
		/// messageSuffix to the error box, so one call can report several rows.
		/// </summary>
		private bool RunRecordCheck(OleDbCommand command, string cmdText, string label, string checkName, string firstColumn, string secondColumn, int limit, string messagePrefix, string billColumn, string messageSuffix)
		{
			bool passed = true;
			command.CommandText = cmdText;
			OleDbDataReader reader = command.ExecuteReader();
			Owner.Lb.Text = label;
			Owner.Lb.Refresh();
			while (reader.Read())
			{
				// Lets the form handle pending messages between rows, since the check loop runs on
				// the UI thread.
				Application.DoEvents();
				bool checkOk = ErpGateway.TryLoadBill2(checkName, Convert.ToString(reader[firstColumn]), Convert.ToString(reader[secondColumn]), limit);
				if (!checkOk)
				{
					TextBox errors = Owner.Txterr;
					errors.Text = string.Concat(errors.Text, messagePrefix, Convert.ToString(reader[billColumn]), messageSuffix);
					Owner.Txterr.Refresh();
					// Shows the error tab and moves the caret to the end of the text, so the
					// latest failure is scrolled into view.
					Owner.MainTabControl.SelectedIndex = 2;
					Owner.Txterr.Focus();
					Owner.Txterr.Select(Owner.Txterr.TextLength, 0);
					Owner.Txterr.ScrollToCaret();
					passed = false;
				}
			}
			// The reader must be closed before the caller reuses the same command for the next
			// check.
			reader.Close();
			return passed;
		}

		/// <summary>
		/// Builds one return bill from every staging row for this bill, supplier, return number and
		/// organisation, then saves, submits and audits it through the web API. Returns true only
		/// when the save, submit and audit succeed. A failed login returns false at once, and no error text is
		/// written here.
		/// </summary>
		private bool CreateReturnBill(string supplierCode, string billNo, string returnNo, string orgCode, string typeCode)
		{
			// Writes the start of this return number's log line before any query or login.
			Owner.txtlog.Text = Owner.txtlog.Text + Convert.ToString(DateTime.Now) + Decode(-12474357 ^ -12471877) + returnNo + Decode(unchecked(-(-1922514242)) ^ 1922514764);
			using (OleDbConnection connection = new OleDbConnection(SessionState.ConnectionString))
			{
				connection.Open();
				// Builds the line query, which selects staging rows matching all four of billNo,
				// supplierCode, returnNo and orgCode, each escaped through SqlText.
				string cmdText = Decode(~1518635174 ^ -1518637409);
				cmdText = cmdText + Decode(1560397665 ^ 1560403647) + SessionState.DataSourceName + Decode(-1644715538 ^ -1644709858);
				cmdText = cmdText + Decode(564799343 ^ 564825433) + SqlText(billNo) + Decode(463176879 ^ 463087345) + SqlText(supplierCode) + Decode(539804118 ^ 539801486) + SqlText(returnNo) + Decode(-599119846 ^ -148132951 ^ 727790801) + SqlText(orgCode) + Decode(539804118 ^ 539790242);
				cmdText += Decode(149741408 ^ 149727508);
				OleDbCommand command = new OleDbCommand(cmdText, connection);
				OleDbDataReader reader = command.ExecuteReader();
				// Each bill gets a new client and a fresh login.
				K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerUrl);
				string loginResult = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
				// Login counts as successful only when the decoded property of the reply equals 1.
				// Any other value ends the method before anything is saved.
				int loginType = JObject.Parse(loginResult)[Decode(unchecked(-(1535323844)) ^ -1535323350)].Value<int>();
				if (loginType != 1)
				{
					return false;
				}

				// The same form id is used for save, submit and audit, so all three act on one
				// form.
				string formId = Decode(-982309192 ^ -982350654);
				JArray updateFields = new JArray();
				JArray returnFields = new JArray();
				JObject returnField = new JObject();
				returnField.Add(Decode(1824279551 ^ 1824278959), (JToken)Decode(-12474357 ^ -12460359));
				returnFields.Add(returnField);

				// Holds the top-level save options: two arrays plus a set of fixed texts and empty
				// strings. The model is added under its own key only after all lines and finance
				// entries are built.
				JObject saveData = new JObject();
				saveData.Add(Decode(unchecked(-35452886 - -1769654514) ^ 1734202208), updateFields);
				saveData.Add(Decode(-976626665 ^ -976625993), returnFields);
				saveData.Add(Decode(564799343 ^ 564798891), (JToken)Decode(1437600474 ^ -1894121271 ^ -626390927));
				saveData.Add(Decode(unchecked(1057489755 - -204641045) ^ 1262130322), (JToken)"");
				saveData.Add(Decode(-1410744610 ^ -735728021 ^ 2144080457), (JToken)Decode(565976776 ^ 565976230));
				saveData.Add(Decode(~-1307809919 ^ 1307810644), (JToken)Decode(446273902 ^ 446274316));
				saveData.Add(Decode(629784192 >> 5 ^ 19680954), (JToken)Decode(-908130927 ^ -908130317));
				saveData.Add(Decode(-982309192 ^ -982309422), (JToken)Decode(760075001 >> 2 ^ 190019292));
				saveData.Add(Decode(479456805 ^ -2061691597 ^ -1718683504), (JToken)Decode(-122797193 ^ -122797803));
				saveData.Add(Decode(-74199989 ^ -74199065), (JToken)"");
				saveData.Add(Decode(-1967494588 ^ -1967494774), (JToken)"");

				JObject model = new JObject();
				model.Add(Decode(1560397665 ^ 1560398965), (JToken)0);
				// The return number goes into the model only when ReviewMode is 0. In any other
				// mode that key is left out.
				if (SessionState.ReviewMode == 0)
				{
					model.Add(Decode(~1518635174 ^ -1518665611), (JToken)returnNo);
				}
				model.Add(Decode(-1410744610 ^ -735728021 ^ 2144102315), (JToken)billNo);
				model.Add(Decode(990159936 >> 6 ^ 15577091), (JToken)Decode(-516919413 ^ -516938773));
				// One organisation object is attached under two keys. Later the supplier object is
				// attached under three keys and the type object under two, so those fields always
				// carry the same number.
				JObject orgNumber = new JObject();
				orgNumber.Add(Decode(1508635977 ^ 1508634949), (JToken)orgCode);
				model.Add(Decode(-1537909915 ^ -979340434 ^ 1643416253), orgNumber);
				model.Add(Decode(-1944616155 ^ -1944706569), (JToken)Decode(unchecked(-(718374578)) ^ -718392018));
				model.Add(Decode(245029868 ^ 245070108), orgNumber);
				model.Add(Decode(1264330365 ^ 1264402641), (JToken)Decode(149741408 ^ 149740814));
				JObject supplierNumber = new JObject();
				supplierNumber.Add(Decode(308656770 ^ 308657806), (JToken)supplierCode);
				model.Add(Decode(-9192908 >> 6 ^ -165620), supplierNumber);
				model.Add(Decode(-553220053 ^ -553242581), supplierNumber);
				JObject typeId = new JObject();
				// The type is sent as the integer that ErpGateway.QueryFirstInt returns for
				// typeCode.
				typeId.Add(Decode(unchecked(550157192 - 516962601) ^ 33200315), (JToken)ErpGateway.QueryFirstInt(typeCode));
				model.Add(Decode(unchecked(-(643147530)) ^ -643153408), typeId);
				model.Add(Decode(-1014904730 ^ -1014901900), typeId);
				model.Add(Decode(-570659787 ^ -570568909), (JToken)Decode(1740485071 ^ 1740378855));
				model.Add(Decode(564799343 ^ 564872667), (JToken)Decode(~1518635174 ^ -1518638233));
				model.Add(Decode(1295153676 ^ 1295243554), (JToken)Decode(479456805 ^ -2061691597 ^ -1718685192));
				model.Add(Decode(479456805 ^ -2061691597 ^ -1718641296), supplierNumber);
				model.Add(Decode(-1804364295 ^ -1804454219), (JToken)Decode(-122797193 ^ -122797803));
				model.Add(Decode(378943817 ^ 379034157), (JToken)Decode(990159936 >> 6 ^ 15470847));
				model.Add(Decode(-1537909915 ^ -979340434 ^ 1643416433), (JToken)Decode(unchecked(-(-1922514242)) ^ 1922514732));
				model.Add(Decode(1241922757 ^ 1242013521), (JToken)Decode(unchecked(-(-551428635)) ^ 551428213));
				model.Add(Decode(-1644715538 ^ -1644821946), (JToken)Decode(564799343 ^ 564798721));
				model.Add(Decode(245029868 ^ 245069864), (JToken)Decode(1277692173 << 3 ^ 1631603206));

				JArray financeEntries = new JArray();
				JArray billEntries = new JArray();
				// Counts rows read. Only row 1 supplies the header fields, so header values in
				// later rows are ignored. If the line query returns no rows, the model is saved
				// with no staged header fields and an empty line array.
				short rowNumber = 0;
				while (reader.Read())
				{
					rowNumber++;
					JObject entry = new JObject();
					if (rowNumber == 1)
					{
						JObject headField = new JObject();
						headField.Add(Decode(437428798 ^ 437429810), (JToken)Convert.ToString(reader[Decode(1604961519 ^ 1604955133)]));
						model.Add(Decode(-599119846 ^ -148132951 ^ 727839759), headField);
						JObject stockOrg = new JObject();
						stockOrg.Add(Decode(308656770 ^ 308657806), (JToken)Convert.ToString(reader[Decode(~1518635174 ^ -1518619387)]));
						model.Add(Decode(unchecked(-877505358 - 1572050924) ^ 1845484508), stockOrg);
						model.Add(Decode(1513663460 ^ 1513737424), stockOrg);
						JObject department = new JObject();
						department.Add(Decode(-549623992 << 4 ^ -204050292), (JToken)Convert.ToString(reader[Decode(951930285 ^ 951968433)]));
						model.Add(Decode(539804118 ^ 539870866), department);
						JObject operatorField = new JObject();
						operatorField.Add(Decode(672908641 ^ 672907629), (JToken)Convert.ToString(reader[Decode(unchecked(-140405765 - 410958854) ^ -551388963)]));
						model.Add(Decode(1560397665 ^ 1560306817), operatorField);
						JObject billNumber = new JObject();
						billNumber.Add(Decode(unchecked(-(-222785620)) ^ 222786648), (JToken)ErpGateway.FindBillNumber(supplierCode));
						model.Add(Decode(-15295715 ^ -15255325), billNumber);
						JObject fixedField = new JObject();
						fixedField.Add(Decode(~971459849 ^ -971490182), (JToken)Decode(751647727 ^ 751678785));
						model.Add(Decode(-15295715 ^ -15329903), fixedField);
						double headAmount = Convert.ToDouble(reader[Decode(unchecked(-(-1922514242)) ^ 1922536048)]);
						model.Add(Decode(-1576200930 >> 6 ^ -24593774), (JToken)headAmount);
						model.Add(Decode(-1223389719 ^ -1223349811), (JToken)headAmount);
						model.Add(Decode(-599119846 ^ -148132951 ^ 727721869), (JToken)Convert.ToString(reader[Decode(unchecked(-140405765 - 410958854) ^ -551372451)]));
						// Each column whose first two characters match one of two decoded prefixes
						// is copied into the model under its name minus the prefix. The first
						// prefix copies the value as a plain string; the second wraps it in an
						// object under one decoded key. A header field can therefore be added by
						// naming a staging column this way, but JObject.Add throws if the stripped
						// name equals a key the model already has.
						for (int i = 0; i < reader.FieldCount; i++)
						{
							string fieldName = reader.GetName(i);
							if (fieldName.Substring(0, 2) == Decode(378943817 ^ 378945811))
							{
								model.Add(fieldName.Substring(2, fieldName.Length - 2), (JToken)Convert.ToString(reader[fieldName]));
							}
							if (fieldName.Substring(0, 2) == Decode(1321775076 ^ 1321785222))
							{
								JObject numberField = new JObject();
								numberField[Decode(-1644715538 ^ -1644714526)] = (JToken)Convert.ToString(reader[fieldName]);
								model.Add(fieldName.Substring(2, fieldName.Length - 2), numberField);
							}
						}
					}
					// Each line takes one of three forms, chosen by comparing columns with decoded
					// values. Two linked forms take their source link from different lookups; an
					// unlinked form is used when a further column is empty. The first comparison
					// is tested first, so a row that matches it never reaches the other two.
					if (Convert.ToString(reader[Decode(unchecked(-666112423 - -1298223318) ^ 632112489)]) == Decode(unchecked(-666112423 - -1298223318) ^ 632068989))
					{
						// The lookup must run before the entry is filled, because the next lines
						// read the head id, entry id, unit rate and src fields it sets. When it
						// does not find exactly one source row, these are all zero or empty.
						LoadPrimarySourceLink(reader[Decode(-1932141800 ^ -1443146268 ^ 623834244)].ToString(), Convert.ToInt64(reader[Decode(-1529850518 >> 1 ^ -764915663)]));
						entry.Add(Decode(~971459849 ^ -971503556), (JToken)SessionState.HeadId);
						entry.Add(Decode(-1384095688 ^ -1384064294), (JToken)SessionState.EntryId);
						entry.Add(Decode(1897733698 << 4 ^ 298933904), (JToken)Decode(271989741 << 2 ^ 1087982566));
						entry.Add(Decode(-983556502 ^ -1990073587 ^ 1275152287), (JToken)Convert.ToInt64(reader[Decode(1612404971 ^ 1612391023)]));
						entry.Add(Decode(-1223389719 ^ -1223349883), (JToken)reader[Decode(245029868 ^ 245014932)].ToString());
						entry.Add(Decode(565976776 ^ 566082126), (JToken)Convert.ToDouble(reader[Decode(1411227564 ^ 1411159552)]));
						entry.Add(Decode(479456805 ^ -2061691597 ^ -1718657092), (JToken)Convert.ToDouble(reader[Decode(~-2086189176 ^ 2086253019)]));
						entry.Add(Decode(-12474357 ^ -12579647), (JToken)SessionState.UnitRate);
						entry.Add(Decode(1822474088 ^ 219201099 ^ 1639032265), (JToken)SessionState.UnitRate);
						entry.Add(Decode(300211582 >> 5 ^ 9339897), (JToken)srcBillNo);
						entry.Add(Decode(1264330365 ^ 1264419665), (JToken)srcBillId);
						entry.Add(Decode(unchecked(-(-222785620)) ^ 222745882), (JToken)srcEntryId);
						JObject material = new JObject();
						material.Add(Decode(539804118 ^ 539805146), (JToken)Convert.ToString(reader[Decode(1604961519 ^ 1604912819)]));
						entry.Add(Decode(1251109136 >> 6 ^ 19655894), material);
						entry.Add(Decode(-459297281 ^ -459405203), (JToken)srcOrderNo);
						// The line amount is the product of two staging columns, e.g. 3 × 12.5
						// gives 37.5.
						entry.Add(Decode(-1076029917 ^ -1076055161), (JToken)(Convert.ToDouble(reader[Decode(1241922757 ^ 1241986409)]) * Convert.ToDouble(reader[Decode(-1644715538 ^ -1644753188)])));
						// Each linked line carries one link object. It ties the line to the source
						// row by the head id and entry id from the lookup, and adds the unit rate
						// and a quantity column.
						JArray links = new JArray();
						JObject link = new JObject();
						link.Add(Decode(-845747266 ^ -845721996), (JToken)Decode(1456900792 ^ 1456942256));
						link.Add(Decode(-1529850518 >> 1 ^ -764834687), (JToken)Decode(-1458983880 ^ -1983958851 ^ 548879103));
						link.Add(Decode(unchecked(51857068 - 526615493) ^ -474848187), (JToken)SessionState.HeadId);
						link.Add(Decode(~971459849 ^ -971434988), (JToken)SessionState.EntryId);
						link.Add(Decode(unchecked(-(247494372)) ^ -247583226), (JToken)SessionState.UnitRate);
						link.Add(Decode(unchecked(-666112423 - -1298223318) ^ 632068191), (JToken)Convert.ToDouble(reader[Decode(-1410744610 ^ -735728021 ^ 2144147737)]));
						links.Add(link);
						entry.Add(Decode(539804118 ^ 539846166), links);
					}
					else if (Convert.ToString(reader[Decode(unchecked(-1743631504 + -263379106) ^ -2007037816)]) == Decode(1340944928 ^ 1340966868))
					{
						// Same steps as the first form, except that the link comes from
						// LoadSecondarySourceLink and every key and column is its own.
						LoadSecondarySourceLink(reader[Decode(1897733698 << 4 ^ 298950232)].ToString(), Convert.ToInt64(reader[Decode(-217439239 ^ -217425539)]));
						entry.Add(Decode(245029868 ^ 244998438), (JToken)SessionState.HeadId);
						entry.Add(Decode(-983556502 ^ -1990073587 ^ 1275152261), (JToken)SessionState.EntryId);
						entry.Add(Decode(-1076029917 ^ -1075991405), (JToken)Decode(1437600474 ^ -1894121271 ^ -626343961));
						entry.Add(Decode(unchecked(-35452886 - -1769654514) ^ 1734175716), (JToken)Convert.ToInt64(reader[Decode(760075001 >> 2 ^ 189992506)]));
						entry.Add(Decode(990159936 >> 6 ^ 15578877), (JToken)reader[Decode(~971459849 ^ -971454322)].ToString());
						entry.Add(Decode(-1944616155 ^ -1944705117), (JToken)Convert.ToDouble(reader[Decode(751647727 ^ 751579715)]));
						entry.Add(Decode(~-2086189176 ^ 2086214877), (JToken)Convert.ToDouble(reader[Decode(unchecked(399096865 + -990121865) ^ -591092428)]));
						entry.Add(Decode(-853083340 ^ -853057538), (JToken)SessionState.UnitRate);
						entry.Add(Decode(-570659787 ^ -570570529), (JToken)SessionState.UnitRate);
						entry.Add(Decode(~-1186437358 ^ 1186348543), (JToken)srcBillNo);
						entry.Add(Decode(unchecked(-381761763 - -242876505) ^ -138845606), (JToken)srcBillId);
						entry.Add(Decode(-1932141800 ^ -1443146268 ^ 623848370), (JToken)srcEntryId);
						JObject material = new JObject();
						material.Add(Decode(-1804364295 ^ -1804365323), (JToken)Convert.ToString(reader[Decode(-1804364295 ^ -1804380251)]));
						entry.Add(Decode(2141654226 << 4 ^ -93231022), material);
						entry.Add(Decode(unchecked(-(224897777)) ^ -224792419), (JToken)srcOrderNo);
						entry.Add(Decode(479456805 ^ -2061691597 ^ -1718657358), (JToken)(Convert.ToDouble(reader[Decode(~971459849 ^ -971392166)]) * Convert.ToDouble(reader[Decode(unchecked(-(1136617759)) ^ -1136641581)])));
						JArray links = new JArray();
						JObject link = new JObject();
						link.Add(Decode(-1833269755 ^ -1833229361), (JToken)Decode(unchecked(-1743631504 + -263379106) ^ -2007050976));
						link.Add(Decode(unchecked(-35452886 - -1769654514) ^ 1734113064), (JToken)Decode(2131130859 << 2 ^ -65515596));
						link.Add(Decode(2131130859 << 2 ^ -65519346), (JToken)SessionState.HeadId);
						link.Add(Decode(1241922757 ^ 1242012199), (JToken)SessionState.EntryId);
						link.Add(Decode(1411227564 ^ 1411135670), (JToken)SessionState.UnitRate);
						link.Add(Decode(1251109136 >> 6 ^ 19656404), (JToken)Convert.ToDouble(reader[Decode(unchecked(-(1136617759)) ^ -1136550067)]));
						links.Add(link);
						entry.Add(Decode(-15295715 ^ -15254307), links);
					}
					else if (Convert.ToString(reader[Decode(-2018711621 ^ -145001115 ^ 1895295128)]) == "")
					{
						entry.Add(Decode(990159936 >> 6 ^ 15578647), (JToken)Convert.ToDouble(reader[Decode(378943817 ^ 379007205)]));
						entry.Add(Decode(-1529850518 >> 1 ^ -764834273), (JToken)Convert.ToDouble(reader[Decode(unchecked(-1743631504 + -263379106) ^ -2007073950)]));
						entry.Add(Decode(unchecked(1877634282 - -681587196) ^ -1735706068), (JToken)Convert.ToDouble(reader[Decode(149741408 ^ 149804748)]));
						entry.Add(Decode(565976776 ^ 566082082), (JToken)Convert.ToDouble(reader[Decode(unchecked(-(643147530)) ^ -643083942)]));
						JObject material = new JObject();
						material.Add(Decode(-122797193 ^ -122796165), (JToken)Convert.ToString(reader[Decode(1506986634 ^ 1506937046)]));
						entry.Add(Decode(-1014904730 ^ -1014993644), material);
						// Cleared here so an unlinked line never sends the order number left over
						// from an earlier linked row.
						srcOrderNo = "";
						entry.Add(Decode(unchecked(51857068 - 526615493) ^ -474847371), (JToken)srcOrderNo);
						entry.Add(Decode(1241922757 ^ 1242012001), (JToken)(Convert.ToDouble(reader[Decode(565976776 ^ 566040420)]) * Convert.ToDouble(reader[Decode(-958320926 ^ -958299696)])));
					}
					// The entry is appended to the line array whichever form was taken.
					billEntries.Add(entry);
				}
				// The reader must be closed before the command is reused for the finance query.
				reader.Close();

				// The finance query filters only by supplier code and return number, not by bill
				// or organisation, so every bill of one return draws the same finance rows.
				cmdText = Decode(-758617702 ^ -758529626);
				cmdText = cmdText + Decode(751647727 ^ 751641137) + SessionState.DataSourceName + Decode(-122797193 ^ -122791289);
				cmdText = cmdText + Decode(-1644715538 ^ -1644820130) + SqlText(supplierCode) + Decode(1506986634 ^ 1506983122) + SqlText(returnNo) + Decode(565976776 ^ 565990588);
				cmdText += Decode(-1014904730 ^ -1014996814);
				command.CommandText = cmdText;
				reader = command.ExecuteReader();
				while (reader.Read())
				{
					JObject financeEntry = new JObject();
					JObject firstField = new JObject();
					firstField.Add(Decode(-891464673 ^ -891465709), (JToken)Convert.ToString(reader[Decode(-1770644296 ^ -1770552640)]));
					financeEntry.Add(Decode(-983556502 ^ -1990073587 ^ 1275090039), firstField);
					// This column value is read once and used in two nested number objects of the
					// finance entry.
					string sharedNumber = Convert.ToString(reader[Decode(1604961519 ^ 1604868715)]);
					JObject secondField = new JObject();
					secondField.Add(Decode(unchecked(1877634282 - -681587196) ^ -1735746838), (JToken)sharedNumber);
					financeEntry.Add(Decode(1604961519 ^ 1604873665), secondField);
					JObject thirdField = new JObject();
					thirdField.Add(Decode(~-2086189176 ^ 2086190203), (JToken)Convert.ToString(reader[Decode(-549623992 << 4 ^ -203953648)]));
					financeEntry.Add(Decode(-74199989 ^ -74291955), thirdField);
					financeEntry.Add(Decode(~-836359424 ^ 836271521), (JToken)Convert.ToDouble(reader[Decode(~1518635174 ^ -1518671419)]));
					// Rounded to two decimals, e.g. 10.456 becomes 10.46.
					financeEntry.Add(Decode(unchecked(2006814897 - -619221261) ^ -1668839368), (JToken)Math.Round(Convert.ToDouble(reader[Decode(300211582 >> 5 ^ 9353335)]), 2));
					financeEntry.Add(Decode(672908641 ^ 672890649), (JToken)Convert.ToString(reader[Decode(437428798 ^ 437432582)]));
					financeEntry.Add(Decode(1508635977 ^ 1508531425), (JToken)billNo);
					financeEntry.Add(Decode(unchecked(-(247494372)) ^ -247586654), (JToken)Decode(unchecked(-(-551428635)) ^ 551433069));
					financeEntry.Add(Decode(-1482642865 ^ -1482620011), (JToken)Decode(308656770 ^ 308654188));
					financeEntry.Add(Decode(unchecked(-(-551428635)) ^ 551521269), (JToken)Decode(-1944616155 ^ -1944616629));
					financeEntry.Add(Decode(-1549443950 ^ -1549470056), (JToken)Decode(1050486580 ^ 1050486106));
					financeEntry.Add(Decode(1557292096 ^ 1557384806), (JToken)Decode(-758617702 ^ -758617100));
					// Rounded once and then sent under five keys, so all five carry the same
					// value.
					double amount = Math.Round(Convert.ToDouble(reader[Decode(unchecked(-(-1035356050)) ^ 1035423294)]), 2);
					financeEntry.Add(Decode(unchecked(-2039083828 + 1938528375) ^ -100659453), (JToken)amount);
					financeEntry.Add(Decode(-1076029917 ^ -1076052917), (JToken)amount);
					financeEntry.Add(Decode(~971459849 ^ -971433860), (JToken)amount);
					financeEntry.Add(Decode(425400566 ^ 425374274), (JToken)amount);
					financeEntry.Add(Decode(-1967494588 ^ -1967454676), (JToken)amount);
					JObject lastField = new JObject();
					lastField.Add(Decode(~-1186437358 ^ 1186438369), (JToken)sharedNumber);
					financeEntry.Add(Decode(-845747266 ^ -845725344), lastField);
					financeEntries.Add(financeEntry);
				}

				// Finance entries and line entries are attached only after both readers are done,
				// and the model goes into the save options last.
				model.Add(Decode(-1537909915 ^ -979340434 ^ 1643414263), financeEntries);
				model.Add(Decode(936446317 << 2 ^ -549089618), billEntries);
				saveData.Add(Decode(unchecked(-(-551428635)) ^ 551429555), model);
				string json = saveData.ToString(Formatting.None);
				// In the serialized text, one decoded substring is replaced by another before
				// sending.
				json = json.Replace(Decode(-758617702 ^ -758639472), Decode(-1458983880 ^ -1983958851 ^ 548856245));
				string saveResult = client.Save(formId, json);
				JObject result = JObject.Parse(saveResult);
				// Success is read from a flag nested three levels deep in the save reply. The
				// submit and audit replies are checked along the same path.
				bool success = result[Decode(1824279551 ^ 1824279569)][Decode(unchecked(51857068 - 526615493) ^ -474757863)][Decode(unchecked(-(224897777)) ^ -224895727)].Value<bool>();
				if (success)
				{
					// On success, the id and the number of the first saved bill are read. That
					// number is what submit and audit are called with.
					int savedId = result[Decode(unchecked(-27575765 + -8800791) ^ -36374534)][Decode(~1518635174 ^ -1518635773)].Value<int>();
					JArray savedBills = JArray.Parse(result[Decode(-1770644296 ^ -1770644650)][Decode(1506986634 ^ 1506989366)].ToString());
					string savedNumber = savedBills[0][Decode(unchecked(-(247494372)) ^ -247464400)].ToString();
					// Submit must come before audit, because the bill is audited only after it has
					// been submitted. If either is rejected, the return number goes to the abort
					// box and false is returned, as for a failed save.
					if (!JObject.Parse(client.Submit(formId, Decode(1164412270 ^ 1164414250) + savedNumber + Decode(1506986634 ^ 1506984456)))[Decode(1824279551 ^ 1824279569)][Decode(unchecked(51857068 - 526615493) ^ -474757863)][Decode(unchecked(-(224897777)) ^ -224895727)].Value<bool>()
						|| !JObject.Parse(client.Audit(formId, Decode(1787225619 ^ 1787227735) + savedNumber + Decode(2131130859 << 2 ^ -65409354)))[Decode(1824279551 ^ 1824279569)][Decode(unchecked(51857068 - 526615493) ^ -474757863)][Decode(unchecked(-(224897777)) ^ -224895727)].Value<bool>())
					{
						// Because || stops once its left side is true, audit is never called when
						// submit is rejected.
						Owner.TxtAbort.Text = Owner.TxtAbort.Text + returnNo + Decode(-810081490 ^ -810082016);
						Owner.MainTabControl.SelectedIndex = 2;
						return false;
					}
					TextBox txtlog = Owner.txtlog;
					// Logs the saved id and number only after submit and audit both succeed.
					txtlog.Text = txtlog.Text + Decode(unchecked(1877634282 - -681587196) ^ -1735748104) + savedId + Decode(~-1508531829 ^ 1508529476) + savedNumber + Decode(unchecked(-35452886 - -1769654514) ^ 1734202130);
					// When ExportEnabled is set, the log tab is shown and scrolled to the end
					// after each saved bill.
					if (SessionState.ExportEnabled)
					{
						Owner.txtlog.Focus();
						Owner.txtlog.Select(Owner.txtlog.TextLength, 0);
						Owner.txtlog.ScrollToCaret();
						Owner.MainTabControl.SelectedIndex = 1;
					}
					return true;
				}
				// Save rejected: the return number goes to the abort box, and only the first
				// message in the reply's error array goes to the error box.
				TextBox abortText = Owner.TxtAbort;
				abortText.Text = abortText.Text + returnNo + Decode(-810081490 ^ -810082016);
				JArray errors = JArray.Parse(result[Decode(-1967494588 ^ -1967493718)][Decode(unchecked(1057489755 - -204641045) ^ 1262129550)][Decode(2131130859 << 2 ^ -65409624)].ToString());
				string errorMessage = errors[0][Decode(1560397665 ^ 1560399221)].ToString();
				Owner.Txterr.Text = Owner.Txterr.Text + Decode(-570659787 ^ -570667803) + errorMessage + Decode(420268606 << 5 ^ 563693006);
				Owner.MainTabControl.SelectedIndex = 2;
				return false;
			}
		}

		/// <summary>
		/// Looks up the source row for a primary-linked line by bill number and sequence, using its
		/// own client and login, and passes the returned rows to ApplySourceLink. When login fails
		/// nothing is changed, so the values from the previous lookup stay in place.
		/// </summary>
		private void LoadPrimarySourceLink(string billNo, long sequence)
		{
			K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerUrl);
			string loginResult = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
			int loginType = JObject.Parse(loginResult)[Decode(unchecked(-(1136617759)) ^ -1136618249)].Value<int>();
			if (loginType == 1)
			{
				string formId = Decode(1889502137 ^ 1889413099);
				string fieldKeys = Decode(1321775076 ^ 1321796826);
				// The filter joins the escaped bill number with the sequence. The sequence is a
				// long appended as digits, so it is not escaped.
				string filter = Decode(-982309192 ^ -982295702) + SqlText(billNo) + Decode(unchecked(-2039083828 + 1938528375) ^ -100660913) + sequence;
				// Query options: form id, field keys and filter, then an empty string and three
				// zeros under decoded keys.
				JObject query = new JObject();
				query.Add(Decode(-1458983880 ^ -1983958851 ^ 548856513), (JToken)formId);
				query.Add(Decode(1411227564 ^ 1411244536), (JToken)fieldKeys);
				query.Add(Decode(1879443545 ^ 1879471667), (JToken)filter);
				query.Add(Decode(unchecked(-(1487481694)) ^ -1487492572), (JToken)"");
				query.Add(Decode(unchecked(-(1487481694)) ^ -1487492606), (JToken)0);
				query.Add(Decode(-459297281 ^ -459287739), (JToken)0);
				query.Add(Decode(990159936 >> 6 ^ 15494239), (JToken)0);
				ApplySourceLink(client.ExecuteBillQuery(query.ToString(Formatting.None)));
			}
		}

		/// <summary>
		/// Works like LoadPrimarySourceLink but uses a different form, field list and filter. When
		/// login fails, the previous link values likewise remain.
		/// </summary>
		private void LoadSecondarySourceLink(string billNo, long sequence)
		{
			K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerUrl);
			string loginResult = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
			int loginType = JObject.Parse(loginResult)[Decode(1787225619 ^ 1787225093)].Value<int>();
			if (loginType == 1)
			{
				string formId = Decode(539804118 ^ 539784226);
				string fieldKeys = Decode(-1066751833 ^ -1066728221);
				string filter = Decode(-1549443950 ^ -1549459136) + SqlText(billNo) + Decode(629784192 >> 5 ^ 19783900) + sequence;
				JObject query = new JObject();
				query.Add(Decode(unchecked(-(-222785620)) ^ 222760464), (JToken)formId);
				query.Add(Decode(308656770 ^ 308659414), (JToken)fieldKeys);
				query.Add(Decode(479456805 ^ -2061691597 ^ -1718712964), (JToken)filter);
				query.Add(Decode(564799343 ^ 564812265), (JToken)"");
				query.Add(Decode(936446317 << 2 ^ -549168364), (JToken)0);
				query.Add(Decode(1314915865 ^ 1314945187), (JToken)0);
				query.Add(Decode(1612404971 ^ 1612391973), (JToken)0);
				ApplySourceLink(client.ExecuteBillQuery(query.ToString(Formatting.None)));
			}
		}

		/// <summary>
		/// Copies a lookup result into SessionState and the src fields. The single row must hold at
		/// least seven values, read by position: HeadId, EntryId, srcBillNo, srcEntryId, srcBillId,
		/// srcOrderNo and UnitRate.
		/// </summary>
		private void ApplySourceLink(List<List<object>> rows)
		{
			if (rows.Count == 1)
			{
				List<object> row = rows[0];
				SessionState.HeadId = Convert.ToInt64(row[0]);
				SessionState.EntryId = Convert.ToInt64(row[1]);
				srcBillNo = Convert.ToString(row[2]);
				srcEntryId = Convert.ToInt64(row[3]);
				srcBillId = Convert.ToInt64(row[4]);
				srcOrderNo = Convert.ToString(row[5]);
				SessionState.UnitRate = Convert.ToDouble(row[6]);
			}
			else
			{
				// With zero rows, or with more than one (for example two matching source lines),
				// every value is reset to 0 or empty, so a line never carries a link from an
				// earlier row.
				SessionState.HeadId = 0L;
				SessionState.EntryId = 0L;
				srcBillNo = "";
				srcEntryId = 0L;
				srcBillId = 0L;
				srcOrderNo = "";
				SessionState.UnitRate = 0d;
			}
		}
	}
}
