/*
 * Macro support that also supplies an IMacroTranslation.
 */
using BriveVik.Data.Matching.Tags;

namespace BriveVik.Data.Matching
{
    public interface ILocalizableMacroSupport : IMacroSupport
    {
        IMacroTranslation GetMacroTranslation();
    }
}
