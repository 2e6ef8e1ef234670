/*
 * Shows messages to the user in three ways: a modal Msg window owned by the main window, a modal
 * W_Confirm window whose dialog result is returned, and a tray balloon tip through the taskbar
 * icon held in SysInfo.tb. The int and bool fields name the message kinds and confirm results used
 * with these calls.
 */
using System.Windows;
using britenex.Content.pub;
using britenex.Model;
using Hardcodet.Wpf.TaskbarNotification;


namespace britenex.Utils
{
    class DgUtil
    {
        /// <summary>
        /// 信息
        /// </summary>
        public static readonly int _INFO = 0;
        /// <summary>
        /// 错误
        /// </summary>
        public static readonly int _ERROR = 1;
        /// <summary>
        /// 警告
        /// </summary>
        public static readonly int _WARNING = 2;
        /// <summary>
        /// 是
        /// </summary>
        public static readonly bool RESULT_YES = true;
        /// <summary>
        /// 否
        /// </summary>
        public static readonly bool RESULT_NO = false;

        public static void showDg(string title, string msging, int lx = 0)
        {
            Msg msg = new Msg(title, msging);
            // With the main window as Owner, the dialog stays above it, and ShowDialog blocks
            // until the dialog is closed.
            msg.Owner = Application.Current.MainWindow;
            msg.ShowDialog();
        }

        public static bool? showConfirm(string title, string msging) {
            W_Confirm confirm = new W_Confirm(title,msging);
            // Returns the window's DialogResult: true, false, or null if the window closes without
            // one being set.
            return confirm.ShowDialog();
        }

        /// <summary>
        /// 信息提示
        /// </summary>
        /// <param name="lx">提示类型 0 信息；1 错误；2 警告</param>
        /// <param name="msg"></param>
        public static void showTip(string title, string msg, int lx)
        {
            string _title = "";
            // Only a null title falls back to the default platform title. An empty string is used
            // as given.
            if (title == null)
            {
                _title = "示例服务平台";
            }
            else {
                _title = title;
            }
            BalloonIcon icon = new BalloonIcon();

            // Error (1) and warning (2) both map to the warning icon. Any other lx keeps the
            // default value of the BalloonIcon enum.
            switch (lx)
            {
                case 0:
                    icon = BalloonIcon.Info;
                    break;
                case 1:
                    icon = BalloonIcon.Warning;
                    break;
                case 2:
                    icon = BalloonIcon.Warning;
                    break;
            }
            // When SysInfo.tb has not been set, no tip is shown and no error is raised.
            if (SysInfo.tb != null) {
                SysInfo.tb.ShowBalloonTip(_title, msg, icon);
            }
            
        }
    }
}
