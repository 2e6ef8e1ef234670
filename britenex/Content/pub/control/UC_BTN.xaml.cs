using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using ThreeTicketInOne.Pojo;

namespace britenex.Content.pub
{
    /// <summary>
    /// 软件按钮: 图标(softIco)、名称(softName)、说明(softDesc)
    /// </summary>
    public partial class UC_BTN : UserControl
    {
        public static readonly DependencyProperty SourcesInProperty = DependencyProperty.Register(
            "SourcesIn", typeof(Soft), typeof(UC_BTN), new PropertyMetadata(OnSourcesIn));

        public UC_BTN()
        {
            InitializeComponent();
        }

        public Soft SourcesIn
        {
            get { return (Soft)GetValue(SourcesInProperty); }
            set { SetValue(SourcesInProperty, value); }
        }

        private static void OnSourcesIn(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            UC_BTN btn = (UC_BTN)obj;
            Soft soft = e.NewValue as Soft;
            btn.stkpl.DataContext = soft;
            if (soft != null && !string.IsNullOrEmpty(soft.softIco))
            {
                btn.img.Source = new BitmapImage(new Uri(soft.softIco, UriKind.RelativeOrAbsolute));
            }
        }
    }
}
