/*
 * Holds thirty-one process-wide static integers. None has an initializer, so each starts at zero,
 * and any code that reads one before it is assigned gets 0.
 */
using System.Windows.Forms;
using System.Data.SqlClient;
using FlexCell;
using Microsoft.VisualBasic;
using Microsoft.CSharp.RuntimeBinder;
using Kingdee.BOS.WebApi.Client;

namespace App.IntSettings
{
	internal sealed class IntSettings2
	{
		public static int MaxRetryCount;

		public static int TimeoutSeconds;

		public static int PageSize;

		public static int BatchSize;

		public static int MaxConnections;

		public static int QueueLimit;

		public static int PollIntervalMs;

		public static int RetryDelayMs;

		public static int CacheSize;

		public static int RefreshIntervalMs;

		public static int WorkerCount;

		public static int LogLevel;

		public static int aurp2kQuyg;

		public static int LookupMode;

		public static int CheckMode;

		public static int RetryCount;

		public static int BufferSize;

		public static int ConnectionLimit;

		public static int CustomerSyncMode;

		public static int LookupOption;

		/// <summary>
		/// MaxRetries, MaxRetryCount, RetryCount, RetryLimit and MaxAttempts are five separate
		/// fields, so assigning one leaves the others unchanged; SessionState also has its own
		/// MaxRetries field.
		/// </summary>
		public static int MaxRetries;

		public static int FieldLengthLimit;

		public static int NumericLengthLimit;

		public static int AltLookupMode;

		public static int BillLookupMode;

		public static int CheckLevel;

		public static int DefaultMode;

		public static int ExtraCheckMode;

		public static int FilterMode;

		public static int MaxAttempts;

		public static int RetryLimit;
	}
}
