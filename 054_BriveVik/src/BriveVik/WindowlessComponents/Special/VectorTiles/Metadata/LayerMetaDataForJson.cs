/*
 * Builds the JSON metadata for exported map layers. Each visible layer with projection settings
 * becomes a LayerMetaData carrying the zoom range, its WGS84 bounds, names and features, and the
 * collection adds a main layer name and the union of all bounds. Json.NET honours the DataContract
 * attributes, so only DataMember properties are written, and their throwing setters make the types
 * output only.
 */
using BriveVik.Drawing;
using BriveVik.Maps.Providers;
using BriveVik.Projection;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace BriveVik.WindowlessComponents.Special.VectorTiles.Metadata
  {
  [DataContract(Name = "layers")]
  class LayerCollectionMetaData
    {
    /// <summary>
    /// Hidden layers and layers without projection settings are left out of Layers, but the full
    /// sequence is kept for MainLayer.
    /// </summary>
    public LayerCollectionMetaData(IEnumerable<GeographicLayer> layers, int zoomMin, int zoomMax)
      {
      this.layers = layers;
      foreach (var gl in layers)
        if (gl.Visible)
          if (gl.LogicalLayer.ProjectionSettings != null)
            lc.Add(new LayerMetaData(gl.LogicalLayer) { ZoomMin = zoomMin,
                                                        ZoomMax = zoomMax });
      }

    [DataMember(Name = "mainLayer")]
    public string MainLayer
      {
      get
        {
        // The caption of the first layer passed in, visible or not, or null when there are none.
        return this.layers.Select(_gl => _gl.Caption).FirstOrDefault();
        }
      }

    [DataMember(Name = "commonBounds")]
    public float[] CommonBounds
      {
      get
        {
        // Starts from EmptyGstv and grows by each included layer's placement transformed to WGS84
        // lat/lon.
        RectangleF rt = RectangleF.EmptyGstv;
        foreach (var layer in this.Layers)
          {
          var lrt = layer.ToWgs.TransformBounds(layer.Layer.ParentPlacement);
          rt.Insert(lrt);
          }

        return Conversion.ToBoundsArray(rt);
        }

      set { throw new NotSupportedException(); }
      }

    [DataMember(Name = "layers")]
    public LayerCollection Layers
      {
      get { return this.lc; }
      }

    private LayerCollection lc = new LayerCollection();
    IEnumerable<GeographicLayer> layers;
    }

  [DataContract]
  class LayerMetaData
    {
    public LayerMetaData()
      {
      }

    public LayerMetaData(ILogicalLayer layer)
      {
      this.Layer = layer;
      // The projection comes from ProjectionCache, for the layer's settings to WGS84 lat/lon, and
      // is used by Bounds, Features and CommonBounds.
      this.ToWgs = ProjectionCache.Instance.Get(this.Layer.ProjectionSettings,
                                                SpatialReference.LatLonWGS84);
      }

    /// <summary>
    /// Without DataMember, these two are not serialized.
    /// </summary>
    public ILogicalLayer Layer { get; set; }
    public Projection.Projection ToWgs { get; set; }

    [DataMember(Name = "bounds")]
    public float[] Bounds
      {
      get
        {
        var withRaumbezug = this.ToWgs.TransformBounds(this.Layer.ParentPlacement);
        return Conversion.ToBoundsArray(withRaumbezug);
        }

      set { throw new NotSupportedException(); }
      }


    [DataMember(Name = "name")]
    public string Caption
      {
      get { return this.Layer.ToString(); }
      set { throw new NotSupportedException(); }
      }

    [DataMember(Name = "entityNameSingle")]
    public string EntityNameSingle
      {
      get { return this.Layer.GetEntityName(EntityNameArgs.Singular); }
      set { throw new NotSupportedException(); }
      }

    [DataMember(Name = "entityNameMultiple")]
    public string EntityNameMultiple
      {
      get { return this.Layer.GetEntityName(EntityNameArgs.Plural); }
      set { throw new NotSupportedException(); }
      }

    /// <summary>
    /// Stays 19 unless LayerCollectionMetaData sets it.
    /// </summary>
    [DataMember(Name = "zoomMax")]
    public int ZoomMax { get; set; } = 19;

    [DataMember(Name = "zoomMin")]
    public int ZoomMin { get; set; }

    [DataMember(Name = "features")]
    public FeatureCollection Features
      {
      get
        {
        // Built anew on each read from the layer's elements and projection.
        return new FeatureCollection(this.Layer.Elements, this.ToWgs);
        }

      set { throw new NotSupportedException(); }
      }
    }

  public static class LayerMetaDataExport
    {
    public static void WriteJsonToStream(Stream s, IEnumerable<GeographicLayer> gl, int zoomlevelMin, int zoomlevelMax)
      {
      var npoco = new LayerCollectionMetaData(gl, zoomlevelMin, zoomlevelMax);
      var data = Newtonsoft.Json.JsonConvert.SerializeObject(npoco, Newtonsoft.Json.Formatting.Indented);

      // The writer is flushed but not disposed, so s stays open for the caller.
      var swriter = new StreamWriter(s);
      swriter.WriteLine(data);
      swriter.Flush();
      }
    }
  }
