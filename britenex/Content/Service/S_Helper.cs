using britenex.Content.Service.store;

namespace britenex.Content.Service
{
    class S_Helper
    {
       
        public static void ShoppingComputer()
        {
            W_Store sToolWindow = new W_Store(W_Store.TYPE_COMPUTER);
            // The title is set after construction but before the window shows. The store shows
            // this text in its title bar.
            sToolWindow.ShopTitle.Text = "税控电脑";
            sToolWindow.ShowDialog();
        }

        public static void ShoppingPrinter()
        {
            W_Store sToolWindow = new W_Store(W_Store.TYPE_PRINTER);
            sToolWindow.ShopTitle.Text = "税控打印机";
            sToolWindow.ShowDialog();
        }

    }
}
