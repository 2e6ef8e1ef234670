/*
 * Watches USB plug and unplug events for a disk whose device ID contains a fixed marker, splits
 * its "taxcode.fjh" string and reports states through WsFunc.UsbAction: 1 at once, then 2 or 1
 * from a background web-service check, and 0 when a disk with empty data is removed. When both
 * parts are present, each event and the startup call CheckInit also consult the registry, then
 * either close the prompt window or start installing through the shared W_ShowPrompt window on the
 * WPF dispatcher. Load must run before events arrive, and unLoad removes the watcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Splash.IO.PORTS;
using System.Management;
using System.Windows.Controls;
using System.Xml;
using GarmedexCommunication;
using ThreeTicketInOne.Pojo;
using ThreeTicketInOne.pojo;
using pojo = ThreeTicketInOne.pojo;
using UsbDisTaxId.Content;
using System.Windows.Threading;
using System.Threading;
using System.Windows;
using Microsoft.Win32;


namespace UsbDisTaxId.Utils
{
    public class UsbWatcher
    {
        /// <summary>
        /// File name that CheckInit searches for on the disks when no tax disk data is readable.
        /// </summary>
        private readonly string newUserFlagString = "install.z";

        /// <summary>
        /// Owns the WMI event watcher; Load registers it and unLoad removes it.
        /// </summary>
        private USB ezUSB = new USB();

        /// <summary>
        /// Service identifier sent with the web-service call in CheckJspInfo.
        /// </summary>
        private string sid = "SCJS_GARMEDEX_JSP_INFO";

        /// <summary>
        /// Static package descriptor shared by all instances; OpenInstallWindowThread and
        /// StartInstall proceed only when MainUtil.IsSoftExists accepts it.
        /// </summary>
        private static Soft _soft = new Soft()
        {
            softName = "一键重装",
            softEx = "zip",
            openfile = "kp.exe",
            softDir = "",
            softUrl = "/soft/sw",
            softFileName = "fwsk150915.zip",
            regpath = "4"
        };

        public void Load()
        {
            // The same handler serves arrival and removal and tells them apart by the event class
            // name; the three-second TimeSpan is passed to the watcher as is.
            ezUSB.AddUSBEventWatcher(
                      new EventArrivedEventHandler(USBEventHandler),
                      new EventArrivedEventHandler(USBEventHandler),
                      new TimeSpan(0, 0, 3));

        }

        /// <summary>
        /// Acts only when exactly one device in the event matches the disk marker; with two
        /// matching devices list.Count is 2 and neither branch calls DoCheck.
        /// </summary>
        private void USBEventHandler(object sender, EventArrivedEventArgs e)
        {
            List<string> list = new List<string>();
            String DiskTaxInfo = string.Empty;
            int flag = 0;

            foreach (USBControllerDevice device in USB.WhoUSBControllerDevice(e))
            {
                if (device.Dependent.Contains("DISK&VEN_AISINO&PROD_JSP_SHUIKONG&REV"))
                {
                    // Index 0 returns the combined "taxcode.fjh" string that DoCheck splits; with
                    // several matches DiskTaxInfo keeps the last one.
                    DiskTaxInfo = GetTaxIdUtil.GetConnectJSDiskParameter(0);
                    list.Add(DiskTaxInfo);
                    flag = 1;
                }
            }

            // Creation events map to "in" and deletion events to "out"; any other event class is
            // ignored.
            if (e.NewEvent.ClassPath.ClassName == "__InstanceCreationEvent" && flag == 1)
            {
                if (list.Count == 1)
                    DoCheck(DiskTaxInfo, "in");
            }

            if (e.NewEvent.ClassPath.ClassName == "__InstanceDeletionEvent" && flag == 1)
            {
                if (list.Count == 1)
                    DoCheck(DiskTaxInfo, "out");
            }
        }

        /// <summary>
        /// Reports 2 through UsbAction when the reply's SCJS/code is "0", and 1 for any other code,
        /// for a reply that fails to parse, or for a missing code node, since SelectSingleNode then
        /// returns null and the dereference throws into the catch.
        /// </summary>
        private void CheckJspInfo(string taxcode, string fjh)
        {
            try
            {
                //需要等待硬盘的刷新
                Thread.Sleep(1000);
                // The request XML is built from taxcode and fjh; Do.Ws receives the service result
                // and WsFunc.IsDebug, and the string it returns is parsed below.
                string rcvXml = Do.Ws(pojo.WsFunc.WebService.Invoke(sid, XmlUtil.BuildXml(taxcode, fjh)), WsFunc.IsDebug);
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(rcvXml);
                string code = doc.SelectSingleNode("SCJS/code").InnerText;

                if (code == "0")
                {
                    if (pojo.WsFunc.UsbAction != null)
                        pojo.WsFunc.UsbAction(2, taxcode, fjh);
                }
                else
                {
                    if (pojo.WsFunc.UsbAction != null)
                        pojo.WsFunc.UsbAction(1, taxcode, fjh);
                }
            }
            catch (Exception ex)
            {
                if (pojo.WsFunc.UsbAction != null)
                    pojo.WsFunc.UsbAction(1, taxcode, fjh);
                Console.WriteLine("Func:" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Splits DiskTaxInfo at its last dot, so "123.45.6" gives taxcode "123.45" and fjh "6"; a
        /// string without a dot makes Substring throw, and the catch logs it.
        /// </summary>
        public void DoCheck(string DiskTaxInfo,string status)
        {
            try
            {
                string taxcode = DiskTaxInfo.Substring(0, DiskTaxInfo.LastIndexOf("."));
                string fjh = DiskTaxInfo.Substring(DiskTaxInfo.LastIndexOf(".") + 1);
                // With an empty part, such as from ".", only "out" reports state 0 with empty
                // strings, and the method returns before any service or registry check.
                if (taxcode == string.Empty || fjh == string.Empty)
                {
                    if (status == "in")
                    { 
                     
                    }
                    else if (status == "out")
                    {
                        if (pojo.WsFunc.UsbAction != null)
                            pojo.WsFunc.UsbAction(0, string.Empty, string.Empty);
                    }
                    return;
                }

                // State 1 is reported before the service call, so the callback has a value until
                // CheckJspInfo replaces it with 2 or 1.
                if (pojo.WsFunc.UsbAction != null)
                    pojo.WsFunc.UsbAction(1, taxcode, fjh);

                // CheckJspInfo sleeps and calls the web service, so it runs off the event thread.
                // IsBackground keeps it from holding the process open.
                Thread thread = new Thread(delegate()
                {
                    CheckJspInfo(taxcode, fjh);
                });
                thread.IsBackground = true;
                thread.Start();


                // The registry decides the follow-up: if the software is registered and lists the
                // disk's tax ID, read again with index 1, the prompt is closed; otherwise
                // installation starts, in both cases on a background thread so the event thread is
                // not held.
                if (CompareRegUtil.IsExistFWKP())
                {
                    if (CompareRegUtil.IsExistTaxId(GetTaxIdUtil.GetConnectJSDiskParameter(1)))
                    {
                        Thread thread1 = new Thread(ClosePrompt);
                        thread1.IsBackground = true;
                        thread1.Start();
                        Console.WriteLine("存在对应税号");
                    }
                    else
                    {
                        Thread thread2 = new Thread(StartInstall);
                        thread2.IsBackground = true;
                        thread2.Start();
                    }
                }
                else
                {
                    Thread thread2 = new Thread(StartInstall);
                    thread2.IsBackground = true;
                    thread2.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Same flow as DoCheck(string, string) but without a status, so an empty part returns
        /// without reporting anything.
        /// </summary>
        public void DoCheck(string DiskTaxInfo)
        {
            try
            {
                string taxcode = DiskTaxInfo.Substring(0, DiskTaxInfo.LastIndexOf("."));
                string fjh = DiskTaxInfo.Substring(DiskTaxInfo.LastIndexOf(".") + 1);
                if (taxcode == string.Empty || fjh == string.Empty)
                {
                    return;
                }

                if (pojo.WsFunc.UsbAction != null)
                    pojo.WsFunc.UsbAction(1, taxcode, fjh);

                Thread thread = new Thread(delegate()
                {
                    CheckJspInfo(taxcode, fjh);
                });
                thread.IsBackground = true;
                thread.Start();


                if (CompareRegUtil.IsExistFWKP())
                {
                    if (CompareRegUtil.IsExistTaxId(GetTaxIdUtil.GetConnectJSDiskParameter(1)))
                    {
                        Thread thread1 = new Thread(ClosePrompt);
                        thread1.IsBackground = true;
                        thread1.Start();
                        Console.WriteLine("存在对应税号");
                    }
                    else
                    {
                        Thread thread2 = new Thread(StartInstall);
                        thread2.IsBackground = true;
                        thread2.Start();
                    }
                }
                else
                {
                    Thread thread2 = new Thread(StartInstall);
                    thread2.IsBackground = true;
                    thread2.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Returns the registry search result; CheckInit passes fjh as the machine argument.
        /// </summary>
        public bool CheckTaxCode(string taxcode, string machine)
        {
            return CompareRegUtil.SearchItemRegEdit(taxcode, machine);
        }

        /// <summary>
        /// Checks the disk connected right now, without waiting for a USB event.
        /// </summary>
        public void CheckInit()
        {
            string DiskTaxInfo = GetTaxIdUtil.GetConnectJSDiskParameter(0);
            string taxcode = DiskTaxInfo.Substring(0, DiskTaxInfo.LastIndexOf("."));
            string fjh = DiskTaxInfo.Substring(DiskTaxInfo.LastIndexOf(".") + 1);
            if (taxcode == string.Empty || fjh == string.Empty)
            {
                // With no readable disk data, the install window is offered only if the flag file
                // is found and the software is not registered.
                if (HardDiskUtil.CheckIsExistFileInAnyDisk(newUserFlagString) && !CompareRegUtil.IsExistFWKP())
                {
                    OpenInstallWindowThread();
                }
                return;
            }
            Thread thread = new Thread(delegate()
            {
                CheckJspInfo(taxcode, fjh);
            });
            thread.IsBackground = true;
            thread.Start();



            // The service check runs in the background while the registry is checked here; a
            // registry match ends the method, otherwise the install window opens.
            if (CheckTaxCode(taxcode, fjh))
            {
                return;
            }
            OpenInstallWindowThread();
        }

        /// <summary>
        /// Setting Flag.wShowPromptFlag before starting the thread keeps later calls from opening
        /// another window while the flag stays set.
        /// </summary>
        public void OpenInstallWindowThread()
        {
            if (MainUtil.IsSoftExists(_soft) && !Flag.wShowPromptFlag)
            {
                Flag.wShowPromptFlag = true;
                Thread thread = new Thread(delegate()
                {
                    // The window must be created on the UI thread, so the background thread only
                    // queues it; ShowDialog does not return until the window closes.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
                        {
                            Flag.WShowPrompt = new W_ShowPrompt();
                            Flag.WShowPrompt.ShowDialog();
                        });
                });
                thread.IsBackground = true;
                thread.Start();
            }
        }

        private void ClosePrompt()
        {
            try
            {
                // BeginInvoke only queues the close, so the catch covers the queuing and not an
                // exception thrown later inside the delegate.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
                {
                    if (Flag.wShowPromptFlag)
                    {
                        Zst.ws.Close();
                    }
                });


            }
            catch (Exception)
            {

            }
        }

        private void StartInstall()
        {
            // Prints the count as it was before this call, then raises it by one.
            Console.WriteLine(Zst.installCount++);
            try
            {
                if (MainUtil.IsSoftExists(_soft))
                {
                    // All window work is queued to the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
                    {
                        // If a prompt is flagged as shown, Zst.ws is reused and switched to
                        // installing; otherwise a new window is created, installation is started,
                        // and the window is then shown modally.
                        if (Flag.wShowPromptFlag)
                        {
                            Zst.ws.text_info1.Text = "开票软件正在安装中，请稍后";
                            Zst.ws.StartInstallFWKP();
                        }
                        else
                        {
                            Zst.ws = new W_ShowPrompt();
                            Zst.ws.text_info1.Text = "开票软件正在安装中，请稍后";
                            Zst.ws.StartInstallFWKP();
                            Zst.ws.ShowDialog();
                        }
                    });
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("打开窗口出错" + e.StackTrace);
            }
        }

        /// <summary>
        /// Stops event delivery; call after Load so the watcher registered there is removed.
        /// </summary>
        public void unLoad()
        {
            ezUSB.RemoveUSBEventWatcher();

        }
    }
}
