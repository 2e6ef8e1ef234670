using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using britenex.Model;
using britenex.pojo.Dll;
using britenex.Utils.DllManager;
using ThreeTicketInOne.Utils.DownLoad;

namespace britenex.Utils.Dll
{
    /// <summary>
    /// 插件的参数与执行
    /// </summary>
    class DllUtil
    {
        /// <summary>
        /// 插件参数: args、isDebug，及其挂载点(Funlist)要的方法
        /// (webservice: ws 组装请求报文，与 TileManager 相同；tip: 提示；comm: 发送请求(sid, body)取回应答；
        /// loginid: 登录用户；down: 下载(url, 目录, md5, msg, code)并解压；allinfo: 盘信息 SysInfo.jspInfo(OnAllInfo)；
        /// dll: 加载另一插件)
        /// </summary>
        public static Dictionary<string, object> GetArgs(DllInfo info, string args)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("args", args);
            dic.Add("isDebug", SysInfo.isDebug.ToString());
            if (info.Funlist != null)
            {
                if (info.Funlist.Contains("webservice"))
                {
                    dic.Add("ws", new Func<string, string, string>(XmlUtil.BuildReqXml));
                }
                if (info.Funlist.Contains("tip"))
                {
                    dic.Add("tip", new Action<string>((msg) => DgUtil.showTip(null, msg, DgUtil._INFO)));
                }
                if (info.Funlist.Contains("comm"))
                {
                    dic.Add("comm", new Func<string, string, string>(NetUtil.DoWs));
                }
                if (info.Funlist.Contains("loginid"))
                {
                    dic.Add("loginid", SysInfo.LoginId);
                }
                if (info.Funlist.Contains("down"))
                {
                    dic.Add("down", new Action<string, string, string, string, string>(DownUtils.DoDown));
                }
                if (info.Funlist.Contains("allinfo"))
                {
                    dic.Add("allinfo", SysInfo.jspInfo);
                }
                if (info.Funlist.Contains("dll"))
                {
                    dic.Add("dll", new Func<DllInfo, DllInfo>(new DllOperation().LoadDll));
                }
            }
            return dic;
        }

        /// <summary>
        /// 执行无界面插件: 创建 NameSpace 类型的实例并调用 Method；插件自身的异常以其消息抛出
        /// </summary>
        public static object ExeDll(DllInfo info, Dictionary<string, object> args)
        {
            try
            {
                Type type = info.Assembly.GetType(info.NameSpace, true);
                object o = Activator.CreateInstance(type);
                return type.GetMethod(info.Method).Invoke(o, new object[] { args });
            }
            catch (TargetInvocationException e)
            {
                LogUtil.e(e);
                throw new Exception(e.InnerException.Message);
            }
            catch (Exception e)
            {
                LogUtil.e(e);
                throw new Exception("执行dll错");
            }
        }

        /// <summary>
        /// 加载本地插件并执行
        /// </summary>
        public static object ExeDll_Loal(DllInfo info, string args)
        {
            info.IsLoacl = true;
            info = new DllOperation().LoadDll(info);
            return ExeDll(info, GetArgs(info, args));
        }

        /// <summary>
        /// 向服务端查询插件信息
        /// </summary>
        public static DllInfo _GetDllInfo(string dllid)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(NetUtil.DoWs("SCJS_GARMEDEX_DLLINFO", XmlUtil.BuildElement("id", dllid)));
            XmlElement root = doc.DocumentElement;
            if (root.SelectSingleNode("code").InnerText != "0")
            {
                throw new Exception(root.SelectSingleNode("msg").InnerText);
            }
            XmlNode dll = root.SelectSingleNode("body/dll");
            DllInfo info = new DllInfo();
            info.Id = dllid;
            info.Filename = dll.SelectSingleNode("filename").InnerText;
            info.NameSpace = dll.SelectSingleNode("namespace").InnerText;
            info.Method = dll.SelectSingleNode("method").InnerText;
            info.Version = dll.SelectSingleNode("version").InnerText;
            info.Md5 = dll.SelectSingleNode("md5").InnerText;
            info.Update_Url = dll.SelectSingleNode("url").InnerText;
            info.surface = dll.SelectSingleNode("surface").InnerText;
            info.IsLoacl = SysInfo.isDebug;
            info.extlist = new List<Ext>();
            info.Funlist = new List<string>();
            foreach (XmlNode fun in dll.SelectNodes("fun"))
            {
                info.Funlist.Add(fun.InnerText);
            }
            return info;
        }
    }
}
