/*
 * One printed label record: order, barcode, batch, count, product and company names, date, spec
 * and validity, mostly as strings. Dal.T_ClientProductInfo.GetOrderModel returns a list of these
 * for an order. OrderID here is an integer, the T_Order.ID named there.
 */
using System;

namespace RalbeDex._0.Model
{
    /// <summary>
    /// 标签打印记录
    /// </summary>
    public class T_ClientProductInfo
    {
        public int OrderID { get; set; }
        public string Barcode { get; set; }
        public string BatchNo { get; set; }
        public int Num { get; set; }
        public string ProductionName { get; set; }
        public string companyName { get; set; }
        public string Date { get; set; }
        public int ProductionID { get; set; }
        public string Spec { get; set; }
        public string vaildDate { get; set; }
        public string ProductionType { get; set; }
        public string ProductionCode { get; set; }
    }
}
