// Stand-in for the NuGet package LiveCharts.Wpf (chart, series and axes), written from the uses of
// this project. A plain chart: it draws each visible line series as a polyline in its stroke,
// scaled to the axes' MinValue and MaxValue or, where unset, to the data, and redraws whenever a
// series, an axis or the values change. The wheel zooms, and a click raises DataClick.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using LiveCharts.Defaults;
using LiveCharts.Wpf;

namespace LiveCharts
{
    public class SeriesCollection : ObservableCollection<LineSeries>
    {
    }
}

namespace LiveCharts.Wpf
{
    public class AxesCollection : ObservableCollection<Axis>
    {
    }

    public class SectionsCollection : ObservableCollection<AxisSection>
    {
    }

    public class AxisSection
    {
        public double Value { get; set; }
        public double StrokeThickness { get; set; }
        public Brush Stroke { get; set; }
    }

    public class Separator
    {
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; }
    }

    /// <summary>
    /// A series or an axis: any change of one of its properties redraws its chart.
    /// </summary>
    public abstract class ChartElement : FrameworkElement
    {
        internal Charts.Base.Chart Owner;

        /// <summary>
        /// These are plain properties in this stub, so they cannot be bound and setting them
        /// redraws nothing; in LiveCharts they are dependency properties.
        /// </summary>
        public Brush Foreground { get; set; }
        public double FontSize { get; set; } = 12;

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            Owner?.Redraw();
        }
    }

    public class Axis : ChartElement
    {
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register(nameof(MinValue), typeof(double), typeof(Axis), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register(nameof(MaxValue), typeof(double), typeof(Axis), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(nameof(Title), typeof(string), typeof(Axis));

        public double MinValue
        {
            get { return (double)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public double MaxValue
        {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public bool ShowLabels { get; set; } = true;
        /// <summary>
        /// These are stored only: this stub draws no sections and no separator lines, unlike
        /// LiveCharts, which draws both.
        /// </summary>
        public SectionsCollection Sections { get; set; }
        public Separator Separator { get; set; }
    }

    public class LineSeries : ChartElement
    {
        public static readonly DependencyProperty ValuesProperty = DependencyProperty.Register(nameof(Values), typeof(IChartValues), typeof(LineSeries),
            new PropertyMetadata(null, (d, e) => ((LineSeries)d).Watch((IChartValues)e.OldValue, (IChartValues)e.NewValue)));
        /// <summary>
        /// A series with no Stroke is drawn black here; LiveCharts takes its colour from a default
        /// palette.
        /// </summary>
        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register(nameof(Stroke), typeof(Brush), typeof(LineSeries), new PropertyMetadata(Brushes.Black));

        public IChartValues Values
        {
            get { return (IChartValues)GetValue(ValuesProperty); }
            set { SetValue(ValuesProperty, value); }
        }

        public Brush Stroke
        {
            get { return (Brush)GetValue(StrokeProperty); }
            set { SetValue(StrokeProperty, value); }
        }

        /// <summary>
        /// Title, Fill, LineSmoothness, PointGeometry, DataLabels and FontWeight are stored but
        /// unused: lines come out straight and unfilled, with no point marks or labels, while
        /// LiveCharts uses these to curve and fill the line, draw its points and show labels.
        /// </summary>
        public string Title { get; set; }
        public Brush Fill { get; set; }
        public double StrokeThickness { get; set; } = 2;
        public double LineSmoothness { get; set; }
        public Geometry PointGeometry { get; set; }
        public bool DataLabels { get; set; }
        public FontWeight FontWeight { get; set; }

        private void Watch(IChartValues old, IChartValues values)
        {
            if (old != null) old.CollectionChanged -= ValuesChanged;
            if (values != null) values.CollectionChanged += ValuesChanged;
        }

        // Probe points are added from a worker thread; Redraw passes the work to the chart's thread.
        private void ValuesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Owner?.Redraw();
        }

        /// <summary>
        /// A copy of the points; null when the worker thread changed them while they were read.
        /// </summary>
        internal List<ObservablePoint> Points()
        {
            try
            {
                return Values.OfType<ObservablePoint>().ToList();
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }
    }

    public class CartesianChart : Charts.Base.Chart
    {
    }
}

namespace LiveCharts.Wpf.Charts.Base
{
    public abstract class Chart : Control
    {
        private SeriesCollection _series;
        private AxesCollection _axisX;
        private AxesCollection _axisY;
        private Rect _plot;
        private double _minX, _maxX, _minY, _maxY;
        private readonly List<KeyValuePair<Point, ObservablePoint>> _drawn = new List<KeyValuePair<Point, ObservablePoint>>();

        protected Chart()
        {
            Series = new SeriesCollection();
            AxisX = new AxesCollection();
            AxisY = new AxesCollection();
        }

        /// <summary>
        /// This stub shows no tooltip on hover, unlike LiveCharts, which shows one by default.
        /// </summary>
        public event DataClickHandler DataClick;

        public SeriesCollection Series { get { return _series; } set { _series = Watch(_series, value); } }
        public AxesCollection AxisX { get { return _axisX; } set { _axisX = Watch(_axisX, value); } }
        public AxesCollection AxisY { get { return _axisY; } set { _axisY = Watch(_axisY, value); } }
        public ZoomingOptions Zoom { get; set; }
        /// <summary>
        /// This is stored only; this stub never animates, while LiveCharts animates unless this is
        /// true.
        /// </summary>
        public bool DisableAnimations { get; set; }

        /// <summary>
        /// Both arguments are ignored and the chart only re-renders, whereas LiveCharts can reset
        /// the view when restartView is true.
        /// </summary>
        public void Update(bool restartView = false, bool force = false)
        {
            InvalidateVisual();
        }

        internal void Redraw()
        {
            if (Dispatcher.CheckAccess())
                InvalidateVisual();
            else
                Dispatcher.BeginInvoke(new Action(InvalidateVisual));
        }

        private T Watch<T>(T old, T elements) where T : IEnumerable, INotifyCollectionChanged
        {
            if (old != null) old.CollectionChanged -= ElementsChanged;
            elements.CollectionChanged += ElementsChanged;
            foreach (ChartElement element in elements) Attach(element);
            Redraw();
            return elements;
        }

        private void ElementsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                foreach (ChartElement element in e.NewItems) Attach(element);
            Redraw();
        }

        /// <summary>
        /// Series and axes stand outside the visual tree: they take the chart's DataContext, so
        /// their bindings work.
        /// </summary>
        private void Attach(ChartElement element)
        {
            element.Owner = this;
            element.SetBinding(DataContextProperty, new Binding(nameof(DataContext)) { Source = this });
        }

        protected override void OnRender(DrawingContext dc)
        {
            dc.DrawRectangle(Background ?? Brushes.Transparent, null, new Rect(0, 0, ActualWidth, ActualHeight));
            Axis x = _axisX.FirstOrDefault(), y = _axisY.FirstOrDefault();
            double size = Math.Max(x?.FontSize ?? 12, y?.FontSize ?? 12);
            _plot = new Rect(size * 5, size, Math.Max(1, ActualWidth - size * 6), Math.Max(1, ActualHeight - size * 4));

            var lines = new List<KeyValuePair<LineSeries, List<ObservablePoint>>>();
            foreach (LineSeries series in _series.Where(s => s.Visibility == Visibility.Visible && s.Values != null))
            {
                List<ObservablePoint> points = series.Points();
                if (points == null)
                {
                    Dispatcher.BeginInvoke(new Action(InvalidateVisual));
                    return;
                }
                lines.Add(new KeyValuePair<LineSeries, List<ObservablePoint>>(series, points));
            }
            var all = lines.SelectMany(l => l.Value).ToList();
            Range(x, all.Select(p => p.X), out _minX, out _maxX);
            Range(y, all.Select(p => p.Y), out _minY, out _maxY);

            Brush axisBrush = x?.Foreground ?? Foreground;
            dc.DrawRectangle(null, new Pen(axisBrush, 1), _plot);
            DrawLabels(dc, x, _minX, _maxX, false);
            DrawLabels(dc, y, _minY, _maxY, true);

            _drawn.Clear();
            dc.PushClip(new RectangleGeometry(_plot));
            foreach (var line in lines)
            {
                var geometry = new StreamGeometry();
                using (StreamGeometryContext context = geometry.Open())
                {
                    for (int i = 0; i < line.Value.Count; i++)
                    {
                        Point point = ToScreen(line.Value[i]);
                        _drawn.Add(new KeyValuePair<Point, ObservablePoint>(point, line.Value[i]));
                        if (i == 0) context.BeginFigure(point, false, false);
                        else context.LineTo(point, true, false);
                    }
                }
                dc.DrawGeometry(null, new Pen(line.Key.Stroke, line.Key.StrokeThickness), geometry);
            }
            dc.Pop();
        }

        private static void Range(Axis axis, IEnumerable<double> data, out double min, out double max)
        {
            min = axis != null && !double.IsNaN(axis.MinValue) ? axis.MinValue : data.DefaultIfEmpty(0).Min();
            max = axis != null && !double.IsNaN(axis.MaxValue) ? axis.MaxValue : data.DefaultIfEmpty(1).Max();
            if (max <= min) max = min + 1;
        }

        private Point ToScreen(ObservablePoint point)
        {
            return new Point(_plot.Left + (point.X - _minX) / (_maxX - _minX) * _plot.Width,
                             _plot.Bottom - (point.Y - _minY) / (_maxY - _minY) * _plot.Height);
        }

        /// <summary>
        /// The two ends of the axis as numbers, and its title in the middle.
        /// </summary>
        private void DrawLabels(DrawingContext dc, Axis axis, double min, double max, bool vertical)
        {
            if (axis == null) return;
            Brush brush = axis.Foreground ?? Foreground;
            if (axis.ShowLabels)
            {
                // Only the two ends get a number, with no decimals, and no grid lines are drawn;
                // LiveCharts labels each step along the axis.
                FormattedText low = Text(min.ToString("N0"), axis, brush), high = Text(max.ToString("N0"), axis, brush);
                if (vertical)
                {
                    dc.DrawText(low, new Point(_plot.Left - low.Width - 4, _plot.Bottom - low.Height / 2));
                    dc.DrawText(high, new Point(_plot.Left - high.Width - 4, _plot.Top - high.Height / 2));
                }
                else
                {
                    dc.DrawText(low, new Point(_plot.Left - low.Width / 2, _plot.Bottom + 4));
                    dc.DrawText(high, new Point(_plot.Right - high.Width / 2, _plot.Bottom + 4));
                }
            }
            if (string.IsNullOrEmpty(axis.Title)) return;
            FormattedText title = Text(axis.Title, axis, brush);
            if (vertical)
            {
                var at = new Point(_plot.Left - axis.FontSize * 4, _plot.Top + (_plot.Height + title.Width) / 2);
                dc.PushTransform(new RotateTransform(-90, at.X, at.Y));
                dc.DrawText(title, at);
                dc.Pop();
            }
            else
            {
                dc.DrawText(title, new Point(_plot.Left + (_plot.Width - title.Width) / 2, _plot.Bottom + axis.FontSize * 1.5));
            }
        }

        private FormattedText Text(string text, Axis axis, Brush brush)
        {
            return new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), axis.FontSize, brush, VisualTreeHelper.GetDpi(this).PixelsPerDip);
        }

        /// <summary>
        /// The wheel zooms around the pointer on the axes that Zoom names. Like the package, it
        /// writes MinValue and MaxValue, which replaces a binding they had.
        /// </summary>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (Zoom == ZoomingOptions.None) return;
            double factor = e.Delta > 0 ? 0.8 : 1.25;
            Point at = e.GetPosition(this);
            if (Zoom != ZoomingOptions.Y && _axisX.Count > 0)
                ZoomAxis(_axisX[0], _minX, _maxX, (at.X - _plot.Left) / _plot.Width, factor);
            if (Zoom != ZoomingOptions.X && _axisY.Count > 0)
                ZoomAxis(_axisY[0], _minY, _maxY, (_plot.Bottom - at.Y) / _plot.Height, factor);
        }

        private static void ZoomAxis(Axis axis, double min, double max, double at, double factor)
        {
            double center = min + (max - min) * at;
            axis.MinValue = center - (center - min) * factor;
            axis.MaxValue = center + (max - center) * factor;
        }

        /// <summary>
        /// A click within 8 pixels of a drawn point raises DataClick with that point.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            Point at = e.GetPosition(this);
            var hit = _drawn.Where(d => (d.Key - at).Length <= 8).OrderBy(d => (d.Key - at).Length).ToList();
            if (hit.Count > 0)
                DataClick?.Invoke(this, new ChartPoint { X = hit[0].Value.X, Y = hit[0].Value.Y });
        }
    }
}
