// FastReport .NET 报表引擎（FastReport.Report）的替身：读模板、收参数和数据、准备页面、导出为文本；这里没有打印机，打印只记录。
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using FastReport.Export;

namespace FastReport
{
    /// <summary>
    /// 报表
    /// </summary>
    public class Report
    {
        private string templateName;
        private List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
        private List<KeyValuePair<string, DataTable>> dataSources = new List<KeyValuePair<string, DataTable>>();
        private readonly List<string> preparedPages = new List<string>();

        /// <summary>
        /// 打印设置
        /// </summary>
        public PrintSettings PrintSettings { get; } = new PrintSettings();

        /// <summary>
        /// 载入 .frx 模板；文件不存在或不是合法的 XML 时抛出异常。已准备的页面保留。
        /// </summary>
        public void Load(string fileName)
        {
            // 真引擎在 Windows 上运行，'\' 是目录分隔符
            var root = XDocument.Load(fileName.Replace('\\', Path.DirectorySeparatorChar)).Root;
            if (root == null || root.Name.LocalName != "Report")
                throw new FileLoadException("不是报表模板：" + fileName);
            templateName = Path.GetFileName(fileName.Replace('\\', '/'));
            parameters = new List<KeyValuePair<string, object>>();
            dataSources = new List<KeyValuePair<string, DataTable>>();
        }

        /// <summary>
        /// 设置参数值，同名参数覆盖
        /// </summary>
        public void SetParameterValue(string complexName, object value)
        {
            parameters.RemoveAll(p => p.Key == complexName);
            parameters.Add(new KeyValuePair<string, object>(complexName, value));
        }

        /// <summary>
        /// 注册数据表；表为 null 时不注册
        /// </summary>
        public void RegisterData(DataTable data, string name)
        {
            if (data == null) return;
            dataSources.RemoveAll(d => d.Key == name);
            dataSources.Add(new KeyValuePair<string, DataTable>(name, data));
        }

        /// <summary>
        /// 准备报表，清掉以前准备的页面
        /// </summary>
        public bool Prepare()
        {
            return Prepare(false);
        }

        /// <summary>
        /// 准备报表；append 为 true 时接在以前准备的页面后面
        /// </summary>
        public bool Prepare(bool append)
        {
            if (!append) preparedPages.Clear();
            // Builds one text page per call from the template name, parameters and data, while
            // FastReport lays the template out into as many pages as needed.
            var page = new StringBuilder();
            page.AppendLine("模板: " + templateName);
            foreach (var p in parameters)
                page.AppendLine(p.Key + "=" + p.Value);
            foreach (var d in dataSources)
            {
                page.AppendLine("数据: " + d.Key);
                page.AppendLine(string.Join("\t", d.Value.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));
                foreach (DataRow row in d.Value.Rows)
                    page.AppendLine(string.Join("\t", row.ItemArray));
            }
            preparedPages.Add(page.ToString());
            return true;
        }

        /// <summary>
        /// 打印已准备的页面（这里没有打印机，只记录）
        /// </summary>
        public void PrintPrepared()
        {
            // FastReport sends the pages to the printer named in PrintSettings; this stub only
            // traces.
            Trace.WriteLine(string.Format("打印 {0} 页到 {1}", preparedPages.Count, PrintSettings.Printer));
        }

        /// <summary>
        /// 把已准备的页面导出到文件
        /// </summary>
        public void Export(ExportBase export, string fileName)
        {
            // The export argument is ignored and the pages are written as plain UTF-8 text, unlike
            // FastReport, which writes the format of the export given, RTF for RTFExport.
            var text = new StringBuilder();
            for (int i = 0; i < preparedPages.Count; i++)
            {
                text.AppendLine("=== 第 " + (i + 1) + " 页 ===");
                text.Append(preparedPages[i]);
            }
            File.WriteAllText(fileName, text.ToString(), new UTF8Encoding(false));
        }
    }

    /// <summary>
    /// 打印设置
    /// </summary>
    public class PrintSettings
    {
        /// <summary>
        /// 打印机名称
        /// </summary>
        public string Printer { get; set; }

        /// <summary>
        /// 打印前是否弹出打印对话框
        /// </summary>
        public bool ShowDialog { get; set; } = true;
    }
}
