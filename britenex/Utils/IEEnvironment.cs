using System;
using System.IO;
using Microsoft.Win32;

namespace britenex.Utils
{
    /// <summary>
    /// IE 浏览器环境
    /// </summary>
    class IEEnvironment
    {
        /// <summary>
        /// iexplore.exe 的路径: 注册表 App Paths，否则 Program Files 下的默认位置
        /// </summary>
        public static string GetIePath()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\IEXPLORE.EXE"))
            {
                string path = key == null ? null : key.GetValue(null) as string;
                if (!string.IsNullOrEmpty(path))
                {
                    return path.Trim('"');
                }
            }
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"Internet Explorer\iexplore.exe");
        }
    }
}
