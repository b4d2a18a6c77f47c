/*
 * The base of the colour tool's view models, for a raster shown with a colour table
 * (ColorTableViewModel) or as red, green and blue channels (RGBColorVm). RGBDisplayModes lists the
 * ways the raster can be shown: the tool's own, and red-green-blue when its field has three bands
 * or more. NullColor is the colour of the cells without data. Apply settings (ProcessCommand) hands
 * the settings to the engine's Color tool for the raster. "InValidate" tells the tool to read its
 * properties again; OnRequestCleanup raises RequestCleanup when the tool closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TeltaTro.RasterEngine.IO;
using TeltaTro.RasterEngine.Models;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Models;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public abstract class ColorVMBase : ViewModelBase
    {
        protected ColorVMBase(string rasterFile, RenderStyleType renderStyle)
        {
            RasterFile = rasterFile;
            NullColor = new NullColorPicker();
            RGBDisplayModes = new KeyValueSelectorVm<string, RenderStyleType>();
            RGBDisplayModes.AddValue(DisplayMode(renderStyle));
            var info = RasterInfo.GetRasterInfo(rasterFile);
            if (renderStyle != RenderStyleType.ThreeBandRgb && info != null && info.FieldInfo.Any(f => f.BandInfo.Count >= 3))
            {
                RGBDisplayModes.AddValue(DisplayMode(RenderStyleType.ThreeBandRgb));
            }

            RGBDisplayModes.SelectedIndex = 0;
        }

        public event EventHandler RequestCleanup;

        public string RasterFile { get; private set; }

        [PropertyId("ID_RGBDisplayModes")]
        [Category("Category_ColorDisplay")]
        public KeyValueSelectorVm<string, RenderStyleType> RGBDisplayModes { get; private set; }

        [PropertyId("ID_NullColor")]
        [Category("Category_ColorDisplay")]
        public NullColorPicker NullColor { get; private set; }

        protected override string ToolName
        {
            get { return "Color"; }
        }

        protected override string InputFile
        {
            get { return RasterFile; }
        }

        public void OnRequestCleanup()
        {
            var handler = RequestCleanup;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private static KeyValuePair<string, RenderStyleType> DisplayMode(RenderStyleType style)
        {
            return new KeyValuePair<string, RenderStyleType>(Strings.ResourceManager.GetString("RenderStyle_" + style), style);
        }
    }
}
