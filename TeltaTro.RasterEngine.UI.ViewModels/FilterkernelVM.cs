/*
 * A filter of the filter tool, kept in a filter folder (FolderType) under its Name: its kernel,
 * the Rows x Columns window of cells around each cell that the filter reads, with a weight for each
 * cell of the window (Weights, row by row). A new size gives every cell of the window the weight 1;
 * the weights of a custom kernel are then edited one by one, through Cells (one KernelWeight per
 * weight, row by row, each writing into Weights).
 */
using System.Collections.Generic;
using System.Linq;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class FilterkernelVM : BaseVm
    {
        private int _rows = 3;
        private int _columns = 3;

        public FilterkernelVM(string name, FilterFolderEnum folderType)
        {
            Name = name;
            FolderType = folderType;
            UpdateWeights();
        }

        public string Name { get; private set; }

        public FilterFolderEnum FolderType { get; private set; }

        public int Rows
        {
            get { return _rows; }
            set
            {
                _rows = value;
                NotifyPropertyChanged();
                UpdateWeights();
            }
        }

        public int Columns
        {
            get { return _columns; }
            set
            {
                _columns = value;
                NotifyPropertyChanged();
                UpdateWeights();
            }
        }

        public double[] Weights { get; private set; }

        public List<KernelWeight> Cells { get; private set; }

        public override string ToString()
        {
            return Name;
        }

        protected void UpdateWeights()
        {
            Weights = ComputeWeights();
            Cells = Enumerable.Range(0, Weights.Length).Select(i => new KernelWeight(Weights, i)).ToList();
            NotifyPropertyChanged("Weights");
            NotifyPropertyChanged("Cells");
        }

        protected virtual double[] ComputeWeights()
        {
            return Enumerable.Repeat(1.0, Rows * Columns).ToArray();
        }
    }

    /// <summary>One weight of a kernel, edited in place.</summary>
    public class KernelWeight
    {
        private readonly double[] _weights;
        private readonly int _index;

        public KernelWeight(double[] weights, int index)
        {
            _weights = weights;
            _index = index;
        }

        public double Weight
        {
            get { return _weights[_index]; }
            set { _weights[_index] = value; }
        }
    }
}
