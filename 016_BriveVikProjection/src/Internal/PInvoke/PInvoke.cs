using System;
using System.Runtime.InteropServices;
using System.Text;

namespace BriveVik.Projection.Internal.PInvoke
{
    #region Structures
    // Coordinate data passed to the library.
    public struct PJ_COORD
    {
        /// <summary>
        /// Four consecutive doubles, passed by value to proj_trans and returned from it. Adding,
        /// removing or reordering fields breaks the native layout.
        /// </summary>
        public double x, y, z, t;

        #region Constructors
        /// <summary>
        /// z and t default to zero for 2D use.
        /// </summary>
        public PJ_COORD(double x, double y)
            : this(x, y, 0, 0)
        {
        }

        public PJ_COORD(double x, double y, double z, double t)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.t = t;
        }
        #endregion

        /// <summary>
        /// Determines whether any of the coordinates are undefined.
        /// </summary>
        public bool IsInvalid()
        {
            // Only infinity counts as invalid. A NaN component does not make this return true.
            return Double.IsInfinity(x) ||
                Double.IsInfinity(y) ||
                Double.IsInfinity(z) ||
                Double.IsInfinity(t);
        }
    }
    #endregion

    #region Enumeration Flags
    /// <summary>
    /// These integer values must equal the native direction constants, because the enum is passed
    /// straight across the boundary.
    /// </summary>
    public enum PJ_DIRECTION
    {
        PJ_FWD   =  1, // Forward
        PJ_IDENT  = 0, // Do nothing
        PJ_INV   = -1  // Inverse
    }

    /// <summary>
    /// The values are implicit, numbered from 0 in declaration order, and must follow the native
    /// ordering. Inserting or reordering a member shifts every later value.
    /// </summary>
    public enum PJ_TYPE
    {
        PJ_TYPE_UNKNOWN,
        PJ_TYPE_ELLIPSOID,
        PJ_TYPE_PRIME_MERIDIAN,
        PJ_TYPE_GEODETIC_REFERENCE_FRAME,
        PJ_TYPE_DYNAMIC_GEODETIC_REFERENCE_FRAME,
        PJ_TYPE_VERTICAL_REFERENCE_FRAME,
        PJ_TYPE_DYNAMIC_VERTICAL_REFERENCE_FRAME,
        PJ_TYPE_DATUM_ENSEMBLE,
        PJ_TYPE_CRS,
        PJ_TYPE_GEODETIC_CRS,
        PJ_TYPE_GEOCENTRIC_CRS,
        PJ_TYPE_GEOGRAPHIC_CRS,
        PJ_TYPE_GEOGRAPHIC_2D_CRS,            
        PJ_TYPE_GEOGRAPHIC_3D_CRS,            
        PJ_TYPE_VERTICAL_CRS,
        PJ_TYPE_PROJECTED_CRS,
        PJ_TYPE_COMPOUND_CRS,
        PJ_TYPE_TEMPORAL_CRS,
        PJ_TYPE_ENGINEERING_CRS,
        PJ_TYPE_BOUND_CRS,
        PJ_TYPE_OTHER_CRS,
        PJ_TYPE_CONVERSION,
        PJ_TYPE_TRANSFORMATION,
        PJ_TYPE_CONCATENATED_OPERATION,
        PJ_TYPE_OTHER_COORDINATE_OPERATION,
        PJ_TYPE_TEMPORAL_DATUM,
        PJ_TYPE_ENGINEERING_DATUM,
        PJ_TYPE_PARAMETRIC_DATUM
    }

    /// <summary>
    /// DEBUG and DEBUG_MAJOR share 2, and TRACE and DEBUG_MINOR share 3. They are aliases, not
    /// separate levels.
    /// </summary>
    public enum PJ_LOG_LEVEL
    {
        PJ_LOG_NONE = 0,
        PJ_LOG_ERROR = 1,
        PJ_LOG_DEBUG = 2,
        PJ_LOG_DEBUG_MAJOR = 2,
        PJ_LOG_TRACE = 3,
        PJ_LOG_DEBUG_MINOR = 3,
        PJ_LOG_TELL = 4
    }

    public enum PJ_PROJ_STRING_TYPE
    {
        PJ_PROJ_5 = 0,
        PJ_PROJ_4 = 1,
    }

    public enum PJ_COMPARISON_CRITERION
    {
        PJ_COMP_STRICT = 0,
        PJ_COMP_EQUIVALENT = 1,
        PJ_COMP_EQUIVALENT_EXCEPT_AXIS_ORDER_GEOGCRS = 2
    }
    #endregion

    #region PROJ Structures
    /// <summary>
    /// The string fields are raw pointers to native strings. Managed code never frees them.
    /// </summary>
    public struct PJ_PROJ_INFO /* proj info return values */
    {
        public IntPtr   id;           /* short id of the operator, same as used in +proj=xxx */
        public IntPtr   description;  /* long description of the operator */
        public IntPtr   definition;   /* operator definition string */
        public int      has_inverse; /* 1 if an inverse exists, 0 otherwise */
        public double   accuracy;    /* expected accuracy of the transformation. -1 if unknown. */
    }
    #endregion

    #region Safe Handle Classes
    /// <summary>
    /// This handle owns memory from AllocHGlobal and frees it with FreeHGlobal when released.
    /// </summary>
    public class Utf8StringSafeHandle: SafeHandle
    {
        #region Constructors
        protected Utf8StringSafeHandle()
                : base(IntPtr.Zero, true)
        {
        }

        protected Utf8StringSafeHandle(IntPtr handle)
            : base(handle, true)
        {
        }
        #endregion

        /// <summary>
        /// Zero means no string. FromString(null) produces such a handle, which reaches native code
        /// as NULL.
        /// </summary>
        public override bool IsInvalid
        {
            get { return handle == IntPtr.Zero; }
        }

        /// <summary>
        /// When overridden in a derived class, executes the code required to free the handle.
        /// </summary>
        /// <returns>
        /// true if the handle is released successfully; otherwise, in the event of a catastrophic failure, false.
        /// </returns>
        protected override bool ReleaseHandle()
        {
            // An invalid handle skips the free call, so releasing an empty handle is a no-op.
            if (!IsInvalid)
                Marshal.FreeHGlobal(handle);

            handle = IntPtr.Zero;
            return true;
        }

        public static Utf8StringSafeHandle FromString(string str)
        {
            if (str == null)
                return new Utf8StringSafeHandle(IntPtr.Zero);

            // One extra byte is added for the terminating zero. A string that encodes to 6 UTF-8
            // bytes allocates 7.
            int size = Encoding.UTF8.GetByteCount(str) + 1;
            IntPtr ptr = Marshal.AllocHGlobal(size);

            // bytes.Length equals size minus 1, so the terminator written below lands on the last
            // allocated byte.
            byte[] bytes = Encoding.UTF8.GetBytes(str);

            Marshal.Copy(bytes, 0, ptr, bytes.Length);

            //Set terminator.
            Marshal.WriteByte(ptr, bytes.Length, 0);

            return new Utf8StringSafeHandle(ptr);
        }
    }

    /// <summary>
    /// This handle is created with ownsHandle false because the text belongs to the native library.
    /// Releasing it only clears the pointer and never frees memory.
    /// </summary>
    public class Utf8ConstStringSafeHandle : SafeHandle
    {
        public Utf8ConstStringSafeHandle()
            : base(IntPtr.Zero, false)
        {
        }

        public Utf8ConstStringSafeHandle(IntPtr handle)
            : base(handle, false)
        {
        }
        public override bool IsInvalid
        {
            get { return handle == IntPtr.Zero; }
        }

        protected override bool ReleaseHandle()
        {
            SetHandle(IntPtr.Zero);
            return true;
        }

        /// <summary>
        /// A null handle object throws NullReferenceException here. The 2048 limit is passed on to
        /// ProjLocked.PtrToStringUTF8.
        /// </summary>
        public static implicit operator string(Utf8ConstStringSafeHandle value)
        {
            return value.ToString(2048);
        }

        public string ToString(int maxLength = 2048)
        {
           return ProjLocked.PtrToStringUTF8(handle, maxLength);
        }

        public override string ToString()
        {
            return ToString(2048);
        }
    }
    #endregion

    internal static class ProjApiDefs
    {
        /// <summary>
        /// Only the base name is given. The platform loader adds the file extension when resolving
        /// it.
        /// </summary>
        private const string ProjDllName = "proj";

        // This is being used for ExactSpelling=true because the name of the library
        //  is already supplied in "ProjDllName", there is no reason to have the 
        //  marshaller search for anything but an exact match. This is also in
        //  keeping with Microsoft performance recommendations.
        //  Reference: http://msdn.microsoft.com/en-us/library/aa664701.aspx
        //  Scroll down to "Performance improvement tips".

        #region Basic Functions - Context Management, PJ Management, Coordinate Transformations
        [DllImport(ProjDllName, ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern ProjContextHandle proj_context_create();
        /// <summary>
        /// This takes a raw IntPtr, so it can destroy a context without going through a handle
        /// object.
        /// </summary>
        [DllImport(ProjDllName, ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void proj_context_destroy(IntPtr ctx);      /*Destroyer of contexts*/

        /// <summary>
        /// Functions to create and initialize a ProjContext ("Thread context")
        /// </summary>
        [DllImport(ProjDllName, ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern ProjHandle proj_create(ProjContextHandle threadContext,
                Utf8StringSafeHandle definition);  /* Coordinate system definition */

        /// <summary>
        /// Functions to create and initialize a ProjContext ("Thread context")
        /// </summary>
        [DllImport(ProjDllName, ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern ProjHandle proj_create_crs_to_crs(
            ProjContextHandle threadContext,
            Utf8StringSafeHandle source_crs,  /* Source coordinate system */
            Utf8StringSafeHandle target_crs,  /* Destinationcoordinate system */
            IntPtr area);      /* Area of use. Or NULL */

        /// <summary>
        /// A non-null options array is read natively as a NULL-terminated list, so its last element
        /// must be null.
        /// </summary>
        [DllImport(ProjDllName, ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern ProjHandle proj_create_crs_to_crs_from_pj(
            ProjContextHandle threadContext,
            ProjHandle source_crs,  /* Source coordinate system */
            ProjHandle target_crs,  /* Destinationcoordinate system */
            IntPtr area,      /* Area of use. Or NULL */
            string[] options);
                
        [DllImport(ProjDllName, ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern ProjHandle proj_destroy(IntPtr p);          /* Destructor */

        [DllImport(ProjDllName, ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern ProjHandle proj_destroy(ProjHandle p);          /* Destructor */

        /// <summary>
        /// Delegate for finder callback
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public delegate IntPtr finderDelegate(IntPtr context, IntPtr pName, IntPtr user_data);
        /// <summary>
        /// The delegate passed here must be kept referenced for as long as native code may call it.
        /// Otherwise the GC can collect it and the callback becomes invalid.
        /// </summary>
        [DllImport(ProjDllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void proj_context_set_file_finder(ProjContextHandle threadContext,
            finderDelegate finder, /* File finder callback function */
            IntPtr user_data); /* Pass-through parameter provided by the user */
        /// <summary>
        /// The IntPtr form lets IntPtr.Zero be passed to clear the finder callback.
        /// </summary>
        [DllImport(ProjDllName, EntryPoint = "proj_context_set_file_finder", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static internal extern void internal_proj_context_set_file_finder(IntPtr threadContext, IntPtr finder, IntPtr user_data);

        /// <summary>
        /// count_paths must equal paths.Length, because native code reads exactly that many
        /// strings.
        /// </summary>
        [DllImport(ProjDllName, ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void proj_context_set_search_paths(ProjContextHandle threadContext, int count_paths,
            string[] paths);

        [DllImport(ProjDllName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern ProjHandle proj_normalize_for_visualization(
            ProjContextHandle threadContext,
            ProjHandle obj);

        /// <summary>
        /// The struct is returned by value. Its string pointers still refer to native memory.
        /// </summary>
        [DllImport(ProjDllName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern PJ_PROJ_INFO proj_pj_info(ProjHandle PJ);

        /// <summary>
        /// The returned text belongs to the library, so it is wrapped in a handle that never frees
        /// it.
        /// </summary>
        [DllImport(ProjDllName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Utf8ConstStringSafeHandle proj_as_proj_string(
            ProjContextHandle threadContext,
            ProjHandle PJ, PJ_PROJ_STRING_TYPE type, IntPtr options);

        [DllImport(ProjDllName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Utf8ConstStringSafeHandle proj_get_name(ProjHandle PJ);

        [DllImport(ProjDllName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern PJ_COORD proj_coord(
            double x,	/* X - coordinate or longitude */
            double y,	/* Y - coordinate or latitude */
            double z,	/* Z - coordinate or height */
            double t);  /* Time */

        /// <summary>
        /// The coordinate goes in and comes out by value. No managed memory is pinned for this
        /// call.
        /// </summary>
        [DllImport(ProjDllName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern PJ_COORD proj_trans(
            ProjHandle p,               /* PJ * or NULL, if used in PROJ.4 "classic functions */
            PJ_DIRECTION direction, /* FWD or INV */
            PJ_COORD coord);          /* Coordinates to transform - use proj_coord() for setup */

        /// <summary>
        /// Strides are given in bytes and counts in elements. Unused dimensions take IntPtr.Zero
        /// with a count of 0.
        /// </summary>
        [DllImport(ProjDllName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int proj_trans_generic(
            ProjHandle p,               /* PJ * or NULL, if used in PROJ.4 "classic functions */
            /* will pass through to proj_trans                    */
            PJ_DIRECTION direction,     /* FWD or INV */
            IntPtr xs,       /* First coordinate value. Must be != NULL */
            int sx,          /* Step in bytes to the next coordinate value to convert. Typically 8 (sizeof(double)) or 16. Must be != 0  */
            int nx,          /* Number of coordinate values to convert. Must be != 0 */
            IntPtr ys,       /* First coordinate value. Must be != NULL */
            int sy,          /* as above, for the y dimension */
            int ny,          /* as above, for the y dimension */
            IntPtr z,        /* data for optional 3rd dimension. If used, both data pointer and step must be != NULL/0.*/
            int sz,          /* If unused, both can be 0 */
            int nz,          /* This allows for tranforming just the 2d coordinates (e.g. when data has x,y,t storage) without moving elements. */
            IntPtr t,        /* data for optional 4th dimension. Has same relation to sz as z does to xy */
            int st,          /* Note - transformation in the t (time) dimensions isn't supported in current PROJ, but included for future use */
            int nt);         /* Number of coordinate tuples. */

        /// <summary>
        /// Unlike most of the calls here, this one takes the context as its first argument.
        /// </summary>
        [DllImport(ProjDllName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int proj_trans_bounds(
	        ProjContextHandle ctx,  /* proj context */
            ProjHandle p,
            PJ_DIRECTION direction, /* Transformation direction */
            double xmin, double ymin, double xmax, double ymax,
            /* Extents of source rectangle given as xmin, ymin, xmax, ymax */
            out double out_xmin,
            out double out_ymin,
            out double out_xmax,
            out double out_ymax,
                            /* Overwritten with extents of destination rectangle */
            int densify_pts);
                            /* Number of points along each edge to use for sampling. Use 0 as a default */

        [DllImport(ProjDllName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int proj_angular_output(
            ProjHandle p,
            PJ_DIRECTION dir);     /* Transformation direction */

        [DllImport(ProjDllName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int proj_degree_output(
            ProjHandle p,
            PJ_DIRECTION dir);

        [DllImport(ProjDllName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int proj_is_crs(ProjHandle p);

        [DllImport(ProjDllName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int proj_context_errno(ProjContextHandle ctx);

        [DllImport(ProjDllName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int proj_errno(ProjHandle P);                /* Read and clear error status for a PJ*/

        [DllImport(ProjDllName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Utf8ConstStringSafeHandle proj_context_errno_string(ProjContextHandle ctx, int err);

        [DllImport(ProjDllName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int proj_errno_reset(ProjHandle P);

        [DllImport(ProjDllName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void proj_cleanup();

        /// <summary>
        /// auxDbPaths and options are IntPtr so that NULL can be passed for either.
        /// </summary>
        [DllImport(ProjDllName, ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int proj_context_set_database_path(
            ProjContextHandle ctx,
            Utf8StringSafeHandle dbPath,
            IntPtr auxDbPaths,
            IntPtr options);

        [DllImport(ProjDllName, ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern Utf8ConstStringSafeHandle proj_context_get_database_path(ProjContextHandle ctx);

        [DllImport(ProjDllName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int proj_is_equivalent_to(
            ProjHandle obj,
            ProjHandle other,
            PJ_COMPARISON_CRITERION criterion);

        [DllImport(ProjDllName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int proj_is_equivalent_to_with_ctx(
            ProjContextHandle ctx,
            ProjHandle obj,
            ProjHandle other,
            PJ_COMPARISON_CRITERION criterion);

        [DllImport(ProjDllName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern ProjHandle proj_crs_get_datum(ProjContextHandle ctx, ProjHandle crs);

        /// <summary>
        /// This sets the level and returns the level that was in effect before.
        /// </summary>
        [DllImport(ProjDllName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern PJ_LOG_LEVEL proj_log_level(
            ProjContextHandle ctx,
            PJ_LOG_LEVEL level);

        /// <summary>
        /// Log function type. One call per-pass through this method by Proj
        /// to provide debug/diagnostic information.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public delegate void loggingDelegate(IntPtr context, PJ_LOG_LEVEL n, IntPtr pLogMessage);
        /// <summary>
        /// As with the file finder, the delegate must stay referenced for as long as native code
        /// may call it.
        /// </summary>
        [DllImport(ProjDllName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void proj_log_func(
            ProjContextHandle ctx, /* PROJ context, or NULL for default context */
            IntPtr app_data, /* Arbitrary user data, or NULL */
            loggingDelegate logf); /* Callback function, or NULL */

        /// <summary>
        /// The IntPtr form allows NULL to be passed to remove the logging callback.
        /// </summary>
        [DllImport(ProjDllName, EntryPoint = "proj_log_func", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static internal extern void internal_proj_log_func(IntPtr threadContext, IntPtr app_data, IntPtr logf);

        [DllImport(ProjDllName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern PJ_TYPE proj_get_type(ProjHandle pj);

        /// <summary>
        /// The area name is owned by the library and comes back in a non-owning handle.
        /// </summary>
        [DllImport(ProjDllName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int proj_get_area_of_use(
            ProjContextHandle ctx,
            ProjHandle pj,
            /* out */ out double out_west_lon_degree,
            /* out */ out double out_south_lat_degree,
            /* out */ out double out_east_lon_degree,
            /* out */ out double out_north_lat_degree,
            /* out */ out Utf8ConstStringSafeHandle out_area_name);
        #endregion
    }
}
