/*
 * Runs a filtered SQL Server report query, shows the rows in resultGrid and exports that grid to
 * Excel. One event handler does all of it, in this order: it builds a connection string from the
 * form's server, database, user and password boxes and a query from the filter boxes and two date
 * pickers; it runs the query once to count rows and size the grid, then runs it again to fill the
 * cells; it writes the header row and column formats; and it exports, showing a message box only
 * on success. The grid's earlier contents are replaced on each run.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace K3Cloud数据接口
{
    public partial class MainForm
    {
        /// <summary>
        /// Event handler with no try/catch. A failure to open the connection, run the query or read
        /// a column is thrown to whoever raised the event, and the grid is left in whatever state
        /// it had reached.
        /// </summary>
        private void ExportCustomerItemSqlReport(object sender, EventArgs e)
        {
            // The connection string alternates four decoded fragments with four text-box values:
            // even slots hold fragments and odd slots hold user input. The text-box values are
            // inserted exactly as typed.
            string[] connectionParts = new string[8];
            connectionParts[0] = Resources.StringDecoder.Decode(-9192908 >> 6 ^ -156084);
            connectionParts[1] = ServerTextBox.Text;
            connectionParts[2] = Resources.StringDecoder.Decode(-1025690180 ^ -1025678070);
            connectionParts[3] = DatabaseTextBox.Text;
            connectionParts[4] = Resources.StringDecoder.Decode(-1223389719 ^ -1223369427);
            connectionParts[5] = UserTextBox.Text;
            connectionParts[6] = Resources.StringDecoder.Decode(-1804364295 ^ -1804352213);
            connectionParts[7] = PasswordTextBox.Text;
            // string.Concat joins the eight parts with no separators, so each fragment must carry
            // whatever delimiters the next value needs.
            string connectionString = string.Concat(connectionParts);

            // The query is built the same way: six decoded fragments in even slots, with the
            // filter text, the two dates, the customer text and the item-name text between them.
            object[] queryParts = new object[11];
            queryParts[0] = Resources.StringDecoder.Decode(unchecked(-(-222785620)) ^ 222600996);
            // Each single quote in the filter text is doubled, so that O'Neil becomes O''Neil and
            // stays one value inside a quoted SQL literal. The customer and item-name boxes below
            // get the same treatment.
            queryParts[1] = FilterTextBox.Text.Replace("'", "''");
            queryParts[2] = Resources.StringDecoder.Decode(378943817 ^ 378843619);
            // Each DateTime is boxed into the object array, and string.Concat converts it with
            // ToString(). The date text in the query therefore follows the current culture's
            // default date and time format.
            queryParts[3] = PeriodStartDatePicker.Value;
            queryParts[4] = Resources.StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487643532);
            queryParts[5] = PeriodEndDatePicker.Value;
            queryParts[6] = Resources.StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33032867);
            queryParts[7] = CustomerTextBox.Text.Replace("'", "''");
            queryParts[8] = Resources.StringDecoder.Decode(unchecked(-(224897777)) ^ -224732097);
            queryParts[9] = ItemNameTextBox.Text.Replace("'", "''");
            queryParts[10] = Resources.StringDecoder.Decode(245029868 ^ 245010840);
            string query = string.Concat(queryParts);

            // The using block disposes the connection when the block ends, even when an exception
            // is thrown inside it.
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                // The same command object runs twice below. The first run only counts rows, and
                // the second streams them into the grid.
                SqlCommand command = new SqlCommand(query, connection);
                SqlDataReader reader = command.ExecuteReader();
                DataTable table = new DataTable();
                // DataTable.Load reads the whole result set. Its only use is to find the row count
                // before any cell is written.
                table.Load(reader);
                int rowCount = table.Rows.Count;
                // The table is disposed right after counting, so the result rows are not held in
                // memory while the grid is filled.
                table.Dispose();

                // One extra grid row is added because row 0 holds the headers. For example, 5
                // result rows give a grid of 6 rows, with the data in rows 1 to 5.
                resultGrid.Rows = rowCount + 1;
                // With 28 columns, indices 0 to 27 exist. The data and headers use columns 1 to
                // 27, and column 0 is not written here.
                resultGrid.Cols = 28;

                // The query runs a second time. If the data changes between the two runs, the row
                // count no longer matches the grid size.
                reader = command.ExecuteReader();
                int row = 0;
                while (reader.Read())
                {
                    // Reader row n goes to grid row n + 1. For example, the third row read has row
                    // = 2 and lands in grid row 3. Each column is read by a decoded column name,
                    // not by ordinal position.
                    resultGrid.Cell(row + 1, 1).Text = Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136584589)]);
                    // Convert.ToDateTime throws on a DBNull value. A non-null value is shown in
                    // the current culture's short date format, without the time.
                    resultGrid.Cell(row + 1, 2).Text = Convert.ToDateTime(reader[Resources.StringDecoder.Decode(1269474787 ^ 1269484411)]).ToShortDateString();
                    // Columns 3 to 5 use a direct string cast. A NULL or non-string database value
                    // throws InvalidCastException here and stops the fill part-way.
                    resultGrid.Cell(row + 1, 3).Text = (string)reader[Resources.StringDecoder.Decode(1314915865 ^ 1314941113)];
                    resultGrid.Cell(row + 1, 4).Text = (string)reader[Resources.StringDecoder.Decode(-1025690180 ^ -1025688802)];
                    resultGrid.Cell(row + 1, 5).Text = (string)reader[Resources.StringDecoder.Decode(-1578886959 ^ -1578837363)];
                    // Convert.ToString turns a DBNull into an empty string, so columns 6 and 7 to
                    // 27 show blank cells for NULLs instead of throwing.
                    resultGrid.Cell(row + 1, 6).Text = Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2006983172)]);
                    resultGrid.Cell(row + 1, 7).Text = Convert.ToString(reader[Resources.StringDecoder.Decode(1340944928 ^ 1340955784)]);
                    resultGrid.Cell(row + 1, 8).Text = Convert.ToString(reader[Resources.StringDecoder.Decode(564799343 ^ 564792935)]);
                    resultGrid.Cell(row + 1, 9).Text = Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262155942)]);
                    resultGrid.Cell(row + 1, 10).Text = Convert.ToString(reader[Resources.StringDecoder.Decode(1824279551 ^ 1824269637)]);
                    resultGrid.Cell(row + 1, 11).Text = Convert.ToString(reader[Resources.StringDecoder.Decode(-122797193 ^ -122787277)]);
                    resultGrid.Cell(row + 1, 12).Text = Convert.ToString(reader[Resources.StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275155037)]);
                    resultGrid.Cell(row + 1, 13).Text = Convert.ToString(reader[Resources.StringDecoder.Decode(-15295715 ^ -15322047)]);
                    resultGrid.Cell(row + 1, 14).Text = Convert.ToString(reader[Resources.StringDecoder.Decode(-549623992 << 4 ^ -204060202)]);
                    resultGrid.Cell(row + 1, 15).Text = Convert.ToString(reader[Resources.StringDecoder.Decode(-1529850518 >> 1 ^ -764918701)]);
                    resultGrid.Cell(row + 1, 16).Text = Convert.ToString(reader[Resources.StringDecoder.Decode(1604961519 ^ 1604954653)]);
                    resultGrid.Cell(row + 1, 17).Text = Convert.ToString(reader[Resources.StringDecoder.Decode(-1549443950 ^ -1549437470)]);
                    resultGrid.Cell(row + 1, 18).Text = Convert.ToString(reader[Resources.StringDecoder.Decode(~971459849 ^ -971464242)]);
                    resultGrid.Cell(row + 1, 19).Text = Convert.ToString(reader[Resources.StringDecoder.Decode(629784192 >> 5 ^ 19669770)]);
                    resultGrid.Cell(row + 1, 20).Text = Convert.ToString(reader[Resources.StringDecoder.Decode(-140707255 ^ -140733191)]);
                    resultGrid.Cell(row + 1, 21).Text = Convert.ToString(reader[Resources.StringDecoder.Decode(420268606 << 5 ^ 563709362)]);
                    resultGrid.Cell(row + 1, 22).Text = Convert.ToString(reader[Resources.StringDecoder.Decode(-459297281 ^ -459313279)]);
                    resultGrid.Cell(row + 1, 23).Text = Convert.ToString(reader[Resources.StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718640086)]);
                    resultGrid.Cell(row + 1, 24).Text = Convert.ToString(reader[Resources.StringDecoder.Decode(1513663460 ^ 1513669878)]);
                    resultGrid.Cell(row + 1, 25).Text = Convert.ToString(reader[Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643409759)]);
                    resultGrid.Cell(row + 1, 26).Text = Convert.ToString(reader[Resources.StringDecoder.Decode(1456900792 ^ 1456866288)]);
                    resultGrid.Cell(row + 1, 27).Text = Convert.ToString(reader[Resources.StringDecoder.Decode(1264330365 ^ 1264334141)]);
                    // row counts the rows read so far and sets the grid row for the next one.
                    row++;
                }
                // The second reader is closed explicitly. The connection itself is closed when the
                // using block ends.
                reader.Close();

                // Headers are written after the data, into row 0, one decoded label per column
                // from 1 to 27.
                resultGrid.Cell(0, 1).Text = Resources.StringDecoder.Decode(1411227564 ^ 1411125566);
                resultGrid.Cell(0, 2).Text = Resources.StringDecoder.Decode(-1967494588 ^ -1967520548);
                resultGrid.Cell(0, 3).Text = Resources.StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232581534);
                resultGrid.Cell(0, 4).Text = Resources.StringDecoder.Decode(565976776 ^ 565973098);
                resultGrid.Cell(0, 5).Text = Resources.StringDecoder.Decode(751647727 ^ 751696307);
                resultGrid.Cell(0, 6).Text = Resources.StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005604178);
                // Numeric columns get a mask, a fixed decimal count and right alignment. Columns 6
                // and 12 use 6 decimals, 10 and 13 use 2, 26 uses 4, and 11, 22 and 27 use 0. All
                // other columns keep their default text formatting.
                FlexCell.Column column6 = resultGrid.Column(6);
                column6.Mask = FlexCell.MaskEnum.Numeric;
                column6.DecimalLength = 6;
                column6.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 7).Text = Resources.StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120630199);
                resultGrid.Cell(0, 8).Text = Resources.StringDecoder.Decode(-810081490 ^ -810087898);
                resultGrid.Cell(0, 9).Text = Resources.StringDecoder.Decode(1889502137 ^ 1889529199);
                resultGrid.Cell(0, 10).Text = Resources.StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735724964);
                FlexCell.Column column10 = resultGrid.Column(10);
                column10.Mask = FlexCell.MaskEnum.Numeric;
                column10.DecimalLength = 2;
                column10.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 11).Text = Resources.StringDecoder.Decode(1889502137 ^ 1889512189);
                FlexCell.Column column11 = resultGrid.Column(11);
                column11.Mask = FlexCell.MaskEnum.Numeric;
                column11.DecimalLength = 0;
                column11.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 12).Text = Resources.StringDecoder.Decode(1411227564 ^ 1411199126);
                FlexCell.Column column12 = resultGrid.Column(12);
                column12.Mask = FlexCell.MaskEnum.Numeric;
                column12.DecimalLength = 6;
                column12.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 13).Text = Resources.StringDecoder.Decode(245029868 ^ 245003440);
                FlexCell.Column column13 = resultGrid.Column(13);
                column13.Mask = FlexCell.MaskEnum.Numeric;
                column13.DecimalLength = 2;
                column13.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 14).Text = Resources.StringDecoder.Decode(1513663460 ^ 1513658034);
                resultGrid.Cell(0, 15).Text = Resources.StringDecoder.Decode(1321775076 ^ 1321779458);
                resultGrid.Cell(0, 16).Text = Resources.StringDecoder.Decode(-1223389719 ^ -1223367909);
                resultGrid.Cell(0, 17).Text = Resources.StringDecoder.Decode(~-1307809919 ^ 1307816206);
                resultGrid.Cell(0, 18).Text = Resources.StringDecoder.Decode(-516919413 ^ -516916045);
                resultGrid.Cell(0, 19).Text = Resources.StringDecoder.Decode(-1944616155 ^ -1944588837);
                resultGrid.Cell(0, 20).Text = Resources.StringDecoder.Decode(-1529850518 >> 1 ^ -764918779);
                resultGrid.Cell(0, 21).Text = Resources.StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895256236);
                resultGrid.Cell(0, 22).Text = Resources.StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035372012);
                FlexCell.Column column22 = resultGrid.Column(22);
                column22.Mask = FlexCell.MaskEnum.Numeric;
                column22.DecimalLength = 0;
                column22.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 23).Text = Resources.StringDecoder.Decode(~-836359424 ^ 836275651);
                resultGrid.Cell(0, 24).Text = Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643464473);
                resultGrid.Cell(0, 25).Text = Resources.StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100598761);
                resultGrid.Cell(0, 26).Text = Resources.StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734170708);
                FlexCell.Column column26 = resultGrid.Column(26);
                column26.Mask = FlexCell.MaskEnum.Numeric;
                column26.DecimalLength = 4;
                column26.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 27).Text = Resources.StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734197852);
                FlexCell.Column column27 = resultGrid.Column(27);
                column27.Mask = FlexCell.MaskEnum.Numeric;
                column27.DecimalLength = 0;
                column27.Alignment = FlexCell.AlignmentEnum.RightCenter;

                // Row numbering is switched on just before the export.
                resultGrid.DisplayRowNumber = true;
                // The confirmation box appears only when ExportToExcel returns true. On a false
                // result the method ends silently.
                if (resultGrid.ExportToExcel("", true, false))
                {
                    // The message box uses an OK button and an exclamation icon, with decoded text
                    // for both the message and the caption.
                    MessageBox.Show(Resources.StringDecoder.Decode(539804118 ^ 539857876), Resources.StringDecoder.Decode(-140707255 ^ -140707219), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }
    }
}
