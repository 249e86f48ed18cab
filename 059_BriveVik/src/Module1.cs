#define TRACE

using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal unsafe partial class Module1
{
    // Fields
    [FixedAddressValueType]
    internal static int UnloadGuard;

    [FixedAddressValueType]
    internal static e.Progress InitProgress;

    [FixedAddressValueType]
    internal static e.Progress UnloadProgress;

    [FixedAddressValueType]
    internal static int RegisteredCount;

    [FixedAddressValueType]
    internal static bool IsLoaded;

    [FixedAddressValueType]
    internal static e.Progress StartupProgress;

    [FixedAddressValueType]
    internal static e.Progress ShutdownProgress;

    [FixedAddressValueType]
    internal static delegate*<void>* __onexitend_app_domain;

    [FixedAddressValueType]
    internal static void* ValueHandle;

    [FixedAddressValueType]
    internal static int LockDepth;

    [FixedAddressValueType]
    internal static ulong __exit_list_size_app_domain;

    [FixedAddressValueType]
    internal static delegate*<void>* __onexitbegin_app_domain;

    [DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
    [System.Security.SecurityCritical]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    public static extern unsafe void* DecodePointer(void* _Ptr);

    [DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Security.SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    public static extern unsafe void* EncodePointer(void* _Ptr);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe PostDllMain* uz(PostDllMain* p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void va(PostDllMain* p0);

    [DllImport("", EntryPoint = "memmove", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* memmove(void* p0, void* p1, ulong p2);

    [DllImport("", EntryPoint = "_purecall", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void vb(sbyte* p0);

    [DllImport("", EntryPoint = "__report_gsfailure", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void vd(sbyte* p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* @new(ulong p0);

    [DllImport("", EntryPoint = "__CxxThrowException", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

    [DllImport("", EntryPoint = "__std_exception_copy", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);

    [DllImport("", EntryPoint = "__std_exception_destroy", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void __std_exception_destroy(__std_exception_data* p0);

    [DllImport("", EntryPoint = "_invoke_watson", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void _invoke_watson(char* p0, char* p1, char* p2, uint p3, ulong p4);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void ve(void* p0, ulong p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void delete(void* p0, ulong p1);

    [DllImport("", EntryPoint = "strnlen", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe ulong strnlen(sbyte* p0, ulong p1);

    [DllImport("", EntryPoint = "SetElleMexUseParallelComputing", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void SetElleMexUseParallelComputing([MarshalAs(UnmanagedType.U1)] bool p0);

    [DllImport("", EntryPoint = "GetElleMexUseParallelComputing", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern bool GetElleMexUseParallelComputing();

    [DllImport("", EntryPoint = "CFLine_getLength", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe double vf(CFLine* p0);

    [DllImport("", EntryPoint = "CFLine_containsPoint", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool vg(CFLine* p0, CFPoint* p1, float p2);

    [DllImport("", EntryPoint = "CFLine_stretch", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPoint* vh(CFPoint* p0, float p1, float p2);

    [DllImport("", EntryPoint = "CFLine_reverse", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFLine* vi(CFLine* p0);

    [DllImport("", EntryPoint = "_errno", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int* _errno();

    [DllImport("", EntryPoint = "_invalid_parameter_noinfo", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void _invalid_parameter_noinfo();

    [DllImport("", EntryPoint = "CFLine_setLength", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void vj(CFLine* p0, float p1);

    [DllImport("", EntryPoint = "CFLine_isEqual", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool vk(CFLine* p0, CFLine* p1);

    [DllImport("", EntryPoint = "CFLine_intersect", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPoint* vl(CFLine* p0, CFPoint* p1, CFLine* p2);

    [DllImport("", EntryPoint = "CFLine_relative", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPoint* vm(CFLine* p0, CFPoint* p1, float p2, float p3);

    [DllImport("", EntryPoint = "CFLine_relative", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPoint* vn(CFLine* p0, CFPoint* p1, float p2);

    [DllImport("", EntryPoint = "CFLine_abs", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe double vo(CFLine* p0, CFPoint* p1);

    [DllImport("", EntryPoint = "CFLine_isPointOnLine", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe pt_on_line_results vp(CFLine* p0, CFPoint* p1);

    [DllImport("", EntryPoint = "CFLine_getAngle", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe double vq(CFLine* p0);

    [DllImport("", EntryPoint = "CFLine_getAngleRound", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe double vr(CFLine* p0);

    [DllImport("", EntryPoint = "CFLine_getMiddle", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPoint* vs(CFLine* p0, CFPoint* p1);

    [DllImport("", EntryPoint = "CFRect_getWidth", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe float vt(CFRect* p0);

    [DllImport("", EntryPoint = "CFRect_getHeight", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe float vu(CFRect* p0);

    [DllImport("", EntryPoint = "CFLine_getBoundingBox", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFRect* vv(CFLine* p0, CFRect* p1);

    [DllImport("", EntryPoint = "__CxxUnregisterExceptionObject", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

    [DllImport("", EntryPoint = "__CxxQueryExceptionSize", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern int __CxxQueryExceptionSize();

    [DllImport("", EntryPoint = "__CxxDetectRethrow", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int __CxxDetectRethrow(void* p0);

    [DllImport("", EntryPoint = "__CxxRegisterExceptionObject", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);

    [DllImport("", EntryPoint = "__CxxExceptionFilter", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    [DllImport("", EntryPoint = "CFLine_new", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFLine* vi(CFLine* p0, CFPoint* p1, CFPoint* p2);

    [DllImport("", EntryPoint = "CFLine_pointAtX", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool vw(CFPoint* p0, ulong p1, int* p2);

    [DllImport("", EntryPoint = "CFLine_getNormalThroughPoint", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPoint* vh(CFPoint* p0, CFPoint* p1);

    [DllImport("", EntryPoint = "CFLine_pointAtY", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool vx(CFPoint* p0, CFPoint* p1, ulong p2, int* p3);

    [DllImport("", EntryPoint = "CFLine_containsPoint", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool vy(CFPoint* p0, ulong p1, CFPoint* p2);

    [DllImport("", EntryPoint = "CFLine_containsPointOfLine", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool vz(CFPoint* p0, ulong p1, CFPoint* p2, CFPoint* p3);

    [DllImport("", EntryPoint = "CFPoint_negate", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPoint* vh(CFPoint* p0);

    [DllImport("", EntryPoint = "CFPoint_isInRect", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool wa(CFPoint* p0, ulong p1, CFRect* p2);

    [DllImport("", EntryPoint = "CFRect_copy", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFRect* wb(CFRect* p0);

    [DllImport("", EntryPoint = "CFPolyline_clear", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void wc(CFPolyline* p0);

    [DllImport("", EntryPoint = "CFPolyline_copy", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPolyline* wd(CFPolyline* p0, CFPolyline* p1);

    [DllImport("", EntryPoint = "CFPolyline_getPoints", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe StdInterop.ae* we(StdInterop.z* p0, StdInterop.ae* p1);

    [DllImport("", EntryPoint = "_vectorcall_zstd_Cmemcpy_s", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe StdInterop.z* wf(StdInterop.z* p0, sbyte* p1, long p2);

    [DllImport("", EntryPoint = "CFPolyline_new", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe StdInterop.aa* wg(StdInterop.aa* p0, long p1, int p2);

    [DllImport("", EntryPoint = "_vectorcall_zstd_Cmemcpy_s", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe StdInterop.aa* wh(StdInterop.aa* p0, sbyte* p1, long p2);

    [DllImport("", EntryPoint = "CFPolyline_setPoints", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void wi(StdInterop.ac* p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe StdInterop.bf* wj(StdInterop.bf* p0);

    [DllImport("", EntryPoint = "CFPolyline_strukTProp2", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFLine* vi(CFLine* p0, CFLine* p1);

    [DllImport("", EntryPoint = "CFLines_getKnickpunktUmgebung", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFLine* ajg(CFLine* p0, CFLine* p1);

    [DllImport("", EntryPoint = "CFPolyline_resample", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void wk(CFPolyline* p0, StdInterop.bb* p1, StdInterop.bb* p2, StdInterop.bc* p3);

    [DllImport("", EntryPoint = "CFPolyline_addPolyline", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPolyline* wl(CFPolyline* p0, CFPolygon* p1);

    [DllImport("", EntryPoint = "CFPolyline_arrayTransformation", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void wm(CFPolyline* p0, CFPolyline* p1, double p2);

    [DllImport("", EntryPoint = "CFPolyline_getLength", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe double wn(CFPolyline* p0, float p1);

    [DllImport("", EntryPoint = "CFPolyline_sample", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPoint* wo(CFPolyline* p0, CFPoint* p1, float p2);

    [DllImport("", EntryPoint = "CFPolyline_last", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPoint* wp(CFPolyline* p0, CFPoint* p1);

    [DllImport("", EntryPoint = "CFPolyline_first", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPoint* wq(CFPolyline* p0, CFPoint* p1);

    [DllImport("", EntryPoint = "CFPolyline_getAblenkwinkel", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe double wr(CFPolyline* p0);

    [DllImport("", EntryPoint = "CFPolygon_clear", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void ws(CFPolygon* p0);

    [DllImport("", EntryPoint = "CFPolygon_copyFrom", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool wt(CFPolygon* p0, CFPolygon* p1);

    [DllImport("", EntryPoint = "CFPolygon_arrayTransformation", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void wu(CFPolygon* p0, CFPolygon* p1, float p2);

    [DllImport("", EntryPoint = "CFPolygon_isEqual", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool wv(CFPolygon* p0, CFPolygon* p1, uint p2);

    [DllImport("", EntryPoint = "CFPolygon_intersectsWith", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void ww(CFPolygon* p0, CFPolygon* p1, float p2);

    [DllImport("", EntryPoint = "CFPolygon_arrayTransformation", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void wx(CFPolygon* p0, CFPolygon* p1, IFPointTransformation* p2);

    [DllImport("", EntryPoint = "CFPolygon_arrayTransformation", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void wx(CFPolygon* p0, CFPolygon* p1, ElleMex.tagMatrix* p2);

    [DllImport("", EntryPoint = "CFPolygon_copy", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool wy(CFPolygon* p0, CFPolygon* p1);

    [DllImport("", EntryPoint = "CFPolygon_unite", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool wz(CFPolygon* p0, CFRect* p1);

    [DllImport("", EntryPoint = "CFPolygon_getArea", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe double xa(CFPolygon* p0, CFPoint* p1);

    [DllImport("", EntryPoint = "CFPolygon_getBoundingBox", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void xb(CFPolygon* p0, CFPolygon* p1, CFRect* p2);

    [DllImport("", EntryPoint = "CFPolygon_Reverse", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void xc(CFPolygon* p0);

    [DllImport("", EntryPoint = "CFPolygon_makeClockwiseTo", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void xd(CFPolygon* p0, CFPolygon.drehsinn p1);

    [DllImport("", EntryPoint = "CFPolygon_containsPointOfLine", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPolygon* xe(CFPolygon* p0, CFPolygon* p1);

    [DllImport("", EntryPoint = "CFPolygon_normalize", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void xf(CFPolygon* p0, CFPolygon* p1, float p2);

    [DllImport("", EntryPoint = "CFPolygon_buffer", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void xg(CFPolygon* p0, CFPolygon* p1, double p2);

    [DllImport("", EntryPoint = "CFPolygon_symmetricdifference", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void xh(CFPolygon* p0, CFPolygon* p1, CFPolygon* p2);

    [DllImport("", EntryPoint = "CFPolygon_difference", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void xh(CFPolygon* p0, CFPolygon* p1, CFRect* p2);

    [DllImport("", EntryPoint = "CFPolygon_getEinzugswinkel", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe double xi(CFPolygon* p0);

    [DllImport("", EntryPoint = "CFPolygon_LineOfSymmetrieParaventPunkte", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void xj(CFPolygon* p0, float p1, StdInterop.bd* p2, [MarshalAs(UnmanagedType.U1)] bool p3);

    [DllImport("", EntryPoint = "CFPolygon_getPointFromRelativeDistanceToOpening", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPoint* xk(CFPolygon* p0, CFPoint* p1, float p2, [MarshalAs(UnmanagedType.U1)] bool p3);

    [DllImport("", EntryPoint = "CFPolygon_tFaktorenRungsumDrehsinn", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPoint* xl(CFPolygon* p0, CFPoint* p1);

    [DllImport("", EntryPoint = "CFPolygon_symmetrieStatus", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPolygon* xm(CFPolygon* p0, CFPolygon* p1);

    [DllImport("", EntryPoint = "CFPolygon_getRichtungsOversenerWinkel", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPolygon* xn(CFPolygon* p0, CFPolygon* p1);

    [DllImport("", EntryPoint = "CFPolygon_getBoundingBox", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFRect* xo(CFPolygon* p0, CFRect* p1);

    [DllImport("", EntryPoint = "CFPolygon_isSelfIntersecting", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool xp(CFPolygon* p0);

    [DllImport("", EntryPoint = "CFPolygon_intersect", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool xq(CFPolygon* p0, CFRect* p1);

    [DllImport("", EntryPoint = "CFPolygon_pointInPointArray", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void xr(CFPolygon* p0, CFPoint* p1, ulong p2, bool* p3);

    [DllImport("", EntryPoint = "CFPolygon_isInRect", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool xs(CFPolygon* p0, CFPoint* p1);

    [DllImport("", EntryPoint = "CFPolygon_isInRect", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool xs(CFPoint* p0, ulong p1, CFPoint* p2);

    [DllImport("", EntryPoint = "CFPolygon_getDrehsinn", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPolygon.drehsinn xt(CFPolygon* p0);

    [DllImport("", EntryPoint = "CFPolygon_getFlaecheninhalt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe double xu(CFPolygon* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

    [DllImport("", EntryPoint = "CFPolygon_mittelpunkt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPoint* xv(CFPolygon* p0, CFPoint* p1);

    [DllImport("", EntryPoint = "CFPolygon_getIncircleRadius", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe double xw(CFPolygon* p0);

    [DllImport("", EntryPoint = "CFPolygon_iterateLines", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void xx(CFPolygon* p0, StdInterop.aa* p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* xy(ulong p0);

    [DllImport("", EntryPoint = "CFPolygon_getPointsList", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void xz(CFPolygon* p0, StdInterop.z* p1);

    [DllImport("", EntryPoint = "CFPolygon_addPointsFromINIKeyName", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void xx(CFPolygon* p0, char* p1);

    [DllImport("", EntryPoint = "CFPolygon_toStr", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void xz(CFPolygon* p0, char* p1);

    [DllImport("", EntryPoint = "CFPolygon_getLinien", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPoint* ya(CFPolygon* p0);

    [DllImport("", EntryPoint = "CFPolygon_getPointCountFromIndex", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void yb(CFPolygon* p0, StdInterop.az* p1, ulong p2, ulong p3);

    [DllImport("", EntryPoint = "?CreatePointFSharedPtr@@YA?AV?$shared_ptr@VCFPoint@@@std@@AEBV12@_N@Z", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe StdInterop.az* CreatePointFSharedPtr(StdInterop.az* p0, CFPoint* p1, [MarshalAs(UnmanagedType.U1)] bool p2);

    [DllImport("", EntryPoint = "CFPolygon_getPointFromRelativeDistanceToOpening", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPolygon* xe(CFPolygon* p0, CFPoint* p1, float p2, ulong p3);

    [DllImport("", EntryPoint = "CFPolygon_clear", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void yc(CFPolygon* p0);

    [DllImport("", EntryPoint = "CFPolylineToPolyLineConnector", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPolygon* yd(CFPolyline* p0, CFPolygon* p1, float p2, uint p3);

    [DllImport("", EntryPoint = "CFPolygon_readFromXML", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void ye(CFPolygon* p0, CFPoint* p1, ulong p2);

    [DllImport("", EntryPoint = "CFPolygon_getLinien", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPolyline* wl(CFPolyline* p0);

    [DllImport("", EntryPoint = "CFPolygon_intersect", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPolygon* xe(CFPolygon* p0, CFRect* p1);

    [DllImport("", EntryPoint = "CFRect_new", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFRect* wb(CFRect* p0, float p1, float p2, float p3, float p4);

    [DllImport("", EntryPoint = "CFPolygon_swap", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void yf(CFPolygon* p0, CFPolygon* p1);

    [DllImport("", EntryPoint = "CFPolygon_resetPointsList", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void yg(CFPolygon* p0);

    [DllImport("", EntryPoint = "CFPolygon_new", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPolygon* xe(CFPolygon* p0);

    [DllImport("", EntryPoint = "CFPolygon_getPointCount", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe ulong yh(CFPolygon* p0);

    [DllImport("", EntryPoint = "CFPolygon_isClockwiseTo", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool yi(CFPolygon* p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void ve(void* p0);

    [DllImport("", EntryPoint = "CFPolygonSplitter_splitPolygonBy", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool yj(CFPolygonSplitter* p0, ulong p1, CFPolyline* p2, long* p3, long* p4);

    [DllImport("", EntryPoint = "CFPolygonSplitter_getNumberOfPolygons", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe ulong yk(CFPolygonSplitter* p0);

    [DllImport("", EntryPoint = "CFPolygonSplitter_splitPolygonAt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool yl(CFPolygonSplitter* p0);

    [DllImport("", EntryPoint = "CFPolygonSplitter_splitPolygonBy", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool ym(CFPolygonSplitter* p0, CFPolyPolygon* p1, long p2);

    [DllImport("", EntryPoint = "CFPolygonSplitter_splitPolygonBy", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool yn(CFPolygonSplitter* p0, CFPolygon* p1, long p2);

    [DllImport("", EntryPoint = "CFPolygonSplitter_splitPolygonTo", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void yo(CFPolygonSplitter* p0);

    [DllImport("", EntryPoint = "CFPolygonSplitter_setEvent", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPolygonSplitter* yp(CFPolygonSplitter* p0, IFPolygonSplitterEvent* p1);

    [DllImport("", EntryPoint = "CPolylineConcatenation_tryAddPolyline", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool yq(CPolylineConcatenation* p0);

    [DllImport("", EntryPoint = "CPolylineConcatenation_setUpdateConnectivity", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void yr(CPolylineConcatenation* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe CLineConcatenationObject* ys(CLineConcatenationObject* p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void yt(CLineConcatenationObject* p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe StdInterop.cc* yu(StdInterop.cc* p0, uint* p1, StdInterop._Container_base0* p2);

    [DllImport("", EntryPoint = "CPolylineConcatenation_getConcatenatedPointsCount", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe ulong yv(CPolylineConcatenation* p0);

    [DllImport("", EntryPoint = "CPolylineConcatenation_getConnectivity", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool yw(CPolylineConcatenation* p0, ulong p1, CFPoint** p2, ulong* p3, StdInterop.q** p4, StdInterop.bz** p5);

    [DllImport("", EntryPoint = "CPolylineConcatenation_clear", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void yx(CPolylineConcatenation* p0);

    [DllImport("", EntryPoint = "CPolylineConcatenation_clearConnectivity", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void yy(CPolylineConcatenation* p0);

    [DllImport("", EntryPoint = "CPolylineConcatenation_calculateConnectivity", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void yz(CPolylineConcatenation* p0, CConcatenationObject* p1);

    [DllImport("", EntryPoint = "CPolylineConcatenation_GetComponentAt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CPolylineConcatenation* za(CPolylineConcatenation* p0, ulong p1);

    [DllImport("", EntryPoint = "FPolygonCollection_clear", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void zb(FPolygonCollection* p0);

    [DllImport("", EntryPoint = "_getptd", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void zc(StdInterop.w* p0);

    [DllImport("", EntryPoint = "_zstd_swap_0@@YAXAEAVpcomplex@@0@Z", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void zd(StdInterop.ab* p0);

    [DllImport("", EntryPoint = "?_Copy_opt@_Container_base12@std@@IEAAAEAV?$vector@UV?$span@$$CBN$0?0@@stdext@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@2@@2@AEBV?$vector@UV?$span@$$CBN$0?0@@stdext@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@2@@2@U_General_ptr_iterator@32@@Z", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe StdInterop.w* ze(StdInterop.w* p0, StdInterop.ab* p1, int p2);

    [DllImport("", EntryPoint = "?data@?$vector@UV?$span@$$CBN$0?0@@stdext@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@QEBAAEBQEBNXZ", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe sbyte* zf(StdInterop.ab* p0);

    [DllImport("", EntryPoint = "_zstd_Cmemmove_s", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void zg(StdInterop.ab* p0, sbyte* p1, sbyte* p2, sbyte* p3);

    [DllImport("", EntryPoint = "?begin@?$vector@UV?$span@$$CBN$0?0@@stdext@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@QEAA?AV?$_Vector_iterator@U?$_Vector_val@U?$_Simple_types@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@@2@XZ", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* zh(StdInterop.ab* p0);

    [DllImport("", EntryPoint = "_zstd_Copy_backward_unchecked_0@@YAPEAVcomplex@@PEBV1@00PEAV1@@Z", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void zi(StdInterop.ab* p0, sbyte* p1, sbyte* p2, sbyte* p3);

    [DllImport("", EntryPoint = "?_Tidy@?$vector@UV?$span@$$CBN$0?0@@stdext@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@AEAAXXZ", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void zj(StdInterop.ab* p0, int p1);

    [DllImport("", EntryPoint = "?data@?$vector@NV?$allocator@N@std@@@std@@QEAAPEANXZ", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe sbyte* zk(StdInterop.ab* p0);

    [DllImport("", EntryPoint = "?end@?$vector@UV?$span@$$CBN$0?0@@stdext@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@QEBA?AV?$_Vector_const_iterator@U?$_Vector_val@U?$_Simple_types@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@@2@XZ", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe sbyte* zl(StdInterop.ab* p0);

    [DllImport("", EntryPoint = "?end@?$vector@UV?$span@$$CBN$0?0@@stdext@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@QEAA?AV?$_Vector_const_iterator@U?$_Vector_val@U?$_Simple_types@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@@2@XZ", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* zm(StdInterop.ab* p0);

    [DllImport("", EntryPoint = "?end@?$vector@UV?$span@$$CBN$0?0@@stdext@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@QEAA?AV?$_Vector_iterator@U?$_Vector_val@U?$_Simple_types@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@@2@XZ", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe sbyte* zn(StdInterop.ab* p0);

    [DllImport("", EntryPoint = "?_Alloc@?$_Vector_alloc@U?$_Vec_base_types@UV?$span@$$CBN$0?0@@stdext@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@std@@U?$_Default_allocate_traits@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@@std@@QEAAAEAV?$_Compressed_pair@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@std@@V?$_Vector_val@U?$_Simple_types@UV?$span@$$CBN$0?0@@stdext@@@std@@@2@$00@2@XZ", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe StdInterop.ac* zo(StdInterop.ac* p0);

    [DllImport("", EntryPoint = "_zstd_Uninitialized_copy_maybe_overlapping_0@@YAPEANPEBN00PEAN@Z", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void zg(StdInterop.ab* p0, sbyte* p1, sbyte* p2);

    [DllImport("", EntryPoint = "?_Unchecked_end@?$vector@UV?$span@$$CBN$0?0@@stdext@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@QEAA?AV?$_Vector_iterator@U?$_Vector_val@U?$_Simple_types@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@@2@XZ", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe StdInterop.ab* zp(StdInterop.ab* p0);

    [DllImport("", EntryPoint = "CFPolyPolygon_initiate", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void zq(CFPolyPolygon* p0);

    [DllImport("", EntryPoint = "CFPolyPolygon_getOuterPolygon", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPolygon* zr(CFPolyPolygon* p0);

    [DllImport("", EntryPoint = "CFPolyPolygon_transformPoint", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPoint* zs(CFPolyPolygon* p0, CFPoint* p1, StdInterop.cj* p2, float p3);

    [DllImport("", EntryPoint = "?begin@?$vector@_NV?$allocator@_N@std@@@std@@QEAA?AV?$_Vector_iterator@V?$_Vector_val@U?$_Simple_types@_N@std@@@std@@@2@XZ", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe PointCollection.iterator* zt(PointCollection* p0, PointCollection.iterator* p1);

    [DllImport("", EntryPoint = "?end@?$vector@_NV?$allocator@_N@std@@@std@@QEAA?AV?$_Vector_iterator@V?$_Vector_val@U?$_Simple_types@_N@std@@@std@@@2@XZ", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe PointCollection.iterator* zu(PointCollection* p0, PointCollection.iterator* p1);

    [DllImport("", EntryPoint = "CFPolyPolygon_mergedAreaPoints", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe FPolygonCollection* zv(CFPolyPolygon* p0, FPolygonCollection* p1);

    [DllImport("", EntryPoint = "CFPolyPolygon_getMergedArea", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPolygon* zw(CFPolyPolygon* p0, CFPolygon* p1);

    [DllImport("", EntryPoint = "CFPolyPolygon_exists", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool zx(CFPolyPolygon* p0, CFPolyPolygon* p1);

    [DllImport("", EntryPoint = "CFPolyPolygon_validInnerPolygonStructure", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool zy(CFPolyPolygon* p0, StdInterop.cm* p1);

    [DllImport("", EntryPoint = "CFPolyPolygon_ensureOuterPolygonIsThePolygonWithHighestArea", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void zz(CFPolyPolygon* p0, CFPoint* p1, ulong p2);

    [DllImport("", EntryPoint = "CFPolyPolygon_deleteAllInnerPolygons", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void aaa(CFPolyPolygon* p0);

    [DllImport("", EntryPoint = "CFPolyPolygon_getRelativeDistancesToOpening", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe float* aab(CFPolyPolygon* p0);

    [DllImport("", EntryPoint = "CFPolyPolygon_deteleteInnerPolygon", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool aac(CFPolyPolygon* p0, ulong p1);

    [DllImport("", EntryPoint = "CFPolyPolygon_getCountInnerPolygons", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe ulong aad(CFPolyPolygon* p0);

    [DllImport("", EntryPoint = "CFPolyPolygon_setInnerPolygonFirst", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool aae(CFPolyPolygon* p0, ulong p1, CFPolyPolygon* p2);

    [DllImport("", EntryPoint = "CFPolyPolygon_getInnerPolygon", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPolygon* aaf(CFPolyPolygon* p0, ulong p1);

    [DllImport("", EntryPoint = "CFPolyPolygon_normalize", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void aag(CFPolyPolygon* p0, CFPolyPolygon* p1, float p2, float p3);

    [DllImport("", EntryPoint = "CFPolyPolygon_buffer", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void aah(CFPolyPolygon* p0, CFPolyPolygon* p1, float p2);

    [DllImport("", EntryPoint = "CFPolyPolygon_buffer2", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void aai(CFPolyPolygon* p0, CFPolyPolygon* p1, float p2);

    [DllImport("", EntryPoint = "CFPolyPolygon_isSymmetrischTo", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool aaj(CFPolyPolygon* p0, CFPolyPolygon* p1, uint p2);

    [DllImport("", EntryPoint = "CFPolyPolygon_intersectsWith", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void aak(CFPolyPolygon* p0, CFPolyPolygon* p1, float p2);

    [DllImport("", EntryPoint = "CFPolyPolygon_arrayTransformation", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void aal(CFPolyPolygon* p0, CFPolyPolygon* p1, IFPointTransformation* p2);

    [DllImport("", EntryPoint = "CFPolyPolygon_arrayTransformation", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void aal(CFPolyPolygon* p0, CFPolyPolygon* p1, ElleMex.tagMatrix* p2);

    [DllImport("", EntryPoint = "CFPolyPolygon_contains", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool aam(CFPolyPolygon* p0, CFPolyPolygon* p1, ulong p2);

    [DllImport("", EntryPoint = "CFPolyPolygon_isInRect", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool aan(CFPolyPolygon* p0, CFPolygon* p1);

    [DllImport("", EntryPoint = "CFPolyPolygon_isInRect", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool aan(CFPolyPolygon* p0, CFPolyPolygon* p1);

    [DllImport("", EntryPoint = "CFPolyPolygon_isInRect", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool aao(CFPolyPolygon* p0, CFPolygon* p1);

    [DllImport("", EntryPoint = "CFPolyPolygon_isInRect", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool aao(CFPolyPolygon* p0, CFPolyPolygon* p1);

    [DllImport("", EntryPoint = "CFPolyPolygon_getArea", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe double aap(CFPolyPolygon* p0, CFPoint* p1);

    [DllImport("", EntryPoint = "CFPolyPolygon_calculateOpeningPoints", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool aaq(CFPolyPolygon* p0, CFPolyPolygon* p1, CFPoint* p2, CFPoint* p3, CFPoint* p4);

    [DllImport("", EntryPoint = "CFPolyPolygon_getBoundingBox", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void aar(CFPolyPolygon* p0, CFPolyPolygon* p1, CFRect* p2);

    [DllImport("", EntryPoint = "CFPolyPolygon_invert", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void aas(CFPolyPolygon* p0);

    [DllImport("", EntryPoint = "CFPolyPolygon_resample", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void aat(CFPolyPolygon* p0, CFPolyPolygon* p1, double p2);

    [DllImport("", EntryPoint = "CFPolyPolygon_erase", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void aau(CFPolyPolygon* p0, CFRect* p1, CFPolyPolygon* p2);

    [DllImport("", EntryPoint = "CFPolyPolygon_difference", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void aau(CFPolyPolygon* p0, CFPolyPolygon* p1, CFPolyPolygon* p2);

    [DllImport("", EntryPoint = "CFPolyPolygon_splitMergedAreas", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void aav(CFPolyPolygon* p0, CFPolyPolygon* p1, ulong p2);

    [DllImport("", EntryPoint = "CFPolyPolygon_symmetricdifference", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void aav(CFPolyPolygon* p0, CFPolyPolygon* p1, CFPolyPolygon* p2);

    [DllImport("", EntryPoint = "CFPolyPolygon_condense", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void aaw(CFPolyPolygon* p0, CFPolyPolygon* p1, ulong p2);

    [DllImport("", EntryPoint = "CFPolyPolygon_mergedAreasCondensePolygonWithHoles", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void aax(CFPolyPolygon* p0, void* p1, CFPolyline* p2, StdInterop.bc* p3);

    [DllImport("", EntryPoint = "CFPolyPolygon_calculateOpeningPoints_Reset", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void aay(void* p0);

    [DllImport("", EntryPoint = "CFPolyPolygon_calculateOpeningPoints_Init0", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* aaz(CFPolyPolygon* p0);

    [DllImport("", EntryPoint = "CFPolyPolygon_mergedAreasCondensePolygon", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void aax(CFPolyPolygon* p0, CFPolyline* p1, StdInterop.bc* p2);

    [DllImport("", EntryPoint = "CFPolyPolygon_difference", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void aaw(CFPolyPolygon* p0, CFPolyPolygon* p1, CFPolyPolygon* p2);

    [DllImport("", EntryPoint = "CFPolyPolygon_difference", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void aaw(CFPolyPolygon* p0, CFPolyPolygon* p1, CFRect* p2);

    [DllImport("", EntryPoint = "CFPolyPolygon_getSkalierungsvektor", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPoint* aba(CFPolyPolygon* p0, CFPoint* p1, CFPoint* p2);

    [DllImport("", EntryPoint = "CFPolyPolygon_mergedAreaPoints", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPolygon* abb(CFPolyPolygon* p0, CFPolygon* p1);

    [DllImport("", EntryPoint = "CFPolyPolygon_mergedAreasPoints", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPolygon* abc(CFPolyPolygon* p0, CFPolygon* p1);

    [DllImport("", EntryPoint = "CFPolyPolygon_getBoundingBox", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFRect* abd(CFPolyPolygon* p0, CFRect* p1);

    [DllImport("", EntryPoint = "CFPolyPolygon_isClockwise", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool abe(CFPolyPolygon* p0);

    [DllImport("", EntryPoint = "CFPolyPolygon_subtractIfTouch", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool abf(CFPolyPolygon* p0, CFPolyPolygon* p1);

    [DllImport("", EntryPoint = "CFPolyPolygon_intersectsWith", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool abg(CFPolyPolygon* p0, CFRect* p1);

    [DllImport("", EntryPoint = "CFPolyPolygon_arrayTransformation", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void abh(CFPolyPolygon* p0, CFPoint* p1, ulong p2, bool* p3);

    [DllImport("", EntryPoint = "CFPolyPolygon_isInRect", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool abi(CFPolyPolygon* p0, CFPoint* p1);

    [DllImport("", EntryPoint = "CFPolyPolygon_getEinzugswinkel", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe double abj(CFPolyPolygon* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

    [DllImport("", EntryPoint = "CFPolyPolygon_middlePoint", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPoint* abk(CFPolyPolygon* p0, CFPoint* p1);

    [DllImport("", EntryPoint = "CFPolyPolygon_getIncircleRadius", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe double abl(CFPolyPolygon* p0);

    [DllImport("", EntryPoint = "CFPolyPolygon_iterateLines", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void abm(CFPolyPolygon* p0, StdInterop.aa* p1);

    [DllImport("", EntryPoint = "CFPolyPolygon_getPointsList", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void abn(CFPolyPolygon* p0, StdInterop.z* p1);

    [DllImport("", EntryPoint = "CFPolyPolygon_addPointsFromINIKeyName", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void abm(CFPolyPolygon* p0, char* p1);

    [DllImport("", EntryPoint = "CFPolyPolygon_toStr", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void abn(CFPolyPolygon* p0, char* p1);

    [DllImport("", EntryPoint = "CFPolyPolygon_add", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void abo(CFPolyPolygon* p0, CFPolygon* p1);

    [DllImport("", EntryPoint = "?GetPointCountFromIndexFuncInt@@YA?AV?$function@$$A6AHW4Wrapper@?$LtOGLGen@BriveVik_Geometry_Core@@@@@Z@std@@PEAAV012@_K@Z", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe StdInterop.ce* GetPointCountFromIndexFuncInt(StdInterop.ce* p0, int* p1, ulong p2);

    [DllImport("", EntryPoint = "CFPolyPolygon_clear", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void abp(CFPolyPolygon* p0);

    [DllImport("", EntryPoint = "?GetPointCountFromIndexFunc@@YA?AV?$function@$$A6A_K_KAEBVCFPolyPolyline@@@Z@std@@PEAV3@_K@Z", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe StdInterop.ce* GetPointCountFromIndexFunc(StdInterop.ce* p0, ulong* p1, ulong p2);

    [DllImport("", EntryPoint = "CFPolyPolygon_getPointCountFromIndex", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void abq(CFPolyPolygon* p0, StdInterop.az* p1, ulong p2, StdInterop.ce* p3, ulong p4);

    [DllImport("", EntryPoint = "CFPolyPolygon_resample", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPolyPolygon* abr(CFPolyPolygon* p0, CFRect* p1);

    [DllImport("", EntryPoint = "CFPolyPolygon_Reverse", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void abs(CFPolyPolygon* p0, CFPolyPolygon* p1);

    [DllImport("", EntryPoint = "CFPolyPolygon_resample", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPolyPolygon* abr(CFPolyPolygon* p0, CFPolyPolygon* p1);

    [DllImport("", EntryPoint = "CFPolyPolygon_resample", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPolyPolygon* abr(CFPolyPolygon* p0, CFPolygon* p1);

    [DllImport("", EntryPoint = "?_Tidy_deallocate@_Compressed_pair@std@@QEAAXXZ", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void abt(CFPolyPolygon* p0);

    [DllImport("", EntryPoint = "?resize@?$vector@PEAVCFPolygon@@V?$allocator@PEAVCFPolygon@@@std@@@std@@QEAA_K_KAEBQEAVCFPolygon@@@Z", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPolyPolygon* abr(CFPolyPolygon* p0);

    [DllImport("", EntryPoint = "?size@?$vector@PEAVCFPolygon@@V?$allocator@PEAVCFPolygon@@@std@@@std@@QEBA_KXZ", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe ulong abu(CFPolyPolygon* p0);

    [DllImport("", EntryPoint = "?max_size@?$vector@PEAVCFPolygon@@V?$allocator@PEAVCFPolygon@@@std@@@std@@QEBA_KXZ", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe ulong abv(CFPolyPolygon* p0);

    [DllImport("", EntryPoint = "?empty@?$vector@PEAVCFPolygon@@V?$allocator@PEAVCFPolygon@@@std@@@std@@QEBA_NXZ", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool abw(CFPolyPolygon* p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe cf* abx(cf* p0, CFPolyPolyline* p1);

    [DllImport("", EntryPoint = "CFPolyPolyline_copyFrom", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool aby(CFPolyPolyline* p0, CFPolyPolygon* p1);

    [DllImport("", EntryPoint = "_vectorcall_zstd_Cmemmove", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool abz(CFPolyPolyline* p0, CFPolyPolyline* p1);

    [DllImport("", EntryPoint = "CFPolyPolyline_end", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void aca(CFPolyPolyline* p0, CFPolyPolyline* p1, ulong p2);

    [DllImport("", EntryPoint = "CFPolyPolyline_transformPoint", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void aca(CFPolyPolyline* p0, CFPolyPolyline* p1, CFPolyPolyline* p2);

    [DllImport("", EntryPoint = "CFPolyPolyline_violatePrimaryPolyline", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPolyline* acb(CFPolyPolyline* p0);

    [DllImport("", EntryPoint = "CFRect_contains", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool acc(CFRect* p0, CFRect* p1);

    [DllImport("", EntryPoint = "CFPolyPolyline_getFirstStrokeDistances", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe float* acd(CFPolyPolyline* p0);

    [DllImport("", EntryPoint = "PolyPolyLine_getLineCount", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe ulong ace(CFPolyPolyline* p0);

    [DllImport("", EntryPoint = "CFPolyPolyline_violatePrimaryPolyline", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPolyline* acf(CFPolyPolyline* p0, ulong p1);

    [DllImport("", EntryPoint = "CFPolyPolyline_resample", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void acg(CFPolyPolyline* p0, CFPolyPolyline* p1, float p2);

    [DllImport("", EntryPoint = "CFPolyPolyline_resample", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void ach(CFPolyPolyline* p0, CFPolyPolyline* p1, double p2);

    [DllImport("", EntryPoint = "CFPolyPolyline_arrayTransformation", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void aci(CFPolyPolyline* p0, CFPolyPolyline* p1, IFPointTransformation* p2);

    [DllImport("", EntryPoint = "CFPolyPolyline_arrayTransformation", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void aci(CFPolyPolyline* p0, CFPolyPolyline* p1, ElleMex.tagMatrix* p2);

    [DllImport("", EntryPoint = "CFPolyPolyline_getLength", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe double acj(CFPolyPolyline* p0, float p1);

    [DllImport("", EntryPoint = "CFPolyPolyline_sample", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPoint* ack(CFPolyPolyline* p0, CFPoint* p1, float p2);

    [DllImport("", EntryPoint = "CFPolyPolyline_last", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe double acl(CFPolyPolyline* p0, CFPoint* p1);

    [DllImport("", EntryPoint = "CFPolyPolyline_Polygon", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPolygon* acm(CFPolyPolyline* p0, CFPolygon* p1);

    [DllImport("", EntryPoint = "CFPolyPolyline_getBoundingBox", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFRect* acn(CFPolyPolyline* p0, CFRect* p1);

    [DllImport("", EntryPoint = "CFPolyPolyline_getLinien", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe ulong aco(CFPolyPolyline* p0);

    [DllImport("", EntryPoint = "CFPolyPolyline_length", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe double acp(CFPolyPolyline* p0);

    [DllImport("", EntryPoint = "CFPolyPolyline_addPolyLine", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void acq(CFPolyPolyline* p0, CFPolyline* p1);

    [DllImport("", EntryPoint = "CFPolyPolyline_clear", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void acr(CFPolyPolyline* p0);

    [DllImport("", EntryPoint = "CFPolyPolyline_transformPoint", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void acs(CFPolyPolyline* p0, StdInterop.az* p1, ulong p2, StdInterop.ce* p3, ulong p4);

    [DllImport("", EntryPoint = "CFPolyPolyline_violateSecondaryPolyline", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void act(CFPolyPolyline* p0, CFPolyPolyline* p1);

    [DllImport("", EntryPoint = "CFPolyPolyline_first", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPolyPolyline* acu(CFPolyPolyline* p0, CFPolyPolygon* p1);

    [DllImport("", EntryPoint = "CFPolyPolyline_first", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPolyPolyline* acu(CFPolyPolyline* p0, CFPolyPolyline* p1);

    [DllImport("", EntryPoint = "CFPolyPolyline_first", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPolyPolyline* acu(CFPolyPolyline* p0, CFPolyline* p1);

    [DllImport("", EntryPoint = "CFPolyPolyline_initiate", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void acv(CFPolyPolyline* p0);

    [DllImport("", EntryPoint = "CFPolyPolyline_last", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPolyPolyline* acu(CFPolyPolyline* p0);

    [DllImport("", EntryPoint = "CFQuadtree_addGeometryInformationProvider", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void acw(CFQuadtree* p0, IFQuadtreeGeometryInformationProvider* p1);

    [DllImport("", EntryPoint = "CFQuadtree_getQuadKeys", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void acx(CFQuadtree* p0, CFPolyPolygon* p1, CFQuadtree.TouchedCheckMode p2, StdInterop.co* p3);

    [DllImport("", EntryPoint = "CFQuadtree_getQuadKeys", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void acx(CFQuadtree* p0, CFRect* p1, CFQuadtree.TouchedCheckMode p2, StdInterop.co* p3);

    [DllImport("", EntryPoint = "CFQuadtree_getQuadKeys", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void acy(CFQuadtree* p0, CFPoint* p1, StdInterop.co* p2);

    [DllImport("", EntryPoint = "CFQuadtree_getQuadKeys", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void acz(CFQuadtree* p0, CFPoint* p1, StdInterop.co* p2);

    [DllImport("", EntryPoint = "CFQuadtree_setGeometryBox", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void ada(CFQuadtree* p0, CFRect* p1, ulong p2);

    [DllImport("", EntryPoint = "CFQuadtree_initiateGeometries", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void adb(CFQuadtree* p0);

    [DllImport("", EntryPoint = "CFQuadtree_iterateLeafNode", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void adc(CFQuadtree* p0, void* p1);

    [DllImport("", EntryPoint = "CFQuadtree_clear", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void ade(CFQuadtree* p0);

    [DllImport("", EntryPoint = "CFQuadtree_new", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFQuadtree* adf(CFQuadtree* p0);

    [DllImport("", EntryPoint = "CFQuadtree_new", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void adg(CFRect* p0, float p1, float p2, float p3, float p4);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPoint* adh(CFPoint* p0, CFPolyPolygon* p1, int p2);

    [DllImport("", EntryPoint = "CFVoronoiCreator_init_m_sites", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void adi(CFVoronoiCreator* p0, StdInterop.cv* p1);

    [DllImport("", EntryPoint = "CFVoronoiCreator_addSites", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void adj(CFVoronoiCreator* p0, StdInterop.cv* p1);

    [DllImport("", EntryPoint = "CFVoronoiCreator_init_poly_points", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void adk(CFVoronoiCreator* p0, CFRect* p1, StdInterop.cv* p2);

    [DllImport("", EntryPoint = "CFVoronoiCreator_High16Set_m_sites", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe ulong adl(CFVoronoiCreator* p0);

    [DllImport("", EntryPoint = "CFRect_new", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFRect* wb(CFRect* p0, CFPoint* p1, CFPoint* p2);

    [DllImport("", EntryPoint = "CFRect_swap", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void adm(CFRect* p0, CFRect* p1);

    [DllImport("", EntryPoint = "CFRect_getBottomRight", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPoint* adn(CFRect* p0, CFPoint* p1);

    [DllImport("", EntryPoint = "CFRect_getTopLeft", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPoint* ado(CFRect* p0, CFPoint* p1);

    [DllImport("", EntryPoint = "CFRect_new", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFRect* wb(CFRect* p0, CFRect* p1);

    [DllImport("", EntryPoint = "CFVoronoiCreator_init_m_linesites", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void adp(CFVoronoiCreator* p0, CLabeledFPoint* p1);

    [DllImport("", EntryPoint = "CFRect_pointsDontOverlap", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool adq(CFRect* p0, CFRect* p1, CFRect* p2);

    [DllImport("", EntryPoint = "?Copy@CFVoronoiCreator@@QEBA?AV1@XZ", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFVoronoiCreator* adr(CFVoronoiCreator* p0);

    [DllImport("", EntryPoint = "?swap@CFGstv@@QEAAXAEAPEAU?$GeometricShortestTransvector@NU?$vec2@N@Eigen@@Uhypot2d@LtMath@@$0A@@@@Z", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void ads(NativeCoveredArea* p0, CFPoint* p1);

    [DllImport("", EntryPoint = "?Copy@CFGstv@@QEBA?AV1@XZ", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe NativeCoveredArea* adt(NativeCoveredArea* p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe CFPoint* CreateCFPointArray(int p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void DeleteCFPointArray(CFPoint* p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* _getFiberPtrId();

    [DllImport("", EntryPoint = "_cexit", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void _cexit();

    [DllImport("", EntryPoint = "Sleep", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void Sleep([MarshalAs(UnmanagedType.U4)] uint p0);

    [DllImport("", EntryPoint = "abort", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void abort();

    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern void __security_init_cookie();

    [DllImport("", EntryPoint = "__FrameUnwindFilter", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    [DllImport("", EntryPoint = "__current_exception_context", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void** __current_exception_context();

    [DllImport("", EntryPoint = "terminate", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void terminate();

    [DllImport("", EntryPoint = "__current_exception", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void** __current_exception();

    internal static unsafe ulong MaxCountForBytes(StdInterop.q* a)
    {
        return (ulong)2305843009213693951L;
    }

    internal static unsafe ulong* AllocateUlongArray(StdInterop.af* a, ulong _Count)
    {
        // Counts above this bound would overflow the byte size when multiplied by 8, so the
        // overflow path runs before any allocation is attempted.
        if (_Count > 2305843009213693951UL)
        {
            mg();
        }
        // The multiply cannot wrap because the count has already been checked against the bound,
        // for example 3 elements give 24 bytes.
        var _Bytes = _Count * 8UL;
        void* _Ptr;

        // A zero count returns a null buffer instead of allocating, so callers must accept null
        // for empty storage.
        if (_Bytes == 0UL)
        {
            _Ptr = null;
        }
        else
        {
            // Requests of 4096 bytes or more go through a separate allocation path, and smaller
            // ones use the plain allocator. The matching release has to apply the same threshold.
            if (_Bytes >= 4096UL)
            {
                _Ptr = mh(_Bytes);
            }
            else
            {
                _Ptr = @new(_Bytes);
            }
        }

        return (ulong*)_Ptr;
    }

    internal static unsafe sbyte* AllocateByteBuffer(StdInterop.ad* a, ulong _Count)
    {
        // A byte buffer has an element size of one, so the count is the byte size and no overflow
        // check is needed before allocating.
        void* _Ptr;

        if (_Count == 0UL)
        {
            _Ptr = null;
        }
        else
        {
            // The 4096-byte split matches the one in the typed allocators, so every buffer size
            // takes the same route.
            if (_Count >= 4096UL)
            {
                _Ptr = mh(_Count);
            }
            else
            {
                _Ptr = @new(_Count);
            }
        }

        return (sbyte*)_Ptr;
    }

    internal static unsafe sbyte* AllocateByteBufferFromPointer(StdInterop.ad* _Al, ulong* _Count)
    {
        // The count is read through the pointer and passed on unchanged; the cast through long
        // does not alter the value.
        return AllocateByteBuffer(_Al, (ulong)(long)*_Count);
    }

    internal static unsafe sbyte* ToBytePointer(sbyte* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// The native exception is handed to the managed geometry exception path. A return of -1 tells
    /// the vectored handler chain to continue execution.
    /// </summary>
    internal static unsafe int MConverterVectoredExceptionHandler(_EXCEPTION_POINTERS* ExceptionInfo)
    {
        _ThrowGeometryException(ExceptionInfo);
        return -1;
    }

    internal static void MInitInstance()
    {
        BriveVik.Geometry.Config.Initialize();
    }

    /// <summary>
    /// A null log pointer is ignored, so native code may report an exception without a message.
    /// </summary>
    internal static unsafe void DefaultTraceUnmanagedException(sbyte* log)
    {
        if (log != null)
        {
            // The native text is decoded as ANSI, so non-ASCII characters depend on the system
            // code page.
            Trace.TraceError(Marshal.PtrToStringAnsi((IntPtr)log));
        }
    }

    /// <summary>
    /// The slot holds a GCHandle stored as a 64-bit integer. It must have been filled by
    /// AllocPointArrayHandle and not yet freed, or the handle lookup fails.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe BriveVik.Geometry.PointArrayFTransformation ReadPointArrayTransform(aw* a)
    {
        // The cast throws if the handle target is some other type. A handle that was allocated but
        // never set yields null.
        var par = (BriveVik.Geometry.PointArrayFTransformation)GCHandle.FromIntPtr((IntPtr)(*(long*)a)).Target;
        return par;
    }

    [SecuritySafeCritical]
    internal static unsafe BriveVik.Geometry.PointArrayFTransformation ReadPointArrayTransformAlt(aw* a)
    {
        var par = (BriveVik.Geometry.PointArrayFTransformation)GCHandle.FromIntPtr((IntPtr)(*(long*)a)).Target;
        return par;
    }

    /// <summary>
    /// Replaces the target of the existing handle instead of allocating a new one, so the slot
    /// keeps its identity across updates.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe aw* SetPointArrayTransform(aw* a, BriveVik.Geometry.PointArrayFTransformation t)
    {
        var ptr = (IntPtr)(*(long*)a);
        var par = (GCHandle)ptr;
        par.Target = t;
        return a;
    }

    /// <summary>
    /// The slot is zeroed after Free so that a later read sees an empty slot and does not reuse a
    /// released handle.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreePointArrayHandle(aw* a)
    {
        var ptr = (IntPtr)(*(long*)a);
        var par = (GCHandle)ptr;
        par.Free();
        *(long*)a = 0L;
    }

    /// <summary>
    /// The handle is created with a null target and is set later. Each slot must be freed exactly
    /// once, or the handle leaks.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe aw* AllocPointArrayHandle(aw* a)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc((object)null);
        *(long*)a = (long)value.ToPointer();
        return a;
    }

    /// <summary>
    /// Reads the transformation through the same GCHandle-in-slot layout as the point array
    /// variant.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe BriveVik.Geometry.PointFTransformation ReadPointFTransform(ax* a)
    {
        var par = (BriveVik.Geometry.PointFTransformation)GCHandle.FromIntPtr((IntPtr)(*(long*)a)).Target;
        return par;
    }

    [SecuritySafeCritical]
    internal static unsafe BriveVik.Geometry.PointFTransformation ReadPointFTransformAlt(ax* a)
    {
        var par = (BriveVik.Geometry.PointFTransformation)GCHandle.FromIntPtr((IntPtr)(*(long*)a)).Target;
        return par;
    }

    /// <summary>
    /// Updates the target in place. The slot must already hold a live handle from
    /// AllocPointFTransformHandle.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe ax* SetPointFTransform(ax* a, BriveVik.Geometry.PointFTransformation t)
    {
        var ptr = (IntPtr)(*(long*)a);
        var par = (GCHandle)ptr;
        par.Target = t;
        return a;
    }

    /// <summary>
    /// Frees the handle and clears the slot, so calling it a second time on the same slot is not
    /// valid.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreePointFTransformHandle(ax* a)
    {
        var ptr = (IntPtr)(*(long*)a);
        var par = (GCHandle)ptr;
        par.Free();
        *(long*)a = 0L;
    }

    /// <summary>
    /// Allocates an empty handle and writes it into the first 8 bytes of the slot.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe ax* AllocPointFTransformHandle(ax* a)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc((object)null);
        *(long*)a = (long)value.ToPointer();
        return a;
    }

    /// <summary>
    /// Null input gives a null string, because PtrToStringAnsi returns null for a zero pointer.
    /// </summary>
    internal static unsafe string PtrToAnsiString(sbyte* s)
    {
        var par = (IntPtr)s;
        return Marshal.PtrToStringAnsi(par);
    }

    internal static unsafe void ReleaseBbBuffer(StdInterop.bb* a)
    {
        ns(a);
    }

    internal static unsafe void ReleaseBcBuffer(StdInterop.bc* a)
    {
        nt(a);
    }

    internal static unsafe void ReleaseBdBuffer(StdInterop.bd* a)
    {
        nu(a);
    }

    /// <summary>
    /// The comparison is between the addresses the two slots hold, as unsigned values. On a tie the
    /// left slot wins.
    /// </summary>
    internal static unsafe sbyte** MaxPointer(sbyte** _Left, sbyte** _Right)
    {
        sbyte** _First;

        if ((ulong)(*(long*)_Left) >= (ulong)(*(long*)_Right))
        {
            _First = _Left;
        }
        else
        {
            _First = _Right;
        }

        return _First;
    }

    internal static unsafe sbyte* Identity(sbyte* _Val)
    {
        return _Val;
    }

    internal static int EndOfFileValue()
    {
        return -1;
    }

    /// <summary>
    /// The end-of-file value -1 is mapped to 0, and every other value passes through unchanged.
    /// </summary>
    internal static int MetaToInt(int _Meta)
    {
        int _Ch;

        if (_Meta == -1)
        {
            _Ch = 0;
        }
        else
        {
            _Ch = _Meta;
        }

        return _Ch;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool CharCodesEqual(int _Left, int _Right)
    {
        return _Left == _Right;
    }

    /// <summary>
    /// Going through byte keeps negative chars in the range 0..255, so 0xFF becomes 255 rather than
    /// -1.
    /// </summary>
    internal static int CharToInt(sbyte _Ch)
    {
        return (byte)_Ch;
    }

    /// <summary>
    /// Only the low 8 bits survive, so 256 becomes 0.
    /// </summary>
    internal static sbyte IntToChar(int _Meta)
    {
        return (sbyte)(byte)_Meta;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool CharsEqual(sbyte _Left, sbyte _Right)
    {
        return _Left == _Right;
    }

    internal static unsafe ulong MaxCountForBb(StdInterop.bb* a)
    {
        return (ulong)1152921504606846975L;
    }

    internal static unsafe void ReleaseBhBuffer(StdInterop.bh* a) { }

    /// <summary>
    /// Each line takes 16 bytes. The bound keeps the product from overflowing, for example 4 lines
    /// need 64 bytes.
    /// </summary>
    internal static unsafe CFLine* AllocateCFLines(StdInterop.bg* a, ulong _Count)
    {
        if (_Count > 1152921504606846975UL)
        {
            mg();
        }
        var _Bytes = _Count * 16UL;
        void* _Ptr;

        if (_Bytes == 0UL)
        {
            _Ptr = null;
        }
        else
        {
            if (_Bytes >= 4096UL)
            {
                _Ptr = mh(_Bytes);
            }
            else
            {
                _Ptr = @new(_Bytes);
            }
        }

        CFLine* _Ptr_2 = (CFLine*)_Ptr;
        return _Ptr_2;
    }

    /// <summary>
    /// The slot must hold a live handle whose target is a PolygonSplitterF, or the cast throws.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe BriveVik.Geometry.PolygonSplitterF ReadPolygonSplitter(bs* a)
    {
        var par = (BriveVik.Geometry.PolygonSplitterF)GCHandle.FromIntPtr((IntPtr)(*(long*)a)).Target;
        return par;
    }

    /// <summary>
    /// Replaces the handle target without reallocating, so native code that holds the slot sees the
    /// new splitter.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe bs* SetPolygonSplitter(bs* a, BriveVik.Geometry.PolygonSplitterF t)
    {
        var ptr = (IntPtr)(*(long*)a);
        var par = (GCHandle)ptr;
        par.Target = t;
        return a;
    }

    /// <summary>
    /// Clearing the slot after Free marks it empty for any later check.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreePolygonSplitterHandle(bs* a)
    {
        var ptr = (IntPtr)(*(long*)a);
        var par = (GCHandle)ptr;
        par.Free();
        *(long*)a = 0L;
    }

    /// <summary>
    /// Starts with a null target, to be filled by SetPolygonSplitter.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe bs* AllocPolygonSplitterHandle(bs* a)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc((object)null);
        *(long*)a = (long)value.ToPointer();
        return a;
    }

    internal static unsafe ulong MaxCountForBv(StdInterop.ConcatObjectVector* a)
    {
        return (ulong)2305843009213693951L;
    }

    /// <summary>
    /// The size is 8 bytes per pointer, for example 5 pointers need 40 bytes. Counts over the bound
    /// take the overflow path first.
    /// </summary>
    internal static unsafe CLineConcatenationObject** AllocateLineConcatPointers(StdInterop.ca* a, ulong _Count)
    {
        if (_Count > 2305843009213693951UL)
        {
            mg();
        }
        var _Bytes = _Count * 8UL;
        void* _Ptr;

        if (_Bytes == 0UL)
        {
            _Ptr = null;
        }
        else
        {
            if (_Bytes >= 4096UL)
            {
                _Ptr = mh(_Bytes);
            }
            else
            {
                _Ptr = @new(_Bytes);
            }
        }

        CLineConcatenationObject** _Ptr_2 = (CLineConcatenationObject**)_Ptr;
        return _Ptr_2;
    }

    internal static unsafe void ReleaseCeBuffer(StdInterop.ce* a)
    {
        qj((StdInterop.ci*)a);
    }

    /// <summary>
    /// Throws when the counts sum to more than the number of points; extra points beyond the sum
    /// are allowed. For example, counts {3,4} with 6 points fail because 7 &gt; 6.
    /// </summary>
    internal static void ValidateCounts(BriveVik.Drawing.PointF[] mpoints, int[] mcounts)
    {
        int i;
        int numberOfPoints = 0;
        i = 0;
        var n = mcounts.Length;

        // With an empty counts array the loop is skipped and the sum stays 0, so any points array
        // passes.
        if ((uint)i < (uint)n)
        {
            do
            {
                // The sum is an unchecked int, so very large counts can wrap around and give a
                // smaller total. Negative counts reduce it.
                numberOfPoints += mcounts[i];
                i = i + 1;
            } while ((uint)i < (uint)n);
        }

        var mpointsLength = mpoints.Length;

        if (numberOfPoints > mpointsLength)
        {
            throw new ArgumentException(string.Format("Inkonsistente Parameter: mpoints.Length={0}, Summe(mcounts)={1}", mpointsLength, numberOfPoints));
        }
    }

    internal static unsafe void ReleaseCfBuffer(cf* a)
    {
        qh((StdInterop.ch*)a);
    }

    /// <summary>
    /// Iterators are compared by the first 8 bytes, which is the position they refer to.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IteratorNotEqual(PointCollection.iterator* b, PointCollection.iterator* a)
    {
        return !(*(long*)b == *(long*)a);
    }

    internal static unsafe void ReleaseChBuffer(StdInterop.ch* a)
    {
        qh(a);
    }

    /// <summary>
    /// The first 8 bytes of the container are read as the data pointer.
    /// </summary>
    internal static unsafe int* DataPointer(cf* a)
    {
        return (int*)*(long*)a;
    }

    internal static unsafe void ReleaseQBuffer(StdInterop.q* a)
    {
        qk(a);
    }

    internal static unsafe void ReleaseCjBuffer(StdInterop.cj* a)
    {
        qm(a);
    }

    internal static unsafe ulong MaxCountForCj(StdInterop.cj* a)
    {
        return (ulong)2305843009213693951L;
    }

    /// <summary>
    /// The element address is base plus index times 4, for example index 3 is 12 bytes past the
    /// base. There is no bounds check.
    /// </summary>
    internal static unsafe int* ElementAt(StdInterop.ch* a, ulong _Pos)
    {
        return (int*)((long)(_Pos * 4UL) + *(long*)a);
    }

    /// <summary>
    /// Bit 1 clear yields 4, and bit 1 set yields 0. Bit 2 clear adds 2, bit 8 adds 8, and bit 4
    /// adds 16. For example, mode 1 gives 0|2 = 2.
    /// </summary>
    internal static int ConvertOpenMode(int _Mode)
    {
        int _Mask = 0;
        int _Ans;

        if ((_Mode & 1) != 0)
        {
            _Ans = _Mask;
        }
        else
        {
            _Ans = 4;
        }

        _Mask = _Ans;

        if ((_Mode & 2) == 0)
        {
            _Mask = _Mask | 2;
        }

        if ((_Mode & 0x8) != 0)
        {
            _Mask = _Mask | 8;
        }

        if ((_Mode & 0x4) != 0)
        {
            _Mask = _Mask | 16;
        }

        return _Mask;
    }

    /// <summary>
    /// Polygon pointers take 8 bytes each and follow the same bound and size threshold as the other
    /// pointer arrays.
    /// </summary>
    internal static unsafe CFPolygon** AllocatePolygonPointers(StdInterop.ck* a, ulong _Count)
    {
        if (_Count > 2305843009213693951UL)
        {
            mg();
        }
        var _Bytes = _Count * 8UL;
        void* _Ptr;

        if (_Bytes == 0UL)
        {
            _Ptr = null;
        }
        else
        {
            if (_Bytes >= 4096UL)
            {
                _Ptr = mh(_Bytes);
            }
            else
            {
                _Ptr = @new(_Bytes);
            }
        }

        CFPolygon** _Ptr_2 = (CFPolygon**)_Ptr;
        return _Ptr_2;
    }

    internal static unsafe ulong MaxCountForCh(StdInterop.ch* a)
    {
        return (ulong)4611686018427387903L;
    }

    /// <summary>
    /// The element size is 4 bytes, so the bound is twice that of the 8-byte allocators. For
    /// example, 10 ints need 40 bytes.
    /// </summary>
    internal static unsafe int* AllocateIntArray(StdInterop.cl* a, ulong _Count)
    {
        if (_Count > 4611686018427387903UL)
        {
            mg();
        }
        var _Bytes = _Count * 4UL;
        void* _Ptr;

        if (_Bytes == 0UL)
        {
            _Ptr = null;
        }
        else
        {
            if (_Bytes >= 4096UL)
            {
                _Ptr = mh(_Bytes);
            }
            else
            {
                _Ptr = @new(_Bytes);
            }
        }

        int* _Ptr_2 = (int*)_Ptr;
        return _Ptr_2;
    }

    internal static unsafe void delete(void* A_0, void* A_1, g.__clr_placement_new_t A_2) { }

    /// <summary>
    /// The slot must hold a live handle whose target implements the provider interface, or the cast
    /// throws.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe BriveVik.Geometry.IQuadtreeFGeometryInformationProvider ReadQuadtreeProvider(cp* a)
    {
        var par = (BriveVik.Geometry.IQuadtreeFGeometryInformationProvider)GCHandle.FromIntPtr((IntPtr)(*(long*)a)).Target;
        return par;
    }

    /// <summary>
    /// Swaps the provider in place, so the handle stored in the slot stays valid.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe cp* SetQuadtreeProvider(cp* a, BriveVik.Geometry.IQuadtreeFGeometryInformationProvider t)
    {
        var ptr = (IntPtr)(*(long*)a);
        var par = (GCHandle)ptr;
        par.Target = t;
        return a;
    }

    /// <summary>
    /// Frees the handle and zeroes the slot, so the provider becomes collectable once nothing else
    /// refers to it.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeQuadtreeProvider(cp* a)
    {
        var ptr = (IntPtr)(*(long*)a);
        var par = (GCHandle)ptr;
        par.Free();
        *(long*)a = 0L;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe cp* AllocQuadtreeProvider(cp* a)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc((object)null);
        *(long*)a = (long)value.ToPointer();
        return a;
    }

    /// <summary>
    /// Returns the target without any cast, so callers get whatever object was stored, including
    /// null.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe object ReadObjectHandle(cq* a)
    {
        var par = (IntPtr)(*(long*)a);
        var par_2 = (GCHandle)par;
        return par_2.Target;
    }

    /// <summary>
    /// The slot must already have been set up by AllocObjectHandle.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe cq* SetObjectHandle(cq* a, object t)
    {
        var ptr = (IntPtr)(*(long*)a);
        var par = (GCHandle)ptr;
        par.Target = t;
        return a;
    }

    /// <summary>
    /// Must run once for each handle that was allocated. A second call frees an already freed
    /// handle.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeObjectHandle(cq* a)
    {
        var ptr = (IntPtr)(*(long*)a);
        var par = (GCHandle)ptr;
        par.Free();
        *(long*)a = 0L;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe cq* AllocObjectHandle(cq* a)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc((object)null);
        *(long*)a = (long)value.ToPointer();
        return a;
    }

    internal static unsafe void ReleaseCoBuffer(StdInterop.co* a)
    {
        sg(a);
    }

    internal static unsafe ulong MaxCountForCn(StdInterop.cn* a)
    {
        return (ulong)2305843009213693951L;
    }

    /// <summary>
    /// Key pointers take 8 bytes each, for example 2 keys need 16 bytes. Zero keys yield null.
    /// </summary>
    internal static unsafe BriveVik.Geometry.QuadtreeF_Key** AllocateKeyPointers(StdInterop.cr* a, ulong _Count)
    {
        if (_Count > 2305843009213693951UL)
        {
            mg();
        }
        var _Bytes = _Count * 8UL;
        void* _Ptr;

        if (_Bytes == 0UL)
        {
            _Ptr = null;
        }
        else
        {
            if (_Bytes >= 4096UL)
            {
                _Ptr = mh(_Bytes);
            }
            else
            {
                _Ptr = @new(_Bytes);
            }
        }

        BriveVik.Geometry.QuadtreeF_Key** _Ptr_2 = (BriveVik.Geometry.QuadtreeF_Key**)_Ptr;
        return _Ptr_2;
    }

    /// <summary>
    /// Only values up to int.MaxValue pass, so 2147483648 throws rather than wrapping to a negative
    /// number.
    /// </summary>
    internal static int ToIntSafe(ulong i)
    {
        if (i > 2147483647UL)
        {
            throw new InvalidCastException(string.Format("{0} cannot be casted to int", i));
        }

        return (int)i;
    }

    /// <summary>
    /// The upper limit is uint.MaxValue. The message still says "int" even though the target type
    /// is uint.
    /// </summary>
    internal static uint ToUIntSafe(ulong i)
    {
        if (i > 4294967295UL)
        {
            throw new InvalidCastException(string.Format("{0} cannot be casted to int", i));
        }

        return (uint)i;
    }

    internal static unsafe void ReleaseCvBuffer(StdInterop.cv* a)
    {
        sv(a);
    }

    internal static unsafe void delete(void* A_0, void* A_1, h.__clr_placement_new_t A_2) { }

    internal static void ThrowNestedLoadFailure(Exception innerException, Exception nestedException)
    {
        throw new e.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    internal static void ThrowModuleLoadException(string errorMessage)
    {
        throw new e.ModuleLoadException(errorMessage);
    }

    internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
    {
        throw new e.ModuleLoadException(errorMessage, innerException);
    }

    internal static void RegisterUninitializer(System.EventHandler handler)
    {
        e.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// Managed code is refused while the native DLL is still in reason 0 or 1, and allowed for any
    /// other value.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        var reason = __scrt_native_dllmain_reason;

        if (reason == 0 || reason == 1)
        {
            return false;
        }

        return true;
    }

    [SecuritySafeCritical]
    internal static unsafe int KeepAliveCookie(void* cookie)
    {
        // Keeps an object alive across the call and always returns 0.
        GC.KeepAlive((object)int.MaxValue);
        return 0;
    }

    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsStartupStateReady()
    {
        // Ready when the first check passes and kp is clear, or when the second check passes, kv
        // is clear and no native startup is in progress.
        return td() && !kp || te() && !kv && __scrt_current_native_startup_state == __scrt_native_startup_state.__scrt_native_startup_not_in_progress;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsInitialized()
    {
        return kn;
    }

    internal static void ResetRegisteredCount()
    {
        RegisteredCount = 0;
    }

    internal static void ResetUnloadGuard()
    {
        UnloadGuard = 0;
    }

    internal static void ResetIsLoaded()
    {
        IsLoaded = false;
    }

    internal static void ResetStartupProgress()
    {
        StartupProgress = e.Progress.NotStarted;
    }

    internal static void ResetInitProgress()
    {
        InitProgress = e.Progress.NotStarted;
    }

    internal static void ResetShutdownProgress()
    {
        ShutdownProgress = e.Progress.NotStarted;
    }

    internal static void ResetUnloadProgress()
    {
        UnloadProgress = e.Progress.NotStarted;
    }

    [SecuritySafeCritical]
    internal static unsafe void FailInitAppDomain(e.LanguageSupport* a)
    {
        // The message is stored before the failing step runs, so a thrown exception reports this
        // stage.
        SetErrorMessage((cx*)a, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        th();
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void RegisterUnloadEvents(e.LanguageSupport* a)
    {
        // The error text is set first so that a failure during handler registration carries the
        // correct description.
        SetErrorMessage((cx*)a, "The C++ module failed to load during registration for the unload events.\n");
        RegisterUninitializer(new System.EventHandler(OnDomainUnload));
    }

    [SecurityCritical]
    internal static void RunAppExitCallback()
    {
        _app_exit_callback();
    }

    [SecurityCritical]
    internal static unsafe int RunExitCallbacks(void* cookie)
    {
        // After the exit callbacks run, kp and kv are cleared so that the startup check reports
        // not ready.
        _exit_callback();
        kp = false;
        // The C runtime is shut down only when ks is set. The startup state and ks are reset
        // afterwards so that a repeated call does not run _cexit twice.
        if (ks)
        {
            _cexit();
            __scrt_current_native_startup_state = __scrt_native_startup_state.__scrt_native_startup_not_in_progress;
            ks = false;
        }

        kv = false;
        return 0;
    }

    [SecurityCritical]
    [PrePrepareMethod]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static void OnDomainUnload(object A_0, System.EventArgs A_1)
    {
        // The exchange on UnloadGuard lets only the first unload call through, and nothing runs if
        // no module was registered.
        if (RegisteredCount != 0 && (uint)Interlocked.Exchange(ref UnloadGuard, 1) == 0U)
        {
            // Only the caller that takes the count kq down to zero runs the final cleanup after
            // the exit callback.
            var flag = Interlocked.Decrement(ref kq) == 0;
            RunAppExitCallback();
            if (flag)
            {
                ty();
            }
        }
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void ReleaseDomainReference(e.LanguageSupport* a, Exception innerException)
    {
        // Any exception during the release is wrapped together with the original load failure, so
        // neither cause is lost.
        try
        {
            var flag = Interlocked.Decrement(ref kq) == 0;
            RunAppExitCallback();
            if (flag)
            {
                ty();
            }
        }
        catch (Exception exception_)
        {
            ThrowNestedLoadFailure(innerException, exception_);
        }
        catch
        {
            // Non-CLS exceptions are wrapped with a null nested exception.
            ThrowNestedLoadFailure(innerException, (Exception)null);
        }
    }

    /// <summary>
    /// Allocates the error-message handle that SetErrorMessage and GetErrorMessage later use.
    /// </summary>
    [SecurityCritical]
    internal static unsafe e.LanguageSupport* KeepLanguageSupport(e.LanguageSupport* a)
    {
        AllocErrorHandle((cx*)a);
        return a;
    }

    /// <summary>
    /// Must be paired with KeepLanguageSupport, because the error handle is freed here.
    /// </summary>
    [SecurityCritical]
    internal static unsafe void ReleaseLanguageSupport(e.LanguageSupport* a)
    {
        FreeErrorHandle((cx*)a);
    }

    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void InitializeModule(e.LanguageSupport* a)
    {
        bool flag = false;
        // The increment runs inside an empty try with a finally, so a thread abort cannot separate
        // the increment of kq from setting the flag.
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            SetErrorMessage((cx*)a, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            try { }
            finally
            {
                Interlocked.Increment(ref kq);
                flag = true;
            }

            // When tv fails, the stored message reflects the last stage that had set it.
            tv(a);
        }
        catch (Exception exception_)
        {
            // The domain reference is released only if it was actually taken, which keeps kq
            // balanced.
            if (flag)
            {
                ReleaseDomainReference(a, exception_);
            }

            // The load exception carries the message from the stage that failed, with the cause as
            // its inner exception.
            ThrowModuleLoadException(GetErrorMessage((cx*)a), exception_);
        }
        catch
        {
            if (flag)
            {
                ReleaseDomainReference(a, null);
            }

            ThrowModuleLoadException(GetErrorMessage((cx*)a), null);
        }
    }

    /// <summary>
    /// The slot must hold a live handle whose target is a string or null.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe string GetErrorMessage(cx* a)
    {
        var par = (IntPtr)(*(long*)a);
        var par_2 = (GCHandle)par;
        return (string)par_2.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe cx* SetErrorMessage(cx* a, string t)
    {
        var ptr = (IntPtr)(*(long*)a);
        var par = (GCHandle)ptr;
        par.Target = t;
        return a;
    }

    /// <summary>
    /// Clearing the slot after Free prevents the handle from being used after release.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeErrorHandle(cx* a)
    {
        var ptr = (IntPtr)(*(long*)a);
        var par = (GCHandle)ptr;
        par.Free();
        *(long*)a = 0L;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe cx* AllocErrorHandle(cx* a)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc((object)null);
        *(long*)a = (long)value.ToPointer();
        return a;
    }

    /// <summary>
    /// A null ValueHandle yields null. Otherwise the GCHandle itself is returned boxed, not its
    /// target.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe ValueType GetValueHandleObject()
    {
        if (ValueHandle != null)
        {
            var par = new IntPtr(ValueHandle);
            return (ValueType)GCHandle.FromIntPtr(par);
        }

        return null;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void SetValueHandleObject(object value)
    {
        // ValueHandle is cleared before the new object is stored, so a failure does not leave a
        // stale pointer.
        ValueHandle = null;
        uk(value);
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasLockObject()
    {
        int _Result;

        if (ul() == null)
        {
            _Result = 0;
        }
        else
        {
            _Result = 1;
        }

        return _Result != 0;
    }

    /// <summary>
    /// The lock object is created on first use, with LockDepth reset to 0 there. Every call raises
    /// the depth by one.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void EnsureLockObject()
    {
        if (!HasLockObject())
        {
            SetValueHandleObject(new object());
            LockDepth = 0;
        }

        LockDepth = LockDepth + 1;
    }

    /// <summary>
    /// When the depth falls to 0, um runs. Extra calls would drive the depth negative without
    /// running it.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void DecrementLockDepth()
    {
        LockDepth = LockDepth + -1;
        if (LockDepth == 0)
        {
            um();
        }
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void EnterLock()
    {
        Monitor.Enter(ul());
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void ExitLock()
    {
        Monitor.Exit(ul());
    }

    /// <summary>
    /// Does nothing and returns false when there is no lock object, so callers must skip the
    /// matching exit.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryEnterLock()
    {
        var _Result = false;

        if (HasLockObject())
        {
            EnterLock();
            _Result = true;
        }

        return _Result;
    }

    /// <summary>
    /// Returns false without releasing when there is no lock object, mirroring TryEnterLock.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryExitLock()
    {
        var _Result = false;

        if (HasLockObject())
        {
            ExitLock();
            _Result = true;
        }

        return _Result;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool InitLockObject()
    {
        EnsureLockObject();
        return HasLockObject();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ReleaseLockDepth()
    {
        DecrementLockDepth();
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe int _initatexit_m()
    {
        var _SuccessFlag = true;
        int _Ans = 0;

        // The exit list is set up only if the lock object exists. Otherwise 0 is returned and the
        // list stays empty.
        if (InitLockObject() == _SuccessFlag)
        {
            // The 256 bytes hold 32 function pointers of 8 bytes each, which matches the capacity
            // of 32 stored below.
            IntPtr newedlilData = Marshal.AllocHGlobal(256);
            // The list start is kept encoded, so readers must decode it before use.
            lh = (delegate*<void>*)EncodePointer(newedlilData.ToPointer());
            // Begin and end start equal, which means the list is empty.
            ll = lh;
            li = 32UL;
            _Ans = 1;
        }

        return _Ans;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe int _initatexit_app_domain()
    {
        // This variant returns 1 even when setting up the lock object failed.
        var _SuccessFlag_app_domain = true;
        var lockResult = InitLockObject();
        if (lockResult == _SuccessFlag_app_domain)
        {
            // The buffer again gives room for 32 entries of 8 bytes.
            IntPtr newedlilData = Marshal.AllocHGlobal(256);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(newedlilData.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32UL;
        }

        return 1;
    }

    [DebuggerStepThrough]
    internal static System.ModuleHandle GetThisModuleHandle()
    {
        return typeof(e.ThisModule).Module.ModuleHandle;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        // The pointer value is used as a metadata token and resolved against this module before
        // its native entry point is returned.
        return (delegate*<void*>)GetThisModuleHandle().ResolveMethodHandle((int)(nint)methodToken).GetFunctionPointer().ToPointer();
    }
}
