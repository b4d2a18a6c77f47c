/*
 * Hosts a property grid bound to a RasterInformationVM and opens a classified-table popup on
 * demand. When the data context changes, the control moves its PropertyChanged handlers from the
 * old view model to the new one and selects the new one in the grid. Projection or refresh
 * notifications invalidate the grid so RasterInfoCustomFilter runs again, and a
 * ShowClassifiedTable notification opens the popup. The popup is one static, borderless window
 * shared by all instances: it is built once, reused while open, refilled with a new
 * ClassifiedTableUC on each request, and cleared when it closes.
 */
namespace TeltaTro.RasterEngine.UI.Controls
{
    using TeltaTro.RasterEngine.OM;
    using TeltaTro.RasterEngine.UI.Helpers;
    using TeltaTro.RasterEngine.UI.ViewModels;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interop;

    using TeltaTro.RasterEngine.IO;

    using TextBox = System.Windows.Controls.TextBox;
    using TeltaTro.RasterEngine.UI.Resources;

    /// <summary>
    /// Raster Information User Control
    /// </summary>
    public partial class RasterInfo
    {
        #region Private Fields
        /// <summary>
        /// Static, so every RasterInfo shares one popup; null means none is open.
        /// </summary>
        private static Window _infoWindow;
        /// <summary>
        /// Native main window handle, used as owner only when no WPF owner can be found.
        /// </summary>
        private nint _nativeOwner = IntPtr.Zero;
        #endregion Private Fields

        #region Constructors

        public RasterInfo()
        {
            this.InitializeComponent();
            this._processButton.Visibility = Visibility.Hidden;
            this._propertyGrid.CustomFilter = new RasterInfoCustomFilter();
            // Fields and bands are edited with templates from this control's resources;
            // FindResource throws if either key is missing.
            this._propertyGrid.Editors.AddRange(
            new List<CustomTypeEditor>
                {
                    new CustomTypeEditor
                        {
                            EditorTemplate = this.FindResource("FieldInfoCollectionEditor") as DataTemplate, 
                            ElementType = typeof(FieldInfoCollection),
                            PanelType = ItemDisplayPanelType.Horizontal
                        },
                        new CustomTypeEditor
                        {
                            EditorTemplate = this.FindResource("BandInfoCollectionEditor") as DataTemplate,
                            ElementType = typeof(BandInfoCollection),
                            PanelType = ItemDisplayPanelType.Horizontal
                        }
                });
        }
        #endregion Constructors

        protected override void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            RasterInformationVM oldRasterInformation = e.OldValue as RasterInformationVM;
            if (oldRasterInformation != null)
            {
                oldRasterInformation.RecentInputFileUpload.PropertyChanged -= RecentInputFileUpload_PropertyChanged;
                oldRasterInformation.PropertyChanged -= this.vm_PropertyChanged;
            }

            RasterInformationVM rasterInformation = this.DataContext as RasterInformationVM;
            if (rasterInformation != null)
            {
                // Removing before adding keeps a handler from being attached twice when the same
                // view model is set again.
                rasterInformation.RecentInputFileUpload.PropertyChanged -= RecentInputFileUpload_PropertyChanged;
                rasterInformation.RecentInputFileUpload.PropertyChanged += RecentInputFileUpload_PropertyChanged;
                rasterInformation.PropertyChanged -= this.vm_PropertyChanged;
                rasterInformation.PropertyChanged += this.vm_PropertyChanged;
                this._propertyGrid.SelectedObject = rasterInformation;
            }
        }

        private void Field_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Invalidating makes the grid apply the filter again, which reads CurrentProjection to
            // decide whether the projection rows are shown.
            if (e.PropertyName == "CurrentProjection" || e.PropertyName == "RefreshRasterInfoData")
            {
                if (this.DataContext is RasterInformationVM)
                {
                    _propertyGrid.Invalidate();
                }
            }

