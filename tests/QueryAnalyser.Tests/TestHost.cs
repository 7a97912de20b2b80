using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Host;
using ICSharpCode.TextEditor;
using Plugin.UI.QueryAnalyser;
using SqlServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QueryAnalyser.Tests
{
    /// <summary>The host window with the plug-in, its alias pointed at the SQL Server stand-in.</summary>
    public sealed class TestHost : IDisposable
    {
        /// <summary>
        /// Made on the first host and shared by all; its data folder is new for each test process.
        /// </summary>
        private static readonly Lazy<TdsServer> Server = new Lazy<TdsServer>(() =>
        {
            var server = new TdsServer(0, Path.Combine(Path.GetTempPath(), "qa-tests-" + Guid.NewGuid().ToString("N")));
            server.Start();
            return server;
        });

        /// <summary>
        /// Each host takes the next number, so every host gets its own catalog name.
        /// </summary>
        private static int databases;

        public TestHost(string layoutFile = null, params string[] args)
        {
            Folder = Path.Combine(Path.GetTempPath(), "qa-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            string settings = Path.Combine(Folder, "Alias.config");
            File.WriteAllLines(settings, new[]
            {
                "Lokal=Data Source=127.0.0.1," + Server.Value.Port + ";Initial Catalog=test" + Interlocked.Increment(ref databases) + ";User ID=sa;Password=sa",
                "Ingen=",
                "Borta=Data Source=127.0.0.1,1;Initial Catalog=test;User ID=sa;Password=sa",
            });
            // Without a layout file the host gets a new one in its folder; a previous host's path
            // brings its windows back.
            Form = new HostForm(args) { LayoutFile = layoutFile ?? Path.Combine(Folder, "layout.xml") };
            Form.Alias.SettingsFile = settings;
            Form.Alias.Initialize();
            Form.Show();
            Pump(() => Document.IsHandleCreated);
        }

        public HostForm Form { get; private set; }
        public string Folder { get; private set; }

        public Main Plugin
        {
            get { return Form.Plugin; }
        }

        public QueryDocument Document
        {
            get { return (QueryDocument)Plugin.MainInterface; }
        }

        public static void Pump(Func<bool> until, int milliseconds = 15000)
        {
            var watch = Stopwatch.StartNew();
            while (!until())
            {
                // The condition is checked before each round, so one already true returns at once;
                // DoEvents lets UI work and posted calls run while the test waits.
                Assert.True(watch.ElapsedMilliseconds < milliseconds, "Timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static string Text(QueryDocument document, string pane)
        {
            return Field<TextEditorControl>(document, pane).Text;
        }

        /// <summary>A key as the window gets it, through its KeyDown event.</summary>
        public static void Key(Control control, Keys keys)
        {
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { new KeyEventArgs(keys) });
        }

        public static void Click(object owner, string button)
        {
            Field<ToolStripItem>(owner, button).PerformClick();
        }

        /// <summary>Real keys from the X server, a second from now, for dialogs and key chords.</summary>
        public static void XdoTool(string keys)
        {
            // Not waited for, so the caller can go on into a blocking dialog; callers chain more
            // commands with ; xdotool.
            Process.Start("bash", "-c \"sleep 1; xdotool " + keys + "\"");
        }

        /// <summary>Runs the editor's text and waits until the run's closing line.</summary>
        public void Run(QueryDocument document, string sql, Keys output = Keys.D1)
        {
            document.TextEditor.Text = sql;
            Key(document, output | Keys.Control);
            Key(document, Keys.F5);
            Pump(() => Text(document, "textOutput").Contains("Exekveringstid"));
        }

        public void Dispose()
        {
            Form.Close();
            Form.Dispose();
            Application.DoEvents();
        }
    }
}
