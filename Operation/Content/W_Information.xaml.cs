using System;
using System.Text;
using System.Windows;
using MahApps.Metro.Controls;
using Operation.pojo;

namespace Operation.Content
{
    /// <summary>
    /// W_Information.xaml 的交互逻辑: shows the customer's basic information from BaseInformation;
    /// on closing it tells the opener how many of the fields are blank ("0" when none).
    /// </summary>
    public partial class W_Information : MetroWindow
    {
        public delegate void ThemessageHandler(string str);

        public event ThemessageHandler Themessage;

        private int blank;

        public W_Information()
        {
            InitializeComponent();
            StringBuilder sb = new StringBuilder();
            Line(sb, "纳税人识别码", BaseInformation.taxcode);
            Line(sb, "纳税人名称", BaseInformation.mc);
            Line(sb, "开户银行名称", BaseInformation.bankName);
            Line(sb, "开户银行支行代码", BaseInformation.bankCode);
            Line(sb, "法人代表", BaseInformation.fzrMc);
            Line(sb, "法定代表人移动电话", BaseInformation.fzrPhone);
            Line(sb, "生产经营地址", BaseInformation.smAddr);
            Line(sb, "联系人", BaseInformation.lxr);
            Line(sb, "单位联系电话", BaseInformation.tel);
            Line(sb, "单位移动电话", BaseInformation.mobile);
            text_information.Text = sb.ToString();
        }

        /// <summary>
        /// The message is shown above the fields, e.g. why they could not be read.
        /// </summary>
        public W_Information(string message) : this()
        {
            text_message.Text = message;
        }

        private void Line(StringBuilder sb, string name, string value)
        {
            if (String.IsNullOrEmpty(value) || value == "null")
            {
                blank++;
            }
            sb.Append(name).Append("：").Append(value).AppendLine();
        }

        private void button_ok_Click(object sender, RoutedEventArgs e)
        {
            if (Themessage != null)
            {
                Themessage(blank.ToString());
            }
            Close();
        }
    }
}
