/*
 * Two-tab view whose pages are built on first selection. init_items maps tab indices to their
 * TabItems. The selection handler creates the page for a new index, caches it in tabs, and sets it
 * as that TabItem's content.
 */
using System.Windows;
using System.Windows.Controls;
using britenex.Content.jzl.GYGM;

namespace britenex.Content.jzl
{
    /// <summary>
    /// UC_jzl.xaml 的交互逻辑
    /// </summary>
    public partial class UC_jzl : UserControl
    {
        public UC_jzl()
        {
            InitializeComponent();
            init_items();
        }
        /// <summary>
        /// page is the tab count, and _GY and _GM are tab indices. They must match the tab order in
        /// the TabControl, because SelectedIndex indexes both arrays.
        /// </summary>
        private static readonly int page = 2;
        private static readonly int _GY = 0;
        private static readonly int _GM = 1;
        private TabItem[] items = new TabItem[UC_jzl.page];
        private Grid[] tabs = new Grid[UC_jzl.page];

        void init_items()
        {
            items[_GY] = item_gy;
            items[_GM] = item_gm;
        }
        private void tc_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged also bubbles up from selectors inside the pages; checking Source
            // skips events that do not come from a TabControl.
            if (e.Source is TabControl)
            {
                TabControl tab = sender as TabControl;
                int index = tab.SelectedIndex;
                // Each page is built only on its first visit and then reused, so it keeps its
                // state between visits.
                if (tabs[index] == null)
                {
                    tabs[index] = new Grid();
                    if (index == _GY)
                    {
                        tabs[index].Children.Add(new UC_GY());
                    }
                    else if(index == _GM)
                    {
                        tabs[index].Children.Add(new GYGM.UC_GM());
                    }
                }
                items[index].Content = tabs[index];
            }
        }
    }
}
