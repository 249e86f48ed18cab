/*
 * Exception marked for display to the user, raised when a new row cannot be added; without
 * arguments it carries a fixed message.
 */
namespace BriveVik.Data.Common.Exceptions
{
	using System;
	using BriveVik.Common.Logging;

	[DisplayErrorMessage]
	public class AddNewRowRejectedException : ArgumentException
	{
		public AddNewRowRejectedException()
			: base("Es kann keine neue Zeile hinzugefügt werden.")
		{ }

		public AddNewRowRejectedException(string s)
			: base(s)
		{ }
	}
}
