/*
 * Static helpers that pass native LOGBRUSH and LOGPEN structures to Utilities.Dispose for release.
 */
using BriteRo;
using _local;

using System.Drawing.Text;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace BriveVik.Drawing.Interop
{
	public class MarshalGraphicObjects
	{
		public static unsafe void ReleaseLogbrush(tagLOGBRUSH* lb)
		{
			Utilities.Dispose(lb);
		}

		public static unsafe void ReleaseLogpen(BriteRo.tagLOGPEN_F* lp)
		{
			Utilities.Dispose(lp);
		}


	}


}
