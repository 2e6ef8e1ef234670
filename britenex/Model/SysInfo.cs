using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using britenex.pojo;
using britenex.Utils;
using Hardcodet.Wpf.TaskbarNotification;

namespace britenex.Model
{
    /// <summary>
    /// 系统全局信息
    /// </summary>
    class SysInfo
    {
        /// <summary>
        /// 调试模式 (测试线路、本地插件)
        /// </summary>
        public static bool isDebug = false;

        /// <summary>
        /// 演示模式
        /// </summary>
        public static bool isDemo = false;

        /// <summary>
        /// 远程服务(蜂鸟)推送已启用
        /// </summary>
        public static bool _YCFW_WEB1800 = false;

        /// <summary>
        /// 客户端编号
        /// </summary>
        public static string id = string.Empty;

        public static string Ip;

        public static string LoginId;

        /// <summary>
        /// 本地数据库: 逻辑名称、密码、文件
        /// </summary>
        public static string db_name = "garmedex";
        public static string db_pass = SQLiteHelper.dbzq;
        // 单独的文件: 其 t_user (taxcode,pass,phone,rem) 不是 SQLiteHelper 在 garmedex.dll 中的 t_user
        public static string db_file = Directory.GetCurrentDirectory() + "/garmedex.db";

        public static JspInfo jspInfo = new JspInfo();

        /// <summary>
        /// 托盘图标。界面类型的值以 object 保存，不用界面的代码(如 Mono 下)也能加载 SysInfo
        /// </summary>
        private static object _tb;
        public static TaskbarIcon tb
        {
            get { return (TaskbarIcon)_tb; }
            set { _tb = value; }
        }

        public static User user;

        /// <summary>
        /// 已打开的窗口
        /// </summary>
        private static object _winlist;
        public static Dictionary<string, Window> winlist
        {
            get
            {
                if (_winlist == null)
                {
                    _winlist = new Dictionary<string, Window>();
                }
                return (Dictionary<string, Window>)_winlist;
            }
        }

        /// <summary>
        /// 修复记录
        /// </summary>
        public static ObservableCollection<FixEvent> FixHistory = new ObservableCollection<FixEvent>();
    }
}
