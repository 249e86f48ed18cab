/*
 * Exposes one layer of a WMTS capabilities document as a physical layer of a
 * WmtsConfigFilePhysicalMap. ID, Name, PredefinedServiceName and TileURL are read straight from
 * the wrapped layer, and the ID and Name setters discard what they are given. GetLogicalLayers
 * yields nothing. GetBrowseResult starts from the map's file name and this layer's ID, adds the
 * title, category and WGS84 bounds, and then passes the result back to the map for final changes.
 */
using System.Collections.Generic;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.OgcApi.Wmts.Model;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers.OgcApi.PhysicalMap
{

  public class WmtsConfigFilePhysicalLayer : IPhysicalLayer
  {
    private WmtsConfigFilePhysicalMap _pm = null;
    private WmtsCapabilitiesDocumentLayer _layer;

    public WmtsConfigFilePhysicalLayer(WmtsConfigFilePhysicalMap pm, WmtsCapabilitiesDocumentLayer layer)
    {
      _pm = pm;
      _layer = layer;
    }

    internal BrowseResult GetBrowseResult()
    {
      BrowseResult _oRet = WmtsConfigFilePhysicalMap.GetBrowseResult(_pm.Filename, this.ID);
      _oRet.description = this.Name;
      string category = _pm.Category;
      // contentIdDescription is replaced only when the map has a non-empty category, but contentId
      // always comes from the map's CategoryID.
      if (!string.IsNullOrEmpty(category))
        _oRet.contentIdDescription = category;
      _oRet.contentId = _pm.CategoryID;
      // The path is built from the result itself, so it is computed only after the description and
      // content fields are filled and before localization runs.
      _oRet.pathBase = BrowseResugaltaTix.GetPath(_oRet);
      BrowseResugaltaTix.ApplyLocalization(_oRet);
      _oRet.boundingBox = _layer.LatLonBounds;
      _oRet.boundingBoxProj = SpatialReference.LatLonWGS84.WktString;

      // The map sees the finished result last, so anything it sets in DoUpdateBrowseResult wins
      // over the values above.
      _pm.DoUpdateBrowseResult(_oRet);
      return _oRet;
    }
    #region Implementation of IPhysicalLayer

    /// <summary>Enumerate all log. Layers in this PL</summary>
    public IEnumerable<ILogicalLayer> GetLogicalLayers(EnumerateLogicalLayerArgs args)
    {
      yield break;
    }

    /// <summary>Schlüssel für diesen Layer</summary>
    public string ID
    {
      get { return _layer.ID; }
      set { }
    }

    /// <summary>Name für diesen Layer</summary>
    public string Name
    {
      get { return _layer.Title; }
      set { }
    }

    public IPhysicalMap PhysicalMap
    {
      get { return _pm; }
    }

    public WmtsCapabilitiesDocumentLayer WmtsCapabilitiesDocumentLayer
    {
      get
      {
        // Looks the layer up again on the map by ID instead of returning the stored _layer, so the
        // answer follows the map's current layer set.
        return _pm.GetLayer(ID);
      }
    }

    public string PredefinedServiceName
    {
      get
      {
        return _layer.PredefinedServiceName;
      }
    }

    public string TileURL
    {
      get
      {
        return _layer.TileUrl;
      }
    }
    #endregion

  }
}
