namespace BriveVik.WindowlessComponents.Special.Predefined
{
	/// <summary>
	/// Wert von <see cref="BriveVik.WindowlessComponents.WindowlessComponent.AllowUserEditAppearance"/>:
	/// welche Darstellungseigenschaften (Rand, Füllung, Schatten) der Benutzer bearbeiten darf.
	/// </summary>
	public enum eAppearanceType
	{
		/// <summary>Keine Darstellungseigenschaften bearbeitbar.</summary>
		None = 0
	}
}
