/*
 * Models a parallelogram as an origin point plus two spanning vectors, and derives its corners,
 * bounds, containment, area and transformed copies from those three fields. Most geometric
 * operations return new instances, while the Origin and span setters, the Width and Height setters
 * and Normalize change the instance in place. Rotation, translation, shearing and reflection build
 * a matrix and pass it through Transform, which rebuilds origin and spans from three mapped
 * corners. Equals compares the fields exactly, while CompareTo also treats the same corners as
 * equal when they start at a different corner.
 */
using System;
using System.Linq;

namespace BriveVik.Drawing.Drawing2D {
	public class ParallelogramF : System.ICloneable, IComparable {
		PointF m_ptOrigin;
		VectorF m_vt1;
		VectorF m_vt3;
		
		/// <summary>
		/// Moves the origin to the end of the first span and rotates the spans, so the corner set
		/// stays the same. Example: origin (0,0), spans (4,0) and (0,2) become origin (4,0), spans
		/// (0,2) and (-4,0), with corners (4,0),(4,2),(0,2),(0,0).
		/// </summary>
		private ParallelogramF getIteration() {
			PointF ptOrigin = m_ptOrigin + m_vt1;
			VectorF vtClockwise = m_vt3;
			VectorF vtAntiClockwise = -m_vt1;
			return new ParallelogramF(ptOrigin, vtClockwise, vtAntiClockwise);
		}
		/// <summary>
		/// Returns only 0 or 1, never an ordering, and needs exact float equality of all three
		/// fields.
		/// </summary>
		private int SimpleCompareTo(ParallelogramF cmp) {
			if (m_ptOrigin == cmp.m_ptOrigin
				&& m_vt1.Equals(cmp.m_vt1)
				&& m_vt3.Equals(cmp.m_vt3))
				return 0;
			return 1;
		}
		/// <summary>
		/// Each of the six coordinates must differ by no more than fToleranz; a difference exactly
		/// equal to the tolerance still counts as equal.
		/// </summary>
		private int SimpleCompareTo(ParallelogramF cmp, float fToleranz) {
			if (System.Math.Abs(m_ptOrigin.X - cmp.m_ptOrigin.X) > fToleranz)
				return 1;
			if (System.Math.Abs(m_ptOrigin.Y - cmp.m_ptOrigin.Y) > fToleranz)
				return 1;
			if (System.Math.Abs(m_vt1.X - cmp.m_vt1.X) > fToleranz)
				return 1;
			if (System.Math.Abs(m_vt1.Y - cmp.m_vt1.Y) > fToleranz)
				return 1;
			if (System.Math.Abs(m_vt3.X - cmp.m_vt3.X) > fToleranz)
				return 1;
			if (System.Math.Abs(m_vt3.Y - cmp.m_vt3.Y) > fToleranz)
				return 1;

			return 0;
		}
		public override bool Equals(object obj) {
			ParallelogramF cmp = obj as ParallelogramF;
			if (cmp == null)
				return false;
			return SimpleCompareTo(cmp) == 0;
		}
		/// <summary>
		/// Uses the corner bounds, so instances that CompareTo reports equal after cycling corners
		/// also share a hash code.
		/// </summary>
		public override int GetHashCode() {
			return this.Bounds.GetHashCode();
		}
		public bool Equals(object obj, float fToleranz) {
			ParallelogramF cmp = obj as ParallelogramF;
			if (cmp == null)
				return false;
			return SimpleCompareTo(cmp, fToleranz) == 0;
		}
		/// <summary>
		/// Returns 0 or 1 and never a negative value, so it cannot order a sort. Three calls to
		/// getIteration together with the unchanged start cover all four starting corners.
		/// </summary>
		public int CompareTo(object obj) {
			ParallelogramF cmp = obj as ParallelogramF;
			if (cmp == null)
				return 1;
			if (SimpleCompareTo(cmp) == 0)
				return 0;
			ParallelogramF fhd = this;
			for (int i = 0; i < 3; i++) {
				fhd = fhd.getIteration();
				if (fhd.SimpleCompareTo(cmp) == 0)
					return 0;
			}
			return 1;
		}


		protected int LEFT = -1;
		protected int RIGHT = 1;

