using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.WindowlessComponents;
using System;

namespace BriveVik.Maps.Analysis.Layers.PendingUpdateSyncSupport
{
    /// <summary>
    /// PendingUpdateSync kapselt die Zusammenarbeit von AnalyseLayer und Analyse
    /// hinsichtlich des AnalyseLayer.PreparingLayout-Ereignisses und der Analyse.UpdateDynamicklassifizierungPending-Ereignisses.
    /// PendingUpdateSync registriert für die Ereignisse und führt die Update-Vorgänge mithilfe der IUsePendingUpdateDynamicKlassifizierung-Schnittstelle bzw.
    /// eines LayoutPendingDelegate durch.
    /// </summary>
    /// <remarks>Um das Objekt im Designer bilden zu können, ist ein Standardkonstruktor erforderlich.</remarks>
    public class PendingUpdateSync : IDisposable
    {
        public delegate void SetLayoutPendingDelegate();

        private bool m_bHasPendingLayout;
        private SetLayoutPendingDelegate m_layoutPendingDelegate = null;
        private WindowlessComponent m_analyseLayer = null;
        private IAnalysis m_analyse = null;

        /// <summary>
        /// Standardkonstruktor.
        /// </summary>
        public PendingUpdateSync() { }

        public PendingUpdateSync(WindowlessComponent analyseLayer, SetLayoutPendingDelegate layoutPendingDelegate)
        {
            this.LayoutPendingDelegate = layoutPendingDelegate;
            this.AnalyseLayer = analyseLayer;
        }

        public void Dispose()
        {
            LayoutPendingDelegate = null;
            // Setting Analyse and AnalyseLayer to null unsubscribes from the pending event and
            // from the layer's layout event.
            Analyse = null;
            AnalyseLayer = null;
        }

        /// <summary>
        /// Funktion, die im AnalyseLayer aufgerufen wird, um einen LayoutPending-Zustand festzulegen.
        /// </summary>
        /// <remarks>
        /// Es muss eine Funktion sein, da AnalyseLayer.SetLayoutPending aus anderen Klassen nicht aufgerufen werden kann.
        /// </remarks>
        public SetLayoutPendingDelegate LayoutPendingDelegate
        {
            get { return m_layoutPendingDelegate; }
            set { m_layoutPendingDelegate = value; }
        }

        /// <summary>
        /// AnalyseLayer, an die PerformingLayout-Ereignis der PendingUpdate-Funktionalität gebunden werden soll.
        /// </summary>
        public WindowlessComponent AnalyseLayer
        {
            get { return m_analyseLayer; }
            set
            {
                // Detach before replacing the field, so the handler comes off the old layer and is
                // never added twice.
                DetachAnalyseLayer();
                m_analyseLayer = value;
                AttachAnalyseLayer();
            }
        }

        private void AttachAnalyseLayer()
        {
            if (AnalyseLayer != null)
            {
                AnalyseLayer.PerformingLayout += new EventHandler(AnalyseLayer_PerformingPendingLayout);
            }
        }

        private void DetachAnalyseLayer()
        {
            if (AnalyseLayer != null)
            {
                AnalyseLayer.PerformingLayout -= new EventHandler(AnalyseLayer_PerformingPendingLayout);
            }
        }

        /// <summary>
        /// Analyse, an die das UpdateDynamicklassifizierungPending-Ereignis der PendingUpdate-Funktionalität gebunden werden soll.
        /// </summary>
        public IAnalysis Analyse
        {
            get { return m_analyse; }
            set
            {
                DetachAnalyse();
                m_analyse = value;
                AttachAnalyse();
                // A pending flag belongs to the previous analysis, so it is cleared when a new one
                // is attached.
                m_bHasPendingLayout = false;
            }
        }

        private void AttachAnalyse()
        {
            IUsePendingUpdateDynamicKlassifizierung pduk = m_analyse as IUsePendingUpdateDynamicKlassifizierung;
            if (pduk != null)
            {
                pduk.UpdateDynamicKlassifizierungPending += new EventHandler(pduk_UpdateDynamicKlassifizierungPending);
            }
        }

        private void DetachAnalyse()
        {
            IUsePendingUpdateDynamicKlassifizierung pduk = m_analyse as IUsePendingUpdateDynamicKlassifizierung;
            if (pduk != null)
            {
                pduk.UpdateDynamicKlassifizierungPending -= new EventHandler(pduk_UpdateDynamicKlassifizierungPending);
            }
        }

        private void pduk_UpdateDynamicKlassifizierungPending(object sender, EventArgs e)
        {
            // An attached layer with no delegate cannot be marked for layout, so the pending
            // update would never run; this is treated as a setup error.
            if ((AnalyseLayer != null) && (LayoutPendingDelegate == null))
            {
                throw new Exception("Es wurde ein AnalyseLayer gesetzt, aber das LayoutPendingDelegate nicht gesetzt. Setzen Sie LayoutPendingDelegate=AnalyseLayer.SetLayoutPending. Dies muss separat erfolgen, da auf SetLayoutPending nicht zugegriffen werden kann.");
            }

            if (LayoutPendingDelegate != null) LayoutPendingDelegate();

            // Set after calling the delegate, so the next PerformingLayout on the layer runs the
            // deferred reclassification.
            m_bHasPendingLayout = true;
        }

        private void AnalyseLayer_PerformingPendingLayout(object sender, EventArgs e)
        {
            PerformPendingLayout();
        }

        /// <summary>
        /// Führt die Updateoperation der Analyse unter Verwendung von IUsePendingUpdateDynamicKlassifizierung durch.
        /// </summary>
        public void PerformPendingLayout()
        {
            PerformanceMonitor monitor = GetPerformanceMonitor();

            string monitorEntry = GetPerformanceMonitorEntry();

            IUsePendingUpdateDynamicKlassifizierung pduk = m_analyse as IUsePendingUpdateDynamicKlassifizierung;
            // Runs only when the current analysis actually reported a pending update; otherwise
            // layout passes do no reclassification work.
            if ((m_bHasPendingLayout) && (pduk != null))
            {
                monitor?.BeginAction(monitorEntry);

                pduk.ForcePendingUpdateDynamicKlassifizierung();

                monitor?.EndAction(monitorEntry);
            }

            // Always cleared, so each pending request is handled by at most one layout pass.
            m_bHasPendingLayout = false;
        }

        private PerformanceMonitor GetPerformanceMonitor()
        {
            // Null when the layer does not provide a monitor, in which case timing is skipped.
            return (AnalyseLayer as IPerformanceMonitorProperty)?.PerformanceMonitor;
        }

        private string GetPerformanceMonitorEntry()
        {
            // Without a layer there is no caption to name, so an empty entry is returned.
            if (AnalyseLayer == null) return string.Empty;

            return "Datenaktualisierung der Analyse " + ((LTComponent)AnalyseLayer).Caption;
        }
    }
}
