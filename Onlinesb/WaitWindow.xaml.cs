/*
 * When the window loads, it ends running helper processes with either listed name, changes a
 * current-user Internet zone setting, and starts the helper executable from the working directory
 * if it exists. It then starts two background threads that each wait three seconds before posting
 * to the UI thread. One thread closes main_window and ends the first helper name again; the other
 * shows W_inLogin modally for the stored tax code.
 */
using System.Windows;
using System.Windows.Controls;
using System.IO;
using Onlinesb.Content;
using System.Threading;
using System.Diagnostics;
using Onlinesb.Utils;
using Onlinesb.pojo;
using Microsoft.Win32;
using System.Windows.Threading;

namespace Onlinesb
{
    /// <summary>
    /// WaitWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WaitWindow : Window
    {
        private string taxcode = "";
        public WaitWindow()
        {
            InitializeComponent();
        }

        public WaitWindow(string taxcode)
        {
            this.InitializeComponent();
            this.taxcode = taxcode;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Process[] ps = Process.GetProcesses();
            foreach (Process p in ps)
            {
                if (p.ProcessName == "WssbHepler" || p.ProcessName == "WssbHepler_js3q")
                {
                    p.Kill();
                }
            }

            RegistryKey rk = Registry.CurrentUser;
            // Opened writable; the change applies to the current user's settings only.
            RegistryKey ds = rk.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings\Zones\3", true);
            //未标记为安全的ActiveX控件：提示(1)，不静默启用
            ds.SetValue("1201", 1);

            // Built from the current working directory rather than the executable's folder, so the
            // helper has to be in the folder the process was started from.
            string fileName = Directory.GetCurrentDirectory() + @"\WssbHepler_js3q.exe";

            if (File.Exists(fileName))
            {
                Process.Start(fileName);
            }

            //close
            new System.Threading.Thread(() => funcclose(main_window)) { IsBackground = true }.Start();

            // Created here on the UI thread, because WPF windows belong to the thread that creates
            // them; funcopen only shows it later through the dispatcher.
            Onlinesb.Content.W_inLogin w_login = new Onlinesb.Content.W_inLogin(taxcode);
            new System.Threading.Thread(() => funcopen(w_login)) { IsBackground = true }.Start();
        }

        public void funcclose(Window w)
        {
            // The three-second pause runs on the background thread, so the UI keeps rendering
            // meanwhile.
            System.Threading.Thread.Sleep(3000);
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                w.Close();
            }));

            // This scan runs right after the close is posted, not after it has finished, and only
            // the plain name is ended, so WssbHepler_js3q keeps running.
            Process[] ps = Process.GetProcesses();
            foreach (Process p in ps)
            {
                if (p.ProcessName == "WssbHepler")
                {
                    p.Kill();
                }
            }
        }

        public void funcopen(Window w)
        {
            System.Threading.Thread.Sleep(3000);
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                // ShowDialog inside the posted callback holds that dispatcher operation open until
                // the login window closes.
                w.ShowDialog();
            }));
        }
    }
}
