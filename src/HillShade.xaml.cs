/*
 * Shows hillshade settings in the property grid inherited from PropertyGridContainer, with a
 * footer template and a snapshot editor taken from the control's resources and compression
 * settings turned off. When the DataContext changes, the grid is pointed at the new HillShadeVm
 * and the control listens to its PropertyChanged, so toggling the sun shadow or highlight option
 * refreshes the grid.
 */
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels;
using System;
using System.Windows;
using Button = System.Windows.Controls.Button;
using MessageBox = System.Windows.MessageBox;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Interaction logic for HillShade.xaml
    /// </summary>
    public partial class HillShade : PropertyGridContainer
    {
        public HillShade()
        {
            InitializeComponent();
            this.IsCompressionSettingSupported = false;
            this.SetBinding(FooterTemplateProperty, new System.Windows.Data.Binding() { Source = (DataTemplate)this.FindResource("HillShadeFooterTemplate") });
            this.DataContextChanged += HillShade_DataContextChanged;
            // Properties of type HillShadeSnapshotVm are edited with the
            // HillShadeSnapshotTypeEditor template in the snapshot panel.
            this._propertyGrid.Editors.Add(new CustomTypeEditor() { EditorTemplate = this.FindResource("HillShadeSnapshotTypeEditor") as DataTemplate, ElementType = typeof(HillShadeSnapshotVm), PanelType = ItemDisplayPanelType.Snapshot });
            this._processButton.Content = Strings.ResourceManager.GetString("Command_ApplySettings");
        }
        void HillShade_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            base.UserControlDataContextChanged("HillShade");
            HillShadeVm oldVm = e.OldValue as HillShadeVm;
            if (oldVm != null)
            {
                // Unhooking the old view model and removing before adding on the new one keeps the
                // handler attached at most once to each object.
                oldVm.PropertyChanged -= Vm_PropertyChanged;
            }
            HillShadeVm vm = this.DataContext as HillShadeVm;
            if (vm != null)
            {
                this._propertyGrid.SelectedObject = vm;
                vm.PropertyChanged -= Vm_PropertyChanged;
                vm.PropertyChanged += Vm_PropertyChanged;
            }
        }

        private void Vm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            //refresh the Sun shadow & Highlight settings properties.
            if (e.PropertyName.Equals("IsSunShadowEnabled") || e.PropertyName.Equals("IsHighlightEnabled"))
            {
                // Invalidate forces the grid to refresh so settings tied to these two switches
                // reflect their new state.
                _propertyGrid.Invalidate();
            }
        }
    }
}
