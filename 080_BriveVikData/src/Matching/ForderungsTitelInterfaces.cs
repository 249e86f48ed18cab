using System.Collections.Generic;

namespace BriveVik.Data.Matching
{
    /// <summary>
    /// Bietet Funktionalität zur Auflösung von Makros an.
    /// </summary>
    public interface IMacroSupport
    {
        /// <summary>
        /// Gibt die Liste von verfügbaren Makros an.
        /// </summary>
        IEnumerable<string> PredefinedMacros { get; }

        /// <summary>
        /// Das in der Regel in jeder Datenzeile enthaltene Makro.
        /// </summary>
        string DefaultMacro { get; }
        /// <summary>
        /// Resolves every macro found in the text s. nArea is handed to the implementation
        /// unchanged.
        /// </summary>
        string ResolveMacros(string s, uint nArea);
        /// <summary>
        /// Resolves a single named macro against one data row object.
        /// </summary>
        string ResolveMacro(object row, string macroName);
    }

    /// <summary>
    /// Stellt eine IMacroSupport-Implementierung bereit. 
    /// </summary>
    public interface IMacroSupportProvider
    {
        /// <summary>
        /// Die Instanz der internen IMacroSupport-Implementierung.
        /// </summary>
        IMacroSupport MacroSupport { get; }
    }

    /// <summary>
    /// Fasst die Funktionalität zusammen, Titel im Klartext zu Makros zu konvertieren und zurückzukonvertieren.
    /// </summary>
    public interface IMacroTranslation
    {
        /// <summary>
        /// Konvertiert ein Makro zu einem Klartext.
        /// </summary>
        string ConvertMacroToKlartext(string macro);
        
        /// <summary>
        /// Konvertiert einen Klartext zu einem Makro.
        /// </summary>
        string ConvertKlartextToMacro(string klartext);

        /// <summary>
        /// Konvertiert in einem Text alle Makros in Klartexte.
        /// </summary>
        string ResolveMacrosToKlartexts(string longText);
        
        /// <summary>
        /// Konvertiert in einem Text alle Klartexte in Makros.
        /// </summary>
        string ResolveKlartextsToMacros(string longText);
    }
}
