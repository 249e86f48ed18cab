using System;

namespace BriveVik.Drawing.Winforms
{
    /// <summary>
    /// Converts design-unit metrics to the font's own unit, as IFontMetrics promises.
    /// </summary>
    internal class WFFontMetrics : IFontMetrics
    {
        internal WFFontMetrics(System.Drawing.Font font)
        {
            if (font is null)
            {
                throw new ArgumentNullException("font");
            }

            Font = font;
        }
        public void Dispose()
        {
        }
        public System.Drawing.Font Font { get; private set; }
        private float ToWorldCoords(int n)
        {
            // Scales design units by font size over em height; for example 1638 units with a
            // 20-unit size and 2048 em height gives about 16.
            var wc = n * Font.Size / Font.FontFamily.GetEmHeight(Font.Style);
            return wc;
        }
        public float Ascent { get { return ToWorldCoords(Font.FontFamily.GetCellAscent(Font.Style)); } }
        public float Descent { get { return ToWorldCoords(Font.FontFamily.GetCellDescent(Font.Style)); } }
        public float LineSpacing { get { return ToWorldCoords(Font.FontFamily.GetLineSpacing(Font.Style)); } }
        /// <summary>
        /// Returned unscaled, in design units, unlike the other metrics.
        /// </summary>
        public float EmHeight { get { return Font.FontFamily.GetEmHeight(Font.Style); } }
    }
}
