/*
 * The warp tool (WarpImageControl): warps the input image onto the map through its control points
 * (ControlPoints, which the view edits in ControlPointsView), writing the output through the engine,
 * which gets the points, in order, under ID_Warp_ControlPoints, each as its image X and Y and map
 * X and Y.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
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

        protected override void AddSettings(IDictionary<string, object> settings)
        {
            settings["ID_Warp_ControlPoints"] = ControlPoints.Points.Select(p => new[] { p.ImageX, p.ImageY, p.MapX, p.MapY }).ToArray();
        }
    }

    /// <summary>
    /// The warp's control points, which the property grid shows in ControlPointsView.
    /// InsertRowCommand inserts a new point after the given one (at the end without one);
    /// DeleteRowCommand deletes the given points (the grid's selected ones).
    /// </summary>
    public class ControlPointVM : BaseVm
    {
        public ControlPointVM()
        {
            Points = new ObservableCollection<ControlPoint>();
            InsertRowCommand = new RelayCommand(p => InsertRow(p as ControlPoint));
            DeleteRowCommand = new RelayCommand(p => DeleteRows(p as IList));
        }

        public ObservableCollection<ControlPoint> Points { get; private set; }

        public ICommand InsertRowCommand { get; private set; }

        public ICommand DeleteRowCommand { get; private set; }

        private void InsertRow(ControlPoint after)
        {
            var index = Points.IndexOf(after);
            Points.Insert(index < 0 ? Points.Count : index + 1, new ControlPoint());
        }

        private void DeleteRows(IList points)
        {
            if (points == null)
            {
                return;
            }

            foreach (var point in points.OfType<ControlPoint>().ToList())
            {
                Points.Remove(point);
            }
        }
    }

    /// <summary>A control point: where it lies in the image and where on the map.</summary>
    public class ControlPoint
    {
        public double ImageX { get; set; }

        public double ImageY { get; set; }

        public double MapX { get; set; }

        public double MapY { get; set; }
    }
}
