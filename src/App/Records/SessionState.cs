/*
 * Keeps program-wide session data as static fields: connection details, document and report
 * values, row buffers, timing ticks and a cancel flag that dialogs set. After the fields, a block
 * of static properties gives extra names to some of them. Each property reads and writes its
 * backing field directly, so a value set under one name shows under all the others. The static
 * constructor runs once and fills in the default port, a license key object and two fixed-size
 * arrays. Every other field keeps its type's default: null, zero, false or DateTime.MinValue.
 */
using System;
using System.Data;
using System.Runtime;
using System.Windows.Forms;
using FlexCell;
using Kingdee.BOS.WebApi.Client;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.VisualBasic;
using Enum = System.Enum;

namespace App.Records
{
	internal sealed class SessionState
	{
		public static string ServerAddress;

		public static string DatabaseAlias;

		public static string LoginName;

		public static string AccountCode;

		public static string CompanyName;

		public static string CompanyCode;

		public static string ProductCode;

		public static string ModuleCode;

		public static string ReportTitle;

		public static string ExportPath;

		public static string TemplateName;

		public static string LanguageCode;

		public static bool IsDemoMode;

		public static int DefaultPort;

		/// <summary>
		/// Created once in the static constructor, so every caller shares one SoftKey instance for
		/// the whole run.
		/// </summary>
		public static K3Cloud数据接口.SoftKey LicenseKey;

		public static string SessionToken;

		public static string UserDisplayName;

		public static string MachineName;

		public static string ClientVersion;

		public static string ServerVersion;

		public static string BuildNumber;

		public static DataTable ItemTable;

		/// <summary>
		/// Starts as an array of 11 null slots, so writing past index 10 throws
		/// IndexOutOfRangeException unless the array is first replaced.
		/// </summary>
		public static DataRow[] ItemRows;

		public static int RowCount;

		public static string FilterExpression;

		public static int PageIndex;

		public static string SortColumn;

		public static string GroupColumn;

		public static bool HasIndex;

		public static bool IsDirty;

		/// <summary>
		/// All tick fields start at 0, and nothing here derives ElapsedTicks from StartTicks and
		/// EndTicks; it holds only what is assigned to it.
		/// </summary>
		public static long StartTicks;

		public static long EndTicks;

		public static long ElapsedTicks;

		public static long LastSyncTicks;

		public static long CreatedTicks;

		public static long ModifiedTicks;

		public static string CurrentStatus;

		public static string WarningMessage;

		public static double Weight;

		public static double Tolerance;

		public static string ResultNote;

		public static int RetryAttempts;

		public static int MaxRetries;

		/// <summary>
		/// Until assigned, both dates hold DateTime.MinValue.
		/// </summary>
		public static DateTime StartDate;

		public static DateTime EndDate;

		public static short Priority;

		public static string StatusText;

		public static string DetailText;

		public static double DiscountRate;

		public static double TaxRate;

		public static double UnitPrice;

		public static double FreightCharge;

		/// <summary>
		/// Starts with 102 entries, all false. ActivatedLetters returns this same array reference,
		/// so writing an element through either name changes both.
		/// </summary>
		public static bool[] ValidFlags;

		public static string FooterText;

		public static string HeaderText;

		public static string PrintFormat;

		public static short ColumnWidth;

		public static short RowHeight;

		public static string BarcodeValue;

		public static string SerialNumber;

		public static string BatchNumber;

		public static string VoucherNumber;

		public static string ContactPhone;

		public static string ContactEmail;

		public static bool IsApproved;

		public static bool IsPosted;

		public static string AddressLine;

		public static string CityName;

		public static string RegionName;

		public static string CountryName;

		public static string PostalCode;

		public static string AppendChar;

		public static string ReferenceNote;

		/// <summary>
		/// Set by FrmOpenA and FrmDefFlex: true when the dialog was left without a choice.
		/// </summary>
		public static bool Cancelled;

		public static long HeadId;

		public static long EntryId;

		public static string EntryStatus;

		public static double UnitRate;

		public static string eAfwak87rQ;

		public static string TargetTableName;

		/// <summary>
		/// The connection text (from the four server/catalog/user/password boxes) that a report hands to FrmK3Export
		/// beside its query text (PostalCode).
		/// </summary>
		public static string FilterCondition;

