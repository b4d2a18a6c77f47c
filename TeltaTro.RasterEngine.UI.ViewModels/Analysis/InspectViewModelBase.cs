/*
 * The base of the inspection tools: the input raster's values read at the map objects of a vector
 * table open in the host, chosen in VectorFiles. SetPolygonFile reads the host's table list again
 * and inspects the chosen table's objects; so does choosing another table or input. A raster that
 * cannot be read is reported through RequestMessageDisplay. After each inspection "InValidate" tells
 * the view to show the new values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using TeltaTro.RasterEngine.IO;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Helpers;

namespace TeltaTro.RasterEngine.UI.ViewModels.Analysis
{
    public abstract class InspectViewModelBase : ViewModelBase
    {
        protected InspectViewModelBase()
        {
            VectorFiles = new VectorTableSelectorVm();
            VectorFiles.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedValue")
                {
                    Inspect();
                }
            };
            InputFileSelectionChanged += (sender, e) => Inspect();
        }

        [PropertyId("ID_Inspect_VectorFiles")]
        [Category("Category_Inspect")]
        public VectorTableSelectorVm VectorFiles { get; private set; }

        public void SetPolygonFile(VectorTableSelectorVm files)
        {
            files.Refresh();
            Inspect();
        }

        protected override void AddSettings(IDictionary<string, object> settings)
        {
            settings["ID_Inspect_VectorFiles"] = VectorFiles.SelectedValue;
        }

        /// <summary>Reads the raster's values at the objects, each given as its nodes; no raster: none.</summary>
        protected abstract void ReadValues(IRasterDataset raster, IList<List<Point>> objects);

        protected void Inspect()
        {
            IRasterDataset raster = null;
            try
            {
                raster = string.IsNullOrEmpty(InputFile) ? null : RasterSampler.Open(InputFile);
                ReadValues(raster, raster == null ? new List<List<Point>>() : VectorFiles.SelectedObjects.Select(RasterSampler.ToPoints).ToList());
            }
            catch (Exception e)
            {
                LogUtil.WriteLog(e);
                ReadValues(null, new List<List<Point>>());
                DisplayMessage(e.Message, MessageBoxUIImage.Error);
            }
            finally
            {
                if (raster != null)
                {
                    raster.Close(null);
                }
            }

            NotifyPropertyChanged("InValidate");
        }
    }
}
