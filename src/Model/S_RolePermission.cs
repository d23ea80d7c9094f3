using System;

namespace RalbeDex._0.Model
{
    /// <summary>
    /// 角色权限：页面名称和页面类型（相对 RalbeDex._0 的类型名）
    /// </summary>
    public class S_RolePermission
    {
        public string FunctionName { get; set; }
        public string FunctonUrl { get; set; }
    }
}
