/*
 * Converts between macros and Klartext, either one value at a time or inside a longer text.
 */
namespace BriveVik.Data.Matching
{
    public interface IMacroTranslation
    {
        string ConvertMacroToKlartext(string macro);
        string ConvertKlartextToMacro(string klartext);

        string ResolveMacrosToKlartexts(string longText);
        string ResolveKlartextsToMacros(string longText);
    }
}
