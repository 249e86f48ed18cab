/*
 * Where a label sits relative to its line: on it, above it or below it.
 */
namespace BriveVik.Maps.Providers.MELRANIA.UI.Commands
{
    public enum LineLabelPlacements
    {
        OnLine,
        AboveLine,
        BelowLine
    }
}
