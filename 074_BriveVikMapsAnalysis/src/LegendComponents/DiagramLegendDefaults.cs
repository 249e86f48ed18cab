/*
 * Holds shared default brushes for diagram legends; any setter replaces the brush seen by every
 * later reader. The static constructor calls Initialize once, after the field initializers have
 * built both brushes.
 */
using BriveVik.Common.Graphics;


namespace BriveVik.Maps.Analysis.LegendComponents
{
    public static class DiagramLegendDefaults
    {
        static DiagramLegendDefaults()
        {
            AssemblyGlobalProperties.Initialize();
        }

        /// <summary>
        /// The 90-degree angle gives a vertical gradient from Gray to DarkGray over a 100-pixel
        /// square, which repeats beyond that square.
        /// </summary>
        private static Drawing.Brush m_DefaultNeutralBrush = new Drawing.Drawing2D.LinearGradientBrush(
           new Drawing.Rectangle(0, 0, 100, 100), Drawing.Color.Gray, Drawing.Color.DarkGray, 90.0F);
        public static Drawing.Brush DefaultNeutralBrush
        {
            get { return m_DefaultNeutralBrush; }
            set { m_DefaultNeutralBrush = value; }
        }

        /// <summary>
        /// An alpha of 128 out of 255 makes this fill about half transparent.
        /// </summary>
        private static Drawing.Brush m_DefaultBostonGridMatrixFillNeutralBrush
            = new Drawing.SolidBrush(Drawing.Color.FromArgb(128, Drawing.Color.LightGray));
        public static Drawing.Brush DefaultBostonGridMatrixFillNeutralBrush
        {
            get { return m_DefaultBostonGridMatrixFillNeutralBrush; }
            set { m_DefaultBostonGridMatrixFillNeutralBrush = value; }
        }
    }
}
