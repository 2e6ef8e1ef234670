// Stand-in for the maker's invoice-management extension JsyFunDllExtension, which can't be had: the two
// forms SoftUtil.openFGPL/openFPYJ create and initialise with the tax code and the copied database path.
// FileVersion 3.0.0.2 is the one InitUtil.check keeps.
using System.Windows.Forms;

namespace JsyFunDllExtension.fpgl
{
    public class fpgl_main : Form
    {
        public void InitTaxcodeAndMessage1(string taxcode, string flag, string db, string original)
        {
            Text = "发票管理 " + taxcode;
            Controls.Add(new Label { Text = db, Dock = DockStyle.Fill });
        }
    }

    public class fpgl_fpyj : Form
    {
        public void InitTaxcodeAndMessage(string taxcode, string flag, string db)
        {
            Text = "发票验旧 " + taxcode;
            Controls.Add(new Label { Text = db, Dock = DockStyle.Fill });
        }
    }
}
