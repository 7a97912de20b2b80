// Stand-in for ICSharpCode.TextEditor.Gui.CompletionWindow (the editor component is not served by
// NuGet here): a list of the provider's items at the caret that narrows on typed letters and
// inserts the chosen one over the word being typed.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ICSharpCode.TextEditor.Gui.CompletionWindow
{
    public interface ICompletionData
    {
        string Text { get; }
        string Description { get; }
        int ImageIndex { get; }
    }

    public interface ICompletionDataProvider
    {
        ImageList ImageList { get; }

        ICompletionData[] GenerateCompletionData(string fileName, TextArea textArea, char charTyped);
    }

    public class DefaultCompletionData : ICompletionData
    {
        public DefaultCompletionData(string text, string description, int imageIndex)
        {
            Text = text;
            Description = description;
            ImageIndex = imageIndex;
        }

        public string Text { get; private set; }
        public string Description { get; private set; }
        public int ImageIndex { get; private set; }
    }

    public class CodeCompletionWindow : Form
    {
        private readonly TextArea textArea;
        private readonly ICompletionData[] data;
        private readonly ImageList images;
        private readonly ListBox list = new ListBox();
        private readonly int wordStart;

        private CodeCompletionWindow(TextArea textArea, ICompletionData[] data, ImageList images)
        {
            this.textArea = textArea;
            this.data = data.OrderBy(d => d.Text, StringComparer.OrdinalIgnoreCase).ToArray();
            this.images = images;

            // The word already typed before the caret is part of what the choice replaces.
            string text = textArea.Text;
            wordStart = textArea.SelectionStart;
            while (wordStart > 0 && (char.IsLetterOrDigit(text[wordStart - 1]) || text[wordStart - 1] == '_'))
            {
                wordStart--;
            }

            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Size = new Size(260, 160);
            list.Dock = DockStyle.Fill;
            list.DrawMode = DrawMode.OwnerDrawFixed;
            list.ItemHeight = 18;
            list.DrawItem += OnDrawItem;
            list.DoubleClick += (s, e) => InsertSelected();
            Controls.Add(list);
            textArea.KeyDown += OnTextAreaKeyDown;
            Filter();
        }

        public static CodeCompletionWindow ShowCompletionWindow(Form parent, TextEditorControl control, string fileName, ICompletionDataProvider completionDataProvider, char firstChar)
        {
            TextArea textArea = control.ActiveTextAreaControl.TextArea;
            ICompletionData[] data = completionDataProvider.GenerateCompletionData(fileName, textArea, firstChar);
            if (data == null || data.Length == 0)
            {
                return null;
            }

            var window = new CodeCompletionWindow(textArea, data, completionDataProvider.ImageList);
            Point caret = textArea.GetPositionFromCharIndex(textArea.SelectionStart);
            window.Location = textArea.PointToScreen(new Point(caret.X, caret.Y + textArea.Font.Height));
            window.Show(parent);
            textArea.Focus();
            window.BringToFront();
            return window;
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        /// <summary>The shown items: those that start with the word typed so far.</summary>
        public ListBox.ObjectCollection Items
        {
            get { return list.Items; }
        }

        /// <summary>Returns true when the key was used here and must not reach the text.</summary>
        public bool ProcessKeyEvent(char ch)
        {
            if (char.IsLetterOrDigit(ch) || ch == '_')
            {
                BeginInvoke(new Action(Filter));
                return false;
            }

            if (ch == '\r' || ch == '\n' || ch == '\t')
            {
                InsertSelected();
                return true;
            }

            Close();
            return ch == (char)Keys.Escape;
        }

        private void Filter()
        {
            int length = textArea.SelectionStart - wordStart;
            string word = length > 0 ? textArea.Text.Substring(wordStart, length) : string.Empty;
            list.BeginUpdate();
            list.Items.Clear();
            // The list is narrowed to the items that start with the typed word, whereas
            // ICSharpCode.TextEditor keeps every item in its list and only moves the selection to
            // the first item that starts with the typed word.
            list.Items.AddRange(data.Where(d => d.Text.StartsWith(word, StringComparison.OrdinalIgnoreCase)).ToArray());
            list.EndUpdate();
            if (list.Items.Count > 0)
            {
                list.SelectedIndex = 0;
            }
        }

        private void InsertSelected()
        {
            var chosen = list.SelectedItem as ICompletionData;
            if (chosen != null)
            {
                textArea.Select(wordStart, textArea.SelectionStart - wordStart);
                textArea.SelectedText = chosen.Text;
            }

            Close();
        }

        private void OnTextAreaKeyDown(object sender, KeyEventArgs e)
        {
            int step = e.KeyCode == Keys.Down ? 1 : e.KeyCode == Keys.Up ? -1 : 0;
            if (step != 0 && list.Items.Count > 0)
            {
                list.SelectedIndex = Math.Max(0, Math.Min(list.Items.Count - 1, list.SelectedIndex + step));
                e.Handled = e.SuppressKeyPress = true;
            }
        }

        private void OnDrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index < 0)
            {
                return;
            }

            var item = (ICompletionData)list.Items[e.Index];
            if (images != null && item.ImageIndex >= 0 && item.ImageIndex < images.Images.Count)
            {
                e.Graphics.DrawImage(images.Images[item.ImageIndex], e.Bounds.Left + 1, e.Bounds.Top + 1, 16, 16);
            }

            TextRenderer.DrawText(e.Graphics, item.Text, e.Font, new Point(e.Bounds.Left + 20, e.Bounds.Top + 2), e.ForeColor);
        }

        protected override void OnClosed(EventArgs e)
        {
            textArea.KeyDown -= OnTextAreaKeyDown;
            base.OnClosed(e);
        }
    }
}
