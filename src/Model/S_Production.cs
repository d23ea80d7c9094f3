using System;

namespace RalbeDex._0.Model
{
    /// <summary>
    /// 产品
    /// </summary>
    public class S_Production
    {
        public int ID { get; set; }
        public string Production_CName { get; set; }
        public string Production_SName { get; set; }
        public string ProductinCode { get; set; }
        public string Remark { get; set; }
        public string IsDelete { get; set; }
        /// <summary>
        /// 0 羊血，1 马血，2 其他商品
        /// </summary>
        public int? Production_Type { get; set; }
        /// <summary>
        /// 有效天数
        /// </summary>
        public int? Expiry_Days { get; set; }
        /// <summary>
        /// 批号提前天数
        /// </summary>
        public int? Batch_EarlyDays { get; set; }
    }
}
