/*
 * Exposes a sheet's map components to COM and dynamic callers as wrapper objects. MapCollection
 * takes a snapshot of the GeographicArea components in the sheet's map view and wraps each one in
 * a Map on access. Each Map lazily builds a MapLayerCollection, which takes a snapshot of that
 * area's geographic layers, leaving out analysis layers. Every clip method on Map ends in the
 * List<object> overload, which changes the area mask inside one undo container and can then zoom.
 * LayerStyleCollection keeps no list and reads the scale-dependent style descriptions from its
 * parent's component on every access.
 */
using IAnalysisLayer = BriveVik.Maps.Analysis.Layers.IAnalysisLayer;
using ILTComponent = BriveVik.Common.ComponentModel.ILTComponent;
using LTComponentCollection = Easymap.AddIn.Common.LTComponentCollection;
using IWindowlessComponent = Easymap.AddIn.COM.IWindowlessComponent;
using HitTestAccuracy = Easymap.AddIn.Common.HitTestAccuracy;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Easymap.AddIn.COM;
using Easymap.AddIn.Common;
using Easymap.AddIn.Common.Graphics;
using Drawing = System.Drawing;

using BriveVik.Common.ComponentModel;
using BriveVik.Drawing.Winforms;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung;
using BriveVik.Maps.Analysis.Layers;

namespace Easymap.AddIn.Mapping {
  [System.Runtime.InteropServices.ComVisible(true)]
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  [System.Runtime.InteropServices.ComDefaultInterface(typeof(ILayerStyleCollection))]
  public class LayerStyleCollection : BaseObject, ILayerStyleCollection, IEnumerable<LayerStyle> {
    /// <summary>
    /// Stores only the parent, so Count and the indexer always query the component's current style
    /// descriptions.
    /// </summary>
    internal LayerStyleCollection(Easymap.AddIn.Common.WindowlessComponent parent) {
      Parent = parent;
    }
    private Easymap.AddIn.Common.WindowlessComponent Parent { get; set; }
    private BriveVik.WindowlessComponents.WindowlessComponent Component {
      get {
        Verify();
        return Parent.Component;
      }
    }
    /// <summary>
    /// Throws ObjectDisposedException when the parent is null, disposed or has no component, so
    /// every read through Component fails early on a dead parent; the message is the caption, or
    /// empty when there is no parent.
    /// </summary>
    private void Verify() {
      if (Parent == null || Parent.Disposed || Parent.Component is null) {
        throw new ObjectDisposedException(Parent == null ? "" : Parent.Caption);
      }
    }

    public LayerStyle this[int index] {
      get {
        // A component without scale-dependent styles acts as an empty collection: the indexer
        // returns null and Count returns 0.
        var provider = Component as IHasScaleDependentStyles;
        if (provider == null) return null;
        var descriptions = provider.GetScaleDependentStyleDescriptions();
        // ElementAt throws ArgumentOutOfRangeException for an index outside the current
        // descriptions.
        var description = descriptions.ElementAt(index);
        // A new LayerStyle is built on every read, so reading the same index twice gives two
        // distinct objects.
        return new LayerStyle(Parent, description);
      }
    }
    public int Count {
      get {
        var provider = Component as IHasScaleDependentStyles;
        if (provider == null) return 0;
        return provider.GetScaleDependentStyleDescriptions().Count();
      }
    }
    public IEnumerator<LayerStyle> GetEnumerator() {
      // Count is read once before the loop, and each this[i] queries the descriptions again.
      for (int cnt = Count, i = 0; i < cnt; i++) {
        yield return this[i];
      }
      yield break;
    }
    IEnumerator IEnumerable.GetEnumerator() {
      return GetEnumerator();
    }
  }

  [System.Runtime.InteropServices.ComVisible(true)]
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  [System.Runtime.InteropServices.ComDefaultInterface(typeof(IMap))]
  [System.Runtime.InteropServices.ComSourceInterfaces(typeof(WindowlessComponentEvents), typeof(LTComponentEvents))]
  public class Map : Easymap.AddIn.Common.WindowlessComponent, IMap {
    internal Map() { }
    /// <summary>
    /// Represents the geographic area component with which the Map object
    /// maintains a link.
    /// </summary>
    internal GeographicArea GeographicArea {
      get {
        return (GeographicArea)Object;
      }
    }

    /// <summary>
    /// Created once; its layer snapshot is taken at construction and is updated only by Refresh or
    /// by enumerating it.
    /// </summary>
    private MapLayerCollection _Layers = null;
    /// <summary>
    /// Represents the collection of layers of the map.
    /// </summary>
    public MapLayerCollection Layers {
      get {
        if (_Layers == null) {
          _Layers = new MapLayerCollection(this);
        }
        return _Layers;
      }
    }

    /// <summary>
    /// Returns a projection object that can be used to project any projection into the projection used by the specified map.
    /// </summary>
    public Projection ProjectionWGS84 {
      get { return new Projection(GeographicArea.ProjectionObject); }
    }

