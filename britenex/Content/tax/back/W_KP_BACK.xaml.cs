/*
 * Runs a backup for one tax code and shows its progress in a window. The taxcode constructor
 * subscribes to KpUtil's static completion and error events, puts the tax code in the label, sets
 * the bar's range to 0–8, then starts KpUtil.DoKpBack with this window and the bar. Each
 * completion report moves the bar, and at 8 it shows a success dialog and closes the window. An
 * error report shows a failure dialog and closes it.
 */
using MahApps.Metro.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace britenex.Content.tax.back
{
    /// <summary>
    /// W_KP_BACK.xaml 的交互逻辑
    /// </summary>
    public partial class W_KP_BACK : Window
    {
        private string taxcode;

        /// <summary>
        /// Only builds the controls: no events are subscribed and no backup starts.
        /// </summary>
        public W_KP_BACK()
        {
            InitializeComponent();
        }

        public W_KP_BACK(string _taxcode)
        {
            InitializeComponent();
            this.taxcode = _taxcode;

            // Handlers are attached before doit starts the backup, so no progress or completion
            // report can arrive unheard. They go on static events and are removed when the window
            // closes.
            Utils.KpUtil.OnBackComplate += new Utils.KpUtil.BackComplateDelegate(KpUtil_OnBackComplate);

            Utils.KpUtil.OnBackError += new Utils.KpUtil.BACKErrorDelegate(KpUtil_OnBackError);
            Closed += (sender, e) =>
            {
                Utils.KpUtil.OnBackComplate -= KpUtil_OnBackComplate;
                Utils.KpUtil.OnBackError -= KpUtil_OnBackError;
            };

            this.init();

            this.doit();
        }

        /// <summary>
        /// Acts on the window passed as obj, not on this. BeginInvoke queues the dialog and Close
        /// on that window's UI thread.
        /// </summary>
        void KpUtil_OnBackError(object obj, Exception e)
        {
            W_KP_BACK bk = obj as W_KP_BACK;

            bk.Dispatcher.BeginInvoke(new Action(() =>
            {
                Utils.DgUtil.showDg("出错啦", "备份失败，请重试！", 0);

                bk.Close();

            }));
        }

        void init()
        {
            this.showtaxcode.Text = this.taxcode;

            pb.Minimum = 0;
            // The top of 8 must match the completion check in KpUtil_OnBackComplate, where a value
            // of 8 ends the backup.
            pb.Maximum = 8;
        }

        void doit()
        {
            try
            {
                Utils.KpUtil.DoKpBack(showtaxcode.Text, this, pb);
            }
            catch (Exception e)
            {
                // A synchronous failure is only logged: no dialog appears and the window stays
                // open.
                Utils.LogUtil.e(e);
            }
        }

        private void KpUtil_OnBackComplate(object obj, object pb, int value)
        {
            ProgressBar probar = pb as ProgressBar;
            W_KP_BACK bk = obj as W_KP_BACK;

            if (probar != null)
            {
                probar.Dispatcher.BeginInvoke(new Action(() =>
                {
                    probar.Value = value;
                }));
            }

            if (value == 8 && bk != null)
            {
                bk.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Utils.DgUtil.showDg("提示", "备份成功！", 0);

                    bk.Close();
                }));
            }


        }
    }
}
