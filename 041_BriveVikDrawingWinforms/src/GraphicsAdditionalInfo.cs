/*
 * Process-wide map from a graphics object to the printer settings it draws for, reached through
 * the static Instance. Entries are keyed by the object's hash code rather than by the object
 * itself, and every method ignores a null graphics.
 */
using System.Collections.Generic;
using System.Drawing.Printing;

namespace BriveVik.Drawing.Winforms
{
    public class GraphicsAdditionalInfo
    {
        private Dictionary<int, PrinterSettings> m_psInfos = new Dictionary<int, PrinterSettings>();
        private static GraphicsAdditionalInfo s_instance = new GraphicsAdditionalInfo();

        public void SetDeviceInfo(IGraphics g, PrinterSettings ps)
        {
            if (g is null)
            {
                return;
            }

            int ghash = g.GetHashCode();
            m_psInfos[ghash] = ps;
        }

        public bool RemoveDeviceInfo(IGraphics g, PrinterSettings ps)
        {
            if (g is null)
            {
                return false;
            }

            int ghash = g.GetHashCode();
            // The ps argument is not used here; only the hash code of g decides which entry is
            // removed.
            return m_psInfos.Remove(ghash);
        }

        public bool GetDeviceInfo(IGraphics g, out PrinterSettings? ps)
        {
            ps = null;
            if (g is null)
            {
                return false;
            }

            int ghash = g.GetHashCode();
            return m_psInfos.TryGetValue(ghash, out ps);
        }

        public static GraphicsAdditionalInfo Instance => s_instance;
    }
}
