/*
 * A client company with its two names, address and remark. IsDelete is a '0'/'1' string, and the
 * Dal queries join on ID.
 */
using System;

namespace RalbeDex._0.Model
{
    /// <summary>
    /// 客户公司
    /// </summary>
    public class S_ClientCompany
    {
        public int ID { get; set; }
        public string Client_CName { get; set; }
        public string Client_SName { get; set; }
        public string Client_Addr { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// "0" 正常，"1" 已删除
        /// </summary>
        public string IsDelete { get; set; }
    }
}
