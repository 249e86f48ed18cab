/*
 * Keeps a map icon whose painting is put off, so that label culling can first compare its bounding
 * polygons with those of other deferred items. The constructor copies spacing and icon-text-fit
 * values from an ImageSettings and asks the Renderer for the symbol's box. It stores that box
 * twice: once as it is, and once inflated by the padding as the collision polygon.
 * DelayedSymbolWithText pairs one symbol with one DelayedText and merges their polygons and keys.
 * It paints the icon first, stretched around the text's measured extension when icon-text-fit is
 * set, and then paints the text without rotation.
 */
using System;
using System.Diagnostics;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.Graphics.Transformation;
using BriveVik.Maps.Layout.Drawing;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Common.Logging;
using BriveVik.Geometry;
using static BriveVik.Maps.VectorTiles.Graphics.Internal.VectorTileFeatureConversion;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.VectorTiles.Graphics.Internal
{
    [DebuggerDisplay("Key={Key}, PointStyle={PointStyle}, Position={Position} Type={GetType()}")]
    internal class DelayedSymbol : DelayedDrawingBoundingBox
    {
        public DelayedSymbol(ImageSettings pointStyle, RectangleF outputRect, PointF outputPoint, RenderFeatureArgs renderFeatureArgs, CoordinateTransformation warpTransformation, bool outputTileInfos, float padding)
        {
            PointStyle = pointStyle;
            OutputRect = outputRect;
            OutputPoint = outputPoint;
            RenderFeatureArgs = renderFeatureArgs;
            WarpTransformation = warpTransformation;
            OutputTileInfos = outputTileInfos;
            Padding = padding;
            SymbolSpacing = pointStyle.SymbolSpacing;
            IconTextFit = pointStyle.IconTextFit;
            IconTextFitPadding = pointStyle.IconTextFitPadding;
            // The points are taken before Inflate, so SingleBoundPolygon keeps the bare box while
            // SingleCollisionBoundPolygon grows by Padding on every side.
            var bbox = Renderer.GetRenderSymbolBoundingBox(WarpTransformation, PointStyle, RenderFeatureArgs).Item1;
            SingleBoundPolygon = bbox.ToPoints();
            bbox.Inflate(Padding, Padding);
            SingleCollisionBoundPolygon = bbox.ToPoints();
            // The same image at the same output point yields the same key, which is what conflict
            // checks compare.
            Key = (PointStyle.Image.GetHashCode() ^ OutputPoint.GetHashCode()).ToString();
        }

        public float Padding { get; }
        public float SymbolSpacing { get; }

        public IconTextFit IconTextFit { get; }
        public float[] IconTextFitPadding { get; }
        public CoordinateTransformation WarpTransformation { get; }
        public ImageSettings PointStyle { get; }
        public RectangleF OutputRect { get; }
        public PointF OutputPoint { get; }
        public RenderFeatureArgs RenderFeatureArgs { get; }

        public override void Draw(IGraphics g)
        {
            // A plain Draw has no text to fit around, so it passes an empty extension and the icon
            // keeps its OutputRect size. The assert flags a text-fitted symbol drawn without its
            // text.
            TraceHelper.Assert(IconTextFit == IconTextFit.None, false);
            DrawUnDelayed(g, SizeF.Empty);
        }
        public void DrawWithText(IGraphics g, SizeF textEx)
        {
            DrawUnDelayed(g, textEx);
        }

        /// <summary>
        /// The transform is reset to identity and OutputRect is mapped through the saved transform,
        /// so the image is placed in device coordinates. The finally block restores the transform
        /// even if drawing throws, and mirroring ends only after that restore.
        /// </summary>
        private void DrawUnDelayed(IGraphics g, SizeF textEx)
        {
            var mirroring = new Mirroring();
            mirroring.BeginMirror(g, OutputPoint);

            if (OutputTileInfos)
            {
                g.DrawRectangle(Pens.OrangeRed, OutputRect);
            }
            var t0 = g.Transform;
            try
            {
                g.Transform = Matrix.Identity;
                var rq = t0.TransformRectangle(OutputRect);
                // Resizing happens only when both a text extension and a fit mode exist; otherwise
                // the icon fills OutputRect unchanged.
                if (textEx != SizeF.Empty && IconTextFit != IconTextFit.None)
                {
                    var scale = t0.GetScaleAvg();
                    if (IconTextFit.IsHorizontal())
                    {
                        // Boxes extend beyond the label to fit around it, per the configured padding;
                        // For consistency with the size we take when we measure the visible part of our icons,
                        // we incorporate the relevant padding here:
                        var newSizeX = textEx.Width * 1.2f * scale;
                        var oldCenterX = rq.X + rq.Width / 2;
                        // The icon stays centred on its old centre and the left padding (index 3)
                        // and right padding (index 1) are added. Example: text width 50 and scale
                        // 2 give 120; with paddings 5 and 3, X is the centre minus 70 and Width is
                        // 136.
                        rq.X = oldCenterX - newSizeX / 2 - IconTextFitPadding[3] * scale;
                        rq.Width = newSizeX + (IconTextFitPadding[3] + IconTextFitPadding[1]) * scale;
                    }
                    if (IconTextFit.IsVertical())
                    {
                        var newSizeY = textEx.Height * 1.2f * scale;
                        var oldCenterY = rq.Y + rq.Height / 2;
                        // The vertical case works the same way, with index 0 as the top padding
                        // and index 2 as the bottom padding.
                        rq.Y = oldCenterY - newSizeY / 2 - IconTextFitPadding[0] * scale;
                        rq.Height = newSizeY + (IconTextFitPadding[0] + IconTextFitPadding[2]) * scale;
                    }
                }
                // A value of 255 means fully opaque. Any other value becomes an alpha fraction, so
                // 128 gives about 0.5.
                if (PointStyle.Transparency == 255f)
                {
                    g.DrawImage(PointStyle.Image, rq);
                }
                else
                {
                    g.DrawImageTransparent(PointStyle.Image, rq, PointStyle.Transparency / 255f);
                }
            }
            finally
            {
                g.Transform = t0;
            }

            mirroring.EndMirror(g);
        }

        /// <summary>
        /// Key to check for conflicts.
        /// </summary>
        public override string Key { get; }

        /// <summary>
        /// The style's symbol spacing is what decides how closely repeats of this symbol may sit.
        /// </summary>
        public override float MinFactorToDiameterToRepeat => this.SymbolSpacing;
        public override int SortIndex => 0;
    }

    /// <summary>
    /// Joins an icon and its label into one deferred item, so they are culled and drawn together.
    /// </summary>
    internal class DelayedSymbolWithText : IDelayedDrawing
    {
        public DelayedSymbol Symbol { get; }
        public DelayedText Text { get; }

        public DelayedSymbolWithText(DelayedSymbol symbol, DelayedText text)
        {
            Symbol = symbol;
            Text = text;
            // The label text is prefixed to the symbol key, so the same icon with different text
            // gives distinct keys.
            Key = Text.Text + Symbol.Key;
            // The sort order follows the text (1000 × font size), not the symbol's fixed 0.
            this.SortIndex = Text.SortIndex;
        }

        public PointF[][] PaddedBoundingBoxPolygons()
        {
            // Text polygons come first, followed by the symbol's.
            return Text.PaddedBoundingBoxPolygons().Concat(Symbol.PaddedBoundingBoxPolygons()).ToArray();
        }

        public PointF[][] CullingBoundingBoxPolygons()
        {
            return Text.CullingBoundingBoxPolygons().Concat(Symbol.CullingBoundingBoxPolygons()).ToArray();
        }

        public string Key { get; }

        /// <summary>
        /// Symbol's spacing is used; Text's spacing only when Symbol is null; 100 when both are
        /// null.
        /// </summary>
        public float MinFactorToDiameterToRepeat => Symbol?.MinFactorToDiameterToRepeat ?? Text?.MinFactorToDiameterToRepeat ?? 100;

        public int SortIndex { get; }

        /// <summary>
        /// This is write-only and forwards the debug-outline flag to both parts.
        /// </summary>
        public bool OutputTileInfos
        {
            set
            {
                Symbol.OutputTileInfos = value;
                Text.OutputTileInfos = value;
            }
        }

        public void Draw(IGraphics g)
        {
            // The symbol is drawn first so the text lies on top of it. Passing false skips the
            // text's own rotation.
            Symbol.DrawWithText(g, Text.Extension);
            Text.Draw(g, false);
        }
    }
}
