/*
 * The resample tool: writes the input raster (its field and band in SinglefieldBandSelector) with
 * cells of the size CellSize, which a new input sets to its own cell size.
 */
using System.ComponentModel;
using TeltaTro.RasterEngine.IO;
using TeltaTro.RasterEngine.UI.Controls;

namespace TeltaTro.RasterEngine.UI.ViewModels.Processing
{
    /// <summary>
    /// The input's selection drives two things here: the field and band selector is rebuilt for the
    /// new file, and CellSize is preset from that file's own cell size. CellSize stays editable
    /// afterwards.
    /// </summary>
    public class ReSampleViewModel : ViewModelBase
    {
        private const string Category = "Category_Resample";
        private double _cellSize;

        public ReSampleViewModel()
        {
            SinglefieldBandSelector = new SingleFieldBandSelectorVm();
            InputFileSelectionChanged += (sender, e) =>
            {
                // A fresh RasterViewModel is built on every selection, so the field and band lists
                // always come from the file just chosen.
                SinglefieldBandSelector.SelectedRasterVm = new RasterViewModel(e.Value);
                // When the raster's information cannot be read, info is null, and CellSize keeps
                // its earlier value. A size of 25 the user typed survives such a file.
                var info = RasterInfo.GetRasterInfo(e.Value);
                if (info != null)
                {
                    // This replaces any size the user typed. Picking a file with 10-unit cells
                    // sets CellSize back to 10, so the wanted size has to be entered after the
                    // input is chosen.
                    CellSize = info.CellSize;
                }

                // InValidate is raised only after the selector and the cell size hold the new
                // file's values, so the options are shown again from those values.
                NotifyPropertyChanged("InValidate");
            };
        }

        [PropertyId("ID_FieldBandSelect")]
        [Category(Category)]
        public SingleFieldBandSelectorVm SinglefieldBandSelector { get; private set; }

        [PropertyId("ID_Resample_CellSize")]
        [Category(Category)]
        public double CellSize
        {
            get { return _cellSize; }
            set
            {
                _cellSize = value;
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
            get { return OutputSettings; }
        }

        protected override string ToolName
        {
            get { return "Resample"; }
        }
    }
}
