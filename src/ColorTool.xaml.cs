/*
 * Hosts a property grid that edits a color view model. It wires category editor templates, a
 * NullColorPicker editor and a filter that hides or locks rows based on the selected object's
 * state. SetViewModelContext makes the view model both the DataContext and the grid's selection,
 * and subscribes to its changes so that selected properties trigger a grid Invalidate. On unload
 * the mediator registration is dropped and the view model is asked to clean up. A value converter
 * maps a selected tab back to a color channel.
 */
namespace TeltaTro.RasterEngine.UI.Controls
{
	using TeltaTro.RasterEngine.Common;
	using TeltaTro.RasterEngine.UI.Models;
	using TeltaTro.RasterEngine.UI.ViewModels;
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;
	using Strings = TeltaTro.RasterEngine.UI.Resources.Strings;

	/// <summary>
	/// Interaction logic for ColorTool.xaml
	/// </summary>
	public partial class ColorTool : PropertyGridContainer
    {
		/// <summary>
		/// Initializes a new instance of the ColorTool class.
		/// </summary>
		public ColorTool()
        {
            // _propertyGrid, _processButton and the templates looked up with FindResource come
            // from the XAML, so this call must come before AttachCustomEditors and the lookups
            // below.
            this.InitializeComponent();
            this.IsCompressionSettingSupported = false;
            // Cleanup is tied to Unloaded, and the handler does nothing unless a view model has
            // been assigned.
            this.Unloaded += new RoutedEventHandler(ColorTool_Unloaded);
            this.AttachCustomEditors();
            // The caption is fetched by resource key, so ResourceManager resolves it for the
            // current UI culture.
            _processButton.Content = Strings.ResourceManager.GetString("Command_ApplySettings");
            // A binding with only a Source supplies the footer template object itself as the bound
            // value.
            this.SetBinding(RasterContainer.FooterTemplateProperty, new System.Windows.Data.Binding() { Source = (DataTemplate)this.FindResource("ColorFooterTemplate") });
		}

        private void ColorTool_Unloaded(object sender, RoutedEventArgs e)
        {
            // A null DataContext means SetViewModelContext was never called, so there is nothing
            // to unregister. When a context is present, unregistration runs before the view
            // model's cleanup request.
            if (this.DataContext != null)
            {
                ColorMediator.Instance.UnRegisterAdvancedColorViewModel();
                (this.DataContext as ColorVMBase).OnRequestCleanup();
            }
        }

        /// <summary>
        /// The same view model becomes the DataContext, which the filter, FindDataGrid and the
        /// unload handler read, and also the object the grid edits.
        /// </summary>
        public void SetViewModelContext(object sender, ColorVMBase contextVm)
        {
            this.DataContext = contextVm;
            _propertyGrid.SelectedObject = contextVm;
            contextVm.PropertyChanged += vm_PropertyChanged;
        }

        /// <summary>
        /// Resets the interval grid's data source before Invalidate, so its rows show the
        /// histogram's current user-defined break intervals.
        /// </summary>
        private void DataTransform_PropChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.FindDataGrid(_propertyGrid);
            _propertyGrid.Invalidate();
        }

