namespace britenex.pojo
{
    /// <summary>
    /// 商城商品
    /// </summary>
    public class Product
    {
        public string productId { get; set; }
        public string name { get; set; }
        public string price { get; set; }
        public string productDesc { get; set; }
        public string productPic { get; set; }
    }
}
