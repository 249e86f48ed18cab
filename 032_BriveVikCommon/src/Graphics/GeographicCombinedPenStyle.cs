namespace BriveVik.Common.Graphics
{
	/// <summary>
	/// Opt bei System.Drawing.Drawing2D.DashStyle vorhanden, sowie Highway, Railway und Street
	/// </summary>
	public enum GeographicCombinedPenStyle
	{
		//
		// Zusammenfassung:
		//     Specifies a solid line.
		Solid = 0,
		//
		// Zusammenfassung:
		//     Specifies a line consisting of dashes.
		Dash = 1,
		//
		// Zusammenfassung:
		//     Specifies a line consisting of alternating dashes and dots.
		DashDot = 3,
		//
		// Zusammenfassung:
		//     Specifies a line consisting of dots.
		Dot = 2,
		//
		// Zusammenfassung:
		//     Specifies a line consisting of a repeating pattern of dash-dot-dot.
		DashDotDot = 4,

		/// <summary>
		/// Values from 100 up are the map-specific styles; 0 to 4 are the plain dash styles.
		/// </summary>
		Highway = 100,
		Street = 101,
		Railway = 102
	}
}
