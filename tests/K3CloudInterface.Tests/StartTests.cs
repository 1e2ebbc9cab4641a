using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using App.Records;
using K3Cloud数据接口;
using Xunit;

namespace K3CloudInterface.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowReadsConfigDataRefusesTheLicenceAndLogsIn()
        {
            string folder = Ui.NewFolder();
            string config = Path.Combine(folder, "ConfigData.mdb");
            // The other choice of every import mode than the shipped one, so each radio button shows it was read.
            Ui.Sql(config, "update AppImportList set DataCenter = 1; update ImportWay set ImportWay = 0; update ImportMethod set ImportMethod = 1; update OperatorTest set OperatorType = 1;");
            Ui.Run(() =>
            {
                using (var form = new MainForm())
                {
                    Assert.Equal(Ui.Scalar(config, "select Url from ServerInfo"), Reflect.Get<TextBox>(form, "CloudServerAddressTextBox").Text);
                    Assert.Equal(Ui.Scalar(config, "select Account from ServerInfo"), Reflect.Get<TextBox>(form, "CloudAccountIdTextBox").Text);
                    Assert.Equal(Ui.Scalar(config, "select UserName from ServerInfo"), Reflect.Get<TextBox>(form, "CloudUserNameTextBox").Text);
                    Assert.Equal(Ui.Scalar(config, "select ImportPath from ServerInfo"), Reflect.Get<TextBox>(form, "CloudSecondUserNameTextBox").Text);
                    Assert.Equal(Ui.Scalar(config, "select ExportFilePath from ServerInfo"), Reflect.Get<TextBox>(form, "DetailBox").Text);
                    Assert.True(Reflect.Get<RadioButton>(form, "DataCenterEnabledRadio").Checked);
                    Assert.True(Reflect.Get<RadioButton>(form, "FileImportRadio").Checked);
                    Assert.True(Reflect.Get<RadioButton>(form, "NoPreImportCheckRadio").Checked);
                    Assert.True(Reflect.Get<RadioButton>(form, "UnpostedRadio").Checked);
                    Assert.Equal(1, SessionState.Priority);
                    Assert.False(SessionState.IsApproved);
                    Assert.False(SessionState.IsPosted);
                    // The SQL Server login of the reports comes from ORGANIZATION.
                    Assert.Equal(Ui.Scalar(config, "select FNAME from ORGANIZATION"), SessionState.CityName);
                    // The key server is never reached: status 0, no module licensed, the trial mode.
                    Assert.Equal(0, SessionState.ColumnWidth);
                    Assert.DoesNotContain(true, SessionState.ValidFlags);
                    Assert.Equal("主区", form.StatusLabel.Text);
                    // Only a successful ERP login fills these; the ERP holds no budget rows, so the period is this month.
                    Assert.Equal("YOUR_SESSION_ID", Reflect.Get<TextBox>(form, "ItemNameTextBox").Text);
                    Assert.Equal(DateTime.Now.Year, SessionState.RetryAttempts);
                    Assert.Equal(DateTime.Today, Reflect.Get<DateTimePicker>(form, "EndDatePicker").Value);
                }
            });
            // Neither an exception (MsgBox "信息") nor a refused login ("登录不成功！") was shown.
            Assert.Empty(Ui.Dialogs);
        }
    }
}
