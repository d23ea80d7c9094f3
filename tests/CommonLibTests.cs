/*
 * Checks CommonLib helpers end to end. A two-row DataTable is exported to an .xls file and read
 * back with NPOI, and an export with an empty file name must report failure. A random 5000-byte
 * file is uploaded to the web API named by the WebApiUrl app setting and downloaded again. The COA
 * template folder next to the test binaries is listed. Each temp file gets a fresh GUID name, so
 * repeated or concurrent runs never share a path.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Net.Http;
using CommonLib;
using NPOI.HSSF.UserModel;
using RalbeDex._0.CommonLib;
using Xunit;

namespace RalbeDex.Tests
{
    /// <summary>
    /// CommonLib 的测试：汇总导出、图片上传下载、模板列表
    /// </summary>
    public class CommonLibTests
    {
        /// <summary>
        /// Joins the system temp folder with a GUID in "N" format (32 hex digits, no dashes)
        /// followed by the given extension, such as ".xls".
        /// </summary>
        private static string TempFile(string ext)
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ext);
        }

        [Fact]
        public void SummaryExportReadsBackTitleHeaderAndRows()
        {
            var dt = new DataTable();
            // The five text columns carry the names the exporter reads. Count is typed int so that
            // its cell comes back numeric, which the NumericCellValue check below relies on.
            foreach (var c in new[] { "Client_CName", "Production_CName", "Size", "Unit", "PackUnit" }) dt.Columns.Add(c);
            dt.Columns.Add("Count", typeof(int));
            dt.Rows.Add("蓝海生物", "脱纤维羊血", "100", "ml", "瓶", 7);
            dt.Rows.Add("蓝海生物", "抗凝马血", "50", "ml", "袋", 3);
            string file = TempFile(".xls");

            // Layout being checked: sheet row 0 is a title holding the client name and both dates
            // as yyyy-MM-dd, and row 1 is the headers. Rows 2 and 3 hold the two table rows, so
            // row 4 must not exist.
            Assert.True(new ExprotOrderDetailToExcel(dt, new DateTime(2024, 3, 1), new DateTime(2024, 3, 31)).ExportToExcel(file));

            using (var fs = File.OpenRead(file))
            {
                var sheet = new HSSFWorkbook(fs).GetSheetAt(0);
                string title = sheet.GetRow(0).GetCell(0).StringCellValue;
                Assert.Contains("蓝海生物", title);
                Assert.Contains("2024-03-01", title);
                Assert.Contains("2024-03-31", title);
                // Header columns run from product name at index 0 to count at index 4. The second
                // table row lands in sheet row 3, keeping size "50" and pack unit "袋" as text.
                Assert.Equal("产品名称", sheet.GetRow(1).GetCell(0).StringCellValue);
                Assert.Equal("数量", sheet.GetRow(1).GetCell(4).StringCellValue);
                Assert.Equal("抗凝马血", sheet.GetRow(3).GetCell(0).StringCellValue);
                Assert.Equal("50", sheet.GetRow(3).GetCell(1).StringCellValue);
                Assert.Equal("袋", sheet.GetRow(3).GetCell(3).StringCellValue);
                Assert.Equal(7, sheet.GetRow(2).GetCell(4).NumericCellValue);
                Assert.Null(sheet.GetRow(4));
            }
            File.Delete(file);
        }

        [Fact]
        public void ExportToExcelWithEmptyNameReturnsFalse()
        {
            // An empty target path must make ExportToExcel return false rather than throw, even
            // with an empty table.
            Assert.False(new ExprotOrderDetailToExcel(new DataTable(), DateTime.Today, DateTime.Today).ExportToExcel(""));
        }

        [Fact]
        public void UploadedImageComesBackByteForByte()
        {
            // Needs a web API reachable at the configured WebApiUrl, so this test fails when that
            // service is down.
            string apiUrl = ConfigurationManager.AppSettings["WebApiUrl"];
            string file = TempFile(".jpg");
            // Random(7) is seeded, so the same 5000 bytes are produced on every run.
            var bytes = new byte[5000];
            new Random(7).NextBytes(bytes);
            File.WriteAllBytes(file, bytes);

            // The answer is the stored file name ending in .jpg. TrimStart removes any leading
            // slashes before it becomes the id query parameter of the download URL.
            string answer = WebApiHelper.UploadFilesToRemoteUrl(apiUrl + "/Images/UploadProductionPics", file, null);

            Assert.EndsWith(".jpg", answer);
            using (var client = new HttpClient())
            {
                Assert.Equal(bytes, client.GetByteArrayAsync(apiUrl + "/Images/Get?id=" + answer.TrimStart('/')).Result);
            }
            File.Delete(file);
        }

        [Fact]
        public void GetPathFileListsTemplateFolder()
        {
            // GetPathFile must return the bare file names in this order. The COATemplate folder
            // has to be copied beside the test binaries.
            var names = ConvertCommonClass.GetPathFile(Path.Combine(AppContext.BaseDirectory, "COATemplate"));

            Assert.Equal(new[] { "羊血COA.frx", "马血COA.frx" }, names);
        }
    }
}
