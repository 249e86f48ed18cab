using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BriveVik.BrinoVik
{
    /// <summary>
    /// Geographie, die auf einer DIK basiert
    /// </summary>
    public partial class MDikBasedGeographie : MGeographie
    {
        /// <summary>
        /// LockBytes des geöffneten Speichers
        /// </summary>
        protected unsafe ILockBytes* m_pLockBytes;
        /// <summary>
        /// Geöffneter Storage
        /// </summary>
        protected unsafe IStorage* m_pStorage;
        /// <summary>
        /// Kennung dieser Instanz
        /// </summary>
        protected Guid m_guid;
        /// <summary>
        /// Kommagetrennte Liste der flächigen Ebenen
        /// </summary>
        protected String m_flaechigeLayerList;
        /// <summary>
        /// Kommagetrennte Liste der Ebenen, bei denen inkonsistente Schlüssel erlaubt sind
        /// </summary>
        protected String m_layersWithInconsistantKeysAllowedList;

        /// <summary>
        /// Suchpfade
        /// </summary>
        protected static List<String> m_searchPaths = new List<String>();
        /// <summary>
        /// Funktion, mit der nach dem Geo-Pfad gefragt wird
        /// </summary>
        protected static GetGeoPathDelegate m_getAskGeoPathFunc = null;

        /// <summary>
        /// Legt das unmanaged Geographie-Objekt an.
        /// </summary>
        /// <returns></returns>
        protected override unsafe CGeographie* CreateCGeography()
        {
            // The base class calls this to create the native geography, which for this class is
            // the extended variant.
            return (CGeographie*)Impl.NewCGeographieExt();
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public unsafe MDikBasedGeographie()
        {
            m_pLockBytes = null;
            m_pStorage = null;
            // Default layer lists are comma-separated layer numbers; a caller can replace them
            // through the properties before use.
            m_flaechigeLayerList = "0,9103,9400";
            m_layersWithInconsistantKeysAllowedList = "9103,9104";
            // Each instance gets a new Guid, so two geographies never share an identity.
            m_guid = Guid.NewGuid();
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Suchpfade
        /// </summary>
        public static List<String> SearchPaths
        {
            // A static list shared by all instances and threads; changes affect every geography.
            get {
                return m_searchPaths;
            }
        }

        /// <summary>
        /// Funktion, mit der nach dem Geo-Pfad gefragt wird
        /// </summary>
        public static GetGeoPathDelegate AskGeoPathFunc
        {
            get {
                return m_getAskGeoPathFunc;
            }
            // Static as well, so the last value set applies to all instances.
            set {
                m_getAskGeoPathFunc = value;
            }
        }

        /// <summary>
        /// Kommagetrennte Liste der flächigen Ebenen
        /// </summary>
        public String FlaechigeLayerList
        {
            get {
                return m_flaechigeLayerList;
            }
            set {
                m_flaechigeLayerList = value;
            }
        }

        /// <summary>
        /// Kommagetrennte Liste der Ebenen, bei denen inkonsistente Schlüssel erlaubt sind
        /// </summary>
        public String LayersWithInconsistantKeysAllowedList
        {
            get {
                return m_layersWithInconsistantKeysAllowedList;
            }
            set {
                m_layersWithInconsistantKeysAllowedList = value;
            }
        }

        /// <summary>
        /// Adds nothing to the base dispose; m_pLockBytes and m_pStorage are not released here.
        /// </summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposeManagedObjectsToo)
        {
            base.Dispose(disposeManagedObjectsToo);
        }
    }
}
