/*
 * Loads, creates, updates and shows or hides mall products. GetProductById supplies either a
 * stored product or a blank one for a new entry. Add or Update then writes all ten editable
 * columns.
 */
using System.Collections.Generic;

namespace RalbeDex._0.Dal
{
    /// <summary>
    /// 商城商品
    /// </summary>
    public class M_Productions
    {
        public List<Model.M_Productions> GetAllProductions()
        {
            return SqlHelper.GetList<Model.M_Productions>("SELECT * FROM M_Productions ORDER BY ID");
        }

        /// <summary>
        /// id 为空时返回一个 ID 为 0 的新商品
        /// </summary>
        public Model.M_Productions GetProductById(int? id)
        {
            // The blank model is not saved; it starts enabled so that a later Add stores IsValid
            // "1".
            if (id == null) return new Model.M_Productions() { IsValid = "1" };
            // GetModel returns null when no product has this ID.
            return SqlHelper.GetModel<Model.M_Productions>("SELECT * FROM M_Productions WHERE ID=@p0", id);
        }

        /// <summary>
        /// 新增商品，返回新ID
        /// </summary>
        public int Add(Model.M_Productions model)
        {
            // Ten values map in order to @p0 through @p9, so the column list and the argument list
            // must stay in step.
            return SqlHelper.Insert(@"INSERT INTO M_Productions (ProductName, ProductTypeID, Size, SizeType, Unit, PackUnit, Price, Description, Banner, IsValid)
VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)", model.ProductName, model.ProductTypeID, model.Size, model.SizeType, model.Unit,
                model.PackUnit, model.Price, model.Description, model.Banner, model.IsValid ?? "1");
        }

        public bool Update(Model.M_Productions model)
        {
            // A null IsValid becomes "1"; ID is the eleventh argument, @p10.
            return SqlHelper.ExecuteNonQuery(@"UPDATE M_Productions SET ProductName=@p0, ProductTypeID=@p1, Size=@p2, SizeType=@p3, Unit=@p4, PackUnit=@p5,
Price=@p6, Description=@p7, Banner=@p8, IsValid=@p9 WHERE ID=@p10", model.ProductName, model.ProductTypeID, model.Size, model.SizeType, model.Unit,
                model.PackUnit, model.Price, model.Description, model.Banner, model.IsValid ?? "1", model.ID) > 0;
        }

        /// <summary>
        /// "1" 在商店展示，"0" 不展示
        /// </summary>
        public bool SetProductState(int id, string state)
        {
            return SqlHelper.ExecuteNonQuery("UPDATE M_Productions SET IsValid=@p0 WHERE ID=@p1", state, id) > 0;
        }
    }
}
