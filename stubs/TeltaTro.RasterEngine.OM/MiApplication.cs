// Stand-in for the desktop GIS host's application object. The stand-in has no main window of its own.
using System;

namespace TeltaTro.RasterEngine.OM
{
    public class MiApplication
    {
        private static readonly MiApplication _miApp = new MiApplication();

        private MiApplication()
        {
        }

        public static MiApplication MiApp
        {
            get { return _miApp; }
        }

        /// <summary>The handle of the host's main window, IntPtr.Zero when there is none.</summary>
        public IntPtr MainHwnd
        {
            get { return IntPtr.Zero; }
        }
    }
}
