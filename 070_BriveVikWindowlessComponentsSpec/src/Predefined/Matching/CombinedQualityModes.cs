namespace BriveVik.WindowlessComponents.Special.Predefined.Matching
{
	/// <summary>
	/// Modes that select how a combined match quality is computed.
	/// </summary>
	public enum CombinedQualityModes
	{
		Default,
		IncludeColumnNames,
		CoordinatesInAreaCheckOnly,
		/// <summary>
		/// Rows that cannot be used lower the quality by one step instead of being weighed by their share.
		/// </summary>
		ReduceByOne
	}
}
