/*
 * Exposes PROJ functions as wrappers that take SyncRoot before each native call. Wrappers for
 * functions that need a context pass Globals.Context in. Globals locks the same SyncRoot, and
 * because .NET monitors are reentrant, reading Globals.Context inside these locks cannot deadlock.
 * Objects created here belong to the shared context, so transforms and queries on them go through
 * the same lock. Several native functions are declared privately with an explicit context and are
 * reached through internal overloads of the same name without one.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using BriveVik.Projection.Internal.PInvoke;

namespace BriveVik.Projection.Internal
{
    /// <summary>
    /// PROJ-Aufrufe mit dem gemeinsamen Kontext (Globals.Context), je Aufruf unter einer Sperre, weil ein
    /// PROJ-Kontext nicht von mehreren Threads zugleich benutzt werden darf.
    /// </summary>
    internal static class ProjLocked
    {
        /// <summary>
        /// On Windows this name resolves through the directory that DllSearchPath sets, which runs
        /// when the context is first created.
        /// </summary>
        private const string ProjDllName = "proj";

        /// <summary>
        /// Serializes every call in this class together with Globals' context creation, logging and
        /// finder changes, because they all share one context.
        /// </summary>
        internal static readonly object SyncRoot = new object();

        #region Zusätzliche PROJ-Funktionen
        /// <summary>
        /// This private extern and the next two are called only through the same-named internal
        /// wrappers below, which add the lock and Globals.Context.
        /// </summary>
        [DllImport(ProjDllName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern ProjHandle proj_get_source_crs(ProjContextHandle ctx, ProjHandle obj);

        [DllImport(ProjDllName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern ProjHandle proj_crs_get_datum_forced(ProjContextHandle ctx, ProjHandle crs);

        [DllImport(ProjDllName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern ProjHandle proj_crs_create_bound_crs_to_WGS84(ProjContextHandle ctx, ProjHandle crs, IntPtr options);

        /// <summary>
        /// Unlike the other functions here, this one takes the context directly and does not lock.
        /// Globals.Context calls it while it already holds SyncRoot, during creation.
        /// </summary>
        [DllImport(ProjDllName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int proj_context_use_proj4_init_rules(ProjContextHandle ctx, int enable);
        #endregion

        internal static ProjHandle proj_create(string definition)
        {
            lock (SyncRoot)
            {
                // The UTF-8 copy of the definition is disposed only after proj_create returns, so
                // the native side never reads freed memory during the call.
                using (Utf8StringSafeHandle def = Utf8StringSafeHandle.FromString(definition))
                {
                    return ProjApiDefs.proj_create(Globals.Context, def);
                }
            }
        }

        internal static ProjHandle proj_create_crs_to_crs_from_pj(ProjHandle source_crs, ProjHandle target_crs, IntPtr area, string[] options)
        {
            lock (SyncRoot)
                return ProjApiDefs.proj_create_crs_to_crs_from_pj(Globals.Context, source_crs, target_crs, area, options);
        }

        internal static void proj_destroy(IntPtr p)
        {
            lock (SyncRoot)
                ProjApiDefs.proj_destroy(p);
        }

        /// <summary>
        /// proj_trans, proj_trans_generic, proj_errno and the type queries take no context
        /// argument, but they still lock because the object uses the shared context.
        /// </summary>
        internal static PJ_COORD proj_trans(ProjHandle p, PJ_DIRECTION direction, PJ_COORD coord)
        {
            lock (SyncRoot)
                return ProjApiDefs.proj_trans(p, direction, coord);
        }

        /// <summary>
        /// Each coordinate array is passed as a pointer with a stride in bytes and a count, as
        /// PROJ's generic transform expects. The caller must keep the memory pinned for the whole
        /// call.
        /// </summary>
        internal static int proj_trans_generic(ProjHandle p, PJ_DIRECTION direction,
            IntPtr xs, int sx, int nx, IntPtr ys, int sy, int ny, IntPtr z, int sz, int nz, IntPtr t, int st, int nt)
        {
            lock (SyncRoot)
                return ProjApiDefs.proj_trans_generic(p, direction, xs, sx, nx, ys, sy, ny, z, sz, nz, t, st, nt);
        }

        /// <summary>
        /// densify_pts sets how many extra points per edge PROJ transforms to estimate the output
        /// box. The out values are written by the native call.
        /// </summary>
        internal static int proj_trans_bounds(ProjHandle p, PJ_DIRECTION direction,
            double xmin, double ymin, double xmax, double ymax,
            out double out_xmin, out double out_ymin, out double out_xmax, out double out_ymax, int densify_pts)
        {
            lock (SyncRoot)
                return ProjApiDefs.proj_trans_bounds(Globals.Context, p, direction, xmin, ymin, xmax, ymax,
                    out out_xmin, out out_ymin, out out_xmax, out out_ymax, densify_pts);
        }

        internal static int proj_errno(ProjHandle p)
        {
            lock (SyncRoot)
                return ProjApiDefs.proj_errno(p);
        }

        internal static int proj_errno_reset(ProjHandle p)
        {
            lock (SyncRoot)
                return ProjApiDefs.proj_errno_reset(p);
        }

        internal static PJ_TYPE proj_get_type(ProjHandle p)
        {
            lock (SyncRoot)
                return ProjApiDefs.proj_get_type(p);
        }

        internal static int proj_is_crs(ProjHandle p)
        {
            lock (SyncRoot)
                return ProjApiDefs.proj_is_crs(p);
        }

        internal static string proj_as_proj_string(ProjHandle p)
        {
            lock (SyncRoot)
            {
                // Requests a PROJ.4-style string with no options. The native text is copied into a
                // managed string while the lock is held; an invalid result gives null.
                Utf8ConstStringSafeHandle s = ProjApiDefs.proj_as_proj_string(Globals.Context, p, PJ_PROJ_STRING_TYPE.PJ_PROJ_4, IntPtr.Zero);
                return s.IsInvalid ? null : s.ToString();
            }
        }

        internal static ProjHandle proj_get_source_crs(ProjHandle p)
        {
            lock (SyncRoot)
                return proj_get_source_crs(Globals.Context, p);
        }

        internal static ProjHandle proj_crs_get_datum(ProjHandle crs)
        {
            // Delegates to the forced datum query, so callers such as CRS.GetDatum get the datum
            // through this one entry point.
            lock (SyncRoot)
                return proj_crs_get_datum_forced(Globals.Context, crs);
        }

        internal static ProjHandle proj_crs_create_bound_crs_to_WGS84(ProjHandle crs)
        {
            lock (SyncRoot)
                return proj_crs_create_bound_crs_to_WGS84(Globals.Context, crs, IntPtr.Zero);
        }

        internal static bool proj_is_equivalent_to(ProjHandle obj, ProjHandle other, PJ_COMPARISON_CRITERION criterion)
        {
            lock (SyncRoot)
                return ProjApiDefs.proj_is_equivalent_to_with_ctx(Globals.Context, obj, other, criterion) != 0;
        }

        /// <summary>
        /// Liest einen nullterminierten UTF-8-String von höchstens maxLength Bytes; IntPtr.Zero ergibt null.
        /// </summary>
        internal static string PtrToStringUTF8(IntPtr ptr, int maxLength)
        {
            // Scans at most maxLength bytes for the terminator. For the bytes 'a', 'b', 0 it finds
            // len 2 and returns "ab". Without a terminator it decodes exactly maxLength bytes; a
            // multibyte character cut at that point decodes as a replacement character.
            if (ptr == IntPtr.Zero)
                return null;
            int len = 0;
            while (len < maxLength && Marshal.ReadByte(ptr, len) != 0)
                len++;
            byte[] bytes = new byte[len];
            Marshal.Copy(ptr, bytes, 0, len);
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
