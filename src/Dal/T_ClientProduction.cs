/*
 * Keeps each client company's orderable products and unit prices in T_ClientProduction, joined to
 * S_Production. Both reads list the same rows in link-row order and skip products whose IsDelete
 * is not '0'. The first keys each row by the link row ID that UpdateClientProUnit and
 * DeleteClientPro take. The order variant keys each row by product ID and adds the type and
 * day-count fields.
 */
using System.Data;

namespace RalbeDex._0.Dal
{
    /// <summary>
    /// 客户产品及单价
    /// </summary>
    public class T_ClientProduction
    {
        /// <summary>
        /// 客户产品列表，"ID" 是客户产品行的ID（改单价、删除用它）
        /// </summary>
        public DataTable GetClientProduciton(int clientId)
        {
            return SqlHelper.GetDataTable(@"SELECT cp.ID, cp.ProductionID, p.Production_SName, p.Production_CName, cp.UnitPrice
FROM T_ClientProduction cp JOIN S_Production p ON p.ID=cp.ProductionID
WHERE cp.ClientID=@p0 AND p.IsDelete='0' ORDER BY cp.ID", clientId);
        }

        /// <summary>
        /// 下单用的客户产品，"ID" 是产品ID
        /// </summary>
        public DataTable GetClientProdutionOrder(int clientId)
        {
            return SqlHelper.GetDataTable(@"SELECT p.ID, p.Production_SName, p.Production_CName, p.Production_Type, p.Batch_EarlyDays, p.Expiry_Days, cp.UnitPrice
FROM T_ClientProduction cp JOIN S_Production p ON p.ID=cp.ProductionID
WHERE cp.ClientID=@p0 AND p.IsDelete='0' ORDER BY cp.ID", clientId);
        }

        /// <summary>
        /// 给客户添加产品，已有的不再重复添加
        /// </summary>
        public bool InsertClientPro(int clientId, int productId)
        {
            // The NOT EXISTS guard inserts nothing for a pair already linked, so a repeat call
            // returns false and adds no duplicate.
            return SqlHelper.ExecuteNonQuery(@"INSERT INTO T_ClientProduction (ClientID, ProductionID)
SELECT @p0, @p1 FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM T_ClientProduction WHERE ClientID=@p0 AND ProductionID=@p1)", clientId, productId) > 0;
        }

        public bool UpdateClientProUnit(string id, double price)
        {
            return SqlHelper.ExecuteNonQuery("UPDATE T_ClientProduction SET UnitPrice=@p0 WHERE ID=@p1", price, id) > 0;
        }

        public bool DeleteClientPro(string id)
        {
            return SqlHelper.ExecuteNonQuery("DELETE FROM T_ClientProduction WHERE ID=@p0", id) > 0;
        }
    }
}
