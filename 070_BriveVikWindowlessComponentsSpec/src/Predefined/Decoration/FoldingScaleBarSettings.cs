namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration
{
    public enum ScaleLabellingOptions
    {
        /// <summary>
        /// Selects the kind of label shown on the scale bar.
        /// </summary>
        Kilometer,
        Massstab,
        Unsichtbar,
        // Other names the callers use for the values above.
        OnSegments = Kilometer
    }

    public enum ScaleUnit
    {
        Kilometer = 0,
        Meter,
        Meilen,
        Yards,

        // Other names the callers use for the values above.
        Yard = Yards,
        Mile = Meilen
    }

    public enum ScaleBarSegmentLabelsOptions
    {
        LabelEveryTick = 0,
        LabelFirstAndLastTick = 1,
        // Other names the callers use for the values above.
        ShowFirstAndLastTick = LabelFirstAndLastTick,
        RightBottom = LabelEveryTick
    }

    /// <summary>
    /// The stroke styles use high single-bit values, apart from the block designs.
    /// </summary>
    public enum ScalebarDesigns
    {
        Blocks = 0,
        DoubleBlocks = 1,
        UpwardStrokes = 4096,
        DownwardStrokes = 8192,
        CrossingStrokes = 16384,
        // Other name the callers use for the value above.
        Profile = Blocks
    }

    public enum ScalebarStrokeStyles
    {
        EqualSized = 0,
        ShortenIntermediate = 1
    }

}
