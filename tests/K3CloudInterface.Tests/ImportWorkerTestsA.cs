using System;
using System.IO;
using System.Linq;
using System.Reflection;
using App.Records;
using K3Cloud数据接口;
using Mono.Data.Sqlite;
using Xunit;

namespace K3CloudInterface.Tests
{
    /// <summary>
    /// The import workers the main window launches from its job pages: each handler
    /// through its picker, the trial limit (RowCount 11) and a small table as far as the worker's plain code goes.
    /// </summary>
    public class ImportWorkerTestsA
    {
        private static readonly string NL = Environment.NewLine;
        private static string Store => Path.Combine(Ui.Folder, "k3cloud-store.db");

        /// <summary>
        /// Workers whose first query is hidden: they pass the trial gate, write their start texts, open the picked
        /// file and send their query built on the picked table, which the driver refuses.
        /// </summary>
        [Theory]
        [InlineData("RunImportWorkflow", false)]                 // K3CloudImport.ImportWorker
        [InlineData("RunSyncWorkflow", false)]                   // K3CloudSync8.K3CloudImporter
        [InlineData("RunReportWorkflow", true)]                  // ErpSync.ErpDataImporter
        [InlineData("PickFileAndImport", true)]                  // K3DataSync.DataSyncTask
        [InlineData("PickFileAndProcess", true, "大约需要1分钟,请耐心等待........")] // DataSync4.ImportWorker
        [InlineData("ImportPrimaryClick", true)]                 // K3CloudSync11.K3CloudSyncJob
        [InlineData("LoginAndSync_Click", true)]                 // DataSyncBridge.CloudSyncWorker
        [InlineData("ImportFirstBatch", true)]                   // K3Cloud数据接口.DataSyncWorker
        [InlineData("ImportSecondBatch", true)]                  // K3CloudSync9.DataSyncWorker
        [InlineData("ShowLoginAndImport", true)]                 // ErpSync3.ErpSyncer
        [InlineData("ShowLoginAndRunSync", true)]                // BillSync2.BillSynchronizer
        [InlineData("RunSync", true, null, false)]               // BillSync2.BillSynchronizer, no picker
        [InlineData("RunPrimarySyncClick", true)]                // K3CloudDataImport2.DataImporter
        [InlineData("RunPageTaskClick", true)]                   // DataImport9.ImportWorker
        [InlineData("RunSheetTaskClick", true)]                  // DataImport11.BillImporter
        [InlineData("RunExportTask", true)]                      // BillSync6.BillSyncWorker
        [InlineData("RunLoadTask", true)]                        // ErpSync4.K3SyncService
        [InlineData("RunReportLoad", true)]                      // BillImport3.BillImporter
        [InlineData("RunDetailReportLoad", true)]                // BillSync5.BillSyncService
        [InlineData("OpenSettingsAndSync", true)]                // ImportTool.BillImporter
        [InlineData("OpenLoginAndLoad", true, "开始执行...")]    // K3DataImport.DataImporter
        [InlineData("OpenDatabaseAndRunWorker", true)]           // DataImport10.BillImporter
        [InlineData("OpenDatabaseAndRunLoginWorker", true)]      // DataImport5.ImportProcessor
        [InlineData("OpenButton_Click", true)]                   // App.DataSync.DataSyncWorker
        [InlineData("OnLoginClick", true)]                       // ErpSync2.SyncRunner
        [InlineData("OpenFormAndRefresh", true)]                 // K3CloudDataSync5.DataSyncWorker
        [InlineData("OpenFormAndReload", true)]                  // K3CloudSync6.K3CloudImporter
        [InlineData("OnOpenDialogClick", true)]                  // K3CloudDataImport3.DataImporter
        public void HiddenQueryWorkerStopsAtTheDriverOnThePickedTable(string handler, bool gated, string logStart = null, bool picker = true)
        {
            Source("create table Sheet1 (a text); insert into Sheet1 values ('x');");
            if (gated) AssertTrialLimit(handler, "Sheet1", null, picker);

            Pick("Sheet1", 1, picker);
            var run = Click(handler);
            var error = Assert.IsType<SqliteException>(run.Error);
            Assert.Contains("syntax error", error.Message);
            Assert.Contains("Sheet1", error.Message);
            if (logStart != null) Assert.StartsWith(logStart, run.Log);
            else Assert.NotEqual("", run.Log);
            Assert.False(File.Exists(Store));
        }

