/*
 * Handles user actions on a panel that groups input files for multi-file gridding. OK and Cancel
 * both remove the first tab of the PropertyGrid found from the clicked element, show the footer of
 * the enclosing RasterContainer and raise CloseMultiFileGriddingInputPanel; OK also sets
 * ApplyOptions. Row selection is kept to one group at a time. Selecting rows in a group's DataGrid
 * makes that group the ListBox selection and clears rows in every other group, and for file types
 * that allow it the first newly selected file is loaded into the group's ASCII preview.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using TeltaTro.RasterEngine.Common;
using TeltaTro.Types;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Gridding;
using TeltaTro.RasterEngine.UI;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Interaction logic for MultiFileInputGrid.xaml
    /// </summary>
    public partial class MultiFileInputGrid : UserControl
    {
        /// <summary>
        /// Groups whose FileType is in this list skip the preview-chunk loading in
        /// GroupListView_OnSelectionChanged.
        /// </summary>
        List<RasterInterpolationInputFileType> NoPreviewFilesTypes = new List<RasterInterpolationInputFileType>() { RasterInterpolationInputFileType.Mif, RasterInterpolationInputFileType.XYZ };

        public MultiFileInputGrid()
        {
            this.InitializeComponent();
        }

        public event EventHandler<ApplyOptionsEventArgs> CloseMultiFileGriddingInputPanel;

        /// <summary>
        /// Event to update Ok of the Multi file Input Panel.
        /// </summary>
        /// <param name="sender">sender of event.</param>
        /// <param name="e">event argument.</param>
        private void OK_OnClick(object sender, RoutedEventArgs e)
        {
            PropertyGrid topMostPropertyGrid = PropertyGrid.FindTopmostPropertyGridInVisualTree(e.Source as DependencyObject);
            topMostPropertyGrid.RemoveTab(0);
            ((RasterContainer)((topMostPropertyGrid.Parent as FrameworkElement).Parent as FrameworkElement).Parent).FooterVisibility = Visibility.Visible;
            // ApplyOptions is set to true only here; Cancel raises the same event with a fresh
            // ApplyOptionsEventArgs whose ApplyOptions is left unset.
            this.CloseMultiFileInputPanel(sender, new ApplyOptionsEventArgs() { ApplyOptions = true });
        }

        /// <summary>
        /// Event to update Cancel of the Multi file Input Panel.
        /// </summary>
        /// <param name="sender">sender of event.</param>
        /// <param name="e">event argument.</param>
        private void Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            PropertyGrid topMostPropertyGrid = PropertyGrid.FindTopmostPropertyGridInVisualTree(this);
            topMostPropertyGrid.RemoveTab(0);
            ((RasterContainer)((topMostPropertyGrid.Parent as FrameworkElement).Parent as FrameworkElement).Parent).FooterVisibility = Visibility.Visible;
            this.CloseMultiFileInputPanel(sender, new ApplyOptionsEventArgs());
        }

        /// <summary>
        /// Raises the close event of the Multi file Input Panel.
        /// </summary>
        /// <param name="sender">sender of event.</param>
        /// <param name="e">event argument.</param>
        private void CloseMultiFileInputPanel(object sender, ApplyOptionsEventArgs e)
        {
            // Checking for subscribers avoids invoking a null delegate when nobody listens.
            if (this.CloseMultiFileGriddingInputPanel != null)
                this.CloseMultiFileGriddingInputPanel(sender, e);
        }

        /// <summary>
        /// Popup Event to close popup if user cancel.
        /// </summary>
        /// <param name="sender">sender of event.</param>
        /// <param name="e">event argument.</param>
        private void PopupCancel_OnClick(object sender, RoutedEventArgs e)
        {
            // Clears every file-type selection in the popup before closing it, so cancelled
            // choices are discarded.
            foreach (var item in ((sender as Hyperlink).DataContext as MultiFileGriddingInputVm).FileTypeToExtensionCollection)
            {
                item.IsSelected = false;
            }

            toggledPopupfiletype.IsOpen = false;
            
        }

        #region Delete option event handler

        /// <summary>
        /// Delete key handler for the group file grid.
        /// </summary>
        /// <param name="sender">sender of event.</param>
        /// <param name="e">event argument.</param>
        private void ListBox_KeyDown(object sender, KeyEventArgs e)
        {
            DataGrid fileGrid = sender as DataGrid;
            if (fileGrid == null)
                e.Handled = true;

            MultiFileInputGroup grp = fileGrid.DataContext as MultiFileInputGroup;

            if (e.Key == Key.Delete && grp != null)
            {
              // Passes the grid's whole SelectedItems collection, so the command receives every
              // highlighted row of that group.
              grp.RemoveFileFromGroupCommand.Execute(fileGrid.SelectedItems);
            }
        }

        #endregion

        /// <summary>
        /// Clears row selections in the DataGrid of each group that is not selected in
        /// GroupListBox. Each grid is found by walking the item container to its ContentPresenter
        /// and looking up "groupListView" in the applied template.
        /// </summary>
        private void UnselectItemsFromOtherGroups()
        {
            var items = GroupListBox.Items;
            foreach (var item in items)
            {
                var listBoxItem = (ListBoxItem)GroupListBox.ItemContainerGenerator.ContainerFromItem(item);

                if (!listBoxItem.IsSelected)
                {
                    ContentPresenter myContentPresenter = FindVisualChild<ContentPresenter>(listBoxItem);

                    // Finding the data grid from the DataTemplate that is set on that ContentPresenter
                    DataGrid fileGrid = (DataGrid)myContentPresenter.ContentTemplate.FindName("groupListView", myContentPresenter);
                    // The handler is detached while clearing so the resulting SelectionChanged
                    // does not run GroupListView_OnSelectionChanged and make this group selected
                    // again.
                    fileGrid.SelectionChanged -= GroupListView_OnSelectionChanged;
                    fileGrid.SelectedItems.Clear();
                    fileGrid.SelectionChanged += GroupListView_OnSelectionChanged;
                }
            }
        }

        //Helper method to find child from the listbox control. This method will traverse visual tree
        childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
        {
            // Depth-first search: each child is tested before its own descendants, and those
            // before the next sibling, so the first match in that order is returned, or null if
            // none.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {

                DependencyObject child = VisualTreeHelper.GetChild(obj, i);

                if (child != null && child is childItem)
                {
                    return (childItem)child;
                }
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);

                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }

        private void GroupListView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var group = (sender as ItemsControl).DataContext as MultiFileInputGroup;
            if (group != null)
            {
                // Selecting rows in a group's grid makes that group the ListBox selection and
                // clears the others; comparing first skips the sweep when the group is already
                // selected.
                if (GroupListBox.SelectedItem != group)
                {
                    GroupListBox.SelectedItem = group;
                    UnselectItemsFromOtherGroups();
                }
            }

            // SelectionChanged bubbles, so requiring the original source to be a DataGrid with
            // added items ignores events from nested selectors and pure deselections.
            if (!this.NoPreviewFilesTypes.Contains((this.GroupListBox.SelectedItem as MultiFileInputGroup).FileType) && e.OriginalSource is DataGrid && e.AddedItems.Count > 0)
            {
                // For selected the preview rows in properties, 
                AsciiGroupProperties asciiGroupProperties = ((this.GroupListBox.SelectedItem as MultiFileInputGroup).GroupProperty as AsciiGroupProperties);
                // Chunks of the first newly selected file are loaded before it becomes
                // SelectedFileDetails and the display chunks are reset.
                asciiGroupProperties.GetFileChunks(e.AddedItems[0] as RasterInterpolationInputFileDetails);
                asciiGroupProperties.SelectedFileDetails = e.AddedItems[0] as RasterInterpolationInputFileDetails;
                asciiGroupProperties.ResetDisplayChunks();
            }
                
                        
        }

        private void GroupListBox_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var listBox = sender as ListBox;
            if(listBox != null && listBox.Items != null && e.NewValue != null)
            {
                var listBox1 = sender as ListBox;
                if (listBox1 != null && listBox1.Items != null)
                {
                    // Scrolls only when CurrentPosition is a real index: with 3 items, positions 0
                    // to 2 pass, while -1 (before the first) and 3 (after the last) are skipped.
                    if (listBox1.Items.Count >= (listBox1.Items.CurrentPosition + 1) && listBox1.Items.CurrentPosition > -1)
                    {
                        listBox1.ScrollIntoView(listBox1.Items[listBox1.Items.CurrentPosition]);
                    }
                }
            }
               
        }

        private void Button_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
