// Stand-in for the NuGet package MaterialDesignThemes (PackIcon, PackIconKind and HintAssist),
// written from the uses of this project. The icon shows the name of its kind as text in place of
// the icon art, and a hint is shown as the control's tool tip.
using System.Windows;
using System.Windows.Controls;

namespace MaterialDesignThemes.Wpf
{
    public enum PackIconKind
    {
        ArrowDown,
        ArrowUp,
        ChevronDown,
        ChevronUp,
        Close,
        Delete,
        Pencil,
        Play,
        Plus,
        Record,
        Stop,
        TemperatureC,
        TemperatureF,
        TemperatureK
    }

    public class PackIcon : TextBlock
    {
        public static readonly DependencyProperty KindProperty = DependencyProperty.Register(
            nameof(Kind), typeof(PackIconKind), typeof(PackIcon),
            new PropertyMetadata(default(PackIconKind), (d, e) => ((PackIcon)d).Text = e.NewValue.ToString()));

        public PackIcon()
        {
            Text = Kind.ToString();
        }

        public PackIconKind Kind
        {
            get { return (PackIconKind)GetValue(KindProperty); }
            set { SetValue(KindProperty, value); }
        }
    }

    public static class HintAssist
    {
        public static readonly DependencyProperty HintProperty = DependencyProperty.RegisterAttached(
            "Hint", typeof(object), typeof(HintAssist),
            new PropertyMetadata(null, (d, e) => ((FrameworkElement)d).ToolTip = e.NewValue));

        public static object GetHint(DependencyObject element)
        {
            return element.GetValue(HintProperty);
        }

        public static void SetHint(DependencyObject element, object value)
        {
            element.SetValue(HintProperty, value);
        }
    }
}
