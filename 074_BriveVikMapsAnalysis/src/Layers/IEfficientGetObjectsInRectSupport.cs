/*
 * Optional rectangle query returning integer object IDs, paired with IsSupported, which tells
 * whether the query is available.
 */
using System.Collections.Generic;

#pragma warning disable 1591

namespace BriveVik.Maps.Analysis.Layers
{
	public interface IEfficientGetObjectsInRectSupport
	{
		bool IsSupported();
		IEnumerable<int> GetObjectsInRect(Drawing.RectangleF bounds);
	}
}
