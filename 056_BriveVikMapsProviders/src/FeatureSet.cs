/*
 * Names the provider feature sets and marks Default as the default value.
 */
using System.ComponentModel;
using BriveVik.Geometry;

namespace BriveVik.Maps.Providers
{
    [DefaultValue(FeatureSet.Default)]
    public enum FeatureSet
    {
        EM91 = 91,
        EM92 = 92,
        EM93 = 93,
        Default = int.MaxValue,
    }
}
