using System;
using System.Diagnostics;
using System.Windows;
using UsbDisTaxId.Utils;

namespace UsbDisTaxId.Content
{
    /// <summary>
    /// The install prompt (Flag.WShowPrompt = Zst.ws): starts the one-key reinstall tool, kp.exe in
    /// the working directory, which installs the invoicing software, and closes when it ends.
    /// </summary>
    public partial class W_ShowPrompt : Window
    {
        public W_ShowPrompt()
        {
            InitializeComponent();
            Flag.wShowPromptFlag = true;
            Closed += (s, e) => Flag.wShowPromptFlag = false;
        }

        public void StartInstallFWKP()
        {
            button_Install.IsEnabled = false;
            try
            {
                var p = new Process();
                p.StartInfo.WorkingDirectory = Environment.CurrentDirectory;
                p.StartInfo.FileName = "kp.exe";
                p.EnableRaisingEvents = true;
                p.Exited += (s, e) => Dispatcher.BeginInvoke(new Action(Close));
                p.Start();
            }
            catch (Exception ex)
            {
                text_info1.Text = "开票软件安装失败：" + ex.Message;
                button_Install.IsEnabled = true;
            }
        }

        private void button_Install_Click(object sender, RoutedEventArgs e)
        {
            text_info1.Text = "开票软件正在安装中，请稍后";
            StartInstallFWKP();
        }

        private void button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
