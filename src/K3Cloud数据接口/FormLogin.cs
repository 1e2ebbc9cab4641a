using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.InteropServices;
using ADODB;
using App.Records;
using StringDecoder = Resources.StringDecoder;

namespace K3Cloud数据接口
{
    public class FormLogin : Form
    {

        #region Default Instance

        private static FormLogin instance;

        public static FormLogin Default
        {
            get
            {
                if (instance == null)
                {
                    instance = new FormLogin();
                    instance.FormClosed += new FormClosedEventHandler(defaultInstance_FormClosed);
                }

                return instance;
            }
            set
            {
                instance = value;
            }
        }

        static void defaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            instance = null;
        }

        #endregion

        #region Construction

        public FormLogin()
            : base()
        {
            InitializeComponent();

            if (instance == null)
                instance = this;
        }

        #endregion

        #region Fields

        private string sGramac;

        public bool LoginSucceeded;

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        #endregion

        #region Methods

        private string m_path(string section, string key, string set)
        {
            // 写 ini 文件
            string b = "";
            long i = 0;
            string path = "";
            int j;
            string Files = "";
            path = new string(' ', 128);
            Files = Directory.GetCurrentDirectory();
            path = set + '\0';
            i = FormLogin.WritePrivateProfileString(section, key, path, Files + ".ini");
            b = i.ToString();
            return b;
        }

        private string r_path(string section, string key)
        {
            // 读 ini 文件
            string a = "";
            long i;
            int j = 0;
            string path = "";
            StringBuilder temp = new StringBuilder(255);
            path = Directory.GetCurrentDirectory();
            i = Convert.ToInt64(FormLogin.GetPrivateProfileString(section, key, "", temp, 128, path + ".ini"));
            a = temp.ToString();
            return a;
        }

        public object ConnectServer()
        {
            Connection cnsql4j;
            string yzm = "";
            cnsql4j = new Connection();

            cnsql4j = new Connection();
            cnsql4j.ConnectionString = "Provider=SQLOLEDB.1;Password=" + serverTextBox.Text + "ql;User ID=";
            cnsql4j.Open("", "", "", -1);
            Recordset rdsql4j = new Recordset();
            rdsql4j.Open("select svalue from t_blog where skey = 'ɳɳyœ'", cnsql4j, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);

            yzm = Convert.ToString(rdsql4j.Fields[StringDecoder.urBtFrITOD(446273902 ^ 446265044)].Value);
            rdsql4j.Close();
            cnsql4j.Close();

            // 连接数据库
            cnsql4j.ConnectionString = "Provider=SQLOLEDB.1;Persist Security Info=True;Password=" + serverTextBox.Text + "ql;User ID=SQL;Initial Catalog=" + yzm;
            cnsql4j.Open("", "", "", -1);

            // 获取账套信息
            accountComboBox.Items.Clear();
            rdsql4j.Open("SELECT * FROM T_ACCOUNTS ORDER BY  FACCTNO", cnsql4j, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);
            while (!rdsql4j.EOF)
            {
                accountComboBox.Items.Add(rdsql4j.Fields["FACCTNO"].Value + "|" + rdsql4j.Fields["FCHN"].Value + "|" + rdsql4j.Fields["FIP"].Value + "|" + rdsql4j.Fields["FDB"].Value);
                rdsql4j.MoveNext();
            }
            rdsql4j.Close();

            accountComboBox.Text = sGramac;

            cnsql4j = null;
            rdsql4j = null;

            LoginSucceeded = true;

            return null;
        }

        #endregion

        #region Handles

        private void Btn_ConnectServer_Click(object sender, EventArgs e)
        {
            ConnectServer();
        }

