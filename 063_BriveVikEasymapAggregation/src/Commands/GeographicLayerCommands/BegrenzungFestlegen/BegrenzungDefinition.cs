/*
 * Holds a boundary choice: an optional shape, the spatial reference the shape is in, and an
 * optional distance matrix provider. GetIcon renders its picture once and caches it, and later
 * calls return that bitmap whatever size they request. The picture takes one of three forms.
 * Without a shape it is a fixed dot pattern that clips a background image. A single polygon of up
 * to five points gives the framed background alone. Any other shape gives its outline, scaled to
 * fit, over the background clipped to the shape.
 */
using System;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Projection;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Common.Graphics;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Easymap.Aggregation.Commands.GeographicLayerCommands.BegrenzungFestlegen
{
    /// <summary>
    /// Definition einer Begrenzung. Kann eine ProjectionSettings enthalten, in
    /// die die Geometrie (Shape) projiziert ist.
    /// </summary>
    class BegrenzungDefinition : LTComponent, BriveVik.Common.Graphics.IIconProvider
    {
        private static string s_imgHgXaml = BriveVik.Easymap.Aggregation.Commands.LayerElementCommands.LayerElementCommand_Resources.XamlBegrenzungHg;
        /// <summary>
        /// Set by the first GetIcon call, so the first caller's args.Size fixes the icon size for
        /// good.
        /// </summary>
        private BriveVik.Drawing.IImage m_img;

        public BegrenzungDefinition()
        {
        }

        public PolyPolygonF Shape { get; set; }

        public SpatialReference ProjectionSettings { get; set; }

        public IDistanceMatrixFileProvider DistanceMatrixFileProvider { get; set; }

        #region IIconProvider Members

        public BriveVik.Drawing.IImage GetIcon(BriveVik.Common.Graphics.IconProviderArgs args)
        {
            if (m_img != null)
            {
                return m_img;
            }
            BriveVik.Drawing.Size size = args.Size;
            BriveVik.Drawing.IBitmap bitmap = args.DrawingFactory.CreateBitmap(size.Width, size.Height);
            Pen pen = new Pen(BriveVik.Drawing.Color.DarkGray, 0f);
            using (BriveVik.Drawing.IGraphics graphics = bitmap.CreateGraphics())
            {
                if (Shape == null)
                {
                    // A 2-pixel margin on every side; a 16x16 icon gives the rectangle (2, 2, 12,
                    // 12).
                    Rectangle rectangle = new Rectangle(2, 2, size.Width - 4, size.Height - 4);
                    IBitmap bitmap2 = XamlImageCache.Instance.GetBitmap("XamlBegrenzungHg", s_imgHgXaml, rectangle.Size);
                    RectangleF rectangleF = new BriveVik.Drawing.RectangleF(0f, 0f, 10f, 10f);
                    PointF[] array = new PointF[30];
                    // The fixed seed produces the same 30 points on every call, so the pattern
                    // never changes. X falls in 0..6 and Y in 0..9, inside the 10x10 source
                    // rectangle.
                    Random random = new Random(1);
                    for (int i = 0; i < array.Length; i++)
                    {
                        array[i] = new PointF((float)random.Next(7), (float)random.Next(10));
                    }
                    // Grows to the bounding box of the 30 points, which is later drawn as a frame
                    // around the dots.
                    RectangleF empty = RectangleF.EmptyGstv;
                    empty.Insert(array);

                    var gp = graphics.DrawingFactory.CreateGraphicsPath();
                    // Each point becomes a circle of diameter 2 centered on it, and the union of
                    // these circles becomes the clip region.
                    array.Foreach(_pt => gp.AddEllipse(new RectangleF(_pt.X - 1, _pt.Y - 1, 2, 2)));
                    
                    var rgn = graphics.DrawingFactory.CreateRegion(gp);

                    var state = graphics.Save();
                    try
                    {
                        // m maps the 10x10 source rectangle onto the icon rectangle. The clip is
                        // intersected while m is active so the circles land at their mapped
                        // positions. The old transform is then restored so the background image is
                        // drawn in pixel coordinates.
                        var m = rectangleF.GetTransformation(rectangle);
                        var oldTrans = graphics.Transform;
                        graphics.DrawRectangle(BriveVik.Drawing.Pens.DarkGray, empty.TransformRect(m));
                        graphics.MultiplyTransform(m);
                        graphics.IntersectClip(rgn);
                        graphics.Transform = oldTrans;
                        graphics.DrawImage(bitmap2, rectangle);
                    }
                    finally
                    {
                        // Undoes the clip and transform changes even if a drawing call throws.
                        graphics.Restore(state);
                    }
                }
                else if (Shape.PolygonCount == 1 && Shape.Polygons[0].PointCount <= 5)
                {
                    // Covers one simple polygon, for example a rectangle with its closing point.
                    // It is shown as the framed background without drawing the shape itself.
                    Rectangle rectangle = new Rectangle(2, 2, size.Width - 4, size.Height - 4);
                    IBitmap bitmap2 = XamlImageCache.Instance.GetBitmap("XamlBegrenzungHg", s_imgHgXaml, rectangle.Size);
                    graphics.DrawImage(bitmap2, rectangle);
                    graphics.DrawRectangle(BriveVik.Drawing.Pens.DarkGray, rectangle);
                }
                else
                {
                    RectangleF boundingBox = Shape.BoundingBox;
                    // Enlarges the box by a tenth of its width and height so the outline stays
                    // clear of the bitmap edges.
                    boundingBox.Inflate(boundingBox.Width / 10f, boundingBox.Height / 10f );
                    RectangleF rectangleF2 = boundingBox.IsotropicFit(new RectangleF(0f, 0f, bitmap.Width, bitmap.Height));
                    // Flips the Y axis so shapes whose Y grows upward are drawn upright. For
                    // example, Y=0 with Height=16 becomes Y=16 with Height=-16.
                    rectangleF2.Y = rectangleF2.Y + rectangleF2.Height;
                    rectangleF2.Height = -rectangleF2.Height;
                    Matrix transformation = boundingBox.GetTransformation(rectangleF2);
                    graphics.Transform =transformation;
                    // The clip is set in shape coordinates through the transformation. The
                    // transform is then reset so the background fills the whole bitmap in pixels.
                    graphics.SetClip(this.Shape.GetPath(graphics.DrawingFactory), CombineMode.Intersect);
                    graphics.ResetTransform();
                    IBitmap bitmap2 = XamlImageCache.Instance.GetBitmap("XamlBegrenzungHg", s_imgHgXaml, size);
                    graphics.DrawImage(bitmap2, new Rectangle(0, 0, size.Width, size.Height));
                    graphics.ResetClip();
                    // The transformation is applied again so the outline lies exactly on the
                    // clipped area.
                    graphics.Transform = transformation;
                    graphics.DrawPath(pen, Shape.GetPath(graphics.DrawingFactory));
                }
            }
            // The graphics object was already disposed by the using block, and the bitmap is kept
            // as the cached icon.
            pen.Dispose();
            this.m_img = bitmap;
            return m_img;
        }

        #endregion
    }
}
