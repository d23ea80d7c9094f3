/*
 * Test helpers create fresh database rows for each test: a client together with its config row, a
 * product that is read back by its unique short name, and an order whose detail lines are inserted
 * before the order header. Random suffixes on the names keep rows from different tests apart.
 * SrcDir locates the repository's src folder from the test binary folder.
 */
using System;
using System.IO;
using Dal = RalbeDex._0.Dal;
using Model = RalbeDex._0.Model;

namespace RalbeDex.Tests
{
    /// <summary>
    /// 测试用的数据：每个测试自建客户、产品，名字带随机后缀，互不干扰
    /// </summary>
    static class TestData
    {
        public static string Unique(string prefix)
        {
            // The "N" format gives 32 hex digits with no hyphens, and only the first 10 are kept,
            // so "客户" becomes "客户" followed by 10 hex characters.
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        /// <summary>
        /// 与 ClientCompanyManager 新增客户相同：先建客户，再建配置行
        /// </summary>
        public static Model.S_ClientCompany NewClient(string name = null)
        {
            var client = new Model.S_ClientCompany { Client_CName = name ?? Unique("客户"), Client_SName = Unique("简"), Client_Addr = "地址", Remark = "", IsDelete = "0" };
            // The ID returned by the insert is stored on the model first, because the config row
            // is keyed by it.
            client.ID = Dal.S_ClientCompany.InsertClient(client);
            new Dal.S_ClientCompanyConfig().InsertClietConfig(client.ID);
            return client;
        }

        public static Model.S_Production NewProduct(int type, int expiryDays = 365, int earlyDays = 2)
        {
            var p = new Model.S_Production { Production_CName = Unique("脱纤维羊血"), Production_SName = Unique("品"), ProductinCode = "P01", Remark = "", IsDelete = "0", Production_Type = type, Expiry_Days = expiryDays, Batch_EarlyDays = earlyDays };
            Dal.S_Production.InsertProductions(p);
            // The product's ID is found by looking it up again by its random short name. Find
            // returns null if no row matches.
            return Dal.S_Production.GetAllProductions().Find(r => r.Production_SName == p.Production_SName);
        }

        /// <summary>
        /// 与 AddOrderFrm + OrderManager 相同：先插明细，确定后插订单
        /// </summary>
        public static Model.T_Order NewOrder(Model.S_ClientCompany client, DateTime planDate, params (int productId, string size, int count)[] lines)
        {
            string orderId = Unique("O");
            foreach (var line in lines)
            {
                // The batch number is "A" followed by planDate as yyyyMMdd. Expiry is planDate
                // plus 365 days, whatever the product's Expiry_Days is.
                new Dal.T_Order_Detail().InsertOrderDetail(new Model.T_Order_Detail { OrderID = orderId, ProdcuitonID = line.productId, OperatorDate = DateTime.Now, Size = line.size, Unit = "ml", PackUnit = "瓶", Count = line.count, BatchNo = "A" + planDate.ToString("yyyyMMdd"), ExpiryDate = planDate.AddDays(365), ProductionDate = planDate });
            }
            var order = new Model.T_Order { ISDelete = "0", OperatorID = 1, OrderType = 0, ClientID = client.ID, Remark = "备注", DeliverPlanDate = planDate, OrderID = orderId, OpreatorDate = DateTime.Now, IsDeliverConfirm = "0", IsManagerConfirm = "1" };
            // The header reuses the orderId string that the detail rows were inserted with, which
            // is what links them.
            order.ID = new Dal.T_Order().InsertOrder(order);
            return order;
        }

        /// <summary>
        /// 仓库里的 src 目录
        /// </summary>
        public static string SrcDir()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "src", "Dal"))) dir = dir.Parent;
            return Path.Combine(dir.FullName, "src");
        }
    }
}
