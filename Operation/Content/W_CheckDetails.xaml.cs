/*
 * Shows a check result and lets the user record whether a problem was solved, then stores the
 * typed text as a solution or a suggestion in the CheckDetails values for one device area. The
 * two-argument constructor sets which area is written (name) and which caller object is echoed
 * back (senderUC). The yes or no button picks the mode in flag, reveals the text box and commit
 * button, and raises IsProblemSolvedEvent. The commit button then writes according to name and
 * flag. A subscriber must be attached to IsProblemSolvedEvent before either answer button is
 * clicked, since the event is invoked directly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MahApps.Metro.Controls;
using Operation.Utils;
using Operation.pojo;

namespace Operation.Content
{
    /// <summary>
    /// W_CheckDetails.xaml 的交互逻辑
    /// </summary>
    public partial class W_CheckDetails : MetroWindow
    {
        /// <summary>
        /// Raised once per answer with "是" or "否" and the sender object given to the constructor,
        /// so the listener can tell which area answered.
        /// </summary>
        public event IsProblemSolvedHandler IsProblemSolvedEvent;
        /// <summary>
        /// Holds "Solution" or "Suggestion" after an answer button is clicked. It is empty until
        /// then, in which case commit writes no text but still marks the area with "yes".
        /// </summary>
        private string flag = String.Empty;
        /// <summary>
        /// Commit writes anything only if this is "computer", "printer", "connection" or
        /// "osrunning"; the parameterless constructor leaves it empty, so commit then does nothing
        /// and the window stays open.
        /// </summary>
        private string name = String.Empty;    //判断传入哪个界面   
        private object senderUC;    //判断传入哪个区域

        public W_CheckDetails()
        {
            InitializeComponent();
        }

        public W_CheckDetails(string _name,object _sender)
        {
            InitializeComponent();
            name = _name;
            senderUC = _sender;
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

        private void button_yes_Click(object sender, RoutedEventArgs e)
        {
            // The solution title keeps its markup text here, whereas the no branch retitles it to
            // "建议".
            button_yes.Visibility = Visibility.Collapsed;
            text_isNormally.Visibility = Visibility.Collapsed;

            text_solutiontitle.Visibility = Visibility.Visible;
            button_no.Visibility = Visibility.Collapsed;
            textbox_solution.Visibility = Visibility.Visible;
            button_commit.Visibility = Visibility.Visible;
            IsProblemSolvedEvent("是", senderUC);
            flag = "Solution";
        }

        private void button_no_Click(object sender, RoutedEventArgs e)
        {
            button_yes.Visibility = Visibility.Collapsed;
            text_isNormally.Visibility = Visibility.Collapsed;
            text_solutiontitle.Text = "建议";
            text_solutiontitle.Visibility = Visibility.Visible;
            button_no.Visibility = Visibility.Collapsed;
            textbox_solution.Visibility = Visibility.Visible;
            button_commit.Visibility = Visibility.Visible;
            IsProblemSolvedEvent("否", senderUC);
            flag = "Suggestion";
        }

        private void button_commit_Click(object sender, RoutedEventArgs e)
        {
            switch (name)
            {
                case "computer":
                    // Writing one field and emptying the other keeps at most one of solution and
                    // suggestion filled for the area, dropping earlier text from the other mode.
                    if (flag == "Solution")
                    {
                        CheckDetails.ComputerSuggestion = String.Empty;
                        CheckDetails.ComputerSolution = textbox_solution.Text;
                    }
                    else if (flag == "Suggestion")
                    {
                        CheckDetails.ComputerSolution = String.Empty;
                        CheckDetails.ComputerSuggestion = textbox_solution.Text;
                    }
                    // The area flag becomes "yes" whenever name matches, whatever flag held.
                    CheckDetails.ComputerFlag = "yes";
                    // For this area the window closes before the message box appears; the other
                    // areas show the message first.
                    this.Close();
                    MessageBox.Show("提交成功");
                    break;
                case "printer":
                    if (flag == "Solution")
                    {
                        CheckDetails.PrinterSuggestion = String.Empty;
                        CheckDetails.PrinterSolution = textbox_solution.Text;
                    }
                    else if (flag == "Suggestion")
                    {
                        CheckDetails.PrinterSolution = String.Empty;
                        CheckDetails.PrinterSuggestion = textbox_solution.Text;
                    }
                    CheckDetails.PrinterFlag = "yes";
                    MessageBox.Show("提交成功");
                    this.Close();
                    break;
                case "connection":
                    if (flag == "Solution")
                    {
                        CheckDetails.ConnectionSuggestion = String.Empty;
                        CheckDetails.ConnectionSolution = textbox_solution.Text;
                    }
                    else if (flag == "Suggestion")
                    {
                        CheckDetails.ConnectionSolution = String.Empty;
                        CheckDetails.ConnectionSuggestion = textbox_solution.Text;
                    }
                    CheckDetails.ConnectionFlag = "yes";
                    MessageBox.Show("提交成功");
                    this.Close();
                    break;

                case "osrunning":
                    if (flag == "Solution")
                    {
                        CheckDetails.OSRunningSuggestion = String.Empty;
                        CheckDetails.OSRunningSolution = textbox_solution.Text;
                    }
                    else if (flag == "Suggestion")
                    {
                        CheckDetails.OSRunningSolution = String.Empty;
                        CheckDetails.OSRunningSuggestion = textbox_solution.Text;
                    }
                    CheckDetails.OSRunningFlag = "yes";

                    MessageBox.Show("提交成功");
                    this.Close();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Signature of IsProblemSolvedEvent: the status text and the sender object passed to the
        /// constructor.
        /// </summary>
        public delegate void IsProblemSolvedHandler(string _status,object _sender);
    }
}
