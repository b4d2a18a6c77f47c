/*
 * Loads the slider resource dictionary from this assembly's component path on first access and
 * returns the same instance to every later caller.
 */
using System;
using System.Windows;

namespace TeltaTro.RasterEngine.UI.Controls
{
    internal static class HillShadeSliderSharedDictionaryManager
    {
        private static ResourceDictionary sharedDictionary;

        internal static ResourceDictionary SharedDictionary
        {
            get
            {
                if (sharedDictionary == null)
                {
                    sharedDictionary = (ResourceDictionary)Application.LoadComponent(new Uri("/TeltaTro.RasterEngine.UI.Controls;component/Custom Control/HillShade/Resources.xaml", UriKind.Relative));
                }
                return sharedDictionary;
            }
        }
    }
}
