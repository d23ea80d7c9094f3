/*
 * Reads the pages a role may open.
 */
using System.Collections.Generic;

namespace RalbeDex._0.Dal
{
    /// <summary>
    /// 角色权限
    /// </summary>
    public class S_RolePermission
    {
        /// <summary>
        /// 角色可用的页面，按固定顺序排列
        /// </summary>
        public static List<Model.S_RolePermission> Query(int roleId)
        {
            // Only FunctionName and FunctonUrl are selected, so other model properties keep their
            // defaults.
            return SqlHelper.GetList<Model.S_RolePermission>("SELECT FunctionName, FunctonUrl FROM S_RolePermission WHERE RoleID=@p0 ORDER BY SortNo, ID", roleId);
        }
    }
}
