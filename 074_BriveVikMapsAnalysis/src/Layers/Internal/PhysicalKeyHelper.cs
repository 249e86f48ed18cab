/*
 * Picks the key for an analysis layer. With compatibility on, as in the one-argument overload, and
 * an analysis that is not map-based, it is the layer's component name; otherwise it is the
 * analysis's physical key. Null inputs give null.
 */
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Analysis.Recordbased;

namespace BriveVik.Maps.Analysis.Layers.Internal
{
	public static class PhysicalKeyHelper
	{
		public static string GetPhysicalKey(IAnalysisLayer al)	   
		{
			return GetPhysicalKey(al, true);
		}

		public static string GetPhysicalKey(IAnalysisLayer al, bool maintainEmCompatibility)
		{
			if (maintainEmCompatibility && !((al?.Analysis is MapBasedAnalysis)))
			{
				return (al as ILTComponent)?.Name;
			}
			else
			{
				return (al?.Analysis as IPhysicalKey)?.GetPhysicalKey();
			}
		}
	}
}
