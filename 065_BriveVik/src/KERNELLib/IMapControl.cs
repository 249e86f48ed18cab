/*
 * Gives .NET code typed access to a COM map control: map name and language, layers, painting and
 * printing state, several coordinate rectangles, view centre, scale and rotation, zoom and scroll,
 * spatial searches, printing, export and coordinate conversion. No member holds state or runs
 * logic of its own. Each member is a signature that the runtime forwards through a
 * runtime-callable wrapper to the COM object, which keeps all the state these getters and setters
 * read and write. Sub-objects such as layers, history, scrolling and zooming come back as further
 * COM interfaces. Every member also carries a DispId, so the same calls work by name through
 * IDispatch.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace KERNELLib
{
    #region === Interface Object ===

    /// <summary>
    /// ComImport with this Guid makes the runtime get the interface from a COM object by querying
    /// for that interface identifier, so the Guid must match the component's, or casts throw
    /// InvalidCastException. With no InterfaceType attribute the interface is treated as dual, and
    /// its vtable slots follow the order in which members are declared here. Reordering, inserting
    /// or removing a member shifts every later slot and sends calls to the wrong native method.
    /// </summary>
    [ComImport]
    [Guid("F2F77151-1C3C-4A80-92EF-B3417EDEF1E9")]
    public interface IMapControl
    {
        /// <summary>
        /// Getter only, so the name can be read but not assigned from .NET; the BSTR the component
        /// returns is turned into a managed string and freed by the marshaller.
        /// </summary>
        [DispId(1)]
        string MapName
        {
            // Each accessor repeats its property's DispId, because a getter and setter sharing one
            // number are the property-get and property-put of a single dispatch member; changing
            // one without the other splits the property for late-bound callers.
            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// Unlike MapName this string also has a setter; the new value is marshalled in only, as a
        /// BSTR, and nothing is copied back to the caller.
        /// </summary>
        [DispId(2)]
        string VisibleMapName
        {
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(3)]
        int Window
        {
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        [DispId(4)]
        int Language
        {
            [DispId(4)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(4)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// IndexerName exposes this indexer to other .NET languages and to reflection as
        /// LanguageSupported, while C# callers write control[lcid]. It has only a getter, and each
        /// read is a separate call into the component with the given int, returning its bool
        /// answer.
        /// </summary>
        [IndexerName("LanguageSupported")]
        [DispId(5)]
        bool this[[In] int lcid]
        {
            [DispId(5)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        /// <summary>
        /// Returns the layer collection as an interface pointer wrapped in a runtime-callable
        /// wrapper; the runtime hands back the same wrapper for the same COM identity, so releasing
        /// it with Marshal.ReleaseComObject affects every holder of that wrapper.
        /// </summary>
        [DispId(6)]
        ILayers Layers
        {
            [DispId(6)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(7)]
        string DataDictionary
        {
            [DispId(7)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(7)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Bool results travel as VARIANT_BOOL, the COM interop default for interface methods.
        /// PreserveSig is not set, so a failing HRESULT from the component surfaces as an exception
        /// rather than as false, and callers must handle both outcomes separately.
        /// </summary>
        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        bool SaveState([In] [MarshalAs(UnmanagedType.BStr)] string filename);

        /// <summary>
        /// Same shape as SaveState: one BSTR passed in and a VARIANT_BOOL result, with any failing
        /// HRESULT thrown as an exception.
        /// </summary>
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        bool LoadState([In] [MarshalAs(UnmanagedType.BStr)] string filename);

        [DispId(10)]
        bool AutoPaintingOrder
        {
            [DispId(10)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(10)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// The value comes back through an out parameter, not a return value; the caller need not
        /// initialise it, because out arguments are not marshalled to the component.
        /// </summary>
        [DispId(11)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void GetDrawPosition([In] [MarshalAs(UnmanagedType.Interface)] ILayer layer, [MarshalAs(UnmanagedType.I4)] out int pVal);

        /// <summary>
        /// Absolute defaults to true through a C# optional parameter, and that default is compiled
        /// into each call site. A caller that omits it sends true, and changing the default here
        /// only reaches callers once they are rebuilt.
        /// </summary>
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetDrawPosition([In] [MarshalAs(UnmanagedType.Interface)] ILayer layer, [In] int newVal, [In] bool Absolute = true);

        [DispId(13)]
        ILayer ExclusiveSelectableLayer
        {
            [DispId(13)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            [DispId(13)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Interface)]
            set;
        }

        [DispId(14)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ResetExclusiveSelectable();

        /// <summary>
        /// Declared unsigned, so values with the top bit set stay positive; assigning from an int
        /// needs an explicit cast, which in a checked context throws for negative ints.
        /// </summary>
        [DispId(15)]
        uint BackGroundColor
        {
            [DispId(15)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(15)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(16)]
        double DimmFactor
        {
            [DispId(16)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(16)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// Enum-typed properties are marshalled as their underlying integer. Any value of the enum
        /// type, including an undefined one produced by a cast, reaches the component unchecked on
        /// the managed side.
        /// </summary>
        [DispId(17)]
        EPaintQuality PaintQuality
        {
            [DispId(17)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(17)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(18)]
        bool StopPainting
        {
            [DispId(18)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(18)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(19)]
        bool Interruptable
        {
            [DispId(19)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(19)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// Read-only; each access is a fresh call into the component, so a value read once does not
        /// update itself afterwards.
        /// </summary>
        [DispId(20)]
        bool Painting
        {
            [DispId(20)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        [DispId(21)]
        bool Printing
        {
            [DispId(21)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        [DispId(22)]
        EPrintMode PrintMode
        {
            [DispId(22)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(22)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// Each side of TotalRect can be read or written alone, and SetTotalRect and GetTotalRect
        /// below move all four at once. Setting sides one by one makes separate calls, and the
        /// component sees every intermediate rectangle. Example: from 0,0,100,100, setting left to
        /// 150 and then right to 200 leaves left 150 against right 100 between the two calls.
        /// </summary>
        [DispId(23)]
        int TotalRectLeft
        {
            [DispId(23)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(23)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(24)]
        int TotalRectTop
        {
            [DispId(24)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(24)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(25)]
        int TotalRectRight
        {
            [DispId(25)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(25)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(26)]
        int TotalRectBottom
        {
            [DispId(26)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(26)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// Sends all four sides in one call, in left, top, right, bottom order, so no intermediate
        /// rectangle like the one above reaches the component.
        /// </summary>
        [DispId(27)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetTotalRect([In] int left, [In] int top, [In] int right, [In] int bottom);

        /// <summary>
        /// The four sides come back through out ints fixed at 32 bits by MarshalAs(I4); each
        /// argument must be a variable, and its earlier value is not sent to the component.
        /// </summary>
        [DispId(28)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void GetTotalRect([MarshalAs(UnmanagedType.I4)] out int left, [MarshalAs(UnmanagedType.I4)] out int top, [MarshalAs(UnmanagedType.I4)] out int right, [MarshalAs(UnmanagedType.I4)] out int bottom);

        [DispId(29)]
        double MaxPixelsPerUnit
        {
            [DispId(29)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(29)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// LogicalRect repeats the TotalRect pattern with its own DispIds: four single-side
        /// properties plus SetLogicalRect and GetLogicalRect, with the same intermediate-state
        /// effect when sides are set one at a time.
        /// </summary>
        [DispId(30)]
        int LogicalRectLeft
        {
            [DispId(30)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(30)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(31)]
        int LogicalRectTop
        {
            [DispId(31)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(31)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(32)]
        int LogicalRectRight
        {
            [DispId(32)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(32)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(33)]
        int LogicalRectBottom
        {
            [DispId(33)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(33)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(34)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetLogicalRect([In] int left, [In] int top, [In] int right, [In] int bottom);

        [DispId(35)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void GetLogicalRect([MarshalAs(UnmanagedType.I4)] out int left, [MarshalAs(UnmanagedType.I4)] out int top, [MarshalAs(UnmanagedType.I4)] out int right, [MarshalAs(UnmanagedType.I4)] out int bottom);

        /// <summary>
        /// TrueLogicalRect has only getters and no Set method, unlike LogicalRect, so it can be
        /// read one side at a time or all at once through GetTrueLogicalRect, but never assigned
        /// from here.
        /// </summary>
        [DispId(36)]
        int TrueLogicalRectLeft
        {
            [DispId(36)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        [DispId(37)]
        int TrueLogicalRectTop
        {
            [DispId(37)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        [DispId(38)]
        int TrueLogicalRectRight
        {
            [DispId(38)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        [DispId(39)]
        int TrueLogicalRectBottom
        {
            [DispId(39)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        [DispId(40)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void GetTrueLogicalRect([MarshalAs(UnmanagedType.I4)] out int left, [MarshalAs(UnmanagedType.I4)] out int top, [MarshalAs(UnmanagedType.I4)] out int right, [MarshalAs(UnmanagedType.I4)] out int bottom);

        /// <summary>
        /// Output-only, like GetTrueLogicalRect: four 32-bit out values and no matching setter or
        /// properties.
        /// </summary>
        [DispId(41)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void GetDeviceRect([MarshalAs(UnmanagedType.I4)] out int left, [MarshalAs(UnmanagedType.I4)] out int top, [MarshalAs(UnmanagedType.I4)] out int right, [MarshalAs(UnmanagedType.I4)] out int bottom);

        /// <summary>
        /// vOnlyTopLayers defaults to false at the call site, so a bare Refresh() sends false.
        /// </summary>
        [DispId(42)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void Refresh([In] bool vOnlyTopLayers = false);

        /// <summary>
        /// ZoomIn, ZoomOut, ZoomTotal, Zoom and Scroll each end with bOnlyCheck defaulting to
        /// false, so callers that omit it send false; each returns the component's VARIANT_BOOL as
        /// a bool.
        /// </summary>
        [DispId(43)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        bool ZoomIn([In] bool bOnlyCheck = false);

        [DispId(44)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        bool ZoomOut([In] bool bOnlyCheck = false);

        [DispId(45)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        bool ZoomTotal([In] bool bOnlyCheck = false);

        [DispId(46)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        bool Zoom([In] double factor, [In] bool bOnlyCheck = false);

        /// <summary>
        /// Percent has no default and must always be passed; bOnlyCheck is last because C# optional
        /// parameters must follow all required ones.
        /// </summary>
        [DispId(47)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        bool Scroll([In] int x, [In] int y, [In] bool Percent, [In] bool bOnlyCheck = false);

        /// <summary>
        /// CenterX and CenterY are separate properties, so moving the centre on both axes takes two
        /// calls, and the component sees the intermediate position in between.
        /// </summary>
        [DispId(48)]
        int CenterX
        {
            [DispId(48)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(48)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(49)]
        int CenterY
        {
            [DispId(49)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(49)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(50)]
        double Scaling
        {
            [DispId(50)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(50)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(51)]
        double RotationAngle
        {
            [DispId(51)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(51)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// History, Scrolling, Zooming, Temporary, Scale_ and Compass are getter-only interfaces,
        /// so callers can use these sub-objects but cannot replace them through this interface.
        /// </summary>
        [DispId(52)]
        IHistory History
        {
            [DispId(52)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(53)]
        IScrolling Scrolling
        {
            [DispId(53)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(54)]
        IZooming Zooming
        {
            [DispId(54)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(55)]
        ITemporary Temporary
        {
            [DispId(55)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(56)]
        IScale Scale_
        {
            [DispId(56)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(57)]
        ICompass Compass
        {
            [DispId(57)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Found items come back through an out object marshalled as a VARIANT, which the runtime
        /// turns into a managed object, for example an array for a SAFEARRAY; callers must check
        /// its runtime type before using it. The enum argument is passed as its integer.
        /// </summary>
        [DispId(58)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        bool RectangleSearch([In] ECoordFormat cf, [In] int left, [In] int top, [In] int right, [In] int bottom, [MarshalAs(UnmanagedType.Struct)] out object vResult);

        [DispId(59)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        bool EllipseSearch([In] ECoordFormat cf, [In] int left, [In] int top, [In] int right, [In] int bottom, [MarshalAs(UnmanagedType.Struct)] out object vResult);

        /// <summary>
        /// Takes one point and a result limit instead of a rectangle, and returns its results
        /// through the same VARIANT out parameter as the other searches.
        /// </summary>
        [DispId(60)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        bool NearestSearch([In] ECoordFormat cf, [In] int x, [In] int y, [In] int maxResults, [MarshalAs(UnmanagedType.Struct)] out object vResult);

        /// <summary>
        /// The input VARIANT is built from whatever managed object is passed: a boxed number,
        /// string, array or COM object becomes the matching VARIANT type, and an object the
        /// marshaller cannot convert throws before the call. The plain out ints are 32-bit by
        /// default, the same as the explicit I4 outputs elsewhere.
        /// </summary>
        [DispId(61)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        bool GetMBR([In] [MarshalAs(UnmanagedType.Struct)] object variant, out int left, out int top, out int right, out int bottom);

        [DispId(62)]
        bool ShowQuickInfos
        {
            [DispId(62)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(62)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(63)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        bool PrintMap([In] [MarshalAs(UnmanagedType.I4)] int dc, [In] int left, [In] int top, [In] int right, [In] int bottom);

        [DispId(64)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        bool Export([In] [MarshalAs(UnmanagedType.BStr)] string filename, [In] EGraficFormat format);

        [DispId(65)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        bool GraphicFormatSupported([In] EGraficFormat format);

        /// <summary>
        /// Two coordinates and two enum values go in, and the converted pair comes back through two
        /// 32-bit out parameters. The bool result is returned separately from those out values.
        /// </summary>
        [DispId(66)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        bool Transform([In] ECoordFormat cfIn, [In] int xIn, [In] int yIn, [In] ECoordFormat cfOut, [MarshalAs(UnmanagedType.I4)] out int xOut, [MarshalAs(UnmanagedType.I4)] out int yOut);

        /// <summary>
        /// The distance is returned through an out double, not as the return value, so callers must
        /// pass a variable to receive it.
        /// </summary>
        [DispId(67)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void GetDistance([In] int p1x, [In] int p1y, [In] int p2x, [In] int p2y, out double pDistance);

        /// <summary>
        /// Optional with DefaultParameterValue(-1) lets C# callers omit xPos and yPos and send -1,
        /// the same as writing = -1. The title parameter is marked Optional with no default value,
        /// so callers may leave it out as well.
        /// </summary>
        [DispId(68)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ShowOptionDialog([In] [Optional] [DefaultParameterValue(-1)] [MarshalAs(UnmanagedType.I4)] int xPos, [In] [Optional] [DefaultParameterValue(-1)] [MarshalAs(UnmanagedType.I4)] int yPos, [In] [Optional] [MarshalAs(UnmanagedType.BStr)] string title);
    }

    #endregion
}
