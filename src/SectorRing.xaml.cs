/*
 * Quarter-sector dial control. It declares the same styling dependency properties as CircularRing
 * and, once loaded, builds a closed pie-slice geometry from its Width and Height into sectorPath.
 * The shape is computed on each Loaded event, so later size changes are not picked up until the
 * control loads again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using System.IO;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Interaction logic for SectorRing.xaml
    /// </summary>
    public partial class SectorRing : UserControl
    {
        public SectorRing()
        {
            InitializeComponent();
            // SetPathData reads Width and Height, so it runs on Loaded, after the XAML has applied
            // them. If they are never set explicitly they stay NaN and the path gets no usable
            // shape.
            this.Loaded += (sender, e) => SetPathData();
        }


        #region Properties

        #region ShowTickLabel

        /// <summary>
        /// Same role and default as CircularRing.ShowTickLabel; it is registered again because the
        /// owner type differs.
        /// </summary>
        public static readonly DependencyProperty ShowTickLabelProperty =
            DependencyProperty.Register("ShowTickLabel", typeof(Visibility), typeof(SectorRing), new PropertyMetadata(Visibility.Visible));

        public Visibility ShowTickLabel
        {
            get { return (Visibility)GetValue(ShowTickLabelProperty); }
            set { SetValue(ShowTickLabelProperty, value); }
        }

        #endregion

        #region FillGradientStartColor

        public static readonly DependencyProperty FillGradientStartColorProperty =
            DependencyProperty.Register("FillGradientStartColor",
                                         typeof(Brush),
                                         typeof(SectorRing),
                                         new PropertyMetadata(Brushes.White));

        public Brush FillGradientStartColor
        {
            get { return (Brush)GetValue(FillGradientStartColorProperty); }
            set { SetValue(FillGradientStartColorProperty, value); }
        }

        #endregion

        #region FillGradientEndColor

        public static readonly DependencyProperty FillGradientEndColorProperty =
            DependencyProperty.Register("FillGradientEndColor",
                                         typeof(Brush),
                                         typeof(SectorRing),
                                         new PropertyMetadata(Brushes.WhiteSmoke));

        public Brush FillGradientEndColor
        {
            get { return (Brush)GetValue(FillGradientEndColorProperty); }
            set { SetValue(FillGradientEndColorProperty, value); }
        }

        #endregion

        #endregion


        /// <summary>
        /// With Width = Height = 100 the figure starts at (0,100), runs up to (0,0), arcs clockwise
        /// with radius 100 to (100,100) and closes back to the start. The result is a quarter
        /// circle centred on the bottom-left corner. Size takes Width as the x radius and Height as
        /// the y radius, so unequal sides give an elliptical arc that fills the control.
        /// </summary>
        private void SetPathData()
        {
            //Create a Path Figure 
            var sectorFigure = new PathFigure();

            //locate the start point of the Path.
            sectorFigure.StartPoint = new Point(0, this.Height);

            //Create a line segment to the origin
            var line = new LineSegment { Point = new Point(0, 0) };

            sectorFigure.Segments.Add(line);

            //Create an arc segment from the origin to the final point
            var arc = new ArcSegment
            {
                Size = new Size(this.Width, this.Height),
                RotationAngle = 0,
                IsLargeArc = false,
                SweepDirection = SweepDirection.Clockwise,
                Point = new Point(this.Width, this.Height)
            };

            // IsLargeArc false together with the clockwise sweep selects the short arc bulging
            // toward the top right; changing either picks another of the possible arcs.
            sectorFigure.Segments.Add(arc);

            //Indicate whether the figure's region is filled.
            sectorFigure.IsClosed = true;

            //Define a geometry for the figure
            var sectorGeometry = new PathGeometry();

            //Set the path geometry
            sectorGeometry.Figures = new PathFigureCollection { sectorFigure };

            //Final PathGeometry
            sectorPath.Data = sectorGeometry;
        }
    }
}
