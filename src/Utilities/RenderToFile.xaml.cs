/*
 * Hosts a RenderToFileVM in a property grid. On each data-context change to such a model it
 * subscribes to the model's notifications and hands the model to the grid. An "InValidate"
 * notification queues a grid refresh on the dispatcher. No custom filter is set here.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TeltaTro.RasterEngine.UI.ViewModels.Utilities;

namespace TeltaTro.RasterEngine.UI.Controls.Utilities
{
    /// <summary>
    /// Interaction logic for RenderToFile.xaml
    /// </summary>
    public partial class RenderToFile : PropertyGridContainer
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderToFile"/> class.
        /// </summary>
        public RenderToFile()
        {
            InitializeComponent();
        }

        /// <summary>
        /// User control data context changed.
        /// </summary>
        /// <param name="processname">The processname.</param>
        protected override void UserControlDataContextChanged(string processname = "")
        {
            base.UserControlDataContextChanged(processname);

            RenderToFileVM vm = this.DataContext as RenderToFileVM;
            if (vm != null)
            {
                // Only a RenderToFileVM context is wired; any other data context leaves the grid's
                // selected object unchanged.
                vm.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(vm_PropertyChanged);
                this._propertyGrid.SelectedObject = vm;
            }
        }

        private void vm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "InValidate")
            {
                // Queued with BeginInvoke, so the refresh runs later on the UI thread rather than
                // inside the notification.
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    _propertyGrid.Invalidate();
                }), System.Windows.Threading.DispatcherPriority.Normal);
            }
        }

        #endregion

    }
}
