/*
 * Exception marked for display to the user, raised when deleting a row is refused; without text it
 * uses a resource message.
 */
namespace BriveVik.Data.Common.Exceptions
{
	using System;
	using BriveVik.Common.Logging;
	using BriveVik.Data.Common.Properties;

	[DisplayErrorMessage]
	public class RowDeleteRejectedException : ArgumentException
	{
		public RowDeleteRejectedException()
			: base(Resources.RowDeleteRejectedExceptionText)
		{ }

		public RowDeleteRejectedException(string s)
			: base(s)
		{ }
	}
}