            if (e.PropertyName == "ShowClassifiedTable")
            {
                this.ShowBasicInfo();
            }
        }

        private void RecentInputFileUpload_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change of the selected index of recent uploads marks the view model as
            // initializing again.
            if (e.PropertyName == "SelectedIndex")
            {
                (this.DataContext as RasterInformationVM).IsInitializing = true;
            }
        }

        /// <summary>
        /// Does nothing when the view model has no Path; errors while building the table are logged
        /// and the window is not shown.
        /// </summary>
        private void ShowBasicInfo(string fileName = "")
        {
            _nativeOwner = MiApplication.MiApp.MainHwnd;
            var rasterInfoVM = this.DataContext as RasterInformationVM;
            var inputSelected = rasterInfoVM.Path;

            if (!string.IsNullOrEmpty(inputSelected))
            {
                // Reuses an open popup so repeated requests replace its content instead of opening
                // more windows.
                if (_infoWindow == null)
                {
                    // The popup is centered on the primary screen, e.g. a 1920 by 1080 screen
                    // gives Left 610 and Top 315.
                    _infoWindow = new Window
                    {
                        WindowStyle = WindowStyle.None,
                        SnapsToDevicePixels = true,
                        UseLayoutRounding = true,
                        ResizeMode = ResizeMode.CanResizeWithGrip,
                        AllowsTransparency = true,
                        Width = 700,
                        Height = 450,
                        Owner = Window.GetWindow(this),
                        Left = (SystemParameters.PrimaryScreenWidth - 700) / 2,
                        Top = (SystemParameters.PrimaryScreenHeight - 450) / 2
                    };
                    _infoWindow.Closing += infoWindow_Closing;
                    _infoWindow.MouseLeftButtonDown += _infoWindow_MouseLeftButtonDown;
                    // The owner is taken from this control's window, then the application main
                    // window, then the native handle.
                    if (_infoWindow.Owner == null && Application.Current != null)
                    {
                        _infoWindow.Owner = Application.Current.MainWindow;
                    }

                    if (_infoWindow.Owner == null && _nativeOwner != IntPtr.Zero)
                    {
                        WindowInteropHelper owner = new WindowInteropHelper(_infoWindow);
                        owner.Owner = _nativeOwner;
                    }

                    var gridPanel = new Grid();
                    // The layout is Grid, then Border at index 0; the code below relies on this to
                    // place the table.
                    _infoWindow.Content = gridPanel;
                    var infoBorder = new Border
                    {
                        Background = System.Windows.Media.Brushes.WhiteSmoke,
                        BorderBrush = System.Windows.Media.Brushes.Silver,
                        BorderThickness = new Thickness(1),
                        Name = "InfoPopup"
                    };
                    gridPanel.Children.Add(infoBorder);
                }

                try
                {
                    // A new table is built for each call, so the popup always shows the current
                    // Path.
                    ClassifiedTableUC classifiedTableUC = new ClassifiedTableUC(inputSelected, 0);
                    classifiedTableUC.InfoPopupHeader.Text = Strings.ResourceManager.GetString("ClassifiedTables_InfoTitle");

                    var mainPanel = _infoWindow.Content as Grid;
                    if (mainPanel != null)
                    {
                        var border = mainPanel.Children[0] as Border;
                        if (border != null)
                        {
                            border.Child = classifiedTableUC;
                        }
                    }

                    _infoWindow.Show();
                }
                catch (Exception e)
                {
                    LogUtil.WriteLog(e);
                }
            }
        }


        /// <summary>
        /// WindowStyle.None gives no title bar, so a left press anywhere drags the window; DragMove
        /// throws unless the button is pressed, hence the check.
        /// </summary>
        private void _infoWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                _infoWindow.DragMove();
            }
        }

        /// <summary>
        /// Clearing the field lets the next request build a new window, since a closed window
        /// cannot be shown again.
        /// </summary>
        private void infoWindow_Closing(object sender, CancelEventArgs e)
        {
            _infoWindow = null;
        }
    }
}
