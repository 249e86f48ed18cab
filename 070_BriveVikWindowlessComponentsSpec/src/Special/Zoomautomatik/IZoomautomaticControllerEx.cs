/*
 * Extends IZoomautomaticController with a setter for the base signature scale adaption.
 */
namespace BriveVik.WindowlessComponents.Special.Special.Zoomautomatik
{
	public interface IZoomautomaticControllerEx : IZoomautomaticController
	{
		void SetBaseSignatureScaleAdaption(float baseSignatureScaleAdaption);
	}
}
