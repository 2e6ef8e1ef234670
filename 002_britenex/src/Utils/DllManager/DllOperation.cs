using System;
using System.IO;
using System.Reflection;
using britenex.pojo.Dll;
using ThreeTicketInOne.Utils.DownLoad;

namespace britenex.Utils.DllManager
{
    /// <summary>
    /// 插件加载: 程序目录下的 Filename.dll；非本地插件在文件缺失或 MD5 不符时先下载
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
                && (!File.Exists(path) || !Md5Sign.Sign.GetMd5(path).Equals(info.Md5, StringComparison.OrdinalIgnoreCase)))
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
