
namespace BriveVik.WindowlessComponents.Special.Predefined.Table
{
	/// <summary>
	/// A design value.
	/// Legt fest, ob abwechselnd Zeilenhintergrundfarben verwendet werden sollen.
	/// </summary>
	public enum CellColorSchemes
	{
		/// <summary>
		/// Default is an alias of Uniform and has the same value.
		/// </summary>
		Uniform,
		Alternate,
		Default = Uniform,
		// Other names the callers use for the values above.
		Columnwise = Alternate
	}
}
