using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace britenex.Content.pub
{
    /// <summary>
    /// 功能按钮: 图标、文字；stkpl 放等待动画；MsgIn 大于 0 时显示新消息标记
    /// </summary>
    public partial class UC_MY_BTN : UserControl
    {
        public static readonly DependencyProperty MsgInProperty = DependencyProperty.Register(
            "MsgIn", typeof(int), typeof(UC_MY_BTN), new PropertyMetadata(0, (d, e) =>
                ((UC_MY_BTN)d).msg.Visibility = (int)e.NewValue > 0 ? Visibility.Visible : Visibility.Collapsed));

        public static readonly DependencyProperty TextInProperty = DependencyProperty.Register(
            "TextIn", typeof(string), typeof(UC_MY_BTN), new PropertyMetadata(null, (d, e) =>
                ((UC_MY_BTN)d).txt.Text = e.NewValue as string));

        public static readonly DependencyProperty ImgInProperty = DependencyProperty.Register(
            "ImgIn", typeof(string), typeof(UC_MY_BTN), new PropertyMetadata(null, (d, e) =>
                ((UC_MY_BTN)d).img.Source = new BitmapImage(new Uri((string)e.NewValue, UriKind.RelativeOrAbsolute))));

        public UC_MY_BTN()
        {
            InitializeComponent();
        }

        public int MsgIn
        {
            get { return (int)GetValue(MsgInProperty); }
            set { SetValue(MsgInProperty, value); }
        }

        public string TextIn
        {
            get { return (string)GetValue(TextInProperty); }
            set { SetValue(TextInProperty, value); }
        }

        public string ImgIn
        {
            get { return (string)GetValue(ImgInProperty); }
            set { SetValue(ImgInProperty, value); }
        }
    }
}
