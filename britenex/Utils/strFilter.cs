/*
 * Replaces angle brackets with the full-width 《 and 》 and single quotes with double quotes, and
 * returns an empty string for null input.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace britenex.Utils
{
    class strFilter
    {
        public static int hascheckin = 0;



        /// <summary>
        /// 过滤掉HtmlString
        /// </summary>
        public static string NoHtml(string Htmlstring)
        {
                if (Htmlstring == null) return "";
            Htmlstring = Htmlstring.Replace("<", "《");
            Htmlstring = Htmlstring.Replace(">", "》");
            Htmlstring = Htmlstring.Replace("'", "\"");
            return Htmlstring;
        }





    }
}
