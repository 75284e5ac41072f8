/*
 * Prints the selected rows of a DataGridView as a boxed table, shown through a PrintPreviewDialog
 * bound to a PrintDocument. BeginPrint resets the page counter and the row cursor. Each PrintPage
 * call then draws a centred title on page 1 only, the table through printGridView, and a page
 * number below the bottom margin. The handlers share _printY as the vertical cursor,
 * _currentPageIndex as the page count and _lastPageRowIndex as the selected row where the next
 * page resumes. Column widths come from measuring fixed template strings chosen by _printflag, not
 * from the grid, and are measured once per instance the first time a table is drawn.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing;


namespace Brivero.Draw 
{ 
    public class SelectPrinter 
    { 
        /// <summary>
        /// Handlers receive the page being drawn and return the y position they ended at; when
        /// several handlers are subscribed, invoking the event yields the value of the last one.
        /// </summary>
        public delegate float PrintHeaderFooterEventHandler(PrintPageEventArgs e); 

        /// <summary>
        /// Static, so every instance shares them: cPrintX is the left edge of the table and of the
        /// footer rule, and cPrintY is the y of the first-page title.
        /// </summary>
        public static float cPrintX=10, cPrintY=20;

        private DataGridView _gv;  // DataGridView
        private PrintDocument _printer;  // 打印描述类

        /// <summary>
        /// Vertical drawing cursor shared by the header, table and footer handlers; it is reset to
        /// the top margin at the start of each page and printGridView advances it one table row at
        /// a time.
        /// </summary>
        private float _printY;  

        //打印用的字体
        private Font _printFont;

        // 当前正在处理的页
        private int _currentPageIndex = 1;

        /// <summary>
        /// Title drawn centred at the top of page 1 only; neither constructor sets it.
        /// </summary>
        private String _headerText;
        public String HeaderText {
            get { return _headerText;}
            set { _headerText = value;}
        }

        /*
         * 1、打印正常页（打印要打印的行数）
         *   1.1*行数大于dgv总行数（不用打印了）
         *   1.2*页面埋满，记住当前行数继续分配新的纸，继续打印
         * 2、上一页有残留的行（从纸新页面的顶端开始打印）
         *   2.1*从起始行到结束，继续打印
         *   2.2*打印到页面埋满为止，分配新的页，继续打印
         */

         //*上一页打印到那些行了
         private int _lastPageRowIndex=0;

        //用于打印的字符串
        private String _printString = "";

        //定义事件
        public event PrintHeaderFooterEventHandler OnPrintHeader;
        public event PrintHeaderFooterEventHandler OnPrintFooter;

        /// <summary>
        /// Bound to _printer in the constructors, so showing it renders pages through
        /// _printer_PrintPage.
        /// </summary>
        private PrintPreviewDialog dlgPrintPreview = new PrintPreviewDialog();

        //盛放每个表头的宽度
        Dictionary<int, float> _colWidthList=new Dictionary<int, float>();

        private int _colCountPrint = 0;

        //列宽是否已经计算完成
        private bool _colWidthFinished=false;

        /// <summary>
        /// Selects the template set used for column widths; the one-argument constructor leaves it
        /// at its default of 0.
        /// </summary>
        private int _printflag;
        

        /// <summary>
        /// Subscribes the built-in header and footer handlers and wires page rendering; with this
        /// constructor _printflag stays 0, so the layout uses ten column widths.
        /// </summary>
        public SelectPrinter(DataGridView gv) 
        { 
            _gv = gv; 
            // 添加页眉及页脚的处理事件 
            OnPrintHeader += new SelectPrinter.PrintHeaderFooterEventHandler(SelectPrinter_OnPrintHeader); 
            OnPrintFooter += new SelectPrinter.PrintHeaderFooterEventHandler(SelectPrinter_OnPrintFooter); 

                _printer = new PrintDocument();
                _printer.PrintPage += new PrintPageEventHandler(_printer_PrintPage);
                _printer.BeginPrint += new PrintEventHandler(_printer_BeginPrint);
                dlgPrintPreview.Document = _printer;
        }

        /// <summary>
        /// With printflag 0 the layout has ten sampled columns, with 1 it has four, and any other
        /// value gives eight.
        /// </summary>
        public SelectPrinter(DataGridView gv, int printflag)
        {
            // Read only when widths are first measured, and those widths are cached, so a
            // different layout needs a new instance.
            _printflag = printflag;
            _gv = gv;
            // 添加页眉及页脚的处理事件 
            OnPrintHeader += new SelectPrinter.PrintHeaderFooterEventHandler(SelectPrinter_OnPrintHeader);
            OnPrintFooter += new SelectPrinter.PrintHeaderFooterEventHandler(SelectPrinter_OnPrintFooter);

            _printer = new PrintDocument();
            _printer.PrintPage += new PrintPageEventHandler(_printer_PrintPage);
            _printer.BeginPrint += new PrintEventHandler(_printer_BeginPrint);
            dlgPrintPreview.Document = _printer;
        }

        /// <summary>
        /// Draws _headerText in an 18-point bold underlined font, centred between the margins at y
        /// = cPrintY, and returns that y. For example, a left margin of 100, a margin width of 650
        /// and a measured title width of 250 give x = 100 + (650 - 250) * 0.5 = 300.
        /// </summary>
        private float SelectPrinter_OnPrintHeader(PrintPageEventArgs e)
        {
            // 在当前页输出页眉
            _printY = cPrintY;
            _printString = _headerText;
            _printFont = new Font("宋体", 18, FontStyle.Bold | FontStyle.Underline);

            e.Graphics.DrawString(_printString, _printFont, Brushes.Black,
                e.MarginBounds.Left + (e.MarginBounds.Width - e.Graphics.MeasureString(_printString, _printFont).Width) * .5f, _printY);

            return _printY;
        }

        /// <summary>
        /// Draws a rule along the bottom margin and the page number below it, centred like the
        /// title; it runs after the table, so e.HasMorePages already tells whether this page ended
        /// on a break.
        /// </summary>
        private float SelectPrinter_OnPrintFooter(PrintPageEventArgs e)
        {
            //在当前页输出页脚
            e.Graphics.DrawLine(Pens.Black, cPrintX, e.MarginBounds.Bottom, e.MarginBounds.Right, e.MarginBounds.Bottom);

            // _currentPageIndex has already been advanced when the page breaks, so this page's own
            // number is one less then.
            _printString = "第" + (e.HasMorePages ? _currentPageIndex - 1 : _currentPageIndex).ToString() + "页";
            _printFont = _gv.Font;

            // Placing the text at Bottom plus its own height leaves one line of space between the
            // rule and the number.
            _printY = e.MarginBounds.Bottom + e.Graphics.MeasureString(_printString, _printFont).Height;

            e.Graphics.DrawString(_printString, _printFont, Brushes.Black, 
                e.MarginBounds.Left + (e.MarginBounds.Width - e.Graphics.MeasureString(_printString, _printFont).Width) * .5f, _printY);
            return _printY;
        }

        // Each rendering, preview or print, starts at the first selected row on page 1.
        private void _printer_BeginPrint(object sender, PrintEventArgs e)
        {
            // Without this reset, a second preview or print would start at the page and row where
            // the previous rendering stopped.
            _currentPageIndex = 1;
            _lastPageRowIndex = 0;
        }

        //定义打印页面的事件处理

        private void _printer_PrintPage(object sender, PrintPageEventArgs e)
        {
            // 取个辅助变量 
            _printY = e.MarginBounds.Top;
            // The grid's own font only sizes the gap after the title; printGridView switches to
            // its own font.
            _printFont = _gv.Font; 


            // Later pages have no title and start the table at the top margin.
            if (_currentPageIndex == 1 && OnPrintHeader != null)
            {

                _printY = OnPrintHeader(e);
                // Two lines of the grid font separate the title from the table.
                _printY += e.Graphics.MeasureString("正", _printFont).Height * 2;
            }

            // With an empty grid, only the title and the footer are printed.
            if (_gv.Rows.Count > 0)
            {
                printGridView(e); 
            }

            if (OnPrintFooter != null) 
            { 
            // Runs on every page, including one that ended on a break.
            OnPrintFooter(e); 
            }

        }

        public void Print()
        {
            // Modal; printing is started from the preview dialog, and each rendering goes through
            // BeginPrint and then through PrintPage once per page.
            dlgPrintPreview.ShowDialog();
        }


        /// <summary>
        /// 这是一个比较关键的方法, 所有数据的打印都是由这个方法完成的.
        /// 另外在这个方法中还有一部分代码是判断分页的(更确切的是判断当前处理的数据空间是否已经到当前页面的底部了).
        /// </summary>
        private void printGridView(PrintPageEventArgs e)
        {
            // The table always uses a 7-point font, whatever the grid's font is; every width and
            // line height below is measured with it.
            _printFont = new Font("宋体", 7, FontStyle.Regular); 


            //若打印的位置大于页面能显示的文字的板块了
                if(_printY + e.Graphics.MeasureString("正", _printFont).Height >= e.MarginBounds.Bottom )
            {
                // Not even one line fits below the cursor, so this page gets no table and the
                // whole table, column headings included, starts on the next page.
                e.HasMorePages = true;
                _currentPageIndex++;
                return;
            }

            // Widths are keyed 0, 1, 2 and so on in template order and are never recomputed; each
            // visible column is looked up by its Index, so every visible column's Index has to be
            // below the number of widths stored (10, 4 or 8).
            if (!_colWidthFinished)
            {
                // Template strings whose measured widths become the column widths; nothing from
                // the grid is measured for this.
                String[] s2 = { "姓名姓名姓", "1234567890123456781", "提示次数0", "西藏拉萨市北京中路宫前巷56号院18室西藏拉萨市北京中路宫前巷56号院18室" };
                String[] s1 = { "姓名姓名姓", "性别", "民族族族", "2000-01-011", "1234567890123456781", "西藏拉萨市北京中路宫前巷56号院18室", "拉萨市公安局城关分局", "2004.10.27-2024.10.261", "", "2012-05-02 16:13:491" };
                String[] s3 = { "姓名姓名姓", "1234567890123456781", "2000-01-011", "1234567890123456781", "1234567890123456781", "西藏拉萨市北京中路宫前巷56号院18室", "考场号0", "考试号0" };

                if (_printflag == 0)
                {
                    for (int i = 0; i < 10; i++)
                    {
                        float width = e.Graphics.MeasureString(s1[i], _printFont).Width;             
                        _colWidthList.Add(i,width);//0允许显示10列
                    }
                }
                
                else if (_printflag == 1)
                {
                    for (int i = 0; i < 4; i++)
                    {

                        float width = e.Graphics.MeasureString(s2[i], _printFont).Width;
                        _colWidthList.Add(i, width);
                    }
                }

                else 
                {
                    for (int i = 0; i < 8; i++)
                    {
                        float width = e.Graphics.MeasureString(s3[i], _printFont).Width;
                        _colWidthList.Add(i, width);
                    }
                }


                _colWidthFinished = true;
            }                    

            //进行打印是定位用
            float printX= cPrintX;
            float printY = _printY;

            //根据列宽计算对应单元格里的内容需要占用的行数最大值, 从1开始计算
            int maxLines = 1;


            //遍历当前的表的所有列
            foreach (DataGridViewColumn col in _gv.Columns)
            {
                //如果当前列是被显示的
                if (col.Visible)
                {
                    //打印字符串设置为当前列的列头
                    _printString = col.HeaderText;


                    //若宽度大于了当前列的宽度， 则打印行要变为多行
                    printY = _printY;
                    
                    // A heading wider than its column is split into chunks of len characters, one
                    // per line; maxLines keeps the tallest heading so that every heading box gets
                    // that height.
                    if (e.Graphics.MeasureString(_printString, _printFont).Width > _colWidthList[col.Index])
                    {
                        int lines = 0;
                        // len is how many characters fit across the column, based on the width of
                        // one full-width glyph, so narrow characters wrap at the same count.
                        // Example: a column width of 60 and a glyph width of 10 give len 6, and a
                        // 14-character heading prints as 6, 6 and 2 characters on three lines.
                        int len = (int)Math.Floor(_colWidthList[col.Index] / e.Graphics.MeasureString("正", _printFont).Width);
                        
                        // A column narrower than one glyph would give len 0, and the loop would
                        // never shorten the string; forcing 1 prints one character per line.
                        if (len == 0) len = 1;
                        while (_printString.Length > 0)
                        {
                            lines++;

                            // The last chunk takes whatever is left when fewer than len characters
                            // remain.
                            string s =_printString.Substring(0, len > _printString.Length ? _printString.Length : len); 

                            e.Graphics.DrawString(s, _printFont, Brushes.Black, printX, printY);

                            _printString = _printString.Substring(s.Length);

                            //向下累积
                            printY = printY + e.Graphics.MeasureString("正", _printFont).Height;
                        } 


                        if (lines > maxLines) maxLines = lines;//每次要选取这次打印的行数最大的单元格
                        // Columns advance by the template width whether or not the text wrapped,
                        // so headings and cells stay aligned.
                        printX = printX + _colWidthList[col.Index];
                    }
                    else
                    {
                        e.Graphics.DrawString(_printString, _printFont, Brushes.Black, printX, printY);
                       
                        printX = printX + _colWidthList[col.Index];
                    }
                }
            }

            // The heading row is as tall as the tallest wrapped heading; with maxLines 3 it is
            // three line heights.
            float headHeight = e.Graphics.MeasureString("正", _printFont).Height * maxLines;

            //打印表头
            float frameX = cPrintX;
            foreach (DataGridViewColumn col in _gv.Columns)
            {
                if (col.Visible)
                {
                    // Boxes are drawn only after all headings, because their height is known only
                    // then; they start 2 units above the text so the rule clears the first line.
                    e.Graphics.DrawRectangle(Pens.Black, frameX, _printY - 2, _colWidthList[col.Index], headHeight);

                    frameX = frameX + _colWidthList[col.Index];  
                }
            }

            // Data rows start directly below the heading boxes.
            _printY = _printY + headHeight ;

            //上一页打印的记录到了第_lastPageRowIndex后面再打印
            for (int i = _lastPageRowIndex; i < _gv.SelectedRows.Count; i++)
            {

                //遍历前初始化
                printX = cPrintX;

                // Reset for each row, so a row's height comes only from its own cells.
                maxLines = 1;

                //本行图片的最大高度
                int imageHeight = 0;

                //重新选择一行来打印
                foreach (DataGridViewColumn col in _gv.Columns)
                {
                    //如果当前列是被显示的，将这一列写出到_printString等待输出
                    if (col.Visible)
                    {
                        // Every cell of the row starts at the row's top; wrapped cells grow
                        // downward from there.
                        printY = _printY;
                        DataGridViewRow Row = _gv.SelectedRows[i];
                        //如果当前行不是新行
                        if (!Row.IsNewRow)
                        {
                            //判断本单元格属性是否是图片 
                            if (col is DataGridViewImageColumn)
                            {
                                // Image cells are drawn at the image's own size from the cell's
                                // corner and never trigger a page break; a null image leaves the
                                // cell empty but still advances x.
                                Image MyImage = (Image)Row.Cells[col.Index].Value; 

                                if (MyImage != null)
                                {
                                    e.Graphics.DrawImage(MyImage, printX, printY);

                                    // Tracks the tallest image in the row, which can make the row
                                    // taller than its text.
                                    imageHeight = MyImage.Height > imageHeight ? MyImage.Height : imageHeight;
                                }

                                 printX = printX + _colWidthList[col.Index];

                            }

                            //若不是图片， 则为文字， 输出成文字
                            else
                            {
                                // Text cells print the ToString result of the cell value.
                                _printString = Row.Cells[col.Index].Value.ToString();

                                //判断字符长度是否大于列宽度
                                if (e.Graphics.MeasureString(_printString, _printFont).Width > _colWidthList[col.Index])
                                {
                                    int lines = 0;

                                    //计算在当前字体下需要输出的字母个数
                                    int len = (int)Math.Floor(_colWidthList[col.Index] / e.Graphics.MeasureString("是", _printFont).Width);
                                    // Same chunking as the headings, except that the chunk width
                                    // is measured on a different full-width glyph.
                                    if (len == 0) len = 1;

                                    //逐段打印
                                    while (_printString.Length > 0)
                                    {
                                        lines++;

                                        //如果Y方向越界了, 说明本页已经打印不下了, 需要分配下一页
                                        if ( printY +e.Graphics.MeasureString("正", _printFont).Height  > e.MarginBounds.Bottom )
                                        {
                                            //补足一定的行
                                            e.Graphics.FillRectangle(Brushes.White, cPrintX, _printY, e.MarginBounds.Width, e.MarginBounds.Bottom - _printY);
                                            // A chunk that would cross the bottom margin ends the
                                            // page: the white fill erases every cell of row i
                                            // already drawn on this page, and the line closes the
                                            // table at that row's top, so row i is printed whole
                                            // on the next page.
                                            e.Graphics.DrawLine(Pens.Black, cPrintX, _printY, e.MarginBounds.Right, _printY);
                                            e.HasMorePages = true;
                                            // The saved index makes the next page's loop start
                                            // again at this same row, after a fresh heading row.
                                            _currentPageIndex++;

                                            //保存本页打印到的行的位置
                                            _lastPageRowIndex = i;
                                            //分配一下就继续打印就可以了，[主要是防止打印报表出现异常]
                                             return;

                                        }

                                        String s = _printString.Substring(0, len > _printString.Length ? _printString.Length : len);
                                        e.Graphics.DrawString(s, _printFont, Brushes.Black, printX, printY);

                                       _printString = _printString.Substring(s.Length);

                                        //向下打印
                                        printY = printY + e.Graphics.MeasureString("正", _printFont).Height;
                                    }

                                    //选取最大的行数作为每行打印所需要的行数
                                    maxLines = lines > maxLines ? lines : maxLines;

                                    printX = printX + _colWidthList[col.Index];
                                }

                                //若没有越界， 则工作正常进行
                                else
                                {
                                    //判断如果下一行越界, 则分页处理
                                    if (printY + e.Graphics.MeasureString("正", _printFont).Height  > e.MarginBounds.Bottom )
                                    {
                                        //解决打印边缘出现重影问题
                                        e.Graphics.FillRectangle(Brushes.White, cPrintX, _printY, e.MarginBounds.Width, e.MarginBounds.Bottom - _printY);
                                        // A single-line cell gets the same check before it is
                                        // drawn, so the break happens at the first cell whose line
                                        // would cross the margin.
                                        e.Graphics.DrawLine(Pens.Black, cPrintX, _printY, e.MarginBounds.Right, _printY);
                                        e.HasMorePages = true;
                                        _currentPageIndex++;

                                        //保存本页打印到的行的位置
                                        _lastPageRowIndex = i;
                                        //分配一下就继续打印就可以了，[主要是防止打印报表出现异常]
                                        return;
                                    }

                                    e.Graphics.DrawString(_printString, _printFont, Brushes.Black, printX, printY);

                                    printX = printX + _colWidthList[col.Index];
                                }
                            }
                        }
                    }
                }


                //计算这次打印用的行的高度
                float RowHeight = e.Graphics.MeasureString("正", _printFont).Height * maxLines;

               //图片的高度与文字的高度哪一个大选择哪一个-----这些高度作为画线的标准
                RowHeight = RowHeight > imageHeight ? RowHeight : imageHeight;

                // Boxes wait until every cell is drawn, because the row height is the larger of
                // text lines times line height and the tallest image. For example, maxLines 2 with
                // a line height of 12 gives 24, unless a 40-high image makes it 40.
                printX = cPrintX;

                foreach (DataGridViewColumn col in _gv.Columns)
                {
                    if (col.Visible)
                    { 
                        // Like the heading boxes, each box starts 2 units above the row's top, so
                        // the bottom edge of one row meets the top edge of the next.
                        e.Graphics.DrawRectangle(Pens.Black, printX, _printY - 2, _colWidthList[col.Index], RowHeight);

                        // After the boxes, _printY moves down by RowHeight so that the next
                        // selected row starts directly below this one.
                        printX = printX + _colWidthList[col.Index];
                    }
                }

                //关键：用单元格里的内容的最大行数占用的高度作为行的高度
                _printY = RowHeight + _printY;
                
            }//打印end  
        } 


       
    } 
}
