namespace BriveVik.Maps.Layout.Styles.Renderer
{
	/// <summary>
	/// Implemented by enclosed pen renderer such as <see cref="EmptyPenRenderer"/> or
	/// <see cref="LinearBarContinuousRenderer"/> and 
	/// <see cref="LinearHatchContinuousRenderer"/>.
	/// </summary>
	public interface ILinearStyleRenderer
	{
		/// <summary>
		/// Draws the lines described by the arguments.
		/// </summary>
		void DrawLines(LinearStyleDrawArgs e);
	}
}
