/*
 * Declares a private holder nested in MainForm for sixteen static DLR call sites. None has an
 * initializer, so each is null until assigned, normally through CallSite<T>.Create. Once created,
 * a site caches the binding for its operation so repeated calls skip rebinding.
 */
using System;
using System.Windows.Forms;
using FlexCell;
using Microsoft.VisualBasic;
using Microsoft.CSharp.RuntimeBinder;
using System.Runtime.CompilerServices;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;

namespace K3Cloud数据接口
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// In each Func type the first parameter is the site itself, the middle ones are the
		/// operands and the last is the result. For example, Func&lt;CallSite, object, string&gt;
		/// takes one object and returns a string, while the (string, object) sites take a string
		/// operand first.
		/// </summary>
		private static class CallSiteCache
		{
			public static CallSite<Func<CallSite, object, string>> ReadStringSite;
			public static CallSite<Func<CallSite, object, string, object>> InvokeWithStringArgSite;
			public static CallSite<Func<CallSite, string, object, object>> SetMemberSite;
			public static CallSite<Func<CallSite, object, string>> ConvertToStringSite;
			public static CallSite<Func<CallSite, object, string, object>> CallWithArgSite;
			public static CallSite<Func<CallSite, object, string, object>> InvokeMemberSite;
			public static CallSite<Func<CallSite, object, string, object>> InvokeNamedSite;
			public static CallSite<Func<CallSite, object, object, object>> BinaryOpSite;
			public static CallSite<Func<CallSite, object, string, object>> GetIndexSite;
			public static CallSite<Func<CallSite, string, object, object>> SetNamedValueSite;
			public static CallSite<Func<CallSite, object, string>> ReadNameSite;
			public static CallSite<Func<CallSite, string, object, object>> WriteNameSite;
			public static CallSite<Func<CallSite, object, string, object>> CallNamedSite;
			public static CallSite<Func<CallSite, object, object, object>> CompareSite;
			public static CallSite<Func<CallSite, object, string, object>> InvokeSite;
			public static CallSite<Func<CallSite, string, object, object>> AssignSite;
		}
	}
}
