using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Brivero.Draw;
using CyteTor;

/// <summary>
/// Loads card records from the tab-separated file named by the first argument, exports them to the
/// file named by the second, shows them in a grid and opens the grid's print preview.
/// </summary>
static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        PubVar.IniVar();
        PubVar.ReadConfigFile();
        string[] lines = File.ReadAllLines(args[0]);
        DataTable records = new DataTable();
        foreach (string title in lines[0].Split('\t'))
            records.Columns.Add(title);
        for (int i = 1; i < lines.Length; i++)
            records.Rows.Add(lines[i].Split('\t'));
        dttoexl.DataTabletoExcel(records, Path.GetFullPath(args[1]));

        Form form = new Form { Text = PubVar.AppName + " " + PubVar.CurrVer, Width = 1000, Height = 300 };
        DataGridView grid = new DataGridView { Dock = DockStyle.Fill, DataSource = records, AllowUserToAddRows = false };
        form.Controls.Add(grid);
        form.Shown += delegate { new DataGridViewPrinter(grid) { HeaderText = "刷卡记录" }.Print(); };
        Application.Run(form);
    }
}