        [Fact]
        public void SalesOrderSyncerChecksTheBillTypesAndStopsAtTheErpLookup()
        {
            Source("create table 订单 (单据类型, 单据编号); insert into 订单 values ('标准销售订单', 'SO001');"
                + "create table t_BAS_BillTypeLan (FBILLTYPEID, FNAME, FLANGUAGEID); insert into t_BAS_BillTypeLan values ('T1', '标准销售订单', 2052);"
                + "create table t_BAS_BillType (FBILLTYPEID); insert into t_BAS_BillType values ('T1');");
            AssertTrialLimit("RunExportWorkflow", "订单", "系统提示！");

            Pick("订单", 1);
            var run = Click("RunExportWorkflow");
            // Both required columns found, so no "无[...]字段" line; the one bill type goes to the ERP lookup,
            // whose hidden login key ends the run.
            Assert.Equal("数据文件填写核查结果:\r\n==============核查开始=============\r\n", run.Err);
            Assert.IsType<ArgumentNullException>(run.Error);
            Assert.Contains("ErpGateway.TryLoadBill2", run.Error.StackTrace);
            Assert.False(File.Exists(Store));
        }

        [Fact]
        public void ExpenseImportFormStartsItsStructureCheck()
        {
            Source("create table 报销 (BX预提日期, BX预提业务单号); insert into 报销 values ('2024-05-14', 'YT1');");
            AssertTrialLimit("ImportSecondaryClick", "报销", "提示");

            Pick("报销", 1);
            var run = Click("ImportSecondaryClick");
            // Its structure query reads the table's columns, so the check lists each missing column and stops.
            Assert.EndsWith(":检测表结构是否符合要求.....\r\n", run.Log);
            Assert.EndsWith("\r\n报销表格式不正确,没有[BX转出人员业务类型]列，依要求创建在表末尾，\r\n", run.Err);
            Assert.DoesNotContain("[BX预提日期]", run.Err);
            Assert.False(File.Exists(Store));
        }

        [Theory]
        [InlineData("ImportThirdBatch", true)]
        [InlineData("BtnConnectDB_Click", false)]
        public void OutstockImporterStartsItsColumnCheck(string handler, bool picker)
        {
            Source("create table 订单 (字段名, 执行, 客户, 组织, 业务类型, 单据类型, 商品, 仓库, 物料, 产品属性, 产品线, 日期, 时间, 订单状态,"
                + " 订单日期, 出库库存状态, 订货会业务流程, 业务类型BM, 订单类型, 单据类型1, APP类型, 收款方式);"
                + "insert into 订单 (字段名, 执行, 客户, 组织) values ('客户', 1, 'C1', '100');");
            AssertTrialLimit(handler, "订单", "转换提示", picker);

            Pick("订单", 1, picker);
            var run = Click(handler);
            // The check reads the column names of "select * ...": every required column is there, so none is reported.
            Assert.Equal("转换事件开始...\r\n文件已经连接成功！\r\n", run.Log);
            Assert.StartsWith("转换过程中的报错信息如下：正在检查报错条件...\r\n", run.Err);
            Assert.DoesNotContain("名称有误", run.Err);
            Assert.False(File.Exists(Store));
        }

