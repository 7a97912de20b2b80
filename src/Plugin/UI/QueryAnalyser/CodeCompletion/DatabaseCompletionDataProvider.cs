/*
 * Supplies the editor's Ctrl+Space completion list from a DbInfoCache. Each call walks the cache's
 * current table list and emits one entry per table or view, described as Vy or Tabell. It also
 * emits one entry per distinct column name. The image list given to the constructor is handed back
 * to the completion window, and the index constants pick icons from it.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ICSharpCode.TextEditor;
using ICSharpCode.TextEditor.Gui.CompletionWindow;

namespace Plugin.UI.QueryAnalyser.CodeCompletion
{
    /// <summary>
    /// Erbjuder tabell-, vy- och kolumnnamn ur databascachen.
    /// </summary>
    public class DatabaseCompletionDataProvider : ICompletionDataProvider
    {
        /// <summary>
        /// Index in the completion image list: columns.ico, table.ico and view.ico.
        /// </summary>
        private const int ColumnImage = 2, TableImage = 11, ViewImage = 12;

        private readonly Main ownerPlugin;
        private readonly ImageList imageList;
        private readonly DbInfoCache cache;

        public DatabaseCompletionDataProvider(Main ownerPlugin, ImageList imageList, DbInfoCache cache)
        {
            this.ownerPlugin = ownerPlugin;
            this.imageList = imageList;
            this.cache = cache;
        }

        public ImageList ImageList
        {
            get { return this.imageList; }
        }

        public ICompletionData[] GenerateCompletionData(string fileName, TextArea textArea, char charTyped)
        {
            List<ICompletionData> data = new List<ICompletionData>();
            HashSet<string> columns = new HashSet<string>();
            // The Tables list is read once at the start of the loop, so a swap by the reader
            // thread during the walk is not seen; an empty cache gives an empty array.
            foreach (DbInfoCache.TableInfo table in this.cache.Tables)
            {
                data.Add(new DefaultCompletionData(table.Name, table.IsView ? "Vy" : "Tabell", table.IsView ? ViewImage : TableImage));
                foreach (string column in table.Columns)
                {
                    // A column name shared by several tables is offered once.
                    if (columns.Add(column))
                    {
                        // The description is the first table in cache order having the column.
                        // Example: with Customers read before Orders and both holding Id, Id is
                        // shown under Customers. The comparison is case-sensitive, so Id and ID
                        // both appear.
                        data.Add(new DefaultCompletionData(column, table.Name, ColumnImage));
                    }
                }
            }

            return data.ToArray();
        }
    }
}
