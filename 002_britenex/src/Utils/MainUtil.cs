using System;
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
        /// 打开按钮对应的功能
        /// </summary>
        public static void Open(object sender)
        {
            // 按钮到功能的分派属 issue 6；此处放开点击闸门
            WMSTART.isRuning = false;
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
