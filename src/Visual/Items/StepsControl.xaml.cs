/*
 * Hosts the cycle editor's list of step rows on a canvas and keeps them in step with the cycle's
 * PalierData list. Each row wraps one point and calls back into this control. Pressing a row
 * selects it, and moving the pointer drags it and swaps it with whichever slot its center enters.
 * Releasing re-sorts the rows by position, rewrites PalierData in that order and redraws the cycle
 * chart. Adding a step asks a dialog for a new point and appends it, while deleting asks for
 * confirmation first.
 */
using LiveCharts.Defaults;
using MaterialDesignThemes.Wpf;
using ElnoBex.Config;
using ElnoBex.Visual.Dialog;
using ElnoBex.Worker.Cycle;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ElnoBex.Visual.Items
{
    /// <summary>
    /// This is the logic of all items for cycle editor
    /// </summary>
    public partial class StepsControl : UserControl
    {

        private CycleWorker _cycle;
        private List<StepControl> _steps;
        private Point? _mousePosition;
        private TouchPoint _touchPosition;
        private StepControl _selected;

        public StepsControl()
        {
            _steps = new List<StepControl>();
            InitializeComponent();
            this.Loaded += (sender, args) => {
                if (_cycle == null)
                    return;

                for (int i = 0; i < _cycle.PalierData.Count; i++)
                    _steps.Add(new StepControl(i, _cycle.PalierData[i], new StepControlDelegate(_ReloadChartStep), new StepControlDelegate(_DeleteStep), new StepControlMouseEventDelegate(_StepMouseDown), new StepControlTouchEventDelegate(_StepTouchDown)));

                _ReOrderStep();
            };
        }

        public StepsControl(CycleWorker cycle)
        {
            _cycle = cycle;
            _steps = new List<StepControl>();
            InitializeComponent();
        }

        /// <summary>
        /// Discards the existing rows and builds one per point in PalierData order, with row i at
        /// slot i; it does nothing without a cycle.
        /// </summary>
        public void DrawStep()
        {
            if (_cycle == null) return;

            _steps.Clear();
            for (int i = 0; i < _cycle.PalierData.Count; i++)
                 _steps.Add(new StepControl(i, _cycle.PalierData[i], new StepControlDelegate(_ReloadChartStep), new StepControlDelegate(_DeleteStep), new StepControlMouseEventDelegate(_StepMouseDown), new StepControlTouchEventDelegate(_StepTouchDown)));

            _ReOrderStep();
        }

        #region Mouse
        /// <summary>
        /// Records the press point relative to the canvas, marks the row selected and centers it on
        /// the pointer, so the drag starts from there.
        /// </summary>
        private void _StepMouseDown(StepControl palierControl, MouseButtonEventArgs e)
        {
            _mousePosition = e.GetPosition(container);
            _selected = palierControl;

            _selected?.SetSelected();
            // The row jumps so its center sits under the pointer, which is the reference
            // GetPositionY uses during the drag.
            _selected?.SetOffsetY(_mousePosition.Value.Y);
        }

        private void _StepTouchDown(StepControl palierControl, TouchEventArgs e)
        {
            _touchPosition = e.GetTouchPoint(container);
            _selected = palierControl;

            _selected?.SetSelected();
            _selected?.SetOffsetY(_touchPosition.Position.Y);
        }

        /// <summary>
        /// Moves the selected row with the pointer and, once its center crosses into another slot,
        /// swaps list entries. Only the displaced row is snapped to a slot here, while the dragged
        /// row keeps following the pointer.
        /// </summary>
        private void _MouseMove(object sender, MouseEventArgs e)
        {
            if (_selected == null)
                return;

            if (_mousePosition == null)
                _mousePosition = e.GetPosition(container);

            Point mousePoint = e.GetPosition(container);

            _selected?.SetOffsetY(mousePoint.Y);

            int newIndex = _selected.GetPositionY();
            int actualIndex = _steps.IndexOf(_selected);

            // A center dragged past either end is clamped to the first or last slot.
            if (newIndex >= _steps.Count)
                newIndex = _steps.Count - 1;
            else if (newIndex < 0)
                newIndex = 0;

            // For example, if the row at index 1 is dragged until its center reaches slot 2, entry
            // 1 takes the old row 2, which is snapped to slot 1, and entry 2 becomes the dragged
            // row.
            if (newIndex != actualIndex)
            {
                _steps[actualIndex] = _steps[newIndex];
                _steps[newIndex].SetPositionY(actualIndex);
                _steps[newIndex] = _selected;
            }
        }

        /// <summary>
        /// This is the touch counterpart of _MouseMove, with the same clamping and swap logic
        /// driven by the touch point.
        /// </summary>
        private void _TouchMove(object sender, TouchEventArgs e)
        {
            if (_selected == null)
                return;

            if (_touchPosition == null)
                _touchPosition = e.GetTouchPoint(container);

            Point touchpoint = e.GetTouchPoint(container).Position;

            _selected?.SetOffsetY(touchpoint.Y);

            int newIndex = _selected.GetPositionY();
            int actualIndex = _steps.IndexOf(_selected);

            if (newIndex >= _steps.Count)
                newIndex = _steps.Count - 1;
            else if (newIndex < 0)
                newIndex = 0;

            if (newIndex != actualIndex)
            {
                _steps[actualIndex] = _steps[newIndex];
                _steps[newIndex].SetPositionY(actualIndex);
                _steps[newIndex] = _selected;
            }
        }

        /// <summary>
        /// Ends a mouse drag. The row is deselected, rows snap back to slots, and the cycle data is
        /// rewritten only if a row was selected.
        /// </summary>
        private void _ClearMouse(object sender = null, MouseEventArgs e = null)
        {
            _mousePosition = null;

            if (_selected != null)
            {
                _selected?.SetUnselected();
                _selected = null;

                _ReOrderStep();

                // PalierData is emptied and refilled with the same point objects in row order, so
                // the cycle's step order follows the visual order.
                _cycle.PalierData.Clear();
                _cycle.PalierData.AddRange(_steps.Select(p => p.Point).ToArray());
                _cycle?.DrawChartStep();
            }
        }

        #endregion

        #region Touch
        /// <summary>
        /// This commits a touch drag the same way _ClearMouse commits a mouse drag.
        /// </summary>
        private void _ClearTouch(object sender, TouchEventArgs e)
        {
            _touchPosition = null;

            if (_selected != null)
            {
                _selected?.SetUnselected();
                _selected = null;

                _ReOrderStep();

                _cycle.PalierData.Clear();
                _cycle.PalierData.AddRange(_steps.Select(p => p.Point).ToArray());
                _cycle?.DrawChartStep();
            }
        }

        private void _TouchUp(object sender, TouchEventArgs e)
        {
            _touchPosition = null;

            if (_selected != null)
            {
                _selected?.SetUnselected();
                _selected = null;

                _ReOrderStep();

                _cycle.PalierData.Clear();
                _cycle.PalierData.AddRange(_steps.Select(p => p.Point).ToArray());
                _cycle?.DrawChartStep();
            }
        }
        #endregion

        /// <summary>
        /// Sorting by Top puts the dropped row where it was released. Each row is then snapped to
        /// its exact slot and re-added to the canvas in list order.
        /// </summary>
        private void _ReOrderStep()
        {
            _steps = _steps.OrderBy(p => p.GetOffsetY()).ToList();

            container.Children.Clear();
            for (int i = 0; i < _steps.Count; i++)
            {
                _steps[i].SetPositionY(i);
                container.Children.Add(_steps[i]);

                // After the loop MinHeight equals the row count times the row height, so the
                // canvas reserves room for every row; an empty list leaves it unchanged.
                container.MinHeight = _steps[i].GetHeight() * (i + 1);
            }
        }

        private void _AddStep(ObservablePoint point)
        {
            if (_cycle == null)
                return;

            // This subscription redraws the chart whenever the point changes; _DeleteStep removes
            // it.
            point.PropertyChanged += _cycle.DrawChartStep;
            _cycle.PalierData.Add(point);
            // The new row takes the last slot index, matching the point's position at the end of
            // PalierData.
            _steps.Add(new StepControl(_cycle.PalierData.Count-1, point, new StepControlDelegate(_ReloadChartStep), new StepControlDelegate(_DeleteStep), new StepControlMouseEventDelegate(_StepMouseDown), new StepControlTouchEventDelegate(_StepTouchDown)));

            _cycle?.DrawChartStep();

            _ReOrderStep();
        }

        private async void _DeleteStep(StepControl palierControl)
        {
            if (palierControl == null || _cycle == null)
                return;

            // The row and its point are removed only if the confirmation returns true.
            if ((bool)await MainWindow.ShowDialog(new MessageDialog(Conf.Lang_Generic_Sure, MessageDialog.MESSAGE_TYPE.WARNING, MessageDialog.MESSAGE_BUTTON.YES_NO, Conf.Lang_Dialog_Palier_Title_Delete)))
            {
                _steps.Remove(palierControl);
                _cycle.PalierData.Remove(palierControl.Point);
                palierControl.Point.PropertyChanged -= _cycle.DrawChartStep;

                _cycle?.DrawChartStep();
                _ReOrderStep();
            }
        }

        private void _ReloadChartStep(StepControl palierControl)
        {
            if (palierControl == null || _cycle == null)
                return;

            _cycle?.DrawChartStep();
        }

        private async void AddStep_Click(object sender, RoutedEventArgs e)
        {
            if (_cycle == null)
                return;

            ObservablePoint last = _cycle.PalierData.LastOrDefault();
            ObservablePoint newpoint = null;
            // The dialog defaults to the last step's temperature converted through CurrentTemp, or
            // PreHeatTemp when there are no steps, and a time of 30.
            PalierDialog Dialog = new PalierDialog(Config.Conf.Lang_Dialog_Palier_Title_New, last != null ? Config.Conf.CurrentTemp(last.Y) : _cycle.PreHeatTemp, 30);
            if ((bool)await MainWindow.ShowDialog(Dialog))
            {
                try
                {
                    // Values are rounded to whole numbers and the temperature is converted back
                    // with BaseTemp before storing; on an exception the error is shown and no step
                    // is added.
                    newpoint = new ObservablePoint(Math.Round(Dialog.Time, 0), Math.Round(Config.Conf.BaseTemp(Dialog.Temp), 0));
                } catch (Exception ex)
                {
                    MessageDialog.ShowError(ex.ToString());
                    return;
                }

                _AddStep(newpoint);
            }
        }
    }
}
