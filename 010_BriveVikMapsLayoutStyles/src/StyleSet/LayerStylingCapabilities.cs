using System;

namespace BriveVik.Maps.Layout.Styles.StyleSet
{
    /// <summary>
    /// Flag values are distinct powers of two so capabilities can be combined; None is zero and
    /// must stay the empty set.
    /// </summary>
    [Flags()]
    public enum LayerStylingCapabilities
    {
        None = 0,
        AutomaticElementSelection = 0x1, //Kann das Programm automatisch entscheiden, ob das Objekt als Symbol, Fläche etc. dargestellt werden kann.
        PointLabelPlacement = 0x2,
        LineLabelPlacement = 0x4,
        AreaLabelPlacement = 0x8,
        AppliesToText = 0x10,
        Postscript = 0x20,

        // Other names the callers use for the values above.
        AppliesToPoint = PointLabelPlacement,
        SupportsLinearAlignment = LineLabelPlacement,
        AppliesToArea = AreaLabelPlacement,
    }
}
