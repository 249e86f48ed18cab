/*
 * Names the selectable feature levels by number; Default is an alias for EM92, value 92.
 */
using System.ComponentModel;

namespace BriveVik.WindowlessComponents
{
    [DefaultValue(FeatureSet.Default)]
    public enum FeatureSet
    {
        EM91 = 91,
        EM92 = 92,
        EM93 = 93,
        Default = EM92,
    }
}
