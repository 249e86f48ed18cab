using System.Linq;
using System.Diagnostics;
using System.Collections.Generic;
using BriveVik.Drawing;
using BriveVik.Geometry;
using System;

namespace BriveVik.Maps.Analysis.Common
{
	/// <summary>
	/// One midpoint of a feature with its value; a feature may appear several times and its values
	/// are summed per aggregate.
	/// </summary>
	[DebuggerDisplay("Midpoint = {Midpoint}, ColorBaseValue = {ColorBaseValue}")]
	public class SymbolInfo : IPointF
	{
		//points contains a list of midpoints, so a feature, may occur several times.
		//this is because we have to sum the values for different midpoints into one
		//per aggregate.
		//for example: if the feature to classify is a Polygon, then it occurs with all
		//its midpoint 'own' occurances here. Then they have to be aggregated.
		public PointF Midpoint { get; set; }
		public double? ColorBaseValue { get; set; }

		#region IPointF Members

		float IPointF.X
		{
			get { return Midpoint.X; }
		}

		float IPointF.Y
		{
			get { return Midpoint.Y; }
		}

		#endregion
	}

	public static class SymbolInfoEnumerableHelper
	{
		/// <summary>
		/// A null symbol, a missing value and a non-finite value all count as invalid.
		/// </summary>
		public static bool HasValidColorBaseValue(this SymbolInfo si)
		{
			return si != null && si.ColorBaseValue.HasValue && MathEx.IsFinite(si.ColorBaseValue.Value);
		}

		/// <summary>
		/// Skips invalid entries, so the result can be shorter than the input, or empty.
		/// </summary>
		public static IEnumerable<double> ExtractValues(this IEnumerable<SymbolInfo> midpoints)
		{
			var res = midpoints.Where((_mp) => _mp.HasValidColorBaseValue()).Select((_w) => (double)_w.ColorBaseValue);
			return res;
		}

		public static IEnumerable<PointF> ExtractMidpointCoordinates(this IEnumerable<SymbolInfo> midpoints)
		{
			var res = midpoints.Select(_mp => _mp.Midpoint);
			return res;
		}

		/// <summary>
		/// Bounds of all midpoints, including those whose value is invalid.
		/// </summary>
		public static RectangleF GetBounds(this IEnumerable<SymbolInfo> midpoints)
		{
			var bounds = new RectangleF(midpoints.ExtractMidpointCoordinates());
			return bounds;
		}

		/// <summary>
		/// Throws on an empty sequence because First() is used.
		/// </summary>
		public static PointF GetFirstMidpointCoordinate(this IEnumerable<SymbolInfo> midpoints)
		{
			var coords = midpoints.First().Midpoint;
			return coords;
		}
	}
}
