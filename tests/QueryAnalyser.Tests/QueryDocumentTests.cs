using System;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dalbetra.Windows.Forms;
using ICSharpCode.TextEditor;
using ICSharpCode.TextEditor.Gui.CompletionWindow;
using Plugin.UI.QueryAnalyser;
using Plugin.UI.QueryAnalyser.CodeCompletion;
using PluginInterface;
using Xunit;
using static QueryAnalyser.Tests.TestHost;

namespace QueryAnalyser.Tests
{
    /// <summary>Jobs 7 to 18: the query window's buttons and keys against the SQL Server stand-in.</summary>
    public class QueryDocumentTests
    {
        /// <summary>
        /// Two rows, the second NULL but for its id, a PRINT, then three result sets: every row,
        /// none (no id is 99) and a count, so one run shows padding, NULL, BLOB, an empty set and
        /// server messages.
        /// </summary>
        private const string Batch = "CREATE TABLE person(id INT, name VARCHAR(20), pic BLOB);\n" +
            "INSERT INTO person VALUES (1, 'Ada', X'0102'), (2, NULL, NULL);\nPRINT 'Hej';\n" +
            "SELECT * FROM person;\nSELECT name FROM person WHERE id = 99;\nSELECT count(*) AS antal FROM person;";

        [Fact]
        public void RunToTextPrintsEveryResultSetWithRowCountsAndServerMessages()
        {
            using (var host = new TestHost())
            {
                QueryDocument document = host.Document;
                host.Run(document, Batch);

                string output = Text(document, "textOutput");
                // Each column is padded to its width plus one space: name to 20 as its
                // VARCHAR(20), id and the count to 10; an empty set shows its rule twice with no
                // rows between, then a blank line.
                Assert.Contains("[id]       [name]               [pic]  \n======================================\n", output);
                // A NULL in a long column is as wide as its header and (BLOB).
                Assert.Contains("1          Ada                  (BLOB) \n2          NULL                 NULL   \n", output);
                // An empty result set prints its header and rules, and those after it still come.
                Assert.Contains("[name]               \n====================\n====================\n\n[antal]    \n==========\n2", output);
                // The INSERT's count of 2 rows and the PRINT text, with its server-message prefix,
                // go to the messages pane.
                string messages = Text(document, "textMessages");
                Assert.Contains("(2 rader påverkade)", messages);
                Assert.Contains("Server meddelande: Hej", messages);
                // After a run the info bar is showing.
                Assert.True(Field<Panel>(document, "panelInfoBar").Visible);

                // The output pane colours NULL as its "Result" mode says.
                var pane = Field<TextEditorControl>(document, "textOutput").ActiveTextAreaControl.TextArea;
                // The first NULL in the output is selected so its colour can be read from
                // SelectionColor.
                pane.Select(output.IndexOf("NULL", StringComparison.Ordinal), 4);
                Assert.Equal(Color.Gray.ToArgb(), pane.SelectionColor.ToArgb());
            }
        }

        [Fact]
        public void RunTakesOnlyTheSelectionAndShowsAFailingStatementsMessage()
        {
            using (var host = new TestHost())
            {
                QueryDocument document = host.Document;
                document.TextEditor.Text = "SELECT 'hela' AS a;\nSELECT 'vald' AS b; SELECT * FROM saknas;";
                document.TextEditor.ActiveTextAreaControl.SelectionManager.SetSelection(new Point(0, 1), new Point(60, 1));
                Key(document, Keys.F5);
                // Exekveringstid closes a run, so waiting for it waits for the whole batch.
                Pump(() => Text(document, "textOutput").Contains("Exekveringstid"));

                string output = Text(document, "textOutput");
                Assert.DoesNotContain("hela", output);
                Assert.Contains("vald", output);
                // The failing second statement's error also shows in the output pane.
                Assert.Contains("no such table: saknas", output);
            }
        }

        [Fact]
        public void ResultToGridShowsOneGridPerResultSetTheLastFilling()
        {
            using (var host = new TestHost())
            {
                QueryDocument document = host.Document;
                // Ctrl+2 sends the results to grids.
                host.Run(document, "SELECT 1 AS a; SELECT 2 AS b;", Keys.D2);

                var panel = Field<Panel>(document, "panelResult");
                var grids = panel.Controls.OfType<DataGridView>().ToList();
                Assert.True(panel.Visible);
                // Two result sets give two grids and one splitter, and only one grid fills the
                // rest of the panel.
                Assert.Equal(2, grids.Count);
                Assert.Single(panel.Controls.OfType<Splitter>());
                Assert.Single(grids, g => g.Dock == DockStyle.Fill);
            }
        }

