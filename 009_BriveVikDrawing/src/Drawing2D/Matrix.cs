/*
 * Represents a 2D affine transform as six coefficients in row-vector form: a point maps to x' =
 * x*M11 + y*M21 + M31 and y' = x*M12 + y*M22 + M32. Each coefficient is stored twice. A double
 * array is used for all arithmetic, and a float array mirrors it rounded; each constructor, setter
 * and mutating method writes both together. Translate, Rotate, Scale and Shear build a small
 * matrix and fold it into the current state through Multiply, in prepend or append order. Dispose
 * drops both arrays, after which any element access throws ObjectDisposedException.
 */
namespace BriveVik.Drawing
{
  namespace Drawing2D
  {
    /// <summary>
    /// Mutable transform. The double copy is the source for Multiply, Equals and point transforms,
    /// while the float properties, IsIdentity and Determinant read the rounded floats.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Matrix m11={M11},m12={M12},m21={M21},m22={M22},m31={M31},m32={M32}")]
    public sealed class Matrix: System.IDisposable
    {
      public static BriveVik.Drawing.Drawing2D.Matrix Identity
      {
        get
        {
          // Returns a new instance on every read, so callers may mutate the result without
          // affecting anyone else.
          return new BriveVik.Drawing.Drawing2D.Matrix();
        }
      }
      /// <summary>
      /// Double-precision coefficients in the order M11, M12, M21, M22, M31, M32; set to null by
      /// Dispose.
      /// </summary>
      private double[] m_elements = new double[6];
      /// <summary>
      /// Float mirror of m_elements at the same indices, rounded from the double values by each
      /// writer.
      /// </summary>
      private float[] m_felements = new float[6];
      public Matrix()
      {
        Reset();
      }
      public Matrix(float m11, float m12, float m21, float m22, float m31, float m32)
      {
        // Float inputs widen exactly to double, so both copies hold identical values.
        DElements[0] = Elements[0] = m11;
        DElements[1] = Elements[1] = m12;
        DElements[2] = Elements[2] = m21;
        DElements[3] = Elements[3] = m22;
        DElements[4] = Elements[4] = m31;
        DElements[5] = Elements[5] = m32;
      }
      public Matrix(double m11, double m12, double m21, double m22, double m31, double m32)
      {
        Elements[0] = (float)(DElements[0] = m11);
        Elements[1] = (float)(DElements[1] = m12);
        Elements[2] = (float)(DElements[2] = m21);
        Elements[3] = (float)(DElements[3] = m22);
        Elements[4] = (float)(DElements[4] = m31);
        Elements[5] = (float)(DElements[5] = m32);
      }
      /// <summary>
      /// Copies the double coefficients from m and re-rounds them into floats. A null argument
      /// leaves both arrays at their default of all zeros, not identity.
      /// </summary>
      public Matrix(BriveVik.Drawing.Drawing2D.Matrix m)
      {
        if (m == null)
          return;
        else
        {
          for (int i = 0; i < 6; i += 1)
            Elements[i] = (float)(DElements[i] = m.DElements[i]);
          return;
        }
      }
      public override string ToString()
      {
        return string.Format("[{0}: M11={1}, M12={2}, M21={3}, M22={4}, OffsetX={5}, OffsetY={6}]", new object[] {GetType().Name, M11, M12, M21, M22, OffsetX, OffsetY});
      }
      public static BriveVik.Drawing.Drawing2D.Matrix Translation(float dx, float dy)
      {
        return Translation((double)dx, (double)dy);
      }
      public static BriveVik.Drawing.Drawing2D.Matrix Translation(double dx, double dy)
      {
        return new BriveVik.Drawing.Drawing2D.Matrix(1d, 0d, 0d, 1d, dx, dy);
      }
      public static BriveVik.Drawing.Drawing2D.Matrix Scaling(float dx, float dy)
      {
        return Scaling((double)dx, (double)dy);
      }
      public static BriveVik.Drawing.Drawing2D.Matrix Scaling(double dx, double dy)
      {
        return new BriveVik.Drawing.Drawing2D.Matrix(dx, 0d, 0d, dy, 0d, 0d);
      }
      public static BriveVik.Drawing.Drawing2D.Matrix Rotation(float a, BriveVik.Drawing.PointF pivot = default(BriveVik.Drawing.PointF))
      {
        return Rotation((double)a, pivot);
      }
      /// <summary>
      /// The angle a is in degrees. The offsets keep the pivot fixed, for example 90 degrees about
      /// (1,0) gives cos 0, sin 1, offsets (1,-1), and (1,0) maps back to (1,0).
      /// </summary>
      public static BriveVik.Drawing.Drawing2D.Matrix Rotation(double a, BriveVik.Drawing.PointF pivot = default(BriveVik.Drawing.PointF))
      {
        if (pivot.IsEmpty)
          pivot.X = pivot.Y = 0;
        // Degrees to radians, for example 180 becomes pi.
        double radian = a / 180 * System.Math.PI;
        double cosine = System.Math.Cos(radian), sin = System.Math.Sin(radian), cosine1 = 1 - cosine;
        return new BriveVik.Drawing.Drawing2D.Matrix(cosine, sin, -sin, cosine, pivot.X * cosine1 + pivot.Y * sin, pivot.Y * cosine1 - pivot.X * sin);
      }
      public float M11
      {
        get
        {
          return Elements[0];
        }
        set
        {
          Elements[0] = (float)(DElements[0] = value);
        }
      }
      public float M12
      {
        get
        {
          return Elements[1];
        }
        set
        {
          Elements[1] = (float)(DElements[1] = value);
        }
      }
      public float M21
      {
        get
        {
          return Elements[2];
        }
        set
        {
          Elements[2] = (float)(DElements[2] = value);
        }
      }
      public float M22
      {
        get
        {
          return Elements[3];
        }
        set
        {
          Elements[3] = (float)(DElements[3] = value);
        }
      }
      public float M31
      {
        get
        {
          return Elements[4];
        }
        set
        {
          Elements[4] = (float)(DElements[4] = value);
        }
      }
      public float OffsetX
      {
        get
        {
          return M31;
        }
        set
        {
          M31 = value;
        }
      }
      public float M32
      {
        get
        {
          return Elements[5];
        }
        set
        {
          Elements[5] = (float)(DElements[5] = value);
        }
      }
      public float OffsetY
      {
        get
        {
          return M32;
        }
        set
        {
          M32 = value;
        }
      }
      private float M13
      {
        get
        {
          return 0;
        }
      }
      private float M23
      {
        get
        {
          return 0;
        }
      }
      private float M33
      {
        get
        {
          return 1.0f;
        }
      }
      /// <summary>
      /// Hands out the live float array, not a copy; writes through it change only the float mirror
      /// and leave DElements as it was.
      /// </summary>
      public float[] Elements
      {
        get
        {
          if (m_felements == null)
            throw new System.ObjectDisposedException("Matrix");
          else
            return m_felements;
        }
      }
      internal double[] DElements
      {
        get
        {
          if (m_elements == null)
            throw new System.ObjectDisposedException("Matrix");
          else
            return m_elements;
        }
      }
      /// <summary>
      /// Compares the six double coefficients exactly, with no tolerance, so values that differ
      /// only after rounding to float still count as unequal.
      /// </summary>
      public bool Equals(BriveVik.Drawing.Drawing2D.Matrix o)
      {
        if (o == null)
          return false;
        else
        {
          for (int i = 0; i < 6; i += 1)
            if (!(DElements[i] == o.DElements[i]))
              return false;
          return true;
        }
      }
      public bool IsIdentity
      {
        get
        {
          // Checks the rounded floats, so a double coefficient that rounds to exactly 1 or 0 still
          // counts as identity.
          return M11 == 1 && M22 == 1 && M12 == 0 && M21 == 0 && M31 == 0 && M32 == 0;
        }
      }
      public bool IsInvertible
      {
        get
        {
          return this.Determinant() != 0;
        }
      }
      /// <summary>
      /// Prepend computes m times this, so m's transform acts on points first. With this as a
      /// translation by (10,0) and m as a scale by 2, Prepend maps (1,0) to 12 and Append maps it
      /// to 22. The result is built in a temporary array so no input coefficient is overwritten
      /// while it is still being read.
      /// </summary>
      public void Multiply(BriveVik.Drawing.Drawing2D.Matrix m, BriveVik.Drawing.Drawing2D.MatrixOrder order = BriveVik.Drawing.Drawing2D.MatrixOrder.Prepend)
      {
        double[] e = new double[6];
        for (int i = 0; i < 6; i += 1)
          e[i] = 0;
        if (order == BriveVik.Drawing.Drawing2D.MatrixOrder.Prepend)
        {
          e[0] = m.DElements[0] * DElements[0] + m.DElements[1] * DElements[2];
          e[1] = m.DElements[0] * DElements[1] + m.DElements[1] * DElements[3];
          e[2] = m.DElements[2] * DElements[0] + m.DElements[3] * DElements[2];
          e[3] = m.DElements[2] * DElements[1] + m.DElements[3] * DElements[3];
          e[4] = m.DElements[4] * DElements[0] + m.DElements[5] * DElements[2] + DElements[4];
          e[5] = m.DElements[4] * DElements[1] + m.DElements[5] * DElements[3] + DElements[5];
        }
        else
        {
          e[0] = DElements[0] * m.DElements[0] + DElements[1] * m.DElements[2];
          e[1] = DElements[0] * m.DElements[1] + DElements[1] * m.DElements[3];
          e[2] = DElements[2] * m.DElements[0] + DElements[3] * m.DElements[2];
          e[3] = DElements[2] * m.DElements[1] + DElements[3] * m.DElements[3];
          e[4] = DElements[4] * m.DElements[0] + DElements[5] * m.DElements[2] + m.DElements[4];
          e[5] = DElements[4] * m.DElements[1] + DElements[5] * m.DElements[3] + m.DElements[5];
        }
        // Commits the product to both arrays only after all six coefficients are computed.
        for (int j = 0; j < 6; j += 1)
          Elements[j] = (float)(DElements[j] = e[j]);
      }
      public void Translate(float dx, float dy, BriveVik.Drawing.Drawing2D.MatrixOrder order = BriveVik.Drawing.Drawing2D.MatrixOrder.Prepend)
      {
        Translate((double)dx, (double)dy, order);
      }
      public void Translate(double dx, double dy, BriveVik.Drawing.Drawing2D.MatrixOrder order = BriveVik.Drawing.Drawing2D.MatrixOrder.Prepend)
      {
        Multiply(Translation(dx, dy), order);
      }
      public void Rotate(float a, BriveVik.Drawing.Drawing2D.MatrixOrder order = BriveVik.Drawing.Drawing2D.MatrixOrder.Prepend)
      {
        Rotate((double)a, order);
      }
      public void Rotate(double a, BriveVik.Drawing.Drawing2D.MatrixOrder order = BriveVik.Drawing.Drawing2D.MatrixOrder.Prepend)
      {
        // Rotates about the origin, because the pivot argument takes its default.
        Multiply(Rotation(a), order);
      }
      public void RotateAt(float a, BriveVik.Drawing.PointF pivot, BriveVik.Drawing.Drawing2D.MatrixOrder order = BriveVik.Drawing.Drawing2D.MatrixOrder.Prepend)
      {
        Multiply(Rotation(a, pivot), order);
      }
      public void Scale(float sx, float sy, BriveVik.Drawing.Drawing2D.MatrixOrder order = BriveVik.Drawing.Drawing2D.MatrixOrder.Prepend)
      {
        var m1 = new BriveVik.Drawing.Drawing2D.Matrix(sx, 0, 0, sy, 0, 0);
        Multiply(m1, order);
      }
      public void ScaleAt(float sx, float sy, BriveVik.Drawing.PointF pivot, BriveVik.Drawing.Drawing2D.MatrixOrder order = BriveVik.Drawing.Drawing2D.MatrixOrder.Prepend)
      {
        // The offsets pivot*(1-s) keep the pivot fixed. For example, with pivot x 10 and sx 2 the
        // offset is -10, so x 10 maps to 20 - 10 = 10.
        var m1 = new BriveVik.Drawing.Drawing2D.Matrix(sx, 0, 0, sy, pivot.X * (1 - sx), pivot.Y * (1 - sy));
        Multiply(m1, order);
      }
      public void Shear(float sx, float sy, BriveVik.Drawing.Drawing2D.MatrixOrder order = BriveVik.Drawing.Drawing2D.MatrixOrder.Prepend)
      {
        // sx lands in M12 and sy in M21, so x' = x + y*sy and y' = x*sx + y. For example,
        // Shear(0.5, 0) maps (2,0) to (2,1).
        var m1 = new BriveVik.Drawing.Drawing2D.Matrix(1, sx, sy, 1, 0, 0);
        Multiply(m1, order);
      }
      private static double Determinant(float a, float b, float c, float d)
      {
        return (double)a * d - (double)b * c;
      }
      /// <summary>
      /// Uses the float coefficients widened to double, so it reflects the rounded values rather
      /// than DElements. The translation terms do not affect it.
      /// </summary>
      public double Determinant()
      {
        double af = (double)M11 * M22;
        double bf = (double)M12 * M21;
        return af - bf;
      }
      /// <summary>
      /// Inverts in place and returns this. Each cofactor uses the implicit third column (0, 0, 1).
      /// For example, a scaling by (2, 4) becomes a scaling by (0.5, 0.25), and a translation by
      /// (3, 5) becomes one by (-3, -5).
      /// </summary>
      public BriveVik.Drawing.Drawing2D.Matrix Invert()
      {
        double det = this.Determinant();
        if (det == 0)
          throw new BriveVik.Drawing.Exceptions.MatrixException("Can't invert Matrix " + ToString());
        double d = 1d / det;
        double me00 = Determinant(M22, M23, M32, M33) * d;
        double me01 = Determinant(M13, M12, M33, M32) * d;
        double me10 = Determinant(M23, M21, M33, M31) * d;
        double me11 = Determinant(M11, M13, M31, M33) * d;
        double me20 = Determinant(M21, M22, M31, M32) * d;
        double me21 = Determinant(M12, M11, M32, M31) * d;
        Elements[0] = (float)(DElements[0] = me00);
        Elements[1] = (float)(DElements[1] = me01);
        Elements[2] = (float)(DElements[2] = me10);
        Elements[3] = (float)(DElements[3] = me11);
        Elements[4] = (float)(DElements[4] = me20);
        Elements[5] = (float)(DElements[5] = me21);
        return this;
      }
      /// <summary>
      /// Works on a clone so this instance stays unchanged. An identity matrix is returned as a
      /// copy without inverting, and a singular matrix throws MatrixException from Invert.
      /// </summary>
      public BriveVik.Drawing.Drawing2D.Matrix Inverted()
      {
        var result = Clone();
        if (!result.IsIdentity)
          result.Invert();
        return result;
      }
      public void Reset()
      {
        DElements[0] = DElements[3] = 1;
        DElements[1] = DElements[2] = DElements[4] = DElements[5] = 0;
        Elements[0] = Elements[3] = 1;
        Elements[1] = Elements[2] = Elements[4] = Elements[5] = 0;
      }
      public Point TransformPoint(Point pt)
      {
        // The int cast truncates toward zero, so 2.7 becomes 2 and -2.7 becomes -2.
        int xf = (int)(pt.X * DElements[0] + pt.Y * DElements[2] + DElements[4]);
        int yf = (int)(pt.X * DElements[1] + pt.Y * DElements[3] + DElements[5]);
        return new Point(xf, yf);
      }
      public BriveVik.Drawing.PointF TransformPoint(BriveVik.Drawing.PointF pt)
      {
        float xf = (float)(pt.X * DElements[0] + pt.Y * DElements[2] + DElements[4]);
        float yf = (float)(pt.X * DElements[1] + pt.Y * DElements[3] + DElements[5]);
        return new BriveVik.Drawing.PointF(xf, yf);
      }
      public void TransformPoints(BriveVik.Drawing.PointF[] pts)
      {
        for (int i = 0; i < pts.Length; i += 1)
          pts[i] = TransformPoint(pts[i]);
      }
      /// <summary>
      /// The transform writes into a cloned array, so the input array keeps its elements.
      /// </summary>
      public BriveVik.Drawing.PointF[] TransformPointsCopy(BriveVik.Drawing.PointF[] pts)
      {
        var result = ((BriveVik.Drawing.PointF[])pts.Clone());
        TransformPoints(result);
        return result;
      }
      /// <summary>
      /// Returns f unchanged for identity. Otherwise it saves the translation, clears it when
      /// either offset exceeds 1000 in magnitude, and transforms an f-by-f rectangle at (1/M11,
      /// 1/M22). It restores M31 and M32 before returning the transformed width.
      /// </summary>
      public float TransformSize(float f)
      {
        if (IsIdentity)
          return f;
        float x = M31, y = M32;
        // we must not include offsets/translation
        if (System.Math.Abs(OffsetX) > 1000 || System.Math.Abs(OffsetY) > 1000)
          M31 = M32 = 0;
        float xx = 1 / Elements[0], yy = 1 / Elements[3];
        var rt = new BriveVik.Drawing.RectangleF(xx, yy, f, f);
        rt = rt.TransformRect(this);
        M31 = x;
        M32 = y;
        return rt.Width;
      }
      /// <summary>
      /// Maps only the top-left and bottom-right corners, then normalizes with Min and Abs so that
      /// a flip still yields a positive size. For example, scaling by (-1,1) turns (0,0,10,5) into
      /// (-10,0,10,5).
      /// </summary>
      public BriveVik.Drawing.RectangleF TransformRectangle(BriveVik.Drawing.RectangleF rt)
      {
        var ptMin = TransformPoint(rt.GetTopLeft());
        var ptMax = TransformPoint(rt.GetBottomRight());
        return new BriveVik.Drawing.RectangleF(System.Math.Min(ptMin.X, ptMax.X), System.Math.Min(ptMin.Y, ptMax.Y), System.Math.Abs(ptMax.X - ptMin.X), System.Math.Abs(ptMax.Y - ptMin.Y));
      }
      /// <summary>
      /// After this call, Elements, DElements and every property built on them throw
      /// ObjectDisposedException.
      /// </summary>
      public void Dispose()
      {
        m_elements = null;
        m_felements = null;
      }
      public BriveVik.Drawing.Drawing2D.Matrix Clone()
      {
        return new BriveVik.Drawing.Drawing2D.Matrix(this);
      }
    }
  }
}
