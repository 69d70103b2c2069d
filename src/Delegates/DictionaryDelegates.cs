/*
 * Callback signatures: a string with one or two integers, and StepControl callbacks that can carry
 * WPF mouse or touch event data.
 */
namespace ElnoBex.Delegates
{
    public delegate void StringIntegerDelegate(string one, int two);
    public delegate void StringIntegerIntegerDelegate(string one, int two, int three);
}

namespace ElnoBex.Visual.Items
{
    public delegate void StepControlDelegate(StepControl Palier);
    public delegate void StepControlMouseEventDelegate(StepControl Palier, System.Windows.Input.MouseButtonEventArgs e);
    public delegate void StepControlTouchEventDelegate(StepControl Palier, System.Windows.Input.TouchEventArgs e);
}
