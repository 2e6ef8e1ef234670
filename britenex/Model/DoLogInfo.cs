/*
 * Maps log codes, held as strings, to Chinese descriptions through a list of [code, description]
 * pairs that each instance fills in its constructor; GetLogDescribeFromMK searches that list.
 */
using System.Collections.Generic;

namespace britenex.Model
{
	class DoLogInfo
	{
        //日志标志解释
        public List<string[]> LogList = new List<string[]>();
        public DoLogInfo()
        {
            // Each array holds the code at index 0 and the text at index 1. The codes are not
            // contiguous, so the list is searched rather than indexed.
            LogList.Add(new string[]{"1","申报系统账号异常"});
            LogList.Add(new string[]{"14","打印参数异常"});
            LogList.Add(new string[]{"15","系统时钟异常"});
            LogList.Add(new string[]{"16","开票软件上传地址异常"});
            LogList.Add(new string[]{"17","开票软件数据库版本异常"});
            LogList.Add(new string[]{"40","字体异常"});
        }

        /// <summary>
        /// Scans the whole list with ordinal string equality and no early exit, so if a code
        /// appeared twice the last match would win. For example, "14" gives 打印参数异常, while "01" or
        /// any code that is absent gives the literal four-character string "null", not a null
        /// reference.
        /// </summary>
        public string GetLogDescribeFromMK(string mk)
        {
            string rvs = "null";
            foreach(string[] s in LogList)
            {
                if(s[0] == mk)
                {
                    rvs = s[1];
                }
            }
            return rvs;
        }
	}
}
