using BriveVik.Drawing;

namespace BriveVik.WindowlessComponents
{
    internal static class GraphicsHdcExtensions
    {
        /// <summary>
        /// Schließt die Ausgabe in den Gerätekontext ab (z.B. eines Metafiles): ausstehende
        /// Zeichenbefehle werden geschrieben, ein gehaltener Gerätekontext wird freigegeben.
        /// </summary>
        public static void DisposeHdc(this IGraphics g)
        {
            g.Flush();
            (g as IGdiDeviceContext)?.Release();
        }
    }
}
