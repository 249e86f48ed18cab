using BriveVik.Maps.Providers.OgcApi.Tiles;
using BriveVik.Projection;
using System;
using System.Xml;

namespace BriveVik.Maps.Providers.OgcApi.Wmts.Helper
{
   /// <summary>
   /// SpatialReferenceExtractor.
   /// WMTS supports a number of OGC procedures and conventions to describe the positioning of images.
   /// This SpatialReference Extractor is obviously the greatest limitation when trying to use
   /// only supported OGC projections - the BriveVik ones.
   /// </summary>
   public static class SpatialReferenceExtractor
   {
      /// <summary>
      /// The method transforms an OGC SpatialReference to an BriveVik
      /// SpatialReferenceEntry. If the passed string is null or the
      /// projection cannot be mapped to an BriveVik SR, null is returned. 
      /// </summary>
      /// <param name="ogcNodeValue">OGC coordinate reference system identifier, e.g. a URN containing an EPSG code.</param>
      public static SpatialReference GetSpatialReference(string ogcNodeValue)
      {
         // Null is returned for null, empty, unparsable or engine-unsupported CRS strings.
         if (string.IsNullOrEmpty(ogcNodeValue))
         {
            return null;
         }
         var epsg = GetEpsg(ogcNodeValue);
         if (epsg < 0)
         {
            return null;
         }

         var sr = SpatialReference.FromEpsg(epsg);

         if (!IsProjectionSupported(sr))
         {
            return null;
         }
         return sr;
      }

      /// <summary>
      /// Try to find an EPSG number by the URN, including common aliases such as Google's 900913.
      /// </summary>
      public static int GetEpsg(string urn)
      {
         if (urn == null)
         {
            return -1;
         }
         // Both "CRS84" URNs and OGC URLs end this way and are read as WGS84 lat/lon.
         if (urn.ToUpper().EndsWith("CRS84"))
         {
            return 4326;
         }
         if (urn.Contains("EPSG:"))
         {
            int lastColon = urn.LastIndexOf(':');
            // Uses the text after the last colon, so "urn:ogc:def:crs:EPSG::3857" gives 3857.
            // Non-numeric text returns -1.
            int epsg;
            try
            {
               epsg = XmlConvert.ToInt32(urn.Substring(lastColon + 1));
            }
            catch (FormatException)
            {
               return -1;
            }
            catch (OverflowException)
            {
               return -1;
            }
            if (epsg == 900913)
               epsg = 3857;
            return epsg;
         }
         return -1;
      }

      /// <summary>
      /// Support is tested by letting the tile system setter reject the reference; any exception
      /// counts as unsupported.
      /// </summary>
      private static bool IsProjectionSupported(SpatialReference htProjSettings)
      {
         try
         {
            var ts = new TileSystem();
            ts.ProjectionSettings = htProjSettings;
            return true;
         }
         catch
         {
            return false;
         }
      }
   }
}
