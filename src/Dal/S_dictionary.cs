/*
 * Reads dictionary entries of one type.
 */
using System.Collections.Generic;

namespace RalbeDex._0.Dal
{
    /// <summary>
    /// 字典
    /// </summary>
    public class S_dictionary
    {
        /// <summary>
        /// 某一类型的字典项，按 Fid 排序
        /// </summary>
        public static List<Model.S_dictionary> GetType(string type)
        {
            // Only Fid and FName are filled in the returned models.
            return SqlHelper.GetList<Model.S_dictionary>("SELECT Fid, FName FROM S_dictionary WHERE FType=@p0 ORDER BY Fid", type);
        }
    }
}
