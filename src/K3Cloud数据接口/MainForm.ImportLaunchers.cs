using System;
using System.Windows.Forms;
using App.Records;

namespace K3Cloud数据接口
{
    public partial class MainForm : Form
    {
        private void RecordImportClick(object e, EventArgs o)
        {
            SessionState.SortColumn = "";
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            this.Refresh();
            if (!string.IsNullOrEmpty(SessionState.ClientVersion) && !SessionState.Cancelled)
            {
                this.Cursor = Cursors.WaitCursor;
                new App.Import.RecordImporter { Form = this }.ImportRecords();
                this.Cursor = Cursors.Default;
            }
        }

        private void CustomerImportClick(object e, EventArgs o)
        {
            SessionState.SortColumn = "";
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            this.Refresh();
            if (!string.IsNullOrEmpty(SessionState.ClientVersion) && !SessionState.Cancelled)
            {
                this.Cursor = Cursors.WaitCursor;
                new DataImport2.ImportWorker { ParentForm = this }.RunImport();
                this.Cursor = Cursors.Default;
            }
        }

        private void DistributionImportClick(object e, EventArgs o)
        {
            SessionState.SortColumn = "";
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            this.Refresh();
            if (!string.IsNullOrEmpty(SessionState.ClientVersion) && !SessionState.Cancelled)
            {
                this.Cursor = Cursors.WaitCursor;
                new DataImport8.ImportWorker { OwnerForm = this }.RunImport();
                this.Cursor = Cursors.Default;
            }
        }

        private void AccountImportClick(object e, EventArgs o)
        {
            SessionState.SortColumn = "";
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            this.Refresh();
            if (!string.IsNullOrEmpty(SessionState.ClientVersion) && !SessionState.Cancelled)
            {
                this.Cursor = Cursors.WaitCursor;
                new ErpDataImport2.ImportRunner { Form = this }.RunImport();
                this.Cursor = Cursors.Default;
            }
        }

        private void BillSyncerClick(object e, EventArgs o)
        {
            SessionState.SortColumn = "";
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            this.Refresh();
            if (!string.IsNullOrEmpty(SessionState.ClientVersion) && !SessionState.Cancelled)
            {
                this.Cursor = Cursors.WaitCursor;
                new DataSyncTool.BillSyncer { MainWindow = this }.RunSync();
                this.Cursor = Cursors.Default;
            }
        }

        private void CloudBridgeClick(object e, EventArgs o)
        {
            SessionState.SortColumn = "";
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            this.Refresh();
            if (!string.IsNullOrEmpty(SessionState.ClientVersion) && !SessionState.Cancelled)
            {
                this.Cursor = Cursors.WaitCursor;
                new K3CloudBridge.CloudSyncWorker { OwnerForm = this }.Run();
                this.Cursor = Cursors.Default;
            }
        }

        private void FormLoginClick(object e, EventArgs o)
        {
            FormLogin.Default.ShowDialog();
        }
    }
}
