/*
 * A property-grid panel for slope/aspect settings. When it receives a BaseVm, it installs
 * SlopeAspectFilter and shows that view model in the grid. It then redraws the grid whenever the
 * view model reports a SelectedGridType or InValidate change, and a grid-type change also clears
 * HasError when the context is a SlopeAspectViewModel.
 */
namespace TeltaTro.RasterEngine.UI.Controls
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Threading;
    using TeltaTro.RasterEngine.UI.ViewModels;
    using TeltaTro.RasterEngine.UI.ViewModels.Analysis;

    /// <summary>
    /// Interaction logic for SlopeAspect.xaml
    /// </summary>
    public partial class SlopeAspect : PropertyGridContainer
    {
        public SlopeAspect()
            : base()
        {
            InitializeComponent();
            DataContextChanged += SlopeAspect_DataContextChanged;
        }

        void SlopeAspect_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldVm = e.OldValue as BaseVm;
            if (oldVm != null)
            {
                oldVm.PropertyChanged -= vm_PropertyChanged;
            }
            var vm = DataContext as BaseVm;
            if (vm != null)
            {
                _propertyGrid.CustomFilter = new SlopeAspectFilter();
                // The handler leaves the old view model, and is added to the new one only once.
                vm.PropertyChanged -= vm_PropertyChanged;
                vm.PropertyChanged += vm_PropertyChanged;
                _propertyGrid.SelectedObject = vm;
            }
        }

        void vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedGridType")
            {
                // For a BaseVm that is not a SlopeAspectViewModel, only the redraw happens.
                var vm = DataContext as SlopeAspectViewModel;
                if (vm != null)
                {
                    vm.HasError = false;
                }
                // Dispatcher.Invoke runs the redraw synchronously on the UI thread, including when
                // PropertyChanged is raised from another thread.
                Dispatcher.Invoke(new System.Action(() => { _propertyGrid.Invalidate(); }),
                    DispatcherPriority.Normal);

            }
            if (e.PropertyName == "InValidate")
            {
                Dispatcher.Invoke(new System.Action(() => { _propertyGrid.Invalidate(); }),
                    DispatcherPriority.Normal);
            }
        }
    }
}
