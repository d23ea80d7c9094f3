/*
 * Lists the names of the files directly inside a folder, without their directory part, sorted by
 * name.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RalbeDex._0.CommonLib
{
    /// <summary>
    /// 通用转换
    /// </summary>
    public class ConvertCommonClass
    {
        /// <summary>
        /// 取模板文件夹里的文件名（不含路径），按名称排序
        /// </summary>
        public static List<string> GetPathFile(string dir)
        {
            // Only files directly in dir are returned; files in subfolders are not included.
            return Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n).ToList();
        }
    }
}
