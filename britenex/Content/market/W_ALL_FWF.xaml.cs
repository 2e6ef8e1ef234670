/*
 * A window, owned by the application's main window, whose UC_MY_BTN buttons each open a modal
 * W_Fwsk dialog. The constructor sets Owner, loads the XAML, hooks every UC_MY_BTN found under
 * `parent` to one shared handler, then sets isOpen. The static WMSTART.isRuning flag is shared
 * with other code: while it is set, a click shows a tray balloon and opens no dialog. The close
 * button clears isOpen before closing.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Hardcodet.Wpf.TaskbarNotification;
using britenex.Content.market.fwf.fwsk;
using britenex.Content.pub;
using britenex.Model;
using britenex.Utils;

namespace britenex.Content.market
{
    /// <summary>
    /// W_ALL_FWF.xaml 的交互逻辑
    /// </summary>
    public partial class W_ALL_FWF : Window
    {

        /// <summary>
        /// Set true only at the end of the constructor, and cleared by Button_Click just before
        /// Close.
        /// </summary>
        public bool isOpen = false;
        public W_ALL_FWF()
        {
            this.Owner = Application.Current.MainWindow;
            InitializeComponent();
            init_btn();
            isOpen = true;
        }
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }


        private void init_btn()
        {
            // Every button found shares one handler, subscribed at the preview stage, so it runs
            // before the button's own mouse-up handling.
            List<UC_MY_BTN> list = ControlsSearchHelper.GetChildObjects<UC_MY_BTN>(parent);
            foreach (UC_MY_BTN item in list)
            {
                item.PreviewMouseLeftButtonUp += _btn_PreviewMouseLeftButtonUp;
            }
        }

        private void _btn_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!WMSTART.isRuning)
            {
                // The flag is set before the blocking ShowDialog and cleared only after W_Fwsk
                // closes, so it stays set for the dialog's whole lifetime.
                WMSTART.isRuning = true;
                var w = new W_Fwsk();
                w.ShowDialog();
                WMSTART.isRuning = false;
                return;
            }
            //气泡
            SysInfo.tb.ShowBalloonTip("星河服务云平台", "请勿点击过快", BalloonIcon.Info);

        }

        private void CheckFwskFwf()
        {

        }


        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.isOpen = false;
            this.Close();
        }

        private void W_ALL_FWF_OnLoaded(object sender, RoutedEventArgs e)
        {

        }

        private void W_ALL_FWF_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }
    }
}