        private void Btn_Login_Click(object sender, EventArgs e)
        {
            if (LoginSucceeded)
            {
                string sql;
                string sS6OW = m_path(StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668886528), StringDecoder.urBtFrITOD(-(643147530) ^ -643126984), serverTextBox.Text);
                sS6OW = m_path(StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100576003), StringDecoder.urBtFrITOD(-570659787 ^ -570647061), accountComboBox.Text);
                sS6OW = m_path(StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33190881), StringDecoder.urBtFrITOD(-1375058067 ^ -1375029629), dataCenterComboBox.Text);
                sS6OW = m_path(StringDecoder.urBtFrITOD(1604961519 ^ 1604924753), StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19577764), databaseComboBox.Text);
                sS6OW = m_path(StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952925371), StringDecoder.urBtFrITOD(~-2086189176 ^ 2086160995), userComboBox.Text);


                string UserInfo = accountComboBox.Text;
                string[] aUserInfo;
                string AcctID;
                SqlConnection conn;
                SqlCommand Cmd;
                SqlDataReader sdr;
                aUserInfo = UserInfo.Split('|');
                AcctID = aUserInfo[2];
                SessionState.ExportPath = aUserInfo[3];
                SessionState.BarcodeValue = StringDecoder.urBtFrITOD(-1770644296 ^ -1770589534) + serverTextBox.Text + StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487520924) + AcctID;

                SessionState.ModuleCode = userComboBox.Text;
                SessionState.CompanyCode = accountComboBox.Text;
                SessionState.StatusText = dataCenterComboBox.Text;
                SessionState.CompanyName = dataCenterComboBox.Text.Substring(0, dataCenterComboBox.Text.IndexOf(StringDecoder.urBtFrITOD(463176879 ^ 463173075)));
                SessionState.ProductCode = databaseComboBox.Text;
                SessionState.ReportTitle = passwordTextBox.Text;
                SessionState.SerialNumber = SessionState.BarcodeValue;
                SessionState.BarcodeValue = SessionState.BarcodeValue.Substring(SessionState.SerialNumber.IndexOf(StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264214805)) - 1);
                SessionState.StatusText = dataCenterComboBox.Text;
                conn = new SqlConnection(SessionState.BarcodeValue);
                try
                {
                    conn.Open();
                    sql = StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895260310);
                    sql = sql + StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138922516) + userComboBox.Text + StringDecoder.urBtFrITOD(245029868 ^ 244984074);
                    Cmd = new SqlCommand(sql, conn);
                    sdr = Cmd.ExecuteReader();
                    sdr.Read();
                    if (passwordTextBox.Text == Convert.ToString(sdr[StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19577674)]))
                    {
                    }
                    else
                    {
                        MessageBox.Show(StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222224762), StringDecoder.urBtFrITOD(-1482642865 ^ -1482642837), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        sdr.Close();
                        return;
                    }
                    sdr.Close();
                    Cmd.Dispose();
                }
                finally
                {
                    if (conn is object)
                        conn.Dispose();
                }


                this.Close();
            }
        }

        private void Cbo_Accounts_SelectedIndexChanged(object sender, EventArgs e)
        {
            string UserInfo = accountComboBox.Text;
            string ShowName;
            string[] aUserInfo;
            SqlConnection conn;
            string StrUp;
            SqlCommand Cmd;
            SqlDataReader sdr;

            aUserInfo = UserInfo.Split('|');
            ShowName = aUserInfo[2];
            SessionState.ExportPath = aUserInfo[3];
            SessionState.BarcodeValue = StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454473626) + serverTextBox.Text + StringDecoder.urBtFrITOD(-1384095688 ^ -1384083458) + ShowName;
            SessionState.SerialNumber = SessionState.BarcodeValue;
            SessionState.BarcodeValue = SessionState.BarcodeValue.Substring(SessionState.SerialNumber.IndexOf(StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551410231)) - 1);

            conn = new SqlConnection(SessionState.BarcodeValue);
            try
            {
                conn.Open();
                StrUp = StringDecoder.urBtFrITOD(-1375058067 ^ -1375030159);
                StrUp += StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626328033);
                StrUp += StringDecoder.urBtFrITOD(unchecked(-(224897777)) ^ -224878255);
                StrUp += StringDecoder.urBtFrITOD(~-2086189176 ^ 2086161625);
                StrUp += StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626327811);
                StrUp += StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24592032);
                Cmd = new SqlCommand(StrUp, conn);
                Cmd.ExecuteNonQuery();

                dataCenterComboBox.Items.Clear();
                dataCenterComboBox.Text = "";
                StrUp = StringDecoder.urBtFrITOD(-936252426 ^ -936304980);
                Cmd.CommandText = StrUp;
                sdr = Cmd.ExecuteReader();

                while (sdr.Read())
                {
                    dataCenterComboBox.Items.Add(sdr["FWorkNo"] + StringDecoder.urBtFrITOD(-853083340 ^ -853145016) + sdr["FWorkName"]);
                }
                sdr.Close();

                databaseComboBox.Items.Clear();
                databaseComboBox.Text = "";
                StrUp = StringDecoder.urBtFrITOD(-982309192 ^ -982265836);
                Cmd.CommandText = StrUp;
                sdr = Cmd.ExecuteReader();

                while (sdr.Read())
                {
                    databaseComboBox.Items.Add(sdr["FOrgId"] + StringDecoder.urBtFrITOD(1651179206 ^ 1651118010) + sdr["FForOrgName"]);
                }
                sdr.Close();

                StrUp = StringDecoder.urBtFrITOD(1411227564 ^ 1411213408);
                StrUp += StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264216323);
                StrUp += StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100573705);
                Cmd.CommandText = StrUp;
                Cmd.ExecuteNonQuery();
            }
            finally
            {
                if (conn is object)
                    conn.Dispose();
            }

        }

        private void Cbo_DataCenter_SelectedIndexChanged(object sender, EventArgs e)
        {
            string UserInfo = accountComboBox.Text;
            string ShowName;
            string[] aUserInfo;
            SqlConnection conn;
            string StrUp;
            SqlCommand Cmd;
            SqlDataReader sdr;

            aUserInfo = UserInfo.Split('|');
            ShowName = aUserInfo[2];
            SessionState.ExportPath = aUserInfo[3];
            SessionState.BarcodeValue = StringDecoder.urBtFrITOD(1321775076 ^ 1321746942) + serverTextBox.Text + StringDecoder.urBtFrITOD(936446317 << 2 ^ -549139854) + ShowName;
            SessionState.SerialNumber = SessionState.BarcodeValue;
            SessionState.BarcodeValue = SessionState.BarcodeValue.Substring(SessionState.SerialNumber.IndexOf(StringDecoder.urBtFrITOD(-936252426 ^ -936306230)) - 1);

            databaseComboBox.Items.Clear();
            databaseComboBox.Text = "";
            StrUp = StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247500786);
            StrUp = StrUp + StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734158576) + dataCenterComboBox.Text.Substring(dataCenterComboBox.Text.IndexOf(StringDecoder.urBtFrITOD(-1223389719 ^ -1223394155)) + 1) + StringDecoder.urBtFrITOD(~971459849 ^ -971487168);
            StrUp += StringDecoder.urBtFrITOD(unchecked(-(643147530)) ^ -643128804);

            conn = new SqlConnection(SessionState.BarcodeValue);
            try
            {
                conn.Open();
                Cmd = new SqlCommand(StrUp, conn);

                sdr = Cmd.ExecuteReader();

                while (sdr.Read())
                {
                    databaseComboBox.Items.Add(sdr["FForOrgNumber"] + StringDecoder.urBtFrITOD(-1014904730 ^ -1014941414) + sdr["FForOrgName"]);
                }
                sdr.Close();
            }
            finally
            {
                if (conn is object)
                    conn.Dispose();
            }


            userComboBox.Items.Clear();
            userComboBox.Text = "";
            StrUp = StringDecoder.urBtFrITOD(463176879 ^ 463175657);
            StrUp += StringDecoder.urBtFrITOD(1612404971 ^ 1612423955);
            StrUp = StrUp + StringDecoder.urBtFrITOD(-1461891257 ^ -1461865687) + dataCenterComboBox.Text.Substring(dataCenterComboBox.Text.IndexOf(StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264214101)) + 1) + StringDecoder.urBtFrITOD(-217439239 ^ -217391303);

            conn = new SqlConnection(SessionState.BarcodeValue);
            try
            {
                conn.Open();
                Cmd = new SqlCommand(StrUp, conn);

                sdr = Cmd.ExecuteReader();

                while (sdr.Read())
                {
                    userComboBox.Items.Add(sdr["FBookNumber"]);
                }
                sdr.Close();
            }
            finally
            {
                if (conn is object)
                    conn.Dispose();
            }

        }

        private void FormLogin_Load(object sender, EventArgs e)
        {
            LoginSucceeded = false;
            string sk = r_path(StringDecoder.urBtFrITOD(unchecked(-(224897777)) ^ -224877391), StringDecoder.urBtFrITOD(-1482642865 ^ -1482663039));
            if (string.IsNullOrEmpty(sk) == true)
            {
                serverTextBox.Text = StringDecoder.urBtFrITOD(-891464673 ^ -891442987);
            }
            else
            {
                serverTextBox.Text = r_path(StringDecoder.urBtFrITOD(2141654226 << 4 ^ -93307746), StringDecoder.urBtFrITOD(unchecked(-(-788213537)) ^ 788258543));
                sGramac = r_path(StringDecoder.urBtFrITOD(1506986634 ^ 1506949940), StringDecoder.urBtFrITOD(-1549443950 ^ -1549423284));
                SessionState.StatusText = r_path(StringDecoder.urBtFrITOD(~-1186437358 ^ 1186425171), StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764880037));
                SessionState.ProductCode = r_path(StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 727806477), StringDecoder.urBtFrITOD(760075001 >> 2 ^ 190023358));
                SessionState.ModuleCode = r_path(StringDecoder.urBtFrITOD(1787225619 ^ 1787172781), StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100575401));

                ConnectServer();
                accountComboBox.Text = sGramac;

                dataCenterComboBox.Text = SessionState.StatusText;
                databaseComboBox.Text = SessionState.ProductCode;
                userComboBox.Text = SessionState.ModuleCode;
            }
        }

        private void Txb_Password_DoubleClick(object sender, EventArgs e)
        {
            SessionState.ModuleCode = userComboBox.Text;
            FrmChangePassWord.Default.ShowDialog();
        }

        private void Txb_Password_KeyPress(object sender, KeyPressEventArgs e)
        {
            this.AcceptButton = null;
            if (e.KeyChar == (char)13)
            {
                loginButton.Focus();
            }
        }

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormLogin));
            connectButton = new Button();
            serverTextBox = new TextBox();
            serverLabel = new Label();
            databaseComboBox = new ComboBox();
            databaseLabel = new Label();
            dataCenterComboBox = new ComboBox();
            dataCenterLabel = new Label();
            passwordTextBox = new TextBox();
            passwordLabel = new Label();
            userLabel = new Label();
            userComboBox = new ComboBox();
            cancelButton = new Button();
            loginButton = new Button();
            accountComboBox = new ComboBox();
            accountLabel = new Label();
            loginGroupBox = new GroupBox();
            loginGroupBox.SuspendLayout();
            SuspendLayout();
            // 
            // connectButton
            // 
            connectButton.Location = new System.Drawing.Point(280, 26);
            connectButton.Name = StringDecoder.urBtFrITOD(-853083340 ^ -853145628);
            connectButton.Size = new System.Drawing.Size(71, 23);
            connectButton.TabIndex = 2;
            connectButton.Text = StringDecoder.urBtFrITOD(-459297281 ^ -459321057);
            connectButton.UseVisualStyleBackColor = true;
            connectButton.Click += new EventHandler(Btn_ConnectServer_Click);
            // 
            // serverTextBox
            // 
            serverTextBox.Location = new System.Drawing.Point(77, 23);
            serverTextBox.Name = StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100574805);
            serverTextBox.Size = new System.Drawing.Size(197, 21);
            serverTextBox.TabIndex = 1;
            // 
            // serverLabel
            // 
            serverLabel.AutoSize = true;
            serverLabel.Location = new System.Drawing.Point(26, 23);
            serverLabel.Margin = new Padding(4, 0, 4, 0);
            serverLabel.Name = StringDecoder.urBtFrITOD(~-2086189176 ^ 2086159735);
            serverLabel.Size = new System.Drawing.Size(41, 12);
            serverLabel.TabIndex = 0;
            serverLabel.Text = StringDecoder.urBtFrITOD(-1644715538 ^ -1644733186);
            // 
            // databaseComboBox
            // 
            databaseComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            databaseComboBox.FormattingEnabled = true;
            databaseComboBox.Location = new System.Drawing.Point(88, 180);
            databaseComboBox.Name = StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 727809705);
            databaseComboBox.Size = new System.Drawing.Size(462, 20);
            databaseComboBox.TabIndex = 29;
            // 
            // databaseLabel
            // 
            databaseLabel.AutoSize = true;
            databaseLabel.Location = new System.Drawing.Point(10, 183);
            databaseLabel.Name = StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247499722);
            databaseLabel.Size = new System.Drawing.Size(65, 12);
            databaseLabel.TabIndex = 28;
            databaseLabel.Text = StringDecoder.urBtFrITOD(1411227564 ^ 1411211926);
            // 
            // dataCenterComboBox
            // 
            dataCenterComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            dataCenterComboBox.FormattingEnabled = true;
            dataCenterComboBox.Location = new System.Drawing.Point(88, 144);
            dataCenterComboBox.Name = StringDecoder.urBtFrITOD(1557292096 ^ 1557305608);
            dataCenterComboBox.Size = new System.Drawing.Size(462, 20);
            dataCenterComboBox.TabIndex = 27;
            dataCenterComboBox.SelectedIndexChanged += new EventHandler(Cbo_DataCenter_SelectedIndexChanged);
            // 
            // dataCenterLabel
            // 
            dataCenterLabel.AutoSize = true;
            dataCenterLabel.Location = new System.Drawing.Point(10, 147);
            dataCenterLabel.Name = StringDecoder.urBtFrITOD(1612404971 ^ 1612424637);
            dataCenterLabel.Size = new System.Drawing.Size(65, 12);
            dataCenterLabel.TabIndex = 26;
            dataCenterLabel.Text = StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883774309);
            // 
            // passwordTextBox
            // 
            passwordTextBox.Location = new System.Drawing.Point(88, 257);
            passwordTextBox.Name = StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643500927);
            passwordTextBox.Size = new System.Drawing.Size(147, 21);
            passwordTextBox.TabIndex = 25;
            passwordTextBox.UseSystemPasswordChar = true;
            passwordTextBox.DoubleClick += new EventHandler(Txb_Password_DoubleClick);
            passwordTextBox.KeyPress += new KeyPressEventHandler(Txb_Password_KeyPress);
            // 
            // passwordLabel
            // 
            passwordLabel.AutoSize = true;
            passwordLabel.Location = new System.Drawing.Point(10, 260);
            passwordLabel.Name = "Label6";
            passwordLabel.Size = new System.Drawing.Size(53, 12);
            passwordLabel.TabIndex = 24;
            passwordLabel.Text = StringDecoder.urBtFrITOD(-549623992 << 4 ^ -204044012);
            // 
            // userLabel
            // 
            userLabel.AutoSize = true;
            userLabel.Location = new System.Drawing.Point(10, 219);
            userLabel.Name = "Label4";
            userLabel.Size = new System.Drawing.Size(53, 12);
            userLabel.TabIndex = 23;
            userLabel.Text = StringDecoder.urBtFrITOD(2141654226 << 4 ^ -93310830);
            userLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // userComboBox
            // 
            userComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            userComboBox.FormattingEnabled = true;
            userComboBox.Location = new System.Drawing.Point(88, 216);
            userComboBox.Name = StringDecoder.urBtFrITOD(1164412270 ^ 1164409040);
            userComboBox.Size = new System.Drawing.Size(151, 20);
            userComboBox.TabIndex = 22;
            // 
            // cancelButton
            // 
            cancelButton.Location = new System.Drawing.Point(314, 306);
            cancelButton.Name = StringDecoder.urBtFrITOD(-549623992 << 4 ^ -204043946);
            cancelButton.Size = new System.Drawing.Size(99, 23);
            cancelButton.TabIndex = 21;
            cancelButton.Text = StringDecoder.urBtFrITOD(-936252426 ^ -936307170);
            cancelButton.UseVisualStyleBackColor = true;
            // 
            // loginButton
            // 
            loginButton.Location = new System.Drawing.Point(120, 306);
            loginButton.Name = StringDecoder.urBtFrITOD(1164412270 ^ 1164408990);
            loginButton.Size = new System.Drawing.Size(99, 23);
            loginButton.TabIndex = 20;
            loginButton.Text = StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695244090);
            loginButton.UseVisualStyleBackColor = true;
            loginButton.Click += new EventHandler(Btn_Login_Click);
            // 
            // accountComboBox
            // 
            accountComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            accountComboBox.FormattingEnabled = true;
            accountComboBox.Location = new System.Drawing.Point(88, 103);
            accountComboBox.Name = "cbo_accounts";
            accountComboBox.Size = new System.Drawing.Size(462, 20);
            accountComboBox.TabIndex = 19;
            accountComboBox.SelectedIndexChanged += new EventHandler(Cbo_Accounts_SelectedIndexChanged);
            // 
            // accountLabel
            // 
            accountLabel.AutoSize = true;
            accountLabel.Location = new System.Drawing.Point(10, 106);
            accountLabel.Name = "Label7";
            accountLabel.Size = new System.Drawing.Size(65, 12);
            accountLabel.TabIndex = 18;
            accountLabel.Text = StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487525192);
            // 
            // loginGroupBox
            // 
            loginGroupBox.Controls.Add(connectButton);
            loginGroupBox.Controls.Add(serverTextBox);
            loginGroupBox.Controls.Add(serverLabel);
            loginGroupBox.Location = new System.Drawing.Point(13, 13);
            loginGroupBox.Margin = new Padding(4);
            loginGroupBox.Name = "GroupBox1";
            loginGroupBox.Padding = new Padding(4);
            loginGroupBox.Size = new System.Drawing.Size(358, 72);
            loginGroupBox.TabIndex = 17;
            loginGroupBox.TabStop = false;
            loginGroupBox.Text = StringDecoder.urBtFrITOD(-958320926 ^ -958279460);
            // 
            // FormLogin
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 12.0f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(562, 341);
            Controls.Add(databaseComboBox);
            Controls.Add(databaseLabel);
            Controls.Add(dataCenterComboBox);
            Controls.Add(dataCenterLabel);
            Controls.Add(passwordTextBox);
            Controls.Add(passwordLabel);
            Controls.Add(userLabel);
            Controls.Add(userComboBox);
            Controls.Add(cancelButton);
            Controls.Add(loginButton);
            Controls.Add(accountComboBox);
            Controls.Add(accountLabel);
            Controls.Add(loginGroupBox);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Name = "FormLogin";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "出入库管理系统";
            Load += new EventHandler(FormLogin_Load);
            loginGroupBox.ResumeLayout(false);
            loginGroupBox.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        internal Button connectButton;
        internal TextBox serverTextBox;
        internal Label serverLabel;
        internal ComboBox databaseComboBox;
        internal Label databaseLabel;
        internal ComboBox dataCenterComboBox;
        internal Label dataCenterLabel;
        internal TextBox passwordTextBox;
        internal Label passwordLabel;
        internal Label userLabel;
        internal ComboBox userComboBox;
        internal Button cancelButton;
        internal Button loginButton;
        internal ComboBox accountComboBox;
        internal Label accountLabel;
        internal GroupBox loginGroupBox;

        #region Ignore

        private IContainer components;

        #endregion
        #endregion
        #endregion
    }
}
