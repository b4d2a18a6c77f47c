/*
 * A user control that loads its XAML and exposes a ContainerWindow dependency property, so the
 * hosting window can be bound or assigned from markup or code; it has no other behavior.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Interaction logic for LoadTransform.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed"), SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "Reviewed")]
    public partial class LoadTransform : UserControl
    {
        public LoadTransform()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered without metadata, so the default value is null and no change callback runs
        /// when the window is set.
        /// </summary>
        public static readonly DependencyProperty ContainerWindowProperty =
            DependencyProperty.Register("ContainerWindow", typeof (Window), typeof (LoadTransform));

        public Window ContainerWindow
        {
            get { return (Window) GetValue(ContainerWindowProperty); }
            set { SetValue(ContainerWindowProperty, value); }
        }
    }
}
