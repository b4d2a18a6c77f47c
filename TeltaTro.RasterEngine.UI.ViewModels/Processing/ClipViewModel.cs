/*
 * The clip tool: cuts the input raster (SelectedRaster, its field and band in
 * SinglefieldBandSelector) to the region of the type chosen in ClipRegionTypesVm, whose keys are the
 * Strings keys of their texts: the rectangle of ClipRectangleRegionVm (Clip_Rect), the regions
 * selected in the host (Clip_Regn, ClipPolygonRegion, taken by SetPolygonFile), the extent of the
 * map that shows the raster (Clip_MapExtent, held in the rectangle too) or a second raster
 * (Clip_Grid, SecondaryGrid, its field and band in SinglefieldBandSelectorSecondaryGrid). A new input
 * fills the rectangle with its extent. A new region type is notified as SelectedRegionType; the
 * engine gets its key under ID_Clip_RegionType.
 */
using System.Collections.Generic;
using System.ComponentModel;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.OM;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels.CommonVM;

namespace TeltaTro.RasterEngine.UI.ViewModels.Processing
{
    public class ClipViewModel : ViewModelBase
    {
        private const string Category = "Category_Clip";
        private string _clipPolygonRegion;
        private string _secondaryGrid;

        public ClipViewModel()
        {
            SinglefieldBandSelector = new SingleFieldBandSelectorVm();
            SinglefieldBandSelectorSecondaryGrid = new SingleFieldBandSelectorVm();
            ClipRectangleRegionVm = new RectangleRegionVm();
            ClipRegionTypesVm = new KeyValueSelectorVm<string, string>();
            foreach (var key in new[] { "Clip_Rect", "Clip_Regn", "Clip_MapExtent", "Clip_Grid" })
            {
                ClipRegionTypesVm.AddValue(new KeyValuePair<string, string>(key, Strings.ResourceManager.GetString(key)));
            }

            ClipRegionTypesVm.SelectedIndex = 0;
            ClipRegionTypesVm.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedValue")
                {
                    NotifyPropertyChanged("SelectedRegionType");
                }
            };
            InputFileSelectionChanged += (sender, e) =>
            {
                SelectedRaster = new RasterViewModel(e.Value);
                SinglefieldBandSelector.SelectedRasterVm = SelectedRaster;
                ClipRectangleRegionVm.FillRectangleRegionDetails(0, SelectedRaster.RasterCoordinateString);
                NotifyPropertyChanged("InValidate");
            };
        }

        public RasterViewModel SelectedRaster { get; private set; }

        [PropertyId("ID_FieldBandSelect")]
        [Category(Category)]
        public SingleFieldBandSelectorVm SinglefieldBandSelector { get; private set; }

        [PropertyId("ID_Clip_RegionType")]
        [Category(Category)]
        public KeyValueSelectorVm<string, string> ClipRegionTypesVm { get; private set; }

        [PropertyId("ID_ClipRectangleRegion")]
        [Category(Category)]
        public RectangleRegionVm ClipRectangleRegionVm { get; private set; }

        [PropertyId("ID_ClipPolygonRegion")]
        [Category(Category)]
        public string ClipPolygonRegion
        {
            get { return _clipPolygonRegion; }
            set
            {
                _clipPolygonRegion = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_Clip_SecondaryGrid")]
        [Category(Category)]
        public string SecondaryGrid
        {
            get { return _secondaryGrid; }
            set
            {
                _secondaryGrid = value;
                SinglefieldBandSelectorSecondaryGrid.SelectedRasterVm = new RasterViewModel(value);
                NotifyPropertyChanged();
                NotifyPropertyChanged("InValidate");
            }
        }

        [PropertyId("ID_Clip_FieldBandSelectSecondaryGrid")]
        [Category(Category)]
        public SingleFieldBandSelectorVm SinglefieldBandSelectorSecondaryGrid { get; private set; }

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
            get { return "Clip"; }
        }

        /// <summary>Takes the regions selected in the host as the region to clip by; none selected keeps the former.</summary>
        public void SetPolygonFile()
        {
            if (!string.IsNullOrEmpty(MiMapBasicUtility.SelectedRegionTable))
            {
                ClipPolygonRegion = MiMapBasicUtility.SelectedRegionTable;
            }
        }

        protected override void AddSettings(IDictionary<string, object> settings)
        {
            settings["ID_Clip_RegionType"] = ClipRegionTypesVm.SelectedValue.Key;
        }
    }
}