    /// <summary>
    /// A null layer or null keys are accepted only for Remove; any other operation throws
    /// ArgumentNullException.
    /// </summary>
    public void SetClip(ClipOperation op, MapLayer referenceLayer, System.Collections.Generic.List<object> keys, bool zoomTo) {
      if (referenceLayer == null || keys == null) {
        if (op != ClipOperation.Remove) {
          throw new ArgumentNullException();
        }
      }
      // The mask change and the zoom form one undo container, and the finally block closes it even
      // on an exception or on the early return.
      Document.EMDocument.UndoManager.BeginContainer(nameof(SetClip));
      try {
        // The ClipOperation value is cast to MaskAlterOp by its numeric value; for Remove a null
        // reference layer is passed through as null.
        InseldarstellungHelper.LayerCollection.AlterMask(
          new BriveVik.WindowlessComponents.WindowlessComponent[] { GeographicArea }, (BriveVik.Maps.Providers.Masks.MaskAlterOp)op, referenceLayer?.GeographicLayer, keys);

        if (zoomTo) {
          // Zooms to the mask's bounding box only when the mask exists, is finite and has a
          // non-empty box; in every other case the view is reset.
          if (GeographicArea.Mask != null && !GeographicArea.Mask.IsInfinite) {
            var bb = GeographicArea.Mask.Mask.BoundingBox;
            if (!bb.IsEmpty) {
              GeographicArea.ZoomRect(GeographicArea.Mask.Mask.BoundingBox);
              return;
            }
          }
          GeographicArea.ResetView();
        }
      } finally {
        Document.EMDocument.UndoManager.EndContainer();
      }
    }
    public void SetClip(ClipOperation op, MapLayer referenceLayer, ref string[] keys, bool zoomTo) {
      // A null array stays null, so RemoveClip-style calls still reach the Remove path.
      var l = keys == null ? null : new System.Collections.Generic.List<object>(keys);
      SetClip(op, referenceLayer, l, zoomTo);
    }
    public void SetClip(ClipOperation op, IEnumerable<LayerElement> elements, bool zoomTo) {
      if (op != ClipOperation.Remove) {
        if (elements == null) {
          throw new ArgumentNullException();
        }
      }
      MapLayer l = null;
      List<object> ll = null;
      if (elements != null) {
        // The keys of all elements are collected, but only the first element's MapLayer becomes
        // the reference layer.
        ll = new List<object>(from elem in elements select elem.Key);
        // An empty sequence leaves the layer null while the key list is empty but not null; for
        // example Add with no elements then throws ArgumentNullException in the main overload.
        if (ll.Any()) {
          l = (from elem in elements select elem.MapLayer).First();
        }
      }
      SetClip(op, l, ll, zoomTo);
    }

    public void RemoveClip(bool zoomTo) {
      // The null elements pass the check here because the operation is Remove.
      SetClip(ClipOperation.Remove, null, zoomTo);
    }
    public bool HasClip() {
      return GeographicArea.IsMasked;
    }

    public void ZoomToRectangle(RectangleF rect) {
      // The add-in rectangle is converted to System.Drawing first, then through FromGDI into the
      // map's rectangle type.
      GeographicArea.ZoomRect(((Drawing.RectangleF)rect).FromGDI());
    }
    public void ZoomToSelection() {
      GeographicArea.ZoomSelection();
    }
    public void ZoomToLayerElements(MapLayer referenceLayer, IEnumerable<object> keys) {
      if (referenceLayer == null || keys == null) throw new ArgumentNullException();
      // The layer must belong to this map, so the zoom below acts on this map's area.
      if (referenceLayer.MapComponent != this) throw new InvalidOperationException("ReferenceLayer does not belong the this map");
      var dr = (Drawing.RectangleF)referenceLayer.LayerElements.GetBoundingBox(keys);
      // When the keys give an empty bounding box, for example when no key matches, the view does
      // not change and no error is raised.
      if (!dr.IsEmpty) {
        referenceLayer.GeographicLayer.GeographicArea.ZoomRect(dr.FromGDI());
      }
    }
    public void ZoomToLayerElements(MapLayer referenceLayer, ref string[] keys) {
      // A string array binds to IEnumerable<object> through array covariance, so the keys are
      // passed without being copied.
      ZoomToLayerElements(referenceLayer, keys);
    }


    /// <summary>
    /// The explicit IMap member forwards to the IWindowlessComponent implementation.
    /// </summary>
    WindowlessComponentArray IMap.GetChildsAt(PointF location, HitTestAccuracy accuracy) {
      return ((IWindowlessComponent)this).GetChildsAt(location, accuracy);
    }
  }//map

