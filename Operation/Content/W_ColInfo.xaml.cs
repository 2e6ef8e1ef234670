/*
 * Collects which banks and third-party providers apply and hands the result to the caller as XML.
 * The flag passed to the constructor picks the layout and the source lists. For "有我公司POS机" the
 * third-party area is hidden and bank check boxes come from MineBankList; for "无我公司POS机" both
 * areas are filled from BankList and TheThirdList. Checking, unchecking, names typed into W_Tips
 * and the clear tiles all edit the two list views and refresh their count texts, so the list views
 * are the only record of the selection. On commit their items go to XmlUtil.BuildPosInfo, and the
 * XML is passed through POSInfoEvent, which must have a subscriber.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using MahApps.Metro.Controls;
using Operation.Model;
using Operation.Utils;
using Operation.pojo;

namespace Operation.Content
{
    /// <summary>
    /// W_ColInfo.xaml 的交互逻辑
    /// </summary>
    public partial class W_ColInfo : MetroWindow
    {
        /// <summary>
        /// Raised once by commit with the built XML, after which the window closes.
        /// </summary>
        public event POSInfoHandler POSInfoEvent;
        /// <summary>
        /// Set only by the one-argument constructor. The parameterless constructor leaves it empty,
        /// so neither Canvas_Loaded handler adds check boxes.
        /// </summary>
        private String flag = String.Empty;

        public W_ColInfo()
        {
            InitializeComponent();
        }

        public W_ColInfo(string _flag)
        {
            InitializeComponent();
            text_flag.Text = _flag;

            flag = _flag;
            if (flag == "有我公司POS机")
            {
                foreach (UIElement item in stackpanel_panel.Children)
                {
                    // Assumes every child of the panel is a Canvas; any other element type makes
                    // canvas null and Name throws.
                    Canvas canvas = item as Canvas;
                    // Besides collapsing the canvas, this blanks the third-party count texts and
                    // enlarges the bank list to 280 to fill the space freed in the 480-wide
                    // window.
                    if (canvas.Name == "canvas_theThird")//隐藏第三方设置界面
                    {
                        canvas.Width = 0;
                        canvas.Visibility = Visibility.Collapsed;
                        this.W_colinfo.Width = 480;
                        text_thethird.Visibility = Visibility.Collapsed;
                        tile_thethird.Visibility = Visibility.Collapsed;
                        listview_theThird.Visibility = Visibility.Collapsed;
                        text_run_thethridnum.Text = String.Empty;
                        text_thethridnum.Text = String.Empty;
                        listview_bankName.Height = 280;
                    }
                }
            }
        }

        private void MetroWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void DazzleButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Canvas_Loaded(object sender, RoutedEventArgs e)
        {
            // Any flag other than the two known texts leaves the bank panel empty.
            if (flag == "无我公司POS机")
            {
                foreach (string item in StaticResources.BankList)
                {
                    CheckBox ckb = new CheckBox();
                    ckb.Content = item;
                    ckb.Checked += new RoutedEventHandler(Checkbox_Checked);
                    ckb.Unchecked += new RoutedEventHandler(Checkbox_Unchecked);
                    stackpanel_bank.Children.Add(ckb);
                }
            }
            else if (flag == "有我公司POS机")
            {
                foreach (string item in StaticResources.MineBankList)
                {
                    CheckBox ckb = new CheckBox();
                    ckb.Content = item;
                    ckb.Checked += new RoutedEventHandler(Checkbox_Checked);
                    ckb.Unchecked += new RoutedEventHandler(Checkbox_Unchecked);
                    stackpanel_bank.Children.Add(ckb);
                }
            }
        }

        private void Checkbox_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox ckb = sender as CheckBox;
            // Removes the first list item equal to the box's content, which may be an entry typed
            // through W_Tips under the same name.
            this.listview_bankName.Items.Remove(ckb.Content);
            text_run_banknum.Text = this.listview_bankName.Items.Count.ToString();
        }

        private void Checkbox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox ckb = sender as CheckBox;
            this.listview_bankName.Items.Add(ckb.Content);
            // The count is recomputed from the list after every change; for example, checking two
            // boxes and then unchecking one shows 1.
            text_run_banknum.Text = this.listview_bankName.Items.Count.ToString();
        }

        private void Canvas_Loaded_1(object sender, RoutedEventArgs e)
        {
            // Fills the third-party panel only in the no-POS layout, because in the other layout
            // the constructor hides this area.
            if (flag == "无我公司POS机")
            {
                foreach (string item in StaticResources.TheThirdList)
                {
                    CheckBox ckb = new CheckBox();
                    ckb.Content = item;
                    ckb.Checked += new RoutedEventHandler(TheThirdCheckbox_Checked);
                    ckb.Unchecked += new RoutedEventHandler(TheThirdCheckbox_Unchecked);
                    stackpanel_theThird.Children.Add(ckb);
                }
            }
        }

        private void TheThirdCheckbox_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox ckb = sender as CheckBox;
            this.listview_theThird.Items.Remove(ckb.Content);
            text_run_thethridnum.Text = this.listview_theThird.Items.Count.ToString();
        }

        private void TheThirdCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox ckb = sender as CheckBox;
            this.listview_theThird.Items.Add(ckb.Content);
            text_run_thethridnum.Text = this.listview_theThird.Items.Count.ToString();
        }

        private void button_commit_Click(object sender, RoutedEventArgs e)
        {
            List<string> bankList = new List<string>();
            List<string> thirdList = new List<string>();

            // Items are read in list order, so the XML follows the order in which entries were
            // checked or typed.
            for (int i = 0; i < this.listview_bankName.Items.Count; i++)
            {
                bankList.Add(this.listview_bankName.Items[i].ToString());
            }

            for (int i = 0; i < this.listview_theThird.Items.Count; i++)
            {
                thirdList.Add(this.listview_theThird.Items[i].ToString());
            }

            string PosInfoXml = XmlUtil.BuildPosInfo(bankList, thirdList);

            POSInfoEvent(PosInfoXml);
            this.Close();
        }

        private void button_AddNewBank_Click(object sender, RoutedEventArgs e)
        {
            W_Tips wt = new W_Tips(sender);
            wt.InputEvent += new W_Tips.InputHandler(Wt_BankInputEvent);
            wt.textbox_brandname.Text = "银行名称：";
            // ShowDialog blocks until W_Tips closes. Its InputEvent appends the typed bank name
            // through Wt_BankInputEvent, with no duplicate check.
            wt.ShowDialog();
        }

        private void Wt_BankInputEvent(string _inputtext,object sender)
        {
            // The sender argument is not used; every typed name goes to the bank list.
            this.listview_bankName.Items.Add(_inputtext);
            text_run_banknum.Text = this.listview_bankName.Items.Count.ToString();
        }

        private void button_AddTheThird_Click(object sender, RoutedEventArgs e)
        {
            W_Tips wt = new W_Tips(sender);
            wt.InputEvent += new W_Tips.InputHandler(Wt_InputEvent);
            wt.textbox_brandname.Text = "第三方名：";
            wt.ShowDialog();
        }

        private void Wt_InputEvent(string _inputtext,object sender)
        {
            // Appends the typed third-party name without a duplicate check and refreshes the
            // third-party count.
            this.listview_theThird.Items.Add(_inputtext);
            text_run_thethridnum.Text = this.listview_theThird.Items.Count.ToString();
        }

        private void tile_thethird_Click(object sender, RoutedEventArgs e)
        {
            // Only the list and its count are reset; the check boxes keep their checked state.
            this.listview_theThird.Items.Clear();
            text_run_thethridnum.Text = this.listview_theThird.Items.Count.ToString();
        }

        private void tile_bankname_Click(object sender, RoutedEventArgs e)
        {
            this.listview_bankName.Items.Clear();
            text_run_banknum.Text = this.listview_bankName.Items.Count.ToString();
        }

        /// <summary>
        /// Signature of POSInfoEvent, which carries the XML from XmlUtil.BuildPosInfo.
        /// </summary>
        public delegate void POSInfoHandler(string _PosInfoXml);
    }
}
