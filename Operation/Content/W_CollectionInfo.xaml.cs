/*
 * Lets the user build a list of bank and third-party rows, each tagged with the text chosen in
 * combobox_isMyPos, and reports how many rows there are. The sort combo box drives the form.
 * Closing its drop-down shows either the bank picker or the free-text box and enables or disables
 * the editing controls. button_add then reads from whichever input applies into the data
 * collection shown by listview_list. The OK button raises POSNumberEvent with the row count only,
 * so the row contents stay in this window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MahApps.Metro.Controls;
using System.Collections.ObjectModel;
using Operation.Utils;
using Operation.pojo;
using Operation.Model;

namespace Operation.Content
{
    /// <summary>
    /// W_CollectionInfo.xaml 的交互逻辑
    /// </summary>
    public partial class W_CollectionInfo : MetroWindow
    {
        public event POSNumberHandler POSNumberEvent;
        /// <summary>
        /// Backing collection for listview_list. Add, clear and row removal all edit this same
        /// instance, so reassigning ItemsSource to it afterwards keeps the view bound to one list.
        /// </summary>
        private ObservableCollection<ShowDataModel> data = new ObservableCollection<ShowDataModel>();
        /// <summary>
        /// Starts at 0 and is never reset, even by clear, so IDs stay unique while the window is
        /// open. For example, two rows get "0" and "1", and after a clear the next row gets "2".
        /// </summary>
        private int nextId;

        public W_CollectionInfo()
        {
            InitializeComponent();
        }

        private void combobox_sort_MouseLeave(object sender, MouseEventArgs e)
        {

        }

        private void button_add_Click(object sender, RoutedEventArgs e)
        {
            // Index 1 means bank and index 2 means third party. Index 0 or no selection adds
            // nothing and leaves nextId unchanged.
            if (this.combobox_sort.SelectedIndex == 1)//银行
            {
                // The post-increment uses the current value as the ID and then advances nextId.
                ShowDataModel sm = new ShowDataModel((nextId++).ToString(), "银行", combobox_selectbank.Text, combobox_isMyPos.Text);
                data.Add(sm);
            }
            else if (this.combobox_sort.SelectedIndex == 2)//第三方
            {
                ShowDataModel sd = new ShowDataModel((nextId++).ToString(), "第三方", textbox_info.Text, combobox_isMyPos.Text);
                data.Add(sd);
            }
            this.listview_list.ItemsSource = data;
        }

        private void MetroWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void button_ok_Click(object sender, RoutedEventArgs e)
        {
            // Only the number of rows is passed on, and a subscriber must be attached before OK is
            // clicked.
            this.POSNumberEvent((listview_list.Items.Count));
            this.Close();
        }

        private void button_clear_Click(object sender, RoutedEventArgs e)
        {
            data.Clear();
            this.listview_list.ItemsSource = data;
        }

        private void DazzleButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void combobox_sort_DropDownClosed(object sender, EventArgs e)
        {
            // This index mapping must match button_add: 1 is bank, 2 is third party.
            if (this.combobox_sort.SelectedIndex == 1)  //选择"银行"时
	        {
                this.text_info.Visibility = Visibility.Collapsed;
                this.combobox_selectbank.Visibility = Visibility.Visible;
                this.text_bandinfo.Visibility = Visibility.Visible;
                this.textbox_info.Visibility = Visibility.Collapsed;
                this.combobox_selectbank.IsEnabled = true;
                this.button_add.IsEnabled = true;
                this.button_clear.IsEnabled = true;
                this.textbox_info.IsEnabled = true;
                this.combobox_isMyPos.IsEnabled = true;
                this.button_clearline.IsEnabled = true;
	        }

            else if (this.combobox_sort.SelectedIndex == 2) //选择"第三方"时
            {
                this.text_info.Text = "第三方信息：";
                this.combobox_selectbank.Visibility = Visibility.Collapsed;
                this.text_bandinfo.Visibility = Visibility.Collapsed;
                this.textbox_info.Visibility = Visibility.Visible;
                this.text_info.Visibility = Visibility.Visible;
                this.textbox_info.IsEnabled = true;
                this.button_add.IsEnabled = true;
                this.button_clear.IsEnabled = true;
                this.combobox_isMyPos.IsEnabled = true;
                this.button_clearline.IsEnabled = true;

            }
            else    //未选择
            {
                // Any other selection, including index 0, clears and disables the text box,
                // disables the bank picker and POS choice, and disables the add, clear and
                // row-removal buttons.
                this.button_add.IsEnabled = false;

                this.button_clear.IsEnabled = false;
                this.textbox_info.Text = String.Empty;
                this.textbox_info.IsEnabled = false;
                this.combobox_selectbank.IsEnabled = false;
                this.combobox_isMyPos.IsEnabled = false;
                this.button_clearline.IsEnabled = false;
            }
        }

        /// <summary>
        /// Matches the selected row by ID, which is unique because of nextId. Breaking right after
        /// Remove avoids changing the collection while it is still being enumerated.
        /// </summary>
        private void button_clearline_Click(object sender, RoutedEventArgs e)
        {
            ShowDataModel sdm = this.listview_list.SelectedItem as ShowDataModel;
            if (sdm != null)
            {
                foreach (ShowDataModel item in data)
                {
                    if (item.ID.Equals(sdm.ID))
                    {
                        data.Remove(item);
                        break;
                    }
                }
                this.listview_list.ItemsSource = data;
            }
        }

        /// <summary>
        /// Signature of POSNumberEvent, which carries the row count.
        /// </summary>
        public delegate void POSNumberHandler(int _Number);
    }
}
