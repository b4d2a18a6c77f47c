// Stand-in for the desktop GIS host's utility calls: which tool window is active and which files were
// registered as tables, held in memory.
using System.Collections.Generic;

namespace TeltaTro.RasterEngine.OM
{
    public class MiMapBasicUtility
    {
        private static readonly Dictionary<string, string> _registeredFiles = new Dictionary<string, string>();
        private static int? _activeWindowId;

        protected MiMapBasicUtility()
        {
        }

        /// <summary>The registered tables by table file, each with the data file it was made from.</summary>
        public static IReadOnlyDictionary<string, string> RegisteredFiles
        {
            get { return _registeredFiles; }
        }

        public static bool IsUserControlActive(int windowId)
        {
            return _activeWindowId == windowId;
        }

        public static void SetUserControlActive(int windowId)
        {
            _activeWindowId = windowId;
        }

        /// <summary>
        /// Registers a data file (e.g. a CSV file) as a table of the host under the given table file.
        /// </summary>
        public static void RegisterFileToTab(string sourceFile, string tabFile)
        {
            _registeredFiles[tabFile] = sourceFile;
        }
    }
}
