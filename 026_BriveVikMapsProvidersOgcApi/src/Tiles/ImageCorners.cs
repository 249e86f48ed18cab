using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Projection;
using System;

namespace BriveVik.Maps.Providers.OgcApi.Tiles
{
	/// <summary>
	/// Die Eckpunkte eines Bildes
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("NorthWest = {NorthWest}, NorthEast = {NorthEast}, SouthWest = {SouthWest}, SouthEast = {SouthEast}")]
	public struct ImageCorners
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="frt"></param>
		public
		ImageCorners(RectangleF frt)
		{
			// Point coordinates are built as (Left, Top), so here X holds the horizontal edge and Y
			// the vertical edge; unlike the RectangleF conversion operator further down, Top is north.
			NorthWest = new PointF(frt.Left, frt.Top);
			NorthEast = new PointF(frt.Right, frt.Top);
			SouthWest = new PointF(frt.Left, frt.Bottom);
			SouthEast = new PointF(frt.Right, frt.Bottom);
		}

		/// <summary>
		/// the Nordwest-point
		/// </summary>
		public PointF NorthWest;

		/// <summary>
		/// the Nordost-point
		/// </summary>
		public PointF NorthEast;

		/// <summary>
		/// the Südwest-point
		/// </summary>
		public PointF SouthWest;

		/// <summary>
		/// the Südost-point
		/// </summary>
		public PointF SouthEast;

		/// <summary>
		/// Der Mittelpunkt des Rechtecks
		/// </summary>
		public PointF Center
		{
			get
			{
				// Averages the four corners; for a parallelogram this is its centre, for other
				// quads it is the vertex centroid.
				float x = (NorthWest.X + NorthEast.X + SouthWest.X + SouthEast.X) / 4;
				float y = (NorthWest.Y + NorthEast.Y + SouthWest.Y + SouthEast.Y) / 4;
				return new PointF(x, y);
			}
		}


		/// <summary>
		/// Die äußerste Rechteckgrenze.
		/// </summary>
		public RectangleF Bounds
		{
			get
			{
				// Starts from an empty rectangle so that the first Insert defines the extent and
				// the next three grow it.
				RectangleF rt = RectangleF.EmptyGstv;

				rt.Insert(NorthWest);
				rt.Insert(NorthEast);
				rt.Insert(SouthWest);
				rt.Insert(SouthEast);
				return rt;
			}
		}


		/// <summary>
		/// Alle 4 Punkte als Array, im UZS
		/// </summary>
		public PointF[] Points
		{
			get
			{
				// Order is NW, NE, SE, SW, a closed ring; Contains and the intersection helpers
				// depend on this corner order.
				return new PointF[] { NorthWest, NorthEast, SouthEast, SouthWest };
			}
		}


		/// <summary>
		///	Sind die ImageCorners leer?
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				return NorthWest.IsEmpty && NorthEast.IsEmpty && SouthWest.IsEmpty && SouthEast.IsEmpty;
			}
		}


		/// <summary>
		/// 	Sind alle Eckpunkte auf einer horizontalen oder senkrechten Linie? Dann will man ihr Verhältnis besser nicht wissen.
		/// </summary>
		public bool IsLinear
		{
			get
			{
				//sicherer im Falle von horizontalen oder senkrechten Linien:
				return NorthWest.Y == NorthEast.Y && SouthWest.Y == SouthEast.Y && SouthWest.X == NorthWest.X && SouthEast.X == NorthEast.X;
			}
		}


		/// <summary>
		/// 	Sind alle Eckpunkte gültige Koordinaten?
		/// </summary>
		public bool IsValid
		{
			get { return NorthWest.IsFinite() && NorthEast.IsFinite() && SouthWest.IsFinite() && SouthEast.IsFinite(); }
		}


		/// <summary>
		/// 	Transformiert die Eckpunkte mithilfe von Projection.Transform().
		/// </summary>
		/// <param name="p"></param>
		/// <returns>Neue</returns>
		public ImageCorners Transform(Projection.Projection p)
		{
			//grundsätzlich sollten aus den transformierten Eckkoordinaten wieder die gleichen Eckkoordinaten herauskommen wie aus Retransform()
			ImageCorners ret = new ImageCorners();
			ret.NorthWest = TransformPoint(NorthWest, new Func<PointF, PointF>(p.Transform), this);
			ret.NorthEast = TransformPoint(NorthEast, new Func<PointF, PointF>(p.Transform), this);
			ret.SouthWest = TransformPoint(SouthWest, new Func<PointF, PointF>(p.Transform), this);
			ret.SouthEast = TransformPoint(SouthEast, new Func<PointF, PointF>(p.Transform), this);
			return ret;
		}


		/// <summary>
		/// 	Transformiert einen Eckpunkt. Schlägt das fehl, wird der Punkt über den transformierten Mittelpunkt angenähert.
		/// </summary>
		private PointF TransformPoint(PointF ptSrc, Func<PointF, PointF> transform, ImageCorners src)
		{
			//src enthält ptSrc

			//Zuerst normal transformieren
			PointF ptDst = transform(ptSrc);
			// A finite result is returned directly; the fallback below runs only when the
			// projection gives a non-finite value.
			if(ptDst.IsFinite())
				return ptDst;

			//Wenn das fehlschlägt:
			PointF ptSrcCenter = src.Center;
			PointF ptCenterTransformed = transform(ptSrcCenter);
			// Without a finite centre there is no anchor to extrapolate from, so the invalid value
			// is handed back.
			if(!ptCenterTransformed.IsFinite())
			{
				//Wir nehmen einfach die transformierte, ungültige Koordinate zurück.
				return ptDst;
			}

			//Nehme Mittelpunkt von ptSrcCenter und pt 
			for(int i = 1; i < 3; i++)
			{
				float factor = (float)Math.Pow(2, i);
				// With factor 2 this is the midpoint between centre and corner, with factor 4 a
				// point a quarter of the way from the centre; i only takes 1 and 2.
				PointF ptV2 = new PointF((ptSrcCenter.X * (factor - 1) + ptSrc.X) / factor, (ptSrcCenter.Y * (factor - 1) + ptSrc.Y) / factor);

				PointF ptV2Trans = transform(ptV2);

				if(ptCenterTransformed.IsFinite() && ptV2Trans.IsFinite())
				{
					//Wir haben einen guten Doppelpunkt wir müssen jetzt eigentlich nur noch den Ausgangspunkt drauflegen 
					PointF ptRetDst = new PointF(factor * ptV2Trans.X - (factor - 1) * ptCenterTransformed.X, factor * ptV2Trans.Y - (factor - 1) * ptCenterTransformed.Y);
					return ptRetDst;
				}
			}

			//Einfach die ungültige Koordinate zurückgeben.
			return ptDst;
		}

		/// <summary>
		/// 	Transformiert die Eckpunkte mithilfe von Projection.Retransform().
		/// </summary>
		/// <param name="p"></param>
		/// <returns>Neue</returns>
		public ImageCorners Retransform(Projection.Projection p)
		{
			ImageCorners ret = new ImageCorners();
			ret.NorthWest = TransformPoint(NorthWest, new Func<PointF, PointF>(p.Retransform), this);
			ret.NorthEast = TransformPoint(NorthEast, new Func<PointF, PointF>(p.Retransform), this);
			ret.SouthWest = TransformPoint(SouthWest, new Func<PointF, PointF>(p.Retransform), this);
			ret.SouthEast = TransformPoint(SouthEast, new Func<PointF, PointF>(p.Retransform), this);
			return ret;
		}


		/// <summary>
		/// Einfachste Variante: Eckpunkte des RectangleF sind die Koordinaten. Im Unterschied zum analog angelegen ImageCorners.Bounds-Operator werden ggf. die Eckpunkte vertauscht, falls sie falsch herum
		/// angeordnet sind.
		/// </summary>
		/// <param name="r"></param>
		public static implicit operator ImageCorners(RectangleF r)
		{
			var ic = new ImageCorners();
			// Normalizes when Top > Bottom so that North lies at the larger Y, since Bottom is
			// used as the northern edge below.
			if(r.Top > r.Bottom)
				r = r.GetNormalized();
			ic.NorthWest = new PointF(r.Left, r.Bottom);
			ic.NorthEast = new PointF(r.Right, r.Bottom);
			ic.SouthWest = new PointF(r.Left, r.Top);
			ic.SouthEast = new PointF(r.Right, r.Top);
			return ic;
		}


		/// <summary>
		/// Vereinfachung: Extrahiert die Bounds des ImaceCorners-Objekts
		/// </summary>
		/// <param name="ic"></param>
		public static implicit operator RectangleF(ImageCorners ic)
		{
			return ic.Bounds;
		}


		/// <summary>
		/// 	Vergrößert die ImageCorners bezogen auf den Mittelpunkt.
		/// </summary>
		public static ImageCorners ScaleOnMidpoint(ImageCorners ic, float f)
		{
			ImageCorners icRet = new ImageCorners();
			PointF ptMidpoint = ic.Center;

			// Each corner moves along its vector from the centre. f = 2 doubles the distance, f =
			// 1 leaves the corners unchanged.
			icRet.NorthWest = ptMidpoint + (new VectorF(ptMidpoint, ic.NorthWest) * f);
			icRet.NorthEast = ptMidpoint + (new VectorF(ptMidpoint, ic.NorthEast) * f);
			icRet.SouthEast = ptMidpoint + (new VectorF(ptMidpoint, ic.SouthEast) * f);
			icRet.SouthWest = ptMidpoint + (new VectorF(ptMidpoint, ic.SouthWest) * f);

			return icRet;
		}


		/// <summary>
		/// Liegt der Punkt PointF innerhalb des ImageCorners-Objekts?
		/// </summary>
		/// <param name="pt"></param>
		public bool Contains(PointF pt)
		{
			return IsPointInConvexQuad(pt, NorthWest, NorthEast, SouthEast, SouthWest);
		}


		/// <summary>
		/// Als Hilfsmethode zu Contains.
		/// </summary>
		private static bool IsPointInConvexQuad(PointF p, PointF a, PointF b, PointF c, PointF d)
		{
			// A point counts as inside only if it lies on the same side of all four edges taken in
			// ring order NW→NE→SE→SW. This only holds for convex quads.
			return IsLeft(a, b, p) && IsLeft(b, c, p) && IsLeft(c, d, p) && IsLeft(d, a, p);
		}


		/// <summary>
		/// Als Hilfsmethode zu Contains.
		/// </summary>
		private static bool IsLeft(PointF a, PointF b, PointF p)
		{
			using(var l = new LineF(a, b))
			{
				var side = l.PointOnLine(p);
				// The side is returned by LineF; points exactly on an edge do not count as Right.
				return side == LineF.Side.Right;
			}
		}


		public override string ToString()
		{
			return string.Format("NW: {0}, NE: {1}, SW: {2}, SE: {3}", NorthWest, NorthEast, SouthWest, SouthEast);
		}
	}
}
