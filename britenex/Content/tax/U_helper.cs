using System.Collections.Generic;
using System.Windows;
using britenex.Content.market;
using britenex.Content.message;
using britenex.Content.pub;
using britenex.Content.Service;
using britenex.Content.tax.back;
using britenex.Content.tax.onekey;
using britenex.pojo;
using britenex.Utils;

namespace britenex.Content.tax
{
    /// <summary>
    /// The tax tools that BtnInfo's dialog buttons name (softUrl britenex.Content.tax.U_helper,
    /// softMethod one of these).
    /// </summary>
    class U_helper
    {
        private Utils.TileManager.TileManager tile = new Utils.TileManager.TileManager();

        public void KpBackup()
        {
            new U_KP_BACK().DoBack();
        }

        /// <summary>
        /// Restores the last backup of a tax code, chosen as U_KP_BACK chooses it for a backup.
        /// </summary>
        public void KpRestore()
        {
            ForTaxCode(SoftUtil.KpRestore);
        }

        /// <summary>
        /// Picks the tax code and the invoice printer (W_selectprinter), then sets it up from the
        /// server's settings (W_onekey). "-999" means the choice was cancelled.
        /// </summary>
        public void PrinterOneKeyConfig()
        {
            ForTaxCode(SelectPrinter);
        }

        /// <summary>
        /// Runs act for the installed tax code, asking with W_SELECT_TAXCODE when there are several.
        /// </summary>
        private void ForTaxCode(System.Action<string> act)
        {
            List<string> taxLists = SoftUtil.getTaxCode();
            switch (taxLists.Count)
            {
                case 0:
                    DgUtil.showDg("提示！", "尚未安装开票软件！", 0);
                    break;
                case 1:
                    act(taxLists[0]);
                    break;
                default:
                    W_SELECT_TAXCODE TaxValues = new W_SELECT_TAXCODE(taxLists);
                    TaxValues.TaxValuesEvent += (sender, e) =>
                    {
                        TaxValues.Close();
                        if (e.taxcode != null)
                        {
                            act(e.taxcode);
                        }
                    };
                    TaxValues.ShowDialog();
                    break;
            }
        }

        private void SelectPrinter(string taxcode)
        {
            W_selectprinter select = new W_selectprinter(taxcode);
            select.onSelectPrinterComplete += (code, printer) =>
            {
                select.Close();
                if (printer != "-999")
                {
                    W_onekey onekey = new W_onekey(code, printer) { Owner = Application.Current.MainWindow };
                    // W_onekey raises this from its own thread: show the result on the UI thread.
                    onekey.onSetParamComplete += (isComplete, dangban) => onekey.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        onekey.Close();
                        if (isComplete == 1)
                        {
                            DgUtil.showDg("打印机设置完成", "请将挡板调整至" + dangban + "处", 0);
                        }
                        else
                        {
                            DgUtil.showDg("提示！", "打印机设置失败！", 0);
                        }
                    }));
                    onekey.ShowDialog();
                }
            };
            select.Owner = Application.Current.MainWindow;
            select.ShowDialog();
        }

        public void DoFix()
        {
            new W_CheckXM { Owner = Application.Current.MainWindow }.ShowDialog();
        }

        public void DoFWF()
        {
            tile.PayFwf();
        }

        public void DoJFJL()
        {
            new W_ALL_FWF().ShowDialog();
        }

        public void DoTel()
        {
            new W_Tel { Owner = Application.Current.MainWindow }.ShowDialog();
        }

        public void DoSuggest()
        {
            new W_Suggest { Owner = Application.Current.MainWindow }.ShowDialog();
        }

        public void DoFwf_FWKP()
        {
            tile.PayFwfFwsk();
        }

        public void DoFwf_WSSB()
        {
            tile.PayFwfWssb();
        }

        public void DoFwf_QDZS()
        {
            tile.PayFwfQdzs();
        }

        public void Do_Kppx()
        {
            new XpsViewer("kppx", "xps") { Owner = Application.Current.MainWindow }.ShowDialog();
        }

        public void Do_ShoppingCart()
        {
            new W_Market_Main { Owner = Application.Current.MainWindow }.ShowDialog();
        }
    }
}