		/// <summary>
		/// Both spans are zero, so IsEmpty is true and Contains returns false.
		/// </summary>
		public ParallelogramF() {
			m_vt1 = new VectorF(0, 0);
			m_vt3 = new VectorF(0, 0);
		}
		public ParallelogramF(PointF ptOrigin, VectorF vtClockwise, VectorF vtAntiClockwise) {
			m_ptOrigin = ptOrigin;
			m_vt1 = vtClockwise;
			m_vt3 = vtAntiClockwise;
		}

		/// <summary>
		/// pts[0] becomes the origin, pts[1] the end of the first span and pts[2] the end of the
		/// second span, which is the order that Corners3 returns.
		/// </summary>
		public ParallelogramF(PointF[] pts) {
			if(pts == null) throw new ArgumentNullException("pts");
			if(pts.Length != 3) { throw new ArgumentException("Es müssen 3 Punkte übergeben werden, vgl. DrawImage-Funktion (DestinationPoints)"); }
            m_ptOrigin = pts[0];
            m_vt1 = new VectorF(pts[0], pts[1]);
            m_vt3 = new VectorF(pts[0], pts[2]);
        }

		public ParallelogramF(RectangleF frt) {
            m_ptOrigin = new PointF(frt.Left, frt.Top);
            m_vt1 = new VectorF(frt.Width, 0);
            m_vt3 = new VectorF(0, frt.Height);
        }

		public ParallelogramF(Rectangle rt) : this(new RectangleF(rt.X,rt.Y,rt.Width,rt.Height)) { }

		/// <summary>
		/// Builds a strip of width fWidth centred on the segment from fptVon to fptNach: the
		/// segment is the first span, and the perpendicular second span has its origin pulled back
		/// by half its length.
		/// </summary>
		public ParallelogramF(PointF fptVon, PointF fptNach, float fWidth) {
			VectorF vt1 = new VectorF(fptVon, fptNach);
			VectorF vt2 = vt1.Rotate(90);
			vt2.Length = fWidth;
			PointF ptOrg = fptVon;
			ptOrg += -vt2 * 0.5f;
            m_ptOrigin = ptOrg;
            m_vt1 = vt1;
            m_vt3 = vt2;
        }

		/// <summary>
		/// True when both spans are axis-parallel (it does not check that they are at right angles).
		/// </summary>
		public bool IsRectangle() {
			return (m_vt1.X == 0 || m_vt1.Y == 0) && (m_vt3.X == 0 || m_vt3.Y == 0);
		}

		/// <summary>
		/// Rectangles print span lengths as W and H; other shapes print both span vectors.
		/// </summary>
		public override string ToString() {
			if (this.IsRectangle())
				return string.Format("ParallelogramF X={0};Y={1};W={2};H={3}",Origin.X, Origin.Y,SpanClockwise.Length, SpanAntiClockwise.Length );
			return string.Format("ParallelogramF ({0};{1}) ({2};{3})x({4};{5})", Origin.X, Origin.Y, SpanClockwise.X, SpanClockwise.Y, SpanAntiClockwise.X, SpanAntiClockwise.Y);
		}

		public PointF Origin {
			get { return m_ptOrigin; }
            set { m_ptOrigin = value; }
        }

		public VectorF SpanClockwise {
			get { return m_vt1; }
            set { m_vt1 = value; }
        }
		public VectorF SpanAntiClockwise {
			get { return m_vt3; }
            set { m_vt3 = value; }
        }

		/// <summary>
		/// Corners run origin, +first span, +both spans, +second span, so neighbouring entries
		/// share an edge and pts[2] is opposite the origin.
		/// </summary>
		public PointF[] Corners {
			get {
				PointF[] pts = new PointF[4];
				pts[0] = m_ptOrigin;
				pts[1] = m_ptOrigin; VectorF.AddToPoint(ref pts[1], m_vt1);
				pts[2] = m_ptOrigin; VectorF.AddToPoint(ref pts[2], m_vt1); VectorF.AddToPoint(ref pts[2], m_vt3);
				pts[3] = m_ptOrigin; VectorF.AddToPoint(ref pts[3], m_vt3);
				return pts;
			}
		}

