// The raster calculator: the keyword groups it offers, which its expression editor's context
// builders answer from (the builders themselves take the WPF editor and do not load here), the
// user's inputs and variables among them, the rules its expression is checked by, its input and
// variable rows, and the run that hands the expression last validated and its inputs to the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TeltaTro.Engine;
using TeltaTro.RasterEngine.UI.ViewModels;
using Xunit;

namespace TeltaTro.RasterEngine.UI.Controls.Tests
{
    /// <summary>
    /// Each test gets a fresh instance, so every test writes and deletes its own grid file. The
    /// syntax provider's keyword groups are reached through static members and outlive the
    /// instance, so the constructor resets them before each test. This shared state is also why
    /// test classes must not run in parallel.
    /// </summary>
    public class CalculatorTests : IDisposable
    {
        /// <summary>
        /// The grid file is deleted again in Dispose.
        /// </summary>
        private readonly string _grid = ToolTestData.WriteGrid(ToolTestData.SmallGrid);

        public CalculatorTests()
        {
            // As Calculator and its ExpressionEditor do when they are made.
            RasterCalcSyntaxProvider.Reset();
            // Reset runs before the load so that the groups are built from the syntax XML alone,
            // with no inputs or variables left behind by an earlier test.
            RasterCalcSyntaxProvider.FromEmbededResourceFile("RasterCalculatorSyntaxProvider.xml");
        }

        /// <summary>
        /// xUnit calls Dispose after each test of an IDisposable test class, so each test's grid
        /// file is removed.
        /// </summary>
        public void Dispose()
        {
            File.Delete(_grid);
        }

        [Fact]
        public void TheCalculatorOffersItsKeywordsGroupedByCategory()
        {
            // The view model is made only so that its keyword lists can be read; the groups
            // themselves are checked on the static provider.
            var vm = new CalculatorViewModel();

            // The five categories must come in this order: Function, Operator, Expression, Input,
            // Variables.
            Assert.Equal(
                new[] { "Function", "Operator", "Expression", "Input", "Variables" },
                RasterCalcSyntaxProvider.KeywordGroups.Select(g => g.Category.ToString()));
            Assert.Contains("sqrt", vm.FunctionKeywords.Select(k => k.Name));
            Assert.Contains("and", vm.OperatorKeywords.Select(k => k.Name));
            var ndvi = vm.ExpressionKeywords.Single(k => k.Name == "NDVI");
            // An expression keyword names its inputs and its variables' defaults. NDVI takes NIR
            // and Red, and Rescale's High defaults to the text "255".
            Assert.Equal(new[] { "NIR", "Red" }, ndvi.Inputs.Keys);
            var rescale = vm.ExpressionKeywords.Single(k => k.Name == "Rescale");
            Assert.Equal("255", rescale.Variables["High"]);

            // The keys the editor asks its builders on must end the word before them.
            Assert.Superset(new HashSet<char> { '(', ')', '[', ']', ',', '=' }, new HashSet<char>(RasterCalcSyntaxProvider.SpecialChars));
        }

        [Fact]
        public void AFunctionNameLeadsToItsSignaturesAndAnUnknownWordToNothing()
        {
            // FnContextBuilder looks the word before '(' up in the function groups.
            var functions = RasterCalcSyntaxProvider.KeywordGroups.Single(g => g.Category == RasterCalcKeywordGroup.GroupCategory.Function).KeyWordsInGroup;
            RasterCalcKeyword round;
            // Functions are found by their exact name in the Function group's dictionary.
            Assert.True(functions.TryGetValue("round", out round));
            Assert.True(round.HasParameters);
            Assert.Equal("double", round.ReturnType);
            // Each parameter is a pair of type and name, and each list in ParameterListSet is one
            // overload. Round has two: (double x) and (double x, int digits).
            Assert.Equal(
                new[] { "double x", "double x, int digits" },
                round.ParameterListSet.Select(list => string.Join(", ", list.Select(p => p.Item1 + " " + p.Item2))));
            Assert.Equal("min(,)", functions["min"].Template);
            // The template is inserted whole, and the cursor is then moved back from its end. For
            // "min(,)" a count of 2 puts the cursor before ",)", just inside the bracket.
            Assert.Equal(2, functions["min"].CursorPosFromEnd);

            RasterCalcKeyword unknown;
            Assert.False(functions.TryGetValue("Input1", out unknown));
            // An input name is neither a function nor a known tag, so no signature is offered for
            // it.
            Assert.False(RasterCalcSyntaxProvider.IsKnownTag("Input1"));
        }

