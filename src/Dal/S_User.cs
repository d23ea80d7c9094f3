using System.Collections.Generic;

namespace RalbeDex._0.Dal
{
    /// <summary>
    /// 用户
    /// </summary>
    public class S_User
    {
        public static List<Model.S_User> GetAllUser()
        {
            return SqlHelper.GetList<Model.S_User>("SELECT * FROM S_User ORDER BY ID");
        }

        /// <summary>
        /// 账号和密码都匹配时返回该用户，否则返回 null
        /// </summary>
        public static Model.S_User Query(Model.S_User user)
        {
            return SqlHelper.GetModel<Model.S_User>("SELECT * FROM S_User WHERE User_Account=@p0 AND User_pwd=@p1", user.User_Account, user.User_pwd);
        }

        public static bool ModifyPwd(Model.S_User user)
        {
            return SqlHelper.ExecuteNonQuery("UPDATE S_User SET User_pwd=@p0 WHERE ID=@p1", user.User_pwd, user.ID) > 0;
        }
    }
}
