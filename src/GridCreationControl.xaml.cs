/*
 * Hosts a property grid that edits a GridCreationViewModel and keeps its layout in step with that
 * view model. The constructor registers custom editors that map view model types to DataTemplates.
 * Once the DataContext is set, one handler listens to many nested option objects, and for a fixed
 * set of property names it may expand the grid geometry options for LAS/LAZ input before redrawing
 * the grid. A mouse press while the control is not active syncs the recent-input list with the
 * current selection file. The filter button and the group-by combo open extra tabs in the topmost
 * property grid, after asking before grouping is dropped.
 */
namespace TeltaTro.RasterEngine.UI.Controls
{
    using System;
    using System.Linq;
    using TeltaTro.RasterEngine.UI.Models;
    using TeltaTro.RasterEngine.UI.ViewModels;
    using TeltaTro.RasterEngine.UI.Controls.Gridding;
    using TeltaTro.RasterEngine.UI.ViewModels.Gridding;
    using System.Windows.Controls;
    using System.Windows;
    using System.Windows.Input;
    using System.Collections.Generic;
    using System.ComponentModel;
    using TeltaTro.RasterEngine.UI.Helpers;
    using TeltaTro.RasterEngine.UI.Resources;
    using TeltaTro.RasterEngine.OM;
    using System.IO;

    /// <summary>
    /// This UserControl provides parameter settings for creating a new raster file by gridding.
    /// </summary>
    public partial class GridCreationControl
    {
        /// <summary>
        /// The constructor of the user control.
        /// </summary>
        public GridCreationControl()
        {
           // Must run first: _propertyGrid and the resources used by FindResource below come from
           // the XAML.
           InitializeComponent();
           _propertyGrid.CustomFilter = new GriddingCustomFilter();
           // Each CustomTypeEditor tells the grid which DataTemplate to use for properties of
           // ElementType; both field and group selectors use an Autosize panel.
           _propertyGrid.Editors.AddRange(new List<CustomTypeEditor>
           {
               new CustomTypeEditor
               {
                   // FindResource throws when the key cannot be found, and the as-cast yields null
                   // if the resource is not a DataTemplate.
                   EditorTemplate = FindResource("SelectedFields") as DataTemplate,
                   ElementType = typeof(SelectedFields),
                   PanelType = ItemDisplayPanelType.Autosize,
               },
               new CustomTypeEditor
               {
                   EditorTemplate = FindResource("SelectedGroups") as DataTemplate,
                   ElementType = typeof(SelectedGroups),
                   PanelType = ItemDisplayPanelType.Autosize,
               }
           });
           // The two editors below look up their templates only after this dictionary is loaded,
           // so this call must stay ahead of them.
           this.LoadResourceDictionary("GriddingTemplateDictionary.xaml");
           // No PanelType is set here, so this editor keeps the grid's default panel, unlike the
           // other three.
           _propertyGrid.Editors.Add(new CustomTypeEditor { EditorTemplate = FindResource("GriddingRasterBoundVm") as DataTemplate, ElementType = typeof(GriddingRasterBoundVm) });
           _propertyGrid.Editors.Add(new CustomTypeEditor { EditorTemplate = FindResource("MultiFileGriddingInputVm") as DataTemplate, ElementType = typeof(MultiFileGriddingInputVm), PanelType = ItemDisplayPanelType.Autosize });
        }

