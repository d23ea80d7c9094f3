/*
 * Each test creates its own rows, through TestData helpers or raw SqlHelper inserts with unique
 * names, then drives the same Dal calls the pages make and reads the results back. Some tests
 * instead depend on seeded data: the admin and deliver accounts, role permissions, dictionary
 * types, and template files under the source directory. Orders are planned on far-future days,
 * which keeps day-range queries mostly to the rows a test made itself. SqlHelper takes positional
 * parameters @p0, @p1 and so on, matched to its extra arguments.
 */
using RalbeDex._0.CommonLib;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using Dal = RalbeDex._0.Dal;
using Model = RalbeDex._0.Model;

namespace RalbeDex.Tests
{
    /// <summary>
    /// 用户、客户、产品、订单、证书各页面的数据调用，连真实的 MariaDB
    /// </summary>
    public class DataTests
    {
        [Fact]
        public void Login_MatchesAccountAndPassword_AndModifyPwdChangesIt()
        {
            // A unique prefix keeps the account distinct across runs, since the test does not
            // remove it afterward.
            string account = TestData.Unique("u");
            // @p0 fills both the name and the account. The password goes in already hashed by
            // HashPwd, and role 2 matches the seeded deliver account.
            Dal.SqlHelper.Insert("INSERT INTO S_User (User_Name, User_Account, User_pwd, User_RoleID) VALUES (@p0, @p0, @p1, 2)", account, Dal.S_User.HashPwd("old"));
            Assert.Contains(Dal.S_User.GetAllUser(), u => u.User_Account == account);

            // Query receives the plain password and matches it against the stored hash. It returns
            // the user or null.
            var user = Dal.S_User.Query(new Model.S_User { User_Account = account, User_pwd = "old" });
            Assert.Equal(2, user.User_RoleID);
            // A wrong password, a case change and a trailing space must all fail, so the match is
            // exact on the plain text.
            Assert.Null(Dal.S_User.Query(new Model.S_User { User_Account = account, User_pwd = "wrong" }));
            Assert.Null(Dal.S_User.Query(new Model.S_User { User_Account = account, User_pwd = "OLD" }));
            Assert.Null(Dal.S_User.Query(new Model.S_User { User_Account = account, User_pwd = "old " }));

            // UserManager 的改密码：验旧密码，存新密码的散列，库里没有明文
            Assert.True(Dal.S_User.CheckPwd("old", user.User_pwd));
            user.User_pwd = Dal.S_User.HashPwd("new");
            Assert.True(Dal.S_User.ModifyPwd(user));
            Assert.NotEqual("new", Dal.S_User.GetAllUser().Single(u => u.User_Account == account).User_pwd);
            // After the change, login must work with the new password and fail with the old one,
            // which shows the stored hash was replaced.
            Assert.NotNull(Dal.S_User.Query(new Model.S_User { User_Account = account, User_pwd = "new" }));
            Assert.Null(Dal.S_User.Query(new Model.S_User { User_Account = account, User_pwd = "old" }));
        }

        [Fact]
        public void SeededUsersLogIn_AndEveryTabOpensAPageClass()
        {
            // MainWindow 用 "RalbeDex._0." + FunctonUrl 创建页面，所以每个地址都必须是某个页面的 x:Class
            var classes = Directory.GetFiles(TestData.SrcDir(), "*.xaml", SearchOption.AllDirectories)
                .Select(f => Regex.Match(File.ReadAllText(f), "<Page x:Class=\"RalbeDex\\._0\\.([^\"]+)\"").Groups[1].Value)
                .Where(c => c != "").ToList();
            // classes holds, for every .xaml under the source directory, the x:Class text after
            // "RalbeDex._0.", such as Pages.OrderManager. Files without a Page root give an empty
            // match and are dropped. Each seeded account must log in with its role, and its stored
            // password must differ from the plain one.
            foreach (var (account, pwd, role) in new[] { ("admin", "admin123", 1), ("deliver", "deliver123", 2) })
            {
                var user = Dal.S_User.Query(new Model.S_User { User_Account = account, User_pwd = pwd });
                Assert.Equal(role, user.User_RoleID);
                Assert.NotEqual(pwd, user.User_pwd);
                // A role's permission rows are its tabs. Every FunctonUrl must be one of the page
                // classes, and no FunctionName may repeat within a role.
                var tabs = Dal.S_RolePermission.Query(role);
                Assert.NotEmpty(tabs);
                Assert.All(tabs, t => Assert.Contains(t.FunctonUrl, classes));
                Assert.Equal(tabs.Count, tabs.Select(t => t.FunctionName).Distinct().Count());
            }
            // Role 1 must hold exactly one tab per page class. Both lists are sorted before
            // comparing because Query's own order is only checked through its first row.
            Assert.Equal(classes.OrderBy(c => c), Dal.S_RolePermission.Query(1).Select(t => t.FunctonUrl).OrderBy(c => c));
            // Query(1) returns rows in a fixed order whose first entry is Pages.OrderManager.
            Assert.Equal("Pages.OrderManager", Dal.S_RolePermission.Query(1)[0].FunctonUrl);
        }

