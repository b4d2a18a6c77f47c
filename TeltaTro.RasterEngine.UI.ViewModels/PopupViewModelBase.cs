/*
 * The base of the view models of the ribbon's popups. F1 in a popup (RibbonPopupBaseControl) hands
 * the popup's help topic to HelpInvoker, which opens it through the host unless replaced.
 */
using System;
using TeltaTro.RasterEngine.UI.OM;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    /// <summary>The help topics of the popups.</summary>
    public enum HelpTopic
    {
        ColorMenuControl,
        RasterTool_Color_Color_Palette,
        Raster_ProcessMenu_MenuControl_HillShadeContainer,
        TemplateFolderPopup
    }

    public class PopupViewModelBase : BaseVm
    {
        public PopupViewModelBase()
        {
            HelpInvoker = topic => MiMapBasicUtility.ShowHelp(topic.ToString());
        }

        public Action<HelpTopic> HelpInvoker { get; set; }
    }
}
