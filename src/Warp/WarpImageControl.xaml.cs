/*
 * Hosts the warp view model in a property grid. The constructor registers a template editor that
 * shows ControlPointVM values in the category panel and hooks the data-context change. On each
 * change the notification subscription moves from the old model to the new one, and the new model
 * goes to the grid. An "InValidate" notification from a WarpImageVM context refreshes the grid
 * synchronously on the dispatcher.
 */
using TeltaTro.RasterEngine.UI.ViewModels;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using TeltaTro.RasterEngine.UI.ViewModels.WarpImage;

namespace TeltaTro.RasterEngine.UI.Controls.Warp
{
    /// <summary>
    /// Interaction logic for WarpImageControl.xaml
    /// </summary>
    public partial class WarpImageControl : PropertyGridContainer
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="WarpImageControl"/> class.
        /// </summary>
        public WarpImageControl()
        {
            InitializeComponent();
            // Registered after InitializeComponent because FindResource needs the loaded
            // resources; the template is null if the key is not found.
            _propertyGrid.Editors.AddRange(new List<CustomTypeEditor>()
            {
                new CustomTypeEditor() { EditorTemplate = this.FindResource("ControlPointsTemplate") as DataTemplate, PanelType = ItemDisplayPanelType.ValueInCategoryPanel, ElementType = typeof(ControlPointVM) }
            });
            this.DataContextChanged += WarpImage_DataContextChanged;
        }

        #endregion // Constructor

        #region Private Methods

        private void WarpImage_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            BaseVm oldVm = e.OldValue as BaseVm;
            if (oldVm != null)
            {
                oldVm.PropertyChanged -= ViewModel_PropertyChanged;
            }

            BaseVm vm = this.DataContext as BaseVm;
            if (vm != null)
            {
                // Removing before adding keeps one subscription even if the same model is set
                // again.
                vm.PropertyChanged -= ViewModel_PropertyChanged;
                vm.PropertyChanged += ViewModel_PropertyChanged;
                this._propertyGrid.SelectedObject = vm;
            }
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The check is on the current DataContext, not the sender, so only a WarpImageVM
            // context triggers the refresh.
            if (this.DataContext is WarpImageVM && e.PropertyName == "InValidate")
            {
                // Invoke blocks the caller until the refresh has run on the UI thread, unlike the
                // queued refresh in the other containers.
                Dispatcher.Invoke(() =>
                {
                    _propertyGrid.Invalidate();
                },System.Windows.Threading.DispatcherPriority.Normal);
            }
        }

        private void RecentInputFileUpload_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedIndex")
            {
                _propertyGrid.Invalidate();
            }
        }

        #endregion
    }
}
