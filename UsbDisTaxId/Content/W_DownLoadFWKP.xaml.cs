using ThreeTicketInOne.Pojo;
using System.Windows;

namespace UsbDisTaxId.Content
{
    /// <summary>
    /// W_DownLoadFWKP.xaml 的交互逻辑
    /// </summary>
    public partial class W_DownLoadFWKP : Window
    {
        /// <summary>
        /// Static, so every window instance shares this one package description; nothing in this
        /// file reads it.
        /// </summary>
        private static Soft _soft = new Soft
        {
            softName = "一键重装",
            softEx = "zip",
            openfile = "kp.exe",
            softDir = "",
            softUrl = "/soft/sw",
            softFileName = "fwsk150915.zip",
            regpath = "4"
        };

       
        public W_DownLoadFWKP()
        {
            InitializeComponent();
        }

        private void button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing only dismisses the window; no download is stopped here.
            this.Close();
        }
    }
}
