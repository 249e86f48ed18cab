/*
 * Exception type derived from InvalidOperationException, with the three usual constructors.
 */
using System;

namespace Easymap.AddIn.Common
{
	public class InternalException : InvalidOperationException
	{
		public InternalException() : base() { }
		public InternalException(string message) : base(message) { }
		public InternalException(string message, Exception innerException) : base(message, innerException) { }

	}
}