		public PointF[] Corners3 {
			get {
				PointF[] pts = Corners;
				return new PointF[3] { pts[0], pts[1], pts[3] };
			}
		}
		/// <summary>
		/// Gives the sign of the orientation determinant of q against the line p1→p2 (1 left, -1
		/// right, 0 on the line), computed in double to limit float rounding.
		/// </summary>
		private int fdet(PointF p1, PointF p2, PointF q) {
			double res = ((double)q.X *(p1.Y - p2.Y)) + ((double)q.Y *(p2.X - p1.X)) + ((double)p1.X * p2.Y - (double)p1.Y * p2.X);
			if (res > 0)
				return 1;
			if (res == 0)
				return 0;
			return -1;
		}
		/// <summary>
		/// The reference side i is taken from corner 3 against edge 0→1; an inside point lies on
		/// that same side of all four edges. Points exactly on an edge give 0 and are rejected.
		/// Example: corners (0,0),(4,0),(4,2),(0,2) give i=1, and (2,1) gives 4 on the first edge.
		/// </summary>
		public bool Contains(PointF fpt) {
			if (IsEmpty()) return false;
			PointF[] pts = Corners;
			int i = fdet(pts[0], pts[1], pts[3]);
			if (fdet(pts[0], pts[1], fpt) != i)
				return false;
			if (fdet(pts[1], pts[2], fpt) != i)
				return false;
			if (fdet(pts[2], pts[3], fpt) != i)
				return false;
			if (fdet(pts[3], pts[0], fpt) != i)
				return false;
			return true;
		}

		public bool IsEmpty() {
			return (m_vt1.X == 0 && m_vt1.Y == 0) || (m_vt3.X == 0 && m_vt3.Y==0);
		}

		/// <summary>
		/// The axis-aligned box is taken from the min and max of the four corners, whatever the
		/// orientation of the spans.
		/// </summary>
		public RectangleF Bounds {
			get {
				PointF[] pts = Corners;
				float min_X = Single.MaxValue;
				float max_X = Single.MinValue;
				float min_Y = Single.MaxValue;
				float max_Y = Single.MinValue;
				for (int i = 0; i < 4; i++) {
					min_X = Math.Min(min_X, pts[i].X);
					max_X = Math.Max(max_X, pts[i].X);
					min_Y = Math.Min(min_Y, pts[i].Y);
					max_Y = Math.Max(max_Y, pts[i].Y);
				}

    		RectangleF frt = new RectangleF(min_X,min_Y,max_X - min_X,max_Y - min_Y);
    		return frt.GetNormalized();
			}
		}

		/// <summary>
		/// When the first span has zero length, it first takes a direction from the second span via
		/// GetTransponiert, so the new length has a direction to act on.
		/// </summary>
		public float Width {
			get	{ return m_vt1.Length; }
			set {
				if (m_vt1.Length == 0)
					m_vt1 = m_vt3.GetTransponiert();
				m_vt1.Length = value;
			}
		}

		public float Height {
			get { return m_vt3.Length; }
			set {
				if (m_vt3.Length == 0)
					m_vt3 = m_vt1.GetTransponiert();
				m_vt3.Length = value;
			}
		}

		/// <summary>
		/// The centre is the origin plus half the diagonal; for origin (0,0) with spans (4,0),(0,2)
		/// this is (2,1). The setter shifts only the origin, so the spans stay the same.
		/// </summary>
		public PointF Pivot {
			get {
				VectorF vt = m_vt1 + m_vt3;	// diagonaler Wegvektor
				vt *= 0.5f;		// halber diagonaler Wegvektor
                return m_ptOrigin + vt;	// verschieben aus dem Ursprung
			}

			set {
				PointF pt = this.Pivot;
				VectorF vt = new VectorF(value.X - pt.X, value.Y - pt.Y);
                this.Origin = this.Origin + vt;	// verschieben
			}
		}

		/// <summary>
		/// Result is in radians, from the dot product divided by the span lengths; a zero-length
		/// span makes the division undefined.
		/// </summary>
		public double AngleAtOrigin {
			get {
				return Math.Acos(m_vt1 * m_vt3 / (m_vt1.Length*m_vt3.Length));
			}
		}

		// Berechnung der Fläche ... ist nicht sehr effizient
		public double Area {
			// A 4 by 2 rectangle gives an angle of π/2, so the area is 4·2·1 = 8.
			get {					// Flaeche eine Parallelogramms:
				double a = m_vt1.Length;
				double b = m_vt3.Length;
				double g = this.AngleAtOrigin;
				return a * b * Math.Sin(g);	// a*b*sin(g);
			}
		}

		// Clone
		public Object Clone() {
			return new ParallelogramF(m_ptOrigin, m_vt1, m_vt3);
		}
		public ParallelogramF CloneTyped() {
			return (ParallelogramF)this.Clone();
		}

