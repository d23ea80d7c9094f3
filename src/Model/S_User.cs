/*
 * A user: display name, login account, password field and an optional role ID.
 */
using System;

namespace RalbeDex._0.Model
{
    /// <summary>
    /// 用户
    /// </summary>
    public class S_User
    {
        public int ID { get; set; }
        public string User_Name { get; set; }
        public string User_Account { get; set; }
        public string User_pwd { get; set; }
        public int? User_RoleID { get; set; }
    }
}
