namespace britenex.pojo
{
    /// <summary>
    /// 缴费
    /// </summary>
	public class Jf
	{
        /// <summary>
        /// All values are kept as plain strings.
        /// </summary>
        public string mc { get; set; }//名称
        public string bz { get; set; }//备注
        public string status { get; set; }//状态
	}
}
