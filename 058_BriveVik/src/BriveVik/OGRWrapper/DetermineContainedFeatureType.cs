/*
 * Feature handler that records the type of each feature it is given, and returns End once it meets
 * a feature whose type is neither Invalid nor Mixed.
 */
using System;

namespace BriveVik.OGRWrapper
{
    internal class DetermineContainedFeatureType
    {
        public FeatureOperationResult HandleFeature(FeatureInfos featureInfos)
        {
            if (featureInfos == null)
            {
                throw new ArgumentNullException("featureInfos");
            }
            FeatureOperationResult mRes;

            FeatureType curType = featureInfos.FeatureType;
            // Overwritten on every call, so GetFeatureType reports the type of the last feature
            // handled; before any call it stays Invalid.
            m_featureType = curType;
            if (curType != FeatureType.Invalid && curType != FeatureType.Mixed)
            {
                mRes = FeatureOperationResult.End;
            }
            else
            {
                mRes = FeatureOperationResult.Continue;
            }

            return mRes;
        }

        public FeatureType GetFeatureType()
        {
            return m_featureType;
        }

        private FeatureType m_featureType = FeatureType.Invalid;
    }
}
