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
	/// <summary>
	/// Holds process-wide session state as static fields. Fields the static constructor does not
	/// set keep their defaults: null, 0, false, or DateTime.MinValue.
	/// </summary>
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
		/// One instance is shared by the whole process. It is created in the static constructor.
		/// </summary>
		public static K3Cloud数据接口.SoftKey LicenseKey;

		public static string SessionToken;

		public static string UserDisplayName;

		public static string MachineName;

		public static string ClientVersion;

		public static string ServerVersion;

		public static string BuildNumber;

		/// <summary>
		/// Null until assigned, because the static constructor does not create it.
		/// </summary>
		public static DataTable ItemTable;

		/// <summary>
		/// The static constructor sizes this to 11 slots (indexes 0 to 10). Every slot starts null.
		/// </summary>
		public static DataRow[] ItemRows;

		public static int RowCount;

		public static string FilterExpression;

		public static int PageIndex;

		public static string SortColumn;

		public static string GroupColumn;

		public static bool HasIndex;

		public static bool IsDirty;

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
		/// Defaults to DateTime.MinValue until assigned. Code that checks for an unset date must
		/// compare against that value.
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
		/// The static constructor sizes this to 102 entries (indexes 0 to 101). All entries start
		/// false.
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
		/// This runs once, before the first access to any member of this class.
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