        private void vm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only these three property names cause a refresh, and only while the context is a
            // BaseVm. The refresh matters because row visibility and read-only state in
            // IntervalCustomFilter depend on values such as IsBandPassApplied.
            if (e.PropertyName == "InValidate" ||
                e.PropertyName == "IsBandPassApplied" ||
                e.PropertyName == "IsMultiFieldBand")
                if (this.DataContext is BaseVm)
                {
                    _propertyGrid.Invalidate();
                }
        }

        private void TransformSettingsType_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            _propertyGrid.Invalidate();
        }

        /// <summary>
        /// Walks the visual tree below parent. It returns null at once when the context is not a
        /// ColorTableViewModel. Any DataGrid reached, at any depth, may have its source reset along
        /// the way.
        /// </summary>
        private DataGrid FindDataGrid(DependencyObject parent)
        {
            DataGrid foundGrid = null;

            ColorTableViewModel vm = this.DataContext as ColorTableViewModel;
            if (vm == null)
                return null;

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child != null)
                {
                    DataGrid grid = child as DataGrid;
                    if (grid != null)
                    {
                        foundGrid = grid;
                        // Rebinding is skipped while the grid has a valid current cell, which
                        // keeps the current edit position. Assigning null first makes the grid
                        // rebuild its rows even when the collection instance is the same.
                        if (foundGrid.CurrentCell.IsValid == false)
                        {
                            foundGrid.ItemsSource = null;
                            foundGrid.ItemsSource = vm.HistogramVm.UserDefinedBreakIntervals;
                        }

                        // The search stops at the first grid among siblings, so later siblings are
                        // not visited.
                        break;
                    }
                    else
                    {
                        FindDataGrid(child);
                    }
                }
            }
            return foundGrid;
        }

        private void AttachCustomEditors()
        {
            // Categories are matched by their localized display names, and each name is mapped to
            // a template from this control's resources.
            _propertyGrid.CategoryEditors.AddRange(new List<CategoryEditor>() {
                    new CategoryEditor() {CategoryName = Strings.ResourceManager.GetString("ColorTool_Histogram"), EditorTemplate = this.FindResource("SimpleHistogramTemplate") as DataTemplate },
				    new CategoryEditor() {CategoryName = Strings.ResourceManager.GetString("ColorTool_ClassifiedHistogram"), EditorTemplate = this.FindResource("ClassifiedHistogramTemplate") as DataTemplate},
					new CategoryEditor() {CategoryName = Strings.ResourceManager.GetString("ColorTool_AllChannelTransformSettings"), EditorTemplate = this.FindResource("CommonTransformTemplate") as DataTemplate },
					new CategoryEditor() {CategoryName = Strings.ResourceManager.GetString("ColorTool_IndividualTransformSettings"), EditorTemplate = this.FindResource("RGBTransformTemplate") as DataTemplate},
                    new CategoryEditor() {CategoryName = Strings.ResourceManager.GetString("ColorTool_RgbHistogram"),EditorTemplate = this.FindResource("ColorHistogramVmTemplate") as DataTemplate}
                });
            // Properties of type NullColorPicker are edited with the NullColorPicker template.
            _propertyGrid.Editors.AddRange(new List<CustomTypeEditor>(){
                    new CustomTypeEditor(){EditorTemplate = this.FindResource("NullColorPicker") as DataTemplate,ElementType = typeof(NullColorPicker)}
                });
            _propertyGrid.CustomFilter = new IntervalCustomFilter();
        }
	}

    #region Filter TO Control Visibility using attribute

    public class IntervalCustomFilter : IDataFilter
    {
        public void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
        {
            // Each call starts from visible and editable, so only the rules below can hide or lock
            // a row.
            args.IsHidden = false;
            args.IsReadOnly = false;

            var vm = selectedObject as ColorVMBase;
            if (vm != null)
            {
                if (item.PropertyId.Equals("ID_RGBDisplayModes"))
                {
                    // A display-mode choice with a single option is hidden because there is
                    // nothing to choose.
                    if (vm.RGBDisplayModes.ItemSource.Count == 1)
                        args.IsHidden = true;
                }
            }
            var colorTableVm = selectedObject as ColorTableViewModel;
            if (colorTableVm != null)
            {
                if (item.PropertyId.Equals("ID_ColorToolIntervals") && selectedObject is ColorTableViewModel &&
                    colorTableVm.HistogramVm.IntervalInputVisibility != Visibility.Visible)
                    args.IsHidden = true;

                // The transparency row is locked unless band pass is applied, but only while the
                // transform's selected index is not 3. For example, index 1 with IsBandPassApplied
                // false gives IsReadOnly true, while index 3 leaves the row editable.
                if (item.PropertyId.Equals("ID_ColorToolTransparent") && colorTableVm.DataTransformVm.SelectedIndex != 3 && selectedObject is ColorTableViewModel)
                    args.IsReadOnly = colorTableVm.IsBandPassApplied ? false : true;

                // The field-band row follows GridFieldBandInfo.IsVisible directly.
                if (item.PropertyId.Equals("ID_FieldBand"))
                    args.IsHidden = colorTableVm.GridFieldBandInfo.IsVisible ? false : true;
            }
            else if (selectedObject is RGBColorVm)
            {
                var colorVm = selectedObject as RGBColorVm;
                if (item.PropertyId.Equals("ID_AllChannelTransformSettings"))
                {
                    // TransformSettingsType works as a switch. Index 1 hides the all-channel
                    // settings and index 0 hides the per-channel settings, so for either index
                    // only one of the two groups is shown.
                    if (colorVm.TransformSettingsType.SelectedIndex == 1)
                        args.IsHidden = true;
                }
                else if (item.PropertyId.Equals("ID_IndividualTransformSettings"))
                {
                    if (colorVm.TransformSettingsType.SelectedIndex == 0)
                        args.IsHidden = true;
                }
                else if (item.PropertyId.Equals("ID_UnderViewInterpolationMethod"))
                {
                    // This row is shown only while the user preferences handler reports
                    // BlockAccess, and the preferences are read again on every filter call.
                    args.IsHidden = RasterConfig.GetUserPreferences().Handler.BlockAccess ? false : true;
                }
            }
            else if (selectedObject is ColorTableMoreOptions)
            {
                // ColorTableMoreOptions uses the same BlockAccess rule for the interpolation row.
                if (item.PropertyId.Equals("ID_UnderViewInterpolationMethod"))
                {
                    args.IsHidden = RasterConfig.GetUserPreferences().Handler.BlockAccess ? false : true;
                }
            }
        }
    }
    #endregion
    #region Value Converter

    /// <summary>
    /// Only ConvertBack maps a value: it turns the selected TabItem's Name into a color channel,
    /// while Convert returns null.
    /// </summary>
    public class TabItemToActiveTransformTypeConverter : System.Windows.Data.IValueConverter
    {


        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }


        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var selectedTab = value as TabItem;
            if (selectedTab != null)
            {

                // Unknown tab names and values that are not a TabItem both fall back to Red. For
                // example, a tab named tbiBlue yields Blue, and a tab named tbiAlpha yields Red.
                switch (selectedTab.Name)
                {
                    case "tbiRed":
                        return RenderComponent.Red;
                    case "tbiGreen":
                        return RenderComponent.Green;
                    case "tbiBlue":
                        return RenderComponent.Blue;
                    default:
                        return RenderComponent.Red;
                }
            }
            return RenderComponent.Red;
        }
    }
    #endregion
}
