/*
 * Exception type for matrix errors; it takes a message and optionally an inner exception.
 */
using System;

namespace BriveVik.Drawing.Exceptions
{
	public class MatrixException : Exception
	{
		public MatrixException(string message) : base(message)
		{
		}

		public MatrixException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
