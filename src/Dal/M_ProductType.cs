/*
 * Static reads and writes for mall product types, listed by DisplayOrder with ID breaking ties.
 * The IsValid flag "1" or "0" switches a type on or off without deleting it.
 */
using System.Collections.Generic;

namespace RalbeDex._0.Dal
{
    /// <summary>
    /// 商城商品类型
    /// </summary>
    public class M_ProductType
    {
        public static List<Model.M_ProductType> GetAll()
        {
            return SqlHelper.GetList<Model.M_ProductType>("SELECT * FROM M_ProductType ORDER BY DisplayOrder, ID");
        }

        /// <summary>
        /// 只返回启用的类型
        /// </summary>
        public static List<Model.M_ProductType> GetVaildType()
        {
            return SqlHelper.GetList<Model.M_ProductType>("SELECT * FROM M_ProductType WHERE IsValid='1' ORDER BY DisplayOrder, ID");
        }

        public static int Add(Model.M_ProductType model)
        {
            // A null IsValid is saved as "1", so new types start enabled; returns the new
            // auto-increment ID.
            return SqlHelper.Insert("INSERT INTO M_ProductType (TypeName, DisplayOrder, IsValid) VALUES (@p0, @p1, @p2)",
                model.TypeName, model.DisplayOrder, model.IsValid ?? "1");
        }

        public static bool Update(Model.M_ProductType model)
        {
            // Update also writes IsValid, with null becoming "1".
            return SqlHelper.ExecuteNonQuery("UPDATE M_ProductType SET TypeName=@p0, DisplayOrder=@p1, IsValid=@p2 WHERE ID=@p3",
                model.TypeName, model.DisplayOrder, model.IsValid ?? "1", model.ID) > 0;
        }

        /// <summary>
        /// "1" 启用，"0" 停用
        /// </summary>
        public static bool ChangeUse(int id, string isValid)
        {
            // Returns false when no type has that ID.
            return SqlHelper.ExecuteNonQuery("UPDATE M_ProductType SET IsValid=@p0 WHERE ID=@p1", isValid, id) > 0;
        }
    }
}
