/*
 * Holds one shared debug switch for tracing map change work.
 */
using BriveVik.Common.Logging;

namespace BriveVik.Easymap.Controls.MapViewHelper.MapChange.Internal
{
    internal class MapChangeTrace
    {
        public static readonly DebugWriterSwitch Debug = new DebugWriterSwitch();
    }
}
