using System;

namespace RalbeDex._0.Model
{
    /// <summary>
    /// 商城商品图片
    /// </summary>
    public class M_ProductionImages
    {
        public int ID { get; set; }
        public int ProductionID { get; set; }
        /// <summary>
        /// 1 标题图，2 内容图
        /// </summary>
        public int ImageType { get; set; }
        public string ImageUrl { get; set; }
    }
}
