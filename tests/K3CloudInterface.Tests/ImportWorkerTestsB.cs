using System;
using System.IO;
using System.Linq;
using K3Cloud数据接口;
using Mono.Data.Sqlite;
using Xunit;

namespace K3CloudInterface.Tests
{
    /// <summary>
    /// The import workers launched from the main window's handlers: each is clicked on a fresh window after the
    /// picker chose a small table, and followed as far as its plain code goes. Gated workers first refuse a pick of
    /// more than 10 rows (the trial mode) before touching anything.
    /// </summary>
    public class ImportWorkerTestsB
    {
        private const string SqlServer = "Data Source=127.0.0.1;Initial Catalog=k3data;User ID=sa;Password=x";

        private sealed class Outcome
        {
            public string Log, Err, Abort, Status;
            public Exception Error;
        }

        private static string Mdb => Path.Combine(Ui.Folder, "Data.mdb");
        private static string Catalog => Path.Combine(Ui.Folder, "k3data.db");
        private static string Store => Path.Combine(Ui.Folder, "k3cloud-store.db");

        /// <summary>Creates a table whose columns (no declared type, so numbers stay numbers) default to '1', then inserts the rows ("default values" or "(a, b) values (..)").</summary>
        private static void Table(string file, string name, string columns, params string[] rows)
        {
            string sql = "create table \"" + name + "\" (" + string.Join(", ", columns.Split(',').Select(c => "\"" + c + "\" default '1'")) + ");";
            foreach (string row in rows) sql += "insert into \"" + name + "\" " + row + ";";
            Ui.Sql(file, sql);
        }

