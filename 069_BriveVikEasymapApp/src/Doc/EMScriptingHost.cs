using System;
using BriveVik.Common.Scripting;
using Microsoft.Scripting.Hosting;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis;

namespace BriveVik.Easymap.App.Doc {
    /// <summary>
    /// Wrapper to run a script inside iron python.
    /// </summary>
    public sealed class EMScriptingHost : IScriptingHost, IDisposable {
        /// <summary>
        /// The script engine
        /// It is not used multiple times at the moment because it
        /// causes some problems.
        /// </summary>
        ScriptEngine _Engine;

        // For some reason it seems not to be enough to instanciate just one engine for EVERY
        // EMDocument. If you run a script, then NonType
        // objects seem to stay the same, even when the script is changed...

        internal EMScriptingHost(EMDocument doc) {
            Document = doc;
            // Each host creates its own engine, so scopes and script types are not shared between
            // documents.
            _Engine = IronPython.Hosting.Python.CreateEngine();
        }

        /// <summary>
        /// Reference to the BriveVik.Easymap.App.Doc.EMDocument which owns this host
        /// </summary>
        public EMDocument Document {
            get;
            private set;
        }

        /// <summary>
        /// Holds up to 20 scopes keyed by context object.
        /// </summary>
        Common.Collections.Cache<ScriptScope> _ScopeCache = new BriveVik.Common.Collections.Cache<ScriptScope>(20);

        /// <summary>
        /// Executes a script
        /// </summary>
        /// <param name="expression">The script code</param>
        /// <param name="context">The object which is seen inside iron python with the name "Me"</param>
        /// <returns>The return value of the script</returns>
        public object Execute(string expression, object context) {
            QueryScriptingObjectEventArgs args = EMApplication.Current.GetScriptingObject(Document, context);
            if (args == null || args.AddInContext == null)
                throw new Exception("101626102011");
            // A cached scope keeps the variables that earlier scripts left in it. The context
            // variables are set only when the scope is first created.
            ScriptScope scope = _ScopeCache[context];
            if (scope == null) {
                scope = _Engine.CreateScope();
                scope.SetVariable("Me", args.AddInContext);
                scope.SetVariable("Document", args.AddInDocument);
                scope.SetVariable("Application", args.AddInApplication);
                _ScopeCache[context] = scope;
            }

            object retValue = _Engine.Execute(expression, scope);
            return retValue;
        }

        public void Dispose() {
            // The scope cache is released and the engine's runtime is shut down here.
            _ScopeCache.Dispose();
            _Engine.Runtime.Shutdown();
        }
    }
}
