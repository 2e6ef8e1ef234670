/*
 * When opened with a tax code and printer name, the window looks up the printer's driver name and
 * asks the SCJS_GARMEDEX_PRINT_CONFIG service for that printer's hardware configuration. It
 * applies the result with PrinterUtil.setPrinterParameter. Results go out through
 * onSetParamComplete: 1 with printer.dbwz on success, -999 when the returned printername is
 * "-999error", and 0 when no printer comes back or anything throws. In every failure case dbwz is
 * "-999error". The work runs on a background thread started on Loaded, so the event is raised off
 * the UI thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using britenex.Utils;
using System.Threading;

using britenex.pojo;


namespace britenex.Content.tax.onekey
{
    /// <summary>
    /// W_onekey.xaml 的交互逻辑
    /// </summary>
    public partial class W_onekey : Window
    {
        /// <summary>
        /// 接受安装主窗口传过来的回调事件
        /// </summary>
        public event OnSetParamComplete onSetParamComplete;
        public delegate void OnSetParamComplete(int isComplete, string dangban);

        private string _taxcode;
        private string _mainPrinter;
        private string dbwz;
        public W_onekey()
        {
            InitializeComponent();
            // Only this constructor presets dbwz; on the other path doit assigns it before each
            // report.
            dbwz = "";
        }

        /// <summary>
        /// Starts fetching the configuration once the window is shown, so subscribers to
        /// onSetParamComplete attached before ShowDialog hear the result.
        /// </summary>
        public W_onekey(string taxcode, string mainPrinter)
        {
            InitializeComponent();
            _taxcode = taxcode;
            _mainPrinter = mainPrinter;
            Thread thread = new Thread(doit);
            thread.IsBackground = true;
            // The thread is only started once Loaded fires, so handlers attached between
            // construction and showing are in place.
            Loaded += (sender, e) => thread.Start();
        }

        private void doit()
        {
            try
            {
                string _printerDriverName = PrinterUtil.getPrinterDriverName(_mainPrinter);//获取连接打印机选项(程序需要的默认打印机名称)
                // The driver name is lowercased before it goes into the request XML together with
                // the tax code and "fp".
                britenex.pojo.Printer printer = XmlUtil.GetHWConfigMsg(_mainPrinter: _mainPrinter, _hwconfig: NetUtil.DoWs("SCJS_GARMEDEX_PRINT_CONFIG", XmlUtil.HardwareConfigXML(_taxcode, _printerDriverName.ToLower(), "fp")));
                if (printer != null)//有设备
                {
                    if (printer.printername == "-999error")//读取配置信息有误
                    {
                        dbwz = "-999error";
                        // This is raised on the worker thread, so a handler that touches UI has to
                        // go through a Dispatcher.
                        onSetParamComplete(-999, dbwz);
                    }
                    else//读取到正常的配置信息
                    {
                        PrinterUtil.setPrinterParameter(printer, SoftUtil.findFWSKCFGDIR(_taxcode, "0"));
                        dbwz = printer.dbwz;
                        onSetParamComplete(1, dbwz);
                    }

                }
                else//没有设备
                {
                    dbwz = "-999error";
                    onSetParamComplete(0, dbwz);
                }
            }
            catch (Exception ex)
            {
                LogUtil.e(ex);
                dbwz = "-999error";
                onSetParamComplete(0, dbwz);
            }
        }
    }
}
