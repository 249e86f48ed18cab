namespace BriveVik.WindowlessComponents.Special.Predefined.Matching
{
	/// <summary>
	/// Modes that select how a combined match quality is computed.
	/// </summary>
	public enum CombinedQualityModes
	{
		Default,
		IncludeColumnNames,
		CoordinatesInAreaCheckOnly
	}
}
