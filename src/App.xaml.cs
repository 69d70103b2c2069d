/*
 * Builds the main window, a serial object and a worker that starts it, then wires their events.
 * When the window raises its start event, a command-line file is opened and serial startup is
 * skipped; otherwise the worker starts, and its start, success and error events switch the
 * window's serial-detect display.
 */
using ElnoBex.Delegates;
using ElnoBex.Serial;
using ElnoBex.Visual;
using ElnoBex.Worker;
using System.Windows;

namespace ElnoBex
{
    public partial class App : Application
    {
        private MainWindow _main_window;
        private AlrenexSerial _serial;

        private StartSerialWorker _start_serial_worker;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            string[] current_cmd_line = System.Environment.GetCommandLineArgs();

            _main_window = new MainWindow();

            _serial = new AlrenexSerial();

            _start_serial_worker = new StartSerialWorker();

            _main_window.startEvent += delegate ()
            {
                if (current_cmd_line != null)
                {
                    // Index 0 holds the executable path, so only a second argument counts as a
                    // file. The body returns on its first pass, acting as an if. Nulling the array
                    // sends any later start event to the worker.
                    int i = 1;
                    while (i < current_cmd_line.Length)
                    {
                        _main_window.HideSerialDetect(null);

                        _main_window.OpenCycleFile(current_cmd_line[i]);

                        current_cmd_line = null;
                        return;
                    }
                }

                _start_serial_worker.Start(_serial);
            };

            _start_serial_worker.startEvent += delegate ()
            {
                _main_window.ShowSerialDetect();
            };

            _start_serial_worker.successEvent += delegate (object serial)
            {
                _main_window.HideSerialDetect((AlrenexSerial)serial);
            };

            _start_serial_worker.errorEvent += delegate (string error)
            {
                _main_window.ShowSerialNotDetected();
            };

            _main_window.Show();
        }
    }
}
