/*
 * Four click handlers on MainForm handle a K3 Cloud bill query, loading an account, and two export
 * setups. The query handler logs in through K3CloudApiClient with the SessionState credentials. It
 * then builds a JSON bill query from the date pickers and filter boxes, fills resultGrid with the
 * returned rows, formats its columns and exports the grid to Excel. The account handler shows the
 * shared FrmOpenA dialog and, unless the dialog was cancelled or left no data source, runs a
 * SyncController against this form. The two export handlers each read one value from a local OLE
 * DB database, combine it with the export pickers and text boxes into two strings, store both in
 * SessionState and then open FrmK3Export.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using System.Windows.Forms;
using DataSync.Import;
using App.Records;
using FlexCell;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.VisualBasic;

namespace K3Cloud数据接口
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// The steps run in a fixed order: validate the login, assemble the query JSON, fetch the
		/// rows, fill the data rows, write headers and column formats, then export.
		/// </summary>
		private void OnQueryAndExportClick(object e, EventArgs o)
		{
			// The same client instance serves both ValidateLogin and ExecuteBillQuery below.
			K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerUrl);
			string json = k3CloudApiClient.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
			// One integer field is read from the parsed login reply, and it alone decides whether
			// the query runs.
			int num = JObject.Parse(json).Value<int>(Resources.StringDecoder.Decode(-553220053 ^ -553219523));
			// Any value other than 1 ends the handler silently: no query, no grid change and no
			// message.
			if (num == 1)
			{
				string text = Resources.StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120551733);
				string text2 = Resources.StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591271444);
				// The filter combines the company id with both picker dates. Value.Date drops the
				// time of day, and ToShortDateString formats the date by the current culture.
				string text3 = Resources.StringDecoder.Decode(1740485071 ^ 1740615769) + SessionState.CompanyId + Resources.StringDecoder.Decode(1411227564 ^ 1411149070) + StartDatePicker.Value.Date.ToShortDateString() + Resources.StringDecoder.Decode(~-836359424 ^ 836248817) + EndDatePicker.Value.Date.ToShortDateString() + Resources.StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551379583);
				// An empty box adds no condition; the code and name boxes each add their own
				// independent clause.
				if (FilterCodeBox.Text != "")
				{
					// Doubling single quotes keeps the typed text inside a quoted literal of the
					// filter; for example a'b becomes a''b.
					text3 = text3 + Resources.StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718813378) + FilterCodeBox.Text.Replace("'", "''") + Resources.StringDecoder.Decode(1269474787 ^ 1269493655);
				}
				if (FilterNameBox.Text != "")
				{
					text3 = text3 + Resources.StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735878484) + FilterNameBox.Text.Replace("'", "''") + Resources.StringDecoder.Decode(-(-222785620) ^ 222771744);
				}
				string text4 = Resources.StringDecoder.Decode(-217439239 ^ -217426613);
				// These three zero integers are sent as the last three fields of the request.
				int num2 = 0;
				int num3 = 0;
				int num4 = 0;
				// The seven fields go into one JSON object in this order, which is then serialized
				// without indentation as the request body.
				JObject jobject = new JObject();
				jobject.Add(Resources.StringDecoder.Decode(unchecked(-(247494372)) ^ -247466152), text);
				jobject.Add(Resources.StringDecoder.Decode(-936252426 ^ -936274526), text2);
				jobject.Add(Resources.StringDecoder.Decode(-1076029917 ^ -1076008887), text3);
				jobject.Add(Resources.StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218744524), text4);
				jobject.Add(Resources.StringDecoder.Decode(1241922757 ^ 1241924197), num2);
				jobject.Add(Resources.StringDecoder.Decode(-1576200930 >> 6 ^ -24622354), num3);
				jobject.Add(Resources.StringDecoder.Decode(1508635977 ^ 1508608903), num4);
				string jsonData = jobject.ToString(Formatting.None, null);
				// Each result row is a positional list of objects. The loop below reads indices 0
				// to 30, so every row needs at least 31 elements.
				List<List<object>> list = k3CloudApiClient.ExecuteBillQuery(jsonData);
				// Row 0 holds the headers, so Rows is the result count plus one. Three results
				// give Rows 4, with data in rows 1 to 3. Data occupies columns 1 to 31.
				resultGrid.Rows = list.Count + 1;
				resultGrid.Cols = 32;
				// With an empty result only the header row remains, and the headers, formats and
				// export still run.
				if (list.Count > 0)
				{
					int num5 = 0;
					while (num5 < list.Count)
					{
						List<object> list2 = list[num5];
						// Result row num5 goes to grid row num5+1, and element k goes to column
						// k+1. A (string) cast throws InvalidCastException unless the element is a
						// string or null, .ToString() throws on null, and Convert.ToString gives
						// an empty string for null. The conversion chosen for each cell therefore
						// decides which values it tolerates.
						resultGrid.Cell(num5 + 1, 1).Text = (string)list2[0];
						// Convert.ToDateTime turns a null element into DateTime.MinValue, while a
						// string element must parse as a date.
						resultGrid.Cell(num5 + 1, 2).Text = Convert.ToDateTime(list2[1]).ToShortDateString();
						resultGrid.Cell(num5 + 1, 3).Text = (string)list2[2];
						resultGrid.Cell(num5 + 1, 4).Text = (string)list2[3];
						resultGrid.Cell(num5 + 1, 5).Text = (string)list2[4];
						resultGrid.Cell(num5 + 1, 6).Text = Convert.ToString(list2[5]);
						resultGrid.Cell(num5 + 1, 7).Text = (string)list2[6];
						resultGrid.Cell(num5 + 1, 8).Text = (string)list2[7];
						resultGrid.Cell(num5 + 1, 9).Text = (string)list2[8];
						resultGrid.Cell(num5 + 1, 10).Text = list2[9].ToString();
						resultGrid.Cell(num5 + 1, 11).Text = list2[10].ToString();
						resultGrid.Cell(num5 + 1, 12).Text = list2[11].ToString();
						resultGrid.Cell(num5 + 1, 13).Text = list2[12].ToString();
						resultGrid.Cell(num5 + 1, 14).Text = (string)list2[13];
						// Column 15 is always written empty, and element 14 is never read.
						resultGrid.Cell(num5 + 1, 15).Text = "";
						resultGrid.Cell(num5 + 1, 16).Text = (string)list2[15];
						resultGrid.Cell(num5 + 1, 17).Text = (string)list2[16];
						resultGrid.Cell(num5 + 1, 18).Text = (string)list2[17];
						resultGrid.Cell(num5 + 1, 19).Text = (string)list2[18];
						resultGrid.Cell(num5 + 1, 20).Text = (string)list2[19];
						resultGrid.Cell(num5 + 1, 21).Text = (string)list2[20];
						resultGrid.Cell(num5 + 1, 22).Text = (string)list2[21];
						resultGrid.Cell(num5 + 1, 23).Text = list2[22].ToString();
						resultGrid.Cell(num5 + 1, 24).Text = (string)list2[23];
						resultGrid.Cell(num5 + 1, 25).Text = Convert.ToString(list2[24]);
						resultGrid.Cell(num5 + 1, 26).Text = Convert.ToString(list2[25]);
						resultGrid.Cell(num5 + 1, 27).Text = Convert.ToString(list2[26]);
						resultGrid.Cell(num5 + 1, 28).Text = Convert.ToString(list2[27]);
						resultGrid.Cell(num5 + 1, 29).Text = Convert.ToString(list2[28]);
						resultGrid.Cell(num5 + 1, 30).Text = Convert.ToString(list2[29]);
						resultGrid.Cell(num5 + 1, 31).Text = Convert.ToString(list2[30]);
						num5++;
					}
				}
				// Headers are written after the data loop. Because they occupy row 0 only, this
				// order does not affect the data rows.
				resultGrid.Cell(0, 1).Text = Resources.StringDecoder.Decode(437428798 ^ 437389688);
				resultGrid.Cell(0, 2).Text = Resources.StringDecoder.Decode(425400566 ^ 425424494);
				resultGrid.Cell(0, 3).Text = Resources.StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120630207);
				resultGrid.Cell(0, 4).Text = Resources.StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144099103);
				resultGrid.Cell(0, 5).Text = Resources.StringDecoder.Decode(-(-222785620) ^ 222802440);
				resultGrid.Cell(0, 6).Text = Resources.StringDecoder.Decode(1506986634 ^ 1506960824);
				// Each numeric column gets a mask, a fixed number of decimals and right alignment.
				// Columns 6, 12, 25, 28 and 31 use 6 decimals, columns 10, 13, 29 and 30 use 2,
				// and columns 11 and 27 use 0.
				FlexCell.Column column = resultGrid.Column(6);
				column.Mask = MaskEnum.Numeric;
				column.DecimalLength = 6;
				column.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 7).Text = Resources.StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005620432);
				resultGrid.Cell(0, 8).Text = Resources.StringDecoder.Decode(1314915865 ^ 1314926353);
				resultGrid.Cell(0, 9).Text = Resources.StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33221769);
				resultGrid.Cell(0, 10).Text = Resources.StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120630181);
				FlexCell.Column column2 = resultGrid.Column(10);
				column2.Mask = MaskEnum.Numeric;
				column2.DecimalLength = 2;
				column2.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 11).Text = Resources.StringDecoder.Decode(271989741 << 2 ^ 1087948528);
				FlexCell.Column column3 = resultGrid.Column(11);
				column3.Mask = MaskEnum.Numeric;
				column3.DecimalLength = 0;
				column3.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 12).Text = Resources.StringDecoder.Decode(990159936 >> 6 ^ 15515051);
				FlexCell.Column column4 = resultGrid.Column(12);
				column4.Mask = MaskEnum.Numeric;
				column4.DecimalLength = 6;
				column4.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 13).Text = Resources.StringDecoder.Decode(-1529850518 >> 1 ^ -764901911);
				FlexCell.Column column5 = resultGrid.Column(13);
				column5.Mask = MaskEnum.Numeric;
				column5.DecimalLength = 2;
				column5.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 14).Text = Resources.StringDecoder.Decode(-891464673 ^ -891459255);
				resultGrid.Cell(0, 15).Text = Resources.StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144108115);
				resultGrid.Cell(0, 16).Text = Resources.StringDecoder.Decode(1277692173 << 3 ^ 1631594138);
				resultGrid.Cell(0, 17).Text = Resources.StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735739498);
				resultGrid.Cell(0, 18).Text = Resources.StringDecoder.Decode(-982309192 ^ -982305408);
				resultGrid.Cell(0, 19).Text = Resources.StringDecoder.Decode(936446317 << 2 ^ -549172406);
				resultGrid.Cell(0, 20).Text = Resources.StringDecoder.Decode(1897733698 << 4 ^ 298928956);
				resultGrid.Cell(0, 21).Text = Resources.StringDecoder.Decode(-1578886959 ^ -1578846215);
				resultGrid.Cell(0, 22).Text = Resources.StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222233474);
				resultGrid.Cell(0, 23).Text = Resources.StringDecoder.Decode(-(-1035356050) ^ 1035348096);
				resultGrid.Cell(0, 24).Text = Resources.StringDecoder.Decode(149741408 ^ 149691842);
				resultGrid.Cell(0, 25).Text = Resources.StringDecoder.Decode(1314915865 ^ 1314950993);
				FlexCell.Column column6 = resultGrid.Column(25);
				column6.Mask = MaskEnum.Numeric;
				column6.DecimalLength = 6;
				column6.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 26).Text = Resources.StringDecoder.Decode(-1576200930 >> 6 ^ -24578310);
				resultGrid.Cell(0, 27).Text = Resources.StringDecoder.Decode(437428798 ^ 437432702);
				FlexCell.Column column7 = resultGrid.Column(27);
				column7.Mask = MaskEnum.Numeric;
				column7.DecimalLength = 0;
				column7.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 28).Text = Resources.StringDecoder.Decode(1889502137 ^ 1889479935);
				FlexCell.Column column8 = resultGrid.Column(28);
				column8.Mask = MaskEnum.Numeric;
				column8.DecimalLength = 6;
				column8.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 29).Text = Resources.StringDecoder.Decode(1897733698 << 4 ^ 298904972);
				FlexCell.Column column9 = resultGrid.Column(29);
				column9.Mask = MaskEnum.Numeric;
				column9.DecimalLength = 2;
				column9.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 30).Text = Resources.StringDecoder.Decode(-1967494588 ^ -1967471316);
				FlexCell.Column column10 = resultGrid.Column(30);
				column10.Mask = MaskEnum.Numeric;
				column10.DecimalLength = 2;
				column10.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 31).Text = Resources.StringDecoder.Decode(1824279551 ^ 1824310315);
				// Column 31 gets a mask and 6 decimals but no alignment call, so it keeps the
				// grid's existing alignment.
				FlexCell.Column column11 = resultGrid.Column(31);
				column11.Mask = MaskEnum.Numeric;
				column11.DecimalLength = 6;
				resultGrid.DisplayRowNumber = true;
				// The success message appears only when ExportToExcel returns true; a false result
				// shows nothing.
				if (resultGrid.ExportToExcel("", true, false))
				{
					MessageBox.Show(Resources.StringDecoder.Decode(1456900792 ^ 1456986298), Resources.StringDecoder.Decode(-(-1883824131) ^ 1883824167), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}

		private void OnLoadAccountClick(object e, EventArgs o)
		{
			// The path is reset before the dialog opens, so any non-empty value afterwards was set
			// after this point.
			SessionState.PendingFilePath = "";
			// FrmOpenA.Default is a shared instance. ShowDialog blocks until it closes, after
			// which the form is hidden and this window repaints before any sync starts.
			FrmOpenA.Default.ShowDialog();
			FrmOpenA.Default.Visible = false;
			Refresh();
			// Both conditions come from SessionState as the dialog left it: a non-empty data
			// source name and no cancel flag.
			bool flag = !string.IsNullOrEmpty(SessionState.DataSourceName) && !SessionState.IsCancelled;
			if (flag)
			{
				// The wait cursor covers the RunSync call, and the default cursor is set again
				// once that call returns.
				Cursor = Cursors.WaitCursor;
				// The controller receives this form as its MainWindow before RunSync is called.
				new SyncController
				{
					MainWindow = this
				}.RunSync();
				Cursor = Cursors.Default;
			}
		}

		private void OnExportReportClick(object e, EventArgs o)
		{
			// The table name is stored in SessionState first because the query text below reads it
			// from there.
			SessionState.TargetTableName = Resources.StringDecoder.Decode(-845747266 ^ -845696108);
			string currentDirectory = Directory.GetCurrentDirectory();
			// The connection string embeds the process's working directory, so the database is
			// located relative to where the program was started.
			string connectionString = Resources.StringDecoder.Decode(-976626665 ^ -976709965) + currentDirectory + Resources.StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845491650);
			string text = Resources.StringDecoder.Decode(1822474088 ^ 219201099 ^ 1639092379) + FilterTextBox.Text + Resources.StringDecoder.Decode(-74199989 ^ -74369009);
			using (OleDbConnection oleDbConnection = new OleDbConnection(connectionString))
			{
				oleDbConnection.Open();
				string cmdText = Resources.StringDecoder.Decode(~-836359424 ^ 836454043) + SessionState.TargetTableName + Resources.StringDecoder.Decode(-1804364295 ^ -1804345459);
				OleDbCommand oleDbCommand = new OleDbCommand(cmdText, oleDbConnection);
				// This step expects at least one row. Read's result is not checked, and indexing a
				// reader after Read returns false throws InvalidOperationException.
				OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
				oleDbDataReader.Read();
				// Only one column of the first row is used. string.Concat over objects calls
				// ToString, so a DBNull value contributes empty text.
				text = string.Concat(new object[]
				{
					text,
					oleDbDataReader[Resources.StringDecoder.Decode(463176879 ^ 463017489)],
					Resources.StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551365125)
				});
				// The export pickers are formatted with ToShortDateString, so only the date part
				// goes in, in the current culture's format.
				text = string.Concat(new string[]
				{
					text,
					Resources.StringDecoder.Decode(425400566 ^ 425298492),
					ExportStartDatePicker.Value.ToShortDateString(),
					Resources.StringDecoder.Decode(-853083340 ^ -853249054),
					ExportEndDatePicker.Value.ToShortDateString(),
					Resources.StringDecoder.Decode(1513663460 ^ 1513765142),
					CustomerBox.Text,
					Resources.StringDecoder.Decode(-1529850518 >> 1 ^ -764763259),
					ExportEndCodeBox.Text,
					Resources.StringDecoder.Decode(1314915865 ^ 1315083581)
				});
				// The reader is closed here, and the connection is disposed when the using block
				// ends.
				oleDbDataReader.Close();
			}
			// The second string is built purely from the account, company, user name and password
			// boxes, with no database involvement.
			string sql = Resources.StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548850721) + AccountFilterBox.Text + Resources.StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005630166) + CompanyFilterBox.Text + Resources.StringDecoder.Decode(-570659787 ^ -570671887) + MiddleDbUserNameBox.Text + Resources.StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845423124) + MiddleDbPasswordBox.Text;
			// Both strings are handed over through SessionState and must be in place before the
			// modal FrmK3Export opens on the next line.
			SessionState.ExportDataText = text;
			SessionState.ExportQuerySql = sql;
			new FrmK3Export().ShowDialog();
		}

		/// <summary>
		/// This handler repeats the steps of OnExportReportClick with a different table name and
		/// different string pieces. The two share no helper, so a change to the common steps has to
		/// be made in both.
		/// </summary>
		private void OnExportBackupClick(object e, EventArgs o)
		{
			SessionState.TargetTableName = Resources.StringDecoder.Decode(-982309192 ^ -982353002);
			string currentDirectory = Directory.GetCurrentDirectory();
			// As in the report export, the database path depends on the working directory, not on
			// where the executable lives.
			string connectionString = Resources.StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120555451) + currentDirectory + Resources.StringDecoder.Decode(-1549443950 ^ -1549527146);
			string text = Resources.StringDecoder.Decode(308656770 ^ 308751162) + FilterTextBox.Text + Resources.StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735469090);
			using (OleDbConnection oleDbConnection = new OleDbConnection(connectionString))
			{
				oleDbConnection.Open();
				string cmdText = Resources.StringDecoder.Decode(2131130859 << 2 ^ -65309240) + SessionState.TargetTableName + Resources.StringDecoder.Decode(-122797193 ^ -122812157);
				OleDbCommand oleDbCommand = new OleDbCommand(cmdText, oleDbConnection);
				OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
				// The same precondition applies here: the query must return at least one row
				// before the column is read.
				oleDbDataReader.Read();
				text = string.Concat(new object[]
				{
					text,
					oleDbDataReader[Resources.StringDecoder.Decode(~1518635174 ^ -1518737945)],
					Resources.StringDecoder.Decode(446273902 ^ 446274400)
				});
				// Date, customer and end-code values are appended in the same order as in the
				// report export.
				text = string.Concat(new string[]
				{
					text,
					Resources.StringDecoder.Decode(936446317 << 2 ^ -549013634),
					ExportStartDatePicker.Value.ToShortDateString(),
					Resources.StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535223318),
					ExportEndDatePicker.Value.ToShortDateString(),
					Resources.StringDecoder.Decode(-853083340 ^ -853251642),
					CustomerBox.Text,
					Resources.StringDecoder.Decode(-1401177042 ^ -1401342690),
					ExportEndCodeBox.Text,
					Resources.StringDecoder.Decode(unchecked(-(224897777)) ^ -224737749)
				});
				// The reader is closed before the using block disposes the connection.
				oleDbDataReader.Close();
			}
			string sql = Resources.StringDecoder.Decode(unchecked(-(718374578)) ^ -718394902) + AccountFilterBox.Text + Resources.StringDecoder.Decode(308656770 ^ 308668980) + CompanyFilterBox.Text + Resources.StringDecoder.Decode(565976776 ^ 565988876) + MiddleDbUserNameBox.Text + Resources.StringDecoder.Decode(1824279551 ^ 1824267053) + MiddleDbPasswordBox.Text;
			// Storing these values overwrites whatever the report export last left in
			// SessionState.
			SessionState.ExportDataText = text;
			SessionState.ExportQuerySql = sql;
			new FrmK3Export().ShowDialog();
		}
	}
}
