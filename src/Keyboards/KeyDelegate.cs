/*
 * Callback signature that takes a Windows Forms Keys value.
 */
using System.Windows.Forms;

namespace ElnoBex.Keyboards
{
    public delegate void KeyDelegate(Keys key);
}