        /// <summary>
        /// Subscribes to property changes of the gridding view model and its method options.
        /// </summary>
        /// <param name="processname">Optional argument of the function. It defines the proper data context to parse the required proper property.</param>
        protected override void UserControlDataContextChanged(string processname = "")
        {
            // The base handling runs before the subscriptions so the base class has processed the
            // new context first.
            base.UserControlDataContextChanged(processname);
            // Any other kind of DataContext, including null, leaves the control with no
            // subscriptions.
            var item = DataContext as GridCreationViewModel;
            if (item != null)
            {
                // Every method option object, its Clipping and CoincidentPointMethods children,
                // and the method, search mode, unit and output field selectors all report to the
                // same handler, so a change deep in any of them reaches one place that filters by
                // property name.
                item.IdwMethodOptions.IdwModels.PropertyChanged += vm_PropertyChanged;
                item.GriddingMethods.PropertyChanged += vm_PropertyChanged;
                item.IdwMethodOptions.PropertyChanged += vm_PropertyChanged;
                item.MinimumCurvatureMethodOptions.PropertyChanged += vm_PropertyChanged;
                item.MinimumCurvatureMethodOptions.StampingMethod.PropertyChanged += vm_PropertyChanged;
                item.PropertyChanged += vm_PropertyChanged;
                item.GriddingSelectedFields.GriddingOutputFields.PropertyChanged += vm_PropertyChanged;
                item.MinimumCurvatureMethodOptions.Clipping.PropertyChanged += vm_PropertyChanged;
                item.TriangulationMethodOptions.Clipping.PropertyChanged += vm_PropertyChanged;
                item.NaturalNeighbourMethodOptions.PropertyChanged += vm_PropertyChanged;
                item.NaturalNeighbourMethodOptions.Clipping.PropertyChanged += vm_PropertyChanged;
                item.NearestlNeighbourMethodOptions.PropertyChanged += vm_PropertyChanged;
                item.NearestlNeighbourMethodOptions.Clipping.PropertyChanged += vm_PropertyChanged;
                item.DataPointSeparationMethodOptions.PropertyChanged += vm_PropertyChanged;
                item.DataPointSeparationMethodOptions.Clipping.PropertyChanged += vm_PropertyChanged;
                item.IdwMethodOptions.Clipping.PropertyChanged += vm_PropertyChanged;
                item.ParameterUnitTypes.PropertyChanged += vm_PropertyChanged;
                item.GriddingSearchModes.PropertyChanged += vm_PropertyChanged;
                item.IdwMethodOptions.CoincidentPointMethods.PropertyChanged += vm_PropertyChanged;
                item.DataDensityMethodOptions.CoincidentPointMethods.PropertyChanged += vm_PropertyChanged;
                item.DataPointSeparationMethodOptions.CoincidentPointMethods.PropertyChanged += vm_PropertyChanged;
                item.MinimumCurvatureMethodOptions.CoincidentPointMethods.PropertyChanged += vm_PropertyChanged;
                item.TriangulationMethodOptions.CoincidentPointMethods.PropertyChanged += vm_PropertyChanged;
                item.NearestlNeighbourMethodOptions.CoincidentPointMethods.PropertyChanged += vm_PropertyChanged;
                item.NaturalNeighbourMethodOptions.CoincidentPointMethods.PropertyChanged += vm_PropertyChanged;
                item.StampingMethodOptions.CoincidentPointMethods.PropertyChanged += vm_PropertyChanged;
            }
        }

        /// <summary>
        /// Refreshes the property grid when relevant properties of the view model were changed.
        /// </summary>
        /// <param name="sender">The arg.</param>
        /// <param name="e">The parameter.</param>
        private void vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these property names cause a refresh and any other name is ignored, so an
            // option that changes which rows the grid shows needs its name added here.
            if (string.Equals(e.PropertyName, "SelectedIndex") || string.Equals(e.PropertyName, "Tapper") ||
               string.Equals(e.PropertyName, "DefineMaxSideLength") || string.Equals(e.PropertyName, "Clipping") ||
               string.Equals(e.PropertyName, "StampingMethod") || string.Equals(e.PropertyName, "Nugget") ||
               string.Equals(e.PropertyName, "SelectedItems") || string.Equals(e.PropertyName, "ClipDataOption") ||
                string.Equals(e.PropertyName, "GaussianDistanceWeighted") ||
                string.Equals(e.PropertyName, "AutoGaussianRange") ||
                string.Equals(e.PropertyName, "ApplySectorSupport") ||
                string.Equals(e.PropertyName, "UseNearestPoints") || string.Equals(e.PropertyName, "MultiInputFileUpload"))
            {
                var Gridvm = DataContext as GridCreationViewModel;
                if (Gridvm != null)
                {
                    // A new SelectedIndex on any subscribed selector clears the view model's error
                    // state before the grid is rebuilt.
                    if (string.Equals(e.PropertyName, "SelectedIndex"))
                    {
                        Gridvm.ResetHasError();
                    }
                }
                // In multi-file input mode, changes coming from GriddingOutputFields or
                // OutputSettings do not refresh the grid; for example, with
                // IsMultiFileInputGridding true, a change from IdwMethodOptions still redraws, but
                // one from GriddingOutputFields does not.
                if (Gridvm != null) if (!Gridvm.IsMultiFileInputGridding || (sender != Gridvm.GriddingSelectedFields.GriddingOutputFields && sender != Gridvm.OutputSettings))
                    {
                        // Runs before Invalidate so that the expansion flag is already set when
                        // the grid is drawn again.
                        ExpandRasterGeometryMoreOptions(_propertyGrid);
                        _propertyGrid.Invalidate();
                    }
            }
        }

