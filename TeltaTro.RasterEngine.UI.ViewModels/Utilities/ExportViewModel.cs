/*
 * The export tool (ExportToAscii): writes a field and band of the input raster (SelectedRaster,
 * the raster of InputFileUpload), or the part of it inside the clip extent (OutputClipExtentOption),
 * to an ASCII grid or a table (ExportToOption) through the engine. The export options of a table
 * carry ids that begin with Id_Tab; the null cells are written with NullCellValue when
 * WriteNullCells is set; the cell origin tells where in its cell a cell's coordinate lies, which a
 * table of bounding boxes without X and Y columns does not need. A change that shows or hides
 * options is notified as "InValidate", on which the view filters its grid again.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels.CommonVM;

namespace TeltaTro.RasterEngine.UI.ViewModels.Utilities
{
    public enum ExportToOption
    {
        Ascii,
        Tab,
        IasiPDS
    }

    public enum ExportTabAsTypes
    {
        Point,
        BoundingBox
    }

    public enum CellOriginTypes
    {
        Center,
        LowerLeft
    }

    public enum ClipExtentTypes
    {
        None,
        Region,
        MapExtent
    }

    public class ExportViewModel : ViewModelBase
    {
        private const string ExportOptions = "Category_ExportOptions";
        private RasterViewModel _selectedRaster;
        private bool _writeNullCells;
        private double _nullCellValue = -9999;
        private ExportTabAsTypes _exportTabAs;
        private bool _writeXYCellCoordinate = true;
        private CellOriginTypes _exportCellOriginAt;

        public ExportViewModel()
        {
            SinglefieldBandSelector = new SingleFieldBandSelectorVm();
            ExportToOption = new KeyValueSelectorVm<string, ExportToOption>();
            ExportToOption.AddValue(new KeyValuePair<string, ExportToOption>(Strings.Export_Ascii, Utilities.ExportToOption.Ascii));
            ExportToOption.AddValue(new KeyValuePair<string, ExportToOption>(Strings.Export_Tab, Utilities.ExportToOption.Tab));
            ExportToOption.AddValue(new KeyValuePair<string, ExportToOption>(Strings.Export_IasiPDS, Utilities.ExportToOption.IasiPDS));
            ExportToOption.SelectedIndex = 0;
            ExportToOption.PropertyChanged += (sender, e) => NotifyPropertyChanged("InValidate");
            OutputClipExtentOption = new OutputClipExtentViewModel();
            OutputClipExtentOption.PropertyChanged += (sender, e) => NotifyPropertyChanged("InValidate");
            InputFileSelectionChanged += (sender, e) =>
            {
                SelectedRaster = new RasterViewModel(e.Value);
                SinglefieldBandSelector.SelectedRasterVm = SelectedRaster;
                OutputClipExtentOption.ClipExtentRegionDetails.FillRectangleRegionDetails(0, SelectedRaster.RasterCoordinateString);
                NotifyPropertyChanged("InValidate");
            };
        }

        [PropertyId("ID_InputFile")]
        [Category("Category_Input")]
        public SelectorFileUploadVM InputRaster
        {
            get { return InputFileUpload; }
        }

        [PropertyId("ID_FieldBandSelect")]
        [Category("Category_Input")]
        public SingleFieldBandSelectorVm SinglefieldBandSelector { get; private set; }

        [PropertyId("ID_ExportTo")]
        [Category("Category_Output")]
        public KeyValueSelectorVm<string, ExportToOption> ExportToOption { get; private set; }

        [PropertyId("ID_Export_ClipExtent")]
        [Category("Category_Output")]
        public OutputClipExtentViewModel OutputClipExtentOption { get; private set; }

        [PropertyId("ID_OutputFile")]
        [Category("Category_Output")]
        public SelectorFileUploadVM OutputRaster
        {
            get { return OutputFileUpload; }
        }

        [PropertyId("Id_Tab_ExportAs")]
        [Category(ExportOptions)]
        public ExportTabAsTypes ExportTabAs
        {
            get { return _exportTabAs; }
            set
            {
                _exportTabAs = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged("InValidate");
            }
        }

        [PropertyId("Id_Tab_WriteXYCellCoordinate")]
        [Category(ExportOptions)]
        public bool WriteXYCellCoordinate
        {
            get { return _writeXYCellCoordinate; }
            set
            {
                _writeXYCellCoordinate = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged("InValidate");
            }
        }

        [PropertyId("Id_ExportCellOriginAt")]
        [Category(ExportOptions)]
        public CellOriginTypes ExportCellOriginAt
        {
            get { return _exportCellOriginAt; }
            set
            {
                _exportCellOriginAt = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("Id_WriteNullCells")]
        [Category(ExportOptions)]
        public bool WriteNullCells
        {
            get { return _writeNullCells; }
            set
            {
                _writeNullCells = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged("InValidate");
            }
        }

        [PropertyId("Id_NullCellValue")]
        [Category(ExportOptions)]
        public double NullCellValue
        {
            get { return _nullCellValue; }
            set
            {
                _nullCellValue = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>The input raster, null until one is chosen.</summary>
        public RasterViewModel SelectedRaster
        {
            get { return _selectedRaster; }
            private set
            {
                _selectedRaster = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>Whether the chosen field holds continuous values rather than classes.</summary>
        public bool IsContinuous
        {
            get
            {
                var field = SelectedRaster == null ? null : SelectedRaster.FieldList.FirstOrDefault(f => f.IsSelected);
                return field == null || field.FieldType != RasterFieldType.Classified;
            }
        }

        protected override string ToolName
        {
            get { return "Export"; }
        }

        protected override void AddSettings(IDictionary<string, object> settings)
        {
            settings["ID_ExportTo"] = ExportToOption.SelectedValue.Value;
            settings["ID_Export_ClipExtentType"] = (ClipExtentTypes)OutputClipExtentOption.ClipExtentType.SelectedValue.Key;
        }
    }

    /// <summary>
    /// The extent that the export writes: the whole raster, the region the user gives or the map's
    /// extent. Choosing the region again clears a map extent that the region held.
    /// </summary>
    public class OutputClipExtentViewModel : BaseVm
    {
        public OutputClipExtentViewModel()
        {
            ClipExtentType = new KeyValueSelectorVm<int, string>();
            ClipExtentType.AddValue(new KeyValuePair<int, string>((int)ClipExtentTypes.None, Strings.ClipExtent_None));
            ClipExtentType.AddValue(new KeyValuePair<int, string>((int)ClipExtentTypes.Region, Strings.ClipExtent_Region));
            ClipExtentType.AddValue(new KeyValuePair<int, string>((int)ClipExtentTypes.MapExtent, Strings.ClipExtent_MapExtent));
            ClipExtentType.SelectedIndex = 0;
            ClipExtentRegionDetails = new RectangleRegionVm();
            ClipExtentType.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedValue")
                {
                    if (ClipExtentType.SelectedValue.Key == (int)ClipExtentTypes.Region)
                    {
                        ClipExtentRegionDetails.ResetRectangleDetails();
                    }

                    NotifyPropertyChanged("ClipExtentType");
                }
            };
        }

        [PropertyId("ID_Export_ClipExtentType")]
        public KeyValueSelectorVm<int, string> ClipExtentType { get; private set; }

        [PropertyId("ID_Export_RegionDetails")]
        public RectangleRegionVm ClipExtentRegionDetails { get; private set; }
    }
}
