/*
 * Starts the application. It turns on visual styles and sets the text-rendering default, which
 * must happen before any window is created, then runs MainForm's message loop until that form
 * closes.
 */
using System;
using System.Windows.Forms;
using FlexCell;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Microsoft.VisualBasic;
using Keys = System.Windows.Forms.Keys;
using MessageBox = System.Windows.Forms.MessageBox;
using Microsoft.CSharp.RuntimeBinder;
using System.Runtime.CompilerServices;

namespace App.Startup
{
	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new K3Cloud数据接口.MainForm());
		}
	}
}
