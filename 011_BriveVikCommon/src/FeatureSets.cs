using System.ComponentModel;

namespace BriveVik.Common {
    [DefaultValue(FeatureSets.Default)]
    public enum FeatureSets {
        EM91 = 91,
        EM92,
        EM93,
        EM94,
        EM100 = 100,
        EM101,
        EM102,
        Default = int.MaxValue,
        // The full feature set: below it (older feature sets) the business features such as data reports are off.
        Business = Default
    }
}
