/*
 * Drives one heating cycle of an oven over a serial link and serves as the bindable model for the
 * screen that edits and watches that cycle. The user edits the preheat temperature, fan time,
 * alloy, name, comment and a list of steps (PalierData, X = seconds, Y = temperature), and
 * DrawChartStep turns these into chart points and the time and temperature ranges. Exec runs a
 * play session: it checks the step count against the oven model, writes only the settings that
 * differ from what the oven reports, then loops until cancelled, first waiting for a cycle to
 * start and then recording probe readings until MaxTime runs out or recording stops. VStatus holds
 * the status text and the visibility of each UI zone and button, and every stage of Exec and each
 * error path sets it. CreateVisual, CreateRender and GetCsv export the last cycle as an off-screen
 * report image or as separator-delimited text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Threading;
using ElnoBex.Serial;
using LiveCharts;
using LiveCharts.Wpf;
using System.IO.Ports;
using System.Linq;
using ElnoBex.Config;
using System.Diagnostics;
using LiveCharts.Defaults;
using System.Threading.Tasks;
using ElnoBex.Visual;
using ElnoBex.Visual.Dialog;
using ElnoBex.Visual.Items;
using Newtonsoft.Json;
using ElnoBex.Worker;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Markup;

namespace ElnoBex.Worker.Cycle
{
    /// <summary>
    /// Both a worker (Exec holds the serial session logic) and the view model the cycle page binds
    /// to, raising PropertyChanged for each edited value so the bindings refresh.
    /// </summary>
    public class CycleWorker : BaseWorker, INotifyPropertyChanged
    {
        /// <summary>
        /// Time of the last recording start, shown in the report header; the constructor and each
        /// new recording set it to the current time.
        /// </summary>
        private DateTime _date;
        private string _alloyName;
        private string _name;
        private string _comment;
        private int _program;
        private string _filename;
        /// <summary>
        /// Recording flag shared by the UI thread (StartRecordCommand and StopRecordCommand) and
        /// the Exec loop, which sets it when the oven reports cycle 1 and tests it to decide
        /// whether to send StopExecution.
        /// </summary>
        private bool _recordCycle;
        /// <summary>
        /// Serial link to the oven; may be null, and Exec fails with a disconnected error in that
        /// case. SetSerial can replace it.
        /// </summary>
        private AlrenexSerial _serial;

        /// <summary>
        /// These public fields hold the stored (base-unit) values and are written out by the JSON
        /// serializer, while the matching properties below are marked JsonIgnore and convert to
        /// display units.
        /// </summary>
        public double PreHeatTemp_;
        public double MaxTemp_;
        public double MinTemp_;
        public double FanTime_;
        private double _maxTime;
        private double _duration;

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            // The null-conditional call skips raising the event when no binding has subscribed
            // yet.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Parameters

        /// <summary>
        /// Set by Exec from the oven's model string, so it stays null until a session has opened
        /// the serial link; CreateVisual prints it in the report.
        /// </summary>
        public string Model { get; set; }

        public DateTime Date
        {
            get
            {
                return _date;
            }

            set
            {
                _date = value;
                OnPropertyChanged("Date");
            }
        }

        public string AlloyName 
        {
            get
            {
                return _alloyName;
            }

            set
            {
                _alloyName = value;
                OnPropertyChanged("AlloyName");

                // AlloyNameTemp is computed from AlloyName, so the binding for it is also told to
                // refresh.
                OnPropertyChanged("AlloyNameTemp");
            }
        }
        [JsonIgnore]
        public string AlloyNameTemp
        {
            get
            {
                // Computed on every read from Conf, so it changes only when AlloyName changes or
                // when UpdateVisual raises the event again.
                return Conf.GetAlloyNameTemp(AlloyName);
            }
        }
        [JsonIgnore]
        public double AlloyTemp
        {
            get
            {
                // Gives 0 when Conf has no temperature for this alloy name, including a null or
                // unknown name; DrawChartStep then draws the alloy line at 0.
                double? temp = Conf.GetAlloyTemp(AlloyName);
                if (!temp.HasValue)
                    return 0;

                return temp.Value;
            }
        }
        [JsonIgnore]
        public bool AlloyEnable
        {
            get
            {
                // True only when Conf knows a temperature for the current alloy, which is the same
                // test AlloyTemp uses to fall back to 0.
                double? temp = Conf.GetAlloyTemp(AlloyName);
                if (temp.HasValue)
                    return true;

                return false;
            }
        }
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public string Comment
        {
            get
            {
                return _comment;
            }

            set
            {
                _comment = value;
                OnPropertyChanged("Comment");
            }
        }

        /// <summary>
        /// Program slot on the oven; Exec selects and writes it only in the two-cycle (non-USB)
        /// mode.
        /// </summary>
        public int Program
        {
            get
            {
                return _program;
            }

            set
            {
                _program = value;
                OnPropertyChanged("Program");
            }
        }

        [JsonIgnore]
        public string FileName
        {
            get
            {
                return _filename;
            }

            set
            {
                _filename = value;
                OnPropertyChanged("FileName");
            }
        }
        [JsonIgnore]
        public double PreHeatTemp
        {
            get
            {
                // The stored value is in base units; the getter converts it for display and the
                // setter converts back, so setting 50 stores Conf.BaseTemp(50) and reading returns
                // Conf.CurrentTemp of that.
                return Conf.CurrentTemp(PreHeatTemp_);
            }

            set
            {
                PreHeatTemp_ = Conf.BaseTemp(value);
                OnPropertyChanged("PreHeatTemp");
            }
        }
        [JsonIgnore]
        public double MaxTemp
        {
            get
            {

                // The getter converts MaxTemp_ through Conf.CurrentTemp, but the setter stores the
                // given value as is.
                return Conf.CurrentTemp(MaxTemp_);
            }

            set
            {
                MaxTemp_ = value;
                OnPropertyChanged("MaxTemp");
            }
        }
        [JsonIgnore]
        public double MinTemp
        {
            get
            {
                return Conf.CurrentTemp(MinTemp_);
            }

            set
            {
                MinTemp_ = value;
                OnPropertyChanged("MinTemp");
            }
        }
        [JsonIgnore]
        public double FanTime
        {
            get
            {
                // Held in seconds; Exec sends FanTime_ to the oven as an integer, and
                // DrawChartStep adds it to the step total to get MaxTime.
                return FanTime_;
            }

            set
            {
                FanTime_ = value;
                OnPropertyChanged("FanTime");
            }
        }
        [JsonIgnore]
        public double MaxTime
        {
            get
            {
                // Total expected cycle length in seconds (sum of step durations plus FanTime);
                // DrawChartStep sets it, and it sets the X axis end and the recording time limit.
                return _maxTime;
            }

            set
            {
                _maxTime = value;
                OnPropertyChanged("MaxTime");
            }
        }

        public double Duration
        {
            get
            {
                // Seconds elapsed in the current recording; DrawChartStep and the start of each
                // Exec wait pass set it to MaxTime, and the recording loop sets it from a
                // stopwatch.
                return _duration;
            }

            set
            {
                _duration = value;
                OnPropertyChanged("Duration");
                // ElapsedDuration is derived from Duration, so its binding is refreshed together
                // with it.
                OnPropertyChanged("ElapsedDuration");
            }
        }

        [JsonIgnore]
        public double ElapsedDuration
        {
            get
            {
                // Percentage of the cycle done, e.g. 25 s of a 50 s MaxTime gives 50. This is
                // double division, so a MaxTime of 0 yields infinity or NaN rather than an
                // exception.
                return _duration * 100 / _maxTime;
            }
        }

        /// <summary>
        /// Probe list in fixed order; Exec, DrawChartStep, the report and the CSV use only the
        /// probes whose Enable is set.
        /// </summary>
        public List<Sonde> Sondes { get; set; }
        /// <summary>
        /// Step list, persisted with the cycle: X is the step duration in seconds and Y the target
        /// temperature in base units (Exec sends both to the oven as integers).
        /// </summary>
        public ChartValues<ObservablePoint> PalierData { get; set; }
        [JsonIgnore]
        public ChartValues<ObservablePoint> StepChartPoints { get; set; }
        [JsonIgnore]
        public ChartValues<ObservablePoint> AlloyChartPoints { get; set; }

        [JsonIgnore]
        public StepsControl PaliersControl { get; set; }
        #endregion

        #region PilotZone
        [JsonIgnore]
        public VStatus Vstatus { get; set; }
        #endregion

        /// <summary>
        /// Sets the fields in dependency order: Vstatus and Sondes must exist before PaliersControl
        /// and DrawChartStep-driven code reach them, and PreHeatTemp must be set before MinTemp
        /// copies its stored value.
        /// </summary>
        public CycleWorker(AlrenexSerial serial, string name = "Default") : base(null)
        {
            _serial = serial;
            _recordCycle = false;

            Name = name;

            Vstatus = new VStatus();

            // Four probes: internal number 0 marked as reference, then external numbers 1 to 3.
            Sondes = new List<Sonde>() // Number => 1, is External but first as Reference
            {
                new Sonde(Conf.Lang_Cycle_Probe_Internal, 0, true){IsReference = true },
                new Sonde(Conf.Lang_Cycle_Probe_External + " 1", 1, false),
                new Sonde(Conf.Lang_Cycle_Probe_External + " 2", 2, false),
                new Sonde(Conf.Lang_Cycle_Probe_External + " 3", 3, false)
            };

            PalierData = new ChartValues<ObservablePoint>();
            StepChartPoints = new ChartValues<ObservablePoint>();
            AlloyChartPoints = new ChartValues<ObservablePoint>();

            PaliersControl = new StepsControl(this);

            // The default of 50 is passed through CurrentTemp and the setter then converts it back
            // with BaseTemp, so PreHeatTemp_ ends near 50 in base units.
            PreHeatTemp = Conf.CurrentTemp(50);
            MinTemp = PreHeatTemp_;
            MaxTemp = 100;
            FanTime = 60; // en secondes
            MaxTime = 50; // en secondes
            Program = 0; // En mode 2 cycles
            Date = System.DateTime.Now;

            // Errors raised by the base worker are shown in a dialog and the UI returns to the
            // play-ready state, with the status line cleared.
            errorEvent += delegate(string error) {
                MessageDialog.ShowError(error);
                Vstatus.SetStatus(string.Empty);
                Vstatus.SetVisibility(VStatus.VSTATUS.PLAY_READY);
            };
        }

        public void SetSerial(AlrenexSerial serial)
        {
            _serial = serial;
        }


        #region Command

        [JsonIgnore]
        public ICommand EditPreHeatTempCommand
        {
            get
            {
                // A new Command object is built on every read of this property; it wraps
                // EditPreHeatTemp.
                return new Delegates.Command(EditPreHeatTemp);
            }
        }
        async void EditPreHeatTemp(object param = null)
        {
            TempDialog view = new TempDialog(Conf.Lang_Cycle_PreHeatTemp, PreHeatTemp);
            // The dialog result is cast to bool, and only a true result applies the edit.
            if ((bool)await MainWindow.ShowDialog(view))
            {
                // Rounds to whole degrees before the setter converts to base units, then redraws
                // so the first ramp starts from the new preheat.
                PreHeatTemp = Math.Round(view.Temp,0);
                DrawChartStep(null, null);
            }
        }

        [JsonIgnore]
        public ICommand EditFanTimeCommand
        {
            get
            {
                return new Delegates.Command(EditFanTime);
            }
        }
        async void EditFanTime(object param = null)
        {
            TimeDialog view = new TimeDialog(Conf.Lang_Cycle_FanTime, FanTime);
            if ((bool)await MainWindow.ShowDialog(view))
            {
                // Rounds to whole seconds; the redraw recomputes MaxTime because it includes
                // FanTime.
                FanTime = Math.Round(view.Time, 0);
                DrawChartStep(null, null);
            }
        }

        /// <summary>
        /// Clamps each step temperature and the stored preheat into Conf.MinTemp..Conf.MaxTemp
        /// after loading a saved cycle. For example, a step at 500 with a max of 450 becomes 450.
        /// At most one error dialog is shown per direction, however many values were clamped.
        /// </summary>
        public void ValidLoadedData()
        {
            bool overMax = false;
            bool overMin = false;

            // The points are changed in place, so the chart bound to PalierData sees the clamped
            // values without being rebuilt.
            foreach (var pass in PalierData)
            {
                if (pass.Y < Conf.MinTemp)
                {
                    pass.Y = Conf.MinTemp;
                    overMin = true;
                }

                if (pass.Y > Conf.MaxTemp)
                {
                    pass.Y = Conf.MaxTemp;
                    overMax = true;
                }
            }

            // PreHeatTemp_ is written directly, so no PropertyChanged is raised here; UpdateVisual
            // raises it later.
            if (PreHeatTemp_ < Conf.MinTemp)
            {
                PreHeatTemp_ = Conf.MinTemp;
                overMin = true;
            }

            if (PreHeatTemp_ > Conf.MaxTemp)
            {
                PreHeatTemp_ = Conf.MaxTemp;
                overMax = true;
            }

            if (overMax)
                MessageDialog.ShowError(Conf.Lang_Error_StepOverMax);

            if (overMin)
                MessageDialog.ShowError(Conf.Lang_Error_StepOverMin);
        }

        /// <summary>
        /// Refreshes everything bound to this cycle after a load: recomputes the chart points and
        /// ranges, redraws the step editor, re-raises the computed properties, then lets each probe
        /// refresh its own display.
        /// </summary>
        public void UpdateVisual()
        {
            DrawChartStep();
            PaliersControl.DrawStep();
            OnPropertyChanged("FanTime");
            OnPropertyChanged("PreHeatTemp");
            OnPropertyChanged("AlloyNameTemp");
            foreach (Sonde sonde in Sondes)
            {
                sonde.UpdateVisual();
            }
        }

        [JsonIgnore]
        public ICommand DrawChartStepCommand
        {
            get
            {
                return new Delegates.Command(delegate (object obj) { DrawChartStep(); });
            }
        }

        /// <summary>
        /// Takes the sender and event arguments so it can also be used as a PropertyChanged
        /// handler; they are ignored. It rebuilds both chart series from scratch, recomputes the
        /// temperature range and MaxTime, and switches Vstatus between NOT_READY and PLAY_READY
        /// depending on whether any step exists.
        /// </summary>
        internal void DrawChartStep(object sender = null, PropertyChangedEventArgs e = null)
        {
            // Only the enabled probes' recorded min and max widen the temperature range below.
            var enabledSondes = Sondes.Where(s => 
                                    s.Enable
                                    ).ToArray();
            AlloyChartPoints.Clear();
            StepChartPoints.Clear();
            double totalDuration = 0;

            // The range starts at the stored preheat and is widened by each step's Y value and
            // later by the probes.
            double max = PreHeatTemp_;
            double min = PreHeatTemp_;
            double val_c = 0;

            // Ramp rate used for the simulated linear steps, in temperature units per second of
            // step time.
            double SPEEDINMSTEMP = 1.65;
            double saveVal = 0;

            foreach (var pass in PalierData)
            {
                val_c = Conf.CurrentTemp(pass.Y);
                if (max < pass.Y)
                    max = pass.Y;
                
                if (min > pass.Y)
                    min = pass.Y;

                if(Conf.LinearStep)
                {
                    //The goal there is simulate realistic ramp...
                    if (totalDuration == 0)
                    {
                        // The ramp starts from the stored preheat. This start point is added
                        // whenever totalDuration is still 0, so a leading step with X = 0 adds it
                        // again.
                        saveVal = PreHeatTemp_;
                        StepChartPoints.Add(new ObservablePoint(totalDuration, PreHeatTemp));
                    }

                    // Absolute temperature gap divided by the ramp rate gives the seconds needed
                    // to reach the target. Example: going from 50 to 150 gives 100 / 1.65 ≈ 60.6
                    // s.
                    double timeTemp = ((pass.Y - saveVal) > 0 ? pass.Y - saveVal : (pass.Y - saveVal) * -1) / SPEEDINMSTEMP;
                    //Step need minimal time to reach max destination... normally 1 ticks = 1000ms
                    if (timeTemp > pass.X)
                    {
                        // The target is not reached within the step: the ramp advances by X * 1.65
                        // and the next step starts from there. For example, X = 60 from 50 toward
                        // 150 ends at 149.
                        if (saveVal < pass.Y)
                            saveVal += (pass.X * SPEEDINMSTEMP);
                        else
                            saveVal -= (pass.X * SPEEDINMSTEMP);

                        StepChartPoints.Add(new ObservablePoint(totalDuration + pass.X, Conf.CurrentTemp(saveVal)));
                    }
                    else
                    {//If can reach max destination we don't need to draw linear steps, just wait x time at max steps
                        // The target is reached: one point where the ramp ends and one at the
                        // step's end give a climb followed by a plateau. Example: from 149 to 150
                        // with X = 30 puts points at +0.6 s and +30 s.
                        saveVal = pass.Y;
                        StepChartPoints.Add(new ObservablePoint(totalDuration + timeTemp, val_c));
                        StepChartPoints.Add(new ObservablePoint(totalDuration + pass.X, val_c));
                    }
                    totalDuration += pass.X;
                }
                else
                {
                    // Without linear mode each step is a flat segment from its start to its end.
                    // Consecutive steps share an X value, so the line jumps vertically between
                    // them.
                    StepChartPoints.Add(new ObservablePoint(totalDuration, val_c));
                    totalDuration += pass.X;
                    StepChartPoints.Add(new ObservablePoint(totalDuration, val_c));
                }
            }

            AlloyChartPoints.Add(new ObservablePoint(0, AlloyTemp));
            AlloyChartPoints.Add(new ObservablePoint(totalDuration, AlloyTemp));

            // Headroom above the highest value is 2 when there are steps and 50 when there are
            // none. For example, steps peaking at 150 give a max of 152 unless a probe recorded
            // more.
            int margin = PalierData.Count > 0 ? 2 : 50;
            max += margin; // Marge 
            foreach (var sonde in enabledSondes)
            {
                if (sonde.MaxTemp > max)
                    max = sonde.MaxTemp;

                if (sonde.MinTemp < min)
                    min = sonde.MinTemp;
            }

            // Setting these through the properties raises PropertyChanged for the Y axis bindings;
            // the MaxTemp setter stores the computed number as is.
            MaxTemp = max;
            MinTemp = min;

            // MaxTime is reassigned only on a real change, and Duration is then set to MaxTime so
            // the progress reads 100%. For example, steps summing to 120 s with a 60 s fan time
            // give 180.
            if (MaxTime != totalDuration + FanTime)
            {
                MaxTime = totalDuration + FanTime;
                Duration = MaxTime;
            }
            

            // Play is offered only when at least one step exists; Exec applies the per-mode step
            // count rules when the session starts.
            if (PalierData.Count >= 1)
            {
                Vstatus.SetVisibility(VStatus.VSTATUS.PLAY_READY);
            }
            else
            {
                Vstatus.SetVisibility(VStatus.VSTATUS.NOT_READY);
            }
        }

        [JsonIgnore]
        public ICommand EditNameCommand
        {
            get
            {
                return new Delegates.Command(EditName);
            }
        }
        async void EditName(object o)
        {
            
            TextDialog view = new TextDialog(Conf.Lang_Dialog_Cycle_Title_Edit, Conf.Lang_Dialog_Cycle_Hint, Name);

            if ((bool)await MainWindow.ShowDialog(view))
            {
                // The dialog text is stored as typed, without trimming.
                Name = view.input.Text;
            }
        }

        [JsonIgnore]
        public ICommand EditCommentCommand
        {
            get
            {
                return new Delegates.Command(EditComment);
            }
        }
        async void EditComment(object o)
        {
            CommentDialog view = new CommentDialog(Conf.Lang_Cycle_Comment, Conf.Lang_Cycle_Comment, Comment);
            if ((bool)await MainWindow.ShowDialog(view))
            {
                // Leading and trailing white space is removed before storing.
                Comment = view.Comment.Text.Trim();
            }
        }


        [JsonIgnore]
        public ICommand EditAlloyCommand
        {
            get
            {
                return new Delegates.Command(EditAlloy);
            }
        }
        async void EditAlloy(object o)
        {
            AlloyDialog view = new AlloyDialog(Conf.Lang_Cycle_Alloy, Conf.Lang_Cycle_Alloy, AlloyName);
            if ((bool)await MainWindow.ShowDialog(view))
            {
                AlloyName = view.Selected;
                // Redraws so the alloy line moves to the new alloy's temperature.
                DrawChartStep();
            }
        }
        #endregion
            
        #region Task

        [JsonIgnore]
        public ICommand StartPlayCommand
        {
            get
            {
                // Start and Stop are inherited from BaseWorker.
                return new Delegates.Command(delegate (object obj) { Start(); });
            }
        }

        [JsonIgnore]
        public ICommand StopPlayCommand
        {
            get
            {
                return new Delegates.Command(delegate (object obj) { Stop(); });
            }
        }

        [JsonIgnore]
        public ICommand StartRecordCommand
        {
            get
            {
                // Raising the flag ends Exec's waiting loop so it starts recording. The outer loop
                // resets the flag each time it starts a new wait.
                return new Delegates.Command(delegate (object obj) { _recordCycle = true; });
            }
        }
        [JsonIgnore]
        public ICommand StopRecordCommand
        {
            get
            {
                // Clearing the flag ends the recording loop, and Exec then sends StopExecution to
                // the oven.
                return new Delegates.Command(delegate (object obj) { _recordCycle = false; });
            }
        }

        /// <summary>
        /// Empties every probe chart before a new recording. The redraw goes through the
        /// application Dispatcher because Exec calls this from the worker side and the chart
        /// collections belong to the UI.
        /// </summary>
        void ClearSondes()
        {
            foreach (var sonde in Sondes)
            {
                sonde.ClearChart();
            }
            Application.Current.Dispatcher.Invoke(delegate
            {
                DrawChartStep();
            });
        }

        /// <summary>
        /// Builds the export text: name, comment, preheat and fan time lines, one line per step
        /// ("&lt;label&gt; n;&lt;seconds&gt; s @ &lt;temp&gt;"), then a blank line before each
        /// enabled probe's own CSV block. The step temperatures are converted to display units.
        /// </summary>
        public string GetCsv(string separator = ";")
        {
            string csv = string.Empty;
            string nl = Environment.NewLine;
            int steps = 0;

            csv += Conf.Lang_Cycle_Name + separator + Name + nl;
            csv += Conf.Lang_Cycle_Comment + separator + Comment + nl;
            csv += Conf.Lang_Cycle_PreHeatTemp + separator + PreHeatTemp.ToString() + " " + Conf.Lang_Generic_CurrentTempSign + nl;
            csv += Conf.Lang_Cycle_FanTime + separator + FanTime.ToString() + " " + Conf.Lang_Generic_Second + nl;

            foreach (var pass in PalierData)
            {
                // The step counter is pre-incremented, so numbering starts at 1.
                csv += Conf.Lang_Cycle_Steps + " " + (++steps) + separator + pass.X.ToString() + " " + Conf.Lang_Generic_Second + " @ " + (Conf.CurrentTemp(pass.Y)).ToString() + " " + Conf.Lang_Generic_CurrentTempSign + nl;
            }

            foreach (var sonde in Sondes.Where(d => d.Enable))
            {
                csv += nl + sonde.GetCsv(separator);
            }

            return csv;
        }

        /// <summary>
        /// Builds the printable report as a detached WPF tree: a white 20-unit border around a
        /// three-row grid, with name and date sharing row 0, the info panel and probe legend
        /// sharing row 1, and the chart filling the remaining row. The elements sharing a row are
        /// placed apart only by their alignments.
        /// </summary>
        public System.Windows.Media.Visual CreateVisual(Size size)
        {
            Border border = new Border()
            {
                BorderThickness = new Thickness(20),
                BorderBrush = Brushes.White
            };
            Grid content = new Grid()
            {
                Background = Brushes.White,
            };
            content.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0, GridUnitType.Auto) });
            content.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0, GridUnitType.Auto) });
            content.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });

            TextBlock name = new TextBlock()
            {
                Foreground = Brushes.Black,
                Background = Brushes.White,
                FontSize = 40,
                FontWeight = FontWeights.Bold,
                Text = Name,
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 30, 0)
            };
            name.SetValue(Grid.RowProperty, 0);
            name.SetValue(Grid.RowSpanProperty, 1);
            name.SetValue(Grid.ColumnProperty, 0);
            name.SetValue(Grid.ColumnSpanProperty, 1);

            TextBlock date = new TextBlock()
            {
                Foreground = Brushes.Black,
                Background = Brushes.White,
                FontSize = 30,
                Text = Date.ToString("dddd dd MMMM yyyy HH:mm:ss"),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(30, 0, 0, 0)
            };
            date.SetValue(Grid.RowProperty, 0);
            date.SetValue(Grid.RowSpanProperty, 1);
            date.SetValue(Grid.ColumnProperty, 0);
            date.SetValue(Grid.ColumnSpanProperty, 1);

            StackPanel infos = new StackPanel()
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(30, 10, 30, 10),
            };
            infos.SetValue(Grid.RowProperty, 1);
            infos.SetValue(Grid.RowSpanProperty, 1);
            infos.SetValue(Grid.ColumnProperty, 0);
            infos.SetValue(Grid.ColumnSpanProperty, 1);

            TextBlock modelTitle = new TextBlock
            {
                Foreground = Brushes.Black,
                Background = Brushes.White,
                FontSize = 25,
                FontStyle = FontStyles.Italic,
                Text = Conf.Lang_Generic_Model,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };

            TextBlock model = new TextBlock
            {
                Foreground = Brushes.Black,
                Background = Brushes.White,
                FontSize = 30,
                FontWeight = FontWeights.Bold,
                Text = Model,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(10, 0, 60, 0)
            };

            TextBlock preheatTitle = new TextBlock
            {
                Foreground = Brushes.Black,
                Background = Brushes.White,
                FontSize = 25,
                FontStyle = FontStyles.Italic,
                Text = Conf.Lang_Generic_Preheat,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };

            TextBlock preheat = new TextBlock
            {
                Foreground = Brushes.Black,
                Background = Brushes.White,
                FontSize = 30,
                FontWeight = FontWeights.Bold,
                Text = PreHeatTemp + " " + Conf.Lang_Generic_CurrentTempSign,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(10, 0, 60, 0)
            };

            TextBlock fanTitle = new TextBlock
            {
                Foreground = Brushes.Black,
                Background = Brushes.White,
                FontSize = 25,
                FontStyle = FontStyles.Italic,
                Text = Conf.Lang_Generic_Cooling,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };

            TextBlock fan = new TextBlock
            {
                Foreground = Brushes.Black,
                Background = Brushes.White,
                FontSize = 30,
                FontWeight = FontWeights.Bold,
                Text = FanTime + " " + Conf.Lang_Generic_Second,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(10, 0, 60, 0)
            };

            TextBlock alloyTitle = new TextBlock
            {
                Foreground = Brushes.Black,
                Background = Brushes.White,
                FontSize = 25,
                FontStyle = FontStyles.Italic,
                Text = Conf.Lang_Cycle_Alloy,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };

            TextBlock alloy = new TextBlock
            {
                Foreground = Brushes.Black,
                Background = Brushes.White,
                FontSize = 30,
                FontWeight = FontWeights.Bold,
                Text = Conf.GetAlloyNameTemp(AlloyName),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(10, 0, 60, 0)
            };

            // Order of the label/value pairs shown left to right: model, alloy, preheat, cooling
            // time.
            infos.Children.Add(modelTitle);
            infos.Children.Add(model);
            infos.Children.Add(alloyTitle);
            infos.Children.Add(alloy);
            infos.Children.Add(preheatTitle);
            infos.Children.Add(preheat);
            infos.Children.Add(fanTitle);
            infos.Children.Add(fan);

            #region probe legend
            StackPanel legend = new StackPanel()
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(30, 10, 30, 10),
            };
            legend.SetValue(Grid.RowProperty, 1);
            legend.SetValue(Grid.RowSpanProperty, 1);
            legend.SetValue(Grid.ColumnProperty, 0);
            legend.SetValue(Grid.ColumnSpanProperty, 1);

            // Legend entries only for enabled probes. The reference probe gets a larger dot, a
            // black outline and bold text, so it matches the chart's highlighted probe.
            foreach (var sonde in Sondes.Where(s => s.Enable))
            {
                StackPanel s = new StackPanel()
                {
                    Orientation = Orientation.Horizontal,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(60, 0, 0, 0)
                };

                s.Children.Add(new Border()
                {
                    Background = sonde.Color,
                    Height = sonde.IsReference ? 41 : 35,
                    Width = sonde.IsReference ? 41 : 35,
                    CornerRadius = new CornerRadius(100),
                    Margin = new Thickness(5),
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    BorderBrush = Brushes.Black,
                    BorderThickness = sonde.IsReference ? new Thickness(4) : new Thickness(0)
                });
                s.Children.Add(new TextBlock
                {
                    Foreground = Brushes.Black,
                    Background = Brushes.White,
                    FontSize = 25,
                    FontWeight = sonde.IsReference ? FontWeights.Bold : FontWeights.Normal,
                    Text = sonde.Name,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(5),
                });

                legend.Children.Add(s);
            }

            #endregion

            CartesianChart chart = CreateVisualChart();
            chart.SetValue(Grid.RowProperty, 2);
            chart.SetValue(Grid.RowSpanProperty, 1);
            chart.SetValue(Grid.ColumnProperty, 0);
            chart.SetValue(Grid.ColumnSpanProperty, 1);

            content.Children.Add(name);
            content.Children.Add(date);
            content.Children.Add(infos);
            content.Children.Add(legend);
            content.Children.Add(chart);
            border.Child = content;

            // The tree is not attached to a window, so measure, arrange and a forced chart update
            // must run here before rendering, or the chart and text would have no size or content.
            border.Measure(size);
            border.Arrange(new Rect(size));
            chart.Update(true, true);
            border.UpdateLayout();

            return border;
        }

        /// <summary>
        /// Renders the cycle report into a bitmap.
        /// </summary>
        /// <param name="size">Size of the rendered report.</param>
        /// <returns>Bitmap representation of the report.</returns>
        public RenderTargetBitmap CreateRender(Size size)
        {
            // Rendering at twice the pixel count and twice the 96 DPI keeps the logical size. For
            // example, 800 x 600 becomes a 1600 x 1200 bitmap at 192 DPI.
            int renderMultiplier = 2;
            // Create the renderer and render the content.
            RenderTargetBitmap renderTarget = new RenderTargetBitmap((int)(size.Width*renderMultiplier),
                                                                    (int)(size.Height*renderMultiplier),
                                                                    96 * renderMultiplier,
                                                                    96 * renderMultiplier,
                                                                    PixelFormats.Pbgra32);
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext drawingContext = visual.RenderOpen())
            {
                // The report tree is painted through a VisualBrush onto a rectangle of the logical
                // size, which the higher DPI scales to fill the whole bitmap.
                VisualBrush bounds = new VisualBrush(CreateVisual(size));        
                drawingContext.DrawRectangle(bounds,
                                        null,
                                        new Rect(0,0, size.Width,size.Height));
            }
            renderTarget.Render(visual);
            return renderTarget;
        }

        /// <summary>
        /// Builds a non-animated chart, so the rendered snapshot shows the final state, using the
        /// current StepChartPoints, AlloyChartPoints, MaxTime and MinTemp/MaxTemp. It must
        /// therefore be called after DrawChartStep or a recording has updated those values.
        /// </summary>
        CartesianChart CreateVisualChart()
        {
            CartesianChart chart = new CartesianChart //Same visual as info page, except for thickness, with x axis time
            {
                DisableAnimations = true,
                Background = Brushes.White,
                Series = new SeriesCollection
                {
                    new LineSeries
                    {
                        // The second series plots the alloy line in red with no fill, though its
                        // title reuses the steps label.
                        Title = Conf.Lang_Cycle_Steps,
                        Values = StepChartPoints,
                        Stroke = (SolidColorBrush)new BrushConverter().ConvertFromString("#333"),
                        Fill = (SolidColorBrush)new BrushConverter().ConvertFromString("#11000000"),
                        StrokeThickness = 3,
                        LineSmoothness = 0,
                        PointGeometry = null,
                        DataLabels = true,
                        FontSize = 20,
                        FontWeight = FontWeights.Medium,
                        Foreground = Brushes.Black
                    },
                    new LineSeries
                    {
                        Title = Conf.Lang_Cycle_Steps,
                        Values = AlloyChartPoints,
                        Stroke = (SolidColorBrush)new BrushConverter().ConvertFromString("#F00"),
                        Fill = (SolidColorBrush)new BrushConverter().ConvertFromString("#00000000"),
                        StrokeThickness = 3,
                        LineSmoothness = 0,
                        PointGeometry = null,
                        DataLabels = true,
                        FontSize = 20,
                        FontWeight = FontWeights.Medium,
                        Foreground = Brushes.Black
                    },
                },
                AxisX = new AxesCollection
                {
                    new Axis {
                        // The X axis spans 0 to MaxTime seconds, with a bold line at 0 marking the
                        // origin.
                        MinValue = 0,
                        MaxValue = MaxTime,
                        ShowLabels = true,
                        Foreground = Brushes.Black,
                        Title = Conf.Lang_Generic_Seconds,
                        FontSize = 30,
                        Sections = new SectionsCollection{new AxisSection{
                                            Value = 0,
                                            StrokeThickness = 2, Stroke = Brushes.Black
                                        }},
                        Separator = new LiveCharts.Wpf.Separator { Stroke = Brushes.LightGray,StrokeThickness = 1}
                    }
                },
                AxisY = new AxesCollection
                {
                    new Axis {
                        // The Y axis range is read once here, so later changes to MinTemp or
                        // MaxTemp do not affect an already built chart.
                        MinValue = MinTemp,
                        MaxValue = MaxTemp,
                        ShowLabels = true,
                        Foreground = Brushes.Black,
                        Title = Conf.Lang_Generic_CurrentTemp,
                        FontSize = 30,
                         Sections = new SectionsCollection{new AxisSection{
                                            Value = MinTemp,
                                            StrokeThickness = 2, Stroke = Brushes.Black
                                        }},
                        Separator = new LiveCharts.Wpf.Separator { Stroke = Brushes.LightGray,StrokeThickness = 1}
                    }
                }
            };

            // One thin, lightly smoothed line per enabled probe, drawn from that probe's own
            // recorded Chart values.
            foreach (var sonde in Sondes.Where(s => s.Enable))
            {
                chart.Series.Add(new LineSeries
                {
                    Title = sonde.Name,
                    Values = sonde.Chart,
                    Stroke = sonde.Color,
                    Fill = Brushes.Transparent,
                    StrokeThickness = 3,
                    LineSmoothness = 0.05,
                    PointGeometry = null
                });
            }

            return chart;
        }

        /// <summary>
        /// Common error exit for Exec: closes the serial link if present, clears the status and
        /// returns the UI to play-ready before building the error output with the given message.
        /// </summary>
        BaseWorker.Output StepError(string log)
        {
            if(_serial != null)
                _serial.Close();
            Vstatus.SetStatus(string.Empty);
            Vstatus.SetVisibility(VStatus.VSTATUS.PLAY_READY);
            return ErrorString(log, "", null);
        }

        /// <summary>
        /// Runs one play session until the token is cancelled. It opens the link, checks the step
        /// count for the oven type and writes any differing settings, then repeats a wait phase
        /// that polls probes and status until a cycle starts, followed by a record phase that
        /// samples probes against a stopwatch. Every failed read or write returns through
        /// StepError; only cancellation leads to the success return at the end.
        /// </summary>
        protected override Output Exec(CancellationToken token, Input input)
        {
            int? tmp = null;
            ALRENEX_CYCLE_INFO? CycleInfo = null;
            ALRENEX_CYCLE_INFO? CycleInfoSave = null;

            ALRENEX_STATUS_INFO? status;
            AlrenexSerial.SelectMode mode = null;
            bool eot = false;
            bool serieUSB = false;

            // The first probe marked as reference; 0 when none is marked, because FirstOrDefault
            // gives the int default.
            int referenceProbe = Sondes.Where(s => s.IsReference).Select(s => s.SondeNumber).FirstOrDefault();
            // The probes to poll are fixed here and rebuilt only when the oven's reference
            // switches to a disabled probe.
            Sonde[] sondeToLog = Sondes.Where(s => s.Enable).ToArray();

            Vstatus.SetVisibility(VStatus.VSTATUS.PLAYING);

            if (_serial == null || !_serial.Open())
                return StepError(Conf.Lang_Error_Disconnected);

            // The model string is both stored for the report and used to choose between the USB
            // mode and the two-cycle mode.
            if ((Model = _serial.GetModelVersion()) == null)
                return StepError(Conf.Lang_Error_OvenParameter);

            // Mode USB if this is a serie with USB inside can't record sondes for each pass with old LMI and 2 cycles mode
            if ((serieUSB = Model.ToLower().Contains("usb")))
            {
                // USB models accept between 1 and 10 steps, and the reference probe must read a
                // positive temperature before anything is written.
                if (PalierData.Count > 10 || PalierData.Count < 1)
                    return StepError(Conf.Lang_Error_Step);

                if ((tmp = _serial.GetSondeTemp(referenceProbe)) == null || tmp <= 0)
                    return StepError(Conf.Lang_Error_Probes_Reference);

                if ((tmp = _serial.GetReferenceProbe()) == null)
                    return StepError(Conf.Lang_Error_OvenParameter);

                // The oven's reference is changed only when the chosen probe differs and is 0 or
                // 1; a reference of 2 or 3 is left to the oven's current setting.
                if (tmp != referenceProbe && referenceProbe <= 1 && referenceProbe >= 0) // Update reference
                    _serial.SetReferenceProbe(referenceProbe);

                // Each step is read back first and written only if its integer value differs, so
                // an unchanged cycle sends no writes. Convert.ToInt32 rounds to the nearest
                // integer, with halves going to the even one.
                for (int i = 0; i < PalierData.Count; i++)
                {
                    if ((tmp = _serial.GetHeaterStep(i)) == null)
                        return StepError(Conf.Lang_Error_OvenParameter);

                    if (tmp != Convert.ToInt32(PalierData[i].Y))
                        _serial.SetHeaterStep(i, Convert.ToInt32(PalierData[i].Y));

                    if ((tmp = _serial.GetTimeStep(i)) == null)    
                        return StepError(Conf.Lang_Error_OvenParameter);

                    if (tmp != Convert.ToInt32(PalierData[i].X))
                        _serial.SetTimeStep(i, Convert.ToInt32(PalierData[i].X));
                }

                if ((mode = _serial.GetSelectedMode()) == null)
                    return StepError(Conf.Lang_Error_OvenParameter);

                // Switches to piloted mode 1 with this step count when the oven is in mode 0 or
                // has a different count.
                if (mode.PilotedMode == 0 || mode.NumberOfStep != PalierData.Count) // Update needed
                    _serial.SetSelectedMode(1, PalierData.Count);
            }
            // Mode normal => en mode 2 cycles
            else
            {
                // Non-USB models run exactly two steps in the selected program, and only the
                // internal probe (number 0) may be the reference.
                if (PalierData.Count != 2 )
                    return StepError(Conf.Lang_Error_Step);

                if (referenceProbe != 0)
                    return StepError(Conf.Lang_Error_Probes_Reference_NotSupported);

                if ((tmp = _serial.GetSelectedProgram()) == null)
                    return StepError(Conf.Lang_Error_OvenParameter);

                if (tmp != Program)
                    _serial.SetSelectedProgram(Program);

                // The same read-then-write pattern as the USB branch: step 0 maps to cycle 1 and
                // step 1 to cycle 2 of the chosen Program.
                if ((tmp = _serial.GetHeaterCycle1(Program)) == null)
                    return StepError(Conf.Lang_Error_OvenParameter);

                if (tmp != Convert.ToInt32(PalierData[0].Y))
                    _serial.SetHeaterCycle1(Program, Convert.ToInt32(PalierData[0].Y));

                if ((tmp = _serial.GetTimeCycle1(Program)) == null)
                    return StepError(Conf.Lang_Error_OvenParameter);

                if (tmp != Convert.ToInt32(PalierData[0].X))
                    _serial.SetTimeCycle1(Program, Convert.ToInt32(PalierData[0].X));

                if ((tmp = _serial.GetHeaterCycle2(Program)) == null)
                    return StepError(Conf.Lang_Error_OvenParameter);

                if (tmp != Convert.ToInt32(PalierData[1].Y))
                    _serial.SetHeaterCycle2(Program, Convert.ToInt32(PalierData[1].Y));

                if ((tmp = _serial.GetTimeCycle2(Program)) == null)
                    return StepError(Conf.Lang_Error_OvenParameter);

                if (tmp != Convert.ToInt32(PalierData[1].X))
                    _serial.SetTimeCycle2(Program, Convert.ToInt32(PalierData[1].X));
            }

            if ((tmp = _serial.GetPreheating()) == null)    
                return StepError(Conf.Lang_Error_OvenParameter);

            if (tmp != Convert.ToInt32(PreHeatTemp_)) // BaseTemp conversion for oven
                _serial.SetPreheating(Convert.ToInt32(PreHeatTemp_));

            if ((tmp = _serial.GetTimeFanEnd()) == null)   
                return StepError(Conf.Lang_Error_OvenParameter);

            // The fan time is sent as whole seconds, compared with the oven's value in the same
            // way as the steps.
            if (tmp != Convert.ToInt32(FanTime_))
                _serial.SetTimeFanEnd(Convert.ToInt32(FanTime_));

            while (!token.IsCancellationRequested)
            {
                // Each new wait phase starts with recording off, so a record request made before
                // this point is discarded.
                _recordCycle = false;

                Vstatus.SetVisibility(VStatus.VSTATUS.PLAYING);

                // Shows the progress as full while waiting; the record phase resets it to 0.
                Duration = MaxTime;

                // Wait phase: polls all logged probes, the oven's reference and its status until
                // cancellation or until recording is requested by the user or by the oven entering
                // cycle 1.
                while (!token.IsCancellationRequested && !_recordCycle)
                {
                    if (_serial == null || !_serial.IsOpen())
                        return StepError(Conf.Lang_Error_Disconnected);

                    foreach (var sonde in sondeToLog)
                    {
                        // A failed probe read ends the whole session with a probe error.
                        if (!sonde.Read(_serial))
                            return StepError(Conf.Lang_Error_Probes);
                    }

                    // Determine reference probe with the good sonde
                    if ((tmp = _serial.GetReferenceProbe()) != null && tmp != referenceProbe && tmp <= 1 && tmp >= 0)
                    {
                        // The oven's reference changed to probe 0 or 1: the flags are moved so the
                        // UI follows, and a disabled probe is enabled and added to the logged set
                        // so its readings are collected.
                        var sonde = Sondes.Where(s => s.SondeNumber == tmp).FirstOrDefault();
                        if (sonde != null)
                        {
                            // update for UI 
                            foreach (var s in Sondes) { s.IsReference = false; }
                            sonde.IsReference = true;
                            // Save reference
                            referenceProbe = sonde.SondeNumber;

                            if (!sonde.Enable)
                            {
                                sonde.Enable = true;
                                sondeToLog = Sondes.Where(s => s.Enable).ToArray();
                            }
                        }
                    }

                    if ((status = _serial.GetStatusInfo()) == null)
                        return StepError(Conf.Lang_Error_StatusInfo);

                    // While the oven reports an error status, its flags are shown and the cycle
                    // state is not read in that pass.
                    if (_serial.AlrenexStatusInfoAsError(status))
                    {
                        Vstatus.SetStatus(_StatusInfo(status));
                        Vstatus.SetVisibility(VStatus.VSTATUS.PLAYING);
                    }
                    else
                    {
                        if ((CycleInfo = _serial.GetCycleInfo()) == null)
                            return StepError(Conf.Lang_Error_CycleInfo);

                        Vstatus.SetStatus(_CycleInfo(CycleInfo));

                        // Ready shows the start-record button; any other state keeps the playing
                        // layout.
                        if (CycleInfo == ALRENEX_CYCLE_INFO.READY)
                            Vstatus.SetVisibility(VStatus.VSTATUS.RECORD_READY);
                        else
                            Vstatus.SetVisibility(VStatus.VSTATUS.PLAYING);

                        if (CycleInfo == ALRENEX_CYCLE_INFO.CYCLE_1)//debut de cycle
                        {
                            // The oven started its first cycle, so recording begins on its own
                            // without waiting for the button.
                            _recordCycle = true;
                            break; // Go to Record
                        }
                    }
                }
                // Cancellation skips recording and lets the outer loop exit.
                if(!token.IsCancellationRequested && _recordCycle)
                {
                    ClearSondes();
                    // Duration feeds the loop limit and the progress bar, so it restarts from 0
                    // for this recording.
                    Duration = 0;

                    Vstatus.SetVisibility(VStatus.VSTATUS.RECORDING);
                    Date = System.DateTime.Now;

                    Stopwatch watch = new Stopwatch();

                    // For USB models the piloted mode and step count are checked again right
                    // before starting, since the wait phase may have taken long.
                    if (serieUSB)
                    {
                        if ((mode = _serial.GetSelectedMode()) == null)
                            return StepError(Conf.Lang_Error_OvenParameter);

                        if (mode.PilotedMode == 0 || mode.NumberOfStep != PalierData.Count) // Update needed
                            _serial.SetSelectedMode(1, PalierData.Count);
                    }

                    // The stopwatch starts before StartExecution so the time axis includes the
                    // start command's delay.
                    watch.Start();

                    if (!_serial.StartExecution().HasValue)
                        return StepError(Conf.Lang_Error_CycleStart);
                  
                    // Record phase: runs until cancelled, stopped, or until elapsed seconds reach
                    // MaxTime (the steps plus fan time).
                    while (!token.IsCancellationRequested && _recordCycle && (Duration < MaxTime))
                    {
                        // Read sondes
                        foreach (var sonde in sondeToLog)
                        {
                            // Elapsed seconds are refreshed before each probe write, so each
                            // sample is stamped with its own read time. For example, 12 345 ms
                            // gives 12.345.
                            Duration = (double)(watch.ElapsedMilliseconds) / 1000;
                            // The eot flag passed here is the one computed at the end of the
                            // previous pass. It starts false and turns true right after the cycle
                            // info changes.
                            if (!sonde.Write(_serial, Duration, eot))
                                return StepError(Conf.Lang_Error_Probes);

                            // The chart range grows to include any probe extreme beyond the stored
                            // bounds; the properties raise change events for the axis bindings.
                            if (sonde.MaxTemp > MaxTemp_)
                                MaxTemp = sonde.MaxTemp;

                            if (sonde.MinTemp < MinTemp_)
                                MinTemp = sonde.MinTemp;
                        }

                        // Determine reference probe with the good sonde
                        if ((tmp = _serial.GetReferenceProbe()) != null && tmp != referenceProbe && tmp <= 1 && tmp >= 0)
                        {
                            var sonde = Sondes.Where(s => s.SondeNumber == tmp).FirstOrDefault();
                            if (sonde != null)
                            {
                                // update for UI 
                                foreach (var s in Sondes) { s.IsReference = false; }
                                sonde.IsReference = true;
                                // Save reference
                                referenceProbe = sonde.SondeNumber;

                                if (!sonde.Enable)
                                {
                                    sonde.Enable = true;
                                    sondeToLog = Sondes.Where(s => s.Enable).ToArray();
                                }
                            }
                        }

                        //Check status
                        if ((status = _serial.GetStatusInfo()) == null)
                            return StepError(Conf.Lang_Error_StatusInfo);

                        // An oven error stops the recording: the flag is cleared and the loop
                        // left, and after the loop StopExecution is sent.
                        if (_serial.AlrenexStatusInfoAsError(status))
                        {
                            Vstatus.SetStatus(_StatusInfo(status));
                            _recordCycle = false;
                            break; // To stop command
                        }

                        // Get cycle info to know step
                        if ((CycleInfo = _serial.GetCycleInfo()) == null)
                            return StepError(Conf.Lang_Error_CycleInfo);

                        Vstatus.SetStatus(_CycleInfo(CycleInfo));
                        // CycleInfoSave starts null, so the first pass always counts as a change.
                        // After that eot is true only on the pass right after a stage change, e.g.
                        // from cycle 1 to cycle 2.
                        if (CycleInfoSave != CycleInfo) // if change => end
                            eot = true;
                        else
                            eot = false;

                        CycleInfoSave = CycleInfo;
                        Duration = (double)(watch.ElapsedMilliseconds) / 1000;
                    }

                    // The final duration is taken before stopping the watch, so the last safety
                    // samples carry the real end time.
                    Duration = (double)(watch.ElapsedMilliseconds) / 1000;
                    watch.Stop();
                    // StopExecution is sent only when recording was turned off (user stop or oven
                    // error). Reaching MaxTime or being cancelled while recording skips it.
                    if (!_recordCycle) // if general stop
                        _serial.StopExecution();

                    // Safety read till end
                    foreach (var sonde in sondeToLog)
                    {
                        // Writes one last sample per probe with the end flag set, so each probe's
                        // record is closed even if no stage change was seen.
                        if (!sonde.Write(_serial, Duration, true))
                            return StepError(Conf.Lang_Error_Probes);

                        if (sonde.MaxTemp > MaxTemp_)
                            MaxTemp = sonde.MaxTemp;

                        if (sonde.MinTemp < MinTemp_)
                            MinTemp = sonde.MinTemp;
                    }

                }
            }

            // Reached only when the token is cancelled; the link is closed and the UI returned to
            // play-ready before reporting success.
            if (_serial != null)
                _serial.Close();
            Vstatus.SetStatus(string.Empty);
            Vstatus.SetVisibility(VStatus.VSTATUS.PLAY_READY);
            return new Output(Output.Stats.SUCCESS, null);
        }

        /// <summary>
        /// Maps the oven's cycle state to upper-case status text. A null state gives a fixed error
        /// text. In piloted state it asks the oven for the current step and shows it counted from
        /// 1, e.g. CurrentStep 2 shows cycle 3.
        /// </summary>
        string _CycleInfo(ALRENEX_CYCLE_INFO? status)
        {
            if (status == null)
                return "CYCLE INFO ERROR";

            switch (status)
            {
                case ALRENEX_CYCLE_INFO.PREHEAT:
                    return Conf.Lang_Generic_Preheat.ToUpper();
                case ALRENEX_CYCLE_INFO.READY:
                    return Conf.Lang_Generic_Ready.ToUpper();
                case ALRENEX_CYCLE_INFO.CYCLE_1:
                    return Conf.Lang_Generic_Cycle.ToUpper() + " 1";
                case ALRENEX_CYCLE_INFO.CYCLE_2:
                    return Conf.Lang_Generic_Cycle.ToUpper() + " 2";
                case ALRENEX_CYCLE_INFO.COOLING:
                    return Conf.Lang_Generic_Cooling.ToUpper();
                case ALRENEX_CYCLE_INFO.END:
                    return Conf.Lang_Generic_End.ToUpper();
                case ALRENEX_CYCLE_INFO.PILOTE:
                    if (_serial != null)
                    {
                        AlrenexSerial.SelectMode s = null;
                        if ((s = _serial.GetSelectedMode()) != null)
                        {
                            return Conf.Lang_Generic_Cycle.ToUpper() + " " + (s.CurrentStep + 1).ToString();
                        }
                    }
                    break;
            }

            // Reached for unlisted states or a failed piloted-mode query; SetStatus turns this
            // null into an empty status line.
            return null;
        }

        string _StatusInfo(ALRENEX_STATUS_INFO? status)
        {
            if (status == null)
                return "STATUS INFO ERROR";


            string statusInfo = string.Empty;
            // Checks every value of the flags enum against the status and keeps only the matching
            // ones listed below.
            foreach (ALRENEX_STATUS_INFO flag in Enum.GetValues(typeof(ALRENEX_STATUS_INFO)))
            {
                if ((status & flag) == flag)
                {
                    switch (flag)
                    {
                        case ALRENEX_STATUS_INFO.CYCLE_IS_RUNNING:
                            continue;                     // continue = ne pas envoyée pour clarté
                        case ALRENEX_STATUS_INFO.ERROR:
                            // Each match is prepended, so the final text lists the flags in
                            // reverse of the enum's declaration order.
                            statusInfo = ", " + Conf.Lang_Generic_Error + statusInfo;
                            continue;
                        case ALRENEX_STATUS_INFO.STOPPED:
                            statusInfo = ", " + Conf.Lang_Generic_Stopped + statusInfo;
                            continue;
                        case ALRENEX_STATUS_INFO.DOOR_OPEN:
                            statusInfo = ", " + Conf.Lang_Generic_DoorOpen + statusInfo;
                            continue;
                        case ALRENEX_STATUS_INFO.PREHEAT:
                            statusInfo = ", " + Conf.Lang_Generic_Preheat + statusInfo;
                            continue;
                    }
                }
            }

            // Removes the leading comma and space left by the first prepend. For example, ", DOOR
            // OPEN, ERROR" becomes "DOOR OPEN, ERROR" in upper case, and no matching flag gives an
            // empty string.
            return statusInfo.TrimStart(new char[] { ',', ' ' }).ToUpper();
        }

        /// <summary>
        /// Holds the status text and the visibility of each UI zone and button. The setters are
        /// private, so the fields change only through SetStatus and SetVisibility, and each
        /// property raises PropertyChanged only when its value really changes.
        /// </summary>
        public class VStatus : INotifyPropertyChanged
        {
            private string _status;
            private Visibility _parametersZone;
            private Visibility _probesZone;
            private Visibility _startRecordButton;
            private Visibility _stopRecordButton;
            private Visibility _startPlayButton;
            private Visibility _stopPlayButton;

            public string Status
            {
                get
                {
                    return _status;
                }
                private set
                {
                    if (_status != value)
                    {
                        _status = value;
                        OnPropertyChanged("Status");
                    }
                }
            }

            public Visibility ParametersZone
            {
                get
                {
                    return _parametersZone;
                }
                private set
                {
                    if (value != _parametersZone)
                    {
                        _parametersZone = value;
                        OnPropertyChanged("ParametersZone");
                    }
                }
            }

            public Visibility ProbesZone
            {
                get
                {
                    return _probesZone;
                }
                private set
                {
                    if (value != _probesZone)
                    {
                        _probesZone = value;
                        OnPropertyChanged("ProbesZone");
                    }
                }
            }

            public Visibility StartRecordButton
            {
                get
                {
                    return _startRecordButton;
                }
                private set
                {
                    if (value != _startRecordButton)
                    {
                        _startRecordButton = value;
                        OnPropertyChanged("StartRecordButton");
                    }
                }
            }

            public Visibility StopRecordButton
            {
                get
                {
                    return _stopRecordButton;
                }
                private set
                {
                    if (value != _stopRecordButton)
                    {
                        _stopRecordButton = value;
                        OnPropertyChanged("StopRecordButton");
                    }
                }
            }

            public Visibility StartPlayButton
            {
                get
                {
                    return _startPlayButton;
                }
                private set
                {
                    if (value != _startPlayButton)
                    {
                        _startPlayButton = value;
                        OnPropertyChanged("StartPlayButton");
                    }
                }
            }

            public Visibility StopPlayButton
            {
                get
                {
                    return _stopPlayButton;
                }
                private set
                {
                    if (value != _stopPlayButton)
                    {
                        _stopPlayButton = value;
                        OnPropertyChanged("StopPlayButton");
                    }
                }
            }

            /// <summary>
            /// Starts in the not-ready layout, with only the parameters zone visible, until
            /// DrawChartStep finds steps.
            /// </summary>
            public VStatus()
            {
                SetVisibility(VSTATUS.NOT_READY);
            }

            public event PropertyChangedEventHandler PropertyChanged;
            protected virtual void OnPropertyChanged(string propertyName = null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }

            /// <summary>
            /// Null and empty input both store an empty string, so bindings never see a null
            /// status.
            /// </summary>
            public void SetStatus(string status)
            {
                if (!string.IsNullOrEmpty(status))
                    Status = status;
                else
                    Status = string.Empty;
            }

            /// <summary>
            /// Each state sets all six visibilities at once. Only PLAYING and RECORD_READY differ
            /// in the start-record button, and only RECORDING shows the stop-record button while
            /// hiding stop-play.
            /// </summary>
            public void SetVisibility(VSTATUS status)
            {
                switch (status)
                {
                    case VSTATUS.NOT_READY:
                        ParametersZone = Visibility.Visible;
                        ProbesZone = Visibility.Collapsed;
                        StartPlayButton = Visibility.Collapsed;
                        StopPlayButton = Visibility.Collapsed;
                        StartRecordButton = Visibility.Collapsed;
                        StopRecordButton = Visibility.Collapsed;
                        break;
                    case VSTATUS.PLAY_READY:
                        ParametersZone = Visibility.Visible;
                        ProbesZone = Visibility.Collapsed;
                        StartPlayButton = Visibility.Visible;
                        StopPlayButton = Visibility.Collapsed;
                        StartRecordButton = Visibility.Collapsed;
                        StopRecordButton = Visibility.Collapsed;
                        break;
                    case VSTATUS.PLAYING:
                        ParametersZone = Visibility.Collapsed;
                        ProbesZone = Visibility.Visible;
                        StartPlayButton = Visibility.Collapsed;
                        StopPlayButton = Visibility.Visible;
                        StartRecordButton = Visibility.Collapsed;
                        StopRecordButton = Visibility.Collapsed;
                        break;
                    case VSTATUS.RECORD_READY:
                        ParametersZone = Visibility.Collapsed;
                        ProbesZone = Visibility.Visible;
                        StartPlayButton = Visibility.Collapsed;
                        StopPlayButton = Visibility.Visible;
                        StartRecordButton = Visibility.Visible;
                        StopRecordButton = Visibility.Collapsed;
                        break;
                    case VSTATUS.RECORDING:
                        ParametersZone = Visibility.Collapsed;
                        ProbesZone = Visibility.Visible;
                        StartPlayButton = Visibility.Collapsed;
                        StopPlayButton = Visibility.Collapsed;
                        StartRecordButton = Visibility.Collapsed;
                        StopRecordButton = Visibility.Visible;
                        break;
                    default:
                        break;
                }
            }

            /// <summary>
            /// Layouts used by CycleWorker, in the order of a session: no steps, ready to play,
            /// playing, oven ready to record, recording.
            /// </summary>
            public enum VSTATUS
            {
                NOT_READY,
                PLAY_READY,
                PLAYING,
                RECORD_READY,
                RECORDING
            }
        }
        #endregion
    }
}
