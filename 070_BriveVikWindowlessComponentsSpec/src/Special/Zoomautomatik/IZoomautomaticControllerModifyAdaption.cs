/*
 * Declares paired calls that start and end a modified base signature scale adaption.
 */
namespace BriveVik.WindowlessComponents.Special.Special.Zoomautomatik
{
	public interface IZoomautomaticControllerModifyAdaption
	{
		void StartModifiedBaseSignatureScaleAdaption(float newAdaption);

		void EndModifiedBaseSignatureScaleAdaption();
	}
}
