/*
 * Lets a type hand out its area label placement options.
 */
namespace BriveVik.Maps.Layout.LabelPlacement
{
    public interface IArealPlacementOptionsProvider
    {
        ArealLabelPlacementOptions GetLabelPlacementOptions();
    }
}