        [Fact]
        public void Dictionary_HoldsEveryTypeThePagesAskFor_OrderedByFid()
        {
            // Each dictionary type listed here must return entries already sorted by Fid
            // ascending, none with Fid 99. An unknown type yields an empty list, not null or an
            // exception.
            foreach (var type in new[] { "DeliveryCompany", "OrderAfterSaleState", "SizeType", "UnitType", "PackType", "IsValid" })
            {
                var items = Dal.S_dictionary.GetType(type);
                Assert.NotEmpty(items);
                Assert.Equal(items.Select(i => i.Fid).OrderBy(f => f), items.Select(i => i.Fid));
                Assert.DoesNotContain(items, i => i.Fid == 99);
            }
            Assert.Empty(Dal.S_dictionary.GetType("NoSuchType"));
        }

        [Fact]
        public void Client_InsertUpdateDelete()
        {
            var client = TestData.NewClient();
            var dal = new Dal.S_ClientCompany();
            // GetClient by ID returns the client that NewClient inserted.
            Assert.Equal(client.Client_SName, dal.GetClient(client.ID).Client_SName);

            client.Client_Addr = "新地址";
            Assert.True(Dal.S_ClientCompany.UpdateClient(client));
            Assert.Equal("新地址", dal.GetAll().Single(c => c.ID == client.ID).Client_Addr);

            // DeleteClient needs only the ID and marks the row instead of removing it. GetAll then
            // hides the client, while GetClient still returns it with IsDelete "1".
            Assert.True(Dal.S_ClientCompany.DeleteClient(new Model.S_ClientCompany { ID = client.ID }));
            Assert.DoesNotContain(dal.GetAll(), c => c.ID == client.ID);
            Assert.Equal("1", dal.GetClient(client.ID).IsDelete);
        }

        [Fact]
        public void ClientConfig_DefaultsNameShippedTemplates_AndUpdateSavesWhatGetLoads()
        {
            var client = TestData.NewClient();
            var dal = new Dal.S_ClientCompanyConfig();
            // GetClientConfig returns defaults for a client that has never been configured:
            // non-empty ContentColumns and LinkString, and IsPrintAllCOA "0".
            var config = dal.GetClientConfig(client.ID);
            Assert.False(string.IsNullOrEmpty(config.ContentColumns));
            Assert.False(string.IsNullOrEmpty(config.LinkString));
            Assert.Equal("0", config.IsPrintAllCOA);
            string src = TestData.SrcDir();
            // Each default template name must be an existing file in its matching folder under the
            // source directory.
            foreach (var (dir, file) in new[] { ("COATemplate", config.COASheepTemp), ("COATemplate", config.COAHorseTemp), ("LableTemplate", config.SheepLableTemp),
                ("LableTemplate", config.HorseLableTemp), ("出库单Template", config.CKDTemp), ("CKDNewTemplate", config.CKDNewTemp) })
            {
                Assert.Contains(file, ConvertCommonClass.GetPathFile(Path.Combine(src, dir)));
            }

            // Changes a string flag, an int, a bool and text fields. Assert.Equivalent then checks
            // that every public member survives the update-and-reload round trip.
            config.IsPrintAllCOA = "1";
            config.MergeTypes = 2;
            config.IsUseNewCKDTemplate = true;
            config.DeliverCompanyName = "送货单位";
            config.CKDSubTitle = "副标题";
            config.LinkString = "#";
            Assert.True(dal.UpdateClientConfig(config));
            Assert.Equivalent(config, dal.GetClientConfig(client.ID));
        }

