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
            List<string> taxLists = SoftUtil.getTaxCode();
            switch (taxLists.Count)
            {
                case 0:
                    DgUtil.showDg("提示！", "尚未安装开票软件！", 0);
                    break;
                case 1:
                    SoftUtil.KpRestore(taxLists[0]);
                    break;
                default:
                    W_SELECT_TAXCODE TaxValues = new W_SELECT_TAXCODE(taxLists);
                    TaxValues.TaxValuesEvent += (sender, e) =>
                    {
                        TaxValues.Close();
                        if (e.taxcode != null)
                        {
                            SoftUtil.KpRestore(e.taxcode);
                        }
                    };
                    TaxValues.ShowDialog();
                    break;
            }
        }

        /// <summary>
        /// Picks the invoice printer (W_selectprinter), then sets it up from the server's settings
        /// (W_onekey). "-999" means the choice was cancelled.
        /// </summary>
        public void PrinterOneKeyConfig()
        {
            List<string> taxLists = SoftUtil.getTaxCode();
            if (taxLists.Count == 0)
            {
                DgUtil.showDg("提示！", "尚未安装开票软件！", 0);
                return;
            }
            W_selectprinter select = new W_selectprinter(taxLists[0]);
            select.onSelectPrinterComplete += (taxcode, printer) =>
            {
                select.Close();
                if (printer != "-999")
                {
                    new W_onekey(taxcode, printer) { Owner = Application.Current.MainWindow }.ShowDialog();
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
