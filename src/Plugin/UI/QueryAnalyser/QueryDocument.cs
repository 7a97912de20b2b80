namespace Plugin.UI.QueryAnalyser
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    using ICSharpCode.TextEditor;
    using ICSharpCode.TextEditor.Document;

    using log4net;

    using Microsoft.Win32;

    using Plugin.Alias;
    using Plugin.UI.QueryAnalyser.CodeCompletion;

    using PluginInterface;

    using WeifenLuo.WinFormsUI.Docking;

    using SQL = System.Data.SqlClient;

    /// <summary>
    /// Main class for SQL query window.
    /// </summary>
    public partial class QueryDocument : DockContent
    {

        #region Fields

        /// <summary>
        /// Logger instance for this class.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Field for plugin base interface.
        /// </summary>
        private Main ownerPlugin;

        /// <summary>
        /// Options for highliting
        /// </summary>
        private HighlightingManager manager;

        /// <summary>
        /// Database schema information.
        /// </summary>
        private DbInfoCache dbInfoCache;

        /// <summary>
        /// Threaded query request.
        /// </summary>
        private ThreadedQuery query;

        /// <summary>
        /// Connection string.
        /// </summary>
        private string connectionString = string.Empty;

        /// <summary>
        /// Threading object for database information.
        /// </summary>
        private Thread dbInfoThread;

        /// <summary>
        /// Database connection.
        /// </summary>
        private SQL.SqlConnection dbConnection;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryDocument"/> class.
        /// </summary>
        /// <param name="OwnerPlugin">
        /// Instance of host plugin. 
        /// </param>
        public QueryDocument(Main OwnerPlugin)
        {

            InitializeComponent();
            this.ownerPlugin = OwnerPlugin;
        }

        #region Delegates

        /// <summary>
        /// Internal delegete for threaded functions.
        /// </summary>
        /// <param name="text">
        /// String text appending.
        /// </param>
        /// <param name="control">
        /// Control for appending.
        /// </param>
        private delegate void AppendTextDelegate(string text, TextEditorControl control);

        #endregion 

        #region Properties

        /// <summary>
        /// Database info cache holding information about tables and columns.
        /// </summary>
        public DbInfoCache DbCache
        {
            get
            {
                return this.dbInfoCache;
            }
        }

        /// <summary>
        /// Image list.
        /// </summary>
        public ImageList CompletionImageList
        {
            get
            {
                return this.imageListCompletion;
            }
        }

        #endregion
        /// <summary>
        /// Parent.
        /// </summary>
        public Main OwnerPlugin
        {
            get
            {
                return this.ownerPlugin;
            }

            set
            {
                this.ownerPlugin = value;
            }
        }

        /// <summary>
        /// Threaded query instance for current data.
        /// </summary>
        public ThreadedQuery Query
        {
            get
            {
                // Created lazily from the current editor text. The result can be null when there
                // is no connection, and it is then rebuilt on the next access.
                return this.query ?? (this.query = this.CreateDBQuery());
            }
        }

        /// <summary>
        /// Editor window for main SQL typing.
        /// </summary>
        public TextEditorControl TextEditor
        {
            get
            {
                return this.textEditor;
            }
        }

        /// <summary>
        /// Hides the notification bar.
        /// </summary>
        /// <param name="sender">
        /// Sender object.
        /// </param>
        /// <param name="e">
        /// EventArgs.
        /// </param>
        private void OnInfoBarMouseClick(object sender, MouseEventArgs e)
        {
            this.panelInfoBar.Visible = false;
            this.timerInfoBar.Enabled = false;
        }

        /// <summary>
        /// Handle form close.
        /// </summary>
        /// <param name="sender">
        /// The sender control.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            // This unhooks the host and cache events, so a closed window is no longer kept alive
            // or called by them. It assumes Load ran, because dbInfoCache is created there.
            this.OwnerPlugin.OpenDocuments.Remove(this);
            this.OwnerPlugin.Host.PluginEvent -= this.OnPluginEvent;

            // Remove events from cache.
            this.dbInfoCache.ReadInfoComplete -= this.OnReadInfoComplete;
            this.dbInfoCache.WarnMessage -= this.OnWarnMessage;
        }

        /// <summary>
        /// Snabbkommandon.
        /// </summary>
        /// <param name="sender">
        /// Hmm.
        /// </param>
        /// <param name="e">
        /// Hmm.
        /// </param>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Kör fråga
            if (e.KeyCode == Keys.F5)
            {
                this.OnExecuteQuery(sender, e);
            }

            // Avbryt fråga
            if (e.KeyCode == Keys.F6)
            {
                this.OnCancelQuery(sender, e);
            }

            // Parsa fråga
            if (e.KeyCode == Keys.F7)
            {
                this.OnParseQuery(sender, e);
            }

            // Avkommentera / Kommentera
            if (e.KeyCode == Keys.C && e.Alt && e.Control)
            {
                this.OnToggleCommentSelectedText(sender, e);
            }

            // Utskrift till text
            if (e.KeyCode == Keys.D1 && e.Control)
            {
                this.OnOutputResultToText(sender, e);
            }

            // Utskrift till grid
            if (e.KeyCode == Keys.D2 && e.Control)
            {
                this.OnOutputResultToGrid(sender, e);
            }

            // Utskrift till fil
            if (e.KeyCode == Keys.D3 && e.Control)
            {
                this.OnOutputResultToFile(sender, e);
            }

            // Sparar innehåll i fil om filen existerar.
            if (e.KeyCode == Keys.S && e.Control && File.Exists(this.textEditor.FileName))
            {
                this.textEditor.SaveFile(this.textEditor.FileName);
                Logger.Info("Sparade [" + this.textEditor.FileName);
            }
        }

        /// <summary>
        /// Välj meddelande fliken.
        /// </summary>
        /// <param name="sender">
        /// hmm.
        /// </param>
        /// <param name="e">
        /// Hmm.
        /// </param>
        private void OnShowMessages(object sender, EventArgs e)
        {
            // Markera flika meddelande
            this.tabStripBottom.SelectedTab = this.tabStripButtonMessages;

            // Dölj fliken som visar grid-resultat.
            this.textMessages.Visible = true;
            this.textOutput.Visible = false;
            this.panelResult.Visible = false;
        }

        /// <summary>
        /// Välj resultat fliken.
        /// </summary>
        /// <param name="sender">
        /// hmm.
        /// </param>
        /// <param name="e">
        /// Hmm.
        /// </param>
        private void OnShowResults(object sender, EventArgs e)
        {
            // Markera flika resultat.
            this.SetResultOutputView();
            this.tabStripBottom.SelectedTab = this.tabStripButtonResults;
        }

        /// <summary>
        /// Init av fönster.
        /// </summary>
        /// <param name="sender">
        /// hmm.
        /// </param>
        /// <param name="e">
        /// Hmm.
        /// </param>
        private void OnLoadDocument(object sender, EventArgs e)
        {
            try
            {
                // Set highlighting modes.
                this.manager = HighlightingManager.Manager;
                this.manager.AddSyntaxModeFileProvider(new ResourceSyntaxModeProvider());

                // SQL syntax highlightning mode.
                this.textEditor.SetHighlighting("SQL");

                // Text resulting output is equal to group data table.
                this.textOutput.SetHighlighting("Result");
                this.textMessages.SetHighlighting("Result");

                // Set read only.
                this.textOutput.IsReadOnly = true;
                this.textMessages.IsReadOnly = true;

                // Create db cache.
                this.dbInfoCache = new DbInfoCache();

                // Hooka events.
                this.dbInfoCache.ReadInfoComplete += this.OnReadInfoComplete;
                this.dbInfoCache.WarnMessage += this.OnWarnMessage;
                
                // The schema read starts before completion is attached and before plugin events
                // are hooked, so completion already has a cache that is filling.
                this.ReadDatabaseInfo();

                // Create codecompletion for sql text area.
                TextAreaCompletion.Attach(this, this.textEditor);

                // Hook plugin events.
                this.ownerPlugin.Host.PluginEvent += this.OnPluginEvent;
            }
            catch (Exception ex)
            {
                Logger.Warn("Fel vid inläsning av syntax highligthing definitioner.", ex);
            }
        }

        /// <summary>
        /// Warning from reading database information.
        /// </summary>
        /// <param name="sender">
        /// Sender.
        /// </param>
        /// <param name="e">
        /// Eventargs.
        /// </param>
        private void OnWarnMessage(object sender, EventArgs e)
        {
            Logger.Warn("Fel vid inläsning av databasinformation.");
        }

        /// <summary>
        /// Hantera läst databasinformation från server.
        /// </summary>
        /// <param name="sender">
        /// Sender.
        /// </param>
        /// <param name="e">
        /// Eventargs.
        /// </param>
        private void OnReadInfoComplete(object sender, EventArgs e)
        {
            Logger.Info("Databasinformation läst.");
        }

        /// <summary>
        /// Hantera event från andra plugins.
        /// </summary>
        /// <param name="o">
        /// Sender object.
        /// </param>
        /// <param name="e">
        /// Event argument. 
        /// </param>
        private void OnPluginEvent(object o, PluginEventArgs e)
        {
            // Alias förändrat?
            if (!(e is SelectedConnectionChangedEvent))
            {
                return;
            }

            this.ReadDatabaseInfo();
        }

        /// <summary>
        /// Notera database information.
        /// </summary>
        private void ReadDatabaseInfo()
        {
            // Cancel's a previously started thread to rebuild database information if still running.
            Logger.Info("Läser databasinformation.");
            // The cache gets the current alias credentials before a new reader thread starts, so
            // the thread reads the database that is selected now.
            this.DbCache.SetDatabaseInfo(this.OwnerPlugin.Alias.Server, this.OwnerPlugin.Alias.Database, this.OwnerPlugin.Alias.Username, this.OwnerPlugin.Alias.Password);

            // Do we have a anything to stop?
            if (this.dbInfoThread != null && this.dbInfoThread.IsAlive)
            {
                // A reader still running for the previous alias is aborted first, so that only one
                // thread fills the cache at a time.
                this.dbInfoThread.Abort();
                this.dbInfoThread = null;
            }

            // Create and start.
            this.dbInfoThread = new Thread(this.DbCache.ReadDatabaseInfo);
            this.dbInfoThread.Priority = ThreadPriority.BelowNormal;
            // Background, so an unfinished schema read never keeps the process alive on exit.
            this.dbInfoThread.IsBackground = true;
            this.dbInfoThread.Start();
        }

        /// <summary>
        /// Result output keydown.
        /// </summary>
        /// <param name="sender">
        /// Source.
        /// </param>
        /// <param name="e">
        /// Keyeventarguments.
        /// </param>
        private void OnOutputResultKeyDown(object sender, KeyEventArgs e)
        {
            // Keys are swallowed so the output pane cannot be edited, even though AppendText
            // briefly clears its read-only flag.
            e.SuppressKeyPress = true;
        }

        /// <summary>
        /// Dölj notifieringsfält.
        /// </summary>
        /// <param name="sender">
        /// Hmm.
        /// </param>
        /// <param name="e">
        /// Hmm.
        /// </param>
        private void OnTimerInfoBarTick(object sender, EventArgs e)
        {
            this.panelInfoBar.Visible = false;
            this.timerInfoBar.Enabled = false;
        }

        /// <summary>
        /// Parsar fråga.
        /// </summary>
        /// <param name="sender">
        /// hmm.
        /// </param>
        /// <param name="e">
        /// Hmm.
        /// </param>
        private void OnParseQuery(object sender, EventArgs e)
        {
            // Nollställ textboxar...
            this.Clear();

            // Bekräfta
            this.AppendText("Validerar fråga.", TextOutputDirection.Both);
            // A running query is stopped and the field cleared, so Query builds a fresh instance
            // from the current editor text or selection.
            this.StopExecution();

            // Skapa query
            if (this.CreateDBQuery() != null)
            {
                this.Query.Parse();
            }

            // Bekräfta klar.
            this.AppendText(Environment.NewLine + "OK.", TextOutputDirection.Both);

            // Uppdatera textboxar.
            this.textOutput.Refresh();
        }

        /// <summary>
        /// Välj utskrift av resultat till fil.
        /// </summary>
        /// <param name="sender">
        /// hmm.
        /// </param>
        /// <param name="e">
        /// Hmm.
        /// </param>
        private void OnOutputResultToFile(object sender, EventArgs e)
        {
            // These three handlers keep the result buttons mutually exclusive. CheckOnClick alone
            // would let several stay checked at once.
            this.toolButtonResultToFile.Checked = true;
            this.toolButtonResultToText.CheckState = CheckState.Unchecked;
            this.toolButtonResultToGrid.CheckState = CheckState.Unchecked;
            this.SetResultOutputView();
        }

        /// <summary>
        /// Välj utskrift av resultat till grid.
        /// </summary>
        /// <param name="sender">
        /// hmm.
        /// </param>
        /// <param name="e">
        /// Hmm.
        /// </param>
        private void OnOutputResultToGrid(object sender, EventArgs e)
        {
            this.toolButtonResultToGrid.Checked = true;
            this.toolButtonResultToFile.CheckState = CheckState.Unchecked;
            this.toolButtonResultToText.CheckState = CheckState.Unchecked;
            this.SetResultOutputView();
        }

        /// <summary>
        /// Välj utskrift av resultat till text.
        /// </summary>
        /// <param name="sender">
        /// hmm.
        /// </param>
        /// <param name="e">
        /// Hmm.
        /// </param>
        private void OnOutputResultToText(object sender, EventArgs e)
        {
            this.toolButtonResultToText.Checked = true;
            this.toolButtonResultToFile.CheckState = CheckState.Unchecked;
            this.toolButtonResultToGrid.CheckState = CheckState.Unchecked;
            this.SetResultOutputView();
        }

        /// <summary>
        /// Kommentera / avkommentera markerad text.
        /// </summary>
        /// <param name="sender">
        /// hmm.
        /// </param>
        /// <param name="e">
        /// Hmm.
        /// </param>
        private void OnToggleCommentSelectedText(object sender, EventArgs e)
        {
            // The 2 passed in is the length of the "--" line comment marker.
            this.ToggleCommentSelection(this.textEditor, 2, "--");
        }

        /// <summary>
        /// Kommenterar markerade rader, eller avkommenterar dem om alla redan är kommenterade.
        /// </summary>
        /// <param name="editor">
        /// Editor.
        /// </param>
        /// <param name="length">
        /// Length of the comment marker.
        /// </param>
        /// <param name="comment">
        /// Line comment marker.
        /// </param>
        private void ToggleCommentSelection(TextEditorControl editor, int length, string comment)
        {
            TextAreaControl area = editor.ActiveTextAreaControl;
            bool selected = area.SelectionManager.HasSomethingSelected;
            int first = selected ? area.SelectionManager.StartPosition.Y : area.Caret.Line;
            int last = selected ? area.SelectionManager.EndPosition.Y : first;

            // A selection that ends at the start of a line does not take in that line.
            if (selected && last > first && area.SelectionManager.EndPosition.X == 0)
            {
                last--;
            }

            bool commented = true;
            for (int line = first; line <= last; line++)
            {
                commented &= editor.Document.GetLineText(line).StartsWith(comment);
            }

            editor.BeginUpdate();
            for (int line = first; line <= last; line++)
            {
                if (commented)
                {
                    editor.Document.Remove(editor.Document.GetLineOffset(line), length);
                }
                else
                {
                    editor.Document.Insert(editor.Document.GetLineOffset(line), comment);
                }
            }

            editor.EndUpdate();

            // The whole lines stay selected, so the same key toggles them back.
            if (selected)
            {
                area.SelectionManager.SetSelection(new System.Drawing.Point(0, first), new System.Drawing.Point(0, last + 1));
            }
        }

        /// <summary>
        /// Avbryt query.
        /// </summary>
        /// <param name="sender">
        /// hmm.
        /// </param>
        /// <param name="e">
        /// Hmm.
        /// </param>
        private void OnCancelQuery(object sender, EventArgs e)
        {
            this.AppendText("Avbryter fråga.", TextOutputDirection.Both);
            if (this.query != null)
            {
                this.query.Stop();
            }

            // Uppdatera textboxar.
            this.textOutput.Refresh();
        }

        /// <summary>
        /// Öppna fil dialog för textfiler.
        /// </summary>
        /// <param name="sender">
        /// hmm.
        /// </param>
        /// <param name="e">
        /// Hmm.
        /// </param>
        private void OnOpenFile(object sender, EventArgs e)
        {
            // SQL hittas här.
            this.openFileDialog.InitialDirectory = this.GetScriptPath();

            this.openFileDialog.Title = "Öppna fil";
            this.openFileDialog.FileName = string.Empty;

            // Skapa filter från highlighting manager.
            this.openFileDialog.Filter = this.CreateHLMangerFilter(this.manager);

            // Öppna om okej.
            if (this.openFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            this.OpenFile(this.openFileDialog.FileName);
        }

        /// <summary>
        /// Spara fil dialog för textfiler.
        /// </summary>
        /// <param name="sender">
        /// hmm.
        /// </param>
        /// <param name="e">
        /// Hmm.
        /// </param>
        private void OnSaveFile(object sender, EventArgs e)
        {
            // Saving starts in the working directory, while opening starts in the script path.
            this.saveFileDialog.InitialDirectory = Directory.GetCurrentDirectory();

            this.saveFileDialog.Title = "Spara fil";

            // Skapa filter från highlighting manager.
            this.saveFileDialog.Filter = this.CreateHLMangerFilter(this.manager);

            this.saveFileDialog.FileName = string.Empty;

            if (this.saveFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // Spara
            this.textEditor.SaveFile(this.saveFileDialog.FileName);
        }

        /// <summary>
        /// Stoppa fråga.
        /// </summary>
        private void StopExecution()
        {
            if (this.query != null)
            {
                try
                {
                    this.query.Stop();
                }
                finally
                {
                    // The field is cleared in finally, so even if Stop throws, the next Query
                    // access creates a new query and never reuses a half-stopped one.
                    this.query = null;
                }
            }
        }

        /// <summary>
        /// Hämtar sökväg till SQL filer.
        /// </summary>
        /// <returns>
        /// The determine script path.
        /// </returns>
        private string GetScriptPath()
        {
            // The folder name "Script_MSSQL" is looked for first under the install path read from
            // the current user's registry and then under the working directory. If neither exists,
            // the working directory itself is returned, so the open dialog always gets a usable
            // start folder.
            string folder = "Script_MSSQL";
            string path = string.Empty;

            // Kolla i registret.
            using (RegistryKey k = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Cydemex Lön AB\\Cydemex PS", false))
            {
                if (k != null)
                {
                    // A key with no "Install" value gives an empty path, so the folder is then
                    // looked for under the working directory.
                    path = k.GetValue("Install", string.Empty).ToString();

                    path = Path.Combine(path, folder);
                    if (Directory.Exists(path))
                    {
                        return path;
                    }
                }
            }

            // Kolla i lokala katalogen.
            path = Directory.GetCurrentDirectory();
            path = Path.Combine(path, folder);
            if (Directory.Exists(path))
            {
                return path;
            }

            // Annars..
            return Directory.GetCurrentDirectory();
        }

        /// <summary>
        /// Skapa filter av olika filer från en sträng array.
        /// </summary>
        /// <param name="extensions">
        /// Extensions.
        /// </param>
        /// <returns>
        /// Filter string.
        /// </returns>
        private string CreateHLMangerFilter(string[] extensions)
        {
            StringBuilder filter = new StringBuilder();

            // Text format
            foreach (string extension in extensions)
            {
                filter.Append(string.Format("*{0};", extension));
            }

            // Each extension leaves a trailing ";", and this drops the last one, so ".sql" and
            // ".txt" give "*.sql;*.txt". With no extensions the builder is empty and Remove is
            // called with a start index of -1.
            filter.Remove(filter.Length - 1, 1);
            return filter.ToString();
        }

        /// <summary>
        /// Skapa filter för fildialoger från highlighting manager.
        /// </summary>
        /// <param name="highlightingManager">
        /// Highlighting manager.
        /// </param>
        /// <returns>
        /// The create h l manger filter.
        /// </returns>
        private string CreateHLMangerFilter(HighlightingManager highlightingManager)
        {
            StringBuilder filter = new StringBuilder();
            filter.Append("Alla filer|*.*|");

            // Extract definitions in highlighting manager.
            foreach (object o in highlightingManager.HighlightingDefinitions)
            {
                // Only entries shaped as a DictionaryEntry wrapping another DictionaryEntry keyed
                // by a SyntaxMode become filter rows. Anything else in the definitions is skipped.
                if (!(o is DictionaryEntry))
                {
                    continue;
                }

                DictionaryEntry val = (DictionaryEntry)o;

                // Not definitions...!
                if (!(val.Value is DictionaryEntry))
                {
                    continue;
                }

                DictionaryEntry rdef = (DictionaryEntry)val.Value;

                SyntaxMode sm = (SyntaxMode)rdef.Key;
                filter.Append(string.Format("{0}|{1}|", sm.Name, this.CreateHLMangerFilter(sm.Extensions)));
            }

            // The "Alla filer|*.*|" prefix guarantees at least one character here. This removes
            // the final "|" so the filter has the "name|pattern" pairs that file dialogs need, for
            // example "Alla filer|*.*|SQL|*.sql".
            filter.Remove(filter.Length - 1, 1);
            return filter.ToString();
        }

        /// <summary>
        /// Kontrollera om någon info har ändrats i registret..
        /// </summary>
        /// <param name="changed">
        /// hmm.
        /// </param>
        private void CheckOwnerProperties(out bool changed)
        {
            changed = false;
        }

        /// <summary>
        /// Nollställer textboxar.
        /// </summary>
        private void Clear()
        {
            this.textOutput.ResetText();
            this.textMessages.ResetText();
        }

        /// <summary>
        /// Välj utskrift inställning för resultat och stäng av annat som gäller.
        /// </summary>
        private void SetResultOutputView()
        {
            // Text takes precedence over grid, and grid over file. Output to file shows the
            // messages pane, because no result view applies.
            if (this.toolButtonResultToText.Checked)
            {
                this.textMessages.Visible = false;
                this.textOutput.Visible = true;
                this.panelResult.Visible = false;
                return;
            }

            if (this.toolButtonResultToGrid.Checked)
            {
                this.textMessages.Visible = false;
                this.textOutput.Visible = false;
                this.panelResult.Visible = true;
                return;
            }

            if (this.toolButtonResultToFile.Checked)
            {
                this.textMessages.Visible = true;
                this.textOutput.Visible = false;
                this.panelResult.Visible = false;
            }
        }

        /// <summary>
        /// Validerar och exekverar SQL query.
        /// </summary>
        /// <param name="sender">
        /// Hmm.
        /// </param>
        /// <param name="e">
        /// Hmm.
        /// </param>
        private void OnExecuteQuery(object sender, EventArgs e)
        {
            // Avbryt och nollställ frågan om den är igång...
            this.StopExecution();

            // This query is built only as a null check, to report a missing or failed connection and
            // stop. The Query property below creates another instance, because StopExecution has
            // just cleared the field.
            if (this.CreateDBQuery() == null)
            {
                return;
            }

            // Nollställ textboxar...
            this.Clear();

            if (this.toolButtonResultToText.Checked)
            {
                this.Query.Execute(QueryOutput.ToText) ;
            }
            else if (this.toolButtonResultToGrid.Checked)
            {
                this.Query.Execute(QueryOutput.ToGrid);
            }
            else if (this.toolButtonResultToFile.Checked)
            {
                this.Query.Execute(QueryOutput.ToFile);
            }

            // Set visible control for result.
            this.SetResultOutputView();

            // Show result tab if not output to file.
            if (!this.toolButtonResultToFile.Checked)
            {
                this.tabStripBottom.SelectedTab = this.tabStripButtonResults;
            }

            // Uppdatera textboxar.
            this.textOutput.Refresh();
        }

        /// <summary>
        /// Added text to designated text edit controls.
        /// </summary>
        /// <param name="text">
        /// Text to append.
        /// </param>
        /// <param name="direction">
        /// Direction to add text.
        /// </param>
        private void AppendText(string text, TextOutputDirection direction)
        {
            switch (direction)
            {
                case TextOutputDirection.Result:
                    this.AppendText(text, this.textOutput);
                    break;
                case TextOutputDirection.Messages:
                    this.AppendText(text, this.textMessages);
                    break;
                case TextOutputDirection.Both:
                    this.AppendText(text, this.textOutput);
                    this.AppendText(text, this.textMessages);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Append text to textarea with new line at end.
        /// </summary>
        /// <param name="text">
        /// Messages.
        /// </param>
        /// <param name="direction">
        /// Direction.
        /// </param>
        private void AppendTextLN(string text, TextOutputDirection direction)
        {
            this.AppendText(text + Environment.NewLine, direction);
        }

        /// <summary>
        /// Local method for appending text.
        /// </summary>
        /// <param name="text">
        /// Sträng.
        /// </param>
        /// <param name="control">
        /// Direction.
        /// </param>
        private void AppendText(string text, TextEditorControl control)
        {
            // Check threat test.
            if (control.InvokeRequired)
            {
                control.Invoke(new AppendTextDelegate(this.AppendText), new object[] { text, control });
                return;
            }

            // Lägg till resultat.
            control.IsReadOnly = false;

            control.BeginUpdate();
            // Inserting at the current text length always appends at the end.
            control.Document.Insert(control.Document.TextContent.Length, text);
            control.EndUpdate();

            // Make read only again.
            control.IsReadOnly = true;
        }

        #region DB queries

        /// <summary>
        /// Creates a threaded database query returns null on exception.
        /// </summary>
        /// <returns>
        /// Instance of database query.
        /// </returns>
        private ThreadedQuery CreateDBQuery()
        {
            string sql = string.Empty;

            // Skaffa fråga antingen markerad text eller från textarea.
            if (this.textEditor.ActiveTextAreaControl.SelectionManager.HasSomethingSelected)
            {
                sql = this.textEditor.ActiveTextAreaControl.SelectionManager.SelectedText;
            }
            else
            {
                sql = this.textEditor.Text;
            }

            // Skapa ny anslutning eller återanvänd?
            if (this.connectionString != this.OwnerPlugin.Alias.ADOConnectionString || (this.dbConnection != null && this.dbConnection.State == System.Data.ConnectionState.Closed))
            {
                this.connectionString = this.OwnerPlugin.Alias.ADOConnectionString;

                // Stänger alltid sql anslutning och öppnar ny efter ändringar..
                if (this.dbConnection != null)
                {
                    this.dbConnection.Close();
                }

                // Create connection if properties are changed else recycle current connection.
                if (this.OwnerPlugin.Alias.ADOConnectionString != string.Empty)
                {
                    // Pooling is turned off, so Close on the old connection ends the session
                    // outright rather than returning it to a pool.
                    SQL.SqlConnectionStringBuilder b = new SQL.SqlConnectionStringBuilder(this.OwnerPlugin.Alias.ADOConnectionString)
                                                           { Pooling = false };

                    this.dbConnection = new SQL.SqlConnection(b.ConnectionString);
                    // Open fails, for example, when the server cannot be reached. The error is shown
                    // on the info bar and no query is made. The new connection stays closed, so a
                    // later call with the same alias reconnects, as it does after a cancelled query
                    // closed the connection.
                    try
                    {
                        this.dbConnection.Open();
                    }
                    catch (SQL.SqlException e)
                    {
                        this.NewInformation(e.Message);
                        return null;
                    }
                }
                else
                {
                    // An empty alias connection string leaves no connection, and the null check
                    // below then reports it on the info bar.
                    this.dbConnection = null;
                }
            }

            // Dubbelkolla databaskoppling innan fråga skapas.
            if (this.dbConnection == null)
            {
                this.NewInformation("Ingen databasanslutning är vald.");
                return null;
            }

            // Vidarebefordra eventuella meddelanden från databas.
            this.dbConnection.InfoMessage -= this.OnStatementInfoMessage;
            this.dbConnection.InfoMessage += this.OnStatementInfoMessage;

            // Skapa kommendot.
            SQL.SqlCommand command = this.dbConnection.CreateCommand();
            command.CommandText = sql;

            // A new command is created on every call, so this handler is attached to a fresh
            // object each time and does not stack.
            command.StatementCompleted += this.OnStatementCompleted;

            // Create query instance.
            ThreadedQuery tq = new ThreadedQuery(command, this.panelResult, this.AppendText);

            // För att kunna visa meddelanden medans frågan exekveras..
            tq.ShowInfoMessage = this.NewInformation;

            return tq;

        }

        /// <summary>
        /// Skriver påverkade antalet rader i resultat exekvering.
        /// </summary>
        /// <param name="sender">
        /// Source.
        /// </param>
        /// <param name="e">
        /// Arguments.
        /// </param>
        private void OnStatementCompleted(object sender, System.Data.StatementCompletedEventArgs e)
        {
            // The message ends with a newline, and AppendTextLN adds another, so each count is
            // followed by a blank line.
            string res = "(" + e.RecordCount + " rader påverkade)" + Environment.NewLine;
            this.AppendTextLN(res, TextOutputDirection.Messages);
            this.NewInformation(res);
        }

        /// <summary>
        /// Hämtar meddelanden från SQL server.
        /// </summary>
        /// <param name="sender">
        /// Source.
        /// </param>
        /// <param name="e">
        /// Arguments.
        /// </param>
        private void OnStatementInfoMessage(object sender, System.Data.SqlClient.SqlInfoMessageEventArgs e)
        {
            this.AppendTextLN("Server meddelande: " + e.Message, TextOutputDirection.Messages);
            this.NewInformation(e.Message);
        }

        #endregion

        /// <summary>
        /// Gets a string that can be used to persist information about tool window.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected override string GetPersistString()
        {
            // The persist string carries the type name and the file path, split by ":". The path
            // may be empty for an unsaved script.
            return this.GetType().FullName + ":" + this.textEditor.FileName;
        }

        /// <summary>
        /// Open a document in current tool for query analyser.
        /// </summary>
        /// <param name="fileName">
        /// Path and name of sql script file. 
        /// </param>
        public void OpenFile(string fileName)
        {
            // A missing file is ignored quietly and the editor keeps its contents.
            if (!File.Exists(fileName))
            {
                return;
            }

            try
            {
                this.textEditor.LoadFile(fileName);
                this.TabText = "Query Analyser <" + fileName + ">";
                this.Text = this.TabText;
            }
            catch (Exception e)
            {
                Logger.Warn("Kunde inte öppna fil [" + fileName + "]", e);
            }
        }

        /// <summary>
        /// Informa användaren om något.
        /// </summary>
        /// <param name="message">
        /// String.
        /// </param>
        private void NewInformation(string message)
        {
            // This is called from worker callbacks and connection events, so it hops onto the UI
            // thread before touching the label and timer. The window is asked, not the hidden bar,
            // which may have no handle yet and would then answer that no hop is needed.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<string>(this.NewInformation), new object[] { message });
                return;
            }

            this.labelInfoBar.Text = message;
            this.panelInfoBar.Visible = true;
            // Enabling the timer restarts the 3000 ms countdown, and its tick hides the bar again.
            this.timerInfoBar.Enabled = true;
        }

        /// <summary>
        /// Gjord av designer för resurser.
        /// </summary>
        /// <param name="disposing">
        /// Whether is disposing.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The connection is closed on both dispose paths, including finalization. It is never
            // disposed here, only closed.
            if (this.dbConnection != null)
            {
                this.dbConnection.Close();
            }

            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            
            base.Dispose(disposing);
        }
    }
}