  [System.Runtime.InteropServices.ComVisible(true)]
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  [System.Runtime.InteropServices.ComDefaultInterface(typeof(IMapCollection))]
  public class MapCollection : BaseObject, IEnumerable<Map>, IMapCollection, System.Dynamic.IDynamicMetaObjectProvider {
    /// <summary>
    /// A snapshot of the sheet's areas; Count and the indexers use it until Refresh replaces it.
    /// </summary>
    private List<GeographicArea> _List;
    private Sheet _Sheet;
    internal MapCollection(Sheet sheet) {
      _Sheet = sheet;
      Refresh();
    }
    public Map this[int index] {
      get {
        return (Map)Creator.Current.CreateWrapper(_List[index], _Sheet, true);
      }
    }
    public Map this[string caption] {
      get {
        // When no area has the caption, FirstOrDefault passes null to CreateWrapper.
        return (Map)Creator.Current.CreateWrapper(_List.Where(l => l.Caption == caption).FirstOrDefault(), _Sheet, true);
      }
    }
    public Map FindByCaption(string caption) {
      return this[caption];
    }
    public Map FindByName(string name) {
      return (Map)Creator.Current.CreateWrapper(_List.Where(l => l.Name == name).FirstOrDefault(), _Sheet, true);
    }
    public int Count {
      get { return _List.Count; }
    }
    public void Refresh() {
      _List = new List<GeographicArea>(_Sheet.MapView.FindByType<GeographicArea>(false));
    }
    public IEnumerator<Map> GetEnumerator() {
      foreach (var l in _List) {
        yield return (Map)Creator.Current.CreateWrapper(l, _Sheet, true);
      }
      yield break;
    }
    IEnumerator IEnumerable.GetEnumerator() {
      return GetEnumerator();
    }

    /// <summary>
    /// Dynamic member access on this collection goes through AddInDynamicMetaObject.
    /// </summary>
    System.Dynamic.DynamicMetaObject System.Dynamic.IDynamicMetaObjectProvider.GetMetaObject(System.Linq.Expressions.Expression parameter) {
      return new Easymap.AddIn.Common.Dynamic.AddInDynamicMetaObject(parameter, this);
    }

    /// <summary>
    /// Real public instance members take precedence: for a name such as Count it returns false so
    /// that normal binding handles it. Any other name is treated as a map caption.
    /// </summary>
    private bool TryGetMember(System.Dynamic.GetMemberBinder binder, out object result) {
      System.Reflection.MemberInfo firstOrDefault = this.GetType().GetMember(binder.Name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).FirstOrDefault();
      if (firstOrDefault != null) {
        result = null;
        return false;
      }
      // Cast enumerates the whole collection, creating a wrapper for every map before
      // FindByCaptionSP searches by the member name.
      object wrapper = LTComponentCollection.CreateLTComponentWrapper(this.Cast<ILTComponent>().FindByCaptionSP(binder.Name), this._Sheet);
      if (wrapper != null) {
        result = wrapper;
        return true;
      }
      result = null;
      return false;
    }
  } // col

  [System.Runtime.InteropServices.ComVisible(true)]
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  [System.Runtime.InteropServices.ComDefaultInterface(typeof(IMapLayerCollection))]
  public class MapLayerCollection : BaseObject, IEnumerable<MapLayer>, IMapLayerCollection {
    /// <summary>
    /// A snapshot of the area's non-analysis layers, replaced only by Refresh.
    /// </summary>
    private List<GeographicLayer> _List;
    private Map _Map;
    internal MapLayerCollection(Map map) {
      _Map = map;
      Refresh();
    }
    public MapLayer this[int index] {
      get {
        return (MapLayer)Creator.Current.CreateWrapper(_List[index], _Map.Sheet, true);
      }
    }
    public MapLayer this[string caption] {
      get {
        return (MapLayer)Creator.Current.CreateWrapper(_List.Where(l => l.Caption == caption).FirstOrDefault(), _Map.Sheet, true);
      }
    }
    public MapLayer FindByCaption(string caption) {
      return this[caption];
    }
    public MapLayer FindByName(string name) {
      return (MapLayer)Creator.Current.CreateWrapper(_List.Where(l => l.Name == name).FirstOrDefault(), _Map.Sheet, true);
    }
    public int Count {
      get { return _List.Count; }
    }
    public void Refresh() {
      // Analysis layers are left out, so Count and the indexes cover only ordinary geographic
      // layers.
      var layers = _Map.GeographicArea.FindByType<GeographicLayer>(false).Where(l => !(l is IAnalysisLayer));
      _List = new List<GeographicLayer>(layers);
    }
    public IEnumerator<MapLayer> GetEnumerator() {
      // Enumeration refreshes first, unlike Count and the indexers, so after a foreach those also
      // reflect the current layers.
      Refresh();
      foreach (var l in _List) {
        yield return Creator.CreateWrapper<MapLayer>(l, _Map.Sheet);
      }
      yield break;
    }
    IEnumerator IEnumerable.GetEnumerator() {
      return GetEnumerator();
    }
  } // col
} // ns
