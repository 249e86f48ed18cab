using System;

namespace BriveVik.Drawing.Drawing2D
{
    /// <summary>
    /// Holds the bounds, two linear colours, an angle and a transform built from them. Every setter
    /// that changes state calls Changed, and the getters return copies.
    /// </summary>
    public class LinearGradientBrush : Brush
    {
        /// <summary>
        /// Constructor Gradient Brush, using specifiec points and color
        /// Gradient angle is calculated from horizontal axis
        /// </summary>
        /// <param name="point1">Starting point of the gradient brush</param>
        /// <param name="point2">Ending point of the gradient starting point</param>
        /// <param name="color1"> Starting color of the gradient</param>
        /// <param name="color2"> Ending color of the gradient </param>
        public LinearGradientBrush(Point point1, Point point2, Color color1, Color color2) :
          this(ToRect((PointF) point1, (PointF) point2),
            color1, color2, GetAngle((PointF) point1, (PointF) point2), false)
        {
        }

        /// <summary>
        /// Constructor Gradient Brush, using specifiec points and color
        /// Gradient angle is calculated from horizontal axis
        /// </summary>
        /// <param name="point1">Starting point of the gradient brush</param>
        /// <param name="point2">Ending point of the gradient starting point</param>
        /// <param name="color1"> Starting color of the gradient</param>
        /// <param name="color2"> Ending color of the gradient </param>
        public LinearGradientBrush(PointF point1, PointF point2,Color color1, Color color2) :
         this(ToRect(point1, point2),
           color1, color2, GetAngle(point1, point2), false)
        {
        }

        private static RectangleF ToRect(PointF point1, PointF point2)
        {
            RectangleF r = RectangleF.EmptyGstv;
            r.Insert(point1);
            r.Insert(point2);
            return r;
        }

        /// <summary>
        /// Calculates the angle that the gradient is to be rendered at,
        /// based on the relative orientation of two points.
        /// </summary>
        /// <param name="point1">The estimated starting point of the gradient.</param>
        /// <param name="point2">The estimated ending point of the gradient.</param>
        /// <returns>The angle in degrees from the x axis that the gradient is rendered at.</returns>
        private static float GetAngle(PointF point1, PointF point2)
        {
            // Only the signs and the height/width ratio reach the returned angle. The X and Y
            // adjustments below do not change it.
            RectangleF rectangle = RectangleF.Empty;
            bool negativeWidth = false;
            bool negativeHeight = false;
            float angle = 0.0f;

            //calculate the bounding rectangle of the drawn line
            rectangle.Width = point2.X - point1.X;
            rectangle.Height = point2.Y - point1.Y;

            rectangle.X = rectangle.Width < 0 ? point2.X : point1.X;
            rectangle.Y = rectangle.Height < 0 ? point2.Y : point1.Y;

            //if any dimension is negative, set it positive and save this information
            if (rectangle.Width < 0)
            {
                rectangle.Width = -rectangle.Width;
                negativeWidth = true;
            }
            if (rectangle.Height < 0)
            {
                rectangle.Height = -rectangle.Height;
                negativeHeight = true;
            }

            // The horizontal case is tested first, so two identical points give 0.
            if (rectangle.Height == 0)
            {
                //angle is 0 if drawing horizontal line
                rectangle.Height = rectangle.Width;
                rectangle.Y = rectangle.Y - rectangle.Height / 2;
                angle = negativeWidth ? 180 : 0;
            }
            else if (rectangle.Width == 0)
            {
                //angle is 90 if drawing vertical line
                rectangle.Width = rectangle.Height;
                rectangle.X = rectangle.X - rectangle.Width / 2;
                // Gives 270 when point2 has the smaller Y and 90 otherwise.
                angle = negativeHeight ? 270.0f : 90.0f;
            }
            else
            {
                float slope = rectangle.Height / rectangle.Width;
                //calculate angle in radians
                float angleInRadians = (float)Math.Atan(slope);

                //convert angle to degrees
                float angleInDegrees = (float)(angleInRadians / 0.0174532925199433);

                //modify if horizontal or vertical flipped
                //(since atan always gives us a value between 0 and 90 degrees)
                if (negativeWidth)
                    angleInDegrees = 180.0f - angleInDegrees;
                // Both flips can apply in turn. From (0,0) to (−10,−10), atan gives 45, then
                // 180−45 = 135, then 360−135 = 225.
                if (negativeHeight)
                    angleInDegrees = 360.0f - angleInDegrees;

                angle = angleInDegrees;
            }
            return angle;
        }

        /// <summary>
        /// Linear gradient Brush for filling objects using starting and ending coordinates
        /// </summary>
        /// <param name="rect">Rectagle that defines the guidline for calculating drawing angle</param>
        /// <param name="color1">Starting color of the gradient</param>
        /// <param name="color2">Ending color of the gradient </param>
        /// <param name="angle"> Angle of the gradient to be rendered at</param>
        public LinearGradientBrush(Rectangle rect, Color color1, Color color2, float angle) :
           this((RectangleF)rect, color1, color2, angle, false)
        {
        }

