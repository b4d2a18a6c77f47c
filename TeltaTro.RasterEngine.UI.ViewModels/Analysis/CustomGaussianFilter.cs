/*
 * The Gaussian filter: the weight of a cell of the kernel falls off with its distance d from the
 * kernel's centre as exp(-d^2 / (2 s^2)), s being StdDev when UseStdDev is set and else a sixth of
 * the kernel's longer side, so that the kernel spans three standard deviations each way.
 */
using System;

namespace TeltaTro.RasterEngine.UI.ViewModels.Analysis
{
    public class CustomGaussianFilter : FilterkernelVM
    {
        private double _stdDev = 1;
        private bool _useStdDev;

        public CustomGaussianFilter(string name, FilterFolderEnum folderType)
            : base(name, folderType)
        {
        }

        public double StdDev
        {
            get { return _stdDev; }
            set
            {
                _stdDev = value;
                NotifyPropertyChanged();
                UpdateWeights();
            }
        }

        public bool UseStdDev
        {
            get { return _useStdDev; }
            set
            {
                _useStdDev = value;
                NotifyPropertyChanged();
                UpdateWeights();
            }
        }

        protected override double[] ComputeWeights()
        {
            var sigma = UseStdDev ? StdDev : Math.Max(Rows, Columns) / 6.0;
            var weights = new double[Rows * Columns];
            for (var row = 0; row < Rows; row++)
            {
                for (var column = 0; column < Columns; column++)
                {
                    var dy = row - ((Rows - 1) / 2.0);
                    var dx = column - ((Columns - 1) / 2.0);
                    weights[(row * Columns) + column] = Math.Exp(-((dx * dx) + (dy * dy)) / (2 * sigma * sigma));
                }
            }

            return weights;
        }
    }
}