        [Fact]
        public void RequisitionJobSavesAPurchaseRequisition()
        {
            const string columns = "ID, FID, FENTRYSEQ, FBILLNO, FPAYORGID_NUMBER, FDATE, FNOTE, FCURRENCYID_NUMBER, FPRICETIMEPOINT, FPURCHASEORGID_NUMBER,"
                + " FRECEIVEORGNAME, FSUPPLIERID_NUMBER, FPAYORGID_NAME, FPURCHASEDEPTID_NUMBER, FSUPPLIERID_NAME, FEXCHANGETYPE, FRECEIVEORGNUMBER,"
                + " FPURCHASEORGID_NAME, FASSTPURCHASERID_NUMBER, FMATERIALID_NUMBER, FEXCHANGERATE, FUNITID_NUMBER, FWTUNITID_NUMBER, FCONTRACTNO,"
                + " FDELIVERYDATE, FTAXPRICE, FTAXRATE, FTAXAMOUNT, FPRICEUNIT, FBILLTYPEID_NUMBER, FAUXUNITID_NUMBER, FCHECKFOREVALUATE, FIMPORTLICENSENO,"
                + " FTERRATE, FTBBODYID_NUMBER, FPURCHASEDEPTID_NAME, FASSTPURCHASERID_NAME, FUNITID_DENOMINATOR, FUNITID_NUMERATOR, FQTY, FBILLTYPE,"
                + " FBILLTYPEDETAIL, FAPPROVENO, FAUXPRICEPERUNIT, FAUXQTY, FAUXQTYCONVERTNUM, FBATCHINDEX, FCANNO, FCARRIERID, FCHECKSTATUS, FCONTAINERID,"
                + " FCUSTOMID, FDATE2, FEXPIRYDATE, FGrossWeight, FINVENTORYBASEUNITID, FINVENTORYQTY, FLOT, FMEMO, FPRODUCTIONDATE, FPROJECTNO, FQTYBILLNO,"
                + " FQTYSTOCK, FSALEORDERNO, FSUPPLIERLOTNO, FVALIDDATE, FWEIGHT, MTONO";
            Source("create table 申请 (" + columns + ");"
                + "insert into 申请 (ID, FID, FENTRYSEQ, FBILLNO, FDATE, FBILLTYPE, FBILLTYPEDETAIL, FBILLTYPEID_NUMBER, FRECEIVEORGNUMBER, FRECEIVEORGNAME,"
                + " FQTY, FQTYSTOCK, FAUXQTYCONVERTNUM, FWEIGHT) values (1, 1, 1, 'B1', '2024-05-14', 1, 1, 'CGSQD01_SYS', '100', '总部', 2, 0, 1, 3);");
            // ImportMethod 1 (NoPreImportCheckRadio) skips the ERP data check and posts straight away.
            Ui.Sql(Path.Combine(Ui.Folder, "ConfigData.mdb"), "update ImportMethod set ImportMethod = 1");
            AssertTrialLimit("OnFirstSyncClick", "申请", "更新提醒");

            Pick("申请", 1);
            var run = Click("OnFirstSyncClick");
            Assert.Equal("下列表格与字段读取失败" + NL + " " + NL, run.Err);
            Assert.Contains(" ID:1 FBILLTYPEDETAIL:1 FINTERID:1 FTRANTYPE:", run.Log);
            Assert.Equal(1L, Ui.Scalar(Store, "select count(*) from PUR_RequisitionBill"));
            Assert.Equal("CGSQD01_SYS|100|B1|2.0", Ui.Scalar(Store,
                "select \"FBILLTYPEID.FNumber\" || '|' || \"FPAYORGID.FNumber\" || '|' || FBILLNO || '|' || printf('%.1f', FZBQTY) from PUR_RequisitionBill"));
            // Two lines of one bill (FID 7, materials M1 and M2): one bill carrying both materials.
            Ui.Sql(Path.Combine(Ui.Folder, "Data.mdb"), "insert into 申请 select * from 申请;"
                + "update 申请 set ID = rowid, FENTRYSEQ = rowid, FID = 7, FBILLNO = 'B2', FMATERIALID_NUMBER = 'M' || rowid;");
            Pick("申请", 2);
            Click("OnFirstSyncClick");
            Assert.Equal("M1,M2", Ui.Scalar(Store,
                "select group_concat(m) from (select \"FMATERIALID.FNumber\" m from PUR_RequisitionBill where FBILLNO = 'B2' order by m)"));
            // A line whose weight and conversion cells are empty counts them as 0, and its bill is posted.
            Ui.Sql(Path.Combine(Ui.Folder, "Data.mdb"), "update 申请 set FID = 8, FBILLNO = 'B3', FWEIGHT = null, FAUXQTYCONVERTNUM = null where ID = 1;");
            Click("OnFirstSyncClick");
            Assert.Equal("0.0|0.0", Ui.Scalar(Store, "select printf('%.1f|%.1f', FWEIGHT, FAUXQTYCONVERTNUM) from PUR_RequisitionBill where FBILLNO = 'B3'"));
        }

        [Fact]
        public void BillSyncJobPassesItsColumnAndCodeChecksThenStopsAtItsHiddenQuery()
        {
            Source("create table 投放 (供应商账套ID, 供应商账套, 数据中心账套ID, 数据中心账套, 数据中心账套URL, 核算组织ID, 核算组织, 账户名称, 验证签名,"
                + " 单据ID, 单据编码, 单据组织ID, 单据组织, 单据操作员, 单据创建时间, 商品ID, 订单ID, 工单ID, 客户订单ID, 客户订单我方编码, 客户订单客方编码,"
                + " 商品编码, 客户编码, 供应商编码, 源单编码);"
                + "insert into 投放 (单据编码, 单据ID, 商品编码, 客户编码, 供应商编码, 源单编码) values ('D1', 1, 'M1', 'C1', 'S1', 'Y1');");
            AssertTrialLimit("RunSecondarySyncClick", "投放", "");

            Pick("投放", 1);
            var run = Click("RunSecondarySyncClick");
            // No "缺少字段" line and no empty code to look up; the next check's query is hidden.
            Assert.Equal("正在对连接参数进行诊断," + NL + "请稍候...", run.Err);
            var error = Assert.IsType<SqliteException>(run.Error);
            Assert.Contains("投放", error.Message);
            Assert.False(File.Exists(Store));
        }