        /// <summary>
        /// Linear gradient Brush for filling objects using starting and ending coordinates
        /// </summary>
        /// <param name="rect">Rectagle that defines the guidline for calculating drawing angle</param>
        /// <param name="color1">Starting color of the gradient</param>
        /// <param name="color2">Ending color of the gradient</param>
        /// <param name="angle">Angle of the gradient to be rendered at</param>
        public LinearGradientBrush(RectangleF rect, Color color1, Color color2, float angle) :
           this(rect, color1, color2, angle, false)
        {
        }

        /// <summary>
        /// Construct Linear Gradient using a linear gradient mode and rectangle
        /// </summary>
        /// <param name="rect">Rectangle that defines the gradient extents</param>
        /// <param name="color1">Starting color of the gradient</param>
        /// <param name="color2">Ending color of the gradient</param>
        /// <param name="linearGradientMode">Linear Gradient rendering mode</param>
        public LinearGradientBrush(RectangleF rect, Color color1, Color color2,
            LinearGradientMode linearGradientMode) :
          this(rect, color1, color2, LGM2Angle(linearGradientMode), false)
        {
        }

        /// <summary>
        /// Starts as the identity matrix. The Transform setter compares against this value.
        /// </summary>
        private Matrix transform = new Matrix();

        /// <summary>
        /// Linear gradient Brush for filling objects using starting and ending coordinates
        /// </summary>
        /// <param name="rect">Rectagle that defines the guidline for calculating drawing angle</param>
        /// <param name="color1">Starting color of the gradient</param>
        /// <param name="color2">Ending color of the gradient</param>
        /// <param name="angle">Angle of the gradient to be rendered at</param>
        /// <param name="isAngleScaleable">Whether the gradient angle respects the drawing object rotation</param>
        public LinearGradientBrush(RectangleF rect, Color color1, Color color2, float angle, bool isAngleScaleable)
          : base(true)
        {
            bounds = rect;
            LinearColors = new Color[] { color1, color2 };

            //calculate the drawing angle
            this.angle = angle;
            // This sets Transform through the setter, so Changed already runs during construction,
            // as it does for LinearColors above.
            SetupInitialMatrix(rect, angle, isAngleScaleable);
            this.isAngleScaleable = isAngleScaleable;
        }

        private void SetupInitialMatrix(RectangleF rectf, float angle,
           bool isAngleScaleable)
        {
            float sin, cos, sc, cc;

            // Convert to radians
            float rad = (float)(angle * Math.PI / 180.0);

            // Calculate some intermediate values
            sin = (float)System.Math.Sin(rad);
            cos = (float)System.Math.Cos(rad);
            sc = System.Math.Abs(sin);
            cc = System.Math.Abs(cos);

            // Built from a fresh matrix, so nothing from the current transform is carried into it.
            Matrix gdiplusMatrix = new Matrix(); // use fresh matrix to get a clean one to build

            // Calculate the x and y parameters of the translate.  We need to
            // translate from and back to the rect center.
            float cx, cy, scaleX, scaleY;
            cx = rectf.X + rectf.Width / 2.0f;
            cy = rectf.Y + rectf.Height / 2.0f;

            // Stretches the rectangle so the rotated gradient still spans it. For a 100×50 rect at
            // 90°, scaleX = 50/100 = 0.5 and scaleY = 100/50 = 2. A zero Width or Height gives an
            // infinite or NaN scale, because float division does not throw.
            scaleX = ((cc * rectf.Width) + (sc * rectf.Height)) / rectf.Width;
            scaleY = ((sc * rectf.Width) + (cc * rectf.Height)) / rectf.Height;

            // Because every step is prepended, a point is moved by the last call first: it is
            // shifted to the centre origin, then scaled, then rotated, then shifted back.
            gdiplusMatrix.Translate(cx, cy, MatrixOrder.Prepend);
            gdiplusMatrix.Rotate(angle, MatrixOrder.Prepend);
            gdiplusMatrix.Scale(scaleX, scaleY, MatrixOrder.Prepend);
            gdiplusMatrix.Translate(-cx, -cy, MatrixOrder.Prepend);

            // At angle 0 the matrix works out to identity, which equals the initial field, so the
            // setter returns early and Changed is not raised.
            Transform = gdiplusMatrix;
        }
        #region client properties

