using System.Windows;
using britenex.Content.login;
using britenex.Model;
using britenex.Utils;

namespace britenex.Content.jindun
{
    class C_helper
    {
        public static void FUN_JCXF()
        {
            W_DriverInstall driver = new W_DriverInstall();

            // A non-empty LoginId means a session already exists, so the driver window opens
            // without asking to log in.
            if (!string.IsNullOrEmpty(SysInfo.LoginId))
            {
                //启动驱动安装窗口
                driver.ShowDialog();
            }
            else
            {
                W_Login_Main login = new W_Login_Main
                {
                    Owner = Application.Current.MainWindow
                };
                // The driver window opens after this dialog closes whether or not the login
                // succeeded.
                login.ShowDialog();

                //启动驱动安装窗口
                driver.ShowDialog();
            }

        }

        public static void FUN_ASKFORLOGIN()
        {
            W_Login_Main login = new W_Login_Main
            {
                Owner = Application.Current.MainWindow
            };
            login.ShowDialog();
        }

        /// <summary>
        /// Scanner and card-reader drivers are both listed in W_DriverInstall (its menu switches
        /// between SoftUtil.scannerList and driverList), so both buttons open it as FUN_JCXF does.
        /// </summary>
        public static void FUN_InstallScannerDriver()
        {
            FUN_JCXF();
        }

        public static void FUN_InstallReaderDriver()
        {
            FUN_JCXF();
        }
    }
}
