// Stand-in for MahApps.Metro (not served): the window, flyout, tile, progress ring and dialog
// members that the programs' XAML and code use, as plain WPF controls.
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]
[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls.Dialogs")]

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
        public bool ShowCloseButton { get; set; } = true;
        public bool ShowMaxRestoreButton { get; set; } = true;
        public bool ShowMinButton { get; set; } = true;
        public bool ShowTitleBar { get; set; } = true;
        public WindowCommands LeftWindowCommands { get; set; }
        public WindowCommands RightWindowCommands { get; set; }

        FlyoutsControl flyouts;

        /// <summary>The window's flyouts, laid over its content when it is a Panel.</summary>
        public FlyoutsControl Flyouts
        {
            get { return flyouts; }
            set
            {
                flyouts = value;
                Loaded += (s, e) =>
                {
                    Panel panel = Content as Panel;
                    if (panel != null && flyouts != null && flyouts.Parent == null)
                    {
                        Grid.SetRowSpan(flyouts, 99);
                        Grid.SetColumnSpan(flyouts, 99);
                        panel.Children.Add(flyouts);
                    }
                };
            }
        }
    }

    public class WindowCommands : ItemsControl
    {
    }

    public class FlyoutsControl : ItemsControl
    {
    }

    public enum Position { Left, Right, Top, Bottom }

    public class Flyout : HeaderedContentControl
    {
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(Flyout),
            new PropertyMetadata(false, (d, e) => ((Flyout)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        public Flyout()
        {
            Visibility = Visibility.Collapsed;
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public Position Position
        {
            get { return HorizontalAlignment == HorizontalAlignment.Left ? Position.Left : Position.Right; }
            set { HorizontalAlignment = value == Position.Left ? HorizontalAlignment.Left : HorizontalAlignment.Right; }
        }
    }

    public class ProgressRing : ProgressBar
    {
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register("IsActive", typeof(bool), typeof(ProgressRing),
            new PropertyMetadata(true, (d, e) => ((ProgressRing)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        public ProgressRing()
        {
            IsIndeterminate = true;
        }

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }
    }

    public class Tile : Button
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(Tile));

        /// <summary>MahApps' default size, 140×140; the Title under the content.</summary>
        public Tile()
        {
            Width = 140;
            Height = 140;
            Template = (ControlTemplate)XamlReader.Parse("<ControlTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' TargetType='Button'>"
                + "<Border Background='{TemplateBinding Background}'><DockPanel><TextBlock DockPanel.Dock='Bottom' Margin='6'"
                + " Text='{Binding Title, RelativeSource={RelativeSource TemplatedParent}}' /><ContentPresenter /></DockPanel></Border></ControlTemplate>");
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
    }

    public class MetroAnimatedSingleRowTabControl : TabControl
    {
    }
}

namespace MahApps.Metro.Controls.Dialogs
{
    public enum MessageDialogStyle { Affirmative, AffirmativeAndNegative }

    public enum MessageDialogResult { Negative, Affirmative }

    public class MetroDialogSettings
    {
        public string AffirmativeButtonText { get; set; } = "OK";
        public string NegativeButtonText { get; set; } = "Cancel";
    }

    public static class DialogManager
    {
        public static Task<MessageDialogResult> ShowMessageAsync(this MetroWindow window, string title, string message,
            MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null)
        {
            MessageBoxResult r = MessageBox.Show(window, message, title, style == MessageDialogStyle.Affirmative ? MessageBoxButton.OK : MessageBoxButton.OKCancel);
            return Task.FromResult(r == MessageBoxResult.Cancel ? MessageDialogResult.Negative : MessageDialogResult.Affirmative);
        }
    }
}
