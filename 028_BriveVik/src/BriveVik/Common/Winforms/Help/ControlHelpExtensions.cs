using System.Windows.Forms;
using BriveVik.Common.Help;

namespace BriveVik.Common.Winforms.Help
{
	/// <summary>
	/// Help for controls that have no help handling of their own.
	/// </summary>
	public static class ControlHelpExtensions
	{
		/// <summary>
		/// Shows the help topic named by the control's LTHelpAttribute (the start page without one).
		/// </summary>
		public static void DoShowHelp(this Control control)
		{
			var attr = LTHelpAttribute.GetHelpAttribute(control);
			LTHelp.ShowHelp(control, attr?.HelpKeyword);
		}
	}
}
