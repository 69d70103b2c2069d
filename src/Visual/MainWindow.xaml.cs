/*
 * Hosts the main window of a WPF app that opens, runs, saves and exports cycle files shown in a
 * chart, and manages the serial device link and a startup check. Once the window has rendered, RNW
 * calls `_reg.RNW`, and on a non-negative result it raises startEvent; the handlers outside this
 * class answer by calling ShowSerialDetect, HideSerialDetect or ShowSerialNotDetected. The current
 * cycle is never held in a field: it lives in the CycleChart placed in CycleBorder, and GetCycle,
 * SetCycle and UnsetCycle read or replace it there. Menu commands, bound through DataContext =
 * this, stop any running cycle before they change the device or the cycle. The static ShowDialog
 * lets any code show MaterialDesign dialogs on the grid set up in the constructor.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Reflection;
using ElnoBex.Config;
using ElnoBex.Serial;
using ElnoBex.Worker.Cycle;
using System.IO;
using System.IO.Packaging;
using System.Threading.Tasks;
using ElnoBex.Visual.Dialog;
using Microsoft.Win32;
using System.Windows.Controls;
using ElnoBex.Delegates;
using Newtonsoft.Json;
using MaterialDesignThemes.Wpf;
using System.Windows.Media.Imaging;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Diagnostics;

namespace ElnoBex.Visual
{
    public partial class MainWindow : Window, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for IsCycleOpen. Change it only through the property, so both bound names
        /// get a change notice.
        /// </summary>
        private bool _isCycleOpen = false;
        /// <summary>
        /// Current device link, or null when none was found or the user chose to go on without one.
        /// It is handed to every new or loaded cycle, and the probe calibration command opens and
        /// closes it.
        /// </summary>
        private AlrenexSerial _serial = null;
        private Reg _reg = null;
        /// <summary>
        /// Static so the static ShowDialog can reach it. It is set only in the constructor, after
        /// InitializeComponent, so a call to ShowDialog before a MainWindow exists throws
        /// NullReferenceException.
        /// </summary>
        private static Grid _dialog_grid;

        /// <summary>
        /// Raised after a passing startup check, when the user turns down running without a device,
        /// and by the detect command. Each of these asks the subscribers to run device detection
        /// again.
        /// </summary>
        public virtual event EmptyDelegate startEvent;

        /// <summary>
        /// The setter raises notices for both IsCycleOpen and CycleOpen, because CycleOpen has no
        /// field of its own and is computed from this value.
        /// </summary>
        public bool IsCycleOpen
        {
            get
            {
                return _isCycleOpen;
            }
            set
            {
                _isCycleOpen = value;
                OnPropertyChanged("IsCycleOpen");
                OnPropertyChanged("CycleOpen");
            }
        }

        /// <summary>
        /// Maps IsCycleOpen to a Visibility for XAML bindings: false gives Collapsed (not Hidden),
        /// so cycle-only elements take no layout space.
        /// </summary>
        public Visibility CycleOpen
        {
            get
            {
                if (!IsCycleOpen)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Reuses the first DialogHost on the grid that is not open, and adds a new one only when
        /// every existing host is showing a dialog, so nested dialogs stack. Hosts are never
        /// removed, so the grid keeps as many as were ever open at once. Every child of the grid
        /// must be a DialogHost, because the loop casts each one. Callers cast the awaited result
        /// to bool, so each dialog must close with a boolean.
        /// </summary>
        public static Task<object> ShowDialog(object content)
        {
            DialogHost lastDlg = null;

            foreach (DialogHost dlg in _dialog_grid.Children)
            {
                if (dlg != null && !dlg.IsOpen)
                {
                    lastDlg = dlg;
                    break;
                }
            }

            if (lastDlg == null)
            {
                lastDlg = new DialogHost();
                _dialog_grid.Children.Add(lastDlg);
            }

            // The returned task completes when the host closes, and its value is the result the
            // dialog content closed with.
            return DialogHostEx.ShowDialog(lastDlg, content);
        }

        public MainWindow()
        {
            // `_reg` must exist before ContentRendered fires, since RNW uses it.
            _reg = new Reg();
            IsCycleOpen = false;
            // DataContext is set before InitializeComponent, so the XAML bindings to the commands
            // and to CycleOpen resolve against this window as soon as they load.
            DataContext = this;

            InitializeComponent();
            // Named XAML elements exist only after InitializeComponent, so the static dialog grid
            // can only be captured here.
            _dialog_grid = dialog_grid;

            Version.Text = getVersion();

            //
            // Set languages menu and actions for each menus items
            foreach (var lang in Conf.Langs)
            {
                // Each menu item's lambda captures its own `lang` (foreach gives a fresh variable
                // per pass in C# 5 and later), so every item applies its own language.
                Languages.Items.Add(new MenuItem { Header = lang, Command = new Command(obj => { Conf.SetLanguages(lang); }) });
            }

            // Takes the size and position that XAML gave the window before SetFullScreen runs. The
            // windowed branch of SetFullScreen restores from these fields, and they would still be
            // zero without this call.
            SaveLastLocation();
            SetFullScreen();

            // Make first check
            ContentRendered += ContentRenderedEvent;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name. A null name, the default, tells WPF that all
        /// properties changed.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        // Get version application
        private string getVersion()
        {
            // Builds "V " plus the file's ProductVersion, then a space and the Comments field when
            // that is not empty. Any failure reading the file info gives an empty string, so the
            // label stays blank rather than throwing from the constructor.
            string ver = string.Empty;
            try {
                FileVersionInfo info = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                ver += "V " + info.ProductVersion;
                if (!string.IsNullOrEmpty(info.Comments)) ver += " " + info.Comments;
            } catch (System.Exception) {
                return string.Empty;
            }
            return ver;
        }

        // Subscribe to ContentRendered Event
        private void ContentRenderedEvent(object sender, System.EventArgs e)
        {
            // Runs the check only after the first render, so the dialogs it may show have a live
            // host on screen.
            RNW();
        }

        // Register or Continue if registred
        private async void RNW(string k = "")
        {
            int rnw = _reg.RNW(k);

            // reg in not valid
            if (rnw < 0)
            {
                if ((bool)await ShowDialog(new Visual.Dialog.MessageDialog("Register now ?", Dialog.MessageDialog.MESSAGE_TYPE.WARNING, Dialog.MessageDialog.MESSAGE_BUTTON.YES_NO, _reg.ER())))
                {
                    TextDialog vtd = new TextDialog("Register", "Licence key", "");

                    if (!((bool)await ShowDialog(vtd)))
                    {
                        RNW("");
                    }
                    else
                    {
                        // The entered key is trimmed, so leading or trailing spaces from pasting
                        // do not reach the check.
                        RNW(vtd.input.Text.Trim());
                    }
                }
                else
                {
                    // Ends the process with exit code 0 at once, without running any further
                    // window code.
                    System.Environment.Exit(0);
                }
            }
            else
            {
                startEvent?.Invoke(); // startup
            }
        }

        /// <summary>
        /// Returns null when no chart is shown. Otherwise it returns the worker the chart currently
        /// displays, which SetCycle may have swapped since the chart was made.
        /// </summary>
        private CycleWorker GetCycle()
        {
            if (CycleBorder.Child == null)
            {
                return null;
            }

            return (CycleBorder.Child as CycleChart).GetCycleWorker();
        }

        private CycleChart GetCycleChart()
        {
            if (CycleBorder.Child == null)
            {
                return null;
            }

            return CycleBorder.Child as CycleChart;
        }

        //
        // Save last position and size of main Window
        //

        double _lastHeight = 0;
        /// <summary>
        /// These remember the windowed geometry, so leaving full screen can put the window back
        /// where it was.
        /// </summary>
        double _lastWidth = 0;
        double _lastTop = 0;
        double _lastLeft = 0;
        WindowState _lastWindowState = WindowState.Normal;

        private void SaveLastLocation()
        {
            _lastHeight = this.Height;
            _lastWidth = this.Width;
            _lastLeft = this.Left;
            _lastTop = this.Top;
            _lastWindowState = this.WindowState;
        }

        /// <summary>
        /// Sets WindowState last, so a saved Maximized state wins over the explicit size and
        /// position set just before it.
        /// </summary>
        private void SetLastLocation()
        {
            this.Height = _lastHeight;
            this.Width = _lastWidth;
            this.Left = _lastLeft;
            this.Top = _lastTop;
            this.WindowState = _lastWindowState;
        }


        // Make window full screen
        private void SetFullScreen()
        {
            if (!Conf.FullScreen)
            {
                SetLastLocation();
                // WindowStartupLocation only matters before the window is first shown, so it has
                // no effect when this runs later from the command.
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                this.Topmost = false;
                this.WindowStyle = WindowStyle.SingleBorderWindow;
                this.ResizeMode = ResizeMode.CanResize;
            }
            else
            {
                SaveLastLocation();
                this.Left = 0;
                this.Top = 0;
                // Uses the primary screen's size with the origin at 0,0, so on a multi-monitor
                // setup the window always covers the primary display.
                this.Height = SystemParameters.PrimaryScreenHeight;
                this.Width = SystemParameters.PrimaryScreenWidth;

                this.Topmost = false;
                this.WindowStyle = WindowStyle.None;
                this.ResizeMode = ResizeMode.NoResize;
                // Forces Normal, because a Maximized state would ignore the explicit size and
                // position just set.
                this.WindowState = WindowState.Normal;
            }
        }

        /// <summary>
        /// Drops the chart, and with it the worker it holds, then forces a full garbage collection
        /// so the released chart and data are reclaimed right away. When no chart is shown it does
        /// nothing.
        /// </summary>
        private void UnsetCycle()
        {
            if (CycleBorder.Child == null)
            {
                return;
            }

            CycleBorder.Child = null;
            System.GC.Collect();
        }

        /// <summary>
        /// The first call creates the chart around `cw`. Later calls keep the same chart and only
        /// swap its worker through UpdateContext, so a new or loaded cycle reuses the existing
        /// control.
        /// </summary>
        private void SetCycle(CycleWorker cw)
        {
            if (CycleBorder.Child == null)
            {
                CycleBorder.Child = new CycleChart(cw);
                return;
            }

            ((CycleChart)CycleBorder.Child).UpdateContext(cw);
        }

        /// <summary>
        /// Swaps the main content for the detection view and clears the model label while detection
        /// runs.
        /// </summary>
        public void ShowSerialDetect()
        {
            MainBody.Visibility = Visibility.Collapsed;
            DetectBody.Visibility = Visibility.Visible;
            this.Model.Text = string.Empty;
        }

        /// <summary>
        /// Ends detection and shows the main content. A null `serial` means going on without a
        /// device and clears the model label. With a device, an open cycle is stopped and then
        /// bound to the new link, so it stops using the previous one.
        /// </summary>
        public void HideSerialDetect(AlrenexSerial serial)
        {
            MainBody.Visibility = Visibility.Visible;
            DetectBody.Visibility = Visibility.Collapsed;

            _serial = serial;

            if (_serial != null)
            {
                this.Model.Text = _serial.Model;

                //
                // Change serial for cycle already open !
                //
                CycleWorker cycle = GetCycle();
                if (cycle != null)
                {
                    cycle.Stop();
                    cycle.SetSerial(_serial);
                    return;
                }
            }
            else
            {
                this.Model.Text = string.Empty;
            }
        }

        /// <summary>
        /// Called when detection found nothing. Yes goes on without a device through
        /// HideSerialDetect(null), and No raises startEvent to run detection again. Because the
        /// method is async void, its caller does not wait for the answer.
        /// </summary>
        public async void ShowSerialNotDetected()
        {
            DetectBody.Visibility = Visibility.Collapsed;

            if ((bool)await ShowDialog(new Visual.Dialog.MessageDialog(Conf.Lang_Dialog_SerialNotDetected_Ask, Dialog.MessageDialog.MESSAGE_TYPE.WARNING, Dialog.MessageDialog.MESSAGE_BUTTON.YES_NO, Conf.Lang_Dialog_SerialNotDetected_Title)))
            {
                HideSerialDetect(null);
            }
            else
            {
                startEvent?.Invoke();
            }

        }

        //
        // Show/Hide Window Shadow eh mouse enter/leave menu area
        //
        private void Menu_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The shadow over the chart is shown only while a chart exists, so with no cycle open,
            // hovering the menu changes nothing.
            if (GetCycleChart() != null)
            {
                CycleShadow.Visibility = Visibility.Visible;
            }
        }
        private void Menu_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (GetCycleChart() != null)
            {
                CycleShadow.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Stops the current cycle, then reads the file as UTF-8 JSON into a new worker. The worker
        /// gets the current link and its path, and is validated, before it is put in the chart; its
        /// visual is refreshed after that. On any failure the old chart stays in place (stopped),
        /// IsCycleOpen reflects whether a chart is still shown, and the full exception text is
        /// displayed.
        /// </summary>
        public void OpenCycleFile(string path)
        {
            CycleWorker oldCycle = GetCycle();
            if (oldCycle != null)
            {
                oldCycle.Stop();
            }

            try
            {
                var newCycle = JsonConvert.DeserializeObject<CycleWorker>(File.ReadAllText(path, System.Text.Encoding.UTF8));
                newCycle.SetSerial(_serial);
                newCycle.FileName = path;
                // Validation runs before SetCycle, so an exception here leaves the chart holding
                // the old cycle and falls to the catch below.
                newCycle.ValidLoadedData();
                SetCycle(newCycle);
                newCycle.UpdateVisual();
                IsCycleOpen = true;
            }
            catch (System.Exception ex)
            {
                IsCycleOpen = GetCycle() != null;
                Visual.Dialog.MessageDialog.ShowError(ex.ToString());
            }
        }

        //
        // Commands
        //

        public ICommand FullScreenCommand
        {
            get
            {
                // Each read of a command property builds a new Command. The same applies to every
                // command below.
                return new Command(obj =>
                {
                    SetFullScreen();
                });
            }
        }

        public ICommand VisualChange
        {
            get
            {
                return new Command(obj =>
                {
                    // Redraws the open cycle's chart; it does nothing when no cycle is open.
                    CycleWorker cw = GetCycle();
                    if (cw != null)
                    {
                        cw.UpdateVisual();
                    }
                });
            }
        }

        public ICommand DetectSerialCommand
        {
            get
            {
                return new Command(obj =>
                {
                    // Update serial
                    startEvent?.Invoke();
                });
            }
        }
        public ICommand EditAlloyCommand
        {
            get
            {
                return new Command(obj =>
                {
                    // A null or empty path from Conf counts as a missing file. Otherwise the file
                    // is opened in Notepad and this code does not wait for it to close.
                    string path = Conf.GetAlloyPath();
                    if (!string.IsNullOrEmpty(path))
                    {
                        System.Diagnostics.Process.Start("notepad.exe", path);
                    }
                    else
                    {
                        Visual.Dialog.MessageDialog.ShowError("File not found !");
                    }

                });
            }
        }
        public ICommand SerialLatencyCommand
        {
            get
            {
                return new Command(async obj =>
                {
                    // The dialog starts at the current latency and receives the allowed minimum
                    // and maximum from Conf.
                    var view = new TimeDialog(Conf.Lang_Menu_Tools_SerialLatency, Conf.SerialLatency, Conf.SerialLatencyMin, Conf.SerialLatencyMax);
                    if ((bool)await ShowDialog(view))
                    {
                        // Only a confirmed dialog changes the setting. The value is converted to
                        // int before it is stored.
                        Conf.SerialLatency = System.Convert.ToInt32(view.Time);
                    }
                });
            }
        }
        public ICommand SerialComCommand
        {
            get
            {
                return new Command(async obj =>
                {
                    // A confirmed dialog stores the chosen port in Conf.SerialCom. The current
                    // link in `_serial` is not changed here.
                    var view = new SerialPortDialog(Conf.Lang_Menu_Tools_SerialCom);
                    if ((bool)await ShowDialog(view))
                    {
                        Conf.SerialCom = view.Selected;
                    }
                });
            }
        }
        public ICommand ProbesCalibrationCommand
        {
            get
            {
                // Stops any running cycle, checks for a connected device whose model name contains
                // "usb" in any letter case, and opens the port. It then reads both probe
                // adjustments; a failed read closes the port and reports an error. After a
                // confirmed dialog, each value is clamped to 0..99 (120 becomes 99, -5 becomes 0)
                // and written back only when it differs from the value read.
                return new Command(async obj =>
                {
                    // Stop if cycling
                    CycleWorker cycle = GetCycle();
                    if (cycle != null)
                    {
                        // The cycle is stopped before the port is opened here, so the calibration
                        // reads and writes do not share the link with a running cycle.
                        cycle.Stop();
                    }

                    //
                    // Open Dialog
                    //

                    if (_serial == null)
                    {
                        Visual.Dialog.MessageDialog.ShowError(Conf.Lang_Error_Disconnected);
                        return;
                    }


                    // The check uses the model text shown in the window, which HideSerialDetect
                    // set from the link.
                    if (!Model.Text.ToLower().Contains("usb"))
                    {
                        Visual.Dialog.MessageDialog.ShowError(Conf.Lang_Error_NotSupported);
                        return;
                    }

                    if (_serial != null)
                    {
                        if (!_serial.Open())
                        {
                            Visual.Dialog.MessageDialog.ShowError(Conf.Lang_Error_Disconnected);
                            return;
                        }
                    }

                    // The adjustments are nullable; null means the device gave no usable answer.
                    var probe_internal = _serial.GetInternalProbeAdjust();
                    if (probe_internal == null)
                    {
                        _serial.Close();
                        Visual.Dialog.MessageDialog.ShowError(Conf.Lang_Error_StatusInfo);
                        return;
                    }

                    var probe_external = _serial.GetExternalProbeAdjust();
                    if (probe_external == null)
                    {
                        _serial.Close();
                        Visual.Dialog.MessageDialog.ShowError(Conf.Lang_Error_StatusInfo);
                        return;
                    }



                    var view = new ProbesAdjustDialog(probe_internal.Value, probe_external.Value);
                    if ((bool)await ShowDialog(view))
                    {
                        if (view.ProbeInternal > 99) view.ProbeInternal = 99;
                        if (view.ProbeInternal < 0) view.ProbeInternal = 0;
                        if (view.ProbeExternal > 99) view.ProbeExternal = 99;
                        if (view.ProbeExternal < 0) view.ProbeExternal = 0;

                        // Unchanged values are not sent, so confirming without edits writes
                        // nothing to the device.
                        if (probe_internal.Value != view.ProbeInternal)
                        {
                            _serial.SetInternalProbeAdjust(view.ProbeInternal);
                        }

                        if (probe_external.Value != view.ProbeExternal)
                        {
                            _serial.SetExternalProbeAdjust(view.ProbeExternal);
                        }
                    }


                    if (_serial != null)
                    {
                        // The port opened above is closed after the dialog whether or not the user
                        // confirmed; the early error returns close it themselves.
                        _serial.Close();
                    }
                });
            }
        }

        public ICommand ExitCommand
        {
            get
            {
                // Stops any running cycle, disposes the link, and ends the process with code 0,
                // skipping the normal window close sequence.
                return new Command(obj =>
                {
                    // Stop if cycling
                    CycleWorker cycle = GetCycle();
                    if (cycle != null)
                    {
                        cycle.Stop();
                    }

                    // Try clean Serial
                    if (_serial != null)
                    {
                        _serial.Dispose();
                    }

                    System.Environment.Exit(0);
                });
            }
        }

        public ICommand NotImplementedCommand
        {
            get
            {
                return new Command(obj =>
                {
                    Visual.Dialog.MessageDialog.ShowWarning("Not implemented yet !" + System.Environment.NewLine + "It's beta version");
                });
            }
        }


        public ICommand NewCycleCommand
        {
            get
            {
                // Asks for a name, and cancelling keeps the current cycle untouched. On confirm,
                // the old worker is stopped and replaced in the same chart by a new worker bound
                // to the current link, which may be null. The new worker has no FileName, so its
                // first Save goes through Save As.
                return new Command(async o =>
                {
                    CycleWorker oldCycle = null;

                    var dlg = new TextDialog(Conf.Lang_Dialog_Cycle_Title_New, Conf.Lang_Dialog_Cycle_Hint, "");
                    if ((bool)await ShowDialog(dlg))
                    {
                        oldCycle = GetCycle();
                        if (oldCycle != null)
                        {
                            oldCycle.Stop();
                        }

                        var newCycle = new CycleWorker(_serial, dlg.input.Text);
                        SetCycle(newCycle);
                        IsCycleOpen = true;
                    }


                });
            }
        }

        public ICommand PrintCommand
        {
            get
            {
                // Renders the open cycle at a fixed 2828 by 2000 size into an in-memory XPS
                // document and shows it in a preview dialog sized to 80% of the window. The
                // package is registered in PackageStore under a fixed URI so the XPS document can
                // resolve its parts by that URI. The registration is removed both before adding,
                // since PackageStore rejects a duplicate URI, and again after the try, so it is
                // cleared on success and on error.
                return new Command(async obj =>
                {
                    // Get cycle
                    CycleWorker cw = GetCycle();
                    if (cw == null)
                    {
                        return;
                    }

                    System.Windows.Media.Visual visual = cw.CreateVisual(new Size(2828, 2000));
                    Uri packageUri = new Uri("memorystream://xpsdocwrapper.xps");
                    try
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            using (Package package = Package.Open(ms, FileMode.Create, FileAccess.ReadWrite))
                            {
                                if (PackageStore.GetPackage(packageUri) != null)
                                {
                                    PackageStore.RemovePackage(packageUri);
                                }

                                // Add a package
                                PackageStore.AddPackage(packageUri, package);

                                using (XpsDocument doc = new XpsDocument(package))
                                {
                                    doc.Uri = packageUri;
                                    XpsDocumentWriter xpsWriter = XpsDocument.CreateXpsDocumentWriter(doc);
                                    xpsWriter.Write(visual);

                                    if ((bool)await ShowDialog(new PreviewDialog(doc.GetFixedDocumentSequence(), Width * 0.8, Height * 0.8)))
                                    {
                                        System.Console.WriteLine("PRINT");
                                    }

                                }
                            }
                        }

                        // Forces a collection after the preview closes to reclaim the rendered
                        // visual and the document.
                        System.GC.Collect();
                    }
                    catch (System.Exception ex)
                    {
                        Visual.Dialog.MessageDialog.ShowError(ex.ToString());
                    }

                    if (PackageStore.GetPackage(packageUri) != null)
                    {
                        PackageStore.RemovePackage(packageUri);
                    }

                });
            }
        }

        public ICommand ExportPDFCommand
        {
            get
            {
                // Asks for a target file, then builds the same in-memory XPS document as the print
                // command and converts it to PDF with PdfSharp.Xps. Then it offers to open the
                // result. Cancelling the save dialog does nothing, and any failure shows the full
                // exception text.
                return new Command(async obj =>
                {
                    // Get cycle
                    CycleWorker cw = GetCycle();
                    if (cw == null)
                    {
                        return;
                    }

                    var sfd = new Microsoft.Win32.SaveFileDialog();
                    sfd.Title = Conf.Lang_Menu_File_SaveAs;
                    sfd.Filter = Conf.Lang_Menu_File_ExportPDF + "|*.pdf";
                    // The default file name is the cycle's Name plus ".pdf", or "data.pdf" when
                    // Name is empty.
                    sfd.FileName = string.IsNullOrEmpty(cw.Name) ? "data.pdf" : cw.Name + ".pdf";
                    sfd.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

                    if (sfd.ShowDialog() == true)
                    {
                        System.Windows.Media.Visual visual = cw.CreateVisual(new Size(2828, 2000));
                        Uri packageUri = new Uri("memorystream://xpsdocwrapper.xps");
                        try
                        {
                            using (MemoryStream ms = new MemoryStream())
                            {
                                using (Package package = Package.Open(ms, FileMode.Create, FileAccess.ReadWrite))
                                {
                                    // Safety check for previous Package
                                    if (PackageStore.GetPackage(packageUri) != null)
                                    {
                                        PackageStore.RemovePackage(packageUri);
                                    }

                                    PackageStore.AddPackage(packageUri, package);
                                    using (XpsDocument doc = new XpsDocument(package))
                                    {
                                        doc.Uri = packageUri;
                                        XpsDocumentWriter xpsWriter = XpsDocument.CreateXpsDocumentWriter(doc);
                                        xpsWriter.Write(visual);
                                        doc.GetFixedDocumentSequence();
                                    }
                                }

                                // The conversion runs after the package's using block, because
                                // closing the package writes its parts into `ms`. The memory
                                // stream itself stays open until the outer using ends.
                                using (System.IO.FileStream pdfStream = new System.IO.FileStream(sfd.FileName, System.IO.FileMode.Create))
                                {
                                    // FileMode.Create overwrites an existing file at the chosen
                                    // path.
                                    PdfSharp.Xps.XpsConverter.Convert(ms, pdfStream, true);
                                }
                            }

                            if ((bool)await ShowDialog(new Visual.Dialog.MessageDialog(string.Format("{0}{1}{1}{2}", Conf.Lang_Dialog_OpenNow, System.Environment.NewLine, System.IO.Path.GetFileName(sfd.FileName)), Visual.Dialog.MessageDialog.MESSAGE_TYPE.QUESTION, Visual.Dialog.MessageDialog.MESSAGE_BUTTON.YES_NO)))
                            {
                                System.Diagnostics.Process.Start(sfd.FileName);
                            }

                            // Collect GC
                            System.GC.Collect();
                        }
                        catch (System.Exception ex)
                        {
                            Visual.Dialog.MessageDialog.ShowError(ex.ToString());
                        }

                        // Placed after the catch, so the fixed URI is freed whether the export
                        // succeeded or failed.
                        if (PackageStore.GetPackage(packageUri) != null)
                        {
                            PackageStore.RemovePackage(packageUri);
                        }
                    }

                });
            }
        }

        public ICommand ExportJPGCommand
        {
            get
            {
                // Renders the cycle to a bitmap at the same fixed size as print and PDF and saves
                // it as a JPEG at quality 95 on the 1..100 scale. File.Create overwrites an
                // existing file. It then offers to open the result.
                return new Command(async obj =>
                {
                    // Get cycle
                    CycleWorker cw = GetCycle();
                    if (cw == null)
                    {
                        return;
                    }

                    var sfd = new Microsoft.Win32.SaveFileDialog();
                    sfd.Title = Conf.Lang_Menu_File_SaveAs;
                    sfd.Filter = Conf.Lang_Menu_File_ExportJPG + "|*.jpg";
                    sfd.FileName = string.IsNullOrEmpty(cw.Name) ? "data.jpg" : cw.Name + ".jpg";
                    sfd.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

                    if (sfd.ShowDialog() == true)
                    {
                        try
                        {
                            RenderTargetBitmap targetBitmap = cw.CreateRender(new Size(2828, 2000));
                            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                            encoder.QualityLevel = 95;
                            encoder.Frames.Add(BitmapFrame.Create(targetBitmap));

                            using (Stream stream = File.Create(sfd.FileName))
                            {
                                encoder.Save(stream);
                            }

                            if ((bool)await ShowDialog(new Visual.Dialog.MessageDialog(string.Format("{0}{1}{1}{2}", Conf.Lang_Dialog_OpenNow, System.Environment.NewLine, System.IO.Path.GetFileName(sfd.FileName)), Visual.Dialog.MessageDialog.MESSAGE_TYPE.QUESTION, Visual.Dialog.MessageDialog.MESSAGE_BUTTON.YES_NO)))
                            {
                                System.Diagnostics.Process.Start(sfd.FileName);
                            }

                            // Collect GC
                            System.GC.Collect();
                        }
                        catch (System.Exception ex)
                        {
                            Visual.Dialog.MessageDialog.ShowError(ex.ToString());
                        }
                    }
                });
            }
        }

        public ICommand ExportCSVCommand
        {
            get
            {
                // Writes the cycle's CSV text with ";" as the separator. File.WriteAllText with
                // Encoding.UTF8 writes a byte order mark at the start of the file. Afterwards it
                // offers to open the file.
                return new Command(async obj =>
                {
                    // Get cycle
                    CycleWorker cw = GetCycle();
                    if (cw == null)
                    {
                        return;
                    }

                    var sfd = new Microsoft.Win32.SaveFileDialog();
                    sfd.Title = Conf.Lang_Menu_File_SaveAs;
                    sfd.Filter = Conf.Lang_Menu_File_ExportCSV + "|*.csv";
                    sfd.FileName = string.IsNullOrEmpty(cw.Name) ? "data.csv" : cw.Name + ".csv";
                    sfd.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

                    if (sfd.ShowDialog() == true)
                    {
                        try
                        {
                            File.WriteAllText(sfd.FileName, cw.GetCsv(";"), System.Text.Encoding.UTF8);

                            if ((bool)await ShowDialog(new Visual.Dialog.MessageDialog(string.Format("{0}{1}{1}{2}", Conf.Lang_Dialog_OpenNow, System.Environment.NewLine, System.IO.Path.GetFileName(sfd.FileName)), Visual.Dialog.MessageDialog.MESSAGE_TYPE.QUESTION, Visual.Dialog.MessageDialog.MESSAGE_BUTTON.YES_NO)))
                            {
                                System.Diagnostics.Process.Start(sfd.FileName);
                            }
                        }
                        catch (System.Exception ex)
                        {
                            Visual.Dialog.MessageDialog.ShowError(ex.ToString());
                        }
                    }
                });
            }
        }


        public ICommand CloseCycleCommand
        {
            get
            {
                // Stops the cycle before removing the chart, then clears the flag so the
                // cycle-only elements collapse. It is safe to run with no cycle open.
                return new Command(o =>
                {
                    // Stop if cycling
                    CycleWorker cw = GetCycle();
                    if (cw != null)
                    {
                        cw.Stop();
                    }

                    UnsetCycle();
                    IsCycleOpen = false;
                });
            }
        }

        public ICommand OpenCycleCommand
        {
            get
            {
                // Only .stx files are offered. A confirmed choice goes through OpenCycleFile,
                // which handles stopping, loading and errors.
                return new Command(o =>
                {
                    var ofd = new Microsoft.Win32.OpenFileDialog();
                    ofd.Title = Conf.Lang_Menu_File_Open;
                    ofd.Filter = "ALRENEX SMTIX-2.0 FILE (*.stx)|*.stx";
                    ofd.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

                    if (ofd.ShowDialog() == true)
                    {
                        OpenCycleFile(ofd.FileName);
                    }
                });
            }
        }

        public ICommand SaveCycleCommand
        {
            get
            {
                // Writes the cycle as indented JSON to its known path, overwriting it; this is the
                // same format OpenCycleFile reads. A cycle with no path yet, such as a new one,
                // falls through to Save As.
                return new Command(o =>
                {
                    // Get cycle
                    CycleWorker cw = GetCycle();
                    if (cw == null)
                    {
                        return;
                    }

                    if (!string.IsNullOrEmpty(cw.FileName))
                    {
                        try
                        {
                            File.WriteAllText(cw.FileName, JsonConvert.SerializeObject(cw, Formatting.Indented), System.Text.Encoding.UTF8);
                        }
                        catch (System.Exception ex)
                        {
                            Visual.Dialog.MessageDialog.ShowError(ex.ToString());
                        }
                    }
                    else
                    {
                        // Reading SaveAsCycleCommand builds a new command, and that command
                        // fetches the cycle again itself.
                        SaveAsCycleCommand.Execute(o);
                    }

                });
            }
        }

        public ICommand SaveAsCycleCommand
        {
            get
            {
                // Offers a .stx file name from the cycle's Name, or "data.stx" when Name is empty,
                // and writes the cycle as indented UTF-8 JSON.
                return new Command(o =>
                {
                    // Get cycle
                    CycleWorker cw = GetCycle();
                    if (cw == null)
                    {
                        return;
                    }

                    var sfd = new Microsoft.Win32.SaveFileDialog();
                    sfd.Title = Conf.Lang_Menu_File_SaveAs;
                    sfd.Filter = "ALRENEX SMTIX-2.0 FILE (*.stx)|*.stx";
                    sfd.FileName = string.IsNullOrEmpty(cw.Name) ? "data.stx" : cw.Name + ".stx";
                    sfd.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

                    if (sfd.ShowDialog() == true)
                    {
                        try
                        {
                            File.WriteAllText(sfd.FileName, JsonConvert.SerializeObject(cw, Formatting.Indented), System.Text.Encoding.UTF8);
                            // The path is recorded only after the write succeeds, so a failed
                            // write leaves the earlier path, or none, for the next Save.
                            cw.FileName = sfd.FileName;
                        }
                        catch (System.Exception ex)
                        {
                            Visual.Dialog.MessageDialog.ShowError(ex.ToString());
                        }
                    }

                });
            }
        }
    }
}