        [Fact]
        public void ResultToFileWritesTheTextOutputToTheChosenFile()
        {
            using (var host = new TestHost())
            {
                // The save dialog must open in the current directory with resultat.txt offered,
                // since Return alone is expected to write that file.
                Directory.SetCurrentDirectory(host.Folder);
                string file = Path.Combine(host.Folder, "resultat.txt");
                // Queued before the run, since the dialog blocks the window until Return arrives a
                // second later.
                XdoTool("key Return");
                host.Run(host.Document, "SELECT 'i fil' AS a;", Keys.D3);

                Assert.Contains("[a]", File.ReadAllText(file));
                Assert.Contains("i fil", File.ReadAllText(file));
                // After a run to file the messages pane is the one showing.
                Assert.True(Field<TextEditorControl>(host.Document, "textMessages").Visible);

                // A file that cannot be written is reported, not only logged.
                using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    // Two Returns a second apart answer the save dialog and the one that follows
                    // it.
                    XdoTool("key Return sleep 1 key Return");
                    Key(host.Document, Keys.F5);
                    // Waiting for the error line proves the failure reached the output pane.
                    Pump(() => Text(host.Document, "textOutput").Contains("Fel vid körning av fråga:"));
                }
            }
        }

        [Fact]
        public void CancelStopsARunningQueryAndTheNextRunWorks()
        {
            using (var host = new TestHost())
            {
                QueryDocument document = host.Document;
                // An aggregate works long before its first row; the attention must stop it all the same.
                document.TextEditor.Text = "WITH n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 300000000) SELECT count(*) AS antal FROM n;";
                // F5 starts the query on its worker, so Key returns while the count still runs.
                Key(document, Keys.F5);
                var watch = System.Diagnostics.Stopwatch.StartNew();
                // Two seconds of pumping let the query get well under way before it is cancelled.
                Pump(() => watch.ElapsedMilliseconds > 2000);

                Key(document, Keys.F6);
                // IsRunning of the private ThreadedQuery turns false once the cancel has ended the
                // run.
                Pump(() => !Field<ThreadedQuery>(document, "query").IsRunning);
                Assert.Contains("Avbryter fråga.", Text(document, "textMessages"));

                host.Run(document, "SELECT 'igen' AS a;");
                // The limit holds the whole test, the two second wait and the second run included,
                // to twelve seconds.
                Assert.InRange(watch.ElapsedMilliseconds, 0, 12000);
                Assert.Contains("igen", Text(document, "textOutput"));
            }
        }

        [Fact]
        public void ParseReportsAnUnknownTableAndOkWithoutRunning()
        {
            using (var host = new TestHost())
            {
                QueryDocument document = host.Document;
                document.TextEditor.Text = "CREATE TABLE t(a INT); SELECT * FROM saknas;";
                // F7 only validates; the unknown table is reported even though the batch creates
                // another table first.
                Key(document, Keys.F7);
                Assert.Contains("no such table: saknas", Text(document, "textOutput"));

                document.TextEditor.Text = "CREATE TABLE t(a INT);";
                Key(document, Keys.F7);
                // A valid batch prints Validerar fråga., the Exekveringstid line straight after it
                // with no line break, and a last line OK.
                Assert.StartsWith("Validerar fråga.Exekveringstid", Text(document, "textOutput"));
                Assert.EndsWith("\nOK.", Text(document, "textOutput"));

                // Table t is missing because validating ran nothing, even though the second F7
                // batch creates it.
                host.Run(document, "SELECT * FROM t;");
                Assert.Contains("no such table: t", Text(document, "textOutput"));
            }
        }

        [Fact]
        public void OutputButtonsAreExclusiveAndTabsSwitchPanes()
        {
            using (var host = new TestHost())
            {
                QueryDocument document = host.Document;
                var strip = Field<TabStrip>(document, "tabStripBottom");
                var results = Field<TabStripButton>(document, "tabStripButtonResults");
                var messages = Field<TabStripButton>(document, "tabStripButtonMessages");
                TabStripButton changedTo = null;
                // The event's SelectedTab is kept to check which tab the strip reported.
                strip.SelectedTabChanged += (s, e) => changedTo = e.SelectedTab;

                // Ctrl+2 picks grid output; clicking the results tab then shows the grid panel.
                Key(document, Keys.D2 | Keys.Control);
                results.PerformClick();

                Assert.True(Field<ToolStripButton>(document, "toolButtonResultToGrid").Checked);
                Assert.False(Field<ToolStripButton>(document, "toolButtonResultToText").Checked);
                Assert.False(Field<ToolStripButton>(document, "toolButtonResultToFile").Checked);
                Assert.Same(results, changedTo);
                // Only the results tab is both selected and checked.
                Assert.True(results.IsSelected && results.Checked && !messages.IsSelected && !messages.Checked);
                Assert.True(Field<Panel>(document, "panelResult").Visible);

                // Clicking the messages tab shows the messages pane and hides the grid panel.
                messages.PerformClick();

                Assert.Same(messages, strip.SelectedTab);
                Assert.True(Field<TextEditorControl>(document, "textMessages").Visible);
                Assert.False(Field<Panel>(document, "panelResult").Visible);
            }
        }