		// IntersectsWith
		public bool IntersectsWith(ParallelogramF par) {
			// Only the axis-aligned bounding boxes are tested, so tilted shapes whose boxes
			// overlap report true.
			RectangleF fhd1 = this.Bounds.GetNormalized();
			RectangleF fhd2 = par.Bounds.GetNormalized();

			return fhd1.IntersectsWith(fhd2);
		}

		// VectorF for translation of parallelogram
		public static ParallelogramF operator +(ParallelogramF p, VectorF fpt) {
			PointF ptNewOrigin = new PointF(p.m_ptOrigin.X + fpt.X, p.m_ptOrigin.Y + fpt.Y);
			return new ParallelogramF(ptNewOrigin, p.m_vt1, p.m_vt3);
		}

		// Union
		public ParallelogramF Union(ParallelogramF p) {
			// The result is the axis-aligned box around both bounds, not a tilted shape.
			RectangleF fhd = RectangleF.Union(this.Bounds, p.Bounds);
			return new ParallelogramF(fhd);
		}
		// Scale
		public ParallelogramF Scale(float s) {
			// The origin's offset from the pivot is scaled along with the spans, so the pivot
			// stays put. Example: spans (4,0),(0,2) at (0,0) with s=2 give origin (-2,-1), spans
			// (8,0),(0,4), and pivot (2,1).
			VectorF vtP = new VectorF(this.Pivot, this.m_ptOrigin);
			vtP *= s;
			ParallelogramF p = new ParallelogramF(this.Pivot + vtP, m_vt1 * s, m_vt3 * s);
			return p;
		}
		public ParallelogramF Scale(float s, PointF fptPivot) {
			VectorF vtP = new VectorF(fptPivot, m_ptOrigin);
			vtP *= s;
			ParallelogramF p = new ParallelogramF(fptPivot + vtP, m_vt1 * s, m_vt3 * s);
			return p;
		}
		/// <summary>
		/// The origin moves by (1-s)/2 of each span so the centre holds; with sx=0.5 on a width of
		/// 4, the origin moves 1 along the first span.
		/// </summary>
		public ParallelogramF Scale(float sx, float sy) {
			PointF ptOrg = m_ptOrigin;
			ptOrg += m_vt1 * ((1 - sx) / 2);
			ptOrg += m_vt3 * ((1 - sy) / 2);
			ParallelogramF p = new ParallelogramF(ptOrg, m_vt1 * sx, m_vt3 * sy);
			return p;
		}

		// Transform
		public ParallelogramF Transform(Matrix m) {
			// Maps corners 0, 1 and 3; the variable named ptOrigin holds the image of corner 1,
			// which becomes the end point of the first span.
			if (m.IsIdentity) return CloneTyped();
			PointF[] pts = Corners;
			PointF ptOrigin = m.TransformPoint(pts[1]);
			PointF pt0;
			PointF pt2;
			pt0 = m.TransformPoint(pts[0]);
			pt2 = m.TransformPoint(pts[3]);
			return new ParallelogramF(pt0, new VectorF(pt0, ptOrigin), new VectorF(pt0, pt2));
		}

		// Rotate
		public ParallelogramF Rotate(float a) {
			// The using block disposes the temporary matrix after Transform has returned a new
			// instance.
			using (Matrix m = new Matrix()) {
				m.RotateAt(a, this.Pivot,MatrixOrder.Prepend);
				return Transform(m);
			}
		}
		public ParallelogramF Rotate(float a, PointF pivot) {
			using (Matrix m = new Matrix()) {
				m.RotateAt(a, pivot, MatrixOrder.Prepend);
				return Transform(m);
			}
		}

		public ParallelogramF Translate(float dx, float dy) {
			return Transform(Matrix.Translation(dx, dy));
		}

		public ParallelogramF Shear(float a) {
			return Shear(a, this.Pivot);
		}
		/// <summary>
		/// With Prepend, points are first shifted by -pivot, then sheared by the same factor on
		/// both axes, then shifted back, so the pivot is fixed.
		/// </summary>
		public ParallelogramF Shear(float a, PointF fptPivot) {
			using (Matrix m = new Matrix()) {
				m.Translate(fptPivot.X, fptPivot.Y, MatrixOrder.Prepend);
				m.Shear(a, a, MatrixOrder.Prepend);
				m.Translate(-fptPivot.X, -fptPivot.Y, MatrixOrder.Prepend);
				return Transform(m);
			}
		}

