/*
 * Point stored in its native spatial reference and converted on request into another reference
 * through ProjectionCache. Conversion works like GeoBounds: no projection is used for null or
 * identical references. Invalid coordinates and failed projections give an empty point. A virtual
 * AfterProjection hook lets subclasses adjust the projected point.
 */
using System;
using System.Diagnostics;
using BriveVik.Common.Logging;
using BriveVik.Common.Spatial;
using BriveVik.Drawing;
using BriveVik.Projection;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers
{
	[DebuggerDisplay("Lat={ToPointWgs84().Y}, Lon={ToPointWgs84().X}, NativeSpatialReference={NativeSpatialReference}, Type={GetType()}")]
	public class GeoCoordinate : IGeoCoordinate
	{
		public GeoCoordinate(PointF coordinate, SpatialReference spatialReference)
		{
			NativeCoordinate = coordinate;
			NativeSpatialReference = spatialReference;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GeoCoordinate"/> class with <see cref="SpatialReference.LatLonWGS84"/> as projection.
		/// </summary>
		/// <param name="coordinate">The coordinate.</param>
		public GeoCoordinate(LatLng coordinate)
		{
			// Longitude goes to X and latitude to Y, each narrowed from double to float.
			NativeCoordinate = new PointF((float)coordinate.Lon, (float)coordinate.Lat);
			NativeSpatialReference = SpatialReference.LatLonWGS84;
		}

		public static implicit operator GeoCoordinate(LatLng coordinate)
		{
			return new GeoCoordinate(coordinate);
		}

		public PointF NativeCoordinate { get; private set; }
		public SpatialReference NativeSpatialReference { get; private set; }

		protected virtual PointF AfterProjection(PointF fpt, SpatialReference spatialReference)
		{
			return fpt;
		}

		PointF IGeoCoordinate.ToPoint(SpatialReference spatialReference)
		{
			try
			{
				// With a null target even an invalid coordinate returns its native point, because
				// no projection is looked up.
				if (!this.IsValid() && spatialReference != null)
				{
					return PointF.Empty;
				}

				var projected = NativeCoordinate;
				var projection = GetProjectionTo(spatialReference);
				if (projection != null && !projection.IsIdentity)
				{
					projected = projection.Transform(projected);
				}
				// The hook also runs when no projection was applied.
				projected = AfterProjection(projected, spatialReference);
				return projected;
			}
			catch (Exception ex)
			{
				// Errors from the projection or the hook are traced and yield an empty point
				// instead of an exception.
				TraceHelper.TraceError(ex, true);
				return PointF.Empty;
			}
		}

		public PointF ToPointWgs84()
		{
			return ((IGeoCoordinate)this).ToPoint(SpatialReference.LatLonWGS84);
		}

		protected virtual Projection.Projection GetProjectionTo(SpatialReference spatialReference)
		{
			if (spatialReference == null || spatialReference == NativeSpatialReference || 
				(SpatialReference.IsNullOrEmpty(NativeSpatialReference) && SpatialReference.IsNullOrEmpty(spatialReference)))
			{
				return null;
			}

			return ProjectionCache.Instance.Get(NativeSpatialReference, spatialReference);
		}

		SpatialReference IGeoCoordinate.GetNativeSpatialReference()
		{
			return NativeSpatialReference;
		}

		/// <summary>
		/// Valid means only that a native reference is set; the coordinate values themselves are
		/// not checked.
		/// </summary>
		public bool IsValid()
		{
			return NativeSpatialReference != null;
		}
	}
}
