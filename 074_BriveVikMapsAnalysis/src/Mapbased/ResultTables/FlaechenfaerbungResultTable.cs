/*
 * Extends an analysis result table with a brush column inserted at ordinal 1. Columns below it
 * pass through, and columns above it map to the base column one lower. The brush cell asks a
 * Flaechenfaerbung analysis to fill paint event arguments for the row's area.
 */
using System;
using System.Data;


using System.Drawing;
using System.Drawing.Drawing2D;

using BriveVik.Maps.Providers;


namespace BriveVik.Maps.Analysis.Mapbased.ResultTables
{
	public class FlaechenfaerbungResultTable : MapBasedAnalysisTable
    {
		const int BrushColumnOrdinal = 1;

		public FlaechenfaerbungResultTable(MapBasedAnalysis mba) :base(mba)
		{
		}

		public override System.Data.DataColumnCollection Columns
		{
			get
			{
				DataColumnCollection cols = base.Columns;
				// The brush column is added only on first access; later reads find it by name and
				// return unchanged.
				if (cols.Contains("_$Farbe")) //Brushspalte ggf. anlegen
					return cols;
				DataColumn dc = cols.Add("_$Farbe", typeof(Brush));
				dc.SetOrdinal(BrushColumnOrdinal);
                dc.Caption = MapbasedAnalysisResultTables_Resources.Farbe;
				return cols;
			}
		}

		public override object this[int r, int c]
		{
			get
			{
				if (c < BrushColumnOrdinal)
					return base[r, c];
				if (c > BrushColumnOrdinal)
					return base[r, c - 1];
				Flaechenfaerbung fff = m_mba as Flaechenfaerbung;
				if (fff == null)
					return null;
				Flaechenfaerbung.AreaPaintAlwaysEventArgs e = new Flaechenfaerbung.AreaPaintAlwaysEventArgs();
				// The area key is read from column 0, which passes through to the base table. A
				// null key leaves areaIndex unset.
				object ak = this[r, 0];
				e.areaId =  ak == null ? null : ak.ToString();
				if(e.areaId != null)
					e.areaIndex = m_mba.Layer.LogicalLayer.Elements[e.areaId].Index;
				fff.OnAreaPaint(this, e);
				return e.brush;
			}
		}
	}
}
