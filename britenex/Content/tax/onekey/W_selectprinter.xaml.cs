/*
 * Printer picker. The taxcode constructor fills listBox1 from PrinterUtil.GetLocalPrinters. The
 * choice is reported through onSelectPrinterComplete together with the tax code. The select button
 * and a double-click pass the printer name, while both cancel buttons pass "-999". The window
 * never closes itself, so what happens next is up to the subscriber.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using britenex.Utils;

namespace britenex.Content.tax.onekey
{
    /// <summary>
    /// W_selectprinter.xaml 的交互逻辑
    /// </summary>
    public partial class W_selectprinter : Window
    {
        public W_selectprinter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stays empty when the parameterless constructor is used, and is then what the callback
        /// receives.
        /// </summary>
        private string _taxcode = "";

        public W_selectprinter(string taxcode)
        {
            InitializeComponent();
            _taxcode = taxcode;
            List<string> localprinters = PrinterUtil.GetLocalPrinters();
            foreach (string p in localprinters)
            {
                listBox1.Items.Add(p);
            }
        }
        /// <summary>
        /// 接受安装主窗口传过来的回调事件
        /// </summary>
        public event OnSelectPrinterComplete onSelectPrinterComplete;
        public delegate void OnSelectPrinterComplete(string taxcode, string selectPrinter);


        private void selectbtn_Click(object sender, RoutedEventArgs e)
        {
            if (listBox1.SelectedItem == null)
            {
                // With nothing selected, the click does nothing and the window stays open.
                return;
            }
            onSelectPrinterComplete(_taxcode, listBox1.SelectedItem.ToString());
        }

        private void cancelbtn_Click(object sender, RoutedEventArgs e)
        {
            onSelectPrinterComplete(_taxcode, "-999");
        }

        private void DazzleButton_Click(object sender, RoutedEventArgs e)
        {
            onSelectPrinterComplete(_taxcode, "-999");
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws when the left button is not pressed, for example on a
                // right-click, so the exception is ignored.
                DragMove();
            }
            catch (Exception)
            {
                
            }
        }

        private void listBox1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A double-click on empty space leaves SelectedItem null. That exception, like any
                // other thrown here, is swallowed by the empty catch.
                onSelectPrinterComplete(_taxcode, listBox1.SelectedItem.ToString());
            }
            catch
            {
            }
        }
    }
}
