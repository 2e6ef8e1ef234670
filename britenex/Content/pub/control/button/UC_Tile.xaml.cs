/*
 * Implements a tile button configured through dependency properties. Their change callbacks either
 * copy values into plain properties (namespace, method, parent id) or apply them to the visuals
 * (icon, name, tooltip). On Loaded the tile reapplies icon and name, then finds its parent tile in
 * the main window by Tpid; a tile with no Tpid is disabled. A click passes the tile to
 * MainUtil.OpenTile. SetMarket keeps a non-negative badge count and forwards each change to the
 * parent tile, so counts propagate up the chain.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using britenex.Utils;
using MahApps.Metro.Controls;
using System.Threading;
using britenex.Model;

namespace britenex.Content.pub.control.button
{
	/// <summary>
	/// UC_Tile.xaml 的交互逻辑
	/// </summary>
	public partial class UC_Tile : UserControl
	{
		#region 对象属性
		//父级
		public UC_Tile ParenTile { get; set; }
		/// <summary>
		/// 模块名称
		/// </summary>
		public string Tname
		{
			get;
			set;
		}
		public string Tnamespace { get; set; }
		public string Tmethod { get; set; }
		public string Tmarket { get; set; }
		public string Tpid { get; set; }
		#endregion

		#region DependencyProperty
		/// <summary>
		/// 图标
		/// </summary>
		public static readonly DependencyProperty IconInProperty = DependencyProperty.RegisterAttached(
			"IconIn", typeof(string), typeof(UC_Tile), new PropertyMetadata(OnIconIn)
		);

		public string IconIn
		{
			get { return (string)GetValue(IconInProperty); }
			set { SetValue(IconInProperty, value); }
		}

		private static void OnIconIn(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			UC_Tile uc = obj as UC_Tile;
			string tmp = e.NewValue.ToString();
			if (uc != null)
			{
				uc.SetIcon(tmp);
			}
		}

		//模块中文名称
		public static readonly DependencyProperty NameInProperty = DependencyProperty.RegisterAttached(
			"NameIn", typeof(string), typeof(UC_Tile), new PropertyMetadata(OnNameIn)
		);

		public string NameIn
		{
			get { return (string)GetValue(NameInProperty); }
			set { SetValue(NameInProperty, value); }
		}

		private static void OnNameIn(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			UC_Tile uc = obj as UC_Tile;
			string tmp = e.NewValue.ToString();
			if (uc != null)
			{
				uc.SetName(tmp);
			}
		}

		//模块命名空间
		public static readonly DependencyProperty NameSpaceInProperty = DependencyProperty.RegisterAttached(
			"NameSpaceIn", typeof(string), typeof(UC_Tile), new PropertyMetadata(OnNameSpaceIn)
		);

		public string NameSpaceIn
		{
			get { return (string)GetValue(NameSpaceInProperty); }
			set { SetValue(NameSpaceInProperty, value); }
		}

		private static void OnNameSpaceIn(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			UC_Tile uc = obj as UC_Tile;
			string tmp = e.NewValue.ToString();
			if (uc != null)
			{
				uc.Tnamespace = tmp;
			}
		}

		//模块方法
		public static readonly DependencyProperty MethodInProperty = DependencyProperty.RegisterAttached(
			"MethodIn", typeof(string), typeof(UC_Tile), new PropertyMetadata(OnMethodIn)
		);

		public string MethodIn
		{
			get { return (string)GetValue(MethodInProperty); }
			set { SetValue(MethodInProperty, value); }
		}

		private static void OnMethodIn(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			UC_Tile uc = obj as UC_Tile;
			string tmp = e.NewValue.ToString();
			if (uc != null)
			{
				uc.Tmethod = tmp;
			}
		}

		//提示消息
		public static readonly DependencyProperty TipInProperty = DependencyProperty.RegisterAttached(
			"TipIn", typeof(string), typeof(UC_Tile), new PropertyMetadata(OnTipIn)
		);

		public string TipIn
		{
			get { return (string)GetValue(TipInProperty); }
			set { SetValue(TipInProperty, value); }
		}

		private static void OnTipIn(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			UC_Tile uc = obj as UC_Tile;
			string tmp = e.NewValue.ToString();
			if (uc != null)
			{
				uc.ToolTip = tmp;
			}
		}

		//父级模块
		public static readonly DependencyProperty PidInProperty = DependencyProperty.RegisterAttached(
			"PidIn", typeof(string), typeof(UC_Tile), new PropertyMetadata(OnPidIn)
		);

		public string PidIn
		{
			get { return (string)GetValue(PidInProperty); }
			set { SetValue(PidInProperty, value); }
		}

		private static void OnPidIn(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			UC_Tile uc = obj as UC_Tile;
			string tmp = e.NewValue.ToString();
			// Empty values are skipped, so Tpid keeps any earlier value.
			if (!string.IsNullOrEmpty(tmp))
			{
				uc.Tpid = tmp;
			}
		} 
		#endregion

		/// <summary>
		/// Remembers the last icon key so the Loaded handler can apply it again.
		/// </summary>
		private string Ticon = string.Empty;
		/// <summary>
		/// Badge count behind EllipseMarket. SetMarket clamps it so it never drops below zero.
		/// </summary>
		private int Market;
		private object locker = new object();

		public UC_Tile()
		{
			Tname = string.Empty;
			InitializeComponent();
		}

		/// <summary>
		/// A Tpid of "-1" means no parent tile but leaves the tile enabled. A null or empty Tpid,
		/// or a failed parent search, disables the tile.
		/// </summary>
		private void UC_Tile_OnLoaded(object sender, RoutedEventArgs e)
		{
			SetIcon(Ticon);
			SetName(Tname);

			if (!string.IsNullOrEmpty(Tpid))
			{
				if (Tpid != "-1")
				{
					try
					{
						this.ParenTile =
							ControlsSearchHelper.GetChildObject<UC_Tile>(Application.Current.MainWindow, Tpid);
					}
					catch (Exception exception)
					{
						Console.WriteLine(exception);
						this.IsEnabled = false;
					}
				}
			}
			else
			{
				this.IsEnabled = false;
			}
		}

		private void SetIcon(string icon)
		{
			// An empty key falls back to a default appbar resource. A key matching neither prefix
			// below is stored but changes nothing on screen.
			if (icon == string.Empty)
				icon = "appbar_axis_z_letter";
			Ticon = icon;
			if (Ticon.StartsWith("appbar_"))
			{
				// appbar_ keys name a Visual in the application resources, which is used as the
				// icon's opacity mask.
				T_ico.OpacityMask = new VisualBrush()
				{
					Visual = Application.Current.Resources[Ticon] as Visual
				};
			}
			else if (Ticon.StartsWith("pack://application:,,,/britenex;component"))
			{
				// Pack URIs into this assembly are loaded as a bitmap and drawn as a 50 by 50
				// fill, with a margin that shifts the icon.
				BitmapImage img = new BitmapImage();
				img.BeginInit();
				img.UriSource = new Uri(icon);
				img.EndInit();
				T_ico.Fill = new VisualBrush()
				{
					Visual = new Image()
					{
						Source = img,
						Width = 50,
						Height = 50
					}
				};
				T_ico.Width = 50;
				T_ico.Height = 50;
				T_ico.Margin = new Thickness(0, 0, 20, 30);
			}
		}

		private void SetName(string name)
		{
			// An empty name falls back to "按钮".
			if (name == string.Empty)
				name = "按钮";
			Tname = name;
			T_Tile.Title = name;
		    // For example, a 5-character name sets the width to 90 and a 4-character name leaves
		    // it unchanged. A later shorter name does not restore the earlier width.
		    if (name.Length >= 5)
		    {
		        T_Tile.Width = 90;
		    }
		}

		private void UIElement_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// Opening logic for the tile, presumably using Tnamespace and Tmethod, is left
			// entirely to MainUtil.OpenTile.
			MainUtil.OpenTile(this);
		}

		/// <summary>
		/// 设置Market
		/// </summary>
		public void SetMarket(int x)
		{
			// For example, with Market at 0, SetMarket(-2) clamps to 0 and hides the badge, and a
			// later SetMarket(1) gives 1 and shows it. The parent always receives the raw x, so in
			// the first call it is decremented even though this tile did not change.
			try
			{
				// The lock is per tile. The recursive parent call takes the parent's lock while
				// this one is still held. The method sets a visual's Visibility, so callers must
				// be on the UI thread.
				Monitor.Enter(locker);
				Market += x;
				if (Market < 0)
					Market = 0;
				if (Market > 0)
				{
					EllipseMarket.Visibility = Visibility.Visible;
				}
				else
				{
					EllipseMarket.Visibility = Visibility.Hidden;
				}
				if (ParenTile != null)
				{
					ParenTile.SetMarket(x);
				}
			}
			finally
			{
				Monitor.Exit(locker);
			}
		}
	}

	/// <summary>
	/// 自定义按钮模块
	/// </summary>
	public class GarmedexButton
	{
		public string Desc
		{
			get;
			set;
		}
	}
}
