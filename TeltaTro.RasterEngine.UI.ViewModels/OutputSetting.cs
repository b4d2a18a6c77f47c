/*
 * The settings of a tool's output raster beside its path: the path's extension, which decides
 * whether the output can be compressed (RasterConfiguration's AllowedExtensionForCompressionSetting),
 * and the compression, whose level applies only to the types that take one. OpenAdvSettingPanel
 * asks the view for the advanced output settings (OutputSettingAdvPanel). A tool that shows the
 * output settings hands the run the compression chosen in CompressionOptions as its
 * RasterCompressionType (CompressionType), and the level.
 */
using System;
using System.Collections.Generic;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.ViewModels.Preferences;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class OutputSetting : BaseVm
    {
        private string _extension;
        private bool _openAdvSettingPanel;

        public OutputSetting()
        {
            Compression = new CompressionViewModel();
        }

        /// <summary>The output's extension in lower case, with its dot.</summary>
        public string Extension
        {
            get { return _extension; }
            set
            {
                _extension = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_Compression")]
        public CompressionViewModel Compression { get; private set; }

        public bool OpenAdvSettingPanel
        {
            get { return _openAdvSettingPanel; }
            set
            {
                _openAdvSettingPanel = value;
                NotifyPropertyChanged();
            }
        }
    }

    public class CompressionViewModel : BaseVm
    {
        private int _compressionLevel = 6;

        public CompressionViewModel()
        {
            CompressionOptions = new SelectorVM<KeyValuePair<string, int>>();
            foreach (RasterCompressionType type in Enum.GetValues(typeof(RasterCompressionType)))
            {
                CompressionOptions.ItemSource.Add(new KeyValuePair<string, int>(type.ToString(), (int)type));
            }

            CompressionOptions.SelectedValue = CompressionOptions.ItemSource[0];
            CompressionOptions.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedValue")
                {
                    NotifyPropertyChanged("IsCompressionLevelSupported");
                }
            };
        }

        /// <summary>The compression types by name, each with its RasterCompressionType as int.</summary>
        public SelectorVM<KeyValuePair<string, int>> CompressionOptions { get; private set; }

        [PropertyId("ID_CompressionType")]
        public RasterCompressionType CompressionType
        {
            get { return (RasterCompressionType)CompressionOptions.SelectedValue.Value; }
        }

        [PropertyId("ID_CompressionLevel")]
        public int CompressionLevel
        {
            get { return _compressionLevel; }
            set
            {
                _compressionLevel = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsCompressionLevelSupported
        {
            get { return ((RasterCompressionType)CompressionOptions.SelectedValue.Value).AreCompressionLevelsSupported(); }
        }
    }
}
