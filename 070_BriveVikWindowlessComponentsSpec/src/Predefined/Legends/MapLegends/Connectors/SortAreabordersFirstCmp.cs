/*
 * Sorts geographic layers so that layers whose logical layer is an area layer come before all
 * other layers.
 */
using System.Collections.Generic;
using BriveVik.Maps.Providers;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.Connectors
{
	/// <summary>
	/// Sortiert die Ebenen mit Gebietsgrenzen (Flächenebenen) vor alle anderen.
	/// </summary>
	internal class SortAreabordersFirstCmp : IComparer<GeographicLayer>
	{
		public static readonly SortAreabordersFirstCmp Instance = new SortAreabordersFirstCmp();

		private SortAreabordersFirstCmp()
		{
		}

		private static bool IsAreaborderLayer(GeographicLayer gl)
		{
			return gl != null && gl.LogicalLayer is ILogicalAreaLayer;
		}

		public int Compare(GeographicLayer x, GeographicLayer y)
		{
			if (ReferenceEquals(x, y))
				return 0;
			bool bx = IsAreaborderLayer(x);
			bool by = IsAreaborderLayer(y);
			// Only a mismatch decides the result, and it puts the area layer first; two area
			// layers, two other layers or null against a non-area layer compare as equal.
			if (bx != by)
				return bx ? -1 : 1;
			return 0;
		}
	}
}
