/*
 * Wraps a PROJ coordinate reference system built from a definition string, creating and querying
 * it only through ProjLocked, which runs each native call under one shared lock on the global
 * context. The constructor rejects any definition that PROJ cannot turn into a CRS. Every later
 * query reads the native object through Handle, which throws once the object is disposed. A bound
 * CRS, meaning one with a WGS84 transformation attached, is looked through to its source CRS when
 * deciding whether the system is geographic and when fetching its datum.
 */
using System;
using BriveVik.Projection.Internal.PInvoke;

namespace BriveVik.Projection.Internal
{
    /// <summary>
    /// Ein Koordinatenreferenzsystem von PROJ, erzeugt aus einer PROJ-Zeichenkette ("+proj=... " oder
    /// "+init=epsg:nnnn"). Geografische Koordinaten sind Länge/Breite in Grad.
    /// </summary>
    internal sealed class CRS : IDisposable
    {
        internal enum CoordinateUnits
        {
            Linear,
            AnglesDegrees,
            AnglesRadians
        }

        /// <summary>
        /// Null after Dispose and after a failed construction; ThrowIfDisposed treats null and a
        /// closed handle alike.
        /// </summary>
        private ProjHandle _Handle;
        private readonly string _Definition;

        /// <summary>
        /// Erzeugt das CRS; ProjectionException, wenn PROJ die Definition nicht annimmt.
        /// </summary>
        public CRS(string definition)
        {
            // A null definition becomes an empty string, so ToString never returns null and the
            // IndexOf check below cannot throw. For example, "+init=epsg:31467" is sent to PROJ as
            // "+init=epsg:31467 +type=crs", while _Definition keeps the text without the appended
            // part.
            _Definition = definition ?? string.Empty;
            string def = _Definition;
            // Without +type=crs PROJ builds a coordinate operation instead of a CRS.
            if (def.IndexOf("+type=crs", StringComparison.OrdinalIgnoreCase) < 0)
                def = def + " +type=crs";
            _Handle = ProjLocked.proj_create(def);
            // Both a failed creation and a valid object that is not a CRS end here.
            if (_Handle.IsInvalid || ProjLocked.proj_is_crs(_Handle) == 0)
            {
                // The error text is read before the handle is disposed. If PROJ reports nothing,
                // the message quotes the definition as the caller gave it.
                string error = Globals.GetLastError();
                _Handle.Dispose();
                _Handle = null;
                throw new ProjectionException(string.IsNullOrEmpty(error) ? "Ungültige PROJ-Definition: " + _Definition : error);
            }
        }

        internal ProjHandle Handle
        {
            get
            {
                ThrowIfDisposed();
                return _Handle;
            }
        }

        internal void ThrowIfDisposed()
        {
            if (_Handle == null || _Handle.IsClosed)
                throw new ObjectDisposedException("CRS");
        }

        /// <summary>
        /// Geografisches System (auch mit +towgs84 gebunden)?
        /// </summary>
        internal bool IsLatLon
        {
            get
            {
                PJ_TYPE type = ProjLocked.proj_get_type(Handle);
                // A bound CRS reports its own type, so the type of its source CRS decides. If the
                // source cannot be obtained, the system counts as not geographic.
                if (type == PJ_TYPE.PJ_TYPE_BOUND_CRS)
                {
                    using (ProjHandle source = ProjLocked.proj_get_source_crs(Handle))
                    {
                        if (source.IsInvalid) return false;
                        type = ProjLocked.proj_get_type(source);
                    }
                }
                return type == PJ_TYPE.PJ_TYPE_GEOGRAPHIC_CRS || type == PJ_TYPE.PJ_TYPE_GEOGRAPHIC_2D_CRS || type == PJ_TYPE.PJ_TYPE_GEOGRAPHIC_3D_CRS;
            }
        }

        /// <summary>
        /// Einheit der Koordinaten bei proj_trans: geografische Systeme in Grad, alle anderen linear.
        /// </summary>
        internal CoordinateUnits CoordinateUnit
        {
            get { return IsLatLon ? CoordinateUnits.AnglesDegrees : CoordinateUnits.Linear; }
        }

        /// <summary>
        /// Die vollständige PROJ-Zeichenkette (EPSG-Codes aufgelöst, mit +towgs84, falls PROJ eine Transformation
        /// nach WGS84 kennt).
        /// </summary>
        internal string GetDefinition()
        {
            PJ_TYPE type = ProjLocked.proj_get_type(Handle);
            // For a CRS that is not bound, it first tries to attach a transformation to WGS84 so
            // the string carries +towgs84. If that fails or yields no string, it falls back to the
            // CRS's own string, which is also used unchanged for a CRS that is already bound.
            if (type != PJ_TYPE.PJ_TYPE_BOUND_CRS)
            {
                using (ProjHandle bound = ProjLocked.proj_crs_create_bound_crs_to_WGS84(Handle))
                {
                    if (!bound.IsInvalid)
                    {
                        string def = ProjLocked.proj_as_proj_string(bound);
                        if (def != null) return def;
                    }
                }
            }
            return ProjLocked.proj_as_proj_string(Handle);
        }

        /// <summary>
        /// Haben beide Systeme dasselbe Datum?
        /// </summary>
        internal static bool EqualsDatum(CRS a, CRS b)
        {
            // Two nulls count as equal; exactly one null counts as different.
            if (a == null || b == null) return a == b;
            using (ProjHandle da = a.GetDatum())
            using (ProjHandle db = b.GetDatum())
            {
                // Two systems that both lack a datum are equal; if only one lacks it, they differ.
                if (da.IsInvalid || db.IsInvalid)
                    return da.IsInvalid && db.IsInvalid;
                return ProjLocked.proj_is_equivalent_to(da, db, PJ_COMPARISON_CRITERION.PJ_COMP_EQUIVALENT);
            }
        }

        private ProjHandle GetDatum()
        {
            // The temporary source handle is disposed after use, while the returned datum handle
            // belongs to the caller; EqualsDatum disposes it.
            if (ProjLocked.proj_get_type(Handle) == PJ_TYPE.PJ_TYPE_BOUND_CRS)
            {
                using (ProjHandle source = ProjLocked.proj_get_source_crs(Handle))
                    return ProjLocked.proj_crs_get_datum(source);
            }
            return ProjLocked.proj_crs_get_datum(Handle);
        }

        public override string ToString()
        {
            return _Definition;
        }

        /// <summary>
        /// Calling this more than once does nothing further. Afterwards, Handle and every member
        /// that uses it throw ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
            if (_Handle != null)
            {
                _Handle.Dispose();
                _Handle = null;
            }
        }
    }
}
