namespace BriveVik.WindowlessComponents {
	/// <summary>
	/// The values are explicit, so stored or compared numbers stay 0 and 100.
	/// </summary>
	public enum EstimatedPaintDuration {
		Unknown=-1,
		Quick=0,

		Long=100,
		/// <summary>Paints by requests to a web service.</summary>
		WebService=500,
		ExtremlyLong=1000
	}
}
