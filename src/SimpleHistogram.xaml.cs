/*
 * Drives a WPF histogram editor: for each user-defined break in the SimpleHistogramVM it draws an
 * invisible, draggable Thumb plus a visible Line on chartAreaCanvas, and it keeps those markers,
 * the interval data grid and the view model's UserDefinedBreakIntervals collection in step. It
 * also handles the two cut-off limit thumbs, a throttled hover readout of nearby bins, the zoom
 * and reset buttons, and validation of edited limits. Pixel positions come from
 * HistogramPointsManager, so markers can only be placed once the canvas has a nonzero ActualWidth.
 * RefreshHistogramDrawing waits for that, pushes the canvas size into the view model, subscribes
 * to its events and rebuilds the markers; it runs on DataContext, size and tab changes. Each Thumb
 * holds its row in DataContext and its Line in Tag, and removal paths reach the line through Tag.
 * Grid edits take two steps: CellEditEnding validates and records the touched rows, and the next
 * CurrentCellChanged recalculates their counts and redraws.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using TeltaTro.RasterEngine.Models;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.ViewModels;
using Line = System.Windows.Shapes.Line;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Interaction logic for SimpleHistogram.xaml
    /// </summary>
    public partial class SimpleHistogram : DataTemplateEditorControlBase
    {
        #region Private Members

        /// <summary>
        /// Cached view model. Many handlers reassign it from DataContext before use, but the drag,
        /// right-click, validator and grid handlers use whatever was cached last, so it stays null
        /// until RefreshHistogramDrawing or one of those handlers has run with a SimpleHistogramVM
        /// DataContext.
        /// </summary>
        private SimpleHistogramVM viewModel;
        /// <summary>
        /// Time of the last hover readout. chartArea_MouseMove samples bins only when more than 100
        /// ms have passed since this time, which limits the readout to about ten updates a second.
        /// </summary>
        private DateTime prevTime;
        /// <summary>
        /// Upper bound on break markers: when the interval collection holds more than 2000 rows,
        /// AddThumbToHistogram draws none and shows NoDraw instead.
        /// </summary>
        private const int MaxThumbCount = 2000;
        /// <summary>
        /// Gray guide line created at the marker's starting x when a break drag begins. Only the
        /// marker's own Tag line moves during the drag, so this line marks where the drag began; it
        /// is removed when the drag completes and on double-click deletion.
        /// </summary>
        private Line _movedLine;
        /// <summary>
        /// Canvas x of the lower cut-off thumb. ThumbLowerLimit_OnDragStarted seeds it from the
        /// current lower limit; each DragDelta change is then added to it, clamped to
        /// 0..ActualWidth.
        /// </summary>
        private double _lowerCutOffPosition;
        /// <summary>
        /// Canvas x of the upper cut-off thumb, seeded in ThumbUpperLimit_OnDragStarted and moved
        /// the same way as the lower position.
        /// </summary>
        private double _upperCutOffPosition;
        /// <summary>
        /// Row whose cell edit was accepted in SHIntervalDataGrid_OnCellEditEnding. It is kept
        /// until the next current-cell change so that its count and percent can be recalculated
        /// after the edit is committed.
        /// </summary>
        private BreakTableDisplayFields _currentRow;
        /// <summary>
        /// Neighbouring row changed by the same edit: the previous row when a lower limit was
        /// edited, the next row when an upper limit was edited, or null at either end of the table.
        /// </summary>
        private BreakTableDisplayFields _previousRow;
        /// <summary>
        /// Set while an accepted edit is waiting for recalculation.
        /// SHIntervalDataGrid_OnCurrentCellChanged does its work only while this is true, then
        /// clears it together with both rows.
        /// </summary>
        private bool CellEditing;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the SimpleHistogram class.
        /// </summary>
        public SimpleHistogram()
        {
            // Must run first, because it creates the named elements, such as chartAreaCanvas, that
            // the lines below and all the handlers use.
            InitializeComponent();
            Mouse.Capture(chartAreaCanvas);
            // handle the mouse events in simple histogram so that we can display the histogram window details.
            chartAreaCanvas.MouseEnter -= chartArea_MouseEnter;
            chartAreaCanvas.MouseEnter += chartArea_MouseEnter;
            // Moving over the canvas fills the view model's ColorPointValues with the bins under
            // the pointer. Leaving the canvas does nothing, so ColorPointsGrid, which is shown on
            // enter, stays visible.
            chartAreaCanvas.MouseMove += chartArea_MouseMove;
            chartAreaCanvas.MouseLeave += chartArea_MouseLeave;

            // A left double-click on the canvas adds a break at the clicked bin.
            chartAreaCanvas.MouseDown += chartAreaCanvas_MouseDown;

            DataContextChanged -= DataContextChangedHandler;
            // A new DataContext detaches the handlers from the old view model and redraws for the
            // new one.
            DataContextChanged += DataContextChangedHandler;

            chartAreaCanvas.SizeChanged -= SizeChangedHandler;
            // Marker positions are in pixels, so every canvas resize rebuilds them through
            // RefreshHistogramDrawing.
            chartAreaCanvas.SizeChanged += SizeChangedHandler;

            // The throttle clock starts here, so pointer moves in the first 100 ms after
            // construction produce no readout.
            prevTime = DateTime.Now;
        }

        /// <summary>
        /// All three handlers must be unsubscribed, or the old view model would keep calling into
        /// this control, for example adding markers for its collection changes.
        /// RefreshHistogramDrawing attaches nothing while the canvas has no width, so on a control
        /// not yet laid out the new subscriptions wait for the first SizeChanged.
        /// </summary>
        private void DataContextChangedHandler(object sender, DependencyPropertyChangedEventArgs e)
        {
            // detach from the previous view model; RefreshHistogramDrawing attaches to the new one
            var oldViewModel = e.OldValue as SimpleHistogramVM;
            if (oldViewModel != null)
            {
                oldViewModel.EnableDisableValidators -= ConfigureValidators;
                oldViewModel.UserDefinedBreakIntervals.CollectionChanged -= UserDefinedBreakIntervals_CollectionChanged;
                oldViewModel.PropertyChanged -= viewModel_PropertyChanged;
            }
            RefreshHistogramDrawing();
        }

        #endregion

        private void toggleZoomIn(object sender, RoutedEventArgs e)
        {
            // Re-reads the view model and asks it to apply the clip limits. The icon then switches
            // to the zoom-out image, so the toggle shows the action its next click will take.
            viewModel = DataContext as SimpleHistogramVM;
            viewModel.ApplyClipLimits(true);
            Image.Source = new BitmapImage(new Uri("Resource\\zoom_out_16x16.png", UriKind.Relative));
        }

        /// <summary>
        /// Returns the histogram to its full limits. The zoom toggle is unchecked first, then the
        /// view model resets. Both buttons stay disabled until a change to the break collection or
        /// to the histogram min/max text enables them again.
        /// </summary>
        private void OnResetClick(object sender, RoutedEventArgs e)
        {
            viewModel = DataContext as SimpleHistogramVM;
            btnZoom.IsChecked = false;
            viewModel.ResetLimits();
            btnReset.IsEnabled = false;
            btnZoom.IsEnabled = false;
        }

        /// <summary>
        /// Counterpart of toggleZoomIn: passes false to ApplyClipLimits and restores the zoom-in
        /// icon.
        /// </summary>
        private void toggleZoomOut(object sender, RoutedEventArgs e)
        {
            viewModel = DataContext as SimpleHistogramVM;
            viewModel.ApplyClipLimits(false);
            Image.Source = new BitmapImage(new Uri("Resource\\zoom_in_16x16.png", UriKind.Relative));
        }

        private void SizeChangedHandler(object sender, SizeChangedEventArgs e)
        {
            RefreshHistogramDrawing();
        }

        /// <summary>
        /// Mirrors changes of UserDefinedBreakIntervals onto the canvas for two actions only. Reset
        /// removes every break marker. Add draws markers for the new rows when user-defined breaks
        /// are visible and the canvas is laid out. Remove, Replace and Move change nothing on the
        /// canvas here, so any code that removes a row also removes its thumb and line itself.
        /// </summary>
        private void UserDefinedBreakIntervals_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (viewModel != null)
            {
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    RemoveAllUserDefinedThumbs();
                }
                else if (e.Action == NotifyCollectionChangedAction.Add &&
                    viewModel.UserDefinedVisibility == System.Windows.Visibility.Visible &&
                    chartAreaCanvas.ActualWidth > 0)
                {
                    foreach (BreakTableDisplayFields item in e.NewItems)
                    {
                        AddThumbToHistogram(item);
                    }
                }
            }
            // Any collection change re-enables the zoom and reset buttons that OnResetClick
            // disabled, whatever the action and even when no view model is cached.
            btnReset.IsEnabled = true;
            btnZoom.IsEnabled = true;
        }

        /// <summary>
        /// Shared hover handler for a marker's Thumb and its Line. From a Thumb the line is found
        /// through Tag, so hovering either part highlights the same line. thumb_MouseLeave undoes
        /// the dark blue, 3-pixel stroke.
        /// </summary>
        private void thumb_MouseEnter(object sender, MouseEventArgs e)
        {
            Line currentLine = null;

            if (sender is Thumb)
            {
                currentLine = (sender as Thumb).Tag as Line;
            }
            else if (sender is Line)
            {
                currentLine = sender as Line;
            }

            if (currentLine != null)
            {
                currentLine.Stroke = new SolidColorBrush(Colors.DarkBlue);
                currentLine.StrokeThickness = 3;
            }
        }

        /// <summary>
        /// Restores the stroke to the Blue, 1-pixel values that AddThumbToHistogram gives a new
        /// line; the two places must stay in step.
        /// </summary>
        private void thumb_MouseLeave(object sender, MouseEventArgs e)
        {
            Line currentLine = null;

            if (sender is Thumb)
            {
                currentLine = (sender as Thumb).Tag as Line;
            }
            else if (sender is Line)
            {
                currentLine = sender as Line;
            }

            if (currentLine != null)
            {
                currentLine.Stroke = new SolidColorBrush(Colors.Blue);
                currentLine.StrokeThickness = 1;
            }
        }

        private void thumb_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The thumb's DataContext is the BreakTableDisplayFields row it marks, so the colour
            // picker opens for that break. This handler uses the cached view model.
            Thumb thumb = (Thumb) sender;
            viewModel.ShowColorPicker(thumb.DataContext);
        }

        private void thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Each DragDelta moves the marker by its horizontal change. MoveBreaks also clamps the
            // move and writes the new bin values into the row.
            MoveBreaks(sender, e.HorizontalChange);
        }

        private void thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            try
            {
                Thumb currentThumb = (Thumb) sender;

                // A thumb that is no longer on the canvas, for instance one removed by a redraw,
                // gets no guide line.
                if (!chartAreaCanvas.Children.Contains(currentThumb))
                    return;

                BreakTableDisplayFields currentItem = currentThumb.DataContext as BreakTableDisplayFields;

                if (currentItem != null)
                {
                    // x-coordinate is pixels of the thumb, not the value of the interval
                    double xCoordinate = HistogramPointsManager.GetXCoordinate(currentItem.Value,
                        BreakType.Value);
                    // The guide line spans the same height as a marker line, from y = 20 to the
                    // canvas bottom, at the pixel x of the row's data Value. It stays fixed while
                    // the marker moves.
                    _movedLine = new Line();
                    _movedLine.Y2 = chartAreaCanvas.ActualHeight;
                    _movedLine.Y1 = 20;
                    _movedLine.X1 = xCoordinate;
                    _movedLine.X2 = xCoordinate;
                    _movedLine.Stroke = new SolidColorBrush(Colors.DarkGray);
                    _movedLine.StrokeThickness = 1;
                    chartAreaCanvas.Children.Add(_movedLine);

                    if (viewModel != null)
                    {
                        // Raised for the whole drag and lowered again in thumb_DragCompleted.
                        viewModel.IsContinuousChange = true;
                    }
                }
            }
            catch (Exception exc)
            {
                LogUtil.WriteLog(exc);
            }
        }

        private void thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            try
            {
                // Removes the guide line added in thumb_DragStarted.
                if (_movedLine != null)
                {
                    chartAreaCanvas.Children.Remove(_movedLine);
                }
                if (viewModel != null)
                {
                    // Ends the flag raised in thumb_DragStarted before the break table is rebuilt
                    // below.
                    viewModel.IsContinuousChange = false;

                    // to update the values of ObservableCollection in viewmodel after dragging a thumb
                    MoveBreaks(sender, 0);
                    // MoveBreaks with zero change skips both cut-off checks and only snaps the row
                    // to the bin under its current x. The table is then rebuilt from all
                    // IntervalValue entries sorted ascending, with the first row's
                    // MinIntervalValue in front, so a thumb dragged past a neighbour is reordered.
                    // Example: minimum 0 and breaks 10, 30, 50, with 30 dragged to 60, give 10,
                    // 60, 50; sorted this is 10, 50, 60, and the list passed on is 0, 10, 50, 60.
                    double[] valueArray = viewModel.UserDefinedBreakIntervals.Select(item => (item.IntervalValue) ).ToArray();
                    Array.Sort(valueArray);
                    List<double> valueList = valueArray.ToList();
                    double minValue = viewModel.UserDefinedBreakIntervals[0].MinIntervalValue;
                    valueList.Insert(0, minValue);
                    viewModel.SetBreakDisplayFields(valueList,false);
                }
            }
            catch (Exception exc)
            {
                LogUtil.WriteLog(exc);
            }
        }

        /// <summary>
        /// Moves one break marker by horizontalChange pixels. Each call recomputes the start x from
        /// the row's data Value and clamps the target to 0..ActualWidth; the bin under the target
        /// supplies the new Value, Percentage and Percentile. A move toward a cut-off limit is
        /// refused, leaving both row and marker untouched, once the marker would come within 3
        /// pixels of that limit. The 3 pixels are half the 6-pixel thumb width.
        /// </summary>
        private void MoveBreaks(object sender, double horizontalChange)
        {
            try
            {
                Thumb currentThumb = (Thumb) sender;
                BreakTableDisplayFields currentItem = currentThumb.DataContext as BreakTableDisplayFields;

                if (currentItem != null)
                {
                    // x-coordinate is pixels of the thumb, not the value of the interval
                    double xCoordinate = HistogramPointsManager.GetXCoordinate(currentItem.Value,
                        BreakType.Value);

                    // lower limit
                    if (xCoordinate + horizontalChange <= 0)
                    {
                        // If x plus the change is at or below 0, the marker is pinned to the left
                        // edge.
                        xCoordinate = 0;
                    }
                        // upper limit
                    else if (xCoordinate + horizontalChange >= chartAreaCanvas.ActualWidth)
                    {
                        // Clamping replaces the position instead of adding to it. With width 400,
                        // x = 390 and a change of +20, the marker lands at 400, not 410.
                        xCoordinate = chartAreaCanvas.ActualWidth;
                    }
                    else
                    {
                        xCoordinate += horizontalChange;
                    }

                    // to get bottomvalue of selected x coordinate
                    HistogramBinPoint histogramBinPoint = HistogramPointsManager.GetBinPoint(xCoordinate);

                    //limit the dragging of thumb between the cutoff range
                    if (horizontalChange < 0)
                    {
                        // When moving left, the lower cut-off limit is converted to pixels using
                        // the selected cut-off type, and the move is dropped once x - 3 would
                        // reach it. Example: cut-off at pixel 50 and a new x of 52 give 52 - 3 =
                        // 49, which is at or below 50, so nothing changes.
                        double cutoffLower =
                            HistogramPointsManager.GetXCoordinate(viewModel.ColorTableViewModel.BandpassCutOffLowerLimit,
                                (BreakType) viewModel.ColorTableViewModel.UserDefinedBreakCutOffType.SelectedValue
                                    .Value);
                        if ((xCoordinate - 3) <= cutoffLower)
                            return;
                    }
                    else if (horizontalChange > 0)
                    {
                        // Moving right mirrors the check against the upper cut-off: the move is
                        // dropped once x + 3 would reach it. A zero change skips both checks.
                        double cutoffUpper =
                            HistogramPointsManager.GetXCoordinate(viewModel.ColorTableViewModel.BandpassCutOffUpperLimit,
                                (BreakType) viewModel.ColorTableViewModel.UserDefinedBreakCutOffType.SelectedValue
                                    .Value);
                        if ((xCoordinate + 3) >= cutoffUpper)
                            return;
                    }

                    // assign the upper limit and lower limit
                    currentItem.Value = histogramBinPoint.Bottomvalue;
                    // Value has just been set to the bin's bottom value, and the next call
                    // recomputes its start x from that Value. The marker's logical position is
                    // therefore snapped to bin bottoms, while its drawn x is not.
                    currentItem.Percentage = histogramBinPoint.Percentage;
                    currentItem.Percentile = histogramBinPoint.Percentile;

                    // Based on UserDefined Break cut offs, intervalvalue will take
                    // data value,percentage or percentile to send info to corresponding bin and update
                    if (BreakType.Percentage == (BreakType) viewModel.ColorTableViewModel.UserDefinedBreakCutOffType.SelectedValue.Value)
                        currentItem.IntervalValue = currentItem.Percentage;
                    else if ((BreakType) viewModel.ColorTableViewModel.UserDefinedBreakCutOffType.SelectedValue.Value ==
                             BreakType.Value)
                        currentItem.IntervalValue = currentItem.Value;
                    else if (BreakType.Percentile == (BreakType) viewModel.ColorTableViewModel.UserDefinedBreakCutOffType.SelectedValue.Value)
                        currentItem.IntervalValue = currentItem.Percentile;

                    // moving the thumb
                    Canvas.SetLeft(currentThumb, xCoordinate - 3);

                    // moving the midline
                    Line thumbline = currentThumb.Tag as Line;
                    // The line is centred on x while the thumb's left edge sits at x - 3. Every
                    // thumb's Tag must hold its line for this step to work.
                    thumbline.X1 = xCoordinate;
                    thumbline.X2 = xCoordinate;
                }
            }
            catch (Exception exc)
            {
                LogUtil.WriteLog(exc);
            }
        }

        /// <summary>
        /// Deletes the break whose marker was double-clicked. Unless it is the last row, the
        /// following row absorbs it: that row's MinIntervalValue becomes the deleted row's minimum,
        /// and the count and percent of both rows are summed. Example: rows 0-10 with count 5 and
        /// 10-20 with count 7; deleting the first leaves one row 0-20 with count 12. The collection
        /// handler ignores removals, so the thumb, its line and any guide line are taken off the
        /// canvas here.
        /// </summary>
        private void thumb_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                #region User Defined

                Thumb currentThumb = (Thumb) sender;
                BreakTableDisplayFields currentItem = currentThumb.DataContext as BreakTableDisplayFields;
                viewModel = DataContext as SimpleHistogramVM;

                if (viewModel != null)
                {
                    int index = viewModel.UserDefinedBreakIntervals.IndexOf(currentItem);
                    if (index < viewModel.UserDefinedBreakIntervals.Count - 1)
                    {
                        viewModel.UserDefinedBreakIntervals[index + 1].MinIntervalValue =
                            viewModel.UserDefinedBreakIntervals[index].MinIntervalValue;

                        viewModel.UserDefinedBreakIntervals[index + 1].SetCountAndPercent(
                            viewModel.UserDefinedBreakIntervals[index + 1].Count + currentItem.Count,
                            viewModel.UserDefinedBreakIntervals[index + 1].Percent + currentItem.Percent);
                    }
                    viewModel.UserDefinedBreakIntervals.Remove(currentItem);
                    Line thumbline = currentThumb.Tag as Line;
                    chartAreaCanvas.Children.Remove(thumbline);
                    chartAreaCanvas.Children.Remove(currentThumb);
                    if (_movedLine != null)
                    {
                        chartAreaCanvas.Children.Remove(_movedLine);
                    }

                    viewModel.ColorTableViewModel.ChangeIntervalInput();
                    // Interval input and histogram are refreshed, in that order, after the canvas
                    // clean-up.
                    viewModel.DrawHistogram(false, true, false);
                }

                #endregion
            }
            catch (Exception exc)
            {
                LogUtil.WriteLog(exc);
            }
        }

        /// <summary>
        /// Reacts to three view model property names, matched as strings, so a renamed property no
        /// longer reaches its case. All other names are ignored.
        /// </summary>
        private void viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "CanBandPassApplied":
                    // linelinearStretch is positioned only when DataTransformVm's SelectedIndex is
                    // 0. With band pass applied, it runs from the left of the min-limit thumb at y
                    // = 0 to the left of the max-limit thumb at the canvas bottom; without band
                    // pass, it spans the full canvas width.
                    if (viewModel.ColorTableViewModel.DataTransformVm.SelectedIndex == 0)
                    {
                        if (viewModel.CanBandPassApplied)
                        {
                            linelinearStretch.X1 = Canvas.GetLeft(thumbMinLimit);
                            linelinearStretch.X2 = Canvas.GetLeft(thumbMaxLimit);
                            linelinearStretch.Y1 = 0;
                            linelinearStretch.Y2 = chartAreaCanvas.ActualHeight;
                        }
                        else
                        {
                            linelinearStretch.X1 = 0;
                            linelinearStretch.X2 = chartAreaCanvas.ActualWidth;
                            linelinearStretch.Y1 = 0;
                            linelinearStretch.Y2 = chartAreaCanvas.ActualHeight;
                        }
                    }
                    break;
                case "DataTransformVm":
                    // The user-defined transform draws a marker for each interval without first
                    // clearing the existing ones. Any other transform removes all break markers
                    // and leaves the two limit thumbs.
                    if (viewModel.ColorTableViewModel.DataTransformVm.SelectedValue.Value == (int) DataTransform.UserDefined)
                    {
                        AddThumbToHistogram(viewModel.UserDefinedBreakIntervals);
                    }
                    else
                    {
                        RemoveAllUserDefinedThumbs();
                    }
                    break;
                case "RecentInputFileUpload":
                    // Re-applies the validator limits from the view model whenever this property
                    // is announced.
                    ConfigureValidators(viewModel);
                    break;
            }
        }

        /// <summary>
        /// Fills the hover readout. At most once per 100 ms it samples the five pixel columns from
        /// x - 2 to x + 2 and adds one ColorPointValue, numbered from 1, for each column that falls
        /// in a bin. Neighbouring columns can fall in the same bin, so a wide bin can appear
        /// several times. Nothing is replaced when the pointer's own column has no bin.
        /// </summary>
        private void chartArea_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if ((DateTime.Now - prevTime).TotalMilliseconds > 100)
                {
                    Point currentLocation = e.GetPosition(chartAreaCanvas);
                    UInt16 serialCounter = 1;

                    viewModel = DataContext as SimpleHistogramVM;
                    if (HistogramPointsManager.HistogramBinPoints != null &&
                        HistogramPointsManager.GetBinPoint(currentLocation.X) != null)
                    {
                        List<ColorPointValue> valueCollection = new List<ColorPointValue>();

                        for (double x = currentLocation.X - 2; x <= currentLocation.X + 2; x++)
                        {
                            HistogramBinPoint hbp = HistogramPointsManager.GetBinPoint(x);

                            if (hbp != null)
                            {
                                // The custom format "#.00" always prints two decimals but no
                                // leading zero below 1, so 0.5 shows as .50 and 0 shows as .00.
                                valueCollection.Add(new ColorPointValue
                                {
                                    Serial = serialCounter++,
                                    Value = hbp.Value.ToString("#.00"),
                                    Percentage = hbp.Percentage.ToString("#.00"),
                                    Percentile = hbp.Percentile.ToString("#.00"),
                                    Count = Convert.ToUInt64(hbp.DCount).ToString(),
                                    ColorValue = viewModel.GetColorForBinPoint(hbp)
                                });
                            }
                        }

                        // A new list is assigned each time instead of editing the old one, which
                        // replaces the whole readout.
                        viewModel.ColorPointValues = valueCollection;
                    }

                    prevTime = DateTime.Now;
                }
            }
            catch (Exception exc)
            {
                LogUtil.WriteLog(exc);
            }
        }

        /// <summary>
        /// Drags the lower cut-off thumb. Each change is added to the stored position, which is
        /// clamped to 0..ActualWidth. A move to the right is refused within 3 pixels of the upper
        /// cut-off, and the stored position is rolled back so it still matches the thumb. Example:
        /// upper cut-off at pixel 300, lower thumb at 296, change +2: 298 + 3 is at least 300, so
        /// the thumb stays at 296. Moving left is bounded only by 0. ThumbLimit_OnDragCompleted
        /// tells the view model the result.
        /// </summary>
        private void OnLowerCutoffLimitDragDeltaUserDef(object sender, DragDeltaEventArgs e)
        {
            var previousPosition = _lowerCutOffPosition;
            _lowerCutOffPosition += e.HorizontalChange;
            if (_lowerCutOffPosition > chartAreaCanvas.ActualWidth)
            {
                _lowerCutOffPosition = chartAreaCanvas.ActualWidth;
            }
            else if (_lowerCutOffPosition < 0)
            {
                _lowerCutOffPosition = 0;
            }

            if (e.HorizontalChange > 0)
            {
                double cutoffUpper =
                    HistogramPointsManager.GetXCoordinate(viewModel.ColorTableViewModel.BandpassCutOffUpperLimit,
                        (BreakType) viewModel.ColorTableViewModel.UserDefinedBreakCutOffType.SelectedValue.Value);
                if ((_lowerCutOffPosition + 3) >= cutoffUpper)
                {
                    // the thumb stays put, so its stored position must too
                    _lowerCutOffPosition = previousPosition;
                    return;
                }
            }
            Canvas.SetLeft(thumbMinLimit, _lowerCutOffPosition);
        }

        /// <summary>
        /// Mirror of the lower handler. A move to the left is refused within 3 pixels of the lower
        /// cut-off and the stored position is rolled back; a move to the right is bounded only by
        /// the canvas width.
        /// </summary>
        private void OnUpperCutoffLimitDragDeltaUserDef(object sender, DragDeltaEventArgs e)
        {
            var previousPosition = _upperCutOffPosition;
            _upperCutOffPosition += e.HorizontalChange;
            if (_upperCutOffPosition > chartAreaCanvas.ActualWidth)
            {
                _upperCutOffPosition = chartAreaCanvas.ActualWidth;
            }
            else if (_upperCutOffPosition < 0)
            {
                _upperCutOffPosition = 0;
            }

            if (e.HorizontalChange < 0)
            {
                double cutoffLower =
                    HistogramPointsManager.GetXCoordinate(viewModel.ColorTableViewModel.BandpassCutOffLowerLimit,
                        (BreakType) viewModel.ColorTableViewModel.UserDefinedBreakCutOffType.SelectedValue.Value);
                if ((_upperCutOffPosition - 3) <= cutoffLower)
                {
                    _upperCutOffPosition = previousPosition;
                    return;
                }
            }
            Canvas.SetLeft(thumbMaxLimit, _upperCutOffPosition);
        }

        private void chartArea_MouseLeave(object sender, MouseEventArgs e)
        {

        }

        private void chartArea_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ColorPointsGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// A left double-click adds a break at the bin under the pointer. This happens only while
        /// user-defined breaks are visible and the bin's coordinate in the selected cut-off type
        /// lies strictly between the bandpass cut-off limits. Whatever the type, the value added is
        /// the bin's data Value.
        /// </summary>
        private void chartAreaCanvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left && e.ClickCount == 2)
            {
                Point currentLocation = e.GetPosition(chartAreaCanvas);
                try
                {
                    #region User Defined

                    viewModel = DataContext as SimpleHistogramVM;
                    if (viewModel != null && viewModel.UserDefinedVisibility == Visibility.Visible)
                    {
                        if (HistogramPointsManager.HistogramBinPoints != null)
                        {
                            HistogramBinPoint histogramBinPoint = HistogramPointsManager.GetBinPoint(currentLocation.X);
                            if (histogramBinPoint != null)
                            {
                                BreakType dataType = (BreakType) viewModel.ColorTableViewModel.UserDefinedBreakCutOffType.SelectedValue.Value;

                                // Example: with Percentage selected and a bin at 42 percent, 42 is
                                // compared with the limits. With limits 10 and 90 the check
                                // passes, and the bin's data Value is added.
                                double currentXCoordinate = histogramBinPoint.Value;
                                if (dataType == BreakType.Percentage)
                                    currentXCoordinate = histogramBinPoint.Percentage;
                                else if (dataType == BreakType.Percentile)
                                    currentXCoordinate = histogramBinPoint.Percentile;

                                // The limits are compared as nullable values, so if either one is
                                // null the comparison is false and nothing is added.
                                if (currentXCoordinate > viewModel.BandpassCutOffLowerLimit &&
                                    currentXCoordinate < viewModel.BandpassCutOffUpperLimit)
                                {
                                    viewModel.AddValueToBreakTable(histogramBinPoint.Value);
                                    viewModel.ColorTableViewModel.ChangeIntervalInput();
                                }
                            }
                        }
                    }

                    #endregion
                }
                catch (Exception ex)
                {
                    LogUtil.WriteLog(ex);
                }
            }
        }

        /// <summary>
        /// Passes straight through to the cached view model, so it works only after a view model
        /// has been cached.
        /// </summary>
        public ColorLookup ColorLookupTable
        {
            get { return viewModel.ColorLookupTable; }
            set { viewModel.ColorLookupTable = value; }
        }

        /// <summary>
        /// Refresh Histogram drawing after resize
        /// </summary>
        private void RefreshHistogramDrawing()
        {
            // Re-reads the view model and does nothing until one exists and the canvas has a
            // nonzero width. The SizeChanged and tab-selection handlers call this method again
            // later.
            viewModel = DataContext as SimpleHistogramVM;
            if (viewModel != null && chartAreaCanvas.ActualWidth > 0)
            {
                //detatch the EnableDisableValidators function if it has already been set 
                viewModel.EnableDisableValidators -= ConfigureValidators;
                //reattach to view model
                viewModel.EnableDisableValidators += ConfigureValidators; 

                // set the canvas dimensions to compute pixelvalue 
                viewModel.HistogramWidth = chartAreaCanvas.ActualWidth;
                viewModel.HistogramHeight = chartAreaCanvas.ActualHeight;
                // Width and height are set before Invalidate, so the redraw uses the current
                // canvas size.
                viewModel.Invalidate();

                // Each handler is removed before it is added, so repeated refreshes leave exactly
                // one subscription per event.
                viewModel.UserDefinedBreakIntervals.CollectionChanged -= UserDefinedBreakIntervals_CollectionChanged;
                viewModel.UserDefinedBreakIntervals.CollectionChanged += UserDefinedBreakIntervals_CollectionChanged;
                viewModel.PropertyChanged -= viewModel_PropertyChanged;
                viewModel.PropertyChanged += viewModel_PropertyChanged;

                // clear the thumbs and midlines to draw again. Since invalidate() doesnt have this functionality. 
                if (viewModel.UserDefinedVisibility == Visibility.Visible &&
                    viewModel.UserDefinedBreakIntervals.Count > 0)
                {
                    // Thumbs are collected first and removed in a second loop, because removing
                    // from Children while enumerating it throws. The two limit thumbs are
                    // excluded. When user-defined breaks are hidden or there are no rows, earlier
                    // markers stay on the canvas.
                    var thumbColl = new List<Thumb>();
                    foreach (UIElement child in chartAreaCanvas.Children)
                    {
                        if (child is Thumb && !thumbMinLimit.Equals(child) &&
                            !thumbMaxLimit.Equals(child))
                        {
                            thumbColl.Add((Thumb) child);
                        }
                    }

                    foreach (Thumb item in thumbColl)
                    {
                        Line thumbline = item.Tag as Line;
                        chartAreaCanvas.Children.Remove(item);
                        chartAreaCanvas.Children.Remove(thumbline);
                    }

                    // Rebuilds the markers from the current rows at the new canvas size.
                    AddThumbToHistogram(viewModel.UserDefinedBreakIntervals);
                }
                // Initialize stats markers at 0,0 so that they don't remain in the wrong spot momentarily when we modify the image file.
                viewModel.StatsMeanX = 0;
                viewModel.StatsStddevNegOneX = 0;
                viewModel.StatsStddevNegTwoX = 0;
                viewModel.StatsStddevPosOneX = 0;
                viewModel.StatsStddevPosTwoX = 0;

                // Validators are reconfigured on every refresh, as well as on the view model's
                // EnableDisableValidators event.
                ConfigureValidators(viewModel);
            }
        }

        /// <summary>
        /// Sets up the validation rules from the view model passed in, which shadows the field. The
        /// min and max rules both get the range HistogramMin..HistogramMax and the bandpass break
        /// type, and they are enabled only when Stats is not null. MaxCountRule1 gets
        /// DefaultMaxCount.
        /// </summary>
        private void ConfigureValidators(SimpleHistogramVM viewModel)
        {
            MinRule.EnableValidate = viewModel.Stats != null;
            MaxRule.EnableValidate = viewModel.Stats != null;
            MinRule.MinValue = viewModel.HistogramMin;
            MinRule.MaxValue = viewModel.HistogramMax;
            MaxRule.MinValue = viewModel.HistogramMin;
            MaxRule.MaxValue = viewModel.HistogramMax;
            MinRule.BandpassBreakType = viewModel.BandPassBreakType;
            MaxRule.BandpassBreakType = viewModel.BandPassBreakType;
            MaxCountRule1.MaxCount = viewModel.DefaultMaxCount;
        }

        /// <summary>
        /// True only when both the min rule and the max rule are currently valid.
        /// </summary>
        private bool AreMinMaxLimitsValid()
        {
            return MinRule.IsValid && MaxRule.IsValid;
        }

        /// <summary>
        /// Removes every break marker, meaning each Thumb other than the two limit thumbs plus the
        /// Line held in its Tag. Other lines, such as linelinearStretch, stay in place. The
        /// two-pass pattern avoids changing Children while enumerating it.
        /// </summary>
        private void RemoveAllUserDefinedThumbs()
        {
            var thumbColl = new List<Thumb>();
            foreach (UIElement child in chartAreaCanvas.Children)
            {
                if (child is Thumb && !thumbMinLimit.Equals(child) &&
                    !thumbMaxLimit.Equals(child))
                {
                    thumbColl.Add((Thumb) child);
                }
            }

            foreach (Thumb item in thumbColl)
            {
                Line thumbline = item.Tag as Line;
                chartAreaCanvas.Children.Remove(item);
                chartAreaCanvas.Children.Remove(thumbline);
            }
        }

        /// <summary>
        /// Draws markers for a whole collection, but only when a view model is cached and the
        /// canvas is laid out. Existing markers are not removed here. More than MaxThumbCount rows
        /// draws nothing and shows NoDraw: 2001 rows give no markers, while 2000 give one per row,
        /// minus any the single-row overload skips.
        /// </summary>
        private void AddThumbToHistogram(ObservableCollection<BreakTableDisplayFields> breakTableFieldsCollection)
        {
            if (viewModel != null && chartAreaCanvas.ActualWidth > 0)
            {
                if (breakTableFieldsCollection.Count > MaxThumbCount)
                {
                    NoDraw.Visibility = Visibility.Visible;
                    return;
                }
                else
                {
                    NoDraw.Visibility = Visibility.Collapsed;
                }

                foreach (BreakTableDisplayFields item in breakTableFieldsCollection)
                {
                    AddThumbToHistogram(item);
                }
            }
        }

        /// <summary>
        /// Creates one marker: an invisible, 6-pixel-wide Thumb that takes drags and clicks, and a
        /// 1-pixel Blue Line that shows the break. Both span from y = 20 to the canvas bottom, at
        /// the pixel x of the row's IntervalValue in the selected cut-off type. Sizes are taken
        /// from the canvas at creation, so a resize needs a rebuild.
        /// </summary>
        private void AddThumbToHistogram(BreakTableDisplayFields brkTbl)
        {
            Double xCoordinate = 0.0;
            Double yCoordinate = 20;
            var intervalVal = brkTbl.IntervalValue;
            var dataType = (BreakType) viewModel.ColorTableViewModel.UserDefinedBreakCutOffType.SelectedValue.Value;
            // Below, IntervalValue is compared with the upper cut-off after both are rounded to 3
            // decimals. For example, 99.9996 and 100.0004 both count as 100.000, so that row gets
            // no marker.
            xCoordinate = HistogramPointsManager.GetXCoordinate(intervalVal, dataType);

            // do not create a thumb for the last value in ObvservableCollection since it is a extra value
            if (Math.Round(intervalVal, 3) ==
                Math.Round(viewModel.ColorTableViewModel.UserDefBandpassCutOffUpperLimit, 3))
                return;

            // add the thumb
            Thumb thumb = new Thumb
            {
                Cursor = Cursors.SizeWE,
                Height = chartAreaCanvas.ActualHeight - 20,
                Width = 6,
                Opacity = 0,
                DataContext = brkTbl
            };
            // The ZIndex of 2 is overwritten with 99 before the thumb is added. That keeps the
            // thumb above its line at 3, so the transparent thumb receives the mouse.
            thumb.SetValue(Panel.ZIndexProperty, 2);

            thumb.DragStarted -= thumb_DragStarted;
            thumb.DragStarted += thumb_DragStarted;

            thumb.DragDelta -= thumb_DragDelta;
            thumb.DragDelta += thumb_DragDelta;

            thumb.DragCompleted -= thumb_DragCompleted;
            thumb.DragCompleted += thumb_DragCompleted;

            // A double-click deletes the break, the right button opens its colour picker, and
            // hovering highlights the line.
            thumb.MouseDoubleClick += thumb_MouseDoubleClick;
            thumb.MouseRightButtonUp += thumb_MouseRightButtonUp;
            thumb.MouseEnter += thumb_MouseEnter;
            thumb.MouseLeave += thumb_MouseLeave;

            thumb.SetValue(Panel.ZIndexProperty, 99);
            chartAreaCanvas.Children.Add(thumb);

            Canvas.SetTop(thumb, yCoordinate);
            // Placing the left edge at x - 3 centres the 6-pixel thumb on the line; MoveBreaks
            // keeps the same offset.
            Canvas.SetLeft(thumb, xCoordinate - 3);

            // add the middle line
            Line line = new Line();
            line.Y2 = chartAreaCanvas.ActualHeight;
            line.Y1 = 20;
            line.X1 = xCoordinate;
            line.X2 = xCoordinate;
            line.Stroke = new SolidColorBrush(Colors.Blue);
            line.StrokeThickness = 1;
            line.SetValue(Panel.ZIndexProperty, 3);
            line.MouseEnter += thumb_MouseEnter;
            line.MouseLeave += thumb_MouseLeave;
            // MoveBreaks, the hover handlers and every removal path reach the line through this
            // link.
            thumb.Tag = line;
            chartAreaCanvas.Children.Add(line);
        }

        /// <summary>
        /// Adds a break row at the midpoint of two existing positions, but only when the colour
        /// table is valid and a raster file name is selected. With no rows, the midpoint of the two
        /// bandpass limits is used (0 and 100 give 50), and nothing is added if either limit is
        /// null. With one row, it is the midpoint of that row's MinIntervalValue and Value.
        /// Otherwise it is the midpoint between the selected row's Value and the next row's.
        /// </summary>
        private void AddRowButton_Click(object sender, RoutedEventArgs e)
        {
            if (viewModel != null)
            {
                if (viewModel.ColorTableViewModel.IsValid)
                {
                    // nothing can be added when there is no valid raster
                    if (string.IsNullOrEmpty(viewModel.ColorTableViewModel.RasterInputSelector.SelectedRaster?.FileName))
                    {
                        return;
                    }

                    if (viewModel.UserDefinedBreakIntervals.Count == 0)
                    {
                        if (viewModel.BandpassCutOffLowerLimit != null)
                        {
                            if (viewModel.BandpassCutOffUpperLimit != null)
                            {
                                viewModel.AddValueToBreakTable(
                                    (viewModel.BandpassCutOffLowerLimit.Value +
                                     viewModel.BandpassCutOffUpperLimit.Value)/2);
                            }
                        }
                    }
                    else if (viewModel.UserDefinedBreakIntervals.Count == 1)
                    {
                        if (viewModel.BandpassCutOffLowerLimit != null)
                        {
                            BreakTableDisplayFields item = viewModel.UserDefinedBreakIntervals[0];
                            double avg = (item.MinIntervalValue + item.Value)/2;
                            viewModel.AddValueToBreakTable(avg);
                        }
                    }
                    else
                    {
                        // With no selection, or with the last row selected, the last two rows are
                        // used: for 4 rows the pair is rows 2 and 3, and the grid selection moves
                        // to row 3. A selected row that is not last pairs with the row after it,
                        // so the next index always exists.
                        int selectedIndex = SHIntervalDataGrid.SelectedIndex;

                        // if no data grid row is selected or the selected row is last
                        if (selectedIndex == -1 || selectedIndex == viewModel.UserDefinedBreakIntervals.Count - 1)
                        {
                            selectedIndex = viewModel.UserDefinedBreakIntervals.Count - 2;
                            // after inserting the new value, selected row will be moved to last by using this, since rows will insert based on selected row
                            SHIntervalDataGrid.SelectedIndex = selectedIndex + 1;
                        }
                        else
                        {
                            // after inserting the new value, selected row will be moved to last by using this, since rows will insert based on selected row
                            SHIntervalDataGrid.SelectedIndex = selectedIndex;
                        }

                        BreakTableDisplayFields selectedItem = viewModel.UserDefinedBreakIntervals[selectedIndex];
                        BreakTableDisplayFields nextItem = viewModel.UserDefinedBreakIntervals[selectedIndex + 1];
                        // Data Values are averaged, not IntervalValue, so the new break sits
                        // halfway in data terms whatever cut-off type is selected.
                        double average = (selectedItem.Value + nextItem.Value)/2;
                        viewModel.AddValueToBreakTable(average);
                    }

                    // Interval input is refreshed in all three cases, including those that added
                    // nothing because a limit was null.
                    viewModel.ColorTableViewModel.ChangeIntervalInput();
                }
            }
        }

        private void DeleteRowButton_Click(object sender, RoutedEventArgs e)
        {
            DeleteSelectedRows();
        }

        /// <summary>
        /// Redraws when ParentTab's selected tab has the same name as Histogram and a view model is
        /// cached. RefreshHistogramDrawing still does nothing while the canvas has no width.
        /// </summary>
        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedTab = ParentTab.SelectedItem as TabItem;

            if ((selectedTab != null && selectedTab.Name == Histogram.Name) && viewModel!=null)
            {
                RefreshHistogramDrawing();
            }
        }

        /// <summary>
        /// Shared drag end for both limit thumbs. The view model is told about the new clip limits,
        /// and AssignColor, which was switched off when the drag began, is switched on again.
        /// </summary>
        private void ThumbLimit_OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (viewModel != null)
            {
                viewModel.OnUserDefinedClipLimitsChanged();
                viewModel.AssignColor = true;
            }
        }

        /// <summary>
        /// Seeds the stored lower position from the current lower limit's pixel x in the selected
        /// cut-off type. Each drag therefore starts from where the limit really is, not from where
        /// the last drag left the field.
        /// </summary>
        private void ThumbLowerLimit_OnDragStarted(object sender, DragStartedEventArgs e)
        {
            if (viewModel != null)
            {
                viewModel.AssignColor = false;
                _lowerCutOffPosition =
                    HistogramPointsManager.GetXCoordinate(viewModel.ColorTableViewModel.BandpassCutOffLowerLimit,
                        (BreakType) viewModel.ColorTableViewModel.UserDefinedBreakCutOffType.SelectedValue.Value);
            }
        }

        /// <summary>
        /// Same as the lower thumb, but for the upper limit.
        /// </summary>
        private void ThumbUpperLimit_OnDragStarted(object sender, DragStartedEventArgs e)
        {
            if (viewModel != null)
            {
                viewModel.AssignColor = false;
                _upperCutOffPosition =
                    HistogramPointsManager.GetXCoordinate(viewModel.ColorTableViewModel.BandpassCutOffUpperLimit,
                        (BreakType) viewModel.ColorTableViewModel.UserDefinedBreakCutOffType.SelectedValue.Value);
            }
        }

        private void SHIntervalDataGrid_OnKeyUp(object sender, KeyEventArgs e)
        {
            // Delete typed inside a cell's TextBox edits the text; only Delete pressed elsewhere
            // in the grid removes rows.
            if (e.Key == Key.Delete && !(e.OriginalSource is TextBox))
            {
                DeleteSelectedRows();
            }
        }

        /// <summary>
        /// Removes as many rows as were selected when it started, one per pass, each time taking
        /// the row at the grid's SelectedIndex, which is read again after every removal. A pass
        /// does nothing once SelectedIndex is -1. Afterwards the index of the last removed row is
        /// selected again, so the row that moved into its place becomes the selection, and focus
        /// returns to the grid.
        /// </summary>
        private void DeleteSelectedRows()
        {
            try
            {
                int selectedItemCount = SHIntervalDataGrid.SelectedItems.Count;
                int index = 0;
                for (int i = 0; i < selectedItemCount; i++)
                {
                    if (SHIntervalDataGrid.SelectedIndex != -1)
                    {
                        index = SHIntervalDataGrid.SelectedIndex;
                        BreakTableDisplayFields breakTableItem =
                            viewModel.UserDefinedBreakIntervals[SHIntervalDataGrid.SelectedIndex];
                        // The grid index is used directly on UserDefinedBreakIntervals, so grid
                        // rows must be in collection order.
                        RemoveBreaks(breakTableItem, index);
                    }
                }
                // Sets the previous selected cell index after deletion
                SHIntervalDataGrid.SelectedIndex = index;
                SHIntervalDataGrid.Focus();
                viewModel.ColorTableViewModel.ChangeIntervalInput();
            }
            catch (Exception ex)
            {
                LogUtil.WriteLog(ex);
            }
        }

        /// <summary>
        /// Removes one row and its marker. The marker is found by matching each thumb's DataContext
        /// against the row; it may not exist, for instance when AddThumbToHistogram skipped the
        /// row. A row that is not last is merged into the next row, as in thumb_MouseDoubleClick.
        /// The last row, unless it is the only one, is merged into the previous row, which takes
        /// over its IntervalValue. Example: with rows 0-10, 10-20 and 20-30, deleting index 2 makes
        /// row 1 span 10-30 with counts and percents summed.
        /// </summary>
        private void RemoveBreaks(BreakTableDisplayFields brkTbl, int index)
        {
            Thumb tmb = null;
            foreach (UIElement child in chartAreaCanvas.Children)
            {
                if (child is Thumb && !thumbMinLimit.Equals(child) &&
                    !thumbMaxLimit.Equals(child) && ((Thumb) child).DataContext.Equals(brkTbl))
                {
                    tmb = (Thumb) child;
                    break;
                }
            }

            if (index < viewModel.UserDefinedBreakIntervals.Count - 1)
            {
                // Change events for the next row are suspended while its MinIntervalValue and
                // counts are rewritten, and restored afterwards.
                viewModel.DisableBreakTableChangeEvents(viewModel.UserDefinedBreakIntervals[index + 1]);
                viewModel.UserDefinedBreakIntervals[index + 1].MinIntervalValue =
                    viewModel.UserDefinedBreakIntervals[index].MinIntervalValue;
                viewModel.UserDefinedBreakIntervals[index + 1].SetCountAndPercent(
                    viewModel.UserDefinedBreakIntervals[index + 1].Count + brkTbl.Count,
                    viewModel.UserDefinedBreakIntervals[index + 1].Percent + brkTbl.Percent);
                viewModel.EnableBreakTableChangeEvents(viewModel.UserDefinedBreakIntervals[index + 1]);
            }
            else if (index != 0 && index == viewModel.UserDefinedBreakIntervals.Count - 1)
            {
                viewModel.UserDefinedBreakIntervals[index - 1].IntervalValue = brkTbl.IntervalValue;
                viewModel.UserDefinedBreakIntervals[index - 1].SetCountAndPercent(
                    viewModel.UserDefinedBreakIntervals[index - 1].Count + brkTbl.Count,
                    viewModel.UserDefinedBreakIntervals[index - 1].Percent + brkTbl.Percent);
            }
            // The collection handler ignores removals, so the thumb and its line are removed just
            // below.
            viewModel.UserDefinedBreakIntervals.RemoveAt(index);

            if (tmb != null)
            {
                Line thumbline = tmb.Tag as Line;
                chartAreaCanvas.Children.Remove(thumbline);
                chartAreaCanvas.Children.Remove(tmb);
            }
        }

        /// <summary>
        /// Validates an edited limit before it is committed. DisplayIndex 0 is the lower limit and
        /// 1 the upper, so reordering grid columns changes which rule applies. Text that does not
        /// parse as a double is neither marked invalid nor recorded. An accepted edit also moves
        /// the neighbouring row's shared limit and records both rows for
        /// SHIntervalDataGrid_OnCurrentCellChanged.
        /// </summary>
        private void SHIntervalDataGrid_OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            try
            {
                double val;
                BreakTableDisplayFields item = e.Row.Item as BreakTableDisplayFields;
                if (item == null || viewModel == null)
                    return;
                var index = viewModel.UserDefinedBreakIntervals.IndexOf(item);

                // Errors are attached to the first binding expression of the row's BindingGroup,
                // whichever column was edited.
                BindingExpressionBase be = e.Row.BindingGroup.BindingExpressions[0];

                ValidationError greaterValueError = new ValidationError(
                    new DataErrorValidationRule(), be, "Error",
                    new Exception(UI.Resources.Strings.ResourceManager.GetString("Contour_Inerval_GreaterValue_validation")));

                ValidationError lesserValueError = new ValidationError(
                    new DataErrorValidationRule(), be, "Error",
                    new Exception(UI.Resources.Strings.ResourceManager.GetString("Contour_Inerval_LesserValue_validation")));


                // item lesser to check the validation for upper limit and lower limit of any middle cell
                // it may be null for firstitem, so its a nullable class
                BreakTableDisplayFields itemLesser = null;
                itemLesser = index > 0 ? viewModel.UserDefinedBreakIntervals[index - 1] : null;

                // item greater to check the validation for upper limit and lower limit of any middle cell
                // it may be null for lastitem, so its a nullable class
                BreakTableDisplayFields itemGreater = null;
                itemGreater = index < viewModel.UserDefinedBreakIntervals.Count - 1
                    ? viewModel.UserDefinedBreakIntervals[index + 1]
                    : null;

                TextBox txt = e.EditingElement as TextBox;
                if (txt != null)
                {
                    string txtValue = txt.Text;
                    // value of a lowerlimit changed
                    if (e.Column.DisplayIndex == 0)
                    {
                        // A lower limit is accepted when it is at least the previous row's
                        // MinIntervalValue and below this row's IntervalValue. Example: previous
                        // row 0-10 and this row 10-20; 5 is accepted, -1 gets the greater-value
                        // error, and 20 gets the lesser-value error.
                        if (double.TryParse(txtValue, out val))
                        {
                            bool validInput = true;
                            if (itemLesser != null)
                            {
                                if (val < itemLesser.MinIntervalValue)
                                {
                                    item.LowerLimitIsValid = false;
                                    Validation.MarkInvalid(be, greaterValueError);
                                    validInput = false;
                                }
                            }

                            if (val >= item.IntervalValue)
                            {
                                item.LowerLimitIsValid = false;
                                Validation.MarkInvalid(be, lesserValueError);
                                validInput = false;
                            }

                            // Only lower-limit edits update the colour table's IsValid; an
                            // upper-limit edit leaves it unchanged.
                            viewModel.ColorTableViewModel.IsValid = validInput;
                            BreakType dataType = (BreakType) viewModel.ColorTableViewModel.UserDefinedBreakCutOffType.SelectedValue.Value;
                            HistogramBinPoint bin = viewModel.GetBinPoint(val);

                            if (validInput)
                            {
                                Validation.ClearInvalid(be);
                                item.LowerLimitIsValid = true;

                                // The previous row's IntervalValue follows the new lower limit, so
                                // adjacent rows stay contiguous. Nothing is written for the first
                                // row or when the value already matches.
                                if (itemLesser != null && val != itemLesser.IntervalValue)
                                {
                                    // set the value of upper item of selected row to val
                                    itemLesser.IntervalValue = val;
                                    // Based on UserDefined Break cut offs, intervalvalue will take
                                    // data value,percentage or percentile to send info to corresponding bin and update
                                    if (dataType == BreakType.Value)
                                    {
                                        // For the Value type, the previous row's Value becomes the
                                        // top of the bin that holds val. For the percentage and
                                        // percentile types, it is the midpoint of that bin's data
                                        // range.
                                        itemLesser.Value = bin.TopValue;
                                    }
                                    else
                                    {
                                        itemLesser.Value = (bin.TopValue + bin.Bottomvalue) / 2;
                                    }
                                }

                                // Records the row and its previous neighbour for the count and
                                // percent recalculation on the next current-cell change.
                                _currentRow = item;
                                _previousRow = itemLesser;
                                CellEditing = true;
                            }
                        }
                    }
                    // value of a upperlimit changed
                    else if (e.Column.DisplayIndex == 1)
                    {
                        // An upper limit is accepted when it is above this row's MinIntervalValue
                        // and not above the next row's IntervalValue. Example: this row 10-20 and
                        // next row 20-30; 25 is accepted, 10 gets the greater-value error, and 31
                        // gets the lesser-value error. The last row is checked only against its
                        // own minimum.
                        if (double.TryParse(txtValue, out val))
                        {
                            bool validInput = true;

                            if (val <= item.MinIntervalValue)
                            {
                                item.UpperLimitIsValid = false;
                                Validation.MarkInvalid(be, greaterValueError);
                                validInput = false;
                            }

                            if (itemGreater != null)
                            {
                                if (val > itemGreater.IntervalValue)
                                {
                                    item.UpperLimitIsValid = false;
                                    Validation.MarkInvalid(be, lesserValueError);
                                    validInput = false;
                                }
                            }

                            BreakType dataType = (BreakType) viewModel.ColorTableViewModel.UserDefinedBreakCutOffType.SelectedValue.Value;
                            HistogramBinPoint bin = viewModel.GetBinPoint(val);

                            if (validInput)
                            {
                                Validation.ClearInvalid(be);
                                item.UpperLimitIsValid = true;
                                // When a next row exists and its minimum differs from val, this
                                // row's end and data Value are set and the next row's
                                // MinIntervalValue follows, keeping the rows contiguous.
                                if (itemGreater != null && val != itemGreater.MinIntervalValue)
                                {
                                    // setting IntervalValue to val and Value to datapoint value
                                    item.SetIntervalValue(val);

                                    // Based on UserDefined Break cut offs, intervalvalue will take
                                    // data value,percentage or percentile to send info to corresponding bin and update
                                    if (dataType == BreakType.Value)
                                    {
                                        // For the Value type the typed value itself becomes the
                                        // data Value, unlike the lower-limit branch, which uses
                                        // the bin top. The other types use the midpoint of the bin
                                        // that holds val.
                                        item.Value = val;
                                    }
                                    else
                                    {
                                        item.Value = (bin.TopValue + bin.Bottomvalue) / 2;
                                    }

                                    // set the value of lower item of next row to val
                                    itemGreater.MinIntervalValue = val;
                                }

                                // Pushes the edited cell to its source now, for the last row as
                                // well, instead of waiting for the grid to commit.
                                be.UpdateSource();
                                _currentRow = item;
                                _previousRow = itemGreater;
                                CellEditing = true;
                            }
                        }
                    }
                }

                // Raised after every edit that gets this far, valid or not, with the handler's own
                // name as the property name.
                viewModel.ColorTableViewModel.NotifyPropertyChanged(
                    "SHIntervalDataGrid_OnCellEditEnding");

            }
            catch (Exception ex)
            {
                LogUtil.WriteLog(ex);
            }
        }

        /// <summary>
        /// Calculate count and percent based on MinIntervalValue and IntervalValue for each row in the Table
        /// </summary>
        /// <param name="brkTbl"></param>
        private void CalculateCountAndPercent(BreakTableDisplayFields brkTbl)
        {
            // Counts the samples between a row's MinIntervalValue and IntervalValue from
            // cumulative bin counts. For each end, it finds the bin containing that end in the
            // selected cut-off type and takes the part of the bin's DCount lying below the end by
            // linear interpolation. The CumDCount of all earlier bins is added to that part. The
            // row count is the difference of the two sums, and percent is that count over
            // Stats.ValidSampleCount, times 100. Any exception is swallowed and the row is left
            // unchanged.
            if (viewModel != null && brkTbl != null)
            {
                try
                {
                    BreakType dataType = (BreakType) viewModel.ColorTableViewModel.UserDefinedBreakCutOffType.SelectedValue.Value;
                    HistogramBinPoint minvalueBin = null;
                    HistogramBinPoint maxvalueBin = null;
                    double minvalue = brkTbl.MinIntervalValue;
                    double maxvalue = brkTbl.IntervalValue;
                    UInt64 count1 = 0;
                    UInt64 count2 = 0;

                    if (BreakType.Percentage == dataType)
                    {
                        minvalueBin =
                            HistogramPointsManager.GetBinPointForPercentage(brkTbl.MinIntervalValue);
                        maxvalueBin = HistogramPointsManager.GetBinPointForPercentage(brkTbl.IntervalValue);

                        // Percentage type: the fraction of the bin below the end is measured
                        // between BottomPercentage and TopPercentage, then scaled by DCount and
                        // rounded half away from zero.
                        UInt64.TryParse(Math.Round(minvalueBin.DCount * ((minvalue - minvalueBin.BottomPercentage) /
                                                                         (minvalueBin.TopPercentage -
                                                                          minvalueBin.BottomPercentage)), 0,
                            MidpointRounding.AwayFromZero).ToString(), out count1);
                        UInt64.TryParse(Math.Round(maxvalueBin.DCount * ((maxvalue - maxvalueBin.BottomPercentage) /
                                                                         (maxvalueBin.TopPercentage -
                                                                          maxvalueBin.BottomPercentage)), 0,
                            MidpointRounding.AwayFromZero).ToString(), out count2);
                    }
                    else if (BreakType.Percentile == dataType)
                    {
                        minvalueBin = HistogramPointsManager.GetBinPointForPercentile(brkTbl.MinIntervalValue);
                        maxvalueBin = HistogramPointsManager.GetBinPointForPercentile(brkTbl.IntervalValue);

                        // Percentile type: the end is mapped into the bin's value range as
                        // Bottomvalue + end × (TopValue − Bottomvalue). The fraction computed from
                        // that reduces to the end itself, so count1 is DCount × MinIntervalValue,
                        // rounded. Example: DCount 40 and a minimum of 0.25 give 10.
                        double minnewvalue = minvalueBin.Bottomvalue +
                                             minvalue*(minvalueBin.TopValue - minvalueBin.Bottomvalue);
                        UInt64.TryParse(Math.Round(minvalueBin.DCount * ((minnewvalue - minvalueBin.Bottomvalue) /
                                                                         (minvalueBin.TopValue -
                                                                          minvalueBin.Bottomvalue)), 0,
                            MidpointRounding.AwayFromZero).ToString(), out count1);
                        double maxnewvalue = maxvalueBin.Bottomvalue +
                                             maxvalue*(maxvalueBin.TopValue - maxvalueBin.Bottomvalue);
                        UInt64.TryParse(Math.Round(maxvalueBin.DCount * ((maxnewvalue - maxvalueBin.Bottomvalue) /
                                                                         (maxvalueBin.TopValue -
                                                                          maxvalueBin.Bottomvalue)), 0,
                            MidpointRounding.AwayFromZero).ToString(), out count2);
                    }
                    else
                    {
                        minvalueBin = HistogramPointsManager.GetBinPointForValue(brkTbl.MinIntervalValue);
                        maxvalueBin = HistogramPointsManager.GetBinPointForValue(brkTbl.IntervalValue);

                        // Value type: the fraction is the end's position between the bin's
                        // Bottomvalue and TopValue. Example: bin 10-20 with DCount 20 and a
                        // minimum of 15 gives count1 = 10.
                        UInt64.TryParse(Math.Round(minvalueBin.DCount * ((minvalue - minvalueBin.Bottomvalue) /
                                                                         (minvalueBin.TopValue -
                                                                          minvalueBin.Bottomvalue)), 0,
                            MidpointRounding.AwayFromZero).ToString(), out count1);
                        UInt64.TryParse(Math.Round(maxvalueBin.DCount * ((maxvalue - maxvalueBin.Bottomvalue) /
                                                                         (maxvalueBin.TopValue -
                                                                          maxvalueBin.Bottomvalue)), 0,
                            MidpointRounding.AwayFromZero).ToString(), out count2);
                    }

                    UInt64 count = 0;
                    // The samples below an end are the bin's CumDCount − DCount plus the
                    // interpolated part. Example: a max bin with CumDCount 600, DCount 100 and
                    // count2 = 50 gives 550; a min bin with CumDCount 60, DCount 20 and count1 =
                    // 10 gives 50; count is 500. A negative difference does not parse as UInt64,
                    // so TryParse leaves count at 0.
                    UInt64.TryParse(Math.Round((maxvalueBin.CumDCount - maxvalueBin.DCount + count2) -
                                               (minvalueBin.CumDCount - minvalueBin.DCount + count1), 0,
                        MidpointRounding.AwayFromZero).ToString(), out count);
                    // Example: 500 out of 10000 valid samples gives 5 percent. The cast to double
                    // before dividing keeps the fraction.
                    double percent = ((double) count/viewModel.Stats.ValidSampleCount)*100;

                    brkTbl.SetCountAndPercent(count, percent);
                }
                catch (Exception)
                {
                }
            }
        }

        private void SHIntervalDataGrid_OnCurrentCellChanged(object sender, EventArgs e)
        {
            // To refresh Histogram after editing a cell in the table
            if (CellEditing)
            {
                // Uses the view model's count calculation for both recorded rows. _previousRow is
                // null when the edited row had no neighbour on that side.
                viewModel.CalculateCountAndPercent(_currentRow);
                viewModel.CalculateCountAndPercent(_previousRow);
                CellEditing = false;
                _currentRow = null;
                _previousRow = null;
                // The state is cleared before the redraw, so a further cell change does not repeat
                // the recalculation.
                viewModel.RefreshHistogram();
            }
        }

        /// <summary>
        /// Any text change in the min/max inputs, valid or not, re-enables zoom and reset.
        /// </summary>
        private void OnHistogramMinMaxChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            btnZoom.IsEnabled = true;
            btnReset.IsEnabled = true;
        }
    }
}
