/*
 * Four form event handlers that move bill data between a K3 Cloud server, a local OLE DB database
 * and export dialogs. QueryAndExportBills logs in with the credentials in SessionState and, only
 * on a successful login, sends one JSON bill query built from the company id and the two date
 * pickers. It copies the returned rows into resultGrid, formats the header and numeric columns,
 * and exports the grid to Excel. SelectDatabaseAndLoad shows the shared open dialog and then runs
 * a BillSyncService import. The three ExportFromAccessDb handlers each read one value from a table
 * in the local database and combine it with the filter, date and customer controls into a text.
 * Each also builds an init string from the middle-database boxes, and both strings reach
 * FrmK3Export only through SessionState, so they are set before that dialog opens.
 */
using App.Records;
using BillSync4;
using FlexCell;
using Kingdee.BOS.WebApi.Client;
using Microsoft.VisualBasic;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace K3Cloud数据接口
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// The login reply is parsed as JSON, and the query runs only when one integer field of it
		/// equals 1. Any other value makes the handler return without a message or any change to
		/// the grid.
		/// </summary>
		private void QueryAndExportBills(object e, EventArgs o)
		{
			K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerUrl);
			string json = k3CloudApiClient.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
			int num = JObject.Parse(json).Value<int>(Resources.StringDecoder.Decode(1456900792 ^ 1456900270));
			if (num == 1)
			{
				string text = Resources.StringDecoder.Decode(-891464673 ^ -891539687);
				string text2 = Resources.StringDecoder.Decode(-1014904730 ^ -1014633648);
				// The filter text is built from the company id and both picker dates. Taking .Date
				// before ToShortDateString drops the time part, but the resulting format still
				// follows the current culture's short date pattern.
				string text3 = Resources.StringDecoder.Decode(-36376556 ^ -36241422) + SessionState.CompanyId + Resources.StringDecoder.Decode(~-1307809919 ^ 1307732700) + StartDatePicker.Value.Date.ToShortDateString() + Resources.StringDecoder.Decode(-2007010610 ^ -2007072064) + EndDatePicker.Value.Date.ToShortDateString() + Resources.StringDecoder.Decode(-1529850518 >> 1 ^ -764911423);
				string text4 = Resources.StringDecoder.Decode(1411227564 ^ 1411246366);
				// These three zeros are sent as integer properties of the request object,
				// alongside the four strings above.
				int num2 = 0;
				int num3 = 0;
				int num4 = 0;
				JObject val = new JObject();
				val.Add(Resources.StringDecoder.Decode(1241922757 ^ 1241924225), (JToken)text);
				val.Add(Resources.StringDecoder.Decode(222785620 ^ 222760448), (JToken)text2);
				val.Add(Resources.StringDecoder.Decode(-570659787 ^ -570682785), (JToken)text3);
				val.Add(Resources.StringDecoder.Decode(-100555453 ^ -100541499), (JToken)text4);
				val.Add(Resources.StringDecoder.Decode(-810081490 ^ -810066546), (JToken)num2);
				val.Add(Resources.StringDecoder.Decode(1340944928 ^ 1340951706), (JToken)num3);
				val.Add(Resources.StringDecoder.Decode(1164412270 ^ 1164442528), (JToken)num4);
				// The request is serialized without indentation. ExecuteBillQuery returns one
				// inner list per result row, and the loop below reads those values by position,
				// not by name.
				string text5 = val.ToString(Newtonsoft.Json.Formatting.None);
				List<List<object>> list = k3CloudApiClient.ExecuteBillQuery(text5);
				// Row 0 holds the headers, so a result of 3 rows sets Rows to 4 and fills rows 1
				// to 3. Columns 1 to 25 are written, and column 0 is left for the row numbers
				// turned on below.
				resultGrid.Rows = list.Count + 1;
				resultGrid.Cols = 26;
				// For an empty result only the header row is written, and the export below still
				// runs.
				if (list.Count > 0)
				{
					// Cell (i + 1, c) receives row element c - 1, so each row needs at least 25
					// values. Elements 2, 3, 4, 14 and 15 use a direct string cast, which throws
					// if the value is not a string. The other elements go through Convert, which
					// turns null into an empty string.
					for (int i = 0; i < list.Count; i++)
					{
						List<object> list2 = list[i];
						resultGrid.Cell(i + 1, 1).Text = Convert.ToString(list2[0]);
						// Element 1 is converted to a DateTime and shown as a short date in the
						// current culture.
						resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(list2[1]).ToShortDateString();
						resultGrid.Cell(i + 1, 3).Text = (string)list2[2];
						resultGrid.Cell(i + 1, 4).Text = (string)list2[3];
						resultGrid.Cell(i + 1, 5).Text = (string)list2[4];
						resultGrid.Cell(i + 1, 6).Text = Convert.ToString(list2[5]);
						resultGrid.Cell(i + 1, 7).Text = Convert.ToString(list2[6]);
						resultGrid.Cell(i + 1, 8).Text = Convert.ToString(list2[7]);
						resultGrid.Cell(i + 1, 9).Text = Convert.ToString(list2[8]);
						resultGrid.Cell(i + 1, 10).Text = Convert.ToString(list2[9]);
						resultGrid.Cell(i + 1, 11).Text = Convert.ToString(list2[10]);
						resultGrid.Cell(i + 1, 12).Text = Convert.ToString(list2[11]);
						resultGrid.Cell(i + 1, 13).Text = Convert.ToString(list2[12]);
						// Column 14 is always left blank, and element 13 of the row is never read.
						resultGrid.Cell(i + 1, 14).Text = "";
						resultGrid.Cell(i + 1, 15).Text = (string)list2[14];
						resultGrid.Cell(i + 1, 16).Text = (string)list2[15];
						resultGrid.Cell(i + 1, 17).Text = Convert.ToString(list2[16]);
						resultGrid.Cell(i + 1, 18).Text = Convert.ToString(list2[17]);
						resultGrid.Cell(i + 1, 19).Text = Convert.ToString(list2[18]);
						resultGrid.Cell(i + 1, 20).Text = Convert.ToString(list2[19]);
						resultGrid.Cell(i + 1, 21).Text = Convert.ToString(list2[20]);
						resultGrid.Cell(i + 1, 22).Text = Convert.ToString(list2[21]);
						resultGrid.Cell(i + 1, 23).Text = Convert.ToString(list2[22]);
						resultGrid.Cell(i + 1, 24).Text = Convert.ToString(list2[23]);
						resultGrid.Cell(i + 1, 25).Text = Convert.ToString(list2[24]);
					}
				}
				// Headers go into row 0 after the data rows are filled. Row 0 is separate from the
				// data rows, so the order of these two blocks does not change the result.
				resultGrid.Cell(0, 1).Text = Resources.StringDecoder.Decode(1508635977 ^ 1508600611);
				resultGrid.Cell(0, 2).Text = Resources.StringDecoder.Decode(~971459849 ^ -971449234);
				resultGrid.Cell(0, 3).Text = Resources.StringDecoder.Decode(1262130800 ^ 1262155984);
				resultGrid.Cell(0, 4).Text = Resources.StringDecoder.Decode(564799343 ^ 564808135);
				resultGrid.Cell(0, 5).Text = Resources.StringDecoder.Decode(1513663460 ^ 1513669972);
				resultGrid.Cell(0, 6).Text = Resources.StringDecoder.Decode(~-1508531829 ^ 1508538236);
				resultGrid.Cell(0, 7).Text = Resources.StringDecoder.Decode(-982309192 ^ -982360156);
				// Columns 7, 8 and 23 get mask 6 with 6 decimals, columns 9 and 10 get 2 decimals,
				// and columns 21 and 25 get 0 decimals, all with alignment 14. Any column added to
				// the query needs its own block here if it should be formatted the same way.
				Column val2 = resultGrid.Column(7);
				val2.Mask = (MaskEnum)6;
				val2.DecimalLength = 6;
				val2.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0, 8).Text = Resources.StringDecoder.Decode(-140707255 ^ -140672159);
				Column val3 = resultGrid.Column(8);
				val3.Mask = (MaskEnum)6;
				val3.DecimalLength = 6;
				val3.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0, 9).Text = Resources.StringDecoder.Decode(446273902 ^ 446298028);
				Column val4 = resultGrid.Column(9);
				val4.Mask = (MaskEnum)6;
				val4.DecimalLength = 2;
				val4.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0, 10).Text = Resources.StringDecoder.Decode(-1804364295 ^ -1804338379);
				Column val5 = resultGrid.Column(10);
				val5.Mask = (MaskEnum)6;
				val5.DecimalLength = 2;
				val5.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0, 11).Text = Resources.StringDecoder.Decode(1005642336 ^ 1005620406);
				resultGrid.Cell(0, 12).Text = Resources.StringDecoder.Decode(-1576200930 >> 6 ^ -24598006);
				resultGrid.Cell(0, 13).Text = Resources.StringDecoder.Decode(-247494372 ^ -247483318);
				resultGrid.Cell(0, 14).Text = Resources.StringDecoder.Decode(~-1307809919 ^ 1307834008);
				resultGrid.Cell(0, 15).Text = Resources.StringDecoder.Decode(-1578886959 ^ -1578863069);
				resultGrid.Cell(0, 16).Text = Resources.StringDecoder.Decode(~-2086189176 ^ 2086179079);
				resultGrid.Cell(0, 17).Text = Resources.StringDecoder.Decode(1295153676 ^ 1295188792);
				resultGrid.Cell(0, 18).Text = Resources.StringDecoder.Decode(1314915865 ^ 1314919713);
				resultGrid.Cell(0, 19).Text = Resources.StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626367251);
				resultGrid.Cell(0, 20).Text = Resources.StringDecoder.Decode(-1025690180 ^ -1025683516);
				resultGrid.Cell(0, 21).Text = Resources.StringDecoder.Decode(-570659787 ^ -570681679);
				Column val6 = resultGrid.Column(21);
				val6.Mask = (MaskEnum)6;
				val6.DecimalLength = 0;
				val6.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0, 22).Text = Resources.StringDecoder.Decode(245029868 ^ 245019902);
				resultGrid.Cell(0, 23).Text = Resources.StringDecoder.Decode(1251109136 >> 6 ^ 19579116);
				Column val7 = resultGrid.Column(23);
				val7.Mask = (MaskEnum)6;
				val7.DecimalLength = 6;
				val7.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0, 24).Text = Resources.StringDecoder.Decode(564799343 ^ 564813097);
				resultGrid.Cell(0, 25).Text = Resources.StringDecoder.Decode(1241922757 ^ 1241919365);
				Column val8 = resultGrid.Column(25);
				val8.Mask = (MaskEnum)6;
				val8.DecimalLength = 0;
				val8.Alignment = (AlignmentEnum)14;
				resultGrid.DisplayRowNumber = true;
				// The confirmation box appears only when ExportToExcel returns true. A false
				// return produces no message.
				if (resultGrid.ExportToExcel("", true, false))
				{
					MessageBox.Show(Resources.StringDecoder.Decode(1883824131 ^ 1883877889), Resources.StringDecoder.Decode(1513663460 ^ 1513663424), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}

		/// <summary>
		/// PendingFilePath is cleared before the shared FrmOpenA.Default dialog opens. Afterwards
		/// the dialog is hidden, and the main form repaints before the import starts.
		/// </summary>
		private void SelectDatabaseAndLoad(object e, EventArgs o)
		{
			SessionState.PendingFilePath = "";
			FrmOpenA.Default.ShowDialog();
			FrmOpenA.Default.Visible = false;
			Refresh();
			// The import runs only if the dialog left a non-empty DataSourceName and did not set
			// OpenCancelled.
			if (!string.IsNullOrEmpty(SessionState.DataSourceName) && !SessionState.OpenCancelled)
			{
				// The wait cursor covers the whole RunImport call, and the default cursor is
				// restored after it returns.
				Cursor = Cursors.WaitCursor;
				// ParentForm hands this form to the service before RunImport is called.
				new BillSyncService
				{
					ParentForm = this
				}.RunImport();
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// TargetTableName is set first because the select text below is built from it. The value
		/// also stays in SessionState after the handler ends.
		/// </summary>
		private void ExportFromAccessDb(object e, EventArgs o)
		{
			SessionState.TargetTableName = Resources.StringDecoder.Decode(~-2086189176 ^ 2086148861);
			// The connection string is built around the process's current working directory, so
			// the database file is looked for relative to where the program was started.
			string currentDirectory = Directory.GetCurrentDirectory();
			string oleDbConnectionString = Resources.StringDecoder.Decode(-1549443950 ^ -1549527498) + currentDirectory + Resources.StringDecoder.Decode(1149433511 ^ 1149484451);
			string text = Resources.StringDecoder.Decode(1695261376 ^ 1695101816) + FilterTextBox.Text + Resources.StringDecoder.Decode(-599119846 ^ -148132951 ^ 728081905);
			using (OleDbConnection oleDbConnection = new OleDbConnection(oleDbConnectionString))
			{
				oleDbConnection.Open();
				string cmdText = Resources.StringDecoder.Decode(-1644715538 ^ -1644874870) + SessionState.TargetTableName + Resources.StringDecoder.Decode(1264330365 ^ 1264348169);
				OleDbCommand oleDbCommand = new OleDbCommand(cmdText, oleDbConnection);
				OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
				// Only the first row the reader returns is used. One named column of that row is
				// appended to the text.
				oleDbDataReader.Read();
				text = text + oleDbDataReader[Resources.StringDecoder.Decode(1262130800 ^ 1261962446)] + Resources.StringDecoder.Decode(-1014904730 ^ -1014904216);
				// The ten parts are joined in this order: the text so far, a literal, the start
				// picker value, a literal, the end picker value, a literal, the customer box, a
				// literal, the end code box and a final literal. string.Concat turns the two
				// DateTime values into text through their default ToString, so they carry the time
				// as well as the date, in the current culture.
				object[] obj = new object[10] { text, Resources.StringDecoder.Decode(-853083340 ^ -853251586), ExportStartDatePicker.Value, Resources.StringDecoder.Decode(308656770 ^ 308752980), null, null, null, null, null, null };
				obj[4] = ExportEndDatePicker.Value;
				obj[5] = Resources.StringDecoder.Decode(~971459849 ^ -971366396);
				obj[6] = CustomerBox.Text;
				obj[7] = Resources.StringDecoder.Decode(-15295715 ^ -15461843);
				obj[8] = ExportEndCodeBox.Text;
				obj[9] = Resources.StringDecoder.Decode(-908130927 ^ -908224843);
				text = string.Concat(obj);
				// The reader is closed before the using block disposes the connection. The
				// finished text is then kept in the local variable for use after the block.
				oleDbDataReader.Close();
			}
			// The init string joins the account, company, user name and password boxes with fixed
			// separators. The password is copied in as typed.
			string dBInitString = Resources.StringDecoder.Decode(1035356050 ^ 1035343670) + AccountFilterBox.Text + Resources.StringDecoder.Decode(-1375058067 ^ -1375070245) + CompanyFilterBox.Text + Resources.StringDecoder.Decode(-1967494588 ^ -1967506816) + MiddleDbUserNameBox.Text + Resources.StringDecoder.Decode(1321775076 ^ 1321795382) + MiddleDbPasswordBox.Text;
			// FrmK3Export receives no arguments, so these two SessionState values are the only
			// data this handler passes to it.
			SessionState.ExportDataText = text;
			SessionState.DbInitString = dBInitString;
			new FrmK3Export().ShowDialog();
		}

		/// <summary>
		/// Follows the same steps as ExportFromAccessDb: set the table name, read the first row,
		/// build the ten-part text and the init string, store both in SessionState, then show
		/// FrmK3Export. Only the decoded constants differ, so a change to the flow must be made in
		/// all three handlers.
		/// </summary>
		private void ExportFromAccessDbVariant(object e, EventArgs o)
		{
			SessionState.TargetTableName = Resources.StringDecoder.Decode(~-2086189176 ^ 2086147611);
			string currentDirectory = Directory.GetCurrentDirectory();
			string oleDbConnectionString = Resources.StringDecoder.Decode(1456900792 ^ 1456979996) + currentDirectory + Resources.StringDecoder.Decode(629784192 >> 5 ^ 19728112);
			string text = Resources.StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275292895) + FilterTextBox.Text + Resources.StringDecoder.Decode(1035356050 ^ 1035252694);
			using (OleDbConnection oleDbConnection = new OleDbConnection(oleDbConnectionString))
			{
				oleDbConnection.Open();
				string cmdText = Resources.StringDecoder.Decode(-758617702 ^ -758449154) + SessionState.TargetTableName + Resources.StringDecoder.Decode(308656770 ^ 308670710);
				OleDbCommand oleDbCommand = new OleDbCommand(cmdText, oleDbConnection);
				OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
				oleDbDataReader.Read();
				// The column key here uses a different decoded expression from the one in the
				// other two handlers.
				text = text + oleDbDataReader[Resources.StringDecoder.Decode(1277692173 << 3 ^ 1631771350)] + Resources.StringDecoder.Decode(378943817 ^ 378944327);
				object[] obj = new object[10] { text, Resources.StringDecoder.Decode(1251109136 >> 6 ^ 19454830), ExportStartDatePicker.Value, Resources.StringDecoder.Decode(-1967494588 ^ -1967594862), null, null, null, null, null, null };
				obj[4] = ExportEndDatePicker.Value;
				obj[5] = Resources.StringDecoder.Decode(1456900792 ^ 1456740426);
				obj[6] = CustomerBox.Text;
				obj[7] = Resources.StringDecoder.Decode(~-1307809919 ^ 1307644238);
				obj[8] = ExportEndCodeBox.Text;
				obj[9] = Resources.StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895105018);
				text = string.Concat(obj);
				oleDbDataReader.Close();
			}
			string dBInitString = Resources.StringDecoder.Decode(-1529850518 >> 1 ^ -764904943) + AccountFilterBox.Text + Resources.StringDecoder.Decode(-551364619 ^ -551385277) + CompanyFilterBox.Text + Resources.StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548850753) + MiddleDbUserNameBox.Text + Resources.StringDecoder.Decode(1295153676 ^ 1295133406) + MiddleDbPasswordBox.Text;
			SessionState.ExportDataText = text;
			SessionState.DbInitString = dBInitString;
			new FrmK3Export().ShowDialog();
		}

		/// <summary>
		/// Another copy of the ExportFromAccessDb flow with its own table name and literals. It
		/// reads the reader column through the same decoded expression that ExportFromAccessDb
		/// uses.
		/// </summary>
		private void ExportFromAccessDbExtended(object e, EventArgs o)
		{
			SessionState.TargetTableName = Resources.StringDecoder.Decode(1506986634 ^ 1506962876);
			string currentDirectory = Directory.GetCurrentDirectory();
			string oleDbConnectionString = Resources.StringDecoder.Decode(936446317 << 2 ^ -549097712) + currentDirectory + Resources.StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626310889);
			string text = (Resources.StringDecoder.Decode(1897733698 << 4 ^ 299070872) + FilterTextBox.Text + Resources.StringDecoder.Decode(-1076029917 ^ -1076285373));
			using (OleDbConnection oleDbConnection = new OleDbConnection(oleDbConnectionString))
			{
				oleDbConnection.Open();
				string cmdText = Resources.StringDecoder.Decode(1232592190 ^ 1232424794) + SessionState.TargetTableName + Resources.StringDecoder.Decode(-553220053 ^ -553205153);
				OleDbCommand oleDbCommand = new OleDbCommand(cmdText, oleDbConnection);
				OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
				oleDbDataReader.Read();
				text = text + oleDbDataReader[Resources.StringDecoder.Decode(1262130800 ^ 1261962446)] + Resources.StringDecoder.Decode(463176879 ^ 463177377);
				// The text is assembled in the same ten-part order as in the other two handlers,
				// with the dates again in default DateTime format.
				object[] obj = new object[10] { text, Resources.StringDecoder.Decode(~-836359424 ^ 836453941), ExportStartDatePicker.Value, Resources.StringDecoder.Decode(-138885258 ^ -138784864), null, null, null, null, null, null };
				obj[4] = ExportEndDatePicker.Value;
				obj[5] = Resources.StringDecoder.Decode(-247494372 ^ -247653394);
				obj[6] = CustomerBox.Text;
				obj[7] = Resources.StringDecoder.Decode(1269474787 ^ 1269312723);
				obj[8] = ExportEndCodeBox.Text;
				obj[9] = Resources.StringDecoder.Decode(~-2086189176 ^ 2086284115);
				text = string.Concat(obj);
				oleDbDataReader.Close();
			}
			// The init string is built from the same four boxes and stored just as in the other
			// handlers. Only the separator literals differ.
			string dBInitString = Resources.StringDecoder.Decode(-474758425 ^ -474770877) + AccountFilterBox.Text + Resources.StringDecoder.Decode(-1487481694 ^ -1487502316) + CompanyFilterBox.Text + Resources.StringDecoder.Decode(-1770644296 ^ -1770632068) + MiddleDbUserNameBox.Text + Resources.StringDecoder.Decode(1456900792 ^ 1456921194) + MiddleDbPasswordBox.Text;
			SessionState.ExportDataText = text;
			SessionState.DbInitString = dBInitString;
			new FrmK3Export().ShowDialog();
		}
	}
}
