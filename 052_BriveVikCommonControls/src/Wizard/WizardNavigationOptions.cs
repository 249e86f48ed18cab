namespace BriveVik.Common.Controls.Wizard {
	/// <summary>
	/// <b>Write</b>-properties being altered by the user through clicking on 
	/// buttons, for example.
	/// </summary>
	public enum WizardNavigationOptions {
		/// <summary>
		/// Identifies which navigation action the user requested.
		/// </summary>
		Cancel,
		Next,
		Finish,
		Back,
		/// <summary>
		/// No navigation took place (the dialog was not shown).
		/// </summary>
		None,
		Nothing = None,
		GotoPreviousPage = Back
	}
}
