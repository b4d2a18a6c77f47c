/*
 * Drives the resample property grid. Each time the DataContext changes to a BaseVm, the control
 * installs a new FieldBandCustomFilter, subscribes to the model and makes it the grid's selected
 * object. An "InValidate" signal from a ReSampleViewModel makes the grid re-filter synchronously
 * on the UI thread. The filter hides the field or band selection rows whenever the model's single
 * field/band selector is not visible.
 */
using System.ComponentModel;
using System.Windows;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Processing;
using System.Windows.Controls;
using System.Windows.Threading;
using System;

namespace TeltaTro.RasterEngine.UI.Controls.Processing
{
    /// <summary>
    /// Interaction logic for Resample.xaml
    /// </summary>
    public partial class ReSample : PropertyGridContainer
    {
        public ReSample()
        {       
            InitializeComponent();
            this.DataContextChanged += Resample_DataContextChanged;
        }

        private void Resample_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            BaseVm baseVm = this.DataContext as BaseVm;

            if (baseVm != null)
            {
                // A new filter instance is created for each new model rather than once in the
                // constructor.
                this._propertyGrid.CustomFilter = new FieldBandCustomFilter();
                baseVm.PropertyChanged += ViewModel_PropertyChanged;
                this._propertyGrid.SelectedObject = baseVm;
            }
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The current DataContext is checked, not the sender, so signals are only honoured
            // while a ReSampleViewModel is shown.
            ReSampleViewModel processViewModel = this.DataContext as ReSampleViewModel;
            if (processViewModel != null)
            {
                if (e.PropertyName == "InValidate")
                {
                    // Invoke blocks the raising thread until the grid has re-filtered.
                    this.Dispatcher.Invoke(new Action(() => { this._propertyGrid.Invalidate(); }), DispatcherPriority.Normal);
                }
            }
        }

        private void RecentInputFileUpload_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedIndex")
            {
                this._propertyGrid.Invalidate();
            }
        }
    }
        
    public class FieldBandCustomFilter : BaseFilter
    {
        public override void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
        {
            // set defaults
            args.IsHidden = false;

            base.Filter(selectedObject, item, args);

            if (selectedObject is ReSampleViewModel)
            {
                ReSampleViewModel rvm = selectedObject as ReSampleViewModel;
                // The same name-or-ID match as in the reproject filter: both selector rows are
                // hidden unless SinglefieldBandSelector.IsVisible is true.
                if (item.PropertyName.Equals("RecentFieldBandDetails") || item.PropertyId.Equals("ID_FieldBandSelect"))
                {
                    args.IsHidden = !rvm.SinglefieldBandSelector.IsVisible;
                }
            }
        }
    }
}
