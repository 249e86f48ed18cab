namespace BriveVik.Maps.Providers.SpecialSupports
{
    /// <summary>
    /// Tells whether the style list or a single style changed.
    /// </summary>
    public enum ScaleDependentStylesChangedArgsReason
    {
        ListChanged,
        StyleChanged,
        Unknown,
        DefaultStyleChanged,
        MinMaxChanged,
        Elements,

        // Other names the callers use for the values above.
        None = Unknown,
        StylesChanged = ListChanged
    }
}
