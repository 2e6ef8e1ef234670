using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;


using britenex.Utils;
using Hardcodet.Wpf.TaskbarNotification;
using britenex.pojo;
using britenex.Model;
using britenex.Content.pub;
using WPF.DazzleUI2.Controls;

namespace britenex.Content.tax.back
{
    /// <summary>
    /// 备份开票数据
    /// </summary>
    class U_KP_BACK
    {
        public void DoBack()
        {
            SoftUtil.doLog(SoftUtil._BACK, SoftUtil._OPEN);
            List<string> taxLists = SoftUtil.getTaxCode();
            // No tax codes means no invoicing software is installed. One tax code is backed up directly.
            // Two or more ask the user to choose through a modal dialog.
            switch (taxLists.Count)
            {
                case 0:
                    DgUtil.showDg("提示！", "尚未安装开票软件！", 0);
                    break;
                case 1:
                    SoftUtil.KpBack(taxLists[0], 0);
                    break;
                default:
                    W_SELECT_TAXCODE TaxValues = new W_SELECT_TAXCODE(taxLists);
                    TaxValues.TaxValuesEvent += new W_SELECT_TAXCODE.TaxValuesHandler(TaxValues_TaxValuesEvent);
                    TaxValues.ShowActivated = true;
                    TaxValues.ShowDialog();
                    break;
            }
        }

        /// <summary>
        /// The selector closes itself here whatever the outcome. A null taxcode means nothing was
        /// chosen, so no backup happens.
        /// </summary>
        private void TaxValues_TaxValuesEvent(object sender, TaxValuesEventArgs e)
        {
            W_SELECT_TAXCODE w = sender as W_SELECT_TAXCODE;
            w.Close();
            if (e.taxcode != null)
            {
                SoftUtil.KpBack(e.taxcode, 0);
            }
        }
    }
}
