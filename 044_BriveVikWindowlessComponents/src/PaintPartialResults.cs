namespace BriveVik.WindowlessComponents
{
	/// <summary>
	/// Returned by partial painting to say whether painting should go on or stop.
	/// </summary>
	public enum PaintPartialResults
	{
		Continue,
		Break,

		// Further names the callers use for the values above.
		Ok = Continue,
		Interrupt = Break,
		BreakPaint = Break,
		PartialDone = Break,
	}
}
