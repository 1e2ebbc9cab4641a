/*
 * Holds seven process-wide static strings with no initializer, so each reads null until some other
 * code assigns it.
 */
using System.Data.SqlClient;
using System.Windows.Forms;
using FlexCell;
using Kingdee.BOS.WebApi.Client;
using Microsoft.VisualBasic;

namespace ApiModel
{
	internal sealed class StringSettings
	{
		public static string EndpointUrl;

		public static string ProfileName;

		public static string RegionCode;

		public static string ChannelName;

		public static string TenantCode;

		public static string ModuleName;

		public static string SchemaName;
	}
}
