/*
 * Each test builds a client, three products with client prices, and an order, then runs a print
 * class. It checks what the run leaves behind. Documents are saved under a per-test temp folder,
 * texts shown go to the MessageBox replacement's Shown list, and "打印 N 页到 <printer>" lines written
 * through Trace are collected into a StringWriter. The constructor sets PrinterConfig.Instance to
 * fixed printer names and the temp folder and clears the captured messages. Dispose removes the
 * listener, clears Instance and deletes the folder. Expected amounts follow from the prices
 * NewOrder sets.
 */
using Newtonsoft.Json;
using RalbeDex._0.CommonLib;
using RalbeDex._0.ReportPirnt;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using Xunit;
using Dal = RalbeDex._0.Dal;
using Model = RalbeDex._0.Model;

namespace RalbeDex.Tests
{
    /// <summary>
    /// 打印发货页的四个打印任务，按 ReportPrintPage 的调用走打印类。打印设置是进程内的单例，所以读写它的测试都在这里，依次运行
    /// </summary>
    public class PrintTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test saves into its own fresh
        /// folder.
        /// </summary>
        private readonly string saveDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly StringWriter printed = new StringWriter();
        private readonly TraceListener listener;
        private Model.S_ClientCompany client;
        private Model.S_Production sheep, horse, other;
        private Model.T_Order order;

        public PrintTests()
        {
            // 程序在输出目录里启动，按当前目录找模板
            Environment.CurrentDirectory = AppContext.BaseDirectory;
            // Replaces the process-wide settings. The printer names here are the ones expected in
            // the trace lines checked later.
            PrinterConfig.Instance = new PrinterConfig { COAPrinterName = "COA打印机", HorsePrinterName = "马血打印机", SheepPrinterName = "羊血打印机", CKDPrinterName = "出库单打印机", FileSavePath = saveDir };
            MessageBox.Shown.Clear();
            // Print classes report pages through Trace, and this listener writes them into
            // printed.
            listener = new TextWriterTraceListener(printed);
            Trace.Listeners.Add(listener);
        }

        public void Dispose()
        {
            Trace.Listeners.Remove(listener);
            // With Instance null, the next read loads the settings file again, which the settings
            // test relies on.
            PrinterConfig.Instance = null;
            if (Directory.Exists(saveDir)) Directory.Delete(saveDir, true);
        }

        /// <summary>
        /// 客户及其配置、单价（每毫升 0.5 和 0.3，其他商品每件 12.5），订单：羊血 100ml×3、马血 200ml×4、其他 1×4
        /// </summary>
        private void NewOrder()
        {
            client = TestData.NewClient();
            sheep = TestData.NewProduct(0);
            horse = TestData.NewProduct(1);
            other = TestData.NewProduct(2);
            var dal = new Dal.T_ClientProduction();
            // Prices are per ml for the two blood products and per item for the other: 0.5 and 0.3
            // per ml, and 12.5 each.
            var prices = new[] { (sheep, 0.5), (horse, 0.3), (other, 12.5) };
            foreach (var (product, _) in prices) dal.InsertClientPro(client.ID, product.ID);
            var rows = dal.GetClientProduciton(client.ID).Rows;
            // Relies on GetClientProduciton returning rows in the order the products were linked,
            // so price i goes to product i.
            for (int i = 0; i < prices.Length; i++) dal.UpdateClientProUnit(rows[i]["ID"].ToString(), prices[i].Item2);
            // Sheep 100 ml × 3, horse 200 ml × 4, other size 1 × 4. The expected batch text
            // A20260302 below matches this plan day.
            order = TestData.NewOrder(client, new DateTime(2026, 3, 2), (sheep.ID, "100", 3), (horse.ID, "200", 4), (other.ID, "1", 4));
        }

        private string SavedFile()
        {
            // Expected path: save folder, then 出库单, client name and year-month, then a file named
            // client name + plan day + "_" + order ID + ".doc". The run must show exactly one
            // message, the success text naming that file.
            string file = Path.Combine(saveDir, "出库单", client.Client_CName, "2026-03", client.Client_CName + "2026-03-02_" + order.OrderID + ".doc");
            Assert.Equal(new[] { "保存成功,文件名：" + file }, MessageBox.Shown);
            return file;
        }

