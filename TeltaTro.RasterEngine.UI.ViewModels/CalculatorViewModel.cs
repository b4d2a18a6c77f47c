/*
 * The raster calculator: an expression over input rasters (Inputs, each named by its alias) and
 * variables (Variables), written with the words of RasterCalcSyntaxProvider, whose functions,
 * operators and predefined expressions it offers (FunctionKeywords, OperatorKeywords,
 * ExpressionKeywords). The expression reaches it through ValidateExpression, which keeps it when
 * it is valid and throws a FormatException that says why when it is not; an edit (ExpressionEdited)
 * drops it until it is validated again. Until an expression is kept, HasError holds and
 * ProcessCommand is disabled. A run hands the expression, the inputs' paths, the variables' values
 * and the clip extent (when one is chosen) to the engine; the output takes its grid from the
 * primary input (the first one unless another is marked). The inputs' and variables' names are
 * tags of the syntax's Input and Variables groups, which the editor offers. Renaming an input or
 * variable renames its tag and raises InputVarNameChanged (old name, new name), so the editor
 * renames it in the expression.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Input;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels.CommonVM;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class CalculatorViewModel : ViewModelBase
    {
        private const string ExpressionError = "Expression";
        private string _expression;

        public CalculatorViewModel()
        {
            Inputs = new CalculatorRowCollection<CalculatorInputGrid>();
            Variables = new CalculatorRowCollection<CalculatorVariableItem>();
            OutputRasterFieldType = RasterFieldType.RealPixelField;
            FileSaveAsCommand = new RelayCommand(p => SaveAs(p as FileUIEventArgs ?? new FileUIEventArgs()));
            ClipExtentOptionsList = new KeyValueSelectorVm<string, int>();
            ClipExtentOptionsList.AddValue(new KeyValuePair<string, int>(Strings.Calculator_ClipExtent_None, 0));
            ClipExtentOptionsList.AddValue(new KeyValuePair<string, int>(Strings.Calculator_ClipExtent_RasterExtent, 1));
            ClipExtentOptionsList.AddValue(new KeyValuePair<string, int>(Strings.Calculator_ClipExtent_MapExtent, 2));
            ClipExtentOptionsList.SelectedIndex = 0;
            ClipExtentRegionDetails = new RectangleRegionVm();
            AddValidationError(ExpressionError, Strings.Calculator_EmptyExpression);
            Inputs.CollectionChanged += (sender, e) =>
            {
                foreach (var input in (e.NewItems ?? new CalculatorInputGrid[0]).Cast<CalculatorInputGrid>())
                {
                    RasterCalcSyntaxProvider.AddVariableTag(RasterCalcKeywordGroup.GroupCategory.Input, input.Alias, input.GridPath);
                }
            };
            Variables.CollectionChanged += (sender, e) =>
            {
                foreach (var variable in (e.NewItems ?? new CalculatorVariableItem[0]).Cast<CalculatorVariableItem>())
                {
                    RasterCalcSyntaxProvider.AddVariableTag(RasterCalcKeywordGroup.GroupCategory.Variables, variable.Alias, variable.Value);
                }
            };
        }

        public event EventHandler<KeyValuePair<string, string>> InputVarNameChanged;

        public CalculatorRowCollection<CalculatorInputGrid> Inputs { get; private set; }

        public CalculatorRowCollection<CalculatorVariableItem> Variables { get; private set; }

        public IEnumerable<RasterCalcKeyword> FunctionKeywords
        {
            get { return KeywordsOf(RasterCalcKeywordGroup.GroupCategory.Function); }
        }

        public IEnumerable<RasterCalcKeyword> OperatorKeywords
        {
            get { return KeywordsOf(RasterCalcKeywordGroup.GroupCategory.Operator); }
        }

        public IEnumerable<RasterCalcKeyword> ExpressionKeywords
        {
            get { return KeywordsOf(RasterCalcKeywordGroup.GroupCategory.Expression); }
        }

        /// <summary>The index of the primary input in Inputs; -1 unmarks them all.</summary>
        public int PrimaryGridIndex
        {
            get { return Inputs.IndexOf(PrimaryInputGridItem); }
            set
            {
                for (var i = 0; i < Inputs.Count; i++)
                {
                    Inputs[i].IsPrimary = i == value;
                }

                NotifyPropertyChanged();
                NotifyPropertyChanged("PrimaryInputGridItem");
            }
        }

        public CalculatorInputGrid PrimaryInputGridItem
        {
            get { return Inputs.FirstOrDefault(i => i.IsPrimary) ?? Inputs.FirstOrDefault(); }
        }

        public string OutputPath
        {
            get { return OutputFileUpload.SelectedValue; }
            set
            {
                OutputFileUpload.SelectedValue = value;
                NotifyPropertyChanged();
            }
        }

        public string DriverId
        {
            get { return OutputFileUpload.DriverId; }
            set { OutputFileUpload.DriverId = value; }
        }

        public RasterFieldType OutputRasterFieldType { get; set; }

        /// <summary>The field type (a RasterFieldType name) that the save dialog offers drivers for.</summary>
        public string DesiredOutputFieldType { get; set; }

        /// <summary>Asks for the output file with the FileUIEventArgs given, which it fills.</summary>
        public ICommand FileSaveAsCommand { get; private set; }

        public KeyValueSelectorVm<string, int> ClipExtentOptionsList { get; private set; }

        public RectangleRegionVm ClipExtentRegionDetails { get; private set; }

        protected override string ToolName
        {
            get { return "Calculator"; }
        }

        protected override string InputFile
        {
            get { return PrimaryInputGridItem == null ? null : PrimaryInputGridItem.GridPath; }
        }

        /// <summary>
        /// Keeps the expression when its brackets match and each of its words is a number, a class
        /// name in quotes, a word of the syntax, an input or a variable; else throws a
        /// FormatException that says why.
        /// </summary>
        public void ValidateExpression(string expression)
        {
            try
            {
                CheckExpression(expression);
            }
            catch (FormatException e)
            {
                _expression = null;
                AddValidationError(ExpressionError, e.Message);
                throw;
            }

            _expression = expression;
            RemoveValidationError(ExpressionError);
        }

        /// <summary>Drops the kept expression when the editor's text is no longer it.</summary>
        public void ExpressionEdited(string expression)
        {
            if (_expression != null && expression != _expression)
            {
                _expression = null;
                AddValidationError(ExpressionError, Strings.Calculator_ExpressionNotValidated);
            }
        }

        internal void OnInputVarNameChanged(string oldName, string newName)
        {
            RasterCalcSyntaxProvider.RenameVariableTag(oldName, newName);
            // New rows share one name, which the rename took from the groups: each row bearing
            // the old or the new name has its name in its group again.
            foreach (var input in Inputs.Where(i => i.Alias == oldName || i.Alias == newName))
            {
                RasterCalcSyntaxProvider.AddVariableTag(RasterCalcKeywordGroup.GroupCategory.Input, input.Alias, input.GridPath);
            }

            foreach (var variable in Variables.Where(v => v.Alias == oldName || v.Alias == newName))
            {
                RasterCalcSyntaxProvider.AddVariableTag(RasterCalcKeywordGroup.GroupCategory.Variables, variable.Alias, variable.Value);
            }

            var handler = InputVarNameChanged;
            if (handler != null)
            {
                handler(this, new KeyValuePair<string, string>(oldName, newName));
            }
        }

        protected override void AddSettings(IDictionary<string, object> settings)
        {
            settings["Expression"] = _expression;
            var inputs = new Dictionary<string, string>();
            foreach (var input in Inputs)
            {
                inputs[input.Alias] = input.GridPath;
            }

            var variables = new Dictionary<string, string>();
            foreach (var variable in Variables)
            {
                variables[variable.Alias] = variable.Value;
            }

            settings["Inputs"] = inputs;
            settings["Variables"] = variables;
            settings["OutputFieldType"] = OutputRasterFieldType;
            if (ClipExtentOptionsList.SelectedValue.Value != 0)
            {
                var region = ClipExtentRegionDetails;
                settings["ClipExtent"] = new[] { region.MinX, region.MinY, region.MaxX, region.MaxY };
            }
        }

        private static List<RasterCalcKeyword> KeywordsOf(RasterCalcKeywordGroup.GroupCategory category)
        {
            return RasterCalcSyntaxProvider.KeywordGroups.Where(g => g.Category == category).SelectMany(g => g.KeyWordsInGroup.Values).ToList();
        }

        private void SaveAs(FileUIEventArgs args)
        {
            args.RasterFieldType = DesiredOutputFieldType;
            OutputFileUpload.BrowseCommand.Execute(args);
            NotifyPropertyChanged("OutputPath");
        }

        private void CheckExpression(string expression)
        {
            if (string.IsNullOrWhiteSpace(expression))
            {
                throw new FormatException(Strings.Calculator_EmptyExpression);
            }

            var brackets = new Stack<char>();
            var word = new StringBuilder();
            for (var i = 0; i <= expression.Length; i++)
            {
                var c = i < expression.Length ? expression[i] : ' ';
                if (c == '"' && word.Length == 0)
                {
                    var end = expression.IndexOf('"', i + 1);
                    if (end < 0)
                    {
                        throw new FormatException(string.Format(Strings.Calculator_UnknownWord, expression.Substring(i)));
                    }

                    i = end;
                    continue;
                }

                if (!char.IsWhiteSpace(c) && !RasterCalcSyntaxProvider.SpecialChars.Contains(c))
                {
                    word.Append(c);
                    continue;
                }

                CheckWord(word.ToString());
                word.Clear();
                if (c == '(' || c == '[')
                {
                    brackets.Push(c == '(' ? ')' : ']');
                }
                else if ((c == ')' || c == ']') && (brackets.Count == 0 || brackets.Pop() != c))
                {
                    throw new FormatException(Strings.Calculator_UnbalancedBrackets);
                }
            }

            if (brackets.Count > 0)
            {
                throw new FormatException(Strings.Calculator_UnbalancedBrackets);
            }
        }

        private void CheckWord(string word)
        {
            double number;
            if (word.Length == 0
                || double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out number)
                || RasterCalcSyntaxProvider.IsKnownTag(word)
                || Inputs.Any(i => i.Alias == word)
                || Variables.Any(v => v.Alias == word))
            {
                return;
            }

            throw new FormatException(string.Format(Strings.Calculator_UnknownWord, word));
        }
    }
}
