/*
 * Draws the colour histogram chart and keeps eight draggable band-pass thumbs aligned with the
 * lower and upper limits held in a ColorHistogramVm found in the DataContext. Each thumb's
 * Canvas.Left is two-way bound through its own ChartPositionConverter: Convert maps a data value
 * to a chart pixel, and ConvertBack maps a dragged pixel back to a data value. Chart Offset, Zoom
 * and Size changes raise a change notification for IsInValidateBandPassPosition, which every thumb
 * binding listens to, so all thumbs are recomputed. The control also wires the view model's reset
 * and frequency-limit changes to the chart, and handles the toolbar buttons and the height-resize
 * grip.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Threading;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.Models;
using TeltaTro.RasterEngine.UI.ChartControl;
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Interaction logic for ColorHistogram.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    public partial class ColorHistogram : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Set on every DataContext change and cleared by the first TargetUpdated after it, so
        /// DrawHistogram runs once per new context, not on every target update.
        /// </summary>
        private bool _isBindingInitiated = false;

        #region constructors
        /// <summary>
        /// constructor
        /// </summary>
        public ColorHistogram()
        {
            InitializeComponent();
            // Bindings are created right after InitializeComponent because they need the named
            // thumbs and clrHistogram to exist.
            SetBandPassBindings();
            DataContextChanged += clrHistogram_DataContextChanged;
            // Deferred to Loaded priority so the offset is reapplied only after the control has
            // been laid out and the chart has a size.
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(UpdateOffset));
            clrHistogram.PropertyChanged += clrHistogram_PropertyChanged;
        }

        private void clrHistogram_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // These are the chart properties that change the value-to-pixel mapping, so each one
            // must move the thumbs.
            if (e.PropertyName.Equals("Offset") || e.PropertyName.Equals("Zoom") || e.PropertyName.Equals("Size"))
            {
                // Every thumb MultiBinding includes IsInValidateBandPassPosition, so this
                // notification re-runs each ChartPositionConverter.Convert against the chart's new
                // geometry.
                OnPropertyChanged("IsInValidateBandPassPosition");
            }
        }

        private void clrHistogram_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            _isBindingInitiated = true;
            // The previous view model no longer reaches this control.
            var oldColorVm = e.OldValue as ColorHistogramVm;
            if (oldColorVm != null)
            {
                oldColorVm.ResetColorHistogram = null;
                oldColorVm.PropertyChanged -= colorVm_PropertyChanged;
            }

            var colorVm = DataContext as ColorHistogramVm;

            if (colorVm != null)
            {
                // Gives the view model a callback it can invoke to clear the chart's data
                // collection.
                colorVm.ResetColorHistogram = ResetHistogram;
                // Removing before adding keeps a single subscription when the same view model
                // instance is assigned again.
                colorVm.PropertyChanged -= colorVm_PropertyChanged;
                colorVm.PropertyChanged += colorVm_PropertyChanged;
            }
        }

        private void colorVm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("FrequencyLimit"))
            {
                var colorHistogramVm = DataContext as ColorHistogramVm;
                // For example, with MaxFrequency 1000 and FrequencyLimit 250, the third argument
                // is 1000 / 250 = 4, and the point's Y is Height * 250 / 1000 * 2 = Height / 2.
                // The X zoom is passed through unchanged.
                clrHistogram.ZoomChart(new Point(clrHistogram.Width / 2, (clrHistogram.Height * colorHistogramVm.FrequencyLimit) / colorHistogramVm.MaxFrequency * 2), clrHistogram.Zoom.X, colorHistogramVm.MaxFrequency / colorHistogramVm.FrequencyLimit);
            }

            if (e.PropertyName.Equals("IsRedChannelVisible") || e.PropertyName.Equals("IsGreenChannelVisible") ||
                e.PropertyName.Equals("IsBlueChannelVisible"))
            {
                // Changing any single channel's visibility clears the select-all toggle, so it no
                // longer claims that every series is selected.
                btnSelectDataSeries.IsChecked = false;
            }
        }


        private void ResetHistogram()
        {
            clrHistogram.DataCollection.Clear();
        }

        #endregion

        #region Event Handlers

        private void ClrHistogram_OnTargetUpdated(object sender, DataTransferEventArgs e)
        {
            var colorVm = DataContext as ColorHistogramVm;

            // Need to recalculate position of thumbs when binding initiates or reset happens.
            if (_isBindingInitiated)
            {
               if (colorVm != null)
               {
                   _isBindingInitiated = false;
                   // The flag is cleared before drawing, so later target updates under the same
                   // context skip this call.
                   colorVm.DrawHistogram();
               }
            }
        }

        private void Thumb_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            var thumb = e.Source as Thumb;
            var colorVm = DataContext as ColorHistogramVm;

            if ((thumb != null) && (colorVm != null))
            {
                double newX;
                // Canvas.Left is NaN until it has been set, so the first delta is then taken as an
                // absolute position from the canvas's left edge.
                if (!double.IsNaN((double) thumb.GetValue(Canvas.LeftProperty)))
                {
                    newX = (double) thumb.GetValue(Canvas.LeftProperty) + e.HorizontalChange;
                }
                else
                {
                    newX = e.HorizontalChange;
                }

                newX = ValidateThumbBoundaryPosition(thumb, newX);
                // Writing to the two-way-bound Canvas.Left sends the new pixel through
                // ChartPositionConverter.ConvertBack into the view model's limit.
                thumb.SetValue(Canvas.LeftProperty, newX);
            }
        }

        /// <summary>
        /// Keeps each min thumb at or left of its max partner, and each max thumb at or right of
        /// its min partner. For example, dragging thbRedMinLimit to 250 while thbRedMaxLimit sits
        /// at 200 returns 200. If the partner's Left is NaN, both comparisons are false and the
        /// value passes unchanged. Any other thumb name also returns the value unchanged.
        /// </summary>
        private double ValidateThumbBoundaryPosition(Thumb thumb, double value)
        {
            switch (thumb.Name)
            {
                case "thbAllChannelMinLimit":
                    if (value > (double) thbAllChannelMaxLimit.GetValue(Canvas.LeftProperty))
                    {
                        value = (double) thbAllChannelMaxLimit.GetValue(Canvas.LeftProperty);
                    }
                    break;
                case "thbAllChannelMaxLimit":
                    if (value < (double) thbAllChannelMinLimit.GetValue(Canvas.LeftProperty))
                    {
                        value = (double) thbAllChannelMinLimit.GetValue(Canvas.LeftProperty);
                    }
                    break;
                case "thbRedMinLimit":
                    if (value > (double) thbRedMaxLimit.GetValue(Canvas.LeftProperty))
                    {
                        value = (double) thbRedMaxLimit.GetValue(Canvas.LeftProperty);
                    }
                    break;
                case "thbRedMaxLimit":
                    if (value < (double) thbRedMinLimit.GetValue(Canvas.LeftProperty))
                    {
                        value = (double) thbRedMinLimit.GetValue(Canvas.LeftProperty);
                    }
                    break;
                case "thbGreenMinLimit":
                    if (value > (double) thbGreenMaxLimit.GetValue(Canvas.LeftProperty))
                    {
                        value = (double) thbGreenMaxLimit.GetValue(Canvas.LeftProperty);
                    }
                    break;
                case "thbGreenMaxLimit":
                    if (value < (double) thbGreenMinLimit.GetValue(Canvas.LeftProperty))
                    {
                        value = (double) thbGreenMinLimit.GetValue(Canvas.LeftProperty);
                    }
                    break;
                case "thbBlueMinLimit":
                    if (value > (double) thbBlueMaxLimit.GetValue(Canvas.LeftProperty))
                    {
                        value = (double) thbBlueMaxLimit.GetValue(Canvas.LeftProperty);
                    }
                    break;
                case "thbBlueMaxLimit":
                    if (value < (double) thbBlueMinLimit.GetValue(Canvas.LeftProperty))
                    {
                        value = (double) thbBlueMinLimit.GetValue(Canvas.LeftProperty);
                    }
                    break;
            }
            return value;
        }

        private void Thumb_OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            var colorVm = DataContext as ColorHistogramVm;

            if (colorVm != null)
            {
                // Stays false for the whole drag and becomes true only when the drag ends, so the
                // view model can tell a finished drag from the intermediate delta updates.
                colorVm.IsThumbsDragCompleted = true;
            }
        }

        private void Thumb_OnDragStarted(object sender, DragStartedEventArgs e)
        {
            var colorVm = DataContext as ColorHistogramVm;

            if (colorVm != null)
                colorVm.IsThumbsDragCompleted = false;
        }

        /// <summary>
        /// Handles the grip in the bottom row: it adds the vertical drag to the grid's current
        /// rendered height. For example, an ActualHeight of 400 with a change of -80 gives 320,
        /// which is raised to 350.
        /// </summary>
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            try
            {
                double newHeightVal = grdChart.ActualHeight + e.VerticalChange;

                int minHeight = 350;  // Default min Height of Histogram

                if (newHeightVal < minHeight)                
                    newHeightVal = minHeight;

                // Setting an explicit Height replaces the grid's automatic sizing from then on.
                grdChart.Height = newHeightVal;
            }
            catch(Exception)
            {}        
       }

        #endregion

        #region View Properties

        /// <summary>
        /// Property which will be evaluated if chart's offset, scale and breakcutoff value changes.
        /// Used to get band-pass thumbs value dynamically according to new chart scale.
        /// </summary>
        public bool IsInValidateBandPassPosition
        {
            // The value never changes; the property exists only so its change notification can
            // re-trigger the thumb bindings.
            get { return true; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Sets the bindings for all bandpass markers
        /// </summary>
        private void SetBandPassBindings()
        {            
            // Every thumb gets its own converter instance, because the converter keeps the last
            // cut-off type and value-converter delegate it saw, and ConvertBack relies on them.
            // The binding order is fixed by the converter: [0] the limit value, [1] the break
            // cut-off selector, [2] the refresh trigger, [3] the BandpassLimits object.
            var multiBinding = new MultiBinding()
            {
                Converter = new ChartPositionConverter()
                {
                    Chart = clrHistogram
                },
                Mode = BindingMode.TwoWay
            };
            // Paths without an explicit Source resolve against the thumb's inherited DataContext.
            // Only this first binding carries the dragged value back to the view model.
            multiBinding.Bindings.Add(new Binding("ColorVm.AllChannelTransformSettings.BandpassLimits.LowerValue") {Mode = BindingMode.TwoWay});
            multiBinding.Bindings.Add(new Binding("ColorVm.AllChannelTransformSettings.BreakCutOffType") { Mode = BindingMode.OneWay });
            // Source = this points this binding at the control itself rather than the DataContext,
            // so OnPropertyChanged("IsInValidateBandPassPosition") reaches it.
            multiBinding.Bindings.Add(new Binding("IsInValidateBandPassPosition") { Source = this });
            multiBinding.Bindings.Add(new Binding("ColorVm.AllChannelTransformSettings.BandpassLimits") {Mode = BindingMode.OneWay});
            BindingOperations.SetBinding(thbAllChannelMinLimit, Canvas.LeftProperty, multiBinding);
            
            var allChannelMaxBinding = new MultiBinding()
            {
                Converter = new ChartPositionConverter()
                {
                    Chart = clrHistogram
                },
                Mode = BindingMode.TwoWay
            };
            allChannelMaxBinding.Bindings.Add(new Binding("ColorVm.AllChannelTransformSettings.BandpassLimits.UpperValue") { Mode = BindingMode.TwoWay});
            allChannelMaxBinding.Bindings.Add(new Binding("ColorVm.AllChannelTransformSettings.BreakCutOffType") { Mode = BindingMode.OneWay });
            allChannelMaxBinding.Bindings.Add(new Binding("IsInValidateBandPassPosition") { Source = this });
            allChannelMaxBinding.Bindings.Add(new Binding("ColorVm.AllChannelTransformSettings.BandpassLimits") {Mode = BindingMode.OneWay});
            BindingOperations.SetBinding(thbAllChannelMaxLimit, Canvas.LeftProperty, allChannelMaxBinding);
            
            var redMinBinding = new MultiBinding()
            {
                Converter = new ChartPositionConverter()
                {
                    Chart = clrHistogram
                },
                Mode = BindingMode.TwoWay
            };
            redMinBinding.Bindings.Add(new Binding("ColorVm.IndividualTransformSettings.RedChannelSettings.BandpassLimits.LowerValue") { Mode = BindingMode.TwoWay});
            redMinBinding.Bindings.Add(new Binding("ColorVm.IndividualTransformSettings.RedChannelSettings.BreakCutOffType") { Mode = BindingMode.OneWay });
            redMinBinding.Bindings.Add(new Binding("IsInValidateBandPassPosition") { Source = this });
            redMinBinding.Bindings.Add(new Binding("ColorVm.IndividualTransformSettings.RedChannelSettings.BandpassLimits") {Mode = BindingMode.OneWay});
            BindingOperations.SetBinding(thbRedMinLimit, Canvas.LeftProperty, redMinBinding);
            
            var redMaxBinding = new MultiBinding()
            {
                Converter = new ChartPositionConverter()
                {
                    Chart = clrHistogram
                },
                Mode = BindingMode.TwoWay
            };
            redMaxBinding.Bindings.Add(new Binding("ColorVm.IndividualTransformSettings.RedChannelSettings.BandpassLimits.UpperValue") { Mode = BindingMode.TwoWay});
            redMaxBinding.Bindings.Add(new Binding("ColorVm.IndividualTransformSettings.RedChannelSettings.BreakCutOffType") { Mode = BindingMode.OneWay });
            redMaxBinding.Bindings.Add(new Binding("IsInValidateBandPassPosition") { Source = this });
            redMaxBinding.Bindings.Add(new Binding("ColorVm.IndividualTransformSettings.RedChannelSettings.BandpassLimits") {Mode = BindingMode.OneWay});
            BindingOperations.SetBinding(thbRedMaxLimit, Canvas.LeftProperty, redMaxBinding);
            
            var greenMinBinding = new MultiBinding()
            {
                Converter = new ChartPositionConverter()
                {
                    Chart = clrHistogram
                },
                Mode = BindingMode.TwoWay
            };
            greenMinBinding.Bindings.Add(new Binding("ColorVm.IndividualTransformSettings.GreenChannelSettings.BandpassLimits.LowerValue") { Mode = BindingMode.TwoWay});
            greenMinBinding.Bindings.Add(new Binding("ColorVm.IndividualTransformSettings.GreenChannelSettings.BreakCutOffType") { Mode = BindingMode.OneWay });
            greenMinBinding.Bindings.Add(new Binding("IsInValidateBandPassPosition") { Source = this, Mode = BindingMode.OneWay });
            greenMinBinding.Bindings.Add(new Binding("ColorVm.IndividualTransformSettings.GreenChannelSettings.BandpassLimits") {Mode = BindingMode.OneWay});
            BindingOperations.SetBinding(thbGreenMinLimit, Canvas.LeftProperty, greenMinBinding);
            
            var greenMaxBinding = new MultiBinding()
            {
                Converter = new ChartPositionConverter()
                {
                    Chart = clrHistogram
                },
                Mode = BindingMode.TwoWay
            };
            greenMaxBinding.Bindings.Add(new Binding("ColorVm.IndividualTransformSettings.GreenChannelSettings.BandpassLimits.UpperValue") { Mode = BindingMode.TwoWay});
            greenMaxBinding.Bindings.Add(new Binding("ColorVm.IndividualTransformSettings.GreenChannelSettings.BreakCutOffType") { Mode = BindingMode.OneWay });
            greenMaxBinding.Bindings.Add(new Binding("IsInValidateBandPassPosition") { Source = this, Mode = BindingMode.OneWay });
            greenMaxBinding.Bindings.Add(new Binding("ColorVm.IndividualTransformSettings.GreenChannelSettings.BandpassLimits") {Mode = BindingMode.OneWay});
            BindingOperations.SetBinding(thbGreenMaxLimit, Canvas.LeftProperty, greenMaxBinding);
            
            var blueMinBinding = new MultiBinding()
            {
                Converter = new ChartPositionConverter()
                {
                    Chart = clrHistogram
                },
                Mode = BindingMode.TwoWay
            };
            blueMinBinding.Bindings.Add(new Binding("ColorVm.IndividualTransformSettings.BlueChannelSettings.BandpassLimits.LowerValue") { Mode = BindingMode.TwoWay});
            blueMinBinding.Bindings.Add(new Binding("ColorVm.IndividualTransformSettings.BlueChannelSettings.BreakCutOffType") { Mode = BindingMode.OneWay });
            blueMinBinding.Bindings.Add(new Binding("IsInValidateBandPassPosition") { Source = this });
            blueMinBinding.Bindings.Add(new Binding("ColorVm.IndividualTransformSettings.BlueChannelSettings.BandpassLimits") {Mode = BindingMode.OneWay});
            BindingOperations.SetBinding(thbBlueMinLimit, Canvas.LeftProperty, blueMinBinding);
            
            var blueMaxBinding = new MultiBinding()
            {
                Converter = new ChartPositionConverter()
                {
                    Chart = clrHistogram
                },
                Mode = BindingMode.TwoWay
            };
            blueMaxBinding.Bindings.Add(new Binding("ColorVm.IndividualTransformSettings.BlueChannelSettings.BandpassLimits.UpperValue") { Mode = BindingMode.TwoWay});
            blueMaxBinding.Bindings.Add(new Binding("ColorVm.IndividualTransformSettings.BlueChannelSettings.BreakCutOffType") { Mode = BindingMode.OneWay });
            blueMaxBinding.Bindings.Add(new Binding("IsInValidateBandPassPosition") { Source = this });
            blueMaxBinding.Bindings.Add(new Binding("ColorVm.IndividualTransformSettings.BlueChannelSettings.BandpassLimits") {Mode = BindingMode.OneWay});
            BindingOperations.SetBinding(thbBlueMaxLimit, Canvas.LeftProperty, blueMaxBinding);
            
        }

        private void UpdateOffset()
        {
            // Reassigns the chart's current Offset to itself. If the chart raises PropertyChanged
            // for it, clrHistogram_PropertyChanged repositions the thumbs once the chart has been
            // laid out.
            clrHistogram.Offset = clrHistogram.Offset;
        }

        /// <summary>
        /// Shared by ResetZoomButton and btnResetMaxFrequency. It resets the chart, then runs the
        /// reset-frequency button's command.
        /// </summary>
        private void ResetZoomButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (clrHistogram != null)
            {
                clrHistogram.ResetChart();
                btnResetMaxFrequency.Command.Execute(null);
            }
        }
        #endregion

        // Create the OnPropertyChanged method to raise the event
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // Copying to a local means a handler removed between the null check and the call
            // cannot leave a null to invoke.
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }

        private void BtnSelectDataSeries_OnClick(object sender, RoutedEventArgs e)
        {
            var colorHistogramVm = DataContext as ColorHistogramVm;
            if (colorHistogramVm != null)
            {
                foreach (DataSeries dataSeries in colorHistogramVm.DataSeriesCollection)
                {
                    // IsChecked is null only in a three-state toggle's indeterminate state; the
                    // series are then left as they are.
                    if (btnSelectDataSeries.IsChecked != null)
                        dataSeries.IsSelected = btnSelectDataSeries.IsChecked.Value;
                }
            }
        }

        /// <summary>
        /// Hooked to PreviewMouseDown, which tunnels, so focus moves to the chart before its child
        /// elements handle the click.
        /// </summary>
        private void ClrHistogram_OnMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // We need to take the focus on click on chart area. Because clicking on the ListBox , it gets the focus, and the chart does not able handle keyboard keys. Due to that mouse move on chart will not work.
            System.Windows.Input.Keyboard.Focus(clrHistogram);
        }
    }
    /// <summary>
    /// Maps a band-pass value to a horizontal pixel on Chart and back. State from the most recent
    /// Convert (CutOffType and converter) decides how ConvertBack transforms the value, so
    /// ConvertBack assumes Convert has run at least once.
    /// </summary>
    public class ChartPositionConverter :  IMultiValueConverter
    {
        public Chart Chart { get; set; }
        public BreakType CutOffType { get; set; } = BreakType.LinearOrBytescaled;
        /// <summary>
        /// Filled by Convert from the BandpassLimits object; it keeps its last value when a later
        /// Convert does not replace it.
        /// </summary>
        public Func<double, BreakType, BreakType, double> converter = null;
        
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Until the DataContext resolves the paths, the values are DependencyProperty.UnsetValue
            // and the thumb keeps its default position.
            if (!(values[0] is double) || !(values[1] is SelectorVM<KeyValuePair<string, int>>))
                return DependencyProperty.UnsetValue;
            // values[1] must be a SelectorVM of KeyValuePair<string, int>; the int of its selected
            // pair is read as a BreakType.
            CutOffType = ((BreakType)((SelectorVM<KeyValuePair<string, int>>)values[1]).SelectedValue.Value);
            double val = (double)values[0];
            var bandpassLimits = values[3];
            if (bandpassLimits != null)
            {
                // Non-linear cut-off values are first converted into the linear/bytescaled domain,
                // so the pixel mapping below always works on linear values.
                if(CutOffType != BreakType.LinearOrBytescaled)
                {
                    converter = ((BandpassCutOff)bandpassLimits).ValueConverter;
                    if (converter != null)
                        val = converter.Invoke(val, CutOffType, BreakType.LinearOrBytescaled);
                }
            }
            // minimumValue is the data value at the chart's left edge. For example, Offset.X 10,
            // Scale.X 2 and Zoom.X 4 give 10 * 2 / 4 = 5. A value of 3 then maps to 0, while 12
            // maps from the shifted value 12 - 5 = 7.
            double minimumValue = Chart.Offset.X * Chart.Scale.X / Chart.Zoom.X;
            if (val >= minimumValue)
            {
                var point = Chart.DataPointToPixelPoint(Chart, val - (Chart.Offset.X * Chart.Scale.X) / Chart.Zoom.X, 0);
                var xValue = point.X;
                // Values beyond the visible range are clamped, which pins the thumb at the chart's
                // right edge.
                if (xValue > Chart.ActualWidth)
                    return Chart.ActualWidth;
                return xValue;
            }
            // Values left of the visible range pin the thumb at the left edge.
            return 0;
        }


        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Performs Convert in reverse: it turns the pixel into a shifted data value, then adds
            // back the left-edge value. In the example above, a pixel mapping to 7 yields 7 + 5 =
            // 12.
            double xValue = Chart.PixelPointToDataPoint(Chart, (double)value, 0).X;
            xValue = xValue + (Chart.Offset.X * Chart.Scale.X)/ Chart.Zoom.X ;

            // The linear value is turned back into the channel's cut-off domain using the delegate
            // and type remembered from the last Convert.
            if (CutOffType != BreakType.LinearOrBytescaled && converter != null)
            {
                var convertedval = converter.Invoke(xValue, BreakType.LinearOrBytescaled, CutOffType);
                // Only the first element reaches the view model through the two-way limit binding;
                // the rest fill the positions of the other three bindings.
                return new object[] { convertedval, new KeyValueSelectorVm<string, int>(), true, new object() };
            }
            return new object[] { xValue, new KeyValueSelectorVm<string, int>(), true, new object() };
        }
    }
}
