namespace BriveVik.WindowlessComponents.Special.Mouse
{
	/// <summary>
	/// Interface für MouseModes, die den input Modus vorzeitig beenden können.
	/// </summary>
	public interface IMouseModeSupportsFinish
	{
		/// <summary>
		/// When cancel is true, the mode ends without evaluating its input.
		/// </summary>
		void FinishMode(bool cancel=false);
		bool RestoreDefaultModeOnFinish
		{get;set;}
	}
}
