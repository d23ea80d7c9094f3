/*
 * A mall product category: integer ID, name, optional display order and an IsValid flag string.
 */
using System;

namespace RalbeDex._0.Model
{
    /// <summary>
    /// 商城商品类型
    /// </summary>
    public class M_ProductType
    {
        public int ID { get; set; }
        public string TypeName { get; set; }
        public int? DisplayOrder { get; set; }
        public string IsValid { get; set; }
    }
}