        [Fact]
        public void ToggleCommentCommentsSelectedLinesAndUncommentsWhenAllAre()
        {
            using (var host = new TestHost())
            {
                TextEditorControl editor = host.Document.TextEditor;
                editor.Text = "SELECT 1\nSELECT 2\nSELECT 3";
                editor.ActiveTextAreaControl.SelectionManager.SetSelection(new Point(3, 0), new Point(0, 2));

                // Ctrl+Alt+C does the same as the toolbar's toggle button.
                Key(host.Document, Keys.C | Keys.Control | Keys.Alt);
                Assert.Equal("--SELECT 1\n--SELECT 2\nSELECT 3", editor.Text);

                // Both selected lines now start with --, so the toggle takes the markers off.
                Click(host.Document, "toolButtonToggleComment");
                Assert.Equal("SELECT 1\nSELECT 2\nSELECT 3", editor.Text);

                // Without a selection the caret's line alone; one uncommented line comments them all.
                editor.ActiveTextAreaControl.SelectionManager.SetSelection(new Point(4, 2), new Point(4, 2));
                Click(host.Document, "toolButtonToggleComment");
                editor.ActiveTextAreaControl.SelectionManager.SetSelection(new Point(0, 1), new Point(8, 2));
                Click(host.Document, "toolButtonToggleComment");
                Assert.Equal("SELECT 1\n--SELECT 2\n----SELECT 3", editor.Text);
            }
        }

        [Fact]
        public void OpenAndSaveGoThroughDialogsWithModeFilterAndCtrlSSavesTheOpenFile()
        {
            using (var host = new TestHost())
            {
                QueryDocument document = host.Document;
                // The open dialog must start in Script_MSSQL under the current directory.
                Directory.CreateDirectory(Path.Combine(host.Folder, "Script_MSSQL"));
                Directory.SetCurrentDirectory(host.Folder);
                string file = Path.Combine(host.Folder, "Script_MSSQL", "q.sql");
                File.WriteAllText(file, "SELECT 1;");

                // Types the full path and presses Return in the open dialog a second later; Click
                // blocks until then.
                XdoTool("type --delay 20 " + file + "; xdotool key Return");
                Click(document, "toolOpen");

                var open = Field<OpenFileDialog>(document, "openFileDialog");
                Assert.Equal(Path.Combine(host.Folder, "Script_MSSQL"), open.InitialDirectory);
                // The filter lists every file first and SQL files among the rest.
                Assert.StartsWith("Alla filer|*.*|", open.Filter);
                Assert.Contains("|SQL|*.sql", open.Filter);
                Assert.Equal("SELECT 1;", document.TextEditor.Text);
                // The tab text names the opened file.
                Assert.Contains(file, document.TabText);

                document.TextEditor.Text = "SELECT 2;";
                // Ctrl+S writes to the file already open without a dialog, since no keys are
                // queued for one.
                Key(document, Keys.S | Keys.Control);
                Assert.Equal("SELECT 2;", File.ReadAllText(file));

                string copy = Path.Combine(host.Folder, "kopia.sql");
                XdoTool("type --delay 20 " + copy + "; xdotool key Return");
                // Save asks for a name through its dialog, so the copy goes to the typed path.
                Click(document, "toolSave");
                Assert.Equal("SELECT 2;", File.ReadAllText(copy));
            }
        }

        [Fact]
        public void EditorColoursSqlKeywords()
        {
            using (var host = new TestHost())
            {
                // select in lower case is still coloured, so keywords match in any case; naam is
                // no keyword.
                host.Document.TextEditor.Text = "select naam FROM t";
                TextArea area = host.Document.TextEditor.ActiveTextAreaControl.TextArea;

                // Offsets 0 to 6 hold select, 7 to 11 naam.
                area.Select(0, 6);
                Assert.Equal(Color.Blue.ToArgb(), area.SelectionColor.ToArgb());
                area.Select(7, 4);
                Assert.Equal(area.ForeColor.ToArgb(), area.SelectionColor.ToArgb());
            }
        }

