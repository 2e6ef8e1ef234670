// Stand-in for the maker's tax-disk panel plug-in JspQ, which can't be had: the user control UC_Jsp
// hosts, built with the arguments DllUtil.GetArgs gives (plus "Path" and "win"); it shows the path.
using System.Collections.Generic;
using System.Windows.Controls;

namespace JspQ.Content
{
    public class UC_Q : UserControl
    {
        public UC_Q(Dictionary<string, object> args)
        {
            Content = new TextBlock { Text = args.ContainsKey("Path") ? args["Path"] as string : "" };
        }
    }
}
