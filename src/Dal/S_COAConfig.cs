/*
 * Keeps the log of printed COA certificates. GetCOANO derives the next certificate number from the
 * newest row for a client and product type. InserCOA stores a printed certificate with its number,
 * and the per-order methods read or remove every certificate of one order.
 */
using RalbeDex._0.CommonLib;
using System.Collections.Generic;
using System.Linq;

namespace RalbeDex._0.Dal
{
    /// <summary>
    /// COA 证书编号和已打印的证书
    /// </summary>
    public class S_COAConfig
    {
        /// <summary>
        /// 该客户该类型的下一个编号：最近保存的编号末尾数字加一，位数不变，
        /// 例如 "YX0099" 得 "YX0100"；没有保存过时从 "1" 开始
        /// </summary>
        public string GetCOANO(int clientId, ProductionType type)
        {
            // Newest means highest ID; with no row, or a NULL number, last becomes "" and the
            // result is "1".
            string last = (string)SqlHelper.ExecuteScalar("SELECT COANO FROM S_COAConfig WHERE ClientID=@p0 AND ProductionType=@p1 ORDER BY ID DESC LIMIT 1",
                clientId, (int)type) ?? "";
            // Takes the trailing run of digits: "YX0099" gives "0099", while "A9Z" gives ""
            // because its last character is not a digit.
            string digits = new string(last.Reverse().TakeWhile(char.IsDigit).Reverse().ToArray());
            long num = digits.Length == 0 ? 0 : long.Parse(digits);
            // The width pads but never truncates: "0099" becomes "0100" and "999" becomes "1000";
            // with no trailing digits a "1" is appended, as in "A9Z1".
            return last.Substring(0, last.Length - digits.Length) + (num + 1).ToString().PadLeft(digits.Length, '0');
        }

        public bool InserCOA(Model.S_COAConfig model)
        {
            // Nineteen values map in order to @p0 through @p18, using the column names exactly as
            // the table spells them.
            return SqlHelper.ExecuteNonQuery(@"INSERT INTO S_COAConfig (ClientID, COANO, ProductionType, ReportDate, Amount, ClientName, BatchNO, ProductionNanme,
COATitle, ExpireDate, OrderID, ProductionDate, SIze, RedCellCJLStanded, RedCellStanderd, TestResult, TestStanderd, PHStanderd, ProdcutionDes)
VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18)",
                model.ClientID, model.COANO, model.ProductionType, model.ReportDate, model.Amount, model.ClientName, model.BatchNO, model.ProductionNanme,
                model.COATitle, model.ExpireDate, model.OrderID, model.ProductionDate, model.SIze, model.RedCellCJLStanded, model.RedCellStanderd,
                model.TestResult, model.TestStanderd, model.PHStanderd, model.ProdcutionDes) > 0;
        }

        /// <summary>
        /// 该订单已打印的证书，按打印顺序
        /// </summary>
        public List<Model.S_COAConfig> GetCOAByOrderID(string orderId)
        {
            return SqlHelper.GetList<Model.S_COAConfig>("SELECT * FROM S_COAConfig WHERE OrderID=@p0 ORDER BY ID", orderId);
        }

        /// <summary>
        /// 删除该订单的证书记录（COAPrintClass 打印中途失败时）
        /// </summary>
        public bool DeleteCOAByOrderID(string orderId)
        {
            return SqlHelper.ExecuteNonQuery("DELETE FROM S_COAConfig WHERE OrderID=@p0", orderId) > 0;
        }
    }
}
