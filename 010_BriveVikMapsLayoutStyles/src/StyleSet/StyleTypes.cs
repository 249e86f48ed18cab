using System;

namespace BriveVik.Maps.Layout.Styles.StyleSet
{
    /// <summary>
    /// Stil-Typen
    /// </summary>
    [Flags()]
    public enum StyleTypes : uint
    {
        //Achtung: Ist auch im Client ( im UI/Styles StyleTypes.cs ) enthalten
        None = 0x00000000,

        //->Blatt
        Text = 0x00000001,
        /// <summary>
        /// Each type takes its own bit so several can be combined in one value.
        /// </summary>
        Areal = 0x00000002,
        Line = 0x00000004,
        Symbol = 0x00000008,

        //Neue Typen Drei-D
        Extrusion = 0x00000010,

        /// <summary>
        /// Background is 0x20, which MaskBasic includes; MaskBasic is 0x2F = Text, Areal, Line,
        /// Symbol and Background, leaving out Extrusion at 0x10.
        /// </summary>
        Background = 0x00000020,

        /// <summary>
        /// Entspricht allen Verdecker-Typen
        /// </summary>
        /// <remarks>Zudem fehlt <see cref="Extrusion"/></remarks>
        MaskBasic = 0x0000002F,

        /// <summary>
        /// All 32 bits set, so any current or future type passes a test against this mask.
        /// </summary>
        MaskAll = 0xFFFFFFFF,

        /// <summary>
        /// Names of the same types as used by the vector tile styles and the layers.
        /// </summary>
        All = MaskAll,
        Labels = Text,
        Point = Symbol,
        Punctiform = Symbol,
        Linear = Line,
        Polygon = Areal,
        Area = Areal,
        PointShape = Symbol,
        PointText = Text,
        Unknown = None,

        //Bei Erweiterungen auch Funktion SelectionColorStyle aktualisieren
    }
}
