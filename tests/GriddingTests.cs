// The gridding tool: GriddingCustomFilter over GridCreationViewModel for each gridding method and
// the rules of the methods' options, GriddingOptionsFilter over the data conditioning, clipping and
// LAS options, GriddingPropertyFilter over the properties of file groups, the multi-file input and
// the data conditioning as the panels hand them over, and a run reaching the engine with the
// method and geometry chosen over a small XYZ point file.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using TeltaTro.Engine;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.Models;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Gridding;
using Xunit;

namespace TeltaTro.RasterEngine.UI.Controls.Tests
{
    /// <summary>
    /// xUnit builds a new instance of this class for each test and disposes it afterwards, so
    /// _files only ever holds the files of one test, and Dispose deletes them whether or not the
    /// test passed.
    /// </summary>
    public class GriddingTests : IDisposable
    {
        /// <summary>
        /// Four points on the corners of a 10 by 20 rectangle, X and Y then Z, one per line, with Z
        /// values 1 to 4. Their extent, X 0 to 10 and Y 0 to 20, is what the bound and cell size
        /// checks below work from.
        /// </summary>
        private const string Points = "0 0 1\n10 0 2\n0 20 3\n10 20 4\n";
        /// <summary>
        /// Paths to delete in Dispose. Write adds each file it makes, and a sidecar file made
        /// beside one of them must be added by hand.
        /// </summary>
        private readonly List<string> _files = new List<string>();

        public void Dispose()
        {
            _files.ForEach(File.Delete);
        }

        /// <summary>
        /// Writes the text to a new file with the given extension through ToolTestData and records
        /// the returned path, so the file is removed when the test ends.
        /// </summary>
        private string Write(string extension, string text)
        {
            var path = ToolTestData.WriteFile(extension, text);
            _files.Add(path);
            return path;
        }

        /// <summary>
        /// Every id that GriddingCustomFilter reports as shown for the view model in its current
        /// state. The filter is run again on each call, so a call always reflects the latest
        /// changes to the view model.
        /// </summary>
        private static List<string> Shown(GridCreationViewModel vm)
        {
            return ToolTestData.ShownIds(vm, new GriddingCustomFilter());
        }

        /// <summary>The ids among ids that the filter shows.</summary>
        private static string[] Shown(GridCreationViewModel vm, params string[] ids)
        {
            // Intersect keeps only the listed ids and drops duplicates. Sorting with the same
            // default string order as Sorted lets Assert.Equal compare two sets, whatever order
            // the filter yields its ids in. Ids the filter shows that are not listed are ignored.
            return Shown(vm).Intersect(ids).OrderBy(i => i).ToArray();
        }

        /// <summary>
        /// Puts the expected ids into the same order that Shown sorts into, so a test can list them
        /// in any order.
        /// </summary>
        private static string[] Sorted(params string[] ids)
        {
            return ids.OrderBy(i => i).ToArray();
        }

        /// <summary>
        /// For each of the eight methods, only that method's options among the 17 watched ids may
        /// show. Then, with triangulation chosen, the max side length value hides when its switch
        /// is off.
        /// </summary>
        [Fact]
        public void GriddingCustomFilterShowsTheSettingsOfTheChosenMethodOnly()
        {
            // The switch starts on. The last step turns it off to check that the value it governs
            // hides while the switch itself stays shown.
            var vm = new GridCreationViewModel { DefineMaxSideLength = true };
            // Ids are compared exactly and case-sensitively, so the "Id_" prefix of the units id
            // has to stay as it is written.
            string idw = "ID_Gridding_IdwMethodOptions", density = "ID_Gridding_DataDensityMethodOptions", side = "ID_GriddingIDW_DefineMaxSideLength",
                triangulation = "ID_Gridding_TriangulationMethodOptions", iterations = "ID_GriddingMinCurv_IterationCount", curvature = "ID_Gridding_MinimumCurvatureMethodOptions",
                stampType = "ID_GriddingStmp_StampingType", smoothing = "ID_GriddingStmp_StampSmoothingMethod", stamping = "ID_Gridding_StampingMethodOptions",
                natural = "ID_Gridding_NaturalNeighbourMethodOptions", nearest = "ID_Gridding_NearestNeighbourMethodOptions", distance = "ID_Gridding_MaxSearchDistance",
                separation = "ID_Gridding_DataPointSeparationMethodOptions", search = "ID_Gridding_IsEllipticalSearch", radius = "ID_Gridding_DistanceX",
                sectors = "ID_Gridding_ApplySectorSupport", units = "Id_Gridding_ParameterUnitType";
            // Shown(vm, ids) drops every id outside this list. Each expected set therefore names
            // only the watched ids that should show, and any watched id it leaves out must be
            // hidden.
            var ids = new[] { idw, density, side, triangulation, iterations, curvature, stampType, smoothing, stamping, natural, nearest, distance, separation, search, radius, sectors, units };
            // Stamping is the only method here without the units id. Nearest and natural neighbour
            // show a max search distance instead of the search shape and radius, and the sector
            // switch shows only for IDW.
            var expected = new Dictionary<GriddingMethod, string[]>
            {
                { GriddingMethod.InverseDistanceWeighted, new[] { idw, search, radius, sectors, units } },
                { GriddingMethod.DataDensity, new[] { density, search, radius, units } },
                { GriddingMethod.Triangulation, new[] { side, triangulation, units } },
                { GriddingMethod.MinimumCurvature, new[] { iterations, curvature, units } },
                { GriddingMethod.Stamping, new[] { stampType, smoothing, stamping } },
                { GriddingMethod.NearestNeighbour, new[] { nearest, distance, units } },
                { GriddingMethod.NaturalNeighbour, new[] { natural, distance, units } },
                { GriddingMethod.DataPointSeparation, new[] { separation, search, radius, units } }
            };

            foreach (var method in expected.Keys)
            {
                // The item is picked by matching its Value to the enum's byte value, so this loop
                // does not depend on the order of the items. The later lines set SelectedIndex
                // from the enum value, which picks the same item only if the items are listed in
                // enum order.
                vm.GriddingMethods.SelectedValue = vm.GriddingMethods.ItemSource.Single(m => m.Value == (byte)method);
                Assert.Equal(Sorted(expected[method]), Shown(vm, ids));
            }

            // Triangulation with DefineMaxSideLength off: the switch and the method's options stay
            // shown, but the max side length value is hidden.
            vm.GriddingMethods.SelectedIndex = (int)GriddingMethod.Triangulation;
            vm.DefineMaxSideLength = false;
            Assert.Equal(Sorted(side, triangulation), Shown(vm, side, triangulation, "ID_GriddingTri_MaxSideLength"));
        }

