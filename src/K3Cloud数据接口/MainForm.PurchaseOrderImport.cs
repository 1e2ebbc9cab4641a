/*
 * Handles the open click by clearing the sort column, showing a modal dialog, then running a data
 * import with this form under a wait cursor.
 */
using System;
using System.Windows.Forms;
using App.Records;
using ErpDataImport;

namespace K3Cloud数据接口
{
    public partial class MainForm : Form
    {

        // Events
        private void HandleOpenClick(object e, EventArgs o)
        {
            SessionState.SortColumn = "";
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            this.Refresh();
            // Skips the import when ClientVersion is null or empty, or IsCanceled is set, once the
            // dialog has closed.
            if (!string.IsNullOrEmpty(SessionState.ClientVersion) && !SessionState.IsCanceled)
            {
                this.Cursor = Cursors.WaitCursor;
                new DataImporter { MainForm = this }.RunImport();
                this.Cursor = Cursors.Default;
            }
        }
    }
}
