/*
 * Keeps a text label whose painting is put off, together with the geometry that label culling
 * compares. The constructor builds a box of size Extension centred on Position and rotates its
 * corners by Angle around Position. It stores the result as the visible polygon and, after
 * inflating by Padding, as the collision polygon. Drawing saves the graphics state, optionally
 * starts Rotation around Position, and hands every style value to TextPaint. It can also outline
 * both polygons for debugging.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.Graphics.Text;
using BriveVik.Common.Graphics.Transformation;
using BriveVik.Geometry;

namespace BriveVik.Maps.VectorTiles.Graphics.Internal
{
    [DebuggerDisplay("Key={Key}, Text={Text}, Position={Position} Type={GetType()}")]
    public class DelayedText : DelayedDrawingBoundingBox
    {
        public Rotation Rotation { get; }
        public string Text { get; }
        public SizeF Extension { get; }
        public StringFormat TextFormat { get; }
        public PointF Position { get; }
        public IRegion Clip { get; }
        public Brush Brush { get; }
        public Font Font { get; }
        public IEnumerable<PointF> Line { get; }
        public Brush HaloBrush { get; }
        public float HaloWidth { get; }
        public float Angle { get; }
        public DelayedText(Brush haloBrush, float haloWidth, SizeF extension, string text, 
            StringFormat textFormat, PointF position, IRegion clip, Font font, Brush brush, 
            IEnumerable<PointF> line, Rotation rotation, float padding, float angle, bool outputTileInfos, float symbolSpacing)
        {
                HaloBrush = haloBrush;
                HaloWidth = haloWidth;
                Extension = extension;
                Text = text;
                TextFormat = textFormat;
                Position = position;
                Clip = clip;
                Font = font;
                Brush = brush;
                Line = line;
                Rotation = rotation;
                Angle = angle;
                OutputTileInfos = outputTileInfos;
                // Font size is scaled by 1000 and truncated, so 12.5 gives 12500 and larger fonts
                // sort higher.
                SortIndex = (int)(1000 * Font.Size);
                Padding = padding;
                SymbolSpacing = symbolSpacing;

                // Bounding boxes: The actual visual bounding box of the feature can be stepped up
                // on debug output, and also has bearing on the culling algorithm, which operates
                // on the rotated (physical) box.
                var m = new Matrix();
                // The rotation is about Position, the box centre, so turning does not move the
                // label's middle.
                m.RotateAt(Angle, Position);
                var bb = GetBBox(); 
                SingleBoundPolygon =bb.ToPoints().Select(p => p.TransformPoint(m)).ToArray();
                
                // The collision bbox is what's used in culling operations.
                // The padding is applied to it, but it doesn't take part in visibility output.
                bb.Inflate(Padding, Padding);
                SingleCollisionBoundPolygon = bb.ToPoints().Select(p => p.TransformPoint(m)).ToArray();
        }

        public float Padding { get; }
        public float SymbolSpacing { get; }

        public override void Draw(IGraphics g)
        {
            Draw(g, true);
        }

        /// <summary>
        /// The rotate flag lets callers such as DelayedSymbolWithText draw the text without
        /// starting Rotation.
        /// </summary>
        public void Draw(IGraphics g, bool rotate)
        {
            var gs = g.Save();

            try
            {
                if (rotate)
                {
                    Rotation.StartRotation(g, Position);
                }

                DrawUnDelayed(g, Font);
            }
            finally
            {
                // Rotation ends only if it was started, and this runs even when painting throws.
                if (rotate)
                {
                    Rotation.EndRotation(g);
                }

                // The debug outlines are drawn after rotation ends, because the stored polygons
                // already contain the Angle rotation. Blue marks the first padded polygon and red
                // marks the unpadded one.
                if (OutputTileInfos)
                {
                    var bboxes = PaddedBoundingBoxPolygons();
                    g.DrawPolygon(Pens.Blue, bboxes.First());
                    g.DrawPolygon(Pens.Red, SingleBoundPolygon);
                }

                // The restore comes last so that state changed during painting does not leak to
                // later items.
                g.Restore(gs);
            }
        }

        /// <summary>
        /// Key to check for conflicts.
        /// </summary>
        public override string Key
        {
            get
            {
                // The key is recomputed on each read from Text and Position only, so the same text
                // at the same point conflicts whatever its font.
                return (Text.GetHashCode() ^ Position.GetHashCode()).ToString();
            }
        }

        public override float MinFactorToDiameterToRepeat => this.SymbolSpacing;
        public override int SortIndex { get; }

        public void DrawUnDelayed(IGraphics g, Font font)
        {
            var t = Text;
            // A halo needs both a brush and a non-zero width; otherwise TextPaint gets
            // TextEffect.None.
            var e = HaloBrush != null && HaloWidth != 0 ? TextEffect.Halo : TextEffect.None;
            TextPaint.Draw(g, t, font, Brush, new SolidBrush(Color.Transparent), Position, TextFormat, HaloWidth, e, HaloBrush, Extension, Line);
        }

        private RectangleF GetBBox()
        {
            var size = Extension;
            // Example: Position (100,50) and Extension 40×10 give the rectangle (80,45,40,10).
            var bbox = new RectangleF(Position.X - size.Width / 2f, Position.Y - size.Height / 2f, size.Width, size.Height);
            return bbox;
        }
    }
}
