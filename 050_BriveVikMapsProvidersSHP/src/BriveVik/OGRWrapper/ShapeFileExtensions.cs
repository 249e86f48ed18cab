/*
 * Extension helpers over an OGR layer: two collect the IDs of features within a rectangle or at a
 * point through the layer's per-feature callback, and one builds a single feature's geometry.
 */
using BriveVik.Drawing;
using BriveVik.OGRWrapper.Geometries;

namespace BriveVik.OGRWrapper
{
	using Geometry = BriveVik.OGRWrapper.Geometries.Geometry;

	static class ShapeFileExtensions
	{
		public static FeatureIDCollection GetFeaturesIn(this Layer shapeFile, RectangleF frt)
		{
			FeatureIDCollection featureIDs = [];
			// None requests no extra data because only the FID is kept; returning Continue keeps
			// the walk going over all matches.
			shapeFile.ForEachFeatureIn(frt, RequiredFeatureInfos.None, delegate (FeatureInfos _featureInfo)
			{
				featureIDs.Add(_featureInfo.FID);
				return FeatureOperationResult.Continue;
			});
			return featureIDs;
		}

		public static FeatureIDCollection GetFeaturesAt(this Layer shapeFile, PointF fpt)
		{
			FeatureIDCollection featureIDs = new FeatureIDCollection();
			shapeFile.ForEachFeatureAt(fpt, RequiredFeatureInfos.None, delegate (FeatureInfos _featureInfo)
			{
				featureIDs.Add(_featureInfo.FID);
				return FeatureOperationResult.Continue;
			});
			return featureIDs;
		}

		public static Geometry CreateGeometry(this Layer shapeFile, FeatureID fid)
		{
			FeatureInfos featureInfos = shapeFile.GetFeatureInfos(fid, RequiredFeatureInfos.Geometry);
			// A layer that yields no infos for this ID gives null rather than an exception.
			if (featureInfos != null)
			{
				return featureInfos.CreateGeometry();
			}
			return null;
		}
	}
}
