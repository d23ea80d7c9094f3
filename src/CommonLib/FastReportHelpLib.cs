/*
 * Drives one FastReport report held in m_CurRpt. ProReport loads a template and sets its
 * parameters, Prepare renders it, and the print or export methods output the prepared pages.
 * preparedCount records whether anything has been prepared, so printing can prepare on demand or
 * skip. Calling ProReport then Prepare several times collects every template's pages into one
 * print job.
 */
using System.Collections;
using FastReport;
using FastReport.Export.RichText;

namespace CommonLib
{
    /// <summary>
    /// FastReport 报表：载入模板填参数，准备、打印或导出
    /// </summary>
    public class FastReportHelpLib
    {
        /// <summary>
        /// 当前报表
        /// </summary>
        public Report m_CurRpt = new Report();

        /// <summary>
        /// Counts Prepare calls; ReportToFile resets it to 1, and it is only ever compared with
        /// zero.
        /// </summary>
        private int preparedCount;

        /// <summary>
        /// 载入模板并设置每个参数
        /// </summary>
        public void ProReport(Hashtable parameters, string templatePath)
        {
            m_CurRpt.Load(templatePath);
            foreach (DictionaryEntry p in parameters)
            {
                m_CurRpt.SetParameterValue(p.Key.ToString(), p.Value);
            }
        }

        /// <summary>
        /// 准备当前模板，接在以前准备的页面后面
        /// </summary>
        public void Prepare()
        {
            // Passing true appends the new pages to those already prepared instead of replacing
            // them.
            m_CurRpt.Prepare(true);
            preparedCount++;
        }

        /// <summary>
        /// 在指定打印机上直接打印已准备的页面；没有准备过时不打印
        /// </summary>
        public void PrintPrepare(string printer)
        {
            if (preparedCount == 0) return;
            m_CurRpt.PrintSettings.Printer = printer;
            m_CurRpt.PrintSettings.ShowDialog = false;
            m_CurRpt.PrintPrepared();
        }

        /// <summary>
        /// 准备当前模板并导出到文件；format 为 "WORD" 时导出 Word 文档，其他格式不导出
        /// </summary>
        public void ReportToFile(string file, string format)
        {
            if (format != "WORD") return;
            m_CurRpt.Prepare();
            // Prepare without append replaces earlier pages, so the count restarts at one.
            preparedCount = 1;
            m_CurRpt.Export(new RTFExport(), file);
        }

        /// <summary>
        /// 打印：print 为 true 时直接在指定打印机上打印，为 false 时先弹出打印对话框。还没准备时先准备。
        /// </summary>
        public void PreviewOrPrint(bool print, string printer)
        {
            if (preparedCount == 0) Prepare();
            m_CurRpt.PrintSettings.Printer = printer;
            m_CurRpt.PrintSettings.ShowDialog = !print;
            m_CurRpt.PrintPrepared();
        }
    }
}
