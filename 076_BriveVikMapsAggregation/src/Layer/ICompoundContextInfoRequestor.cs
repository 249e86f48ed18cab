using System;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Layer
{
    /// <summary>
    /// Eine Ebene, die beim Zeichnen Informationen über benachbarte Ebenen (Sichtbarkeit) beim Host anfordert.
    /// </summary>
    public interface ICompoundContextInfoRequestor
    {
        event EventHandler<CompoundContextInfoRequestedArgs> CompoundContextInfoRequested;
    }
}
