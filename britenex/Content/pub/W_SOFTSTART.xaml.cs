/*
 * Once the window loads, it runs a software entry's startup on a background thread, chosen by the
 * entry's regpath. For a WSSB entry, doServerSync filters tax codes and hands them to
 * WssbUtil.DoUser. For a YJCZ entry, it launches the entry's program. It then reports back through
 * onActivityResult. printerInitial queues printer setup for one tax code on the UI dispatcher and
 * shares the autoConfigLogged flag with doServerSync.
 */
namespace britenex.Content.pub
{
    using britenex.pojo;
    using britenex.Utils;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
using ThreeTicketInOne.Pojo;

    public partial class W_SOFTSTART : Window
    {
        public Soft _soft;
        public int _itemIndex;
        public object _sender;
        private Thread t;
        private bool autoConfigLogged;

        public event OnActivityResult onActivityResult;

        public W_SOFTSTART()
        {
            this.InitializeComponent();
        }

        public W_SOFTSTART(object sender, Soft soft)
        {
            this.InitializeComponent();
            this._sender = sender;
            this._soft = soft;
            // -999 marks that no item index was given; it is passed unchanged to onActivityResult.
            this._itemIndex = -999;
        }

        public W_SOFTSTART(object sender, Soft soft, int itemIndex)
        {
            this.InitializeComponent();
            this._sender = sender;
            this._soft = soft;
            this._itemIndex = itemIndex;
        }

        private void doKpCz(Soft soft)
        {
            using (Process process = new Process())
            {
                SoftUtil.doLog(SoftUtil._YJCZ.ToString(), SoftUtil._OPEN);
                // The working directory is softDir joined under the process's current directory
                // with a backslash.
                process.StartInfo.WorkingDirectory = Environment.CurrentDirectory + @"\" + soft.softDir;
                process.StartInfo.FileName = soft.openfile;
                process.Start();
            }
        }

        private void doServerSync()
        {
            List<string> seriallist = new List<string>();
            this.autoConfigLogged = false;
            LogUtil.wr("检测申报环境");
            if (this._soft.regpath == SoftUtil._WSSB.ToString())
            {
                LogUtil.wr("发现申报环境");
                this.doWssb(this._soft);
            }
            if (this._soft.regpath == SoftUtil._YJCZ.ToString())
            {
                this.doKpCz(this._soft);
            }
            // The callback runs on this background thread and always reports isFinish as true with
            // an empty list.
            this.onActivityResult(this._sender, this._soft, true, this._itemIndex, this, seriallist);
        }

        private void doWssb(Soft soft)
        {
            soft.KhPath = SoftUtil.GetPathFromRegister(soft);
            // Nothing is done when the registry yields no client path, whether null or empty.
            if ((soft.KhPath != null) && (soft.KhPath != ""))
            {
                List<string> taxcodes = SoftUtil.getTaxCode();
                List<string> taxcodeFromWSSB = SoftUtil.getTaxCodeFromWSSB();
                // Looping over a copy lets codes be removed from taxcodes without invalidating the
                // enumerator. For example, taxcodes A, B, C with B already known to WSSB leaves A
                // and C for DoUser.
                List<string> stakTaxCodes = new List<string>(taxcodes.ToArray());
                using (List<string>.Enumerator enumerator = stakTaxCodes.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        string current = enumerator.Current;
                        if (taxcodeFromWSSB.Contains(current))
                        {
                            taxcodes.Remove(current);
                        }
                    }
                }
                WssbUtil.DoUser(soft, taxcodes);
            }
        }

        private void printerInitial(string itaxcode)
        {
            // The work is queued to the UI thread, so this method returns before the printer is
            // configured.
            base.Dispatcher.BeginInvoke(new Action(delegate {
                string printerrulefile = SoftUtil.findFWSKCFGDIR(itaxcode, "0");
                // Printer setup runs only when the rule file for this code isn't already
                // configured.
                if (!PrinterUtil.IsPrinterHasBeenConfig(printerrulefile))
                {
                    try
                    {
                        string drivername = PrinterUtil.getPrinterDriverName(PrinterUtil.DefaultPrinter);
                        // The web service gets the code, the default printer's lowercased driver
                        // name and "fp"; its reply becomes a Printer.
                        Printer vo = XmlUtil.GetHWConfigMsg(PrinterUtil.DefaultPrinter, NetUtil.DoWs("SCJS_GARMEDEX_PRINT_CONFIG", XmlUtil.HardwareConfigXML(itaxcode, drivername.ToLower(), "fp")));
                        // A null result or the "-999error" printer name means no config, and
                        // nothing is changed.
                        if ((vo != null) && (vo.printername != "-999error"))
                        {
                            PrinterUtil.setPrinterParameter(vo, SoftUtil.findFWSKCFGDIR(itaxcode, "0"));
                            DgUtil.showDg("打印机初始化完成", "请将挡板调整至" + vo.dbwz + "处", 0);
                            // autoConfigLogged, cleared in doServerSync, limits the auto-config log to once
                            // per sync even if several codes configure a printer.
                            if (!this.autoConfigLogged)
                            {
                                this.autoConfigLogged = true;
                                SoftUtil.doLog(SoftUtil._PRINTER, SoftUtil._AUTOCONFIG);
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        // Errors from the lookup or setup are logged and swallowed, so no dialog
                        // or log entry follows.
                        LogUtil.e(exception);
                    }
                }
            }), new object[0]);
        }

        private void regeditCheck()
        {
            // The auto-config log is written only when registration reports true.
            if (DbUpdateSlove.doRegisterFwsk())
            {
                SoftUtil.doLog(SoftUtil._KPREGVERSION, SoftUtil._AUTOCONFIG);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.t = new Thread(new ThreadStart(this.doServerSync));
            this.t.IsBackground = true;
            this.t.Start();
        }

        public delegate void OnActivityResult(object sender, Soft soft, bool isFinish, int index, W_SOFTSTART _wss, List<string> strList);
    }
}
