/*
 * A mall customer: its OPID, its name and, as a string, the ID of the client company it is linked
 * to.
 */
using System;

namespace RalbeDex._0.Model
{
    /// <summary>
    /// 商城客户
    /// </summary>
    public class C_ClientInfo
    {
        public string OPID { get; set; }
        public string ClientName { get; set; }
        /// <summary>
        /// 关联的客户公司ID，未关联时为空
        /// </summary>
        public string CompanyID { get; set; }
    }
}
