/*
 * Fills a Word template through COM interop. CreateOneDocument starts Word and creates the
 * document. After that, each GoToBookMark is followed by InsertText to replace that bookmark's
 * text. SaveAs writes the file, and Close discards the open document and quits Word. currentRange
 * carries the bookmark position from GoToBookMark to InsertText.
 */
using System.Reflection;
using Word = Microsoft.Office.Interop.Word;

namespace CommonLib
{
    /// <summary>
    /// 用 Word 按模板生成文档：定位书签写文字，另存为文件
    /// </summary>
    public class WordHelper
    {
        private Word.ApplicationClass wordApp;
        private Word.Range currentRange;

        /// <summary>
        /// 当前文档
        /// </summary>
        public Word._Document WordDocument { get; private set; }

        /// <summary>
        /// 启动 Word 并按模板新建一个文档
        /// </summary>
        public void CreateOneDocument(object template, object newTemplate, object docType, object visible)
        {
            wordApp = new Word.ApplicationClass();
            WordDocument = wordApp.Documents.Add(ref template, ref newTemplate, ref docType, ref visible);
        }

        /// <summary>
        /// 定位到书签；书签不存在时返回 false
        /// </summary>
        public bool GoToBookMark(string bookMarkName)
        {
            // Cleared first so that after a failed lookup InsertText does nothing instead of
            // writing at the previous bookmark.
            currentRange = null;
            if (!WordDocument.Bookmarks.Exists(bookMarkName)) return false;
            object name = bookMarkName;
            currentRange = WordDocument.Bookmarks.get_Item(ref name).Range;
            return true;
        }

        /// <summary>
        /// 在定位到的书签处写入文字；没有定位到书签时不写
        /// </summary>
        public void InsertText(string text)
        {
            if (currentRange != null) currentRange.Text = text;
        }

        /// <summary>
        /// 另存为文件
        /// </summary>
        public void SaveAs(string fileName)
        {
            object name = fileName;
            WordDocument.SaveAs(ref name);
        }

        /// <summary>
        /// 不保存关闭文档并退出 Word
        /// </summary>
        public void Close()
        {
            object saveChanges = false;
            object missing = Missing.Value;
            // Each step is skipped when its object is null, and both are nulled afterwards, so a
            // second Close, or a Close before CreateOneDocument, does nothing.
            if (WordDocument != null) WordDocument.Close(ref saveChanges);
            if (wordApp != null) wordApp.Quit(ref saveChanges, ref missing, ref missing);
            WordDocument = null;
            wordApp = null;
        }
    }
}
