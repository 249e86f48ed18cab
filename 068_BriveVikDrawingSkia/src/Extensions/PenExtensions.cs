/*
 * Translates a pen into a Skia stroke paint plus a flag saying whether the caller must clip.
 * ToSkia sets colour, width, miter limit and join, then applies the dash, end caps and compound
 * array in that order. Dash and compound array both write the paint's path effect, so a compound
 * array replaces any dash. Inset alignment doubles the stroke width and raises the clip flag, and
 * PenOnly and NeedsClip read the two halves of the returned tuple.
 */
using System;
using System.Linq;
using BriveVik.Drawing.Skia.Internal;
using SkiaSharp;

namespace BriveVik.Drawing.Skia.Extensions
{
    using TraceHelper = BriveVik.Drawing.Skia.Internal.TraceHelper;

    public static class PenExtensions
    {
        internal static (SKPaint, bool) ToSkia(this Pen pen)
        {


            var paint = new SKPaint
            {
                Color = pen.Color.ToSkia(),
                Style = SKPaintStyle.Stroke,
                StrokeWidth = pen.Width,
                StrokeMiter = Math.Max(pen.MiterLimit, 1), //StrokeMiter==0 means no render
                StrokeJoin = pen.LineJoin.ToSkia(),

            };

            ApplyDash(pen, paint);

            ApplyEndCaps(pen, paint);

            ApplyCompoundArray(pen, paint);

            var needsClip = pen.Alignment == BriveVik.Drawing.Drawing2D.PenAlignment.Inset;
            CheckForAdditionalClip(pen, needsClip, paint);

            // Only the pen colour is used. Other pen types trigger the trace assertion but still
            // get a stroke in that colour.
            if (pen.PenType != BriveVik.Drawing.Drawing2D.PenType.SolidColor)
            {
                TraceHelper.AssertNotImplemented();
            }

            return (paint, needsClip);
        }

        /// <summary>
        /// With inset alignment, doubling the width means that a clip to the shape's interior keeps
        /// an inner half exactly as wide as the pen. Other non-centre alignments are drawn centred
        /// after the assertion.
        /// </summary>
        private static void CheckForAdditionalClip(Pen pen, bool needsClip, SKPaint paint)
        {
            if (needsClip)
            {
                paint.StrokeWidth *= 2;
                return;
            }

            if (pen.Alignment != BriveVik.Drawing.Drawing2D.PenAlignment.Center)
            {
                TraceHelper.AssertNotImplemented();
            }
        }


        internal static SKPaint PenOnly(this (SKPaint, bool) skiaPenWithNeedsClip)
        {
            return skiaPenWithNeedsClip.Item1;
        }

        internal static bool NeedsClip(this (SKPaint, bool) skiaPenWithNeedsClip)
        {
            return skiaPenWithNeedsClip.Item2;
        }


        /// <summary>
        /// Dash patterns are measured in pen widths: a dash is three on and one off, a dot is one
        /// on and one off, and the mixed styles alternate these.
        /// </summary>
        static readonly float[] dashArrayDash = { 3, 1 };
        static readonly float[] dashArrayDot = { 1, 1 };
        static readonly float[] dashArrayDashDot = { 3, 1, 1, 1 };
        static readonly float[] dashArrayDashDotDot = { 3, 1, 1, 1, 1, 1 };

        private static void ApplyDash(Pen p, SKPaint paint)
        {
            var dashArray = GetDashArray(p);

            if (dashArray != null)
            {
                // An odd-length pattern is cut to its first half, rounded down, so five entries
                // keep the first two.
                var div = Math.DivRem(dashArray.Length, 2, out var mod);
                if (mod == 1)
                {
                    dashArray = dashArray.Take(div).ToArray();
                }

                // A phase of 0 starts every stroke at the beginning of the first dash.
                paint.PathEffect = SKPathEffect.CreateDash(dashArray, 0);
            }
        }

        private static float[] Multiply(float[] dashArray, float f)
        {
            // For 0 and 1 the shared static array itself is returned, so callers must not modify
            // the result.
            if (f == 0 || f == 1)
            {
                return dashArray;
            }
            return dashArray.Select(_x => _x * f).ToArray();
        }

        private static float[] GetDashArray(Pen p)
        {
            switch (p.DashStyle)
            {
                case BriveVik.Drawing.Drawing2D.DashStyle.Solid:
                    return null;
                case BriveVik.Drawing.Drawing2D.DashStyle.Dash:
                    // Scaled by pen width, so width 2 turns {3, 1} into {6, 2}.
                    return Multiply(dashArrayDash, p.Width);
                case BriveVik.Drawing.Drawing2D.DashStyle.Dot:
                    return Multiply(dashArrayDot, p.Width);
                case BriveVik.Drawing.Drawing2D.DashStyle.DashDot:
                    return Multiply(dashArrayDashDot, p.Width);
                case BriveVik.Drawing.Drawing2D.DashStyle.DashDotDot:
                    return Multiply(dashArrayDashDotDot, p.Width);
                case BriveVik.Drawing.Drawing2D.DashStyle.Custom:
                    return p.DashPattern; //no multiplication
                default:
                    throw new ArgumentException(nameof(p));
            }
        }

        private static void ApplyEndCaps(Pen pen, SKPaint paint)
        {
            // Only matching start and end caps are mapped; mixed or other caps leave Skia's
            // default cap.
            if (pen.StartCap == BriveVik.Drawing.Drawing2D.LineCap.Round && pen.EndCap == BriveVik.Drawing.Drawing2D.LineCap.Round)
            {
                paint.StrokeCap = SKStrokeCap.Round;
                return;
            }
            if (pen.StartCap == BriveVik.Drawing.Drawing2D.LineCap.Flat && pen.EndCap == BriveVik.Drawing.Drawing2D.LineCap.Flat)
            {
                paint.StrokeCap = SKStrokeCap.Butt;
                return;
            }
            if (pen.StartCap == BriveVik.Drawing.Drawing2D.LineCap.Square && pen.EndCap == BriveVik.Drawing.Drawing2D.LineCap.Square)
            {
                paint.StrokeCap = SKStrokeCap.Square;
                return;
            }
        }

        private static void ApplyCompoundArray(Pen p, SKPaint paint)
        {
            var compoundArray = p.CompoundArray;
            // Entries come in start-end pairs, so an odd count is rejected.
            if (compoundArray.Length % 2 != 0)
            {
                throw new ArgumentException(nameof(p));
            }

            if (compoundArray.Length == 0)
            {
                return;
            }

            // A single band covering the full width is plain stroking and needs no effect.
            if (compoundArray.Length == 2 && compoundArray[0] == 0 && compoundArray[1] == 1)
            {
                return;
            }

            var width = p.Width;

            var skPath = new SKPath();

            // Maps a fraction across the pen, from 0 to 1, onto an offset from the line centre,
            // from minus half the width to plus half.
            Func<float, float> calcY = _y =>
            {
                return (_y - 0.5f) * p.Width;
            };

            for (int i = 0; i < compoundArray.Length; i += 2)
            {
                // Each pair becomes a band rectangle one pen width long, so width 10 with {0, 0.3,
                // 0.7, 1} gives bands from -5 to -2 and from 2 to 5.
                skPath.AddRect(new SKRect(0, calcY(compoundArray[i]), width, calcY(compoundArray[i + 1])));
            }
            // The bands are stamped every pen width along the path and rotated to follow it,
            // replacing any dash effect set earlier.
            paint.PathEffect = SKPathEffect.Create1DPath(skPath, width, 0, SKPath1DPathEffectStyle.Rotate);
        }
    }
}
