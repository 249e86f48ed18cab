namespace BriveVik.Maps.Layout.Styles.Renderer
{
	/// <summary>
	/// Implements specific renderer methods for instances of
	/// <see cref="PunctiformStyle"/>.
	/// </summary>
	public interface IPunctiformStyleRenderer
	{
		/// <summary>
		/// Draws a single symbol.
		/// </summary>
		void DrawSymbol(PunctiformStyleDrawArgs e);
	}
}