        [Fact]
        public void COANumber_NextAfterLatestStored_PerClientAndType()
        {
            var client = TestData.NewClient();
            var other = TestData.NewClient();
            var dal = new Dal.S_COAConfig();
            // A client with no stored certificate gets "1" as its next number.
            Assert.Equal("1", dal.GetCOANO(client.ID, ProductionType.SheepBlood));

            // ClientCompanyManager 保存手输的编号，作为起点
            Assert.True(dal.InserCOA(new Model.S_COAConfig { ClientID = client.ID, COANO = "YX0099", ProductionType = 0, ReportDate = DateTime.Now }));
            Assert.True(dal.InserCOA(new Model.S_COAConfig { ClientID = client.ID, COANO = "MX7", ProductionType = 1, ReportDate = DateTime.Now }));
            // The next number increments the trailing digits of the latest stored one and keeps
            // its prefix and width: YX0099 becomes YX0100, MX7 becomes MX8. Sequences are kept per
            // client and per production type, with type 0 as SheepBlood and 1 as HorseBlood.
            Assert.Equal("YX0100", dal.GetCOANO(client.ID, ProductionType.SheepBlood));
            Assert.Equal("MX8", dal.GetCOANO(client.ID, ProductionType.HorseBlood));
            Assert.Equal("1", dal.GetCOANO(other.ID, ProductionType.SheepBlood));
            // A stored number with no trailing digits gets "1" appended, so COA-X becomes COA-X1.
            // Until then the other client's sequence stays at "1", unaffected by the first
            // client's rows.
            dal.InserCOA(new Model.S_COAConfig { ClientID = other.ID, COANO = "COA-X", ProductionType = 0 });
            Assert.Equal("COA-X1", dal.GetCOANO(other.ID, ProductionType.SheepBlood));

            // 打印时每张证书取号后保存；重印按订单取回
            string orderId = TestData.Unique("O");
            // Each pass takes the next number and stores it, so the two certificates become YX0100
            // and YX0101 and the following number is YX0102.
            foreach (var batch in new[] { "B1/1", "B1/2" })
            {
                dal.InserCOA(new Model.S_COAConfig { ClientID = client.ID, COANO = dal.GetCOANO(client.ID, ProductionType.SheepBlood), ProductionType = 0, OrderID = orderId, BatchNO = batch, ProductionDate = new DateTime(2026, 1, 2), SIze = "100ml" });
            }
            // GetCOAByOrderID returns the order's certificates in insertion order, with batch
            // numbers and production dates intact.
            var stored = dal.GetCOAByOrderID(orderId);
            Assert.Equal(new[] { "YX0100", "YX0101" }, stored.Select(c => c.COANO));
            Assert.Equal(new[] { "B1/1", "B1/2" }, stored.Select(c => c.BatchNO));
            Assert.Equal(new DateTime(2026, 1, 2), stored[0].ProductionDate);
            Assert.Equal("YX0102", dal.GetCOANO(client.ID, ProductionType.SheepBlood));
            // An order with no certificates yields an empty list.
            Assert.Empty(dal.GetCOAByOrderID(TestData.Unique("O")));
        }

        [Fact]
        public void Production_InsertUpdateDelete()
        {
            // NewProduct takes the type, expiry days and early days, and the saved product keeps
            // them.
            var p = TestData.NewProduct(1, 300, 3);
            Assert.Equal(1, p.Production_Type);
            Assert.Equal(300, p.Expiry_Days);
            Assert.Equal(3, p.Batch_EarlyDays);

            // ProductinType_III converts to 2, which is what the reloaded product must hold.
            p.Production_Type = (int)ProductionType.ProductinType_III;
            p.Expiry_Days = 30;
            Assert.True(Dal.S_Production.UpdateProduction(p));
            var saved = Dal.S_Production.GetAllProductions().Single(r => r.ID == p.ID);
            Assert.Equal(2, saved.Production_Type);
            Assert.Equal(30, saved.Expiry_Days);

            // After deletion the product no longer appears in GetAllProductions.
            Assert.True(Dal.S_Production.DeleteProduction(p));
            Assert.DoesNotContain(Dal.S_Production.GetAllProductions(), r => r.ID == p.ID);
        }

