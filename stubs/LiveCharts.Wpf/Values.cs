// Stand-in for the NuGet packages LiveCharts and LiveCharts.Geared (the chart values and points),
// written from the uses of this project: observable lists of points that the chart redraws from.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace LiveCharts
{
    public interface IChartValues : IList, INotifyCollectionChanged
    {
    }

    public class ChartValues<T> : ObservableCollection<T>, IChartValues
    {
        public void AddRange(IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                Add(item);
            }
        }
    }

    /// <summary>
    /// This carries only the coordinates here; the ChartPoint of LiveCharts also carries the
    /// clicked instance, its series and more.
    /// </summary>
    public class ChartPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    public delegate void DataClickHandler(object sender, ChartPoint chartPoint);

    public enum ZoomingOptions
    {
        None,
        X,
        Y,
        Xy
    }
}

namespace LiveCharts.Geared
{
    public class GearedValues<T> : ChartValues<T>
    {
    }
}

namespace LiveCharts.Defaults
{
    public class ObservablePoint : INotifyPropertyChanged
    {
        private double _x;
        private double _y;

        public ObservablePoint(double x, double y)
        {
            _x = x;
            _y = y;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public double X
        {
            get { return _x; }
            set { _x = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(X))); }
        }

        public double Y
        {
            get { return _y; }
            set { _y = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Y))); }
        }

        public override string ToString()
        {
            return $"({X}, {Y})";
        }
    }
}
