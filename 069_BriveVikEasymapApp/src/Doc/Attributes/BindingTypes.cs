namespace BriveVik.Easymap.App.Doc.Attributes {

    /// <summary>
    /// forceDeletion makes deleting a bound component also delete the binding.
    /// </summary>
    public enum BindingType {
        normal = 1,
        forceDeletion = 2,
        // A link that neither deletes nor keeps alive the other end (no dependency).
        Weak = 3,
        // Names the add-ins use for the side of a binding; the binding engine only stores the
        // kind, so these behave like normal (the bound component is not deleted with it).
        AtRunTime = normal,
        Shadow = normal,
        ReadWrite = normal,
        ReadOnly = normal,
        Input = normal,
        Output = normal,
        Dynamic = normal,
        Static = normal,
        To = normal,
        From = normal,
        BindFrom = normal,
        BindTo = normal,
        Unidirectional = normal,
        OneWay = normal,
        Immutable = normal,
        // A layer bound to the structure it shows (a point or district level's layers) goes with the structure.
        Layer = forceDeletion,
        LTDocument = normal,
        Description = normal,
        SelectFromTargetDoc = normal
    }

    /// <summary>
    /// Which binding end must be unique; Both (3) is BindFrom and BindTo together.
    /// </summary>
    public enum SingletonBindingTypes {
        None = 0,
        BindFrom = 1,
        BindTo = 2,
        Both = 3,
        SingletonType = 4,
        // Only one binding per BindFrom component: the same as BindFrom.
        PerBindFromComponent = BindFrom,
        PerBindFrom = BindFrom,
        From = BindFrom
    }
}
