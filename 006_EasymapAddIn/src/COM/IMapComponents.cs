/*
 * Exposes map-document elements to late-bound COM clients: a map, a map layer, a line and a north
 * arrow, plus map and layer collections and settings for image export, number formatting and
 * office export. The four element interfaces repeat the same long block of general component
 * members, covering naming, selection, focus, location, viewport, bounds, hit testing and
 * coordinate conversion. After a blank line, each one adds its own type-specific members. A map
 * reaches its layers through Layers, and a layer points back to its map through MapComponent.
 * Clipping, zooming and selection identify layer elements with string keys, which are passed as
 * SAFEARRAYs by reference.
 */
#pragma warning disable 1573, 1591

namespace Easymap.AddIn.COM
{
    using System.Collections;
    using System.Runtime.InteropServices;

	using Easymap.AddIn.Common;
	using Easymap.AddIn.Common.Graphics;
	using System.Collections.Generic;
	using Easymap.AddIn.Mapping;

	/// <summary>
	/// The interface has no base interface, so the shared component members are declared again here
	/// and in each element interface below.
	/// </summary>
	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IMap
	{
		string Name { get; set; }
		string Caption { get; set;  }
		Easymap.AddIn.Common.LTComponentCollection Items { get; }
		bool Deleted { get; }
		bool AllowCopy { get; }
		Easymap.AddIn.Common.Graphics.Pen Border { get; }
		bool CanDrag { get; }
		bool CanFocus { get; }
		/// <summary>
		/// Takes a possible container component and answers with a bool, so a client can check
		/// first whether the component can go into that container.
		/// </summary>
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
		/// <summary>
		/// Location is read and written through a Get and Set method pair rather than a property.
		/// Root location and viewport use the same Get and Set pattern.
		/// </summary>
		Easymap.AddIn.Common.Graphics.Location GetLocation();
		void SetLocation(Easymap.AddIn.Common.Graphics.Location location);
		Measurement Measurement { get; }
		bool Moveable { get; }
		Easymap.AddIn.Common.MoveMode MoveMode { get; }
		WindowlessComponent Parent { get; }
		string Path { get; }
		WindowlessComponent Root { get; }
		/// <summary>
		/// GetRootLocation and SetRootLocation form a second location pair next to GetLocation and
		/// SetLocation.
		/// </summary>
		Easymap.AddIn.Common.Graphics.Location GetRootLocation();
		void SetRootLocation(Easymap.AddIn.Common.Graphics.Location location);
		bool Select(bool multiselect);
		bool Selected { get; set; }
		Easymap.AddIn.Common.Graphics.Location SensitiveLocation { get; }
		Pen Shadow { get; }
		Sheet Sheet { get; }
		bool Sizable { get; }
		Easymap.AddIn.Common.Graphics.Transform Transform { get; }
		bool UnSelect();
		Easymap.AddIn.Common.Graphics.Location UsableArea { get; }
		Easymap.AddIn.Common.Graphics.Location GetViewport();
		void SetViewport(Location location);
		bool Visible { get; set; }
		/// <summary>
		/// Hit testing takes a point and an accuracy value. GetChildsAt, GetFirstChildAt and
		/// GetAllElementsAtLocation also search by point.
		/// </summary>
		bool HitTest(PointF location, HitTestAccuracy accuracy);
		Easymap.AddIn.Common.WindowlessComponentArray GetChildsAt(PointF location, HitTestAccuracy accuracy);
		/// <summary>
		/// Converts rectangles and points into screen or parent coordinates, one member for each
		/// pair of target and value type.
		/// </summary>
		RectangleF RectangleToScreen(RectangleF value);
		RectangleF RectangleToParent(RectangleF value);
		PointF PointToScreen(PointF value);
		PointF PointToParent(PointF value);
		WindowlessComponent GetFirstChildAt(PointF location, HitTestAccuracy accuracy);
		bool CanSelectChilds { get; }
		/// <summary>
		/// Bounds and ClientBounds are settable as RectangleF values. SetBounds and SetClientBounds
		/// set them from four plain floats instead.
		/// </summary>
		RectangleF Bounds { get; set; }
		void SetBounds(float left, float top, float width, float height);
		RectangleF ClientBounds { get; set; }
		void SetClientBounds(float left, float top, float width, float height);
		Easymap.AddIn.Common.WindowlessComponentArray GetAllElementsAtLocation(PointF pt);
		Easymap.AddIn.Common.ScaleSettings ScaleSettings { get; }
		/// <summary>
		/// Both visibility groups are plain strings that any client can read and write.
		/// </summary>
		string ExclusiveVisibilityGroup { get; set; }
		string UniformVisibilityGroup { get; set; }

		/// <summary>
		/// This is where the members that belong only to a map begin.
		/// </summary>
		MapLayerCollection Layers { get; }
		Projection ProjectionWGS84 { get; }
		/// <summary>
		/// The SAFEARRAY marshalling sends the keys as a COM string array. With ref, the array is
		/// passed by reference in both directions. The keys go together with referenceLayer, and
		/// zoomTo is a flag passed along with them.
		/// </summary>
		void SetClip(ClipOperation op, MapLayer referenceLayer, [MarshalAs(UnmanagedType.SafeArray)] ref string[] keys, bool zoomTo);
		/// <summary>
		/// RemoveClip takes the same zoomTo flag as SetClip, and HasClip lets a client test whether
		/// a clip exists.
		/// </summary>
		void RemoveClip(bool zoomTo);
		/// <summary>
		/// The map can be zoomed to a rectangle, to the current selection, or to layer elements
		/// named by key.
		/// </summary>
		void ZoomToRectangle(RectangleF rect);
		void ZoomToSelection();
		/// <summary>
		/// Elements are identified the same way as in SetClip: a reference layer plus a string key
		/// array marshalled as a SAFEARRAY by reference.
		/// </summary>
		void ZoomToLayerElements(MapLayer referenceLayer, [MarshalAs(UnmanagedType.SafeArray)] ref string[] keys);
		bool HasClip();
	}

	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IMapLayer
	{
		string Name { get; set; }
		string Caption { get; set; }
		Easymap.AddIn.Common.LTComponentCollection Items { get; }
		bool Deleted { get; }
		bool AllowCopy { get; }
		Easymap.AddIn.Common.Graphics.Pen Border { get; }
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
		Easymap.AddIn.Common.MoveMode MoveMode { get; }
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
		Easymap.AddIn.Common.WindowlessComponentArray GetChildsAt(PointF location, HitTestAccuracy accuracy);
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
		Easymap.AddIn.Common.WindowlessComponentArray GetAllElementsAtLocation(PointF pt);
		Easymap.AddIn.Common.ScaleSettings ScaleSettings { get; }
		string ExclusiveVisibilityGroup { get; set; }
		string UniformVisibilityGroup { get; set; }

		/// <summary>
		/// This is where the members that belong only to a layer begin.
		/// </summary>
		LayerElementCollection LayerElements { get; }
		/// <summary>
		/// The key is typed object, so a dispatch client can pass a variant of any type.
		/// </summary>
		LayerElementComponent GetComponentByKey(object key);
		/// <summary>
		/// MapComponent is the way back from a layer to its map.
		/// </summary>
		Map MapComponent { get; }
		/// <summary>
		/// Reset and ResetLocations are separate calls with no arguments.
		/// </summary>
		void Reset();
		void ResetLocations();
		/// <summary>
		/// This layer-level overload takes only an operation and keys, with no reference layer and
		/// no zoom flag. Unlike the map's version, it carries no explicit SAFEARRAY attribute.
		/// </summary>
		void SetClip(ClipOperation op, ref string[] keys);
		void RemoveClip();
		/// <summary>
		/// The keys are marshalled as a SAFEARRAY by reference, the same way as in the map's clip
		/// and zoom methods.
		/// </summary>
		void SelectElements([MarshalAs(UnmanagedType.SafeArray)] ref string[] keys);
		/// <summary>
		/// Returns a data source, typed with the add-in's Data namespace.
		/// </summary>
		Easymap.AddIn.Data.DataSource GetResultDataSource();
		string Filename { get; }
		LayerStyleCollection Styles { get; }
		bool HasClip();
		/// <summary>
		/// ElementInfos and ElementBounds are read-only views over the layer's elements.
		/// </summary>
		Easymap.AddIn.Common.ElementInfoCollection ElementInfos { get; }
		RectangleF ElementBounds { get; }
	}

	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ILine
	{
		string Name { get; set; }
		string Caption { get; set; }
		Easymap.AddIn.Common.LTComponentCollection Items { get; }
		bool Deleted { get; }
		bool AllowCopy { get; }
		Easymap.AddIn.Common.Graphics.Pen Border { get; }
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
		Easymap.AddIn.Common.Graphics.Location GetLocation();
		void SetLocation(Easymap.AddIn.Common.Graphics.Location location);
		Measurement Measurement { get; }
		bool Moveable { get; }
		Easymap.AddIn.Common.MoveMode MoveMode { get; }
		WindowlessComponent Parent { get; }
		string Path { get; }
		WindowlessComponent Root { get; }
		Easymap.AddIn.Common.Graphics.Location GetRootLocation();
		void SetRootLocation(Easymap.AddIn.Common.Graphics.Location location);
		bool Select(bool multiselect);
		bool Selected { get; set; }
		Easymap.AddIn.Common.Graphics.Location SensitiveLocation { get; }
		Pen Shadow { get; }
		Sheet Sheet { get; }
		bool Sizable { get; }
		Easymap.AddIn.Common.Graphics.Transform Transform { get; }
		bool UnSelect();
		Easymap.AddIn.Common.Graphics.Location UsableArea { get; }
		Easymap.AddIn.Common.Graphics.Location GetViewport();
		void SetViewport(Location location);
		bool Visible { get; set; }
		bool HitTest(PointF location, HitTestAccuracy accuracy);
		Easymap.AddIn.Common.WindowlessComponentArray GetChildsAt(PointF location, HitTestAccuracy accuracy);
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
		Easymap.AddIn.Common.WindowlessComponentArray GetAllElementsAtLocation(PointF pt);
		Easymap.AddIn.Common.ScaleSettings ScaleSettings { get; }
		string ExclusiveVisibilityGroup { get; set; }
		string UniformVisibilityGroup { get; set; }

		/// <summary>
		/// Angle can only be read, while the end points and caps can be set.
		/// </summary>
		float Angle { get; }
		PointF StartPoint { get; set; }
		PointF EndPoint { get; set; }
		LineCap StartCap { get; set; }
		LineCap EndCap { get; set; }
	}

	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface INorthArrow
	{
		string Name { get; set; }
		string Caption { get; set; }
		Easymap.AddIn.Common.LTComponentCollection Items { get; }
		bool Deleted { get; }
		bool AllowCopy { get; }
		Easymap.AddIn.Common.Graphics.Pen Border { get; }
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
		Easymap.AddIn.Common.Graphics.Location GetLocation();
		void SetLocation(Easymap.AddIn.Common.Graphics.Location location);
		Measurement Measurement { get; }
		bool Moveable { get; }
		Easymap.AddIn.Common.MoveMode MoveMode { get; }
		WindowlessComponent Parent { get; }
		string Path { get; }
		WindowlessComponent Root { get; }
		Easymap.AddIn.Common.Graphics.Location GetRootLocation();
		void SetRootLocation(Easymap.AddIn.Common.Graphics.Location location);
		bool Select(bool multiselect);
		bool Selected { get; set; }
		Easymap.AddIn.Common.Graphics.Location SensitiveLocation { get; }
		Pen Shadow { get; }
		Sheet Sheet { get; }
		bool Sizable { get; }
		Easymap.AddIn.Common.Graphics.Transform Transform { get; }
		bool UnSelect();
		Easymap.AddIn.Common.Graphics.Location UsableArea { get; }
		Easymap.AddIn.Common.Graphics.Location GetViewport();
		void SetViewport(Location location);
		bool Visible { get; set; }
		bool HitTest(PointF location, HitTestAccuracy accuracy);
		Easymap.AddIn.Common.WindowlessComponentArray GetChildsAt(PointF location, HitTestAccuracy accuracy);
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
		Easymap.AddIn.Common.WindowlessComponentArray GetAllElementsAtLocation(PointF pt);
		Easymap.AddIn.Common.ScaleSettings ScaleSettings { get; }
		string ExclusiveVisibilityGroup { get; set; }
		string UniformVisibilityGroup { get; set; }

		/// <summary>
		/// This is the only member specific to a north arrow. Its style can be read and written.
		/// </summary>
		Easymap.AddIn.Elements.NorthArrowStyle Style { get; set; }
	}

