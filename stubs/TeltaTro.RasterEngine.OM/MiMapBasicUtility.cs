// Stand-in for the desktop GIS host's utility calls: which tool window is active, which tool windows
// were closed, which help topics were opened, which files were registered as tables, which map objects
// are selected, which table's regions are selected and where the map shows a marker, held in memory.
using System.Collections.Generic;

namespace TeltaTro.RasterEngine.OM
{
    public class MiMapBasicUtility
    {
        private static readonly Dictionary<string, string> _registeredFiles = new Dictionary<string, string>();
        private static readonly List<int> _closedWindows = new List<int>();
        private static readonly List<string> _openedHelpTopics = new List<string>();
        private static int? _activeWindowId;

        static MiMapBasicUtility()
        {
            SelectedObjects = new List<double[][]>();
        }

        protected MiMapBasicUtility()
        {
        }

        /// <summary>The registered tables by table file, each with the data file it was made from.</summary>
        public static IReadOnlyDictionary<string, string> RegisteredFiles
        {
            get { return _registeredFiles; }
        }

        /// <summary>The ids of the tool windows closed so far, the oldest first.</summary>
        public static IReadOnlyList<int> ClosedWindows
        {
            get { return _closedWindows; }
        }

        /// <summary>The help topics opened so far, the oldest first.</summary>
        public static IReadOnlyList<string> OpenedHelpTopics
        {
            get { return _openedHelpTopics; }
        }

        /// <summary>The map objects selected in the host, each as its nodes, each node {x, y}.</summary>
        public static IList<double[][]> SelectedObjects { get; private set; }

        /// <summary>The point {x, y} that the map marks, or null when it marks none.</summary>
        public static double[] MapMarker { get; set; }

        /// <summary>The table whose regions are selected in the host's map, null when none is.</summary>
        public static string SelectedRegionTable { get; set; }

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

        /// <summary>
        /// Closes the active tool window, the one the user last clicked in; no window is active
        /// afterwards. Does nothing when no window is active.
        /// </summary>
        public static void CloseActiveUserControl()
        {
            if (_activeWindowId.HasValue)
            {
                _closedWindows.Add(_activeWindowId.Value);
                _activeWindowId = null;
            }
        }

        /// <summary>Opens the host's help at the topic.</summary>
        public static void ShowHelp(string topic)
        {
            _openedHelpTopics.Add(topic);
        }
    }
}
