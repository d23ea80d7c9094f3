/*
 * Shows a save dialog seeded with a suggested file name and returns the chosen path.
 */
using System.IO;
using Microsoft.Win32;

namespace CommonLib
{
    /// <summary>
    /// 保存文件对话框
    /// </summary>
    public static class SaveFileExtension
    {
        /// <summary>
        /// 弹出保存对话框，建议文件名为 fileName；返回选定的完整路径，取消时返回空串
        /// </summary>
        public static string GetSaveFileFullName(this string fileName)
        {
            string ext = Path.GetExtension(fileName);
            // For "report.xls" the filter offers *.xls first, then all files; a name without an
            // extension offers only all files.
            var dialog = new SaveFileDialog
            {
                FileName = fileName,
                DefaultExt = ext,
                Filter = string.IsNullOrEmpty(ext) ? "所有文件|*.*" : string.Format("{0} 文件|*{0}|所有文件|*.*", ext)
            };
            return dialog.ShowDialog() == true ? dialog.FileName : "";
        }
    }
}
