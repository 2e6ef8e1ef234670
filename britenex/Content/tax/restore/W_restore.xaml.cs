/*
 * Runs a restore for one tax code in a window and reports the result. The taxcode constructor
 * subscribes to KpUtil's static restore events and calls doKpRestore with this window. The
 * completion handler shows a success dialog and closes the window; the error handler shows a
 * failure dialog and closes it.
 */
using MahApps.Metro.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace britenex.Content.tax.restore
{
    /// <summary>
    /// W_restore.xaml 的交互逻辑
    /// </summary>
    public partial class W_restore : Window
    {
        private String _taxcode;


        public W_restore()
        {
            InitializeComponent();
        }

        public W_restore(String taxcode)
        {
            InitializeComponent();
            this._taxcode = taxcode;
            // Subscribed before doit so the result is not missed; removed when the window closes.
            Utils.KpUtil.OnRestoreComplate += new Utils.KpUtil.RestoreComplateDelegate(KpUtil_OnRestoreComplate);
            Utils.KpUtil.OnRestoreError += new Utils.KpUtil.RestoreErrorDelegate(KpUtil_OnRestoreError);
            Closed += (sender, e) =>
            {
                Utils.KpUtil.OnRestoreComplate -= KpUtil_OnRestoreComplate;
                Utils.KpUtil.OnRestoreError -= KpUtil_OnRestoreError;
            };
            this.doit();
        }

        private void doit()
        {
            try
            {
                // Null goes in the progress argument, because this window has no bar to update.
                britenex.Utils.KpUtil.doKpRestore(this._taxcode, this ,null);
            }
            catch (Exception e)
            {
                // Only logged: no dialog appears and the window stays open.
                Utils.LogUtil.e(e);
            }
        }


        void KpUtil_OnRestoreError(object obj, Exception e)
        {
            W_restore bk = obj as W_restore;

            bk.Dispatcher.BeginInvoke(new Action(() =>
            {
                Utils.DgUtil.showDg("出错啦", "恢复失败，请重试！", 0);

                bk.Close();

            }));

        }

        /// <summary>
        /// pb and value are ignored, so any completion report counts as success, unlike the backup
        /// window, which waits for a value of 8.
        /// </summary>
        private void KpUtil_OnRestoreComplate(object obj, object pb, int value)
        {
            W_restore bk = obj as W_restore;

            bk.Dispatcher.BeginInvoke(new Action(() =>
            {
                Utils.DgUtil.showDg("提示", "恢复成功！", 0);

                bk.Close();

            }));
        }
    }
}