        [Fact]
        public void GoodsInSyncStopsAtTheDriverOnItsSqlServerConfigQuery()
        {
            Source("create table 入库 (a text); insert into 入库 values ('x');");
            AssertTrialLimit("OnSecondSyncClick", "入库", "系统信息");

            Pick("入库", 1);
            var run = Click("OnSecondSyncClick");
            Assert.Equal("检查服务器地址和账套参数是否合法" + NL + "--------------" + NL, run.Log);
            // MS_GXSJK.[dbo].[vip_LogIntface_config] reads catalog MS_GXSJK, which this machine does not hold.
            Assert.Contains("'MS_GXSJK' does not exist", Assert.IsType<InvalidOperationException>(run.Error).Message);
            Assert.False(File.Exists(Store));
        }

        [Fact]
        public void JsonSyncWorkerBuildsAnOutstockForEachOrderAndStopsAtTheErpLookup()
        {
            string columns = string.Join(", ", Enumerable.Range(0, 29).Select(i => "X" + i));
            Source("create table JSON (Key, " + columns + ");"
                + "insert into JSON (Key, X0, X2, X3, X8, X9, X13, X14, X16, X17, X18, X20, X21, X22, X23, X24, X25, X26, X27, X28)"
                + " values ('JSON', 'NONE', 'SO1', '2024-05-14', '100', '100', 1, 1, 1, 'M1', 3, 1, 1, 1, 1, 1, 1, 1, 1, 1);");
            // ImportMethod 1 skips the master-data lookups; X0 'NONE' needs no source-bill lookup.
            Ui.Sql(Path.Combine(Ui.Folder, "ConfigData.mdb"), "update ImportMethod set ImportMethod = 1");
            AssertTrialLimit("OnOpenClick", "JSON", "上限！");

            Pick("JSON", 1);
            var run = Click("OnOpenClick");
            Assert.Equal("开始检查XML数据. 请等待...." + NL, run.Err);
            Assert.Matches("^开始检查XML数据. 请等待....\n.+    SO1    $", run.Log.Replace(NL, "\n"));
            Assert.IsType<ArgumentNullException>(run.Error);
            Assert.Contains("ErpGateway.TryLoadBill2", run.Error.StackTrace);
            Assert.False(File.Exists(Store));
        }

        private sealed class Outcome
        {
            public string Log, Err;
            public Exception Error;
        }

        private static void Source(string sql)
        {
            Ui.NewFolder();
            Ui.Sql(Path.Combine(Ui.Folder, "Data.mdb"), sql);
        }

        /// <summary>The picker answers with the table; a handler without a picker finds the table a former pick left.</summary>
        private static void Pick(string table, int rowCount, bool picker = true)
        {
            Ui.PickTable(Ui.Jet("Data.mdb"), table, rowCount);
            SessionState.ClientVersion = picker ? "" : table;
            Ui.Dialogs.Clear();
        }

        /// <summary>With 11 rows the worker shows its notice and returns: nothing logged, no error, nothing saved.</summary>
        private static void AssertTrialLimit(string handler, string table, string caption, bool picker = true)
        {
            Pick(table, 11, picker);
            var run = Click(handler);
            Assert.Null(run.Error);
            string notice = Assert.Single(Ui.Dialogs, d => !d.StartsWith("FrmOpenA:"));
            Assert.Equal(caption == null ? "MessageBoxForm" : "MessageBoxForm: " + caption + " OK", caption == null ? notice.Split(':')[0] : notice);
            Assert.Equal("", run.Log);
            Assert.Equal("", run.Err);
            Assert.False(File.Exists(Store));
        }

        private static Outcome Click(string handler)
        {
            var run = new Outcome();
            try
            {
                Ui.Run(() =>
                {
                    using (var form = new MainForm())
                    {
                        try { Reflect.Click(form, handler); }
                        finally { run.Log = form.txtlog.Text; run.Err = form.Txterr.Text; }
                    }
                });
            }
            catch (Exception ex)
            {
                for (; ex.InnerException != null && (ex is TargetInvocationException || ex.GetType() == typeof(Exception)); ex = ex.InnerException) { }
                run.Error = ex;
            }
            return run;
        }
    }
}
