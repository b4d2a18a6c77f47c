/*
 * The classify tool: makes a classified raster of the input raster's chosen field and band. Its
 * values are classified by intervals (ClassifiedOptions), ranges of values or, with IntervalType
 * at single values, one value each; and its classes (the class table of a classified field, else
 * its distinct values) are regrouped into new classes (ReClassifiedOptions), which the user drags
 * them into. ClassifiedTypes chooses between the two for a real-valued raster. Choosing a raster
 * (SelectedRaster, null without a readable one), a field or an interval type reads them again. The
 * run hands the engine the intervals, the new class table (a ClassTableRecord per group: value,
 * name, colour) with the new class of each grouped value, and the value outside the intervals. The
 * view is told of changes under the names it redraws on: SelectedRasterChanged,
 * ClassifiedTypesChanged, ID_IntervalType and IntervalLineList.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using TeltaTro.RasterEngine.IO;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.Models;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.ViewModels.Analysis
{
    public class ClassifiedViewModel : ViewModelBase
    {
        private const string InputCategory = "Category_Classify_Input";
        private const string OptionsCategory = "Category_Classify_Options";
        private const int DefaultIntervalCount = 5;
        private RasterViewModel _selectedRaster;

        public ClassifiedViewModel()
        {
            GridFieldBandInfo = new FieldBandInfoListSingleSelectVm();
            ClassifiedTypes = new SelectorVM<string>();
            ClassifiedTypes.ItemSource.Add(Strings.Classify_Type_Ranges);
            ClassifiedTypes.ItemSource.Add(Strings.Classify_Type_UniqueValues);
            ClassifiedTypes.SelectedIndex = 0;
            IntervalType = new SelectorVM<string>();
            IntervalType.ItemSource.Add(Strings.Classify_IntervalType_Ranges);
            IntervalType.ItemSource.Add(Strings.Classify_IntervalType_Values);
            IntervalType.SelectedIndex = 0;
            ClassifiedOptions = new ClassifiedOptionsVm();
            ReClassifiedOptions = new ReClassifiedOptionsVm();

            InputFileSelectionChanged += (sender, e) =>
            {
                var raster = string.IsNullOrEmpty(e.Value) ? null : new RasterViewModel(e.Value);
                _selectedRaster = raster != null && raster.IsValid ? raster : null;
                GridFieldBandInfo.SelectedRasterVm = _selectedRaster;
                NotifyPropertyChanged("SelectedRasterChanged");
            };
            GridFieldBandInfo.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedBandIndex")
                {
                    ReadClasses();
                }
            };
            ClassifiedTypes.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedIndex")
                {
                    NotifyPropertyChanged("ClassifiedTypesChanged");
                }
            };
            IntervalType.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedIndex")
                {
                    ReadClasses();
                    NotifyPropertyChanged("ID_IntervalType");
                }
            };
            ClassifiedOptions.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "IntervalLineList")
                {
                    NotifyPropertyChanged("IntervalLineList");
                }
            };
        }

        [PropertyId("ID_InputFile")]
        [Category(InputCategory)]
        public SelectorFileUploadVM InputRaster
        {
            get { return InputFileUpload; }
        }

        [PropertyId("ID_FieldBandSelect")]
        [Category(InputCategory)]
        public FieldBandInfoListSingleSelectVm GridFieldBandInfo { get; private set; }

        [PropertyId("ID_ClassifiedTypes")]
        [Category(OptionsCategory)]
        public SelectorVM<string> ClassifiedTypes { get; private set; }

        [PropertyId("ID_IntervalType")]
        [Category(OptionsCategory)]
        public SelectorVM<string> IntervalType { get; private set; }

        [PropertyId("ID_ClassifyOptions")]
        [Category(OptionsCategory)]
        public ClassifiedOptionsVm ClassifiedOptions { get; private set; }

        [PropertyId("ID_ReClassifiedOptions")]
        [Category(OptionsCategory)]
        public ReClassifiedOptionsVm ReClassifiedOptions { get; private set; }

        public RasterViewModel SelectedRaster
        {
            get { return _selectedRaster; }
        }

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
            get { return "Classify"; }
        }

        protected override void AddSettings(IDictionary<string, object> settings)
        {
            settings.Remove("ID_InputFile");
            settings["ID_FieldBandSelect"] = new[] { GridFieldBandInfo.SelectedFieldIndex, GridFieldBandInfo.SelectedBandIndex };
            settings["ID_ClassifiedTypes"] = ClassifiedTypes.SelectedIndex;
            settings["ID_IntervalType"] = IntervalType.SelectedIndex;
            settings["ID_ClassifyOptions"] = ClassifiedOptions.IntervalLineList.ToList();
            var setup = ClassifiedOptions.IntervalSetupVm;
            settings["NullClassValue"] = setup.UseNullForUndefined ? (decimal?)null : setup.NullClassValue;

            var classTable = new List<ClassTableRecord>();
            var newClasses = new Dictionary<double, int>();
            foreach (var group in ReClassifiedOptions.NodeList)
            {
                var value = classTable.Count + 1;
                classTable.Add(new ClassTableRecord { RecordFields = new List<object> { value, group.ItemName, System.Drawing.Color.FromArgb((int)group.Argb) } });
                foreach (var item in group.Childern)
                {
                    newClasses[item.ClassValue] = value;
                }
            }

            settings["ClassTable"] = classTable;
            settings["ID_ReClassifiedOptions"] = newClasses;
        }

        /// <summary>
        /// Reads the chosen field and band: their range and intervals, and their classes, none in
        /// a group yet.
        /// </summary>
        private void ReadClasses()
        {
            ReClassifiedOptions.NodeList.Clear();
            ReClassifiedOptions.DragableSourceList.Clear();
            if (_selectedRaster == null || GridFieldBandInfo.SelectedFieldVm == null)
            {
                ClassifiedOptions.ClassificationData = null;
                return;
            }

            var fieldIndex = (int)GridFieldBandInfo.SelectedFieldIndex;
            var bandIndex = (int)GridFieldBandInfo.SelectedBandIndex;
            var dataset = RasterDatasetFactory.Open(_selectedRaster.FileName, new RasterOpenArgs { AccessMode = RasterAccessMode.ReadOnly, CacheMode = RasterCacheMode.SmallMemoryReads });
            try
            {
                var values = new SortedSet<double>(RasterSampler.CellValues(dataset, fieldIndex, bandIndex));
                var data = new ClassificationData { InputIntervalMin = (decimal)values.Min, InputIntervalMax = (decimal)values.Max };
                if (IntervalType.SelectedIndex == 1)
                {
                    data.IntervalLines.AddRange(values.Select(v => new IntervalLine { LowerLimit = (decimal)v, UpperLimit = (decimal)v, NewValue = (decimal)v, NewClassName = v.ToString(CultureInfo.CurrentCulture) }));
                }
                else
                {
                    var setup = new ClassifiedIntervalsVm { InputClassIntervalsValue = DefaultIntervalCount };
                    setup.SetInputClassIntervalsMinMax(data.InputIntervalMin, data.InputIntervalMax);
                    data.IntervalLines.AddRange(setup.CreateIntervalLines());
                }

                ClassifiedOptions.ClassificationData = data;
                foreach (var item in Classes(dataset.ClassTables.FirstOrDefault(t => t.FieldIndex == fieldIndex), values.ToList()))
                {
                    ReClassifiedOptions.DragableSourceList.Add(item);
                }
            }
            finally
            {
                dataset.Close(null);
            }
        }

        /// <summary>
        /// The classes of the class table (its first integer, text and colour fields), or else one
        /// for each value, in shades of grey from black to white.
        /// </summary>
        internal static IEnumerable<DragableItemVM> Classes(ClassTable classTable, IList<double> values)
        {
            if (classTable == null)
            {
                return values.Select((v, i) => new DragableItemVM(v.ToString(CultureInfo.CurrentCulture), v, 0xFF000000 | (0x010101u * (uint)(255 * i / Math.Max(1, values.Count - 1)))));
            }

            var fields = classTable.Info.Fields.ToList();
            var valueField = fields.FindIndex(f => f.FieldType == TableFieldType.Integer);
            var nameField = fields.FindIndex(f => f.FieldType == TableFieldType.String);
            var colorField = fields.FindIndex(f => f.DataType == RasterBandDataType.RedGreenBlue);
            return classTable.TableRecords.Select(r => new DragableItemVM(
                Convert.ToString(r.RecordFields[nameField], CultureInfo.CurrentCulture),
                Convert.ToDouble(r.RecordFields[valueField], CultureInfo.InvariantCulture),
                colorField < 0 ? 0xFF000000 : (uint)((System.Drawing.Color)r.RecordFields[colorField]).ToArgb()));
        }
    }
}
