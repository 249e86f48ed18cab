namespace BriveVik.Common.Controls.TypeEditors.Controls
{
    /// <summary>
    /// Conversion of the library line cap to the System.Drawing one (same values).
    /// </summary>
    internal static class LineCapExtensions
    {
        public static System.Drawing.Drawing2D.LineCap ToGDI(this BriveVik.Drawing.Drawing2D.LineCap lc)
        {
            return (System.Drawing.Drawing2D.LineCap)lc;
        }
    }
}
