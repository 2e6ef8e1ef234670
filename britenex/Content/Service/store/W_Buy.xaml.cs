/*
 * A draggable dialog that shows one product's name, id, description, price and picture, all taken
 * from the Product passed in, and closes on its button.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using britenex.pojo;
using britenex.Model;
using britenex.Utils;

namespace britenex.Content.Service.store
{
    /// W_Buy.xaml 的交互逻辑
    public partial class W_Buy : Window
    {
        private Product _p;

        public W_Buy(Product p)
        {
            InitializeComponent();
            _p = new Product();
            _p = p;
            InitInfo();
        }


        public void InitInfo()
        {
            ShopTitle.Text = _p.name;
            lbl_name.Content = _p.name;
            lbl_id.Content = _p.productId;
            lbl_desc.Content = _p.productDesc;
            // The price gets a currency prefix, so a price of "2999" shows as RMB:2999.
            lbl_price.Content = "RMB:" + _p.price;
            img_shop.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(_p.productPic, UriKind.RelativeOrAbsolute));
        }


        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left mouse button is down, so that failure is swallowed
            // and the window just stays put.
            try
            {
                this.DragMove();
            }
            catch (Exception)
            {

            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
