/*
 * Code-behind that shows a TemporalRenderViewModel in a property grid, with a custom top-down
 * editor for AnimationPlayerViewModel values. It follows data-context changes by moving its
 * PropertyChanged subscription from the old view model to the new one. It redraws the grid
 * whenever the view model raises "InValidate".
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Interaction logic for TemporalRender.xaml
    /// </summary>
    public partial class TemporalRender
    {
        public TemporalRender()
        {
            InitializeComponent();
            _propertyGrid.Editors.Add(new CustomTypeEditor
            {
                EditorTemplate = FindResource("AnimationPlayerDataTemplate") as DataTemplate, ElementType = typeof(AnimationPlayerViewModel),
                PanelType = ItemDisplayPanelType.Topdown
            });
            _processButton.Visibility = Visibility.Hidden;
            DataContextChanged += TemporalRender_DataContextChanged;
        }

        private void TemporalRender_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldVm = e.OldValue as TemporalRenderViewModel;
            if (oldVm != null) oldVm.PropertyChanged -= Vm_PropertyChanged;
            var vm = DataContext as TemporalRenderViewModel;
            if (vm == null) return;
            _propertyGrid.SelectedObject = vm;
            // Removing before adding keeps a single subscription if the same view model is
            // assigned again.
            vm.PropertyChanged -= Vm_PropertyChanged;
            vm.PropertyChanged += Vm_PropertyChanged;

        }
        private void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Dispatcher.Invoke runs the redraw on the control's UI thread, so the event may be
            // raised from another thread.
            if(e.PropertyName=="InValidate")
                Dispatcher.Invoke(() => _propertyGrid.Invalidate(), DispatcherPriority.Normal);
        }
        protected override void UserControlDataContextChanged(string processname = "")
        {
            base.UserControlDataContextChanged(processname);
            var vm = DataContext as TemporalRenderViewModel;
            _propertyGrid.SelectedObject = vm;
        }
        
    }
}
