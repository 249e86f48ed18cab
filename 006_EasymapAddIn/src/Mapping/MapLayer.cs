using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Easymap.AddIn.COM;
using Easymap.AddIn.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Drawing.Winforms;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.WindowlessComponents.Special.Predefined;
using LtDrawing = BriveVik.Drawing;
using PointF = Easymap.AddIn.Common.Graphics.PointF;
using RectangleF = Easymap.AddIn.Common.Graphics.RectangleF;
using PointArray = Easymap.AddIn.Common.Graphics.PointArray;
using WindowlessComponent = Easymap.AddIn.Common.WindowlessComponent;

namespace Easymap.AddIn.Mapping
{
  /// <summary>
  /// A layer of a map (a geographic layer); its elements are reached through LayerElements.
  /// </summary>
  [ComVisible(true)]
  [ClassInterface(ClassInterfaceType.None)]
  [ComDefaultInterface(typeof(IMapLayer))]
  [ComSourceInterfaces(typeof(WindowlessComponentEvents), typeof(LTComponentEvents))]
  public class MapLayer : WindowlessComponent, IMapLayer {
    internal MapLayer() { }

    internal GeographicLayer GeographicLayer {
      get { return (GeographicLayer)Component; }
    }

    private LayerElementCollection _LayerElements;
    public LayerElementCollection LayerElements {
      get {
        if (_LayerElements == null) {
          _LayerElements = new LayerElementCollection(this);
        }
        return _LayerElements;
      }
    }

    /// <summary>
    /// The component that shows the element with this key; it is generated when needed.
    /// </summary>
    public LayerElementComponent GetComponentByKey(object key) {
      return (LayerElementComponent)Creator.Current.CreateWrapper(GeographicLayer.GetChild(key), WrapperContext, false);
    }

    public Map MapComponent {
      get { return (Map)Creator.Current.CreateWrapper(GeographicLayer.GeographicArea, WrapperContext, false); }
    }

    /// <summary>
    /// Drops the generated element components; they are created again when shown.
    /// </summary>
    public void Reset() {
      GeographicLayer.ResetList();
    }

    public void ResetLocations() {
      GeographicLayer.RecheckLocation();
    }

    public void SetClip(ClipOperation op, ref string[] keys) {
      MapComponent.SetClip(op, this, ref keys, false);
    }

    public void RemoveClip() {
      MapComponent.SetClip(ClipOperation.Remove, null, null, false);
    }

    public bool HasClip() {
      return GeographicLayer.IsMasked;
    }

    /// <summary>
    /// Replaces the selection by the components of the elements with these keys; unknown keys
    /// are skipped.
    /// </summary>
    public void SelectElements(ref string[] keys) {
      if (keys == null) throw new ArgumentNullException("keys");
      bool multiselect = false;
      foreach (var key in keys) {
        var child = GeographicLayer.GetChild(key);
        if (child == null) continue;
        if (child.Select(multiselect)) multiselect = true;
      }
    }

    /// <summary>
    /// The data of the layer's elements as a data source.
    /// </summary>
    public Data.DataSource GetResultDataSource() {
      var ds = BriveVik.Data.Common.DataSourceBase.GetDataSourceFromObject(GeographicLayer.GetList());
      return (Data.DataSource)Creator.Current.CreateWrapper(ds, Document, false);
    }

    /// <summary>
    /// The map file the layer comes from, as shown to the user.
    /// </summary>
    public string Filename {
      get {
        var physicalLayer = GeographicLayer.LogicalLayer == null ? null : GeographicLayer.LogicalLayer.PhysicalLayer;
        if (physicalLayer == null || physicalLayer.PhysicalMap == null) return null;
        return ConnectionStringHelper.GetDisplayFileName(physicalLayer.PhysicalMap.ConnectionString);
      }
    }

    public LayerStyleCollection Styles {
      get { return new LayerStyleCollection(this); }
    }

    public ElementInfoCollection ElementInfos {
      get {
        var provider = Component as BriveVik.WindowlessComponents.Special.Predefined.ElementInfo.IElementInfoProvider;
        return provider == null ? null : new ElementInfoCollection(provider);
      }
    }

