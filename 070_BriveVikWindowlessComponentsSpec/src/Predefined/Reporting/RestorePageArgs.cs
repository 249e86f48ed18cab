/*
 * Carries the output state returned by PreparePage back to the controller's RestorePage.
 */
namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	public class RestorePageArgs
	{
		public RestorePageArgs(IOuputState outputState)
		{
			OuputState = outputState;
		}
		public IOuputState OuputState { get; private set; }
	}
}
