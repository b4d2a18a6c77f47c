/*
 * Shows the raster calculator's expression text in a syntax-highlighting editor and keeps the
 * editor's highlighted words in step with the CalculatorViewModel set as DataContext. The
 * constructor loads keywords, separator characters and intellisense triggers from
 * RasterCalcSyntaxProvider. Binding a view model hooks its Inputs and Variables collections, whose
 * rows become highlighted aliases carrying their grid path or value as details. Collection and row
 * events add, remove or re-add those words and then invalidate highlighting, while each edit and
 * each Validate click hands the trimmed text back to the view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.SyntaxEditorControl;
using System.Windows.Media;
using System.Windows.Input;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Interaction logic for ExpressionEditor.xaml
    /// </summary>
    public partial class ExpressionEditor : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Colors given to input and variable aliases added later; both are reset to black and then
        /// taken from the keyword groups each time a view model is bound.
        /// </summary>
        private Color _inputColor = Colors.Black;
        private Color _variablesColor = Colors.Black;
        // The rows as they stood after the last change; a reset (Clear) names no old rows.
        private List<CalculatorInputGrid> _inputItems = new List<CalculatorInputGrid>();
        /// <summary>
        /// Same role as _inputItems, for the variable rows.
        /// </summary>
        private List<CalculatorVariableItem> _variableItems = new List<CalculatorVariableItem>();

        #region Methods

        public ExpressionEditor()
        {
            this.InitializeComponent();

            // Reset runs before the resource file is read, so the keyword groups and separators
            // used below come only from that file.
            RasterCalcSyntaxProvider.Reset();
            RasterCalcSyntaxProvider.FromEmbededResourceFile("RasterCalculatorSyntaxProvider.xml");

            // Starts the editor with an empty document rather than any content declared in markup.
            this.RichSyntaxEditor.TextBox.Document.Blocks.Clear();

            // Separator characters decide where one word ends, and so which text runs can match a
            // syntax word.
            this.RichSyntaxEditor.WordSeperationChars.AddRange(RasterCalcSyntaxProvider.SpecialChars);

            // Every keyword of every group is registered in its group's color, with the keyword's
            // details attached.
            foreach (var group in RasterCalcSyntaxProvider.KeywordGroups)
            {
                var color = group.Color;
                foreach (RasterCalcKeyword calcKeyword in group.KeyWordsInGroup.Values)
                {
                    this.RichSyntaxEditor.AddSyntaxWord(calcKeyword.Name, color, calcKeyword.Details);
                }
            }

            // The view model is not known yet; hooking happens once DataContext is set.
            this.DataContextChanged += ExpressionEditor_DataContextChanged;
            // Each edit reaches the view model in the form ValidateButton_OnClick hands it over.
            this.RichSyntaxEditor.TextBox.TextChanged += delegate
            {
                // Edits made while no CalculatorViewModel is bound are not reported anywhere.
                var vm = this.DataContext as CalculatorViewModel;
                if (vm != null)
                    vm.ExpressionEdited(this.RichSyntaxEditor.TextBox.Text().TrimEnd('\r', '\n'));
            };

            // One DefaultContextBuilder instance serves all whitespace and comma triggers, so
            // those characters share one context source.
            var defaultContextBuilder = new DefaultContextBuilder();
            this.RichSyntaxEditor.IntellisenseContextBuilders.Add('\f', new List<IContextBuilder> { defaultContextBuilder });
            this.RichSyntaxEditor.IntellisenseContextBuilders.Add('\v', new List<IContextBuilder> { defaultContextBuilder });
            this.RichSyntaxEditor.IntellisenseContextBuilders.Add((char)0x0085, new List<IContextBuilder> { defaultContextBuilder });
            this.RichSyntaxEditor.IntellisenseContextBuilders.Add('\t', new List<IContextBuilder> { defaultContextBuilder });
            this.RichSyntaxEditor.IntellisenseContextBuilders.Add('\r', new List<IContextBuilder> { defaultContextBuilder });
            this.RichSyntaxEditor.IntellisenseContextBuilders.Add('\n', new List<IContextBuilder> { defaultContextBuilder });
            this.RichSyntaxEditor.IntellisenseContextBuilders.Add(' ', new List<IContextBuilder> { defaultContextBuilder });
            this.RichSyntaxEditor.IntellisenseContextBuilders.Add(',', new List<IContextBuilder> { defaultContextBuilder });

            // An opening parenthesis offers the default context plus function context, in that
            // order; '=' and '[' each use only their own builder.
            this.RichSyntaxEditor.IntellisenseContextBuilders.Add('(', new List<IContextBuilder> { defaultContextBuilder, new FnContextBuilder() });
            this.RichSyntaxEditor.IntellisenseContextBuilders.Add('=', new List<IContextBuilder> { new ClassifiedContextBuilder() });
            this.RichSyntaxEditor.IntellisenseContextBuilders.Add('[', new List<IContextBuilder> { new BandContextBuilder() });
        }

        /// <summary>
        /// Runs when DataContext changes: unhooks the previous view model, then hooks the new one
        /// and snapshots its rows.
        /// </summary>
        private void ExpressionEditor_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            CalculatorViewModel oldVm = e.OldValue as CalculatorViewModel;
            // The old view model's handlers go first, so it no longer drives this editor even if
            // the new DataContext is not a CalculatorViewModel.
            if (oldVm != null)
            {
                oldVm.InputVarNameChanged -= viewModel_InputVarNameChanged;
                oldVm.Inputs.CollectionChanged -= Inputs_CollectionChanged;
                oldVm.Variables.CollectionChanged -= Variables_CollectionChanged;
            }

            if (!(this.DataContext is CalculatorViewModel))
                return;

            CalculatorViewModel vm = this.DataContext as CalculatorViewModel;

            // Removing before adding leaves at most one subscription from this editor, even if the
            // same view model is hooked twice.
            vm.InputVarNameChanged -= viewModel_InputVarNameChanged;
            vm.InputVarNameChanged += viewModel_InputVarNameChanged;

            _inputColor = Colors.Black;
            _variablesColor = Colors.Black;
            // The loop does not stop at a match, so if several groups share a category the last
            // one's color wins; black stays if none matches.
            foreach (var group in RasterCalcSyntaxProvider.KeywordGroups)
            {
                if (group.Category == RasterCalcKeywordGroup.GroupCategory.Input)
                    _inputColor = group.Color;
                if (group.Category == RasterCalcKeywordGroup.GroupCategory.Variables)
                    _variablesColor = group.Color;
            }

            // populate from viewmodel as well
            _inputItems = vm.Inputs.ToList();
            // The snapshot taken just above is what a later Reset walks to unhook and remove
            // words.
            vm.Inputs.CollectionChanged -= Inputs_CollectionChanged;
            vm.Inputs.CollectionChanged += Inputs_CollectionChanged;
            _variableItems = vm.Variables.ToList();
            vm.Variables.CollectionChanged -= Variables_CollectionChanged;
            vm.Variables.CollectionChanged += Variables_CollectionChanged;
        }

        /// <summary>
        /// Mirrors changes to vm.Inputs into the editor: added rows become highlighted words,
        /// removed rows lose them, and Reset rebuilds from the current list.
        /// </summary>
        private void Inputs_CollectionChanged(object o, NotifyCollectionChangedEventArgs args)
        {
            CalculatorViewModel vm = this.DataContext as CalculatorViewModel;
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (args.NewItems != null)
                    {
                        // Each new row is watched so later property changes can refresh its word
                        // and details.
                        foreach (CalculatorInputGrid item in args.NewItems)
                        {
                            item.PropertyChanged += Inputs_PropertyChanged;
                            this.RichSyntaxEditor.AddSyntaxWord(item.Alias, _inputColor, item.GridPath);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (args.OldItems != null)
                    {
                        foreach (CalculatorInputGrid item in args.OldItems)
                        {
                            item.PropertyChanged -= Inputs_PropertyChanged;

                            // PrimaryGridIndex fix for Radio Group Binding 
                            if (vm.Inputs.Contains(vm.PrimaryInputGridItem))
                            {
                                vm.PrimaryGridIndex = vm.Inputs.IndexOf(vm.PrimaryInputGridItem);
                            }
                            else
                            {
                                vm.PrimaryGridIndex = -1; // this will clear all the radio buttons.
                            }
                            this.RichSyntaxEditor.RemoveSyntaxWord(item.Alias);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Reset does not report the rows that left, so the earlier snapshot supplies
                    // them.
                    foreach (CalculatorInputGrid item in _inputItems)
                    {
                        item.PropertyChanged -= Inputs_PropertyChanged;
                        this.RichSyntaxEditor.RemoveSyntaxWord(item.Alias);
                    }
                    foreach (CalculatorInputGrid item in vm.Inputs)
                    {
                        item.PropertyChanged += Inputs_PropertyChanged;
                        this.RichSyntaxEditor.AddSyntaxWord(item.Alias, _inputColor, item.GridPath);
                    }
                    break;
            }
            // Runs for every action, Replace and Move included, even though the switch handles
            // only Add, Remove and Reset.
            RichSyntaxEditor.InvalidateSyntax();
            // Refreshing the snapshot after each change keeps the next Reset aware of exactly the
            // rows present now.
            _inputItems = vm.Inputs.ToList();
        }

        /// <summary>
        /// Same flow as Inputs_CollectionChanged for vm.Variables, with each row's Value as the
        /// word's details and no primary-index bookkeeping.
        /// </summary>
        private void Variables_CollectionChanged(object o, NotifyCollectionChangedEventArgs args)
        {
            CalculatorViewModel vm = this.DataContext as CalculatorViewModel;
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (args.NewItems != null)
                    {
                        foreach (CalculatorVariableItem item in args.NewItems)
                        {
                            item.PropertyChanged += Variables_PropertyChanged;
                            this.RichSyntaxEditor.AddSyntaxWord(item.Alias, _variablesColor, item.Value);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (args.OldItems != null)
                    {
                        foreach (CalculatorVariableItem item in args.OldItems)
                        {
                            item.PropertyChanged -= Variables_PropertyChanged;
                            this.RichSyntaxEditor.RemoveSyntaxWord(item.Alias);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    foreach (CalculatorVariableItem item in _variableItems)
                    {
                        item.PropertyChanged -= Variables_PropertyChanged;
                        this.RichSyntaxEditor.RemoveSyntaxWord(item.Alias);
                    }
                    foreach (CalculatorVariableItem item in vm.Variables)
                    {
                        item.PropertyChanged += Variables_PropertyChanged;
                        this.RichSyntaxEditor.AddSyntaxWord(item.Alias, _variablesColor, item.Value);
                    }
                    break;
            }
            RichSyntaxEditor.InvalidateSyntax();
            _variableItems = vm.Variables.ToList();
        }

        /// <summary>
        /// The view model sends the old name as Key and the new name as Value; the editor replaces
        /// that word in the text.
        /// </summary>
        private void viewModel_InputVarNameChanged(object sender, KeyValuePair<string, string> e)
        {
            RichSyntaxEditor.ReplaceWord(e.Key, e.Value);
        }

        /// <summary>
        /// On any property change of a variable row, the row's word is removed and added again so
        /// its details show the current Value.
        /// </summary>
        private void Variables_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CalculatorVariableItem item = sender as CalculatorVariableItem;
            if (item != null)
            {
                Color color = Colors.Black;
                Tuple<string, Color, string> syntaxWord = this.RichSyntaxEditor.FindSyntaxWord(item.Alias);
                if (syntaxWord != null)
                {
                    // Keeping the color of the existing word preserves it across the re-add.
                    color = syntaxWord.Item2;
                    this.RichSyntaxEditor.RemoveSyntaxWord(item.Alias);
                }
                else
                {
                    // Unlike the bind-time lookup, this stops at the first Variables group; black
                    // stays if there is none.
                    foreach (var group in RasterCalcSyntaxProvider.KeywordGroups)
                    {
                        if (group.Category == RasterCalcKeywordGroup.GroupCategory.Variables)
                        {
                            color = group.Color;
                            break;
                        }
                    }
                }
                // A "PreviosAlias" change only removes the word under the current alias and adds
                // nothing back.
                if (e.PropertyName != "PreviosAlias")
                    this.RichSyntaxEditor.AddSyntaxWord(item.Alias, color, item.Value);

                RichSyntaxEditor.InvalidateSyntax();
            }
        }

        /// <summary>
        /// Same refresh as Variables_PropertyChanged for input rows, with GridPath as details and
        /// the Input group's color as fallback.
        /// </summary>
        void Inputs_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CalculatorInputGrid item = sender as CalculatorInputGrid;
            if (item != null)
            {
                Color color = Colors.Black;
                Tuple<string, Color, string> syntaxWord = this.RichSyntaxEditor.FindSyntaxWord(item.Alias);
                if (syntaxWord != null)
                {
                    color = syntaxWord.Item2;
                    this.RichSyntaxEditor.RemoveSyntaxWord(item.Alias);
                }
                else
                {
                    foreach (var group in RasterCalcSyntaxProvider.KeywordGroups)
                    {
                        if (group.Category == RasterCalcKeywordGroup.GroupCategory.Input)
                        {
                            color = group.Color;
                            break;
                        }
                    }
                }
                if (e.PropertyName != "PreviosAlias")
                    this.RichSyntaxEditor.AddSyntaxWord(item.Alias, color, item.GridPath);

                RichSyntaxEditor.InvalidateSyntax();
            }
        }

        /// <summary>
        /// Inserts text at the caret, replacing any selection, as a single undoable step.
        /// </summary>
        public void InsertText(string text)
        {
            // Null or empty text changes nothing, not even focus.
            if (string.IsNullOrEmpty(text))
                return;

            // Grouping the clear and the insert between BeginChange and EndChange lets them count
            // as one edit.
            this.RichSyntaxEditor.TextBox.BeginChange();
            this.RichSyntaxEditor.TextBox.Selection.Text = string.Empty;
            this.RichSyntaxEditor.TextBox.CaretPosition.InsertTextInRun(text);
            this.RichSyntaxEditor.TextBox.EndChange();
            // Locking the undo unit after EndChange keeps later typing from merging with this
            // insertion when undone.
            this.RichSyntaxEditor.LockUndoUnit();

            // Focus returns to the text box so typing can go on after an insert from elsewhere.
            System.Windows.Input.Keyboard.Focus(RichSyntaxEditor.TextBox);
        }

        private void RTB_Clear_OnClick(object sender, RoutedEventArgs e)
        {
            // Removes all blocks, leaving the document as empty as after construction.
            this.RichSyntaxEditor.TextBox.Document.Blocks.Clear();
        }

        public System.Windows.Documents.FlowDocument Document
        {
            // Returns the editor's live document, so changes made through it show in the editor.
            get { return this.RichSyntaxEditor.TextBox.Document; }
        }

        private void Undo_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Without an editor the command reports that it cannot run rather than failing.
            e.CanExecute = this.RichSyntaxEditor != null ? this.RichSyntaxEditor.CanUndo() : false;
        }

        private void Undo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (this.RichSyntaxEditor != null)
                this.RichSyntaxEditor.Undo();
        }

        private void Redo_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.RichSyntaxEditor != null ? this.RichSyntaxEditor.CanRedo() : false;
        }

        private void Redo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (this.RichSyntaxEditor != null)
                this.RichSyntaxEditor.Redo();
        }

        /// <summary>
        /// Validates only when a view model is bound and the text is non-empty; otherwise the
        /// status box is left as it was.
        /// </summary>
        private void ValidateButton_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataContext is CalculatorViewModel && !this.RichSyntaxEditor.TextBox.IsEmpty())
                {
                    CalculatorViewModel vm = this.DataContext as CalculatorViewModel;
                    string expr = this.RichSyntaxEditor.TextBox.Text();
                    var trimEnd = new char[] { '\r', '\n' };
                    // Trailing CR and LF are trimmed, as the TextChanged handler does, so a final
                    // line break does not count as part of the expression.
                    vm.ValidateExpression(expr.TrimEnd(trimEnd));

                    // The success styling is reached only when ValidateExpression returns without
                    // throwing.
                    validationStatusBox.Background = new SolidColorBrush(Colors.Azure);
                    validationStatusBox.BorderBrush = new SolidColorBrush(Colors.DarkGreen);
                    validationStatusText.Foreground = new SolidColorBrush(Colors.Green);
                    validationStatusText.Text = Strings.ValidationOK;
                }
            }
            catch (Exception ex)
            {
                // Any exception counts as a validation failure, and its message is appended to the
                // failure text.
                validationStatusBox.Background = new SolidColorBrush(Colors.FloralWhite);
                validationStatusBox.BorderBrush = new SolidColorBrush(Colors.Maroon);
                validationStatusText.Foreground = new SolidColorBrush(Colors.Red);
                validationStatusText.Text = Strings.ValidationFailed + ex.Message;
            }
        }

        /// <summary>
        /// Lets callers in the same assembly rerun highlighting when words change outside these
        /// event handlers.
        /// </summary>
        internal void Invalidate()
        {
            this.RichSyntaxEditor.InvalidateSyntax();
        }

        #endregion
    }
}
