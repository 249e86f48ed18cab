/*
 * Combinable byte flags; All is 255 and so sets all eight bits, including unnamed ones.
 */
using System;

namespace BriveVik.Maps.Aggregation.Layer
{
    [Flags]
    public enum DrawSperrungParts : byte
    {
        Zuordnungssperrung = 1,
        Distriktsperrung = 2,
        ZusatzSperrung = 4,
        All = 255
    }
}
