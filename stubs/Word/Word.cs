// Word 互操作程序集（Microsoft.Office.Interop.Word）的替身：在内存里打开 XHTML 模板，<a name="X"/> 是书签，第一个 <table> 是表格，SaveAs 写成纯文本。
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Word 程序
    /// </summary>
    public class ApplicationClass
    {
        /// <summary>
        /// 打开的文档
        /// </summary>
        public Documents Documents { get; } = new Documents();

        /// <summary>
        /// 退出 Word
        /// </summary>
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
        }
    }

    /// <summary>
    /// 文档集合
    /// </summary>
    public class Documents
    {
        /// <summary>
        /// 按模板新建文档；Template 不是字符串时新建空文档
        /// </summary>
        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            var doc = new Document();
            // Only a-name anchors and the first table of an XHTML file are read, while Word opens
            // real document templates with all their content.
            if (Template is string path)
            {
                // 真 Word 在 Windows 上运行，'\' 是目录分隔符
                var html = XDocument.Load(path.Replace('\\', Path.DirectorySeparatorChar));
                foreach (var a in html.Descendants().Where(e => e.Name.LocalName == "a" && e.Attribute("name") != null))
                    doc.Bookmarks.List.Add(new Bookmark(a.Attribute("name").Value, a.Value));
                var table = html.Descendants().FirstOrDefault(e => e.Name.LocalName == "table");
                if (table != null)
                {
                    var t = new Table();
                    foreach (var tr in table.Descendants().Where(e => e.Name.LocalName == "tr"))
                        t.Rows.List.Add(new Row(t.Rows, tr.Elements().Where(e => e.Name.LocalName == "td" || e.Name.LocalName == "th").Select(c => c.Value.Trim())));
                    doc.Tables.List.Add(t);
                }
            }
            return doc;
        }
    }

    /// <summary>
    /// 文档
    /// </summary>
    public class _Document
    {
        /// <summary>
        /// 书签
        /// </summary>
        public Bookmarks Bookmarks { get; } = new Bookmarks();

        /// <summary>
        /// 表格
        /// </summary>
        public Tables Tables { get; } = new Tables();

        /// <summary>
        /// 另存为纯文本：每个书签一行“名称: 文字”，表格每行一行，单元格以制表符分隔
        /// </summary>
        public void SaveAs(ref object FileName)
        {
            var text = new StringBuilder();
            foreach (var b in Bookmarks.List)
                text.AppendLine(b.Name + ": " + b.Range.Text);
            foreach (var t in Tables.List)
                foreach (var r in t.Rows.List)
                    text.AppendLine(string.Join("\t", r.Cells.Select(c => c.Range.Text)));
            // Writes plain UTF-8 text whatever the file name, whereas Word saves a Word document.
            File.WriteAllText((string)FileName, text.ToString(), new UTF8Encoding(false));
        }

        /// <summary>
        /// 关闭文档
        /// </summary>
        public void Close(ref object SaveChanges)
        {
        }
    }

    /// <summary>
    /// 文档
    /// </summary>
    public class Document : _Document
    {
    }

    /// <summary>
    /// 书签集合
    /// </summary>
    public class Bookmarks
    {
        internal readonly List<Bookmark> List = new List<Bookmark>();

        /// <summary>
        /// 是否有这个书签
        /// </summary>
        public bool Exists(string Name)
        {
            return List.Any(b => b.Name == Name);
        }

        /// <summary>
        /// 按名称取书签；没有时抛出异常
        /// </summary>
        public Bookmark get_Item(ref object Index)
        {
            var name = (string)Index;
            var bookmark = List.FirstOrDefault(b => b.Name == name);
            if (bookmark == null) throw new COMException("集合所要求的成员不存在。");
            return bookmark;
        }
    }

    /// <summary>
    /// 书签
    /// </summary>
    public class Bookmark
    {
        internal Bookmark(string name, string text)
        {
            Name = name;
            Range.Text = text;
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// 书签处的文字
        /// </summary>
        public Range Range { get; } = new Range();
    }

    /// <summary>
    /// 一段文字
    /// </summary>
    public class Range
    {
        /// <summary>
        /// 文字
        /// </summary>
        public string Text { get; set; } = "";
    }

    /// <summary>
    /// 表格集合（从 1 开始）
    /// </summary>
    public class Tables
    {
        internal readonly List<Table> List = new List<Table>();

        /// <summary>
        /// 第 index 个表格
        /// </summary>
        public Table this[int index]
        {
            get
            {
                if (index < 1 || index > List.Count) throw new COMException("集合所要求的成员不存在。");
                return List[index - 1];
            }
        }
    }

    /// <summary>
    /// 表格
    /// </summary>
    public class Table
    {
        internal Table()
        {
            Rows = new Rows();
        }

        /// <summary>
        /// 行
        /// </summary>
        public Rows Rows { get; }

        /// <summary>
        /// 第 row 行第 column 列的单元格（从 1 开始）；表格外抛出异常
        /// </summary>
        public Cell Cell(int Row, int Column)
        {
            if (Row < 1 || Row > Rows.List.Count || Column < 1 || Column > Rows.List[Row - 1].Cells.Count)
                throw new COMException("集合所要求的成员不存在。");
            return Rows.List[Row - 1].Cells[Column - 1];
        }
    }

    /// <summary>
    /// 行集合
    /// </summary>
    public class Rows
    {
        internal readonly List<Row> List = new List<Row>();

        /// <summary>
        /// 行数
        /// </summary>
        public int Count => List.Count;

        /// <summary>
        /// 最后一行
        /// </summary>
        public Row Last => List[List.Count - 1];

        /// <summary>
        /// 在末尾加一个空行，单元格数和最后一行相同
        /// </summary>
        public Row Add(ref object BeforeRow)
        {
            // BeforeRow is ignored and the row always goes last, whereas Word inserts the row
            // before BeforeRow when one is given. A table with no rows gets a row with no cells.
            var row = new Row(this, Enumerable.Repeat("", List.Count == 0 ? 0 : Last.Cells.Count));
            List.Add(row);
            return row;
        }
    }

    /// <summary>
    /// 行
    /// </summary>
    public class Row
    {
        private readonly Rows owner;

        internal Row(Rows owner, IEnumerable<string> texts)
        {
            this.owner = owner;
            Cells = texts.Select(t => new Cell { Range = { Text = t } }).ToList();
        }

        internal List<Cell> Cells { get; }

        /// <summary>
        /// 删除这一行
        /// </summary>
        public void Delete()
        {
            owner.List.Remove(this);
        }
    }

    /// <summary>
    /// 单元格
    /// </summary>
    public class Cell
    {
        /// <summary>
        /// 单元格里的文字
        /// </summary>
        public Range Range { get; } = new Range();
    }
}
