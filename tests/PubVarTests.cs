/*
 * Checks the shared helpers on PubVar: the message box answer, the control lookup, the text and
 * number helpers, startup values, reading Config.ini, the image byte round trip and the date
 * conversions. ReadConfigFile is tested by writing settings into the Config.ini in the program's
 * folder and restoring the saved text afterwards. AnswerMsgBox closes the blocking MsgBox by
 * clicking one of its buttons from a timer.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CyteTor;
using Xunit;

public class PubVarTests
{
    static bool AnswerMsgBox(string button)
    {
        // Every 100 ms, searches the open forms for a button whose text, with the access-key "&"
        // removed, equals the wanted caption. The timer is stopped before the click so the button
        // is clicked only once.
        Timer timer = new Timer { Interval = 100 };
        timer.Tick += delegate
        {
            foreach (Form box in Application.OpenForms.Cast<Form>().ToList())
                foreach (Button b in box.Controls.OfType<Button>().Where(b => b.Text.Replace("&", "") == button))
                {
                    timer.Stop();
                    b.PerformClick();
                }
        };
        timer.Start();
        // Type 1 asks for confirmation; the result tells which button was clicked.
        return PubVar.MsgBox("继续?", 1);
    }

    [Fact]
    public void MsgBoxConfirmIsFalseOnlyForNo()
    {
        Assert.False(AnswerMsgBox("No"));
        Assert.True(AnswerMsgBox("Yes"));
    }

    [Fact]
    public void FindControlSearchesOnlyDirectChildren()
    {
        Panel panel = new Panel { Name = "panel" };
        panel.Controls.Add(new TextBox { Name = "nested" });
        Form form = new Form();
        form.Controls.Add(panel);
        Assert.Same(panel, PubVar.FindControl(form.Controls, "panel"));
        // The text box is inside the panel, not directly on the form, so it is not found.
        Assert.Null(PubVar.FindControl(form.Controls, "nested"));
    }

    [Fact]
    public void TextHelpers()
    {
        // Start 4 counts from zero, and a length past the end is cut short, so only "ef" remains.
        Assert.Equal("ef", PubVar.Copy("abcdef", 4, 10));
        Assert.Equal("ab", PubVar.LeftStr("abcdef", 2));
        // A count longer than the text returns the whole text.
        Assert.Equal("abc", PubVar.LeftStr("abc", 5));
        Assert.Equal("ef", PubVar.RightStr("abcdef", 2));
        Assert.Equal("07", PubVar.FillStringByZero("7", 2));
        // Text that is not a whole number gives 0.
        Assert.Equal(0, PubVar.StrToInt("12a"));
    }

    [Fact]
    public void IniVarSetsVersionFolderAndName()
    {
        PubVar.IniVar();
        Assert.Equal("V1.0.0", PubVar.CurrVer);
        Assert.True(Directory.Exists(PubVar.AppPath), PubVar.AppPath);
        Assert.EndsWith(Path.DirectorySeparatorChar.ToString(), PubVar.AppPath);
        // AppPath ends with a separator, so the name can be appended directly.
        Assert.True(File.Exists(PubVar.AppPath + PubVar.AppName));
        Assert.Equal("CyteTor.dll", PubVar.AppName);
    }

    [Fact]
    public void ReadConfigFileReadsValuesAndFallsBack()
    {
        string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config.ini");
        string shipped = File.ReadAllText(file);
        try
        {
            // The key in [Other] must be ignored, spaces around "=" are trimmed, and both "true"
            // and "True" count as true.
            File.WriteAllText(file, "[Other]\nJGDM=wrong\n[Para]\nJGDM = 3208001\nURL=http://localhost:8080/\nport=1002\nZJDY=1\nDYJ=PDF\nYADR=YADR-001\nReadCardTime=5\nBackupTime=7\nPrint=true\nZDHC=True\nConfig=false\nWhitelist=true\n");
            PubVar.ReadConfigFile();
            Assert.Equal("3208001", PubVar.JGDM);
            Assert.Equal("http://localhost:8080/", PubVar.URL);
            Assert.Equal("1002", PubVar.StrPort);
            Assert.Equal("1", IniFile.ZJDY);
            Assert.Equal("PDF", IniFile.DYJ);
            Assert.Equal("YADR-001", PubVar.YADR);
            Assert.Equal(5, PubVar.Autotime);
            Assert.Equal(7, PubVar.AutoBackup);
            Assert.True(PubVar.bPrint && PubVar.ZDHC && PubVar.bAutoWhiteList);
            Assert.False(PubVar.bAutoconfig);

            // With an unreadable ReadCardTime and the other keys missing, Autotime falls back to
            // 2, bAutoconfig becomes true and JGDM becomes empty.
            File.WriteAllText(file, "[Para]\nReadCardTime=soon\n");
            PubVar.ReadConfigFile();
            Assert.Equal(2, PubVar.Autotime);
            Assert.True(PubVar.bAutoconfig);
            Assert.Equal("", PubVar.JGDM);
        }
        finally
        {
            File.WriteAllText(file, shipped);
        }
    }

    [Fact]
    public void ImageBytesRoundTrip()
    {
        // The image bytes must decode back to the same 102 by 126 size, with or without an
        // explicit length.
        byte[] bytes = PubVar.imageToByteArray(new Bitmap(102, 126));
        Assert.Equal(new Size(102, 126), PubVar.ByteArrayToImage(bytes).Size);
        Assert.Equal(new Size(102, 126), PubVar.ByteArrayToImage(bytes, bytes.Length).Size);
    }

    [Fact]
    public void DateConversions()
    {
        DateTime t = new DateTime(2024, 3, 5, 9, 7, 2);
        // Code 0 gives all fourteen digits, code 7 the Chinese year-month-day form, and an
        // unlisted code such as 99 stops at the minutes.
        Assert.Equal("20240305090702", PubVar.DateTimeToString(t, 0));
        Assert.Equal("2024年03月05日", PubVar.DateTimeToString(t, 7));
        Assert.Equal("202403050907", PubVar.DateTimeToString(t, 99));
        // Code 0 reads a two-digit year with the same digit layout.
        Assert.Equal(t, PubVar.StringToDateTime("240305090702", 0));
        Assert.Equal(t.Date, PubVar.StringToDateTime("2024-03-05", 4));
        // A month of 13 cannot be parsed, so the result is the current time.
        Assert.True((DateTime.Now - PubVar.StringToDateTime("2024-13-45", 4)).Duration() < TimeSpan.FromMinutes(1));
    }
}