        /// <summary>
        /// Checks two things. The near, far and polygon ids of each method that clips follow that
        /// method's Clipping choice. The coincident point range of all eight methods follows their
        /// coincident point choice.
        /// </summary>
        [Fact]
        public void GriddingCustomFilterShowsTheClippingAndCoincidentPointSettingsOfTheirChoices()
        {
            var vm = new GridCreationViewModel();
            // The six methods that clip, each with the id prefix its clipping ids use and its
            // options object. The cast to GriddingClippedMethodOptionsVm lets one loop reach
            // Clipping on each of them.
            var clipped = new Dictionary<GriddingMethod, Tuple<string, GriddingClippedMethodOptionsVm>>
            {
                { GriddingMethod.InverseDistanceWeighted, Tuple.Create("GriddingIDW", (GriddingClippedMethodOptionsVm)vm.IdwMethodOptions) },
                { GriddingMethod.Triangulation, Tuple.Create("GriddingTriangulation", (GriddingClippedMethodOptionsVm)vm.TriangulationMethodOptions) },
                { GriddingMethod.MinimumCurvature, Tuple.Create("GriddingMinCurv", (GriddingClippedMethodOptionsVm)vm.MinimumCurvatureMethodOptions) },
                { GriddingMethod.NearestNeighbour, Tuple.Create("GriddingNearestNeighbour", (GriddingClippedMethodOptionsVm)vm.NearestlNeighbourMethodOptions) },
                { GriddingMethod.NaturalNeighbour, Tuple.Create("GriddingNaturalNeighbour", (GriddingClippedMethodOptionsVm)vm.NaturalNeighbourMethodOptions) },
                { GriddingMethod.DataPointSeparation, Tuple.Create("GriddingDataPointSeparation", (GriddingClippedMethodOptionsVm)vm.DataPointSeparationMethodOptions) }
            };
            vm.DefineMaxSideLength = true;
            foreach (var method in clipped)
            {
                vm.GriddingMethods.SelectedIndex = (int)method.Key;
                var prefix = method.Value.Item1;
                // Ids are built from the prefix. For example, "GriddingIDW" gives
                // "GriddingIDW_Near", "GriddingIDW_Far", "GriddingIDW_ClipPolygonRegion" and
                // "GriddingIDW_Clip_Action".
                string near = prefix + "_Near", far = prefix + "_Far", region = prefix + "_ClipPolygonRegion", action = prefix + "_Clip_Action";
                // Indexed by the Clipping choice set below. Index 0 shows none of the four ids, 1
                // shows near, 2 shows near and far, and 3 shows the polygon region and its action.
                var expected = new[] { new string[0], new[] { near }, new[] { near, far }, new[] { region, action } };
                for (var clipping = 0; clipping < expected.Length; clipping++)
                {
                    method.Value.Item2.Clipping.SelectedIndex = clipping;
                    Assert.Equal(Sorted(expected[clipping]), Shown(vm, near, far, region, action));
                }
            }

            // Data density and stamping have a coincident point choice but no clipping, so their
            // options are listed separately under the base options type.
            var options = new Dictionary<GriddingMethod, GriddingMethodOptionsVm>
            {
                { GriddingMethod.DataDensity, vm.DataDensityMethodOptions },
                { GriddingMethod.Stamping, vm.StampingMethodOptions }
            };
            // Eight methods in all. The method is selected before its choice is changed, because
            // the filter reads the coincident point options of the method currently chosen.
            foreach (var method in clipped.Keys.Concat(options.Keys))
            {
                vm.GriddingMethods.SelectedIndex = (int)method;
                var coincident = options.ContainsKey(method) ? options[method] : clipped[method].Item2;
                // Choice 0 hides the range and choice 1 shows it. The same id is used for every
                // method.
                coincident.CoincidentPointMethods.SelectedIndex = 0;
                Assert.DoesNotContain("ID_Gridding_CoincidentPointRange", Shown(vm));
                coincident.CoincidentPointMethods.SelectedIndex = 1;
                Assert.Contains("ID_Gridding_CoincidentPointRange", Shown(vm));
            }
        }

