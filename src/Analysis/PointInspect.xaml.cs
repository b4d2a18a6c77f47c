/*
 * Hosts the point-inspection property grid. The constructor installs PointInspectFilter and a
 * custom editor for PointInspectColumnVm rows, and each new data context becomes the grid's
 * selected object. The view model's "InValidate" notification redraws the grid on the UI thread. A
 * left click while the user control for WindowId is inactive makes the view model set its polygon
 * file from its VectorFiles.
 */
using System;
using System.Windows;
using System.Windows.Input;
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;
using TeltaTro.RasterEngine.UI.Controls;

namespace TeltaTro.RasterEngine.UI.Controls.Analysis
{
    /// <summary>
    /// Interaction logic for PointInspect.xaml
    /// </summary>
    public partial class PointInspect : PropertyGridContainer
    {
        public PointInspect()
        {
            InitializeComponent();
            _propertyGrid.CustomFilter = new PointInspectFilter();
            _propertyGrid.Editors.Add(new CustomTypeEditor() { EditorTemplate = this.FindResource("PointInspectColumnVm") as DataTemplate, ElementType = typeof(PointInspectColumnVm), PanelType = ItemDisplayPanelType.PointInspectItemList });
            this.DataContextChanged += PointInspect_DataContextChanged;
        }
        void PointInspect_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldVm = e.OldValue as ViewModels.BaseVm;
            if (oldVm != null)
            {
                oldVm.PropertyChanged -= ViewModel_PropertyChanged;
            }

            var vm = DataContext as ViewModels.BaseVm;
            if (vm != null)
            {
                // Removing before adding leaves exactly one subscription even when the same view
                // model is assigned again; the previous one was already detached above.
                vm.PropertyChanged -= ViewModel_PropertyChanged;
                vm.PropertyChanged += ViewModel_PropertyChanged;
                _propertyGrid.SelectedObject = vm;
            }
        }

        void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a PointInspectViewModel context triggers a redraw; other BaseVm types raise the
            // same event but are ignored here.
            if (DataContext is PointInspectViewModel)
            {
                // To fill the list of inspected points at runtime
                if (e.PropertyName == "InValidate")
                {
                    // Dispatcher.Invoke runs the redraw on the control's UI thread and blocks the
                    // raiser until it is done, so a notification raised on another thread can
                    // still reach the grid.
                    Dispatcher.Invoke(() =>
                    {
                        _propertyGrid.Invalidate();
                    }, System.Windows.Threading.DispatcherPriority.Normal);
                }
            }
        }

        /// <summary>
        /// On the mouse left button down, refresh the polygon file of the view model when the user control is not active.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Any failure while setting the polygon file is swallowed, so the click never throws
            // out of the control.
            try
            {
                if (!MiMapBasicUtility.IsUserControlActive(WindowId))
                {
                    var viewModel = DataContext as PointInspectViewModel;

                    if (viewModel != null)
                    {
                        viewModel.SetPolygonFile(viewModel.VectorFiles);
                    }
                }
            }
            catch (Exception)
            {
                //suppress
            }
        }
    }
}
