using System.Xml.Serialization;
using System.ComponentModel;

namespace BriveVik.Classify
{
    #region Enumerations

    /// <summary>
    /// Default uses int.MaxValue, so it stays above every numbered variant.
    /// </summary>
    [DefaultValue(FeatureSet.Default)]
    public enum FeatureSet { EM91=91, EM92=92, EM93=93, Default=int.MaxValue,
        // Name the callers use for the first feature set with the sum column.
        Version201=EM91 }

    #endregion Enumerations
}
