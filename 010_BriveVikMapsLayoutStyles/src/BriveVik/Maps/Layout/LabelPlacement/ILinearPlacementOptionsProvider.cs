/*
 * Lets a type hand out its line label placement options.
 */
namespace BriveVik.Maps.Layout.LabelPlacement
{
    public interface ILinearPlacementOptionsProvider
    {
        LinearPlacementOptions GetLabelPlacementOptions();
    }
}
