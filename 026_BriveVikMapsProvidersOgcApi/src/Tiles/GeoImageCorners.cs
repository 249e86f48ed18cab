/*
 * Pairs a set of image corners with the spatial reference they are expressed in, and reprojects
 * them only when asked. ToImageCorners looks up a projection from the native reference to the
 * requested one in ProjectionCache and transforms the corners, or returns them unchanged when no
 * projection is needed. The corner, center and state properties always read the native corners and
 * never reproject. FromGeoBounds and FromRectangle build instances, and GetBounds and the debugger
 * display go through ToImageCorners. Both fields are set once in the constructor and never change
 * afterwards.
 */
using BriveVik.Projection;
using System.Diagnostics;

namespace BriveVik.Maps.Providers.OgcApi.Tiles
{
   /// <summary>
   /// GeoImageCorners
   /// </summary>
   [DebuggerDisplay("NorthWest = {ToImageCornersLatLonWgs84().NorthWest}, NorthEast = {ToImageCornersLatLonWgs84().NorthEast}, SouthWest = {ToImageCornersLatLonWgs84().SouthWest}, SouthEast = {ToImageCornersLatLonWgs84().SouthEast}")]
   public class GeoImageCorners
   {
      #region |  Fields  |

      /// <summary>
      /// Corners in native coordinates; every property and transform starts from these.
      /// </summary>
      private ImageCorners nativeImageCorners;
      /// <summary>
      /// Reference the native corners are expressed in; it is the source side of every projection
      /// lookup.
      /// </summary>
      private SpatialReference nativeReference;


      #endregion

      #region |  Constructors  |

      /// <summary>
      /// ctor
      /// </summary>
      /// <param name="imageCorners"></param>
      /// <param name="spatialReference"></param>
      public GeoImageCorners(ImageCorners imageCorners, SpatialReference spatialReference)
      {
         nativeImageCorners = imageCorners;
         nativeReference = spatialReference;
      }

      #endregion

      #region |  Methods  |

      public SpatialReference GetNativeSpatialReference()
      {
         return nativeReference;
      }

      protected Projection.Projection GetProjectionTo(SpatialReference spatialReference)
      {
         // No projection is needed when the target is null, is the very same instance as the
         // native reference, or when both references are empty. An equal but distinct instance is
         // not matched here, so it still goes through the cache.
         if (spatialReference is null || ReferenceEquals(spatialReference, nativeReference) ||
             SpatialReference.IsNullOrEmpty(nativeReference) && SpatialReference.IsNullOrEmpty(spatialReference))
         {
            return null;
         }
         // The cache returns the projection for the pair native → target.
         return ProjectionCache.Instance.Get(nativeReference, spatialReference);
      }

      public ImageCorners ToImageCorners(SpatialReference spatialReference)
      {
         var proj = GetProjectionTo(spatialReference);
         if (proj is null)
         {
            // With no projection, the stored native corners are returned as they are.
            return nativeImageCorners;
         }
         var retImageCorners = nativeImageCorners.Transform(proj);
         return retImageCorners;
      }

      public ImageCorners ToImageCornersLatLonWgs84()
      {
         return ToImageCorners(SpatialReference.LatLonWGS84);
      }

      #endregion

      #region |  Properties  |

      /// <summary>
      /// NorthWest.
      /// </summary>
      public IGeoCoordinate NorthWest
      {
         get
         {
            // Each access builds a new GeoCoordinate from the native corner, tagged with the
            // native reference; nothing is transformed.
            return new GeoCoordinate(nativeImageCorners.NorthWest, nativeReference);
         }
      }

      /// <summary>
      /// NorthEast.
      /// </summary>
      public IGeoCoordinate NorthEast
      {
         get
         {
            return new GeoCoordinate(nativeImageCorners.NorthEast, nativeReference);
         }
      }

      /// <summary>
      /// SouthWest.
      /// </summary>
      public IGeoCoordinate SouthWest
      {
         get
         {
            return new GeoCoordinate(nativeImageCorners.SouthWest, nativeReference);
         }
      }

      /// <summary>
      /// SouthEast.
      /// </summary>
      public IGeoCoordinate SouthEast
      {
         get
         {
            return new GeoCoordinate(nativeImageCorners.SouthEast, nativeReference);
         }
      }

      /// <summary>
      /// Center.
      /// </summary>
      public IGeoCoordinate Center
      {
         get
         {
            return new GeoCoordinate(nativeImageCorners.Center, nativeReference);
         }
      }

      /// <summary>
      /// All points in sequence: NorthWest, NorthEast, SouthEast, SouthWest.
      /// </summary>
      public IGeoCoordinate[] Points
      {
         get
         {
            // Each call creates four new coordinate objects, so reading the array twice gives
            // different instances.
            return new IGeoCoordinate[] { NorthWest, NorthEast, SouthEast, SouthWest };
         }
      }

      /// <summary>
      /// IsEmpty.
      /// </summary>
      public bool IsEmpty
      {
         get
         {
            // Delegates to the native corners; it does not reflect any reprojection.
            return nativeImageCorners.IsEmpty;
         }
      }

      /// <summary>
      /// IsLinear.
      /// </summary>
      public bool IsLinear
      {
         get
         {
            return nativeImageCorners.IsLinear;
         }
      }

      /// <summary>
      /// IsValid.
      /// </summary>
      public bool IsValid
      {
         get
         {
            return nativeImageCorners.IsValid;
         }
      }

      #endregion

      #region |  Static  |


      /// <summary>
      /// Static ctor
      /// </summary>
      /// <param name="r"></param>
      /// <returns></returns>
      public static GeoImageCorners FromGeoBounds(IGeoBounds r)
      {
         // Reading the rectangle in the bounds' own native reference means ToRectangle does not
         // reproject, so the stored corners keep their original coordinates.
         var nsr = r.GetNativeSpatialReference();
         var ic = (ImageCorners)r.ToRectangle(nsr);
         var desc = new GeoImageCorners(ic, nsr);
         return desc;

      }

      /// <summary>
      /// Static ctor
      /// </summary>
      /// <param name="r"></param>
      /// <param name="sr"></param>
      /// <returns></returns>
      public static GeoImageCorners FromRectangle(Drawing.RectangleF r, SpatialReference sr)
      {
         // The rectangle is taken to be in sr already; it is converted to corners without any
         // reprojection.
         var ic = (ImageCorners)r;
         var desc = new GeoImageCorners(ic, sr);
         return desc;

      }

      /// <summary>
      /// Calculates GeoBounds based on spatial reference.
      /// </summary>
      /// <param name="spatialReference"></param>
      /// <returns></returns>
      public Drawing.RectangleF GetBounds(SpatialReference spatialReference)
      {
         // Bounds of the corners after ToImageCorners; with a null target or the native reference
         // itself, these are the native bounds.
         return ToImageCorners(spatialReference).Bounds;

      }




      #endregion

   }
}
