/*
 * Counts the source points that fall inside the circle drawn for one symbol of a radius analysis,
 * and hit-tests a point against that same circle. Both types derive the circle the same way: they
 * build a DrawObjectDataProvider for the symbol's index, classify its size value through
 * KlassifizierungGroesse, and use half the resulting Symbolsize as the radius. The counter
 * projects the symbol centre into the source points' reference. It queries the points inside a
 * square 1.2 times the diameter wide, then keeps those within the radius. The hit test places the
 * symbol with ObjectPosition in the caller's reference instead.
 */
using System;
using System.Linq;
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Layers.Elements;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Providers;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;



namespace BriveVik.Maps.Analysis.Data.CalculatedColumns
{
	// -----------------------------------------------------------------------
	public class UmkreisanalyseAnzahlInTarget : IAnzahlInTarget
	{
		public UmkreisanalyseAnzahlInTarget()
		{ }

		public UmkreisanalyseAnzahlInTarget(BriveVik.Maps.Analysis.Recordbased.Umkreisanalyse umkreisanalyse)
		{
			this.Umkreisanalyse = umkreisanalyse;
		}

		public Recordbased.Umkreisanalyse Umkreisanalyse { get; set; }

		/// <summary>
		/// Returns -1 when there is no map, when the analysis layer is not a SymbolAnalysisLayer,
		/// or when the key does not resolve to a VirtualSymbol. Otherwise it returns a count of
		/// zero or more.
		/// </summary>
		public int GetContainedPointCount(object targetKey, PointEnumeration sourcePointEnumeration, SpatialReference srSource)
		{
			// This is not quite a good design: We need to access the analysis to obtain an element for the key (which may be one or multiple columns).

			if (Umkreisanalyse?.Map == null)
				return -1;

			if (!(Umkreisanalyse?.AnalyseLayer is BriveVik.Maps.Analysis.Layers.SymbolAnalysisLayer analyse))
				return -1;

			if (!(((IVirtualChildProvidingLayer)analyse).GetVChild(targetKey) is VirtualSymbol vs))
				return -1;

			SpatialReference srTarget = Umkreisanalyse.Map.ProjectionSettings;

			// Daten:
			var skai = Umkreisanalyse.SymbolanalyseImplementation;
			var ddp = new Recordbased.Datenschnittstellen.DrawObjectDataProvider(Umkreisanalyse, vs.Index, skai.Univariat);

			var wert = ddp.WertGroesse;
			float dia = (float)skai.KlassifizierungGroesse.Analyse(wert).Symbolsize;
			float r = dia / 2;

			PointF center = analyse.GetCenter(vs.Index);

			// The centre comes from the layer in the map's projection; transforming it between
			// srTarget and srSource puts the query rectangle and the distance test in the same
			// reference as the enumerated points.
			PointF centerProjected = ProjectionCache.Instance.Get(srTarget, srSource).Transform(center);

			// Umgebung:
			var coordVsMeter = DistanceCalculation.GetCoordinatesPerMeter(centerProjected, srSource);
			// The side lengths are coordinates per metre times diameter times Zuschlag. For a
			// diameter of 100 this gives 120 metres a side, so the circle of radius 50 fits with
			// margin. The rectangle is only a prefilter.
			RectangleF rect = new RectangleF(0, 0, (float)(coordVsMeter.DirectionLon * dia * Zuschlag), (float)(coordVsMeter.DirectionLat * dia * Zuschlag));
			rect = rect.CenterOn(centerProjected);

			// Punkte aus interessierender Umgebung holen (leider eine Doppelbefragung...):
			int count = 0;
			foreach (PointF p in sourcePointEnumeration.Invoke(rect))
			{
				double distance = DistanceCalculation.CalcDistance(centerProjected, p, srSource);
				// Points in the rectangle's corners lie beyond the radius and are dropped here. A
				// point exactly on the circle counts.
				if (distance <= r)
				{
					count++;
				}
			}
			return count;
		}

		private static float Zuschlag = 1.2f;
	}

	// -----------------------------------------------------------------------

	class UmkreisanalyseLiegtIn : GenericLiegtIn
	{
		/// <summary>
		/// Symbols that are not VirtualSymbols, or whose analysis is not an Umkreisanalyse, fall
		/// back to the base hit test. A symbol without a valid position is never hit.
		/// </summary>
		protected override bool LiegtInExact(HitTestArgs e, WindowlessComponent wc, SpatialReference sr)
		{
			var vs = wc as VirtualSymbol;
			if (vs == null)
				return base.LiegtInExact(e, wc, sr);

			var umkrAna = vs?.SymbolAnalysisLayer?.Analyse as BriveVik.Maps.Analysis.Recordbased.Umkreisanalyse;
			if (umkrAna == null)
				return base.LiegtInExact(e, wc, sr);

			// Datenhaltung:
			var skai = umkrAna.SymbolanalyseImplementation;
			var ddp = new Recordbased.Datenschnittstellen.DrawObjectDataProvider(umkrAna, vs.Index, skai.Univariat);

			// Daten:
			var wert = ddp.WertGroesse;
			float dia = (float)skai.KlassifizierungGroesse.Analyse(wert).Symbolsize;
			float r = dia / 2;

			var p = umkrAna.ObjectPosition(vs.Index);
			if (!p.IsValid())
				return false;

			PointF vsCenter = p.ToPoint(sr);

			double distance = DistanceCalculation.CalcDistance(vsCenter, e.Point, sr);
			// The point is inside when its distance from the centre, measured in sr, is at most
			// half the classified symbol size.
			return distance <= r;
		}
	}
}
