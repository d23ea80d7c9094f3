/*
 * Reads and updates orders in T_Order. The list queries join S_ClientCompany through OrderColumns,
 * which hides rows whose ISDelete is not '0'; DeleteOrder sets that flag instead of removing rows.
 * DeliverOrder marks an order sent and resets IsDeliverConfirm to '0', so the order lists in
 * GetNotConfirmOrder until DeliverConfirmOrder sets '1'. When a mall order ID is passed, the
 * delivery calls move M_Order.OrderState to match.
 */
using System;
using System.Data;

namespace RalbeDex._0.Dal
{
    /// <summary>
    /// 订单；删除只做标记，发货后由角色 2 确认送达
    /// </summary>
    public class T_Order
    {
        /// <summary>
        /// Ends inside the WHERE clause with a trailing space, so callers append conditions
        /// starting with AND.
        /// </summary>
        const string OrderColumns = @"SELECT o.ID, o.OrderID, o.ClientID, c.Client_SName, c.Client_CName, o.MOrder, o.DeliverPlanDate, o.Remark,
o.IsSend, o.DeliverCompany, o.DeliverOrderNO, o.DeliverWeight, o.DeliverRemark, o.DeliverDate, o.IsDeliverConfirm
FROM T_Order o JOIN S_ClientCompany c ON c.ID=o.ClientID WHERE o.ISDelete='0' ";

        /// <summary>
        /// 新增订单，返回新ID
        /// </summary>
        public int InsertOrder(Model.T_Order order)
        {
            // Null flag strings are stored as '0', while a null MOrder stays null.
            return SqlHelper.Insert(@"INSERT INTO T_Order (OrderID, ClientID, OperatorID, OrderType, Remark, DeliverPlanDate, OpreatorDate, ISDelete,
IsDeliverConfirm, IsManagerConfirm, MOrder) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10)",
                order.OrderID, order.ClientID, order.OperatorID, order.OrderType, order.Remark, order.DeliverPlanDate, order.OpreatorDate,
                order.ISDelete ?? "0", order.IsDeliverConfirm ?? "0", order.IsManagerConfirm ?? "0", order.MOrder);
        }

        /// <summary>
        /// 计划发货日期在两个日期之间（按天，含两端）的订单
        /// </summary>
        public DataTable GetOrders(DateTime start, DateTime end)
        {
            // The upper bound is the day after end and is exclusive, so any time on end's day
            // counts: end on day D gives DeliverPlanDate < D+1 at 00:00.
            return SqlHelper.GetDataTable(OrderColumns + "AND o.DeliverPlanDate>=@p0 AND o.DeliverPlanDate<@p1 ORDER BY o.DeliverPlanDate, o.ID",
                start.Date, end.Date.AddDays(1));
        }

        /// <summary>
        /// 从某天起还未发货的订单
        /// </summary>
        public DataTable GetNotSendOrders(DateTime start)
        {
            // No upper bound: every unsent order planned from start's day on is returned.
            return SqlHelper.GetDataTable(OrderColumns + "AND o.IsSend='0' AND o.DeliverPlanDate>=@p0 ORDER BY o.DeliverPlanDate, o.ID", start.Date);
        }

        public DataTable GetOrder(string orderId)
        {
            // Unlike the lists, this and GetOrderModel do not check ISDelete, so a deleted order
            // is still found by its number.
            return SqlHelper.GetDataTable("SELECT * FROM T_Order WHERE OrderID=@p0", orderId);
        }

        public Model.T_Order GetOrderModel(string orderId)
        {
            return SqlHelper.GetModel<Model.T_Order>("SELECT * FROM T_Order WHERE OrderID=@p0", orderId);
        }

        public bool DeleteOrder(string orderId)
        {
            return SqlHelper.ExecuteNonQuery("UPDATE T_Order SET ISDelete='1' WHERE OrderID=@p0", orderId) > 0;
        }

        public bool UpdateRemark(string orderId, string remark)
        {
            return SqlHelper.ExecuteNonQuery("UPDATE T_Order SET Remark=@p0 WHERE OrderID=@p1", remark, orderId) > 0;
        }

        /// <summary>
        /// 发货：记下快递信息，订单待确认送达；有商城订单时商城订单改为已发货（3）
        /// </summary>
        public bool DeliverOrder(string orderId, string mOrderId, string company, string expressNo, string weight, string remark)
        {
            // The mall order changes only when this update matched a row and a mall ID was given.
            // The return value reflects the T_Order update alone.
            bool r = SqlHelper.ExecuteNonQuery(@"UPDATE T_Order SET IsSend='1', IsDeliverConfirm='0', DeliverCompany=@p0, DeliverOrderNO=@p1, DeliverWeight=@p2,
DeliverRemark=@p3, DeliverDate=NOW() WHERE OrderID=@p4", company, expressNo, weight, remark, orderId) > 0;
            if (r && !string.IsNullOrEmpty(mOrderId))
            {
                SqlHelper.ExecuteNonQuery("UPDATE M_Order SET OrderState=3 WHERE ID=@p0", mOrderId);
            }
            return r;
        }

        /// <summary>
        /// 取消发货：订单回到未发货，商城订单回到已下单（2）
        /// </summary>
        public bool CancleDeliverOrder(string orderId, string mOrderId)
        {
            // IsDeliverConfirm is left unchanged here; the next DeliverOrder sets it back to '0'.
            bool r = SqlHelper.ExecuteNonQuery(@"UPDATE T_Order SET IsSend='0', DeliverCompany=NULL, DeliverOrderNO=NULL, DeliverWeight=NULL,
DeliverRemark=NULL, DeliverDate=NULL WHERE OrderID=@p0", orderId) > 0;
            if (r && !string.IsNullOrEmpty(mOrderId))
            {
                SqlHelper.ExecuteNonQuery("UPDATE M_Order SET OrderState=2 WHERE ID=@p0", mOrderId);
            }
            return r;
        }

        /// <summary>
        /// 已发货、还未确认送达的订单
        /// </summary>
        public DataTable GetNotConfirmOrder()
        {
            return SqlHelper.GetDataTable(OrderColumns + "AND o.IsSend='1' AND o.IsDeliverConfirm='0' ORDER BY o.DeliverDate, o.ID");
        }

        public bool DeliverConfirmOrder(string id)
        {
            // Matches on the row ID column, not the order number that the other updates use.
            return SqlHelper.ExecuteNonQuery("UPDATE T_Order SET IsDeliverConfirm='1' WHERE ID=@p0", id) > 0;
        }
    }
}
