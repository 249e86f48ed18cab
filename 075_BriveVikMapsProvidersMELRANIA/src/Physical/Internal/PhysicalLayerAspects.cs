namespace BriveVik.Maps.Providers.MELRANIA.Physical.Internal
{
    /// <summary>
    /// Beschreibt die logisch verbundenen Aspekte der dargestellten Daten (Texte, Symbole, darzustellende Daten)
    /// </summary>
    public enum PhysicalLayerAspects
    {
        /// <summary>
        /// Unspecified is zero, so a default value names no aspect.
        /// </summary>
        Unspecified = 0,
        Areas,
        Borders,
        Texts,
        Symbols,

        // Other names the callers use for the value above: no aspect, i.e. the whole layer.
        Undefined = Unspecified,
        All = Unspecified
    }
}
