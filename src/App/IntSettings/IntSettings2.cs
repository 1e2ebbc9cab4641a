using System.Windows.Forms;
using System.Data.SqlClient;
using FlexCell;
using Microsoft.VisualBasic;
using Microsoft.CSharp.RuntimeBinder;
using Kingdee.BOS.WebApi.Client;

namespace App.IntSettings
{
	/// <summary>
	/// None of these fields has an initializer, so each reads 0 until something assigns it. Readers
	/// must expect zero, for example a zero PageSize or WorkerCount.
	/// </summary>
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
	}
}
