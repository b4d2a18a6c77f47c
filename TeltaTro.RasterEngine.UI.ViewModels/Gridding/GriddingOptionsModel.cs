/*
 * The data conditioning of one field to grid (GriddingOptionsModel, BandIndex its place among the
 * fields): values that are not valid data, listed one by one and as ranges (while
 * IsInValidRangeSpecified), a cap above and below which values are capped, and a value that
 * becomes the background. GriddingInValidRange edits a list of such values and ranges: the
 * model's invalid values and ranges when it is the data conditioning's (their edits go to the
 * model), else a list of its own (LAS class and return numbers), without ranges.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Models;

namespace TeltaTro.RasterEngine.UI.ViewModels.Gridding
{
    public class GriddingOptionsModel
    {
        public GriddingOptionsModel()
        {
            InValidValueLines = new List<InValidValueLine>();
            InValidRangeLines = new List<InValidRangeLine>();
        }

        public int BandIndex { get; set; }

        public bool IsInValidRangeSpecified { get; set; }

        public List<InValidValueLine> InValidValueLines { get; private set; }

        public List<InValidRangeLine> InValidRangeLines { get; private set; }

        public bool IsAboveCapValueSpecified { get; set; }

        public double AboveCapValue { get; set; }

        public bool IsBelowCapValueSpecified { get; set; }

        public double BelowCapValue { get; set; }

        public bool IsBackGroundConversionSpecified { get; set; }

        public double BackGroundConversionValue { get; set; }

        public KeyValueSelectorVm<string, int> LasFilterRule { get; set; }

        public KeyValueSelectorVm<string, int> LasIntensityFilterRule { get; set; }

        public KeyValueSelectorVm<string, int> LasReturnFilterRule { get; set; }

        /// <summary>Takes the other model's conditioning (copies of its lines); keeps its own BandIndex.</summary>
        public void CopyFrom(GriddingOptionsModel other)
        {
            IsInValidRangeSpecified = other.IsInValidRangeSpecified;
            InValidValueLines.Clear();
            InValidValueLines.AddRange(other.InValidValueLines.Select(l => new InValidValueLine { InvalidValue = l.InvalidValue }));
            InValidRangeLines.Clear();
            InValidRangeLines.AddRange(other.InValidRangeLines.Select(l => new InValidRangeLine { LowerLimit = l.LowerLimit, UpperLimit = l.UpperLimit }));
            IsAboveCapValueSpecified = other.IsAboveCapValueSpecified;
            AboveCapValue = other.AboveCapValue;
            IsBelowCapValueSpecified = other.IsBelowCapValueSpecified;
            BelowCapValue = other.BelowCapValue;
            IsBackGroundConversionSpecified = other.IsBackGroundConversionSpecified;
            BackGroundConversionValue = other.BackGroundConversionValue;
        }
    }

    public class GriddingInValidRange : BaseVm
    {
        private readonly bool _isDataConditioning;
        private ObservableCollection<InValidValueLine> _inValidValueLines;
        private ObservableCollection<InValidRangeLine> _inValidRangeLines;

        public GriddingInValidRange(GriddingOptionsModel optionsModel, string valuesTitle, string rangesTitle, bool isDataConditioning)
        {
            OptionsModel = optionsModel;
            ValuesTitle = valuesTitle;
            RangesTitle = rangesTitle;
            _isDataConditioning = isDataConditioning;
            InValidValueLines = new ObservableCollection<InValidValueLine>(isDataConditioning ? optionsModel.InValidValueLines : new List<InValidValueLine>());
            InValidRangeLines = new ObservableCollection<InValidRangeLine>(isDataConditioning ? optionsModel.InValidRangeLines : new List<InValidRangeLine>());
        }

        public GriddingOptionsModel OptionsModel { get; private set; }

        public string ValuesTitle { get; private set; }

        public string RangesTitle { get; private set; }

        public bool ShowRanges
        {
            get { return _isDataConditioning; }
        }

        public ObservableCollection<InValidValueLine> InValidValueLines
        {
            get { return _inValidValueLines; }
            set
            {
                _inValidValueLines = value;
                Follow(value, OptionsModel.InValidValueLines);
                NotifyPropertyChanged();
            }
        }

        public ObservableCollection<InValidRangeLine> InValidRangeLines
        {
            get { return _inValidRangeLines; }
            set
            {
                _inValidRangeLines = value;
                Follow(value, OptionsModel.InValidRangeLines);
                NotifyPropertyChanged();
            }
        }

        /// <summary>Lets the model's lines follow the edited ones, when they are the data conditioning's.</summary>
        private void Follow<T>(ObservableCollection<T> lines, List<T> modelLines)
        {
            if (_isDataConditioning)
            {
                lines.CollectionChanged += (sender, e) =>
                {
                    modelLines.Clear();
                    modelLines.AddRange(lines);
                };
            }
        }
    }

    /// <summary>The values kept by a LAS band pass, from Minimum to Maximum.</summary>
    public class GriddingBandPass : BaseVm
    {
        [PropertyId("ID_GriddingBandPass_Minimum")]
        public double Minimum { get; set; }

        [PropertyId("ID_GriddingBandPass_Maximum")]
        public double Maximum { get; set; }
    }
}
