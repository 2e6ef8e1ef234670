namespace britenex.pojo.Pay
{
    /// <summary>
    /// 订单商品
    /// </summary>
    public class Product
    {
        public string Pid { get; set; }
        public string UnitPrice { get; set; }
        public string SL { get; set; }
        public string Bz { get; set; }
        public string Spkz { get; set; }
    }
}
