/*
 * Handles the OK and Cancel buttons of a grouping selection page shown as a tab inside a property
 * grid. Both handlers find the topmost property grid above the clicked element, read its selected
 * GridCreationViewModel and update which gridding output field is selected. OK stores the page's
 * GroupSelectionVm on that view model, while Cancel only resets the choice if nothing was stored
 * before. Both then remove tab 0 and show the footer of the RasterContainer three parents above
 * the grid.
 */
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Gridding;
using System.Windows;
using System.Windows.Controls;

namespace TeltaTro.RasterEngine.UI.Controls.Gridding
{

    public partial class GroupSelection : UserControl
    {
        public GroupSelection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// OK Button handling 
        /// </summary> 
        private void OK_OnClick(object sender, RoutedEventArgs e)
        {
            // The grid is found from the event source, so the button must be in a visual tree
            // under a PropertyGrid whose SelectedObject is the gridding view model.
            PropertyGrid propertyGrid = PropertyGrid.FindTopmostPropertyGridInVisualTree((DependencyObject)e.Source);
            GridCreationViewModel gridvm = propertyGrid.SelectedObject as GridCreationViewModel;
            GroupSelectionVm gsvm = (GroupSelectionVm)((FrameworkElement)sender).DataContext;

            // If the user never picked a column, index 0 is forced so that the copy into the
            // output fields below always gets a defined index.
            if (!gsvm.GroupingVm.SelectionMade)
            {
                gsvm.SelectedColumn.SelectedIndex = 0;
            }


            if (gridvm != null)
            {
                if (gsvm != null)
                {
                    gridvm.GroupSelectionVm = gsvm;
                }
            }
            // The output field list follows the accepted column, by index and not by value, so
            // both lists must share the same ordering.
            gridvm.GriddingGroupSelection.GriddingOutputFields.SelectedIndex = gridvm.GroupSelectionVm.SelectedColumn.SelectedIndex;
            // Removing tab 0 closes this page, which assumes the page is the first tab. The next
            // statement then shows the container footer that was hidden while the page was open.
            propertyGrid.RemoveTab(0);
            ((RasterContainer)(((FrameworkElement)((FrameworkElement)propertyGrid.Parent).Parent).Parent)).FooterVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Cancel Button HANDLING  
        /// </summary>
        private void Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            {
                PropertyGrid propertyGrid = PropertyGrid.FindTopmostPropertyGridInVisualTree(this);
                GridCreationViewModel gridvm = propertyGrid.SelectedObject as GridCreationViewModel;
                // A null GroupSelectionVm means no selection was ever accepted, so the output
                // field falls back to the first entry. Otherwise the earlier accepted choice is
                // kept.
                if (gridvm.GroupSelectionVm == null)
                {
                    gridvm.GriddingGroupSelection.GriddingOutputFields.SelectedIndex = 0;
                }
                // The page is closed in the same way as OK: remove tab 0, then show the container
                // footer again.
                propertyGrid.RemoveTab(0);
                ((RasterContainer)(((FrameworkElement)((FrameworkElement)propertyGrid.Parent).Parent).Parent)).FooterVisibility = Visibility.Visible;
            }
        }
    }
}
