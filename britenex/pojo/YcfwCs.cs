namespace britenex.pojo
{
    /// <summary>
    /// 远程服务(蜂鸟)客户端启动参数, StartWeb1800Client 的参数
    /// </summary>
    public class YcfwCs
    {
        public int Type;
        public int ShowFlag;
        public string ServiceID;
        public string UserID;
        public string UserPwd;
        public string UserName;
        public string ServiceCode;
        public string GpID;
        public string SpName;
        public string CoNo;
        public string CompanyName;
        public string Tel;
        public string Mobile;
        public string Email;
        public string ProductName;
        public string ProductModel;
        public string SerialNo;
        public string Address;
        public string Fax;
        public string Website;
        public string StartTime;
        public string ExtParam;
        public string ExtParam2;
    }
}
