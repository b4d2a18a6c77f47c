/*
 * The polygonise tool (Polygonise): polygons of the input raster's cells by cell value (method 0),
 * around its data (1), or by the intervals of IntervalList (99), which are laid over the raster's
 * value range (PolygonizeModel, read through the engine when the input changes) by a number or a
 * spacing (CalculateIntervals, as the interval setup PolygonizeIntervalVM chose) and edited row by
 * row. Colours and outlines can come from the source by cell value and by interval. A change of
 * method is notified as InValidate, on which the view filters its rows again. Process hands the
 * options, and the interval levels of method 99, to the engine.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.ViewModels.Analysis
{
    public class PolygoniseViewModel : ViewModelBase
    {
        private const string Category = "Category_Polygonise";
        private bool _pickColorFromSource;
        private bool _pickOutlineFromSource;

        public PolygoniseViewModel()
        {
            PolygonizeModel = new ContourModel();
            PolygonizeIntervalVM = new PolygonizeIntervalSettingsVm();
            IntervalList = new ContourOptionsViewModel();
            SinglefieldBandSelector = new SingleFieldBandSelectorVm();
            PolygonisationMethod = new KeyValueSelectorVm<string, int>();
            PolygonisationMethod.AddValue(new KeyValuePair<string, int>(Strings.Polygonise_Method_CellValue, 0));
            PolygonisationMethod.AddValue(new KeyValuePair<string, int>(Strings.Polygonise_Method_DataExtent, 1));
            PolygonisationMethod.AddValue(new KeyValuePair<string, int>(Strings.Polygonise_Method_Intervals, 99));
            PolygonisationMethod.SelectedIndex = 0;
            PolygonisationMethod.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedValue")
                {
                    NotifyPropertyChanged("InValidate");
                }
            };
            InputFileSelectionChanged += (sender, e) => SelectRaster(e.Value);
        }

        public ContourModel PolygonizeModel { get; private set; }

        public PolygonizeIntervalSettingsVm PolygonizeIntervalVM { get; private set; }

        [PropertyId("ID_FieldBandSelect")]
        [Category(Category)]
        public SingleFieldBandSelectorVm SinglefieldBandSelector { get; private set; }

        [PropertyId("ID_Polygonise_Method")]
        [Category(Category)]
        public KeyValueSelectorVm<string, int> PolygonisationMethod { get; private set; }

        [PropertyId("ID_Polygonize_IntervalList")]
        [Category(Category)]
        public ContourOptionsViewModel IntervalList { get; private set; }

        [PropertyId("ID_Polygonise_PickColorFromSource")]
        [Category(Category)]
        public bool PickColorFromSource
        {
            get { return _pickColorFromSource; }
            set
            {
                _pickColorFromSource = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_Polygonise_PickOutlineFromSource")]
        [Category(Category)]
        public bool PickOutlineFromSource
        {
            get { return _pickOutlineFromSource; }
            set
            {
                _pickOutlineFromSource = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_OutputTable")]
        [Category(Category)]
        public SelectorFileUploadVM RecentOutputFileUpload
        {
            get { return OutputFileUpload; }
        }

        protected override string ToolName
        {
            get { return "Polygonise"; }
        }

        /// <summary>
        /// Lays the intervals anew over PolygonizeModel's data range, as many as its IntervalValue
        /// or at its Spacing, as the interval setup's method chooses.
        /// </summary>
        public void CalculateIntervals()
        {
            IntervalList.SetIntervals(PolygonizeModel, PolygonizeIntervalVM.IntervalMethod.SelectedValue.Value == 0);
        }

        protected override void AddSettings(IDictionary<string, object> settings)
        {
            settings["ID_Polygonise_Method"] = PolygonisationMethod.SelectedValue.Value;
            if (PolygonisationMethod.SelectedValue.Value == 99)
            {
                settings["PolygonLevels"] = IntervalList.IntervalItems.Select(i => i.LineValue).ToArray();
            }
        }

        private void SelectRaster(string path)
        {
            SinglefieldBandSelector.SelectedRasterVm = new RasterViewModel(path);
            var field = SinglefieldBandSelector.SelectedRasterVm.FieldList.FirstOrDefault(f => f.IsSelected);
            if (field != null)
            {
                PolygonizeModel.ReadDataRange(path, field.FieldIndex);
                CalculateIntervals();
            }
        }
    }
}
