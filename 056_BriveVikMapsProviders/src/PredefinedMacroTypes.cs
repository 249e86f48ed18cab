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
        EntityPlural,
        Caption,

        // Other names the callers use for the values above.
        Number = AreaKey,
        Name = AreaName,
        pmKey = AreaKey,
        pmLabel = Caption,
        pmEntitySingular = EntitySingular,
        pmEntityPlural = EntityPlural
    }
}
