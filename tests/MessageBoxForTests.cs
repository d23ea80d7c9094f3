// 仅供测试：打印类调用的 WPF MessageBox.Show 在 .NET 10 上没有，这里记下显示的文字；COAPrintClass 的 using 需要 System.Windows.Forms 命名空间。
using System.Collections.Generic;

namespace System.Windows
{
    public static class MessageBox
    {
        /// <summary>
        /// 显示过的文字
        /// </summary>
        public static readonly List<string> Shown = new List<string>();

        public static void Show(string messageBoxText)
        {
            Shown.Add(messageBoxText);
        }
    }
}

namespace System.Windows.Forms
{
}
