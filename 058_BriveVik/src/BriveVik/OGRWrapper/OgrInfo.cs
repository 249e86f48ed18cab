/*
 * Declares a single static Version field, shared by the whole process.
 */
using System;

namespace BriveVik.OGRWrapper
{
	public partial class OgrInfo
	{
		private static Version _OgrVersion;
	}
}
