/*
 * Each call inserts one T_Barcode row and zero-pads the integer SqlHelper.Insert returns to twelve
 * digits, so 42 becomes 000000000042.
 */
namespace RalbeDex._0.Dal
{
    /// <summary>
    /// 条码：每取一次插入一行，自增ID保证不重复
    /// </summary>
    public class T_Barcode
    {
        public static string Getbarcode()
        {
            return SqlHelper.Insert("INSERT INTO T_Barcode (CreateDate) VALUES (NOW())").ToString("D12");
        }
    }
}
