/*
 * Lets an operator record the outcome of four checks (computer, printer, network connection and
 * runtime environment) through combo boxes, and turns those outcomes into an XML fragment. Each
 * combo box's DropDownClosed handler writes its text into the shared CheckDetails values. Choosing
 * the third entry opens a W_CheckDetails dialog and subscribes to its IsProblemSolvedEvent, whose
 * handler uses the combo box's name to route the reported status to the matching tag. The detail
 * buttons open the same dialog without that subscription. SendCheckInfoModular only reads the
 * stored values, so its output reflects whatever choices were made before it is called.
 */
using System;
using System.Linq;
using System.Security;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Operation.pojo;

namespace Operation.Content
{
    /// <summary>
    /// UC_Check.xaml 的交互逻辑
    /// </summary>
    public partial class UC_Check : UserControl
    {
        /// <summary>
        /// 故障描述窗体
        /// </summary>
        W_CheckDetails wcdetail = null;
        public UC_Check()
        {
            InitializeComponent();
        }

        //选择操作电脑 是否正常
        private void combobox_ComputerIsNormally_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }



        /// <summary>
        /// Picks the dialog by the clicked button's Name and opens it modally; a name outside the
        /// four cases does nothing. No IsProblemSolvedEvent subscription is made here, so a status
        /// reported from these dialogs does not reach the CheckDetails tags through this control.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            switch (btn.Name)
            {
                case "button_computer": //分析总览中检测卡片中的电脑检测详情打开按钮
                    W_CheckDetails wc = new W_CheckDetails("computer", sender);
                    wc.ShowDialog();
                    break;
                case "button_printer":  //分析总览中检测卡片中的打印机检测详情打开按钮
                    W_CheckDetails wp = new W_CheckDetails("printer", sender);
                    wp.ShowDialog();
                    break;
                case "button_connection":   //分析总览中检测卡片中的网络检测详情打开按钮
                   W_CheckDetails wconnection = new W_CheckDetails("connection", sender);
                    wconnection.ShowDialog();
                    break;
                case "button_osrunning":  //分析总览中检测卡片中的运行环境检测详情打开按钮
                  W_CheckDetails wosrunning = new W_CheckDetails("osrunning", sender);
                    wosrunning.ShowDialog();
                    break;
            }
        }

        /// <summary>
        /// 操作电脑检测结果状态值记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void combobox_Computer_DropDownClosed(object sender, EventArgs e)
        {
            // The displayed text is stored before branching, so every selection, index 0 included,
            // is recorded and later read by SendCheckInfoModular.
            CheckDetails.Computer = combobox_Computer.Text;
            // Index 2 opens the detail dialog and index 1 marks the flag as no. Any other index
            // leaves the flag as it was, so moving from index 1 to another entry does not clear an
            // earlier no.
            if (combobox_Computer.SelectedIndex == 2)
            {
                // The combo box is passed as sender so the dialog can hand it back in
                // IsProblemSolvedEvent, where its Name selects which tag to set. The field is
                // replaced on each opening, so it refers only to the latest dialog.
                wcdetail = new W_CheckDetails("computer", sender);
                //订阅事件
                wcdetail.IsProblemSolvedEvent += new W_CheckDetails.IsProblemSolvedHandler(wcdetail_IsProblemSolvedEvent);
                // The subscription above has to come before ShowDialog, which blocks until the
                // dialog closes; a handler attached afterwards would miss anything raised while
                // the dialog was open.
                wcdetail.ShowDialog();
            }
            else if (combobox_Computer.SelectedIndex == 1)
            {
                CheckDetails.ComputerFlag = "no";
            }
        }
        /// <summary>
        /// 解决与未解决操作触发事件
        /// </summary>
        /// <param name="_status"></param>
        /// <param name="_sender"></param>
        private void wcdetail_IsProblemSolvedEvent(string _status, object _sender)
        {
            // Only a ComboBox sender is handled; any other sender, or a name outside the four
            // cases, leaves every tag unchanged. For example, a status sent back with
            // combobox_Printer lands in PrinterTag.
            ComboBox cb = _sender as ComboBox;
            if (cb != null)
            {
                switch (cb.Name)
                {
                    case "combobox_Computer":
                        // The computer status goes into CompuerTag, the name under which
                        // CheckDetails exposes it and which SendCheckInfoModular reads back.
                        CheckDetails.CompuerTag = _status;
                        break;
                    case "combobox_Printer":
                        CheckDetails.PrinterTag = _status;
                        break;
                    case "combobox_Connection":
                        CheckDetails.ConnectionTag = _status;
                        break;
                    case "combobox_Osrunning":
                        CheckDetails.OsrunningTag = _status;
                        break;
                }
            }
        }

        /// <summary>
        /// 网络检测结果状态值记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void combobox_Connection_DropDownClosed(object sender, EventArgs e)
        {
            CheckDetails.Connection = combobox_Connection.Text;
            // Same branching as the computer check: index 2 opens the connection dialog with the
            // event hooked up, and index 1 sets ConnectionFlag.
            if (combobox_Connection.SelectedIndex == 2)
            {
                wcdetail = new W_CheckDetails("connection", sender);
                //订阅事件
                wcdetail.IsProblemSolvedEvent += new W_CheckDetails.IsProblemSolvedHandler(wcdetail_IsProblemSolvedEvent);
                wcdetail.ShowDialog();
            }
            else if (combobox_Connection.SelectedIndex == 1)
            {
                CheckDetails.ConnectionFlag = "no";
            }
        }

        private void combobox_Printer_DropDownClosed(object sender, EventArgs e)
        {
            CheckDetails.Printer = combobox_Printer.Text;
            // Printer follows the same rule; only an index 2 choice can later change PrinterTag,
            // through the dialog's event.
            if (combobox_Printer.SelectedIndex == 2)
            {
                wcdetail = new W_CheckDetails("printer", sender);
                //订阅事件
                wcdetail.IsProblemSolvedEvent += new W_CheckDetails.IsProblemSolvedHandler(wcdetail_IsProblemSolvedEvent);
                wcdetail.ShowDialog();
            }
            else if (combobox_Printer.SelectedIndex == 1)
            {
                CheckDetails.PrinterFlag = "no";
            }
        }

        private void combobox_Osrunning_DropDownClosed(object sender, EventArgs e)
        {
            CheckDetails.Osrunning = combobox_Osrunning.Text;
            // Runtime environment follows the same rule; its flag is written to OSRunningFlag.
            if (combobox_Osrunning.SelectedIndex == 2)
            {
                wcdetail = new W_CheckDetails("osrunning", sender);
                //订阅事件
                wcdetail.IsProblemSolvedEvent += new W_CheckDetails.IsProblemSolvedHandler(wcdetail_IsProblemSolvedEvent);
                wcdetail.ShowDialog();
            }
            else if (combobox_Osrunning.SelectedIndex == 1)
            {
                CheckDetails.OSRunningFlag = "no";
            }
        }

        /// <summary>
        /// 获取分析状态结果信息模块
        /// </summary>
        public string SendCheckInfoModular()
        {
            // The sections are written in a fixed order (Computer, Printer, Connection, Osrunning)
            // inside CHECKINFO. Each one holds IsNormal, IsProblemSolved, SolutionContent and
            // SuggestionContent in that order.
            StringBuilder ctLogText = new StringBuilder();
            ctLogText.Append("<CHECKINFO>");
            ctLogText.Append("<Computer>");
            // An untouched check becomes -1. Otherwise the stored text goes out verbatim, for
            // example 正常 gives <IsNormal>正常</IsNormal>. The tag is appended as it is, the typed
            // solution and suggestion strings escaped, and a null appends nothing.
            ctLogText.Append("<IsNormal>").Append(CheckDetails.Computer == "请选择" ? "-1" : CheckDetails.Computer).Append("</IsNormal>");
            // A tag is set only through the dialog event, so a check that never took the index 2
            // path keeps whatever value the tag already held.
            ctLogText.Append("<IsProblemSolved>").Append(CheckDetails.CompuerTag).Append("</IsProblemSolved>");
            ctLogText.Append("<SolutionContent>").Append(SecurityElement.Escape(CheckDetails.ComputerSolution)).Append("</SolutionContent>");
            ctLogText.Append("<SuggestionContent>").Append(SecurityElement.Escape(CheckDetails.ComputerSuggestion)).Append("</SuggestionContent>");
            ctLogText.Append("</Computer>");

            ctLogText.Append("<Printer>");
            // Each later section repeats the computer rules with its own CheckDetails values.
            ctLogText.Append("<IsNormal>").Append(CheckDetails.Printer == "请选择" ? "-1" : CheckDetails.Printer).Append("</IsNormal>");
            ctLogText.Append("<IsProblemSolved>").Append(CheckDetails.PrinterTag).Append("</IsProblemSolved>");
            ctLogText.Append("<SolutionContent>").Append(SecurityElement.Escape(CheckDetails.PrinterSolution)).Append("</SolutionContent>");
            ctLogText.Append("<SuggestionContent>").Append(SecurityElement.Escape(CheckDetails.PrinterSuggestion)).Append("</SuggestionContent>");
            ctLogText.Append("</Printer>");

            ctLogText.Append("<Connection>");
            ctLogText.Append("<IsNormal>").Append(CheckDetails.Connection == "请选择" ? "-1" : CheckDetails.Connection).Append("</IsNormal>");
            ctLogText.Append("<IsProblemSolved>").Append(CheckDetails.ConnectionTag).Append("</IsProblemSolved>");
            ctLogText.Append("<SolutionContent>").Append(SecurityElement.Escape(CheckDetails.ConnectionSolution)).Append("</SolutionContent>");
            ctLogText.Append("<SuggestionContent>").Append(SecurityElement.Escape(CheckDetails.ConnectionSuggestion)).Append("</SuggestionContent>");
            ctLogText.Append("</Connection>");

            ctLogText.Append("<Osrunning>");
            ctLogText.Append("<IsNormal>").Append(CheckDetails.Osrunning == "请选择" ? "-1" : CheckDetails.Osrunning).Append("</IsNormal>");
            ctLogText.Append("<IsProblemSolved>").Append(CheckDetails.OsrunningTag).Append("</IsProblemSolved>");
            ctLogText.Append("<SolutionContent>").Append(SecurityElement.Escape(CheckDetails.OSRunningSolution)).Append("</SolutionContent>");
            ctLogText.Append("<SuggestionContent>").Append(SecurityElement.Escape(CheckDetails.OSRunningSuggestion)).Append("</SuggestionContent>");
            ctLogText.Append("</Osrunning>");
            ctLogText.Append("</CHECKINFO>");

            // The result is a bare fragment with no XML declaration.
            return ctLogText.ToString();
        }

    }
}
