namespace System.Windows.Forms
{
    /// <summary>
    /// Helpers the tool strips use to size themselves for the screen resolution.
    /// </summary>
    public static class ToolstripExtensions
    {
        /// <summary>
        /// Scales each side by its factor, rounded to whole pixels (e.g. an image scaling size by
        /// the DPI factor: 24x24 at 1.5 gives 36x36).
        /// </summary>
        public static System.Drawing.Size Scale(this System.Drawing.Size size, System.Drawing.SizeF factor)
        {
            return new System.Drawing.Size((int)Math.Round(size.Width * factor.Width), (int)Math.Round(size.Height * factor.Height));
        }
    }
}
