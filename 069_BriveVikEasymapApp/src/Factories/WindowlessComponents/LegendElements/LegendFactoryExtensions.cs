/*
 * Applies application-wide legend defaults to a HeaderedGrid, or copies a template grid's settings
 * onto it. Both methods wrap the changes in BeginInit/EndInit and always call Rebuild in finally,
 * so the grid is rebuilt even if an assignment throws. Fonts and pens come from GlobalSettings in
 * points and are converted to layout coordinates.
 */
using System;
using System.Linq.Expressions;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements
{
    /// <summary>
    /// HeaderedGridExtensions.
    /// </summary>
    public static class LegendFactoryExtensions
    {
        public static void InitWithAppDefaults(this HeaderedGrid legende, string headerText)
        {
            legende.BeginInit();
            try
            {
                var font = GlobalSettings.Current.DefaultLegendFont;
                // The fonts and inner borders are converted relative to the legend itself. Shadow
                // and border are converted relative to its Parent.
                font = LayoutMetricHelper.GetPointFontInCoords(font, legende);
                legende.Font = font;

                font = GlobalSettings.Current.DefaultLegendHeaderFont;
                font = LayoutMetricHelper.GetPointFontInCoords(font, legende);
                legende.FontHeader = font;

                legende.Header = headerText;

                // When automatic inner borders are on, the existing inner borders stay untouched.
                if (!legende.UseAutomaticInnerBorders)
                {
                    var pen = GlobalSettings.Current.DefaultPen;
                    pen = LayoutMetricHelper.GetPointPenInCoords(pen, legende);
                    legende.InnerBorders = pen;
                }

                var penShadow = GlobalSettings.Current.DefaultShadowPen;
                penShadow = LayoutMetricHelper.GetPointPenInCoords(penShadow, legende.Parent);
                legende.Shadow = penShadow;

                var penBox = GlobalSettings.Current.DefaultPen;
                penBox = LayoutMetricHelper.GetPointPenInCoords(penBox, legende.Parent);
                legende.Border = penBox;
            }
            finally
            {
                legende.EndInit();
                legende.Rebuild();
            }
        }

        /// <summary>
        /// Copy headerlegend settings.
        /// </summary>
        public static bool CopyHeaderedGridSettings(HeaderedGrid legende, HeaderedGrid vorlage, bool copyFonts, bool copyBorder)
        {
            // A null target throws. A null template only returns false and leaves the target
            // unchanged, without Init or Rebuild.
            if (legende == null)
                throw new ArgumentNullException(nameof(legende));
            if (vorlage == null)
                return false;

            legende.BeginInit();
            try
            {
                // Header, sort order and blocks are always copied. LegendCopyFactory passes false
                // for both flags, so it copies only these fields and possibly the inner borders.
                legende.Header = vorlage.Header;
                legende.SortOrder = vorlage.SortOrder;
                legende.Blocks = vorlage.Blocks;

                if (copyFonts)
                {
                    legende.Font = vorlage.Font;
                    legende.FontHeader = vorlage.FontHeader;
                }

                // Inner borders are copied only when both grids draw them manually. The pens are
                // cloned, and a null template pen stays null.
                if (!legende.UseAutomaticInnerBorders && !vorlage.UseAutomaticInnerBorders)
                    legende.InnerBorders = vorlage.InnerBorders?.CloneTyped();

                if (copyBorder)
                {
                    legende.Shadow = vorlage.Shadow?.CloneTyped();
                    legende.Border = vorlage.Border?.CloneTyped();
                }
            }
            finally
            {
                legende.EndInit();
                legende.Rebuild();
            }

            return true;
        }
    }
}
