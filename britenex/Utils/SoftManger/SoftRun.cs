using System.Collections.Generic;
using System.Windows;
using britenex.Model;
using britenex.pojo.Dll;

namespace britenex.SoftManger
{
    /// <summary>
    /// Runs a DLL button of BtnInfo (softLx _LX_SOFT_DLL): the plug-in named by the Soft's dllname is
    /// loaded by the shared loader window and its MainWindow shown with the built arguments.
    /// </summary>
    class SoftRun
    {
        public void Open(string dllname)
        {
            DllInfo _dll = new DllInfo();
            _dll.Id = dllname;
            _dll.IsLoacl = SysInfo.isDebug;
            _dll.Filename = dllname;
            _dll.NameSpace = dllname + ".MainWindow";
            _dll.Method = "";
            _dll.extlist = new List<Ext>();
            _dll.Funlist = new List<string>();
            _dll.Funlist.Add("comm");
            string taxcode = SysInfo.jspInfo.UserInfo != null ? SysInfo.jspInfo.UserInfo.taxcode : null;
            Content.pub.LoadDll.W_main w = new Content.pub.LoadDll.W_main(_dll, "", taxcode,
                Content.pub.LoadDll.LX.None, Content.pub.LoadDll.PLX.LOAD, null);
            w.Owner = Application.Current.MainWindow;
            w.ShowDialog();
        }
    }
}
