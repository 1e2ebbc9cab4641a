/*
 * Lets the user pick a data file, lists the tables it contains and previews the chosen one,
 * passing the results through static SessionState fields. Browsing puts the chosen path into the
 * text box, builds a connection string from the file's extension and fills the combo box with
 * table names read from the schema. Each change of table selection runs a query into a fresh
 * DataSet shown in the read-only grid. OK records the selected table name in
 * SessionState.ClientVersion and clears SessionState.Cancelled. Exit sets Cancelled, so callers
 * should read Cancelled after the form closes.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Data.OleDb;
using App.Records;

namespace K3Cloud数据接口
{
    public class FrmOpenA : Form
    {
        #region Default Instance

        /// <summary>
        /// Shared instance returned by Default; it is created on first read of Default.
        /// </summary>
        private static FrmOpenA defaultInstance;
        private static void OnDefaultInstanceClosed(object e, System.Windows.Forms.FormClosedEventArgs o)
        {
            // Clearing the field on close means the next read of Default builds a new form instead
            // of handing back the closed one.
            defaultInstance = null;
        }
        public static FrmOpenA Default
        {
            get
            {
                if (defaultInstance == null)
                {
                    defaultInstance = new FrmOpenA();
                    // Only instances created through this getter get the close handler that resets
                    // the shared field.
                    defaultInstance.FormClosed += new System.Windows.Forms.FormClosedEventHandler(OnDefaultInstanceClosed);
                }

                return defaultInstance;
            }
            set
            {
                defaultInstance = value;
            }
        }
        #endregion
        public FrmOpenA()
        {
            components = null;
            InitializeComponent();
            if (defaultInstance == null)
                defaultInstance = this;
        }

        /// <summary>
        /// Lives only while BOpen_Click lists tables; row loading opens its own connection.
        /// </summary>
        private OleDbConnection connection;
        /// <summary>
        /// Replaced with a new DataSet on every table selection.
        /// </summary>
        private DataSet dataSet;
        #region VB .NET Conversion Stuff

        private System.ComponentModel.Container components;
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
        internal System.Windows.Forms.OpenFileDialog openFileDialog;
        internal System.Windows.Forms.TextBox filePathTextBox;
        internal System.Windows.Forms.ComboBox tableComboBox;
        internal System.Windows.Forms.Button browseButton;
        internal System.Windows.Forms.Button okButton;
        internal System.Windows.Forms.Button exitButton;
        internal System.Windows.Forms.DataGridView dataGridView;
        internal System.Windows.Forms.Label filePathLabel;
        internal System.Windows.Forms.Label tableLabel;
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.filePathTextBox = new System.Windows.Forms.TextBox();
            this.tableComboBox = new System.Windows.Forms.ComboBox();
            this.browseButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.exitButton = new System.Windows.Forms.Button();
            this.dataGridView = new System.Windows.Forms.DataGridView();
            this.filePathLabel = new System.Windows.Forms.Label();
            this.tableLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            this.openFileDialog.FileName = Resources.StringDecoder.Decode(463176879 ^ 463096755);
            this.filePathTextBox.Location = new System.Drawing.Point(101, 14);
            this.filePathTextBox.Name = Resources.StringDecoder.Decode(951930285 ^ 951878291);
            this.filePathTextBox.Size = new System.Drawing.Size(868, 21);
            this.filePathTextBox.TabIndex = 0;
            this.tableComboBox.FormattingEnabled = true;
            this.tableComboBox.Location = new System.Drawing.Point(101, 44);
            this.tableComboBox.Name = Resources.StringDecoder.Decode(1264330365 ^ 1264375935);
            this.tableComboBox.Size = new System.Drawing.Size(868, 20);
            this.tableComboBox.TabIndex = 1;
            this.tableComboBox.SelectedIndexChanged += new System.EventHandler(this.cb_SelectedIndexChanged);
            this.browseButton.Location = new System.Drawing.Point(975, 14);
            this.browseButton.Name = Resources.StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952975965);
            this.browseButton.Size = new System.Drawing.Size(38, 19);
            this.browseButton.TabIndex = 2;
            this.browseButton.Text = Resources.StringDecoder.Decode(760075001 >> 2 ^ 189971416);
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.BOpen_Click);
            this.okButton.Location = new System.Drawing.Point(386, 81);
            this.okButton.Name = Resources.StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275134103);
            this.okButton.Size = new System.Drawing.Size(61, 20);
            this.okButton.TabIndex = 3;
            this.okButton.Text = Resources.StringDecoder.Decode(-1461891257 ^ -1461865795);
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.BOk_Click);
            this.exitButton.Location = new System.Drawing.Point(598, 81);
            this.exitButton.Name = Resources.StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511195970);
            this.exitButton.Size = new System.Drawing.Size(54, 19);
            this.exitButton.TabIndex = 4;
            this.exitButton.Text = Resources.StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149373263);
            this.exitButton.UseVisualStyleBackColor = true;
            this.exitButton.Click += new System.EventHandler(this.Bexit_Click);
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridView.Location = new System.Drawing.Point(12, 117);
            this.dataGridView.Name = Resources.StringDecoder.Decode(-1401177042 ^ -1401261230);
            this.dataGridView.ReadOnly = true;
            this.dataGridView.RowTemplate.Height = 23;
            this.dataGridView.Size = new System.Drawing.Size(1001, 467);
            this.dataGridView.TabIndex = 5;
            this.dataGridView.RowStateChanged += new System.Windows.Forms.DataGridViewRowStateChangedEventHandler(this.DataGridView1_RowStateChanged);
            this.filePathLabel.AutoSize = true;
            this.filePathLabel.Location = new System.Drawing.Point(12, 17);
            this.filePathLabel.Name = Resources.StringDecoder.Decode(437428798 ^ 437411646);
            this.filePathLabel.Size = new System.Drawing.Size(83, 12);
            this.filePathLabel.TabIndex = 6;
            this.filePathLabel.Text = Resources.StringDecoder.Decode(1050486580 ^ 1050470574);
            this.tableLabel.AutoSize = true;
            this.tableLabel.Location = new System.Drawing.Point(13, 52);
            this.tableLabel.Name = Resources.StringDecoder.Decode(2131130859 << 2 ^ -65463898);
            this.tableLabel.Size = new System.Drawing.Size(65, 12);
            this.tableLabel.TabIndex = 7;
            this.tableLabel.Text = Resources.StringDecoder.Decode(-758617702 ^ -758536662);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 12.0f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1025, 596);
            this.Controls.Add(this.tableLabel);
            this.Controls.Add(this.filePathLabel);
            this.Controls.Add(this.dataGridView);
            this.Controls.Add(this.exitButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.browseButton);
            this.Controls.Add(this.tableComboBox);
            this.Controls.Add(this.filePathTextBox);
            this.Name = Resources.StringDecoder.Decode(936446317 << 2 ^ -549066230);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = Resources.StringDecoder.Decode(990159936 >> 6 ^ 15588675);
            this.Load += new System.EventHandler(this.FrmOpenA_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        #region Event Methods
        public void BOk_Click(object sender, System.EventArgs e)
        {
            // Takes the combo box text, so any text typed into the box is stored as well as a
            // selected item.
            SessionState.ClientVersion = tableComboBox.Text;
            SessionState.Cancelled = false;
            Close();
        }

        public void Bexit_Click(object sender, System.EventArgs e)
        {
            SessionState.Cancelled = true;
            Close();
        }

        public void BOpen_Click(object sender, System.EventArgs e)
        {
            openFileDialog.Filter = Resources.StringDecoder.Decode(-1804364295 ^ -1804445313);
            openFileDialog.FileName = Resources.StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100636237);
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                SessionState.MachineName = openFileDialog.FileName; //获得文件路径 
                // If the separator is absent, LastIndexOf gives -1 and -1 + 1 = 0, so the whole
                // path is kept; the extension line below follows the same rule.
                SessionState.SessionToken = SessionState.MachineName.Substring(SessionState.MachineName.LastIndexOf(Resources.StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623854576)) + 1); //获取文件名，不带路径 
                SessionState.UserDisplayName = SessionState.MachineName.Substring(SessionState.MachineName.LastIndexOf(Resources.StringDecoder.Decode(463176879 ^ 463173733)) + 1); //获取文件扩展名 
                filePathTextBox.Text = SessionState.MachineName;
                SessionState.GroupColumn = SessionState.MachineName;
                // Upper-cased before it is compared with the two recognised values.
                string extension = SessionState.UserDisplayName.ToUpper();
                // Each recognised extension wraps the path in its own prefix and suffix to form
                // the OleDb connection string used here and in cb_SelectedIndexChanged.
                if (extension == Resources.StringDecoder.Decode(1787225619 ^ 1787243265))
                {
                    SessionState.ServerVersion = Resources.StringDecoder.Decode(unchecked(-(718374578)) ^ -718293914) + SessionState.MachineName + Resources.StringDecoder.Decode(-1944616155 ^ -1944695123);
                }
                else if (extension == Resources.StringDecoder.Decode(1922514242 ^ 1922494558))
                {
                    SessionState.ServerVersion = Resources.StringDecoder.Decode(1740485071 ^ 1740405763) + SessionState.MachineName + Resources.StringDecoder.Decode(564799343 ^ 564914497);
                }
                else
                {
                    // An unrecognised extension sets Cancelled and returns early. The combo box
                    // and grid keep whatever they showed before.
                    SessionState.ServerVersion = "";
                    connection = null;
                    SessionState.Cancelled = true;
                    return;
                }
                connection = new System.Data.OleDb.OleDbConnection(SessionState.ServerVersion);
                connection.Open();
                // The restriction array follows the Tables schema order of catalog, schema, table
                // name and table type, so only the fourth value, the table type, is restricted.
                SessionState.ItemTable = connection.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, new object[] { null, null, null, Resources.StringDecoder.Decode(565976776 ^ 566087868) });
                SessionState.ItemRows = SessionState.ItemTable.Select(Resources.StringDecoder.Decode(~-1307809919 ^ 1307727612));
                tableComboBox.Items.Clear();
                // Setting SelectedIndex to 0 below raises SelectedIndexChanged, which loads the
                // first table at once. ServerVersion is already set by that point.
                for (int j = 0; j <= SessionState.ItemRows.Length - 1; j++)
                {
                    tableComboBox.Items.Add(SessionState.ItemRows[j][Resources.StringDecoder.Decode(1513663460 ^ 1513710932)].ToString());
                }
                if (tableComboBox.Items.Count > 0)
                    tableComboBox.SelectedIndex = 0;
                // Row loading does not need this connection, because cb_SelectedIndexChanged opens
                // its own from ServerVersion.
                connection.Close();
                connection = null;
                SessionState.ItemTable.Dispose();
                SessionState.ItemRows = null;
            }
        }

        public void cb_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                // A null SelectedItem throws here, and the exception is reported through the
                // message box below.
                string str = tableComboBox.SelectedItem.ToString();
                dataSet = new DataSet();
                if (dataSet.Tables.Contains(str))
                {
                    dataGridView.DataSource = dataSet.Tables[str];
                    return;
                }
                using (System.Data.OleDb.OleDbConnection cnn = new OleDbConnection(SessionState.ServerVersion))
                {
                    cnn.Open();
                    // The query text is formed by replacing a placeholder with the table name
                    // exactly as listed, without quoting.
                    string text = Resources.StringDecoder.Decode(-936252426 ^ -936368834).Replace(Resources.StringDecoder.Decode(1506986634 ^ 1507001736), str);
                    using (System.Data.OleDb.OleDbDataAdapter oada = new OleDbDataAdapter(text, cnn))
                    {
                        oada.Fill(dataSet, str);
                        // Tables[0] is the table just filled, because the DataSet was created
                        // empty above.
                        SessionState.RowCount = dataSet.Tables[0].Rows.Count;
                        dataGridView.DataSource = dataSet.Tables[str];
                        dataGridView.Columns[0].Width = 200;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any open, query or binding failure is shown to the user and the grid keeps its
                // previous contents.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
        public void DataGridView1_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            // Numbers row headers from one, so the row at index 0 shows "1".
            e.Row.HeaderCell.Value = (e.Row.Index + 1).ToString();
        }

        public void FrmOpenA_Load(object sender, System.EventArgs e)
        {
        }
        #endregion
    }
}