        private bool gammacorrection;
        private float angle;
        /// <summary>
        /// Angle of the gradient in 0 to 359 degrees where 0 degrees is a left to right gradient
        /// </summary>
        public float Angle
        {
            // Returns the angle as given; it is not normalised. RotateTransform and
            // MultiplyTransform do not change it.
            get { return this.angle; }

        }
        private RectangleF bounds;
        /// <summary>
        /// Returns the rectangle defining the gradient's bounds
        /// </summary>
        public RectangleF Rectangle
        {
            get { return this.bounds; }
        }
        /// <summary>
        /// Gets or sets the gradient blend
        /// </summary>
        public Blend Blend
        {
            get
            {
                // Returns a copy, so changing the returned Blend has no effect until it is
                // assigned back. Null stays null.
                return (Blend)this.blend?.Clone();
            }
            set 
            { 
                this.blend = (Blend)value?.Clone();
                // Unlike GammaCorrection and WrapMode, this raises Changed even when the value is
                // unchanged.
                Changed();
            }
        }
        /// <summary>
        /// Gets or sets the gammacorrection setting for the brush. Default is false.
        /// </summary>
        public bool GammaCorrection
        {
            get { return gammacorrection; }
            set
            {
                if (gammacorrection == value) {
                    return;
                }

                this.gammacorrection = value;
                Changed();
            }
        }

        /// <summary>
        /// Gets or sets the interpolation colors of the brush
        /// </summary>
        public ColorBlend InterpolationColors
        {
            get
            {
                return (ColorBlend)this.interpolationcolors?.Clone();
            }
            set
            {
                this.interpolationcolors = (ColorBlend)value?.Clone();
                Changed();
            }
        }

        private Color[] linearcolors;
        /// <summary>
        /// Gets or sets the linear colors of the gradient
        /// </summary>
        public Color[] LinearColors
        {
            get
            {
                return (Color[])this.linearcolors?.Clone();
            }
            set
            {
                // The array is copied, so later edits to the caller's array do not reach the
                // brush.
                this.linearcolors = value==null?null:(Color[])value.Clone();
                Changed();
            }
        }
        /// <summary>
        /// Gets or Sets the transform matrix for the gradient coordinates
        /// </summary>
        public Matrix Transform
        {

            get
            {

                // Returns a new Matrix on every read, so editing it does nothing until it is
                // assigned back. The transform methods below rely on this.
                return new Matrix(transform);
            }
            set
            {

                // Assigning an equal matrix does not raise Changed.
                if (transform.Equals(value)) {
                    return;
                }

                // Stores a copy, so later changes to the caller's matrix do not affect the brush.
                transform = new Matrix(value);
                Changed();
            }
        }

        /// <summary>
        /// Gets or Sets the WrapMode of the linear gradient brush
        /// </summary>
        public WrapMode WrapMode
        {
            get
            {
                return this.wrapmode;
            }
            set
            {
                if (this.wrapmode == value) {
                    return;
                }

                this.wrapmode = value;
                Changed();
            }
        }

        bool isAngleScaleable;
        Blend blend;
        ColorBlend interpolationcolors;
        WrapMode wrapmode;

        #region replacement for clone.Make sure to implement clone in any child !!!
        /// <summary>
        /// Override for Clone method. Copies all properties into cloned brush
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The shallow copy shares the Matrix, Blend, ColorBlend and colour array with the
            // original. That sharing holds only while setters replace these fields and never
            // change them in place.
            LinearGradientBrush brush = (LinearGradientBrush)this.MemberwiseClone();
            brush.ResetCache();
            return brush;
        }

        #endregion
        #endregion

        /// <summary>
        /// Unknown modes fall back to 0, the same as Horizontal.
        /// </summary>
        private static float LGM2Angle(LinearGradientMode mode)
        {
            switch (mode)
            {
                case LinearGradientMode.BackwardDiagonal:
                    return 135.0f;
                case LinearGradientMode.ForwardDiagonal:
                    return 45.0f;
                case LinearGradientMode.Horizontal:
                    return 0.0f;
                case LinearGradientMode.Vertical:
                    return 90.0f;
                default:
                    return 0.0f;
            }
        }

        /// <summary>
        /// The overload without an order prepends the matrix. Writing the result back through
        /// Transform raises Changed, but Angle and Rectangle stay as they were.
        /// </summary>
        public void MultiplyTransform(Matrix matrix)
        {
            Matrix m = Transform.Clone();
            m.Multiply(matrix, MatrixOrder.Prepend);
            Transform = m;
        }

        public void MultiplyTransform(Matrix matrix, MatrixOrder order)
        {
            Matrix m = Transform.Clone();
            m.Multiply(matrix, order);
            Transform = m;
        }
        /// <summary>
        /// Discards the angle matrix built in the constructor, while Angle still reports the
        /// constructor's value.
        /// </summary>
        public void ResetTransform()
        {
            Transform = new Matrix();
        }

        /// <summary>
        /// The overload without an order prepends the rotation.
        /// </summary>
        public void RotateTransform(float angle)
        {
            Matrix m = Transform.Clone();
            m.Rotate(angle, MatrixOrder.Prepend);
            Transform = m;
        }

        public void RotateTransform(float angle, MatrixOrder order)
        {
            Matrix m = Transform.Clone();
            m.Rotate(angle, order);
            Transform = m;
        }
    }
}
