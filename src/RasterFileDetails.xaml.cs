/*
 * Shows the data context's RasterFiles in a grid through a filtered view that keeps only local,
 * non-zip rasters. In Extended mode a checkbox column appears, and the checked items, tracked in
 * CheckedRasters and reflected in a tri-state header checkbox, become SelectedItem; otherwise
 * SelectedItem is the highlighted row. When the grid is not read-only, the Name column is
 * editable, Up and Down carry the rename editor between rows, and Escape restores the name. The
 * control also hooks the dialog view model's message, save-as and close requests, and unhooks them
 * when AssociatedWindow closes.
 */
namespace TeltaTro.RasterEngine.UI.Controls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Interactivity;
    using TeltaTro.RasterEngine.UI.Helpers;
    using TeltaTro.RasterEngine.UI.Models;
    using TeltaTro.RasterEngine.UI.OM;
    using TeltaTro.RasterEngine.UI.Preferences;
    using TeltaTro.RasterEngine.UI.Resources;
    using TeltaTro.RasterEngine.UI.ViewModels;
    using Microsoft.Win32;

    /// <summary>
    /// Interaction logic for RasterFileDetails.xaml
    /// </summary>
    public partial class RasterFileDetails : UserControl, INotifyPropertyChanged
    {
        #region Private Attributes

        /// <summary>
        /// Set to true while a header handler bulk-sets IsSelected, so the row handlers keep
        /// CheckedRasters in step but do not rewrite the header state in the middle of the loop.
        /// </summary>
        private bool _HeaderChanged = false;

        /// <summary>
        /// Specifies the Selection behaviour of the control
        /// </summary>
        private DataGridSelectionMode _gridViewSelectionMode;

        /// <summary>
        /// The checked row items; the row handlers add and remove entries, and
        /// DgFileDetails_SelectionChanged replaces the whole list.
        /// </summary>
        private List<object> CheckedRasters = new List<object>();

        /// <summary>
        /// Starts collapsed; the GridViewSelectionMode setter is the only place that makes it
        /// Visible.
        /// </summary>
        private Visibility _checkBoxColumnVisibility = Visibility.Collapsed;

        /// <summary>
        /// Read-only by default, so renaming, arrow-key navigation between editors and auto-edit on
        /// load stay off until this is set to false.
        /// </summary>
        private bool _isDataGridReadOnly = true;

        private Window _associatedWindow;

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns Rasters which are checked by the user when <see cref="GridViewSelectionMode"/> is set to Extended otherwise returns the Rasters which are highlighted by the user
        /// </summary>
        public object SelectedItem
        {
            get
            {
                // In Extended mode this returns the List<object> of checked items (possibly empty)
                // rather than a single row, so callers must know the mode before casting.
                if (_gridViewSelectionMode == DataGridSelectionMode.Extended)
                    return CheckedRasters;
                return dgFileDetails.SelectedItem;
            }
            set
            {
                // The setter always changes the highlighted row, even in Extended mode where the
                // getter returns the checked list.
                dgFileDetails.SelectedItem = value;
            }
        }

        /// <summary>
        /// Returns the Rasters loaded in the the control
        /// </summary>
        public object Items
        {
            // ItemsSource is bound to the CollectionViewSource, so this is the filtered view
            // rather than the raw RasterFiles collection.
            get { return dgFileDetails.ItemsSource; }
        }

        /// <summary>
        /// Specifies the Selection Mode of the Control
        /// - Extended mode will display a checkbox column for selection of multiple rasters
        /// - Default mode dipslays only filename and description
        /// </summary>
        public DataGridSelectionMode GridViewSelectionMode
        {
            get { return _gridViewSelectionMode; }
            set
            {
                _gridViewSelectionMode = value;
                NotifyPropertyChanged("GridViewSelectionMode");
                _checkBoxColumnVisibility = _gridViewSelectionMode == DataGridSelectionMode.Extended ? Visibility.Visible : Visibility.Collapsed;
                // DataGrid columns are not in the visual tree, so the checkbox column's Visibility
                // is bound through dummyElementForCheckBoxColumn; this notification is what
                // updates it.
                NotifyPropertyChanged("CheckBoxColumnVisibility");
            }
        }

        /// <summary>
        /// Specifies the visibility of the checkbox column in the table
        /// </summary>
        public Visibility CheckBoxColumnVisibility
        {
            get { return _checkBoxColumnVisibility; }
        }

        /// <summary>
        /// Specifies whether the file details datagrid is Editable or Readonly
        /// </summary>
        public bool IsDataGridReadOnly
        {
            get { return _isDataGridReadOnly; }
            set
            {
                _isDataGridReadOnly = value;
                // The Name column's IsReadOnly is bound through dummyElementForReadOnly, and this
                // notification refreshes it.
                NotifyPropertyChanged("IsDataGridReadOnly");
            }
        }

        /// <summary>
        /// Represents the Window Containing this control
        /// </summary>
        public Window AssociatedWindow
        {
            get { return _associatedWindow; }
            set
            {
                _associatedWindow = value;
                // Needs a non-null window, because AttachEventHandler subscribes to its Closed
                // event straight away.
                AttachEventHandler();
            }
        }

        #endregion
           
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public RasterFileDetails()
        {
            InitializeComponent();
            dgFileDetails.SelectionChanged += DgFileDetails_SelectionChanged;
            this.DataContextChanged += RasterFileDetails_DataContextChanged;
            this.Loaded += RasterFileDetails_Loaded;
            // Hooked as a preview (tunnelling) event so Up and Down are seen before the editing
            // TextBox or the grid acts on them.
            this.PreviewKeyDown += RasterFileDetails_KeyDown;
        }
        #endregion

        #region Key_Events
        /// <summary>
        /// Handler for Key events
        /// </summary>
        void RasterFileDetails_KeyDown(object sender, KeyEventArgs e)
        {
            // User can navigate directly from one RenameEditBox to another using UP and DOWN arrow keys
            if (!_isDataGridReadOnly)
            {
                // Down is taken only when a row exists below: with 5 items, SelectedIndex 3 moves
                // to 4, while at 4 the key passes through untouched.
                if (e.Key == Key.Down && dgFileDetails.SelectedIndex < dgFileDetails.Items.Count - 1)
                {
                    // Column index 1 is the Name column, since index 0 is the checkbox column.
                    var row = dgFileDetails.ItemContainerGenerator.ContainerFromItem(dgFileDetails.SelectedItem) as DataGridRow;
                    DataGridRow nextRow = dgFileDetails.ItemContainerGenerator.ContainerFromIndex(dgFileDetails.SelectedIndex + 1) as DataGridRow;
                    if (nextRow == null)
                    {
                        // A row scrolled out of view has no container until it is brought into view.
                        dgFileDetails.ScrollIntoView(dgFileDetails.Items[dgFileDetails.SelectedIndex + 1]);
                        dgFileDetails.UpdateLayout();
                        nextRow = dgFileDetails.ItemContainerGenerator.ContainerFromIndex(dgFileDetails.SelectedIndex + 1) as DataGridRow;
                    }
                    // With no row selected there is no current cell to commit.
                    var rowCell = dgFileDetails.GetCell(row, 1);
                    if (rowCell != null)
                        dgFileDetails.CurrentCell = new DataGridCellInfo(rowCell);
                    // Commits the current row's edit before moving the current cell and opening
                    // the editor on the next row; only then does the selection move.
                    dgFileDetails.CommitEdit();
                    var cell = dgFileDetails.GetCell(nextRow, 1);
                    if (cell != null)
                    {
                        dgFileDetails.CurrentCell = new DataGridCellInfo(cell);
                        dgFileDetails.BeginEdit();
                    }
                    dgFileDetails.SelectedIndex = dgFileDetails.SelectedIndex + 1;
                    // Marked handled so the grid's own arrow navigation does not move the
                    // selection a second time.
                    e.Handled = true;
                }
                else if (e.Key == Key.Up && dgFileDetails.SelectedIndex > 0)
                {
                    var row = dgFileDetails.ItemContainerGenerator.ContainerFromItem(dgFileDetails.SelectedItem) as DataGridRow;
                    DataGridRow previousRow = dgFileDetails.ItemContainerGenerator.ContainerFromIndex(dgFileDetails.SelectedIndex - 1) as DataGridRow;
                    if (previousRow == null)
                    {
                        dgFileDetails.ScrollIntoView(dgFileDetails.Items[dgFileDetails.SelectedIndex - 1]);
                        dgFileDetails.UpdateLayout();
                        previousRow = dgFileDetails.ItemContainerGenerator.ContainerFromIndex(dgFileDetails.SelectedIndex - 1) as DataGridRow;
                    }
                    var rowCell = dgFileDetails.GetCell(row, 1);
                    if (rowCell != null)
                        dgFileDetails.CurrentCell = new DataGridCellInfo(rowCell);
                    dgFileDetails.CommitEdit();
                    var cell = dgFileDetails.GetCell(previousRow, 1);
                    if (cell != null)
                    {
                        dgFileDetails.CurrentCell = new DataGridCellInfo(cell);
                        dgFileDetails.BeginEdit();
                    }
                    dgFileDetails.SelectedIndex = dgFileDetails.SelectedIndex - 1;
                    e.Handled = true;
                }
            }
        }
        #endregion

        #region RasterFileDetails_Loaded
        private void RasterFileDetails_Loaded(object sender, RoutedEventArgs e)
        {
            dgFileDetails.Focus();
            // Tells listeners that Items may have changed now that the view is populated.
            NotifyPropertyChanged("Items");
            if (!_isDataGridReadOnly)
            {
                // When the grid is editable, this opens the rename editor on the selected row's
                // Name cell; nothing happens if no row container exists for the selected item.
                var row = dgFileDetails.ItemContainerGenerator.ContainerFromItem(dgFileDetails.SelectedItem) as DataGridRow;
                DataGridCell rowCell = null;
                if (row != null)
                    rowCell = dgFileDetails.GetCell(row, 1);
                if (rowCell != null)
                {
                    dgFileDetails.CurrentCell = new DataGridCellInfo(rowCell);
                    dgFileDetails.BeginEdit();
                }
            }
        }
        #endregion

        #region viewModel_RequestDialogueClose
        /// <summary>
        /// Subscribes to Commmon dialogue window close Event from viewModel
        /// </summary>
        private void AttachEventHandler()
        {
            _associatedWindow.Closed += AssociatedWindow_Closed;
        }

        /// <summary>
        /// Handler to be invoked on Common Dialogue window close event
        /// </summary>
        void AssociatedWindow_Closed(object sender, EventArgs e)
        {
            // Removes the three handlers that RasterFileDetails_DataContextChanged added to the
            // current view model.
            var viewModel = DataContext as CommonDialogViewModel;
            if (viewModel != null)
            {
                viewModel.RequestMessageDisplay -= BaseControl.viewModel_RequestMessageDisplay;
                viewModel.RequestDialogueClose -= viewModel_RequestDialogueClose;
                viewModel.RequestFileSaveAs -= BaseControl.viewModel_RequestFileSaveAs;
            }
        }

        /// <summary>
        /// Handler to be invoked on Common Dialogue window close event
        /// </summary>
        private void viewModel_RequestDialogueClose(object sender, EventArgs e)
        {
            if (_associatedWindow != null)
            {
                // Closing the window raises Closed, which runs AssociatedWindow_Closed and
                // detaches the view-model handlers.
                _associatedWindow.Close();
            }
        }
        #endregion

        #region RasterFileDetails_DataContextChanged
        private void RasterFileDetails_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The handlers are removed from a previous view model before the new one is handled.
            var oldViewModel = e.OldValue as CommonDialogViewModel;
            if (oldViewModel != null)
            {
                oldViewModel.RequestMessageDisplay -= BaseControl.viewModel_RequestMessageDisplay;
                oldViewModel.RequestFileSaveAs -= BaseControl.viewModel_RequestFileSaveAs;
                oldViewModel.RequestDialogueClose -= viewModel_RequestDialogueClose;
            }

            var viewModel = DataContext as CommonDialogViewModel;
            if (viewModel != null)
            {
                // Removing before adding keeps exactly one subscription per handler when the same
                // view model is assigned again.
                viewModel.RequestMessageDisplay -= BaseControl.viewModel_RequestMessageDisplay;
                viewModel.RequestMessageDisplay += BaseControl.viewModel_RequestMessageDisplay;
                
                viewModel.RequestFileSaveAs -= BaseControl.viewModel_RequestFileSaveAs;
                viewModel.RequestFileSaveAs += BaseControl.viewModel_RequestFileSaveAs;
                viewModel.RequestDialogueClose -= viewModel_RequestDialogueClose;
                viewModel.RequestDialogueClose += viewModel_RequestDialogueClose;
            }
        }
        #endregion

        #region Checkbox Implementation

        /// <summary>
        /// Handler for selection Event
        /// </summary>
        private void DgFileDetails_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // On Selection of Grid
            if (_gridViewSelectionMode == DataGridSelectionMode.Extended)
            {
                // Rebuilt from the IsSelected flags of every item in the filtered view, so after
                // any selection change CheckedRasters follows grid order rather than the order in
                // which items were checked.
                var checkedRasters = new List<object>();
                foreach (RasterFileItem file in dgFileDetails.ItemsSource)
                {
                    if (file.IsSelected)
                        checkedRasters.Add(file);
                }
                CheckedRasters = checkedRasters;
            }
            // Raised in both modes, because SelectedItem returns a different value in each.
            NotifyPropertyChanged("SelectedItem");
        }

        #region INotifyPropertyChanged Members
        /// <summary>
        /// Event to notify when the property has changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies property change
        /// </summary>
        /// <param name="propertyName">the modified property name</param>
        public virtual void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// Handler for CheckBox Checked Event
        /// </summary>
        private void RowCheckBox_OnChecked(object sender, RoutedEventArgs e)
        {
            if (_gridViewSelectionMode == DataGridSelectionMode.Extended)
            {
                // e.Source is the row CheckBox, and its DataContext is that row's RasterFileItem.
                var item = (RasterFileItem)((CheckBox)e.Source).DataContext;
                // The Contains check stops an item from being added twice when both the header
                // loop and the row event report it.
                if (!CheckedRasters.Contains(item))
                {
                    CheckedRasters.Add(item);
                    // To avoid spawning Checked event of header checkbox
                    if (!_HeaderChanged)
                    {
                        // The header becomes checked only when every item in the view is checked
                        // and the view is not empty: 3 of 3 gives checked, 2 of 3 gives
                        // indeterminate.
                        if (CheckedRasters.Count == dgFileDetails.Items.Count && dgFileDetails.Items.Count>0)
                        {
                            // The header's Checked handler is detached while it is set, so the
                            // change does not re-run the select-all loop.
                            headerCheckBox.Checked -= HeaderCheckBox_OnChecked;
                            headerCheckBox.IsChecked = true;
                            headerCheckBox.Checked += HeaderCheckBox_OnChecked;
                        }
                        else
                        {
                            // To Explicitly set the checkbox state to indeterminate , unsubscribing it from events
                            headerCheckBox.Checked -= HeaderCheckBox_OnChecked;
                            headerCheckBox.Unchecked -= HeaderCheckBox_OnUnchecked;
                            // Null is the CheckBox's indeterminate state.
                            headerCheckBox.IsChecked = null;
                            headerCheckBox.Checked += HeaderCheckBox_OnChecked;
                            headerCheckBox.Unchecked += HeaderCheckBox_OnUnchecked;
                        }

                       
                    }

                }
            }            
        }

        /// <summary>
        /// Handler for CheckBox Unchecked Event
        /// </summary>
        private void RowCheckBox_OnUnchecked(object sender, RoutedEventArgs e)
        {
            if (_gridViewSelectionMode == DataGridSelectionMode.Extended)
            {
                var item = (RasterFileItem)((CheckBox)e.Source).DataContext;
                if (CheckedRasters.Contains(item))
                {
                    CheckedRasters.Remove(item);
                    // To avoid spawning uncheck event of header checkbox
                    if (!_HeaderChanged)
                    {
                        // The header clears only when no rows remain checked; with some rows still
                        // checked it goes back to indeterminate.
                        if (CheckedRasters.Count == 0)
                        {
                            headerCheckBox.Unchecked -= HeaderCheckBox_OnUnchecked;
                            headerCheckBox.IsChecked = false;
                            headerCheckBox.Unchecked += HeaderCheckBox_OnUnchecked;
                        }
                        else
                        {
                            // To Explicitly set the checkbox state to indeterminate , unsubscribing it from events
                            headerCheckBox.Checked -= HeaderCheckBox_OnChecked;
                            headerCheckBox.Unchecked -= HeaderCheckBox_OnUnchecked;
                            headerCheckBox.IsChecked = null;
                            headerCheckBox.Checked += HeaderCheckBox_OnChecked;
                            headerCheckBox.Unchecked += HeaderCheckBox_OnUnchecked;
                        }
                    }
                }
            }          
        }

        /// <summary>
        /// Handler for Header CheckBox Checked Event
        /// </summary>
        private void HeaderCheckBox_OnChecked(object sender, RoutedEventArgs e)
        {
            // This check is more functional than just performance. It prevents the items to be added
            // to CheckedRaster lists more than once by successive calls of HeaderCheckBox_OnChecked and
            // RowCheckBox_OnChecked, that can cuase unstable behavior of the application.
            _HeaderChanged = true;
            // Setting IsSelected can reach the row checkboxes through their bindings and fire the
            // row handlers; those still update CheckedRasters, but _HeaderChanged stops them from
            // touching the header.
            foreach (RasterFileItem fileItem in dgFileDetails.Items)
            {
                fileItem.IsSelected = true;
            }
            _HeaderChanged = false;
        }

        /// <summary>
        /// Handler for Header CheckBox Unchecked Event
        /// </summary>
        private void HeaderCheckBox_OnUnchecked(object sender, RoutedEventArgs e)
        {
            // Performance improvement. Prevents each item to uncheck the header step by step, 
            // can be signifficant in case of many items.
            _HeaderChanged = true;
            foreach (RasterFileItem fileItem in dgFileDetails.Items)
            {
                fileItem.IsSelected = false;
            }
            _HeaderChanged = false;
        }

        #endregion

        /// <summary>
        /// Handler for Filtering the Raster Files
        /// Excludes the items based on their type
        /// </summary>
        private void CollectionViewSource_Filter(object sender, FilterEventArgs e)
        {
            // Items that are not RasterFileItem keep the event's default acceptance.
            var fileItem = e.Item as RasterFileItem;
            if (fileItem != null)
            {
                // The comparison with ".zip" is exact and case-sensitive, so an extension of
                // ".zip" (or a path ending in it) is excluded, while ".ZIP" is accepted.
                if (fileItem.RasterItem.RasterImageType.Equals(RasterItemType.LOCAL) && !(Path.GetExtension(fileItem.RasterItem.RasterItemExtension) == ".zip"))
                    e.Accepted = true;
                else
                    e.Accepted = false;
            }
        }

        private void Rename_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Pressing escape restores the raster's display name in the rename cell
            // instead of cancelling the edit through the grid.
            if (e.Key == Key.Escape)
            {
                var renameTextBox = sender as TextBox;
                if (renameTextBox != null)
                {
                    // Tag is bound to the row item in the editing template, which gives access to
                    // the stored display name.
                    var raster = renameTextBox.Tag as RasterFileItem;
                    // This writes the TextBox text directly; the name reaches the source only when
                    // the edit is committed.
                    if (raster != null) renameTextBox.SetValue(TextBox.TextProperty, raster.RasterItem.RasterItemDisplayName);
                }

                // Escape is marked handled even when no item is found, so it never reaches the
                // grid while this box has focus.
                e.Handled = true;
            }
        }
    }
}
