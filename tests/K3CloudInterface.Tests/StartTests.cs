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
            Ui.Run(() =>
            {
                using (var form = new MainForm())
                {
                    Assert.Equal(Ui.Scalar(config, "select Url from ServerInfo"), Reflect.Get<TextBox>(form, "ParamBoxSix").Text);
                    Assert.Equal(Ui.Scalar(config, "select Account from ServerInfo"), Reflect.Get<TextBox>(form, "ParamBoxFive").Text);
                    // The key server is never reached: status 0, the trial mode.
                    Assert.Equal(0, SessionState.ColumnWidth);
                    Assert.Equal("主区", form.StatusLabel.Text);
                }
            });
            // Neither an exception (MsgBox "信息") nor a refused login ("登录不成功！") was shown.
            Assert.Empty(Ui.Dialogs);
        }
    }
}
