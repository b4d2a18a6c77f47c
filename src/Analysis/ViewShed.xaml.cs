/*
 * Drives the viewshed options property grid. It registers a custom editor for each option type and
 * installs ViewshedOptionsFilter, which shows or hides rows from the current option flags. On each
 * new ViewShedViewmodel it subscribes to that view model and to its single-point, multi-point and
 * earth-curvature option objects. Those handlers redraw the grid when a flag the filter reads
 * changes, and they update the output type when the classified-raster choice or the origin
 * changes. A shared IsInvalidating flag keeps one redraw from starting another.
 * ValidatorSinglePointXY checks both coordinates of a single origin point before the binding
 * accepts them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Controls;

using TeltaTro.RasterEngine.UI.ViewModels.Analysis;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.Helpers;


namespace TeltaTro.RasterEngine.UI.Controls.Analysis
{
    /// <summary>
    /// Interaction logic for ViewShed.xaml
    /// </summary>
    public partial class ViewShed : PropertyGridContainer
    {
        public ViewShed()
        {
            InitializeComponent();
            this.DataContextChanged += ViewShed_DataContextChanged;
            _propertyGrid.CustomFilter = new ViewshedOptionsFilter();
            SetCustomEditors();
        }

        /// <summary>
        /// Each editor pairs a DataTemplate, looked up by key in this control's resources, with the
        /// option type it renders. FindResource throws when a key is missing, so every key listed
        /// here must exist in the XAML.
        /// </summary>
        private void SetCustomEditors()
        {
            _propertyGrid.Editors.AddRange(new List<CustomTypeEditor>()
            {
               new CustomTypeEditor {EditorTemplate = this.FindResource("DropdownViewModelTemplate") as DataTemplate, ElementType = typeof (DropDownViewModel)},
               new CustomTypeEditor {EditorTemplate = this.FindResource("SinglePointXy") as DataTemplate, ElementType = typeof (SinglePointXy)},
               new CustomTypeEditor {EditorTemplate = this.FindResource("SinglePointHeight") as DataTemplate, ElementType = typeof (SinglePointHeight)},
               new CustomTypeEditor {EditorTemplate = this.FindResource("SinglePointOffset") as DataTemplate, ElementType = typeof (SinglePointOffSet)},
               new CustomTypeEditor {EditorTemplate = this.FindResource("SinglePointRadius") as DataTemplate, ElementType = typeof (SinglePointRadius)},
               new CustomTypeEditor {EditorTemplate = this.FindResource("MultiPointTabFile") as DataTemplate, ElementType = typeof (MultiPointsTabFile)},
               new CustomTypeEditor {EditorTemplate = this.FindResource("MultiPointHeight") as DataTemplate, ElementType = typeof (MultiPointsHeight)},
               new CustomTypeEditor {EditorTemplate = this.FindResource("MultiPointsOffSet") as DataTemplate, ElementType = typeof (MultiPointsOffSet)},
               new CustomTypeEditor {EditorTemplate = this.FindResource("MultiPointRadius") as DataTemplate, ElementType = typeof (MultiPointsRadius)},
               new CustomTypeEditor {EditorTemplate = this.FindResource("MultiPointSweepAzimuth") as DataTemplate, ElementType = typeof (MultiPointsSweepAzimuth)},
               new CustomTypeEditor {EditorTemplate = this.FindResource("MultiPointSweepAngle") as DataTemplate, ElementType = typeof (MultiPointsSweepAngle)},
               new CustomTypeEditor {EditorTemplate = this.FindResource("ViewshedFilterWidth") as DataTemplate, ElementType = typeof (ViewShedFilterWidth)},
            });
        }
        private void ViewShed_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a ViewShedViewmodel is wired up; any other data context leaves the grid's
            // selected object as it was.
            var vm = DataContext as ViewShedViewmodel;
            if (vm != null)
            {
                // To Invalidte propertygrid in responce to property changed events
                vm.ViewShedSinglePointMoreOptions.PropertyChanged += ViewShedSinglePointMoreOptions_PropertyChanged;
                vm.ViewShedMultiPointsMoreOptions.PropertyChanged += ViewShedMultiPointsMoreOptions_PropertyChanged;
                vm.ViewShedEarthCurvature.PropertyChanged += ViewShedEarthCurvature_PropertyChanged;
                vm.PropertyChanged += ViewModel_PropertyChanged;
               _propertyGrid.SelectedObject = vm;
            }
        }

        /// <summary>
        /// Invalidate propertygrid when Selected Region Type property is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Two property names trigger the same redraw; every other change raised by the view
            // model is ignored here.
            if (DataContext is ViewShedViewmodel)
            {
                if (e.PropertyName == "SelectedRegionType")
                {
                    // Invoke moves the redraw onto the UI thread and waits for it, so the view
                    // model can raise these names from a worker thread.
                    Dispatcher.Invoke(() =>
                    {
                        _propertyGrid.Invalidate();
                    }, System.Windows.Threading.DispatcherPriority.Normal);
                }
                if (e.PropertyName == "InValidate")
                {
                    Dispatcher.Invoke(() =>
                    {
                        _propertyGrid.Invalidate();
                    }, System.Windows.Threading.DispatcherPriority.Normal);
                }
            }
        }


        /// <summary>
        /// Invalidate propertygrid when input file is changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void RecentInputFileUpload_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedIndex")
            {
                _propertyGrid.Invalidate();
            }
        }

        /// <summary>
        /// Every earth-curvature change redraws the grid, whatever property changed, under the
        /// IsInvalidating guard; errors are logged instead of being rethrown.
        /// </summary>
        void ViewShedEarthCurvature_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                var vm = DataContext as ViewShedViewmodel;
                // IsInvalidating is shared by all the option handlers. While one redraw runs, any
                // change events it causes are ignored, so the grid is not invalidated recursively.
                if (vm != null && (vm.IsInvalidating == false))
                {
                    vm.IsInvalidating = true;
                    _propertyGrid.Invalidate();
                    vm.IsInvalidating = false;
                }
            }
            catch (Exception ex)
            {
                LogUtil.WriteLog(ex);
            }
        }

        void ViewShedSinglePointMoreOptions_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var vm = DataContext as ViewShedViewmodel;
            if (vm != null && (vm.IsInvalidating == false))
            {
                // Only these five names cause a redraw. Smoothing, use-sweep-angle and
                // classified-raster are the flags ViewshedOptionsFilter reads for single-point
                // options, so changing one of them can show or hide the filter width, sweep and
                // classification rows.
                if (e.PropertyName == "ViewShedSinglePointSmoothing" || e.PropertyName == "ViewShedSinglePointUseSweepAngle" || e.PropertyName == "ViewShedSinglePointSweepAzimuth" || e.PropertyName == "ViewShedSinglePointSweepAngle"
                    || e.PropertyName == "ViewShedSinglePointOutputClassifiedRaster")
                {
                    // The guard is set before Invalidate and cleared after it, so change events
                    // raised while the grid refreshes are dropped by the check above.
                    vm.IsInvalidating = true;

                    //Validation happens only in invalidate which is needed for the screen update
                    // of the type field which is within the moreoption field.
                    _propertyGrid.Invalidate();
                    vm.IsInvalidating = false;
                }

                // The output type is updated after the redraw. Example: ticking classified raster
                // redraws once, then SetSinglePointOutType runs with IsInvalidating back at false.
                if (e.PropertyName == "ViewShedSinglePointOutputClassifiedRaster")
                {
                    vm.SetSinglePointOutType();
                }
            }
        }

        void ViewShedMultiPointsMoreOptions_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var vm = DataContext as ViewShedViewmodel;
            if (vm != null && (vm.IsInvalidating == false))
            {
                // This list differs from the single-point one. It has no sweep azimuth or angle
                // names but adds ComputeVisibilityCount, which the filter uses to hide the
                // smoothing row, while smoothing in turn hides the count row.
                if (e.PropertyName == "ViewShedMultiPointsSmoothing" || e.PropertyName == "ViewShedMultiPointsUseSweepAngle" || e.PropertyName == "ViewShedMultiPointsOutputClassifiedRaster" || e.PropertyName == "ViewShedMultiPointsComputeVisibilityCount")
                {
                    vm.IsInvalidating = true;
                    _propertyGrid.Invalidate();
                    vm.IsInvalidating = false;
                }
               
                if (e.PropertyName == "ViewShedMultiPointsOutputClassifiedRaster")
                {
                    // Same order as the single-point handler: the grid is redrawn first, then the
                    // multi-point output type is set.
                    vm.SetMultiPointsOutType();
                }
            }
        }
        /// <summary>
        /// Acts only when the combo box text is one of the two localized origin labels. It then
        /// redraws the grid and sets the output type for the chosen origin, all under the
        /// IsInvalidating guard.
        /// </summary>
        private void ViewShedOrigin_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            if (comboBox != null)
            {
                // The labels come from the resource strings, so the comparison matches the
                // displayed localized text; a null lookup simply makes Equals return false.
                string strMultiplePoint = Strings.ResourceManager.GetString("ViewShed_MultiplePoint");
                string strSinglePoint = Strings.ResourceManager.GetString("ViewShed_SinglePoint");
                if (comboBox.Text.Equals(strMultiplePoint) || comboBox.Text.Equals(strSinglePoint))
                {
                    var vm = DataContext as ViewShedViewmodel;
                    if (vm != null && (vm.IsInvalidating == false))
                    {
                        vm.IsInvalidating = true;
                        _propertyGrid.Invalidate();

                        // Index 1 is handled as the multi-point origin and 0 as the single point;
                        // any other index only redraws the grid.
                        if (vm.ViewShedOrigin.SelectedIndex == 1)
                        {
                            vm.SetMultiPointsOutType();
                        }
                        else if (vm.ViewShedOrigin.SelectedIndex == 0)
                        {
                            vm.SetSinglePointOutType();
                        }

                        // The flag is cleared only after the output type is set, so any option
                        // changes raised by SetMultiPointsOutType or SetSinglePointOutType are
                        // ignored by the handlers that check it.
                        vm.IsInvalidating = false;
                    }
                }
            }
        }

        private void Height_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Walks the visual tree below the element depth first. Each Expander found gets exactly
        /// one Expanded handler, since the handler is removed before it is added. Each TextBox
        /// bound to a grid row named Sweep Angle or Sweep Azimuth, compared case-insensitively, has
        /// IsEnabled set to the given value.
        /// </summary>
        void FindChild(UIElement uiElement,bool enabled)
        {
            var expander = uiElement as Expander;
            if (expander != null)
            {
                expander.Expanded -= expander_Expanded;
                expander.Expanded += expander_Expanded;
            }

            int count = VisualTreeHelper.GetChildrenCount(uiElement);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(uiElement, i);
                // TextBoxes are not searched further; only non-TextBox children are descended
                // into.
                TextBox txt = child as TextBox;
                if (txt != null)
                {
                    PropertyGridItem grd = txt.DataContext as PropertyGridItem;
                    if (grd != null && (grd.PropertyName.Equals("Sweep Angle", StringComparison.InvariantCultureIgnoreCase) || grd.PropertyName.Equals("Sweep Azimuth", StringComparison.InvariantCultureIgnoreCase)))
                        txt.IsEnabled = enabled;
                }
                else
                {
                    // The recursion reaches nested expanders too, so expanders deeper in the grid
                    // also get the handler.
                    FindChild(child as UIElement,enabled);
                }

                
            }

        }


        void expander_Expanded(object sender, RoutedEventArgs e)
        {
            // Expanding a tracked expander disables the sweep angle and azimuth text boxes inside
            // it; nothing in this class enables them again.
            FindChild(sender as UIElement , false);
        }

        /// <summary>
        /// On the mouse left button down on the grid view, get the selected point information when the origin is a single point
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                // Runs only when MiProAddInBase.PassiveSelectionEventHandlingEnabled is set and
                // the origin index is 0 (single point). Any error is swallowed, and the base
                // handler runs in every case.
                if (MiProAddInBase.PassiveSelectionEventHandlingEnabled)
                {   
                    var viewModel = DataContext as ViewShedViewmodel;
                    if (viewModel != null)
                    {
                        if(viewModel.ViewShedOrigin.SelectedIndex == 0)
                        {
                            // To get point selection information if in single point output
                            viewModel.GetSelectedPointInfo();                            
                        }
                    }
                }
            }
            catch (Exception)
            {
                //suppress
            }
            base.OnPreviewMouseLeftButtonDown(e);
        }
    }

    /// <summary>
    /// Shows or hides viewshed rows using the flags of the object being laid out: the main view
    /// model, or a single-point or multi-point options object. IsHidden is reset to false and the
    /// base filter applied first. Each matching rule then overwrites IsHidden, so a rule's result
    /// replaces whatever the base filter decided.
    /// </summary>
    class ViewshedOptionsFilter : BaseFilter
    {
        public override void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
        {
            args.IsHidden = false;
            base.Filter(selectedObject, item, args);

            if (selectedObject is ViewShedViewmodel)
            {
                var viewShedVm = selectedObject as ViewShedViewmodel;

                // Hide field list in the first goup if browse is selected. Single Choice input file case
                if (item.PropertyName.Equals("RecentFieldBandDetails")|| item.PropertyId.Equals("ID_FieldBandSelect"))
                {
                    // The field band rows follow the visibility of SinglefieldBandSelector; a row
                    // matches either by the name RecentFieldBandDetails or by the id
                    // ID_FieldBandSelect.
                    args.IsHidden = !viewShedVm.SinglefieldBandSelector.IsVisible;
                }
            }

            // Hide sweep azimuth option if sweep angle is false
            if (item.PropertyId.Equals("ID_ViewShedOptions_SweepAzimuth") &&
                selectedObject is SinglePointMoreOptions)
            {
                var singlePointOptions = selectedObject as SinglePointMoreOptions;
                // Sweep azimuth and sweep angle share one flag: when UseSweepAngle is false, both
                // rows are hidden.
                args.IsHidden = !singlePointOptions.ViewShedSinglePointUseSweepAngle;
            }

            if (item.PropertyId.Equals("ID_ViewShedOptions_SweepAngle") && selectedObject is SinglePointMoreOptions)
            {
                var singlePointOptions = selectedObject as SinglePointMoreOptions;
                args.IsHidden = !singlePointOptions.ViewShedSinglePointUseSweepAngle;
            }

            // Hide filter width option if smoothing is false
            if (item.PropertyId.Equals("ID_ViewShedOptions_FilterWidth") &&
                selectedObject is SinglePointMoreOptions)
            {
                var singlePointOptions = selectedObject as SinglePointMoreOptions;
                args.IsHidden = !singlePointOptions.ViewShedSinglePointSmoothing;
            }

            // Hide classification unless both classified raster output and smoothing are true
            if (item.PropertyId.Equals("ID_ViewShedOptions_Classification") &&
               selectedObject is SinglePointMoreOptions)
            {
                var singlePointOptions = selectedObject as SinglePointMoreOptions;
                // Example: classified raster true and smoothing false gives IsHidden = false ||
                // true = true; the row shows only when both flags are true.
                args.IsHidden = !singlePointOptions.ViewShedSinglePointOutputClassifiedRaster || !singlePointOptions.ViewShedSinglePointSmoothing;
            }


            // Hide sweep azimuth option if sweep angle is false
            if (item.PropertyId.Equals("ID_ViewShedOptions_SweepAzimuth") &&
                selectedObject is MultiPointsMoreOptions)
            {
                var multiPointsOptions = selectedObject as MultiPointsMoreOptions;
                args.IsHidden = !multiPointsOptions.ViewShedMultiPointsUseSweepAngle;
            }

            if (item.PropertyId.Equals("ID_ViewShedOptions_SweepAngle") &&
                selectedObject is MultiPointsMoreOptions)
            {
                var multiPointsOptions = selectedObject as MultiPointsMoreOptions;
                args.IsHidden = !multiPointsOptions.ViewShedMultiPointsUseSweepAngle;
            }

            // Hide filter width option if smoothing is false
            if (item.PropertyId.Equals("ID_ViewShedOptions_FilterWidth") &&
                selectedObject is MultiPointsMoreOptions)
            {
                var multiPointsOptions = selectedObject as MultiPointsMoreOptions;
                args.IsHidden = !multiPointsOptions.ViewShedMultiPointsSmoothing;
            }

            // Hide classification unless both classified raster output and smoothing are true
            if (item.PropertyId.Equals("ID_ViewShedOptions_Classification") &&
               selectedObject is MultiPointsMoreOptions)
            {
                var multiPointsOptions = selectedObject as MultiPointsMoreOptions;
                args.IsHidden = !multiPointsOptions.ViewShedMultiPointsOutputClassifiedRaster || !multiPointsOptions.ViewShedMultiPointsSmoothing;
            }

            // Hide smoothing option if Compute Visibility Count is true
            if (item.PropertyId.Equals("ID_ViewShedMultiPointsSmoothing") &&
                selectedObject is MultiPointsMoreOptions)
            {
                var multiPointsOptions = selectedObject as MultiPointsMoreOptions;
                // Smoothing and visibility count hide each other. With ComputeVisibilityCount true
                // the smoothing row is hidden, and with smoothing true the count row is hidden. If
                // only one is on, only that row shows; if both are off, both rows show.
                args.IsHidden = multiPointsOptions.ViewShedMultiPointsComputeVisibilityCount;
            }

            // Hide Compute Visibility Count option if smoothing is true
            if (item.PropertyId.Equals("ID_ViewShedMultiPointsComputeVisibilityCount") &&
                selectedObject is MultiPointsMoreOptions)
            {
                var multiPointsOptions = selectedObject as MultiPointsMoreOptions;
                args.IsHidden = multiPointsOptions.ViewShedMultiPointsSmoothing;
            }
        }
    }

    /// <summary>
    ///  Class which does the validation for the ViewShedPointXy textbox.
    ///  The viewmodel for the ViewShedPointXy is with IDataError interface, but the validation is not getting fired 
    ///  hence added this custom validator.
    ///   As the outside object validation is not getting invoked, this custom validator is used for calling 
    ///   the other validation which is currently there in the class
    /// </summary>
    public class ValidatorSinglePointXY : ValidationRule
    {
        /// <summary>
        /// Override of the default validate function. Which does the validation of the text field
        /// calling the class validate for other checks.
        /// </summary>
        /// <param name="value"> Value of the text field</param>
        /// <param name="owner"> Owner of the binding expression </param>
        /// <returns></returns>
        public override ValidationResult Validate(object value,
             System.Globalization.CultureInfo cultureInfo, System.Windows.Data.BindingExpressionBase owner)
        {
            try
            {
                // The owner is cast to BindingExpression to reach its BindingGroup. An owner of
                // another type, or a null owner, throws and falls into the catch, which returns
                // the invalid-number result.
                BindingGroup bindinggroup = ((System.Windows.Data.BindingExpression)owner).BindingGroup;
                if (bindinggroup != null)
                {
                    // The first item of the group is expected to be the grid row whose value is
                    // the SinglePointXy. Without a group or such a row, the value is accepted.
                    PropertyGridItem grdItem = bindinggroup.Items[0] as PropertyGridItem;
                    if (grdItem != null)
                    {
                        SinglePointXy pointXy = grdItem.PropertyValue as SinglePointXy;
                        object xCoordinate;
                        // TryGetValue reads the value proposed for XCoordinate in the group, which
                        // may not yet be written to the object. That value is then parsed as a
                        // double with the current culture, so "12.5" passes while "abc" or an
                        // empty string fails.
                        bool isXValid = bindinggroup.TryGetValue(pointXy, "XCoordinate", out xCoordinate);
                        if (isXValid)
                        {
                            double xcoord;
                            isXValid = Double.TryParse((string)xCoordinate, out xcoord);                         
                        }

                        object yCoordinate;
                        bool isYValid = bindinggroup.TryGetValue(pointXy, "YCoordinate", out yCoordinate);
                        if (isYValid)
                        {
                            double ycoord;
                            isYValid = Double.TryParse((string)yCoordinate, out ycoord);
                        }
                        // If either coordinate fails, the row is marked as having an error, the
                        // owning view model is set invalid, and the localized invalid-number
                        // message is returned. Otherwise both flags are reset to valid.
                        if (!(isXValid) || !(isYValid))
                        {
                            grdItem.HasError = true;
                            ((ViewModels.BaseVm)(grdItem.Instance)).IsValid = false;
                            return new ValidationResult(false, Strings.ResourceManager.GetString("ErrorMessage_InvalidNumber"));
                        }
                        else
                        {
                            grdItem.HasError = false;
                            ((ViewModels.BaseVm)(grdItem.Instance)).IsValid = true;
                            this.Validate(value, cultureInfo);
                        }  
                            
                        
                        return new ValidationResult(true, null);
                    }
                    
                }
            }
            catch (Exception)
            {

               return new ValidationResult(false, Strings.ResourceManager.GetString("ErrorMessage_InvalidNumber"));
            }
            return new ValidationResult(true, null);
        }


        /// <summary>
        ///  Override of the validate interface implementated for the IDataError. 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="cultureInfo"></param>
        /// <returns></returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Required because this overload is abstract on ValidationRule. It accepts every value
            // and leaves the checks to the owner-aware overload above.
            return new ValidationResult(true, null);

        }
    }
}
