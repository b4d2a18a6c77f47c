// Stand-in for the raster engine's processing entry point. A tool run is recorded with its settings
// and answered from its input grid: the run carries the input's statistics, and when the settings
// name an output file, the input grid is written there as the tool's result (the stand-in does not
// rebuild the engine's algorithms).
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TeltaTro.RasterEngine.IO;

namespace TeltaTro.Engine
{
    public static class RasterProcessing
    {
        /// <summary>Settings key of the input raster's path.</summary>
        public const string InputFileKey = "InputFile";

        /// <summary>Settings key of the output raster's path.</summary>
        public const string OutputFileKey = "OutputFile";

        private static readonly List<ToolRun> _runs = new List<ToolRun>();

        /// <summary>The runs so far, the oldest first.</summary>
        public static ReadOnlyCollection<ToolRun> Runs
        {
            get { return _runs.AsReadOnly(); }
        }

        public static ToolRun LastRun
        {
            get { return _runs.LastOrDefault(); }
        }

        /// <summary>
        /// Runs a tool. The run is recorded before the input is read, so a run whose input cannot be
        /// read (FileNotFoundException, InvalidDataException) is recorded too.
        /// </summary>
        public static ToolRun Run(string tool, IDictionary<string, object> settings)
        {
            var run = new ToolRun(tool, settings ?? new Dictionary<string, object>());
            _runs.Add(run);

            object input;
            if (run.Settings.TryGetValue(InputFileKey, out input) && input is string)
            {
                var grid = AsciiGrid.Read((string)input);
                run.InputStatistics = new AsciiGridDataset(grid).GetStatistics(0, 0, 0, RasterStatisticsMode.Approximate, true, uint.MaxValue, null);

                object output;
                if (run.Settings.TryGetValue(OutputFileKey, out output) && output is string)
                {
                    grid.Write((string)output);
                    run.OutputFile = (string)output;
                }
            }

            return run;
        }
    }

    public class ToolRun
    {
        internal ToolRun(string tool, IDictionary<string, object> settings)
        {
            Tool = tool;
            Settings = new ReadOnlyDictionary<string, object>(new Dictionary<string, object>(settings));
        }

        public string Tool { get; private set; }

        /// <summary>A copy of the settings that the tool was given.</summary>
        public IReadOnlyDictionary<string, object> Settings { get; private set; }

        /// <summary>The statistics of the input grid, or null when the settings name no input.</summary>
        public RasterStatistics InputStatistics { get; internal set; }

        /// <summary>The file the result was written to, or null when the settings name no output.</summary>
        public string OutputFile { get; internal set; }
    }
}
