/*
 * Reads a WMTS capabilities XML document and exposes its layers, tile matrix sets and service
 * metadata as wrapper objects. Open loads the XML and clears the cached layer and tile matrix set
 * lists, and the first read of Layers or TileMatrixSets rebuilds each list from the new document.
 * Every wrapper holds one XmlNode and answers its properties with XPath queries that share one
 * static namespace manager. OGCToLtConverter consumes these values: TileUrl, StyleID, ImageFormat,
 * ID and TimeID fill the tile URL template, and SupportedCRs, WellKnownScaleSet, TileMatrices and
 * ProjectedBounds define the tile system.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.OgcApi.Wmts.Helper;

namespace BriveVik.Maps.Providers.OgcApi.Wmts.Model
{
   /// <summary>
   /// Open must be called before any query; until then XmlDocument is null and reading Layers,
   /// TileMatrixSets or Service throws.
   /// </summary>
   public class WmtsCapabilitiesDocument
   {
      /// <summary>
      /// Replaced by a new instance on every Open.
      /// </summary>
      private XmlDocument _doc;
      /// <summary>
      /// Static, so every document and every WmtsCapabilitiesObject uses the same prefix mapping.
      /// </summary>
      private static XmlNamespaceManager _namespaceManager;
      /// <summary>
      /// Null means the list has not been built from the current document yet.
      /// </summary>
      private List<WmtsCapabilitiesDocumentLayer> _layers;
      private List<WmtsCapabilitiesDocumentTileMatrixSet> _tileMatrixSets;

      #region |  Public methods  |

      /// <summary>Constructor</summary>
      public WmtsCapabilitiesDocument()
      {
      }

      /// <summary>
      /// Returns extracted content.
      /// </summary>
      public XmlDocument XmlDocument
      {
         get { return _doc; }
      }

      /// <summary>
      /// Opens a file.
      /// </summary>
      /// <param name="filename"></param>
      public void Open(string filename)
      {
         // A fresh document per call; the cached layer and tile matrix set lists are reset.
         _doc = new XmlDocument();
         _doc.Load(filename);
         // Without this reset, Layers would keep returning wrappers around nodes of the previously
         // loaded document.
         _layers = null;
         _tileMatrixSets = null;
      }

      /// <summary>
      /// Opens a stream.
      /// </summary>
      /// <param name="stream"></param>
      public void Open(Stream stream)
      {
         _doc = new XmlDocument();
         _doc.Load(stream);
         _layers = null;
         _tileMatrixSets = null;
      }

      #endregion

      /// <summary>
      /// Built on first access and then reused. Every XPath in the wrapper classes depends on these
      /// prefixes; def stands for the WMTS 1.0 namespace, which the capabilities elements use
      /// without a prefix.
      /// </summary>
      public static XmlNamespaceManager WmtsNamespaceManager
      {
         get
         {
            if (_namespaceManager != null)
            {
               return _namespaceManager;
            }
            var nt = new NameTable();
            var ns = new XmlNamespaceManager(nt);
            ns.AddNamespace("def", "http://www.opengis.net/wmts/1.0");
            ns.AddNamespace("ows", "http://www.opengis.net/ows/1.1");
            ns.AddNamespace("xlink", "http://www.w3.org/1999/xlink");
            ns.AddNamespace("gml", "http://www.opengis.net/gml");
            ns.AddNamespace("ows", "http://www.opengis.net/ows/1.1");
            _namespaceManager = ns;
            return _namespaceManager;
         }
      }
      public IEnumerable<WmtsCapabilitiesDocumentLayer> Layers
      {
         get
         {
            if (_layers != null)
            {
               return _layers;
            }
            _layers = new List<WmtsCapabilitiesDocumentLayer>();
            // Only Layer elements directly under Capabilities/Contents are collected, in document
            // order.
            foreach (XmlNode nd in XmlDocument.SelectNodes("//def:Capabilities/def:Contents/def:Layer", WmtsNamespaceManager))
            {
               var l = new WmtsCapabilitiesDocumentLayer(nd);
               _layers.Add(l);
            }
            return _layers;
         }
      }

      public IEnumerable<WmtsCapabilitiesDocumentTileMatrixSet> TileMatrixSets
      {
         get
         {
            if (_tileMatrixSets != null)
            {
               return _tileMatrixSets;
            }
            _tileMatrixSets = new List<WmtsCapabilitiesDocumentTileMatrixSet>();
            // Collects TileMatrixSet definitions under Contents; these differ from the
            // TileMatrixSetLink references inside each layer.
            foreach (XmlNode nd in XmlDocument.SelectNodes("//def:Capabilities/def:Contents/def:TileMatrixSet", WmtsNamespaceManager))
            {
               var l = new WmtsCapabilitiesDocumentTileMatrixSet(nd);
               _tileMatrixSets.Add(l);
            }
            return _tileMatrixSets;
         }
      }

      public WmtsCapabilitiesDocumentService Service
      {
         // Not cached: each access wraps the root Capabilities element in a new object.
         get { return new WmtsCapabilitiesDocumentService(XmlDocument.SelectSingleNode("//def:Capabilities", WmtsNamespaceManager)); }
      }
   }

   /// <summary>
   /// One Contents/Layer element. Its values feed the tile URL template built by
   /// OGCToLtConverter.GetLtFormattedUrl.
   /// </summary>
   public class WmtsCapabilitiesDocumentLayer : WmtsCapabilitiesObject
   {
      internal WmtsCapabilitiesDocumentLayer(XmlNode baseNode) : base(baseNode)
      {
      }

      public string Title
      {
         get
         {
            return GetLocalizedValue("ows:Title");
         }
      }

      public string Abstract
      {
         get
         {
            return GetLocalizedValue("ows:Abstract");
         }
      }

      /// <summary>
      /// Resource URL for this layer, example is for KVP requests
      /// http://doc.geoserver.org/v2.7/en/user/services/wmts/reference.html#example-kvp-get-request-for-tiles-picture-http-request
      /// 
      /// http://localhost:8080/geoserver/bundle/ams_fp3_demo_data/wmts/1.0.0/bluemarble_ams_fp3_demo_data/{Style}/default/{TileMatrixSet}/{TileMatrix}/{TileRow}/{TileCol}.png?format_options=dpi:113;
      /// This must be remapped in the form:
      /// http://localhost:8080/geoserver/bundle/ams_fp3_demo_data/wmts/1.0.0/bluemarble_ams_fp3_demo_data/[Level]/[Col]/[Row].png?format_options=dpi:113;
      /// </summary>
      public string ResourceUrl
      {
         get
         {
            // Only a ResourceURL whose resourceType is 'tile' counts, and if there are several,
            // the first one in document order is used.
            return GetValue("def:ResourceURL[@resourceType='tile']/@template");
         }
      }
      private string GetTileServiceUrl()
      {
         var relativeUrl = "";
         // Searched in the whole owner document, not in the layer node, so every layer gets the
         // same GetTile endpoint.
         var nd = BaseNode.OwnerDocument.SelectSingleNode(
            "//ows:OperationsMetadata/ows:Operation[@name='GetTile']/ows:DCP/ows:HTTP/ows:Get/@xlink:href",
            WmtsNamespaceManager);
         if (nd == null)
         {
            return null;
         }
         // The href is used exactly as written, so the query string below is joined to it directly
         // with no separator added.
         relativeUrl = nd.Value;
         // The layer ID and format are inserted here, while {Style}, {TileMatrixSet},
         // {TileMatrix}, {TileRow} and {TileCol} are left for GetLtFormattedUrl to substitute.
         var url = relativeUrl + "SERVICE=WMTS&REQUEST=GetTile&VERSION=1.0.0&Layer=" + ID + "&Style={Style}&Format=" + ImageFormat + "&TileMatrixSet={TileMatrixSet}&TileMatrix={TileMatrix}&TileRow={TileRow}&TileCol={TileCol}";
         return url;
      }

      /// <summary>
      /// TileUrl
      /// </summary>
      public string TileUrl
      {
         get
         {
            // A non-empty RESTful template takes precedence. The KVP form is used only when it is
            // missing or empty, and null comes back when neither is present.
            var resUrl = ResourceUrl;
            if (!string.IsNullOrEmpty(resUrl))
            {
               return resUrl;
            }
            return GetTileServiceUrl();
         }
      }

      public string PredefinedServiceName
      {
         get
         {
            return GetLocalizedValue("def:PredefinedServiceName");
         }
      }

      public string StyleID
      {
         get
         {
            // Identifier of the first Style element; null when the layer declares no style, in
            // which case GetLtFormattedUrl leaves {Style} unresolved.
            return GetValue("def:Style/ows:Identifier");
         }
      }

      public string StyleLegendUrl
      {
         get
         {
            return GetValue("def:Style/def:LegendURL/@xlink:href");
         }
      }


      public string ImageFormat
      {
         get
         {
            return GetValue("def:Format");
         }
      }

      public string TimeID
      {
         get
         {
            // Default value of the Dimension whose identifier is 'Time', used for the {Time}
            // placeholder.
            return GetValue("def:Dimension[ows:Identifier='Time']/def:Default");
         }
      }

      public IEnumerable<string> TileMatrixSetIDs
      {
         get
         {
            // One value per TileMatrixSetLink. Evaluated lazily, so the nodes are queried again on
            // every enumeration.
            return GetValues("def:TileMatrixSetLink/def:TileMatrixSet");
         }
      }


      /// <summary>
      /// LatLonBounds
      /// </summary>
      public RectangleF LatLonBounds
      {
         get
         {
            var rc = RectangleF.Empty;
            // A missing or unreadable corner comes back as PointF.Empty.
            var ll = GetPoint("ows:WGS84BoundingBox/ows:LowerCorner");
            var ur = GetPoint("ows:WGS84BoundingBox/ows:UpperCorner");
            var rcBox = new RectangleF(new List<PointF>
            {
               ll, ur
            });
            return rcBox;
         }
      }


      /// <summary>
      /// ProjectedBounds
      /// </summary>
      public RectangleF ProjectedBounds
      {
         get
         {
            var rc = RectangleF.Empty;
            // BoundingBox in the layer's own CRS, as opposed to the WGS84BoundingBox read by
            // LatLonBounds.
            var ll = GetPoint("ows:BoundingBox/ows:LowerCorner");
            var ur = GetPoint("ows:BoundingBox/ows:UpperCorner");
            var rcBox = new RectangleF(new List<PointF>
            {
               ll, ur
            });
            return rcBox;
         }
      }


   }

   /// <summary>
   /// Service metadata read relative to the root Capabilities element.
   /// </summary>
   public class WmtsCapabilitiesDocumentService : WmtsCapabilitiesObject
   {
      internal WmtsCapabilitiesDocumentService(XmlNode baseNode) : base(baseNode)
      {
      }
      public string Title { get { return GetLocalizedValue("ows:ServiceIdentification/ows:Title"); } }
      public string Abstract { get { return GetLocalizedValue("ows:ServiceIdentification/ows:Abstract"); } }
      public string Fees { get { return GetLocalizedValue("ows:ServiceIdentification/ows:Fees"); } }

      public string ProviderName { get { return GetLocalizedValue("ows:ServiceProvider/ows:ProviderName"); } }
      public string ProviderLink { get { return GetValue("ows:ServiceProvider/ows:ProviderSite/@xlink:href"); } }
      /// <summary>
      /// Keywords matching the language filter, one string per Keyword element.
      /// </summary>
      public IEnumerable<string> Keywords { get { return GetLocalizedValues("ows:ServiceIdentification/ows:Keywords/ows:Keyword"); } }
   }

   /// <summary>
   /// One TileMatrix (zoom level) inside a TileMatrixSet.
   /// </summary>
   public class WmtsCapabilitiesDocumentTileMatrix : WmtsCapabilitiesObject
   {
      internal WmtsCapabilitiesDocumentTileMatrix(XmlNode baseNode) : base(baseNode)
      {
      }
      /// <summary>
      /// Numeric ID which are ascending with zoomlevel, i.e. higher detailed.
      /// </summary>
      public int NumericID
      {
         // The identifier must parse as a plain integer; an identifier such as "EPSG:3857:5" or a
         // missing one yields -1, which GetLtTileSystem rejects.
         get { return GetValue("ows:Identifier", -1); }
      }

      /// <summary>
      /// TopLeftCorner
      /// </summary>
      public PointF TopLeftCorner
      {
         get
         {
            return GetPoint("def:TopLeftCorner");
         }
      }

      /// <summary>
      /// ScaleDenominator
      /// </summary>
      public float ScaleDenominator
      {
         get
         {
            // Parsed with invariant XML number rules, so "559082264.0287178" reads the same under
            // any culture; 1 is used when the value is missing or unparsable.
            return GetValue("def:ScaleDenominator", 1f);
         }
      }

      /// <summary>
      /// TileWidth
      /// </summary>
      public int TileWidth
      {
         get
         {
            // 256 is used when the element is missing or not an integer.
            return GetValue("def:TileWidth", 256);
         }
      }

      /// <summary>
      /// TileHeight
      /// </summary>
      public int TileHeight
      {
         get
         {
            return GetValue("def:TileHeight", 256);
         }
      }

      /// <summary>
      /// MatrixWidth
      /// </summary>
      public int MatrixWidth
      {
         get
         {
            // 1 is used when the element is missing, which matches the single-tile top level that
            // GetLtTileSystem requires.
            return GetValue("def:MatrixWidth", 1);
         }
      }

      /// <summary>
      /// MatrixHeight
      /// </summary>
      public int MatrixHeight
      {
         get
         {
            return GetValue("def:MatrixHeight", 1);
         }
      }
   }

   public class WmtsCapabilitiesDocumentTileMatrixSet : WmtsCapabilitiesObject
   {
      /// <summary>
      /// Null until TileMatrices is first read; afterwards it holds the built list for the lifetime
      /// of this wrapper.
      /// </summary>
      private IEnumerable<WmtsCapabilitiesDocumentTileMatrix> _tileMatrices;
      internal WmtsCapabilitiesDocumentTileMatrixSet(XmlNode baseNode) : base(baseNode)
      {
      }
      public string SupportedCRs { get { return GetValue("ows:SupportedCRS"); } }
      public string WellKnownScaleSet { get { return GetValue("def:WellKnownScaleSet"); } }
      /// <summary>
      /// -1 when absent or not an integer.
      /// </summary>
      public int MaxTileMatrixID { get { return GetValue("def:MaxTileMatrixID", -1); } }
      public IEnumerable<WmtsCapabilitiesDocumentTileMatrix> TileMatrices
      {
         get
         {
            if (_tileMatrices != null)
            {
               return _tileMatrices;
            }
            var list = new List<WmtsCapabilitiesDocumentTileMatrix>();
            // Only TileMatrix elements directly under this set are taken, in document order.
            foreach (XmlNode nd in BaseNode.SelectNodes("def:TileMatrix", WmtsNamespaceManager))
            {
               if (nd != null)
               {
                  list.Add(new WmtsCapabilitiesDocumentTileMatrix(nd));
               }
            }
            // Because the document also caches its set wrappers, repeated calls such as
            // GetLtTileSystem reuse these same matrix objects.
            _tileMatrices = list;
            return _tileMatrices;
         }
      }

      /// <summary>
      /// ProjectedBounds
      /// </summary>
      public RectangleF ProjectedBounds
      {
         get
         {
            // An empty result makes GetLtTileSystem derive the bounds from the top-left corner and
            // scale of the lowest matrix instead.
            var rc = RectangleF.Empty;
            var ll = GetPoint("ows:BoundingBox/ows:LowerCorner");
            var ur = GetPoint("ows:BoundingBox/ows:UpperCorner");
            var rcBox = new RectangleF(new List<PointF>
            {
               ll, ur
            });
            return rcBox;
         }
      }


      /// <summary>
      /// LatLonBounds
      /// </summary>
      public RectangleF LatLonBounds
      {
         get
         {
            var rc = RectangleF.Empty;
            var ll = GetPoint("ows:WGS84BoundingBox/ows:LowerCorner");
            var ur = GetPoint("ows:WGS84BoundingBox/ows:UpperCorner");
            var rcBox = new RectangleF(new List<PointF>
            {
               ll, ur
            });
            return rcBox;
         }
      }

   }
}
