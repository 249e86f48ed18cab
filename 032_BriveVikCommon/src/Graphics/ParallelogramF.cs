/*
 * Models a parallelogram as an origin point plus two span vectors, with the four corners at
 * origin, origin+SpanClockwise, origin+both spans and origin+SpanAntiClockwise. Geometric
 * operations such as scale, rotate, shear, flip and inflate never change the instance; they return
 * a new one, and most go through Transform, which maps three corners through a Matrix and rebuilds
 * the spans. Bounds, Contains, region building and drawing are all derived from Corners. The class
 * also reads and writes the three vectors as XML attributes, and it offers exact, tolerant and
 * corner-rotation-insensitive comparisons.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Logging;

namespace BriveVik.Common.Graphics
{
	using LGS;
	using Xml;
	using Drawing;
	using Drawing.Drawing2D;

	public class ParallelogramF : IXmlSerializable,ICloneable,IComparable {

		/// <summary>
		/// Origin defaults to (0,0) and both spans are zero, so the new instance reports IsEmpty.
		/// </summary>
		public ParallelogramF() {
			m_vt1 = new VectorF(0,0);
			m_vt3 = new VectorF(0,0);
		}
		public ParallelogramF(PointF ptOrigin,VectorF vtClockwise,VectorF vtAntiClockwise) {
			m_ptOrigin = ptOrigin;
			m_vt1 = vtClockwise;
			m_vt3 = vtAntiClockwise;
		}
		/// <summary>
		/// Initialisiert über 3 Punkte
		/// </summary>
		public ParallelogramF(PointF[] pts) {
			if(pts == null) {
				throw new ArgumentNullException("pts");
			}
			if(pts.Length != 3) {
				throw new ArgumentException("Es müssen 3 Punkte übergeben werden, vgl. DrawImage-Funktion (DestinationPoints)");
			}
			m_ptOrigin = pts[0];
			m_vt1 = new VectorF(pts[0],pts[1]);
			m_vt3 = new VectorF(pts[0],pts[2]);
		}
		public ParallelogramF(RectangleF frt) {
			m_ptOrigin = new PointF(frt.Left,frt.Top);
			m_vt1 = new VectorF(frt.Width,0);
			m_vt3 = new VectorF(0,frt.Height);
		}
		public ParallelogramF(Rectangle rt) : this(new RectangleF(rt.X,rt.Y,rt.Width,rt.Height)) {
		}
		/// <summary>
		/// Builds a band of width fWidth along the segment. The second span is the segment vector
		/// turned by Rotate(90). The origin is moved back by half of that span so the segment runs
		/// down the middle of the band.
		/// </summary>
		public ParallelogramF(PointF fptVon,PointF fptNach,float fWidth) {
			VectorF vt1 = new VectorF(fptVon,fptNach);
			VectorF vt2 = vt1.Rotate(90);
			vt2.Length = fWidth;
			PointF ptOrigin = fptVon;
			ptOrigin += -vt2 * 0.5f;
			m_ptOrigin = ptOrigin;
			m_vt1 = vt1;
			m_vt3 = vt2;
		}

		#region ToString
		public override string ToString() {
			if(IsRectangle()) {
				return string.Format("ParallelogramF X={0};Y={1};W={2};H={3}",Origin.X,Origin.Y,SpanClockwise.Length,SpanAntiClockwise.Length);
			}
			return string.Format("ParallelogramF ({0};{1}) ({2};{3})x({4};{5})",Origin.X,Origin.Y,SpanClockwise.X,SpanClockwise.Y,SpanAntiClockwise.X,SpanAntiClockwise.Y);
		}
		#endregion

		#region Properties
		private PointF m_ptOrigin;
		public PointF Origin {
			get { return m_ptOrigin;  }
			set { m_ptOrigin = value; }
		}
		
		private VectorF m_vt1;
		public VectorF SpanClockwise {
			get { return m_vt1;  }
			set { m_vt1 = value; }
		}

		private VectorF m_vt3;
		public VectorF SpanAntiClockwise {
			get { return m_vt3;  }
			set { m_vt3 = value; }
		}

		/// <summary>
		/// Returns false as soon as the origin or any of the four span components is not finite.
		/// </summary>
		public bool IsValid() {
			if(m_ptOrigin.IsFinite() == false) {
				return false;
			}
			if(MathEx.IsFinite(m_vt1.X) == false) {
				return false;
			}
			if(MathEx.IsFinite(m_vt1.Y) == false) {
				return false;
			}
			if(MathEx.IsFinite(m_vt3.X) == false) {
				return false;
			}
			if(MathEx.IsFinite(m_vt3.Y) == false) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Corner order is origin, +cw, +cw+acw, +acw. Contains, Bounds, Draw and the polygon
		/// region all depend on this order.
		/// </summary>
		public PointF[] Corners {
			get {
				PointF[] pts = new PointF[4];
				pts[0] = m_ptOrigin;
				pts[1] = m_ptOrigin;
				VectorF.AddToPoint(ref pts[1],m_vt1);
				pts[2] = m_ptOrigin;
				VectorF.AddToPoint(ref pts[2],m_vt1);
				VectorF.AddToPoint(ref pts[2],m_vt3);
				pts[3] = m_ptOrigin;
				VectorF.AddToPoint(ref pts[3],m_vt3);
				return pts;
			}
		}

		/// <summary>
		/// Leaves out the corner opposite the origin. The 3-point constructor takes the same three
		/// points back.
		/// </summary>
		public PointF[] Corners3 {
			get {
				PointF[] pts = Corners;
				return new PointF[] {pts[0],pts[1],pts[3]};
			}
		}
		#endregion

		protected int LEFT = -1;
		protected int RIGHT = 1;

		/// <summary>
		/// Gives the sign of the cross product (p2-p1)x(q-p1), which tells which side of line p1→p2
		/// the point q lies on. For example, p1=(0,0), p2=(1,0), q=(0,1) gives det=1, so the result
		/// is 1. The products are done in double.
		/// </summary>
		protected int fdet(PointF p1,PointF p2,PointF q) {
			double det = (double)q.X*(double)(p1.Y-p2.Y)
						+ (double)q.Y*(double)(p2.X-p1.X)
						+ (double)p1.X*(double)p2.Y
						- (double)p1.Y*(double)p2.X;
			if(det > 0) {
				return 1;
			} else if(det == 0) {
				return 0;
			} else { //i.e. det < 0
				return -1;
			}
		}
		
		/// <summary>
		/// Takes the side of the fourth corner relative to the first edge as the inside sign, then
		/// requires fpt to give that same sign for all four edges in order. A point lying exactly
		/// on an edge gives 0 there, so it is rejected.
		/// </summary>
		public bool Contains(PointF fpt) {
			if(IsEmpty()) {
				return false;
			}
			PointF[] pts = Corners;
			int iDef = fdet(pts[0],pts[1],pts[3]);
			if(fdet(pts[0],pts[1],fpt) != iDef) {
				return false;
			}
			if(fdet(pts[1],pts[2],fpt) != iDef) {
				return false;
			}
			if(fdet(pts[2],pts[3],fpt) != iDef) {
				return false;
			}
			if(fdet(pts[3],pts[0],fpt) != iDef) {
				return false;
			}
			return true;
		}

		public static readonly ParallelogramF Empty = new ParallelogramF(RectangleF.Empty);

		/// <summary>
		/// Empty means at least one span is the zero vector. A span of nonzero length with a zero
		/// angle between them does not count.
		/// </summary>
		public bool IsEmpty() {
			return (m_vt1.X == 0 && m_vt1.Y == 0) || (m_vt3.X == 0 && m_vt3.Y == 0);
		}
		
		/// <summary>
		/// True when each span has one zero component, so each span lies along an axis.
		/// </summary>
		public bool IsRectangle() {
			return (m_vt1.X == 0 || m_vt1.Y == 0) && (m_vt3.X == 0 || m_vt3.Y == 0);
		}

		/// <summary>
		/// The axis-aligned min/max box over the four corners. For rotated shapes it is larger than
		/// the shape itself.
		/// </summary>
		public RectangleF Bounds {
			get {
				PointF[] fpts = Corners;
				float xMin = float.MaxValue;
				float xMax = float.MinValue;
				float yMin = float.MaxValue;
				float yMax = float.MinValue;
				for(int x = 0;x < 4;x++) {
					xMin = Math.Min(xMin,fpts[x].X);
					xMax = Math.Max(xMax,fpts[x].X);
					yMin = Math.Min(yMin,fpts[x].Y);
					yMax = Math.Max(yMax,fpts[x].Y);
				}
				RectangleF rt = new RectangleF(xMin,yMin,xMax-xMin,yMax-yMin);
				return rt.GetNormalized();
			}
		}

		public float Width {
			get { return m_vt1.Length; }
			// A zero-length vector has no direction to scale, so the span is first taken from the
			// other span through GetTransponiert, and only then is the length set.
			set {
				if(m_vt1.Length == 0) {
					m_vt1 = m_vt3.GetTransponiert();
				}
				m_vt1.Length = value; }
		}
		public float Height {
			get { return m_vt3.Length; }
			set {
				if(m_vt3.Length == 0) {
					m_vt3 = m_vt1.GetTransponiert();
				}
				m_vt3.Length = value; }
		}
		/// <summary>
		/// The centre is origin+(cw+acw)/2. The setter only moves the origin by the offset to the
		/// new centre; the spans stay the same.
		/// </summary>
		public PointF Pivot {
			get {
				VectorF d = m_vt1+m_vt3;
				d *= 0.5f;
				return (m_ptOrigin+d);
			}
			set {
				PointF p = Pivot;
				VectorF d = new VectorF(value.X-p.X,value.Y-p.Y);
				Origin = Origin+d;
			}
		}

		/// <summary>
		/// This is the angle between the two spans in radians: Math.Acos of their product divided
		/// by both lengths.
		/// </summary>
		public double AngleAtOrigin {
			get {
				return Math.Acos((m_vt1*m_vt3)/(m_vt1.Length*m_vt3.Length));
			}
		}
		/// <summary>
		/// Computed as a·b·sin(angle). For spans (10,0) and (0,5) the angle is π/2, so the area is
		/// 50.
		/// </summary>
		public double Area {
			get {
				double a = m_vt1.Length;
				double b = m_vt3.Length;
				double C = this.AngleAtOrigin;
				return a*b*Math.Sin(C);
			}
		}

		/// <summary>
		/// LGSSolver solves for the affine coefficients that carry the source's origin, cw corner
		/// and acw corner onto the destination's. Those coefficients then fill the Matrix in the
		/// argument order shown.
		/// </summary>
		public static Matrix GetTransformation(ParallelogramF parSrc,ParallelogramF parDst) {
			PointF[] fpS = parSrc.Corners;
			PointF[] fpD = parDst.Corners;
			float v0,h0,v1,h1,v2,h2;
			LGSSolver.calcMatrix(out v0,out h0,out v1,out h1,out v2,out h2,
				fpS[0],fpD[0],fpS[1],fpD[1],fpS[3],fpD[3]);
			return new Matrix(v0,h1, h0,v2, v1,h2);
		}


		#region Scale, Transform, Rotate, Shear
		/// <summary>
		/// Scales about Pivot: new origin = pivot+(origin-pivot)·s. Example: origin (0,0), spans
		/// (10,0) and (0,10), s=2. The pivot is (5,5), so the origin moves to (-5,-5) and the spans
		/// become (20,0) and (0,20).
		/// </summary>
		public ParallelogramF Scale(float s) {
			VectorF d = new VectorF(Pivot,m_ptOrigin);
			d *= s;
			ParallelogramF par = new ParallelogramF(Pivot+d,m_vt1*s,m_vt3*s);
			return par;
		}
		/// <summary>
		/// Skaliert um den angegebenen Punkt als Pivot
		/// </summary>
		public ParallelogramF Scale(float s,PointF fptPivot) {
			VectorF d = new VectorF(fptPivot,m_ptOrigin);
			d *= s;
			ParallelogramF par = new ParallelogramF(fptPivot+d,m_vt1*s,m_vt3*s);
			return par;
		}

		/// <summary>
		/// Keeps the centre fixed by moving the origin by cw·(1-sx)/2 + acw·(1-sy)/2. Example:
		/// cw=(10,0), sx=2 moves the origin by (-5,0) and the new width is 20, so the midpoint
		/// stays at x=5.
		/// </summary>
		public ParallelogramF Scale(float sx,float sy) {
			PointF ptNew = m_ptOrigin;
			ptNew += m_vt1*((1f-sx)/2f);
			ptNew += m_vt3*((1f-sy)/2f);
			ParallelogramF par = new ParallelogramF(ptNew,m_vt1*sx,m_vt3*sy);
			return par;
		}
		
		/// <summary>
		/// An affine map keeps a parallelogram a parallelogram, so mapping three corners is enough
		/// to rebuild it. The identity matrix short-circuits to a clone, so the caller still
		/// receives a separate instance.
		/// </summary>
		public ParallelogramF Transform(Matrix m) {
			if(m.IsIdentity == true) {
				return CloneTyped();
			}
			PointF[] pts = Corners;
			PointF ptCW = m.TransformPoint(pts[1]);
			PointF pt0 = m.TransformPoint(pts[0]);
			PointF ptACW = m.TransformPoint(pts[3]);
			return new ParallelogramF(pt0,new VectorF(pt0,ptCW),new VectorF(pt0,ptACW));
		}

		public ParallelogramF Rotate(float a) {
			// The matrix is disposed after Transform, which is fine because the returned
			// parallelogram does not hold on to it.
			using(Matrix m = new Matrix()) {
				m.RotateAt(a,Pivot);
				return Transform(m);
			}
		}
		
		public ParallelogramF Rotate(float a,PointF pivot) {
			using(Matrix m = new Matrix()) {
				m.RotateAt(a,pivot);
				return Transform(m);
			}
		}
		
		public ParallelogramF Translate(float dx,float dy) {
			return Transform(Matrix.Translation(dx,dy));
		}
		
		public ParallelogramF Shear(float a) {
			return Shear(a,Pivot);
		}
		
		/// <summary>
		/// The steps are prepended: move to the pivot, shear by a on both axes, move back. This
		/// keeps fptPivot fixed while the shape shears around it.
		/// </summary>
		public ParallelogramF Shear(float a,PointF fptPivot) {
			using(Matrix m = new Matrix()) {
				m.Translate(fptPivot.X,fptPivot.Y,MatrixOrder.Prepend);
				m.Shear(a,a,MatrixOrder.Prepend);
				m.Translate(-fptPivot.X,-fptPivot.Y,MatrixOrder.Prepend);
				return Transform(m);
			}
		}

		/// <summary>
		/// Only the anticlockwise span is turned by a. With fixedBottom, the origin shifts by old
		/// acw minus new acw, so origin+acw stays where it was. For example, with acw (0,10) the
		/// end point (0,10) is unchanged.
		/// </summary>
		public ParallelogramF HorizontalShear(float a,bool fixedBottom) {
			ParallelogramF parNew = new ParallelogramF(Origin,SpanClockwise,SpanAntiClockwise.Rotate(a));
			if(fixedBottom == false) {
				return parNew;
			}
			VectorF vt = SpanAntiClockwise+-parNew.SpanAntiClockwise;
			PointF ptO = Origin+vt;
			return new ParallelogramF(ptO,parNew.SpanClockwise,parNew.SpanAntiClockwise);
		}


		/// <summary>
		/// Mirrors vertically about Pivot. The resulting spans can have flipped signs, so the
		/// result may no longer be IsNormalized.
		/// </summary>
		public ParallelogramF Flip() {
			using(Matrix m = new Matrix()) {
				PointF pt = Pivot;
				m.ScaleAt(1,-1,pt);
				return Transform(m);
			}
		}
		
		public ParallelogramF Mirror() {
			using(Matrix m = new Matrix()) {
				PointF pt = Pivot;
				m.ScaleAt(-1,1,pt);
				return Transform(m);
			}
		}
		#endregion
		#region Inflate, Umorientieren, Stretch
		/// <summary>
		/// For each span, builds a vector of length f at a right angle to it. Their sum moves the
		/// origin outward, and each side then grows by 2f. Example: spans (10,0) and (0,5) with f=1
		/// move the origin by (-1,-1) and give width 12 and height 7.
		/// </summary>
		public ParallelogramF Inflate(float f) {
			if(IsNormalized == false) {
				throw new Exception("Cannot Inflate Non-Normalized Parallelogram");
			}
			if(f == 0) {
				return CloneTyped();
			}
			VectorF vt1 = new VectorF(m_vt1.Y,-m_vt1.X);
			vt1.Length = f;
			VectorF vt2 = new VectorF(-m_vt3.Y,m_vt3.X);
			vt2.Length = f;
			VectorF vt = vt1+vt2;
			PointF ptO = Origin+vt;
			ParallelogramF par = new ParallelogramF(ptO,SpanClockwise,SpanAntiClockwise);
		    par.Width = par.Width+2*f;
		    par.Height = par.Height+2*f;
			return par;
		}
		
		/// <summary>
		/// Swaps the two spans. The corners are the same points but are listed in the opposite
		/// direction.
		/// </summary>
		public ParallelogramF Umorientieren() {
			return new ParallelogramF(m_ptOrigin,m_vt3,m_vt1);
		}
		
		/// <summary>
		/// The steps are appended: move Pivot to zero, scale by the ratio of frt to the current
		/// Bounds, then move to frt's centre. The scale factors come from the bounding box, not
		/// from the span lengths.
		/// </summary>
		public ParallelogramF StretchIntoRect(RectangleF frt) {
			using(Matrix m = new Matrix()) {
				PointF fptPivot = Pivot;
				RectangleF rt = Bounds;
				PointF fptNewCenter = frt.GetCenter();
				m.Translate(-fptPivot.X,-fptPivot.Y,MatrixOrder.Append);
				m.Scale(frt.Width/rt.Width,frt.Height/rt.Height,MatrixOrder.Append);
				m.Translate(fptNewCenter.X,fptNewCenter.Y,MatrixOrder.Append);
				return Transform(m);
			}
		}
		#endregion
		
		public ParallelogramF Normalized {
			get {
				ParallelogramF par = CloneTyped();
				if(par.IsNormalized == false) {
					par.Normalize();
				}
				return par;
			}
		}
		
		/// <summary>
		/// A negative span is flipped by moving the origin to that span's far end, so the four
		/// corner points stay the same. Example: origin (10,0) with cw (-10,0) becomes origin (0,0)
		/// with cw (10,0).
		/// </summary>
		public void Normalize() {
			if(m_vt1.X < 0) {
				m_ptOrigin += m_vt1;
				m_vt1 = -m_vt1;
			}
			if(m_vt3.Y < 0) {
				m_ptOrigin += m_vt3;
				m_vt3 = -m_vt3;
			}
		}
		public bool IsNormalized {
			get {
				return m_vt1.X >= 0 && m_vt3.Y >= 0;
			}
		}

		public static ParallelogramF operator +(ParallelogramF p,VectorF fpt) {
			PointF ptOriginNew = new PointF(p.m_ptOrigin.X+fpt.X,p.m_ptOrigin.Y+fpt.Y);
			return new ParallelogramF(ptOriginNew,p.m_vt1,p.m_vt3);
		}
		
		/// <summary>
		/// ungenaue Vereinigung an dieser Stelle
		/// </summary>
		public ParallelogramF Union(ParallelogramF p) {
			RectangleF rt = RectangleF.Union(Bounds,p.Bounds);
			return new ParallelogramF(rt);
		}
		
		/// <summary>
		/// Shapes whose spans lie along the axes become a rectangle region built from Bounds. All
		/// other shapes become a polygon path through the four corners.
		/// </summary>
		public IRegion ToRgn(IDrawingFactory fact) {
			if(IsRectangle()) {
				return fact.CreateRegion(Bounds);
			}
			IGraphicsPath path = fact.CreateGraphicsPath();
			path.AddPolygon(Corners);
			return fact.CreateRegion(path);
		}
		
		#region draw, fill
		/// <summary>
		/// Any exception from DrawPolygon is caught and reported through TraceHelper together with
		/// the pen width and the corner coordinates; it is not rethrown to the caller.
		/// </summary>
		public void Draw(IGraphics g,Pen p) {
			if(g == null) {
				throw new ArgumentNullException("g");
			}
			if(p == null) {
				throw new ArgumentNullException("p");
			}
			try {
				g.DrawPolygon(p,Corners);
			} catch(Exception ex) {
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				sb.Append("778475063 ");
				sb.Append("PenWidth="+p.Width.ToString()+" ");
				for(int i = 0;i < Corners.Length;i++) {
					sb.Append("("+Corners[i].X.ToString()+";"+Corners[i].Y.ToString()+")");
				}
				TraceHelper.TraceAndReportError(sb.ToString(),ex);
			}
		}
		
		/// <summary>
		/// Only OverflowException is swallowed here. Other exceptions reach the caller.
		/// </summary>
		public void Fill(IGraphics g,Brush b) {
			try {
				g.FillPolygon(b,Corners);
			} catch(OverflowException) {
			}
		}
		#endregion
		
		#region IXmlSerializable Members
		public XmlSchema GetSchema() {
			return null;
		}

		/// <summary>
		/// Missing attributes read as 0f. The attribute names match those written by WriteXml.
		/// </summary>
		public void ReadXml(XmlReader reader) {
			LTXmlReaderHelper r = new LTXmlReaderHelper(reader);
			m_ptOrigin.X = r.GetAttribute("orgX",0f);
			m_ptOrigin.Y = r.GetAttribute("orgY",0f);
			m_vt1.X = r.GetAttribute("vec1X",0f);
			m_vt1.Y = r.GetAttribute("vec1Y",0f);
			m_vt3.X = r.GetAttribute("vec3X",0f);
			m_vt3.Y = r.GetAttribute("vec3Y",0f);
			r.ReadElements(null);
		}

		public void WriteXml(XmlWriter writer) {
			LTXmlWriterHelper w = new LTXmlWriterHelper(writer);
			w.WriteAttributeString("orgX",m_ptOrigin.X);
			w.WriteAttributeString("orgY",m_ptOrigin.Y);
			w.WriteAttributeString("vec1X",m_vt1.X);
			w.WriteAttributeString("vec1Y",m_vt1.Y);
			w.WriteAttributeString("vec3X",m_vt3.X);
			w.WriteAttributeString("vec3Y",m_vt3.Y);
		}
		#endregion

		#region ICloneable, IntersectsWith, CompareTo
		public object Clone() {
			return new ParallelogramF(m_ptOrigin,m_vt1,m_vt3);
		}

		public ParallelogramF CloneTyped() {
			return (ParallelogramF)Clone();
		}

		/// <summary>
		/// Starts at the next corner: origin+cw, with spans acw and -cw. This gives the same four
		/// corners, shifted by one position, with the same winding.
		/// </summary>
		protected ParallelogramF getIteration() {
		    PointF p0 = this.m_ptOrigin+this.m_vt1;
		    VectorF v0 = this.m_vt3;
		    VectorF v1 = -this.m_vt1;
		    return new ParallelogramF(p0,v0,v1);
		}
		
		/// <summary>
		/// Exact match on origin and both spans. It only ever returns 0 or 1, so it cannot be used
		/// to sort.
		/// </summary>
		protected int SimpleCompareTo(ParallelogramF cmp) {
			if(m_ptOrigin == cmp.m_ptOrigin && m_vt1.Equals(cmp.m_vt1) && m_vt3.Equals(cmp.m_vt3)) {
				return 0;
			} else {
				return 1;
			}
		}
		/// <summary>
		/// Each of the six components may differ by at most fToleranz, compared as an absolute
		/// difference.
		/// </summary>
		protected int SimpleCompareTo(ParallelogramF cmp,float fToleranz) {
			if(Math.Abs(m_ptOrigin.X-cmp.m_ptOrigin.X) > fToleranz) return 1;
			if(Math.Abs(m_ptOrigin.Y-cmp.m_ptOrigin.Y) > fToleranz) return 1;
			if(Math.Abs(m_vt1.X-cmp.m_vt1.X) > fToleranz) return 1;
			if(Math.Abs(m_vt1.Y-cmp.m_vt1.Y) > fToleranz) return 1;
			if(Math.Abs(m_vt3.X-cmp.m_vt3.X) > fToleranz) return 1;
			if(Math.Abs(m_vt3.Y-cmp.m_vt3.Y) > fToleranz) return 1;
			return 0;
		}

		/// <summary>
		/// Eigentlich ist Equals=CompareTo=SimpleCompareTo und gehäufte Kopien müssten die Bemaßung erkennen,
        /// daher ist noch ein boolianer "Equals"-Vergleich für Rücktransformierte Formen erforderlich 
		/// </summary>
		public override bool Equals(object obj) {
			ParallelogramF par = obj as ParallelogramF;
			if(par == null) {
				return false;
			}
			return SimpleCompareTo(par) == 0;
		}
		/// <summary>
		/// Equal instances have identical corners and so equal Bounds. Instances that CompareTo
		/// treats as matching also share Bounds.
		/// </summary>
		public override int GetHashCode() {
			return Bounds.GetHashCode();
		}

        public bool Equals(object obj,float fToleranz) {
            ParallelogramF par = obj as ParallelogramF;
			if(par == null) {
				return false;
			}
			return SimpleCompareTo(par,fToleranz) == 0;
		}

        
		/// <summary>
		/// Prüft auch gedrehte Shapes, gedrehte passen gerade mal so wolllüstig in die Berdingungen der DrawCore Überlegung
		/// </summary>
		public int CompareTo(object obj) {
			ParallelogramF par = obj as ParallelogramF;
			if(par == null) {
				return 1;
			}
			if(SimpleCompareTo(par) == 0) {
				return 0;
			}
			//virtuell drehen
			ParallelogramF parTmp = this;
			for(int i = 0;i < 3;i++) {
				parTmp = parTmp.getIteration();
				if(parTmp.SimpleCompareTo(par) == 0) {
					return 0;
				}
			}
			return 1;
		}

		/// <summary>
		/// Compares only the two bounding boxes, so rotated shapes whose boxes overlap count as
		/// intersecting.
		/// </summary>
		public bool IntersectsWith(ParallelogramF par) {
			RectangleF rtThis = this.Bounds.GetNormalized();
			RectangleF rt = par.Bounds.GetNormalized();
			return rtThis.IntersectsWith(rt);
		}
		#endregion
		#region isofit + enlarge
		/// <summary>
		/// Grows one side of rt until its width/height ratio matches master's, keeping the centre.
		/// Example: master 4×2 and rt 10×10 give 10·2/4=5&lt;10, so the width is scaled to 20,
		/// giving 20×10.
		/// </summary>
		public static ParallelogramF IsotropicFitEnlarge(ParallelogramF master,ParallelogramF rt) {
			ParallelogramF paraResult = (ParallelogramF)rt.Clone();
			if((rt.Width*master.Height/master.Width) < rt.Height) {
				float f = rt.Height*master.Width/ master.Height;
				paraResult = paraResult.Scale(f/rt.Width,1);
			} else {
				float f = rt.Width*master.Height/ master.Width;
				paraResult = paraResult.Scale(1,f/rt.Height);
			}
			return paraResult;
		}
		/// <summary>
		/// Shrinks one side of rt instead. With master 4×2 and rt 10×10, the height is scaled by
		/// 5/10, giving 10×5.
		/// </summary>
		public static ParallelogramF IsotropicFit(ParallelogramF master,ParallelogramF rt) {
			ParallelogramF paraResult = (ParallelogramF)rt.Clone();
			if((rt.Width*master.Height/master.Width) < rt.Height) {
				float f = rt.Width * master.Height/ master.Width;
				paraResult = paraResult.Scale(1,f / rt.Height);
			} else {
				float f = rt.Height * master.Width/ master.Height;
				paraResult = paraResult.Scale(f / rt.Width,1);
			}
			return paraResult;
		}
		#endregion
	}

	
	
	public class InvalidParallelogramFException : Exception {
		public InvalidParallelogramFException() {
		}

        public InvalidParallelogramFException(string s) : base(s) { }
	}
}
