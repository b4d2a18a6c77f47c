// The expression editor: a rich text box that colours the words it knows, keeps its own undo
// history (colouring is no edit), and shows the intellisense lists that its context builders give
// for the key just typed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace TeltaTro.RasterEngine.UI.SyntaxEditorControl
{
    /// <summary>
    /// Keeps a rich text box's content as plain-text snapshots for undo and redo, recolours known
    /// words after each change, and opens a popup of autocomplete entries and signatures for keys
    /// that have context builders. The preview key and text-input handlers record which character
    /// was typed. The TextChanged handler then uses it to decide whether the change extends the
    /// current undo step and which builders to ask. Rewrites made by the class itself (colouring,
    /// undo, redo) set _updating so that their own change events are ignored. _listStart marks
    /// where the popup opened, so filtering and insertion work on the text typed since then.
    /// </summary>
    public class RichSyntaxEditor : UserControl
    {
        private readonly RichTextBox _textBox = new RichTextBox();
        /// <summary>
        /// The separators split words for colouring, mark where the contextual word begins, and end
        /// an undo step when one is typed.
        /// </summary>
        private readonly List<char> _wordSeperationChars = new List<char> { ' ', '\t', '\r', '\n' };
        /// <summary>
        /// Keyed by the word itself; the tuple repeats the word with its colour and description,
        /// and a later AddSyntaxWord for the same word replaces the entry.
        /// </summary>
        private readonly Dictionary<string, Tuple<string, Color, string>> _syntaxWords = new Dictionary<string, Tuple<string, Color, string>>();
        private readonly Dictionary<char, List<IContextBuilder>> _intellisenseContextBuilders = new Dictionary<char, List<IContextBuilder>>();
        /// <summary>
        /// Lists from builders whose BuildAlways is false, kept until InvalidateSyntax. The key is
        /// the builder alone, so a builder registered under two keys reuses the lists it built for
        /// whichever key came first.
        /// </summary>
        private readonly Dictionary<IContextBuilder, IntellisenseContext> _builtContexts = new Dictionary<IContextBuilder, IntellisenseContext>();
        /// <summary>
        /// Whole-text snapshots; Undo and Redo move _text between the two stacks and restore the
        /// popped snapshot.
        /// </summary>
        private readonly Stack<string> _undoStack = new Stack<string>();
        private readonly Stack<string> _redoStack = new Stack<string>();
        private readonly Popup _popup = new Popup();
        private readonly ListBox _autoCompleteList = new ListBox();
        private readonly TextBlock _parameterText = new TextBlock();
        private readonly TextBlock _descriptionText = new TextBlock();
        /// <summary>
        /// The text as last seen by TextChanged or SetText; a change event whose text still equals
        /// it, such as a formatting-only change, adds no undo step.
        /// </summary>
        private string _text;
        /// <summary>
        /// True when the next edit must start a new undo step; it starts true so that the first
        /// typed letter saves the starting text.
        /// </summary>
        private bool _undoUnitLocked = true;
        private bool _updating;
        /// <summary>
        /// Set by the preview handlers and consumed by the next TextChanged; null means the change
        /// came from no single typed character, as with a paste, Backspace or Delete.
        /// </summary>
        private char? _typedChar;
        /// <summary>
        /// Where the popup opened; text typed after it is what FilterAutoCompleteList matches and
        /// InsertSelectedItem replaces.
        /// </summary>
        private TextPointer _listStart;

        public RichSyntaxEditor()
        {
            // The box's own undo is off because this class keeps its snapshots itself, so
            // colouring never becomes an undo step.
            _textBox.IsUndoEnabled = false;
            _textBox.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            _textBox.PreviewTextInput += TextBox_PreviewTextInput;
            _textBox.PreviewKeyDown += TextBox_PreviewKeyDown;
            _textBox.TextChanged += TextBox_TextChanged;
            _text = _textBox.Text();

            _autoCompleteList.DisplayMemberPath = "DisplayName";
            _autoCompleteList.MaxHeight = 200;
            _autoCompleteList.SelectionChanged += delegate
            {
                var item = _autoCompleteList.SelectedItem as AutoCompleteItem;
                _descriptionText.Text = item != null ? item.Description : string.Empty;
            };
            _autoCompleteList.MouseDoubleClick += delegate { InsertSelectedItem(); };

            var popupPanel = new StackPanel();
            popupPanel.Children.Add(_parameterText);
            popupPanel.Children.Add(_autoCompleteList);
            popupPanel.Children.Add(_descriptionText);
            _popup.Child = new Border
            {
                Background = SystemColors.WindowBrush,
                BorderBrush = SystemColors.ActiveBorderBrush,
                BorderThickness = new Thickness(1),
                Padding = new Thickness(2),
                Child = popupPanel
            };
            _popup.PlacementTarget = _textBox;
            _popup.Placement = PlacementMode.Relative;
            // The popup closes by itself when the user clicks outside it.
            _popup.StaysOpen = false;

            var root = new Grid();
            root.Children.Add(_textBox);
            root.Children.Add(_popup);
            Content = root;
        }

        public RichTextBox TextBox
        {
            get { return _textBox; }
        }

        /// <summary>
        /// The characters between words; white space is one from the start.
        /// </summary>
        public List<char> WordSeperationChars
        {
            get { return _wordSeperationChars; }
        }

        /// <summary>
        /// The builders asked in turn, by the key typed, for the intellisense lists.
        /// </summary>
        public Dictionary<char, List<IContextBuilder>> IntellisenseContextBuilders
        {
            get { return _intellisenseContextBuilders; }
        }

        /// <summary>
        /// Makes the word known: it is drawn in the colour, and the description stays with it.
        /// </summary>
        public void AddSyntaxWord(string word, Color color, string description)
        {
            // A null word is ignored; the text is not recoloured until InvalidateSyntax or the
            // next text change.
            if (word != null)
                _syntaxWords[word] = Tuple.Create(word, color, description);
        }

        public void RemoveSyntaxWord(string word)
        {
            if (word != null)
                _syntaxWords.Remove(word);
        }

        /// <summary>
        /// The word, its colour and its description, or null for a word that is not known.
        /// </summary>
        public Tuple<string, Color, string> FindSyntaxWord(string word)
        {
            Tuple<string, Color, string> syntaxWord;
            return word != null && _syntaxWords.TryGetValue(word, out syntaxWord) ? syntaxWord : null;
        }

        /// <summary>
        /// Colours the whole text again and rebuilds the lists kept from builders that do not
        /// build always, after the known words have changed.
        /// </summary>
        public void InvalidateSyntax()
        {
            // Emptying the cache makes each builder that does not build always build again on its
            // next key.
            _builtContexts.Clear();
            Colorize();
        }

        /// <summary>
        /// Replaces each whole occurrence of a word, as one undo step.
        /// </summary>
        public void ReplaceWord(string oldWord, string newWord)
        {
            // Grouping the edits raises one TextChanged with no typed character, so all
            // replacements make one undo step.
            _textBox.BeginChange();
            foreach (var paragraph in _textBox.Document.Blocks.OfType<Paragraph>().ToList())
            {
                string text = new TextRange(paragraph.ContentStart, paragraph.ContentEnd).Text;
                // Replacing from the last word back keeps the offsets of the earlier words valid
                // while lengths change; only whole tokens equal to oldWord match, so "sin" inside
                // "asin" is kept.
                foreach (var word in Words(text).Reverse())
                {
                    if (text.Substring(word.Item1, word.Item2) == oldWord)
                        WordRange(paragraph, word).Text = newWord;
                }
            }
            _textBox.EndChange();
        }

        /// <summary>
        /// Closes the current undo step, so that later typing is undone apart from it.
        /// </summary>
        public void LockUndoUnit()
        {
            _undoUnitLocked = true;
        }

        public bool CanUndo()
        {
            return _undoStack.Count > 0;
        }

        public bool CanRedo()
        {
            return _redoStack.Count > 0;
        }

        public void Undo()
        {
            if (_undoStack.Count == 0)
                return;
            // The current text goes to the redo stack before the snapshot is restored; SetText
            // then locks the undo unit.
            _redoStack.Push(_text);
            SetText(_undoStack.Pop());
        }

        public void Redo()
        {
            if (_redoStack.Count == 0)
                return;
            _undoStack.Push(_text);
            SetText(_redoStack.Pop());
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Text))
                _typedChar = e.Text[e.Text.Length - 1];
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (_popup.IsOpen)
            {
                switch (e.Key)
                {
                    case Key.Down:
                    case Key.Up:
                        // Arrow keys move the selection within the list's bounds and are handled,
                        // so the caret does not move while the popup is open.
                        int index = _autoCompleteList.SelectedIndex + (e.Key == Key.Down ? 1 : -1);
                        if (index >= 0 && index < _autoCompleteList.Items.Count)
                        {
                            _autoCompleteList.SelectedIndex = index;
                            _autoCompleteList.ScrollIntoView(_autoCompleteList.SelectedItem);
                        }
                        e.Handled = true;
                        return;
                    case Key.Enter:
                    case Key.Tab:
                        if (_autoCompleteList.SelectedItem != null)
                        {
                            InsertSelectedItem();
                            e.Handled = true;
                            return;
                        }
                        // With nothing selected, Enter or Tab falls through and is typed as usual.
                        break;
                    case Key.Escape:
                        _popup.IsOpen = false;
                        e.Handled = true;
                        return;
                }
            }
            // A new paragraph comes as a key, not as text input.
            if (e.Key == Key.Enter)
                _typedChar = '\r';
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Changes made by Colorize and SetText come back here and are skipped.
            if (_updating)
                return;
            char? typedChar = _typedChar;
            _typedChar = null;

            string text = _textBox.Text();
            if (text != _text)
            {
                // Letters typed one after another make one undo step; any other change is a step of its own.
                bool typingWord = typedChar.HasValue && !_wordSeperationChars.Contains(typedChar.Value);
                if (_undoUnitLocked || !typingWord)
                    _undoStack.Push(_text);
                _undoUnitLocked = !typingWord;
                // Any new edit drops the redo history.
                _redoStack.Clear();
                _text = text;
            }

            // Filtering runs before ShowIntellisense, so a key that has builders replaces the
            // filtered list with a fresh one.
            Colorize();
            if (_popup.IsOpen)
                FilterAutoCompleteList();
            if (typedChar.HasValue)
                ShowIntellisense(typedChar.Value);
        }

        private void SetText(string text)
        {
            _popup.IsOpen = false;
            // _updating hides the rebuild from TextChanged, so restoring a snapshot adds no undo
            // step.
            _updating = true;
            _textBox.Document.Blocks.Clear();
            // Example: "a\r\nb\r\n" splits into "a", "b" and "", and only the two non-empty lines
            // become paragraphs, as a trailing empty piece is dropped.
            var lines = text.Split(new[] { "\r\n" }, StringSplitOptions.None);
            for (int i = 0; i < lines.Length; i++)
            {
                if (i < lines.Length - 1 || lines[i].Length > 0)
                    _textBox.Document.Blocks.Add(new Paragraph(new Run(lines[i])));
            }
            _textBox.CaretPosition = _textBox.Document.ContentEnd;
            // _text is read back from the rebuilt box, so the next TextChanged compares against
            // what the box reports.
            _text = _textBox.Text();
            _undoUnitLocked = true;
            _updating = false;
            Colorize();
        }

        private void Colorize()
        {
            _updating = true;
            _textBox.BeginChange();
            foreach (var paragraph in _textBox.Document.Blocks.OfType<Paragraph>().ToList())
            {
                var paragraphRange = new TextRange(paragraph.ContentStart, paragraph.ContentEnd);
                string text = paragraphRange.Text;
                // Each paragraph is first reset to the box's foreground, so a word that is no
                // longer known loses its colour.
                paragraphRange.ApplyPropertyValue(TextElement.ForegroundProperty, _textBox.Foreground);
                foreach (var word in Words(text))
                {
                    Tuple<string, Color, string> syntaxWord;
                    if (_syntaxWords.TryGetValue(text.Substring(word.Item1, word.Item2), out syntaxWord))
                        WordRange(paragraph, word).ApplyPropertyValue(TextElement.ForegroundProperty, new SolidColorBrush(syntaxWord.Item2));
                }
            }
            _textBox.EndChange();
            _updating = false;
        }

        /// <summary>
        /// Start and length of each word of the text, and of each separator that is not white space.
        /// </summary>
        private IEnumerable<Tuple<int, int>> Words(string text)
        {
            int start = 0;
            // The loop runs one step past the end to yield the last word. Example: with '+' added
            // to the separators, "a+b c" gives (0,1), (1,1), (2,1) and (4,1); the space is skipped
            // as white space.
            for (int i = 0; i <= text.Length; i++)
            {
                if (i < text.Length && !_wordSeperationChars.Contains(text[i]))
                    continue;
                if (i > start)
                    yield return Tuple.Create(start, i - start);
                if (i < text.Length && !char.IsWhiteSpace(text[i]))
                    yield return Tuple.Create(i, 1);
                start = i + 1;
            }
        }

        private static TextRange WordRange(Paragraph paragraph, Tuple<int, int> word)
        {
            return new TextRange(PointerAt(paragraph, word.Item1), PointerAt(paragraph, word.Item1 + word.Item2));
        }

        private static TextPointer PointerAt(Paragraph paragraph, int offset)
        {
            // Character offsets are counted only over text runs, since colouring splits a
            // paragraph into several Runs whose element boundaries are also positions. An offset
            // equal to a run's length stays at the end of that run; an offset past all text gives
            // ContentEnd.
            var pointer = paragraph.ContentStart;
            while (pointer != null && pointer.CompareTo(paragraph.ContentEnd) < 0)
            {
                if (pointer.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.Text)
                {
                    int length = pointer.GetTextRunLength(LogicalDirection.Forward);
                    if (offset <= length)
                        return pointer.GetPositionAtOffset(offset);
                    offset -= length;
                }
                pointer = pointer.GetNextContextPosition(LogicalDirection.Forward);
            }
            return paragraph.ContentEnd;
        }

        /// <summary>
        /// The word before the key just typed, white space between them skipped.
        /// </summary>
        private string ContextualWord(char key)
        {
            // Example: with key '(' and "x + sin (" before the caret, trimming gives "x + sin",
            // and the backward scan stops at the space, giving "sin".
            string text = new TextRange(_textBox.Document.ContentStart, _textBox.CaretPosition).Text.TrimEnd(key).TrimEnd();
            int start = text.Length;
            while (start > 0 && !_wordSeperationChars.Contains(text[start - 1]))
                start--;
            return text.Substring(start);
        }

        private void ShowIntellisense(char key)
        {
            List<IContextBuilder> builders;
            // Keys without registered builders show nothing and leave an open popup as it is.
            if (!_intellisenseContextBuilders.TryGetValue(key, out builders))
                return;

            var context = new IntellisenseContext
            {
                InteractionKeyChar = key,
                ContextualWord = ContextualWord(key),
                InteractionMode = IntellisenseInteractionMode.Typing
            };
            foreach (var builder in builders)
            {
                // Builders that build always fill the shared context directly; the others fill a
                // cached context once, and its lists are copied in on each key.
                if (builder.BuildAlways)
                {
                    builder.BuildContext(this, context);
                    continue;
                }
                IntellisenseContext builtContext;
                if (!_builtContexts.TryGetValue(builder, out builtContext))
                {
                    builtContext = new IntellisenseContext
                    {
                        InteractionKeyChar = key,
                        ContextualWord = context.ContextualWord,
                        InteractionMode = context.InteractionMode
                    };
                    builder.BuildContext(this, builtContext);
                    _builtContexts[builder] = builtContext;
                }
                context.AutoCompleteItems.AddRange(builtContext.AutoCompleteItems);
                context.ParameterListItems.AddRange(builtContext.ParameterListItems);
            }

            _autoCompleteList.ItemsSource = context.AutoCompleteItems;
            // The first entry is selected, so Enter or Tab inserts it straight away.
            _autoCompleteList.SelectedIndex = 0;
            _autoCompleteList.Visibility = context.AutoCompleteItems.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            _parameterText.Text = string.Join(Environment.NewLine, context.ParameterListItems.Select(Signature));
            _parameterText.Visibility = context.ParameterListItems.Count > 0 ? Visibility.Visible : Visibility.Collapsed;

            // The position has backward gravity, so text typed after it stays after it, and the
            // range from it to the caret is the text typed since the popup opened.
            _listStart = _textBox.CaretPosition.GetPositionAtOffset(0, LogicalDirection.Backward);
            Rect caret = _textBox.CaretPosition.GetCharacterRect(LogicalDirection.Forward);
            _popup.HorizontalOffset = caret.Left;
            _popup.VerticalOffset = caret.Bottom;
            // The popup opens only when some builder gave entries or signatures.
            _popup.IsOpen = context.AutoCompleteItems.Count > 0 || context.ParameterListItems.Count > 0;
        }

        private static string Signature(ParameterListItem item)
        {
            // Example: return type "double", name "pow", brackets '(' and ')', parameters "x" and
            // "y" give "double pow(x, y)"; with no return type, Trim leaves "pow(x, y)".
            string signature = (item.ReturnType + " " + item.MethodName).Trim() + item.ParamatersOpeningChar
                + string.Join(", ", item.Parameters) + item.ParamatersClosingChar;
            return string.IsNullOrEmpty(item.Description) ? signature : signature + "  " + item.Description;
        }

        /// <summary>
        /// Keeps in the list the entries that begin with what was typed since it opened; closes it
        /// once a separator is typed or the caret goes back before it.
        /// </summary>
        private void FilterAutoCompleteList()
        {
            // Backspacing past the start of the list, or a lost start, closes it.
            if (_listStart == null || _listStart.CompareTo(_textBox.CaretPosition) > 0)
            {
                _popup.IsOpen = false;
                return;
            }
            string typed = new TextRange(_listStart, _textBox.CaretPosition).Text;
            if (typed.Any(c => _wordSeperationChars.Contains(c)))
            {
                _popup.IsOpen = false;
                return;
            }
            // Example: typed "co" keeps entries whose name or template begins with "Co" or "co";
            // the match ignores case.
            _autoCompleteList.Items.Filter = entry =>
            {
                var item = (AutoCompleteItem)entry;
                return (item.DisplayName ?? string.Empty).StartsWith(typed, StringComparison.OrdinalIgnoreCase)
                    || (item.Template ?? string.Empty).StartsWith(typed, StringComparison.OrdinalIgnoreCase);
            };
            if (_autoCompleteList.SelectedIndex < 0)
                _autoCompleteList.SelectedIndex = 0;
        }

        /// <summary>
        /// Puts the selected entry's template in place of what was typed since the list opened,
        /// with the caret the entry's cursor position back from its end.
        /// </summary>
        private void InsertSelectedItem()
        {
            var item = _autoCompleteList.SelectedItem as AutoCompleteItem;
            _popup.IsOpen = false;
            if (item == null)
                return;

            _textBox.BeginChange();
            // The text typed since the list opened is removed first, so the template replaces it.
            if (_listStart != null && _listStart.CompareTo(_textBox.CaretPosition) < 0)
                new TextRange(_listStart, _textBox.CaretPosition).Text = string.Empty;
            // The pointer has forward gravity, so after the insertion it lies just after the
            // template.
            var caret = _textBox.CaretPosition.GetPositionAtOffset(0, LogicalDirection.Forward);
            caret.InsertTextInRun(item.Template ?? string.Empty);
            // Steps back CursorPosition insertion positions; example: template "sin()" with cursor
            // position 1 leaves the caret between the brackets.
            for (int i = 0; i < item.CursorPosition; i++)
            {
                var previous = caret.GetNextInsertionPosition(LogicalDirection.Backward);
                if (previous == null)
                    break;
                caret = previous;
            }
            _textBox.CaretPosition = caret;
            _textBox.EndChange();
            // Locking makes the next typing a separate undo step from the inserted template.
            LockUndoUnit();
        }
    }
}