        [Fact]
        public void ClientProduction_RowIdForPriceAndDelete_ProductIdForOrders()
        {
            var client = TestData.NewClient();
            var p = TestData.NewProduct(0);
            var dal = new Dal.T_ClientProduction();
            // Linking the same product to the same client again returns false, so each pair is
            // stored at most once.
            Assert.True(dal.InsertClientPro(client.ID, p.ID));
            Assert.False(dal.InsertClientPro(client.ID, p.ID));

            // In GetClientProduciton the ID column is the link row's own ID. That ID is what
            // UpdateClientProUnit and DeleteClientPro take.
            DataRow row = dal.GetClientProduciton(client.ID).Rows.Cast<DataRow>().Single();
            Assert.Equal(p.Production_SName, row["Production_SName"]);
            string rowId = row["ID"].ToString();
            Assert.True(dal.UpdateClientProUnit(rowId, 1.5));
            // The price is compared as decimal, so 1.5 must read back exactly.
            Assert.Equal(1.5m, Convert.ToDecimal(dal.GetClientProduciton(client.ID).Rows[0]["UnitPrice"]));

            // GetClientProdutionOrder instead puts the product's own ID in the ID column, along
            // with type, expiry days and early days. The expected 365 and 2 are the values
            // NewProduct(0) stores when not given.
            DataRow forOrder = dal.GetClientProdutionOrder(client.ID).Rows.Cast<DataRow>().Single();
            Assert.Equal(p.ID, Convert.ToInt32(forOrder["ID"]));
            Assert.Equal(0, Convert.ToInt32(forOrder["Production_Type"]));
            Assert.Equal(365, Convert.ToInt32(forOrder["Expiry_Days"]));
            Assert.Equal(2, Convert.ToInt32(forOrder["Batch_EarlyDays"]));

            // Deleting by link ID leaves the client with no linked products.
            Assert.True(dal.DeleteClientPro(rowId));
            Assert.Equal(0, dal.GetClientProduciton(client.ID).Rows.Count);
        }

        [Fact]
        public void Order_AddModifyBatchRemarkDelete()
        {
            var client = TestData.NewClient();
            var sheep = TestData.NewProduct(0);
            var horse = TestData.NewProduct(1);
            // Only the sheep product is linked and priced at 2, so the horse line has no client
            // price.
            new Dal.T_ClientProduction().InsertClientPro(client.ID, sheep.ID);
            new Dal.T_ClientProduction().UpdateClientProUnit(new Dal.T_ClientProduction().GetClientProduciton(client.ID).Rows[0]["ID"].ToString(), 2);
            var day = new DateTime(2031, 3, 4);
            // The order is planned at 15:00 on the day. Each tuple gives product ID, size and
            // count.
            var order = TestData.NewOrder(client, day.AddHours(15), (sheep.ID, "100", 2), (horse.ID, "50", 3));
            Assert.True(order.ID > 0);

            var dalOrder = new Dal.T_Order();
            // Passing the same day as start and end still finds the order. MOrder is null because
            // no shop order points at it.
            DataRow listed = dalOrder.GetOrders(day, day).Rows.Cast<DataRow>().Single(r => (string)r["OrderID"] == order.OrderID);
            Assert.Equal(client.Client_SName, listed["Client_SName"]);
            Assert.Equal(client.ID, Convert.ToInt32(listed["ClientID"]));
            Assert.Equal(DBNull.Value, listed["MOrder"]);
            Assert.Equal(order.ClientID, dalOrder.GetOrderModel(order.OrderID).ClientID);

            var dalDetail = new Dal.T_Order_Detail();
            DataTable details = dalDetail.GetDetali(order.OrderID);
            Assert.Equal(2, details.Rows.Count);
            Assert.Equal(sheep.Production_CName, details.Rows[0]["Production_CName"]);
            // Detail lines come back in insertion order, and sizeNum is the numeric form of Size
            // "100".
            Assert.Equal(100m, Convert.ToDecimal(details.Rows[0]["sizeNum"]));
            Assert.Equal(1, Convert.ToInt32(details.Rows[1]["Production_Type"]));
            // With a client ID, GetDetali adds that client's unit price: 2 for the linked sheep
            // product and DBNull for the unlinked horse product.
            DataTable priced = dalDetail.GetDetali(order.OrderID, client.ID);
            Assert.Equal(2m, Convert.ToDecimal(priced.Rows[0]["UnitPrice"]));
            Assert.Equal(DBNull.Value, priced.Rows[1]["UnitPrice"]);

            // AddOrderFrm 修改：id, 规格, 数量, 包装, 产品, 单位
            string id = details.Rows[1]["id"].ToString();
            // Update takes the detail row ID, size, count, pack unit, product and unit, and can
            // move the line to another product.
            Assert.True(dalDetail.Update(id, "200", "4", "袋", sheep.ID, "L"));
            DataRow changed = dalDetail.GetDetali(order.OrderID).Rows[1];
            Assert.Equal(("200", 4, "袋", sheep.ID, "L"), ((string)changed["Size"], Convert.ToInt32(changed["Count"]), (string)changed["PackUnit"], Convert.ToInt32(changed["ProdcuitonID"]), (string)changed["Unit"]));

            // Batch number, expiry date and production date are saved together by one call keyed
            // on the detail ID.
            Assert.True(dalDetail.UpdateBatchNoDateExpiryDays(new Model.T_Order_Detail { ID = Convert.ToInt32(id), BatchNo = "HX20310301", ExpiryDate = new DateTime(2032, 3, 1), ProductionDate = new DateTime(2031, 3, 1) }));
            changed = dalDetail.GetDetali(order.OrderID).Rows[1];
            Assert.Equal("HX20310301", changed["BatchNo"]);
            Assert.Equal(new DateTime(2032, 3, 1), changed["ExpiryDate"]);

            Assert.True(dalOrder.UpdateRemark(order.OrderID, "新备注"));
            Assert.Equal("新备注", dalOrder.GetOrder(order.OrderID).Rows[0]["Remark"]);

            // Deleting one line leaves the other. Deleting the order removes it from the day's
            // list.
            Assert.True(dalDetail.Delete(id));
            Assert.Equal(1, dalDetail.GetDetali(order.OrderID).Rows.Count);
            Assert.True(dalOrder.DeleteOrder(order.OrderID));
            Assert.DoesNotContain(dalOrder.GetOrders(day, day).Rows.Cast<DataRow>(), r => (string)r["OrderID"] == order.OrderID);
        }

