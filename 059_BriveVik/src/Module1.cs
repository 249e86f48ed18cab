/*
 * Bridges managed callers to a native geometry kernel and keeps the module's load, unload and
 * locking bookkeeping. Most members are one-line wrappers that pass their pointers and values
 * straight to a GeometryKernel entry. Those entries cover lines, points, rectangles, polylines,
 * polygons, polygon sets, a splitter, polyline concatenation, a quadtree and a Voronoi builder.
 * Typed allocation helpers cap each count, so that count times element size cannot pass 64 bits,
 * and then send the request to mh for 4096 bytes or more, or to @new below that. GCHandle slot
 * helpers keep a managed object in the first 8 bytes of a native struct and must be used in the
 * order Alloc, Set or Read, then Free; InitializeModule, OnDomainUnload and ReleaseDomainReference
 * share the counter kq and the exit callbacks. Defining TRACE keeps the Trace.TraceError call in
 * DefaultTraceUnmanagedException compiled in, since Trace methods are conditional on that symbol.
 */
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

    /// <summary>
    /// FixedAddressValueType gives each of these statics one fixed address, so a pointer to it
    /// stays valid. In the shown code InitProgress is only written by ResetInitProgress, which sets
    /// it back to NotStarted.
    /// </summary>
    [FixedAddressValueType]
    internal static e.Progress InitProgress;

    /// <summary>
    /// Written here only by ResetUnloadProgress, which returns it to NotStarted.
    /// </summary>
    [FixedAddressValueType]
    internal static e.Progress UnloadProgress;

    /// <summary>
    /// Gate for OnDomainUnload: while this is zero, an unload event runs no exit callbacks.
    /// ResetRegisteredCount puts it back to zero.
    /// </summary>
    [FixedAddressValueType]
    internal static int RegisteredCount;

    /// <summary>
    /// Cleared by ResetIsLoaded.
    /// </summary>
    [FixedAddressValueType]
    internal static bool IsLoaded;

    /// <summary>
    /// Set back to NotStarted by ResetStartupProgress.
    /// </summary>
    [FixedAddressValueType]
    internal static e.Progress StartupProgress;

    /// <summary>
    /// Set back to NotStarted by ResetShutdownProgress.
    /// </summary>
    [FixedAddressValueType]
    internal static e.Progress ShutdownProgress;

    [FixedAddressValueType]
    internal static delegate*<void>* __onexitend_app_domain;

    /// <summary>
    /// Raw GCHandle value, or null for none. GetValueHandleObject rebuilds the handle from it, and
    /// SetValueHandleObject clears it before calling uk.
    /// </summary>
    [FixedAddressValueType]
    internal static void* ValueHandle;

    /// <summary>
    /// Nesting count for the lock helpers. EnsureLockObject raises it, and DecrementLockDepth
    /// lowers it and calls um() when it reaches zero.
    /// </summary>
    [FixedAddressValueType]
    internal static int LockDepth;

    [FixedAddressValueType]
    internal static ulong __exit_list_size_app_domain;

    [FixedAddressValueType]
    internal static delegate*<void>* __onexitbegin_app_domain;

    /// <summary>
    /// Windows API that reverses EncodePointer. The reliability contract states that the call does
    /// not corrupt state, so it may be used inside constrained execution regions.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
    [System.Security.SecurityCritical]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    public static extern unsafe void* DecodePointer(void* _Ptr);

    /// <summary>
    /// Windows API that encodes a pointer value for storage. Pass the encoded value to
    /// DecodePointer to get the original pointer back.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Security.SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    public static extern unsafe void* EncodePointer(void* _Ptr);

    /// <summary>
    /// Each wrapper from here on passes its arguments unchanged to the named GeometryKernel member
    /// and returns that member's result. Many short names are overloaded, so the parameter types
    /// alone decide which kernel entry a call reaches.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe PostDllMain* uz(PostDllMain* p0) => GeometryKernel.uz(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void va(PostDllMain* p0) => GeometryKernel.va(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void* memmove(void* p0, void* p1, ulong p2) => GeometryKernel.memmove(p0, p1, p2);

    /// <summary>
    /// Takes a byte-string pointer and forwards it to GeometryKernel._purecall.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void vb(sbyte* p0) => GeometryKernel._purecall(p0);

    /// <summary>
    /// Forwards its byte-string pointer to GeometryKernel.__report_gsfailure.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void vd(sbyte* p0) => GeometryKernel.__report_gsfailure(p0);

    /// <summary>
    /// The allocation helpers below use this for sizes from 1 to 4095 bytes.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void* @new(ulong p0) => GeometryKernel.@new(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1) => GeometryKernel.__CxxThrowException(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1) => GeometryKernel.__std_exception_copy(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void __std_exception_destroy(__std_exception_data* p0) => GeometryKernel.__std_exception_destroy(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void _invoke_watson(char* p0, char* p1, char* p2, uint p3, ulong p4) => GeometryKernel._invoke_watson(p0, p1, p2, p3, p4);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void ve(void* p0, ulong p1) => GeometryKernel.ve(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void delete(void* p0, ulong p1) => GeometryKernel.delete(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe ulong strnlen(sbyte* p0, ulong p1) => GeometryKernel.strnlen(p0, p1);

    /// <summary>
    /// MarshalAs U1 carries the bool as a single byte. The matching getter below reads the setting
    /// back through the kernel.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void SetElleMexUseParallelComputing([MarshalAs(UnmanagedType.U1)] bool p0) => GeometryKernel.SetElleMexUseParallelComputing(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool GetElleMexUseParallelComputing() => GeometryKernel.GetElleMexUseParallelComputing();

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe double vf(CFLine* p0) => GeometryKernel.CFLine_getLength(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool vg(CFLine* p0, CFPoint* p1, float p2) => GeometryKernel.CFLine_containsPoint(p0, p1, p2);

    /// <summary>
    /// One of three vh overloads. This one takes two floats and reaches CFLine_stretch; the others
    /// reach CFLine_getNormalThroughPoint (two points) and CFPoint_negate (one point).
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPoint* vh(CFPoint* p0, float p1, float p2) => GeometryKernel.CFLine_stretch(p0, p1, p2);

    /// <summary>
    /// One of three vi overloads: one line reaches CFLine_reverse, a line and two points reach
    /// CFLine_new, and two lines reach CFPolyline_strukTProp2.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFLine* vi(CFLine* p0) => GeometryKernel.CFLine_reverse(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe int* _errno() => GeometryKernel._errno();

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void _invalid_parameter_noinfo() => GeometryKernel._invalid_parameter_noinfo();

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void vj(CFLine* p0, float p1) => GeometryKernel.CFLine_setLength(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool vk(CFLine* p0, CFLine* p1) => GeometryKernel.CFLine_isEqual(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPoint* vl(CFLine* p0, CFPoint* p1, CFLine* p2) => GeometryKernel.CFLine_intersect(p0, p1, p2);

    /// <summary>
    /// vm and vn both reach CFLine_relative; vm passes two floats and vn passes one.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPoint* vm(CFLine* p0, CFPoint* p1, float p2, float p3) => GeometryKernel.CFLine_relative(p0, p1, p2, p3);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPoint* vn(CFLine* p0, CFPoint* p1, float p2) => GeometryKernel.CFLine_relative(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe double vo(CFLine* p0, CFPoint* p1) => GeometryKernel.CFLine_abs(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe pt_on_line_results vp(CFLine* p0, CFPoint* p1) => GeometryKernel.CFLine_isPointOnLine(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe double vq(CFLine* p0) => GeometryKernel.CFLine_getAngle(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe double vr(CFLine* p0) => GeometryKernel.CFLine_getAngleRound(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPoint* vs(CFLine* p0, CFPoint* p1) => GeometryKernel.CFLine_getMiddle(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe float vt(CFRect* p0) => GeometryKernel.CFRect_getWidth(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe float vu(CFRect* p0) => GeometryKernel.CFRect_getHeight(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFRect* vv(CFLine* p0, CFRect* p1) => GeometryKernel.CFLine_getBoundingBox(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void __CxxUnregisterExceptionObject(void* p0, int p1) => GeometryKernel.__CxxUnregisterExceptionObject(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe int __CxxQueryExceptionSize() => GeometryKernel.__CxxQueryExceptionSize();

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe int __CxxDetectRethrow(void* p0) => GeometryKernel.__CxxDetectRethrow(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe int __CxxRegisterExceptionObject(void* p0, void* p1) => GeometryKernel.__CxxRegisterExceptionObject(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3) => GeometryKernel.__CxxExceptionFilter(p0, p1, p2, p3);

    /// <summary>
    /// The vi overload that builds a line from two points through CFLine_new.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFLine* vi(CFLine* p0, CFPoint* p1, CFPoint* p2) => GeometryKernel.CFLine_new(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool vw(CFPoint* p0, ulong p1, int* p2) => GeometryKernel.CFLine_pointAtX(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPoint* vh(CFPoint* p0, CFPoint* p1) => GeometryKernel.CFLine_getNormalThroughPoint(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool vx(CFPoint* p0, CFPoint* p1, ulong p2, int* p3) => GeometryKernel.CFLine_pointAtY(p0, p1, p2, p3);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool vy(CFPoint* p0, ulong p1, CFPoint* p2) => GeometryKernel.CFLine_containsPoint(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool vz(CFPoint* p0, ulong p1, CFPoint* p2, CFPoint* p3) => GeometryKernel.CFLine_containsPointOfLine(p0, p1, p2, p3);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPoint* vh(CFPoint* p0) => GeometryKernel.CFPoint_negate(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool wa(CFPoint* p0, ulong p1, CFRect* p2) => GeometryKernel.CFPoint_isInRect(p0, p1, p2);

    /// <summary>
    /// wb has four overloads that differ by arguments: a lone rectangle goes to CFRect_copy, while
    /// four floats, two points, or a second rectangle go to the matching CFRect_new overloads.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFRect* wb(CFRect* p0) => GeometryKernel.CFRect_copy(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void wc(CFPolyline* p0) => GeometryKernel.CFPolyline_clear(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPolyline* wd(CFPolyline* p0, CFPolyline* p1) => GeometryKernel.CFPolyline_copy(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe StdInterop.ae* we(StdInterop.z* p0, StdInterop.ae* p1) => GeometryKernel.CFPolyline_getPoints(p0, p1);

    /// <summary>
    /// wf and wh reach the same kernel name, one with a z* and one with an aa* first argument.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe StdInterop.z* wf(StdInterop.z* p0, sbyte* p1, long p2) => GeometryKernel._vectorcall_zstd_Cmemcpy_s(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe StdInterop.aa* wg(StdInterop.aa* p0, long p1, int p2) => GeometryKernel.CFPolyline_new(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe StdInterop.aa* wh(StdInterop.aa* p0, sbyte* p1, long p2) => GeometryKernel._vectorcall_zstd_Cmemcpy_s(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void wi(StdInterop.ac* p0) => GeometryKernel.CFPolyline_setPoints(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe StdInterop.bf* wj(StdInterop.bf* p0) => GeometryKernel.wj(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFLine* vi(CFLine* p0, CFLine* p1) => GeometryKernel.CFPolyline_strukTProp2(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFLine* ajg(CFLine* p0, CFLine* p1) => GeometryKernel.CFLines_getKnickpunktUmgebung(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void wk(CFPolyline* p0, StdInterop.bb* p1, StdInterop.bb* p2, StdInterop.bc* p3) => GeometryKernel.CFPolyline_resample(p0, p1, p2, p3);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPolyline* wl(CFPolyline* p0, CFPolygon* p1) => GeometryKernel.CFPolyline_addPolyline(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void wm(CFPolyline* p0, CFPolyline* p1, double p2) => GeometryKernel.CFPolyline_arrayTransformation(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe double wn(CFPolyline* p0, float p1) => GeometryKernel.CFPolyline_getLength(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPoint* wo(CFPolyline* p0, CFPoint* p1, float p2) => GeometryKernel.CFPolyline_sample(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPoint* wp(CFPolyline* p0, CFPoint* p1) => GeometryKernel.CFPolyline_last(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPoint* wq(CFPolyline* p0, CFPoint* p1) => GeometryKernel.CFPolyline_first(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe double wr(CFPolyline* p0) => GeometryKernel.CFPolyline_getAblenkwinkel(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void ws(CFPolygon* p0) => GeometryKernel.CFPolygon_clear(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool wt(CFPolygon* p0, CFPolygon* p1) => GeometryKernel.CFPolygon_copyFrom(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void wu(CFPolygon* p0, CFPolygon* p1, float p2) => GeometryKernel.CFPolygon_arrayTransformation(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool wv(CFPolygon* p0, CFPolygon* p1, uint p2) => GeometryKernel.CFPolygon_isEqual(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void ww(CFPolygon* p0, CFPolygon* p1, float p2) => GeometryKernel.CFPolygon_intersectsWith(p0, p1, p2);

    /// <summary>
    /// The wx overloads pick between an IFPointTransformation pointer and a matrix pointer. The aal
    /// and aci pairs further down split the same way.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void wx(CFPolygon* p0, CFPolygon* p1, IFPointTransformation* p2) => GeometryKernel.CFPolygon_arrayTransformation(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void wx(CFPolygon* p0, CFPolygon* p1, ElleMex.tagMatrix* p2) => GeometryKernel.CFPolygon_arrayTransformation(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool wy(CFPolygon* p0, CFPolygon* p1) => GeometryKernel.CFPolygon_copy(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool wz(CFPolygon* p0, CFRect* p1) => GeometryKernel.CFPolygon_unite(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe double xa(CFPolygon* p0, CFPoint* p1) => GeometryKernel.CFPolygon_getArea(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void xb(CFPolygon* p0, CFPolygon* p1, CFRect* p2) => GeometryKernel.CFPolygon_getBoundingBox(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void xc(CFPolygon* p0) => GeometryKernel.CFPolygon_Reverse(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void xd(CFPolygon* p0, CFPolygon.drehsinn p1) => GeometryKernel.CFPolygon_makeClockwiseTo(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPolygon* xe(CFPolygon* p0, CFPolygon* p1) => GeometryKernel.CFPolygon_containsPointOfLine(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void xf(CFPolygon* p0, CFPolygon* p1, float p2) => GeometryKernel.CFPolygon_normalize(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void xg(CFPolygon* p0, CFPolygon* p1, double p2) => GeometryKernel.CFPolygon_buffer(p0, p1, p2);

    /// <summary>
    /// Two xh overloads: a polygon third argument reaches the symmetric difference and a rectangle
    /// reaches the plain difference.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void xh(CFPolygon* p0, CFPolygon* p1, CFPolygon* p2) => GeometryKernel.CFPolygon_symmetricdifference(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void xh(CFPolygon* p0, CFPolygon* p1, CFRect* p2) => GeometryKernel.CFPolygon_difference(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe double xi(CFPolygon* p0) => GeometryKernel.CFPolygon_getEinzugswinkel(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void xj(CFPolygon* p0, float p1, StdInterop.bd* p2, [MarshalAs(UnmanagedType.U1)] bool p3) => GeometryKernel.CFPolygon_LineOfSymmetrieParaventPunkte(p0, p1, p2, p3);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPoint* xk(CFPolygon* p0, CFPoint* p1, float p2, [MarshalAs(UnmanagedType.U1)] bool p3) => GeometryKernel.CFPolygon_getPointFromRelativeDistanceToOpening(p0, p1, p2, p3);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPoint* xl(CFPolygon* p0, CFPoint* p1) => GeometryKernel.CFPolygon_tFaktorenRungsumDrehsinn(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPolygon* xm(CFPolygon* p0, CFPolygon* p1) => GeometryKernel.CFPolygon_symmetrieStatus(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPolygon* xn(CFPolygon* p0, CFPolygon* p1) => GeometryKernel.CFPolygon_getRichtungsOversenerWinkel(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFRect* xo(CFPolygon* p0, CFRect* p1) => GeometryKernel.CFPolygon_getBoundingBox(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool xp(CFPolygon* p0) => GeometryKernel.CFPolygon_isSelfIntersecting(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool xq(CFPolygon* p0, CFRect* p1) => GeometryKernel.CFPolygon_intersect(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void xr(CFPolygon* p0, CFPoint* p1, ulong p2, bool* p3) => GeometryKernel.CFPolygon_pointInPointArray(p0, p1, p2, p3);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool xs(CFPolygon* p0, CFPoint* p1) => GeometryKernel.CFPolygon_isInRect(p0, p1);

    /// <summary>
    /// Overload of xs for a point array with a count, as opposed to the polygon-and-point form
    /// above.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool xs(CFPoint* p0, ulong p1, CFPoint* p2) => GeometryKernel.CFPolygon_isInRect(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPolygon.drehsinn xt(CFPolygon* p0) => GeometryKernel.CFPolygon_getDrehsinn(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe double xu(CFPolygon* p0, [MarshalAs(UnmanagedType.U1)] bool p1) => GeometryKernel.CFPolygon_getFlaecheninhalt(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPoint* xv(CFPolygon* p0, CFPoint* p1) => GeometryKernel.CFPolygon_mittelpunkt(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe double xw(CFPolygon* p0) => GeometryKernel.CFPolygon_getIncircleRadius(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void xx(CFPolygon* p0, StdInterop.aa* p1) => GeometryKernel.CFPolygon_iterateLines(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void* xy(ulong p0) => GeometryKernel.xy(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void xz(CFPolygon* p0, StdInterop.z* p1) => GeometryKernel.CFPolygon_getPointsList(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void xx(CFPolygon* p0, char* p1) => GeometryKernel.CFPolygon_addPointsFromINIKeyName(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void xz(CFPolygon* p0, char* p1) => GeometryKernel.CFPolygon_toStr(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPoint* ya(CFPolygon* p0) => GeometryKernel.CFPolygon_getLinien(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void yb(CFPolygon* p0, StdInterop.az* p1, ulong p2, ulong p3) => GeometryKernel.CFPolygon_getPointCountFromIndex(p0, p1, p2, p3);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe StdInterop.az* CreatePointFSharedPtr(StdInterop.az* p0, CFPoint* p1, [MarshalAs(UnmanagedType.U1)] bool p2) => GeometryKernel.Std_CreatePointFSharedPtr(p0, p1, p2);

    /// <summary>
    /// xe has four overloads told apart by argument types: point with float and count, rectangle,
    /// polygon, or none beyond the target.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPolygon* xe(CFPolygon* p0, CFPoint* p1, float p2, ulong p3) => GeometryKernel.CFPolygon_getPointFromRelativeDistanceToOpening(p0, p1, p2, p3);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void yc(CFPolygon* p0) => GeometryKernel.CFPolygon_clear_yc(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPolygon* yd(CFPolyline* p0, CFPolygon* p1, float p2, uint p3) => GeometryKernel.CFPolylineToPolyLineConnector(p0, p1, p2, p3);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void ye(CFPolygon* p0, CFPoint* p1, ulong p2) => GeometryKernel.CFPolygon_readFromXML(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPolyline* wl(CFPolyline* p0) => GeometryKernel.CFPolygon_getLinien(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPolygon* xe(CFPolygon* p0, CFRect* p1) => GeometryKernel.CFPolygon_intersect_xe(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFRect* wb(CFRect* p0, float p1, float p2, float p3, float p4) => GeometryKernel.CFRect_new(p0, p1, p2, p3, p4);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void yf(CFPolygon* p0, CFPolygon* p1) => GeometryKernel.CFPolygon_swap(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void yg(CFPolygon* p0) => GeometryKernel.CFPolygon_resetPointsList(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPolygon* xe(CFPolygon* p0) => GeometryKernel.CFPolygon_new(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe ulong yh(CFPolygon* p0) => GeometryKernel.CFPolygon_getPointCount(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool yi(CFPolygon* p0) => GeometryKernel.CFPolygon_isClockwiseTo(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void ve(void* p0) => GeometryKernel.ve(p0);

    /// <summary>
    /// yj, ym and yn all reach CFPolygonSplitter_splitPolygonBy, with a polyline plus two long
    /// outputs, a polygon set, or a single polygon.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool yj(CFPolygonSplitter* p0, ulong p1, CFPolyline* p2, long* p3, long* p4) => GeometryKernel.CFPolygonSplitter_splitPolygonBy(p0, p1, p2, p3, p4);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe ulong yk(CFPolygonSplitter* p0) => GeometryKernel.CFPolygonSplitter_getNumberOfPolygons(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool yl(CFPolygonSplitter* p0) => GeometryKernel.CFPolygonSplitter_splitPolygonAt(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ym(CFPolygonSplitter* p0, CFPolyPolygon* p1, long p2) => GeometryKernel.CFPolygonSplitter_splitPolygonBy(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool yn(CFPolygonSplitter* p0, CFPolygon* p1, long p2) => GeometryKernel.CFPolygonSplitter_splitPolygonBy(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void yo(CFPolygonSplitter* p0) => GeometryKernel.CFPolygonSplitter_splitPolygonTo(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPolygonSplitter* yp(CFPolygonSplitter* p0, IFPolygonSplitterEvent* p1) => GeometryKernel.CFPolygonSplitter_setEvent(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool yq(CPolylineConcatenation* p0) => GeometryKernel.CPolylineConcatenation_tryAddPolyline(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void yr(CPolylineConcatenation* p0, [MarshalAs(UnmanagedType.U1)] bool p1) => GeometryKernel.CPolylineConcatenation_setUpdateConnectivity(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CLineConcatenationObject* ys(CLineConcatenationObject* p0) => GeometryKernel.ys(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void yt(CLineConcatenationObject* p0) => GeometryKernel.yt(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe StdInterop.cc* yu(StdInterop.cc* p0, uint* p1, StdInterop._Container_base0* p2) => GeometryKernel.yu(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe ulong yv(CPolylineConcatenation* p0) => GeometryKernel.CPolylineConcatenation_getConcatenatedPointsCount(p0);

    /// <summary>
    /// Returns data through pointer-to-pointer outputs: the point array, its count and two further
    /// arrays are written into the caller's variables.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool yw(CPolylineConcatenation* p0, ulong p1, CFPoint** p2, ulong* p3, StdInterop.q** p4, StdInterop.bz** p5) => GeometryKernel.CPolylineConcatenation_getConnectivity(p0, p1, p2, p3, p4, p5);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void yx(CPolylineConcatenation* p0) => GeometryKernel.CPolylineConcatenation_clear(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void yy(CPolylineConcatenation* p0) => GeometryKernel.CPolylineConcatenation_clearConnectivity(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void yz(CPolylineConcatenation* p0, CConcatenationObject* p1) => GeometryKernel.CPolylineConcatenation_calculateConnectivity(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CPolylineConcatenation* za(CPolylineConcatenation* p0, ulong p1) => GeometryKernel.CPolylineConcatenation_GetComponentAt(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void zb(FPolygonCollection* p0) => GeometryKernel.FPolygonCollection_clear(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void zc(StdInterop.w* p0) => GeometryKernel._getptd(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void zd(StdInterop.ab* p0) => GeometryKernel.Std_zd(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe StdInterop.w* ze(StdInterop.w* p0, StdInterop.ab* p1, int p2) => GeometryKernel.Std_ze(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe sbyte* zf(StdInterop.ab* p0) => GeometryKernel.Std_zf(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void zg(StdInterop.ab* p0, sbyte* p1, sbyte* p2, sbyte* p3) => GeometryKernel._zstd_Cmemmove_s(p0, p1, p2, p3);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe sbyte* zh(StdInterop.ab* p0) => GeometryKernel.Std_zh(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void zi(StdInterop.ab* p0, sbyte* p1, sbyte* p2, sbyte* p3) => GeometryKernel.Std_zi(p0, p1, p2, p3);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void zj(StdInterop.ab* p0, int p1) => GeometryKernel.Std_zj(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe sbyte* zk(StdInterop.ab* p0) => GeometryKernel.Std_zk(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe sbyte* zl(StdInterop.ab* p0) => GeometryKernel.Std_zl(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe sbyte* zm(StdInterop.ab* p0) => GeometryKernel.Std_zm(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe sbyte* zn(StdInterop.ab* p0) => GeometryKernel.Std_zn(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe StdInterop.ac* zo(StdInterop.ac* p0) => GeometryKernel.Std_zo(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void zg(StdInterop.ab* p0, sbyte* p1, sbyte* p2) => GeometryKernel.Std_zg(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe StdInterop.ab* zp(StdInterop.ab* p0) => GeometryKernel.Std_zp(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void zq(CFPolyPolygon* p0) => GeometryKernel.CFPolyPolygon_initiate(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPolygon* zr(CFPolyPolygon* p0) => GeometryKernel.CFPolyPolygon_getOuterPolygon(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPoint* zs(CFPolyPolygon* p0, CFPoint* p1, StdInterop.cj* p2, float p3) => GeometryKernel.CFPolyPolygon_transformPoint(p0, p1, p2, p3);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe PointCollection.iterator* zt(PointCollection* p0, PointCollection.iterator* p1) => GeometryKernel.Std_zt(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe PointCollection.iterator* zu(PointCollection* p0, PointCollection.iterator* p1) => GeometryKernel.Std_zu(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe FPolygonCollection* zv(CFPolyPolygon* p0, FPolygonCollection* p1) => GeometryKernel.CFPolyPolygon_mergedAreaPoints(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPolygon* zw(CFPolyPolygon* p0, CFPolygon* p1) => GeometryKernel.CFPolyPolygon_getMergedArea(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool zx(CFPolyPolygon* p0, CFPolyPolygon* p1) => GeometryKernel.CFPolyPolygon_exists(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool zy(CFPolyPolygon* p0, StdInterop.cm* p1) => GeometryKernel.CFPolyPolygon_validInnerPolygonStructure(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void zz(CFPolyPolygon* p0, CFPoint* p1, ulong p2) => GeometryKernel.CFPolyPolygon_ensureOuterPolygonIsThePolygonWithHighestArea(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void aaa(CFPolyPolygon* p0) => GeometryKernel.CFPolyPolygon_deleteAllInnerPolygons(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe float* aab(CFPolyPolygon* p0) => GeometryKernel.CFPolyPolygon_getRelativeDistancesToOpening(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool aac(CFPolyPolygon* p0, ulong p1) => GeometryKernel.CFPolyPolygon_deteleteInnerPolygon(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe ulong aad(CFPolyPolygon* p0) => GeometryKernel.CFPolyPolygon_getCountInnerPolygons(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool aae(CFPolyPolygon* p0, ulong p1, CFPolyPolygon* p2) => GeometryKernel.CFPolyPolygon_setInnerPolygonFirst(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPolygon* aaf(CFPolyPolygon* p0, ulong p1) => GeometryKernel.CFPolyPolygon_getInnerPolygon(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void aag(CFPolyPolygon* p0, CFPolyPolygon* p1, float p2, float p3) => GeometryKernel.CFPolyPolygon_normalize(p0, p1, p2, p3);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void aah(CFPolyPolygon* p0, CFPolyPolygon* p1, float p2) => GeometryKernel.CFPolyPolygon_buffer(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void aai(CFPolyPolygon* p0, CFPolyPolygon* p1, float p2) => GeometryKernel.CFPolyPolygon_buffer2(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool aaj(CFPolyPolygon* p0, CFPolyPolygon* p1, uint p2) => GeometryKernel.CFPolyPolygon_isSymmetrischTo(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void aak(CFPolyPolygon* p0, CFPolyPolygon* p1, float p2) => GeometryKernel.CFPolyPolygon_intersectsWith(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void aal(CFPolyPolygon* p0, CFPolyPolygon* p1, IFPointTransformation* p2) => GeometryKernel.CFPolyPolygon_arrayTransformation(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void aal(CFPolyPolygon* p0, CFPolyPolygon* p1, ElleMex.tagMatrix* p2) => GeometryKernel.CFPolyPolygon_arrayTransformation(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool aam(CFPolyPolygon* p0, CFPolyPolygon* p1, ulong p2) => GeometryKernel.CFPolyPolygon_contains(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool aan(CFPolyPolygon* p0, CFPolygon* p1) => GeometryKernel.CFPolyPolygon_isInRect(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool aan(CFPolyPolygon* p0, CFPolyPolygon* p1) => GeometryKernel.CFPolyPolygon_isInRect(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool aao(CFPolyPolygon* p0, CFPolygon* p1) => GeometryKernel.CFPolyPolygon_isInRect_aao(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool aao(CFPolyPolygon* p0, CFPolyPolygon* p1) => GeometryKernel.CFPolyPolygon_isInRect_aao(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe double aap(CFPolyPolygon* p0, CFPoint* p1) => GeometryKernel.CFPolyPolygon_getArea(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool aaq(CFPolyPolygon* p0, CFPolyPolygon* p1, CFPoint* p2, CFPoint* p3, CFPoint* p4) => GeometryKernel.CFPolyPolygon_calculateOpeningPoints(p0, p1, p2, p3, p4);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void aar(CFPolyPolygon* p0, CFPolyPolygon* p1, CFRect* p2) => GeometryKernel.CFPolyPolygon_getBoundingBox(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void aas(CFPolyPolygon* p0) => GeometryKernel.CFPolyPolygon_invert(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void aat(CFPolyPolygon* p0, CFPolyPolygon* p1, double p2) => GeometryKernel.CFPolyPolygon_resample(p0, p1, p2);

    /// <summary>
    /// aau takes either a rectangle, reaching CFPolyPolygon_erase, or a second polygon set,
    /// reaching CFPolyPolygon_difference.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void aau(CFPolyPolygon* p0, CFRect* p1, CFPolyPolygon* p2) => GeometryKernel.CFPolyPolygon_erase(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void aau(CFPolyPolygon* p0, CFPolyPolygon* p1, CFPolyPolygon* p2) => GeometryKernel.CFPolyPolygon_difference(p0, p1, p2);

    /// <summary>
    /// aav with a count reaches splitMergedAreas; with a third polygon set it reaches
    /// symmetricdifference.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void aav(CFPolyPolygon* p0, CFPolyPolygon* p1, ulong p2) => GeometryKernel.CFPolyPolygon_splitMergedAreas(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void aav(CFPolyPolygon* p0, CFPolyPolygon* p1, CFPolyPolygon* p2) => GeometryKernel.CFPolyPolygon_symmetricdifference(p0, p1, p2);

    /// <summary>
    /// aaw has three overloads: a count reaches condense, while a polygon set or a rectangle reach
    /// the two difference entries.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void aaw(CFPolyPolygon* p0, CFPolyPolygon* p1, ulong p2) => GeometryKernel.CFPolyPolygon_condense(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void aax(CFPolyPolygon* p0, void* p1, CFPolyline* p2, StdInterop.bc* p3) => GeometryKernel.CFPolyPolygon_mergedAreasCondensePolygonWithHoles(p0, p1, p2, p3);

    /// <summary>
    /// aay and aaz reach the reset and init entries of the opening-point calculation; aaz returns
    /// an untyped pointer.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void aay(void* p0) => GeometryKernel.CFPolyPolygon_calculateOpeningPoints_Reset(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void* aaz(CFPolyPolygon* p0) => GeometryKernel.CFPolyPolygon_calculateOpeningPoints_Init0(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void aax(CFPolyPolygon* p0, CFPolyline* p1, StdInterop.bc* p2) => GeometryKernel.CFPolyPolygon_mergedAreasCondensePolygon(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void aaw(CFPolyPolygon* p0, CFPolyPolygon* p1, CFPolyPolygon* p2) => GeometryKernel.CFPolyPolygon_difference_aaw(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void aaw(CFPolyPolygon* p0, CFPolyPolygon* p1, CFRect* p2) => GeometryKernel.CFPolyPolygon_difference(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPoint* aba(CFPolyPolygon* p0, CFPoint* p1, CFPoint* p2) => GeometryKernel.CFPolyPolygon_getSkalierungsvektor(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPolygon* abb(CFPolyPolygon* p0, CFPolygon* p1) => GeometryKernel.CFPolyPolygon_mergedAreaPoints(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPolygon* abc(CFPolyPolygon* p0, CFPolygon* p1) => GeometryKernel.CFPolyPolygon_mergedAreasPoints(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFRect* abd(CFPolyPolygon* p0, CFRect* p1) => GeometryKernel.CFPolyPolygon_getBoundingBox(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool abe(CFPolyPolygon* p0) => GeometryKernel.CFPolyPolygon_isClockwise(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool abf(CFPolyPolygon* p0, CFPolyPolygon* p1) => GeometryKernel.CFPolyPolygon_subtractIfTouch(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool abg(CFPolyPolygon* p0, CFRect* p1) => GeometryKernel.CFPolyPolygon_intersectsWith(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void abh(CFPolyPolygon* p0, CFPoint* p1, ulong p2, bool* p3) => GeometryKernel.CFPolyPolygon_arrayTransformation(p0, p1, p2, p3);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool abi(CFPolyPolygon* p0, CFPoint* p1) => GeometryKernel.CFPolyPolygon_isInRect(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe double abj(CFPolyPolygon* p0, [MarshalAs(UnmanagedType.U1)] bool p1) => GeometryKernel.CFPolyPolygon_getEinzugswinkel(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPoint* abk(CFPolyPolygon* p0, CFPoint* p1) => GeometryKernel.CFPolyPolygon_middlePoint(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe double abl(CFPolyPolygon* p0) => GeometryKernel.CFPolyPolygon_getIncircleRadius(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void abm(CFPolyPolygon* p0, StdInterop.aa* p1) => GeometryKernel.CFPolyPolygon_iterateLines(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void abn(CFPolyPolygon* p0, StdInterop.z* p1) => GeometryKernel.CFPolyPolygon_getPointsList(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void abm(CFPolyPolygon* p0, char* p1) => GeometryKernel.CFPolyPolygon_addPointsFromINIKeyName(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void abn(CFPolyPolygon* p0, char* p1) => GeometryKernel.CFPolyPolygon_toStr(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void abo(CFPolyPolygon* p0, CFPolygon* p1) => GeometryKernel.CFPolyPolygon_add(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe StdInterop.ce* GetPointCountFromIndexFuncInt(StdInterop.ce* p0, int* p1, ulong p2) => GeometryKernel.Std_GetPointCountFromIndexFuncInt(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void abp(CFPolyPolygon* p0) => GeometryKernel.CFPolyPolygon_clear(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe StdInterop.ce* GetPointCountFromIndexFunc(StdInterop.ce* p0, ulong* p1, ulong p2) => GeometryKernel.Std_GetPointCountFromIndexFunc(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void abq(CFPolyPolygon* p0, StdInterop.az* p1, ulong p2, StdInterop.ce* p3, ulong p4) => GeometryKernel.CFPolyPolygon_getPointCountFromIndex(p0, p1, p2, p3, p4);

    /// <summary>
    /// abr has four overloads, for a rectangle, a polygon set, a polygon, or no argument, and each
    /// returns a polygon-set pointer.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPolyPolygon* abr(CFPolyPolygon* p0, CFRect* p1) => GeometryKernel.CFPolyPolygon_resample(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void abs(CFPolyPolygon* p0, CFPolyPolygon* p1) => GeometryKernel.CFPolyPolygon_Reverse(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPolyPolygon* abr(CFPolyPolygon* p0, CFPolyPolygon* p1) => GeometryKernel.CFPolyPolygon_resample(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPolyPolygon* abr(CFPolyPolygon* p0, CFPolygon* p1) => GeometryKernel.CFPolyPolygon_resample(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void abt(CFPolyPolygon* p0) => GeometryKernel.Std_abt(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPolyPolygon* abr(CFPolyPolygon* p0) => GeometryKernel.Std_abr(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe ulong abu(CFPolyPolygon* p0) => GeometryKernel.Std_abu(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe ulong abv(CFPolyPolygon* p0) => GeometryKernel.Std_abv(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool abw(CFPolyPolygon* p0) => GeometryKernel.Std_abw(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe cf* abx(cf* p0, CFPolyPolyline* p1) => GeometryKernel.abx(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool aby(CFPolyPolyline* p0, CFPolyPolygon* p1) => GeometryKernel.CFPolyPolyline_copyFrom(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool abz(CFPolyPolyline* p0, CFPolyPolyline* p1) => GeometryKernel._vectorcall_zstd_Cmemmove(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void aca(CFPolyPolyline* p0, CFPolyPolyline* p1, ulong p2) => GeometryKernel.CFPolyPolyline_end(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void aca(CFPolyPolyline* p0, CFPolyPolyline* p1, CFPolyPolyline* p2) => GeometryKernel.CFPolyPolyline_transformPoint(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPolyline* acb(CFPolyPolyline* p0) => GeometryKernel.CFPolyPolyline_violatePrimaryPolyline(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool acc(CFRect* p0, CFRect* p1) => GeometryKernel.CFRect_contains(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe float* acd(CFPolyPolyline* p0) => GeometryKernel.CFPolyPolyline_getFirstStrokeDistances(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe ulong ace(CFPolyPolyline* p0) => GeometryKernel.PolyPolyLine_getLineCount(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPolyline* acf(CFPolyPolyline* p0, ulong p1) => GeometryKernel.CFPolyPolyline_violatePrimaryPolyline(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void acg(CFPolyPolyline* p0, CFPolyPolyline* p1, float p2) => GeometryKernel.CFPolyPolyline_resample(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void ach(CFPolyPolyline* p0, CFPolyPolyline* p1, double p2) => GeometryKernel.CFPolyPolyline_resample(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void aci(CFPolyPolyline* p0, CFPolyPolyline* p1, IFPointTransformation* p2) => GeometryKernel.CFPolyPolyline_arrayTransformation(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void aci(CFPolyPolyline* p0, CFPolyPolyline* p1, ElleMex.tagMatrix* p2) => GeometryKernel.CFPolyPolyline_arrayTransformation(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe double acj(CFPolyPolyline* p0, float p1) => GeometryKernel.CFPolyPolyline_getLength(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPoint* ack(CFPolyPolyline* p0, CFPoint* p1, float p2) => GeometryKernel.CFPolyPolyline_sample(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe double acl(CFPolyPolyline* p0, CFPoint* p1) => GeometryKernel.CFPolyPolyline_last(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPolygon* acm(CFPolyPolyline* p0, CFPolygon* p1) => GeometryKernel.CFPolyPolyline_Polygon(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFRect* acn(CFPolyPolyline* p0, CFRect* p1) => GeometryKernel.CFPolyPolyline_getBoundingBox(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe ulong aco(CFPolyPolyline* p0) => GeometryKernel.CFPolyPolyline_getLinien(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe double acp(CFPolyPolyline* p0) => GeometryKernel.CFPolyPolyline_length(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void acq(CFPolyPolyline* p0, CFPolyline* p1) => GeometryKernel.CFPolyPolyline_addPolyLine(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void acr(CFPolyPolyline* p0) => GeometryKernel.CFPolyPolyline_clear(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void acs(CFPolyPolyline* p0, StdInterop.az* p1, ulong p2, StdInterop.ce* p3, ulong p4) => GeometryKernel.CFPolyPolyline_transformPoint(p0, p1, p2, p3, p4);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void act(CFPolyPolyline* p0, CFPolyPolyline* p1) => GeometryKernel.CFPolyPolyline_violateSecondaryPolyline(p0, p1);

    /// <summary>
    /// acu has four overloads that return a CFPolyPolyline pointer; the argument type chooses which
    /// kernel entry runs.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPolyPolyline* acu(CFPolyPolyline* p0, CFPolyPolygon* p1) => GeometryKernel.CFPolyPolyline_first(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPolyPolyline* acu(CFPolyPolyline* p0, CFPolyPolyline* p1) => GeometryKernel.CFPolyPolyline_first(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPolyPolyline* acu(CFPolyPolyline* p0, CFPolyline* p1) => GeometryKernel.CFPolyPolyline_first(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void acv(CFPolyPolyline* p0) => GeometryKernel.CFPolyPolyline_initiate(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPolyPolyline* acu(CFPolyPolyline* p0) => GeometryKernel.CFPolyPolyline_last(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void acw(CFQuadtree* p0, IFQuadtreeGeometryInformationProvider* p1) => GeometryKernel.CFQuadtree_addGeometryInformationProvider(p0, p1);

    /// <summary>
    /// Two acx overloads collect quad keys for a polygon set or a rectangle under a
    /// TouchedCheckMode, and write them into the co container.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void acx(CFQuadtree* p0, CFPolyPolygon* p1, CFQuadtree.TouchedCheckMode p2, StdInterop.co* p3) => GeometryKernel.CFQuadtree_getQuadKeys(p0, p1, p2, p3);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void acx(CFQuadtree* p0, CFRect* p1, CFQuadtree.TouchedCheckMode p2, StdInterop.co* p3) => GeometryKernel.CFQuadtree_getQuadKeys(p0, p1, p2, p3);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void acy(CFQuadtree* p0, CFPoint* p1, StdInterop.co* p2) => GeometryKernel.CFQuadtree_getQuadKeys(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void acz(CFQuadtree* p0, CFPoint* p1, StdInterop.co* p2) => GeometryKernel.CFQuadtree_getQuadKeys_acz(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void ada(CFQuadtree* p0, CFRect* p1, ulong p2) => GeometryKernel.CFQuadtree_setGeometryBox(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void adb(CFQuadtree* p0) => GeometryKernel.CFQuadtree_initiateGeometries(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void adc(CFQuadtree* p0, void* p1) => GeometryKernel.CFQuadtree_iterateLeafNode(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void ade(CFQuadtree* p0) => GeometryKernel.CFQuadtree_clear(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFQuadtree* adf(CFQuadtree* p0) => GeometryKernel.CFQuadtree_new(p0);

    /// <summary>
    /// Unlike the other CFRect builders this overload returns nothing and reaches the kernel's
    /// CFQuadtree_new with a rectangle and four floats.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void adg(CFRect* p0, float p1, float p2, float p3, float p4) => GeometryKernel.CFQuadtree_new(p0, p1, p2, p3, p4);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPoint* adh(CFPoint* p0, CFPolyPolygon* p1, int p2) => GeometryKernel.adh(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void adi(CFVoronoiCreator* p0, StdInterop.cv* p1) => GeometryKernel.CFVoronoiCreator_init_m_sites(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void adj(CFVoronoiCreator* p0, StdInterop.cv* p1) => GeometryKernel.CFVoronoiCreator_addSites(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void adk(CFVoronoiCreator* p0, CFRect* p1, StdInterop.cv* p2) => GeometryKernel.CFVoronoiCreator_init_poly_points(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe ulong adl(CFVoronoiCreator* p0) => GeometryKernel.CFVoronoiCreator_High16Set_m_sites(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFRect* wb(CFRect* p0, CFPoint* p1, CFPoint* p2) => GeometryKernel.CFRect_new(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void adm(CFRect* p0, CFRect* p1) => GeometryKernel.CFRect_swap(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPoint* adn(CFRect* p0, CFPoint* p1) => GeometryKernel.CFRect_getBottomRight(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPoint* ado(CFRect* p0, CFPoint* p1) => GeometryKernel.CFRect_getTopLeft(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFRect* wb(CFRect* p0, CFRect* p1) => GeometryKernel.CFRect_new(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void adp(CFVoronoiCreator* p0, CLabeledFPoint* p1) => GeometryKernel.CFVoronoiCreator_init_m_linesites(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool adq(CFRect* p0, CFRect* p1, CFRect* p2) => GeometryKernel.CFRect_pointsDontOverlap(p0, p1, p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFVoronoiCreator* adr(CFVoronoiCreator* p0) => GeometryKernel.Std_adr(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void ads(NativeCoveredArea* p0, CFPoint* p1) => GeometryKernel.Std_ads(p0, p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe NativeCoveredArea* adt(NativeCoveredArea* p0) => GeometryKernel.Std_adt(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe CFPoint* CreateCFPointArray(int p0) => GeometryKernel.CreateCFPointArray(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void DeleteCFPointArray(CFPoint* p0) => GeometryKernel.DeleteCFPointArray(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void* _getFiberPtrId() => GeometryKernel._getFiberPtrId();

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void _cexit() => GeometryKernel._cexit();

    /// <summary>
    /// MarshalAs U4 passes the value as an unsigned 32-bit integer.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void Sleep([MarshalAs(UnmanagedType.U4)] uint p0) => GeometryKernel.Sleep(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void abort() => GeometryKernel.abort();

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void __security_init_cookie() => GeometryKernel.__security_init_cookie();

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0) => GeometryKernel.__FrameUnwindFilter(p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void** __current_exception_context() => GeometryKernel.__current_exception_context();

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void terminate() => GeometryKernel.terminate();

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static unsafe void** __current_exception() => GeometryKernel.__current_exception();

    /// <summary>
    /// Ignores its argument and returns 2^61−1, the largest count whose size in 8-byte elements
    /// still fits in 64 bits. The same cap guards AllocateUlongArray.
    /// </summary>
    internal static unsafe ulong MaxCountForBytes(StdInterop.q* a)
    {
        return (ulong)2305843009213693951L;
    }

    internal static unsafe ulong* AllocateUlongArray(StdInterop.af* a, ulong _Count)
    {
        // Counts above 2^61−1 would overflow the byte multiply below, so they go to mg() first.
        if (_Count > 2305843009213693951UL)
        {
            mg();
        }
        // At the cap this gives 2^64−8 bytes, which still fits in a ulong.
        var _Bytes = _Count * 8UL;
        void* _Ptr;

        // A zero request allocates nothing and returns null.
        if (_Bytes == 0UL)
        {
            _Ptr = null;
        }
        else
        {
            // The threshold is inclusive, so exactly 4096 bytes goes to mh.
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
        void* _Ptr;

        if (_Count == 0UL)
        {
            _Ptr = null;
        }
        else
        {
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

    /// <summary>
    /// Reads the count through the pointer. The cast through long and back to ulong keeps the same
    /// 64 bits.
    /// </summary>
    internal static unsafe sbyte* AllocateByteBufferFromPointer(StdInterop.ad* _Al, ulong* _Count)
    {
        return AllocateByteBuffer(_Al, (ulong)(long)*_Count);
    }

    /// <summary>
    /// Returns its argument unchanged.
    /// </summary>
    internal static unsafe sbyte* ToBytePointer(sbyte* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// Passes the exception record to _ThrowGeometryException. The -1 is returned only if that call
    /// returns instead of throwing.
    /// </summary>
    internal static unsafe int MConverterVectoredExceptionHandler(_EXCEPTION_POINTERS* ExceptionInfo)
    {
        _ThrowGeometryException(ExceptionInfo);
        return -1;
    }

    /// <summary>
    /// Runs the geometry configuration's Initialize.
    /// </summary>
    internal static void MInitInstance()
    {
        BriveVik.Geometry.Config.Initialize();
    }

    /// <summary>
    /// A null log pointer is skipped. Otherwise the ANSI text is written with Trace.TraceError,
    /// which only compiles in because TRACE is defined at the top.
    /// </summary>
    internal static unsafe void DefaultTraceUnmanagedException(sbyte* log)
    {
        if (log != null)
        {
            Trace.TraceError(Marshal.PtrToStringAnsi((IntPtr)log));
        }
    }

    /// <summary>
    /// The first 8 bytes of the aw struct hold a GCHandle value. Returns that handle's target cast
    /// to PointArrayFTransformation, so an empty handle gives null and a target of another type
    /// throws InvalidCastException.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe BriveVik.Geometry.PointArrayFTransformation ReadPointArrayTransform(aw* a)
    {
        var par = (BriveVik.Geometry.PointArrayFTransformation)GCHandle.FromIntPtr((IntPtr)(*(long*)a)).Target;
        return par;
    }

    /// <summary>
    /// Performs the same read as ReadPointArrayTransform.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe BriveVik.Geometry.PointArrayFTransformation ReadPointArrayTransformAlt(aw* a)
    {
        var par = (BriveVik.Geometry.PointArrayFTransformation)GCHandle.FromIntPtr((IntPtr)(*(long*)a)).Target;
        return par;
    }

    /// <summary>
    /// Replaces the target of the handle already in the slot. The slot must have been filled by
    /// AllocPointArrayHandle and not yet freed.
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
    /// Frees the handle and writes zero into the slot. Any later Read or Set on this slot would
    /// rebuild a handle from zero and fail.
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
    /// Allocates a normal GCHandle with no target and stores its value in the slot, so Set can
    /// attach an object later. The returned pointer is the same one passed in.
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
    /// Reads the PointFTransformation held by the GCHandle in the ax slot; an empty handle yields
    /// null.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe BriveVik.Geometry.PointFTransformation ReadPointFTransform(ax* a)
    {
        var par = (BriveVik.Geometry.PointFTransformation)GCHandle.FromIntPtr((IntPtr)(*(long*)a)).Target;
        return par;
    }

    /// <summary>
    /// Performs the same read as ReadPointFTransform.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe BriveVik.Geometry.PointFTransformation ReadPointFTransformAlt(ax* a)
    {
        var par = (BriveVik.Geometry.PointFTransformation)GCHandle.FromIntPtr((IntPtr)(*(long*)a)).Target;
        return par;
    }

    /// <summary>
    /// Changes the target of the existing handle. AllocPointFTransformHandle must have run first.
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
    /// Releases the handle and zeroes the slot so that the released value is not kept in it.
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
    /// Fills the ax slot with a fresh handle whose target is null.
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
    /// Converts a null-terminated ANSI string to a managed string. A null pointer gives null.
    /// </summary>
    internal static unsafe string PtrToAnsiString(sbyte* s)
    {
        var par = (IntPtr)s;
        return Marshal.PtrToStringAnsi(par);
    }

    /// <summary>
    /// These three release helpers forward to ns, nt and nu without any checks.
    /// </summary>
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
    /// Compares the pointers stored at the two addresses, as unsigned values, and returns the
    /// address of the slot holding the larger one. Ties return _Left; for example, two equal stored
    /// pointers give back _Left.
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

    /// <summary>
    /// Returns its argument unchanged.
    /// </summary>
    internal static unsafe sbyte* Identity(sbyte* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// End-of-stream marker. MetaToInt maps it to 0.
    /// </summary>
    internal static int EndOfFileValue()
    {
        return -1;
    }

    /// <summary>
    /// Turns the end marker into 0 and passes every other value through. For example, -1 gives 0
    /// and 65 stays 65.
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

    /// <summary>
    /// Compares two character codes as plain ints.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool CharCodesEqual(int _Left, int _Right)
    {
        return _Left == _Right;
    }

    /// <summary>
    /// Widens through byte so that every character becomes 0 to 255. For example, sbyte -1 becomes
    /// 255 and cannot collide with the -1 end marker.
    /// </summary>
    internal static int CharToInt(sbyte _Ch)
    {
        return (byte)_Ch;
    }

    /// <summary>
    /// Keeps only the low 8 bits. For example, 0x141 becomes 0x41.
    /// </summary>
    internal static sbyte IntToChar(int _Meta)
    {
        return (sbyte)(byte)_Meta;
    }

    /// <summary>
    /// Compares the two signed bytes directly.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool CharsEqual(sbyte _Left, sbyte _Right)
    {
        return _Left == _Right;
    }

    /// <summary>
    /// Returns 2^60−1, the largest count of 16-byte elements whose byte size fits in 64 bits.
    /// AllocateCFLines uses the same cap.
    /// </summary>
    internal static unsafe ulong MaxCountForBb(StdInterop.bb* a)
    {
        return (ulong)1152921504606846975L;
    }

    /// <summary>
    /// Does nothing with its argument.
    /// </summary>
    internal static unsafe void ReleaseBhBuffer(StdInterop.bh* a) { }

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
    /// Reads the PolygonSplitterF stored behind the GCHandle in the bs slot.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe BriveVik.Geometry.PolygonSplitterF ReadPolygonSplitter(bs* a)
    {
        var par = (BriveVik.Geometry.PolygonSplitterF)GCHandle.FromIntPtr((IntPtr)(*(long*)a)).Target;
        return par;
    }

    /// <summary>
    /// Attaches a splitter object to the handle already in the slot.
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
    /// Releases the splitter handle and clears the slot to zero.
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
    /// Creates an empty handle in the slot. This must come before SetPolygonSplitter or
    /// ReadPolygonSplitter.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe bs* AllocPolygonSplitterHandle(bs* a)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc((object)null);
        *(long*)a = (long)value.ToPointer();
        return a;
    }

    /// <summary>
    /// Returns the same 8-byte element cap, 2^61−1, no matter which vector it is given.
    /// </summary>
    internal static unsafe ulong MaxCountForBv(StdInterop.ConcatObjectVector* a)
    {
        return (ulong)2305843009213693951L;
    }

    /// <summary>
    /// Allocates an array of _Count pointers at 8 bytes each, with the same 2^61−1 cap and
    /// 4096-byte split as AllocateUlongArray; zero gives null.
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

    /// <summary>
    /// Reinterprets the ce pointer as ci before passing it to qj.
    /// </summary>
    internal static unsafe void ReleaseCeBuffer(StdInterop.ce* a)
    {
        qj((StdInterop.ci*)a);
    }

    /// <summary>
    /// Checks that the per-part counts do not ask for more points than the array holds. A sum below
    /// the array length is accepted.
    /// </summary>
    internal static void ValidateCounts(BriveVik.Drawing.PointF[] mpoints, int[] mcounts)
    {
        int i;
        int numberOfPoints = 0;
        i = 0;
        var n = mcounts.Length;

        // Walks every entry of mcounts, and an empty array leaves the sum at 0. The unsigned
        // compare works the same as i < n here, because i starts at 0.
        if ((uint)i < (uint)n)
        {
            do
            {
                numberOfPoints += mcounts[i];
                i = i + 1;
            } while ((uint)i < (uint)n);
        }

        var mpointsLength = mpoints.Length;

        // For example, counts {3, 4} with 6 points sum to 7 and throw, while {3, 3} with 6 points
        // pass. The message states both the length and the sum.
        if (numberOfPoints > mpointsLength)
        {
            throw new ArgumentException(string.Format("Inkonsistente Parameter: mpoints.Length={0}, Summe(mcounts)={1}", mpointsLength, numberOfPoints));
        }
    }

    /// <summary>
    /// Casts the cf pointer to ch and passes it to the same qh used by ReleaseChBuffer.
    /// </summary>
    internal static unsafe void ReleaseCfBuffer(cf* a)
    {
        qh((StdInterop.ch*)a);
    }

    /// <summary>
    /// Compares only the first 64-bit word of each iterator.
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
    /// Treats the first 8 bytes of the cf struct as a pointer to its int data.
    /// </summary>
    internal static unsafe int* DataPointer(cf* a)
    {
        return (int*)*(long*)a;
    }

    /// <summary>
    /// Both Release helpers here forward directly, to qk and qm.
    /// </summary>
    internal static unsafe void ReleaseQBuffer(StdInterop.q* a)
    {
        qk(a);
    }

    internal static unsafe void ReleaseCjBuffer(StdInterop.cj* a)
    {
        qm(a);
    }

    /// <summary>
    /// Returns the 8-byte element cap, 2^61−1, regardless of its argument.
    /// </summary>
    internal static unsafe ulong MaxCountForCj(StdInterop.cj* a)
    {
        return (ulong)2305843009213693951L;
    }

    /// <summary>
    /// Adds 4 bytes per position to the base pointer held in the first word of the struct. For
    /// example, position 3 is base+12. No bounds check is made.
    /// </summary>
    internal static unsafe int* ElementAt(StdInterop.ch* a, ulong _Pos)
    {
        return (int*)((long)(_Pos * 4UL) + *(long*)a);
    }

    /// <summary>
    /// Maps mode bits to a new flag set. For example, mode 1 gives 2, mode 2 gives 4, mode 3 gives
    /// 0, mode 9 gives 10, and mode 5 gives 18.
    /// </summary>
    internal static int ConvertOpenMode(int _Mode)
    {
        int _Mask = 0;
        int _Ans;

        // Bit 1 set starts the mask at 0; otherwise it starts at 4.
        if ((_Mode & 1) != 0)
        {
            _Ans = _Mask;
        }
        else
        {
            _Ans = 4;
        }

        _Mask = _Ans;

        // Bit 2 clear adds 2, so the result depends on both of the first two bits.
        if ((_Mode & 2) == 0)
        {
            _Mask = _Mask | 2;
        }

        // Bit 8 is copied through unchanged.
        if ((_Mode & 0x8) != 0)
        {
            _Mask = _Mask | 8;
        }

        // Bit 4 moves to 16.
        if ((_Mode & 0x4) != 0)
        {
            _Mask = _Mask | 16;
        }

        return _Mask;
    }

    /// <summary>
    /// Allocates _Count polygon pointers at 8 bytes each, capped at 2^61−1. Requests of 4096 bytes
    /// or more, for example 512 pointers, go to mh.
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

    /// <summary>
    /// Returns 2^62−1, the cap for 4-byte elements. AllocateIntArray uses the same value.
    /// </summary>
    internal static unsafe ulong MaxCountForCh(StdInterop.ch* a)
    {
        return (ulong)4611686018427387903L;
    }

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

    /// <summary>
    /// Has an empty body. The third parameter's type separates it from the other delete overloads.
    /// </summary>
    internal static unsafe void delete(void* A_0, void* A_1, g.__clr_placement_new_t A_2) { }

    /// <summary>
    /// Returns the quadtree information provider held behind the GCHandle in the cp slot.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe BriveVik.Geometry.IQuadtreeFGeometryInformationProvider ReadQuadtreeProvider(cp* a)
    {
        var par = (BriveVik.Geometry.IQuadtreeFGeometryInformationProvider)GCHandle.FromIntPtr((IntPtr)(*(long*)a)).Target;
        return par;
    }

    /// <summary>
    /// Points the existing cp handle at a new provider.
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
    /// Frees the provider handle and zeroes the slot.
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

    /// <summary>
    /// Puts a new handle with no target into the cp slot; it must run before any Set or Read on it.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe cp* AllocQuadtreeProvider(cp* a)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc((object)null);
        *(long*)a = (long)value.ToPointer();
        return a;
    }

    /// <summary>
    /// Returns the handle's target as a plain object, without a cast, so any type or null comes
    /// back unchanged.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe object ReadObjectHandle(cq* a)
    {
        var par = (IntPtr)(*(long*)a);
        var par_2 = (GCHandle)par;
        return par_2.Target;
    }

    /// <summary>
    /// Stores any object as the target of the existing cq handle.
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
    /// Frees the handle and writes zero into the slot.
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

    /// <summary>
    /// Creates the cq slot's handle with a null target.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe cq* AllocObjectHandle(cq* a)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc((object)null);
        *(long*)a = (long)value.ToPointer();
        return a;
    }

    /// <summary>
    /// Forwards to sg.
    /// </summary>
    internal static unsafe void ReleaseCoBuffer(StdInterop.co* a)
    {
        sg(a);
    }

    /// <summary>
    /// Returns the 8-byte element cap, 2^61−1.
    /// </summary>
    internal static unsafe ulong MaxCountForCn(StdInterop.cn* a)
    {
        return (ulong)2305843009213693951L;
    }

    /// <summary>
    /// Allocates _Count key pointers at 8 bytes each, with the same cap, the same zero-gives-null
    /// rule and the same 4096-byte split as the other pointer allocators.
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
    /// Narrows to int and throws InvalidCastException above int.MaxValue. For example, 2147483647
    /// passes and 2147483648 throws.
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
    /// Narrows to uint and throws above 4294967295, so 4294967296 throws.
    /// </summary>
    internal static uint ToUIntSafe(ulong i)
    {
        if (i > 4294967295UL)
        {
            throw new InvalidCastException(string.Format("{0} cannot be casted to int", i));
        }

        return (uint)i;
    }

    /// <summary>
    /// Forwards to sv.
    /// </summary>
    internal static unsafe void ReleaseCvBuffer(StdInterop.cv* a)
    {
        sv(a);
    }

    /// <summary>
    /// Has an empty body; its third parameter's type tells it apart from the g overload.
    /// </summary>
    internal static unsafe void delete(void* A_0, void* A_1, h.__clr_placement_new_t A_2) { }

    /// <summary>
    /// Always throws, carrying both the exception that stopped loading and the one raised while
    /// cleaning up after it.
    /// </summary>
    internal static void ThrowNestedLoadFailure(Exception innerException, Exception nestedException)
    {
        throw new e.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    /// <summary>
    /// Always throws a module load exception with the given message.
    /// </summary>
    internal static void ThrowModuleLoadException(string errorMessage)
    {
        throw new e.ModuleLoadException(errorMessage);
    }

    internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
    {
        throw new e.ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// Adds the handler to the shared uninitializer. RegisterUnloadEvents uses this for
    /// OnDomainUnload.
    /// </summary>
    internal static void RegisterUninitializer(System.EventHandler handler)
    {
        e.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// Returns false when the stored DllMain reason is 0 or 1, and true for any other value.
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

    /// <summary>
    /// The cookie is not read. It keeps a boxed int.MaxValue alive up to this point and always
    /// returns 0.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe int KeepAliveCookie(void* cookie)
    {
        GC.KeepAlive((object)int.MaxValue);
        return 0;
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so this reads as (td() and not kp) or (te() and not kv and
    /// no native startup in progress).
    /// </summary>
    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsStartupStateReady()
    {
        return td() && !kp || te() && !kv && __scrt_current_native_startup_state == __scrt_native_startup_state.__scrt_native_startup_not_in_progress;
    }

    /// <summary>
    /// Reports the kn flag.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsInitialized()
    {
        return kn;
    }

    /// <summary>
    /// These Reset methods each return one static to zero, false or NotStarted; ResetUnloadGuard
    /// lets OnDomainUnload run its callbacks again.
    /// </summary>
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

    /// <summary>
    /// Records the failure text in the slot and then calls th().
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe void FailInitAppDomain(e.LanguageSupport* a)
    {
        SetErrorMessage((cx*)a, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        th();
    }

    /// <summary>
    /// The message is set before registration, so if registration throws, a later GetErrorMessage
    /// on the same slot returns this text.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void RegisterUnloadEvents(e.LanguageSupport* a)
    {
        SetErrorMessage((cx*)a, "The C++ module failed to load during registration for the unload events.\n");
        RegisterUninitializer(new System.EventHandler(OnDomainUnload));
    }

    /// <summary>
    /// Calls _app_exit_callback. Both the unload path and the failure path run it.
    /// </summary>
    [SecurityCritical]
    internal static void RunAppExitCallback()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Runs the exit callback and clears kp. Only when ks is set does it call _cexit, reset the
    /// native startup state and clear ks. It then clears kv and always returns 0; the cookie is
    /// unused.
    /// </summary>
    [SecurityCritical]
    internal static unsafe int RunExitCallbacks(void* cookie)
    {
        _exit_callback();
        kp = false;
        // Guards _cexit, so the CRT exit runs at most once per setting of ks.
        if (ks)
        {
            _cexit();
            __scrt_current_native_startup_state = __scrt_native_startup_state.__scrt_native_startup_not_in_progress;
            ks = false;
        }

        kv = false;
        return 0;
    }

    /// <summary>
    /// Handles domain unload. Nothing happens while RegisteredCount is zero, and
    /// Interlocked.Exchange lets only the first caller that swaps UnloadGuard from 0 to 1 go on,
    /// even across threads.
    /// </summary>
    [SecurityCritical]
    [PrePrepareMethod]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static void OnDomainUnload(object A_0, System.EventArgs A_1)
    {
        if (RegisteredCount != 0 && (uint)Interlocked.Exchange(ref UnloadGuard, 1) == 0U)
        {
            // The decrement result is taken before the callbacks run. ty() is called only when kq
            // drops to zero; for example, a count of 2 falls to 1 and skips it.
            var flag = Interlocked.Decrement(ref kq) == 0;
            RunAppExitCallback();
            if (flag)
            {
                ty();
            }
        }
    }

    /// <summary>
    /// Drops the kq reference taken by InitializeModule and runs the app exit callback. ty() runs
    /// if the count reaches zero. Any failure becomes a nested load exception that carries the
    /// original innerException.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void ReleaseDomainReference(e.LanguageSupport* a, Exception innerException)
    {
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
            // A managed exception raised during cleanup is paired with the exception that started
            // it.
            ThrowNestedLoadFailure(innerException, exception_);
        }
        catch
        {
            // A throw that is not an Exception is reported with a null nested exception.
            ThrowNestedLoadFailure(innerException, (Exception)null);
        }
    }

    /// <summary>
    /// Allocates the GCHandle slot at the start of the LanguageSupport struct. It must run before
    /// InitializeModule, which writes the error text through that slot.
    /// </summary>
    [SecurityCritical]
    internal static unsafe e.LanguageSupport* KeepLanguageSupport(e.LanguageSupport* a)
    {
        AllocErrorHandle((cx*)a);
        return a;
    }

    /// <summary>
    /// Frees that slot and zeroes it; after this, GetErrorMessage and SetErrorMessage on the same
    /// struct would fail.
    /// </summary>
    [SecurityCritical]
    internal static unsafe void ReleaseLanguageSupport(e.LanguageSupport* a)
    {
        FreeErrorHandle((cx*)a);
    }

    /// <summary>
    /// Sets a default failure text, takes a kq reference, then runs tv(a). On any failure it gives
    /// the reference back and rethrows as a module load exception that carries the latest message
    /// in the slot.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void InitializeModule(e.LanguageSupport* a)
    {
        bool flag = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            // The default text stays in place unless a later step writes a more specific one.
            SetErrorMessage((cx*)a, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            // The increment and the flag sit in a finally block inside a constrained region, so a
            // thread abort cannot run between them. The flag then shows exactly whether a
            // reference must be released.
            try { }
            finally
            {
                Interlocked.Increment(ref kq);
                flag = true;
            }

            // Runs the rest of the initialization. A throw here reaches the catch blocks with the
            // flag already true.
            tv(a);
        }
        catch (Exception exception_)
        {
            // Releases only when the increment happened. If that release itself throws, its nested
            // exception replaces the load exception below.
            if (flag)
            {
                ReleaseDomainReference(a, exception_);
            }

            // Reads whatever message was last stored in the slot, which may be more specific than
            // the default.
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
    /// Returns the string held by the cx slot's GCHandle; if nothing was set, it returns null.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe string GetErrorMessage(cx* a)
    {
        var par = (IntPtr)(*(long*)a);
        var par_2 = (GCHandle)par;
        return (string)par_2.Target;
    }

    /// <summary>
    /// Stores the text as the target of the existing handle; AllocErrorHandle must have run first.
    /// </summary>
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
    /// Frees the handle and zeroes the slot.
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

    /// <summary>
    /// Creates the error-text handle with a null target and stores its value in the slot.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe cx* AllocErrorHandle(cx* a)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc((object)null);
        *(long*)a = (long)value.ToPointer();
        return a;
    }

    /// <summary>
    /// Rebuilds a GCHandle from ValueHandle and returns it boxed as a ValueType. When ValueHandle
    /// is null it returns null.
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

    /// <summary>
    /// Clears ValueHandle first, then passes the new object to uk.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void SetValueHandleObject(object value)
    {
        ValueHandle = null;
        uk(value);
    }

    /// <summary>
    /// Reports whether ul() returns a non-null object.
    /// </summary>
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
    /// Creates the lock object if none exists, restarting the depth at 0, and then counts one more
    /// level. For example, the first call gives depth 1 and a second call gives 2.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void EnsureLockObject()
    {
        if (!HasLockObject())
        {
            SetValueHandleObject(new object());
            // Keeps the count from carrying over from an earlier lock object.
            LockDepth = 0;
        }

        LockDepth = LockDepth + 1;
    }

    /// <summary>
    /// Lowers the depth and calls um() when it reaches 0. For example, two Ensure calls need two
    /// Decrement calls before um() runs.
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

    /// <summary>
    /// Blocks until the current thread owns the monitor on ul()'s object.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void EnterLock()
    {
        Monitor.Enter(ul());
    }

    /// <summary>
    /// Releases the monitor on ul()'s object; Monitor.Exit throws SynchronizationLockException if
    /// the calling thread does not own it.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void ExitLock()
    {
        Monitor.Exit(ul());
    }

    /// <summary>
    /// Enters the lock only if a lock object exists, and returns whether it did. Despite the name
    /// it blocks like EnterLock and does not time out.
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
    /// Exits only when a lock object exists, and returns whether it exited.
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

    /// <summary>
    /// Raises the depth, creating the object if needed, and then confirms that an object is
    /// present.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool InitLockObject()
    {
        EnsureLockObject();
        return HasLockObject();
    }

    /// <summary>
    /// Same as DecrementLockDepth.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ReleaseLockDepth()
    {
        DecrementLockDepth();
    }




}
