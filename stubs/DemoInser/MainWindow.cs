// Stand-in for the maker's fast-invoicing plug-in (TileManager.OpenFastKp), which can't be had:
// the window britenex creates with the arguments DllUtil.GetArgs builds; it lists what it was given.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DemoInser
{
    public class MainWindow : Window
    {
        public MainWindow(Dictionary<string, object> args)
        {
            Title = "DemoInser";
            Width = 400;
            Height = 300;
            Content = new TextBlock { Text = string.Join("\n", args.Keys.Select(k => k + " = " + args[k])), Margin = new Thickness(12) };
        }
    }
}