        /// <summary>
        /// Checks that option values appear only once the switch or model they depend on is set:
        /// IDW model, taper, sector support and search mode, the minimum curvature stamping method,
        /// natural neighbour Gaussian weighting, the data density field, and the parameter unit
        /// type.
        /// </summary>
        [Fact]
        public void GriddingCustomFilterShowsTheMethodSettingsThatTheirSwitchesAndModelsTurnOn()
        {
            var vm = new GridCreationViewModel();
            var idw = vm.IdwMethodOptions;
            string power = "ID_GriddingIDW_Power", nugget = "ID_GriddingIDW_Nugget", range = "ID_GriddingIDW_Range";
            // Which of power, nugget and range each IDW model shows. Inverse shows nugget and
            // range, ModifiedShepards shows range only, and Squared shows power and nugget. No
            // method is set first, so these checks run on the view model's initial method.
            var models = new Dictionary<GriddingIdwModel, string[]>
            {
                { GriddingIdwModel.Inverse, new[] { nugget, range } },
                { GriddingIdwModel.ModifiedShepards, new[] { range } },
                { GriddingIdwModel.Squared, new[] { power, nugget } }
            };
            foreach (var model in models)
            {
                idw.IdwModels.SelectedValue = idw.IdwModels.ItemSource.Single(m => m.Value == (byte)model.Key);
                Assert.Equal(Sorted(model.Value), Shown(vm, power, nugget, range));
            }

            // The three taper ids stay hidden until Tapper, named as it stands, is turned on. Then
            // all three show.
            var taper = new[] { "ID_GriddingIDW_TaperFrom", "ID_GriddingIDW_TaperTo", "ID_GriddingIDW_TaperBackground" };
            Assert.Empty(Shown(vm, taper));
            idw.Tapper = true;
            Assert.Equal(Sorted(taper), Shown(vm, taper));

            string sectorCount = "ID_Gridding_NoOfSectors", valid = "ID_Gridding_MinValidSectors", nearestPoints = "ID_Gridding_UseNearestPoints",
                minimum = "ID_Gridding_MinPointsPerSector", maximum = "ID_Gridding_MaxPointsPerSector", orientation = "ID_Gridding_SectorOrientation",
                radiusY = "ID_Gridding_DistanceY", angle = "ID_Gridding_SearchAngle";
            // None of the eight sector ids shows before ApplySectorSupport is on. With it on, five
            // show: count, min valid, use nearest, min per sector and orientation.
            var sectorIds = new[] { sectorCount, valid, nearestPoints, minimum, maximum, orientation, radiusY, angle };
            Assert.Empty(Shown(vm, sectorIds));
            vm.ApplySectorSupport = true;
            Assert.Equal(Sorted(sectorCount, valid, nearestPoints, minimum, orientation), Shown(vm, sectorIds));
            // Both changes are made before the next check, so it tests only their joint result.
            // The max per sector, the Y radius and the search angle appear, and the orientation
            // goes.
            vm.UseNearestPoints = true;
            vm.GriddingSearchModes.SelectedIndex = 1;
            Assert.Equal(Sorted(sectorCount, valid, nearestPoints, minimum, maximum, radiusY, angle), Shown(vm, sectorIds));

            // The minimum curvature range and radius ids carry no "ID_" prefix. Both appear once
            // the stamping method choice is 4. Length 2 confirms both.
            vm.GriddingMethods.SelectedIndex = (int)GriddingMethod.MinimumCurvature;
            Assert.Empty(Shown(vm, "GriddingMinCurv_Range", "GriddingMinCurv_Radius"));
            vm.MinimumCurvatureMethodOptions.StampingMethod.SelectedIndex = 4;
            Assert.Equal(2, Shown(vm, "GriddingMinCurv_Range", "GriddingMinCurv_Radius").Length);

            vm.GriddingMethods.SelectedIndex = (int)GriddingMethod.NaturalNeighbour;
            var natural = vm.NaturalNeighbourMethodOptions;
            // Neither Gaussian id shows until GaussianDistanceWeighted is on. Then only the auto
            // switch shows, so AutoGaussianRange is on at that point. Turning it off shows the
            // range value as well.
            Assert.Empty(Shown(vm, "ID_Gridding_AutoGaussianRange", "ID_Gridding_GaussianRange"));
            natural.GaussianDistanceWeighted = true;
            Assert.Equal(new[] { "ID_Gridding_AutoGaussianRange" }, Shown(vm, "ID_Gridding_AutoGaussianRange", "ID_Gridding_GaussianRange"));
            natural.AutoGaussianRange = false;
            Assert.Equal(2, Shown(vm, "ID_Gridding_AutoGaussianRange", "ID_Gridding_GaussianRange").Length);

            // With data density chosen, the option to use a field as the sample count needs an
            // input file first. An XYZ file of the four points is enough.
            vm.GriddingMethods.SelectedIndex = (int)GriddingMethod.DataDensity;
            Assert.DoesNotContain("ID_GriddingDD_UseFieldAsSampleCount", Shown(vm));
            vm.InputFileUpload.SelectedValue = Write(".xyz", Points);
            Assert.Contains("ID_GriddingDD_UseFieldAsSampleCount", Shown(vm));

            // The method is still data density, which shows the unit type. The unit code appears
            // only once the unit type choice moves off index 0.
            Assert.DoesNotContain("Id_Gridding_ParameterUnitCode", Shown(vm));
            vm.ParameterUnitTypes.SelectedIndex = 1;
            Assert.Contains("Id_Gridding_ParameterUnitCode", Shown(vm));
        }

