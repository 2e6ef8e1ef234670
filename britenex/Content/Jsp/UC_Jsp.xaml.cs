/*
 * Shows a loading panel while a background thread loads an external module and creates its
 * UserControl, then places that control in JspGrid. The control is built on the UI thread from a
 * type looked up by name in the loaded assembly, and it receives one argument collection holding
 * the main window and the application base folder. If loading fails, the error panel is shown and
 * a 10-second DispatcherTimer calls init again. Clicking the error panel pauses or resumes these
 * retries.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using britenex.Utils;
using britenex.pojo.Dll;
using System.Threading;
using britenex.Utils.Dll;
using britenex.Utils.DllManager;
using System.Windows.Controls.Primitives;
using System.Reflection;
using britenex.Model;

namespace britenex.Content.Jsp
{
    /// <summary>
    /// UC_Jsp.xaml 的交互逻辑
    /// </summary>
    public partial class UC_Jsp : UserControl
    {
        private string _Path = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Retry timer: started only by status -1 and stopped by status 0, so it ticks only while
        /// the error panel is up.
        /// </summary>
        System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
        public UC_Jsp()
        {
            InitializeComponent();
            dispatcherTimer.Interval = new TimeSpan(0, 0, 10);
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            init();
        }

        void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            init();
        }
        private void init()
        {
            // Stops any pending retry and shows the loading panel before the loader thread starts.
            ChangStatus(0);
            try
            {
                // This catch only sees a failure to start the thread; errors inside LoadDll are
                // handled by its own catch.
                new Thread(() => {
                    LoadDll();
                }) { IsBackground = true }.Start();
            }
            catch (Exception e)
            {
                if (SysInfo.isDebug)
                {
                    Console.WriteLine(e);
                }
                ChangStatus(-1);
            }
        
        }
        /// <summary>
        /// Status 0 means loading and -1 means error with retry; any other value changes nothing.
        /// It touches controls and the DispatcherTimer, so it must run on the UI thread.
        /// </summary>
        private void ChangStatus(int status)
        {
            switch (status)
            { 
                case 0:
                    if (dispatcherTimer.IsEnabled)
                    {
                        dispatcherTimer.Stop();
                    }
                    loading.Visibility = Visibility.Visible;
                    error.Visibility = Visibility.Hidden;
                    break;
                case -1:
                    if (!dispatcherTimer.IsEnabled)
                    {
                        dispatcherTimer.Start();
                    }
                    loading.Visibility = Visibility.Hidden;
                    error.Visibility = Visibility.Visible;
                    break;
                
            }
        }
        private void LoadDll()
        {
            DllInfo dll = new DllInfo();
            dll.Id = "XT200001";
            // In debug builds the module is flagged through IsLoacl.
            dll.IsLoacl = SysInfo.isDebug;
            dll.Filename = "JspQ";
            dll.NameSpace = "";
            dll.Method = "";
            dll.extlist = new List<Ext>();
            dll.Funlist = new List<string>();
            dll.Funlist.Add("webservice");
            dll.Funlist.Add("down");
            dll.Funlist.Add("allinfo");

            DllOperation op = new DllOperation();
            try
            {
               // The returned DllInfo carries the loaded Assembly; if the type name is not found,
               // GetType returns null and CreateInstance throws, which lands in the catch below.
               DllInfo qptjcdll = op.LoadDll(dll);
               Type type = qptjcdll.Assembly.GetType("JspQ.Content.UC_Q");
            var p = DllUtil.GetArgs(dll, "");
            // Application.Current.MainWindow can only be read on the UI thread; Invoke waits, so
            // the two adds never run at once.
            Dispatcher.Invoke(new Action(() => {
                          p.Add("win", Application.Current.MainWindow);
                              }));
            p.Add("Path", _Path);
            // Invoke brings an error of the control's creation back to the catch below.
            Dispatcher.Invoke(new Action(() => {
            // The collection p is passed as the control's single constructor argument.
            var menu = Activator.CreateInstance(type, new object[] { p });
            UserControl uc = menu as UserControl;
            JspGrid.Children.Clear();
            JspGrid.Children.Add(uc);      
            }));
            }
            catch (Exception e)
            {
                if (SysInfo.isDebug)
                {
                    Console.WriteLine(e);
                }
                // This runs on the loader thread, so the error status is posted to the UI thread;
                // it shows the error panel and starts the retry timer.
                Dispatcher.BeginInvoke(new Action(()=>{
                  ChangStatus(-1);
                }));
            }
        }
        
        /// <summary>
        /// Toggles the retry timer, so a click pauses automatic reloads or resumes them.
        /// </summary>
        private void Error_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (dispatcherTimer.IsEnabled)
            {
                dispatcherTimer.Stop();
            }
            else
            {
                dispatcherTimer.Start();
            } 
        }
    }
}
