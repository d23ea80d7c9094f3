/*
 * One order as Dal.T_Order.InsertOrder writes it: ID is the table key and OrderID is the order
 * number most Dal calls match on. The three flag strings hold '0' or '1', and InsertOrder stores
 * null ones as '0'.
 */
using System;

namespace RalbeDex._0.Model
{
    /// <summary>
    /// 订单
    /// </summary>
    public class T_Order
    {
        public int ID { get; set; }
        public string OrderID { get; set; }
        public int ClientID { get; set; }
        public int OperatorID { get; set; }
        public int OrderType { get; set; }
        public string Remark { get; set; }
        public DateTime? DeliverPlanDate { get; set; }
        public DateTime? OpreatorDate { get; set; }
        public string ISDelete { get; set; }
        public string IsDeliverConfirm { get; set; }
        public string IsManagerConfirm { get; set; }
        /// <summary>
        /// 商城订单ID，没有时为空
        /// </summary>
        public int? MOrder { get; set; }
    }
}
