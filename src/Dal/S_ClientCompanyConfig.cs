/*
 * Creates, reads and updates a client's print settings, one row per client keyed by ClientID.
 */
using RalbeDex._0.Model;

namespace RalbeDex._0.Dal
{
    /// <summary>
    /// 客户打印配置，每个客户一行
    /// </summary>
    public class S_ClientCompanyConfig
    {
        /// <summary>
        /// 给新客户建配置行，其余列取表的默认值（随程序发布的模板、内容列和连接符）
        /// </summary>
        public bool InsertClietConfig(int clientId)
        {
            // UpdateClientConfig only changes an existing row, so this insert must run first for a
            // new client.
            return SqlHelper.ExecuteNonQuery("INSERT INTO S_ClientCompanyConfig (ClientID) VALUES (@p0)", clientId) > 0;
        }

        public ClientConfigViewModel GetClientConfig(int clientId)
        {
            // Gives null when the client has no config row.
            return SqlHelper.GetModel<ClientConfigViewModel>("SELECT * FROM S_ClientCompanyConfig WHERE ClientID=@p0", clientId);
        }

        public bool UpdateClientConfig(ClientConfigViewModel vm)
        {
            // Fourteen settings map to @p0 through @p13 and ClientID is @p14; returns false when
            // the client has no row.
            return SqlHelper.ExecuteNonQuery(@"UPDATE S_ClientCompanyConfig SET LinkString=@p0, IsPrintAllCOA=@p1, MergeTypes=@p2, IsUseNewCKDTemplate=@p3,
IsPrintDefault=@p4, CKDTemp=@p5, CKDNewTemp=@p6, ContentColumns=@p7, DeliverCompanyName=@p8, CKDSubTitle=@p9, COASheepTemp=@p10,
COAHorseTemp=@p11, SheepLableTemp=@p12, HorseLableTemp=@p13 WHERE ClientID=@p14",
                vm.LinkString, vm.IsPrintAllCOA, vm.MergeTypes, vm.IsUseNewCKDTemplate, vm.IsPrintDefault, vm.CKDTemp, vm.CKDNewTemp,
                vm.ContentColumns, vm.DeliverCompanyName, vm.CKDSubTitle, vm.COASheepTemp, vm.COAHorseTemp, vm.SheepLableTemp,
                vm.HorseLableTemp, vm.ClientID) > 0;
        }
    }
}