        [Fact]
        public void CtrlSpaceOffersTablesReadAgainAfterConnectionChange()
        {
            using (var host = new TestHost())
            {
                QueryDocument document = host.Document;
                // The table is made, then choosing Lokal again makes the cache read the schema
                // anew.
                host.Run(document, "CREATE TABLE kund(kundnr INT, namn TEXT);");
                host.Form.SelectAlias("Lokal");
                Pump(() => document.DbCache.Tables.Any(t => t.Name == "kund"));

                document.TextEditor.Text = "SELECT * FROM ku";
                // Column 16 is the end of SELECT * FROM ku, so the prefix ku is what is completed.
                document.TextEditor.ActiveTextAreaControl.Caret.Position = new Point(16, 0);
                // Key reaches only the window's own KeyDown, so Ctrl+Space goes as a real key to
                // the focused text area.
                XdoTool("windowfocus " + document.TextEditor.ActiveTextAreaControl.TextArea.Handle + "; xdotool key ctrl+space");
                Pump(() => Application.OpenForms.OfType<CodeCompletionWindow>().Any());

                CodeCompletionWindow window = Application.OpenForms.OfType<CodeCompletionWindow>().Single();
                // For ku the table kund comes before its column kundnr.
                Assert.Equal(new[] { "kund", "kundnr" }, window.Items.Cast<ICompletionData>().Select(d => d.Text));
                XdoTool("key Return");
                // Return takes the first entry, and ku becomes kund.
                Pump(() => document.TextEditor.Text == "SELECT * FROM kund");
            }
        }

        [Fact]
        public void FailingSchemaReadWarnsAndLeavesCompletionEmpty()
        {
            using (var host = new TestHost())
            {
                QueryDocument document = host.Document;
                // Built apart from the window on the document's cache, so its list can be read
                // with no popup.
                var provider = new DatabaseCompletionDataProvider(host.Plugin, document.CompletionImageList, document.DbCache);
                TextArea area = document.TextEditor.ActiveTextAreaControl.TextArea;
                host.Run(document, "CREATE TABLE kund(kundnr INT);");
                host.Form.SelectAlias("Lokal");
                // Waits until the first schema read has put kund in the list.
                Pump(() => provider.GenerateCompletionData("dummyfile", area, ' ').Any(d => d.Text == "kund"));
                bool warned = false;
                // Hooked after the first read, so only the read for the next alias can set it.
                document.DbCache.WarnMessage += (s, e) => warned = true;

                // The host switches to an alias whose server is not there; the old tables go.
                host.Form.SelectAlias("Ingen");
                Pump(() => warned);

                // After the failed read the list is empty rather than the old one with kund.
                Assert.Empty(provider.GenerateCompletionData("dummyfile", area, ' '));
            }
        }

        [Fact]
        public void InfoBarSaysNoConnectionAndHidesOnClickOrAfterThreeSeconds()
        {
            using (var host = new TestHost())
            {
                QueryDocument document = host.Document;
                var bar = Field<Panel>(document, "panelInfoBar");

                // The fresh window's first message comes from the query's worker thread.
                host.Run(document, "SELECT 1 AS a;");
                Assert.True(bar.Visible);
                // The bar hides on its own; five seconds leaves room over the three in the test's
                // name.
                Pump(() => !bar.Visible, 5000);

                // Ingen has an empty connection string, so F5 finds no connection chosen.
                host.Form.Alias.Select("Ingen");
                Key(document, Keys.F5);
                Assert.True(bar.Visible);
                Assert.Equal("Ingen databasanslutning är vald.", Field<Label>(document, "labelInfoBar").Text);
                // OnMouseClick is protected, so reflection raises the label's click as a left
                // mouse click at (5, 5).
                typeof(Control).GetMethod("OnMouseClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(Field<Label>(document, "labelInfoBar"), new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
                Assert.False(bar.Visible);

                // A server that cannot be reached is told on the bar; Run throws nothing.
                host.Form.Alias.Select("Borta");
                Key(document, Keys.F5);
                Assert.True(bar.Visible);
                // Borta points at port 1 on this machine, where the connect fails, and the error's
                // text shows on the bar.
                Assert.Contains("Snix_Connect", Field<Label>(document, "labelInfoBar").Text);
            }
        }

        [Fact]
        public void ClosingUnhooksTheWindowAndClosesItsConnection()
        {
            using (var host = new TestHost())
            {
                // Show opens the plug-in's window docked as a document.
                host.Plugin.Show(WeifenLuo.WinFormsUI.Docking.DockState.Document);
                QueryDocument document = host.Plugin.OpenDocuments.Single();
                host.Run(document, "SELECT 1 AS a;");
                // The connection is taken before Close so its state can be checked after.
                var connection = Field<SqlConnection>(document, "dbConnection");

                document.Close();

                Assert.Empty(host.Plugin.OpenDocuments);
                Assert.Equal(System.Data.ConnectionState.Closed, connection.State);
                // The host's private PluginEvent field holds the delegate; the closed window's
                // handler must be gone from it.
                var handlers = Field<EventHandler<PluginEventArgs>>(host.Form.PluginHost, "PluginEvent").GetInvocationList();
                Assert.DoesNotContain(handlers, h => h.Target == document);
            }
        }
    }
}