        [Fact]
        public void GetOrders_TakesWholeDaysOfPlanDate()
        {
            var client = TestData.NewClient();
            var p = TestData.NewProduct(0);
            var day = new DateTime(2031, 5, 10);
            // Orders are placed at 00:00 and 23:59 of the day, and at 00:00 of the next day.
            var early = TestData.NewOrder(client, day, (p.ID, "100", 1));
            var late = TestData.NewOrder(client, day.AddDays(1).AddMinutes(-1), (p.ID, "100", 1));
            var next = TestData.NewOrder(client, day.AddDays(1), (p.ID, "100", 1));
            // Noon as both bounds still matches the whole calendar day up to, but not including,
            // the next midnight, so the time part of the arguments does not narrow the range.
            var ids = new Dal.T_Order().GetOrders(day.AddHours(12), day.AddHours(12)).Rows.Cast<DataRow>().Select(r => (string)r["OrderID"]).ToList();
            Assert.Contains(early.OrderID, ids);
            Assert.Contains(late.OrderID, ids);
            Assert.DoesNotContain(next.OrderID, ids);
        }

        [Fact]
        public void Deliver_UnsentCancelConfirm_WithShopOrder()
        {
            var client = TestData.NewClient();
            var p = TestData.NewProduct(0);
            var day = new DateTime(2032, 1, 5);
            var order = TestData.NewOrder(client, day, (p.ID, "100", 1));
            // The shop order starts in state 2 with TOrder pointing at the internal order. Insert
            // returns the new row's ID.
            int mOrder = Dal.SqlHelper.Insert("INSERT INTO M_Order (OPID, OrderDate, OrderState, TOrder) VALUES ('x', NOW(), 2, @p0)", order.OrderID);
            var dal = new Dal.T_Order();
            // These local functions query again on each call: whether the order is unsent for the
            // day, its row among unconfirmed deliveries, and the shop order's state.
            bool Unsent() => dal.GetNotSendOrders(day).Rows.Cast<DataRow>().Any(r => (string)r["OrderID"] == order.OrderID);
            DataRow Unconfirmed() => dal.GetNotConfirmOrder().Rows.Cast<DataRow>().SingleOrDefault(r => (string)r["OrderID"] == order.OrderID);
            object ShopState() => Dal.SqlHelper.ExecuteScalar("SELECT OrderState FROM M_Order WHERE ID=@p0", mOrder);

            Assert.True(Unsent());
            // The unsent list is filtered by plan day, so the next day does not show the order.
            Assert.DoesNotContain(dal.GetNotSendOrders(day.AddDays(1)).Rows.Cast<DataRow>(), r => (string)r["OrderID"] == order.OrderID);
            // Delivering with the shop order ID records carrier and waybill on the order and moves
            // the shop order from state 2 to 3. It also puts the order into the unconfirmed list.
            Assert.True(dal.DeliverOrder(order.OrderID, mOrder.ToString(), "顺丰速运", "SF001", "1.5", "轻放"));
            Assert.False(Unsent());
            Assert.Equal(3, ShopState());
            DataRow shipped = dal.GetOrders(day, day).Rows.Cast<DataRow>().Single(r => (string)r["OrderID"] == order.OrderID);
            Assert.Equal(("顺丰速运", "SF001"), ((string)shipped["DeliverCompany"], (string)shipped["DeliverOrderNO"]));
            Assert.NotNull(Unconfirmed());

            // Cancelling undoes each effect: the order is unsent again, the shop state is back to
            // 2, and it leaves the unconfirmed list.
            Assert.True(dal.CancleDeliverOrder(order.OrderID, mOrder.ToString()));
            Assert.True(Unsent());
            Assert.Equal(2, ShopState());
            Assert.Null(Unconfirmed());

            // Delivering with an empty shop order ID leaves the shop state at 2. The order still
            // awaits confirmation, which DeliverConfirmOrder clears using the unconfirmed row's
            // ID.
            Assert.True(dal.DeliverOrder(order.OrderID, "", "自送", "", "0", ""));
            Assert.Equal(2, ShopState());
            Assert.True(dal.DeliverConfirmOrder(Unconfirmed()["ID"].ToString()));
            Assert.Null(Unconfirmed());
        }

