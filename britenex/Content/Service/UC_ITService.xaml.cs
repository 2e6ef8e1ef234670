/*
 * Wires every UC_MY_BTN found under the element named parent to one shared mouse-up handler. The
 * handler passes the clicked button to MainUtil.Open only while WMSTART.isRuning is false.
 * Otherwise it shows a tray balloon asking the user not to click too fast.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using britenex.Content.pub;
using britenex.Utils;
using britenex.Model;
using Hardcodet.Wpf.TaskbarNotification;


namespace britenex.Content.Service
{
    public partial class UC_ITService : UserControl
    {
        public UC_ITService()
        {
            InitializeComponent();
            init_btn();
        }

        private void init_btn()
        {
            List<UC_MY_BTN> btns = ControlsSearchHelper.GetChildObjects<UC_MY_BTN>(parent, null);
            foreach (var btn in btns)
            {
                // The Preview (tunneling) event is used, so this handler runs before the button's
                // own handling of the mouse-up.
                btn.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(BTN_MouseLeftButtonUp);
            }
        }

        /// <summary>
        /// 单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void BTN_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!WMSTART.isRuning)
            {
                // The flag is set before opening, so any click that arrives while it stays set
                // goes to the else branch instead of opening again.
                WMSTART.isRuning = true;
                MainUtil.Open(sender);
            }
            else
            {
                SysInfo.tb.ShowBalloonTip("金穗服务云平台", "请勿点击过快", BalloonIcon.Info);
            }

        }
    }
}
