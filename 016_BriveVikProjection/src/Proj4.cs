/*
 * Declares cdecl P/Invoke entry points into the native proj library for building coordinate system
 * definitions, transforming point arrays between them and reading error state. Native strings come
 * back as raw pointers, so callers must marshal them and decide who frees them.
 */
using System;
using System.Runtime.InteropServices;

namespace BriveVik.Projection
{
    static internal class Proj4
    {
        [DllImport("proj", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern ProjHandle pj_init_plus(string pj4);

        [DllImport("proj", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void pj_set_finder([MarshalAs(UnmanagedType.FunctionPtr)] finderDelegate finder);

        [DllImport("proj", CallingConvention = CallingConvention.Cdecl)]
        public static extern void pj_free(IntPtr pj);

        [DllImport("proj", CallingConvention = CallingConvention.Cdecl)]
        public static extern void pj_dalloc(IntPtr pj);

        /// <summary>
        /// The returned string is allocated natively, so copy it and then release it with
        /// pj_dalloc.
        /// </summary>
        [DllImport("proj", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr pj_get_def(ProjHandle pj, Int32 n);

        [DllImport("proj", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr pj_get_errno_ref();

        [DllImport("proj", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr pj_strerrno(Int32 errno);

        [DllImport("proj", CallingConvention = CallingConvention.Cdecl)]
        public static extern Boolean pj_is_latlong(ProjHandle pj);

        [DllImport("proj", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 pj_compare_datums(ProjHandle srcdefn, ProjHandle dstdefn);

        /// <summary>
        /// x and y are marshalled in and out, so transformed values are written back into the same
        /// arrays; point_offset is the stride between points, and z may be IntPtr.Zero.
        /// </summary>
        [DllImport("proj", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 pj_transform(ProjHandle src, ProjHandle dst, Int32 point_count, Int32 point_offset, [In, Out]  double[] x, [In, Out]  double[] y, IntPtr z);

        [DllImport("proj", CallingConvention = CallingConvention.Cdecl)]
        public static extern void pj_clear_initcache();

        /// <summary>
        /// Native code keeps this function pointer, so the delegate must stay referenced while it
        /// is registered.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public delegate IntPtr finderDelegate([MarshalAs(UnmanagedType.LPStr)] string name);
    }
}
