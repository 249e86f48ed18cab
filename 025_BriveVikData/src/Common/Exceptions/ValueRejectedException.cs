/*
 * Exception marked for display to the user, raised when a value assigned through a property
 * descriptor is refused.
 */
namespace BriveVik.Data.Common.Exceptions
{
	using System;
	using System.ComponentModel;
	using BriveVik.Common.Logging;
	using BriveVik.Data.Common.Properties;

	[DisplayErrorMessage]
	public class ValueRejectedException : ArgumentException
	{
		private static string FormatMessage(PropertyDescriptor pd, object component, object value)
		{
			// Passes the descriptor's DisplayName and the value as format arguments zero and one,
			// so pd must not be null.
			return string.Format(Resources.ValueRejectedExceptionText, pd.DisplayName, value);
		}

		public ValueRejectedException(PropertyDescriptor pd, object component, object value)
			:base(FormatMessage(pd, component, value))
		{ }

		public ValueRejectedException(string s)
			: base(s)
		{ }
	}
}
