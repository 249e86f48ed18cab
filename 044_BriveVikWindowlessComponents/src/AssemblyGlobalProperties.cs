/*
 * Holds one process-wide FeatureSet, seeded from the shared Features setting and readable or
 * replaceable by any caller through the static property.
 */
using BriveVik.Common;
namespace BriveVik.WindowlessComponents
{
    public static class AssemblyGlobalProperties
    {
        /// <summary>
        /// A setting of int.MaxValue falls back to Default, which is EM92.
        /// </summary>
        static private FeatureSet m_featureSet = (FeatureSet)((int)Features.FeatureSet == int.MaxValue ? (int)FeatureSet.Default : (int)Features.FeatureSet);

        static public FeatureSet FeatureSet
        {
            get { return m_featureSet; }
            set { m_featureSet = value; }
        }
    }
}
