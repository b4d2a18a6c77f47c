/*
 * A cross section: the profiles of a raster's values along lines that the host hands in
 * (AddProfile), drawn on the chart as one series each (DataSeriesCollection, whose NullDataSeries
 * stands for no profile): X is the distance along the line, Y the value (NaN where there is none)
 * and Data the RasterCrossSection. A new profile replaces the others unless ProfilesLocked. A profile
 * reads Options.SampleCount values along its line; a line-of-sight profile (LineOfSightApplicable)
 * reads one per cell unless the count is specified, and is seen from its first point: its points are
 * LineOfSightPoints, visible when no point before them rises above the line of sight, else with the
 * offset that would make them visible. New Options, and ResetXSection, read the profiles again.
 * ShowMarkerOnMap marks the point picked on the chart on the host's map. SelectedSeries is the
 * profile shown in the table, the one last added; CloseCommand and HelpCommand go through the host.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.ChartControl;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.OM;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class ProfilingBaseVM : BaseVm
    {
        private static readonly string[] Strokes = { "Blue", "Red", "Green", "Orange", "Purple" };
        private readonly List<Tuple<DataSeries, string, IList<Point>>> _profiles = new List<Tuple<DataSeries, string, IList<Point>>>();
        private CrossSectionOptionsViewModel _options = new CrossSectionOptionsViewModel();
        private bool _lineOfSightApplicable;
        private int _profileCount;
        private DataSeries _selectedSeries;

        public ProfilingBaseVM()
        {
            DataSeriesCollection = new ObservableCollection<DataSeries> { new NullDataSeries { Title = Strings.CrossSection_NoProfile } };
            ShowMarkerOnMap = (vm, point) => MiMapBasicUtility.MapMarker = point.HasValue ? new[] { point.Value.X, point.Value.Y } : null;
            CloseCommand = new RelayCommand(p => MiMapBasicUtility.CloseActiveUserControl());
            HelpCommand = new RelayCommand(p => MiMapBasicUtility.ShowHelp("CrossSection"));
        }

        public ICommand CloseCommand { get; private set; }

        public ICommand HelpCommand { get; private set; }

        public ObservableCollection<DataSeries> DataSeriesCollection { get; private set; }

        public DataSeries SelectedSeries
        {
            get { return _selectedSeries; }
            set
            {
                _selectedSeries = value;
                NotifyPropertyChanged();
            }
        }

        public CrossSectionOptionsViewModel Options
        {
            get { return _options; }
            set
            {
                _options = value;
                ResetXSection();
                NotifyPropertyChanged();
            }
        }

        public bool LineOfSightApplicable
        {
            get { return _lineOfSightApplicable; }
            set
            {
                _lineOfSightApplicable = value;
                ResetXSection();
                NotifyPropertyChanged();
            }
        }

        public bool ProfilesLocked { get; set; }

        public Action<ProfilingBaseVM, Point?> ShowMarkerOnMap { get; set; }

        public string SelectedSeriesProfileName { get; private set; }

        /// <summary>Why the selected profile shows nothing, or null.</summary>
        public string DisplayExceptionMessage
        {
            get
            {
                var series = DataSeriesCollection.FirstOrDefault(s => s.IsSelected && !(s is NullDataSeries));
                return series != null && series.Points.All(p => double.IsNaN(p.Y)) ? Strings.CrossSection_NoValues : null;
            }
        }

        public void AddProfile(string rasterFile, IList<Point> line)
        {
            if (!ProfilesLocked)
            {
                foreach (var profile in _profiles)
                {
                    DataSeriesCollection.Remove(profile.Item1);
                }

                _profiles.Clear();
            }

            var series = new DataSeries
            {
                Title = string.Format(Strings.CrossSection_ProfileTitle, ++_profileCount, Path.GetFileName(rasterFile)),
                Stroke = Strokes[(_profileCount - 1) % Strokes.Length]
            };
            _profiles.Add(Tuple.Create(series, rasterFile, line));
            ReadProfile(series, rasterFile, line);
            DataSeriesCollection.Add(series);
            series.IsSelected = true;
            SelectedSeries = series;
            UpdateSelectedSeriesProfileName();
        }

        public void ResetXSection()
        {
            foreach (var profile in _profiles)
            {
                ReadProfile(profile.Item1, profile.Item2, profile.Item3);
            }

            NotifyPropertyChanged("DisplayExceptionMessage");
        }

        public void UpdateSelectedSeriesProfileName()
        {
            var series = DataSeriesCollection.FirstOrDefault(s => s.IsSelected);
            SelectedSeriesProfileName = series == null ? string.Empty : series.Title;
            NotifyPropertyChanged("SelectedSeriesProfileName");
        }

        public void NotifyPropertyChanged<T>(Expression<Func<T>> property)
        {
            NotifyPropertyChanged(((MemberExpression)property.Body).Member.Name);
        }

        private void ReadProfile(DataSeries series, string rasterFile, IList<Point> line)
        {
            var raster = RasterSampler.Open(rasterFile);
            var sampleCount = LineOfSightApplicable && !Options.SpecifySampleCount ? 0 : Options.SampleCount;
            var samples = RasterSampler.SampleLine(raster, line, sampleCount);
            raster.Close(null);
            if (LineOfSightApplicable)
            {
                SeeFromFirstPoint(samples);
            }

            series.Points.Clear();
            foreach (var sample in samples)
            {
                series.Points.Add(sample);
            }
        }

        private static void SeeFromFirstPoint(List<DataPoint> samples)
        {
            var observer = samples[0];
            var steepest = double.NegativeInfinity;
            foreach (var sample in samples)
            {
                var cell = (RasterCrossSection)sample.Data;
                var point = new LineOfSightPoint { X_Coord = cell.X, Y_Coord = cell.Y, Value = sample.Y };
                if (sample != observer && !double.IsNaN(sample.Y) && !double.IsNaN(observer.Y))
                {
                    var slope = (sample.Y - observer.Y) / (sample.X - observer.X);
                    point.Visible = slope >= steepest;
                    point.OffsetRequired = point.Visible ? 0 : observer.Y + (steepest * (sample.X - observer.X)) - sample.Y;
                    steepest = Math.Max(steepest, slope);
                }
                else
                {
                    point.Visible = sample == observer;
                }

                sample.Data = point;
            }
        }
    }
}