        /// <summary>
        /// Finds the grid geometry category by its label, then the child whose property type has
        /// the more-options view model's full name, and marks it expanded when the current input
        /// file is LAS or LAZ; it returns quietly if either lookup finds nothing.
        /// </summary>
        private void ExpandRasterGeometryMoreOptions(DependencyObject v)
        {
            // The match is on the label string, so the category's PropertyLabel must stay exactly
            // this value.
            var rasterGeoemtryOptions = _propertyGrid.ObjectProperties.FirstOrDefault(x => x.PropertyLabel == "Category_Gridding_GridGeometry");
            if (rasterGeoemtryOptions == null)
            {
                return;
            }
            // The match compares the full type name as text, so renaming or moving that view model
            // class makes this return without expanding anything.
            var rasterGeoemtryField = rasterGeoemtryOptions.Children.FirstOrDefault(x => x.PropertyType.ToString() == "TeltaTro.RasterEngine.UI.ViewModels.GridCreationGeometryMoreOptionsVM");
            if (rasterGeoemtryField == null)
            {
                return;
            }
            // The extension is lowercased, so "pts.LAZ" gives ".laz"; when there is no extension
            // or the value is null, fileExt ends up empty or null and nothing is changed.
            var fileExt = Path.GetExtension((_propertyGrid.SelectedObject as GridCreationViewModel).RecentInputFileUpload.SelectedValue)?.ToLower();
            if (!string.IsNullOrEmpty(fileExt))
            {
                if ((fileExt.Equals(".laz")) || (fileExt.Equals(".las")))
                {
                    // The flag is only ever set to true here; a later non-LAS input leaves it as
                    // it was.
                    rasterGeoemtryField.IsExpandedByDefault = true;
                }
            }
        }

