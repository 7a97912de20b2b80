// Stand-in for ICSharpCode.TextEditor.Document (the editor component is not served by NuGet here):
// the document over the text area, and the highlighting modes read from ISyntaxModeFileProvider.
// Of a mode file only its keyword lists are used: <KeyWords color="…"><Key word="…"/></KeyWords>.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;

namespace ICSharpCode.TextEditor.Document
{
    public enum LineViewerStyle
    {
        None,
        FullRow,
    }

    public enum IndentStyle
    {
        None,
        Auto,
        Smart,
    }

    public class TextDocument
    {
        private readonly TextArea textArea;

        internal TextDocument(TextArea textArea)
        {
            this.textArea = textArea;
        }

        public string TextContent
        {
            get { return textArea.Text; }
        }

        public void Insert(int offset, string text)
        {
            textArea.Insert(offset, Normalize(text));
        }

        public void Remove(int offset, int length)
        {
            textArea.Select(offset, length);
            textArea.SelectedText = string.Empty;
        }

        public int GetLineOffset(int line)
        {
            return OffsetOf(textArea.Text, new Point(0, line));
        }

        public string GetLineText(int line)
        {
            string text = textArea.Text;
            int start = OffsetOf(text, new Point(0, line));
            int end = text.IndexOf('\n', start);
            return text.Substring(start, (end < 0 ? text.Length : end) - start);
        }

        internal static string Normalize(string text)
        {
            return (text ?? string.Empty).Replace("\r\n", "\n");
        }

        /// <summary>Offset of (column, line), kept inside the text and inside the line.</summary>
        internal static int OffsetOf(string text, Point position)
        {
            int offset = 0;
            for (int line = 0; line < position.Y; line++)
            {
                int next = text.IndexOf('\n', offset);
                if (next < 0)
                {
                    return text.Length;
                }

                offset = next + 1;
            }

            int end = text.IndexOf('\n', offset);
            return Math.Min(offset + Math.Max(0, position.X), end < 0 ? text.Length : end);
        }

        internal static Point PositionOf(string text, int offset)
        {
            int lineStart = text.LastIndexOf('\n', Math.Max(0, Math.Min(offset, text.Length) - 1)) + 1;
            int line = 0;
            for (int i = 0; i < lineStart; i++)
            {
                if (text[i] == '\n')
                {
                    line++;
                }
            }

            return new Point(offset - lineStart, line);
        }
    }

    public interface ISyntaxModeFileProvider
    {
        ICollection<SyntaxMode> SyntaxModes { get; }

        XmlTextReader GetSyntaxModeFile(SyntaxMode syntaxMode);

        void UpdateSyntaxModeList();
    }

    public class SyntaxMode
    {
        public SyntaxMode(string fileName, string name, string[] extensions)
        {
            FileName = fileName;
            Name = name;
            Extensions = extensions;
        }

        public string FileName { get; private set; }
        public string Name { get; private set; }
        public string[] Extensions { get; private set; }

        /// <summary>Reads an index: &lt;SyntaxModes&gt;&lt;Mode file="…" name="…" extensions=".a;.b"/&gt;…</summary>
        public static List<SyntaxMode> GetSyntaxModes(Stream stream)
        {
            var modes = new List<SyntaxMode>();
            var document = new XmlDocument();
            document.Load(stream);
            foreach (XmlElement mode in document.GetElementsByTagName("Mode"))
            {
                modes.Add(new SyntaxMode(mode.GetAttribute("file"), mode.GetAttribute("name"),
                    mode.GetAttribute("extensions").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)));
            }

            return modes;
        }
    }

    public class HighlightingManager
    {
        private static readonly HighlightingManager manager = new HighlightingManager();
        /// <summary>
        /// This manager starts with no modes, whereas ICSharpCode.TextEditor registers its built-in
        /// modes when its manager is created, so here every mode must come through
        /// AddSyntaxModeFileProvider before FindHighlighter can find it.
        /// </summary>
        private readonly Hashtable definitions = new Hashtable();

        public static HighlightingManager Manager
        {
            get { return manager; }
        }

        /// <summary>Mode name to a DictionaryEntry of the SyntaxMode and the provider that reads its file.</summary>
        public Hashtable HighlightingDefinitions
        {
            get { return definitions; }
        }

        public void AddSyntaxModeFileProvider(ISyntaxModeFileProvider provider)
        {
            foreach (SyntaxMode mode in provider.SyntaxModes)
            {
                definitions[mode.Name] = new DictionaryEntry(mode, provider);
            }
        }

        /// <summary>Reads the named mode's file through its provider; null for an unknown mode.</summary>
        public DefaultHighlightingStrategy FindHighlighter(string name)
        {
            // An unknown name gives null here, whereas ICSharpCode.TextEditor falls back to its
            // default highlighting, so a caller must check for null before using the result.
            if (!definitions.ContainsKey(name))
            {
                return null;
            }

            var entry = (DictionaryEntry)definitions[name];
            using (XmlTextReader reader = ((ISyntaxModeFileProvider)entry.Value).GetSyntaxModeFile((SyntaxMode)entry.Key))
            {
                var document = new XmlDocument();
                document.Load(reader);
                return new DefaultHighlightingStrategy(document);
            }
        }
    }

    public class DefaultHighlightingStrategy
    {
        private static readonly Regex Word = new Regex(@"[\w@#]+|\(\w+\)");
        private readonly Dictionary<string, Color> keywords;

        internal DefaultHighlightingStrategy(XmlDocument document)
        {
            bool ignoreCase = document.SelectSingleNode("//*[@ignorecase='true']") != null;
            keywords = new Dictionary<string, Color>(ignoreCase ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal);
            foreach (XmlElement list in document.GetElementsByTagName("KeyWords"))
            {
                Color color = ColorTranslator.FromHtml(list.GetAttribute("color"));
                foreach (XmlElement key in list.GetElementsByTagName("Key"))
                {
                    keywords[key.GetAttribute("word")] = color;
                }
            }
        }

        internal IEnumerable<(int Offset, int Length, Color Color)> Words(string text, int start, int end)
        {
            for (Match m = Word.Match(text, start, end - start); m.Success; m = m.NextMatch())
            {
                Color color;
                if (keywords.TryGetValue(m.Value, out color))
                {
                    yield return (m.Index, m.Length, color);
                }
            }
        }
    }
}
