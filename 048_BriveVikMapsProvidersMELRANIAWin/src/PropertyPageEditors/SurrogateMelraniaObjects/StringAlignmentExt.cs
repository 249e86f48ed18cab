namespace BriveVik.Maps.Providers.MELRANIA.Winforms.PropertyPageEditors.SurrogateMelraniaObjects
{
	/// <summary>
	/// Extends the usual alignment with Undefined, used when several elements disagree.
	/// </summary>
	public enum StringAlignmentExt
	{
		/// <summary>
		/// Links-/Oben-Ausrichtung.
		/// </summary>
		Near,

		/// <summary>
		/// Mittige/Zentrierte-Ausrichtung.
		/// </summary>
		Center,

		/// <summary>
		/// Rechts-/Unten-Ausrichtung.
		/// </summary>
		Far,

		/// <summary>
		/// Extension: Ausrichtung unbestimmt.
		/// </summary>
		Undefined
	}

}
