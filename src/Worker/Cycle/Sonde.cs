/*
 * Tracks one temperature probe: it reads its value from the serial link, sets rising/falling flags
 * and records time/temperature points for charting and CSV export. Read refreshes only the live
 * value and trend flags, while Write also tracks the min/max and appends points to Data, which
 * keeps raw readings, and Chart, which keeps the same points converted through
 * Config.Conf.CurrentTemp. Both share the last value, the last time and the unchanged-reading
 * counter. ClearChart resets all of these to sentinel values and must run before the first
 * reading, which the constructor does. UpdateVisual rebuilds Chart from Data.
 */
using LiveCharts.Defaults;
using LiveCharts.Geared;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Input;

namespace ElnoBex.Worker.Cycle
{
    public class Sonde : INotifyPropertyChanged
    {
        #region Datas

        private string _name;
        private bool _isReference, _enable,_isHot, _isCold;
        /// <summary>
        /// _lastTemp holds the last raw reading, or 10000 as a "nothing yet" sentinel; _lastTime is
        /// the time passed to the previous Write call.
        /// </summary>
        private double _temp, _maxTemp, _minTemp, _lastTemp,_lastTime;
        /// <summary>
        /// _same_temp counts calls since the value last changed; once it exceeds _max_same_temp,
        /// the hot/cold flags are cleared.
        /// </summary>
        private int _same_temp, _max_same_temp;
        /// <summary>
        /// True when the previous Write stored a point; Write uses it to decide whether the
        /// preceding flat value must be added before a new one.
        /// </summary>
        private bool _tempchange;

        #endregion
        #region Properties

        public event PropertyChangedEventHandler PropertyChanged;

        public GearedValues<ObservablePoint> Data { get; set; }

        [JsonIgnore]
        public GearedValues<ObservablePoint> Chart { get; set; }
        public string Name { get { return _name; } set { bool toUpdate = value != _name; _name = value; if (toUpdate)OnPropertyChanged("Name"); } }
        public bool IsReference { get { return _isReference; } set { _isReference = value; OnPropertyChanged("IsReference"); } }
        public bool Enable { get { return _enable; } set { _enable = value; OnPropertyChanged("Enable"); } }
        [JsonIgnore]
        public bool IsHot { get { return _isHot; } set { bool toUpdate = value != _isHot; _isHot = value; if (toUpdate) OnPropertyChanged("IsHot"); } }
        [JsonIgnore]
        public bool IsCold { get { return _isCold; } set { bool toUpdate = value != _isCold; _isCold = value; if (toUpdate) OnPropertyChanged("IsCold"); } }
        [JsonIgnore]
        public double Temp { get { return Config.Conf.CurrentTemp(_temp); } set { bool toUpdate = value != _temp; _temp = value; if (toUpdate)OnPropertyChanged("Temp"); } }
        public double MaxTemp { get { return _maxTemp; } set { bool toUpdate = value != _maxTemp; _maxTemp = value; if (toUpdate) OnPropertyChanged("MaxTemp"); } }
        public double MinTemp { get { return _minTemp; } set { bool toUpdate = value != _minTemp; _minTemp = value; if (toUpdate) OnPropertyChanged("MinTemp"); } }
        public int SondeNumber { get; set; }

        [JsonIgnore]
        public System.Windows.Media.SolidColorBrush Color { get { return Config.Conf.GetProbeColor(SondeNumber); } }

        #endregion



        #region Constructors
        public Sonde(string name,int sondeNumber,bool enable)
        {
            _tempchange = false;
            _same_temp = 0;
            // With 5, the flags clear on the sixth reading in a row that matches the last changed
            // value, because the counter must reach 6 before the check passes.
            _max_same_temp = 5;
            _enable = enable;
            SondeNumber = sondeNumber;
            Name = name;
            Data = new GearedValues<ObservablePoint>();
            Chart = new GearedValues<ObservablePoint>();
            // Sets _lastTemp to 10000, MaxTemp to -10000 and MinTemp to 10000, so the first real
            // reading counts as a change and sets both limits.
            ClearChart();
        }
        #endregion

        #region Methods


