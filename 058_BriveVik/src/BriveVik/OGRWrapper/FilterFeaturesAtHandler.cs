/*
 * Feature handler that passes to a caller-supplied callback only those features whose geometry
 * contains a fixed query point, and lets every other feature continue.
 */
using System;
using BriveVik.Drawing;
using BriveVik.OGRWrapper.Geometries;

namespace BriveVik.OGRWrapper
{
	using Geometry = BriveVik.OGRWrapper.Geometries.Geometry;

	internal class FilterFeaturesAtHandler
	{
		private PointF m_ptQuery ;

		private FeatureOperation m_delegateCallback;

		public FilterFeaturesAtHandler(PointF ptQuery, FeatureOperation delegateCallback)
		{
			if (delegateCallback == null)
			{
				throw new ArgumentNullException("delegateCallback");
			}

			m_ptQuery = ptQuery;
			m_delegateCallback = delegateCallback;
		}

		public FeatureOperationResult HandleFeature(FeatureInfos featureInfos)
		{
			if (featureInfos == null)
			{
				throw new ArgumentNullException("featureInfos");
			}

			// A feature without geometry is skipped with Continue, as is any feature whose
			// geometry does not contain the point.
			Geometry geometry = featureInfos.CreateGeometry();
			if (geometry == null)
			{
				return FeatureOperationResult.Continue;
			}

			if (!geometry.Contains(m_ptQuery))
			{
				return FeatureOperationResult.Continue;
			}

			// The callback's result is returned unchanged, so for matching features the callback
			// alone chooses the result.
			return m_delegateCallback(featureInfos);
		}
    }
}
