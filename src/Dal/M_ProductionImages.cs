/*
 * Lists, adds and deletes images attached to a mall product, selected by image type and product
 * ID.
 */
using System.Collections.Generic;

namespace RalbeDex._0.Dal
{
    /// <summary>
    /// 商城商品图片：类型 1 标题图，2 内容图
    /// </summary>
    public class M_ProductionImages
    {
        public static List<Model.M_ProductionImages> GetProductionImages(string type, int productId)
        {
            // Images come back in ID order, which is the order they were added, since Add relies
            // on auto-increment IDs.
            return SqlHelper.GetList<Model.M_ProductionImages>("SELECT * FROM M_ProductionImages WHERE ImageType=@p0 AND ProductionID=@p1 ORDER BY ID",
                type, productId);
        }

        /// <summary>
        /// 新增图片，返回新ID
        /// </summary>
        public static int Add(Model.M_ProductionImages model)
        {
            return SqlHelper.Insert("INSERT INTO M_ProductionImages (ProductionID, ImageType, ImageUrl) VALUES (@p0, @p1, @p2)",
                model.ProductionID, model.ImageType, model.ImageUrl);
        }

        public static bool Delete(int id)
        {
            // Returns false when no image had that ID.
            return SqlHelper.ExecuteNonQuery("DELETE FROM M_ProductionImages WHERE ID=@p0", id) > 0;
        }
    }
}
