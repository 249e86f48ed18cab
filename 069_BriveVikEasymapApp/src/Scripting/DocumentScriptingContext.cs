using System.ComponentModel;
using BriveVik.Data.Common.Scripting;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.Scripting
{
    /// <summary>
    /// Scripting context of macros and expressions that run in a document: the document serves
    /// the services of the context (data sources, layers, settings).
    /// </summary>
    public class DocumentScriptingContext : DefaultScriptingContext
    {
        public DocumentScriptingContext(EMDocument doc)
        {
            Document = doc;
            ServiceProvider = doc;
        }

        /// <summary>
        /// The document the macros run in.
        /// </summary>
        [Browsable(false)]
        public EMDocument Document { get; private set; }

        public override void Dispose()
        {
            base.Dispose();
            Document = null;
        }
    }
}
