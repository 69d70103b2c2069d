/*
 * Builds an on-screen touch keyboard as a WPF grid of 4 equal rows by 10 equal columns, where each
 * key is a Border holding a centred Label. Five keys stay for the control's lifetime: Back,
 * Return, Space, Shift and ?123. The other 27 character keys are torn down and rebuilt whenever
 * Shift or ?123 is toggled, choosing one of four layouts. A press highlights the key and sends its
 * key or character at once through SIClass; a 150 ms DispatcherTimer then restores the colours and
 * raises keyPress. The toggle state lives only in the two toggle buttons' Background brushes.
 */
using ElnoBex.Printing;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Runtime.InteropServices;
using System.Windows.Threading;

namespace ElnoBex.Keyboards
{
    public class KeyGridFullTEL : Grid
    {
        private Dictionary<string, System.Windows.Forms.Keys> dict;

        [DllImport("user32.dll")]
        static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, UIntPtr dwExtraInfo);

        public delegate void funcDelegate();
        public event KeyGridKeyPress keyPress;

        // Send a key

        private const int KEYEVENTF_EXTENDEDKEY = 1;
        private const int KEYEVENTF_KEYUP = 2;

        /// <summary>
        /// The mouse-down brush doubles as the on/off flag for Shift and ?123. The handlers compare
        /// Background to this exact instance by reference, so the toggle buttons must only ever be
        /// given these field brushes, never a new brush of the same colour.
        /// </summary>
        private SolidColorBrush brushMouseUpBackground;
        private SolidColorBrush brushMouseDownBackground;
        private SolidColorBrush brushTransparent;
        private SolidColorBrush brushForegroundUp;
        private SolidColorBrush brushForegroundDown;
        private SolidColorBrush brushBackground;

        private Thickness thickness3;
        private Thickness thickness1;
        private Thickness thickness0;

        private CornerRadius radius2;

        /// <summary>
        /// Applied to each Label as NewButton creates it, so a change only affects keys built
        /// afterwards, such as those rebuilt on the next layout switch.
        /// </summary>
        private int fontSize;

        /// <summary>
        /// Holds the Borders that ResetBorders keeps. Anything in Children not listed here is
        /// removed on each layout switch, so a permanent key must be added to this list or it
        /// disappears after the first toggle.
        /// </summary>
        private List<Border> noDeleteButtons;

