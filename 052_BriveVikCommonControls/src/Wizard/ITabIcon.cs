using System.Drawing;

namespace BriveVik.Common.Controls.Wizard {
	/// <summary>
	/// Interface to let wizard pages tell the WizardForm about an icon to be used
	/// when the wizard runs in tabbed mode.
	/// </summary>
	public interface ITabIcon {
		/// <summary>
		/// Used only when the wizard runs in tabbed mode.
		/// </summary>
		Image GetTabIcon();
	}
}
