/*
 * A GraphicsException subtype whose constructors pass a message or wrapped exception to the base.
 */
using System;

namespace BriveVik.GDI.Interop {
	public class Direct2DException : GraphicsException
	{
		public Direct2DException()
		{
		}
		public Direct2DException(string s) : base(s)
		{
		}
		
		/// <summary>
		/// innerExc must not be null, because its Message is read to build the base message.
		/// </summary>
		public Direct2DException(Exception innerExc) : base(innerExc.Message, innerExc)
		{
		}
	}
}
