// Stand-in for the maker's service-rating plug-in (BackGroudUtil, id XTPJ0001), which can't be had:
// the window britenex creates with the arguments DllUtil.GetArgs builds; it lists what it was given.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ServiceRate
{
    public class MainWindow : Window
    {
        public MainWindow(Dictionary<string, object> args)
        {
            Title = "ServiceRate";
            Width = 400;
            Height = 300;
            Content = new TextBlock { Text = string.Join("\n", args.Keys.Select(k => k + " = " + args[k])), Margin = new Thickness(12) };
        }
    }
}
