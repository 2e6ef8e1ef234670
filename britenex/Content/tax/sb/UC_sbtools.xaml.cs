/*
 * A WPF user control with three tool buttons for the online filing software. The constructor gives
 * each button a Soft descriptor (name, description, icon) through SourcesIn. The first button
 * calls SoftUtil.getTaxCodeFromWSSB and then opens a modal window owned by the main window. The
 * second opens a reset window only after a registry check finds an install path. The third calls
 * WssbUtil.setRZServer and shows which of its two settings failed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using britenex.pojo;
using britenex.Utils;
using ThreeTicketInOne.Pojo;

namespace britenex.Content.tax.sb
{
    /// <summary>
    /// UC_sbtools.xaml 的交互逻辑
    /// </summary>
    public partial class UC_sbtools : UserControl
    {
        public UC_sbtools()
        {
            this.InitializeComponent();
            // init_btn must run after InitializeComponent, because the btn_ fields it assigns are
            // created there.
            this.init_btn();
        }

        /// <summary>
        /// 网上申报按钮初始化
        /// </summary>
        private void init_btn() 
        {
            Soft zcm = new Soft();
            zcm.softDesc = "查询申报软件注册码";
            zcm.softName = "注册码";
            zcm.softIco = "/britenex;component/Skin/Icon/ico_zcm.png";
            this.btn_zcm.SourcesIn = zcm;

            Soft cz = new Soft();
            cz.softDesc = "重置网上申报密码";
            cz.softName = "重置密码";
            cz.softIco = "/britenex;component/Skin/Icon/ico_cz.png";
            this.btn_cz.SourcesIn = cz;

            Soft sbdz = new Soft();
            sbdz.softDesc = "设置网上认证地址";
            sbdz.softName = "认证地址";
            // This button uses the same icon path as the reset button.
            sbdz.softIco = "/britenex;component/Skin/Icon/ico_cz.png";
            this.btn_sbdz.SourcesIn = sbdz;
        }

        private void btn_zcm_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            SoftUtil.getTaxCodeFromWSSB();
            britenex.Content.tax.sb.zcm.W_zcm zcm = new britenex.Content.tax.sb.zcm.W_zcm();
            zcm.Owner = System.Windows.Application.Current.MainWindow;
            zcm.ShowDialog();
        }

        private void btn_cz_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            britenex.Content.cz.W_cz cz = new britenex.Content.cz.W_cz();
            cz.Owner = System.Windows.Application.Current.MainWindow;
            // The window is built before the check, but it is shown only when isInstallOrNot
            // returns true.
            if(isInstallOrNot())
                cz.ShowDialog();
        }

        /// <summary>
        /// 判断网上申报是否安装
        /// </summary>
        private bool isInstallOrNot() 
        {
            Soft wssb_code = new Soft();
            wssb_code.softName = "重置密码";
            // The install path is read from the Path value of an App Paths registry key.
            wssb_code.regvalue = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\Swjc.exe";
            wssb_code.regname = "Path";
            wssb_code.softEx = "register";
            wssb_code.regoffset = "0";
            wssb_code.regchild = "";

            try
            {
                wssb_code.KhPath = SoftUtil.GetPathFromRegister(wssb_code);
                // A null or empty path, or any exception from the read, makes the method return
                // false after it shows a dialog.
                if (wssb_code.KhPath == null || wssb_code.KhPath == "") 
                {
                    DgUtil.showDg("提示！", "你还未安装申报认证,请进入应用下载进行安装！", 0);
                    return false;
                }
            }
            catch (Exception e) 
            {
                DgUtil.showDg("提示！", "程序出错:" + e.Message, 0);
                return false;
            }

            return true;
        }

        private void btn_sbdz_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Going by the messages, element 0 is the result for the VAT invoice address and
            // element 1 is the result for the transport invoice address.
            bool[] result = WssbUtil.setRZServer();
            string str = "";
            if (!result[0]) 
            {
                str += "增值税发票认证地址设置失败";
            }

            if (!result[1]) 
            {
                // The newline goes in only when a first message already exists, so a lone second
                // failure does not start with a blank line.
                str += str == "" ? "运输发票认证地址设置失败" : "\n运输发票认证地址设置失败";
            }
            if (result[0] && result[1])
            {
                DgUtil.showDg("成功", "增值税及运输发票认证地址设置成功！\n已设置为标准地址", 0);
                return;
            }

            // For example, {false, true} gives only the VAT failure line, then this install hint.
            str += "\n\n请安装申报系统并注册网上认证";
            DgUtil.showDg("错误", str, 0);
        }

    }
}
