using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FlexCell;
using K3Cloud数据接口;
using NPOI.HSSF.UserModel;
using Xunit;

namespace K3CloudInterface.Tests
{
    /// <summary>The reports of the main window: ERP bill queries (ExecuteBillQuery) and direct SQL Server queries, shown in resultGrid and exported.</summary>
    public class ReportTests
    {
        [Fact]
        public void ErpReportShowsTheSavedDocumentsAndExportsThem()
        {
            string folder = Ui.NewFolder();
            SaveMaterial("101", "M-01", "Bolt");
            SaveMaterial("102", "M-02", "Nut");
            string workbook = Path.Combine(folder, "materials.xls");
            SaveAs(workbook);
            var grid = Ui.Run(() => Report("ExportBillReport")); // Btwl
            Assert.Equal(new[] { "物料ID", "物料编码", "创建日期", "创建人", "创建人内码", "物料名称", "物料分组编码", "物料分组名称", "物料分组ID", "规格型号", "单位" }, grid[0].Skip(1));
            Assert.Equal(new[] { "101", "M-01", "2024-03-01", "7", "100007", "Bolt", "G-1", "Fasteners", "11", "M6", "pcs" }, grid[1].Skip(1));
            Assert.Equal("M-02", grid[2][2]);
            Assert.Equal(3, grid.Count);
            Assert.Contains("MessageBoxForm: 提示 OK", Ui.Dialogs); // "导出成功"
            using (var stream = File.OpenRead(workbook))
                Assert.Equal("Nut", new HSSFWorkbook(stream).GetSheetAt(0).GetRow(2).GetCell(6).StringCellValue);
        }

        [Fact]
        public void ErpReportQueriesNothingWhenItsLoginIsRefused()
        {
            // The reports log in with ImportPath as the user (the start logs in with UserName).
            Ui.Sql(Path.Combine(Ui.NewFolder(), "ConfigData.mdb"), "update ServerInfo set ImportPath = ''");
            SaveMaterial("101", "M-01", "Bolt");
            var grid = Ui.Run(() => Report("ExportBillReport")); // Btwl
            Assert.Single(grid);
            Assert.All(grid[0], text => Assert.Equal("", text));
            Assert.Empty(Ui.Dialogs);
        }

        [Fact]
        public void ErpReportsWhoseLoginIsHiddenStopBeforeTheQuery()
        {
            Ui.NewFolder();
            Ui.Run(() =>
            {
                using (var form = new MainForm())
                {
                    // LoginResultType read under a hidden name: Value<int>() gets no token.
                    Assert.IsType<ArgumentNullException>(Click(form, "ExportBillsToExcel")); // Bwlqd
                    // The passport file's name is hidden.
                    Assert.IsType<FileNotFoundException>(Click(form, "ExportPassportBills")); // BXgsqd
                    // Read with JObject.Value<int>(hidden name): 0, so the handler just returns.
                    Assert.Null(Click(form, "QueryAndExportBills")); // Bwwwlqd
                    Assert.Equal(1, Reflect.Get<Grid>(form, "resultGrid").Rows);
                }
            });
            Assert.Empty(Ui.Dialogs);
        }

        [Fact]
        public void ErpReportThatOpensFrmDefFlexFirstStopsAtItsSettingsDatabase()
        {
            Ui.NewFolder();
            Ui.Run(() =>
            {
                using (var form = new MainForm())
                {
                    // FrmDefFlex opens its settings database through a hidden connection string.
                    var error = Click(form, "ExportButtonClick"); // ExportButton
                    // Its constructor made itself the shared instance before it failed: drop it for the tests that follow.
                    FrmDefFlex.Default = null;
                    Assert.IsType<ArgumentException>(error);
                    Assert.Contains("initialization string", error.Message);
                    Assert.Equal(1, Reflect.Get<Grid>(form, "resultGrid").Rows);
                }
            });
            Assert.Empty(Ui.Dialogs);
        }

