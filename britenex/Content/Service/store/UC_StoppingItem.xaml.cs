/*
 * A user control that shows one product's name, price and picture, and hands the product back to
 * click handlers through GetProduct.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using britenex.Utils;
using britenex.pojo;

namespace britenex.Content.Service.store
{
    /// UC_StoppingItem.xaml 的交互逻辑
    public partial class UC_StoppingItem : UserControl
    {
        private Product _p;


        public string tooltip = "";

        public Product GetProduct()
        {
            return _p;
        }

        public UC_StoppingItem(Product p)
        {
            InitializeComponent();
            // The fresh Product is overwritten by p on the next line, so only p is kept.
            _p = new Product();
            _p = p;
            InitString();
        }

        public void InitString()
        {
            lbl_itemName.Text = _p.name;
            lbl_itemPrice.Text = _p.price;
            // An invalid productPic string makes the Uri constructor throw here, so the control is
            // not built.
            img_itempic.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(_p.productPic, UriKind.RelativeOrAbsolute));
            tooltip = _p.name;
        }


    }
}