        /// <summary>
        /// A fresh view model hides the grouping, clip bound and compression settings. A CSV input,
        /// clipping on and a .tif output bring them in. Adding files to the multi-file input then
        /// hides the single-input columns setting.
        /// </summary>
        [Fact]
        public void GriddingCustomFilterShowsTheInputGeometryAndOutputSettingsThatApply()
        {
            var vm = new GridCreationViewModel();
            Assert.DoesNotContain("ID_Gridding_Grouping", Shown(vm));
            Assert.DoesNotContain("ID_ClipDataBound", Shown(vm));
            Assert.DoesNotContain("ID_Compression", Shown(vm));

            // Four columns, two data rows. The field list checked below leaves out east and north,
            // so only depth and survey can be gridded.
            vm.InputFileUpload.SelectedValue = Write(".csv", "east,north,depth,survey\n1,2,3,4\n5,6,7,8\n");
            vm.ClipDataOption = true;
            vm.OutputFileUpload.SelectedValue = "depth.tif";

            var shown = Shown(vm);
            Assert.Contains("ID_Gridding_Columns", shown);
            Assert.Contains("ID_Gridding_Grouping", shown);
            Assert.Contains("ID_ClipDataBound", shown);
            Assert.Contains("ID_RasterBound_CellSize", shown);
            Assert.Contains("ID_Compression", shown);
            // "None" comes first and is followed by the remaining CSV columns in file order.
            Assert.Equal(new[] { "None", "depth", "survey" }, vm.GriddingGroupSelection.GriddingOutputFields.ItemSource);

            var files = new[] { Write(".xyz", Points) };
            // The view model raises RequestFileBrowser to ask for files, and this handler answers
            // by setting RequestedPaths. AddFilesCommand then puts those paths into the multi-file
            // input.
            vm.RequestFileBrowser += (s, e) => ((FileUIEventArgs)e).RequestedPaths = files;
            vm.MultiInputFileUpload.AddFilesCommand.Execute(null);
            Assert.DoesNotContain("ID_Gridding_Columns", Shown(vm));
        }

