/*
 * Edits one step, a temperature and a time. The fields start with the given values, and OK reads
 * both through TimeDialog.TryRead and then closes the dialog through DialogHost with the result
 * true. Temp and Time are set only after both fields parse, so a caller should read them once the
 * dialog has closed.
 */
using ElnoBex.Config;
using MaterialDesignThemes.Wpf;
using System.Windows;
using System.Windows.Controls;

namespace ElnoBex.Visual.Dialog
{
    /// <summary>
    /// This is the logic of the step dialog: a temperature in the display unit and a time in
    /// seconds
    /// </summary>
    public partial class PalierDialog : UserControl
    {
        public double Temp { get; private set; }
        public double Time { get; private set; }

        public PalierDialog(string title, double temp, double time)
        {
            Temp = temp;
            Time = time;
            DataContext = this;
            InitializeComponent();
            Title.Text = title;
            TempInput.Text = temp.ToString();
            TimeInput.Text = time.ToString();

            Loaded += (sender, e) =>
            {
                TempInput.Focus();
                TempInput.SelectAll();
            };
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // The temperature is clamped to Conf's current minimum and maximum. A field that is
            // not a number stops here, before the time is read.
            if (!TimeDialog.TryRead(TempInput, Conf.CurrentMinTemp(), Conf.CurrentMaxTemp(), out double temp))
                return;

            if (!TimeDialog.TryRead(TimeInput, 0, double.MaxValue, out double time))
                return;

            Temp = temp;
            Time = time;
            DialogHost.CloseDialogCommand.Execute(true, this);
        }
    }
}
