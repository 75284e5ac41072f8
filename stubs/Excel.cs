// Stand-in for Microsoft Excel, which the library drives through COM and which cannot run here.
// It has only the members that dttoexl calls: the cells written into the one sheet are kept, and
// SaveCopyAs writes them to the named file, one sheet row a line, the cells of a row in column
// order separated by tabs.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Excel
{
    public class ApplicationClass
    {
        public string DefaultFilePath;
        public bool DisplayAlerts;
        public int SheetsInNewWorkbook;
        public readonly Range Cells = new Range();
        public readonly Workbooks Workbooks;

        public ApplicationClass()
        {
            Workbooks = new Workbooks(Cells);
        }
    }

    public class Workbooks
    {
        private readonly Range _cells;

        public Workbooks(Range cells)
        {
            _cells = cells;
        }

        public Workbook Add(object template)
        {
            return new Workbook(_cells);
        }
    }

    public class Workbook
    {
        private readonly Range _cells;

        public Workbook(Range cells)
        {
            _cells = cells;
        }

        public void SaveCopyAs(string fileName)
        {
            File.WriteAllLines(fileName, _cells.Rows.Select(row =>
                string.Join("\t", Enumerable.Range(1, row.Value.Keys.Max()).Select(column =>
                    row.Value.TryGetValue(column, out object value) ? value : ""))));
        }
    }

    public class Range
    {
        public object NumberFormat;
        internal readonly SortedDictionary<int, Dictionary<int, object>> Rows = new SortedDictionary<int, Dictionary<int, object>>();

        public object this[int row, int column]
        {
            set
            {
                if (!Rows.ContainsKey(row))
                    Rows[row] = new Dictionary<int, object>();
                Rows[row][column] = value;
            }
        }
    }
}