        [Fact]
        public void DeliveryNoteWord_OneLinePerUnitFrom110ml_PricesAndTotal()
        {
            NewOrder();

            new CKDPrintLib(order.OrderID, client.ID).PrintCKD();

            string file = SavedFile();
            var lines = File.ReadAllLines(file);
            // Data rows are the lines after the one starting with 有效期至. The first tab-separated
            // column of each is dropped before comparing.
            var rows = lines.SkipWhile(l => !l.StartsWith("有效期至")).Skip(1).Select(l => string.Join("\t", l.Split('\t').Skip(1)));
            string b = "A20260302";
            // Sheep: 0.5 × 100 ml = 50 per bottle, 3 bottles on one line, batch /1-3, amount 150.
            // Horse: 0.3 × 200 = 60 and one line per bottle /1 to /4, since sizes from 110 ml are
            // split. Other: 12.5 × 4 = 50 with no unit range. Total 150 + 240 + 50 = 440.
            Assert.Equal(new[]
            {
                $"{sheep.Production_CName}\t{b}/1-3\t100\t瓶\t3\t50\t150\t{b}\t-\t-",
                $"{horse.Production_CName}\t{b}/1\t200\t瓶\t1\t60\t60\t{b}\t-\t-",
                $"{horse.Production_CName}\t{b}/2\t200\t瓶\t1\t60\t60\t{b}\t-\t-",
                $"{horse.Production_CName}\t{b}/3\t200\t瓶\t1\t60\t60\t{b}\t-\t-",
                $"{horse.Production_CName}\t{b}/4\t200\t瓶\t1\t60\t60\t{b}\t-\t-",
                $"{other.Production_CName}\t{b}\t1\t瓶\t4\t12.5\t50\t\t-\t-",
            }, rows);
            Assert.Contains("AmountAllMoney: 440", lines);

            // 保存目录建不成（保存路径是个文件）：只报错，不报保存成功
            MessageBox.Shown.Clear();
            // Pointing the save path at an existing file makes the folder impossible to create.
            // Exactly one message must appear, and it must not be the success text.
            PrinterConfig.Instance.FileSavePath = file;
            new CKDPrintLib(order.OrderID, client.ID).PrintCKD();
            Assert.DoesNotContain("保存成功", Assert.Single(MessageBox.Shown));
        }

        /// <summary>
        /// FastReport 出库单的数据行（品名、打印批号、单价、金额）和总金额
        /// </summary>
        private (IEnumerable<(string, string, decimal, decimal)> rows, decimal total) FastReportCKD()
        {
            // Reads the saved file's "数据: ds" section: the next line is a tab-separated header,
            // and columns are found by name so their order does not matter. The total is the text
            // after "=" on the AmountAllMoney line.
            new CKDFastReportLib(order.OrderID, client.ID).PrintCKD();
            var lines = File.ReadAllLines(SavedFile());
            int at = Array.IndexOf(lines, "数据: ds");
            var head = lines[at + 1].Split('\t').ToList();
            var rows = lines.Skip(at + 2).Select(l => l.Split('\t'))
                .Select(c => (c[head.IndexOf("Production_Cname")], c[head.IndexOf("BatchNoOrder")], decimal.Parse(c[head.IndexOf("UnitPrice")]), decimal.Parse(c[head.IndexOf("AllMoney")])));
            return (rows.ToList(), decimal.Parse(lines.Single(l => l.StartsWith("AmountAllMoney=")).Split('=')[1]));
        }

        [Fact]
        public void DeliveryNoteFastReport_BottlesMergedWithUnitRange_PricesAndTotal()
        {
            NewOrder();

            var (rows, total) = FastReportCKD();

            // By default each product's bottles share one line with a unit range: sheep -1-3 at
            // 150, horse -1-4 at 60 × 4 = 240, and other 50. The total is 440.
            Assert.Equal(new[]
            {
                (sheep.Production_CName, "A20260302-1-3", 50m, 150m),
                (horse.Production_CName, "A20260302-1-4", 60m, 240m),
                (other.Production_CName, "A20260302", 12.5m, 50m),
            }, rows);
            Assert.Equal(440m, total);
        }

        [Fact]
        public void DeliveryNoteFastReport_NotMerged_OneLinePerUnit_UnpricedProductCountsNothing()
        {
            NewOrder();
            var configDal = new Dal.S_ClientCompanyConfig();
            var config = configDal.GetClientConfig(client.ID);
            // MergeTypes 2 turns merging off, so each unit gets its own line.
            config.MergeTypes = 2;
            configDal.UpdateClientConfig(config);
            // 客户没配置的产品没有单价
            var unpriced = TestData.NewProduct(0);
            // Replaces the order with horse 200 ml × 2 plus one unit of a product never linked to
            // the client.
            order = TestData.NewOrder(client, new DateTime(2026, 3, 2), (horse.ID, "200", 2), (unpriced.ID, "100", 1));

            var (rows, total) = FastReportCKD();

            // Unit numbering restarts at 1 for each product. The unlinked product is priced 0, so
            // the total is just the two horse lines, 2 × 60 = 120.
            Assert.Equal(new[]
            {
                (horse.Production_CName, "A20260302-1", 60m, 60m),
                (horse.Production_CName, "A20260302-2", 60m, 60m),
                (unpriced.Production_CName, "A20260302-1", 0m, 0m),
            }, rows);
            Assert.Equal(120m, total);
        }

