using System;
using System.Collections.Generic;
using System.Reflection;

namespace britenex.pojo.Dll
{
    /// <summary>
    /// Metadata for a plugin DLL. Assembly caches the loaded assembly so it is not loaded again.
    /// </summary>
    public class DllInfo
    {
        /// <summary>
        /// DLL方法标志
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// DLL文件存在相对路径
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// DLL中的空间名称 必须和文件名称一致
        /// </summary>
        public string NameSpace { get; set; }

        /// <summary>
        /// 需要运行的方法地址
        /// </summary>
        public string Method { get; set; }

        /// <summary>
        /// 当前版本号
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 文件MD5值
        /// </summary>
        public string Md5 { get; set; }

        /// <summary>
        /// 下载地址
        /// </summary>
        public string Update_Url { get; set; }

        /// <summary>
        /// 方法挂载点
        /// </summary>
        public List<string> Funlist { get; set; }

        /// <summary>
        /// 协助插件控件
        /// </summary>
        public List<Ext> extlist { get; set; }

        /// <summary>
        /// 程序集缓存
        /// </summary>
        public Assembly Assembly { get; set; }

        /// <summary>
        /// 额外的展示输出中心
        /// </summary>
        public string surface { get; set; }

        /// <summary>
        /// True when the DLL is taken from a local file.
        /// </summary>
        public bool IsLoacl { get; set; }
    }
}
