/*
 * The slope and aspect tool: from the input raster's chosen field band it makes a grid of one type
 * (SelectedGridType): the slope, in SlopeUnit, the aspect, or the curvature of CurvatureType.
 * A new input chooses its first field with its bands in SinglefieldBandSelector.
 */
using System.ComponentModel;
using TeltaTro.RasterEngine.UI.Controls;

namespace TeltaTro.RasterEngine.UI.ViewModels.Analysis
{
    /// <summary>
    /// Slope, the member with value 0, is what SelectedGridType holds until it is set, as the field
    /// behind it is not initialised.
    /// </summary>
    public enum GridType
    {
        Slope,
        Aspect,
        Curvature
    }

    /// <summary>
    /// Degrees is the starting unit, being the zero value of _slopeUnit.
    /// </summary>
    public enum SlopeUnit
    {
        Degrees,
        Percent
    }

    /// <summary>
    /// Profile is the starting type, being the zero value of _curvatureType.
    /// </summary>
    public enum CurvatureType
    {
        Profile,
        Plan,
        Total
    }

    public class SlopeAspectViewModel : ViewModelBase
    {
        private const string Category = "Category_SlopeAspect";
        private GridType _selectedGridType;
        private SlopeUnit _slopeUnit;
        /// <summary>
        /// CurvatureType keeps its value while SelectedGridType is Slope or Aspect, and SlopeUnit
        /// while it is not Slope; nothing here clears one when another changes.
        /// </summary>
        private CurvatureType _curvatureType;

        public SlopeAspectViewModel()
        {
            SinglefieldBandSelector = new SingleFieldBandSelectorVm();
            // Each input change builds a new RasterViewModel from the path instead of updating the
            // old one.
            InputFileSelectionChanged += (sender, e) => SinglefieldBandSelector.SelectedRasterVm = new RasterViewModel(e.Value);
        }

        [PropertyId("ID_InputFile")]
        [Category(Category)]
        public SelectorFileUploadVM RecentInputFileUpload
        {
            // Exposes the base class's InputFileUpload under this tool's property id and category.
            get { return InputFileUpload; }
        }

        [PropertyId("ID_FieldBandSelect")]
        [Category(Category)]
        public SingleFieldBandSelectorVm SinglefieldBandSelector { get; private set; }

        [PropertyId("ID_SlopeAspect_GridType")]
        [Category(Category)]
        public GridType SelectedGridType
        {
            get { return _selectedGridType; }
            set
            {
                _selectedGridType = value;
                // The setters here notify on every assignment, also when the value is unchanged.
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_SlopeUnit")]
        [Category(Category)]
        public SlopeUnit SlopeUnit
        {
            get { return _slopeUnit; }
            set
            {
                _slopeUnit = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_Curvature_Type")]
        [Category(Category)]
        public CurvatureType CurvatureType
        {
            get { return _curvatureType; }
            set
            {
                _curvatureType = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_OutputFile")]
        [Category(Category)]
        public SelectorFileUploadVM RecentOutputFileUpload
        {
            get { return OutputFileUpload; }
        }

        [PropertyId("ID_OutputSettings")]
        [Category(Category)]
        public OutputSetting RasterOutputSettings
        {
            // Exposes the base class's OutputSettings, as RecentOutputFileUpload exposes
            // OutputFileUpload.
            get { return OutputSettings; }
        }

        protected override string ToolName
        {
            get { return "SlopeAspect"; }
        }
    }
}
