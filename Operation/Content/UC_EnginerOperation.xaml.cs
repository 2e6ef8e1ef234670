/*
 * A button click raises CommitEvent to subscribers, then hands the current send info, as XML
 * wrapped in an SCJS element, to pojo.WsFunc.FinishAction if one is set.
 */
namespace Operation.Content
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class UC_EnginerOperation : UserControl
    {   
        public event CommitHandler CommitEvent;

        public UC_EnginerOperation()
        {
            this.InitializeComponent();
        }

        private void button_Commit_Click(object sender, RoutedEventArgs e)
        {
            // CommitEvent runs before getXml is called, so any change its handlers make is
            // included in the XML.
            CommitEvent();
            if (pojo.WsFunc.FinishAction != null)
            {
                pojo.WsFunc.FinishAction("<SCJS>" + pojo.SendInfo.getXml() + "</SCJS>");
            }
        }

        public delegate void CommitHandler();
    }
}
