/*
 * One order line. OrderID is the order-number string that joins T_Order.OrderID, not T_Order.ID.
 * Size is text and Count an integer; the batch and date fields are also rewritten by
 * UpdateBatchNoDateExpiryDays.
 */
using System;

namespace RalbeDex._0.Model
{
    /// <summary>
    /// 订单明细
    /// </summary>
    public class T_Order_Detail
    {
        public int ID { get; set; }
        public string OrderID { get; set; }
        public int ProdcuitonID { get; set; }
        public DateTime? OperatorDate { get; set; }
        public string Size { get; set; }
        public string Unit { get; set; }
        public string PackUnit { get; set; }
        public int Count { get; set; }
        public string BatchNo { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public DateTime? ProductionDate { get; set; }
    }
}
