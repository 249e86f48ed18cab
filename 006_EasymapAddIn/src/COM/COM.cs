/*
 * Declares the late-bound COM surface of the add-in. Each interface is marked ComVisible and
 * InterfaceIsIDispatch, so scripting and automation clients reach members by name or dispatch
 * identifier through IDispatch rather than through a fixed vtable. The interfaces carry no
 * behavior of their own. They fix the member names, signatures and identifiers that clients bind
 * to, while the types they pass come from the add-in's Data, Common, Mapping and Export
 * namespaces. Indexers tagged DispId 0 become default members, and the element interfaces restate
 * one shared block of layout members instead of inheriting it. Renaming, retyping or renumbering a
 * member changes what existing clients bind to.
 */
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Easymap.AddIn.COM
{
    /// <summary>
    /// Every member here carries an explicit DispId, so a client that cached an identifier keeps
    /// working if the members are reordered. The numbers need not be contiguous, as the jumps from
    /// 100011 to 100015 and then to 200001 show, but each must stay unique within the interface and
    /// keep meaning the same member.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IFilteredDataSource
    {
        /// <summary>
        /// Columns has only a getter, so a late-bound assignment to it from a COM client fails with
        /// a dispatch error instead of replacing the collection.
        /// </summary>
        [DispId( 100002 )]
        Easymap.AddIn.Data.ColumnCollection Columns {get;}

        [DispId( 100003 )]
        Easymap.AddIn.Data.RowCollection Rows {get;}

        [DispId( 100004 )]
        bool ReadOnly {get;}

        [DispId( 100005 )]
        bool AllowNew {get;}

        [DispId( 100006 )]
        bool AllowEdit {get;}

        [DispId( 100007 )]
        bool AllowRemove {get;}

        /// <summary>
        /// Find and FindKey return a single int, while FindAny and FindAnyKey return an int[],
        /// which crosses COM as a SAFEARRAY of 32-bit integers that a late-bound client walks with
        /// its own array bounds functions.
        /// </summary>
        [DispId( 100008 )]
        int Find(string columnName, object value);

        [DispId( 100009 )]
        int[] FindAny(string columnName, object key);

        [DispId( 100010 )]
        int FindKey(string columnName, object value);

        [DispId( 100011 )]
        int[] FindAnyKey(string columnName, object key);

        /// <summary>
        /// Caption takes 100015, leaving 100012 to 100014 unused within this interface, so a new
        /// member can take one of those numbers without colliding.
        /// </summary>
        [DispId( 100015 )]
        string Caption {get; set;}

        /// <summary>
        /// FilterAny returns an int[] marshaled as a SAFEARRAY, like the result of FindAny, while
        /// FilterExpression below is the only member numbered in the 200000 range.
        /// </summary>
        [DispId( 100016 )]
        int[] FilterAny(string filterExpression);

        [DispId( 200001 )]
        string FilterExpression {get; set;}
    }

    /// <summary>
    /// No member here has an explicit DispId, so the runtime assigns dispatch identifiers from
    /// declaration order when the type library is exported. Inserting or reordering properties
    /// shifts those numbers for any client bound to them early.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IFindFileArgs
    {
        /// <summary>
        /// Every property has both a getter and a setter, so any holder of the object can change
        /// any of these values, and the interface imposes no order in which they must be filled.
        /// </summary>
        bool AskBrowse {get; set;}
        string Title {get; set;}
        string FileTypeDescription {get; set;}
        string OldFilename {get; set;}
        string NewFilename {get; set;}
        string LinkFilename {get; set;}
        string DefaultExtension {get; set;}
        string Filter {get; set;}
        bool SameFileOnly {get; set;}
        string InitialDirectory {get; set;}
    }

    /// <summary>
    /// Declared apart from IImageFormatInfo rather than derived from it, repeating its five members
    /// in the same order and adding ReferenceMap. Keeping the shared members in that order keeps
    /// their order-based dispatch identifiers matching between the two interfaces.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IGeoTIFImageFormatInfo
    {
        Easymap.AddIn.COM.ILTComponent ExportRoot {get; set;}
        string Filename {get; set;}
        int ImageDPI {get; set;}
        /// <summary>
        /// ImageFormat has only a getter, here and in IImageFormatInfo, while the other settings
        /// around it can be assigned.
        /// </summary>
        Easymap.AddIn.Export.ImageFormat ImageFormat {get;}
        int ImageHeight {get; set;}
        Easymap.AddIn.Mapping.Map ReferenceMap {get; set;}
    }

    /// <summary>
    /// Offers indexed reading, Count, Contains, IndexOf and Clear but no Add, so through this
    /// interface a COM client can only inspect the collection or empty it.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHighlightedObjectCollection
    {
        /// <summary>
        /// DispId 0 makes the indexer the default member, so a late-bound client can write coll(0)
        /// instead of naming an item accessor. It returns the general windowless component type
        /// rather than a specific element interface.
        /// </summary>
        [DispId( 0 )]
        Easymap.AddIn.Common.WindowlessComponent this[int index] {get;}

        int Count {get;}

        /// <summary>
        /// Contains and IndexOf take the same component type that the indexer returns, so a value
        /// read from this[i] can be passed straight back to them.
        /// </summary>
        bool Contains(Easymap.AddIn.Common.WindowlessComponent value);

        int IndexOf(Easymap.AddIn.Common.WindowlessComponent value);

        void Clear();
    }

    /// <summary>
    /// Restates the layout and selection block shared with IInsetMap, ILayerElementComponent and
    /// ILegend, then adds picture members at the end. Keeping the shared block first and in the
    /// same order keeps the order-based dispatch identifiers of those members aligned across the
    /// four interfaces.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IImageElement
    {
        /// <summary>
        /// Name, Caption, Items and Deleted open the block exactly as ILTComponent declares them,
        /// so client code written against those four members can call them here by the same names.
        /// </summary>
        string Name {get; set;}
        string Caption {get; set;}
        Easymap.AddIn.Common.LTComponentCollection Items {get;}
        bool Deleted {get;}
        bool AllowCopy {get;}
        Easymap.AddIn.Common.Graphics.Pen Border {get;}
        bool CanDrag {get;}
        bool CanFocus {get;}
        bool CanInsertInto(Easymap.AddIn.Common.WindowlessComponent container);
        bool CanSelect {get;}
        Document Document {get;}
        bool EffectiveVisible {get;}
        Easymap.AddIn.Common.Graphics.Brush Fill {get;}

        void Focus();

        bool HasFocus {get;}

        bool HideSelection {get;}
        bool Highlighted {get; set;}
        bool HitsOutsideLocation {get;}

        void Invalidate();
        bool IsBorderVisible {get;}
        bool IsShadowVisible {get;}
        bool KeepAspectRatio {get;}

        /// <summary>
        /// Location, root location and viewport use Get/Set method pairs rather than properties, so
        /// late-bound clients call them as methods, for example SetLocation(loc), not by
        /// assignment.
        /// </summary>
        Easymap.AddIn.Common.Graphics.Location GetLocation();

        void SetLocation(Easymap.AddIn.Common.Graphics.Location location);

        Easymap.AddIn.Common.Graphics.Measurement Measurement {get;}
        bool Moveable {get;}

        Easymap.AddIn.Common.MoveMode MoveMode {get;}
        Easymap.AddIn.Common.WindowlessComponent Parent {get;}

        string Path {get;}
        Easymap.AddIn.Common.WindowlessComponent Root {get;}

        Easymap.AddIn.Common.Graphics.Location GetRootLocation();

        void SetRootLocation(Easymap.AddIn.Common.Graphics.Location location);

        /// <summary>
        /// Selection can be changed three ways here: Select(multiselect), UnSelect() and assigning
        /// Selected. The two methods report an outcome as a bool, but the assignment does not.
        /// </summary>
        bool Select(bool multiselect);
        bool Selected {get; set;}

        Easymap.AddIn.Common.Graphics.Location SensitiveLocation {get;}

        Easymap.AddIn.Common.Graphics.Pen Shadow {get;}
        Sheet Sheet {get;}

        bool Sizable {get;}
        Easymap.AddIn.Common.Graphics.Transform Transform {get;}

        bool UnSelect();

        Easymap.AddIn.Common.Graphics.Location UsableArea {get;}

        Easymap.AddIn.Common.Graphics.Location GetViewport();

        void SetViewport(Easymap.AddIn.Common.Graphics.Location location);
        bool Visible {get; set;}

        /// <summary>
        /// HitTest, GetChildsAt and GetFirstChildAt all take a point plus a HitTestAccuracy, while
        /// GetAllElementsAtLocation further down takes only the point.
        /// </summary>
        bool HitTest(Easymap.AddIn.Common.Graphics.PointF location, Easymap.AddIn.Common.HitTestAccuracy accuracy);

        Easymap.AddIn.Common.WindowlessComponentArray GetChildsAt(Easymap.AddIn.Common.Graphics.PointF location, Easymap.AddIn.Common.HitTestAccuracy accuracy);

        /// <summary>
        /// These members are written fully qualified because System.Drawing is imported and also
        /// defines RectangleF and PointF. The qualification keeps them bound to the Common.Graphics
        /// types rather than the System.Drawing structs.
        /// </summary>
        Easymap.AddIn.Common.Graphics.RectangleF RectangleToScreen(Easymap.AddIn.Common.Graphics.RectangleF value);
        Easymap.AddIn.Common.Graphics.RectangleF RectangleToParent(Easymap.AddIn.Common.Graphics.RectangleF value);
        Easymap.AddIn.Common.Graphics.PointF PointToScreen(Easymap.AddIn.Common.Graphics.PointF value);
        Easymap.AddIn.Common.Graphics.PointF PointToParent(Easymap.AddIn.Common.Graphics.PointF value);

        Easymap.AddIn.Common.WindowlessComponent GetFirstChildAt(Easymap.AddIn.Common.Graphics.PointF location, Easymap.AddIn.Common.HitTestAccuracy accuracy);
        bool CanSelectChilds {get;}
        /// <summary>
        /// Bounds can be assigned as a whole or changed through SetBounds with four floats, and
        /// ClientBounds offers the same pair of routes. By their parameter names, the last two
        /// arguments are a width and a height, not a right and bottom edge.
        /// </summary>
        Easymap.AddIn.Common.Graphics.RectangleF Bounds {get; set;}

        void SetBounds(float left, float top, float width, float height);
        Easymap.AddIn.Common.Graphics.RectangleF ClientBounds {get; set;}

        void SetClientBounds(float left, float top, float width, float height);

        Easymap.AddIn.Common.WindowlessComponentArray GetAllElementsAtLocation(Easymap.AddIn.Common.Graphics.PointF pt);

        Easymap.AddIn.Common.ScaleSettings ScaleSettings {get;}
        string ExclusiveVisibilityGroup {get; set;}
        string UniformVisibilityGroup {get; set;}

        /// <summary>
        /// Picture uses the OLE Automation stdole.IPictureDisp type, which classic COM clients can
        /// pass and receive directly without any .NET image type crossing the boundary.
        /// </summary>
        stdole.IPictureDisp Picture {get; set;}
        string ImageSource {get; set;}
        bool Embedded {get; set;}
        void ResetImageSize();
        bool AllowAspectRatioChange {get; set;}
    }  

    /// <summary>
    /// ExportRoot is typed as the ILTComponent COM interface rather than a concrete class, so any
    /// object offering that interface can be assigned to it.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IImageFormatInfo
    {
        Easymap.AddIn.COM.ILTComponent ExportRoot {get; set;}
        string Filename {get; set;}
        /// <summary>
        /// ImageDPI and ImageHeight are plain ints, and the interface places no range on them, so
        /// zero or negative values reach the implementer unchanged.
        /// </summary>
        int ImageDPI {get; set;}
        Easymap.AddIn.Export.ImageFormat ImageFormat {get;}
        int ImageHeight {get; set;}
    }

    /// <summary>
    /// Has the same shared component block as IImageElement, in the same order, but ends with a
    /// settable Master map instead of picture members.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IInsetMap
    {
        string Name {get; set;}
        string Caption {get; set;}
        Easymap.AddIn.Common.LTComponentCollection Items {get;}
        bool Deleted {get;}
        bool AllowCopy {get;}
        Easymap.AddIn.Common.Graphics.Pen Border {get;}
        bool CanDrag {get;}
        bool CanFocus {get;}
        bool CanInsertInto(Easymap.AddIn.Common.WindowlessComponent container);
        bool CanSelect {get;}
        Document Document {get;}
        bool EffectiveVisible {get;}
        Easymap.AddIn.Common.Graphics.Brush Fill {get;}
        void Focus();
        bool HasFocus {get;}
        bool HideSelection {get;}
        bool Highlighted {get; set;}
        bool HitsOutsideLocation {get;}
        void Invalidate();
        bool IsBorderVisible {get;}
        bool IsShadowVisible {get;}
        bool KeepAspectRatio {get;}
        Easymap.AddIn.Common.Graphics.Location GetLocation();
        void SetLocation(Easymap.AddIn.Common.Graphics.Location location);
        Easymap.AddIn.Common.Graphics.Measurement Measurement {get;}
        bool Moveable {get;}
        Easymap.AddIn.Common.MoveMode MoveMode {get;}
        Easymap.AddIn.Common.WindowlessComponent Parent {get;}
        string Path {get;}
        Easymap.AddIn.Common.WindowlessComponent Root {get;}
        Easymap.AddIn.Common.Graphics.Location GetRootLocation();
        void SetRootLocation(Easymap.AddIn.Common.Graphics.Location location);
        bool Select(bool multiselect);
        bool Selected {get; set;}
        Easymap.AddIn.Common.Graphics.Location SensitiveLocation {get;}
        Easymap.AddIn.Common.Graphics.Pen Shadow {get;}
        Sheet Sheet {get;}
        bool Sizable {get;}
        Easymap.AddIn.Common.Graphics.Transform Transform {get;}
        bool UnSelect();
        Easymap.AddIn.Common.Graphics.Location UsableArea {get;}
        Easymap.AddIn.Common.Graphics.Location GetViewport();
        void SetViewport(Easymap.AddIn.Common.Graphics.Location location);
        bool Visible {get; set;}
        bool HitTest(Easymap.AddIn.Common.Graphics.PointF location, Easymap.AddIn.Common.HitTestAccuracy accuracy);
        Easymap.AddIn.Common.WindowlessComponentArray GetChildsAt(Easymap.AddIn.Common.Graphics.PointF location, Easymap.AddIn.Common.HitTestAccuracy accuracy);
        Easymap.AddIn.Common.Graphics.RectangleF RectangleToScreen(Easymap.AddIn.Common.Graphics.RectangleF value);
        Easymap.AddIn.Common.Graphics.RectangleF RectangleToParent(Easymap.AddIn.Common.Graphics.RectangleF value);
        Easymap.AddIn.Common.Graphics.PointF PointToScreen(Easymap.AddIn.Common.Graphics.PointF value);
        Easymap.AddIn.Common.Graphics.PointF PointToParent(Easymap.AddIn.Common.Graphics.PointF value);
        Easymap.AddIn.Common.WindowlessComponent GetFirstChildAt(Easymap.AddIn.Common.Graphics.PointF location, Easymap.AddIn.Common.HitTestAccuracy accuracy);
        bool CanSelectChilds {get;}
        Easymap.AddIn.Common.Graphics.RectangleF Bounds {get; set;}
        void SetBounds(float left, float top, float width, float height);
        Easymap.AddIn.Common.Graphics.RectangleF ClientBounds { get; set;}
        void SetClientBounds(float left, float top, float width, float height);
        Easymap.AddIn.Common.WindowlessComponentArray GetAllElementsAtLocation(Easymap.AddIn.Common.Graphics.PointF pt);
        Easymap.AddIn.Common.ScaleSettings ScaleSettings {get;}
        string ExclusiveVisibilityGroup {get; set;}
        string UniformVisibilityGroup {get; set;}        
        /// <summary>
        /// Master is read-write here and typed as a Map, whereas ILegend's Master is read-only and
        /// typed as the general windowless component.
        /// </summary>
        Easymap.AddIn.Mapping.Map Master {get; set;}
        
    }

    /// <summary>
    /// FormatString and Alignment are read-only, while PlacesCount can be set. ConvertToString
    /// takes an object, so whatever variant a COM client passes arrives boxed.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IKeyDisplayFormat
    {
        string FormatString {get;}
        Easymap.AddIn.Data.DisplayFormat.DisplayFormatAlignment Alignment {get;}
        string ConvertToString(object value);
        int PlacesCount {get; set;}
    }

    /// <summary>
    /// Mixes settable handling flags (Catched, Handled, ProcessChilds, KeyHandled,
    /// SuppressKeyPress) with read-only key state, so a handler reports its decision by assigning
    /// to the same object it was given.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IKeyEventArgs
    {
        bool Catched {get; set;}
        bool Handled {get; set;}
        bool ProcessChilds {get; set;}
        bool Alt {get;}
        bool Control {get;}
        /// <summary>
        /// KeyCode, KeyData and Modifiers use the Windows Forms Keys flags enum, which COM clients
        /// see as its integer value. For example, Keys.Control | Keys.A is 0x20000 + 0x41 =
        /// 0x20041.
        /// </summary>
        Keys KeyCode {get;}
        Keys KeyData {get;}
        bool KeyHandled {get; set;}
        int KeyValue {get;}
        Keys Modifiers {get;}
        bool Shift {get;}
        bool SuppressKeyPress {get; set;}
    }

    /// <summary>
    /// The minimal component surface. These four members head each of IImageElement, IInsetMap,
    /// ILayerElementComponent and ILegend, so a client that needs only naming, children and the
    /// deleted flag can work through this interface alone.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ILTComponent
    {
        string Name {get; set;}
        string Caption {get; set;}
        Easymap.AddIn.Common.LTComponentCollection Items {get;}
        bool Deleted {get;}
    }

    /// <summary>
    /// A read-only indexed view. ILTComponentArrayWriteable below declares the same indexer and
    /// Count and adds Add, and the two are separate dispatch interfaces rather than one extending
    /// the other.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ILTComponentArray
    {
        /// <summary>
        /// As the default member, the indexer lets late-bound callers write arr(i) directly.
        /// </summary>
        [DispId( 0 )]
        Easymap.AddIn.Common.LTComponent this[int index] {get;}
        int Count {get;}
    }

    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ILTComponentArrayWriteable
    {
        [DispId( 0 )]
        Easymap.AddIn.Common.LTComponent this[int index] {get;}
        int Count {get;}
        void Add(Easymap.AddIn.Common.LTComponent value);
    }

    /// <summary>
    /// Its single read-only Category lets a handler branch on the kind of change that was reported.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ILTComponentChangedArgs
    {
        Easymap.AddIn.Common.ChangeCategory Category {get;}
    }

    /// <summary>
    /// Lookup is by index, by Name through FindByName, or by caption through FindByCaption and
    /// FindByCaptionLocal. The two caption lookups are separate entry points, so the caller chooses
    /// the one that fits the caption text it holds.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ILTComponentCollection
    {
        [DispId( 0 )]
        Easymap.AddIn.Common.LTComponent this[int index] {get;}
        int Count {get;}
        bool Contains(Easymap.AddIn.Common.LTComponent value);
        int IndexOf(Easymap.AddIn.Common.LTComponent value);
        Easymap.AddIn.Common.LTComponent FindByCaption(string caption);
        Easymap.AddIn.Common.LTComponent FindByCaptionLocal(string caption);
        Easymap.AddIn.Common.LTComponent FindByName(string name);
    }

    /// <summary>
    /// A string-to-string bag. The default indexer is keyed by property name and both returns and
    /// accepts strings, so other values must be turned into text before storing. Keys and Values
    /// are non-generic IEnumerable because generic interfaces cannot be exposed to COM.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ILTPropBag
    {
        [DispId( 0 )]
        string this[string propertyName] {get; set;}
        int Count {get;}

        void Clear();
        IEnumerable Keys {get;}
        IEnumerable Values {get;}
    }

    /// <summary>
    /// Every member is a getter or a query, so COM clients cannot change the element through this
    /// interface.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ILayerElement
    {
        Easymap.AddIn.Mapping.MapLayer MapLayer {get;}
        string Key {get;}
        string Name {get;}
        bool Visible {get;}
        bool Deleted {get;}
        Easymap.AddIn.Common.Graphics.PointF RepresentativePoint {get;}
        Easymap.AddIn.Common.Graphics.RectangleF BoundingBox {get;}
        /// <summary>
        /// GetDistanceToBorder takes a Common.Graphics point and returns a double, a wider type
        /// than the float coordinates used elsewhere in these interfaces.
        /// </summary>
        double GetDistanceToBorder(Easymap.AddIn.Common.Graphics.PointF pt);
        /// <summary>
        /// Color is typed as a Brush, not as a color value, so the client receives a fill object
        /// rather than a single color.
        /// </summary>
        Easymap.AddIn.Common.Graphics.Brush Color {get;}
    }

    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ILayerElementArray
    {
        [DispId( 0 )]
        Easymap.AddIn.Mapping.LayerElement this[int index] {get;}
        int Count {get;}
    }

    /// <summary>
    /// Elements can be looked up by key, by geographic position or by shape. The position queries
    /// take WGS84 latitude first and longitude second as floats, which limits precision: near
    /// latitude 48 a float steps in units of 2^-18 degree, about 3.8e-6 degree or roughly 0.4 m
    /// north-south.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ILayerElementCollection
    {
        [DispId( 0 )]
        Easymap.AddIn.Mapping.LayerElement this[int index] {get;}

        Easymap.AddIn.Mapping.MapLayer LayerComponent {get;}

        /// <summary>
        /// GetByKey takes an object key, so a COM variant of any type is passed through, while
        /// GetByKeyArray and GetBoundingBox take string keys instead.
        /// </summary>
        Easymap.AddIn.Mapping.LayerElement GetByKey(object key);
        int Count {get;}

        Easymap.AddIn.Mapping.LayerElement GetByLocation(float wgs84Lat, float wgs84Lon);

        /// <summary>
        /// Both array methods take their keys as a SAFEARRAY of strings passed by reference. The
        /// callee therefore receives the caller's array variable and is able to replace it.
        /// </summary>
        Easymap.AddIn.Mapping.LayerElement[] GetByKeyArray([MarshalAs(UnmanagedType.SafeArray)] ref string[] keys);

        Easymap.AddIn.Common.Graphics.RectangleF GetBoundingBox([MarshalAs(UnmanagedType.SafeArray)] ref string[] keys);

        /// <summary>
        /// GetByRadius measures its radius in meters around a latitude/longitude centre, while
        /// GetByRect and GetByPolygon take Common.Graphics shapes. All three take a HitTestMode and
        /// return a LayerElementArray rather than a plain array.
        /// </summary>
        Easymap.AddIn.Mapping.LayerElementArray GetByRadius(float wgs84Lat, float wgs84Lon, float radiusInMeters, Easymap.AddIn.Common.HitTestMode hitTestMode);

        Easymap.AddIn.Mapping.LayerElementArray GetByRect(Easymap.AddIn.Common.Graphics.RectangleF rect, Easymap.AddIn.Common.HitTestMode hitTestMode);

        Easymap.AddIn.Mapping.LayerElementArray GetByPolygon(Easymap.AddIn.Common.Graphics.PointArray points, Easymap.AddIn.Common.HitTestMode hitTestMode);

        /// <summary>
        /// GetByLocation returns one element for a latitude/longitude pair, while this method
        /// returns a LayerElementArray for the same pair of inputs.
        /// </summary>
        Easymap.AddIn.Mapping.LayerElementArray GetElementsByLocation(float wgs84Lat, float wgs84Lon);
    }

    /// <summary>
    /// Has the shared component block again, ending with a read-only LayerElement property of the
    /// Mapping type.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ILayerElementComponent
    {
        string Name {get; set;}
        string Caption {get; set;}
        Easymap.AddIn.Common.LTComponentCollection Items {get;}
        bool Deleted {get;}
        bool AllowCopy {get;}
        Easymap.AddIn.Common.Graphics.Pen Border {get;}
        bool CanDrag {get;}
        bool CanFocus {get;}
        bool CanInsertInto(Easymap.AddIn.Common.WindowlessComponent container);
        bool CanSelect {get;}
        Document Document {get;}
        bool EffectiveVisible {get;}
        Easymap.AddIn.Common.Graphics.Brush Fill {get;}
        void Focus();
        bool HasFocus {get;}
        bool HideSelection {get;}
        bool Highlighted {get; set;}
        bool HitsOutsideLocation {get;}
        void Invalidate();
        bool IsBorderVisible {get;}
        bool IsShadowVisible {get;}
        bool KeepAspectRatio {get;}
        Easymap.AddIn.Common.Graphics.Location GetLocation();
        void SetLocation(Easymap.AddIn.Common.Graphics.Location location);
        Easymap.AddIn.Common.Graphics.Measurement Measurement {get;}
        bool Moveable {get;}
        Easymap.AddIn.Common.MoveMode MoveMode {get;}
        Easymap.AddIn.Common.WindowlessComponent Parent {get;}
        string Path {get;}
        Easymap.AddIn.Common.WindowlessComponent Root {get;}
        Easymap.AddIn.Common.Graphics.Location GetRootLocation();
        void SetRootLocation(Easymap.AddIn.Common.Graphics.Location location);
        bool Select(bool multiselect);
        bool Selected {get; set;}
        Easymap.AddIn.Common.Graphics.Location SensitiveLocation {get;}
        Easymap.AddIn.Common.Graphics.Pen Shadow {get;}
        Sheet Sheet {get;}
        bool Sizable {get;}
        Easymap.AddIn.Common.Graphics.Transform Transform {get;}
        bool UnSelect();
        Easymap.AddIn.Common.Graphics.Location UsableArea {get;}
        Easymap.AddIn.Common.Graphics.Location GetViewport();
        void SetViewport(Easymap.AddIn.Common.Graphics.Location location);
        bool Visible {get; set;}
        bool HitTest(Easymap.AddIn.Common.Graphics.PointF location, Easymap.AddIn.Common.HitTestAccuracy accuracy);
        Easymap.AddIn.Common.WindowlessComponentArray GetChildsAt(Easymap.AddIn.Common.Graphics.PointF location, Easymap.AddIn.Common.HitTestAccuracy accuracy);
        Easymap.AddIn.Common.Graphics.RectangleF RectangleToScreen(Easymap.AddIn.Common.Graphics.RectangleF value);
        Easymap.AddIn.Common.Graphics.RectangleF RectangleToParent(Easymap.AddIn.Common.Graphics.RectangleF value);
        Easymap.AddIn.Common.Graphics.PointF PointToScreen(Easymap.AddIn.Common.Graphics.PointF value);
        Easymap.AddIn.Common.Graphics.PointF PointToParent(Easymap.AddIn.Common.Graphics.PointF value);
        Easymap.AddIn.Common.WindowlessComponent GetFirstChildAt(Easymap.AddIn.Common.Graphics.PointF location, Easymap.AddIn.Common.HitTestAccuracy accuracy);
        bool CanSelectChilds {get;}
        Easymap.AddIn.Common.Graphics.RectangleF Bounds {get; set;}
        void SetBounds(float left, float top, float width, float height);
        Easymap.AddIn.Common.Graphics.RectangleF ClientBounds { get; set;}
        void SetClientBounds(float left, float top, float width, float height);
        Easymap.AddIn.Common.WindowlessComponentArray GetAllElementsAtLocation(Easymap.AddIn.Common.Graphics.PointF pt);
        Easymap.AddIn.Common.ScaleSettings ScaleSettings {get;}
        string ExclusiveVisibilityGroup {get; set;}
        string UniformVisibilityGroup {get; set;}
        Easymap.AddIn.Mapping.LayerElement LayerElement {get;}
    }

    /// <summary>
    /// Name, Caption and Category are read-only, so only the scale range settings can be changed.
    /// ScaleRangeMin and ScaleRangeMax are separate int setters, so changing both bounds takes two
    /// calls.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ILayerStyle
    {
        string Name {get;}
        string Caption {get;}
        Easymap.AddIn.Mapping.LayerStyleCategory Category { get;}
        bool ScaleRangeEnabled {get; set;}
        int ScaleRangeMin {get; set;}
        int ScaleRangeMax {get; set;}
    }

    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ILayerStyleCollection
    {
        [DispId( 0 )]
        Easymap.AddIn.Mapping.LayerStyle this[int index] {get;}
        int Count {get;}
    }

    /// <summary>
    /// Has the shared component block followed by header and text styling members. HeaderColor uses
    /// System.Drawing.Color while the fonts use the add-in's cFont type, which is why
    /// System.Drawing is imported alongside the Common.Graphics names.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ILegend
    {
        string Name {get; set;}
        string Caption {get; set;}
        Easymap.AddIn.Common.LTComponentCollection Items {get;}
        bool Deleted {get;}
        bool AllowCopy {get;}
        Easymap.AddIn.Common.Graphics.Pen Border {get;}
        bool CanDrag {get;}
        bool CanFocus {get;}
        bool CanInsertInto(Easymap.AddIn.Common.WindowlessComponent container);
        bool CanSelect {get;}
        Document Document {get;}
        bool EffectiveVisible {get;}
        Easymap.AddIn.Common.Graphics.Brush Fill {get;}

        void Focus();

        bool HasFocus {get;}

        bool HideSelection {get;}
        bool Highlighted {get; set;}
        bool HitsOutsideLocation {get;}

        void Invalidate();
        bool IsBorderVisible {get;}
        bool IsShadowVisible {get;}
        bool KeepAspectRatio {get;}

        Easymap.AddIn.Common.Graphics.Location GetLocation();

        void SetLocation(Easymap.AddIn.Common.Graphics.Location location);

        Easymap.AddIn.Common.Graphics.Measurement Measurement {get;}
        bool Moveable {get;}

        Easymap.AddIn.Common.MoveMode MoveMode {get;}
        Easymap.AddIn.Common.WindowlessComponent Parent {get;}

        string Path {get;}
        Easymap.AddIn.Common.WindowlessComponent Root {get;}

        Easymap.AddIn.Common.Graphics.Location GetRootLocation();

        void SetRootLocation(Easymap.AddIn.Common.Graphics.Location location);

        bool Select(bool multiselect);
        bool Selected {get; set;}

        Easymap.AddIn.Common.Graphics.Location SensitiveLocation {get;}

        Easymap.AddIn.Common.Graphics.Pen Shadow {get;}
        Sheet Sheet {get;}

        bool Sizable {get;}
        Easymap.AddIn.Common.Graphics.Transform Transform {get;}

        bool UnSelect();

        Easymap.AddIn.Common.Graphics.Location UsableArea {get;}

        Easymap.AddIn.Common.Graphics.Location GetViewport();

        void SetViewport(Easymap.AddIn.Common.Graphics.Location location);
        bool Visible {get; set;}

        bool HitTest(Easymap.AddIn.Common.Graphics.PointF location, Easymap.AddIn.Common.HitTestAccuracy accuracy);

        Easymap.AddIn.Common.WindowlessComponentArray GetChildsAt(Easymap.AddIn.Common.Graphics.PointF location, Easymap.AddIn.Common.HitTestAccuracy accuracy);

        Easymap.AddIn.Common.Graphics.RectangleF RectangleToScreen(Easymap.AddIn.Common.Graphics.RectangleF value);

        Easymap.AddIn.Common.Graphics.RectangleF RectangleToParent(Easymap.AddIn.Common.Graphics.RectangleF value);

        Easymap.AddIn.Common.Graphics.PointF PointToScreen(Easymap.AddIn.Common.Graphics.PointF value);

        Easymap.AddIn.Common.Graphics.PointF PointToParent(Easymap.AddIn.Common.Graphics.PointF value);

        Easymap.AddIn.Common.WindowlessComponent GetFirstChildAt(Easymap.AddIn.Common.Graphics.PointF location, Easymap.AddIn.Common.HitTestAccuracy accuracy);
        bool CanSelectChilds {get;}
        Easymap.AddIn.Common.Graphics.RectangleF Bounds {get; set;}

        void SetBounds(float left, float top, float width, float height);
        Easymap.AddIn.Common.Graphics.RectangleF ClientBounds {get; set;}

        void SetClientBounds(float left, float top, float width, float height);

        Easymap.AddIn.Common.WindowlessComponentArray GetAllElementsAtLocation(Easymap.AddIn.Common.Graphics.PointF pt);

        Easymap.AddIn.Common.ScaleSettings ScaleSettings {get;}
        string ExclusiveVisibilityGroup {get; set;}
        string UniformVisibilityGroup {get; set;}
        string HeaderText {get; set;}
        Easymap.AddIn.Common.Graphics.cFont HeaderFont { get; set;}
        Color HeaderColor {get; set;}
        /// <summary>
        /// LineSpacing is a float with no range given by the interface, so zero or negative values
        /// reach the implementer unchanged.
        /// </summary>
        float LineSpacing {get; set;}
        Easymap.AddIn.Common.Graphics.cFont Font {get; set;}
        /// <summary>
        /// Unlike IInsetMap's settable Map-typed Master, this Master is read-only and typed as the
        /// general windowless component.
        /// </summary>
        Easymap.AddIn.Common.WindowlessComponent Master {get;}
    }
}
