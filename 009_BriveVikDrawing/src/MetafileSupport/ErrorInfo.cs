/*
 * Carries an exception together with the flags, size and data stream of the record.
 */
using System;
using System.IO;

namespace BriveVik.Drawing.MetafileSupport
{
	public class ErrorInfo
	{
		public Exception Error { get; set; }
		public int Flags { get; set; }
		public int DataSize { get; set; }
		public Stream Data { get; set; }
	};
}
