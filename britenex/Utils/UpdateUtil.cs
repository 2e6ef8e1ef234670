using System;
using System.Reflection;
namespace britenex.Utils
{
    class UpdateUtil
    {
        /// <summary>
        /// 版本更新
        /// </summary>
        public static string check(string _version,string _url)
        {
            // Loads by display name, so the assembly must be resolvable from the application's
            // probing paths.
            Assembly assembly = Assembly.Load("JsyUpdate");
            Type type = assembly.GetType("JsyUpdate.UpdateMain");
            object _obj = Activator.CreateInstance(type);

            MethodInfo methodInfo;
            methodInfo = type.GetMethod("DoUpdate");

            // Version and URL are passed in that order; a null return from DoUpdate makes ToString
            // throw.
            return methodInfo.Invoke(_obj, new object[] { _version,_url }).ToString();
        }
    }
}
