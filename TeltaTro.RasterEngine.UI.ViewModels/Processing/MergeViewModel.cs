/*
 * The merge tool: merges the rasters of MultiGridSelector, in their order, into one, over the area
 * of the region type chosen in MergeRegionTypesVm (a RegionArea: all the rasters, the rectangle of
 * MergeTypeRectRegion, or the map extent, held in the rectangle too), cells that overlap combined by
 * the operator of MergeOperators. Each input chosen is added to the rasters, and the rectangle
 * follows the primary raster's extent until the user types one. The result goes to the
 * output file, or into the primary raster itself when EditPrimaryRaster, which shows it when
 * DisplayMergeOutput. SelectedRaster is the primary raster, the input the engine reads. What changes
 * the options shown is notified as InValidate. The engine gets the rasters' files, in order, under
 * ID_Merge_GridsToMerge, and the keys or values of the choices under their ids.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;
using TeltaTro.RasterEngine.UI.ViewModels.CommonVM;

namespace TeltaTro.RasterEngine.UI.ViewModels.Processing
{
    public class MergeViewModel : ViewModelBase
    {
        private const string Category = "Category_Merge";
        private RasterViewModel _selectedRaster;
        private bool _editPrimaryRaster;
        private bool _displayMergeOutput;

        public MergeViewModel()
        {
            MultiGridSelector = new MultiGridSelectVM();
            MergeTypeRectRegion = new RectangleRegionVm();
            MergeGridMoreOptions = new MergeMoreOptions();
            MergeRegionTypesVm = new KeyValueSelectorVm<string, int>();
            MergeRegionTypesVm.AddValue(new KeyValuePair<string, int>(Strings.Merge_AllRasters, (int)RegionArea.FullRaster));
            MergeRegionTypesVm.AddValue(new KeyValuePair<string, int>(Strings.Clip_Rect, (int)RegionArea.Rectangle));
            MergeRegionTypesVm.AddValue(new KeyValuePair<string, int>(Strings.Clip_MapExtent, (int)RegionArea.MapExtent));
            MergeRegionTypesVm.SelectedIndex = 0;
            MergeOperators = new KeyValueSelectorVm<string, string>();
            foreach (var key in new[] { "Merge_Operator_Last", "Merge_Operator_First", "Merge_Operator_Minimum", "Merge_Operator_Maximum" })
            {
                MergeOperators.AddValue(new KeyValuePair<string, string>(key, Strings.ResourceManager.GetString(key)));
            }

            MergeOperators.SelectedIndex = 0;
            InputFileSelectionChanged += (sender, e) =>
            {
                if (string.IsNullOrEmpty(e.Value))
                {
                    return;
                }

                if (!MultiGridSelector.GridsToMerge.Any(g => g.GridFileName == e.Value))
                {
                    MultiGridSelector.GridsToMerge.Add(new MergeGridItem { GridFileName = e.Value });
                }

                MergeTypeRectRegion.FillRectangleRegionDetails(0, SelectedRaster.RasterCoordinateString);
            };
        }

        [PropertyId("ID_Merge_GridsToMerge")]
        [Category(Category)]
        public MultiGridSelectVM MultiGridSelector { get; private set; }

        [PropertyId("ID_Merge_EditPrimaryRaster")]
        [Category(Category)]
        public bool EditPrimaryRaster
        {
            get { return _editPrimaryRaster; }
            set
            {
                _editPrimaryRaster = value;
                MergeGridMoreOptions.IsEditPrimaryRaster = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged("InValidate");
            }
        }

        [PropertyId("ID_Merge_DisplayMergeOutput")]
        [Category(Category)]
        public bool DisplayMergeOutput
        {
            get { return _displayMergeOutput; }
            set
            {
                _displayMergeOutput = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_Merge_RegionType")]
        [Category(Category)]
        public KeyValueSelectorVm<string, int> MergeRegionTypesVm { get; private set; }

        [PropertyId("ID_Merge_RectangleRegion")]
        [Category(Category)]
        public RectangleRegionVm MergeTypeRectRegion { get; private set; }

        [PropertyId("ID_Merge_Operators")]
        [Category(Category)]
        public KeyValueSelectorVm<string, string> MergeOperators { get; private set; }

        [PropertyId("ID_Merge_OutputSelector")]
        [Category(Category)]
        public SelectorFileUploadVM OutputSelector
        {
            get { return OutputFileUpload; }
        }

        [PropertyId("ID_Merge_MoreOptions")]
        [Category(Category)]
        public MergeMoreOptions MergeGridMoreOptions { get; private set; }

        /// <summary>The primary raster, null while there is none.</summary>
        public RasterViewModel SelectedRaster
        {
            get
            {
                var primary = MultiGridSelector.GridsToMerge.FirstOrDefault(g => g.IsPrimary);
                if (primary == null)
                {
                    return null;
                }

                if (_selectedRaster == null || _selectedRaster.FileName != primary.GridFileName)
                {
                    _selectedRaster = new RasterViewModel(primary.GridFileName);
                }

                return _selectedRaster;
            }
        }

        protected override string ToolName
        {
            get { return "Merge"; }
        }

        protected override string InputFile
        {
            get { return SelectedRaster == null ? null : SelectedRaster.FileName; }
        }

        protected override string OutputFile
        {
            get { return EditPrimaryRaster ? InputFile : base.OutputFile; }
        }

        protected override void AddSettings(IDictionary<string, object> settings)
        {
            settings["ID_Merge_GridsToMerge"] = MultiGridSelector.GridsToMerge.Select(g => g.GridFileName).ToArray();
            settings["ID_Merge_RegionType"] = (RegionArea)MergeRegionTypesVm.SelectedValue.Value;
            settings["ID_Merge_Operators"] = MergeOperators.SelectedValue.Key;
            settings["ID_MultiResolutionMode_Method"] = MergeGridMoreOptions.MultiResolutionMode.SelectedValue.Key;
        }
    }

    /// <summary>
    /// The merge's further options: whether offsets are added and whether the output is a
    /// multi-resolution raster (IsMRTOutput), whose cell size MultiResolutionMode chooses. Editing the
    /// primary raster in place (IsEditPrimaryRaster) writes it as it is, without these.
    /// </summary>
    public class MergeMoreOptions : BaseVm
    {
        private bool _isMRTOutput;

        public MergeMoreOptions()
        {
            MultiResolutionMode = new KeyValueSelectorVm<string, string>();
            foreach (var key in new[] { "Merge_MRT_Finest", "Merge_MRT_Coarsest" })
            {
                MultiResolutionMode.AddValue(new KeyValuePair<string, string>(key, Strings.ResourceManager.GetString(key)));
            }

            MultiResolutionMode.SelectedIndex = 0;
        }

        [PropertyId("ID_Merge_AddOffset")]
        public bool AddOffset { get; set; }

        [PropertyId("ID_IsMRTOutPut_Method")]
        public bool IsMRTOutput
        {
            get { return _isMRTOutput; }
            set
            {
                _isMRTOutput = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_MultiResolutionMode_Method")]
        public KeyValueSelectorVm<string, string> MultiResolutionMode { get; private set; }

        public bool IsEditPrimaryRaster { get; set; }
    }
}
