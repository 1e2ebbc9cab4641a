using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using App.FlagSettings;
using App.Records;
using FlexCell;
using K3Cloud数据接口;
using Xunit;

namespace K3CloudInterface.Tests
{
    public class FormTests
    {
        private const string RefusedText = "Format of the initialization string does not conform to specification starting at index 0.";

        [Fact]
        public void ExportHandlerOpensTheExportFormWhichShowsTheDriversRefusal()
        {
            Ui.NewFolder();
            var shown = new List<string>();
            Ui.OnDialog = form => shown.Add(form is FrmK3Export ? "rows " + Reflect.Get<Grid>(form, "exportGrid").Rows : Message(form));
            // button99 → OpenExportWithFilters: the login boxes (filled from CURRENCY) joined by hidden parts are the connection text.
            Ui.Run(() => { using (var form = new MainForm()) Reflect.Click(form, "OpenExportWithFilters"); });
            Assert.Contains("k3data", SessionState.FilterCondition);
            Assert.Contains(RefusedText, shown);
            // The form was shown with its grid left empty (the header row only).
            Assert.Contains("rows 1", shown);
        }

        [Fact]
        public void ExportFormShowsTheQueryRowsUnderTheirColumnNames()
        {
            string folder = Ui.NewFolder();
            Ui.Sql(Path.Combine(folder, "k3data.db"), "create table T_STOCK (FNumber text, FName text, FQty integer);"
                + "insert into T_STOCK values ('1.01', 'Bolt', 12); insert into T_STOCK values ('1.02', 'Nut', null);");
            SessionState.PostalCode = "select FNumber, FName, FQty from T_STOCK order by FNumber";
            SessionState.FilterCondition = "Data Source=127.0.0.1;Initial Catalog=k3data;User ID=sa;Password=sa-password";
            string[,] cells = null;
            Ui.OnDialog = form =>
            {
                if (!(form is FrmK3Export)) return;
                Grid grid = Reflect.Get<Grid>(form, "exportGrid");
                cells = new string[grid.Rows, grid.Cols];
                for (int i = 0; i < grid.Rows; i++)
                    for (int j = 1; j < grid.Cols; j++) cells[i, j] = grid.Cell(i, j).Text;
            };
            Ui.Run(() => { using (var form = new FrmK3Export()) form.ShowDialog(); });
            Assert.Equal(new[] { 3, 4 }, new[] { cells.GetLength(0), cells.GetLength(1) });
            Assert.Equal(new[] { "FNumber", "FName", "FQty" }, new[] { cells[0, 1], cells[0, 2], cells[0, 3] });
            Assert.Equal(new[] { "1.01", "Bolt", "12" }, new[] { cells[1, 1], cells[1, 2], cells[1, 3] });
            Assert.Equal(new[] { "1.02", "Nut", "" }, new[] { cells[2, 1], cells[2, 2], cells[2, 3] });
            // No error was shown: the form is the only dialog.
            Assert.StartsWith("FrmK3Export: ", Assert.Single(Ui.Dialogs));
        }

        [Fact]
        public void ExportButtonStopsAtTheDriversRefusalOfTheHiddenSettingsDatabase()
        {
            Ui.NewFolder();
            FrmDefFlex.Default = null;
            var error = Assert.Throws<Exception>(() => Ui.Run(() => { using (var form = new MainForm()) Reflect.Click(form, "ExportButtonClick"); }));
            var refused = Assert.IsType<ArgumentException>(Assert.IsType<TargetInvocationException>(error.InnerException).InnerException);
            Assert.Equal(RefusedText, refused.Message);
            // Neither the settings dialog nor the export's save dialog was shown.
            Assert.Empty(Ui.Dialogs);
            FrmDefFlex.Default = null;
        }

        [Fact]
        public void SettingsDialogOkSetsTheFlagsBeforeItsWriteFailsAndCancelSkipsTheExport()
        {
            Ui.NewFolder();
            FrmDefFlex.Default = null;
            Exception okError = null;
            try
            {
                Ui.Run(() =>
                {
                    using (var form = new MainForm())
                    {
                        // The first click fails in the dialog's load (see above) but leaves the dialog as FrmDefFlex.Default; the next ones show it.
                        Assert.Throws<TargetInvocationException>(() => Reflect.Click(form, "ExportButtonClick"));
                        SessionState.Cancelled = true;
                        Ui.OnDialog = dialog =>
                        {
                            if (!(dialog is FrmDefFlex)) return;
                            Reflect.Get<CheckBox>(dialog, "chkEnableAudit").Checked = true;
                            Reflect.Get<CheckBox>(dialog, "chkCompressPayload").Checked = true;
                            okError = Assert.Throws<TargetInvocationException>(() => Reflect.Click(dialog, "btnOk_Click")).InnerException;
                        };
                        Reflect.Click(form, "ExportButtonClick");
                        Assert.True(SessionState.Cancelled);
                        SessionState.Cancelled = false;
                        Ui.OnDialog = dialog => { if (dialog is FrmDefFlex) Reflect.Click(dialog, "btnCancel_Click"); };
                        Reflect.Click(form, "ExportButtonClick");
                        Assert.True(SessionState.Cancelled);
                    }
                });
                Assert.Equal(RefusedText, okError.Message);
                Assert.Equal(new[] { true, true, false }, new[] { FlagSettings2.EnableAudit, FlagSettings2.CompressPayload, FlagSettings2.EnableCache });
                // Two settings dialogs and nothing else: no export (its save dialog) ran.
                Assert.Equal(2, Ui.Dialogs.Count);
                Assert.All(Ui.Dialogs, text => Assert.StartsWith("FrmDefFlex: ", text));
            }
            finally
            {
                FrmDefFlex.Default = null;
                FlagSettings2.EnableAudit = FlagSettings2.CompressPayload = false;
            }
        }

