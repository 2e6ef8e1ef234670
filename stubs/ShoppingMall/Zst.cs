// Stand-in for the maker's shop plug-in (TestU, DllUtil.ExeDll_Loal), which can't be had: DllUtil.ExeDll
// creates it without arguments and calls DoService with the arguments DllUtil.GetArgs builds; it lists
// what it was given in a window.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ShoppingMall
{
    public class Zst : Window
    {
        public Zst()
        {
            Title = "ShoppingMall";
            Width = 400;
            Height = 300;
        }

        public bool? DoService(Dictionary<string, object> args)
        {
            Content = new TextBlock { Text = string.Join("\n", args.Keys.Select(k => k + " = " + args[k])), Margin = new Thickness(12) };
            return ShowDialog();
        }
    }
}