        [Fact]
        public void Certificates_TakeNextNumbersAndAreStored_FailedRunStoresNone_ReprintAddsNone()
        {
            NewOrder();
            // ClientCompanyManager 保存手输的编号
            var dal = new Dal.S_COAConfig();
            // These stored numbers set where each sequence continues: YX0099 for sheep and MX7 for
            // horse.
            dal.InserCOA(new Model.S_COAConfig { ClientID = client.ID, COANO = "YX0099", ProductionType = 0, ReportDate = DateTime.Now });
            dal.InserCOA(new Model.S_COAConfig { ClientID = client.ID, COANO = "MX7", ProductionType = 1, ReportDate = DateTime.Now });
            // 马血模板缺失：羊血证书打出后失败，不留记录
            var configDal = new Dal.S_ClientCompanyConfig();
            var config = configDal.GetClientConfig(client.ID);
            string horseTemplate = config.COAHorseTemp;
            // With the horse template missing, PrintCOA throws. The check after it shows the
            // failed run stored no numbers, so the later run still starts at YX0100.
            config.COAHorseTemp = "缺少.frx";
            configDal.UpdateClientConfig(config);
            Assert.ThrowsAny<Exception>(() => new COAPrintClass(order.OrderID, client.ID).PrintCOA());
            Assert.Empty(dal.GetCOAByOrderID(order.OrderID));
            // Restores the real template so the next run succeeds.
            config.COAHorseTemp = horseTemplate;
            configDal.UpdateClientConfig(config);

            new COAPrintClass(order.OrderID, client.ID).PrintCOA();

            var stored = dal.GetCOAByOrderID(order.OrderID);
            // One certificate per blood product with the next number, and none for the other
            // product. Amount is total volume: sheep 3 × 100 = 300 ml, horse 4 × 200 = 800 ml. The
            // next sheep number becomes YX0101.
            Assert.Equal(new[] { ("YX0100", sheep.Production_CName, "300ml"), ("MX8", horse.Production_CName, "800ml") }, stored.Select(c => (c.COANO, c.ProductionNanme, c.Amount)));
            Assert.Equal("YX0101", dal.GetCOANO(client.ID, ProductionType.SheepBlood));
            // 每张证书一个文件
            Assert.Equal(2, Directory.GetFiles(Path.Combine(saveDir, "COA"), "*.doc", SearchOption.AllDirectories).Length);

            // A reprint reuses the stored numbers and adds no rows.
            new COAPrintClass(order.OrderID, client.ID).PrintCOA();

            Assert.Equal(stored.Select(c => c.COANO), dal.GetCOAByOrderID(order.OrderID).Select(c => c.COANO));
            // Five one-page prints reached the COA printer: the sheep certificate of the failed
            // run, then two in each successful run.
            Assert.Equal(Enumerable.Repeat("打印 1 页到 COA打印机", 5), printed.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void Certificates_DecimalSpecsSortedAndSummed()
        {
            NewOrder();
            // AddOrderFrm 接受小数规格
            order = TestData.NewOrder(client, new DateTime(2026, 3, 2), (sheep.ID, "1", 1), (sheep.ID, "0.5", 3));

            new COAPrintClass(order.OrderID, client.ID).PrintCOA();

            // Sizes are listed ascending by value and joined with "/", giving 0.5ml/1ml. Amount is
            // 1 × 1 + 0.5 × 3 = 2.5 ml.
            Assert.Equal(new[] { ("0.5ml/1ml", "2.5ml") }, new Dal.S_COAConfig().GetCOAByOrderID(order.OrderID).Select(c => (c.SIze, c.Amount)));
        }

        [Fact]
        public void Labels_OnlyTheChosenHorseUnits()
        {
            NewOrder();

            // "2-3" selects horse units 2 and 3 of the four, giving two label pages on the horse
            // printer and one success message.
            new LablePrintLib(order.OrderID, client.ID).PrintLable("2-3", ProductionType.HorseBlood);

            Assert.Equal(new[] { "打印成功！" }, MessageBox.Shown);
            Assert.Equal(new[] { "打印 2 页到 马血打印机" }, printed.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void PrinterSettings_WrittenByUserManager_AreWhatPrinterConfigReads()
        {
            // The settings file lives in the base directory under ConfigName. The finally block
            // deletes it, so later runs do not load it.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, PrinterConfig.ConfigName);
            try
            {
                // UserManager.btnModityPrinter_Clicked 的写法
                File.WriteAllText(file, JsonConvert.SerializeObject(new PrinterConfig { COAPrinterName = "COA打印机", HorsePrinterName = "马", SheepPrinterName = "羊", CKDPrinterName = "出库单", FileSavePath = "/tmp/out" }));
                // Clearing Instance makes the next read load the file just written instead of the
                // settings set in the constructor.
                PrinterConfig.Instance = null;
                Assert.Equal(("COA打印机", "马", "羊", "出库单", "/tmp/out"), (PrinterConfig.Instance.COAPrinterName, PrinterConfig.Instance.HorsePrinterName,
                    PrinterConfig.Instance.SheepPrinterName, PrinterConfig.Instance.CKDPrinterName, PrinterConfig.Instance.FileSavePath));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
