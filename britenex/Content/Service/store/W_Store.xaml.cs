/*
 * Lays out a grid of product tiles for one category on a canvas and opens a modal detail window
 * for whichever tile is clicked. The category number from the constructor picks a product list
 * from ShopInfo. Each tile keeps its own Product, which the click handler reads back through
 * GetProduct.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Collections.Generic;
using britenex.Model;
using britenex.Utils;
using britenex.pojo;

namespace britenex.Content.Service.store
{
    /// W_Store.xaml 的交互逻辑
    public partial class W_Store : Window
    {

        /// <summary>
        /// These values match the case labels in InitItem; any other type leaves the list empty and
        /// shows no tiles.
        /// </summary>
        public static readonly int TYPE_COMPUTER = 0;
        public static readonly int TYPE_PRINTER = 1;

        public W_Store(int type)
        {
            InitializeComponent();
            InitItem(type);
        }


        private void InitItem(int type)
        {
            // Tiles sit 170 apart across and 220 down, five per row: lefts go 75, 245, 415, 585,
            // 755, and the next would be 925, which reaches 170*5+75, so it wraps to 75 on a new
            // row.
            int left = 75; int top = 50;
            container.Children.Clear();
            List<Product> ps=new List<Product>();
            switch (type)
            {
                case 0:
                    ps = ShopInfo.SHOPMAP_COMP;
                    break;
                case 1:
                    ps = ShopInfo.SHOPMAP_PRINT;
                    break;
            }
       
            if (ps.Count > 0)
            {
       

                foreach (var p in ps)
                {
                    UC_StoppingItem sItem =
                        new UC_StoppingItem(p);
                    sItem.MouseDown += sItem_MouseDown;
                    Canvas.SetLeft(sItem, left);
                    Canvas.SetTop(sItem, top);
                    container.Children.Add(sItem);
                    left += 170;
                    if (left >= (170 * 5 + 75))
                    {
                        left = 75;
                        top += 220;
                    }
                }
            }
        }

        void sItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            UC_StoppingItem sItem = sender as UC_StoppingItem;
    
            W_Buy buyWindow = new W_Buy(sItem.GetProduct());
            buyWindow.ShowDialog();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.DragMove();
            }
            catch
            {

            }
        }





    }
}