        public bool Read(Serial.AlrenexSerial serial)
        {
            // A null reading leaves all state untouched and reports failure to the caller.
            double? temp = serial.GetSondeTemp(SondeNumber);
            if (temp == null) return false;

            double tp = temp.Value;
            // On the first call _lastTemp is still 10000, so any normal reading sets IsCold.
            if (tp > _lastTemp)
            {
                IsHot = true;
                IsCold = false;
                _same_temp = 0;
            }
            else if (tp < _lastTemp)
            {
                IsHot = false;
                IsCold = true;
                _same_temp = 0;
            }
            else if (_same_temp > _max_same_temp)
            {
                IsHot = false;
                IsCold = false;
                _same_temp = 0;
            }

            // Temp and _lastTemp move only on a real change, so the unchanged counter keeps its
            // reference value.
            if (tp < _lastTemp || tp > _lastTemp)
            {
                Temp = tp;
                _lastTemp = tp;
            }
            _same_temp++;
            return true;


        }

        public bool Write(Serial.AlrenexSerial serial, double time, bool forcewrite)
        {
            double? temp = serial.GetSondeTemp(SondeNumber);
            if (temp == null) return false;

            double tp = temp.Value;
            // The ±10000 start values from ClearChart make the first reading set both limits.
            if (tp > MaxTemp) MaxTemp = tp;
            if (tp < MinTemp) MinTemp = tp;

            if (tp > _lastTemp)
            {
                IsHot = true;
                IsCold = false;
                _same_temp = 0;
            }
            else if (tp < _lastTemp)
            {
                IsHot = false;
                IsCold = true;
                _same_temp = 0;
            }
            else if (_same_temp > _max_same_temp)
            {
                IsHot = false;
                IsCold = false;
                _same_temp = 0;
            }

            // A point is stored only when the value changes, unless the caller forces it.
            if (forcewrite || tp < _lastTemp || tp > _lastTemp)
            {

                // If the previous call stored nothing, the old value is first added at the
                // previous call's time, so the line stays flat and then steps. For example, 20 at
                // t=0, 1 and 2 and then 25 at t=3 stores (0,20), (2,20) and (3,25). The < 10000
                // test skips the sentinel on the very first write.
                if (!_tempchange && _lastTemp < 10000)
                {
                    Data.Add(new ObservablePoint(_lastTime, _lastTemp));
                    Chart.Add(new ObservablePoint(_lastTime, Config.Conf.CurrentTemp(_lastTemp)));
                }
                Data.Add(new ObservablePoint(time, tp));
                Chart.Add(new ObservablePoint(time, Config.Conf.CurrentTemp(tp)));
                Temp = tp;
                _lastTemp = tp;
                _tempchange = true;
            }
            else
                _tempchange = false;
            // Updated on every call, including calls that store nothing, so the inserted point
            // above gets the most recent earlier time.
            _lastTime = time;
            _same_temp++;
            return true;
        }

        #endregion


        #region Command


        [JsonIgnore]
        public ICommand EditNameCommand { get { return new ElnoBex.Delegates.Command(EditName); } }
        private async void EditName(object o)
        {
            var view = new Visual.Dialog.TextDialog(Config.Conf.Lang_Dialog_Probe_Title_Edit, Config.Conf.Lang_Dialog_Probe_Hint, Name);
            // Name changes only when the dialog returns true.
            if ((bool)await Visual.MainWindow.ShowDialog(view))
            {
                Name = view.input.Text;
            }
        }
        #endregion


        /// <summary>
        /// Rebuilds the converted series from the raw one, so Chart follows the current CurrentTemp
        /// conversion.
        /// </summary>
        public void UpdateVisual()
        {
            Chart.Clear();
            foreach (var o in Data)
            {
                Chart.Add(new ObservablePoint(o.X, Config.Conf.CurrentTemp(o.Y)));
            }
        }


        public void ClearChart()
        {
            Data.Clear();
            Chart.Clear();
            _tempchange = false;
            _same_temp = 0;
            Temp = 0;
            IsHot = false;
            IsCold = false;
            _lastTemp = 10000;
            MaxTemp = -10000;
            MinTemp = 10000;
        }

        /// <summary>
        /// Returns an empty string when Data has no points. Otherwise it writes the name, then a
        /// header line, then one line per point with the temperature converted by CurrentTemp.
        /// </summary>
        public string GetCsv(string separator = ";")
        {
            StringBuilder res = new StringBuilder(string.Empty);
            string nl = Environment.NewLine;
            if (Data.Count > 0)
            {
                res.Append(Name + nl);
                res.Append(Config.Conf.Lang_Generic_Seconds + separator+Config.Conf.Lang_Generic_CurrentTemp + nl);
                foreach (var o in Data)
                {
                    res.Append(o.X.ToString() + separator + Config.Conf.CurrentTemp(o.Y).ToString() + nl);
                }
            }
            return res.ToString();
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
