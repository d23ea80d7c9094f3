/*
 * One client's print options. IsPrintAllCOA is a '1'/'0' string, while IsUseNewCKDTemplate and
 * IsPrintDefault are booleans and MergeTypes holds an integer mode. The remaining strings name CKD
 * templates or supply CKD text, with separate COA and label templates for sheep and horse
 * products.
 */
using System;

namespace RalbeDex._0.Model
{
    /// <summary>
    /// 客户打印配置
    /// </summary>
    public class ClientConfigViewModel
    {
        public int ClientID { get; set; }
        /// <summary>
        /// 批号与序号之间的连接符
        /// </summary>
        public string LinkString { get; set; }
        /// <summary>
        /// "1" 每支单独打印COA，"0" 按产品打印
        /// </summary>
        public string IsPrintAllCOA { get; set; }
        /// <summary>
        /// 出库单合并方式，即 CKDMergeTypes 的值
        /// </summary>
        public int MergeTypes { get; set; }
        public bool IsUseNewCKDTemplate { get; set; }
        public bool IsPrintDefault { get; set; }
        public string CKDTemp { get; set; }
        public string CKDNewTemp { get; set; }
        public string ContentColumns { get; set; }
        public string DeliverCompanyName { get; set; }
        public string CKDSubTitle { get; set; }
        public string COASheepTemp { get; set; }
        public string COAHorseTemp { get; set; }
        public string SheepLableTemp { get; set; }
        public string HorseLableTemp { get; set; }
    }
}