        [Fact]
        public void ErpReportsShowTheOnlyMatchingBill()
        {
            // A single record in the date range fills grid row 1: a PUR_MRB bill (BCgtl), an IV_INVENTORY record whose 13 fields
            // fill columns 1-13 (bcustgroup).
            Ui.NewFolder();
            string day = new DateTime(2024, 6, 14).ToShortDateString();
            Save("PUR_MRB", "{\"FID\":\"5001\",\"FDATE\":\"" + day + "\",\"FBILLTYPEID\":\"TLD01_SYS\",\"FBUSINESSTYPE\":\"CG\",\"FBILLNO\":\"TL001\","
                + "\"FBILLSTATUS\":\"A\",\"FDOCUMENTSTATUS\":\"C\",\"FSMALLTYPE\":\"1\",\"FRETURNTYPE\":\"1\",\"FSUPPLIERID\":\"S1\",\"FPURCHASEDEPTID\":\"D1\","
                + "\"FPURCHASERID\":\"P1\",\"FDESCRIPTION\":\"\",\"FBILLCREATORID\":\"U1\",\"FDEMANDORGID\":\"100\",\"FPURORGID\":\"100\",\"FPURORGID.FNumber\":\"100\","
                + "\"FAPPROVEDATE\":\"" + day + "\",\"FAPPROVERID\":\"7\"}");
            Save("IV_INVENTORY", "{\"FDataSetID\":\"100\",\"FMATERIALID\":\"101\",\"FModifyDate\":\"" + day + "\",\"FNumber\":\"M-01\",\"FName\":\"Bolt\","
                + "\"FSpecification\":\"M6\",\"FBaseUnitId.FNumber\":\"pcs\",\"FInventoryQty\":\"5\",\"FSCCJNumber\":\"W1\",\"FSCCJName\":\"Shop 1\","
                + "\"FBRANDIDNumber\":\"BR1\",\"FBRANDID\":\"2.5\",\"FShopNumber\":\"3\",\"FShopName\":\"4\"}");
            Action<MainForm> range = form =>
            {
                Reflect.Get<DateTimePicker>(form, "StartDatePicker").Value = new DateTime(2024, 6, 14);
                Reflect.Get<DateTimePicker>(form, "EndDatePicker").Value = new DateTime(2024, 6, 14);
            };
            var bills = Ui.Run(() => Report("QueryAndExportBills19Columns", range));
            Assert.Equal(new[] { "5001", day, "TLD01_SYS", "CG", "TL001" }, bills[1].Skip(1).Take(5));
            var stock = Ui.Run(() => Report("ExportDetailReport", range));
            Assert.Equal(new[] { "101", day, "M-01", "Bolt", "M6", "pcs", "5", "", "Shop 1", "", "2.5", "3", "4" }, stock[1].Skip(1).Take(13));
            // A material group shows its code (FLongNumber) under 编码, beside its name (bitemgroup).
            Save("BD_MATERIALGROUP", "{\"FParentID\":\"0\",\"FName\":\"Fasteners\",\"FMGroupID\":\"11\",\"FLongNumber\":\"G-1\",\"FModifyDate\":\"2024-06-14\"}");
            var groups = Ui.Run(() => Report("ExportBillSummary"));
            Assert.Equal(new[] { "G-1", "Fasteners" }, groups[1].Skip(1));
        }

        [Fact]
        public void SqlServerReportShowsTheMatchingCatalogRowsAndExportsThem()
        {
            string folder = Ui.NewFolder();
            string columns = string.Join(", ", Enumerable.Range(9, 21).Select(i => "c" + i));
            Ui.Sql(Path.Combine(folder, "k3data.db"), "create table sys_datainterface (id integer, createtime text, billtype text, billno text, itemcode text, qty real,"
                + " managementunit text, customer text, itemname text, " + columns + ");"
                + " insert into sys_datainterface (id, createtime, billtype, billno, itemcode, qty, managementunit, customer, itemname, c29) values"
                + " (1, '2024-06-15', 'IN', 'B-001', 'I-9', 2.5, 'U1', 'Acme', 'Steel', 'last'),"
                + " (2, '2024-06-16', 'IN', 'B-002', 'I-9', 4, 'U1', 'Other', 'Steel', 'last');");
            string workbook = Path.Combine(folder, "interface.xls");
            SaveAs(workbook);
            var grid = Ui.Run(() => Report("QueryAndExport", form => // InterfaceDataLogButton
            {
                Reflect.Get<TextBox>(form, "FilterTextBox").Text = "U1";
                Reflect.Get<TextBox>(form, "CustomerTextBox").Text = "Acme";
                Reflect.Get<TextBox>(form, "ItemNameTextBox").Text = "Steel";
                Reflect.Get<DateTimePicker>(form, "PeriodStartDatePicker").Value = new DateTime(2024, 6, 1);
                Reflect.Get<DateTimePicker>(form, "PeriodEndDatePicker").Value = new DateTime(2024, 6, 30);
            }));
            Assert.Equal(2, grid.Count);
            Assert.Equal(new[] { "ID", "日期", "单据类型", "单据号", "物资代码" }, grid[0].Skip(1).Take(5));
            Assert.Equal(new[] { "1", new DateTime(2024, 6, 15).ToShortDateString(), "IN", "B-001", "I-9" }, grid[1].Skip(1).Take(5));
            Assert.Equal("last", grid[1][30]);
            Assert.Contains("MessageBoxForm: 提示 OK", Ui.Dialogs); // "导出文件成功"
            Assert.True(File.Exists(workbook));
        }

