using MaterialDesignThemes.Wpf;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ElnoBex.Visual.Dialog
{
    /// <summary>
    /// This is the logic of the time dialog, in seconds
    /// </summary>
    public partial class TimeDialog : UserControl
    {
        private readonly double _min;
        private readonly double _max;

        public double Time { get; private set; }

        public TimeDialog(string title, double time, double min = 0, double max = double.MaxValue)
        {
            _min = min;
            _max = max;
            Time = time;
            DataContext = this;
            InitializeComponent();
            Title.Text = title;
            TimeInput.Text = time.ToString();

            Loaded += (sender, e) =>
            {
                TimeInput.Focus();
                TimeInput.SelectAll();
            };
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            if (!TryRead(TimeInput, _min, _max, out double time))
                return;

            Time = time;
            DialogHost.CloseDialogCommand.Execute(true, this);
        }

        /// <summary>
        /// Reads the field as a number kept within min and max, e.g. 150 with a max of 100 gives
        /// 100. A field that is empty or not a number returns false and takes the focus, so the
        /// dialog stays open.
        /// </summary>
        internal static bool TryRead(TextBox box, double min, double max, out double value)
        {
            if (!double.TryParse(box.Text, out value))
            {
                box.Focus();
                return false;
            }

            value = Math.Max(min, Math.Min(max, value));
            return true;
        }
    }
}
