namespace BriveVik.WindowlessComponents
{
	/// <summary>
	/// Default, touching or full containment as the rule for polygon selection tests.
	/// </summary>
	public enum PolygonHandlerMode
	{
		Default,
		Touches,
		Contains
	}
}
