namespace BriveVik.Maps.Providers.SpecialSupports
{
    /// <summary>
    /// Whether a table starts out visible, which can depend on extended editing.
    /// </summary>
    public enum InitialTableVisibilityFlags
    {
        False,
        True,
        TrueIfExtendedEditing,
        FalseIfExtendedEditing,

        // Other names the callers use for the values above.
        Default = False,
        Visible = True,
        Active = True,
        FeatureData = True,
    }
}
