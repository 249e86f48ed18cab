namespace BriveVik.Easymap.App.Doc.Attributes {

    /// <summary>
    /// forceDeletion makes deleting a bound component also delete the binding.
    /// </summary>
    public enum BindingType {
        normal = 1,
        forceDeletion = 2,
        // A link that neither deletes nor keeps alive the other end (no dependency).
        Weak = 3
    }

    /// <summary>
    /// Which binding end must be unique; Both (3) is BindFrom and BindTo together.
    /// </summary>
    public enum SingletonBindingTypes {
        None = 0,
        BindFrom = 1,
        BindTo = 2,
        Both = 3,
        SingletonType = 4
    }
}
