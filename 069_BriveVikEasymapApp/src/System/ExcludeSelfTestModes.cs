namespace System {

    /// <summary>
    /// Whether instances are compared by reference or by name.
    /// </summary>
    public enum ExcludeSelfTestModes {
        CompareInstances = 0,
        CompareNames = 1,
        /// <summary>
        /// Drops every candidate that depends on the data source through any binding, not only
        /// the ones deleted with it.
        /// </summary>
        DependentOn = 2
    }
}
