/*
 * Reads and writes key=value entries under [section] headers in INI-style files by calling the
 * Windows profile-string functions in kernel32 through P/Invoke. Each call names its own file
 * path, so nothing is kept between calls.
 */
using System.Runtime.InteropServices;
using System.Text;
using britenex.Model;

namespace britenex.Utils
{
    class ConfigFileUtil
    {
        /*配置文件结构
        * [Section1]
        * key1=val1
        * key2=val2
        * */

        [DllImport("kernel32.dll")]
        private static extern long WritePrivateProfileString(string section,string key, string val, string filePath);

        [DllImport("kernel32.dll")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// 写配置文件  
        /// </summary>
        /// <param name="Section">段</param>
        /// <param name="Key">键</param>
        /// <param name="Value">值</param>
        public static void IniWriteValue(string Section, string Key, string Value, string filepath)

        {

            // The result of WritePrivateProfileString is discarded, so the caller gets no success
            // indication.
            WritePrivateProfileString(Section, Key, Value, filepath);

        }

        /// <summary>  
        /// 读配置文件  
        /// </summary>  
        /// <param name="Section">段</param> 
        /// <param name="Key">键</param>  
        /// <returns>值</returns>  
        public static string IniReadValue(string Section, string Key,string filepath)

        {

            // A value longer than the 255-character buffer comes back truncated. A missing section
            // or key returns the empty default string.
            StringBuilder temp = new StringBuilder(255);
            GetPrivateProfileString(Section, Key, "", temp, 255, filepath);
            return temp.ToString();
        }
    }


}
