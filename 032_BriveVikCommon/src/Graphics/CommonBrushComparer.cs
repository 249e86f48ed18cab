/*
 * Orders and equates brushes for sorting and for hashed lookups. Nulls sort first, then brushes
 * are grouped by the full name of their runtime type. Within a type, each supported brush kind
 * compares its own fields in a fixed sequence, and the first difference decides. Rectangles are
 * compared only when RespectOutputDependentSettings is set, and so are matrices, except for the
 * linear-gradient angle fallback. GetHashCode XORs roughly the same per-type fields. Comparing or
 * hashing a TextureBrushEx may compute its representative color and store it on the brush, and any
 * other brush type throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.SpecialBrushes;

namespace BriveVik.Common.Graphics
{
    /// <summary>
    /// This comparer is used to distinct between brushes from CommonBrush
    /// </summary>
    public class CommonBrushComparer : Comparer<Brush>, IEqualityComparer<Brush>
    {
        /// <summary>
        /// Shared comparer with RespectOutputDependentSettings left false, so rectangles and
        /// transforms are not compared (a linear gradient still falls back to its angle).
        /// </summary>
        public static CommonBrushComparer Instance = new CommonBrushComparer();
        /// <summary>
        /// Shared comparer that also compares gradient rectangles and transform matrices; the flag
        /// can only be set from inside this class or a subclass.
        /// </summary>
        public static CommonBrushComparer InstanceRespectOutputDependentSettings = new CommonBrushComparer() { RespectOutputDependentSettings = true };

        /// <summary>
        /// When true, LinearGradientBrush and RadialGradientBrush rectangles, and
        /// LinearGradientBrush and TextureBrushEx transforms, take part in the ordering.
        /// </summary>
        public bool RespectOutputDependentSettings { get; protected set; }

        /// <summary>
        /// This comparing mechanism assumes that colors are non metallic, what 
        /// is the case--this asumption is for speed.
        /// </summary>
        private static int CmpColor(Color c1, Color c2)
        {
            // Orders colors lexicographically by hue, brightness, saturation and then alpha. The
            // final ARGB comparison separates distinct colors whose derived HSB values and alpha
            // are equal, so 0 is returned only for identical ARGB values.
            int res;
            // first criteria      
            res = ColorExtensions.GetHue(c1).CompareTo(ColorExtensions.GetHue(c2));
            if (res != 0) return res;
            // second criteria   
            res = ColorExtensions.GetBrightness(c1).CompareTo(ColorExtensions.GetBrightness(c2));
            if (res != 0) return res;
            // third criteria   
            res = ColorExtensions.GetSaturation(c1).CompareTo(ColorExtensions.GetSaturation(c2));
            if (res != 0) return res;

            // Alpha
            res = c1.A.CompareTo(c2.A);
            if (res != 0) return res;

            return c1.ToArgb().CompareTo(c2.ToArgb());
        }

        /// <summary>
        /// Lexicographic order on X, then Y, then Width, then Height, so two rectangles that differ
        /// only in Height are ordered by Height.
        /// </summary>
        private static int CmpRectangle(RectangleF r1, RectangleF r2)
        {
            int res;
            // first criteria      
            res = r1.X.CompareTo(r2.X);
            if (res != 0) return res;
            // second criteria  
            res = r1.Y.CompareTo(r2.Y);
            if (res != 0) return res;
            // third criteria   
            res = r1.Width.CompareTo(r2.Width);
            if (res != 0) return res;
            // fourth criteria
            res = r1.Height.CompareTo(r2.Height);
            return res;
        }

        private static int[] _elemTestIndices = { 0, 3, 1, 2, 4, 5 };  // matrix elements M11, M12, M21, M22, Tx, Ty

        /// <summary>
        /// This comparation imples for speed reasons a scale independent sort
        /// </summary>
        private static int CmpMatrix(Matrix r1, Matrix r2)
        {
            // Each matrix's Elements are read once, and the arrays are compared at positions
            // chosen through _elemTestIndices. The first unequal element decides, and the result
            // is 0 only when all six visited positions match.
            var te1 = r1.Elements;
            var te2 = r2.Elements;
            foreach (var j in _elemTestIndices)
            {
                // The loop value is used as an index into the same table. For example, j=0 gives
                // i=0, j=3 gives i=2, j=1 gives i=3 and j=2 gives i=1, so the visit order is 0, 2,
                // 3, 1, 4, 5.
                int i = _elemTestIndices[j];
                int res = te1[i].CompareTo(te2[i]);
                if (res != 0) return res;
            }
            return 0;
        }
        public override int Compare(Brush x, Brush y)
        {
            return InternalCompare(x, y, CmpColor);
        }

        private int InternalCompare(Brush x, Brush y, Comparison<Color> compareColor)
        {
            // A null brush sorts before any non-null brush, and two nulls are equal.
            if (x == null && y == null) return 0;
            if (x == null) return -1;
            if (y == null) return 1;

            Type tx = x.GetType();
            Type ty = y.GetType();
            // Brushes of different types are ordered by a culture-sensitive comparison of their
            // full type names, which keeps each brush type in one contiguous block when sorted.
            if (tx != ty) return tx.FullName.CompareTo(ty.FullName);

            // Returns early when the brush's own Equals already reports equality, which skips the
            // per-field work below.
            if (x.Equals(y)) return 0;

            #region SolidBrush
            // Both casts are valid because the type check above guarantees that x and y have the
            // same runtime type.
            if (x is SolidBrush)
            {
                var xsb = (SolidBrush) x;
                var ysb = (SolidBrush) y;
                return CmpColor(xsb.Color, ysb.Color);
            }
            #endregion

            #region HatchBrush
            if (x is HatchBrush)
            {
                var xh = (HatchBrush) x;
                var yh = (HatchBrush) y;
                // Hatch brushes are ordered by style, then foreground color, then background
                // color.
                int res = xh.HatchStyle.CompareTo(yh.HatchStyle);
                if (res != 0) return res;
                res = CmpColor(xh.ForegroundColor, yh.ForegroundColor);
                if (res != 0) return res;
                res = CmpColor(xh.BackgroundColor, yh.BackgroundColor);
                return res;
            }
            #endregion

            #region LinearGradientBrush
            if (x is LinearGradientBrush)
            {
                var xl = (LinearGradientBrush) x;
                var yl = (LinearGradientBrush) y;

                // Comparing the counts first means the loop below only runs when both arrays have
                // the same length, so every index is valid for both.
                int res = xl.LinearColors.Length.CompareTo(yl.LinearColors.Length);
                if (res != 0) return res;
                for (int i = 0; i < xl.LinearColors.Length; i++)
                {
                    res = CmpColor(xl.LinearColors[i], yl.LinearColors[i]);
                    if (res != 0) return res;
                }

                // RectangleF
                if (RespectOutputDependentSettings && !Equals(xl.Rectangle, yl.Rectangle))
                    return CmpRectangle(xl.Rectangle, yl.Rectangle);

                // Matrix
                if (!Equals(xl.Transform, yl.Transform))
                {
                    // With output-dependent settings, differing transforms are ordered by their
                    // elements. Otherwise only the angle returned by
                    // CommonBrush.GetLinearGradientBrushAngle is compared.
                    if(RespectOutputDependentSettings && !Equals( xl.Transform, yl.Transform))
                         return CmpMatrix(xl.Transform, yl.Transform);

                    // LinearGradientMode
                    // There is no member information about the chosen direction ( LinearGradientMode (e.g. Horizontal )with Matrix)
                    // Therefore you compare the angle between the Matrix and [1 0 0 1 0 0]
                    float xAngle = CommonBrush.GetLinearGradientBrushAngle(xl);
                    float yAngle = CommonBrush.GetLinearGradientBrushAngle(yl);
                    if (xAngle != yAngle) return xAngle.CompareTo(yAngle);
                }
                // Reached when the colors match and either the transforms are equal or their
                // angles are equal.
                return 0;
            }
            #endregion

            #region WideHatchBrush
            if (x is WideHatchBrush)
            {
                var xwh = (WideHatchBrush) x;
                var ywh = (WideHatchBrush) y;
                // Wide hatch brushes are ordered by foreground color, color count, each color in
                // turn, style and finally hatch width.
                int res = CmpColor(xwh.ForegroundColor, ywh.ForegroundColor);
                if (res != 0) return res;
                List<Color> xColors = xwh.Colors;
                List<Color> yColors = ywh.Colors;
                res = xColors.Count.CompareTo(yColors.Count);
                if (res != 0) return res;
                for (int i = 0; i < xColors.Count; i++)
                {
                    res = CmpColor(xColors[i], yColors[i]);
                    if (res != 0) return res;
                }
                res = xwh.Style.CompareTo(ywh.Style);
                if (res != 0) return res;
                res = xwh.HatchWidth.CompareTo(ywh.HatchWidth);
                return res;
            }
            #endregion

            #region RadialGradientBrush
            if (x is RadialGradientBrush)
            {
                var xrg = (RadialGradientBrush) x;
                var yrg = (RadialGradientBrush) y;
                Color[] xColors = xrg.Colors;
                Color[] yColors = yrg.Colors;
                // Radial gradients are ordered by color count and each color, then the rectangle
                // (only with output-dependent settings), then wrap mode and finally flow
                // direction.
                int res = xColors.Length.CompareTo(yColors.Length);
                if (res != 0) return res;
                for (int i = 0; i < xColors.Length; i++)
                {
                    res = CmpColor(xColors[i], yColors[i]);
                    if (res != 0) return res;
                }
                if (RespectOutputDependentSettings && !Equals(xrg.Rectangle, yrg.Rectangle))
                    return CmpRectangle(xrg.Rectangle, yrg.Rectangle);

                res = xrg.WrapMode.CompareTo(yrg.WrapMode);
                if (res != 0) return res;
                res = xrg.FlowDirection.CompareTo(yrg.FlowDirection);
                return res;
            }
            #endregion

            #region TextureBrushEx
            if (x is TextureBrushEx)
            {
                var xtex = (TextureBrushEx) x;
                var ytex = (TextureBrushEx) y;
                IImage xImage = xtex.Image;
                IImage yImage = ytex.Image;
                // A texture brush without an image sorts before one with an image, and two
                // image-less brushes are equal regardless of their other settings.
                if (xImage == null && yImage == null) return 0;
                if (xImage == null) return -1;
                if (yImage == null) return 1;
                if (xImage.Width != yImage.Width) return xImage.Width.CompareTo(yImage.Width);
                if (xImage.Height != yImage.Height) return xImage.Height.CompareTo(yImage.Height);
                if (xtex.WrapMode != ytex.WrapMode) return ((int) xtex.WrapMode).CompareTo((int) ytex.WrapMode);
                if (xtex.Transparency != ytex.Transparency) return xtex.Transparency.CompareTo(ytex.Transparency);
                if (RespectOutputDependentSettings && !Equals(xtex.Transform, ytex.Transform))
                    return CmpMatrix(xtex.Transform, ytex.Transform);

                // The representative color is computed lazily and written back onto the brush. A
                // comparison can therefore modify both arguments, and later comparisons and hashes
                // reuse the stored value.
                if (!xtex.IsRepresentativeColorValid)
                    xtex.RepresentativeColor =
                        Internal.TextureBrushExExtensions.CalcRepresentativeColor(xtex.Image as IBitmap);
                if (!ytex.IsRepresentativeColorValid)
                    ytex.RepresentativeColor =
                        Internal.TextureBrushExExtensions.CalcRepresentativeColor(ytex.Image as IBitmap);

                int res = CmpColor(xtex.RepresentativeColor, ytex.RepresentativeColor);
                if (res != 0) return res;

                // The image hash is the last tie-breaker after size, wrap mode, transparency, the
                // optional transform and the representative color.
                if (xtex.ImageHash != ytex.ImageHash) return xtex.ImageHash.CompareTo(ytex.ImageHash);
                return 0;
            }
            #endregion
            // Any brush type not handled above throws, even when both arguments are of that type.
            throw new Exception("Not implemented Brush-Type");
        }

        /// <summary>
        /// Compares raw ARGB integers with no HSB ordering, so the result only reflects the packed
        /// color value.
        /// </summary>
        private static int CmpColorRgb(Color c1, Color c2)
        {
            return c1.ToArgb().CompareTo(c2.ToArgb());
        }

        /// <summary>
        /// Two brushes are equal exactly when InternalCompare returns 0, which includes the case
        /// where both are null.
        /// </summary>
        public bool Equals(Brush x, Brush y)
        {
            // a comparison with deep color nuances is important for image texture mapping,
            // because that usally images containts color variations
            return InternalCompare(x, y, CmpColorRgb) == 0;
        }

        /// <summary>
        /// Each branch XORs the fields of one brush type. A null or unsupported brush matches no
        /// branch and reaches the throw at the end.
        /// </summary>
        public int GetHashCode(Brush x)
        {
            // according C#6.0 Standard the result can be different for the same key over a program run!
            //  http://channel9.msdn.com/Events/BUILD/BUILD2011/TOOL-802T

            if (x is SolidBrush)
            {
                var xsb = (SolidBrush)x;
                // XORing in the type-name hash helps separate brushes of different types that
                // happen to share the same color.
                return xsb.Color.GetHashCode() ^ "SolidBrush".GetHashCode();
            }

            if (x is HatchBrush)
            {
                var xb = (HatchBrush)x;
                int hashCode = xb.HatchStyle.GetHashCode();
                hashCode ^= xb.ForegroundColor.GetHashCode();
                hashCode ^= xb.BackgroundColor.GetHashCode();
                hashCode ^= "HatchBrush".GetHashCode();
                return hashCode;
            }

            if (x is LinearGradientBrush)
            {
                var xb = (LinearGradientBrush)x;
                int hashCode = xb.LinearColors.Length.GetHashCode();
                if (xb.LinearColors.Length != 0) return hashCode;
                for (int i = 0; i < xb.LinearColors.Length; i++)
                {
                    hashCode ^= xb.LinearColors[i].GetHashCode();
                }
                if (xb.Transform != null)
                {
                    hashCode ^= xb.Transform.GetHashCode();
                }
                hashCode ^= "LinearGradientBrush".GetHashCode();
                return hashCode;
            }

            if (x is WideHatchBrush)
            {
                var xb = (WideHatchBrush)x;
                int hashCode = xb.ForegroundColor.GetHashCode();
                List<Color> colors = xb.Colors;
                hashCode ^= colors.Count.GetHashCode();
                for (int i = 0; i < colors.Count; i++)
                {
                    hashCode ^= colors[i].GetHashCode();
                }
                hashCode ^= xb.Style.GetHashCode();
                hashCode ^= xb.HatchWidth.GetHashCode();
                return hashCode;
            }

            if (x is RadialGradientBrush)
            {
                var xb = (RadialGradientBrush)x;
                Color[] xColors = xb.Colors;
                int hashCode = xColors.Length.GetHashCode();
                for (int i = 0; i < xColors.Length; i++)
                {
                    hashCode ^= xColors[i].GetHashCode();
                }
                hashCode ^= xb.WrapMode.GetHashCode();
                hashCode ^= xb.FlowDirection.GetHashCode();
                return hashCode;

            }

            if (x is TextureBrushEx)
            {
                var xb = (TextureBrushEx)x;
                IImage xImage = xb.Image;
                // A texture brush without an image hashes to 0, which is consistent with Compare
                // treating two image-less brushes as equal.
                if (xImage == null) return 0;
                int hashCode = xb.WrapMode.GetHashCode();
                hashCode ^= xb.Transparency.GetHashCode();
                // Uses the same lazy computation and caching of the representative color as
                // Compare, so hashing may also modify the brush.
                if (!xb.IsRepresentativeColorValid)
                    xb.RepresentativeColor = Internal.TextureBrushExExtensions.CalcRepresentativeColor(xb.Image as IBitmap);
                hashCode ^= xb.RepresentativeColor.GetHashCode();
                if (xImage != null)
                {
                    hashCode ^= xImage.Width.GetHashCode();
                    hashCode ^= xImage.Height.GetHashCode();
                    hashCode ^= xb.Transparency.GetHashCode();
                    hashCode ^= xb.ImageHash;
                }
                return hashCode;
            }
            // A null brush or a brush type not handled above throws.
            throw new Exception("Not implemented Brush-Type");
        }
    }
}
