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
