/*
 * Declares the fields behind MainForm's window. These are one TabControl with several TabPage
 * fields, many Buttons, TextBoxes, Labels and PictureBoxes, eight DateTimePicker fields, one
 * CheckBox, RadioButtons and GroupBoxes, two FlexCell Grid fields, a StatusStrip, two
 * ToolStripStatusLabel fields and a ProgressBar. There are only declarations and no initializers,
 * so every field is null until a control is assigned to it. Access levels are mixed. Public fields
 * can be read or replaced by any code holding the form, internal ones by code in the same
 * assembly, and private ones only inside MainForm.
 */
using System.ComponentModel;
using System.Windows.Forms;

using Kingdee.BOS.WebApi.Client;

using FlexCell;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.VisualBasic;

namespace K3Cloud数据接口
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// IContainer is the System.ComponentModel interface for holding components. Being private
		/// and uninitialized, it stays null unless MainForm code assigns it.
		/// </summary>
		private IContainer components;

		/// <summary>
		/// A TabPage field appears on screen only after it is added to this control's TabPages
		/// collection; declaring it does not add it. The order in that collection is the order the
		/// tabs are shown.
		/// </summary>
		public TabControl MainTabControl;

		public TabPage BillConversionTabPage;

		public Button Bbom;

		public Button Bpz;

		public Button Bxsck;

		public Button BXsdd;

		public PictureBox PictureBox1;

		public TabPage FirstBillJobsTabPage;

		/// <summary>
		/// Control members such as Text and AppendText must be used on the thread that created the
		/// control. Calls from a worker thread have to go through Invoke or BeginInvoke, and the
		/// same holds for every control field here.
		/// </summary>
		public TextBox txtlog;

		public TabPage SecondBillJobsTabPage;

		/// <summary>
		/// TextBox.MaxLength, 32767 by default, limits only what the user types. Text assigned from
		/// code is not cut to that length.
		/// </summary>
		public TextBox Txterr;

		public Button DuplicateCheckImportButton;

		public Button LocalBillImportButton;

		public TextBox TxtEnd;

		public Label EndBillNoLabel;

		public TextBox TxtStart;

		public Label StartBillNoLabel;

		public Button BtFhta;

		public Button BtSltz;

		/// <summary>
		/// ConversionStartDatePicker and ConversionEndDatePicker are independent pickers. Nothing in this declaration keeps one before the
		/// other.
		/// </summary>
		public DateTimePicker ConversionEndDatePicker;

		public Button Btysptfp;

		public Button Btyfptfp;

		public Button Btxsptfp;

		public Button Btcgptfp;

		public Button Btwwrk;

		public Button Btwwck;

		public Button Btwwdd;

		public Button OrderSyncButton;

		public Button DataSyncButton;

		public Button StockReceiptImportButton;

		public Button BankStatementImportButton;

		public Button CollectionBillImportButton;

		public Button CloudSyncButton;

		public Button Button9;

		public Button SalesBillSyncButton;

		public Button Btkh;

		public Button Btgys;

		public Button Btgdzz;

		public Button Btbom;

		public Button Btwl;

		public Button Btpz;

		public Button Btqtrk;

		public Button Btqtck;

		public Button Btdbd;

		public Button Btpyrk;

		public Button Btpkhs;

		public Button Btxsfp;

		public Button Btcgfp;

		public Button Btcprk;

		public Button Btscll;

		public Button Btxsck;

		public Button Btcgdd;

		public Button Btcgsq;

		public Button Btxsdd;

		public Button Btwgrk;

		public Label ConversionEndDateLabel;

		public DateTimePicker ConversionStartDatePicker;

		public Label ConversionStartDateLabel;

		public PictureBox PicturBox2;

		public TabPage LogTabPage;

		public TextBox TxtAbort;

		public TextBox Lb;

		public StatusStrip SS;

		/// <summary>
		/// A ToolStripStatusLabel is a ToolStripItem, not a Control, so it is shown only once it
		/// sits in a ToolStrip's Items, such as a StatusStrip. Setting its Text while it is in none
		/// changes nothing visible.
		/// </summary>
		public ToolStripStatusLabel StatusLabel;

		private TabPage ExtraTab;

		/// <summary>
		/// Private, unlike the internal filter fields declared after it, so classes other than
		/// MainForm cannot reach this grid through a field.
		/// </summary>
		private Grid resultGrid;

		/// <summary>
		/// Internal: code in the same assembly can read or replace this box directly, but other
		/// assemblies cannot, unlike the public fields above.
		/// </summary>
		internal TextBox FilterBillNoBox;

		internal Label FilterBillNoLabel;

		internal TextBox FilterNameBox;

		internal Label FilterNameLabel;

		internal TextBox FilterCodeBox;

		internal Label FilterCodeLabel;

		/// <summary>
		/// DateTimePicker.Value carries a time of day as well as a date, the creation moment by
		/// default. A picker showing a day at 14:30 compares as 14:30, and Value.Date gives 00:00
		/// of that day.
		/// </summary>
		internal DateTimePicker EndDatePicker;

		internal Button QueryButton;

		internal Label EndDateLabel;

		/// <summary>
		/// Setting Value below MinDate or above MaxDate throws ArgumentOutOfRangeException. Nothing
		/// here ties MinDate or MaxDate to EndDatePicker, so a start date later than the end date
		/// is accepted.
		/// </summary>
		internal DateTimePicker StartDatePicker;

		internal Label StartDateLabel;

		internal PictureBox LogoBox;

		internal Button ExportButton;

		public TabPage SettingsTabPage;

		private GroupBox ParamsGroup;

		private Label CloudServerAddressLabel;

		private Label CloudAccountIdLabel;

		private Label CloudUserNameLabel;

		private Label CloudPasswordLabel;

		private Label CloudOrgCodeLabel;

		private TextBox CloudSecondUserNameTextBox;

		private TextBox FilterTextBox;

		private TextBox CloudPasswordTextBox;

		private TextBox CloudUserNameTextBox;

		private TextBox CloudAccountIdTextBox;

		private TextBox CloudServerAddressTextBox;

		private Label ParamLabel;

		/// <summary>
		/// Public while the neighbouring Label and TextBox fields are private. Other classes can
		/// reach this button but not those text boxes.
		/// </summary>
		public Button BSave;

		/// <summary>
		/// Checked returns true for CheckState.Checked and also for Indeterminate when ThreeState
		/// is on. Only CheckState tells the three states apart.
		/// </summary>
		private CheckBox EnableCheck;

		private Label CheckLabel;

		internal Button AccountLoginButton;

		internal Button DirectBillSyncButton;

		internal Button ReturnBillImportButton;

		public Button BCgdd;

		public Button BWgrk;

		internal Button OptionButtonFour;

		internal Button OptionButtonFive;

		internal Button AccountDataReleaseButton;

		public Button BCust;

		private Button ActionButtonOne;

		private Button ActionButtonTwo;

		private Button SalesBillUploadButton;

		private Button ActionButtonFour;

		private Button ActionButtonFive;

		private Button ActionButtonSix;

		public Button BStock;

		public Button BSupp;

		public Button BDept;

		public Button BItem;

		public Button BJdScrk;

		internal Button ActionButtonSeven;

		internal Button PurchaseBillUploadButton;

		public Button BJdscll;

		internal Button RequisitionSuggestionImportButton;

		public Button BJdsctl;

		public Button BJdsctk;

		internal Button PurchaseRequisitionImportButton;

		internal Button ActionButtonEleven;

		public Button BCgtl;

		internal Button ActionButtonTwelve;

		public Button BXsth;

		internal Button ActionButtonThirteen;

		internal Button ActionButtonFourteen;

		public Button BPyrk;

		public Button BPk;

		internal Button ActionButtonFifteen;

		internal Button SelectDataSourceButton;

		internal Button ExcelBillImportButton;

		internal Button SalesBillImportButton;

		public Button BSctkd;

		public Button BScrkd;

		public Button BSctld;

		public Button BSclld;

		public Button BMo;

		public Button BWwtl;

		public Button BWwlld;

		public Button bwwdd;

		public Button BXWwlld;

		public Button BXscll;

		public Button BXscrkd;

		public Button button23;

		public Button BXsctld;

		public Button BXwwtld;

		public Button button26;

		public Button InitialImportButton;

		private GroupBox ModeGroup;

		private GroupBox FilterGroup;

		/// <summary>
		/// Radio buttons within one GroupBox are mutually exclusive, so DataCenterEnabledRadio and
		/// DataCenterDisabledRadio select exactly one option at a time. ModeGroup, SortGroup, ScopeGroup and
		/// ChoiceGroup each form their own separate exclusive set.
		/// </summary>
		private RadioButton DataCenterEnabledRadio;

		private RadioButton DataCenterDisabledRadio;

		/// <summary>
		/// Like StatusLabel, this is a ToolStripItem, so its Text is changed on the UI thread just
		/// like the control fields.
		/// </summary>
		private ToolStripStatusLabel ProgressStatusLabel;

		public Button BXScylqd;

		public Button Bwlqd;

		public Button Bwwwlqd;

		public Button BXwwwlqd;

		public Button BXgsqd;

		public Button BXxgsqd;

		private TextBox SearchBox;

		private Label SearchLabel;

		private Button SearchButton;

		public Button AccountRestoreButton;

		public Button button28;

		public Button button29;

		public Button WriteCommandSyncButton;

		internal Button ActionButtonNineteen;

		internal Button ActionButtonTwenty;

		internal Button DataUpdateButton;

		internal Button MaterialPrepListImportButton;

		private Label DetailLabel;

		private TextBox DetailBox;

		internal Button AdoDataImportButton;

		internal Button ActionButtonTwentyFour;

		private GroupBox ScopeGroup;

		/// <summary>
		/// RadioButton.Checked is a plain bool, and a set of radios can have none checked. Reading
		/// only one of NoPreImportCheckRadio and PreImportCheckRadio cannot tell "the other was
		/// chosen" from "nothing was chosen".
		/// </summary>
		private RadioButton NoPreImportCheckRadio;

		private RadioButton PreImportCheckRadio;

		internal Button ActionButtonTwentyFive;

		internal Button ActionButtonTwentySix;

		internal Button ActionButtonTwentySeven;

		/// <summary>
		/// Value must stay between Minimum and Maximum, 0 and 100 by default, so setting 101 under
		/// those defaults throws ArgumentOutOfRangeException. With Maximum set to 250, a Value of
		/// 125 shows the bar half full.
		/// </summary>
		public ProgressBar ProgressIndicator;

		internal Button ActionButtonTwentyEight;

		internal Button ActionButtonTwentyNine;

		internal Button ActionButtonThirty;

		internal Button ActionButtonThirtyOne;

		internal Button ActionButtonThirtyTwo;

		internal Button BasicDataImportButton;

		internal Button DetailDataImportButton;

		internal Button FlowWriteBackImportButton;

		internal Button DistributionOrderDownloadButton;

		public Button BTlsqd;

		public Button bsubitem;

		public Button AccountNumberImportButton;

		public Button button43;

		public Button StockBillSaveButton;

		private Button WorkCenterButton;

		public Button PurchaseReturnDetailButton;

		public Button bsupgroup;

		public Button bcustgroup;

		public Button bitemgroup;

		private GroupBox SortGroup;

		/// <summary>
		/// When AutoCheck checks this radio and unchecks a sibling, CheckedChanged fires on both. A
		/// handler attached to both therefore runs twice for one user choice.
		/// </summary>
		private RadioButton MiddleDatabaseImportRadio;

		private RadioButton FileImportRadio;

		internal GroupBox ConditionGroup;

		internal Button ConditionQueryButton;

		internal TextBox MiddleDbPasswordBox;

		internal Label MiddleDbPasswordLabel;

		internal TextBox MiddleDbUserNameBox;

		internal Label MiddleDbUserNameLabel;

		internal TextBox CompanyFilterBox;

		internal Label MiddleDbDatabaseLabel;

		internal TextBox AccountFilterBox;

		internal Label MiddleDbServerLabel;

		public Button buser;

		public Button bunit;

		/// <summary>
		/// Private, like ExtraTab and ReturnTab, so other classes cannot reference it. Showing it
		/// goes through MainTabControl, for example by setting SelectedTab.
		/// </summary>
		private TabPage PeriodTab;

		internal Button SalesReturnStatsButton;

		internal Button CustomerOrderButton;

		internal Button ActionButtonFortyFive;

		internal Button ActionButtonFortySix;

		public Button LoadingListButton;

		internal Button WipCostButton;

		internal Button ContractProductDetailButton;

		internal Button ProductionOrderExecutionButton;

		internal Button InterfaceDataLogButton;

		internal Button RdDemandButton;

		internal TextBox PeriodTextBox;

		internal Label PeriodLabel;

		internal TextBox ItemNameTextBox;

		internal Label ItemNameLabel;

		internal TextBox CustomerTextBox;

		internal Label CustomerLabel;

		/// <summary>
		/// When ShowCheckBox is true and the box is cleared, Value still returns the last date.
		/// Only the picker's Checked property shows that no date is meant.
		/// </summary>
		internal DateTimePicker PeriodEndDatePicker;

		internal Button MaterialMasterDataButton;

		internal Label PeriodStartLabel;

		internal DateTimePicker PeriodStartDatePicker;

		internal Label PeriodEndLabel;

		internal PictureBox PeriodLogoBox;

		/// <summary>
		/// A second FlexCell Grid, independent of resultGrid, placed on PeriodTab with its own date
		/// range pickers PeriodEndDatePicker and PeriodStartDatePicker.
		/// </summary>
		private Grid PeriodGrid;

		internal GroupBox ErrorGroup;

		internal Button ErrorQueryButton;

		internal TextBox PasswordTextBox;

		internal Label PasswordLabel;

		internal TextBox UserTextBox;

		internal Label UserLabel;

		internal TextBox DatabaseTextBox;

		internal Label DatabaseLabel;

		internal TextBox ServerTextBox;

		internal Label ServerLabel;

		private TabPage ReturnTab;

		internal TextBox ExportEndCodeBox;

		internal Label ExportBillNoLabel;

		internal TextBox CustomerBox;

		internal Label ExportCustomerLabel;

		internal DateTimePicker ExportEndDatePicker;

		internal Label ExportEndDateLabel;

		internal Label ExportStartDateLabel;

		/// <summary>
		/// Assigning a new Image to a PictureBox does not dispose the image it replaces. Disposing
		/// the old one is left to whoever assigned it.
		/// </summary>
		internal PictureBox ReturnLogoBox;

		public Button CustomerItemSqlReportButton;

		public Button ReceiptCostDetailButton;

		public Button XmlSqlQueryButton;

		public Button TransferBillExportButton;

		public Button LabTestOutboundButton;

		public Button LabTestOrderButton;

		public Button LabTestStatsButton;

		public Button button91;

		internal Button ActionButtonSixtyThree;

		public Button SummaryExportButton;

		internal Button ActionButtonSixtyFive;

		internal Button ActionButtonSixtySix;

		public Button button94;

		public Button bSchbd;

		public Button btschbd;

		public Button btlsq;

		public Button button98;

		public Button button97;

		public Button button99;

		public Button DetailExportButton;

		internal Button ActionButtonSeventyTwo;

		internal Button ActionButtonSeventyThree;

		public Button button103;

		internal Button ActionButtonSeventyFive;

		internal Button ActionButtonSeventySix;

		public Button bzzcxd;

		public Button btZzcxd;

		internal Button ActionButtonSeventySeven;

		internal Button ActionButtonSeventyEight;

		public Button button106;

		public Button ExportByUserButton;

		internal Button ActionButtonEightyOne;

		internal Button ExportByNumberButton;

		internal Button ExportByDateButton;

		internal Button ExportByPeriodButton;

		internal Button PostingStatusExportButton;

		private GroupBox ChoiceGroup;

		/// <summary>
		/// Checking UnpostedRadio clears PostedRadio only when both share a parent container and
		/// AutoCheck is on. Otherwise both can read true at once.
		/// </summary>
		private RadioButton UnpostedRadio;

		private RadioButton PostedRadio;

		internal Button ActionButtonEightySix;

		public Button BXscbld;

		public Button Bscbld;

		/// <summary>
		/// ExportStartDatePicker pairs with ExportEndDatePicker on ReturnTab. The order of the two dates
		/// is not enforced here.
		/// </summary>
		internal DateTimePicker ExportStartDatePicker;

		internal Button ActionButtonEightySeven;

		internal Button ActionButtonEightyEight;

		internal Button ActionButtonEightyNine;

		internal Button ActionButtonNinety;

		public Button SalesOrderWebButton;

		public Button ReportExportButton;

		public Button BackupExportButton;

		internal Button ActionButtonNinetyFour;

		private Button PurchaseOrderQueryButton;

		public Button BInitXsthd;

		public Button BInitXsckd;

		public Button BInitCgtld;

		public Button BInitCgrkd;

		public Button BillListExportButton;

		public Button BillDetailExportButton;

		public Button StockReceiptDetailButton;

		public Button StockReceiptQueryButton;

		public Button button65;

		public Button button66;

		public Button EngineeringPlanOrderButton;

		public Button PlanOrderButton;

		public Button ExpenseRequestButton;

		public Button ExpenseReimbursementButton;

		public Button FullBillReportButton;

		public Button BillSummaryReportButton;

		/// <summary>
		/// Private, while the two report buttons declared just before it are public. Only MainForm
		/// code can attach handlers to this button's Click event.
		/// </summary>
		private Button BasicBillReportButton;
	}
}
