/*
 * The ASCII import tool (ImportAscii): writes the ASCII grid chosen as input (InputRaster) to the
 * raster file chosen as output (OutputRaster), through the engine.
 */
using System.ComponentModel;
using TeltaTro.RasterEngine.UI.Controls;

namespace TeltaTro.RasterEngine.UI.ViewModels.Utilities
{
    public class ImportAsciiViewModel : ViewModelBase
    {
        [PropertyId("ID_InputFile")]
        [Category("Category_Input")]
        public SelectorFileUploadVM InputRaster
        {
            get { return InputFileUpload; }
        }

        [PropertyId("ID_OutputFile")]
        [Category("Category_Output")]
        public SelectorFileUploadVM OutputRaster
        {
            get { return OutputFileUpload; }
        }

        protected override string ToolName
        {
            get { return "ImportAscii"; }
        }
    }
}
