/*
 * Decides whether each property row that a property grid is about to show should be hidden, based
 * on the current values of the object being edited. Filter first clears IsHidden and lets
 * BaseFilter.Filter run. It then dispatches on the runtime type of selectedObject: the IDW options
 * view model, the compression view model, the output setting, the grid-creation view model, or one
 * of several per-method option view models. Each branch matches the row's PropertyId and reads
 * selector values (SelectedValue.Value or Key) and boolean flags from that object to set
 * args.IsHidden. No state is kept between calls, so each answer depends only on the object's
 * values at the moment of the call.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Stateless filter with no fields: every decision is recomputed from the object and item
    /// passed in, so one instance can serve any selected object.
    /// </summary>
    public class GriddingCustomFilter : BaseFilter
    {
        /// <summary>
        /// Sets args.IsHidden for one property row. Most rules below only ever set it to true, so
        /// they can hide a row the base filter left visible but cannot reveal one it hid. The rules
        /// that assign false or a computed bool replace the base result outright. These are the
        /// rules for coincident point range, compression level, compression, encoding type,
        /// columns, grouping and clip data bound.
        /// </summary>
        public override void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
        {
            // Starting from false means the row is visible unless the base filter or a rule below
            // hides it; without this reset, whatever value args already carried would flow into
            // the result.
            args.IsHidden = false;
            // The base filter runs before the type-specific rules, so its verdict is the starting
            // point that they refine.
            base.Filter(selectedObject, item, args);

            // as yields null for every other type, which sends control to the later type checks;
            // exactly one top-level branch runs per call.
            GriddingIdwMethodOptionsVM griddingIdwMethodViewModel = selectedObject as GriddingIdwMethodOptionsVM;
            if (griddingIdwMethodViewModel != null)
            {
                if (item.PropertyId.Equals("ID_GriddingIDW_Power"))
                {
                    // Power is shown for every IDW model except Inverse and ModifiedShepards. The
                    // selector's Value is a byte, so the enum member is cast to byte for the
                    // comparison.
                    if (griddingIdwMethodViewModel.IdwModels.SelectedValue.Value == (byte)GriddingIdwModel.Inverse
                        || griddingIdwMethodViewModel.IdwModels.SelectedValue.Value == (byte)GriddingIdwModel.ModifiedShepards)
                    {
                        args.IsHidden = true;
                    }
                }
                else if (item.PropertyId.Equals("ID_GriddingIDW_Nugget"))
                {
                    // Nugget is hidden only for ModifiedShepards, so under Inverse it stays
                    // visible even though Power is hidden.
                    if (griddingIdwMethodViewModel.IdwModels.SelectedValue.Value ==
                        (byte)GriddingIdwModel.ModifiedShepards)
                    {
                        args.IsHidden = true;
                    }
                }
                else if (item.PropertyId.Equals("ID_GriddingIDW_Range"))
                {
                    // Range is hidden only for the Squared model and visible for every other
                    // model.
                    if (griddingIdwMethodViewModel.IdwModels.SelectedValue.Value == (byte)GriddingIdwModel.Squared)
                    {
                        args.IsHidden = true;
                    }
                }
                else if (item.PropertyId.Equals("ID_GriddingIDW_TaperFrom") || item.PropertyId.Equals("ID_GriddingIDW_TaperTo")
                         || item.PropertyId.Equals("ID_GriddingIDW_TaperBackground"))
                {
                    // The three taper rows follow the Tapper flag together: all show when it is
                    // true and all hide when it is false.
                    if (!griddingIdwMethodViewModel.Tapper)
                    {
                        args.IsHidden = true;
                    }
                }
                else if (item.PropertyId.Equals("ID_Gridding_CoincidentPointRange"))
                {
                    // Coincident point range follows the coincident point method: value 0 hides it
                    // and any other value shows it. Unlike the rules above, this one assigns false
                    // explicitly, so it overrides a hide from the base filter. The same rule is
                    // repeated for each options view model below.
                    if (griddingIdwMethodViewModel.CoincidentPointMethods.SelectedValue.Value == 0)
                    {
                        args.IsHidden = true;
                    }
                    else
                    {
                        args.IsHidden = false;
                    }
                }

                // This is a separate if rather than another else-if, so it runs after the chain
                // above; because the IDs differ, only one block can match a given item. Near is
                // hidden for clipping values 0 and 3 and shown for any other value.
                if (item.PropertyId.Equals("GriddingIDW_Near"))
                {
                    if (griddingIdwMethodViewModel.Clipping.SelectedValue.Value == 0 ||
                        griddingIdwMethodViewModel.Clipping.SelectedValue.Value == 3)
                    {
                        args.IsHidden = true;
                    }
                }

                // Far shows only for clipping value 2. With value 2, Near and Far both show. With
                // value 1, Near shows alone. With value 3, neither shows and the polygon rows
                // below appear. With value 0, none of the clipping detail rows show.
                if (item.PropertyId.Equals("GriddingIDW_Far"))
                {
                    if (griddingIdwMethodViewModel.Clipping.SelectedValue.Value != 2)
                    {
                        args.IsHidden = true;
                    }
                }

                // Polygon region and clip action always appear together, and only when the
                // clipping value is 3.
                if (item.PropertyId.Equals("GriddingIDW_ClipPolygonRegion") ||
                    item.PropertyId.Equals("GriddingIDW_Clip_Action"))
                {
                    if (griddingIdwMethodViewModel.Clipping.SelectedValue.Value != 3)
                    {
                        args.IsHidden = true;
                    }
                }
            }
            else if (selectedObject is CompressionViewModel)
            {
                // The is check above guarantees that this cast succeeds.
                CompressionViewModel compressionViewModel = selectedObject as CompressionViewModel;
                if (item.PropertyId.Equals("ID_CompressionLevel"))
                {
                    // This is a direct assignment, so the level row tracks
                    // IsCompressionLevelSupported both ways and overrides the base filter.
                    args.IsHidden = !compressionViewModel.IsCompressionLevelSupported;

                }
            }
            else if (selectedObject is OutputSetting)
            {
                // The is check above guarantees that outputSetting is not null here.
                OutputSetting outputSetting = selectedObject as OutputSetting;
                if (item.PropertyId.Equals("ID_Compression"))
                {
                    // The allowed list is read from configuration on each call and split on commas
                    // without trimming, so entries must be listed without surrounding spaces to
                    // match.
                    string[] extensions =
                        RasterConfiguration.AppSettings["AllowedExtensionForCompressionSetting"].Split(',');
                    // Only the extension is lower-cased, so the configured entries must be in
                    // lower case. For example, with a setting of tif,png and an Extension of TIF,
                    // the extension becomes tif and matches, so the row is shown. An empty or null
                    // Extension hides the row.
                    if (!string.IsNullOrEmpty(outputSetting.Extension) && extensions.Contains(outputSetting.Extension.ToLower()))
                    {
                        args.IsHidden = false;
                    }
                    else
                    {
                        args.IsHidden = true;
                    }
                }

                // Encoding type needs two conditions: an extension in the same configured list,
                // and a selected compression whose key is ZIP, LZMA or LZ4.
                if (item.PropertyId.Equals("ID_OutputSettings_EncodingType"))
                {
                    // The same configuration value is read and split again here, independently of
                    // the compression rule above.
                    string[] extensions =
                        RasterConfiguration.AppSettings["AllowedExtensionForCompressionSetting"].Split(',');
                    if (!string.IsNullOrEmpty(outputSetting.Extension) && extensions.Contains(outputSetting.Extension.ToLower()))
                    {
                        // The key is upper-cased before comparing, so zip or Lz4 also match. All
                        // three comparisons are evaluated, and the row shows if any of them is
                        // true. For example, key lzma with a listed extension shows the row; any
                        // other key hides it.
                        if (outputSetting.Compression.CompressionOptions.SelectedValue.Key.ToUpper().Equals("ZIP") |
                            outputSetting.Compression.CompressionOptions.SelectedValue.Key.ToUpper().Equals("LZMA") |
                            outputSetting.Compression.CompressionOptions.SelectedValue.Key.ToUpper().Equals("LZ4"))
                        {
                            args.IsHidden = false;
                        }
                        else
                        {
                            args.IsHidden = true;
                        }
                    }
                    else
                    {
                        // If the extension is not in the list, encoding type is hidden whatever
                        // compression is chosen.
                        args.IsHidden = true;
                    } 
                }
            }
            else
            {
                // Every remaining object type lands in this branch. griddingVm is null for all of
                // them except GridCreationViewModel, which decides the ClipDataBound rule at the
                // end.
                var griddingVm = selectedObject as GridCreationViewModel;
                if (griddingVm != null)
                {
                    // Columns and grouping are checked with independent ifs ahead of the else-if
                    // chain. Each assigns its result directly, so either can un-hide a row that
                    // the base filter hid.
                    if (item.PropertyId.Equals("ID_Gridding_Columns"))
                    {
                        args.IsHidden = griddingVm.IsMultiFileInputGridding;
                    }

                    // IsGroupingApplicable is called on every filter pass for this row.
                    if (item.PropertyId.Equals("ID_Gridding_Grouping"))
                    {
                        args.IsHidden = !griddingVm.IsGroupingApplicable();
                    }

                    // From here on, most rules show a row only for one gridding method, by
                    // comparing GriddingMethods.SelectedValue.Value with that method's enum member
                    // cast to byte.
                    if (item.PropertyId.Equals("ID_Gridding_IdwMethodOptions"))
                    {
                        if (griddingVm.GriddingMethods.SelectedValue.Value != (byte)GriddingMethod.InverseDistanceWeighted)
                        {
                            args.IsHidden = true;
                        
                        }

                    }
                    else if (item.PropertyId.Equals("ID_Gridding_DataDensityMethodOptions"))
                    {
                        // The data density options group appears only when DataDensity is the
                        // selected method.
                        if (griddingVm.GriddingMethods.SelectedValue.Value != (byte)GriddingMethod.DataDensity)
                        {
                            args.IsHidden = true;
                        }

                    }
                    else if (item.PropertyId.Equals("ID_GriddingIDW_DefineMaxSideLength"))
                    {
                        // Despite its IDW-style ID, this toggle is shown only for Triangulation.
                        if (griddingVm.GriddingMethods.SelectedValue.Value != (byte)GriddingMethod.Triangulation)
                        {
                            args.IsHidden = true;
                        }
                    }
                    else if (item.PropertyId.Equals("ID_Gridding_IsEllipticalSearch") ||
                         item.PropertyId.Equals("ID_Gridding_DistanceX"))
                    {
                        // Elliptical search and X distance are hidden for five methods:
                        // Triangulation, MinimumCurvature, Stamping, NearestNeighbour and
                        // NaturalNeighbour. For every other method they stay visible whatever the
                        // search mode.
                        if (griddingVm.GriddingMethods.SelectedValue.Value == (byte)GriddingMethod.Triangulation
                            || griddingVm.GriddingMethods.SelectedValue.Value ==
                            (byte)GriddingMethod.MinimumCurvature
                            || griddingVm.GriddingMethods.SelectedValue.Value ==
                            (byte)GriddingMethod.Stamping
                            || griddingVm.GriddingMethods.SelectedValue.Value ==
                            (byte)GriddingMethod.NearestNeighbour ||
                            griddingVm.GriddingMethods.SelectedValue.Value ==
                            (byte)GriddingMethod.NaturalNeighbour)
                        {
                            args.IsHidden = true;
                        }
                    }
                    else if (item.PropertyId.Equals("ID_Gridding_DistanceY"))
                    {
                        // Y distance uses the same five-method rule and is also hidden when the
                        // search mode value is 0. So under IDW with mode 0, X distance is visible
                        // but Y distance is not.
                        if (griddingVm.GriddingSearchModes.SelectedValue.Value == 0
                            || (griddingVm.GriddingMethods.SelectedValue.Value == (byte)GriddingMethod.Triangulation
                            || griddingVm.GriddingMethods.SelectedValue.Value ==
                            (byte)GriddingMethod.MinimumCurvature
                            || griddingVm.GriddingMethods.SelectedValue.Value ==
                            (byte)GriddingMethod.Stamping
                            || griddingVm.GriddingMethods.SelectedValue.Value ==
                            (byte)GriddingMethod.NearestNeighbour ||
                            griddingVm.GriddingMethods.SelectedValue.Value ==
                            (byte)GriddingMethod.NaturalNeighbour))
                        {
                            args.IsHidden = true;
                        }
                    }
                    else if (item.PropertyId.Equals("ID_Gridding_SearchAngle"))
                    {
                        // Search angle uses exactly the same condition as Y distance, so the two
                        // rows always show or hide together.
                        if (griddingVm.GriddingSearchModes.SelectedValue.Value == 0
                            || (griddingVm.GriddingMethods.SelectedValue.Value == (byte)GriddingMethod.Triangulation
                            || griddingVm.GriddingMethods.SelectedValue.Value ==
                            (byte)GriddingMethod.MinimumCurvature
                            || griddingVm.GriddingMethods.SelectedValue.Value ==
                            (byte)GriddingMethod.Stamping
                            || griddingVm.GriddingMethods.SelectedValue.Value ==
                        (byte)GriddingMethod.NearestNeighbour ||
                        griddingVm.GriddingMethods.SelectedValue.Value ==
                        (byte)GriddingMethod.NaturalNeighbour))
                        {
                            args.IsHidden = true;
                        }
                    }
                    else if (item.PropertyId.Equals("ID_Gridding_ApplySectorSupport"))
                    {
                        // The sector switch itself is offered only for InverseDistanceWeighted,
                        // whether or not ApplySectorSupport is on.
                        if (griddingVm.GriddingMethods.SelectedValue.Value != (byte)GriddingMethod.InverseDistanceWeighted)
                        {
                            args.IsHidden = true;
                        }
                    }
                    else if (item.PropertyId.Equals("ID_Gridding_NoOfSectors"))
                    {
                        // Each sector detail row needs both ApplySectorSupport and the IDW method.
                        // The method is tested again here, so a sector flag left on after
                        // switching to another method does not reveal the rows.
                        if (!griddingVm.ApplySectorSupport || griddingVm.GriddingMethods.SelectedValue.Value != (byte)GriddingMethod.InverseDistanceWeighted)
                        {
                            args.IsHidden = true;
                        }
                    }
                    else if (item.PropertyId.Equals("ID_Gridding_MinValidSectors"))
                    {
                        if (!griddingVm.ApplySectorSupport || griddingVm.GriddingMethods.SelectedValue.Value != (byte)GriddingMethod.InverseDistanceWeighted)
                        {
                            args.IsHidden = true;
                        }
                    }
                    else if (item.PropertyId.Equals("ID_Gridding_UseNearestPoints"))
                    {
                        // UseNearestPoints follows the same sector condition, and its own value in
                        // turn selects between the two rows that follow.
                        if (!griddingVm.ApplySectorSupport || griddingVm.GriddingMethods.SelectedValue.Value != (byte)GriddingMethod.InverseDistanceWeighted)
                        {
                            args.IsHidden = true;
                        }
                    }
                    else if (item.PropertyId.Equals("ID_Gridding_MinPointsPerSector"))
                    {
                        if (!griddingVm.ApplySectorSupport || griddingVm.GriddingMethods.SelectedValue.Value != (byte)GriddingMethod.InverseDistanceWeighted)
                        {
                            args.IsHidden = true;
                        }
                    }
                    else if (item.PropertyId.Equals("ID_Gridding_MaxPointsPerSector"))
                    {
                        // Max points per sector also needs UseNearestPoints to be true, while
                        // sector orientation below needs it to be false. So with sectors on under
                        // IDW, exactly one of these two rows is visible.
                        if (!griddingVm.ApplySectorSupport || !griddingVm.UseNearestPoints || griddingVm.GriddingMethods.SelectedValue.Value != (byte)GriddingMethod.InverseDistanceWeighted)
                        {
                            args.IsHidden = true;
                        }
                    }
                    else if (item.PropertyId.Equals("ID_Gridding_SectorOrientation"))
                    {
                        if (!griddingVm.ApplySectorSupport || griddingVm.UseNearestPoints || griddingVm.GriddingMethods.SelectedValue.Value != (byte)GriddingMethod.InverseDistanceWeighted)
                        {
                            args.IsHidden = true;
                        }
                    }
                    else if (item.PropertyId.Equals("ID_Gridding_MaxSearchDistance"))
                    {
                        // The nested ifs hide max search distance unless the method is
                        // NearestNeighbour or NaturalNeighbour; either of those two leaves it
                        // visible.
                        if (griddingVm.GriddingMethods.SelectedValue.Value !=  (byte)GriddingMethod.NearestNeighbour)
                        {
                            if (griddingVm.GriddingMethods.SelectedValue.Value != (byte)GriddingMethod.NaturalNeighbour)
                            {
                                args.IsHidden = true;
                            }

                        }
                    }
                    else if (item.PropertyId.Equals("ID_Gridding_DataPointSeparationMethodOptions"))
                    {
                        // Each options group from here on is shown only for its own method and
                        // hidden for every other method.
                        if (griddingVm.GriddingMethods.SelectedValue.Value != (byte)GriddingMethod.DataPointSeparation)
                        {
                            args.IsHidden = true;
                        }
                    }
                    else if (item.PropertyId.Equals("ID_Gridding_TriangulationMethodOptions"))
                    {
                        if (griddingVm.GriddingMethods.SelectedValue.Value != (byte)GriddingMethod.Triangulation)
                        {
                            args.IsHidden = true;
                        }
                    }
                    else if (item.PropertyId.Equals("ID_GriddingTri_MaxSideLength"))
                    {
                        // Max side length needs both Triangulation and the DefineMaxSideLength
                        // toggle. Under Triangulation with the toggle off it is hidden; with the
                        // toggle on it is shown.
                        if (griddingVm.GriddingMethods.SelectedValue.Value != (byte)GriddingMethod.Triangulation
                            || !griddingVm.DefineMaxSideLength)
                        {
                            args.IsHidden = true;
                        }
                    }
                    else if (item.PropertyId.Equals("ID_GriddingStmp_StampingType") || item.PropertyId.Equals("ID_GriddingStmp_StampSmoothingMethod"))
                    {
                        // Stamping type and smoothing method share one rule and appear only for
                        // Stamping.
                        if (griddingVm.GriddingMethods.SelectedValue.Value != (byte)GriddingMethod.Stamping)
                        {
                            args.IsHidden = true;
                        }
                    }
                    else if (item.PropertyId.Equals("ID_GriddingMinCurv_IterationCount"))
                    {
                        // Iteration count and the minimum curvature options group below use the
                        // same condition.
                        if (griddingVm.GriddingMethods.SelectedValue.Value != (byte)GriddingMethod.MinimumCurvature)
                        {
                            args.IsHidden = true;
                        }
                    }
                    else if (item.PropertyId.Equals("ID_Gridding_MinimumCurvatureMethodOptions"))
                    {
                        if (griddingVm.GriddingMethods.SelectedValue.Value != (byte)GriddingMethod.MinimumCurvature)
                        {
                            args.IsHidden = true;
                        }
                    }
                    else if (item.PropertyId.Equals("ID_Gridding_StampingMethodOptions"))
                    {
                        if (griddingVm.GriddingMethods.SelectedValue.Value != (byte)GriddingMethod.Stamping)
                        {
                            args.IsHidden = true;
                        }
                    }
                    else if (item.PropertyId.Equals("ID_Gridding_NaturalNeighbourMethodOptions"))
                    {
                        if (griddingVm.GriddingMethods.SelectedValue.Value != (byte)GriddingMethod.NaturalNeighbour)
                        {
                            args.IsHidden = true;
                        }
                    }
                    else if (item.PropertyId.Equals("ID_Gridding_NearestNeighbourMethodOptions"))
                    {
                        if (griddingVm.GriddingMethods.SelectedValue.Value != (byte)GriddingMethod.NearestNeighbour)
                        {
                            args.IsHidden = true;
                        }
                    }
                    else if (item.PropertyId.Equals("Id_Gridding_ParameterUnitType"))
                    {
                        // Unit type is the reverse of the per-method rules above: it is hidden
                        // only for Stamping.
                        if (griddingVm.GriddingMethods.SelectedValue.Value == (byte)GriddingMethod.Stamping)
                        {
                            args.IsHidden = true;
                        }
                    }
                    else if (item.PropertyId.Equals("Id_Gridding_ParameterUnitCode"))
                    {
                        // Unit code is hidden for Stamping. For any other method it is shown only
                        // when the unit type selector value is 1.
                        if (griddingVm.GriddingMethods.SelectedValue.Value == (byte)GriddingMethod.Stamping)
                        {
                            args.IsHidden = true;
                        }
                        else
                        {
                            if (griddingVm.ParameterUnitTypes.SelectedValue.Value != 1)
                            {
                                args.IsHidden = true;
                            }
                        }
                    }
                }
                else if (selectedObject is DataDensityMethodOptionsVM)
                {
                    // The is check guarantees the cast. The rule below reads the output field
                    // selection through GridCreationVm rather than from this object.
                    var griddingDataDensityMethodOptionsVm = selectedObject as DataDensityMethodOptionsVM;
                    // Use-field-as-sample-count is hidden while no output fields are selected. The
                    // && skips the count lookup for every other property ID.
                    if (item.PropertyId.Equals("ID_GriddingDD_UseFieldAsSampleCount") && griddingDataDensityMethodOptionsVm.GridCreationVm.GriddingSelectedFields.GriddingOutputFields.SelectedItems.Count == 0)
                    {
                        args.IsHidden = true;
                    }

                    // This is the same coincident point rule as for IDW, reading this object's own
                    // CoincidentPointMethods.
                    if (item.PropertyId.Equals("ID_Gridding_CoincidentPointRange"))
                    {
                        if (griddingDataDensityMethodOptionsVm.CoincidentPointMethods.SelectedValue.Value == 0)
                        {
                            args.IsHidden = true;
                        }
                        else
                        {
                            args.IsHidden = false;
                        }
                    }
                }
                else if (selectedObject is TriangulationMethodOptionsVM)
                {
                    var triangulationMethodOptionsVm = selectedObject as TriangulationMethodOptionsVM;
                    // Triangulation options use the same clipping scheme as IDW under their own ID
                    // prefix: Near is hidden for 0 and 3, Far shows only for 2, and the polygon
                    // rows show only for 3.
                    if (item.PropertyId.Equals("GriddingTriangulation_Near"))
                    {
                        if (triangulationMethodOptionsVm.Clipping.SelectedValue.Value == 0 ||
                            triangulationMethodOptionsVm.Clipping.SelectedValue.Value == 3)
                        {
                            args.IsHidden = true;
                        }
                    }

                    if (item.PropertyId.Equals("GriddingTriangulation_Far"))
                    {
                        if (triangulationMethodOptionsVm.Clipping.SelectedValue.Value != 2)
                        {
                            args.IsHidden = true;
                        }
                    }

                    if (item.PropertyId.Equals("GriddingTriangulation_ClipPolygonRegion") ||
                        item.PropertyId.Equals("GriddingTriangulation_Clip_Action"))
                    {
                        if (triangulationMethodOptionsVm.Clipping.SelectedValue.Value != 3)
                        {
                            args.IsHidden = true;
                        }
                    }

                    // Coincident point range here follows the triangulation object's own method
                    // selector.
                    if (item.PropertyId.Equals("ID_Gridding_CoincidentPointRange"))
                    {
                        if (triangulationMethodOptionsVm.CoincidentPointMethods.SelectedValue.Value == 0)
                        {
                            args.IsHidden = true;
                        }
                        else
                        {
                            args.IsHidden = false;
                        }
                    }
                }
                else if (selectedObject is DataPointSeparationMethodOptionsVM)
                {
                    var dataPointSeparationMethodOptionsVM = selectedObject as DataPointSeparationMethodOptionsVM;
                    if (dataPointSeparationMethodOptionsVM != null)
                    {
                        // These are the same three clipping rules, using IDs prefixed with
                        // GriddingDataPointSeparation_.
                        if (item.PropertyId.Equals("GriddingDataPointSeparation_Near"))
                        {
                            if (dataPointSeparationMethodOptionsVM.Clipping.SelectedValue.Value == 0 ||
                                dataPointSeparationMethodOptionsVM.Clipping.SelectedValue.Value == 3)
                            {
                                args.IsHidden = true;
                            }
                        }

                        if (item.PropertyId.Equals("GriddingDataPointSeparation_Far"))
                        {
                            if (dataPointSeparationMethodOptionsVM.Clipping.SelectedValue.Value != 2)
                            {
                                args.IsHidden = true;
                            }
                        }

                        if (item.PropertyId.Equals("GriddingDataPointSeparation_ClipPolygonRegion") ||
                            item.PropertyId.Equals("GriddingDataPointSeparation_Clip_Action"))
                        {
                            if (dataPointSeparationMethodOptionsVM.Clipping.SelectedValue.Value != 3)
                            {
                                args.IsHidden = true;
                            }
                        }

                        // The coincident point rule again overrides the base filter in both
                        // directions.
                        if (item.PropertyId.Equals("ID_Gridding_CoincidentPointRange"))
                        {
                            if (dataPointSeparationMethodOptionsVM.CoincidentPointMethods.SelectedValue.Value == 0)
                            {
                                args.IsHidden = true;
                            }
                            else
                            {
                                args.IsHidden = false;
                            }
                        }
                    }
                }
                else if (selectedObject is MinimumCurvatureMethodOptionsVM)
                {
                    var minimumCurvatureMethodOptionsVM = selectedObject as MinimumCurvatureMethodOptionsVM;
                    if (minimumCurvatureMethodOptionsVM != null)
                    {
                        // These are the same clipping rules, using the GriddingMinCurv_ prefix.
                        if (item.PropertyId.Equals("GriddingMinCurv_Near"))
                        {
                            if (minimumCurvatureMethodOptionsVM.Clipping.SelectedValue.Value == 0 ||
                                minimumCurvatureMethodOptionsVM.Clipping.SelectedValue.Value == 3)
                            {
                                args.IsHidden = true;
                            }
                        }

                        if (item.PropertyId.Equals("GriddingMinCurv_Far"))
                        {
                            if (minimumCurvatureMethodOptionsVM.Clipping.SelectedValue.Value != 2)
                            {
                                args.IsHidden = true;
                            }
                        }

                        if (item.PropertyId.Equals("GriddingMinCurv_ClipPolygonRegion") ||
                            item.PropertyId.Equals("GriddingMinCurv_Clip_Action"))
                        {
                            if (minimumCurvatureMethodOptionsVM.Clipping.SelectedValue.Value != 3)
                            {
                                args.IsHidden = true;
                            }
                        }

                        // Range and radius depend on this object's StampingMethod selector and
                        // show only when its value is 4; they do not depend on the clipping value.
                        if (item.PropertyId.Equals("GriddingMinCurv_Range") || item.PropertyId.Equals("GriddingMinCurv_Radius"))
                        {
                            if (minimumCurvatureMethodOptionsVM.StampingMethod.SelectedValue.Value != 4)
                            {
                                args.IsHidden = true;
                            }
                        }

                        // The coincident point range rule is the same as in the other options
                        // branches.
                        if (item.PropertyId.Equals("ID_Gridding_CoincidentPointRange"))
                        {
                            if (minimumCurvatureMethodOptionsVM.CoincidentPointMethods.SelectedValue.Value == 0)
                            {
                                args.IsHidden = true;
                            }
                            else
                            {
                                args.IsHidden = false;
                            }
                        }
                    }
                }
                else if (selectedObject is StampingMethodOptionsVM)
                {
                    var stampingMethodOptionsVM = selectedObject as StampingMethodOptionsVM;
                    // Stamping options carry only the coincident point rule. The null test and the
                    // ID test are combined in one condition.
                    if (stampingMethodOptionsVM != null && item.PropertyId.Equals("ID_Gridding_CoincidentPointRange"))
                    {
                        if (stampingMethodOptionsVM.CoincidentPointMethods.SelectedValue.Value == 0)
                        {
                            args.IsHidden = true;
                        }
                        else
                        {
                            args.IsHidden = false;
                        }
                    }
                }
                else if (selectedObject is NaturalNeighbourIntegrationOptionsVm)
                {
                    var naturalNeighbourMethodOptionsVm = selectedObject as NaturalNeighbourIntegrationOptionsVm;
                    if (naturalNeighbourMethodOptionsVm != null)
                    {
                        // The auto-range switch shows only when GaussianDistanceWeighted is on.
                        if (item.PropertyId.Equals("ID_Gridding_AutoGaussianRange"))
                        {
                            if (!naturalNeighbourMethodOptionsVm.GaussianDistanceWeighted)
                            {
                                args.IsHidden = true;
                            }
                        }

                        // The explicit range needs Gaussian weighting on and auto range off. With
                        // weighting on and auto off, both rows show. With weighting on and auto
                        // on, only the switch shows. With weighting off, both rows are hidden.
                        if (item.PropertyId.Equals("ID_Gridding_GaussianRange"))
                        {
                            if (!naturalNeighbourMethodOptionsVm.GaussianDistanceWeighted || naturalNeighbourMethodOptionsVm.AutoGaussianRange)
                            {
                                args.IsHidden = true;
                            }
                        }

                        // The clipping rules are the same as for the other methods, using the
                        // GriddingNaturalNeighbour_ prefix.
                        if (item.PropertyId.Equals("GriddingNaturalNeighbour_Near"))
                        {
                            if (naturalNeighbourMethodOptionsVm.Clipping.SelectedValue.Value == 0 ||
                                naturalNeighbourMethodOptionsVm.Clipping.SelectedValue.Value == 3)
                            {
                                args.IsHidden = true;
                            }
                        }

                        if (item.PropertyId.Equals("GriddingNaturalNeighbour_Far"))
                        {
                            if (naturalNeighbourMethodOptionsVm.Clipping.SelectedValue.Value != 2)
                            {
                                args.IsHidden = true;
                            }
                        }

                        if (item.PropertyId.Equals("GriddingNaturalNeighbour_ClipPolygonRegion") ||
                            item.PropertyId.Equals("GriddingNaturalNeighbour_Clip_Action"))
                        {
                            if (naturalNeighbourMethodOptionsVm.Clipping.SelectedValue.Value != 3)
                            {
                                args.IsHidden = true;
                            }
                        }

                        // The coincident point rule repeats here for natural neighbour options.
                        if (item.PropertyId.Equals("ID_Gridding_CoincidentPointRange"))
                        {
                            if (naturalNeighbourMethodOptionsVm.CoincidentPointMethods.SelectedValue.Value == 0)
                            {
                                args.IsHidden = true;
                            }
                            else
                            {
                                args.IsHidden = false;
                            }
                        }
                    }
                }
                else if (selectedObject is NearestNeighbourIntegrationOptionsVm)
                {
                    var nearestNeighbourMethodOptionsVm = selectedObject as NearestNeighbourIntegrationOptionsVm;
                    if (nearestNeighbourMethodOptionsVm != null)
                    {
                        // The clipping rules are the same as for the other methods, using the
                        // GriddingNearestNeighbour_ prefix.
                        if (item.PropertyId.Equals("GriddingNearestNeighbour_Near"))
                        {
                            if (nearestNeighbourMethodOptionsVm.Clipping.SelectedValue.Value == 0 ||
                                nearestNeighbourMethodOptionsVm.Clipping.SelectedValue.Value == 3)
                            {
                                args.IsHidden = true;
                            }
                        }

                        if (item.PropertyId.Equals("GriddingNearestNeighbour_Far"))
                        {
                            if (nearestNeighbourMethodOptionsVm.Clipping.SelectedValue.Value != 2)
                            {
                                args.IsHidden = true;
                            }
                        }

                        if (item.PropertyId.Equals("GriddingNearestNeighbour_ClipPolygonRegion") ||
                            item.PropertyId.Equals("GriddingNearestNeighbour_Clip_Action"))
                        {
                            if (nearestNeighbourMethodOptionsVm.Clipping.SelectedValue.Value != 3)
                            {
                                args.IsHidden = true;
                            }
                        }

                        // Coincident point range follows this object's own method selector, like
                        // every other options branch.
                        if (item.PropertyId.Equals("ID_Gridding_CoincidentPointRange"))
                        {
                            if (nearestNeighbourMethodOptionsVm.CoincidentPointMethods.SelectedValue.Value == 0)
                            {
                                args.IsHidden = true;
                            }
                            else
                            {
                                args.IsHidden = false;
                            }
                        }
                    }
                }

                // This rule is checked for every object that reaches this branch, after its
                // type-specific rules. Only a GridCreationViewModel with ClipDataOption on shows
                // the row. Any other object type, including the per-method options view models,
                // hides it.
                if (item.PropertyId.Equals("ID_ClipDataBound"))
                {
                    if (griddingVm != null && griddingVm.ClipDataOption)
                    {
                        args.IsHidden = false;
                    }
                    else
                    {
                        args.IsHidden = true;
                    }
                }
            }
        }
    }
}
