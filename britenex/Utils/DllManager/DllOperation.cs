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
            if (!info.IsLoacl && string.IsNullOrEmpty(info.Update_Url))
            {
                // 非本地插件: 文件名、版本、MD5 与下载地址取自服务端(SCJS_GARMEDEX_DLLINFO)；服务端未提供时用程序目录下的
                try
                {
                    DllInfo offered = Dll.DllUtil._GetDllInfo(info.Id);
                    info.Filename = info.Filename ?? offered.Filename;
                    info.NameSpace = info.NameSpace ?? offered.NameSpace;
                    info.Method = info.Method ?? offered.Method;
                    info.surface = info.surface ?? offered.surface;
                    info.Funlist = info.Funlist ?? offered.Funlist;
                    info.Version = offered.Version;
                    info.Md5 = offered.Md5;
                    info.Update_Url = offered.Update_Url;
                }
                catch (Exception e)
                {
                    LogUtil.e(e);
                }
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
