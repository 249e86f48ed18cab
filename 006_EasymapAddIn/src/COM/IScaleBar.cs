/*
 * Declares the late-bound interface that COM scripts use for a scale bar. It repeats the common
 * windowless element members for naming, selection, focus, visibility, placement, coordinate
 * conversion and hit testing. It adds one member of its own, the map it is attached to. Because
 * the interface is dispatch-only, every member is found by name at call time rather than through a
 * vtable layout.
 */
namespace Easymap.AddIn.COM {
    using System.Runtime.InteropServices;
    using Easymap.AddIn.Common;
    using Easymap.AddIn.Common.Graphics;
    using Easymap.AddIn.Elements;
    using Easymap.AddIn.Mapping;

    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IScaleBar {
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
        void SetBounds(float left, float top, float width, float height);
        RectangleF ClientBounds { get; set; }
        void SetClientBounds(float left, float top, float width, float height);
        WindowlessComponentArray GetAllElementsAtLocation(PointF pt);
        ScaleSettings ScaleSettings { get; }
        string ExclusiveVisibilityGroup { get; set; }
        string UniformVisibilityGroup { get; set; }
        /// <summary>
        /// Master, typed as Map and settable, is the only member beyond the common element list;
        /// through it a client can assign the map this scale bar refers to.
        /// </summary>
        Map Master { get; set; }

    }
}
