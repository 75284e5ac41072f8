/*
 * Exports DataTable rows to a new Excel workbook through the Excel COM interop library, starting
 * an Excel application for each call. Both methods write a fixed row of Chinese column titles in
 * row 1 and data from row 2 down, then save a copy of the workbook to the given file name.
 * DataTabletoExcel writes every row, and DataTabletoExcelonley writes just one chosen row, using a
 * different title order.
 */
using Excel;
using System;
using System.Data;

namespace CyteTor
{
    public class dttoexl
    {

        public static void DataTabletoExcel(System.Data.DataTable tmpDataTable, String strFileName)
        {
            if (tmpDataTable == null)
                return;
            int rowNum = tmpDataTable.Rows.Count;
            // columnNum is one less than the table's column count, so the header gets one title
            // fewer than the table has columns.
            int columnNum = tmpDataTable.Columns.Count-1;
            int rowIndex = 1;
            int columnIndex = 0;

            //excel应用程序
            Excel.ApplicationClass excel = new ApplicationClass();
            excel.DefaultFilePath = "";//文档默认路径 
            excel.DisplayAlerts = true;//是否允许EXCEL操作警告
            excel.SheetsInNewWorkbook = 1;//只新建一个工作簿
            Excel.Workbook xBook = excel.Workbooks.Add(true);

            String[] columnTitles = {"姓名","性别","民族","出生日期","身份证号","住址","签发机关","有效期限","刷卡时间"};
            // Header titles are taken by position from columnTitles, so a table with more than ten
            // columns indexes past its nine entries and throws.
            for (int j = 0; j < columnNum; j++)
            {
                columnIndex++;
                excel.Cells[rowIndex, columnIndex] = columnTitles[columnIndex-1];
                // Assigns the " @ " number format to every cell of the active sheet, and this is
                // repeated on each header pass.
                excel.Cells.NumberFormat = " @ ";
            }

            for (int i = 0; i < rowNum ; i++)
            {
                rowIndex++;
                columnIndex = 0;
                for (int j = 0; j < columnNum + 1; j++)
                {
                    // Every column except index columnNum - 1, the second-to-last, is written, and
                    // cells are packed left. For example, with 10 columns, columns 0 to 7 and 9
                    // fill cells 1 to 9, so the ninth title labels the table's last column.
                    if (j != columnNum - 1)
                    {
                        columnIndex++;
                        excel.Cells[rowIndex, columnIndex] = tmpDataTable.Rows[i][j].ToString();
                    }
                }
            }

           //保存工作簿
            xBook.SaveCopyAs(strFileName);
           
        }

        public static void DataTabletoExcelonley(System.Data.DataTable tmpDataTable, String strFileName, int num) //一行数据
        {
            if (tmpDataTable == null)
                return;
            int rowNum = tmpDataTable.Rows.Count;
            int columnNum = tmpDataTable.Columns.Count - 1;
            int rowIndex = 1;
            int columnIndex = 0;

            //excel应用程序
            Excel.ApplicationClass excel = new ApplicationClass();
            excel.DefaultFilePath = "";//文档默认路径 
            excel.DisplayAlerts = true;//是否允许EXCEL操作警告
            excel.SheetsInNewWorkbook = 1;//只新建一个工作簿
            Excel.Workbook xBook = excel.Workbooks.Add(true);

            String[] columnTitles = { "姓名", "性别", "身份证号", "出生日期", "民族", "刷卡时间", "住址", "签发机关","有效期限" };
            for (int j = 0; j < columnNum; j++)
            {
                columnIndex++;
                excel.Cells[rowIndex, columnIndex] = columnTitles[j];
            }
            columnIndex = 0;
            for (int j = 0; j < columnNum; j++)
            {
                columnIndex++;
                // Only row num is copied, into sheet row 2, and the table's last column is left
                // out. num must be a valid row index.
                excel.Cells[2, columnIndex] = tmpDataTable.Rows[num][j].ToString();
            }

            
            //保存工作簿
            xBook.SaveCopyAs(strFileName);

        }

    }
}
