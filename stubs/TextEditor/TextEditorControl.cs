// Stand-in for the ICSharpCode.TextEditor component, which NuGet does not serve here. Written from
// the plug-in's own calls: a RichTextBox holds the document, keywords of the chosen highlighting
// mode are coloured, and every typed character goes to TextArea.KeyEventHandler first.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ICSharpCode.TextEditor.Document;

namespace ICSharpCode.TextEditor
{
    /// <summary>Returns true when the character was handled and must not be inserted.</summary>
    public delegate bool KeyEventHandler(char ch);

    /// <summary>
    /// EnableFolding and the display settings down to IndentStyle are only stored in this stub and
    /// change nothing, unlike the real control, which draws folds, the icon bar, markers and rulers
    /// and indents typed lines by them.
    /// </summary>
    public class TextEditorControl : UserControl
    {
        private readonly TextArea textArea;

        public TextEditorControl()
        {
            textArea = new TextArea(this) { Dock = DockStyle.Fill };
            ActiveTextAreaControl = new TextAreaControl(textArea);
            Document = new TextDocument(textArea);
            Controls.Add(textArea);
        }

        public TextAreaControl ActiveTextAreaControl { get; private set; }
        public TextDocument Document { get; private set; }
        public string FileName { get; set; }
        public bool EnableFolding { get; set; }
        public bool IsIconBarVisible { get; set; }
        public bool ShowEOLMarkers { get; set; }
        public bool ShowInvalidLines { get; set; }
        public bool ShowSpaces { get; set; }
        public bool ShowTabs { get; set; }
        public bool ShowVRuler { get; set; }
        public LineViewerStyle LineViewerStyle { get; set; }
        public IndentStyle IndentStyle { get; set; }

        public bool IsReadOnly
        {
            get { return textArea.ReadOnly; }
            set { textArea.ReadOnly = value; }
        }

        public override string Text
        {
            get { return textArea.Text; }
            set
            {
                // Coloured once, here, rather than again by the change event.
                textArea.BeginUpdate();
                textArea.Text = TextDocument.Normalize(value);
                textArea.EndUpdate();
                textArea.Highlight(0, textArea.TextLength);
            }
        }

        public void LoadFile(string path)
        {
            Text = File.ReadAllText(path);
            FileName = path;
        }

        public void SaveFile(string path)
        {
            File.WriteAllText(path, Text);
            FileName = path;
        }

        /// <summary>Colouring of inserted text waits until the matching EndUpdate.</summary>
        public void BeginUpdate()
        {
            textArea.BeginUpdate();
        }

        public void EndUpdate()
        {
            textArea.EndUpdate();
        }

        public void SetHighlighting(string name)
        {
            textArea.Highlighting = HighlightingManager.Manager.FindHighlighter(name);
            textArea.Highlight(0, textArea.TextLength);
        }

        internal void RaiseKeyDown(KeyEventArgs e)
        {
            OnKeyDown(e);
        }
    }

    public class TextAreaControl
    {
        internal TextAreaControl(TextArea textArea)
        {
            TextArea = textArea;
            Caret = new Caret(textArea);
            SelectionManager = new SelectionManager(textArea);
        }

        public TextArea TextArea { get; private set; }
        public Caret Caret { get; private set; }
        public SelectionManager SelectionManager { get; private set; }

        public void ScrollToCaret()
        {
            TextArea.ScrollToCaret();
        }
    }

    /// <summary>
    /// The editing surface; lines end in "\n" only, so offsets match Text. Mono's SelectionLength
    /// counts each line end twice, so the length of a selection is that of SelectedText.
    /// </summary>
    public class TextArea : RichTextBox
    {
        private readonly TextEditorControl owner;
        private int updateLevel;
        private int pendingStart = -1;
        private bool colouring;
        private int lastLength;

        internal TextArea(TextEditorControl owner)
        {
            this.owner = owner;
            AcceptsTab = true;
            WordWrap = false;
            DetectUrls = false;
            HideSelection = false;
            BackColor = SystemColors.Window;
            Font = new Font(FontFamily.GenericMonospace, 10F);
        }

        public event KeyEventHandler KeyEventHandler;

        internal DefaultHighlightingStrategy Highlighting { get; set; }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            owner.RaiseKeyDown(e);

            // Windows types Ctrl+Space as a space; Mono's X11 driver types NUL, and not every time, so its key counts.
            if (e.KeyData == (Keys.Control | Keys.Space))
            {
                RaiseKeyEvent(' ');
                e.Handled = true;
            }

