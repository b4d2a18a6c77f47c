/*
 * The viewshed tool: which cells of the input raster are seen from one observer point or from the
 * points of a vector table (ViewShedOrigin), with the observer options of the chosen origin
 * (ViewShedPointOptions), corrected for the earth's curvature as chosen. The run hands the engine
 * plain values: the chosen texts, the observer's location {x, y} or the observer points, the option
 * values, and the output's field type (SetSinglePointOutType, SetMultiPointsOutType): a class per
 * cell for a classified output, a count of observers that see it, or seen/unseen. The host's tables
 * are read again each time the origin switches to multiple points.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.OM;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.ViewModels.Analysis
{
    public class ViewShedViewmodel : ViewModelBase
    {
        public ViewShedViewmodel()
        {
            SinglefieldBandSelector = new SingleFieldBandSelectorVm();
            ViewShedOrigin = new DropDownViewModel(Strings.ViewShed_SinglePoint, Strings.ViewShed_MultiplePoint);
            ViewShedEarthCurvature = new DropDownViewModel(Strings.ViewShed_EarthCurvature_None, Strings.ViewShed_EarthCurvature_Curvature, Strings.ViewShed_EarthCurvature_Refraction);
            ViewShedSinglePointMoreOptions = new SinglePointMoreOptions();
            ViewShedMultiPointsMoreOptions = new MultiPointsMoreOptions();
            ViewShedMultiPointsMoreOptions.ViewShedMultiPointsTabFile.Refresh();
            SetSinglePointOutType();
            InputFileSelectionChanged += (sender, e) => SinglefieldBandSelector.SelectedRasterVm = new RasterViewModel(e.Value);
            ViewShedOrigin.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedIndex")
                {
                    if (ViewShedOrigin.SelectedIndex == 1)
                    {
                        ViewShedMultiPointsMoreOptions.ViewShedMultiPointsTabFile.Refresh();
                    }

                    NotifyPropertyChanged("ViewShedPointOptions");
                }
            };
        }

        /// <summary>True while the view rebuilds its property grid, so that it does not start again.</summary>
        public bool IsInvalidating { get; set; }

        public RasterFieldType OutputFieldType { get; private set; }

        [PropertyId("ID_FieldBandSelect")]
        [Category("Category_ViewShed")]
        public SingleFieldBandSelectorVm SinglefieldBandSelector { get; private set; }

        /// <summary>One point (index 0) or several (index 1).</summary>
        [PropertyId("ID_ViewShed_Origin")]
        [Category("Category_ViewShed")]
        public DropDownViewModel ViewShedOrigin { get; private set; }

        [PropertyId("ID_ViewShed_PointOptions")]
        [Category("Category_ViewShed")]
        public BaseVm ViewShedPointOptions
        {
            get { return ViewShedOrigin.SelectedIndex == 1 ? (BaseVm)ViewShedMultiPointsMoreOptions : ViewShedSinglePointMoreOptions; }
        }

        [PropertyId("ID_ViewShed_EarthCurvature")]
        [Category("Category_ViewShed")]
        public DropDownViewModel ViewShedEarthCurvature { get; private set; }

        public SinglePointMoreOptions ViewShedSinglePointMoreOptions { get; private set; }

        public MultiPointsMoreOptions ViewShedMultiPointsMoreOptions { get; private set; }

        [PropertyId("ID_OutputFile")]
        [Category("Category_ViewShed")]
        public SelectorFileUploadVM RecentOutputFileUpload
        {
            get { return OutputFileUpload; }
        }

        [PropertyId("ID_OutputSettings")]
        [Category("Category_ViewShed")]
        public OutputSetting RasterOutputSettings
        {
            get { return OutputSettings; }
        }

        protected override string ToolName
        {
            get { return "ViewShed"; }
        }

        /// <summary>Takes the observer's location from the host's selection when it is one point.</summary>
        public void GetSelectedPointInfo()
        {
            var selection = MiMapBasicUtility.SelectedObjects;
            if (selection.Count == 1 && selection[0].Length == 1)
            {
                var location = ViewShedSinglePointMoreOptions.ViewShedSinglePointXy;
                location.XCoordinate = selection[0][0][0].ToString(CultureInfo.CurrentCulture);
                location.YCoordinate = selection[0][0][1].ToString(CultureInfo.CurrentCulture);
            }
        }

        public void SetSinglePointOutType()
        {
            OutputFieldType = ViewShedSinglePointMoreOptions.ViewShedSinglePointOutputClassifiedRaster ? RasterFieldType.Classified : RasterFieldType.BytePixelField;
        }

        public void SetMultiPointsOutType()
        {
            var options = ViewShedMultiPointsMoreOptions;
            OutputFieldType = options.ViewShedMultiPointsOutputClassifiedRaster
                ? RasterFieldType.Classified
                : options.ViewShedMultiPointsComputeVisibilityCount ? RasterFieldType.ShortPixelField : RasterFieldType.BytePixelField;
        }

        protected override void AddSettings(IDictionary<string, object> settings)
        {
            foreach (var key in settings.Keys.ToList())
            {
                var value = settings[key];
                if (value is ViewShedValue)
                {
                    settings[key] = ((ViewShedValue)value).Value;
                }
                else if (value is DropDownViewModel)
                {
                    settings[key] = ((DropDownViewModel)value).SelectedValue;
                }
                else if (value is SinglePointXy)
                {
                    var location = (SinglePointXy)value;
                    settings[key] = new[] { double.Parse(location.XCoordinate, CultureInfo.CurrentCulture), double.Parse(location.YCoordinate, CultureInfo.CurrentCulture) };
                }
                else if (value is MultiPointsTabFile)
                {
                    settings[key] = ((MultiPointsTabFile)value).SelectedObjects.Select(o => o[0]).ToList();
                }
            }

            settings["ViewShed_OutputFieldType"] = OutputFieldType;
        }
    }
}
