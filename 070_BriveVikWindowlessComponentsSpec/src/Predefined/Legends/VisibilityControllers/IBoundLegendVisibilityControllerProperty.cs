/*
 * Returns the bound legend visibility controller that an implementer exposes.
 */
namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.VisibilityControllers
{
	public interface IBoundLegendVisibilityControllerProperty
	{
		BaseBoundLegendVisibilityController GetBoundLegendVisibilityController();
	}
}