        public KeyGridFullTEL()
        {
            brushMouseUpBackground = (SolidColorBrush)new BrushConverter().ConvertFrom("#333");
            brushMouseDownBackground = (SolidColorBrush)new BrushConverter().ConvertFrom("#2196f3");
            brushTransparent = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
            brushForegroundUp = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFF");
            brushForegroundDown = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFFFFF");
            // Alpha is 0, so the RGB values never show. The brush is still non-null, so the grid
            // takes hit tests in the gaps between keys.
            brushBackground = new SolidColorBrush(Color.FromArgb(0, 21, 21, 21));

            thickness3 = new Thickness(3);
            thickness1 = new Thickness(1);
            thickness0 = new Thickness(0);

            radius2 = new CornerRadius(2);

            fontSize = 28;



            this.Background = brushBackground;

            this.Margin = new Thickness(10, 0, 10, 0);
            this.VerticalAlignment = VerticalAlignment.Stretch;
            this.HorizontalAlignment = HorizontalAlignment.Stretch;

            dict = new Dictionary<string, System.Windows.Forms.Keys>();

            // Star sizing splits the height into four equal rows, and with the 10 star columns
            // below, each key cell is one tenth of the width.
            for (int i = 0; i < 4; i++) // 4 Rows
            {
                RowDefinition rd = new RowDefinition();
                rd.Height = new GridLength(1, GridUnitType.Star);
                this.RowDefinitions.Add(rd);
            }


            for (int i = 0; i < 10; i++) // 10 Columns
            {
                ColumnDefinition cd = new ColumnDefinition();
                cd.Width = new GridLength(1, GridUnitType.Star);
                this.ColumnDefinitions.Add(cd);
            }

            noDeleteButtons = new List<Border>();

            // Back sits at row 2, columns 8–9, and Return at row 3, columns 8–9. Space spans row
            // 3, columns 2–7. Together with Shift at row 2, column 0 and ?123 at row 3, columns
            // 0–1, these fill every cell the character layouts leave free.
            noDeleteButtons.Add(AddKeyBlockMaj(SIClass.VirtualKeys.Back,    "⇦", "", 2, 1, 8, 2));
            noDeleteButtons.Add(AddKeyBlockMaj(SIClass.VirtualKeys.Return,  "⏎", "", 3, 1, 8, 2));
            noDeleteButtons.Add(AddKeyBlockMaj(SIClass.VirtualKeys.Space,   "______", "", 3, 1, 2, 6));

            // The toggles are made with NewButton directly, not AddKeyBlockMaj, so they send
            // nothing and have no release timer. Their highlighted colour persists and serves as
            // their state.
            Border button123 = NewButton("?123", "", 3, 1, 0, 2);
            Border buttonShift = NewButton("⇧", "", 2, 1, 0, 1);
            noDeleteButtons.Add(buttonShift);
            noDeleteButtons.Add(button123);

            // Shift flips its own state, then picks the layout from both states. For example, with
            // ?123 on, turning Shift on shows SwitchTo123Shift and turning it off returns to
            // SwitchTo123.
            buttonShift.PreviewMouseDown += (sender, e) =>
            {
                if (buttonShift.Background == brushMouseDownBackground)
                {
                    buttonShift.Background = brushMouseUpBackground;
                    ((Label)buttonShift.Child).Foreground = brushForegroundUp;
                    if (button123.Background == brushMouseDownBackground)
                        SwitchTo123();
                    else
                        SwitchToABC();
                }
                else
                {
                    buttonShift.Background = brushMouseDownBackground;
                    ((Label)buttonShift.Child).Foreground = brushForegroundDown;
                    if (button123.Background == brushMouseDownBackground)
                        SwitchTo123Shift();
                    else
                        SwitchToABCShift();
                }
            };

            // ?123 works the same way as the Shift handler: it flips its own state and picks the
            // layout from both. For example, turning it off while Shift is on shows the uppercase
            // letters from SwitchToABCShift.
            button123.PreviewMouseDown += (sender, e) =>
            {
                if (button123.Background == brushMouseDownBackground)
                {
                    button123.Background = brushMouseUpBackground;
                    ((Label)button123.Child).Foreground = brushForegroundUp;
                    if (buttonShift.Background == brushMouseDownBackground)
                        SwitchToABCShift();
                    else
                        SwitchToABC();
                }
                else
                {
                    button123.Background = brushMouseDownBackground;
                    ((Label)button123.Child).Foreground = brushForegroundDown;
                    if (buttonShift.Background == brushMouseDownBackground)
                        SwitchTo123Shift();
                    else
                        SwitchTo123();
                }
            };

            // Both toggles start with the mouse-up brush, so the initial layout is lowercase
            // letters.
            SwitchToABC();
        }

