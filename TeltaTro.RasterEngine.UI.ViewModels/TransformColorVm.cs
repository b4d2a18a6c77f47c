/*
 * The transform of one colour channel (or of all of them): how its values are stretched over the
 * colours (RGBDataTransforms, a DataTransform), and its band pass: the cut-offs below and above
 * which the values are clipped (BandpassLimits), given as values, percentages or percentiles
 * (BreakCutOffType), the clipped cells shown transparent when IsLimitTransparent. A new cut-off type
 * converts the cut-offs into its units over the transform's own histogram (HistogramBinPoints), to
 * whose range they are reset. A user-defined transform has no band pass.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TeltaTro.RasterEngine.Models;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class TransformColorVm : BaseVm
    {
        private bool _isBandPassApplied;
        private bool _isLimitTransparent;
        private BreakType _cutOffType = BreakType.Values;

        public TransformColorVm()
        {
            RGBDataTransforms = CreateDataTransforms();
            BreakCutOffType = CreateCutOffTypes(BreakType.Values);
            BandpassLimits = new BandpassCutOff(() => HistogramBinPoints) { BandPassCutOffType = _cutOffType };
            BreakCutOffType.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedValue")
                {
                    ChangeCutOffType((BreakType)BreakCutOffType.SelectedValue.Value);
                }
            };
        }

        [PropertyId("ID_RGB_DataTransform")]
        [Category("Category_TransformSettings")]
        public KeyValueSelectorVm<string, int> RGBDataTransforms { get; private set; }

        [PropertyId("ID_RGB_IsBandPassApplied")]
        [Category("Category_TransformSettings")]
        public bool IsBandPassApplied
        {
            get { return _isBandPassApplied; }
            set
            {
                _isBandPassApplied = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_RGB_IsLimitTransparent")]
        [Category("Category_TransformSettings")]
        public bool IsLimitTransparent
        {
            get { return _isLimitTransparent; }
            set
            {
                _isLimitTransparent = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_RGB_CutOffType")]
        [Category("Category_TransformSettings")]
        public KeyValueSelectorVm<string, int> BreakCutOffType { get; private set; }

        [PropertyId("ID_RGB_BandpassLimits")]
        [Category("Category_TransformSettings")]
        public BandpassCutOff BandpassLimits { get; private set; }

        /// <summary>The bins of the histogram of the band (or bands) that the transform stretches.</summary>
        public List<HistogramBinPoint> HistogramBinPoints { get; set; }

        /// <summary>The transforms a band can take, the linear one selected.</summary>
        public static KeyValueSelectorVm<string, int> CreateDataTransforms()
        {
            var transforms = new KeyValueSelectorVm<string, int>();
            foreach (var transform in new[] { DataTransform.Linear, DataTransform.HistogramEqualization, DataTransform.Logarithmic, DataTransform.UserDefined })
            {
                transforms.AddValue(new KeyValuePair<string, int>(Strings.ResourceManager.GetString("DataTransform_" + transform), (int)transform));
            }

            transforms.SelectedIndex = 0;
            return transforms;
        }

        /// <summary>The units of cut-offs: values (as the given break type), percentages or percentiles, values selected.</summary>
        public static KeyValueSelectorVm<string, int> CreateCutOffTypes(BreakType valueType)
        {
            var types = new KeyValueSelectorVm<string, int>();
            types.AddValue(new KeyValuePair<string, int>(Strings.ResourceManager.GetString("BreakType_Values"), (int)valueType));
            types.AddValue(new KeyValuePair<string, int>(Strings.ResourceManager.GetString("BreakType_Percentage"), (int)BreakType.Percentage));
            types.AddValue(new KeyValuePair<string, int>(Strings.ResourceManager.GetString("BreakType_Percentile"), (int)BreakType.Percentile));
            types.SelectedIndex = 0;
            return types;
        }

        /// <summary>Sets the cut-offs to the whole range of the histogram, in the units of the cut-off type.</summary>
        public void ResetLimits()
        {
            var bins = HistogramBinPoints;
            if (bins == null || bins.Count == 0)
            {
                return;
            }

            BandpassLimits.Min = _cutOffType == BreakType.Values ? bins.Min(b => b.Bottomvalue) : 0;
            BandpassLimits.Max = _cutOffType == BreakType.Values ? bins.Max(b => b.TopValue) : 100;
            BandpassLimits.LowerValue = BandpassLimits.Min;
            BandpassLimits.UpperValue = BandpassLimits.Max;
        }

        private void ChangeCutOffType(BreakType type)
        {
            var lower = BandpassLimits.ValueConverter(BandpassLimits.LowerValue, _cutOffType, type);
            var upper = BandpassLimits.ValueConverter(BandpassLimits.UpperValue, _cutOffType, type);
            _cutOffType = type;
            BandpassLimits.BandPassCutOffType = type;
            ResetLimits();
            BandpassLimits.LowerValue = lower;
            BandpassLimits.UpperValue = upper;
        }
    }
}
