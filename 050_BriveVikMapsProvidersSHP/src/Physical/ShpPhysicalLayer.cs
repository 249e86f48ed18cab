/*
 * Wraps one shapefile as a physical layer and turns its geometry type into a list of logical
 * layers: geometry layers plus matching text layers, all stamped with one new family ID per call.
 * Equality and hashing go by filename, so two instances over the same file compare equal. Name and
 * browse results come from the owning physical map, or from a new map built on the shapefile when
 * no owner was given. Feature type and logical layers depend on the shapefile being open; when it
 * is closed they give wkbUnknown and an empty list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using BriveVik.OGRWrapper;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Providers.SHP.Layer.SpecialTextual;
using System.IO;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Geometry;

namespace BriveVik.Maps.Providers.SHP.Physical
{
  [DebuggerDisplay("PhysicalMap = {PhysicalMap}, Filename = {m_filename}, Type = {GetType()}")]
  public class ShpPhysicalLayer : IPhysicalLayer, IHasBrowseResult
  {
    #region "Private member variables"
    private ShapeFile m_shpFile = null;
    private ShpPhysicalMap physicalMap = null;
    private string m_filename = null;
    private bool m_bUseCompoundLayers = false;
    /// <summary>
    /// Static and shared, so every instance reports the same ID; Equals and GetHashCode tell
    /// instances apart by filename instead.
    /// </summary>
    private static string ShpDefLayerID = "0";
    #endregion

    internal ShpPhysicalLayer(ShpPhysicalMap physicalMap, ShapeFile shpFile, string filename)
    {
      m_shpFile = shpFile;
      m_filename = filename;
      this.physicalMap = physicalMap;
    }

    #region "Overridden methods"
    /// <summary>
    /// Derived from the filename so that instances which Equals treats as equal also hash equally.
    /// </summary>
    public override int GetHashCode()
    {
      return m_filename.GetHashCode();
    }

    public override bool Equals(object obj)
    {
      ShpPhysicalLayer t = obj as ShpPhysicalLayer;
      if (t == null)
        return false;
      return m_filename.Equals(t.m_filename);
    }
    #endregion

    #region "IPhysicalLayer"
    public BriveVik.OGRWrapper.FeatureType FeatureType
    {
      get
      {
        // A closed shapefile is not queried and reports wkbUnknown instead.
        if (m_shpFile.IsOpen)
          return m_shpFile.FeatureType;
        else
          return OGRWrapper.FeatureType.wkbUnknown;
      }
    }

    protected List<ILogicalLayer> GetLogicalLayersImp(LogicalLayerSelection lls)
    {
      List<ILogicalLayer> retVal = new List<ILogicalLayer>();
      // A fresh GUID on each call, so layers from two calls on the same file get different family
      // IDs.
      Guid familyID = Guid.NewGuid();
      // A closed file gives an empty list after tracing an error, not an exception.
      if (!m_shpFile.IsOpen)
      {
        System.Diagnostics.Trace.TraceError("Aufruf von ShpPhysicalLayer.GetLogicalLayersImp mit geschlossenem Shapefile.");
        return retVal;
      }
      FeatureType featureType = m_shpFile.FeatureType;
      // Geometry types without a case here, such as wkbUnknown, fall through and give an empty
      // list.
      switch (featureType)
      {
        // Polygon files give three separate layers, which are never grouped into a compound layer.
        case BriveVik.OGRWrapper.FeatureType.wkbPolygon:
        case BriveVik.OGRWrapper.FeatureType.wkbPolygon25D:
          retVal.Add(new PolygonLayer(m_shpFile, m_filename));
          retVal.Add(new DeadPolylineLayer(m_shpFile, m_filename));
          retVal.Add(new TextLayerForPolygons(m_shpFile, m_filename));
          break;
        case BriveVik.OGRWrapper.FeatureType.wkbLineString:
        case BriveVik.OGRWrapper.FeatureType.wkbLineString25D:
          List<ILogicalLayer> lines = new List<ILogicalLayer>();
          lines.Add(new PolylineLayer(m_shpFile, m_filename));
          lines.Add(new TextLayerForPolylines(m_shpFile, m_filename));
          foreach (ILogicalLayer l in lines)
            l.FamilyID = familyID;
          // When grouping is on, both layers become one compound entry named after the file
          // without its extension, for example "roads.shp" gives "roads"; otherwise they are added
          // one by one.
          if (m_bUseCompoundLayers)
            retVal.Add(new BaseCompoundLayer(lines, Path.GetFileNameWithoutExtension(m_filename)));
          else
            retVal.AddRange(lines);
          break;
        // Plain 2D points and points with Z values match here.
        case BriveVik.OGRWrapper.FeatureType.wkbPoint:
        case BriveVik.OGRWrapper.FeatureType.wkbPoint25D:
          List<ILogicalLayer> points = new List<ILogicalLayer>();
          points.Add(new PointLayer(m_shpFile, m_filename));
          points.Add(new TextLayerForPoints(m_shpFile, m_filename));
          foreach (ILogicalLayer l in points)
            l.FamilyID = familyID;
          if (m_bUseCompoundLayers)
            retVal.Add(new BaseCompoundLayer(points, Path.GetFileNameWithoutExtension(m_filename)));
          else
            retVal.AddRange(points);
          break;
        // A file with no geometry type still gets polygon, polyline and text layers.
        case BriveVik.OGRWrapper.FeatureType.wkbNone:
          retVal.Add(new PolygonLayer(m_shpFile, m_filename));
          retVal.Add(new PolylineLayer(m_shpFile, m_filename));
          retVal.Add(new TextLayer(m_shpFile, m_filename));
          break;
      }
      // Stamps every top-level entry, including a compound wrapper, with the same family ID that
      // the grouped layers already received.
      foreach (ILogicalLayer l in retVal)
        l.FamilyID = familyID;
      return retVal;
    }

    public virtual 
    IEnumerable<ILogicalLayer> GetLogicalLayers(LogicalLayerSelection lls)
    {
      return GetLogicalLayersImp(lls);
    }

    public string ID
    {
      get { return ShpDefLayerID; }
    }

    public string Name
    {
      get { return PhysicalMap.Name; }
    }

    public IPhysicalMap PhysicalMap
    {
      get
      {
        if (physicalMap != null)
          return physicalMap;
        // With no owning map, a new map is built on every access, so repeated reads return
        // different objects.
        return new ShpPhysicalMap(m_shpFile);
      }
    }
    #endregion
    #region "IHasBrowseResult"
    public BrowseResult GetBrowseResult()
    {
      // Delegates to the map from PhysicalMap, which may be newly built as described above.
      ShpPhysicalMap pm = this.PhysicalMap as ShpPhysicalMap;
      return pm.GetBrowseResult();
    }
    #endregion
  }
}
