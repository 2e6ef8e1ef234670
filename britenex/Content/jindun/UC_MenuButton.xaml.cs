/*
 * A menu button control that raises an event with itself as the argument whenever a mouse button
 * is pressed on its border.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace britenex.Content.jindun
{
    /// <summary>
    /// UC_MenuButton.xaml 的交互逻辑
    /// </summary>
    public partial class UC_MenuButton : UserControl
    {

        public event OnMenuButtonItemDownDelegate OnMenuButtonItemDownEvent;

        public UC_MenuButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// As a tunneling preview handler, this runs for presses anywhere inside the border, before
        /// child elements handle them.
        /// </summary>
        private void Btn_Border_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            OnMenuButtonItemDownEvent(this);
        }

        public delegate void OnMenuButtonItemDownDelegate(Object obj);
    }
}