            if (!e.Handled)
            {
                base.OnKeyDown(e);
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (e.KeyChar == '\0' || RaiseKeyEvent(e.KeyChar))
            {
                e.Handled = true;
                return;
            }

            // A Ctrl chord (Ctrl+Space and the like) is a command, not text; AltGr sends Ctrl+Alt.
            if ((ModifierKeys & (Keys.Control | Keys.Alt)) == Keys.Control || ReadOnly)
            {
                e.Handled = true;
                return;
            }

            base.OnKeyPress(e);
        }

        private bool RaiseKeyEvent(char ch)
        {
            if (KeyEventHandler != null)
            {
                foreach (KeyEventHandler handler in KeyEventHandler.GetInvocationList())
                {
                    if (handler(ch))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            int delta = TextLength - lastLength;
            lastLength = TextLength;
            if (!colouring && updateLevel == 0)
            {
                // A typed character recolours its line; a paste or a cut recolours everything.
                int start = Math.Abs(delta) == 1 ? Math.Max(0, SelectionStart - 1) : 0;
                Highlight(start, Math.Abs(delta) == 1 ? SelectionStart : TextLength);
            }
        }

        internal void Insert(int offset, string text)
        {
            Select(offset, 0);
            SelectedText = text;
            if (updateLevel > 0)
            {
                pendingStart = pendingStart < 0 ? offset : Math.Min(pendingStart, offset);
            }
            else
            {
                Highlight(offset, offset + text.Length);
            }
        }

        internal void BeginUpdate()
        {
            updateLevel++;
        }

        internal void EndUpdate()
        {
            if (--updateLevel == 0 && pendingStart >= 0)
            {
                Highlight(pendingStart, TextLength);
                pendingStart = -1;
            }
        }

        /// <summary>Colours the keywords on the lines between the two offsets.</summary>
        internal void Highlight(int start, int end)
        {
            if (Highlighting == null || colouring)
            {
                return;
            }

            string text = Text;
            start = text.LastIndexOf('\n', Math.Max(0, Math.Min(start, text.Length) - 1)) + 1;
            int lineEnd = text.IndexOf('\n', Math.Min(end, text.Length));
            end = lineEnd < 0 ? text.Length : lineEnd;
            if (end <= start)
            {
                return;
            }

            int selectionStart = SelectionStart, selectionLength = SelectedText.Length;
            colouring = true;
            try
            {
                Select(start, end - start);
                SelectionColor = ForeColor;
                foreach (var word in Highlighting.Words(text, start, end))
                {
                    Select(word.Offset, word.Length);
                    SelectionColor = word.Color;
                }

                Select(selectionStart, selectionLength);
            }
            finally
            {
                colouring = false;
            }
        }
    }

    /// <summary>The caret as (column, line), both counted from 0.</summary>
    public class Caret
    {
        private readonly TextArea textArea;

        internal Caret(TextArea textArea)
        {
            this.textArea = textArea;
        }

        public Point Position
        {
            get { return TextDocument.PositionOf(textArea.Text, textArea.SelectionStart); }
            set
            {
                // A text box keeps its caret on the selection, so a selection stays as it is.
                if (textArea.SelectionLength == 0)
                {
                    // While text is selected, setting Position does nothing in this stub, unlike
                    // the real caret, which moves to the given place regardless.
                    textArea.Select(TextDocument.OffsetOf(textArea.Text, value), 0);
                }
            }
        }

        public int Line
        {
            get { return Position.Y; }
            set { Position = new Point(0, value); }
        }
    }

    public class SelectionManager
    {
        private readonly TextArea textArea;

        internal SelectionManager(TextArea textArea)
        {
            this.textArea = textArea;
        }

        public bool HasSomethingSelected
        {
            get { return textArea.SelectionLength > 0; }
        }

        public string SelectedText
        {
            get { return textArea.SelectedText; }
        }

        public Point StartPosition
        {
            get { return TextDocument.PositionOf(textArea.Text, textArea.SelectionStart); }
        }

        public Point EndPosition
        {
            get { return TextDocument.PositionOf(textArea.Text, textArea.SelectionStart + textArea.SelectedText.Length); }
        }

        public void SetSelection(Point startPosition, Point endPosition)
        {
            string text = textArea.Text;
            int start = TextDocument.OffsetOf(text, startPosition);
            textArea.Select(start, TextDocument.OffsetOf(text, endPosition) - start);
        }
    }
}
