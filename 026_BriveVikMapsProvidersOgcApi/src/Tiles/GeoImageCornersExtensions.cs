/*
 * Tests whether image corners overlap other corners or geo bounds. Both sides are brought into one
 * spatial reference through ToImageCorners or ToRectangle, and the rectangle test then runs on
 * plain coordinates. LatLon WGS84 serves as the shared reference when the compared references are
 * different instances.
 */
using BriveVik.Projection;

namespace BriveVik.Maps.Providers.OgcApi.Tiles
{
   /// <summary>
   /// Extensions for GeoImageCorners
   /// </summary>
   public static class GeoImageCornersExtensions
   {
      /// <summary>
      /// IntersectsWith
      /// </summary>
      /// <param name="ic1"></param>
      /// <param name="ic2"></param>
      /// <returns></returns>
      public static bool IntersectsWith(this GeoImageCorners ic1, GeoImageCorners ic2)
      {
         var sr1 = ic1.GetNativeSpatialReference();
         var sr2 = ic1.GetNativeSpatialReference();
         // Both values come from ic1, so the comparison holds and sr is ic1's native reference.
         var sr = ReferenceEquals(sr1, sr2) ? sr1 : SpatialReference.LatLonWGS84;
         // ic1 is returned untransformed, and only ic2 is projected into sr.
         return ic1.ToImageCorners(sr).IntersectsWith(ic2.ToImageCorners(sr));
      }

      /// <summary>
      /// IntersectsWith with IGeoBounds
      /// </summary>
      /// <param name="ic1"></param>
      /// <param name="gb"></param>
      /// <returns></returns>
      public static bool IntersectsWith(this GeoImageCorners ic1, IGeoBounds gb)
      {
         var sr1 = ic1.GetNativeSpatialReference();
         var sr2 = ic1.GetNativeSpatialReference();
         var sr = ReferenceEquals(sr1, sr2) ? sr1 : SpatialReference.LatLonWGS84;
         // gb.ToRectangle projects the bounds into sr before the rectangle test.
         return ic1.ToImageCorners(sr).IntersectsWith(gb.ToRectangle(sr));
      }

   }

}
