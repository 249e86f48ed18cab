/*
 * Supplies the scale calculation mode and whether a custom signature scaling controller is
 * respected.
 */
namespace BriveVik.WindowlessComponents.Special.Special.Zoomautomatik
{
	public interface IZoomautomaticController
	{
		ScaleCalculationModes GetScaleCalculationMode();
		bool RespectCustomSignatureScalingController { get; }
	}
}