    /// <summary>
    /// Bounds of all elements, in the layer's coordinates.
    /// </summary>
    public RectangleF ElementBounds {
      get { return GeographicLayer.Bounds.ToGDI(); }
    }

    WindowlessComponentArray IMapLayer.GetChildsAt(PointF location, HitTestAccuracy accuracy) => base.GetChildsAt(location, accuracy);
  }

  /// <summary>
  /// One element (area, point...) of a layer; it lives on without a component showing it.
  /// </summary>
  [ComVisible(true)]
  [ClassInterface(ClassInterfaceType.None)]
  [ComDefaultInterface(typeof(COM.ILayerElement))]
  public class LayerElement : Wrapper, COM.ILayerElement {
    internal LayerElement() { }

    internal BriveVik.Maps.Providers.ILayerElement Element {
      get { Verify(); return (BriveVik.Maps.Providers.ILayerElement)Object; }
    }

    /// <summary>
    /// Elements are created by the layer's element collection, which passes the layer as context.
    /// </summary>
    public MapLayer MapLayer {
      get { return WrapperContext as MapLayer; }
    }

    public string Key {
      get { return Element.Key == null ? null : Element.Key.ToString(); }
    }

    public string Name {
      get {
        var c = Element as BriveVik.Common.ComponentModel.ILTComponent;
        return c != null ? c.Name : Key;
      }
    }

    public bool Visible {
      get { return Element.PartiallyVisible; }
    }

    public bool Deleted {
      get { return Element.Deleted; }
    }

    public PointF RepresentativePoint {
      get { return Element.RepresentativePoint.ToGDI(); }
    }

    public RectangleF BoundingBox {
      get { return Element.ParentPlacement.ToGDI(); }
    }

    /// <summary>
    /// Distance from the point (layer coordinates) to the element's border; elements without a
    /// shape measure to their representative point.
    /// </summary>
    public double GetDistanceToBorder(PointF pt) {
      var p = ((System.Drawing.PointF)pt).FromGDI();
      var shape = Element.Shape;
      if (shape != null) return shape.GetDistanceToBorder(p);
      var r = Element.RepresentativePoint;
      return Math.Sqrt((p.X - r.X) * (p.X - r.X) + (p.Y - r.Y) * (p.Y - r.Y));
    }

    /// <summary>
    /// The fill of the component that shows the element, null while the layer is unknown.
    /// </summary>
    public Common.Graphics.Brush Color {
      get {
        if (MapLayer == null) return null;
        var component = MapLayer.GetComponentByKey(Element.Key);
        return component == null ? null : component.Fill;
      }
    }
  }

  [ComVisible(true)]
  [ClassInterface(ClassInterfaceType.None)]
  [ComDefaultInterface(typeof(ILayerElementArray))]
  public class LayerElementArray : FreeBaseObject, ILayerElementArray, IEnumerable<LayerElement> {
    private readonly LayerElement[] _Values;

    internal LayerElementArray(IEnumerable<LayerElement> values) {
      _Values = values == null ? new LayerElement[0] : values.ToArray();
    }

    public LayerElement this[int index] {
      get { return _Values[index]; }
    }

    public int Count {
      get { return _Values.Length; }
    }

    public IEnumerator<LayerElement> GetEnumerator() {
      return ((IEnumerable<LayerElement>)_Values).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return GetEnumerator();
    }
  }

  /// <summary>
  /// The elements of a layer. Positions given as WGS84 latitude and longitude are projected into
  /// the map's coordinates, in which the layer's elements lie.
  /// </summary>
  [ComVisible(true)]
  [ClassInterface(ClassInterfaceType.None)]
  [ComDefaultInterface(typeof(ILayerElementCollection))]
  public class LayerElementCollection : BaseObject, ILayerElementCollection, IEnumerable<LayerElement> {
    private readonly MapLayer _Layer;

    internal LayerElementCollection(MapLayer layer) {
      _Layer = layer;
    }

    public MapLayer LayerComponent {
      get { return _Layer; }
    }

    private ILayerElements Elements {
      get { return _Layer.GeographicLayer.LogicalLayer.Elements; }
    }

    private LayerElement Wrap(BriveVik.Maps.Providers.ILayerElement element) {
      return (LayerElement)Creator.Current.CreateWrapper(element, _Layer);
    }

