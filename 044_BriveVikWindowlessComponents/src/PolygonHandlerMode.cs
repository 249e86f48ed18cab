namespace BriveVik.WindowlessComponents
{
	/// <summary>
	/// Default, touching or full containment as the rule for polygon selection tests.
	/// </summary>
	public enum PolygonHandlerMode
	{
		Default,
		Touches,
		Contains,
		// Old behaviour: an areal target is matched by the bounds of the source.
		LegacyMode
	}
}
