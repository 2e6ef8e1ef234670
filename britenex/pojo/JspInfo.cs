using System.ComponentModel;

namespace britenex.pojo
{
    /// <summary>
    /// 金税盘(jsp)、税控盘(skp)信息与登录用户
    /// </summary>
    public class JspInfo : INotifyPropertyChanged
    {
        public delegate void AllInfoDelegate(JspInfo jspInfo);

        /// <summary>
        /// 盘信息更新
        /// </summary>
        public event AllInfoDelegate OnAllInfo;

        public event PropertyChangedEventHandler PropertyChanged;

        public Disk jsp { get; set; } = new Disk();
        public Disk skp { get; set; } = new Disk();

        private User userInfo;
        public User UserInfo
        {
            get { return userInfo; }
            set
            {
                userInfo = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("UserInfo"));
                }
            }
        }

        /// <summary>
        /// UsbDisTaxId 的 UsbWatcher 报告金税盘(WsFunc.UsbAction): state 2 服务端已确认(I)，1 未确认(N)，0 已拔出(O，
        /// 税号、分机号清空)；更新 jsp 后触发 OnAllInfo
        /// </summary>
        public void UsbAction(int state, string taxcode, string fjh)
        {
            jsp.TaxCode = taxcode;
            jsp.Fjh = fjh;
            jsp.Status = state == 2 ? "I" : state == 1 ? "N" : "O";
            if (OnAllInfo != null)
            {
                OnAllInfo(this);
            }
        }

        /// <summary>
        /// 一个盘: 税号、分机号、状态 (I 已插入)
        /// </summary>
        public class Disk
        {
            public string TaxCode { get; set; }
            public string Fjh { get; set; }
            public string Status { get; set; }
        }
    }
}