        /// <summary>
        /// The preview (tunnelling) press is handled before child controls see it, so the input
        /// list is refreshed before the click acts on anything inside the control.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                // The sync runs only when IsUserControlActive returns false for this control's
                // window id.
                if (!MiMapBasicUtility.IsUserControlActive(this.WindowId))
                {
                    var vm = DataContext as GridCreationViewModel;
                    if (vm != null)
                    {
                        // Multi-file gridding skips the list sync but still reaches the clip
                        // rectangle reset below.
                        if (!vm.IsMultiFileInputGridding)
                        {
                            var polyfile = vm.GetSelectionInfo();
                            if (!string.IsNullOrEmpty(polyfile))
                            {
                                // Keeps all but the last five characters as a prefix, e.g.
                                // "Selection_5.bnd" (15 characters) gives "Selection_"; a name
                                // shorter than five characters throws, and the catch below
                                // swallows it.
                                var partName = polyfile.Substring(0, polyfile.Length - 5);// to remove "_.bnd" in the selection bnd name eg:Selection_27 -> Selection
                                // Contains matches every entry with the prefix, the current file
                                // included, and ToArray takes a snapshot so the removals below do
                                // not change the sequence being enumerated.
                                var toRemove = vm.RecentInputFileUpload.ItemSource.Where(v => v.Contains(partName)).ToArray();
                                foreach (string item in toRemove)
                                {
                                    vm.RecentInputFileUpload.ItemSource.Remove(item);
                                }
                                // The current selection file is added back once, so the list ends
                                // with exactly one entry for it.
                                if (!vm.RecentInputFileUpload.ItemSource.Any(v => v == polyfile))
                                {
                                    vm.RecentInputFileUpload.ItemSource.Add(polyfile);
                                }
                            }
                            else
                            {
                                // With no current selection, every entry whose text contains
                                // "Selection" is dropped from the list.
                                var partName = "Selection"; // removes any previous selection entries
                                var toRemove = vm.RecentInputFileUpload.ItemSource.Where(v => v.Contains(partName)).ToArray();
                                foreach (string item in toRemove)
                                {
                                    vm.RecentInputFileUpload.ItemSource.Remove(item);
                                }
                            }
                        }

                        // Runs in both single-file and multi-file mode whenever the control was
                        // inactive.
                        vm.ClipDataBound.FillRectangleRegionDetails(0, "");
                    }
                }
            }
            catch (Exception ) { }
            // Any exception above is swallowed, so the base mouse handling always runs.
            base.OnPreviewMouseLeftButtonDown(e);
        }

        /// <summary>
        /// Opens a tab in the topmost property grid: a group selection editor when the button's
        /// DataContext is SelectedGroups, otherwise a GriddingOptions editor working on copies of
        /// the view model's data conditioning settings.
        /// </summary>
        private void FilterButton_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var button = sender as Button;
                // The cast chain on the next line expects the RasterContainer to sit three parents
                // above this grid; its footer is hidden while the tab is open.
                var griddingOutputControl = PropertyGrid.FindTopmostPropertyGridInVisualTree(button);
                ((RasterContainer)((FrameworkElement)((FrameworkElement)griddingOutputControl.Parent).Parent).Parent).FooterVisibility = Visibility.Collapsed;
                if (griddingOutputControl != null)
                {
                    var selectionOption = griddingOutputControl.DataContext as GridCreationViewModel;
                    if (selectionOption != null)
                    {
                        UserControl uc = null;
                        if (button.DataContext is SelectedGroups)
                        {
                            uc = CreateGroupSelectionControl(selectionOption);
                            griddingOutputControl.AddTab("GriddingGroups", uc, false);
                        }
                        else
                        {
                            uc = new GriddingOptions { VerticalAlignment = VerticalAlignment.Top, VerticalContentAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left, HorizontalContentAlignment = HorizontalAlignment.Left };
                            var vm = new GriddingOptionsVm(null);
                            vm.ApplyToAll = selectionOption.OptionsVm.ApplyToAll;
                            // Rebuilt entry by entry, so edits in the tab change new model objects
                            // rather than the ones held by selectionOption.
                            var newGriddingInValidCollection = new KeyValueSelectorVm<string, GriddingOptionsModel>();
                            if (selectionOption.DataConditioningCollection != null)
                            {
                                // Each entry's invalid values, invalid ranges, cap values and
                                // background conversion are copied into fresh objects under the
                                // same key.
                                foreach (var item in selectionOption.DataConditioningCollection.ItemSource)
                                {
                                    GriddingOptionsModel newModel = new GriddingOptionsModel();
                                    newModel.IsInValidRangeSpecified = item.Value.IsInValidRangeSpecified;
                                    newModel.BandIndex = item.Value.BandIndex;
                                    foreach (var invalidValueLine in item.Value.InValidValueLines)
                                    {
                                        InValidValueLine newinValidValueLine = new InValidValueLine();
                                        newinValidValueLine.InvalidValue = invalidValueLine.InvalidValue;
                                        newModel.InValidValueLines.Add(newinValidValueLine);
                                    }
                                    foreach (var invalidRangeLine in item.Value.InValidRangeLines)
                                    {
                                        InValidRangeLine newinValidRangeLine = new InValidRangeLine();
                                        newinValidRangeLine.LowerLimit = invalidRangeLine.LowerLimit;
                                        newinValidRangeLine.UpperLimit = invalidRangeLine.UpperLimit;
                                        newModel.InValidRangeLines.Add(newinValidRangeLine);
                                    }
                                    newModel.IsAboveCapValueSpecified = item.Value.IsAboveCapValueSpecified;
                                    newModel.AboveCapValue = item.Value.AboveCapValue;
                                    newModel.IsBelowCapValueSpecified = item.Value.IsBelowCapValueSpecified;
                                    newModel.BelowCapValue = item.Value.BelowCapValue;
                                    newModel.IsBackGroundConversionSpecified = item.Value.IsBackGroundConversionSpecified;
                                    newModel.BackGroundConversionValue = item.Value.BackGroundConversionValue;
                                    newGriddingInValidCollection.AddValue(new KeyValuePair<string, GriddingOptionsModel>(item.Key, newModel));
                                }
                                // Entries are ordered by BandIndex, e.g. indexes 2, 0, 1 become 0,
                                // 1, 2, and index 0 then selects the lowest band.
                                vm.DataConditioningCollection.SetValue(newGriddingInValidCollection.ItemSource.OrderBy(x => x.Value.BandIndex));
                                vm.DataConditioningCollection.SelectedIndex = 0;
                                // An empty collection gets a fresh default model; otherwise the
                                // model comes from the first, lowest-band entry.
                                vm.OptionsModel = vm.DataConditioningCollection.ItemSource.Count == 0 ? new GriddingOptionsModel() : vm.DataConditioningCollection.SelectedValue.Value;
                                vm.InValidRange = new GriddingInValidRange(vm.OptionsModel, Strings.ResourceManager.GetString("GridDataCond_SpecInvalidValues"), Strings.ResourceManager.GetString("GridDataCond_SpecInvalidRanges"), true);
                                // The clip region and action selectors copy only the selected
                                // index, while the next two lines assign the rectangle region and
                                // polygon types objects directly.
                                vm.ClipRegionTypesVm.SelectedIndex = selectionOption.OptionsVm.ClipRegionTypesVm.SelectedIndex;
                                vm.ActionTypesVm.SelectedIndex = selectionOption.OptionsVm.ActionTypesVm.SelectedIndex;
                                vm.ClipRectangleRegionVm = selectionOption.OptionsVm.ClipRectangleRegionVm;
                                vm.PolygonTypesVm = selectionOption.OptionsVm.PolygonTypesVm;
                                vm.IsLASFilteringApplicable = selectionOption.IslasFilteringApplicable();
                                vm.ClassfilterDetails = new GriddingInValidRange(vm.OptionsModel, TeltaTro.RasterEngine.UI.Resources.Strings.ResourceManager.GetString("GriddingOptions_ClassNumbersList"), TeltaTro.RasterEngine.UI.Resources.Strings.ResourceManager.GetString("GriddingOptions_ClassNumbersList"), false);
                                vm.ReturnNumbersList = new GriddingInValidRange(vm.OptionsModel, TeltaTro.RasterEngine.UI.Resources.Strings.ResourceManager.GetString("GriddingOptions_ReturnNumbersList"), TeltaTro.RasterEngine.UI.Resources.Strings.ResourceManager.GetString("GriddingOptions_ReturnNumbersList"), false);
                                // LAS rule selections are copied only when the model has a
                                // LasFilterRule; the intensity and return rules are then read too,
                                // without their own null checks.
                                if (vm.OptionsModel.LasFilterRule != null)
                                {
                                    vm.LasFilterRule.SelectedIndex = vm.OptionsModel.LasFilterRule.SelectedIndex;
                                    vm.LasIntensityFilterRule.SelectedIndex = vm.OptionsModel.LasIntensityFilterRule.SelectedIndex;
                                    vm.LasReturnFilterRule.SelectedIndex = vm.OptionsModel.LasReturnFilterRule.SelectedIndex;
                                }
                                // The DataContext is set before Init so that the control's
                                // initialisation sees the prepared view model.
                                uc.DataContext = vm;

                                ((GriddingOptions)uc).Init(null);
                                uc.Unloaded += uc_Unloaded;
                                griddingOutputControl.AddTab("GriddingOptions", uc, false);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Any failure, including an invalid cast along the parent chain, is logged and no
                // tab is opened.
                LogUtil.WriteLog(exc);
            }

        }

        /// <summary>
        /// Reacts to the group-by combo closing: it may open a grouping tab, and it asks the user
        /// before an existing grouping is removed or replaced.
        /// </summary>
        private void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            var item = DataContext as GridCreationViewModel;
            if (item != null)
            {
                // Nothing happens when index 0 is picked with no grouping defined, or when the
                // picked value equals the column that is already grouped.
                if ((item.GriddingGroupSelection.GriddingOutputFields.SelectedIndex == 0 && item.GroupSelectionVm == null) ||
                    (item.GroupSelectionVm != null && item.GroupSelectionVm.SelectedColumn != null && item.GroupSelectionVm.SelectedColumn.SelectedValue.Equals(item.GriddingGroupSelection.GriddingOutputFields.SelectedValue)))
                    return;
                // Reaching here with index 0 means a grouping exists: OK removes it, Cancel puts
                // the combo back on the grouped column, and neither opens a tab.
                if (item.GriddingGroupSelection.GriddingOutputFields.SelectedIndex == 0)
                {
                    if (MessageBoxResult.OK == MessageBox.Show(Strings.ResourceManager.GetString("Gridding_Grouping_RemoveGroupingValidation"), Strings.ResourceManager.GetString("Gridding_Grouping_GroupbyFeatureInGridding"), MessageBoxButton.OKCancel))
                        item.GroupSelectionVm = null;
                    else
                        item.GriddingGroupSelection.GriddingOutputFields.SelectedIndex = item.GroupSelectionVm.SelectedColumn.SelectedIndex;
                    return;
                }
                // Picking a different column while a grouping exists: OK drops the grouping and
                // goes on to open a tab for the new column; e.g. with column 3 grouped and column
                // 5 picked, OK builds a fresh GroupSelectionVm, while Cancel puts the combo back
                // on 3.
                if (item.GroupSelectionVm != null && item.GriddingGroupSelection.GriddingOutputFields.SelectedIndex != item.GroupSelectionVm.SelectedColumn.SelectedIndex)
                {
                    if (MessageBoxResult.OK == MessageBox.Show(Strings.ResourceManager.GetString("Gridding_Grouping_GroupingLostValidation"), Strings.ResourceManager.GetString("Gridding_Grouping_GroupbyFeatureInGridding"), MessageBoxButton.OKCancel))
                        item.GroupSelectionVm = null;
                    else
                    {
                        item.GriddingGroupSelection.GriddingOutputFields.SelectedIndex = item.GroupSelectionVm.SelectedColumn.SelectedIndex;
                        return;
                    }
                }
                // As in FilterButton_OnClick, the footer of the RasterContainer three parents up
                // is hidden while the tab is shown.
                var griddingOutputControl = PropertyGrid.FindTopmostPropertyGridInVisualTree(sender as ComboBox);
                ((RasterContainer)((FrameworkElement)((FrameworkElement)griddingOutputControl.Parent).Parent).Parent).FooterVisibility = Visibility.Collapsed;
                UserControl uc = null;
                uc = CreateGroupSelectionControl(item);
                griddingOutputControl.AddTab("GriddingGroups", uc, false);
            }
        }

        /// <summary>
        /// An existing grouping is edited through a Clone, so the tab does not change
        /// gridCreationVm.GroupSelectionVm directly; without one, a new view model is built from
        /// gridCreationVm.
        /// </summary>
        private UserControl CreateGroupSelectionControl(GridCreationViewModel gridCreationVm)
        {
            var uc = new GroupSelection { VerticalAlignment = VerticalAlignment.Stretch, VerticalContentAlignment = VerticalAlignment.Stretch, HorizontalAlignment = HorizontalAlignment.Stretch, HorizontalContentAlignment = HorizontalAlignment.Stretch };
            GroupSelectionVm vm = null;
            if (gridCreationVm.GroupSelectionVm != null)
            {
                vm = gridCreationVm.GroupSelectionVm.Clone() as GroupSelectionVm;
            }
            else
            {
                vm = new GroupSelectionVm(gridCreationVm);
            }

            uc.DataContext = vm;
            // Shares the unload handler used by the options tab.
            uc.Unloaded += uc_Unloaded;
            return uc;
        }

        /// <summary>
        /// Runs when a tab added by this control is unloaded; it looks up the topmost property grid
        /// from this control's parent only when a parent is set, and logs any exception instead of
        /// letting it escape the event.
        /// </summary>
        void uc_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.Parent != null)
                {
                    PropertyGrid.FindTopmostPropertyGridInVisualTree(this.Parent);
                }
            }
            catch (Exception exc)
            {
                LogUtil.WriteLog(exc);
            }
        }
    }
}
