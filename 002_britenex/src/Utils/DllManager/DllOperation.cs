using System;
using System.IO;
using System.Reflection;
using britenex.pojo.Dll;
using ThreeTicketInOne.Utils.DownLoad;

namespace britenex.Utils.DllManager
{
    /// <summary>
    /// 插件加载: 程序目录下的 Filename.dll；非本地插件在文件缺失或版本(FileVersion)与服务端不符时先下载
    /// (Md5 是下载包 zip 的校验值，由 DownUtils 核对)
    /// </summary>
    class DllOperation
    {
        public DllInfo LoadDll(DllInfo info)
        {
            if (info.Assembly != null)
            {
                return info;
            }
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string path = Path.Combine(dir, info.Filename + ".dll");
            if (!info.IsLoacl && !string.IsNullOrEmpty(info.Update_Url)
                && (!File.Exists(path) || System.Diagnostics.FileVersionInfo.GetVersionInfo(path).FileVersion != info.Version))
            {
                DownUtils.DoDown(info.Update_Url, dir, info.Md5, "", "");
            }
            if (!File.Exists(path))
            {
                throw new Exception("加载控件失败-文件不存在");
            }
            info.Assembly = Assembly.LoadFrom(path);
            return info;
        }
    }
}
