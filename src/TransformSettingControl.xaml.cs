/*
 * Code-behind for a property grid that edits a TransformColorVm, where bandpass cut-offs use a
 * template editor and a custom filter hides rows based on the current settings. Once loaded, it
 * listens for changes to the transform selection, the cut-off type selection and the band-pass
 * flag. On such a change it invalidates the grid so it is redrawn with the current settings.
 */
using System.ComponentModel;
using System.Windows;
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public partial class TransformSettingControl
    {
        public TransformSettingControl()
        {
            InitializeComponent();
            propertyGrid.Editors.Add(new CustomTypeEditor
            {
                EditorTemplate = FindResource("BandpassLimitsTemplate") as DataTemplate,
                ElementType = typeof (BandpassCutOff), 
            });
            propertyGrid.CustomFilter = new TransformSettingCustomFilter();
        }

        private void TransformSettingControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            propertyGrid.SelectedObject = DataContext;
            var vm = DataContext as TransformColorVm;
            if (vm != null)
            {
                vm.RGBDataTransforms.PropertyChanged -= RGBDataTransforms_PropertyChanged;
                vm.RGBDataTransforms.PropertyChanged += RGBDataTransforms_PropertyChanged;
                // Both selection objects share one handler, which reacts only to SelectedIndex
                // changes, and each is unsubscribed first so that repeated loads keep a single
                // subscription.
                vm.BreakCutOffType.PropertyChanged -= RGBDataTransforms_PropertyChanged;
                vm.BreakCutOffType.PropertyChanged += RGBDataTransforms_PropertyChanged;
                vm.PropertyChanged += vm_PropertyChanged;
            }
        }

        void vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

                if (e.PropertyName.Equals("IsBandPassApplied"))
                {
                    propertyGrid.Invalidate();
                }
            
        }

        void RGBDataTransforms_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedIndex")
            {
                //force refresh
                propertyGrid.Invalidate();
            }
        }

        

    }
}
