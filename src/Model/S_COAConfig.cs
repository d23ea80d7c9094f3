/*
 * Holds the values on one COA certificate: client, order, product, batch, amount, dates, and test
 * standards and results. Because each public property becomes a report parameter, names such as
 * SIze and ProductionNanme are the names templates use, and renaming one breaks those templates.
 * The nullable dates and product type allow blank values.
 */
using System;

namespace RalbeDex._0.Model
{
    /// <summary>
    /// COA 证书（打印时每个公共属性都作为报表参数）
    /// </summary>
    public class S_COAConfig
    {
        public int ClientID { get; set; }
        public string COANO { get; set; }
        public int? ProductionType { get; set; }
        public DateTime? ReportDate { get; set; }
        public string Amount { get; set; }
        public string ClientName { get; set; }
        public string BatchNO { get; set; }
        public string ProductionNanme { get; set; }
        public string COATitle { get; set; }
        public DateTime? ExpireDate { get; set; }
        public string OrderID { get; set; }
        public DateTime? ProductionDate { get; set; }
        public string SIze { get; set; }
        public string RedCellCJLStanded { get; set; }
        public string RedCellStanderd { get; set; }
        public string TestResult { get; set; }
        public string TestStanderd { get; set; }
        public string PHStanderd { get; set; }
        public string ProdcutionDes { get; set; }
    }
}
