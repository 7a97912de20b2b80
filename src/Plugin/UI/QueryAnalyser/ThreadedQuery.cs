/*
 * Runs one SqlCommand on a background STA thread and shows its results as fixed-width text, as
 * text written to a chosen file, or as stacked DataGridViews in a panel. Execute stops any live
 * run, records the output kind and starts a thread on RunComand, which picks the writer for that
 * kind and then reports the elapsed time. Parse instead runs on the caller's thread, always to
 * text, with the batch wrapped in SET NOEXEC so the server compiles it without running it. All
 * text goes through the append delegate, which ExecToFile swaps for a file writer during its run
 * and then restores. The grid helpers re-enter themselves on the panel's UI thread through Invoke
 * when called from the worker.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using log4net;
using Plugin.UI.QueryAnalyser.Properties;

namespace Plugin.UI.QueryAnalyser
{
    /// <summary>
    /// Keeps one command and one panel for its whole life; Execute stops a live run before it
    /// starts another, so the runs it starts do not overlap.
    /// </summary>
    public class ThreadedQuery
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType); 
        public Action<string> ShowInfoMessage;

        /// <summary>
        /// appendMethod receives every line of output and is invoked on the worker thread during
        /// Execute, so a delegate that touches controls has to marshal the call itself.
        /// </summary>
        public ThreadedQuery(SqlCommand cmd, Panel gridContainer, AppendTextMethod appendMethod)
        {
            _gridContainer = gridContainer;
            append = appendMethod;
            _command = cmd;
        }

        Thread _thread;
        SqlCommand _command;
        private Panel _gridContainer;
        /// <summary>
        /// Replaced by fileLogger while ExecToFile runs, then put back.
        /// </summary>
        AppendTextMethod append;
        /// <summary>
        /// Read by RunComand to choose the writer; Execute and Parse set it before each run.
        /// </summary>
        QueryOutput _outputTarget;
        /// <summary>
        /// Only open during ExecToFile; fileLogger writes to it.
        /// </summary>
        StreamWriter _sw;

        /// <summary>
        /// Returns at once; results arrive later through the append delegate or the panel.
        /// </summary>
        public void Execute(QueryOutput output)
        {
            // Cancels and aborts a previous run first, so its thread no longer uses the fields
            // overwritten below.
            Stop();
            _outputTarget = output;

            _thread = new Thread(RunComand);
            _thread.Priority = ThreadPriority.Normal;
            _thread.IsBackground = true;
            // STA is needed because ExecToFile shows a SaveFileDialog on this thread, and WinForms
            // common dialogs require an STA thread.
            _thread.SetApartmentState(ApartmentState.STA);
            _thread.Start();
        }

        /// <summary>
        /// Does nothing when no run was started or the last one has finished.
        /// </summary>
        public void Stop()
        {
            if (_thread != null && _thread.IsAlive)
            {
                try
                {
                    // The attention tells the server to stop sending, so closing the reader need
                    // not drain the remaining rows.
                    _command.Cancel();
                }
                finally
                {
                    // Sits in finally so the thread is aborted even when Cancel throws.
                    _thread.Abort();
                }
            }
        }

        public bool IsRunning
        {
            get
            {
                return _thread != null && _thread.IsAlive;
            }            
        }

        public void Parse()
        {
            string prekomm = Command.CommandText;
            // For "SELECT 1" the text becomes "SET NOEXEC ON", a blank line, "SELECT 1", a blank
            // line, "SET NOEXEC OFF".
            Command.CommandText = "SET NOEXEC ON" + Environment.NewLine + Environment.NewLine + prekomm + Environment.NewLine + Environment.NewLine + "SET NOEXEC OFF";
            try
            {
                // The ToText setting stays until the next Execute replaces it.
                _outputTarget = QueryOutput.ToText;
                RunComand();
            }
            finally
            {
                // Restored in finally, so the user's text comes back even if the run throws.
                Command.CommandText = prekomm;
            }

        }

        /// <summary>
        /// An output kind other than the three below runs nothing but still reports a time.
        /// </summary>
        private void RunComand()
        {
            try
            {
                DateTime t1 = DateTime.Now;
                if (_outputTarget == QueryOutput.ToText)
                {
                    ExecToText();
                }
                else if (_outputTarget == QueryOutput.ToGrid)
                {
                    ExecToGrid();
                }
                else if (_outputTarget == QueryOutput.ToFile)
                {
                    ExecToFile();
                }

                // The difference is a TimeSpan printed with its own format, e.g. 00:00:01.2500000.
                // In a file run this line is written after append is restored, so it goes to the
                // text output, not the file.
                AppendMessage("Exekveringstid: " + (DateTime.Now-t1));
            }
            catch (Exception ex)
            {
                // Stop aborts the worker, and the ThreadAbortException lands here. So a user stop
                // only logs; it prints no error text.
                if (!(ex is ThreadAbortException))
                {
                    Print("Fel vid körning av fråga:" + Environment.NewLine + ex.Message);
                }
                log.Debug("Exception vid fråga:",ex);
                // An abort that lands inside ExecuteReader leaves its reader open on the connection,
                // so the connection is closed and the next run opens a new one.
                if (ex is ThreadAbortException)
                {
                    Command.Connection.Close();
                }
            }

        }

        /// <summary>
        /// Shows the dialog on the worker thread; if the user cancels, the query is not run.
        /// </summary>
        private void ExecToFile()
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.RestoreDirectory = true;

            saveFileDialog1.InitialDirectory = Directory.GetCurrentDirectory();
            saveFileDialog1.Title = "Spara fil";
            saveFileDialog1.Filter = "SQL (*.sql) | *.sql";
            saveFileDialog1.FileName = "resultat.txt";
            if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                return;

            // endtext keeps the original delegate so the finally block can restore it; without
            // that, later runs would keep writing to a closed stream.
            AppendTextMethod endtext = append;
            append = fileLogger;
            FileStream filestream = null;
            try
            {
                // FileMode.Create truncates a file that already exists.
                filestream = new FileStream(saveFileDialog1.FileName, FileMode.Create);
                _sw = new StreamWriter(filestream);
                ExecToText();
            }
            finally
            {
                append = endtext;
                if (_sw != null)
                    _sw.Close();
                if (filestream != null)
                    filestream.Close();
            }
        }

        /// <summary>
        /// Writes the text as given and ignores the direction.
        /// </summary>
        private void fileLogger(string text, TextOutputDirection direction)
        {
            _sw.Write(text);
        }

        /// <summary>
        /// Errors from executing or reading are written as text instead of reaching RunComand, so a
        /// failed query still prints an execution time. A ThreadAbortException is also caught and
        /// printed here, but the runtime raises it again at the end of the catch, so RunComand
        /// still sees it.
        /// </summary>
        private void ExecToText()
        {
            try
            {
                using (SqlDataReader dr = Command.ExecuteReader(CommandBehavior.KeyInfo))
                {
                    int charsWide = 0;
                    // Each pass prints one result set, an empty one with its header and rules. The
                    // loop ends when NextResult has passed the last one and no columns are left.
                    while (dr.FieldCount > 0)
                    {
                        StringBuilder builder = new StringBuilder();
                        DataTable schemaTable = dr.GetSchemaTable();
                        // Both arrays are indexed by schema row, which matches the reader's column
                        // ordinal used in the row loop.
                        int[] columnSizes = new int[schemaTable.Rows.Count];
                        bool[] isLongType = new bool[schemaTable.Rows.Count];
                        int rowcount = 0;
                        for (int i = 0; i < schemaTable.Rows.Count; i++)
                        {
                            DataRow r = schemaTable.Rows[i];
                            string colName = "[" + r["ColumnName"].ToString() + "]";
                            isLongType[i] = bool.Parse(r["IsLong"].ToString());

                            // Long columns get their own width, max(name length, 6) + 1, because
                            // ColumnSize is not usable for them. For example, "[Photo]" gives 8.
                            // Their NULL and (BLOB) cells use it too.
                            columnSizes[i] = isLongType[i] ? Math.Max(colName.Length,"(BLOB)".Length)+1 : GetColumnWidth(r, colName);
                            builder.Append( colName.PadRight(columnSizes[i], ' '));
                        }
                        // Two columns padded to 5 and 8 give a 13-character header and a rule of
                        // 12 '=' signs.
                        charsWide = builder.Length - 1;
                        builder.AppendLine(); //skriv ut hela huvudet
                        builder.AppendLine("=".PadRight(charsWide, '='));
                        AppendMessage(builder.ToString());

                        StringBuilder builder2 = new StringBuilder();

                        int recrows=0;

                        while (dr.Read())
                        {
                            builder = new StringBuilder();
                            for (int i = 0; i < dr.FieldCount; i++)
                            {
                                if (dr.IsDBNull(i))
                                {
                                    builder.Append( "NULL".PadRight(columnSizes[i],' '));
                                }
                                else if (isLongType[i])
                                {
                                    builder.Append( "(BLOB)".PadRight(columnSizes[i],' '));
                                }
                                else
                                {
                                    // PadRight never truncates, so a value longer than its width
                                    // pushes the later columns right.
                                    builder.Append( dr.GetValue(i).ToString().PadRight(columnSizes[i], ' '));
                                }
                            }
                            
                            builder2.AppendLine(builder.ToString());
                            rowcount++;
                            recrows++;
                            // After every 20001 rows the buffered text is sent and a new buffer is
                            // started, which bounds memory on large results.
                            if (recrows > 20000)
                            {
                                AppendMessage(builder2.ToString());
                                builder2 = new StringBuilder();
                                recrows = 0;
                            }
                           
                        }
                        builder2.AppendLine("=".PadRight(charsWide, '='));
                        AppendMessage(builder2.ToString());
                        Print(string.Empty);
                        // Moves to the next result set; its FieldCount decides whether the loop
                        // runs again.
                        dr.NextResult();
                    }
                }
            }
            catch (Exception ex)
            {
                AppendMessage(ex.Message);
            }
        }

        /// <summary>
        /// The width is the precision for fixed-width numeric columns, otherwise ColumnSize, plus
        /// one, but never less than the bracketed name plus one. An int with precision 10 named
        /// [Id] gives max(11, 5) = 11; an nvarchar(3) named [Code] gives max(4, 7) = 7.
        /// </summary>
        private int GetColumnWidth(DataRow r, string colName)
        {
            int result;
            if (ColumnDataIsFixedWidth(r))
            {
                result = int.Parse(r["NumericPrecision"].ToString());
            }
            else
            {
                result = int.Parse(r["ColumnSize"].ToString());
            }
            result++;

            return Math.Max(result, colName.Length + 1);
        }

        /// <summary>
        /// A NumericPrecision of 255 counts as not fixed, so ColumnSize is used instead.
        /// </summary>
        private static bool ColumnDataIsFixedWidth(DataRow r)
        {
            return r["NumericPrecision"] != DBNull.Value && !(int.Parse(r["NumericPrecision"].ToString()) == 255);
        }

        private void Print(string text)
        {
            AppendMessage(text + Environment.NewLine);
        }

        /// <summary>
        /// Every line, error text included, goes through whichever delegate append holds at that
        /// moment, tagged as Result.
        /// </summary>
        private void AppendMessage(string text)
        {
            append.Invoke(text, TextOutputDirection.Result);
        }

        public delegate void AppendTextMethod(string text, TextOutputDirection dir);

        /// <summary>
        /// Lets CreateGridDataSource be passed to Invoke with its two arguments.
        /// </summary>
        private delegate void GridUpdateDelegate(DataSet ds, DataTable table);

        /// <summary>
        /// Each table gets a grid bound to the shared DataSet through DataMember, followed by a
        /// splitter the user can drag to resize it.
        /// </summary>
        private void CreateGridDataSource(DataSet ds, DataTable table)
        {
            if (_gridContainer.InvokeRequired)
            {
                // Invoke blocks the worker until the UI thread has added the controls.
                _gridContainer.Invoke(new GridUpdateDelegate(CreateGridDataSource),new Object[]{ds,table});
            }
            else
            {

                DataGridView grid = new DataGridView();
                grid.Dock = DockStyle.Top;
                grid.DataSource = ds;
                grid.DataMember = table.TableName;
                // A size of 0 by 0 sets no limit in WinForms, so docking alone decides the grid's
                // size.
                grid.MinimumSize = new System.Drawing.Size(0, 0);
                grid.MaximumSize = new System.Drawing.Size(0, 0);
                _gridContainer.Controls.Add(grid);

                Splitter split = new Splitter();
                split.Dock = DockStyle.Top;
                _gridContainer.Controls.Add(split);
            }
        }

        private void CleanGrid(Panel container)
        {
            if (_gridContainer.InvokeRequired)
            {
                _gridContainer.Invoke(new Action<Panel>(CleanGrid), new Object[] { _gridContainer });
            }
            else
            {
                // The removed grids and splitters are disposed, so their handles and data sets
                // are released.
                Control[] removed = new Control[_gridContainer.Controls.Count];
                _gridContainer.Controls.CopyTo(removed, 0);
                _gridContainer.Controls.Clear();
                foreach (Control control in removed)
                {
                    control.Dispose();
                }
            }
        }

        /// <summary>
        /// Fill runs on the worker and loads every result set before the panel changes, so the old
        /// grids stay visible until the new data is ready; an error leaves them in place and prints
        /// its message.
        /// </summary>
        private void ExecToGrid()
        {
            try
            {
                SqlDataAdapter adapter = new SqlDataAdapter(Command);
                DataSet ds = new DataSet();
                // Several result sets become tables named Table, Table1 and so on, and those names
                // become each grid's DataMember.
                adapter.Fill(ds);
                CleanGrid(_gridContainer);
                DisableGridContainerPainting(_gridContainer);

                foreach (DataTable table in ds.Tables)
                {
                    CreateGridDataSource(ds, table);
                }

                RemoveLastSplitter(_gridContainer);
                EnableGridContainerPainting(_gridContainer);
            }
            catch (Exception ex)
            {
                AppendMessage(ex.Message);
            }
        }

        private void RemoveLastSplitter(Panel container)
        {
            if (_gridContainer.InvokeRequired)
            {
                _gridContainer.Invoke(new Action<Panel>(RemoveLastSplitter), new Object[] { _gridContainer });
            }
            else
            {
                if (_gridContainer.Controls.Count <= 0)
                    return;

                // Disposing the trailing splitter takes it out. Docking the last grid as Fill and
                // bringing it to the front makes it dock last, so it takes the remaining space.
                // With no tables the container is empty and the count check returns early.
                _gridContainer.Controls[_gridContainer.Controls.Count - 1].Dispose();
                Control lastcontrol = _gridContainer.Controls[_gridContainer.Controls.Count - 1];
                lastcontrol.Dock = DockStyle.Fill;
                lastcontrol.BringToFront();

                // Applies the new docking right away instead of waiting for the next layout pass.
                _gridContainer.PerformLayout();
            }
        }

        /// <summary>
        /// SuspendLayout defers docking while the grids are added, until the matching ResumeLayout
        /// call.
        /// </summary>
        private void DisableGridContainerPainting(Panel container)
        {
            if (_gridContainer.InvokeRequired)
            {
                _gridContainer.Invoke(new Action<Panel>(DisableGridContainerPainting), new Object[] { _gridContainer });
            }
            else
            {
                _gridContainer.SuspendLayout();
            }
        }

        /// <summary>
        /// ResumeLayout runs the layout that was deferred while the grids were added.
        /// </summary>
        private void EnableGridContainerPainting(Panel container)
        {
            if (_gridContainer.InvokeRequired)
            {
                _gridContainer.Invoke(new Action<Panel>(EnableGridContainerPainting), new Object[] { _gridContainer });
            }
            else
            {
                _gridContainer.ResumeLayout();
            }
        }

        private SqlCommand Command
        {
            get { return _command; }
        }


    }
}
