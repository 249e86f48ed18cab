using System.Windows.Forms;

namespace BriveVik.Easymap.Aggregation.MouseModes
{
    /// <summary>
    /// Cursor der Zuordnungsmodi, wenn keine Bitmap-Cursor erzeugt werden können (ohne eigene
    /// Cursordatei: der Standardpfeil).
    /// </summary>
    internal static class EMAggregationCursors
    {
        public static Cursor CursorZuordnungModus
        {
            get { return Cursors.Arrow; }
        }
    }
}
