/*
 * A view model's request for a file, raised through its RequestFileBrowser or RequestFileSaveAs
 * event: the control that handles it shows the open or save dialog described here and writes the
 * chosen path (and, on save, the chosen driver) back into RequestedPath and DriverID, or sets
 * IsCancelled.
 */
using System;
using System.Collections.Generic;
using TeltaTro.RasterEngine.Common;

namespace TeltaTro.RasterEngine.UI.Helpers
{
    public class FileUIEventArgs : EventArgs
    {
        public FileUIEventArgs()
        {
            OverwritePrompt = true;
        }

        /// <summary>The dialog's title; empty for the default one.</summary>
        public string Title { get; set; }

        /// <summary>The dialog's file type filter; empty for the raster drivers' filter.</summary>
        public string Filters { get; set; }

        /// <summary>The path the dialog starts from.</summary>
        public string CurrentPath { get; set; }

        public bool Multiselect { get; set; }

        public bool OverwritePrompt { get; set; }

        /// <summary>The field types an opened raster may have; null for all.</summary>
        public IList<RasterFieldType> SupportedRasterFieldTypes { get; set; }

        /// <summary>The field type (a RasterFieldType name) of the raster to be saved.</summary>
        public string RasterFieldType { get; set; }

        /// <summary>The field type to save with when the requested one has no driver.</summary>
        public string OverrideFieldType { get; set; }

        /// <summary>The driver whose formats a save offers.</summary>
        public string RequestedDriverID { get; set; }

        /// <summary>The driver of CurrentPath before the request, the chosen one after it.</summary>
        public string DriverID { get; set; }

        public string RequestedPath { get; set; }

        public string[] RequestedPaths { get; set; }

        public bool IsCancelled { get; set; }
    }
}
