/*
 * Callback signature with no parameters and no return value.
 */
namespace ElnoBex.Keyboards
{
    public delegate void KeyGridKeyPress();

}
