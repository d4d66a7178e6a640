/*
 * Reads and writes keys of one Windows INI file through the kernel32 profile functions
 * GetPrivateProfileString and WritePrivateProfileString. The constructor fixes the full path once;
 * each read or write then passes that path, the section and the key straight to Windows, which
 * opens the file on every call. Integers are stored as decimal text and parsed back.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace MDFe.Evmeria
{
    public class IniFile
    {
        string Path;
        string FILE_NAME;

        [DllImport("kernel32")]
        static extern long WritePrivateProfileString(string Section,
            string Key, string Value, string FilePath);

        [DllImport("kernel32")]
        static extern int GetPrivateProfileString(string Section,
                 string Key, string Default, StringBuilder RetVal,
            int Size, string FilePath);

        /// <summary>
        /// A null folder falls back to a fixed default folder; otherwise the folder and the file
        /// name are joined with a backslash.
        /// </summary>
        public IniFile(string IniPath, string Arquivo)
        {
            FILE_NAME = Arquivo;

            if (IniPath == null)
                Path = @"C:\Beltaro Sistemas\MDFe\" + Arquivo;
            else
                Path = IniPath + @"\" + Arquivo;
        }

        //Write Data to the INI File
        public void IniWriteString(string Section, string Key, string strValue)
        {
            WritePrivateProfileString(Section, Key, strValue, Path);
        }

        public void IniWriteChar(string Section, string Key, char charValue)
        {
            string str;

            if ((charValue + "") == "")
            {
                str = "S";
            }
            else
            {
                str = charValue + "";
            }

            WritePrivateProfileString(Section, Key, str, Path);
        }

        public void IniWriteInt(string Section, string Key, int intValue)
        {
            // 4 is written as "4", the form IniReadInt parses back.
            WritePrivateProfileString(Section, Key, intValue + "", Path);
        }

        //Read Data Value From the Ini File
        public string IniReadString(string Section, string Key, string strDefault)
        {
            // The 255-character buffer caps what is read; GetPrivateProfileString returns the
            // number of characters copied, and a longer value is cut short.
            StringBuilder Buffer = new StringBuilder(255);
            Buffer.Length = 255;
            int idataLength = 0;

            idataLength = GetPrivateProfileString(Section, Key, strDefault, Buffer, Buffer.Capacity, Path);

            // Zero copied characters, from an empty value or an empty default, returns strDefault.
            if (idataLength>0)
                return Buffer.ToString();
            else
                return strDefault;
        }
       
        public int IniReadInt(string Section, string Key, int intDefault)
        {
            StringBuilder Buffer = new StringBuilder(255);
            Buffer.Length = 255;
            int idataLength = 0;

            idataLength = GetPrivateProfileString(Section, Key, intDefault + "", Buffer, Buffer.Capacity, Path);

            // Text that is not a whole number, such as "4a", makes Convert.ToInt32 throw
            // FormatException.
            if (idataLength > 0)
                return Convert.ToInt32(Buffer.ToString());
            else
                return intDefault;
        }
    }
}
