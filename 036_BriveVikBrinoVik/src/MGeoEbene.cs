using System;
using BriveVik.GDI;
using System.Runtime.InteropServices;
using System.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Geometry;

namespace BriveVik.BrinoVik
{
    /// <summary>
    /// Zusatzinfos, die neben dem AreaPolygon abgespeichert werden.
    /// </summary>
    public enum AreaPolygonErrors : uint
    {
        /// <summary>
        /// Each member takes its value from the matching EbeneInsertBlocks member, so a value read
        /// from the native engine can be cast straight to this enum without a lookup table.
        /// </summary>
        [Description("Alles ok")]
        NoErrors                    = (uint)EbeneInsertBlocks.NoErrors              ,
        [Description("Polygon falsch orientiert")]
        PolyDisclockwise                  = (uint)EbeneInsertBlocks.PolyDisclockwise        ,
        [Description("Polygon hat 'falsche' Koordinaten")]
        CoordsInconsistent           = (uint)EbeneInsertBlocks.CoordsInconsistent,
        [Description("Polygon hat überschüssige Punkte (=Abweichung der Fläche>0.5 Flächeneinheiten)")]
        PointsAdded			  = (uint)EbeneInsertBlocks.PointsAdded			  ,
        [Description("Polygon: Kritische Abweichung, Linien schneiden sich, nur das Außenpolygon gespeichert")]
        OnlyOuterPolygonPoints = (uint)EbeneInsertBlocks.OnlyOuterPolygonPoints,
        [Description("Polygon unvollständig")]
        Inconsistent = (uint)EbeneInsertBlocks.Inconsistent
    };

    /// <summary>
    /// Verwaltet eine einzelne MELRANIA-Ebene. Es kann direkt mit dem Inhalt gearbeitet werden, wie z.B. mit MelraniaGetAreaPenStyle, MelraniaNewAreaElement, ...<br/>
    /// Es kann z.B. nicht ein CGeoEbene-Objekt auf die gleiche Ebene verwendet werden, da die Datenbasis auf der MELRANIA-dll-Ebene nicht mehrfach vorhanden sein kann.
    /// </summary>
    public partial class MGeoEbene : IDisposable
    {
        /// <summary>
        /// Pointer auf die CGeoEbene
        /// </summary>
        protected unsafe CGeoEbene* m_pEbene;

        /// <summary>
        /// Die Ebene steckt in einer Geo-Instanz.
        /// </summary>
        protected MGeographie m_pMgdGeo;

        #region Utility functions

        /// <summary>
        /// Überprüft, ob das verwendete Objekt unmanaged ist. Wenn es das nicht ist, wird eine Exception geworfen.
        /// </summary>
        protected unsafe void CheckUnmanaged()
        {
            // Going through GetCGeoEbene(true) means a closed geography or a pointer the native
            // side no longer accepts ends up here as an exception, not as a later native call on a
            // stale pointer.
            if (GetCGeoEbene(true) == null)
            {
                throw new ObjectDisposedException("MGeoEbene");
            }
        }

        /// <summary>
        /// Wirft eine argumentexception, wenn kein Gebiet mit diesem Index vorhanden ist.
        /// </summary>
        /// <param name="dwAreaIndex"></param>
        protected unsafe void CheckAreaIndex(UInt32 dwAreaIndex)
        {
            CheckUnmanaged();
            // The index is unsigned and zero-based, so with 5 areas the indices 0 to 4 pass and 5
            // throws; when the layer holds no areas, every index throws.
            if(dwAreaIndex >= GetCGeoEbene(true)->GetAreaCount())
            {
                // The count is read again for the message; ValueType boxes both numbers so
                // string.Format can take them.
                ValueType v1 = GetCGeoEbene()->GetAreaCount(),
                    v2=dwAreaIndex;
                throw new ArgumentOutOfRangeException(string.Format("Gebiets-Index zu groß: {0}>={1}", v2, v1));
            }
            // Keeps this instance reachable until the native checks are done, so a finalizer
            // cannot clear the pointer in the middle of the call.
            System.GC.KeepAlive(this);
        }
        /// <summary>
        /// Wirft eine argumentexception, wenn keine Grenze mit diesem Index vorhanden ist.
        /// </summary>
        /// <param name="dwBorderIndex"></param>
        protected unsafe void CheckBorderIndex(UInt32 dwBorderIndex)
        {
            CheckUnmanaged();
            // Same rule as for areas: a zero-based index that must be below the border count of
            // the native layer.
            if (dwBorderIndex >= GetCGeoEbene(true)->GetBorderCount())
            {
                ValueType v1 = GetCGeoEbene()->GetBorderCount(),
                    v2 = dwBorderIndex;
                throw new ArgumentOutOfRangeException(string.Format("Grenz-Index zu groß: {0}>={1}", v2, v1));
            }
            System.GC.KeepAlive(this);
        }

        #endregion

        /// <summary>
        /// Konstruktor für diese Klasse.
        /// </summary>
        /// <param name="pEbene"></param>
        /// <param name="pMgdGeo"></param>
        [Description("Dieser Konstruktor ist dem mit CGeographie-Parameter vorzuziehen.")]
        internal unsafe MGeoEbene(CGeoEbene* pEbene, MGeographie pMgdGeo)
        {
            // Init rejects null for both arguments, so a constructed instance always starts with a
            // layer pointer and a geography.
            Init(pEbene, pMgdGeo);
        }

