using BriveVik.Data.Matching;

namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Macro support of a layer whose elements are areas (or stand for areas): besides the
    /// macros of <see cref="IMacroSupport"/> it names the macro for each predefined kind.
    /// </summary>
    public interface IAreaBasedMacroSupport : IMacroSupport
    {
        /// <summary>
        /// The macro for the kind, or null when the layer has none for it.
        /// </summary>
        string GetPredefinedMacro(PredefinedMacroTypes pm);
    }
}
