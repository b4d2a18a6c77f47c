/*
 * Hosts a property grid that edits numeric grouping settings through a custom DataTemplate.
 * Whatever object becomes the control's DataContext is handed to the grid as its selected object.
 * An interval data grid commits each row as soon as the current cell moves.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using TeltaTro.RasterEngine.UI.Controls.Helpers.Extensions;

namespace TeltaTro.RasterEngine.UI.Controls.Gridding
{
    /// <summary>
    /// Interaction logic for NumericGroupSelectionControl.xaml
    /// </summary>
    public partial class NumericGroupSelectionControl : PropertyGridContainer
    {        
        public NumericGroupSelectionControl()
        {
            InitializeComponent();
            this.DataContextChanged += NumericGroupSelectionControl_DataContextChanged;
            // Properties of type NumericalGroupingVm are rendered with the
            // "NumericalGroupingEditor" resource in a docked panel, so that resource must be
            // resolvable from this control.
            propertyGrid.Editors.AddRange(new List<CustomTypeEditor>
                              {
                                  
                                  new CustomTypeEditor
                                  {
                                      EditorTemplate = this.FindResource("NumericalGroupingEditor") as DataTemplate,
                                      ElementType = typeof (UI.ViewModels.Gridding.NumericalGroupingVm), PanelType=ItemDisplayPanelType.Dock
                                  }
                                  
                              });
            // This page has no process action, so the process button and footer are hidden from
            // the start.
            this._processButton.Visibility = Visibility.Collapsed;
            this.FooterVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Mirrors the DataContext into the grid, because the grid does not take it up by itself
        /// here.
        /// </summary>
        void NumericGroupSelectionControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            propertyGrid.SelectedObject = this.DataContext;
        }

        /// <summary>
        /// Committing the row whenever the current cell changes pushes edited interval values to
        /// the bound items without the user having to leave the row.
        /// </summary>
        private void intervalListBox_CurrentCellChanged(object sender, System.EventArgs e)
        {
            intervalListBox.CommitEdit(DataGridEditingUnit.Row, true);
        }

      
    }


}
