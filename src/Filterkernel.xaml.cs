/*
 * Kernel editor placed in the filter tool's property grid. Whenever its DataContext changes, it
 * finds its FilterkernelVM, either directly or inside the PropertyDescriptorGridItem the grid
 * wraps values in, and keeps it in viewModel, whose weights FilterKernelItems shows.
 */
using System.Windows.Controls;
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public partial class Filterkernel : UserControl
    {
        public Filterkernel()
        {
            InitializeComponent();
            this.DataContextChanged += DataContextChange;
        }

        private void DataContextChange(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            this.viewModel = this.DataContext as FilterkernelVM;
            if (this.DataContext is PropertyDescriptorGridItem)
            {
                var prop = this.DataContext as PropertyDescriptorGridItem;
                this.viewModel = prop.PropertyValue as FilterkernelVM;
            }
            else
            {
                this.viewModel = this.DataContext as FilterkernelVM;
            }

            this.FilterKernelItems.DataContext = this.viewModel;
        }

        private FilterkernelVM viewModel;
    }
}
