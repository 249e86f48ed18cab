/*
 * Exposes a report element to COM scripts through late binding. It carries the full common set of
 * windowless element members, so an element can be positioned, selected, hit-tested and shown or
 * hidden like any other component. On top of that, it adds report-specific settings: header text,
 * the controlling map layer, value-class, clip and scale-mode choices. It also provides per-key
 * header text lookup and links to its report and area filter.
 */
namespace Easymap.AddIn.COM {
	using System.Runtime.InteropServices;
	using Easymap.AddIn.Common;
	using Easymap.AddIn.Common.Graphics;
	using Easymap.AddIn.Elements;
    using Easymap.AddIn.Mapping;
    using Easymap.AddIn.Reports;

    [ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IReportElement {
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
        /// From here on, the members go beyond the common element list shared with IScaleBar and
        /// IPrintArea.
        /// </summary>
        TextElement HeaderText { get; }
        MapLayer ControllingLayer { get; }
        bool UniformValueClasses { get; set; }
        ReportClipOptions UseClip { get; set; }
        ReportScaleModes ScaleMode { get; set; }
        string GetInstanceHeaderText(string key);
        bool ShowSurroundingsForElement(WindowlessComponent layer);


        /// <summary>
        /// Report and AreaFilter have no setters, so a client can change the filter only through
        /// the object that AreaFilter returns.
        /// </summary>
        Report Report { get; }
        ReportAreaCollection AreaFilter { get; }
    }
}
