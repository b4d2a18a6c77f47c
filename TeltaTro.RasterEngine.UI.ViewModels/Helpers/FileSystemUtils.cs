/*
 * File dialog helpers: the file type filters of the open and save dialogs ("text|pattern" pairs
 * joined by '|'), a save dialog that returns the chosen path, and file name suffixes.
 */
using System.IO;
using System.Linq;
using Microsoft.Win32;
using TeltaTro.RasterEngine.IO;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.Helpers
{
    public static class FileSystemUtils
    {
        public enum FileTypeFilters
        {
            /// <summary>The rasters that the drivers read, in one entry.</summary>
            Rasters,
            /// <summary>One entry per driver that writes.</summary>
            SaveRasters,
            AllFilesFilter,
            CSV,
            AsciiCsv,
            /// <summary>Tables, written as CSV and registered with the host.</summary>
            AsciiCsvTab
        }

        /// <summary>
        /// The filter of the given file types, in their order, followed by the all-files entry when
        /// includeAllFiles is set and the list lacks it.
        /// </summary>
        public static string ConstructFileTypeFilter(FileTypeFilters[] filters, bool includeAllFiles = false)
        {
            var types = filters.ToList();
            if (includeAllFiles && !types.Contains(FileTypeFilters.AllFilesFilter))
            {
                types.Add(FileTypeFilters.AllFilesFilter);
            }

            return string.Join("|", types.Select(Filter));
        }

        /// <summary>Asks for a file to save to; null when the user cancels.</summary>
        public static string SaveFileAs(string title, string filter, string initialPath = null)
        {
            var dialog = new SaveFileDialog { Title = title, Filter = filter };
            if (!string.IsNullOrEmpty(initialPath))
            {
                dialog.FileName = Path.GetFileName(initialPath);
                dialog.InitialDirectory = Path.GetDirectoryName(initialPath);
            }

            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        /// <summary>
        /// The file name of the path with the suffix after the separator, before the extension:
        /// "C:\data\dem.asc" with "1" and "_" gives "dem_1.asc".
        /// </summary>
        public static string AppendSuffixToFileName(this string path, string suffix, string separator)
        {
            var name = Path.GetFileNameWithoutExtension(path);
            if (!string.IsNullOrEmpty(suffix))
            {
                name += separator + suffix;
            }

            return name + Path.GetExtension(path);
        }

        private static string Filter(FileTypeFilters type)
        {
            switch (type)
            {
                case FileTypeFilters.Rasters:
                    var patterns = string.Join(";", RasterDriverUtil.Drivers.Where(d => d.Capabilities.CanRead).Select(d => "*" + d.Capabilities.Extension));
                    return string.Format("{0} ({1})|{1}", Strings.FileFilter_Rasters, patterns);
                case FileTypeFilters.SaveRasters:
                    return RasterDriverUtil.GetWriteFileFilters();
                case FileTypeFilters.CSV:
                case FileTypeFilters.AsciiCsv:
                    return Strings.FileFilter_Csv + " (*.csv)|*.csv";
                case FileTypeFilters.AsciiCsvTab:
                    return Strings.FileFilter_Tab + " (*.tab)|*.tab";
                default:
                    return Strings.FileFilter_AllFiles + " (*.*)|*.*";
            }
        }
    }
}
