using System.IO;
using K3Cloud数据接口;
using Xunit;

namespace K3CloudInterface.Tests
{
    public class WorkerSampleTests
    {
        [Fact]
        public void CloudBridgeSavesAnInventoryBillThatCanBeQueried()
        {
            string folder = Ui.NewFolder();
            Ui.Sql(Path.Combine(folder, "Data.mdb"), "create table Sheet1 (a text); insert into Sheet1 values ('x');");
            Ui.PickTable(Ui.Jet("Data.mdb"), "Sheet1", 1);
            string log = Ui.Run(() =>
            {
                using (var form = new MainForm())
                {
                    Reflect.Click(form, "CloudBridgeClick");
                    return form.txtlog.Text;
                }
            });
            Assert.Contains("保存成功！", log);
            Assert.Equal(2L, Ui.Scalar(Path.Combine(folder, "k3cloud-store.db"), "select count(*) from IOM_STK_INVENTORY"));
        }
    }
}
