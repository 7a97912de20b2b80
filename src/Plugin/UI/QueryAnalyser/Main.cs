/*
 * Opens SQL query editor windows as docked documents and keeps each document it docks in a list.
 * Show and every OpenFile overload create a new QueryDocument through ShowQueryDocument, which
 * adds it to that list and docks it. OpenFile also loads the file if it exists and makes the new
 * document the main interface. A layout restore passes its persisted string back into OpenFile.
 * Initialize must run first, because it creates the list.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using log4net;
using ICSharpCode.TextEditor;
using PluginInterface;
using WeifenLuo.WinFormsUI.Docking;

namespace Plugin.UI.QueryAnalyser
{
	public enum TextOutputDirection
	{
		/// <summary>
		/// Endast resultviewen ska visas.
		/// </summary>
		Result,
		/// <summary>
		/// Endast meddelanderuten ska visas.
		/// </summary>
		Messages,
		/// <summary>
		/// Båda resultat- och meddelanderuten ska visas.
		/// </summary>
		Both,
	}

	public enum QueryOutput
	{
		/// <summary>
		/// Skicka informationen som text i meddelanderuten.
		/// </summary>
		ToText,
		/// <summary>
		/// Skicka informationen i resultatrutorna.
		/// </summary>
		ToGrid,
		/// <summary>
		/// Skicka informationen till en fil på disk.
		/// </summary>
		ToFile,
	}

	public class Main : UIPluginBase
	{
		private static ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

		private Alias.Alias alias;
		/// <summary>
		/// Stays null until Initialize runs; ShowQueryDocument adds every docked document to it.
		/// </summary>
		private List<QueryDocument> openDocuments;
		/// <summary>
		/// Created lazily by MainInterface and replaced by each OpenFile call.
		/// </summary>
		private QueryDocument mainInterface;

		#region Properties

		public override string Name
		{
			get { return "QueryAnalyser"; }
		}

		public override string Description
		{
			get { return "Verktyg för att redigera och ställa frågor direkt till databasen. Klon av Microsofts motsvarande verktyg."; }
		}

		public override string Author
		{
			get { return "Erik Lindqvist"; }
		}

		#endregion Properties

		public override void Initialize()
		{
			openDocuments = new List<QueryDocument>();
		}

		public override void Dispose()
		{

		}

		

		#region PluginBase implementations

		public override string Caption
		{
			get { return "SQL Fönster"; }
		}

		public override UIPluginCategory Category
		{
			get { return UIPluginCategory.General; }
		}

		public override void Show(DockState dockState)
		{
			this.ShowQueryDocument(dockState);
		}

		private QueryDocument ShowQueryDocument(DockState state)
		{
			// Each call creates a new document; an existing one is never reused.
			QueryDocument doc = new QueryDocument(this);

			OpenDocuments.Add(doc);

			doc.Show(DockPanel, state);

			return doc;
		}

		public override DockContent MainInterface
		{
			get
			{
				// A disposed window is replaced rather than returned. The replacement is neither
				// docked nor added to OpenDocuments.
				if (mainInterface == null || mainInterface.IsDisposed)
				{
					mainInterface = new QueryDocument(this);
				}

				return mainInterface;
			}
		}

		#endregion PluginBase implementations

		public List<QueryDocument> OpenDocuments
		{
			get { return openDocuments; }
		}

		public Alias.Alias Alias
		{
			get
			{
				// The alias is resolved once and cached. Inside the plugin environment it comes
				// from the host's services; otherwise a standalone instance is created and
				// initialized here.
				if (this.alias == null)
				{
					if (IsInPluginEnvironment)
					{
						this.alias = (Alias.Alias)Host.PluginServices.GetInstance(typeof(Alias.Alias));
					}
					else
					{
						this.alias = new Alias.Alias();
						this.alias.Initialize();
					}
				}

				return this.alias;
			}
		}

		public override IDockContent GetInstanceFromPersistentString(string persistentString)
		{
			// A string for any other content type gives null, so this plugin does not restore it.
			if (!persistentString.StartsWith(typeof(QueryDocument).FullName))
			{
				return null;
			}

			string path = string.Empty;

			try
			{
				// The path is the text after the first colon. With no colon, IndexOf gives -1 and
				// the whole string becomes the path.
				path = persistentString.Substring(persistentString.IndexOf(":") + 1);
			}
			catch
			{
			}

			return this.OpenFile(path);
		}

		public QueryDocument OpenFile(string fileName)
		{
			QueryDocument doc = ShowQueryDocument(DockState.Document);

			// An empty or missing path still leaves a blank document open.
			if (fileName != null && fileName.Length > 0 && System.IO.File.Exists(fileName))
			{
				doc.OpenFile(fileName);
			}

			this.mainInterface = doc;

			return doc;
		}

		public QueryDocument OpenFile(string fileName, int line)
		{
			QueryDocument doc = this.OpenFile(fileName);

			doc.TextEditor.ActiveTextAreaControl.Caret.Line = line;
			doc.TextEditor.ActiveTextAreaControl.ScrollToCaret();

			return doc;
		}

		public QueryDocument OpenFile(string fileName, int selectStartLine, int selectEndLine)
		{
			QueryDocument doc = this.OpenFile(fileName);

			Point p1 = new Point(0, selectStartLine);
			Point p2 = new Point(0, selectEndLine + 1);

			doc.TextEditor.ActiveTextAreaControl.SelectionManager.SetSelection(p1, p2);
			doc.TextEditor.ActiveTextAreaControl.Caret.Position = p1;
			doc.TextEditor.ActiveTextAreaControl.ScrollToCaret();

			return doc;
		}

	}
}
