/*
 * Text alignment constants: one horizontal and one vertical value form a UInt16, and since LEFT
 * and TOP are 0, zero means top-left.
 */
using System;

namespace BriveVik.Maps.Providers.MELRANIA.Element
{
    /// <summary>
    /// Kombination aus establishment alignement types
    /// </summary>
    public struct TextAusrichtungen
    {
        public const UInt16 TA_LEFT = 0;
        public const UInt16 TA_RIGHT = 2;
        public const UInt16 TA_CENTER = 6;

        public const UInt16 TA_TOP = 0;
        public const UInt16 TA_BOTTOM = 8;
        public const UInt16 TA_BASELINE = 24;

    }
}
