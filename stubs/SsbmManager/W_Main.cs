// Stand-in for the maker's tax-code card manager plug-in (TileManager.OpenSsbmManager), which can't be had:
// the window britenex creates with the arguments DllUtil.GetArgs builds; it lists what it was given.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SsbmManager.Content.Main
{
    public class W_Main : Window
    {
        public W_Main(Dictionary<string, object> args)
        {
            Title = "SsbmManager";
            Width = 400;
            Height = 300;
            Content = new TextBlock { Text = string.Join("\n", args.Keys.Select(k => k + " = " + args[k])), Margin = new Thickness(12) };
        }
    }
}
