/*
 * Pushes every row of the GW_L_CRMCUST table to the ERP through ErpGateway.SaveGroup, one row at a
 * time, and reports progress on the owning form. RunImport first counts the rows and then runs the
 * same query again to stream them. Each row's KSQL_SQL and KSQL_SEQ values are passed to
 * SaveGroup. An empty reply counts as success and is written to Txterr; any other reply is logged
 * to txtlog. ParentForm must be assigned, and its controls created, before RunImport is called.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using System.Data;
using System.Windows.Forms;
using Microsoft.VisualBasic;//引用才能使用dataanddate
namespace DataImport2
{
    /// <summary>
    /// 对接金蝶标准接口：逐条读取中间表数据并提交到ERP
    /// </summary>
    internal sealed class ImportWorker
    {
        /// <summary>
        /// Holds the row count from the first query, which is used both as the progress bar maximum
        /// and as the total shown in the label.
        /// </summary>
        public int RowCount;
        /// <summary>
        /// All status, log and progress output goes through this form, so a null value fails at the
        /// first UI update.
        /// </summary>
        public K3Cloud数据接口.MainForm ParentForm;
        public void RunImport()
        {
            DateTime e;
            e = default(System.DateTime);
            double o = 0;
            e = System.DateTime.Now;
            ParentForm.Lb.Visible = true;
            ParentForm.Lb.Text = "开始"; //注意需要SHOW后
            ParentForm.Txterr.Text = "";
            ParentForm.Txterr.Text = ParentForm.Txterr.Text + "*开始数据处理*" + "\r\n";
            ParentForm.Txterr.Refresh();
            ParentForm.txtlog.Text = "";
            ParentForm.txtlog.Text = ParentForm.txtlog.Text + "开始日志记录" + "\r\n";
            ParentForm.txtlog.Refresh();
            ParentForm.Lb.Refresh();
            ParentForm.Refresh();
            // The connection string is read from App.Records.SessionState.ServerVersion.
            using (SqlConnection conn = new SqlConnection(App.Records.SessionState.ServerVersion))
            {
                conn.Open();
                string sSql = "Select * from " + "GW_L_CRMCUST";
                SqlCommand cmd = new SqlCommand(sSql, conn);
                // This first reader is loaded into a DataTable only to count the rows, and the
                // same command is executed again further down to read them.
                SqlDataReader dr = cmd.ExecuteReader();
                DataTable oTable = new DataTable();
                oTable.Load(dr);
                RowCount = oTable.Rows.Count;
                oTable.Dispose();
                dr = cmd.ExecuteReader();
                // With zero rows the progress bar stays hidden, and the loop below does not run.
                if (RowCount > 0)
                {
                    //先重置进度条数据
                    ParentForm.ProgressIndicator.Maximum = RowCount;
                    ParentForm.ProgressIndicator.Visible = true;
                    ParentForm.Lb.Visible = true;
                }
                //下面这段是为了激活外围程序break使用的
                App.Records.SessionState.IsDirty = false;

                // This one-based counter drives the label and the progress value, so with 3 rows
                // they show 1, 2 and then 3 of 3.
                int i = 1;
                while (dr.Read())
                {
                    // Pumping pending window messages lets the form repaint while the import holds
                    // the UI thread.
                    Application.DoEvents();
                    ParentForm.Lb.Text = "已完成记录数：" + Convert.ToString(i) + " 总记录数：" + Convert.ToString(RowCount) + " 完成。";
                    ParentForm.Lb.Refresh();
                    ParentForm.ProgressIndicator.Value = i;
                    ParentForm.ProgressIndicator.Refresh();
                    ParentForm.txtlog.Text = ParentForm.txtlog.Text + System.Convert.ToString(System.DateTime.Now) + ":" + System.Convert.ToString(dr["KSQL_SQL"]) + ":" + System.Convert.ToString(dr["KSQL_SEQ"]) + "\r\n";
                    ParentForm.Txterr.Refresh();
                    // Because a stays 0, the direct-save branch below is always taken, and
                    // SaveGroup always receives 0 as its first argument.
                    int a = 0; int b = 0; string rt99 = "";
                    /*以下是循环体*/
                    if (a == 0) //直接执行
                    {
                        rt99 = K3Cloud.Integration.ErpGateway.SaveGroup(b, System.Convert.ToString(dr["KSQL_SQL"]), System.Convert.ToString(dr["KSQL_SEQ"]));
                        // An empty reply means the save succeeded, and tab 2 is shown; any other
                        // reply goes to the log, and tab 1 is shown.
                        if (rt99 == "")
                        {
                            ParentForm.Txterr.Text = ParentForm.Txterr.Text + "提交到ERP成功：" + System.Convert.ToString(dr["KSQL_SQL"]) + "\r\n";
                            ParentForm.Txterr.Focus();
                            ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                            ParentForm.Txterr.ScrollToCaret();
                            ParentForm.MainTabControl.SelectedIndex = 2; //插入显示日志到"数据日志"的table让用户看
                        }
                        else
                        {
                            ParentForm.txtlog.Text = ParentForm.txtlog.Text + "处理数据：" + System.Convert.ToString(dr["KSQL_SQL"]) + "-->" + System.Convert.ToString(dr["KSQL_SEQ"]) + "\r\n";
                            ParentForm.txtlog.Focus();
                            ParentForm.txtlog.Select(ParentForm.txtlog.TextLength, 0);
                            ParentForm.txtlog.ScrollToCaret();
                            ParentForm.MainTabControl.SelectedIndex = 1;
                        }
                    }
                    /*循环体*/
                    o = DateAndTime.DateDiff(DateInterval.Second, e, System.DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);   //秒为单位，循环体执行完再执行下面
                    ParentForm.StatusLabel.Text = "状态通知：数据已经处理中。。。已用时：" + Strings.Format(o / 60, "0.00") + "分钟";
                    ParentForm.Refresh();
                    i = i + 1;
                }
                // The total time is computed again here, after the last row has been processed.
                ParentForm.ProgressIndicator.Visible = false;
                o = DateAndTime.DateDiff(DateInterval.Second, e, System.DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);   //秒为单位，循环体执行完再执行下面
                ParentForm.StatusLabel.Text = "状态通知：数据全部处理完成。共用时：" + Strings.Format(o / 60, "0.00") + "分钟";
                ParentForm.Lb.Text = "完成"; //注意需要SHOW后
                dr.Close();
            }
        }


    }

}
