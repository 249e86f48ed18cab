/*
 * Translates GeographicCombinedPenStyle values to pen settings and back. Values below Highway are
 * plain dash styles cast straight to DashStyle. Highway, Street and Railway are encoded as
 * compound-array bands across the pen width, and Railway is additionally dotted. RetrieveFromPen
 * recognises these styles by matching the pen's compound array against the same static arrays
 * Apply assigns, so the two must change together. DrawLine and GetAsPenArray render the combined
 * styles, either in up to two passes with one pen or as separate pens for layering.
 */
using System;
using System.Collections.Generic;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.Graphics
{
    /// <summary>
    /// An adapter class to support transparency layering for lines combined with CompoundArray.
    /// </summary>
    public static class GeographicCombinedPenStyleAdapter
    {
        /// <summary>
        /// Compound-array pairs give each band's start and end as fractions of the pen width.
        /// Highway draws 0–0.4 and 0.6–1, which leaves a 20% centre gap, while Street draws 0–0.1
        /// and 0.9–1, which leaves an 80% gap.
        /// </summary>
        private static float[] s_arrHighway = { 0, 0.4f, 0.6f, 1f };
        private static float[] s_arrStreet = { 0, 0.1f, 0.9f, 1f };
        private static float[] s_arrLeftBorder = { 0, 0.1f };
        private static float[] s_arrPatternChannel = { 0.1f, 0.9f };
        public static void Apply(Pen p, GeographicCombinedPenStyle cps)
        {
            // Resetting the dash style first stops a dotted setting left over from Railway from
            // carrying into Highway or Street.
            p.DashStyle = DashStyle.Solid;
            if (cps < GeographicCombinedPenStyle.Highway)
            {
                // This cast relies on the enum values below Highway having the same numbering as
                // DashStyle.
                p.DashStyle = (DashStyle) cps;
                if (p.CompoundArray != null && p.CompoundArray.Length > 0)
                {
                    // An existing compound array is replaced with one full-width band, so a pen
                    // that previously used a combined style draws as a single solid stroke again.
                    p.CompoundArray = new[] {0f, 1f};
                }
            }
            else
                if (cps == GeographicCombinedPenStyle.Highway)
                {
                    p.Alignment = PenAlignment.Center;
                    p.CompoundArray = s_arrHighway;
                    p.DashCap = DashCap.Flat;
                }
                else
                    if (cps == GeographicCombinedPenStyle.Street)
                    {
                        p.Alignment = PenAlignment.Center;
                        p.CompoundArray = s_arrStreet;
                        p.DashCap = DashCap.Flat;
                    }
                    else
                        if (cps == GeographicCombinedPenStyle.Railway)
                        {
                            p.Alignment = PenAlignment.Center;
                            // Railway reuses the street bands and draws them dotted.
                            p.CompoundArray = s_arrStreet;
                            p.DashStyle = DashStyle.Dot;
                            p.DashCap = DashCap.Flat;
                        }
        }

        /// <summary>
        /// Requires equal length and exact equality of every element, with no tolerance.
        /// </summary>
        private static bool CmpFloatArray(float[] fa1, float[] fa2)
        {
            if (fa1.Length != fa2.Length) return false;
            for (int i = 0; i < fa1.Length; i++)
            {
                if (fa1[i] != fa2[i]) return false;
            }
            return true;
        }

        public static GeographicCombinedPenStyle RetrieveFromPen(Pen p)
        {
            // No bands, or a single 0–1 band, means the pen carries a plain dash style, which is
            // mapped back by a cast.
            if (p.CompoundArray == null || p.CompoundArray.Length == 0) return (GeographicCombinedPenStyle) p.DashStyle;
            if (p.CompoundArray.Length == 2 && p.CompoundArray[0] == 0 && p.CompoundArray[1] == 1)
                return (GeographicCombinedPenStyle) p.DashStyle;
            // Railway must be tested before Street because both use s_arrStreet; reversing the two
            // checks would report a dotted street pen as Street.
            if (p.DashStyle == DashStyle.Dot && CmpFloatArray(p.CompoundArray, s_arrStreet))
                return GeographicCombinedPenStyle.Railway;
            if (CmpFloatArray(p.CompoundArray, s_arrStreet))
                return GeographicCombinedPenStyle.Street;
            if (CmpFloatArray(p.CompoundArray, s_arrHighway))
                return GeographicCombinedPenStyle.Highway;
            // Any other compound array, for example {0, 0.5, 0.5, 1}, cannot be mapped back and
            // throws.
            throw new System.Exception("Unknown GeographicCombinedPenStyle");
        }

        public static void DrawLine(IGraphics g, Pen p, GeographicCombinedPenStyle cps, int x1, int y1, int x2, int y2)
        {
            DrawLine(g, p, cps, (float) x1, (float) y1, (float) x2, (float) y2);
        }

        public static void DrawLine(IGraphics g, Pen p, GeographicCombinedPenStyle cps, float x1, float y1, float x2,
                                    float y2)
        {
            // The caller's smoothing mode is saved and restored at the end, and changes are made
            // to a clone so the caller's pen is left untouched.
            SmoothingMode sm = g.SmoothingMode;
            var pen = (Pen) p.Clone();
            Apply(pen, cps);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            float[] ca = pen.CompoundArray;
            // Dashed pens (plain dash styles or Railway) are first drawn once as a single
            // full-width band. Banded styles are then drawn solid in a second pass, so Railway
            // gives a dotted full-width line with two solid edge rails, and Highway or Street are
            // drawn only once.
            if (pen.DashStyle != DashStyle.Solid || ca.Length == 0)
            {
                if (pen.CompoundArray.Length != 0)
                {
                    pen.CompoundArray = new[] {0f, 1f};
                }
                g.DrawLine(pen, x1, y1, x2, y2);
            }
            if (ca.Length != 0)
            {
                pen.CompoundArray = ca;
                pen.DashStyle = DashStyle.Solid;
                g.DrawLine(pen, x1, y1, x2, y2);
            }
            pen.Dispose();
            g.SmoothingMode = sm;
        }

        private static Pen CreatePenForArray(Color color, float width)
        {
            var pen = new Pen(color, width);
            pen.Alignment = PenAlignment.Center;
            pen.DashCap = DashCap.Flat;
            return pen;
        }

        /// <summary>
        /// Lazily yields pens that the caller owns. Plain styles yield one clone, while combined
        /// styles yield a full-width pen followed by a narrower color2 pen, so drawing them in
        /// sequence paints color2 over the centre gap.
        /// </summary>
        public static IEnumerable<Pen> GetAsPenArray(Pen p, Color color2, GeographicCombinedPenStyle cps)
        {
            if (cps < GeographicCombinedPenStyle.Highway)
			{
				yield return p.CloneTyped<Pen>();
                yield break;
            }
            var np = p.CloneTyped<Pen>();
            // Clearing the compound array makes the first pen draw one solid full-width stroke.
            np.CompoundArray = null;
            if (cps == GeographicCombinedPenStyle.Highway)
            {
				yield return np;
                // The inner width equals the gap fraction times the pen width, for example (0.6 −
                // 0.4) × 10 = 2 for a 10-wide Highway pen.
                yield return CreatePenForArray(color2, (s_arrHighway[2] - s_arrHighway[1]) * p.Width);
            }
            else if (cps == GeographicCombinedPenStyle.Street)
            {
				yield return np;
                // For a 10-wide Street pen the inner width is (0.9 − 0.1) × 10 = 8.
                yield return CreatePenForArray(color2, (s_arrStreet[2] - s_arrStreet[1]) * p.Width);
            }
            else if (cps == GeographicCombinedPenStyle.Railway)
            {
                // For Railway the outer pen is forced solid and only the inner color2 pen is
                // dotted.
                np.DashStyle = DashStyle.Solid;
				yield return np;
                var lastP = CreatePenForArray(color2, (s_arrStreet[2] - s_arrStreet[1]) * p.Width);
                lastP.DashStyle = DashStyle.Dot;
                lastP.DashCap = DashCap.Flat;
                yield return lastP;

            }
        }
    }
}
