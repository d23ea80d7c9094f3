/*
 * Reads one order's label print records into model objects through SqlHelper.GetList, lowest row
 * ID first.
 */
using System.Collections.Generic;

namespace RalbeDex._0.Dal
{
    /// <summary>
    /// 标签打印记录
    /// </summary>
    public class T_ClientProductInfo
    {
        /// <summary>
        /// 某订单（T_Order.ID）的标签记录
        /// </summary>
        public static List<Model.T_ClientProductInfo> GetOrderModel(int orderId)
        {
            return SqlHelper.GetList<Model.T_ClientProductInfo>("SELECT * FROM T_ClientProductInfo WHERE OrderID=@p0 ORDER BY ID", orderId);
        }
    }
}
