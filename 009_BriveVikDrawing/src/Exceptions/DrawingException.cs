/*
 * Exception type for drawing errors, with the three standard constructors that pass their
 * arguments straight to Exception.
 */
using System;

namespace BriveVik.Drawing.Exceptions
{
	public class DrawingException : Exception
	{
		public DrawingException() : base()
		{
		}

		public DrawingException(string message) : base(message)
		{
		}

		public DrawingException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
