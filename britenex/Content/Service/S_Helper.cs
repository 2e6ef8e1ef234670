/*
 * Opens the store window modally for one product category, sets its heading text, and blocks the
 * caller until that window is closed.
 */
using britenex.Content.Service.store;

namespace britenex.Content.Service
{
    class S_Helper
    {
       
        public static void ShoppingComputer()
        {
            W_Store storeWindow = new W_Store(W_Store.TYPE_COMPUTER);
            storeWindow.ShopTitle.Text = "税控电脑";
            storeWindow.ShowDialog();
        }

        public static void ShoppingPrinter()
        {
            W_Store storeWindow = new W_Store(W_Store.TYPE_PRINTER);
            storeWindow.ShopTitle.Text = "税控打印机";
            storeWindow.ShowDialog();
        }

    }
}
