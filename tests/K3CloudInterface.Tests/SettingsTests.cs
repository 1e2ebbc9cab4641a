using System;
using System.IO;
using System.Windows.Forms;
using App.Records;
using K3Cloud数据接口;
using Xunit;

namespace K3CloudInterface.Tests
{
    /// <summary>The settings handlers of the main window: save login, import modes, test connection, Config.mdb flags.</summary>
    public class SettingsTests
    {
        [Fact]
        public void SaveLoginStopsAtTheHiddenKeyOfTheLoginAnswer()
        {
            string config = Path.Combine(Ui.NewFolder(), "ConfigData.mdb");
            Exception error = Ui.Run(() =>
            {
                using (var form = new MainForm())
                {
                    Reflect.Get<TextBox>(form, "CloudServerAddressTextBox").Text = "http://127.0.0.1/other/";
                    return Click(form, "ValidateAndSaveLogin"); // BSave
                }
            });
            // LoginResultType is read under a hidden name: Value<int>() gets no token.
            Assert.IsType<ArgumentNullException>(error);
            Assert.Equal("http://127.0.0.1/k3cloud/", Ui.Scalar(config, "select Url from ServerInfo"));
            Assert.Equal("http://127.0.0.1/k3cloud/", SessionState.ServerAddress);
            Assert.Empty(Ui.Dialogs);
        }

        [Fact]
        public void ModeAndConnectionHandlersStopAtTheDriverErrorOfTheirHiddenConnectionString()
        {
            string config = Path.Combine(Ui.NewFolder(), "ConfigData.mdb");
            // Each handler with the radio button that its control's click checks first (none for the buttons).
            var handlers = new[]
            {
                new[] { "SaveSelectedMode", "DataCenterEnabledRadio" }, new[] { "ExecuteCreateCommand", "PreImportCheckRadio" },
                new[] { "ExecuteDeleteCommand", "NoPreImportCheckRadio" }, new[] { "ShowUserPanelClick", "MiddleDatabaseImportRadio" },
                new[] { "HideUserPanelClick", "FileImportRadio" }, new[] { "TestConnectionClick", null }, new[] { "InitializeDatabaseClick", null },
            };
            foreach (var handler in handlers)
            {
                Exception error = Ui.Run(() =>
                {
                    using (var form = new MainForm())
                    {
                        if (handler[1] != null) Reflect.Get<RadioButton>(form, handler[1]).Checked = true;
                        return Click(form, handler[0]);
                    }
                });
                Assert.True(error is ArgumentException, handler[0] + ": " + error);
                Assert.Contains("initialization string", error.Message);
                // Nothing stored, and the session keeps what the start read (DataCenter 0, ImportMethod 0).
                Assert.Equal(0L, Ui.Scalar(config, "select DataCenter from AppImportList"));
                Assert.Equal(1L, Ui.Scalar(config, "select count(*) from ImportMethod"));
                Assert.Equal(0, SessionState.Priority);
                Assert.True(SessionState.IsApproved);
            }
            Assert.Empty(Ui.Dialogs);
        }

        [Fact]
        public void PostingChoiceIsStoredInConfigMdb()
        {
            string cells = Path.Combine(Ui.NewFolder(), "Config.mdb");
            Ui.Run(() =>
            {
                using (var form = new MainForm())
                {
                    Reflect.Get<RadioButton>(form, "PostedRadio").Checked = true;
                    Reflect.Click(form, "OnExportYesChecked");
                    Assert.Equal(1L, Ui.Scalar(cells, "select blact_CellEntity from Cells where ID = 101"));
                    Assert.True(SessionState.IsPosted);
                    Reflect.Get<RadioButton>(form, "UnpostedRadio").Checked = true;
                    Reflect.Click(form, "OnExportNoChecked");
                    Assert.Equal(0L, Ui.Scalar(cells, "select blact_CellEntity from Cells where ID = 101"));
                    Assert.False(SessionState.IsPosted);
                }
            });
        }

        [Fact]
        public void ClearingTheWorkbookTableStopsWhenTheWorkbookIsMissing()
        {
            string folder = Ui.NewFolder();
            Exception error = Ui.Run(() =>
            {
                using (var form = new MainForm()) return Click(form, "ClearAccessRecords"); // SearchButton
            });
            Assert.IsType<InvalidOperationException>(error);
            Assert.Contains(Path.Combine(folder, "ExcelData", "kingdee.xls"), error.Message);
        }

        /// <summary>Calls the handler as its control's click would; the exception it ends with, or null.</summary>
        private static Exception Click(MainForm form, string handler)
        {
            try { Reflect.Click(form, handler); return null; }
            catch (System.Reflection.TargetInvocationException ex) { return ex.InnerException; }
        }
    }
}
