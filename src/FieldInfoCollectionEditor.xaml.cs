/*
 * Edits a FieldInfoCollection in a nested property grid and, whenever any item reports a property
 * change, opens a borderless popup holding a classification table for that item's raster file and
 * field. Setting the DataContext binds the collection to the grid and subscribes to every
 * FieldInfoVM (the previous collection's items are unsubscribed), so a change flows through
 * Vm_PropertyChanged into ShowBasicInfo. The popup window sits in a static field and is shared by
 * all editors: it is built on first use, gets a new table on later calls, and is dropped when it
 * closes. Two static helpers swap which button row is visible beside a grid.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Interop;
using System.Windows.Threading;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.Helpers;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Interaction logic for FieldInfoCollectionEditor.xaml
    /// </summary>
    public partial class FieldInfoCollectionEditor
    {
        /// <summary>
        /// Shared by every editor instance; null means no popup exists yet, and infoWindow_Closing
        /// sets it back to null.
        /// </summary>
        private static Window _infoWindow;
        private IntPtr _nativeOwner = IntPtr.Zero;

        public FieldInfoCollectionEditor()
        {
            InitializeComponent();

            this.DataContextChanged += FieldInfoCollectionEditor_DataContextChanged;
        }

        /// <summary>
        /// The DataContext must be null or a FieldInfoCollection whose items are FieldInfoVM, because
        /// both casts throw otherwise. The items of the previous collection lose their handler. Only
        /// the items present at this moment get a handler, once; items added to the collection later
        /// do not.
        /// </summary>
        private void FieldInfoCollectionEditor_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            FieldInfoCollection oldCollection = e.OldValue as FieldInfoCollection;
            if (oldCollection != null)
            {
                foreach (object field in oldCollection)
                {
                    ((FieldInfoVM)field).PropertyChanged -= Vm_PropertyChanged;
                }
            }

            FieldInfoCollection collection = (FieldInfoCollection)this.DataContext;
            advancedCollectionGrid.SelectedObject = this.DataContext;
            if (collection == null)
            {
                return;
            }

            foreach (object field in collection)
            {
                ((FieldInfoVM)field).PropertyChanged -= Vm_PropertyChanged;
                ((FieldInfoVM)field).PropertyChanged += Vm_PropertyChanged;
            }
        }

        /// <summary>
        /// Reacts to a change of any property, not one in particular, and shows the table for the
        /// sender's file path and field index.
        /// </summary>
        private void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FieldInfoVM vm = (FieldInfoVM)sender;
            this.ShowBasicInfo(vm.RasterInfo.FilePath,vm.RasterFieldType.FieldIndex);
        }


        /// <summary>
        /// Copies the description and tooltip settings from the outermost property grid, so this
        /// nested grid matches the panel it sits in.
        /// </summary>
        private void AdvancedCollectionGrid_OnLoaded(object sender, RoutedEventArgs e)
        {
            PropertyGrid parentGrid = PropertyGrid.FindTopmostPropertyGridInVisualTree(this);
            advancedCollectionGrid.ShowDescription = parentGrid.ShowDescription;
            advancedCollectionGrid.HideToolTip = parentGrid.HideToolTip;
        }

        /// <summary>
        /// Hides the main button row and shows the local one among the direct visual children of
        /// the grid's parent. A child matches when any of its locally set values, such as a Name,
        /// converts to exactly MainButtons or LocalButtons. Any failure is logged, not thrown.
        /// </summary>
        private static void ToggleApplyButton(PropertyGrid grid)
        {
            try
            {
                if (grid == null || grid.Parent == null)
                {
                    return;
                }

                int count = VisualTreeHelper.GetChildrenCount(grid.Parent);
                for (int i = 0; i < count; i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(grid.Parent, i);
                    LocalValueEnumerator localEnum = child.GetLocalValueEnumerator();
                    while (localEnum.MoveNext())
                    {
                        if (localEnum.Current.Value.ToString().Equals("MainButtons"))
                        {
                            child.SetCurrentValue(UIElement.VisibilityProperty, Visibility.Hidden);
                        }

                        if (localEnum.Current.Value.ToString().Equals("LocalButtons"))
                        {
                            child.SetCurrentValue(UIElement.VisibilityProperty, Visibility.Visible);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.WriteLog(ex);
            }
        }

        /// <summary>
        /// Inverse of ToggleApplyButton: the MainButtons child becomes visible and the LocalButtons
        /// child hidden, with children matched the same way.
        /// </summary>
        private static void ShowApplyButton(PropertyGrid grid)
        {
            try
            {
                if (grid == null || grid.Parent == null)
                {
                    return;
                }

                int count = VisualTreeHelper.GetChildrenCount(grid.Parent);
                for (int i = 0; i < count; i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(grid.Parent, i);
                    LocalValueEnumerator localEnum = child.GetLocalValueEnumerator();
                    while (localEnum.MoveNext())
                    {
                        if (localEnum.Current.Value.ToString().Equals("MainButtons"))
                        {
                            child.SetCurrentValue(UIElement.VisibilityProperty, Visibility.Visible);
                        }

                        if (localEnum.Current.Value.ToString().Equals("LocalButtons"))
                        {
                            child.SetCurrentValue(UIElement.VisibilityProperty, Visibility.Hidden);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.WriteLog(ex);
            }
        }

        /// <summary>
        /// Does nothing for a null or empty file name. A second call while the popup is open reuses
        /// the window and swaps in a new table.
        /// </summary>
        private void ShowBasicInfo(string fileName = "", int fieldIndex = 0)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                if (_infoWindow == null)
                {
                    // WPF requires WindowStyle None when AllowsTransparency is true. The position
                    // centres the fixed 500 by 350 size on the primary screen: a 1920 pixel wide
                    // screen gives Left = (1920 - 500) / 2 = 710.
                    _infoWindow = new Window
                    {
                        WindowStyle = System.Windows.WindowStyle.None,
                        SnapsToDevicePixels = true,
                        UseLayoutRounding = true,
                        ResizeMode = System.Windows.ResizeMode.CanResizeWithGrip,
                        AllowsTransparency = true,
                        Width = 500,
                        Height = 350,
                        Owner = Window.GetWindow(this),
                        Left = ((SystemParameters.PrimaryScreenWidth) - 500) / 2,
                        Top = ((SystemParameters.PrimaryScreenHeight) - 350) / 2
                    };
                    _infoWindow.Closing += infoWindow_Closing;

                    // The owner falls back from the window holding this control to the
                    // application's main window, and only after that to a native handle.
                    if (_infoWindow.Owner == null && Application.Current != null)
                    {
                        _infoWindow.Owner = Application.Current.MainWindow;
                    }

                    if ((_infoWindow.Owner == null) && (_nativeOwner != System.IntPtr.Zero))
                    {
                        WindowInteropHelper helper = new WindowInteropHelper(_infoWindow);
                        helper.Owner = _nativeOwner;
                    }

                    // The lookup below depends on this layout: a Grid whose first child is the
                    // Border that receives the table.
                    Grid contentGrid = new Grid();
                    _infoWindow.Content = contentGrid;

                    Border mainBorder = new Border
                    {
                        Background = Brushes.WhiteSmoke,
                        BorderBrush = Brushes.Silver,
                        BorderThickness = new Thickness(1),
                        Name = "InfoPopup"
                    };
                    contentGrid.Children.Add(mainBorder);
                }

                try
                {
                    ClassifiedTableUC uc = new ClassifiedTableUC(fileName,fieldIndex)
                    {
                        InfoPopupHeader = { Text = TeltaTro.RasterEngine.UI.Resources.Strings.ClassifiedTables_InfoTitle }
                    };

                    if (_infoWindow.Content is Grid contentGrid)
                    {
                        if (contentGrid.Children[0] is Border textBorder)
                        {
                            // Replacing the Border's child discards the previous table, so only
                            // the latest field is shown.
                            textBorder.Child = uc;
                        }
                    }

                    _infoWindow.Show();

                }
                catch (Exception ex)
                {
                    LogUtil.WriteLog(ex);
                }
            }
        }

        /// <summary>
        /// A closed WPF window cannot be shown again, so clearing the static reference makes the
        /// next ShowBasicInfo build a new window.
        /// </summary>
        private void infoWindow_Closing(object sender, CancelEventArgs e)
        {
            _infoWindow = null;
        }
    }
}
