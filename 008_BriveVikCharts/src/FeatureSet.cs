/*
 * Feature-set enum whose DefaultValue attribute names Default.
 */
using System.Xml.Serialization;
using System.ComponentModel;


namespace BriveVik.Charts
{
    [DefaultValue(FeatureSet.Default)]
    public enum FeatureSet
    {
        EM91 = 91,
        EM92 = 92,
        EM93 = 93,
        /// <summary>
        /// int.MaxValue places Default above all numbered members.
        /// </summary>
        Default = int.MaxValue
    }
}
