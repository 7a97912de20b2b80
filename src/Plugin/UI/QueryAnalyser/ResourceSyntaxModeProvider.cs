/*
 * Serves the text editor's syntax-highlighting definitions from resources embedded in this
 * assembly rather than from files on disk. The constructor reads the list of modes from an
 * embedded SyntaxModes.xml. GetSyntaxModeFile then opens the embedded resource named by each
 * mode's FileName.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using ICSharpCode.TextEditor.Document;

namespace Plugin.UI.QueryAnalyser
{
    public class ResourceSyntaxModeProvider : ISyntaxModeFileProvider
    {
        List<SyntaxMode> syntaxModes;

        public ICollection<SyntaxMode> SyntaxModes
        {
            get
            {
                return syntaxModes;
            }
        }

        public ResourceSyntaxModeProvider()
        {
            Assembly assembly = GetType().Assembly;
            Stream stream = assembly.GetManifestResourceStream( "Plugin.UI.QueryAnalyser.Resources.SyntaxModes.xml" );
            // If the index resource is missing, the list is left empty rather than null, so
            // SyntaxModes never returns null.
            if (stream != null)
            {
                this.syntaxModes = SyntaxMode.GetSyntaxModes( stream );
            }
            else
            {
                this.syntaxModes = new List<SyntaxMode>();
            }
        }

        public XmlTextReader GetSyntaxModeFile( SyntaxMode syntaxMode )
        {
            Assembly assembly = GetType().Assembly;
            return new XmlTextReader( assembly.GetManifestResourceStream( "Plugin.UI.QueryAnalyser.Resources." + syntaxMode.FileName ) );
        }

        public void UpdateSyntaxModeList()
        {
        }
    }
}
