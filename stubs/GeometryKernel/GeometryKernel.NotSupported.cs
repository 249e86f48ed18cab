// Stand-in for the native half of the geometry kernel (BriveVik.Geometry.Core / ElleMex, C++ code that is
// not in the source). These are the kernel entry points that nothing managed reaches: each throws
// NotSupportedException. The entry points that managed code calls are in the other files of this folder.
using System;
using System.Runtime.InteropServices;

internal static unsafe partial class GeometryKernel
{
    /// <summary>uz (Module1.uz)</summary>
    internal static PostDllMain* uz(PostDllMain* p0) => throw new NotSupportedException("uz");
    /// <summary>va (Module1.va)</summary>
    internal static void va(PostDllMain* p0) => throw new NotSupportedException("va");
    /// <summary>_purecall (Module1.vb)</summary>
    internal static void _purecall(sbyte* p0) => throw new NotSupportedException("_purecall");
    /// <summary>__report_gsfailure (Module1.vd)</summary>
    internal static void __report_gsfailure(sbyte* p0) => throw new NotSupportedException("__report_gsfailure");
    /// <summary>__CxxThrowException (Module1._CxxThrowException)</summary>
    internal static void __CxxThrowException(void* p0, _s__ThrowInfo* p1) => throw new NotSupportedException("__CxxThrowException");
    /// <summary>__std_exception_copy (Module1.__std_exception_copy)</summary>
    internal static void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1) => throw new NotSupportedException("__std_exception_copy");
    /// <summary>__std_exception_destroy (Module1.__std_exception_destroy)</summary>
    internal static void __std_exception_destroy(__std_exception_data* p0) => throw new NotSupportedException("__std_exception_destroy");
    /// <summary>_invoke_watson (Module1._invoke_watson)</summary>
    internal static void _invoke_watson(char* p0, char* p1, char* p2, uint p3, ulong p4) => throw new NotSupportedException("_invoke_watson");
    /// <summary>ve (Module1.ve)</summary>
    internal static void ve(void* p0, ulong p1) => throw new NotSupportedException("ve");
    /// <summary>strnlen (Module1.strnlen)</summary>
    internal static ulong strnlen(sbyte* p0, ulong p1) => throw new NotSupportedException("strnlen");
    /// <summary>CFLine_getLength (Module1.vf)</summary>
    internal static double CFLine_getLength(CFLine* p0) => throw new NotSupportedException("CFLine_getLength");
    /// <summary>CFLine_containsPoint (Module1.vg)</summary>
    internal static bool CFLine_containsPoint(CFLine* p0, CFPoint* p1, float p2) => throw new NotSupportedException("CFLine_containsPoint");
    /// <summary>CFLine_stretch (Module1.vh)</summary>
    internal static CFPoint* CFLine_stretch(CFPoint* p0, float p1, float p2) => throw new NotSupportedException("CFLine_stretch");
    /// <summary>CFLine_reverse (Module1.vi)</summary>
    internal static CFLine* CFLine_reverse(CFLine* p0) => throw new NotSupportedException("CFLine_reverse");
    /// <summary>_errno (Module1._errno)</summary>
    internal static int* _errno() => throw new NotSupportedException("_errno");
    /// <summary>_invalid_parameter_noinfo (Module1._invalid_parameter_noinfo)</summary>
    internal static void _invalid_parameter_noinfo() => throw new NotSupportedException("_invalid_parameter_noinfo");
    /// <summary>CFLine_setLength (Module1.vj)</summary>
    internal static void CFLine_setLength(CFLine* p0, float p1) => throw new NotSupportedException("CFLine_setLength");
    /// <summary>CFLine_isEqual (Module1.vk)</summary>
    internal static bool CFLine_isEqual(CFLine* p0, CFLine* p1) => throw new NotSupportedException("CFLine_isEqual");
    /// <summary>CFLine_intersect (Module1.vl)</summary>
    internal static CFPoint* CFLine_intersect(CFLine* p0, CFPoint* p1, CFLine* p2) => throw new NotSupportedException("CFLine_intersect");
    /// <summary>CFLine_relative (Module1.vm)</summary>
    internal static CFPoint* CFLine_relative(CFLine* p0, CFPoint* p1, float p2, float p3) => throw new NotSupportedException("CFLine_relative");
    /// <summary>CFLine_relative (Module1.vn)</summary>
    internal static CFPoint* CFLine_relative(CFLine* p0, CFPoint* p1, float p2) => throw new NotSupportedException("CFLine_relative");
    /// <summary>CFLine_abs (Module1.vo)</summary>
    internal static double CFLine_abs(CFLine* p0, CFPoint* p1) => throw new NotSupportedException("CFLine_abs");
    /// <summary>CFLine_isPointOnLine (Module1.vp)</summary>
    internal static pt_on_line_results CFLine_isPointOnLine(CFLine* p0, CFPoint* p1) => throw new NotSupportedException("CFLine_isPointOnLine");
    /// <summary>CFLine_getAngle (Module1.vq)</summary>
    internal static double CFLine_getAngle(CFLine* p0) => throw new NotSupportedException("CFLine_getAngle");
    /// <summary>CFLine_getAngleRound (Module1.vr)</summary>
    internal static double CFLine_getAngleRound(CFLine* p0) => throw new NotSupportedException("CFLine_getAngleRound");
    /// <summary>CFLine_getMiddle (Module1.vs)</summary>
    internal static CFPoint* CFLine_getMiddle(CFLine* p0, CFPoint* p1) => throw new NotSupportedException("CFLine_getMiddle");
    /// <summary>CFRect_getWidth (Module1.vt)</summary>
    internal static float CFRect_getWidth(CFRect* p0) => throw new NotSupportedException("CFRect_getWidth");
    /// <summary>CFRect_getHeight (Module1.vu)</summary>
    internal static float CFRect_getHeight(CFRect* p0) => throw new NotSupportedException("CFRect_getHeight");
    /// <summary>CFLine_getBoundingBox (Module1.vv)</summary>
    internal static CFRect* CFLine_getBoundingBox(CFLine* p0, CFRect* p1) => throw new NotSupportedException("CFLine_getBoundingBox");
    /// <summary>__CxxUnregisterExceptionObject (Module1.__CxxUnregisterExceptionObject)</summary>
    internal static void __CxxUnregisterExceptionObject(void* p0, int p1) => throw new NotSupportedException("__CxxUnregisterExceptionObject");
    /// <summary>__CxxQueryExceptionSize (Module1.__CxxQueryExceptionSize)</summary>
    internal static int __CxxQueryExceptionSize() => throw new NotSupportedException("__CxxQueryExceptionSize");
    /// <summary>__CxxDetectRethrow (Module1.__CxxDetectRethrow)</summary>
    internal static int __CxxDetectRethrow(void* p0) => throw new NotSupportedException("__CxxDetectRethrow");
    /// <summary>__CxxRegisterExceptionObject (Module1.__CxxRegisterExceptionObject)</summary>
    internal static int __CxxRegisterExceptionObject(void* p0, void* p1) => throw new NotSupportedException("__CxxRegisterExceptionObject");
    /// <summary>__CxxExceptionFilter (Module1.__CxxExceptionFilter)</summary>
    internal static int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3) => throw new NotSupportedException("__CxxExceptionFilter");
    /// <summary>CFLine_new (Module1.vi)</summary>
    internal static CFLine* CFLine_new(CFLine* p0, CFPoint* p1, CFPoint* p2) => throw new NotSupportedException("CFLine_new");
    /// <summary>CFLine_pointAtX (Module1.vw)</summary>
    internal static bool CFLine_pointAtX(CFPoint* p0, ulong p1, int* p2) => throw new NotSupportedException("CFLine_pointAtX");
    /// <summary>CFLine_getNormalThroughPoint (Module1.vh)</summary>
    internal static CFPoint* CFLine_getNormalThroughPoint(CFPoint* p0, CFPoint* p1) => throw new NotSupportedException("CFLine_getNormalThroughPoint");
    /// <summary>CFLine_pointAtY (Module1.vx)</summary>
    internal static bool CFLine_pointAtY(CFPoint* p0, CFPoint* p1, ulong p2, int* p3) => throw new NotSupportedException("CFLine_pointAtY");
    /// <summary>CFLine_containsPoint (Module1.vy)</summary>
    internal static bool CFLine_containsPoint(CFPoint* p0, ulong p1, CFPoint* p2) => throw new NotSupportedException("CFLine_containsPoint");
    /// <summary>CFLine_containsPointOfLine (Module1.vz)</summary>
    internal static bool CFLine_containsPointOfLine(CFPoint* p0, ulong p1, CFPoint* p2, CFPoint* p3) => throw new NotSupportedException("CFLine_containsPointOfLine");
    /// <summary>CFPoint_negate (Module1.vh)</summary>
    internal static CFPoint* CFPoint_negate(CFPoint* p0) => throw new NotSupportedException("CFPoint_negate");
    /// <summary>CFPoint_isInRect (Module1.wa)</summary>
    internal static bool CFPoint_isInRect(CFPoint* p0, ulong p1, CFRect* p2) => throw new NotSupportedException("CFPoint_isInRect");
    /// <summary>CFRect_copy (Module1.wb)</summary>
    internal static CFRect* CFRect_copy(CFRect* p0) => throw new NotSupportedException("CFRect_copy");
    /// <summary>CFPolyline_clear (Module1.wc)</summary>
    internal static void CFPolyline_clear(CFPolyline* p0) => throw new NotSupportedException("CFPolyline_clear");
    /// <summary>CFPolyline_copy (Module1.wd)</summary>
    internal static CFPolyline* CFPolyline_copy(CFPolyline* p0, CFPolyline* p1) => throw new NotSupportedException("CFPolyline_copy");
    /// <summary>CFPolyline_getPoints (Module1.we)</summary>
    internal static StdInterop.ae* CFPolyline_getPoints(StdInterop.z* p0, StdInterop.ae* p1) => throw new NotSupportedException("CFPolyline_getPoints");
    /// <summary>_vectorcall_zstd_Cmemcpy_s (Module1.wf)</summary>
    internal static StdInterop.z* _vectorcall_zstd_Cmemcpy_s(StdInterop.z* p0, sbyte* p1, long p2) => throw new NotSupportedException("_vectorcall_zstd_Cmemcpy_s");
    /// <summary>CFPolyline_new (Module1.wg)</summary>
    internal static StdInterop.aa* CFPolyline_new(StdInterop.aa* p0, long p1, int p2) => throw new NotSupportedException("CFPolyline_new");
    /// <summary>_vectorcall_zstd_Cmemcpy_s (Module1.wh)</summary>
    internal static StdInterop.aa* _vectorcall_zstd_Cmemcpy_s(StdInterop.aa* p0, sbyte* p1, long p2) => throw new NotSupportedException("_vectorcall_zstd_Cmemcpy_s");
    /// <summary>CFPolyline_setPoints (Module1.wi)</summary>
    internal static void CFPolyline_setPoints(StdInterop.ac* p0) => throw new NotSupportedException("CFPolyline_setPoints");
    /// <summary>wj (Module1.wj)</summary>
    internal static StdInterop.bf* wj(StdInterop.bf* p0) => throw new NotSupportedException("wj");
    /// <summary>CFPolyline_strukTProp2 (Module1.vi)</summary>
    internal static CFLine* CFPolyline_strukTProp2(CFLine* p0, CFLine* p1) => throw new NotSupportedException("CFPolyline_strukTProp2");
    /// <summary>CFLines_getKnickpunktUmgebung (Module1.ajg)</summary>
    internal static CFLine* CFLines_getKnickpunktUmgebung(CFLine* p0, CFLine* p1) => throw new NotSupportedException("CFLines_getKnickpunktUmgebung");
    /// <summary>CFPolyline_resample (Module1.wk)</summary>
    internal static void CFPolyline_resample(CFPolyline* p0, StdInterop.bb* p1, StdInterop.bb* p2, StdInterop.bc* p3) => throw new NotSupportedException("CFPolyline_resample");
    /// <summary>CFPolyline_addPolyline (Module1.wl)</summary>
    internal static CFPolyline* CFPolyline_addPolyline(CFPolyline* p0, CFPolygon* p1) => throw new NotSupportedException("CFPolyline_addPolyline");
    /// <summary>CFPolyline_arrayTransformation (Module1.wm)</summary>
    internal static void CFPolyline_arrayTransformation(CFPolyline* p0, CFPolyline* p1, double p2) => throw new NotSupportedException("CFPolyline_arrayTransformation");
    /// <summary>CFPolyline_getLength (Module1.wn)</summary>
    internal static double CFPolyline_getLength(CFPolyline* p0, float p1) => throw new NotSupportedException("CFPolyline_getLength");
    /// <summary>CFPolyline_sample (Module1.wo)</summary>
    internal static CFPoint* CFPolyline_sample(CFPolyline* p0, CFPoint* p1, float p2) => throw new NotSupportedException("CFPolyline_sample");
    /// <summary>CFPolyline_last (Module1.wp)</summary>
    internal static CFPoint* CFPolyline_last(CFPolyline* p0, CFPoint* p1) => throw new NotSupportedException("CFPolyline_last");
    /// <summary>CFPolyline_first (Module1.wq)</summary>
    internal static CFPoint* CFPolyline_first(CFPolyline* p0, CFPoint* p1) => throw new NotSupportedException("CFPolyline_first");
    /// <summary>CFPolyline_getAblenkwinkel (Module1.wr)</summary>
    internal static double CFPolyline_getAblenkwinkel(CFPolyline* p0) => throw new NotSupportedException("CFPolyline_getAblenkwinkel");
    /// <summary>CFPolygon_clear (Module1.ws)</summary>
    internal static void CFPolygon_clear(CFPolygon* p0) => throw new NotSupportedException("CFPolygon_clear");
    /// <summary>CFPolygon_copyFrom (Module1.wt)</summary>
    internal static bool CFPolygon_copyFrom(CFPolygon* p0, CFPolygon* p1) => throw new NotSupportedException("CFPolygon_copyFrom");
    /// <summary>CFPolygon_arrayTransformation (Module1.wu)</summary>
    internal static void CFPolygon_arrayTransformation(CFPolygon* p0, CFPolygon* p1, float p2) => throw new NotSupportedException("CFPolygon_arrayTransformation");
    /// <summary>CFPolygon_isEqual (Module1.wv)</summary>
    internal static bool CFPolygon_isEqual(CFPolygon* p0, CFPolygon* p1, uint p2) => throw new NotSupportedException("CFPolygon_isEqual");
    /// <summary>CFPolygon_intersectsWith (Module1.ww)</summary>
    internal static void CFPolygon_intersectsWith(CFPolygon* p0, CFPolygon* p1, float p2) => throw new NotSupportedException("CFPolygon_intersectsWith");
    /// <summary>CFPolygon_arrayTransformation (Module1.wx)</summary>
    internal static void CFPolygon_arrayTransformation(CFPolygon* p0, CFPolygon* p1, IFPointTransformation* p2) => throw new NotSupportedException("CFPolygon_arrayTransformation");
    /// <summary>CFPolygon_arrayTransformation (Module1.wx)</summary>
    internal static void CFPolygon_arrayTransformation(CFPolygon* p0, CFPolygon* p1, ElleMex.tagMatrix* p2) => throw new NotSupportedException("CFPolygon_arrayTransformation");
    /// <summary>CFPolygon_copy (Module1.wy)</summary>
    internal static bool CFPolygon_copy(CFPolygon* p0, CFPolygon* p1) => throw new NotSupportedException("CFPolygon_copy");
    /// <summary>CFPolygon_unite (Module1.wz)</summary>
    internal static bool CFPolygon_unite(CFPolygon* p0, CFRect* p1) => throw new NotSupportedException("CFPolygon_unite");
    /// <summary>CFPolygon_getArea (Module1.xa)</summary>
    internal static double CFPolygon_getArea(CFPolygon* p0, CFPoint* p1) => throw new NotSupportedException("CFPolygon_getArea");
    /// <summary>CFPolygon_getBoundingBox (Module1.xb)</summary>
    internal static void CFPolygon_getBoundingBox(CFPolygon* p0, CFPolygon* p1, CFRect* p2) => throw new NotSupportedException("CFPolygon_getBoundingBox");
    /// <summary>CFPolygon_Reverse (Module1.xc)</summary>
    internal static void CFPolygon_Reverse(CFPolygon* p0) => throw new NotSupportedException("CFPolygon_Reverse");
    /// <summary>CFPolygon_makeClockwiseTo (Module1.xd)</summary>
    internal static void CFPolygon_makeClockwiseTo(CFPolygon* p0, CFPolygon.drehsinn p1) => throw new NotSupportedException("CFPolygon_makeClockwiseTo");
    /// <summary>CFPolygon_containsPointOfLine (Module1.xe)</summary>
    internal static CFPolygon* CFPolygon_containsPointOfLine(CFPolygon* p0, CFPolygon* p1) => throw new NotSupportedException("CFPolygon_containsPointOfLine");
    /// <summary>CFPolygon_normalize (Module1.xf)</summary>
    internal static void CFPolygon_normalize(CFPolygon* p0, CFPolygon* p1, float p2) => throw new NotSupportedException("CFPolygon_normalize");
    /// <summary>CFPolygon_buffer (Module1.xg)</summary>
    internal static void CFPolygon_buffer(CFPolygon* p0, CFPolygon* p1, double p2) => throw new NotSupportedException("CFPolygon_buffer");
    /// <summary>CFPolygon_symmetricdifference (Module1.xh)</summary>
    internal static void CFPolygon_symmetricdifference(CFPolygon* p0, CFPolygon* p1, CFPolygon* p2) => throw new NotSupportedException("CFPolygon_symmetricdifference");
    /// <summary>CFPolygon_difference (Module1.xh)</summary>
    internal static void CFPolygon_difference(CFPolygon* p0, CFPolygon* p1, CFRect* p2) => throw new NotSupportedException("CFPolygon_difference");
    /// <summary>CFPolygon_getEinzugswinkel (Module1.xi)</summary>
    internal static double CFPolygon_getEinzugswinkel(CFPolygon* p0) => throw new NotSupportedException("CFPolygon_getEinzugswinkel");
    /// <summary>CFPolygon_LineOfSymmetrieParaventPunkte (Module1.xj)</summary>
    internal static void CFPolygon_LineOfSymmetrieParaventPunkte(CFPolygon* p0, float p1, StdInterop.bd* p2, [MarshalAs(UnmanagedType.U1)] bool p3) => throw new NotSupportedException("CFPolygon_LineOfSymmetrieParaventPunkte");
    /// <summary>CFPolygon_getPointFromRelativeDistanceToOpening (Module1.xk)</summary>
    internal static CFPoint* CFPolygon_getPointFromRelativeDistanceToOpening(CFPolygon* p0, CFPoint* p1, float p2, [MarshalAs(UnmanagedType.U1)] bool p3) => throw new NotSupportedException("CFPolygon_getPointFromRelativeDistanceToOpening");
    /// <summary>CFPolygon_tFaktorenRungsumDrehsinn (Module1.xl)</summary>
    internal static CFPoint* CFPolygon_tFaktorenRungsumDrehsinn(CFPolygon* p0, CFPoint* p1) => throw new NotSupportedException("CFPolygon_tFaktorenRungsumDrehsinn");
    /// <summary>CFPolygon_symmetrieStatus (Module1.xm)</summary>
    internal static CFPolygon* CFPolygon_symmetrieStatus(CFPolygon* p0, CFPolygon* p1) => throw new NotSupportedException("CFPolygon_symmetrieStatus");
    /// <summary>CFPolygon_getRichtungsOversenerWinkel (Module1.xn)</summary>
    internal static CFPolygon* CFPolygon_getRichtungsOversenerWinkel(CFPolygon* p0, CFPolygon* p1) => throw new NotSupportedException("CFPolygon_getRichtungsOversenerWinkel");
    /// <summary>CFPolygon_getBoundingBox (Module1.xo)</summary>
    internal static CFRect* CFPolygon_getBoundingBox(CFPolygon* p0, CFRect* p1) => throw new NotSupportedException("CFPolygon_getBoundingBox");
    /// <summary>CFPolygon_isSelfIntersecting (Module1.xp)</summary>
    internal static bool CFPolygon_isSelfIntersecting(CFPolygon* p0) => throw new NotSupportedException("CFPolygon_isSelfIntersecting");
    /// <summary>CFPolygon_intersect (Module1.xq)</summary>
    internal static bool CFPolygon_intersect(CFPolygon* p0, CFRect* p1) => throw new NotSupportedException("CFPolygon_intersect");
    /// <summary>CFPolygon_pointInPointArray (Module1.xr)</summary>
    internal static void CFPolygon_pointInPointArray(CFPolygon* p0, CFPoint* p1, ulong p2, bool* p3) => throw new NotSupportedException("CFPolygon_pointInPointArray");
    /// <summary>CFPolygon_isInRect (Module1.xs)</summary>
    internal static bool CFPolygon_isInRect(CFPolygon* p0, CFPoint* p1) => throw new NotSupportedException("CFPolygon_isInRect");
    /// <summary>CFPolygon_isInRect (Module1.xs)</summary>
    internal static bool CFPolygon_isInRect(CFPoint* p0, ulong p1, CFPoint* p2) => throw new NotSupportedException("CFPolygon_isInRect");
    /// <summary>CFPolygon_getDrehsinn (Module1.xt)</summary>
    internal static CFPolygon.drehsinn CFPolygon_getDrehsinn(CFPolygon* p0) => throw new NotSupportedException("CFPolygon_getDrehsinn");
    /// <summary>CFPolygon_getFlaecheninhalt (Module1.xu)</summary>
    internal static double CFPolygon_getFlaecheninhalt(CFPolygon* p0, [MarshalAs(UnmanagedType.U1)] bool p1) => throw new NotSupportedException("CFPolygon_getFlaecheninhalt");
    /// <summary>CFPolygon_mittelpunkt (Module1.xv)</summary>
    internal static CFPoint* CFPolygon_mittelpunkt(CFPolygon* p0, CFPoint* p1) => throw new NotSupportedException("CFPolygon_mittelpunkt");
    /// <summary>CFPolygon_getIncircleRadius (Module1.xw)</summary>
    internal static double CFPolygon_getIncircleRadius(CFPolygon* p0) => throw new NotSupportedException("CFPolygon_getIncircleRadius");
    /// <summary>CFPolygon_iterateLines (Module1.xx)</summary>
    internal static void CFPolygon_iterateLines(CFPolygon* p0, StdInterop.aa* p1) => throw new NotSupportedException("CFPolygon_iterateLines");
    /// <summary>CFPolygon_getPointsList (Module1.xz)</summary>
    internal static void CFPolygon_getPointsList(CFPolygon* p0, StdInterop.z* p1) => throw new NotSupportedException("CFPolygon_getPointsList");
    /// <summary>CFPolygon_addPointsFromINIKeyName (Module1.xx)</summary>
    internal static void CFPolygon_addPointsFromINIKeyName(CFPolygon* p0, char* p1) => throw new NotSupportedException("CFPolygon_addPointsFromINIKeyName");
    /// <summary>CFPolygon_toStr (Module1.xz)</summary>
    internal static void CFPolygon_toStr(CFPolygon* p0, char* p1) => throw new NotSupportedException("CFPolygon_toStr");
    /// <summary>CFPolygon_getLinien (Module1.ya)</summary>
    internal static CFPoint* CFPolygon_getLinien(CFPolygon* p0) => throw new NotSupportedException("CFPolygon_getLinien");
    /// <summary>CFPolygon_getPointCountFromIndex (Module1.yb)</summary>
    internal static void CFPolygon_getPointCountFromIndex(CFPolygon* p0, StdInterop.az* p1, ulong p2, ulong p3) => throw new NotSupportedException("CFPolygon_getPointCountFromIndex");
    /// <summary>?CreatePointFSharedPtr@@YA?AV?$shared_ptr@VCFPoint@@@std@@AEBV12@_N@Z (Module1.CreatePointFSharedPtr)</summary>
    internal static StdInterop.az* Std_CreatePointFSharedPtr(StdInterop.az* p0, CFPoint* p1, [MarshalAs(UnmanagedType.U1)] bool p2) => throw new NotSupportedException("Std_CreatePointFSharedPtr");
    /// <summary>CFPolygon_getPointFromRelativeDistanceToOpening (Module1.xe)</summary>
    internal static CFPolygon* CFPolygon_getPointFromRelativeDistanceToOpening(CFPolygon* p0, CFPoint* p1, float p2, ulong p3) => throw new NotSupportedException("CFPolygon_getPointFromRelativeDistanceToOpening");
    /// <summary>CFPolygon_clear (Module1.yc)</summary>
    internal static void CFPolygon_clear_yc(CFPolygon* p0) => throw new NotSupportedException("CFPolygon_clear_yc");
    /// <summary>CFPolylineToPolyLineConnector (Module1.yd)</summary>
    internal static CFPolygon* CFPolylineToPolyLineConnector(CFPolyline* p0, CFPolygon* p1, float p2, uint p3) => throw new NotSupportedException("CFPolylineToPolyLineConnector");
    /// <summary>CFPolygon_readFromXML (Module1.ye)</summary>
    internal static void CFPolygon_readFromXML(CFPolygon* p0, CFPoint* p1, ulong p2) => throw new NotSupportedException("CFPolygon_readFromXML");
    /// <summary>CFPolygon_getLinien (Module1.wl)</summary>
    internal static CFPolyline* CFPolygon_getLinien(CFPolyline* p0) => throw new NotSupportedException("CFPolygon_getLinien");
    /// <summary>CFPolygon_intersect (Module1.xe)</summary>
    internal static CFPolygon* CFPolygon_intersect_xe(CFPolygon* p0, CFRect* p1) => throw new NotSupportedException("CFPolygon_intersect_xe");
    /// <summary>CFRect_new (Module1.wb)</summary>
    internal static CFRect* CFRect_new(CFRect* p0, float p1, float p2, float p3, float p4) => throw new NotSupportedException("CFRect_new");
    /// <summary>CFPolygon_swap (Module1.yf)</summary>
    internal static void CFPolygon_swap(CFPolygon* p0, CFPolygon* p1) => throw new NotSupportedException("CFPolygon_swap");
    /// <summary>CFPolygon_resetPointsList (Module1.yg)</summary>
    internal static void CFPolygon_resetPointsList(CFPolygon* p0) => throw new NotSupportedException("CFPolygon_resetPointsList");
    /// <summary>CFPolygon_new (Module1.xe)</summary>
    internal static CFPolygon* CFPolygon_new(CFPolygon* p0) => throw new NotSupportedException("CFPolygon_new");
    /// <summary>CFPolygon_getPointCount (Module1.yh)</summary>
    internal static ulong CFPolygon_getPointCount(CFPolygon* p0) => throw new NotSupportedException("CFPolygon_getPointCount");
    /// <summary>CFPolygon_isClockwiseTo (Module1.yi)</summary>
    internal static bool CFPolygon_isClockwiseTo(CFPolygon* p0) => throw new NotSupportedException("CFPolygon_isClockwiseTo");
    /// <summary>ve (Module1.ve)</summary>
    internal static void ve(void* p0) => throw new NotSupportedException("ve");
    /// <summary>CFPolygonSplitter_splitPolygonBy (Module1.yj)</summary>
    internal static bool CFPolygonSplitter_splitPolygonBy(CFPolygonSplitter* p0, ulong p1, CFPolyline* p2, long* p3, long* p4) => throw new NotSupportedException("CFPolygonSplitter_splitPolygonBy");
    /// <summary>CFPolygonSplitter_getNumberOfPolygons (Module1.yk)</summary>
    internal static ulong CFPolygonSplitter_getNumberOfPolygons(CFPolygonSplitter* p0) => throw new NotSupportedException("CFPolygonSplitter_getNumberOfPolygons");
    /// <summary>CFPolygonSplitter_splitPolygonAt (Module1.yl)</summary>
    internal static bool CFPolygonSplitter_splitPolygonAt(CFPolygonSplitter* p0) => throw new NotSupportedException("CFPolygonSplitter_splitPolygonAt");
    /// <summary>CFPolygonSplitter_splitPolygonBy (Module1.ym)</summary>
    internal static bool CFPolygonSplitter_splitPolygonBy(CFPolygonSplitter* p0, CFPolyPolygon* p1, long p2) => throw new NotSupportedException("CFPolygonSplitter_splitPolygonBy");
    /// <summary>CFPolygonSplitter_splitPolygonBy (Module1.yn)</summary>
    internal static bool CFPolygonSplitter_splitPolygonBy(CFPolygonSplitter* p0, CFPolygon* p1, long p2) => throw new NotSupportedException("CFPolygonSplitter_splitPolygonBy");
    /// <summary>CFPolygonSplitter_splitPolygonTo (Module1.yo)</summary>
    internal static void CFPolygonSplitter_splitPolygonTo(CFPolygonSplitter* p0) => throw new NotSupportedException("CFPolygonSplitter_splitPolygonTo");
    /// <summary>CFPolygonSplitter_setEvent (Module1.yp)</summary>
    internal static CFPolygonSplitter* CFPolygonSplitter_setEvent(CFPolygonSplitter* p0, IFPolygonSplitterEvent* p1) => throw new NotSupportedException("CFPolygonSplitter_setEvent");
    /// <summary>CPolylineConcatenation_tryAddPolyline (Module1.yq)</summary>
    internal static bool CPolylineConcatenation_tryAddPolyline(CPolylineConcatenation* p0) => throw new NotSupportedException("CPolylineConcatenation_tryAddPolyline");
    /// <summary>CPolylineConcatenation_setUpdateConnectivity (Module1.yr)</summary>
    internal static void CPolylineConcatenation_setUpdateConnectivity(CPolylineConcatenation* p0, [MarshalAs(UnmanagedType.U1)] bool p1) => throw new NotSupportedException("CPolylineConcatenation_setUpdateConnectivity");
    /// <summary>ys (Module1.ys)</summary>
    internal static CLineConcatenationObject* ys(CLineConcatenationObject* p0) => throw new NotSupportedException("ys");
    /// <summary>yt (Module1.yt)</summary>
    internal static void yt(CLineConcatenationObject* p0) => throw new NotSupportedException("yt");
    /// <summary>yu (Module1.yu)</summary>
    internal static StdInterop.cc* yu(StdInterop.cc* p0, uint* p1, StdInterop._Container_base0* p2) => throw new NotSupportedException("yu");
    /// <summary>CPolylineConcatenation_getConcatenatedPointsCount (Module1.yv)</summary>
    internal static ulong CPolylineConcatenation_getConcatenatedPointsCount(CPolylineConcatenation* p0) => throw new NotSupportedException("CPolylineConcatenation_getConcatenatedPointsCount");
    /// <summary>CPolylineConcatenation_getConnectivity (Module1.yw)</summary>
    internal static bool CPolylineConcatenation_getConnectivity(CPolylineConcatenation* p0, ulong p1, CFPoint** p2, ulong* p3, StdInterop.q** p4, StdInterop.bz** p5) => throw new NotSupportedException("CPolylineConcatenation_getConnectivity");
    /// <summary>CPolylineConcatenation_clear (Module1.yx)</summary>
    internal static void CPolylineConcatenation_clear(CPolylineConcatenation* p0) => throw new NotSupportedException("CPolylineConcatenation_clear");
    /// <summary>CPolylineConcatenation_clearConnectivity (Module1.yy)</summary>
    internal static void CPolylineConcatenation_clearConnectivity(CPolylineConcatenation* p0) => throw new NotSupportedException("CPolylineConcatenation_clearConnectivity");
    /// <summary>CPolylineConcatenation_calculateConnectivity (Module1.yz)</summary>
    internal static void CPolylineConcatenation_calculateConnectivity(CPolylineConcatenation* p0, CConcatenationObject* p1) => throw new NotSupportedException("CPolylineConcatenation_calculateConnectivity");
    /// <summary>CPolylineConcatenation_GetComponentAt (Module1.za)</summary>
    internal static CPolylineConcatenation* CPolylineConcatenation_GetComponentAt(CPolylineConcatenation* p0, ulong p1) => throw new NotSupportedException("CPolylineConcatenation_GetComponentAt");
    /// <summary>FPolygonCollection_clear (Module1.zb)</summary>
    internal static void FPolygonCollection_clear(FPolygonCollection* p0) => throw new NotSupportedException("FPolygonCollection_clear");
    /// <summary>_getptd (Module1.zc)</summary>
    internal static void _getptd(StdInterop.w* p0) => throw new NotSupportedException("_getptd");
    /// <summary>_zstd_swap_0@@YAXAEAVpcomplex@@0@Z (Module1.zd)</summary>
    internal static void Std_zd(StdInterop.ab* p0) => throw new NotSupportedException("Std_zd");
    /// <summary>?_Copy_opt@_Container_base12@std@@IEAAAEAV?$vector@UV?$span@$$CBN$0?0@@stdext@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@2@@2@AEBV?$vector@UV?$span@$$CBN$0?0@@stdext@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@2@@2@U_General_ptr_iterator@32@@Z (Module1.ze)</summary>
    internal static StdInterop.w* Std_ze(StdInterop.w* p0, StdInterop.ab* p1, int p2) => throw new NotSupportedException("Std_ze");
    /// <summary>?data@?$vector@UV?$span@$$CBN$0?0@@stdext@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@QEBAAEBQEBNXZ (Module1.zf)</summary>
    internal static sbyte* Std_zf(StdInterop.ab* p0) => throw new NotSupportedException("Std_zf");
    /// <summary>_zstd_Cmemmove_s (Module1.zg)</summary>
    internal static void _zstd_Cmemmove_s(StdInterop.ab* p0, sbyte* p1, sbyte* p2, sbyte* p3) => throw new NotSupportedException("_zstd_Cmemmove_s");
    /// <summary>?begin@?$vector@UV?$span@$$CBN$0?0@@stdext@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@QEAA?AV?$_Vector_iterator@U?$_Vector_val@U?$_Simple_types@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@@2@XZ (Module1.zh)</summary>
    internal static sbyte* Std_zh(StdInterop.ab* p0) => throw new NotSupportedException("Std_zh");
    /// <summary>_zstd_Copy_backward_unchecked_0@@YAPEAVcomplex@@PEBV1@00PEAV1@@Z (Module1.zi)</summary>
    internal static void Std_zi(StdInterop.ab* p0, sbyte* p1, sbyte* p2, sbyte* p3) => throw new NotSupportedException("Std_zi");
    /// <summary>?_Tidy@?$vector@UV?$span@$$CBN$0?0@@stdext@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@AEAAXXZ (Module1.zj)</summary>
    internal static void Std_zj(StdInterop.ab* p0, int p1) => throw new NotSupportedException("Std_zj");
    /// <summary>?data@?$vector@NV?$allocator@N@std@@@std@@QEAAPEANXZ (Module1.zk)</summary>
    internal static sbyte* Std_zk(StdInterop.ab* p0) => throw new NotSupportedException("Std_zk");
    /// <summary>?end@?$vector@UV?$span@$$CBN$0?0@@stdext@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@QEBA?AV?$_Vector_const_iterator@U?$_Vector_val@U?$_Simple_types@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@@2@XZ (Module1.zl)</summary>
    internal static sbyte* Std_zl(StdInterop.ab* p0) => throw new NotSupportedException("Std_zl");
    /// <summary>?end@?$vector@UV?$span@$$CBN$0?0@@stdext@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@QEAA?AV?$_Vector_const_iterator@U?$_Vector_val@U?$_Simple_types@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@@2@XZ (Module1.zm)</summary>
    internal static sbyte* Std_zm(StdInterop.ab* p0) => throw new NotSupportedException("Std_zm");
    /// <summary>?end@?$vector@UV?$span@$$CBN$0?0@@stdext@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@QEAA?AV?$_Vector_iterator@U?$_Vector_val@U?$_Simple_types@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@@2@XZ (Module1.zn)</summary>
    internal static sbyte* Std_zn(StdInterop.ab* p0) => throw new NotSupportedException("Std_zn");
    /// <summary>?_Alloc@?$_Vector_alloc@U?$_Vec_base_types@UV?$span@$$CBN$0?0@@stdext@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@std@@U?$_Default_allocate_traits@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@@std@@QEAAAEAV?$_Compressed_pair@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@std@@V?$_Vector_val@U?$_Simple_types@UV?$span@$$CBN$0?0@@stdext@@@std@@@2@$00@2@XZ (Module1.zo)</summary>
    internal static StdInterop.ac* Std_zo(StdInterop.ac* p0) => throw new NotSupportedException("Std_zo");
    /// <summary>_zstd_Uninitialized_copy_maybe_overlapping_0@@YAPEANPEBN00PEAN@Z (Module1.zg)</summary>
    internal static void Std_zg(StdInterop.ab* p0, sbyte* p1, sbyte* p2) => throw new NotSupportedException("Std_zg");
    /// <summary>?_Unchecked_end@?$vector@UV?$span@$$CBN$0?0@@stdext@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@QEAA?AV?$_Vector_iterator@U?$_Vector_val@U?$_Simple_types@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@V?$allocator@UV?$span@$$CBN$0?0@@stdext@@@std@@@std@@@2@XZ (Module1.zp)</summary>
    internal static StdInterop.ab* Std_zp(StdInterop.ab* p0) => throw new NotSupportedException("Std_zp");
    /// <summary>CFPolyPolygon_initiate (Module1.zq)</summary>
    internal static void CFPolyPolygon_initiate(CFPolyPolygon* p0) => throw new NotSupportedException("CFPolyPolygon_initiate");
    /// <summary>CFPolyPolygon_getOuterPolygon (Module1.zr)</summary>
    internal static CFPolygon* CFPolyPolygon_getOuterPolygon(CFPolyPolygon* p0) => throw new NotSupportedException("CFPolyPolygon_getOuterPolygon");
    /// <summary>CFPolyPolygon_transformPoint (Module1.zs)</summary>
    internal static CFPoint* CFPolyPolygon_transformPoint(CFPolyPolygon* p0, CFPoint* p1, StdInterop.cj* p2, float p3) => throw new NotSupportedException("CFPolyPolygon_transformPoint");
    /// <summary>?begin@?$vector@_NV?$allocator@_N@std@@@std@@QEAA?AV?$_Vector_iterator@V?$_Vector_val@U?$_Simple_types@_N@std@@@std@@@2@XZ (Module1.zt)</summary>
    internal static PointCollection.iterator* Std_zt(PointCollection* p0, PointCollection.iterator* p1) => throw new NotSupportedException("Std_zt");
    /// <summary>?end@?$vector@_NV?$allocator@_N@std@@@std@@QEAA?AV?$_Vector_iterator@V?$_Vector_val@U?$_Simple_types@_N@std@@@std@@@2@XZ (Module1.zu)</summary>
    internal static PointCollection.iterator* Std_zu(PointCollection* p0, PointCollection.iterator* p1) => throw new NotSupportedException("Std_zu");
    /// <summary>CFPolyPolygon_mergedAreaPoints (Module1.zv)</summary>
    internal static FPolygonCollection* CFPolyPolygon_mergedAreaPoints(CFPolyPolygon* p0, FPolygonCollection* p1) => throw new NotSupportedException("CFPolyPolygon_mergedAreaPoints");
    /// <summary>CFPolyPolygon_getMergedArea (Module1.zw)</summary>
    internal static CFPolygon* CFPolyPolygon_getMergedArea(CFPolyPolygon* p0, CFPolygon* p1) => throw new NotSupportedException("CFPolyPolygon_getMergedArea");
    /// <summary>CFPolyPolygon_exists (Module1.zx)</summary>
    internal static bool CFPolyPolygon_exists(CFPolyPolygon* p0, CFPolyPolygon* p1) => throw new NotSupportedException("CFPolyPolygon_exists");
    /// <summary>CFPolyPolygon_validInnerPolygonStructure (Module1.zy)</summary>
    internal static bool CFPolyPolygon_validInnerPolygonStructure(CFPolyPolygon* p0, StdInterop.cm* p1) => throw new NotSupportedException("CFPolyPolygon_validInnerPolygonStructure");
    /// <summary>CFPolyPolygon_ensureOuterPolygonIsThePolygonWithHighestArea (Module1.zz)</summary>
    internal static void CFPolyPolygon_ensureOuterPolygonIsThePolygonWithHighestArea(CFPolyPolygon* p0, CFPoint* p1, ulong p2) => throw new NotSupportedException("CFPolyPolygon_ensureOuterPolygonIsThePolygonWithHighestArea");
    /// <summary>CFPolyPolygon_deleteAllInnerPolygons (Module1.aaa)</summary>
    internal static void CFPolyPolygon_deleteAllInnerPolygons(CFPolyPolygon* p0) => throw new NotSupportedException("CFPolyPolygon_deleteAllInnerPolygons");
    /// <summary>CFPolyPolygon_getRelativeDistancesToOpening (Module1.aab)</summary>
    internal static float* CFPolyPolygon_getRelativeDistancesToOpening(CFPolyPolygon* p0) => throw new NotSupportedException("CFPolyPolygon_getRelativeDistancesToOpening");
    /// <summary>CFPolyPolygon_deteleteInnerPolygon (Module1.aac)</summary>
    internal static bool CFPolyPolygon_deteleteInnerPolygon(CFPolyPolygon* p0, ulong p1) => throw new NotSupportedException("CFPolyPolygon_deteleteInnerPolygon");
    /// <summary>CFPolyPolygon_getCountInnerPolygons (Module1.aad)</summary>
    internal static ulong CFPolyPolygon_getCountInnerPolygons(CFPolyPolygon* p0) => throw new NotSupportedException("CFPolyPolygon_getCountInnerPolygons");
    /// <summary>CFPolyPolygon_setInnerPolygonFirst (Module1.aae)</summary>
    internal static bool CFPolyPolygon_setInnerPolygonFirst(CFPolyPolygon* p0, ulong p1, CFPolyPolygon* p2) => throw new NotSupportedException("CFPolyPolygon_setInnerPolygonFirst");
    /// <summary>CFPolyPolygon_getInnerPolygon (Module1.aaf)</summary>
    internal static CFPolygon* CFPolyPolygon_getInnerPolygon(CFPolyPolygon* p0, ulong p1) => throw new NotSupportedException("CFPolyPolygon_getInnerPolygon");
    /// <summary>CFPolyPolygon_normalize (Module1.aag)</summary>
    internal static void CFPolyPolygon_normalize(CFPolyPolygon* p0, CFPolyPolygon* p1, float p2, float p3) => throw new NotSupportedException("CFPolyPolygon_normalize");
    /// <summary>CFPolyPolygon_buffer (Module1.aah)</summary>
    internal static void CFPolyPolygon_buffer(CFPolyPolygon* p0, CFPolyPolygon* p1, float p2) => throw new NotSupportedException("CFPolyPolygon_buffer");
    /// <summary>CFPolyPolygon_buffer2 (Module1.aai)</summary>
    internal static void CFPolyPolygon_buffer2(CFPolyPolygon* p0, CFPolyPolygon* p1, float p2) => throw new NotSupportedException("CFPolyPolygon_buffer2");
    /// <summary>CFPolyPolygon_isSymmetrischTo (Module1.aaj)</summary>
    internal static bool CFPolyPolygon_isSymmetrischTo(CFPolyPolygon* p0, CFPolyPolygon* p1, uint p2) => throw new NotSupportedException("CFPolyPolygon_isSymmetrischTo");
    /// <summary>CFPolyPolygon_intersectsWith (Module1.aak)</summary>
    internal static void CFPolyPolygon_intersectsWith(CFPolyPolygon* p0, CFPolyPolygon* p1, float p2) => throw new NotSupportedException("CFPolyPolygon_intersectsWith");
    /// <summary>CFPolyPolygon_arrayTransformation (Module1.aal)</summary>
    internal static void CFPolyPolygon_arrayTransformation(CFPolyPolygon* p0, CFPolyPolygon* p1, IFPointTransformation* p2) => throw new NotSupportedException("CFPolyPolygon_arrayTransformation");
    /// <summary>CFPolyPolygon_arrayTransformation (Module1.aal)</summary>
    internal static void CFPolyPolygon_arrayTransformation(CFPolyPolygon* p0, CFPolyPolygon* p1, ElleMex.tagMatrix* p2) => throw new NotSupportedException("CFPolyPolygon_arrayTransformation");
    /// <summary>CFPolyPolygon_contains (Module1.aam)</summary>
    internal static bool CFPolyPolygon_contains(CFPolyPolygon* p0, CFPolyPolygon* p1, ulong p2) => throw new NotSupportedException("CFPolyPolygon_contains");
    /// <summary>CFPolyPolygon_isInRect (Module1.aan)</summary>
    internal static bool CFPolyPolygon_isInRect(CFPolyPolygon* p0, CFPolygon* p1) => throw new NotSupportedException("CFPolyPolygon_isInRect");
    /// <summary>CFPolyPolygon_isInRect (Module1.aan)</summary>
    internal static bool CFPolyPolygon_isInRect(CFPolyPolygon* p0, CFPolyPolygon* p1) => throw new NotSupportedException("CFPolyPolygon_isInRect");
    /// <summary>CFPolyPolygon_isInRect (Module1.aao)</summary>
    internal static bool CFPolyPolygon_isInRect_aao(CFPolyPolygon* p0, CFPolygon* p1) => throw new NotSupportedException("CFPolyPolygon_isInRect_aao");
    /// <summary>CFPolyPolygon_isInRect (Module1.aao)</summary>
    internal static bool CFPolyPolygon_isInRect_aao(CFPolyPolygon* p0, CFPolyPolygon* p1) => throw new NotSupportedException("CFPolyPolygon_isInRect_aao");
    /// <summary>CFPolyPolygon_getArea (Module1.aap)</summary>
    internal static double CFPolyPolygon_getArea(CFPolyPolygon* p0, CFPoint* p1) => throw new NotSupportedException("CFPolyPolygon_getArea");
    /// <summary>CFPolyPolygon_calculateOpeningPoints (Module1.aaq)</summary>
    internal static bool CFPolyPolygon_calculateOpeningPoints(CFPolyPolygon* p0, CFPolyPolygon* p1, CFPoint* p2, CFPoint* p3, CFPoint* p4) => throw new NotSupportedException("CFPolyPolygon_calculateOpeningPoints");
    /// <summary>CFPolyPolygon_getBoundingBox (Module1.aar)</summary>
    internal static void CFPolyPolygon_getBoundingBox(CFPolyPolygon* p0, CFPolyPolygon* p1, CFRect* p2) => throw new NotSupportedException("CFPolyPolygon_getBoundingBox");
    /// <summary>CFPolyPolygon_invert (Module1.aas)</summary>
    internal static void CFPolyPolygon_invert(CFPolyPolygon* p0) => throw new NotSupportedException("CFPolyPolygon_invert");
    /// <summary>CFPolyPolygon_resample (Module1.aat)</summary>
    internal static void CFPolyPolygon_resample(CFPolyPolygon* p0, CFPolyPolygon* p1, double p2) => throw new NotSupportedException("CFPolyPolygon_resample");
    /// <summary>CFPolyPolygon_erase (Module1.aau)</summary>
    internal static void CFPolyPolygon_erase(CFPolyPolygon* p0, CFRect* p1, CFPolyPolygon* p2) => throw new NotSupportedException("CFPolyPolygon_erase");
    /// <summary>CFPolyPolygon_difference (Module1.aau)</summary>
    internal static void CFPolyPolygon_difference(CFPolyPolygon* p0, CFPolyPolygon* p1, CFPolyPolygon* p2) => throw new NotSupportedException("CFPolyPolygon_difference");
    /// <summary>CFPolyPolygon_splitMergedAreas (Module1.aav)</summary>
    internal static void CFPolyPolygon_splitMergedAreas(CFPolyPolygon* p0, CFPolyPolygon* p1, ulong p2) => throw new NotSupportedException("CFPolyPolygon_splitMergedAreas");
    /// <summary>CFPolyPolygon_symmetricdifference (Module1.aav)</summary>
    internal static void CFPolyPolygon_symmetricdifference(CFPolyPolygon* p0, CFPolyPolygon* p1, CFPolyPolygon* p2) => throw new NotSupportedException("CFPolyPolygon_symmetricdifference");
    /// <summary>CFPolyPolygon_condense (Module1.aaw)</summary>
    internal static void CFPolyPolygon_condense(CFPolyPolygon* p0, CFPolyPolygon* p1, ulong p2) => throw new NotSupportedException("CFPolyPolygon_condense");
    /// <summary>CFPolyPolygon_mergedAreasCondensePolygonWithHoles (Module1.aax)</summary>
    internal static void CFPolyPolygon_mergedAreasCondensePolygonWithHoles(CFPolyPolygon* p0, void* p1, CFPolyline* p2, StdInterop.bc* p3) => throw new NotSupportedException("CFPolyPolygon_mergedAreasCondensePolygonWithHoles");
    /// <summary>CFPolyPolygon_calculateOpeningPoints_Reset (Module1.aay)</summary>
    internal static void CFPolyPolygon_calculateOpeningPoints_Reset(void* p0) => throw new NotSupportedException("CFPolyPolygon_calculateOpeningPoints_Reset");
    /// <summary>CFPolyPolygon_calculateOpeningPoints_Init0 (Module1.aaz)</summary>
    internal static void* CFPolyPolygon_calculateOpeningPoints_Init0(CFPolyPolygon* p0) => throw new NotSupportedException("CFPolyPolygon_calculateOpeningPoints_Init0");
    /// <summary>CFPolyPolygon_mergedAreasCondensePolygon (Module1.aax)</summary>
    internal static void CFPolyPolygon_mergedAreasCondensePolygon(CFPolyPolygon* p0, CFPolyline* p1, StdInterop.bc* p2) => throw new NotSupportedException("CFPolyPolygon_mergedAreasCondensePolygon");
    /// <summary>CFPolyPolygon_difference (Module1.aaw)</summary>
    internal static void CFPolyPolygon_difference_aaw(CFPolyPolygon* p0, CFPolyPolygon* p1, CFPolyPolygon* p2) => throw new NotSupportedException("CFPolyPolygon_difference_aaw");
    /// <summary>CFPolyPolygon_difference (Module1.aaw)</summary>
    internal static void CFPolyPolygon_difference(CFPolyPolygon* p0, CFPolyPolygon* p1, CFRect* p2) => throw new NotSupportedException("CFPolyPolygon_difference");
    /// <summary>CFPolyPolygon_getSkalierungsvektor (Module1.aba)</summary>
    internal static CFPoint* CFPolyPolygon_getSkalierungsvektor(CFPolyPolygon* p0, CFPoint* p1, CFPoint* p2) => throw new NotSupportedException("CFPolyPolygon_getSkalierungsvektor");
    /// <summary>CFPolyPolygon_mergedAreaPoints (Module1.abb)</summary>
    internal static CFPolygon* CFPolyPolygon_mergedAreaPoints(CFPolyPolygon* p0, CFPolygon* p1) => throw new NotSupportedException("CFPolyPolygon_mergedAreaPoints");
    /// <summary>CFPolyPolygon_mergedAreasPoints (Module1.abc)</summary>
    internal static CFPolygon* CFPolyPolygon_mergedAreasPoints(CFPolyPolygon* p0, CFPolygon* p1) => throw new NotSupportedException("CFPolyPolygon_mergedAreasPoints");
    /// <summary>CFPolyPolygon_getBoundingBox (Module1.abd)</summary>
    internal static CFRect* CFPolyPolygon_getBoundingBox(CFPolyPolygon* p0, CFRect* p1) => throw new NotSupportedException("CFPolyPolygon_getBoundingBox");
    /// <summary>CFPolyPolygon_isClockwise (Module1.abe)</summary>
    internal static bool CFPolyPolygon_isClockwise(CFPolyPolygon* p0) => throw new NotSupportedException("CFPolyPolygon_isClockwise");
    /// <summary>CFPolyPolygon_subtractIfTouch (Module1.abf)</summary>
    internal static bool CFPolyPolygon_subtractIfTouch(CFPolyPolygon* p0, CFPolyPolygon* p1) => throw new NotSupportedException("CFPolyPolygon_subtractIfTouch");
    /// <summary>CFPolyPolygon_intersectsWith (Module1.abg)</summary>
    internal static bool CFPolyPolygon_intersectsWith(CFPolyPolygon* p0, CFRect* p1) => throw new NotSupportedException("CFPolyPolygon_intersectsWith");
    /// <summary>CFPolyPolygon_arrayTransformation (Module1.abh)</summary>
    internal static void CFPolyPolygon_arrayTransformation(CFPolyPolygon* p0, CFPoint* p1, ulong p2, bool* p3) => throw new NotSupportedException("CFPolyPolygon_arrayTransformation");
    /// <summary>CFPolyPolygon_isInRect (Module1.abi)</summary>
    internal static bool CFPolyPolygon_isInRect(CFPolyPolygon* p0, CFPoint* p1) => throw new NotSupportedException("CFPolyPolygon_isInRect");
    /// <summary>CFPolyPolygon_getEinzugswinkel (Module1.abj)</summary>
    internal static double CFPolyPolygon_getEinzugswinkel(CFPolyPolygon* p0, [MarshalAs(UnmanagedType.U1)] bool p1) => throw new NotSupportedException("CFPolyPolygon_getEinzugswinkel");
    /// <summary>CFPolyPolygon_middlePoint (Module1.abk)</summary>
    internal static CFPoint* CFPolyPolygon_middlePoint(CFPolyPolygon* p0, CFPoint* p1) => throw new NotSupportedException("CFPolyPolygon_middlePoint");
    /// <summary>CFPolyPolygon_getIncircleRadius (Module1.abl)</summary>
    internal static double CFPolyPolygon_getIncircleRadius(CFPolyPolygon* p0) => throw new NotSupportedException("CFPolyPolygon_getIncircleRadius");
    /// <summary>CFPolyPolygon_iterateLines (Module1.abm)</summary>
    internal static void CFPolyPolygon_iterateLines(CFPolyPolygon* p0, StdInterop.aa* p1) => throw new NotSupportedException("CFPolyPolygon_iterateLines");
    /// <summary>CFPolyPolygon_getPointsList (Module1.abn)</summary>
    internal static void CFPolyPolygon_getPointsList(CFPolyPolygon* p0, StdInterop.z* p1) => throw new NotSupportedException("CFPolyPolygon_getPointsList");
    /// <summary>CFPolyPolygon_addPointsFromINIKeyName (Module1.abm)</summary>
    internal static void CFPolyPolygon_addPointsFromINIKeyName(CFPolyPolygon* p0, char* p1) => throw new NotSupportedException("CFPolyPolygon_addPointsFromINIKeyName");
    /// <summary>CFPolyPolygon_toStr (Module1.abn)</summary>
    internal static void CFPolyPolygon_toStr(CFPolyPolygon* p0, char* p1) => throw new NotSupportedException("CFPolyPolygon_toStr");
    /// <summary>CFPolyPolygon_add (Module1.abo)</summary>
    internal static void CFPolyPolygon_add(CFPolyPolygon* p0, CFPolygon* p1) => throw new NotSupportedException("CFPolyPolygon_add");
    /// <summary>?GetPointCountFromIndexFuncInt@@YA?AV?$function@$$A6AHW4Wrapper@?$LtOGLGen@BriveVik_Geometry_Core@@@@@Z@std@@PEAAV012@_K@Z (Module1.GetPointCountFromIndexFuncInt)</summary>
    internal static StdInterop.ce* Std_GetPointCountFromIndexFuncInt(StdInterop.ce* p0, int* p1, ulong p2) => throw new NotSupportedException("Std_GetPointCountFromIndexFuncInt");
    /// <summary>CFPolyPolygon_clear (Module1.abp)</summary>
    internal static void CFPolyPolygon_clear(CFPolyPolygon* p0) => throw new NotSupportedException("CFPolyPolygon_clear");
    /// <summary>?GetPointCountFromIndexFunc@@YA?AV?$function@$$A6A_K_KAEBVCFPolyPolyline@@@Z@std@@PEAV3@_K@Z (Module1.GetPointCountFromIndexFunc)</summary>
    internal static StdInterop.ce* Std_GetPointCountFromIndexFunc(StdInterop.ce* p0, ulong* p1, ulong p2) => throw new NotSupportedException("Std_GetPointCountFromIndexFunc");
    /// <summary>CFPolyPolygon_getPointCountFromIndex (Module1.abq)</summary>
    internal static void CFPolyPolygon_getPointCountFromIndex(CFPolyPolygon* p0, StdInterop.az* p1, ulong p2, StdInterop.ce* p3, ulong p4) => throw new NotSupportedException("CFPolyPolygon_getPointCountFromIndex");
    /// <summary>CFPolyPolygon_resample (Module1.abr)</summary>
    internal static CFPolyPolygon* CFPolyPolygon_resample(CFPolyPolygon* p0, CFRect* p1) => throw new NotSupportedException("CFPolyPolygon_resample");
    /// <summary>CFPolyPolygon_Reverse (Module1.abs)</summary>
    internal static void CFPolyPolygon_Reverse(CFPolyPolygon* p0, CFPolyPolygon* p1) => throw new NotSupportedException("CFPolyPolygon_Reverse");
    /// <summary>CFPolyPolygon_resample (Module1.abr)</summary>
    internal static CFPolyPolygon* CFPolyPolygon_resample(CFPolyPolygon* p0, CFPolyPolygon* p1) => throw new NotSupportedException("CFPolyPolygon_resample");
    /// <summary>CFPolyPolygon_resample (Module1.abr)</summary>
    internal static CFPolyPolygon* CFPolyPolygon_resample(CFPolyPolygon* p0, CFPolygon* p1) => throw new NotSupportedException("CFPolyPolygon_resample");
    /// <summary>?_Tidy_deallocate@_Compressed_pair@std@@QEAAXXZ (Module1.abt)</summary>
    internal static void Std_abt(CFPolyPolygon* p0) => throw new NotSupportedException("Std_abt");
    /// <summary>?resize@?$vector@PEAVCFPolygon@@V?$allocator@PEAVCFPolygon@@@std@@@std@@QEAA_K_KAEBQEAVCFPolygon@@@Z (Module1.abr)</summary>
    internal static CFPolyPolygon* Std_abr(CFPolyPolygon* p0) => throw new NotSupportedException("Std_abr");
    /// <summary>?size@?$vector@PEAVCFPolygon@@V?$allocator@PEAVCFPolygon@@@std@@@std@@QEBA_KXZ (Module1.abu)</summary>
    internal static ulong Std_abu(CFPolyPolygon* p0) => throw new NotSupportedException("Std_abu");
    /// <summary>?max_size@?$vector@PEAVCFPolygon@@V?$allocator@PEAVCFPolygon@@@std@@@std@@QEBA_KXZ (Module1.abv)</summary>
    internal static ulong Std_abv(CFPolyPolygon* p0) => throw new NotSupportedException("Std_abv");
    /// <summary>?empty@?$vector@PEAVCFPolygon@@V?$allocator@PEAVCFPolygon@@@std@@@std@@QEBA_NXZ (Module1.abw)</summary>
    internal static bool Std_abw(CFPolyPolygon* p0) => throw new NotSupportedException("Std_abw");
    /// <summary>abx (Module1.abx)</summary>
    internal static cf* abx(cf* p0, CFPolyPolyline* p1) => throw new NotSupportedException("abx");
    /// <summary>CFPolyPolyline_end (Module1.aca)</summary>
    internal static void CFPolyPolyline_end(CFPolyPolyline* p0, CFPolyPolyline* p1, ulong p2) => throw new NotSupportedException("CFPolyPolyline_end");
    /// <summary>CFPolyPolyline_transformPoint (Module1.aca)</summary>
    internal static void CFPolyPolyline_transformPoint(CFPolyPolyline* p0, CFPolyPolyline* p1, CFPolyPolyline* p2) => throw new NotSupportedException("CFPolyPolyline_transformPoint");
    /// <summary>CFRect_contains (Module1.acc)</summary>
    internal static bool CFRect_contains(CFRect* p0, CFRect* p1) => throw new NotSupportedException("CFRect_contains");
    /// <summary>CFPolyPolyline_resample (Module1.ach)</summary>
    internal static void CFPolyPolyline_resample(CFPolyPolyline* p0, CFPolyPolyline* p1, double p2) => throw new NotSupportedException("CFPolyPolyline_resample");
    /// <summary>CFPolyPolyline_arrayTransformation (Module1.aci)</summary>
    internal static void CFPolyPolyline_arrayTransformation(CFPolyPolyline* p0, CFPolyPolyline* p1, IFPointTransformation* p2) => throw new NotSupportedException("CFPolyPolyline_arrayTransformation");
    /// <summary>CFPolyPolyline_arrayTransformation (Module1.aci)</summary>
    internal static void CFPolyPolyline_arrayTransformation(CFPolyPolyline* p0, CFPolyPolyline* p1, ElleMex.tagMatrix* p2) => throw new NotSupportedException("CFPolyPolyline_arrayTransformation");
    /// <summary>CFPolyPolyline_sample (Module1.ack)</summary>
    internal static CFPoint* CFPolyPolyline_sample(CFPolyPolyline* p0, CFPoint* p1, float p2) => throw new NotSupportedException("CFPolyPolyline_sample");
    /// <summary>CFPolyPolyline_last (Module1.acl)</summary>
    internal static double CFPolyPolyline_last(CFPolyPolyline* p0, CFPoint* p1) => throw new NotSupportedException("CFPolyPolyline_last");
    /// <summary>CFPolyPolyline_Polygon (Module1.acm)</summary>
    internal static CFPolygon* CFPolyPolyline_Polygon(CFPolyPolyline* p0, CFPolygon* p1) => throw new NotSupportedException("CFPolyPolyline_Polygon");
    /// <summary>CFPolyPolyline_getBoundingBox (Module1.acn)</summary>
    internal static CFRect* CFPolyPolyline_getBoundingBox(CFPolyPolyline* p0, CFRect* p1) => throw new NotSupportedException("CFPolyPolyline_getBoundingBox");
    /// <summary>CFPolyPolyline_transformPoint (Module1.acs)</summary>
    internal static void CFPolyPolyline_transformPoint(CFPolyPolyline* p0, StdInterop.az* p1, ulong p2, StdInterop.ce* p3, ulong p4) => throw new NotSupportedException("CFPolyPolyline_transformPoint");
    /// <summary>CFPolyPolyline_violateSecondaryPolyline (Module1.act)</summary>
    internal static void CFPolyPolyline_violateSecondaryPolyline(CFPolyPolyline* p0, CFPolyPolyline* p1) => throw new NotSupportedException("CFPolyPolyline_violateSecondaryPolyline");
    /// <summary>CFPolyPolyline_first (Module1.acu)</summary>
    internal static CFPolyPolyline* CFPolyPolyline_first(CFPolyPolyline* p0, CFPolyPolygon* p1) => throw new NotSupportedException("CFPolyPolyline_first");
    /// <summary>CFPolyPolyline_first (Module1.acu)</summary>
    internal static CFPolyPolyline* CFPolyPolyline_first(CFPolyPolyline* p0, CFPolyPolyline* p1) => throw new NotSupportedException("CFPolyPolyline_first");
    /// <summary>CFPolyPolyline_first (Module1.acu)</summary>
    internal static CFPolyPolyline* CFPolyPolyline_first(CFPolyPolyline* p0, CFPolyline* p1) => throw new NotSupportedException("CFPolyPolyline_first");
    /// <summary>CFPolyPolyline_initiate (Module1.acv)</summary>
    internal static void CFPolyPolyline_initiate(CFPolyPolyline* p0) => throw new NotSupportedException("CFPolyPolyline_initiate");
    /// <summary>CFPolyPolyline_last (Module1.acu)</summary>
    internal static CFPolyPolyline* CFPolyPolyline_last(CFPolyPolyline* p0) => throw new NotSupportedException("CFPolyPolyline_last");
    /// <summary>CFQuadtree_addGeometryInformationProvider (Module1.acw)</summary>
    internal static void CFQuadtree_addGeometryInformationProvider(CFQuadtree* p0, IFQuadtreeGeometryInformationProvider* p1) => throw new NotSupportedException("CFQuadtree_addGeometryInformationProvider");
    /// <summary>CFQuadtree_getQuadKeys (Module1.acx)</summary>
    internal static void CFQuadtree_getQuadKeys(CFQuadtree* p0, CFPolyPolygon* p1, CFQuadtree.TouchedCheckMode p2, StdInterop.co* p3) => throw new NotSupportedException("CFQuadtree_getQuadKeys");
    /// <summary>CFQuadtree_getQuadKeys (Module1.acx)</summary>
    internal static void CFQuadtree_getQuadKeys(CFQuadtree* p0, CFRect* p1, CFQuadtree.TouchedCheckMode p2, StdInterop.co* p3) => throw new NotSupportedException("CFQuadtree_getQuadKeys");
    /// <summary>CFQuadtree_getQuadKeys (Module1.acy)</summary>
    internal static void CFQuadtree_getQuadKeys(CFQuadtree* p0, CFPoint* p1, StdInterop.co* p2) => throw new NotSupportedException("CFQuadtree_getQuadKeys");
    /// <summary>CFQuadtree_getQuadKeys (Module1.acz)</summary>
    internal static void CFQuadtree_getQuadKeys_acz(CFQuadtree* p0, CFPoint* p1, StdInterop.co* p2) => throw new NotSupportedException("CFQuadtree_getQuadKeys_acz");
    /// <summary>CFQuadtree_iterateLeafNode (Module1.adc)</summary>
    internal static void CFQuadtree_iterateLeafNode(CFQuadtree* p0, void* p1) => throw new NotSupportedException("CFQuadtree_iterateLeafNode");
    /// <summary>CFQuadtree_clear (Module1.ade)</summary>
    internal static void CFQuadtree_clear(CFQuadtree* p0) => throw new NotSupportedException("CFQuadtree_clear");
    /// <summary>CFQuadtree_new (Module1.adf)</summary>
    internal static CFQuadtree* CFQuadtree_new(CFQuadtree* p0) => throw new NotSupportedException("CFQuadtree_new");
    /// <summary>CFQuadtree_new (Module1.adg)</summary>
    internal static void CFQuadtree_new(CFRect* p0, float p1, float p2, float p3, float p4) => throw new NotSupportedException("CFQuadtree_new");
    /// <summary>adh (Module1.adh)</summary>
    internal static CFPoint* adh(CFPoint* p0, CFPolyPolygon* p1, int p2) => throw new NotSupportedException("adh");
    /// <summary>CFVoronoiCreator_init_m_sites (Module1.adi)</summary>
    internal static void CFVoronoiCreator_init_m_sites(CFVoronoiCreator* p0, StdInterop.cv* p1) => throw new NotSupportedException("CFVoronoiCreator_init_m_sites");
    /// <summary>CFVoronoiCreator_addSites (Module1.adj)</summary>
    internal static void CFVoronoiCreator_addSites(CFVoronoiCreator* p0, StdInterop.cv* p1) => throw new NotSupportedException("CFVoronoiCreator_addSites");
    /// <summary>CFVoronoiCreator_init_poly_points (Module1.adk)</summary>
    internal static void CFVoronoiCreator_init_poly_points(CFVoronoiCreator* p0, CFRect* p1, StdInterop.cv* p2) => throw new NotSupportedException("CFVoronoiCreator_init_poly_points");
    /// <summary>CFVoronoiCreator_High16Set_m_sites (Module1.adl)</summary>
    internal static ulong CFVoronoiCreator_High16Set_m_sites(CFVoronoiCreator* p0) => throw new NotSupportedException("CFVoronoiCreator_High16Set_m_sites");
    /// <summary>CFRect_new (Module1.wb)</summary>
    internal static CFRect* CFRect_new(CFRect* p0, CFPoint* p1, CFPoint* p2) => throw new NotSupportedException("CFRect_new");
    /// <summary>CFRect_swap (Module1.adm)</summary>
    internal static void CFRect_swap(CFRect* p0, CFRect* p1) => throw new NotSupportedException("CFRect_swap");
    /// <summary>CFRect_getBottomRight (Module1.adn)</summary>
    internal static CFPoint* CFRect_getBottomRight(CFRect* p0, CFPoint* p1) => throw new NotSupportedException("CFRect_getBottomRight");
    /// <summary>CFRect_getTopLeft (Module1.ado)</summary>
    internal static CFPoint* CFRect_getTopLeft(CFRect* p0, CFPoint* p1) => throw new NotSupportedException("CFRect_getTopLeft");
    /// <summary>CFRect_new (Module1.wb)</summary>
    internal static CFRect* CFRect_new(CFRect* p0, CFRect* p1) => throw new NotSupportedException("CFRect_new");
    /// <summary>CFVoronoiCreator_init_m_linesites (Module1.adp)</summary>
    internal static void CFVoronoiCreator_init_m_linesites(CFVoronoiCreator* p0, CLabeledFPoint* p1) => throw new NotSupportedException("CFVoronoiCreator_init_m_linesites");
    /// <summary>CFRect_pointsDontOverlap (Module1.adq)</summary>
    internal static bool CFRect_pointsDontOverlap(CFRect* p0, CFRect* p1, CFRect* p2) => throw new NotSupportedException("CFRect_pointsDontOverlap");
    /// <summary>?Copy@CFVoronoiCreator@@QEBA?AV1@XZ (Module1.adr)</summary>
    internal static CFVoronoiCreator* Std_adr(CFVoronoiCreator* p0) => throw new NotSupportedException("Std_adr");
    /// <summary>?swap@CFGstv@@QEAAXAEAPEAU?$GeometricShortestTransvector@NU?$vec2@N@Eigen@@Uhypot2d@LtMath@@$0A@@@@Z (Module1.ads)</summary>
    internal static void Std_ads(NativeCoveredArea* p0, CFPoint* p1) => throw new NotSupportedException("Std_ads");
    /// <summary>_getFiberPtrId (Module1._getFiberPtrId)</summary>
    internal static void* _getFiberPtrId() => throw new NotSupportedException("_getFiberPtrId");
    /// <summary>_cexit (Module1._cexit)</summary>
    internal static void _cexit() => throw new NotSupportedException("_cexit");
    /// <summary>Sleep (Module1.Sleep)</summary>
    internal static void Sleep([MarshalAs(UnmanagedType.U4)] uint p0) => throw new NotSupportedException("Sleep");
    /// <summary>abort (Module1.abort)</summary>
    internal static void abort() => throw new NotSupportedException("abort");
    /// <summary>__security_init_cookie (Module1.__security_init_cookie)</summary>
    internal static void __security_init_cookie() => throw new NotSupportedException("__security_init_cookie");
    /// <summary>__FrameUnwindFilter (Module1.__FrameUnwindFilter)</summary>
    internal static int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0) => throw new NotSupportedException("__FrameUnwindFilter");
    /// <summary>__current_exception_context (Module1.__current_exception_context)</summary>
    internal static void** __current_exception_context() => throw new NotSupportedException("__current_exception_context");
    /// <summary>terminate (Module1.terminate)</summary>
    internal static void terminate() => throw new NotSupportedException("terminate");
    /// <summary>__current_exception (Module1.__current_exception)</summary>
    internal static void** __current_exception() => throw new NotSupportedException("__current_exception");
}
