/*
 * Waits one second on a background thread, runs InitUtil.initFwsk, then raises the static
 * OnRefresh event with true and this window; Doit starts that thread and returns at once.
 */
namespace britenex.Content.pub
{
    using britenex.Utils;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;

    public partial class W_refresh : Window
    {
        public static event RefreshDelegate OnRefresh;

        public W_refresh()
        {
            this.InitializeComponent();
        }

        private void check()
        {
            Thread.Sleep(1000);
            InitUtil.initFwsk();
            if (OnRefresh != null)
            {
                // Handlers run on the background thread, not the UI thread.
                OnRefresh(true, this);
            }
        }

        public void Doit()
        {
            Thread thread = new Thread(new ThreadStart(this.check)) {
                IsBackground = true
            };
            thread.Start();
        }

        public delegate void RefreshDelegate(bool isOk, Window win);
    }
}
