// The tool frame: a tool view model's run on the engine stand-in, the file requests that
// BaseControl answers, what the property grid's shared editors choose, and the advanced output
// settings' filter.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using TeltaTro.Engine;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;
using Xunit;

namespace TeltaTro.RasterEngine.UI.Controls.Tests
{
    public class FrameTests
    {
        // A tool as the frame sees it: a setting, a nested one and one that AddSettings adds.
        public class TestToolViewModel : ViewModelBase
        {
            /// <summary>
            /// These defaults, 5 and 2, are the values the run assertions expect.
            /// </summary>
            public TestToolViewModel()
            {
                Interval = 5;
                Smoothing = new SmoothingOptions { Passes = 2 };
            }

            /// <summary>
            /// The PropertyId value becomes the setting's key in the run.
            /// </summary>
            [PropertyId("ID_Test_Interval")]
            [Category("Category_Test")]
            public double Interval { get; set; }

            /// <summary>
            /// Only the nested object's own ids are expected in the settings, such as
            /// ID_Test_Passes. The container's id ID_Test_Smoothing is absent.
            /// </summary>
            [PropertyId("ID_Test_Smoothing")]
            [Category("Category_Test")]
            public SmoothingOptions Smoothing { get; set; }

            /// <summary>
            /// This name is the Tool recorded for the run.
            /// </summary>
            protected override string ToolName
            {
                get { return "TestTool"; }
            }

            /// <summary>
            /// AddSettings can add entries that no property carries. This one is expected under its
            /// key in the run.
            /// </summary>
            protected override void AddSettings(IDictionary<string, object> settings)
            {
                settings["Test_Direction"] = "North";
            }
        }

        public class SmoothingOptions
        {
            [PropertyId("ID_Test_Passes")]
            public int Passes { get; set; }
        }

        [Fact]
        public void ProcessCommandRunsTheToolOnTheEngineWithItsSettings()
        {
            var input = ToolTestData.WriteGrid(ToolTestData.SmallGrid);
            // Changing the extension keeps the output in the same temporary folder as the input.
            var output = Path.ChangeExtension(input, ".out.asc");
            try
            {
                var vm = new TestToolViewModel();
                vm.InputFileUpload.SelectedValue = input;
                vm.OutputFileUpload.SelectedValue = output;

                vm.ProcessCommand.Execute(null);

                var run = RasterProcessing.LastRun;
                Assert.Equal("TestTool", run.Tool);
                Assert.Equal(input, run.Settings[RasterProcessing.InputFileKey]);
                Assert.Equal(output, run.Settings[RasterProcessing.OutputFileKey]);
                Assert.Equal(5.0, run.Settings["ID_Test_Interval"]);
                Assert.Equal(2, run.Settings["ID_Test_Passes"]);
                Assert.False(run.Settings.ContainsKey("ID_Test_Smoothing"));
                Assert.Equal("North", run.Settings["Test_Direction"]);
                Assert.Equal(5, run.InputStatistics.Count);
                // Besides the settings, the run is expected to record the input's statistics and
                // to write the output file.
                Assert.True(File.Exists(output));
            }
            finally
            {
                File.Delete(input);
                File.Delete(output);
            }
        }

        [Fact]
        public void AFailedRunIsReportedAndProcessingWaitsForErrorsToClear()
        {
            var vm = new TestToolViewModel();
            // A random name gives a path with no file behind it. The run is still recorded under
            // the tool's name, and exactly one error message is shown.
            vm.InputFileUpload.SelectedValue = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".asc");
            var messages = new List<MessageUIEventArgs>();
            vm.RequestMessageDisplay += (s, e) => messages.Add((MessageUIEventArgs)e);

            vm.ProcessCommand.Execute(null);

            Assert.Equal("TestTool", RasterProcessing.LastRun.Tool);
            Assert.Equal(MessageBoxUIImage.Error, messages.Single().Image);

            var changes = 0;
            // The count traces when CanExecuteChanged fires. Adding the first error is change 1.
            // The second error and the removal of the first change nothing, since errors remain.
            // Removing the last is change 2.
            vm.ProcessCommand.CanExecuteChanged += (s, e) => changes++;
            vm.AddValidationError("Interval", "not a number");
            vm.AddValidationError("Smoothing", "not a number");
            vm.RemoveValidationError("Interval");
            Assert.False(vm.ProcessCommand.CanExecute(null));
            vm.RemoveValidationError("Smoothing");
            Assert.True(vm.ProcessCommand.CanExecute(null));
            Assert.Equal(2, changes);
        }

