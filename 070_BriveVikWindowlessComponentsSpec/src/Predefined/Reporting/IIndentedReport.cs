namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	/// <summary>
	/// A report that widens the view around the current element by an indent.
	/// </summary>
	public interface IIndentedReport
	{
		float IndentValue { get; }

		MarginUnit IndentUnit { get; }
	}
}
