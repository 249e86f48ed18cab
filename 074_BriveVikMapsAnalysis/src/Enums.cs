/*
 * Declares the kinds of binding descriptor and the feature sets, with Default as the declared
 * default set.
 */
namespace BriveVik.Maps.Analysis
{
    public enum BindingDescriptorType
    {
        Owns,
        Uses,
        Weak
    }

    [System.ComponentModel.DefaultValue(FeatureSet.Default)]
    public enum FeatureSet
    {
        EM91=91,
        EM92=92,
        EM93=93,
        /// <summary>
        /// int.MaxValue puts Default numerically above 91, 92 and 93.
        /// </summary>
        Default=int.MaxValue
    }
}
