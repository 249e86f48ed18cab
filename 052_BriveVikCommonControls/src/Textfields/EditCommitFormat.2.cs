/*
 * Four formats a committed edit can take: text, positive integer, integer or float.
 */
using System;

namespace BriveVik.Common.Controls.Textfields {
	public enum EditCommitFormat
	{
		String,
		PositiveInteger,
		Integer,
		Float
	}
}
