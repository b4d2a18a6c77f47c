/*
 * Drives the reproject property grid. On each DataContext change that yields a BaseVm, it installs
 * a fresh ReprojectFilter, listens for the "InValidate" signal and makes the model the grid's
 * selected object. A second path through UserControlDataContextChanged attaches the same signal
 * handler and listens to ReprojectMoreOption. The filter shows the field or band selector rows
 * only while the model's selector is visible.
 */
using System.ComponentModel;
using System.Windows;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Processing;
using System.Windows.Threading;
using System.Windows.Controls;
using System;

namespace TeltaTro.RasterEngine.UI.Controls.Processing
{
    /// <summary>
    /// Interaction logic for Reproject.xaml
    /// </summary>
    public partial class Reproject : PropertyGridContainer
    {
        public Reproject()
        {
            InitializeComponent();
            this.DataContextChanged += Reproject_DataContextChanged;

            // The filter is set in the constructor and set again on each DataContext change, so
            // the grid has one before any model arrives.
            this._propertyGrid.CustomFilter = new ReprojectFilter();
        }

        void Reproject_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            BaseVm baseVm = this.DataContext as BaseVm;

            if (baseVm != null)
            {
                // Any BaseVm is accepted here, but the filter's rules only act on a
                // ReprojectViewmodel.
                this._propertyGrid.CustomFilter = new ReprojectFilter();
                baseVm.PropertyChanged += ReprojectVM_PropertyChanged;
                this._propertyGrid.SelectedObject = baseVm;
            }
        }

        protected override void UserControlDataContextChanged(string processname = "")
        {
            base.UserControlDataContextChanged(processname);


            ReprojectViewmodel reprojectViewmodel = this.DataContext as ReprojectViewmodel;


            if (reprojectViewmodel != null)
            {
                if (reprojectViewmodel.ReprojectMoreOption != null)
                {
                    // Removing the handler before adding it keeps repeated calls of this path from
                    // stacking extra subscriptions of it.
                    reprojectViewmodel.PropertyChanged -= ReprojectVM_PropertyChanged;
                    reprojectViewmodel.PropertyChanged += ReprojectVM_PropertyChanged;
                    reprojectViewmodel.ReprojectMoreOption.PropertyChanged += ReprojectMoreOption_PropertyChanged;
                }
            }

        }

        void ReprojectVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "InValidate")
            {
                // The refresh runs synchronously on the UI thread so the filter sees the model's
                // current state.
                this.Dispatcher.Invoke(new Action(() => { this._propertyGrid.Invalidate(); }), DispatcherPriority.Normal);
            }
        }

        void ReprojectMoreOption_PropertyChanged(object sender, PropertyChangedEventArgs e) {}
    }

    public class ReprojectFilter : BaseFilter
    {
        public override void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
        {
            // set defaults
            args.IsHidden = false;

            base.Filter(selectedObject, item, args);

            if (selectedObject is ReprojectViewmodel)
            {
                ReprojectViewmodel rvm = selectedObject as ReprojectViewmodel;

                // A row is matched by either its property name or its property ID. Both the recent
                // field/band list and the selector row follow SinglefieldBandSelector.IsVisible.
                if (item.PropertyName.Equals("RecentFieldBandDetails") || item.PropertyId.Equals("ID_FieldBandSelect"))
                {
                    args.IsHidden = !rvm.SinglefieldBandSelector.IsVisible;
                }           
				
            }
        }
    }
}
