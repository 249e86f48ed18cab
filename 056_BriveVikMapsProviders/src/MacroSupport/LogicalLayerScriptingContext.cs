using System;
using BriveVik.Data.Common.Scripting;

namespace BriveVik.Maps.Providers.MacroSupport
{
    /// <summary>
    /// Scripting context of a logical layer: expressions are evaluated with the layer as context.
    /// </summary>
    public class LogicalLayerScriptingContext : DefaultScriptingContext
    {
        public LogicalLayerScriptingContext(ILogicalLayer layer)
        {
            Layer = layer;
        }

        /// <summary>
        /// The layer the expressions are evaluated for.
        /// </summary>
        public ILogicalLayer Layer { get; private set; }
    }
}