        [Fact]
        public void Summary_DetailPerClient_TotalsPerClientAndProduct()
        {
            var client = TestData.NewClient();
            var other = TestData.NewClient();
            var p = TestData.NewProduct(0);
            var day = new DateTime(2033, 7, 1);
            // The client has orders on the day, the next day and the day after. The other client
            // orders on the day, and the queried range covers only the first two days.
            TestData.NewOrder(client, day, (p.ID, "100", 2), (p.ID, "50", 1));
            TestData.NewOrder(client, day.AddDays(1), (p.ID, "100", 3));
            TestData.NewOrder(other, day, (p.ID, "100", 5));
            TestData.NewOrder(client, day.AddDays(2), (p.ID, "100", 7));
            var dal = new Dal.T_Order_Detail();

            // The detail holds only this client's lines in range, three of them, with
            // DeliverPlanDate rendered as yyyy-MM-dd text. The first row keeps the size, unit,
            // count and pack unit stored for that line.
            DataTable detail = dal.GetClientOrderDetail(day, day.AddDays(1), client.ID);
            Assert.Equal(3, detail.Rows.Count);
            Assert.All(detail.Rows.Cast<DataRow>(), r => Assert.Equal(client.Client_CName, r["Client_CName"]));
            Assert.Equal(new[] { "2033-07-01", "2033-07-01", "2033-07-02" }, detail.Rows.Cast<DataRow>().Select(r => r["DeliverPlanDate"].ToString()));
            Assert.Equal(("100", "ml", 2, "瓶", p.Production_CName), ((string)detail.Rows[0]["Size"], (string)detail.Rows[0]["Unit"], Convert.ToInt32(detail.Rows[0]["Count"]), (string)detail.Rows[0]["PackUnit"], (string)detail.Rows[0]["Production_CName"]));

            // Grouping by size sums counts: size 100 gives 2 + 3 = 5 and size 50 gives 1. The
            // order of 7 falls outside the range.
            DataTable grouped = dal.GetOrderDetailGroupBy(day, day.AddDays(1), client.ID);
            Assert.Equal(new[] { ("100", 5L), ("50", 1L) }, grouped.Rows.Cast<DataRow>().Select(r => ((string)r["Size"], Convert.ToInt64(r["Count"]))));
            // GetAllClientOrder totals per client and product. The other client shows 5, and this
            // client's rows add to 6 (2 + 1 + 3) whatever their split.
            var all = dal.GetAllClientOrder(day, day.AddDays(1)).Rows.Cast<DataRow>().Where(r => (string)r["Production_CName"] == p.Production_CName).ToList();
            Assert.Equal(5L, Convert.ToInt64(all.Single(r => (string)r["Client_CName"] == other.Client_CName)["Count"]));
            Assert.Equal(6L, all.Where(r => (string)r["Client_CName"] == client.Client_CName).Sum(r => Convert.ToInt64(r["Count"])));
        }

        [Fact]
        public void Barcode_NeverTheSameTwice()
        {
            // Five calls in a row must give five distinct, non-empty codes.
            var codes = Enumerable.Range(0, 5).Select(_ => Dal.T_Barcode.Getbarcode()).ToList();
            Assert.Equal(5, codes.Distinct().Count());
            Assert.All(codes, c => Assert.False(string.IsNullOrEmpty(c)));
        }
    }
}
