using System;
using System.Runtime.InteropServices;
using BriveVik.Projection.Internal;
using BriveVik.Projection.Internal.PInvoke;

namespace BriveVik.Projection
{
    /// <summary>
    /// Das PROJ-Objekt (PJ, in PROJ.4 "struct PJconsts"); nur als Zeiger benutzt.
    /// </summary>
    internal struct PJconsts
    {
    }

    /// <summary>
    /// Die PROJ.4-Funktionen pj_get_def, pj_dalloc, pj_get_errno_ref und pj_strerrno, die PROJ 9 nicht mehr
    /// hat, über die Funktionen der heutigen API.
    /// </summary>
    static partial class Module1
    {
        private static IntPtr s_errnoCell;

        /// <summary>
        /// Die Definition des PROJ-Objekts; freizugeben mit pj_dalloc.
        /// </summary>
        internal static unsafe sbyte* pj_get_def(PJconsts* pj, int options)
        {
            PJ_PROJ_INFO info;
            lock (ProjLocked.SyncRoot)
                info = proj_pj_info((IntPtr)pj);
            string def = ProjLocked.PtrToStringUTF8(info.definition, 65536);
            if (def == null) return null;
            return (sbyte*)Marshal.StringToHGlobalAnsi(def);
        }

        internal static unsafe void pj_dalloc(sbyte* p)
        {
            if (p != null) Marshal.FreeHGlobal((IntPtr)p);
        }

        /// <summary>
        /// Zeiger auf die Fehlernummer des PROJ-Kontexts.
        /// </summary>
        internal static unsafe int* pj_get_errno_ref()
        {
            lock (ProjLocked.SyncRoot)
            {
                if (s_errnoCell == IntPtr.Zero) s_errnoCell = Marshal.AllocHGlobal(sizeof(int));
                *(int*)s_errnoCell = ProjApiDefs.proj_context_errno(Globals.Context);
                return (int*)s_errnoCell;
            }
        }

        /// <summary>
        /// Text zur Fehlernummer; gehört PROJ.
        /// </summary>
        internal static unsafe sbyte* pj_strerrno(int errno)
        {
            lock (ProjLocked.SyncRoot)
                return (sbyte*)ProjApiDefs.proj_context_errno_string(Globals.Context, errno).DangerousGetHandle();
        }

        /// <summary>
        /// Ist der Wert keine gültige Zahl (NaN oder unendlich)?
        /// </summary>
        internal static bool rs(float f)
        {
            return float.IsNaN(f) || float.IsInfinity(f);
        }

        [DllImport("proj", EntryPoint = "proj_pj_info", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern PJ_PROJ_INFO proj_pj_info(IntPtr pj);
    }
}
