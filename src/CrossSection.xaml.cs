/*
 * Backs a cross-section profile view made of a chart, a data grid, a slide-in options panel and
 * export commands, all working against a ProfilingBaseVM taken from DataContext. On Loaded the
 * chart is reset and put in selection mode, and its PropertyChanged events then drive the view.
 * Zoom and offset changes enable the reset button, and marker-point changes send map coordinates
 * to the view model's ShowMarkerOnMap. Options are edited on a cloned object in a panel that
 * slides in over the root grid and are written back only when applied. Chart export renders the
 * chart area into a large bitmap, and grid export writes a delimited text file. The converters at
 * the end each hand XAML one shared static instance.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.ChartControl;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels;


namespace TeltaTro.RasterEngine.UI.Controls {
    /// <summary>
    /// Interaction logic for CrossSection.xaml
    /// </summary>
    public partial class CrossSection : BaseControl {
        public CrossSection() {
            InitializeComponent();
        }

        /// <summary>
        /// Resets the chart's zoom first, then asks the view model to reset its own cross-section
        /// state. Nothing happens if the chart element is missing.
        /// </summary>
        private void ResetZoomButton_OnClick(object sender, RoutedEventArgs e) {
            if (CrossSectionChart != null) {
                CrossSectionChart.ResetChart();
                var vm = DataContext as ProfilingBaseVM;
                if (vm != null)
                    vm.ResetXSection();
            }
        }

        /// <summary>
        /// Loaded can fire more than once, for example when the control re-enters the visual tree.
        /// Removing the handler before adding it keeps exactly one subscription.
        /// </summary>
        private void CrossSection_OnLoaded(object sender, RoutedEventArgs e) {
            CrossSectionChart.ResetChart();

            CrossSectionChart.AllowPanning = false;
            CrossSectionChart.AllowSelection = true;

            // The selection cursor comes from a TextBlock resource of the chart. If that resource
            // has another type, the cast throws.
            CrossSectionChart.Cursor = ((TextBlock)CrossSectionChart.Resources["SelectionCursor"]).Cursor;

            // The button starts disabled because a freshly reset chart is fitted to the window.
            // The Zoom/Offset handler enables it later.
            ResetZoomButton.IsEnabled = false;

            if (CrossSectionChart != null)
            {
                CrossSectionChart.PropertyChanged -= OnCrossSectionChartPropertyChanged;
                CrossSectionChart.PropertyChanged +=
                    new PropertyChangedEventHandler(OnCrossSectionChartPropertyChanged);
            }
        }

        void OnCrossSectionChartPropertyChanged(object sender, PropertyChangedEventArgs e) {


            // The reset button is enabled only while the view differs from fit-to-window, so
            // zooming back out to fit disables it again.
            if (e.PropertyName == "Zoom" || e.PropertyName == "Offset") {
                ResetZoomButton.IsEnabled = !CrossSectionChart.IsFitToWindow();
            }
            if (e.PropertyName == "MarkerPoint") {
                var vm = DataContext as ProfilingBaseVM;

                // Stays null when no series or no point is selected, and that null is passed on to
                // ShowMarkerOnMap as it is.
                Point? markerPoint = null;

                if (CrossSectionChart.SelectedDataSeries != null && CrossSectionChart.SelectedDataSeries.SelectedPoint != null) {
                    // The type of a point's Data depends on the mode: LineOfSightPoint when line
                    // of sight applies, RasterCrossSection otherwise. A mismatch between mode and
                    // data throws InvalidCastException.
                    if (vm != null && vm.LineOfSightApplicable) {
                        var losPoint =
                            (LineOfSightPoint)CrossSectionChart.SelectedDataSeries.SelectedPoint.Data;
                        markerPoint = new Point(losPoint.X_Coord, losPoint.Y_Coord);
                    }
                    else {
                        var crossSectionPoint =
                            (RasterCrossSection)CrossSectionChart.SelectedDataSeries.SelectedPoint.Data;
                        markerPoint = new Point(crossSectionPoint.X, crossSectionPoint.Y);
                    }
                }

                // Posted at Render priority, so the map update runs after this handler returns.
                // markerPoint is passed as the delegate argument.
                if (vm != null && vm.Options.ShowMarkerOnMap.IsShown)
                    Dispatcher.BeginInvoke(new Action<Point?>(
                                               p => {
                                                   vm.ShowMarkerOnMap.Invoke(vm, p);
                                               }), DispatcherPriority.Render, markerPoint);
            }
        }


        /// <summary>
        /// Handles the series combo box. It sets column visibility, keeps one series selected and
        /// refreshes the view model's derived properties.
        /// </summary>
        private void Combobox_OnSelectionChanged(object sender, SelectionChangedEventArgs e) {

            var crossSectionViewModel = DataContext as ProfilingBaseVM;

            if (crossSectionViewModel != null)
            {
                // Columns are found by matching header text against the current-culture resource
                // string. A header that differs from that string is not found, and its visibility
                // is left unchanged.
                var isVisibleColumn = CrossSectionDataGrid.Columns.FirstOrDefault(x => x.Header.ToString() == Strings.ResourceManager.GetString("CrossSection_ColHdr_IsVisible"));
                if (isVisibleColumn != null)
                {
                    isVisibleColumn.Visibility = crossSectionViewModel.LineOfSightApplicable
                                                        ? Visibility.Visible
                                                        : Visibility.Hidden;
                }

                var offsetColumn = CrossSectionDataGrid.Columns.FirstOrDefault(x => x.Header.ToString() == Strings.ResourceManager.GetString("CrossSection_ColHdr_OffsetRequired"));
                if (offsetColumn != null)
                {
                    offsetColumn.Visibility = crossSectionViewModel.LineOfSightApplicable ? Visibility.Visible : Visibility.Hidden;
                }
            }

            // A negative SelectedIndex means the combo box has no selection. In that case the
            // first NullDataSeries in the collection is selected instead, and the break stops
            // after that one.
            if (sender is ComboBox && (sender as ComboBox).SelectedIndex < 0&&crossSectionViewModel!=null) {
                foreach (var nullDs in crossSectionViewModel.DataSeriesCollection.OfType<NullDataSeries>()) {
                    nullDs.IsSelected = true;
                    break;
                }
            }
            // Only the first added item is marked selected, and only if it is a DataSeries.
            if (e.AddedItems.Count > 0) {
                if (e.AddedItems[0] is DataSeries)
                    (e.AddedItems[0] as DataSeries).IsSelected = true;
            }

            if (crossSectionViewModel != null)
            {
                crossSectionViewModel.UpdateSelectedSeriesProfileName();
                // Raised by hand so that bindings to DisplayExceptionMessage re-read it after the
                // selection change.
                crossSectionViewModel.NotifyPropertyChanged(() => crossSectionViewModel.DisplayExceptionMessage);
            }

        }


        private void OnCrossSectionDataGridSelectionChanged(object sender, SelectionChangedEventArgs e) {

            var dg = sender as DataGrid;
            if (dg == null)
                return;

            // Scrolls the first newly selected row into view. A deselection, which adds no items,
            // does nothing.
            if (e.AddedItems.Count > 0) {
                var selectedItem = e.AddedItems[0];
                dg.ScrollIntoView(selectedItem);
            }
        }

        /// <summary>
        /// The panel edits a clone, so closing without applying leaves vm.Options untouched. The
        /// clone's DisplayLineOfSightOptions is set from the current mode before the panel is
        /// shown.
        /// </summary>
        void OnOptionsClick(object sender, RoutedEventArgs e) {

            var vm = DataContext as ProfilingBaseVM;
            if (vm!=null) {
                var optionsControl = new CrossSectionOptions {
                    Options = vm.Options.Clone()
                };
                optionsControl.Options.DisplayLineOfSightOptions = vm.LineOfSightApplicable;
                // On close the panel always slides back. The edited clone replaces vm.Options only
                // when ApplyOptions is true.
                optionsControl.ClosePanel += ((o, arguments) => {
                                                  SlidePanelBack(optionsControl,CrossSectionRoot);
                                                  if (arguments.ApplyOptions) vm.Options = optionsControl.Options;
                                                  
                                              });
                SlidePanel(optionsControl,CrossSectionRoot);
            }
        }

        /// <summary>
        /// Animates the left margin from 0 to the panel's own width over 300 ms, which pushes it
        /// off to the right. For example, a 400-wide panel moves from margin 0 to margin 400. When
        /// the storyboard completes, the panel is hidden and removed from the parent.
        /// </summary>
        void SlidePanelBack(FrameworkElement panel, Grid parent) {
            panel.Visibility = Visibility.Visible;
            var storyboard = new Storyboard();
            var slidePanelBackStoryboard = new ThicknessAnimation(new Thickness(0, 0, 0, 0), new Thickness(panel.ActualWidth, 0, 0, 0), new Duration(new TimeSpan(0, 0, 0, 0, 300)));
            Storyboard.SetTargetProperty(slidePanelBackStoryboard, new PropertyPath("Margin"));
            storyboard.Completed += ((o, args) => {
                                         panel.Visibility = Visibility.Hidden;
                                         parent.Children.Remove(panel);
                                     });
            storyboard.Children.Add(slidePanelBackStoryboard);
            panel.BeginStoryboard(storyboard);
        }

        /// <summary>
        /// Starts the panel one parent-width to the right, off screen, then animates its left
        /// margin to 0 over 300 ms. The ZIndex is 1000 plus the child count after the add, so with
        /// three children it gets 1003 and sits above its siblings.
        /// </summary>
        void SlidePanel(FrameworkElement panel,Grid parent) {
            panel.Margin = new Thickness(parent.ActualWidth, 0, 0, 0);
            parent.Children.Add(panel);
            panel.SetValue(Panel.ZIndexProperty, 1000 + parent.Children.Count);
            panel.Visibility = Visibility.Visible;

            var storyboard = new Storyboard();
            var slidePanelStoryboard = new ThicknessAnimation(new Thickness(parent.ActualWidth, 0, 0, 0), new Thickness(0), new Duration(new TimeSpan(0, 0, 0, 0, 300)));
            Storyboard.SetTargetProperty(slidePanelStoryboard, new PropertyPath("Margin"));
            storyboard.Children.Add(slidePanelStoryboard);
            panel.BeginStoryboard(storyboard);

        }

        /// <summary>
        /// Without a ProfilingBaseVM, or if the save dialog is cancelled, nothing is exported. The
        /// chosen extension later selects the encoder in RenderUi.
        /// </summary>
        private void OnExportChartClick(object sender, RoutedEventArgs e) {
            var vm = DataContext as ProfilingBaseVM;
            string fileName = string.Empty;
            if (vm != null)
            {
                fileName = FileSystemUtils.SaveFileAs(Strings.ResourceManager.GetString("CrossSection_ExportChart"),
                                       "Jpeg files|*.jpg|Bmp Files|*.bmp|PNG Files|*.png|Tiff Files|*.tif|Gif Files|*.gif", null);
            }

            else
            {
                return;
            }

            if (string.IsNullOrEmpty(fileName))
                return;

            // Bitmap caching is turned off for the capture. RenderUi and the re-enable are queued
            // at the same ApplicationIdle priority, so they run in that order and caching returns
            // only after rendering.
            CrossSectionChart.UseBitmapCache(false);
            Dispatcher.BeginInvoke(new Action<string>(this.RenderUi), DispatcherPriority.ApplicationIdle, fileName);

            Dispatcher.BeginInvoke(new Action(() => { CrossSectionChart.UseBitmapCache(true); }),
                DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Captures ChartGridRoot at six times its size. The DPI is also scaled by 6, so one unit
        /// of bounds equals six pixels. For example, bounds of 500x300 give a 3000x1800 bitmap at
        /// 576 DPI.
        /// </summary>
        void RenderUi(string fileName) {
            var element = ChartGridRoot;

            var bounds = VisualTreeHelper.GetDescendantBounds(element);

            const double scale = 6;
            var renderTargetBitmap =
                new RenderTargetBitmap((int)(scale * bounds.Width),
                (int)(scale * bounds.Height), 96 * scale, 96 * scale,
                PixelFormats.Pbgra32);

            // A Pbgra32 bitmap starts transparent, so a white rectangle of the bounds size is
            // rendered first. Formats without alpha then show white behind the chart rather than
            // transparency.
            var backgroundVisual = new DrawingVisual();
            using (var context = backgroundVisual.RenderOpen()) {
                context.DrawRectangle(Brushes.White, null,
                                      new Rect(new Point(0, 0), bounds.Size));
            }

            renderTargetBitmap.Render(backgroundVisual);

            // The header panels are collapsed while the chart is drawn into the bitmap and made
            // visible again right after.
            ChartHeaderLeftPanel.Visibility = Visibility.Collapsed;
            ChartHeaderRightPanel.Visibility = Visibility.Collapsed;

            var drawingVisual = new DrawingVisual();

            using (DrawingContext dc = drawingVisual.RenderOpen()) {
                // The brush fills a rectangle four times the bounds, and its 0.25 scale brings the
                // chart back to bounds size, anchored at the top. For example, 500x300 bounds give
                // a 2000x1200 rectangle whose content ends up at 500x300.
                var vb = new VisualBrush(element) {
                    Transform = new ScaleTransform(0.25, 0.25),
                    AlignmentY = AlignmentY.Top
                };
                dc.DrawRectangle(vb, null,
                                 new Rect(new Point(0, 0),
                                          new Size(bounds.Size.Width * 4, bounds.Size.Height * 4)));
            }

            renderTargetBitmap.Render(drawingVisual);

            ChartHeaderLeftPanel.Visibility = Visibility.Visible;
            ChartHeaderRightPanel.Visibility = Visibility.Visible;
            // The lowercased extension selects the encoder, so ".PNG" works like ".png". Any
            // extension not in the list returns without writing a file.
            string extension = Path.GetExtension(fileName);
            if (extension != null) {
                string lower = extension.ToLower();
                BitmapEncoder encoder;
                if (lower == ".bmp")
                    encoder = new BmpBitmapEncoder();
                else if (lower == ".gif")
                    encoder = new GifBitmapEncoder();
                else if (lower == ".png")
                    encoder = new PngBitmapEncoder();
                else if (lower == ".jpg")
                    encoder = new JpegBitmapEncoder();
                else if (lower == ".tif")
                    encoder = new TiffBitmapEncoder();
                else
                    return;
                // The bitmap is written as a single frame. File.Create overwrites an existing file
                // of the same name.
                encoder.Frames.Add(BitmapFrame.Create(renderTargetBitmap));
                using (Stream stream = File.Create(fileName)) {
                    encoder.Save(stream);
                }
            }
        }

        /// <summary>
        /// Exports the grid rows. A ".csv" name is written directly. For a ".tab" name, a CSV is
        /// written next to it and then registered to the tab file.
        /// </summary>
        private void ExportDataGrid_OnClick(object sender, RoutedEventArgs e) {

            var filters = FileSystemUtils.ConstructFileTypeFilter(
                new[] {
                    FileSystemUtils.FileTypeFilters.AsciiCsvTab,
                    FileSystemUtils.FileTypeFilters.AsciiCsv
                }, false);

            if (!(DataContext is ProfilingBaseVM))
                return;

            var fileName = FileSystemUtils.SaveFileAs(Strings.ResourceManager.GetString("Cross_Section_Save_Grid_Data"), filters, null);

            if (String.IsNullOrEmpty(fileName))
                return;

            if (fileName.ToLower().EndsWith(".csv"))
            {
                SaveToCSV(fileName);
            }
            else if (fileName.ToLower().EndsWith(".tab"))
            {
                // Drops the four characters of ".tab" and appends ".csv", so "profile.tab" becomes
                // "profile.csv".
                var csvFileName = fileName.Substring(0, fileName.Length - 4) + ".csv";

                // Registration happens only when the CSV was written, because SaveToCSV returns
                // false after showing its error.
                if (SaveToCSV(csvFileName))
                    MiMapBasicUtility.RegisterFileToTab(csvFileName, fileName);
            }
        }

        /// <summary>
        /// Writes the shown columns of the data grid to the file: a header of the column names, made
        /// fit for a table's columns, then the rows, separated by the culture's list separator.
        /// </summary>
        private bool SaveToCSV(string fileName)
        {
            try
            {
                // The separator depends on the culture, for example "," in en-US and ";" in many
                // European cultures.
                var separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                var columns = CrossSectionDataGrid.Columns.Where(c => c.Visibility == Visibility.Visible).ToList();
                var header = string.Join(separator, columns.Select(c => FormatStringForSplChar(c.Header.ToString())));
                // Cell text is taken from each column's clipboard content, so a cell exports
                // exactly what copying it would give. Only columns with Visible status are
                // included, in grid order.
                var rows = CrossSectionDataGrid.Items.Cast<object>().Select(item => string.Join(separator, columns.Select(c => c.OnCopyingCellClipboardContent(item))));
                File.WriteAllLines(fileName, new[] { header }.Concat(rows));
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, such as a locked file or a denied path, is shown to the user, and
                // false is returned instead of the exception propagating.
                MessageBox.Show(ex.Message, Strings.ResourceManager.GetString("TeltaTro_Raster_Title"), MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
        }


        /// <summary>
        /// Keeps letters and digits and collapses each run of other characters into one underscore.
        /// The underscore is added only when a letter or digit follows the run, so trailing runs
        /// vanish while leading runs become "_". For example, "Offset (m)" gives "Offset_m",
        /// "#Count" gives "_Count", and an empty header gives an empty string.
        /// </summary>
        private string FormatStringForSplChar(String inputStr)
        {
            var outputBuilder = new StringBuilder();
            bool lastCharWasSpecial = false;


            string str = inputStr;
            int index = 0;
            while (index < str.Length)
            {
                var character = str[index];
                if (char.IsLetterOrDigit(character))
                {
                    if (lastCharWasSpecial)
                    {
                        lastCharWasSpecial = false;
                        outputBuilder.Append("_");
                    }
                    outputBuilder.Append(character);
                }
                else
                {
                    lastCharWasSpecial = true;
                }
                index++;
            }


            return outputBuilder.ToString();
        }

        /// <summary>
        /// The context-menu items map to CursorSelector indices 0 to 4 in this order: select, pan,
        /// zoom in, zoom out, zoom to selection. The items must keep that order in the selector.
        /// </summary>
        void MenuItemSelect_OnClick(object sender, RoutedEventArgs e) {
            CursorSelector.SelectedIndex = 0;
        }

        void MenuItemPan_OnClick(object sender, RoutedEventArgs e) {
            CursorSelector.SelectedIndex = 1;

        }

        void MenuItemZoomIn_OnClick(object sender, RoutedEventArgs e) {
            CursorSelector.SelectedIndex = 2;

        }

        void MenuItemZoomOut_OnClick(object sender, RoutedEventArgs e) {
            CursorSelector.SelectedIndex = 3;

        }

        private void MenuItemZoomToSelection_OnClick(object sender, RoutedEventArgs e) {
            CursorSelector.SelectedIndex = 4;
        }

        private void LockProfileButton_OnClick(object sender, RoutedEventArgs e)
        {
            var profilingViewModel = DataContext as ProfilingBaseVM;
            if (profilingViewModel == null) return;
            // An indeterminate (null) IsChecked counts as unlocked.
            profilingViewModel.ProfilesLocked = LockProfileButton.IsChecked != null && LockProfileButton.IsChecked.Value;
        }
    }

    /// <summary>
    /// Each converter returns one shared static instance from ProvideValue, so XAML can use it as a
    /// markup extension without a resource entry. ConvertBack throws because all of them are
    /// one-way.
    /// </summary>
    [ValueConversion(typeof(MarkerStyle), typeof(Marker))]
    public class MarkerStyleToMarkerConverter : MarkupExtension, IValueConverter {
        static IValueConverter _converter = null;

        public override object ProvideValue(IServiceProvider serviceProvider) {
            return _converter ?? (_converter = new MarkerStyleToMarkerConverter());
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // Every style other than Off maps to Marker.Point. A value that is not a MarkerStyle
            // throws on the cast.
            return (MarkerStyle)value == MarkerStyle.Off ? Marker.Off : Marker.Point;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }
    }

    [ValueConversion(typeof(CrossSectionOptionsViewModel), typeof(ChartOuterFrame))]
    public class OptionsToFrameTypeConverter : MarkupExtension, IValueConverter
    {
        static IValueConverter _converter = null;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _converter ?? (_converter = new OptionsToFrameTypeConverter());
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Flags are combined, so showing both axis labels gives Bottom|Left. A value that is
            // not a CrossSectionOptionsViewModel gives None.
            ChartOuterFrame frameType = ChartOuterFrame.None;
            if (value is CrossSectionOptionsViewModel)
            {
                var options = value as CrossSectionOptionsViewModel;
                if (options.ShowXAxisLabel)
                    frameType = frameType | ChartOuterFrame.Bottom;
                if (options.ShowYAxisLabel)
                    frameType = frameType | ChartOuterFrame.Left;
            }

            return frameType;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    [ValueConversion(typeof(CrossSectionOptionsViewModel), typeof(Point?))]
    public class OptionsToChartAspectRatioConverter : MarkupExtension, IValueConverter {
        static IValueConverter _converter = null;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _converter ?? (_converter = new OptionsToChartAspectRatioConverter());
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Defaults to a 1:1 ratio when the value is not options. With Auto set, null is
            // returned; otherwise the ratio comes from RatioX and RatioY, for example 2 and 1 give
            // Point(2,1).
            Point? chartAspectRatio = new Point(1,1);
            if (value is CrossSectionOptionsViewModel)
            {
                var options = value as CrossSectionOptionsViewModel;
                if (options.AspectRatio.Auto)
                    chartAspectRatio = null;
                else
                    chartAspectRatio = new Point(options.AspectRatio.RatioX, options.AspectRatio.RatioY);
            }
            return chartAspectRatio;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    [ValueConversion(typeof(int),typeof(bool))]
    public class SelectedIndexToBoolConverter :MarkupExtension, IValueConverter {
        static IValueConverter _converter = null;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _converter ?? (_converter = new SelectedIndexToBoolConverter());
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // True only for indices above 0, so the first item (0) and no selection (-1) both give
            // false. A value that is not an int throws on the cast.
            return (int)value > 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
