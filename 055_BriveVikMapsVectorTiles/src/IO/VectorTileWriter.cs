/*
 * Builds vector tiles in memory and serializes them as Mapbox protobuf tiles with protobuf-net.
 * The creation helpers (CreateVectorTileLayer, CreateVectorTileFeature, AddFeature, AddGeometry)
 * cast to the concrete model types, so they only accept objects made by each other. Write walks
 * every layer and builds one key table from all feature attribute keys. It clips each geometry
 * part to the layer square grown by bufferWidth, encodes the parts with GeometryWriter and the
 * attributes with AttributesWriter. Features left with no geometry after clipping are left out of
 * the output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.OgcApi.Tiles.ImageSources;
using BriveVik.Maps.Providers.OgcApi.Tiles.VectorTiles;
using BriveVik.Maps.VectorTiles.IO.Model;
using BriveVik.Maps.VectorTiles.IO.Pbf;
using BriveVik.Maps.VectorTiles.IO.Pbf.Creation;

using ProtoBuf;
using Tile = Mapbox.Vector.Tile.Tile;

namespace BriveVik.Maps.VectorTiles.IO
{
    public static class VectorTileWriter
    {
        /// <summary>
        /// NoClip passes points through unchanged; for polygons Clip intersects with the clip
        /// rectangle and QuickClip uses PolyPolygonF.ClipQuick, while for polylines both clipping
        /// modes split the line the same way.
        /// </summary>
        public enum ClippingOptions
        {
            NoClip,
            QuickClip,
            Clip
        }

        public static void Write(Stream stream, IVectorTile vectorTile, ClippingOptions clippingOptions, int bufferWidth)
        {
            var tile = new Tile();
            foreach (IVectorTileLayer vectorTileLayer in vectorTile.Layers)
            {
                var layer = new Tile.Layer();

                layer.Name = vectorTileLayer.Name;
                layer.Extent = vectorTileLayer.Extent;
                layer.Version = vectorTileLayer.Version;

                // Keys are distinct in first-seen order over all features, including features
                // later dropped for empty geometry; a key's position here is the index that tags
                // refer to.
                var keys = vectorTileLayer.VectorTileFeatures.SelectMany(_f => _f.Attributes.Keys)
                        .Distinct().ToList();

                layer.Keys.AddRange(keys);

                var features = new List<Tile.Feature>(vectorTileLayer.VectorTileFeatures.Count());
                foreach (var vectorTileFeature in vectorTileLayer.VectorTileFeatures)
                {
                    var feature = new Tile.Feature();
                    feature.Id = vectorTileFeature.Id;
                    feature.Type = ToGeomType(vectorTileFeature.GeometryType);
                    feature.Geometry.Clear();

                    // Each part (a ring or a line) is clipped on its own and may come back as
                    // several pieces, all of which are appended to this feature's single geometry
                    // stream in order.
                    foreach (var pts in vectorTileFeature.Geometry)
                    {
                        IEnumerable<List<Point>> pointsList;
                        if (vectorTileFeature.GeometryType == GeometryType.Polygon)
                        {
                            pointsList = ClipPolygon(pts, clippingOptions, vectorTileLayer, bufferWidth);
                        }
                        else
                        {
                            pointsList = ClipPolylines(pts, clippingOptions, vectorTileLayer, bufferWidth);
                        }
                        foreach (var pointList in pointsList)
                        {
                            feature.Geometry.AddRange(GeometryWriter.ConvertGeometry(pointList, feature.Type));
                        }
                    }

                    // A feature whose parts were all clipped away gets no tags and is not added to
                    // the layer.
                    if (feature.Geometry.Count != 0)
                    {
                        // The array is indexed by key position, so slots for keys this feature
                        // lacks stay null; with keys [name, height] and a feature holding only
                        // height = 5 it is [null, 5].
                        var attributes = new object[layer.Keys.Count];
                        foreach (var kvp in vectorTileFeature.Attributes)
                        {
                            var index = layer.Keys.IndexOf(kvp.Key);
                            if (index >= 0)
                            {
                                attributes[index] = kvp.Value;
                            }
                            else
                            {
                                throw new Exception("Key not found");
                            }
                        }
                        var u = AttributesWriter.ConvertAttributes(layer, attributes);
                        feature.Tags.AddRange(u);

                        features.Add(feature);
                    }
                }

                layer.Features.AddRange(features);

                tile.Layers.Add(layer);
            }



            //ProtoSerialize
            Serializer.Serialize(stream, tile);
        }

        #region save
        public static IVectorTile CreateVectorTile(IEnumerable<IVectorTileLayer> layers)
        {
            var vt = new VectorTile(layers);
            return vt;
        }

        /// <summary>
        /// Extent is unsigned, so the check rejects only zero; 4096 is the default square size.
        /// </summary>
        public static IVectorTileLayer CreateVectorTileLayer(string name, uint extent = 4096, uint version = 0)
        {
            if (extent <= 0) throw new ArgumentException("763670942 extent: Muss größer 0 sein.");
            VectorTileLayer layer = new VectorTileLayer();
            layer.Name = name;
            layer.Extent = extent;
            layer.Version = version;
            return layer;
        }

        /// <summary>
        /// Works only when the layer is a VectorTileLayer whose feature collection is a
        /// List&lt;IVectorTileFeature&gt;; otherwise an ArgumentException is thrown.
        /// </summary>
        public static void AddFeature(IVectorTileLayer layer, IVectorTileFeature feature)
        {
            List<IVectorTileFeature> features = (layer as VectorTileLayer)?.VectorTileFeatures as List<IVectorTileFeature>;
            if (features == null) throw new ArgumentException($"763670943 layer: Wurde nicht über {nameof(CreateVectorTileLayer)} erzeugt.");
            features.Add(feature);
        }

        /// <summary>
        /// Geometry starts as an empty list that AddGeometry fills; the attributes dictionary is
        /// assigned as passed.
        /// </summary>
        public static IVectorTileFeature CreateVectorTileFeature(ulong id, IDictionary<string, object> attributes, GeometryType geometryType)
        {
            VectorTileFeature feature = new VectorTileFeature();
            feature.Id = id;
            feature.Geometry = new System.Collections.Generic.List<System.Collections.Generic.List<BriveVik.Drawing.Point>>();
            feature.Attributes = attributes;
            feature.GeometryType = geometryType;
            return feature;
        }

        /// <summary>
        /// Each call adds one part, a ring or a line, as a new list built from the given points.
        /// </summary>
        public static void AddGeometry(IVectorTileFeature feature, IEnumerable<Point> points)
        {
            VectorTileFeature tileFeature = feature as VectorTileFeature;
            if (tileFeature == null) throw new ArgumentException($"763670944 layer: Wurde nicht über {nameof(CreateVectorTileFeature)} erzeugt.");
            tileFeature.Geometry.Add(points.ToList());
        }
        #endregion

        #region Helper
        /// <summary>
        /// A plain numeric cast, so the members of GeometryType must have the same numbers as
        /// Tile.GeomType.
        /// </summary>
        static Tile.GeomType ToGeomType(GeometryType geometryType)
        {
            return (Tile.GeomType)geometryType;
        }

        /// <summary>
        /// Converts clipped float points back to integer tile coordinates through Ceiling.
        /// </summary>
        private static IEnumerable<Point> ToPoint(IEnumerable<PointF> fpts)
        {
            return fpts.Select(_fpt => _fpt.Ceiling());
        }

        private static IEnumerable<PointF> ToPointF(IEnumerable<Point> pts)
        {
            return pts.Select(_fpt => (PointF)_fpt);
        }

        /// <summary>
        /// Clips the each polygon to the exact crop rectangle
        /// </summary>
        private static IEnumerable<List<Point>> ClipPolygon(List<Point> points, ClippingOptions clippingOptions, IVectorTileLayer layer, int bufferWidth)
        {

            // With NoClip the original list is returned as is, with no ring closing or orientation
            // change.
            if (clippingOptions == ClippingOptions.NoClip)
            {
                yield return points;
            }
            else
            {
                #region clip

                // Every ring that comes out of clipping is brought to clockwise order by reversing
                // it when its direction differs.
                const RotationDirections drehsinn = RotationDirections.CW;

                // With extent 4096 and bufferWidth 64 the clip rectangle runs from (-64, -64) to
                // (4160, 4160).
                RectangleF partCopyOut = GetClipRectangle(layer, bufferWidth);

                // The input becomes a single-ring PolyPolygonF whose one ring holds all the
                // points.
                using (PolyPolygonF poly = new PolyPolygonF(ToPointF(points).ToArray(), new[] { points.Count }))
                {
                    PolyPolygonF polyClipped;
                    if (clippingOptions == ClippingOptions.Clip)
                    {
                        polyClipped = poly & partCopyOut;
                    }
                    else
                    {
                        polyClipped = PolyPolygonF.ClipQuick(poly, partCopyOut);
                    }

                    foreach (PolygonF _polygonF in polyClipped.Polygons)
                    {
                        var newPoints = _polygonF.Points;
                        var currentDirection = _polygonF.RotationDirection;
                        if (currentDirection != drehsinn)
                        {
                            newPoints = Enumerable.Reverse(newPoints).ToArray();
                        }

                        // Closure is checked on the float points before rounding, and an open ring
                        // is closed by repeating its first point.
                        if (newPoints[0] == newPoints[newPoints.Length - 1])
                        {
                            yield return ToPoint(newPoints).ToList();
                        }
                        else // end = start
                        {
                            // Appends the first point at the end so the ring is closed.
                            newPoints = newPoints.Concat(new PointF[] { newPoints[0] }).ToArray();
                            yield return ToPoint(newPoints).ToList();
                        }
                    }
                    // The clipped result is outside the using block, so it is disposed here once
                    // all its rings have been yielded.
                    polyClipped.Dispose();
                }
                #endregion
            }
        }

        /// <summary>
        /// Without a layer the square defaults to 4096; the box starts at the origin and is extent
        /// wide and high.
        /// </summary>
        private static Rectangle GetLayerOutputBoundingBox(IVectorTileLayer layer)
        {
            int extend = layer != null ? (int)layer.Extent : 4096;
            var partCopyOut = new Rectangle(Point.Empty, new Size(extend, extend));
            return partCopyOut;
        }

        /// <summary>
        /// Inflate moves every side outward by bufferWidth, so a negative width shrinks the
        /// rectangle instead.
        /// </summary>
        private static RectangleF GetClipRectangle(IVectorTileLayer layer, int bufferWidth)
        {
            Rectangle partCopyOut = GetLayerOutputBoundingBox(layer);
            partCopyOut.Inflate(bufferWidth, bufferWidth);
            return  partCopyOut ;
        }

        /// <summary>
        /// Splits all polylines at the crop-rectangle
        /// </summary>
        private static IEnumerable<List<Point>> ClipPolylines(List<Point> points, ClippingOptions clippingOptions, IVectorTileLayer layer, int bufferWidth)
        {
            if (clippingOptions == ClippingOptions.NoClip)
            {
                yield return points;
            }
            else
            {
                #region Cut
                // The rectangle is turned into a PolyPolygonF, and each piece SplitPolyline
                // returns is yielded as its own point list.
                using (var clip = (PolyPolygonF)GetClipRectangle(layer, bufferWidth))
                {
                    foreach (PolylineF polylineF in PolyPolygonF.SplitPolyline(clip, new PolylineF(ToPointF(points).ToArray())))
                    {
                        yield return ToPoint(polylineF.Points).ToList();
                    }
                }
                #endregion
            }
        }
        #endregion
    }
}
