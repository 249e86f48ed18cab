namespace BriveVik.WindowlessComponents
{
	using Drawing.Drawing2D;

	/// <summary>
	/// Selects which coordinate space a transform maps between.
	/// </summary>
	public enum TransformMethod
	{
		FromPixel,
		ToChilds,
		ToComponent
	}
}
