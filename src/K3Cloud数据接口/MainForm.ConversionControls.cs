/*
 * MainForm button handlers: the convert button hands this form to a new DataImporter and runs its
 * import synchronously on the UI thread, and the end button closes the form.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using System.Data.OleDb;

namespace K3Cloud数据接口
{
    public partial class MainForm : Form
    {
        private void Btnend_Click(object sender, EventArgs e)
        {

            this.Close();

        }
        private void BtnConnectDB_Click(object sender, EventArgs e)
        {
            //************抓单转换************************

            K3CloudDataSync4.DataImporter mainWorker = new K3CloudDataSync4.DataImporter();
            mainWorker.mainForm = this;
            mainWorker.RunImport();
        }

        private void UTimer_Tick(object sender, EventArgs e)
        {

        }

    }
}
