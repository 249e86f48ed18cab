namespace BriveVik.Common.CommandSupport
{
	public enum CommandResult : int
	{
		/// <summary>
		/// None is zero, so an unset result reads as None rather than OK.
		/// </summary>
		None,
		OK, Cancel, Abort, Retry, Ignore, Yes, No,
		/// <summary>
		/// Same as Cancel.
		/// </summary>
		Cancelled = Cancel
	}
}