        /// <summary>
        /// GriddingOptionsFilter over the data conditioning switches, the clip region type and the
        /// LAS filter rules, including the LAS return rules.
        /// </summary>
        [Fact]
        public void GriddingOptionsFilterShowsTheConditioningClippingAndLasSettingsThatAreTurnedOn()
        {
            var vm = new GriddingOptionsVm();
            var filter = new GriddingOptionsFilter();
            // Does the same intersect and sort as Shown, but over the options view model and
            // GriddingOptionsFilter.
            Func<string[], string[]> shown = ids => ToolTestData.ShownIds(vm, filter).Intersect(ids).OrderBy(i => i).ToArray();
            var conditioning = new[] { "GriddingOptions_InValidRange", "GriddingOptions_AboveCapValue", "GriddingOptions_BelowCapValue", "GriddingOptions_BackGroundConversionValue", "ID_DataConditioningCollection" };
            // By default only the per-field conditioning selector shows, and none of the four
            // values.
            Assert.Equal(new[] { "ID_DataConditioningCollection" }, shown(conditioning));
            // With all four switches on and ApplyToAll on, the four values show and the per-field
            // selector is hidden.
            vm.IsInValidRangeSpecified = vm.IsAboveCapValueSpecified = vm.IsBelowCapValueSpecified = vm.IsBackGroundConversionSpecified = true;
            vm.ApplyToAll = true;
            Assert.Equal(Sorted(conditioning.Take(4).ToArray()), shown(conditioning));

            var clipping = new[] { "GriddingOptions_Clipping_ActionTypes", "GriddingOptions_Clipping_RectangleRegion", "GriddingOptions_Clipping_PolygonFile" };
            // Indexed by region type. Type 0 shows nothing, type 1 the action and rectangle, and
            // type 2 the action and polygon file.
            var expected = new[] { new string[0], new[] { clipping[0], clipping[1] }, new[] { clipping[0], clipping[2] } };
            for (var region = 0; region < expected.Length; region++)
            {
                vm.ClipRegionTypesVm.SelectedIndex = region;
                Assert.Equal(Sorted(expected[region]), shown(clipping));
            }

            string rule = "GriddingOptions_LasFilterRule_Id", flags = "GriddingOptions_Withheld_Id", classes = "GriddingOptions_ClassNumbersList_Id",
                returns = "GriddingOptions_LasReturnFilterRule_Id", intensity = "GriddingOptions_LasIntensityFilterRule_Id";
            var las = new[] { rule, flags, classes, returns, intensity };
            // A rule that would show ids still shows none while IsLASFilteringApplicable is off,
            // so that switch gates every LAS id.
            vm.LasFilterRule.SelectedIndex = 4;
            Assert.Empty(shown(las));
            vm.IsLASFilteringApplicable = true;
            // Indexed by rule value 0 to 7. Every value from 1 up adds the withheld flags. Value 2
            // adds returns and value 3 adds intensity. Values 4 and 5 add classes and returns, and
            // values 6 and 7 add classes and intensity.
            var rules = new[] { new[] { rule }, new[] { rule, flags }, new[] { rule, flags, returns }, new[] { rule, flags, intensity }, new[] { rule, flags, classes, returns }, new[] { rule, flags, classes, returns }, new[] { rule, flags, classes, intensity }, new[] { rule, flags, classes, intensity } };
            for (var value = 0; value < rules.Length; value++)
            {
                vm.LasFilterRule.SelectedIndex = value;
                Assert.Equal(Sorted(rules[value]), shown(las));
            }

            string numbers = "GriddingOptions_ReturnNumbersList_Id", count = "GriddingOptions_ReturnCount_Id", setCount = "GriddingOptions_ReturnSetCount_Id";
            // Rule 2 shows the return rule, so the return ids below can appear.
            vm.LasFilterRule.SelectedIndex = 2;
            // Indexed by return rule 0 to 8. Rules 1 and 2 show the numbers list, rules 5 and 6
            // the count, and rules 7 and 8 the count and set count. Rules 0, 3 and 4 show none of
            // these three ids.
            var returnRules = new[] { new string[0], new[] { numbers }, new[] { numbers }, new string[0], new string[0], new[] { count }, new[] { count }, new[] { count, setCount }, new[] { count, setCount } };
            for (var value = 0; value < returnRules.Length; value++)
            {
                vm.LasReturnFilterRule.SelectedIndex = value;
                Assert.Equal(Sorted(returnRules[value]), shown(new[] { numbers, count, setCount }));
            }
        }

