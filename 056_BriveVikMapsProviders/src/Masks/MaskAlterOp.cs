namespace BriveVik.Maps.Providers.Masks
{
    /// <summary>
    /// Operation for changing a mask.
    /// </summary>
    public enum MaskAlterOp
    {
        AlterRemove,
        AlterNew,
        AlterUnion,
        AlterIntersection,
        AlterWithout,
        /// <summary>Maske aufheben, zurück zur Grundkarte (= AlterRemove).</summary>
        AlterBasic = AlterRemove,
        /// <summary>Keine Maske (= AlterRemove).</summary>
        None = AlterRemove,
        /// <summary>Neue Maske ersetzt die alte (= AlterNew).</summary>
        Set = AlterNew,
        /// <summary>Endgültige Maske setzen (= AlterNew).</summary>
        SetFinalMask = AlterNew,
        /// <summary>Vereinigung (= AlterUnion).</summary>
        Add = AlterUnion,
        Or = AlterUnion,
        Join = AlterUnion,
        Merge = AlterUnion,
        /// <summary>Schnittmenge (= AlterIntersection).</summary>
        Intersect = AlterIntersection,
        Combinate = AlterIntersection,
        /// <summary>Differenz (= AlterWithout).</summary>
        Exclude = AlterWithout,
        Subtract = AlterWithout,
    }
}
