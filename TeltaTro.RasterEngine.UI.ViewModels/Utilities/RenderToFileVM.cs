/*
 * The render-to-file tool (RenderToFile): saves the input raster, as it is rendered, to an image
 * file, through the engine.
 */
using System.ComponentModel;
using TeltaTro.RasterEngine.UI.Controls;

namespace TeltaTro.RasterEngine.UI.ViewModels.Utilities
{
    public class RenderToFileVM : ViewModelBase
    {
        [PropertyId("ID_InputFile")]
        [Category("Category_Input")]
        public SelectorFileUploadVM InputRaster
        {
            get { return InputFileUpload; }
        }

        [PropertyId("ID_OutputFile")]
        [Category("Category_Output")]
        public SelectorFileUploadVM OutputImage
        {
            get { return OutputFileUpload; }
        }

        protected override string ToolName
        {
            get { return "RenderToFile"; }
        }
    }
}