    private IEnumerable<BriveVik.Maps.Providers.ILayerElement> All {
      get { return Elements.Cast<BriveVik.Maps.Providers.ILayerElement>().Where(e => e != null && !e.Deleted); }
    }

    public LayerElement this[int index] {
      get { return Wrap(Elements[(uint)index]); }
    }

    public int Count {
      get { return (int)Elements.Count; }
    }

    public LayerElement GetByKey(object key) {
      return Wrap(Elements[key]);
    }

    public LayerElement[] GetByKeyArray(ref string[] keys) {
      if (keys == null) throw new ArgumentNullException("keys");
      return keys.Select(k => GetByKey(k)).ToArray();
    }

    public RectangleF GetBoundingBox(ref string[] keys) {
      return GetBoundingBox((IEnumerable<object>)keys);
    }

    /// <summary>
    /// Union of the bounding boxes of the elements with these keys; empty when none is found.
    /// </summary>
    public RectangleF GetBoundingBox(IEnumerable<object> keys) {
      if (keys == null) throw new ArgumentNullException("keys");
      var result = System.Drawing.RectangleF.Empty;
      foreach (var key in keys) {
        var element = Elements[key];
        if (element == null) continue;
        var box = element.ParentPlacement.ToGDI();
        result = result.IsEmpty ? box : System.Drawing.RectangleF.Union(result, box);
      }
      return result;
    }

    private LtDrawing.PointF Project(float wgs84Lat, float wgs84Lon) {
      var projection = _Layer.GeographicLayer.GeographicArea.ProjectionObject;
      return projection.Transform(new LtDrawing.PointF(wgs84Lon, wgs84Lat));
    }

    private static bool Hits(BriveVik.Maps.Providers.ILayerElement element, LtDrawing.PointF pt) {
      var shape = element.Shape;
      if (shape != null) return shape.Contains(pt);
      return element.ParentPlacement.Contains(pt);
    }

    public LayerElement GetByLocation(float wgs84Lat, float wgs84Lon) {
      var pt = Project(wgs84Lat, wgs84Lon);
      return Wrap(All.FirstOrDefault(e => Hits(e, pt)));
    }

    public LayerElementArray GetElementsByLocation(float wgs84Lat, float wgs84Lon) {
      var pt = Project(wgs84Lat, wgs84Lon);
      return new LayerElementArray(All.Where(e => Hits(e, pt)).Select(Wrap));
    }

    /// <summary>
    /// Contains takes the elements whose bounding box lies in the circle, otherwise those whose
    /// border comes within the radius or that hold the centre. The radius is in the map's units
    /// (metres for metric projections).
    /// </summary>
    public LayerElementArray GetByRadius(float wgs84Lat, float wgs84Lon, float radiusInMeters, HitTestMode hitTestMode) {
      var c = Project(wgs84Lat, wgs84Lon);
      Func<LtDrawing.PointF, double> dist = p => Math.Sqrt((p.X - c.X) * (p.X - c.X) + (p.Y - c.Y) * (p.Y - c.Y));
      IEnumerable<BriveVik.Maps.Providers.ILayerElement> found;
      if (hitTestMode == HitTestMode.Contains) {
        found = All.Where(e => {
          var b = e.ParentPlacement;
          return dist(new LtDrawing.PointF(b.Left, b.Top)) <= radiusInMeters && dist(new LtDrawing.PointF(b.Right, b.Top)) <= radiusInMeters
            && dist(new LtDrawing.PointF(b.Left, b.Bottom)) <= radiusInMeters && dist(new LtDrawing.PointF(b.Right, b.Bottom)) <= radiusInMeters;
        });
      } else {
        found = All.Where(e => {
          if (Hits(e, c)) return true;
          var shape = e.Shape;
          return shape != null ? shape.GetDistanceToBorder(c) <= radiusInMeters : dist(e.RepresentativePoint) <= radiusInMeters;
        });
      }
      return new LayerElementArray(found.Select(Wrap));
    }

