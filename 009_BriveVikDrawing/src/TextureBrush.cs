using BriveVik.Drawing.Drawing2D;
using System.Drawing;
using System.Linq;

namespace BriveVik.Drawing
{
    /// <summary>
    /// Encapsulates a <see cref='IImage'/> 
    /// with a texture brush. This brush cannot be inherited.
    /// </summary>
    public class TextureBrush : Brush
    {
        private IImage texture;
        private RectangleF destination;
        private WrapMode wrapmode;

        /// <summary>
        /// Overloaded. Initializes a new instance of the <see cref='System.Drawing.TextureBrush'/> class with the specified image.
        /// </summary>
        /// <param name="image">The <see cref='System.Drawing.Image'/> with which this <see cref='System.Drawing.TextureBrush'/> fills interiors.</param>
        public TextureBrush(IImage image)
            : this (image, WrapMode.Tile)
        {
        }

        /// <summary>
        /// Overloaded. Initializes a new instance of the <see cref='System.Drawing.TextureBrush'/> class with the specified <see cref='System.Drawing.Image'/> and <see cref='System.Drawing.Rectangle'/> structure.
        /// </summary>
        /// <param name="image">The <see cref='System.Drawing.Image'/> with which this <see cref='BriveVik.Drawing.IImage'/> fills interiors.</param>
        /// <param name="dstRect">The <see cref='System.Drawing.Rectangle'/> that represents the bounding rectangle for this <see cref='BriveVik.Drawing.IImage'/>.</param>
        public TextureBrush(IImage image, RectangleF dstRect)
            : this(image, WrapMode.Tile, dstRect)
        {
        }

        /// <summary>
        /// Overloaded. Initializes a new instance of the <see cref='System.Drawing.TextureBrush'/> class with the specified image.
        /// </summary>
        /// <param name="image">The <see cref='System.Drawing.Image'/> with which this <see cref='BriveVik.Drawing.IImage'/> fills interiors.</param>
        /// <param name="dstRect">The <see cref='System.Drawing.Rectangle'/> that represents the bounding rectangle for this <see cref='BriveVik.Drawing.IImage'/>.</param>
        public TextureBrush(IImage image, Rectangle dstRect)
            : this(image, WrapMode.Tile, dstRect)
        {
        }

        /// <summary>
        /// Starts as a new Matrix and is replaced, never shared, in the Transform setter.
        /// </summary>
        private Matrix transform = new Matrix();

        /// <summary>
        /// Initializes a new instance of the <see cref='System.Drawing.TextureBrush'/> class with the specified image.
        /// </summary>
        /// <param name="image">The <see cref='System.Drawing.Image'/> with which this <see cref='BriveVik.Drawing.IImage'/> fills interiors.</param>
        /// <param name="wrapMode">The <see cref='System.Drawing.Drawing2D.WrapMode'/> enumeration that specifies how fills drawn with this <see cref='BriveVik.Drawing.IImage'/> are tiled.</param>
        public TextureBrush(IImage image, WrapMode wrapMode)
            : base(true)
        {
            var unit = GraphicsUnit.Pixel;
            // The brush owns its own clone, and Dispose releases it. A null image throws here,
            // unlike the dstRect overloads.
            texture = (IImage)image.Clone();
            // With no explicit destination, the image bounds in pixels are used.
            this.destination = image.GetBounds(ref unit);
            this.wrapmode = wrapMode;
        }

        /// <summary>
        /// Overloaded. Initializes a new instance of the <see cref='System.Drawing.TextureBrush'/> class with the specified <see cref='System.Drawing.Image'/> and <see cref='System.Drawing.Rectangle'/> structure.
        /// </summary>
        /// <param name="image">The <see cref='System.Drawing.Image'/> with which this <see cref='BriveVik.Drawing.IImage'/> fills interiors.</param>
        /// <param name="wrapMode">The <see cref='System.Drawing.Drawing2D.WrapMode'/> enumeration that specifies how fills drawn with this <see cref='BriveVik.Drawing.IImage'/> are tiled.</param>
        /// <param name="dstRect">The <see cref='System.Drawing.Rectangle'/> that represents the bounding rectangle for this <see cref='BriveVik.Drawing.IImage'/>.</param>
        public TextureBrush(IImage image, WrapMode wrapMode, RectangleF dstRect)
            : base(true)
        {
            // A null image is allowed here and leaves texture null. The Image getter and Dispose
            // both handle a null texture.
            texture = (IImage)image?.Clone();
            this.destination = dstRect;
            this.wrapmode = wrapMode;
        }