        [Fact]
        public void DataUpdateListsTheAccountSetsTicksEveryTableAndItsOkButtonRunsTheRangeOperationAndACopy()
        {
            string folder = Ui.NewFolder();
            Ui.Sql(Path.Combine(folder, "k3data.db"), "create table T_Dictionary (表号Id text, 中文简体 text, 分类 text, SubSystemId text); create table T_C_VoucherGroup (FNumber text, 集团KEY text);"
                + "insert into T_Dictionary values ('A01', '7', '表号', 'SY01'), ('A02', '8', '表号', 'SY02'); insert into T_C_VoucherGroup values ('A01', 'K1'), ('A02', 'K2');"
                + "create table b_collection (pk int, FDate text); insert into b_collection values (1, '2026-12-01'), (1, '2026-12-10'), (1, '2026-12-20');"
                + "create table t_gl_voucher (FID int, FDate text, FAccountBookID int);");
            Ui.Sql(Path.Combine(folder, "Cloud2_0606.db"), "create table t_gl_voucher (FID int, FDate text, FAccountBookID int);"
                + "insert into t_gl_voucher values (1, '2026-12-10', 7), (2, '2026-12-10', 8), (3, '2026-12-20', 7);");
            var accounts = new List<string>();
            var ticked = new List<string>();
            Exception okError = null;
            Ui.OnDialog = dialog =>
            {
                if (!(dialog is Frmdataupdate)) return;
                foreach (object item in Reflect.Get<ComboBox>(dialog, "AccountComboBox").Items) accounts.Add(item.ToString());
                var grid = Reflect.Get<Grid>(dialog, "TableGrid");
                for (int row = 1; row < grid.Rows; row++) ticked.Add(grid.Cell(row, 1).Text + grid.Cell(row, 2).Text);
                // Only b_collection stays ticked; 9–14 December; 范围外数据操作, then 凭证同步.
                for (int row = 2; row < grid.Rows; row++) grid.Cell(row, 1).Text = "1";
                Reflect.Get<DateTimePicker>(dialog, "StartDatePicker").Value = new DateTime(2026, 12, 9);
                Reflect.Get<DateTimePicker>(dialog, "EndDatePicker").Value = new DateTime(2026, 12, 14);
                try
                {
                    Reflect.Get<RadioButton>(dialog, "OperateRadio").Checked = true;
                    Reflect.Click(dialog, "cmd_确定_Click");
                    Reflect.Get<RadioButton>(dialog, "OperateRadio").Checked = false;
                    Reflect.Get<RadioButton>(dialog, "VoucherRadio").Checked = true;
                    Reflect.Click(dialog, "cmd_确定_Click");
                }
                catch (Exception e) { okError = e; }
            };
            Ui.Run(() => { using (var form = new MainForm()) Reflect.Click(form, "OpenDataUpdate"); });
            // Only the SY01 account set of catalog k3data, which the ORGANIZATION login names.
            Assert.Equal(new[] { "A01 | K1 | 7" }, accounts);
            Assert.Equal(42, ticked.Count);
            Assert.Equal("2b_collection", ticked[0]);
            Assert.All(ticked, text => Assert.StartsWith("2", text));
            Assert.Null(okError);
            // The rows outside the range got the account's number; the copy took account 7's row inside the range from Cloud2_0606.
            Assert.Equal("7,1,7", Ui.Scalar(Path.Combine(folder, "k3data.db"), "select group_concat(pk) from (select pk from b_collection order by FDate)"));
            Assert.Equal("1", Ui.Scalar(Path.Combine(folder, "k3data.db"), "select group_concat(FID) from t_gl_voucher"));
        }

        /// <summary>The text of a MessageBox (Mono's message box form keeps it in a field, not in a control).</summary>
        private static string Message(Form form) => Reflect.Get<string>(form, "msgbox_text");
    }
}