	/// <summary>
	/// Holds the settings for exporting an image. The file name, size, resolution, anti-aliasing,
	/// export root and latitude/longitude bounds can be set, but ImageFormat is read-only.
	/// </summary>
	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IMapExtractImageFormatInfo {
		ILTComponent ExportRoot { get; set; }
		string Filename { get; set; }
		int ImageDPI { get; set; }
		Easymap.AddIn.Export.ImageFormat ImageFormat { get; }
		int ImageHeight { get; set; }
		/// <summary>
		/// The geographic bounds are carried in a RectangleF.
		/// </summary>
		Easymap.AddIn.Common.Graphics.RectangleF LatLngBounds { get; set; }
		bool AntiAlias { get; set; }
		int ImageWidth { get; set; }
	}

	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IMapCollection {
		/// <summary>
		/// Dispatch id 0 makes the indexer the default member, so a script can write maps(i).
		/// </summary>
		[DispId(0)]
		Map this[int index] { get; }
		/// <summary>
		/// The map collection offers lookup by caption only.
		/// </summary>
		Map FindByCaption(string caption);
		int Count { get; }
		void Refresh();
	}

	/// <summary>
	/// Inheriting IEnumerable lets COM interop expose a dispatch enumerator, so a script can loop
	/// over layers with For Each. The map collection above lacks this and is walked through Count
	/// and the indexer.
	/// </summary>
	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IMapLayerCollection : IEnumerable {
		/// <summary>
		/// The default member lets a script index layers directly, as in layers(i).
		/// </summary>
		[DispId(0)]
		MapLayer this[int index] { get; }
		MapLayer FindByCaption(string caption);
		MapLayer FindByName(string name);
		int Count { get; }
		void Refresh();
	}

	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface INumberDisplayFormat
	{
		/// <summary>
		/// FormatString and Alignment are read-only. Decimal places, the appendix and the thousands
		/// separator can be set.
		/// </summary>
		string FormatString { get; }
		Easymap.AddIn.Data.DisplayFormat.DisplayFormatAlignment Alignment { get; }
		/// <summary>
		/// Takes the value as object, so a dispatch client can pass a variant of any type for
		/// formatting.
		/// </summary>
		string ConvertToString(object value);
		int DecimalPlaces { get; set; }
		string Appendix { get; set; }
		bool ThousandsSeparator { get; set; }
	}

	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IOfficeExportInfo
	{
		/// <summary>
		/// Every member here can be both read and written, which lets a client fill in all the
		/// export settings before the export runs.
		/// </summary>
		string Filename { get; set; }
		Easymap.AddIn.Export.OfficeExportRoot ExportRoot { get; set; }
		Easymap.AddIn.Elements.ReportElement ReportElement { get; set; }
		bool ExportElements { get; set; }
	}
		
}
