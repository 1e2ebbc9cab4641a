/*
 * Runs a filtered SQL Server query built from the form's connection and filter fields, copies the
 * result into the FlexCell grid resultGrid, labels and formats its columns, then asks the grid to
 * export itself to Excel. The connection string and the query are both built by placing text boxes
 * and date pickers between fixed strings from Resources.StringDecoder.urBtFrITOD. The query runs
 * twice on one open connection: first to count rows so the grid can be sized, then to stream those
 * rows into cells. Header text and numeric masks are applied only after the data fill, and a
 * message box appears only when the export reports success.
 */
using System;
using FlexCell;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace K3Cloud数据接口
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Has the standard event-handler signature but uses neither sender nor e, so it can be
		/// wired to any control event. No exception is caught here: a failure in connecting,
		/// querying, casting a field or exporting leaves the method after the using block has
		/// closed the connection.
		/// </summary>
		private void ExportReport(object sender, EventArgs e)
		{
			// Server, database, user and password text are inserted exactly as typed, each between
			// two fixed fragments.
			string connectionString = Resources.StringDecoder.urBtFrITOD( -74199989 ^ -74212113) + this.ServerTextBox.Text + Resources.StringDecoder.urBtFrITOD( -1384095688 ^ -1384107890) + this.DatabaseTextBox.Text + Resources.StringDecoder.urBtFrITOD( 751647727 ^ 751659819) + this.UserTextBox.Text + Resources.StringDecoder.urBtFrITOD( 1889502137 ^ 1889522539) + this.PasswordTextBox.Text;
			// Filter, customer and item-name text each have every single quote doubled before
			// insertion, so a'b becomes a''b inside the SQL literal. The two picker values are
			// appended through DateTime.ToString, so their text follows the current culture's
			// date-time format.
			string query = Resources.StringDecoder.urBtFrITOD( -516919413 ^ -516668023) + this.FilterTextBox.Text.Replace("'", "''") + Resources.StringDecoder.urBtFrITOD( unchecked(-140405765 - 410958854) ^ -551526561) + this.PeriodStartDatePicker.Value + Resources.StringDecoder.urBtFrITOD( 629784192 >> 5 ^ 19842338) + this.PeriodEndDatePicker.Value + Resources.StringDecoder.urBtFrITOD( -58953222 ^ 1222188845 ^ -1264064981) + this.CustomerTextBox.Text.Replace("'", "''") + Resources.StringDecoder.urBtFrITOD( 420268606 << 5 ^ 563859184) + this.ItemNameTextBox.Text.Replace("'", "''") + Resources.StringDecoder.urBtFrITOD( 1604961519 ^ 1604947611);
			using (SqlConnection connection = new SqlConnection(connectionString))
			{
				// The connection stays open for both executions below and is disposed by the using
				// block.
				connection.Open();
				SqlCommand command = new SqlCommand(query, connection);
				SqlDataReader reader = command.ExecuteReader();
				System.Data.DataTable table = new System.Data.DataTable();
				// The whole result is loaded into this DataTable only to learn its row count, so
				// the grid can be sized before any cell is written.
				table.Load(reader);
				int rowCount = table.Rows.Count;
				// Only the count is kept; the loaded rows are discarded.
				table.Dispose();
				// One extra row holds the headers at row 0, and data fill rows 1 to rowCount. For
				// example, 3 result rows give Rows = 4. Thirty columns are allocated, but only
				// columns 1 to 24 receive values.
				this.resultGrid.Rows = rowCount + 1;
				this.resultGrid.Cols = 30;
				// The same command runs again, this time to stream rows straight into cells. Here
				// row is the zero-based reader index, written to grid row row + 1.
				reader = command.ExecuteReader();
				int row = 0;
				while (reader.Read())
				{
					// Convert.ToString turns a DBNull into an empty string, so every column filled
					// this way accepts NULLs.
					this.resultGrid.Cell(row + 1, 1).Text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD( 1824279551 ^ 1824334975)]);
					// Column 2 must hold a date, because Convert.ToDateTime throws on DBNull. The
					// short date form follows the current culture.
					this.resultGrid.Cell(row + 1, 2).Text = System.Convert.ToDateTime(reader[Resources.StringDecoder.urBtFrITOD( -599119846 ^ -148132951 ^ 727837995)]).ToShortDateString();
					// Columns 3 to 5 use a direct string cast, so a NULL or a non-string field in
					// any of them throws InvalidCastException and ends the export.
					this.resultGrid.Cell(row + 1, 3).Text = (string)reader[Resources.StringDecoder.urBtFrITOD( 2131130859 << 2 ^ -65435380)];
					this.resultGrid.Cell(row + 1, 4).Text = (string)reader[Resources.StringDecoder.urBtFrITOD( unchecked(-(-1232592190)) ^ 1232589724)];
					this.resultGrid.Cell(row + 1, 5).Text = (string)reader[Resources.StringDecoder.urBtFrITOD( unchecked(47627905 + -1307333367) ^ -1259689514)];
					this.resultGrid.Cell(row + 1, 6).Text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD( 1264330365 ^ 1264355663)]);
					this.resultGrid.Cell(row + 1, 7).Text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD( 1437600474 ^ -1894121271 ^ -626367301)]);
					this.resultGrid.Cell(row + 1, 8).Text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD( unchecked(-(1136617759)) ^ -1136607255)]);
					this.resultGrid.Cell(row + 1, 9).Text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD( unchecked(-27575765 + -8800791) ^ -36397394)]);
					this.resultGrid.Cell(row + 1, 10).Text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD( 300211582 >> 5 ^ 9375663)]);
					this.resultGrid.Cell(row + 1, 11).Text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD( 1651179206 ^ 1651134972)]);
					this.resultGrid.Cell(row + 1, 12).Text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD( 463176879 ^ 463154163)]);
					this.resultGrid.Cell(row + 1, 13).Text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD( unchecked(-(247494372)) ^ -247470134)]);
					this.resultGrid.Cell(row + 1, 14).Text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD( -1576200930 >> 6 ^ -24631444)]);
					this.resultGrid.Cell(row + 1, 15).Text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD( -1458983880 ^ -1983958851 ^ 548860539)]);
					this.resultGrid.Cell(row + 1, 16).Text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD( 672908641 ^ 672836117)]);
					this.resultGrid.Cell(row + 1, 17).Text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD( -976626665 ^ -976714377)]);
					this.resultGrid.Cell(row + 1, 18).Text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD( -2018711621 ^ -145001115 ^ 1895295142)]);
					this.resultGrid.Cell(row + 1, 19).Text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD( -1549443950 ^ -1549457898)]);
					this.resultGrid.Cell(row + 1, 20).Text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD( unchecked(399096865 + -990121865) ^ -591019126)]);
					this.resultGrid.Cell(row + 1, 21).Text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD( unchecked(-(1535323844)) ^ -1535276952)]);
					this.resultGrid.Cell(row + 1, 22).Text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD( 245029868 ^ 245086454)]);
					this.resultGrid.Cell(row + 1, 23).Text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD( 1411227564 ^ 1411192548)]);
					this.resultGrid.Cell(row + 1, 24).Text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD( 629784192 >> 5 ^ 19685044)]);
					// The index advances once per read row, so the last data row written is
					// rowCount.
					row++;
				}
				// The reader is closed before the header and formatting work, which reads nothing
				// more from the database.
				reader.Close();
				// The grid was already sized, so writing headers after the data still lands them
				// in the reserved row 0.
				this.resultGrid.Cell(0, 1).Text = Resources.StringDecoder.urBtFrITOD( 1340944928 ^ 1340890528);
				this.resultGrid.Cell(0, 2).Text = Resources.StringDecoder.urBtFrITOD( 629784192 >> 5 ^ 19669868);
				this.resultGrid.Cell(0, 3).Text = Resources.StringDecoder.urBtFrITOD( -2018711621 ^ -145001115 ^ 1895300222);
				this.resultGrid.Cell(0, 4).Text = Resources.StringDecoder.urBtFrITOD( unchecked(-35452886 - -1769654514) ^ 1734205374);
				this.resultGrid.Cell(0, 5).Text = Resources.StringDecoder.urBtFrITOD( unchecked(-(1591876197)) ^ -1591924793);
				this.resultGrid.Cell(0, 6).Text = Resources.StringDecoder.urBtFrITOD( -983556502 ^ -1990073587 ^ 1275155029);
				// Column 6 gets a numeric mask with six decimals and right alignment. The same
				// pattern follows for columns 9, 10, 11, 12, 19, 23 and 24, with 2, 0, 6, 2, 0, 4
				// and 0 decimals. Columns left without a mask keep the grid's default display of
				// the text written above.
				Column column6 = this.resultGrid.Column(6);
				column6.Mask = MaskEnum.Numeric;
				column6.DecimalLength = 6;
				column6.Alignment = AlignmentEnum.RightCenter;
				this.resultGrid.Cell(0, 7).Text = Resources.StringDecoder.urBtFrITOD( 271989741 << 2 ^ 1087930652);
				this.resultGrid.Cell(0, 8).Text = Resources.StringDecoder.urBtFrITOD( -891464673 ^ -891454185);
				this.resultGrid.Cell(0, 9).Text = Resources.StringDecoder.urBtFrITOD( -553220053 ^ -553195887);
				Column column9 = this.resultGrid.Column(9);
				column9.Mask = MaskEnum.Numeric;
				column9.DecimalLength = 2;
				column9.Alignment = AlignmentEnum.RightCenter;
				this.resultGrid.Cell(0, 10).Text = Resources.StringDecoder.urBtFrITOD( 1604961519 ^ 1604971947);
				Column column10 = this.resultGrid.Column(10);
				column10.Mask = MaskEnum.Numeric;
				column10.DecimalLength = 0;
				column10.Alignment = AlignmentEnum.RightCenter;
				this.resultGrid.Cell(0, 11).Text = Resources.StringDecoder.urBtFrITOD( 1889502137 ^ 1889479811);
				Column column11 = this.resultGrid.Column(11);
				column11.Mask = MaskEnum.Numeric;
				column11.DecimalLength = 6;
				column11.Alignment = AlignmentEnum.RightCenter;
				this.resultGrid.Cell(0, 12).Text = Resources.StringDecoder.urBtFrITOD( -1076029917 ^ -1075988097);
				Column column12 = this.resultGrid.Column(12);
				column12.Mask = MaskEnum.Numeric;
				column12.DecimalLength = 2;
				column12.Alignment = AlignmentEnum.RightCenter;
				this.resultGrid.Cell(0, 13).Text = Resources.StringDecoder.urBtFrITOD( -1458983880 ^ -1983958851 ^ 548860499);
				this.resultGrid.Cell(0, 14).Text = Resources.StringDecoder.urBtFrITOD( 1513663460 ^ 1513666780);
				this.resultGrid.Cell(0, 15).Text = Resources.StringDecoder.urBtFrITOD( -976626665 ^ -976637207);
				this.resultGrid.Cell(0, 16).Text = Resources.StringDecoder.urBtFrITOD( unchecked(-(1591876197)) ^ -1591964945);
				this.resultGrid.Cell(0, 17).Text = Resources.StringDecoder.urBtFrITOD( unchecked(-(-551428635)) ^ 551517051);
				this.resultGrid.Cell(0, 18).Text = Resources.StringDecoder.urBtFrITOD( unchecked(-2094072618 - 505633302) ^ 1695275192);
				this.resultGrid.Cell(0, 19).Text = Resources.StringDecoder.urBtFrITOD( -1578886959 ^ -1578868139);
				Column column19 = this.resultGrid.Column(19);
				column19.Mask = MaskEnum.Numeric;
				column19.DecimalLength = 0;
				column19.Alignment = AlignmentEnum.RightCenter;
				this.resultGrid.Cell(0, 20).Text = Resources.StringDecoder.urBtFrITOD( unchecked(47627905 + -1307333367) ^ -1259731816);
				this.resultGrid.Cell(0, 21).Text = Resources.StringDecoder.urBtFrITOD( 586015962 ^ 585940366);
				this.resultGrid.Cell(0, 22).Text = Resources.StringDecoder.urBtFrITOD( 951930285 ^ 951856823);
				this.resultGrid.Cell(0, 23).Text = Resources.StringDecoder.urBtFrITOD( 1295153676 ^ 1295184708);
				Column column23 = this.resultGrid.Column(23);
				column23.Mask = MaskEnum.Numeric;
				column23.DecimalLength = 4;
				column23.Alignment = AlignmentEnum.RightCenter;
				this.resultGrid.Cell(0, 24).Text = Resources.StringDecoder.urBtFrITOD( unchecked(-140405765 - 410958854) ^ -551369547);
				Column column24 = this.resultGrid.Column(24);
				column24.Mask = MaskEnum.Numeric;
				column24.DecimalLength = 0;
				column24.Alignment = AlignmentEnum.RightCenter;
				// Row numbers are switched on only after data, headers and formats are in place,
				// just before the export.
				this.resultGrid.DisplayRowNumber = true;
				// The first argument is an empty string. The message box is shown only when this
				// call returns true; a false result ends the method with no message.
				bool exported = this.resultGrid.ExportToExcel( "", true, false);
				if (exported)
				{
					System.Windows.Forms.MessageBox.Show(Resources.StringDecoder.urBtFrITOD( -217439239 ^ -217550505), Resources.StringDecoder.urBtFrITOD( -1014904730 ^ -1014904766), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
			}
		}
	}
}
