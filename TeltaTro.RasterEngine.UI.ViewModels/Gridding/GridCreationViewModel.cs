/*
 * The gridding tool: creates a raster from point files. The points come from one file
 * (RecentInputFileUpload, browsed for with the point-file filters of MultiInputFileUpload's file
 * types) or from groups of files (MultiInputFileUpload; IsMultiFileInputGridding
 * while it holds a group, the first group's first file then standing as the one file), placed in
 * the projection of ProjectionSettings. A new file offers its fields to grid (GriddingSelectedFields)
 * and to group the points by (GriddingGroupSelection, ResetGroupingItems; the groups are
 * GroupSelectionVm's, when grouping is applicable), and gives the grid its points' extent
 * (ClipDataBound) and a cell size of their mean spacing (GeometryMoreOptions). Each field to grid
 * has its data conditioning (DataConditioningCollection, with the clipping and LAS filters of
 * OptionsVm, edited in the gridding options panel). GriddingMethods chooses the method; the
 * method's options (IdwMethodOptions ... DataPointSeparationMethodOptions) and the search, sector,
 * side length, stamping and iteration settings apply to the methods that GriddingCustomFilter shows
 * them for; distances are in cells or in the map units of ParameterUnitCode (ParameterUnitTypes).
 * The grid covers the points' extent at the cell size of GeometryMoreOptions, or ClipDataBound
 * while ClipDataOption. The engine gets the point files under ID_Gridding_InputFiles (not as a
 * raster input) and the groups under ID_Gridding_InputGroups, the method as a GriddingMethod, the
 * fields, their conditioning, the options and the grouping.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.OM;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels.Gridding;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public enum GriddingStampingType
    {
        Value,
        Count
    }

    public enum GriddingStampSmoothing
    {
        None,
        Average,
        Gaussian
    }

    public class GridCreationViewModel : ViewModelBase
    {
        private const string InputCategory = "Category_Gridding_Input";
        private const string MethodCategory = "Category_Gridding_Method";
        private const string GeometryCategory = "Category_Gridding_GridGeometry";
        private MultiFileGriddingInputVm _multiInputFileUpload;
        private GroupSelectionVm _groupSelectionVm;
        private bool _defineMaxSideLength;
        private bool _applySectorSupport;
        private bool _useNearestPoints;
        private bool _clipDataOption;

        public GridCreationViewModel()
        {
            _multiInputFileUpload = new MultiFileGriddingInputVm(RequestFile);
            InputFileUpload.Filters = _multiInputFileUpload.FileFilters;
            GriddingSelectedFields = new SelectedFields();
            GriddingGroupSelection = new SelectedGroups();
            ProjectionSettings = new GriddingProjectionSettings();
            DataConditioningCollection = new KeyValueSelectorVm<string, GriddingOptionsModel>();
            OptionsVm = new GriddingOptionsVm();
            GriddingMethods = GriddingChoices.Create<GriddingMethod>("Gridding_Method_");
            ParameterUnitTypes = GriddingChoices.Create("Gridding_ParameterUnitType_", 2);
            GriddingSearchModes = GriddingChoices.Create("Gridding_SearchMode_", 2);
            IdwMethodOptions = new GriddingIdwMethodOptionsVM();
            DataDensityMethodOptions = new DataDensityMethodOptionsVM(this);
            TriangulationMethodOptions = new TriangulationMethodOptionsVM();
            MinimumCurvatureMethodOptions = new MinimumCurvatureMethodOptionsVM();
            StampingMethodOptions = new StampingMethodOptionsVM();
            NaturalNeighbourMethodOptions = new NaturalNeighbourIntegrationOptionsVm();
            NearestlNeighbourMethodOptions = new NearestNeighbourIntegrationOptionsVm();
            DataPointSeparationMethodOptions = new DataPointSeparationMethodOptionsVM();
            GeometryMoreOptions = new GridCreationGeometryMoreOptionsVM();
            ClipDataBound = new GriddingRasterBoundVm();
            NoOfSectors = 4;
            MinValidSectors = 3;
            MinPointsPerSector = 1;
            MaxPointsPerSector = 4;
            IterationCount = 100;
            GriddingSelectedFields.GriddingOutputFields.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedItems")
                {
                    ResetDataConditioning();
                }
            };
            InputFileSelectionChanged += (sender, e) => ReadInput(e.Value);
            ResetGroupingItems(null);
        }

        [PropertyId("ID_InputFile")]
        [Category(InputCategory)]
        public SelectorFileUploadVM RecentInputFileUpload
        {
            get { return InputFileUpload; }
        }

        [PropertyId("ID_Gridding_MultiInputFiles")]
        [Category(InputCategory)]
        public MultiFileGriddingInputVm MultiInputFileUpload
        {
            get { return _multiInputFileUpload; }
            set
            {
                _multiInputFileUpload = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsMultiFileInputGridding
        {
            get { return MultiInputFileUpload.FileGroups.Count > 0; }
        }

        [PropertyId("ID_Gridding_Columns")]
        [Category(InputCategory)]
        public SelectedFields GriddingSelectedFields { get; private set; }

        [PropertyId("ID_Gridding_Grouping")]
        [Category(InputCategory)]
        public SelectedGroups GriddingGroupSelection { get; private set; }

        public GroupSelectionVm GroupSelectionVm
        {
            get { return _groupSelectionVm; }
            set
            {
                _groupSelectionVm = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_Gridding_ProjectionSettings")]
        [Category(InputCategory)]
        public GriddingProjectionSettings ProjectionSettings { get; private set; }

        /// <summary>The data conditioning of each field to grid, by field name.</summary>
        public KeyValueSelectorVm<string, GriddingOptionsModel> DataConditioningCollection { get; set; }

        public GriddingOptionsVm OptionsVm { get; set; }

        [PropertyId("ID_Gridding_Method")]
        [Category(MethodCategory)]
        public KeyValueSelectorVm<string, byte> GriddingMethods { get; private set; }

        [PropertyId("Id_Gridding_ParameterUnitType")]
        [Category(MethodCategory)]
        public KeyValueSelectorVm<string, int> ParameterUnitTypes { get; private set; }

        [PropertyId("Id_Gridding_ParameterUnitCode")]
        [Category(MethodCategory)]
        public string ParameterUnitCode { get; set; }

        [PropertyId("ID_Gridding_IdwMethodOptions")]
        [Category(MethodCategory)]
        public GriddingIdwMethodOptionsVM IdwMethodOptions { get; private set; }

        [PropertyId("ID_Gridding_DataDensityMethodOptions")]
        [Category(MethodCategory)]
        public DataDensityMethodOptionsVM DataDensityMethodOptions { get; private set; }

        [PropertyId("ID_GriddingIDW_DefineMaxSideLength")]
        [Category(MethodCategory)]
        public bool DefineMaxSideLength
        {
            get { return _defineMaxSideLength; }
            set
            {
                _defineMaxSideLength = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_GriddingTri_MaxSideLength")]
        [Category(MethodCategory)]
        public double MaxSideLength { get; set; }

        [PropertyId("ID_Gridding_TriangulationMethodOptions")]
        [Category(MethodCategory)]
        public TriangulationMethodOptionsVM TriangulationMethodOptions { get; private set; }

        [PropertyId("ID_GriddingMinCurv_IterationCount")]
        [Category(MethodCategory)]
        public int IterationCount { get; set; }

        [PropertyId("ID_Gridding_MinimumCurvatureMethodOptions")]
        [Category(MethodCategory)]
        public MinimumCurvatureMethodOptionsVM MinimumCurvatureMethodOptions { get; private set; }

        [PropertyId("ID_GriddingStmp_StampingType")]
        [Category(MethodCategory)]
        public GriddingStampingType StampingType { get; set; }

        [PropertyId("ID_GriddingStmp_StampSmoothingMethod")]
        [Category(MethodCategory)]
        public GriddingStampSmoothing StampSmoothingMethod { get; set; }

        [PropertyId("ID_Gridding_StampingMethodOptions")]
        [Category(MethodCategory)]
        public StampingMethodOptionsVM StampingMethodOptions { get; private set; }

        [PropertyId("ID_Gridding_NaturalNeighbourMethodOptions")]
        [Category(MethodCategory)]
        public NaturalNeighbourIntegrationOptionsVm NaturalNeighbourMethodOptions { get; private set; }

        [PropertyId("ID_Gridding_NearestNeighbourMethodOptions")]
        [Category(MethodCategory)]
        public NearestNeighbourIntegrationOptionsVm NearestlNeighbourMethodOptions { get; private set; }

        [PropertyId("ID_Gridding_MaxSearchDistance")]
        [Category(MethodCategory)]
        public double MaxSearchDistance { get; set; }

        [PropertyId("ID_Gridding_DataPointSeparationMethodOptions")]
        [Category(MethodCategory)]
        public DataPointSeparationMethodOptionsVM DataPointSeparationMethodOptions { get; private set; }

        /// <summary>The search around a cell: a circle (0) of radius DistanceX or an ellipse (1) of radii DistanceX and DistanceY turned by SearchAngle.</summary>
        [PropertyId("ID_Gridding_IsEllipticalSearch")]
        [Category(MethodCategory)]
        public KeyValueSelectorVm<string, int> GriddingSearchModes { get; private set; }

        [PropertyId("ID_Gridding_DistanceX")]
        [Category(MethodCategory)]
        public double DistanceX { get; set; }

        [PropertyId("ID_Gridding_DistanceY")]
        [Category(MethodCategory)]
        public double DistanceY { get; set; }

        [PropertyId("ID_Gridding_SearchAngle")]
        [Category(MethodCategory)]
        public double SearchAngle { get; set; }

        [PropertyId("ID_Gridding_ApplySectorSupport")]
        [Category(MethodCategory)]
        public bool ApplySectorSupport
        {
            get { return _applySectorSupport; }
            set
            {
                _applySectorSupport = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_Gridding_NoOfSectors")]
        [Category(MethodCategory)]
        public int NoOfSectors { get; set; }

        [PropertyId("ID_Gridding_MinValidSectors")]
        [Category(MethodCategory)]
        public int MinValidSectors { get; set; }

        [PropertyId("ID_Gridding_UseNearestPoints")]
        [Category(MethodCategory)]
        public bool UseNearestPoints
        {
            get { return _useNearestPoints; }
            set
            {
                _useNearestPoints = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_Gridding_MinPointsPerSector")]
        [Category(MethodCategory)]
        public int MinPointsPerSector { get; set; }

        [PropertyId("ID_Gridding_MaxPointsPerSector")]
        [Category(MethodCategory)]
        public int MaxPointsPerSector { get; set; }

        [PropertyId("ID_Gridding_SectorOrientation")]
        [Category(MethodCategory)]
        public double SectorOrientation { get; set; }

        [PropertyId("ID_Gridding_GeometryMoreOptions")]
        [Category(GeometryCategory)]
        public GridCreationGeometryMoreOptionsVM GeometryMoreOptions { get; private set; }

        [PropertyId("ID_Gridding_ClipDataOption")]
        [Category(GeometryCategory)]
        public bool ClipDataOption
        {
            get { return _clipDataOption; }
            set
            {
                _clipDataOption = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_ClipDataBound")]
        [Category(GeometryCategory)]
        public GriddingRasterBoundVm ClipDataBound { get; private set; }

        [PropertyId("ID_OutputFile")]
        [Category("Category_Output")]
        public SelectorFileUploadVM RecentOutputFileUpload
        {
            get { return OutputFileUpload; }
        }

        [PropertyId("ID_OutputSettings")]
        [Category("Category_Output")]
        public OutputSetting RasterOutputSettings
        {
            get { return OutputSettings; }
        }

        protected override string ToolName
        {
            get { return "Gridding"; }
        }

        protected override string InputFile
        {
            get { return null; }
        }

        /// <summary>A copy of the multi-file input for the view to edit.</summary>
        public MultiFileGriddingInputVm CloneMultiFileGriddingInputVm(MultiFileGriddingInputVm multiFileInput)
        {
            return multiFileInput.Clone();
        }

        /// <summary>The table selected in the host, offered as an input; null when none is.</summary>
        public string GetSelectionInfo()
        {
            return MiMapBasicUtility.SelectedRegionTable;
        }

        /// <summary>Offers the fields to group the points by, "none" first and chosen, and drops the grouping.</summary>
        public void ResetGroupingItems(GriddingOutputFieldsSelectorVm fields)
        {
            GroupSelectionVm = null;
            GriddingGroupSelection.GriddingOutputFields.SetFields(new[] { Strings.Gridding_Grouping_None }.Concat(fields == null ? new string[0] : fields.ItemSource.ToArray()));
        }

        public bool IsGroupingApplicable()
        {
            return GriddingGroupSelection.GriddingOutputFields.ItemSource.Count > 1;
        }

        /// <summary>LAS filtering applies to LAS and LAZ point clouds.</summary>
        public bool IslasFilteringApplicable()
        {
            var path = RecentInputFileUpload.SelectedValue ?? string.Empty;
            return path.EndsWith(".las", StringComparison.OrdinalIgnoreCase) || path.EndsWith(".laz", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Clears the error flag, as after another choice the errors of the settings it hides no longer hold.</summary>
        public void ResetHasError()
        {
            HasError = false;
        }

        protected override void AddSettings(IDictionary<string, object> settings)
        {
            var files = IsMultiFileInputGridding
                ? MultiInputFileUpload.FileGroups.SelectMany(g => g.Files).Select(f => f.FilePath)
                : new[] { RecentInputFileUpload.SelectedValue }.Where(f => !string.IsNullOrEmpty(f));
            settings["ID_Gridding_InputFiles"] = files.ToArray();
            settings["ID_Gridding_InputGroups"] = MultiInputFileUpload.FileGroups.ToList();
            settings["ID_Gridding_Method"] = (GriddingMethod)GriddingMethods.SelectedValue.Value;
            settings["ID_Gridding_Columns"] = GriddingSelectedFields.GriddingOutputFields.SelectedItems.ToArray();
            settings["ID_DataConditioningCollection"] = DataConditioningCollection.ItemSource.ToList();
            settings["ID_Gridding_Options"] = OptionsVm;
            settings["ID_Gridding_Grouping"] = GroupSelectionVm == null ? null : GroupSelectionVm.SelectedColumn.SelectedValue;
            settings["ID_Gridding_GroupIntervals"] = GroupSelectionVm == null ? null : GroupSelectionVm.GroupingVm.Intervals.ToList();

            // Every method's options share these ids: the chosen method's, not the last read, go to the run.
            var options = new GriddingMethodOptionsVm[] { IdwMethodOptions, DataDensityMethodOptions, TriangulationMethodOptions, MinimumCurvatureMethodOptions,
                StampingMethodOptions, NearestlNeighbourMethodOptions, NaturalNeighbourMethodOptions, DataPointSeparationMethodOptions }[GriddingMethods.SelectedValue.Value];
            settings["ID_Gridding_CoincidentPointMethods"] = options.CoincidentPointMethods;
            settings["ID_Gridding_CoincidentPointRange"] = options.CoincidentPointRange;
            settings["ID_Gridding_Clipping"] = options is GriddingClippedMethodOptionsVm ? ((GriddingClippedMethodOptionsVm)options).Clipping : null;
        }

        /// <summary>Gives each field to grid its conditioning: the one it had, else a new one.</summary>
        private void ResetDataConditioning()
        {
            var fields = GriddingSelectedFields.GriddingOutputFields;
            var models = DataConditioningCollection.ItemSource.ToDictionary(i => i.Key, i => i.Value);
            DataConditioningCollection.SetValue(fields.SelectedItems.Select(f => new KeyValuePair<string, GriddingOptionsModel>(
                f, models.ContainsKey(f) ? models[f] : new GriddingOptionsModel { BandIndex = fields.ItemSource.IndexOf(f) })).ToList());
        }

        private void ReadInput(string path)
        {
            GriddingSelectedFields.GriddingOutputFields.SetFields(PointFileReader.ReadFields(path));
            ResetGroupingItems(GriddingSelectedFields.GriddingOutputFields);
            var points = PointFileReader.ReadPoints(path);
            var extent = points.Count == 0 ? null : new[] { points.Min(p => p[0]), points.Min(p => p[1]), points.Max(p => p[0]), points.Max(p => p[1]) };
            if (extent == null || extent[2] <= extent[0] || extent[3] <= extent[1])
            {
                return;
            }

            GeometryMoreOptions.CellSize = Math.Sqrt((extent[2] - extent[0]) * (extent[3] - extent[1]) / points.Count);
            ClipDataBound.CellSize = GeometryMoreOptions.CellSize;
            ClipDataBound.MinX = extent[0];
            ClipDataBound.MinY = extent[1];
            ClipDataBound.MaxX = extent[2];
            ClipDataBound.MaxY = extent[3];
        }
    }

    /// <summary>The grid geometry beside its bounds: the cell size of a grid over the points' extent.</summary>
    public class GridCreationGeometryMoreOptionsVM : BaseVm
    {
        [PropertyId("ID_Gridding_CellSize")]
        public double CellSize { get; set; }
    }
}
