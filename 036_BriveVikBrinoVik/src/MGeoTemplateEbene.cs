using System;
using System.Runtime.InteropServices;
using BriveVik.GDI;
using BriveVik.Geometry;

namespace BriveVik.BrinoVik
{
    /// <summary>
    /// Mit MGeoTemplateEbene verwaltet man die Vorlage einer Ebene
    /// </summary>
    public unsafe partial class MGeoTemplateEbene : IDisposable
    {
        /// <summary>
        /// Die Vorlagenebene, die dieses Objekt verwaltet
        /// </summary>
        protected CGeoTemplateEbene* m_pTemplateEbene;
        /// <summary>
        /// dieses Objekt ist Eigentümer des CGeoTemplateEbene-Objektes in m_pTemplateEbene
        /// </summary>
        protected MGeoTemplate m_pMgdGeoTemplate;
        /// <summary>
        /// Gibt die zugrunde liegende CGeoTemplateEbene zurück.
        /// </summary>
        /// <param name="exceptionIfInvalid">wenn true, so wird bei nicht verfügbarem CGeoTemplateEbene
        /// ein Fehler geworfen.</param>
        /// <returns></returns>
        protected unsafe CGeoTemplateEbene* GetCGeoTemplateEbene([MarshalAs(UnmanagedType.U1)]bool exceptionIfInvalid)
        {
            // The layer template belongs to the template object; once that is closed, the pointer
            // is dropped for good.
            if (m_pMgdGeoTemplate == null || m_pMgdGeoTemplate.IsClosed())
            {
                m_pTemplateEbene = null;
            }
            if (m_pTemplateEbene == null && exceptionIfInvalid)
            {
                throw new ObjectDisposedException("MGeoTemplateEbene");
            }
            // Stale native pointers are found by the engine check and reported as an exception,
            // not as null.
            if (m_pTemplateEbene != null && Impl.MelraniaIsValidGeoTemplateEbene(m_pTemplateEbene) == 0)
            {
                throw new MMelraniaInvalidUnmanagedObjectException(typeof(MGeoTemplateEbene).Name);
            }
            System.GC.KeepAlive(this);
            return m_pTemplateEbene;
        }

        protected unsafe CGeoTemplateEbene* GetCGeoTemplateEbene()
        {
            return GetCGeoTemplateEbene(true);
        }

        /// <summary>
        /// Wirft eine ObjectDisposedException, wenn diese Instanz nicht mehr gültig ist.
        /// Leer, weil unbenutzt.
        /// </summary>
        protected virtual void CheckUnmanaged()
        {
        }

        /// <summary>
        /// Konstruktor für diese Klasse.
        /// </summary>
        public unsafe MGeoTemplateEbene()
        {
            // Leaves the object unbound; without Init, GetCGeoTemplateEbene(true) throws
            // ObjectDisposedException.
            m_pTemplateEbene = null;
        }

        /// <summary>
        /// Konstruktor für diese Klasse.
        /// </summary>
        /// <param name="pTemplateEbene">das Ebenen-Template, das diese Instanz verwendet</param>
        /// <param name="pMgdGeoTemplate">das GeoTemplate, von dem diese Instanz Eigentümer ist</param>
        internal unsafe MGeoTemplateEbene(CGeoTemplateEbene* pTemplateEbene, MGeoTemplate pMgdGeoTemplate)
        {
            Init(pTemplateEbene, pMgdGeoTemplate);
        }

        private unsafe void __Dispose(Boolean disposeManagedObjectsToo)
        {
            // Kein delete hier. Der Eigentümer von m_pTemplateEbene ist ein CGeoTemplate-Objekt, das sich
            // bei seinem Dispose darum kümmert.
            m_pTemplateEbene = null;
        }

        private unsafe void _Dispose(Boolean disposeManagedObjectsToo)
        {
            // The finalizer path does the same as the explicit one: drop the reference and delete
            // nothing.
            m_pTemplateEbene = null;
        }

        /// <summary>
        /// Gibt an, ob differentiell geschrieben wird.
        /// </summary>
        public static Boolean WriteDifferential
        {
            get {
                // A process-wide native flag; any nonzero value counts as true.
                return Impl.WriteDifferential != 0;
            }
            set {
                // Changing it affects every template in the process, not only this instance.
                Impl.WriteDifferential = value ? 1 : 0;
            }
        }

        /// <summary>
        /// Gibt den Verweis auf die Vorlagenebene frei.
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
        /// Gibt den Verweis auf die Vorlagenebene frei.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
    }
}
