/*
 * Mall data is inserted with raw SQL, since pages only read it: a customer keyed by a unique OPID,
 * and shop orders with one detail line each. The tests then read everything through the Dal
 * classes the mall pages use. Listing methods take states and IDs as strings while the inserts use
 * ints, and shop orders link to customers through OPID. The last two tests cover the product and
 * product-type editing calls, which create their own rows through the Dal.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;
using Dal = RalbeDex._0.Dal;
using Model = RalbeDex._0.Model;

namespace RalbeDex.Tests
{
    /// <summary>
    /// 商城各页面的数据调用。订单、售后和客户由商城写入，这里直接插入
    /// </summary>
    public class MallTests
    {
        /// <summary>
        /// Inserts a customer named 张三 under a fresh OPID and returns the OPID, which shop orders
        /// use to point at the customer.
        /// </summary>
        static string NewShopCustomer()
        {
            string opid = TestData.Unique("op");
            Dal.SqlHelper.ExecuteNonQuery("INSERT INTO C_ClientInfo (OPID, ClientName) VALUES (@p0, '张三')", opid);
            return opid;
        }

        /// <summary>
        /// Inserts an order at the given time and state, with one line of 羊血 100 ml × 2 瓶, and
        /// returns the order's ID.
        /// </summary>
        static int NewShopOrder(string opid, DateTime date, int state)
        {
            int id = Dal.SqlHelper.Insert("INSERT INTO M_Order (OPID, OrderDate, OrderState, Addr, TotalMoney) VALUES (@p0, @p1, @p2, '北京路1号', 10)", opid, date, state);
            Dal.SqlHelper.ExecuteNonQuery("INSERT INTO M_OrderDetail (OrderID, ProductionName, Spec, Unit, Count, SizeType) VALUES (@p0, '羊血', '100', 'ml', 2, '瓶')", id);
            return id;
        }

        /// <summary>
        /// Returns the row with this ID from the listing for a state and date range, or null when
        /// it is not listed. SingleOrDefault throws if the ID appears twice.
        /// </summary>
        static DataRow Listed(string state, DateTime start, DateTime end, int id)
        {
            return new Dal.M_Order().GetMallOrders(state, start, end).Rows.Cast<DataRow>().SingleOrDefault(r => Convert.ToInt32(r["ID"]) == id);
        }

        [Fact]
        public void Orders_ByStateAndDay_LinkedCustomer_AndInternalOrder()
        {
            var client = TestData.NewClient();
            string opid = NewShopCustomer();
            var day = new DateTime(2034, 2, 3);
            // The order is placed at 23:00 on the day, in state 5.
            int id = NewShopOrder(opid, day.AddHours(23), 5);
            var dal = new Dal.M_Order();

            // Before linking, ClientCompanyID is null, yet the customer's name is already joined
            // in through OPID.
            DataRow row = Listed("5", day, day, id);
            Assert.Equal(DBNull.Value, row["ClientCompanyID"]);
            Assert.Equal("张三", row["ClientName"]);
            // Ranges ending the day before or starting the day after miss the order, and so does
            // another state. The same-day range catches it at 23:00, so the end day counts in
            // full.
            Assert.Null(Listed("5", day.AddDays(1), day.AddDays(15), id));
            Assert.Null(Listed("5", day.AddDays(-15), day.AddDays(-1), id));
            Assert.Null(Listed("1", day, day, id));

            // MallClientCompanyManager 关联企业后，订单带上客户公司
            Assert.True(new Dal.C_ClientInfo().SetClientCompany(opid, client.ID.ToString()));
            // SetClientCompany stores the company ID as text in CompanyID. Listed orders then
            // carry the company's ID and short name.
            Assert.Equal(client.ID.ToString(), new Dal.C_ClientInfo().GetAll().Single(c => c.OPID == opid).CompanyID);
            row = Listed("5", day, day, id);
            Assert.Equal(client.ID, Convert.ToInt32(row["ClientCompanyID"]));
            Assert.Equal(client.Client_SName, row["Client_SName"]);

            Assert.Equal("北京路1号", dal.GetOrderAddr(id.ToString()));
            DataRow line = dal.GetOrderDetail(id.ToString()).Rows[0];
            // The detail columns are read in lower case. DataRow lookup ignores case here, so the
            // line reads back as "羊血 100ml 2瓶".
            Assert.Equal("羊血 100ml 2瓶", $"{line["productionName"]} {line["spec"]}{line["unit"]} {line["count"]}{line["sizetype"]}");

            // UpdateTOrder records the internal order number and sets state 2, so the order moves
            // from the state-5 list to the state-2 list.
            Assert.True(dal.UpdateTOrder(id.ToString(), "T001", 2));
            Assert.Null(Listed("5", day, day, id));
            Assert.Equal("T001", Listed("2", day, day, id)["TOrder"]);
        }

        [Fact]
        public void AfterSale_ListByDay_ImagesOfShopOrder_AndSaveResult()
        {
            string opid = NewShopCustomer();
            var day = new DateTime(2034, 6, 7);
            int order = NewShopOrder(opid, day, 3);
            // The after-sale report is filed at 10:00 in state 1. Its images are keyed by the shop
            // order ID, not by the after-sale ID.
            int after = Dal.SqlHelper.Insert("INSERT INTO M_AfterOrder (OrderID, IssueNote, ReportDate, OrderAfterSaleState) VALUES (@p0, '溶血', @p1, 1)", order, day.AddHours(10));
            Dal.SqlHelper.ExecuteNonQuery("INSERT INTO M_AfterOrderImages (OrderID, ImagePath) VALUES (@p0, 'a/1.jpg'), (@p0, 'a/2.jpg')", order);
            var dal = new Dal.M_AterOrder();

            DataRow row = dal.GetAfterOrderDataByDate(day, day).Rows.Cast<DataRow>().Single(r => Convert.ToInt32(r["ID"]) == after);
            Assert.Equal(order, Convert.ToInt32(row["OrderID"]));
            Assert.Equal(1, Convert.ToInt32(row["OrderAfterSaleState"]));
            Assert.DoesNotContain(dal.GetAfterOrderDataByDate(day.AddDays(1), day.AddDays(2)).Rows.Cast<DataRow>(), r => Convert.ToInt32(r["ID"]) == after);
            // GetAfterOrderImage takes the shop order ID and returns the paths in insertion order.
            Assert.Equal(new[] { "a/1.jpg", "a/2.jpg" }, dal.GetAfterOrderImage(order.ToString()).Select(i => i.ImagePath));

            // Takes the after-sale ID, resolution text and new state. ResolutionDate is filled as
            // well, and the customer name is joined on reload.
            Assert.True(dal.SetAfterOrderState(after.ToString(), "已补发", "2"));
            DataRow saved = dal.GetAfterOrlderById(after.ToString()).Rows[0];
            Assert.Equal(("张三", "溶血", "已补发", 2), ((string)saved["ClientName"], (string)saved["IssueNote"], (string)saved["ResolutionNote"], Convert.ToInt32(saved["OrderAfterSaleState"])));
            Assert.NotEqual(DBNull.Value, saved["ResolutionDate"]);
        }

        [Fact]
        public void Product_AddUpdateShowHide_WithImages()
        {
            var dal = new Dal.M_Productions();
            // A null ID gives a new blank product with ID 0 rather than null.
            var product = dal.GetProductById(null);
            Assert.Equal(0, product.ID);
            product.ProductName = TestData.Unique("商品");
            product.Size = "100";
            product.SizeType = 2;
            product.Price = 12.5m;
            // Add returns the new ID, which has to be written back before Update can target the
            // row.
            product.ID = dal.Add(product);
            Assert.True(product.ID > 0);

            product.Banner = "ProductionPics/b.jpg";
            product.Price = 13m;
            Assert.True(dal.Update(product));
            // Every public member reloaded must equal what was saved, including the new Banner and
            // Price.
            Assert.Equivalent(product, dal.GetProductById(product.ID));

            // SetProductState switches IsValid, stored as text "0" or "1". The change shows in
            // both GetAllProductions and GetProductById.
            Assert.True(dal.SetProductState(product.ID, "0"));
            Assert.Equal("0", dal.GetAllProductions().Single(p => p.ID == product.ID).IsValid);
            Assert.True(dal.SetProductState(product.ID, "1"));
            Assert.Equal("1", dal.GetProductById(product.ID).IsValid);

            // Add returns the image row ID that Delete takes. GetProductionImages filters by image
            // type, given as text, and by product.
            int title = Dal.M_ProductionImages.Add(new Model.M_ProductionImages { ProductionID = product.ID, ImageType = 1, ImageUrl = "t.jpg" });
            Dal.M_ProductionImages.Add(new Model.M_ProductionImages { ProductionID = product.ID, ImageType = 2, ImageUrl = "c.jpg" });
            Assert.Equal(new[] { "t.jpg" }, Dal.M_ProductionImages.GetProductionImages("1", product.ID).Select(i => i.ImageUrl));
            Assert.Equal(new[] { "c.jpg" }, Dal.M_ProductionImages.GetProductionImages("2", product.ID).Select(i => i.ImageUrl));
            Assert.True(Dal.M_ProductionImages.Delete(title));
            Assert.Empty(Dal.M_ProductionImages.GetProductionImages("1", product.ID));
        }

        [Fact]
        public void ProductType_AddUpdateToggle_OnlyValidOnesOffered()
        {
            string name = TestData.Unique("类型");
            // Add returns the new type's ID. GetVaildType lists only types whose IsValid is "1".
            int id = Dal.M_ProductType.Add(new Model.M_ProductType { IsValid = "1", DisplayOrder = 5, TypeName = name });
            Assert.Contains(Dal.M_ProductType.GetVaildType(), t => t.ID == id);

            Assert.True(Dal.M_ProductType.Update(new Model.M_ProductType { ID = id, IsValid = "1", DisplayOrder = 6, TypeName = name + "改" }));
            var saved = Dal.M_ProductType.GetAll().Single(t => t.ID == id);
            // DisplayOrder is nullable, so .Value reads the saved 6.
            Assert.Equal((name + "改", 6), (saved.TypeName, saved.DisplayOrder.Value));

            // ChangeUse toggles IsValid; a type set to "0" stays in GetAll but drops out of
            // GetVaildType.
            Assert.True(Dal.M_ProductType.ChangeUse(id, "0"));
            Assert.Equal("0", Dal.M_ProductType.GetAll().Single(t => t.ID == id).IsValid);
            Assert.DoesNotContain(Dal.M_ProductType.GetVaildType(), t => t.ID == id);
            Assert.True(Dal.M_ProductType.ChangeUse(id, "1"));
            Assert.Contains(Dal.M_ProductType.GetVaildType(), t => t.ID == id);
        }
    }
}
