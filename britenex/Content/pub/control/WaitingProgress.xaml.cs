using System.Windows;
using System.Windows.Controls;

namespace britenex.Content.pub
{
    /// <summary>
    /// 等待动画
    /// </summary>
    public partial class WaitingProgress : UserControl
    {
        public WaitingProgress()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 停止并隐藏
        /// </summary>
        public void Stop()
        {
            ring.IsActive = false;
            this.Visibility = Visibility.Collapsed;
        }
    }
}
