/*
 * Plain record for a bank: an id, a display name and a relative image URI.
 */
namespace britenex.pojo
{
	class Bank
	{
        //银行编号
        public string BankID { get; set; }

        //银行名称
        public string BankName { get; set; }

        //相对地址
        public string ImgUri { get; set; }
	}
}
