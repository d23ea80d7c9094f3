/*
 * Lists, adds, edits and soft-deletes products; only rows with IsDelete '0' are listed.
 */
using System.Collections.Generic;

namespace RalbeDex._0.Dal
{
    /// <summary>
    /// 产品；删除只做标记
    /// </summary>
    public class S_Production
    {
        public static List<Model.S_Production> GetAllProductions()
        {
            return SqlHelper.GetList<Model.S_Production>("SELECT * FROM S_Production WHERE IsDelete='0' ORDER BY ID");
        }

        public static bool InsertProductions(Model.S_Production model)
        {
            // Null fields get defaults: IsDelete "0", and Production_Type, Expiry_Days and
            // Batch_EarlyDays 0. Unlike the other inserts, this returns only whether a row was
            // written, not the new ID.
            return SqlHelper.ExecuteNonQuery(@"INSERT INTO S_Production (Production_CName, Production_SName, ProductinCode, Remark, IsDelete, Production_Type, Expiry_Days, Batch_EarlyDays)
VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)", model.Production_CName, model.Production_SName, model.ProductinCode, model.Remark,
                model.IsDelete ?? "0", model.Production_Type ?? 0, model.Expiry_Days ?? 0, model.Batch_EarlyDays ?? 0) > 0;
        }

        public static bool UpdateProduction(Model.S_Production model)
        {
            // IsDelete is left unchanged, and the same nullable fields default to 0.
            return SqlHelper.ExecuteNonQuery(@"UPDATE S_Production SET Production_CName=@p0, Production_SName=@p1, ProductinCode=@p2, Remark=@p3,
Production_Type=@p4, Expiry_Days=@p5, Batch_EarlyDays=@p6 WHERE ID=@p7", model.Production_CName, model.Production_SName, model.ProductinCode,
                model.Remark, model.Production_Type ?? 0, model.Expiry_Days ?? 0, model.Batch_EarlyDays ?? 0, model.ID) > 0;
        }

        public static bool DeleteProduction(Model.S_Production model)
        {
            // The row stays in the table; IsDelete '1' only hides it from GetAllProductions.
            return SqlHelper.ExecuteNonQuery("UPDATE S_Production SET IsDelete='1' WHERE ID=@p0", model.ID) > 0;
        }
    }
}
