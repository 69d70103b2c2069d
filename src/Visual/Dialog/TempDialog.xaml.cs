/*
 * Asks for one temperature. The field is filled, then focused and selected once the dialog loads.
 * OK reads it through TimeDialog.TryRead, clamps it to Conf's current minimum and maximum, and
 * closes the host with true; a field that is not a number leaves the dialog open and Temp
 * unchanged.
 */
using ElnoBex.Config;
using MaterialDesignThemes.Wpf;
using System.Windows;
using System.Windows.Controls;

namespace ElnoBex.Visual.Dialog
{
    /// <summary>
    /// This is the logic of the temperature dialog, in the display unit
    /// </summary>
    public partial class TempDialog : UserControl
    {
        public double Temp { get; private set; }

        public TempDialog(string title, double temp)
        {
            Temp = temp;
            DataContext = this;
            InitializeComponent();
            Title.Text = title;
            TempInput.Text = temp.ToString();

            Loaded += (sender, e) =>
            {
                TempInput.Focus();
                TempInput.SelectAll();
            };
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            if (!TimeDialog.TryRead(TempInput, Conf.CurrentMinTemp(), Conf.CurrentMaxTemp(), out double temp))
                return;

            Temp = temp;
            DialogHost.CloseDialogCommand.Execute(true, this);
        }
    }
}
