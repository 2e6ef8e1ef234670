/*
 * Static settings shared by all windows: the request function and the service choice.
 */
using System;

namespace Onlinesb.pojo
{
    class WsFunc
    {
        public static Func<string, string, string> ws { get; set; }
        public static bool isDebug = true;
    }
}