        [Fact]
        public void ProcessHandsTheValidatedExpressionAndItsInputsToTheEngine()
        {
            // The output file sits beside the grid and is deleted in the finally block, even when
            // an assertion fails.
            var output = Path.ChangeExtension(_grid, ".out.asc");
            try
            {
                var vm = new CalculatorViewModel { OutputPath = output };
                vm.Inputs.Add(new CalculatorInputGrid(vm, "NIR", _grid));
                vm.Variables.Add(new CalculatorVariableItem(vm, "Gain", "2"));
                // With inputs and variables set but no expression validated yet, processing stays
                // disabled.
                Assert.False(vm.ProcessCommand.CanExecute(null));

                vm.ValidateExpression("sqrt(NIR[0]) * Gain");
                vm.ProcessCommand.Execute(null);

                // LastRun is the record of the most recent tool run, held statically; it is read
                // straight after Execute.
                var run = RasterProcessing.LastRun;
                Assert.Equal("Calculator", run.Tool);
                Assert.Equal("sqrt(NIR[0]) * Gain", run.Settings["Expression"]);
                // Inputs and variables reach the engine as alias-to-value maps: the path for each
                // input, and the text for each variable.
                Assert.Equal(new Dictionary<string, string> { { "NIR", _grid } }, run.Settings["Inputs"]);
                Assert.Equal(new Dictionary<string, string> { { "Gain", "2" } }, run.Settings["Variables"]);
                // The input file key carries the path of the only input here.
                Assert.Equal(_grid, run.Settings[RasterProcessing.InputFileKey]);
                Assert.Equal(output, run.OutputFile);
                // No clip extent was set, so the key is left out altogether rather than set to
                // null.
                Assert.False(run.Settings.ContainsKey("ClipExtent"));
            }
            finally
            {
                File.Delete(output);
            }
        }

        [Fact]
        public void AnExpressionEditedAfterItsValidationRunsOnlyOnceValidatedAgain()
        {
            var vm = new CalculatorViewModel();
            vm.Inputs.Add(new CalculatorInputGrid(vm, "NIR", _grid));
            vm.ValidateExpression("NIR + 1");

            // As the expression editor hands over each edit.
            vm.ExpressionEdited("NIR + 1");
            // Handing over the same text that was validated keeps processing enabled.
            Assert.True(vm.ProcessCommand.CanExecute(null));
            vm.ExpressionEdited("NIR + 2");
            // Any other text disables processing until that text has been validated.
            Assert.False(vm.ProcessCommand.CanExecute(null));

            vm.ValidateExpression("NIR + 2");
            vm.ProcessCommand.Execute(null);
            Assert.Equal("NIR + 2", RasterProcessing.LastRun.Settings["Expression"]);
        }

        [Fact]
        public void TheUsersInputsAndVariablesAreOfferedUnderTheirCurrentNames()
        {
            var vm = new CalculatorViewModel();
            // Lists the keyword names offered under one category, read from the static groups at
            // the moment of the call.
            Func<RasterCalcKeywordGroup.GroupCategory, IEnumerable<string>> offered = category =>
                RasterCalcSyntaxProvider.KeywordGroups.Single(g => g.Category == category).KeyWordsInGroup.Keys;
            // The variable starts under a placeholder name with no value.
            var variable = new CalculatorVariableItem(vm, "Variable?", null);
            var input = new CalculatorInputGrid(vm, "NIR", _grid);

            vm.Variables.Add(variable);
            vm.Inputs.Add(input);
            // Renaming after the row is added replaces its keyword, so only "Gain" remains under
            // Variables and the placeholder is gone.
            variable.Alias = "Gain";

            Assert.Equal(new[] { "Gain" }, offered(RasterCalcKeywordGroup.GroupCategory.Variables));
            Assert.Equal(new[] { "NIR" }, offered(RasterCalcKeywordGroup.GroupCategory.Input));
            // An input keyword carries its grid path as Details.
            Assert.Equal(_grid, RasterCalcSyntaxProvider.KeywordGroups.Single(g => g.Category == RasterCalcKeywordGroup.GroupCategory.Input).KeyWordsInGroup["NIR"].Details);
        }

