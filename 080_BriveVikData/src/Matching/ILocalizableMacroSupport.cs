namespace BriveVik.Data.Matching
{
    /// <summary>
    /// Hält die Funktionalität bereit, um bei Klartexten der Makros arbeiten zu können.
    /// </summary>
    public interface ILocalizableMacroSupport : IMacroSupport
    {
        /// <summary>
        /// Das Makroverwaltungs-Objekt, das die Übersetzung zwischen Klartext und Makros herstellt.
        /// </summary>
        IMacroTranslation GetMacroTranslation();
    }
}
