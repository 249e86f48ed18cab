/*
 * Lazily creates one measurement graphics object, from the given control or from the desktop when
 * none was given, and caches it until it is released. GetMeasurementGraphics hands out the cached
 * instance. ReleaseMeasurementGraphics disposes it and clears the cache. Dispose releases whatever
 * is still cached.
 */
using System.Windows.Forms;

using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Maps.Providers.BasicImplementations {
    public class SimpleGraphicsMeasurementProvider : IGraphicsMeasurementProvider, System.IDisposable {
        Control m_c;
        IGraphics m_g;

        public SimpleGraphicsMeasurementProvider() {
            this.m_c = null;
            this.DefaultToleranz = 0;
        }

        public SimpleGraphicsMeasurementProvider(Control c) {
            this.m_c = c;
            this.DefaultToleranz = 0;
        }

        /// <summary>
        /// Repeated calls return the same instance until it is released, so callers share one
        /// graphics object rather than each getting their own.
        /// </summary>
        public IGraphics GetMeasurementGraphics() {
            if (this.m_g != null) {
                return this.m_g;
            }

            if (this.m_c != null) {
                this.m_g = this.m_c.CreateGraphics().FromGDI();
            } else {
                this.m_g = Desktop.GetGraphics();
            }
            return this.m_g;
        }

        public void ReleaseMeasurementGraphics(IGraphics g) {
            // Releasing when nothing is cached does nothing, so Dispose after an explicit release,
            // or a second Dispose, is harmless.
            if (this.m_g == null) {
                return;
            }
            if (g != this.m_g) {
                throw new System.ArgumentException("g entspricht nicht dem zuvor gelieferten Graphics-Objekt", nameof(g));
            }

            this.m_g.Dispose();
            this.m_g = null;
        }

        public float DefaultToleranz {
            get;
            set;
        }

        #region IDisposable Members

        public void Dispose() {
            // Passes the cached instance itself, so the identity check in
            // ReleaseMeasurementGraphics always passes here.
            this.ReleaseMeasurementGraphics(this.m_g);
        }

        #endregion
    }
}
