using System;
using System.Runtime.InteropServices;
using BriveVik.GDI;
using System.ComponentModel.Design;

namespace BriveVik.BrinoVik
{
    /// <summary>
    /// Objekt für eine Freifigur in einer MGeoFreeEbene-Instanz
    /// 
    /// Das für das Objekt benötigte unmanaged Objekt wird automatisch unter get Name() angelegt.
    /// </summary>
    public unsafe partial class MGeoFreeObject : ICloneable, IDisposable
    {
        /// <summary>
        /// Zeiger auf das versteckte CGeoFreeObject-Objekt
        /// </summary>
        protected CGeoFreeObject *m_pFreeObject;
        /// <summary>
        /// Wenn true, so wird dafür gesorgt, dass im Destruktor das unmanaged Objekt gelöscht wird.
        /// </summary>
        protected Boolean m_bDeleteFreeObjectInDispose;

        /// <summary>
        /// Wirft eine Exception, wenn das CGeoFreeObject inner nullptr ist.
        /// </summary>
        protected void CheckUnmanaged()
        {
            // Only checks for null; a pointer the native side has already freed is not detected.
            if (m_pFreeObject == null)
            {
                throw new Exception("Zugriff auf ein ungültiges MGeoFreeObject-Objekt (inneres Objekt ist null)");
            }
        }

        /// <summary>
        /// Gibt an, ob diese Instanz bei Dispose auch das im Objekt enthaltene 
        /// unmanaged Objekt zerstören muss. Keine sehr schöne Lösung, 
        /// aber verhindert, dass ein Objekt mit doppeltem Content
        /// gepflegt werden muss.
        /// </summary>
        internal Boolean OwnsUnmanagedObject
        {
            get
            {
                // Reports whether Dispose is responsible for the native object; the constructor
                // always starts with false.
                return m_bDeleteFreeObjectInDispose;
            }
            set
            {
                // Set it to true only when no other owner deletes the native object, otherwise it
                // may be deleted twice.
                m_bDeleteFreeObjectInDispose = value;
            }
        }
        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="pFO">das unmanaged Freieobjekt</param>
        public MGeoFreeObject(CGeoFreeObject *pFO)
        {
            // Every wrapper needs a native object; null is rejected right away.
            if (pFO == null)
            {
                throw new ArgumentNullException("pFO");
            }
            m_pFreeObject = pFO;
            // By default the caller or the layer stays the owner of the native object.
            m_bDeleteFreeObjectInDispose = false;
        }
        private void __Dispose(Boolean disposeManagedObjectsToo)
        {
            // Both dispose paths end in the same _Dispose, whatever flag is passed in.
            _Dispose(true);
        }

        /// <summary>
        /// Gibt den Zeiger auf das unmanaged CGeoFreeObject zurück.
        /// </summary>
        /// <returns></returns>
        public CGeoFreeObject *GetCPointer()
        {
            // Returned without any check; after Dispose or on an invalid object this may be null
            // or stale.
            return m_pFreeObject;
        }

        /// <summary>
        /// Gibt das Objekt frei.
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
        /// Gibt das Objekt frei.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
    }
}
