/*
 * Lays out and prints the rows of a DataGridView through a PrintDocument shown in a print preview
 * dialog. Print opens the preview, which raises BeginPrint to reset the page and row counters and
 * then raises PrintPage once per page. Each page draws the title through the header delegate on
 * the first page only. printGridView then draws a bordered heading row and as many data rows as
 * fit, and the footer delegate draws a rule and a page number. Column widths come from measuring
 * fixed sample strings chosen by the print flag, and the next row to draw is carried between pages
 * in _lastPageRowIndex.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Brivero.Draw
{
    public class DataGridViewPrinter
    {
        /// <summary>
        /// Handlers receive the page being drawn and return a vertical position; when several are
        /// subscribed, only the last one's return value reaches the caller.
        /// </summary>
        public delegate float PrintHeaderFooterEventHandler(PrintPageEventArgs e);

        #region 变量及属性定义
        private DataGridView _gv;
        private PrintDocument _printer;
        /// <summary>
        /// Page number shown in the footer; PrintPage increments it at the start of each page and
        /// BeginPrint resets it to 0, so numbering starts at 1.
        /// </summary>
        private int PageIndex;
        /// <summary>
        /// 打印表头
        /// </summary>
        private string _headerText;
        /// <summary>
        /// 打印表头
        /// </summary>
        public string HeaderText
        {
            get { return _headerText; }
            set { _headerText = value; }
        }
       
        /// <summary>
        /// Multicast delegate that already holds the built-in title handler, so handlers added
        /// through OnPrintHeader run after it rather than replacing it, and the last one's return
        /// value becomes the grid's starting Y.
        /// </summary>
        private PrintHeaderFooterEventHandler _printHeaderHandler;
        public event PrintHeaderFooterEventHandler OnPrintHeader
        {
            add
            {
                _printHeaderHandler += value;
            }
            remove
            {
                _printHeaderHandler -= value;
            }
        }

        /// <summary>
        /// Works like the header chain: the built-in page-number handler runs first, and PrintPage
        /// ignores the returned value.
        /// </summary>
        private PrintHeaderFooterEventHandler _printFooterHandler;
        public event PrintHeaderFooterEventHandler OnPrintFooter
        {
            add
            {
                _printFooterHandler += value;
            }
            remove
            {
                _printFooterHandler -= value;
            }
        }
        private PrintPreviewDialog dlgPrintPreview = new PrintPreviewDialog();
        private PageSetupDialog dlgPageSetup = new PageSetupDialog();
        private Font _printFont;
        /// <summary>
        /// Running Y position on the current page, shared by the header, grid and footer code and
        /// advanced by each drawn row.
        /// </summary>
        private float _printY;
        /// <summary>
        /// Counts pages; only the value 0 makes PrintPage draw the title.
        /// </summary>
        private int _currentPageIndex;
        /// <summary>
        /// Index of the first row to draw on the next page, saved when a row does not fit.
        /// </summary>
        private int _lastPageRowIndex;
        private int _colCountPrint;
        private string _printString = "";
        /// <summary>
        /// Set once the widths are measured and never cleared, so later print runs on the same
        /// instance reuse the widths and do not add the keys to _colWidthList again.
        /// </summary>
        private bool _colWidthFinished = false;
        /// <summary>
        /// Maps a column index to its print width; depending on the flag only indexes 0 to 9, 0 to
        /// 3 or 0 to 7 get entries, and every visible column's Index is looked up here.
        /// </summary>
        private Dictionary<int, float> _colWidthList = new Dictionary<int, float>();
        /// <summary>
        /// Static, so the left edge and the title's Y position are shared by every printer
        /// instance.
        /// </summary>
        public static float cPrintX = 10;
        public static float cPrintY = 20;
        private int _printflag;
        #endregion
        #region 构造函数，构建打印文件
        /// <summary>
        /// Wires both default handlers and the document events; the flag stays 0, which selects the
        /// ten-column width layout.
        /// </summary>
        public DataGridViewPrinter(DataGridView gv)
        {
            this._gv = gv;
            _printHeaderHandler += new PrintHeaderFooterEventHandler(DataGridViewPrinter_OnPrintHeader);
            _printFooterHandler += new PrintHeaderFooterEventHandler(DataGridViewPrinter_OnPrintFooter);
            _printer = new PrintDocument();
            _printer.PrintPage += new PrintPageEventHandler(_printer_PrintPage);
            _printer.BeginPrint += new PrintEventHandler(_printer_BeginPrint);
            dlgPrintPreview.Document = _printer;
        }
        /// <summary>
        /// printflag chooses the column-width layout (see printGridView). The single-argument
        /// constructor leaves it at 0.
        /// </summary>
        public DataGridViewPrinter(DataGridView gv,int printflag)
        {
            // Apart from storing the flag, the setup matches the single-argument constructor.
            _printflag = printflag;
            this._gv = gv;
            _printHeaderHandler += new PrintHeaderFooterEventHandler(DataGridViewPrinter_OnPrintHeader);
            _printFooterHandler += new PrintHeaderFooterEventHandler(DataGridViewPrinter_OnPrintFooter);
            _printer = new PrintDocument();
            _printer.PrintPage += new PrintPageEventHandler(_printer_PrintPage);
            _printer.BeginPrint += new PrintEventHandler(_printer_BeginPrint);
            dlgPrintPreview.Document = _printer;
        }
        #endregion

        #region 系统预定义打印表头和脚注
        /// <summary>
        /// 预定义打印表头
        /// </summary>
        /// <param name="e"></param>
        private float DataGridViewPrinter_OnPrintHeader(PrintPageEventArgs e)
        {
            // The title starts at the fixed cPrintY rather than the top margin, and is centred
            // inside the margins by adding half the unused width to the left margin.
            _printY = cPrintY;
            _printString = _headerText;
            _printFont = new Font("宋体", 18, FontStyle.Bold | FontStyle.Underline);
            e.Graphics.DrawString(_printString, _printFont,
                Brushes.Black, e.MarginBounds.Left + (e.MarginBounds.Width - e.Graphics.MeasureString(_printString, _printFont).Width) * 0.5f, _printY);
            return _printY;
        }
        private float DataGridViewPrinter_OnPrintFooter(PrintPageEventArgs e)
        {
            
            // The rule runs along the bottom margin from the fixed left edge cPrintX, not from the
            // left margin, to the right margin.
            e.Graphics.DrawLine(Pens.Black,
                cPrintX,
                e.MarginBounds.Bottom,
                e.MarginBounds.Right,
                e.MarginBounds.Bottom);
            // PrintPage has already incremented PageIndex for this page, so the first page shows
            // 1.
            _printString = "第" + PageIndex + "页";

            _printFont = _gv.Font;
            // Places the page number one text height below the bottom margin, under the rule,
            // using the grid's font.
            _printY = e.MarginBounds.Bottom + e.Graphics.MeasureString(_printString, _printFont).Height;
            e.Graphics.DrawString(_printString, _printFont,
                Brushes.Black, e.MarginBounds.Left + (e.MarginBounds.Width - e.Graphics.MeasureString(_printString, _printFont).Width) * 0.5f, _printY);
            return _printY;
        }
        #endregion

        #region 系统事件
        /// <summary>
        /// 打印之前发生，开始打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _printer_BeginPrint(object sender, PrintEventArgs e)
        {
            // Resetting here makes every preview or print run start again from the first row and
            // page.
            _currentPageIndex = 0;
            _lastPageRowIndex = 0;
            PageIndex = 0;
        }

        /// <summary>
        /// 打印某一页面时发生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _printer_PrintPage(object sender, PrintPageEventArgs e)
        {
            // Pages after the first start at the top margin; on the first page the title may move
            // this down.
            _printY = e.MarginBounds.Top;
            _printFont = _gv.Font;
            if (_currentPageIndex == 0
                && _printHeaderHandler != null)
            {
                // The header chain's return value replaces the Y position; the built-in handler
                // returns cPrintY, which is the title's top, not its bottom.
                _printY = _printHeaderHandler(e);
                // Leaves a gap of two line heights of the grid font between the title and the
                // heading row.
                _printY += e.Graphics.MeasureString("正", _printFont).Height * 2;
            }
            //打印行列
            PageIndex++;
            // An empty grid still gets its title and footer but no heading row.
            if (_gv.Rows.Count > 0)
            {
                printGridView(e); 
            }
            //打印脚注
            if (_printFooterHandler != null)
            {
                // The footer is drawn on every page, including the last.
                _printFooterHandler(e);
            }
        }
        #endregion

        #region 打印主功能
        /// <summary>
        /// 打印主功能
        /// </summary>
        public void Print()
        {
            // Shows the preview modally; rendering the preview is what raises BeginPrint and
            // PrintPage.
            dlgPrintPreview.ShowDialog();
        }
        #endregion

        #region 打印表格GridView
        /// <summary>
        /// 打印表格
        /// </summary>
        /// <param name="e"></param>
        private void printGridView(PrintPageEventArgs e)
        {
         
            // All grid text uses this 7-point font, and the size of a single glyph serves as the
            // line height and the wrap unit throughout.
            _printFont = new Font("宋体", 7);
            // If not even one line fits below the current Y, the page is counted and nothing of
            // the grid is drawn on it.
            if (_printY + e.Graphics.MeasureString("正", _printFont).Height >= e.MarginBounds.Bottom)
            {
                _currentPageIndex++;
                return;
            }
            //获取列最大宽度
            if (!_colWidthFinished)
            {
                // Each sample string's measured width becomes the width of the column whose index
                // matches its position in the array.
                string[] s1 = new string[] { "姓名姓名姓", "性别", "民族族族", "2000-01-011", "1234567890123456781", "西藏拉萨市北京中路宫前巷56号院18室", "拉萨市公安局城关分局", "2004.10.27-2024.10.261", "", "2012-05-02 16:13:491" };
                string[] s2 = new string[] { "姓名姓名姓", "1234567890123456781", "提示次数0", "西藏拉萨市北京中路宫前巷56号院18室西藏拉萨市北京中路宫前巷56号院18室" };//学历数据
                string[] s3 = new string[] { "姓名姓名姓", "1234567890123456781", "2000-01-011", "1234567890123456781", "1234567890123456781", "西藏拉萨市北京中路宫前巷56号院18室", "考场号0", "考试号0" };//身份验证核对数据
            
                // Flag 0 measures ten samples and flag 1 measures four; any other value measures
                // eight.
                if (_printflag == 0)
                {
                    for (int j = 0; j < 10; j++)
                    {
                        float width = e.Graphics.MeasureString(s1[j], _printFont).Width;
                        _colWidthList.Add(j, width);
                    }

                }
                else if (_printflag == 1)
                {
                    //学历
                    for (int j = 0; j < 4; j++)
                    {
                        float width = e.Graphics.MeasureString(s2[j], _printFont).Width;
                        _colWidthList.Add(j, width);
                       
                    }
                }
                else
                {
                    for (int j = 0; j < 8; j++)
                    {
                        
                        float width = e.Graphics.MeasureString(s3[j], _printFont).Width;
                        _colWidthList.Add(j, width);
                       
                    }
                  
                }
                _colWidthFinished = true;
            }

            //打印表头
            //处理跨行
            int maxLineByRow = 1;//单元格最多行数
            float maxRowHeight = 0f;//行高
            // This local shadows the static field; each row reads the static value again as
            // DataGridViewPrinter.cPrintX to restart at the left edge.
            float cPrintX = DataGridViewPrinter.cPrintX;
            float printY = _printY;
            foreach (DataGridViewColumn col in _gv.Columns)
            {
                if (col.Visible)
                {
                    _printString = col.HeaderText;
                    printY = _printY;
                    float testWidth = e.Graphics.MeasureString(_printString, _printFont).Width;

                    // A heading wider than its column is split into chunks of a fixed character
                    // count, drawn one under another.
                    if (testWidth > _colWidthList[col.Index])
                    {
                        //如果内容长度大于列定义的最大长度，则需要根据列宽进行换行处理
                        int currentColLines = 0;//当前列行数计数
                        // Characters per line is the column width divided by one glyph width,
                        // rounded down. For example, a 60-unit column with 10-unit glyphs gives 6,
                        // so a 14-character heading prints as 6, 6 and 2 characters on three
                        // lines.
                        int len = (int)Math.Floor(_colWidthList[col.Index] / e.Graphics.MeasureString("正", _printFont).Width);
                        // Clamped to at least 1 so that a column narrower than one glyph still
                        // consumes text and the loop ends.
                        len = len == 0 ? 1 : len;
                        while (_printString.Length > 0)
                        {
                            currentColLines++;
                            // Takes the next len characters, or the rest if fewer remain; the
                            // following line removes them, so the loop stops once the string is
                            // empty.
                            string iter = _printString.Substring(0, len > _printString.Length ? _printString.Length : len);

                            _printString = _printString.Substring(iter.Length);

                            e.Graphics.DrawString(iter, _printFont,
                                Brushes.Black, cPrintX, printY);
                            printY = printY + e.Graphics.MeasureString("正", _printFont).Height;
                        }
                        //判断最大行数
                        maxLineByRow = currentColLines > maxLineByRow ? currentColLines : maxLineByRow;
                        cPrintX = cPrintX + _colWidthList[col.Index];
                    }
                    else
                    {
                        e.Graphics.DrawString(_printString, _printFont,
                            Brushes.Black, cPrintX, printY);
                        cPrintX = cPrintX + _colWidthList[col.Index];
                    }
                }
            }
            {
                //绘制表头边框
                //如果存在跨行1行的要求，让行高扩大
                maxRowHeight = e.Graphics.MeasureString("正", _printFont).Height * maxLineByRow;
                // Border pass: after all headings are drawn, one rectangle is drawn per visible
                // column, each as tall as the heading that wrapped to the most lines.
                cPrintX = DataGridViewPrinter.cPrintX;
                printY = _printY;
                foreach (DataGridViewColumn col in _gv.Columns)
                {
                    if (col.Visible)
                    {
                        // The boxes start 2 units above the text Y so that the text sits inside
                        // the border.
                        e.Graphics.DrawRectangle(Pens.Black,
                          cPrintX, printY - 2, _colWidthList[col.Index], maxRowHeight);
                        cPrintX = cPrintX + _colWidthList[col.Index];
                    }
                }

                // Only now does the shared Y move past the heading row; the text passes above drew
                // from their own printY copies.
                _printY += maxRowHeight;
            }

            //打印数据行
            for (int i = _lastPageRowIndex; i < _gv.Rows.Count; i++)
            {
                // Each data row starts at the left edge with its line count and image height
                // reset, so a row's height depends only on its own cells.
                cPrintX = DataGridViewPrinter.cPrintX;
                //计算行高
                //处理跨行
                maxLineByRow = 1;//单元格最多行数
                maxRowHeight = 0f;//行高
                // Height of the tallest image in this row, as an image height, compared with the
                // text height after the cells.
                int tmpMaxRowHeight = 0;
      
                foreach (DataGridViewColumn col in _gv.Columns)
                {
                    if (col.Visible)
                    {
                        printY = _printY;
                        //入口
                        DataGridViewRow row = _gv.Rows[i];
                        // The grid's blank new-row placeholder gets no text, but the border pass
                        // below still draws its boxes.
                        if (!row.IsNewRow)
                        {
                            //如果是图片cell则绘制图片
                            if (col is DataGridViewImageColumn)
                            {
                                // Image cells are drawn at their own size from the cell's top-left
                                // corner; a null value leaves the cell empty but still advances X.
                                Image bitmap = (Image)row.Cells[col.Index].Value;
                                if (bitmap != null)
                                {
                                    e.Graphics.DrawImage(bitmap, cPrintX, printY);
                                    tmpMaxRowHeight = bitmap.Height > tmpMaxRowHeight ? bitmap.Height : tmpMaxRowHeight;
                                }
                                cPrintX = cPrintX + _colWidthList[col.Index];
                            }
                            else
                            {
                                // Values of non-image cells are printed through ToString.
                                _printString = row.Cells[col.Index].Value.ToString();
                                float testWidth = e.Graphics.MeasureString(_printString, _printFont).Width;
                                if (testWidth > _colWidthList[col.Index])
                                {
                                    //如果内容长度大于列定义的最大长度，则需要根据列宽进行换行处理
                                    int currentColLines = 0;//当前列行数计数
                                    // Uses the same wrap rule as the headings, measuring a
                                    // different glyph for the chunk width.
                                    int len = (int)Math.Floor(_colWidthList[col.Index] / e.Graphics.MeasureString("是", _printFont).Width);
                                    len = len == 0 ? 1 : len;
                                    while (_printString.Length > 0)
                                    {
                                        currentColLines++;
                                        string iter = _printString.Substring(0, len > _printString.Length ? _printString.Length : len);
                                        //解决最后一行可能出现无法写入的情况(超出打印范围啦)
                                        if (printY + e.Graphics.MeasureString("正", _printFont).Height > e.MarginBounds.Bottom)
                                        {
                                            // When a line would cross the bottom margin, the
                                            // partly drawn row is painted over in white from its
                                            // top down to the margin and closed with a line at its
                                            // top edge, so the row reprints whole on the next
                                            // page.
                                            e.Graphics.FillRectangle(Brushes.White, DataGridViewPrinter.cPrintX, _printY, e.MarginBounds.Width, e.MarginBounds.Bottom - _printY);
                                            e.Graphics.DrawLine(Pens.Black,
                                            DataGridViewPrinter.cPrintX,
                                            _printY, e.MarginBounds.Right,
                                            _printY);
                                            // Setting HasMorePages makes the document raise
                                            // PrintPage again; if the row loop finishes without
                                            // setting it, printing ends after this page.
                                            e.HasMorePages = true;    // 表明页已打印完
                                            _currentPageIndex++;
                                            // Saves this row so the next page starts with it,
                                            // after redrawing the heading row.
                                            _lastPageRowIndex = i;
                                            return;       // 表明页已打印完

                                        }


                                        e.Graphics.DrawString(iter, _printFont,
                                            Brushes.Black, cPrintX, printY);
                                        _printString = _printString.Substring(iter.Length);
                                        printY = printY + e.Graphics.MeasureString("正", _printFont).Height;
                                    }
                                    //判断最大行数
                                    maxLineByRow = currentColLines > maxLineByRow ? currentColLines : maxLineByRow;
                                    cPrintX = cPrintX + _colWidthList[col.Index];
                                }
                                else
                                {

                                    //解决最后一行可能出现无法写入的情况(超出打印范围啦)
                                    if (printY + e.Graphics.MeasureString("正", _printFont).Height > e.MarginBounds.Bottom)
                                    {
                                        // Same page-break handling as the wrapped case, applied to
                                        // a cell that fits on one line.
                                        e.Graphics.FillRectangle(Brushes.White, DataGridViewPrinter.cPrintX, _printY, e.MarginBounds.Width, e.MarginBounds.Bottom - _printY);
                                        e.Graphics.DrawLine(Pens.Black,
                                        DataGridViewPrinter.cPrintX,
                                        _printY, e.MarginBounds.Right,
                                        _printY);
                                        e.HasMorePages = true;    // 表明页已打印完
                                        _currentPageIndex++;
                                        _lastPageRowIndex = i;
                                        return;       // 表明页已打印完

                                    }

                                    e.Graphics.DrawString(_printString, _printFont,
                                        Brushes.Black, cPrintX, printY);
                                    cPrintX = cPrintX + _colWidthList[col.Index];
                                }
                            } 
                        }
                    }
                }

                 // Row height is the wrapped line count times one line height, raised to the
                 // tallest image if that is taller. For example, three lines of 10 units give 30,
                 // and a 45-pixel image in the row raises it to 45.
                 maxRowHeight = e.Graphics.MeasureString("正", _printFont).Height * maxLineByRow;
                        maxRowHeight = maxRowHeight > tmpMaxRowHeight ? maxRowHeight : tmpMaxRowHeight;
                {
                    cPrintX = DataGridViewPrinter.cPrintX;
                    printY = _printY;
                    foreach (DataGridViewColumn col in _gv.Columns)
                    {
                        if (col.Visible)
                        {
                        
                            // Row borders are drawn after the cells and match the heading row's
                            // boxes column for column.
                            e.Graphics.DrawRectangle(Pens.Black,
                                 cPrintX, printY - 2, _colWidthList[col.Index], maxRowHeight);
                                   
                            cPrintX = cPrintX + _colWidthList[col.Index];
                        }
                    }
                    // Advancing the shared Y here moves the next row down and is what the
                    // page-break tests compare against the bottom margin.
                    _printY += maxRowHeight;
                }

            }
        }

        #endregion
    }
}
