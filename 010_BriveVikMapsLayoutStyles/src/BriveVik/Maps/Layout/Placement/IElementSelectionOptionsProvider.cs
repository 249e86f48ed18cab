/*
 * Lets a type hand out its element selection options.
 */
namespace BriveVik.Maps.Layout.Placement
{
    public interface IElementSelectionOptionsProvider
    {
        ElementSelectionOptions GetElementSelectionOptions();
    }
}
