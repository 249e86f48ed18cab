/*
 * Declares the late-bound automation surface through which a COM client reads and changes a paper
 * element. It covers the element's name, selection, focus and visibility state, its placement as
 * locations and rectangles, hit testing of its children, and the page display switches. Members
 * take and return add-in types such as Location, RectangleF and WindowlessComponent, so a script
 * reaches other objects only through the values returned here. Location, root location and
 * viewport are exposed as Get/Set method pairs rather than as properties.
 */
namespace Easymap.AddIn.COM {
    using System.Runtime.InteropServices;
    using Easymap.AddIn.Common;
    using Easymap.AddIn.Common.Graphics;

    
    /// <summary>
    /// ComVisible exposes the interface to COM, and InterfaceIsIDispatch makes it dispatch-only.
    /// Clients therefore bind members by name at run time, and renaming any member changes what
    /// existing scripts can call.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPaper {
        string Name { get; set; }
        string Caption { get; set; }
        LTComponentCollection Items { get; }
        bool Deleted { get; }
        bool AllowCopy { get; }
        Pen Border { get; }
        bool CanDrag { get; }
        bool CanFocus { get; }
        bool CanInsertInto(WindowlessComponent container);
        bool CanSelect { get; }
        Document Document { get; }
        bool EffectiveVisible { get; }
        Brush Fill { get; }
        void Focus();
        bool HasFocus { get; }
        bool HideSelection { get; }
        bool Highlighted { get; set; }
        bool HitsOutsideLocation { get; }
        void Invalidate();
        bool IsBorderVisible { get; }
        bool IsShadowVisible { get; }
        bool KeepAspectRatio { get; }
        Location GetLocation();
        void SetLocation(Location location);
        Measurement Measurement { get; }
        bool Moveable { get; }
        MoveMode MoveMode { get; }
        WindowlessComponent Parent { get; }
        string Path { get; }
        WindowlessComponent Root { get; }
        Location GetRootLocation();
        void SetRootLocation(Location location);
        bool Select(bool multiselect);
        bool Selected { get; set; }
        Location SensitiveLocation { get; }
        Pen Shadow { get; }
        Sheet Sheet { get; }
        bool Sizable { get; }
        Transform Transform { get; }
        bool UnSelect();
        Location UsableArea { get; }
        Location GetViewport();
        void SetViewport(Location location);
        bool Visible { get; set; }
        bool HitTest(PointF location, HitTestAccuracy accuracy);
        WindowlessComponentArray GetChildsAt(PointF location, HitTestAccuracy accuracy);
        RectangleF RectangleToScreen(RectangleF value);
        RectangleF RectangleToParent(RectangleF value);
        PointF PointToScreen(PointF value);
        PointF PointToParent(PointF value);
        WindowlessComponent GetFirstChildAt(PointF location, HitTestAccuracy accuracy);
        bool CanSelectChilds { get; }
        RectangleF Bounds { get; set; }
        /// <summary>
        /// Takes the rectangle as four separate floats, next to the RectangleF-valued Bounds
        /// property; ClientBounds has the same pairing below.
        /// </summary>
        void SetBounds(float left, float top, float width, float height);
        RectangleF ClientBounds { get; set; }
        void SetClientBounds(float left, float top, float width, float height);
        WindowlessComponentArray GetAllElementsAtLocation(PointF pt);
        ScaleSettings ScaleSettings { get; }
        string ExclusiveVisibilityGroup { get; set; }
        string UniformVisibilityGroup { get; set; }
        /// <summary>
        /// Compared with IPrintArea, this interface adds the outer and usable bounds, the margin,
        /// division and grid switches, and the page settings dialog call.
        /// </summary>
        RectangleF OuterBounds { get; }
        RectangleF UsableBounds { get; }
        bool ShowPageMargins { get; set; }
        bool ShowPageDivision { get; set; }
        bool ShowGrid { get; set; }
        bool ShowPageSettingsDialog();
    }


}
