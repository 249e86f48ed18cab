namespace BriveVik.WindowlessComponents {
	/// <summary>
	/// The values are explicit, so stored or compared numbers stay 0 and 100.
	/// </summary>
	public enum EstimatedPaintDuration {
		Quick=0,
		Long=100
	}
}
