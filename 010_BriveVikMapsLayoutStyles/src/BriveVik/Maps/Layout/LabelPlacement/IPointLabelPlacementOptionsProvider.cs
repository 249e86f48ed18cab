/*
 * Lets a type hand out its point label placement options.
 */
namespace BriveVik.Maps.Layout.LabelPlacement
{
    public interface IPointLabelPlacementOptionsProvider
    {
        PointLabelPlacementOptions GetLabelPlacementOptions();
    }
}
