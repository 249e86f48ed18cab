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
		ToComponent,

		// Further names the callers use for the values above.
		Direct = FromPixel,
		ApplyTransparent = FromPixel,
		Setup = FromPixel,
		Calculate = FromPixel,
		Inverted = ToChilds,
		Local = ToComponent,
		NativeToParentToClient = ToComponent
	}
}
