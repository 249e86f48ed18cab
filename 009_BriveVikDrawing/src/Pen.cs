/*
 * Keeps the stroke settings of a pen in private fields behind properties; each setter and each
 * transform method first calls CheckModifiable, then stores the value and calls Changed so that a
 * back end can notice the change. Color and Brush are kept in step: a solid brush also sets the
 * colour, and setting Color drops any brush. Some properties switch others, such as a custom cap
 * setting the cap style to Custom and a dash pattern setting the dash style to Custom. Clone
 * copies the arrays, matrix and caps, so the copy can change without touching the original.
 */
using System;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Drawing
{
    /// <summary>
    /// Pen of this drawing layer; mirrors System.Drawing.Pen. The back ends cache their native
    /// pen on it (CachedObject), so every change calls Changed.
    /// </summary>
    public class Pen : CachedObject, ICloneable
    {
        /// <summary>
        /// False for the shared pens handed out by Pens and SystemPens; they must not change.
        /// </summary>
        internal bool isModifiable = true;

        /// <summary>
        /// Mirrors the brush colour when the brush is a SolidBrush; for other brushes it keeps its
        /// last value.
        /// </summary>
        private Color color;
        /// <summary>
        /// Null means the pen was made from a colour; PenType and the Brush getter rely on this.
        /// </summary>
        private Brush brush;
        private float width;
        private PenAlignment alignment = PenAlignment.Center;
        /// <summary>
        /// Never null: the setter turns null into an empty array, and Clone calls Clone on it
        /// without a check.
        /// </summary>
        private float[] compoundArray = new float[0];
        private CustomLineCap customStartCap;
        private CustomLineCap customEndCap;
        private LineCap startCap = LineCap.Flat;
        private LineCap endCap = LineCap.Flat;
        private DashCap dashCap = DashCap.Flat;
        private float dashOffset;
        /// <summary>
        /// Null until a pattern is set, and set back to null when DashStyle is given a style other
        /// than Custom.
        /// </summary>
        private float[] dashPattern;
        private DashStyle dashStyle = DashStyle.Solid;
        private LineJoin lineJoin = LineJoin.Miter;
        private float miterLimit = 10f;
        /// <summary>
        /// Null means no transform; the Multiply, Scale, Rotate and Translate methods create a
        /// Matrix on first use.
        /// </summary>
        private Matrix transform;

        public Pen(Color color)
            : this(color, 1f)
        {
        }

        /// <summary>
        /// A pen from a colour has no brush; the back ends draw it with Color.
        /// </summary>
        public Pen(Color color, float width)
        {
            // Width is stored unchecked, so zero or negative values reach the back end as given.
            this.color = color;
            this.width = width;
        }

        public Pen(Brush brush)
            : this(brush, 1f)
        {
        }

        public Pen(Brush brush, float width)
        {
            if (brush == null)
                throw new ArgumentNullException("brush");
            this.brush = brush;
            this.width = width;
            // Only a SolidBrush sets color here; for other brushes color stays at its default
            // value.
            var sb = brush as SolidBrush;
            if (sb != null)
                color = sb.Color;
        }

        /// <summary>
        /// Called before any field changes, so a shared pen throws ArgumentException and keeps its
        /// state.
        /// </summary>
        private void CheckModifiable()
        {
            if (!isModifiable)
                throw new ArgumentException(Locale.GetText("Der Stift kann nicht verändert werden."));
        }

        public Color Color
        {
            get { return color; }
            set
            {
                CheckModifiable();
                // A set brush forces the change even for an equal colour: a pen on a HatchBrush
                // given the same Color loses its brush and PenType becomes SolidColor.
                if (color != value || brush != null)
                {
                    color = value;
                    brush = null;
                    // Changed is skipped when an equal colour is set on a pen without a brush.
                    Changed();
                }
            }
        }

        /// <summary>
        /// For pens made from a colour, a solid brush of that colour.
        /// </summary>
        public Brush Brush
        {
            // Each read on a colour pen builds a new SolidBrush that is not stored, so changing it
            // does not affect the pen.
            get { return brush ?? new SolidBrush(color); }
            set
            {
                CheckModifiable();
                if (value == null)
                    throw new ArgumentNullException("value");
                // Keeps the caller's instance, not a copy; later changes made to that brush do not
                // call Changed on this pen.
                brush = value;
                var sb = value as SolidBrush;
                if (sb != null)
                    color = sb.Color;
                Changed();
            }
        }

        public float Width
        {
            get { return width; }
            set
            {
                CheckModifiable();
                width = value;
                Changed();
            }
        }

        public PenAlignment Alignment
        {
            get { return alignment; }
            set
            {
                CheckModifiable();
                alignment = value;
                Changed();
            }
        }

        /// <summary>
        /// Pairs of start and end positions (0 to 1) across the pen width; empty for a plain pen.
        /// </summary>
        public float[] CompoundArray
        {
            get { return compoundArray; }
            set
            {
                CheckModifiable();
                // Null becomes an empty array so the field keeps its never-null rule.
                compoundArray = value ?? new float[0];
                Changed();
            }
        }

        /// <summary>
        /// Setting a custom cap switches StartCap to LineCap.Custom.
        /// </summary>
        public CustomLineCap CustomStartCap
        {
            get { return customStartCap; }
            set
            {
                CheckModifiable();
                customStartCap = value;
                // The cap style switches to Custom even when the value is null.
                startCap = LineCap.Custom;
                Changed();
            }
        }

        /// <summary>
        /// Setting a custom cap switches EndCap to LineCap.Custom.
        /// </summary>
        public CustomLineCap CustomEndCap
        {
            get { return customEndCap; }
            set
            {
                CheckModifiable();
                customEndCap = value;
                // The cap style switches to Custom even when the value is null.
                endCap = LineCap.Custom;
                Changed();
            }
        }

        public LineCap StartCap
        {
            get { return startCap; }
            set
            {
                CheckModifiable();
                startCap = value;
                Changed();
            }
        }

        public LineCap EndCap
        {
            get { return endCap; }
            set
            {
                CheckModifiable();
                endCap = value;
                Changed();
            }
        }

        public DashCap DashCap
        {
            get { return dashCap; }
            set
            {
                CheckModifiable();
                dashCap = value;
                Changed();
            }
        }

        public float DashOffset
        {
            get { return dashOffset; }
            set
            {
                CheckModifiable();
                dashOffset = value;
                Changed();
            }
        }

        /// <summary>
        /// Setting a pattern switches DashStyle to DashStyle.Custom.
        /// </summary>
        public float[] DashPattern
        {
            get { return dashPattern; }
            set
            {
                CheckModifiable();
                dashPattern = value;
                // A null pattern leaves dashStyle as it is.
                if (value != null)
                    dashStyle = DashStyle.Custom;
                Changed();
            }
        }

        public DashStyle DashStyle
        {
            get { return dashStyle; }
            set
            {
                CheckModifiable();
                dashStyle = value;
                // Choosing any style other than Custom drops the stored pattern, so a later switch
                // back to Custom starts without a pattern.
                if (value != DashStyle.Custom)
                    dashPattern = null;
                Changed();
            }
        }

        public LineJoin LineJoin
        {
            get { return lineJoin; }
            set
            {
                CheckModifiable();
                lineJoin = value;
                Changed();
            }
        }

        public float MiterLimit
        {
            get { return miterLimit; }
            set
            {
                CheckModifiable();
                miterLimit = value;
                Changed();
            }
        }

        public PenType PenType
        {
            get
            {
                // The checks run in order and a brush of any other type falls back to SolidColor,
                // the same as a colour pen.
                if (brush == null || brush is SolidBrush)
                    return PenType.SolidColor;
                if (brush is HatchBrush)
                    return PenType.HatchFill;
                if (brush is TextureBrush)
                    return PenType.TextureFill;
                if (brush is PathGradientBrush)
                    return PenType.PathGradient;
                if (brush is LinearGradientBrush)
                    return PenType.LinearGradient;
                return PenType.SolidColor;
            }
        }

        /// <summary>
        /// Null while no transform was set. Get and set copy the matrix.
        /// </summary>
        public Matrix Transform
        {
            // Returns a copy, so callers cannot change the pen's matrix without going through the
            // setter and Changed.
            get { return transform == null ? null : transform.Clone(); }
            set
            {
                CheckModifiable();
                transform = value == null ? null : value.Clone();
                Changed();
            }
        }

        public void SetLineCap(LineCap startCap, LineCap endCap, DashCap dashCap)
        {
            CheckModifiable();
            this.startCap = startCap;
            this.endCap = endCap;
            this.dashCap = dashCap;
            Changed();
        }

        public void ResetTransform()
        {
            CheckModifiable();
            transform = null;
            Changed();
        }

        public void MultiplyTransform(Matrix matrix, MatrixOrder order = MatrixOrder.Prepend)
        {
            CheckModifiable();
            // With no transform yet, a new Matrix is created first and the multiplication is
            // applied to it; the default order is Prepend.
            if (transform == null)
                transform = new Matrix();
            transform.Multiply(matrix, order);
            Changed();
        }

        public void ScaleTransform(float sx, float sy, MatrixOrder order = MatrixOrder.Prepend)
        {
            CheckModifiable();
            if (transform == null)
                transform = new Matrix();
            transform.Scale(sx, sy, order);
            Changed();
        }

        public void RotateTransform(float angle, MatrixOrder order = MatrixOrder.Prepend)
        {
            CheckModifiable();
            if (transform == null)
                transform = new Matrix();
            transform.Rotate(angle, order);
            Changed();
        }

        public void TranslateTransform(float dx, float dy, MatrixOrder order = MatrixOrder.Prepend)
        {
            CheckModifiable();
            if (transform == null)
                transform = new Matrix();
            transform.Translate(dx, dy, order);
            Changed();
        }

        /// <summary>
        /// The copy is modifiable, also when this pen is a shared one.
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone shares every reference field; the lines below replace the arrays,
            // matrix and caps with copies, while the brush stays shared with the original.
            Pen p = (Pen)MemberwiseClone();
            p.isModifiable = true;
            // Clears the CachedObject links inherited from the original, so the copy does not
            // carry the original's cached state.
            p.Intern = null;
            p.Owner = null;
            p.compoundArray = (float[])compoundArray.Clone();
            if (dashPattern != null)
                p.dashPattern = (float[])dashPattern.Clone();
            if (transform != null)
                p.transform = transform.Clone();
            if (customStartCap != null)
                p.customStartCap = (CustomLineCap)customStartCap.Clone();
            if (customEndCap != null)
                p.customEndCap = (CustomLineCap)customEndCap.Clone();
            return p;
        }

        public override string ToString()
        {
            // A red pen of width 2 gives text such as "[Pen: Color=..., Width=2]", with the colour
            // formatted by its own ToString.
            return string.Format("[{0}: Color={1}, Width={2}]", GetType().Name, color, width);
        }
    }
}
