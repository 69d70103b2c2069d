/*
 * Lets the user choose a serial port from a combo box. An Auto entry tagged -1 comes first,
 * followed by the system's COM ports in numeric order, each tagged with its port number. The
 * preselection is Auto when the configured auto flag is set; otherwise it is the configured port
 * if that port is listed, and Auto if it is not. The selection handler copies the chosen item's
 * tag into Selected, so callers read -1 for Auto or a port number.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Windows.Controls;

namespace ElnoBex.Visual.Dialog
{
    /// <summary>
    /// This is the logic of the serial port dialog
    /// </summary>
    public partial class SerialPortDialog : UserControl
    {
        public int Selected;

        public string Hint { get; set; }

        public SerialPortDialog(string title)
        {
            Selected = Config.Conf.SerialCom;
            DataContext = this;
            Hint = title;
            InitializeComponent();
            Title.Text = title;

            // add data
            ComboBoxItem item = null;
            bool find = false;

            input.Items.Add(new ComboBoxItem()
            {
                Tag = -1,
                Content = Config.Conf.Lang_Generic_Auto
            });

            if (Config.Conf.SerialComAuto)
            {
                input.SelectedIndex = 0;
                find = true;
            }

            List<int> ports = new List<int>();
            // Port names whose remainder after removing "COM" is not an integer are skipped; e.g.
            // "COM3" adds 3.
            foreach (string port in System.IO.Ports.SerialPort.GetPortNames())
            {
                int j = -1;
                if (Int32.TryParse(port.Replace("COM", ""), out j))
                    ports.Add(j);
            }
            // Sorting the numbers rather than the names puts COM10 after COM9 instead of after
            // COM1.
            ports.Sort();

            foreach(int i in ports)
            {
                item = new ComboBoxItem()
                {
                    Tag = i,
                    Content = String.Format("COM{0}", i)
                };

                input.Items.Add(item);
                if (!find && Selected == i)
                {
                    find = true;
                    input.SelectedItem = item;
                }
            }

            if (!find)
                input.SelectedIndex = 0;

            input.Focus();
        }

        private void Input_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Selected = (int)(input.SelectedItem as ComboBoxItem).Tag;
        }
    }
}
