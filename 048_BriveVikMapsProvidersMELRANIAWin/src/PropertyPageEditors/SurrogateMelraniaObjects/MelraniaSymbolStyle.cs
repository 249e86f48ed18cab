namespace BriveVik.Maps.Providers.MELRANIA.Winforms.PropertyPageEditors.SurrogateMelraniaObjects
{
	/// <summary>
	/// Enumerater mit den unterstützten Stilen.
	/// </summary>
	public enum MelraniaSymbolStyle
	{
		/// <summary>
		/// Normale Zeichenbreite
		/// </summary>
		Solid,

		/// <summary>
		/// Schatten
		/// </summary>
		Shadowed
	}
}
