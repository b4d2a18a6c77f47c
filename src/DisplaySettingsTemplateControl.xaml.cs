/*
 * Hosts a property grid that edits DisplaySettingsViewModel objects through a custom editor
 * template and hides the grid's process button.
 */
using System.Collections.Generic;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Rendering;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Interaction logic for DisplaySettingsTemplateControl.xaml
    /// </summary>
    public partial class DisplaySettingsTemplateControl : PropertyGridContainer
    {
        /// <summary>
        /// Initializes a new instance of the DisplaySettingsTemplateControl class
        /// </summary>
        public DisplaySettingsTemplateControl()
        {
            InitializeComponent();

            // Elements of type DisplaySettingsViewModel are shown with the DisplaySettingsEditor
            // resource in a Diamond panel; FindResource throws if that key is missing.
            _propertyGrid.Editors.AddRange(new List<CustomTypeEditor> 
            { new CustomTypeEditor() { EditorTemplate = FindResource("DisplaySettingsEditor") as System.Windows.DataTemplate,  ElementType = typeof(DisplaySettingsViewModel), PanelType = ItemDisplayPanelType.Diamond } });
            _processButton.Visibility = System.Windows.Visibility.Collapsed;
        }
    }
}
