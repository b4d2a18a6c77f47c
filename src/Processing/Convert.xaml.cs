/*
 * Hosts the raster convert tool's property grid and, on request, an advanced output settings
 * panel. When a view model becomes the data context, the grid gets a ConvertFilter, the control
 * listens for property changes, and the model is bound to the grid. InValidate or
 * IsConvertFieldTypeOptionVisible notices redraw the grid on the UI thread. An OpenAdvSettingPanel
 * notice, when the output selector's flag is set, swaps the grid's button bar and adds an
 * Intervals tab built from the model's suggested raster.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Processing;

namespace TeltaTro.RasterEngine.UI.Controls.Processing
{
    public partial class Convert : PropertyGridContainer
    {
        public Convert()
        {
            InitializeComponent();
            // Values of type BatchInputSelectorVm are edited with the BatchInputSelectorVm
            // template.
            _propertyGrid.Editors.Add(new CustomTypeEditor { EditorTemplate = FindResource("BatchInputSelectorVm") as DataTemplate, ElementType = typeof(BatchInputSelectorVm) });
            DataContextChanged += Convert_DataContextChanged;
        }

        private void Convert_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (DataContext is BaseVm baseVm)
            {
                _propertyGrid.CustomFilter = new ConvertFilter();
                baseVm.PropertyChanged += ViewModel_PropertyChanged;
                _propertyGrid.SelectedObject = baseVm;
            }
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (DataContext is ConvertViewModel)
            {
                if (e.PropertyName == "InValidate" || e.PropertyName == "IsConvertFieldTypeOptionVisible")
                {
                    Dispatcher.Invoke(() =>
                    {
                        _propertyGrid.Invalidate();
                    }, DispatcherPriority.Normal);
                }

                if (e.PropertyName == "OpenAdvSettingPanel")
                {
                    // A missing RasterOutputSelector counts as false, so no panel is added.
                    if ((DataContext as ConvertViewModel).RasterOutputSelector?.OpenAdvSettingPanel ?? false)
                        AddOutputAdvPanel();
                }
            }
        }

        private void AddOutputAdvPanel()
        {
            try
            {
                var grid = _propertyGrid;
                ToggleApplyButton(grid);
                if (grid != null)
                {
                    (((((grid.Parent as FrameworkElement).Parent as FrameworkElement).Parent)) as RasterContainer).FooterVisibility = Visibility.Collapsed;
                    var model = grid.DataContext as ConvertViewModel;
                    model.InitSuggestedRaster();
                    if (model != null)
                    {
                        // The panel is built from the suggested raster prepared by
                        // InitSuggestedRaster just above.
                        var control = new OutputSettingAdvPanel(model.SuggestedRaster_Info);
                        ((OutputSettingAdvViewModel)control.DataContext).CheckProps();
                        grid.AddTab("Intervals", control, false);
                        control.propertyGrid.Invalidate();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Toggles between OutputPanel options and Advanced options apply button.
        /// </summary>
        /// <param name="grid"></param>
        private static void ToggleApplyButton(PropertyGrid grid)
        {
            try
            {
                if (grid == null || grid.Parent == null)
                    return;

                // Scans only the direct visual children of the grid's parent; a child whose
                // locally set values include the string MainButtons is hidden, and one with
                // LocalButtons is shown.
                for (var index = 0; index < VisualTreeHelper.GetChildrenCount(grid.Parent); index++)
                {
                    var child = VisualTreeHelper.GetChild(grid.Parent, index);
                    var localValues = child.GetLocalValueEnumerator();
                    while (localValues.MoveNext())
                    {
                        if (localValues.Current.Value.ToString().Equals("MainButtons"))
                        {
                            // SetCurrentValue changes the visibility without replacing any binding
                            // or local value on the child.
                            child.SetCurrentValue(UIElement.VisibilityProperty, Visibility.Hidden);
                        }
                        if (localValues.Current.Value.ToString().Equals("LocalButtons"))
                        {
                            child.SetCurrentValue(UIElement.VisibilityProperty, Visibility.Visible);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.WriteLog(ex);
            }
        }
    }
}
