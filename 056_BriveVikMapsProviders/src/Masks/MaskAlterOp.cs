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
    }
}
