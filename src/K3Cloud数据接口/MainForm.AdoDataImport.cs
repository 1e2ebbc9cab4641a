/*
 * Walks three nested ADO queries on one connection: for each outer row it runs a query keyed by
 * that row's field, and for each of those rows a third query keyed by both rows plus a fixed
 * value. Each innermost row appends one line to the log. A progress bar tracks the outer rows, and
 * a message box reports completion after the connection closes.
 */
using Kingdee.BOS.WebApi.Client; // 新增 dll
using Microsoft.VisualBasic;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ADODB;
namespace K3Cloud数据接口
{
	public partial class MainForm : Form
	{
		private void ImportButtonClick(object e, EventArgs o)
		{
			string strcon = Resources.StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1669194880);
			Connection conn = new Connection();
			conn.ConnectionString = strcon;
			// Zero makes ADO wait indefinitely for the connection to open.
			conn.ConnectionTimeout = 0;
			conn.Open("", "", "", -1);
			try
			{
			Recordset rs = new Recordset();
			Recordset rs2 = new Recordset();
			string strgd = Resources.StringDecoder.urBtFrITOD(-1401177042 ^ -1400928508);
			string strname = Resources.StringDecoder.urBtFrITOD(-1944616155 ^ -1944864661);
			// A static cursor is used so that RecordCount returns the real row count, which the
			// progress maximum needs.
			rs.Open(strname, conn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);
			ProgressIndicator.Visible = true;
			ProgressIndicator.Maximum = rs.RecordCount + 3;
			int k = 1;
			while(!rs.EOF)
			{
				// Value is set to k-1 before each row, so with 5 rows it runs from 0 to 4 against
				// a maximum of 8 and never fills.
				ProgressIndicator.Value = k-1;
				Application.DoEvents();
				Recordset rs1 = new Recordset();
				string strSql = Resources.StringDecoder.urBtFrITOD(-(643147530) ^ -642882316) + rs.Fields[Resources.StringDecoder.urBtFrITOD(-(-1232592190) ^ 1232331116)].Value + Resources.StringDecoder.urBtFrITOD(1513663460 ^ 1513920446);
				rs1.Open(strSql, conn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);
				while(!rs1.EOF)
				{
					string strSql2 = Resources.StringDecoder.urBtFrITOD(586015962 ^ 585750544) + rs.Fields[Resources.StringDecoder.urBtFrITOD(-810081490 ^ -810038124)].Value + Resources.StringDecoder.urBtFrITOD(539804118 ^ 539557180) + rs1.Fields[Resources.StringDecoder.urBtFrITOD(-(224897777) ^ -224871755)].Value + Resources.StringDecoder.urBtFrITOD(-1770644296 ^ -1770905170) + strgd + Resources.StringDecoder.urBtFrITOD(~-2086189176 ^ 2086438233);
					// rs2 is a single object reopened for each middle row, so it must be closed
					// before the next Open.
					rs2.Open(strSql2, conn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);
					while(!rs2.EOF)
					{
						MainTabControl.SelectedIndex = 1;
						txtlog.Text += Resources.StringDecoder.urBtFrITOD(-(-1232592190) ^ 1232330760) + rs.Fields[Resources.StringDecoder.urBtFrITOD(-678514653 - -1189823497 ^ 511253398)].Value + Resources.StringDecoder.urBtFrITOD(1560397665 ^ 1560672807) + rs1.Fields[Resources.StringDecoder.urBtFrITOD(-982309192 ^ -982267646)].Value + Resources.StringDecoder.urBtFrITOD(425400566 ^ 425401080);
						rs2.MoveNext();
					}
					rs2.Close();
					rs1.MoveNext();
				}
				rs1.Close();
				rs.MoveNext();
				k++;
			}
			rs.Close();
			}
			finally
			{
				// Closing the connection also closes any recordsets still open on it.
				conn.Close();
			}
			// Reached only if the loops finish without throwing; an exception skips this message
			// and leaves the progress bar visible.
			MessageBox.Show(Resources.StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952676433), Resources.StringDecoder.urBtFrITOD(437428798 ^ 437428762), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			ProgressIndicator.Maximum = 100;
			ProgressIndicator.Visible = false;
		}
	}
}
