/*
 * Reads the mall's client records and links one of them to an internal client company through
 * CompanyID.
 */
using System.Collections.Generic;

namespace RalbeDex._0.Dal
{
    /// <summary>
    /// 商城客户（商城写入）
    /// </summary>
    public class C_ClientInfo
    {
        public List<Model.C_ClientInfo> GetAll()
        {
            return SqlHelper.GetList<Model.C_ClientInfo>("SELECT * FROM C_ClientInfo ORDER BY ClientName, OPID");
        }

        /// <summary>
        /// 把商城客户关联到客户公司
        /// </summary>
        public bool SetClientCompany(string opid, string companyId)
        {
            // Returns false when no row has that OPID.
            return SqlHelper.ExecuteNonQuery("UPDATE C_ClientInfo SET CompanyID=@p0 WHERE OPID=@p1", companyId, opid) > 0;
        }
    }
}
