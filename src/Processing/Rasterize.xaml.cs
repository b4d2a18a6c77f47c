/*
 * Drives the rasterize property grid. It loads the gridding template dictionary, installs
 * RasterizeOptionsFilter to show or hide rows, and registers an editor for GriddingRasterBoundVm.
 * Property changes on the RasterizeViewModel either queue a grid refresh or reset the output grid
 * type to the localized "Numeric" entry on the dispatcher. The filter decides each row's
 * visibility from the overlay value type, the selected output grid type and the clip option.
 */
using TeltaTro.Engine;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.IO;
using TeltaTro.RasterEngine.UI.Controls.Helpers.Extensions;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Processing;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.ComponentModel;
using TeltaTro.RasterEngine.OM;

namespace TeltaTro.RasterEngine.UI.Controls.Processing
{
    /// <summary>
    /// Interaction logic for Rasterize.xaml
    /// </summary>
    public partial class Rasterize : PropertyGridContainer
    {
        public Rasterize()
        {
            InitializeComponent();
            this.LoadResourceDictionary("GriddingTemplateDictionary.xaml");
            this._propertyGrid.CustomFilter = new RasterizeOptionsFilter();
            // Unlike the other editors in these controls, no PanelType is set here, so the
            // editor's default panel is used.
            this._propertyGrid.Editors.Add(new CustomTypeEditor { EditorTemplate = this.FindResource("GriddingRasterBoundVm") as DataTemplate, ElementType = typeof(GriddingRasterBoundVm) });
        }

        /// <summary>
        /// The handler is attached after the base class has processed the new DataContext, and only
        /// when that context is a RasterizeViewModel.
        /// </summary>
        protected override void UserControlDataContextChanged(string processname = "")
        {
            base.UserControlDataContextChanged(processname);
            RasterizeViewModel processViewModel = this.DataContext as RasterizeViewModel;
            if (processViewModel != null)
            {
                processViewModel.PropertyChanged += ViewModel_PropertyChanged;
            }
        }

        void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RasterizeViewModel processViewModel = this.DataContext as RasterizeViewModel;
            if (processViewModel != null)
            {
                // These three properties decide which rows the filter hides. BeginInvoke queues
                // the refresh, so the model's change finishes before the grid re-filters.
                if (e.PropertyName == "OverlayValueType" || e.PropertyName == "ShowCellAssignment" || e.PropertyName == "ClipDataBound")
                {
                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => { this._propertyGrid.Invalidate(); }));
                }
                if (e.PropertyName == "ResetOutputGridTypeOptionToNumeric")
                {
                    // Render priority defers the reset until pending work at higher priority has
                    // run, and the lambda captures the model seen when the event fired.
                    this.Dispatcher.InvokeAsync(new Action(() =>
                    {
                        // The entry is matched by its localized display key, so the lookup depends
                        // on the current resource language matching the text used to build
                        // ItemSource.
                        var value = processViewModel.MoreRasterizeOptions.OutputGridTypeOption.ItemSource.FirstOrDefault(v => v.Key == Strings.ResourceManager.GetString("Rasterize_Numeric"));
                        processViewModel.MoreRasterizeOptions.OutputGridTypeOption.SelectedValue = value;
                        // SelectedIndex is set right after SelectedValue so that index-based and
                        // value-based bindings agree.
                        processViewModel.MoreRasterizeOptions.OutputGridTypeOption.SelectedIndex = processViewModel.MoreRasterizeOptions.OutputGridTypeOption.ItemSource.IndexOf(value);
                    }), DispatcherPriority.Render);
                }
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // While this control is not the active one for WindowId, a click refills clip
                // region 0. A missing or non-rasterize DataContext throws, and the exception is
                // swallowed, so the base handler still runs.
                if (TeltaTro.RasterEngine.OM.MiMapBasicUtility.IsUserControlActive(WindowId) == false)
                {
                    (this.DataContext as RasterizeViewModel).MoreRasterizeOptions.ClipDataBound.FillRectangleRegionDetails(0);
                }
            }
            catch(Exception)
            {
                
            }
            base.OnPreviewMouseLeftButtonDown(e);
        }
    }

    /// <summary>
    /// Called for each property row. It first clears IsHidden and lets the base filter decide, then
    /// applies rules keyed by PropertyId for the view model and its nested RasterizeOption.
    /// </summary>
    internal class RasterizeOptionsFilter : BaseFilter
    {
        public override void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
        {
            // set defaults
            args.IsHidden = false;

            base.Filter(selectedObject, item, args);

            if (selectedObject is RasterizeViewModel)
            {
                RasterizeViewModel rasterizeOptions = selectedObject as RasterizeViewModel;

                // Example: with OverlayValueType LabelTableField or Aspatial the fixed overlay
                // value row is hidden, and with VectorFieldValue it stays visible.
                if (item.PropertyId.Equals("ID_Rasterize_OverlayValue"))
                {
                    if (rasterizeOptions.OverlayValueType == RasterizeForegroundValueType.LabelTableField || rasterizeOptions.OverlayValueType == RasterizeForegroundValueType.Aspatial)
                    {
                        args.IsHidden = true;
                    }
                }
                else if (item.PropertyId.Equals("ID_Rasterize_ClassField"))
                {
                    if (rasterizeOptions.OverlayValueType == RasterizeForegroundValueType.VectorFieldValue || rasterizeOptions.OverlayValueType == RasterizeForegroundValueType.Aspatial)
                    {
                        args.IsHidden = true;
                    }
                }
                else if (item.PropertyId.Equals("ID_Rasterize_CellValueAssignment"))
                {
                    // The cell assignment row is hidden for VectorFieldValue, for Aspatial, or
                    // when the output grid type is the localized "Classified" entry.
                    if (rasterizeOptions.OverlayValueType == RasterizeForegroundValueType.VectorFieldValue || rasterizeOptions.OverlayValueType == RasterizeForegroundValueType.Aspatial || rasterizeOptions.MoreRasterizeOptions.OutputGridTypeOption.SelectedValue.Key == Strings.ResourceManager.GetString("Rasterize_Classified"))
                    {
                        args.IsHidden = true;
                    }
                }
                else if (item.PropertyId.Equals("ID_Rasterize_Columns"))
                {
                    // Unlike the other branches, this one assigns IsHidden outright, so it can
                    // also unhide a row that the base filter hid. Columns show only for
                    // LabelTableField.
                    args.IsHidden = !(rasterizeOptions.OverlayValueType == RasterizeForegroundValueType.LabelTableField);
                }
            }

            // The background option belongs to the nested RasterizeOption and is meaningless for
            // classified output.
            if (item.PropertyId.Equals("ID_Rasterize_BackgroundOption") && selectedObject is RasterizeViewModel.RasterizeOption)
            {
                if ((selectedObject as RasterizeViewModel.RasterizeOption).OutputGridTypeOption.SelectedValue.Key == Strings.ResourceManager.GetString("Rasterize_Classified"))
                {
                    args.IsHidden = true;
                }
            }
            if (item.PropertyId.Equals("ID_ClipDataBound") && selectedObject is RasterizeViewModel.RasterizeOption)
            {
                RasterizeViewModel.RasterizeOption rasterizeOption = selectedObject as RasterizeViewModel.RasterizeOption;

                // The clip bounds row starts hidden, overriding the base result, and appears only
                // while ClipDataOption is set.
                args.IsHidden = true;
                if (rasterizeOption.ClipDataOption)
                {
                    args.IsHidden = false;
                }
            }
        }
    }
}
