/*
 * Shows one cycle step as a row on a Canvas. The row displays the point's X as a time and its Y as
 * a temperature converted by the configuration's CurrentTemp. Editing goes through a dialog that
 * stores the temperature back through BaseTemp. Edit, delete, mouse-down and touch-down are
 * forwarded to optional callbacks supplied by the owner. Placement uses the canvas Top coordinate,
 * with slot index times the row's full height including margins, which the owner relies on to
 * reorder rows while dragging.
 */
using LiveCharts.Defaults;
using MaterialDesignThemes.Wpf;
using ElnoBex.Visual.Dialog;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ElnoBex.Visual.Items
{
    /// <summary>
    /// This is the logic of a step item for cycle editor
    /// </summary>
    public partial class StepControl : UserControl
    {

        private StepControlDelegate _Deleted;
        private StepControlDelegate _Edited;
        private StepControlMouseEventDelegate _MouseDown;
        private StepControlTouchEventDelegate _TouchDown;
        private int _zindex;
        private Brush _background;

        public ObservablePoint Point { get; set; }

        public StepControl(int positionY, ObservablePoint point, StepControlDelegate edited = null, StepControlDelegate deleted = null, StepControlMouseEventDelegate mouseDown = null, StepControlTouchEventDelegate touchDown = null)
        {
            Point = point;
            _Deleted = deleted;
            _Edited = edited;
            _MouseDown = mouseDown;
            _TouchDown = touchDown;
            InitializeComponent();
            SetVisual();
            // The z-index is read before any selection, so SetSelected can lift the row one level
            // above it and SetUnselected can restore it.
            _zindex = Panel.GetZIndex(this);
            SetPositionY(positionY);
            // The background from the markup is kept so SetUnselected can restore it after the red
            // selection highlight.
            _background = grid.Background;
        }

        /// <summary>
        /// Set a visual from actual data
        /// </summary>
        public void SetVisual()
        {
            X.Text = Point.X.ToString("N0");
            // Y is stored in base units and converted through CurrentTemp only for display; both
            // values are shown with no decimals.
            Y.Text = Config.Conf.CurrentTemp(Point.Y).ToString("N0");
        }

        /// <summary>
        /// Modify Point.
        /// </summary>
        private async void EditStep(object sender, RoutedEventArgs e)
        {

            PalierDialog Dialog = new PalierDialog(Config.Conf.Lang_Dialog_Palier_Title_Edit, Config.Conf.CurrentTemp(Point.Y), Point.X);
            // The dialog result is cast to bool, so the point changes only when the dialog returns
            // true.
            if ((bool)await MainWindow.ShowDialog(Dialog))
            {
                try
                {
                    // The entered temperature is converted back with BaseTemp, and both values are
                    // rounded to whole numbers. If anything here throws, the error is shown and
                    // the method returns before the display refresh and the edit callback.
                    Point.Y = Math.Round(Config.Conf.BaseTemp(Dialog.Temp), 0);
                    Point.X = Math.Round(Dialog.Time, 0);
                } catch (Exception ex)
                {
                    MessageDialog.ShowError(ex.ToString());
                    return;
                }
                Console.WriteLine("PointEdited {0}", Point);
                SetVisual();
                _Edited?.Invoke(this);
            }
        }

        /// <summary>
        /// Delete view
        /// </summary>
        private void DeleteStep(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("PointDeleted {0}", Point);
            _Deleted?.Invoke(this);
        }

        public void SetSelected()
        {
            // The selected row turns red, keeps its icons visible and is raised one z-level so it
            // draws above the rows it is dragged across.
            grid.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#e62628");
            icon_1.Visibility = System.Windows.Visibility.Visible;
            icon_2.Visibility = System.Windows.Visibility.Visible;
            Panel.SetZIndex(this, _zindex + 1);
        }

        public void SetUnselected()
        {
            grid.Background = _background;
            icon_1.Visibility = System.Windows.Visibility.Hidden;
            icon_2.Visibility = System.Windows.Visibility.Hidden;
            Panel.SetZIndex(this, _zindex);
        }

        /// <summary>
        /// With middle true, y is taken as the row's vertical center; e.g. y 100 with Height 40
        /// puts Top at 80. Otherwise y is used as Top directly.
        /// </summary>
        public void SetOffsetY(double y, bool middle=true)
        {
            if (middle)
                Canvas.SetTop(this, y - this.Height / 2);
            else
                Canvas.SetTop(this, y);
        }

        public double GetOffsetY()
        {
            return Canvas.GetTop(this);
        }

        public void SetPositionY(int index)
        {
            Canvas.SetTop(this, index * GetHeight());
        }

        /// <summary>
        /// With middle true the row's center decides the slot. For example, with Top 85, Height 40
        /// and margins totaling 10, the center gives (85+20)/50 = 2, while Top alone gives 85/50 =
        /// 1.
        /// </summary>
        public int GetPositionY(bool middle=true)
        {
            if (!middle)
                return (int)(Canvas.GetTop(this) / GetHeight());

            return (int)((Canvas.GetTop(this) + this.Height / 2) / GetHeight());
        }

        public double GetHeight()
        {
            // This is the full vertical slot one row occupies, so SetPositionY places slot i at
            // Top i times this value.
            return this.Height + this.Margin.Top + this.Margin.Bottom;
        }

        private void Border_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            _MouseDown?.Invoke(this, e);
        }

        private void Border_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            _TouchDown?.Invoke(this, e);
        }

        public override string ToString()
        {
            return String.Format("[{0}][{1}]", Point.X, Point.Y);
        }

        #region Priv

        /// <summary>
        /// Hovering reveals the two icons; leaving hides them again, even while the row is
        /// selected.
        /// </summary>
        private void grid_MouseEnter(object sender, MouseEventArgs e)
        {
            icon_1.Visibility = System.Windows.Visibility.Visible;
            icon_2.Visibility = System.Windows.Visibility.Visible;
        }

        private void grid_MouseLeave(object sender, MouseEventArgs e)
        {
            icon_1.Visibility = System.Windows.Visibility.Hidden;
            icon_2.Visibility = System.Windows.Visibility.Hidden;
        }

        #endregion
    }
}
