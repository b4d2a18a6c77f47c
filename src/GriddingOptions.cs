/*
 * Hosts a property grid for editing a GriddingOptionsVm and carries its edits back to the
 * enclosing grid-creation panel. Each data context change runs Init, which hooks the view model
 * and its clip region selector to a handler that invalidates the grid, installs
 * GriddingOptionsFilter to show or hide rows from the model's flags and selections, and selects
 * the model into the grid. Cell edits in the invalid value and range tables set an IsValid flag on
 * this control's view model and on the parent's OptionsVm, and the Tab key commits edits so those
 * checks run. OK copies the options into the parent GridCreationViewModel, while OK and Cancel
 * both close the hosting tab and restore the container footer.
 * ValidateCreateRasterDataIntervalValue is a row-level rule for interval lines.
 */
namespace TeltaTro.RasterEngine.UI.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using ViewModels;
    using ViewModels.Processing;
    using Models;
    using System.Windows.Data;
    using TeltaTro.RasterEngine.UI.Helpers;
    using Strings = TeltaTro.RasterEngine.UI.Resources.Strings;

    /// <summary>
    /// Interaction logic for GriddingOptions.xaml
    /// </summary>
    public partial class GriddingOptions : UserControl
    {
        public GriddingOptions()
        {
            this.InitializeComponent();
            // Registers a topdown editor template from this control's resources for
            // GriddingInValidRange properties shown in the grid; FindResource throws if the key is
            // missing, so the resource has to exist in the XAML loaded by InitializeComponent
            // above.
            this.propertyGrid.Editors.Add(new CustomTypeEditor { EditorTemplate = (DataTemplate)this.FindResource("GriddingInValidRange"), ElementType = typeof(ViewModels.Gridding.GriddingInValidRange), PanelType = ItemDisplayPanelType.Topdown });

            this.Name = "pnlGriddingFilterOpions";
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(this.GriddingOptions_DataContextChanged);
        }

        /// <summary>
        /// Detaches the previous view model from both event sources before Init attaches the new
        /// one, so a replaced model no longer invalidates the grid.
        /// </summary>
        void GriddingOptions_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldModel = e.OldValue as GriddingOptionsVm;
            if (oldModel != null)
            {
                oldModel.PropertyChanged -= this.ViewModel_PropertyChanged;
                oldModel.ClipRegionTypesVm.PropertyChanged -= this.ViewModel_PropertyChanged;
            }

            this.Init();
        }

        /// <summary>
        /// Binds the grid to an options view model: an explicit options_vm wins over the
        /// DataContext, and when neither yields a GriddingOptionsVm nothing changes. It may be
        /// called directly as well as from the data context handler.
        /// </summary>
        public void Init(GriddingOptionsVm options_vm = null)
        {
            var model = this.DataContext as GriddingOptionsVm;
            if (options_vm != null)
            {                
                model = options_vm;
            }

            if (model != null)
            {
                this.propertyGrid.CustomFilter = new GriddingOptionsFilter();
                // Removing before adding keeps a single subscription when Init runs more than once
                // for the same model, for example once from a data context change and once with an
                // explicit argument.
                model.PropertyChanged -= this.ViewModel_PropertyChanged;
                model.PropertyChanged += this.ViewModel_PropertyChanged;
                model.ClipRegionTypesVm.PropertyChanged -= this.ViewModel_PropertyChanged;
                model.ClipRegionTypesVm.PropertyChanged += this.ViewModel_PropertyChanged;

                // The editable tables get fresh observable copies of the stored lines only when
                // the stored lists have entries; with empty stored lists the tables' current
                // collections are left in place.
                if (model.InValidRange.OptionsModel.InValidValueLines.Count != 0)
                {
                    model.InValidRange.InValidValueLines = new System.Collections.ObjectModel.ObservableCollection<InValidValueLine>(model.InValidRange.OptionsModel.InValidValueLines);
                }

                if (model.InValidRange.OptionsModel.InValidRangeLines.Count != 0)
                {
                    model.InValidRange.InValidRangeLines = new System.Collections.ObjectModel.ObservableCollection<InValidRangeLine>(model.InValidRange.OptionsModel.InValidRangeLines);
                }

                // Assigned last, so the grid first shows the model with the filter already
                // installed.
                this.propertyGrid.SelectedObject = model;
            }
        }

        /// <summary>
        /// Relays view model changes to the grid only while the DataContext is a GriddingOptionsVm,
        /// so a model passed to Init under some other data context does not refresh the grid.
        /// </summary>
        void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (this.DataContext is GriddingOptionsVm)
            {
                // These names include the flags and selectors GriddingOptionsFilter reads; any
                // other property change leaves the grid alone.
                if (e.PropertyName == "IsInValidRangeSpecified" || e.PropertyName == "IsBackGroundConversionSpecified" ||
                    e.PropertyName == "IsAboveCapValueSpecified" || e.PropertyName == "IsBelowCapValueSpecified" || e.PropertyName == "SelectedOptionsModelChanged" || e.PropertyName == "ApplyToAll"
                    || e.PropertyName == "SelectedRegionType" || e.PropertyName == "LasFilterRule" || e.PropertyName == "LasIntensityFilterRule" || e.PropertyName == "LasReturnFilterRule")
                {
                    // Invoke runs the invalidation on the control's dispatcher thread and blocks
                    // the raising thread until it finishes, so changes raised off the UI thread
                    // still reach the grid.
                    this.Dispatcher.Invoke(new System.Action(() =>
                    {
                        this.propertyGrid.Invalidate();
                    }),
                    System.Windows.Threading.DispatcherPriority.Normal);
                }
            }
        }

        /// <summary>
        /// Commits the edited options. The host grid is found from the clicked element, and the
        /// options come from the sender's DataContext through a direct cast, which throws if that
        /// context is not a GriddingOptionsVm.
        /// </summary>
        private void OK_OnClick(object sender, RoutedEventArgs e)
        {
            var parentPropertyGrid = PropertyGrid.FindTopmostPropertyGridInVisualTree(e.Source as DependencyObject);
            var vm = parentPropertyGrid.SelectedObject as GridCreationViewModel;
            var dataConditionCollection = ((GriddingOptionsVm)((FrameworkElement)sender).DataContext).DataConditioningCollection;

            // Options are copied only when the host grid's selected object is a
            // GridCreationViewModel and the conditioning collection exists; with ApplyToAll set,
            // ApplySameOptionsToAllBands runs before the collection is copied.
            if ((vm != null) && (dataConditionCollection != null))
            {
                vm.OptionsVm = ((GriddingOptionsVm)((FrameworkElement)sender).DataContext);
                if (vm.OptionsVm.ApplyToAll)
                {
                    vm.OptionsVm.ApplySameOptionsToAllBands();
                }

                vm.DataConditioningCollection = dataConditionCollection;
            }

            // The tab and footer are restored whether or not anything was copied; the footer
            // belongs to the RasterContainer three Parent levels above the host grid, and the
            // casts throw if the tree has another shape.
            parentPropertyGrid.RemoveTab(0);
            ((RasterContainer)((FrameworkElement)((FrameworkElement)parentPropertyGrid.Parent).Parent).Parent).FooterVisibility = Visibility.Visible;
            return;
        }

        /// <summary>
        /// Closes the tab like OK but leaves the parent's OptionsVm and conditioning collection
        /// unassigned; the host grid is searched from this control rather than from the event
        /// source.
        /// </summary>
        private void Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            var parentPropertyGrid = PropertyGrid.FindTopmostPropertyGridInVisualTree(this);
            parentPropertyGrid.RemoveTab(0);
            ((RasterContainer)((FrameworkElement)((FrameworkElement)parentPropertyGrid.Parent).Parent).Parent).FooterVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Tracks whether the edited cell in the invalid values table holds usable text. Only
        /// column 0 is checked, both this control's view model and the parent
        /// GridCreationViewModel's OptionsVm receive the same flag, and nothing happens when the
        /// host grid, its GridCreationViewModel data context or this control's view model is
        /// missing.
        /// </summary>
        private void DataGridValues_OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            var optionsVm = this.DataContext as GriddingOptionsVm;
            var parentPropertyGrid = PropertyGrid.FindTopmostPropertyGridInVisualTree(this.Parent);
            if (parentPropertyGrid == null)
            {
                return;
            }

            var vm = parentPropertyGrid.DataContext as GridCreationViewModel;
            if (vm == null)
            {
                return;
            }

            if (optionsVm == null)
            {
                return;
            }

            if (e.Column.DisplayIndex == 0)
            {
                var txt = ((TextBox)e.EditingElement).Text;
                decimal d;
                if (decimal.TryParse(txt, out d))
                {
                    vm.OptionsVm.IsValid = true;
                    optionsVm.IsValid = true;
                }
                else
                {
                    if (!string.IsNullOrEmpty(txt))
                    {
                        // Non-numeric, non-empty text leaves the state invalid only when the edit
                        // is committed: typing abc and pressing Enter gives false, while
                        // cancelling with Escape gives true because the text is discarded. Empty
                        // text and any decimal, such as 12, count as valid.
                        vm.OptionsVm.IsValid = e.EditAction == DataGridEditAction.Cancel;
                        optionsVm.IsValid = vm.OptionsVm.IsValid;
                    }
                    else
                    {
                        vm.OptionsVm.IsValid = true;
                        optionsVm.IsValid = true;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the values table's rules to both column 0 and column 1 of the ranges table. Each
        /// commit sets the flag from the edited cell alone, so a valid edit in one column resets an
        /// invalid state left by the other.
        /// </summary>
        private void DataGridRanges_OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            var optionsVm = this.DataContext as GriddingOptionsVm;
            decimal d;
            var parentPropertyGrid = PropertyGrid.FindTopmostPropertyGridInVisualTree(this.Parent);
            if (parentPropertyGrid == null)
            {
                return;
            }

            var vm = parentPropertyGrid.DataContext as GridCreationViewModel;
            if (vm == null)
            {
                return;
            }

            if (optionsVm == null)
            {
                return;
            }

            if (e.Column.DisplayIndex == 0)
            {
                var txt = ((TextBox)e.EditingElement).Text;
                if (decimal.TryParse(txt, out d))
                {
                    vm.OptionsVm.IsValid = true;
                    optionsVm.IsValid = true;
                }
                else if (!string.IsNullOrEmpty(txt))
                {
                    vm.OptionsVm.IsValid = e.EditAction == DataGridEditAction.Cancel;
                    optionsVm.IsValid = vm.OptionsVm.IsValid;
                }
                else
                {
                    vm.OptionsVm.IsValid = true;
                    optionsVm.IsValid = true;
                }
            }

            if (e.Column.DisplayIndex == 1)
            {
                var txt = ((TextBox)e.EditingElement).Text;
                if (decimal.TryParse(txt, out d))
                {
                    vm.OptionsVm.IsValid = true;
                    optionsVm.IsValid = true;
                }
                else
                {
                    if (!string.IsNullOrEmpty(txt))
                    {
                        vm.OptionsVm.IsValid = e.EditAction == DataGridEditAction.Cancel;
                        optionsVm.IsValid = vm.OptionsVm.IsValid;
                    }
                    else
                    {
                        vm.OptionsVm.IsValid = true;
                        optionsVm.IsValid = true;
                    }
                }
            }
        }

        /// <summary>
        /// Tab commits the pending edit so the CellEditEnding validity checks run as the user tabs
        /// between cells; any exception from the commit is swallowed.
        /// </summary>
        private void InValidValuesDataGrid_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Tab)
                {
                    var dataGrid = sender as DataGrid;
                    if (dataGrid != null)
                    {
                        dataGrid.CommitEdit();
                    }
                }
            }

            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same Tab handling for the invalid ranges table.
        /// </summary>
        private void InValidRangeDataGrid_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Tab)
                {
                    var dataGrid = sender as DataGrid;
                    if (dataGrid != null)
                    {
                        dataGrid.CommitEdit();
                    }
                }
            }

            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs on every left button press inside the control, before child elements handle it, and
        /// refreshes clip details from the current clip type. The selected value's text is compared
        /// with the localized region and rectangle strings, so the choice follows that text, not
        /// the key.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                var rasterConversionFilterVm = this.DataContext as GriddingOptionsVm;
                if (rasterConversionFilterVm != null)
                {
                    if (rasterConversionFilterVm.ClipRegionTypesVm.SelectedValue.Value.Equals(Strings.Clip_Regn))
                    {
                        rasterConversionFilterVm.SetPolygonFile();
                    }
                    if (rasterConversionFilterVm.ClipRegionTypesVm.SelectedValue.Value.Equals(Strings.Clip_Rect))
                    {
                        rasterConversionFilterVm.ClipRectangleRegionVm.FillRectangleRegionDetails(0,"");
                    }
                }
            }

            catch (Exception)
            {
            }

            // Exceptions from the refresh are swallowed so the base handler is always reached and
            // normal mouse handling continues.
            base.OnPreviewMouseLeftButtonDown(e);
        }
    }

    /// <summary>
    /// Decides per grid row whether it is hidden for a GriddingOptionsVm. Each row is reset to
    /// visible and passed through the base filter; the checks below then only add hiding, except
    /// the LAS filter rule row, whose flag is assigned outright.
    /// </summary>
    public class GriddingOptionsFilter : BaseFilter
    {
        public override void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
        {
            args.IsHidden = false;
            base.Filter(selectedObject, item, args);

            if (selectedObject is GriddingOptionsVm)
            {
                var model = selectedObject as GriddingOptionsVm;

                // Each optional value row is shown only while its matching Is...Specified flag is
                // true.
                if (item.PropertyId.Equals("GriddingOptions_InValidRange") && (model.IsInValidRangeSpecified == false))
                {
                    args.IsHidden = true;
                }
                
                if (item.PropertyId.Equals("GriddingOptions_BackGroundConversionValue") && (model.IsBackGroundConversionSpecified == false))
                {
                    args.IsHidden = true;
                }

                if (item.PropertyId.Equals("GriddingOptions_AboveCapValue") && (model.IsAboveCapValueSpecified == false))
                {
                    args.IsHidden = true;
                }

                if (item.PropertyId.Equals("GriddingOptions_BelowCapValue") && (model.IsBelowCapValueSpecified == false))
                {
                    args.IsHidden = true;
                }

                if (item.PropertyId.Equals("ID_DataConditioningCollection"))
                {
                    if (model.ApplyToAll)
                    {
                        args.IsHidden = true; 
                    }
                }

                // Clip rows follow the selected clip type's key: key 0 hides the action types,
                // only key 1 shows the rectangle region and only key 2 shows the polygon file, so
                // with key 0 all three are hidden.
                if (item.PropertyId.Equals("GriddingOptions_Clipping_ActionTypes"))
                {
                    if (model.ClipRegionTypesVm.SelectedValue.Key == 0)
                    {
                        args.IsHidden = true;
                    }
                }

                if (item.PropertyId.Equals("GriddingOptions_Clipping_RectangleRegion"))
                {
                    if (model.ClipRegionTypesVm.SelectedValue.Key != 1)
                    {
                        args.IsHidden = true;
                    }
                }

                if (item.PropertyId.Equals("GriddingOptions_Clipping_PolygonFile"))
                {
                    if (model.ClipRegionTypesVm.SelectedValue.Key != 2)
                    {
                        args.IsHidden = true;
                    }
                }

                // Assigned rather than only set, so this row shows whenever LAS filtering applies,
                // even if the base filter hid it.
                if (item.PropertyId.Equals("GriddingOptions_LasFilterRule_Id"))
                {
                    args.IsHidden = !model.IsLASFilteringApplicable;
                }

                // The LAS filter rule value selects which detail rows appear, and with filtering
                // not applicable every row below is hidden. Value 0 hides all of them, the class
                // list needs a value outside 0 to 3, and the intensity rule needs one outside 0,
                // 1, 2, 4 and 5.
                if (item.PropertyId.Equals("GriddingOptions_Withheld_Id") ||
                (item.PropertyId.Equals("GriddingOptions_Synthetic_Id") ||
                (item.PropertyId.Equals("GriddingOptions_ScanAngleBandPass_Id") ||
                (item.PropertyId.Equals("GriddingOptions_IntensityBandPass_Id") ||
                item.PropertyId.Equals("GriddingOptions_ZBandPass_Id")))))
                {
                    if (!model.IsLASFilteringApplicable || model.LasFilterRule.SelectedValue.Value == 0)
                    {
                        args.IsHidden = true;
                    }
                }

                if (item.PropertyId.Equals("GriddingOptions_ClassNumbersList_Id"))
                {
                    if (!model.IsLASFilteringApplicable || (model.LasFilterRule.SelectedValue.Value == 0 ||
                        model.LasFilterRule.SelectedValue.Value == 1 || model.LasFilterRule.SelectedValue.Value == 3 || model.LasFilterRule.SelectedValue.Value == 2))
                    {
                        args.IsHidden = true;
                    }
                }

                // Return rows need a filter rule value other than 0, 1, 3, 6 and 7, and each list
                // row then also depends on the return rule. For example, filter rule 4 with return
                // rule 7 shows the return rule, return count and return set count but hides the
                // numbers list, which needs return rule 1 or 2.
                if (item.PropertyId.Equals("GriddingOptions_LasReturnFilterRule_Id") ||
                    item.PropertyId.Equals("GriddingOptions_ReturnNumbersList_Id") ||
                    item.PropertyId.Equals("GriddingOptions_ReturnCount_Id") ||
                    item.PropertyId.Equals("GriddingOptions_ReturnSetCount_Id"))
                {
                    if (!model.IsLASFilteringApplicable || (model.LasFilterRule.SelectedValue.Value == 0 ||
                        model.LasFilterRule.SelectedValue.Value == 1 || model.LasFilterRule.SelectedValue.Value == 7 || model.LasFilterRule.SelectedValue.Value == 3 || model.LasFilterRule.SelectedValue.Value == 6))
                    {
                        args.IsHidden = true;
                    }
                    else if (item.PropertyId.Equals("GriddingOptions_ReturnNumbersList_Id"))
                    {
                        if (!model.IsLASFilteringApplicable || (model.LasReturnFilterRule.SelectedValue.Value != 1 && model.LasReturnFilterRule.SelectedValue.Value != 2))
                        {
                            args.IsHidden = true;
                        }
                    }
                    else if (item.PropertyId.Equals("GriddingOptions_ReturnCount_Id"))
                    {
                        if (!model.IsLASFilteringApplicable || (model.LasReturnFilterRule.SelectedValue.Value != 5 && model.LasReturnFilterRule.SelectedValue.Value != 7 &&
                            model.LasReturnFilterRule.SelectedValue.Value != 6 && model.LasReturnFilterRule.SelectedValue.Value != 8))
                        {
                            args.IsHidden = true;
                        }
                    }
                    else if (item.PropertyId.Equals("GriddingOptions_ReturnSetCount_Id"))
                    {
                        if (!model.IsLASFilteringApplicable || (model.LasReturnFilterRule.SelectedValue.Value != 7 && model.LasReturnFilterRule.SelectedValue.Value != 8))
                        {
                            args.IsHidden = true;
                        }
                    }
                }

                if (item.PropertyId.Equals("GriddingOptions_LasIntensityFilterRule_Id"))
                {
                    if (!model.IsLASFilteringApplicable || (model.LasFilterRule.SelectedValue.Value == 0 || model.LasFilterRule.SelectedValue.Value == 1 || model.LasFilterRule.SelectedValue.Value == 4 || model.LasFilterRule.SelectedValue.Value == 5 || model.LasFilterRule.SelectedValue.Value == 2))
                    {
                        args.IsHidden = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Row-level check for interval tables that fails with the localized invalid-value message when
    /// an IntervalLine row's upper limit, lower limit or whole line is flagged invalid. A value
    /// that is not a BindingGroup, a row item that is not an IntervalLine, and any exception, such
    /// as an owner that is not a DataGridRow, all count as valid.
    /// </summary>
    public class ValidateCreateRasterDataIntervalValue : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            try
            {
                var bindingGroup = value as BindingGroup;
                if (bindingGroup == null)
                {
                    return ValidationResult.ValidResult;
                }

                var DataIntervalItem = ((DataGridRow)bindingGroup.Owner).Item as IntervalLine;
                if (DataIntervalItem == null)
                {
                    return ValidationResult.ValidResult;
                }

                if (!DataIntervalItem.UpperLimitIsValid || !DataIntervalItem.LowerLimitIsValid || !DataIntervalItem.IsIntervalLineValid)
                {
                    return new ValidationResult(false, Strings.ResourceManager.GetString("Classified_Options_Invalid_value"));
                }
            }

            catch (Exception)
            {
            }

            return ValidationResult.ValidResult;
        }
    }
}
