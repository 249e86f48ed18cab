using System;
using BriveVik.Geometry;

namespace BriveVik.Maps.Analysis.Mapbased.DatengebirgeImpl
{
	/// <summary>
	/// Punkt eines Gebiets im Suchbaum des Datengebirges: der repräsentative Punkt des Gebiets, sein
	/// Schlüssel und eine Zufallszahl. Sortiert wird nach der Zufallszahl, damit die Punkte in
	/// zufälliger Reihenfolge in den Baum kommen und er ausgeglichen bleibt.
	/// </summary>
	internal class FillDatenspalteUmkreisValHelper : IPointF, IComparable<FillDatenspalteUmkreisValHelper>
	{
		private readonly float m_x;
		private readonly float m_y;
		private readonly double m_sortKey;

		/// <summary>Schlüssel des Gebiets (Key des Layerelements).</summary>
		public readonly object objGebiet;

		public FillDatenspalteUmkreisValHelper(float x, float y, object gebiet, double sortKey)
		{
			m_x = x;
			m_y = y;
			objGebiet = gebiet;
			m_sortKey = sortKey;
		}

		public float X
		{
			get { return m_x; }
		}

		public float Y
		{
			get { return m_y; }
		}

		public int CompareTo(FillDatenspalteUmkreisValHelper other)
		{
			if (other == null)
				return 1;
			return m_sortKey.CompareTo(other.m_sortKey);
		}
	}
}
