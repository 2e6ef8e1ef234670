/*
 * Plain message window whose constructor sets the title and text; its button closes it.
 */
using MahApps.Metro.Controls;
using System.Windows;
using System.Windows.Controls;

namespace britenex.Content.pub
{
	/// <summary>
	/// Msg.xaml 的交互逻辑
	/// </summary>
	public partial class Msg : MetroWindow
	{
		public Msg()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// tits becomes the window title and msg_in the body text.
		/// </summary>
		public Msg(string tits, string msg_in)
		{
			this.InitializeComponent();
			this.msg.Text = msg_in;
			this.Title = tits;
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}
	}
}
