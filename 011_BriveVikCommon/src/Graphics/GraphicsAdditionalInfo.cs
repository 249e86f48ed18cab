/*
 * Keeps printer settings per graphics object in one process-wide dictionary keyed by that object's
 * hash code. A later call with the same graphics object can then look up the settings stored for
 * it.
 */
using System.Collections.Generic;

using BriveVik.Drawing;
using PrinterSettings = System.Drawing.Printing.PrinterSettings;

namespace BriveVik.Common.Graphics
{
	public class GraphicsAdditionalInfo
	{
		static GraphicsAdditionalInfo s_instance = new GraphicsAdditionalInfo();

		public static GraphicsAdditionalInfo Instance
		{
			get { return s_instance; }
		}

		Dictionary<int, PrinterSettings> m_psInfos = new Dictionary<int, PrinterSettings>();

		#region Public API
		public void SetDeviceInfo(IGraphics g, PrinterSettings ps)
		{
			if (g == null) return;
			int i_hashCode = g.GetHashCode();
			// Overwrites any earlier entry with the same hash code; a null graphics is ignored.
			m_psInfos[i_hashCode] = ps;
		}

		public bool RemoveDeviceInfo(IGraphics g, PrinterSettings ps)
		{
			if (g == null) return false;
			int i_hashCode = g.GetHashCode();
			return m_psInfos.Remove(i_hashCode);
		}


		public bool GetDeviceInfo(IGraphics g, out PrinterSettings ps)
		{
			ps = null;
			if (g == null) return false;
			int i_hashCode = g.GetHashCode();
			// Returns false with ps null when the graphics is null or no entry exists for it.
			return m_psInfos.TryGetValue(i_hashCode, out ps);
		}
		#endregion//Public API
	}
}
