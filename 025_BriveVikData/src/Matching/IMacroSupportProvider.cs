/*
 * Gives read-only access to an IMacroSupport.
 */
namespace BriveVik.Data.Matching
{
    public interface IMacroSupportProvider
    {
        IMacroSupport MacroSupport { get; }
    }
}
