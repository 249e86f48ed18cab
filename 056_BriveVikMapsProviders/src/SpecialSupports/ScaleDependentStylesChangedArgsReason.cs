namespace BriveVik.Maps.Providers.SpecialSupports
{
    /// <summary>
    /// Tells whether the style list or a single style changed.
    /// </summary>
    public enum ScaleDependentStylesChangedArgsReason
    {
        ListChanged,
        StyleChanged
    }
}
