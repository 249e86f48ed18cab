using BriveVik.Drawing;

namespace BriveVik.Common.Graphics.Text
{
    /// <summary>
    /// Scales the tab stops of a StringFormat in place and puts the original ones back; used
    /// where text is drawn in device space while the tab stops are in world units.
    /// </summary>
    public class TabStopScaling
    {
        private float m_firstTabOffset;
        private float[] m_tabStops;
        private bool m_scaled;

        public void ScaleTabStops(StringFormat sf, float scale)
        {
            if (sf == null)
                return;
            m_tabStops = sf.GetTabStops(out m_firstTabOffset);
            if (m_tabStops == null)
                return;
            float[] scaled = new float[m_tabStops.Length];
            for (int i = 0; i < scaled.Length; i++)
                scaled[i] = m_tabStops[i] * scale;
            sf.SetTabStops(m_firstTabOffset * scale, scaled);
            m_scaled = true;
        }

        public void Restore(StringFormat sf)
        {
            if (sf == null || !m_scaled)
                return;
            sf.SetTabStops(m_firstTabOffset, m_tabStops);
            m_scaled = false;
        }
    }
}
