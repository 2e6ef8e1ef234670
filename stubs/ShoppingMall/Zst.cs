// Stand-in for the maker's shop plug-in (TestU, DllUtil.ExeDll_Loal), which can't be had:
// the window britenex creates with the arguments DllUtil.GetArgs builds; it lists what it was given.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ShoppingMall
{
    public class Zst : Window
    {
        public Zst(Dictionary<string, object> args)
        {
            Title = "ShoppingMall";
            Width = 400;
            Height = 300;
            Content = new TextBlock { Text = string.Join("\n", args.Keys.Select(k => k + " = " + args[k])), Margin = new Thickness(12) };
        }
    }
}
