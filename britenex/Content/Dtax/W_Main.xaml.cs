using System;
using britenex.Utils;
using MahApps.Metro.Controls;

namespace britenex.Content.Dtax
{
    /// <summary>
    /// 电子发票查验页面
    /// </summary>
    public partial class W_Main : MetroWindow
    {
        public W_Main()
        {
            InitializeComponent();
            browser.Navigate(new Uri(StaticUrl.UrlStr + "/garmedex/dtax/check.z"));
        }
    }
}