		// Kippung um die x-Achse
		public ParallelogramF HorizontalShear(float a,bool fixedBottom) {
			// Only the second span is rotated. With fixedBottom, the origin moves by old minus new
			// second span, so origin+second span stays at the same point.
			ParallelogramF par=new ParallelogramF(this.Origin,this.SpanClockwise,this.SpanAntiClockwise.Rotate(a));
			if(!fixedBottom)
				return par;

			VectorF vtDelta = this.SpanAntiClockwise + -par.SpanAntiClockwise;
			PointF ptOrg = this.Origin +vtDelta;
			return new ParallelogramF(ptOrg, par.SpanClockwise, par.SpanAntiClockwise);
		}

		// Reflect
		public ParallelogramF Flip() {
			// Negates y about the pivot's horizontal line; Mirror below negates x about its
			// vertical line.
			using (Matrix m = new Matrix()) {
				PointF pt = this.Pivot;
				m.ScaleAt(1, -1, pt,MatrixOrder.Prepend);
				return Transform(m);
			}
		}
		public ParallelogramF Mirror() {
			using (Matrix m = new Matrix()) {
				PointF pt = this.Pivot;
				m.ScaleAt(-1, 1, pt,MatrixOrder.Prepend);
				return Transform(m);
			}
		}

		// Inflate
		public ParallelogramF Inflate(float f) {
			// Each span gets a perpendicular of length f, and their sum moves the origin before
			// width and height each grow by 2f. Example: 4 by 2 at (0,0) with f=1 becomes 6 by 4
			// at (-1,-1).
			if (!IsNormalized)
				throw new Exception("Cannot Inflate Non-Normalized Parallelogram");
			if (f == 0)
				return this.CloneTyped();

			VectorF vt1 = new VectorF(m_vt1.Y, -m_vt1.X);
			if (vt1.Length == 0)
				throw new InvalidOperationException("Cannot Inflate Parallelogram with empty spanning vector");
			vt1.Length = f;
			VectorF vt2 = new VectorF(-m_vt3.Y, m_vt3.X);
			if (vt2.Length == 0)
				throw new InvalidOperationException("Cannot Inflate Parallelogram with empty spanning vector");
			vt2.Length = f;
			VectorF vt = vt1 + vt2;	//verschiebungsvektor

			PointF ptOrg = this.Origin + vt;
			ParallelogramF p = new ParallelogramF(ptOrg, this.SpanClockwise, this.SpanAntiClockwise);
			p.Width += 2 * f;
			p.Height += 2 * f;
			return p;
		}

		// Umorientieren
		public ParallelogramF Umorientieren() {
			// Swapping the spans keeps the same corners but traverses them in the opposite order.
			return new ParallelogramF(m_ptOrigin, m_vt3, m_vt1); ;
		}

		// Normalized
		public ParallelogramF Normalized {
			// Works on a copy, so the instance itself is left unchanged.
			get {
				ParallelogramF par = CloneTyped();
				if (!par.IsNormalized)
					par.Normalize();
				return par;
			}
		}

		/// <summary>
		/// A span with negative X (first) or negative Y (second) is reversed by moving the origin
		/// to its far end, which keeps the corner set.
		/// </summary>
		public void Normalize() {
			if (m_vt1.X < 0) {
				m_ptOrigin += m_vt1;
				m_vt1 = -m_vt1;
			}
			if (m_vt3.Y < 0) {
				m_ptOrigin += m_vt3;
				m_vt3 = -m_vt3;
			}
			if (!IsNormalized)
				throw new InvalidOperationException("Cannot Normalize");
		}

		/// <summary>
		/// Requires a non-negative x for the first span and a non-negative y for the second;
		/// Inflate depends on this.
		/// </summary>
		public bool IsNormalized {
			get {
				return m_vt1.X >= 0 && m_vt3.Y >= 0;
			}
		}

		/// <summary>
		/// A single shared instance; changing it through its setters or Normalize changes it for
		/// every user.
		/// </summary>
		public static readonly ParallelogramF Empty = new ParallelogramF(RectangleF.Empty);
	}

	public class InvalidParallelogramFException :Exception {
		public InvalidParallelogramFException() : base() { }
		public InvalidParallelogramFException(string s) : base(s) { }
	}
}
