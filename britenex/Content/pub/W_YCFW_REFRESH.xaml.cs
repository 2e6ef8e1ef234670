/*
 * Follows the same download flow as the FPGL window, but for the SoftUtil._YCFW entry, with the
 * main window as owner. After a one-second pause on a background thread it writes a download log
 * entry, then queues the file with this window passed along.
 */
using britenex.Utils;
using ThreeTicketInOne.Utils.DownLoad;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using ThreeTicketInOne.Pojo;

namespace britenex.Content.pub
{
    /// <summary>
    /// W_YCFW_REFRESH.xaml 的交互逻辑
    /// </summary>
    public partial class W_YCFW_REFRESH : Window
    {
        public W_YCFW_REFRESH()
        {
            Owner = Application.Current.MainWindow;
            InitializeComponent();
            new Thread(this.init) { IsBackground = true }.Start();
        }

        private void init()
        {
            Thread.Sleep(1000);
            Soft soft = SoftUtil.softList[SoftUtil._YCFW];
            SoftUtil.doLog(SoftUtil._YCFW.ToString(), SoftUtil._DOWNLOAD);
            // The local path joins the current directory, softDir and softFileName with
            // backslashes, e.g. C:\app, x, y.exe gives C:\app\x\y.exe.
            FileInfo fileinfo = new FileInfo(Directory.GetCurrentDirectory() + "\\" + soft.softDir + "\\" + soft.softFileName);
            FileQueue.Queue(fileinfo, StaticUrl.FileUrl + "/garmedex" + soft.softUrl + "/" + soft.softFileName, null, this, null, null);
        }
    }
}
