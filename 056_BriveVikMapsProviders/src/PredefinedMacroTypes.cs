namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Placeholder kinds that can be inserted into text.
    /// </summary>
    public enum PredefinedMacroTypes
    {
        AreaKey,
        AreaName,
        EntitySingular,
        EntityPlural
    }
}
