// Stand-in for the NuGet package MaterialDesignThemes (DialogHost and DialogHostEx), written from
// the calls of this project: a host that shows one dialog over a dimmed layer and hands back the
// parameter of CloseDialogCommand as the dialog's result.
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]

namespace MaterialDesignThemes.Wpf
{
    public class DialogHost : ContentControl
    {
        public static readonly RoutedCommand CloseDialogCommand = new RoutedCommand("CloseDialog", typeof(DialogHost));

        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            nameof(IsOpen), typeof(bool), typeof(DialogHost),
            new PropertyMetadata(false, (d, e) => ((DialogHost)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        private readonly ContentPresenter _dialog = new ContentPresenter();
        private TaskCompletionSource<object> _result;

        public DialogHost()
        {
            // Closed, the host is collapsed, so it takes no clicks.
            Visibility = Visibility.Collapsed;
            Content = new Grid
            {
                Children =
                {
                    new Border { Background = new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0)) },
                    new Border
                    {
                        Background = Brushes.White,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        Child = _dialog
                    }
                }
            };
            CommandBindings.Add(new CommandBinding(CloseDialogCommand, (sender, e) => Close(e.Parameter)));
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        internal Task<object> Show(object content)
        {
            // Showing again while open replaces the dialog and leaves the earlier task pending;
            // MaterialDesignThemes throws instead.
            _result = new TaskCompletionSource<object>();
            _dialog.Content = content;
            IsOpen = true;
            CommandManager.InvalidateRequerySuggested();
            return _result.Task;
        }

        private void Close(object parameter)
        {
            IsOpen = false;
            _dialog.Content = null;
            _result?.TrySetResult(parameter);
        }
    }

    public static class DialogHostEx
    {
        public static Task<object> ShowDialog(this DependencyObject host, object content)
        {
            // The cast needs the host itself here; MaterialDesignThemes looks up the DialogHost
            // that contains the given element.
            return ((DialogHost)host).Show(content);
        }
    }
}
