/*
 * Queries and updates mall after-sale records. Both read queries share AfterOrderColumns, which
 * joins each record to its order, the ordering client and that client's company. The update stamps
 * the resolution with the database's current time.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace RalbeDex._0.Dal
{
    /// <summary>
    /// 商城售后（商城写入），状态取字典 OrderAfterSaleState
    /// </summary>
    public class M_AterOrder
    {
        /// <summary>
        /// The inner join on M_Order drops after-sale rows whose order is missing; the left joins
        /// keep rows whose client or company is unknown, with NULLs in those columns.
        /// </summary>
        const string AfterOrderColumns = @"SELECT a.ID, a.OrderID, c.Client_SName, ci.ClientName, a.IssueNote, a.ReportDate, a.ResolutionNote, a.ResolutionDate,
a.OrderAfterSaleState FROM M_AfterOrder a JOIN M_Order m ON m.ID=a.OrderID LEFT JOIN C_ClientInfo ci ON ci.OPID=m.OPID
LEFT JOIN S_ClientCompany c ON c.ID=ci.CompanyID ";

        /// <summary>
        /// 反馈日期在两个日期之间（按天，含两端）的售后
        /// </summary>
        public DataTable GetAfterOrderDataByDate(DateTime start, DateTime end)
        {
            // The upper bound is the midnight after end, exclusive, so a record reported at any
            // time on the end day is included.
            return SqlHelper.GetDataTable(AfterOrderColumns + "WHERE a.ReportDate>=@p0 AND a.ReportDate<@p1 ORDER BY a.ReportDate, a.ID", start.Date, end.Date.AddDays(1));
        }

        public DataTable GetAfterOrlderById(string id)
        {
            return SqlHelper.GetDataTable(AfterOrderColumns + "WHERE a.ID=@p0", id);
        }

        /// <summary>
        /// 商城订单的售后图片
        /// </summary>
        public List<Model.M_AfterOrderImages> GetAfterOrderImage(string mOrderId)
        {
            // Filters by the order ID, so it returns the images of every after-sale record on that
            // order.
            return SqlHelper.GetList<Model.M_AfterOrderImages>("SELECT ImagePath FROM M_AfterOrderImages WHERE OrderID=@p0 ORDER BY ID", mOrderId);
        }

        /// <summary>
        /// 保存处理说明和处理结果，处理日期为当前时间
        /// </summary>
        public bool SetAfterOrderState(string id, string note, string state)
        {
            return SqlHelper.ExecuteNonQuery("UPDATE M_AfterOrder SET ResolutionNote=@p0, OrderAfterSaleState=@p1, ResolutionDate=NOW() WHERE ID=@p2",
                note, state, id) > 0;
        }
    }
}
