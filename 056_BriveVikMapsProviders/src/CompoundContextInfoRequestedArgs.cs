/*
 * Event data pairing a nearby layer with the context information supplied for it; both are
 * settable.
 */
using System;

namespace BriveVik.Maps.Providers
{
    public class CompoundContextInfoRequestedArgs : EventArgs
    {
        public ILogicalLayer LayerNearby { get; set; }
        public ICompoundContextInfos CompoundContextInfos { get; set; }


    }
}
