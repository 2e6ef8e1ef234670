/*
 * Static holder for values shared across the program: a ws delegate, received XML, a bh value, two
 * MetroWindow references and two string callbacks.
 */
using System;
using MakeResource;
using Gma.QrCodeNet.Encoding.Windows.Render;
using System.Windows.Controls;
using MahApps.Metro.Controls;

namespace Operation.pojo
{
    class WsFunc
    {
        public static Func<String, String, String> ws { get; set; }
        public static String rcvxml { get; set; }
        /// <summary>
        /// A plain field that defaults to true, unlike the isDebug field in UC_Finish, which
        /// defaults to false.
        /// </summary>
        public static bool isDebug = true;
        public static String bh { get; set; }
        public static MetroWindow Window { get; set; }
        public static MetroWindow FinishWindow { get; set; }
        public static Action<String> TipAction;

        public static Action<String> FinishAction { get; set; }
    }
}
