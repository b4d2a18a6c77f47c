/*
 * The align tool: resamples the input raster (its field and band in SinglefieldBandSelector) onto
 * the cells of the primary raster (PrimaryRaster, its field and band in PrimaryRasterFieldSelector,
 * shown when that raster offers a choice), with the options of MoreOptions. Null cells are
 * interpolated over only in a field that is not classified, so the choice is offered for such an
 * input alone. What changes the options shown is notified as InValidate.
 */
using System.ComponentModel;
using System.Linq;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.Controls;

namespace TeltaTro.RasterEngine.UI.ViewModels.Analysis
{
    public class AlignRasterViewModel : ViewModelBase
    {
        private const string Category = "Category_Align";
        private string _primaryRaster;

        public AlignRasterViewModel()
        {
            SinglefieldBandSelector = new SingleFieldBandSelectorVm();
            PrimaryRasterFieldSelector = new SingleFieldBandSelectorVm();
            MoreOptions = new AlignRasterMoreOptions();
            MoreOptions.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "OverrideCellSize")
                {
                    NotifyPropertyChanged("InValidate");
                }
            };
            InputFileSelectionChanged += (sender, e) =>
            {
                var raster = new RasterViewModel(e.Value);
                SinglefieldBandSelector.SelectedRasterVm = raster;
                MoreOptions.IsVisible_InterpolationNullModes = raster.FieldList.Any(f => f.IsSelected && f.FieldType != RasterFieldType.Classified);
                NotifyPropertyChanged("InValidate");
            };
        }

        [PropertyId("ID_FieldBandSelect")]
        [Category(Category)]
        public SingleFieldBandSelectorVm SinglefieldBandSelector { get; private set; }

        [PropertyId("ID_Align_PrimaryRaster")]
        [Category(Category)]
        public string PrimaryRaster
        {
            get { return _primaryRaster; }
            set
            {
                _primaryRaster = value;
                PrimaryRasterFieldSelector.SelectedRasterVm = new RasterViewModel(value);
                NotifyPropertyChanged();
                NotifyPropertyChanged("InValidate");
            }
        }

        [PropertyId("ID_PrimaryRaster_Fields")]
        [Category(Category)]
        public SingleFieldBandSelectorVm PrimaryRasterFieldSelector { get; private set; }

        public bool ShowPrimaryFieldSelector
        {
            get { return PrimaryRasterFieldSelector.IsVisible; }
        }

        [PropertyId("ID_Align_MoreOptions")]
        [Category(Category)]
        public AlignRasterMoreOptions MoreOptions { get; private set; }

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
            get { return OutputSettings; }
        }

        protected override string ToolName
        {
            get { return "Align"; }
        }
    }

    /// <summary>
    /// The cell size of the output, the primary raster's unless OverrideCellSize gives its own, and
    /// whether null cells are interpolated over where the input allows it.
    /// </summary>
    public class AlignRasterMoreOptions : BaseVm
    {
        private bool _overrideCellSize;

        [PropertyId("ID_Align_OverrideCellSize")]
        public bool OverrideCellSize
        {
            get { return _overrideCellSize; }
            set
            {
                _overrideCellSize = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_Align_CellSizeX")]
        public double CellSizeX { get; set; }

        [PropertyId("ID_Align_CellSizeY")]
        public double CellSizeY { get; set; }

        [PropertyId("ID_InterpolationNullModes")]
        public bool InterpolateNullCells { get; set; }

        public bool IsVisible_InterpolationNullModes { get; set; }
    }
}
