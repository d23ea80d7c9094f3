/*
 * One mall product: category ID, size with an integer SizeType, units, decimal price, description
 * and banner. IsValid is a string flag, not a bool, so it is compared as text.
 */
using System;

namespace RalbeDex._0.Model
{
    /// <summary>
    /// 商城商品
    /// </summary>
    public class M_Productions
    {
        public int ID { get; set; }
        public string ProductName { get; set; }
        public int ProductTypeID { get; set; }
        public string Size { get; set; }
        public int SizeType { get; set; }
        public string Unit { get; set; }
        public string PackUnit { get; set; }
        public decimal Price { get; set; }
        public string Description { get; set; }
        public string Banner { get; set; }
        /// <summary>
        /// "1" 在商店展示，"0" 不展示
        /// </summary>
        public string IsValid { get; set; }
    }
}
