using System;
using System.Windows;
using britenex.Content.fwsk;
using britenex.Content.jindun;
using britenex.Content.pub;
using britenex.Content.yjcz;
using britenex.Model;
using britenex.Content.pub.control.button;
using ThreeTicketInOne.Pojo;

namespace britenex.Utils
{
    /// <summary>
    /// 主界面按钮与磁贴的打开
    /// </summary>
    class MainUtil
    {
        /// <summary>
        /// 打开按钮对应的功能: 按钮的 Tag 是 BtnInfo 的 Soft，按 softLx 分派
        /// (本地软件 / softUrl.softMethod 对话框 / SoftRun 运行 dllname 插件)；功能结束时放开点击闸门
        /// </summary>
        public static void Open(object sender)
        {
            try
            {
                Soft soft = (Soft)((FrameworkElement)sender).Tag;
                if (soft.softLx == BtnInfo._LX_SOFT_LOCAL)
                {
                    OpenLocal(sender, soft);
                }
                else if (soft.softLx == BtnInfo._LX_SOFT_DIALOG)
                {
                    Call(soft.softUrl, soft.softMethod, null);
                }
                else if (soft.softLx == BtnInfo._LX_SOFT_DLL)
                {
                    Call(soft.softUrl, soft.softMethod, new object[] { soft.dllname });
                }
            }
            catch (Exception e)
            {
                LogUtil.e(e);
                DgUtil.showTip(null, "打开失败", DgUtil._ERROR);
            }
            finally
            {
                WMSTART.isRuning = false;
            }
        }

        /// <summary>
        /// softUrl 类型的实例(存于 BtnInfo.BtnObjMap，每类一个)上调用 softMethod
        /// </summary>
        private static void Call(string typeName, string method, object[] args)
        {
            object o;
            if (!BtnInfo.BtnObjMap.TryGetValue(typeName, out o))
            {
                o = Activator.CreateInstance(Type.GetType(typeName, true));
                BtnInfo.BtnObjMap[typeName] = o;
            }
            o.GetType().GetMethod(method).Invoke(o, args);
        }

        /// <summary>
        /// 本地软件: 开票软件先经 W_FwskCheck，重装经 W_YjczCheck，申报认证经 W_SOFTSTART 同步后打开，
        /// 发票管理/验旧经 SoftUtil.openDll，一键求助、开票助手、金盾各走其入口
        /// </summary>
        private static void OpenLocal(object sender, Soft soft)
        {
            int bm;
            Soft local = int.TryParse(soft.softBM, out bm) && SoftUtil.softList.ContainsKey(bm) ? SoftUtil.softList[bm] : soft;
            if (bm == SoftUtil._FWSK)
            {
                new W_FwskCheck().ShowDialog();
            }
            else if (bm == SoftUtil._YJCZ)
            {
                new W_YjczCheck { Owner = Application.Current.MainWindow }.ShowDialog();
            }
            else if (bm == SoftUtil._WSSB)
            {
                W_SOFTSTART w = new W_SOFTSTART(sender, local);
                w.onActivityResult += (s, sf, isFinish, index, wss, list) => wss.Dispatcher.BeginInvoke(new Action(() =>
                {
                    wss.Close();
                    SoftUtil.openSoft(sf);
                }));
                w.Owner = Application.Current.MainWindow;
                w.ShowDialog();
            }
            else if (bm == SoftUtil._FPGL || bm == SoftUtil._FPYJ)
            {
                SoftUtil.openDll(local);
            }
            else if (bm == SoftUtil._YCFW)
            {
                Web1800Util.openYcfw();
            }
            else if (bm == SoftUtil._QDZS)
            {
                QDZSUtil.openQDZS(local);
            }
            else if (soft.softBM == SoftUtil.JD_KFGL || soft.softBM == SoftUtil.JD_KFGL1 || soft.softBM == SoftUtil.JD_KFGL2)
            {
                // 金盾用户请登录后使用 (BtnInfo)；W_JDSTART 按 softList 的客房管理(regpath 105)启动，结束时回调关窗
                if (string.IsNullOrEmpty(SysInfo.LoginId))
                {
                    C_helper.FUN_ASKFORLOGIN();
                    if (string.IsNullOrEmpty(SysInfo.LoginId))
                        return;
                }
                if (!IsSoftExists(local))
                {
                    // 未安装: 如 UC_DriverButton，确认后下载(完成后由 SoftUtil.FileDownFinish 解压安装)
                    if (DgUtil.showConfirm("下载确认", "你还未安装" + local.softName + ",是否下载？") == DgUtil.RESULT_YES)
                        DownUtil.GetDownloadDriverSource(sender, local);
                    return;
                }
                W_JDSTART w = new W_JDSTART(sender, local) { Owner = Application.Current.MainWindow };
                w.onActivityResult += (s, sf, isFinish, index, wss) => wss.Dispatcher.BeginInvoke(new Action(() => wss.Close()));
                w.ShowDialog();
            }
            else
            {
                SoftUtil.openSoft(local);
            }
        }

        /// <summary>
        /// 磁贴: 创建 Tnamespace 类型的实例并调用 Tmethod
        /// </summary>
        public static void OpenTile(UC_Tile tile)
        {
            try
            {
                Type type = Type.GetType(tile.Tnamespace, true);
                object o = Activator.CreateInstance(type);
                type.GetMethod(tile.Tmethod).Invoke(o, null);
            }
            catch (Exception e)
            {
                LogUtil.e(e);
                DgUtil.showTip(null, "打开失败", DgUtil._ERROR);
            }
        }

        /// <summary>
        /// 软件是否已安装
        /// </summary>
        public static bool IsSoftExists(Soft soft)
        {
            return UsbDisTaxId.Utils.MainUtil.IsSoftExists(soft);
        }
    }
}
