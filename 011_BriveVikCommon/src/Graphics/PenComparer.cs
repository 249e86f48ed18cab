using System.Collections.Generic;
using System.Linq;

using BriveVik.Drawing;

namespace BriveVik.Common.Graphics
{
	/// <summary>
	/// Compares pens by what they draw: brush (through CommonBrushComparer), width, alignment,
	/// caps, joins, dash settings and compound array. Used to merge consecutive drawing calls with
	/// equal pens (OptimizedGraphics).
	/// </summary>
	public class PenComparer : IEqualityComparer<Pen>
	{
		public static PenComparer Instance = new PenComparer();

		public bool Equals(Pen x, Pen y)
		{
			if (ReferenceEquals(x, y))
				return true;
			if (x == null || y == null)
				return false;

			return x.PenType == y.PenType
				&& CommonBrushComparer.Instance.Equals(x.Brush, y.Brush)
				&& x.Width == y.Width
				&& x.Alignment == y.Alignment
				&& x.StartCap == y.StartCap
				&& x.EndCap == y.EndCap
				&& x.DashCap == y.DashCap
				&& x.DashStyle == y.DashStyle
				&& x.DashOffset == y.DashOffset
				&& x.LineJoin == y.LineJoin
				&& x.MiterLimit == y.MiterLimit
				&& ReferenceEquals(x.CustomStartCap, y.CustomStartCap)
				&& ReferenceEquals(x.CustomEndCap, y.CustomEndCap)
				&& SameArray(x.DashPattern, y.DashPattern)
				&& SameArray(x.CompoundArray, y.CompoundArray);
		}

		public int GetHashCode(Pen obj)
		{
			if (obj == null)
				return 0;
			return obj.Width.GetHashCode() ^ obj.DashStyle.GetHashCode() ^ CommonBrushComparer.Instance.GetHashCode(obj.Brush);
		}

		static bool SameArray(float[] a, float[] b)
		{
			if (a == null || a.Length == 0)
				return b == null || b.Length == 0;
			return b != null && a.SequenceEqual(b);
		}
	}
}
