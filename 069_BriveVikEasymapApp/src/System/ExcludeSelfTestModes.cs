namespace System {

    /// <summary>
    /// Whether instances are compared by reference or by name.
    /// </summary>
    public enum ExcludeSelfTestModes {
        CompareInstances = 0,
        CompareNames = 1
    }
}
