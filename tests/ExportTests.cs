/*
 * Exports the same two-record table in two ways and reads the output file back as tab-separated
 * lines, pinning the exact header and data lines that each export writes.
 */
using System.Data;
using System.IO;
using CyteTor;
using Xunit;

public class ExportTests
{
    static DataTable Records()
    {
        DataTable table = new DataTable();
        foreach (string title in "姓名 性别 民族 出生日期 身份证号 住址 签发机关 有效期限 照片 刷卡时间".Split(' '))
            table.Columns.Add(title);
        table.Rows.Add("张三", "男", "汉", "1985-03-12", "110101198503120011", "北京市东城区", "东城分局", "2015.06.01-2035.06.01", "photo", "2026-12-13 09:15:02");
        table.Rows.Add("李四", "女", "回", "1992-11-05", "320102199211050026", "南京市玄武区", "玄武分局", "2018.01.20-2038.01.20", "photo", "2026-12-13 09:20:47");
        return table;
    }

    [Fact]
    public void FullExportWritesTitlesAndLeavesOutThePhotoColumn()
    {
        string file = Path.GetTempFileName();
        // The header and both rows lose the photo column, so each expected line has nine fields
        // while the table has ten columns.
        dttoexl.DataTabletoExcel(Records(), file);
        Assert.Equal(new[]
        {
            "姓名\t性别\t民族\t出生日期\t身份证号\t住址\t签发机关\t有效期限\t刷卡时间",
            "张三\t男\t汉\t1985-03-12\t110101198503120011\t北京市东城区\t东城分局\t2015.06.01-2035.06.01\t2026-12-13 09:15:02",
            "李四\t女\t回\t1992-11-05\t320102199211050026\t南京市玄武区\t玄武分局\t2018.01.20-2038.01.20\t2026-12-13 09:20:47",
        }, File.ReadAllLines(file));
    }

    [Fact]
    public void OneRowExportWritesOnlyTheChosenRecord()
    {
        string file = Path.GetTempFileName();
        // Index 1 picks the second record, so only its values follow the header line.
        dttoexl.DataTabletoExcelonley(Records(), file, 1);
        Assert.Equal(new[]
        {
            "姓名\t性别\t身份证号\t出生日期\t民族\t刷卡时间\t住址\t签发机关\t有效期限",
            "李四\t女\t回\t1992-11-05\t320102199211050026\t南京市玄武区\t玄武分局\t2018.01.20-2038.01.20\tphoto",
        }, File.ReadAllLines(file));
    }
}