        /// <summary>
        /// Gibt die zugrunde liegende CGeoEbene zurück.
        /// </summary>
        /// <param name="exceptionIfInvalid">wenn true, so wird bei nicht verfügbarem CGeoEbene
        /// ein Fehler geworfen.</param>
        /// <returns></returns>
        internal unsafe CGeoEbene* GetCGeoEbene([MarshalAs(UnmanagedType.U1)]bool exceptionIfInvalid)
        {
            // When the owning geography is gone or closed, the layer pointer is cleared for good,
            // because the native layer lives inside that geography and would dangle.
            if (m_pMgdGeo == null || m_pMgdGeo.IsClosed())
            {
                m_pEbene = null;
            }
            // With exceptionIfInvalid false, a cleared pointer comes back as null instead of an
            // exception, so callers can probe for validity.
            if (m_pEbene == null && exceptionIfInvalid)
            {
                throw new ObjectDisposedException("MGeoEbene");
            }
            // A non-null pointer is still checked with the native engine; if the engine no longer
            // knows it, an exception is thrown even when exceptionIfInvalid is false.
            if (m_pEbene != null && Impl.MelraniaIsValidGeoEbene(m_pEbene) == 0)
            {
                throw new MMelraniaInvalidUnmanagedObjectException(typeof(MGeoEbene).Name);
            }
            System.GC.KeepAlive(this);
            return m_pEbene;
        }

        /// <summary>
        /// Shorthand that always throws when the layer is not available.
        /// </summary>
        internal unsafe CGeoEbene* GetCGeoEbene()
        {
            return GetCGeoEbene(true);
        }

        /// <summary>
        /// Initialisiert dieses Objekt.
        /// </summary>
        /// <param name="pEbene"></param>
        /// <param name="pMgdGeo"></param>
        private unsafe void Init(CGeoEbene* pEbene, MGeographie pMgdGeo)
        {
            if (pEbene == null)
            {
                throw new ArgumentNullException("pEbene");
            }
            if (pMgdGeo == null)
            {
                throw new ArgumentNullException("pMgdGeo");
            }
            m_pEbene = pEbene;
            m_pMgdGeo = pMgdGeo;
        }

        /// <summary>
        /// Only the references are dropped here; this class never deletes the native layer, because
        /// it belongs to the geography.
        /// </summary>
        private unsafe void __Dispose(bool disposeManagedObjectsToo)
        {
            m_pEbene = null;
            m_pMgdGeo = null;
        }

        private unsafe void _Dispose(bool disposeManagedObjectsToo)
        {
            m_pEbene = null;
            m_pMgdGeo = null;
        }

        /// <summary>
        /// Gibt die Verweise auf die Ebene und die Geographie frei.
        /// </summary>
        /// <param name="disposeManagedObjectsToo"></param>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposeManagedObjectsToo)
        {
            // Both branches only clear the two fields, so disposing twice or from either path does
            // the same thing.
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
        /// Gibt die Verweise auf die Ebene und die Geographie frei.
        /// </summary>
        public void Dispose()
        {
            // Clears the references first; after that GetCGeoEbene throws ObjectDisposedException.
            Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Gibt an, was standardmäßig als Eintrag in das PenStyle/BorderStyle gespeichert wird, wenn ein Gebiet gezeichnet wird.
        /// </summary>
        /// <param name="bFlaechig"></param>
        /// <param name="grenztyp"></param>
        /// <returns></returns>
        public static EbeneInsertBlocks GetDefaultInsertBlock([MarshalAs(UnmanagedType.U1)]bool bFlaechig, UInt16 grenztyp)
        {
            // The native result is narrowed to 16 bits before the cast, so only the low 16 bits
            // reach the enum.
            return (EbeneInsertBlocks)(UInt16)BriveVik.BrinoVik.Impl.GetDefaultInsertBlock(bFlaechig, grenztyp);
        }

        /// <summary>
        /// Gibt ein GeoTemplateEbene-Objekt für die deafult-Vorlage zurück.
        /// </summary>
        /// <returns></returns>
        public MGeoTemplateEbene GetMyStandardTemplateEbene()
        {
            // A disposed instance has no geography, so it returns null here instead of throwing.
            if (m_pMgdGeo == null)
            {
                return null;
            }
            MGeoTemplate tpl = m_pMgdGeo.GetStandardTemplate();
            if (tpl == null)
            {
                // A geography without a standard template is treated as a broken state, not as an
                // empty result.
                throw new InvalidOperationException("4819578936: MGeoEbene::GetMyStandardTemplateEbene: m_pMgdGeo->GetStandardTemplate==NULL");
            }
            System.GC.KeepAlive(this);
            return GetMyTemplateEbene(tpl);
        }

        /// <summary>
        /// Überprüft, welcher Freeobject-Text von einem gegebenen Punkt getroffen wird und füllt m_hitData mit den
        /// Infos über das getroffene Gebiet.
        /// </summary>
        /// <param name="e">Infos über den Punkt und die Treffengenauigkeit</param>
        /// <returns>enthält die gefundene Fläche</returns>
        public MHitResult FreeObjectHit(MGeoFreeobjectHitArgs e)
        {
            CheckUnmanaged();
            // Passing null as the second argument means no extra restriction on the hit test.
            return FreeObjectHit(e, (MAreaID)null);
        }
        /// <summary>
        /// gibt die Fehler des gegebenen Polygons zurück.
        /// </summary>
        /// <param name="dwAreaIndex">Index des Gebiets</param>
        /// <returns></returns>
        public unsafe AreaPolygonErrors GetAreaPolygonErrors(UInt32 dwAreaIndex)
        {
            CheckUnmanaged();
            // CheckAreaIndex already runs CheckUnmanaged, so an invalid object throws before the
            // index is compared.
            CheckAreaIndex( dwAreaIndex);
            UInt32 dw = GetCGeoEbene(true)->GetAreaPolygonErrors(dwAreaIndex);
            System.GC.KeepAlive(this);
            // The raw flags from the native layer are cast without any check; values outside the
            // enum members go through unchanged.
            return (AreaPolygonErrors)dw;
        }
    }
}
