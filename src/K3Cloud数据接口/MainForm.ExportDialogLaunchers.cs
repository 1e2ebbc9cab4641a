/*
 * Each click handler prepares the inputs for one export run and then opens the export dialog. It
 * builds two strings by joining pieces returned by Resources.StringDecoder.urBtFrITOD with values
 * from the form's filter boxes, date pickers and session state. It stores one string in
 * App.Records.SessionState.DNa1wOAlsc and the other in SessionState.PostalCode. Every handler
 * builds the first string the same way, from the account, company, middle-database user name and
 * password boxes in that order, and the handlers differ only in the second string. Both fields are
 * assigned before FrmK3Export is created, and ShowDialog blocks until that dialog closes.
 */
namespace K3Cloud数据接口
{
    using System;
    using System.Data.OleDb;
    using System.IO;
    using System.Security.Permissions;
    using System.Windows.Forms;

    public partial class MainForm : Form
    {
        // Methods
        
        private void OnExportPlainClick(object e, EventArgs o)
        {
            // Box text is appended exactly as typed, so an empty box leaves its two neighbouring
            // decoded pieces directly adjacent.
            string sSql_1 = Resources.StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626369865) + this.AccountFilterBox.Text + Resources.StringDecoder.urBtFrITOD(-1833269755 ^ -1833249101) + this.CompanyFilterBox.Text + Resources.StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247473704) + this.MiddleDbUserNameBox.Text + Resources.StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626369855) + this.MiddleDbPasswordBox.Text;
            // Dates come from the pickers' Value, so each DateTime is turned into text by its
            // default ToString, which follows the current culture and includes the time of day;
            // the company name comes from session state rather than from the form.
            string str2 = Resources.StringDecoder.urBtFrITOD(-810081490 ^ -810176348) + App.Records.SessionState.CompanyName + Resources.StringDecoder.urBtFrITOD(-516919413 ^ -516754801) + this.ExportStartDatePicker.Value + Resources.StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138780002) + this.ExportEndDatePicker.Value + Resources.StringDecoder.urBtFrITOD(-1770644296 ^ -1770734922);
            // PostalCode receives the per-export string and DNa1wOAlsc the shared one; each
            // assignment overwrites whatever an earlier export left in session state.
            App.Records.SessionState.PostalCode = str2;
            App.Records.SessionState.DNa1wOAlsc = sSql_1;
            FrmK3Export port = new FrmK3Export();
            // ShowDialog runs the export form modally, so this handler returns only after the user
            // closes it.
            port.ShowDialog();
        }

        /// <summary>
        /// Builds the same shared string as the other handlers, but the second string is a single
        /// decoded piece with no form input, so the date pickers and filter boxes do not affect it.
        /// </summary>
        private void OnExportSummaryClick(object e, EventArgs o)
        {
            string sSql_1 = Resources.StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15483445) + this.AccountFilterBox.Text + Resources.StringDecoder.urBtFrITOD(751647727 ^ 751659865) + this.CompanyFilterBox.Text + Resources.StringDecoder.urBtFrITOD(672908641 ^ 672896421) + this.MiddleDbUserNameBox.Text + Resources.StringDecoder.urBtFrITOD(~971459849 ^ -971447772) + this.MiddleDbPasswordBox.Text;
            string str2 = Resources.StringDecoder.urBtFrITOD(672908641 ^ 672754959);
            App.Records.SessionState.PostalCode = str2;
            App.Records.SessionState.DNa1wOAlsc = sSql_1;
            FrmK3Export port = new FrmK3Export();
            port.ShowDialog();
        }

        /// <summary>
        /// Extends the dated form of the second string by adding the customer box and the end-code
        /// box after the end date, each preceded by its own decoded piece.
        /// </summary>
        private void OnExportExtendedClick(object e, EventArgs o)
        {
            string sSql_1 = Resources.StringDecoder.urBtFrITOD(437428798 ^ 437449370) + this.AccountFilterBox.Text + Resources.StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136605609) + this.CompanyFilterBox.Text + Resources.StringDecoder.urBtFrITOD(-1076029917 ^ -1076017433) + this.MiddleDbUserNameBox.Text + Resources.StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298956018) + this.MiddleDbPasswordBox.Text;
            string str2 = Resources.StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695092608) + App.Records.SessionState.CompanyName + Resources.StringDecoder.urBtFrITOD(-1223389719 ^ -1223286603) + this.ExportStartDatePicker.Value + Resources.StringDecoder.urBtFrITOD(-15295715 ^ -15450379) + this.ExportEndDatePicker.Value + Resources.StringDecoder.urBtFrITOD(unchecked(-(-1035356050)) ^ 1035262768) + this.CustomerBox.Text + Resources.StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144246149) + this.ExportEndCodeBox.Text + Resources.StringDecoder.urBtFrITOD(-12474357 ^ -12378349);
            App.Records.SessionState.PostalCode = str2;
            App.Records.SessionState.DNa1wOAlsc = sSql_1;
            FrmK3Export port = new FrmK3Export();
            port.ShowDialog();
        }

        /// <summary>
        /// Builds the second string in the same shape as OnExportPlainClick: the session
        /// CompanyName followed by the start and end picker Values; only the decoded pieces differ.
        /// </summary>
        private void OnExportDatedClick(object e, EventArgs o)
        {
            string sSql_1 = Resources.StringDecoder.urBtFrITOD(-1944616155 ^ -1944595583) + this.AccountFilterBox.Text + Resources.StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65423590) + this.CompanyFilterBox.Text + Resources.StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149412963) + this.MiddleDbUserNameBox.Text + Resources.StringDecoder.urBtFrITOD(unchecked(-(-788213537)) ^ 788234227) + this.MiddleDbPasswordBox.Text;
            string str2 = Resources.StringDecoder.urBtFrITOD(1321775076 ^ 1321867404) + App.Records.SessionState.CompanyName + Resources.StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65318856) + this.ExportStartDatePicker.Value + Resources.StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100466517) + this.ExportEndDatePicker.Value + Resources.StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895115936);
            App.Records.SessionState.PostalCode = str2;
            App.Records.SessionState.DNa1wOAlsc = sSql_1;
            FrmK3Export port = new FrmK3Export();
            port.ShowDialog();
        }

        /// <summary>
        /// Reads one value from a local OLE DB data source before finishing the second string,
        /// which makes it the only handler here that touches a database.
        /// </summary>
        private void OnExportFromDatabaseClick(object e, EventArgs o)
        {
            // ReferenceNote must be set first because the query text below is built from it; the
            // value also stays in session state after this handler returns.
            App.Records.SessionState.ReferenceNote = Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967479830);
            // GetCurrentDirectory returns the process working directory, which can differ from the
            // executable's folder if the program was started from elsewhere; the connection string
            // points at that directory.
            string currentDirectory = Directory.GetCurrentDirectory();
            string connectionString = Resources.StringDecoder.urBtFrITOD(271989741 << 2 ^ 1088005392) + currentDirectory + Resources.StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222255482);
            // The second string starts with the filter box text and is completed inside the using
            // block once the database value is known.
            string str5 = Resources.StringDecoder.urBtFrITOD(-1833269755 ^ -1833429059) + this.FilterTextBox.Text + Resources.StringDecoder.urBtFrITOD(~-836359424 ^ 836463153);
            using (OleDbConnection connection = new OleDbConnection(connectionString))
            {
                // Open throws if the provider or data file cannot be reached, which ends the
                // handler before any session state other than ReferenceNote has changed.
                connection.Open();
                string cmdText = Resources.StringDecoder.urBtFrITOD(1557292096 ^ 1557198372) + App.Records.SessionState.ReferenceNote + Resources.StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474773357);
                OleDbCommand command = new OleDbCommand(cmdText, connection);
                OleDbDataReader reader = command.ExecuteReader();
                // Only the first row is used; the result of Read is not checked, so with no rows
                // the column lookup below throws and no dialog opens.
                reader.Read();
                // Appends the column value from that row, then the start and end picker Values,
                // the customer box and the end-code box, each after its own decoded piece.
                str5 = str5 + reader[Resources.StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -590922202)] + Resources.StringDecoder.urBtFrITOD(1651179206 ^ 1651178696) + Resources.StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36281634) + this.ExportStartDatePicker.Value + Resources.StringDecoder.urBtFrITOD(-1375058067 ^ -1375154245) + this.ExportEndDatePicker.Value + Resources.StringDecoder.urBtFrITOD(1651179206 ^ 1651010612) + this.CustomerBox.Text + Resources.StringDecoder.urBtFrITOD(1651179206 ^ 1651013622) + this.ExportEndCodeBox.Text + Resources.StringDecoder.urBtFrITOD(unchecked(-(-1035356050)) ^ 1035261110);
                // The reader is closed here, and the connection is closed when the using block
                // disposes it.
                reader.Close();
            }
            // The shared string is built only after the database step succeeds.
            string sSql_1 = Resources.StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138897454) + this.AccountFilterBox.Text + Resources.StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735733680) + this.CompanyFilterBox.Text + Resources.StringDecoder.urBtFrITOD(~971459849 ^ -971447758) + this.MiddleDbUserNameBox.Text + Resources.StringDecoder.urBtFrITOD(unchecked(-(718374578)) ^ -718394980) + this.MiddleDbPasswordBox.Text;
            App.Records.SessionState.PostalCode = str5;
            App.Records.SessionState.DNa1wOAlsc = sSql_1;
            FrmK3Export port = new FrmK3Export();
            port.ShowDialog();
        }

        /// <summary>
        /// Unlike the handlers above, the dates here come from the pickers' Text, the formatted
        /// string the control displays, so they follow the picker's Format setting rather than
        /// DateTime.ToString; the filter box text leads the string in place of the company name.
        /// </summary>
        private void OnExportWithSourceClick(object e, EventArgs o)
        {
            string sSql_1 = Resources.StringDecoder.urBtFrITOD(-1804364295 ^ -1804352163) + this.AccountFilterBox.Text + Resources.StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -156066) + this.CompanyFilterBox.Text + Resources.StringDecoder.urBtFrITOD(-982309192 ^ -982288772) + this.MiddleDbUserNameBox.Text + Resources.StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100534895) + this.MiddleDbPasswordBox.Text;
            string str2 = Resources.StringDecoder.urBtFrITOD(-1644715538 ^ -1644880126) + this.FilterTextBox.Text + Resources.StringDecoder.urBtFrITOD(1050486580 ^ 1050646588) + this.ExportStartDatePicker.Text + Resources.StringDecoder.urBtFrITOD(-1384095688 ^ -1383929618) + this.ExportEndDatePicker.Text + Resources.StringDecoder.urBtFrITOD(-1944616155 ^ -1944763077) + this.CustomerBox.Text + Resources.StringDecoder.urBtFrITOD(760075001 >> 2 ^ 189922702) + this.ExportEndCodeBox.Text + Resources.StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138804958);
            App.Records.SessionState.PostalCode = str2;
            App.Records.SessionState.DNa1wOAlsc = sSql_1;
            FrmK3Export port = new FrmK3Export();
            port.ShowDialog();
        }

        /// <summary>
        /// Works like OnExportWithSourceClick, except that the second string leads with the session
        /// CompanyName instead of the filter box text.
        /// </summary>
        private void OnExportWithSourceAltClick(object e, EventArgs o)
        {
            string sSql_1 = Resources.StringDecoder.urBtFrITOD(760075001 >> 2 ^ 189998106) + this.AccountFilterBox.Text + Resources.StringDecoder.urBtFrITOD(-1066751833 ^ -1066731503) + this.CompanyFilterBox.Text + Resources.StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718703150) + this.MiddleDbUserNameBox.Text + Resources.StringDecoder.urBtFrITOD(936446317 << 2 ^ -549161626) + this.MiddleDbPasswordBox.Text;
            string str2 = Resources.StringDecoder.urBtFrITOD(1321775076 ^ 1321888064) + App.Records.SessionState.CompanyName + Resources.StringDecoder.urBtFrITOD(unchecked(-(1535323844)) ^ -1535240212) + this.ExportStartDatePicker.Text + Resources.StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 727911269) + this.ExportEndDatePicker.Text + Resources.StringDecoder.urBtFrITOD(-958320926 ^ -958142212) + this.CustomerBox.Text + Resources.StringDecoder.urBtFrITOD(1164412270 ^ 1164250206) + this.ExportEndCodeBox.Text + Resources.StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136504651);
            App.Records.SessionState.PostalCode = str2;
            App.Records.SessionState.DNa1wOAlsc = sSql_1;
            FrmK3Export port = new FrmK3Export();
            port.ShowDialog();
        }
    }
}
