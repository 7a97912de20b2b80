/*
 * Opens a database completion popup in the query editor when Ctrl+Space is typed, then forwards
 * later keystrokes to that popup until it closes. Attach builds the instance and hooks the text
 * area's key handler and the editor's Disposed event. The only state kept between calls is the
 * currently open completion window.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using ICSharpCode.TextEditor;
using ICSharpCode.TextEditor.Gui.CompletionWindow;
using log4net;
using Plugin.UI.QueryAnalyser;
using WeifenLuo.WinFormsUI.Docking;

namespace Plugin.UI.QueryAnalyser.CodeCompletion
{
class TextAreaCompletion
{
	private readonly QueryDocument mainForm;
	private readonly TextEditorControl editor;
	private CodeCompletionWindow codeCompletionWindow;

	private TextAreaCompletion( QueryDocument mainForm, TextEditorControl editor )
	{
		this.mainForm = mainForm;
		this.editor = editor;
	}

	public static TextAreaCompletion Attach( QueryDocument mainForm, TextEditorControl editor )
	{
		var controller = new TextAreaCompletion( mainForm, editor );
		editor.ActiveTextAreaControl.TextArea.KeyEventHandler += controller.TextArea_KeyEventHandler;
		editor.Disposed += controller.CodeCompletionWindowClosed;
		return controller;
	}

	private bool CtrlDown
	{
		get
		{
			return ( Control.ModifierKeys & Keys.Control ) == Keys.Control;
		}
	}

	private bool TextArea_KeyEventHandler( char c )
	{
		// Keys go to an open popup first; when it handles the key, true is returned so the text
		// area does nothing further with it.
		if ( ( codeCompletionWindow != null ) && codeCompletionWindow.ProcessKeyEvent( c ) )
		{
			return true;
		}
		if ( ( c == ' ' ) && this.CtrlDown )
		{
			ICompletionDataProvider dataProvider = new DatabaseCompletionDataProvider( mainForm.OwnerPlugin, mainForm.CompletionImageList, mainForm.DbCache );
			codeCompletionWindow = CodeCompletionWindow.ShowCompletionWindow( mainForm, editor, "dummyfile", dataProvider, c );
			// ShowCompletionWindow may return null, so the Closed hook is added only when a window
			// actually appeared.
			if ( codeCompletionWindow != null )
			{
				codeCompletionWindow.Closed += CodeCompletionWindowClosed;
			}
		}
		return false;
	}

	/// <summary>
	/// Runs on both the popup's Closed and the editor's Disposed events; the null check turns any
	/// later call into a no-op.
	/// </summary>
	private void CodeCompletionWindowClosed( object sender, EventArgs e )
	{
		if ( codeCompletionWindow != null )
		{
			codeCompletionWindow.Closed -= CodeCompletionWindowClosed;
			codeCompletionWindow.Dispose();
			codeCompletionWindow = null;
		}
	}

	private static readonly ILog log = LogManager.GetLogger( System.Reflection.MethodBase.GetCurrentMethod().DeclaringType );
}
}