        /// <summary>
        /// Each file type's group shows the projection and X/Y column settings it needs. MIF groups
        /// also depend on whether the file has a CoordSys line. A zip gives an ASCII group the sub
        /// file name setting.
        /// </summary>
        [Fact]
        public void GriddingPropertyFilterShowsTheColumnsAndProjectionThatAGroupOfFilesNeeds()
        {
            // A MIF header with a {0} slot for an optional CoordSys line. It declares two columns,
            // Depth and Name, and one point.
            var header = "Version 300\nDelimiter \",\"\n{0}Columns 2\n  Depth Float\n  Name Char(10)\nData\nPoint 10 20\n";
            var mappable = Write(".mif", string.Format(header, "CoordSys Earth Projection 1, 104\n"));
            var unplaced = Write(".mif", string.Format(header, string.Empty));
            // An empty .bil with a .hdr beside it declaring 2 rows, 2 columns and 3 bands. The
            // .hdr path is recorded before it is written so Dispose deletes it too, and
            // _files.Last() is that path.
            var raster = Write(".bil", string.Empty);
            _files.Add(Path.ChangeExtension(raster, ".hdr"));
            File.WriteAllText(_files.Last(), "NROWS 2\nNCOLS 2\nNBANDS 3\n");
            var table = Write(".csv", "east,north,depth\n1,2,3\n");
            var points = Write(".xyz", Points);
            var archive = Write(".zip", string.Empty);
            var vm = new GridCreationViewModel();
            // One file of each of four types. The MIF without a CoordSys line is not added; it is
            // checked through a GroupProperties built directly.
            vm.RequestFileBrowser += (s, e) => ((FileUIEventArgs)e).RequestedPaths = new[] { mappable, raster, table, points };
            vm.MultiInputFileUpload.AddFilesCommand.Execute(null);
            var groups = vm.MultiInputFileUpload.FileGroups;
            // Only the projection and X/Y column ids are compared. Every other id the property
            // filter shows is dropped.
            Func<object, string[]> shown = properties => ToolTestData.ShownIds(properties, new GriddingPropertyFilter())
                .Intersect(new[] { "ID_SelectedProjection", "ID_ProjectionSetting", "ID_MFGridding_X", "ID_MFGridding_Y" }).OrderBy(i => i).ToArray();
            var columnsAndProjection = Sorted("ID_MFGridding_X", "ID_MFGridding_Y", "ID_ProjectionSetting");

            // The MIF with a CoordSys line only needs its projection picked. Its fields to grid
            // are its declared columns.
            Assert.Equal(new[] { "ID_SelectedProjection" }, shown(groups[0].GroupProperty));
            Assert.Equal(new[] { "Depth", "Name" }, groups[0].GroupProperty.GriddingOutputFieldsSelectorVm.ItemSource);
            // Without a CoordSys line the same MIF also needs X and Y columns and a projection
            // setting.
            Assert.Equal(columnsAndProjection, shown(new GroupProperties(RasterInterpolationInputFileType.Mif, unplaced)));
            Assert.Equal(new[] { "ID_ProjectionSetting" }, shown(groups[1].GroupProperty));
            // NBANDS 3 in the .hdr gives the fields "Band 1" to "Band 3".
            Assert.Equal(new[] { "Band 1", "Band 2", "Band 3" }, groups[1].GroupProperty.GriddingOutputFieldsSelectorVm.ItemSource);
            Assert.Equal(columnsAndProjection, shown(groups[2].GroupProperty));
            Assert.Equal(new[] { "ID_ProjectionSetting" }, shown(groups[3].GroupProperty));
            // The sub file name shows for an ASCII group over a zip but not for the XYZ group.
            Assert.DoesNotContain("Gridding_SubFileName", ToolTestData.ShownIds(groups[3].GroupProperty, new GriddingPropertyFilter()));
            Assert.Contains("Gridding_SubFileName", ToolTestData.ShownIds(new AsciiGroupProperties(archive), new GriddingPropertyFilter()));
        }

        /// <summary>
        /// Adds files through the browser request, checks how they are grouped, edits a clone
        /// without touching the original, and checks that processing sends every file.
        /// </summary>
        [Fact]
        public void MultiFileInputGroupsFilesByTypeAndIsEditedOnACopy()
        {
            var vm = new GridCreationViewModel();
            var first = Write(".xyz", Points);
            var second = Write(".xyz", "5 5 9\n");
            var table = Write(".csv", "x,y,depth\n1,2,3\n");
            var requests = new List<FileUIEventArgs>();
            vm.RequestFileBrowser += (s, e) =>
            {
                var args = (FileUIEventArgs)e;
                requests.Add(args);
                // The browser answers with `first` twice and with a CSV even though only XYZ is
                // filtered for. The grouping below keeps `first` once and still takes the CSV.
                args.RequestedPaths = new[] { first, second, table, first };
            };
            // Selecting a file type before the request sets the browser's filter. Once files are
            // added, the selection is cleared.
            vm.MultiInputFileUpload.FileTypeToExtensionCollection.Single(t => t.FileType == RasterInterpolationInputFileType.XYZ).IsSelected = true;

            vm.MultiInputFileUpload.AddFilesCommand.Execute(null);

            Assert.True(requests[0].Multiselect);
            Assert.Equal("XYZ points (*.xyz)|*.xyz", requests[0].Filters);
            Assert.DoesNotContain(vm.MultiInputFileUpload.FileTypeToExtensionCollection, t => t.IsSelected);
            var groups = vm.MultiInputFileUpload.FileGroups;
            // Two groups: the two XYZ files in the order given, then the CSV. The repeated `first`
            // is dropped.
            Assert.Equal(new[] { new[] { first, second }, new[] { table } }, groups.Select(g => g.Files.Select(f => f.FilePath).ToArray()));
            Assert.True(vm.IsMultiFileInputGridding);

            var copy = vm.CloneMultiFileGriddingInputVm(vm.MultiInputFileUpload);
            // ToList takes a snapshot, because removing a file changes the collection being
            // passed. Emptying the CSV group removes that group from the copy.
            copy.FileGroups[1].RemoveFileFromGroupCommand.Execute(copy.FileGroups[1].Files.ToList());
            copy.FileGroups[0].RemoveFileFromGroupCommand.Execute(new[] { copy.FileGroups[0].Files[0] });
            Assert.Equal(new[] { new[] { second } }, copy.FileGroups.Select(g => g.Files.Select(f => f.FilePath).ToArray()));
            // The original keeps both groups and both XYZ files, so the clone holds its own groups
            // and file lists.
            Assert.Equal(2, groups.Count);
            Assert.Equal(2, groups[0].Files.Count);

            vm.ProcessCommand.Execute(null);
            // The engine receives all three files in group order, as one flat list.
            Assert.Equal(new[] { first, second, table }, RasterProcessing.LastRun.Settings["ID_Gridding_InputFiles"]);
        }

