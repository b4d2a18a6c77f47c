/*
 * The properties of a group of gridding's point files, read from the group's first file
 * (SelectedFileDetails, the file whose details are shown): the fields it offers
 * (GriddingOutputFieldsSelectorVm) and its projection (ProjectionSetting). A group of text files
 * (AsciiGroupProperties; XYZ files as they are) names the file to take from an archive
 * (SubFileName) and previews the first lines of a file (GetFileChunks, then ResetDisplayChunks
 * shows them in DisplayChunks). A group of files of another type (GroupProperties: delimited text,
 * MIF, BIL) also names the columns that hold X and Y and has the projection that its file names
 * (SelectedProjectionString, shown as SelectedProjection), which makes it mappable: its points are
 * then placed by it rather than by X and Y columns.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Gridding;
using TeltaTro.Types;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public abstract class BaseGroupProperty : BaseVm
    {
        protected BaseGroupProperty(string filePath, string coordinateSystem)
        {
            SelectedFileDetails = new RasterInterpolationInputFileDetails { FilePath = filePath };
            ProjectionSetting = new ProjectionSettingVm(coordinateSystem);
            GriddingOutputFieldsSelectorVm = new GriddingOutputFieldsSelectorVm();
            GriddingOutputFieldsSelectorVm.SetFields(PointFileReader.ReadFields(filePath));
        }

        public RasterInterpolationInputFileDetails SelectedFileDetails { get; set; }

        [PropertyId("ID_ProjectionSetting")]
        public ProjectionSettingVm ProjectionSetting { get; private set; }

        [PropertyId("ID_MFGridding_Fields")]
        public GriddingOutputFieldsSelectorVm GriddingOutputFieldsSelectorVm { get; private set; }
    }

    public class AsciiGroupProperties : BaseGroupProperty
    {
        private List<string> _chunks = new List<string>();

        public AsciiGroupProperties(string filePath)
            : this(filePath, null)
        {
        }

        protected AsciiGroupProperties(string filePath, string coordinateSystem)
            : base(filePath, coordinateSystem)
        {
            DisplayChunks = new ObservableCollection<string>();
        }

        [PropertyId("Gridding_SubFileName")]
        public string SubFileName { get; set; }

        public ObservableCollection<string> DisplayChunks { get; private set; }

        /// <summary>Reads the first lines of the file for the preview.</summary>
        public void GetFileChunks(RasterInterpolationInputFileDetails fileDetails)
        {
            _chunks = PointFileReader.ReadLines(fileDetails.FilePath, 100);
        }

        /// <summary>Shows the lines that GetFileChunks read.</summary>
        public void ResetDisplayChunks()
        {
            DisplayChunks.Clear();
            foreach (var line in _chunks)
            {
                DisplayChunks.Add(line);
            }
        }
    }

    public class GroupProperties : AsciiGroupProperties
    {
        public GroupProperties(RasterInterpolationInputFileType fileType, string filePath)
            : base(filePath, PointFileReader.ReadCoordinateSystem(filePath))
        {
            FileType = fileType;
            SelectedProjectionString = PointFileReader.ReadCoordinateSystem(filePath);
            SelectedProjection = ProjectionManager.GetProjectSubCategory(SelectedProjectionString);
            XColumn = new SelectorVM<string>();
            YColumn = new SelectorVM<string>();
            foreach (var column in PointFileReader.ReadColumns(filePath))
            {
                XColumn.ItemSource.Add(column);
                YColumn.ItemSource.Add(column);
            }

            XColumn.SelectedIndex = 0;
            YColumn.SelectedIndex = 1;
        }

        public RasterInterpolationInputFileType FileType { get; private set; }

        public bool IsMappable
        {
            get { return SelectedProjectionString != null; }
        }

        [PropertyId("ID_SelectedProjection")]
        public string SelectedProjection { get; private set; }

        public string SelectedProjectionString { get; private set; }

        [PropertyId("ID_MFGridding_X")]
        public SelectorVM<string> XColumn { get; private set; }

        [PropertyId("ID_MFGridding_Y")]
        public SelectorVM<string> YColumn { get; private set; }
    }
}
