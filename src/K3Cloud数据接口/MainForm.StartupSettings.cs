/*
 * Builds the main form and loads its startup settings. It opens ConfigData.mdb through the Jet OLE
 * DB provider and copies the ServerInfo row into SessionState. For each of the AppImportList,
 * ImportWay, ImportMethod and OperatorTest tables it either applies the stored flag to radio
 * buttons and SessionState or inserts a default row. It then fills text boxes from the
 * ACCOUNTTYPE, CURRENCY and ORGANIZATION rows and runs the license and key calls, whose effect on
 * ColumnWidth and ValidFlags decides the status text and module list. Finally it loads
 * IntSettings2, tries a K3Cloud login and, on success, queries the budget year, period, currency
 * and date range for the pickers.
 */
using Kingdee.BOS.WebApi.Client;
using Microsoft.VisualBasic;
using System;
using System.Data.OleDb;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using App.Records;
using App.IntSettings;
using K3Cloud.Integration;
using KeyParsing;
using LicenseCheck;

namespace K3Cloud数据接口
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// All loading happens inside one try block, so a failure at any step shows a message box
        /// and skips every later step, while the form is still created with whatever controls were
        /// already set.
        /// </summary>
        public MainForm()
        {
            components = null;
            // InitializeComponent must run before the try block, because every radio button, text
            // box and picker assigned below is created here.
            InitializeComponent();

            try
            {
                // The database path comes from the process working directory, not the executable's
                // folder, so starting the program from another directory opens a different
                // ConfigData.mdb.
                string CurrentPath = Directory.GetCurrentDirectory();
                // The Jet 4.0 provider is available only to 32-bit processes, so Open fails with
                // an exception if the program runs as 64-bit.
                string conStr = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + CurrentPath + @"\ConfigData.mdb";
                string strCmd;
                // The using block disposes the connection when the reads end, even on an
                // exception. Inside it, each reader is closed before the shared command runs
                // again, because the command cannot execute while its reader is still open.
                using (OleDbConnection cn = new OleDbConnection(conStr))
                {
                    cn.Open();

                    strCmd = "Select * from ServerInfo";
                    OleDbCommand cmd = new OleDbCommand(strCmd, cn);
                    OleDbDataReader cmdReader = cmd.ExecuteReader();
                    // The result of Read is not checked. If ServerInfo is empty, the first column
                    // lookup throws and the catch ends setup, and only the first row is ever used.
                    cmdReader.Read();
                    SessionState.ServerAddress = cmdReader["Url"].ToString();
                    SessionState.DatabaseAlias = cmdReader["Account"].ToString();
                    SessionState.LoginName = cmdReader["UserName"].ToString();
                    // The column names differ from the target properties: Password goes to
                    // AccountCode, LangId to CompanyName, ImportPath to TemplateName and
                    // ExportFilePath to ReportTitle. These values are later shown in the cloud
                    // text boxes.
                    SessionState.AccountCode = cmdReader["Password"].ToString();
                    SessionState.CompanyName = cmdReader["LangId"].ToString();
                    SessionState.TemplateName = cmdReader["ImportPath"].ToString();
                    SessionState.ReportTitle = cmdReader["ExportFilePath"].ToString();
                    SessionState.LanguageCode = cmdReader["LanguageCode"].ToString();
                    // IfLogin becomes IsDemoMode, which later chooses how IntSettings2 is filled.
                    // A DBNull here makes Convert.ToBoolean throw, which ends setup in the catch.
                    SessionState.IsDemoMode = Convert.ToBoolean(cmdReader["IfLogin"]);
                    cmdReader.Close();

                    cmd.CommandText = "Select * from AppImportList";
                    cmdReader = cmd.ExecuteReader();
                    cmdReader.Read();
                    // HasRows reports whether the query returned any row, so testing it after Read
                    // is sound. When rows exist, Read has already moved to the first one, and the
                    // column lookups below read it.
                    if ((cmdReader.HasRows))
                    {
                        // A DataCenter value of 0 selects DataCenterDisabledRadio with Priority 0, and any
                        // other value selects DataCenterEnabledRadio with Priority 1.
                        if ((Convert.ToInt16(cmdReader["DataCenter"]) == 0))
                        {
                            DataCenterDisabledRadio.Checked = true;
                            SessionState.Priority = 0;
                        }
                        else
                        {
                            DataCenterEnabledRadio.Checked = true;
                            SessionState.Priority = 1;
                        }
                        cmdReader.Close();
                    }
                    else
                    {
                        // The reader must be closed before the same command is reused for the
                        // insert.
                        cmdReader.Close();
                        // The default row stores 0, matching the branch above, so the next start
                        // reads the same state that is set here.
                        cmd.CommandText = "Insert Into AppImportList(DataCenter) Values(0)";
                        cmd.ExecuteNonQuery();
                        SessionState.Priority = 0;
                        DataCenterDisabledRadio.Checked = true;
                        //复选框设置完成
                    }

                    cmd.CommandText = "Select * from ImportWay";
                    cmdReader = cmd.ExecuteReader();
                    cmdReader.Read();
                    if ((cmdReader.HasRows))
                    {
                        // ImportWay 0 hides ConditionGroup, buser and bunit, and 1 shows them. Any
                        // other value leaves the radios and visibility as the designer set them.
                        if ((Convert.ToInt16(cmdReader["ImportWay"]) == 0))
                        {
                            FileImportRadio.Checked = true;
                            ConditionGroup.Visible = false;
                            buser.Visible = false;
                            bunit.Visible = false;

                        }
                        else if ((Convert.ToInt16(cmdReader["ImportWay"]) == 1))
                        {
                            MiddleDatabaseImportRadio.Checked = true;
                            ConditionGroup.Visible = true;
                            buser.Visible = true;
                            bunit.Visible = true;
                        }
                        cmdReader.Close();
                    }
                    else
                    {
                        cmdReader.Close();
                        // The row seeded here is 1, but this branch sets NoPreImportCheckRadio and
                        // IsApproved instead of MiddleDatabaseImportRadio and the condition controls. On the
                        // next start the stored 1 takes the branch above. IsApproved and the Scope
                        // radios are set again by the ImportMethod block below, so their values
                        // from here are overwritten.
                        cmd.CommandText = "Insert Into ImportWay(ImportWay) Values(1)";
                        cmd.ExecuteNonQuery();
                        SessionState.IsApproved = true;
                        NoPreImportCheckRadio.Checked = true;
                    }

                    cmd.CommandText = "Select * from ImportMethod";
                    cmdReader = cmd.ExecuteReader();
                    cmdReader.Read();
                    if ((cmdReader.HasRows))
                    {
                        // ImportMethod 0 means PreImportCheckRadio with IsApproved true, and 1 means
                        // NoPreImportCheckRadio with IsApproved false. Any other value leaves IsApproved
                        // as set by the ImportWay block or by its default.
                        if ((Convert.ToInt16(cmdReader["ImportMethod"]) == 0))
                        {
                            PreImportCheckRadio.Checked = true;
                            SessionState.IsApproved = true;
                        }
                        else if ((Convert.ToInt16(cmdReader["ImportMethod"]) == 1))
                        {
                            NoPreImportCheckRadio.Checked = true;
                            SessionState.IsApproved = false;
                        }
                        cmdReader.Close();
                    }
                    else
                    {
                        cmdReader.Close();
                        // The seeded 0 corresponds to the PreImportCheckRadio branch above, so the
                        // defaults applied here match what the next start will read.
                        cmd.CommandText = "Insert Into ImportMethod(ImportMethod) Values(0)";
                        cmd.ExecuteNonQuery();
                        SessionState.IsApproved = true;
                        PreImportCheckRadio.Checked = true;
                    }

                    cmd.CommandText = "Select * from OperatorTest";
                    cmdReader = cmd.ExecuteReader();
                    cmdReader.Read();
                    if ((cmdReader.HasRows))
                    {
                        // OperatorType follows the same pattern: 0 selects PostedRadio with
                        // IsPosted true, and 1 selects UnpostedRadio with IsPosted false.
                        if ((Convert.ToInt16(cmdReader["OperatorType"]) == 0))
                        {
                            PostedRadio.Checked = true;
                            SessionState.IsPosted = true;
                        }
                        else if ((Convert.ToInt16(cmdReader["OperatorType"]) == 1))
                        {
                            UnpostedRadio.Checked = true;
                            SessionState.IsPosted = false;
                        }
                        cmdReader.Close();
                    }
                    else
                    {
                        cmdReader.Close();
                        // The seeded OperatorType 0 corresponds to the PostedRadio branch, keeping
                        // this start and the next one consistent.
                        cmd.CommandText = "Insert Into OperatorTest(OperatorType) Values(0)";
                        cmd.ExecuteNonQuery();
                        SessionState.IsPosted = true;
                        PostedRadio.Checked = true;
                    }

                    // ACCOUNTTYPE is read with no HasRows check, so an empty table throws.
                    // SearchBox.Text is later copied into PrintFormat.
                    cmd.CommandText = "Select * from ACCOUNTTYPE";
                    cmdReader = cmd.ExecuteReader();
                    cmdReader.Read();
                    SearchBox.Text = Convert.ToString(cmdReader["AccountType"]);

                    cmdReader.Close();

                    strCmd = "Select * from CURRENCY";
                    cmd.CommandText = strCmd;
                    cmdReader = cmd.ExecuteReader();
                    cmdReader.Read();
                    // The CURRENCY row only fills these four boxes. Nothing from it is stored in
                    // SessionState here.
                    AccountFilterBox.Text = cmdReader["FCURRENCYID"].ToString();
                    CompanyFilterBox.Text = cmdReader["FNAME"].ToString();
                    MiddleDbUserNameBox.Text = cmdReader["FNUMBER"].ToString();
                    MiddleDbPasswordBox.Text = cmdReader["FSHORTNAME"].ToString();
                    cmdReader.Close();

                    strCmd = "Select * from ORGANIZATION";
                    cmd.CommandText = strCmd;
                    cmdReader = cmd.ExecuteReader();
                    cmdReader.Read();
                    // The ORGANIZATION values reach SessionState only through these boxes, which
                    // are copied into AddressLine, CityName, RegionName and CountryName after the
                    // license checks.
                    ServerTextBox.Text = cmdReader["FORGID"].ToString();
                    DatabaseTextBox.Text = cmdReader["FNAME"].ToString();
                    UserTextBox.Text = cmdReader["FNUMBER"].ToString();
                    PasswordTextBox.Text = cmdReader["FSHORTNAME"].ToString();
                    cmdReader.Close();
                }

                //初始化信息
                SessionState.ColumnWidth = 0;
                // ColumnWidth is reset to 0 just before this line, so the value checked after the
                // license and key calls comes only from those calls or stays 0.
                SessionState.PrintFormat = SearchBox.Text;
                // This call and Parse below must run before ColumnWidth and ValidFlags are read,
                // since both later branches depend on the state they leave.
                LicenseValidator.GetLicenseStatus();


                KeyParser dalegate = new KeyParser();
                dalegate.Parse();

                // ColumnWidth 3 gives the sub-area label and any other value gives the main-area
                // label. The same test below also decides whether the module list is built.
                if ((SessionState.ColumnWidth == 3))
                {
                    StatusLabel.Text = "子区(见下方表格)";
                }
                else
                {
                    StatusLabel.Text = "主区";
                }

                // The ServerInfo values stored in SessionState at the start are shown here in the
                // cloud connection fields.
                CloudServerAddressTextBox.Text = SessionState.ServerAddress;
                CloudAccountIdTextBox.Text = SessionState.DatabaseAlias;
                CloudUserNameTextBox.Text = SessionState.LoginName;
                CloudPasswordTextBox.Text = SessionState.AccountCode;
                // FilterTextBox shows the LangId-derived CompanyName and is later read back into
                // FilterExpression, which the budget query uses as its FnUMBER value.
                FilterTextBox.Text = SessionState.CompanyName;
                CloudSecondUserNameTextBox.Text = SessionState.TemplateName;
                DetailBox.Text = SessionState.ReportTitle;
                EnableCheck.Checked = SessionState.IsDemoMode;
                // strTable stays empty unless ColumnWidth is 3, so TxtAbort is cleared in that
                // case.
                var strTable = "";
                if ((SessionState.ColumnWidth == 3))
                {
                    StatusLabel.Text = "子区(见下方表格)";
                    strTable = "";
                    // Each true flag appends its code and a comma-space, so the text ends with a
                    // trailing ", ". For example, only flags 1 and 7 set gives "AR, GL, ". The
                    // checked indexes skip numbers and reach 96, so ValidFlags needs at least 97
                    // entries or the lookup throws into the catch.
                    if ((SessionState.ValidFlags[1] == true))
                    {
                        strTable = strTable + "AR, ";
                    }
                    if ((SessionState.ValidFlags[2] == true))
                    {
                        strTable = strTable + "AP, ";
                    }
                    if ((SessionState.ValidFlags[3] == true))
                    {
                        strTable = strTable + "CA, ";
                    }
                    if ((SessionState.ValidFlags[4] == true))
                    {
                        strTable = strTable + "EAS, ";
                    }
                    if ((SessionState.ValidFlags[5] == true))
                    {
                        strTable = strTable + "FA, ";
                    }
                    if ((SessionState.ValidFlags[6] == true))
                    {
                        strTable = strTable + "FB, ";
                    }
                    if ((SessionState.ValidFlags[7] == true))
                    {
                        strTable = strTable + "GL, ";
                    }
                    if ((SessionState.ValidFlags[8] == true))
                    {
                        strTable = strTable + "HR, ";
                    }
                    if ((SessionState.ValidFlags[10] == true))
                    {
                        strTable = strTable + "PM, ";
                    }
                    if ((SessionState.ValidFlags[21] == true))
                    {
                        strTable = strTable + "BD, ";
                    }
                    if ((SessionState.ValidFlags[22] == true))
                    {
                        strTable = strTable + "HK, ";
                    }
                    if ((SessionState.ValidFlags[23] == true))
                    {
                        strTable = strTable + "IV, ";
                    }
                    if ((SessionState.ValidFlags[24] == true))
                    {
                        strTable = strTable + "LC, ";
                    }
                    if ((SessionState.ValidFlags[25] == true))
                    {
                        strTable = strTable + "MD, ";
                    }
                    if ((SessionState.ValidFlags[26] == true))
                    {
                        strTable = strTable + "MM, ";
                    }
                    if ((SessionState.ValidFlags[27] == true))
                    {
                        strTable = strTable + "MF, ";
                    }
                    if ((SessionState.ValidFlags[28] == true))
                    {
                        strTable = strTable + "OM, ";
                    }
                    if ((SessionState.ValidFlags[29] == true))
                    {
                        strTable = strTable + "ORG, ";
                    }
                    if ((SessionState.ValidFlags[30] == true))
                    {
                        strTable = strTable + "PD, ";
                    }
                    if ((SessionState.ValidFlags[40] == true))
                    {
                        strTable = strTable + "QA, ";
                    }
                    if ((SessionState.ValidFlags[41] == true))
                    {
                        strTable = strTable + "REC, ";
                    }
                    if ((SessionState.ValidFlags[43] == true))
                    {
                        strTable = strTable + "sal, ";
                    }
                    if ((SessionState.ValidFlags[50] == true))
                    {
                        strTable = strTable + "TM, ";
                    }
                    if ((SessionState.ValidFlags[60] == true))
                    {
                        strTable = strTable + "WIP, ";
                    }
                    if ((SessionState.ValidFlags[61] == true))
                    {
                        strTable = strTable + "SC, ";
                    }
                    if ((SessionState.ValidFlags[62] == true))
                    {
                        strTable = strTable + "PLN, ";
                    }
                    if ((SessionState.ValidFlags[63] == true))
                    {
                        strTable = strTable + "ENG, ";
                    }
                    if ((SessionState.ValidFlags[64] == true))
                    {
                        strTable = strTable + "BOS, ";
                    }
                    if ((SessionState.ValidFlags[65] == true))
                    {
                        strTable = strTable + "PUR, ";
                    }
                    if ((SessionState.ValidFlags[70] == true))
                    {
                        strTable = strTable + "WH, ";
                    }
                    if ((SessionState.ValidFlags[71] == true))
                    {
                        strTable = strTable + "QM, ";
                    }
                    if ((SessionState.ValidFlags[73] == true))
                    {
                        strTable = strTable + "SFC, ";
                    }
                    if ((SessionState.ValidFlags[74] == true))
                    {
                        strTable = strTable + "SCP, ";
                    }
                    if ((SessionState.ValidFlags[75] == true))
                    {
                        strTable = strTable + "second, ";
                    }
                    if ((SessionState.ValidFlags[80] == true))
                    {
                        strTable = strTable + "CN, ";
                    }
                    if ((SessionState.ValidFlags[81] == true))
                    {
                        strTable = strTable + "CDP, ";
                    }
                    if ((SessionState.ValidFlags[82] == true))
                    {
                        strTable = strTable + "STK, ";
                    }
                    if ((SessionState.ValidFlags[83] == true))
                    {
                        strTable = strTable + "PAY, ";
                    }
                    if ((SessionState.ValidFlags[84] == true))
                    {
                        strTable = strTable + "FM, ";
                    }
                    if ((SessionState.ValidFlags[85] == true))
                    {
                        strTable = strTable + "BM, ";
                    }
                    if ((SessionState.ValidFlags[86] == true))
                    {
                        strTable = strTable + "WITHDRAW, ";
                    }
                    if ((SessionState.ValidFlags[87] == true))
                    {
                        strTable = strTable + "COST, ";
                    }
                    if ((SessionState.ValidFlags[88] == true))
                    {
                        strTable = strTable + "FIN, ";
                    }
                    if ((SessionState.ValidFlags[89] == true))
                    {
                        strTable = strTable + "AP.LIST, ";
                    }
                    if ((SessionState.ValidFlags[90] == true))
                    {
                        strTable = strTable + "其它, ";
                    }
                    // Indexes 95 and 96 append the same codes as 1 and 89, so a code can appear
                    // twice in the list when both of its flags are set.
                    if ((SessionState.ValidFlags[95] == true))
                    {
                        strTable = strTable + "AR, ";
                    }
                    if ((SessionState.ValidFlags[96] == true))
                    {
                        strTable = strTable + "AP.LIST, ";
                    }
                    TxtAbort.Text = strTable;
                }
                else
                {
                }
                SessionState.AddressLine = ServerTextBox.Text;
                SessionState.CityName = DatabaseTextBox.Text;
                SessionState.RegionName = UserTextBox.Text;
                SessionState.CountryName = PasswordTextBox.Text;
                // This assignment runs whether or not ColumnWidth is 3, so TxtAbort always ends up
                // with strTable, which is empty outside the sub-area case.
                TxtAbort.Text = strTable;
                SessionState.FilterExpression = FilterTextBox.Text;
                // IsDemoMode true reads ten of the twelve settings from ErpGateway by name and
                // fixes WorkerCount and BufferSize at 1. False sets all twelve to 1.
                if ((SessionState.IsDemoMode))
                {
                    IntSettings2.MaxRetryCount = ErpGateway.ViewIntValue("MaxRetryCount");
                    IntSettings2.TimeoutSeconds = ErpGateway.ViewIntValue("TimeoutSeconds");
                    IntSettings2.PageSize = ErpGateway.ViewIntValue("PageSize");
                    IntSettings2.BatchSize = ErpGateway.ViewIntValue("BatchSize");
                    IntSettings2.WorkerCount = 1;
                    IntSettings2.BufferSize = 1;
                    IntSettings2.RetryDelayMs = ErpGateway.ViewIntValue("RetryDelayMs");
                    IntSettings2.QueueLimit = ErpGateway.ViewIntValue("QueueLimit");
                    IntSettings2.PollIntervalMs = ErpGateway.ViewIntValue("PollIntervalMs");
                    IntSettings2.CacheSize = ErpGateway.ViewIntValue("CacheSize");
                    IntSettings2.ConnectionLimit = ErpGateway.ViewIntValue("ConnectionLimit");
                    IntSettings2.LogLevel = ErpGateway.ViewIntValue("LogLevel");
                }
                else
                {
                    IntSettings2.MaxRetryCount = 1;
                    IntSettings2.TimeoutSeconds = 1;
                    IntSettings2.PageSize = 1;
                    IntSettings2.BatchSize = 1;
                    IntSettings2.WorkerCount = 1;
                    IntSettings2.BufferSize = 1;
                    IntSettings2.RetryDelayMs = 1;
                    IntSettings2.QueueLimit = 1;
                    IntSettings2.PollIntervalMs = 1;
                    IntSettings2.CacheSize = 1;
                    IntSettings2.ConnectionLimit = 1;
                    IntSettings2.LogLevel = 1;
                }

                // The client is built from the Url column. The login below passes the Account,
                // UserName and Password values, plus DefaultPort, which is not assigned in this
                // constructor.
                var K3Cloud = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(SessionState.ServerAddress);
                var sLoginResult = K3Cloud.ValidateLogin(SessionState.DatabaseAlias, SessionState.LoginName, SessionState.AccountCode, SessionState.DefaultPort);
                // Only a LoginResultType of 1 counts as success. If the key is absent from the
                // response, Value<int> throws and setup ends in the catch.
                var loginResultType = JObject.Parse(sLoginResult)["LoginResultType"].Value<int>();

                var rs = new List<List<Object>>();
                if ((loginResultType == 1))
                {
                    //参数初始化
                    //预算年、预算期间
                    string strName = "";
                    string strTableName = "SEG_SEG500202";
                    // Single quotes in FilterExpression are doubled before it is placed in the
                    // literal. For example, A'B becomes 'A''B', which keeps the filter inside the
                    // quotes.
                    strName = "select F_BUDGETYEAR,F_BUDGETPERIOD, FBASECURRENCYId AC from" + " " + strTableName + " " + "where FnUMBER = '" + SessionState.FilterExpression.Replace("'", "''") + "'";
                    rs = (K3Cloud.ExecuteBillQuery(strName));
                    // Only exactly one row is used. Zero or several rows fall back to the current
                    // year and month and an empty StatusText, so in March MaxRetries becomes 3.
                    if (rs.Count == 1)
                    {
                        //默认index = 0，一个结果
                        var rs404 = rs[0];
                        // RetryAttempts holds the budget year, MaxRetries the budget period and
                        // StatusText the base currency. The date query below uses the first two.
                        SessionState.RetryAttempts = Convert.ToInt32((rs404[0]));
                        SessionState.MaxRetries = Convert.ToInt32((rs404[1]));
                        SessionState.StatusText = Convert.ToString((rs404[2]));
                    }
                    else
                    {
                        SessionState.RetryAttempts = DateTime.Now.Year;
                        SessionState.MaxRetries = DateTime.Now.Month;
                        SessionState.StatusText = "";
                    }
                    // CompanyCode is not set in this constructor, so the label shows whatever
                    // value it already holds.
                    ProgressStatusLabel.Text = "当前操作用户: " + SessionState.CompanyCode + " " + SessionState.FilterExpression + " " + "账套编码: " + SessionState.StatusText;
                    strTableName = "SEG_SEG500201";
                    // Because of top 1, at most one row returns, so Count is 1 whenever any row
                    // matches the filter.
                    strName = "select top 1 FCURRENCYID from" + " " + strTableName + " " + "where F_BASEARP<>'17540'";
                    rs = K3Cloud.ExecuteBillQuery(strName);
                    if ((rs.Count == 1))
                    {
                        SessionState.DetailText = Convert.ToString(rs[0][0]);
                    }
                    else
                    {
                        SessionState.DetailText = "";
                    }

                    string strTime1 = "";
                    strTableName = "SEG_SEG500202";
                    // The year and period are added as bare numbers, so year Y and period P give
                    // the clause "FYEAR =Y and F_BUDGETPERIODCAL=P". The first selected column
                    // becomes StartDate and the second becomes EndDate.
                    strTime1 = "select F_BUDGETPERIODCAL,e2869fc9 from" + " " + strTableName + " " + "where FYEAR =" + SessionState.RetryAttempts + " and F_BUDGETPERIODCAL=" + SessionState.MaxRetries;
                    rs = K3Cloud.ExecuteBillQuery(strTime1);
                    if ((rs.Count == 1))
                    {
                        //默认index = 0，一个结果
                        var rs404 = rs[0];
                        SessionState.StartDate = Convert.ToDateTime((rs404[0]));
                        SessionState.EndDate = Convert.ToDateTime((rs404[1]));
                    }
                    else
                    {
                        // In the fallback, StartDate keeps the current time of day while EndDate
                        // is midnight of today.
                        SessionState.StartDate = DateTime.Now;
                        SessionState.EndDate = DateTime.Now.Date;
                    }
                    // Both picker pairs get the same period range. The export pickers instead run
                    // from a fixed start to today.
                    StartDatePicker.Value = SessionState.StartDate;
                    EndDatePicker.Value = SessionState.EndDate;
                    PeriodStartDatePicker.Value = SessionState.StartDate;
                    PeriodEndDatePicker.Value = SessionState.EndDate;
                    ExportStartDatePicker.Value = Convert.ToDateTime(("2020-01-01"));
                    ExportEndDatePicker.Value = DateTime.Now.Date;
                    // These fields get fixed default text on every successful login, replacing any
                    // designer values.
                    FilterCodeBox.Text = "";
                    FilterNameBox.Text = "C:" + @"\金附件存放文件\";
                    CustomerTextBox.Text = "";
                    ExportEndCodeBox.Text = "http://127.0.0.1/";
                    ItemNameTextBox.Text = "YOUR_SESSION_ID";
                }
                else
                {
                    // A failed login only shows a warning. The period pickers and default fields
                    // above keep their designer values, and IntSettings2 and the earlier settings
                    // stay as loaded.
                    MessageBox.Show("登录不成功！", "示例信息", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the database, a conversion, the license calls or the cloud
                // API lands here. The message is shown and the form opens with only the steps
                // before the failure applied.
                Interaction.MsgBox(ex.Message, MsgBoxStyle.OkOnly, "信息");
            }
        }
    }
}
