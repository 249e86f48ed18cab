/*
 * Writes the elements of one logical layer as features into an OGR layer that is created through
 * the owning map creator's data source creator. Create first picks the geometry type from the
 * logical layer's kind and builds a list of property descriptors that matches the OGR layer's
 * columns position by position. It then streams every element through that list into a value array
 * and adds the geometry as polygons, polylines or points, optionally split, clipped or replaced by
 * Voronoi cells. The map creator supplies the settings: styles, column export mode, coordinate
 * system, masks and topology checks.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Layout.ElementProperties;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Components.ComponentModel;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Maps.Providers.Data;
using BriveVik.Maps.Providers.Internal;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.OGRWrapper;
using BriveVik.Projection;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.SHP.Physical.Creation {
  /// <summary>
  /// Implementierung zum Export eines einzelnen Layers
  /// </summary>
  internal class OgrPhysicalLayerCreator : BasePhysicalLayerCreator {
    /// <summary>
    /// Owning map creator. It is read for every export setting and receives error log entries.
    /// </summary>
    OgrPhysicalMapCreator m_mapCreator;
    /// <summary>
    /// Border and area-text layers found near an area layer. They are reset on each change of
    /// nearby layers and are only looked up when the logical layer is an area layer.
    /// </summary>
    ILogicalBorderLayer m_borderLayerNearby;
    ILogicalAreatextLayer m_textLayerNearby;
    /// <summary>
    /// Display name of the column that holds the element label. It is set while the columns are
    /// built and checked afterwards to decide whether a name column must still be added.
    /// </summary>
    string m_labelProperty;

    public OgrPhysicalLayerCreator(OgrPhysicalMapCreator mapCreator) {
      m_mapCreator = mapCreator;
    }

    protected override void OnLayersNearbyChanged() {
      base.OnLayersNearbyChanged();
      m_borderLayerNearby = null;
      m_textLayerNearby = null;

      if (LogicalLayer is ILogicalAreaLayer) {
        m_borderLayerNearby = TryGetNearbyLayer<ILogicalBorderLayer>();
        m_textLayerNearby = TryGetNearbyLayer<ILogicalAreatextLayer>();
      }
    }

    /// <summary>
    /// Maps the logical layer kind to the OGR geometry type. Topology border layers give polygons
    /// only when their borders are polygons. Unknown tells Create to export nothing.
    /// </summary>
    private FeatureType GetFeatureType() {
      if (LogicalLayer is ILogicalAreaLayer) {
        return FeatureType.Polygon;
      } else if (LogicalLayer is ILogicalTopoBorderLayer) {
        if (!((ILogicalTopoBorderLayer)LogicalLayer).BordersArePolygons) {
          return FeatureType.LineString;
        } else {
          return FeatureType.Polygon;
        }
      } else if (LogicalLayer is ILogicalBorderLayer) {
        return FeatureType.LineString;
      } else if (LogicalLayer is ILogicalPointLayer) {
        return FeatureType.Point;
      } else if (LogicalLayer is ILogicalDecorationLayer) {
        return FeatureType.Point;
      } else if (LogicalLayer is ILogicalAreatextLayer) {
        return FeatureType.Point;
      } else {
        return FeatureType.Unknown;
      }
    }


    private void FillFeatureStyle(ILayerElement lel, FeatureStyleProperties fs) {
      if (lel == null) {
        return;
      }

      var hs = lel as IHasStyle;
      var ce = lel as IColoredElement;
      if (hs == null) {
        hs = lel.Layer as IHasStyle;
      }
      FillFeatureStyle(hs, ce, lel is IElementArea, fs);
    }

    private void FillFeatureStyle(IHasStyle hs, IColoredElement ce, bool isArea, FeatureStyleProperties fs) {
    }

    /// <summary>
    /// Returns null when the creator's _UseStyles is false. Otherwise it collects style sources in
    /// a fixed order: the nearby border layer, then the nearby text element with the same key, then
    /// the element itself.
    /// </summary>
    private FeatureStyleProperties GetFeatureStyle(ILayerElement lel) {
      if (!m_mapCreator._UseStyles) {
        return null;
      }

      var fs = new FeatureStyleProperties();
      if (m_borderLayerNearby is IHasStyle) {
        FillFeatureStyle(
          m_borderLayerNearby as IHasStyle,
          null, false,
          fs);
      }

      if (m_textLayerNearby != null) {
        FillFeatureStyle(m_textLayerNearby.Elements[lel.Key], fs);
      }

      FillFeatureStyle(lel, fs);

      return fs;
    }



    /// <summary>
    /// Finds a descriptor by exact, case-sensitive name and returns null when none matches.
    /// </summary>
    private static PropertyDescriptor GetProperty(PropertyDescriptorCollection pds, string s) {
      return pds
        .Cast<PropertyDescriptor>()
        .Where(pd => pd.Name == s)
        .FirstOrDefault();
    }


    /// <summary>
    /// Key and Name are always exported. Columns the data source hides never are.
    /// OnlyVisibleColumns exports visible non-infrastructure columns, AllAdditionaData exports the
    /// rest, and any other option exports nothing more.
    /// </summary>
    private bool DoExportData(PropertyDescriptor pd) {
      if (pd.Name == "Key" || pd.Name == "Name") {
        return true; // ist Problemlos und wichtige Funktionssschlüssel
      }
      if (LogicalLayerDataSource.HideColumn(pd)) {
        return false;
      }

      bool exportData = false;
      if (m_mapCreator.ExportAdditionalData == ColumnExportOptions.OnlyVisibleColumns) {
        // Nur bestimmte Zusatzdaten
        var ds = LogicalLayer.ToDataSource() as LogicalLayerDataSource;
        var pc = ds.Columns[pd.Name];

        exportData = pc.Visible && !pc.IsInfrastructureColumn;
      }
      if (m_mapCreator.ExportAdditionalData == ColumnExportOptions.AllAdditionaData) {
        // Zusatzdaten, alle
        exportData = true;
      }
      return exportData;
    }


    /// <summary>
    /// Returns null rather than an empty dictionary when the creator supplies no layer creation
    /// settings.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, object> GetCreationOptions() {
      var ht = new System.Collections.Generic.Dictionary<string, object>();
      m_mapCreator._GetLayerCreationSettings(ht);
      return ht.Count == 0 ? null : ht;
    }


    /// <summary>
    /// Field width for a column. It is 7 for float, 14 for double and 0 for other numeric types.
    /// For other types it is the longest ToString length over all elements, at least 1: values
    /// "ab", null and "abcde" give 5. If reading a value throws, the error is shown and 40 is used.
    /// </summary>
    private static int GetPropDataLen(PropertyDescriptor pd, ILayerElements elems) {
      var t = pd.PropertyType;

      if (t == typeof(float)) {
        return 7;
      } else if (t == typeof(double)) {
        return 14;
      } else if (t.IsNumericType()) {
        return 0;
      } else {
        int dl = 1;
        try {
          foreach (object o in elems) {
            var v = pd.GetValue(o);
            if (!v.IsNullOrDBNull()) {
              dl = Math.Max(dl, v.ToString().Length);
            }
          }
          return dl;

        } catch (Exception ex) {
          TraceHelper.DisplayError(null, ex);
          return 40;
        }
      }
    }

    /// <summary>
    /// Trims string values in place. Other types are left untouched.
    /// </summary>
    private static void CorrectData(object[] data) {
      for (int i = 0; i < data.Length; i++) {
        if (data[i] is string s) {
          data[i] = s.Trim();
        }
      }
    }

    /// <summary>
    /// Hier wird entschieden, ob ein Feld umbenannt wird.
    /// Default ist keine Änderung
    /// </summary>
    /// <param name="proposedName"></param>
    /// <returns></returns>
    protected virtual string ToColumnName(string proposedName) {
      // Diacritics are replaced only for shapefile output. Other formats keep the proposed name.
      if (m_mapCreator is Creation.ShpPhysicalMapCreator) {
        proposedName = proposedName.ReplaceDiacritics(true);
      }
      return proposedName;
    }

    #region IPhysicalLayerCreator Members

    public override void Create(IPhysicalMapCreator pmc, PhysicalMapCreationArgs e) {
      if (m_mapCreator == null) {
        throw new InvalidOperationException();
      }
      if (m_mapCreator.ServiceProvider == null) {
        throw new InvalidOperationException("OgrPhysicalMapCreator.ServiceProvider muss gesetzt sein.");
      }

      this.BeginProgress();
      // Exporting area masks forces polygon output, whatever the layer kind.
      FeatureType ogrFeatureType = GetFeatureType();

      if (m_mapCreator.ExportAreaMasks) {
        ogrFeatureType = FeatureType.Polygon;
      }

      if (ogrFeatureType == FeatureType.Unknown) {
        // Unknown => Nicht realisierbar  (Bsp. Fontlayer)
        return;
      }

      var certifiedLayerName = m_mapCreator.GetLayerName(LogicalLayer.ToString());
      var ogrLayerCreator = m_mapCreator.DataSourceCreator.GetNewLayerCreator(certifiedLayerName, ogrFeatureType, GetCreationOptions());
      ogrLayerCreator.TopologyCorrection = m_mapCreator.DoTopologyCheck;

      SpatialReference projSoll = LogicalLayer.ProjectionSettings;
      // A reprojection is set only when both the layer's and the target coordinate system are
      // known and differ. Otherwise coordinates are written as they are.
      if (m_mapCreator.CoordinateSystem != null
          && projSoll != null
          && !ProjectionComparer.Instance.Equals(projSoll, m_mapCreator.CoordinateSystem)
      ) {
        Projection = new BriveVik.Projection.Projection(projSoll, m_mapCreator.CoordinateSystem);
      }

      // Die Felderzeugung kann nur anhand eines vollständigen Datensatzes erfolgen.
      ILayerElement lelExample = SomeElement;
      bool isNamedLayer = lelExample is INameProperty;
      var props = new System.Collections.Generic.List<PropertyDescriptor>();
      var columnNames = new System.Collections.Generic.HashSet<string>();

      // Key=>Name
      foreach (DataColumn dc in ogrLayerCreator.GetColumns()) {
        if (dc.ColumnName == "Name") {
          // Ein Layer-Name wird immer vorgegeben als Namensspalte "Name"...
          props.Add(GetProperty(TypeDescriptor.GetProperties(lelExample), "Key"));
        } else if (dc.ColumnName == "Description") {
          // ... oder als Description
          if (GetProperty(TypeDescriptor.GetProperties(lelExample), "Name") != null) {
            props.Add(GetProperty(TypeDescriptor.GetProperties(lelExample), "Name"));
          } else {
            props.Add(GetProperty(TypeDescriptor.GetProperties(lelExample), "Key"));
          }
          m_labelProperty = dc.ColumnName;
        } else {
          props.Add(null);
        }
        // Column names are stored lower-case, so later properties that differ only in case count
        // as duplicates.
        columnNames.Add(dc.ColumnName.ToLowerInvariant()); // Gelände/gelaende ist an sich Case-insensitive, nur das Gelände habe ich bei mir im Datensatz mehrmals.
      }

      var allProperties = new System.Collections.Generic.List<PropertyDescriptor>(TypeDescriptor.GetProperties(lelExample).Cast<PropertyDescriptor>());

      // Zusätzlich zum künstlichen Namen kommen bei Zusatzdaten=alle die Repräsentativpunkte
      if (m_mapCreator.ExportAdditionalData == ColumnExportOptions.AllAdditionaData) {
        // The X and Y of each element's representative point are added as extra columns, using the
        // projection chosen above.
        allProperties.Add(new SimpleRepresentativePointPropertyDescriptor(SimpleRepresentativePointPropertyDescriptor.CoordinateParts.X, this.Projection));
        allProperties.Add(new SimpleRepresentativePointPropertyDescriptor(SimpleRepresentativePointPropertyDescriptor.CoordinateParts.Y, this.Projection));
      }

      foreach (PropertyDescriptor pd in allProperties) {
        string cn1 = pd.Name.ToLowerInvariant();

        // On a name clash the first column stays and this property is skipped. Only names other
        // than name and key are logged.
        if (columnNames.Contains(cn1)) {
          if (cn1 != "name" && cn1 != "key") { // Name/Key sind keine Fehlermeldung wert.
            m_mapCreator.LogError(PointF.Empty, ogrLayerCreator.Layername, $"Doppelt vorkommender Feldname {pd.Name}, 2. Spalte wird nicht exportiert.");
          }
          continue; // Fiese Sache: Erste Spalte gewinnt
        }

        if (DoExportData(pd)) {
          // Rückwärtskompatibilität erhalten: Name als NameProperty oder Property.
          int len = GetPropDataLen(pd, LogicalLayer.Elements);
          var cn = ToColumnName(pd.DisplayName);
          try {
            // If the column cannot be created, the error is logged and the descriptor is not
            // queued, so values stay aligned with the created columns.
            ogrLayerCreator.AddColumn(cn, pd.PropertyType, len);
          } catch (Exception ex) {
            m_mapCreator.LogError(PointF.Empty, ogrLayerCreator.Layername, $"Fehler beim Erzeugen des Feldes {pd.Name}: {ex.Message}");
            continue;
          }

          props.Add(pd);

          if (pd.Name == "Name" && pd.PropertyType == typeof(string)) {
            m_labelProperty = pd.DisplayName;
          }
          columnNames.Add(pd.Name.ToLowerInvariant());
        }


      }

      // A layer whose elements have a name but has no label column yet gets one from a
      // NamePropertyDescriptor.
      if (isNamedLayer && m_labelProperty == null) {
        // Name hat keine Daten. Den Namen erzeugen
        var name = new NamePropertyDescriptor();
        int len = GetPropDataLen(name, LogicalLayer.Elements);
        var cn = ToColumnName(name.DisplayName);
        ogrLayerCreator.AddColumn(cn, name.PropertyType, len);
        props.Add(name);
        m_labelProperty = name.DisplayName;
      }

      IFilter elemFilter = null;

      IVoronoiCellProvider vcp = null;
      if (m_mapCreator.ExportAreaMasks && IsVoronoiExportAvailable) {
        vcp = GetVoronoiProvider();
      }

      // With a mask and island handling on, elements are filtered by key. A clip polygon is used
      // instead when no filter is available, and also alongside Voronoi cells.
      if (((ISimpleMaskable)LogicalLayer).Mask != null && m_mapCreator.InseldarstellungBeruecksichtigen) {
        elemFilter = GetElementFilter();
        if (elemFilter == null || vcp != null) {
          ClipMask = GetMaskPolygon();
        }
      }
      if (ClipMask != null && vcp != null) {
        if (vcp is VoronoiCellMaskProvider vcm) {
          // A Voronoi mask provider is bounded by the bounding box of the clip mask.
          vcm.Begrenzung = (PolyPolygonF)ClipMask.BoundingBox;
        }
      }

      // Export eines Operats
      int progress = 0;
      try {
      foreach (ILayerElement lel in LogicalLayer.Elements) {
        // The percentage is taken before the counter increments. The 3rd of 8 elements reports
        // floor(2 * 100 / 8) = 25. A false return cancels the export by throwing.
        if (!RaiseProgressChanged((float)Math.Floor(progress++ * 100f / LogicalLayer.Elements.Count))) {
          throw new OperationCanceledException();
        }

        if (SkipArea(lel)) {
          continue;
        }

        if (elemFilter == null || elemFilter.Contains(lel.Key)) {
          // One value per queued descriptor, in column order. A null descriptor yields a null
          // value.
          object[] feldInhalte = new object[props.Count];
          int i = 0;

          foreach (PropertyDescriptor pd in props) {
            feldInhalte[i++] = pd == null ? null : pd.GetValue(lel);
          }

          CorrectData(feldInhalte);

          var fs = GetFeatureStyle(lel);

          if (vcp != null) {
            // In Voronoi mode each element's cell replaces its own geometry and is added without a
            // style. Empty cells after clipping are dropped.
            PolyPolygonF pp = vcp.GetVoronoiArea(lel.Key, null);
            pp = GetExportPolygon(pp);
            if (!pp.IsEmpty) {
              ogrLayerCreator.AddFeature(pp, feldInhalte); // fs entfernt 20.10.2012
            }
          } else {
            // Elements that carry a polyline go out as lines when the layer type is LineString. An
            // empty result after clipping adds nothing.
            if (lel is IPolylineBound pl && ogrFeatureType == FeatureType.LineString) { // IElementPolyline
              PolylineF[] polylines = GetExportPolylines(pl.Outline).ToArray();
              if (polylines.Length != 0) {
                ogrLayerCreator.AddFeature(polylines, feldInhalte, fs);
              }
            } else if (ogrFeatureType == FeatureType.Polygon) {
              var pp = GetExportPolygon(((IPolygonBound)lel).Shape);
              if (!pp.IsEmpty) {
                if (!m_mapCreator.MultipolygoneZerlegen) {
                  ogrLayerCreator.AddFeature(pp, feldInhalte, fs);
                } else {
                  // When splitting is on, each shell becomes its own feature with the same field
                  // values and style.
                  foreach (PolygonF part in MultipolyZerlegung.Zerlegen(pp)) {
                    ogrLayerCreator.AddFeature((PolyPolygonF)part, feldInhalte, fs);
                  }
                }
              }
            } else if (ogrFeatureType == FeatureType.LineString) {
              // Polygon elements in a line layer, such as topology borders that are not polygons,
              // are exported as their outlines.
              var outline = PolygonToPolylines(((IPolygonBound)lel).Shape);
              PolylineF[] polylines = GetExportPolylines(outline).ToArray();
              if (polylines.Length != 0) {
                ogrLayerCreator.AddFeature(polylines, feldInhalte, fs);
              }
            } else {
              // Export einzeln
              PointF? p = GetExportPoint(lel.RepresentativePoint);
              if (p.HasValue) {
                ogrLayerCreator.AddFeature(new PointF[] { p.Value }, feldInhalte, fs);
              }
            }
          }
        }
      }
      } finally {
      // The provider is disposed once the export loop ends, also when a cancellation exception
      // or an element error ends it.
      if (vcp is System.IDisposable) {
        // Abhängig vom Layertyp (einer von Vielen) ist das vielleicht vom Nutzer programmiert,
        // weil es besondere Anforderungen gibt. Wer es noch kann, darf es nach der Verwendung aufräumen.
        ((System.IDisposable)vcp).Dispose();
      }
      }
    }

    #endregion
  }
}