        /// <summary>
        /// Removes every child not in noDeleteButtons, including any character key whose 150 ms
        /// release timer is still pending. That timer then recolours a detached border and still
        /// raises keyPress.
        /// </summary>
        private void ResetBorders()
        {
            for (int i = 0; i < this.Children.Count; i++)
            {
                bool remove = true;
                foreach (Border nb in noDeleteButtons)
                {
                    if (this.Children[i] == nb)
                        remove = false;
                }
                if (remove)
                {
                    // RemoveAt shifts later children down by one, so i is stepped back to examine
                    // the child that moved into slot i. Without this, every other removable key
                    // would survive.
                    this.Children.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Each layout fills rows 0 and 1 across all ten columns and row 2 in columns 1–7, 27 keys
        /// in all. ResetBorders must run first, or the new keys would stack on the old ones in the
        /// same cells.
        /// </summary>
        private void SwitchTo123Shift()
        {
            ResetBorders();
            AddCharBlockMaj('~', "", 0, 1, 0, 1);
            AddCharBlockMaj('`', "", 0, 1, 1, 1);
            AddCharBlockMaj('|', "", 0, 1, 2, 1);
            AddCharBlockMaj('=', "", 0, 1, 3, 1);
            AddCharBlockMaj('€', "", 0, 1, 4, 1);
            AddCharBlockMaj('²', "", 0, 1, 5, 1);
            AddCharBlockMaj('!', "", 0, 1, 6, 1);
            AddCharBlockMaj('\\', "", 0, 1, 7, 1);
            AddCharBlockMaj('%', "", 0, 1, 8, 1);
            AddCharBlockMaj('°', "", 0, 1, 9, 1);
            AddCharBlockMaj('£', "", 1, 1, 0, 1);
            AddCharBlockMaj('§', "", 1, 1, 1, 1);
            AddCharBlockMaj(']', "", 1, 1, 2, 1);
            AddCharBlockMaj('[', "", 1, 1, 3, 1);
            AddCharBlockMaj('^', "", 1, 1, 4, 1);
            AddCharBlockMaj('¨', "", 1, 1, 5, 1);
            AddCharBlockMaj('<', "", 1, 1, 6, 1);
            AddCharBlockMaj('>', "", 1, 1, 7, 1);
            AddCharBlockMaj('{', "", 1, 1, 8, 1);
            AddCharBlockMaj('}', "", 1, 1, 9, 1);
            AddCharBlockMaj('é', "", 2, 1, 1, 1);
            AddCharBlockMaj('è', "", 2, 1, 2, 1);
            AddCharBlockMaj('µ', "", 2, 1, 3, 1);
            AddCharBlockMaj('ç', "", 2, 1, 4, 1);
            AddCharBlockMaj('ù', "", 2, 1, 5, 1);
            AddCharBlockMaj('à', "", 2, 1, 6, 1);
            AddCharBlockMaj('¤', "", 2, 1, 7, 1);
        }

        private void SwitchTo123()
        {
            ResetBorders();
            AddCharBlockMaj('1', "", 0, 1, 0, 1);
            AddCharBlockMaj('2', "", 0, 1, 1, 1);
            AddCharBlockMaj('3', "", 0, 1, 2, 1);
            AddCharBlockMaj('4', "", 0, 1, 3, 1);
            AddCharBlockMaj('5', "", 0, 1, 4, 1);
            AddCharBlockMaj('6', "", 0, 1, 5, 1);
            AddCharBlockMaj('7', "", 0, 1, 6, 1);
            AddCharBlockMaj('8', "", 0, 1, 7, 1);
            AddCharBlockMaj('9', "", 0, 1, 8, 1);
            AddCharBlockMaj('0', "", 0, 1, 9, 1);
            AddCharBlockMaj('@', "", 1, 1, 0, 1);
            AddCharBlockMaj('#', "", 1, 1, 1, 1);
            AddCharBlockMaj('€', "", 1, 1, 2, 1);
            AddCharBlockMaj('_', "", 1, 1, 3, 1);
            AddCharBlockMaj('&', "", 1, 1, 4, 1);
            AddCharBlockMaj('-', "", 1, 1, 5, 1);
            AddCharBlockMaj('+', "", 1, 1, 6, 1);
            AddCharBlockMaj('(', "", 1, 1, 7, 1);
            AddCharBlockMaj(')', "", 1, 1, 8, 1);
            AddCharBlockMaj('/', "", 1, 1, 9, 1);
            AddCharBlockMaj('*', "", 2, 1, 1, 1);
            AddCharBlockMaj('"', "", 2, 1, 2, 1);
            AddCharBlockMaj('\'', "", 2, 1, 3, 1);
            AddCharBlockMaj(':', "", 2, 1, 4, 1);
            AddCharBlockMaj(';', "", 2, 1, 5, 1);
            AddCharBlockMaj('!', "", 2, 1, 6, 1);
            AddCharBlockMaj('?', "", 2, 1, 7, 1);
        }

        /// <summary>
        /// This is the uppercase version of SwitchToABC with the same positions, except that row 2,
        /// column 7 sends a comma instead of a period.
        /// </summary>
        private void SwitchToABCShift()
        {
            ResetBorders();
            AddCharBlockMaj('A', "", 0, 1, 0, 1);
            AddCharBlockMaj('Z', "", 0, 1, 1, 1);
            AddCharBlockMaj('E', "", 0, 1, 2, 1);
            AddCharBlockMaj('R', "", 0, 1, 3, 1);
            AddCharBlockMaj('T', "", 0, 1, 4, 1);
            AddCharBlockMaj('Y', "", 0, 1, 5, 1);
            AddCharBlockMaj('U', "", 0, 1, 6, 1);
            AddCharBlockMaj('I', "", 0, 1, 7, 1);
            AddCharBlockMaj('O', "", 0, 1, 8, 1);
            AddCharBlockMaj('P', "", 0, 1, 9, 1);
            AddCharBlockMaj('Q', "", 1, 1, 0, 1);
            AddCharBlockMaj('S', "", 1, 1, 1, 1);
            AddCharBlockMaj('D', "", 1, 1, 2, 1);
            AddCharBlockMaj('F', "", 1, 1, 3, 1);
            AddCharBlockMaj('G', "", 1, 1, 4, 1);
            AddCharBlockMaj('H', "", 1, 1, 5, 1);
            AddCharBlockMaj('J', "", 1, 1, 6, 1);
            AddCharBlockMaj('K', "", 1, 1, 7, 1);
            AddCharBlockMaj('L', "", 1, 1, 8, 1);
            AddCharBlockMaj('M', "", 1, 1, 9, 1);
            AddCharBlockMaj('W', "", 2, 1, 1, 1);
            AddCharBlockMaj('X', "", 2, 1, 2, 1);
            AddCharBlockMaj('C', "", 2, 1, 3, 1);
            AddCharBlockMaj('V', "", 2, 1, 4, 1);
            AddCharBlockMaj('B', "", 2, 1, 5, 1);
            AddCharBlockMaj('N', "", 2, 1, 6, 1);
            AddCharBlockMaj(',', "", 2, 1, 7, 1);
        }

        /// <summary>
        /// Letters follow an AZERTY arrangement: row 0 starts a, z, e, and row 1 ends with m at
        /// column 9.
        /// </summary>
        private void SwitchToABC()
        {
            ResetBorders();
            AddCharBlockMaj('a', "", 0, 1, 0, 1);
            AddCharBlockMaj('z', "", 0, 1, 1, 1);
            AddCharBlockMaj('e', "", 0, 1, 2, 1);
            AddCharBlockMaj('r', "", 0, 1, 3, 1);
            AddCharBlockMaj('t', "", 0, 1, 4, 1);
            AddCharBlockMaj('y', "", 0, 1, 5, 1);
            AddCharBlockMaj('u', "", 0, 1, 6, 1);
            AddCharBlockMaj('i', "", 0, 1, 7, 1);
            AddCharBlockMaj('o', "", 0, 1, 8, 1);
            AddCharBlockMaj('p', "", 0, 1, 9, 1);
            AddCharBlockMaj('q', "", 1, 1, 0, 1);
            AddCharBlockMaj('s', "", 1, 1, 1, 1);
            AddCharBlockMaj('d', "", 1, 1, 2, 1);
            AddCharBlockMaj('f', "", 1, 1, 3, 1);
            AddCharBlockMaj('g', "", 1, 1, 4, 1);
            AddCharBlockMaj('h', "", 1, 1, 5, 1);
            AddCharBlockMaj('j', "", 1, 1, 6, 1);
            AddCharBlockMaj('k', "", 1, 1, 7, 1);
            AddCharBlockMaj('l', "", 1, 1, 8, 1);
            AddCharBlockMaj('m', "", 1, 1, 9, 1);
            AddCharBlockMaj('w', "", 2, 1, 1, 1);
            AddCharBlockMaj('x', "", 2, 1, 2, 1);
            AddCharBlockMaj('c', "", 2, 1, 3, 1);
            AddCharBlockMaj('v', "", 2, 1, 4, 1);
            AddCharBlockMaj('b', "", 2, 1, 5, 1);
            AddCharBlockMaj('n', "", 2, 1, 6, 1);
            AddCharBlockMaj('.', "", 2, 1, 7, 1);
        }



        /// <summary>
        /// Creates a key that sends a virtual key through SIClass.SendKey. The returned Border is
        /// already in Children, so the caller only needs to keep it when it must survive
        /// ResetBorders. Each press makes its own timer, so rapid presses each schedule their own
        /// release.
        /// </summary>
        private Border AddKeyBlockMaj(SIClass.VirtualKeys key, String t, String f, int row, int rowspan, int column, int columnspan)
        {
            var b = NewButton(t, f, row, rowspan, column, columnspan);

            b.PreviewMouseDown += (sender, e) =>
            {
                b.Background = brushMouseDownBackground;
                ((Label)b.Child).Foreground = brushForegroundDown;
                SIClass.SendKey(key);
                var timer = new DispatcherTimer(DispatcherPriority.Render);
                timer.Interval = new TimeSpan(0, 0, 0, 0, 150);
                // sender is the Border the handler is attached to, that is b. The timer is
                // captured so the tick can stop it after its first firing.
                timer.Tick += (s, ee) => Button_MouseUpTick((Border)sender, timer);
                timer.Start();

            };

            return b;
        }
        /// <summary>
        /// Same flow as AddKeyBlockMaj, but it sends the character itself with SIClass.SendChar,
        /// and the label text is that character.
        /// </summary>
        private Border AddCharBlockMaj(char t, String f, int row, int rowspan, int column, int columnspan)
        {
            var b = NewButton(t.ToString(), f, row, rowspan, column, columnspan);

            b.PreviewMouseDown += (sender, e) =>
            {
                b.Background = brushMouseDownBackground;
                ((Label)b.Child).Foreground = brushForegroundDown;
                SIClass.SendChar(t);
                var timer = new DispatcherTimer(DispatcherPriority.Render);
                timer.Interval = new TimeSpan(0, 0, 0, 0, 150);
                timer.Tick += (s, ee) => Button_MouseUpTick((Border)sender, timer);
                timer.Start();

            };

            return b;
        }

        /// <summary>
        /// Runs on the first tick, 150 ms after the press. keyPress is raised only now, after the
        /// key was already sent. The key then returns to its idle colours, and the timer is stopped
        /// so the release happens once.
        /// </summary>
        private void Button_MouseUpTick(Border b, DispatcherTimer timer)
        {
            if (keyPress != null)
                keyPress();
            b.Background = brushMouseUpBackground;
            ((Label)b.Child).Foreground = brushForegroundUp;
            timer.Stop();
        }


        /// <summary>
        /// Builds a key Border with a centred Label in the given cell span and adds it to Children
        /// itself, so every caller gets a key that is already visible. An empty font name keeps the
        /// default font, and every call here passes an empty one.
        /// </summary>
        private Border NewButton(string t, string f, int row, int rowspan, int column, int columnspan)
        {
            Border b = new Border();
            b.VerticalAlignment = VerticalAlignment.Stretch;
            b.HorizontalAlignment = HorizontalAlignment.Stretch;
            b.CornerRadius = radius2;
            b.Background = brushMouseUpBackground;
            b.SetValue(Grid.RowProperty, row);
            b.SetValue(Grid.RowSpanProperty, rowspan);
            b.SetValue(Grid.ColumnProperty, column);
            b.SetValue(Grid.ColumnSpanProperty, columnspan);
            b.Margin = thickness3;

            Label l = new Label();
            l.VerticalAlignment = VerticalAlignment.Stretch;
            l.HorizontalAlignment = HorizontalAlignment.Stretch;
            l.VerticalContentAlignment = VerticalAlignment.Center;
            l.HorizontalContentAlignment = HorizontalAlignment.Center;
            l.FontSize = this.fontSize;
            l.Focusable = false;
            if (f != "")
                l.FontFamily = new FontFamily(f);
            l.Background = brushTransparent;
            l.Foreground = brushForegroundUp;

            l.Margin = thickness0;
            l.BorderThickness = thickness0;
            l.BorderBrush = Brushes.Black;

            l.Content = t;
            b.Child = l;

            this.Children.Add(b);

            return b;
        }
    }
}