        /// <summary>
        /// The data conditioning entries track the fields chosen to grid, keeping existing entries
        /// and their band index. The options panel's apply-to-all then copies one field's settings
        /// onto the others.
        /// </summary>
        [Fact]
        public void DataConditioningFollowsTheFieldsToGridAndAppliesToAllOfThem()
        {
            var vm = new GridCreationViewModel();
            // Only depth starts out chosen, so a single conditioning entry keyed "depth" exists.
            vm.InputFileUpload.SelectedValue = Write(".csv", "east,north,depth,temperature\n1,2,3,4\n");
            var fields = vm.GriddingSelectedFields.GriddingOutputFields;
            Assert.Equal(new[] { "depth" }, vm.DataConditioningCollection.ItemSource.Select(i => i.Key));
            var depth = vm.DataConditioningCollection.ItemSource[0].Value;
            // Choosing temperature as well adds an entry for it. Depth's entry is kept as the same
            // object, and temperature gets band index 1, its position in the list.
            fields.SelectedItems = new ObservableCollection<string> { "depth", "temperature" };
            Assert.Equal(new[] { "depth", "temperature" }, vm.DataConditioningCollection.ItemSource.Select(i => i.Key));
            Assert.Same(depth, vm.DataConditioningCollection.ItemSource[0].Value);
            Assert.Equal(1, vm.DataConditioningCollection.ItemSource[1].Value.BandIndex);

            // As the options panel does: the tool's conditioning, the first field chosen; OK hands it back.
            var options = new GriddingOptionsVm(null);
            // The panel is given a list of the tool's entries, and index 0 is chosen. OptionsModel
            // is then depth's object itself, so edits made in the panel land on the tool's entry.
            options.DataConditioningCollection.SetValue(vm.DataConditioningCollection.ItemSource.ToList());
            options.DataConditioningCollection.SelectedIndex = 0;
            Assert.Same(depth, options.OptionsModel);
            options.IsInValidRangeSpecified = true;
            // One invalid value, -9999, and one invalid range, 100 to 200.
            options.InValidRange.InValidValueLines.Add(new InValidValueLine { InvalidValue = -9999 });
            options.InValidRange.InValidRangeLines.Add(new InValidRangeLine { LowerLimit = 100, UpperLimit = 200 });
            options.ApplyToAll = true;
            options.ApplySameOptionsToAllBands();

            // Temperature receives equal values in new line objects, not shared ones. Its band
            // index stays 1.
            var temperature = vm.DataConditioningCollection.ItemSource[1].Value;
            Assert.True(temperature.IsInValidRangeSpecified);
            Assert.Equal(new[] { -9999m }, temperature.InValidValueLines.Select(l => l.InvalidValue));
            Assert.Equal(new[] { 100m, 200m }, temperature.InValidRangeLines.SelectMany(l => new[] { l.LowerLimit, l.UpperLimit }));
            Assert.NotSame(depth.InValidRangeLines[0], temperature.InValidRangeLines[0]);
            Assert.Equal(1, temperature.BandIndex);
        }

