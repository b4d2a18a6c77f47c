/*
 * The contour tool (Contours). A new input raster (SelectedRaster) gives the data range, read
 * through the engine into ContourModel, over which the contours are laid at the intervals that
 * ContourMoreOption lists: its table, shown as the interval list, which the interval setup
 * (ContourIntervalVM) lays anew at a spacing or a count (ResetIntervalsFromGivenCount) and the user
 * edits row by row. ContourMoreOption also holds the contour type and the options shown under the
 * list (minimum area, sub-regions, region), whose rectangle follows the raster or the map extent
 * as the region choice asks. A classified grid is contoured along its classes instead, read from
 * its class table into ClassifiedContourOptions. Process hands the options, the contour levels (the
 * classes' values on a classified grid), the region choice and what the interval setup stored in
 * ContourModel (major intervals, styles, colours from the source grid) to the engine, and reports an
 * interval whose lower limit is not below its upper limit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.IO;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Models;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.ViewModels.Analysis
{
    public class ContoursViewModel : ViewModelBase
    {
        private const string Category = "Category_Contours";
        private RasterViewModel _selectedRaster;
        private bool _isClassifiedGrid;

        public ContoursViewModel()
        {
            ContourModel = new ContourModel();
            ContourMoreOption = new ContourOptionsViewModel();
            ContourIntervalVM = new ContourIntervalsVM(ContourModel);
            ClassifiedContourOptions = new ClassifiedOptionsVm();
            SinglefieldBandSelector = new SingleFieldBandSelectorVm();
            ContourMoreOption.ContourRegionArea.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedIndex")
                {
                    FillRegionDetails();
                }
            };
            InputFileSelectionChanged += (sender, e) => SelectRaster(e.Value);
        }

        public ContourModel ContourModel { get; private set; }

        public ContourOptionsViewModel ContourMoreOption { get; private set; }

        public ContourIntervalsVM ContourIntervalVM { get; private set; }

        public RasterViewModel SelectedRaster
        {
            get { return _selectedRaster; }
            private set
            {
                _selectedRaster = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsClassifiedGrid
        {
            get { return _isClassifiedGrid; }
            set
            {
                _isClassifiedGrid = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_FieldBandSelect")]
        [Category(Category)]
        public SingleFieldBandSelectorVm SinglefieldBandSelector { get; private set; }

        [PropertyId("ID_ContourMethod")]
        [Category(Category)]
        public ContourMethods ContourMethod
        {
            get { return ContourModel.CurrentContourMethod; }
            set
            {
                ContourModel.CurrentContourMethod = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_ContourType")]
        [Category(Category)]
        public ContourType ContourType
        {
            get { return ContourMoreOption.ContourType; }
            set { ContourMoreOption.ContourType = value; }
        }

        /// <summary>The intervals, shown by their table with the further options under it.</summary>
        [PropertyId("ID_IntervalList")]
        [Category(Category)]
        public ContourOptionsViewModel IntervalList
        {
            get { return ContourMoreOption; }
        }

        [PropertyId("ID_ClassifiedContourOptions")]
        [Category(Category)]
        public ClassifiedOptionsVm ClassifiedContourOptions { get; private set; }

        [PropertyId("ID_OutputTable")]
        [Category(Category)]
        public SelectorFileUploadVM RecentOutputFileUpload
        {
            get { return OutputFileUpload; }
        }

        protected override string ToolName
        {
            get { return "Contours"; }
        }

        /// <summary>
        /// Lays the intervals anew over ContourModel's data range: as many as its IntervalValue when
        /// the user defines them by a number of contours, else at its Spacing.
        /// </summary>
        public void ResetIntervalsFromGivenCount()
        {
            var byCount = ContourModel.CurrentContourMethod == ContourMethods.DefineCustom
                && ContourModel.IntervalTypeSelectedIndex == (int)IntervalType.SpecifyContOnContSpacing;
            ContourMoreOption.SetIntervals(ContourModel, byCount);
        }

        protected override void AddSettings(IDictionary<string, object> settings)
        {
            if (ContourMoreOption.IntervalItems.Any(i => !i.IsIntervalLineValid))
            {
                throw new InvalidOperationException(Strings.Contour_Inerval_GreaterValue_validation);
            }

            settings["ContourLevels"] = IsClassifiedGrid
                ? ClassifiedContourOptions.IntervalLineList.Select(l => (double)l.LowerLimit).ToArray()
                : ContourMoreOption.IntervalItems.Select(i => i.LineValue).ToArray();
            settings["ID_Contour_RegionArea"] = ContourMoreOption.ContourRegionArea.SelectedValue.Value;
            settings["ID_ContourShowBorderInRegion"] = ContourIntervalVM.ShowBorderInRegion;
            settings["ID_Contour_CreateMajorInterval"] = ContourModel.CreateMajorIntervalStore;
            settings["ID_Contour_MajorIntervalStep"] = ContourModel.MajorIntervalAfterStore;
            settings["ID_ContourIntervalStyle"] = ContourModel.IntervalStyleStore;
            settings["ID_ContourMajorIntervalStyle"] = ContourModel.MajorIntervalStyleStore;
            settings["ID_Contour_UseColorFromSrcGrid"] = ContourModel.UseClrFromSrcGridStore;
        }

        private void SelectRaster(string path)
        {
            SelectedRaster = new RasterViewModel(path);
            SinglefieldBandSelector.SelectedRasterVm = SelectedRaster;
            var field = SelectedRaster.FieldList.FirstOrDefault(f => f.IsSelected);
            IsClassifiedGrid = field != null && field.FieldType == RasterFieldType.Classified;
            if (field != null)
            {
                ContourModel.ReadDataRange(path, field.FieldIndex);
                ResetIntervalsFromGivenCount();
            }

            ClassifiedContourOptions.ClassificationData = IsClassifiedGrid ? ReadClasses(path, field.FieldIndex) : null;
            FillRegionDetails();
        }

        /// <summary>
        /// The classes of the field's class table, as the classify tool reads them, a line each,
        /// over the field's data range.
        /// </summary>
        private ClassificationData ReadClasses(string path, int fieldIndex)
        {
            var data = new ClassificationData { InputIntervalMin = (decimal)ContourModel.IntervalMinValue, InputIntervalMax = (decimal)ContourModel.IntervalMaxValue };
            var dataset = RasterDatasetFactory.Open(path, new RasterOpenArgs { AccessMode = RasterAccessMode.ReadOnly });
            try
            {
                foreach (var item in ClassifiedViewModel.Classes(dataset.ClassTables.First(t => t.FieldIndex == fieldIndex), null))
                {
                    var value = (decimal)item.ClassValue;
                    data.IntervalLines.Add(new IntervalLine { LowerLimit = value, UpperLimit = value, NewValue = value, NewClassName = item.ItemName });
                }
            }
            finally
            {
                dataset.Close(null);
            }

            return data;
        }

        /// <summary>Fills the region's rectangle from the raster (rectangle) or the map that shows it (map extent).</summary>
        private void FillRegionDetails()
        {
            var details = ContourMoreOption.ContourRegionDetails;
            var coordinates = SelectedRaster == null ? null : SelectedRaster.RasterCoordinateString;
            switch (ContourMoreOption.ContourRegionArea.SelectedValue.Value)
            {
                case 1:
                    details.ResetRectangleDetails();
                    details.FillRectangleRegionDetails(0, coordinates);
                    break;
                case 2:
                    details.FillMapExtentDetails(SelectedRaster == null ? null : SelectedRaster.FileName, coordinates);
                    break;
            }
        }
    }
}
