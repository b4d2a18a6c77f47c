/*
 * The ribbon's colour popups for a raster: its colour tables (ColorTables: the active one and those
 * the host adds) and its colour stretches. Hovering an entry previews it
 * (OnRequestColorLookupTableChange, OnSelectColorStretchType: the Shown... values); a click selects
 * a table (SelectColorTableCommand, the active one) or a stretch (SelectColorStretchCommand);
 * leaving the list goes back to what was selected
 * (ResetToOriginalColorInfo). A popup opening or closing (ColorChangeCommand) shows what is
 * selected. ColorToolCommand opens the colour tool for the raster, with the selected stretch as
 * its transform: a colour table tool, or a red-green-blue one for a raster shown in three bands,
 * registered with the ColorMediator.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using TeltaTro.RasterEngine.Models;
using TeltaTro.RasterEngine.UI.Models;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    /// <summary>What a colour popup's button tells the view model.</summary>
    public enum ColorChangeType
    {
        Toggle,
        ToggleSetFocus,
        DisplayStyle
    }

    public class ColorViewModel : PopupViewModelBase
    {
        private ColorLookup _shownColorTable;
        private ColorStretchInfo _selectedColorStretch;
        private ColorStretchInfo _shownColorStretch;

        public ColorViewModel(string rasterFile, RenderStyleType renderStyle, ColorLookup activeColorTable)
        {
            RasterFile = rasterFile;
            RenderStyle = renderStyle;
            ActiveColorTable = activeColorTable;
            ShownColorTable = activeColorTable;
            ColorTables = new ObservableCollection<ColorLookup>();
            if (activeColorTable != null)
            {
                ColorTables.Add(activeColorTable);
            }

            ColorStretchInfoList = ColorStretchInfo.GetColorStretches();
            SelectedColorStretch = ColorStretchInfoList[0];
            ColorChangeCommand = new RelayCommand(p =>
            {
                ShownColorTable = ActiveColorTable;
                ResetToOriginalColorInfo();
            });
            SelectColorTableCommand = new RelayCommand(p =>
            {
                ActiveColorTable = (ColorLookup)p;
                ShownColorTable = ActiveColorTable;
            });
            SelectColorStretchCommand = new RelayCommand(p =>
            {
                SelectedColorStretch = (ColorStretchInfo)p;
                ResetToOriginalColorInfo();
            });
            ColorToolCommand = new RelayCommand(p => OpenColorTool());
        }

        public string RasterFile { get; private set; }

        public RenderStyleType RenderStyle { get; private set; }

        public IList<ColorStretchInfo> ColorStretchInfoList { get; private set; }

        public ObservableCollection<ColorLookup> ColorTables { get; private set; }

        /// <summary>The colour table that the raster is drawn with.</summary>
        public ColorLookup ActiveColorTable { get; private set; }

        /// <summary>The colour table shown now: the active one or a preview.</summary>
        public ColorLookup ShownColorTable
        {
            get { return _shownColorTable; }
            private set
            {
                _shownColorTable = value;
                NotifyPropertyChanged();
            }
        }

        public ColorStretchInfo SelectedColorStretch
        {
            get { return _selectedColorStretch; }
            private set
            {
                _selectedColorStretch = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>The stretch shown now: the selected one or a preview.</summary>
        public ColorStretchInfo ShownColorStretch
        {
            get { return _shownColorStretch ?? _selectedColorStretch; }
            private set
            {
                _shownColorStretch = value;
                NotifyPropertyChanged();
            }
        }

        public ICommand ColorChangeCommand { get; private set; }

        public ICommand SelectColorTableCommand { get; private set; }

        public ICommand SelectColorStretchCommand { get; private set; }

        public ICommand ColorToolCommand { get; private set; }

        public void OnRequestColorLookupTableChange(object colorTable)
        {
            var table = colorTable as ColorLookup;
            if (table != null)
            {
                ShownColorTable = table;
            }
        }

        public void OnSelectColorStretchType(object colorStretch)
        {
            var stretch = colorStretch as ColorStretchInfo;
            if (stretch != null)
            {
                ShownColorStretch = stretch;
            }
        }

        public void ResetToOriginalColorInfo()
        {
            ShownColorStretch = null;
        }

        private void OpenColorTool()
        {
            ColorVMBase tool;
            if (RenderStyle == RenderStyleType.ThreeBandRgb)
            {
                var rgb = new RGBColorVm(RasterFile);
                rgb.AllChannelTransformSettings.RGBDataTransforms.SelectedIndex = (int)SelectedColorStretch.DataTransformType;
                tool = rgb;
            }
            else
            {
                var colorTable = new ColorTableViewModel(RasterFile);
                colorTable.ColorLookupTable = ActiveColorTable ?? colorTable.ColorLookupTable;
                colorTable.DataTransformVm.SelectedIndex = (int)SelectedColorStretch.DataTransformType;
                tool = colorTable;
            }

            tool.RequestCleanup += (sender, e) => ShownColorTable = ActiveColorTable;
            ColorMediator.Instance.RegisterAdvancedColorViewModel(tool);
        }
    }
}
