using System.Collections.Generic;

namespace britenex.Utils.Interface
{
    /// <summary>
    /// 服务报文: 由税号列表组装请求
    /// </summary>
    interface BaseService
    {
        string DoGet(List<string> taxcodes);
    }
}
