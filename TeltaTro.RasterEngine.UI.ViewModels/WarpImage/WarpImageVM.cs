/*
 * The warp tool (WarpImageControl): warps the input image onto the map through its control points
 * (ControlPoints, which the view edits in ControlPointsView), writing the output through the engine.
 */
using System.ComponentModel;
using TeltaTro.RasterEngine.UI.Controls;

namespace TeltaTro.RasterEngine.UI.ViewModels.WarpImage
{
    public class WarpImageVM : ViewModelBase
    {
        public WarpImageVM()
        {
            ControlPoints = new ControlPointVM();
        }

        [PropertyId("ID_InputFile")]
        [Category("Category_Input")]
        public SelectorFileUploadVM InputImage
        {
            get { return InputFileUpload; }
        }

        [PropertyId("ID_Warp_ControlPoints")]
        [Category("Category_Warp_ControlPoints")]
        public ControlPointVM ControlPoints { get; private set; }

        [PropertyId("ID_OutputFile")]
        [Category("Category_Output")]
        public SelectorFileUploadVM OutputImage
        {
            get { return OutputFileUpload; }
        }

        protected override string ToolName
        {
            get { return "WarpImage"; }
        }
    }

    /// <summary>The warp's control points, which the property grid shows in ControlPointsView.</summary>
    public class ControlPointVM : BaseVm
    {
    }
}
