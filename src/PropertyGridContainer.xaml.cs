/*
 * Fills the container's content area with a property grid whose selected object follows the
 * DataContext, and binds the grid's error flag two-way to the DataContext's HasError. A category
 * order can be supplied through a resource named after the control's runtime type. When the
 * DataContext is a view model and compression settings are supported, a change to the output
 * extension or to compression-level support sets AutoClosedOperation true and back to false; the
 * compression-level change also refreshes the grid in between. Description text is written into
 * TextBlocks found at a fixed position in the grid's visual tree. The grid gets the shared editors
 * of Themes/PropertyGridEditors.xaml (files, field and band selectors, string selectors, output
 * settings); once the tool has added its own, they go after them in each property grid of the
 * view, since a grid takes the first editor that fits.
 */
using TeltaTro.RasterEngine.UI.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.IO;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class PropertyGridContainer : RasterContainer
    {
        public PropertyGrid _propertyGrid;
        public bool IsCompressionSettingSupported
        {
            get
            {
                return _isCompressionSettingSupported;
            }
            set
            {
                _isCompressionSettingSupported = value;
            }
        }

        private bool _isCompressionSettingSupported = true;

        private readonly List<CustomTypeEditor> _sharedEditors;

        public PropertyGridContainer()
        {
            _propertyGrid = new PropertyGrid();
            ChildContent.Content = _propertyGrid;
            // GetType returns the runtime type, so for this class the key is
            // "PropertyGridContainerCategorySortOrderResourceKey" and a derived class looks up its
            // own key.
            var catkey = this.GetType().Name + "CategorySortOrderResourceKey";
            var listObject = this.TryFindResource(catkey);
            if (listObject != null)
            {
                // The converter's result must be an IList; anything else becomes null through the
                // as cast.
                _propertyGrid.SuggestedCategoryOrder = new MultilingualKeyToTextListConverter().Convert(listObject, null, null, null) as System.Collections.IList;
            }

            _propertyGrid.SetBinding(PropertyGrid.HasErrorProperty, new System.Windows.Data.Binding("HasError") { Mode = System.Windows.Data.BindingMode.TwoWay });

            this.LoadResourceDictionary("PropertyGridEditors.xaml");
            _sharedEditors = new List<CustomTypeEditor>
            {
                // Before SelectorVM<string>, which SelectorFileUploadVM derives from.
                new CustomTypeEditor { EditorTemplate = FindResource("FileUploadEditor") as DataTemplate, ElementType = typeof(SelectorFileUploadVM) },
                new CustomTypeEditor { EditorTemplate = FindResource("SingleFieldBandSelectorEditor") as DataTemplate, ElementType = typeof(SingleFieldBandSelectorVm) },
                new CustomTypeEditor { EditorTemplate = FindResource("MultiFieldBandSelectorEditor") as DataTemplate, ElementType = typeof(MultiFieldBandSelectorVm) },
                new CustomTypeEditor { EditorTemplate = FindResource("FieldBandInfoEditor") as DataTemplate, ElementType = typeof(FieldBandInfoListSingleSelectVm) },
                new CustomTypeEditor { EditorTemplate = FindResource("RasterFieldBandSelectorEditor") as DataTemplate, ElementType = typeof(RasterFieldBandSelectVm) },
                new CustomTypeEditor { EditorTemplate = FindResource("SelectorVmEditor") as DataTemplate, ElementType = typeof(SelectorVM<string>) },
                new CustomTypeEditor { EditorTemplate = FindResource("OutputSettingEditor") as DataTemplate, ElementType = typeof(OutputSetting), PanelType = ItemDisplayPanelType.Dock }
            };
            _propertyGrid.Editors.AddRange(_sharedEditors);
        }

        protected override void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldVm = e.OldValue as ViewModelBase;
            if (oldVm != null)
            {
                oldVm.OutputFileUpload.PropertyChanged -= OutputFileUpload_PropertyChanged;
                oldVm.OutputSettings.Compression.PropertyChanged -= Compression_PropertyChanged;
            }
            base.UserControl_DataContextChanged(sender, e);
        }

        protected override void UserControlDataContextChanged(string processname = "")
        {
            // The base always receives an empty process name, whatever was passed in.
            base.UserControlDataContextChanged("");

            foreach (var grid in FindPropertyGrids(Content as DependencyObject))
            {
                grid.Editors.RemoveAll(_sharedEditors.Contains);
                grid.Editors.AddRange(_sharedEditors);
            }

            var vm = DataContext as ViewModelBase;
            if (vm != null)
            {
                _propertyGrid.SelectedObject = vm;
                if (IsCompressionSettingSupported)
                {
                    // Removed first, as a tool's own handler calls this method again for the same view model.
                    vm.OutputFileUpload.PropertyChanged -= OutputFileUpload_PropertyChanged;
                    vm.OutputFileUpload.PropertyChanged += OutputFileUpload_PropertyChanged;


                    vm.OutputSettings.Compression.PropertyChanged -= Compression_PropertyChanged;
                    vm.OutputSettings.Compression.PropertyChanged += Compression_PropertyChanged;
                }
            }
            else
            {
                // A BaseVm DataContext is shown without the compression handlers; for any other
                // type the grid keeps its previous selection.
                var bvm = DataContext as BaseVm;
                if (bvm != null)
                {
                    _propertyGrid.SelectedObject = bvm;
                }
            }


        }

        private void OutputFileUpload_PropertyChanged(object o, PropertyChangedEventArgs arg)
        {
            var vm = (ViewModelBase)DataContext;
            if (arg.PropertyName.Equals("OutputFileExtension"))
            {
                // Setting the flag true and straight back to false leaves it false
                // once the handler finishes.
                vm.AutoClosedOperation = true;
                vm.AutoClosedOperation = false;
            };
        }

        private void Compression_PropertyChanged(object o, PropertyChangedEventArgs arg)
        {
            var vm = (ViewModelBase)DataContext;
            if (arg.PropertyName.Equals("IsCompressionLevelSupported"))
            {
                vm.AutoClosedOperation = true;
                _propertyGrid.Invalidate();
                vm.AutoClosedOperation = false;
            };
        }

        /// <summary>The property grids of the view under the element, not those inside a grid.</summary>
        private static IEnumerable<PropertyGrid> FindPropertyGrids(DependencyObject element)
        {
            var grid = element as PropertyGrid;
            if (grid != null)
            {
                return new[] { grid };
            }

            return element == null ? Enumerable.Empty<PropertyGrid>()
                : LogicalTreeHelper.GetChildren(element).OfType<DependencyObject>().SelectMany(FindPropertyGrids);
        }

        protected override void FindDescriptionTextBlock(string desc)
        {
            try
            {
                // Expects "titleKey,helpKey". For example, "A,B" sets the title to resource A and
                // the help to resource B, while a string without a comma returns early.
                var keys = desc.Split(',');
                if (keys.Length < 2)
                {
                    return;
                }
                // The indices walk a fixed path through the grid's template. A tree of another
                // shape makes one of these calls throw or reach a different element, and any
                // exception is swallowed below.
                var descriptionPanel = VisualTreeHelper.GetChild(
                                                VisualTreeHelper.GetChild(
                                                VisualTreeHelper.GetChild(
                                                VisualTreeHelper.GetChild(
                                                VisualTreeHelper.GetChild(
                                                VisualTreeHelper.GetChild(
                                                VisualTreeHelper.GetChild(
                                                VisualTreeHelper.GetChild(_propertyGrid, 0), 0), 1), 0), 2), 0), 0), 0);



                var tbTitle = VisualTreeHelper.GetChild(descriptionPanel, 0) as TextBlock;
                if (tbTitle != null)
                {
                    // SetCurrentValue changes the shown text without removing any binding on Text.
                    tbTitle.SetCurrentValue(TextBlock.TextProperty, Strings.ResourceManager.GetString(keys[0]));
                }
                var tbHelp = VisualTreeHelper.GetChild(descriptionPanel, 1) as TextBlock;
                if (tbHelp != null)
                {
                    tbHelp.SetCurrentValue(TextBlock.TextProperty, Strings.ResourceManager.GetString(keys[1]));
                }
            }
            catch (Exception) { /*Mute Exception*/ }

        }
    }

}
