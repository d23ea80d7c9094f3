// FastReport .NET 导出类（FastReport.Export.ExportBase 及 Word 用的 RTF 导出）的替身。
namespace FastReport.Export
{
    /// <summary>
    /// 导出基类
    /// </summary>
    public abstract class ExportBase
    {
    }
}

namespace FastReport.Export.RichText
{
    /// <summary>
    /// 导出为 Word 能打开的 RTF 文档
    /// </summary>
    public class RTFExport : ExportBase
    {
    }
}
