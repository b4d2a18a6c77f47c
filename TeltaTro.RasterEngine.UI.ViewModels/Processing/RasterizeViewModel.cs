/*
 * The rasterize tool: turns the regions of a vector table (the input file) into a raster whose
 * covered cells take their value, by OverlayValueType, from a field of the table (VectorFieldValue,
 * OverlayValue), from the label table (LabelTableField: its class field ClassField, the field that
 * gives the cell value CellValueAssignment and the columns carried over), or no value (Aspatial: the
 * cells are marked covered). MoreRasterizeOptions holds the output's grid type (numeric or
 * classified, notified as ShowCellAssignment; a classified grid needs the label table, so choosing
 * another value type notifies ResetOutputGridTypeOptionToNumeric), its background value and the
 * bounds to clip to (ClipDataBound, while ClipDataOption, a change notified as ClipDataBound). The
 * engine gets the table under ID_Rasterize_VectorTable, not as a raster input, and the grid type's
 * field type.
 */
using System.Collections.Generic;
using System.ComponentModel;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.ViewModels.Processing
{
    public enum RasterizeForegroundValueType
    {
        VectorFieldValue,
        LabelTableField,
        Aspatial
    }

    public class RasterizeViewModel : ViewModelBase
    {
        private const string Category = "Category_Rasterize";
        private RasterizeForegroundValueType _overlayValueType;

        public RasterizeViewModel()
        {
            MoreRasterizeOptions = new RasterizeOption();
            MoreRasterizeOptions.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "ClipDataOption")
                {
                    NotifyPropertyChanged("ClipDataBound");
                }
            };
            MoreRasterizeOptions.OutputGridTypeOption.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedValue")
                {
                    NotifyPropertyChanged("ShowCellAssignment");
                }
            };
        }

        [PropertyId("ID_Rasterize_OverlayValueType")]
        [Category(Category)]
        public RasterizeForegroundValueType OverlayValueType
        {
            get { return _overlayValueType; }
            set
            {
                _overlayValueType = value;
                NotifyPropertyChanged();
                if (value != RasterizeForegroundValueType.LabelTableField)
                {
                    NotifyPropertyChanged("ResetOutputGridTypeOptionToNumeric");
                }
            }
        }

        [PropertyId("ID_Rasterize_OverlayValue")]
        [Category(Category)]
        public string OverlayValue { get; set; }

        [PropertyId("ID_Rasterize_ClassField")]
        [Category(Category)]
        public string ClassField { get; set; }

        [PropertyId("ID_Rasterize_CellValueAssignment")]
        [Category(Category)]
        public string CellValueAssignment { get; set; }

        [PropertyId("ID_Rasterize_Columns")]
        [Category(Category)]
        public string Columns { get; set; }

        [PropertyId("ID_Rasterize_MoreOptions")]
        [Category(Category)]
        public RasterizeOption MoreRasterizeOptions { get; private set; }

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
            get { return "Rasterize"; }
        }

        protected override string InputFile
        {
            get { return null; }
        }

        protected override void AddSettings(IDictionary<string, object> settings)
        {
            settings["ID_Rasterize_VectorTable"] = InputFileUpload.SelectedValue;
            settings["ID_Rasterize_OutputGridType"] = MoreRasterizeOptions.OutputGridTypeOption.SelectedValue.Value;
        }

        public class RasterizeOption : BaseVm
        {
            private bool _clipDataOption;

            public RasterizeOption()
            {
                OutputGridTypeOption = new KeyValueSelectorVm<string, RasterFieldType>();
                OutputGridTypeOption.AddValue(new KeyValuePair<string, RasterFieldType>(Strings.Rasterize_Numeric, RasterFieldType.RealPixelField));
                OutputGridTypeOption.AddValue(new KeyValuePair<string, RasterFieldType>(Strings.Rasterize_Classified, RasterFieldType.Classified));
                OutputGridTypeOption.SelectedIndex = 0;
                ClipDataBound = new GriddingRasterBoundVm();
            }

            [PropertyId("ID_Rasterize_OutputGridType")]
            public KeyValueSelectorVm<string, RasterFieldType> OutputGridTypeOption { get; private set; }

            [PropertyId("ID_Rasterize_BackgroundOption")]
            public double BackgroundValue { get; set; }

            [PropertyId("ID_Rasterize_ClipDataOption")]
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
            public GriddingRasterBoundVm ClipDataBound { get; private set; }
        }
    }
}
