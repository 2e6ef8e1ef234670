/*
 * Three string properties that describe one repair result: a title, jg and scjs.
 */
namespace britenex.pojo
{
    /// <summary>
    /// 修复结果对象
    /// </summary>
	class FixEvent
	{
        public string title { get; set; }
        public string jg { get; set; }
        public string scjs { get; set; }
	}
}
