/*
 * Decides cheaply whether converting between two spatial references is needed, treating null or
 * zero-count references as empty.
 */
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers.Internal
{
	public static class ProjectionHelper
	{
		public static bool CalcMustProjectQuick(SpatialReference srFrom, SpatialReference srTo)
		{
			// Gleiches Objekt, oder beide leer ?
			if (srFrom == srTo)
			{
				return false;
			}


			if(IsEmptyOrInvalidQuick(srFrom) && IsEmptyOrInvalidQuick(srTo))
			{
				return false;
			}
			// Exactly one empty side is treated as a caller error: it asserts, then still answers
			// false, so no projection happens.
			if(IsEmptyOrInvalidQuick(srFrom) || IsEmptyOrInvalidQuick(srTo))
			{
                TraceHelper.Assert(false, "Anforderung einer Umprojektion, wobei nur eine der beiden räumlichen Referenzen gesetzt ist.", false);
                return false;
			}
			return true;
		}

		public static bool IsEmptyOrInvalidQuick(SpatialReference sr)
		{
			return sr == null || sr.Count == 0;
		}

	}
}
