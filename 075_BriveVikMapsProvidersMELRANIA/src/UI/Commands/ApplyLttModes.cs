namespace BriveVik.Maps.Providers.MELRANIA.UI.Commands
{
    /// <summary>
    /// default ist DefaultLtt aktiv
    /// </summary>
    public enum ApplyLttModes
    {
        /// <summary>
        /// Default applies the default template; Minimal loads only character sets.
        /// </summary>
        Default,
        Minimal, // minimal bedeutet: Lade nur Zeichensaetze
        UseInternalTemplate
    }

}