    /// <summary>
    /// The rectangle is in the map's coordinates.
    /// </summary>
    public LayerElementArray GetByRect(RectangleF rect, HitTestMode hitTestMode) {
      var r = ((System.Drawing.RectangleF)rect).FromGDI();
      IEnumerable<BriveVik.Maps.Providers.ILayerElement> found = hitTestMode == HitTestMode.Contains
        ? All.Where(e => r.Contains(e.ParentPlacement))
        : All.Where(e => r.IntersectsWith(e.ParentPlacement));
      return new LayerElementArray(found.Select(Wrap));
    }

    /// <summary>
    /// The polygon is in the map's coordinates. Contains (and Default) takes the elements whose
    /// representative point lies in it, Touches also those whose bounding box meets it.
    /// </summary>
    public LayerElementArray GetByPolygon(PointArray points, HitTestMode hitTestMode) {
      if (points == null) throw new ArgumentNullException("points");
      var poly = new BriveVik.Geometry.PolyPolygonF(((System.Drawing.PointF[])points).Select(p => p.FromGDI()).ToArray());
      var bounds = poly.BoundingBox;
      IEnumerable<BriveVik.Maps.Providers.ILayerElement> found = hitTestMode == HitTestMode.Touches
        ? All.Where(e => poly.Contains(e.RepresentativePoint) || bounds.IntersectsWith(e.ParentPlacement))
        : All.Where(e => poly.Contains(e.RepresentativePoint));
      return new LayerElementArray(found.Select(Wrap));
    }

    public IEnumerator<LayerElement> GetEnumerator() {
      foreach (var element in All) {
        yield return Wrap(element);
      }
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return GetEnumerator();
    }
  }

  /// <summary>
  /// The component that shows one layer element in the map.
  /// </summary>
  [ComVisible(true)]
  [ClassInterface(ClassInterfaceType.None)]
  [ComDefaultInterface(typeof(ILayerElementComponent))]
  [ComSourceInterfaces(typeof(WindowlessComponentEvents), typeof(LTComponentEvents))]
  public class LayerElementComponent : WindowlessComponent, ILayerElementComponent {
    internal LayerElementComponent() { }

    internal MapObjectWrapper MapObjectWrapper {
      get { return (MapObjectWrapper)Component; }
    }

    public LayerElement LayerElement {
      get {
        var layer = Creator.Current.CreateWrapper(MapObjectWrapper.Parent, WrapperContext, false) as MapLayer;
        return (LayerElement)Creator.Current.CreateWrapper(MapObjectWrapper.Element, layer);
      }
    }

    WindowlessComponentArray ILayerElementComponent.GetChildsAt(PointF location, HitTestAccuracy accuracy) => base.GetChildsAt(location, accuracy);
  }

  /// <summary>
  /// One scale-dependent style (texts, symbols, lines) of a layer.
  /// </summary>
  [ComVisible(true)]
  [ClassInterface(ClassInterfaceType.None)]
  [ComDefaultInterface(typeof(ILayerStyle))]
  public class LayerStyle : BaseObject, ILayerStyle {
    private readonly WindowlessComponent _Parent;
    private readonly IScaleDependentStyleDescription _Description;

    internal LayerStyle(WindowlessComponent parent, IScaleDependentStyleDescription description) {
      _Parent = parent;
      _Description = description;
    }

    private IScaleDependentStyleDescription Description {
      get {
        if (_Parent == null || _Parent.Disposed) throw new ObjectDisposedException(_Parent == null ? "" : _Parent.Caption);
        return _Description;
      }
    }

    public string Name {
      get { return Description.Name; }
    }

    public string Caption {
      get { return Description.Caption; }
    }

    public LayerStyleCategory Category {
      get { return (LayerStyleCategory)(int)Description.Category; }
    }

    /// <summary>
    /// The style's visibility switch; a style that cannot be switched off always reads true.
    /// </summary>
    public bool ScaleRangeEnabled {
      get { return !Description.VisibilitySupported || Description.Visible; }
      set {
        if (!Description.VisibilitySupported) throw new NotSupportedException();
        Description.Visible = value;
      }
    }

    public int ScaleRangeMin {
      get { return Description.ScaleDenominatorMin; }
      set { Description.ScaleDenominatorMin = value; }
    }

    public int ScaleRangeMax {
      get { return Description.ScaleDenominatorMax; }
      set { Description.ScaleDenominatorMax = value; }
    }
  }
}
