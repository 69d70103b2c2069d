namespace ElnoBex.Visual
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using LiveCharts;
    using LiveCharts.Defaults;
    using LiveCharts.Geared;
    using LiveCharts.Wpf;
    using LiveCharts.Wpf.Charts.Base;
    using ElnoBex.Worker.Cycle;

    /// <summary>
    /// Wrapper for a LiveChart of Cycle
    /// </summary>
    public partial class CycleChart : UserControl, IDisposable
    {
        public CycleChart(CycleWorker worker)
        {
            this.InitializeComponent();
            // The time axis's MaxTime binding reads from this DataContext.
            this.DataContext = worker;

            // Permet de faire apparaitre le bouton dés le premier clic, sans forcement bouger le graphique :
            this.chart.PreviewMouseMove += this.Chart_PreviewMouseMove;
            this.chart.PreviewMouseWheel += this.Chart_PreviewMouseWheel;
        }

        /// <summary>
        /// Permet de mettre en place l'apparition du bouton UnZoom après un clic gauche.
        /// </summary>
        private void Chart_PreviewMouseMove(
            object                sender,
            MouseEventArgs e)
        {
            // Any button held while the mouse moves counts as an interaction, so the button shows
            // on the first drag even if the chart has not moved yet.
            if (e.LeftButton == MouseButtonState.Pressed ||
                e.RightButton == MouseButtonState.Pressed ||
                e.MiddleButton == MouseButtonState.Pressed)
            {
                this.zoombutton.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Permet de mettre en place l'apparition du bouton UnZoom après un WheelZoom (molette de souris ou deux doigts en touchpad)
        /// </summary>
        private void Chart_PreviewMouseWheel(
            object               sender,
            MouseWheelEventArgs e)
        {
            // Every wheel turn shows the button, even when it causes no visible zoom.
            this.zoombutton.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Pour remettre la vue au centre des données.
        /// </summary>
        private void Zoombutton_Click(
            object         sender,
            RoutedEventArgs e)
        {
            CycleWorker worker = this.GetCycleWorker();
            if (worker == null) return;
            
            // This matches the MinValue of 0 declared in the XAML, so the reset view starts at the
            // beginning of the cycle.
            this.chartAxisTime.MinValue = 0; 
   
            // Zooming or panning writes MinValue and MaxValue directly, which replaces the XAML
            // bindings, so they are set again here without a Source, to follow the MaxTime,
            // MinTemp and MaxTemp of the cycle that the DataContext holds now.
            BindingOperations.SetBinding(
                this.chartAxisTime,
                Axis.MaxValueProperty,
                new Binding("MaxTime")
            );
            BindingOperations.SetBinding(this.chartAxisTemp, Axis.MinValueProperty, new Binding("MinTemp"));
            BindingOperations.SetBinding(this.chartAxisTemp, Axis.MaxValueProperty, new Binding("MaxTemp"));
            // The button stays hidden until the next mouse interaction.
            this.zoombutton.Visibility = Visibility.Collapsed;
        }

        public void UpdateContext(CycleWorker worker)
        {
            this.DataContext = worker;
        }

        public CycleWorker GetCycleWorker()
        {
            if (this.DataContext == null) return null;
            // This cast throws if the DataContext is set to anything other than a CycleWorker.
            return (CycleWorker)this.DataContext;
        }

        private void ChartOnDataClick(object sender, LiveCharts.ChartPoint p)
        {
            System.Console.WriteLine("[EVENT] You clicked (" + p.X + ", " + p.Y + ")");
        }

        public void Dispose()
        {
        }
    }
}