        [Fact]
        public void NewInputsSharingOneNameAreEachOfferedUnderTheNameTheyAreRenamedTo()
        {
            var vm = new CalculatorViewModel();
            var rows = new List<CalculatorInputGrid>();
            for (var i = 0; i < 3; i++)
            {
                // As Calculator's AddNewInputGridRow makes each new row.
                var row = new CalculatorInputGrid(vm);
                // BeginEdit and EndEdit bracket the rename as the row editor does; the name takes
                // effect as a keyword on EndEdit.
                row.BeginEdit();
                row.Alias = "Input?";
                row.EndEdit();
                vm.Inputs.Add(row);
                rows.Add(row);
            }

            Action<int, string> rename = (index, name) =>
            {
                // As the input grid edits a row's name.
                rows[index].BeginEdit();
                rows[index].Alias = name;
                rows[index].EndEdit();
            };
            // The names are sorted so that the comparison does not depend on dictionary order.
            Func<IEnumerable<string>> offered = () =>
                RasterCalcSyntaxProvider.KeywordGroups.Single(g => g.Category == RasterCalcKeywordGroup.GroupCategory.Input).KeyWordsInGroup.Keys.OrderBy(k => k);

            rename(0, "Nir");
            rename(1, "Swir");
            // Keyword names are unique keys, so all three rows first share one "Input?" key. That
            // key stays offered while the third row still holds it.
            Assert.Equal(new[] { "Input?", "Nir", "Swir" }, offered());
            rename(2, "Green");
            // Once the last row has been renamed, "Input?" is no longer offered.
            Assert.Equal(new[] { "Green", "Nir", "Swir" }, offered());
        }

        [Fact]
        public void AnExpressionIsKeptOnlyWhenEachWordIsKnownAndItsBracketsMatch()
        {
            var vm = new CalculatorViewModel();
            vm.Inputs.Add(new CalculatorInputGrid(vm, "Land", _grid));
            vm.Variables.Add(new CalculatorVariableItem(vm, "Limit", "3"));

            // This expression is valid. It contains a quoted string with a space, the word
            // operators and, not and ==, a known function with an indexed input, a number in
            // exponent form, and a variable.
            vm.ValidateExpression("if(Land == \"Mixed forest\" and not isnull(Land[0]), -1.5e2, max(Limit, 2))");
            Assert.False(vm.HasError);

            // An unknown word throws FormatException, with the word quoted in the message. It also
            // sets HasError and disables processing.
            var unknown = Assert.Throws<FormatException>(() => vm.ValidateExpression("Land + Water"));
            Assert.Contains("'Water'", unknown.Message);
            Assert.True(vm.HasError);
            Assert.False(vm.ProcessCommand.CanExecute(null));
            // The brackets here close out of order, the bracket on the next line is never closed,
            // the string after it is never closed, and the last expression holds only whitespace;
            // each of these throws.
            Assert.Throws<FormatException>(() => vm.ValidateExpression("abs(Land[0)]"));
            Assert.Throws<FormatException>(() => vm.ValidateExpression("abs(Land"));
            Assert.Throws<FormatException>(() => vm.ValidateExpression("Land == \"Forest"));
            Assert.Throws<FormatException>(() => vm.ValidateExpression(" \r\n"));
        }

        [Fact]
        public void RowsTellTheirRenamingAndTheFirstInputStandsInForARemovedPrimary()
        {
            var vm = new CalculatorViewModel();
            var renamings = new List<KeyValuePair<string, string>>();
            // Each renaming is reported as a pair of old name and new name.
            vm.InputVarNameChanged += (sender, e) => renamings.Add(e);
            var first = new CalculatorInputGrid(vm, "A", _grid);
            var second = new CalculatorInputGrid(vm, "B", _grid);
            var variable = new CalculatorVariableItem(vm);
            vm.Inputs.Add(first);
            vm.Inputs.Add(second);
            vm.Variables.Add(variable);

            // Naming the variable reports nothing; the list below holds only the input's two
            // renamings.
            variable.Alias = "V";
            second.BeginEdit();
            second.Alias = "C";
            second.CancelEdit();
            // CancelEdit puts the old alias back and reports that as a renaming of its own, from C
            // back to B.
            Assert.Equal(new[] { new KeyValuePair<string, string>("B", "C"), new KeyValuePair<string, string>("C", "B") }, renamings);
            Assert.Equal("B", second.Alias);

            vm.PrimaryGridIndex = 1;
            Assert.Same(second, vm.PrimaryInputGridItem);
            // When the primary input is removed, the first remaining input takes its place.
            Assert.True(vm.Inputs.Remove(second));
            Assert.Same(first, vm.PrimaryInputGridItem);
            Assert.True(vm.Variables.Remove(variable));
            Assert.Empty(vm.Variables);
        }
    }
}
