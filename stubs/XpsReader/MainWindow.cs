// Stand-in for the maker's document-reader plug-in (BackGroudUtil, id XTXPS01), which can't be had:
// the window britenex creates with the arguments DllUtil.GetArgs builds; it lists what it was given.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace XpsReader
{
    public class MainWindow : Window
    {
        public MainWindow(Dictionary<string, object> args)
        {
            Title = "XpsReader";
            Width = 400;
            Height = 300;
            Content = new TextBlock { Text = string.Join("\n", args.Keys.Select(k => k + " = " + args[k])), Margin = new Thickness(12) };
        }
    }
}
