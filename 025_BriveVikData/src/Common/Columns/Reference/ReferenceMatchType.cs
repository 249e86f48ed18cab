namespace BriveVik.Data.Common.Columns.Reference
{
    /// <summary>
    /// Chooses how reference keys are compared: as plain values or as numbers.
    /// </summary>
    public enum ReferenceMatchType
    {
        Normal,
        Numeric,
    }
}
