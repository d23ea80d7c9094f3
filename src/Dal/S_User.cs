/*
 * Reads users, checks logins and stores password hashes. HashPwd makes a salted hash for storage,
 * and CheckPwd recomputes it with the stored salt. Query uses CheckPwd to accept or reject an
 * account and password pair.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace RalbeDex._0.Dal
{
    /// <summary>
    /// 用户。密码只存 PBKDF2（SHA256）散列，格式为 Base64(盐):Base64(散列)
    /// </summary>
    public class S_User
    {
        /// <summary>
        /// The iteration count is not stored with the hash, so changing it makes every stored hash
        /// fail CheckPwd.
        /// </summary>
        private const int PwdIterations = 10000;

        public static List<Model.S_User> GetAllUser()
        {
            return SqlHelper.GetList<Model.S_User>("SELECT * FROM S_User ORDER BY ID");
        }

        /// <summary>
        /// 账号和密码都匹配时返回该用户（User_pwd 为存的散列），否则返回 null
        /// </summary>
        public static Model.S_User Query(Model.S_User user)
        {
            Model.S_User model = SqlHelper.GetModel<Model.S_User>("SELECT * FROM S_User WHERE User_Account=@p0", user.User_Account);
            // A missing account and a wrong password both give null.
            return model != null && CheckPwd(user.User_pwd, model.User_pwd) ? model : null;
        }

        /// <summary>
        /// 存 user.User_pwd，它应是 HashPwd 的结果
        /// </summary>
        public static bool ModifyPwd(Model.S_User user)
        {
            return SqlHelper.ExecuteNonQuery("UPDATE S_User SET User_pwd=@p0 WHERE ID=@p1", user.User_pwd, user.ID) > 0;
        }

        /// <summary>
        /// 用新的随机盐算密码散列
        /// </summary>
        public static string HashPwd(string pwd)
        {
            // Fresh 16-byte salt per call, so hashing one password twice gives different strings.
            byte[] salt = new byte[16];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(salt);
            }
            return HashPwd(pwd, salt);
        }

        /// <summary>
        /// 密码与存的散列是否相符
        /// </summary>
        public static bool CheckPwd(string pwd, string storedHash)
        {
            string[] parts = (storedHash ?? "").Split(':');
            // A stored value without exactly one colon, null included, fails; otherwise the hash
            // is recomputed with the stored salt and the full salt:hash strings are compared.
            return parts.Length == 2 && HashPwd(pwd ?? "", Convert.FromBase64String(parts[0])) == storedHash;
        }

        private static string HashPwd(string pwd, byte[] salt)
        {
#pragma warning disable SYSLIB0060
            using (var kdf = new Rfc2898DeriveBytes(pwd, salt, PwdIterations, HashAlgorithmName.SHA256))
#pragma warning restore SYSLIB0060
            {
                // 32 bytes of derived key, so the result is 24 Base64 characters of salt, a colon,
                // then 44 of hash.
                return Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(kdf.GetBytes(32));
            }
        }
    }
}
