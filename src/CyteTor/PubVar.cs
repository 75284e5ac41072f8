/*
 * Holds the program's process-wide settings and shared helpers as static members of one class.
 * Startup code is expected to call IniVar to fill the version, folder and file name, and
 * ReadConfigFile to load Config.ini keys into the static fields. The rest are stateless helpers
 * for message boxes, control lookup, substrings, padding, date formatting and image bytes. Several
 * helpers build on each other: the padding helpers use Copy and SameString, and the timestamp
 * helpers use FillStringByZero to give two-digit fields.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Data.SQLite;
using System.Reflection;
using System.Drawing;
using System.Collections.Generic;


namespace CyteTor
{
    /// <summary>
    /// Every member is static, so the fields act as global state that any form can read or
    /// overwrite without creating an instance.
    /// </summary>
    public class PubVar
    {
        public static DBConn dbconn = null;  //本地数据库连接
        public static HMDConn hmdconn = null;//交换平台数据库连接
        public static string URL;                //交换平台服务器地址
        public static string JGDM;               //读卡器所在机构代码
        public static string YADR;               //读卡器权限所在机构代码
        public static string AppPath;            //程序所在目录
        public static string AppName;            //程序文件名
        public static bool ZDHC = false;         //自动绑定淮安身份证
        public static string Cookie = "";        //记录自定义配置信息
        public static string PicDir = "PImages\\";//头像文件存储在当前项目根目录下的PImages目录下
        public static List<string> strnid = new List<string>();//连续读卡存储nid
        public static string CurrVer = "";       //程序当前版本号
        public static string StrPort = "";       //读卡器当前选择的端口号
        public static int Autotime = 1;          //读卡器自动读卡时间间隔
        public static bool bPrint = false;        //是否切换验证机构进行打印标记
        public static int AutoBackup = 0;        //数据库自动备份时间间隔
        public static bool bAutoconfig = false;   //是否自动登录交换平台标记
        public static bool bAutoWhiteList = false; //是否自动同步平台白名单机构
        public static DataTable dtfind = null;    //查询身份证有效信息

        #region 消息提示 MsgBox
        /// <summary>
        /// 普通信息提示
        /// </summary>
        /// <param name="StrCaption">消息提示信息</param>
        public static void MsgBox(string StrCaption)
        {
            MessageBox.Show(StrCaption, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        }
        /// <summary>
        /// 用户确认信息提示
        /// </summary>
        /// <param name="StrCaption">消息提示信息</param>
        /// <param name="ShowType">1确认是否操作 2系统错误 其他为普通提示</param>
        /// <returns>用户确认选项，true表示确认，false表示否定或取消</returns>
        public static bool MsgBox(string StrCaption, int ShowType)
        {
            // Only a Yes/No prompt (type 1) answered with No returns false. Error and plain
            // prompts always return true, so callers can test the result without checking the
            // type.
            bool re = true;
            DialogResult r;
            switch (ShowType)
            {
                case 1: //确认是否操作
                    r = MessageBox.Show(StrCaption, "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                    if (r == DialogResult.No)
                        re = false;
                    break;
                case 2://系统错误
                    MessageBox.Show(StrCaption, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    break;
                default:
                    PubVar.MsgBox(StrCaption);
                    break;
            }
            return re;
        }
        #endregion  

        /// <summary>
        /// Checks only the direct children in the collection, with no recursion into nested
        /// containers. It uses an exact, case-sensitive name match, returns the first match, and
        /// returns null when nothing matches.
        /// </summary>
        public static Control FindControl(Control.ControlCollection Controls, string StrControlName)
        {
            for (int i = 0; i < Controls.Count; i++)
            {
                if (Controls[i].Name.Equals(StrControlName))
                {
                    return Controls[i];
                }
            }
            return null;
        }

        #region 字符串转换为数字
        /// <summary>
        /// 字符串转换为数字
        /// </summary>
        /// <param name="StrInt">字符串整数</param>
        /// <returns></returns>
        public static int StrToInt(string StrInt)
        {
            int re = 0;
            try
            {
                // Convert.ToInt32 returns 0 for a null string, and the empty catch turns
                // non-numeric or out-of-range text into 0 as well. A stored "0" and bad input
                // therefore look the same.
                re = Convert.ToInt32(StrInt);
            }
            catch
            {

            }
            return re;
        }
        #endregion

        #region 数字转换为字符串
        /// <summary>
        /// 数字转换为字符串
        /// </summary>
        /// <param name="IntStr">整数</param>
        /// <returns></returns>
        public static string IntToStr(int IntStr)
        {
            string re = "";
            try
            {
                re = Convert.ToString(IntStr);
            }
            catch
            {
            }
            return re;
        }
        #endregion

        #region 从字符串某位置开始截取指定位数长度
        /// <summary>
        /// 从字符串某位置开始截取指定位数长度
        /// </summary>
        /// <param name="StrSource">要截取的字符串</param>
        /// <param name="index">开始位置</param>
        /// <param name="Count">截取长度</param>
        /// <returns></returns>
        public static string Copy(string StrSource, int index, int Count)
        {
            string re = "";
            // Zero count, null and empty input all give "" before any length is read, so Substring
            // is never reached with a null source.
            if (Count == 0)
                return re;
            if (StrSource == null)
                return re;
            if (StrSource.Equals(""))
                return re;
            int SourceCount = StrSource.Length;
            // Count is clamped twice, first to the length and then to what remains after index.
            // For example, Copy("abcdef", 2, 10) clamps 10 to 6 and then to 6 - 2 = 4, returning
            // "cdef".
            if (Count > SourceCount)
                Count = SourceCount;
            if (Count >= SourceCount - index)
                Count = SourceCount - index;
            re = StrSource.Substring(index, Count);
            return re;
        }
        #endregion

        #region 从右边开始截取指定长度的字符
        /// <summary>
        /// 从右边开始截取指定长度的字符
        /// </summary>
        /// <param name="StrSource"></param>
        /// <param name="Count"></param>
        /// <returns></returns>
        public static string RightStr(string StrSource, int Count)
        {
            string re = "";
            //标志位
            if (Count == 0)
                return re;
            if (StrSource == null)
                return re;
            if (StrSource.Equals(""))
                return re;
            int SourceCount = StrSource.Length;
            // Asking for as many characters as the string has, or more, returns the whole source
            // rather than throwing. For example, RightStr("abcdef", 2) gives "ef" and
            // RightStr("ab", 5) gives "ab".
            if (Count >= SourceCount)
                return StrSource;
            re = StrSource.Substring(SourceCount - Count, Count);
            return re;
        }
        #endregion

        #region 从左边开始截取指定长度的字符
        /// <summary>
        /// 从左边开始截取指定长度的字符
        /// </summary>
        /// <param name="StrSource"></param>
        /// <param name="Count"></param>
        /// <returns></returns>
        public static string LeftStr(string StrSource, int Count)
        {
            string re = "";
            //标志位
            if (Count == 0)
                return re;
            if (StrSource == null)
                return re;
            if (StrSource.Equals(""))
                return re;
            int SourceCount = StrSource.Length;
            // As in RightStr, an oversized count returns the source unchanged. For example,
            // LeftStr("abcdef", 2) gives "ab".
            if (Count >= SourceCount)
                return StrSource;
            re = StrSource.Substring(0, Count);
            return re;
        }
        #endregion

        #region 获取当前进程最顶层目录路径
        /// <summary>
        /// 获取当前进程最顶层目录路径
        /// </summary>
        /// <returns></returns>
        public static string GetAppPath()
        {
            // CodeBase is a file URI; its local path gives the folder as a plain local path.
            string appPath = Assembly.GetExecutingAssembly().GetName().CodeBase;
            appPath = Path.GetDirectoryName(new Uri(appPath).LocalPath);
            // Always ends with the platform's separator so callers can append file names directly.
            if (!RightStr(appPath, 1).Equals(Path.DirectorySeparatorChar.ToString()))
                appPath += Path.DirectorySeparatorChar;
            AppPath = appPath;
            return appPath;
        }
        #endregion

        #region 获取当前程序的名称
        public static string GetAppName()
        {
            string appFullName = Assembly.GetExecutingAssembly().GetName().CodeBase;
            appFullName = Path.GetFileName(appFullName);
            AppName = appFullName;
            return appFullName;
        }

        #endregion

        /// <summary>
        /// 初始化系统参数
        /// </summary>
        public static void IniVar()
        {
            CurrVer = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            CurrVer = CurrVer.Substring(0, CurrVer.LastIndexOf('.'));
            CurrVer = "V" + CurrVer;
            // Both calls store their results in AppPath and AppName as a side effect, so those
            // fields are only set after IniVar (or the getters) has run.
            GetAppPath();
            GetAppName();
        }
        /// <summary>
        /// 读配置文件
        /// </summary>
        public static void ReadConfigFile()
        {
            try
            {
                // Each key below is read in turn. If anything in this outer block throws, the
                // outer catch keeps the fields already read and leaves later fields at their
                // earlier values.
                IniFile MyIniFile = new IniFile("Config.ini");
                JGDM = MyIniFile.ReadValue(@"Para", @"JGDM");
                URL = MyIniFile.ReadValue(@"Para", @"URL");
                StrPort = MyIniFile.ReadValue(@"Para", @"port");
                // These two values are stored on static members of IniFile instead of on this
                // class.
                IniFile.ZJDY = MyIniFile.ReadValue(@"Para", @"ZJDY");
                IniFile.DYJ = MyIniFile.ReadValue(@"Para", @"DYJ");

                // A missing key gives "" and does not throw, so the "YADR-003" fallback applies
                // only if ReadValue itself throws.
                try
                {
                    YADR = MyIniFile.ReadValue(@"Para", @"YADR");
                }
                catch
                {
                    YADR = "YADR-003";
                }
                try
                {
                    // If the value does not convert to an integer, Autotime becomes 2, not the
                    // field's initial value of 1.
                    Autotime = Convert.ToInt32(MyIniFile.ReadValue(@"Para", @"ReadCardTime"));
                }
                catch
                {
                    Autotime = 2;

                }
                try
                {
                    AutoBackup = Convert.ToInt32(MyIniFile.ReadValue(@"Para", @"BackupTime"));
                }
                catch
                {
                    AutoBackup = 0;

                }

                // bool.TryParse accepts "True" or "false" in any letter case and sets its out
                // argument to false on failure. The explicit assignments in these blocks set the
                // default used for each key.
                if (!bool.TryParse(MyIniFile.ReadValue(@"Para", @"Print"), out bPrint))
                {
                    bPrint = false;
                }
                if (!bool.TryParse(MyIniFile.ReadValue(@"Para", @"ZDHC"),out ZDHC))
                {
                    ZDHC = false;
                }
                if (!bool.TryParse(MyIniFile.ReadValue(@"Para", @"Config"),out bAutoconfig))
                {
                    // Unlike the other flags, Config defaults to true when missing or unparsable.
                    bAutoconfig = true;
                }
                if (!bool.TryParse(MyIniFile.ReadValue(@"Para", @"Whitelist"),out bAutoWhiteList))
                {
                    bAutoWhiteList = false;
                }
            }
            catch
            {
                // Any failure in the reads above also turns automatic platform login on.
                bAutoconfig = true;
            }
            
        }
        /// <summary>
        /// 图片转 byte[]
        /// </summary>
        /// <param name="imageIn"></param>
        /// <returns></returns>
        public static byte[] imageToByteArray(System.Drawing.Image imageIn)
        {

            MemoryStream ms = new MemoryStream();

            // Always encodes as BMP, whatever the source image's format. The stream's whole
            // content is then copied out by ToArray.
            imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);

            return ms.ToArray();

        }
        /// <summary>
        /// byte[]转换成Image
        /// </summary>
        /// <param name="byteArrayIn"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static Image ByteArrayToImage(byte[] byteArrayIn, int count)
        {
            // Only the first count bytes of the array are decoded. GDI+ needs the source stream to
            // stay open for the Bitmap's lifetime, so the stream is left undisposed here.
            MemoryStream ms = new MemoryStream(byteArrayIn,0,count);
            return new Bitmap(ms);
        }
        public static Image ByteArrayToImage(byte[] byteArrayIn)
        {
            MemoryStream ms = new MemoryStream(byteArrayIn);
            return new Bitmap(ms);
        }


        /// <summary>
        /// 获取指定长度的重复的字符串
        /// </summary>
        /// <param name="StrSame">重复字符</param>
        /// <param name="Length">长度</param>
        /// <returns></returns>
        public static string SameString(string StrSame, int Length)
        {
            string re = "";
            // Appends StrSame Length times. A zero or negative Length gives "".
            for (int i = 0; i < Length; i++)
                re = re + StrSame;
            return re;
        }
        /// <summary>
        /// 填充字符串
        /// </summary>
        /// <param name="StrSour">原始字符</param>
        /// <param name="StrFill">填充字符</param>
        /// <param name="Length">补充字符总长度</param>
        /// <param name="Before">原始字符是否前</param>
        /// <returns></returns>
        public static string FillString(string StrSour, string StrFill, int Length, bool Before)
        {
            // Builds Length copies of the fill text, then keeps only as many characters as are
            // missing. When the source is already long enough, Max gives 0 and Copy returns "", so
            // the source comes back unchanged and is not truncated. For example, FillString("7",
            // "0", 2, true) gives "0" + "7" = "07".
            string Str = SameString(StrFill, Length);
            Str = PubVar.Copy(Str, 0, Math.Max(Length - StrSour.Length, 0));
            // Before = true puts the fill ahead of the source, which pads on the left.
            // Multi-character fill is cut mid-pattern: FillString("1", "ab", 4, true) gives
            // "aba1".
            if (Before)
                return Str + StrSour;
            else
                return StrSour + Str;
        }

        /// <summary>
        /// 填充字符串
        /// </summary>
        /// <param name="StrSour">原始字符</param>
        /// <param name="Length">补充字符总长度</param>
        /// <param name="Before">原始字符是否前</param>
        /// <returns></returns>
        public static string FillStringByZero(string StrSour, int Length, bool Before)
        {
            return FillString(StrSour, "0", Length, Before);
        }
        /// <summary>
        /// 填充字符串
        /// </summary>
        /// <param name="StrSour">原始字符</param>
        /// <param name="Length">补充字符总长度</param>
        /// <returns></returns>
        public static string FillStringByZero(string StrSour, int Length)
        {
            // Left-pads with zeros, so a month of 3 becomes "03".
            return FillStringByZero(StrSour, Length, true);
        }




        #region 转换当前时间为14位整数字符串
        /// <summary>
        /// 转换当前时间为14位整数字符串
        /// </summary>
        /// <returns></returns>
        public static string Now()
        {
            string re = "";
            // The clock is read once into t, so all six fields come from the same instant and
            // cannot mix values across a second or minute boundary.
            DateTime t = System.DateTime.Now;
            re = t.Year.ToString();
            re = re + FillStringByZero(t.Month.ToString(), 2);
            re = re + FillStringByZero(t.Day.ToString(), 2);
            re = re + FillStringByZero(t.Hour.ToString(), 2);
            re = re + FillStringByZero(t.Minute.ToString(), 2);
            re = re + FillStringByZero(t.Second.ToString(), 2);
            return re;
        }
        /// <summary>
        /// 获取当前年月日
        /// </summary>
        /// <returns></returns>
        public static string Year()
        {
            // Despite its name, this returns the full 8-digit year, month and day in yyyyMMdd
            // form.
            string re = "";
            DateTime t = System.DateTime.Now;
            re = t.Year.ToString();
            re = re + FillStringByZero(t.Month.ToString(), 2);
            re = re + FillStringByZero(t.Day.ToString(), 2);
            return re;
        }
        /// <summary>
        /// 获取格式化的当前时间
        /// </summary>
        /// <returns>格式化的年月日时分秒</returns>
        public static string GeneralNow()
        {
            string re = "";
            // The result has the same layout as DateTimeToString(DateTime.Now, 3), built by hand
            // from padded fields.
            DateTime t = System.DateTime.Now;
            re = t.Year.ToString() + "-";
            re = re + FillStringByZero(t.Month.ToString(), 2) + "-";
            re = re + FillStringByZero(t.Day.ToString(), 2) + " ";
            re = re + FillStringByZero(t.Hour.ToString(), 2) + ":";
            re = re + FillStringByZero(t.Minute.ToString(), 2) + ":";
            re = re + FillStringByZero(t.Second.ToString(), 2);
            return re;
        }
        /// <summary>
        /// 日期型转换为8时6时或8日期型
        /// </summary>
        /// <param name="DTTime"></param>
        /// <param name="iFormat">yyMMddHHmmss;yyyyMMdd;HHmmss;yyyy-MM-dd HH:mm:ss;yyyy-MM-dd;HH:mm:ss</param>
        /// <returns></returns>
        public static string DateTimeToString(DateTime DTTime, int iFormat)
        {
            string re = "";
            switch (iFormat)
            {
                case 0:
                    re = DTTime.ToString("yyyyMMddHHmmss");
                    break;

                case 1:
                    re = DTTime.ToString("yyyyMMdd");
                    break;

                case 2:
                    re = DTTime.ToString("HHmmss");
                    break;

                case 3:
                    re = DTTime.ToString("yyyy-MM-dd HH:mm:ss");
                    break;

                case 4:
                    re = DTTime.ToString("yyyy-MM-dd");
                    break;

                case 5:
                    re = DTTime.ToString("HH:mm:ss");
                    break;

                case 6:
                    re = DTTime.ToString("yyyy年MM月dd日 HH时mm分ss秒");
                    break;

                case 7:
                    re = DTTime.ToString("yyyy年MM月dd日");
                    break;

                case 8:
                    re = DTTime.ToString("HH时mm分ss秒");
                    break;
                default:
                    // Any code outside 0 to 8, including negative ones, produces 12 digits down to
                    // the minute.
                    re = DTTime.ToString("yyyyMMddHHmm");
                    break;
            }
            return re;
        }

        /// <summary>
        /// 字符串型转换为8时6时或8日期型
        /// </summary>
        /// <param name="StrTime"></param>
        /// <param name="iFormat">yyMMddHHmmss;yyyyMMdd;HHmmss;yyyy-MM-dd HH:mm:ss;yyyy-MM-dd;HH:mm:ss</param>
        /// <returns></returns>
        public static DateTime StringToDateTime(string StrTime, int iFormat)
        {
            // ParseExact with a null provider uses the current culture. Input that does not match
            // the chosen pattern exactly throws.
            DateTime re;
            try
            {
                switch (iFormat)
                {
                    case 0:
                        re = DateTime.ParseExact(StrTime, "yyMMddHHmmss", null);
                        break;

                    case 1:
                        re = DateTime.ParseExact(StrTime, "yyyyMMdd", null);
                        break;

                    case 2:
                        re = DateTime.ParseExact(StrTime, "HHmmss", null);
                        break;

                    case 3:
                        re = DateTime.ParseExact(StrTime, "yyyy-MM-dd HH:mm:ss", null);
                        break;

                    case 4:
                        re = DateTime.ParseExact(StrTime, "yyyy-MM-dd", null);
                        break;

                    case 5:
                        re = DateTime.ParseExact(StrTime, "HH:mm:ss", null);
                        break;

                    case 6:
                        re = DateTime.ParseExact(StrTime, "yyyy年MM月dd日 HH时mm分ss秒", null);
                        break;

                    case 7:
                        re = DateTime.ParseExact(StrTime, "yyyy年MM月dd日", null);
                        break;

                    case 8:
                        re = DateTime.ParseExact(StrTime, "HH时mm分ss秒", null);
                        break;

                    default:
                        re = System.DateTime.Now;
                        break;
                }
            }
            catch
            {
                // A parse failure and an unknown format code both return the current time, so
                // callers cannot tell a bad string from a real value.
                re = System.DateTime.Now;
            }
            return re;
        }
        #endregion


    }
}
