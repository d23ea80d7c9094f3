/*
 * Builds an .xls workbook in memory from a client's outbound-summary rows and writes it to a file.
 * The constructor only stores the table and the date range. ExportToExcel then lays out one sheet
 * with a title row, a header row and one row per table row. It reports with a bool whether the
 * file was written.
 */
using System;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.Util;

namespace CommonLib
{
    /// <summary>
    /// 把客户一段时间的出库汇总导出为 Excel（.xls）
    /// </summary>
    public class ExprotOrderDetailToExcel
    {
        private readonly DataTable table;
        private readonly DateTime start;
        private readonly DateTime end;

        /// <summary>
        /// table 的列：Client_CName, Production_CName, Size, Unit, PackUnit, Count
        /// </summary>
        public ExprotOrderDetailToExcel(DataTable dt, DateTime start, DateTime end)
        {
            table = dt;
            this.start = start;
            this.end = end;
        }

        /// <summary>
        /// 写出 .xls：标题行（客户名和日期范围）、表头行、每条数据一行；写不成时返回 false
        /// </summary>
        public bool ExportToExcel(string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) return false;
            var workbook = new HSSFWorkbook();
            var sheet = workbook.CreateSheet("出库汇总");
            // The client name in the title comes from the first data row only, so a null or empty
            // table gives a title with an empty name.
            string clientName = table != null && table.Rows.Count > 0 ? table.Rows[0]["Client_CName"].ToString() : "";
            sheet.CreateRow(0).CreateCell(0).SetCellValue(string.Format("{0} {1:yyyy-MM-dd} 至 {2:yyyy-MM-dd} 出库汇总", clientName, start, end));
            // Merges the title across the five header columns (row 0, columns 0 to 4).
            sheet.AddMergedRegion(new CellRangeAddress(0, 0, 0, 4));
            string[] headers = { "产品名称", "规格", "单位", "包装单位", "数量" };
            var header = sheet.CreateRow(1);
            for (int i = 0; i < headers.Length; i++)
            {
                header.CreateCell(i).SetCellValue(headers[i]);
            }
            if (table != null)
            {
                for (int r = 0; r < table.Rows.Count; r++)
                {
                    var dr = table.Rows[r];
                    // Data starts at sheet row 2, after the title and header rows, so table row 0
                    // lands on sheet row 2.
                    var row = sheet.CreateRow(r + 2);
                    row.CreateCell(0).SetCellValue(dr["Production_CName"].ToString());
                    row.CreateCell(1).SetCellValue(dr["Size"].ToString());
                    row.CreateCell(2).SetCellValue(dr["Unit"].ToString());
                    row.CreateCell(3).SetCellValue(dr["PackUnit"].ToString());
                    // A NULL Count leaves the fifth cell out rather than writing 0.
                    if (dr["Count"] != DBNull.Value)
                    {
                        row.CreateCell(4).SetCellValue(Convert.ToDouble(dr["Count"]));
                    }
                }
            }
            // Only the file write is inside the try, so false from here means the file could not
            // be created or written.
            try
            {
                using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    workbook.Write(fs);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
