/*
 * Exception for a value that could not be calculated; both constructors use the same resource
 * message, one also wrapping the cause.
 */
namespace BriveVik.Data.Common.Exceptions
{
	using System;

	using BriveVik.Data.Common.Properties;

	public class GenericCalculationException : Exception
	{
		public GenericCalculationException()
			: base(DefaultExceptionText())
		{
		}

		public GenericCalculationException(Exception innerException)
			: base(DefaultExceptionText(), innerException)
		{
		}

		public static string DefaultExceptionText()
		{
			return Resources.DerWertKonnteNichtBerechnetWerden;
		}
	}
}