        [Fact]
        public void SqlServerMaterialQueryFillsItsGrid()
        {
            // MaterialMasterDataButton runs the customer and item boxes' text on the catalog the login boxes name.
            string folder = Ui.NewFolder();
            Ui.Sql(Path.Combine(folder, "k3data.db"), "create table T_MATERIAL (编码, ID, 名称, 邮编, 系统, 是否出运仓库, 标准价, 金额, 是否启用SN, 是否启用批号,"
                + " 是否启用保质期, 保质期, 是否系统仓库, 是否启用); insert into T_MATERIAL values ('M-01', 101, 'Bolt', 'ST1', 'K3', 0, 1.5, 3, 0, 1, 0, 0, 0, 1);");
            var grid = Ui.Run(() => Report("LoadGridFromSql", form =>
            {
                Reflect.Get<TextBox>(form, "CustomerTextBox").Text = "select * from ";
                Reflect.Get<TextBox>(form, "ItemNameTextBox").Text = "T_MATERIAL";
            }, "PeriodGrid"));
            Assert.Equal(2, grid.Count);
            Assert.Equal(new[] { "M-01", "101", "M-01", "Bolt", "ST1" }, grid[1].Skip(1).Take(5));
        }

        [Fact]
        public void SqlServerReportsWithABadConnectionStringStopAtTheDriversError()
        {
            File.Create(Path.Combine(Ui.NewFolder(), "k3data.db")).Dispose();
            Ui.Run(() =>
            {
                using (var form = new MainForm())
                {
                    // The connection opens; SQLite knows no EXEC of a stored procedure.
                    Assert.Contains("near \"EXEC\": syntax error", Click(form, "ExportSalesReturnStats").Message); // SalesReturnStatsButton
                    // The connection opens; the query is the customer and item boxes' text, as the start set them.
                    Assert.Contains("near \"YOUR_SESSION_ID\": syntax error", Click(form, "LoadGridFromSql").Message); // MaterialMasterDataButton
                    // A hidden connection string.
                    Assert.Contains("initialization string", Click(form, "ExportReport").Message); // ActionButtonFortyFive
                    Assert.Equal(1, Reflect.Get<Grid>(form, "resultGrid").Rows);
                }
            });
            Assert.Empty(Ui.Dialogs);
        }

        /// <summary>Saves a document with the model's fields into the ERP stand-in.</summary>
        private static void Save(string formId, string model)
        {
            new Kingdee.BOS.WebApi.Client.K3CloudApiClient("http://127.0.0.1/k3cloud/").Save(formId, "{\"Model\":" + model + "}");
        }

        /// <summary>Saves a material into the ERP stand-in as a caller of the ERP client would.</summary>
        private static void SaveMaterial(string id, string number, string name)
        {
            Save("BD_MATERIAL", "{\"FMATERIALID\":\"" + id + "\",\"FNumber\":\"" + number
                // The report asks for the creator and its FUserID both.
                + "\",\"FCreateDate\":\"2024-03-01\",\"FCreatorId\":\"7\",\"FCreatorId.FUserID\":\"100007\",\"FName\":\"" + name
                + "\",\"FMaterialGroup\":{\"FNumber\":\"G-1\",\"FName\":\"Fasteners\",\"FID\":\"11\",\"FStandard\":\"M6\",\"FUnit\":\"pcs\"}}");
        }

        /// <summary>Runs the report handler on a started main window; the texts of its grid (resultGrid unless named), row by row.</summary>
        private static List<string[]> Report(string handler, Action<MainForm> setUp = null, string gridName = "resultGrid")
        {
            using (var form = new MainForm())
            {
                setUp?.Invoke(form);
                Reflect.Click(form, handler);
                var grid = Reflect.Get<Grid>(form, gridName);
                return Enumerable.Range(0, grid.Rows).Select(r => Enumerable.Range(0, grid.Cols).Select(c => grid.Cell(r, c).Text ?? "").ToArray()).ToList();
            }
        }

        /// <summary>Answers the save dialog that ExportToExcel("") opens with the path; other dialogs are just closed.</summary>
        private static void SaveAs(string path)
        {
            Ui.OnDialog = form =>
            {
                var save = form.AcceptButton as Button;
                var name = Controls(form).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                if (save == null || name == null) return;
                name.Text = path;
                save.PerformClick();
            };
        }

        private static IEnumerable<Control> Controls(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (var grandChild in Controls(child)) yield return grandChild;
            }
        }

        /// <summary>Calls the handler as its control's click would; the exception it ends with, or null.</summary>
        private static Exception Click(MainForm form, string handler)
        {
            try { Reflect.Click(form, handler); return null; }
            catch (System.Reflection.TargetInvocationException ex) { return ex.InnerException; }
        }
    }
}