		// Names under which callers read the fields above.
		public static string ServerUrl { get { return ServerAddress; } set { ServerAddress = value; } }
		/// <summary>
		/// No alias here stores anything of its own. For example, setting Password writes
		/// AccountCode, and reading AccountCode afterwards returns that same value.
		/// </summary>
		public static string AccountId { get { return DatabaseAlias; } set { DatabaseAlias = value; } }
		public static string UserName { get { return LoginName; } set { LoginName = value; } }
		public static string Password { get { return AccountCode; } set { AccountCode = value; } }
		/// <summary>
		/// LanguageId is backed by DefaultPort, so before any assignment it reads 2052 from the
		/// static constructor, and setting it also changes DefaultPort.
		/// </summary>
		public static int LanguageId { get { return DefaultPort; } set { DefaultPort = value; } }
		public static string CompanyId { get { return CompanyName; } set { CompanyName = value; } }
		public static string DataSourceName { get { return ClientVersion; } set { ClientVersion = value; } }
		public static string ConnectionString { get { return ServerVersion; } set { ServerVersion = value; } }
		public static string PendingFilePath { get { return SortColumn; } set { SortColumn = value; } }
		/// <summary>
		/// FailureCount and RowCount are one int, so incrementing FailureCount raises RowCount by
		/// the same amount.
		/// </summary>
		public static int FailureCount { get { return RowCount; } set { RowCount = value; } }
		public static bool[] ActivatedLetters { get { return ValidFlags; } set { ValidFlags = value; } }
		public static bool SecondPassEnabled { get { return IsApproved; } set { IsApproved = value; } }
		public static short ReviewMode { get { return Priority; } set { Priority = value; } }
		public static bool ExportEnabled { get { return IsPosted; } set { IsPosted = value; } }
		public static string ExportDataText { get { return PostalCode; } set { PostalCode = value; } }
		/// <summary>
		/// The fifteen properties from here down to Set all share Cancelled. After IsOK = true,
		/// IsCancelled, IsBusy and LoginCancelled also read true, so one dialog's result is seen
		/// under every one of these names until something resets it.
		/// </summary>
		public static bool IsCancelled { get { return Cancelled; } set { Cancelled = value; } }
		public static bool IsCanceled { get { return Cancelled; } set { Cancelled = value; } }
		public static bool DialogCancelled { get { return Cancelled; } set { Cancelled = value; } }
		public static bool LoginCancelled { get { return Cancelled; } set { Cancelled = value; } }
		public static bool ImportCancelled { get { return Cancelled; } set { Cancelled = value; } }
		public static bool OpenCancelled { get { return Cancelled; } set { Cancelled = value; } }
		public static bool q90wCABAPF { get { return Cancelled; } set { Cancelled = value; } }
		public static bool SkipImport { get { return Cancelled; } set { Cancelled = value; } }
		public static bool IsOK { get { return Cancelled; } set { Cancelled = value; } }
		public static bool IsLogin { get { return Cancelled; } set { Cancelled = value; } }
		public static bool IsLocked { get { return Cancelled; } set { Cancelled = value; } }
		public static bool IsSyncRunning { get { return Cancelled; } set { Cancelled = value; } }
		public static bool IsSynchronized { get { return Cancelled; } set { Cancelled = value; } }
		public static bool IsBusy { get { return Cancelled; } set { Cancelled = value; } }
		public static bool Set { get { return Cancelled; } set { Cancelled = value; } }
		/// <summary>
		/// These seven properties all share FilterCondition, so assigning ExportQuerySql replaces
		/// whatever ConditionText or DbInitString returned before.
		/// </summary>
		public static string DNa1wOAlsc { get { return FilterCondition; } set { FilterCondition = value; } }
		public static string ExportConditionText { get { return FilterCondition; } set { FilterCondition = value; } }
		public static string ExportQuerySql { get { return FilterCondition; } set { FilterCondition = value; } }
		public static string ExportCondition { get { return FilterCondition; } set { FilterCondition = value; } }
		public static string MaterialRangeText { get { return FilterCondition; } set { FilterCondition = value; } }
		public static string DbInitString { get { return FilterCondition; } set { FilterCondition = value; } }
		public static string ConditionText { get { return FilterCondition; } set { FilterCondition = value; } }
		/// <summary>
		/// Runs once per process, before the first access to any static member, and the values it
		/// sets stay until overwritten.
		/// </summary>
		static SessionState()
		{
			DefaultPort = 2052;
			LicenseKey = new K3Cloud数据接口.SoftKey();
			ItemRows = new DataRow[11];
			ValidFlags = new bool[102];
		}
	}
}