        /// <summary>Calls the handler on a new main window and keeps what the worker left in its boxes and the innermost exception.</summary>
        private static Outcome Click(string handler)
        {
            Ui.Dialogs.Clear();
            var outcome = new Outcome();
            try
            {
                Ui.Run(() =>
                {
                    using (var form = new MainForm())
                    {
                        try { Reflect.Click(form, handler); }
                        finally
                        {
                            outcome.Log = form.txtlog.Text;
                            outcome.Err = form.Txterr.Text;
                            outcome.Abort = form.TxtAbort.Text;
                            outcome.Status = form.Lb.Text;
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                for (outcome.Error = ex; outcome.Error.InnerException != null;) outcome.Error = outcome.Error.InnerException;
            }
            return outcome;
        }

        /// <summary>Picks the table with `rows` rows and clicks the handler.</summary>
        private static Outcome Pick(string handler, string connection, string table, int rows)
        {
            Ui.PickTable(connection, table, rows);
            return Click(handler);
        }

        /// <summary>A pick of 11 rows: the trial's message box follows the picker, nothing is logged and the ERP is not reached.</summary>
        private static void AssertTrialRefusal(string handler, string connection, string table)
        {
            Outcome run = Pick(handler, connection, table, 11);
            Assert.Null(run.Error);
            Assert.Equal(2, Ui.Dialogs.Count);
            Assert.StartsWith("MessageBoxForm: ", Ui.Dialogs[1]);
            Assert.Equal("", run.Log + run.Err);
            Assert.False(File.Exists(Store));
        }

        /// <summary>The run stopped inside the ERP gateway call named: the gateway reads the login reply under a hidden key.</summary>
        private static void AssertStoppedIn(string gatewayCall, Outcome run)
        {
            Assert.NotNull(run.Error);
            Assert.Contains("ErpGateway." + gatewayCall, run.Error.StackTrace);
        }

        // Workers whose first query is hidden (or, for K3CloudSync3, not SQL at all): the driver rejects it, and its
        // text names the picked table. Nothing reaches the ERP.
        [Theory]
        [InlineData("OpenFileButton_Click", true)]   // CloudSync.CloudSyncWorker
        [InlineData("OnRunBillSyncClick", true)]     // K3CloudSync3.BillSyncWorker
        [InlineData("SelectAccountAndRun", true)]    // K3CloudDataSync.DataSyncTask
        [InlineData("SelectAccountAndSync", true)]   // DataImport4.DataImporter
        [InlineData("ShowBillsClick", true)]         // DataImport7.K3CloudImporter
        [InlineData("LoadItemDataClick", true)]      // DataImport7.K3CloudImporter, other guard
        [InlineData("LoginAndLoad", true)]           // BillImport4.BillImportForm
        [InlineData("OpenAndImportBills", true)]     // BillImport.BillImporter
        [InlineData("OpenClick", true)]              // K3CloudBillSync.BillSyncJob
        [InlineData("ImportSecondSource", true)]     // DataSync3.RecordSync
        [InlineData("ImportThirdSource", true)]      // K3CloudSync12.SyncWorker
        [InlineData("ImportBasicDataClick", false)]  // DataImport3.ImportValidator
        [InlineData("ImportDetailDataClick", false)] // DataImport6.DataImporter
        [InlineData("SelectDatabaseAndLoad", true)]  // BillSync4.BillSyncService
        [InlineData("SelectAccountAndLoad", true)]   // BillSyncTool.BillSyncRunner
        [InlineData("OnLoadAccountClick", true)]     // DataSync.Import.SyncController
        [InlineData("BillSyncerClick", true)]        // DataSyncTool.BillSyncer
        [InlineData("RunSyncClick", true)]           // K3CloudSync5.K3CloudBillSync2
        public void WorkerStopsAtTheDriverOnItsFirstQuery(string handler, bool gated)
        {
            Ui.NewFolder();
            Table(Mdb, "Bills", "a", "default values");
            if (gated) AssertTrialRefusal(handler, Ui.Jet("Data.mdb"), "Bills");
            Outcome run = Pick(handler, Ui.Jet("Data.mdb"), "Bills", 1);
            var error = Assert.IsType<SqliteException>(run.Error);
            Assert.Contains("Bills", error.Message);
            Assert.Contains("syntax error", error.Message);
            Assert.NotEqual("", run.Log);
            Assert.False(File.Exists(Store));
        }

        [Fact]
        public void PlanningSyncFindsItsColumnsAndStopsAtTheMaterialCheck()
        {
            // K3CloudDataSync3.DataSyncTask: all 16 columns are there, so no missing column is listed; the default
            // import mode checks each material in the ERP, where the gateway stops.
            Ui.NewFolder();
            Table(Mdb, "Plan", "FDATASOURCE,FCOMPANY,FDATE,FENTRYID,FDETAILID,FSEQ,FDEPT,FPROCESS,FDOCSTATUS,FFORBIDSTATUS,FMATERIAL,FUNIT,FAUXQTY,FAUXQTYMUST,FDESCRIPTION,FID", "default values");
            AssertTrialRefusal("OnRunDataSyncClick", Ui.Jet("Data.mdb"), "Plan");
            Outcome run = Pick("OnRunDataSyncClick", Ui.Jet("Data.mdb"), "Plan", 1);
            Assert.Equal("", run.Err);
            Assert.Equal("正在验证物料，请稍候...", run.Status);
            AssertStoppedIn("TryLoadBill2", run);
        }

        [Fact]
        public void PartSyncListsTheMissingColumnsAndStops()
        {
            // K3CloudSync10.DataSyncForm: a table without its columns is refused before the ERP.
            Ui.NewFolder();
            Table(Mdb, "Parts", "a", "default values");
            AssertTrialRefusal("OnRunPartSyncClick", Ui.Jet("Data.mdb"), "Parts");
            Outcome run = Pick("OnRunPartSyncClick", Ui.Jet("Data.mdb"), "Parts", 1);
            Assert.Null(run.Error);
            Assert.Contains("接口中未包含materialno字段，请检查！", run.Err);
            Assert.Equal("MessageBoxForm: 测试失败 OK", Ui.Dialogs.Last());
            Assert.False(File.Exists(Store));
        }

        [Theory]
        [InlineData("ExportBillsClick")]
        [InlineData("LoadBillDataClick")]
        public void DeliveryNoticeSyncFindsItsColumnsAndStopsAtAHiddenColumn(string handler)
        {
            // BillSync.BillSyncWorker: the 25 plain columns pass; the first ERP check reads a column by a hidden name.
            Ui.NewFolder();
            Table(Mdb, "Orders", "phoneNumber,ID,createOrgId,materialNo,quantity,salesNo,jdSalesNo,taxinclAmount,materialName,orderDate,jdRefundIdCreateOrgId,jdSuppierNumber,standardUnitCode,documentstatus,custOrdCode,salesType,createOrgName,DELIVERYNOTICEENTRY_SUB_broken_hair,customerNo,customerName,salesDate,jdExtOrderNo,iSCustOrderDate,xhsId,SalOrg,priceMul,whNumber", "default values");
            AssertTrialRefusal(handler, Ui.Jet("Data.mdb"), "Orders");
            Outcome run = Pick(handler, Ui.Jet("Data.mdb"), "Orders", 1);
            Assert.EndsWith("正在检测表头存在的列。\r\n", run.Err);
            Assert.Equal("开始【操作记录】\r\n", run.Abort);
            Assert.Equal("正在检查【销售中心代码 + 京东单号】是否重复。", run.Status);
            Assert.IsType<IndexOutOfRangeException>(run.Error);
        }

        [Fact]
        public void ExcelPlanSyncPassesItsPlainChecksAndStopsAtAHiddenQuery()
        {
            // K3CloudDataSync6.OleDbToK3CloudSync reads the sheet "<name>$": its 32 columns pass, no row has an
            // empty batch, organisation, quantity or date, so no ERP lookup is made before the hidden query.
            Ui.NewFolder();
            Table(Mdb, "Plan$", "会计年度,期间,批次,需求类型,物料内码,库存组织,数量,计划开始日期,计划完成日期,采购申请单编码,采购申请单行号,采购订单编码,采购订单行号,采购申请单交货时间约束方式,采购申请单供应提前期,采购订单供应提前期,供应方式,ATP规则,工单编码,工单行号,工单客户内码,工单产品类型,工单订单内码,工单订单行号,工单库存组织,工单销售订单内码,工单销售订单行号,计划订单编码,计划订单行号,计划订单客户内码,计划订单产品类型,计划订单销售订单编码", "default values");
            AssertTrialRefusal("OpenFileDialog", Ui.Jet("Data.mdb"), "Plan");
            Outcome run = Pick("OpenFileDialog", Ui.Jet("Data.mdb"), "Plan", 1);
            Assert.DoesNotContain("不正确", run.Err);
            var error = Assert.IsType<SqliteException>(run.Error);
            Assert.Contains("Plan", error.Message);
        }

        [Fact]
        public void PickingSyncReadsItsFactoryRowsAndStopsInTheGatewayWhileBuildingTheBill()
        {
            // BillSync3.BillSyncService reads the fixed table 自动生面底工厂表体, the picked name being the factory id.
            // No row sits at check positions 2-10, so it builds the bill of the row and stops at the department lookup.
            Ui.NewFolder();
            Table(Mdb, "自动生面底工厂表体", "检查位置,工厂ID,效验,Fdetailid,BillNO,FBillTypeID,F_BRILAREX_Operator,FDate,FStockId,FStockDirect,F_BRILAREX_WLH,FItemNo,FMATERIALID,FRealQty,FBillNo,FDestOrgId,F_BRILAREX_KuWei,FInStockDate,FRemark,FInStockDate1,FInStockDate2,FInStockDatePos,FBaseUnitID,FStockLocId,FBillType,FExchangeRate,FMaterialNo,FLotNo,FJYLX",
                "(工厂ID, 效验, Fdetailid, FStockDirect) values ('F1', 0, 'D7', 'GENERAL')");
            AssertTrialRefusal("LoginAndLoadClick", Ui.Jet("Data.mdb"), "F1");
            Outcome run = Pick("LoginAndLoadClick", Ui.Jet("Data.mdb"), "F1", 1);
            Assert.EndsWith("第D7条", run.Log);
            AssertStoppedIn("FindBillNumber", run);
        }

        [Fact]
        public void ReturnImportFindsItsColumnsAndStopsAtAHiddenQuery()
        {
            // K3CloudDataImport.DataImporter reads RESTOCK_Z and puts the picked name after TOP, so it must be a row count.
            Ui.NewFolder();
            Table(Mdb, "RESTOCK_Z", string.Join(",", Enumerable.Range(0, 27).Select(i => "F" + (i < 3 ? 0 : i < 14 ? 1 : 2) + "_" + i)), "default values");
            AssertTrialRefusal("OpenAccountAndLoad", Ui.Jet("Data.mdb"), "3");
            Outcome run = Pick("OpenAccountAndLoad", Ui.Jet("Data.mdb"), "3", 1);
            Assert.DoesNotContain("字段没找到", run.Err);
            Assert.Contains("syntax error", Assert.IsType<SqliteException>(run.Error).Message);
        }

        [Fact]
        public void AccountRestoreFindsItsColumnsAndStopsAtTheAccountCheck()
        {
            // K3CloudSync.ErpSyncJob reads T_BD_ACCOUNT<picked name>.
            Ui.NewFolder();
            Table(Mdb, "T_BD_ACCOUNT2023", "FACCOUNTID,FACCOUNTTABLEID,FACCOUNTCODE,FACCOUNTGROUPID,FACCOUNTTYPEID,FGROUP,FCASH,FACCOUNTCLASS,FBANK,FDIRECTION,FISOutCASH,FISOUTBANK,FISYSCONTROL,FISMNYSCONTROL,FISDEPARTMENT,FISCASHFLOW,FISPROJECT,FISCUST,FISSUPPLIER,FOUTASSID,FISEMP,FISAUXCOST,FCREATORID,FMODIFY,FPENDORID", "default values");
            AssertTrialRefusal("ImportFirstSource", Ui.Jet("Data.mdb"), "2023");
            Outcome run = Pick("ImportFirstSource", Ui.Jet("Data.mdb"), "2023", 1);
            Assert.Equal("开始检查科目数量与总管理账套是否相符 !", run.Err);
            Assert.Equal("检查科目表数量...", run.Status);
            AssertStoppedIn("TryLoadBill2", run);
        }

        [Fact]
        public void PurchaseOrderImportRefusesATableWithoutItsTwoColumns()
        {
            // ErpDataImport.DataImporter has no trial gate; it needs 单据类型 and 单据编号.
            Ui.NewFolder();
            Table(Mdb, "Orders", "单据类型", "default values");
            Outcome run = Pick("HandleOpenClick", Ui.Jet("Data.mdb"), "Orders", 1);
            Assert.Null(run.Error);
            Assert.Equal("单据类型:单据编号字段,", run.Err);
            Assert.Equal("MessageBoxForm: 异常 OK", Ui.Dialogs.Last());
            Assert.False(File.Exists(Store));
        }

        [Fact]
        public void PurchaseOrderImportLogsEachBillTypeAndStopsInTheGateway()
        {
            // ErpDataImport.DataImporter: both columns there, it reads one row per bill type and looks up its table name.
            Ui.NewFolder();
            Table(Mdb, "Orders", "单据类型,单据编号,表名", "values ('T1', 'B1', 'X')");
            Outcome run = Pick("HandleOpenClick", Ui.Jet("Data.mdb"), "Orders", 1);
            Assert.Equal("单据类型:", run.Err); // no missing column listed
            Assert.EndsWith("T1==>正在处理B1=====", run.Log);
            AssertStoppedIn("TryLoadBill2", run);
        }

        [Fact]
        public void VoucherSyncFindsItsColumnsAndStopsAtTheMappingCheck()
        {
            // SyncTasks.VoucherSyncer reads the picked parameter table ordered by cs_id.
            Ui.NewFolder();
            Table(Mdb, "Params", "cs_id,Type,CHName,NAME,有效期为空则取消传输附表,有效期为空则取消传输附件,Data_Org,NeedTime,NeedFJ,NeedFL2,HaveFJ,HaveFL2,FL21,FL22,Use_YN,Margin,Sel_View,Column_View,UserID,Pass,AcctID,LCID,BusinessType,Version,Session_ID,Net_4", "default values");
            AssertTrialRefusal("LoginAndLoadData", Ui.Jet("Data.mdb"), "Params");
            Outcome run = Pick("LoginAndLoadData", Ui.Jet("Data.mdb"), "Params", 1);
            Assert.Equal("正在检查映射列配置...", run.Status);
            AssertStoppedIn("TryLoadBill2", run);
        }

        [Fact]
        public void ExcelStockImportPassesItsChecksAndStartsOnTheRepeatedLine()
        {
            // BillImport2.BillImporter reads the sheet "<name>$": its columns pass, every row has an accepted bill type,
            // and it imports each distinct line (序号, 单号, 单据类型, 物料编码, 赠品Y或N) once, also a line that occurs only
            // once. Its bill query then binds parameters named "?", which the OleDb stand-in does not take (a real OleDb
            // binds them by position), so this is the furthest point.
            Ui.NewFolder();
            Table(Mdb, "Bills$", "序号,单号,单据类型,赠品Y或N,物料编码,物料名称,名称,助记码,物料来源,ERP物料属性,物料属性,生产日期,物料整单类型,业务类型,上级编码,计量单位,计价单位,直接调拨单  复核,仓库,账本,账簿,账套编码,供应商（Y或N）,导入状态,源单位",
                "(单据类型, 导入状态) values ('采购入库', null)", "(单据类型, 导入状态) values ('采购入库', null)");
            AssertTrialRefusal("ImportPurchaseReceipts", Ui.Jet("Data.mdb"), "Bills");
            Outcome run = Pick("ImportPurchaseReceipts", Ui.Jet("Data.mdb"), "Bills", 2);
            Assert.DoesNotContain("缺少", run.Err);
            Assert.EndsWith("正在导入：采购入库" + Environment.NewLine, run.Log);
            Assert.NotNull(run.Error);
            Assert.False(File.Exists(Store));
            // A line that occurs once is imported too.
            Ui.Sql(Mdb, "delete from \"Bills$\" where rowid = 2");
            run = Pick("ImportPurchaseReceipts", Ui.Jet("Data.mdb"), "Bills", 1);
            Assert.EndsWith("正在导入：采购入库" + Environment.NewLine, run.Log);
        }

        [Fact]
        public void ExcelPurchaseOrderImportSavesSubmitsAndAuditsEachBill()
        {
            // K3CloudSync7.K3CloudImporter reads the sheet "<name>$": exactly its 19 template columns pass, and it imports
            // one bill per header group (the end date is 单据头_备注 plus 单据体_单位 months).
            const string columns = "单据头_单据类型,单据头_日期,单据头_组织,单据头_供应商,单据头_采购组织,单据头_付款组织,单据头_币别,单据头_结算币别,单据头_汇率类型,单据头_汇率,单据头_备注,单据体_物料编码,单据体_数量,单据体_单位,单据体_辅助属性,单据体_批号,单据体_生产日期,单据体_有效期至,单据体_保质期";
            Ui.NewFolder();
            Table(Mdb, "Orders$", columns, "(单据头_单据类型, 单据头_备注) values ('T1', '2024-01-02')");
            AssertTrialRefusal("OnOpenAndLoadClick", Ui.Jet("Data.mdb"), "Orders");
            Outcome run = Pick("OnOpenAndLoadClick", Ui.Jet("Data.mdb"), "Orders", 1);
            Assert.Null(run.Error);
            Assert.EndsWith("张订单[订单编号:1]同步完成", run.Log);
            Assert.Equal("C", Ui.Scalar(Store, "select group_concat(distinct FDocumentStatus) from PUR_PurchaseOrder"));
            // The bill type is part of the group: two lines alike but for it are two bills, each with its own type.
            Ui.NewFolder();
            Table(Mdb, "Orders$", columns, "(单据头_单据类型, 单据头_备注) values ('T1', '2024-01-02')", "(单据头_单据类型, 单据头_备注) values ('T2', '2024-01-02')");
            run = Pick("OnOpenAndLoadClick", Ui.Jet("Data.mdb"), "Orders", 2);
            Assert.Null(run.Error);
            Assert.Equal("T1,T2", Ui.Scalar(Store, "select group_concat(t) from (select distinct Id, \"FBillTypeID.FNumber\" t from PUR_PurchaseOrder order by Id)"));
            // A bill whose 单据头_组织 is empty finds no sheet row by its key: it is reported, and the next bill is imported.
            Ui.NewFolder();
            Table(Mdb, "Orders$", columns, "(单据头_单据类型, 单据头_组织, 单据头_备注) values ('T1', null, '2024-01-02')", "(单据头_单据类型, 单据头_备注) values ('T2', '2024-01-02')");
            run = Pick("OnOpenAndLoadClick", Ui.Jet("Data.mdb"), "Orders", 2);
            Assert.Null(run.Error);
            Assert.EndsWith("【】不能为空", run.Err);
            Assert.Equal("T2", Ui.Scalar(Store, "select group_concat(distinct \"FBillTypeID.FNumber\") from PUR_PurchaseOrder"));
        }

        [Fact]
        public void CloudBridgeSavesNoInventoryBillWhenItsBillLookupFails()
        {
            // K3CloudBridge.CloudSyncWorker has no trial gate and reads no local table: it queries the ERP, then saves.
            // Its lookup finds no bill, so it saves nothing rather than a bill with the number an earlier lookup left.
            Ui.NewFolder();
            Table(Mdb, "Sheet1", "a", "default values");
            Outcome run = Pick("CloudBridgeClick", Ui.Jet("Data.mdb"), "Sheet1", 1);
            Assert.Null(run.Error);
            Assert.DoesNotContain("保存成功！", run.Log);
            Assert.False(File.Exists(Store));
        }

        // The workers that read a SQL Server catalog named by the picked connection string (no trial gate).

        [Fact]
        public void RecordImportLogsEachPendingRecordAndStopsInTheGateway()
        {
            // App.Import.RecordImporter: rows with flag -1 only.
            Ui.NewFolder();
            Table(Catalog, "A_Flow_RetData", "ID,billno,flag,BillID,BillFormID,cDatetime", "(flag, BillID, BillFormID) values (-1, 'B9', 'PUR_X')", "(flag, BillID, BillFormID) values (0, 'B8', 'PUR_Y')");
            Outcome run = Pick("RecordImportClick", SqlServer, "A_Flow_RetData", 2);
            Assert.EndsWith("--正在处理 单据编号：PUR_X  内码：B9\r\n", run.Log);
            AssertStoppedIn("QueryFirstIntValue", run);
        }

        [Fact]
        public void CustomerImportSavesEachRecordAsAMaterialGroup()
        {
            // DataImport2.ImportWorker: every GW_L_CRMCUST row is group-saved into BD_MATERIAL.
            Ui.NewFolder();
            Table(Catalog, "GW_L_CRMCUST", "KSQL_SQL,KSQL_SEQ", "values ('C1', '7')");
            Outcome run = Pick("CustomerImportClick", SqlServer, "GW_L_CRMCUST", 1);
            Assert.Null(run.Error);
            Assert.EndsWith("处理数据：C1-->7\r\n", run.Log);
            Assert.Equal("7", Ui.Scalar(Store, "select fspecification from BD_MATERIAL where FName = 'C1'"));
        }

        [Fact]
        public void DistributionImportLogsTheRowsToDownloadAndStopsInTheGateway()
        {
            // DataImport8.ImportWorker: rows whose 下载状态 is 待下载 only.
            Ui.NewFolder();
            Table(Catalog, "Rep_distribution_temp", "下载状态,导出任务名称,任务名称,流水号", "values ('待下载', 'E1', 'T1', 'S1')", "values ('已下载', 'E2', 'T2', 'S2')");
            Outcome run = Pick("DistributionImportClick", SqlServer, "Rep_distribution_temp", 2);
            Assert.EndsWith("  T1 S1\r\n", run.Log);
            Assert.Equal("正在导出：1/1行", run.Status);
            AssertStoppedIn("QueryBillId", run);
        }

        [Fact]
        public void HouseholdImportLogsEachRowAndStopsInTheGateway()
        {
            // ErpDataImport2.ImportRunner reads 户id.
            Ui.NewFolder();
            Table(Catalog, "户id", "单据编码,申请人姓名,打印次数,确认情况,打印方式,负责人", "values ('H1', '张三', '0', '0', 'P', 'R')");
            Outcome run = Pick("AccountImportClick", SqlServer, "户id", 1);
            Assert.EndsWith("提交到金蝶[H1-户主张三]\n", run.Log);
            AssertStoppedIn("QueryFirstIntValue", run);
        }

        // The two workers that build their SQL Server connection from the main window's boxes (ConfigData's
        // ORGANIZATION row names catalog k3data); no picker, no trial gate.

        [Fact]
        public void StockSyncOpensTheCatalogAndStopsAtTheDriverOnItsServerFunction()
        {
            // ErpDataSync2.StockSyncJob filters with dbo.getdatediff(..), a function of the customer's server.
            Ui.NewFolder();
            Table(Catalog, "Purchase_OrderSource", "POID,sdate,datetime,czbz,autoid", "(POID, czbz) values ('P1', 'N')");
            Outcome run = Click("OnSyncClick");
            Assert.Contains("near \"(\": syntax error", Assert.IsType<SqliteException>(run.Error).Message);
            Assert.Equal("", run.Log);
        }

        [Fact]
        public void ReceivableRefreshLogsEachRowAndStopsAtTheSubmitAfterTheErpRefusedTheSave()
        {
            // ErpDataRefresh.ConnectionRefreshRunner: the delivery notice it saves has a Model array, which the ERP
            // refuses (the worker ignores the answer); the submit then stops in the gateway.
            Ui.NewFolder();
            Table(Catalog, "应收汇总表_SalOutStock", "FDocumentStatus,FBillNo,单据编码,单据收款日期,收款状态,本次提交时间", "values ('A', 'XS1', 'D1', '2024-01-02', '1', '')");
            Outcome run = Click("OnRefreshClick");
            Assert.EndsWith("参考2025.02月成本保障源头追溯优化的调价调整单处理[A]\n", run.Log);
            AssertStoppedIn("SubmitDocument", run);
            Assert.False(File.Exists(Store));
        }
    }
}
