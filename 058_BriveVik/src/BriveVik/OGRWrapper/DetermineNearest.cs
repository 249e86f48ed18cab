using System;
using BriveVik.Drawing;
using BriveVik.OGRWrapper.Geometries;

namespace BriveVik.OGRWrapper
{
	using Geometry = BriveVik.OGRWrapper.Geometries.Geometry;

	/// <summary>
	/// Contains a delegate, that allows the fetching of the nearest FID
	/// to a specific location within a specific maximum distance on a dataset.
	///
	/// This is only used, if the dataset was opened in metadata-collecting-mode
	/// </summary>
	internal class DetermineNearest
	{

        double m_minDist;
		PointF m_ptQuery;
		double m_searchRadius;

		FeatureID m_nearestFID ;

		public DetermineNearest(PointF ptQuery, double searchRadius)
		{
			// Starting at double.MaxValue means any smaller distance from the first measured
			// feature is taken as the nearest so far.
			m_minDist = double.MaxValue;
			m_ptQuery = ptQuery;
			m_searchRadius = searchRadius;
		}

		public FeatureOperationResult HandleFeature(FeatureInfos featureInfos)
		{
			if (featureInfos == null)
			{
				throw new ArgumentNullException("featureInfos");
			}

			Geometry geometry = featureInfos.CreateGeometry();
			if (geometry == null)
			{
				return FeatureOperationResult.Continue;
			}

			double distance = geometry.GetDistanceTo(m_ptQuery, m_searchRadius);
			// Only a feature within the search radius counts (the box also gives features whose bounds merely reach it).
			if (distance <= m_searchRadius && distance < m_minDist)
			{
				m_nearestFID = featureInfos.FID;
				m_minDist = Math.Min(m_minDist, distance);
				// The radius shrinks to the best distance found so far, so later searches use a
				// tighter bound. For example, a radius of 10 with a first hit at 4 becomes 4.
				m_searchRadius = Math.Min(m_searchRadius, m_minDist);
			}

			((IDisposable)geometry).Dispose();
			return FeatureOperationResult.Continue;
		}

		/// <summary>
		/// Stays null when no feature gave a distance below double.MaxValue, for example on an
		/// empty layer or when only null geometries were seen.
		/// </summary>
		public FeatureID GetNearestFID()
		{
			return m_nearestFID;
		}
	}

}
