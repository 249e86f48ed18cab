namespace BriveVik.Data.Common.Columns.Reference
{
    /// <summary>
    /// Chooses how reference keys are compared: as plain values or as numbers.
    /// </summary>
    public enum ReferenceMatchType
    {
        Normal,
        Numeric,
        /// <summary>Only rows with a matching key are kept.</summary>
        Restricting,
        /// <summary>Rows without a matching key are kept too.</summary>
        Expanding,
        /// <summary>The key must match exactly.</summary>
        ExactMatch,
        /// <summary>The foreign key starts with the local key.</summary>
        StartsWith,
        /// <summary>The nearest key is taken when none matches exactly.</summary>
        NearestMatch,
    }

}
