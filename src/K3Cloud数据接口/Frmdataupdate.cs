/*
 * Gives a window that runs bulk SQL changes against the database named by the SessionState
 * connection fields. On load it fills a drop-down from T_Dictionary joined to T_C_VoucherGroup,
 * and fills a 42-row grid with a tick mark, a table name, a key column name and a size for each
 * table. On OK, the handler parses an integer from the chosen drop-down entry into
 * SessionState.PageIndex. The checked radio button then picks the action. The grid-driven modes
 * run an UPDATE or DELETE on each ticked table, inside or outside the picked date range. The other
 * modes copy rows for that range and integer from fixed tables on a linked server using INSERT ...
 * SELECT *. Each statement opens and disposes its own connection, and none runs inside a
 * transaction.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using App.Records;

namespace K3Cloud数据接口
{
    /// <summary>
    /// The handlers share state only through the controls: the grid contents, the drop-down text
    /// and the two date pickers. They also share the static SessionState fields, and the OK handler
    /// writes PageIndex there for the rest of the program to see.
    /// </summary>
    public class Frmdataupdate : Form
    {
        /// <summary>
        /// Load must run before OK is meaningful, because it fills both the drop-down and the grid
        /// that the OK handler reads.
        /// </summary>
        public Frmdataupdate()
        {
            components = null;
            InitializeComponent();
        }

        public MainForm MainForm;

        /// <summary>
        /// InitializeComponent never assigns this field, so it stays null and Dispose skips
        /// disposing it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// OperateRadio, SyncRadio, UpdateRadio and WriteRadio are the four modes that walk the
        /// grid. The remaining radios each copy fixed tables and ignore the grid.
        /// </summary>
        private System.Windows.Forms.RadioButton OperateRadio;
        private System.Windows.Forms.RadioButton UpdateRadio;
        private System.Windows.Forms.RadioButton WriteRadio;
        /// <summary>
        /// After Load, column 1 holds the selection mark ("2" means process this row) and column 2
        /// holds the table name. Column 3 holds the key column name that is pasted into the SQL.
        /// Column 4 holds a size that is only displayed, because the OK handler reads columns 1 to
        /// 3 only.
        /// </summary>
        private FlexCell.Grid TableGrid;
        private System.Windows.Forms.Button OkButton;
        private System.Windows.Forms.Button ExitButton;
        /// <summary>
        /// Disabled, so the user cannot type in it. The OK handler writes the table being processed
        /// here, then a completion message.
        /// </summary>
        private System.Windows.Forms.TextBox StatusTextBox;
        private System.Windows.Forms.RadioButton SyncRadio;
        /// <summary>
        /// The OK handler turns both picker values into text with ToShortDateString and pastes them
        /// as the inclusive bounds on FDate in every statement.
        /// </summary>
        internal System.Windows.Forms.DateTimePicker EndDatePicker;
        internal System.Windows.Forms.Label ToLabel;
        internal System.Windows.Forms.DateTimePicker StartDatePicker;
        internal System.Windows.Forms.Label FromLabel;
        private System.Windows.Forms.Label AccountLabel;
        /// <summary>
        /// Uses the DropDownList style, so Text is always one of the loaded "a | b | c" entries. It
        /// is empty only when nothing is selected.
        /// </summary>
        private System.Windows.Forms.ComboBox AccountComboBox;
        /// <summary>
        /// VoucherRadio through OrderRadio each trigger a fixed INSERT ... SELECT from the linked
        /// server, filtered only by the date range and PageIndex.
        /// </summary>
        private System.Windows.Forms.RadioButton VoucherRadio;
        private System.Windows.Forms.RadioButton ReceivePayRadio;
        private System.Windows.Forms.RadioButton ReceiveBillRadio;
        private System.Windows.Forms.RadioButton PayablesRadio;
        private System.Windows.Forms.RadioButton OtherCutRadio;
        private System.Windows.Forms.RadioButton SalesBillRadio;
        private System.Windows.Forms.RadioButton VoucherTempRadio;
        private System.Windows.Forms.RadioButton ExpenseRadio;
        private System.Windows.Forms.RadioButton OrderRadio;

        //加载
        void Frmdataupdate_Load(object sender, EventArgs e)
        {
            SqlConnection DW_conn = default(SqlConnection);
            SqlCommand DW_cmd = default(SqlCommand);
            SqlDataReader DW_rd = default(SqlDataReader);
            string SQlStr = "";
            // Reads entries whose 表号Id matches a T_C_VoucherGroup FNumber, limited to 分类 '表号' and
            // SubSystemId 'SY01'. The three selected columns become the three '|'-separated fields
            // of each drop-down entry.
            SQlStr = "Select 表号Id,集团KEY,中文简体 From T_Dictionary,T_C_VoucherGroup Where T_Dictionary.表号Id=T_C_VoucherGroup.FNumber ";
            SQlStr = SQlStr + " And 分类 = '表号' And SubSystemId = 'SY01' ";
            string DW_STR_Sql;
            // The connection string takes AddressLine as the server, RegionName as the user,
            // CountryName as the password and CityName as the database. The OK handler builds the
            // identical string, so both talk to the same database.
            DW_STR_Sql = "Data Source=" + SessionState.AddressLine + ";User ID=" + SessionState.RegionName + ";Password=" + SessionState.CountryName + ";Database=" + SessionState.CityName;
            DW_conn = new SqlConnection(DW_STR_Sql);
            // There is no catch, so an open or query error propagates out of Load. The finally
            // block disposes the connection, which also closes it.
            try
            {
                DW_conn.Open();
                DW_cmd = new SqlCommand(SQlStr, DW_conn);
                DW_rd = DW_cmd.ExecuteReader();
                while (DW_rd.Read())
                {
                    // A row (101, K1, 100) becomes "101 | K1 | 100". The OK handler later splits
                    // this text on '|' and parses the third field as an integer.
                    AccountComboBox.Items.Add(Convert.ToString(DW_rd[0]) + " | " + Convert.ToString(DW_rd[1]) + " | " + Convert.ToString(DW_rd[2]));
                }
                // The reader is closed before the selection is set, and the connection is disposed
                // right after in finally.
                DW_rd.Close();
                // Needs at least one row. With an empty result, setting SelectedIndex to 0 throws
                // ArgumentOutOfRangeException, which leaves the grid below unfilled.
                AccountComboBox.SelectedIndex = 0;
            }
            finally
            {
                if (DW_conn != null) ((IDisposable)DW_conn).Dispose();
            }

            {
                // withBlock is only a short alias for TableGrid while the grid is laid out.
                var withBlock = TableGrid;
                // Uses 43 rows: header row 0 plus data rows 1 to 42. The OK handler loops over the
                // fixed range 1 to 42, so the row count and those loops must change together.
                withBlock.Rows = 43;
                // Uses 5 columns: column 0 shows row numbers through DisplayRowNumber, and columns
                // 1 to 4 hold the data set below.
                withBlock.Cols = 5;
                withBlock.Cell(0, 1).Text = "编码";
                withBlock.Cell(0, 2).Text = "表名";
                withBlock.Cell(0, 3).Text = "字段名";
                withBlock.Cell(0, 4).Text = "大小";
                withBlock.DisplayRowNumber = true;
                withBlock.Column(1).CellType = FlexCell.CellTypeEnum.CheckBox;
                int i;
                // Every row starts with "2", the exact text the OK handler tests. By default all
                // 42 tables are therefore processed unless the user unticks some.
                for (i = 1; i <= 42; i++)
                {
                    withBlock.Cell(i, 1).Text = "2";
                }
                // Table names go into rows 1 to 42 in this order. The column 3 and column 4 lists
                // below pair with them purely by row index, so adding or removing a table means
                // shifting all three lists.
                i = 1;
                withBlock.Cell(i, 2).Text = "b_collection";
                i += 1;
                withBlock.Cell(i, 2).Text = "b_collective";
                i += 1;
                withBlock.Cell(i, 2).Text = "b_letterofguaranty";
                i += 1;
                withBlock.Cell(i, 2).Text = "b_letterofofredit";
                i += 1;
                withBlock.Cell(i, 2).Text = "b_notespayable";
                i += 1;
                withBlock.Cell(i, 2).Text = "b_notesreceivable";
                i += 1;
                withBlock.Cell(i, 2).Text = "B_Transferorder";
                i += 1;
                withBlock.Cell(i, 2).Text = "BK_INVESTIGATE";
                i += 1;
                withBlock.Cell(i, 2).Text = "C_MEASUREORDER";
                i += 1;
                withBlock.Cell(i, 2).Text = "C_MONEYORDER";
                i += 1;
                withBlock.Cell(i, 2).Text = "C_PURCHASEORDER";
                i += 1;
                withBlock.Cell(i, 2).Text = "C_RepairOrder";
                i += 1;
                withBlock.Cell(i, 2).Text = "C_SaleOrder";
                i += 1;
                withBlock.Cell(i, 2).Text = "C_SQCHANGEORDER";
                i += 1;
                withBlock.Cell(i, 2).Text = "C_STKADJUSTORDER";
                i += 1;
                withBlock.Cell(i, 2).Text = "C_SYBACKAPPROVEORDER";
                i += 1;
                withBlock.Cell(i, 2).Text = "C_SYMKTPLANORDER";
                i += 1;
                withBlock.Cell(i, 2).Text = "C_USEORDER";
                i += 1;
                withBlock.Cell(i, 2).Text = "CN_APPLY";
                i += 1;
                withBlock.Cell(i, 2).Text = "CN_APPLY1";
                i += 1;
                withBlock.Cell(i, 2).Text = "CN_CLREQ";
                i += 1;
                withBlock.Cell(i, 2).Text = "CN_CLREQ1";
                i += 1;
                withBlock.Cell(i, 2).Text = "CN_CONTRACT";
                i += 1;
                withBlock.Cell(i, 2).Text = "CN_CONTRACT1";
                i += 1;
                withBlock.Cell(i, 2).Text = "CN_INVOICE";
                i += 1;
                withBlock.Cell(i, 2).Text = "CN_INVOICERED";
                i += 1;
                withBlock.Cell(i, 2).Text = "CN_PLEDGERULE";
                i += 1;
                withBlock.Cell(i, 2).Text = "CN_PLEDGERULE1";
                i += 1;
                withBlock.Cell(i, 2).Text = "CN_TERM";
                i += 1;
                withBlock.Cell(i, 2).Text = "CN_TERMRED";
                i += 1;
                withBlock.Cell(i, 2).Text = "CN_UPGRADE";
                i += 1;
                withBlock.Cell(i, 2).Text = "CN_UPGRADECOT";
                i += 1;
                withBlock.Cell(i, 2).Text = "CN_UPGRADECOT1";
                i += 1;
                withBlock.Cell(i, 2).Text = "CN_UPGRADETEMP";
                i += 1;
                withBlock.Cell(i, 2).Text = "CN_UPGRADETEMP1";
                i += 1;
                withBlock.Cell(i, 2).Text = "T_AR_BILLOTHER";
                i += 1;
                withBlock.Cell(i, 2).Text = "T_AR_RECEIVEBILL";
                i += 1;
                withBlock.Cell(i, 2).Text = "T_AR_RECEIVEBILLRED";
                i += 1;
                withBlock.Cell(i, 2).Text = "T_AR_REFUNDBILL";
                i += 1;
                withBlock.Cell(i, 2).Text = "T_CB_CBADJUSTMENT";
                i += 1;
                withBlock.Cell(i, 2).Text = "T_CB_CBBACK";
                i += 1;
                withBlock.Cell(i, 2).Text = "T_CB_COSTADJBILL";

                // Rows 1 to 8 get "pk" and rows 9 to 42 get "FID". The OK handler pastes this text
                // directly into SET or WHERE as a column name, so each listed table needs that
                // column and an FDate column.
                i = 1;
                withBlock.Cell(i, 3).Text = "pk";
                i += 1;
                withBlock.Cell(i, 3).Text = "pk";
                i += 1;
                withBlock.Cell(i, 3).Text = "pk";
                i += 1;
                withBlock.Cell(i, 3).Text = "pk";
                i += 1;
                withBlock.Cell(i, 3).Text = "pk";
                i += 1;
                withBlock.Cell(i, 3).Text = "pk";
                i += 1;
                withBlock.Cell(i, 3).Text = "pk";
                i += 1;
                withBlock.Cell(i, 3).Text = "pk";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";
                i += 1;
                withBlock.Cell(i, 3).Text = "FID";

                // All 42 rows get "8". No handler reads column 4.
                i = 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";
                i += 1;
                withBlock.Cell(i, 4).Text = "8";

                // Sizes data columns 1 to 4 to their contents. The row-number column 0 keeps its
                // default width.
                for (i = 1; i <= 4; i++)
                {
                    withBlock.Column(i).AutoFit();
                }
            }
        }

        //退出
        void Frmdataupdate_Close(object sender, EventArgs o)
        {
            // Bound to ExitButton's Click in InitializeComponent.
            this.Close();
        }

        //确定
        void cmd_确定_Click(object sender, EventArgs o)
        {
            // One mode runs per click, chosen by the first checked radio in the else-if chain
            // below. No radio starts checked, so with none chosen only the account parse runs.
            string SQlStr = "";
            string DW_STR_Sql;
            string[] DW_arry_选择数据库;
            int i;
            SqlConnection DW_conn = default(SqlConnection);
            SqlCommand DW_cmd = default(SqlCommand);
            // Same connection string as in Load. The grid modes open a fresh connection from it
            // for every ticked row.
            DW_STR_Sql = "Data Source=" + SessionState.AddressLine + ";User ID=" + SessionState.RegionName + ";Password=" + SessionState.CountryName + ";Database=" + SessionState.CityName;
            // Splits only on '|'. For "101 | K1 | 100" the pieces are "101 ", " K1 " and " 100",
            // and Convert.ToInt32 accepts the surrounding spaces, giving 100. A non-integer third
            // field throws FormatException before any SQL runs. Empty text leaves fewer than three
            // pieces and throws IndexOutOfRangeException.
            DW_arry_选择数据库 = AccountComboBox.Text.Split('|');
            // PageIndex is shared static state. Every branch below uses it as the value to set,
            // the value to match, or the FAccountBookID filter.
            SessionState.PageIndex = Convert.ToInt32(DW_arry_选择数据库[2]);
            // Operate mode sets the key column to PageIndex on rows dated outside the picked
            // range.
            if (OperateRadio.Checked == true)
            {
                for (i = 1; i <= 42; i++)
                {
                    // Only rows whose column 1 text is exactly "2" are processed. Any other text
                    // skips the row.
                    if (TableGrid.Cell(i, 1).Text == "2")
                    {
                        StatusTextBox.Text = "数据操作：" + TableGrid.Cell(i, 2).Text;
                        // Refresh repaints the status box before the blocking statement runs. The
                        // loop runs on the UI thread, so the box would not otherwise update until
                        // the handler returns.
                        StatusTextBox.Refresh();
                        // Every case builds the same statement apart from spacing. The column 3
                        // text only matters as the column name inserted into it.
                        switch (TableGrid.Cell(i, 3).Text)
                        {
                            case "pk":
                                // With row 9 and PageIndex 100 this yields "Update C_MEASUREORDER
                                // Set FID = 100 Where Not (FDate>='start' And FDate <='end')". The
                                // date text follows the current culture's short date pattern. Rows
                                // with NULL FDate make the NOT expression unknown, so they are
                                // left unchanged.
                                SQlStr = "Update " + TableGrid.Cell(i, 2).Text + " Set " + TableGrid.Cell(i, 3).Text + " = " + SessionState.PageIndex + " Where Not (FDate>='" + StartDatePicker.Value.ToShortDateString() + "'  And FDate <='" + EndDatePicker.Value.ToShortDateString() + "')  ";
                                break;
                            case "FID":
                                SQlStr = "Update " + TableGrid.Cell(i, 2).Text + " Set " + TableGrid.Cell(i, 3).Text + " = " + SessionState.PageIndex + " Where Not (FDate>='" + StartDatePicker.Value.ToShortDateString() + "'  And FDate <='" + EndDatePicker.Value.ToShortDateString() + "')  ";
                                break;
                            case "FVoucherID":
                                SQlStr = "Update " + TableGrid.Cell(i, 2).Text + " Set " + TableGrid.Cell(i, 3).Text + " = " + SessionState.PageIndex + " Where Not (FDate>='" + StartDatePicker.Value.ToShortDateString() + "'  And FDate <='" + EndDatePicker.Value.ToShortDateString() + "')  ";
                                break;
                            case "FEntryID":
                                SQlStr = "Update " + TableGrid.Cell(i, 2).Text + " Set " + TableGrid.Cell(i, 3).Text + " = " + SessionState.PageIndex + " Where Not (FDate>='" + StartDatePicker.Value.ToShortDateString() + "'  And FDate <='" + EndDatePicker.Value.ToShortDateString() + "')  ";
                                break;
                            case "FBillID":
                                SQlStr = "Update " + TableGrid.Cell(i, 2).Text + " Set " + TableGrid.Cell(i, 3).Text + " = " + SessionState.PageIndex + " Where Not (FDate>='" + StartDatePicker.Value.ToShortDateString() + "'  And FDate <='" + EndDatePicker.Value.ToShortDateString() + "')  ";
                                break;
                            default:
                                SQlStr = "Update " + TableGrid.Cell(i, 2).Text + " Set " + TableGrid.Cell(i, 3).Text + " = " + SessionState.PageIndex + " Where Not (FDate>='" + StartDatePicker.Value.ToShortDateString() + "' And FDate <='" + EndDatePicker.Value.ToShortDateString() + "')  ";
                                break;
                        }

                        // Each statement commits on its own connection. An exception stops the
                        // loop, leaves earlier tables already changed, and leaves the status box
                        // naming the table that failed.
                        DW_conn = new SqlConnection(DW_STR_Sql);
                        try {
                            DW_conn.Open();
                            DW_cmd = new SqlCommand(SQlStr, DW_conn);
                            DW_cmd.ExecuteNonQuery();
                        } finally {
                            if (DW_conn != null) ((IDisposable)DW_conn).Dispose();
                        }
                    }
                }

                // Reached only if every ticked table was processed without an exception.
                StatusTextBox.Text = "已经完成数据操作";
            }
            else if (UpdateRadio.Checked == true)
            {
                // Update mode sets the key column to PageIndex on rows whose FDate lies inside the
                // inclusive range. Rows with NULL FDate do not match.
                for (i = 1; i <= 42; i++)
                {
                    if (TableGrid.Cell(i, 1).Text == "2")
                    {
                        StatusTextBox.Text = "数据更新：" + TableGrid.Cell(i, 2).Text;
                        StatusTextBox.Refresh();
                        // All four cases produce the same statement. Key names such as
                        // "FVoucherID" never appear in the grid, so "pk" and "FID" rows reach
                        // their own cases with identical results.
                        switch (TableGrid.Cell(i, 3).Text)
                        {
                            case "pk":
                                SQlStr = "Update " + TableGrid.Cell(i, 2).Text + " Set " + TableGrid.Cell(i, 3).Text + " = " + SessionState.PageIndex + " Where FDate>='" + StartDatePicker.Value.ToShortDateString() + "'  And FDate <='" + EndDatePicker.Value.ToShortDateString() + "'  ";
                                break;
                            case "FID":
                                SQlStr = "Update " + TableGrid.Cell(i, 2).Text + " Set " + TableGrid.Cell(i, 3).Text + " = " + SessionState.PageIndex + " Where FDate>='" + StartDatePicker.Value.ToShortDateString() + "'  And FDate <='" + EndDatePicker.Value.ToShortDateString() + "'  ";
                                break;
                            case "FVoucherID":
                                SQlStr = "Update " + TableGrid.Cell(i, 2).Text + " Set " + TableGrid.Cell(i, 3).Text + " = " + SessionState.PageIndex + " Where FDate>='" + StartDatePicker.Value.ToShortDateString() + "'  And FDate <='" + EndDatePicker.Value.ToShortDateString() + "'  ";
                                break;
                            default:
                                SQlStr = "Update " + TableGrid.Cell(i, 2).Text + " Set " + TableGrid.Cell(i, 3).Text + " = " + SessionState.PageIndex + " Where FDate>='" + StartDatePicker.Value.ToShortDateString() + "' And FDate <='" + EndDatePicker.Value.ToShortDateString() + "'  ";
                                break;
                        }

                        DW_conn = new SqlConnection(DW_STR_Sql);
                        try {
                            DW_conn.Open();
                            DW_cmd = new SqlCommand(SQlStr, DW_conn);
                            DW_cmd.ExecuteNonQuery();
                        } finally {
                            if (DW_conn != null) ((IDisposable)DW_conn).Dispose();
                        }
                    }
                }

                StatusTextBox.Text = "已经完成数据更新";
            }
            else if (WriteRadio.Checked == true)
            {
                // Write mode deletes, from each ticked table, the rows whose key column equals
                // PageIndex and whose FDate lies inside the range.
                for (i = 1; i <= 42; i++)
                {
                    if (TableGrid.Cell(i, 1).Text == "2")
                    {
                        StatusTextBox.Text = "数据写入：" + TableGrid.Cell(i, 2).Text;
                        StatusTextBox.Refresh();
                        switch (TableGrid.Cell(i, 3).Text)
                        {
                            case "pk":
                                // With row 1 and PageIndex 100 this yields "Delete From
                                // b_collection Where pk = 100 And FDate>='start' And FDate
                                // <='end'". A failure stops the loop, with earlier deletes already
                                // committed.
                                SQlStr = "Delete  From " + TableGrid.Cell(i, 2).Text + " Where " + TableGrid.Cell(i, 3).Text + " = " + SessionState.PageIndex + " And FDate>='" + StartDatePicker.Value.ToShortDateString() + "'  And FDate <='" + EndDatePicker.Value.ToShortDateString() + "'  ";
                                break;
                            case "FID":
                                SQlStr = "Delete  From " + TableGrid.Cell(i, 2).Text + " Where " + TableGrid.Cell(i, 3).Text + " = " + SessionState.PageIndex + " And FDate>='" + StartDatePicker.Value.ToShortDateString() + "'  And FDate <='" + EndDatePicker.Value.ToShortDateString() + "'  ";
                                break;
                            case "FVoucherID":
                                SQlStr = "Delete  From " + TableGrid.Cell(i, 2).Text + " Where " + TableGrid.Cell(i, 3).Text + " = " + SessionState.PageIndex + " And FDate>='" + StartDatePicker.Value.ToShortDateString() + "'  And FDate <='" + EndDatePicker.Value.ToShortDateString() + "'  ";
                                break;
                            default:
                                SQlStr = "Delete  From " + TableGrid.Cell(i, 2).Text + " Where " + TableGrid.Cell(i, 3).Text + " = " + SessionState.PageIndex + " And FDate>='" + StartDatePicker.Value.ToShortDateString() + "' And FDate <='" + EndDatePicker.Value.ToShortDateString() + "'  ";
                                break;
                        }

                        DW_conn = new SqlConnection(DW_STR_Sql);
                        try {
                            DW_conn.Open();
                            DW_cmd = new SqlCommand(SQlStr, DW_conn);
                            DW_cmd.ExecuteNonQuery();
                        } finally {
                            if (DW_conn != null) ((IDisposable)DW_conn).Dispose();
                        }
                    }
                }

                StatusTextBox.Text = "已经完成数据写入";
            }
            else if (VoucherRadio.Checked == true)
            {
                // Copies t_gl_voucher rows for the range and account book from the linked server's
                // table of the same name. SELECT * requires the local and remote tables to have
                // the same column count and order. NOLOCK reads without shared locks, so
                // uncommitted remote rows can be copied. Running this again for the same range
                // inserts the rows again unless a key constraint rejects them.
                SQlStr = "Insert Into t_gl_voucher ";
                SQlStr = SQlStr + "Select * From [10.16.60.3\\k3CLOUD].[Cloud2_0606].dbo.t_gl_voucher(NoLock) ";
                SQlStr = SQlStr + "Where ";
                SQlStr = SQlStr + "FDate>='" + StartDatePicker.Value.ToShortDateString() + "' And FDate <='" + EndDatePicker.Value.ToShortDateString() + "'";
                SQlStr = SQlStr + " And FAccountBookID = " + SessionState.PageIndex + " ;";

                DW_conn = new SqlConnection(DW_STR_Sql);
                try {
                    DW_conn.Open();
                    DW_cmd = new SqlCommand(SQlStr, DW_conn);
                    DW_cmd.ExecuteNonQuery();
                } finally {
                    if (DW_conn != null) ((IDisposable)DW_conn).Dispose();
                }

                // Reached only if the single INSERT succeeded. Otherwise the exception leaves the
                // handler first.
                StatusTextBox.Text = "已经完成数据写入";
            }
            else if (ReceivePayRadio.Checked == true)
            {
                // ReceivePayRadio copies T_AR_RECEIVEBILL, following the same pattern and filters
                // as the voucher copy.
                SQlStr = "Insert Into T_AR_RECEIVEBILL ";
                SQlStr = SQlStr + "Select * From [10.16.60.3\\k3CLOUD].[Cloud2_0606].dbo.T_AR_RECEIVEBILL(NoLock) ";
                SQlStr = SQlStr + "Where ";
                SQlStr = SQlStr + "FDate>='" + StartDatePicker.Value.ToShortDateString() + "' And FDate <='" + EndDatePicker.Value.ToShortDateString() + "'";
                SQlStr = SQlStr + " And FAccountBookID = " + SessionState.PageIndex + " ;";

                DW_conn = new SqlConnection(DW_STR_Sql);
                try {
                    DW_conn.Open();
                    DW_cmd = new SqlCommand(SQlStr, DW_conn);
                    DW_cmd.ExecuteNonQuery();
                } finally {
                    if (DW_conn != null) ((IDisposable)DW_conn).Dispose();
                }

                StatusTextBox.Text = "已经完成数据写入";
            }
            else if (ReceiveBillRadio.Checked == true)
            {
                // ReceiveBillRadio copies T_AR_REFUNDBILL with the same date and FAccountBookID
                // filters.
                SQlStr = "Insert Into T_AR_REFUNDBILL ";
                SQlStr = SQlStr + "Select * From [10.16.60.3\\k3CLOUD].[Cloud2_0606].dbo.T_AR_REFUNDBILL(NoLock) ";
                SQlStr = SQlStr + "Where ";
                SQlStr = SQlStr + "FDate>='" + StartDatePicker.Value.ToShortDateString() + "' And FDate <='" + EndDatePicker.Value.ToShortDateString() + "'";
                SQlStr = SQlStr + " And FAccountBookID = " + SessionState.PageIndex + " ;";

                DW_conn = new SqlConnection(DW_STR_Sql);
                try {
                    DW_conn.Open();
                    DW_cmd = new SqlCommand(SQlStr, DW_conn);
                    DW_cmd.ExecuteNonQuery();
                } finally {
                    if (DW_conn != null) ((IDisposable)DW_conn).Dispose();
                }

                StatusTextBox.Text = "已经完成数据写入";
            }
            else if (PayablesRadio.Checked == true)
            {
                // PayablesRadio copies T_PAY_PAYABLES with the same filters.
                SQlStr = "Insert Into T_PAY_PAYABLES ";
                SQlStr = SQlStr + "Select * From [10.16.60.3\\k3CLOUD].[Cloud2_0606].dbo.T_PAY_PAYABLES(NoLock) ";
                SQlStr = SQlStr + "Where ";
                SQlStr = SQlStr + "FDate>='" + StartDatePicker.Value.ToShortDateString() + "' And FDate <='" + EndDatePicker.Value.ToShortDateString() + "'";
                SQlStr = SQlStr + " And FAccountBookID = " + SessionState.PageIndex + " ;";

                DW_conn = new SqlConnection(DW_STR_Sql);
                try {
                    DW_conn.Open();
                    DW_cmd = new SqlCommand(SQlStr, DW_conn);
                    DW_cmd.ExecuteNonQuery();
                } finally {
                    if (DW_conn != null) ((IDisposable)DW_conn).Dispose();
                }

                StatusTextBox.Text = "已经完成数据写入";
            }
            else if (OtherCutRadio.Checked == true)
            {
                // OtherCutRadio copies T_FIN_OTHERCUT. The string is built in smaller pieces but
                // gives the same shape of statement.
                SQlStr = "Insert Into T_FIN_OTHERCUT ";
                SQlStr = SQlStr + "Select * ";
                SQlStr = SQlStr + "From [10.16.60.3\\k3CLOUD].[Cloud2_0606].";
                SQlStr = SQlStr + "dbo.T_FIN_OTHERCUT(NoLock) ";
                SQlStr = SQlStr + "Where ";
                SQlStr = SQlStr + "FDate>='" + StartDatePicker.Value.ToShortDateString() + "' And FDate <='" + EndDatePicker.Value.ToShortDateString() + "'";
                SQlStr = SQlStr + " And FAccountBookID = " + SessionState.PageIndex + " ;";

                DW_conn = new SqlConnection(DW_STR_Sql);
                try {
                    DW_conn.Open();
                    DW_cmd = new SqlCommand(SQlStr, DW_conn);
                    DW_cmd.ExecuteNonQuery();
                } finally {
                    if (DW_conn != null) ((IDisposable)DW_conn).Dispose();
                }

                StatusTextBox.Text = "已经完成数据写入";
            }
            else if (SalesBillRadio.Checked == true)
            {
                // SalesBillRadio copies BK_INVESTIGATE, which is also row 8 in the grid.
                SQlStr = "Insert Into BK_INVESTIGATE ";
                SQlStr = SQlStr + "Select * ";
                SQlStr = SQlStr + "From ";
                SQlStr = SQlStr + "[10.16.60.3\\k3CLOUD].";
                SQlStr = SQlStr + "[Cloud2_0606].dbo.BK_INVESTIGATE(NoLock) ";
                SQlStr = SQlStr + "Where ";
                SQlStr = SQlStr + "FDate>='" + StartDatePicker.Value.ToShortDateString() + "' And FDate <='" + EndDatePicker.Value.ToShortDateString() + "'";
                SQlStr = SQlStr + " And FAccountBookID = " + SessionState.PageIndex + " ;";

                DW_conn = new SqlConnection(DW_STR_Sql);
                try {
                    DW_conn.Open();
                    DW_cmd = new SqlCommand(SQlStr, DW_conn);
                    DW_cmd.ExecuteNonQuery();
                } finally {
                    if (DW_conn != null) ((IDisposable)DW_conn).Dispose();
                }

                StatusTextBox.Text = "已经完成数据写入";
            }
            else if (VoucherTempRadio.Checked == true)
            {
                // VoucherTempRadio copies T_GL_VOUCHERTMP with the same filters.
                SQlStr = "Insert Into T_GL_VOUCHERTMP ";
                SQlStr = SQlStr + "Select * ";
                SQlStr = SQlStr + "From [10.16.60.3\\k3CLOUD].[Cloud2_0606].";
                SQlStr = SQlStr + "dbo.T_GL_VOUCHERTMP(NoLock) ";
                SQlStr = SQlStr + "Where ";
                SQlStr = SQlStr + "FDate>='" + StartDatePicker.Value.ToShortDateString() + "' And FDate <='" + EndDatePicker.Value.ToShortDateString() + "'";
                SQlStr = SQlStr + " And FAccountBookID = " + SessionState.PageIndex + " ;";

                DW_conn = new SqlConnection(DW_STR_Sql);
                try {
                    DW_conn.Open();
                    DW_cmd = new SqlCommand(SQlStr, DW_conn);
                    DW_cmd.ExecuteNonQuery();
                } finally {
                    if (DW_conn != null) ((IDisposable)DW_conn).Dispose();
                }

                StatusTextBox.Text = "已经完成数据写入";
            }
            else if (ExpenseRadio.Checked == true)
            {
                // ExpenseRadio copies T_PAY_EXPENSEREIM with the same filters.
                SQlStr = "Insert Into T_PAY_EXPENSEREIM ";
                SQlStr = SQlStr + "Select * ";
                SQlStr = SQlStr + "From ";
                SQlStr = SQlStr + "[10.16.60.3\\k3CLOUD].";
                SQlStr = SQlStr + "[Cloud2_0606].dbo.T_PAY_EXPENSEREIM(NoLock) ";
                SQlStr = SQlStr + "Where ";
                SQlStr = SQlStr + "FDate>='" + StartDatePicker.Value.ToShortDateString() + "' And FDate <='" + EndDatePicker.Value.ToShortDateString() + "'";
                SQlStr = SQlStr + " And FAccountBookID = " + SessionState.PageIndex + " ;";

                DW_conn = new SqlConnection(DW_STR_Sql);
                try {
                    DW_conn.Open();
                    DW_cmd = new SqlCommand(SQlStr, DW_conn);
                    DW_cmd.ExecuteNonQuery();
                } finally {
                    if (DW_conn != null) ((IDisposable)DW_conn).Dispose();
                }

                StatusTextBox.Text = "已经完成数据写入";
            }
            else if (OrderRadio.Checked == true)
            {
                // Order mode runs three copies in a fixed order: C_MEASUREORDER, then
                // C_MONEYORDER, then C_PURCHASEORDER. Each runs on its own connection, so a
                // failure in a later copy leaves the earlier tables already filled.
                SQlStr = "Insert Into C_MEASUREORDER ";
                SQlStr = SQlStr + "Select * ";
                SQlStr = SQlStr + "From ";
                SQlStr = SQlStr + "[10.16.60.3\\k3CLOUD].";
                SQlStr = SQlStr + "[Cloud2_0606].";
                SQlStr = SQlStr + "dbo.C_MEASUREORDER(NoLock) ";
                SQlStr = SQlStr + "Where ";
                SQlStr = SQlStr + "FDate>='" + StartDatePicker.Value.ToShortDateString() + "' And FDate <='" + EndDatePicker.Value.ToShortDateString() + "'";
                SQlStr = SQlStr + " And FAccountBookID = " + SessionState.PageIndex + " ;";

                DW_conn = new SqlConnection(DW_STR_Sql);
                try {
                    DW_conn.Open();
                    DW_cmd = new SqlCommand(SQlStr, DW_conn);
                    DW_cmd.ExecuteNonQuery();
                } finally {
                    if (DW_conn != null) ((IDisposable)DW_conn).Dispose();
                }

                SQlStr = "Insert Into C_MONEYORDER ";
                SQlStr = SQlStr + "Select * From [10.16.60.3\\k3CLOUD].[Cloud2_0606].dbo.C_MONEYORDER(NoLock) ";
                SQlStr = SQlStr + "Where ";
                SQlStr = SQlStr + "FDate>='" + StartDatePicker.Value.ToShortDateString() + "' And FDate <='" + EndDatePicker.Value.ToShortDateString() + "'";
                SQlStr = SQlStr + " And FAccountBookID = " + SessionState.PageIndex + " ;";

                DW_conn = new SqlConnection(DW_STR_Sql);
                try {
                    DW_conn.Open();
                    DW_cmd = new SqlCommand(SQlStr, DW_conn);
                    DW_cmd.ExecuteNonQuery();
                } finally {
                    if (DW_conn != null) ((IDisposable)DW_conn).Dispose();
                }

                SQlStr = "Insert Into ";
                SQlStr = SQlStr + "C_PURCHASEORDER ";
                SQlStr = SQlStr + "Select ";
                SQlStr = SQlStr + "* ";
                SQlStr = SQlStr + "From ";
                SQlStr = SQlStr + "[10.16.60.3\\k3CLOUD].";
                SQlStr = SQlStr + "[Cloud2_0606].";
                SQlStr = SQlStr + "dbo.C_PURCHASEORDER(NoLock) ";
                SQlStr = SQlStr + "Where ";
                SQlStr = SQlStr + "FDate>='" + StartDatePicker.Value.ToShortDateString() + "' And FDate <='" + EndDatePicker.Value.ToShortDateString() + "'";
                // Purchase orders are copied only when FDocumentStatus is 'C' and FCancelStatus is
                // 'A', on top of the date and account book filters the other two copies use.
                SQlStr = SQlStr + " And FDocumentStatus = 'C'";
                SQlStr = SQlStr + " And FCancelStatus = 'A'";
                SQlStr = SQlStr + " And FAccountBookID = " + SessionState.PageIndex + " ;";

                DW_conn = new SqlConnection(DW_STR_Sql);
                try {
                    DW_conn.Open();
                    DW_cmd = new SqlCommand(SQlStr, DW_conn);
                    DW_cmd.ExecuteNonQuery();
                } finally {
                    if (DW_conn != null) ((IDisposable)DW_conn).Dispose();
                }

                StatusTextBox.Text = "已经完成数据写入";
            }
            else if (SyncRadio.Checked == true)
            {
                // Sync mode builds exactly the same UPDATE as Update mode for each ticked row.
                // Only the status messages differ.
                for (i = 1; i <= 42; i++)
                {
                    if (TableGrid.Cell(i, 1).Text == "2")
                    {
                        StatusTextBox.Text = "数据同步：" + TableGrid.Cell(i, 2).Text;
                        StatusTextBox.Refresh();
                        switch (TableGrid.Cell(i, 3).Text)
                        {
                            case "pk":
                                SQlStr = "Update " + TableGrid.Cell(i, 2).Text + " Set " + TableGrid.Cell(i, 3).Text + " = " + SessionState.PageIndex + " Where FDate>='" + StartDatePicker.Value.ToShortDateString() + "'  And FDate <='" + EndDatePicker.Value.ToShortDateString() + "'  ";
                                break;
                            case "FID":
                                SQlStr = "Update " + TableGrid.Cell(i, 2).Text + " Set " + TableGrid.Cell(i, 3).Text + " = " + SessionState.PageIndex + " Where FDate>='" + StartDatePicker.Value.ToShortDateString() + "'  And FDate <='" + EndDatePicker.Value.ToShortDateString() + "'  ";
                                break;
                            case "FVoucherID":
                                SQlStr = "Update " + TableGrid.Cell(i, 2).Text + " Set " + TableGrid.Cell(i, 3).Text + " = " + SessionState.PageIndex + " Where FDate>='" + StartDatePicker.Value.ToShortDateString() + "'  And FDate <='" + EndDatePicker.Value.ToShortDateString() + "'  ";
                                break;
                            default:
                                SQlStr = "Update " + TableGrid.Cell(i, 2).Text + " Set " + TableGrid.Cell(i, 3).Text + " = " + SessionState.PageIndex + " Where FDate>='" + StartDatePicker.Value.ToShortDateString() + "' And FDate <='" + EndDatePicker.Value.ToShortDateString() + "'  ";
                                break;
                        }

                        DW_conn = new SqlConnection(DW_STR_Sql);
                        try {
                            DW_conn.Open();
                            DW_cmd = new SqlCommand(SQlStr, DW_conn);
                            DW_cmd.ExecuteNonQuery();
                        } finally {
                            if (DW_conn != null) ((IDisposable)DW_conn).Dispose();
                        }
                    }
                }

                StatusTextBox.Text = "已经完成数据同步";
            }
        }

        /// <summary>
        /// components is null here, so only the base Dispose runs, and it disposes the child
        /// controls added in InitializeComponent.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places every control and wires OkButton to cmd_确定_Click, ExitButton to
        /// Frmdataupdate_Close, and the form's Load to Frmdataupdate_Load. All radios are added
        /// directly to the form, so they form one mutually exclusive group, and none is set
        /// Checked. Both date pickers use the Short format, so their CustomFormat is not applied.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Frmdataupdate));
            this.OperateRadio = new System.Windows.Forms.RadioButton();
            this.UpdateRadio = new System.Windows.Forms.RadioButton();
            this.WriteRadio = new System.Windows.Forms.RadioButton();
            this.TableGrid = new FlexCell.Grid();
            this.OkButton = new System.Windows.Forms.Button();
            this.ExitButton = new System.Windows.Forms.Button();
            this.StatusTextBox = new System.Windows.Forms.TextBox();
            this.SyncRadio = new System.Windows.Forms.RadioButton();
            this.EndDatePicker = new System.Windows.Forms.DateTimePicker();
            this.ToLabel = new System.Windows.Forms.Label();
            this.StartDatePicker = new System.Windows.Forms.DateTimePicker();
            this.FromLabel = new System.Windows.Forms.Label();
            this.AccountLabel = new System.Windows.Forms.Label();
            this.AccountComboBox = new System.Windows.Forms.ComboBox();
            this.VoucherRadio = new System.Windows.Forms.RadioButton();
            this.ReceivePayRadio = new System.Windows.Forms.RadioButton();
            this.ReceiveBillRadio = new System.Windows.Forms.RadioButton();
            this.PayablesRadio = new System.Windows.Forms.RadioButton();
            this.OtherCutRadio = new System.Windows.Forms.RadioButton();
            this.SalesBillRadio = new System.Windows.Forms.RadioButton();
            this.VoucherTempRadio = new System.Windows.Forms.RadioButton();
            this.ExpenseRadio = new System.Windows.Forms.RadioButton();
            this.OrderRadio = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // OperateRadio
            // 
            this.OperateRadio.AutoSize = true;
            this.OperateRadio.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.OperateRadio.Location = new System.Drawing.Point(21, 15);
            this.OperateRadio.Name = "OperateRadio";
            this.OperateRadio.Size = new System.Drawing.Size(130, 20);
            this.OperateRadio.TabIndex = 0;
            this.OperateRadio.TabStop = true;
            this.OperateRadio.Text = "范围外数据操作";
            this.OperateRadio.UseVisualStyleBackColor = true;
            // 
            // UpdateRadio
            // 
            this.UpdateRadio.AutoSize = true;
            this.UpdateRadio.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.UpdateRadio.Location = new System.Drawing.Point(21, 67);
            this.UpdateRadio.Name = "UpdateRadio";
            this.UpdateRadio.Size = new System.Drawing.Size(162, 20);
            this.UpdateRadio.TabIndex = 1;
            this.UpdateRadio.TabStop = true;
            this.UpdateRadio.Text = "范围内数据更新";
            this.UpdateRadio.UseVisualStyleBackColor = true;
            // 
            // WriteRadio
            // 
            this.WriteRadio.AutoSize = true;
            this.WriteRadio.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.WriteRadio.Location = new System.Drawing.Point(21, 93);
            this.WriteRadio.Name = "WriteRadio";
            this.WriteRadio.Size = new System.Drawing.Size(162, 20);
            this.WriteRadio.TabIndex = 2;
            this.WriteRadio.TabStop = true;
            this.WriteRadio.Text = "范围内数据写入";
            this.WriteRadio.UseVisualStyleBackColor = true;
            // 
            // TableGrid
            // 
            this.TableGrid.CheckedImage = null;
            this.TableGrid.DefaultFont = new System.Drawing.Font("宋体", 9F);
            this.TableGrid.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.TableGrid.GridColor = System.Drawing.Color.FromArgb(192, 192, 192);
            ((System.Windows.Forms.Control)this.TableGrid).Location = new System.Drawing.Point(9, 253);
            ((System.Windows.Forms.Control)this.TableGrid).Name = "TableGrid";
            ((System.Windows.Forms.Control)this.TableGrid).Size = new System.Drawing.Size(712, 354);
            ((System.Windows.Forms.Control)this.TableGrid).TabIndex = 3;
            this.TableGrid.UncheckedImage = null;
            // 
            // OkButton
            // 
            this.OkButton.Location = new System.Drawing.Point(173, 645);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(130, 28);
            this.OkButton.TabIndex = 4;
            this.OkButton.Tag = "确定";
            this.OkButton.Text = "确定";
            this.OkButton.UseVisualStyleBackColor = true;
            this.OkButton.Click += new System.EventHandler(this.cmd_确定_Click);
            // 
            // ExitButton
            // 
            this.ExitButton.Location = new System.Drawing.Point(423, 645);
            this.ExitButton.Name = "ExitButton";
            this.ExitButton.Size = new System.Drawing.Size(130, 28);
            this.ExitButton.TabIndex = 5;
            this.ExitButton.Tag = "退出";
            this.ExitButton.Text = "退出";
            this.ExitButton.UseVisualStyleBackColor = true;
            this.ExitButton.Click += new System.EventHandler(this.Frmdataupdate_Close);
            // 
            // StatusTextBox
            // 
            this.StatusTextBox.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.StatusTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.StatusTextBox.Enabled = false;
            this.StatusTextBox.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.StatusTextBox.Location = new System.Drawing.Point(12, 613);
            this.StatusTextBox.Name = "StatusTextBox";
            this.StatusTextBox.Size = new System.Drawing.Size(709, 26);
            this.StatusTextBox.TabIndex = 6;
            this.StatusTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // SyncRadio
            // 
            this.SyncRadio.AutoSize = true;
            this.SyncRadio.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.SyncRadio.Location = new System.Drawing.Point(21, 41);
            this.SyncRadio.Name = "SyncRadio";
            this.SyncRadio.Size = new System.Drawing.Size(162, 20);
            this.SyncRadio.TabIndex = 7;
            this.SyncRadio.TabStop = true;
            this.SyncRadio.Text = "范围内数据同步";
            this.SyncRadio.UseVisualStyleBackColor = true;
            // 
            // EndDatePicker
            // 
            this.EndDatePicker.CustomFormat = "yyyy-MM-dd";
            this.EndDatePicker.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.EndDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.EndDatePicker.Location = new System.Drawing.Point(433, 6);
            this.EndDatePicker.Name = "EndDatePicker";
            this.EndDatePicker.ShowUpDown = true;
            this.EndDatePicker.Size = new System.Drawing.Size(109, 26);
            this.EndDatePicker.TabIndex = 233;
            // 
            // ToLabel
            // 
            this.ToLabel.AutoSize = true;
            this.ToLabel.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ToLabel.Location = new System.Drawing.Point(403, 11);
            this.ToLabel.Name = "ToLabel";
            this.ToLabel.Size = new System.Drawing.Size(24, 16);
            this.ToLabel.TabIndex = 232;
            this.ToLabel.Text = "至";
            // 
            // StartDatePicker
            // 
            this.StartDatePicker.CustomFormat = "yyyy-MM-dd";
            this.StartDatePicker.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.StartDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.StartDatePicker.Location = new System.Drawing.Point(285, 6);
            this.StartDatePicker.Name = "StartDatePicker";
            this.StartDatePicker.ShowUpDown = true;
            this.StartDatePicker.Size = new System.Drawing.Size(109, 26);
            this.StartDatePicker.TabIndex = 231;
            // 
            // FromLabel
            // 
            this.FromLabel.AutoSize = true;
            this.FromLabel.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FromLabel.Location = new System.Drawing.Point(196, 11);
            this.FromLabel.Name = "FromLabel";
            this.FromLabel.Size = new System.Drawing.Size(88, 16);
            this.FromLabel.TabIndex = 230;
            this.FromLabel.Text = "日期范围：";
            // 
            // AccountLabel
            // 
            this.AccountLabel.AutoSize = true;
            this.AccountLabel.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.AccountLabel.Location = new System.Drawing.Point(196, 47);
            this.AccountLabel.Name = "AccountLabel";
            this.AccountLabel.Size = new System.Drawing.Size(88, 16);
            this.AccountLabel.TabIndex = 234;
            this.AccountLabel.Text = "选择账套：";
            // 
            // AccountComboBox
            // 
            this.AccountComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.AccountComboBox.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.AccountComboBox.FormattingEnabled = true;
            this.AccountComboBox.Location = new System.Drawing.Point(285, 44);
            this.AccountComboBox.Name = "AccountComboBox";
            this.AccountComboBox.Size = new System.Drawing.Size(436, 24);
            this.AccountComboBox.TabIndex = 237;
            // 
            // VoucherRadio
            // 
            this.VoucherRadio.AutoSize = true;
            this.VoucherRadio.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.VoucherRadio.Location = new System.Drawing.Point(21, 119);
            this.VoucherRadio.Name = "VoucherRadio";
            this.VoucherRadio.Size = new System.Drawing.Size(322, 20);
            this.VoucherRadio.TabIndex = 238;
            this.VoucherRadio.TabStop = true;
            this.VoucherRadio.Text = "凭证同步";
            this.VoucherRadio.UseVisualStyleBackColor = true;
            // 
            // ReceivePayRadio
            // 
            this.ReceivePayRadio.AutoSize = true;
            this.ReceivePayRadio.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ReceivePayRadio.Location = new System.Drawing.Point(21, 145);
            this.ReceivePayRadio.Name = "ReceivePayRadio";
            this.ReceivePayRadio.Size = new System.Drawing.Size(322, 20);
            this.ReceivePayRadio.TabIndex = 239;
            this.ReceivePayRadio.TabStop = true;
            this.ReceivePayRadio.Text = "收付款单同步";
            this.ReceivePayRadio.UseVisualStyleBackColor = true;
            // 
            // ReceiveBillRadio
            // 
            this.ReceiveBillRadio.AutoSize = true;
            this.ReceiveBillRadio.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ReceiveBillRadio.Location = new System.Drawing.Point(21, 171);
            this.ReceiveBillRadio.Name = "ReceiveBillRadio";
            this.ReceiveBillRadio.Size = new System.Drawing.Size(226, 20);
            this.ReceiveBillRadio.TabIndex = 240;
            this.ReceiveBillRadio.TabStop = true;
            this.ReceiveBillRadio.Text = "退款单同步";
            this.ReceiveBillRadio.UseVisualStyleBackColor = true;
            // 
            // PayablesRadio
            // 
            this.PayablesRadio.AutoSize = true;
            this.PayablesRadio.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.PayablesRadio.Location = new System.Drawing.Point(21, 197);
            this.PayablesRadio.Name = "PayablesRadio";
            this.PayablesRadio.Size = new System.Drawing.Size(226, 20);
            this.PayablesRadio.TabIndex = 241;
            this.PayablesRadio.TabStop = true;
            this.PayablesRadio.Text = "应付单同步";
            this.PayablesRadio.UseVisualStyleBackColor = true;
            // 
            // OtherCutRadio
            // 
            this.OtherCutRadio.AutoSize = true;
            this.OtherCutRadio.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.OtherCutRadio.Location = new System.Drawing.Point(406, 93);
            this.OtherCutRadio.Name = "OtherCutRadio";
            this.OtherCutRadio.Size = new System.Drawing.Size(194, 20);
            this.OtherCutRadio.TabIndex = 242;
            this.OtherCutRadio.TabStop = true;
            this.OtherCutRadio.Text = "其他核销同步";
            this.OtherCutRadio.UseVisualStyleBackColor = true;
            // 
            // SalesBillRadio
            // 
            this.SalesBillRadio.AutoSize = true;
            this.SalesBillRadio.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.SalesBillRadio.Location = new System.Drawing.Point(406, 119);
            this.SalesBillRadio.Name = "SalesBillRadio";
            this.SalesBillRadio.Size = new System.Drawing.Size(226, 20);
            this.SalesBillRadio.TabIndex = 243;
            this.SalesBillRadio.TabStop = true;
            this.SalesBillRadio.Text = "销售单据同步";
            this.SalesBillRadio.UseVisualStyleBackColor = true;
            // 
            // VoucherTempRadio
            // 
            this.VoucherTempRadio.AutoSize = true;
            this.VoucherTempRadio.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.VoucherTempRadio.Location = new System.Drawing.Point(406, 145);
            this.VoucherTempRadio.Name = "VoucherTempRadio";
            this.VoucherTempRadio.Size = new System.Drawing.Size(194, 20);
            this.VoucherTempRadio.TabIndex = 244;
            this.VoucherTempRadio.TabStop = true;
            this.VoucherTempRadio.Text = "暂存凭证同步";
            this.VoucherTempRadio.UseVisualStyleBackColor = true;
            // 
            // ExpenseRadio
            // 
            this.ExpenseRadio.AutoSize = true;
            this.ExpenseRadio.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ExpenseRadio.Location = new System.Drawing.Point(406, 171);
            this.ExpenseRadio.Name = "ExpenseRadio";
            this.ExpenseRadio.Size = new System.Drawing.Size(226, 20);
            this.ExpenseRadio.TabIndex = 245;
            this.ExpenseRadio.TabStop = true;
            this.ExpenseRadio.Text = "费用报销同步";
            this.ExpenseRadio.UseVisualStyleBackColor = true;
            // 
            // OrderRadio
            // 
            this.OrderRadio.AutoSize = true;
            this.OrderRadio.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.OrderRadio.Location = new System.Drawing.Point(406, 197);
            this.OrderRadio.Name = "OrderRadio";
            this.OrderRadio.Size = new System.Drawing.Size(330, 20);
            this.OrderRadio.TabIndex = 246;
            this.OrderRadio.Text = "业务订单同步";
            this.OrderRadio.UseVisualStyleBackColor = true;
            // 
            // Frmdataupdate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(736, 677);
            this.Controls.Add(this.OrderRadio);
            this.Controls.Add(this.ExpenseRadio);
            this.Controls.Add(this.VoucherTempRadio);
            this.Controls.Add(this.SalesBillRadio);
            this.Controls.Add(this.OtherCutRadio);
            this.Controls.Add(this.PayablesRadio);
            this.Controls.Add(this.ReceiveBillRadio);
            this.Controls.Add(this.ReceivePayRadio);
            this.Controls.Add(this.VoucherRadio);
            this.Controls.Add(this.AccountComboBox);
            this.Controls.Add(this.AccountLabel);
            this.Controls.Add(this.EndDatePicker);
            this.Controls.Add(this.ToLabel);
            this.Controls.Add(this.StartDatePicker);
            this.Controls.Add(this.FromLabel);
            this.Controls.Add(this.SyncRadio);
            this.Controls.Add(this.StatusTextBox);
            this.Controls.Add(this.ExitButton);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.TableGrid);
            this.Controls.Add(this.WriteRadio);
            this.Controls.Add(this.UpdateRadio);
            this.Controls.Add(this.OperateRadio);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Frmdataupdate";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "数据更新";
            this.Load += new System.EventHandler(this.Frmdataupdate_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
