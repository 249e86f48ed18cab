/*
 * Hands out one shared measurement graphics object, created on first request from the given
 * control or, without one, from Desktop.GetGraphics(), and returned again on later requests.
 * Releasing it disposes it and clears the cache, so the next request creates a new one; Dispose
 * performs that release.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using System;
using System.Windows.Forms;

namespace BriveVik.Maps.Providers.BasicImplementations
{
    public class SimpleGraphicsMeasurementProvider : IGraphicsMeasurementProvider, IDisposable
    {
        private readonly Control m_c;
        private IGraphics m_g;

        public SimpleGraphicsMeasurementProvider()
        {
            m_c = null;
            DefaultToleranz = 0;
        }

        public SimpleGraphicsMeasurementProvider(Control c)
        {
            m_c = c;
            DefaultToleranz = 0;
        }

        public IGraphics GetMeasurementGraphics()
        {
            if (m_g != null)
            {
                return m_g;
            }

            if (m_c != null)
            {
                m_g = m_c.CreateGraphics().FromGDI();
            }
            else
            {
                m_g = Desktop.GetGraphics();
            }

            return m_g;
        }

        public void ReleaseMeasurementGraphics(IGraphics g)
        {
            // With nothing cached this does nothing, so calling Dispose twice is harmless.
            if (m_g == null)
            {
                return;
            }
            // Only the cached instance may be released; any other object, including null while one
            // is cached, raises ArgumentException.
            if (g != m_g)
            {
                throw new ArgumentException("g entspricht nicht dem zuvor gelieferten Graphics-Objekt", "g");
            }
            m_g.Dispose();
            m_g = null;
        }

        public float DefaultToleranz { get; set; }

        public void Dispose()
        {
            ReleaseMeasurementGraphics(m_g);
        }
    }
}
