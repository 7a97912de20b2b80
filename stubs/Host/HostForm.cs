// Stand-in for the docking desktop host program that loads the plug-in, which cannot be had here:
// a window with a DockPanel that joins the plug-in to its host services and alias, lists it in a
// menu, keeps the layout between runs and opens the script named on its command line.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using log4net.Config;
using Plugin.UI.QueryAnalyser;
using PluginInterface;
using WeifenLuo.WinFormsUI.Docking;

namespace Host
{
    public class HostForm : Form
    {
        private readonly string[] args;
        private readonly ToolStripMenuItem aliasMenu = new ToolStripMenuItem("Alias");
        private readonly ToolStripMenuItem windowMenu = new ToolStripMenuItem("Fönster");

        public HostForm(string[] args)
        {
            this.args = args;
            Text = "Värdprogram";
            Size = new Size(1000, 700);
            LayoutFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "layout.xml");
            DockPanel = new DockPanel { Dock = DockStyle.Fill, Theme = new HostTheme(), DocumentStyle = DocumentStyle.DockingWindow };
            Alias = new Plugin.Alias.Alias();
            Alias.Initialize();
            PluginHost = new PluginHost();
            PluginHost.PluginServices.Add(Alias);
            Plugin = new Main { Host = PluginHost, DockPanel = DockPanel };
            Plugin.Initialize();

            var menu = new MenuStrip();
            var category = new ToolStripMenuItem(Plugin.Category.ToString());
            category.DropDownItems.Add(Plugin.Caption, null, (s, e) => Plugin.Show(DockState.Document)).ToolTipText = Plugin.Description;
            aliasMenu.DropDownOpening += (s, e) => ListAliases();
            windowMenu.DropDownOpening += (s, e) => ListWindows();
            menu.Items.Add(category);
            menu.Items.Add(aliasMenu);
            menu.Items.Add(windowMenu);
            MainMenuStrip = menu;
            Controls.Add(DockPanel);
            Controls.Add(menu);
        }

        public string LayoutFile { get; set; }
        public DockPanel DockPanel { get; private set; }
        public PluginHost PluginHost { get; private set; }
        public Plugin.Alias.Alias Alias { get; private set; }
        public Main Plugin { get; private set; }

        [STAThread]
        public static void Main(string[] args)
        {
            BasicConfigurator.Configure();
            Application.EnableVisualStyles();
            Application.Run(new HostForm(args));
        }

        /// <summary>Selects an alias and tells the plug-ins that the connection changed.</summary>
        public void SelectAlias(string name)
        {
            Alias.Select(name);
            PluginHost.RaisePluginEvent(this, new SelectedConnectionChangedEvent());
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (File.Exists(LayoutFile))
            {
                DockPanel.LoadFromXml(LayoutFile, Plugin.GetInstanceFromPersistentString);
            }

            Plugin.MainInterface.Show(DockPanel, DockState.Document);
            int[] lines = args.Skip(1).Select(int.Parse).ToArray();
            if (lines.Length == 2)
            {
                Plugin.OpenFile(args[0], lines[0], lines[1]);
            }
            else if (lines.Length == 1)
            {
                Plugin.OpenFile(args[0], lines[0]);
            }
            else if (args.Length == 1)
            {
                Plugin.OpenFile(args[0]);
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            DockPanel.SaveAsXml(LayoutFile);
            Plugin.Dispose();
            base.OnFormClosing(e);
        }

        private void ListAliases()
        {
            aliasMenu.DropDownItems.Clear();
            foreach (string name in Alias.Names)
            {
                string alias = name;
                var item = new ToolStripMenuItem(alias, null, (s, e) => SelectAlias(alias)) { Checked = alias == Alias.Selected };
                aliasMenu.DropDownItems.Add(item);
            }
        }

        /// <summary>The DockPanel's default theme draws no tabs, so its windows are picked and closed here.</summary>
        private void ListWindows()
        {
            windowMenu.DropDownItems.Clear();
            foreach (DockContent content in DockPanel.Documents.OfType<DockContent>().ToList())
            {
                DockContent window = content;
                windowMenu.DropDownItems.Add(new ToolStripMenuItem(window.TabText, null, (s, e) => window.Activate()) { Checked = window == DockPanel.ActiveDocument });
            }

            windowMenu.DropDownItems.Add("Stäng", null, (s, e) => ((DockContent)DockPanel.ActiveDocument)?.Close()).Enabled = DockPanel.ActiveDocument != null;
        }

        /// <summary>A theme made of the DockPanel's own default factories, which it can show content with.</summary>
        private class HostTheme : ThemeBase
        {
            public HostTheme()
            {
                DockPanelExtender defaults = new DockPanel().Theme.Extender;
                foreach (var factory in typeof(DockPanelExtender).GetProperties().Where(p => p.CanWrite))
                {
                    factory.SetValue(Extender, factory.GetValue(defaults));
                }
            }
        }
    }
}
