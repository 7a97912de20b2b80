/*
 * Check how the plug-in joins the host: its menu entry opens a docked document window,
 * MainInterface is replaced once that window is closed, OpenFile places the caret or a selection
 * and opens a missing file as an empty window, a file from the command line comes back through the
 * saved layout, and the alias comes from the host or, outside it, from the plug-in itself. Each
 * test builds a TestHost and disposes it.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Plugin.UI.QueryAnalyser;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace QueryAnalyser.Tests
{
    /// <summary>Jobs 1 to 6: the plug-in as the host joins it.</summary>
    public class PluginTests
    {
        [Fact]
        public void HostListsPluginByCategoryAndCaptionAndItsItemDocksAWindow()
        {
            using (var host = new TestHost())
            {
                // Single fails the test when the category or the caption is missing or appears
                // more than once.
                var category = (ToolStripMenuItem)host.Form.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "General");
                ToolStripItem item = category.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "SQL Fönster");
                Assert.StartsWith("Verktyg", item.ToolTipText);

                item.PerformClick();

                // Single also proves the click opened exactly one window.
                QueryDocument document = host.Plugin.OpenDocuments.Single();
                Assert.Same(host.Form.DockPanel, document.DockPanel);
                Assert.Equal(DockState.Document, document.DockState);
            }
        }

        [Fact]
        public void MainInterfaceIsFreshOnceTheLastWasClosed()
        {
            using (var host = new TestHost())
            {
                QueryDocument first = host.Document;
                Assert.Same(first, host.Plugin.MainInterface);

                first.Close();

                Assert.NotSame(first, host.Plugin.MainInterface);
            }
        }

        [Fact]
        public void OpenFilePutsCaretOnLineOrSelectsRangeAndMissingFileOpensEmptyWindow()
        {
            using (var host = new TestHost())
            {
                string file = Path.Combine(host.Folder, "q.sql");
                File.WriteAllText(file, "a\nb\nc\nd\n");

                QueryDocument onLine = host.Plugin.OpenFile(file, 2);
                QueryDocument range = host.Plugin.OpenFile(file, 1, 2);
                QueryDocument missing = host.Plugin.OpenFile(Path.Combine(host.Folder, "saknas.sql"));

                Assert.Equal(new Point(0, 2), onLine.TextEditor.ActiveTextAreaControl.Caret.Position);
                Assert.Equal("b\nc\n", range.TextEditor.ActiveTextAreaControl.SelectionManager.SelectedText);
                Assert.Equal(string.Empty, missing.TextEditor.Text);
                Assert.Equal(3, host.Plugin.OpenDocuments.Count);
                // The last window opened, even the one for a missing file, becomes MainInterface.
                Assert.Same(missing, host.Plugin.MainInterface);
            }
        }

        [Fact]
        public void CommandLineOpensFileAndLayoutBringsItBackAtNextStart()
        {
            string file = Path.GetTempFileName(), layout;
            File.WriteAllText(file, "SELECT 1;\nSELECT 2;");
            using (var host = new TestHost(null, file, "1"))
            {
                Assert.Equal("SELECT 1;\nSELECT 2;", host.Plugin.OpenDocuments.Single().TextEditor.Text);
                // The layout path outlives the first host, so the second, started with it, must
                // reopen the file from the layout alone.
                layout = host.Form.LayoutFile;
            }

            using (var host = new TestHost(layout))
            {
                QueryDocument restored = host.Plugin.OpenDocuments.Single(d => d.TextEditor.FileName == file);
                Assert.Equal("SELECT 1;\nSELECT 2;", restored.TextEditor.Text);
            }
        }

        [Fact]
        public void AliasComesFromHostServicesInsideHostAndIsPrivateStandalone()
        {
            using (var host = new TestHost())
            {
                var standalone = new Main();

                Assert.Same(host.Form.Alias, host.Plugin.Alias);
                Assert.False(standalone.IsInPluginEnvironment);
                Assert.NotSame(host.Form.Alias, standalone.Alias);
                // Two reads give one instance, so the standalone alias is made once.
                Assert.Same(standalone.Alias, standalone.Alias);
                Assert.Equal("Lokal", standalone.Alias.Selected);
            }
        }
    }
}
