/*
 * The volume tool: the volume between the input raster's surface and a constant level (method 0) or
 * the surface of a secondary raster (method 1), over the cells where both have a value: the volume
 * above the level, below it and their difference, shown in VolumeResult. A cell holds its cell size
 * squared times its height above or below. With SetVolumeUnits the heights are in VerticalUnits and
 * the cell size in metres, and the volume is given in OutputUnits. CreateFileOutput also writes the
 * engine's output raster. A new input, level, secondary raster or unit makes VolumeResult raise
 * Messages, so that the view reads the volumes again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.ViewModels.Analysis
{
    /// <summary>
    /// Unit of the input raster's heights and of the level. With SetVolumeUnits on, CalculateVolume
    /// multiplies by FeetInMetres for Feet and leaves Metres unchanged.
    /// </summary>
    public enum VolumeVerticalUnit
    {
        Metres,
        Feet
    }

    /// <summary>
    /// Unit of the reported volumes. CubicFeet divides the cubic-metre result by FeetInMetres
    /// cubed; CubicMetres leaves it unchanged.
    /// </summary>
    public enum VolumeOutputUnit
    {
        CubicMetres,
        CubicFeet
    }

    public class VolumeViewModel : ViewModelBase
    {
        /// <summary>
        /// Metres in one foot, used both for converting heights and for the cubic-foot conversion.
        /// </summary>
        private const double FeetInMetres = 0.3048;
        private double _constantValue;
        private string _secondaryGrid;
        private bool _setVolumeUnits;
        private bool _createFileOutput;
        private VolumeVerticalUnit _verticalUnits;
        private VolumeOutputUnit _outputUnits;

        public VolumeViewModel()
        {
            SinglefieldBandSelector = new SingleFieldBandSelectorVm();
            SinglefieldBandSelectorSecondaryGrid = new SingleFieldBandSelectorVm();
            VolumeMethods = new DropDownViewModel(Strings.Volume_Method_ConstantValue, Strings.Volume_Method_SecondaryGrid);
            // CalculateVolume is handed to VolumeResult as the function that produces its rows of
            // label and formatted volume.
            VolumeResult = new OutputMessageGridWindowVM(CalculateVolume);
            // A new input file gets a new RasterViewModel in the band selector before VolumeResult
            // is told that its messages changed.
            InputFileSelectionChanged += (sender, e) =>
            {
                SinglefieldBandSelector.SelectedRasterVm = new RasterViewModel(e.Value);
                VolumeResult.NotifyPropertyChanged("Messages");
            };
            PropertyChanged += (sender, e) =>
            {
                // These five properties feed CalculateVolume. CreateFileOutput isn't listed, and
                // CalculateVolume doesn't read it.
                if (e.PropertyName == "ConstantValue" || e.PropertyName == "SecondaryGrid" || e.PropertyName == "SetVolumeUnits" || e.PropertyName == "VerticalUnits" || e.PropertyName == "OutputUnits")
                {
                    VolumeResult.NotifyPropertyChanged("Messages");
                }
            };
        }

        [PropertyId("ID_FieldBandSelect")]
        [Category("Category_Volume")]
        public SingleFieldBandSelectorVm SinglefieldBandSelector { get; private set; }

        [PropertyId("ID_Volume_Method")]
        [Category("Category_Volume")]
        public DropDownViewModel VolumeMethods { get; private set; }

        /// <summary>The level of method 0.</summary>
        [PropertyId("ID_Volume_ConstantValue")]
        [Category("Category_Volume")]
        public double ConstantValue
        {
            get { return _constantValue; }
            set
            {
                _constantValue = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>The path of the raster whose surface is the level of method 1.</summary>
        [PropertyId("ID_Volume_SecondaryGrid")]
        [Category("Category_Volume")]
        public string SecondaryGrid
        {
            get { return _secondaryGrid; }
            set
            {
                _secondaryGrid = value;
                // The selector is pointed at the new raster before NotifyPropertyChanged, so the
                // constructor's handler refreshes VolumeResult with both already updated.
                SinglefieldBandSelectorSecondaryGrid.SelectedRasterVm = new RasterViewModel(value);
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_FieldBandSelectSecondaryGrid")]
        [Category("Category_Volume")]
        public SingleFieldBandSelectorVm SinglefieldBandSelectorSecondaryGrid { get; private set; }

        [PropertyId("ID_Volume_SetVolumeUnits")]
        [Category("Category_Volume")]
        public bool SetVolumeUnits
        {
            get { return _setVolumeUnits; }
            set
            {
                _setVolumeUnits = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged("InValidate");
            }
        }

        [PropertyId("ID_Volume_VerticalUnits")]
        [Category("Category_Volume")]
        public VolumeVerticalUnit VerticalUnits
        {
            get { return _verticalUnits; }
            set
            {
                _verticalUnits = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_Volume_OutputUnits")]
        [Category("Category_Volume")]
        public VolumeOutputUnit OutputUnits
        {
            get { return _outputUnits; }
            set
            {
                _outputUnits = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_Volume_Result")]
        [Category("Category_Volume")]
        public OutputMessageGridWindowVM VolumeResult { get; private set; }

        [PropertyId("ID_Volume_CreateFileOutput")]
        [Category("Category_Volume_Output")]
        public bool CreateFileOutput
        {
            get { return _createFileOutput; }
            set
            {
                _createFileOutput = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("Volume_OutputSelector")]
        [Category("Category_Volume_Output")]
        public SelectorFileUploadVM OutputSelector
        {
            get { return OutputFileUpload; }
        }

        protected override string ToolName
        {
            get { return "Volume"; }
        }

        protected override string OutputFile
        {
            // While CreateFileOutput is off the output path is null; when it is on, the base
            // class's path is used as it is.
            get { return CreateFileOutput ? base.OutputFile : null; }
        }

        protected override void AddSettings(IDictionary<string, object> settings)
        {
            // The method is stored as the dropdown's index: 0 for the constant level and 1 for the
            // secondary raster, the same values CalculateVolume tests.
            settings["ID_Volume_Method"] = VolumeMethods.SelectedIndex;
            // The result entry is dropped, so the displayed volumes are not among the settings
            // handed on.
            settings.Remove("ID_Volume_Result");
        }

        private IList<KeyValuePair<string, string>> CalculateVolume()
        {
            var result = new List<KeyValuePair<string, string>>();
            // With no input raster, an empty list is returned and no volume is computed.
            if (string.IsNullOrEmpty(InputFile))
            {
                return result;
            }

            var surface = RasterSampler.Open(InputFile);
            // Only index 1 opens the secondary raster. Any other index leaves level null and uses
            // ConstantValue for every cell.
            var level = VolumeMethods.SelectedIndex == 1 ? RasterSampler.Open(SecondaryGrid) : null;
            var info = surface.Info;
            double above = 0, below = 0;
            for (var row = 0; row < info.Height; row++)
            {
                for (var column = 0; column < info.Width; column++)
                {
                    var value = surface.GetCellValue(0, 0, column, row);
                    // For the secondary raster, the level is sampled at the cell's centre in map
                    // coordinates, with rows counted down from the top. For example, with XMin
                    // 100, YMin 0, cell size 10 and height 5, row 0 column 0 samples x 105, y 45.
                    var levelValue = level == null
                        ? ConstantValue
                        : RasterSampler.ValueAt(level, info.XMin + ((column + 0.5) * info.CellSize), info.YMin + ((info.Height - row - 0.5) * info.CellSize)).Value;
                    // A cell counts only where the surface has a value and the level is not NaN;
                    // otherwise it adds to neither sum.
                    if (value.HasValue && !double.IsNaN(levelValue))
                    {
                        // Each cell adds to at most one sum. With a level of 10, a surface of 12
                        // adds 2 to above, a surface of 7 adds 3 to below, and equal heights add
                        // nothing.
                        above += Math.Max(value.Value - levelValue, 0);
                        below += Math.Max(levelValue - value.Value, 0);
                    }
                }
            }

            surface.Close(null);
            if (level != null)
            {
                level.Close(null);
            }

            // The sums are summed heights, so the cell area turns them into volumes once, after
            // the loop.
            var factor = info.CellSize * info.CellSize;
            if (SetVolumeUnits)
            {
                // Example: with a cell size of 2, heights in feet and output in cubic feet, the
                // factor is 4 × 0.3048 / 0.3048³ = 4 / 0.09290304 ≈ 43.056.
                factor *= (VerticalUnits == VolumeVerticalUnit.Feet ? FeetInMetres : 1) / (OutputUnits == VolumeOutputUnit.CubicFeet ? FeetInMetres * FeetInMetres * FeetInMetres : 1);
            }

            // The format "0.######" keeps up to six decimals and drops trailing zeros; the current
            // culture sets the decimal separator.
            result.Add(new KeyValuePair<string, string>(Strings.Volume_Above, (above * factor).ToString("0.######", CultureInfo.CurrentCulture)));
            result.Add(new KeyValuePair<string, string>(Strings.Volume_Below, (below * factor).ToString("0.######", CultureInfo.CurrentCulture)));
            // Net is above minus below, so it is negative when more volume lies below the level
            // than above it.
            result.Add(new KeyValuePair<string, string>(Strings.Volume_Net, ((above - below) * factor).ToString("0.######", CultureInfo.CurrentCulture)));
            return result;
        }
    }
}
