/*
 * Drives the grid printers through their print preview and checks how many pages each draws. Each
 * test builds a grid on a shown form, hooks CountPage to the footer event so every drawn page is
 * counted, and calls PreviewPages. PreviewPages runs a timer that closes the modal preview while
 * print() is still blocking, then returns the count. The shared pages field is reset at the start
 * of every preview run.
 */
using System;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using Brivero.Draw;
using Xunit;

public class PrinterTests
{
    /// <summary>
    /// Pages drawn in the current preview run, written by CountPage and read by PreviewPages.
    /// </summary>
    int pages;

    float CountPage(PrintPageEventArgs e)
    {
        pages++;
        // An endless print is cut off here, and the page count shows it.
        e.Cancel = pages > 20;
        return 0;
    }

    /// <summary>
    /// The form is shown so the grid gets a handle and a layout before a printer measures it.
    /// </summary>
    static DataGridView ShownGrid(int rows, string photo = "")
    {
        DataGridView grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
        foreach (string title in "姓名 性别 民族 出生日期 身份证号 住址 签发机关 有效期限 照片 刷卡时间".Split(' '))
            grid.Columns.Add(title, title);
        for (int i = 0; i < rows; i++)
            grid.Rows.Add("张三", "男", "汉", "1985-03-12", "110101198503120011", "北京市东城区", "东城分局", "2015.06.01-2035.06.01", photo, "2026-12-13 09:15:02");
        Form form = new Form();
        form.Controls.Add(grid);
        form.Show();
        return grid;
    }

    /// <summary>
    /// Opens the print preview, closes it once its pages are drawn, and gives the number of pages.
    /// A print that fails draws no page and shows an error box; both are closed after 5 s.
    /// </summary>
    int PreviewPages(Action print)
    {
        pages = 0;
        int ticks = 0;
        // Ticks every 200 ms; once a page is counted, or after 25 ticks (5 s) with none, every
        // modal form is closed, which ends the blocking print() call.
        Timer timer = new Timer { Interval = 200 };
        timer.Tick += delegate
        {
            if (pages > 0 || ++ticks > 25)
                foreach (Form dialog in Application.OpenForms.OfType<Form>().Where(f => f.Modal).ToList())
                    dialog.Close();
        };
        timer.Start();
        // Blocks inside the preview's modal loop, where the timer keeps ticking.
        print();
        timer.Stop();
        return pages;
    }

    [Fact]
    public void GridPrinterBreaksPagesOnlyWhenRowsDoNotFit()
    {
        DataGridViewPrinter few = new DataGridViewPrinter(ShownGrid(3)) { HeaderText = "刷卡记录" };
        few.OnPrintFooter += CountPage;
        // Three rows fit on one page, while the 100-row grid needs exactly two.
        Assert.Equal(1, PreviewPages(few.Print));
        DataGridViewPrinter many = new DataGridViewPrinter(ShownGrid(100)) { HeaderText = "刷卡记录" };
        many.OnPrintFooter += CountPage;
        Assert.Equal(2, PreviewPages(many.Print));
    }

    [Fact]
    public void SelectPrinterRendersTheSameSelectedRowsEachTime()
    {
        DataGridView grid = ShownGrid(130);
        grid.SelectAll();
        SelectPrinter printer = new SelectPrinter(grid) { HeaderText = "刷卡记录" };
        printer.OnPrintFooter += CountPage;
        Assert.Equal(2, PreviewPages(printer.Print));
        // A second run on the same printer must give the same count, so no state left over from
        // the first run may change the pages.
        Assert.Equal(2, PreviewPages(printer.Print));
    }

    [Fact]
    public void SelectPrinterWrapsTextInAColumnNarrowerThanOneCharacter()
    {
        // Every photo cell holds one character, and the print still fits on a single page.
        DataGridView grid = ShownGrid(3, "无");
        grid.SelectAll();
        SelectPrinter printer = new SelectPrinter(grid) { HeaderText = "刷卡记录" };
        printer.OnPrintFooter += CountPage;
        Assert.Equal(1, PreviewPages(printer.Print));
    }

    [Fact]
    public void PrintersLeaveAnImageCellWithoutImageEmpty()
    {
        DataGridView grid = ShownGrid(3);
        // Column 8 is the photo column; it is replaced by an image column whose cells have no
        // image, and both printers must still draw one page.
        grid.Columns.RemoveAt(8);
        grid.Columns.Insert(8, new DataGridViewImageColumn { HeaderText = "照片" });
        DataGridViewPrinter all = new DataGridViewPrinter(grid) { HeaderText = "刷卡记录" };
        all.OnPrintFooter += CountPage;
        Assert.Equal(1, PreviewPages(all.Print));
        grid.SelectAll();
        SelectPrinter selected = new SelectPrinter(grid) { HeaderText = "刷卡记录" };
        selected.OnPrintFooter += CountPage;
        Assert.Equal(1, PreviewPages(selected.Print));
    }
}
