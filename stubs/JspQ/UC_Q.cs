// Stand-in for the maker's tax-disk panel plug-in JspQ, which can't be had: the user control UC_Jsp
// hosts, built with the arguments DllUtil.GetArgs gives (plus "Path" and "win"); it shows the path, and
// follows the tax disk through "allinfo" (britenex's JspInfo: its OnAllInfo event and jsp's TaxCode/Status).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Controls;

namespace JspQ.Content
{
    public class UC_Q : UserControl
    {
        public UC_Q(Dictionary<string, object> args)
        {
            Content = new TextBlock { Text = args.ContainsKey("Path") ? args["Path"] as string : "" };
            if (args.ContainsKey("allinfo"))
            {
                EventInfo e = args["allinfo"].GetType().GetEvent("OnAllInfo");
                e.AddEventHandler(args["allinfo"], Delegate.CreateDelegate(e.EventHandlerType, this, GetType().GetMethod("OnAllInfo", BindingFlags.Instance | BindingFlags.NonPublic)));
            }
        }

        void OnAllInfo(object info)
        {
            object jsp = info.GetType().GetProperty("jsp").GetValue(info, null);
            string text = jsp.GetType().GetProperty("TaxCode").GetValue(jsp, null) + " " + jsp.GetType().GetProperty("Status").GetValue(jsp, null);
            Dispatcher.BeginInvoke(new Action(() => Content = new TextBlock { Text = text }));
        }
    }
}
