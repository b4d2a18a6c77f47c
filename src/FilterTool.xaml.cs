/*
 * Shows the filter settings of a FilterViewModel in a property grid whose rows FilterCustomFilter
 * hides or shows. The constructor installs that filter and a Filterkernel editor for
 * FilterkernelVM values. When the DataContext becomes a FilterViewModel, it is selected in the
 * grid and its property changes are watched. Changes to the filter choice, field type or convert
 * option queue a call to the grid's Invalidate so row visibility can follow the new selection.
 */
using TeltaTro.RasterEngine.UI.Models;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;
using System;
using System.Windows;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public partial class FilterTool : PropertyGridContainer
    {
        /// <summary>
        /// Parameterless delegate type matching the grid's Invalidate, needed to pass that method
        /// to Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void Invalidate();

        public FilterTool()
        {
            this.InitializeComponent();
            this._propertyGrid.CustomFilter = new FilterCustomFilter();
            this._propertyGrid.Editors.Add(new CustomTypeEditor { EditorTemplate = this.FindResource("FilterkernelTemplate") as DataTemplate, ElementType = typeof(TeltaTro.RasterEngine.UI.ViewModels.FilterkernelVM), PanelType = ItemDisplayPanelType.CustomPanel });
            this.DataContextChanged += FilterTool_DataContextChanged;
        }

        void FilterTool_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldViewModel = e.OldValue as FilterViewModel;
            if (oldViewModel != null)
                oldViewModel.PropertyChanged -= vm_PropertyChanged;
            // Any other DataContext type leaves the grid's current object in place.
            var viewModel = this.DataContext as FilterViewModel;
            if (viewModel != null)
            {
                this._propertyGrid.SelectedObject = viewModel;
                viewModel.PropertyChanged -= vm_PropertyChanged;
                viewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(vm_PropertyChanged);
            }
        }

        private void vm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            FilterTool.Invalidate invalidate = new FilterTool.Invalidate(this._propertyGrid.Invalidate);

            // Only these four property names trigger a refresh; all other changes leave the grid
            // as it is.
            if (e.PropertyName == "InValidate" || e.PropertyName == "IsConvertFieldTypeOptionVisible" || e.PropertyName == "FilterSubCategory" || e.PropertyName == "SelectedFieldType")// update the property grid with the custom filterings according the selected filter!
            {
                // BeginInvoke queues the refresh and returns at once, so the refresh runs on the
                // UI thread after the current change has finished.
                this.Dispatcher.BeginInvoke(invalidate, System.Windows.Threading.DispatcherPriority.Normal, null);
            }
        }

        private void FilterSubCatChange(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // Unlike vm_PropertyChanged, Invoke waits until the refresh has run.
            this.Dispatcher.Invoke(new Action(() => 
            {
                _propertyGrid.Invalidate();
            }), System.Windows.Threading.DispatcherPriority.Normal);
        }
    }

    /// <summary>
    /// Row visibility rules for the filter tool. Rules for a selected filter come first, and the
    /// checks after that block set IsHidden again for the ids they name.
    /// </summary>
    public class FilterCustomFilter : BaseFilter
    {
        public override void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
        {
            // Every row starts visible and the base filter may then hide it; for objects other
            // than FilterViewModel the base result stands.
            args.IsHidden = false;
            base.Filter(selectedObject, item, args);
            var vm = selectedObject as FilterViewModel;
            if (vm == null)
                return;


            var filterModel = vm.GetSelectedFilter();
            if (filterModel != null)
            {
                // Row and column counts appear only for filters in the ImageCorrection, Defined or
                // Pre folders.
                if (item.PropertyId.Equals("ID_Filter_Columns") || item.PropertyId.Equals("ID_Filter_Rows"))
                {
                    if (filterModel.FolderType != FilterFolderEnum.ImageCorrection && filterModel.FolderType != FilterFolderEnum.Defined &&
                        filterModel.FolderType != FilterFolderEnum.Pre)
                    {
                        args.IsHidden = true;
                    }
                    else
                    {
                        args.IsHidden = false;
                    }
                }
                else if (item.PropertyId.Equals("ID_Filter_StdDev") || item.PropertyId.Equals("ID_Filter_UseStdDev"))
                {
                    // Standard deviation rows apply only to CustomGaussianFilter.
                    if (filterModel is CustomGaussianFilter)
                    {
                        args.IsHidden = false;
                    }
                    else
                    {
                        args.IsHidden = true;
                    }
                }
                else if (item.PropertyId.Equals("ID_FilterTool_Properties"))
                {
                    // Whatever this branch sets, the ID_FilterTool_Properties check further down
                    // assigns IsHidden again and decides the final value.
                    if (filterModel.FolderType == FilterFolderEnum.Defined)
                        args.IsHidden = true;
                }
                else if (item.PropertyId.Equals("ID_Filter_SelectFilter") && filterModel.FolderType == FilterFolderEnum.User)
                {
                    args.IsHidden = true;
                }

            }
            else if (item.PropertyId.Equals("ID_Filter_Columns") || item.PropertyId.Equals("ID_Filter_Rows") || item.PropertyId.Equals("ID_Filter_StdDev") || item.PropertyId.Equals("ID_Filter_UseStdDev"))
            {
                // With no filter selected, the size and standard deviation rows are always hidden.
                args.IsHidden = true;
            }
            else if (item.PropertyId.Equals("ID_Filter_SelectFilter"))
            {
                if (vm.SelectedFieldType == Models.Raster.ExtendedFieldType.Unknown)
                    args.IsHidden = true;
            }
            
            // Band selection rows follow the selector's own visibility. The first test is on
            // PropertyName, not PropertyId.
            if (item.PropertyName.Equals("RecentFieldBandDetails") || item.PropertyId.Equals("ID_FieldBandSelect"))
            {
                args.IsHidden = !vm.SinglefieldBandSelector.IsVisible;
                return;
            }

            if (item.PropertyId.Equals("ID_Filter_MinimumRegionArea"))
            {
                // Minimum region area is shown only for an Unknown field type in the Post
                // category. Categories are compared by enum name, for example a
                // SelectedValue.Value of "Post".
                args.IsHidden = vm.SelectedFieldType != Models.Raster.ExtendedFieldType.Unknown ||
                                vm.FilterCategory.SelectedValue.Value != FilterFolderEnum.Post.ToString();
                return;
            }

            if (item.PropertyId.Equals("ID_FilterTool_Properties"))
            {
                // Hidden for the Defined category, or for an Unknown field type in Post. Example:
                // an Unknown type in category Post hides this row and shows the minimum region
                // area row instead.
                args.IsHidden = (vm.SelectedFieldType == Models.Raster.ExtendedFieldType.Unknown &&
                                 vm.FilterCategory.SelectedValue.Value == FilterFolderEnum.Post.ToString()) ||
                                vm.FilterCategory.SelectedValue.Value == FilterFolderEnum.Defined.ToString();
                return;
            }
            if (item.PropertyId.Equals("ID_Filter_SelectFilter"))
            {
                // This assignment replaces the User-folder rule above: the filter picker is hidden
                // exactly when the field type is Unknown.
                args.IsHidden = vm.SelectedFieldType == Models.Raster.ExtendedFieldType.Unknown;
                return;
            }

            if (item.PropertyId.Equals("ID_Filter_SelectFilterString"))
            {
                // The text form of the filter choice is shown only for an Unknown field type
                // together with the Defined category.
                args.IsHidden = !(vm.SelectedFieldType == Models.Raster.ExtendedFieldType.Unknown &&
                                  vm.FilterCategory.SelectedValue.Value == FilterFolderEnum.Defined.ToString());
            }
        }
    }
}
