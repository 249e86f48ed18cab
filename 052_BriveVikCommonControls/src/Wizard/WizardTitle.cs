using System.Drawing;

namespace BriveVik.Common.Controls.Wizard
{
	/// <summary>
	/// Process-wide defaults of the title bar of every wizard dialog, set once by a program at its
	/// start; a dialog created afterwards shows its caption and background with them.
	/// </summary>
	public static class WizardTitle
	{
		/// <summary>Colour of the caption; Color.Empty keeps the window text colour.</summary>
		public static Color DefaultColorCaption { get; set; }

		/// <summary>Image stretched behind the title bar; null for none.</summary>
		public static Image DefaultBackgroundImage { get; set; }

		/// <summary>Font of the caption; null for the bold default font.</summary>
		public static Font DefaultFontCaption { get; set; }
	}
}
