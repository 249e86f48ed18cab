/*
 * Splits a covered rectangle into ColumnCount by RowCount equal cells numbered row by row, and
 * returns each cell's geographic bounds in the stored projection. GetHashKey2 combines the tiling
 * settings into one key.
 */
using System;
using System.Diagnostics;
using BriveVik.Drawing;
using BriveVik.Projection;

namespace BriveVik.Maps.Analysis.Common
{
	[DebuggerDisplay("CoveredArea = {CoveredArea}, ColumnCount = {ColumnCount}, RowCount = {RowCount}")]
	public class HeatmapKachelung
	{
		public RectangleF CoveredArea { get; set; }
		public SpatialReference ProjectionSettings { get; set; }
		public double CoordinatesPerMeterForMissingProj { get; set; }
		public int ColumnCount { get; set; }
		public int RowCount { get; set; }
		public float PreferredDpi { get; set; }
		public Size PreferredImageSize { get; set; }

		public int Cells { get { return ColumnCount*RowCount; } }
		/// <summary>
		/// Row-major numbering: with ColumnCount 4, cell 9 gives x = 9 % 4 = 1 and y = 9 / 4 = 2;
		/// ColumnCount must be non-zero or the integer division throws.
		/// </summary>
		public Tuple<int,int> GetCellAddress(int n) { int _x = n % ColumnCount; int _y = n / ColumnCount; return new Tuple<int, int>(_x, _y); }

		public float CellWidth { get { return CoveredArea.Width / ColumnCount; } }
		public float CellHeight { get { return CoveredArea.Height / RowCount; } }

		public Providers.IGeoBounds GetCellBounds(int n)
		{
			var addr = GetCellAddress(n);
			// Example: area X=0,Y=0,W=400,H=300, 4 by 3 cells gives 100 by 100 cells, so cell 9 at
			// (1,2) starts at (100,200).
			var bnds = new Providers.GeoBounds(new RectangleF(
				CoveredArea.X + addr.Item1 * CellWidth,
				CoveredArea.Y + addr.Item2 * CellHeight,
				CellWidth, CellHeight), ProjectionSettings);
			return bnds;
		}

		/// <summary>
		/// XOR of the field hashes; a null projection adds 0, and equal keys do not guarantee equal
		/// settings.
		/// </summary>
		public int GetHashKey2()
		{
			int i = CoveredArea.GetHashCode();
			i ^= ColumnCount.GetHashCode();
			i ^= RowCount.GetHashCode();
			i ^= PreferredDpi.GetHashCode();
			i ^= PreferredImageSize.GetHashCode();
			i ^= ProjectionSettings?.WktString.GetHashCode() ?? 0;
			return i;
		}
	}
}
