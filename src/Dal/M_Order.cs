/*
 * Reads mall orders with their client and linked company, their address and line items. It also
 * links an order to an internal order number while changing its state.
 */
using System;
using System.Data;

namespace RalbeDex._0.Dal
{
    /// <summary>
    /// 商城订单（商城写入）。OrderState：1 待付款，2 已下单，3 已发货，4 已完成，5 已付款
    /// </summary>
    public class M_Order
    {
        /// <summary>
        /// 某状态、下单日期在两个日期之间（按天，含两端）的商城订单，带客户及其关联的客户公司
        /// </summary>
        public DataTable GetMallOrders(string state, DateTime start, DateTime end)
        {
            // start.Date and end.Date plus one day bound the range, so an end of any time on day D
            // still includes orders placed late on D.
            return SqlHelper.GetDataTable(@"SELECT m.ID, m.OrderDate, m.OrderState, m.Addr, m.Remark, m.TotalMoney, m.TOrder, m.OPID, ci.ClientName,
ci.CompanyID AS ClientCompanyID, c.Client_SName
FROM M_Order m LEFT JOIN C_ClientInfo ci ON ci.OPID=m.OPID LEFT JOIN S_ClientCompany c ON c.ID=ci.CompanyID
WHERE m.OrderState=@p0 AND m.OrderDate>=@p1 AND m.OrderDate<@p2 ORDER BY m.OrderDate, m.ID", state, start.Date, end.Date.AddDays(1));
        }

        public string GetOrderAddr(string mOrderId)
        {
            // Gives null when the order does not exist or its address is NULL.
            return (string)SqlHelper.ExecuteScalar("SELECT Addr FROM M_Order WHERE ID=@p0", mOrderId);
        }

        /// <summary>
        /// 商城订单的商品明细
        /// </summary>
        public DataTable GetOrderDetail(string mOrderId)
        {
            // Column names come out in lowercase, so readers of this table must use those names.
            return SqlHelper.GetDataTable(@"SELECT ProductionName AS productionName, Spec AS spec, Unit AS unit, Count AS count, SizeType AS sizetype
FROM M_OrderDetail WHERE OrderID=@p0 ORDER BY ID", mOrderId);
        }

        /// <summary>
        /// 把商城订单关联到内部订单号并改状态
        /// </summary>
        public bool UpdateTOrder(string mOrderId, string tOrderId, int state)
        {
            return SqlHelper.ExecuteNonQuery("UPDATE M_Order SET TOrder=@p0, OrderState=@p1 WHERE ID=@p2", tOrderId, state, mOrderId) > 0;
        }
    }
}
