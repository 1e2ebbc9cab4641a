namespace K3Cloud数据接口
{
    partial class MainForm
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.btnConnectDB = new System.Windows.Forms.Button();
            this.Lb = new System.Windows.Forms.TextBox();
            this.txtlog = new System.Windows.Forms.TextBox();
            this.Btnend = new System.Windows.Forms.Button();
            this.StatusStrip1 = new System.Windows.Forms.StatusStrip();
            this.TSSLbl11 = new System.Windows.Forms.ToolStripStatusLabel();
            this.TSSLbl13 = new System.Windows.Forms.ToolStripStatusLabel();
            this.StatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.TSSLbl12 = new System.Windows.Forms.ToolStripStatusLabel();
            this.ProgressIndicator = new System.Windows.Forms.ProgressBar();
            this.Txterr = new System.Windows.Forms.TextBox();
            this.UTimer = new System.Windows.Forms.Timer(this.components);
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.MainTabControl = new System.Windows.Forms.TabControl();
            this.LogTabPage = new System.Windows.Forms.TabPage();
            this.ErrorReportTabPage = new System.Windows.Forms.TabPage();
            this.AbortTabPage = new System.Windows.Forms.TabPage();
            this.TxtAbort = new System.Windows.Forms.TextBox();
            this.ADODB_Connection2 = new System.Data.OleDb.OleDbConnection();
            this.tsslbl21 = new System.Windows.Forms.ToolStripStatusLabel();
            this.BillConversionTabPage = new System.Windows.Forms.TabPage();
            this.Bbom = new System.Windows.Forms.Button();
            this.Bpz = new System.Windows.Forms.Button();
            this.Bxsck = new System.Windows.Forms.Button();
            this.BXsdd = new System.Windows.Forms.Button();
            this.PictureBox1 = new System.Windows.Forms.PictureBox();
            this.FirstBillJobsTabPage = new System.Windows.Forms.TabPage();
            this.SecondBillJobsTabPage = new System.Windows.Forms.TabPage();
            this.DuplicateCheckImportButton = new System.Windows.Forms.Button();
            this.LocalBillImportButton = new System.Windows.Forms.Button();
            this.TxtEnd = new System.Windows.Forms.TextBox();
            this.EndBillNoLabel = new System.Windows.Forms.Label();
            this.TxtStart = new System.Windows.Forms.TextBox();
            this.StartBillNoLabel = new System.Windows.Forms.Label();
            this.BtFhta = new System.Windows.Forms.Button();
            this.BtSltz = new System.Windows.Forms.Button();
            this.ConversionEndDatePicker = new System.Windows.Forms.DateTimePicker();
            this.Btysptfp = new System.Windows.Forms.Button();
            this.Btyfptfp = new System.Windows.Forms.Button();
            this.Btxsptfp = new System.Windows.Forms.Button();
            this.Btcgptfp = new System.Windows.Forms.Button();
            this.Btwwrk = new System.Windows.Forms.Button();
            this.Btwwck = new System.Windows.Forms.Button();
            this.Btwwdd = new System.Windows.Forms.Button();
            this.OrderSyncButton = new System.Windows.Forms.Button();
            this.DataSyncButton = new System.Windows.Forms.Button();
            this.StockReceiptImportButton = new System.Windows.Forms.Button();
            this.BankStatementImportButton = new System.Windows.Forms.Button();
            this.CollectionBillImportButton = new System.Windows.Forms.Button();
            this.CloudSyncButton = new System.Windows.Forms.Button();
            this.Button9 = new System.Windows.Forms.Button();
            this.SalesBillSyncButton = new System.Windows.Forms.Button();
            this.Btkh = new System.Windows.Forms.Button();
            this.Btgys = new System.Windows.Forms.Button();
            this.Btgdzz = new System.Windows.Forms.Button();
            this.Btbom = new System.Windows.Forms.Button();
            this.Btwl = new System.Windows.Forms.Button();
            this.Btpz = new System.Windows.Forms.Button();
            this.Btqtrk = new System.Windows.Forms.Button();
            this.Btqtck = new System.Windows.Forms.Button();
            this.Btdbd = new System.Windows.Forms.Button();
            this.Btpyrk = new System.Windows.Forms.Button();
            this.Btpkhs = new System.Windows.Forms.Button();
            this.Btxsfp = new System.Windows.Forms.Button();
            this.Btcgfp = new System.Windows.Forms.Button();
            this.Btcprk = new System.Windows.Forms.Button();
            this.Btscll = new System.Windows.Forms.Button();
            this.Btxsck = new System.Windows.Forms.Button();
            this.Btcgdd = new System.Windows.Forms.Button();
            this.Btcgsq = new System.Windows.Forms.Button();
            this.Btxsdd = new System.Windows.Forms.Button();
            this.Btwgrk = new System.Windows.Forms.Button();
            this.ConversionEndDateLabel = new System.Windows.Forms.Label();
            this.ConversionStartDatePicker = new System.Windows.Forms.DateTimePicker();
            this.ConversionStartDateLabel = new System.Windows.Forms.Label();
            this.PicturBox2 = new System.Windows.Forms.PictureBox();
            this.SS = new System.Windows.Forms.StatusStrip();
            this.ExtraTab = new System.Windows.Forms.TabPage();
            this.resultGrid = new FlexCell.Grid();
            this.FilterBillNoBox = new System.Windows.Forms.TextBox();
            this.FilterBillNoLabel = new System.Windows.Forms.Label();
            this.FilterNameBox = new System.Windows.Forms.TextBox();
            this.FilterNameLabel = new System.Windows.Forms.Label();
            this.FilterCodeBox = new System.Windows.Forms.TextBox();
            this.FilterCodeLabel = new System.Windows.Forms.Label();
            this.EndDatePicker = new System.Windows.Forms.DateTimePicker();
            this.QueryButton = new System.Windows.Forms.Button();
            this.EndDateLabel = new System.Windows.Forms.Label();
            this.StartDatePicker = new System.Windows.Forms.DateTimePicker();
            this.StartDateLabel = new System.Windows.Forms.Label();
            this.LogoBox = new System.Windows.Forms.PictureBox();
            this.ExportButton = new System.Windows.Forms.Button();
            this.SettingsTabPage = new System.Windows.Forms.TabPage();
            this.ParamsGroup = new System.Windows.Forms.GroupBox();
            this.CloudServerAddressLabel = new System.Windows.Forms.Label();
            this.CloudAccountIdLabel = new System.Windows.Forms.Label();
            this.CloudUserNameLabel = new System.Windows.Forms.Label();
            this.CloudPasswordLabel = new System.Windows.Forms.Label();
            this.CloudOrgCodeLabel = new System.Windows.Forms.Label();
            this.CloudSecondUserNameTextBox = new System.Windows.Forms.TextBox();
            this.FilterTextBox = new System.Windows.Forms.TextBox();
            this.CloudPasswordTextBox = new System.Windows.Forms.TextBox();
            this.CloudUserNameTextBox = new System.Windows.Forms.TextBox();
            this.CloudAccountIdTextBox = new System.Windows.Forms.TextBox();
            this.CloudServerAddressTextBox = new System.Windows.Forms.TextBox();
            this.ParamLabel = new System.Windows.Forms.Label();
            this.BSave = new System.Windows.Forms.Button();
            this.EnableCheck = new System.Windows.Forms.CheckBox();
            this.CheckLabel = new System.Windows.Forms.Label();
            this.AccountLoginButton = new System.Windows.Forms.Button();
            this.DirectBillSyncButton = new System.Windows.Forms.Button();
            this.ReturnBillImportButton = new System.Windows.Forms.Button();
            this.BCgdd = new System.Windows.Forms.Button();
            this.BWgrk = new System.Windows.Forms.Button();
            this.OptionButtonFour = new System.Windows.Forms.Button();
            this.OptionButtonFive = new System.Windows.Forms.Button();
            this.AccountDataReleaseButton = new System.Windows.Forms.Button();
            this.BCust = new System.Windows.Forms.Button();
            this.ActionButtonOne = new System.Windows.Forms.Button();
            this.ActionButtonTwo = new System.Windows.Forms.Button();
            this.SalesBillUploadButton = new System.Windows.Forms.Button();
            this.ActionButtonFour = new System.Windows.Forms.Button();
            this.ActionButtonFive = new System.Windows.Forms.Button();
            this.ActionButtonSix = new System.Windows.Forms.Button();
            this.BStock = new System.Windows.Forms.Button();
            this.BSupp = new System.Windows.Forms.Button();
            this.BDept = new System.Windows.Forms.Button();
            this.BItem = new System.Windows.Forms.Button();
            this.BJdScrk = new System.Windows.Forms.Button();
            this.ActionButtonSeven = new System.Windows.Forms.Button();
            this.PurchaseBillUploadButton = new System.Windows.Forms.Button();
            this.BJdscll = new System.Windows.Forms.Button();
            this.RequisitionSuggestionImportButton = new System.Windows.Forms.Button();
            this.BJdsctl = new System.Windows.Forms.Button();
            this.BJdsctk = new System.Windows.Forms.Button();
            this.PurchaseRequisitionImportButton = new System.Windows.Forms.Button();
            this.ActionButtonEleven = new System.Windows.Forms.Button();
            this.BCgtl = new System.Windows.Forms.Button();
            this.ActionButtonTwelve = new System.Windows.Forms.Button();
            this.BXsth = new System.Windows.Forms.Button();
            this.ActionButtonThirteen = new System.Windows.Forms.Button();
            this.ActionButtonFourteen = new System.Windows.Forms.Button();
            this.BPyrk = new System.Windows.Forms.Button();
            this.BPk = new System.Windows.Forms.Button();
            this.ActionButtonFifteen = new System.Windows.Forms.Button();
            this.SelectDataSourceButton = new System.Windows.Forms.Button();
            this.ExcelBillImportButton = new System.Windows.Forms.Button();
            this.SalesBillImportButton = new System.Windows.Forms.Button();
            this.BSctkd = new System.Windows.Forms.Button();
            this.BScrkd = new System.Windows.Forms.Button();
            this.BSctld = new System.Windows.Forms.Button();
            this.BSclld = new System.Windows.Forms.Button();
            this.BMo = new System.Windows.Forms.Button();
            this.BWwtl = new System.Windows.Forms.Button();
            this.BWwlld = new System.Windows.Forms.Button();
            this.bwwdd = new System.Windows.Forms.Button();
            this.BXWwlld = new System.Windows.Forms.Button();
            this.BXscll = new System.Windows.Forms.Button();
            this.BXscrkd = new System.Windows.Forms.Button();
            this.button23 = new System.Windows.Forms.Button();
            this.BXsctld = new System.Windows.Forms.Button();
            this.BXwwtld = new System.Windows.Forms.Button();
            this.button26 = new System.Windows.Forms.Button();
            this.InitialImportButton = new System.Windows.Forms.Button();
            this.ModeGroup = new System.Windows.Forms.GroupBox();
            this.FilterGroup = new System.Windows.Forms.GroupBox();
            this.DataCenterEnabledRadio = new System.Windows.Forms.RadioButton();
            this.DataCenterDisabledRadio = new System.Windows.Forms.RadioButton();
            this.ProgressStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.BXScylqd = new System.Windows.Forms.Button();
            this.Bwlqd = new System.Windows.Forms.Button();
            this.Bwwwlqd = new System.Windows.Forms.Button();
            this.BXwwwlqd = new System.Windows.Forms.Button();
            this.BXgsqd = new System.Windows.Forms.Button();
            this.BXxgsqd = new System.Windows.Forms.Button();
            this.SearchBox = new System.Windows.Forms.TextBox();
            this.SearchLabel = new System.Windows.Forms.Label();
            this.SearchButton = new System.Windows.Forms.Button();
            this.AccountRestoreButton = new System.Windows.Forms.Button();
            this.button28 = new System.Windows.Forms.Button();
            this.button29 = new System.Windows.Forms.Button();
            this.WriteCommandSyncButton = new System.Windows.Forms.Button();
            this.ActionButtonNineteen = new System.Windows.Forms.Button();
            this.ActionButtonTwenty = new System.Windows.Forms.Button();
            this.DataUpdateButton = new System.Windows.Forms.Button();
            this.MaterialPrepListImportButton = new System.Windows.Forms.Button();
            this.DetailLabel = new System.Windows.Forms.Label();
            this.DetailBox = new System.Windows.Forms.TextBox();
            this.AdoDataImportButton = new System.Windows.Forms.Button();
            this.ActionButtonTwentyFour = new System.Windows.Forms.Button();
            this.ScopeGroup = new System.Windows.Forms.GroupBox();
            this.NoPreImportCheckRadio = new System.Windows.Forms.RadioButton();
            this.PreImportCheckRadio = new System.Windows.Forms.RadioButton();
            this.ActionButtonTwentyFive = new System.Windows.Forms.Button();
            this.ActionButtonTwentySix = new System.Windows.Forms.Button();
            this.ActionButtonTwentySeven = new System.Windows.Forms.Button();
            this.ActionButtonTwentyEight = new System.Windows.Forms.Button();
            this.ActionButtonTwentyNine = new System.Windows.Forms.Button();
            this.ActionButtonThirty = new System.Windows.Forms.Button();
            this.ActionButtonThirtyOne = new System.Windows.Forms.Button();
            this.ActionButtonThirtyTwo = new System.Windows.Forms.Button();
            this.BasicDataImportButton = new System.Windows.Forms.Button();
            this.DetailDataImportButton = new System.Windows.Forms.Button();
            this.FlowWriteBackImportButton = new System.Windows.Forms.Button();
            this.DistributionOrderDownloadButton = new System.Windows.Forms.Button();
            this.BTlsqd = new System.Windows.Forms.Button();
            this.bsubitem = new System.Windows.Forms.Button();
            this.AccountNumberImportButton = new System.Windows.Forms.Button();
            this.button43 = new System.Windows.Forms.Button();
            this.StockBillSaveButton = new System.Windows.Forms.Button();
            this.WorkCenterButton = new System.Windows.Forms.Button();
            this.PurchaseReturnDetailButton = new System.Windows.Forms.Button();
            this.bsupgroup = new System.Windows.Forms.Button();
            this.bcustgroup = new System.Windows.Forms.Button();
            this.bitemgroup = new System.Windows.Forms.Button();
            this.SortGroup = new System.Windows.Forms.GroupBox();
            this.MiddleDatabaseImportRadio = new System.Windows.Forms.RadioButton();
            this.FileImportRadio = new System.Windows.Forms.RadioButton();
            this.ConditionGroup = new System.Windows.Forms.GroupBox();
            this.ConditionQueryButton = new System.Windows.Forms.Button();
            this.MiddleDbPasswordBox = new System.Windows.Forms.TextBox();
            this.MiddleDbPasswordLabel = new System.Windows.Forms.Label();
            this.MiddleDbUserNameBox = new System.Windows.Forms.TextBox();
            this.MiddleDbUserNameLabel = new System.Windows.Forms.Label();
            this.CompanyFilterBox = new System.Windows.Forms.TextBox();
            this.MiddleDbDatabaseLabel = new System.Windows.Forms.Label();
            this.AccountFilterBox = new System.Windows.Forms.TextBox();
            this.MiddleDbServerLabel = new System.Windows.Forms.Label();
            this.buser = new System.Windows.Forms.Button();
            this.bunit = new System.Windows.Forms.Button();
            this.PeriodTab = new System.Windows.Forms.TabPage();
            this.SalesReturnStatsButton = new System.Windows.Forms.Button();
            this.CustomerOrderButton = new System.Windows.Forms.Button();
            this.ActionButtonFortyFive = new System.Windows.Forms.Button();
            this.ActionButtonFortySix = new System.Windows.Forms.Button();
            this.LoadingListButton = new System.Windows.Forms.Button();
            this.WipCostButton = new System.Windows.Forms.Button();
            this.ContractProductDetailButton = new System.Windows.Forms.Button();
            this.ProductionOrderExecutionButton = new System.Windows.Forms.Button();
            this.InterfaceDataLogButton = new System.Windows.Forms.Button();
            this.RdDemandButton = new System.Windows.Forms.Button();
            this.PeriodTextBox = new System.Windows.Forms.TextBox();
            this.PeriodLabel = new System.Windows.Forms.Label();
            this.ItemNameTextBox = new System.Windows.Forms.TextBox();
            this.ItemNameLabel = new System.Windows.Forms.Label();
            this.CustomerTextBox = new System.Windows.Forms.TextBox();
            this.CustomerLabel = new System.Windows.Forms.Label();
            this.PeriodEndDatePicker = new System.Windows.Forms.DateTimePicker();
            this.MaterialMasterDataButton = new System.Windows.Forms.Button();
            this.PeriodStartLabel = new System.Windows.Forms.Label();
            this.PeriodStartDatePicker = new System.Windows.Forms.DateTimePicker();
            this.PeriodEndLabel = new System.Windows.Forms.Label();
            this.PeriodLogoBox = new System.Windows.Forms.PictureBox();
            this.PeriodGrid = new FlexCell.Grid();
            this.ErrorGroup = new System.Windows.Forms.GroupBox();
            this.ErrorQueryButton = new System.Windows.Forms.Button();
            this.PasswordTextBox = new System.Windows.Forms.TextBox();
            this.PasswordLabel = new System.Windows.Forms.Label();
            this.UserTextBox = new System.Windows.Forms.TextBox();
            this.UserLabel = new System.Windows.Forms.Label();
            this.DatabaseTextBox = new System.Windows.Forms.TextBox();
            this.DatabaseLabel = new System.Windows.Forms.Label();
            this.ServerTextBox = new System.Windows.Forms.TextBox();
            this.ServerLabel = new System.Windows.Forms.Label();
            this.ReturnTab = new System.Windows.Forms.TabPage();
            this.ExportEndCodeBox = new System.Windows.Forms.TextBox();
            this.ExportBillNoLabel = new System.Windows.Forms.Label();
            this.CustomerBox = new System.Windows.Forms.TextBox();
            this.ExportCustomerLabel = new System.Windows.Forms.Label();
            this.ExportEndDatePicker = new System.Windows.Forms.DateTimePicker();
            this.ExportEndDateLabel = new System.Windows.Forms.Label();
            this.ExportStartDateLabel = new System.Windows.Forms.Label();
            this.ReturnLogoBox = new System.Windows.Forms.PictureBox();
            this.CustomerItemSqlReportButton = new System.Windows.Forms.Button();
            this.ReceiptCostDetailButton = new System.Windows.Forms.Button();
            this.XmlSqlQueryButton = new System.Windows.Forms.Button();
            this.TransferBillExportButton = new System.Windows.Forms.Button();
            this.LabTestOutboundButton = new System.Windows.Forms.Button();
            this.LabTestOrderButton = new System.Windows.Forms.Button();
            this.LabTestStatsButton = new System.Windows.Forms.Button();
            this.button91 = new System.Windows.Forms.Button();
            this.ActionButtonSixtyThree = new System.Windows.Forms.Button();
            this.SummaryExportButton = new System.Windows.Forms.Button();
            this.ActionButtonSixtyFive = new System.Windows.Forms.Button();
            this.ActionButtonSixtySix = new System.Windows.Forms.Button();
            this.button94 = new System.Windows.Forms.Button();
            this.bSchbd = new System.Windows.Forms.Button();
            this.btschbd = new System.Windows.Forms.Button();
            this.btlsq = new System.Windows.Forms.Button();
            this.button98 = new System.Windows.Forms.Button();
            this.button97 = new System.Windows.Forms.Button();
            this.button99 = new System.Windows.Forms.Button();
            this.DetailExportButton = new System.Windows.Forms.Button();
            this.ActionButtonSeventyTwo = new System.Windows.Forms.Button();
            this.ActionButtonSeventyThree = new System.Windows.Forms.Button();
            this.button103 = new System.Windows.Forms.Button();
            this.ActionButtonSeventyFive = new System.Windows.Forms.Button();
            this.ActionButtonSeventySix = new System.Windows.Forms.Button();
            this.bzzcxd = new System.Windows.Forms.Button();
            this.btZzcxd = new System.Windows.Forms.Button();
            this.ActionButtonSeventySeven = new System.Windows.Forms.Button();
            this.ActionButtonSeventyEight = new System.Windows.Forms.Button();
            this.button106 = new System.Windows.Forms.Button();
            this.ExportByUserButton = new System.Windows.Forms.Button();
            this.ActionButtonEightyOne = new System.Windows.Forms.Button();
            this.ExportByNumberButton = new System.Windows.Forms.Button();
            this.ExportByDateButton = new System.Windows.Forms.Button();
            this.ExportByPeriodButton = new System.Windows.Forms.Button();
            this.PostingStatusExportButton = new System.Windows.Forms.Button();
            this.ChoiceGroup = new System.Windows.Forms.GroupBox();
            this.UnpostedRadio = new System.Windows.Forms.RadioButton();
            this.PostedRadio = new System.Windows.Forms.RadioButton();
            this.ActionButtonEightySix = new System.Windows.Forms.Button();
            this.BXscbld = new System.Windows.Forms.Button();
            this.Bscbld = new System.Windows.Forms.Button();
            this.ExportStartDatePicker = new System.Windows.Forms.DateTimePicker();
            this.ActionButtonEightySeven = new System.Windows.Forms.Button();
            this.ActionButtonEightyEight = new System.Windows.Forms.Button();
            this.ActionButtonEightyNine = new System.Windows.Forms.Button();
            this.ActionButtonNinety = new System.Windows.Forms.Button();
            this.SalesOrderWebButton = new System.Windows.Forms.Button();
            this.ReportExportButton = new System.Windows.Forms.Button();
            this.BackupExportButton = new System.Windows.Forms.Button();
            this.ActionButtonNinetyFour = new System.Windows.Forms.Button();
            this.PurchaseOrderQueryButton = new System.Windows.Forms.Button();
            this.BInitXsthd = new System.Windows.Forms.Button();
            this.BInitXsckd = new System.Windows.Forms.Button();
            this.BInitCgtld = new System.Windows.Forms.Button();
            this.BInitCgrkd = new System.Windows.Forms.Button();
            this.BillListExportButton = new System.Windows.Forms.Button();
            this.BillDetailExportButton = new System.Windows.Forms.Button();
            this.StockReceiptDetailButton = new System.Windows.Forms.Button();
            this.StockReceiptQueryButton = new System.Windows.Forms.Button();
            this.button65 = new System.Windows.Forms.Button();
            this.button66 = new System.Windows.Forms.Button();
            this.EngineeringPlanOrderButton = new System.Windows.Forms.Button();
            this.PlanOrderButton = new System.Windows.Forms.Button();
            this.ExpenseRequestButton = new System.Windows.Forms.Button();
            this.ExpenseReimbursementButton = new System.Windows.Forms.Button();
            this.FullBillReportButton = new System.Windows.Forms.Button();
            this.BillSummaryReportButton = new System.Windows.Forms.Button();
            this.BasicBillReportButton = new System.Windows.Forms.Button();
            this.StatusStrip1.SuspendLayout();
            this.MainTabControl.SuspendLayout();
            this.LogTabPage.SuspendLayout();
            this.ErrorReportTabPage.SuspendLayout();
            this.AbortTabPage.SuspendLayout();
            this.BillConversionTabPage.SuspendLayout();
            this.FirstBillJobsTabPage.SuspendLayout();
            this.SecondBillJobsTabPage.SuspendLayout();
            this.ExtraTab.SuspendLayout();
            this.PeriodTab.SuspendLayout();
            this.ReturnTab.SuspendLayout();
            this.SettingsTabPage.SuspendLayout();
            this.ParamsGroup.SuspendLayout();
            this.ModeGroup.SuspendLayout();
            this.FilterGroup.SuspendLayout();
            this.ScopeGroup.SuspendLayout();
            this.SortGroup.SuspendLayout();
            this.ConditionGroup.SuspendLayout();
            this.ErrorGroup.SuspendLayout();
            this.ChoiceGroup.SuspendLayout();
            this.SS.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PicturBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LogoBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PeriodLogoBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ReturnLogoBox)).BeginInit();
            this.SuspendLayout();
            // 
            // btnConnectDB
            // 
            this.btnConnectDB.BackColor = System.Drawing.Color.White;
            this.btnConnectDB.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnConnectDB.Location = new System.Drawing.Point(29, 354);
            this.btnConnectDB.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnConnectDB.Name = "btnConnectDB";
            this.btnConnectDB.Size = new System.Drawing.Size(63, 40);
            this.btnConnectDB.TabIndex = 3;
            this.btnConnectDB.Text = "转换";
            this.btnConnectDB.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnConnectDB.UseVisualStyleBackColor = false;
            this.btnConnectDB.Click += new System.EventHandler(this.BtnConnectDB_Click);
            // 
            // Lb
            // 
            this.Lb.AutoSize = true;
            this.Lb.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.Lb.ForeColor = System.Drawing.Color.Red;
            this.Lb.Location = new System.Drawing.Point(29, 342);
            this.Lb.Name = "Lb";
            this.Lb.Size = new System.Drawing.Size(53, 17);
            this.Lb.TabIndex = 23;
            this.Lb.Text = "作业状态：";
            this.Lb.Visible = false;
            // 
            // txtlog
            // 
            this.txtlog.BackColor = System.Drawing.SystemColors.Window;
            this.txtlog.Location = new System.Drawing.Point(29, 34);
            this.txtlog.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtlog.Multiline = true;
            this.txtlog.Name = "txtlog";
            this.txtlog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtlog.Size = new System.Drawing.Size(845, 403);
            this.txtlog.TabIndex = 26;
            // 
            // Btnend
            // 
            this.Btnend.BackColor = System.Drawing.Color.White;
            this.Btnend.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Btnend.Location = new System.Drawing.Point(821, 354);
            this.Btnend.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Btnend.Name = "Btnend";
            this.Btnend.Size = new System.Drawing.Size(53, 40);
            this.Btnend.TabIndex = 3;
            this.Btnend.Text = "结束";
            this.Btnend.UseVisualStyleBackColor = false;
            this.Btnend.Click += new System.EventHandler(this.Btnend_Click);
            // 
            // StatusStrip1
            // 
            this.StatusStrip1.ImageScalingSize = new System.Drawing.Size(34, 34);
            this.StatusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TSSLbl11,
            this.TSSLbl13,
            this.StatusLabel,
            this.TSSLbl12,
            this.tsslbl21});
            this.StatusStrip1.Location = new System.Drawing.Point(0, 424);
            this.StatusStrip1.Name = "StatusStrip1";
            this.StatusStrip1.Padding = new System.Windows.Forms.Padding(1, 0, 19, 0);
            this.StatusStrip1.Size = new System.Drawing.Size(925, 24);
            this.StatusStrip1.TabIndex = 28;
            // 
            // TSSLbl11
            // 
            this.TSSLbl11.Name = "TSSLbl11";
            this.TSSLbl11.Size = new System.Drawing.Size(12, 15);
            this.TSSLbl11.Text = "  ";
            // 
            // TSSLbl13
            // 
            this.TSSLbl13.Name = "TSSLbl13";
            this.TSSLbl13.Size = new System.Drawing.Size(68, 19);
            this.TSSLbl13.Text = "记录总数：";
            // 
            // StatusLabel
            // 
            this.StatusLabel.ForeColor = System.Drawing.Color.Red;
            this.StatusLabel.Name = "StatusLabel";
            this.StatusLabel.Size = new System.Drawing.Size(79, 19);
            this.StatusLabel.Text = "作业用时：";
            // 
            // TSSLbl12
            // 
            this.TSSLbl12.AutoSize = false;
            this.TSSLbl12.Name = "TSSLbl12";
            this.TSSLbl12.Size = new System.Drawing.Size(95, 19);
            this.TSSLbl12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ProgressIndicator
            // 
            this.ProgressIndicator.Location = new System.Drawing.Point(110, 362);
            this.ProgressIndicator.Name = "ProgressIndicator";
            this.ProgressIndicator.Size = new System.Drawing.Size(690, 24);
            this.ProgressIndicator.TabIndex = 27;
            this.ProgressIndicator.Visible = false;
            // 
            // Txterr
            // 
            this.Txterr.BackColor = System.Drawing.SystemColors.Window;
            this.Txterr.Location = new System.Drawing.Point(-7, 0);
            this.Txterr.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Txterr.Multiline = true;
            this.Txterr.Name = "Txterr";
            this.Txterr.ReadOnly = true;
            this.Txterr.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.Txterr.Size = new System.Drawing.Size(896, 352);
            this.Txterr.TabIndex = 30;
            // 
            // UTimer
            // 
            this.UTimer.Interval = 1000;
            this.UTimer.Tick += new System.EventHandler(this.UTimer_Tick);
            // 
            // ToolTip1
            // 
            this.ToolTip1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.ToolTip1.ForeColor = System.Drawing.Color.Red;
            this.ToolTip1.SetToolTip(this.Btnend, "系统在【程序日志】中给予提示！");
            this.ToolTip1.SetToolTip(this.Txterr, "出现错误的话，错误在这里报告数据库或抓取网页出错！");
            this.ToolTip1.SetToolTip(this.btnConnectDB, "打开数据库！");
            this.ToolTip1.SetToolTip(this.ProgressIndicator, "数据转换进度");
            // 
            // MainTabControl
            // 
            this.MainTabControl.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.MainTabControl.Controls.Add(this.BillConversionTabPage);
            this.MainTabControl.Controls.Add(this.LogTabPage);
            this.MainTabControl.Controls.Add(this.ErrorReportTabPage);
            this.MainTabControl.Controls.Add(this.AbortTabPage);
            this.MainTabControl.Controls.Add(this.FirstBillJobsTabPage);
            this.MainTabControl.Controls.Add(this.SecondBillJobsTabPage);
            this.MainTabControl.Controls.Add(this.ExtraTab);
            this.MainTabControl.Controls.Add(this.PeriodTab);
            this.MainTabControl.Controls.Add(this.ReturnTab);
            this.MainTabControl.Controls.Add(this.SettingsTabPage);
            this.MainTabControl.Location = new System.Drawing.Point(4, 4);
            this.MainTabControl.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MainTabControl.Name = "MainTabControl";
            this.MainTabControl.SelectedIndex = 0;
            this.MainTabControl.Size = new System.Drawing.Size(921, 428);
            this.MainTabControl.TabIndex = 31;
            // 
            // LogTabPage
            // 
            this.LogTabPage.Controls.Add(this.txtlog);
            this.LogTabPage.Controls.Add(this.btnConnectDB);
            this.LogTabPage.Controls.Add(this.ProgressIndicator);
            this.LogTabPage.Controls.Add(this.Btnend);
            this.LogTabPage.Controls.Add(this.Lb);
            this.LogTabPage.ForeColor = System.Drawing.SystemColors.ControlText;
            this.LogTabPage.Location = new System.Drawing.Point(4, 4);
            this.LogTabPage.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.LogTabPage.Name = "LogTabPage";
            this.LogTabPage.Padding = new System.Windows.Forms.Padding(4);
            this.LogTabPage.Size = new System.Drawing.Size(913, 400);
            this.LogTabPage.TabIndex = 0;
            this.LogTabPage.Text = "程序日志";
            this.LogTabPage.UseVisualStyleBackColor = true;
            // 
            // ErrorReportTabPage
            // 
            this.ErrorReportTabPage.Controls.Add(this.Txterr);
            this.ErrorReportTabPage.Location = new System.Drawing.Point(4, 4);
            this.ErrorReportTabPage.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ErrorReportTabPage.Name = "ErrorReportTabPage";
            this.ErrorReportTabPage.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ErrorReportTabPage.Size = new System.Drawing.Size(913, 400);
            this.ErrorReportTabPage.TabIndex = 1;
            this.ErrorReportTabPage.Text = "错误报告";
            this.ErrorReportTabPage.UseVisualStyleBackColor = true;
            // 
            // AbortTabPage
            // 
            this.AbortTabPage.Controls.Add(this.TxtAbort);
            this.AbortTabPage.Location = new System.Drawing.Point(4, 4);
            this.AbortTabPage.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.AbortTabPage.Name = "AbortTabPage";
            this.AbortTabPage.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.AbortTabPage.Size = new System.Drawing.Size(913, 400);
            this.AbortTabPage.TabIndex = 2;
            this.AbortTabPage.Text = "转换终止表";
            this.AbortTabPage.UseVisualStyleBackColor = true;
            // 
            // TxtAbort
            // 
            this.TxtAbort.BackColor = System.Drawing.SystemColors.Window;
            this.TxtAbort.Location = new System.Drawing.Point(0, 0);
            this.TxtAbort.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.TxtAbort.Multiline = true;
            this.TxtAbort.Name = "TxtAbort";
            this.TxtAbort.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.TxtAbort.Size = new System.Drawing.Size(896, 352);
            this.TxtAbort.TabIndex = 31;
            // 
            // tsslbl21
            // 
            this.tsslbl21.Name = "tsslbl21";
            this.tsslbl21.Size = new System.Drawing.Size(0, 19);
            // 
            // BillConversionTabPage
            // 
            this.BillConversionTabPage.Controls.Add(this.Bbom);
            this.BillConversionTabPage.Controls.Add(this.Bpz);
            this.BillConversionTabPage.Controls.Add(this.Bxsck);
            this.BillConversionTabPage.Controls.Add(this.BXsdd);
            this.BillConversionTabPage.Controls.Add(this.PictureBox1);
            this.BillConversionTabPage.Controls.Add(this.DuplicateCheckImportButton);
            this.BillConversionTabPage.Controls.Add(this.LocalBillImportButton);
            this.BillConversionTabPage.Controls.Add(this.TxtEnd);
            this.BillConversionTabPage.Controls.Add(this.EndBillNoLabel);
            this.BillConversionTabPage.Controls.Add(this.TxtStart);
            this.BillConversionTabPage.Controls.Add(this.StartBillNoLabel);
            this.BillConversionTabPage.Controls.Add(this.BtFhta);
            this.BillConversionTabPage.Controls.Add(this.BtSltz);
            this.BillConversionTabPage.Controls.Add(this.ConversionEndDatePicker);
            this.BillConversionTabPage.Controls.Add(this.Btysptfp);
            this.BillConversionTabPage.Controls.Add(this.Btyfptfp);
            this.BillConversionTabPage.Controls.Add(this.Btxsptfp);
            this.BillConversionTabPage.Controls.Add(this.Btcgptfp);
            this.BillConversionTabPage.Controls.Add(this.Btwwrk);
            this.BillConversionTabPage.Controls.Add(this.Btwwck);
            this.BillConversionTabPage.Controls.Add(this.Btwwdd);
            this.BillConversionTabPage.Controls.Add(this.OrderSyncButton);
            this.BillConversionTabPage.Controls.Add(this.DataSyncButton);
            this.BillConversionTabPage.Controls.Add(this.StockReceiptImportButton);
            this.BillConversionTabPage.Controls.Add(this.BankStatementImportButton);
            this.BillConversionTabPage.Controls.Add(this.CollectionBillImportButton);
            this.BillConversionTabPage.Controls.Add(this.CloudSyncButton);
            this.BillConversionTabPage.Controls.Add(this.Button9);
            this.BillConversionTabPage.Controls.Add(this.SalesBillSyncButton);
            this.BillConversionTabPage.Controls.Add(this.Btkh);
            this.BillConversionTabPage.Controls.Add(this.Btgys);
            this.BillConversionTabPage.Controls.Add(this.Btgdzz);
            this.BillConversionTabPage.Controls.Add(this.Btbom);
            this.BillConversionTabPage.Controls.Add(this.Btwl);
            this.BillConversionTabPage.Controls.Add(this.Btpz);
            this.BillConversionTabPage.Controls.Add(this.Btqtrk);
            this.BillConversionTabPage.Controls.Add(this.Btqtck);
            this.BillConversionTabPage.Controls.Add(this.Btdbd);
            this.BillConversionTabPage.Controls.Add(this.Btpyrk);
            this.BillConversionTabPage.Controls.Add(this.Btpkhs);
            this.BillConversionTabPage.Controls.Add(this.Btxsfp);
            this.BillConversionTabPage.Controls.Add(this.Btcgfp);
            this.BillConversionTabPage.Controls.Add(this.Btcprk);
            this.BillConversionTabPage.Controls.Add(this.Btscll);
            this.BillConversionTabPage.Controls.Add(this.Btxsck);
            this.BillConversionTabPage.Controls.Add(this.Btcgdd);
            this.BillConversionTabPage.Controls.Add(this.Btcgsq);
            this.BillConversionTabPage.Controls.Add(this.Btxsdd);
            this.BillConversionTabPage.Controls.Add(this.Btwgrk);
            this.BillConversionTabPage.Controls.Add(this.ConversionEndDateLabel);
            this.BillConversionTabPage.Controls.Add(this.ConversionStartDatePicker);
            this.BillConversionTabPage.Controls.Add(this.ConversionStartDateLabel);
            this.BillConversionTabPage.Controls.Add(this.PicturBox2);
            this.BillConversionTabPage.Location = new System.Drawing.Point(4, 4);
            this.BillConversionTabPage.Name = "BillConversionTabPage";
            this.BillConversionTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.BillConversionTabPage.Size = new System.Drawing.Size(913, 400);
            this.BillConversionTabPage.TabIndex = 3;
            this.BillConversionTabPage.Text = "单据转换";
            this.BillConversionTabPage.UseVisualStyleBackColor = true;
            // 
            // Bbom
            // 
            this.Bbom.Location = new System.Drawing.Point(8, 48);
            this.Bbom.Name = "Bbom";
            this.Bbom.Size = new System.Drawing.Size(104, 30);
            this.Bbom.TabIndex = 0;
            this.Bbom.Text = "BOM";
            this.Bbom.UseVisualStyleBackColor = true;
            this.Bbom.Click += new System.EventHandler(this.LoginAndLoadClick);
            // 
            // Bpz
            // 
            this.Bpz.Location = new System.Drawing.Point(120, 48);
            this.Bpz.Name = "Bpz";
            this.Bpz.Size = new System.Drawing.Size(104, 30);
            this.Bpz.TabIndex = 1;
            this.Bpz.Text = "凭证";
            this.Bpz.UseVisualStyleBackColor = true;
            this.Bpz.Click += new System.EventHandler(this.LoginAndLoadData);
            // 
            // Bxsck
            // 
            this.Bxsck.Location = new System.Drawing.Point(232, 48);
            this.Bxsck.Name = "Bxsck";
            this.Bxsck.Size = new System.Drawing.Size(104, 30);
            this.Bxsck.TabIndex = 2;
            this.Bxsck.Text = "销售出库";
            this.Bxsck.UseVisualStyleBackColor = true;
            this.Bxsck.Click += new System.EventHandler(this.ImportThirdBatch);
            // 
            // BXsdd
            // 
            this.BXsdd.Location = new System.Drawing.Point(344, 48);
            this.BXsdd.Name = "BXsdd";
            this.BXsdd.Size = new System.Drawing.Size(104, 30);
            this.BXsdd.TabIndex = 3;
            this.BXsdd.Text = "销售订单";
            this.BXsdd.UseVisualStyleBackColor = true;
            this.BXsdd.Click += new System.EventHandler(this.OnOpenClick);
            // 
            // PictureBox1
            // 
            this.PictureBox1.Location = new System.Drawing.Point(736, 8);
            this.PictureBox1.Name = "PictureBox1";
            this.PictureBox1.Size = new System.Drawing.Size(32, 32);
            this.PictureBox1.TabIndex = 4;
            this.PictureBox1.TabStop = false;
            // 
            // FirstBillJobsTabPage
            // 
            this.FirstBillJobsTabPage.Controls.Add(this.DirectBillSyncButton);
            this.FirstBillJobsTabPage.Controls.Add(this.ReturnBillImportButton);
            this.FirstBillJobsTabPage.Controls.Add(this.BCgdd);
            this.FirstBillJobsTabPage.Controls.Add(this.BWgrk);
            this.FirstBillJobsTabPage.Controls.Add(this.OptionButtonFour);
            this.FirstBillJobsTabPage.Controls.Add(this.OptionButtonFive);
            this.FirstBillJobsTabPage.Controls.Add(this.AccountDataReleaseButton);
            this.FirstBillJobsTabPage.Controls.Add(this.BCust);
            this.FirstBillJobsTabPage.Controls.Add(this.ActionButtonOne);
            this.FirstBillJobsTabPage.Controls.Add(this.ActionButtonTwo);
            this.FirstBillJobsTabPage.Controls.Add(this.SalesBillUploadButton);
            this.FirstBillJobsTabPage.Controls.Add(this.ActionButtonFour);
            this.FirstBillJobsTabPage.Controls.Add(this.ActionButtonFive);
            this.FirstBillJobsTabPage.Controls.Add(this.ActionButtonSix);
            this.FirstBillJobsTabPage.Controls.Add(this.BStock);
            this.FirstBillJobsTabPage.Controls.Add(this.BSupp);
            this.FirstBillJobsTabPage.Controls.Add(this.BDept);
            this.FirstBillJobsTabPage.Controls.Add(this.BItem);
            this.FirstBillJobsTabPage.Controls.Add(this.BJdScrk);
            this.FirstBillJobsTabPage.Controls.Add(this.ActionButtonSeven);
            this.FirstBillJobsTabPage.Controls.Add(this.PurchaseBillUploadButton);
            this.FirstBillJobsTabPage.Controls.Add(this.BJdscll);
            this.FirstBillJobsTabPage.Controls.Add(this.RequisitionSuggestionImportButton);
            this.FirstBillJobsTabPage.Controls.Add(this.BJdsctl);
            this.FirstBillJobsTabPage.Controls.Add(this.BJdsctk);
            this.FirstBillJobsTabPage.Controls.Add(this.PurchaseRequisitionImportButton);
            this.FirstBillJobsTabPage.Controls.Add(this.ActionButtonEleven);
            this.FirstBillJobsTabPage.Controls.Add(this.BCgtl);
            this.FirstBillJobsTabPage.Controls.Add(this.ActionButtonTwelve);
            this.FirstBillJobsTabPage.Controls.Add(this.BXsth);
            this.FirstBillJobsTabPage.Controls.Add(this.ActionButtonThirteen);
            this.FirstBillJobsTabPage.Controls.Add(this.ActionButtonFourteen);
            this.FirstBillJobsTabPage.Controls.Add(this.BPyrk);
            this.FirstBillJobsTabPage.Controls.Add(this.BPk);
            this.FirstBillJobsTabPage.Controls.Add(this.ActionButtonFifteen);
            this.FirstBillJobsTabPage.Controls.Add(this.SelectDataSourceButton);
            this.FirstBillJobsTabPage.Controls.Add(this.ExcelBillImportButton);
            this.FirstBillJobsTabPage.Controls.Add(this.SalesBillImportButton);
            this.FirstBillJobsTabPage.Controls.Add(this.BSctkd);
            this.FirstBillJobsTabPage.Controls.Add(this.BScrkd);
            this.FirstBillJobsTabPage.Controls.Add(this.BSctld);
            this.FirstBillJobsTabPage.Controls.Add(this.BSclld);
            this.FirstBillJobsTabPage.Controls.Add(this.BMo);
            this.FirstBillJobsTabPage.Controls.Add(this.BWwtl);
            this.FirstBillJobsTabPage.Controls.Add(this.BWwlld);
            this.FirstBillJobsTabPage.Controls.Add(this.bwwdd);
            this.FirstBillJobsTabPage.Location = new System.Drawing.Point(4, 4);
            this.FirstBillJobsTabPage.Name = "FirstBillJobsTabPage";
            this.FirstBillJobsTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.FirstBillJobsTabPage.Size = new System.Drawing.Size(913, 400);
            this.FirstBillJobsTabPage.TabIndex = 4;
            this.FirstBillJobsTabPage.Text = "单据作业一";
            this.FirstBillJobsTabPage.UseVisualStyleBackColor = true;
            // 
            // SecondBillJobsTabPage
            // 
            this.SecondBillJobsTabPage.Controls.Add(this.BXWwlld);
            this.SecondBillJobsTabPage.Controls.Add(this.BXscll);
            this.SecondBillJobsTabPage.Controls.Add(this.BXscrkd);
            this.SecondBillJobsTabPage.Controls.Add(this.button23);
            this.SecondBillJobsTabPage.Controls.Add(this.BXsctld);
            this.SecondBillJobsTabPage.Controls.Add(this.BXwwtld);
            this.SecondBillJobsTabPage.Controls.Add(this.button26);
            this.SecondBillJobsTabPage.Controls.Add(this.InitialImportButton);
            this.SecondBillJobsTabPage.Controls.Add(this.BXScylqd);
            this.SecondBillJobsTabPage.Controls.Add(this.Bwlqd);
            this.SecondBillJobsTabPage.Controls.Add(this.Bwwwlqd);
            this.SecondBillJobsTabPage.Controls.Add(this.BXwwwlqd);
            this.SecondBillJobsTabPage.Controls.Add(this.BXgsqd);
            this.SecondBillJobsTabPage.Controls.Add(this.BXxgsqd);
            this.SecondBillJobsTabPage.Controls.Add(this.AccountRestoreButton);
            this.SecondBillJobsTabPage.Controls.Add(this.button28);
            this.SecondBillJobsTabPage.Controls.Add(this.button29);
            this.SecondBillJobsTabPage.Controls.Add(this.WriteCommandSyncButton);
            this.SecondBillJobsTabPage.Controls.Add(this.ActionButtonNineteen);
            this.SecondBillJobsTabPage.Controls.Add(this.ActionButtonTwenty);
            this.SecondBillJobsTabPage.Controls.Add(this.DataUpdateButton);
            this.SecondBillJobsTabPage.Controls.Add(this.MaterialPrepListImportButton);
            this.SecondBillJobsTabPage.Controls.Add(this.AdoDataImportButton);
            this.SecondBillJobsTabPage.Controls.Add(this.ActionButtonTwentyFour);
            this.SecondBillJobsTabPage.Controls.Add(this.ActionButtonTwentyFive);
            this.SecondBillJobsTabPage.Controls.Add(this.ActionButtonTwentySix);
            this.SecondBillJobsTabPage.Controls.Add(this.ActionButtonTwentySeven);
            this.SecondBillJobsTabPage.Controls.Add(this.ActionButtonTwentyEight);
            this.SecondBillJobsTabPage.Controls.Add(this.ActionButtonTwentyNine);
            this.SecondBillJobsTabPage.Controls.Add(this.ActionButtonThirty);
            this.SecondBillJobsTabPage.Controls.Add(this.ActionButtonThirtyOne);
            this.SecondBillJobsTabPage.Controls.Add(this.ActionButtonThirtyTwo);
            this.SecondBillJobsTabPage.Controls.Add(this.BasicDataImportButton);
            this.SecondBillJobsTabPage.Controls.Add(this.DetailDataImportButton);
            this.SecondBillJobsTabPage.Controls.Add(this.FlowWriteBackImportButton);
            this.SecondBillJobsTabPage.Controls.Add(this.DistributionOrderDownloadButton);
            this.SecondBillJobsTabPage.Controls.Add(this.BTlsqd);
            this.SecondBillJobsTabPage.Controls.Add(this.bsubitem);
            this.SecondBillJobsTabPage.Controls.Add(this.AccountNumberImportButton);
            this.SecondBillJobsTabPage.Controls.Add(this.button43);
            this.SecondBillJobsTabPage.Controls.Add(this.StockBillSaveButton);
            this.SecondBillJobsTabPage.Controls.Add(this.WorkCenterButton);
            this.SecondBillJobsTabPage.Controls.Add(this.PurchaseReturnDetailButton);
            this.SecondBillJobsTabPage.Controls.Add(this.bsupgroup);
            this.SecondBillJobsTabPage.Controls.Add(this.bcustgroup);
            this.SecondBillJobsTabPage.Controls.Add(this.bitemgroup);
            this.SecondBillJobsTabPage.Location = new System.Drawing.Point(4, 4);
            this.SecondBillJobsTabPage.Name = "SecondBillJobsTabPage";
            this.SecondBillJobsTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.SecondBillJobsTabPage.Size = new System.Drawing.Size(913, 400);
            this.SecondBillJobsTabPage.TabIndex = 5;
            this.SecondBillJobsTabPage.Text = "单据作业二";
            this.SecondBillJobsTabPage.UseVisualStyleBackColor = true;
            // 
            // DuplicateCheckImportButton
            // 
            this.DuplicateCheckImportButton.Location = new System.Drawing.Point(456, 48);
            this.DuplicateCheckImportButton.Name = "DuplicateCheckImportButton";
            this.DuplicateCheckImportButton.Size = new System.Drawing.Size(104, 30);
            this.DuplicateCheckImportButton.TabIndex = 5;
            this.DuplicateCheckImportButton.Text = "单据导入(查重)";
            this.DuplicateCheckImportButton.UseVisualStyleBackColor = true;
            this.DuplicateCheckImportButton.Click += new System.EventHandler(this.RunImportWorkflow);
            // 
            // LocalBillImportButton
            // 
            this.LocalBillImportButton.Location = new System.Drawing.Point(568, 48);
            this.LocalBillImportButton.Name = "LocalBillImportButton";
            this.LocalBillImportButton.Size = new System.Drawing.Size(104, 30);
            this.LocalBillImportButton.TabIndex = 6;
            this.LocalBillImportButton.Text = "本地单据导入";
            this.LocalBillImportButton.UseVisualStyleBackColor = true;
            this.LocalBillImportButton.Click += new System.EventHandler(this.RunSyncWorkflow);
            // 
            // TxtEnd
            // 
            this.TxtEnd.Location = new System.Drawing.Point(620, 8);
            this.TxtEnd.Name = "TxtEnd";
            this.TxtEnd.Size = new System.Drawing.Size(110, 23);
            this.TxtEnd.TabIndex = 7;
            // 
            // EndBillNoLabel
            // 
            this.EndBillNoLabel.AutoSize = true;
            this.EndBillNoLabel.Location = new System.Drawing.Point(554, 11);
            this.EndBillNoLabel.Name = "EndBillNoLabel";
            this.EndBillNoLabel.Size = new System.Drawing.Size(60, 17);
            this.EndBillNoLabel.TabIndex = 8;
            this.EndBillNoLabel.Text = "截止单号";
            // 
            // TxtStart
            // 
            this.TxtStart.Location = new System.Drawing.Point(438, 8);
            this.TxtStart.Name = "TxtStart";
            this.TxtStart.Size = new System.Drawing.Size(110, 23);
            this.TxtStart.TabIndex = 9;
            // 
            // StartBillNoLabel
            // 
            this.StartBillNoLabel.AutoSize = true;
            this.StartBillNoLabel.Location = new System.Drawing.Point(372, 11);
            this.StartBillNoLabel.Name = "StartBillNoLabel";
            this.StartBillNoLabel.Size = new System.Drawing.Size(60, 17);
            this.StartBillNoLabel.TabIndex = 10;
            this.StartBillNoLabel.Text = "起始单号";
            // 
            // BtFhta
            // 
            this.BtFhta.Location = new System.Drawing.Point(680, 48);
            this.BtFhta.Name = "BtFhta";
            this.BtFhta.Size = new System.Drawing.Size(104, 30);
            this.BtFhta.TabIndex = 11;
            this.BtFhta.Text = "发货通知";
            this.BtFhta.UseVisualStyleBackColor = true;
            this.BtFhta.Click += new System.EventHandler(this.LoadBillDataClick);
            // 
            // BtSltz
            // 
            this.BtSltz.Location = new System.Drawing.Point(232, 156);
            this.BtSltz.Name = "BtSltz";
            this.BtSltz.Size = new System.Drawing.Size(104, 30);
            this.BtSltz.TabIndex = 12;
            this.BtSltz.UseVisualStyleBackColor = true;
            this.BtSltz.Visible = false;
            // 
            // ConversionEndDatePicker
            // 
            this.ConversionEndDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.ConversionEndDatePicker.Location = new System.Drawing.Point(256, 8);
            this.ConversionEndDatePicker.Name = "ConversionEndDatePicker";
            this.ConversionEndDatePicker.Size = new System.Drawing.Size(110, 23);
            this.ConversionEndDatePicker.TabIndex = 13;
            // 
            // Btysptfp
            // 
            this.Btysptfp.Location = new System.Drawing.Point(344, 156);
            this.Btysptfp.Name = "Btysptfp";
            this.Btysptfp.Size = new System.Drawing.Size(104, 30);
            this.Btysptfp.TabIndex = 14;
            this.Btysptfp.UseVisualStyleBackColor = true;
            this.Btysptfp.Visible = false;
            // 
            // Btyfptfp
            // 
            this.Btyfptfp.Location = new System.Drawing.Point(456, 156);
            this.Btyfptfp.Name = "Btyfptfp";
            this.Btyfptfp.Size = new System.Drawing.Size(104, 30);
            this.Btyfptfp.TabIndex = 15;
            this.Btyfptfp.UseVisualStyleBackColor = true;
            this.Btyfptfp.Visible = false;
            // 
            // Btxsptfp
            // 
            this.Btxsptfp.Location = new System.Drawing.Point(568, 156);
            this.Btxsptfp.Name = "Btxsptfp";
            this.Btxsptfp.Size = new System.Drawing.Size(104, 30);
            this.Btxsptfp.TabIndex = 16;
            this.Btxsptfp.UseVisualStyleBackColor = true;
            this.Btxsptfp.Visible = false;
            // 
            // Btcgptfp
            // 
            this.Btcgptfp.Location = new System.Drawing.Point(680, 156);
            this.Btcgptfp.Name = "Btcgptfp";
            this.Btcgptfp.Size = new System.Drawing.Size(104, 30);
            this.Btcgptfp.TabIndex = 17;
            this.Btcgptfp.UseVisualStyleBackColor = true;
            this.Btcgptfp.Visible = false;
            // 
            // Btwwrk
            // 
            this.Btwwrk.Location = new System.Drawing.Point(792, 156);
            this.Btwwrk.Name = "Btwwrk";
            this.Btwwrk.Size = new System.Drawing.Size(104, 30);
            this.Btwwrk.TabIndex = 18;
            this.Btwwrk.UseVisualStyleBackColor = true;
            this.Btwwrk.Visible = false;
            // 
            // Btwwck
            // 
            this.Btwwck.Location = new System.Drawing.Point(8, 192);
            this.Btwwck.Name = "Btwwck";
            this.Btwwck.Size = new System.Drawing.Size(104, 30);
            this.Btwwck.TabIndex = 19;
            this.Btwwck.UseVisualStyleBackColor = true;
            this.Btwwck.Visible = false;
            // 
            // Btwwdd
            // 
            this.Btwwdd.Location = new System.Drawing.Point(120, 192);
            this.Btwwdd.Name = "Btwwdd";
            this.Btwwdd.Size = new System.Drawing.Size(104, 30);
            this.Btwwdd.TabIndex = 20;
            this.Btwwdd.UseVisualStyleBackColor = true;
            this.Btwwdd.Visible = false;
            // 
            // OrderSyncButton
            // 
            this.OrderSyncButton.Location = new System.Drawing.Point(792, 48);
            this.OrderSyncButton.Name = "OrderSyncButton";
            this.OrderSyncButton.Size = new System.Drawing.Size(104, 30);
            this.OrderSyncButton.TabIndex = 21;
            this.OrderSyncButton.Text = "订单同步";
            this.OrderSyncButton.UseVisualStyleBackColor = true;
            this.OrderSyncButton.Click += new System.EventHandler(this.RunReportWorkflow);
            // 
            // DataSyncButton
            // 
            this.DataSyncButton.Location = new System.Drawing.Point(8, 84);
            this.DataSyncButton.Name = "DataSyncButton";
            this.DataSyncButton.Size = new System.Drawing.Size(104, 30);
            this.DataSyncButton.TabIndex = 22;
            this.DataSyncButton.Text = "数据同步";
            this.DataSyncButton.UseVisualStyleBackColor = true;
            this.DataSyncButton.Click += new System.EventHandler(this.PickFileAndImport);
            // 
            // StockReceiptImportButton
            // 
            this.StockReceiptImportButton.Location = new System.Drawing.Point(120, 84);
            this.StockReceiptImportButton.Name = "StockReceiptImportButton";
            this.StockReceiptImportButton.Size = new System.Drawing.Size(104, 30);
            this.StockReceiptImportButton.TabIndex = 23;
            this.StockReceiptImportButton.Text = "入库单导入";
            this.StockReceiptImportButton.UseVisualStyleBackColor = true;
            this.StockReceiptImportButton.Click += new System.EventHandler(this.PickFileAndProcess);
            // 
            // BankStatementImportButton
            // 
            this.BankStatementImportButton.Location = new System.Drawing.Point(232, 84);
            this.BankStatementImportButton.Name = "BankStatementImportButton";
            this.BankStatementImportButton.Size = new System.Drawing.Size(104, 30);
            this.BankStatementImportButton.TabIndex = 24;
            this.BankStatementImportButton.Text = "银行流水导入";
            this.BankStatementImportButton.UseVisualStyleBackColor = true;
            this.BankStatementImportButton.Click += new System.EventHandler(this.ImportPrimaryClick);
            // 
            // CollectionBillImportButton
            // 
            this.CollectionBillImportButton.Location = new System.Drawing.Point(344, 84);
            this.CollectionBillImportButton.Name = "CollectionBillImportButton";
            this.CollectionBillImportButton.Size = new System.Drawing.Size(104, 30);
            this.CollectionBillImportButton.TabIndex = 25;
            this.CollectionBillImportButton.Text = "收款单导入";
            this.CollectionBillImportButton.UseVisualStyleBackColor = true;
            this.CollectionBillImportButton.Click += new System.EventHandler(this.ImportSecondaryClick);
            // 
            // CloudSyncButton
            // 
            this.CloudSyncButton.Location = new System.Drawing.Point(456, 84);
            this.CloudSyncButton.Name = "CloudSyncButton";
            this.CloudSyncButton.Size = new System.Drawing.Size(104, 30);
            this.CloudSyncButton.TabIndex = 26;
            this.CloudSyncButton.Text = "云端同步";
            this.CloudSyncButton.UseVisualStyleBackColor = true;
            this.CloudSyncButton.Click += new System.EventHandler(this.LoginAndSync_Click);
            // 
            // Button9
            // 
            this.Button9.Location = new System.Drawing.Point(568, 84);
            this.Button9.Name = "Button9";
            this.Button9.Size = new System.Drawing.Size(104, 30);
            this.Button9.TabIndex = 27;
            this.Button9.Text = "数据同步1";
            this.Button9.UseVisualStyleBackColor = true;
            this.Button9.Click += new System.EventHandler(this.ImportFirstBatch);
            // 
            // SalesBillSyncButton
            // 
            this.SalesBillSyncButton.Location = new System.Drawing.Point(680, 84);
            this.SalesBillSyncButton.Name = "SalesBillSyncButton";
            this.SalesBillSyncButton.Size = new System.Drawing.Size(104, 30);
            this.SalesBillSyncButton.TabIndex = 28;
            this.SalesBillSyncButton.Text = "销售单据同步";
            this.SalesBillSyncButton.UseVisualStyleBackColor = true;
            this.SalesBillSyncButton.Click += new System.EventHandler(this.ImportSecondBatch);
            // 
            // Btkh
            // 
            this.Btkh.Location = new System.Drawing.Point(792, 84);
            this.Btkh.Name = "Btkh";
            this.Btkh.Size = new System.Drawing.Size(104, 30);
            this.Btkh.TabIndex = 29;
            this.Btkh.Text = "客户";
            this.Btkh.UseVisualStyleBackColor = true;
            this.Btkh.Click += new System.EventHandler(this.ExportBillTotals);
            // 
            // Btgys
            // 
            this.Btgys.Location = new System.Drawing.Point(8, 120);
            this.Btgys.Name = "Btgys";
            this.Btgys.Size = new System.Drawing.Size(104, 30);
            this.Btgys.TabIndex = 30;
            this.Btgys.Text = "供应商";
            this.Btgys.UseVisualStyleBackColor = true;
            this.Btgys.Click += new System.EventHandler(this.ExportSupplierList);
            // 
            // Btgdzz
            // 
            this.Btgdzz.Location = new System.Drawing.Point(232, 192);
            this.Btgdzz.Name = "Btgdzz";
            this.Btgdzz.Size = new System.Drawing.Size(104, 30);
            this.Btgdzz.TabIndex = 31;
            this.Btgdzz.UseVisualStyleBackColor = true;
            this.Btgdzz.Visible = false;
            // 
            // Btbom
            // 
            this.Btbom.Location = new System.Drawing.Point(120, 120);
            this.Btbom.Name = "Btbom";
            this.Btbom.Size = new System.Drawing.Size(104, 30);
            this.Btbom.TabIndex = 32;
            this.Btbom.Text = "用料清单";
            this.Btbom.UseVisualStyleBackColor = true;
            this.Btbom.Click += new System.EventHandler(this.ExportProductionBom);
            // 
            // Btwl
            // 
            this.Btwl.Location = new System.Drawing.Point(232, 120);
            this.Btwl.Name = "Btwl";
            this.Btwl.Size = new System.Drawing.Size(104, 30);
            this.Btwl.TabIndex = 33;
            this.Btwl.Text = "物料";
            this.Btwl.UseVisualStyleBackColor = true;
            this.Btwl.Click += new System.EventHandler(this.ExportBillReport);
            // 
            // Btpz
            // 
            this.Btpz.Location = new System.Drawing.Point(344, 192);
            this.Btpz.Name = "Btpz";
            this.Btpz.Size = new System.Drawing.Size(104, 30);
            this.Btpz.TabIndex = 34;
            this.Btpz.UseVisualStyleBackColor = true;
            this.Btpz.Visible = false;
            // 
            // Btqtrk
            // 
            this.Btqtrk.Location = new System.Drawing.Point(456, 192);
            this.Btqtrk.Name = "Btqtrk";
            this.Btqtrk.Size = new System.Drawing.Size(104, 30);
            this.Btqtrk.TabIndex = 35;
            this.Btqtrk.UseVisualStyleBackColor = true;
            this.Btqtrk.Visible = false;
            // 
            // Btqtck
            // 
            this.Btqtck.Location = new System.Drawing.Point(568, 192);
            this.Btqtck.Name = "Btqtck";
            this.Btqtck.Size = new System.Drawing.Size(104, 30);
            this.Btqtck.TabIndex = 36;
            this.Btqtck.UseVisualStyleBackColor = true;
            this.Btqtck.Visible = false;
            // 
            // Btdbd
            // 
            this.Btdbd.Location = new System.Drawing.Point(680, 192);
            this.Btdbd.Name = "Btdbd";
            this.Btdbd.Size = new System.Drawing.Size(104, 30);
            this.Btdbd.TabIndex = 37;
            this.Btdbd.UseVisualStyleBackColor = true;
            this.Btdbd.Visible = false;
            // 
            // Btpyrk
            // 
            this.Btpyrk.Location = new System.Drawing.Point(792, 192);
            this.Btpyrk.Name = "Btpyrk";
            this.Btpyrk.Size = new System.Drawing.Size(104, 30);
            this.Btpyrk.TabIndex = 38;
            this.Btpyrk.UseVisualStyleBackColor = true;
            this.Btpyrk.Visible = false;
            // 
            // Btpkhs
            // 
            this.Btpkhs.Location = new System.Drawing.Point(8, 228);
            this.Btpkhs.Name = "Btpkhs";
            this.Btpkhs.Size = new System.Drawing.Size(104, 30);
            this.Btpkhs.TabIndex = 39;
            this.Btpkhs.UseVisualStyleBackColor = true;
            this.Btpkhs.Visible = false;
            // 
            // Btxsfp
            // 
            this.Btxsfp.Location = new System.Drawing.Point(344, 120);
            this.Btxsfp.Name = "Btxsfp";
            this.Btxsfp.Size = new System.Drawing.Size(104, 30);
            this.Btxsfp.TabIndex = 40;
            this.Btxsfp.Text = "销售发票";
            this.Btxsfp.UseVisualStyleBackColor = true;
            this.Btxsfp.Click += new System.EventHandler(this.OnQueryClick);
            // 
            // Btcgfp
            // 
            this.Btcgfp.Location = new System.Drawing.Point(120, 228);
            this.Btcgfp.Name = "Btcgfp";
            this.Btcgfp.Size = new System.Drawing.Size(104, 30);
            this.Btcgfp.TabIndex = 41;
            this.Btcgfp.UseVisualStyleBackColor = true;
            this.Btcgfp.Visible = false;
            // 
            // Btcprk
            // 
            this.Btcprk.Location = new System.Drawing.Point(232, 228);
            this.Btcprk.Name = "Btcprk";
            this.Btcprk.Size = new System.Drawing.Size(104, 30);
            this.Btcprk.TabIndex = 42;
            this.Btcprk.UseVisualStyleBackColor = true;
            this.Btcprk.Visible = false;
            // 
            // Btscll
            // 
            this.Btscll.Location = new System.Drawing.Point(456, 120);
            this.Btscll.Name = "Btscll";
            this.Btscll.Size = new System.Drawing.Size(104, 30);
            this.Btscll.TabIndex = 43;
            this.Btscll.Text = "生产领料";
            this.Btscll.UseVisualStyleBackColor = true;
            this.Btscll.Click += new System.EventHandler(this.ExportStockButton_Click);
            // 
            // Btxsck
            // 
            this.Btxsck.Location = new System.Drawing.Point(568, 120);
            this.Btxsck.Name = "Btxsck";
            this.Btxsck.Size = new System.Drawing.Size(104, 30);
            this.Btxsck.TabIndex = 44;
            this.Btxsck.Text = "销售出库查询";
            this.Btxsck.UseVisualStyleBackColor = true;
            this.Btxsck.Click += new System.EventHandler(this.ExportSalesButton_Click);
            // 
            // Btcgdd
            // 
            this.Btcgdd.Location = new System.Drawing.Point(680, 120);
            this.Btcgdd.Name = "Btcgdd";
            this.Btcgdd.Size = new System.Drawing.Size(104, 30);
            this.Btcgdd.TabIndex = 45;
            this.Btcgdd.Text = "采购订单";
            this.Btcgdd.UseVisualStyleBackColor = true;
            this.Btcgdd.Click += new System.EventHandler(this.HandleOpenClick);
            // 
            // Btcgsq
            // 
            this.Btcgsq.Location = new System.Drawing.Point(792, 120);
            this.Btcgsq.Name = "Btcgsq";
            this.Btcgsq.Size = new System.Drawing.Size(104, 30);
            this.Btcgsq.TabIndex = 46;
            this.Btcgsq.Text = "采购申请";
            this.Btcgsq.UseVisualStyleBackColor = true;
            this.Btcgsq.Click += new System.EventHandler(this.OnFirstSyncClick);
            // 
            // Btxsdd
            // 
            this.Btxsdd.Location = new System.Drawing.Point(8, 156);
            this.Btxsdd.Name = "Btxsdd";
            this.Btxsdd.Size = new System.Drawing.Size(104, 30);
            this.Btxsdd.TabIndex = 47;
            this.Btxsdd.Text = "销售订单同步";
            this.Btxsdd.UseVisualStyleBackColor = true;
            this.Btxsdd.Click += new System.EventHandler(this.RunExportWorkflow);
            // 
            // Btwgrk
            // 
            this.Btwgrk.Location = new System.Drawing.Point(120, 156);
            this.Btwgrk.Name = "Btwgrk";
            this.Btwgrk.Size = new System.Drawing.Size(104, 30);
            this.Btwgrk.TabIndex = 48;
            this.Btwgrk.Text = "外购入库";
            this.Btwgrk.UseVisualStyleBackColor = true;
            this.Btwgrk.Click += new System.EventHandler(this.OnSecondSyncClick);
            // 
            // ConversionEndDateLabel
            // 
            this.ConversionEndDateLabel.AutoSize = true;
            this.ConversionEndDateLabel.Location = new System.Drawing.Point(190, 11);
            this.ConversionEndDateLabel.Name = "ConversionEndDateLabel";
            this.ConversionEndDateLabel.Size = new System.Drawing.Size(60, 17);
            this.ConversionEndDateLabel.TabIndex = 49;
            this.ConversionEndDateLabel.Text = "结束日期";
            // 
            // ConversionStartDatePicker
            // 
            this.ConversionStartDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.ConversionStartDatePicker.Location = new System.Drawing.Point(74, 8);
            this.ConversionStartDatePicker.Name = "ConversionStartDatePicker";
            this.ConversionStartDatePicker.Size = new System.Drawing.Size(110, 23);
            this.ConversionStartDatePicker.TabIndex = 50;
            // 
            // ConversionStartDateLabel
            // 
            this.ConversionStartDateLabel.AutoSize = true;
            this.ConversionStartDateLabel.Location = new System.Drawing.Point(8, 11);
            this.ConversionStartDateLabel.Name = "ConversionStartDateLabel";
            this.ConversionStartDateLabel.Size = new System.Drawing.Size(60, 17);
            this.ConversionStartDateLabel.TabIndex = 51;
            this.ConversionStartDateLabel.Text = "开始日期";
            // 
            // PicturBox2
            // 
            this.PicturBox2.Location = new System.Drawing.Point(774, 8);
            this.PicturBox2.Name = "PicturBox2";
            this.PicturBox2.Size = new System.Drawing.Size(32, 32);
            this.PicturBox2.TabIndex = 52;
            this.PicturBox2.TabStop = false;
            // 
            // SS
            // 
            this.SS.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ProgressStatusLabel});
            this.SS.Location = new System.Drawing.Point(0, 432);
            this.SS.Name = "SS";
            this.SS.Size = new System.Drawing.Size(925, 22);
            this.SS.TabIndex = 29;
            // 
            // ExtraTab
            // 
            this.ExtraTab.Controls.Add(this.resultGrid);
            this.ExtraTab.Controls.Add(this.FilterBillNoBox);
            this.ExtraTab.Controls.Add(this.FilterBillNoLabel);
            this.ExtraTab.Controls.Add(this.FilterNameBox);
            this.ExtraTab.Controls.Add(this.FilterNameLabel);
            this.ExtraTab.Controls.Add(this.FilterCodeBox);
            this.ExtraTab.Controls.Add(this.FilterCodeLabel);
            this.ExtraTab.Controls.Add(this.EndDatePicker);
            this.ExtraTab.Controls.Add(this.QueryButton);
            this.ExtraTab.Controls.Add(this.EndDateLabel);
            this.ExtraTab.Controls.Add(this.StartDatePicker);
            this.ExtraTab.Controls.Add(this.StartDateLabel);
            this.ExtraTab.Controls.Add(this.LogoBox);
            this.ExtraTab.Controls.Add(this.ExportButton);
            this.ExtraTab.Location = new System.Drawing.Point(4, 4);
            this.ExtraTab.Name = "ExtraTab";
            this.ExtraTab.Padding = new System.Windows.Forms.Padding(3);
            this.ExtraTab.Size = new System.Drawing.Size(913, 400);
            this.ExtraTab.TabIndex = 6;
            this.ExtraTab.Text = "查询报表";
            this.ExtraTab.UseVisualStyleBackColor = true;
            // 
            // resultGrid
            // 
            this.resultGrid.Location = new System.Drawing.Point(8, 78);
            this.resultGrid.Name = "resultGrid";
            this.resultGrid.Size = new System.Drawing.Size(897, 314);
            this.resultGrid.TabIndex = 0;
            // 
            // FilterBillNoBox
            // 
            this.FilterBillNoBox.Location = new System.Drawing.Point(46, 8);
            this.FilterBillNoBox.Name = "FilterBillNoBox";
            this.FilterBillNoBox.Size = new System.Drawing.Size(120, 23);
            this.FilterBillNoBox.TabIndex = 1;
            // 
            // FilterBillNoLabel
            // 
            this.FilterBillNoLabel.AutoSize = true;
            this.FilterBillNoLabel.Location = new System.Drawing.Point(8, 11);
            this.FilterBillNoLabel.Name = "FilterBillNoLabel";
            this.FilterBillNoLabel.Size = new System.Drawing.Size(32, 17);
            this.FilterBillNoLabel.TabIndex = 2;
            this.FilterBillNoLabel.Text = "单号";
            // 
            // FilterNameBox
            // 
            this.FilterNameBox.Location = new System.Drawing.Point(210, 8);
            this.FilterNameBox.Name = "FilterNameBox";
            this.FilterNameBox.Size = new System.Drawing.Size(120, 23);
            this.FilterNameBox.TabIndex = 3;
            // 
            // FilterNameLabel
            // 
            this.FilterNameLabel.AutoSize = true;
            this.FilterNameLabel.Location = new System.Drawing.Point(172, 11);
            this.FilterNameLabel.Name = "FilterNameLabel";
            this.FilterNameLabel.Size = new System.Drawing.Size(32, 17);
            this.FilterNameLabel.TabIndex = 4;
            this.FilterNameLabel.Text = "名称";
            // 
            // FilterCodeBox
            // 
            this.FilterCodeBox.Location = new System.Drawing.Point(374, 8);
            this.FilterCodeBox.Name = "FilterCodeBox";
            this.FilterCodeBox.Size = new System.Drawing.Size(120, 23);
            this.FilterCodeBox.TabIndex = 5;
            // 
            // FilterCodeLabel
            // 
            this.FilterCodeLabel.AutoSize = true;
            this.FilterCodeLabel.Location = new System.Drawing.Point(336, 11);
            this.FilterCodeLabel.Name = "FilterCodeLabel";
            this.FilterCodeLabel.Size = new System.Drawing.Size(32, 17);
            this.FilterCodeLabel.TabIndex = 6;
            this.FilterCodeLabel.Text = "编码";
            // 
            // EndDatePicker
            // 
            this.EndDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.EndDatePicker.Location = new System.Drawing.Point(748, 8);
            this.EndDatePicker.Name = "EndDatePicker";
            this.EndDatePicker.Size = new System.Drawing.Size(110, 23);
            this.EndDatePicker.TabIndex = 7;
            // 
            // QueryButton
            // 
            this.QueryButton.Location = new System.Drawing.Point(8, 40);
            this.QueryButton.Name = "QueryButton";
            this.QueryButton.Size = new System.Drawing.Size(104, 30);
            this.QueryButton.TabIndex = 8;
            this.QueryButton.Text = "查询";
            this.QueryButton.UseVisualStyleBackColor = true;
            this.QueryButton.Click += new System.EventHandler(this.QueryButton_Click);
            // 
            // EndDateLabel
            // 
            this.EndDateLabel.AutoSize = true;
            this.EndDateLabel.Location = new System.Drawing.Point(682, 11);
            this.EndDateLabel.Name = "EndDateLabel";
            this.EndDateLabel.Size = new System.Drawing.Size(60, 17);
            this.EndDateLabel.TabIndex = 9;
            this.EndDateLabel.Text = "结束日期";
            // 
            // StartDatePicker
            // 
            this.StartDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.StartDatePicker.Location = new System.Drawing.Point(566, 8);
            this.StartDatePicker.Name = "StartDatePicker";
            this.StartDatePicker.Size = new System.Drawing.Size(110, 23);
            this.StartDatePicker.TabIndex = 10;
            // 
            // StartDateLabel
            // 
            this.StartDateLabel.AutoSize = true;
            this.StartDateLabel.Location = new System.Drawing.Point(500, 11);
            this.StartDateLabel.Name = "StartDateLabel";
            this.StartDateLabel.Size = new System.Drawing.Size(60, 17);
            this.StartDateLabel.TabIndex = 11;
            this.StartDateLabel.Text = "开始日期";
            // 
            // LogoBox
            // 
            this.LogoBox.Location = new System.Drawing.Point(232, 39);
            this.LogoBox.Name = "LogoBox";
            this.LogoBox.Size = new System.Drawing.Size(32, 32);
            this.LogoBox.TabIndex = 12;
            this.LogoBox.TabStop = false;
            // 
            // ExportButton
            // 
            this.ExportButton.Location = new System.Drawing.Point(120, 40);
            this.ExportButton.Name = "ExportButton";
            this.ExportButton.Size = new System.Drawing.Size(104, 30);
            this.ExportButton.TabIndex = 13;
            this.ExportButton.Text = "用料清单导出";
            this.ExportButton.UseVisualStyleBackColor = true;
            this.ExportButton.Click += new System.EventHandler(this.ExportButtonClick);
            // 
            // SettingsTabPage
            // 
            this.SettingsTabPage.Controls.Add(this.ParamsGroup);
            this.SettingsTabPage.Controls.Add(this.BSave);
            this.SettingsTabPage.Controls.Add(this.EnableCheck);
            this.SettingsTabPage.Controls.Add(this.CheckLabel);
            this.SettingsTabPage.Controls.Add(this.AccountLoginButton);
            this.SettingsTabPage.Controls.Add(this.ModeGroup);
            this.SettingsTabPage.Controls.Add(this.SearchBox);
            this.SettingsTabPage.Controls.Add(this.SearchLabel);
            this.SettingsTabPage.Controls.Add(this.SearchButton);
            this.SettingsTabPage.Controls.Add(this.DetailLabel);
            this.SettingsTabPage.Controls.Add(this.DetailBox);
            this.SettingsTabPage.Controls.Add(this.ConditionGroup);
            this.SettingsTabPage.Controls.Add(this.buser);
            this.SettingsTabPage.Controls.Add(this.bunit);
            this.SettingsTabPage.Location = new System.Drawing.Point(4, 4);
            this.SettingsTabPage.Name = "SettingsTabPage";
            this.SettingsTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.SettingsTabPage.Size = new System.Drawing.Size(913, 400);
            this.SettingsTabPage.TabIndex = 9;
            this.SettingsTabPage.Text = "参数设置";
            this.SettingsTabPage.UseVisualStyleBackColor = true;
            // 
            // ParamsGroup
            // 
            this.ParamsGroup.Controls.Add(this.CloudServerAddressLabel);
            this.ParamsGroup.Controls.Add(this.CloudAccountIdLabel);
            this.ParamsGroup.Controls.Add(this.CloudUserNameLabel);
            this.ParamsGroup.Controls.Add(this.CloudPasswordLabel);
            this.ParamsGroup.Controls.Add(this.CloudOrgCodeLabel);
            this.ParamsGroup.Controls.Add(this.CloudSecondUserNameTextBox);
            this.ParamsGroup.Controls.Add(this.FilterTextBox);
            this.ParamsGroup.Controls.Add(this.CloudPasswordTextBox);
            this.ParamsGroup.Controls.Add(this.CloudUserNameTextBox);
            this.ParamsGroup.Controls.Add(this.CloudAccountIdTextBox);
            this.ParamsGroup.Controls.Add(this.CloudServerAddressTextBox);
            this.ParamsGroup.Controls.Add(this.ParamLabel);
            this.ParamsGroup.Location = new System.Drawing.Point(8, 4);
            this.ParamsGroup.Name = "ParamsGroup";
            this.ParamsGroup.Size = new System.Drawing.Size(440, 168);
            this.ParamsGroup.TabIndex = 0;
            this.ParamsGroup.TabStop = false;
            this.ParamsGroup.Text = "云星空登录";
            // 
            // CloudServerAddressLabel
            // 
            this.CloudServerAddressLabel.AutoSize = true;
            this.CloudServerAddressLabel.Location = new System.Drawing.Point(10, 25);
            this.CloudServerAddressLabel.Name = "CloudServerAddressLabel";
            this.CloudServerAddressLabel.Size = new System.Drawing.Size(80, 17);
            this.CloudServerAddressLabel.TabIndex = 0;
            this.CloudServerAddressLabel.Text = "服务器地址";
            // 
            // CloudAccountIdLabel
            // 
            this.CloudAccountIdLabel.AutoSize = true;
            this.CloudAccountIdLabel.Location = new System.Drawing.Point(10, 55);
            this.CloudAccountIdLabel.Name = "CloudAccountIdLabel";
            this.CloudAccountIdLabel.Size = new System.Drawing.Size(70, 17);
            this.CloudAccountIdLabel.TabIndex = 1;
            this.CloudAccountIdLabel.Text = "账套ID";
            // 
            // CloudUserNameLabel
            // 
            this.CloudUserNameLabel.AutoSize = true;
            this.CloudUserNameLabel.Location = new System.Drawing.Point(225, 55);
            this.CloudUserNameLabel.Name = "CloudUserNameLabel";
            this.CloudUserNameLabel.Size = new System.Drawing.Size(70, 17);
            this.CloudUserNameLabel.TabIndex = 2;
            this.CloudUserNameLabel.Text = "用户名";
            // 
            // CloudPasswordLabel
            // 
            this.CloudPasswordLabel.AutoSize = true;
            this.CloudPasswordLabel.Location = new System.Drawing.Point(10, 85);
            this.CloudPasswordLabel.Name = "CloudPasswordLabel";
            this.CloudPasswordLabel.Size = new System.Drawing.Size(70, 17);
            this.CloudPasswordLabel.TabIndex = 3;
            this.CloudPasswordLabel.Text = "密码";
            // 
            // CloudOrgCodeLabel
            // 
            this.CloudOrgCodeLabel.AutoSize = true;
            this.CloudOrgCodeLabel.Location = new System.Drawing.Point(225, 85);
            this.CloudOrgCodeLabel.Name = "CloudOrgCodeLabel";
            this.CloudOrgCodeLabel.Size = new System.Drawing.Size(70, 17);
            this.CloudOrgCodeLabel.TabIndex = 4;
            this.CloudOrgCodeLabel.Text = "组织编码";
            // 
            // CloudSecondUserNameTextBox
            // 
            this.CloudSecondUserNameTextBox.Location = new System.Drawing.Point(84, 112);
            this.CloudSecondUserNameTextBox.Name = "CloudSecondUserNameTextBox";
            this.CloudSecondUserNameTextBox.Size = new System.Drawing.Size(120, 23);
            this.CloudSecondUserNameTextBox.TabIndex = 5;
            // 
            // FilterTextBox
            // 
            this.FilterTextBox.Location = new System.Drawing.Point(299, 82);
            this.FilterTextBox.Name = "FilterTextBox";
            this.FilterTextBox.Size = new System.Drawing.Size(120, 23);
            this.FilterTextBox.TabIndex = 6;
            // 
            // CloudPasswordTextBox
            // 
            this.CloudPasswordTextBox.Location = new System.Drawing.Point(84, 82);
            this.CloudPasswordTextBox.Name = "CloudPasswordTextBox";
            this.CloudPasswordTextBox.Size = new System.Drawing.Size(120, 23);
            this.CloudPasswordTextBox.TabIndex = 7;
            // 
            // CloudUserNameTextBox
            // 
            this.CloudUserNameTextBox.Location = new System.Drawing.Point(299, 52);
            this.CloudUserNameTextBox.Name = "CloudUserNameTextBox";
            this.CloudUserNameTextBox.Size = new System.Drawing.Size(120, 23);
            this.CloudUserNameTextBox.TabIndex = 8;
            // 
            // CloudAccountIdTextBox
            // 
            this.CloudAccountIdTextBox.Location = new System.Drawing.Point(84, 52);
            this.CloudAccountIdTextBox.Name = "CloudAccountIdTextBox";
            this.CloudAccountIdTextBox.Size = new System.Drawing.Size(120, 23);
            this.CloudAccountIdTextBox.TabIndex = 9;
            // 
            // CloudServerAddressTextBox
            // 
            this.CloudServerAddressTextBox.Location = new System.Drawing.Point(94, 22);
            this.CloudServerAddressTextBox.Name = "CloudServerAddressTextBox";
            this.CloudServerAddressTextBox.Size = new System.Drawing.Size(336, 23);
            this.CloudServerAddressTextBox.TabIndex = 10;
            // 
            // ParamLabel
            // 
            this.ParamLabel.AutoSize = true;
            this.ParamLabel.Location = new System.Drawing.Point(10, 115);
            this.ParamLabel.Name = "ParamLabel";
            this.ParamLabel.Size = new System.Drawing.Size(70, 17);
            this.ParamLabel.TabIndex = 11;
            this.ParamLabel.Text = "用户名2";
            // 
            // BSave
            // 
            this.BSave.Location = new System.Drawing.Point(8, 212);
            this.BSave.Name = "BSave";
            this.BSave.Size = new System.Drawing.Size(104, 30);
            this.BSave.TabIndex = 1;
            this.BSave.Text = "保存";
            this.BSave.UseVisualStyleBackColor = true;
            this.BSave.Click += new System.EventHandler(this.ValidateAndSaveLogin);
            // 
            // EnableCheck
            // 
            this.EnableCheck.AutoSize = true;
            this.EnableCheck.Location = new System.Drawing.Point(304, 181);
            this.EnableCheck.Name = "EnableCheck";
            this.EnableCheck.Size = new System.Drawing.Size(15, 14);
            this.EnableCheck.TabIndex = 2;
            this.EnableCheck.UseVisualStyleBackColor = true;
            // 
            // CheckLabel
            // 
            this.CheckLabel.AutoSize = true;
            this.CheckLabel.Location = new System.Drawing.Point(196, 181);
            this.CheckLabel.Name = "CheckLabel";
            this.CheckLabel.Size = new System.Drawing.Size(102, 17);
            this.CheckLabel.TabIndex = 3;
            this.CheckLabel.Text = "登录时读取参数";
            // 
            // AccountLoginButton
            // 
            this.AccountLoginButton.Location = new System.Drawing.Point(120, 212);
            this.AccountLoginButton.Name = "AccountLoginButton";
            this.AccountLoginButton.Size = new System.Drawing.Size(104, 30);
            this.AccountLoginButton.TabIndex = 4;
            this.AccountLoginButton.Text = "账套登录";
            this.AccountLoginButton.UseVisualStyleBackColor = true;
            this.AccountLoginButton.Click += new System.EventHandler(this.FormLoginClick);
            // 
            // DirectBillSyncButton
            // 
            this.DirectBillSyncButton.Location = new System.Drawing.Point(8, 8);
            this.DirectBillSyncButton.Name = "DirectBillSyncButton";
            this.DirectBillSyncButton.Size = new System.Drawing.Size(104, 30);
            this.DirectBillSyncButton.TabIndex = 0;
            this.DirectBillSyncButton.Text = "单据同步(直接)";
            this.DirectBillSyncButton.UseVisualStyleBackColor = true;
            this.DirectBillSyncButton.Click += new System.EventHandler(this.RunSync);
            // 
            // ReturnBillImportButton
            // 
            this.ReturnBillImportButton.Location = new System.Drawing.Point(120, 8);
            this.ReturnBillImportButton.Name = "ReturnBillImportButton";
            this.ReturnBillImportButton.Size = new System.Drawing.Size(104, 30);
            this.ReturnBillImportButton.TabIndex = 1;
            this.ReturnBillImportButton.Text = "退货单导入";
            this.ReturnBillImportButton.UseVisualStyleBackColor = true;
            this.ReturnBillImportButton.Click += new System.EventHandler(this.ShowLoginAndImport);
            // 
            // BCgdd
            // 
            this.BCgdd.Location = new System.Drawing.Point(232, 8);
            this.BCgdd.Name = "BCgdd";
            this.BCgdd.Size = new System.Drawing.Size(104, 30);
            this.BCgdd.TabIndex = 2;
            this.BCgdd.Text = "采购订单(Excel)";
            this.BCgdd.UseVisualStyleBackColor = true;
            this.BCgdd.Click += new System.EventHandler(this.OnOpenAndLoadClick);
            // 
            // BWgrk
            // 
            this.BWgrk.Location = new System.Drawing.Point(344, 8);
            this.BWgrk.Name = "BWgrk";
            this.BWgrk.Size = new System.Drawing.Size(104, 30);
            this.BWgrk.TabIndex = 3;
            this.BWgrk.Text = "外购入库(Excel)";
            this.BWgrk.UseVisualStyleBackColor = true;
            this.BWgrk.Click += new System.EventHandler(this.ImportPurchaseReceipts);
            // 
            // OptionButtonFour
            // 
            this.OptionButtonFour.Location = new System.Drawing.Point(456, 8);
            this.OptionButtonFour.Name = "OptionButtonFour";
            this.OptionButtonFour.Size = new System.Drawing.Size(104, 30);
            this.OptionButtonFour.TabIndex = 4;
            this.OptionButtonFour.Text = "单据同步1";
            this.OptionButtonFour.UseVisualStyleBackColor = true;
            this.OptionButtonFour.Click += new System.EventHandler(this.ShowLoginAndRunSync);
            // 
            // OptionButtonFive
            // 
            this.OptionButtonFive.Location = new System.Drawing.Point(568, 8);
            this.OptionButtonFive.Name = "OptionButtonFive";
            this.OptionButtonFive.Size = new System.Drawing.Size(104, 30);
            this.OptionButtonFive.TabIndex = 5;
            this.OptionButtonFive.Text = "单据导入1";
            this.OptionButtonFive.UseVisualStyleBackColor = true;
            this.OptionButtonFive.Click += new System.EventHandler(this.RunPrimarySyncClick);
            // 
            // AccountDataReleaseButton
            // 
            this.AccountDataReleaseButton.Location = new System.Drawing.Point(680, 8);
            this.AccountDataReleaseButton.Name = "AccountDataReleaseButton";
            this.AccountDataReleaseButton.Size = new System.Drawing.Size(104, 30);
            this.AccountDataReleaseButton.TabIndex = 6;
            this.AccountDataReleaseButton.Text = "账套数据投放";
            this.AccountDataReleaseButton.UseVisualStyleBackColor = true;
            this.AccountDataReleaseButton.Click += new System.EventHandler(this.RunSecondarySyncClick);
            // 
            // BCust
            // 
            this.BCust.Location = new System.Drawing.Point(792, 8);
            this.BCust.Name = "BCust";
            this.BCust.Size = new System.Drawing.Size(104, 30);
            this.BCust.TabIndex = 7;
            this.BCust.Text = "客户导入";
            this.BCust.UseVisualStyleBackColor = true;
            this.BCust.Click += new System.EventHandler(this.CustomerImportClick);
            // 
            // ActionButtonOne
            // 
            this.ActionButtonOne.Location = new System.Drawing.Point(8, 44);
            this.ActionButtonOne.Name = "ActionButtonOne";
            this.ActionButtonOne.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonOne.TabIndex = 8;
            this.ActionButtonOne.Text = "单据导入2";
            this.ActionButtonOne.UseVisualStyleBackColor = true;
            this.ActionButtonOne.Click += new System.EventHandler(this.RunPageTaskClick);
            // 
            // ActionButtonTwo
            // 
            this.ActionButtonTwo.Location = new System.Drawing.Point(120, 44);
            this.ActionButtonTwo.Name = "ActionButtonTwo";
            this.ActionButtonTwo.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonTwo.TabIndex = 9;
            this.ActionButtonTwo.Text = "单据导入3";
            this.ActionButtonTwo.UseVisualStyleBackColor = true;
            this.ActionButtonTwo.Click += new System.EventHandler(this.RunSheetTaskClick);
            // 
            // SalesBillUploadButton
            // 
            this.SalesBillUploadButton.Location = new System.Drawing.Point(232, 44);
            this.SalesBillUploadButton.Name = "SalesBillUploadButton";
            this.SalesBillUploadButton.Size = new System.Drawing.Size(104, 30);
            this.SalesBillUploadButton.TabIndex = 10;
            this.SalesBillUploadButton.Text = "销售单据上传";
            this.SalesBillUploadButton.UseVisualStyleBackColor = true;
            this.SalesBillUploadButton.Click += new System.EventHandler(this.RunExportTask);
            // 
            // ActionButtonFour
            // 
            this.ActionButtonFour.Location = new System.Drawing.Point(344, 44);
            this.ActionButtonFour.Name = "ActionButtonFour";
            this.ActionButtonFour.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonFour.TabIndex = 11;
            this.ActionButtonFour.Text = "单据同步2";
            this.ActionButtonFour.UseVisualStyleBackColor = true;
            this.ActionButtonFour.Click += new System.EventHandler(this.RunLoadTask);
            // 
            // ActionButtonFive
            // 
            this.ActionButtonFive.Location = new System.Drawing.Point(456, 44);
            this.ActionButtonFive.Name = "ActionButtonFive";
            this.ActionButtonFive.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonFive.TabIndex = 12;
            this.ActionButtonFive.Text = "单据导入4";
            this.ActionButtonFive.UseVisualStyleBackColor = true;
            this.ActionButtonFive.Click += new System.EventHandler(this.RunReportLoad);
            // 
            // ActionButtonSix
            // 
            this.ActionButtonSix.Location = new System.Drawing.Point(568, 44);
            this.ActionButtonSix.Name = "ActionButtonSix";
            this.ActionButtonSix.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonSix.TabIndex = 13;
            this.ActionButtonSix.Text = "单据同步3";
            this.ActionButtonSix.UseVisualStyleBackColor = true;
            this.ActionButtonSix.Click += new System.EventHandler(this.RunDetailReportLoad);
            // 
            // BStock
            // 
            this.BStock.Location = new System.Drawing.Point(680, 44);
            this.BStock.Name = "BStock";
            this.BStock.Size = new System.Drawing.Size(104, 30);
            this.BStock.TabIndex = 14;
            this.BStock.Text = "即时库存";
            this.BStock.UseVisualStyleBackColor = true;
            this.BStock.Click += new System.EventHandler(this.Button3_Click);
            // 
            // BSupp
            // 
            this.BSupp.Location = new System.Drawing.Point(792, 44);
            this.BSupp.Name = "BSupp";
            this.BSupp.Size = new System.Drawing.Size(104, 30);
            this.BSupp.TabIndex = 15;
            this.BSupp.Text = "供应商项目";
            this.BSupp.UseVisualStyleBackColor = true;
            this.BSupp.Click += new System.EventHandler(this.QueryBillsAndExport);
            // 
            // BDept
            // 
            this.BDept.Location = new System.Drawing.Point(8, 80);
            this.BDept.Name = "BDept";
            this.BDept.Size = new System.Drawing.Size(104, 30);
            this.BDept.TabIndex = 16;
            this.BDept.Text = "单据明细4";
            this.BDept.UseVisualStyleBackColor = true;
            this.BDept.Click += new System.EventHandler(this.ExportBillsDetailed);
            // 
            // BItem
            // 
            this.BItem.Location = new System.Drawing.Point(120, 80);
            this.BItem.Name = "BItem";
            this.BItem.Size = new System.Drawing.Size(104, 30);
            this.BItem.TabIndex = 17;
            this.BItem.Text = "物料资料";
            this.BItem.UseVisualStyleBackColor = true;
            this.BItem.Click += new System.EventHandler(this.ExportReportToExcel);
            // 
            // BJdScrk
            // 
            this.BJdScrk.Location = new System.Drawing.Point(232, 80);
            this.BJdScrk.Name = "BJdScrk";
            this.BJdScrk.Size = new System.Drawing.Size(104, 30);
            this.BJdScrk.TabIndex = 18;
            this.BJdScrk.Text = "单据报表5";
            this.BJdScrk.UseVisualStyleBackColor = true;
            this.BJdScrk.Click += new System.EventHandler(this.OnExportDataClick);
            // 
            // ActionButtonSeven
            // 
            this.ActionButtonSeven.Location = new System.Drawing.Point(344, 80);
            this.ActionButtonSeven.Name = "ActionButtonSeven";
            this.ActionButtonSeven.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonSeven.TabIndex = 19;
            this.ActionButtonSeven.Text = "单据导入5";
            this.ActionButtonSeven.UseVisualStyleBackColor = true;
            this.ActionButtonSeven.Click += new System.EventHandler(this.OpenSettingsAndSync);
            // 
            // PurchaseBillUploadButton
            // 
            this.PurchaseBillUploadButton.Location = new System.Drawing.Point(456, 80);
            this.PurchaseBillUploadButton.Name = "PurchaseBillUploadButton";
            this.PurchaseBillUploadButton.Size = new System.Drawing.Size(104, 30);
            this.PurchaseBillUploadButton.TabIndex = 20;
            this.PurchaseBillUploadButton.Text = "采购单据上传";
            this.PurchaseBillUploadButton.UseVisualStyleBackColor = true;
            this.PurchaseBillUploadButton.Click += new System.EventHandler(this.OpenFileButton_Click);
            // 
            // BJdscll
            // 
            this.BJdscll.Location = new System.Drawing.Point(568, 80);
            this.BJdscll.Name = "BJdscll";
            this.BJdscll.Size = new System.Drawing.Size(104, 30);
            this.BJdscll.TabIndex = 21;
            this.BJdscll.Text = "单据报表5(筛选)";
            this.BJdscll.UseVisualStyleBackColor = true;
            this.BJdscll.Click += new System.EventHandler(this.OnExportFilteredClick);
            // 
            // RequisitionSuggestionImportButton
            // 
            this.RequisitionSuggestionImportButton.Location = new System.Drawing.Point(680, 80);
            this.RequisitionSuggestionImportButton.Name = "RequisitionSuggestionImportButton";
            this.RequisitionSuggestionImportButton.Size = new System.Drawing.Size(104, 30);
            this.RequisitionSuggestionImportButton.TabIndex = 22;
            this.RequisitionSuggestionImportButton.Text = "申请建议导入";
            this.RequisitionSuggestionImportButton.UseVisualStyleBackColor = true;
            this.RequisitionSuggestionImportButton.Click += new System.EventHandler(this.OnRunDataSyncClick);
            // 
            // BJdsctl
            // 
            this.BJdsctl.Location = new System.Drawing.Point(792, 80);
            this.BJdsctl.Name = "BJdsctl";
            this.BJdsctl.Size = new System.Drawing.Size(104, 30);
            this.BJdsctl.TabIndex = 23;
            this.BJdsctl.Text = "拣货单";
            this.BJdsctl.UseVisualStyleBackColor = true;
            this.BJdsctl.Click += new System.EventHandler(this.ExportPickingList);
            // 
            // BJdsctk
            // 
            this.BJdsctk.Location = new System.Drawing.Point(8, 116);
            this.BJdsctk.Name = "BJdsctk";
            this.BJdsctk.Size = new System.Drawing.Size(104, 30);
            this.BJdsctk.TabIndex = 24;
            this.BJdsctk.Text = "发货通知查询";
            this.BJdsctk.UseVisualStyleBackColor = true;
            this.BJdsctk.Click += new System.EventHandler(this.ExportDetailClick);
            // 
            // PurchaseRequisitionImportButton
            // 
            this.PurchaseRequisitionImportButton.Location = new System.Drawing.Point(120, 116);
            this.PurchaseRequisitionImportButton.Name = "PurchaseRequisitionImportButton";
            this.PurchaseRequisitionImportButton.Size = new System.Drawing.Size(104, 30);
            this.PurchaseRequisitionImportButton.TabIndex = 25;
            this.PurchaseRequisitionImportButton.Text = "采购申请导入";
            this.PurchaseRequisitionImportButton.UseVisualStyleBackColor = true;
            this.PurchaseRequisitionImportButton.Click += new System.EventHandler(this.OnRunPartSyncClick);
            // 
            // ActionButtonEleven
            // 
            this.ActionButtonEleven.Location = new System.Drawing.Point(232, 116);
            this.ActionButtonEleven.Name = "ActionButtonEleven";
            this.ActionButtonEleven.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonEleven.TabIndex = 26;
            this.ActionButtonEleven.Text = "单据同步4";
            this.ActionButtonEleven.UseVisualStyleBackColor = true;
            this.ActionButtonEleven.Click += new System.EventHandler(this.OnRunBillSyncClick);
            // 
            // BCgtl
            // 
            this.BCgtl.Location = new System.Drawing.Point(344, 116);
            this.BCgtl.Name = "BCgtl";
            this.BCgtl.Size = new System.Drawing.Size(104, 30);
            this.BCgtl.TabIndex = 27;
            this.BCgtl.Text = "采购退料";
            this.BCgtl.UseVisualStyleBackColor = true;
            this.BCgtl.Click += new System.EventHandler(this.QueryAndExportBills19Columns);
            // 
            // ActionButtonTwelve
            // 
            this.ActionButtonTwelve.Location = new System.Drawing.Point(456, 116);
            this.ActionButtonTwelve.Name = "ActionButtonTwelve";
            this.ActionButtonTwelve.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonTwelve.TabIndex = 28;
            this.ActionButtonTwelve.Text = "单据导入6";
            this.ActionButtonTwelve.UseVisualStyleBackColor = true;
            this.ActionButtonTwelve.Click += new System.EventHandler(this.SelectAccountAndRun);
            // 
            // BXsth
            // 
            this.BXsth.Location = new System.Drawing.Point(568, 116);
            this.BXsth.Name = "BXsth";
            this.BXsth.Size = new System.Drawing.Size(104, 30);
            this.BXsth.TabIndex = 29;
            this.BXsth.Text = "销售退货";
            this.BXsth.UseVisualStyleBackColor = true;
            this.BXsth.Click += new System.EventHandler(this.OpenAccountAndLoad);
            // 
            // ActionButtonThirteen
            // 
            this.ActionButtonThirteen.Location = new System.Drawing.Point(680, 116);
            this.ActionButtonThirteen.Name = "ActionButtonThirteen";
            this.ActionButtonThirteen.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonThirteen.TabIndex = 30;
            this.ActionButtonThirteen.Text = "单据导入7";
            this.ActionButtonThirteen.UseVisualStyleBackColor = true;
            this.ActionButtonThirteen.Click += new System.EventHandler(this.SelectAccountAndSync);
            // 
            // ActionButtonFourteen
            // 
            this.ActionButtonFourteen.Location = new System.Drawing.Point(792, 116);
            this.ActionButtonFourteen.Name = "ActionButtonFourteen";
            this.ActionButtonFourteen.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonFourteen.TabIndex = 31;
            this.ActionButtonFourteen.Text = "单据导入8";
            this.ActionButtonFourteen.UseVisualStyleBackColor = true;
            this.ActionButtonFourteen.Click += new System.EventHandler(this.ShowBillsClick);
            // 
            // BPyrk
            // 
            this.BPyrk.Location = new System.Drawing.Point(8, 152);
            this.BPyrk.Name = "BPyrk";
            this.BPyrk.Size = new System.Drawing.Size(104, 30);
            this.BPyrk.TabIndex = 32;
            this.BPyrk.Text = "单据报表6";
            this.BPyrk.UseVisualStyleBackColor = true;
            this.BPyrk.Click += new System.EventHandler(this.QueryBills);
            // 
            // BPk
            // 
            this.BPk.Location = new System.Drawing.Point(120, 152);
            this.BPk.Name = "BPk";
            this.BPk.Size = new System.Drawing.Size(104, 30);
            this.BPk.TabIndex = 33;
            this.BPk.Text = "单据报表7";
            this.BPk.UseVisualStyleBackColor = true;
            this.BPk.Click += new System.EventHandler(this.ExportBills);
            // 
            // ActionButtonFifteen
            // 
            this.ActionButtonFifteen.Location = new System.Drawing.Point(232, 152);
            this.ActionButtonFifteen.Name = "ActionButtonFifteen";
            this.ActionButtonFifteen.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonFifteen.TabIndex = 34;
            this.ActionButtonFifteen.Text = "单据同步5";
            this.ActionButtonFifteen.UseVisualStyleBackColor = true;
            this.ActionButtonFifteen.Click += new System.EventHandler(this.ExportBillsClick);
            // 
            // SelectDataSourceButton
            // 
            this.SelectDataSourceButton.Location = new System.Drawing.Point(344, 152);
            this.SelectDataSourceButton.Name = "SelectDataSourceButton";
            this.SelectDataSourceButton.Size = new System.Drawing.Size(104, 30);
            this.SelectDataSourceButton.TabIndex = 35;
            this.SelectDataSourceButton.Text = "选择数据源";
            this.SelectDataSourceButton.UseVisualStyleBackColor = true;
            this.SelectDataSourceButton.Click += new System.EventHandler(this.OpenLoginDialog);
            // 
            // ExcelBillImportButton
            // 
            this.ExcelBillImportButton.Location = new System.Drawing.Point(456, 152);
            this.ExcelBillImportButton.Name = "ExcelBillImportButton";
            this.ExcelBillImportButton.Size = new System.Drawing.Size(104, 30);
            this.ExcelBillImportButton.TabIndex = 36;
            this.ExcelBillImportButton.Text = "Excel单据导入";
            this.ExcelBillImportButton.UseVisualStyleBackColor = true;
            this.ExcelBillImportButton.Click += new System.EventHandler(this.OpenFileDialog);
            // 
            // SalesBillImportButton
            // 
            this.SalesBillImportButton.Location = new System.Drawing.Point(568, 152);
            this.SalesBillImportButton.Name = "SalesBillImportButton";
            this.SalesBillImportButton.Size = new System.Drawing.Size(104, 30);
            this.SalesBillImportButton.TabIndex = 37;
            this.SalesBillImportButton.Text = "销售单据导入";
            this.SalesBillImportButton.UseVisualStyleBackColor = true;
            this.SalesBillImportButton.Click += new System.EventHandler(this.LoginAndLoad);
            // 
            // BSctkd
            // 
            this.BSctkd.Location = new System.Drawing.Point(680, 152);
            this.BSctkd.Name = "BSctkd";
            this.BSctkd.Size = new System.Drawing.Size(104, 30);
            this.BSctkd.TabIndex = 38;
            this.BSctkd.Text = "单据明细8";
            this.BSctkd.UseVisualStyleBackColor = true;
            this.BSctkd.Click += new System.EventHandler(this.ExportDetailClick2);
            // 
            // BScrkd
            // 
            this.BScrkd.Location = new System.Drawing.Point(792, 152);
            this.BScrkd.Name = "BScrkd";
            this.BScrkd.Size = new System.Drawing.Size(104, 30);
            this.BScrkd.TabIndex = 39;
            this.BScrkd.Text = "单据汇总8";
            this.BScrkd.UseVisualStyleBackColor = true;
            this.BScrkd.Click += new System.EventHandler(this.ExportSummaryClick);
            // 
            // BSctld
            // 
            this.BSctld.Location = new System.Drawing.Point(8, 188);
            this.BSctld.Name = "BSctld";
            this.BSctld.Size = new System.Drawing.Size(104, 30);
            this.BSctld.TabIndex = 40;
            this.BSctld.Text = "收料单";
            this.BSctld.UseVisualStyleBackColor = true;
            this.BSctld.Click += new System.EventHandler(this.ExportPurchaseReceiveBills);
            // 
            // BSclld
            // 
            this.BSclld.Location = new System.Drawing.Point(120, 188);
            this.BSclld.Name = "BSclld";
            this.BSclld.Size = new System.Drawing.Size(104, 30);
            this.BSclld.TabIndex = 41;
            this.BSclld.Text = "领料查询";
            this.BSclld.UseVisualStyleBackColor = true;
            this.BSclld.Click += new System.EventHandler(this.QueryClick);
            // 
            // BMo
            // 
            this.BMo.Location = new System.Drawing.Point(232, 188);
            this.BMo.Name = "BMo";
            this.BMo.Size = new System.Drawing.Size(104, 30);
            this.BMo.TabIndex = 42;
            this.BMo.Text = "生产订单";
            this.BMo.UseVisualStyleBackColor = true;
            this.BMo.Click += new System.EventHandler(this.ExportFullReportClick);
            // 
            // BWwtl
            // 
            this.BWwtl.Location = new System.Drawing.Point(344, 188);
            this.BWwtl.Name = "BWwtl";
            this.BWwtl.Size = new System.Drawing.Size(104, 30);
            this.BWwtl.TabIndex = 43;
            this.BWwtl.Text = "单据报表9";
            this.BWwtl.UseVisualStyleBackColor = true;
            this.BWwtl.Click += new System.EventHandler(this.QueryAndExport5);
            // 
            // BWwlld
            // 
            this.BWwlld.Location = new System.Drawing.Point(456, 188);
            this.BWwlld.Name = "BWwlld";
            this.BWwlld.Size = new System.Drawing.Size(104, 30);
            this.BWwlld.TabIndex = 44;
            this.BWwlld.Text = "库存查询";
            this.BWwlld.UseVisualStyleBackColor = true;
            this.BWwlld.Click += new System.EventHandler(this.ExportInventoryToExcel);
            // 
            // bwwdd
            // 
            this.bwwdd.Location = new System.Drawing.Point(568, 188);
            this.bwwdd.Name = "bwwdd";
            this.bwwdd.Size = new System.Drawing.Size(104, 30);
            this.bwwdd.TabIndex = 45;
            this.bwwdd.Text = "采购价目";
            this.bwwdd.UseVisualStyleBackColor = true;
            this.bwwdd.Click += new System.EventHandler(this.QueryBillsWithFilterAndExport);
            // 
            // BXWwlld
            // 
            this.BXWwlld.Location = new System.Drawing.Point(8, 8);
            this.BXWwlld.Name = "BXWwlld";
            this.BXWwlld.Size = new System.Drawing.Size(104, 30);
            this.BXWwlld.TabIndex = 0;
            this.BXWwlld.Text = "单据报表10";
            this.BXWwlld.UseVisualStyleBackColor = true;
            this.BXWwlld.Click += new System.EventHandler(this.OnExportClick3);
            // 
            // BXscll
            // 
            this.BXscll.Location = new System.Drawing.Point(120, 8);
            this.BXscll.Name = "BXscll";
            this.BXscll.Size = new System.Drawing.Size(104, 30);
            this.BXscll.TabIndex = 1;
            this.BXscll.Text = "单据报表11";
            this.BXscll.UseVisualStyleBackColor = true;
            this.BXscll.Click += new System.EventHandler(this.ExportDatedBills);
            // 
            // BXscrkd
            // 
            this.BXscrkd.Location = new System.Drawing.Point(232, 8);
            this.BXscrkd.Name = "BXscrkd";
            this.BXscrkd.Size = new System.Drawing.Size(104, 30);
            this.BXscrkd.TabIndex = 2;
            this.BXscrkd.Text = "单据列表11";
            this.BXscrkd.UseVisualStyleBackColor = true;
            this.BXscrkd.Click += new System.EventHandler(this.ExportBillList);
            // 
            // button23
            // 
            this.button23.Location = new System.Drawing.Point(344, 8);
            this.button23.Name = "button23";
            this.button23.Size = new System.Drawing.Size(104, 30);
            this.button23.TabIndex = 3;
            this.button23.Text = "单据导入9";
            this.button23.UseVisualStyleBackColor = true;
            this.button23.Click += new System.EventHandler(this.OpenAndImportBills);
            // 
            // BXsctld
            // 
            this.BXsctld.Location = new System.Drawing.Point(456, 8);
            this.BXsctld.Name = "BXsctld";
            this.BXsctld.Size = new System.Drawing.Size(104, 30);
            this.BXsctld.TabIndex = 4;
            this.BXsctld.Text = "物料出货统计";
            this.BXsctld.UseVisualStyleBackColor = true;
            this.BXsctld.Click += new System.EventHandler(this.OnExportButtonClick);
            // 
            // BXwwtld
            // 
            this.BXwwtld.Location = new System.Drawing.Point(568, 8);
            this.BXwwtld.Name = "BXwwtld";
            this.BXwwtld.Size = new System.Drawing.Size(104, 30);
            this.BXwwtld.TabIndex = 5;
            this.BXwwtld.Text = "销售订单BOM";
            this.BXwwtld.UseVisualStyleBackColor = true;
            this.BXwwtld.Click += new System.EventHandler(this.ExportSalesOrderBom);
            // 
            // button26
            // 
            this.button26.Location = new System.Drawing.Point(680, 8);
            this.button26.Name = "button26";
            this.button26.Size = new System.Drawing.Size(104, 30);
            this.button26.TabIndex = 6;
            this.button26.Text = "单据同步6";
            this.button26.UseVisualStyleBackColor = true;
            this.button26.Click += new System.EventHandler(this.OpenClick);
            // 
            // InitialImportButton
            // 
            this.InitialImportButton.Location = new System.Drawing.Point(792, 8);
            this.InitialImportButton.Name = "InitialImportButton";
            this.InitialImportButton.Size = new System.Drawing.Size(104, 30);
            this.InitialImportButton.TabIndex = 7;
            this.InitialImportButton.Text = "初始化导入";
            this.InitialImportButton.UseVisualStyleBackColor = true;
            this.InitialImportButton.Click += new System.EventHandler(this.OpenLoginAndLoad);
            // 
            // ModeGroup
            // 
            this.ModeGroup.Controls.Add(this.FilterGroup);
            this.ModeGroup.Controls.Add(this.ScopeGroup);
            this.ModeGroup.Controls.Add(this.SortGroup);
            this.ModeGroup.Location = new System.Drawing.Point(456, 4);
            this.ModeGroup.Name = "ModeGroup";
            this.ModeGroup.Size = new System.Drawing.Size(449, 84);
            this.ModeGroup.TabIndex = 5;
            this.ModeGroup.TabStop = false;
            this.ModeGroup.Text = "导入模式";
            // 
            // FilterGroup
            // 
            this.FilterGroup.Controls.Add(this.DataCenterEnabledRadio);
            this.FilterGroup.Controls.Add(this.DataCenterDisabledRadio);
            this.FilterGroup.Location = new System.Drawing.Point(8, 20);
            this.FilterGroup.Name = "FilterGroup";
            this.FilterGroup.Size = new System.Drawing.Size(140, 56);
            this.FilterGroup.TabIndex = 0;
            this.FilterGroup.TabStop = false;
            this.FilterGroup.Text = "数据中心";
            // 
            // DataCenterEnabledRadio
            // 
            this.DataCenterEnabledRadio.AutoSize = true;
            this.DataCenterEnabledRadio.Location = new System.Drawing.Point(8, 24);
            this.DataCenterEnabledRadio.Name = "DataCenterEnabledRadio";
            this.DataCenterEnabledRadio.Size = new System.Drawing.Size(50, 21);
            this.DataCenterEnabledRadio.TabIndex = 0;
            this.DataCenterEnabledRadio.TabStop = true;
            this.DataCenterEnabledRadio.Text = "启用";
            this.DataCenterEnabledRadio.UseVisualStyleBackColor = true;
            this.DataCenterEnabledRadio.Click += new System.EventHandler(this.SaveSelectedMode);
            // 
            // DataCenterDisabledRadio
            // 
            this.DataCenterDisabledRadio.AutoSize = true;
            this.DataCenterDisabledRadio.Location = new System.Drawing.Point(72, 24);
            this.DataCenterDisabledRadio.Name = "DataCenterDisabledRadio";
            this.DataCenterDisabledRadio.Size = new System.Drawing.Size(64, 21);
            this.DataCenterDisabledRadio.TabIndex = 1;
            this.DataCenterDisabledRadio.TabStop = true;
            this.DataCenterDisabledRadio.Text = "不启用";
            this.DataCenterDisabledRadio.UseVisualStyleBackColor = true;
            this.DataCenterDisabledRadio.Click += new System.EventHandler(this.SaveSelectedMode);
            // 
            // ProgressStatusLabel
            // 
            this.ProgressStatusLabel.Name = "ProgressStatusLabel";
            this.ProgressStatusLabel.Size = new System.Drawing.Size(0, 17);
            // 
            // BXScylqd
            // 
            this.BXScylqd.Location = new System.Drawing.Point(8, 44);
            this.BXScylqd.Name = "BXScylqd";
            this.BXScylqd.Size = new System.Drawing.Size(104, 30);
            this.BXScylqd.TabIndex = 8;
            this.BXScylqd.Text = "采购订单下载";
            this.BXScylqd.UseVisualStyleBackColor = true;
            this.BXScylqd.Click += new System.EventHandler(this.QueryBillsClick);
            // 
            // Bwlqd
            // 
            this.Bwlqd.Location = new System.Drawing.Point(120, 44);
            this.Bwlqd.Name = "Bwlqd";
            this.Bwlqd.Size = new System.Drawing.Size(104, 30);
            this.Bwlqd.TabIndex = 9;
            this.Bwlqd.Text = "单据报表12";
            this.Bwlqd.UseVisualStyleBackColor = true;
            this.Bwlqd.Click += new System.EventHandler(this.ExportBillsToExcel);
            // 
            // Bwwwlqd
            // 
            this.Bwwwlqd.Location = new System.Drawing.Point(232, 44);
            this.Bwwwlqd.Name = "Bwwwlqd";
            this.Bwwwlqd.Size = new System.Drawing.Size(104, 30);
            this.Bwwwlqd.TabIndex = 10;
            this.Bwwwlqd.Text = "单据报表13";
            this.Bwwwlqd.UseVisualStyleBackColor = true;
            this.Bwwwlqd.Click += new System.EventHandler(this.QueryAndExportBills);
            // 
            // BXwwwlqd
            // 
            this.BXwwwlqd.Location = new System.Drawing.Point(344, 44);
            this.BXwwwlqd.Name = "BXwwwlqd";
            this.BXwwwlqd.Size = new System.Drawing.Size(104, 30);
            this.BXwwwlqd.TabIndex = 11;
            this.BXwwwlqd.Text = "单据报表14";
            this.BXwwwlqd.UseVisualStyleBackColor = true;
            this.BXwwwlqd.Click += new System.EventHandler(this.OnQueryAndFillGridClick);
            // 
            // BXgsqd
            // 
            this.BXgsqd.Location = new System.Drawing.Point(456, 44);
            this.BXgsqd.Name = "BXgsqd";
            this.BXgsqd.Size = new System.Drawing.Size(104, 30);
            this.BXgsqd.TabIndex = 12;
            this.BXgsqd.Text = "通行证查询";
            this.BXgsqd.UseVisualStyleBackColor = true;
            this.BXgsqd.Click += new System.EventHandler(this.ExportPassportBills);
            // 
            // BXxgsqd
            // 
            this.BXxgsqd.Location = new System.Drawing.Point(568, 44);
            this.BXxgsqd.Name = "BXxgsqd";
            this.BXxgsqd.Size = new System.Drawing.Size(104, 30);
            this.BXxgsqd.TabIndex = 13;
            this.BXxgsqd.Text = "销售执行台账";
            this.BXxgsqd.UseVisualStyleBackColor = true;
            this.BXxgsqd.Click += new System.EventHandler(this.QueryBillsToExcel);
            // 
            // SearchBox
            // 
            this.SearchBox.Location = new System.Drawing.Point(102, 256);
            this.SearchBox.Name = "SearchBox";
            this.SearchBox.Size = new System.Drawing.Size(160, 23);
            this.SearchBox.TabIndex = 6;
            // 
            // SearchLabel
            // 
            this.SearchLabel.AutoSize = true;
            this.SearchLabel.Location = new System.Drawing.Point(8, 259);
            this.SearchLabel.Name = "SearchLabel";
            this.SearchLabel.Size = new System.Drawing.Size(88, 17);
            this.SearchLabel.TabIndex = 7;
            this.SearchLabel.Text = "加密锁服务器";
            // 
            // SearchButton
            // 
            this.SearchButton.Location = new System.Drawing.Point(268, 256);
            this.SearchButton.Name = "SearchButton";
            this.SearchButton.Size = new System.Drawing.Size(80, 26);
            this.SearchButton.TabIndex = 8;
            this.SearchButton.Text = "删除表";
            this.SearchButton.UseVisualStyleBackColor = true;
            this.SearchButton.Click += new System.EventHandler(this.ClearAccessRecords);
            // 
            // AccountRestoreButton
            // 
            this.AccountRestoreButton.Location = new System.Drawing.Point(680, 44);
            this.AccountRestoreButton.Name = "AccountRestoreButton";
            this.AccountRestoreButton.Size = new System.Drawing.Size(104, 30);
            this.AccountRestoreButton.TabIndex = 14;
            this.AccountRestoreButton.Text = "账套恢复";
            this.AccountRestoreButton.UseVisualStyleBackColor = true;
            this.AccountRestoreButton.Click += new System.EventHandler(this.ImportFirstSource);
            // 
            // button28
            // 
            this.button28.Location = new System.Drawing.Point(792, 44);
            this.button28.Name = "button28";
            this.button28.Size = new System.Drawing.Size(104, 30);
            this.button28.TabIndex = 15;
            this.button28.Text = "记录同步1";
            this.button28.UseVisualStyleBackColor = true;
            this.button28.Click += new System.EventHandler(this.ImportSecondSource);
            // 
            // button29
            // 
            this.button29.Location = new System.Drawing.Point(8, 80);
            this.button29.Name = "button29";
            this.button29.Size = new System.Drawing.Size(104, 30);
            this.button29.TabIndex = 16;
            this.button29.Text = "记录同步2";
            this.button29.UseVisualStyleBackColor = true;
            this.button29.Click += new System.EventHandler(this.ImportThirdSource);
            // 
            // WriteCommandSyncButton
            // 
            this.WriteCommandSyncButton.Location = new System.Drawing.Point(120, 80);
            this.WriteCommandSyncButton.Name = "WriteCommandSyncButton";
            this.WriteCommandSyncButton.Size = new System.Drawing.Size(104, 30);
            this.WriteCommandSyncButton.TabIndex = 17;
            this.WriteCommandSyncButton.Text = "写入命令同步";
            this.WriteCommandSyncButton.UseVisualStyleBackColor = true;
            this.WriteCommandSyncButton.Click += new System.EventHandler(this.OpenAndSyncClick);
            // 
            // ActionButtonNineteen
            // 
            this.ActionButtonNineteen.Location = new System.Drawing.Point(232, 80);
            this.ActionButtonNineteen.Name = "ActionButtonNineteen";
            this.ActionButtonNineteen.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonNineteen.TabIndex = 18;
            this.ActionButtonNineteen.Text = "单据导入10";
            this.ActionButtonNineteen.UseVisualStyleBackColor = true;
            this.ActionButtonNineteen.Click += new System.EventHandler(this.OpenDatabaseAndRunWorker);
            // 
            // ActionButtonTwenty
            // 
            this.ActionButtonTwenty.Location = new System.Drawing.Point(344, 80);
            this.ActionButtonTwenty.Name = "ActionButtonTwenty";
            this.ActionButtonTwenty.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonTwenty.TabIndex = 19;
            this.ActionButtonTwenty.Text = "单据导入11";
            this.ActionButtonTwenty.UseVisualStyleBackColor = true;
            this.ActionButtonTwenty.Click += new System.EventHandler(this.OpenDatabaseAndRunLoginWorker);
            // 
            // DataUpdateButton
            // 
            this.DataUpdateButton.Location = new System.Drawing.Point(456, 80);
            this.DataUpdateButton.Name = "DataUpdateButton";
            this.DataUpdateButton.Size = new System.Drawing.Size(104, 30);
            this.DataUpdateButton.TabIndex = 20;
            this.DataUpdateButton.Text = "数据更新";
            this.DataUpdateButton.UseVisualStyleBackColor = true;
            this.DataUpdateButton.Click += new System.EventHandler(this.OpenDataUpdate);
            // 
            // MaterialPrepListImportButton
            // 
            this.MaterialPrepListImportButton.Location = new System.Drawing.Point(568, 80);
            this.MaterialPrepListImportButton.Name = "MaterialPrepListImportButton";
            this.MaterialPrepListImportButton.Size = new System.Drawing.Size(104, 30);
            this.MaterialPrepListImportButton.TabIndex = 21;
            this.MaterialPrepListImportButton.Text = "备料清单导入";
            this.MaterialPrepListImportButton.UseVisualStyleBackColor = true;
            this.MaterialPrepListImportButton.Click += new System.EventHandler(this.SelectDatabaseAndLoad);
            // 
            // DetailLabel
            // 
            this.DetailLabel.AutoSize = true;
            this.DetailLabel.Location = new System.Drawing.Point(18, 181);
            this.DetailLabel.Name = "DetailLabel";
            this.DetailLabel.Size = new System.Drawing.Size(46, 17);
            this.DetailLabel.TabIndex = 9;
            this.DetailLabel.Text = "密码2";
            // 
            // DetailBox
            // 
            this.DetailBox.Location = new System.Drawing.Point(70, 178);
            this.DetailBox.Name = "DetailBox";
            this.DetailBox.Size = new System.Drawing.Size(120, 23);
            this.DetailBox.TabIndex = 10;
            // 
            // AdoDataImportButton
            // 
            this.AdoDataImportButton.Location = new System.Drawing.Point(680, 80);
            this.AdoDataImportButton.Name = "AdoDataImportButton";
            this.AdoDataImportButton.Size = new System.Drawing.Size(104, 30);
            this.AdoDataImportButton.TabIndex = 22;
            this.AdoDataImportButton.Text = "ADO数据导入";
            this.AdoDataImportButton.UseVisualStyleBackColor = true;
            this.AdoDataImportButton.Click += new System.EventHandler(this.ImportButtonClick);
            // 
            // ActionButtonTwentyFour
            // 
            this.ActionButtonTwentyFour.Location = new System.Drawing.Point(792, 80);
            this.ActionButtonTwentyFour.Name = "ActionButtonTwentyFour";
            this.ActionButtonTwentyFour.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonTwentyFour.TabIndex = 23;
            this.ActionButtonTwentyFour.Text = "单据同步7";
            this.ActionButtonTwentyFour.UseVisualStyleBackColor = true;
            this.ActionButtonTwentyFour.Click += new System.EventHandler(this.SelectAccountAndLoad);
            // 
            // ScopeGroup
            // 
            this.ScopeGroup.Controls.Add(this.NoPreImportCheckRadio);
            this.ScopeGroup.Controls.Add(this.PreImportCheckRadio);
            this.ScopeGroup.Location = new System.Drawing.Point(154, 20);
            this.ScopeGroup.Name = "ScopeGroup";
            this.ScopeGroup.Size = new System.Drawing.Size(140, 56);
            this.ScopeGroup.TabIndex = 1;
            this.ScopeGroup.TabStop = false;
            this.ScopeGroup.Text = "导入前检查资料";
            // 
            // NoPreImportCheckRadio
            // 
            this.NoPreImportCheckRadio.AutoSize = true;
            this.NoPreImportCheckRadio.Location = new System.Drawing.Point(8, 24);
            this.NoPreImportCheckRadio.Name = "NoPreImportCheckRadio";
            this.NoPreImportCheckRadio.Size = new System.Drawing.Size(64, 21);
            this.NoPreImportCheckRadio.TabIndex = 0;
            this.NoPreImportCheckRadio.TabStop = true;
            this.NoPreImportCheckRadio.Text = "不检查";
            this.NoPreImportCheckRadio.UseVisualStyleBackColor = true;
            this.NoPreImportCheckRadio.Click += new System.EventHandler(this.ExecuteDeleteCommand);
            // 
            // PreImportCheckRadio
            // 
            this.PreImportCheckRadio.AutoSize = true;
            this.PreImportCheckRadio.Location = new System.Drawing.Point(72, 24);
            this.PreImportCheckRadio.Name = "PreImportCheckRadio";
            this.PreImportCheckRadio.Size = new System.Drawing.Size(50, 21);
            this.PreImportCheckRadio.TabIndex = 1;
            this.PreImportCheckRadio.TabStop = true;
            this.PreImportCheckRadio.Text = "检查";
            this.PreImportCheckRadio.UseVisualStyleBackColor = true;
            this.PreImportCheckRadio.Click += new System.EventHandler(this.ExecuteCreateCommand);
            // 
            // ActionButtonTwentyFive
            // 
            this.ActionButtonTwentyFive.Location = new System.Drawing.Point(8, 116);
            this.ActionButtonTwentyFive.Name = "ActionButtonTwentyFive";
            this.ActionButtonTwentyFive.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonTwentyFive.TabIndex = 24;
            this.ActionButtonTwentyFive.Text = "单据同步8";
            this.ActionButtonTwentyFive.UseVisualStyleBackColor = true;
            this.ActionButtonTwentyFive.Click += new System.EventHandler(this.OnLoadAccountClick);
            // 
            // ActionButtonTwentySix
            // 
            this.ActionButtonTwentySix.Location = new System.Drawing.Point(120, 116);
            this.ActionButtonTwentySix.Name = "ActionButtonTwentySix";
            this.ActionButtonTwentySix.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonTwentySix.TabIndex = 25;
            this.ActionButtonTwentySix.Text = "单据同步9";
            this.ActionButtonTwentySix.UseVisualStyleBackColor = true;
            this.ActionButtonTwentySix.Click += new System.EventHandler(this.OpenButton_Click);
            // 
            // ActionButtonTwentySeven
            // 
            this.ActionButtonTwentySeven.Location = new System.Drawing.Point(232, 116);
            this.ActionButtonTwentySeven.Name = "ActionButtonTwentySeven";
            this.ActionButtonTwentySeven.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonTwentySeven.TabIndex = 26;
            this.ActionButtonTwentySeven.Text = "单据同步10";
            this.ActionButtonTwentySeven.UseVisualStyleBackColor = true;
            this.ActionButtonTwentySeven.Click += new System.EventHandler(this.OnLoginClick);
            // 
            // ActionButtonTwentyEight
            // 
            this.ActionButtonTwentyEight.Location = new System.Drawing.Point(344, 116);
            this.ActionButtonTwentyEight.Name = "ActionButtonTwentyEight";
            this.ActionButtonTwentyEight.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonTwentyEight.TabIndex = 27;
            this.ActionButtonTwentyEight.Text = "单据同步11";
            this.ActionButtonTwentyEight.UseVisualStyleBackColor = true;
            this.ActionButtonTwentyEight.Click += new System.EventHandler(this.OpenFormAndRefresh);
            // 
            // ActionButtonTwentyNine
            // 
            this.ActionButtonTwentyNine.Location = new System.Drawing.Point(456, 116);
            this.ActionButtonTwentyNine.Name = "ActionButtonTwentyNine";
            this.ActionButtonTwentyNine.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonTwentyNine.TabIndex = 28;
            this.ActionButtonTwentyNine.Text = "单据导入12";
            this.ActionButtonTwentyNine.UseVisualStyleBackColor = true;
            this.ActionButtonTwentyNine.Click += new System.EventHandler(this.OpenFormAndReload);
            // 
            // ActionButtonThirty
            // 
            this.ActionButtonThirty.Location = new System.Drawing.Point(568, 116);
            this.ActionButtonThirty.Name = "ActionButtonThirty";
            this.ActionButtonThirty.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonThirty.TabIndex = 29;
            this.ActionButtonThirty.Text = "单据导入13";
            this.ActionButtonThirty.UseVisualStyleBackColor = true;
            this.ActionButtonThirty.Click += new System.EventHandler(this.OnOpenDialogClick);
            // 
            // ActionButtonThirtyOne
            // 
            this.ActionButtonThirtyOne.Location = new System.Drawing.Point(680, 116);
            this.ActionButtonThirtyOne.Name = "ActionButtonThirtyOne";
            this.ActionButtonThirtyOne.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonThirtyOne.TabIndex = 30;
            this.ActionButtonThirtyOne.Text = "单据同步12";
            this.ActionButtonThirtyOne.UseVisualStyleBackColor = true;
            this.ActionButtonThirtyOne.Click += new System.EventHandler(this.RunSyncClick);
            // 
            // ActionButtonThirtyTwo
            // 
            this.ActionButtonThirtyTwo.Location = new System.Drawing.Point(792, 116);
            this.ActionButtonThirtyTwo.Name = "ActionButtonThirtyTwo";
            this.ActionButtonThirtyTwo.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonThirtyTwo.TabIndex = 31;
            this.ActionButtonThirtyTwo.Text = "单据导入14";
            this.ActionButtonThirtyTwo.UseVisualStyleBackColor = true;
            this.ActionButtonThirtyTwo.Click += new System.EventHandler(this.LoadItemDataClick);
            // 
            // BasicDataImportButton
            // 
            this.BasicDataImportButton.Location = new System.Drawing.Point(8, 152);
            this.BasicDataImportButton.Name = "BasicDataImportButton";
            this.BasicDataImportButton.Size = new System.Drawing.Size(104, 30);
            this.BasicDataImportButton.TabIndex = 32;
            this.BasicDataImportButton.Text = "基础资料导入";
            this.BasicDataImportButton.UseVisualStyleBackColor = true;
            this.BasicDataImportButton.Click += new System.EventHandler(this.ImportBasicDataClick);
            // 
            // DetailDataImportButton
            // 
            this.DetailDataImportButton.Location = new System.Drawing.Point(120, 152);
            this.DetailDataImportButton.Name = "DetailDataImportButton";
            this.DetailDataImportButton.Size = new System.Drawing.Size(104, 30);
            this.DetailDataImportButton.TabIndex = 33;
            this.DetailDataImportButton.Text = "明细资料导入";
            this.DetailDataImportButton.UseVisualStyleBackColor = true;
            this.DetailDataImportButton.Click += new System.EventHandler(this.ImportDetailDataClick);
            // 
            // FlowWriteBackImportButton
            // 
            this.FlowWriteBackImportButton.Location = new System.Drawing.Point(232, 152);
            this.FlowWriteBackImportButton.Name = "FlowWriteBackImportButton";
            this.FlowWriteBackImportButton.Size = new System.Drawing.Size(104, 30);
            this.FlowWriteBackImportButton.TabIndex = 34;
            this.FlowWriteBackImportButton.Text = "流程回写导入";
            this.FlowWriteBackImportButton.UseVisualStyleBackColor = true;
            this.FlowWriteBackImportButton.Click += new System.EventHandler(this.RecordImportClick);
            // 
            // DistributionOrderDownloadButton
            // 
            this.DistributionOrderDownloadButton.Location = new System.Drawing.Point(344, 152);
            this.DistributionOrderDownloadButton.Name = "DistributionOrderDownloadButton";
            this.DistributionOrderDownloadButton.Size = new System.Drawing.Size(104, 30);
            this.DistributionOrderDownloadButton.TabIndex = 35;
            this.DistributionOrderDownloadButton.Text = "配送单下载";
            this.DistributionOrderDownloadButton.UseVisualStyleBackColor = true;
            this.DistributionOrderDownloadButton.Click += new System.EventHandler(this.DistributionImportClick);
            // 
            // BTlsqd
            // 
            this.BTlsqd.Location = new System.Drawing.Point(456, 152);
            this.BTlsqd.Name = "BTlsqd";
            this.BTlsqd.Size = new System.Drawing.Size(104, 30);
            this.BTlsqd.TabIndex = 36;
            this.BTlsqd.Text = "单据报表15";
            this.BTlsqd.UseVisualStyleBackColor = true;
            this.BTlsqd.Click += new System.EventHandler(this.OnQueryAndExportClick);
            // 
            // bsubitem
            // 
            this.bsubitem.Location = new System.Drawing.Point(568, 152);
            this.bsubitem.Name = "bsubitem";
            this.bsubitem.Size = new System.Drawing.Size(104, 30);
            this.bsubitem.TabIndex = 37;
            this.bsubitem.Text = "单据列表16";
            this.bsubitem.UseVisualStyleBackColor = true;
            this.bsubitem.Click += new System.EventHandler(this.OnExportBillListClick);
            // 
            // AccountNumberImportButton
            // 
            this.AccountNumberImportButton.Location = new System.Drawing.Point(680, 152);
            this.AccountNumberImportButton.Name = "AccountNumberImportButton";
            this.AccountNumberImportButton.Size = new System.Drawing.Size(104, 30);
            this.AccountNumberImportButton.TabIndex = 38;
            this.AccountNumberImportButton.Text = "户号导入";
            this.AccountNumberImportButton.UseVisualStyleBackColor = true;
            this.AccountNumberImportButton.Click += new System.EventHandler(this.AccountImportClick);
            // 
            // button43
            // 
            this.button43.Location = new System.Drawing.Point(792, 152);
            this.button43.Name = "button43";
            this.button43.Size = new System.Drawing.Size(104, 30);
            this.button43.TabIndex = 39;
            this.button43.Text = "单据同步13";
            this.button43.UseVisualStyleBackColor = true;
            this.button43.Click += new System.EventHandler(this.BillSyncerClick);
            // 
            // StockBillSaveButton
            // 
            this.StockBillSaveButton.Location = new System.Drawing.Point(8, 188);
            this.StockBillSaveButton.Name = "StockBillSaveButton";
            this.StockBillSaveButton.Size = new System.Drawing.Size(104, 30);
            this.StockBillSaveButton.TabIndex = 40;
            this.StockBillSaveButton.Text = "库存单保存";
            this.StockBillSaveButton.UseVisualStyleBackColor = true;
            this.StockBillSaveButton.Click += new System.EventHandler(this.CloudBridgeClick);
            // 
            // WorkCenterButton
            // 
            this.WorkCenterButton.Location = new System.Drawing.Point(120, 188);
            this.WorkCenterButton.Name = "WorkCenterButton";
            this.WorkCenterButton.Size = new System.Drawing.Size(104, 30);
            this.WorkCenterButton.TabIndex = 41;
            this.WorkCenterButton.Text = "工作中心";
            this.WorkCenterButton.UseVisualStyleBackColor = true;
            this.WorkCenterButton.Click += new System.EventHandler(this.ExportBillDetail);
            // 
            // PurchaseReturnDetailButton
            // 
            this.PurchaseReturnDetailButton.Location = new System.Drawing.Point(232, 188);
            this.PurchaseReturnDetailButton.Name = "PurchaseReturnDetailButton";
            this.PurchaseReturnDetailButton.Size = new System.Drawing.Size(104, 30);
            this.PurchaseReturnDetailButton.TabIndex = 42;
            this.PurchaseReturnDetailButton.Text = "采购退料(明细)";
            this.PurchaseReturnDetailButton.UseVisualStyleBackColor = true;
            this.PurchaseReturnDetailButton.Click += new System.EventHandler(this.QueryAndExportBills22Columns);
            // 
            // bsupgroup
            // 
            this.bsupgroup.Location = new System.Drawing.Point(344, 188);
            this.bsupgroup.Name = "bsupgroup";
            this.bsupgroup.Size = new System.Drawing.Size(104, 30);
            this.bsupgroup.TabIndex = 43;
            this.bsupgroup.Text = "单据明细16";
            this.bsupgroup.UseVisualStyleBackColor = true;
            this.bsupgroup.Click += new System.EventHandler(this.OnExportBillDetailsClick);
            // 
            // bcustgroup
            // 
            this.bcustgroup.Location = new System.Drawing.Point(456, 188);
            this.bcustgroup.Name = "bcustgroup";
            this.bcustgroup.Size = new System.Drawing.Size(104, 30);
            this.bcustgroup.TabIndex = 44;
            this.bcustgroup.Text = "存货查询";
            this.bcustgroup.UseVisualStyleBackColor = true;
            this.bcustgroup.Click += new System.EventHandler(this.ExportDetailReport);
            // 
            // bitemgroup
            // 
            this.bitemgroup.Location = new System.Drawing.Point(568, 188);
            this.bitemgroup.Name = "bitemgroup";
            this.bitemgroup.Size = new System.Drawing.Size(104, 30);
            this.bitemgroup.TabIndex = 45;
            this.bitemgroup.Text = "物料分组";
            this.bitemgroup.UseVisualStyleBackColor = true;
            this.bitemgroup.Click += new System.EventHandler(this.ExportBillSummary);
            // 
            // SortGroup
            // 
            this.SortGroup.Controls.Add(this.MiddleDatabaseImportRadio);
            this.SortGroup.Controls.Add(this.FileImportRadio);
            this.SortGroup.Location = new System.Drawing.Point(300, 20);
            this.SortGroup.Name = "SortGroup";
            this.SortGroup.Size = new System.Drawing.Size(140, 56);
            this.SortGroup.TabIndex = 2;
            this.SortGroup.TabStop = false;
            this.SortGroup.Text = "导入方式";
            // 
            // MiddleDatabaseImportRadio
            // 
            this.MiddleDatabaseImportRadio.AutoSize = true;
            this.MiddleDatabaseImportRadio.Location = new System.Drawing.Point(8, 24);
            this.MiddleDatabaseImportRadio.Name = "MiddleDatabaseImportRadio";
            this.MiddleDatabaseImportRadio.Size = new System.Drawing.Size(64, 21);
            this.MiddleDatabaseImportRadio.TabIndex = 0;
            this.MiddleDatabaseImportRadio.TabStop = true;
            this.MiddleDatabaseImportRadio.Text = "中间库";
            this.MiddleDatabaseImportRadio.UseVisualStyleBackColor = true;
            this.MiddleDatabaseImportRadio.Click += new System.EventHandler(this.ShowUserPanelClick);
            // 
            // FileImportRadio
            // 
            this.FileImportRadio.AutoSize = true;
            this.FileImportRadio.Location = new System.Drawing.Point(72, 24);
            this.FileImportRadio.Name = "FileImportRadio";
            this.FileImportRadio.Size = new System.Drawing.Size(50, 21);
            this.FileImportRadio.TabIndex = 1;
            this.FileImportRadio.TabStop = true;
            this.FileImportRadio.Text = "文件";
            this.FileImportRadio.UseVisualStyleBackColor = true;
            this.FileImportRadio.Click += new System.EventHandler(this.HideUserPanelClick);
            // 
            // ConditionGroup
            // 
            this.ConditionGroup.Controls.Add(this.ConditionQueryButton);
            this.ConditionGroup.Controls.Add(this.MiddleDbPasswordBox);
            this.ConditionGroup.Controls.Add(this.MiddleDbPasswordLabel);
            this.ConditionGroup.Controls.Add(this.MiddleDbUserNameBox);
            this.ConditionGroup.Controls.Add(this.MiddleDbUserNameLabel);
            this.ConditionGroup.Controls.Add(this.CompanyFilterBox);
            this.ConditionGroup.Controls.Add(this.MiddleDbDatabaseLabel);
            this.ConditionGroup.Controls.Add(this.AccountFilterBox);
            this.ConditionGroup.Controls.Add(this.MiddleDbServerLabel);
            this.ConditionGroup.Location = new System.Drawing.Point(456, 94);
            this.ConditionGroup.Name = "ConditionGroup";
            this.ConditionGroup.Size = new System.Drawing.Size(449, 120);
            this.ConditionGroup.TabIndex = 11;
            this.ConditionGroup.TabStop = false;
            this.ConditionGroup.Text = "中间数据库";
            // 
            // ConditionQueryButton
            // 
            this.ConditionQueryButton.Location = new System.Drawing.Point(10, 84);
            this.ConditionQueryButton.Name = "ConditionQueryButton";
            this.ConditionQueryButton.Size = new System.Drawing.Size(104, 30);
            this.ConditionQueryButton.TabIndex = 0;
            this.ConditionQueryButton.Text = "连接保存";
            this.ConditionQueryButton.UseVisualStyleBackColor = true;
            this.ConditionQueryButton.Click += new System.EventHandler(this.InitializeDatabaseClick);
            // 
            // MiddleDbPasswordBox
            // 
            this.MiddleDbPasswordBox.Location = new System.Drawing.Point(292, 52);
            this.MiddleDbPasswordBox.Name = "MiddleDbPasswordBox";
            this.MiddleDbPasswordBox.Size = new System.Drawing.Size(136, 23);
            this.MiddleDbPasswordBox.TabIndex = 1;
            // 
            // MiddleDbPasswordLabel
            // 
            this.MiddleDbPasswordLabel.AutoSize = true;
            this.MiddleDbPasswordLabel.Location = new System.Drawing.Point(228, 55);
            this.MiddleDbPasswordLabel.Name = "MiddleDbPasswordLabel";
            this.MiddleDbPasswordLabel.Size = new System.Drawing.Size(60, 17);
            this.MiddleDbPasswordLabel.TabIndex = 2;
            this.MiddleDbPasswordLabel.Text = "密码";
            // 
            // MiddleDbUserNameBox
            // 
            this.MiddleDbUserNameBox.Location = new System.Drawing.Point(74, 52);
            this.MiddleDbUserNameBox.Name = "MiddleDbUserNameBox";
            this.MiddleDbUserNameBox.Size = new System.Drawing.Size(136, 23);
            this.MiddleDbUserNameBox.TabIndex = 3;
            // 
            // MiddleDbUserNameLabel
            // 
            this.MiddleDbUserNameLabel.AutoSize = true;
            this.MiddleDbUserNameLabel.Location = new System.Drawing.Point(10, 55);
            this.MiddleDbUserNameLabel.Name = "MiddleDbUserNameLabel";
            this.MiddleDbUserNameLabel.Size = new System.Drawing.Size(60, 17);
            this.MiddleDbUserNameLabel.TabIndex = 4;
            this.MiddleDbUserNameLabel.Text = "用户名";
            // 
            // CompanyFilterBox
            // 
            this.CompanyFilterBox.Location = new System.Drawing.Point(292, 22);
            this.CompanyFilterBox.Name = "CompanyFilterBox";
            this.CompanyFilterBox.Size = new System.Drawing.Size(136, 23);
            this.CompanyFilterBox.TabIndex = 5;
            // 
            // MiddleDbDatabaseLabel
            // 
            this.MiddleDbDatabaseLabel.AutoSize = true;
            this.MiddleDbDatabaseLabel.Location = new System.Drawing.Point(228, 25);
            this.MiddleDbDatabaseLabel.Name = "MiddleDbDatabaseLabel";
            this.MiddleDbDatabaseLabel.Size = new System.Drawing.Size(60, 17);
            this.MiddleDbDatabaseLabel.TabIndex = 6;
            this.MiddleDbDatabaseLabel.Text = "数据库";
            // 
            // AccountFilterBox
            // 
            this.AccountFilterBox.Location = new System.Drawing.Point(74, 22);
            this.AccountFilterBox.Name = "AccountFilterBox";
            this.AccountFilterBox.Size = new System.Drawing.Size(136, 23);
            this.AccountFilterBox.TabIndex = 7;
            // 
            // MiddleDbServerLabel
            // 
            this.MiddleDbServerLabel.AutoSize = true;
            this.MiddleDbServerLabel.Location = new System.Drawing.Point(10, 25);
            this.MiddleDbServerLabel.Name = "MiddleDbServerLabel";
            this.MiddleDbServerLabel.Size = new System.Drawing.Size(60, 17);
            this.MiddleDbServerLabel.TabIndex = 8;
            this.MiddleDbServerLabel.Text = "服务器";
            // 
            // buser
            // 
            this.buser.Location = new System.Drawing.Point(456, 220);
            this.buser.Name = "buser";
            this.buser.Size = new System.Drawing.Size(104, 30);
            this.buser.TabIndex = 12;
            this.buser.Text = "采购订单同步";
            this.buser.UseVisualStyleBackColor = true;
            this.buser.Click += new System.EventHandler(this.OnSyncClick);
            // 
            // bunit
            // 
            this.bunit.Location = new System.Drawing.Point(568, 220);
            this.bunit.Name = "bunit";
            this.bunit.Size = new System.Drawing.Size(104, 30);
            this.bunit.TabIndex = 13;
            this.bunit.Text = "应收汇总同步";
            this.bunit.UseVisualStyleBackColor = true;
            this.bunit.Click += new System.EventHandler(this.OnRefreshClick);
            // 
            // PeriodTab
            // 
            this.PeriodTab.Controls.Add(this.SalesReturnStatsButton);
            this.PeriodTab.Controls.Add(this.CustomerOrderButton);
            this.PeriodTab.Controls.Add(this.ActionButtonFortyFive);
            this.PeriodTab.Controls.Add(this.ActionButtonFortySix);
            this.PeriodTab.Controls.Add(this.LoadingListButton);
            this.PeriodTab.Controls.Add(this.WipCostButton);
            this.PeriodTab.Controls.Add(this.ContractProductDetailButton);
            this.PeriodTab.Controls.Add(this.ProductionOrderExecutionButton);
            this.PeriodTab.Controls.Add(this.InterfaceDataLogButton);
            this.PeriodTab.Controls.Add(this.RdDemandButton);
            this.PeriodTab.Controls.Add(this.PeriodTextBox);
            this.PeriodTab.Controls.Add(this.PeriodLabel);
            this.PeriodTab.Controls.Add(this.ItemNameTextBox);
            this.PeriodTab.Controls.Add(this.ItemNameLabel);
            this.PeriodTab.Controls.Add(this.CustomerTextBox);
            this.PeriodTab.Controls.Add(this.CustomerLabel);
            this.PeriodTab.Controls.Add(this.PeriodEndDatePicker);
            this.PeriodTab.Controls.Add(this.MaterialMasterDataButton);
            this.PeriodTab.Controls.Add(this.PeriodStartLabel);
            this.PeriodTab.Controls.Add(this.PeriodStartDatePicker);
            this.PeriodTab.Controls.Add(this.PeriodEndLabel);
            this.PeriodTab.Controls.Add(this.PeriodLogoBox);
            this.PeriodTab.Controls.Add(this.PeriodGrid);
            this.PeriodTab.Controls.Add(this.ErrorGroup);
            this.PeriodTab.Location = new System.Drawing.Point(4, 4);
            this.PeriodTab.Name = "PeriodTab";
            this.PeriodTab.Padding = new System.Windows.Forms.Padding(3);
            this.PeriodTab.Size = new System.Drawing.Size(913, 400);
            this.PeriodTab.TabIndex = 7;
            this.PeriodTab.Text = "数据库报表";
            this.PeriodTab.UseVisualStyleBackColor = true;
            // 
            // SalesReturnStatsButton
            // 
            this.SalesReturnStatsButton.Location = new System.Drawing.Point(8, 78);
            this.SalesReturnStatsButton.Name = "SalesReturnStatsButton";
            this.SalesReturnStatsButton.Size = new System.Drawing.Size(104, 30);
            this.SalesReturnStatsButton.TabIndex = 0;
            this.SalesReturnStatsButton.Text = "退货统计";
            this.SalesReturnStatsButton.UseVisualStyleBackColor = true;
            this.SalesReturnStatsButton.Click += new System.EventHandler(this.ExportSalesReturnStats);
            // 
            // CustomerOrderButton
            // 
            this.CustomerOrderButton.Location = new System.Drawing.Point(120, 78);
            this.CustomerOrderButton.Name = "CustomerOrderButton";
            this.CustomerOrderButton.Size = new System.Drawing.Size(104, 30);
            this.CustomerOrderButton.TabIndex = 1;
            this.CustomerOrderButton.Text = "客户订单";
            this.CustomerOrderButton.UseVisualStyleBackColor = true;
            this.CustomerOrderButton.Click += new System.EventHandler(this.ExportCustomerOrderReport);
            // 
            // ActionButtonFortyFive
            // 
            this.ActionButtonFortyFive.Location = new System.Drawing.Point(232, 78);
            this.ActionButtonFortyFive.Name = "ActionButtonFortyFive";
            this.ActionButtonFortyFive.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonFortyFive.TabIndex = 2;
            this.ActionButtonFortyFive.Text = "SQL报表1";
            this.ActionButtonFortyFive.UseVisualStyleBackColor = true;
            this.ActionButtonFortyFive.Click += new System.EventHandler(this.ExportReport);
            // 
            // ActionButtonFortySix
            // 
            this.ActionButtonFortySix.Location = new System.Drawing.Point(344, 78);
            this.ActionButtonFortySix.Name = "ActionButtonFortySix";
            this.ActionButtonFortySix.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonFortySix.TabIndex = 3;
            this.ActionButtonFortySix.Text = "SQL报表2";
            this.ActionButtonFortySix.UseVisualStyleBackColor = true;
            this.ActionButtonFortySix.Click += new System.EventHandler(this.LoadReportClick);
            // 
            // LoadingListButton
            // 
            this.LoadingListButton.Location = new System.Drawing.Point(456, 78);
            this.LoadingListButton.Name = "LoadingListButton";
            this.LoadingListButton.Size = new System.Drawing.Size(104, 30);
            this.LoadingListButton.TabIndex = 4;
            this.LoadingListButton.Text = "装车单";
            this.LoadingListButton.UseVisualStyleBackColor = true;
            this.LoadingListButton.Click += new System.EventHandler(this.LoadResultsToGrid);
            // 
            // WipCostButton
            // 
            this.WipCostButton.Location = new System.Drawing.Point(8, 114);
            this.WipCostButton.Name = "WipCostButton";
            this.WipCostButton.Size = new System.Drawing.Size(104, 30);
            this.WipCostButton.TabIndex = 5;
            this.WipCostButton.Text = "在制品成本";
            this.WipCostButton.UseVisualStyleBackColor = true;
            this.WipCostButton.Click += new System.EventHandler(this.ExportWipCostReport);
            // 
            // ContractProductDetailButton
            // 
            this.ContractProductDetailButton.Location = new System.Drawing.Point(120, 114);
            this.ContractProductDetailButton.Name = "ContractProductDetailButton";
            this.ContractProductDetailButton.Size = new System.Drawing.Size(104, 30);
            this.ContractProductDetailButton.TabIndex = 6;
            this.ContractProductDetailButton.Text = "合同产品明细";
            this.ContractProductDetailButton.UseVisualStyleBackColor = true;
            this.ContractProductDetailButton.Click += new System.EventHandler(this.ExportQueryResult);
            // 
            // ProductionOrderExecutionButton
            // 
            this.ProductionOrderExecutionButton.Location = new System.Drawing.Point(232, 114);
            this.ProductionOrderExecutionButton.Name = "ProductionOrderExecutionButton";
            this.ProductionOrderExecutionButton.Size = new System.Drawing.Size(104, 30);
            this.ProductionOrderExecutionButton.TabIndex = 7;
            this.ProductionOrderExecutionButton.Text = "生产订单执行";
            this.ProductionOrderExecutionButton.UseVisualStyleBackColor = true;
            this.ProductionOrderExecutionButton.Click += new System.EventHandler(this.ExportProductionOrderExecution);
            // 
            // InterfaceDataLogButton
            // 
            this.InterfaceDataLogButton.Location = new System.Drawing.Point(344, 114);
            this.InterfaceDataLogButton.Name = "InterfaceDataLogButton";
            this.InterfaceDataLogButton.Size = new System.Drawing.Size(104, 30);
            this.InterfaceDataLogButton.TabIndex = 8;
            this.InterfaceDataLogButton.Text = "接口数据记录";
            this.InterfaceDataLogButton.UseVisualStyleBackColor = true;
            this.InterfaceDataLogButton.Click += new System.EventHandler(this.QueryAndExport);
            // 
            // RdDemandButton
            // 
            this.RdDemandButton.Location = new System.Drawing.Point(456, 114);
            this.RdDemandButton.Name = "RdDemandButton";
            this.RdDemandButton.Size = new System.Drawing.Size(104, 30);
            this.RdDemandButton.TabIndex = 9;
            this.RdDemandButton.Text = "研发需求单";
            this.RdDemandButton.UseVisualStyleBackColor = true;
            this.RdDemandButton.Click += new System.EventHandler(this.ExportRdDemandReport);
            // 
            // PeriodTextBox
            // 
            this.PeriodTextBox.Location = new System.Drawing.Point(46, 8);
            this.PeriodTextBox.Name = "PeriodTextBox";
            this.PeriodTextBox.Size = new System.Drawing.Size(100, 23);
            this.PeriodTextBox.TabIndex = 10;
            // 
            // PeriodLabel
            // 
            this.PeriodLabel.AutoSize = true;
            this.PeriodLabel.Location = new System.Drawing.Point(8, 11);
            this.PeriodLabel.Name = "PeriodLabel";
            this.PeriodLabel.Size = new System.Drawing.Size(32, 17);
            this.PeriodLabel.TabIndex = 11;
            this.PeriodLabel.Text = "期间";
            // 
            // ItemNameTextBox
            // 
            this.ItemNameTextBox.Location = new System.Drawing.Point(190, 8);
            this.ItemNameTextBox.Name = "ItemNameTextBox";
            this.ItemNameTextBox.Size = new System.Drawing.Size(100, 23);
            this.ItemNameTextBox.TabIndex = 12;
            // 
            // ItemNameLabel
            // 
            this.ItemNameLabel.AutoSize = true;
            this.ItemNameLabel.Location = new System.Drawing.Point(152, 11);
            this.ItemNameLabel.Name = "ItemNameLabel";
            this.ItemNameLabel.Size = new System.Drawing.Size(32, 17);
            this.ItemNameLabel.TabIndex = 13;
            this.ItemNameLabel.Text = "物料";
            // 
            // CustomerTextBox
            // 
            this.CustomerTextBox.Location = new System.Drawing.Point(334, 8);
            this.CustomerTextBox.Name = "CustomerTextBox";
            this.CustomerTextBox.Size = new System.Drawing.Size(100, 23);
            this.CustomerTextBox.TabIndex = 14;
            // 
            // CustomerLabel
            // 
            this.CustomerLabel.AutoSize = true;
            this.CustomerLabel.Location = new System.Drawing.Point(296, 11);
            this.CustomerLabel.Name = "CustomerLabel";
            this.CustomerLabel.Size = new System.Drawing.Size(32, 17);
            this.CustomerLabel.TabIndex = 15;
            this.CustomerLabel.Text = "客户";
            // 
            // PeriodEndDatePicker
            // 
            this.PeriodEndDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.PeriodEndDatePicker.Location = new System.Drawing.Point(256, 40);
            this.PeriodEndDatePicker.Name = "PeriodEndDatePicker";
            this.PeriodEndDatePicker.Size = new System.Drawing.Size(110, 23);
            this.PeriodEndDatePicker.TabIndex = 19;
            // 
            // MaterialMasterDataButton
            // 
            this.MaterialMasterDataButton.Location = new System.Drawing.Point(8, 150);
            this.MaterialMasterDataButton.Name = "MaterialMasterDataButton";
            this.MaterialMasterDataButton.Size = new System.Drawing.Size(104, 30);
            this.MaterialMasterDataButton.TabIndex = 17;
            this.MaterialMasterDataButton.Text = "物料基础资料";
            this.MaterialMasterDataButton.UseVisualStyleBackColor = true;
            this.MaterialMasterDataButton.Click += new System.EventHandler(this.LoadGridFromSql);
            // 
            // PeriodStartLabel
            // 
            this.PeriodStartLabel.AutoSize = true;
            this.PeriodStartLabel.Location = new System.Drawing.Point(8, 43);
            this.PeriodStartLabel.Name = "PeriodStartLabel";
            this.PeriodStartLabel.Size = new System.Drawing.Size(60, 17);
            this.PeriodStartLabel.TabIndex = 18;
            this.PeriodStartLabel.Text = "开始日期";
            // 
            // PeriodStartDatePicker
            // 
            this.PeriodStartDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.PeriodStartDatePicker.Location = new System.Drawing.Point(74, 40);
            this.PeriodStartDatePicker.Name = "PeriodStartDatePicker";
            this.PeriodStartDatePicker.Size = new System.Drawing.Size(110, 23);
            this.PeriodStartDatePicker.TabIndex = 16;
            // 
            // PeriodEndLabel
            // 
            this.PeriodEndLabel.AutoSize = true;
            this.PeriodEndLabel.Location = new System.Drawing.Point(190, 43);
            this.PeriodEndLabel.Name = "PeriodEndLabel";
            this.PeriodEndLabel.Size = new System.Drawing.Size(60, 17);
            this.PeriodEndLabel.TabIndex = 20;
            this.PeriodEndLabel.Text = "结束日期";
            // 
            // PeriodLogoBox
            // 
            this.PeriodLogoBox.Location = new System.Drawing.Point(372, 40);
            this.PeriodLogoBox.Name = "PeriodLogoBox";
            this.PeriodLogoBox.Size = new System.Drawing.Size(32, 32);
            this.PeriodLogoBox.TabIndex = 21;
            this.PeriodLogoBox.TabStop = false;
            // 
            // PeriodGrid
            // 
            this.PeriodGrid.Location = new System.Drawing.Point(8, 186);
            this.PeriodGrid.Name = "PeriodGrid";
            this.PeriodGrid.Size = new System.Drawing.Size(897, 206);
            this.PeriodGrid.TabIndex = 22;
            // 
            // ErrorGroup
            // 
            this.ErrorGroup.Controls.Add(this.ErrorQueryButton);
            this.ErrorGroup.Controls.Add(this.PasswordTextBox);
            this.ErrorGroup.Controls.Add(this.PasswordLabel);
            this.ErrorGroup.Controls.Add(this.UserTextBox);
            this.ErrorGroup.Controls.Add(this.UserLabel);
            this.ErrorGroup.Controls.Add(this.DatabaseTextBox);
            this.ErrorGroup.Controls.Add(this.DatabaseLabel);
            this.ErrorGroup.Controls.Add(this.ServerTextBox);
            this.ErrorGroup.Controls.Add(this.ServerLabel);
            this.ErrorGroup.Location = new System.Drawing.Point(620, 4);
            this.ErrorGroup.Name = "ErrorGroup";
            this.ErrorGroup.Size = new System.Drawing.Size(285, 170);
            this.ErrorGroup.TabIndex = 23;
            this.ErrorGroup.TabStop = false;
            this.ErrorGroup.Text = "SQL Server 连接";
            // 
            // ErrorQueryButton
            // 
            this.ErrorQueryButton.Location = new System.Drawing.Point(212, 130);
            this.ErrorQueryButton.Name = "ErrorQueryButton";
            this.ErrorQueryButton.Size = new System.Drawing.Size(64, 30);
            this.ErrorQueryButton.TabIndex = 0;
            this.ErrorQueryButton.Text = "测试连接";
            this.ErrorQueryButton.UseVisualStyleBackColor = true;
            this.ErrorQueryButton.Click += new System.EventHandler(this.TestConnectionClick);
            // 
            // PasswordTextBox
            // 
            this.PasswordTextBox.Location = new System.Drawing.Point(76, 112);
            this.PasswordTextBox.Name = "PasswordTextBox";
            this.PasswordTextBox.Size = new System.Drawing.Size(130, 23);
            this.PasswordTextBox.TabIndex = 1;
            // 
            // PasswordLabel
            // 
            this.PasswordLabel.AutoSize = true;
            this.PasswordLabel.Location = new System.Drawing.Point(10, 115);
            this.PasswordLabel.Name = "PasswordLabel";
            this.PasswordLabel.Size = new System.Drawing.Size(60, 17);
            this.PasswordLabel.TabIndex = 2;
            this.PasswordLabel.Text = "密码";
            // 
            // UserTextBox
            // 
            this.UserTextBox.Location = new System.Drawing.Point(76, 82);
            this.UserTextBox.Name = "UserTextBox";
            this.UserTextBox.Size = new System.Drawing.Size(130, 23);
            this.UserTextBox.TabIndex = 3;
            // 
            // UserLabel
            // 
            this.UserLabel.AutoSize = true;
            this.UserLabel.Location = new System.Drawing.Point(10, 85);
            this.UserLabel.Name = "UserLabel";
            this.UserLabel.Size = new System.Drawing.Size(60, 17);
            this.UserLabel.TabIndex = 4;
            this.UserLabel.Text = "用户名";
            // 
            // DatabaseTextBox
            // 
            this.DatabaseTextBox.Location = new System.Drawing.Point(76, 52);
            this.DatabaseTextBox.Name = "DatabaseTextBox";
            this.DatabaseTextBox.Size = new System.Drawing.Size(130, 23);
            this.DatabaseTextBox.TabIndex = 5;
            // 
            // DatabaseLabel
            // 
            this.DatabaseLabel.AutoSize = true;
            this.DatabaseLabel.Location = new System.Drawing.Point(10, 55);
            this.DatabaseLabel.Name = "DatabaseLabel";
            this.DatabaseLabel.Size = new System.Drawing.Size(60, 17);
            this.DatabaseLabel.TabIndex = 6;
            this.DatabaseLabel.Text = "数据库";
            // 
            // ServerTextBox
            // 
            this.ServerTextBox.Location = new System.Drawing.Point(76, 22);
            this.ServerTextBox.Name = "ServerTextBox";
            this.ServerTextBox.Size = new System.Drawing.Size(130, 23);
            this.ServerTextBox.TabIndex = 7;
            // 
            // ServerLabel
            // 
            this.ServerLabel.AutoSize = true;
            this.ServerLabel.Location = new System.Drawing.Point(10, 25);
            this.ServerLabel.Name = "ServerLabel";
            this.ServerLabel.Size = new System.Drawing.Size(60, 17);
            this.ServerLabel.TabIndex = 8;
            this.ServerLabel.Text = "服务器";
            // 
            // ReturnTab
            // 
            this.ReturnTab.Controls.Add(this.ExportEndCodeBox);
            this.ReturnTab.Controls.Add(this.ExportBillNoLabel);
            this.ReturnTab.Controls.Add(this.CustomerBox);
            this.ReturnTab.Controls.Add(this.ExportCustomerLabel);
            this.ReturnTab.Controls.Add(this.ExportEndDatePicker);
            this.ReturnTab.Controls.Add(this.ExportEndDateLabel);
            this.ReturnTab.Controls.Add(this.ExportStartDateLabel);
            this.ReturnTab.Controls.Add(this.ReturnLogoBox);
            this.ReturnTab.Controls.Add(this.CustomerItemSqlReportButton);
            this.ReturnTab.Controls.Add(this.ReceiptCostDetailButton);
            this.ReturnTab.Controls.Add(this.XmlSqlQueryButton);
            this.ReturnTab.Controls.Add(this.TransferBillExportButton);
            this.ReturnTab.Controls.Add(this.LabTestOutboundButton);
            this.ReturnTab.Controls.Add(this.LabTestOrderButton);
            this.ReturnTab.Controls.Add(this.LabTestStatsButton);
            this.ReturnTab.Controls.Add(this.button91);
            this.ReturnTab.Controls.Add(this.ActionButtonSixtyThree);
            this.ReturnTab.Controls.Add(this.SummaryExportButton);
            this.ReturnTab.Controls.Add(this.ActionButtonSixtyFive);
            this.ReturnTab.Controls.Add(this.ActionButtonSixtySix);
            this.ReturnTab.Controls.Add(this.button94);
            this.ReturnTab.Controls.Add(this.bSchbd);
            this.ReturnTab.Controls.Add(this.btschbd);
            this.ReturnTab.Controls.Add(this.btlsq);
            this.ReturnTab.Controls.Add(this.button98);
            this.ReturnTab.Controls.Add(this.button97);
            this.ReturnTab.Controls.Add(this.button99);
            this.ReturnTab.Controls.Add(this.DetailExportButton);
            this.ReturnTab.Controls.Add(this.ActionButtonSeventyTwo);
            this.ReturnTab.Controls.Add(this.ActionButtonSeventyThree);
            this.ReturnTab.Controls.Add(this.button103);
            this.ReturnTab.Controls.Add(this.ActionButtonSeventyFive);
            this.ReturnTab.Controls.Add(this.ActionButtonSeventySix);
            this.ReturnTab.Controls.Add(this.bzzcxd);
            this.ReturnTab.Controls.Add(this.btZzcxd);
            this.ReturnTab.Controls.Add(this.ActionButtonSeventySeven);
            this.ReturnTab.Controls.Add(this.ActionButtonSeventyEight);
            this.ReturnTab.Controls.Add(this.button106);
            this.ReturnTab.Controls.Add(this.ExportByUserButton);
            this.ReturnTab.Controls.Add(this.ActionButtonEightyOne);
            this.ReturnTab.Controls.Add(this.ExportByNumberButton);
            this.ReturnTab.Controls.Add(this.ExportByDateButton);
            this.ReturnTab.Controls.Add(this.ExportByPeriodButton);
            this.ReturnTab.Controls.Add(this.PostingStatusExportButton);
            this.ReturnTab.Controls.Add(this.ChoiceGroup);
            this.ReturnTab.Controls.Add(this.ActionButtonEightySix);
            this.ReturnTab.Controls.Add(this.BXscbld);
            this.ReturnTab.Controls.Add(this.Bscbld);
            this.ReturnTab.Controls.Add(this.ExportStartDatePicker);
            this.ReturnTab.Controls.Add(this.ActionButtonEightySeven);
            this.ReturnTab.Controls.Add(this.ActionButtonEightyEight);
            this.ReturnTab.Controls.Add(this.ActionButtonEightyNine);
            this.ReturnTab.Controls.Add(this.ActionButtonNinety);
            this.ReturnTab.Controls.Add(this.SalesOrderWebButton);
            this.ReturnTab.Controls.Add(this.ReportExportButton);
            this.ReturnTab.Controls.Add(this.BackupExportButton);
            this.ReturnTab.Controls.Add(this.ActionButtonNinetyFour);
            this.ReturnTab.Controls.Add(this.PurchaseOrderQueryButton);
            this.ReturnTab.Controls.Add(this.BInitXsthd);
            this.ReturnTab.Controls.Add(this.BInitXsckd);
            this.ReturnTab.Controls.Add(this.BInitCgtld);
            this.ReturnTab.Controls.Add(this.BInitCgrkd);
            this.ReturnTab.Controls.Add(this.BillListExportButton);
            this.ReturnTab.Controls.Add(this.BillDetailExportButton);
            this.ReturnTab.Controls.Add(this.StockReceiptDetailButton);
            this.ReturnTab.Controls.Add(this.StockReceiptQueryButton);
            this.ReturnTab.Controls.Add(this.button65);
            this.ReturnTab.Controls.Add(this.button66);
            this.ReturnTab.Controls.Add(this.EngineeringPlanOrderButton);
            this.ReturnTab.Controls.Add(this.PlanOrderButton);
            this.ReturnTab.Controls.Add(this.ExpenseRequestButton);
            this.ReturnTab.Controls.Add(this.ExpenseReimbursementButton);
            this.ReturnTab.Controls.Add(this.FullBillReportButton);
            this.ReturnTab.Controls.Add(this.BillSummaryReportButton);
            this.ReturnTab.Controls.Add(this.BasicBillReportButton);
            this.ReturnTab.Location = new System.Drawing.Point(4, 4);
            this.ReturnTab.Name = "ReturnTab";
            this.ReturnTab.Padding = new System.Windows.Forms.Padding(3);
            this.ReturnTab.Size = new System.Drawing.Size(913, 400);
            this.ReturnTab.TabIndex = 8;
            this.ReturnTab.Text = "报表导出";
            this.ReturnTab.UseVisualStyleBackColor = true;
            // 
            // ExportEndCodeBox
            // 
            this.ExportEndCodeBox.Location = new System.Drawing.Point(46, 8);
            this.ExportEndCodeBox.Name = "ExportEndCodeBox";
            this.ExportEndCodeBox.Size = new System.Drawing.Size(120, 23);
            this.ExportEndCodeBox.TabIndex = 0;
            // 
            // ExportBillNoLabel
            // 
            this.ExportBillNoLabel.AutoSize = true;
            this.ExportBillNoLabel.Location = new System.Drawing.Point(8, 11);
            this.ExportBillNoLabel.Name = "ExportBillNoLabel";
            this.ExportBillNoLabel.Size = new System.Drawing.Size(32, 17);
            this.ExportBillNoLabel.TabIndex = 1;
            this.ExportBillNoLabel.Text = "单号";
            // 
            // CustomerBox
            // 
            this.CustomerBox.Location = new System.Drawing.Point(210, 8);
            this.CustomerBox.Name = "CustomerBox";
            this.CustomerBox.Size = new System.Drawing.Size(120, 23);
            this.CustomerBox.TabIndex = 2;
            // 
            // ExportCustomerLabel
            // 
            this.ExportCustomerLabel.AutoSize = true;
            this.ExportCustomerLabel.Location = new System.Drawing.Point(172, 11);
            this.ExportCustomerLabel.Name = "ExportCustomerLabel";
            this.ExportCustomerLabel.Size = new System.Drawing.Size(32, 17);
            this.ExportCustomerLabel.TabIndex = 3;
            this.ExportCustomerLabel.Text = "客户";
            // 
            // ExportEndDatePicker
            // 
            this.ExportEndDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.ExportEndDatePicker.Location = new System.Drawing.Point(584, 8);
            this.ExportEndDatePicker.Name = "ExportEndDatePicker";
            this.ExportEndDatePicker.Size = new System.Drawing.Size(110, 23);
            this.ExportEndDatePicker.TabIndex = 4;
            // 
            // ExportEndDateLabel
            // 
            this.ExportEndDateLabel.AutoSize = true;
            this.ExportEndDateLabel.Location = new System.Drawing.Point(518, 11);
            this.ExportEndDateLabel.Name = "ExportEndDateLabel";
            this.ExportEndDateLabel.Size = new System.Drawing.Size(60, 17);
            this.ExportEndDateLabel.TabIndex = 5;
            this.ExportEndDateLabel.Text = "结束日期";
            // 
            // ExportStartDateLabel
            // 
            this.ExportStartDateLabel.AutoSize = true;
            this.ExportStartDateLabel.Location = new System.Drawing.Point(336, 11);
            this.ExportStartDateLabel.Name = "ExportStartDateLabel";
            this.ExportStartDateLabel.Size = new System.Drawing.Size(60, 17);
            this.ExportStartDateLabel.TabIndex = 6;
            this.ExportStartDateLabel.Text = "开始日期";
            // 
            // ReturnLogoBox
            // 
            this.ReturnLogoBox.Location = new System.Drawing.Point(700, 8);
            this.ReturnLogoBox.Name = "ReturnLogoBox";
            this.ReturnLogoBox.Size = new System.Drawing.Size(32, 32);
            this.ReturnLogoBox.TabIndex = 7;
            this.ReturnLogoBox.TabStop = false;
            // 
            // CustomerItemSqlReportButton
            // 
            this.CustomerItemSqlReportButton.Location = new System.Drawing.Point(8, 50);
            this.CustomerItemSqlReportButton.Name = "CustomerItemSqlReportButton";
            this.CustomerItemSqlReportButton.Size = new System.Drawing.Size(104, 30);
            this.CustomerItemSqlReportButton.TabIndex = 8;
            this.CustomerItemSqlReportButton.Text = "SQL报表3";
            this.CustomerItemSqlReportButton.UseVisualStyleBackColor = true;
            this.CustomerItemSqlReportButton.Click += new System.EventHandler(this.ExportCustomerItemSqlReport);
            // 
            // ReceiptCostDetailButton
            // 
            this.ReceiptCostDetailButton.Location = new System.Drawing.Point(120, 50);
            this.ReceiptCostDetailButton.Name = "ReceiptCostDetailButton";
            this.ReceiptCostDetailButton.Size = new System.Drawing.Size(104, 30);
            this.ReceiptCostDetailButton.TabIndex = 9;
            this.ReceiptCostDetailButton.Text = "入库成本明细";
            this.ReceiptCostDetailButton.UseVisualStyleBackColor = true;
            this.ReceiptCostDetailButton.Click += new System.EventHandler(this.ExportReceiptCostDetail);
            // 
            // XmlSqlQueryButton
            // 
            this.XmlSqlQueryButton.Location = new System.Drawing.Point(232, 50);
            this.XmlSqlQueryButton.Name = "XmlSqlQueryButton";
            this.XmlSqlQueryButton.Size = new System.Drawing.Size(104, 30);
            this.XmlSqlQueryButton.TabIndex = 10;
            this.XmlSqlQueryButton.Text = "SQL查询(XML)";
            this.XmlSqlQueryButton.UseVisualStyleBackColor = true;
            this.XmlSqlQueryButton.Click += new System.EventHandler(this.RunQueryClick);
            // 
            // TransferBillExportButton
            // 
            this.TransferBillExportButton.Location = new System.Drawing.Point(344, 50);
            this.TransferBillExportButton.Name = "TransferBillExportButton";
            this.TransferBillExportButton.Size = new System.Drawing.Size(104, 30);
            this.TransferBillExportButton.TabIndex = 11;
            this.TransferBillExportButton.Text = "调拨单导出";
            this.TransferBillExportButton.UseVisualStyleBackColor = true;
            this.TransferBillExportButton.Click += new System.EventHandler(this.OpenExportForm);
            // 
            // LabTestOutboundButton
            // 
            this.LabTestOutboundButton.Location = new System.Drawing.Point(456, 50);
            this.LabTestOutboundButton.Name = "LabTestOutboundButton";
            this.LabTestOutboundButton.Size = new System.Drawing.Size(104, 30);
            this.LabTestOutboundButton.TabIndex = 12;
            this.LabTestOutboundButton.Text = "化验单(出库)";
            this.LabTestOutboundButton.UseVisualStyleBackColor = true;
            this.LabTestOutboundButton.Click += new System.EventHandler(this.ShowExportForSheetOne);
            // 
            // LabTestOrderButton
            // 
            this.LabTestOrderButton.Location = new System.Drawing.Point(568, 50);
            this.LabTestOrderButton.Name = "LabTestOrderButton";
            this.LabTestOrderButton.Size = new System.Drawing.Size(104, 30);
            this.LabTestOrderButton.TabIndex = 13;
            this.LabTestOrderButton.Text = "化验单(订单)";
            this.LabTestOrderButton.UseVisualStyleBackColor = true;
            this.LabTestOrderButton.Click += new System.EventHandler(this.ShowExportForSheetTwo);
            // 
            // LabTestStatsButton
            // 
            this.LabTestStatsButton.Location = new System.Drawing.Point(680, 50);
            this.LabTestStatsButton.Name = "LabTestStatsButton";
            this.LabTestStatsButton.Size = new System.Drawing.Size(104, 30);
            this.LabTestStatsButton.TabIndex = 14;
            this.LabTestStatsButton.Text = "化验单统计";
            this.LabTestStatsButton.UseVisualStyleBackColor = true;
            this.LabTestStatsButton.Click += new System.EventHandler(this.ShowExportForSheetThree);
            // 
            // button91
            // 
            this.button91.Location = new System.Drawing.Point(792, 50);
            this.button91.Name = "button91";
            this.button91.Size = new System.Drawing.Size(104, 30);
            this.button91.TabIndex = 15;
            this.button91.Text = "导出(条件)1";
            this.button91.UseVisualStyleBackColor = true;
            this.button91.Click += new System.EventHandler(this.ShowExportWithSettings);
            // 
            // ActionButtonSixtyThree
            // 
            this.ActionButtonSixtyThree.Location = new System.Drawing.Point(8, 86);
            this.ActionButtonSixtyThree.Name = "ActionButtonSixtyThree";
            this.ActionButtonSixtyThree.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonSixtyThree.TabIndex = 16;
            this.ActionButtonSixtyThree.Text = "导出(日期)1";
            this.ActionButtonSixtyThree.UseVisualStyleBackColor = true;
            this.ActionButtonSixtyThree.Click += new System.EventHandler(this.OnExportPlainClick);
            // 
            // SummaryExportButton
            // 
            this.SummaryExportButton.Location = new System.Drawing.Point(120, 86);
            this.SummaryExportButton.Name = "SummaryExportButton";
            this.SummaryExportButton.Size = new System.Drawing.Size(104, 30);
            this.SummaryExportButton.TabIndex = 17;
            this.SummaryExportButton.Text = "导出(汇总)";
            this.SummaryExportButton.UseVisualStyleBackColor = true;
            this.SummaryExportButton.Click += new System.EventHandler(this.OnExportSummaryClick);
            // 
            // ActionButtonSixtyFive
            // 
            this.ActionButtonSixtyFive.Location = new System.Drawing.Point(232, 86);
            this.ActionButtonSixtyFive.Name = "ActionButtonSixtyFive";
            this.ActionButtonSixtyFive.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonSixtyFive.TabIndex = 18;
            this.ActionButtonSixtyFive.Text = "导出(客户)1";
            this.ActionButtonSixtyFive.UseVisualStyleBackColor = true;
            this.ActionButtonSixtyFive.Click += new System.EventHandler(this.OnExportExtendedClick);
            // 
            // ActionButtonSixtySix
            // 
            this.ActionButtonSixtySix.Location = new System.Drawing.Point(344, 86);
            this.ActionButtonSixtySix.Name = "ActionButtonSixtySix";
            this.ActionButtonSixtySix.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonSixtySix.TabIndex = 19;
            this.ActionButtonSixtySix.Text = "导出(日期)2";
            this.ActionButtonSixtySix.UseVisualStyleBackColor = true;
            this.ActionButtonSixtySix.Click += new System.EventHandler(this.OnExportDatedClick);
            // 
            // button94
            // 
            this.button94.Location = new System.Drawing.Point(456, 86);
            this.button94.Name = "button94";
            this.button94.Size = new System.Drawing.Size(104, 30);
            this.button94.TabIndex = 20;
            this.button94.Text = "导出(数据源)1";
            this.button94.UseVisualStyleBackColor = true;
            this.button94.Click += new System.EventHandler(this.OnExportFromDatabaseClick);
            // 
            // bSchbd
            // 
            this.bSchbd.Location = new System.Drawing.Point(568, 86);
            this.bSchbd.Name = "bSchbd";
            this.bSchbd.Size = new System.Drawing.Size(104, 30);
            this.bSchbd.TabIndex = 21;
            this.bSchbd.Text = "辅助资料";
            this.bSchbd.UseVisualStyleBackColor = true;
            this.bSchbd.Click += new System.EventHandler(this.ExportListReport);
            // 
            // btschbd
            // 
            this.btschbd.Location = new System.Drawing.Point(680, 86);
            this.btschbd.Name = "btschbd";
            this.btschbd.Size = new System.Drawing.Size(104, 30);
            this.btschbd.TabIndex = 22;
            this.btschbd.Text = "销售订单查询";
            this.btschbd.UseVisualStyleBackColor = true;
            this.btschbd.Click += new System.EventHandler(this.ExportDetailedReport);
            // 
            // btlsq
            // 
            this.btlsq.Location = new System.Drawing.Point(792, 86);
            this.btlsq.Name = "btlsq";
            this.btlsq.Size = new System.Drawing.Size(104, 30);
            this.btlsq.TabIndex = 23;
            this.btlsq.Text = "采购申请查询";
            this.btlsq.UseVisualStyleBackColor = true;
            this.btlsq.Click += new System.EventHandler(this.ExportSummaryReport);
            // 
            // button98
            // 
            this.button98.Location = new System.Drawing.Point(8, 122);
            this.button98.Name = "button98";
            this.button98.Size = new System.Drawing.Size(104, 30);
            this.button98.TabIndex = 24;
            this.button98.Text = "导出(客户)2";
            this.button98.UseVisualStyleBackColor = true;
            this.button98.Click += new System.EventHandler(this.OnExportWithSourceClick);
            // 
            // button97
            // 
            this.button97.Location = new System.Drawing.Point(120, 122);
            this.button97.Name = "button97";
            this.button97.Size = new System.Drawing.Size(104, 30);
            this.button97.TabIndex = 25;
            this.button97.Text = "导出(客户)3";
            this.button97.UseVisualStyleBackColor = true;
            this.button97.Click += new System.EventHandler(this.OnExportWithSourceAltClick);
            // 
            // button99
            // 
            this.button99.Location = new System.Drawing.Point(232, 122);
            this.button99.Name = "button99";
            this.button99.Size = new System.Drawing.Size(104, 30);
            this.button99.TabIndex = 26;
            this.button99.Text = "导出(条件)2";
            this.button99.UseVisualStyleBackColor = true;
            this.button99.Click += new System.EventHandler(this.OpenExportWithFilters);
            // 
            // DetailExportButton
            // 
            this.DetailExportButton.Location = new System.Drawing.Point(344, 122);
            this.DetailExportButton.Name = "DetailExportButton";
            this.DetailExportButton.Size = new System.Drawing.Size(104, 30);
            this.DetailExportButton.TabIndex = 27;
            this.DetailExportButton.Text = "导出(明细)";
            this.DetailExportButton.UseVisualStyleBackColor = true;
            this.DetailExportButton.Click += new System.EventHandler(this.OpenExportWithDetail);
            // 
            // ActionButtonSeventyTwo
            // 
            this.ActionButtonSeventyTwo.Location = new System.Drawing.Point(456, 122);
            this.ActionButtonSeventyTwo.Name = "ActionButtonSeventyTwo";
            this.ActionButtonSeventyTwo.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonSeventyTwo.TabIndex = 28;
            this.ActionButtonSeventyTwo.Text = "导出(数据源)2";
            this.ActionButtonSeventyTwo.UseVisualStyleBackColor = true;
            this.ActionButtonSeventyTwo.Click += new System.EventHandler(this.OpenExportFromDatabase);
            // 
            // ActionButtonSeventyThree
            // 
            this.ActionButtonSeventyThree.Location = new System.Drawing.Point(568, 122);
            this.ActionButtonSeventyThree.Name = "ActionButtonSeventyThree";
            this.ActionButtonSeventyThree.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonSeventyThree.TabIndex = 29;
            this.ActionButtonSeventyThree.Text = "导出(设置)1";
            this.ActionButtonSeventyThree.UseVisualStyleBackColor = true;
            this.ActionButtonSeventyThree.Click += new System.EventHandler(this.ExportFirstClick);
            // 
            // button103
            // 
            this.button103.Location = new System.Drawing.Point(680, 122);
            this.button103.Name = "button103";
            this.button103.Size = new System.Drawing.Size(104, 30);
            this.button103.TabIndex = 30;
            this.button103.Text = "导出(设置)2";
            this.button103.UseVisualStyleBackColor = true;
            this.button103.Click += new System.EventHandler(this.ExportSecondClick);
            // 
            // ActionButtonSeventyFive
            // 
            this.ActionButtonSeventyFive.Location = new System.Drawing.Point(792, 122);
            this.ActionButtonSeventyFive.Name = "ActionButtonSeventyFive";
            this.ActionButtonSeventyFive.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonSeventyFive.TabIndex = 31;
            this.ActionButtonSeventyFive.Text = "导出(设置)3";
            this.ActionButtonSeventyFive.UseVisualStyleBackColor = true;
            this.ActionButtonSeventyFive.Click += new System.EventHandler(this.ExportThirdClick);
            // 
            // ActionButtonSeventySix
            // 
            this.ActionButtonSeventySix.Location = new System.Drawing.Point(8, 158);
            this.ActionButtonSeventySix.Name = "ActionButtonSeventySix";
            this.ActionButtonSeventySix.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonSeventySix.TabIndex = 32;
            this.ActionButtonSeventySix.Text = "导出(设置)4";
            this.ActionButtonSeventySix.UseVisualStyleBackColor = true;
            this.ActionButtonSeventySix.Click += new System.EventHandler(this.ExportFourthClick);
            // 
            // bzzcxd
            // 
            this.bzzcxd.Location = new System.Drawing.Point(120, 158);
            this.bzzcxd.Name = "bzzcxd";
            this.bzzcxd.Size = new System.Drawing.Size(104, 30);
            this.bzzcxd.TabIndex = 33;
            this.bzzcxd.Text = "单据报表17";
            this.bzzcxd.UseVisualStyleBackColor = true;
            this.bzzcxd.Click += new System.EventHandler(this.QueryButtonClick);
            // 
            // btZzcxd
            // 
            this.btZzcxd.Location = new System.Drawing.Point(232, 302);
            this.btZzcxd.Name = "btZzcxd";
            this.btZzcxd.Size = new System.Drawing.Size(104, 30);
            this.btZzcxd.TabIndex = 34;
            this.btZzcxd.UseVisualStyleBackColor = true;
            this.btZzcxd.Visible = false;
            // 
            // ActionButtonSeventySeven
            // 
            this.ActionButtonSeventySeven.Location = new System.Drawing.Point(232, 158);
            this.ActionButtonSeventySeven.Name = "ActionButtonSeventySeven";
            this.ActionButtonSeventySeven.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonSeventySeven.TabIndex = 35;
            this.ActionButtonSeventySeven.Text = "导出(设置)5";
            this.ActionButtonSeventySeven.UseVisualStyleBackColor = true;
            this.ActionButtonSeventySeven.Click += new System.EventHandler(this.ExportFifthClick);
            // 
            // ActionButtonSeventyEight
            // 
            this.ActionButtonSeventyEight.Location = new System.Drawing.Point(344, 158);
            this.ActionButtonSeventyEight.Name = "ActionButtonSeventyEight";
            this.ActionButtonSeventyEight.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonSeventyEight.TabIndex = 36;
            this.ActionButtonSeventyEight.Text = "导出(条件)3";
            this.ActionButtonSeventyEight.UseVisualStyleBackColor = true;
            this.ActionButtonSeventyEight.Click += new System.EventHandler(this.ExportSixthClick);
            // 
            // button106
            // 
            this.button106.Location = new System.Drawing.Point(456, 158);
            this.button106.Name = "button106";
            this.button106.Size = new System.Drawing.Size(104, 30);
            this.button106.TabIndex = 37;
            this.button106.Text = "导出(条件)4";
            this.button106.UseVisualStyleBackColor = true;
            this.button106.Click += new System.EventHandler(this.ExportSeventhClick);
            // 
            // ExportByUserButton
            // 
            this.ExportByUserButton.Location = new System.Drawing.Point(568, 158);
            this.ExportByUserButton.Name = "ExportByUserButton";
            this.ExportByUserButton.Size = new System.Drawing.Size(104, 30);
            this.ExportByUserButton.TabIndex = 38;
            this.ExportByUserButton.Text = "按用户导出";
            this.ExportByUserButton.UseVisualStyleBackColor = true;
            this.ExportByUserButton.Click += new System.EventHandler(this.ExportFromDatabaseClick);
            // 
            // ActionButtonEightyOne
            // 
            this.ActionButtonEightyOne.Location = new System.Drawing.Point(680, 158);
            this.ActionButtonEightyOne.Name = "ActionButtonEightyOne";
            this.ActionButtonEightyOne.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonEightyOne.TabIndex = 39;
            this.ActionButtonEightyOne.Text = "导出(条件)5";
            this.ActionButtonEightyOne.UseVisualStyleBackColor = true;
            this.ActionButtonEightyOne.Click += new System.EventHandler(this.ExportFilteredClick);
            // 
            // ExportByNumberButton
            // 
            this.ExportByNumberButton.Location = new System.Drawing.Point(792, 158);
            this.ExportByNumberButton.Name = "ExportByNumberButton";
            this.ExportByNumberButton.Size = new System.Drawing.Size(104, 30);
            this.ExportByNumberButton.TabIndex = 40;
            this.ExportByNumberButton.Text = "按编号导出";
            this.ExportByNumberButton.UseVisualStyleBackColor = true;
            this.ExportByNumberButton.Click += new System.EventHandler(this.ExportByNumberClick);
            // 
            // ExportByDateButton
            // 
            this.ExportByDateButton.Location = new System.Drawing.Point(8, 194);
            this.ExportByDateButton.Name = "ExportByDateButton";
            this.ExportByDateButton.Size = new System.Drawing.Size(104, 30);
            this.ExportByDateButton.TabIndex = 41;
            this.ExportByDateButton.Text = "按日期导出";
            this.ExportByDateButton.UseVisualStyleBackColor = true;
            this.ExportByDateButton.Click += new System.EventHandler(this.ExportByDateClick);
            // 
            // ExportByPeriodButton
            // 
            this.ExportByPeriodButton.Location = new System.Drawing.Point(120, 194);
            this.ExportByPeriodButton.Name = "ExportByPeriodButton";
            this.ExportByPeriodButton.Size = new System.Drawing.Size(104, 30);
            this.ExportByPeriodButton.TabIndex = 42;
            this.ExportByPeriodButton.Text = "按期间导出";
            this.ExportByPeriodButton.UseVisualStyleBackColor = true;
            this.ExportByPeriodButton.Click += new System.EventHandler(this.ExportByPeriodClick);
            // 
            // PostingStatusExportButton
            // 
            this.PostingStatusExportButton.Location = new System.Drawing.Point(232, 194);
            this.PostingStatusExportButton.Name = "PostingStatusExportButton";
            this.PostingStatusExportButton.Size = new System.Drawing.Size(104, 30);
            this.PostingStatusExportButton.TabIndex = 43;
            this.PostingStatusExportButton.Text = "过账状态导出";
            this.PostingStatusExportButton.UseVisualStyleBackColor = true;
            this.PostingStatusExportButton.Click += new System.EventHandler(this.OnExportClick);
            // 
            // ChoiceGroup
            // 
            this.ChoiceGroup.Controls.Add(this.UnpostedRadio);
            this.ChoiceGroup.Controls.Add(this.PostedRadio);
            this.ChoiceGroup.Location = new System.Drawing.Point(740, 0);
            this.ChoiceGroup.Name = "ChoiceGroup";
            this.ChoiceGroup.Size = new System.Drawing.Size(165, 44);
            this.ChoiceGroup.TabIndex = 44;
            this.ChoiceGroup.TabStop = false;
            this.ChoiceGroup.Text = "过账";
            // 
            // UnpostedRadio
            // 
            this.UnpostedRadio.AutoSize = true;
            this.UnpostedRadio.Location = new System.Drawing.Point(8, 18);
            this.UnpostedRadio.Name = "UnpostedRadio";
            this.UnpostedRadio.Size = new System.Drawing.Size(64, 21);
            this.UnpostedRadio.TabIndex = 0;
            this.UnpostedRadio.TabStop = true;
            this.UnpostedRadio.Text = "不过账";
            this.UnpostedRadio.UseVisualStyleBackColor = true;
            this.UnpostedRadio.Click += new System.EventHandler(this.OnExportNoChecked);
            // 
            // PostedRadio
            // 
            this.PostedRadio.AutoSize = true;
            this.PostedRadio.Location = new System.Drawing.Point(86, 18);
            this.PostedRadio.Name = "PostedRadio";
            this.PostedRadio.Size = new System.Drawing.Size(50, 21);
            this.PostedRadio.TabIndex = 1;
            this.PostedRadio.TabStop = true;
            this.PostedRadio.Text = "过账";
            this.PostedRadio.UseVisualStyleBackColor = true;
            this.PostedRadio.Click += new System.EventHandler(this.OnExportYesChecked);
            // 
            // ActionButtonEightySix
            // 
            this.ActionButtonEightySix.Location = new System.Drawing.Point(344, 194);
            this.ActionButtonEightySix.Name = "ActionButtonEightySix";
            this.ActionButtonEightySix.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonEightySix.TabIndex = 45;
            this.ActionButtonEightySix.Text = "导出(Access)1";
            this.ActionButtonEightySix.UseVisualStyleBackColor = true;
            this.ActionButtonEightySix.Click += new System.EventHandler(this.ExportFromAccessDb);
            // 
            // BXscbld
            // 
            this.BXscbld.Location = new System.Drawing.Point(344, 302);
            this.BXscbld.Name = "BXscbld";
            this.BXscbld.Size = new System.Drawing.Size(104, 30);
            this.BXscbld.TabIndex = 46;
            this.BXscbld.UseVisualStyleBackColor = true;
            this.BXscbld.Visible = false;
            // 
            // Bscbld
            // 
            this.Bscbld.Location = new System.Drawing.Point(456, 302);
            this.Bscbld.Name = "Bscbld";
            this.Bscbld.Size = new System.Drawing.Size(104, 30);
            this.Bscbld.TabIndex = 47;
            this.Bscbld.UseVisualStyleBackColor = true;
            this.Bscbld.Visible = false;
            // 
            // ExportStartDatePicker
            // 
            this.ExportStartDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.ExportStartDatePicker.Location = new System.Drawing.Point(402, 8);
            this.ExportStartDatePicker.Name = "ExportStartDatePicker";
            this.ExportStartDatePicker.Size = new System.Drawing.Size(110, 23);
            this.ExportStartDatePicker.TabIndex = 48;
            // 
            // ActionButtonEightySeven
            // 
            this.ActionButtonEightySeven.Location = new System.Drawing.Point(456, 194);
            this.ActionButtonEightySeven.Name = "ActionButtonEightySeven";
            this.ActionButtonEightySeven.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonEightySeven.TabIndex = 49;
            this.ActionButtonEightySeven.Text = "导出(Access)2";
            this.ActionButtonEightySeven.UseVisualStyleBackColor = true;
            this.ActionButtonEightySeven.Click += new System.EventHandler(this.ExportFromAccessDbVariant);
            // 
            // ActionButtonEightyEight
            // 
            this.ActionButtonEightyEight.Location = new System.Drawing.Point(568, 194);
            this.ActionButtonEightyEight.Name = "ActionButtonEightyEight";
            this.ActionButtonEightyEight.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonEightyEight.TabIndex = 50;
            this.ActionButtonEightyEight.Text = "导出(Access)3";
            this.ActionButtonEightyEight.UseVisualStyleBackColor = true;
            this.ActionButtonEightyEight.Click += new System.EventHandler(this.ExportFromAccessDbExtended);
            // 
            // ActionButtonEightyNine
            // 
            this.ActionButtonEightyNine.Location = new System.Drawing.Point(680, 194);
            this.ActionButtonEightyNine.Name = "ActionButtonEightyNine";
            this.ActionButtonEightyNine.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonEightyNine.TabIndex = 51;
            this.ActionButtonEightyNine.Text = "导出(配置)1";
            this.ActionButtonEightyNine.UseVisualStyleBackColor = true;
            this.ActionButtonEightyNine.Click += new System.EventHandler(this.OnExportOneClick);
            // 
            // ActionButtonNinety
            // 
            this.ActionButtonNinety.Location = new System.Drawing.Point(792, 194);
            this.ActionButtonNinety.Name = "ActionButtonNinety";
            this.ActionButtonNinety.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonNinety.TabIndex = 52;
            this.ActionButtonNinety.Text = "导出(配置)2";
            this.ActionButtonNinety.UseVisualStyleBackColor = true;
            this.ActionButtonNinety.Click += new System.EventHandler(this.OnExportTwoClick);
            // 
            // SalesOrderWebButton
            // 
            this.SalesOrderWebButton.Location = new System.Drawing.Point(8, 230);
            this.SalesOrderWebButton.Name = "SalesOrderWebButton";
            this.SalesOrderWebButton.Size = new System.Drawing.Size(104, 30);
            this.SalesOrderWebButton.TabIndex = 53;
            this.SalesOrderWebButton.Text = "销售订单网页";
            this.SalesOrderWebButton.UseVisualStyleBackColor = true;
            this.SalesOrderWebButton.Click += new System.EventHandler(this.OpenK3Export);
            // 
            // ReportExportButton
            // 
            this.ReportExportButton.Location = new System.Drawing.Point(120, 230);
            this.ReportExportButton.Name = "ReportExportButton";
            this.ReportExportButton.Size = new System.Drawing.Size(104, 30);
            this.ReportExportButton.TabIndex = 54;
            this.ReportExportButton.Text = "导出(报表)";
            this.ReportExportButton.UseVisualStyleBackColor = true;
            this.ReportExportButton.Click += new System.EventHandler(this.OnExportReportClick);
            // 
            // BackupExportButton
            // 
            this.BackupExportButton.Location = new System.Drawing.Point(232, 230);
            this.BackupExportButton.Name = "BackupExportButton";
            this.BackupExportButton.Size = new System.Drawing.Size(104, 30);
            this.BackupExportButton.TabIndex = 55;
            this.BackupExportButton.Text = "导出(备份)";
            this.BackupExportButton.UseVisualStyleBackColor = true;
            this.BackupExportButton.Click += new System.EventHandler(this.OnExportBackupClick);
            // 
            // ActionButtonNinetyFour
            // 
            this.ActionButtonNinetyFour.Location = new System.Drawing.Point(344, 230);
            this.ActionButtonNinetyFour.Name = "ActionButtonNinetyFour";
            this.ActionButtonNinetyFour.Size = new System.Drawing.Size(104, 30);
            this.ActionButtonNinetyFour.TabIndex = 56;
            this.ActionButtonNinetyFour.Text = "导出(条件)6";
            this.ActionButtonNinetyFour.UseVisualStyleBackColor = true;
            this.ActionButtonNinetyFour.Click += new System.EventHandler(this.ExportClick);
            // 
            // PurchaseOrderQueryButton
            // 
            this.PurchaseOrderQueryButton.Location = new System.Drawing.Point(456, 230);
            this.PurchaseOrderQueryButton.Name = "PurchaseOrderQueryButton";
            this.PurchaseOrderQueryButton.Size = new System.Drawing.Size(104, 30);
            this.PurchaseOrderQueryButton.TabIndex = 57;
            this.PurchaseOrderQueryButton.Text = "采购订单查询";
            this.PurchaseOrderQueryButton.UseVisualStyleBackColor = true;
            this.PurchaseOrderQueryButton.Click += new System.EventHandler(this.ExportSummaryReportClick);
            // 
            // BInitXsthd
            // 
            this.BInitXsthd.Location = new System.Drawing.Point(568, 302);
            this.BInitXsthd.Name = "BInitXsthd";
            this.BInitXsthd.Size = new System.Drawing.Size(104, 30);
            this.BInitXsthd.TabIndex = 58;
            this.BInitXsthd.UseVisualStyleBackColor = true;
            this.BInitXsthd.Visible = false;
            // 
            // BInitXsckd
            // 
            this.BInitXsckd.Location = new System.Drawing.Point(680, 302);
            this.BInitXsckd.Name = "BInitXsckd";
            this.BInitXsckd.Size = new System.Drawing.Size(104, 30);
            this.BInitXsckd.TabIndex = 59;
            this.BInitXsckd.UseVisualStyleBackColor = true;
            this.BInitXsckd.Visible = false;
            // 
            // BInitCgtld
            // 
            this.BInitCgtld.Location = new System.Drawing.Point(792, 302);
            this.BInitCgtld.Name = "BInitCgtld";
            this.BInitCgtld.Size = new System.Drawing.Size(104, 30);
            this.BInitCgtld.TabIndex = 60;
            this.BInitCgtld.UseVisualStyleBackColor = true;
            this.BInitCgtld.Visible = false;
            // 
            // BInitCgrkd
            // 
            this.BInitCgrkd.Location = new System.Drawing.Point(8, 338);
            this.BInitCgrkd.Name = "BInitCgrkd";
            this.BInitCgrkd.Size = new System.Drawing.Size(104, 30);
            this.BInitCgrkd.TabIndex = 61;
            this.BInitCgrkd.UseVisualStyleBackColor = true;
            this.BInitCgrkd.Visible = false;
            // 
            // BillListExportButton
            // 
            this.BillListExportButton.Location = new System.Drawing.Point(568, 230);
            this.BillListExportButton.Name = "BillListExportButton";
            this.BillListExportButton.Size = new System.Drawing.Size(104, 30);
            this.BillListExportButton.TabIndex = 62;
            this.BillListExportButton.Text = "单据列表导出";
            this.BillListExportButton.UseVisualStyleBackColor = true;
            this.BillListExportButton.Click += new System.EventHandler(this.ExportBillListByDate);
            // 
            // BillDetailExportButton
            // 
            this.BillDetailExportButton.Location = new System.Drawing.Point(680, 230);
            this.BillDetailExportButton.Name = "BillDetailExportButton";
            this.BillDetailExportButton.Size = new System.Drawing.Size(104, 30);
            this.BillDetailExportButton.TabIndex = 63;
            this.BillDetailExportButton.Text = "单据明细导出";
            this.BillDetailExportButton.UseVisualStyleBackColor = true;
            this.BillDetailExportButton.Click += new System.EventHandler(this.ExportBillDetailList);
            // 
            // StockReceiptDetailButton
            // 
            this.StockReceiptDetailButton.Location = new System.Drawing.Point(792, 230);
            this.StockReceiptDetailButton.Name = "StockReceiptDetailButton";
            this.StockReceiptDetailButton.Size = new System.Drawing.Size(104, 30);
            this.StockReceiptDetailButton.TabIndex = 64;
            this.StockReceiptDetailButton.Text = "入库单明细";
            this.StockReceiptDetailButton.UseVisualStyleBackColor = true;
            this.StockReceiptDetailButton.Click += new System.EventHandler(this.QueryAndExportBillsDetailed);
            // 
            // StockReceiptQueryButton
            // 
            this.StockReceiptQueryButton.Location = new System.Drawing.Point(8, 266);
            this.StockReceiptQueryButton.Name = "StockReceiptQueryButton";
            this.StockReceiptQueryButton.Size = new System.Drawing.Size(104, 30);
            this.StockReceiptQueryButton.TabIndex = 65;
            this.StockReceiptQueryButton.Text = "入库单查询";
            this.StockReceiptQueryButton.UseVisualStyleBackColor = true;
            this.StockReceiptQueryButton.Click += new System.EventHandler(this.ExportStockReceiptBills);
            // 
            // button65
            // 
            this.button65.Location = new System.Drawing.Point(120, 266);
            this.button65.Name = "button65";
            this.button65.Size = new System.Drawing.Size(104, 30);
            this.button65.TabIndex = 66;
            this.button65.Text = "单据报表1";
            this.button65.UseVisualStyleBackColor = true;
            this.button65.Click += new System.EventHandler(this.ExportBillsPrimaryClick);
            // 
            // button66
            // 
            this.button66.Location = new System.Drawing.Point(232, 266);
            this.button66.Name = "button66";
            this.button66.Size = new System.Drawing.Size(104, 30);
            this.button66.TabIndex = 67;
            this.button66.Text = "单据报表2";
            this.button66.UseVisualStyleBackColor = true;
            this.button66.Click += new System.EventHandler(this.ExportBillsSecondaryClick);
            // 
            // EngineeringPlanOrderButton
            // 
            this.EngineeringPlanOrderButton.Location = new System.Drawing.Point(344, 266);
            this.EngineeringPlanOrderButton.Name = "EngineeringPlanOrderButton";
            this.EngineeringPlanOrderButton.Size = new System.Drawing.Size(104, 30);
            this.EngineeringPlanOrderButton.TabIndex = 68;
            this.EngineeringPlanOrderButton.Text = "工程计划订单";
            this.EngineeringPlanOrderButton.UseVisualStyleBackColor = true;
            this.EngineeringPlanOrderButton.Click += new System.EventHandler(this.ExportEngineeringPlanOrders);
            // 
            // PlanOrderButton
            // 
            this.PlanOrderButton.Location = new System.Drawing.Point(456, 266);
            this.PlanOrderButton.Name = "PlanOrderButton";
            this.PlanOrderButton.Size = new System.Drawing.Size(104, 30);
            this.PlanOrderButton.TabIndex = 69;
            this.PlanOrderButton.Text = "计划订单";
            this.PlanOrderButton.UseVisualStyleBackColor = true;
            this.PlanOrderButton.Click += new System.EventHandler(this.ExportReportClick);
            // 
            // ExpenseRequestButton
            // 
            this.ExpenseRequestButton.Location = new System.Drawing.Point(568, 266);
            this.ExpenseRequestButton.Name = "ExpenseRequestButton";
            this.ExpenseRequestButton.Size = new System.Drawing.Size(104, 30);
            this.ExpenseRequestButton.TabIndex = 70;
            this.ExpenseRequestButton.Text = "费用申请";
            this.ExpenseRequestButton.UseVisualStyleBackColor = true;
            this.ExpenseRequestButton.Click += new System.EventHandler(this.ExportBillsByDate);
            // 
            // ExpenseReimbursementButton
            // 
            this.ExpenseReimbursementButton.Location = new System.Drawing.Point(680, 266);
            this.ExpenseReimbursementButton.Name = "ExpenseReimbursementButton";
            this.ExpenseReimbursementButton.Size = new System.Drawing.Size(104, 30);
            this.ExpenseReimbursementButton.TabIndex = 71;
            this.ExpenseReimbursementButton.Text = "费用申请(报销)";
            this.ExpenseReimbursementButton.UseVisualStyleBackColor = true;
            this.ExpenseReimbursementButton.Click += new System.EventHandler(this.ExportBillsByDateChecked);
            // 
            // FullBillReportButton
            // 
            this.FullBillReportButton.Location = new System.Drawing.Point(792, 266);
            this.FullBillReportButton.Name = "FullBillReportButton";
            this.FullBillReportButton.Size = new System.Drawing.Size(104, 30);
            this.FullBillReportButton.TabIndex = 72;
            this.FullBillReportButton.Text = "单据报表3";
            this.FullBillReportButton.UseVisualStyleBackColor = true;
            this.FullBillReportButton.Click += new System.EventHandler(this.ExportFullReport);
            // 
            // BillSummaryReportButton
            // 
            this.BillSummaryReportButton.Location = new System.Drawing.Point(8, 302);
            this.BillSummaryReportButton.Name = "BillSummaryReportButton";
            this.BillSummaryReportButton.Size = new System.Drawing.Size(104, 30);
            this.BillSummaryReportButton.TabIndex = 73;
            this.BillSummaryReportButton.Text = "单据汇总3";
            this.BillSummaryReportButton.UseVisualStyleBackColor = true;
            this.BillSummaryReportButton.Click += new System.EventHandler(this.ExportBillSummaryReport);
            // 
            // BasicBillReportButton
            // 
            this.BasicBillReportButton.Location = new System.Drawing.Point(120, 302);
            this.BasicBillReportButton.Name = "BasicBillReportButton";
            this.BasicBillReportButton.Size = new System.Drawing.Size(104, 30);
            this.BasicBillReportButton.TabIndex = 74;
            this.BasicBillReportButton.Text = "单据报表4";
            this.BasicBillReportButton.UseVisualStyleBackColor = true;
            this.BasicBillReportButton.Click += new System.EventHandler(this.ExportBillsBasic);
            // 
            // MainForm
            // 
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(925, 478);
            this.Controls.Add(this.MainTabControl);
            this.Controls.Add(this.SS);
            this.Controls.Add(this.StatusStrip1);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "K3Cloud数据接口";
            this.StatusStrip1.ResumeLayout(false);
            this.StatusStrip1.PerformLayout();
            this.MainTabControl.ResumeLayout(false);
            this.LogTabPage.ResumeLayout(false);
            this.LogTabPage.PerformLayout();
            this.ErrorReportTabPage.ResumeLayout(false);
            this.ErrorReportTabPage.PerformLayout();
            this.AbortTabPage.ResumeLayout(false);
            this.AbortTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PicturBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LogoBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PeriodLogoBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ReturnLogoBox)).EndInit();
            this.BillConversionTabPage.ResumeLayout(false);
            this.BillConversionTabPage.PerformLayout();
            this.FirstBillJobsTabPage.ResumeLayout(false);
            this.FirstBillJobsTabPage.PerformLayout();
            this.SecondBillJobsTabPage.ResumeLayout(false);
            this.SecondBillJobsTabPage.PerformLayout();
            this.ExtraTab.ResumeLayout(false);
            this.ExtraTab.PerformLayout();
            this.PeriodTab.ResumeLayout(false);
            this.PeriodTab.PerformLayout();
            this.ReturnTab.ResumeLayout(false);
            this.ReturnTab.PerformLayout();
            this.SettingsTabPage.ResumeLayout(false);
            this.SettingsTabPage.PerformLayout();
            this.ParamsGroup.ResumeLayout(false);
            this.ParamsGroup.PerformLayout();
            this.ModeGroup.ResumeLayout(false);
            this.ModeGroup.PerformLayout();
            this.FilterGroup.ResumeLayout(false);
            this.FilterGroup.PerformLayout();
            this.ScopeGroup.ResumeLayout(false);
            this.ScopeGroup.PerformLayout();
            this.SortGroup.ResumeLayout(false);
            this.SortGroup.PerformLayout();
            this.ConditionGroup.ResumeLayout(false);
            this.ConditionGroup.PerformLayout();
            this.ErrorGroup.ResumeLayout(false);
            this.ErrorGroup.PerformLayout();
            this.ChoiceGroup.ResumeLayout(false);
            this.ChoiceGroup.PerformLayout();
            this.SS.ResumeLayout(false);
            this.SS.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnConnectDB;
        private System.Windows.Forms.Button Btnend;
        private System.Windows.Forms.StatusStrip StatusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel TSSLbl11;
        private System.Windows.Forms.ToolStripStatusLabel TSSLbl13;
        private System.Windows.Forms.ToolStripStatusLabel TSSLbl12;
        private System.Windows.Forms.Timer UTimer;
        private System.Windows.Forms.ToolTip ToolTip1;
        public System.Windows.Forms.TabPage ErrorReportTabPage;
        private System.Windows.Forms.TabPage AbortTabPage;
        private System.Data.OleDb.OleDbConnection ADODB_Connection2;
        private System.Windows.Forms.ToolStripStatusLabel tsslbl21;
    }
}
