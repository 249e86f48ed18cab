/*
 * Turns drawing-library brushes into one or more SkiaSharp paints. ToSkia dispatches on the
 * brush's runtime type. Solid colours and single-colour gradients become plain fill paints, and
 * textures become bitmap shaders. Gradients become gradient shaders, and a subset of hatch styles
 * becomes a background fill followed by one line-pattern paint per hatch angle. The result is an
 * array because hatches need several paints painted in order, and any brush no branch handles
 * yields a red fill after the trace assertion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Skia.Internal;
using BriveVik.Drawing.SpecialBrushes;
using SkiaSharp;

namespace BriveVik.Drawing.Skia.Extensions
{
    using TraceHelper = BriveVik.Drawing.Skia.Internal.TraceHelper;

    public static class BrushExtensions
    {

        /// <summary>
        /// For most brushes the array holds one paint; for supported hatch brushes it holds the
        /// background paint first, then the line paints. Branches are tested top to bottom, so a
        /// brush matching an earlier check never reaches a later one.
        /// </summary>
        internal static SKPaint[] ToSkia(this Brush brush)
        {
            if (brush is SolidBrush solidBrush)
            {
                var simpleBrush = solidBrush.Color.ToSkia().ToSimpleBrush();
                return new[] { simpleBrush };
            }

            if (brush is TextureBrush textureBrush)
            {
                // When the image cannot become a bitmap the helper returns null, and a transparent
                // fill stands in so nothing is drawn but the caller still receives one paint.
                var bitmapBrush = ToBitmapShaderBrush(textureBrush.Image, textureBrush.WrapMode, textureBrush.Transform);

                return new[] { bitmapBrush ?? SKColors.Transparent.ToSimpleBrush() };
            }

            if (brush is TextureBrushEx texBrushEx)
            {
                var bitmapBrush = ToBitmapShaderBrush(texBrushEx.Image, texBrushEx.WrapMode, texBrushEx.Transform);

                return new[] { bitmapBrush ?? SKColors.Transparent.ToSimpleBrush() };
            }



            // Only a wide hatch without explicit widths is unwrapped, recursively, to its inner
            // brush; one with widths set goes on to the remaining checks and ends at the red
            // fallback.
            if (brush is WideHatchBrush wideHatch && wideHatch.HatchWidths == null)
            {
                return ToSkia(wideHatch.InnerBrush);
            }

            if (brush is LinearGradientBrush linearGradientBrush)
            {
                if (linearGradientBrush.LinearColors.Length == 1)
                {
                    var simpleBrush = linearGradientBrush.LinearColors[0].ToSkia().ToSimpleBrush();
                    return new[] { simpleBrush };
                }
                else
                {
                    var paint = new SKPaint();

                    var rect = linearGradientBrush.Rectangle;
                    var positions = linearGradientBrush.InterpolationColors?.Positions;
                    // The gradient always runs from the rectangle's top-left to its bottom-left
                    // corner, so it is vertical. Positions are passed only when their count equals
                    // the colour count; otherwise null lets Skia space the colours evenly.
                    paint.Shader = SKShader.CreateLinearGradient(rect.TopLeft.ToSkia(), rect.BottomLeft().ToSkia(), linearGradientBrush.LinearColors.Select(c => c.ToSkia()).ToArray(), positions != null && positions.Length == linearGradientBrush.LinearColors.Length ? positions : null, linearGradientBrush.WrapMode.ToSkia().Item1);
                    return new[] { paint };
                }
            }

            if (brush is RadialGradientBrush radialGradientBrush)
            {
                // An empty colour list cannot be drawn and is rejected.
                if (radialGradientBrush.Colors.Length == 0)
                {
                    throw new ArgumentException(nameof(brush));
                }

                if (radialGradientBrush.Colors.Length == 1)
                {
                    var simpleBrush = radialGradientBrush.Colors.First().ToSkia().ToSimpleBrush();
                    return new[] { simpleBrush };
                }
                else
                {
                    var paint = new SKPaint();


                    // The circle is centred in the rectangle with a radius of half its shorter
                    // side, so 100 by 60 gives 30. Skia puts the first colour at the centre, so
                    // reversing places the brush's last colour in the middle and its first at the
                    // rim.
                    paint.Shader = SKShader.CreateRadialGradient(radialGradientBrush.Rectangle.GetCenter().ToSkia(), Math.Min(radialGradientBrush.Rectangle.Width, radialGradientBrush.Rectangle.Height) / 2, radialGradientBrush.Colors.Select(c => c.ToSkia()).Reverse().ToArray(), radialGradientBrush.WrapMode.ToSkia().Item1);
                    return new[] { paint };
                }
            }


            if (brush is BriveVik.Drawing.Drawing2D.HatchBrush hatchBrush)
            {
                // A null result means the hatch style is unsupported, and control falls through to
                // the fallback.
                var b = TryGetPathEffectHatch(hatchBrush);
                if (b != null)
                {
                    return b;
                }
            }

            // Reached by unhandled brush types and unsupported hatch styles; the fallback is
            // opaque red.
            TraceHelper.AssertNotImplemented();
            var paintDefault = new SKColor(255, 0, 0).ToSimpleBrush();
            return new[] { paintDefault };
        }

        /// <summary>
        /// Sets only the colour and fill style; every other paint setting keeps Skia's default.
        /// </summary>
        private static SKPaint ToSimpleBrush(this SKColor color)
        {
            return new SKPaint
            {
                Color = color,
                Style = SKPaintStyle.Fill
            };
        }
        /// <summary>
        /// Shared by both texture brush kinds. The wrap mode yields separate tile modes for x and
        /// y, and the brush transform becomes the shader's local matrix. Returns null when the
        /// texture is null or converts to no bitmap.
        /// </summary>
        internal static SKPaint ToBitmapShaderBrush(IImage texture, BriveVik.Drawing.Drawing2D.WrapMode wrapMode, BriveVik.Drawing.Drawing2D.Matrix matrix)
        {
            var image = texture.ToSkiaBitmap();

            if (image == null)
            {
                return null;
            }

            var (f, g) = wrapMode.ToSkia();

            var brush = new SKPaint
            {
                Shader = SKShader.CreateBitmap(image, f, g, matrix.ToSkia())
            };
            return brush;
        }


        internal static SKPaint[] TryGetPathEffectHatch(BriveVik.Drawing.Drawing2D.HatchBrush hatchBrush)
        {

            // Materialises the lazy sequence so its emptiness can be tested; null rather than an
            // empty array is what tells ToSkia to fall back.
            var result = EnumeratePathEffectHatches(hatchBrush).ToArray();
            return result.Length > 0 ? result : null;
        }

        /// <summary>
        /// Yields line angles in degrees for six styles, with the two cross styles producing two
        /// angles each; any other style yields nothing.
        /// </summary>
        static IEnumerable<float> GetHatchDegrees(HatchStyle hatchStyle)
        {
            switch (hatchStyle)
            {

                case HatchStyle.Horizontal:
                    yield return 0;
                    break;
                case HatchStyle.Vertical:
                    yield return 90;
                    break;
                case HatchStyle.ForwardDiagonal:
                    yield return 45;
                    break;
                case HatchStyle.BackwardDiagonal:
                    yield return -45;
                    break;
                case HatchStyle.Cross:
                    yield return 0;
                    yield return 90;
                    break;
                case HatchStyle.DiagonalCross:
                    yield return -45;
                    yield return +45;
                    break;
            }
        }


        internal static IEnumerable<SKPaint> EnumeratePathEffectHatches(BriveVik.Drawing.Drawing2D.HatchBrush hatchBrush)
        {
            // Styles whose numeric value is above 5 produce an empty sequence, so not even the
            // background paint is emitted.
            if ((int)hatchBrush.HatchStyle > 5)
            {
                yield break;
            }
            var background = hatchBrush.BackgroundColor.ToSkia().ToSimpleBrush();
            // The background fill comes first so the line paints, painted after it, lie on top.
            yield return background;
            const int penWidth = 1;
            var degrees = GetHatchDegrees(hatchBrush.HatchStyle);
            foreach (var degree in degrees)
            {
                // Each paint carries only the path effect and the foreground colour, so the effect
                // generates the lines inside whatever shape is painted.
                var paint = new SKPaint()
                {
                    PathEffect = GetHatchEffect(penWidth, degree),
                    Color = hatchBrush.ForegroundColor.ToSkia()
                };
                yield return paint;
            }
        }
        /// <summary>
        /// The lattice matrix is a scale combined with a rotation. With pen width 1 the lattice
        /// step is 8 units, so lines of width 1 lie 8 units apart, turned by the given angle; 45
        /// and -45 give the two diagonals.
        /// </summary>
        private static SKPathEffect GetHatchEffect(float penWidth, float rotationDegree)
        {
            var matrix = SKMatrix.CreateIdentity();
            // Concat writes the product into matrix, so its identity starting value is replaced
            // rather than multiplied in.
            SKMatrix.Concat(ref matrix,
                SKMatrix.CreateScale(penWidth * 8, penWidth * 8),
                SKMatrix.CreateRotationDegrees(rotationDegree));

            var pathEffect = SKPathEffect.Create2DLine(penWidth, matrix);

            return pathEffect;
        }
    }
}
