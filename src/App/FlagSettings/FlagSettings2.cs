/*
 * Holds ten process-wide static booleans that nothing here initializes, so each starts false. Any
 * code can read or change them, each change is seen program-wide, and no locking guards writes.
 */
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using FlexCell;
using Microsoft.VisualBasic;
using Microsoft.CSharp.RuntimeBinder;
using Kingdee.BOS.WebApi.Client;

namespace App.FlagSettings
{
	internal sealed class FlagSettings2
	{
		public static bool EnableAudit;

		public static bool EnableCache;

		public static bool EnableTrace;

		public static bool AllowRetry;

		public static bool UseProxy;

		public static bool VerifySsl;

		public static bool SkipValidation;

		public static bool ShowHints;

		public static bool KeepAlive;

		public static bool CompressPayload;
	}
}
