using System;
using System.IO;

namespace CyteTor
{
    /// <summary>
    /// Reads key=value settings under [section] lines of an ini file. A relative file name is
    /// taken from the program's own folder.
    /// </summary>
    public class IniFile
    {
        public static string ZJDY;   //证件打印设置
        public static string DYJ;    //打印机
        private string _fileName;

        public IniFile(string fileName)
        {
            _fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
        }

        /// <summary>
        /// 读取配置值
        /// </summary>
        /// <returns>the trimmed value, or "" when the file, the section or the key is missing</returns>
        public string ReadValue(string section, string key)
        {
            if (!File.Exists(_fileName))
                return "";
            string currentSection = null;
            foreach (string line in File.ReadAllLines(_fileName))
            {
                string s = line.Trim();
                int i = s.IndexOf('=');
                if (s.StartsWith("[") && s.EndsWith("]"))
                    currentSection = s.Substring(1, s.Length - 2).Trim();
                else if (i > 0 && string.Equals(currentSection, section, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(s.Substring(0, i).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return s.Substring(i + 1).Trim();
            }
            return "";
        }
    }
}
