namespace BriveVik.Maps.Layout.Styles.Renderer
{
	/// <summary>
	/// Brush renderers are used by instances of
	/// <see cref="SolidBrushExtension"/> or 
	/// <see cref="TextureBrushExtension"/> to draw the 
	/// interior of an <see cref="IArealStyle"/>.
	/// </summary>
	public interface IArealStyleRenderer
	{
		/// <summary>
		/// Draws the interior of an area.
		/// </summary>
		void Draw(ArealStyleDrawArgs e);
	}
}
