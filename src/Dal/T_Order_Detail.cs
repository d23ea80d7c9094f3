/*
 * Reads and writes order line items in T_Order_Detail. Each item is tied to an order by the order
 * number T_Order.OrderID and to S_Production by ProdcuitonID. DetailColumns is shared by both
 * GetDetali overloads, each of which adds its own FROM clause. The reports join T_Order to skip
 * deleted orders and filter on planned delivery day. The two summaries share GetGroupBy, where a
 * null client means all clients.
 */
using System;
using System.Data;

namespace RalbeDex._0.Dal
{
    /// <summary>
    /// 订单明细
    /// </summary>
    public class T_Order_Detail
    {
        /// <summary>
        /// Stops before FROM so callers can add columns and joins; sizeNum is the text Size cast to
        /// DECIMAL(18,4).
        /// </summary>
        const string DetailColumns = @"SELECT d.ID, d.OrderID, d.ProdcuitonID, p.Production_CName, p.ProductinCode, p.Production_Type, p.Expiry_Days,
d.Size, CAST(d.Size AS DECIMAL(18,4)) AS sizeNum, d.Unit, d.Count, d.PackUnit, d.BatchNo, d.ExpiryDate, d.ProductionDate";

        public bool InsertOrderDetail(Model.T_Order_Detail model)
        {
            return SqlHelper.ExecuteNonQuery(@"INSERT INTO T_Order_Detail (OrderID, ProdcuitonID, OperatorDate, Size, Unit, PackUnit, Count, BatchNo, ExpiryDate, ProductionDate)
VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)", model.OrderID, model.ProdcuitonID, model.OperatorDate, model.Size, model.Unit,
                model.PackUnit, model.Count, model.BatchNo, model.ExpiryDate, model.ProductionDate) > 0;
        }

        /// <summary>
        /// 订单的明细及其产品
        /// </summary>
        public DataTable GetDetali(string orderId)
        {
            return SqlHelper.GetDataTable(DetailColumns + @" FROM T_Order_Detail d JOIN S_Production p ON p.ID=d.ProdcuitonID
WHERE d.OrderID=@p0 ORDER BY d.ID", orderId);
        }

        /// <summary>
        /// 同上，另加该客户的产品单价 UnitPrice（客户没有该产品时为空）
        /// </summary>
        public DataTable GetDetali(string orderId, int clientId)
        {
            // The LEFT JOIN keeps details that have no price row for this client and gives them a
            // null UnitPrice. @p1 sits in the join condition rather than in WHERE, so those rows
            // are not filtered out.
            return SqlHelper.GetDataTable(DetailColumns + @", cp.UnitPrice FROM T_Order_Detail d JOIN S_Production p ON p.ID=d.ProdcuitonID
LEFT JOIN T_ClientProduction cp ON cp.ClientID=@p1 AND cp.ProductionID=d.ProdcuitonID
WHERE d.OrderID=@p0 ORDER BY d.ID", orderId, clientId);
        }

        /// <summary>
        /// 参数顺序与 AddOrderFrm 的调用一致：明细ID、规格、数量、包装单位、产品ID、单位
        /// </summary>
        public bool Update(string id, string size, string count, string packUnit, object productionId, string unit)
        {
            // Arguments go to @p0..@p5 in the order size, count, packUnit, productionId, unit, id,
            // so id is bound last even though it is the first parameter.
            return SqlHelper.ExecuteNonQuery("UPDATE T_Order_Detail SET Size=@p0, Count=@p1, PackUnit=@p2, ProdcuitonID=@p3, Unit=@p4 WHERE ID=@p5",
                size, count, packUnit, productionId, unit, id) > 0;
        }

        /// <summary>
        /// 按ID更新批号、效期和生产日期
        /// </summary>
        public bool UpdateBatchNoDateExpiryDays(Model.T_Order_Detail model)
        {
            // Rows are matched by model.ID, so the model must carry the detail row ID; its OrderID
            // is not used.
            return SqlHelper.ExecuteNonQuery("UPDATE T_Order_Detail SET BatchNo=@p0, ExpiryDate=@p1, ProductionDate=@p2 WHERE ID=@p3",
                model.BatchNo, model.ExpiryDate, model.ProductionDate, model.ID) > 0;
        }

        public bool Delete(string id)
        {
            return SqlHelper.ExecuteNonQuery("DELETE FROM T_Order_Detail WHERE ID=@p0", id) > 0;
        }

        /// <summary>
        /// 某客户在日期范围内（按计划发货日，含两端）的出库明细
        /// </summary>
        public DataTable GetClientOrderDetail(DateTime start, DateTime end, int clientId)
        {
            // Uses the same day range as T_Order.GetOrders: from the start of start's day to the
            // end of end's day.
            return SqlHelper.GetDataTable(@"SELECT DATE_FORMAT(o.DeliverPlanDate, '%Y-%m-%d') AS DeliverPlanDate, c.Client_CName, o.OrderID, p.Production_CName,
d.Size, d.Unit, d.Count, d.PackUnit, d.BatchNo
FROM T_Order_Detail d JOIN T_Order o ON o.OrderID=d.OrderID JOIN S_ClientCompany c ON c.ID=o.ClientID JOIN S_Production p ON p.ID=d.ProdcuitonID
WHERE o.ISDelete='0' AND o.ClientID=@p0 AND o.DeliverPlanDate>=@p1 AND o.DeliverPlanDate<@p2 ORDER BY o.DeliverPlanDate, d.ID",
                clientId, start.Date, end.Date.AddDays(1));
        }

        /// <summary>
        /// 所有客户在日期范围内的出库汇总（按客户、产品、规格、单位、包装合计数量）
        /// </summary>
        public DataTable GetAllClientOrder(DateTime start, DateTime end)
        {
            return GetGroupBy(start, end, null);
        }

        /// <summary>
        /// 某客户在日期范围内的出库汇总，用于导出 Excel
        /// </summary>
        public DataTable GetOrderDetailGroupBy(DateTime start, DateTime end, int clientId)
        {
            return GetGroupBy(start, end, clientId);
        }

        DataTable GetGroupBy(DateTime start, DateTime end, int? clientId)
        {
            // A null clientId makes @p0 IS NULL true, so every client is included. SUM is cast to
            // SIGNED so that Count comes back as an integer. Grouping also on c.ID and p.ID keeps
            // same-named clients or products apart. For example, details of 3 and 5 with the same
            // client, product, size, unit and pack give one row with Count 8.
            return SqlHelper.GetDataTable(@"SELECT c.Client_CName, p.Production_CName, d.Size, d.Unit, d.PackUnit, CAST(SUM(d.Count) AS SIGNED) AS Count
FROM T_Order_Detail d JOIN T_Order o ON o.OrderID=d.OrderID JOIN S_ClientCompany c ON c.ID=o.ClientID JOIN S_Production p ON p.ID=d.ProdcuitonID
WHERE o.ISDelete='0' AND (@p0 IS NULL OR o.ClientID=@p0) AND o.DeliverPlanDate>=@p1 AND o.DeliverPlanDate<@p2
GROUP BY c.ID, c.Client_CName, p.ID, p.Production_CName, d.Size, d.Unit, d.PackUnit ORDER BY c.ID, p.ID, d.Size", clientId, start.Date, end.Date.AddDays(1));
        }
    }
}
