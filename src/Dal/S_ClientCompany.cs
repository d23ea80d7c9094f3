/*
 * Reads and writes client companies. Deletion only sets IsDelete to '1', so GetAll hides deleted
 * companies while GetClient still returns one by its ID.
 */
using System.Collections.Generic;

namespace RalbeDex._0.Dal
{
    /// <summary>
    /// 客户公司；删除只做标记，列表只显示未删除的
    /// </summary>
    public class S_ClientCompany
    {
        public List<Model.S_ClientCompany> GetAll()
        {
            return SqlHelper.GetList<Model.S_ClientCompany>("SELECT * FROM S_ClientCompany WHERE IsDelete='0' ORDER BY ID");
        }

        public Model.S_ClientCompany GetClient(int id)
        {
            return SqlHelper.GetModel<Model.S_ClientCompany>("SELECT * FROM S_ClientCompany WHERE ID=@p0", id);
        }

        /// <summary>
        /// 新增客户，返回新ID
        /// </summary>
        public static int InsertClient(Model.S_ClientCompany client)
        {
            // A null IsDelete is saved as "0"; returns the new auto-increment ID.
            return SqlHelper.Insert("INSERT INTO S_ClientCompany (Client_CName, Client_SName, Client_Addr, Remark, IsDelete) VALUES (@p0, @p1, @p2, @p3, @p4)",
                client.Client_CName, client.Client_SName, client.Client_Addr, client.Remark, client.IsDelete ?? "0");
        }

        public static bool UpdateClient(Model.S_ClientCompany client)
        {
            // IsDelete is not among the updated columns, so this cannot restore a deleted company.
            return SqlHelper.ExecuteNonQuery("UPDATE S_ClientCompany SET Client_CName=@p0, Client_SName=@p1, Client_Addr=@p2, Remark=@p3 WHERE ID=@p4",
                client.Client_CName, client.Client_SName, client.Client_Addr, client.Remark, client.ID) > 0;
        }

        public static bool DeleteClient(Model.S_ClientCompany client)
        {
            // Only the model's ID is used.
            return SqlHelper.ExecuteNonQuery("UPDATE S_ClientCompany SET IsDelete='1' WHERE ID=@p0", client.ID) > 0;
        }
    }
}
