namespace britenex.pojo
{
    /// <summary>
    /// 打印机配置: 打印机名称与打印位置(边距)
    /// </summary>
    public class Printer
    {
        public string printername { get; set; }
        public string dbwz { get; set; }
    }
}
