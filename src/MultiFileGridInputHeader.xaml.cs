/*
 * Hosts the multi-file gridding input header, whose buttons open extra tabs in the enclosing
 * property grid. Selecting files puts a clone of the multi-file input view model into a
 * MultiFileInputGrid tab. Only when that panel closes with ApplyOptions set is the edited copy
 * written back, followed by a sync of the projection choice, recent-file text and grouping items.
 * The filter button builds a GriddingOptions tab over per-band copies of the data-conditioning
 * entries. The view model gets a reference to this control through DataContextChanged, so it can
 * start file selection through IView.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TeltaTro.RasterEngine.Models;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.Models;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Gridding;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public partial class MultiFileGridInputHeader : UserControl, IView
    {
        public MultiFileGridInputHeader()
        {
            InitializeComponent();
            // The name is set in code, so it applies to every instance whatever the XAML declares.
            Name = "pnlMultiFileInputHeader";
            // Subscribing in the constructor means every later DataContext assignment, including
            // one inherited from a parent, passes through the handler below.
            DataContextChanged += MultiFileGridInputHeader_DataContextChanged;
        }

        #region IView implementation

        void IView.CallActionInView()
        {
            // Raises the button's Click routed event, so the button's click handlers run as if the
            // user had clicked it.
            SelectMultifileInput.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        #endregion

        private void MultiFileGridInputHeader_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a MultiFileGriddingInputVm context gets the back-reference; any other context
            // is ignored, and a previous view model is not detached.
            if (this.DataContext is MultiFileGriddingInputVm)
            {
                ((MultiFileGriddingInputVm)this.DataContext).MultiFileGriddingInputView = this;
            }
        }

        /// <summary>
        /// Opens the multi-file input panel as a new property-grid tab and collapses the container
        /// footer while it is shown.
        /// </summary>
        private void SelectFile_Click(object sender, RoutedEventArgs e)
        {
            // Refresh the property grid options button to collapse property grid
            PropertyGrid propertyGrid = PropertyGrid.FindTopmostPropertyGridInVisualTree(sender as DependencyObject);
            if (propertyGrid != null)
            {
                // The container is reached by walking exactly three Parent levels up from the
                // property grid, so the cast throws if the visual nesting changes.
                RasterContainer optContainer = (RasterContainer)((FrameworkElement)((FrameworkElement)propertyGrid.Parent).Parent).Parent;
                optContainer.FooterVisibility = Visibility.Collapsed;

                // view model
                var gridCreationVm = propertyGrid.DataContext as GridCreationViewModel;

                if (gridCreationVm != null)
                {
                    // The tab edits a clone, so closing the panel without applying leaves
                    // gridCreationVm.MultiInputFileUpload unchanged.
                    var optionVM = gridCreationVm.CloneMultiFileGriddingInputVm(gridCreationVm.MultiInputFileUpload);

                    MultiFileInputGrid mFileInputGrid = new MultiFileInputGrid()
                    {
                        VerticalAlignment = VerticalAlignment.Top,
                        VerticalContentAlignment = VerticalAlignment.Top,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        HorizontalContentAlignment = HorizontalAlignment.Left,
                        DataContext = optionVM
                    };

                    // The closure keeps mFileInputGrid and gridCreationVm alive until the panel
                    // closes, and commits only when ApplyOptions is true.
                    mFileInputGrid.CloseMultiFileGriddingInputPanel += (o, arguments) =>
                    {
                        if (arguments.ApplyOptions)
                        {
                            // The DataContext is read at close time. If it is no longer a
                            // MultiFileGriddingInputVm, the as-cast stores null.
                            gridCreationVm.MultiInputFileUpload = mFileInputGrid.DataContext as MultiFileGriddingInputVm;
                            UpdateModelSettings(gridCreationVm);
                        }
                    };
                    propertyGrid.AddTab("Intervals", mFileInputGrid, false);
                }
            }
        }

        /// <summary>
        /// Pushes the first file group's settings into the grid-creation view model: the projection
        /// mode and subprojection indices, the recent file path and the grouping items.
        /// </summary>
        private void UpdateModelSettings(GridCreationViewModel gridCreationnVM)
        {
            // With no groups, nothing changes, so the recent file text keeps its previous value.
            if (gridCreationnVM.MultiInputFileUpload.FileGroups.Count <= 0)
                return;

            // Set projection
            if (gridCreationnVM.MultiInputFileUpload.FileGroups.First().GroupProperty is GroupProperties && ((GroupProperties)gridCreationnVM.MultiInputFileUpload.FileGroups.First().GroupProperty).IsMappable
                && (Strings.ProjectionSettings_None == gridCreationnVM.ProjectionSettings.VectorProjectionSetting.CoOrdinateSystemString ||
                gridCreationnVM.MultiInputFileUpload.FileGroups.First().GroupProperty.ProjectionSetting.IsEdited))
            {
                // This block runs when the first group is a mappable GroupProperties and either
                // the grid has no projection yet or the group's projection was edited. It then
                // copies the group's projection if it differs from the grid's, or if the grid
                // still shows none.
                if (gridCreationnVM.MultiInputFileUpload.FileGroups.First().GroupProperty.ProjectionSetting.CoOrdinateSystemString
                    != gridCreationnVM.ProjectionSettings.VectorProjectionSetting.CoOrdinateSystemString || (Strings.ProjectionSettings_None == gridCreationnVM.ProjectionSettings.VectorProjectionSetting.CoOrdinateSystemString))
                {
                    string coordSysStr = gridCreationnVM.MultiInputFileUpload.FileGroups.First().GroupProperty.ProjectionSetting.CoOrdinateSystemString;
                    // When the group itself has no coordinate system string, the projection
                    // selected in its GroupProperties is used instead.
                    if (Strings.ProjectionSettings_None == coordSysStr && gridCreationnVM.MultiInputFileUpload.FileGroups.First().GroupProperty is GroupProperties)
                    {
                        coordSysStr = ((GroupProperties)gridCreationnVM.MultiInputFileUpload.FileGroups.First().GroupProperty).SelectedProjectionString;
                    }
                    // The category is derived from the subcategory, not directly from the
                    // coordinate system string.
                    string subcat = ProjectionManager.GetProjectSubCategory(coordSysStr);
                    string cat = ProjectionManager.GetProjectCategory(subcat);
                    // IndexOf returns -1 when the category is absent from the list, and that value
                    // is assigned unchanged.
                    gridCreationnVM.ProjectionSettings.VectorProjectionSetting.ProjectionModes.SelectedIndex =
                        gridCreationnVM.ProjectionSettings.VectorProjectionSetting.ProjectionModes.ItemSource.IndexOf(cat);
                    // The first entry whose text contains subcat is picked. For example, if subcat
                    // is "UTM" and entries "UTM North" and "UTM South" appear in that order, "UTM
                    // North" is chosen.
                    gridCreationnVM.ProjectionSettings.VectorProjectionSetting.SubProjectionModes.SelectedIndex =
                        gridCreationnVM.ProjectionSettings.VectorProjectionSetting.SubProjectionModes.ItemSource.IndexOf(
                            gridCreationnVM.ProjectionSettings.VectorProjectionSetting.SubProjectionModes.ItemSource.First(x => x.Contains(subcat)));
                }
            }

            // The first group is known to exist here, so the else branch runs only when its
            // GroupProperty is null, which clears the recent file text.
            if (gridCreationnVM.MultiInputFileUpload.FileGroups != null && gridCreationnVM.MultiInputFileUpload.FileGroups.Any()
                && gridCreationnVM.MultiInputFileUpload.FileGroups.First().GroupProperty != null)
            {
                gridCreationnVM.RecentInputFileUpload.EditableText = gridCreationnVM.MultiInputFileUpload.FileGroups.First().GroupProperty.SelectedFileDetails.FilePath;
                // The null-conditional chain passes null to ResetGroupingItems if any link is
                // missing.
                gridCreationnVM.ResetGroupingItems(gridCreationnVM.MultiInputFileUpload?.FileGroups?.FirstOrDefault()?.GroupProperty?.GriddingOutputFieldsSelectorVm);
            }
            else
                gridCreationnVM.RecentInputFileUpload.EditableText = string.Empty;
        }

        /// <summary>
        /// Opens a gridding options tab whose view model copies the current data conditioning per
        /// band, plus the clip, action and LAS filter selections.
        /// </summary>
        private void FilterButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Any exception is logged and swallowed, so a failure just leaves no new tab.
            try
            {
                // Refresh the property grid options button to collapse property grid
                PropertyGrid propertyGrid =
                    PropertyGrid.FindTopmostPropertyGridInVisualTree(sender as Button);
                if (propertyGrid != null)
                {
                    // refresh
                    RasterContainer optContainer = (RasterContainer)((FrameworkElement)((FrameworkElement)propertyGrid.Parent).Parent).Parent;
                    optContainer.FooterVisibility = Visibility.Collapsed;

                    // view model
                    var gridCreationVm = propertyGrid.DataContext as GridCreationViewModel;

                    if (gridCreationVm != null)
                    {
                        GriddingOptions gOptions = new GriddingOptions()
                        {
                            VerticalAlignment = VerticalAlignment.Top,
                            VerticalContentAlignment = VerticalAlignment.Top,
                            HorizontalAlignment = HorizontalAlignment.Left,
                            HorizontalContentAlignment = HorizontalAlignment.Left
                        };

                        //// Cloning keyvaluevariable
                        GriddingOptionsVm optionsVm = new GriddingOptionsVm();
                        // ApplyToAll is the only option copied when DataConditioningCollection is
                        // null; everything else stays at the fresh view model's defaults.
                        optionsVm.ApplyToAll = gridCreationVm.OptionsVm.ApplyToAll;

                        KeyValueSelectorVm<string, GriddingOptionsModel> griddingOptions =
                            new KeyValueSelectorVm<string, GriddingOptionsModel>();

                        if (gridCreationVm.DataConditioningCollection != null)
                        {
                            // Each band entry is rebuilt field by field, so editing the tab
                            // changes the copies and not the live models.
                            foreach (var key in gridCreationVm.DataConditioningCollection.ItemSource)
                            {
                                GriddingOptionsModel gridOption = new GriddingOptionsModel();
                                gridOption.IsInValidRangeSpecified = key.Value.IsInValidRangeSpecified;
                                gridOption.BandIndex = key.Value.BandIndex;
                                // New line objects are created rather than reusing the source
                                // lines, so the two lists share no items.
                                foreach (InValidValueLine invalidValue in key.Value.InValidValueLines)
                                {
                                    InValidValueLine invalidValueLine = new InValidValueLine();
                                    invalidValueLine.InvalidValue = invalidValue.InvalidValue;
                                    gridOption.InValidValueLines.Add(invalidValueLine);
                                }
                                foreach (InValidRangeLine invalidRange in key.Value.InValidRangeLines)
                                {
                                    InValidRangeLine invalidRangeLine = new InValidRangeLine();
                                    invalidRangeLine.LowerLimit = invalidRange.LowerLimit;
                                    invalidRangeLine.UpperLimit = invalidRange.UpperLimit;
                                    gridOption.InValidRangeLines.Add(invalidRangeLine);
                                }
                                gridOption.IsAboveCapValueSpecified = key.Value.IsAboveCapValueSpecified;
                                gridOption.AboveCapValue = key.Value.AboveCapValue;
                                gridOption.IsBelowCapValueSpecified = key.Value.IsBelowCapValueSpecified;
                                gridOption.BelowCapValue = key.Value.BelowCapValue;
                                gridOption.IsBackGroundConversionSpecified = key.Value.IsBackGroundConversionSpecified;
                                gridOption.BackGroundConversionValue = key.Value.BackGroundConversionValue;

                                griddingOptions.AddValue(new KeyValuePair<string, GriddingOptionsModel>(key.Key, gridOption));
                            }
                            // Entries are reordered by BandIndex. For example, bands added as 2,
                            // 0, 1 appear as 0, 1, 2, and index 0 then selects band 0.
                            optionsVm.DataConditioningCollection.SetValue(
                                griddingOptions.ItemSource.OrderBy(x => x.Value.BandIndex));
                            optionsVm.DataConditioningCollection.SelectedIndex = 0;
                            // OptionsModel and the invalid-value editor both point at the selected
                            // band's copied model.
                            optionsVm.OptionsModel = optionsVm.DataConditioningCollection.SelectedValue.Value;
                            optionsVm.InValidRange = new GriddingInValidRange(optionsVm.DataConditioningCollection.SelectedValue.Value,
                                TeltaTro.RasterEngine.UI.Resources.Strings.GridDataCond_SpecInvalidValues, TeltaTro.RasterEngine.UI.Resources.Strings.GridDataCond_SpecInvalidRanges, true);
                            optionsVm.ClipRegionTypesVm.SelectedIndex = gridCreationVm.OptionsVm.ClipRegionTypesVm.SelectedIndex;
                            optionsVm.ActionTypesVm.SelectedIndex = gridCreationVm.OptionsVm.ActionTypesVm.SelectedIndex;
                            // These two are assigned as they are, not rebuilt like the band
                            // entries above, while the clip and action types copy only their
                            // selected index.
                            optionsVm.ClipRectangleRegionVm = gridCreationVm.OptionsVm.ClipRectangleRegionVm;
                            optionsVm.PolygonTypesVm = gridCreationVm.OptionsVm.PolygonTypesVm;
                            optionsVm.IsLASFilteringApplicable = gridCreationVm.IslasFilteringApplicable();

                            // The class and return-number editors are bound to the same
                            // OptionsModel, and each uses one string for both labels.
                            optionsVm.ClassfilterDetails = new GriddingInValidRange(optionsVm.OptionsModel,
                                Strings.GriddingOptions_ClassNumbersList, Strings.GriddingOptions_ClassNumbersList, false);
                            optionsVm.ReturnNumbersList = new GriddingInValidRange(optionsVm.OptionsModel,
                            Strings.GriddingOptions_ReturnNumbersList, Strings.GriddingOptions_ReturnNumbersList, false);

                            // All three LAS rule indices are copied under the LasFilterRule check
                            // alone, so the model is expected to carry the intensity and return
                            // rules whenever it has a filter rule.
                            if (optionsVm.OptionsModel.LasFilterRule != null)
                            {
                                optionsVm.LasFilterRule.SelectedIndex = optionsVm.OptionsModel.LasFilterRule.SelectedIndex;
                                optionsVm.LasIntensityFilterRule.SelectedIndex = optionsVm.OptionsModel.LasIntensityFilterRule.SelectedIndex;
                                optionsVm.LasReturnFilterRule.SelectedIndex = optionsVm.OptionsModel.LasReturnFilterRule.SelectedIndex;
                            }
                        }

                        // The DataContext is set before Init, so Init sees the prepared view
                        // model.
                        gOptions.DataContext = optionsVm;
                        gOptions.Init(null);
                        // The handler runs when the options tab is unloaded, for example when it
                        // is closed.
                        gOptions.Unloaded += uc_Unloaded;
                        propertyGrid.AddTab("GriddingOptions", gOptions, false);
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.WriteLog(ex);
            }
        }

        private void uc_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // When the header has been detached from the tree, the lookup is skipped.
                if (this.Parent != null)
                {
                    PropertyGrid.FindTopmostPropertyGridInVisualTree(this.Parent);
                }
            }
            catch (Exception ex)
            {
                // Errors from the lookup are logged and not rethrown, so unloading always
                // finishes.
                LogUtil.WriteLog(ex);
            }
        }
    }
}