        /// <summary>
        /// A single XYZ input sets the default field, cell size and bounds. A run with natural
        /// neighbour, clipping and cell size 5 then hands those values, the derived rows and
        /// columns, and the output to the engine.
        /// </summary>
        [Fact]
        public void ProcessHandsTheEngineThePointsMethodAndGeometry()
        {
            var vm = new GridCreationViewModel();
            var points = Write(".xyz", Points);
            vm.InputFileUpload.SelectedValue = points;

            // The points span 10 by 20 with 4 points: a mean spacing of sqrt(200 / 4).
            Assert.Equal(new[] { "Z" }, vm.GriddingSelectedFields.GriddingOutputFields.SelectedItems);
            // sqrt(50) is about 7.0710678, checked to 9 decimal places.
            Assert.Equal(Math.Sqrt(50), vm.GeometryMoreOptions.CellSize, 9);
            // The clip bound starts as the extent of the points: 0, 0 to 10, 20.
            Assert.Equal(new[] { 0.0, 0.0, 10.0, 20.0 }, new[] { vm.ClipDataBound.MinX, vm.ClipDataBound.MinY, vm.ClipDataBound.MaxX, vm.ClipDataBound.MaxY });

            vm.GriddingMethods.SelectedIndex = (int)GriddingMethod.NaturalNeighbour;
            vm.ClipDataOption = true;
            // A cell size of 5 over the 10 by 20 extent gives 10 / 5 = 2 columns and 20 / 5 = 4
            // rows, as checked below.
            vm.ClipDataBound.CellSize = 5;
            vm.OutputFileUpload.SelectedValue = "depth.tif";
            var messages = 0;
            // Counts message requests, so the check at the end asserts that the run raised none.
            vm.RequestMessageDisplay += (s, e) => messages++;

            vm.ProcessCommand.Execute(null);

            var run = RasterProcessing.LastRun;
            Assert.Equal("Gridding", run.Tool);
            Assert.Equal(GriddingMethod.NaturalNeighbour, run.Settings["ID_Gridding_Method"]);
            Assert.Equal(new[] { points }, run.Settings["ID_Gridding_InputFiles"]);
            // A single input still goes under ID_Gridding_InputFiles as a one-element array, and
            // not under the general input file key.
            Assert.False(run.Settings.ContainsKey(RasterProcessing.InputFileKey));
            Assert.Equal(new[] { "Z" }, run.Settings["ID_Gridding_Columns"]);
            Assert.Equal(true, run.Settings["ID_Gridding_ClipDataOption"]);
            // The setting is read as an object, so the expected value must be the same boxed type.
            // 5.0 matches a stored double, where 5 would not; the row and column counts are
            // compared as ints.
            Assert.Equal(5.0, run.Settings["ID_RasterBound_CellSize"]);
            Assert.Equal(2, run.Settings["ID_RasterBound_Columns"]);
            Assert.Equal(4, run.Settings["ID_RasterBound_Rows"]);
            Assert.Equal("depth.tif", run.Settings[RasterProcessing.OutputFileKey]);
            Assert.Equal(0, messages);
        }

        /// <summary>
        /// With IDW's clipping and coincident point choices set, the run's settings hold the
        /// selector objects themselves, read here through their selected values, along with the
        /// range as a double.
        /// </summary>
        [Fact]
        public void ProcessHandsTheEngineTheClippingAndCoincidentPointsOfTheChosenMethod()
        {
            var vm = new GridCreationViewModel();
            vm.InputFileUpload.SelectedValue = Write(".xyz", Points);
            vm.IdwMethodOptions.Clipping.SelectedIndex = 1;
            vm.IdwMethodOptions.CoincidentPointMethods.SelectedIndex = 2;
            vm.IdwMethodOptions.CoincidentPointRange = 3;

            vm.ProcessCommand.Execute(null);

            var settings = RasterProcessing.LastRun.Settings;
            Assert.Equal(1, ((KeyValueSelectorVm<string, int>)settings["ID_Gridding_Clipping"]).SelectedValue.Value);
            Assert.Equal(2, ((KeyValueSelectorVm<string, int>)settings["ID_Gridding_CoincidentPointMethods"]).SelectedValue.Value);
            Assert.Equal(3.0, settings["ID_Gridding_CoincidentPointRange"]);
        }

        [Fact]
        public void ASecondInputFileGivesTheBoundsItsPointsExtentAndCellSize()
        {
            // Choosing a second input replaces the first file's extent and cell size with the
            // second's, and clipping on puts them in the run.
            var vm = new GridCreationViewModel { ClipDataOption = true };
            vm.InputFileUpload.SelectedValue = Write(".xyz", Points);
            vm.InputFileUpload.SelectedValue = Write(".xyz", "100 100 1\n140 100 2\n100 110 3\n140 110 4\n");

            vm.ProcessCommand.Execute(null);

            // 40 by 10 with 4 points: a mean spacing of sqrt(400 / 4).
            var settings = RasterProcessing.LastRun.Settings;
            var ids = new[] { "ID_RasterBound_MinX", "ID_RasterBound_MinY", "ID_RasterBound_MaxX", "ID_RasterBound_MaxY", "ID_RasterBound_CellSize", "ID_RasterBound_Columns", "ID_RasterBound_Rows" };
            // Extent 100, 100 to 140, 110 with cell size 10 gives 40 / 10 = 4 columns and 10 / 10
            // = 1 row.
            Assert.Equal(new object[] { 100.0, 100.0, 140.0, 110.0, 10.0, 4, 1 }, ids.Select(id => settings[id]));
        }
    }
}