        /// <summary>
        /// Overloaded. Initializes a new instance of the <see cref='System.Drawing.TextureBrush'/> class with the specified <see cref='System.Drawing.Image'/> and <see cref='System.Drawing.Rectangle'/> structure.
        /// </summary>
        /// <param name="image">The <see cref='System.Drawing.Image'/> with which this <see cref='BriveVik.Drawing.IImage'/> fills interiors.</param>
        /// <param name="wrapMode">The <see cref='System.Drawing.Drawing2D.WrapMode'/> enumeration that specifies how fills drawn with this <see cref='BriveVik.Drawing.IImage'/> are tiled.</param>
        /// <param name="dstRect">The <see cref='System.Drawing.Rectangle'/> that represents the bounding rectangle for this <see cref='BriveVik.Drawing.IImage'/>.</param>
        public TextureBrush(IImage image, WrapMode wrapMode, Rectangle dstRect)
            : base(true)
        {
            texture = (IImage)image?.Clone();
            this.destination = dstRect;
            this.wrapmode = wrapMode;
        }

        /// <summary>
        /// Gets the texture <see cref='BriveVik.Drawing.IImage'/> associated with this <see cref='System.Drawing.TextureBrush'/>.
        /// </summary>
        public IImage Image
        {
            get
            {
                // Returns a new clone on each read, so callers own the result and changes to it do
                // not affect the brush.
                return (IImage)texture?.Clone();
            }
        }

        /// <summary>
        /// Gets or sets a <see cref='System.Drawing.Drawing2D.WrapMode'/> enumeration that indicates the wrap mode for this <see cref='System.Drawing.TextureBrush'/>.
        /// </summary>
        public WrapMode WrapMode { 
            get { 
                return wrapmode; 
            }
            set { 
                // Changed is raised after every mutation so that anything depending on this brush
                // can update.
                wrapmode = value; this.Changed(); 
            }   
        }

        /// <summary>
        /// Gets a <see cref='System.Drawing.RectangleF'/> structure that bounds the image used for this <see cref='System.Drawing.TextureBrush'/> brush.
        /// </summary>
        public RectangleF Destination
        {
            get
            {
                return destination;
            }
        }

        /// <summary>
        /// Gets or sets a copy of the <see cref='System.Drawing.Drawing2D.Matrix'/> that defines a local 
        /// geometric transform for this <see 
        /// cref='System.Drawing.TextureBrush'/>.
        /// </summary>
        public Matrix Transform
        {
            // Get and set both copy the matrix, so outside changes never reach the brush state
            // without going through the setter.
            get { return new Matrix(transform); }
            set
            {
                var previous = transform;
                transform = new Matrix(value);
                if (previous != null)
                    previous.Dispose();
                this.Changed();
            }
        }

        /// <summary>
        /// Creates an exact copy of this <see cref='System.Drawing.TextureBrush'/>.
        /// </summary>
        public override object Clone()
        {
            // The constructor clones the texture again, so the copy and the original never share
            // an image.
            var result = new TextureBrush(texture, wrapmode, destination);
            if (this.transform != null)
                result.transform = transform.Clone();

            return result;
        }

        /// <summary>
        /// Cleans up Windows resources for this <see cref='System.Drawing.Brush'/>.
        /// </summary>
        public override void Dispose()
        {
            // The owned texture clone and the matrix are released first, then the base brush.
            if (this.texture != null)
                this.texture.Dispose();
            if (this.transform != null)
                this.transform.Dispose();

            base.Dispose();
        }

        /// <summary>
        /// Translates the local geometric transformation by the specified dimensions. This 
        /// method prepends the translation to the transformation.
        /// </summary>
        public void TranslateTransform(float dx, float dy)
        {
            // Prepend means the translation is applied in the brush's local space before the
            // existing transform.
            this.transform.Translate(dx, dy, MatrixOrder.Prepend);
            this.Changed();
        }

        /// <summary>
        /// Translates the local geometric transformation by the specified dimensions in the specified order.
        /// </summary>
        public void TranslateTransform(float dx, float dy, MatrixOrder order)
        {
            this.transform.Translate(dx, dy, order);
            this.Changed();
        }

    }
}