        [Fact]
        public void FileRequestsKeepThePathTheControlWritesBackAndACancelKeepsTheOldOne()
        {
            var vm = new TestToolViewModel();
            FileUIEventArgs request = null;
            string answer = null;
            vm.RequestFileBrowser += (s, e) =>
            {
                // As BaseControl's handler answers: the chosen path, or on cancel the current one if any.
                request = (FileUIEventArgs)e;
                // An empty requested path plus IsCancelled signals a cancel. When a current path
                // exists it is put back, so a cancel does not clear the selection.
                request.RequestedPath = answer ?? string.Empty;
                request.IsCancelled = answer == null;
                if (answer == null && !string.IsNullOrEmpty(request.CurrentPath))
                {
                    request.RequestedPath = request.CurrentPath;
                }
            };
            var selected = new List<string>();
            vm.InputFileSelectionChanged += (s, e) => selected.Add(e.Value);

            // The first browse is cancelled with no current path and selects nothing. The second
            // selects the path. The third is cancelled and keeps that path, so the selection event
            // fires only once.
            vm.InputFileUpload.BrowseCommand.Execute(null);
            answer = "/data/dem.asc";
            vm.InputFileUpload.BrowseCommand.Execute(null);
            answer = null;
            vm.InputFileUpload.BrowseCommand.Execute(null);

            Assert.Equal("/data/dem.asc", request.CurrentPath);
            Assert.Equal("/data/dem.asc", vm.InputFileUpload.SelectedValue);
            Assert.Equal(new[] { "/data/dem.asc" }, selected);

            vm.RequestFileSaveAs += (s, e) =>
            {
                var args = (FileUIEventArgs)e;
                // The uppercase extension and driver id are expected to set DriverId and an
                // Extension of ".tif" in lower case.
                args.RequestedPath = "/data/Slope.TIF";
                args.DriverID = "GTIFF";
            };
            vm.OutputFileUpload.BrowseCommand.Execute(null);

            Assert.Equal("/data/Slope.TIF", vm.OutputFileUpload.SelectedValue);
            Assert.Equal("GTIFF", vm.OutputFileUpload.DriverId);
            Assert.Equal(".tif", vm.OutputSettings.Extension);
        }

        [Fact]
        public void TheRunGetsTheFilesFieldBandAndCompressionChosenInTheSharedEditors()
        {
            var input = ToolTestData.WriteGrid(ToolTestData.SmallGrid);
            var output = Path.ChangeExtension(input, ".out.tif");
            try
            {
                var vm = new SlopeAspectViewModel();
                // As BaseControl answers the open and save requests.
                vm.RequestFileBrowser += (s, e) => ((FileUIEventArgs)e).RequestedPath = input;
                // Open and save requests answer with fixed paths, so the browse commands alone set
                // the input and output.
                vm.RequestFileSaveAs += (s, e) => ((FileUIEventArgs)e).RequestedPath = output;

                // The file editors' "..." buttons, SingleFieldBandSelector's "all fields and bands"
                // and the output settings' compression type and level.
                vm.RecentInputFileUpload.BrowseCommand.Execute(null);
                // The run receives the selector object itself under ID_FieldBandSelect, so its
                // all-fields flag is read from there.
                vm.SinglefieldBandSelector.IsAllFieldBandSelected = true;
                vm.RecentOutputFileUpload.BrowseCommand.Execute(null);
                var compression = vm.OutputSettings.Compression;
                // The compression option is picked by its Key. The run expects the matching enum
                // value together with level 9.
                compression.CompressionOptions.SelectedValue = compression.CompressionOptions.ItemSource.First(o => o.Key == "PyramidJpegJ2000");
                compression.CompressionLevel = 9;
                vm.ProcessCommand.Execute(null);

                var run = RasterProcessing.LastRun;
                Assert.Equal(input, run.Settings[RasterProcessing.InputFileKey]);
                Assert.Equal(output, run.Settings[RasterProcessing.OutputFileKey]);
                Assert.True(((SingleFieldBandSelectorVm)run.Settings["ID_FieldBandSelect"]).IsAllFieldBandSelected);
                Assert.Equal(RasterCompressionType.PyramidJpegJ2000, run.Settings["ID_CompressionType"]);
                Assert.Equal(9, run.Settings["ID_CompressionLevel"]);
            }
            finally
            {
                File.Delete(input);
                File.Delete(output);
            }
        }

        [Fact]
        public void CompressionLevelIsShownOnlyForTheTypesThatTakeOne()
        {
            // LZW gives no compression level and Deflate does, so the filter shows the level row
            // only for Deflate.
            var vm = new OutputSettingAdvViewModel { SuggestedRaster_Info = new SuggestedRasterInfo { Compression = RasterCompressionType.LZW } };

            Assert.DoesNotContain("ID_CompressionLevel", ToolTestData.ShownIds(vm, new OutputSettingAdvPanelFilter()));
            vm.Compression = RasterCompressionType.Deflate;
            Assert.Contains("ID_CompressionLevel", ToolTestData.ShownIds(vm, new OutputSettingAdvPanelFilter()));

            var compression = new TestToolViewModel().OutputSettings.Compression;
            var changed = new List<string>();
            compression.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            compression.CompressionOptions.SelectedValue = compression.CompressionOptions.ItemSource.First(o => o.Key == "PackBits");
            // Choosing PackBits is expected to raise exactly one change, for
            // IsCompressionLevelSupported, which is then false.
            Assert.Equal(new[] { "IsCompressionLevelSupported" }, changed);
            Assert.False(compression.IsCompressionLevelSupported);
        }
    }
}
