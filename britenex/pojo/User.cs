using System.Collections.Generic;

namespace britenex.pojo
{
    /// <summary>
    /// 登录用户 (taxcode, password and rem are properties, for binding)
    /// </summary>
    public class User
    {
        public string taxcode { get; set; }
        public string password { get; set; }
        public string rem { get; set; }
        public string police_taxcode { get; set; }
        public List<string> ProductList { get; set; }
        public string gpid { get; set; }
        public string mc { get; set; }
    }
}
