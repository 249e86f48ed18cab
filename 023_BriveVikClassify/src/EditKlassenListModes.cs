namespace BriveVik.Classify {
    /// <summary>
    /// Selects how the class list is edited: as value ranges or as discrete values.
    /// </summary>
    public enum EditKlassenListModes {
        VonBis,
        Diskret,
        // Further names the callers use for the two modes.
        Normal = VonBis,
        All = VonBis,
        BelegungSymbole = Diskret,
        Merkmale = Diskret
    }
}
