/*
 * Ring-shaped dial control whose code-behind only declares styling dependency properties; it draws
 * nothing itself and keeps no state beyond those properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Interaction logic for CircularRing.xaml
    /// </summary>
    public partial class CircularRing : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the control's XAML; the properties below keep their defaults
        /// until they are set.
        /// </summary>
        public CircularRing()
        {
            InitializeComponent();
        }

        #region Properties

        #region ShowTickLabel

        /// <summary>
        /// Typed as Visibility rather than bool, so it can be bound straight to an element's
        /// Visibility; it defaults to Visible.
        /// </summary>
        public static readonly DependencyProperty ShowTickLabelProperty =
            DependencyProperty.Register("ShowTickLabel", typeof(Visibility), typeof(CircularRing), new PropertyMetadata(Visibility.Visible));

        public Visibility ShowTickLabel
        {
            get { return (Visibility)GetValue(ShowTickLabelProperty); }
            set { SetValue(ShowTickLabelProperty, value); }
        }

        #endregion

        #region FillGradientStartColor

        /// <summary>
        /// Despite the Color in its name this takes a Brush. The default is the shared, frozen
        /// Brushes.White.
        /// </summary>
        public static readonly DependencyProperty FillGradientStartColorProperty =
            DependencyProperty.Register("FillGradientStartColor",
                                         typeof(Brush),
                                         typeof(CircularRing),
                                         new PropertyMetadata(Brushes.White));

        public Brush FillGradientStartColor
        {
            get { return (Brush)GetValue(FillGradientStartColorProperty); }
            set { SetValue(FillGradientStartColorProperty, value); }
        }

        #endregion

        #region FillGradientEndColor

        /// <summary>
        /// Pairs with FillGradientStartColor and defaults to the shared WhiteSmoke brush.
        /// </summary>
        public static readonly DependencyProperty FillGradientEndColorProperty =
            DependencyProperty.Register("FillGradientEndColor",
                                         typeof(Brush),
                                         typeof(CircularRing),
                                         new PropertyMetadata(Brushes.WhiteSmoke));

        public Brush FillGradientEndColor
        {
            get { return (Brush)GetValue(FillGradientEndColorProperty); }
            set { SetValue(FillGradientEndColorProperty, value); }
        }
        #endregion

        #endregion
    }
}
