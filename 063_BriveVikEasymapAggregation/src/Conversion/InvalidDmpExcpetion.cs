/*
 * Signals an invalid Dmp input as a DocumentNotValidException; both constructors only forward
 * their arguments to the base.
 */
using System;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.Aggregation.Conversion
{
	public class InvalidDmpExcpetion : DocumentNotValidException
	{
		public InvalidDmpExcpetion(string s) : base(s)
		{
		}

		public InvalidDmpExcpetion(string s, Exception innerException) : base(s, innerException)
		{
		}
	}
}
