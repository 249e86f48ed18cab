using System;
using System.Runtime.InteropServices;

namespace BriveVik.BrinoVik
{
    /// <summary>
    /// Fasst alle Vorlagen der einzelnen Ebenen zusammen
    /// </summary>
    public unsafe partial class MGeoTemplate : IDisposable
    {
        /// <summary>
        /// Verhindert, dass die Ressourcen mehrfach freigegeben werden
        /// </summary>
        private object m_disposeLock;
        /// <summary>
        /// Pointer auf das CGeoTemplate, das gewrapped wird
        /// </summary>
        private CGeoTemplate* m_pTemplate;
        /// <summary>
        /// Wird im Dispose das eingekapselte CGeoTemplate auch geschlossen werden?
        /// </summary>
        private Boolean m_bCloseAndDeleteOnDispose;
        /// <summary>
        /// Vom MGeoTemplate wird eine existierende Geographie verwendet.
        /// </summary>
        protected MGeographie m_pMgdGeo;

        /// <summary>
        /// Leer, da das nicht verwendet wird
        /// </summary>
        protected void CheckUnmanaged()
        {
        }

        /// <summary>
        /// Klinkt sich in Dispose ein
        /// </summary>
        protected virtual void OnDispose()
        {
            // The native template is closed only when this wrapper owns it, as set in SetTemplate.
            if (m_bCloseAndDeleteOnDispose)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Setzt das Objekt, dessen Eigentümer dieses Objekt wird, unter anderem wird das im
        /// Dispose zerstört.
        /// </summary>
        /// <param name="pTemplate"></param>
        /// <param name="bCloseAndDeleteOnDispose"></param>
        protected unsafe void SetTemplate(CGeoTemplate* pTemplate, [MarshalAs(UnmanagedType.U1)]bool bCloseAndDeleteOnDispose)
        {
            // Before a new template is taken over, an owned old template is closed so that it is
            // not left behind.
            if (m_pTemplate != null)
            {
                if (this.m_bCloseAndDeleteOnDispose)
                {
                    this.Close();
                }
            }
            m_pTemplate = pTemplate;
            m_bCloseAndDeleteOnDispose = bCloseAndDeleteOnDispose;
        }
        /// <summary>
        /// Konstruktor dieser Klasse
        /// </summary>
        /// <param name="pMngGeo">von welcher Geographie-Instanz die Vorlage verwendet wird</param>
        public unsafe MGeoTemplate(MGeographie pMngGeo, [MarshalAs(UnmanagedType.U1)]bool initWithStandardTemplate)
        {
            m_pTemplate = null;
            if (initWithStandardTemplate)
            {
                // The geography's standard template is wrapped; pMngGeo must not be null, or the
                // access throws before Init runs.
                Init(pMngGeo.GetCGeographie()->GetStandardTemplate(), pMngGeo);
            }
            else
            {
                // Binds only to the geography; the template pointer stays null until SetTemplate
                // is called.
                InitGeoOnly(pMngGeo);
            }
        }

        /// <summary>
        /// Konstruktor dieser Klasse
        /// </summary>
        /// <param name="pMngGeo">von welcher Geographie-Instanz die Vorlage verwendet wird</param>
        public unsafe MGeoTemplate(MGeographie pMngGeo)
        {
            m_pTemplate = null;
            Init(pMngGeo.GetCGeographie()->GetStandardTemplate(), pMngGeo);
            System.GC.KeepAlive(this);
        }

        private void __Dispose(Boolean disposeManagedObjectsToo)
        {
            // The disposeManagedObjectsToo flag is not passed on; both dispose paths end in the
            // same locked OnDispose.
            _Dispose(true);
        }

        private void _Dispose(Boolean disposeManagedObjectsToo)
        {
            // Sichergehen, dass es nicht mehrfach aufgerufen wird von verschiedenen threads
            lock (m_disposeLock)
            {
                OnDispose();
            }
        }

        /// <summary>
        /// Gibt das innere CGeoTemplate-Objekt zurück, liefert nullptr im Falle dass bereits geschlossen wurde.
        /// </summary>
        /// <returns></returns>
        public unsafe CGeoTemplate* GetCGeoTemplate([MarshalAs(UnmanagedType.U1)]bool exceptionIfInvalid)
        {
            // Works on a local copy, so unlike MGeoTemplateEbene the field itself is not cleared
            // when the geography is closed.
            CGeoTemplate* pTemplate = m_pTemplate;
            if (m_pMgdGeo == null || m_pMgdGeo.IsClosed())
            {
                pTemplate = null;
            }
            if (pTemplate == null && exceptionIfInvalid)
            {
                throw new ObjectDisposedException("MGeoTemplate");
            }
            // A pointer that is present but unknown to the engine always throws, whatever the
            // value of exceptionIfInvalid.
            if (pTemplate != null && Impl.MelraniaIsValidGeoTemplate(pTemplate) == 0)
            {
                throw new MMelraniaInvalidUnmanagedObjectException("MGeoTemplate");
            }
            System.GC.KeepAlive(this);
            return pTemplate;
        }
        public unsafe CGeoTemplate* GetCGeoTemplate()
        {
            return GetCGeoTemplate(true);
        }

        /// <summary>
        /// Gibt das MGeographie zurück, für das diese Instanz gültig ist
        /// </summary>
        /// <returns></returns>
        public MGeographie GetMyGeo()
        {
            return m_pMgdGeo;
        }

        /// <summary>
        /// Gibt die Vorlage frei.
        /// </summary>
        /// <param name="disposeManagedObjectsToo"></param>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposeManagedObjectsToo)
        {
            if (disposeManagedObjectsToo)
            {
                __Dispose(true);
            }
            else
            {
                _Dispose(false);
            }
        }

        /// <summary>
        /// Gibt die Vorlage frei.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
    }
}
