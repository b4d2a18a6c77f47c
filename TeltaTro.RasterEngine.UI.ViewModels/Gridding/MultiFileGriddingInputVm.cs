/*
 * Gridding's input of several point files, in groups of one file type each (FileGroups). The
 * user checks file types (FileTypeToExtensionCollection, none checked for all) and AddFilesCommand
 * asks, through the tool's file request, for files of those types; each file joins the group of
 * its type, a new group for a type not yet there. A group that loses its last file
 * (RemoveFileFromGroupCommand) leaves. The view that shows the input (MultiFileGriddingInputView)
 * is kept so that the tool can call it back.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.Types;

namespace TeltaTro.RasterEngine.UI.ViewModels.Gridding
{
    public class MultiFileGriddingInputVm : BaseVm
    {
        private readonly Action<FileUIEventArgs> _requestFiles;

        public MultiFileGriddingInputVm(Action<FileUIEventArgs> requestFiles)
        {
            _requestFiles = requestFiles;
            FileGroups = new ObservableCollection<MultiFileInputGroup>();
            FileTypeToExtensionCollection = new ObservableCollection<FileTypeToExtension>(PointFileReader.FilePatterns.Select(p => new FileTypeToExtension(p.Key, p.Value)));
            AddFilesCommand = new RelayCommand(p => AddFiles());
        }

        public ObservableCollection<MultiFileInputGroup> FileGroups { get; private set; }

        public ObservableCollection<FileTypeToExtension> FileTypeToExtensionCollection { get; private set; }

        /// <summary>The file dialog filters of all the file types offered.</summary>
        public string FileFilters
        {
            get { return string.Join("|", FileTypeToExtensionCollection.Select(t => t.Filter)); }
        }

        public IView MultiFileGriddingInputView { get; set; }

        public ICommand AddFilesCommand { get; private set; }

        /// <summary>A copy with copies of the groups, whose changes leave this input as it is.</summary>
        public MultiFileGriddingInputVm Clone()
        {
            var clone = new MultiFileGriddingInputVm(_requestFiles);
            foreach (var group in FileGroups)
            {
                clone.AddGroup(new MultiFileInputGroup(group));
            }

            return clone;
        }

        private void AddFiles()
        {
            var types = FileTypeToExtensionCollection.Where(t => t.IsSelected).DefaultIfEmpty().ToList();
            var args = new FileUIEventArgs
            {
                Multiselect = true,
                Filters = types[0] == null ? FileFilters : string.Join("|", types.Select(t => t.Filter))
            };
            _requestFiles(args);
            foreach (var type in FileTypeToExtensionCollection)
            {
                type.IsSelected = false;
            }

            if (args.IsCancelled || args.RequestedPaths == null)
            {
                return;
            }

            foreach (var path in args.RequestedPaths)
            {
                var fileType = PointFileReader.GetFileType(path);
                var group = FileGroups.FirstOrDefault(g => g.FileType == fileType) ?? AddGroup(new MultiFileInputGroup(fileType, path));
                if (!group.Files.Any(f => f.FilePath == path))
                {
                    group.Files.Add(new RasterInterpolationInputFileDetails { FilePath = path });
                }
            }
        }

        private MultiFileInputGroup AddGroup(MultiFileInputGroup group)
        {
            group.Files.CollectionChanged += (sender, e) =>
            {
                if (group.Files.Count == 0)
                {
                    FileGroups.Remove(group);
                }
            };
            FileGroups.Add(group);
            return group;
        }
    }

    public class MultiFileInputGroup : BaseVm
    {
        public MultiFileInputGroup(RasterInterpolationInputFileType fileType, string firstFile)
        {
            FileType = fileType;
            Files = new ObservableCollection<RasterInterpolationInputFileDetails>();
            GroupProperty = fileType == RasterInterpolationInputFileType.XYZ ? new AsciiGroupProperties(firstFile) : new GroupProperties(fileType, firstFile);
            RemoveFileFromGroupCommand = new RelayCommand(p => Remove((IList)p));
        }

        /// <summary>A copy of the group: the same files and properties in a list of its own.</summary>
        public MultiFileInputGroup(MultiFileInputGroup group)
        {
            FileType = group.FileType;
            Files = new ObservableCollection<RasterInterpolationInputFileDetails>(group.Files);
            GroupProperty = group.GroupProperty;
            RemoveFileFromGroupCommand = new RelayCommand(p => Remove((IList)p));
        }

        public RasterInterpolationInputFileType FileType { get; private set; }

        public ObservableCollection<RasterInterpolationInputFileDetails> Files { get; private set; }

        public BaseGroupProperty GroupProperty { get; private set; }

        /// <summary>Removes the files of the list (the view's selected rows) from the group.</summary>
        public ICommand RemoveFileFromGroupCommand { get; private set; }

        private void Remove(IList files)
        {
            foreach (var file in files.OfType<RasterInterpolationInputFileDetails>().ToList())
            {
                Files.Remove(file);
            }
        }
    }

    /// <summary>A file type that the multi-file input offers, with its file dialog filter.</summary>
    public class FileTypeToExtension : BaseVm
    {
        private bool _isSelected;

        public FileTypeToExtension(RasterInterpolationInputFileType fileType, string patterns)
        {
            FileType = fileType;
            Name = Strings.ResourceManager.GetString("Gridding_FileType_" + fileType);
            Filter = Name + " (" + patterns + ")|" + patterns;
        }

        public RasterInterpolationInputFileType FileType { get; private set; }

        public string Name { get; private set; }

        public string Filter { get; private set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                NotifyPropertyChanged();
            }
        }
    }
}
