/*
 * Builds a fixed on-screen numeric keypad as a WPF grid of 4 equal rows by 3 equal columns. Digits
 * 1–9 fill three rows, 0 spans the first two cells of the bottom row and Back takes the last. Keys
 * are created once in the constructor and never removed. A press highlights the key and sends it
 * at once through SIClass; a 150 ms DispatcherTimer later restores the colours and raises
 * keyPress.
 */
using ElnoBex.Printing;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using System.Runtime.InteropServices;

namespace ElnoBex.Keyboards
{
    public class KeyGridNumeric : Grid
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
        /// These brushes give a key its pressed look only until the release timer fires; nothing in
        /// this class reads them back as state.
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

        private int fontSize;

        public KeyGridNumeric()
        {
            brushMouseUpBackground = (SolidColorBrush)new BrushConverter().ConvertFrom("#333");
            brushMouseDownBackground = (SolidColorBrush)new BrushConverter().ConvertFrom("#2196f3");
            brushTransparent = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
            brushForegroundUp = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFF");
            brushForegroundDown = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFFFFF");
            // Alpha 0 hides the colour, yet the non-null brush keeps the gaps between keys
            // hit-testable.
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

            for (int i = 0; i < 4; i++) // 4 Rows
            {
                RowDefinition rd = new RowDefinition();
                rd.Height = new GridLength(1, GridUnitType.Star);
                this.RowDefinitions.Add(rd);
            }

            // Three star columns against four star rows. The bottom row holds 0 across columns 0–1
            // and Back at column 2, so all twelve cells are used.
            for (int i = 0; i < 3; i++) // 3 Columns
            {
                ColumnDefinition cd = new ColumnDefinition();
                cd.Width = new GridLength(1, GridUnitType.Star);
                this.ColumnDefinitions.Add(cd);
            }

            // Row 0 holds 1–3, so digits run top to bottom like a phone keypad rather than a
            // calculator.
            AddCharBlockMaj('1', "", 0, 1, 0, 1);
            AddCharBlockMaj('2', "", 0, 1, 1, 1);
            AddCharBlockMaj('3', "", 0, 1, 2, 1);
            AddCharBlockMaj('4', "", 1, 1, 0, 1);
            AddCharBlockMaj('5', "", 1, 1, 1, 1);
            AddCharBlockMaj('6', "", 1, 1, 2, 1);
            AddCharBlockMaj('7', "", 2, 1, 0, 1);
            AddCharBlockMaj('8', "", 2, 1, 1, 1);
            AddCharBlockMaj('9', "", 2, 1, 2, 1);
            AddCharBlockMaj('0', "", 3, 1, 0, 2);
            AddKeyBlockMaj(SIClass.VirtualKeys.Back, "⇦", "", 3, 1, 2, 1);
        }





        /// <summary>
        /// Sends a virtual key through SIClass.SendKey on each press, and each press creates and
        /// starts its own one-shot release timer.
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
                // sender is b itself, since the handler is attached to b. The timer is captured so
                // the tick can stop it.
                timer.Tick += (s, ee) => Button_MouseUpTick((Border)sender, timer);
                timer.Start();

            };

            return b;
        }
        /// <summary>
        /// Works like AddKeyBlockMaj but sends the character with SIClass.SendChar and shows it as
        /// the label.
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
        /// Fires 150 ms after the press. keyPress is raised only after the key has already been
        /// sent; then the idle colours return and the timer is stopped so the release happens once.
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
        /// Builds a Border with a centred Label in the given cell span and adds it to Children
        /// itself. Unlike the full keyboard's keys, it has a transparent 1-pixel border, which
        /// shrinks the label's area by one pixel on each side.
        /// </summary>
        private Border NewButton(string t, string f, int row, int rowspan, int column, int columnspan)
        {
            Border b = new Border();
            b.VerticalAlignment = VerticalAlignment.Stretch;
            b.HorizontalAlignment = HorizontalAlignment.Stretch;
            b.CornerRadius = radius2;
            b.Background = this.brushMouseUpBackground;
            b.BorderBrush = Brushes.Transparent;
            b.BorderThickness = thickness1;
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
            // An empty font name keeps the default font, and every call here passes an empty one.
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
