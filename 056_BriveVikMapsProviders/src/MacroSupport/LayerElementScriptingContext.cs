using System;
using BriveVik.Data.Common.Scripting;

namespace BriveVik.Maps.Providers.MacroSupport
{
    /// <summary>
    /// Scripting context of one layer element: expressions are evaluated for the element.
    /// </summary>
    public class LayerElementScriptingContext : DefaultScriptingContext
    {
        public LayerElementScriptingContext(ILayerElement element)
        {
            Element = element;
        }

        /// <summary>
        /// The element the expressions are evaluated for.
        /// </summary>
        public ILayerElement Element { get; private set; }
    }
}
